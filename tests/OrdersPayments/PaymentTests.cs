/*
 * Reads payment forms and payment registers through the PaymentForms and PaymentRegistries DAL
 * objects on a fresh database. Form and RegisterWithBank insert rows through parameters: Form
 * fixes Days 14, RegistryType 1 and Active 1, and RegisterWithBank fixes type 1 and default form
 * 3, building the code and account number from the id and account. The tests expect
 * PaymentForms.GetBy to try the client before the id, and GetCurrentBankInfo to return the
 * register with only the bank account whose date range holds today. An unknown id fails in GetBy
 * but succeeds with no object in GetCurrentBankInfo.
 */
using Backend.Tests.Fixture;
using DordeTec.Lorvomex.Payments.DAL;
using RegistryType = DordeTec.Lorvomex.Payments.Model.RegistryType;
using System;
using System.Data.SqlClient;
using Xunit;

namespace Backend.Tests.OrdersPayments
{
    /// <summary>
    /// The payment form and the payment register of a document, read the way the sales view model
    /// reads them (a DAL object on the context's connection), from rows each test inserts.
    /// </summary>
    [Collection("SqlServer")]
    public class PaymentTests
    {
        readonly SqlServerFixture fixture;
        readonly string cs;

        public PaymentTests(SqlServerFixture fixture)
        {
            this.fixture = fixture;
            cs = fixture.NewDatabase();
        }

        /// <summary>
        /// Inserts one active payment form of 14 days; client is the owning client, 0 in most
        /// calls.
        /// </summary>
        void Form(int id, int client, string name) => fixture.Execute(cs,
            "INSERT INTO dbo.View_PaymentForms (Id, Name, Client, Days, RegistryType, Active) VALUES (@Id, @Name, @Client, 14, 1, 1)",
            new SqlParameter("@Id", id), new SqlParameter("@Name", name), new SqlParameter("@Client", client));

        /// <summary>
        /// Null arguments are sent as DBNull.Value, as SqlParameter needs; the code is "R" plus the
        /// id and the account number "PL" plus the account, e.g. account 11 gives "PL11".
        /// </summary>
        void RegisterWithBank(int id, int? account, DateTime? begin, DateTime? end) => fixture.Execute(cs,
            "INSERT INTO dbo.View_PaymentRegisterWithBank (Id, Code, Name, RegistryType, DefaultPaymentForm, BankAccountId, AccountNo, SWIFT_BIC, BeginDate, EndDate)" +
            " VALUES (@Id, @Code, N'Rejestr', 1, 3, @Account, @AccountNo, 'BANKPLPW', @Begin, @End)",
            new SqlParameter("@Id", id), new SqlParameter("@Code", "R" + id), new SqlParameter("@Account", (object)account ?? DBNull.Value),
            new SqlParameter("@AccountNo", account == null ? (object)DBNull.Value : "PL" + account),
            new SqlParameter("@Begin", (object)begin ?? DBNull.Value), new SqlParameter("@End", (object)end ?? DBNull.Value));

        [Fact]
        public void GetByReturnsTheMappedPaymentForm()
        {
            Form(4, 0, "Przelew 14 dni");

            var result = new PaymentForms(new SqlConnection(cs)).GetBy(4);

            Assert.True(result.Succes, result.Message);
            var form = result.Object;
            // Days comes back as a long, and RegistryType 1 maps to RegistryType.Bank.
            Assert.Equal((4, "Przelew 14 dni", 0, 14L, RegistryType.Bank, true), (form.Id, form.Name, form.Client, form.Days, form.RegistryTypeEnum, form.Active));
        }

        [Fact]
        public void GetByTriesTheClientBeforeTheIdAndGivesAnEmptyResultWhenBothMiss()
        {
            // Form 5 belongs to client 7 and form 7 to client 0, so GetBy(7) could match either.
            Form(5, 7, "klienta 7");
            Form(7, 0, "forma 7");
            var dal = new PaymentForms(new SqlConnection(cs));

            // The client match wins, giving form 5's name and not form 7's.
            Assert.Equal("klienta 7", dal.GetBy(7).Object.Name);
            var none = dal.GetBy(99);
            // With neither id nor client 99, the result holds no object and reports failure.
            Assert.Null(none.Object);
            Assert.False(none.Succes);
        }

        [Fact]
        public void GetCurrentBankInfoReturnsTheRegisterWithItsCurrentBankAccount()
        {
            // Three account rows for register 1: ended a year ago, running from a year ago to a
            // year ahead, and starting next year; only account 11 covers today.
            RegisterWithBank(1, 10, DateTime.Today.AddYears(-3), DateTime.Today.AddYears(-1));
            RegisterWithBank(1, 11, DateTime.Today.AddYears(-1), DateTime.Today.AddYears(1));
            RegisterWithBank(1, 12, DateTime.Today.AddYears(1), DateTime.Today.AddYears(2));

            var result = new PaymentRegistries(new SqlConnection(cs)).GetCurrentBankInfo(1);

            Assert.True(result.Succes, result.Message);
            var register = result.Object;
            // EndDate is taken from the current account row, a year from today.
            Assert.Equal((1, "R1", RegistryType.Bank, 3, 11, "PL11", "BANKPLPW", DateTime.Today.AddYears(1)),
                (register.Id, register.Code, register.RegistryTypeEnum, register.DefaultPaymentForm, register.BankAccountId, register.AccountNo, register.SWIFT_BIC, register.EndDate));
        }

        [Fact]
        public void RegisterLookupsKeepARegisterWithoutBankAndReadTheBankTextOnlyForBankInfo()
        {
            // Register 2 has no account and no dates at all.
            RegisterWithBank(2, null, null, null);
            RegisterWithBank(4, 20, DateTime.Today.AddYears(-2), DateTime.Today.AddYears(-1));
            // Account 21 is open-ended but begins next year, so register 4 has no current account.
            RegisterWithBank(4, 21, DateTime.Today.AddYears(1), null);
            fixture.Execute(cs, "INSERT INTO dbo.View_PaymentRegistries (Id, Code, Name, RegistryType, DefaultPaymentForm) VALUES (3, 'KASA', N'Kasa główna', 0, 1)");
            var dal = new PaymentRegistries(new SqlConnection(cs));

            var cash = dal.GetCurrentBankInfo(2).Object;
            // Without an account, BankAccountId comes back as 0 while AccountNo stays null.
            Assert.Equal((2, 0, null), (cash.Id, cash.BankAccountId, cash.AccountNo));
            // Accounts ended or not yet begun: the register still comes back, without an account.
            var noCurrent = dal.GetCurrentBankInfo(4).Object;
            Assert.Equal((4, "R4", 0, null), (noCurrent.Id, noCurrent.Code, noCurrent.BankAccountId, noCurrent.AccountNo));

            var plain = dal.Get_ById(3);
            Assert.Equal(("KASA", RegistryType.Kasa), (plain.Object.Code, plain.Object.RegistryTypeEnum));
            // Register 2 exists only in the bank view, so the plain lookup by id finds nothing.
            Assert.Null(dal.Get_ById(2).Object);

            // Unlike PaymentForms.GetBy, an unknown register is a success with a null object.
            var unknown = dal.GetCurrentBankInfo(99);
            Assert.True(unknown.Succes, unknown.Message);
            Assert.Null(unknown.Object);
        }
    }
}
