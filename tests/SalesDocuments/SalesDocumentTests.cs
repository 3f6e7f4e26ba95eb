/*
 * Reads sales documents two ways: through the ViewModel on a context registered under the test's
 * connection string, and through the SalesDocumentHeader and SalesDocumentPosition DALs on a plain
 * connection. The constructor fills a fresh database for every test with three headers, their
 * lines, two contractors, two delivery addresses, one payment register with a bank account and one
 * payment form. ViewModel.Load fills SalesDocuments; by id it adds lines, buyer, recipient, their
 * delivery addresses and payment, while the filtered overload takes two flags that add lines or
 * contractors. Missing rows come back as a successful read with a null Object, and list lookups
 * return each matching header once in ascending id order.
 */
using Backend.Tests.Fixture;
using Connect.Adapter.SQL.Helper;
using DordeTec.Lorvomex;
using DordeTec.Lorvomex.Common.DAL;
using DordeTec.Lorvomex.SalesDocument;
using DordeTec.Lorvomex.SalesDocument.DAL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Xunit;

namespace Backend.Tests.SalesDocuments
{
    /// <summary>
    /// Sales documents read through the view model as a caller builds it (on a registered context)
    /// and through the header and line DALs, from rows each test inserts: invoice 20 (buyer 1 with
    /// delivery address 701, recipient 2 with 702, register 1 with a current bank account, payment
    /// form 4, lines 200 and 201), invoice 21 (line 210, no register or form) and invoice 130.
    /// </summary>
    [Collection("SqlServer")]
    public class SalesDocumentTests
    {
        /// <summary>
        /// Fixed guids for invoices 20 and 21, so the guid lookups can name them; invoice 130 gets
        /// a NEWID guid that no test needs.
        /// </summary>
        static readonly Guid Sales20 = new Guid("00000000-0000-0000-0000-000000000020"), Sales21 = new Guid("00000000-0000-0000-0000-000000000021");
        readonly SqlServerFixture fixture;
        readonly string cs;
        readonly Helper.ContextApp context;

        public SalesDocumentTests(SqlServerFixture fixture)
        {
            this.fixture = fixture;
            cs = fixture.NewDatabase();
            // The context is registered under the connection string itself, which is unique per
            // test database, so each test's ViewModel reads only its own rows.
            Helper.ContextRepository.Register(cs, new SqlConnection(cs));
            context = Helper.ContextRepository.Get(cs);

            // Invoice 21 has register 0 and payment method 9, which match no register or form row,
            // and invoice 130 has no lines and zero address ids.
            Execute("INSERT INTO dbo.View_SalesDocumentHeader (Id, SalesGuid, DocumentNumber, IsActive, DocumentType, Netto, IssueDate, BuyerId, BuyerAddressId, RecipientId, DeliveryAddressId, RegisterPaymentId, PaymentMethodId)" +
                " VALUES (20, '" + Sales20 + "', 'FV/20', 1, 302, 150.25, '2024-05-02', 1, 701, 2, 702, 1, 4), (21, '" + Sales21 + "', 'FV/21', 0, 302, 10, '2024-05-03', 2, 702, 2, 702, 0, 9), (130, NEWID(), 'FV/130', 1, 302, 0, '2024-05-04', 1, 0, 1, 0, 0, 0)",
                "INSERT INTO dbo.View_SalesDocumentPosition (Id, DocumentId, OrdinalNumber, ProductShortcut, Quantity, Price, VatRateNameValue, ReverseCharge)" +
                " VALUES (200, 20, 1, 'P1', 2, 50.5, 0.23, 0), (201, 20, 2, 'P2', 1.5, 33, 0.08, 1), (210, 21, 1, 'P1', 1, 10, 0.23, 0)",
                "INSERT INTO dbo.View_ContractorHeader (ContractorId, Shortcut) VALUES (1, 'ACME'), (2, 'BETA')",
                "INSERT INTO HM.AD (id, idkh, flag, typkh, nazwa, nazwaAdr, miejscowosc, idKraju) VALUES (701, 1, 0, 1, 'Acme magazyn', 'magazyn', 'Kraków', 0), (702, 2, 0, 1, 'Beta', 'siedziba', 'Gdańsk', 0)",
                "INSERT INTO dbo.View_PaymentRegisterWithBank (Id, Code, Name, RegistryType, DefaultPaymentForm, BankAccountId, AccountNo, SWIFT_BIC, BeginDate, EndDate)" +
                " VALUES (1, 'BANK', N'Rachunek', 1, 4, 11, 'PL11', 'BANKPLPW', '2000-01-01', '2100-01-01')",
                "INSERT INTO dbo.View_PaymentForms (Id, Name, Client, Days, RegistryType, Active) VALUES (4, N'Przelew 14 dni', 0, 14, 1, 1)");
        }

        /// <summary>
        /// Runs each batch as a separate command, in the order given.
        /// </summary>
        void Execute(params string[] batches)
        {
            foreach (var sql in batches) fixture.Execute(cs, sql);
        }

        /// <summary>
        /// Builds an equality filter whose parameter name is the column name prefixed with "@".
        /// </summary>
        static AdvFilter Filter(string column, SqlDbType type, object value) => new AdvFilter { ColumnName = column, ColumnNameParameter = "@" + column, DataTypeTsql = type, Expression = "=", Value = value };

        [Fact]
        public void LoadByIdGivesTheDocumentWithItsLinesBuyerRecipientTheirDeliveryAddressesAndPayment()
        {
            var vm = new ViewModel(context);

            vm.Load(20);

            var document = Assert.Single(vm.SalesDocuments);
            var header = document.Header;
            // The header values are compared as one tuple, so a single mismatch shows every field
            // at once.
            Assert.Equal((20, Sales20, "FV/20", true, (short)302, 150.25m, new DateTime(2024, 5, 2)), (header.Id, header.SalesGuid, header.DocumentNumber, header.IsActive, header.DocumentType, header.Netto, header.IssueDate));
            // The lines come back in ordinal order, and their quantities and prices are read as
            // decimals.
            Assert.Equal(new[] { (200, "P1", 2m, 50.5m), (201, "P2", 1.5m, 33m) }, document.Positions.Select(p => (p.Id, p.ProductShortcut, p.Quantity, p.Price)));
            // The buyer is contractor 1 with delivery address 701, and the recipient is contractor
            // 2 with address 702.
            Assert.Equal(("ACME", "Acme magazyn"), (document.Buyer.Header.Shortcut, document.BuyerDelivery.nazwa));
            Assert.Equal(("BETA", "Beta"), (document.Reciver.Header.Shortcut, document.ReciverDelivery.nazwa));
            Assert.Equal((1, 11, "PL11"), (document.PaymentRegister.Id, document.PaymentRegister.BankAccountId, document.PaymentRegister.AccountNo));
            Assert.Equal((4, "Przelew 14 dni"), (document.PaymentForms.Id, document.PaymentForms.Name));
        }

        [Fact]
        public void LoadListsEveryHeaderWithPaymentOnlyAndTheFlagsAddLinesOrContractors()
        {
            var vm = new ViewModel(context);

            // Load without arguments lists every header in the order 20, 21, 130 and fills
            // payment, but leaves lines empty and the buyer blank.
            vm.Load();
            Assert.Equal(new[] { "FV/20", "FV/21", "FV/130" }, vm.SalesDocuments.Select(d => d.Header.DocumentNumber));
            // The document model starts with an empty line list and a blank buyer.
            Assert.All(vm.SalesDocuments, d => Assert.Empty(d.Positions));
            Assert.All(vm.SalesDocuments, d => Assert.Null(d.Buyer.Header.Shortcut));
            Assert.Equal("PL11", vm.SalesDocuments[0].PaymentRegister.AccountNo);
            // Invoice 21 names register 0 and payment form 9, neither of which has a row, so both
            // stay null instead of failing the load.
            Assert.Null(vm.SalesDocuments[1].PaymentRegister);
            Assert.Null(vm.SalesDocuments[1].PaymentForms);

            // IsActive is false only on invoice 21, so both filtered loads below return that one
            // document.
            var inactive = new List<AdvFilter> { Filter("IsActive", SqlDbType.Bit, false) };
            // The first flag true and the second false add the lines (just 210) and leave the
            // buyer blank.
            vm.Load(inactive, true, false);
            var document = Assert.Single(vm.SalesDocuments);
            Assert.Equal(new[] { 210 }, document.Positions.Select(p => p.Id));
            Assert.Null(document.Buyer.Header.Shortcut);

            // The flags reversed skip the lines and fill the buyer, contractor 2, with delivery
            // address 702.
            vm.Load(inactive, false, true);
            document = Assert.Single(vm.SalesDocuments);
            Assert.Empty(document.Positions);
            Assert.Equal(("BETA", "Beta"), (document.Buyer.Header.Shortcut, document.BuyerDelivery.nazwa));
        }

        [Fact]
        public void HeadersComeByIdAndBySalesGuid()
        {
            var dal = new SalesDocumentHeader(new SqlConnection(cs));

            // Invoice 21 is read by id; the returned header carries recipient 2, delivery address
            // 702 and payment method 9.
            var byId = dal.GetData_ById(21);
            Assert.True(byId.Succes, byId.Message);
            Assert.Equal((Sales21, "FV/21", 2, 702, 9), (byId.Object.SalesGuid, byId.Object.DocumentNumber, byId.Object.RecipientId, byId.Object.DeliveryAddressId, byId.Object.PaymentMethodId));
            Assert.Equal(20, dal.GetData_ByGuid(Sales20).Object.Id);
            // An unknown id is not an error: the read succeeds and Object is null.
            var none = dal.GetData_ById(99);
            Assert.True(none.Succes, none.Message);
            Assert.Null(none.Object);
            Assert.Null(dal.GetData_ByGuid(Guid.NewGuid()).Object);
        }

        [Fact]
        public void ListLookupsDropDuplicatesAndQueryInChunksOfAHundred()
        {
            var dal = new SalesDocumentHeader(new SqlConnection(cs));

            // The list holds 152 ids: 150 distinct ones plus repeats of 20 and 130, and 130 lies
            // beyond the first hundred; only 20, 21 and 130 exist, and each must come back once.
            var ids = Enumerable.Range(1, 150).Concat(new[] { 20, 130 }).ToList();
            var byIds = dal.GetData_ById(ids);
            Assert.True(byIds.Succes, byIds.Message);
            Assert.Equal(new[] { 20, 21, 130 }, byIds.Object.Select(h => h.Id));

            // The guids are given as 21, 20, 21, yet the result holds each header once and in id
            // order.
            var byGuids = dal.GetData_ByGuid(new List<Guid> { Sales21, Sales20, Sales21 });
            Assert.Equal(new[] { 20, 21 }, byGuids.Object.Select(h => h.Id));
        }

        [Fact]
        public void LinesComeByDocumentAndById()
        {
            var dal = new SalesDocumentPosition(new SqlConnection(cs));

            var lines = dal.GetData_ByDocumentId(20);
            Assert.True(lines.Succes, lines.Message);
            // Ordinal numbers are shorts, VAT rates are doubles, and ReverseCharge maps the stored
            // bit to a bool.
            Assert.Equal(new[] { (200, (short)1, 0.23, false), (201, (short)2, 0.08, true) }, lines.Object.Select(p => (p.Id, p.OrdinalNumber, p.VatRateNameValue, p.ReverseCharge)));
            // Invoice 130 has no lines, so the lookup returns an empty list rather than null.
            Assert.Empty(dal.GetData_ByDocumentId(130).Object);
            Assert.Equal((21, "P1"), (dal.GetData_ById(210).Object.DocumentId, dal.GetData_ById(210).Object.ProductShortcut));
            Assert.Null(dal.GetData_ById(299).Object);
        }

        [Fact]
        public void LoadExtendedFieldsFillsTheHeaderAndLineFieldsOfTheirClassifications()
        {
            Execute("ALTER TABLE dbo.View_SalesDocumentHeader ADD Uwagi nvarchar(50)",
                "ALTER TABLE dbo.View_SalesDocumentPosition ADD Paleta nvarchar(20)",
                "UPDATE dbo.View_SalesDocumentHeader SET Uwagi = 'pilne' WHERE Id = 20",
                "UPDATE dbo.View_SalesDocumentPosition SET Paleta = 'EUR' WHERE Id = 201",
                "INSERT INTO dbo.View_DimDefinitionsAssign (ClasId, ClasGuid, ClasTableName, ClasTableNamePrefix, DimSymbol, DimName, Guid, DimCLRType, DimColumn, DimValColumn)" +
                " VALUES (1, '" + ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_dokumentow_sprzedazy_HMF + "', 'DokumentySprzedazy', 'CL_', 'Uwagi', 'Uwagi', NEWID(), 'System.String', 'Uwagi', 'Uwagi')," +
                " (2, '" + ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_pozycji_dokumentow_sprzedazy_HMF + "', 'PozycjeSprzedazy', 'CL_', 'Paleta', 'Paleta', NEWID(), 'System.String', 'Paleta', 'Paleta')");
            var vm = new ViewModel(context);

            // Extended field definitions are loaded before Load, so reading document 20 fills the
            // fields of both the header and its lines.
            vm.loadExtendedFields();
            vm.Load(20);

            var document = Assert.Single(vm.SalesDocuments);
            Assert.Equal(new[] { ("Uwagi", (object)"pilne") }, document.Header.ExtendedFields.Select(f => (f.Definition.ExtendedName, f.Value)));
            Assert.Equal(new object[] { null, "EUR" }, document.Positions.Select(p => Assert.Single(p.ExtendedFields).Value));
        }
    }
}
