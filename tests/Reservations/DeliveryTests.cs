/*
 * Checks the delivery readers: the plain class and the one with operations, their filters by ids,
 * codes, names and date, the oldest-first split of a demanded quantity, the issue lines that drew
 * from deliveries, and extended fields from delivery dimensions. Each test gets a new database and
 * inserts only the rows it needs, mostly through Deliveries(). That method writes the same nine
 * deliveries into both delivery views, so both classes are asserted with the same expected ids.
 * Results are compared as sorted id arrays, so query order is asserted only for the split.
 */
using Backend.Tests.Fixture;
using Connect.Adapter.SQL.Helper;
using DordeTec.Lorvomex.Common.DAL;
using DordeTec.Lorvomex.ReservationAndDelivery.DAL;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Xunit;
using Model = DordeTec.Lorvomex.ReservationAndDelivery.Model;

namespace Backend.Tests.Reservations
{
    /// <summary>
    /// Deliveries (stock lots), the same with their operations, the first-in first-out split of a
    /// demand and the deliveries an issue line drew from, on rows each test inserts.
    /// </summary>
    [Collection("SqlServer")]
    public class DeliveryTests
    {
        static readonly DateTime OnDate = new DateTime(2024, 1, 31);
        readonly SqlServerFixture fixture;
        readonly string cs;

        public DeliveryTests(SqlServerFixture fixture)
        {
            this.fixture = fixture;
            cs = fixture.NewDatabase();
        }

        /// <summary>
        /// Each use creates a new connection object, so readers never share one.
        /// </summary>
        SqlConnection Connection => new SqlConnection(cs);

        /// <summary>
        /// Into both delivery objects (each delivery with one operation dated a day after it, of
        /// quantity = its id): product 10 in warehouse 1 has 2 (Jan 5, 3 available), 1 (Jan 10, 4),
        /// 3 (Jan 20, 5), 4 (Feb 1, after the date, 6), 5 (exhausted), 6 (not issued), 9 (nothing
        /// available); 7 is product 11 (P11), 8 is warehouse 2 (MAG2).
        /// </summary>
        void Deliveries()
        {
            // Each tuple holds an id, a delivery date, an available quantity and extra column
            // values. The extras are passed along with the base row, and deliveries 5 to 8 use
            // them to differ from the others.
            foreach (var (id, day, available, extra) in new (int, DateTime, decimal, (string, object)[])[]
            {
                (1, new DateTime(2024, 1, 10), 4m, new (string, object)[0]),
                (2, new DateTime(2024, 1, 5), 3m, new (string, object)[0]),
                (3, new DateTime(2024, 1, 20), 5m, new (string, object)[0]),
                (4, new DateTime(2024, 2, 1), 6m, new (string, object)[0]),
                (5, new DateTime(2024, 1, 1), 2m, new (string, object)[] { ("Delivery_IsExhausted", true) }),
                (6, new DateTime(2024, 1, 2), 2m, new (string, object)[] { ("Delivery_IsIssued", false) }),
                (7, new DateTime(2024, 1, 3), 9m, new (string, object)[] { ("Delivery_ProductId", 11), ("Delivery_ProductCode", "P11") }),
                (8, new DateTime(2024, 1, 3), 9m, new (string, object)[] { ("Delivery_InventoryId", 2), ("Delivery_InventoryCode", "MAG2") }),
                (9, new DateTime(2024, 1, 4), 0m, new (string, object)[0]),
            })
            {
                Rows.Insert(fixture, cs, "View_Deliverys", Rows.Delivery(id, day, available), extra);
                Rows.Insert(fixture, cs, "View_Deliverys_WithOperationDate", Rows.WithOperation(Rows.Delivery(id, day, available), day.AddDays(1), id), extra);
            }
        }

        /// <summary>
        /// Fails the test on an unsuccessful result, then sorts the ids so the view's row order
        /// doesn't matter.
        /// </summary>
        static int[] Ids<T>(ResultSet<List<T>> result) where T : Model.InventoryDeliverys
        {
            Assert.True(result.Succes, result.Message);
            return result.Object.Select(d => d.Delivery_Id).OrderBy(i => i).ToArray();
        }

        [Fact]
        public void DeliveriesOfAProductInAWarehouse()
        {
            Deliveries();
            var dal = new InventoryDeliverys(Connection);

            var byIds = dal.Get_ByWareHauseIdAndProductId(1, 10);
            // With no flags, the exhausted 5, the not-issued 6, the later-dated 4 and the empty 9
            // are all returned. Only 7 (another product) and 8 (another warehouse) drop out.
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 9 }, Ids(byIds));
            var d1 = byIds.Object.Single(d => d.Delivery_Id == 1);
            Assert.Equal(new DateTime(2024, 1, 10), d1.Delivery_Date);
            Assert.Equal(4m, d1.Delivery_AvailableQuantity);
            Assert.Equal(5m, d1.Delivery_StockQuantity);
            Assert.Equal(2m, d1.Delivery_Price);
            Assert.Equal("MAG", d1.Delivery_InventoryCode);
            Assert.Equal("P10", d1.Delivery_ProductCode);
            Assert.NotEqual(Guid.Empty, d1.Delivery_guid);
            Assert.True(d1.Delivery_IsIssued);
            Assert.Null(d1.ElementId);
            // Each flag narrows the list to the one delivery that differs in it: not issued gives
            // 6, and exhausted gives 5.
            Assert.Equal(new[] { 6 }, Ids(dal.Get_ByWareHauseIdAndProductId(1, 10, Delivery_IsIssued: false)));
            Assert.Equal(new[] { 5 }, Ids(dal.Get_ByWareHauseIdAndProductId(1, 10, Delivery_IsExhausted: true)));
            Assert.Equal(new[] { 8 }, Ids(dal.Get_ByWareHauseCodeAndProductCode("MAG2", "P10")));
            Assert.Equal(new[] { 3 }, Ids(dal.Get_ByDeliveryName("D/3")));
            // By date, the list leaves out 4 (dated after), 5 (exhausted) and 6 (not issued) but
            // keeps 9 even though nothing is available. Passing true in the next call returns only
            // the exhausted 5.
            Assert.Equal(new[] { 1, 2, 3, 9 }, Ids(dal.Get_ByProductIdWarehAuseIdOnDate(10, 1, OnDate)));
            Assert.Equal(new[] { 5 }, Ids(dal.Get_ByProductIdWarehAuseIdOnDate(10, 1, OnDate, true)));
        }

        [Fact]
        public void DeliveriesWithTheirOperation()
        {
            Deliveries();
            var dal = new InventoryDeliverysWithOperationWithOperation(Connection);

            // The two flags leave out 5 and 6. Unlike the date lookup, 4 stays because no date is
            // given.
            var byIds = dal.Get_ByWareHauseIdAndProductId(1, 10, true, false);
            Assert.Equal(new[] { 1, 2, 3, 4, 9 }, Ids(byIds));
            var d3 = byIds.Object.Single(d => d.Delivery_Id == 3);
            // The operation is dated a day after delivery 3, and its quantity of 3 equals the id.
            // It splits into 1 from reservation and 2 from warehouse.
            Assert.Equal(new DateTime(2024, 1, 21), d3.DocumentDateFromOperation);
            Assert.Equal(3m, d3.SalesQuantityFromOperation);
            Assert.Equal(1m, d3.SalesQuantityFromReservation);
            Assert.Equal(2m, d3.SalesQuantityFromWareHause);
            Assert.Equal(5m, d3.Delivery_AvailableQuantity);
            Assert.Equal(new[] { 7 }, Ids(dal.Get_ByWareHauseCodeAndProductCode("MAG", "P11")));
            Assert.Equal(new[] { 4 }, Ids(dal.Get_ByDeliveryName("D/4")));
            Assert.Equal(new[] { 1, 2, 3, 9 }, Ids(dal.Get_ByProductIdWarehauseIdOnDate(10, 1, OnDate)));
            // operation dated by Jan 11 and of at least 2: deliveries 1 (Jan 11, 1) and 2 (Jan 6, 2)
            // qualify by date, 9 (Jan 5, 9) too; only 2 and 9 by quantity.
            Assert.Equal(new[] { 2, 9 }, Ids(dal.Get_ByProductIdWarehauseIdOnDate(10, 1, new DateTime(2024, 1, 11), 2.0)));
        }

        [Fact]
        public void InListLookupsWriteTheIdsAndCodesIntoTheText()
        {
            Deliveries();
            // Delivery 10 is product 12 with a code holding an apostrophe, to see that it still
            // matches when the code is written into the query text.
            Rows.Insert(fixture, cs, "View_Deliverys", Rows.Delivery(10, OnDate, 1m), ("Delivery_ProductId", 12), ("Delivery_ProductCode", "O'X"));
            Rows.Insert(fixture, cs, "View_Deliverys_WithOperationDate", Rows.WithOperation(Rows.Delivery(10, OnDate, 1m), OnDate, 1m), ("Delivery_ProductId", 12), ("Delivery_ProductCode", "O'X"));
            var plain = new InventoryDeliverys(Connection);
            var withOperation = new InventoryDeliverysWithOperationWithOperation(Connection);

            // Products 11 and 12 in warehouse 1 give deliveries 7 and 10. Delivery 8 is in
            // warehouse 2 and drops out.
            Assert.Equal(new[] { 7, 10 }, Ids(plain.Get_ByWareHauseIdAndProductId(1, new List<int> { 11, 12 })));
            Assert.Equal(new[] { 7, 10 }, Ids(withOperation.Get_ByWareHauseIdAndProductId(1, new List<int> { 11, 12 })));
            // The flags leave out 5 and 6 again, and 10 is found by its apostrophe code.
            Assert.Equal(new[] { 1, 2, 3, 4, 9, 10 }, Ids(plain.Get_ByWareHauseCodeAndProductCode("MAG", new List<string> { "P10", "O'X" }, true, false)));
            Assert.Equal(new[] { 1, 2, 3, 4, 9, 10 }, Ids(withOperation.Get_ByWareHauseCodeAndProductCode("MAG", new List<string> { "P10", "O'X" }, true, false)));

            // an empty list: the plain class sends "( NULL )"; the other one sends "( '' )" for codes
            Assert.Empty(Ids(plain.Get_ByWareHauseCodeAndProductCode("MAG", new List<string>())));
            // Both empty lists yield a successful, empty result, since Ids also checks success.
            Assert.Empty(Ids(withOperation.Get_ByWareHauseCodeAndProductCode("MAG", new List<string>())));
        }

        /// <summary>
        /// Pairs each chosen delivery id with the quantity taken from it, keeping the split's own
        /// order.
        /// </summary>
        static (int, decimal)[] Takes(ResultSet<Model.ProductDeliverysOnDemandQuantity> result) => result.Object.Deliverys.Select(d => (d.Delivery_Id, d.Take)).ToArray();

        [Fact]
        public void ADemandIsSplitOverTheDeliveriesOldestFirst()
        {
            Deliveries();

            foreach (var result in new[]
            {
                new InventoryDeliverys(Connection).Get_ByDemandQuantityProduct(1, 10, 10m, OnDate),
                new InventoryDeliverysWithOperationWithOperation(Connection).Get_ByDemandQuantityProduct(1, 10, 10m, OnDate),
            })
            {
                Assert.True(result.Succes, result.Message);
                var split = result.Object;
                // At the date, the eligible deliveries are 1, 2, 3 and 9; oldest first, the ones
                // with stock are 2, 1, 3. Demand 10 takes 3 from 2 (7 left), 4 from 1 (3 left),
                // then 3 of delivery 3's 5. Delivery 9 has nothing available and gets no pair.
                Assert.Equal(new[] { (2, 3m), (1, 4m), (3, 3m) }, Takes(result));
                Assert.Equal(10, split.ProductId);
                Assert.Equal(1, split.WareHauseId);
                Assert.Equal(10m, split.QuantityDemand);
                Assert.Equal(OnDate, split.OnDateState);
                Assert.Equal("MAG", split.WareHauseCode);
                Assert.Equal("P10", split.ProductCode);
                // QuantityInDelivers is the available sum of the eligible deliveries, 3 + 4 + 5 +
                // 0 = 12, not the demand.
                Assert.Equal(12m, split.QuantityInDelivers);
            }
        }

        [Fact]
        public void TheSplitTakesPartOfTheLastDeliveryAndStopsAtTheStock()
        {
            Deliveries();
            var plain = new InventoryDeliverys(Connection);
            var withOperation = new InventoryDeliverysWithOperationWithOperation(Connection);

            foreach (Func<decimal, DateTime, ResultSet<Model.ProductDeliverysOnDemandQuantity>> split in new Func<decimal, DateTime, ResultSet<Model.ProductDeliverysOnDemandQuantity>>[]
            {
                (demand, date) => plain.Get_ByDemandQuantityProduct(1, 10, demand, date),
                (demand, date) => withOperation.Get_ByDemandQuantityProduct(1, 10, demand, date),
            })
            {
                // Demand 20 exceeds the 12 available, so every eligible delivery is taken in full
                // and the split stops short of the demand.
                Assert.Equal(new[] { (2, 3m), (1, 4m), (3, 5m) }, Takes(split(20m, OnDate)));
                // With the date set before delivery 1's, only delivery 2 is eligible, and it gives
                // its 3.
                Assert.Equal(new[] { (2, 3m) }, Takes(split(20m, new DateTime(2024, 1, 7))));
                // On delivery 4's own date, delivery 4 becomes eligible, so 3 + 4 + 5 + 6 = 18 of
                // the 20 are taken; the date bound includes that day.
                Assert.Equal(new[] { (2, 3m), (1, 4m), (3, 5m), (4, 6m) }, Takes(split(20m, new DateTime(2024, 2, 1))));
                // a date before SQL Server's datetime range fails the delivery query: the split says so
                var failed = split(20m, default(DateTime));
                Assert.False(failed.Succes);
                Assert.NotNull(failed.Exception);
                // The failed result still carries an empty, non-null delivery list.
                Assert.Empty(failed.Object.Deliverys);
            }
        }

        /// <summary>
        /// Delivery (dated Jan of its id, 5 available) drawn from by issue line `position` of the
        /// document matched as WareHauseId.
        /// </summary>
        Dictionary<string, object> IssueLine(int document, int position, int delivery, double quantity)
        {
            var row = Rows.Delivery(delivery, new DateTime(2024, 1, delivery), 5m);
            // The delivery-link id is 80 plus the delivery id, and its value is twice the
            // quantity: IssueLine(900, 91, 1, 3.5) gives id 81 and value 7.0.
            foreach (var v in new (string, object)[] { ("WareHauseId", document), ("WareHausePositionId", position), ("WareHausePosition_Quantity", 7.5),
                ("WareHauseDeliveryId", 80 + delivery), ("WareHauseDelivery_Quantity", quantity), ("WareHauseDelivery_Value", quantity * 2), ("WareHauseCode", "MAG") })
                row[v.Item1] = v.Item2;
            return row;
        }

        [Fact]
        public void DeliveriesAnIssueLineDrewFrom()
        {
            Rows.Insert(fixture, cs, "View_Delivery_WareHause_OUT", IssueLine(900, 91, 1, 3.5));
            Rows.Insert(fixture, cs, "View_Delivery_WareHause_OUT", IssueLine(900, 91, 2, 4.0));
            Rows.Insert(fixture, cs, "View_Delivery_WareHause_OUT", IssueLine(901, 92, 3, 1.0));
            // The fourth line's delivery is moved to warehouse 2 so that the code lookup below can
            // single it out.
            Rows.Insert(fixture, cs, "View_Delivery_WareHause_OUT", IssueLine(902, 93, 4, 1.0), ("Delivery_InventoryId", 2), ("Delivery_InventoryCode", "MAG2"));
            var dal = new WareHauseOutPositionDelivery(Connection);

            // Document 900 has two lines on position 91, drawing from deliveries 1 and 2.
            var byDocument = dal.Get_ByWareHauseDocument(900);
            Assert.True(byDocument.Succes, byDocument.Message);
            Assert.Equal(new[] { 1, 2 }, byDocument.Object.Select(d => d.Delivery_Id).OrderBy(i => i));
            var d1 = byDocument.Object.Single(d => d.Delivery_Id == 1);
            Assert.Equal(91, d1.WareHausePositionId);
            Assert.Equal(7.5, d1.WareHausePosition_Quantity);
            Assert.Equal(81, d1.WareHauseDeliveryId);
            Assert.Equal(3.5, d1.WareHauseDelivery_Quantity);
            Assert.Equal(7.0, d1.WareHauseDelivery_Value);
            Assert.Equal("P10", d1.Delivery_ProductCode);
            // Warehouse 1 and product 10 give deliveries 1 to 3, because delivery 4 was moved to
            // warehouse 2.
            Assert.Equal(new[] { 1, 2, 3 }, dal.Get_ByWareHauseIdAndProductId(1, 10, true, false).Object.Select(d => d.Delivery_Id).OrderBy(i => i));
            Assert.Equal(new[] { 4 }, dal.Get_ByWareHauseCodeAndProductCode("MAG2", "P10").Object.Select(d => d.Delivery_Id));
            Assert.Equal(new[] { 3 }, dal.Get_ByDeliveryName("D/3").Object.Select(d => d.Delivery_Id));
        }

        [Fact]
        public void DeliveriesCarryTheExtendedFieldsOfTheDeliveryDimensions()
        {
            // a plain dimension (batch) and a dictionary one (country: id and text), as columns of
            // the delivery views
            fixture.Execute(cs, @"INSERT INTO dbo.View_DimDefinitionsAssign (ClasId, ClasGuid, ClasTableName, ClasTableNamePrefix, DimSymbol, DimName, Guid, ElementKindId, DimCLRType, DimColumn, DimValColumn)
VALUES (1, @clas, 'Dostawy', 'CL_', 'Partia', 'Batch', NEWID(), NULL, 'System.String', 'Partia', 'Partia'),
       (1, @clas, 'Dostawy', 'CL_', 'Kraj', 'Country', NEWID(), 5, '', 'Kraj', 'KrajNazwa')",
                new SqlParameter("@clas", ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_dokumentow_Dostaw_HMF));
            var dimensions = new (string, object)[] { ("Partia", "P-1"), ("Kraj", 2), ("KrajNazwa", "Niemcy") };
            // The dimension columns are added to all four views the readers query, so each reader
            // finds them on its rows.
            foreach (var table in new[] { "View_Deliverys", "View_Deliverys_WithOperationDate", "View_ReservationAndDelivery_ForeignOrders", "View_Delivery_WareHause_OUT" })
                fixture.Execute(cs, "ALTER TABLE dbo." + table + " ADD Partia nvarchar(20) NULL; ALTER TABLE dbo." + table + " ADD Kraj int NULL; ALTER TABLE dbo." + table + " ADD KrajNazwa nvarchar(50) NULL");
            Rows.Insert(fixture, cs, "View_Deliverys", Rows.Delivery(1, OnDate, 1m), dimensions);
            Rows.Insert(fixture, cs, "View_Deliverys_WithOperationDate", Rows.WithOperation(Rows.Delivery(1, OnDate, 1m), OnDate, 1m), dimensions);
            Rows.Insert(fixture, cs, "View_ReservationAndDelivery_ForeignOrders", Rows.ForeignOrderLine(100, 1, 1), dimensions);
            Rows.Insert(fixture, cs, "View_Delivery_WareHause_OUT", IssueLine(900, 91, 1, 1.0), dimensions);
            // The definitions are read once for the delivery classification and handed to each
            // reader's constructor.
            var defs = new DordeTec.Lorvomex.Common.DAL.ExtendedFieldsDefinition(Connection).Get(ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_dokumentow_Dostaw_HMF).Object;

            foreach (var fields in new[]
            {
                new InventoryDeliverys(Connection, defs).Get_ByDeliveryName("D/1").Object.Single().ExtendedFields,
                new InventoryDeliverysWithOperationWithOperation(Connection, defs).Get_ByDeliveryName("D/1").Object.Single().ExtendedFields,
                new ForeignOrderPositionReservationDelivery(Connection, defs).GetData_ByPositionId(1).Object.Single().ExtendedFields,
                new WareHauseOutPositionDelivery(Connection, defs).Get_ByDeliveryName("D/1").Object.Single().ExtendedFields,
            })
            {
                // KrajNazwa is the value column of Kraj, not a field of its own, so each row has
                // two fields.
                Assert.Equal(new[] { "Partia", "Kraj" }, fields.Select(f => f.Definition.ExtendedName));
                // A plain dimension gives the column text as both Value and StringValue.
                Assert.Equal(("P-1", "P-1"), ((string)fields[0].Value, fields[0].StringValue));
                // A dictionary dimension gives its id as ElementId and the KrajNazwa text as
                // StringValue.
                Assert.Equal(((int?)2, "Niemcy"), (fields[1].ElementId, fields[1].StringValue));
            }
        }
    }
}
