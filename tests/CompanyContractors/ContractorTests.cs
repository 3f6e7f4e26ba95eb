/*
 * Tests the contractor data layer on one database seeded once per run by Seed under a lock.
 * Contractor 1 (guid A1, contact C1, banking info B1) has addresses, IT contacts, an additional
 * contact, a delivery address, two bank accounts and a person; contractor 2 has only a header. The
 * header view gains a Region id column and a RegionName text column described by one dimension
 * assignment, so header reads can map an extended field. CurrentContractor loads a contractor by
 * id into Model_CurrentContractor, section by section as its flags ask. The other readers use a
 * context registered under F.Contractors.
 */
using Backend.Tests.Fixture;
using Connect.Adapter.SQL.Helper;
using DordeTec.Lorvomex;
using DordeTec.Lorvomex.Contractors.DAL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Xunit;

namespace Backend.Tests.CompanyContractors
{
    /// <summary>
    /// Contractors: one contractor with its sections, headers and search, addresses, contacts and
    /// bank accounts. Contractor 1 has every section; contractor 2 only a header.
    /// </summary>
    [Collection("SqlServer")]
    public class ContractorTests
    {
        /// <summary>
        /// Static, so every test instance shares one seeded database; cs is set only after Seed has
        /// finished.
        /// </summary>
        static readonly object gate = new object();
        static string cs;
        static readonly Guid A1 = new Guid("a1000000-0000-0000-0000-000000000001"), A2 = new Guid("a1000000-0000-0000-0000-000000000002");
        static readonly Guid C1 = new Guid("c1000000-0000-0000-0000-000000000001"), C2 = new Guid("c1000000-0000-0000-0000-000000000002");
        static readonly Guid B1 = new Guid("b1000000-0000-0000-0000-000000000001");
        /// <summary>
        /// Each instance registers the shared connection string under the same name and takes this
        /// context back for the reader classes.
        /// </summary>
        readonly Helper.ContextApp context;

        public ContractorTests(SqlServerFixture fixture)
        {
            lock (gate)
            {
                if (cs == null)
                {
                    var db = fixture.NewDatabase();
                    Seed(fixture, db);
                    cs = db;
                }
            }
            Helper.ContextRepository.Register("F.Contractors", new SqlConnection(cs));
            context = Helper.ContextRepository.Get("F.Contractors");
        }

        static void Seed(SqlServerFixture fixture, string db)
        {
            string header = "insert into dbo.View_ContractorHeader (ContractorId, ContractorGuid, ContactGuid, BankingInfoGuid, ContractorPosition, Shortcut, NIP, NaturalPerson, LimitFlag, LimitAmount, LimitCurrency, VIES, IsActive) values ";
            // The ALTERs run before the UPDATEs so those can fill the new columns: Region 3 with
            // text for contractor 1, and Region 4 with no text for contractor 2.
            foreach (var sql in new[]
            {
                header + "(1, '" + A1 + "', '" + C1 + "', '" + B1 + "', 11, 'ACME', '1110000001', 0, 1, 1500.5, 'PLN', 1, 1)",
                header + "(2, '" + A2 + "', '" + C2 + "', '" + Guid.NewGuid() + "', 12, 'BETA', '2220000002', 1, 0, 0, 'EUR', 0, 1)",
                "insert into SSCommon.STContacts (Id, Name, Guid) values (101, 'Acme', '" + C1 + "')",
                "insert into SSCommon.STContacts (Id, Name, Guid) values (102, 'Beta', '" + C2 + "')",
                "insert into SSCommon.STPostOfficeAddresses (Id, AddressName, Guid, Street, ContactGuid) values (1, @kor, '" + Guid.NewGuid() + "', 'Krótka 1', '" + C1 + "')",
                "insert into SSCommon.STPostOfficeAddresses (Id, AddressName, Guid, Street, ContactGuid) values (2, @dom, '" + Guid.NewGuid() + "', 'Długa 2', '" + C1 + "')",
                "insert into SSCommon.STTeleItContacts (Id, Guid, ContactGuid, Name, Phone) values (1, '" + Guid.NewGuid() + "', '" + C1 + "', @it, '+48 1')",
                "insert into SSCommon.STTeleItContacts (Id, Guid, ContactGuid, Name, Phone) values (2, '" + Guid.NewGuid() + "', '" + C1 + "', 'inny', '+48 2')",
                "insert into CM.Contacts (ContactId, ContractorId, FirstName, LastName, IsActive) values (501, 1, 'Jan', 'Nowak', 1)",
                "insert into HM.AD (id, idkh, flag, typkh, nazwa, nazwaAdr, miejscowosc, idKraju) values (701, 1, 0, 1, 'Acme magazyn', 'magazyn', 'Kraków', 616)",
                "insert into HM.AD (id, idkh, flag, typkh, nazwa, nazwaAdr, miejscowosc, idKraju) values (702, 2, 0, 1, 'Beta', 'siedziba', 'Gdańsk', 0)",
                "insert into SSCommon.STElementKinds (ElementKindId, Guid) values (5, 'B4B8932D-E1DC-4150-9604-6DA76F492970')",
                "insert into SSCommon.STElements (ElementKindId, ElementId, Shortcut, Title) values (5, 616, 'PL', 'Polska')",
                "insert into SSCommon.STContactsBankAccounts (Id, Guid, ContactGuid, [Default], AccountNumber, Bank, Active, Position) values (801, '" + Guid.NewGuid() + "', '" + C1 + "', 1, '11 1111', 'Bank A', 1, 1)",
                "insert into SSCommon.STContactsBankAccounts (Id, Guid, ContactGuid, [Default], AccountNumber, Bank, Active, Position) values (802, '" + Guid.NewGuid() + "', '" + C1 + "', 0, '22 2222', 'Bank B', 1, 2)",
                "insert into SSCommon.STE1AdditionalInfo (ParentGuid, AddressName, City) values ('" + C1 + "', 'siedziba', 'Kraków')",
                "insert into SSCommon.STE1AdditionalInfo (ParentGuid, AddressName, City) values ('" + C2 + "', 'siedziba', 'Gdańsk')",
                "insert into SSCommon.STPersons (Id, Guid, ContactGuid, Firstname, Surname) values (1, '" + Guid.NewGuid() + "', '" + C1 + "', 'Anna', 'Kowalska')",
                // One contractor dictionary dimension; the header view carries its id and text columns.
                "insert into dbo.View_DimDefinitionsAssign (ClasGuid, DimSymbol, DimName, ElementKindId, DimColumn, DimValColumn, DimActive, DimVisible) values ('A3E4DB54-2E5D-4ADD-B420-A7D38B855518', 'REGION', 'Region', 7, 'Region', 'RegionName', 1, 1)",
                "alter table dbo.View_ContractorHeader add Region int",
                "alter table dbo.View_ContractorHeader add RegionName nvarchar(50)",
                "update dbo.View_ContractorHeader set Region = 3, RegionName = 'Malopolska' where ContractorId = 1",
                "update dbo.View_ContractorHeader set Region = 4 where ContractorId = 2",
            })
                fixture.Execute(db, sql,
                    new SqlParameter("@kor", "adres korespondencyjny"), new SqlParameter("@dom", "adres domyślny"), new SqlParameter("@it", "domyślny adres IT"));
        }

        /// <summary>
        /// Builds a loader with a fresh connection and no dimension definitions.
        /// </summary>
        static CurrentContractor Loader() => new CurrentContractor(new SqlConnection(cs), null);

        [Fact]
        public void LoadDataFillsEachSectionOnlyWhenAsked()
        {
            CurrentContractor loader = null;
            // -1 asks for no section, 0 to 5 for one each, 6 for all of them.
            for (int asked = -1; asked < 7; asked++)
            {
                // For example, asked 2 gives false, false, true, false, false, false; asked 6
                // gives all true; asked -1 gives all false.
                var flags = Enumerable.Range(0, 6).Select(i => i == asked || asked == 6).ToArray();
                loader = Loader();

                // The header is loaded on every pass whatever the flags, which the guid check
                // below confirms.
                loader.LoadData(1, flags[0], flags[1], flags[2], flags[3], flags[4], flags[5]);

                var m = loader.Model_CurrentContractor;
                Assert.Equal(A1, m.Header.ContractorGuid);
                // The checks follow flag order. PostOffice, AdditionalContacts, AdressDeliverys
                // and Contacts exist even when not loaded, so only their contents are tested;
                // contactMain and BankAccounts stay null until loaded.
                var filled = new[] { m.PostOffice.Street != null, m.AdditionalContacts.Count > 0, m.AdressDeliverys.Count > 0, m.Contacts.Name != null, m.contactMain != null, m.BankAccounts != null };
                Assert.Equal(flags, filled);
            }

            // After the loop, loader holds the asked == 6 pass with every section loaded.
            var all = loader.Model_CurrentContractor;
            Assert.Equal((1, "Acme"), (loader.ContractorId, all.Header.Name));
            Assert.Equal(("Krótka 1", "Długa 2"), (all.PostOffice.Street, all.MainPostOffice.Street));
            Assert.Equal("Nowak", all.AdditionalContacts.Single().LastName);
            Assert.Equal("Acme magazyn", all.AdressDeliverys.Single().nazwa);
            Assert.Equal(("+48 1", 101), (all.Contacts.Phone, all.contactMain.Id));
            Assert.Equal(new[] { 801, 802 }, all.BankAccounts.Select(b => b.AccountId).OrderBy(id => id));
        }

        [Fact]
        public void LoadDeliveryReadsTheAddressWithItsCountry()
        {
            var loader = Loader();
            // LoadData fixes the contractor first, then LoadDelivery reads address 701.
            loader.LoadData(1);

            loader.LoadDelivery(701);

            var address = loader.Model_CurrentContractor.AdressDelivery;
            Assert.Equal("magazyn", address.nazwaAdr);
            Assert.Equal("PL", address.KodKraju);
            Assert.Equal("Polska", address.NazwaKraju);
            // LoadDelivery puts the same instance into AdressDeliverys.
            Assert.Same(address, loader.Model_CurrentContractor.AdressDeliverys.Single());
        }

        [Fact]
        public void UnknownContractorOrDeliveryLoadsNothing()
        {
            var loader = Loader();

            // Unknown ids do not throw: Header stays null, the list stays empty and AdressDelivery
            // is an empty object with id 0.
            loader.LoadData(999);
            loader.LoadDelivery(999);

            Assert.Null(loader.Model_CurrentContractor.Header);
            Assert.Empty(loader.Model_CurrentContractor.AdressDeliverys);
            Assert.Equal(0, loader.Model_CurrentContractor.AdressDelivery.id);
        }

        [Fact]
        public void HeaderCarriesTheContractorDimensions()
        {
            // Reads the definitions of Klasyfikacja_Wymiarow_Kontrahentow, which Seed's single
            // REGION assignment row supplies.
            var dimensions = new DordeTec.Lorvomex.Common.DAL.ExtendedFieldsDefinition(new SqlConnection(cs))
                .Get(DordeTec.Lorvomex.Common.DAL.ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_Kontrahentow).Object;
            var loader = new CurrentContractor(new SqlConnection(cs), dimensions);
            var headers = new ContractorHeader(context);
            // SetExtendedFieldList loads the definitions into headers, so Get_byId can map the
            // Region field.
            headers.SetExtendedFieldList();

            loader.LoadData(1);
            // Contractor 2's dictionary element has no text.
            var second = headers.Get_byId(2);

            var field = loader.Model_CurrentContractor.Header.ExtendedFields.Single();
            Assert.Equal(("REGION", 3, "Malopolska"), (field.Definition.ExtendedName, field.ElementId, field.StringValue));
            Assert.True(second.Succes);
            // Region 4 with a NULL RegionName gives ElementId 4 and empty text.
            Assert.Equal((4, ""), (second.Object.ExtendedFields.Single().ElementId, second.Object.ExtendedFields.Single().StringValue));
        }

        [Fact]
        public void HeaderReadsByIdAndByGuid()
        {
            var headers = new ContractorHeader(context);

            var byId = headers.Get_byId(1);
            var byGuid = headers.Get_byGuid(A2);

            Assert.True(byId.Succes);
            Assert.Null(byId.Exception);
            // On success, Message is empty rather than null.
            Assert.Equal("", byId.Message);
            var h = byId.Object;
            Assert.Equal(("Acme", "ACME", "1110000001", 11, C1, B1), (h.Name, h.Shortcut, h.NIP, h.ContractorPosition, h.ContactGuid, h.BankingInfoGuid));
            // The LimitFlag and VIES bits map to bool, and NaturalPerson maps to short.
            Assert.Equal((1500.5, "PLN", true, true, (short)0), (h.LimitAmount, h.LimitCurrency, h.LimitFlag, h.VIES, h.NaturalPerson));
            Assert.Equal(("Beta", (short)1), (byGuid.Object.Name, byGuid.Object.NaturalPerson));
        }

        [Fact]
        public void ListLookupsReturnOneHeaderPerId()
        {
            var headers = new ContractorHeader(context);
            // 22 ids: contractor 1 in the first set of 20, contractor 2 in the second.
            var ids = new List<int> { 1 }.Concat(Enumerable.Range(100, 20)).Concat(new[] { 2 }).ToList();

            // Ids 100 to 119 match nothing, so only 1 and 2 come back, in that order.
            Assert.Equal(new[] { 1, 2 }, headers.Get_byId(ids).Object.Select(h => h.ContractorId));
            // A duplicated id yields one header.
            Assert.Equal(new[] { 1 }, headers.Get_byId(new List<int> { 1, 1 }).Object.Select(h => h.ContractorId));
            // The unknown guid is dropped; the ids are ordered because the guid lookup's order is
            // not asserted.
            Assert.Equal(new[] { 1, 2 }, headers.Get_byGuid(new List<Guid> { A1, A2, Guid.NewGuid() }).Object.Select(h => h.ContractorId).OrderBy(id => id));
        }

        [Fact]
        public void SearchGoesThroughTheSearchText()
        {
            var headers = new ContractorHeader(context);
            // Builds an NVarChar filter; the expression text, including the spaces around like, is
            // passed as given.
            AdvFilter Filter(string column, string expression, string value) =>
                new AdvFilter { ColumnName = column, Expression = expression, Value = value, DataTypeTsql = SqlDbType.NVarChar };

            // City matches contractor 1's STE1AdditionalInfo row (Kraków); contractor 2's Gdańsk
            // does not match Kra%.
            var found = headers.GetIdentHeaderSearch(new List<AdvFilter> { Filter("City", " like ", "Kra%") });

            var ident = found.Object.Single();
            Assert.Equal((1, A1, C1), (ident.ContractorId, ident.ContractorGuid, ident.ContactGuid));
            // GetByIdentHeaderSearch turns the found idents into full headers.
            Assert.Equal("Acme", headers.GetByIdentHeaderSearch(found.Object).Object.Single().Name);
            // Only the default bank account is searched.
            Assert.Single(headers.GetIdentHeaderSearch(new List<AdvFilter> { Filter("Bank", "=", "Bank A") }).Object);
            // Bank B belongs to contractor 1's non-default account, so no contractor is found.
            Assert.Empty(headers.GetIdentHeaderSearch(new List<AdvFilter> { Filter("Bank", "=", "Bank B") }).Object);
        }

        [Fact]
        public void AddressesByContactByContractorAndByName()
        {
            var postOffice = new ContractorPostOffice(context);
            var deliveries = new ContractorAdressDeliverys(context);

            Assert.Equal("Długa 2", postOffice.GetList_ByContactGuid(C1, "adres domyślny").Object.Single().Street);
            // A name with no match gives an empty object with Id 0, while delivery lookup by name
            // gives null.
            Assert.Equal(0, postOffice.GetList_ByContactGuidAndAdressName(C1, "inny").Object.Id);
            Assert.Equal(new[] { 701 }, deliveries.GetList_ByContractorId(1).Object.Select(a => a.id));
            Assert.Equal(702, deliveries.GetList_ByContractorIdAndAdressName(2, "siedziba").Object.id);
            Assert.Null(deliveries.GetList_ByContractorIdAndAdressName(2, "inny").Object);
        }

        [Fact]
        public void ContactsAndPersonsByTheirKeys()
        {
            // The name "inny" picks the second IT contact of C1.
            var contact = new ContractorContact(context).GetData_ByContactGuidAndContactName(C1, "inny");

            Assert.True(contact.Succes);
            Assert.Null(contact.Exception);
            Assert.Equal("+48 2", contact.Object.Phone);
            Assert.Equal("Acme", new ContractorMainContact(context).GetData_ByGuid(C1).Object.Name);
            Assert.Null(new ContractorMainContact(context).GetData_ByGuid(C1).Exception);
            Assert.Equal("Jan", new ContractorAdditionalContact(context).GetData_ById(501).Object.FirstName);
            Assert.Equal("Anna", new ContractorPerson(context).GetList_ByContactGuid(C1).Object.Single().Firstname);
        }

        [Fact]
        public void BankAccountsByKeyAndDefaultFlag()
        {
            var accounts = new ContractorBankAccount(context);

            var all = accounts.Get_ByContractorId(1).Object.OrderBy(a => a.AccountId).ToList();

            // After ordering by AccountId, 801 is the default account and 802 is not.
            Assert.Equal(new[] { true, false }, all.Select(a => a.IsDeafult));
            // Each account carries its contractor's header values: guid A1, banking info B1 and
            // position 11.
            Assert.Equal(("11 1111", "Bank A", A1, B1, 11), (all[0].BankAccountNumber, all[0].BankName, all[0].ContractorGuid, all[0].BankingInfosGuid, all[0].ContractorPosition));
            // Passing true keeps only the default account.
            Assert.Equal(new[] { 801 }, accounts.Get_ByContractorId(1, true).Object.Select(a => a.AccountId));
            Assert.Equal(new[] { 801 }, accounts.Get_ByBankingInfos(B1, true).Object.Select(a => a.AccountId));
            // Both accounts of contractor 1 are found through its position 11.
            Assert.Equal(2, accounts.Get_ByContractorPosition(11).Object.Count);
            Assert.Equal("Bank B", accounts.Get_ByAccountId(802).Object.Single().BankName);
            // An unknown contractor gives an empty list, not null.
            Assert.Empty(accounts.Get_ByContractorId(0).Object);
        }
    }
}
