/*
 * Adds a Deliverys list to the product stock record; it is never initialized, so it starts null.
 */
using DordeTec.Lorvomex.ReservationAndDelivery.Model;
using System.Collections.Generic;

namespace DordeTec.Lorvomex.WareHause.Model
{
    public class WareHauseStockWithProductsAndDeliverys : WareHauseStockWithProducts
    {
        public List<InventoryDeliverys> Deliverys { get; set; }

    }
}
