-- The project's own database objects, run by the stand-in for SQL Server (stubs/SqlServer) after the ERP's
-- own tables (stubs/SqlServer/erp.sql): everything our SQL reads or writes outside the ERP's schemas
-- SSCommon, HM and CM: dr.*, the Lorvomex database (Lorvomex.Products.*), dbo.View_*.
-- Plain T-SQL CREATE TABLE with only the columns our SQL reads or writes, each with the SQL Server type that
-- gives the model's .NET type; a project view whose rows come from ERP tables nothing else needs is a plain table.
--
-- Which database an object goes into (see stubs/SqlServer/erp.sql): a statement goes into every database
-- (the ERP database the client connects to, under whatever name), unless it names its object with a three-part
-- name: CREATE TABLE [Lorvomex].[Products].[Products] (...) goes into the Lorvomex database only.
-- So write dr.* and dbo.View_* with two-part names and the Lorvomex database's objects with three-part names;
-- no USE is needed (a USE would send every later statement of this file into that database).
--
-- Each area adds its objects under its own marker.

-- == common-dictionaries ==

-- == company-contractors ==

-- == relations-repository ==

-- == orders-payments ==

-- == prices-products ==
CREATE TABLE dbo.View_ProductPrice (
    [id] int,
    [type] int,
    [ProductId] int,
    [ParameterKind] smallint,
    [Parameter] float,
    [PriceTypeId] smallint,
    [PriceKind] smallint,
    [Value] float,
    [Currency] nvarchar(3),
    [IsFollowBasePrice] bit,
    [DateFrom] datetime,
    [DateTo] datetime,
    [CreatedBy] int,
    [PriceTypeName] nvarchar(50)
);
CREATE TABLE [SellingPriceTypes] (
    [Id] int,
    [Name] nvarchar(50),
    [Symbol] nvarchar(10),
    [IsActive] bit
);
CREATE TABLE Lorvomex.Products.Products (
    [Id] int,
    [Subtype] smallint,
    [IsActive] bit,
    [KindId] int,
    [CatalogId] int,
    [Flag] smallint,
    [Tag] smallint,
    [Info] smallint,
    [Shortcut] nvarchar(40),
    [Name] nvarchar(255),
    [Barcode] nvarchar(40),
    [FullNameId] int,
    [SaleMethod] smallint,
    [PriceRecalculationMethod] smallint,
    [SupplyTemplate] nvarchar(40),
    [Super] int,
    [CreatedBy] int,
    [CreationDate] datetime,
    [ModifiedBy] int,
    [ModificationDate] datetime,
    [VatRateId] int,
    [PKWiU] nvarchar(40),
    [PCN] nvarchar(40),
    [FkAccount] nvarchar(40),
    [AccountingParameterType] nvarchar(40),
    [FiscalName] nvarchar(255),
    [UnitOfMeassure] nvarchar(10),
    [UoM1Symbol] nvarchar(10),
    [UoM1ConversionFactor] float,
    [UoM2Symbol] nvarchar(10),
    [UoM2ConversionFactor] float,
    [UnitOfMeassureDef] nvarchar(10),
    [ConversionFactorUoMDef] float,
    [DefaultUnitOfMeassure] smallint,
    [MinState] float,
    [MaxState] float,
    [Rounding] smallint,
    [IsPriceNegotiable] smallint,
    [AgriculturalPromotionFundId] int,
    [ConversionFactorKg] float,
    [ConversionFactorAUoMIntrastat] float,
    [AUoMIntrastat] nvarchar(10),
    [IntrastatConversionType] smallint,
    [ReverseCharge] smallint,
    [Mpp] bit,
    [JPK_V7] nvarchar(40),
    [VatRateName] nvarchar(10),
    [VatRateNameValue] float,
    [DictionaryElementId] int,
    [ElementId] int
);
CREATE TABLE Lorvomex.Products.ShortProduct (
    [Id] int,
    [IsActive] bit,
    [KindId] int,
    [CatalogId] int,
    [Shortcut] nvarchar(40),
    [Name] nvarchar(255),
    [Barcode] nvarchar(40),
    [SaleMethod] smallint,
    [PriceRecalculationMethod] smallint,
    [VatRateId] int,
    [PKWiU] nvarchar(40),
    [PCN] nvarchar(40)
);
CREATE TABLE Lorvomex.Products.ProductAssemblys (
    [Id] int,
    [ProductId] int,
    [IsActive] bit,
    [AssemblyCode] nvarchar(40),
    [AssemblyName] nvarchar(255)
);
CREATE TABLE Lorvomex.Products.ProductAssemblysComponents (
    [Id] int,
    [ProductAssemblyId] int,
    [ProductId] int,
    [ProductCode] nvarchar(40),
    [PRoductName] nvarchar(255),
    [Quantity] decimal(18, 4)
);

-- == reservations ==

-- == sales-documents ==

-- == warehouses ==

-- == connect-adapter ==
