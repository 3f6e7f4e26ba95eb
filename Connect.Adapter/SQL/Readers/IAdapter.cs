/*
 * Contract for running SqlCommand objects in three styles: filling a DataTable, executing with no
 * result, and reading a single value. The first overloads report the outcome through out
 * parameters such as a success flag, the exception, a null flag and a row count. They differ by
 * connection source (a string, a SqlConnection or none) and by whether the caller supplies a
 * DataTable. The void members and the CommandResult accessors form a stateful alternative: a
 * command is passed in or set with Command_SetSqlCommand, run, and its results read back
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Connect.Adapter.SQL.Readers
{
    public interface IAdapter
    {

        #region SestionGUID

        System.Guid Get_SessionGuid();
        #endregion

        DataTable SQL_GetFrom(SqlCommand command, string StringConnection, out Boolean Succes, out Exception exception, out Boolean IsNull, out int RowsCount);
        DataTable SQL_GetFrom(SqlCommand command, SqlConnection SqlConnection, out Boolean Succes, out Exception exception, out Boolean IsNull, out int RowsCount);
        DataTable SQL_GetFrom(SqlCommand command, out Boolean Succes, out Exception exception, out Boolean IsNull, out int RowsCount);
        DataTable SQL_GetFrom(SqlCommand command, DataTable DT, out Boolean Succes, out Exception exception, out Boolean IsNull, out int RowsCount);
        DataTable SQL_GetFrom(SqlCommand command, DataTable DT, string StringConnection, out Boolean Succes, out Exception exception, out Boolean IsNull, out int RowsCount);
        DataTable SQL_GetFrom(SqlCommand command, DataTable DT, SqlConnection SqlConnection, out Boolean Succes, out Exception exception, out Boolean IsNull, out int RowsCount);

        Boolean SQL_Noreturn(SqlCommand command, string StringConnection, out Exception exception);
        Boolean SQL_Noreturn(SqlCommand command, SqlConnection SqlConnection, out Exception exception);
        Boolean SQL_Noreturn(SqlCommand command, out Exception exception);

        Object SQL_GetSingel(SqlCommand command, String StringConnection, out Exception exception);
        Object SQL_GetSingel(SqlCommand command, SqlConnection SqlConnection, out Exception exception);
        Object SQL_GetSingel(SqlCommand command, out Boolean Succes, out Exception exception);

    
        /// <summary>
        /// These return nothing, so outcomes are read through the CommandResult members once the
        /// call has run.
        /// </summary>
        void SQL_GetFrom(SqlCommand command);
        void SQL_Noreturn(SqlCommand command);
        void SQL_GetSingel(SqlCommand command);
        void SQL_GetFrom();
        void SQL_Noreturn();
        void SQL_GetSingel();

        void Command_SetSqlCommand(SqlCommand SqlCommand);
        /// <summary>
        /// The overloads taking an Index read the result for one table among several, matching the
        /// list from CommandResult_TableArray.
        /// </summary>
        int CommandResult_RowIndex();
        Boolean CommandResult_Succes();
        Boolean CommandResult_Succes(int Index);
        Boolean CommandResult_IsNull();
        Boolean CommandResult_IsNull(int Index);
        Exception CommandResult_exception();
        DataTable CommandResult_Table();
        DataTable CommandResult_Table(int Index);
        List<DataTable> CommandResult_TableArray();
        DataSet CommandResult_Dataset();
        object CommandResult_Single();
        int CommandResult_RowsCount();
        int CommandResult_RowsCount(int Index);








    }
}
