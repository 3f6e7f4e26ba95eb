/*
 * Describes the header of a sales document as flat settable properties: document type, numbering,
 * dates, parties, money totals, currency rates, state flags and audit fields. Every property
 * except ExtendedFields carries a SqlType attribute naming its System.Data.SqlDbType, and
 * reflection can read that metadata from the property. Two constructors decide how ExtendedFields
 * starts, and no other code runs.
 */
using Connect.Adapter.ObjectPropertisAttributes;
using DordeTec.Lorvomex.Common.Model;
using System;
using System.Collections.Generic;
using System.Data;

namespace DordeTec.Lorvomex.SalesDocument.Model
{
    public class SalesDocumentHeader
    {
        /// <summary>
        /// ExtendedFields is still null when this body runs, so the ?? always takes its right side
        /// and the header starts with an empty, non-null list.
        /// </summary>
        public SalesDocumentHeader()
        {
            ExtendedFields = ExtendedFields ?? new List<ExtendedField>();
        }
        /// <summary>
        /// Stores the caller's list reference without copying it, so changes made through either
        /// reference show in both; passing null leaves ExtendedFields null, unlike the
        /// parameterless constructor.
        /// </summary>
        public SalesDocumentHeader(List<ExtendedField> extendedFields)
        {
            ExtendedFields = extendedFields;
        }
        /// <summary>
        /// SmallInt maps to short here, so values must fit in -32768 to 32767; the same range
        /// applies to BaseType, Period, Tag and every other short property.
        /// </summary>
        [SqlType(SqlDbType.SmallInt)]
        public short DocumentType { get; set; }
        [SqlType(SqlDbType.NVarChar)]
        public string DocumentTypeName { get; set; }
        [SqlType(SqlDbType.NVarChar)]
        public string DocumentTypeDesrcription { get; set; }
        [SqlType(SqlDbType.Int)]
        public int Id { get; set; }
        /// <summary>
        /// SalesGuid and the Guid property further down are separate values; the class neither
        /// links them nor fills either one.
        /// </summary>
        [SqlType(SqlDbType.UniqueIdentifier)]
        public Guid SalesGuid { get; set; }
        [SqlType(SqlDbType.Bit)]
        public bool IsActive { get; set; }
        [SqlType(SqlDbType.SmallInt)]
        public short BaseType { get; set; }
        [SqlType(SqlDbType.NVarChar)]
        public string DocumentTypeShortcut { get; set; }
        [SqlType(SqlDbType.NVarChar)]
        public string NumerationShortcut { get; set; }
        [SqlType(SqlDbType.Int)]
        public int NumberInNumeration { get; set; }
        [SqlType(SqlDbType.SmallInt)]
        public short Period { get; set; }
        [SqlType(SqlDbType.Int)]
        public int NumerationDepartmentId { get; set; }
        [SqlType(SqlDbType.Int)]
        public int KindId { get; set; }
        [SqlType(SqlDbType.Int)]
        public int CatalogId { get; set; }
        [SqlType(SqlDbType.SmallInt)]
        public short Tag { get; set; }
        [SqlType(SqlDbType.NVarChar)]
        public string DocumentNumber { get; set; }
        [SqlType(SqlDbType.NVarChar)]
        public string Name { get; set; }
        [SqlType(SqlDbType.NVarChar)]
        public string Description { get; set; }
        [SqlType(SqlDbType.NVarChar)]
        public string RecipientName { get; set; }
        [SqlType(SqlDbType.Int)]
        public int DepartmentId { get; set; }
        /// <summary>
        /// An unset DateTime holds DateTime.MinValue, which lies below the range SqlDbType.DateTime
        /// can store, so IssueDate, OperationDate and the other dates need real values before they
        /// reach such a column.
        /// </summary>
        [SqlType(SqlDbType.DateTime)]
        public DateTime IssueDate { get; set; }
        [SqlType(SqlDbType.DateTime)]
        public DateTime OperationDate { get; set; }
        [SqlType(SqlDbType.DateTime)]
        public DateTime InRegisterDate { get; set; }
        [SqlType(SqlDbType.Int)]
        public int BuyerId { get; set; }
        [SqlType(SqlDbType.Int)]
        public int BuyerAddressId { get; set; }
        [SqlType(SqlDbType.Int)]
        public int RecipientId { get; set; }
        [SqlType(SqlDbType.Int)]
        public int DeliveryAddressId { get; set; }
        [SqlType(SqlDbType.Bit)]
        public bool IsSettled { get; set; }
        [SqlType(SqlDbType.Bit)]
        public bool IsStoreSettled { get; set; }
        [SqlType(SqlDbType.NVarChar)]
        public string IsStoreSettledName { get; set; }
        [SqlType(SqlDbType.SmallInt)]
        public short ReservationType { get; set; }
        [SqlType(SqlDbType.NVarChar)]
        public string ReservationTypeName { get; set; }
        /// <summary>
        /// The attribute gives no precision or scale, and this class neither rounds nor limits
        /// Discount, Netto, Vat or any other decimal amount.
        /// </summary>
        [SqlType(SqlDbType.Decimal)]
        public decimal Discount { get; set; }
        [SqlType(SqlDbType.Int)]
        public int RegisterPaymentId { get; set; }
        [SqlType(SqlDbType.Int)]
        public int PaymentMethodId { get; set; }
        [SqlType(SqlDbType.DateTime)]
        public DateTime MaturityDate { get; set; }
        /// <summary>
        /// Netto, Vat, NettoInCurrency, GrossInCurrency and AmountToPay are independent setters;
        /// none is computed from the others or from the positions, so whoever fills them must keep
        /// them consistent.
        /// </summary>
        [SqlType(SqlDbType.Decimal)]
        public decimal Netto { get; set; }
        [SqlType(SqlDbType.Decimal)]
        public decimal Vat { get; set; }
        [SqlType(SqlDbType.Decimal)]
        public decimal NettoInCurrency { get; set; }
        [SqlType(SqlDbType.Decimal)]
        public decimal GrossInCurrency { get; set; }
        [SqlType(SqlDbType.SmallInt)]
        public short PriceKind { get; set; }
        [SqlType(SqlDbType.Int)]
        public int PriceTypeId { get; set; }
        [SqlType(SqlDbType.Int)]
        public int CorrectedDocumentId { get; set; }
        [SqlType(SqlDbType.Bit)]
        public bool FkExported { get; set; }
        [SqlType(SqlDbType.Bit)]
        public bool HmImported { get; set; }
        [SqlType(SqlDbType.SmallInt)]
        public short FiscalizationState { get; set; }
        [SqlType(SqlDbType.NVarChar)]
        public string Currency { get; set; }
        /// <summary>
        /// CurrencyRateVAT and CurrencyRateCIT are stored separately and applied nowhere here; the
        /// InCurrency totals are not derived from them.
        /// </summary>
        [SqlType(SqlDbType.Decimal)]
        public decimal CurrencyRateVAT { get; set; }
        [SqlType(SqlDbType.Decimal)]
        public decimal CurrencyRateCIT { get; set; }
        [SqlType(SqlDbType.NVarChar)]
        public string AccountingPattern { get; set; }
        [SqlType(SqlDbType.Int)]
        public int IssuerId { get; set; }
        [SqlType(SqlDbType.Int)]
        public int CreatedBy { get; set; }
        [SqlType(SqlDbType.DateTime)]
        public DateTime CreationDate { get; set; }
        [SqlType(SqlDbType.Int)]
        public int ModifiedBy { get; set; }
        [SqlType(SqlDbType.DateTime)]
        public DateTime ModificationDate { get; set; }
        [SqlType(SqlDbType.SmallInt)]
        public short RdfState { get; set; }
        [SqlType(SqlDbType.SmallInt)]
        public short eInvoiceState { get; set; }
        [SqlType(SqlDbType.Bit)]
        public bool IsNotIssued { get; set; }
        [SqlType(SqlDbType.Bit)]
        public bool Canceled { get; set; }
        [SqlType(SqlDbType.SmallInt)]
        public short CalculateVatMethod { get; set; }
        [SqlType(SqlDbType.Decimal)]
        public decimal AmountToPay { get; set; }
        [SqlType(SqlDbType.SmallInt)]
        public short DocumentStatus { get; set; }
        [SqlType(SqlDbType.NVarChar)]
        public string DocumentStatusDescription { get; set; }
        [SqlType(SqlDbType.Bit)]
        public bool FromFiscalReceipt { get; set; }
        [SqlType(SqlDbType.Bit)]
        public bool SplitPayment { get; set; }
        /// <summary>
        /// IsBuffor is a short typed as SmallInt rather than a bool, so it can hold more than two
        /// values.
        /// </summary>
        [SqlType(SqlDbType.SmallInt)]
        public short IsBuffor { get; set; }
        [SqlType(SqlDbType.UniqueIdentifier)]
        public Guid Guid { get; set; }
        [SqlType(SqlDbType.Int)]
        public int ElementId { get; set; }
        [SqlType(SqlDbType.Bit)]
        public bool IsCorrection { get; set; }
        [SqlType(SqlDbType.Bit)]
        public bool IsCorrectionMerged { get; set; }
        [SqlType(SqlDbType.Bit)]
        public bool HasCorection { get; set; }

        /// <summary>
        /// This is the only property with no SqlType attribute; it holds an empty list or the
        /// caller's list, which may be null, depending on which constructor ran.
        /// </summary>
        public List<ExtendedField> ExtendedFields { get; set; }
    }
}
