-- Selvonex's pre-payroll page (Customization/SelvonexPayroll/Selvonex_PreProcessPayroll): its OTA and leave pay
-- percents, the descriptions of the codes OTA_PERCENT and LEAVEPAY_PERCENT that the page shows and updates.
IF NOT EXISTS (SELECT 1 FROM CODE WHERE CODE = 'OTA_PERCENT')
    INSERT INTO CODE (CODE, [DESC], ISACTIVE) VALUES ('OTA_PERCENT', '0', 1)
GO
IF NOT EXISTS (SELECT 1 FROM CODE WHERE CODE = 'LEAVEPAY_PERCENT')
    INSERT INTO CODE (CODE, [DESC], ISACTIVE) VALUES ('LEAVEPAY_PERCENT', '0', 1)
GO
