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
    /// The Malaysian engine (024 MAL_MAIN) against the SQL Server stand-in, as the process page
    /// (019 Payroll/process) runs it. The engine works on its own connection, so the rows it reads
    /// are committed first and removed again afterwards.
    /// </summary>
    public class MalaysiaPayRunTests
    {
        private readonly string key = "M" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpper();

        private DataTable Run(string sql, string period, bool query = false)
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            db.ParamSyntax = "@";
            var param = new Dictionary<string, object> { { "@E", key }, { "@P", period }, { "@C", "CUSTOM" + key } };
            DataTable table = new DataTable();
            try { Assert.True(query ? db.FillTable(sql, false, ref table, param) : db.ExecuteNonQuery(sql, false, param), db.ErrMsg); }
            finally { db.CloseConnection(); }
            return table;
        }

        // The engine reads its settings from the process's appSettings, which Mono's
        // ConfigurationManager no longer gives once another test has made an HttpContext: the run
        // has a domain of its own (as in PayrollEngineTests).
        private static bool ProcessInOwnDomain(string period, string empNo, out string errors, bool transfer = false)
        {
            AppDomain domain = AppDomain.CreateDomain("malpayrun", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData("period", period);
                domain.SetData("empNo", empNo);
                domain.SetData("transfer", transfer);
                domain.DoCallBack(RunEngine);
                errors = (string)domain.GetData("errors");
                return (bool)domain.GetData("processed");
            }
            finally { AppDomain.Unload(domain); }
        }

        // The process page's calls: the engine on its own connection with the page's run
        // settings, then Process for the employee's row of the page's list.
        private static void RunEngine()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            var pCore = new MAL_MAIN((string)domain.GetData("period"), "E", "DEMO", "epayroll", "ePayroll#2026", "127.0.0.1,1433");
            pCore.Country = "MALAYSIA";
            pCore.cType = "";
            pCore.ReCalc = false;
            pCore.TRIAL_RUN = false;
            pCore.BATCH_GROUP = "";
            pCore.IsTimesSolution = "0";
            pCore.IS_MULTI_CURRENCY = "";
            pCore.ProcessType = "0";
            pCore.ReloadBasic = true;
            var db = new DbConnect();
            db.OpenConnection(Token);
            db.ParamSyntax = "@";
            DataTable employees = new DataTable();
            db.FillTable("SELECT EMPLOYEE.EMP_NO, 0 AS GENERATEDB4, EMPLOYEE.EMP_NAME FROM EMPLOYEE WHERE EMP_NO = @E", false, ref employees,
                new Dictionary<string, object> { { "@E", domain.GetData("empNo") } });
            db.CloseConnection();
            string errors = "";
            bool processed = false;
            int iProcessed = 0, iNotProcessed = 0;
            try
            {
                // The transfer page's call: the employee's staged items into P_HTRX, then the run.
                if ((bool)domain.GetData("transfer"))
                    processed = employees.Rows.Count == 1 && pCore.TransferStart(ref iProcessed, ref iNotProcessed, employees.Rows[0]["EMP_NO"].ToString());
                else
                    processed = employees.Rows.Count == 1 && pCore.Process(employees.Rows[0]);
            }
            catch (Exception ex) { errors = ex.ToString(); }
            pCore.CONNECTIONS.Close();
            domain.SetData("processed", processed);
            domain.SetData("errors", errors + " " + string.Join(" | ", pCore.ErrMsg ?? new List<string>()));
        }

        /// <summary>
        /// An end-of-month run for one employee earning RM4,000: the basic pay, and the EPF shares
        /// of the employee's EPF class and age band (up to RM5,000: 11% employee, 13% employer, on
        /// the Third Schedule wage band) on it, the employee's share as a deduction.
        /// </summary>
        [Fact]
        public void MalaysianPayRunWritesBasicPayAndEpf()
        {
            PayRun(false);
        }

        /// <summary>
        /// The transfer page's run: an allowance staged for the employee (TABLE_REF) is moved into
        /// the period's transactions and leaves the staging table, and the run follows it.
        /// </summary>
        [Fact]
        public void MalaysianTransferMovesStagedAllowanceAndRuns()
        {
            PayRun(true);
        }

        /// <summary>
        /// An employee with no bank account, only a cheque entry (EMP_BNK BANK_ID CHEQ) that takes no share or amount: the
        /// run's bank rows give his whole nett wage to CASH.
        /// </summary>
        [Fact]
        public void EmployeeWithoutBankAccountHasHisNettWageOnCash()
        {
            PayRun(false, true);
        }

        /// <summary>
        /// The process page's run, signed in as the seeded Malaysian user MYADMIN (db/87_my_id_start.sql: profile MYDEFAULT,
        /// with PCB by formula), for the two employees of company MYDEMO in the login period (202601/E) on the year's seeded
        /// schedules (db/81_my_schedules.sql): RM4,000 and RM5,500 a month on EPF class 1 and SOCSO and EIS class 1 give EPF
        /// (11% and 13%, above RM5,000 12%), SOCSO and EIS of their wage bands (RM3,900.01 - RM4,000 and RM5,400.01 -
        /// RM5,500) and each one's month's PCB, a deduction that the nett wage takes; the statutory setup page's PCB process
        /// works the month's PCB out again (TAXCAL_F); the EPF Form A file, the SOCSO/EIS disk return and the CP39 file list
        /// both with their shares and PCB.
        /// </summary>
        [Fact]
        public void ProcessPageRunsTwoMalaysianEmployeesWithEpfSocsoAndEis()
        {
            string[] emps = { "MY00001", "MY00002" };
            var run = new Dictionary<string, object> { { "@A", emps[0] }, { "@B", emps[1] }, { "@U", "MYADMIN" } };
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "MYADMIN"));
                    // the session's statutory page (StatuRequirement) shows the employee's employer EPF number among the companies' numbers
                    Assert.Contains("<option selected=\"selected\" value=\"023456789\">023456789 (MYDEMO)</option>", site.Get("PayrollSetup/StatuRequirement.aspx"));
                    string page = site.Get("Payroll/process.aspx");
                    Assert.Contains("Process Payroll [202601/E]", page);
                    string result = site.PostBack("Payroll/process.aspx", page, new Dictionary<string, string> { { "__EVENTTARGET", "pbProcessStatus" }, { "__EVENTARGUMENT", "" } });
                    Assert.Contains("Employee Code[" + emps[0] + "] - Processed", result);
                    Assert.Contains("Employee Code[" + emps[1] + "] - Processed", result);

                    DataTable pay = Read("SELECT EMPCODE, PAYCODE, AMT_EE, AMT_ER FROM P_HTRX WHERE EMPCODE IN (@A, @B) AND PERIOD = '202601' AND CYCLE = 'E' AND TRANSTYPE IN ('WAGES', 'ALLOW')", run);
                    Func<string, string, string, double> amount = (emp, code, column) => Convert.ToDouble(pay.Select("EMPCODE = '" + emp + "' AND PAYCODE = '" + code + "'").Single()[column]);
                    Assert.Equal(new[] { -440d, 520, -19.75, 69.15, -7.90, 7.90 }, new[] { "EPF_EMP", "SOCSO_EMP", "EIS_EMP" }.SelectMany(c => new[] { amount(emps[0], c, "AMT_EE"), amount(emps[0], c, "AMT_ER") }));
                    Assert.Equal(new[] { -605d, 660, -27.25, 95.35, -10.90, 10.90 }, new[] { "EPF_EMP", "SOCSO_EMP", "EIS_EMP" }.SelectMany(c => new[] { amount(emps[1], c, "AMT_EE"), amount(emps[1], c, "AMT_ER") }));
                    // The month's PCB by formula, single (K1), EPF relief K1 = K2 = RM333.33 (the year's RM4,000 over
                    // 12), n = 11, self relief RM9,000: P = 12 x (5,500 - 333.33) - 9,000 = 53,000.04, in the band from
                    // RM50,000 at 11% plus RM1,500, PCB (3,000.04 x 11% + 1,500) / 12 = RM152.50; RM4,000 gives P =
                    // 35,000.04, (0.04 x 6% + 600) / 12 = RM50.00. The nett wage is the basic less EPF, SOCSO, EIS and PCB.
                    Assert.Equal(new[] { -50d, 3482.35, -152.50, 4704.35 }, emps.SelectMany(e => new[] { amount(e, "PCB", "AMT_EE"), amount(e, "NETT_WAGE", "AMT_EE") }));

                    // The statutory setup page's process (its progress bar's post) works the month's PCB out again for
                    // the period's employees into their PCB history (TAXCAL_F), under the signed-in user. The page
                    // shows the year's SDF (HRD) rate, the seeded row of 2026 (db/45).
                    string setup = site.Get("PayrollCodeSetup/StatutorySetupMsia.aspx");
                    site.PostBack("PayrollCodeSetup/StatutorySetupMsia.aspx", setup, new Dictionary<string, string> { { "inputpassword", "Admin#2026" }, { "__EVENTTARGET", "pbProcessStatus" }, { "__EVENTARGUMENT", "" } });
                    DataTable pcb = Read("SELECT EMPCODE, TAX_CATEGORY, NETT_TAX_AMT FROM TAXCAL_F WHERE EMPCODE IN (@A, @B) AND PERIOD = '202601' AND CYCLE = 'E' AND TAX_TYPE = 'N' AND MODIFIED_BY = @U ORDER BY EMPCODE", run);
                    Assert.Equal(new[] { "K1 50", "K1 152.5" }, pcb.Rows.Cast<DataRow>().Select(r => r["TAX_CATEGORY"] + " " + Convert.ToDouble(r["NETT_TAX_AMT"])));

                    // The statutory files list the companies whose address is in the session's country: MYDEMO's is in
                    // Malaysia. The CP39 file lists the employees of the company's service records (EMPSERV) of the period.
                    Func<string, string, Dictionary<string, string>, string> file = (path, company, fields) =>
                    {
                        string form = site.Get(path);
                        fields[company] = System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Match(form, "<option[^>]*value=\"(MYDEMO\\|[^\"]*)\"").Groups[1].Value);
                        return site.PostBack(path, form, fields);
                    };
                    string epf = file("ReportFlex/Malaysia/EPFDiskette.aspx", "ddlCompanyAndEPF", new Dictionary<string, string> { { "ddlMedia", "DSK" }, { "btnGenerate", "btnGenerate" } });
                    string socso = file("ReportFlex/Malaysia/SocsoDiskReturn.aspx", "ddlCompanyAndEPF", new Dictionary<string, string> { { "rdoOptionList", "SE" }, { "btnGenerate", "btnGenerate" } });
                    Func<string, string, string> line = (text, emp) => text.Split('\n').Single(l => l.Contains(emp)).TrimEnd();
                    Assert.EndsWith("000052000000044000000000000400000", line(epf, emps[0]));
                    Assert.EndsWith("000066000000060500000000000550000", line(epf, emps[1]));
                    Assert.Contains("910510145555AHMAD BIN ISMAIL", line(socso, "AHMAD BIN ISMAIL"));
                    Assert.EndsWith("012026        400000  6915  1975   790   790", line(socso, "AHMAD BIN ISMAIL"));
                    Assert.EndsWith("012026        550000  9535  2725  1090  1090", line(socso, "TAN WEI MING"));
                    string cp39 = file("ReportFlex/Malaysia/CP39DisketteReturn.aspx", "ddlCompany", new Dictionary<string, string> { { "txtFileName", "CP39.txt" }, { "btnGenerate", "btnGenerate" } });
                    Assert.Contains("00005000", line(cp39, emps[0]));
                    Assert.Contains("00015250", line(cp39, emps[1]));
                }
            }
            finally
            {
                // what the run writes (its pay lines, year-to-date and bank rows, the PCB history, its audit rows under
                // the signed-in user), never the seed
                TestDatabase.Run(run, @"DELETE FROM P_HTRX WHERE EMPCODE IN (@A, @B); DELETE FROM YTDEMPL WHERE EMP_CODE IN (@A, @B); DELETE FROM BANKTRX WHERE EMP_NO IN (@A, @B);
 DELETE FROM TAXCAL_F WHERE EMPCODE IN (@A, @B); DELETE FROM TAXCAL_F WHERE PERIOD = '202601' AND MODIFIED_BY = @U; DELETE FROM AUDITMAIN WHERE USERID = @U");
            }
        }

        /// <summary>
        /// An employee master save (PayrollSetup/N_EMSDetails) of the seeded MY00001 as MYADMIN works her retirement date
        /// out from the profile's retirement age (MYDEFAULT's 60, db/87: 2051-05-10 as seeded), so the next run still gives
        /// her SOCSO (both shares) and EIS; the Payroll Report (Detail) of the run, on the page's own choices (every
        /// department and cost centre of its lists), lists both seeded employees, whose codes are NONE as the add writes.
        /// </summary>
        [Fact]
        public void EmployeeMasterSaveKeepsSocsoAndEisAndThePayrollReportListsTheRun()
        {
            var run = new Dictionary<string, object> { { "@A", "MY00001" }, { "@B", "MY00002" }, { "@U", "MYADMIN" } };
            DataTable before = Read("SELECT * FROM EMPLOYEE WHERE EMP_NO = @A", run);
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "MYADMIN"));
                    const string ems = "PayrollSetup/N_EMSDetails.aspx";
                    string page = SetupSiteTests.Click(site, ems, site.Get(ems), null, new Dictionary<string, string> { { "ddlEmployeeID", "MY00001" }, { "__EVENTTARGET", "ctl00$ddlEmployeeID" } });
                    Assert.Contains("Record updated successfully.", SetupSiteTests.Click(site, ems, page, "btnSave"));
                    Assert.Equal(new DateTime(2051, 5, 10), Convert.ToDateTime(Read("SELECT RETIRE_AGE_DATE FROM EMPLOYEE WHERE EMP_NO = @A", run).Rows[0][0]));

                    page = site.Get("Payroll/process.aspx");
                    Assert.Contains("Employee Code[MY00001] - Processed", site.PostBack("Payroll/process.aspx", page, new Dictionary<string, string> { { "__EVENTTARGET", "pbProcessStatus" }, { "__EVENTARGUMENT", "" } }));
                    DataTable pay = Read("SELECT PAYCODE, AMT_EE, AMT_ER FROM P_HTRX WHERE EMPCODE = @A AND PERIOD = '202601' AND CYCLE = 'E' AND PAYCODE IN ('SOCSO_EMP', 'EIS_EMP') ORDER BY PAYCODE", run);
                    Assert.Equal(new[] { "EIS_EMP -7.9 7.9", "SOCSO_EMP -19.75 69.15" }, pay.Rows.Cast<DataRow>().Select(r => r[0].ToString().Trim() + " " + Convert.ToDouble(r[1]) + " " + Convert.ToDouble(r[2])));

                    const string report = "ReportFlex/PayRollIndex.aspx";
                    page = site.Get(report);
                    Dictionary<string, string> form = SetupSiteTests.Form(page);
                    form["ckbCycle1$0"] = "E";
                    form["ddlReportType"] = "D";
                    form["btnExcelExport"] = "btnExcelExport";
                    string book = WebSite.WorkbookText(site.PostBackForFile(report, page, form));
                    Assert.Contains("PAYROLL REPORT (DETAIL)", book);
                    Assert.Contains("MY00001\tBasic Salary\t4000", book);
                    Assert.Contains("MY00002\tBasic Salary\t5500", book);
                }
            }
            finally
            {
                // what the run writes and the save's audit rows; the employee's row as it was
                TestDatabase.Run(run, @"DELETE FROM P_HTRX WHERE EMPCODE IN (@A, @B); DELETE FROM YTDEMPL WHERE EMP_CODE IN (@A, @B); DELETE FROM BANKTRX WHERE EMP_NO IN (@A, @B);
 DELETE FROM TAXCAL_F WHERE EMPCODE IN (@A, @B); DELETE FROM AUDITMAIN WHERE USERID = @U");
                DataRow row = before.Rows[0];
                var columns = before.Columns.Cast<DataColumn>().Where(c => c.ColumnName.ToUpper() != "ID").ToList();
                TestDatabase.Run(columns.ToDictionary(c => "@" + c.ColumnName, c => row[c]),
                    "UPDATE EMPLOYEE SET " + string.Join(", ", columns.Select(c => "[" + c.ColumnName + "] = @" + c.ColumnName)) + " WHERE EMP_NO = @EMP_NO");
            }
        }

        /// <summary>
        /// The seeded MY00002 resigns on 16 January 2026 on the employee master's exit record tab as MYADMIN (the tab reads
        /// him through his career row's company); the next MYDEMO run pays him his RM5,500 basic for the 12 working days
        /// of his calendar to that date over 22 (MYDEFAULT's formula 04, pay type SN), RM3,000, and MY00001 his RM4,000 in full.
        /// </summary>
        [Fact]
        public void SeededEmployeeLeavingInsideThePeriodIsPaidToHisLastDay()
        {
            SecondLeavesOn16January("MYADMIN", "MY00001", "MY00002", 4000, 3000);
        }

        /// <summary>
        /// As the user, the seeded employee <paramref name="leaver"/> resigns on 16/01/2026 on the exit record tab; the next run
        /// of the user's seeded payroll pays the two employees the basics given. His rows are put back afterwards.
        /// </summary>
        internal static void SecondLeavesOn16January(string user, string stays, string leaver, double staysBasic, double leaverBasic)
        {
            var p = new Dictionary<string, object> { { "@A", stays }, { "@B", leaver }, { "@U", user } };
            DataTable employee = Read("SELECT * FROM EMPLOYEE WHERE EMP_NO = @B", p), service = Read("SELECT * FROM EMPSERV WHERE EMP_NO = @B", p);
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", user));
                    const string exit = "PayrollSetup/N_EMSExitRecord.aspx";
                    string page = SetupSiteTests.Click(site, exit, site.Get(exit), null, new Dictionary<string, string> { { "ddlEmployeeID", leaver }, { "__EVENTTARGET", "ctl00$ddlEmployeeID" } });
                    Assert.DoesNotContain("Company Code missing", page);
                    page = SetupSiteTests.Click(site, exit, page, "btnGeneralNew");
                    Assert.Contains("Record saved successfully.", SetupSiteTests.Click(site, exit, page, "btnGeneralSave", new Dictionary<string, string>
                    {
                        { "dtpTenderDate", "16/01/2026" }, { "txtNoticePeriod", "0" }, { "txtResignationDate", "16/01/2026" }, { "dtpLastPaymentDate", "16/01/2026" },
                    }));
                }
                using (new SeededPayRun(user, stays, leaver))
                {
                    DataTable basic = Read("SELECT AMT_EE FROM P_HTRX WHERE EMPCODE IN (@A, @B) AND PERIOD = '202601' AND CYCLE = 'E' AND PAYCODE = 'BASIC' ORDER BY EMPCODE", p);
                    Assert.Equal(new[] { staysBasic, leaverBasic }, basic.Rows.Cast<DataRow>().Select(r => Convert.ToDouble(r["AMT_EE"])));
                }
            }
            finally
            {
                // what the save wrote (the termination, the resignation's career and employment rows, the audit rows); his rows as
                // they were
                TestDatabase.Run(p, "DELETE FROM TERMINATION WHERE EMP_NO = @B", "DELETE FROM EMP_PROS WHERE EMP_NO = @B AND CODE = 'RESIGNED'",
                    "DELETE FROM EMPLOYMT WHERE EMP_NO = @B AND EFFECTIVE_DATE = '2026-01-16'", "DELETE FROM AUDITMAIN WHERE USERID = @U");
                StatutorySiteTests.Restore("EMPLOYEE", employee.Rows[0], leaver);
                StatutorySiteTests.Restore("EMPSERV", service.Rows[0], leaver);
            }
        }

        private void PayRun(bool transfer, bool cheque = false)
        {
            const string period = "202603";
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP, DAY_WORK_PERWEEK, HRS_WORK_PERYEAR)
 VALUES (@E, 'MY PAY RUN TEST', '1991-05-10', '2020-01-06', @E, 'MONTHLY', 'NONE', 'MY01', '', 5, 2288);
 INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY) VALUES (@E, 'NEW', '2020-01-06', '2020-01-06', 0, 4000);
 INSERT INTO EMP_PAYITEM_MY (EMP_NO, EPF_CLASS, SOCSO_CLASS, EIS_CLASS, IS_MID_DEDUCT_EPF, IS_HRD) VALUES (@E, @C, 0, 0, 'F', 'F');
 INSERT INTO EPF ([YEAR], EPF_DESC, AGE_CODE, EPF_AGE_TYPE, SALARY_FROM1, SALARY_TO1, AGE_FROM, AGE_TO, EMP_EE1, EMP_ER1, EMP_EE2, EMP_ER2, EPF_CLASS)
 VALUES ('2026', 'BELOW 60', 'P', '1', 0, 5000, 0, 59, 11, 12, 11, 13, @C);
 INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE, WORK_DAY1, WORK_DAY2, TOTAL) VALUES (@E, '2026', @P, '2026-03-01', '2026-03-15', '2026-03-31', 11, 11, 22)", period);
            if (cheque)
                Run("INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_, AMOUNT, IS_DEFAULT) VALUES (@E, 'CHEQ', '', '', 0, 0, 'T')", period);
            else
                Run("INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_, AMOUNT, IS_DEFAULT) VALUES (@E, '7171', '001', '0011234567', 100, 0, 'T')", period);
            try
            {
                string errors;
                if (transfer)
                    Run(@"INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC]) VALUES (@C, '2026', 'TRANSFER TEST');
 INSERT INTO TABLE_REF (TABLE_NAME, FIELD, EMP_NO, VALUE_EE, VALUE_ER, FREQUENCY, RATE, ID) VALUES ('ALLOWNCE', @C, @E, 150, 0, 0, 0, '1')", period);
                Assert.True(ProcessInOwnDomain(period, key, out errors, transfer), errors);
                if (transfer)
                {
                    Assert.Equal(150, Convert.ToDouble(Run("SELECT AMT_EE FROM P_HTRX WHERE EMPCODE = @E AND PERIOD = @P AND PAYCODE = @C AND TRANSTYPE = 'ALLOW'", period, true).Rows.Cast<DataRow>().Single()[0]));
                    Assert.Empty(Run("SELECT ID FROM TABLE_REF WHERE EMP_NO = @E", period, true).Rows);
                }

                DataTable wages = Run("SELECT PAYCODE, AMT_EE, AMT_ER FROM P_HTRX WHERE EMPCODE = @E AND PERIOD = @P AND CYCLE = 'E' AND TRANSTYPE = 'WAGES'", period, true);
                Func<string, string, double> amount = (code, column) => Convert.ToDouble(wages.Select("PAYCODE = '" + code + "'").Single()[column]);
                Assert.Equal(4000, amount("BASIC", "AMT_EE"));
                Assert.Equal(-440, amount("EPF_EMP", "AMT_EE"));
                Assert.Equal(520, amount("EPF_EMP", "AMT_ER"));
                if (cheque)
                {
                    DataTable cash = Run("SELECT TRAN_AMT FROM BANKTRX WHERE EMP_NO = @E AND PERIOD = @P AND CYCLE = 'E' AND BANK_ID = 'CASH'", period, true);
                    Assert.Equal(amount("NETT_WAGE", "AMT_EE"), Convert.ToDouble(cash.Rows.Cast<DataRow>().Single()[0]));
                }
            }
            finally
            {
                Run(@"DELETE FROM TABLE_REF WHERE EMP_NO = @E; DELETE FROM ALLOWNCE WHERE ALLOW_CODE = @C; DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM YTDEMPL WHERE EMP_CODE = @E; DELETE FROM BANKTRX WHERE EMP_NO = @E;
 DELETE FROM EMP_BNK WHERE EMP_NO = @E; DELETE FROM EMP_PROS WHERE EMP_NO = @E; DELETE FROM EMP_PAYITEM_MY WHERE EMP_NO = @E; DELETE FROM EPF WHERE EPF_CLASS = @C;
 DELETE FROM PGRP_TRX WHERE PAY_GROUP = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E", period);
            }
        }
    }
}
