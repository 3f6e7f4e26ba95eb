using Backend.Tests.Fixture;
using DordeTec.Lorvomex;
using DordeTec.Lorvomex.WareHauseDocument.DAL;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Xunit;

namespace Backend.Tests.Warehouses
{
    /// <summary>
    /// Warehouse document headers and lines, read through 036.
    /// </summary>
    [Collection("SqlServer")]
    public class WareHauseDocumentDalTests
    {
        static readonly Guid G1 = new Guid("11111111-0000-0000-0000-000000000001"), G2 = new Guid("11111111-0000-0000-0000-000000000002"), G3 = new Guid("11111111-0000-0000-0000-000000000003");
        readonly SqlServerFixture fixture;
        readonly string cs;

        public WareHauseDocumentDalTests(SqlServerFixture fixture)
        {
            this.fixture = fixture;
            cs = fixture.NewDatabase();
            // Header 2 has no contractor and a null IsCanceled, and header 3 names header 1 as the
            // document it corrects, with a negative net value.
            fixture.Execute(cs, "insert into dbo.View_WareHauseDocumentHeader (Id, WareHauseDocumentGuid, Active, Type, Code, ContractorId, Inventory, InventoryCode, CorrectedDocumentId, Canceled, Netto, IssueDate, IsCanceled, IsActive) values" +
                " (1, @g1, 1, 2, N'WZ 1/2024', 7, 1, N'MAG', null, 0, 150.5, '2024-03-01', 0, 1)," +
                " (2, @g2, 1, 2, N'WZ 2/2024', null, 1, N'MAG', null, 0, 20, '2024-03-02', null, 1)," +
                " (3, @g3, 1, 3, N'KWZ 1/2024', 7, 1, N'MAG', 1, 0, -50, '2024-03-03', 0, 1)",
                new SqlParameter("@g1", G1), new SqlParameter("@g2", G2), new SqlParameter("@g3", G3));
            fixture.Execute(cs, "insert into dbo.WareHausePostion (Id, WareHauseDocumentId, WareHauseDocumentGuid, WareHausePostionGuid, lp, Productid, ProductCode, Quantity, jm, NetValue, isCorrection, CorrectionPosition, IsActive) values" +
                " (11, 1, @g1, NEWID(), 1, 10, N'P-10', 2, N'szt', 100, 0, null, 1)," +
                " (12, 1, @g1, NEWID(), 2, 11, N'P-11', 1.5, N'kg', 50.5, 0, null, 1)," +
                " (21, 2, @g2, NEWID(), 1, 10, N'P-10', 1, N'szt', 20, 0, null, 1)," +
                " (31, 3, @g3, NEWID(), 1, 10, N'P-10', -1, N'szt', -50, 1, 11, 1)",
                new SqlParameter("@g1", G1), new SqlParameter("@g2", G2), new SqlParameter("@g3", G3));
        }

        [Fact]
        public void HeadersAreReadByIdAndByGuid()
        {
            var dal = new WareHauseDocumentHeader(new SqlConnection(cs));

            var byId = dal.GetData_ById(1);
            Assert.True(byId.Succes, byId.Message);
            var h = byId.Object;
            Assert.Equal((G1, "WZ 1/2024", (short)2, 7, "MAG", 150.5, new DateTime(2024, 3, 1)), (h.WareHauseDocumentGuid, h.Code, h.Type, h.ContractorId.Value, h.InventoryCode, h.Netto, h.IssueDate.Value));
            // No contractor address was inserted for header 1, so the nullable id comes back null.
            Assert.Null(h.ContractorAddressId);
            Assert.Equal(2, dal.GetData_ByGuid(G2).Object.Id);
            // GetData with no arguments returns all three headers.
            Assert.Equal(3, dal.GetData().Object.Count);
        }

        [Fact]
        public void TheCorrectionIsTheHeaderThatNamesTheDocumentAsCorrected()
        {
            var dal = new WareHauseDocumentHeader(new SqlConnection(cs));

            // Document 1's correction is header 3, because header 3's CorrectedDocumentId is 1.
            var correction = dal.GetCorrectionData_ByDocumnetId(1);
            Assert.True(correction.Succes, correction.Message);
            Assert.Equal(("KWZ 1/2024", 1), (correction.Object.Code, correction.Object.CorrectedDocumentId.Value));
            // No header names document 2 as corrected, so Object is null.
            Assert.Null(dal.GetCorrectionData_ByDocumnetId(2).Object);
        }

        [Fact]
        public void HeaderListLookupsReadEveryGivenIdOnce()
        {
            var dal = new WareHauseDocumentHeader(new SqlConnection(cs));

            // The duplicate 3 gives one row and the missing 99 none, leaving headers 1 and 3.
            var byIds = dal.GetData_ById(new List<int> { 3, 1, 3, 99 });
            Assert.True(byIds.Succes, byIds.Message);
            Assert.Equal(new[] { 1, 3 }, byIds.Object.Select(h => h.Id).OrderBy(i => i).ToArray());
            Assert.Equal(new[] { 1, 2 }, dal.GetData_ByGuid(new List<Guid> { G1, G2 }).Object.Select(h => h.Id).OrderBy(i => i).ToArray());
        }

        [Fact]
        public void LinesAreReadByIdGuidAndDocument()
        {
            var dal = new WareHauseDocumentPosition(new SqlConnection(cs));

            var lines = dal.GetData_ByWareHauseDocumentGuid(G1);
            Assert.True(lines.Succes, lines.Message);
            // Lines are sorted by lp before comparing; quantity and net value are nullable doubles
            // read through Value.
            Assert.Equal(new[] { (1, "P-10", 2.0, "szt", 100.0), (2, "P-11", 1.5, "kg", 50.5) }, lines.Object.OrderBy(l => l.lp).Select(l => (l.lp, l.ProductCode, l.Quantity.Value, l.jm, l.NetValue.Value)).ToArray());
            Assert.Equal(new[] { 21 }, dal.GetData_ByWareHauseDocumentId(2).Object.Select(l => l.Id).ToArray());

            var correcting = dal.GetData_ById(31).Object;
            Assert.Equal((true, 11, 10, G3), (correcting.isCorrection, correcting.CorrectionPosition.Value, correcting.Productid.Value, correcting.WareHauseDocumentGuid));
            // The line guid was made by NEWID on insert, so it is read back first and then used to
            // find the same line again.
            Assert.Equal(31, dal.GetData_ByGuid(correcting.WareHausePostionGuid).Object.Id);
        }

        [Fact]
        public void LineListLookupsReadEveryGivenKeyOnce()
        {
            var dal = new WareHauseDocumentPosition(new SqlConnection(cs));
            var guids = dal.GetData().Object.Where(l => l.Id != 12).Select(l => l.WareHausePostionGuid).ToList();

            Assert.Equal(new[] { 11, 31 }, dal.GetData_ById(new List<int> { 31, 11, 31 }).Object.Select(l => l.Id).OrderBy(i => i).ToArray());
            Assert.Equal(new[] { 11, 21, 31 }, dal.GetData_ByGuid(guids).Object.Select(l => l.Id).OrderBy(i => i).ToArray());
            Assert.Equal(new[] { 11, 12, 31 }, dal.GetData_ByWareHauseDocumentId(new List<int> { 1, 3 }).Object.Select(l => l.Id).OrderBy(i => i).ToArray());
            Assert.Equal(new[] { 21, 31 }, dal.GetData_ByWareHauseDocumentGuid(new List<Guid> { G2, G3, G2 }).Object.Select(l => l.Id).OrderBy(i => i).ToArray());
        }
    }
}
