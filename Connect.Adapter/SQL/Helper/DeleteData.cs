/*
 * Runs a parameterised statement that returns no rows and reports the outcome as a
 * ResultSet<bool>. Command builds the command from the connection, the parameters and the text,
 * and the Readers Adapter executes it. The result reports success, or the exception and its
 * message on failure.
 */
using System;
using Connect.Adapter.SQL.Readers;
using System.Data.SqlClient;

namespace Connect.Adapter.SQL.Helper
{
    public class DeleteData
    {
        private SqlConnection connection { get; set; }
        public DeleteData()
        {
            // In this constructor the property is always still null, so the shared global
            // connection is always taken.
            if (connection == null)
            {
                connection = GlobalSettings.Connection.Get.AsSqlConnection();
            }

        }

        public DeleteData(SqlConnection connection)
        {
            this.connection = connection;
        }

        public ResultSet<bool> Delete(IParameters DeleteBy, string tsql)
        {
            // The same fallback is applied on each call, so an instance built with a null
            // connection still gets the global one.
            if (connection == null)
            {
                connection = GlobalSettings.Connection.Get.AsSqlConnection();
            }
            ResultSet<bool> result = new ResultSet<bool>();


            Connect.Adapter.SQL.Readers.Adapter adapter = new Adapter.SQL.Readers.Adapter();

            Command command = new Command();

            // SQL_Noreturn returns whether the statement ran and hands back any exception through
            // the out variable.
            var IsDone = adapter.SQL_Noreturn(command.GetText(connection, DeleteBy, tsql), out var XException);
            // ObjectCount is fixed at 1, not an affected-row count.
            if (IsDone)
            {
                result.ObjectCount = 1;
                result.Succes = IsDone;
                result.Object = IsDone;


            }
            else
            {
                result.Succes = false;
                result.Exception = XException;
                // The message is copied from the exception the adapter reported, so callers can
                // read it without unpacking Exception.
                result.Message = result.Exception.Message;


            }

            return result;
        }

    }
}
