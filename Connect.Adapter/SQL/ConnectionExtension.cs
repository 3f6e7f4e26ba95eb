/*
 * Provides SQL Server connection helpers: checking whether a local TCP port has a listener,
 * listing the named instances found on the network, opening a connection while capturing the
 * error, and checking whether a connection string parses. The work is done in protected virtual
 * methods. The explicit IConnectionExtension members forward to those methods, so an override also
 * changes what callers receive through the interface.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.Sql;
using System.Net;
using System.Net.NetworkInformation;

namespace Connect.Adapter.SQL
{
    public class ConnectionExtension : IConnectionExtension
    {
        public IConnectionExtension GetInterface ()
        {
            return this;
        }




        /// <summary>
        /// Looks only at listening sockets on this machine, not at remote hosts.
        /// </summary>
        protected virtual bool CheckOpenedPort(int port)
        {
            // Evaluate current system tcp connections. 
            IPGlobalProperties properties = IPGlobalProperties.GetIPGlobalProperties();
            IPEndPoint[] tcpEndPointsConnectionInfo = properties.GetActiveTcpListeners();
            

            foreach (IPEndPoint endPoint in tcpEndPointsConnectionInfo)
            {
                if (endPoint.Port == port) 
                {
                    return true;
                }
            }            
            return false;
        }




        protected virtual Dictionary<int , string> GetSqlServerInstanceList ()
        {
            SqlDataSourceEnumerator instance = SqlDataSourceEnumerator.Instance;
            // Queries the network for SQL Server sources, so the result depends on which servers
            // answer.
            System.Data.DataTable table = instance.GetDataSources();

            Dictionary<int, string> instances = new Dictionary<int, string>();

            // Keys are consecutive from 0 over the rows that are kept, so rows (A, "") and (B,
            // "SQLEXPRESS") give {0: "B\SQLEXPRESS"}; default instances with a blank InstanceName
            // are skipped.
            int i = 0;
            foreach (System.Data.DataRow r in table.Rows)
            {
                if (!string.IsNullOrWhiteSpace(r["InstanceName"].ToString()))
                {
                    instances.Add(i, (r["ServerName"].ToString() + @"\" + r["InstanceName"].ToString()));
                    i++;
                }                
            }

            return instances;
        }




        /// <summary>
        /// A null connection returns false. An already open connection also returns false, without
        /// being touched. Otherwise the result is true if Open succeeds, and false with the thrown
        /// exception if it fails. When no error occurs, errorMsg is a blank Exception rather than
        /// null.
        /// </summary>
        protected virtual bool TryOpenConnection(SqlConnection connection , out Exception errorMsg)
        {
            bool bOpen = false;
            errorMsg = new Exception();


            if (connection == null)
            {
                bOpen = false;
                return bOpen;
            }

            // False here does not mean the connection is unusable, so callers need to check State
            // to tell this case apart from a failure.
            if (connection.State == System.Data.ConnectionState.Open)
            {
                
            }
            else
            {
                try
                {
                    connection.Open();
                    bOpen = true;
                }
                catch (Exception ex)
                {
                    errorMsg = ex;
                    bOpen = false;
                }                
            }

            return bOpen;
        }




        bool IConnectionExtension.CheckOpenedPort(int port)
        {
            return this.CheckOpenedPort(port);
        }

        Dictionary<int, string> IConnectionExtension.GetSqlServerInstanceList()
        {
            return this.GetSqlServerInstanceList();
        }

        bool IConnectionExtension.TryOpenConnection(SqlConnection connection, out Exception errorMsg)
        {
            // This value is overwritten at once by the out argument of the call below.
            errorMsg = new Exception();

            return this.TryOpenConnection(connection, out errorMsg);
        }

        /// <summary>
        /// Only the SqlConnection constructor's parsing is tested; no server is contacted and the
        /// connection is never opened.
        /// </summary>
        public bool ValidateConnectionString (string Connection)
        {
            try
            {
                SqlConnection connection = new SqlConnection(Connection);
            }            
            catch (Exception)
            {
                return false;
            }

            return true;
            
        }
    }
}
