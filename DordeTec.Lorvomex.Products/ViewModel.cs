/*
 * Holds a SQL Server connection, either passed in by the caller or newly created, and nests a form
 * type that groups a product with its price and selling price types.
 */
using DordeTec.Lorvomex.ProductPrice.Model;
using DordeTec.Lorvomex.Products.Model;
using System.Data.SqlClient;

namespace DordeTec.Lorvomex.Products
{
    public class ViewModel
    {
        private SqlConnection connection { get; set; }
        public ViewModel()
        {
            // The property is still null at this point, so this always creates a new SqlConnection
            // with no connection string set.
            this.connection = this.connection ?? new SqlConnection();
        }

        public ViewModel(SqlConnection connection)
        {
            this.connection = connection;
        }

        public class ProductForm
        {
            public Product ProductView { get; set; }
            public DordeTec.Lorvomex.ProductPrice.Model.ProductPrice Price { get; set; }
            public SellingPriceTypes SellingPriceTypes { get; set; }
        }

    }

}
