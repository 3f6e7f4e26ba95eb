/*
 * Reads product rows with the query held in the Products resource and maps each row to a Product.
 * When extended field definitions are present, it also fills those fields from the same row. The
 * definitions come from a constructor argument or from LoadExtend, and LoadExtend needs the
 * connection already set. GetData does the shared work of running GetTable, mapping rows in
 * parallel keyed by row index, and copying status fields. Get_ById and Get_ByCode each filter on
 * one column and narrow the list to a single Product.
 */
using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;
using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.SQL.Helper;
using static DordeTec.Lorvomex.Helper;
using DordeTec.Lorvomex.Common.DAL;
using DordeTec.Lorvomex.Common.Model;
using DordeTec.Lorvomex.Products.DAL.Properties;
using DordeTec.Lorvomex.Products.Model;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using ExtendedFieldsDefinition = DordeTec.Lorvomex.Common.DAL.ExtendedFieldsDefinition;

namespace DordeTec.Lorvomex.Products.DAL
{
    public class Products
    {
        /// <summary>
        /// Replaces FieldsDef with the definitions returned for one ExtendedFieldsDefinitionEnuGuid
        /// value. It reads Object without checking Succes. It must run before GetData for those
        /// fields to be mapped when no definitions were passed in.
        /// </summary>
        public void LoadExtend()
        {
            FieldsDef = new ExtendedFieldsDefinition(connection).Get(ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_towarow_HMF).Object;
        }
        private List<Common.Model.ExtendedFieldsDefinition> FieldsDef { get; set; }
        private SqlConnection connection { get; set; }
        private ContextApp ContextApp { get; set; }

        /// <summary>
        /// FieldsDef defaults to null, and with null definitions GetData maps only the plain
        /// Product columns.
        /// </summary>
        public Products(ContextApp ContextApp, List<Common.Model.ExtendedFieldsDefinition> FieldsDef = null)
        {
            this.FieldsDef = FieldsDef;
            this.ContextApp = ContextApp;
            connection = ContextApp.SqlConnection;
        }
        public Products(List<Common.Model.ExtendedFieldsDefinition> FieldsDef = null)
        {
            this.FieldsDef = FieldsDef;
            // The connection is always null here, so a new SqlConnection with no connection string
            // is created.
            connection = connection ?? new SqlConnection();
        }
        public Products(SqlConnection connection, List<Common.Model.ExtendedFieldsDefinition> FieldsDef = null)
        {
            this.FieldsDef = FieldsDef;
            this.connection = connection;
        }
        public ResultSet<DataTable> GetTable(List<AdvFilter> Filter)
        {
            return new GetData(connection).GetTable(Filter, Resources.Products, false);
        }
        public ResultSet<List<Product>> GetData(List<AdvFilter> filters)
        {
            var resultSetTable = GetTable(filters);
            var tmpDic = new ConcurrentDictionary<long, Product>();
            if (resultSetTable.Succes)
            {
                Parallel.ForEach(resultSetTable.Object.Rows.Cast<DataRow>(), (row, state, index) =>
                {

                    var product = row.Mapp<Product>(new Product());


                    // A null or empty FieldsDef takes the plain mapping. Otherwise
                    // MappExtendedFields receives the definitions and the same DataRow, so the
                    // extra columns are read from the row already fetched. The row index stays the
                    // key either way.
                    if (FieldsDef == null || FieldsDef.Count() == 0)
                        tmpDic.TryAdd(index, product);
                    else
                        tmpDic.TryAdd(index, product.MappExtendedFields<Product>(FieldsDef, row));
                });

            }
            var resultSet = new ResultSet<List<Product>>();
            resultSet.Exception = resultSetTable.Exception;
            resultSet.Message = resultSetTable.Message;
            resultSet.Succes = resultSetTable.Succes;

            resultSet.Object = tmpDic.ToListSorted();
            return resultSet;
        }

        #region Get_ById
        public ResultSet<Product> Get_ById(int id)
        {
            // Matches Id with Expression "=". Unlike the Get_By filters in the other files, it
            // sets no DataTypeC.
            var filter = new AdvFilter()
            {
                ColumnName = "Id",
                ColumnNameParameter = "@" + "Id",
                DataTypeTsql = SqlDbType.Int,
                Expression = "=",
                Value = id
            };
            var filters = new List<AdvFilter>() { filter };
            var getData = this.GetData(filters);

            var result = new ResultSet<Product>()
            {
                Succes = getData.Succes,
                Exception = getData.Exception,
                Message = getData.Message,
                ObjectCount = getData.ObjectCount

            };
            // Object is set only on success. FirstOrDefault takes the first mapped product when
            // several rows match, and it gives null when none match.
            if (result.Succes) result.Object = getData.Object.FirstOrDefault();



            return result;


        }
        #endregion

        #region Get_ByCode
        public ResultSet<Product> Get_ByCode(string Code)
        {
            // Matches the Shortcut column as NVarChar, so the Code argument is compared with
            // Shortcut rather than with a column named Code.
            var filter = new AdvFilter()
            {
                ColumnName = "Shortcut",
                ColumnNameParameter = "@" + "Shortcut",
                DataTypeTsql = SqlDbType.NVarChar,
                Expression = "=",
                Value = Code
            };
            var filters = new List<AdvFilter>() { filter };
            var getData = this.GetData(filters);

            var result = new ResultSet<Product>()
            {
                Succes = getData.Succes,
                Exception = getData.Exception,
                Message = getData.Message,
                ObjectCount = getData.ObjectCount

            };
            // As in Get_ById, an empty match leaves Object null even though Succes is true, so
            // callers need to check both.
            if (result.Succes) result.Object = getData.Object.FirstOrDefault();



            return result;


        }
       
        #endregion
    }
}
