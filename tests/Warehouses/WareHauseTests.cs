/*
 * Tests the warehouse data-access classes against a fresh SQL Server database for each test. Each
 * test first seeds the view-named tables with raw SQL through the shared fixture. It then builds a
 * data-access object, either from the registered context or from a bare SqlConnection, and checks
 * the records it returns. Results come back wrapped with Succes, Message, Exception and Object, so
 * a failing query is checked through those fields instead of through a thrown exception.
 */
using Backend.Tests.Fixture;
using DordeTec.Lorvomex;
using DordeTec.Lorvomex.Common.Model;
using DordeTec.Lorvomex.WareHause.DAL;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Xunit;

namespace Backend.Tests.Warehouses
{
    /// <summary>
    /// Warehouses and their stock, read through 033.
    /// </summary>
    [Collection("SqlServer")]
    public class WareHauseTests
    {
        readonly SqlServerFixture fixture;
        readonly string cs;
        readonly Helper.ContextApp context;

        public WareHauseTests(SqlServerFixture fixture)
        {
            // The fixture is shared across the SqlServer collection, but xUnit builds a new
            // instance per test, so every test gets its own database from NewDatabase.
            this.fixture = fixture;
            cs = fixture.NewDatabase();
            // Registration must come before Get under the same key; the context returned is what
            // WareHause and the other context-based classes query.
            Helper.ContextRepository.Register("Warehouses.WareHause", new SqlConnection(cs));
            context = Helper.ContextRepository.Get("Warehouses.WareHause");
        }

        [Fact]
        public void WarehousesAreListedAndFoundByIdAndCode()
        {
            // Columns are id, code, name and disabled flag, so the value 1 makes the OLD warehouse
            // disabled.
            fixture.Execute(cs, "insert into dbo.View_WareHause_List values (1, N'MAG', N'Main', 0), (2, N'OLD', N'Old store', 1)");
            var dal = new WareHause(context);

            var all = dal.GetData();
            Assert.True(all.Succes, all.Message);
            Assert.Equal(new[] { "MAG", "OLD" }, all.Object.Select(w => w.WareHause_Code).ToArray());

            var byId = dal.GetData_ByWarehauseId(2).Object;
            Assert.Equal(("OLD", "Old store", true), (byId.WareHause_Code, byId.WareHause_Name, byId.WareHause_IsDisabled));
            Assert.Equal(1, dal.GetData_ByWarehauseCode("MAG").Object.WareHauseId);

            // An unknown id or code gives no object; a failed query gives its error.
            var noId = dal.GetData_ByWarehauseId(9);
            Assert.True(noId.Succes);
            Assert.Null(noId.Object);
            Assert.Null(dal.GetData_ByWarehauseCode("NONE").Object);
            // Dropping the table makes the next query fail on the server, which the call reports
            // as Succes false with its Exception set.
            fixture.Execute(cs, "drop table dbo.View_WareHause_List");
            var failed = dal.GetData_ByWarehauseCode("MAG");
            Assert.False(failed.Succes);
            Assert.NotNull(failed.Exception);
        }

        [Fact]
        public void StockIsReadPerWarehouseAndProduct()
        {
            fixture.Execute(cs, "insert into dbo.View_WareHauseStock values" +
                " (1, N'MAG', N'Main', 0, 10, N'P-10', N'Bolt', N'5900000000010', 12.5, 10, 2.5, 1)," +
                " (2, N'SEC', N'Second', 0, 10, N'P-10', N'Bolt', N'5900000000010', 3, 3, 0, 0)");
            // This class takes a SqlConnection directly instead of the registered context.
            var dal = new WareHause_Stock(new SqlConnection(cs));

            var stock = dal.GetData_ByWarehauseIdAndProductId(1, 10);
            Assert.True(stock.Succes, stock.Message);
            var s = stock.Object;
            Assert.Equal(("MAG", "Main", "P-10", "Bolt", "5900000000010"), (s.WareHause_Code, s.WareHause_Name, s.ProductCode, s.ProductName, s.ProductBarCode));
            Assert.Equal(new[] { 12.5m, 10m, 2.5m, 1m }, new[] { s.WareHauseInStock, s.WareHauseToSale, s.ReservationAmount, s.ReservationRepossessedAmount });
            Assert.Equal(2, dal.GetData_ByWarehauseId(2).Object.WareHauseId);

            // A pair without stock gives a blank record that carries the two ids.
            var none = dal.GetData_ByWarehauseIdAndProductId(2, 11).Object;
            // Unlike the lookups in WareHause, a missing pair returns a non-null record with zero
            // stock and null text fields.
            Assert.Equal((2, 11, 0m, null), (none.WareHauseId, none.ProductId, none.WareHauseInStock, none.ProductCode));
        }

        [Fact]
        public void StockWithProductDetailsIsReadWithItsExtendedFields()
        {
            // The Shelf column is added so that the extended-field definition in this test has a
            // column to read.
            fixture.Execute(cs, "alter table dbo.View_WareHause_ProductDetails add [Shelf] nvarchar(10);" +
                " insert into dbo.View_WareHause_ProductDetails values" +
                " (1, N'MAG', N'Main', 0, 10, N'P-10', N'Bolt', N'5900000000010', 12.5, 10, 2.5, 0, N'A-3')," +
                " (1, N'MAG', N'Main', 0, 11, N'P-11', N'Nut', N'5900000000011', 4, 4, 0, 0, N'B-1')");

            var products = new WareHause_Products(new SqlConnection(cs)).GetData_ByWarehauseId(1);
            Assert.True(products.Succes, products.Message);
            // Only warehouse 1's rows come back, ordered as P-10 then P-11.
            Assert.Equal(new[] { ("P-10", 12.5m), ("P-11", 4m) }, products.Object.Select(p => (p.ProductCode, p.WareHauseInStock)).ToArray());

            var nut = new WareHause_ProductsWithDeliverys(context).GetData_ByProduct(11).Object;
            Assert.Equal(("MAG", "Nut", 4m), (nut.WareHause_Code, nut.ProductName, nut.WareHauseToSale));
            var withDeliverys = new WareHause_ProductsWithDeliverys(context);
            // An unknown warehouse still reports success, but its Object is null rather than a
            // blank record.
            var noStock = withDeliverys.GetData_ByWarehauseId(9);
            Assert.True(noStock.Succes);
            Assert.Null(noStock.Object);
            Assert.Null(withDeliverys.GetData_ByProduct(99).Object);

            // ColumnName ties the definition to the Shelf column added above, whose value for
            // product 10 is A-3.
            var shelf = new ExtendedFieldsDefinition { ColumnName = "Shelf", ColumnNameValue = "Shelf", ExtendedName = "Shelf" };
            var withFields = new WareHause_Products(new SqlConnection(cs), new List<ExtendedFieldsDefinition> { shelf }).GetData_ByProductId(10).Object;
            Assert.Equal("A-3", withFields.ExtendedFields.Single().StringValue);
        }

        [Fact]
        public void StockOnADateCountsOnlyOperationsUpToThatDate()
        {
            // The text sums each warehouse's and product's operations dated up to and including @OnDate.
            fixture.Execute(cs, "insert into dbo.View_WareHause_StockByDate values" +
                " (1, N'MAG', N'Main', 0, 10, N'P-10', N'Bolt', N'59010', '2024-03-01', 10, 10, 0, 0, 100, 100)," +
                " (1, N'MAG', N'Main', 0, 10, N'P-10', N'Bolt', N'59010', '2024-03-05', -4, -6, 2, 0, -40, -60)," +
                " (1, N'MAG', N'Main', 0, 10, N'P-10', N'Bolt', N'59010', '2024-03-05 00:00:01', -1, -1, 0, 0, 0, 0)," +
                " (2, N'SEC', N'Second', 0, 10, N'P-10', N'Bolt', N'59010', '2024-03-02', 7, 7, 0, 0, 0, 0)," +
                " (1, N'MAG', N'Main', 0, 11, N'P-11', N'Nut', N'59011', '2024-04-01', 3, 3, 0, 0, 0, 0)");
            var dal = new WareHause_StockByDate(context);

            // The query time is midnight of the day of the -4 row, so warehouse 1 sums 10 and -4
            // to 6. The -1 row one second later is excluded, and warehouse 2 keeps its 7.
            var onFifth = dal.GetData(new DateTime(2024, 3, 5));
            Assert.True(onFifth.Succes, onFifth.Message);
            Assert.Equal(new[] { (1, 10, 6m), (2, 10, 7m) }, onFifth.Object.OrderBy(s => s.WareHauseId).Select(s => (s.WareHauseId, s.ProductId, s.WareHauseInStock)).ToArray());

            // By the end of the month, warehouse 1 sums 10, -4 and -1 to 5. Product 11's row falls
            // in the next month and is left out.
            Assert.Equal(new[] { 5m }, dal.GetData_ByWarehauseId(1, new DateTime(2024, 3, 31)).Object.Select(s => s.WareHauseInStock).ToArray());
            // On the first day, only warehouse 1's opening 10 counts, because warehouse 2's row is
            // dated a day later.
            Assert.Equal(new[] { 10m }, dal.GetData_ByProduct(10, new DateTime(2024, 3, 1)).Object.Select(s => s.WareHauseInStock).ToArray());
            // No row for product 11 falls within the date, so the pair comes back with zero in
            // stock.
            Assert.Equal(0m, dal.GetData_ByWarehauseIdAndProductId(1, 11, new DateTime(2024, 3, 31)).Object.WareHauseInStock);

            var onDate = new DateTime(2024, 3, 10, 15, 30, 0);
            var s = dal.GetData_ByWarehauseIdAndProductId(1, 10, onDate).Object;
            Assert.Equal(("MAG", "P-10", "Bolt"), (s.WareHause_Code, s.ProductCode, s.ProductName));
            // Each column is summed over the three rows of the pair: to sale 10-6-1 is 3, reserved
            // 0+2+0 is 2, stock value 100-40+0 is 60 and to-sale value 100-60+0 is 40.
            Assert.Equal(new[] { 5m, 3m, 2m, 0m, 60m, 40m }, new[] { s.WareHauseInStock, s.WareHauseToSale, s.ReservationAmount, s.ReservationRepossessedAmount, s.WareHauseInStockStockValue, s.WareHauseToSaleStockValue });
            // OnDate keeps the full time passed in, while OnSimpleDate holds only its date part.
            Assert.Equal((onDate, onDate.Date), (s.OnDate, s.OnSimpleDate));
        }
    }
}
