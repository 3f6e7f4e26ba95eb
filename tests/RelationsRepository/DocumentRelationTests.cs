/*
 * Checks that documents related to a document are read from one relation view, merged per source
 * kind and sorted, and that each type code maps to a label and a source. The view is seeded once
 * for the class: because the connection string is static, later test instances skip creating the
 * database, inserting rows and registering the context. Each test builds its own view model from
 * that registered context.
 */
using Backend.Tests.Fixture;
using DordeTec.Lorvomex;
using DordeTec.Lorvomex.DocumentRelation;
using DordeTec.Lorvomex.DocumentRelation.DAL;
using DordeTec.Lorvomex.DocumentRelation.Model;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Xunit;

namespace Backend.Tests.RelationsRepository
{
    /// <summary>
    /// Documents related to a document (014-016): every text reads dbo.View_Relation by its
    /// RelationKind and @DocumentId.
    /// </summary>
    [Collection("SqlServer")]
    public class DocumentRelationTests
    {
        static string cs;

        public DocumentRelationTests(SqlServerFixture fixture)
        {
            // xUnit builds the class once per test, and the static field limits the seeding and
            // the registration to the first instance.
            if (cs != null) return;
            cs = fixture.NewDatabase();
            fixture.Execute(cs, @"INSERT INTO dbo.View_Relation (RelationKind, DocumentId, Oid, DocumentNumber, Type, IssueDate, BuyerOid, IsActive) VALUES
 ('Sales_ZMO', 1, 11, 'Z/1', 'ZMO', '2024-03-01', 7, 1), ('Sales_MG', 1, 12, 'M/2', 'MG', NULL, NULL, NULL),
 ('Sales_MG', 1, 13, 'M/1', 'MG', NULL, NULL, NULL), ('Sales_MG', 2, 19, 'M/9', 'MG', NULL, NULL, NULL),
 ('WareHause_ZMO', 3, 31, 'Z/3', 'ZMO', NULL, NULL, NULL), ('WareHause_FVS', 3, 32, 'F/3', 'FV', NULL, NULL, NULL),
 ('WareHause_ZMW', 3, 33, 'W/3', 'ZMW', NULL, NULL, NULL), ('WareHause_FVZ', 3, 34, 'FZ/3', 'FZ', NULL, NULL, NULL),
 ('ForeignOrder_FVS', 5, 51, 'F/5', 'FV', NULL, NULL, NULL), ('ForeignOrder_MG', 5, 52, 'M/5', 'MG', NULL, NULL, NULL),
 ('Purchase_MG', 7, 71, 'M/7', 'MG', NULL, NULL, NULL)");
            Helper.ContextRepository.Register("RelationsRepository", new SqlConnection(cs));
        }

        static ViewModel NewViewModel() => new ViewModel(Helper.ContextRepository.Get("RelationsRepository"));

        [Fact]
        public void GetRelationsMergesBothListsOfTheSourceSortedByTypeThenNumber()
        {
            var vm = NewViewModel();

            // Source FV for document 1 merges its Sales_ZMO and Sales_MG rows. The MG rows sort
            // before ZMO, and within MG, M/1 precedes M/2. The Sales_MG row of document 2 is left
            // out.
            var sales = vm.GetRelations(RelationFromSource.FV, 1);
            Assert.Equal(new[] { "M/1", "M/2", "Z/1" }, sales.Select(r => r.DocumentNumber));
            var order = sales[2];
            Assert.Equal(11, order.Oid);
            Assert.Equal(new DateTime(2024, 3, 1), order.IssueDate);
            Assert.Equal(7, order.BuyerOid);
            Assert.True(order.IsActive);
            Assert.Equal("Dokument zamówienia ", order.SourceName);
            Assert.Equal(RelationFromSource.ZO, order.relationFrom);

            // For MG, document 3 yields its FV and ZMO rows, FV first. The ZMW and FVZ rows of the
            // same document are not part of this merge.
            Assert.Equal(new[] { "F/3", "Z/3" }, vm.GetRelations(RelationFromSource.MG, 3).Select(r => r.DocumentNumber));
            Assert.Equal(new[] { "F/5", "M/5" }, vm.GetRelations(RelationFromSource.ZO, 5).Select(r => r.DocumentNumber));
            // The ZMW source returns an empty list for document 3 even though a WareHause_ZMW row
            // exists; that row is read through Source_WZ.Get_ZW.
            Assert.Empty(vm.GetRelations(RelationFromSource.ZMW, 3));
        }

        [Fact]
        public void SingleGettersReadTheirOwnText()
        {
            var vm = NewViewModel();

            var zw = vm.Source_WZ.Get_ZW(3);
            Assert.True(zw.Succes);
            Assert.Equal(RelationFromSource.ZMW, Assert.Single(zw.Object).relationFrom);
            Assert.Equal("FZ/3", Assert.Single(vm.Source_WZ.Get_FZ(3).Object).DocumentNumber);
            Assert.Equal("M/7", Assert.Single(vm.Source_FV.GetAsPurchase_MG(7).Object).DocumentNumber);
            // Source_FZ is built straight on a connection, not through the view model. M/9 is the
            // Sales_MG row of document 2.
            Assert.Equal("M/9", Assert.Single(new Source_FZ(new SqlConnection(cs)).Get_MG(2).Object).DocumentNumber);
        }

        /// <summary>
        /// Codes with no source of their own, including the correction codes, map to NN. Labels are
        /// compared exactly, trailing spaces included.
        /// </summary>
        [Theory]
        [InlineData("FV", "Dokument sprzedaży", RelationFromSource.FV)]
        [InlineData("MG", "Dokument magazynowy", RelationFromSource.MG)]
        [InlineData("ZMO", "Dokument zamówienia ", RelationFromSource.ZO)]
        [InlineData("ZMW", "Dokument inny", RelationFromSource.ZMW)]
        [InlineData("OTH", "Dokumenty inne ", RelationFromSource.NN)]
        [InlineData("FVSK", "Dokument sprzedaży korekta", RelationFromSource.NN)]
        [InlineData("MGK", "Dokument magazynowy korekta", RelationFromSource.NN)]
        public void EachTypeCodeGetsItsLabelAndSource(string type, string label, RelationFromSource source)
        {
            var table = new DataTable();
            table.Columns.Add("Type", typeof(string));
            table.Rows.Add(type);

            // Mapp needs only the Type column to fill SourceName and relationFrom.
            var relation = new Map().Mapp(table.Rows[0]);

            Assert.Equal(label, relation.SourceName);
            Assert.Equal(source, relation.relationFrom);
        }
    }
}
