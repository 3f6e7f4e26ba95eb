/*
 * Tests the company data readers against one database shared by every test in the class. The
 * constructor seeds it once under a lock with two company records for the same contact, an
 * address, an IT contact and a main company row. Company.GetCurrent combines a company record with
 * the address and contact found through its ContactGuid. It collects failures in ResultInfo
 * instead of throwing. The last test builds fresh databases of its own.
 */
using Backend.Tests.Fixture;
using DordeTec.Lorvomex;
using DordeTec.Lorvomex.CompanyData.DAL;
using System;
using System.Data.SqlClient;
using System.Linq;
using Xunit;

namespace Backend.Tests.CompanyContractors
{
    /// <summary>
    /// The own company's master data: the current record with its address and IT contact, and the
    /// readers it rests on.
    /// </summary>
    [Collection("SqlServer")]
    public class CompanyTests
    {
        /// <summary>
        /// gate and cs are static, so seeding runs once per test run. cs is set only after every
        /// insert has run, so if seeding fails it stays null and the next constructor seeds a new
        /// database.
        /// </summary>
        static readonly object gate = new object();
        static string cs;
        /// <summary>
        /// Contact links both company records to the address and the IT contact; Phone is the IT
        /// contact's own guid; Main is the STCompany guid.
        /// </summary>
        static readonly Guid Contact = new Guid("c0000000-0000-0000-0000-000000000001");
        static readonly Guid Phone = new Guid("d0000000-0000-0000-0000-000000000001");
        static readonly Guid Main = new Guid("e0000000-0000-0000-0000-000000000001");
        readonly SqlServerFixture fixture;

        public CompanyTests(SqlServerFixture fixture)
        {
            this.fixture = fixture;
            lock (gate)
            {
                // Later instances return here and reuse the seeded database.
                if (cs != null) return;
                var db = fixture.NewDatabase();
                foreach (var sql in new[]
                {
                    "insert into SSCommon.STCompanyData (Id, Name, NIP, ContactGuid, CompanyPersonKind, Vies, BeginDate, EndDate) values (1, 'Lorvo 2020', '5250000001', '" + Contact + "', 1, 0, '2020-01-01', '2020-12-31')",
                    "insert into SSCommon.STCompanyData (Id, Name, NIP, ContactGuid, CompanyPersonKind, Vies, BeginDate, EndDate) values (2, 'Lorvo', '5250000002', '" + Contact + "', 2, 1, '2021-01-01', '2099-12-31')",
                    "insert into SSCommon.STPostOfficeAddresses (Id, AddressName, Guid, Street, Place, ContactGuid) values (1, 'siedziba', '" + Guid.NewGuid() + "', 'Rynek 1', 'Kraków', '" + Contact + "')",
                    "insert into SSCommon.STTeleItContacts (Id, Guid, ContactGuid, Name, Phone) values (1, '" + Phone + "', '" + Contact + "', 'biuro', '+48 12 000')",
                    "insert into SSCommon.STCompany (id, Guid) values (1, '" + Main + "')",
                })
                    fixture.Execute(db, sql);
                cs = db;
            }
        }

        [Fact]
        public void GetCurrentReadsTheLatestRecordWithItsAddressAndContact()
        {
            // Company takes its context from the repository entry registered here.
            Helper.ContextRepository.Register("F.Company", new SqlConnection(cs));
            var company = new Company(Helper.ContextRepository.Get("F.Company"));

            var current = company.GetCurrent();

            // Record 2, with the later begin and end dates, is the one returned.
            Assert.Equal(2, current.Data.Id);
            Assert.Equal("Lorvo", current.Data.Name);
            Assert.Equal((byte)2, current.Data.CompanyPersonKind);
            Assert.True(current.Data.Vies);
            Assert.Equal(new DateTime(2099, 12, 31), current.Data.EndDate);
            Assert.Equal("Rynek 1", current.PostOffice.Street);
            Assert.Equal("+48 12 000", current.Contact.Phone);
            // An empty ResultInfo means every query inside GetCurrent succeeded.
            Assert.Empty(company.ResultInfo);
        }

        [Fact]
        public void ReadersFindByIdAndGuid()
        {
            var connection = new SqlConnection(cs);

            // The (SqlConnection) constructor sets an empty definition list, so every row goes
            // through the extended-field mapping.
            var data = new CompanyData(connection).GetData_ById(1);
            Assert.True(data.Succes);
            Assert.Equal("Lorvo 2020", data.Object.Name);
            // A missing id succeeds with a null object.
            var noData = new CompanyData(connection).GetData_ById(99);
            Assert.True(noData.Succes);
            Assert.Null(noData.Object);

            Assert.Equal(Main, new CompanyMain(connection).GetList_ById(1).Object.Single().Guid);
            Assert.Equal("+48 12 000", new CompanyContact(connection).GetData_ByGuid(Phone).Object.Phone);
            Assert.Equal("biuro", new CompanyContact(connection).GetData_ByContactGuidAndContactName(Contact, "biuro").Object.Name);
            Assert.Null(new CompanyContact(connection).GetData_ByGuid(Guid.NewGuid()).Object);
            Assert.Equal("Rynek 1", new CompanyPostOffice(connection).GetList_ByContactGuidAndAdressName(Contact, "siedziba").Object.Street);
        }

        [Fact]
        public void GetCurrentWithoutCompanyDataRecordsTheError()
        {
            // A fresh database has no company record, so Data stays null and ResultInfo holds the
            // NullReferenceException.
            var company = new Company(new SqlConnection(fixture.NewDatabase()));

            var current = company.GetCurrent();

            Assert.Null(current.Data);
            Assert.IsType<NullReferenceException>(company.ResultInfo.Single().Exception);

            // A query that fails is recorded too, not only an exception.
            var db = fixture.NewDatabase();
            // Dropping the address table makes the address query fail after the company record has
            // been read.
            fixture.Execute(db, "insert into SSCommon.STCompanyData (Id, Name, ContactGuid, EndDate) values (1, 'Lorvo', '" + Contact + "', '2099-12-31'); drop table SSCommon.STPostOfficeAddresses");
            var noAddresses = new Company(new SqlConnection(db));
            var partial = noAddresses.GetCurrent();
            Assert.Equal("Lorvo", partial.Data.Name);
            // PostOffice stays null, and exactly one failed result is recorded.
            Assert.Null(partial.PostOffice);
            var failed = noAddresses.ResultInfo.Single();
            Assert.False(failed.Succes);
            Assert.NotNull(failed.Exception);
        }
    }
}
