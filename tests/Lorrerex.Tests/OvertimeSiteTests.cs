using System;
using System.Collections.Generic;
using System.Data;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The EllevexInternal OT module end to end over HTTP, signed in as ADMIN: the hours entered on its data entry page
    /// (Customization/EllevexInternal/OverTimeDataEntry) are paid by its OT process (OverTimeProcess).
    /// </summary>
    public class OvertimeSiteTests
    {
        private static readonly string[] Cleanup =
        {
            "DELETE FROM P_HTRX WHERE EMPCODE IN ('OTSITE1', 'OTSITE2')", "DELETE FROM YTDEMPL WHERE EMP_CODE IN ('OTSITE1', 'OTSITE2')",
            "DELETE FROM BANKTRX WHERE EMP_NO IN ('OTSITE1', 'OTSITE2')", "DELETE FROM CPFMAX WHERE EMPCODE IN ('OTSITE1', 'OTSITE2')",
            "DELETE FROM CPFTRX WHERE EMPCODE IN ('OTSITE1', 'OTSITE2')", "DELETE FROM EMP_BNK WHERE EMP_NO IN ('OTSITE1', 'OTSITE2')",
            "DELETE FROM EMP_PROS WHERE EMP_NO IN ('OTSITE1', 'OTSITE2')", "DELETE FROM EMP_CLD WHERE EMP_NO IN ('OTSITE1', 'OTSITE2')",
            "DELETE FROM PGRP_TRX WHERE PAY_GROUP = 'OTSITE'", "DELETE FROM OTDATA WHERE EMP_NO IN ('OTSITE1', 'OTSITE2')",
            "DELETE FROM OTPERIOD WHERE EMPCODE IN ('OTSITE1', 'OTSITE2')", "DELETE FROM TABLE_REF WHERE EMP_NO IN ('OTSITE1', 'OTSITE2')",
            "DELETE FROM EMPLOYEE WHERE EMP_NO IN ('OTSITE1', 'OTSITE2')", "DELETE FROM CODE WHERE CODE = 'OTSITEB' AND CATEGORY = 'BAT'",
            "DELETE FROM ALLOWNCE WHERE ALLOW_CODE IN ('FIXOT1', 'FIXOT2') AND [DESC] = 'OT SITE TEST'",
        };

        /// <summary>
        /// Two employees' OT hours saved on the data entry page (whose tabs link the module's pages) under a batch of
        /// the login period and the cycle picked (End Month), then the OT process run: each is paid his hours at his OT
        /// setup rates (FIXOT1, FIXOT2 in P_HTRX) with the month's pay, and his net pay is the gross less his CPF.
        /// </summary>
        [Fact]
        public void OTEnteredOnTheDataEntryPageIsPaidByTheOTProcessNetOfCPF()
        {
            Run(Cleanup);
            object lastAudit = Read("SELECT MAX(TRANSTAMP) FROM AuditMain WHERE OP_DESC = 'PROCESS CASUAL RUN'").Rows[0][0];
            foreach (string[] emp in new[] { new[] { "OTSITE1", "3000" }, new[] { "OTSITE2", "3600" } })
                Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP, DAY_WORK_PERWEEK, HRS_WORK_PERYEAR, DAYRATE_FMLR_CODE, NPLRATE_FMLR_CODE) " +
                    "VALUES ('" + emp[0] + "', 'OT SITE TEST', '1991-05-10', '2020-01-06', 'OTSITE', 'MONTHLY', 'CLASS1', 'DEMO', 'DEFAULT', 5, 2288, 'DAYRATE', 'NPLRATE')",
                    "INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY) VALUES ('" + emp[0] + "', 'NEW', '2020-01-06', '2020-01-06', 0, " + emp[1] + ")",
                    "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_, AMOUNT, IS_DEFAULT) VALUES ('" + emp[0] + "', '7171', '001', '0011234567', 100, 0, 'T')",
                    "INSERT INTO EMP_CLD (EMP_NO, [DATE], WORKCODE) VALUES ('" + emp[0] + "', '2026-01-01', 'W')",
                    "INSERT INTO OTPERIOD (PERIOD, EMPCODE, NORMAL, OT1, OT2, OT3, OT4, OT5, OT6, OT7) VALUES ('202601', '" + emp[0] + "', 0, 10, 15, 0, 0, 0, 0, 0)");
            Run("INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE, WORK_DAY1, WORK_DAY2, TOTAL) VALUES ('OTSITE', '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31', 11, 11, 22)",
                "INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC], IS_FUND, IS_OT, IS_NPL, IS_GRP, IS_TAX, IS_ACTIVE) VALUES ('FIXOT1', '2026', 'OT SITE TEST', 'F', 'F', 'F', 'F', 1, 'T'), ('FIXOT2', '2026', 'OT SITE TEST', 'F', 'F', 'F', 'F', 1, 'T')",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('OTSITEB', 'OT site batch', 'BAT', 1)");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string entry = "Customization/EllevexInternal/OverTimeDataEntry.aspx";
                    string page = site.Get(entry);
                    Assert.Contains("<option selected=\"selected\" value=\"E\">", page);
                    foreach (string tab in new[] { "OverTimeSetup", "OverTimeDataEntry", "OverTimeProcess", "BatchSetup" })
                        Assert.Contains("href=\"" + tab + ".aspx\"", page);
                    page = site.PostBack(entry, page, new Dictionary<string, string> { { "__EVENTTARGET", "ddlBatchNo" }, { "ddlBatchNo", "OTSITEB" }, { "ddlCycle", "E" } });
                    foreach (string[] hours in new[] { new[] { "OTSITE1", "3|2|0|0|0|0|0" }, new[] { "OTSITE2", "1|4|0|0|0|0|0" } })
                    {
                        page = site.PostBack(entry, page, new Dictionary<string, string> { { "ddlBatchNo", "OTSITEB" }, { "ddlCycle", "E" }, { "btnNew", "btnNew" } });
                        page = site.PostBack(entry, page, new Dictionary<string, string>
                        {
                            { "ddlBatchNo", "OTSITEB" }, { "ddlCycle", "E" }, { "btnSave", "btnSave" }, { "GridView1$ctl02$txtEmpCode", hours[0] },
                            { "GridView1$ctl02$txtStartDate", "2026-01-12" }, { "GridView1$ctl02$txtEndDate", "2026-01-13" }, { "GridView1$ctl02$hfOTFreq", hours[1] },
                        });
                    }
                    Assert.Equal(2, Read("SELECT ID FROM OTDATA WHERE BATCHNO = 'OTSITEB' AND PERIOD = '202601' AND CYCLE = 'E'").Rows.Count);

                    const string process = "Customization/EllevexInternal/OverTimeProcess.aspx";
                    string result = site.PostBack(process, site.Get(process), new Dictionary<string, string> { { "__EVENTTARGET", "pbProcessStatus" }, { "__EVENTARGUMENT", "" } });
                    Assert.Contains("Employee Code[OTSITE1] - OK!", result);
                    Assert.Contains("Employee Code[OTSITE2] - OK!", result);
                }

                DataTable pay = Read("SELECT EMPCODE, PAYCODE, AMT_EE FROM P_HTRX WHERE EMPCODE IN ('OTSITE1', 'OTSITE2') AND PERIOD = '202601' AND CYCLE = 'E'");
                Func<string, string, double> amount = (emp, code) => Convert.ToDouble(pay.Select("EMPCODE = '" + emp + "' AND PAYCODE = '" + code + "'")[0]["AMT_EE"]);
                Assert.Equal(new[] { 30d, 30d, 10d, 60d }, new[] { amount("OTSITE1", "FIXOT1"), amount("OTSITE1", "FIXOT2"), amount("OTSITE2", "FIXOT1"), amount("OTSITE2", "FIXOT2") });
                Assert.Equal(new[] { 3060d, 3670d }, new[] { amount("OTSITE1", "GROSS_WAGE"), amount("OTSITE2", "GROSS_WAGE") });
                Assert.Equal(new[] { -600d, -720d }, new[] { amount("OTSITE1", "CPFEMP"), amount("OTSITE2", "CPFEMP") });
                Assert.Equal(new[] { 2460d, 2950d }, new[] { amount("OTSITE1", "NETT_WAGE"), amount("OTSITE2", "NETT_WAGE") });
            }
            finally
            {
                Run(Cleanup);
                Run("DELETE FROM AuditMain WHERE OP_DESC = 'PROCESS CASUAL RUN' AND PERIOD = '202601'" +
                    (lastAudit == DBNull.Value ? "" : " AND TRANSTAMP > '" + ((DateTime)lastAudit).ToString("yyyy-MM-dd HH:mm:ss.fff") + "'"));
            }
        }
    }
}
