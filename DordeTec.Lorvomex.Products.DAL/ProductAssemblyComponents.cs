/*
 * Reads product assembly component rows with the query held in the ProductAssemblysComponents
 * resource and maps each row to a Model.ProductAssemblyComponents. The constructors only choose
 * the SqlConnection. Each Get_By method builds a single integer AdvFilter on a different column
 * and hands it to GetData. GetData runs GetTable, maps the rows in parallel keyed by their table
 * position, and copies the table result's status fields onto the typed result. The parameterless
 * GetData overload passes no filters at all.
 */
using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;
using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.SQL.Helper;
using static DordeTec.Lorvomex.Helper;
using DordeTec.Lorvomex.Products.DAL.Properties;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace DordeTec.Lorvomex.Products.DAL
{
    public class ProductAssemblyComponents
    {
        private SqlConnection connection { get; set; }
        private ContextApp ContextApp { get; set; }
        public ProductAssemblyComponents(ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            connection = ContextApp.SqlConnection;
        }

        public ProductAssemblyComponents()
        {
            // The property is always null at this point, so a new SqlConnection with no connection
            // string is assigned, and ContextApp is left null.
            connection = connection ?? new SqlConnection();
        }
        public ProductAssemblyComponents(SqlConnection connection)
        {
            this.connection = connection;
        }
        public ResultSet<DataTable> GetTable(List<AdvFilter> Filter)
        {
            return new GetData(connection).GetTable(Filter, Resources.ProductAssemblysComponents, false);
        }
        public ResultSet<List<Model.ProductAssemblyComponents>> GetData(List<AdvFilter> filters)
        {
            var resultSetTable = GetTable(filters);
            var tmpDic = new ConcurrentDictionary<long, Model.ProductAssemblyComponents>();
            if (resultSetTable.Succes)
            {
                // The index overload of Parallel.ForEach gives each row's position in the
                // DataTable. Using it as the key keeps every row distinct, because no two rows
                // share an index, so TryAdd never rejects one.
                Parallel.ForEach(resultSetTable.Object.Rows.Cast<DataRow>(), (row, state, index) =>
                {

                    tmpDic.TryAdd(index, row.Mapp<Model.ProductAssemblyComponents>(new Model.ProductAssemblyComponents()));
                });

            }
            // Exception, Message and Succes pass straight through from the table result. On
            // failure the loop is skipped and the list is built from an empty dictionary.
            var resultSet = new ResultSet<List<Model.ProductAssemblyComponents>>();
            resultSet.Exception = resultSetTable.Exception;
            resultSet.Message = resultSetTable.Message;
            resultSet.Succes = resultSetTable.Succes;

            resultSet.Object = tmpDic.ToListSorted();
            return resultSet;
        }

        /// <summary>
        /// Passes an empty filter list, so the query runs with no AdvFilter applied.
        /// </summary>
        public ResultSet<List<Model.ProductAssemblyComponents>> GetData()
        {
            return GetData(new List<AdvFilter>());
        }
        #region Get_ByProductId



        public ResultSet<List<Model.ProductAssemblyComponents>> Get_ByProductId(int ProductId)
        {

            var filters = new List<AdvFilter>()
            {
                 new AdvFilter(){ ColumnName = "ProductId", ColumnNameParameter= "@ProductId", DataTypeC = typeof(int), DataTypeTsql = System.Data.SqlDbType.Int, Value = ProductId}
             };
            return GetData(filters);

        }
        
        #endregion
        #region Get_ById
        /// <summary>
        /// The argument is matched against the component's own Id column.
        /// </summary>
        public ResultSet<List<Model.ProductAssemblyComponents>> Get_ById(int Id)
        {

            var filters = new List<AdvFilter>()
            {
                 new AdvFilter(){ ColumnName = "Id", ColumnNameParameter= "@Id", DataTypeC = typeof(int), DataTypeTsql = System.Data.SqlDbType.Int, Value = Id}
             };
            return GetData(filters);

        }
     
        #endregion

        #region Get_ByAssemblyId
        /// <summary>
        /// Matches the ProductAssemblyId column. Get_ById instead matches Id, and Get_ByProductId
        /// matches ProductId.
        /// </summary>
        public ResultSet<List<Model.ProductAssemblyComponents>> Get_ByAssemblyId(int ProductAssemblyId)
        {

            var filters = new List<AdvFilter>()
            {
                 new AdvFilter(){ ColumnName = "ProductAssemblyId", ColumnNameParameter= "@ProductAssemblyId", DataTypeC = typeof(int), DataTypeTsql = System.Data.SqlDbType.Int, Value = ProductAssemblyId}
             };
            return GetData(filters);

        }
        #endregion
    }
}
