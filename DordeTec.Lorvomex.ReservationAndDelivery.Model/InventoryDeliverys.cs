using DordeTec.Lorvomex.Common.Model;
using System;
using System.Collections.Generic;

namespace DordeTec.Lorvomex.ReservationAndDelivery.Model
{
    /// <summary>
    /// Obiekt okreslający dostawę i jej stan na określony dzień
    /// </summary>
    public class InventoryDeliverys
    {
        /// <summary>
        /// The list is created here so callers can add extended fields without a null check.
        /// </summary>
        public InventoryDeliverys()
        {
            this.ExtendedFields = new List<ExtendedField>();
        }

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
        /// Symbol inventory na dostawie
        /// </summary>
        public string Delivery_InventoryCode { get; set; }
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
        /// Symbol produktu którego dotyczy dostawa
        /// </summary>
        public string Delivery_ProductCode { get; set; }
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
        public Guid? Guid { get; set; }
        /// <summary>
        /// Dedykowane pole przechowania identyfikator obiektu rezerwacji
        /// </summary>
        public int? ElementId { get; set; }
        /// <summary>
        /// Pole dodatkowe struktury
        /// </summary>
        public List<ExtendedField> ExtendedFields { get; set; }
    }

    public static class InventoryDeliverys_Mapper
    {
        /// <summary>
        /// Copies every field of the base delivery into a new demand record and starts Take at
        /// zero, meaning nothing is matched yet.
        /// </summary>
        public static InventoryDeliverysDemand ToInventoryDeliverysDemand( this InventoryDeliverys v )
        {
            // ExtendedFields is assigned by reference, so the demand record and the source
            // delivery share one list and a change through either shows in both.
            return new InventoryDeliverysDemand()
            {
                Delivery_AvailableQuantity = v.Delivery_AvailableQuantity,
                Delivery_AvailableValue = v.Delivery_AvailableValue,
                Delivery_Date = v.Delivery_Date,
                Delivery_guid = v.Delivery_guid,
                Delivery_Id = v.Delivery_Id,
                Delivery_InventoryCode = v.Delivery_InventoryCode,
                Delivery_InventoryId = v.Delivery_InventoryId,
                Delivery_IsExhausted = v.Delivery_IsExhausted,
                Delivery_IsIssued = v.Delivery_IsIssued,
                Delivery_IsQuantityReservation = v.Delivery_IsQuantityReservation,
                Delivery_Name = v.Delivery_Name,
                Delivery_Price = v.Delivery_Price,
                Delivery_ProductCode = v.Delivery_ProductCode,
                Delivery_ProductId = v.Delivery_ProductId,
                Delivery_StockQuantity = v.Delivery_StockQuantity,
                Delivery_StockValue = v.Delivery_StockValue,
                ElementId = v.ElementId,
                ExtendedFields = v.ExtendedFields,
                Guid = v.Guid,
                Take = 0m
            };
        }
        /// <summary>
        /// This overload is picked when the static type is InventoryDeliverysWithOperation; it
        /// still copies only the base fields, so SalesQuantityFromOperation,
        /// DocumentDateFromOperation, SalesQuantityFromReservation and SalesQuantityFromWareHause
        /// do not carry over.
        /// </summary>
        public static InventoryDeliverysDemand ToInventoryDeliverysDemand(this InventoryDeliverysWithOperation v)
        {
            // Any field added to InventoryDeliverys has to be added to this initializer and to the
            // one above, or the demand record leaves it at its default.
            return new InventoryDeliverysDemand()
            {
                Delivery_AvailableQuantity = v.Delivery_AvailableQuantity,
                Delivery_AvailableValue = v.Delivery_AvailableValue,
                Delivery_Date = v.Delivery_Date,
                Delivery_guid = v.Delivery_guid,
                Delivery_Id = v.Delivery_Id,
                Delivery_InventoryCode = v.Delivery_InventoryCode,
                Delivery_InventoryId = v.Delivery_InventoryId,
                Delivery_IsExhausted = v.Delivery_IsExhausted,
                Delivery_IsIssued = v.Delivery_IsIssued,
                Delivery_IsQuantityReservation = v.Delivery_IsQuantityReservation,
                Delivery_Name = v.Delivery_Name,
                Delivery_Price = v.Delivery_Price,
                Delivery_ProductCode = v.Delivery_ProductCode,
                Delivery_ProductId = v.Delivery_ProductId,
                Delivery_StockQuantity = v.Delivery_StockQuantity,
                Delivery_StockValue = v.Delivery_StockValue,
                ElementId = v.ElementId,
                ExtendedFields = v.ExtendedFields,
                Guid = v.Guid,
                Take = 0m
            };
        }
    }
}
