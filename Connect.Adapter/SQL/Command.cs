/*
 * Builds SqlCommand objects for stored-procedure, text and table-direct calls. Every GetProcedur,
 * GetText and GetTableDirect overload ends up in one of three Prepare methods. Each Prepare
 * creates a new SqlCommand from the query, a connection and the command type, then attaches
 * parameters taken from an IParameters argument, from the instance's own parameter store or from a
 * dictionary. The Get overloads return the new command; the SetProcedur overloads store it, and
 * Get() and GetSqlCommand() return it later. Overloads without a connection argument pass a new
 * SqlConnection with no connection string, so one has to be supplied before the command can run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using Connect.Adapter.Extensions.SharedExtensions;

namespace Connect.Adapter.SQL
{
    public class Command : ICommand, IDisposable
    {



        /// <summary>
        /// Obtem a Interface de execucao dos comando SQL. Utilizar quando nao 
        /// nao quer se utilizar a parametrecia e dependencia do Connection e Query.
        /// </summary>
        public ICommand GetInterface ()
        {
            return this;
        }

        /// <summary>
        /// Returns a new Command built from the argument rather than this instance, so none of this
        /// object's connection, parameters or query carry over; the GetInterfac overloads below
        /// work the same way.
        /// </summary>
        public ICommand GetInterface(IParameters parameters)
        {
            return new Command(parameters);
        }

        public ICommand GetInterfac(System.Data.SqlClient.SqlConnection SqlConnection)
        {
            return new Command(SqlConnection);
        }

        public ICommand GetInterfac(IParameters parameters, System.Data.SqlClient.SqlConnection SqlConnection)
        {
            return new Command(parameters, SqlConnection);
        }

        public ICommand GetInterfac(IParameters parameters, System.Data.SqlClient.SqlConnection SqlConnection, String Query)
        {
            return new Command(parameters, SqlConnection,Query);
        }




        #region Contrutor
        /// <summary>
        /// Leaves SqlConnection null, unlike the IParameters constructor, which assigns an empty
        /// SqlConnection.
        /// </summary>
        public Command ()
        {
            sqlCommand =  new SqlCommand();
            parameter = new Parameters();
        }

        public Command (IParameters parameters)
        {
            sqlCommand = new SqlCommand();
            SqlConnection = new SqlConnection();

            // A null argument falls back to an empty store, so Prepare always has a non-null
            // parameter to read.
            if (parameters != null)
            { parameter = parameters; }
            else
            { parameter = new Parameters(); }
        }

        public Command (SqlConnection SqlConnection)
        {
            sqlCommand = new SqlCommand();
            this.SqlConnection = SqlConnection;

            // Tests the property, which is still null in a new object, so this branch always
            // assigns a fresh Parameters store.
            if (parameter != null)
            {
            }
            else
            { parameter = new Parameters(); }
        }

        public Command (IParameters parameters, SqlConnection SqlConnection)
        {
            sqlCommand = new SqlCommand();
            this.SqlConnection = SqlConnection;

            if (parameters != null)
            { parameter = parameters; }
            else
            { parameter = new Parameters(); }
        }

        /// <summary>
        /// The query stored here is the one that the parameterless SetProcedur uses.
        /// </summary>
        public Command(IParameters parameters, SqlConnection SqlConnection , string Query)
        {
            sqlCommand = new SqlCommand();
            this.SqlConnection = SqlConnection;

            if (parameters != null)
            { parameter = parameters; }
            else
            { parameter = new Parameters(); }

            this.Query = Query;
        }
        #endregion







        #region Properties of the Command

        /// <summary>
        /// Backing members with private setters; the public Connection, parameter and Query
        /// properties and the Set methods are the only ways to change them.
        /// </summary>
        protected SqlConnection SqlConnection { get; private set; }
        protected SqlCommand sqlCommand { get; private set; }
        protected string sqlQuery { get; private set; }
        protected IParameters SqlParameters;

        public SqlConnection Connection
        {
            get
            {
                return SqlConnection;
            }
            set
            {
                SqlConnection = value;
            }
        }

        public IParameters parameter
        {
            get
            {
                return SqlParameters;
            }
            set
            {
                SqlParameters = value;
            }
        }

        public string Query
        {
            get
            {
                return sqlQuery;
            }
            set
            {
                sqlQuery = value;
            }
        }

        /// <summary>
        /// Returns the stored command, which starts as an empty SqlCommand and is replaced by each
        /// SetProcedur call.
        /// </summary>
        public virtual SqlCommand GetSqlCommand()
        {
            return sqlCommand;
        }

        public virtual void SetConnection(SqlConnection Connection)
        {
            this.Connection = Connection;
        }

        public virtual void SetParameter(IParameters parameter)
        {
            this.parameter = parameter;
        }

        public virtual void SetQuery(string Query)
        {
            this.Query = Query;
        }

        #endregion




        #region Prepared methods.        
        /// <summary>
        /// An IParameters argument takes priority and the instance store is used only when the
        /// argument is null. An argument with a count of 0 adds nothing and does not fall back.
        /// With the Parameters class, Get hands out the stored SqlParameter objects themselves
        /// rather than copies. SqlClient rejects a SqlParameter that already belongs to another
        /// command's collection, so one store's parameters cannot be attached to two live commands.
        /// </summary>
        internal SqlCommand Prepare(SqlConnection sConnection, IParameters parameters ,string Query, CommandType commandType)
        {
            SqlCommand sqlCommand = new SqlCommand(Query, sConnection);
            sqlCommand.CommandType = commandType;

            if (parameters != null)
            {
                if (parameters.Count() > 0)
                {
                    sqlCommand.Parameters.AddRange(parameters.Get()); 
                }                
            }
            else
            {
                if (parameter != null)
                {
                    if (parameter.Count() > 0)
                    {
                        sqlCommand.Parameters.AddRange(parameter.Get());
                    }
                }
            }
            
            return sqlCommand;
        }


        /// <summary>
        /// Always takes its parameters from the instance store.
        /// </summary>
        internal SqlCommand Prepare(SqlConnection sConnection, String Query, CommandType commandType)
        {
            SqlCommand sqlCommand = new SqlCommand(Query, sConnection);
            sqlCommand.CommandType = commandType;

            if (parameter != null)
            {
                if (parameter.Count() > 0)
                {
                    sqlCommand.Parameters.AddRange(parameter.Get());
                }
            }

            return sqlCommand;
        }


        /// <summary>
        /// The dictionary keys are ignored; each SqlParameter value is added as it is, and a null
        /// dictionary throws.
        /// </summary>
        internal SqlCommand Prepare(SqlConnection sConnection, Dictionary<string, SqlParameter> Dic, String Query, CommandType commandType)
        {
            SqlCommand cmd = new SqlCommand(Query, sConnection);
            cmd.CommandType = commandType;

            foreach (KeyValuePair<string, SqlParameter> KValue in Dic)
            {
                cmd.Parameters.Add(KValue.Value);
            }


            return cmd;
        }
        #endregion




        #region Get Command

        /// <summary>
        /// Returns the same object as GetSqlCommand.
        /// </summary>
        public SqlCommand Get ()
        {
            return sqlCommand;
        }

        #endregion



        #region Procedure

        public virtual SqlCommand GetProcedur(SqlConnection sConnection, IParameters parameters, string Query)
        {
            return this.Prepare(sConnection, parameters, Query, CommandType.StoredProcedure);
        }


        public virtual SqlCommand GetProcedur(SqlConnection sConnection, string Query)
        {
            return this.Prepare(sConnection, Query, CommandType.StoredProcedure);
        }


        public virtual SqlCommand GetProcedur(string Query)
        {
            // The connection has no connection string, so this command cannot run until a
            // configured connection is assigned to it.
            return this.Prepare(new SqlConnection(), Query, CommandType.StoredProcedure);
        }


        public virtual SqlCommand GetProcedur(IParameters parameters, string Query)
        {
            return this.Prepare(new SqlConnection(), parameters, Query, CommandType.StoredProcedure);
        }



        public virtual SqlCommand GetProcedur(SqlConnection sConnection, Dictionary<string, SqlParameter> Dic, string Query)
        {
            return this.Prepare(sConnection, Dic, Query, CommandType.StoredProcedure);
        }


        public virtual SqlCommand GetProcedur(Dictionary<string, SqlParameter> Dic, string Query)
        {
            return this.Prepare(new SqlConnection(), Dic, Query, CommandType.StoredProcedure);
        }




        /// <summary>
        /// Replaces the stored command; the one created by the constructor or by an earlier Set
        /// call is discarded.
        /// </summary>
        public virtual void SetProcedur(string Query)
        {           
            sqlCommand = this.Prepare(new SqlConnection(), Query, CommandType.StoredProcedure);
        }
        public virtual void SetProcedur()
        {
            // Uses the Query property, so it depends on a query having been set through the
            // constructor, Query or SetQuery.
            sqlCommand = this.Prepare(new SqlConnection(), Query, CommandType.StoredProcedure);
        }
        public virtual void SetProcedur(IParameters parameters, string Query)
        {
            sqlCommand = this.Prepare(new SqlConnection(), parameters, Query, CommandType.StoredProcedure);
        }
        #endregion




        #region Text

        public virtual SqlCommand GetText(SqlConnection sConnection, IParameters parameters, string Query)
        {
            return this.Prepare(sConnection, parameters, Query, CommandType.Text);
        }


        public virtual SqlCommand GetText(SqlConnection sConnection, string Query)
        {
            return this.Prepare(sConnection, Query, CommandType.Text);
        }


        public virtual SqlCommand GetText(string Query)
        {
            return this.Prepare(new SqlConnection(), Query, CommandType.Text);
        }


        public virtual SqlCommand GetText(IParameters parameters, string Query)
        {
            return this.Prepare(new SqlConnection(), parameters, Query, CommandType.Text);
        }



        public virtual SqlCommand GetText(SqlConnection sConnection, Dictionary<string, SqlParameter> Dic, string Query)
        {
            return this.Prepare(sConnection, Dic, Query, CommandType.Text);
        }


        public virtual SqlCommand GetText(Dictionary<string, SqlParameter> Dic, string Query)
        {
            return this.Prepare(new SqlConnection(), Dic, Query, CommandType.Text);
        }
        #endregion




        #region TableDirect
        public virtual SqlCommand GetTableDirect(SqlConnection sConnection, IParameters parameters, string Query)
        {
            return this.Prepare(sConnection, parameters, Query, CommandType.TableDirect);
        }


        public virtual SqlCommand GetTableDirect(SqlConnection sConnection, string Query)
        {
            return this.Prepare(sConnection, Query, CommandType.TableDirect);
        }


        public virtual SqlCommand GetTableDirect(string Query)
        {
            return this.Prepare(new SqlConnection(), Query, CommandType.TableDirect);
        }


        public virtual SqlCommand GetTableDirect(IParameters parameters, string Query)
        {
            return this.Prepare(new SqlConnection(), parameters, Query, CommandType.TableDirect);
        }



        public virtual SqlCommand GetTableDirect(SqlConnection sConnection, Dictionary<string, SqlParameter> Dic, string Query)
        {
            return this.Prepare(sConnection, Dic, Query, CommandType.TableDirect);
        }


        public virtual SqlCommand GetTableDirect(Dictionary<string, SqlParameter> Dic, string Query)
        {
            return this.Prepare(new SqlConnection(), Dic, Query, CommandType.TableDirect);
        }
        #endregion




        #region Private Member Dispose | IDisposable Members

        /// <summary>
        /// Dispose only records this flag, so the stored command and any connection are left to the
        /// caller.
        /// </summary>
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {

                }
                this.disposedValue = true;
            }
        }
               
        public void Dispose()
        {
            this.Dispose(true);
        }
        #endregion
    }
}
