/*
 * Reads warehouse stock rows joined with product details, using a SQL text kept in the project
 * resources, and turns each row into a WareHauseStockWithProducts. Every lookup builds a list of
 * equality filters and goes through GetData(filters), which calls GetTable to run the query and
 * then maps the rows. The single-record lookups reduce that list to one item. The connection and
 * the optional extended field definitions are fixed at construction and shared by all calls, and
 * the query's status, message and exception are copied unchanged into every result.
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
    public class WareHause_Products
    {
        private SqlConnection connection { get; set; }
        private Lorvomex.Helper.ContextApp ContextApp { get; set; }
        /// <summary>
        /// FieldsDef is not set here and stays null, which GetData treats like an empty list, so
        /// rows get only the standard mapping.
        /// </summary>
        public WareHause_Products(Lorvomex.Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            this.connection = ContextApp.SqlConnection;

        }
        /// <summary>
        /// With field definitions supplied, GetData also passes every row through
        /// MappExtendedFields after the standard mapping.
        /// </summary>
        public WareHause_Products(Lorvomex.Helper.ContextApp ContextApp, List<ExtendedFieldsDefinition> FieldsDef)
        {
            this.ContextApp = ContextApp;
            this.FieldsDef = FieldsDef;
            this.connection = ContextApp.SqlConnection;

        }
        /// <summary>
        /// Both properties are still null when the null-coalescing runs, so this always yields a
        /// new SqlConnection with no connection string and an empty definition list; a connection
        /// string has to be set before any query can run.
        /// </summary>
        public WareHause_Products()
        {
            connection = connection ?? new SqlConnection();
            FieldsDef = FieldsDef ?? new List<ExtendedFieldsDefinition>();

        }

        public WareHause_Products(SqlConnection connection, List<ExtendedFieldsDefinition> FieldsDef)
        {
            this.connection = connection;
            this.FieldsDef = FieldsDef;
        }
        public WareHause_Products(SqlConnection connection)
        {
            this.connection = connection;
            FieldsDef = FieldsDef ?? new List<ExtendedFieldsDefinition>();

        }
        /// <summary>
        /// Read once per row by GetData; null and an empty list both mean no extended fields are
        /// mapped.
        /// </summary>
        List<ExtendedFieldsDefinition> FieldsDef { get; set; }

        /// <summary>
        /// The query text is the WareHause_ProductDetails resource, and the filters are handed with
        /// it to the GetData helper on the shared connection.
        /// </summary>
        public ResultSet<DataTable> GetTable(List<AdvFilter> Filter)
        {
            string sql = Resources.WareHause_ProductDetails;
            return new GetData(connection).GetTable(Filter, sql);
        }

        /// <summary>
        /// When the query fails, no rows are mapped, but the failure status, message and exception
        /// are still returned in the result.
        /// </summary>
        public ResultSet<List<WareHauseStockWithProducts>> GetData(List<AdvFilter> filters)
        {
            #region Ruslt
            var result = GetTable(filters);
            var tmpDic = new ConcurrentDictionary<long, WareHauseStockWithProducts>();
            if (result.Succes)
            {
                // Rows are mapped in parallel and can finish in any order, so each one is stored
                // under its zero-based row position rather than appended; ToListSorted then turns
                // the dictionary into the returned list.
                Parallel.ForEach(result.Object.Rows.Cast<DataRow>(), (row, state, index) =>
                {
                    var tmp = row.Mapp<WareHauseStockWithProducts>(new WareHauseStockWithProducts());
                    // This check runs inside every parallel iteration, and FieldsDef is only read
                    // there, never modified.
                    if (FieldsDef == null || FieldsDef.Count == 0)
                    {
                        tmpDic.TryAdd(index, tmp);
                    }
                    else
                        tmpDic.TryAdd(index, tmp.MappExtendedFields(FieldsDef, row));


                });
            }

            return new ResultSet<List<WareHauseStockWithProducts>>()
            {
                Exception = result.Exception,
                Message = result.Message,
                Succes = result.Succes,
                Object = tmpDic.ToListSorted()
            };
            #endregion
        }

        public ResultSet<List<WareHauseStockWithProducts>> GetData()
        {
            return GetData(new List<AdvFilter>());
        }
        /// <summary>
        /// Unlike the other single-id lookups, this returns every matching row as a list rather
        /// than only the first.
        /// </summary>
        public ResultSet<List<WareHauseStockWithProducts>> GetData_ByWarehauseId(int WareHauseId)
        {
            var retData = new ResultSet<List<WareHauseStockWithProducts>>();

            // A single equality filter on WareHauseId, sent as an Int parameter named
            // @WareHauseId.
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

            retData.Object = result.Object;

            retData.Succes = result.Succes;

            return retData;
        }
        public ResultSet<WareHauseStockWithProducts> GetData_ByWarehauseIdAndProductId(int WareHauseId, int ProductId)
        {
            var retData = new ResultSet<WareHauseStockWithProducts>();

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
            // list gives a blank object carrying the requested ids: WareHauseId 3 and ProductId 7
            // with no stored row yield an object with only those two values set, so Object is
            // never null here.
            if (result.Object == null)
            {
                retData.Object = new WareHauseStockWithProducts();
            }
            else if (result.Object.Count() > 0)
            {
                retData.Object = result.Object.First();
            }
            else
            {
                retData.Object = new WareHauseStockWithProducts();
                retData.Object.WareHauseId = WareHauseId;
                retData.Object.ProductId = ProductId;
            }

            // Succes only reflects whether the query ran, so true does not mean a matching row
            // exists.
            retData.Succes = result.Succes;

            return retData;
        }
        public ResultSet<WareHauseStockWithProducts> GetData_ByProductId(int ProductId)
        {
            var retData = new ResultSet<WareHauseStockWithProducts>();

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

            // FirstOrDefault leaves Object null when no row has this ProductId. If several rows
            // match, only the first in row order is kept.
            retData.Object = result.Object.FirstOrDefault();

            retData.Succes = result.Succes;

            return retData;
        }
    }
}
