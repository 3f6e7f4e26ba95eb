namespace DordeTec.Lorvomex.ProductPrice.Model
{
    /// <summary>
    /// One selling price type: its id, name, symbol and whether it is active.
    /// </summary>
    public class SellingPriceTypes
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Symbol { get; set; }
        public bool IsActive { get; set; }
    }
}
