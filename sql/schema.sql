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

-- == prices-products ==

-- == reservations ==

-- == sales-documents ==

-- == warehouses ==
CREATE TABLE dbo.View_WareHause_List (WareHauseId int, WareHause_Code nvarchar(20), WareHause_Name nvarchar(100), WareHause_IsDisabled bit);
CREATE TABLE dbo.View_WareHauseStock (WareHauseId int, WareHause_Code nvarchar(20), WareHause_Name nvarchar(100), WareHause_IsDisabled bit, ProductId int, ProductCode nvarchar(50), ProductName nvarchar(200), ProductBarCode nvarchar(50), WareHauseInStock decimal(18,4), WareHauseToSale decimal(18,4), ReservationAmount decimal(18,4), ReservationRepossessedAmount decimal(18,4));
CREATE TABLE dbo.View_WareHause_ProductDetails (WareHauseId int, WareHause_Code nvarchar(20), WareHause_Name nvarchar(100), WareHause_IsDisabled bit, ProductId int, ProductCode nvarchar(50), ProductName nvarchar(200), ProductBarCode nvarchar(50), WareHauseInStock decimal(18,4), WareHauseToSale decimal(18,4), ReservationAmount decimal(18,4), ReservationRepossessedAmount decimal(18,4));
-- One row per stock operation: the change it made to each quantity and value; WareHause_StockByDate sums those up to @OnDate.
CREATE TABLE dbo.View_WareHause_StockByDate (WareHauseId int, WareHause_Code nvarchar(20), WareHause_Name nvarchar(100), WareHause_IsDisabled bit, ProductId int, ProductCode nvarchar(50), ProductName nvarchar(200), ProductBarCode nvarchar(50), OperationDate datetime, WareHauseInStock decimal(18,4), WareHauseToSale decimal(18,4), ReservationAmount decimal(18,4), ReservationRepossessedAmount decimal(18,4), WareHauseInStockStockValue decimal(18,2), WareHauseToSaleStockValue decimal(18,2));
CREATE TABLE dbo.View_WareHauseDocumentHeader (Id int, WareHauseDocumentGuid uniqueidentifier, Active bit, Type smallint, Code nvarchar(50), TagSymbol nvarchar(20), TagId smallint, DocumentName nvarchar(100), Series nvarchar(20), DocumentType nvarchar(20), ContractorId int, Inventory int, Description nvarchar(500), IssueUserId int, ContractorAddressId int, DocumentFlag smallint, StatusFK smallint, Flag smallint, CorrectedDocumentId int, ManualSettlement smallint, DocumentSubtype smallint, Canceled smallint, Scheme nvarchar(50), StatusRDF smallint, Netto float, DepartmentId int, KindJPK smallint, IssueDate datetime, OperationDate datetime, DocumentSettlementDate datetime, DocumentSettlementTag smallint, CatalogPath nvarchar(200), KindId int, KindName nvarchar(100), IssueBy nvarchar(100), IssueById int, InventoryCode nvarchar(20), ContractorNameAdressPoint nvarchar(200), ContractorName nvarchar(200), ContractorCode nvarchar(50), ContractorCodeAdressPoint nvarchar(50), DueDate datetime, IsExportedFkDescription nvarchar(50), IsExportedFk bit, HasCorrected bit, IsBuffer bit, SettlementStateDescription nvarchar(50), SettlementState bit, IsCanceled bit, IsActive bit, ContractorTaxId nvarchar(20), ContractorTaxIdAdressPoint nvarchar(20), Guid uniqueidentifier, ElementId int, IO_CreateDate datetime, IO_UpdateDate datetime, IO_Createby int, IO_Updateby int);
CREATE TABLE dbo.WareHausePostion (Id int, WareHauseDocumentId int, WareHauseDocumentGuid uniqueidentifier, WareHausePostionGuid uniqueidentifier, isCorrection bit, CorrectionPosition int, IssueDate datetime, lp int, Quantity float, CorrectingQuantity float, InputQuantity float, CorrectingInputQuantity float, jm nvarchar(10), jmwp nvarchar(10), ProductCode nvarchar(50), Productid int, ProductType nvarchar(20), ProductDescription nvarchar(200), GTU nvarchar(10), NetValue float, CorrectingNetValue float, IsBuffer bit, Canceled bit, IsActive bit, InventoryCode nvarchar(20), PriceJm float, CorrectingPriceJm float, ContractorCode nvarchar(50), ContractorName nvarchar(200), ContractorTaxId nvarchar(20), Guid uniqueidentifier, ElementId int);

-- == connect-adapter ==
