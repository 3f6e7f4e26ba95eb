-- The stand-in for SQL Server: the ERP database's own tables (schemas SSCommon, HM, CM), with only the
-- columns our SQL reads or writes, each with the SQL Server type that gives the model's .NET type
-- (int, smallint, tinyint, bigint, bit, decimal(p,s), float, datetime, uniqueidentifier, nvarchar(n|max), varbinary(max)).
-- Plain T-SQL: CREATE TABLE [schema].[table] (... IDENTITY(1,1), DEFAULT NEWID() / GETDATE(), PRIMARY KEY ...),
-- CREATE VIEW, CREATE PROCEDURE, INSERT; batches may be separated by GO lines.
--
-- Which database an object goes into:
--   * Statements before any `USE name` in a script are the template: they run in every database that exists
--     and are replayed into every database created later. A client that connects with Initial Catalog=ERP
--     (or ERP1, ERP2, ... or any other name) gets a database with all these tables, empty, on first use.
--   * A statement there that names its object with a three-part name ([Lorvomex].[Products].[Products])
--     runs once, in that database (created if new).
--   * Statements after `USE name` go into that database only (created if new), until the next USE.
-- So the ERP's tables below are written without USE.
--
-- Each area adds its CREATE TABLEs under its own marker.

-- == common-dictionaries ==
-- Classifications (TableNamePrefix + TableName names the classification's value table in SSCommon).
CREATE TABLE SSCommon.STClasifications (Id int, Guid uniqueidentifier, Name nvarchar(255), ClasificationsDefId int,
    TypeName nvarchar(255), TypeTable nvarchar(255), Owner nvarchar(255), Description nvarchar(max), UseIntFK bit,
    TableName nvarchar(128), FKColumnName nvarchar(128), TableNamePrefix nvarchar(128), SaveDictValues bit);
CREATE TABLE SSCommon.STTableConfig (Id int, OrderVersion int, DataSetSchema nvarchar(max), InstallDate datetime,
    CommonVersion nvarchar(50), ServiceVersion nvarchar(50), ForteVersion nvarchar(50), Guid uniqueidentifier,
    MinCommonVersion nvarchar(50));
-- Dictionaries: kinds and their elements (ElementKindId = DimDefinitionsAssign.ElementKindId).
CREATE TABLE SSCommon.STElementKinds (ElementKindId int NOT NULL, Guid uniqueidentifier);
CREATE TABLE SSCommon.STElements (ElementId int, ElementKindId int NOT NULL, Guid uniqueidentifier, Title nvarchar(255),
    Active bit NOT NULL DEFAULT 1, AccountNo nvarchar(50), Description nvarchar(max), Shortcut nvarchar(50),
    Position int NOT NULL DEFAULT 0);

-- == company-contractors ==
CREATE TABLE SSCommon.STCompanyData (Id int, Guid uniqueidentifier, CompanyGuid uniqueidentifier, Name nvarchar(100), ShortName nvarchar(100), ContactGuid uniqueidentifier, BankingInfoGuid uniqueidentifier, PESEL nvarchar(20), REGON nvarchar(20), NIP nvarchar(20), NIP_UE nvarchar(20), Vies bit, BeginDate datetime, EndDate datetime, BDO nvarchar(20), KRS nvarchar(20), CompanyPersonKind tinyint, PersonFirstName nvarchar(100), PersonSurname nvarchar(100), PersonBirthDate datetime, ArchCompanyId nvarchar(50));
CREATE TABLE SSCommon.STCompany (id int, Guid uniqueidentifier);
CREATE TABLE SSCommon.STPostOfficeAddresses (Id int, AddressName nvarchar(100), Guid uniqueidentifier, Street nvarchar(100), Commune nvarchar(100), District nvarchar(100), Place nvarchar(100), PostCode nvarchar(20), PostOffice nvarchar(100), ApartmentNo nvarchar(20), HouseNo nvarchar(20), ContactGuid uniqueidentifier, Province nvarchar(100), Country nvarchar(100), CountryElementGuid uniqueidentifier, PostOfficeBox nvarchar(20));
CREATE TABLE SSCommon.STTeleItContacts (Id int, Guid uniqueidentifier, ContactGuid uniqueidentifier, Name nvarchar(100), Phone nvarchar(50), Email nvarchar(100));
CREATE TABLE SSCommon.STContacts (Id int, Name nvarchar(200), Guid uniqueidentifier, MainPostOfficeAddress uniqueidentifier, MainTeleITContact uniqueidentifier);
CREATE TABLE SSCommon.STPersons (Id int, Firstname nvarchar(100), SecondName nvarchar(100), Surname nvarchar(100), BirthDate datetime, Guid uniqueidentifier, StringIdent nvarchar(100), DualStringIdent1 nvarchar(100), DualStringIdent2 nvarchar(100), Note nvarchar(200), ContactGuid uniqueidentifier, BankingInfoGuid uniqueidentifier, DataSourceName nvarchar(100), DataSourceAddress nvarchar(200), DataProcessingAgree bit, DataMarketingProcessingAgree bit, MainElement uniqueidentifier, ExcludedFromAnonymization bit, Anonymized bit, st_last_modified datetime);
CREATE TABLE SSCommon.STContactsBankAccounts (Id int, Guid uniqueidentifier, ContactGuid uniqueidentifier, [Default] bit, AccountNumber nvarchar(50), Bank nvarchar(100), SWIFTBIC nvarchar(20), Active bit, WhiteList smallint, WhiteListDate datetime NULL, Position int, AccountNo nvarchar(50), Description nvarchar(200));
CREATE TABLE SSCommon.STE1AdditionalInfo (ParentGuid uniqueidentifier, AddressName nvarchar(100), City nvarchar(100), IdentificationNumber nvarchar(50), ShortName nvarchar(100));
CREATE TABLE CM.Contacts (ContactId int, FirstName nvarchar(100), LastName nvarchar(100), OwnerId int, Position nvarchar(100), Contractor nvarchar(200), ContractorId int, Address_Street nvarchar(100), Address_BuildingNumber nvarchar(20), Address_FlatNumber nvarchar(20), Address_Town nvarchar(100), Address_PostalCode nvarchar(20), Address_Post nvarchar(100), WwwAddress nvarchar(200), Tags nvarchar(200), IsActive bit, Nip nvarchar(20), Address_Country nvarchar(100), Address_Province nvarchar(100), IsAnonymous bit);
CREATE TABLE HM.AD (id int, flag smallint, typkh smallint, idkh int, nip nvarchar(20), nazwa nvarchar(200), miejscowosc nvarchar(100), kodpocz nvarchar(20), ulica nvarchar(100), dom nvarchar(20), lokal nvarchar(20), idKraju int, nazwaAdr nvarchar(100));
