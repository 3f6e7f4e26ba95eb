/*
 * Reads warehouse stock rows through a SQL text kept in the project resources and maps each row to
 * a WareHauseStock. All lookups build equality filters on WareHauseId, ProductId or both, and go
 * through GetData(filters), which runs GetTable and then maps the rows. The single-record lookups
 * keep only one item of that list. The connection chosen at construction is shared by every call,
 * and the query's status, message and exception are passed through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using DordeTec.Lorvomex.WareHause.Model;
using static Connect.Adapter.SQL.Helper.GetData;
using System.Data;
using DordeTec.Lorvomex.WareHause.DAL.Properties;
using System.Collections.Concurrent;
using Connect.Adapter.Extensions.DataRowsExtensions;
using static DordeTec.Lorvomex.Common.DAL.CommonExtension;
using DordeTec.Lorvomex.Common.Model;
using Connect.Adapter.Extensions;
using Connect.Adapter.SQL.Helper;
using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;
namespace DordeTec.Lorvomex.WareHause.DAL
{
    public class WareHause_Stock
    {
        private SqlConnection connection { get; set; }
        private Lorvomex.Helper.ContextApp ContextApp { get; set; }
        /// <summary>
        /// FieldsDef is not set here and stays null, which GetData treats like an empty list.
        /// </summary>
        public WareHause_Stock(Lorvomex.Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            this.connection = ContextApp.SqlConnection;
        }
        /// <summary>
        /// Both properties are still null when the null-coalescing runs, so this always creates a
        /// SqlConnection with no connection string, which must be given one before querying.
        /// </summary>
        public WareHause_Stock()
        {
            connection = connection ?? new SqlConnection();
            FieldsDef = FieldsDef ?? new List<ExtendedFieldsDefinition>();
        }

        public WareHause_Stock(SqlConnection connection)
        {
            this.connection = connection;
            FieldsDef = FieldsDef ?? new List<ExtendedFieldsDefinition>();

        }
        List<ExtendedFieldsDefinition> FieldsDef { get; set; }

        public ResultSet<DataTable> GetTable(List<AdvFilter> Filter)
        {
            // Runs the WareHauseStock resource query, not the product-details query, using the
            // filters and the shared connection.
            string sql = Resources.WareHauseStock;
            return new GetData(connection).GetTable(Filter, sql);
        }

        /// <summary>
        /// On a failed query no rows are mapped, but the failure status, message and exception are
        /// still returned.
        /// </summary>
        public ResultSet<List<WareHauseStock>> GetData(List<AdvFilter> filters)
        {
            #region Ruslt
            var result = GetTable(filters);
            var tmpDic = new ConcurrentDictionary<long, WareHauseStock>();
            if (result.Succes)
            {
                // Parallel iterations complete in any order, so each mapped row is keyed by its
                // zero-based row position instead of being appended, before ToListSorted builds
                // the list.
                Parallel.ForEach(result.Object.Rows.Cast<DataRow>(), (row, state, index) =>
                {
                    var tmp = row.Mapp<WareHauseStock>(new WareHauseStock());
                    // Null and empty definitions both fall back to the standard row mapping only.
                    if (FieldsDef == null || FieldsDef.Count == 0)
                    {
                        tmpDic.TryAdd(index, tmp);
                    }
                    else
                        tmpDic.TryAdd(index, tmp.MappExtendedFields(FieldsDef, row));


                });
            }

            return new ResultSet<List<WareHauseStock>>()
            {
                Exception = result.Exception,
                Message = result.Message,
                Succes = result.Succes,
                Object = tmpDic.ToListSorted()
            };
            #endregion
        }

        public ResultSet<List<WareHauseStock>> GetData()
        {
            return GetData(new List<AdvFilter>());
        }
        /// <summary>
        /// Returns only the first row even though a warehouse filter can match several rows. Object
        /// is null when none match.
        /// </summary>
        public ResultSet<WareHauseStock> GetData_ByWarehauseId(int WareHauseId)
        {
            var retData = new ResultSet<WareHauseStock>();

            var result = GetData(new List<AdvFilter>() {
                    new AdvFilter()
                    {
                        ColumnName="WareHauseId",
                        ColumnNameParameter="@WareHauseId",
                        DataTypeC=typeof(int),
                        DataTypeTsql=SqlDbType.Int,
                        Expression="=",
                        Value=WareHauseId
                    }
                 });


            retData.Exception = result.Exception;
            retData.Message = result.Message;

            retData.Object = result.Object.FirstOrDefault();

            retData.Succes = result.Succes;

            return retData;
        }
        public ResultSet<WareHauseStock> GetData_ByWarehauseIdAndProductId(int WareHauseId, int ProductId)
        {
            var retData = new ResultSet<WareHauseStock>();

            var result = GetData(new List<AdvFilter>() {
                    new AdvFilter()
                    {
                        ColumnName="WareHauseId",
                        ColumnNameParameter="@WareHauseId",
                        DataTypeC=typeof(int),
                        DataTypeTsql=SqlDbType.Int,
                        Expression="=",
                        Value=WareHauseId
                    },
                    new AdvFilter()
                    {
                        ColumnName="ProductId",
                        ColumnNameParameter="@ProductId",
                        DataTypeC=typeof(int),
                        DataTypeTsql=SqlDbType.Int,
                        Expression="=",
                        Value=ProductId
                    }
                 });


            retData.Exception = result.Exception;
            retData.Message = result.Message;
            // A null list gives a blank object, and a non-empty list gives its first row. An empty
            // list gives a blank object holding the requested pair: WareHauseId 2 and ProductId 15
            // with no stock row yield an object with just those ids set, so callers always get a
            // non-null Object.
            if (result.Object == null)
            {
                retData.Object = new WareHauseStock();
            }
            else if (result.Object.Count() > 0)
            {
                retData.Object = result.Object.First();
            }
            else
            {
                retData.Object = new WareHauseStock();
                retData.Object.WareHauseId = WareHauseId;
                retData.Object.ProductId = ProductId;
            }

            // Succes only says the query ran; it stays true when no stock row exists and a
            // placeholder is returned.
            retData.Succes = result.Succes;

            return retData;
        }
        /// <summary>
        /// Filters on ProductId alone and keeps the first matching row in row order, or null when
        /// there is none.
        /// </summary>
        public ResultSet<WareHauseStock> GetData_ByProduct(int ProductId)
        {
            var retData = new ResultSet<WareHauseStock>();

            var result = GetData(new List<AdvFilter>() {
                    new AdvFilter()
                    {
                        ColumnName="ProductId",
                        ColumnNameParameter="@ProductId",
                        DataTypeC=typeof(int),
                        DataTypeTsql=SqlDbType.Int,
                        Expression="=",
                        Value=ProductId
                    }
                 });


            retData.Exception = result.Exception;
            retData.Message = result.Message;

            retData.Object = result.Object.FirstOrDefault();

            retData.Succes = result.Succes;

            return retData;
        }
    }

}
