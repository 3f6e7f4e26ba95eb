/*
 * Bundles one warehouse document's header, contractor, delivery address and position list into one
 * object. Nothing is initialized here, so each property stays null until assigned.
 */
using DordeTec.Lorvomex.Common.Model;
using DordeTec.Lorvomex.Contractors.Model;
using System.Collections.Generic;

namespace DordeTec.Lorvomex.WareHauseDocument.Model
{
    public class WareHauseDocument
    {
        public WareHauseDocumentHeader Header { get; set; }
        public ContractorHeader Contractor { get; set; }
        public ContractorAdressDelivery DeliveryAdress { get; set; }
        public List<WareHauseDocumentPosition> Positions { get; set; }
    }
    
}
