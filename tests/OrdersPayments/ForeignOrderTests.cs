/*
 * Reads foreign orders through ViewModel and through the OrderDocumentPosition DAL, on a fresh
 * database the constructor seeds with orders 10 and 11. ViewModel built with an id loads that one
 * order into Order; built without one, Load fills Orders with headers and can take filters plus
 * two flags that add the lines and the buyer and recipient. Extended fields come from
 * View_DimDefinitionsAssign rows that map a class table to a column added to a view. The DAL tests
 * cover lookups by document and by line, a custom WHERE, and four flags that each fill one detail
 * list of a line.
 */
using Backend.Tests.Fixture;
using Connect.Adapter.SQL.Helper;
using DordeTec.Lorvomex;
using DordeTec.Lorvomex.ForeignOrders;
using DordeTec.Lorvomex.ForeignOrders.DAL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Xunit;

namespace Backend.Tests.OrdersPayments
{
    /// <summary>
    /// Foreign orders read through the view model as a caller builds it (on a registered context)
    /// and through the line DAL, from two orders each test inserts: order 10 (buyer 1, recipient 2,
    /// lines 100 and 101) and order 11 (line 110, not active).
    /// </summary>
    [Collection("SqlServer")]
    public class ForeignOrderTests
    {
        readonly SqlServerFixture fixture;
        readonly string cs;
        /// <summary>
        /// Taken from the repository under the same key it was registered with, so it uses this
        /// test's database.
        /// </summary>
        readonly Helper.ContextApp context;

        public ForeignOrderTests(SqlServerFixture fixture)
        {
            this.fixture = fixture;
            cs = fixture.NewDatabase();
            // The key is the connection string itself, so each test instance, having its own
            // database, registers a key of its own.
            Helper.ContextRepository.Register(cs, new SqlConnection(cs));
            context = Helper.ContextRepository.Get(cs);

            // Adds Uwagi to the header view and Paleta to the line view to hold extended field
            // values; order 11 has NULL date and payment method and 0 for both addresses.
            Execute("ALTER TABLE dbo.View_ForeignOrderHeader ADD Uwagi nvarchar(50)",
                "ALTER TABLE dbo.View_ForeignOrderPosition ADD Paleta nvarchar(20)",
                "INSERT INTO dbo.View_ForeignOrderHeader (Id, DocumentNumber, Guid, IsActive, Netto, IssueDate, PaymentMethod, BuyerId, BuyerAddress, RecipientId, RecipientAddress, Uwagi)" +
                " VALUES (10, 'ZO/10', NEWID(), 1, 120.5, '2024-05-02', 3, 1, 701, 2, 702, 'pilne'), (11, 'ZO/11', NEWID(), 0, 0, NULL, NULL, 2, 0, 2, 0, NULL)",
                "INSERT INTO dbo.View_ForeignOrderPosition (Id, DocumentId, Ordinal, ProductCode, Quantity, QuantitySettledInWarehouse, Paleta)" +
                " VALUES (100, 10, 1, 'P1', 2, 1.5, 'EUR'), (101, 10, 2, 'P2', 5, 0, NULL), (110, 11, 1, 'P1', 1, 0, NULL)");
        }

        void Execute(params string[] batches)
        {
            foreach (var sql in batches) fixture.Execute(cs, sql);
        }

        static AdvFilter Filter(string column, SqlDbType type, object value) => new AdvFilter { ColumnName = column, ColumnNameParameter = "@" + column, DataTypeTsql = type, Expression = "=", Value = value };

        [Fact]
        public void LoadReadsOneOrderWithItsLinesAndEachWithItsOwnExtendedFields()
        {
            // Two definitions, Uwagi for the header table ZamowieniaObce and Paleta for the line
            // table PozycjeZamowienObcych; the test expects each object to get only the field of
            // its own table.
            Execute("INSERT INTO dbo.View_DimDefinitionsAssign (ClasId, ClasGuid, ClasTableName, ClasTableNamePrefix, DimSymbol, DimName, Guid, DimCLRType, DimColumn, DimValColumn)" +
                " VALUES (1, 'B0086A7A-33C0-4149-AEEC-446FBBA2277D', 'ZamowieniaObce', 'CL_', 'Uwagi', 'Uwagi', NEWID(), 'System.String', 'Uwagi', 'Uwagi')," +
                " (2, '5372517A-209B-4692-A7AD-4B40E57D8B2C', 'PozycjeZamowienObcych', 'CL_', 'Paleta', 'Paleta', NEWID(), 'System.String', 'Paleta', 'Paleta')");
            var vm = new ViewModel(10, context);
            vm.Load();

            var header = vm.Order.Header;
            // Netto compares as a double, and IssueDate and PaymentMethod are nullable, read
            // through Value.
            Assert.Equal((10, "ZO/10", true, 120.5, new DateTime(2024, 5, 2), 3), (header.Id, header.DocumentNumber, header.IsActive, header.Netto, header.IssueDate.Value, header.PaymentMethod.Value));
            Assert.NotEqual(Guid.Empty, header.Guid);
            // The header gets Uwagi alone, although Paleta is defined as well.
            Assert.Equal(new[] { ("Uwagi", (object)"pilne") }, header.ExtendedFields.Select(f => (f.Definition.ExtendedName, f.Value)));

            Assert.Equal(new[] { (100, "P1", 2.0, 1.5m), (101, "P2", 5.0, 0m) }, vm.Order.Positions.Select(p => (p.Id, p.ProductCode, p.Quantity, p.QuantitySettledInWarehouse)));
            Assert.Equal(new[] { ("Paleta", (object)"EUR") }, vm.Order.Positions[0].ExtendedFields.Select(f => (f.Definition.ExtendedName, f.Value)));
            // Nothing asks for reservations here, so Reservation stays null.
            Assert.Null(vm.Order.Positions[0].Reservation);
        }

        [Fact]
        public void LoadWithoutAnIdListsEveryHeaderAndLoadWithFiltersOnlyTheMatchingOnes()
        {
            var vm = new ViewModel(context);
            vm.Load();
            // Without an id and with no arguments, Load lists both headers in id order and fills
            // no lines.
            Assert.Equal(new[] { "ZO/10", "ZO/11" }, vm.Orders.Select(o => o.Header.DocumentNumber));
            Assert.All(vm.Orders, o => Assert.Null(o.Positions));

            // With both flags false, IsActive = 0 matches only order 11 and neither lines nor
            // buyer are loaded.
            vm.Load(new List<AdvFilter> { Filter("IsActive", SqlDbType.Bit, false) }, false, false);
            var order = Assert.Single(vm.Orders);
            Assert.Equal(11, order.Header.Id);
            Assert.Null(order.Positions);
            Assert.Null(order.Buyer);
        }

        [Fact]
        public void LoadWithBothFlagsAddsTheLinesAndTheBuyerAndRecipientWithTheirDeliveryAddresses()
        {
            // Contractors 1 and 2 and addresses 701 and 702, matching BuyerId, BuyerAddress,
            // RecipientId and RecipientAddress of order 10.
            Execute("INSERT INTO dbo.View_ContractorHeader (ContractorId, Shortcut) VALUES (1, 'ACME'), (2, 'BETA')",
                "INSERT INTO HM.AD (id, idkh, flag, typkh, nazwa, nazwaAdr, miejscowosc, idKraju) VALUES (701, 1, 0, 1, 'Acme magazyn', 'magazyn', 'Kraków', 0), (702, 2, 0, 1, 'Beta', 'siedziba', 'Gdańsk', 0)");
            var vm = new ViewModel(context);

            vm.Load(new List<AdvFilter> { Filter("Id", SqlDbType.Int, 10) }, true, true);

            var order = Assert.Single(vm.Orders);
            Assert.Equal(new[] { 100, 101 }, order.Positions.Select(p => p.Id));
            // The buyer comes from contractor 1 and its delivery address from HM.AD row 701; the
            // recipient from contractor 2 and row 702.
            Assert.Equal(("ACME", "Acme magazyn"), (order.Buyer.Header.Shortcut, order.BuyerDelivery.nazwa));
            Assert.Equal(("BETA", "Beta"), (order.Reciver.Header.Shortcut, order.ReciverDelivery.nazwa));
        }

        [Fact]
        public void OrderLinesComeByDocumentByIdAndNarrowedByACustomWhereOnThePositionAlias()
        {
            // The DAL is built straight on a connection, without the registered context.
            var dal = new OrderDocumentPosition(new SqlConnection(cs));

            Assert.Equal(new[] { 100, 101 }, dal.GetData_ByDocumentId(10).Object.Select(p => p.Id));
            var line = dal.GetData_ByPositionId(110).Object;
            Assert.Equal((11, "P1"), (line.DocumentId, line.ProductCode));

            dal.CustomWhere = " WHERE [position].[Quantity] > 1";
            var result = dal.GetData(new List<AdvFilter>());
            Assert.True(result.Succes, result.Message);
            Assert.Equal(new[] { 100, 101 }, result.Object.Select(p => p.Id));
        }

        [Fact]
        public void AnUnknownOrderIdGivesANullHeaderAndNoLines()
        {
            // No order 99 was inserted.
            var vm = new ViewModel(99, context);

            // GetOrder still returns an order object; only its header and lines are null.
            var order = vm.GetOrder();
            Assert.Null(order.Header);
            Assert.Null(order.Positions);

            vm.Load();
            Assert.Null(vm.Order.Header);
            Assert.Null(vm.Order.Positions);
        }

        [Fact]
        public void EachLineDetailFlagFillsOnlyItsOwnList()
        {
            // Column list shared by the two settlement views, which take the same columns.
            string settlement = " (SettlementId, OrderPositionId, OrderDocumentId, Quantity, DocumentDate, DocumentId, DocumentBaseType, DocumentPositionId) VALUES ";
            Execute("INSERT INTO dbo.View_Reservation (ReservationId, IsAmmount, IsManual, IsLifo, [type], ProductId, ContractorId, InventoryId, ReservationDate, Amount," +
                " RepossessedAmount, [Value], DocumentId, DocumentBaseId, PositionId, PositionBaseId, DocumentIsBuffor, DocumentIsCanceled) VALUES (1, 1, 0, 1, 2, 10, 1, 1, '2024-05-02', 2, 0, 4, 10, 45, 100, 30, 0, 0)",
                "INSERT INTO dbo.View_ReservationAndDelivery_ForeignOrders (OrderId, OrderPositionId, OrderPosition_Quantity, OrderPositionOrdinal, IsSet, OwnerSetId, ReservationId," +
                " ReservationPositionId, ReservationPosition_Quantity, Delivery_Id, Delivery_guid, Delivery_Date, Delivery_InventoryId, Delivery_ProductId, Delivery_AvailableQuantity," +
                " Delivery_AvailableValue, Delivery_Price, Delivery_StockQuantity, Delivery_StockValue, Delivery_IsExhausted, Delivery_IsIssued, Delivery_IsQuantityReservation, [Guid], ElementId)" +
                " VALUES (10, 100, 2, 1, 0, 0, 1, 1, 2, 5, NEWID(), '2024-05-01', 1, 10, 3, 6, 2, 3, 6, 0, 1, 0, NEWID(), 0)",
                "INSERT INTO dbo.View_ForeignOrderPositionSalesSettlements" + settlement + "(2, 100, 10, 1, '2024-05-03', 300, 16, 400)",
                "INSERT INTO dbo.View_ForeignOrderPositionWareHauseSettlements" + settlement + "(3, 100, 10, 1, '2024-05-03', 301, 16, 401)");
            // Each entry turns on one load flag, in the same order as the lists compared below.
            var flags = new Action<OrderDocumentPosition>[] { d => d.LoadReservation = true, d => d.LoadReservationDelivery = true, d => d.LoadSettlemntSales = true, d => d.LoadSettlemntWareHause = true };

            for (int i = 0; i < flags.Length; i++)
            {
                // A new DAL each pass, so a flag set in an earlier pass does not carry over.
                var dal = new OrderDocumentPosition(new SqlConnection(cs));
                flags[i](dal);
                var line = dal.GetData_ByPositionId(100).Object;
                var lists = new[] { line.Reservation?.Count, line.ReservationDelivery?.Count, line.SalesSettlement?.Count, line.WarehauseSettlement?.Count };
                // Only list i may be filled, with one item; the others stay null, e.g. for i = 2
                // the expected counts are null, null, 1, null.
                Assert.Equal(Enumerable.Range(0, 4).Select(j => j == i ? (int?)1 : null), lists);
            }
        }
    }
}
