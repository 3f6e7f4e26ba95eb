/*
 * Describes one line of a warehouse document. It holds the parent document's keys, quantities,
 * prices and net values, each with a separate correcting counterpart, along with product and
 * contractor details and lists of reservations and deliveries. Like the header, it has no logic.
 */
using DordeTec.Lorvomex.Common.Model;
using DordeTec.Lorvomex.ReservationAndDelivery.Model;
using System;
using System.Collections.Generic;

namespace DordeTec.Lorvomex.WareHauseDocument.Model
{
    public class WareHauseDocumentPosition
    {
        public int Id { get; set; }
        /// <summary>
        /// The parent is named by both an int id and a Guid, and nothing here checks that the two
        /// match.
        /// </summary>
        public int WareHauseDocumentId { get; set; }
        public Guid WareHauseDocumentGuid { get; set; }

        public Guid WareHausePostionGuid { get; set; }
        /// <summary>
        /// The isCorrection flag and the Correcting* values are set independently; the class never
        /// derives one from the other.
        /// </summary>
        public bool isCorrection { get; set; }
        public int? CorrectionPosition { get; set; }
        public DateTime? IssueDate { get; set; }
        public int lp { get; set; }
        /// <summary>
        /// Quantities and prices are nullable doubles, so a missing value is null rather than zero.
        /// </summary>
        public double? Quantity { get; set; }
        public double? CorrectingQuantity { get; set; }
        public double? InputQuantity { get; set; }
        public double? CorrectingInputQuantity { get; set; }
        public string jm { get; set; }
        public string jmwp { get; set; }

        public string ProductCode { get; set; }
        public int? Productid { get; set; }
        public string ProductType { get; set; }
        public string ProductDescription { get; set; }
        public string GTU { get; set; }
        public double? NetValue { get; set; }
        public double? CorrectingNetValue { get; set; }

        public bool? IsBuffer { get; set; }
        public bool? Canceled { get; set; }

        /// <summary>
        /// IsActive is a plain bool that defaults to false, unlike the nullable IsBuffer and
        /// Canceled.
        /// </summary>
        public bool IsActive { get; set; }

        public string InventoryCode { get; set; }
        public double? PriceJm { get; set; }
        public double? CorrectingPriceJm { get; set; }
        public string ContractorCode { get; set; }

        public string ContractorName { get; set; }
        public string ContractorTaxId { get; set; }
        public Guid Guid { get; set; }
        public int? ElementId { get; set; }
        /// <summary>
        /// These three lists start as null until assigned.
        /// </summary>
        public List<ExtendedField> ExtendedFields { get; set; }
        public List<Reservation> Reservations { get; set; }
        public List<InventoryDeliverys> Deliverys { get; set; }
    }
}
