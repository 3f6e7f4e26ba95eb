using DordeTec.Lorvomex.Common.Model;
using System;
using System.Collections.Generic;

namespace DordeTec.Lorvomex.ReservationAndDelivery.Model
{
    /// <summary>
    /// Obiekt struktury rozcięcia użytego na pozycji magazynowej rozchodu wewnętrznego
    /// </summary>
    public class WareHauseOutPositionDelivery
    {
        /// <summary>
        /// The list is created here so ExtendedFields is never null on a new instance.
        /// </summary>
        public WareHauseOutPositionDelivery()
        {
            this.ExtendedFields = new List<ExtendedField>();
        }

        //         Nr id magazynu
        public int WareHauseId { get; set; }
        //         Nr id pozycji wz z tablicy WareHousePositions (dotyczy gdzie docbaseID odnosi do WZ=159)
        public int WareHausePositionId { get; set; }
        //         Obliczona ilosć tej operacji rozcięcia dla pozycji o wskazanym nr id
        public double WareHausePosition_Quantity { get; set; }
        //         Nr dotyczący id pozycji pozycji dostawy WarehauseDeliveris z informacjami o dostawie dla rozchodu
        public int WareHauseDeliveryId { get; set; }
        //         Obliczona ilość z dostawy WARDeliveris8
        public double WareHauseDelivery_Quantity { get; set; }
        //         Obliczona wartośc zakupu danego rozcięcia
        public double WareHauseDelivery_Value { get; set; }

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
        /// Only this class carries WareHauseCode; it is not copied by the mapper below, because
        /// InventoryDeliverys has no such field.
        /// </summary>
        public string WareHauseCode { get; set; }
        /// <summary>
        /// Symbol dostawy
        /// </summary>
        public string Delivery_InventoryCode { get; set; }

        /// <summary>
        /// Pole dodatkowe struktury
        /// </summary>
        public List<ExtendedField> ExtendedFields { get; set; }
    }
    /// <summary>
    /// Converts a warehouse issue position into a plain delivery; the WareHause* fields, including
    /// the double quantities and value, are not carried over.
    /// </summary>
    public static class WareHauseOutPositionDelivery_Mapper
    {
        /// <summary>
        /// Mapowanie obiektu
        /// </summary>
        public static InventoryDeliverys ToinventoryDeliverys(this WareHauseOutPositionDelivery e)
        {
            // ExtendedFields is passed by reference, so the new delivery shares the source's list.
            return new InventoryDeliverys
            {
                Delivery_AvailableQuantity = e.Delivery_AvailableQuantity,
                Delivery_AvailableValue = e.Delivery_AvailableValue,
                Delivery_Date = e.Delivery_Date,
                Delivery_guid = e.Delivery_guid,
                Delivery_Id = e.Delivery_Id,
                Delivery_InventoryCode = e.Delivery_InventoryCode,
                Delivery_InventoryId = e.Delivery_InventoryId,
                Delivery_IsExhausted = e.Delivery_IsExhausted,
                Delivery_IsIssued = e.Delivery_IsIssued,
                Delivery_IsQuantityReservation = e.Delivery_IsQuantityReservation,
                Delivery_Name = e.Delivery_Name,
                Delivery_Price = e.Delivery_Price,
                Delivery_ProductCode = e.Delivery_ProductCode,
                Delivery_ProductId = e.Delivery_ProductId,
                Delivery_StockQuantity = e.Delivery_StockQuantity,
                Delivery_StockValue = e.Delivery_StockValue,
                ElementId = e.ElementId,
                ExtendedFields = e.ExtendedFields,
                Guid = e.Guid
            };
        }
    }
}
