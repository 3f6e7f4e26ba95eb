/*
 * Holds the header data of one foreign order as plain settable properties: identifiers, numbering,
 * dates, buyer and recipient references, amounts in base and foreign currency, status values and
 * extended fields. Apart from the constructor, no member computes, validates or links values, so
 * keeping related fields consistent is left to whatever fills the object.
 */
using DordeTec.Lorvomex.Common.Model;
using System;
using System.Collections.Generic;

namespace DordeTec.Lorvomex.ForeignOrders.Model
{
    public class ForeignOrderHeader
    {
        public ForeignOrderHeader()
        {
            // The auto-property is still null when this runs, so a fresh empty list is always
            // assigned; an object initializer that sets ExtendedFields afterwards replaces it,
            // possibly with null.
            ExtendedFields = ExtendedFields ?? new List<ExtendedField>();
        }
        public int Id { get; set; }
        public short Flag { get; set; }
        public bool IsActive { get; set; }
        public short SubType { get; set; }
        public short Tag { get; set; }
        public int Kind { get; set; }
        public int Catalog { get; set; }
        public short Info { get; set; }
        public string DocumentNumber { get; set; }
        public string NumerationShortcut { get; set; }
        public int NumberInNumeration { get; set; }
        public short Period { get; set; }
        public int NumerationDepartmentId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// These four dates are nullable and start null, unlike InRegisterDate, CreationDate and
        /// ModificationDate, which read as DateTime.MinValue when never set.
        /// </summary>
        public DateTime? IssueDate { get; set; }
        public DateTime? OperationDate { get; set; }
        public DateTime? ReceiveDate { get; set; }
        public DateTime? MaturityDate { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// BuyerId, BuyerAddress and the recipient pair are plain numbers; nothing here ties them
        /// to the contractor objects held on ForeignOrder.
        /// </summary>
        public int BuyerId { get; set; }
        public int BuyerAddress { get; set; }
        public int RecipientId { get; set; }
        public int RecipientAddress { get; set; }
        public short IsSettled { get; set; }
        public short SettlementKind { get; set; }
        public double PaidUpAmount { get; set; }
        public double Discount { get; set; }
        public int? PaymentType { get; set; }
        /// <summary>
        /// Netto, Vat and Brutto are stored as given; no member derives one from the others, so
        /// changing one leaves the rest as they were.
        /// </summary>
        public double Netto { get; set; }
        public double Vat { get; set; }
        public double Brutto { get; set; }
        public string RecipientName { get; set; }
        public string DocumentSubtypeShortcut { get; set; }
        public short PriceKind { get; set; }
        public short PricesGroup { get; set; }
        public int CorrectedDocumentId { get; set; }
        public double DocumentAmount { get; set; }
        public short FkFlag { get; set; }
        public string Currency { get; set; }
        public double CurrencyRate { get; set; }
        public double DocumentProfit { get; set; }
        public int Receipt { get; set; }
        public string ForeignDocumentNumber { get; set; }
        public int DepartmentId { get; set; }
        public short StoreFlag { get; set; }
        public int? PaymentMethod { get; set; }
        public string AccountingPattern { get; set; }
        public DateTime InRegisterDate { get; set; }
        public short IsNotIssued { get; set; }
        public int Super { get; set; }
        public short Canceled { get; set; }
        public bool IsCanceled { get; set; }
        public int IssuerId { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreationDate { get; set; }
        public int ModifiedBy { get; set; }
        public DateTime ModificationDate { get; set; }
        public double NettoInCurrency { get; set; }
        public double GrossInCurrency { get; set; }
        public double TaxInCurrency { get; set; }
        public short RdfState { get; set; }
        public Guid Guid { get; set; }
        public Guid OrderGuid { get; set; }
        public string DocumentCode { get; set; }
        public short DocumentStatus { get; set; }
        public string DocumentStatusDescription { get; set; }
        public bool SplitPayment { get; set; }
        public List<ExtendedField> ExtendedFields { get; set; }
    }
}
