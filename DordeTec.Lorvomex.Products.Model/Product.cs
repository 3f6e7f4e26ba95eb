/*
 * Holds one product's full record as settable properties: identifiers, codes, tax and accounting
 * values, unit-of-measure pairs, stock limits and a list of extended fields. It has no logic
 * beyond a constructor that gives ExtendedFields an empty list, so callers fill and read it field
 * by field.
 */
using DordeTec.Lorvomex.Common.Model;
using System;
using System.Collections.Generic;

namespace DordeTec.Lorvomex.Products.Model
{
    public class Product
    {
        public int Id { get; set; }
        public Int16 Subtype { get; set; }
        public bool IsActive { get; set; }
        public int KindId { get; set; }
        public int CatalogId { get; set; }
        public Int16 Flag { get; set; }
        public Int16 Tag { get; set; }
        public Int16 Info { get; set; }
        public string Shortcut { get; set; }
        public string Name { get; set; }
        public string Barcode { get; set; }
        /// <summary>
        /// FullNameId and Super are nullable, so an absent value is null, whereas the plain int ids
        /// default to 0 when unset.
        /// </summary>
        public int? FullNameId { get; set; }
        public Int16 SaleMethod { get; set; }
        public Int16 PriceRecalculationMethod { get; set; }
        public string SupplyTemplate { get; set; }
        public int? Super { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreationDate { get; set; }
        /// <summary>
        /// Only the modification pair is nullable, so a product that has never been changed can
        /// carry null here; CreatedBy and CreationDate are value types and cannot be null.
        /// </summary>
        public int? ModifiedBy { get; set; }
        public DateTime? ModificationDate { get; set; }
        public int VatRateId { get; set; }
        public string PKWiU { get; set; }
        public string PCN { get; set; }
        public string FkAccount { get; set; }
        public string AccountingParameterType { get; set; }
        public string FiscalName { get; set; }
        public string UnitOfMeassure { get; set; }
        public string UoM1Symbol { get; set; }
        /// <summary>
        /// Each UoM symbol is paired with a double conversion factor, and nothing here checks that
        /// the factor is non-zero or matches its symbol.
        /// </summary>
        public double UoM1ConversionFactor { get; set; }
        public string UoM2Symbol { get; set; }
        public double UoM2ConversionFactor { get; set; }
        public string UnitOfMeassureDef { get; set; }
        public double ConversionFactorUoMDef { get; set; }
        public Int16 DefaultUnitOfMeassure { get; set; }
        /// <summary>
        /// MinState and MaxState are independent doubles, and the class does not require MinState
        /// to be at most MaxState.
        /// </summary>
        public double MinState { get; set; }
        public double MaxState { get; set; }
        public Int16 Rounding { get; set; }
        public Int16 IsPriceNegotiable { get; set; }
        public int AgriculturalPromotionFundId { get; set; }
        public double ConversionFactorKg { get; set; }
        public double ConversionFactorAUoMIntrastat { get; set; }
        public string AUoMIntrastat { get; set; }
        public Int16 IntrastatConversionType { get; set; }
        public Int16 ReverseCharge { get; set; }
        public bool Mpp { get; set; }
        public string JPK_V7 { get; set; }
        public string VatRateName { get; set; }
        public double VatRateNameValue { get; set; }
        public int DictionaryElementId { get; set; }
        public int ElementId { get; set; }
        public List<ExtendedField> ExtendedFields { get; set; }

        /// <summary>
        /// A new product starts with an empty, non-null ExtendedFields list so items can be added
        /// straight away, though the setter can still replace it with null.
        /// </summary>
        public Product()
        {
            ExtendedFields = new List<ExtendedField>();
        }
    }
}
