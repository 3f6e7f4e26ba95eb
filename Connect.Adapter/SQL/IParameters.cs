/*
 * Contract for a parameter collection. It accepts SqlParameter objects, name/value pairs,
 * AdvFilter lists or a DataColumn with a value, removes entries by name, and can return them as an
 * array or merge them into a command.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Connect.Adapter.SQL.Helper;


namespace Connect.Adapter.SQL
{
    public interface IParameters
    {
        void Add(SqlParameter value);
        void Add(string ParameterName, SqlDbType DbType, Object Value);
        void Add(string ParameterName, Object Value);
        void Add(List<AdvFilter> filter, bool Iteration = false);
        void Remove(string ParameterName);
        SqlParameter[] Get();

        SqlCommand MergeCommand(SqlCommand command);

        void Dispose();
        void Clear();

        int Count();

        void Add(DataColumn colDataColumn, Object Value);
    }
}
