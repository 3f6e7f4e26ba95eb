/*
 * Carries a subset of Product's properties: id, active flag, kind and catalog ids, code fields,
 * sale and price-recalculation settings and VAT rate id, for nesting inside the assembly compose
 * types.
 */
using System;

namespace DordeTec.Lorvomex.Products.Model
{
    public class ShortProduct
    {
        public int Id { get; set; }
        public bool IsActive { get; set; }
        public int KindId { get; set; }
        public int CatalogId { get; set; }
        public string Shortcut { get; set; }
        public string Name { get; set; }
        public string Barcode { get; set; }
        public Int16 SaleMethod { get; set; }
        public Int16 PriceRecalculationMethod { get; set; }
        public int VatRateId { get; set; }
        public string PKWiU { get; set; }
        public string PCN { get; set; }
    }
}
