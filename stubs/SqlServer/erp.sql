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

-- == company-contractors ==

-- == relations-repository ==

-- == orders-payments ==

-- == prices-products ==

-- == reservations ==

-- == sales-documents ==

-- == warehouses ==

-- == connect-adapter ==
