using DordeTec.Lorvomex.Common.Model;
using System;
using System.Collections.Generic;

namespace DordeTec.Lorvomex.ReservationAndDelivery.Model
{
    /// <summary>
    /// Klasa identyfikacyjna rezerwacji-dostawy z zamowieniem
    /// </summary>
    public class ForeignOrderPositionReservationDelivery
    {
        /// <summary>
        /// One flat record that joins an order position, its reservation operation and the delivery
        /// behind it.
        /// </summary>
        public ForeignOrderPositionReservationDelivery()
        {
            // No initializer sets ExtendedFields before the constructor runs, so this always
            // creates a new empty list.
            this.ExtendedFields = this.ExtendedFields ?? new List<ExtendedField>();
        }

        /// <summary>
        /// Nr Id pozycji wiodącej struktury
        /// (z zamowienia)
        /// </summary>
        public int OrderId { get; set; }
        /// <summary>
        /// Nr Id zamowienia - dotyczy formy rozcięcie/rezerwacja/dostawa wzgl. przejscie 
        /// </summary>
        public int OrderPositionId { get; set; }
        /// <summary>
        /// Ilość źródłowa zamówienia z tabeli StructZC
        /// </summary>
        public double OrderPosition_Quantity { get; set; }
        /// <summary>
        /// Nr pozycji artykułu w zamówieniu
        /// </summary>
        public int OrderPositionOrdinal { get; set; }
        /// <summary>
        /// Czy to pozycja SET
        /// </summary>
        public int IsSet { get; set; }
        /// <summary>
        /// Nr Id pozycji nadrzędnej SET
        /// </summary>
        public int OwnerSetId { get; set; }


        /// <summary>
        /// Nr Id operacji z tabeli StructJmZC
        /// </summary>
        public int ReservationId { get; set; }
        /// <summary>
        /// Nr Id pozycji 
        /// </summary>
        public int ReservationPositionId { get; set; }
        /// <summary>
        /// Ilość z tabeli z oznaczeniem StructJmZC
        /// weryfikacja na podstawie jednostki miary StructZC
        /// </summary>
        public double ReservationPosition_Quantity { get; set; }


        /// <summary>
        /// Dostępna Ilość
        /// </summary>
        public decimal Delivery_AvailableQuantity { get; set; }
        /// <summary>
        /// Dostępna wartość
        /// </summary>
        public decimal Delivery_AvailableValue { get; set; }
        /// <summary>
        /// Data powstania dostawy
        /// </summary>
        public DateTime Delivery_Date { get; set; }
        /// <summary>
        /// Identyfikator dostawy
        /// </summary>
        public Guid Delivery_guid { get; set; }
        /// <summary>
        /// Nr id dostawy
        /// </summary>
        public int Delivery_Id { get; set; }
        /// <summary>
        /// Nr Id wyliczenia na dostawie
        /// </summary>
        public int Delivery_InventoryId { get; set; }
        /// <summary>
        /// Czy dostawa wyczerpana dla wyznaczonej daty 
        /// </summary>
        public bool Delivery_IsExhausted { get; set; }
        /// <summary>
        /// Czy dostawa rozchodowana (pełne zlecenie rezerwacji)
        /// </summary>
        public bool Delivery_IsIssued { get; set; }
        /// <summary>
        /// Czy dostawa przeznaczona do realizacji zlecenia 
        /// </summary>
        public bool Delivery_IsQuantityReservation { get; set; }
        /// <summary>
        /// Nazwa dostawy
        /// </summary>
        public string Delivery_Name { get; set; }
        /// <summary>
        /// Cena Netto z dostawy
        /// </summary>
        public decimal Delivery_Price { get; set; }
        /// <summary>
        /// Nr Id produktu którego dotyczy dostawa
        /// </summary>
        public int Delivery_ProductId { get; set; }
        /// <summary>
        /// Ilość ze stanu dostawy
        /// </summary>
        public decimal Delivery_StockQuantity { get; set; }
        /// <summary>
        /// Wartosc ze stanu dostawy
        /// </summary>
        public decimal Delivery_StockValue { get; set; }


        /// <summary>
        /// Dedykowane pole przechowania identyfikatora obiektu rezerwacji
        /// </summary>
        public Guid Guid { get; set; }
        /// <summary>
        /// Dedykowane pole przechowania identyfikator obiektu rezerwacji
        /// </summary>
        public int ElementId { get; set; }
        /// <summary>
        /// Nazwa magazynu dostawy
        /// </summary>
        public string WareHauseCode { get; set; }
        /// <summary>
        /// Pole dodatkowe struktury
        /// </summary>
        public List<ExtendedField> ExtendedFields { get; set; }
    }
}
