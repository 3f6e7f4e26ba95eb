/*
 * Groups one CompanyMain with lists of data, banking account, contact and post office records;
 * every list property may be null until a caller assigns it.
 */
namespace DordeTec.Lorvomex.CompanyData.Model {

    #region Class: Company
    public class Company {
        public CompanyMain Main { get; set; }
        public System.Collections.Generic.List<CompanyData> Data { get; set; }
        public System.Collections.Generic.List<CompanyBankingAccounts> BankingAccounts { get; set; }
        public System.Collections.Generic.List<CompanyContact> Contact { get; set; }
        public System.Collections.Generic.List<CompanyPostOffice> PostOffice { get; set; }
    }
    #endregion Class: Company

}
