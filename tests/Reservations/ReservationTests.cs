using Backend.Tests.Fixture;
using Connect.Adapter.SQL.Helper;
using DordeTec.Lorvomex.ReservationAndDelivery.DAL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Xunit;
using Base = DordeTec.Lorvomex.ReservationAndDelivery.Model.enumValues.enumReservationDocumentBase;

namespace Backend.Tests.Reservations
{
    /// <summary>
    /// Reservations, their detail rows, the deliveries reserved for foreign-order lines and the
    /// settlements of those lines, read from rows each test inserts into its own database.
    /// </summary>
    [Collection("SqlServer")]
    public class ReservationTests
    {
        readonly SqlServerFixture fixture;
        readonly string cs;

        public ReservationTests(SqlServerFixture fixture)
        {
            this.fixture = fixture;
            cs = fixture.NewDatabase();
        }

        SqlConnection Connection => new SqlConnection(cs);

        void Reservation(int id, int documentBase, int positionBase, int product = 10, int contractor = 5) => Rows.Insert(fixture, cs, "View_Reservation", new Dictionary<string, object>
        {
            ["ReservationId"] = id, ["IsAmmount"] = true, ["IsManual"] = false, ["IsLifo"] = true, ["type"] = (short)2,
            ["ProductId"] = product, ["ContractorId"] = contractor, ["InventoryId"] = 1,
            ["ReservationDate"] = new DateTime(2024, 3, 1), ["ExpirationDate"] = new DateTime(2024, 4, 1),
            ["Amount"] = 12.5m, ["RepossessedAmount"] = 2.5m, ["Value"] = 100m,
            ["DocumentId"] = 70, ["DocumentBaseId"] = documentBase, ["PositionId"] = 7, ["PositionBaseId"] = positionBase,
            ["ReservationBy"] = "anna", ["DocumentNumber"] = "ZO/" + id, ["DocumentIsBuffor"] = false, ["DocumentIsCanceled"] = false, ["DocumentTypeCode"] = "ZO",
        });

        void Detail(int id, int reservation, int delivery, string deliveryName) => Rows.Insert(fixture, cs, "View_ReservationDetails", new Dictionary<string, object>
        {
            ["Id"] = id, ["Type"] = (short)1, ["ReservationId"] = reservation, ["DeliveryId"] = delivery, ["ProductId"] = 10,
            ["Quantity"] = 3m, ["Amount"] = 6m, ["RepossessedQuantity"] = 1m, ["ReservationDate"] = new DateTime(2024, 3, 2),
            ["DeliveryName"] = deliveryName, ["ProductCode"] = "P10",
        });

        void Settlement(string table, int id, int position) => Rows.Insert(fixture, cs, table, new Dictionary<string, object>
        {
            ["SettlementId"] = id, ["OrderPositionId"] = position, ["OrderDocumentId"] = 100, ["Quantity"] = 4.5m,
            ["DocumentDate"] = new DateTime(2024, 5, id), ["DocumentNumber"] = "FS/" + id, ["DocumentId"] = 300 + id,
            ["DocumentBaseType"] = (short)16, ["DocumentPositionId"] = 400 + id,
        });

        static int[] Ids(ResultSet<List<DordeTec.Lorvomex.ReservationAndDelivery.Model.Reservation>> result)
        {
            Assert.True(result.Succes, result.Message);
            return result.Object.Select(r => r.ReservationId).OrderBy(i => i).ToArray();
        }

        [Fact]
        public void ReservationsOfAnOrderLineAreMapped()
        {
            Reservation(1, 45, 30);

            var result = new Reservation(Connection).GetData_OrderPosition(7);

            Assert.True(result.Succes, result.Message);
            var r = Assert.Single(result.Object);
            Assert.Equal(1, r.ReservationId);
            Assert.Equal(Base.OrderDocument, r.enumDocumentBase);
            Assert.Equal(30, r.PositionBaseId);
            Assert.Equal(12.5m, r.Amount);
            Assert.Equal(2.5m, r.RepossessedAmount);
            Assert.Equal((short)2, r.type);
            Assert.True(r.IsLifo);
            Assert.Equal(new DateTime(2024, 4, 1), r.ExpirationDate);
            Assert.Equal("ZO/1", r.DocumentNumber);
        }

        [Fact]
        public void LineAndDocumentLookupsPinBothBaseKinds()
        {
            Reservation(1, 45, 30);
            Reservation(2, 16, 18);
            Reservation(3, 33, 37);
            Reservation(4, 45, 18);
            var dal = new Reservation(Connection);

            Assert.Equal(new[] { 1 }, Ids(dal.GetData_OrderPosition(7)));
            Assert.Equal(new[] { 1 }, Ids(dal.GetData_OrderDocument(70)));
            Assert.Equal(new[] { 2 }, Ids(dal.GetData_SalesPosition(7)));
            Assert.Equal(new[] { 2 }, Ids(dal.GetData_SalesDocument(70)));
            Assert.Equal(new[] { 3 }, Ids(dal.GetData_WareHausePosition(7)));
            Assert.Equal(new[] { 3 }, Ids(dal.GetData_WareHauseDocument(70)));
            Assert.Empty(Ids(dal.GetData_OrderPosition(8)));
        }

        [Fact]
        public void ProductAndContractorLookupsPinTheDocumentBaseOnlyWhenGiven()
        {
            Reservation(1, 45, 30);
            Reservation(2, 16, 18);
            Reservation(3, 45, 18);
            Reservation(4, 16, 18, product: 11);
            Reservation(5, 16, 18, contractor: 6);
            var dal = new Reservation(Connection);

            Assert.Equal(new[] { 1, 2, 3, 5 }, Ids(dal.GetData_ProductId(10)));
            Assert.Equal(new[] { 2, 5 }, Ids(dal.GetData_ProductId(10, Base.SalesDocument)));
            Assert.Equal(new[] { 1, 2, 3, 4 }, Ids(dal.GetData_ContractorId(5)));
            Assert.Equal(new[] { 1, 3 }, Ids(dal.GetData_ContractorId(5, Base.OrderDocument)));
            Assert.Equal(new[] { 1, 2, 3 }, Ids(dal.GetData_ContractorIdAndProductId(5, 10)));
            Assert.Equal(new[] { 2 }, Ids(dal.GetData_ContractorIdAndProductId(5, 10, Base.SalesDocument)));
        }

        [Fact]
        public void CallerFiltersGoThroughGetDataAndGetTableWithOneWhere()
        {
            Reservation(1, 45, 30);
            Reservation(2, 16, 18);
            Detail(1, 1, 20, "D/20");
            Detail(2, 2, 21, "D/21");
            Settlement("View_ForeignOrderPositionWareHauseSettlements", 1, 7);
            Settlement("View_ForeignOrderPositionWareHauseSettlements", 2, 8);
            var byBase = new List<AdvFilter> { new AdvFilter { ColumnName = "DocumentBaseId", DataTypeTsql = SqlDbType.Int, Value = 16 } };
            var byDelivery = new List<AdvFilter> { new AdvFilter { ColumnName = "DeliveryId", DataTypeTsql = SqlDbType.Int, Value = 21 } };
            var byPosition = new List<AdvFilter> { new AdvFilter { ColumnName = "OrderPositionId", DataTypeTsql = SqlDbType.Int, Value = 8 } };

            Assert.Equal(new[] { 2 }, Ids(new Reservation(Connection).GetData(byBase)));
            foreach (var table in new[]
            {
                new Reservation(Connection).GetTable(byBase),
                new ReservationDetails(Connection).GetTable(byDelivery),
                new ForeignOrderPositionWareHauseSettlements(Connection).GetTable(byPosition),
            })
            {
                Assert.True(table.Succes, table.Message);
                Assert.Equal(2, Convert.ToInt32(Assert.Single(table.Object.Rows.Cast<DataRow>())[0]));
            }
        }

        [Fact]
        public void ReservationDetailsByReservationDeliveryAndDeliveryName()
        {
            Detail(1, 1, 20, "D/20");
            Detail(2, 1, 21, "D/21");
            Detail(3, 2, 21, "D/21");
            var dal = new ReservationDetails(Connection);

            var byReservation = dal.GetData_ReservationId(1);
            Assert.True(byReservation.Succes, byReservation.Message);
            Assert.Equal(new[] { 1, 2 }, byReservation.Object.Select(d => d.Id).OrderBy(i => i));
            var first = byReservation.Object.Single(d => d.Id == 1);
            Assert.Equal(20, first.DeliveryId);
            Assert.Equal("D/20", first.DeliveryName);
            Assert.Equal(3m, first.Quantity);
            Assert.Equal(1m, first.RepossessedQuantity);
            Assert.Equal((short)1, first.Type);
            Assert.Equal(new[] { 2, 3 }, dal.GetData_DeliveryId(21).Object.Select(d => d.Id).OrderBy(i => i));
            Assert.Equal(new[] { 1 }, dal.GetData_DeliveryName("D/20").Object.Select(d => d.Id));
        }

        [Fact]
        public void DeliveriesReservedForAForeignOrderLineOrOrder()
        {
            Action<int, int, int> row = (order, position, delivery) =>
            {
                var d = Rows.Delivery(delivery, new DateTime(2024, 1, delivery), 5m);
                d.Remove("Delivery_InventoryCode");
                d.Remove("Delivery_ProductCode");
                Rows.Insert(fixture, cs, "View_ReservationAndDelivery_ForeignOrders", d,
                    ("OrderId", order), ("OrderPositionId", position), ("OrderPosition_Quantity", 8.5), ("OrderPositionOrdinal", 1), ("IsSet", 0), ("OwnerSetId", 0),
                    ("ReservationId", 50 + delivery), ("ReservationPositionId", 60 + delivery), ("ReservationPosition_Quantity", 2.5),
                    ("Guid", Guid.NewGuid()), ("ElementId", 0), ("WareHauseCode", "MAG"));
            };
            row(100, 1, 1);
            row(100, 1, 2);
            row(100, 2, 3);
            row(200, 3, 4);
            var dal = new ForeignOrderPositionReservationDelivery(Connection);

            var byLine = dal.GetData_ByPositionId(1);
            Assert.True(byLine.Succes, byLine.Message);
            Assert.Equal(new[] { 1, 2 }, byLine.Object.Select(d => d.Delivery_Id).OrderBy(i => i));
            var d1 = byLine.Object.Single(d => d.Delivery_Id == 1);
            Assert.Equal(51, d1.ReservationId);
            Assert.Equal(2.5, d1.ReservationPosition_Quantity);
            Assert.Equal(8.5, d1.OrderPosition_Quantity);
            Assert.Equal(5m, d1.Delivery_AvailableQuantity);
            Assert.Equal("MAG", d1.WareHauseCode);
            Assert.Equal(new[] { 1, 2, 3 }, dal.GetData_ByDocumentId(100).Object.Select(d => d.Delivery_Id).OrderBy(i => i));
        }

        [Fact]
        public void SettlementsOfALineAreOnlyThatLinesRows()
        {
            foreach (var table in new[] { "View_ForeignOrderPositionSalesSettlements", "View_ForeignOrderPositionWareHauseSettlements" })
            {
                Settlement(table, 1, 7);
                Settlement(table, 2, 7);
                Settlement(table, 3, 8);
            }

            foreach (var result in new[]
            {
                new ForeignOrderPositionSalesSettlements(Connection).GetData_ByPositionId(7),
                new ForeignOrderPositionWareHauseSettlements(Connection).GetData_ByPositionId(7),
            })
            {
                Assert.True(result.Succes, result.Message);
                Assert.Equal(new[] { 1, 2 }, result.Object.Select(s => s.SettlementId).OrderBy(i => i));
                var s2 = result.Object.Single(s => s.SettlementId == 2);
                Assert.Equal(7, s2.OrderPositionId);
                Assert.Equal(4.5m, s2.Quantity);
                Assert.Equal("FS/2", s2.DocumentNumber);
                Assert.Equal(new DateTime(2024, 5, 2), s2.DocumentDate);
                Assert.Equal((short)16, s2.DocumentBaseType);
                Assert.Equal(402, s2.DocumentPositionId);
            }
        }
    }
}
