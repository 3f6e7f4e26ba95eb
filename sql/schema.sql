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
-- The dimensions (extended fields) assigned to each classification, one row per dimension: ElementKindId > 0
-- marks a dictionary dimension; DimColumn / DimValColumn name the id or value column and the text column in
-- the value table SSCommon.<ClasTableNamePrefix><ClasTableName> and in the rows of the texts that read it.
CREATE TABLE dbo.View_DimDefinitionsAssign (ClasId int, ClasGuid uniqueidentifier, ClasClasificationsDefId int,
    ClasTypeName nvarchar(255), ClasTableName nvarchar(128), ClasTableNamePrefix nvarchar(128), DimSymbol nvarchar(128),
    DimName nvarchar(255), DimGuid uniqueidentifier, Guid uniqueidentifier, ElementKindGuid uniqueidentifier,
    ElementKindId int, DimCLRType nvarchar(255), DimActive bit, DimVisible bit, DimColumn nvarchar(128),
    DimValColumn nvarchar(128));

-- == company-contractors ==
CREATE TABLE dbo.View_ContractorHeader (ContractorPosition int, ContractorId int, ContractorGuid uniqueidentifier, Shortcut nvarchar(50), NaturalPerson smallint, NIP nvarchar(20), PESEL nvarchar(20), REGON nvarchar(20), NIP_UE nvarchar(20), Note nvarchar(200), ContactGuid uniqueidentifier, BankingInfoGuid uniqueidentifier, LimitFlag bit, LimitAmount float, LimitCurrency nvarchar(3), VIES bit, Negotiation bit, VATPayerActive bit, LinkedUnit bit, MainElement uniqueidentifier, MainPerson uniqueidentifier, ZnacznikFk_Code nvarchar(50), ZnacznikFk_Id int, HmZnacznikKh_Id int, HmZnacznikKh_Code nvarchar(50), HmZnacznikKh_Name nvarchar(100), IsActive bit, ContractorAccountNo nvarchar(50));

-- == relations-repository ==
-- 015's relation texts: one row per related document, RelationKind = the text's name without TSQL_MVVM_Relation_.
CREATE TABLE dbo.View_Relation (RelationKind nvarchar(20) NOT NULL, DocumentId int NOT NULL, Oid int NOT NULL, DocumentNumber nvarchar(50) NULL,
    IssueDate datetime NULL, SaleDate datetime NULL, OperationDate datetime NULL, BuyerOid int NULL, RecipientOid int NULL,
    Type nvarchar(10) NOT NULL, IsActive bit NULL, IsCanceled bit NULL, InBuffer bit NULL)
CREATE TABLE dr.Documents (id int NOT NULL PRIMARY KEY, guid uniqueidentifier NOT NULL UNIQUE, number nvarchar(50) NULL)
CREATE TABLE dr.Attachments (id int IDENTITY(1,1) PRIMARY KEY, guid uniqueidentifier NOT NULL UNIQUE, Version int NOT NULL, type int NOT NULL,
    name nvarchar(260) NULL, ContentFormatId int NULL, ContentTypeId int NULL, Content varbinary(max) NULL, Size bigint NOT NULL,
    CRC nvarchar(32) NULL, Comments nvarchar(max) NULL)
CREATE TABLE dr.DocumentsAttachments (Id int IDENTITY(1,1) PRIMARY KEY, Guid uniqueidentifier NOT NULL, DocumentId int NOT NULL, AttachmentId int NOT NULL)
-- 018 StaticModel.cs; the PDF add path stores ContentTypeId 1.
CREATE TABLE dr.ContentTypes (id int NOT NULL PRIMARY KEY, ShortCut nvarchar(20) NOT NULL, guid uniqueidentifier NOT NULL)
CREATE TABLE dr.ContentFormats (id int NOT NULL PRIMARY KEY, ShortCut nvarchar(20) NOT NULL, guid uniqueidentifier NOT NULL)
INSERT INTO dr.ContentTypes (id, ShortCut, guid) VALUES (1, N'PDF_VIS', '743FC3FA-8FE8-4678-852A-9DAC328F888A'),
    (2, N'XML_DET', 'EE2A7A74-9362-4EDA-9217-34F8BC895DDF'), (3, N'XML_ACC', '44018198-F29B-4707-921C-67897A5D8BFD')
INSERT INTO dr.ContentFormats (id, ShortCut, guid) VALUES (1, N'XML', '1F6F5005-FB45-4D18-A4A3-5737DD602D35'), (2, N'PDF', '6458AEDE-C633-4D24-A294-EE2FCE79B7B9')

-- == orders-payments ==
-- Foreign-order headers and lines, named as the models' properties (021); extended-field columns of the order
-- classifications are added by whoever needs them. Lines join headers on DocumentId = Id.
CREATE TABLE dbo.View_ForeignOrderHeader (Id int, Flag smallint, IsActive bit, SubType smallint, Tag smallint, Kind int,
 Catalog int, Info smallint, DocumentNumber nvarchar(50), NumerationShortcut nvarchar(20), NumberInNumeration int,
 Period smallint, NumerationDepartmentId int, Name nvarchar(100), IssueDate datetime NULL, OperationDate datetime NULL,
 ReceiveDate datetime NULL, MaturityDate datetime NULL, Description nvarchar(200), BuyerId int, BuyerAddress int,
 RecipientId int, RecipientAddress int, IsSettled smallint, SettlementKind smallint, PaidUpAmount float, Discount float,
 PaymentType int NULL, Netto float, Vat float, Brutto float, RecipientName nvarchar(100), DocumentSubtypeShortcut nvarchar(20),
 PriceKind smallint, PricesGroup smallint, CorrectedDocumentId int, DocumentAmount float, FkFlag smallint, Currency nvarchar(3),
 CurrencyRate float, DocumentProfit float, Receipt int, ForeignDocumentNumber nvarchar(50), DepartmentId int, StoreFlag smallint,
 PaymentMethod int NULL, AccountingPattern nvarchar(50), InRegisterDate datetime, IsNotIssued smallint, Super int,
 Canceled smallint, IsCanceled bit, IssuerId int, CreatedBy int, CreationDate datetime, ModifiedBy int, ModificationDate datetime,
 NettoInCurrency float, GrossInCurrency float, TaxInCurrency float, RdfState smallint, Guid uniqueidentifier,
 OrderGuid uniqueidentifier, DocumentCode nvarchar(20), DocumentStatus smallint, DocumentStatusDescription nvarchar(100),
 SplitPayment bit);
CREATE TABLE dbo.View_ForeignOrderPosition (Id int, IsSet int, OwnerSetId int, Flag smallint, DocumentId int, Ordinal smallint,
 BuyerId int, BuyerAddress int, RecipientId int, RecipientAddress int, ProductId int, ProductCode nvarchar(50), IssueDate datetime,
 Quantity float, PricesGroup smallint, PriceBase float, Currency nvarchar(3), CurrencyPrice float, PriceBasePLN float, Price float,
 Netto float, Vat float, CountInPackage float, SettledInWarehouseStatusName nvarchar(50), SettledInWarehouseStatusId smallint,
 QuantitySettledInWarehouse decimal(18,4), DocumentSettlementStateId smallint, DocumentSettlementState nvarchar(50),
 DepartmentId int, DepartmentCode nvarchar(20), SuperKoryg int, GrossValue float, NettoInCurrency float, GrossInCurrency float,
 VatRate int, PositionProductCode nvarchar(50), PositionDescription nvarchar(200), ReverseCharge smallint, LongNameId int,
 ProductBasePrice float, OrderPositionSet_Id int, UnitOfMeasurement nvarchar(10), PriceTypeId int, ProductTypeName nvarchar(50),
 ProductTypeId int, VatRateName nvarchar(20), VatRateNameValue float, ReservationAmmount float, ReservationRepossessedAmount float,
 ReservationValue float, QuantityLefToSettledWarehause float, QuantityLefToReserved float, CompensationType smallint);
-- Payment forms (023 PaymentForms) and registers (023 Register). View_PaymentRegisterWithBank holds a register once per
-- bank account with the account's validity; a register without a bank account has one row with NULL bank columns.
CREATE TABLE dbo.View_PaymentForms (Id int, Name nvarchar(100), Client int, Days bigint, RegistryType int, Active bit);
CREATE TABLE dbo.View_PaymentRegistries (Id int, Code nvarchar(20), Name nvarchar(100), RegistryType int, DefaultPaymentForm int);
CREATE TABLE dbo.View_PaymentRegisterWithBank (Id int, Code nvarchar(20), Name nvarchar(100), RegistryType int,
 DefaultPaymentForm int, BankAccountId int NULL, AccountNo nvarchar(50) NULL, SWIFT_BIC nvarchar(11) NULL,
 BeginDate datetime NULL, EndDate datetime NULL);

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
CREATE TABLE dbo.View_Reservation (
    ReservationId int NOT NULL PRIMARY KEY,
    IsAmmount bit NOT NULL,
    IsManual bit NOT NULL,
    IsLifo bit NOT NULL,
    [type] smallint NOT NULL,
    ProductId int NOT NULL,
    ContractorId int NOT NULL,
    InventoryId int NOT NULL,
    ReservationDate datetime NOT NULL,
    ExpirationDate datetime NULL,
    Amount decimal(18,4) NOT NULL,
    RepossessedAmount decimal(18,4) NOT NULL,
    [Value] decimal(18,4) NOT NULL,
    DocumentId int NOT NULL,
    DocumentBaseId int NOT NULL,
    PositionId int NOT NULL,
    PositionBaseId int NOT NULL,
    ReservationBy nvarchar(100) NULL,
    DocumentNumber nvarchar(50) NULL,
    DocumentIsBuffor bit NOT NULL,
    DocumentIsCanceled bit NOT NULL,
    DocumentTypeCode nvarchar(20) NULL
);
CREATE TABLE dbo.View_ReservationDetails (
    Id int NOT NULL PRIMARY KEY,
    [Type] smallint NOT NULL,
    ReservationId int NOT NULL,
    DeliveryId int NOT NULL,
    ProductId int NOT NULL,
    Quantity decimal(18,4) NOT NULL,
    Amount decimal(18,4) NOT NULL,
    RepossessedQuantity decimal(18,4) NOT NULL,
    ReservationDate datetime NOT NULL,
    DeliveryName nvarchar(100) NULL,
    ProductCode nvarchar(50) NULL
);
CREATE TABLE dbo.View_Deliverys (
    Delivery_Id int NOT NULL PRIMARY KEY,
    Delivery_guid uniqueidentifier NOT NULL,
    Delivery_Name nvarchar(100) NULL,
    Delivery_Date datetime NOT NULL,
    Delivery_InventoryId int NOT NULL,
    Delivery_InventoryCode nvarchar(50) NULL,
    Delivery_ProductId int NOT NULL,
    Delivery_ProductCode nvarchar(50) NULL,
    Delivery_AvailableQuantity decimal(18,4) NOT NULL,
    Delivery_AvailableValue decimal(18,4) NOT NULL,
    Delivery_Price decimal(18,4) NOT NULL,
    Delivery_StockQuantity decimal(18,4) NOT NULL,
    Delivery_StockValue decimal(18,4) NOT NULL,
    Delivery_IsExhausted bit NOT NULL,
    Delivery_IsIssued bit NOT NULL,
    Delivery_IsQuantityReservation bit NOT NULL,
    [Guid] uniqueidentifier NULL,
    ElementId int NULL
);
CREATE TABLE dbo.View_Deliverys_WithOperationDate (
    Delivery_Id int NOT NULL,
    Delivery_guid uniqueidentifier NOT NULL,
    Delivery_Name nvarchar(100) NULL,
    Delivery_Date datetime NOT NULL,
    Delivery_InventoryId int NOT NULL,
    Delivery_InventoryCode nvarchar(50) NULL,
    Delivery_ProductId int NOT NULL,
    Delivery_ProductCode nvarchar(50) NULL,
    Delivery_AvailableQuantity decimal(18,4) NOT NULL,
    Delivery_AvailableValue decimal(18,4) NOT NULL,
    Delivery_Price decimal(18,4) NOT NULL,
    Delivery_StockQuantity decimal(18,4) NOT NULL,
    Delivery_StockValue decimal(18,4) NOT NULL,
    Delivery_IsExhausted bit NOT NULL,
    Delivery_IsIssued bit NOT NULL,
    Delivery_IsQuantityReservation bit NOT NULL,
    [Guid] uniqueidentifier NULL,
    ElementId int NULL,
    SalesQuantityFromOperation decimal(18,4) NOT NULL,
    DocumentDateFromOperation datetime NOT NULL,
    SalesQuantityFromReservation decimal(18,4) NOT NULL,
    SalesQuantityFromWareHause decimal(18,4) NOT NULL
);
CREATE TABLE dbo.View_ReservationAndDelivery_ForeignOrders (
    OrderId int NOT NULL,
    OrderPositionId int NOT NULL,
    OrderPosition_Quantity float NOT NULL,
    OrderPositionOrdinal int NOT NULL,
    IsSet int NOT NULL,
    OwnerSetId int NOT NULL,
    ReservationId int NOT NULL,
    ReservationPositionId int NOT NULL,
    ReservationPosition_Quantity float NOT NULL,
    Delivery_Id int NOT NULL,
    Delivery_guid uniqueidentifier NOT NULL,
    Delivery_Name nvarchar(100) NULL,
    Delivery_Date datetime NOT NULL,
    Delivery_InventoryId int NOT NULL,
    Delivery_ProductId int NOT NULL,
    Delivery_AvailableQuantity decimal(18,4) NOT NULL,
    Delivery_AvailableValue decimal(18,4) NOT NULL,
    Delivery_Price decimal(18,4) NOT NULL,
    Delivery_StockQuantity decimal(18,4) NOT NULL,
    Delivery_StockValue decimal(18,4) NOT NULL,
    Delivery_IsExhausted bit NOT NULL,
    Delivery_IsIssued bit NOT NULL,
    Delivery_IsQuantityReservation bit NOT NULL,
    [Guid] uniqueidentifier NOT NULL,
    ElementId int NOT NULL,
    WareHauseCode nvarchar(50) NULL
);
CREATE TABLE dbo.View_Delivery_WareHause_OUT (
    WareHauseId int NOT NULL,
    WareHausePositionId int NOT NULL,
    WareHausePosition_Quantity float NOT NULL,
    WareHauseDeliveryId int NOT NULL,
    WareHauseDelivery_Quantity float NOT NULL,
    WareHauseDelivery_Value float NOT NULL,
    WareHauseCode nvarchar(50) NULL,
    Delivery_Id int NOT NULL,
    Delivery_guid uniqueidentifier NOT NULL,
    Delivery_Name nvarchar(100) NULL,
    Delivery_Date datetime NOT NULL,
    Delivery_InventoryId int NOT NULL,
    Delivery_InventoryCode nvarchar(50) NULL,
    Delivery_ProductId int NOT NULL,
    Delivery_ProductCode nvarchar(50) NULL,
    Delivery_AvailableQuantity decimal(18,4) NOT NULL,
    Delivery_AvailableValue decimal(18,4) NOT NULL,
    Delivery_Price decimal(18,4) NOT NULL,
    Delivery_StockQuantity decimal(18,4) NOT NULL,
    Delivery_StockValue decimal(18,4) NOT NULL,
    Delivery_IsExhausted bit NOT NULL,
    Delivery_IsIssued bit NOT NULL,
    Delivery_IsQuantityReservation bit NOT NULL,
    [Guid] uniqueidentifier NULL,
    ElementId int NULL
);
CREATE TABLE dbo.View_ForeignOrderPositionSalesSettlements (
    SettlementId int NOT NULL PRIMARY KEY,
    OrderPositionId int NOT NULL,
    OrderDocumentId int NOT NULL,
    Quantity decimal(18,4) NOT NULL,
    DocumentDate datetime NOT NULL,
    DocumentNumber nvarchar(50) NULL,
    DocumentId int NOT NULL,
    DocumentBaseType smallint NOT NULL,
    DocumentPositionId int NOT NULL
);
CREATE TABLE dbo.View_ForeignOrderPositionWareHauseSettlements (
    SettlementId int NOT NULL PRIMARY KEY,
    OrderPositionId int NOT NULL,
    OrderDocumentId int NOT NULL,
    Quantity decimal(18,4) NOT NULL,
    DocumentDate datetime NOT NULL,
    DocumentNumber nvarchar(50) NULL,
    DocumentId int NOT NULL,
    DocumentBaseType smallint NOT NULL,
    DocumentPositionId int NOT NULL
);

-- == sales-documents ==
-- Sales document headers and lines (032), named as the models' properties; extended-field columns of the sales
-- classifications (header FD6D6B23-..., line 1E232F87-...) are added by whoever needs them. Lines join headers on
-- DocumentId = Id; BuyerId / RecipientId are contractor ids, BuyerAddressId / DeliveryAddressId delivery-address
-- ids (HM.AD), RegisterPaymentId a payment register and PaymentMethodId a payment form (View_Payment*).
CREATE TABLE dbo.View_SalesDocumentHeader (Id int, SalesGuid uniqueidentifier, Guid uniqueidentifier, ElementId int,
 DocumentType smallint, DocumentTypeName nvarchar(50), DocumentTypeDesrcription nvarchar(100), DocumentTypeShortcut nvarchar(20),
 IsActive bit, BaseType smallint, NumerationShortcut nvarchar(20), NumberInNumeration int, Period smallint,
 NumerationDepartmentId int, KindId int, CatalogId int, Tag smallint, DocumentNumber nvarchar(50), Name nvarchar(100),
 Description nvarchar(200), RecipientName nvarchar(100), DepartmentId int, IssueDate datetime, OperationDate datetime,
 InRegisterDate datetime, BuyerId int, BuyerAddressId int, RecipientId int, DeliveryAddressId int, IsSettled bit,
 IsStoreSettled bit, IsStoreSettledName nvarchar(50), ReservationType smallint, ReservationTypeName nvarchar(50),
 Discount decimal(18,2), RegisterPaymentId int, PaymentMethodId int, MaturityDate datetime, Netto decimal(18,2),
 Vat decimal(18,2), NettoInCurrency decimal(18,2), GrossInCurrency decimal(18,2), PriceKind smallint, PriceTypeId int,
 CorrectedDocumentId int, FkExported bit, HmImported bit, FiscalizationState smallint, Currency nvarchar(3),
 CurrencyRateVAT decimal(18,4), CurrencyRateCIT decimal(18,4), AccountingPattern nvarchar(50), IssuerId int, CreatedBy int,
 CreationDate datetime, ModifiedBy int, ModificationDate datetime, RdfState smallint, eInvoiceState smallint,
 IsNotIssued bit, Canceled bit, CalculateVatMethod smallint, AmountToPay decimal(18,2), DocumentStatus smallint,
 DocumentStatusDescription nvarchar(100), FromFiscalReceipt bit, SplitPayment bit, IsBuffor smallint, IsCorrection bit,
 IsCorrectionMerged bit, HasCorection bit);
CREATE TABLE dbo.View_SalesDocumentPosition (Id int, DocumentId int, OrdinalNumber smallint, ContractorId int, ProductId int,
 ProductShortcut nvarchar(50), Description nvarchar(200), PKWiU nvarchar(20), Quantity decimal(18,4),
 EvidenceQuantity decimal(18,4), UnitOfMeasurement nvarchar(10), EvidenceUnitOfMeasurement nvarchar(10), PriceTypeId int,
 PriceListPriceInCurrency decimal(18,2), DiscountAmountInCurrency decimal(18,2), Discount decimal(18,2),
 PriceListPrice decimal(18,2), Price decimal(18,2), PriceInCurrency decimal(18,2), VatRateId int, VatRateName nvarchar(20),
 VatRateNameValue float, VatRateNameNormalize nvarchar(20), ValueNet decimal(18,2), ValueVat decimal(18,2),
 ValueNetInCurrency decimal(18,2), ValueGrossInCurrency decimal(18,2), ReservationType smallint, ReverseCharge bit,
 AccountingPattern nvarchar(50), VatRegister int, PositionGuid uniqueidentifier, JPK_V7 nvarchar(20), PCN nvarchar(20),
 Guid uniqueidentifier, ElementId int, ProductType smallint, Compensation smallint, CorrectionPositionOf_Id int,
 CorrectionDocumentOf_Id int);

-- == warehouses ==
CREATE TABLE dbo.View_WareHause_List (WareHauseId int, WareHause_Code nvarchar(20), WareHause_Name nvarchar(100), WareHause_IsDisabled bit);
CREATE TABLE dbo.View_WareHauseStock (WareHauseId int, WareHause_Code nvarchar(20), WareHause_Name nvarchar(100), WareHause_IsDisabled bit, ProductId int, ProductCode nvarchar(50), ProductName nvarchar(200), ProductBarCode nvarchar(50), WareHauseInStock decimal(18,4), WareHauseToSale decimal(18,4), ReservationAmount decimal(18,4), ReservationRepossessedAmount decimal(18,4));
CREATE TABLE dbo.View_WareHause_ProductDetails (WareHauseId int, WareHause_Code nvarchar(20), WareHause_Name nvarchar(100), WareHause_IsDisabled bit, ProductId int, ProductCode nvarchar(50), ProductName nvarchar(200), ProductBarCode nvarchar(50), WareHauseInStock decimal(18,4), WareHauseToSale decimal(18,4), ReservationAmount decimal(18,4), ReservationRepossessedAmount decimal(18,4));
-- One row per stock operation: the change it made to each quantity and value; WareHause_StockByDate sums those up to @OnDate.
CREATE TABLE dbo.View_WareHause_StockByDate (WareHauseId int, WareHause_Code nvarchar(20), WareHause_Name nvarchar(100), WareHause_IsDisabled bit, ProductId int, ProductCode nvarchar(50), ProductName nvarchar(200), ProductBarCode nvarchar(50), OperationDate datetime, WareHauseInStock decimal(18,4), WareHauseToSale decimal(18,4), ReservationAmount decimal(18,4), ReservationRepossessedAmount decimal(18,4), WareHauseInStockStockValue decimal(18,2), WareHauseToSaleStockValue decimal(18,2));
CREATE TABLE dbo.View_WareHauseDocumentHeader (Id int, WareHauseDocumentGuid uniqueidentifier, Active bit, Type smallint, Code nvarchar(50), TagSymbol nvarchar(20), TagId smallint, DocumentName nvarchar(100), Series nvarchar(20), DocumentType nvarchar(20), ContractorId int, Inventory int, Description nvarchar(500), IssueUserId int, ContractorAddressId int, DocumentFlag smallint, StatusFK smallint, Flag smallint, CorrectedDocumentId int, ManualSettlement smallint, DocumentSubtype smallint, Canceled smallint, Scheme nvarchar(50), StatusRDF smallint, Netto float, DepartmentId int, KindJPK smallint, IssueDate datetime, OperationDate datetime, DocumentSettlementDate datetime, DocumentSettlementTag smallint, CatalogPath nvarchar(200), KindId int, KindName nvarchar(100), IssueBy nvarchar(100), IssueById int, InventoryCode nvarchar(20), ContractorNameAdressPoint nvarchar(200), ContractorName nvarchar(200), ContractorCode nvarchar(50), ContractorCodeAdressPoint nvarchar(50), DueDate datetime, IsExportedFkDescription nvarchar(50), IsExportedFk bit, HasCorrected bit, IsBuffer bit, SettlementStateDescription nvarchar(50), SettlementState bit, IsCanceled bit, IsActive bit, ContractorTaxId nvarchar(20), ContractorTaxIdAdressPoint nvarchar(20), Guid uniqueidentifier, ElementId int, IO_CreateDate datetime, IO_UpdateDate datetime, IO_Createby int, IO_Updateby int);
CREATE TABLE dbo.WareHausePostion (Id int, WareHauseDocumentId int, WareHauseDocumentGuid uniqueidentifier, WareHausePostionGuid uniqueidentifier, isCorrection bit, CorrectionPosition int, IssueDate datetime, lp int, Quantity float, CorrectingQuantity float, InputQuantity float, CorrectingInputQuantity float, jm nvarchar(10), jmwp nvarchar(10), ProductCode nvarchar(50), Productid int, ProductType nvarchar(20), ProductDescription nvarchar(200), GTU nvarchar(10), NetValue float, CorrectingNetValue float, IsBuffer bit, Canceled bit, IsActive bit, InventoryCode nvarchar(20), PriceJm float, CorrectingPriceJm float, ContractorCode nvarchar(50), ContractorName nvarchar(200), ContractorTaxId nvarchar(20), Guid uniqueidentifier, ElementId int);
