-- A few sample rows for the example, loaded by the SQL Server stand-in after its schema scripts:
-- two sales documents of the database Demo, each with its buyer, delivery address, lines and payment.
USE Demo
INSERT INTO SSCommon.STContacts (Id, Name, Guid) VALUES (1, N'Acme Sp. z o.o.', '0A000000-0000-0000-0000-000000000001'), (2, N'Beta S.A.', '0A000000-0000-0000-0000-000000000002')
INSERT INTO dbo.View_ContractorHeader (ContractorId, Shortcut, ContactGuid) VALUES (1, N'ACME', '0A000000-0000-0000-0000-000000000001'), (2, N'BETA', '0A000000-0000-0000-0000-000000000002')
INSERT INTO HM.AD (id, idkh, nazwa, miejscowosc) VALUES (11, 1, N'Acme magazyn', N'Kraków'), (21, 2, N'Beta', N'Gdańsk')
INSERT INTO dbo.View_PaymentForms (Id, Name, Client, Days, RegistryType, Active) VALUES (4, N'Przelew 14 dni', -1, 14, 1, 1)
INSERT INTO dbo.View_PaymentRegisterWithBank (Id, Code, Name, RegistryType) VALUES (1, N'KASA', N'Kasa', 0)
INSERT INTO dbo.View_SalesDocumentHeader (Id, DocumentNumber, BuyerId, BuyerAddressId, RecipientId, DeliveryAddressId, RegisterPaymentId, PaymentMethodId)
VALUES (1, N'FV 1/2024', 1, 11, 1, 11, 1, 4), (2, N'FV 2/2024', 2, 21, 1, 11, 1, 4)
INSERT INTO dbo.View_SalesDocumentPosition (Id, DocumentId, OrdinalNumber, ProductShortcut, Quantity, Price)
VALUES (1, 1, 1, N'P-10', 2, 50.50), (2, 1, 2, N'P-11', 1.5, 33), (3, 2, 1, N'P-10', 4, 50.50)
