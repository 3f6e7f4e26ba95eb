/*
 * Holds one payment form record as plain settable properties, plus a read-only enum view of its
 * stored integer registry type.
 */
using System;

namespace DordeTec.Lorvomex.Payments.Model
{
    public class PaymentForms
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Client { get; set; }
        public Int64 Days { get; set; }
        public int RegistryType { get; set; }
        /// <summary>
        /// Recomputed on each read from RegistryType: 0, 1 and 2 give Kasa, Bank and Inne, and any
        /// other value, such as -1 or 7, falls to brak.
        /// </summary>
        public RegistryType RegistryTypeEnum
        {
            get
            {
                switch (RegistryType)
                {
                    case 0: return Model.RegistryType.Kasa;
                    case 1: return Model.RegistryType.Bank;
                    case 2: return Model.RegistryType.Inne;
                    default: return Model.RegistryType.brak;
                }
            }
        }
        public bool Active { get; set; }
    }
}
