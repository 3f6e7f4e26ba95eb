/*
 * Holds one bank account record as plain settable properties, with no validation or defaults
 * beyond the type defaults.
 */
namespace DordeTec.Lorvomex.CompanyData.Model {

    #region Class: CompanyBankingAccounts
    public class CompanyBankingAccounts {
        public int Id { get; set; }
        public System.Guid Guid { get; set; }
        public System.Guid BankingInfosGuid { get; set; }
        public string AccountNo { get; set; }
        public string BankName { get; set; }
        public string AccountName { get; set; }
        public int ElementId { get; set; }
        public System.Guid MainElementGuid { get; set; }
        public string SWIFT_BIC { get; set; }
        public bool Active { get; set; }
        public bool WhiteList { get; set; }
        /// <summary>
        /// WhiteListDate is a non-nullable DateTime, so an unset value reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        public System.DateTime WhiteListDate { get; set; }
    }
    #endregion Class: CompanyBankingAccounts

}
