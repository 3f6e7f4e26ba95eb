/*
 * Holds one sales document as a header, its positions, buyer and receiver contractors with
 * delivery addresses, and payment register and forms, with no logic of its own.
 */
using System.Collections.Generic;
using DordeTec.Lorvomex.Contractors.Model;
using DordeTec.Lorvomex.Payments.Model;

namespace DordeTec.Lorvomex.SalesDocument.Model
{

    public class SalesDocument {

        /// <summary>
        /// Every property gets its own new instance, so no part starts null and Buyer and Reciver
        /// never share an object; setters may still replace any part, null included.
        /// </summary>
        public SalesDocument()
        {
            Header = new SalesDocumentHeader();
            Positions = new List<SalesDocumentPosition>();
            Buyer = new CurrentContractor();
            BuyerDelivery = new ContractorAdressDelivery();
            Reciver = new CurrentContractor();
            ReciverDelivery = new ContractorAdressDelivery();
            PaymentRegister = new Register();
            PaymentForms = new PaymentForms();
        }
        public Register PaymentRegister { get; set; }
        public PaymentForms PaymentForms { get; set; }
        public SalesDocumentHeader Header { get; set; }
        public List<SalesDocumentPosition> Positions { get; set; }
        public CurrentContractor Buyer { get; set; }
        public ContractorAdressDelivery BuyerDelivery { get; set; }
        public CurrentContractor Reciver { get; set; }
        public ContractorAdressDelivery ReciverDelivery { get; set; }
        
    }
}
