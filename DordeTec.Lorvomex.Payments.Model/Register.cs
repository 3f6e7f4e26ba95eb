/*
 * Defines a register record with code, name, default payment form id, bank account fields and a
 * begin and end date. It also defines the RegistryType enum that both records map their integer
 * registry type onto.
 */
using System;

namespace DordeTec.Lorvomex.Payments.Model
{
    public class Register
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public int RegistryType {get; set ; }
        /// <summary>
        /// Uses the same mapping as the payment form record: 0, 1 and 2 map directly, and any other
        /// integer gives brak.
        /// </summary>
        public RegistryType RegistryTypeEnum
        {
            get { 
                switch (RegistryType)
                {
                    case 0: return Model.RegistryType.Kasa;
                    case 1: return Model.RegistryType.Bank;
                    case 2: return Model.RegistryType.Inne;
                    default: return Model.RegistryType.brak;
                }
            }
        }
        public int DefaultPaymentForm { get; set; }
        public int BankAccountId { get; set; }
        public string AccountNo { get; set; }
        public string SWIFT_BIC { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime BeginDate { get; set; }

    }
    /// <summary>
    /// The numeric values equal the integers the switches read, so a plain cast of 0 to 3 gives the
    /// same member.
    /// </summary>
    public enum RegistryType
    {
        Kasa = 0,
        Bank = 1,
        Inne = 2,
        brak= 3
    }
}
