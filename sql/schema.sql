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
CREATE TABLE dbo.View_ContractorHeader (ContractorPosition int, ContractorId int, ContractorGuid uniqueidentifier, Shortcut nvarchar(50), NaturalPerson smallint, NIP nvarchar(20), PESEL nvarchar(20), REGON nvarchar(20), NIP_UE nvarchar(20), Note nvarchar(200), ContactGuid uniqueidentifier, BankingInfoGuid uniqueidentifier, LimitFlag bit, LimitAmount float, LimitCurrency nvarchar(3), VIES bit, Negotiation bit, VATPayerActive bit, LinkedUnit bit, MainElement uniqueidentifier, MainPerson uniqueidentifier, ZnacznikFk_Code nvarchar(50), ZnacznikFk_Id int, HmZnacznikKh_Id int, HmZnacznikKh_Code nvarchar(50), HmZnacznikKh_Name nvarchar(100), IsActive bit, ContractorAccountNo nvarchar(50));

-- == relations-repository ==

-- == orders-payments ==

-- == prices-products ==

-- == reservations ==

-- == sales-documents ==

-- == warehouses ==

-- == connect-adapter ==
