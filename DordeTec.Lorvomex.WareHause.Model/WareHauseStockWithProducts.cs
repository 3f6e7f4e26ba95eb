/*
 * Repeats the warehouse, product and quantity fields of WareHauseStock instead of deriving from
 * it, and adds a list of ExtendedField entries; code converting between the two shapes has to copy
 * each property by hand.
 */
using DordeTec.Lorvomex.Common.Model;
using System.Collections.Generic;

namespace DordeTec.Lorvomex.WareHause.Model
{
    public class WareHauseStockWithProducts
    {
        /// <summary>
        /// The list is created empty so callers can add entries without a null check, though the
        /// public setter can still replace it with null.
        /// </summary>
        public WareHauseStockWithProducts()
        {
            ExtendedFields = new List<ExtendedField>();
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

        public decimal WareHauseInStock { get; set; }
        public decimal WareHauseToSale { get; set; }
        public decimal ReservationAmount { get; set; }
        public decimal ReservationRepossessedAmount { get; set; }

        public List<ExtendedField> ExtendedFields { get; set; }
    }
}
