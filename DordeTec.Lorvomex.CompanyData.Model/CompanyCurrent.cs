/*
 * Mirrors Company with one record of each kind instead of lists; every property is a single
 * reference, null until assigned.
 */
namespace DordeTec.Lorvomex.CompanyData.Model {

    #region Class: CompanyCurrent
    public class CompanyCurrent {
        public CompanyMain Main { get; set; }
        public CompanyData Data { get; set; }
        public CompanyBankingAccounts BankingAccounts { get; set; }
        public CompanyContact Contact { get; set; }
        public CompanyPostOffice PostOffice { get; set; }
    }
    #endregion Class: CompanyCurrent

}
