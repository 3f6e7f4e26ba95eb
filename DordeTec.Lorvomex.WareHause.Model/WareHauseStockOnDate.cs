/*
 * Extends the warehouse-product stock record with two timestamps and two stock value amounts,
 * adding no behavior.
 */
using System;

namespace DordeTec.Lorvomex.WareHause.Model
{
    public class WareHauseStockOnDate : WareHauseStock
    {

        public DateTime OnSimpleDate { get; set; }
        public DateTime OnDate { get; set; }

        public decimal WareHauseToSaleStockValue { get; set; }

        public decimal WareHauseInStockStockValue { get; set; }
    }
}
