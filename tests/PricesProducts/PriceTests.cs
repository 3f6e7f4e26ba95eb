/*
 * Reads prices and price types through Price and SellingPriceTypes, on a context registered for a
 * fresh database the constructor seeds. Five price rows cover products 10, 11 and 12 across types
 * 1 and 2, and only rows 2, 3 and 4 have no DateTo; three selling price types are added, type 3
 * inactive. The tests expect current to mean DateTo is null, the price type symbol to be joined in
 * from SellingPriceTypes, and PriceType.PriceTypeGet to map a code to its label, "None." for an
 * unmapped code.
 */
using Backend.Tests.Fixture;
using DordeTec.Lorvomex;
using DordeTec.Lorvomex.ProductPrice.DAL;
using System.Data.SqlClient;
using System.Linq;
using Xunit;

namespace Backend.Tests.PricesProducts
{
    /// <summary>
    /// Current product prices and the price types, read through 024 from rows inserted here.
    /// </summary>
    [Collection("SqlServer")]
    public class PriceTests
    {
        readonly Helper.ContextApp context;

        public PriceTests(SqlServerFixture fixture)
        {
            string cs = fixture.NewDatabase();
            fixture.Execute(cs, @"
insert into dbo.View_ProductPrice ([id], [type], [ProductId], [ParameterKind], [Parameter], [PriceTypeId], [PriceKind], [Value], [Currency], [IsFollowBasePrice], [DateFrom], [DateTo], [CreatedBy], [PriceTypeName]) values
 (1, 0, 10, 2, 1.5, 1, 3, 9.5, N'PLN', 0, '2023-01-01', '2023-12-31', 7, N'Price A'),
 (2, 0, 10, 2, 1.5, 1, 3, 12.25, N'PLN', 1, '2024-01-01', null, 7, N'Price A'),
 (3, 0, 10, 0, 0, 2, 3, 11, N'PLN', 0, '2024-01-01', null, null, N'Price B'),
 (4, 0, 11, 0, 0, 1, 3, 20, N'EUR', 0, '2024-01-01', null, null, N'Price A'),
 (5, 0, 12, 0, 0, 1, 3, 30, N'PLN', 0, '2023-01-01', '2023-06-30', null, N'Price A');
insert into [SellingPriceTypes] ([Id], [Name], [Symbol], [IsActive]) values
 (1, N'Retail', N'A', 1), (2, N'Wholesale', N'B', 1), (3, N'Old', N'C', 0);");
            // Every test instance registers this same fixed key with its own new database and
            // reads the context back at once.
            Helper.ContextRepository.Register("PricesProducts.Price", new SqlConnection(cs));
            context = Helper.ContextRepository.Get("PricesProducts.Price");
        }

        [Fact]
        public void CurrentPriceOfAProductAndTypeIsItsOpenRowWithItsLabel()
        {
            // Arguments are price type, then product: rows 1 and 2 are both type 1 for product 10,
            // and row 1 closed at the end of 2023, so row 2 is returned.
            var result = new Price(context).Get_CurrentPriceProduct(1, 10);

            Assert.True(result.Succes, result.Message);
            var price = result.Object;
            Assert.Equal(2, price.id);
            Assert.Equal(10, price.ProductId);
            // Type and kind ids come back as short values.
            Assert.Equal((short)1, price.PriceTypeId);
            Assert.Equal((short)2, price.ParameterKind);
            Assert.Equal((short)3, price.PriceKind);
            Assert.Equal(1.5, price.Parameter);
            Assert.Equal(12.25, price.Value);
            Assert.Equal("PLN", price.Currency);
            Assert.True(price.IsFollowBasePrice);
            Assert.Equal(new System.DateTime(2024, 1, 1), price.DateFrom);
            Assert.Null(price.DateTo);
            Assert.Equal(7, price.CreatedBy);
            Assert.Equal("Price A", price.PriceTypeName);
            // The symbol "A" was not inserted with the price; it comes from SellingPriceTypes row
            // 1.
            Assert.Equal("A", price.PriceTypeSymbol);
        }

        [Fact]
        public void OnlyPricesWithNoDateToAreCurrent()
        {
            var price = new Price(context);

            // Product 10 has open rows 2 (type 1) and 3 (type 2); row 1 is closed, and ids are
            // sorted since no order is asserted.
            var ofProduct = price.Get_PriceCurrentProduct(10);
            Assert.True(ofProduct.Succes, ofProduct.Message);
            Assert.Equal(new[] { 2, 3 }, ofProduct.Object.Select(p => p.id).OrderBy(i => i).ToArray());

            // Type 1 has open rows 2 (product 10) and 4 (product 11); row 5 closed at mid-2023.
            var ofType = price.Get_PriceCurrentProductList(1);
            Assert.True(ofType.Succes, ofType.Message);
            Assert.Equal(new[] { 2, 4 }, ofType.Object.Select(p => p.id).OrderBy(i => i).ToArray());

            // Product 12 has only a closed row, which gives success with a null object.
            var closedOnly = price.Get_CurrentPriceProduct(1, 12);
            Assert.True(closedOnly.Succes, closedOnly.Message);
            Assert.Null(closedOnly.Object);
        }

        [Fact]
        public void PriceTypesAreReadByIdSymbolAndActivity()
        {
            var types = new SellingPriceTypes(context);

            var byId = types.Get_ById(2);
            Assert.True(byId.Succes, byId.Message);
            Assert.Equal("Wholesale", byId.Object.Name);
            Assert.Equal("B", byId.Object.Symbol);
            Assert.True(byId.Object.IsActive);

            var bySymbol = types.Get_BySymbol("C");
            Assert.Equal(3, bySymbol.Object.Id);
            // An unknown symbol gives a null object rather than an exception.
            Assert.Null(types.Get_BySymbol("Z").Object);

            // Only type 3 was inserted inactive.
            Assert.Equal(new[] { 3 }, types.Get_ByIsActive(false).Object.Select(t => t.Id).ToArray());
            Assert.Equal(new[] { 1, 2, 3 }, types.Get().Object.Select(t => t.Id).OrderBy(i => i).ToArray());
        }

        [Theory]
        [InlineData(1, "A")]
        [InlineData(7, "None.")]
        public void PriceTypeCodesGetTheirLabels(int code, string label)
        {
            // PriceTypeGet takes no context: code 1 maps to "A" and code 7 to "None.", and
            // PriceTypeId keeps the code given either way.
            var type = PriceType.PriceTypeGet(code);

            Assert.Equal(code, type.PriceTypeId);
            Assert.Equal(label, type.PriceTypeSymbol);
        }
    }
}
