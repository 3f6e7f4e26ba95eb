/*
 * Reads product assembly rows through the GetData helper, using the query held in the
 * ProductAssemblys resource, and maps each row to a Model.ProductAssembly. The constructors only
 * choose the SqlConnection the class uses. Get_ByProductId and Get_ById each build one integer
 * AdvFilter and pass it to GetData. GetData calls GetTable and copies the table result's status
 * onto a typed list result.
 */
using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;
using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.SQL.Helper;
using static DordeTec.Lorvomex.Helper;
using DordeTec.Lorvomex.Products.DAL.Properties;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace DordeTec.Lorvomex.Products.DAL
{
    public class ProductAssembly
    {
        private SqlConnection connection { get; set; }
        private ContextApp ContextApp { get; set; }
        public ProductAssembly(ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            connection = ContextApp.SqlConnection;
        }

        public ProductAssembly()
        {
            // The property is still null when this runs, so a new SqlConnection with no connection
            // string is always assigned, and ContextApp stays null.
            connection = connection ?? new SqlConnection();
        }
        public ProductAssembly(SqlConnection connection)
        {
            this.connection = connection;
        }
        public ResultSet<DataTable> GetTable(List<AdvFilter> Filter)
        {
            return new GetData(connection).GetTable(Filter, Resources.ProductAssemblys, false);
        }
        public ResultSet<List<Model.ProductAssembly>> GetData(List<AdvFilter> filters)
        {
            var resultSetTable = GetTable(filters);
            var tmpDic = new ConcurrentDictionary<long, Model.ProductAssembly>();
            if (resultSetTable.Succes)
            {
                // Rows are mapped in parallel. The index overload passes each row's position in
                // the table, so the dictionary key records where a row came from whatever order
                // the threads finish in. Each index is unique, so TryAdd never drops a row.
                Parallel.ForEach(resultSetTable.Object.Rows.Cast<DataRow>(), (row, state, index) =>
                {

                    tmpDic.TryAdd(index, row.Mapp<Model.ProductAssembly>(new Model.ProductAssembly()));
                });

            }
            // Exception, Message and Succes are copied unchanged. When the query fails, no rows
            // are mapped and the list comes from an empty dictionary.
            var resultSet = new ResultSet<List<Model.ProductAssembly>>();
            resultSet.Exception = resultSetTable.Exception;
            resultSet.Message = resultSetTable.Message;
            resultSet.Succes = resultSetTable.Succes;

            resultSet.Object = tmpDic.ToListSorted();
            return resultSet;
        }
        #region Get_ByProductId



        public ResultSet<List<Model.ProductAssembly>> Get_ByProductId(int ProductId)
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
        /// The argument is matched against the assembly's own Id column, not ProductId.
        /// </summary>
        public ResultSet<List<Model.ProductAssembly>> Get_ById(int Id)
        {

            var filters = new List<AdvFilter>()
                         {
                              new AdvFilter(){ ColumnName = "Id", ColumnNameParameter= "@Id", DataTypeC = typeof(int), DataTypeTsql = System.Data.SqlDbType.Int, Value = Id}
                          };
            return GetData(filters);

        }
        #endregion
    }
}
