/*
 * Flat data record pairing one warehouse with one product and holding four decimal stock
 * quantities for that pair, with no logic of its own; WareHauseStockOnDate derives from it.
 */
namespace DordeTec.Lorvomex.WareHause.Model
{
    public class WareHauseStock
    {
        /// <summary>
        /// Starts all four quantities at zero explicitly, though decimal properties would already
        /// default to zero.
        /// </summary>
        public WareHauseStock()
        {
            WareHauseInStock = decimal.Zero;
            WareHauseToSale = decimal.Zero;
            ReservationAmount = decimal.Zero;
            ReservationRepossessedAmount = decimal.Zero;
        }

        public int WareHauseId { get; set; }
        public string WareHause_Code { get; set; }
        public bool WareHause_IsDisabled { get; set; }
        public string WareHause_Name { get; set; }

        public int ProductId { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string ProductBarCode { get; set; }


        /// <summary>
        /// The four amounts are set independently; nothing here derives one from another or keeps
        /// them consistent.
        /// </summary>
        public decimal WareHauseInStock { get; set; }
        public decimal WareHauseToSale { get; set; }
        public decimal ReservationAmount { get; set; }
        public decimal ReservationRepossessedAmount { get; set; }
    }
}
