/*
 * Reads warehouse rows through the WareHause_List query held in the project resources and turns
 * them into Model.WareHause objects. GetTable runs the query with a list of AdvFilter conditions
 * on the held connection. GetData maps each returned row in parallel and copies the outcome fields
 * across. The lookups by id and by code build one equality filter, call GetData and keep the first
 * item. The connection is chosen once, in the constructor, and every call on the instance uses it.
 */
namespace DordeTec.Lorvomex.WareHause.DAL
{
    using System;
    using System.Linq;
    using System.Data.SqlClient;
    using System.Data;
    using Connect.Adapter.Extensions.DataRowsExtensions;
    using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;

    #region Get WareHause
    /// <summary>
    /// Each query creates a fresh GetData helper over the same connection object, so the instance
    /// keeps no per-query state between calls.
    /// </summary>
    public class WareHause
    {
        #region Get WareHause - Additional methods
        private SqlConnection connection { get; set; }
        private Helper.ContextApp ContextApp { get; set; }
        /// <summary>
        /// Takes the connection from the application context, so every query made by this instance
        /// uses the context's SqlConnection object.
        /// </summary>
        public WareHause(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            this.connection = ContextApp.SqlConnection;
        }
        /// <summary>
        /// connection is always null at this point, so the coalesce always creates a new
        /// SqlConnection with no connection string, and ContextApp stays null.
        /// </summary>
        public WareHause()
        {
            this.connection = this.connection ?? new SqlConnection();
        }
        public WareHause(SqlConnection connection)
        {
            this.connection = connection;
        }
        #endregion
        #region Get WareHause - Database
        #region ----- Get WareHause -----
        /// <summary>
        /// Get WareHause as DataTable
        /// </summary>
        public Connect.Adapter.SQL.Helper.ResultSet<System.Data.DataTable> GetTable(System.Collections.Generic.List<Connect.Adapter.SQL.Helper.AdvFilter> Filter)
        {
            // The SQL text comes from the resource WareHause_List and is passed, together with the
            // filters unchanged, to the GetData helper.
            string query = Properties.Resources.WareHause_List;
            var getData = new Connect.Adapter.SQL.Helper.GetData(this.connection);
            return getData.GetTable(Filter, query);
        }
        /// <summary>
        /// Get WareHause as List
        /// </summary>
        public Connect.Adapter.SQL.Helper.ResultSet<System.Collections.Generic.List<Model.WareHause>> GetData(System.Collections.Generic.List<Connect.Adapter.SQL.Helper.AdvFilter> filters)
        {
            var data = this.GetTable(filters);
            // Keyed by each row's position in the table, so rows mapped out of order on parallel
            // threads can still be put back in row order. Positions are unique, so each TryAdd
            // succeeds.
            System.Collections.Concurrent.ConcurrentDictionary<long, Model.WareHause> tmpDic = new System.Collections.Concurrent.ConcurrentDictionary<long, Model.WareHause>();
            // When GetTable reports failure, no row is mapped and the dictionary stays empty. The
            // response still carries the Exception and Message from GetTable.
            if (data.Succes)
            {
                // index is the row's zero-based position in Rows; for example, the third row is
                // stored under key 2 whichever thread maps it.
                System.Threading.Tasks.Parallel.ForEach(data.Object.Rows.Cast<System.Data.DataRow>(), (row, state, index) =>
                {
                    var model = row.Mapp(new Model.WareHause());
                    tmpDic.TryAdd(index, model);
                });
            }
            var response = new Connect.Adapter.SQL.Helper.ResultSet<System.Collections.Generic.List<Model.WareHause>>();
            response.Exception = data.Exception;
            response.Message = data.Message;
            response.Succes = data.Succes;
            response.Object = tmpDic.ToListSorted();
            return response;
        }
        /// <summary>
        /// Get WareHause as List without filters
        /// </summary>
        public Connect.Adapter.SQL.Helper.ResultSet<System.Collections.Generic.List<Model.WareHause>> GetData()
        {
            // An empty filter list means GetTable receives no conditions, so the whole
            // WareHause_List result is mapped.
            System.Collections.Generic.List<Connect.Adapter.SQL.Helper.AdvFilter> filters = new System.Collections.Generic.List<Connect.Adapter.SQL.Helper.AdvFilter>();
            return GetData(filters);
        }
        /// <summary>
        /// Get WareHause by WareHauseId
        /// </summary>
        public Connect.Adapter.SQL.Helper.ResultSet<Model.WareHause> GetData_ByWarehauseId(int WareHauseId)
        {
            Connect.Adapter.SQL.Helper.ResultSet<Model.WareHause> response = new Connect.Adapter.SQL.Helper.ResultSet<Model.WareHause>();
            System.Collections.Generic.List<Connect.Adapter.SQL.Helper.AdvFilter> filters = new System.Collections.Generic.List<Connect.Adapter.SQL.Helper.AdvFilter>();
            // The filter names the column WareHauseId, the parameter @WareHauseId, SQL type Int
            // and the operator =. For example, id 7 asks for rows where WareHauseId = 7.
            filters.Add(new Connect.Adapter.SQL.Helper.AdvFilter() { ColumnName = "WareHauseId", ColumnNameParameter = "@WareHauseId", DataTypeC = typeof(int), DataTypeTsql = SqlDbType.Int, Expression = "=", Value = WareHauseId });
            var data = GetData(filters);
            response.Exception = data.Exception;
            response.Message = data.Message;
            // Object is null when no warehouse has this id, and also when the query failed, since
            // the list is then empty too; Succes and Exception tell the two apart.
            response.Object = data.Object.FirstOrDefault();
            response.Succes = data.Succes;
            return response;
        }
        /// <summary>
        /// Get WareHause by WareHauseCode
        /// </summary>
        public Connect.Adapter.SQL.Helper.ResultSet<Model.WareHause> GetData_ByWarehauseCode(string WareHauseCode)
        {
            Connect.Adapter.SQL.Helper.ResultSet<Model.WareHause> response = new Connect.Adapter.SQL.Helper.ResultSet<Model.WareHause>();
            System.Collections.Generic.List<Connect.Adapter.SQL.Helper.AdvFilter> filters = new System.Collections.Generic.List<Connect.Adapter.SQL.Helper.AdvFilter>();
            // Same shape as the id lookup, but on the WareHause_Code column with type NVarChar.
            // The code is passed through as the filter value as given, including null.
            filters.Add(new Connect.Adapter.SQL.Helper.AdvFilter() { ColumnName = "WareHause_Code", ColumnNameParameter = "@WareHause_Code", DataTypeC = typeof(string), DataTypeTsql = SqlDbType.NVarChar, Expression = "=", Value = WareHauseCode});
            var data = GetData(filters);
            response.Exception = data.Exception;
            response.Message = data.Message;
            // Object is null when no warehouse has this code or when the query failed. When codes
            // repeat, the earliest row in query order is returned.
            response.Object = data.Object.FirstOrDefault();
            response.Succes = data.Succes;
            return response;
        }
        #endregion
        
        #endregion
    }
    #endregion
}
