using DordeTec.Lorvomex.ReservationAndDelivery.Model;
using System;

namespace DordeTec.Lorvomex.ReservationAndDelivery.Model
{
    /// <summary>
    /// Extends the base delivery with the quantities and date contributed by one operation; the
    /// extra fields are dropped when the object is converted to a demand record.
    /// </summary>
    public class InventoryDeliverysWithOperation : InventoryDeliverys
    {
        /// <summary>
        /// Ilosc jaka dostarcza operacja dostawa/wz/odbior
        /// </summary>
        public decimal SalesQuantityFromOperation { get; set; }

        /// <summary>
        /// Data slugi dostawty przypisanej do operacji  dostawa/wz/odbior
        /// </summary>
        public DateTime DocumentDateFromOperation { get; set; }

        /// <summary>
        /// Dostarczana ilośc przypisana do realizacji rezerwacji w ramach partri lub buforu
        /// </summary>
        public decimal SalesQuantityFromReservation { get; set; }

        /// <summary>
        /// Dostarczana ilośc przypisana do realizacji własnych zasobów
        /// </summary>
        public decimal SalesQuantityFromWareHause { get; set; }
    }
}
