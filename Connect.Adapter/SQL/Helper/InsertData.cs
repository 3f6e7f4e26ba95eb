using System;
using System.Data.SqlClient;
using System.Linq;
using Connect.Adapter.SQL.Readers;

namespace Connect.Adapter.SQL.Helper
{
    /// <summary>
    /// Runs an INSERT through Readers.Adapter and returns the new key, with success also mirrored
    /// in the bool return value.
    /// </summary>
    public class InsertData
    {
        private SqlConnection connection { get; set; }
        public InsertData()
        {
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

            Readers.Adapter a = new Readers.Adapter();
            Command c = new Command();


            a.Command_SetSqlCommand(c.GetText(connection, parameters, tsql));
            // Asks the adapter to return the generated identity so the scalar holds the new int
            // id.
            a.SetReturnIdent = true;
            a.SQL_GetSingel();
            object value = a.CommandResult_Single();


            if (a.Succes.Count > 0)
            {
                bool t = a.Succes.First();
                if (t == true)
                {
                    // A value that does not parse leaves p at 0 while Succes stays true, so 0
                    // means no parsable id.
                    int.TryParse(value.ToString(), out int p);
                    r.ObjectCount = 1;
                    r.Succes = t;
                    r.Object = p;

                }
                else
                {
                    r.Succes = false;
                    r.Exception = a.CommandResult_exception();
                    // Assumes the adapter reports an exception whenever it reports failure; a null
                    // exception would throw here.
                    r.Message = r.Exception.Message;
                }
            }
            else
            {
                r.Succes = false;
                r.Exception = a.CommandResult_exception();
                r.Message = r.Exception.Message;
            }
            return r.Succes;
        }
        public bool Insert(IParameters parameters, string tsql, out ResultSet<Guid> r)
        {
            if (connection == null) { connection = GlobalSettings.Connection.Get.AsSqlConnection(); }
            r = new ResultSet<Guid>();

            Readers.Adapter a = new Readers.Adapter();
            Command c = new Command();


            a.Command_SetSqlCommand(c.GetText(connection, parameters, tsql));
            // No identity request here: the Guid must come from the statement's own scalar result,
            // for example an OUTPUT clause.
            a.SetReturnIdent = false;
            a.SQL_GetSingel();
            object value = a.CommandResult_Single();


            if (a.Succes.Count > 0)
            {
                bool t = a.Succes.First();
                if (t == true)
                {
                    // A value that does not parse leaves Guid.Empty with Succes still true.
                    Guid.TryParse(value.ToString(), out Guid p);
                    r.ObjectCount = 1;
                    r.Succes = t;
                    r.Object = p;

                }
                else
                {
                    r.Succes = false;
                    r.Exception = a.CommandResult_exception();
                    r.Message = r.Exception.Message;
                }
            }
            else
            {
                r.Succes = false;
                r.Exception = a.CommandResult_exception();
                r.Message = r.Exception.Message;
            }
            return r.Succes;
        }
    }
}
