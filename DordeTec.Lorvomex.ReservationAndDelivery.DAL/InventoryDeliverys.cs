/*
 * Reads delivery rows through a SQL query kept in the project resources, maps them to models, and
 * works out how a demanded quantity is taken from dated deliveries. Every lookup method builds a
 * list of AdvFilter conditions and passes it to GetData, which runs the query through GetTable and
 * maps each row, extended fields included, into a Model.InventoryDeliverys.
 * Get_ByDemandQuantityProduct builds on one of these lookups and allocates the demand over the
 * deliveries it returns, oldest first. The connection and the field definitions come from the
 * chosen constructor and are shared by every query run on the instance.
 */
using Connect.Adapter.SQL;
using Connect.Adapter.SQL.Helper;
using DordeTec.Lorvomex.Common.DAL;
using DordeTec.Lorvomex.ReservationAndDelivery.DAL.Properties;
using DordeTec.Lorvomex.ReservationAndDelivery.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.Extensions;
using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;

namespace DordeTec.Lorvomex.ReservationAndDelivery.DAL
{
    public class InventoryDeliverys
    {
        /// <summary>
        /// Handed to a new GetData helper for each query; set either directly or from
        /// ContextApp.SqlConnection.
        /// </summary>
        SqlConnection connection { get; set; }
        /// <summary>
        /// Only the two ContextApp constructors set it, and nothing reads it after construction.
        /// </summary>
        Helper.ContextApp ContextApp { get; set; }
        /// <summary>
        /// Leaves FieldsDef unset, so GetData passes null definitions to MappExtendedFields.
        /// </summary>
        public InventoryDeliverys(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            this.connection = ContextApp.SqlConnection;
        }

        public InventoryDeliverys(Helper.ContextApp ContextApp , List<Common.Model.ExtendedFieldsDefinition> FieldsDef)
        {
            this.ContextApp = ContextApp;
            this.connection = ContextApp.SqlConnection;
            this.FieldsDef = FieldsDef;
        }
       public InventoryDeliverys() 
        {
            // Both properties are still null here, so the ?? always picks the right side: a
            // SqlConnection with no connection string and an empty definition list.
            connection = connection ?? new SqlConnection();
            FieldsDef = FieldsDef ?? new List<DordeTec.Lorvomex.Common.Model.ExtendedFieldsDefinition>();
        }
        public InventoryDeliverys(SqlConnection connection, List<Common.Model.ExtendedFieldsDefinition> FieldsDef)
        {
            this.connection = connection;
            this.FieldsDef = FieldsDef;
        }

        public InventoryDeliverys(SqlConnection connection)
        {
            this.connection = connection;
            // FieldsDef is always null at this point, so it always becomes an empty list.
            FieldsDef = FieldsDef ?? new List<DordeTec.Lorvomex.Common.Model.ExtendedFieldsDefinition>();
        }
        /// <summary>
        /// Definitions of extra columns that MappExtendedFields reads from each row after the
        /// regular mapping.
        /// </summary>
        List<Common.Model.ExtendedFieldsDefinition> FieldsDef { get; set; }
        public ResultSet<DataTable> GetTable(List<AdvFilter> Filter)
        {
            string query = Resources.Deliverys;
            return new GetData(connection).GetTable(Filter, query, false);
        }
        /// <summary>
        /// Returns one model per row of GetTable's result; when the query fails no row is mapped,
        /// yet its info is still copied into the result.
        /// </summary>
        public ResultSet<List<Model.InventoryDeliverys>> GetData(List<AdvFilter> filters)
        {
            var resultDt = GetTable(filters);
            // Keyed by the row index that Parallel.ForEach supplies, since rows are mapped
            // concurrently and finish in any order; indexes are unique, so TryAdd never meets a
            // duplicate.
            ConcurrentDictionary<long, Model.InventoryDeliverys> tmpDic = new ConcurrentDictionary<long, Model.InventoryDeliverys>();
            ResultSet<List<Model.InventoryDeliverys>> resultObj = new ResultSet<List<Model.InventoryDeliverys>>();

            if (resultDt.Succes)
            {
                Parallel.ForEach(resultDt.Object.Rows.Cast<DataRow>(), (row, state, index) =>
                {
                    var item = row.Mapp<Model.InventoryDeliverys>(new Model.InventoryDeliverys());
                    tmpDic.TryAdd(index, item.MappExtendedFields<Model.InventoryDeliverys>(FieldsDef, row));
                });
            }

            resultObj.SetInfo(resultDt.Info);
            // Parallel.ForEach has returned by now, so every mapped row is in the dictionary
            // before it becomes a list.
            resultObj.Object = tmpDic.ToListSorted();

            return resultObj;
        }
        /// <summary>
        /// Each nullable flag adds a Bit equality filter only when it has a value, so null leaves
        /// that column unrestricted. Example: (5, 12, true, null) gives three filters: inventory id
        /// 5, product id 12 and issued = true.
        /// </summary>
        public ResultSet<List<Model.InventoryDeliverys>> Get_ByWareHauseIdAndProductId(int Delivery_InventoryId, int Delivery_ProductId, bool? Delivery_IsIssued = null , bool? Delivery_IsExhausted = null)
        {
            // The instance is only read inside nameof, so each column name and its parameter name
            // equal the property name, e.g. Delivery_InventoryId and @Delivery_InventoryId.
            Model.InventoryDeliverys InventoryDeliverys = new Model.InventoryDeliverys();
            List<AdvFilter> filters = new List<AdvFilter>();
            filters.Add(new AdvFilter() { ColumnName = nameof(InventoryDeliverys.Delivery_InventoryId), ColumnNameParameter = "@" + nameof(InventoryDeliverys.Delivery_InventoryId), DataTypeTsql = SqlDbType.Int, Expression = "=", Value = Delivery_InventoryId });
            filters.Add(new AdvFilter() { ColumnName = nameof(InventoryDeliverys.Delivery_ProductId), ColumnNameParameter = "@" + nameof(InventoryDeliverys.Delivery_ProductId), DataTypeTsql = SqlDbType.Int, Expression = "=", Value = Delivery_ProductId });
            if (Delivery_IsIssued.HasValue)
                filters.Add(new AdvFilter { ColumnName = nameof(InventoryDeliverys.Delivery_IsIssued), ColumnNameParameter = "@" + nameof(InventoryDeliverys.Delivery_IsIssued), DataTypeTsql = SqlDbType.Bit, Expression = "=", Value = Delivery_IsIssued });
            if (Delivery_IsExhausted.HasValue)
                filters.Add(new AdvFilter { ColumnName = nameof(InventoryDeliverys.Delivery_IsExhausted), ColumnNameParameter = "@" + nameof(InventoryDeliverys.Delivery_IsExhausted), DataTypeTsql = SqlDbType.Bit, Expression = "=", Value = Delivery_IsExhausted });
            return GetData(filters);
        }
        /// <summary>
        /// Example: ids [3, 7] give the filter value "( 3,7 ) ". A null list throws as soon as
        /// Select is called.
        /// </summary>
        public ResultSet<List<Model.InventoryDeliverys>> Get_ByWareHauseIdAndProductId(int Delivery_InventoryId, List<int> Delivery_ProductId, bool? Delivery_IsIssued = null, bool? Delivery_IsExhausted = null)
        {
            Model.InventoryDeliverys InventoryDeliverys = new Model.InventoryDeliverys();
            List<AdvFilter> filters = new List<AdvFilter>();
            filters.Add(new AdvFilter() { ColumnName = nameof(InventoryDeliverys.Delivery_InventoryId), ColumnNameParameter = "@" + nameof(InventoryDeliverys.Delivery_InventoryId), DataTypeTsql = SqlDbType.Int, Expression = "=", Value = Delivery_InventoryId });
            // The ids are written straight into the SQL text as an IN list instead of a parameter;
            // ints cannot carry quotes. An empty list yields "( NULL )", which matches no row.
            filters.Add(new AdvFilter(){ColumnName = nameof(InventoryDeliverys.Delivery_ProductId),ColumnNameParameter = "@"+nameof(InventoryDeliverys.Delivery_ProductId),DataTypeTsql= SqlDbType.NVarChar,Expression = " in ", hasCustomOnName = true,HasNullCustomOnValue=true,HasCustomOnValue=true,Value = "( "+ string.Join(",", Delivery_ProductId.Select(x => x.ToString()).DefaultIfEmpty("NULL").ToArray()) + " ) " });
            if (Delivery_IsIssued.HasValue)
                filters.Add(new AdvFilter { ColumnName = nameof(InventoryDeliverys.Delivery_IsIssued), ColumnNameParameter = "@" + nameof(InventoryDeliverys.Delivery_IsIssued), DataTypeTsql = SqlDbType.Bit, Expression = "=", Value = Delivery_IsIssued });
            if (Delivery_IsExhausted.HasValue)
                filters.Add(new AdvFilter { ColumnName = nameof(InventoryDeliverys.Delivery_IsExhausted), ColumnNameParameter = "@" + nameof(InventoryDeliverys.Delivery_IsExhausted), DataTypeTsql = SqlDbType.Bit, Expression = "=", Value = Delivery_IsExhausted });
            return GetData(filters);
        }
        /// <summary>
        /// Inventory and product codes are matched exactly as NVarChar parameters; the optional
        /// flags work as in the id overloads.
        /// </summary>
        public ResultSet<List<Model.InventoryDeliverys>> Get_ByWareHauseCodeAndProductCode(string Delivery_InventoryCode, string Delivery_ProductCode, bool? Delivery_IsIssued = null, bool? Delivery_IsExhausted = null)
        {
            Model.InventoryDeliverys InventoryDeliverys = new Model.InventoryDeliverys();
            List<AdvFilter> filters = new List<AdvFilter>();
            filters.Add(new AdvFilter() { ColumnName = nameof(InventoryDeliverys.Delivery_InventoryCode), ColumnNameParameter = "@" + nameof(InventoryDeliverys.Delivery_InventoryCode), DataTypeTsql = SqlDbType.NVarChar, Expression = "=", Value = Delivery_InventoryCode });
            filters.Add(new AdvFilter() { ColumnName = nameof(InventoryDeliverys.Delivery_ProductCode), ColumnNameParameter = "@" + nameof(InventoryDeliverys.Delivery_ProductCode), DataTypeTsql = SqlDbType.NVarChar, Expression = "=", Value = Delivery_ProductCode });
            if (Delivery_IsIssued.HasValue)
                filters.Add(new AdvFilter { ColumnName = nameof(InventoryDeliverys.Delivery_IsIssued), ColumnNameParameter = "@" + nameof(InventoryDeliverys.Delivery_IsIssued), DataTypeTsql = SqlDbType.Bit, Expression = "=", Value = Delivery_IsIssued });
            if (Delivery_IsExhausted.HasValue)
                filters.Add(new AdvFilter { ColumnName = nameof(InventoryDeliverys.Delivery_IsExhausted), ColumnNameParameter = "@" + nameof(InventoryDeliverys.Delivery_IsExhausted), DataTypeTsql = SqlDbType.Bit, Expression = "=", Value = Delivery_IsExhausted });
            return GetData(filters);
        }
        /// <summary>
        /// Example: ["A1", "O'B"] gives "( 'A1','O''B' ) ". A null list throws in Select, and a
        /// null element throws when ToString is called on it.
        /// </summary>
        public ResultSet<List<Model.InventoryDeliverys>> Get_ByWareHauseCodeAndProductCode(string Delivery_InventoryCode, List<string> Delivery_ProductCode, bool? Delivery_IsIssued = null, bool? Delivery_IsExhausted = null)
        {
            Model.InventoryDeliverys InventoryDeliverys = new Model.InventoryDeliverys();
            List<AdvFilter> filters = new List<AdvFilter>();
            filters.Add(new AdvFilter() { ColumnName = nameof(InventoryDeliverys.Delivery_InventoryCode), ColumnNameParameter = "@" + nameof(InventoryDeliverys.Delivery_InventoryCode), DataTypeTsql = SqlDbType.NVarChar, Expression = "=", Value = Delivery_InventoryCode });
            // Codes are put into the IN list as literals, with embedded single quotes doubled so
            // each stays one T-SQL string. An empty list yields "( NULL )", which matches no row.
            filters.Add(new AdvFilter() { ColumnName = nameof(InventoryDeliverys.Delivery_ProductCode), ColumnNameParameter = "@" + nameof(InventoryDeliverys.Delivery_ProductCode), DataTypeTsql = SqlDbType.NVarChar, Expression = " in ", hasCustomOnName = true, HasNullCustomOnValue = true, HasCustomOnValue = true, Value = "( " + string.Join(",", Delivery_ProductCode.Select(x => "'" + x.ToString().Replace("'", "''") + "'").DefaultIfEmpty("NULL").ToArray()) + " ) " });
            if (Delivery_IsIssued.HasValue)
                filters.Add(new AdvFilter { ColumnName = nameof(InventoryDeliverys.Delivery_IsIssued), ColumnNameParameter = "@" + nameof(InventoryDeliverys.Delivery_IsIssued), DataTypeTsql = SqlDbType.Bit, Expression = "=", Value = Delivery_IsIssued });
            if (Delivery_IsExhausted.HasValue)
                filters.Add(new AdvFilter { ColumnName = nameof(InventoryDeliverys.Delivery_IsExhausted), ColumnNameParameter = "@" + nameof(InventoryDeliverys.Delivery_IsExhausted), DataTypeTsql = SqlDbType.Bit, Expression = "=", Value = Delivery_IsExhausted });
            return GetData(filters);
        }
        public ResultSet<List<Model.InventoryDeliverys>> Get_ByDeliveryName(string Delivery_Name)
        {
            Model.InventoryDeliverys InventoryDeliverys = new Model.InventoryDeliverys();
            List<AdvFilter> filters = new List<AdvFilter>();
            filters.Add(new AdvFilter() { ColumnName = nameof(InventoryDeliverys.Delivery_Name), ColumnNameParameter = "@" + nameof(InventoryDeliverys.Delivery_Name), DataTypeTsql = SqlDbType.NVarChar, Expression = "=", Value = Delivery_Name });
            return GetData(filters);
        }

        /// <summary>
        /// Returns -1 when stock is zero or less or demand is zero, the whole demand when stock
        /// covers it, else the part stock cannot cover. Examples: (10, 4) gives 6, (3, 5) gives 3,
        /// (5, 0) gives -1.
        /// </summary>
        internal decimal CalcReserv(decimal Demand, decimal Stock)
        {
            if (Stock <= 0 || Demand == 0)
                return -1;
            else if ((Demand - Stock) <= 0)
                return Demand;
            else
                return Demand - Stock;
        }
        /// <summary>
        /// Returns the smaller of Demand and Stock: (10, 4) gives 4, (3, 5) gives 3.
        /// </summary>
        internal decimal CalcReservLeft(decimal Demand, decimal Stock)
        {
            if ((Demand - Stock) <= 0)
                return Demand;
            else
            {
                if ((Demand - Stock) > 0)
                    return Stock;
                else
                    return Demand - Stock;
            }
        }
        /// <summary>
        /// The product and warehouse filters set no Expression, so their comparison is whatever
        /// AdvFilter uses by default.
        /// </summary>
        public ResultSet<List<Model.InventoryDeliverys>> Get_ByProductIdWarehAuseIdOnDate(int ProductId, int WareHauseId, DateTime OnDate, bool IsExhausted = false)
        {
            List<AdvFilter> filters = new List<AdvFilter>();
            filters.Add(new AdvFilter() { ColumnName = nameof(Model.InventoryDeliverys.Delivery_ProductId), ColumnNameParameter = "@" + nameof(Model.InventoryDeliverys.Delivery_ProductId), DataTypeTsql = SqlDbType.Int, Value = ProductId });
            filters.Add(new AdvFilter() { ColumnName = nameof(Model.InventoryDeliverys.Delivery_InventoryId), ColumnNameParameter = "@" + nameof(Model.InventoryDeliverys.Delivery_InventoryId), DataTypeTsql = SqlDbType.Int, Value = WareHauseId });
            // Inclusive bound: a delivery dated exactly at OnDate, time included, is still
            // returned.
            filters.Add(new AdvFilter() { ColumnName = nameof(Model.InventoryDeliverys.Delivery_Date), ColumnNameParameter = "@" + nameof(Model.InventoryDeliverys.Delivery_Date), DataTypeTsql = SqlDbType.DateTime,Expression="<=", Value = OnDate });
            filters.Add(new AdvFilter() { ColumnName = nameof(Model.InventoryDeliverys.Delivery_IsExhausted), ColumnNameParameter = "@" + nameof(Model.InventoryDeliverys.Delivery_IsExhausted), DataTypeTsql = SqlDbType.Bit, Expression = "=", Value = IsExhausted });
            // Issued is always required here, unlike the lookup methods where it is optional.
            filters.Add(new AdvFilter() { ColumnName = nameof(Model.InventoryDeliverys.Delivery_IsIssued), ColumnNameParameter = "@" + nameof(Model.InventoryDeliverys.Delivery_IsIssued), DataTypeTsql = SqlDbType.Bit, Expression = "=", Value = true });
            return GetData(filters);
        }

        /// <summary>
        /// Returns one demand entry per delivery used, each with the quantity taken. Example:
        /// demand 10 over available 4, 3 and 8 gives takes 4, 3 and 3. If all deliveries together
        /// hold less, each is taken in full and the takes sum to less than QuantityDemand.
        /// </summary>
        public ResultSet<ProductDeliverysOnDemandQuantity> Get_ByDemandQuantityProduct(int WareHauseId, int ProductId, decimal QuantityDemand, DateTime OnDate)
        {
            ProductDeliverysOnDemandQuantity _outPuted = new ProductDeliverysOnDemandQuantity();

            _outPuted.ProductId = ProductId;
            _outPuted.WareHauseId = WareHauseId;
            _outPuted.QuantityDemand = QuantityDemand;
            _outPuted.OnDateState = OnDate;

            var brutDeliverys = Get_ByProductIdWarehAuseIdOnDate(ProductId, WareHauseId, OnDate);
            bool takeAll = false;
            // After each take QTouput and QDemandLeft both hold the quantity still to cover; qTake
            // is the amount taken from the current delivery.
            decimal QTouput = QuantityDemand, QDemandLeft = QuantityDemand, qTake = 0;

            // Empty deliveries are skipped and older ones are used first; the loop goes on after
            // the demand is covered, but takeAll stops new entries.
            foreach (Model.InventoryDeliverys delivery in brutDeliverys.Object.Where(v => v.Delivery_AvailableQuantity > 0).OrderBy(v=>v.Delivery_Date))
            {
                // Set on every pass, even after the demand is covered, so the codes come from the
                // last delivery in date order; with no delivery they are never set here.
                _outPuted.WareHauseCode = delivery.Delivery_InventoryCode;
                _outPuted.ProductCode = delivery.Delivery_ProductCode;
                if (!takeAll)
                {
                    // The amount for this delivery is the smaller of what is still needed and what
                    // it holds: demand 10 with 4 available gives 4.
                    QDemandLeft = CalcReservLeft(QDemandLeft, delivery.Delivery_AvailableQuantity);
                    var newDeliver = delivery.ToInventoryDeliverysDemand();

                    // Available quantities are positive here, so the result is negative only for a
                    // negative QuantityDemand; every other case takes this branch.
                    if (QDemandLeft >= 0)
                    {
                        qTake = QDemandLeft;
                        // Remaining demand after this take, 10 - 4 = 6 in the example; the next
                        // line brings QTouput to the same 6.
                        QDemandLeft = QTouput - QDemandLeft;
                        QTouput -= qTake;
                        // Zero means the demand is covered; with QuantityDemand 0 this happens on
                        // the first delivery, which is still added with Take 0.
                        if (QDemandLeft == 0)
                        {
                            takeAll = true;
                        }
                        newDeliver.Take = qTake;
                        _outPuted.Deliverys.Add(newDeliver);
                    }
                    else
                    {
                        // Adds the negative remainder to the available quantity, e.g. -5 with 4
                        // available gives Take -1, and stops further allocation.
                        newDeliver.Take = delivery.Delivery_AvailableQuantity + QDemandLeft;
                        _outPuted.Deliverys.Add(newDeliver);
                        takeAll = true;
                    }
                }
            }


            // The result carries the info of the underlying query, so a failed query is reported.
            ResultSet<ProductDeliverysOnDemandQuantity> result = new ResultSet<ProductDeliverysOnDemandQuantity> { Object = _outPuted };
            result.SetInfo(brutDeliverys.Info);
            return result;
        }
    }
}
