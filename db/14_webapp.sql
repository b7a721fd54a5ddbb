-- Web application (019): bank master rows the bank-name autocomplete handler
-- (PayrollSetup/AutocompleteData.ashx) offers by prefix.
INSERT INTO [dbo].[BANKMASTER] ([BANK_ID], [BANK_BRANCH], [BankName], [BankGroup], [Country], [IBG_BANKCODE])
VALUES ('7171', '001', 'DBS BANK LTD', 'DBS', 'SINGAPORE', '7171')
GO
INSERT INTO [dbo].[BANKMASTER] ([BANK_ID], [BANK_BRANCH], [BankName], [BankGroup], [Country], [IBG_BANKCODE])
VALUES ('7339', '501', 'OVERSEA-CHINESE BANKING CORPORATION', 'OCBC', 'SINGAPORE', '7339')
GO
INSERT INTO [dbo].[BANKMASTER] ([BANK_ID], [BANK_BRANCH], [BankName], [BankGroup], [Country], [IBG_BANKCODE])
VALUES ('7375', '001', 'UNITED OVERSEAS BANK', 'UOB', 'SINGAPORE', '7375')
GO
