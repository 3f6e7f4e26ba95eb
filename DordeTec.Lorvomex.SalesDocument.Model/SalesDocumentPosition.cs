/*
 * Describes one line item of a sales document: product, quantities and units, prices and
 * discounts, VAT data, values, and correction links. Unlike the header, its properties carry no
 * SqlType attributes, and only the constructors contain code.
 */
using System;
using System.Collections.Generic;
using DordeTec.Lorvomex.Common.Model;

namespace DordeTec.Lorvomex.SalesDocument.Model
{
    public class SalesDocumentPosition
    {
        /// <summary>
        /// ExtendedFields is null when this body runs, so the ?? always yields a new empty list.
        /// </summary>
        public SalesDocumentPosition()
        {
            ExtendedFields = ExtendedFields ?? new List<ExtendedField>();
        }
        /// <summary>
        /// Keeps the caller's list reference without copying it, and keeps null if null is passed.
        /// </summary>
        public SalesDocumentPosition(List<ExtendedField> extendedFields)
        {
            ExtendedFields = extendedFields;
        }
        public int Id { get; set; }
        public int DocumentId { get; set; }
        public short OrdinalNumber { get; set; }
        public int ContractorId { get; set; }
        public int ProductId { get; set; }
        public string ProductShortcut { get; set; }
        public string Description { get; set; }
        public string PKWiU { get; set; }
        /// <summary>
        /// Quantity and EvidenceQuantity, like their two unit strings, are set independently, and
        /// no conversion between them happens here.
        /// </summary>
        public decimal Quantity { get; set; }
        public decimal EvidenceQuantity { get; set; }
        public string UnitOfMeasurement { get; set; }
        public string EvidenceUnitOfMeasurement { get; set; }
        public int PriceTypeId { get; set; }
        public decimal PriceListPriceInCurrency { get; set; }
        public decimal DiscountAmountInCurrency { get; set; }
        public decimal Discount { get; set; }
        public decimal PriceListPrice { get; set; }
        public decimal Price { get; set; }
        public decimal PriceInCurrency { get; set; }
        public int VatRateId { get; set; }
        public string VatRateName { get; set; }
        /// <summary>
        /// VatRateNameValue is a double while every amount is decimal, so combining it with
        /// ValueNet or Price needs an explicit cast and brings binary rounding.
        /// </summary>
        public double VatRateNameValue { get; set; }
        public string VatRateNameNormalize { get; set; }
        /// <summary>
        /// These are plain setters; nothing here derives ValueNet, ValueVat or the currency values
        /// from Price and Quantity.
        /// </summary>
        public decimal ValueNet { get; set; }
        public decimal ValueVat { get; set; }
        public decimal ValueNetInCurrency { get; set; }
        public decimal ValueGrossInCurrency { get; set; }
        public short ReservationType { get; set; }
        public bool ReverseCharge { get; set; }
        public string AccountingPattern { get; set; }
        public int VatRegister { get; set; }
        public Guid PositionGuid { get; set; }
        public string JPK_V7 { get; set; }
        public string PCN { get; set; }

        public Guid Guid { get; set; }

        public int ElementId { get; set; }
        public List<ExtendedField> ExtendedFields { get; set; }

        public short ProductType { get; set; }

        public short Compensation { get; set; }

        public int CorrectionPositionOf_Id { get; set; }
        public int CorrectionDocumentOf_Id { get; set; }
    }
}
