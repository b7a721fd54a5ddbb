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

        // The process page's calls (process.6): the engine on its own connection with the page's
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
 INSERT INTO EMP_BNK (TRANSACTIONID, EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_, AMOUNT, IS_DEFAULT) VALUES ('1', @E, '7171', '001', '0011234567', 100, 0, 'T');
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
        /// The BPJS Contribution Detail (ReportFlex/Indonesia/Rincian_Iuran_Tenaga_Kerja) of the seeded run as IDADMIN, for
        /// company IDDEMO chosen in its selection dialog and the department NONE of its list (the seeded employees' code, as
        /// the employee add writes it): both seeded employees are listed with their wages.
        /// </summary>
        [Fact]
        public void BpjsContributionDetailListsBothSeededEmployees()
        {
            var run = new Dictionary<string, object> { { "@A", "ID00001" }, { "@B", "ID00002" }, { "@U", "IDADMIN" } };
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "IDADMIN"));
                    string page = site.Get("Payroll/process.aspx");
                    Assert.Contains("Processed [2] employee(s) successful!", site.PostBack("Payroll/process.aspx", page, new Dictionary<string, string> { { "__EVENTTARGET", "pbProcessStatus" }, { "__EVENTARGUMENT", "" } }));
                    const string selection = "UserControls/ucDefaultSelection.aspx";
                    Assert.Contains("Selection successful.", site.PostBack(selection, site.Get(selection), new Dictionary<string, string> { { "ddlCompanySelect", "IDDEMO" }, { "btnOK", "btnOK" } }));
                    const string path = "ReportFlex/Indonesia/Rincian_Iuran_Tenaga_Kerja.aspx";
                    page = site.Get(path);
                    Assert.Contains("value=\"NONE\"", page);
                    string sheet = WebSite.WorkbookText(site.PostBackForFile(path, page, new Dictionary<string, string> { { "ddlDeparment", "NONE" }, { "btnGenerateExcel", "btnGenerateExcel" } }));
                    Assert.Contains("\tID00001\tBUDI SANTOSO\t10/05/1991\t8000000\t", sheet);
                    Assert.Contains("\tID00002\tSITI RAHAYU\t17/08/1990\t10000000\t", sheet);
                }
            }
            finally
            {
                TestDatabase.Run(run, @"DELETE FROM P_HTRX WHERE EMPCODE IN (@A, @B); DELETE FROM YTDEMPL WHERE EMP_CODE IN (@A, @B); DELETE FROM BANKTRX WHERE EMP_NO IN (@A, @B);
 DELETE FROM INCO_CALC WHERE EMP_NO IN (@A, @B); DELETE FROM AUDITMAIN WHERE USERID = @U");
            }
        }
    }
}
