/*
 * Runs T-SQL text and stored procedures on a SqlConnection and wraps each outcome in a ResultSet.
 * Every method except Return and ReturnSingle falls back to the global connection when the field
 * is null. These methods build a command with Command (GetText for text, GetProcedur for
 * procedures) and run it through the Readers Adapter: SQL_Noreturn when no rows are wanted,
 * SQL_GetFrom for a DataTable. Methods that return objects map the DataRows to T in parallel,
 * store each one under its row index in a ConcurrentDictionary, and rebuild an ordered list with
 * ToListSorted. Return and ReturnSingle hand the work to GetDataFor<T>.
 */
using Connect.Adapter.Extensions.ClassExtension;
using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;
using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.Extensions.ListExtensions;
using Connect.Adapter.Extensions.SharedExtensions;
using Connect.Adapter.SQL.Readers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Connect.Adapter.SQL.Helper
{
    public class ExecuteData
    {
        /// <summary>
        /// A null value makes each call fall back to GlobalSettings.Connection, so this may change
        /// from null to the global connection on first use.
        /// </summary>
        private SqlConnection connection { get; set; }
        public ExecuteData()
        {
            // The property is always null at this point, so this constructor always takes the
            // global connection.
            if(connection == null)
            {
                connection = GlobalSettings.Connection.Get.AsSqlConnection();
            }

        }

        public ExecuteData(SqlConnection connection)
        {
           this.connection = connection;
        }


        /*TSQL*/
        public ResultSet<bool> NoReturn(string tsql)
        {
            // This is repeated in each method because the other constructor may have stored a null
            // connection.
            if (connection == null)
            {
                connection = GlobalSettings.Connection.Get.AsSqlConnection();
            }
            ResultSet<bool> result = new ResultSet<bool>();


            ICommand command = new Command();
            Adapter.SQL.Readers.IAdapter adapter = new Adapter.SQL.Readers.Adapter();

            // GetText(connection, tsql) builds a text command with no parameters. The out variable
            // receives any exception when IsDone is false.
            var IsDone = adapter.SQL_Noreturn(command.GetText(connection, tsql), out var XException);

            if (IsDone)
            {
                // ObjectCount is set to 0; no affected-row count is reported.
                result.ObjectCount = 0;
                result.Succes = IsDone;
                result.Object = IsDone;



            }
            else
            {
                result.Succes = false;
                result.Exception = XException;
                // The message is taken straight from the exception the adapter reported.
                result.Message = result.Exception.Message;


            }






            return result;



        }

        public ResultSet<bool> NoReturn(IParameters InputValues, string tsql)
        {
            if (connection == null)
            {
                connection = GlobalSettings.Connection.Get.AsSqlConnection();
            }
            ResultSet<bool> result = new ResultSet<bool>();


            ICommand command = new Command();
            Adapter.SQL.Readers.IAdapter adapter = new Adapter.SQL.Readers.Adapter();



            // The parameterised GetText overload binds InputValues to the command text.
            var IsDone = adapter.SQL_Noreturn(command.GetText(connection, InputValues, tsql), out var XException);
            if (IsDone)
            {
                result.ObjectCount = 0;
                result.Succes = IsDone;
                result.Object = IsDone;


            }
            else
            {
                result.Succes = false;
                result.Exception = XException;
                result.Message = result.Exception.Message;


            }
            return result;
        }


        public ResultSet<List<T>> Return<T>(IParameters InputValues, string tsql)
        {
            // The connection field is passed as it stands; the global fallback used by the other
            // methods is not applied before this call.
            return new GetDataFor<T>(connection).Get(InputValues, tsql);
        }

        public ResultSet<T> ReturnSingle<T>(IParameters InputValues, string tsql)
        {
            return new GetDataFor<T>(connection).GetSingle(InputValues, tsql);
        }

        /*Prosedure*/

        public ResultSet<bool> ProcedureNoReturn(string tsql)
        {
            if (connection == null)
            {
                connection = GlobalSettings.Connection.Get.AsSqlConnection();
            }
            ResultSet<bool> result = new ResultSet<bool>();


            ICommand command = new Command();
            Adapter.SQL.Readers.IAdapter adapter = new Adapter.SQL.Readers.Adapter();


            // The command is built with GetProcedur rather than GetText.
            var IsDone = adapter.SQL_Noreturn(command.GetProcedur(connection, tsql), out var XException);
            if (IsDone)
            {
                result.ObjectCount = 0;
                result.Succes = IsDone;
                result.Object = IsDone;


            }
            else
            {
                result.Succes = false;
                result.Exception = XException;
                result.Message = result.Exception.Message;


            }
            return result;
        }

        public ResultSet<bool> ProcedureNoReturn(IParameters InputValues, string tsql)
        {
            if (connection == null)
            {
                connection = GlobalSettings.Connection.Get.AsSqlConnection();
            }
            ResultSet<bool> result = new ResultSet<bool>();


            ICommand command = new Command();
            Adapter.SQL.Readers.IAdapter adapter = new Adapter.SQL.Readers.Adapter();


            // InputValues go to GetProcedur, which builds the procedure command with these
            // parameters.
            var IsDone = adapter.SQL_Noreturn(command.GetProcedur(connection, InputValues, tsql), out var XException);

            if (IsDone)
            {
                result.ObjectCount = 0;
                result.Succes = IsDone;
                result.Object = IsDone;


            }
            else
            {
                result.Succes = false;
                result.Exception = XException;
                result.Message = result.Exception.Message;


            }
            return result;
        }


        public ResultSet<List<T>> ProcedureReturn<T>(IParameters InputValues, string tsql)
        {
            if (connection == null)
            {
                connection = GlobalSettings.Connection.Get.AsSqlConnection();
            }
            ResultSet <List<T>> result = new ResultSet <List<T>> ();


            ICommand command = new Command();
            Adapter.SQL.Readers.IAdapter adapter = new Adapter.SQL.Readers.Adapter();
            // The keys are row positions, so rows mapped in any order on parallel threads can be
            // put back into their table order.
            ConcurrentDictionary<long, T> tmpDic = new ConcurrentDictionary<long, T>();

            // SQL_GetFrom reports success, the exception, a null flag and a row count through out
            // variables; only the table, IsDone and XException are used here.
            var table = adapter.SQL_GetFrom(command.GetProcedur(connection, InputValues, tsql),out var IsDone, out var  XException,out var isNull,out var rowsCount);

            if (IsDone)
            {
                // The index overload of Parallel.ForEach passes each row's position in the
                // enumeration. Each row is mapped onto a new T from GetNewClassObject through
                // Mapp.
                Parallel.ForEach(table.Rows.Cast<DataRow>(), (row, state, index) =>
                {
                    var item = row.Mapp<T>(ClassExtension.GetNewClassObject<T>());
                    // Each index is unique, so every TryAdd adds its row.
                    tmpDic.TryAdd(index, item);
                });



            }

           var returnResult = new ResultSet<List<T>>();
            returnResult.Succes = IsDone;
            returnResult.Exception = XException;
            // The message is built with AllMessage(1) whether or not the call succeeded.
            returnResult.Message = XException.AllMessage(1);
            // When IsDone is false no rows were added, so the list is built from an empty
            // dictionary.
            returnResult.Object = tmpDic.ToListSorted<T>();




            return returnResult;
        }

        public ResultSet<T> ProcedureReturnSingle<T>(IParameters InputValues, string tsql)
        {
            if (connection == null)
            {
                connection = GlobalSettings.Connection.Get.AsSqlConnection();
            }
            ResultSet<T> result = new ResultSet<T>();


            ICommand command = new Command();
            Adapter.SQL.Readers.IAdapter adapter = new Adapter.SQL.Readers.Adapter();

            ConcurrentDictionary<long, T> tmpDic = new ConcurrentDictionary<long, T>();

            var table = adapter.SQL_GetFrom(command.GetProcedur(connection, InputValues, tsql), out var IsDone, out var XException, out var isNull, out var rowsCount);

            if (IsDone)
            {
                Parallel.ForEach(table.Rows.Cast<DataRow>(), (row, state, index) =>
                {
                    // The whole result table is mapped, even though only one item is kept below.
                    var item = row.Mapp<T>(ClassExtension.GetNewClassObject<T>());
                    tmpDic.TryAdd(index, item);
                });



            }

            var returnResult = new ResultSet<T>();
            returnResult.Succes = IsDone;
            returnResult.Exception = XException;
            returnResult.Message = XException.AllMessage(1);
            // Only one item of the index-sorted list, taken through FirstOrNew, becomes the
            // result.
            returnResult.Object = tmpDic.ToListSorted<T>().FirstOrNew<T>();




            return returnResult;

        }

        public ResultSet<List<T>> ProcedureReturn<T>(string tsql)
        {
            if (connection == null)
            {
                connection = GlobalSettings.Connection.Get.AsSqlConnection();
            }
            ResultSet<List<T>> result = new ResultSet<List<T>>();


            ICommand command = new Command();
            Adapter.SQL.Readers.IAdapter adapter = new Adapter.SQL.Readers.Adapter();
            ConcurrentDictionary<long, T> tmpDic = new ConcurrentDictionary<long, T>();


            // A fresh Parameters instance is passed so that the parameterised GetProcedur overload
            // can be reused for a call without input values.
            var table = adapter.SQL_GetFrom(command.GetProcedur(connection, new Parameters().GetInterface(), tsql), out var IsDone, out var XException, out var isNull, out var rowsCount);

            if (IsDone)
            {
                Parallel.ForEach(table.Rows.Cast<DataRow>(), (row, state, index) =>
                {
                    var item = row.Mapp<T>(ClassExtension.GetNewClassObject<T>());
                    tmpDic.TryAdd(index, item);
                });



            }





            var returnResult = new ResultSet<List<T>>();
            returnResult.Succes = IsDone;
            returnResult.Exception = XException;
            returnResult.Message = XException.AllMessage(1);
            returnResult.Object = tmpDic.ToListSorted<T>();

            return returnResult;
        }

        public ResultSet<T> ProcedureReturnSingle<T>(string tsql)
        {
            if (connection == null)
            {
                connection = GlobalSettings.Connection.Get.AsSqlConnection();
            }
            ResultSet<T> result = new ResultSet<T>();


            ICommand command = new Command();
            Adapter.SQL.Readers.IAdapter adapter = new Adapter.SQL.Readers.Adapter();
            ConcurrentDictionary<long, T> tmpDic = new ConcurrentDictionary<long, T>();


            // This matches ProcedureReturnSingle with parameters, except that a fresh Parameters
            // instance takes the place of InputValues.
            var table = adapter.SQL_GetFrom(command.GetProcedur(connection, new Parameters().GetInterface(), tsql), out var IsDone, out var XException, out var isNull, out var rowsCount);

            if (IsDone)
            {
                Parallel.ForEach(table.Rows.Cast<DataRow>(), (row, state, index) =>
                {
                    var item = row.Mapp<T>(ClassExtension.GetNewClassObject<T>());
                    tmpDic.TryAdd(index, item);
                });



            }

            var returnResult = new ResultSet<T>();
            returnResult.Succes = IsDone;
            returnResult.Exception = XException;
            returnResult.Message = XException.AllMessage(1);
            returnResult.Object = tmpDic.ToListSorted<T>().FirstOrNew<T>();




            return returnResult;
        }

        /// <summary>
        /// No mapping is done: the table from SQL_GetFrom is returned as is. It is returned even
        /// when IsDone is false, with Succes and Exception describing the failure.
        /// </summary>
        public ResultSet<DataTable> ProcedureReturnDataTable(IParameters InputValues, string tsql)
        {
            if (connection == null)
            {
                connection = GlobalSettings.Connection.Get.AsSqlConnection();
            }
            ICommand command = new Command();
            Adapter.SQL.Readers.IAdapter adapter = new Adapter.SQL.Readers.Adapter();


            var table = adapter.SQL_GetFrom(command.GetProcedur(connection, InputValues, tsql), out var IsDone, out var XException, out var isNull, out var rowsCount);




           var returnresult = new ResultSet<DataTable>();
            returnresult.Succes = IsDone;
            returnresult.Exception = XException;
            returnresult.Message = XException.AllMessage(1);
            returnresult.Object = table;
            return returnresult;
        }

        public ResultSet<DataTable> ProcedureReturnDataTable(string tsql)
        {
            if (connection == null)
            {
                connection = GlobalSettings.Connection.Get.AsSqlConnection();
            }
            ICommand command = new Command();
            Adapter.SQL.Readers.IAdapter adapter = new Adapter.SQL.Readers.Adapter();


            // The fresh Parameters instance lets the parameterised GetProcedur overload serve a
            // call without input values.
            var table = adapter.SQL_GetFrom(command.GetProcedur(connection, new Parameters().GetInterface(), tsql), out var IsDone, out var XException, out var isNull, out var rowsCount);




            var returnresult = new ResultSet<DataTable>();
            returnresult.Succes = IsDone;
            returnresult.Exception = XException;
            returnresult.Message = XException.AllMessage(1);
            returnresult.Object = table;
            return returnresult;
        }



    }
}
