using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.eSolution.ePayroll.BAL;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// Jobs that no other test drives over HTTP, through the started program (company DEMO,
    /// period 202601, cycle E). Each test makes its own rows and removes them again.
    /// </summary>
    public class SweepSiteTests
    {
        /// <summary>
        /// Process Payroll signed in to a Malaysian payroll profile: the page's run goes through the Malaysian engine
        /// (MAL_MAIN) and writes the employee's basic pay and EPF shares of his EPF class (11% and 13% of RM4,000).
        /// </summary>
        [Fact]
        public void ProcessPageRunsTheMalaysianPayroll()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "MY" + id, cls = "CUSTOM" + id;
            string[] cleanup =
            {
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM YTDEMPL WHERE EMP_CODE = '" + emp + "'", "DELETE FROM BANKTRX WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM EMP_BNK WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMP_PROS WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMP_PAYITEM_MY WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM EPF WHERE EPF_CLASS = '" + cls + "'", "DELETE FROM PCB_F_MY WHERE TAX_CATEGORY = '" + cls + "'", "DELETE FROM EMP_CLD WHERE EMP_NO = '" + emp + "'", "DELETE FROM PGRP_TRX WHERE PAY_GROUP = '" + emp + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'", "DELETE FROM MESSAGELOG WHERE MSG LIKE '%" + emp + "%'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP, DAY_WORK_PERWEEK, HRS_WORK_PERYEAR, DAYRATE_FMLR_CODE, NPLRATE_FMLR_CODE) " +
                "VALUES ('" + emp + "', 'MY PAY RUN SITE TEST', '1991-05-10', '2020-01-06', '" + emp + "', 'MONTHLY', 'NONE', 'DEMO', 'DEFAULT', 5, 2288, 'DAYRATE', 'NPLRATE')",
                "INSERT INTO PCB_F_MY ([YEAR], TAX_CATEGORY, TAXWAGES_FROM, TAXWAGES_TO) VALUES ('2026', '" + cls + "', 0, 0)",
                "INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY) VALUES ('" + emp + "', 'NEW', '2020-01-06', '2020-01-06', 0, 4000)",
                "INSERT INTO EMP_PAYITEM_MY (EMP_NO, EPF_CLASS, SOCSO_CLASS, EIS_CLASS, IS_MID_DEDUCT_EPF, IS_HRD) VALUES ('" + emp + "', '" + cls + "', 0, 0, 'F', 'F')",
                "INSERT INTO EPF ([YEAR], EPF_DESC, AGE_CODE, EPF_AGE_TYPE, SALARY_FROM1, SALARY_TO1, AGE_FROM, AGE_TO, EMP_EE1, EMP_ER1, EMP_EE2, EMP_ER2, EPF_CLASS) " +
                "VALUES ('2026', 'BELOW 60', 'P', '1', 0, 5000, 0, 59, 11, 12, 11, 13, '" + cls + "')",
                "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_, AMOUNT, IS_DEFAULT) VALUES ('" + emp + "', '7171', '001', '0011234567', 100, 0, 'T')",
                "INSERT INTO EMP_CLD (EMP_NO, [DATE], WORKCODE) VALUES ('" + emp + "', '2026-01-01', 'W')",
                "INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE, WORK_DAY1, WORK_DAY2, TOTAL) VALUES ('" + emp + "', '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31', 11, 11, 22)");
            string[] removeUser = SeedCountryUser(id, "MALAYSIA");
            try
            {
                Assert.Contains("Employee Code[" + emp + "] - Processed", RunProcessPage("U" + id));

                DataTable wages = Read("SELECT PAYCODE, AMT_EE, AMT_ER FROM P_HTRX WHERE EMPCODE = '" + emp + "' AND PERIOD = '202601' AND CYCLE = 'E' AND TRANSTYPE = 'WAGES'");
                Func<string, string, double> amount = (code, column) => Convert.ToDouble(wages.Select("PAYCODE = '" + code + "'").Single()[column]);
                Assert.Equal(4000, amount("BASIC", "AMT_EE"));
                Assert.Equal(-440, amount("EPF_EMP", "AMT_EE"));
                Assert.Equal(520, amount("EPF_EMP", "AMT_ER"));
            }
            finally
            {
                Run(cleanup);
                Run(removeUser);
            }
        }

        /// <summary>
        /// Process Payroll signed in to an Indonesian payroll profile: the page's run goes through the Indonesian engine
        /// (INDO_MAIN) and writes the employee's basic pay and BPJS health (JKN) shares, 1% and 4% of the salary.
        /// </summary>
        [Fact]
        public void ProcessPageRunsTheIndonesianPayroll()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "ID" + id;
            string[] cleanup =
            {
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM YTDEMPL WHERE EMP_CODE = '" + emp + "'", "DELETE FROM BANKTRX WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM EMP_BNK WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMP_PROS WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMP_CLD WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM PGRP_TRX WHERE PAY_GROUP = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'", "DELETE FROM MESSAGELOG WHERE MSG LIKE '%" + emp + "%'",
                "DELETE FROM INCO_CALC WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP, DAY_WORK_PERWEEK, HRS_WORK_PERYEAR, DAYRATE_FMLR_CODE, NPLRATE_FMLR_CODE, TAX_STATUS, DEPENDENT_CHILD, JKN_EE, JKN_ER) " +
                "VALUES ('" + emp + "', 'ID PAY RUN SITE TEST', '1991-05-10', '2020-01-06', '" + emp + "', 'MONTHLY', 'NONE', 'DEMO', 'DEFAULT', 5, 2080, 'DAYRATE', 'NPLRATE', 'TK', 0, '1', '4')",
                "INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY) VALUES ('" + emp + "', 'NEW', '2020-01-06', '2020-01-06', 0, 8000000)",
                "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_, AMOUNT, IS_DEFAULT) VALUES ('" + emp + "', '7171', '001', '0011234567', 100, 0, 'T')",
                "INSERT INTO EMP_CLD (EMP_NO, [DATE], WORKCODE) VALUES ('" + emp + "', '2026-01-01', 'W')",
                "INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE, WORK_DAY1, WORK_DAY2, TOTAL) VALUES ('" + emp + "', '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31', 11, 11, 22)");
            string[] removeUser = SeedCountryUser(id, "INDONESIA");
            try
            {
                Assert.Contains("Processed [1] employee(s) successful!", RunProcessPage("U" + id));

                DataTable wages = Read("SELECT PAYCODE, AMT_EE, AMT_ER FROM P_HTRX WHERE EMPCODE = '" + emp + "' AND PERIOD = '202601' AND CYCLE = 'E' AND TRANSTYPE = 'WAGES'");
                Func<string, string, double> amount = (code, column) => Convert.ToDouble(wages.Select("PAYCODE = '" + code + "'").Single()[column]);
                Assert.Equal(8000000, amount("BASIC", "AMT_EE"));
                Assert.Equal(-80000, amount("JKN", "AMT_EE"));
                Assert.Equal(320000, amount("JKN", "AMT_ER"));
            }
            finally
            {
                Run(cleanup);
                Run(removeUser);
            }
        }

        /// <summary>Signs the user in, opens Process Payroll at period 202601/E and runs it (the progress bar's task).</summary>
        private static string RunProcessPage(string user)
        {
            using (var site = new WebSite())
            {
                Assert.Contains("SubMenu.aspx", site.SignIn("Start#2026", user));
                string page = site.Get("Payroll/process.aspx");
                Assert.Contains("Process Payroll [202601/E]", page);
                return site.PostBack("Payroll/process.aspx", page, new Dictionary<string, string> { { "__EVENTTARGET", "pbProcessStatus" }, { "__EVENTARGUMENT", "" } });
            }
        }

        /// <summary>A user U+id of ADMIN's group in a payroll profile P+id of the country; returns the statements removing them.</summary>
        private static string[] SeedCountryUser(string id, string country)
        {
            string user = "U" + id, profile = "P" + id;
            Run("INSERT INTO PAYPARA1 (PROFILECODE, PROFILEDESC, CURR_YEAR, [YEAR], COMPANY, DEFAULT_COMPANY, USE_COUNTRY) VALUES ('" + profile + "', 'Pay run " + country + "', 2026, '2026', 'DEMO', 'DEMO', '" + country + "')",
                "INSERT INTO COMPANIES_COUNTRIES (CompanyCode, Country, PROFILECODE) VALUES ('DEMO', '" + country + "', '" + profile + "')",
                "INSERT INTO GROUP_PROFILE (PROFILE_ID, GROUP_ID) VALUES ('" + profile + "', 'ADMIN')",
                "INSERT INTO GROUP_PROFILE_DETAILS (ORDER_NO, WORD, PARENT_ID, NODE_ID, ALLOW_ADD, ALLOW_EDIT, ALLOW_VIEW, ALLOW_DELETE, PROFILE_ID, GROUP_ID) SELECT ORDER_NO, WORD, PARENT_ID, NODE_ID, ALLOW_ADD, ALLOW_EDIT, ALLOW_VIEW, ALLOW_DELETE, '" + profile + "', GROUP_ID FROM GROUP_PROFILE_DETAILS WHERE PROFILE_ID = 'DEFAULT'",
                "INSERT INTO USER_PROFILE (USERID, USER_NAME, USER_PW, PW_EXPIRY_DATE, PW_EFF_DATE, PW_LAST_CHANGE, PW_RENEW_COUNT, ISLOCK, PW_ERR_COUNT, SUPERVISOR, USER_CREATE_DATE) VALUES ('" + user + "', 'Pay run test', '" + MiscBAL.EncryptEpayroll("Start#2026", true) + "', '20991231', '20260101', '20260101', 12, 'F', 0, '', '20260101')",
                "INSERT INTO GROUP_USER_PROFILE (USERID, PROFILE_ID, GROUP_ID, IS_ACTIVE, HIERARCHY) VALUES ('" + user + "', '" + profile + "', 'ADMIN', '1', '')",
                "INSERT INTO USER_ACCESS_PROFILE (USERID, PROFILE_ID, EMP_NO, ACCESS_QUERY, WAGE_QUERY, ACCESS_QUERY_TEXT, WAGE_QUERY_TEXT, IS_RESTRICT_USRE, LOCK_BASIC, IS_AUTOPROMT_RPT, DISABLE_UPDATE_SALARY, IS_SHOW_AGAIN, IS_LEAVE_ADMIN, IS_CLAIM_ADMIN, MODULE_ADMIN, IS_AUDIT_TRAIL) VALUES ('" + user + "', '" + profile + "', '', '', '', '', '', 'F', 'F', 'F', 'F', 'F', 'F', 'F', 'F', 'F')");
            return new[]
            {
                "DELETE FROM USER_ACCESS_PROFILE WHERE USERID = '" + user + "'", "DELETE FROM GROUP_USER_PROFILE WHERE USERID = '" + user + "'",
                "DELETE FROM USER_PROFILE WHERE USERID = '" + user + "'", "DELETE FROM GROUP_PROFILE_DETAILS WHERE PROFILE_ID = '" + profile + "'",
                "DELETE FROM GROUP_PROFILE WHERE PROFILE_ID = '" + profile + "'", "DELETE FROM COMPANIES_COUNTRIES WHERE PROFILECODE = '" + profile + "'",
                "DELETE FROM PAYPARA1 WHERE PROFILECODE = '" + profile + "'", "DELETE FROM AuditMain WHERE USERID = '" + user + "'",
            };
        }
    }
}
