/*
 * Groups one order's header, its positions, and the buyer and recipient contractors with their
 * delivery addresses; every property starts null until assigned.
 */
using DordeTec.Lorvomex.Contractors.Model;
using System.Collections.Generic;

namespace DordeTec.Lorvomex.ForeignOrders.Model
{
    public class ForeignOrder
    {
        public ForeignOrderHeader Header { get; set; }
        public List<ForeignOrderPosition> Positions { get; set; }
        public CurrentContractor Buyer { get; set; }
        public ContractorAdressDelivery BuyerDelivery { get; set; }
        public CurrentContractor Reciver { get; set; }
        public ContractorAdressDelivery ReciverDelivery { get; set; }
    }
}
