/*
 * Pairs one Product with its list of ProductPrice entries; Prices is null until set.
 */
using System.Collections.Generic;

namespace DordeTec.Lorvomex.Products.Model
{
    public class ProductWithPrice
    {
        public Product Product { get; set; }
        public List<ProductPrice.Model.ProductPrice> Prices { get; set; }
    }
}
