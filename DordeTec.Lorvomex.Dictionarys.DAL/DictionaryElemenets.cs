/*
 * Reads dictionary element rows from SQL Server through the Connect.Adapter query helper and
 * returns them as DictionaryElements objects wrapped in a ResultSet. Each lookup builds a list of
 * AdvFilter equality conditions and passes it to GetData. GetData fetches a DataTable via
 * GetTable, maps the rows in parallel with Mapp and copies the query's status fields. The list
 * overload of GetDatata_ByElementId runs one such query per id in parallel, and GetDatata_ByGuid
 * reduces the list to a single element. Every query uses the connection set by whichever
 * constructor was called.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Connect.Adapter;
using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;
using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.Extensions.ListExtensions;
using Connect.Adapter.SQL.Helper;
using static DordeTec.Lorvomex.Helper;
using DordeTec.Lorvomex.Dictionarys.Model;
using DordeTec.Lorvomex.Dictionarys.DAL.Properties;

namespace DordeTec.Lorvomex.Dictionarys.DAL
{
    public class DictionaryElemenets
    {
        SqlConnection? connection { get; set; }
        ContextApp? ContextApp { get; set; }
        public DictionaryElemenets(ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            this.connection = ContextApp.SqlConnection;
        }
        public DictionaryElemenets()
        {
            // The property is still null when this runs, so the coalescing always creates a new
            // SqlConnection with an empty connection string.
            this.connection = connection ?? new SqlConnection();
        }

        public DictionaryElemenets(SqlConnection connection)
        {
            this.connection = connection;
        }

        public ResultSet<DataTable> GetTable(List<AdvFilter> Filter)
        {
            return new GetData(this.connection).GetTable(Filter, Resources.STElements);
        }
        public ResultSet<List<DictionaryElements>> GetData(List<AdvFilter> filters)
        {
            var get_data = GetTable(filters);
            // Rows are keyed by their index in the table, so each TryAdd gets a distinct key and
            // succeeds, and every element keeps its row position even though the parallel mapping
            // runs in no fixed order.
            var tmpDic = new ConcurrentDictionary<long, DictionaryElements>();
            if (get_data.Succes)
            {
                Parallel.ForEach(get_data.Object.Rows.Cast<DataRow>(), (row, state, index) =>
                   {
                       tmpDic.TryAdd(index, Mapp(row));
                   });
            }

            // On failure no rows are mapped, so Object is an empty list while Exception and
            // Message carry the cause.
            return new ResultSet<List<DictionaryElements>>()
            {
                Exception = get_data.Exception,
                Message = get_data.Message,
                Succes = get_data.Succes,
                Object = tmpDic.ToListSorted()
            };
        }
        public ResultSet<List<DictionaryElements>> GetDatata_ByDictionary(int ElementKindId)
        {
            List<AdvFilter> filter = new List<AdvFilter>();
            // For ElementKindId 3, the value is sent as the Int parameter @ElementKindId with an
            // equality test, so only rows whose ElementKindId is 3 come back.
            filter.Add(new AdvFilter() { ColumnName = "ElementKindId", ColumnNameParameter = "@ElementKindId", DataTypeTsql = SqlDbType.Int, Expression = "=", Value = ElementKindId });

            return GetData(filter);
        }
        public ResultSet<List<DictionaryElements>> GetDatata_ByElementId(int ElementId)
        {
            List<AdvFilter> filter = new List<AdvFilter>();
            filter.Add(new AdvFilter() { ColumnName = "ElementId", ColumnNameParameter = "@ElementId", DataTypeTsql = SqlDbType.Int, Expression = "=", Value = ElementId });

            return GetData(filter);
        }
        public ResultSet<List<DictionaryElements>> GetDatata_ByElementId(List<int> ElementId)
        {
            ResultSet<List<DictionaryElements>> result = new ResultSet<List<DictionaryElements>>();
            var tmpDic = new ConcurrentDictionary<long, DictionaryElements>();
            // Starts as success, so an empty id list returns success with no elements; only a
            // failed lookup clears it.
            result.Succes = true;
            Parallel.ForEach(ElementId, (id, state, index) =>
            {
                // Each id runs its own filtered query through the single-id overload, all on the
                // shared connection.
                var elementResult = GetDatata_ByElementId(id);
                if (elementResult.Succes)
                {
                    // Only the first match per id is kept, keyed by the id's position in the input
                    // list; an id that matches no row adds the default value, which still counts
                    // in ObjectCount.
                    tmpDic.TryAdd(index, elementResult.Object.FirstOrDefault());
                }
                else
                {
                    // Any failed lookup marks the whole result as failed, and its elements are
                    // left out. When several lookups fail, the Exception and Message kept come
                    // from whichever one writes last; the lock keeps them from the same one.
                    lock (result)
                    {
                        result.Exception = elementResult.Exception;
                        result.Message = elementResult.Message;
                        result.Succes = elementResult.Succes;
                    }
                }
            });
            result.Object = tmpDic.ToListSorted();
            result.ObjectCount = result.Object.Count;

            return result;
        }
        public ResultSet<DictionaryElements> GetDatata_ByGuid(Guid Value)
        {
            List<AdvFilter> filter = new List<AdvFilter>();
            filter.Add(new AdvFilter() { ColumnName = "Guid", ColumnNameParameter = "@Guid", DataTypeTsql = SqlDbType.UniqueIdentifier, Expression = "=", Value = Value });
            ResultSet<DictionaryElements> result = new ResultSet<DictionaryElements>();
            var elements = GetData(filter);
            // Status is copied through SetInfo, and the list is cut to one element with
            // FirstOrNew, so any further rows with the same Guid are dropped.
            result.SetInfo(elements.Info);
            result.Object = elements.Object.FirstOrNew();
            return result;

        }

        /// <summary>
        /// Reads nine columns by name, so renaming a column in the source query needs a matching
        /// change here; GetData's parallel loop calls it concurrently, once per row.
        /// </summary>
        private DictionaryElements Mapp(DataRow row)
        {
            return new DictionaryElements
            {
                AccountNo = row.GetValue("AccountNo"),
                Active = row.GetValue("Active"),
                Description = row.GetValue("Description"),
                ElementId = row.GetValue("ElementId"),
                ElementKindId = row.GetValue("ElementKindId"),
                Guid = row.GetValue("Guid"),
                Position = row.GetValue("Position"),
                Shortcut = row.GetValue("Shortcut"),
                Title = row.GetValue("Title"),
            };
        }
    }
}
