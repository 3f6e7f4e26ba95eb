/*
 * Runs SQL Server commands that return tables, no result, or a single scalar value, and keeps the
 * outcome of the last run for the CommandResult_ getters. Most overloads follow one path. They
 * hand the connection and command to the SharedExtensions setters and may append a SCOPE_IDENTITY
 * select. They then copy the text, timeout, type and cloned parameters into a new SqlCommand on a
 * new SqlConnection built from the same connection string, and open, execute and close that copy
 * inside using blocks. Overloads with out parameters report success, error, null state and row
 * count through them. The void overloads, which the no-argument dispatchers call, store their
 * outcome in the shared Succes, IsNull, RowsCount, Table, Single and exception members instead. A
 * command is passed in directly or stored first with Command_SetSqlCommand or Command_SetICommand.
 */
using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.Extensions.SharedExtensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Connect.Adapter.SQL.Readers
{
    /// <summary>
    /// Keeps one run's results between a SQL_ call and the CommandResult_ getters. Each void run
    /// replaces the shared members, so a result can be read only until the next run on the same
    /// instance.
    /// </summary>
    public class Adapter : IAdapter, IDisposable
    {
        public IAdapter GetInterface()
        {
            return this;
        }
        /// <summary>
        /// Per-instance id assigned in the constructor and read through Get_SessionGuid.
        /// </summary>
        private Guid SessionGuid { get; set; }
        protected virtual Dictionary<Guid, Exception> ErrorList { get; set; }
        /// <summary>
        /// Set by Dispose(bool) so that the second and later Dispose calls do nothing.
        /// </summary>
        private bool disposedValue = false;

        public Adapter()
        {
            // ErrorList is virtual, so a derived override that already returns a dictionary keeps
            // it; otherwise a new empty one is created.
            if (ErrorList == null)
            {
                ErrorList = new Dictionary<Guid, Exception>();
            }
            SessionGuid = Guid.NewGuid();            
        }

        public Guid Get_SessionGuid()
        {
            // Guid.Empty is treated as unset and replaced on demand; later calls return the same
            // stored value.
            if (SessionGuid == Guid.Empty)
            {
                SessionGuid = Guid.NewGuid();
            }
            return SessionGuid;
        }
        /// <summary>
        /// Appended to a command's text when SetReturnIdent is on. The leading space keeps it apart
        /// from the caller's SQL. For example, "INSERT INTO T(a) VALUES(1)" becomes "INSERT INTO
        /// T(a) VALUES(1) SELECT SCOPE_IDENTITY() [Identity]", so the batch ends with a one-row
        /// result whose Identity column holds the new key.
        /// </summary>
        private string IdentityString => " SELECT SCOPE_IDENTITY() [Identity]";
    

        /// <summary>
        /// One flag per result set after SQL_GetFrom(command), and a single flag after the void
        /// SQL_Noreturn and SQL_GetSingel runs. It stays null until one of those runs.
        /// </summary>
        public List<bool> Succes { get; set; }
        /// <summary>
        /// Parallel to Succes for SQL_GetFrom(command). After the void SQL_GetSingel it is true
        /// only when ExecuteScalar gave null. After a successful void SQL_Noreturn it is an empty
        /// list.
        /// </summary>
        public List<bool> IsNull { get; set; }
        /// <summary>
        /// The void runs set this to a new empty Exception at the start and to the caught one on
        /// failure, so it is never null after a run. Use Succes, not a null test on this, to detect
        /// failure.
        /// </summary>
        public Exception exception { get; set; }
        /// <summary>
        /// One DataTable per result set, in the order the batch returned them. Only
        /// SQL_GetFrom(command) refills it, and CommandResult_Dataset sets it to null.
        /// </summary>
        public List<DataTable> Table { get; set; }
        /// <summary>
        /// Raw ExecuteScalar result from the void SQL_GetSingel. It is null when the query returned
        /// no row and DBNull.Value when the first cell is SQL NULL.
        /// </summary>
        public object Single { get; set; }
        /// <summary>
        /// Row count per result set after SQL_GetFrom(command), the affected-row count after
        /// SQL_Noreturn, and a single 1 after a successful SQL_GetSingel.
        /// </summary>
        public List<int> RowsCount { get; set; }
        /// <summary>
        /// Number of result sets SQL_GetFrom(command) read before it finished or failed. It is also
        /// the index of the Succes entry written by a failure.
        /// </summary>
        public int RowIndex { get; set; }
        /// <summary>
        /// After a Command_Set call only one of these two is non-null. The no-argument runs check
        /// SqlCommand first.
        /// </summary>
        public SqlCommand SqlCommand { get; set; }
        public ICommand Command { get; set; }
        /// <summary>
        /// When true, the SQL_GetFrom overloads, the SQL_Noreturn overloads and the void
        /// SQL_GetSingel append IdentityString to the command text before running it.
        /// </summary>
        public bool SetReturnIdent { get; set; }
        /// <summary>
        /// Written only by SQL_Noreturn in identity mode, and only when the appended select
        /// returned a row; otherwise it keeps its earlier value, which starts at 0.
        /// </summary>
        public int RowIdentity { get; private set; }
        /// <summary>
        /// Clears Command so that SQL_GetFrom(), SQL_Noreturn() and SQL_GetSingel() run this
        /// SqlCommand.
        /// </summary>
        public void Command_SetSqlCommand(SqlCommand SqlCommand)
        {
            
            this.Command = null;
            this.SqlCommand = SqlCommand; 
        }

        /// <summary>
        /// Clears SqlCommand so that the no-argument runs fall through to Command.Get().
        /// </summary>
        public void Command_SetICommand(ICommand Command)
        {
            this.SqlCommand = null;
            this.Command = Command;
        }

        public int CommandResult_RowIndex()
        {
            return RowIndex;
        }
        /// <summary>
        /// Reads only the first flag. After SQL_GetFrom(command) fails on the third result set,
        /// Succes is [true, true, false] and RowIndex is 2, so this returns true while
        /// CommandResult_Succes(RowIndex) returns false.
        /// </summary>
        public bool CommandResult_Succes()
        {
            return Succes[0];
        }
        public bool CommandResult_Succes(int Index)
        {
            return Succes[Index];
        }
        /// <summary>
        /// Needs at least one entry. After a successful SQL_Noreturn() the list is empty, and after
        /// SQL_GetFrom(command) fails before the first result set it is empty as well, so index 0
        /// does not exist.
        /// </summary>
        public bool CommandResult_IsNull()
        {
            return IsNull[0];
        }
        public bool CommandResult_IsNull(int Index)
        {
            return IsNull[Index];
        }
        public Exception CommandResult_exception()
        {
            return exception;
        }
        /// <summary>
        /// Adds an empty table when no result set was read, so callers get a table instead of an
        /// index error. Table itself must not be null, as it is before the first
        /// SQL_GetFrom(command) and after CommandResult_Dataset.
        /// </summary>
        public DataTable CommandResult_Table()
        {
            if (Table.Count == 0)
            {
                Table.Add(new DataTable());
            }
            return Table[0];
        }
        public DataTable CommandResult_Table(int Index)
        {
            return Table[Index];
        }


        // get TableArray
        public List<DataTable> CommandResult_TableArray()
        {
            // Returns the stored list itself. Tables the caller adds or removes change what the
            // other Table getters see later.
            return Table;
        }
        /// <summary>
        /// Moves the stored tables into a new DataSet and then drops the list. A DataTable can
        /// belong to only one DataSet, so a table already in another DataSet makes AddRange throw.
        /// Until SQL_GetFrom(command) runs again, the Table getters find no list.
        /// </summary>
        public DataSet CommandResult_Dataset()
        {

            DataSet retVal = new DataSet();
            retVal.Tables.AddRange(Table.ToArray());
            Table = null;
            return retVal;
        }

        /// <summary>
        /// Passes ExecuteScalar's value through unchanged, so null means no row and DBNull.Value
        /// means a SQL NULL cell.
        /// </summary>
        public object CommandResult_Single()
        {
            return Single;
        }



        /// <summary>
        /// return the RowsCount property
        /// </summary>
        /// <returns></returns>
        public int CommandResult_RowsCount()
        {
            // Only null is guarded. An empty list, as after SQL_GetFrom(command) fails before any
            // result set, still has no index 0.
            if (this.RowsCount == null)
            {
                return 0;
            }

            return RowsCount[0];
        }

        public int CommandResult_RowsCount(int Index)
        {
            return RowsCount[Index];
        }



        /// <summary>
        /// Reads one result set through a connection opened from StringConnection. The rows are
        /// copied into a table built column by column from the reader's schema. Success, the error,
        /// whether a table was produced, and the row count go out through the out parameters, and
        /// the instance's shared members are left untouched. The caller's command is changed in
        /// place: it gets the identity suffix and ends up attached to the connection disposed here.
        /// </summary>
        public DataTable SQL_GetFrom(SqlCommand command, string StringConnection, out bool Succes, out Exception exception, out bool IsNull, out int RowsCount)
        {

            DataTable DT = new DataTable();
            // A new empty Exception is handed out even on success, so callers test Succes rather
            // than comparing exception with null.
            exception = new Exception();
            // IsNull starts true and turns false only after the reader has been read to the end,
            // so a failure leaves it true.
            IsNull = true;
            Succes = true;
            RowsCount = 0;


            try
            {
                // This connection carries only the connection string and is passed to
                // MsSQLSetConnectionGlobal; the query runs on the copy's own connection further
                // down.
                using (SqlConnection conn = new SqlConnection(StringConnection))
                {
                    SharedExtensions.MsSQLSetConnectionGlobal(conn);

                    command.Connection = conn;

                    // In SqlCommand, 0 means no time limit. It is set before MsSQLSetTimeoutGlobal
                    // runs, so any timeout that call sets replaces it, and the copy takes the
                    // resulting value.
                    command.CommandTimeout = 0;
                    SharedExtensions.MsSQLSetTimeoutGlobal(command);

                    // The suffix and the date-format call have to come before the copy is built,
                    // because the copy takes CommandText as it stands at that moment. The same
                    // caller command passed twice with SetReturnIdent on receives the suffix
                    // twice.
                    if (SetReturnIdent)
                    {
                        command.CommandText = command.CommandText + this.IdentityString;
                    }
                    SharedExtensions.MsSQLSetDateFormatGlobal(command);
                    // Each call builds a new command from the text, timeout, type and connection
                    // string, so changes made to this one after this point do not reach the query
                    // that runs.
                    var cmd = new SqlCommand(command.CommandText) { CommandTimeout = command.CommandTimeout };

                    // The string is read back from the connection rather than taken from
                    // StringConnection, so any change MsSQLSetConnectionGlobal made to it carries
                    // over to the copy.
                    var strConn = command.Connection.ConnectionString.ToString();
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();

                    builder.ConnectionString = strConn;
                    // This connection is opened by the copied command. It is not the one the outer
                    // using block closes; the using block over the copy's connection below shuts
                    // it, also when the query throws.
                    cmd.Connection = new SqlConnection(strConn);

                    // A SqlParameter can belong to only one SqlParameterCollection at a time, so
                    // adding the caller's objects to the copy would throw. Clones are added
                    // instead, which leaves the caller's parameters unchanged, output values
                    // included.
                    var parameters = command.Parameters
                                .Cast<ICloneable>()
                                .Select(x => x.Clone() as SqlParameter)
                                .Where(x => x != null)
                                .ToArray();

                    cmd.Parameters.AddRange(parameters);

                    // Copying CommandType keeps stored-procedure calls running as stored
                    // procedures on the copy.
                    cmd.CommandType = command.CommandType;
                    // Rebinds only the local variable. The caller's object keeps the appended text
                    // and the connection disposed by the outer using block.
                    command = cmd;
                    using (command)
                    using (command.Connection)
                    {
                        // Close has no effect on the never-opened new connection, so Open always
                        // follows on a closed connection.
                        command.Connection.Close();
                        command.Connection.Open();


                        SqlDataReader dr = command.ExecuteReader();
                        for (int i = 0; i < dr.FieldCount; i++)
                        {
                            PropertyCollection Props = new PropertyCollection();
                            Props.Add("SqlDbType", dr.GetDataTypeName(i));
                            // Each column takes the reader's name and .NET field type; for
                            // example, an int column named Id becomes an Id column of type
                            // System.Int32. Two result columns with the same name make Columns.Add
                            // throw, and the method then fails.
                            DataColumn dc = new DataColumn();
                            dc.ColumnName = dr.GetName(i).ToString();
                            dc.DataType = dr.GetFieldType(i);
                            DT.Columns.Add(dc);
                        }
                        // DT is created without a name, so this branch always runs and gives the
                        // table a random GUID name. That keeps the names distinct when several
                        // such tables are put into one DataSet.
                        if (String.IsNullOrWhiteSpace(DT.TableName))
                        {
                            DT.TableName = Guid.NewGuid().ToString();
                        }
                        // Every value is stored as read, DBNull included, so it keeps the
                        // column's type.
                        while (dr.Read())
                        {
                            int i = 0;
                            // A new array for each row, sized to the column count, filled by
                            // looking up each value under its column name and then added as one
                            // row.
                            object[] arData = new object[DT.Columns.Count];
                            while (DT.Columns.Count > i)
                            {
                                arData[i] = dr[DT.Columns[i].ToString()];
                                i++;
                            }
                            DT.Rows.Add(arData);
                        }
                        dr.Close();
                        // A query that returns no rows still succeeds here: RowsCount is 0, IsNull
                        // false and Succes true.
                        RowsCount = DT.Rows.Count;
                        IsNull = false;

                        command.Connection.Close();

                    }
                }
          






            }
            catch (Exception ex)
            {
                // Rows read before the error are discarded. The caller gets a new empty table,
                // with Succes false and the caught exception.
                Succes = false;
                exception = ex;
                DT = new DataTable();
            }
            return DT;
        }

        /// <summary>
        /// Same as the string overload, except that the connection string comes from SqlConnection
        /// and the reader fills the table through DataTable.Load. The timeout is left as the
        /// command has it after MsSQLSetTimeoutGlobal, with no reset to 0. The connection passed in
        /// is used for its string and for MsSQLSetConnectionGlobal; the query opens only the copy's
        /// connection.
        /// </summary>
        public DataTable SQL_GetFrom(SqlCommand command, SqlConnection SqlConnection, out bool Succes, out Exception exception, out bool IsNull, out int RowsCount)
        {

            DataTable DT = new DataTable();
            exception = new Exception();
            IsNull = true;
            Succes = true;
            RowsCount = 0;


            try
            {
                SharedExtensions.MsSQLSetConnectionGlobal(SqlConnection);
                using (SqlConnection conn = new SqlConnection(SqlConnection.ConnectionString))
                {
                    command.Connection = conn;
                    SharedExtensions.MsSQLSetTimeoutGlobal(command);

                    if (SetReturnIdent)
                    {
                        command.CommandText = command.CommandText + this.IdentityString;
                    }
                    SharedExtensions.MsSQLSetDateFormatGlobal(command);
                    var cmd = new SqlCommand(command.CommandText) { CommandTimeout = command.CommandTimeout };

                    var strConn = command.Connection.ConnectionString.ToString();
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();

                    builder.ConnectionString = strConn;
                    cmd.Connection = new SqlConnection(strConn);

                    var parameters = command.Parameters
                                .Cast<ICloneable>()
                                .Select(x => x.Clone() as SqlParameter)
                                .Where(x => x != null)
                                .ToArray();

                    cmd.Parameters.AddRange(parameters);

                    cmd.CommandType = command.CommandType;
                    command = cmd;

                    using (command)
                    using (command.Connection)
                    {
                        command.Connection.Open();

                        SqlDataReader dr = command.ExecuteReader();
                        for (int i = 0; i < dr.FieldCount; i++)
                        {
                            // The columns are added from the reader's schema first; Load then
                            // fills the rows by matching reader columns to these names. Duplicate
                            // column names make Columns.Add throw.
                            DT.Columns.Add(dr.GetName(i).ToString(), dr.GetFieldType(i));
                        }

                        DT.Load(dr);
                        RowsCount = DT.Rows.Count;
                        IsNull = false;

                        command.Connection.Close();

                    }
                }


            }
            catch (Exception ex)
            {
                Succes = false;
                exception = ex;
                DT = new DataTable();
            }
            return DT;
        }
        /// <summary>
        /// Runs the command through a SqlDataAdapter on a new connection built from the command's
        /// own connection string. Fill opens a closed connection itself and closes it again when
        /// done. Only the first result set is returned, as a copy.
        /// </summary>
        public DataTable SQL_GetFrom(SqlCommand command, out bool Succes, out Exception exception, out bool IsNull, out int RowsCount)
        {
            DataTable DT = new DataTable();
            exception = new Exception();
            IsNull = true;
            Succes = true;
            RowsCount = 0;


            try
            {
                SharedExtensions.MsSQLSetConnectionGlobal(command.Connection);
                SharedExtensions.MsSQLSetTimeoutGlobal(command);

                if (SetReturnIdent)
                {
                        command.CommandText = command.CommandText + this.IdentityString;
                }
                SharedExtensions.MsSQLSetDateFormatGlobal(command);
                var cmd = new SqlCommand(command.CommandText) { CommandTimeout = command.CommandTimeout };

                var strConn = command.Connection.ConnectionString.ToString();
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();

                builder.ConnectionString = strConn;
                cmd.Connection = new SqlConnection(strConn);

                var parameters = command.Parameters
                            .Cast<ICloneable>()
                            .Select(x => x.Clone() as SqlParameter)
                            .Where(x => x != null)
                            .ToArray();

                cmd.Parameters.AddRange(parameters);

                cmd.CommandType = command.CommandType;
                command = cmd;

                SqlDataAdapter adapter = new SqlDataAdapter();
                DataSet dataSet = new DataSet();
                DataTable dataTable = new DataTable();

                adapter.SelectCommand = command;
                // Fill names the first result set "Table" and any further ones "Table1", "Table2"
                // and so on. Only "Table" is read below, so later result sets are dropped.
                adapter.Fill(dataSet, "Table");
                RowsCount = dataSet.Tables["Table"].Rows.Count;
                IsNull = false;
                // Copy detaches the result from dataSet, so the returned table can be added to
                // another DataSet.
                DT = dataSet.Tables["Table"].Copy();
            }
            catch (Exception ex)
            {
                Succes = false;
                exception = ex;
                DT = new DataTable();
            }
            return DT;
        }

        /// <summary>
        /// Reloads the caller's own table from the command's connection string and returns that
        /// same table. DT.Clear runs before the try, so a null DT throws to the caller instead of
        /// being reported through the out parameters. Clear removes the rows but keeps the columns,
        /// and Load adds any columns the result brings that the table lacks.
        /// </summary>
        public DataTable SQL_GetFrom(SqlCommand command, DataTable DT, out bool Succes, out Exception exception, out bool IsNull, out int RowsCount)
        {
            exception = new Exception();
            DataTable lDT = DT;
            DT.Clear();
            IsNull = true;
            Succes = true;
            RowsCount = 0;
            try
            {
                SharedExtensions.MsSQLSetConnectionGlobal(command.Connection);
                using (SqlConnection conn = new SqlConnection(command.Connection.ConnectionString))
                {
                    command.Connection = conn;
                    SharedExtensions.MsSQLSetTimeoutGlobal(command);

                    if (SetReturnIdent)
                    {
                        command.CommandText = command.CommandText + this.IdentityString;
                    }
                    SharedExtensions.MsSQLSetDateFormatGlobal(command);
                    var cmd = new SqlCommand(command.CommandText) { CommandTimeout = command.CommandTimeout };

                    var strConn = command.Connection.ConnectionString.ToString();
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();

                    builder.ConnectionString = strConn;
                    cmd.Connection = new SqlConnection(strConn);

                    var parameters = command.Parameters
                                .Cast<ICloneable>()
                                .Select(x => x.Clone() as SqlParameter)
                                .Where(x => x != null)
                                .ToArray();

                    cmd.Parameters.AddRange(parameters);

                    cmd.CommandType = command.CommandType;
                    command = cmd;

                    using (command)
                    using (command.Connection)
                    {
                        command.Connection.Open();
                        SqlDataReader dr = command.ExecuteReader();
                        DT.Load(dr);
                        dr.Close();
                        command.Connection.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Succes = false;
                exception = ex;
            }
            // This runs on failure too. RowsCount then counts whatever rows Load had added before
            // the error and IsNull still ends false, so only Succes and exception show that the
            // run failed.
            if (DT != null)
            {
                RowsCount = DT.Rows.Count;
                IsNull = false;
            }
            else
            {
                DT = new DataTable();
            }

            return DT;
        }

        /// <summary>
        /// Like the previous overload but opened from StringConnection, and on failure it returns a
        /// new empty table with IsNull true. The caller's table may still hold rows loaded before
        /// the error.
        /// </summary>
        public DataTable SQL_GetFrom(SqlCommand command, DataTable DT, string StringConnection, out bool Succes, out Exception exception, out bool IsNull, out int RowsCount)
        {
            DataTable lDT = DT;
            DT.Clear();

            exception = new Exception();
            IsNull = true;
            Succes = true;
            RowsCount = 0;

            try
            {
                
                using (SqlConnection conn = new SqlConnection(StringConnection))
                {
                    command.Connection = conn;
                    SharedExtensions.MsSQLSetConnectionGlobal(command.Connection);
                    SharedExtensions.MsSQLSetTimeoutGlobal(command);

                    if (SetReturnIdent)
                    {
                        command.CommandText = command.CommandText + this.IdentityString;
                    }
                    SharedExtensions.MsSQLSetDateFormatGlobal(command);
                    var cmd = new SqlCommand(command.CommandText) { CommandTimeout = command.CommandTimeout };

                    var strConn = command.Connection.ConnectionString.ToString();
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();

                    builder.ConnectionString = strConn;
                    cmd.Connection = new SqlConnection(strConn);

                    var parameters = command.Parameters
                                .Cast<ICloneable>()
                                .Select(x => x.Clone() as SqlParameter)
                                .Where(x => x != null)
                                .ToArray();

                    cmd.Parameters.AddRange(parameters);

                    cmd.CommandType = command.CommandType;
                    command = cmd;


                    using (command)
                    using (command.Connection)
                    {
 
                        // The copy's connection is new and therefore closed, so the Close is
                        // skipped and the Open runs.
                        if (command.Connection.State != ConnectionState.Closed)
                        {
                            command.Connection.Close();
                        }
                        if (command.Connection.State != ConnectionState.Open)
                            command.Connection.Open();

                        SqlDataReader dr = command.ExecuteReader();
                        DT.Load(dr);
                        dr.Close();
                        RowsCount = DT.Rows.Count;
                        IsNull = false;


                        command.Connection.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Succes = false;
                exception = ex;
                IsNull = true;
                DT = new DataTable();
            }
            return DT;
        }

        /// <summary>
        /// Reads every result set of a batch into the shared lists, one entry per result set at the
        /// same index in Table, IsNull, RowsCount and Succes, and counts them in RowIndex. For
        /// "SELECT 1; SELECT 2, 3" this gives two tables, RowsCount [1, 1], IsNull [false, false],
        /// Succes [true, true] and RowIndex 2.
        /// </summary>
        public void SQL_GetFrom(SqlCommand command)
        {
            // All result members are replaced before the try, so values from an earlier run never
            // mix with this one, even when this run fails at once.
            exception = new Exception();
            IsNull = new List<bool>();
            Succes = new List<bool>();
            RowsCount = new List<int>();
            Table = new List<DataTable>();

            try
            {
                SharedExtensions.MsSQLSetConnectionGlobal(command.Connection);
                using (SqlConnection conn = new SqlConnection(command.Connection.ConnectionString))
                {
                    command.Connection = conn;
                    SharedExtensions.MsSQLSetTimeoutGlobal(command);

                    if (SetReturnIdent)
                    {
                        command.CommandText = command.CommandText + this.IdentityString;
                    }
                    SharedExtensions.MsSQLSetDateFormatGlobal(command);
                    var cmd = new SqlCommand(command.CommandText) { CommandTimeout = command.CommandTimeout };

                    var strConn = command.Connection.ConnectionString.ToString();
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();

                    builder.ConnectionString = strConn;
                    cmd.Connection = new SqlConnection(strConn);

                    var parameters = command.Parameters
                                .Cast<ICloneable>()
                                .Select(x => x.Clone() as SqlParameter)
                                .Where(x => x != null)
                                .ToArray();

                    cmd.Parameters.AddRange(parameters);

                    cmd.CommandType = command.CommandType;
                    command = cmd;

                    using (command)
                    using (command.Connection)
                    {

                        command.Connection.Open();
                        SqlDataReader dataReader = command.ExecuteReader();

                        // Reset here, after the connection has opened, so a failure before this
                        // point leaves RowIndex at its earlier value.
                        this.RowIndex = 0;
                        // DataTable.Load moves the reader to the next result set once it finishes,
                        // and closes it after the last one.
                        do
                        {
                            DataTable dt = new DataTable();
                            dt.Load(dataReader);
                            

                            if (dt == null)
                            {
                                IsNull.Add(true);
                            }
                            else
                            {
                                IsNull.Add(false);
                            }


                            foreach (DataColumn column in dt.Columns)
                            {
                                 // Load has already left this result set; the column holds the
                                 // reader's field type Load gave it.
                                 column.ExtendedProperties.Add("SqlDbType", column.DataType);
                            }
                            // The four lists grow together, so index RowIndex - 1 describes the
                            // result set just loaded.
                            RowsCount.Add(dt.Rows.Count);
                            Table.Add(dt);
                            Succes.Add(true);
                            RowIndex++;
                        } while (!dataReader.IsClosed);

                        dataReader.Close();

                        command.Connection.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Entries already added for earlier result sets are kept, and false is appended
                // after them at index RowIndex. A failure before the first result set leaves
                // Succes as [false] and the other lists empty.
                Succes.Add(false);
                exception = ex;
            }
        }

        /// <summary>
        /// SqlCommand takes precedence over Command. With both null, Command.Get() is reached on a
        /// null reference and throws to the caller, since this dispatcher has no try.
        /// </summary>
        public void SQL_GetFrom()
        {
            if (SqlCommand != null)
                SQL_GetFrom(SqlCommand);
            else
                SQL_GetFrom(this.Command.Get());
        }

        /// <summary>
        /// Fills the caller's table through the connection string of SQLConnection.
        /// MsSQLSetConnectionGlobal is handed the command's previous connection before
        /// SQLConnection replaces it, so command.Connection must already be set on entry. A null DT
        /// throws before the try, and on failure a new empty table is returned instead of the
        /// caller's.
        /// </summary>
        public DataTable SQL_GetFrom(SqlCommand command, DataTable DT, SqlConnection SQLConnection, out bool Succes, out Exception exception, out bool IsNull, out int RowsCount)
        {
            DataTable lDT = DT;
            DT.Clear();
            exception = new Exception();
            IsNull = true;
            Succes = true;
            RowsCount = 0;

            try
            {
                SharedExtensions.MsSQLSetConnectionGlobal(command.Connection);
                command.Connection = SQLConnection;

                using (SqlConnection conn = new SqlConnection(command.Connection.ConnectionString))
                {
                    command.Connection = conn;
                    SharedExtensions.MsSQLSetTimeoutGlobal(command);

                    if (SetReturnIdent)
                    {
                        command.CommandText = command.CommandText + this.IdentityString;
                    }
                    SharedExtensions.MsSQLSetDateFormatGlobal(command);

                    var cmd = new SqlCommand(command.CommandText) { CommandTimeout = command.CommandTimeout };

                    var strConn = command.Connection.ConnectionString.ToString();
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();

                    builder.ConnectionString = strConn;
                    cmd.Connection = new SqlConnection(strConn);

                    var parameters = command.Parameters
                                .Cast<ICloneable>()
                                .Select(x => x.Clone() as SqlParameter)
                                .Where(x => x != null)
                                .ToArray();

                    cmd.Parameters.AddRange(parameters);

                    cmd.CommandType = command.CommandType;
                    command = cmd;
                    using (command)
                    using (command.Connection)
                    {

                        command.Connection.Open();
                        SqlDataReader dr = command.ExecuteReader();
                        DT.Load(dr);
                        dr.Close();
                        command.Connection.Close();
                        Succes = true;
                        RowsCount = DT.Rows.Count;
                        IsNull = false;

                    }
                }
            }
            catch (Exception ex)
            {
                Succes = false;
                exception = ex;
                DT = new DataTable();
            }
            return DT;
        }


        /// <summary>
        /// Runs a command that returns no rows, through StringConnection. The caller's
        /// command.Connection must exist and be closed, because its ConnectionString is overwritten
        /// first; setting it on an open connection throws, and the method then returns false.
        /// Returns true on success, with the error in exception otherwise.
        /// </summary>
        public bool SQL_Noreturn(SqlCommand command, string StringConnection, out Exception exception)
        {
            bool returnBool = true;
            exception = new Exception();
            try
            {
            
                command.Connection.ConnectionString = StringConnection;
                SharedExtensions.MsSQLSetConnectionGlobal(command.Connection);

                using (SqlConnection conn = new SqlConnection(command.Connection.ConnectionString))
                {
                    command.Connection = conn;
                    SharedExtensions.MsSQLSetTimeoutGlobal(command);

                    if (SetReturnIdent)
                    {
                        command.CommandText = command.CommandText + IdentityString;
                    }
                    SharedExtensions.MsSQLSetDateFormatGlobal(command);
                    var cmd = new SqlCommand(command.CommandText) { CommandTimeout = command.CommandTimeout };

                    var strConn = command.Connection.ConnectionString.ToString();
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();

                    builder.ConnectionString = strConn;
                    cmd.Connection = new SqlConnection(strConn);

                    var parameters = command.Parameters
                                .Cast<ICloneable>()
                                .Select(x => x.Clone() as SqlParameter)
                                .Where(x => x != null)
                                .ToArray();

                    cmd.Parameters.AddRange(parameters);

                    cmd.CommandType = command.CommandType;
                    command = cmd;

                    using (command)
                    using (command.Connection)
                    {

                        command.Connection.Open();
                        // In identity mode the identity is read from the first result set. The
                        // batch must therefore return no other result set before the appended
                        // SELECT SCOPE_IDENTITY(). Without the mode, ExecuteNonQuery runs and its
                        // affected-row count is discarded.
                        if (SetReturnIdent)
                        {
                            
                            SqlDataReader dr = command.ExecuteReader();
                            DataTable dt = new DataTable();
                            dt.Load(dr);
                            if (dt.Rows.Count > 0)
                            {
                                // GetValue_AsInt reads the Identity column of the single row the
                                // appended select returns.
                                this.RowIdentity =  dt.Rows[0].GetValue_AsInt("Identity");
                            }
                        }
                        else
                        {
                            command.ExecuteNonQuery();
                        }
                        command.Connection.Close();
                        if (command.Connection.State == ConnectionState.Open)
                        {
                            command.Connection.Close();
                        }




                    }
                }
            }
            catch (Exception ex)
            {
                exception = ex;
                returnBool = false;
            }

            return returnBool;
        }

        /// <summary>
        /// Like the string overload, but SQLConnection is attached before MsSQLSetConnectionGlobal
        /// runs, so that call sees the connection passed in. Only its connection string is used for
        /// the query; the query runs on a new connection.
        /// </summary>
        public bool SQL_Noreturn(SqlCommand command, SqlConnection SQLConnection, out Exception exception)
        {
            bool returnBool = true;
            exception = new Exception();
            try
            {
                
                command.Connection = SQLConnection;
                SharedExtensions.MsSQLSetConnectionGlobal(command.Connection);

                using (SqlConnection conn = new SqlConnection(command.Connection.ConnectionString))
                {
                    command.Connection = conn;
                    SharedExtensions.MsSQLSetTimeoutGlobal(command);

                    if (SetReturnIdent)
                    {
                        command.CommandText = command.CommandText + IdentityString;
                    }
                    SharedExtensions.MsSQLSetDateFormatGlobal(command);
                    var cmd = new SqlCommand(command.CommandText) { CommandTimeout = command.CommandTimeout };

                    var strConn = command.Connection.ConnectionString.ToString();
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();

                    builder.ConnectionString = strConn;
                    cmd.Connection = new SqlConnection(strConn);

                    var parameters = command.Parameters
                                .Cast<ICloneable>()
                                .Select(x => x.Clone() as SqlParameter)
                                .Where(x => x != null)
                                .ToArray();

                    cmd.Parameters.AddRange(parameters);

                    cmd.CommandType = command.CommandType;
                    command = cmd;

                    using (command)
                    using (command.Connection)
                    {

                        command.Connection.Open();
                        if (SetReturnIdent)
                        {

                            SqlDataReader dr = command.ExecuteReader();
                            DataTable dt = new DataTable();
                            dt.Load(dr);
                            if (dt.Rows.Count > 0)
                            {
                                this.RowIdentity = dt.Rows[0].GetValue_AsInt("Identity");
                            }
                        }
                        else
                        {
                            command.ExecuteNonQuery();
                        }
             
                        command.Connection.Close();
                        if (command.Connection.State == ConnectionState.Open)
                        {
                            command.Connection.Close();
                        }




                    }
                }
            }
            catch (Exception ex)
            {
                exception = ex;
                returnBool = false;
            }

            return returnBool;
        }
        /// <summary>
        /// Runs on the command's own connection string. An inner try wraps the open and execute so
        /// that the copy's connection is closed on failure; an error from that Close is ignored and
        /// the original error is returned. The outer catch handles earlier failures, such as a null
        /// command.Connection.
        /// </summary>
        public bool SQL_Noreturn(SqlCommand command, out Exception exception)
        {
            bool returnBool = true;
            exception = new Exception();
            try
            {

                SharedExtensions.MsSQLSetConnectionGlobal(command.Connection);
                

                using (SqlConnection conn = new SqlConnection(command.Connection.ConnectionString))
                {
                    command.Connection = conn;
                    SharedExtensions.MsSQLSetTimeoutGlobal(command);

                    if (SetReturnIdent)
                    {
                        command.CommandText = command.CommandText + IdentityString;
                    }
                    SharedExtensions.MsSQLSetDateFormatGlobal(command);
                    var cmd = new SqlCommand(command.CommandText) { CommandTimeout = command.CommandTimeout };

                    var strConn = command.Connection.ConnectionString.ToString();
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();

                    builder.ConnectionString = strConn;
                    cmd.Connection = new SqlConnection(strConn);

                    var parameters = command.Parameters
                                .Cast<ICloneable>()
                                .Select(x => x.Clone() as SqlParameter)
                                .Where(x => x != null)
                                .ToArray();

                    cmd.Parameters.AddRange(parameters);

                    cmd.CommandType = command.CommandType;
                    command = cmd;

                    // Only the command is in a using block here; the copy's connection is closed
                    // by the explicit Close calls in both the success and failure paths.
                    using (command)
                    {
                        try
                        {
                            command.Connection.Open();
                            if (SetReturnIdent)
                            {

                                SqlDataReader dr = command.ExecuteReader();
                                DataTable dt = new DataTable();
                                dt.Load(dr);
                                if (dt.Rows.Count > 0)
                                {
                                    this.RowIdentity = dt.Rows[0].GetValue_AsInt("Identity");
                                }
                            }
                            else
                            {
                                command.ExecuteNonQuery();
                            }

                            command.Connection.Close();
                            if (command.Connection.State == ConnectionState.Open)
                            {
                                command.Connection.Close();
                            }


                        }
                        catch (Exception ex)
                        {
                            try
                            {
                                command.Connection.Close();
                            }catch (Exception)
                            {

                            }

                            exception = ex;
                            returnBool = false;
                        }
                        
                    }
                }
            }
            catch (Exception ex)
            {
                exception = ex;
                returnBool = false;
            }

            return returnBool;
        }


        /// <summary>
        /// Void form of SQL_Noreturn that stores its outcome in the shared members: Succes becomes
        /// [true] and IsNull an empty list on success. ExecuteNonQuery returns -1 for batches that
        /// report no affected rows, and that -1 is what RowsCount then holds.
        /// </summary>
        public void SQL_Noreturn(SqlCommand command)
        {
            exception = new Exception();
            try
            {
               
                SharedExtensions.MsSQLSetConnectionGlobal(command.Connection);
                using (SqlConnection conn = new SqlConnection(command.Connection.ConnectionString))
                {
                    command.Connection = conn;
                    SharedExtensions.MsSQLSetTimeoutGlobal(command);

                    if (SetReturnIdent)
                    {
                        command.CommandText = command.CommandText + IdentityString;
                    }
                    SharedExtensions.MsSQLSetDateFormatGlobal(command);
                    var cmd = new SqlCommand(command.CommandText) { CommandTimeout = command.CommandTimeout };

                    var strConn = command.Connection.ConnectionString.ToString();
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();

                    builder.ConnectionString = strConn;
                    cmd.Connection = new SqlConnection(strConn);

                    var parameters = command.Parameters
                                .Cast<ICloneable>()
                                .Select(x => x.Clone() as SqlParameter)
                                .Where(x => x != null)
                                .ToArray();

                    cmd.Parameters.AddRange(parameters);

                    cmd.CommandType = command.CommandType;
                    command = cmd;

                    using (command)
                    using (command.Connection)
                    {
                        command.Connection.Open();
                        // RowsCount is reset only once the connection has opened. In identity mode
                        // it takes the rows the batch changed.
                        RowsCount = new List<int>();
                        if (SetReturnIdent)
                        {
                            
                            SqlDataReader dr = command.ExecuteReader();
                            DataTable dt = new DataTable();
                            dt.Load(dr);
                            // RecordsAffected is read after Load has consumed the identity result.
                            RowsCount.Add(dr.RecordsAffected);
                            if (dt.Rows.Count > 0)
                            {
                                this.RowIdentity = dt.Rows[0].GetValue_AsInt("Identity");
                            }


                        }
                        else
                        {
                            RowsCount.Add(command.ExecuteNonQuery());
                        }
                        command.Connection.Close();
                        if (command.Connection.State == ConnectionState.Open)
                        {
                            command.Connection.Close();
                        }





                        // Succes and IsNull are written only once the run has finished, so an
                        // error earlier in the block leaves them to the catch below.
                        Succes = new List<bool>();
                        Succes.Add(true);
                        IsNull = new List<bool>();
                    }
                }
            }
            catch (Exception ex)
            {
                exception = ex;
                Succes = new List<bool>();
                Succes.Add(false);
                IsNull = new List<bool>();
                // IsNull on failure reflects Single, which only SQL_GetSingel writes. It is true
                // unless an earlier scalar run left a value there.
                if (Single == null)
                {
                    IsNull.Add(true);
                }
                else
                {
                    IsNull.Add(false);
                }
            }
        }

        /// <summary>
        /// Same precedence as SQL_GetFrom(): SqlCommand first, otherwise Command.Get(), which
        /// throws if Command is null too.
        /// </summary>
        public void SQL_Noreturn()
        {
            if (SqlCommand != null)
                SQL_Noreturn(SqlCommand);
            else
                SQL_Noreturn(this.Command.Get());
        }



        /// <summary>
        /// Returns the first column of the first row, as ExecuteScalar does. This overload ignores
        /// SetReturnIdent. Result starts as a plain new object, so a failed run returns that object
        /// rather than null; callers have to check exception to tell a failure from a result. Like
        /// SQL_Noreturn with a string, it overwrites the caller's connection string first.
        /// </summary>
        public object SQL_GetSingel(SqlCommand command, string StringConnection, out Exception exception)
        {
            object Result = new object();
            exception = new Exception();

            try
            {

                command.Connection.ConnectionString = StringConnection;
                SharedExtensions.MsSQLSetConnectionGlobal(command.Connection);
                
                using (SqlConnection conn = new SqlConnection(command.Connection.ConnectionString))
                {
                    command.Connection = conn;
                    SharedExtensions.MsSQLSetTimeoutGlobal(command);
                    SharedExtensions.MsSQLSetDateFormatGlobal(command);
                    var cmd = new SqlCommand(command.CommandText) { CommandTimeout = command.CommandTimeout };

                    var strConn = command.Connection.ConnectionString.ToString();
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();

                    builder.ConnectionString = strConn;
                    cmd.Connection = new SqlConnection(strConn);

                    var parameters = command.Parameters
                                .Cast<ICloneable>()
                                .Select(x => x.Clone() as SqlParameter)
                                .Where(x => x != null)
                                .ToArray();

                    cmd.Parameters.AddRange(parameters);

                    cmd.CommandType = command.CommandType;
                    command = cmd;

                    using (command)
                    using (command.Connection)
                    {
                        command.Connection.Open();
                        Result = command.ExecuteScalar();
                        // Cancel runs after ExecuteScalar has returned, so the value is already in
                        // Result.
                        command.Cancel();
                        command.Connection.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            return Result;
        }

        /// <summary>
        /// Same as the string overload, but the caller's SqlConnection is attached to the command
        /// and its string used for the new connection. A failed run returns a plain new object.
        /// </summary>
        public object SQL_GetSingel(SqlCommand command, SqlConnection Sqlconnection, out Exception exception)
        {
            object Result = new object();
            exception = new Exception();

            try
            {
                command.Connection = Sqlconnection;
                SharedExtensions.MsSQLSetConnectionGlobal(command.Connection);

                using (SqlConnection conn = new SqlConnection(command.Connection.ConnectionString))
                {
                    command.Connection = conn;
                    SharedExtensions.MsSQLSetTimeoutGlobal(command);
                    SharedExtensions.MsSQLSetDateFormatGlobal(command);
                    var cmd = new SqlCommand(command.CommandText) { CommandTimeout = command.CommandTimeout };

                    var strConn = command.Connection.ConnectionString.ToString();
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();

                    builder.ConnectionString = strConn;
                    cmd.Connection = new SqlConnection(strConn);

                    var parameters = command.Parameters
                                .Cast<ICloneable>()
                                .Select(x => x.Clone() as SqlParameter)
                                .Where(x => x != null)
                                .ToArray();

                    cmd.Parameters.AddRange(parameters);

                    cmd.CommandType = command.CommandType;
                    command = cmd;
                    using (command)
                    using (command.Connection)
                    {
                        command.Connection.Open();
                        Result = command.ExecuteScalar();
                        command.Connection.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            return Result;
        }
        /// <summary>
        /// Scalar run that also reports success through Succes, which is assigned inside the try
        /// and again in the catch so that every path sets it. SetReturnIdent is not applied here.
        /// </summary>
        public object SQL_GetSingel(SqlCommand command, out bool Succes, out Exception exception)
        {
            DataTable DT = new DataTable();
            exception = new Exception();
            object retVal = new object();

            try
            {
                Succes = true;
                SharedExtensions.MsSQLSetConnectionGlobal(command.Connection);
                using (SqlConnection conn = new SqlConnection(command.Connection.ConnectionString))
                {
                    command.Connection = conn;
                    SharedExtensions.MsSQLSetTimeoutGlobal(command);
                    SharedExtensions.MsSQLSetDateFormatGlobal(command);
                    var cmd = new SqlCommand(command.CommandText) { CommandTimeout = command.CommandTimeout };

                    var strConn = command.Connection.ConnectionString.ToString();
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();

                    builder.ConnectionString = strConn;
                    cmd.Connection = new SqlConnection(strConn);

                    var parameters = command.Parameters
                                .Cast<ICloneable>()
                                .Select(x => x.Clone() as SqlParameter)
                                .Where(x => x != null)
                                .ToArray();

                    cmd.Parameters.AddRange(parameters);

                    cmd.CommandType = command.CommandType;
                    command = cmd;

                    using (command)
                    using (command.Connection)
                    {



                        // command and cmd are the same object here, so the second set of Close,
                        // Cancel and Dispose calls repeats the first, and the using blocks dispose
                        // both once more at the end.
                        command.Connection.Open();
                        retVal = command.ExecuteScalar();
                        command.Connection.Close();
                        command.Cancel();
                        command.Dispose();
                        cmd.Connection.Close();
                        cmd.Connection.Dispose();
                        cmd.Cancel();
                        cmd.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                Succes = false;
                exception = ex;
            }
            return retVal;
        }

        /// <summary>
        /// Void scalar run. It stores the value in Single and the outcome in the shared lists. With
        /// SetReturnIdent on, ExecuteScalar returns the first cell of the first result set, so for
        /// an INSERT with the identity suffix Single receives the new key.
        /// </summary>
        public void SQL_GetSingel(SqlCommand command)
        {
            DataTable DT = new DataTable();
            exception = new Exception();
            object retVal = new object();
            try
            {
                SharedExtensions.MsSQLSetConnectionGlobal(command.Connection);
                using (SqlConnection conn = new SqlConnection(command.Connection.ConnectionString))
                {
                    command.Connection = conn;
                    SharedExtensions.MsSQLSetTimeoutGlobal(command);

                    if (SetReturnIdent)
                    {
                        command.CommandText = command.CommandText + this.IdentityString;
                    }
                    SharedExtensions.MsSQLSetDateFormatGlobal(command);
                    var cmd = new SqlCommand(command.CommandText) { CommandTimeout = command.CommandTimeout };

                    var strConn = command.Connection.ConnectionString.ToString();
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();

                    builder.ConnectionString = strConn;
                    cmd.Connection = new SqlConnection(strConn);

                    var parameters = command.Parameters
                                .Cast<ICloneable>()
                                .Select(x => x.Clone() as SqlParameter)
                                .Where(x => x != null)
                                .ToArray();

                    cmd.Parameters.AddRange(parameters);

                    cmd.CommandType = command.CommandType;
                    command = cmd;

                    using (command)
                    using (command.Connection)
                    {
                        command.Connection.Open();
                        this.Single = command.ExecuteScalar();
                        command.Connection.Close();
                        command.Connection.Close();

                        // RowsCount is [1] after every successful run, even when Single is null.
                        // IsNull is what separates "no row" (true) from a returned value, and a
                        // DBNull.Value result counts as not null.
                        Succes = new List<bool>();
                        Succes.Add(true);
                        RowsCount = new List<int>();
                        RowsCount.Add(1);
                        IsNull = new List<bool>();
                        if (Single == null)
                        {
                            IsNull.Add(true);
                        }
                        else
                        {
                            IsNull.Add(false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only Succes and exception change on failure. Single, RowsCount and IsNull keep
                // the values from the previous run.
                exception = ex;
                Succes = new List<bool>();
                Succes.Add(false);
            }
        }

        /// <summary>
        /// Same precedence as the other dispatchers: SqlCommand first, otherwise Command.Get().
        /// </summary>
        public void SQL_GetSingel()
        {
            if (SqlCommand != null)
                SQL_GetSingel(SqlCommand);
            else
                SQL_GetSingel(this.Command.Get());
        }

        /// <summary>
        /// Only marks the instance as disposed; the disposing branch releases nothing, and later
        /// calls find disposedValue already set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {

                }


                disposedValue = true;
            }
        }
        /// <summary>
        /// Dispose(true) runs at most once because of the disposedValue flag.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

    }
}
