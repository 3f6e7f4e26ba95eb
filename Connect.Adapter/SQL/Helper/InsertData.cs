/*
 * Runs an insert statement and returns the key it produces, either as an int or as a Guid. Each
 * Insert builds the command text from the connection, parameters and tsql through Command. It runs
 * that text through a fresh Readers.Adapter as a single-value query and reads success from the
 * adapter's first Succes entry. The connection falls back to the global setting whenever none is
 * held.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using Connect.Adapter.SQL.Readers;

namespace Connect.Adapter.SQL.Helper
{
    public class InsertData
    {
        private SqlConnection connection { get; set; }
        public InsertData()
        {
            // connection is always null while the constructor runs, so this always takes the
            // global connection.
            if (connection == null) { connection = GlobalSettings.Connection.Get.AsSqlConnection(); }
        }
        public InsertData(SqlConnection connection)
        {
            this.connection = connection;
        }
        public bool Insert(IParameters parameters, string tsql, out ResultSet<int> r)
        {
            if (connection == null) { connection = GlobalSettings.Connection.Get.AsSqlConnection(); }
            r = new ResultSet<int>();

            Readers.Adapter adapter = new Readers.Adapter();
            Command command = new Command();


            adapter.Command_SetSqlCommand(command.GetText(connection, parameters, tsql));
            // Asks the adapter to return the generated identity; the Guid overload turns this off
            // and parses whatever single value the statement returns.
            adapter.SetReturnIdent = true;
            adapter.SQL_GetSingel();
            object value = adapter.CommandResult_Single();


            // An empty Succes list counts as failure, the same as a false first entry.
            if (adapter.Succes.Count > 0)
            {
                bool isDone = adapter.Succes.First();
                if (isDone == true)
                {
                    // A value that does not parse leaves id at 0 while Succes stays true, so 0
                    // means no parsable id.
                    int.TryParse(value.ToString(), out int id);
                    r.ObjectCount = 1;
                    r.Succes = isDone;
                    r.Object = id;

                }
                else
                {
                    r.Succes = false;
                    r.Exception = adapter.CommandResult_exception();
                    // The Exception setter already filled Message with the nested messages; this
                    // narrows it to the top exception's message only.
                    r.Message = r.Exception.Message;
                }
            }
            else
            {
                r.Succes = false;
                r.Exception = adapter.CommandResult_exception();
                r.Message = r.Exception.Message;
            }
            // Returns the same flag as r.Succes, so callers can test the call directly and read
            // the id from r.
            return r.Succes;
        }
        public bool Insert(IParameters parameters, string tsql, out ResultSet<Guid> r)
        {
            if (connection == null) { connection = GlobalSettings.Connection.Get.AsSqlConnection(); }
            r = new ResultSet<Guid>();

            Readers.Adapter adapter = new Readers.Adapter();
            Command command = new Command();


            adapter.Command_SetSqlCommand(command.GetText(connection, parameters, tsql));
            adapter.SetReturnIdent = false;
            adapter.SQL_GetSingel();
            object value = adapter.CommandResult_Single();


            if (adapter.Succes.Count > 0)
            {
                bool isDone = adapter.Succes.First();
                if (isDone == true)
                {
                    // A value that does not parse as a Guid leaves id at its default while Succes
                    // stays true.
                    Guid.TryParse(value.ToString(), out Guid id);
                    r.ObjectCount = 1;
                    r.Succes = isDone;
                    r.Object = id;

                }
                else
                {
                    r.Succes = false;
                    r.Exception = adapter.CommandResult_exception();
                    r.Message = r.Exception.Message;
                }
            }
            else
            {
                r.Succes = false;
                r.Exception = adapter.CommandResult_exception();
                r.Message = r.Exception.Message;
            }
            return r.Succes;
        }
    }
}
