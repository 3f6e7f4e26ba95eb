/*
 * Runs update statements that return no rows and reports the outcome as a ResultSet<bool>. Each
 * Update builds the command text through Command from the connection, parameters and tsql. It
 * executes that text with Readers.Adapter.SQL_Noreturn and maps the returned flag and exception
 * onto the result. The filter-list overload converts both lists to parameters and goes through the
 * merging overload.
 */
using System;
using System.Data.SqlClient;
using Connect.Adapter.Extensions;
using Connect.Adapter.Extensions.DataTableExtension;
using Connect.Adapter.SQL.Readers;

namespace Connect.Adapter.SQL.Helper
{
    public class UpdateDate
    {
        private SqlConnection connection { get; set; }
        public UpdateDate()
        {
            // connection is always null while the constructor runs, so the global connection is
            // always taken.
            if (connection == null) { connection = GlobalSettings.Connection.Get.AsSqlConnection(); }
        }
        public UpdateDate(SqlConnection connection)
        {
            this.connection = connection;
        }
        public ResultSet<bool> Update(IParameters ValuesUpdate, IParameters UpdateBy, string tsql)
        {
            if (connection == null) { connection = GlobalSettings.Connection.Get.AsSqlConnection(); }
            ResultSet<bool> result = new ResultSet<bool>();

            Readers.Adapter adapter = new Readers.Adapter();
            Command command = new Command();

            // The match values are added to the ValuesUpdate object passed in, so a single
            // parameter set carries both the new values and the match values into GetText.
            foreach (var item in UpdateBy.Get())
            {
                ValuesUpdate.Add(item);
            }

            bool isDone = adapter.SQL_Noreturn(command.GetText(connection, ValuesUpdate, tsql), out Exception exp);
            // ObjectCount is set to 1 no matter how many rows change.
            if (isDone)
            {
                result.ObjectCount = 1;
                result.Succes = isDone;
                result.Object = isDone;

            }
            else
            {
                result.Succes = false;
                result.Exception = exp;
                // Relies on exp being non-null when the adapter reports failure.
                result.Message = result.Exception.Message;
            }

            return result;
        }
        public ResultSet<bool> Update(IParameters Params, string tsql)
        {
            // Falls back to the global connection when the instance was built with a null
            // connection.
            if (connection == null) { connection = GlobalSettings.Connection.Get.AsSqlConnection(); }
            ResultSet<bool> result = new ResultSet<bool>();

            Readers.Adapter adapter = new Readers.Adapter();
            Command command = new Command();


            bool isDone = adapter.SQL_Noreturn(command.GetText(connection, Params, tsql), out Exception exp); 
            if (isDone)
            {
                result.ObjectCount = 1;
                result.Succes = isDone;
                result.Object = isDone;

            }
            else
            {
                result.Succes = false;
                result.Exception = exp;
                // Overwrites the AllMessage text that the Exception setter just wrote with the
                // top-level message only.
                result.Message = result.Exception.Message;
            }

            return result;
        }
        public ResultSet<bool> Update(System.Collections.Generic.List<AdvFilter> ValuesUpdate, System.Collections.Generic.List<AdvFilter> UpdateBy, string tsql)
        {
            return Update(ValuesUpdate.GetWhere_AdvFilterASParameter(false), UpdateBy.GetWhere_AdvFilterASParameter(false), tsql);
        }
    }
}
