/*
 * Checks that product cards, product sets and set components are read back from the database with
 * every column mapped, and that extended fields follow the product dimension definitions. Each
 * test gets a fresh database from the shared fixture, registers a connection to it under one
 * context key, and builds its readers from that context. Rows are inserted with plain SQL before
 * any reader is built, so each assertion can be traced to a literal row in the test.
 */
using Backend.Tests.Fixture;
using DordeTec.Lorvomex;
using DordeTec.Lorvomex.Common.DAL;
using DordeTec.Lorvomex.Products.DAL;
using System.Data.SqlClient;
using System.Linq;
using Xunit;

namespace Backend.Tests.PricesProducts
{
    /// <summary>
    /// Product cards and product sets, read through 026 from the Lorvomex database. That database
    /// is one for the whole server, so each test inserts its own rows under its own ids.
    /// </summary>
    [Collection("SqlServer")]
    public class ProductTests
    {
        readonly SqlServerFixture fixture;
        readonly string cs;
        readonly Helper.ContextApp context;

        public ProductTests(SqlServerFixture fixture)
        {
            this.fixture = fixture;
            // xUnit builds the class once per test, so every test gets its own new database and
            // never sees another test's rows.
            cs = fixture.NewDatabase();
            // The readers take the context, not the connection string, so the connection is
            // registered first and then fetched back under the same key.
            Helper.ContextRepository.Register("PricesProducts.Product", new SqlConnection(cs));
            context = Helper.ContextRepository.Get("PricesProducts.Product");
        }

        [Fact]
        public void ProductCardIsReadByIdAndByCode()
        {
            // Product 101 has no FullNameId and no ModificationDate, while 102 has both and is
            // inactive. This way each nullable column is checked once as null and once with a
            // value.
            fixture.Execute(cs, @"
insert into Lorvomex.Products.Products ([Id], [Shortcut], [Name], [IsActive], [KindId], [Subtype], [FullNameId], [Super], [CreationDate], [ModificationDate], [UoM1ConversionFactor], [VatRateName], [VatRateNameValue]) values
 (101, N'P-101', N'Bolt M8', 1, 4, 2, null, 100, '2024-02-03', null, 0.5, N'23%', 23),
 (102, N'P-102', N'Nut M8', 0, 4, 2, 5, null, '2024-02-04', '2024-03-01', 1, N'8%', 8);");
            var products = new Products(context);

            var byId = products.Get_ById(101);
            Assert.True(byId.Succes, byId.Message);
            var product = byId.Object;
            Assert.Equal("P-101", product.Shortcut);
            Assert.Equal("Bolt M8", product.Name);
            Assert.True(product.IsActive);
            Assert.Equal(4, product.KindId);
            // Subtype compares as short and VatRateNameValue as double, so the literals are typed
            // to match the model properties.
            Assert.Equal((short)2, product.Subtype);
            Assert.Null(product.FullNameId);
            Assert.Equal(100, product.Super);
            Assert.Equal(new System.DateTime(2024, 2, 3), product.CreationDate);
            Assert.Null(product.ModificationDate);
            Assert.Equal(0.5, product.UoM1ConversionFactor);
            Assert.Equal("23%", product.VatRateName);
            Assert.Equal(23.0, product.VatRateNameValue);
            // Without LoadExtend the extended field list is empty rather than null. Compare the
            // last test, which loads the definitions first.
            Assert.Empty(product.ExtendedFields);

            var byCode = products.Get_ByCode("P-102");
            Assert.True(byCode.Succes, byCode.Message);
            Assert.Equal(102, byCode.Object.Id);
            Assert.Equal(new System.DateTime(2024, 3, 1), byCode.Object.ModificationDate);
            // An unknown code is not a failure: the result carries a null Object, so callers must
            // check it before use.
            Assert.Null(products.Get_ByCode("P-999").Object);
        }

        [Fact]
        public void ProductSetsAndTheirComponentsAreRead()
        {
            // Product 110 owns one active and one inactive set, and 111 owns one set. Component
            // product 120 sits in sets 201 and 203, so lookups by set and by product return
            // different groupings.
            fixture.Execute(cs, @"
insert into Lorvomex.Products.ProductAssemblys ([Id], [ProductId], [IsActive], [AssemblyCode], [AssemblyName]) values
 (201, 110, 1, N'S-1', N'Set one'), (202, 110, 0, N'S-2', N'Set two'), (203, 111, 1, N'S-3', N'Set three');
insert into Lorvomex.Products.ProductAssemblysComponents ([Id], [ProductAssemblyId], [ProductId], [ProductCode], [PRoductName], [Quantity]) values
 (301, 201, 120, N'C-120', N'Washer', 2.5), (302, 201, 121, N'C-121', N'Screw', 4), (303, 203, 120, N'C-120', N'Washer', 1);");
            var assemblies = new ProductAssembly(context);
            var components = new ProductAssemblyComponents(context);

            var ofProduct = assemblies.Get_ByProductId(110);
            Assert.True(ofProduct.Succes, ofProduct.Message);
            // Both sets of product 110 come back whatever their IsActive is. The ids are sorted
            // because the query order is not asserted.
            Assert.Equal(new[] { 201, 202 }, ofProduct.Object.Select(a => a.Id).OrderBy(i => i).ToArray());
            // Get_ById returns a list, hence Single to take the one set.
            var set = assemblies.Get_ById(202).Object.Single();
            Assert.Equal(110, set.ProductId);
            Assert.False(set.IsActive);
            Assert.Equal("S-2", set.AssemblyCode);
            Assert.Equal("Set two", set.AssemblyName);

            var ofSet = components.Get_ByAssemblyId(201);
            Assert.True(ofSet.Succes, ofSet.Message);
            Assert.Equal(new[] { 301, 302 }, ofSet.Object.Select(c => c.Id).OrderBy(i => i).ToArray());
            var component = components.Get_ById(301).Object.Single();
            Assert.Equal(201, component.ProductAssemblyId);
            Assert.Equal(120, component.ProductId);
            Assert.Equal("C-120", component.ProductCode);
            Assert.Equal("Washer", component.PRoductName);
            Assert.Equal(2.5m, component.Quantity);
            // A lookup by product crosses sets: it returns 301 from set 201 and 303 from set 203.
            Assert.Equal(new[] { 301, 303 }, components.Get_ByProductId(120).Object.Select(c => c.Id).OrderBy(i => i).ToArray());
        }

        [Fact]
        public void ExtendedFieldsAreThoseOfTheProductClassification()
        {
            // Adds three product columns and three dimension definitions. Two of them sit under
            // the products classification, and Region sits under the contractors classification,
            // so it must not show up on a product.
            fixture.Execute(cs, @"
ALTER TABLE Lorvomex.Products.Products ADD [Color] int;
ALTER TABLE Lorvomex.Products.Products ADD [ColorName] nvarchar(40);
ALTER TABLE Lorvomex.Products.Products ADD [Width] float;
INSERT INTO dbo.View_DimDefinitionsAssign (ClasGuid, DimSymbol, DimName, ElementKindId, DimCLRType, DimColumn, DimValColumn) VALUES
 (@products, 'Color', 'Colour', 9, '', 'Color', 'ColorName'),
 (@products, 'Width', 'Width', NULL, 'System.Double', 'Width', 'Width'),
 (@contractors, 'Region', 'Region', NULL, 'System.String', 'Region', 'Region');
INSERT INTO Lorvomex.Products.Products ([Id], [Shortcut], [Name], [Color], [ColorName], [Width]) VALUES (130, N'P-130', N'Panel', 3, N'Red', 12.5);",
                new SqlParameter("@products", ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_towarow_HMF),
                new SqlParameter("@contractors", ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_Kontrahentow));
            var products = new Products(context);
            // LoadExtend loads the definitions into this reader. It must run before Get_ById for
            // the rows to carry extended fields.
            products.LoadExtend();

            var fields = products.Get_ById(130).Object.ExtendedFields;

            Assert.Equal(new[] { "Color", "Width" }, fields.Select(f => f.Definition.ExtendedName).ToArray());
            // Color has an ElementKindId and a separate value column. Its ElementId therefore
            // comes from Color (3) and its StringValue from ColorName.
            Assert.Equal((3, "Red"), ((int)fields[0].ElementId, fields[0].StringValue));
            // Width has no element kind, so its Value is the raw Width column, typed by
            // System.Double.
            Assert.Equal(12.5, (double)fields[1].Value);
        }
    }
}
