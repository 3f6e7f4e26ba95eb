/*
 * Holds one line of a foreign order as settable properties: product, quantity, prices and amounts,
 * VAT details, warehouse and sales settlement state, and reservation data with lists of
 * reservations, reservation deliveries and settlements. Apart from ExtendedFields, which the
 * constructor sets to an empty list, no member initializes, computes or checks a value.
 */
using DordeTec.Lorvomex.Common.Model;
using DordeTec.Lorvomex.ReservationAndDelivery.Model;
using System;
using System.Collections.Generic;

namespace DordeTec.Lorvomex.ForeignOrders.Model
{
    public class ForeignOrderPosition
    {
        public ForeignOrderPosition()
        {
            // As in the header, the property is still null here, so a new empty list is always
            // assigned; a later object initializer may replace it.
            ExtendedFields = ExtendedFields ?? new List<ExtendedField>();
        }
        public int Id { get; set; }
        public int IsSet { get; set; }
        public int OwnerSetId { get; set; }
        public short Flag { get; set; }
        public int DocumentId { get; set; }
        public short Ordinal { get; set; }
        public int BuyerId { get; set; }
        public int BuyerAddress { get; set; }
        public int RecipientId { get; set; }
        public int RecipientAddress { get; set; }
        public int ProductId { get; set; }
        public string ProductCode { get; set; }
        /// <summary>
        /// Non-nullable here, so an unset date reads as DateTime.MinValue, unlike the nullable
        /// IssueDate on the header.
        /// </summary>
        public DateTime IssueDate { get; set; }
        public double Quantity { get; set; }
        public short PricesGroup { get; set; }
        public double PriceBase { get; set; }
        public string Currency { get; set; }
        public double CurrencyPrice { get; set; }
        public double PriceBasePLN { get; set; }
        public double Price { get; set; }
        public double Netto { get; set; }
        public double Vat { get; set; }
        public double CountInPackage { get; set; }
        public string SettledInWarehouseStatusName { get; set; }
        public short SettledInWarehouseStatusId { get; set; }
        /// <summary>
        /// Typed decimal while Quantity and the other amounts are double, so arithmetic between
        /// them needs an explicit conversion.
        /// </summary>
        public decimal QuantitySettledInWarehouse { get; set; }
        public short DocumentSettlementStateId { get; set; }
        public string DocumentSettlementState { get; set; }
        public int DepartmentId { get; set; }
        public string DepartmentCode { get; set; }
        public int SuperKoryg { get; set; }
        public double GrossValue { get; set; }
        public double NettoInCurrency { get; set; }
        public double GrossInCurrency { get; set; }
        public int VatRate { get; set; }
        public string PositionProductCode { get; set; }
        public string PositionDescription { get; set; }
        public short ReverseCharge { get; set; }
        public int LongNameId { get; set; }
        public double ProductBasePrice { get; set; }
        public int OrderPositionSet_Id { get; set; }
        public string UnitOfMeasurement { get; set; }
        public int PriceTypeId { get; set; }
        public string ProductTypeName { get; set; }
        public int ProductTypeId { get; set; }
        public string VatRateName { get; set; }
        public double VatRateNameValue { get; set; }
        public List<ExtendedField> ExtendedFields { get; set; }
        public double ReservationAmmount { get; set; }
        public double ReservationRepossessedAmount { get; set; }
        public double ReservationValue { get; set; }
        /// <summary>
        /// This list and the three below are not initialized, so they stay null until assigned and
        /// must be checked before iterating.
        /// </summary>
        public List<Reservation> Reservation { get; set; }
        public List<ForeignOrderPositionReservationDelivery> ReservationDelivery { get; set; }
        public List<ForeignOrderPositionSettlements> WarehauseSettlement { get; set; }
        public List<ForeignOrderPositionSettlements> SalesSettlement { get; set; }
        /// <summary>
        /// Both remaining quantities are stored values; nothing recomputes them when Quantity or
        /// the settlement lists change.
        /// </summary>
        public double QuantityLefToSettledWarehause { get; set; }
        public double QuantityLefToReserved { get; set; }
        public short CompensationType { get; set; }
    }
}
