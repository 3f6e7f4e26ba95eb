/*
 * Reads outgoing warehouse delivery positions through a SQL query stored in the project resources.
 * GetTable executes that query with a list of filters. GetData turns each row of the resulting
 * table into a model object, with extended fields taken from FieldsDef. The Get_By methods build
 * filter lists for common lookups and then delegate to GetData. The connection and field
 * definitions are fixed at construction and reused by every query, and optional boolean criteria
 * become filters only when a value is supplied.
 */
using Connect.Adapter.SQL.Helper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

using DordeTec.Lorvomex.ReservationAndDelivery.DAL.Properties;
using DordeTec.Lorvomex.ReservationAndDelivery.Model;
using static Connect.Adapter.Extensions.ConcurrentDictionaryExtensions.ConcurrentDictionaryExtensions;
using static Connect.Adapter.Extensions.DataRowsExtensions.DataRowsExtensions;
using DordeTec.Lorvomex.Common.Model;
using DordeTec.Lorvomex.Common.DAL;
using ExtendedFieldsDefinition = DordeTec.Lorvomex.Common.Model.ExtendedFieldsDefinition;

namespace DordeTec.Lorvomex.ReservationAndDelivery.DAL
{
    public class WareHauseOutPositionDelivery
    {
        private SqlConnection connection { get; set; }
        private Helper.ContextApp ContextApp { get; set; }
        public WareHauseOutPositionDelivery(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            this.connection = ContextApp.SqlConnection;
        }
        /// <summary>
        /// Of the two ContextApp overloads, only this one takes FieldsDef from the caller. GetData
        /// later passes it to MappExtendedFields for every row.
        /// </summary>
        public WareHauseOutPositionDelivery(Helper.ContextApp ContextApp, List<ExtendedFieldsDefinition> FieldsDef)
        {
            this.ContextApp = ContextApp;
            this.connection = ContextApp.SqlConnection;
            this.FieldsDef = FieldsDef;
        }

        /// <summary>
        /// The null checks run on properties that have not been assigned yet, so this constructor
        /// always produces a new empty SqlConnection and an empty list of field definitions.
        /// </summary>
        public WareHauseOutPositionDelivery()
        {
            this.connection = connection ?? new SqlConnection();
            this.FieldsDef = FieldsDef ?? new List<ExtendedFieldsDefinition>();
        }
        public WareHauseOutPositionDelivery(SqlConnection connection, List<ExtendedFieldsDefinition> FieldsDef)
        {
            this.connection = connection;
            this.FieldsDef = FieldsDef;
        }

        public WareHauseOutPositionDelivery(SqlConnection connection)
        {
            this.connection = connection;
            this.FieldsDef = FieldsDef ?? new List<ExtendedFieldsDefinition>();
        }
        private List<ExtendedFieldsDefinition> FieldsDef { get; set; }



        public ResultSet<DataTable> GetTable(List<AdvFilter> Filter)
        {
            var qry = Resources.Delivery_WareHause_OUT;

            // new GetData refers to the common data-layer helper type, not the GetData method
            // below. It runs the resource query with the given filters.
            return new GetData(connection).GetTable(Filter, qry,false);

        }
        public ResultSet<List<Model.WareHauseOutPositionDelivery>> GetData(List<AdvFilter> filters)
        {

            var resultSet = GetTable(filters);

            var tmpDic = new ConcurrentDictionary<long, Model.WareHauseOutPositionDelivery>();



            var resultSetCustom = new ResultSet<List<Model.WareHauseOutPositionDelivery>>();
            if (resultSet.Succes)
            {

                // Parallel mapping finishes rows in any order, so each mapped item is keyed by its
                // source row index in the concurrent dictionary rather than added to a list. A
                // failed query skips this loop and leaves the dictionary empty.
                Parallel.ForEach(resultSet.Object.Rows.Cast<DataRow>(), (row, state, index) =>
                {
                    var item = row.Mapp<Model.WareHauseOutPositionDelivery>(new Model.WareHauseOutPositionDelivery());
                    tmpDic.TryAdd(index, item.MappExtendedFields(FieldsDef,row));
                });
            }
            // SetInfo carries over the status information of the table query. A failure there is
            // therefore reported on the typed result, while its object is built from the empty
            // dictionary.
            resultSetCustom.SetInfo(resultSet.Info);
            resultSetCustom.Object = tmpDic.ToListSorted();
            return resultSetCustom;

        }

        /// <summary>
        /// Inventory and product ids are always filtered by equality. Each nullable flag adds its
        /// own bit filter only when it has a value, so null means no restriction on that column.
        /// For example, (5, 12, true, null) produces three filters: inventory 5, product 12, and
        /// Delivery_IsIssued equal to true.
        /// </summary>
        public ResultSet<List<Model.WareHauseOutPositionDelivery>> Get_ByWareHauseIdAndProductId(Int32 Delivery_InventoryId, Int32 Delivery_ProductId , bool? Delivery_IsIssued=null, bool? Delivery_IsExhausted=null)
        {

            var filters = new List<AdvFilter>();
            filters.Add(new AdvFilter { ColumnName = "Delivery_InventoryId", ColumnNameParameter = "@Delivery_InventoryId", DataTypeTsql = SqlDbType.Int, Expression = "=", Value = Delivery_InventoryId });
            filters.Add(new AdvFilter { ColumnName = "Delivery_ProductId", ColumnNameParameter = "@Delivery_ProductId", DataTypeTsql = SqlDbType.Int, Expression = "=", Value = Delivery_ProductId });

            if (Delivery_IsIssued != null)
            {
                filters.Add(new AdvFilter { ColumnName = "Delivery_IsIssued", ColumnNameParameter = "@Delivery_IsIssued", DataTypeTsql = SqlDbType.Bit, Expression = "=", Value = Delivery_IsIssued});
            }
            if (Delivery_IsExhausted != null)
            {
                filters.Add(new AdvFilter { ColumnName = "Delivery_IsExhausted", ColumnNameParameter = "@Delivery_IsExhausted", DataTypeTsql = SqlDbType.Bit, Expression = "=", Value = Delivery_IsExhausted });
            }


            return GetData(filters);   

        }

        /// <summary>
        /// Builds the same filters as the id-based lookup, but matches the inventory and product
        /// codes as NVarChar values.
        /// </summary>
        public ResultSet<List<Model.WareHauseOutPositionDelivery>> Get_ByWareHauseCodeAndProductCode(String Delivery_InventoryCode, String Delivery_ProductCode, bool? Delivery_IsIssued = null, bool? Delivery_IsExhausted = null)
        {

            var filters = new List<AdvFilter>();
            filters.Add(new AdvFilter { ColumnName = "Delivery_InventoryCode", ColumnNameParameter = "@Delivery_InventoryCode", DataTypeTsql = SqlDbType.NVarChar, Expression = "=", Value = Delivery_InventoryCode });
            filters.Add(new AdvFilter { ColumnName = "Delivery_ProductCode", ColumnNameParameter = "@Delivery_ProductCode", DataTypeTsql = SqlDbType.NVarChar, Expression = "=", Value = Delivery_ProductCode });

            if (Delivery_IsIssued != null)
            {
                filters.Add(new AdvFilter { ColumnName = "Delivery_IsIssued", ColumnNameParameter = "@Delivery_IsIssued", DataTypeTsql = SqlDbType.Bit, Expression = "=", Value = Delivery_IsIssued });
            }
            if (Delivery_IsExhausted != null)
            {
                filters.Add(new AdvFilter { ColumnName = "Delivery_IsExhausted", ColumnNameParameter = "@Delivery_IsExhausted", DataTypeTsql = SqlDbType.Bit, Expression = "=", Value = Delivery_IsExhausted });
            }


            return GetData(filters);

        }

        public ResultSet<List<Model.WareHauseOutPositionDelivery>> Get_ByDeliveryName(String Delivery_Name)
        {

            var filters = new List<AdvFilter>();
            // Uses a single equality filter on Delivery_Name, passing the name unchanged as an
            // NVarChar parameter.
            filters.Add(new AdvFilter {ColumnName = "Delivery_Name", ColumnNameParameter = "@Delivery_Name", DataTypeTsql = SqlDbType.NVarChar, Expression="=",  Value = Delivery_Name });


            return GetData(filters);            
            
        }
        public ResultSet<List<Model.WareHauseOutPositionDelivery>> Get_ByWareHauseDocument(int DocumentId)
        {
            List<AdvFilter> filters = new List<AdvFilter>();
            // The DocumentId argument is compared against the WareHauseId column, so callers pass
            // the warehouse document's identifier here.
            filters.Add(new AdvFilter { ColumnName = "WareHauseId", ColumnNameParameter = "@WareHauseId", DataTypeTsql = SqlDbType.Int, Expression = "=", Value = DocumentId });
            return GetData(filters);
        }
    }
}
