using System.Collections.Generic;
using System.Linq;

namespace DordeTec.Lorvomex.ReservationAndDelivery.Model
{
    /// <summary>
    /// Klasa dostepnych dostaw dostępna dla wskazanego produktu wraz ze zleceniem w wskazanym magazynie
    /// </summary>
    public class ProductDeliverysOnDemandQuantity
    {
        /// <summary>
        /// Deliverys starts as an empty list, so QuantityInDelivers gives 0 rather than throwing
        /// when no deliveries are added.
        /// </summary>
        public ProductDeliverysOnDemandQuantity()
        {
            // QuantityInDelivers sums over this list on every read; assigning null to Deliverys
            // makes that property throw.
            Deliverys = new List<InventoryDeliverysDemand>();
        }
        /// <summary>
        /// Nr Id kotraktu produktowego
        /// </summary>
        public int ProductId { get; set; }
        /// <summary>
        /// Symbol kotraktu produktowego
        /// </summary>
        public string ProductCode { get; set; }
        /// <summary>
        /// Nr Id magazynu 
        /// </summary>
        public int WareHauseId { get; set; }
        /// <summary>
        /// Symbol magazynu
        /// </summary>
        public string WareHauseCode { get; set; }
        /// <summary>
        /// Wyliczenie dostaw na dzien i godzine
        /// </summary>
        public System.DateTime OnDateState { get; set; }
        /// <summary>
        /// Ilosc zlecenia
        /// </summary>
        public decimal QuantityDemand { get; set; }
        /// <summary>
        /// Ilosc w stanie
        /// </summary>
        public decimal QuantityInDelivers => Deliverys.Sum(v => v.Delivery_AvailableQuantity);
        /// <summary>
        /// Czy zlecenie jest dostepne w ramach stanu
        /// </summary>
        public bool InStockAviable { get; set; }
        /// <summary>
        /// Lista dostaw
        /// </summary>
        public List<InventoryDeliverysDemand> Deliverys { get; set; }
    }

    /// <summary>
    /// Klasa dostepnej dostawy z informacja o sparowaniu do zlecenia
    /// </summary>
    public class InventoryDeliverysDemand : InventoryDeliverys
    {
        /// <summary>
        /// Quantity taken from this delivery towards the demand; both mappers set it to 0.
        /// </summary>
        public decimal Take { get; set; }
    }
}
