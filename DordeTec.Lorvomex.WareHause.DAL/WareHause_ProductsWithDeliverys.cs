/*
 * Reads stock rows per warehouse and product through the WareHause_ProductDetails query and maps
 * them to Model.WareHauseStockWithProducts. GetTable runs the query with AdvFilter conditions on
 * the connection fixed by the constructor. GetData maps the rows in parallel and, when extended
 * field definitions were supplied, also maps those fields from each row. The lookup methods build
 * equality filters on WareHauseId and/or ProductId, call GetData and reduce the list to one item.
 * Every row's mapping reads the FieldsDef list, and nothing in the class changes it after
 * construction.
 */
namespace DordeTec.Lorvomex.WareHause.DAL
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Data.SqlClient;
    using System.Data;
    using Connect.Adapter.Extensions.DataRowsExtensions;
    using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;
    using System.Collections.Concurrent;
    using DordeTec.Lorvomex.WareHause.Model;
    using DordeTec.Lorvomex.Common.Model;
    using DordeTec.Lorvomex.Common.DAL;
    using ExtendedFieldsDefinition = DordeTec.Lorvomex.Common.Model.ExtendedFieldsDefinition;

    #region Get WareHause_ProductsWithDeliverys
    public class WareHause_ProductsWithDeliverys
    {
        #region Get WareHause_ProductsWithDeliverys - Additional methods
        private SqlConnection connection { get; set; }
        private Helper.ContextApp ContextApp { get; set; }
        /// <summary>
        /// Definitions of extra fields to read from each row. When this is null or empty, only the
        /// plain row mapping runs.
        /// </summary>
        private List<ExtendedFieldsDefinition> FieldsDef { get; set; }
        /// <summary>
        /// Leaves FieldsDef null, which GetData treats the same as an empty list.
        /// </summary>
        public WareHause_ProductsWithDeliverys(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            this.connection = ContextApp.SqlConnection;
        }
        /// <summary>
        /// The FieldsDef argument may be null. GetData checks for null before using it, so a null
        /// list just means plain mapping.
        /// </summary>
        public WareHause_ProductsWithDeliverys(Helper.ContextApp ContextApp, List<ExtendedFieldsDefinition> FieldsDef)
        {
            this.ContextApp = ContextApp;
            this.FieldsDef = FieldsDef;
            this.connection = ContextApp.SqlConnection;
        }
        /// <summary>
        /// Both properties are null when this runs, so both coalesces always take their right side:
        /// a new SqlConnection without a connection string and an empty definitions list.
        /// </summary>
        public WareHause_ProductsWithDeliverys()
        {
            this.connection = this.connection ?? new SqlConnection();
            this.FieldsDef = this.FieldsDef ?? new List<ExtendedFieldsDefinition>();
        }
        public WareHause_ProductsWithDeliverys(SqlConnection connection, List<ExtendedFieldsDefinition> FieldsDef)
        {
            this.connection = connection;
            this.FieldsDef = FieldsDef;
        }
        /// <summary>
        /// FieldsDef is null at this point, so it always becomes an empty list.
        /// </summary>
        public WareHause_ProductsWithDeliverys(SqlConnection connection)
        {
            this.connection = connection;
            this.FieldsDef = this.FieldsDef ?? new List<ExtendedFieldsDefinition>();
        }
        #endregion
        #region Get WareHause_ProductsWithDeliverys - Database
        #region ----- Get WareHause_ProductsWithDeliverys -----
        /// <summary>
        /// Get WareHause_ProductsWithDeliverys as DataTable
        /// </summary>
        public Connect.Adapter.SQL.Helper.ResultSet<System.Data.DataTable> GetTable(System.Collections.Generic.List<Connect.Adapter.SQL.Helper.AdvFilter> Filter)
        {
            // Uses the resource WareHause_ProductDetails as SQL text, passing the filters along
            // unchanged.
            string query = Properties.Resources.WareHause_ProductDetails;
            var getData = new Connect.Adapter.SQL.Helper.GetData(this.connection);
            return getData.GetTable(Filter, query);
        }
        /// <summary>
        /// Get WareHause_ProductsWithDeliverys as List
        /// </summary>
        public Connect.Adapter.SQL.Helper.ResultSet<System.Collections.Generic.List<Model.WareHauseStockWithProducts>> GetData(System.Collections.Generic.List<Connect.Adapter.SQL.Helper.AdvFilter> filters)
        {
            var data = this.GetTable(filters);
            // Keys are row positions in the table, unique per row. Parallel mapping therefore
            // never collides, and the list can be rebuilt in row order.
            ConcurrentDictionary<long, Model.WareHauseStockWithProducts> tmpDic = new ConcurrentDictionary<long, Model.WareHauseStockWithProducts>();
            if (data.Succes)
            {
                System.Threading.Tasks.Parallel.ForEach(data.Object.Rows.Cast<System.Data.DataRow>(), (row, state, index) =>
                {
                    Model.WareHauseStockWithProducts model = row.Mapp(new Model.WareHauseStockWithProducts());
                    // The check runs once per row, but its answer is the same for every row, since
                    // FieldsDef is only read here.
                    if (this.FieldsDef == null || this.FieldsDef.Count == 0)
                    {
                        tmpDic.TryAdd(index, model);
                    }
                    else
                    {
                        // The value stored is whatever MappExtendedFields returns for the mapped
                        // model, given the definitions and the same source row.
                        tmpDic.TryAdd(index, model.MappExtendedFields(FieldsDef, row));
                    }
                });
            }
            var response = new Connect.Adapter.SQL.Helper.ResultSet<System.Collections.Generic.List<Model.WareHauseStockWithProducts>>();
            response.Exception = data.Exception;
            response.Message = data.Message;
            response.Succes = data.Succes;
            response.Object = tmpDic.ToListSorted();
            return response;
        }
        /// <summary>
        /// Get WareHause_ProductsWithDeliverys as List without filters
        /// </summary>
        public Connect.Adapter.SQL.Helper.ResultSet<System.Collections.Generic.List<Model.WareHauseStockWithProducts>> GetData()
        {
            System.Collections.Generic.List<Connect.Adapter.SQL.Helper.AdvFilter> filters = new System.Collections.Generic.List<Connect.Adapter.SQL.Helper.AdvFilter>();
            return GetData(filters);
        }
        /// <summary>
        /// Get WareHause_ProductsWithDeliverys by WareHauseId
        /// </summary>
        public Connect.Adapter.SQL.Helper.ResultSet<Model.WareHauseStockWithProducts> GetData_ByWarehauseId(int WareHauseId)
        {
            Connect.Adapter.SQL.Helper.ResultSet<Model.WareHauseStockWithProducts> response = new Connect.Adapter.SQL.Helper.ResultSet<Model.WareHauseStockWithProducts>();
            System.Collections.Generic.List<Connect.Adapter.SQL.Helper.AdvFilter> filters = new System.Collections.Generic.List<Connect.Adapter.SQL.Helper.AdvFilter>();
            filters.Add(new Connect.Adapter.SQL.Helper.AdvFilter() { ColumnName= "WareHauseId", ColumnNameParameter="@WareHauseId", DataTypeC=typeof(int), DataTypeTsql = SqlDbType.Int, Expression ="=", Value = WareHauseId});
            var data = GetData(filters);
            response.Exception = data.Exception;
            response.Message = data.Message;
            // Only the first matching row in query order is returned. Object is null when the
            // warehouse has no rows or the query failed.
            response.Object = data.Object.FirstOrDefault();
            response.Succes = data.Succes;
            return response;
        }
        /// <summary>
        /// Get WareHause_ProductsWithDeliverys by WareHauseId and ProductId
        /// </summary>
        public Connect.Adapter.SQL.Helper.ResultSet<Model.WareHauseStockWithProducts> GetData_ByWarehauseIdAndProductId(int WareHauseId, int ProductId)
        {
            Connect.Adapter.SQL.Helper.ResultSet<Model.WareHauseStockWithProducts> response = new Connect.Adapter.SQL.Helper.ResultSet<Model.WareHauseStockWithProducts>();
            System.Collections.Generic.List<Connect.Adapter.SQL.Helper.AdvFilter> filters = new System.Collections.Generic.List<Connect.Adapter.SQL.Helper.AdvFilter>();
            filters.Add(new Connect.Adapter.SQL.Helper.AdvFilter() { ColumnName = "WareHauseId", ColumnNameParameter = "@WareHauseId", DataTypeC = typeof(int), DataTypeTsql = SqlDbType.Int, Expression = "=", Value = WareHauseId });
            // Both conditions go into one filter list and are passed together; for example,
            // warehouse 3 with product 12 sends WareHauseId = 3 and ProductId = 12.
            filters.Add(new Connect.Adapter.SQL.Helper.AdvFilter() { ColumnName = "ProductId", ColumnNameParameter = "@ProductId", DataTypeC = typeof(int), DataTypeTsql = SqlDbType.Int, Expression = "=", Value = ProductId });
            var data = GetData(filters);
            response.Exception = data.Exception;
            response.Message = data.Message;
            // Object is set to a model in every branch. A null list gives a blank model. A
            // non-empty list gives its first row. An empty list, as when no row matches the pair,
            // gives a new model carrying the requested ids.
            if(data.Object == null)
            {
                response.Object = new Model.WareHauseStockWithProducts();
            }
            else if (data.Object.Count() > 0)
            {
                response.Object = data.Object.First();
            }
            else
            {
                // Placeholder for a pair with no row: only WareHauseId and ProductId are set, and
                // every other property keeps its default.
                response.Object = new Model.WareHauseStockWithProducts();
                response.Object.WareHauseId = WareHauseId;
                response.Object.ProductId = ProductId;
            }
            response.Succes = data.Succes;
            return response;
        }
        /// <summary>
        /// Get WareHause_ProductsWithDeliverys by ProductId (take the first results)
        /// </summary>
        public Connect.Adapter.SQL.Helper.ResultSet<Model.WareHauseStockWithProducts> GetData_ByProduct(int ProductId)
        {
            Connect.Adapter.SQL.Helper.ResultSet<Model.WareHauseStockWithProducts> response = new Connect.Adapter.SQL.Helper.ResultSet<Model.WareHauseStockWithProducts>();
            System.Collections.Generic.List<Connect.Adapter.SQL.Helper.AdvFilter> filters = new System.Collections.Generic.List<Connect.Adapter.SQL.Helper.AdvFilter>();
            // Filtering by product alone can match one row per warehouse holding it. Which
            // warehouse ends up first depends on the query's row order.
            filters.Add(new Connect.Adapter.SQL.Helper.AdvFilter() { ColumnName = "ProductId", ColumnNameParameter = "@ProductId", DataTypeC = typeof(int), DataTypeTsql = SqlDbType.Int, Expression = "=", Value = ProductId });
            var data = GetData(filters);
            response.Exception = data.Exception;
            response.Message = data.Message;
            // Object is null when the product has no stock rows or when the query failed.
            response.Object = data.Object.FirstOrDefault();
            response.Succes = data.Succes;
            return response;
        }
        #endregion
        #endregion
    }
    #endregion
}
