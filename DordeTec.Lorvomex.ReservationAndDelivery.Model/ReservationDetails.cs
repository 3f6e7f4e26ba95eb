using System;

namespace DordeTec.Lorvomex.ReservationAndDelivery.Model
{
    /// <summary>
    /// Obiekt klasy rezerwacji
    /// </summary>
    public class ReservationDetails
    {
        /// <summary>
        /// Id obiektu rezerwacji
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Typ rezerwacji
        /// </summary>
        public short Type { get; set; }
        /// <summary>
        /// Nr Id głowy zlecenia do którego przypisano zlecenie
        /// </summary>
        public int ReservationId { get; set; }
        /// <summary>
        /// Nr Id operacji na dostawie dla zlecenia
        /// </summary>
        public int DeliveryId { get; set; }
        /// <summary>
        /// Nr Id produktu którego dotyczy zlecenie
        /// </summary>
        public int ProductId { get; set; }
        /// <summary>
        /// Ilość zarezerwowana
        /// </summary>
        public decimal Quantity { get; set; }
        /// <summary>
        /// Wartość zarezerwowana
        /// </summary>
        public decimal Amount { get; set; }
        /// <summary>
        /// Ilość unieważniona
        /// </summary>
        public decimal RepossessedQuantity { get; set; }
        /// <summary>
        /// Data rezerwacji
        /// </summary>
        public DateTime ReservationDate { get; set; }
        /// <summary>
        /// Nazwa dostawy z głowy zlecenia
        /// </summary>
        public string DeliveryName { get; set; }
        /// <summary>
        /// Kod produktu zleceniowego
        /// </summary>
        public string ProductCode { get; set; }
    }
}
