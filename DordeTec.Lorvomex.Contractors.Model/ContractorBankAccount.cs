/*
 * A plain record for one bank account, carrying its own id and Guid plus the contractor's id,
 * Guid, account number and position. Either the number or the Guid can match an account to its
 * owner.
 */
namespace DordeTec.Lorvomex.Contractors.Model
{
    public class ContractorBankAccount
    {
        public int AccountId { get; set; }
        public System.Guid AccountGuid { get; set; }
        public bool IsDeafult { get; set; }
        public bool Active { get; set; }
        public string SWIFT_BIC { get; set; }
        public string BankAccountNumber { get; set; }
        public string BankName { get; set; }
        public short WhiteList { get; set; }
        /// <summary>
        /// Nullable, so an account may carry no date at all.
        /// </summary>
        public System.Nullable<System.DateTime> WhiteListDate { get; set; }
        public int Position { get; set; }
        public string AccountNo { get; set; }
        public string Description { get; set; }
        public int ContractorId { get; set; }
        public System.Guid ContractorGuid { get; set; }
        public string ContractorAccountNo { get; set; }
        public int ContractorPosition { get; set; }
        public System.Guid BankingInfosGuid { get; set; }
    }
}
