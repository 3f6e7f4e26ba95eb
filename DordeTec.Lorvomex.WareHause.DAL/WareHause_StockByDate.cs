/*
 * Reads stock as of a given date through the WareHause_StockByDate query and maps the rows to
 * Model.WareHauseStockOnDate. Every read goes through GetTable, which appends the date as an
 * @OnDate entry to the filter list before running the query on the connection set by the
 * constructor. GetData maps rows in parallel, adding extended fields when definitions are present.
 * The per-warehouse and per-product lookups return the whole list, while the warehouse-and-product
 * lookup reduces it to one model.
 */
namespace DordeTec.Lorvomex.WareHause.DAL
{
    using System;
    using System.Linq;
    using System.Data.SqlClient;
    using System.Data;
    using Connect.Adapter.Extensions.DataRowsExtensions;
    using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;
    using System.Collections.Concurrent;
    using DordeTec.Lorvomex.WareHause.Model;
    using DordeTec.Lorvomex.Common.Model;
    using System.Collections.Generic;
    using DordeTec.Lorvomex.Common.DAL;
    using ExtendedFieldsDefinition = DordeTec.Lorvomex.Common.Model.ExtendedFieldsDefinition;
    #region Get WareHause_StockByDate
    public class WareHause_StockByDate
    {
        #region Get WareHause_StockByDate - Additional methods
        private SqlConnection connection { get; set; }
        private Helper.ContextApp ContextApp { get; set; }
        private List<ExtendedFieldsDefinition> FieldsDef { get; set; }
        /// <summary>
        /// Leaves FieldsDef null, so GetData maps only the plain properties.
        /// </summary>
        public WareHause_StockByDate(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            this.connection = ContextApp.SqlConnection;
        }
        /// <summary>
        /// Both properties are null here, so this always creates a new SqlConnection without a
        /// connection string and an empty definitions list.
        /// </summary>
        public WareHause_StockByDate()
        {
            this.connection = this.connection ?? new SqlConnection();
            this.FieldsDef = this.FieldsDef ?? new List<ExtendedFieldsDefinition>();
        }
        /// <summary>
        /// FieldsDef is null at this point, so it always ends up as an empty list and rows get
        /// plain mapping.
        /// </summary>
        public WareHause_StockByDate(SqlConnection connection)
        {
            this.connection = connection;
            this.FieldsDef = this.FieldsDef ?? new List<ExtendedFieldsDefinition>();
        }
        #endregion
        #region Get WareHause_StockByDate - Database
        #region ----- Get WareHause_StockByDate -----
        /// <summary>
        /// Get WareHause_StockByDate as DataTable with OnDate Param
        /// </summary>
        public Connect.Adapter.SQL.Helper.ResultSet<System.Data.DataTable> GetTable(System.Collections.Generic.List<Connect.Adapter.SQL.Helper.AdvFilter> Filter, DateTime OnDate)
        {
            string query = Properties.Resources.WareHause_StockByDate;
            // The date entry is added to the caller's own list, not a copy. A list reused across
            // calls gains one more @OnDate entry each time, and a null list throws
            // NullReferenceException here. The entry has no ColumnName or Expression, only the
            // parameter name, DateTime type and value, with IsParameterValue set to true.
            Filter.Add(new Connect.Adapter.SQL.Helper.AdvFilter()
            {
                ColumnNameParameter = "@OnDate",
                DataTypeTsql = SqlDbType.DateTime,
                Value = OnDate,
                IsParameterValue = true
            });
            var getData = new Connect.Adapter.SQL.Helper.GetData(this.connection);
            return getData.GetTable(Filter, query);
        }
        /// <summary>
        /// Get WareHause_StockByDate as List with OnDate param
        /// </summary>
        public Connect.Adapter.SQL.Helper.ResultSet<System.Collections.Generic.List<Model.WareHauseStockOnDate>> GetData(System.Collections.Generic.List<Connect.Adapter.SQL.Helper.AdvFilter> filters, DateTime OnDate)
        {
            var data = this.GetTable(filters, OnDate);
            // Row positions as keys keep entries unique under parallel mapping and let the result
            // follow row order.
            ConcurrentDictionary<long, Model.WareHauseStockOnDate> tmpDic = new ConcurrentDictionary<long, Model.WareHauseStockOnDate>();
            // When the query fails, no row is mapped, while Exception, Message and Succes still
            // reach the caller through the response.
            if (data.Succes)
            {
                System.Threading.Tasks.Parallel.ForEach(data.Object.Rows.Cast<System.Data.DataRow>(), (row, state, index) =>
                {
                    Model.WareHauseStockOnDate model = row.Mapp(new Model.WareHauseStockOnDate());
                    // FieldsDef is only read here, so every row takes the same branch.
                    if (this.FieldsDef == null || this.FieldsDef.Count == 0)
                    {
                        tmpDic.TryAdd(index, model);
                    }
                    else
                    {
                        // Extended fields are mapped from the same row that filled the base model,
                        // and the returned model is what gets stored.
                        tmpDic.TryAdd(index, model.MappExtendedFields(FieldsDef, row));
                    }
                });
            }
            var response = new Connect.Adapter.SQL.Helper.ResultSet<System.Collections.Generic.List<Model.WareHauseStockOnDate>>();
            response.Exception = data.Exception;
            response.Message = data.Message;
            response.Succes = data.Succes;
            response.Object = tmpDic.ToListSorted();
            return response;
        }
        /// <summary>
        /// Get WareHause_StockByDate as List without filters
        /// </summary>
        public Connect.Adapter.SQL.Helper.ResultSet<System.Collections.Generic.List<Model.WareHauseStockOnDate>> GetData(DateTime OnDate)
        {
            // The list starts empty, but GetTable adds the @OnDate entry, so the query still
            // receives the date.
            System.Collections.Generic.List<Connect.Adapter.SQL.Helper.AdvFilter> filters = new System.Collections.Generic.List<Connect.Adapter.SQL.Helper.AdvFilter>();
            return GetData(filters, OnDate);
        }
        /// <summary>
        /// Get WareHause_StockByDate By WareHaseId on OnDate
        /// </summary>
        public Connect.Adapter.SQL.Helper.ResultSet<System.Collections.Generic.List<Model.WareHauseStockOnDate>> GetData_ByWarehauseId(int WareHauseId, DateTime OnDate)
        {
            Connect.Adapter.SQL.Helper.ResultSet<System.Collections.Generic.List<Model.WareHauseStockOnDate>> response = new Connect.Adapter.SQL.Helper.ResultSet<System.Collections.Generic.List<Model.WareHauseStockOnDate>>();
            System.Collections.Generic.List<Connect.Adapter.SQL.Helper.AdvFilter> filters = new System.Collections.Generic.List<Connect.Adapter.SQL.Helper.AdvFilter>();
            filters.Add(new Connect.Adapter.SQL.Helper.AdvFilter() { ColumnName= "WareHauseId", ColumnNameParameter="@WareHauseId", DataTypeC=typeof(int), DataTypeTsql = SqlDbType.Int, Expression ="=", Value = WareHauseId});
            // Unlike the single-item lookups, this returns the full list: one entry per row
            // matching the warehouse on OnDate.
            var data = GetData(filters, OnDate);
            response.Exception = data.Exception;
            response.Message = data.Message;
            response.Object = data.Object;
            response.Succes = data.Succes;
            return response;
        }
        /// <summary>
        /// Get WareHause_StockByDate By WareHaseId on ProductId on OnDate
        /// </summary>
        public Connect.Adapter.SQL.Helper.ResultSet<Model.WareHauseStockOnDate> GetData_ByWarehauseIdAndProductId(int WareHauseId, int ProductId, DateTime OnDate )
        {
            Connect.Adapter.SQL.Helper.ResultSet<Model.WareHauseStockOnDate> response = new Connect.Adapter.SQL.Helper.ResultSet<Model.WareHauseStockOnDate>();
            System.Collections.Generic.List<Connect.Adapter.SQL.Helper.AdvFilter> filters = new System.Collections.Generic.List<Connect.Adapter.SQL.Helper.AdvFilter>();
            filters.Add(new Connect.Adapter.SQL.Helper.AdvFilter() { ColumnName = "WareHauseId", ColumnNameParameter = "@WareHauseId", DataTypeC = typeof(int), DataTypeTsql = SqlDbType.Int, Expression = "=", Value = WareHauseId });
            // Both conditions are passed together with the date entry that GetTable appends, so
            // three entries reach the query.
            filters.Add(new Connect.Adapter.SQL.Helper.AdvFilter() { ColumnName = "ProductId", ColumnNameParameter = "@ProductId", DataTypeC = typeof(int), DataTypeTsql = SqlDbType.Int, Expression = "=", Value = ProductId });
            var data = GetData(filters, OnDate);
            response.Exception = data.Exception;
            response.Message = data.Message;
            // Object is a model in every branch. A null list gives a blank one, and a match gives
            // the first row. With no match, a blank model holds the requested ids; for example,
            // warehouse 2 and product 9 with no stock row on the date come back as WareHauseId 2,
            // ProductId 9.
            if (data.Object == null)
            {
                response.Object = new Model.WareHauseStockOnDate();
            }
            else if (data.Object.Count() > 0)
            {
                response.Object = data.Object.First();
            }
            else
            {
                response.Object = new Model.WareHauseStockOnDate();
                response.Object.WareHauseId = WareHauseId;
                response.Object.ProductId = ProductId;
            }
            response.Succes = data.Succes;
            return response;
        }
        /// <summary>
        /// Get WareHause_StockByDate By ProductId on OnDate
        /// </summary>
        public Connect.Adapter.SQL.Helper.ResultSet<System.Collections.Generic.List<Model.WareHauseStockOnDate>> GetData_ByProduct(int ProductId, DateTime OnDate)
        {
            Connect.Adapter.SQL.Helper.ResultSet<System.Collections.Generic.List<Model.WareHauseStockOnDate>> response = new Connect.Adapter.SQL.Helper.ResultSet<System.Collections.Generic.List<Model.WareHauseStockOnDate>>();
            System.Collections.Generic.List<Connect.Adapter.SQL.Helper.AdvFilter> filters = new System.Collections.Generic.List<Connect.Adapter.SQL.Helper.AdvFilter>();
            // Every row for the product on the date is kept, such as one per warehouse holding it.
            // Nothing is reduced to a single item.
            filters.Add(new Connect.Adapter.SQL.Helper.AdvFilter() { ColumnName = "ProductId", ColumnNameParameter = "@ProductId", DataTypeC = typeof(int), DataTypeTsql = SqlDbType.Int, Expression = "=", Value = ProductId });
            var data = GetData(filters, OnDate);
            response.Exception = data.Exception;
            response.Message = data.Message;
            // On a failed query the list is whatever GetData built from the empty dictionary, and
            // Succes tells that apart from a product with no rows.
            response.Object = data.Object;
            response.Succes = data.Succes;
            return response;
        }
        #endregion
        #endregion
    }
    #endregion
}
