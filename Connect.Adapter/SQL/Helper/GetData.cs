/*
 * Builds T-SQL text from filters, placeholder query fragments, ordering and row-index paging
 * settings, then runs it and returns either a table or a single value in a ResultSet. The filter,
 * query and model overloads add their conditions to the SQL text, optionally wrap it in a paging
 * subquery, append the ORDER BY, and pass the collected filters as parameters to the IParameters
 * overload that executes. Every execution overload fills the connection from GlobalSettings when
 * it is null, and the instance keeps it for later calls.
 */
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using Connect.Adapter.SQL.Readers;
using Connect.Adapter.Extensions.DataTableExtension;
using Connect.Adapter.Extensions.SharedExtensions;
using Connect.Adapter.Extensions.DataRowsExtensions;
using System;
using System.Linq;

namespace Connect.Adapter.SQL.Helper
{
    public class GetData 
    {
        /// <summary>
        /// Null after the parameterless constructor until the first execution assigns the global
        /// connection; after that, every call on this instance reuses it.
        /// </summary>
        SqlConnection connection {get;set;}

        public  GetData() { }
        public GetData(SqlConnection connection) {
            this.connection = connection;
        }
        /// <summary>
        /// Applies row-index paging only when indexSetting is given with a non-empty RowIndexBy.
        /// Otherwise tsql is sent unchanged to the two-argument overload, which the call below
        /// resolves to because it omits no optional parameters.
        /// </summary>
        public ResultSet<DataTable> GetTable(IParameters filters, string tsql, RowIndexSetting indexSetting = null)
        {
            var query = "";

            if (indexSetting != null)
            {
                if (!String.IsNullOrEmpty(indexSetting.RowIndexBy))
                {
                    // PageSize and RowIndexBy are put into the template by text replacement, and
                    // the result sits directly before "*" in the inner select list.
                    query += RowIndexHelper.Query.Replace(RowIndexHelper.Replace_PageSize, indexSetting.PageSize.ToString()).Replace(RowIndexHelper.Replace_OrderBy, indexSetting.RowIndexBy);

                    // The inner select adds the row-index fragment over the original query aliased
                    // Nested. The outer select, aliased SubName, keeps only rows matching the page
                    // filter built from CurrrentPage.
                    tsql = " Select * from (" + Environment.NewLine +
                           " Select " + query + "* from (" + Environment.NewLine +
                              tsql + Environment.NewLine +
                           ")Nested " + Environment.NewLine +
                      ") " + RowIndexHelper.SubName + Environment.NewLine + RowIndexHelper.WhereIndex.Replace(RowIndexHelper.Replace_CurrentPage, indexSetting.CurrrentPage.ToString());
                }
            }

            return GetTable(filters, tsql);
        }
        /// <summary>
        /// Order of steps matters. RowIndexBy is taken from OrderBy first, the where clause is
        /// appended so filters act inside the paging subquery, and paging wraps that text. The
        /// ORDER BY is added last, and the same IterationQuery flag shapes both the where text and
        /// the parameter set.
        /// </summary>
        public ResultSet<DataTable> GetTable(List<AdvFilter> filters, string tsql, bool IterationQuery = false , List<AdvFilterOrderBy> OrderBy = null, RowIndexSetting indexSetting = null )
        {

            if(OrderBy != null )
            {
                // Only a non-empty OrderBy with paging overwrites RowIndexBy, so paging ranks rows
                // by the same columns as the final sort. The Replace is case- and space-sensitive
                // and strips only the exact " Order By " text.
                if ( OrderBy.Count > 0 && indexSetting != null ) indexSetting.RowIndexBy = OrderBy.GetOrderBy_AdvFilter().Replace(" Order By ", "");
            } 

            // filters must not be null, since Count is read directly. An empty list appends
            // nothing but still goes through parameter building below.
            if ( filters.Count > 0 ) tsql +=  filters.GetWhere_AdvFilter( IterationQuery );

            string query = "";

            if ( indexSetting != null )
            {
                if (!String.IsNullOrEmpty(indexSetting.RowIndexBy)) {
                    query += RowIndexHelper.Query.Replace(RowIndexHelper.Replace_PageSize, indexSetting.PageSize.ToString()).Replace(RowIndexHelper.Replace_OrderBy, indexSetting.RowIndexBy);
                    // With Wrap false, the computed row-index fragment is not inserted. Only the
                    // outer SubName select and page filter are added, so the column that filter
                    // reads has to come from tsql itself.
                    if (indexSetting.Wrap)
                    {
                        tsql = " Select * from (" + Environment.NewLine +
                               " Select " + query + "* from (" + Environment.NewLine +
                                  tsql + Environment.NewLine +
                               ")Nested " + Environment.NewLine +
                          ") " + RowIndexHelper.SubName + Environment.NewLine + RowIndexHelper.WhereIndex.Replace(RowIndexHelper.Replace_CurrentPage, indexSetting.CurrrentPage.ToString());
                    }
                    else
                    {
                        tsql = " Select * from (" + Environment.NewLine + tsql + Environment.NewLine +
                      ") " + RowIndexHelper.SubName + Environment.NewLine + RowIndexHelper.WhereIndex.Replace(RowIndexHelper.Replace_CurrentPage, indexSetting.CurrrentPage.ToString());
                    }              
                }
            }
            // Appended after the paging wrapper, which cannot hold an ORDER BY inside it.
            OrderBy = OrderBy.NewIfEmpty();
            tsql += OrderBy.GetOrderBy_AdvFilter();


            return GetTable(filters.GetWhere_AdvFilterASParameter(IterationQuery), tsql);
        }
        /// <summary>
        /// Each AdvFilterQuerys swaps its placeholder in tsql for its condition text. The filters
        /// of all queries are gathered into one list that becomes the parameter set. Here
        /// RowIndexBy is overwritten whenever OrderBy and indexSetting are both non-null, even if
        /// OrderBy is empty.
        /// </summary>
        public ResultSet<DataTable> GetTable(List<AdvFilterQuerys> querys, string tsql, List<AdvFilterOrderBy> OrderBy = null, RowIndexSetting indexSetting = null )
        {
            if (OrderBy != null && indexSetting != null)
            {
                indexSetting.RowIndexBy = OrderBy.GetOrderBy_AdvFilter().Replace(" Order By ", "");
            }

            List<AdvFilter> filters = new List<AdvFilter>();
            if (querys.Count > 0)
            {
                // Adding query from object
                foreach (AdvFilterQuerys query in querys)
                {
                    // string.Replace changes every occurrence and does nothing when the
                    // placeholder is absent, though that query's filters are still added as
                    // parameters. Queries are applied in list order, so a later placeholder can
                    // also match text an earlier replacement inserted.
                    tsql = tsql.Replace(query.ReplaceFromString, query.Filter.GetQuery_AdvFilter(false, query.BeginConditionForm));
                    filters.AddRange(query.Filter);
                }
            }

            string rowquery = "";

            if (indexSetting != null )
            {
                if (!String.IsNullOrEmpty(indexSetting.RowIndexBy))
                {
                    rowquery += RowIndexHelper.Query.Replace(RowIndexHelper.Replace_PageSize, indexSetting.PageSize.ToString()).Replace(RowIndexHelper.Replace_OrderBy, indexSetting.RowIndexBy);

                    tsql = " Select * from (" + Environment.NewLine +
                           " Select " + rowquery + "* from (" + Environment.NewLine +
                              tsql + Environment.NewLine +
                           ")Nested " + Environment.NewLine +
                      ") " + RowIndexHelper.SubName + Environment.NewLine + RowIndexHelper.WhereIndex.Replace(RowIndexHelper.Replace_CurrentPage, indexSetting.CurrrentPage.ToString());
                }
            }
            // As in the AdvFilter overload, the ORDER BY goes after the paging wrapper, so it
            // sorts the rows of the selected page.
            OrderBy = OrderBy.NewIfEmpty();
            tsql += OrderBy.GetOrderBy_AdvFilter();

            return GetTable(filters.GetWhere_AdvFilterASParameter(false), tsql);
        }  
        /// <summary>
        /// Forwards with a null indexSetting to the overload below, because an object model cannot
        /// match the string overload.
        /// </summary>
        public ResultSet<DataTable> GetTable(List<AdvFilterQuerys> querys, object TsqlDataModel,  List<AdvFilterOrderBy> OrderBy = null )
        {
            return GetTable(querys,TsqlDataModel, OrderBy, null); 
        }
        /// <summary>
        /// RowIndexBy is set before the select is generated, because GetQuerySelectFromObject
        /// receives indexSetting and may read it while building the query text.
        /// </summary>
        public ResultSet<DataTable> GetTable(List<AdvFilterQuerys> querys, object TsqlDataModel, List<AdvFilterOrderBy> OrderBy = null, RowIndexSetting indexSetting = null)
        {     
            List<AdvFilter> filters     = new List<AdvFilter>();

            if (OrderBy != null && indexSetting != null)
            {
                indexSetting.RowIndexBy = OrderBy.GetOrderBy_AdvFilter().Replace(" Order By ", "");
            }

            // The false argument and the generated text come from the model object. Placeholders
            // for the querys must appear in this generated text to be replaced.
            string tsql = TsqlDataModel.GetQuerySelectFromObject(indexSetting, false); 

            if (querys.Count > 0) {
                // Adding query from object
                foreach(AdvFilterQuerys query in querys)
                {
                    tsql = tsql.Replace(query.ReplaceFromString, query.Filter.GetQuery_AdvFilter(false, query.BeginConditionForm));
                    filters.AddRange(query.Filter);
                } 
            }

            string rowquery = "";

            if (indexSetting != null)
            {
                if (!String.IsNullOrEmpty(indexSetting.RowIndexBy))
                {
                    rowquery += RowIndexHelper.Query.Replace(RowIndexHelper.Replace_PageSize, indexSetting.PageSize.ToString()).Replace(RowIndexHelper.Replace_OrderBy, indexSetting.RowIndexBy);

                    tsql = " Select * from (" + Environment.NewLine +
                           " Select " + rowquery + "* from (" + Environment.NewLine +
                              tsql + Environment.NewLine +
                           ")Nested " + Environment.NewLine +
                      ") " + RowIndexHelper.SubName + Environment.NewLine + RowIndexHelper.WhereIndex.Replace(RowIndexHelper.Replace_CurrentPage, indexSetting.CurrrentPage.ToString());
                }
            }
            OrderBy = OrderBy.NewIfEmpty();
            tsql += OrderBy.GetOrderBy_AdvFilter();

            return GetTable(filters.GetWhere_AdvFilterASParameter(false),tsql);
        }
        /// <summary>
        /// The only table path that sends parameters. A fresh command and reader are made on each
        /// call, and isNull is received but not used.
        /// </summary>
        public ResultSet<DataTable> GetTable(IParameters filters, string tsql )
        {
            ICommand command = new  Command().GetInterface();
            
            IAdapter reader = new Readers.Adapter().GetInterface();
            DataTable oDt = null;

            if (connection == null)
            {
                connection = GlobalSettings.Connection.Get.AsSqlConnection();
            }

            oDt = reader.SQL_GetFrom(command.GetText(connection, filters, tsql),
                out bool isDone, out Exception exception, out bool isNull, out int count);
 

            // Exception is set only when isDone is false, so callers on success never see a stale
            // error. Object goes through NewForEmpty before being returned.
            return new ResultSet<DataTable>()
            {
                Object      =  oDt.NewForEmpty(),
                Succes      =  isDone,
                ObjectCount =  count ,
                Exception   =  !isDone ? exception : null
            };
        }
        /// <summary>
        /// Same execution path as the overload above, but the SQL text is sent without any
        /// parameter set.
        /// </summary>
        public ResultSet<DataTable> GetTable( string tsql)
        {
            ICommand command = new Command().GetInterface();
            
            IAdapter reader = new Readers.Adapter().GetInterface();
            DataTable oDt = null;

            if (connection == null)
            {
                connection = GlobalSettings.Connection.Get.AsSqlConnection();
            }

            oDt = reader.SQL_GetFrom(command.GetText(connection,  tsql),
                out bool isDone, out Exception exception, out bool isNull, out int count);

            return new ResultSet<DataTable>()
            {
                Object      = oDt.NewForEmpty(),
                Succes      = isDone,       
                ObjectCount = count,   
                Exception   = !isDone ? exception : null
            };
        }
        /// <summary>
        /// Appends the where clause and builds matching parameters with the same IterationQuery
        /// flag, with no paging or ordering. As in GetTable, filters must not be null.
        /// </summary>
        public ResultSet<object> GetSingle( List<AdvFilter> filters, string tsql, bool IterationQuery = false)
        {
            if (filters.Count > 0) tsql += filters.GetWhere_AdvFilter( IterationQuery );

            return GetSingle(filters.GetWhere_AdvFilterASParameter(IterationQuery),tsql);
        }
        /// <summary>
        /// Uses the same placeholder replacement as the AdvFilterQuerys GetTable overload, then
        /// runs the result as a single-value query.
        /// </summary>
        public ResultSet<object> GetSingle(List<AdvFilterQuerys> querys, string tsql)
        {
            List<AdvFilter> filters = new List<AdvFilter>();

            if (querys.Count > 0) {
                // Adding query from object
                foreach (AdvFilterQuerys query in querys)
                {
                    tsql = tsql.Replace(query.ReplaceFromString, query.Filter.GetQuery_AdvFilter(false, query.BeginConditionForm));
                    filters.AddRange(query.Filter);
                }
            }

            return GetSingle(filters.GetWhere_AdvFilterASParameter(false), tsql); 
        }
        /// <summary>
        /// Reads one value through SQL_GetSingel instead of filling a table.
        /// </summary>
        public ResultSet<object> GetSingle(IParameters filters, string tsql)
        {
            ICommand command = new Command().GetInterface();
            
            IAdapter reader = new Readers.Adapter().GetInterface();
            object value = null;

            if (connection == null)
            {
                connection = GlobalSettings.Connection.Get.AsSqlConnection();
            }

            value = reader.SQL_GetSingel(command.GetText(connection, filters, tsql),
                out bool isDone, out Exception exception);

            var result = new ResultSet<object>();
            // On success ObjectCount is always 1, even when the returned value is null. On failure
            // only Exception is written, and Succes and ObjectCount keep whatever ResultSet starts
            // with.
            if (isDone)
            {
                result.Succes = isDone;
                result.ObjectCount = 1 ;
            }
            else
            {
                result.Exception = exception;
            }

            // Object is assigned in both branches, so a failed call still carries whatever
            // NewForEmpty makes from a null value.
            result.Object = value.NewForEmpty();

            return result;
        }

        /// <summary>
        /// Same single-value flow without a parameter set, including the lazy connection fallback
        /// and the failure handling above.
        /// </summary>
        public ResultSet<object> GetSingle(string tsql)
        {
            ICommand command = new Command().GetInterface();
            
            IAdapter reader = new Readers.Adapter().GetInterface();
            object value = null;

            if (connection == null)
            {
                connection = GlobalSettings.Connection.Get.AsSqlConnection();
            }

            value = reader.SQL_GetSingel(command.GetText(connection, tsql),
                out bool isDone, out Exception exception);

            var result = new ResultSet<object>();
            if (isDone)
            {
                result.Succes = isDone;
                result.ObjectCount = 1;
            }
            else
            {
                result.Exception = exception;
            }

            result.Object = value.NewForEmpty();

            return result;
        }
    }
}
