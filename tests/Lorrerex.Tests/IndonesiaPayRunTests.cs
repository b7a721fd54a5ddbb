using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.PayrollCore.Core;
using Lorrerex.DbUtil;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The Indonesian engine (024 INDO_MAIN) against the SQL Server stand-in, as the process page
    /// (019 Payroll/process) runs it. The engine works on its own connection, so the rows it reads
    /// are committed first and removed again afterwards.
    /// </summary>
    public class IndonesiaPayRunTests
    {
        private readonly string key = "I" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpper();

        private DataTable Run(string sql, string period, bool query = false)
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            db.ParamSyntax = "@";
            var param = new Dictionary<string, object> { { "@E", key }, { "@P", period } };
            DataTable table = new DataTable();
            try { Assert.True(query ? db.FillTable(sql, false, ref table, param) : db.ExecuteNonQuery(sql, false, param), db.ErrMsg); }
            finally { db.CloseConnection(); }
            return table;
        }

        // The engine reads its settings from the process's appSettings, which Mono's
        // ConfigurationManager no longer gives once another test has made an HttpContext: the run
        // has a domain of its own (as in PayrollEngineTests).
        private static bool ProcessInOwnDomain(string period, string empNo, out string errors)
        {
            AppDomain domain = AppDomain.CreateDomain("indopayrun", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData("period", period);
                domain.SetData("empNo", empNo);
                domain.DoCallBack(RunEngine);
                errors = (string)domain.GetData("errors");
                return (bool)domain.GetData("processed");
            }
            finally { AppDomain.Unload(domain); }
        }

        // The process page's calls (process.IndonesiaEngine): the engine on its own connection with the page's
        // run settings, then Process for the employee's row of the page's list.
        private static void RunEngine()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            var oIndo = new INDO_MAIN((string)domain.GetData("period"), "E", "DEMO", "epayroll", "ePayroll#2026", "127.0.0.1,1433");
            oIndo.COUNTRY = "INDONESIA";
            oIndo.ISENCRYPT = "F";
            oIndo.LOGIN_USER = "TEST";
            oIndo.CTYPE = "";
            oIndo.RECALC = false;
            oIndo.TRIAL_RUN = false;
            oIndo.BATCH_GROUP = "";
            oIndo.PROCESSTYPE = "0";
            oIndo.IsTimesSolution = "0";
            oIndo.RELOADBASIC = true;
            oIndo.IsSkipTransactionInProcess = false;
            oIndo.PAYTRXGENERATEDB4 = false;
            var db = new DbConnect();
            db.OpenConnection(Token);
            db.ParamSyntax = "@";
            DataTable employees = new DataTable();
            db.FillTable("SELECT EMPLOYEE.EMP_NO, 0 AS GENERATEDB4, EMPLOYEE.EMP_NAME FROM EMPLOYEE WHERE EMP_NO = @E", false, ref employees,
                new Dictionary<string, object> { { "@E", domain.GetData("empNo") } });
            db.CloseConnection();
            // The page reads the run's failures from ERRORCOUNT and ErrMsg after its loop.
            bool processed = employees.Rows.Count == 1 && oIndo.Process(employees.Rows[0]) && oIndo.ERRORCOUNT == 0;
            oIndo.CONNECTIONS.Close();
            domain.SetData("processed", processed);
            domain.SetData("errors", db.ErrMsg + " " + string.Join(" | ", oIndo.ErrMsg));
        }

        /// <summary>
        /// The process page's run, signed in as the seeded Indonesian user IDADMIN (db/87_my_id_start.sql: profile
        /// IDDEFAULT), for the two employees of company IDDEMO in the login period (202601/E) earning Rp8,000,000 and
        /// Rp10,000,000 a month (below the JKN and JP wage ceilings) with the BPJS shares of their records: JKN (health, 1%
        /// and 4%), JHT (old age, CPFEMP, 2% and 3.7%), JP (pension, JMP, 1% and 2%), JKK (work accident, 0.24%) and JKM
        /// (death, 0.3%), the employer's alone.
        /// </summary>
        [Fact]
        public void ProcessPageRunsTwoIndonesianEmployeesWithBpjs()
        {
            string[] emps = { "ID00001", "ID00002" };
            double[] salaries = { 8000000, 10000000 };
            var run = new Dictionary<string, object> { { "@A", emps[0] }, { "@B", emps[1] }, { "@U", "IDADMIN" } };
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "IDADMIN"));
                    string page = site.Get("Payroll/process.aspx");
                    Assert.Contains("Process Payroll [202601/E]", page);
                    string result = site.PostBack("Payroll/process.aspx", page, new Dictionary<string, string> { { "__EVENTTARGET", "pbProcessStatus" }, { "__EVENTARGUMENT", "" } });
                    Assert.Contains("Processed [2] employee(s) successful!", result);
                }
                DataTable pay = Read("SELECT EMPCODE, PAYCODE, AMT_EE, AMT_ER FROM P_HTRX WHERE EMPCODE IN (@A, @B) AND PERIOD = '202601' AND CYCLE = 'E' AND TRANSTYPE = 'WAGES'", run);
                Func<string, string, string, double> amount = (emp, code, column) => Convert.ToDouble(pay.Select("EMPCODE = '" + emp + "' AND PAYCODE = '" + code + "'").Single()[column]);
                for (int i = 0; i < 2; i++)
                    Assert.Equal(new[] { -0.01, 0.04, -0.02, 0.037, -0.01, 0.02, 0.0024, 0.003 }.Select(rate => Math.Round(salaries[i] * rate)),
                        new[] { "JKN", "CPFEMP", "JMP" }.SelectMany(c => new[] { amount(emps[i], c, "AMT_EE"), amount(emps[i], c, "AMT_ER") })
                            .Concat(new[] { amount(emps[i], "JKK", "AMT_EE"), amount(emps[i], "JKM", "AMT_EE") }));
            }
            finally
            {
                // what the run writes (its pay lines, year-to-date, bank and tax rows, its audit rows under the signed-in
                // user), never the seed
                TestDatabase.Run(run, @"DELETE FROM P_HTRX WHERE EMPCODE IN (@A, @B); DELETE FROM YTDEMPL WHERE EMP_CODE IN (@A, @B); DELETE FROM BANKTRX WHERE EMP_NO IN (@A, @B);
 DELETE FROM INCO_CALC WHERE EMP_NO IN (@A, @B); DELETE FROM AUDITMAIN WHERE USERID = @U");
            }
        }

        /// <summary>
        /// Indonesian income tax (PPh 21) from its setup to the run and the form, as IDADMIN for IDDEMO 2026: the tax setup
        /// page (PayrollCodeSetup/N_JstAndJamsostek) saves the company's first setup at Indonesia's rates
        /// (InsertIncomeTaxRates), and saved again with its bracket grid shown keeps what its boxes and lists show; the
        /// process page's run then writes each seeded employee's INCO line as the page's TAX brackets give on the year's
        /// taxable income (gross less job cost, JHT and JP and the PTKP of status 0, down to the thousand), a twelfth of
        /// it and 20% more without a tax number; and Form 1721-A1 of the run (Payroll > Income Tax (Indonesia)) shows it.
        /// </summary>
        [Fact]
        public void TaxSetupPageGivesTheRunsPph21LineAndForm1721A1()
        {
            string[] emps = { "ID00001", "ID00002" };
            var run = new Dictionary<string, object> { { "@A", emps[0] }, { "@B", emps[1] }, { "@U", "IDADMIN" }, { "@C", "IDDEMO" }, { "@Y", "2026" } };
            Assert.Empty(Read("SELECT ID FROM INCOMETB WHERE COMPANY_CODE = @C AND [YEAR] = @Y", run).Rows);
            bool rates2024 = Read("SELECT ID FROM INDO_TAX_2024 WHERE [YEAR] = @Y", run).Rows.Count > 0;
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "IDADMIN"));
                    const string setup = "PayrollCodeSetup/N_JstAndJamsostek.aspx";
                    string page = site.PostBack(setup, site.Get(setup), new Dictionary<string, string> { { "__EVENTTARGET", "ddlCompanyCode" }, { "ddlCompanyCode", "IDDEMO" } });
                    page = SetupSiteTests.Click(site, setup, page, "btnSave");
                    Assert.Contains("value=\"0.24\" name=\"txtJKK\"", page);
                    page = SetupSiteTests.Click(site, setup, page, null, new Dictionary<string, string> { { "__EVENTTARGET", "rdoIncomeTax" }, { "rdoIncomeTax", "T" } });
                    Assert.Contains("value=\"60000000\" name=\"gvIncomeTax$ctl02$txtToAmount\"", page);
                    SetupSiteTests.Click(site, setup, page, "btnSave", new Dictionary<string, string> { { "rdoIncomeTax", "T" } });
                    Assert.Equal(new[] { "C1 1", "C11 1", "C15 0", "JKK 0.24", "NEE 1", "NER 4", "TAT 5", "TAX 5" },
                        Read("SELECT FORWHAT, FM_AMOUNT, _PERCENT FROM INCOMETB WHERE COMPANY_CODE = @C AND [YEAR] = @Y AND FORWHAT IN ('C1', 'C11', 'C15', 'JKK', 'NEE', 'NER') OR FORWHAT IN ('TAX', 'TAT') AND FM_AMOUNT = 0 AND COMPANY_CODE = @C AND [YEAR] = @Y", run)
                            .Rows.Cast<DataRow>().Select(r => r[0].ToString().Trim() + " " + (r[0].ToString().StartsWith("TA") ? r[2] : r[1])).OrderBy(s => s, StringComparer.Ordinal));

                    string process = site.Get("Payroll/process.aspx");
                    Assert.Contains("Processed [2] employee(s) successful!", site.PostBack("Payroll/process.aspx", process, new Dictionary<string, string> { { "__EVENTTARGET", "pbProcessStatus" }, { "__EVENTARGUMENT", "" } }));
                    DataTable pay = Read("SELECT EMPCODE, PAYCODE, AMT_EE FROM P_HTRX WHERE EMPCODE IN (@A, @B) AND PERIOD = '202601' AND CYCLE = 'E'", run);
                    DataTable brackets = Read("SELECT FM_AMOUNT, TO_AMOUNT, _PERCENT FROM INCOMETB WHERE COMPANY_CODE = @C AND [YEAR] = @Y AND FORWHAT = 'TAX'", run);
                    double relief = Convert.ToDouble(Read("SELECT FM_AMOUNT FROM INCOMETB WHERE COMPANY_CODE = @C AND [YEAR] = @Y AND FORWHAT = 'PRT' AND _PERCENT = 0", run).Rows[0][0]);
                    var inco = new List<double>();
                    foreach (string emp in emps)
                    {
                        Func<string, double> line = code => Convert.ToDouble(pay.Select("EMPCODE = '" + emp + "' AND PAYCODE = '" + code + "'").Single()["AMT_EE"]);
                        double taxable = Math.Floor(((line("GROSS_WAGE") - line("FWL") + line("CPFEMP") + line("JMP") - relief) * 12) / 1000) * 1000;
                        double tax = brackets.Rows.Cast<DataRow>().Sum(b => Math.Max(0, Math.Min(taxable, Convert.ToDouble(b[1])) - Math.Max(0, Convert.ToDouble(b[0]) - 1)) * Convert.ToDouble(b[2]) / 100);
                        Assert.Equal(-Math.Round(tax / 12 * 1.2), line("INCO"));
                        inco.Add(-line("INCO"));
                    }

                    const string withholder = "ReportFlex/Indonesia/Form1721_A1.aspx";
                    page = site.PostBack(withholder, site.Get(withholder), new Dictionary<string, string> { { "__EVENTTARGET", "ddlCompany" }, { "ddlCompany", "IDDEMO" } });
                    Assert.Contains("Save Successfully!", site.PostBack(withholder, page, new Dictionary<string, string>
                        { { "ddlCompany", "IDDEMO" }, { "txtName", "AGUS" }, { "txtNPWP", "01.234.567.8-901.000" }, { "txtDate", "31/12/2026" }, { "btnSave", "btnSave" } }));
                    const string forms = "ReportFlex/Indonesia/IncomeTax.aspx";
                    page = site.PostBack(forms, site.Get(forms), new Dictionary<string, string> { { "__EVENTTARGET", "ddlReportS" }, { "ddlReportS", "3" } });
                    string form = WebSite.WorkbookText(site.PostBackForFile(forms, page, new Dictionary<string, string> { { "ddlReportS", "3" }, { "btnExportExcel", "btnExportExcel" } }));
                    for (int i = 0; i < 2; i++)
                        Assert.Matches(emps[i] + "\t[^\n]*\t" + inco[i] + "\t", form);
                }
            }
            finally
            {
                // the setup the page saved, the run's rows (as above) and the withholder saved for the form
                TestDatabase.Run(run, @"DELETE FROM INCOMETB WHERE COMPANY_CODE = @C AND [YEAR] = @Y; DELETE FROM INDO1721_A1 WHERE COMPANY_CODE = @C AND [YEAR] = @Y;
 DELETE FROM P_HTRX WHERE EMPCODE IN (@A, @B); DELETE FROM YTDEMPL WHERE EMP_CODE IN (@A, @B); DELETE FROM BANKTRX WHERE EMP_NO IN (@A, @B);
 DELETE FROM INCO_CALC WHERE EMP_NO IN (@A, @B); DELETE FROM AUDITMAIN WHERE USERID = @U");
                if (!rates2024)
                    TestDatabase.Run(run, "DELETE FROM INDO_TAX_2024 WHERE [YEAR] = @Y");
            }
        }

        /// <summary>
        /// A retirement bracket added on the tax setup page (PayrollCodeSetup/N_JstAndJamsostek) as IDADMIN for IDDEMO 2026,
        /// after the company's first setup is saved: income tax type R, From 0 To 1000 at 5%, is stored under TAR (the
        /// brackets the Indonesian retirement computation reads) and listed under R. It was stored under TAT, the T brackets.
        /// </summary>
        [Fact]
        public void TaxSetupPageAddsARetirementBracketUnderR()
        {
            var run = new Dictionary<string, object> { { "@U", "IDADMIN" }, { "@C", "IDDEMO" }, { "@Y", "2026" } };
            Assert.Empty(Read("SELECT ID FROM INCOMETB WHERE COMPANY_CODE = @C AND [YEAR] = @Y", run).Rows);
            bool rates2024 = Read("SELECT ID FROM INDO_TAX_2024 WHERE [YEAR] = @Y", run).Rows.Count > 0;
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "IDADMIN"));
                    const string setup = "PayrollCodeSetup/N_JstAndJamsostek.aspx";
                    string page = site.PostBack(setup, site.Get(setup), new Dictionary<string, string> { { "__EVENTTARGET", "ddlCompanyCode" }, { "ddlCompanyCode", "IDDEMO" } });
                    page = SetupSiteTests.Click(site, setup, page, "btnSave");
                    page = SetupSiteTests.Click(site, setup, page, null, new Dictionary<string, string> { { "__EVENTTARGET", "rdoIncomeTax" }, { "rdoIncomeTax", "R" } });
                    page = SetupSiteTests.Click(site, setup, page, "btnAddNewRecord", new Dictionary<string, string>
                        { { "rdoIncomeTax", "R" }, { "txtFromAmount", "0" }, { "txtToAmount", "1000" }, { "txtPercentage", "5" } });
                    Assert.Equal(new[] { "TAR 0 5" }, Read("SELECT FORWHAT, FM_AMOUNT, _PERCENT FROM INCOMETB WHERE COMPANY_CODE = @C AND [YEAR] = @Y AND TO_AMOUNT = 1000", run)
                        .Rows.Cast<DataRow>().Select(r => r[0].ToString().Trim() + " " + r[1] + " " + r[2]));
                    Assert.Contains("value=\"1000\" name=\"gvIncomeTax$ctl02$txtToAmount\"", page);
                }
            }
            finally
            {
                // the setup the page saved with the added bracket, and the audit rows under the signed-in user
                TestDatabase.Run(run, "DELETE FROM INCOMETB WHERE COMPANY_CODE = @C AND [YEAR] = @Y; DELETE FROM AUDITMAIN WHERE USERID = @U");
                if (!rates2024)
                    TestDatabase.Run(run, "DELETE FROM INDO_TAX_2024 WHERE [YEAR] = @Y");
            }
        }

        /// <summary>
        /// The seeded ID00002 resigns on 16 January 2026 on the exit record tab as IDADMIN; the next IDDEMO run pays her
        /// Rp10,000,000 basic for the 12 working days of her calendar to that date over 22 (IDDEFAULT's formula 04, pay type
        /// SN), 5,454,545 in whole rupiah, and ID00001 his Rp8,000,000 in full.
        /// </summary>
        [Fact]
        public void SeededEmployeeLeavingInsideThePeriodIsPaidToHerLastDay()
        {
            MalaysiaPayRunTests.SecondLeavesOn16January("IDADMIN", "ID00001", "ID00002", 8000000, 5454545);
        }

        /// <summary>
        /// An Indonesian end-of-month run for one employee writes the month's basic pay and the
        /// BPJS health (JKN) shares: the employee's and the employer's percentages of the salary.
        /// </summary>
        [Fact]
        public void IndonesianPayRunWritesBasicPayAndBpjsHealth()
        {
            const string period = "202603";
            const double salary = 8000000;
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP, DAY_WORK_PERWEEK, HRS_WORK_PERYEAR, TAX_STATUS, DEPENDENT_CHILD, JKN_EE, JKN_ER)
 VALUES (@E, 'INDO PAY RUN TEST', '1991-05-10', '2020-01-06', @E, 'MONTHLY', '', 'ID01', '', 5, 2080, 'TK', 0, '1', '4');
 INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY) VALUES (@E, 'NEW', '2020-01-06', '2020-01-06', 0, 8000000);
 INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_, AMOUNT, IS_DEFAULT) VALUES (@E, '7171', '001', '0011234567', 100, 0, 'T');
 INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE, WORK_DAY1, WORK_DAY2, TOTAL) VALUES (@E, '2026', @P, '2026-03-01', '2026-03-15', '2026-03-31', 11, 11, 22)", period);
            try
            {
                string errors;
                Assert.True(ProcessInOwnDomain(period, key, out errors), errors);

                DataTable wages = Run("SELECT PAYCODE, AMT_EE, AMT_ER FROM P_HTRX WHERE EMPCODE = @E AND PERIOD = @P AND CYCLE = 'E' AND TRANSTYPE = 'WAGES'", period, true);
                Func<string, string, double> amount = (code, column) => Convert.ToDouble(wages.Select("PAYCODE = '" + code + "'").Single()[column]);
                Assert.Equal(salary, amount("BASIC", "AMT_EE"));
                Assert.Equal(-salary * 1 / 100, amount("JKN", "AMT_EE"));
                Assert.Equal(salary * 4 / 100, amount("JKN", "AMT_ER"));
            }
            finally
            {
                Run(@"DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM YTDEMPL WHERE EMP_CODE = @E; DELETE FROM BANKTRX WHERE EMP_NO = @E;
 DELETE FROM EMP_BNK WHERE EMP_NO = @E; DELETE FROM EMP_PROS WHERE EMP_NO = @E; DELETE FROM PGRP_TRX WHERE PAY_GROUP = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E;
 DELETE FROM INCO_CALC WHERE EMP_NO = @E", period);
            }
        }

        /// <summary>
        /// The employee, career and calendar rows of a test employee earning Rp8,000,000 a month (as above), with the rows
        /// a case adds (@E the employee, @P the period, @C a three-letter code); the run of the period, as the process
        /// page makes it, must succeed; then the case's checks, and every row removed again.
        /// </summary>
        private void RunForEmployee(string period, string rows, Action<Dictionary<string, object>> check)
        {
            var p = new Dictionary<string, object> { { "@E", key }, { "@P", period }, { "@C", key.Substring(0, 3) } };
            TestDatabase.Run(p, @"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP, DAY_WORK_PERWEEK, HRS_WORK_PERYEAR, TAX_STATUS, DEPENDENT_CHILD, JKN_EE, JKN_ER)
 VALUES (@E, 'INDO PAY RUN TEST', '1991-05-10', '2020-01-06', @E, 'MONTHLY', '', 'ID01', '', 5, 2080, 'TK', 0, '1', '4');
 INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY) VALUES (@E, 'NEW', '2020-01-06', '2020-01-06', 0, 8000000);
 INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE, WORK_DAY1, WORK_DAY2, TOTAL) VALUES (@E, '2026', @P, '2026-03-01', '2026-03-15', '2026-03-31', 11, 11, 22)", rows);
            try
            {
                string errors;
                Assert.True(ProcessInOwnDomain(period, key, out errors), errors);
                check(p);
            }
            finally
            {
                TestDatabase.Run(p, @"DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM YTDEMPL WHERE EMP_CODE = @E; DELETE FROM BANKTRX WHERE EMP_NO = @E;
 DELETE FROM EMP_ALW WHERE EMP_NO = @E; DELETE FROM ALLOWNCE WHERE ALLOW_CODE = @C; DELETE FROM EMP_BNK WHERE EMP_NO = @E; DELETE FROM EMP_PROS WHERE EMP_NO = @E;
 DELETE FROM PGRP_TRX WHERE PAY_GROUP = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E; DELETE FROM INCO_CALC WHERE EMP_NO = @E");
            }
        }

        /// <summary>
        /// An employee paid Rp1,000,000 into one account and the rest of his net wage half and half into two others: each
        /// half account gets half of what is left after the fixed amount. The first half account took all of it and the
        /// second nothing.
        /// </summary>
        [Fact]
        public void NetWageLeftAfterAFixedAmountIsSplitHalfAndHalf()
        {
            RunForEmployee("202603", @"INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_, AMOUNT, IS_DEFAULT) VALUES
 (@E, '7171', '001', '0011234567', 0, 1000000, 'T'), (@E, '7339', '002', '0021234567', 50, 0, 'F'), (@E, '7375', '003', '0031234567', 50, 0, 'F')", p =>
            {
                double net = Convert.ToDouble(Read("SELECT AMT_EE FROM P_HTRX WHERE EMPCODE = @E AND PERIOD = @P AND PAYCODE = 'NETT_WAGE'", p).Rows[0][0]);
                DataTable banks = Read("SELECT BANK_AC_NO, TRAN_AMT FROM BANKTRX WHERE EMP_NO = @E AND PERIOD = @P AND CYCLE = 'E'", p);
                Func<string, double> paid = account => Convert.ToDouble(banks.Select("BANK_AC_NO = '" + account + "'").Single()["TRAN_AMT"]);
                Assert.Equal(1000000, paid("0011234567"));
                Assert.Equal(net - 1000000, paid("0021234567") + paid("0031234567"), 2);
                Assert.InRange(paid("0021234567") - paid("0031234567"), -1, 1);
            });
        }

        /// <summary>
        /// A three-letter allowance code (EMP_ALW, Rp500,000 a month) is paid: the run writes its line and counts it in
        /// the gross wage. Such a code stopped the employee's run.
        /// </summary>
        [Fact]
        public void ThreeLetterAllowanceCodeIsPaid()
        {
            RunForEmployee("202603", @"INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC]) VALUES (@C, '2026', 'INDO SHORT CODE');
 INSERT INTO EMP_ALW (EMP_NO, ALLOW_CODE, AMT, EFFDATE, IS_PAY_MONTHLY) VALUES (@E, @C, 500000, '2020-01-06', 'T');
 INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_, AMOUNT, IS_DEFAULT) VALUES (@E, '7171', '001', '0011234567', 100, 0, 'T')", p =>
            {
                DataTable pay = Read("SELECT PAYCODE, AMT_EE FROM P_HTRX WHERE EMPCODE = @E AND PERIOD = @P AND CYCLE = 'E'", p);
                Func<string, double> line = code => Convert.ToDouble(pay.Select("PAYCODE = '" + code + "'").Single()["AMT_EE"]);
                Assert.Equal(500000, line((string)p["@C"]));
                Assert.Equal(8500000, line("GROSS_WAGE"));
            });
        }

        /// <summary>
        /// The BPJS Contribution Detail (ReportFlex/Indonesia/Rincian_Iuran_Tenaga_Kerja) of the seeded run as IDADMIN, for
        /// company IDDEMO chosen in its selection dialog and the department NONE of its list (the seeded employees' code, as
        /// the employee add writes it): both seeded employees are listed with their wages.
        /// </summary>
        [Fact]
        public void BpjsContributionDetailListsBothSeededEmployees()
        {
            using (new SeededPayRun("IDADMIN", "ID00001", "ID00002"))
            using (var site = new WebSite())
            {
                Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "IDADMIN"));
                const string selection = "UserControls/ucDefaultSelection.aspx";
                Assert.Contains("Selection successful.", site.PostBack(selection, site.Get(selection), new Dictionary<string, string> { { "ddlCompanySelect", "IDDEMO" }, { "btnOK", "btnOK" } }));
                const string path = "ReportFlex/Indonesia/Rincian_Iuran_Tenaga_Kerja.aspx";
                string page = site.Get(path);
                Assert.Contains("value=\"NONE\"", page);
                string sheet = WebSite.WorkbookText(site.PostBackForFile(path, page, new Dictionary<string, string> { { "ddlDeparment", "NONE" }, { "btnGenerateExcel", "btnGenerateExcel" } }));
                Assert.Contains("\tID00001\tBUDI SANTOSO\t10/05/1991\t8000000\t", sheet);
                Assert.Contains("\tID00002\tSITI RAHAYU\t17/08/1990\t10000000\t", sheet);
            }
        }
    }
}
