/*
 * Turns SQL query results into objects of type T. Each public method either takes SQL text or
 * builds a SELECT from typeof(T) through GetQuerySelectFromObject. It hands that to the GetData
 * instance GD created in the constructor and passes the returned ResultSet<DataTable> to one of
 * three converters. The converters map every DataRow to a new T in parallel and key each item by
 * its row position so table order can be restored. They copy the table result's info onto the new
 * result through SetInfo, so success, message and exception travel from the query to the caller.
 * The GetFirst and GetSingle methods narrow those lists or scalar values to one T.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Connect.Adapter.Extensions;
using Connect.Adapter.Extensions.ClassExtension;
using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;
using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.Extensions.ListExtensions;
using Connect.Adapter.Extensions.SharedExtensions;

namespace Connect.Adapter.SQL.Helper
{

    /// <summary>
    /// T carries no constraint; every instance comes from ClassExtension.GetNewClassObject&lt;T&gt;
    /// and is then filled from a row by Mapp.
    /// </summary>
    public class GetDataFor<T>
    {
        /// <summary>
        /// Rows are mapped concurrently, so each row is keyed by its enumeration index to restore
        /// table order; the page metadata pageInfo comes from whichever row's lambda finishes last, so it
        /// is only meaningful when every row carries the same page fields.
        /// </summary>
        public ResultSet<RowIndexPage<Dictionary<RowIndexInPage, T>>> Converter_DataTable_ToIndexDictionary(ResultSet<DataTable> t)
        {
            RowIndexPage<Dictionary<RowIndexInPage, T>> page = new RowIndexPage<Dictionary<RowIndexInPage, T>>();
            ResultSet<RowIndexPage<Dictionary<RowIndexInPage, T>>> r = new ResultSet<RowIndexPage<Dictionary<RowIndexInPage, T>>>();
            // Keys pair the row position given by Parallel.ForEach with the page fields read from
            // that row; positions are distinct, so TryAdd never meets a duplicate key and every
            // mapped row is kept.
            ConcurrentDictionary<LongSortedRowIndexInPage, T> tmpDic = new ConcurrentDictionary<LongSortedRowIndexInPage, T>();
            RowIndexInPage pageInfo = new RowIndexInPage();
            if (t.Succes == true)
            {
                Parallel.ForEach(t.Object.Rows.Cast<DataRow>(),
                    (row, state, index) =>
                    {
                        // Each row is mapped twice: once onto a fresh T for the page content and
                        // once onto a RowIndexBaseModel that supplies the key's page fields.
                        T item = row.Mapp<T>(ClassExtension.GetNewClassObject<T>());
                        RowIndexBaseModel model = row.Mapp<RowIndexBaseModel>(new RowIndexBaseModel { });
                        tmpDic.TryAdd(new LongSortedRowIndexInPage(index, new RowIndexInPage(model)), item);
                        pageInfo = new RowIndexInPage(model);
                    });
                if (t.Object == null) r.Object = new RowIndexPage<Dictionary<RowIndexInPage, T>>();
            }
            else
            {
                r.Object = new RowIndexPage<Dictionary<RowIndexInPage, T>>();
                r.Object.Page = new Dictionary<RowIndexInPage, T>();
            }
            ResultSet<RowIndexPage<Dictionary<RowIndexInPage, T>>> result = new ResultSet<RowIndexPage<Dictionary<RowIndexInPage, T>>>();
            // Object has to exist before Set can write pageInfo into it; the empty Page set here
            // is replaced once the mapped rows are converted below.
            result.Object = new RowIndexPage<Dictionary<RowIndexInPage, T>>();
            result.Object.Page = new Dictionary<RowIndexInPage, T>();
            // Set runs before SetInfo, so the page metadata is fixed even when the query failed
            // and pageInfo is still the default.
            result.Object.Set(pageInfo);
            // result is fresh, so its own default-empty info is dropped and its history holds only
            // a copy of t.Info, while Succes, Message and Exception now equal those of t.
            result.SetInfo(t.Info);
            // When t failed no row was mapped, so Page becomes an empty dictionary rather than
            // null.
            result.Object.Page = tmpDic.ToDictionaryWithRowIndexInPage();
            return result;
        }

        /// <summary>
        /// Maps every row of a successful table to T and returns them as a list; a failed table
        /// yields an empty list carrying the failure's info. Example: a three-row table gives keys
        /// 0, 1 and 2 whatever order the parallel workers finish in, and the list is built from
        /// those keys by ToListSorted.
        /// </summary>
        public ResultSet<List<T>> Converter_DataTable_ToList(ResultSet<DataTable> t)
        {
            ResultSet<List<T>> r = new ResultSet<List<T>>();
            ConcurrentDictionary<long, T> tmpDic = new ConcurrentDictionary<long, T>();
            if (t.Succes == true)
            {
                // The index overload of Parallel.ForEach gives each row its position in Rows as a
                // long, which is what lets order be recovered after concurrent mapping; positions
                // are distinct, so TryAdd always adds.
                Parallel.ForEach(t.Object.Rows.Cast<DataRow>(),
                    (row, state, index) =>
                    {
                        T item = row.Mapp<T>(ClassExtension.GetNewClassObject<T>());
                        tmpDic.TryAdd(index, item);
                    });
                if (t.Object == null) r.Object = new List<T>();
            }
            else
            {
                r.Object = new List<T>();
            }
            ResultSet<List<T>> result = new ResultSet<List<T>>();
            result.SetInfo(t.Info);
            result.Object = tmpDic.ToListSorted();

            return result;
        }

        /// <summary>
        /// Same row mapping as Converter_DataTable_ToList plus page metadata. Each row is also read
        /// into a RowIndexBaseModel, and pageInfo is overwritten by every row. The last row to
        /// finish therefore decides it, and the value is only meaningful when all rows share the
        /// same page fields. Items are keyed by plain position only, not by their page fields.
        /// </summary>
        public ResultSet<RowIndexPage<List<T>>> Converter_DataTable_ToIndexList(ResultSet<DataTable> t)
        {
            RowIndexPage<List<T>> page = new RowIndexPage<List<T>>();
            ResultSet<RowIndexPage<List<T>>> r = new ResultSet<RowIndexPage<List<T>>>();
            ConcurrentDictionary<long, T> tmpDic = new ConcurrentDictionary<long, T>();
            RowIndexInPage pageInfo = new RowIndexInPage();
            if (t.Succes == true)
            {
                Parallel.ForEach(t.Object.Rows.Cast<DataRow>(),
                    (row, state, index) =>
                    {
                        T item = row.Mapp<T>(ClassExtension.GetNewClassObject<T>());

                        RowIndexBaseModel model = row.Mapp<RowIndexBaseModel>(new RowIndexBaseModel { });
                        tmpDic.TryAdd(index, item);
                        pageInfo = new RowIndexInPage(model);
                    });
                if (t.Object == null) r.Object = new RowIndexPage<List<T>>();
            }
            else
            {
                r.Object = new RowIndexPage<List<T>>();
                r.Object.Page = new List<T>();
            }
            ResultSet<RowIndexPage<List<T>>> result = new ResultSet<RowIndexPage<List<T>>>();
            result.Object = new RowIndexPage<List<T>>();
            result.Object.Page = new List<T>();
            // Set needs the Object created just above; with a failed or empty table pageInfo is
            // still the default RowIndexInPage.
            result.Object.Set(pageInfo);
            result.SetInfo(t.Info);
            result.Object.Page = tmpDic.ToListSorted();
            return result;
        }
        #region Ctor
        /// <summary>
        /// Set only by the connection constructor, which also passes it on to GetData.
        /// </summary>
        private SqlConnection connection { get; set; }
        internal GetData GD { get; set; }
        /// <summary>
        /// Without a connection GetData is built with its own parameterless constructor, so the
        /// connection it uses is decided there.
        /// </summary>
        public GetDataFor() { GD = new GetData(); }
        public GetDataFor(SqlConnection connection)
        {
            this.connection = connection;
            GD = new GetData(connection);
        }
        #endregion
        #region row only
        /// <summary>
        /// Runs tsql as a scalar query through GD and casts the value to T. Succes is assigned
        /// after SetInfo, so a query that succeeded but returned a value TryCast cannot turn into T
        /// comes back with Succes false. It still keeps the query's message. On a failed query
        /// Succes stays false from the copied info and Object is a fresh T.
        /// </summary>
        public ResultSet<T> GetSingle(IParameters parameters, string tsql)
        {
            ResultSet<object> table = GD.GetSingle(parameters, tsql);
            ResultSet<T> r = new ResultSet<T>();
            ConcurrentDictionary<long, T> tmpDic = new ConcurrentDictionary<long, T>();

            ResultSet<T> result = new ResultSet<T>();
            result.SetInfo(table.Info);

            if (table.Succes == true)
            {
                result.Succes = table.Object.TryCast(out T value);
                result.Object = value;
            }
            else
            {
                result.Object = ClassExtension.GetNewClassObject<T>();
            }

            return result;
        }
        /// <summary>
        /// Same flow as the parameterised overload, with no parameters sent.
        /// </summary>
        public ResultSet<T> GetSingle(string tsql)
        {
            ResultSet<object> table = GD.GetSingle(tsql);
            ResultSet<T> r = new ResultSet<T>();
            ConcurrentDictionary<long, T> tmpDic = new ConcurrentDictionary<long, T>();

            ResultSet<T> result = new ResultSet<T>();
            result.SetInfo(table.Info);

            if (table.Succes == true)
            {
                result.Succes = table.Object.TryCast(out T value);
                result.Object = value;
            }
            else
            {
                result.Object = ClassExtension.GetNewClassObject<T>();
            }

            return result;
        }
        /// <summary>
        /// Builds the SELECT from T's type and runs it as a scalar query with the given parameters.
        /// </summary>
        public ResultSet<T> GetSingle(IParameters parameters)
        {
            string tsql = typeof(T).GetQuerySelectFromObject();
            return GetSingle(parameters, tsql);
        }
        /// <summary>
        /// Maps a DataTable the caller already holds, in row order like the converters, but without
        /// ResultSet wrapping, so no success or message is reported.
        /// </summary>
        public List<T> TableToObject(DataTable table)
        {
            ConcurrentDictionary<long, T> tmpDic = new ConcurrentDictionary<long, T>();
            Parallel.ForEach(table.Rows.Cast<DataRow>(),
                (row, state, index) =>
                {
                    T item = row.Mapp<T>(ClassExtension.GetNewClassObject<T>());
                    tmpDic.TryAdd(index, item);
                });
            return tmpDic.ToListSorted();
        }
        #endregion

        #region All

        /// <summary>
        /// Overloads taking tsql run that text as given; the others build a SELECT from T's type
        /// first. All end in Converter_DataTable_ToList, so a failed query gives an empty list
        /// carrying the failure's info.
        /// </summary>
        public ResultSet<List<T>> Get(List<AdvFilter> filters, string tsql, bool IterationQuery = false, List<AdvFilterOrderBy> OrderBy = null)
        {
            ResultSet<DataTable> table = GD.GetTable(filters, tsql, IterationQuery, OrderBy);
            return Converter_DataTable_ToList(table);
        }
        public ResultSet<List<T>> Get(List<AdvFilterQuerys> querys, string tsql, List<AdvFilterOrderBy> OrderBy = null)
        {
            ResultSet<DataTable> table = GD.GetTable(querys, tsql, OrderBy);
            return Converter_DataTable_ToList(table);
        }
        public ResultSet<List<T>> Get(IParameters parameters, string tsql)
        {
            ResultSet<DataTable> table = GD.GetTable(parameters, tsql);
            return Converter_DataTable_ToList(table);
        }
        public ResultSet<List<T>> Get(List<AdvFilter> filters, List<AdvFilterOrderBy> OrderBy = null)
        {
            string tsql = typeof(T).GetQuerySelectFromObject();
            // Forwards with IterationQuery fixed to false.
            return Get(filters, tsql, false, OrderBy);
        }
        public ResultSet<List<T>> Get(string tsql)
        {
            ResultSet<DataTable> table = GD.GetTable(tsql);
            return Converter_DataTable_ToList(table);
        }
        /// <summary>
        /// Differs from the overload above only in letting the caller choose IterationQuery.
        /// </summary>
        public ResultSet<List<T>> Get(List<AdvFilter> filters, bool IterationQuery = false, List<AdvFilterOrderBy> OrderBy = null)
        {
            string tsql = typeof(T).GetQuerySelectFromObject();
            return Get(filters, tsql, IterationQuery, OrderBy);
        }
        public ResultSet<List<T>> Get(IParameters parameters)
        {
            string tsql = typeof(T).GetQuerySelectFromObject();
            return Get(parameters, tsql);
        }
        #endregion

        #region PageItem
        /// <summary>
        /// Goes through this class's GetTable, so the generated SELECT takes IndexSetting into
        /// account before GD runs it; rows are then mapped with page metadata by
        /// Converter_DataTable_ToIndexList.
        /// </summary>
        public ResultSet<RowIndexPage<List<T>>> GetPage(List<AdvFilter> filters, bool IterationQuery = false, RowIndexSetting IndexSetting = null, List<AdvFilterOrderBy> OrderBy = null)
        {
            ResultSet<DataTable> table = GetTable(filters, IterationQuery, IndexSetting, OrderBy);
            return Converter_DataTable_ToIndexList(table);
        }
        public ResultSet<RowIndexPage<List<T>>> GetPage(List<AdvFilter> filters, string tsql, RowIndexSetting IndexSetting, bool IterationQuery = false, List<AdvFilterOrderBy> OrderBy = null)
        {
            return Converter_DataTable_ToIndexList(GD.GetTable(filters, tsql, IterationQuery, OrderBy, IndexSetting));
        }
        public ResultSet<RowIndexPage<List<T>>> GetPage(List<AdvFilter> filters, string tsql, RowIndexSetting IndexSetting)
        {
            // This overload always sends IterationQuery as true and no ordering, unlike the one
            // above, whose IterationQuery defaults to false.
            return Converter_DataTable_ToIndexList(GD.GetTable(filters, tsql, true, null, IndexSetting));
        }
        public ResultSet<RowIndexPage<List<T>>> GetPage(IParameters filters, string tsql, RowIndexSetting IndexSetting)
        {
            return Converter_DataTable_ToIndexList(GD.GetTable(filters, tsql, IndexSetting));
        }
        /// <summary>
        /// Like GetPage, but the SELECT is built by GetPrimaryKeyTable, which passes true as the
        /// second argument to GetQuerySelectFromObject.
        /// </summary>
        public ResultSet<RowIndexPage<List<T>>> GetPrimaryKeyPage(List<AdvFilter> filters, bool IterationQuery = false, RowIndexSetting IndexSetting = null,
            List<AdvFilterOrderBy> OrderBy = null)
        {
            ResultSet<DataTable> table = GetPrimaryKeyTable(filters, IterationQuery, IndexSetting, OrderBy);
            return Converter_DataTable_ToIndexList(table);
        }
        #endregion

        #region Page_Dictionary
        /// <summary>
        /// Same queries as the GetPage overloads, but rows end in a dictionary keyed by their page
        /// fields through Converter_DataTable_ToIndexDictionary.
        /// </summary>
        public ResultSet<RowIndexPage<Dictionary<RowIndexInPage, T>>> GetPageDictionary(List<AdvFilter> filters, bool IterationQuery = false, RowIndexSetting IndexSetting = null,
            List<AdvFilterOrderBy> OrderBy = null)
        {
            ResultSet<DataTable> table = GetTable(filters, IterationQuery, IndexSetting, OrderBy);
            return Converter_DataTable_ToIndexDictionary(table);
        }
        public ResultSet<RowIndexPage<Dictionary<RowIndexInPage, T>>> GetPageDictionary(List<AdvFilter> filters, string sql, bool IterationQuery = false, RowIndexSetting IndexSetting = null,
            List<AdvFilterOrderBy> OrderBy = null)
        {
            // IndexSetting goes straight to GD with the caller's SQL; nothing is generated from T
            // here.
            ResultSet<DataTable> table = GD.GetTable(filters, sql, IterationQuery, OrderBy, IndexSetting);
            return Converter_DataTable_ToIndexDictionary(table);
        }
        public ResultSet<RowIndexPage<Dictionary<RowIndexInPage, T>>> GetPrimaryKeyPageDictionary(List<AdvFilter> filters, bool IterationQuery = false, RowIndexSetting IndexSetting = null,
            List<AdvFilterOrderBy> OrderBy = null)
        {
            ResultSet<DataTable> table = GetPrimaryKeyTable(filters, IterationQuery, IndexSetting, OrderBy);
            return Converter_DataTable_ToIndexDictionary(table);
        }
        #endregion

        #region Tables
        /// <summary>
        /// GetPrimaryKeyTable and the GetTable overload below differ only in the flag passed with
        /// IndexSetting to GetQuerySelectFromObject; both also hand the same IndexSetting to GD.
        /// </summary>
        public ResultSet<DataTable> GetPrimaryKeyTable(List<AdvFilter> filters, bool IterationQuery = false, RowIndexSetting IndexSetting = null,
            List<AdvFilterOrderBy> OrderBy = null)
        {
            string tsql = typeof(T).GetQuerySelectFromObject(IndexSetting, true);
            return GD.GetTable(filters, tsql, IterationQuery, OrderBy, IndexSetting);
        }
        public ResultSet<DataTable> GetTable(List<AdvFilter> filters, bool IterationQuery = false, RowIndexSetting IndexSetting = null,
            List<AdvFilterOrderBy> OrderBy = null)
        {
            string tsql = typeof(T).GetQuerySelectFromObject(IndexSetting, false);
            return GD.GetTable(filters, tsql, IterationQuery, OrderBy, IndexSetting);
        }
        /// <summary>
        /// Without IndexSetting the SELECT comes from the parameterless GetQuerySelectFromObject
        /// and GD gets no paging settings.
        /// </summary>
        public ResultSet<DataTable> GetTable(List<AdvFilter> filters, bool IterationQuery = false, List<AdvFilterOrderBy> OrderBy = null)
        {
            string tsql = typeof(T).GetQuerySelectFromObject();
            return GD.GetTable(filters, tsql, IterationQuery, OrderBy);
        }
        public ResultSet<DataTable> GetTable(List<AdvFilterQuerys> querys)
        {
            string tsql = typeof(T).GetQuerySelectFromObject();
            return GD.GetTable(querys, tsql);
        }

        public ResultSet<DataTable> GetTable(IParameters filters)
        {
            string tsql = typeof(T).GetQuerySelectFromObject();
            return GD.GetTable(filters, tsql);
        }
        #endregion

        #region First

        /// <summary>
        /// Fetches and maps every matching row, then keeps one through FirstOrNew; no row limit is
        /// added to the query. The list result's info is copied in, so Succes, Message and
        /// Exception are those of the query. A failed query yields a fresh T instead of null.
        /// </summary>
        public ResultSet<T> GetFirst(List<AdvFilter> filters, string tsql, bool IterationQuery = false)
        {
            ResultSet<List<T>> t = Get(filters, tsql, IterationQuery);
            ResultSet<T> r = new ResultSet<T>();
            r.SetInfo(t.Info);
            if (t.Succes == true)
            {
                r.Object = t.Object.FirstOrNew();
            }
            else
            {
                r.Object = ClassExtension.GetNewClassObject<T>();
            }

            return r;
        }
        public ResultSet<T> GetFirst(List<AdvFilterQuerys> querys, string tsql)
        {
            // Passes null OrderBy explicitly, which selects the query-list overload of Get.
            ResultSet<List<T>> t = Get(querys, tsql, null);
            ResultSet<T> r = new ResultSet<T>();
            r.SetInfo(t.Info);
            if (t.Succes == true)
            {
                r.Object = t.Object.FirstOrNew();
            }
            else
            {
                r.Object = ClassExtension.GetNewClassObject<T>();
            }

            return r;
        }
        public ResultSet<T> GetFirst(IParameters parameters, string tsql)
        {
            ResultSet<List<T>> t = Get(parameters, tsql);
            ResultSet<T> r = new ResultSet<T>();
            r.SetInfo(t.Info);
            if (t.Succes == true)
            {
                r.Object = t.Object.FirstOrNew();
            }
            else
            {
                r.Object = ClassExtension.GetNewClassObject<T>();
            }

            return r;
        }
        /// <summary>
        /// Plain-text variant: the query runs with no parameters, and FirstOrNew picks from the
        /// mapped rows.
        /// </summary>
        public ResultSet<T> GetFirst(string tsql)
        {
            ResultSet<List<T>> t = Get(tsql);
            ResultSet<T> r = new ResultSet<T>();
            r.SetInfo(t.Info);
            if (t.Succes == true)
            {
                r.Object = t.Object.FirstOrNew();
            }
            else
            {
                r.Object = ClassExtension.GetNewClassObject<T>();
            }

            return r;
        }
        #endregion
    }
}
