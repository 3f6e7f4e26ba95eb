/*
 * Holds process-wide SQL settings in static state shared by every caller: a timeout pair, a
 * registry of named connections, one default connection, and an optional date format. Register
 * keeps at most one entry per context name, and lookups never return null. One of the Set
 * overloads must run before Connection.Get reads the default connection. The date format is turned
 * into a SET DATEFORMAT statement prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using Connect.Adapter.Extensions.SharedExtensions;

namespace Connect.Adapter.SQL
{
    public static class GlobalSettings
    {

        public static class TimeOut
        {
            public static int QueryTimeOut { get; set; }
            public static bool UseTimeOut { get; set; }
        }

        public static class ConnectionRepository
        {
            public class ConElement
            {
                public string ApplicationName { get; set; }
                public string ContextName { get; set; }
                public SqlConnection SqlConnection { get; set; }
            }


            /// <summary>
            /// Null until first created; Get creates it on demand, and RegisterRemove treats null
            /// as empty.
            /// </summary>
            static List<ConElement> ConList_{get;set;}

            public static void Register(ConElement element)
            {
                ConList_ = ConList_.NewIfEmpty();
                // Dropping any entry with the same context name first makes a repeat registration
                // replace the old one, so registering "Main" twice leaves one entry holding the
                // later connection.
                ConList_.RemoveAll(w => w.ContextName == element.ContextName);
                ConList_.Add(element);
               
            }


            public static void Register(string ContextName, string ApplicationName, SqlConnection SqlConnection)
            {
                Register(new ConElement() { ApplicationName = ApplicationName, ContextName = ContextName, SqlConnection = SqlConnection });
            
            }

            public static void Register(string ContextName, string ApplicationName, string SqlConnection)
            {
                // The connection is only built from the string here, not opened.
                Register(new ConElement() { ApplicationName = ApplicationName, ContextName = ContextName, SqlConnection = new SqlConnection(SqlConnection) });

            }

            public static ConElement Get(string ContextName)
            {
                if (ConList_ == null)
                {
                    ConList_ = new List<ConElement>();
                }

                var Result = ConList_.Where(w => w.ContextName == ContextName).FirstOrDefault();

                // An unknown context yields a new element with all properties null, and it is not
                // added to the list.
                if (Result == null) Result = new ConElement();

                return Result;
            }

            public static SqlConnection GetConnectionAsSql(string ContextName)
            {
                var Result = Get(ContextName);

                // For a registered entry, this assignment stores the empty connection on that
                // entry. For an unknown context the fallback element is not kept, so each call
                // builds a new connection.
                if (Result.SqlConnection == null)
                {

                    Result.SqlConnection = new SqlConnection();
                }


                return Result.SqlConnection;
            }

            public static string GetConnectionAsString(string ContextName)
            {
                var Result = Get(ContextName);

                if (Result.SqlConnection == null)
                {

                    Result.SqlConnection = new SqlConnection();
                }


                // An unregistered context returns the connection string of a parameterless
                // SqlConnection.
                return Result.SqlConnection.ConnectionString;
            }

            public static void RegisterRemove(string ContextName)
            {
                // Removing before the registry exists does nothing.
                if (ConList_ == null) return;

                ConList_.RemoveAll(w => w.ContextName == ContextName);
            }


        }


        public static class Connection
        {
            private static SqlConnection G_SqlConnection { get; set; }
            private static bool UseSqlConnection { get; set; }
            private static string ApplicationName { get; set; }
            /// <summary>
            /// Each Set overload makes this false and Clear makes it true. Before either runs it
            /// holds the bool default, false.
            /// </summary>
            public static bool ConnectionNull { get; private set; }

            public static void Clear()
            {
                G_SqlConnection = null;
                ConnectionNull = true;
            }

            public static void Set(SqlConnection SqlConnection)
            {
                G_SqlConnection = SqlConnection;
                ConnectionNull = false;
            }
            /// <summary>
            /// The caller's connection is not stored. Its string is copied, the Application Name
            /// keyword is replaced, and a new connection is built, so "Server=s;Database=d" with
            /// "Reports" also carries Application Name=Reports.
            /// </summary>
            public static void Set(SqlConnection SqlConnection, string ApplicationName)
            {
                GlobalSettings.Connection.ApplicationName = ApplicationName;

                var cb = new SqlConnectionStringBuilder(SqlConnection.ConnectionString);

                cb.ApplicationName = GlobalSettings.Connection.ApplicationName;

                G_SqlConnection = new SqlConnection(cb.ConnectionString);
                ConnectionNull = false;
            }

            public static void Set(String SqlConnection)
            {
                G_SqlConnection = new SqlConnection(SqlConnection);
                ConnectionNull = false;
            }

            /// <summary>
            /// This does the same rebuild as the SqlConnection overload but starts from a raw
            /// string. ApplicationName is assigned before the builder parses the string.
            /// </summary>
            public static void Set(String SqlConnection, string ApplicationName)
            {
                GlobalSettings.Connection.ApplicationName = ApplicationName;

                var cb = new SqlConnectionStringBuilder(SqlConnection);

                cb.ApplicationName = GlobalSettings.Connection.ApplicationName;

                G_SqlConnection = new SqlConnection(cb.ConnectionString);
                ConnectionNull = false;
            }

            /// <summary>
            /// It only stores a flag, and this class does not act on it.
            /// </summary>
            public static bool Use
            {
                set
                {
                    UseSqlConnection = value;
                }
                get
                {
                    return UseSqlConnection;
                }
            }

            /// <summary>
            /// Both readers return the connection from the last Set, so a Set must have run first.
            /// </summary>
            public static class Get
            {
                public static String AsString()
                {
                    return (GlobalSettings.Connection.G_SqlConnection.ConnectionString);
                }

                public static SqlConnection AsSqlConnection()
                {
                    return (GlobalSettings.Connection.G_SqlConnection);
                }



            }
        }


        public static class DateFormat
        {
            public static bool Use { get; set; }

            static string DateFormate_ { get; set; }
            public static string DateFormate
            {
                get
                {
                    // A stored "dmy" gives "SET DATEFORMAT dmy; ", ready to prefix a query. Null
                    // or whitespace gives an empty string.
                    if (!string.IsNullOrWhiteSpace(DateFormate_))
                        return "SET DATEFORMAT " + DateFormate_ + "; ";
                    else
                        return "";
                }
                set
                {
                    DateFormate_ = value;
                }
            }

        }
    }
}
