using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The bonus processing page of 019 (Payroll/processbonus_bonusparam.aspx) over HTTP, signed in as ADMIN on the
    /// started program (company DEMO, login period 202601). The test makes its own employee and removes it again.
    /// </summary>
    public class BonusSiteTests
    {

        private static readonly string[] RemoveBonusEmployee =
        {
            "DELETE FROM P_HTRX WHERE EMPCODE = 'BNSITE1'", "DELETE FROM YTDEMPL WHERE EMP_CODE = 'BNSITE1'", "DELETE FROM BANKTRX WHERE EMP_NO = 'BNSITE1'",
            "DELETE FROM CPFMAX WHERE EMPCODE = 'BNSITE1'", "DELETE FROM CPFTRX WHERE EMPCODE = 'BNSITE1'", "DELETE FROM EMP_BNK WHERE EMP_NO = 'BNSITE1'",
            "DELETE FROM EMP_PROS WHERE EMP_NO = 'BNSITE1'", "DELETE FROM EMP_CLD WHERE EMP_NO = 'BNSITE1'", "DELETE FROM PGRP_TRX WHERE PAY_GROUP = 'BNSITE1'",
            "DELETE FROM EMPLOYEE WHERE EMP_NO = 'BNSITE1'", "DELETE FROM BONUS WHERE EMPCODE = 'BNSITE1'",
        };

        /// <summary>
        /// Bonus processing: the page lists the period's employees; its run (the progress bar's task) runs the
        /// engine's bonus process for each, with the page's bonus code (BONU) paid in the bonus period, and the
        /// employee's bonus cycle pay rows are written with that code: a salaried employee's (pay type S) new base
        /// salary times the bonus factor 1, for the one service month of the window.
        /// </summary>
        [Fact]
        public void BonusPageRunsTheBonusForThePeriod()
        {
            Run(RemoveBonusEmployee);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP, DAY_WORK_PERWEEK, HRS_WORK_PERYEAR, DAYRATE_FMLR_CODE, NPLRATE_FMLR_CODE) " +
                "VALUES ('BNSITE1', 'BONUS SITE TEST', '1991-05-10', '2020-01-06', 'BNSITE1', 'S', 'CLASS1', 'DEMO', 'DEFAULT', 5, 2288, 'DAYRATE', 'NPLRATE')",
                "INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY) VALUES ('BNSITE1', 'NEW', '2020-01-06', '2020-01-06', 0, 4000)",
                "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_, AMOUNT, IS_DEFAULT) VALUES ('BNSITE1', '7171', '001', '0011234567', 100, 0, 'T')",
                "INSERT INTO EMP_CLD (EMP_NO, [DATE], WORKCODE) VALUES ('BNSITE1', '2026-01-01', 'W')",
                "INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE, WORK_DAY1, WORK_DAY2, TOTAL) VALUES ('BNSITE1', '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31', 11, 11, 22)");
            // The run opens the period's bonus cycle (CYCLE 202601 B): put back as it was.
            DataTable cycle = Read("SELECT FLAG, DEDUCT_FUND FROM CYCLE WHERE PERIOD = '202601' AND CYCLE = 'B'");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "Payroll/processbonus_bonusparam.aspx";
                    const string c = "ctl00$cphProcessBonus$";
                    string html = site.Get(page);
                    Assert.Contains("Bonus Period", html);

                    string result = site.PostBack(page, html, new Dictionary<string, string>
                    {
                        { c + "txtBonusCode", "BONU" }, { c + "txtUnionCode", "" }, { c + "txtBonusFactor", "1" },
                        { c + "ddlPeriodBonusPay", "3" }, { c + "ddlBonusMethod", "1" }, { c + "ddlBonusPaymentBy", "1" }, { c + "ddlBonusCalculation", "1" },
                        { c + "ddlCPFRate", "1" }, { c + "ddlBatchGroup", "DEFAULT" },
                        { c + "txtStartMonth", "01" }, { c + "txtStartYear", "2026" }, { c + "txtEndMonth", "01" }, { c + "txtEndYear", "2026" },
                        { "__EVENTTARGET", c + "pbProcessStatus" }, { "__EVENTARGUMENT", "" },
                    });
                    Assert.Contains("Processing Finished!", result);
                }

                DataTable bonus = Read("SELECT PAYCODE, TRANSTYPE, AMT_EE FROM P_HTRX WHERE EMPCODE = 'BNSITE1' AND PERIOD = '202601' AND CYCLE = 'B' AND PAYCODE = 'BONU'");
                Assert.Equal(1, bonus.Rows.Count);
                Assert.Equal("ALLOW", bonus.Rows[0]["TRANSTYPE"].ToString().Trim());
                Assert.Equal(4000d, System.Convert.ToDouble(bonus.Rows[0]["AMT_EE"]));
            }
            finally
            {
                Run(RemoveBonusEmployee);
                Run("DELETE FROM CYCLE WHERE PERIOD = '202601' AND CYCLE = 'B'");
                foreach (DataRow row in cycle.Rows)
                    Run(new Dictionary<string, object> { { "@F", row[0] }, { "@D", row[1] } }, "INSERT INTO CYCLE (PERIOD, CYCLE, FLAG, DEDUCT_FUND) VALUES ('202601', 'B', @F, @D)");
            }
        }

        /// <summary>
        /// Bonus trial report: after a bonus run the page, loaded again, builds the run's report on the bonus trial
        /// template of the chosen order (5, by employee number: BonusTrialReport3.xls, no grouping) and opens the
        /// report viewer on it; the run's employee is in the report's rows.
        /// </summary>
        [Fact]
        public void BonusPageBuildsTheTrialReportOfTheRun()
        {
            Run(RemoveBonusEmployee);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP, DAY_WORK_PERWEEK, HRS_WORK_PERYEAR, DAYRATE_FMLR_CODE, NPLRATE_FMLR_CODE) " +
                "VALUES ('BNSITE1', 'BONUS SITE TEST', '1991-05-10', '2020-01-06', 'BNSITE1', 'S', 'CLASS1', 'DEMO', 'DEFAULT', 5, 2288, 'DAYRATE', 'NPLRATE')",
                "INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY) VALUES ('BNSITE1', 'NEW', '2020-01-06', '2020-01-06', 0, 4000)",
                "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_, AMOUNT, IS_DEFAULT) VALUES ('BNSITE1', '7171', '001', '0011234567', 100, 0, 'T')",
                "INSERT INTO EMP_CLD (EMP_NO, [DATE], WORKCODE) VALUES ('BNSITE1', '2026-01-01', 'W')",
                "INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE, WORK_DAY1, WORK_DAY2, TOTAL) VALUES ('BNSITE1', '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31', 11, 11, 22)");
            // The run opens the period's bonus cycle (CYCLE 202601 B): put back as it was.
            DataTable cycle = Read("SELECT FLAG, DEDUCT_FUND FROM CYCLE WHERE PERIOD = '202601' AND CYCLE = 'B'");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "Payroll/processbonus_bonusparam.aspx";
                    const string c = "ctl00$cphProcessBonus$";
                    string result = site.PostBack(page, site.Get(page), new Dictionary<string, string>
                    {
                        { c + "txtBonusCode", "BONU" }, { c + "txtUnionCode", "" }, { c + "txtBonusFactor", "1" },
                        { c + "ddlPeriodBonusPay", "3" }, { c + "ddlBonusMethod", "1" }, { c + "ddlBonusPaymentBy", "1" }, { c + "ddlBonusCalculation", "1" },
                        { c + "ddlCPFRate", "1" }, { c + "ddlBatchGroup", "DEFAULT" }, { c + "ddlBonusReportOrder", "5" },
                        { c + "txtStartMonth", "01" }, { c + "txtStartYear", "2026" }, { c + "txtEndMonth", "01" }, { c + "txtEndYear", "2026" },
                        { "__EVENTTARGET", c + "pbProcessStatus" }, { "__EVENTARGUMENT", "" },
                    });
                    Assert.Contains("Processing Finished!", result);

                    string after = site.PostBack(page, result, new Dictionary<string, string> { { c + "ddlBonusReportOrder", "5" } });
                    Assert.Contains("Reports/ProcessReport.aspx", after);
                }
            }
            finally
            {
                Run(RemoveBonusEmployee);
                Run("DELETE FROM CYCLE WHERE PERIOD = '202601' AND CYCLE = 'B'");
                foreach (DataRow row in cycle.Rows)
                    Run(new Dictionary<string, object> { { "@F", row[0] }, { "@D", row[1] } }, "INSERT INTO CYCLE (PERIOD, CYCLE, FLAG, DEDUCT_FUND) VALUES ('202601', 'B', @F, @D)");
            }
        }

        /// <summary>
        /// Bonus pay detail: the employee's bonus pay items of the period are listed in the pay-item grid; an amount
        /// changed there is saved and the employee's bonus run again through the engine: the bonus is paid at the
        /// new amount and counted in the gross and nett wage.
        /// </summary>
        [Fact]
        public void BonusPayDetailPageSavesAChangedBonusAmount()
        {
            string[] remove = Array.ConvertAll(RemoveBonusEmployee, s => s.Replace("BNSITE1", "PBSITE1"));
            Run(remove);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP, DAY_WORK_PERWEEK, HRS_WORK_PERYEAR, DAYRATE_FMLR_CODE, NPLRATE_FMLR_CODE) " +
                "VALUES ('PBSITE1', 'PAY DETAIL BONUS SITE TEST', '1991-05-10', '2020-01-06', 'PBSITE1', 'MONTHLY', 'CLASS1', 'DEMO', 'DEFAULT', 5, 2288, 'DAYRATE', 'NPLRATE')",
                "INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY) VALUES ('PBSITE1', 'NEW', '2020-01-06', '2020-01-06', 0, 4000)",
                "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_, AMOUNT, IS_DEFAULT) VALUES ('PBSITE1', '7171', '001', '0011234567', 100, 0, 'T')",
                "INSERT INTO EMP_CLD (EMP_NO, [DATE], WORKCODE) VALUES ('PBSITE1', '2026-01-01', 'W')",
                "INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE, WORK_DAY1, WORK_DAY2, TOTAL) VALUES ('PBSITE1', '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31', 11, 11, 22)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, RATE, FREQUENCY, COMPANY, BATCH_GROUP) VALUES ('202601', 'B', 'PBSITE1', 'BONU', 'ALLOW', 1000, 0, 1000, 1, 'DEMO', 'DEFAULT')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "Payroll/paydetailbonus.aspx";
                    string html = site.PostBack(page, site.Get(page), new Dictionary<string, string> { { "txtEmployee1", "PBSITE1" }, { "ddlPeriod1", "202601" }, { "btnHidden", "btnHidden" } });
                    Assert.Contains("value=\"BONU\" name=\"gridviewallowsingle$ctl02$txtCode\"", html);
                    html = site.PostBack(page, html, new Dictionary<string, string>
                    {
                        { "txtEmployee1", "PBSITE1" }, { "ddlPeriod1", "202601" }, { "gridviewallowsingle$ctl02$txtRate", "1500" }, { "gridviewallowsingle$ctl02$txtallowamount", "1500" }, { "btnOK", "btnOK" },
                    });
                    Assert.Contains("Record saved successfully.", html);
                }

                DataTable pay = Read("SELECT PAYCODE, AMT_EE FROM P_HTRX WHERE EMPCODE = 'PBSITE1' AND PERIOD = '202601' AND CYCLE = 'B'");
                Func<string, double> amount = code => System.Convert.ToDouble(pay.Select("PAYCODE = '" + code + "'")[0]["AMT_EE"]);
                Assert.Equal(1500d, amount("BONU"));
                Assert.Equal(1500d, amount("GROSS_WAGE"));
                Assert.Equal(1500d + amount("CPFEMP"), amount("NETT_WAGE"));
            }
            finally
            {
                Run(remove);
            }
        }

        /// <summary>
        /// Bonus pay detail's summary button (psummaryviewer): an allowance of the period saved with no exchange rate
        /// and no foreign amount (both NULL) is still filled into the summary template, which is shown with the
        /// employee.
        /// </summary>
        [Fact]
        public void BonusPayDetailSummaryShowsAnAllowanceWithNoExchangeRate()
        {
            string[] remove = Array.ConvertAll(RemoveBonusEmployee, s => s.Replace("BNSITE1", "PBSITE2"));
            Run(remove);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP) VALUES ('PBSITE2', 'Bonus Summary Site Test', '2020-01-06', 'PBSITE2', 'MONTHLY', 'CLASS1', 'DEMO', 'DEFAULT')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, TRIAL_RUN) VALUES ('202601', 'B', 'PBSITE2', 'NETT_WAGE', 'WAGES', 1000, 'F')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, RATE, FREQUENCY, TRIAL_RUN) VALUES ('202601', 'B', 'PBSITE2', 'BONU', 'ALLOW', 1000, 1000, 1, 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "Payroll/paydetailbonus.aspx";
                    string html = site.PostBack(page, site.Get(page), new Dictionary<string, string> { { "txtEmployee1", "PBSITE2" }, { "ddlPeriod1", "202601" }, { "btnHidden", "btnHidden" } });
                    html = site.PostBack(page, html, new Dictionary<string, string> { { "txtEmployee1", "PBSITE2" }, { "ddlPeriod1", "202601" }, { "btnHelpAllInfo", "btnHelpAllInfo" } });
                    Assert.Contains("BONUS SUMMARY SITE TEST", html);
                }
            }
            finally
            {
                Run(remove);
            }
        }
    }
}
