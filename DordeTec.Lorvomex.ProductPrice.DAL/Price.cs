/*
 * Reads product price rows through the Connect.Adapter GetData helper, using the query text held
 * in Resources.ProductPrice, and turns them into ProductPrice models. Every public query builds a
 * list of AdvFilter conditions and passes it to Get. Get calls GetTable, maps each row in parallel
 * and attaches a short price type name from the static PriceType lookup. The connection comes from
 * whichever constructor was used and serves every query on the instance. The single-result query
 * narrows the list from Get to its first element.
 */
using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;
using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.SQL.Helper;
using DordeTec.Lorvomex.ProductPrice.DAL.Properties;
using DordeTec.Lorvomex.ProductPrice.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
namespace DordeTec.Lorvomex.ProductPrice.DAL
{
    public class Price
    {
        /// <summary>
        /// The context constructor takes this from ContextApp.SqlConnection, while the other two
        /// constructors leave ContextApp null.
        /// </summary>
        private SqlConnection connection { get; set; }
        private Helper.ContextApp ContextApp { get; set; }

        public Price(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            this.connection = ContextApp.SqlConnection;
        }
        public Price()
        {
            // The property is still null while the constructor runs, so this always assigns a new
            // SqlConnection created without a connection string.
            connection = connection ?? new SqlConnection();
        }
        public Price(SqlConnection connection)
        {
            this.connection = connection;
        }
        public ResultSet<DataTable> GetTable(List<AdvFilter> Filter)
        {
            return new GetData(connection)
              .GetTable(Filter, Resources.ProductPrice);

        }
        /// <summary>
        /// Rows are mapped concurrently, so results are first gathered in a ConcurrentDictionary
        /// keyed by each row's enumeration index. Indexes are unique, so TryAdd never meets an
        /// existing key and no row is dropped. When GetTable fails, no row is mapped, and the
        /// result carries the table's info and failure flag with the list built from the empty
        /// dictionary.
        /// </summary>
        public ResultSet<List<Model.ProductPrice>> Get(List<AdvFilter> Filter)
        {
            var table = GetTable(Filter);
            ConcurrentDictionary<long, Model.ProductPrice> tmpDic = new ConcurrentDictionary<long, Model.ProductPrice>();
            if (table.Succes)
            {
                Parallel.ForEach(table.Object.Rows.Cast<DataRow>(), (row, state, index) =>
                {
                    Model.ProductPrice model = (
                  row.Mapp<Model.ProductPrice>(
                  new Model.ProductPrice
                  {
                  })
                  );
                    // The lookup never returns null: a price type id it does not know, for example
                    // 7, yields a PriceTypeShort of 7 and "None.".
                    model.PriceTypeShortName = PriceType.PriceTypeGet(model.PriceTypeId);
                    tmpDic.TryAdd(index, model);
                });
            }

            var result = new ResultSet<List<Model.ProductPrice>>();
            result.SetInfo(table.Info);
            result.Succes = table.Succes;
            result.Object = tmpDic.ToListSorted();
            return result;
        }
        /// <summary>
        /// Selects the price rows of one price type that also pass the DateTo filter, across all
        /// products. Get_PriceCurrentProduct below is the same query with ProductId and an Int
        /// column type in place of PriceTypeId and SmallInt.
        /// </summary>
        public ResultSet<List<Model.ProductPrice>> Get_PriceCurrentProductList(int PriceTypeId)
        {
            Model.ProductPrice model = new Model.ProductPrice
            {
            };

            var Filter = new List<AdvFilter>();
            var PriceTypeIdFilter = new AdvFilter()
            {
                ColumnName = "PriceTypeId",
                ColumnNameParameter = "@" + "PriceTypeId",
                DataTypeTsql = SqlDbType.SmallInt,
                Expression = "=",
                Value = PriceTypeId
            };
            // Unlike the id filter, this one has both custom-value flags set and carries its
            // operator and value as the text " is " and " null" instead of a typed value; the
            // condition it yields on DateTo is left to GetData.
            var DateToFilter = new AdvFilter()
            {
                ColumnName = "DateTo",
                ColumnNameParameter = "@" + "DateTo",
                DataTypeTsql = SqlDbType.DateTime,
                HasCustomOnValue = true,
                HasNullCustomOnValue = true,
                Expression = " is ",
                Value = " null",
            };
            Filter.Add(PriceTypeIdFilter);
            Filter.Add(DateToFilter);

            return Get(Filter);
        }
        public ResultSet<List<Model.ProductPrice>> Get_PriceCurrentProduct(int ProductId)
        {
            Model.ProductPrice model = new Model.ProductPrice
            {
            };

            var Filter = new List<AdvFilter>();
            var ProductIdFilter = new AdvFilter()
            {
                ColumnName = "ProductId",
                ColumnNameParameter = "@" + "ProductId",
                DataTypeTsql = SqlDbType.Int,
                Expression = "=",
                Value = ProductId
            };
            var DateToFilter = new AdvFilter()
            {
                ColumnName = "DateTo",
                ColumnNameParameter = "@" + "DateTo",
                DataTypeTsql = SqlDbType.DateTime,
                HasCustomOnValue = true,
                HasNullCustomOnValue = true,
                Expression = " is ",
                Value = " null",
            };
            Filter.Add(ProductIdFilter);
            Filter.Add(DateToFilter);

            return Get(Filter);
        }
        /// <summary>
        /// Applies the price type, product and DateTo filters together and keeps only the first
        /// model of the list from Get, copying the status fields from that list result. When
        /// nothing matches, FirstOrDefault leaves Object at its default.
        /// </summary>
        public ResultSet<Model.ProductPrice> Get_CurrentPriceProduct(int PriceTypeId, int ProductId)
        {
            Model.ProductPrice model = new Model.ProductPrice
            {
            };

            var Filter = new List<AdvFilter>();
            var PriceTypeIdFilter = new AdvFilter()
            {
                ColumnName = "PriceTypeId",
                ColumnNameParameter = "@" + "PriceTypeId",
                DataTypeTsql = SqlDbType.SmallInt,
                Expression = "=",
                Value = PriceTypeId
            };
            var ProductIdFilter = new AdvFilter()
            {
                ColumnName = "ProductId",
                ColumnNameParameter = "@" + "ProductId",
                DataTypeTsql = SqlDbType.Int,
                Expression = "=",
                Value = ProductId,
            };
            var DateToFilter = new AdvFilter()
            {
                ColumnName = "DateTo",
                ColumnNameParameter = "@" + "DateTo",
                DataTypeTsql = SqlDbType.NVarChar,
                HasCustomOnValue = true,
                HasNullCustomOnValue = true,
                Expression = " is ",
                Value = " null ",

            };
            Filter.Add(PriceTypeIdFilter);
            Filter.Add(ProductIdFilter);
            Filter.Add(DateToFilter);

            var result = Get(Filter);

            return new ResultSet<Model.ProductPrice>()
            {
                Exception = result.Exception,
                Message = result.Message,
                ObjectCount = result.ObjectCount,
                Succes = result.Succes,
                Object = result.Object.FirstOrDefault()
            };
        }
    }

}
