/*
 * Contract for building SqlCommand objects in three families: procedure, text and table-direct.
 * Each family takes a connection plus parameters, given either as IParameters or as a name-keyed
 * dictionary of SqlParameter. Each family also has a connection-only overload and a query-only
 * overload. Get takes no arguments.
 */
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Connect.Adapter.SQL
{
    public interface ICommand
    {
        SqlCommand GetProcedur(SqlConnection sConnection, IParameters parameters, string Query);
        SqlCommand GetProcedur(SqlConnection sConnection, Dictionary<string, SqlParameter> Dic, string Query);
        SqlCommand GetProcedur(SqlConnection sConnection, string Query);
        SqlCommand GetProcedur(string Query);
        SqlCommand GetText(SqlConnection sConnection, IParameters parameters, string Query);
        SqlCommand GetText(SqlConnection sConnection, Dictionary<string, SqlParameter> Dic, string Query);
        SqlCommand GetText(SqlConnection sConnection, string Query);
        SqlCommand GetText(string Query);
        SqlCommand GetTableDirect(SqlConnection sConnection, IParameters parameters, string Query);
        SqlCommand GetTableDirect(SqlConnection sConnection, Dictionary<string, SqlParameter> Dic, string Query);
        SqlCommand GetTableDirect(SqlConnection sConnection, string Query);
        SqlCommand GetTableDirect(string Query);


        SqlCommand Get();



    }
}
