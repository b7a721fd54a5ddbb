-- The casual reports' section (location) list: the casual data entry (CasualPaySetup/CasualDataEntry) gives
-- each new row of its casual workers the section NONE, and the overall cost centre summary
-- (CasualPaySetup/OverallCostCenterSummaryReport, CasualDAL) reads its section range from the SEC codes, which the
-- seeded company had none of.
IF NOT EXISTS (SELECT 1 FROM [dbo].[CODE] WHERE [CODE] = N'NONE' AND [CATEGORY] = N'SEC')
    INSERT INTO [dbo].[CODE] ([CODE], [DESC], [CATEGORY], [ISACTIVE]) VALUES (N'NONE', N'None', N'SEC', 1)
