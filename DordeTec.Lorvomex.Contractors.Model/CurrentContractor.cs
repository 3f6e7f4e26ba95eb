/*
 * Holds one contractor with single objects rather than lists for the post-office address and the
 * contact, each with a Main counterpart. Beside these it keeps lists of delivery addresses,
 * additional contacts and bank accounts.
 */
using DordeTec.Lorvomex.Contractors.Model;
using System.Collections.Generic;
using DordeTec.Lorvomex.Common.Model;

namespace DordeTec.Lorvomex.Contractors.Model
{
    public class CurrentContractor
    {
        public CurrentContractor()
        {
            // Only Header, AdressDeliverys, PostOffice, Contacts and AdditionalContacts are
            // created here. contactMain, AdressDelivery, MainPostOffice, MainContacts and
            // BankAccounts stay null until a caller sets them.
            Header = new ContractorHeader();

            AdressDeliverys = new List<ContractorAdressDelivery>();

            PostOffice = new ContractorPostOffice();

            Contacts = new ContractorContact();

            AdditionalContacts = new List<ContractorAdditionalContact>();
        }
        public ContractorHeader Header { get; set; }

        public ContractorMainContact contactMain { get; set; }

        public List<ContractorAdressDelivery> AdressDeliverys { get; set; }
        public ContractorAdressDelivery AdressDelivery { get; set; }
        public ContractorPostOffice PostOffice { get; set; }
        public ContractorPostOffice MainPostOffice { get; set; }

        public ContractorContact Contacts { get; set; }
        public ContractorContact MainContacts { get; set; }

        public List<ContractorAdditionalContact> AdditionalContacts { get; set; }

        public List<ContractorBankAccount> BankAccounts { get; set; }
    }


}
