/*
 * Converts AdvFilter items into AdvFilterProcdure entries for a procedure call, copying the type,
 * parameter name and value, with SequentialId used as OrderOf.
 */
using Connect.Adapter.SQL.Helper;
using System.Collections.Generic;
using System.Linq;

namespace Connect.Adapter
{
    internal static class ProcedureCallTansform
    {
        internal static List<AdvFilterProcdure> Transform(List<AdvFilter> filters)
        {
            List<AdvFilterProcdure> lstFilter = new List<AdvFilterProcdure>();

            // Sorts ascending by SequentialId, and OrderBy keeps the input order among equal ids;
            // a null list throws.
            foreach (AdvFilter item in filters.OrderBy(v => v.SequentialId))
            {
                lstFilter.Add(new AdvFilterProcdure { DataTypeTsql = item.DataTypeTsql , OrderOf = item.SequentialId,  Parameter = item.ColumnNameParameter, Value = item.Value });
            }

            return lstFilter;
        }
    }
}
