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

-- == reservations ==

-- == sales-documents ==

-- == warehouses ==

-- == connect-adapter ==
