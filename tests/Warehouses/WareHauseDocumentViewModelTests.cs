using Backend.Tests.Fixture;
using DordeTec.Lorvomex;
using DordeTec.Lorvomex.Common.DAL;
using System;
using System.Data.SqlClient;
using System.Linq;
using Xunit;

namespace Backend.Tests.Warehouses
{
    /// <summary>
    /// Warehouse documents loaded through the 035 view model, with lines (036), contractor and
    /// delivery address (009) and extended fields (005).
    /// </summary>
    [Collection("SqlServer")]
    public class WareHauseDocumentViewModelTests
    {
        readonly SqlServerFixture fixture;
        readonly string cs;
        readonly Helper.ContextApp context;

        public WareHauseDocumentViewModelTests(SqlServerFixture fixture)
        {
            this.fixture = fixture;
            cs = fixture.NewDatabase();
            // Every test registers its new connection under the same context name, then reads the
            // context back by that name.
            Helper.ContextRepository.Register("Warehouses.Documents", new SqlConnection(cs));
            context = Helper.ContextRepository.Get("Warehouses.Documents");
            // Each line row gets its own NEWID document guid, which cannot equal its header's
            // guid, so lines can be joined to their document only by WareHauseDocumentId; the
            // contractor header and the contact row share one guid.
            fixture.Execute(cs, "insert into dbo.View_WareHauseDocumentHeader (Id, WareHauseDocumentGuid, Code, ContractorId, ContractorAddressId, IsActive) values" +
                " (1, NEWID(), N'WZ 1/2024', 7, 70, 1), (2, NEWID(), N'PW 1/2024', null, null, 1);" +
                " insert into dbo.WareHausePostion (Id, WareHauseDocumentId, WareHauseDocumentGuid, WareHausePostionGuid, lp, ProductCode, Quantity, IsActive) values" +
                " (11, 1, NEWID(), NEWID(), 1, N'P-10', 2, 1), (12, 1, NEWID(), NEWID(), 2, N'P-11', 3, 1), (21, 2, NEWID(), NEWID(), 1, N'P-10', 5, 1);" +
                " insert into SSCommon.STContacts (Id, Name, Guid) values (7, N'Acme Ltd', '22222222-0000-0000-0000-000000000007');" +
                " insert into dbo.View_ContractorHeader (ContractorId, Shortcut, ContactGuid) values (7, N'ACME', '22222222-0000-0000-0000-000000000007');" +
                " insert into HM.AD (id, idkh, nazwa, miejscowosc, nazwaAdr) values (70, 7, N'Acme Ltd', N'Gdansk', N'Warehouse gate')");
        }

        [Fact]
        public void ADocumentIsLoadedWithItsLinesContractorAndDeliveryAddress()
        {
            var vm = new DordeTec.Lorvomex.WareHauseDocument.ViewModel(context);

            vm.Load(1);

            var d = vm.Documents.Single();
            Assert.Equal("WZ 1/2024", d.Header.Code);
            // Both lines of document 1 are loaded, sorted by lp, with their quantities read as
            // nullable doubles.
            Assert.Equal(new[] { ("P-10", 2.0), ("P-11", 3.0) }, d.Positions.OrderBy(p => p.lp).Select(p => (p.ProductCode, p.Quantity.Value)).ToArray());
            Assert.Equal((7, "ACME", "Acme Ltd"), (d.Contractor.ContractorId, d.Contractor.Shortcut, d.Contractor.Name));
            Assert.Equal((70, "Gdansk", "Warehouse gate"), (d.DeliveryAdress.id, d.DeliveryAdress.miejscowosc, d.DeliveryAdress.nazwaAdr));

            vm.Load();
            Assert.Equal(new[] { "WZ 1/2024", "PW 1/2024" }, vm.Documents.Select(x => x.Header.Code).ToArray());
            // Listing all documents leaves Positions null, not empty.
            Assert.All(vm.Documents, x => Assert.Null(x.Positions));
        }

        [Fact]
        public void ADocumentWithoutContractorOrAddressGetsABlankContractorAndNoAddress()
        {
            var vm = new DordeTec.Lorvomex.WareHauseDocument.ViewModel(context);

            vm.Get(2);

            var d = vm.Documents.Single();
            Assert.Equal(new[] { 21 }, d.Positions.Select(p => p.Id).ToArray());
            // With no contractor id the document still gets a contractor object, with id 0 and a
            // null shortcut, while the address stays null.
            Assert.Equal((0, null), (d.Contractor.ContractorId, d.Contractor.Shortcut));
            Assert.Null(d.DeliveryAdress);
        }

        [Fact]
        public void ExtendedFieldsOfHeadersAndLinesComeFromTheirOwnClassifications()
        {
            // Adds a header column and a line column and registers one definition for each under
            // the warehouse header and line classification guids; every line's value is "B-"
            // followed by its id.
            fixture.Execute(cs, @"
ALTER TABLE dbo.View_WareHauseDocumentHeader ADD [Route] nvarchar(20);
ALTER TABLE dbo.WareHausePostion ADD [Bin] nvarchar(10);
UPDATE dbo.View_WareHauseDocumentHeader SET [Route] = N'North' WHERE Id = 1;
UPDATE dbo.WareHausePostion SET [Bin] = N'B-' + CAST(Id AS nvarchar(10));
INSERT INTO dbo.View_DimDefinitionsAssign (ClasGuid, DimSymbol, DimName, DimCLRType, DimColumn, DimValColumn) VALUES
 (@headers, 'Route', 'Route', 'System.String', 'Route', 'Route'),
 (@lines, 'Bin', 'Bin', 'System.String', 'Bin', 'Bin')",
                new SqlParameter("@headers", ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_dokumentow_magazynowych_HMF),
                new SqlParameter("@lines", ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_pozycji_dokumentow_magazynowych_HMF));
            var vm = new DordeTec.Lorvomex.WareHauseDocument.ViewModel(context);

            // The extended field definitions are loaded before the document, and the Load flags
            // ask for lines but not for the contractor.
            vm.loadExtendedFields();
            vm.Load(1, true, false);

            var d = vm.Documents.Single();
            Assert.Equal(("Route", "North"), (d.Header.ExtendedFields.Single().Definition.ExtendedName, d.Header.ExtendedFields.Single().StringValue));
            Assert.Equal(new[] { "B-11", "B-12" }, d.Positions.OrderBy(p => p.lp).Select(p => p.ExtendedFields.Single().StringValue).ToArray());
        }
    }
}
