using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.PayrollCore.Core;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.BusinessLogic;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The payroll engine (024) against the SQL Server stand-in (stubs/SqlServer/run.sh must have
    /// started it, with db/*.sql loaded). Each test works inside a transaction that is rolled back.
    /// </summary>
    public class PayrollEngineTests : IDisposable
    {
        private readonly DbConnect db = new DbConnect();
        private readonly string key = "T" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpper();

        public PayrollEngineTests()
        {
            var token = new DbToken { Server = "127.0.0.1,1433", Database = "DEMO", User = "epayroll", Id = "ePayroll#2026", DbSource = 1 };
            Assert.True(db.OpenConnection(token), db.ErrMsg);
            db.ParamSyntax = "@";
            Assert.True(db.TransBegin(), db.ErrMsg);
        }

        public void Dispose()
        {
            db.TransRollback();
            db.CloseConnection();
        }

        private void Execute(string sql, Dictionary<string, object> param)
        {
            Assert.True(db.ExecuteNonQuery(sql, db.dbTrans, param), db.ErrMsg);
        }

        /// <summary>
        /// The employee's work calendar (EMP_CLD) is rebuilt from the pay group's weekly pattern,
        /// as the employment pages call it: a day already there is replaced, one row per date.
        /// </summary>
        [Fact]
        public void EmployeeCalendarFollowsThePayGroupWeek()
        {
            Execute("INSERT INTO PAYGROUPMASTER (PayGroup, [Year], StartDate, EndDate, TotalDay, AdvancedSetting) VALUES (@G, 2026, '2026-01-01', '2026-12-31', 7, 'F')",
                new Dictionary<string, object> { { "@G", key } });
            Execute("INSERT INTO PAYGROUPDETAILS (PayGroup, [Year], WeekNumber, Day1, Day2, Day3, Day4, Day5, Day6, Day7) VALUES (@G, 2026, 1, 'F', 'F', 'F', 'F', 'F', 'H', 'O')",
                new Dictionary<string, object> { { "@G", key } });
            Execute("INSERT INTO EMP_CLD (EMP_NO, [DATE], WORKCODE) VALUES (@E, '2026-03-04', 'O')",
                new Dictionary<string, object> { { "@E", key } });

            var employee = new EMPLOYEE(db.dbConn, db.dbTrans);
            // 2 March 2026 is a Monday: the pattern's Day1.
            Assert.True(employee.CalculateCalendar(2026, key, key, new DateTime(2026, 3, 2), new DateTime(2026, 3, 8)));

            DataTable days = new DataTable();
            Assert.True(db.FillTable("SELECT [DATE], WORKCODE FROM EMP_CLD WHERE EMP_NO = @E ORDER BY [DATE]", db.dbTrans, days,
                new Dictionary<string, object> { { "@E", key } }), db.ErrMsg);
            Assert.Equal(7, days.Rows.Count);
            Assert.Equal("F", days.Rows[2]["WORKCODE"].ToString().Trim());
            Assert.Equal("H", days.Rows[5]["WORKCODE"].ToString().Trim());
            Assert.Equal("O", days.Rows[6]["WORKCODE"].ToString().Trim());
        }

        /// <summary>
        /// The turbo run works on P_HTRX_TRAX: the employee's rows of the period and last period's
        /// carried rows (absent, no-pay, overtime, rest day) are staged there, and after the
        /// calculation they replace the employee's rows of those periods in P_HTRX.
        /// </summary>
        [Fact]
        public void TurboRunStagesThePeriodAndCarriedRowsAndWritesThemBack()
        {
            const string insert = "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE) VALUES (@P, 'E', @E, @C, @T, @A)";
            Execute(insert, new Dictionary<string, object> { { "@P", "202603" }, { "@E", key }, { "@C", "BASIC" }, { "@T", "WAGES" }, { "@A", 4000 } });
            Execute(insert, new Dictionary<string, object> { { "@P", "202602" }, { "@E", key }, { "@C", "BASIC" }, { "@T", "WAGES" }, { "@A", 3900 } });
            Execute(insert, new Dictionary<string, object> { { "@P", "202602" }, { "@E", key }, { "@C", "OT15" }, { "@T", "OVERTIME" }, { "@A", 100 } });
            var dal = new Lorrerex.eSolution.ePayroll.DAL.PayrollRunDAL();
            DbConnect conn = db;

            dal.SetDataToP_HtrxTrax(ref conn, "202603", "202602", key, false);
            DataTable staged = new DataTable();
            Assert.True(db.FillTable("SELECT PERIOD, PAYCODE FROM P_HTRX_TRAX WHERE EMPCODE = @E ORDER BY PERIOD", db.dbTrans, staged, Keys("")), db.ErrMsg);
            Assert.Equal(new[] { "202602/OT15", "202603/BASIC" }, staged.Select().Select(r => r[0] + "/" + r[1]).ToArray());

            Execute("UPDATE P_HTRX_TRAX SET AMT_EE = 4100 WHERE EMPCODE = @E AND PAYCODE = 'BASIC'", Keys(""));
            Execute("UPDATE P_HTRX_TRAX SET AMT_EE = 150 WHERE EMPCODE = @E AND PAYCODE = 'OT15'", Keys(""));
            dal.SetDataToP_Htrx(ref conn, "202603", "202602", key, false);
            DataTable written = new DataTable();
            Assert.True(db.FillTable("SELECT PERIOD, PAYCODE, AMT_EE FROM P_HTRX WHERE EMPCODE = @E ORDER BY PERIOD, PAYCODE", db.dbTrans, written, Keys("")), db.ErrMsg);
            Assert.Equal(new[] { "202602/BASIC/3900", "202602/OT15/150", "202603/BASIC/4100" }, written.Select().Select(r => r[0] + "/" + r[1] + "/" + r[2]).ToArray());
            Assert.True(db.FillTable("SELECT PAYCODE FROM P_HTRX_TRAX WHERE EMPCODE = @E", db.dbTrans, staged, Keys("")), db.ErrMsg);
            Assert.Equal(0, staged.Rows.Count);
        }

        private Dictionary<string, object> Keys(string period)
        {
            return new Dictionary<string, object> { { "@E", key }, { "@P", period } };
        }

        // The engine works on its own connection, so what it reads is committed first and
        // removed again afterwards.
        private void RunCommitted(string sql, string period)
        {
            var other = new DbConnect();
            Assert.True(other.OpenConnection(new DbToken { Server = "127.0.0.1,1433", Database = "DEMO", User = "epayroll", Id = "ePayroll#2026", DbSource = 1 }), other.ErrMsg);
            other.ParamSyntax = "@";
            try { Assert.True(other.ExecuteNonQuery(sql, false, Keys(period)), other.ErrMsg); }
            finally { other.CloseConnection(); }
        }

        // The engine reads its settings (DateFormat, ...) from the process's appSettings, which Mono's
        // ConfigurationManager no longer gives once another test has made an HttpContext: the run has
        // a domain of its own.
        private static bool ProcessInOwnDomain(string period, string empNo, out string errors)
        {
            AppDomain domain = AppDomain.CreateDomain("payrun", null, AppDomain.CurrentDomain.SetupInformation);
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

        private static void RunEngine()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            var run = new PAYROLL_MAIN((string)domain.GetData("period"), "E", "DEMO", "epayroll", "ePayroll#2026", "127.0.0.1,1433");
            run.ISENCRYPT = "F";
            run.COUNTRY = "SINGAPORE";
            run.CTYPE = "";
            run.RECALC = false;
            run.TRIAL_RUN = false;
            run.BATCH_GROUP = "";
            run.PROCESSTYPE = "0";
            run.RELOADBASIC = true;
            var db = new DbConnect();
            db.OpenConnection(new DbToken { Server = "127.0.0.1,1433", Database = "DEMO", User = "epayroll", Id = "ePayroll#2026", DbSource = 1 });
            db.ParamSyntax = "@";
            DataTable employees = new DataTable();
            db.FillTable("SELECT EMPLOYEE.EMP_NO, 0 AS GENERATEDB4, EMPLOYEE.EMP_NAME FROM EMPLOYEE WHERE EMP_NO = @E", false, ref employees,
                new Dictionary<string, object> { { "@E", domain.GetData("empNo") } });
            db.CloseConnection();
            bool processed = employees.Rows.Count == 1 && run.Process(employees.Rows[0]);
            run.CONNECTIONS.Close();
            domain.SetData("processed", processed);
            domain.SetData("errors", db.ErrMsg + " " + string.Join(" | ", run.ErrMsg));
        }

        /// <summary>
        /// A Singapore end-of-month run for one employee, as the process page runs it: the engine
        /// on its own connection with the page's run settings, the employee's row from the page's
        /// list, Process per row. It writes the month's basic pay, and the CPF shares of the
        /// employee's age band in the 2026 CPF table (db/19_payrun.sql) on it.
        /// </summary>
        [Fact]
        public void SingaporePayRunWritesBasicPayAndCpf()
        {
            const string period = "202603";
            const double salary = 4000;
            RunCommitted(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP, DAY_WORK_PERWEEK, HRS_WORK_PERYEAR)
 VALUES (@E, 'PAY RUN TEST', '1991-05-10', '2020-01-06', @E, 'MONTHLY', 'CLASS1', 'SG01', '', 5, 2288);
 INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY) VALUES (@E, 'NEW', '2020-01-06', '2020-01-06', 0, 4000);
 INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_, AMOUNT, IS_DEFAULT) VALUES (@E, '7171', '001', '0011234567', 100, 0, 'T');
 INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_AC_NO, PERCENT_, AMOUNT, IS_DEFAULT) VALUES (@E, 'CASH', 'CASH', 0, 0, 'F');
 INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_AC_NO, PERCENT_, AMOUNT, IS_DEFAULT) VALUES (@E, 'CHEQ', 'CHEQ', 0, 0, 'F');
 INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE, WORK_DAY1, WORK_DAY2, TOTAL) VALUES (@E, '2026', @P, '2026-03-01', '2026-03-15', '2026-03-31', 11, 11, 22)", period);
            try
            {
                string errors;
                Assert.True(ProcessInOwnDomain(period, key, out errors), errors);

                // Aged 34 in March 2026: the first band of the citizens' table; above $750 a month
                // the employee and employer shares apply in full, the total rounded to the dollar.
                DataTable band = new DataTable();
                Assert.True(db.FillTable("SELECT S5_AW_EE, S5_OW_ER FROM CPFNEW2 WHERE [YEAR] = '2026' AND CPF_CAT = 'S' AND AGE_FROM <= 34 AND AGE_TO >= 34", db.dbTrans, band, Keys(period)), db.ErrMsg);
                double employee = Math.Floor(salary * Convert.ToDouble(band.Rows[0]["S5_AW_EE"]) / 100);
                double employer = Math.Round(salary * (Convert.ToDouble(band.Rows[0]["S5_AW_EE"]) + Convert.ToDouble(band.Rows[0]["S5_OW_ER"])) / 100) - employee;

                DataTable wages = new DataTable();
                Assert.True(db.FillTable("SELECT PAYCODE, AMT_EE, AMT_ER FROM P_HTRX WHERE EMPCODE = @E AND PERIOD = @P AND CYCLE = 'E' AND TRANSTYPE = 'WAGES'", db.dbTrans, wages, Keys(period)), db.ErrMsg);
                Func<string, string, double> amount = (code, column) => Convert.ToDouble(wages.Select("PAYCODE = '" + code + "'").Single()[column]);
                Assert.Equal(salary, amount("BASIC", "AMT_EE"));
                Assert.Equal(salary, amount("CPF_WAGE", "AMT_EE"));
                Assert.Equal(-employee, amount("CPFEMP", "AMT_EE"));
                Assert.Equal(employer, amount("CPFEMP", "AMT_ER"));
                Assert.Equal(employee + employer, amount("TOTAL_CPF", "AMT_EE"));
                Assert.Equal(salary - employee, amount("NETT_WAGE", "AMT_EE"));
            }
            finally
            {
                RunCommitted(@"DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM YTDEMPL WHERE EMP_CODE = @E; DELETE FROM BANKTRX WHERE EMP_NO = @E;
 DELETE FROM CPFMAX WHERE EMPCODE = @E; DELETE FROM CPFTRX WHERE EMPCODE = @E; DELETE FROM EMP_BNK WHERE EMP_NO = @E; DELETE FROM EMP_PROS WHERE EMP_NO = @E;
 DELETE FROM PGRP_TRX WHERE PAY_GROUP = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E", period);
            }
        }

        /// <summary>
        /// The employee of the run above (SGD 4,000 a month, March 2026) with the rows a case adds (@E the employee,
        /// @P the period, @C a three-letter code); the run, as the process page makes it, must succeed; then the case's
        /// checks, and every row removed again.
        /// </summary>
        private void RunSingaporeEmployee(string rows, Action<Dictionary<string, object>> check)
        {
            var p = new Dictionary<string, object> { { "@E", key }, { "@P", "202603" }, { "@C", key.Substring(1, 3) } };
            TestDatabase.Run(p, @"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP, DAY_WORK_PERWEEK, HRS_WORK_PERYEAR)
 VALUES (@E, 'PAY RUN TEST', '1991-05-10', '2020-01-06', @E, 'MONTHLY', 'CLASS1', 'SG01', '', 5, 2288);
 INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY) VALUES (@E, 'NEW', '2020-01-06', '2020-01-06', 0, 4000);
 INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE, WORK_DAY1, WORK_DAY2, TOTAL) VALUES (@E, '2026', @P, '2026-03-01', '2026-03-15', '2026-03-31', 11, 11, 22)");
            try
            {
                TestDatabase.Run(p, rows);
                string errors;
                Assert.True(ProcessInOwnDomain("202603", key, out errors), errors);
                check(p);
            }
            finally
            {
                TestDatabase.Run(p, @"DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM YTDEMPL WHERE EMP_CODE = @E; DELETE FROM BANKTRX WHERE EMP_NO = @E;
 DELETE FROM CPFMAX WHERE EMPCODE = @E; DELETE FROM CPFTRX WHERE EMPCODE = @E; DELETE FROM ALLOWNCE WHERE ALLOW_CODE = @C;
 DELETE FROM EMP_BNK WHERE EMP_NO = @E; DELETE FROM EMP_PROS WHERE EMP_NO = @E; DELETE FROM PGRP_TRX WHERE PAY_GROUP = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }

        /// <summary>
        /// An allowance with a three-letter code (SGD 300 entered for the month) is paid: the run keeps its line and
        /// counts it in the gross wage. Such a code stopped the employee's CPF calculation.
        /// </summary>
        [Fact]
        public void SingaporeThreeLetterAllowanceCodeIsPaid()
        {
            RunSingaporeEmployee(@"INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC]) VALUES (@C, '2026', 'SG SHORT CODE');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE) VALUES (@P, 'E', @E, @C, 'ALLOW', 300);
 INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_, AMOUNT, IS_DEFAULT) VALUES (@E, '7171', '001', '0011234567', 100, 0, 'T')", p =>
            {
                DataTable pay = TestDatabase.Read("SELECT PAYCODE, AMT_EE FROM P_HTRX WHERE EMPCODE = @E AND PERIOD = @P AND CYCLE = 'E'", p);
                Func<string, double> line = code => Convert.ToDouble(pay.Select("PAYCODE = '" + code + "'").Single()["AMT_EE"]);
                Assert.Equal(300, line((string)p["@C"]));
                Assert.Equal(4300, line("GROSS_WAGE"));
            });
        }

        /// <summary>
        /// An employee paid by cheque, whose only account (CHEQ) has no amount or percentage: the run puts the whole
        /// net wage on a bank row of the default account. It was left on no row at all, the CASH and CHEQ rows holding 0.
        /// </summary>
        [Fact]
        public void SingaporeNetWageOfAChequeOnlyEmployeeIsOnABankRow()
        {
            RunSingaporeEmployee(@"INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_AC_NO, PERCENT_, IS_DEFAULT) VALUES (@E, 'CHEQ', 'CHEQ', 0, 'T')", p =>
            {
                double net = Convert.ToDouble(TestDatabase.Read("SELECT AMT_EE FROM P_HTRX WHERE EMPCODE = @E AND PERIOD = @P AND CYCLE = 'E' AND PAYCODE = 'NETT_WAGE'", p).Rows[0][0]);
                DataTable banks = TestDatabase.Read("SELECT BANK_ID, TRAN_AMT FROM BANKTRX WHERE EMP_NO = @E AND PERIOD = @P AND CYCLE = 'E'", p);
                Assert.True(net > 0);
                Assert.Equal(net, banks.Select().Sum(r => Convert.ToDouble(r["TRAN_AMT"])), 2);
            });
        }

        /// <summary>
        /// The run reads records one after another on one object: each employee's misc row in the transfer
        /// (PAYROLL_MAIN.Transfer), its settings, each bank's name for the bank rows. Each lookup reads the row it loaded,
        /// and one that finds nothing says so; they read the first row ever loaded.
        /// </summary>
        [Fact]
        public void LookupsOnOneObjectReadTheRowEachLoads()
        {
            var k = new Dictionary<string, object> { { "@K", key } };
            Execute("INSERT INTO EMPMISC (EMP_NO, NUMERIC1) VALUES (@K + 'A', 100); INSERT INTO EMPMISC (EMP_NO, NUMERIC1) VALUES (@K + 'B', 250)", k);
            Execute("INSERT INTO E_SETUP0 (CATEGORY, [PARAM], [VALUE], SUB_CATEGORY) VALUES (@K, 'customid6', 'X6', 'S'), (@K, 'overwrite', '1', 'S')", k);
            Execute("INSERT INTO BANKMASTER (BANK_ID, BANK_BRANCH, BankName) VALUES (@K, 'A', 'FIRST BANK'), (@K, 'B', 'SECOND BANK')", k);

            var misc = new Lorrerex.PayrollCore.DataAccess._EMPMISC(db.dbConn, db.dbTrans);
            Assert.True(misc.LoadByKey(key + "A"));
            Assert.True(misc.LoadByKey(key + "B"));
            Assert.Equal(250, misc.NUMERIC1);
            Assert.False(misc.LoadByKey(key + "Z"));

            var setup = new Lorrerex.PayrollCore.DataAccess._E_SETUP0(db.dbConn, db.dbTrans);
            Assert.True(setup.LoadByKey(key, "customid6"));
            Assert.True(setup.LoadByKey(key, "overwrite"));
            Assert.Equal("1", setup.VALUE);

            var bank = new Lorrerex.PayrollCore.DataAccess._BANKMASTER(db.dbConn, db.dbTrans);
            Assert.True(bank.LoadByKey(key, "A"));
            Assert.True(bank.LoadByKey(key, "B"));
            Assert.Equal("SECOND BANK", bank.BankName);

            Execute("INSERT INTO PPARA_SF (PROFILECODE, SHIFT_STATUS, SHIFT_DESC, IS_GRP) VALUES (@K, 1, 'SA', 'T'), (@K, 2, 'SB', 'F')", k);
            var shift = new Lorrerex.PayrollCore.DataAccess._PPARA_SF(db.dbConn, db.dbTrans);
            Assert.True(shift.LoadByKey(key, 1));
            Assert.True(shift.LoadByKey(key, 2));
            Assert.Equal("F", shift.IS_GRP);

            Execute("INSERT INTO EMP_PAYITEM_MY (EMP_NO, EPF_CLASS) VALUES (@K + 'A', 'A1'), (@K + 'B', 'B2')", k);
            var payItem = new Lorrerex.PayrollCore.DataAccess._MY_EMP_PAYITEM(db.dbConn, db.dbTrans);
            Assert.True(payItem.LoadByKey(key + "A"));
            Assert.True(payItem.LoadByKey(key + "B"));
            Assert.Equal("B2", payItem.EPF_CLASS);
        }

        /// <summary>
        /// Deleting one loaded message log entry removes that entry alone; the delete emptied the whole log.
        /// </summary>
        [Fact]
        public void MessageLogDeleteRemovesOnlyTheLoadedEntry()
        {
            var stamp = new DateTime(2099, 1, 1, 10, 0, 1);
            Execute("INSERT INTO MESSAGELOG (MSG, TRANSTAMP, PERIOD) VALUES ('one', @S, @K), ('two', @T, @K)",
                new Dictionary<string, object> { { "@S", stamp }, { "@T", stamp.AddSeconds(1) }, { "@K", key } });
            var log = new Lorrerex.PayrollCore.DataAccess._MESSAGELOG(db.dbConn, db.dbTrans);
            Assert.True(log.LoadByKey(stamp));
            log.DeleteCurrentRow();
            log.Save();

            DataTable rows = new DataTable();
            Assert.True(db.FillTable("SELECT MSG FROM MESSAGELOG WHERE PERIOD = @K", db.dbTrans, rows, new Dictionary<string, object> { { "@K", key } }), db.ErrMsg);
            Assert.Equal(new[] { "two" }, rows.Rows.Cast<DataRow>().Select(r => r[0].ToString()));
        }

        /// <summary>
        /// The Malaysian pay run saves the period's year-to-date row again when it runs a second time (YTDEmployeeUpdate
        /// loads it after InitializeParam): the change is stored and the other amounts stay.
        /// </summary>
        [Fact]
        public void MalaysianYearToDateRowLoadedAgainIsSaved()
        {
            Execute("INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, CPFOWWAGE, OTWAGE) VALUES (@K, '202603', 'E', 10, 7)",
                new Dictionary<string, object> { { "@K", key } });
            var ytd = new Lorrerex.PayrollCore.DataAccess._MY_YTDEMPL(db.dbConn, db.dbTrans);
            ytd.InitializeParam();
            Assert.True(ytd.LoadByKey(key, "202603", "E"));
            ytd.CPFOWWAGE = 100;
            ytd.Save();

            DataTable rows = new DataTable();
            Assert.True(db.FillTable("SELECT CPFOWWAGE, OTWAGE FROM YTDEMPL WHERE EMP_CODE = @K", db.dbTrans, rows, new Dictionary<string, object> { { "@K", key } }), db.ErrMsg);
            Assert.Equal("100/7", Convert.ToDouble(rows.Rows[0][0]) + "/" + Convert.ToDouble(rows.Rows[0][1]));
        }

        /// <summary>
        /// One employee's contribution fund rows of a year, per category and company: saving a change to one of them and
        /// deleting another touch only those rows. The save wrote every row of the employee and year, the delete removed them all.
        /// </summary>
        [Fact]
        public void SavingOneContributionFundRowKeepsTheEmployeesOtherRows()
        {
            var k = new Dictionary<string, object> { { "@K", key } };
            Execute(@"INSERT INTO CONTR_FUND ([YEAR], EMP_NO, CATEGORY, CODE1_AMT, CODE2_AMT, TOTAL_AMT, ADJUST, COMPANY) VALUES
 ('2026', @K, 'MOSQ', 5, 0, 5, 'F', 'DEMO'), ('2026', @K, 'MOSQ', 7, 0, 7, 'F', 'OTHER'), ('2026', @K, 'CDAC', 9, 0, 9, 'F', 'DEMO')", k);
            var fund = new Lorrerex.PayrollCore.DataAccess._CONTR_FUND(db.dbConn, db.dbTrans);
            Assert.True(fund.LoadByKey(key, "2026", "MOSQ"));
            double other = fund.CODE1_AMT == 5 ? 7 : 5;
            fund.CODE1_AMT = 50;
            fund.Save();
            var delete = new Lorrerex.PayrollCore.DataAccess._CONTR_FUND(db.dbConn, db.dbTrans);
            Assert.True(delete.LoadByKey(key, "2026", "CDAC"));
            delete.DeleteCurrentRow();
            delete.Save();

            DataTable rows = new DataTable();
            Assert.True(db.FillTable("SELECT CATEGORY, CODE1_AMT FROM CONTR_FUND WHERE EMP_NO = @K ORDER BY CODE1_AMT", db.dbTrans, rows, k), db.ErrMsg);
            Assert.Equal(new[] { "MOSQ/" + other, "MOSQ/50" }, rows.Select().Select(r => r[0] + "/" + Convert.ToDouble(r[1])).ToArray());
        }

        /// <summary>
        /// The CPF run's ceiling row of a new employee (CPF.YtdOwAwWage, GetYTDCPF) sets no basic and no name: the row is stored
        /// with the basic as 0. Its save failed, so the year's ceiling was never kept.
        /// </summary>
        [Fact]
        public void NewCpfCeilingRowWithoutBasicIsStored()
        {
            var ceiling = new Lorrerex.PayrollCore.DataAccess._CPFMAX(db.dbConn, db.dbTrans);
            ceiling.AddNew();
            ceiling.EMPCODE = key;
            ceiling.YEAR = "2026";
            ceiling.OWWAGE = 1000;
            ceiling.AWWAGE = 200;
            ceiling.CPFMAX = 300;
            ceiling.Save();

            var stored = new Lorrerex.PayrollCore.DataAccess._CPFMAX(db.dbConn, db.dbTrans);
            Assert.True(stored.LoadByKey(key, "2026"));
            Assert.Equal(300, stored.CPFMAX);
            Assert.Equal(0, stored.BASIC);
        }
    }
}
