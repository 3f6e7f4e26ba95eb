/*
 * Reads selling price type rows through Connect.Adapter using the query text in
 * Resources.SellingPriceTypes, returning either a raw DataTable or a list of SellingPriceTypes
 * models. Every model query builds AdvFilter conditions and passes them to GetList, whose
 * GetDataFor helper does the row mapping; the product price reader, by contrast, maps its rows
 * itself. The lookups by id and by symbol narrow that list to its first element.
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

namespace DordeTec.Lorvomex.ProductPrice.DAL
{
    public class SellingPriceTypes
    {
        private SqlConnection connection { get; set; }
        private Helper.ContextApp ContextApp { get; set; }

        public SellingPriceTypes(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            this.connection = ContextApp.SqlConnection;
        }
        public SellingPriceTypes()
        {
            // The property is still null during construction, so a new SqlConnection without a
            // connection string is always assigned.
            connection = connection ?? new SqlConnection();
        }
        public SellingPriceTypes(SqlConnection connection)
        {
            this.connection = connection;
        }
        public ResultSet<DataTable> GetTable(List<AdvFilter> Filter)
        {
            return new GetData(connection)
              .GetTable(Filter, Resources.SellingPriceTypes);

        }
        public ResultSet<List<Model.SellingPriceTypes>> GetList(List<AdvFilter> Filter)
        {
            return new GetDataFor<Model.SellingPriceTypes>(connection)
                .Get(Filter, Resources.SellingPriceTypes);
        }
        public ResultSet<List<Model.SellingPriceTypes>> Get()
        {           
            // Passes an empty filter list rather than null, so the call goes through the same
            // GetList path as the filtered queries.
            var Filter = new List<AdvFilter>();
            return GetList(Filter);
        }
        /// <summary>
        /// Keeps only the first model that GetList returns and copies its status fields; when no
        /// row matches, FirstOrDefault leaves Object at its default.
        /// </summary>
        public ResultSet<Model.SellingPriceTypes> Get_ById(int Id)
        {
            Model.SellingPriceTypes model = new Model.SellingPriceTypes
            {
            };

            var Filter = new List<AdvFilter>();
            var DefinitionIdFilter = new AdvFilter()
            {
                ColumnName = "Id",
                ColumnNameParameter = "@" + "Id",
                DataTypeTsql = SqlDbType.NVarChar,
                Expression = "=",
                Value = Id
            };          
            Filter.Add(DefinitionIdFilter);
          
            var result = GetList(Filter);

            return new ResultSet<Model.SellingPriceTypes>()
            {
                Exception = result.Exception,
                Message = result.Message,
                ObjectCount = result.ObjectCount,
                Succes = result.Succes,
                Object = result.Object.FirstOrDefault()
            };
        }
        public ResultSet<List<Model.SellingPriceTypes>> Get_ByIsActive(bool IsActive)
        {
            Model.SellingPriceTypes model = new Model.SellingPriceTypes
            {
            };

            var Filter = new List<AdvFilter>();
            // Compares IsActive as a Bit column, so true and false each select one group of rows,
            // and both return the full list rather than a single model.
            var IsActiveFilter = new AdvFilter()
            {
                ColumnName = "IsActive",
                ColumnNameParameter = "@" + "IsActive",
                DataTypeTsql = SqlDbType.Bit,
                Expression = "=",
                Value = IsActive
            };          
            Filter.Add(IsActiveFilter);

            return GetList(Filter);
        }

        /// <summary>
        /// Like Get_ById, this returns only the first match; if several rows share a symbol, the
        /// others are dropped.
        /// </summary>
        public ResultSet<Model.SellingPriceTypes> Get_BySymbol(string Symbol)
        {
            Model.SellingPriceTypes model = new Model.SellingPriceTypes
            {
            };

            var Filter = new List<AdvFilter>();
            var SymbolFilter = new AdvFilter()
            {
                ColumnName = "Symbol",
                ColumnNameParameter = "@" + "Symbol",
                DataTypeTsql = SqlDbType.NVarChar,
                Expression = "=",
                Value = Symbol
            };
            Filter.Add(SymbolFilter);

            var result = GetList(Filter);

            return new ResultSet<Model.SellingPriceTypes>()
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
