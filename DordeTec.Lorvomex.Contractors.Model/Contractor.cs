/*
 * Holds one contractor as a header, a main-contact object and lists of delivery addresses,
 * post-office addresses, contacts and additional contacts. The constructor creates all six
 * properties, so a new instance has no null members and callers can add to the lists straight
 * away.
 */
using DordeTec.Lorvomex.Contractors.Model;
using System.Collections.Generic;
using DordeTec.Lorvomex.Common.Model;

namespace DordeTec.Lorvomex.Contractors.Model
{
    public class Contractor
    {
        public Contractor()
        {
           // The header made here has no constructor of its own, so its ExtendedFields list stays
           // null until set.
           Header = new ContractorHeader();
            AdressDeliverys = new List<ContractorAdressDelivery>();

            PostOffice = new List<ContractorPostOffice>();

            Contacts = new List<ContractorContact>();

            AdditionalContacts = new List<ContractorAdditionalContact>();

            ContactMainInfos = new ContractorMainContact();
        }

        public ContractorHeader Header { get; set; }

        public ContractorMainContact ContactMainInfos { get; set; }

        public List<ContractorAdressDelivery> AdressDeliverys { get; set; }

        public List<ContractorPostOffice> PostOffice { get; set; }

        public List<ContractorContact> Contacts { get; set; }

        public List<ContractorAdditionalContact> AdditionalContacts { get; set; }

    }


}
