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

-- == reservations ==

-- == sales-documents ==

-- == warehouses ==

-- == connect-adapter ==
