/*
 * Reads deliveries joined with operation data through the resource query
 * Deliverys_WithOperationDate and turns them into InventoryDeliverysWithOperation items. Each
 * lookup method builds a list of AdvFilter conditions and hands it to GetData. GetData runs
 * GetTable, maps the rows in parallel together with the extended fields from FieldsDef, and
 * returns them with the query's info. Get_ByDemandQuantityProduct builds on the on-date lookup and
 * spreads a demanded quantity over issued, not exhausted deliveries from the oldest Delivery_Date
 * onward. The connection and FieldsDef are set by the constructor and shared by every call.
 */
#region Imports

using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;
using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.Extensions.DataTableExtension;
using Connect.Adapter.SQL.Helper;
using static DordeTec.Lorvomex.Helper;
using DordeTec.Lorvomex.Common.DAL;
using DordeTec.Lorvomex.Common.Model;
using DordeTec.Lorvomex.ReservationAndDelivery.DAL.Properties;
using DordeTec.Lorvomex.ReservationAndDelivery.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using ExtendedFieldsDefinition = DordeTec.Lorvomex.Common.Model.ExtendedFieldsDefinition;

#endregion Imports
namespace DordeTec.Lorvomex.ReservationAndDelivery.DAL
{
    public class InventoryDeliverysWithOperationWithOperation
    {
        private SqlConnection connection { get; set; }
        private ContextApp ContextApp { get; set; }

        #region InitData

        /// <summary>
        /// Leaves FieldsDef null. The parameterless and SqlConnection-only constructors set an
        /// empty list, and GetData passes FieldsDef to MappExtendedFields as it stands.
        /// </summary>
        public InventoryDeliverysWithOperationWithOperation(ContextApp ContextApp) {
            this.ContextApp = ContextApp;
            connection = ContextApp.SqlConnection;
        }

        public InventoryDeliverysWithOperationWithOperation(ContextApp ContextApp, List<ExtendedFieldsDefinition> FieldsDef) {
            this.ContextApp = ContextApp;
            connection = ContextApp.SqlConnection;
            this.FieldsDef = FieldsDef;
        }

        /// <summary>
        /// Both properties are still null here, so this always creates a new SqlConnection with no
        /// connection string and an empty field list.
        /// </summary>
        public InventoryDeliverysWithOperationWithOperation() {
            connection = connection ?? new SqlConnection();
            FieldsDef = FieldsDef ?? new List<ExtendedFieldsDefinition>();
        }

        public InventoryDeliverysWithOperationWithOperation(SqlConnection connection, List<ExtendedFieldsDefinition> FieldsDef) {
            this.connection = connection;
            this.FieldsDef = FieldsDef;
        }

        public InventoryDeliverysWithOperationWithOperation(SqlConnection connection) {
            this.connection = connection;
            // FieldsDef is null at this point, so the ?? always gives an empty list.
            FieldsDef = FieldsDef ?? new List<ExtendedFieldsDefinition>();
        }

        #endregion InitData

        /// <summary>
        /// Handed to MappExtendedFields for every row in GetData. It is set only by the
        /// constructors.
        /// </summary>
        private List<ExtendedFieldsDefinition> FieldsDef { get; set; }

        /// <summary>
        /// Get DataTable
        /// <param name="Filter">Advanced Filters</param>
        /// <para>return ResultSet of DataTable</para>
        /// </summary>
        /// <returns></returns>
        public ResultSet<DataTable> GetTable(List<AdvFilter> Filter)
        {
            var qry = Resources.Deliverys_WithOperationDate;
            return new GetData(connection).GetTable(Filter, qry);
        }

        /// <summary>
        /// Get Data
        /// <param name="filters">Advanced Filters</param>
        /// <para>return List<InventoryDeliverys /></para>
        /// </summary>
        /// <returns></returns>
        public ResultSet<List<InventoryDeliverysWithOperation>> GetData(List<AdvFilter> filters)
        {
            // Every lookup method, including the demand allocation, funnels through here, so a
            // change to the mapping affects all of them.
            ResultSet<DataTable> rsTable = GetTable(filters);

            // Mapped and result
            var tmpDic = new ConcurrentDictionary<long, InventoryDeliverysWithOperation>();
            var result = new ResultSet<List<InventoryDeliverysWithOperation>>();
            // On failure no row is read. The result then holds a list built from the empty
            // dictionary, and SetInfo below copies the failure info.
            if (rsTable.Succes)
            {
                // Rows are mapped on several threads, so they finish in no fixed order. The third
                // lambda argument is the row's position in the source sequence (0, 1, 2, ...) and
                // is kept as the key.
                Parallel.ForEach(rsTable.Object.Rows.Cast<DataRow>(), (row, state, index) =>
                {
                    var item = row.Mapp<InventoryDeliverysWithOperation>(new InventoryDeliverysWithOperation());
                    // Positions are unique, so TryAdd never refuses a row. The stored value is the
                    // object returned by MappExtendedFields.
                    tmpDic.TryAdd(index, item.MappExtendedFields(FieldsDef, row));
                });
            }
            result.SetInfo(rsTable.Info);
            // ToListSorted builds the list from the position-keyed dictionary. With three rows,
            // the keys are 0, 1 and 2.
            result.Object = tmpDic.ToListSorted();
            return result;
        }

        /// <summary>
        /// Get Data
        /// <param name="WareHauseId">WareHauseId</param>
        ///  <param name="ProductId">ProductId</param>
        /// <para>return List<InventoryDeliverys /></para>
        /// </summary>
        /// <returns></returns>
        public ResultSet<List<InventoryDeliverysWithOperation>> Get_ByWareHauseIdAndProductId(int Delivery_InventoryId, int Delivery_ProductId, bool? Delivery_IsIssued = null, bool? Delivery_IsExhausted = null)
        {
            // Inventory and product ids are always compared with =. The two flag filters are
            // appended only when a value is given, so null leaves that column unrestricted.
            var ListFilter = new List<AdvFilter>
            {
                new AdvFilter{ ColumnName = "Delivery_InventoryId", ColumnNameParameter ="@Delivery_InventoryId", DataTypeTsql =SqlDbType.Int, Expression="=", Value = Delivery_InventoryId},
                new AdvFilter{ ColumnName = "Delivery_ProductId", ColumnNameParameter ="@Delivery_ProductId", DataTypeTsql =SqlDbType.Int, Expression="=", Value = Delivery_ProductId},
            };
            if (Delivery_IsIssued != null)
            {
                ListFilter.Add(new AdvFilter { ColumnName = "Delivery_IsIssued", ColumnNameParameter = "@Delivery_IsIssued", DataTypeTsql = SqlDbType.Bit, Expression = "=", Value = Delivery_IsIssued });
            }
            if (Delivery_IsExhausted != null)
            {
                ListFilter.Add(new AdvFilter { ColumnName = "Delivery_IsExhausted", ColumnNameParameter = "@Delivery_IsExhausted", DataTypeTsql = SqlDbType.Bit, Expression = "=", Value = Delivery_IsExhausted });
            }
            return GetData(ListFilter);
        }

        /// <summary>
        /// Get Data need for CTE Query(in query)
        /// <param name="WareHauseId">WareHauseId</param>
        ///  <param name="ProductId">ProductId</param>
        /// <para>return List<InventoryDeliverys /></para>
        /// </summary>
        /// <returns></returns>
        public ResultSet<List<InventoryDeliverysWithOperation>> Get_ByWareHauseIdAndProductId(int Delivery_InventoryId, List<int> Delivery_ProductId, bool? Delivery_IsIssued = null, bool? Delivery_IsExhausted = null)
        {
            // The ids are joined into a literal IN list, for example 3, 7 and 9 give "( 3,7,9 ) ".
            // An empty list gives "( NULL ) ", which matches no row.
            var In_Delivery_ProductId = "( " + String.Join(",", Delivery_ProductId.Select(x => x.ToString()).DefaultIfEmpty("NULL").ToArray()) + " ) ";

            // The product filter carries the prebuilt text as its NVarChar Value, with Expression
            // " in " and all three custom flags set to true. The inventory and flag filters match
            // the single-id overload, and the text is made only of int digits, signs and commas.
            var ListFilter = new List<AdvFilter>
            {
                new AdvFilter{ ColumnName = "Delivery_InventoryId", ColumnNameParameter ="@Delivery_InventoryId", DataTypeTsql =SqlDbType.Int, Expression="=", Value = Delivery_InventoryId},
                new AdvFilter{ ColumnName = "Delivery_ProductId", ColumnNameParameter ="@Delivery_ProductId", DataTypeTsql =SqlDbType.NVarChar, Expression=" in ", Value = In_Delivery_ProductId, hasCustomOnName=true, HasNullCustomOnValue=true, HasCustomOnValue =true},
            };
            if (Delivery_IsIssued != null)
            {
                ListFilter.Add(new AdvFilter { ColumnName = "Delivery_IsIssued", ColumnNameParameter = "@Delivery_IsIssued", DataTypeTsql = SqlDbType.Bit, Expression = "=", Value = Delivery_IsIssued });
            }
            if (Delivery_IsExhausted != null)
            {
                ListFilter.Add(new AdvFilter { ColumnName = "Delivery_IsExhausted", ColumnNameParameter = "@Delivery_IsExhausted", DataTypeTsql = SqlDbType.Bit, Expression = "=", Value = Delivery_IsExhausted });
            }
            return GetData(ListFilter);
        }

        /// <summary>
        /// Get Data
        /// <param name="WareHauseCode">Delivery_InventoryCode</param>
        ///  <param name="ProductCode">Delivery_ProductCode</param>
        /// <para>return List<InventoryDeliverys /></para>
        /// </summary>
        /// <returns></returns>
        public ResultSet<List<InventoryDeliverysWithOperation>> Get_ByWareHauseCodeAndProductCode(string Delivery_InventoryCode, string Delivery_ProductCode, bool? Delivery_IsIssued = null, bool? Delivery_IsExhausted = null)
        {
            var ListFilter = new List<AdvFilter>
            {
                new AdvFilter{ ColumnName = "Delivery_InventoryCode", ColumnNameParameter ="@Delivery_InventoryCode", DataTypeTsql =SqlDbType.NVarChar, Expression="=", Value = Delivery_InventoryCode},
                new AdvFilter{ ColumnName = "Delivery_ProductCode", ColumnNameParameter ="@Delivery_ProductCode", DataTypeTsql =SqlDbType.NVarChar, Expression="=", Value = Delivery_ProductCode},
            };
            if (Delivery_IsIssued != null)
            {
                ListFilter.Add(new AdvFilter { ColumnName = "Delivery_IsIssued", ColumnNameParameter = "@Delivery_IsIssued", DataTypeTsql = SqlDbType.Bit, Expression = "=", Value = Delivery_IsIssued });
            }
            if (Delivery_IsExhausted != null)
            {
                ListFilter.Add(new AdvFilter { ColumnName = "Delivery_IsExhausted", ColumnNameParameter = "@Delivery_IsExhausted", DataTypeTsql = SqlDbType.Bit, Expression = "=", Value = Delivery_IsExhausted });
            }
            return GetData(ListFilter);
        }

        /// <summary>
        /// Get Data
        /// <param name="WareHauseCode">Delivery_InventoryCode</param>
        ///  <param name="ProductCode">Delivery_ProductCode</param>
        /// <para>return List<InventoryDeliverys /></para>
        /// </summary>
        /// <returns></returns>
        public ResultSet<List<InventoryDeliverysWithOperation>> Get_ByWareHauseCodeAndProductCode(string Delivery_InventoryCode, List<string> Delivery_ProductCode, bool? Delivery_IsIssued = null, bool? Delivery_IsExhausted = null)
        {
            // Each code is put in single quotes with every embedded quote doubled, so AB'1 becomes
            // 'AB''1' and codes X and Y give "( 'X','Y' ) ". An empty list gives "( '' ) " instead
            // of empty parentheses. A null code in the list throws NullReferenceException at
            // x.ToString().
            var ListFilter = new List<AdvFilter>
            {
                new AdvFilter{ ColumnName = "Delivery_InventoryCode", ColumnNameParameter ="@Delivery_InventoryCode", DataTypeTsql =SqlDbType.NVarChar, Expression="=", Value = Delivery_InventoryCode},
                new AdvFilter{ ColumnName = "Delivery_ProductCode", ColumnNameParameter ="@Delivery_ProductCode", DataTypeTsql =SqlDbType.NVarChar, Expression=" in ",
                    Value ="( " + String.Join(",", Delivery_ProductCode.Select(x => "\'" + x.ToString().Replace("\'", "\'\'") + "\'").DefaultIfEmpty("\'\'").ToArray()) + " ) ",
                    hasCustomOnName=true, HasNullCustomOnValue=true, HasCustomOnValue =true},
            };
            if (Delivery_IsIssued != null)
            {
                ListFilter.Add(new AdvFilter { ColumnName = "Delivery_IsIssued", ColumnNameParameter = "@Delivery_IsIssued", DataTypeTsql = SqlDbType.Bit, Expression = "=", Value = Delivery_IsIssued });
            }
            if (Delivery_IsExhausted != null)
            {
                ListFilter.Add(new AdvFilter { ColumnName = "Delivery_IsExhausted", ColumnNameParameter = "@Delivery_IsExhausted", DataTypeTsql = SqlDbType.Bit, Expression = "=", Value = Delivery_IsExhausted });
            }
            return GetData(ListFilter);
        }

        /// <summary>
        /// Get Data
        /// <param name="Name">Delivery_Name</param>
        /// <para>return List<InventoryDeliverys /></para>
        /// </summary>
        /// <returns></returns>
        public ResultSet<List<InventoryDeliverysWithOperation>> Get_ByDeliveryName(string Delivery_Name)
        {
            // Only Delivery_Name is filtered, with no issued or exhausted condition, so every
            // matching delivery comes back whatever its state.
            var ListFilter = new List<AdvFilter>
            {
                new AdvFilter{ ColumnName = "Delivery_Name", ColumnNameParameter ="@Delivery_Name", DataTypeTsql =SqlDbType.NVarChar, Expression="=", Value = Delivery_Name},
            };
            return GetData(ListFilter);
        }

        /// <summary>
        /// Returns -1 when there is no stock or no demand, the full demand when stock covers it,
        /// and otherwise the part stock can't cover. Demand 3 with stock 5 gives 3, demand 10 with
        /// stock 4 gives 10-4=6, and demand 5 with stock 0 gives -1.
        /// </summary>
        internal decimal CalcReserv(decimal Demand, decimal Stock)
        {
            if (Stock <= 0 || Demand == 0)
            {
                return -1;
            }
            else if (Demand - Stock <= 0)
            {
                return Demand;
            }
            else
            {
                return Demand - Stock;
            }
        }
        /// <summary>
        /// Returns the smaller of Demand and Stock. Demand 6 with stock 8 gives 6 from the first
        /// branch, and demand 10 with stock 4 gives 4 from the second. A negative demand with
        /// non-negative stock is returned as it stands.
        /// </summary>
        internal decimal CalcReservLeft(decimal Demand, decimal Stock)
        {
            if (Demand - Stock <= 0)
            {
                return Demand;
            }
            else
            {
                if (Demand - Stock > 0)
                {
                    return Stock;
                }
                else
                {
                    return Demand - Stock;
                }
            }
        }

        /// <summary>
        /// Get Data
        /// <param name="ProductId">Delivery_ProductId</param>
        /// <param name="WareHauseId">Delivery_InventoryId</param>
        /// <param name="OnDate">Delivery_Date</param>
        /// <para>return List<InventoryDeliverys /></para>
        /// </summary>
        /// <returns></returns>
        public ResultSet<List<InventoryDeliverysWithOperation>> Get_ByProductIdWarehauseIdOnDate(int ProductId, int WareHauseId, DateTime OnDate, bool IsExhausted = false)
        {
            // Product and warehouse filters set no Expression and rely on AdvFilter's default
            // comparison. Delivery_Date <= OnDate keeps deliveries up to and including the date,
            // and Delivery_IsIssued must always be true. With the default IsExhausted of false,
            // only deliveries not yet exhausted are returned.
            var ListFilter = new List<AdvFilter>
            {
                new AdvFilter{ ColumnName = "Delivery_ProductId", ColumnNameParameter ="@Delivery_ProductId", DataTypeTsql =SqlDbType.Int, Value = ProductId},
                new AdvFilter{ ColumnName = "Delivery_InventoryId", ColumnNameParameter ="@Delivery_InventoryId", DataTypeTsql =SqlDbType.Int,  Value = WareHauseId},
                new AdvFilter{ ColumnName = "Delivery_Date", ColumnNameParameter ="@Delivery_Date", DataTypeTsql =SqlDbType.DateTime, Expression="<=", Value = OnDate},
                new AdvFilter{ ColumnName = "Delivery_IsExhausted", ColumnNameParameter ="@Delivery_IsExhausted", DataTypeTsql =SqlDbType.Bit,Expression="=", Value = IsExhausted},
                new AdvFilter{ ColumnName = "Delivery_IsIssued", ColumnNameParameter ="@Delivery_IsIssued", DataTypeTsql =SqlDbType.Bit,Expression="=", Value =true},
            };
            return GetData(ListFilter);
        }
        /// <summary>
        /// Get Data
        /// <param name="ProductId">Delivery_ProductId</param>
        /// <param name="WareHauseId">Delivery_InventoryId</param>
        /// <param name="OnDate">DocumentDateFromOperation</param>
        /// <param name="MinimalQuantity">SalesQuantityFromOperation</param>
        /// <para>return List<InventoryDeliverys /></para>
        /// </summary>
        /// <returns></returns>
        public ResultSet<List<InventoryDeliverysWithOperation>> Get_ByProductIdWarehauseIdOnDate(int ProductId, int WareHauseId, DateTime OnDate, double MinimalQuantity, bool IsExhausted = false)
        {
            // Works like the overload above, except the date test is on DocumentDateFromOperation
            // and rows need SalesQuantityFromOperation of at least MinimalQuantity. The double is
            // sent as SqlDbType.Decimal.
            var ListFilter = new List<AdvFilter>
            {
                new AdvFilter{ ColumnName = "Delivery_ProductId", ColumnNameParameter ="@Delivery_ProductId", DataTypeTsql =SqlDbType.Int, Value = ProductId},
                new AdvFilter{ ColumnName = "Delivery_InventoryId", ColumnNameParameter ="@Delivery_InventoryId", DataTypeTsql =SqlDbType.Int,  Value = WareHauseId},
                new AdvFilter{ ColumnName = "DocumentDateFromOperation", ColumnNameParameter ="@DocumentDateFromOperation", DataTypeTsql =SqlDbType.DateTime, Expression="<=", Value = OnDate},
                new AdvFilter{ ColumnName = "SalesQuantityFromOperation", ColumnNameParameter ="@SalesQuantityFromOperation", DataTypeTsql =SqlDbType.Decimal, Expression=">=", Value = MinimalQuantity},
                new AdvFilter{ ColumnName = "Delivery_IsExhausted", ColumnNameParameter ="@Delivery_IsExhausted", DataTypeTsql =SqlDbType.Bit,Expression="=", Value = IsExhausted},
                new AdvFilter{ ColumnName = "Delivery_IsIssued", ColumnNameParameter ="@Delivery_IsIssued", DataTypeTsql =SqlDbType.Bit,Expression="=", Value =true},
            };
            return GetData(ListFilter);
        }

        /// <summary>
        /// Spreads QuantityDemand over deliveries available on OnDate, taking from the oldest first
        /// until the demand is met. When demand exceeds all available stock, every delivery is
        /// taken in full. The shortfall shows only as the takes summing to less than
        /// QuantityDemand.
        /// </summary>
        public ResultSet<ProductDeliverysOnDemandQuantity> Get_ByDemandQuantityProduct(int WareHauseId, int ProductId, decimal QuantityDemand, DateTime OnDate)
        {
            var DemandQuantity = new ProductDeliverysOnDemandQuantity
            {
                ProductId = ProductId,
                WareHauseId = WareHauseId,
                QuantityDemand = QuantityDemand,
                OnDateState = OnDate
            };
            // A failed query leaves an empty list, so no deliveries are added; its info is passed
            // on below.
            var Deliverys = Get_ByProductIdWarehauseIdOnDate(ProductId, WareHauseId, OnDate);
            //conditions for stoping running foreach
            bool hasZero = false;

            // use for calc
            decimal QuantityDemandTmp = QuantityDemand;
            // DemandLeft starts as the full demand and carries the amount still wanted into
            // CalcReservLeft on each step.
            decimal DemandLeft = QuantityDemand;

            // Only positive availability counts. OrderBy keeps deliveries with the same
            // Delivery_Date in the order GetData returned them.
            foreach (var item in Deliverys.Object
                .Where(v=>v.Delivery_AvailableQuantity> 0)
                .OrderBy(v=>v.Delivery_Date))
            {
                // The codes are set on every pass, even after the demand is met, so they come from
                // the last eligible delivery in date order. With no eligible delivery they are
                // never set.
                DemandQuantity.WareHauseCode = item.Delivery_InventoryCode;
                DemandQuantity.ProductCode = item.Delivery_ProductCode;
                // Once hasZero is true, later deliveries are visited only for the codes above and
                // get no entry.
                if (!hasZero)
                {
                    // CalcReservLeft never returns less than zero for positive stock, so the else
                    // branch below runs only with a negative DemandLeft passed in.
                    DemandLeft = CalcReservLeft(DemandLeft, item.Delivery_AvailableQuantity);
                    InventoryDeliverysDemand InvDelivDemand = item.ToInventoryDeliverysDemand();
                    // Zero demand also lands here. CalcReservLeft(0, stock) is 0, so the first
                    // delivery is added with Take 0 and nothing after it.
                    if (DemandLeft >= 0)
                    {
                        decimal take = DemandLeft;
                        // Worked example, demand 10 with stocks 4 then 8: first take 4, DemandLeft
                        // becomes 10-4=6 and the remaining demand 6; second take min(6,8)=6,
                        // DemandLeft becomes 6-6=0 and the loop stops adding.
                        DemandLeft = QuantityDemandTmp - DemandLeft;
                        // After each take, DemandLeft and QuantityDemandTmp both hold the same
                        // remaining amount.
                        QuantityDemandTmp -= take;
                        // This stops only when demand is fully covered. If stock runs out first,
                        // hasZero stays false and the loop ends with the deliveries.
                        if (DemandLeft == 0)
                        {
                            hasZero = true;
                        }
                        InvDelivDemand.Take = take;
                        DemandQuantity.Deliverys.Add(InvDelivDemand);
                    }
                    else
                    {
                        // This branch is reached only with a negative demand. Demand -2 against
                        // stock 5 gives DemandLeft -2 and Take 5+(-2)=3, after which nothing more
                        // is added.
                        InvDelivDemand.Take = item.Delivery_AvailableQuantity + DemandLeft;
                        DemandQuantity.Deliverys.Add(InvDelivDemand);
                        hasZero = true;
                    }
                }
            }
            // Succes and Info come from the delivery query.
            var result = new ResultSet<ProductDeliverysOnDemandQuantity>
            {
                Object = DemandQuantity
            };
            result.SetInfo(Deliverys.Info);

            return result;
        }
    }
}
