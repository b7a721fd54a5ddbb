using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Lorrerex.eSolution.ePayroll.BAL;
using Lorrerex.eSolution.ePayroll.BO;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// BAL jobs of the service layer (005) called in-process, as the web application's direct callers do, against the
    /// SQL Server stand-in (stubs/SqlServer/run.sh). MiscBAL finds the company database of a token in bin/auth.config
    /// beside the running program; the test writes it there for 127.0.0.1,1433 and the company DEMO.
    /// </summary>
    public class BalTests
    {
        static BalTests()
        {
            string line = "127.0.0.1,1433;DEMO;epayroll;ePayroll#2026;1;F;;true";
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bin");
            Directory.CreateDirectory(dir);
            // one entry under the company key (OldAuth) and one under the server (NewAuth=T)
            File.WriteAllText(Path.Combine(dir, "auth.config"), "<appSettings>" + Environment.NewLine
                + Entry(MiscBAL.getMd5Hash("DEMO"), line) + Entry(MiscBAL.getMd5Hash("127.0.0.1,1433"), line) + "</appSettings>" + Environment.NewLine);
        }

        private static string Entry(string key, string line)
        {
            PasswordDeriveBytes passwordBytes = new PasswordDeriveBytes(key, new byte[13]);
            Rijndael alg = Rijndael.Create();
            alg.Key = passwordBytes.GetBytes(32);
            alg.IV = passwordBytes.GetBytes(16);
            byte[] plain = Encoding.Unicode.GetBytes(line);
            byte[] sealedLine = alg.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
            return "  <add key=\"DB_" + key + "\" value=\"" + Convert.ToBase64String(sealedLine) + "\" />" + Environment.NewLine;
        }

        private static AccessToken Token(string user)
        {
            return new AccessToken { SqlServer = "127.0.0.1,1433", CompanyKey = "DEMO", User = new User { UserID = user } };
        }

        [Fact]
        public void CompanyNameIsReadForAUserOfTheCompanyDatabase()
        {
            Assert.Equal("Demo Company Pte Ltd", new CompanyBAL().LoadNamebyCode(new Company { Code = "DEMO" }, Token("ADMIN")));
        }

        [Fact]
        public void UserUnknownToTheCompanyDatabaseIsRefused()
        {
            Exception exp = Assert.ThrowsAny<Exception>(() => new CompanyBAL().LoadNamebyCode(new Company { Code = "DEMO" }, Token("NOBODY")));

            Assert.Contains("Unauthorized User", exp.Message);
        }

        [Fact]
        public void SignInAcceptsTheSeededPasswordAndRefusesAWrongOne()
        {
            // The sign-in's check (ChangePassword with no new password): 0 the password matches, 1 no such user
            // or a wrong password, 2 now locked
            AccessToken right = Token("ADMIN");
            right.User.Password.Add(new Password("Admin#2026"));
            right.User.Password.Add(new Password(string.Empty));
            AccessToken wrong = Token("ADMIN");
            wrong.User.Password.Add(new Password("Admin#2025"));
            wrong.User.Password.Add(new Password(string.Empty));

            // The wrong password counts against ADMIN (PW_ERR_COUNT, ISLOCK), whom every site test signs in: put back as read.
            System.Data.DataRow kept = TestDatabase.Read("SELECT ISLOCK, PW_ERR_COUNT FROM USER_PROFILE WHERE USERID = 'ADMIN'").Rows[0];
            try
            {
                Assert.Equal(0, new UserBAL().ChangePassword(ref right));
                Assert.Equal(1, new UserBAL().ChangePassword(ref wrong));
            }
            finally
            {
                TestDatabase.Run(new System.Collections.Generic.Dictionary<string, object> { { "@L", kept["ISLOCK"] }, { "@C", kept["PW_ERR_COUNT"] } },
                    "UPDATE USER_PROFILE SET ISLOCK = @L, PW_ERR_COUNT = @C WHERE USERID = 'ADMIN'");
            }
        }

        [Fact]
        public void EmployeeStatusIsComputedForAPayPeriodWithoutAMidDate()
        {
            // a monthly pay group's period with no mid date (MID_DATE NULL) and an employee hired before it, not terminated
            TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, HIRED_DATE, COMPANY_CODE, PAY_GROUP) VALUES ('BALST01', 'STATUS TEST', 'S', '2020-01-06', 'DEMO', 'BALSTG')",
                "INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE) VALUES ('BALSTG', '2026', '202601', '2026-01-01', NULL, '2026-01-31')");
            try
            {
                Employee employee = new Employee { No = "BALST01" };
                employee.Progression.EffectivePeriod = "202601";

                Assert.Equal("AC", new EmpServBAL().ComputeEmployeeStatus(employee, Token("ADMIN")));
            }
            finally
            {
                TestDatabase.Run("DELETE FROM PGRP_TRX WHERE PAY_GROUP = 'BALSTG'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'BALST01'");
            }
        }

        /// <summary>
        /// A race code that an employee holds is in use, so the code setup's delete refuses it.
        /// </summary>
        [Fact]
        public void RaceCodeHeldByAnEmployeeIsInUse()
        {
            string id = "RC" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var keys = new System.Collections.Generic.Dictionary<string, object> { { "@E", id } };
            try
            {
                TestDatabase.Run(keys, "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANY_CODE, RACE_CODE) VALUES (@E, @E, '2020-01-06', 'DEMO', @E)");
                Code code = new Code { CODE = id };
                code.Category.Code = "RAC";

                Assert.True(new CodeBAL().CheckIsUsedCode(code, Token("ADMIN")));
            }
            finally
            {
                TestDatabase.Run(keys, "DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }

        [Fact]
        public void PcbIsRoundedUpToTheNextFiveCentsWithinItsRinggit()
        {
            Assert.Equal(12.65m, new EmpPcbEntryBAL().RTFHighest5Cent(12.63m));
        }

        [Fact]
        public void TableConvertsToOneObjectPerRow()
        {
            System.Data.DataTable table = new System.Data.DataTable();
            table.Columns.Add("Code");
            table.Rows.Add("RAC");
            table.Rows.Add("REL");

            Assert.Equal(new[] { "RAC", "REL" }, System.Linq.Enumerable.Select(BaseBAL.ConvertDataTableToListObject<Category>(table), c => c.Code));
        }

        [Fact]
        public void EmployeeTypeCategoryListsPermanentAndTermContract()
        {
            // the labour survey mapping page (Report/WebRptLabourSurvey) passes the category it offers as "EMPLOYEE TYPE" as its code TYPE
            System.Data.DataTable list = new LabourSurveyBAL().LoadMappingbyCategory(new Category { Code = "TYPE" }, Token("ADMIN")).Tables[0];

            Assert.Equal(new[] { "", "Permanent", "Term Contract" }, new[] { list.Rows[0]["textvalue"], list.Rows[1]["textvalue"], list.Rows[2]["textvalue"] });
        }

        [Fact]
        public void TotalPayoutReportReturnsTheEmployeeRowsAndTheAverages()
        {
            // the seeded pay history of 202601 (43_reports.sql): RPS00001, employer CPF 578.2
            System.Data.DataSet ds = new ReportBAL().LoadTotalPayout(new Cycle { sCycle = "E" }, new Period { Value = "'202601'" }, new Department { Code = "'NONE'" },
                new ReportUtility { OrderBy = "EMPCODE" }, new Query(), Token("ADMIN"));

            Assert.Equal(1, ds.Tables["TRXTABLE"].Rows.Count);
            Assert.Equal("RPS00001", ds.Tables["TRXTABLE"].Rows[0]["EMPCODE"].ToString().Trim());
            Assert.Equal(578.0, Convert.ToDouble(ds.Tables["AVGTABLE"].Rows[0]["ERCPF"]));
        }

        [Fact]
        public void MultiCyclePayslipLinesSumEachRunOfADescriptionOnItsOwnLine()
        {
            // The payslip's lines as PAYSLIP_MID gives them (earnings left, deductions right), for two employees with no
            // BASIC history in the period: the first repeats deduction A and earning X after another item, the second
            // has a line that holds a deduction only.
            System.Data.DataTable mid = new System.Data.DataTable();
            foreach (string c in new[] { "EMPCODE", "DESC", "ITEMTYPE", "FACTOR_UNIT", "DESC2", "ITEMTYPE2", "FACTOR_UNIT2", "PAGE" }) mid.Columns.Add(c);
            foreach (string c in new[] { "ID", "SEQ" }) mid.Columns.Add(c, typeof(int));
            foreach (string c in new[] { "B_SALARY", "HOURS", "DAYS", "RATE", "AMT", "HOURS2", "DAYS2", "RATE2", "AMT2" }) mid.Columns.Add(c, typeof(double));
            Action<string, int, string, object, string, object> line = (emp, seq, desc, amt, desc2, amt2) =>
            {
                System.Data.DataRow r = mid.NewRow();
                r["ID"] = mid.Rows.Count + 1; r["EMPCODE"] = emp; r["SEQ"] = seq; r["PAGE"] = "1";
                r["DESC"] = (object)desc ?? DBNull.Value; r["AMT"] = amt ?? DBNull.Value; r["DESC2"] = (object)desc2 ?? DBNull.Value; r["AMT2"] = amt2 ?? DBNull.Value;
                mid.Rows.Add(r);
            };
            line("ZZRPT01", 1, "BASIC WAGE", 1000.0, "A", 10.0);
            line("ZZRPT01", 2, "X", 5.0, "B", 20.0);
            line("ZZRPT01", 2, "Y", 6.0, "A", 30.0);
            line("ZZRPT01", 2, "X", 7.0, "A", 40.0);
            line("ZZRPT01", 2, "X", 8.0, null, null);
            line("ZZRPT02", 1, "BASIC WAGE", 1000.0, "Employee EPF", 110.0);
            line("ZZRPT02", 2, null, null, "Employer EPF", 130.0);
            System.Data.DataTable emp = new System.Data.DataTable();
            emp.Columns.Add("EMPCODE");
            emp.Rows.Add("ZZRPT01");
            emp.Rows.Add("ZZRPT02");

            var db = new Lorrerex.DbUtil.DbConnect();
            Assert.True(db.OpenConnection(TestDatabase.Token), db.ErrMsg);
            System.Data.DataTable lines;
            try
            {
                lines = new ReportBAL().DistinctBasicSalary(new ReportUtility { Country = "MALAYSIA", noOfLine = "8" }, new Period { Value = "202601" }, new Cycle(), new Query(), db, mid, emp);
            }
            finally { db.CloseConnection(); }

            Func<string, string, string, string> amount = (e, col, desc) => string.Join(",", System.Linq.Enumerable.Select(lines.Select("EMPCODE = '" + e + "' AND [" + col + "] = '" + desc + "'", "ID"), r => Convert.ToDouble(r[col == "DESC" ? "AMT" : "AMT2"]).ToString()));
            Assert.Equal("10,70", amount("ZZRPT01", "DESC2", "A"));
            Assert.Equal("5,15", amount("ZZRPT01", "DESC", "X"));
            Assert.Equal("130", amount("ZZRPT02", "DESC2", "Employer EPF"));
        }
        /// <summary>
        /// Moving a supervisor puts every grandchild one level below its parent, whichever child it hangs under: the two
        /// grandchildren under two different children both sit two levels below the moved user.
        /// </summary>
        [Fact]
        public void TransferredSupervisorsGrandchildrenAllSitTwoLevelsBelowIt()
        {
            string s = "TS" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] users = { s, s + "C1", s + "C2", s + "G1", s + "G2" };
            string[] supervisors = { string.Empty, s, s, s + "C1", s + "C2" };
            string list = "'" + string.Join("','", users) + "'";
            string[] cleanup = { "DELETE FROM GROUP_USER_PROFILE WHERE USERID IN (" + list + ")", "DELETE FROM USER_PROFILE WHERE USERID IN (" + list + ")" };
            TestDatabase.Run(cleanup);
            try
            {
                for (int i = 0; i < users.Length; i++)
                    TestDatabase.Run("INSERT INTO USER_PROFILE (USERID, USER_NAME, SUPERVISOR) VALUES ('" + users[i] + "', '" + users[i] + "', '" + supervisors[i] + "')",
                        "INSERT INTO GROUP_USER_PROFILE (USERID, HIERARCHY, PROFILE_ID) VALUES ('" + users[i] + "', '0', 'P" + s + "')");
                UserSetupBO move = new UserSetupBO { USERID = s, Flag = "C" };
                move.Gup.Hierarchy = 1;
                move.Gup.PROFILE_ID = "P" + s;
                move.Up.SUPERVISOR = s + "X";

                new UserBAL().TranferSupervisor(move, Token("ADMIN"));

                System.Data.DataTable dt = TestDatabase.Read("SELECT USERID, HIERARCHY FROM GROUP_USER_PROFILE WHERE USERID IN (" + list + ") ORDER BY USERID");
                string levels = string.Join(",", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.Data.DataRow>(dt.Rows), r => r["USERID"].ToString().Substring(s.Length) + "=" + r["HIERARCHY"].ToString().Trim()));
                Assert.Equal("=1,C1=2,C2=2,G1=3,G2=3", levels);
            }
            finally
            {
                TestDatabase.Run(cleanup);
            }
        }

        /// <summary>
        /// The company dropdown's load leaves no closed connection behind: the SOCSO table still loads on the same instance.
        /// </summary>
        [Fact]
        public void StatutoryLoadsAfterTheCompanyDropdownOnTheSameInstance()
        {
            StatutoryBAL bal = new StatutoryBAL();
            bal.Statutory_Select_for_ddl(new AccessTokenDB { SqlServer = "127.0.0.1,1433", CompanyKey = "DEMO", User = "ADMIN" }, new System.Collections.Generic.Dictionary<string, object>());

            Assert.NotNull(bal.LoadSocso(Token("ADMIN")));
        }
        /// <summary>
        /// The pay engine's rate report gives an employee with no salary progression up to the period a basic of 0, not
        /// the basic of the employee listed before him.
        /// </summary>
        [Fact]
        public void RateReportGivesAnEmployeeWithoutProgressionNoBasicOfTheOneBefore()
        {
            string a = "PR" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper(), b = a + "B";
            string[] cleanup = { "DELETE FROM EMP_PROS WHERE EMP_NO IN ('" + a + "', '" + b + "')", "DELETE FROM EMPLOYEE WHERE EMP_NO IN ('" + a + "', '" + b + "')" };
            TestDatabase.Run(cleanup);
            var db = new Lorrerex.DbUtil.DbConnect();
            Assert.True(db.OpenConnection(TestDatabase.Token), db.ErrMsg);
            try
            {
                TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANY_CODE, PAY_GROUP, PAY_TYPE) VALUES ('" + a + "', 'RATE A', '2020-01-01', 'DEMO', 'STD', 'M')",
                    "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANY_CODE, PAY_GROUP, PAY_TYPE) VALUES ('" + b + "', 'RATE B', '2020-01-01', 'DEMO', 'STD', 'M')",
                    "INSERT INTO EMP_PROS (EMP_NO, CAREERID, PAY_EFFECTIVE_DATE, OLD_SALARY, INCREMENT_AMT, NEW_SALARY) VALUES ('" + a + "', 1, '2020-01-01', 0, 3000, 3000)");
                FilterBy filter = new FilterBy { EmpNo = a + "','" + b, Code = "DEFAULT" };
                filter.Period.Value = "202601";
                filter.Period.Year = "2026";
                filter.Period.sCycle = "E";

                System.Data.DataTable rates = new SingaporePayEngineBAL().ProcessForReport(filter, new AccessTokenDB { SqlServer = "127.0.0.1,1433", CompanyKey = "DEMO", User = "ADMIN", Country = "SINGAPORE" }, db).Tables[0];

                Assert.Equal(3000m, Convert.ToDecimal(rates.Select("EMP_NO = '" + a + "'")[0]["BASIC"]));
                Assert.Equal(0m, Convert.ToDecimal(rates.Select("EMP_NO = '" + b + "'")[0]["BASIC"]));
            }
            finally
            {
                db.CloseConnection();
                TestDatabase.Run(cleanup);
            }
        }
        /// <summary>
        /// Form 2 (SOCSO new hires) lists the hires of every company under the employer's SOCSO number, also one whose
        /// code holds an apostrophe.
        /// </summary>
        [Fact]
        public void Form2ListsTheHireOfACompanyCodeWithAnApostrophe()
        {
            string id = "F2" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper(), company = "O'" + id;
            var keys = new System.Collections.Generic.Dictionary<string, object> { { "@E", id }, { "@C", company } };
            string[] cleanup = { "DELETE FROM EMPSERV WHERE EMP_NO = @E", "DELETE FROM EMPLOYEE WHERE EMP_NO = @E", "DELETE FROM STATUTORY WHERE TRANSVALUE = @E" };
            try
            {
                TestDatabase.Run(keys, "INSERT INTO STATUTORY (COMPANYCODE, TRANSTYPE, TRANSVALUE, COUNTRY) VALUES (@C, 'CSOCSO_NO', @E, 'MALAYSIA')",
                    "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANY_CODE, COMPANYCODE) VALUES (@E, @E, '2026-01-05', @C, @C)",
                    "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY) VALUES (@E, '202601', @C)");
                var param = new System.Collections.Generic.Dictionary<string, object> { { "Period", "202601" }, { "Start", "2026-1-01" }, { "End", "2026-1-31" },
                    { "COMPANYCODE", company }, { "TransType", "CSOCSO_NO" }, { "Year", 2026 }, { "Month", 1 }, { "Query", "" } };

                System.Data.DataSet ds = new ReportBAL().GetForm2(param, new AccessTokenDB { SqlServer = "127.0.0.1,1433", CompanyKey = "DEMO", User = "ADMIN" }, out _, out _);

                Assert.Single(ds.Tables["Employee"].Select("EMP_NAME = '" + id + "'"));
            }
            finally
            {
                TestDatabase.Run(keys, cleanup);
            }
        }
        /// <summary>
        /// A saved query's condition on a DATE field (the query expert stores its value as yyyy-MM-dd) selects the
        /// employee hired that day.
        /// </summary>
        [Fact]
        public void SavedQueryOnADateFieldSelectsTheEmployeeHiredThatDay()
        {
            string id = "QB" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            int report = 900000000 + new Random().Next(1000000);
            var keys = new System.Collections.Generic.Dictionary<string, object> { { "@E", id }, { "@R", report.ToString() } };
            string[] cleanup = { "DELETE FROM REPORTDETAIL WHERE REPORTID = @R", "DELETE FROM EMPLOYEE WHERE EMP_NO = @E" };
            try
            {
                TestDatabase.Run(keys, "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANY_CODE) VALUES (@E, @E, '2020-01-06', 'DEMO')",
                    "INSERT INTO REPORTDETAIL (REPORTID, FIELDID, LEFTFLAG, TABLENAME, COLUMNNAME, OPERATEFLAG, FIELDTYPE, FIELDVALUE, RIGHTFLAG, RELTYPE) VALUES (@R, '1', '', 'EMPLOYEE', 'HIRED_DATE', '=', 'DATE', '2020-01-06', '', '---')");
                bool isUseEmpServ = false;

                string condition = new ReportDetailBAL().QueryBuilder(new ReportCodeM { REPORTID = report }, ref isUseEmpServ, Token("ADMIN"));

                Assert.Single(TestDatabase.Read("SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO = @E" + condition, keys).Rows);
            }
            finally
            {
                TestDatabase.Run(keys, cleanup);
            }
        }
        /// <summary>
        /// With no exchange rate defined for the period, an amount in another currency is converted at 1, not 0.
        /// </summary>
        [Fact]
        public void PayEngineConvertsAtOneWhenThePeriodHasNoExchangeRates()
        {
            object rate = typeof(SingaporePayEngineBAL).GetMethod("GetExRateByCurrency", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(new SingaporePayEngineBAL(), new object[] { new System.Collections.Generic.List<ExRateData>(), "MYR", "SGD" });

            Assert.Equal(1d, (double)rate);
        }
        /// <summary>
        /// The PTPTN loan deduction form of 406 employees runs past the ten pages its layout holds: the rows from the
        /// tenth page on stay on the tenth, the last page, whose running total is that of all the rows.
        /// </summary>
        [Fact]
        public void PtptnFormOfMoreThanTenPagesKeepsTheLastRowsOnTheTenthPage()
        {
            string[] cleanup = { "DELETE FROM P_HTRX WHERE COMPANY = 'PTPCO'", "DELETE FROM EMPLOYEE WHERE EMP_NO LIKE 'PTPG%'" };
            var numbers = System.Linq.Enumerable.Range(1, 406);
            try
            {
                TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME) VALUES " + string.Join(", ", System.Linq.Enumerable.Select(numbers, i => "('PTPG" + i.ToString("0000") + "', 'Staff " + i + "')")),
                    "INSERT INTO P_HTRX (EMPCODE, PAYCODE, TRANSTYPE, PERIOD, CYCLE, COMPANY, AMT_EE) VALUES " + string.Join(", ", System.Linq.Enumerable.Select(numbers, i => "('PTPG" + i.ToString("0000") + "', 'PTPTN', 'ALLOW', '202403', 'M', 'PTPCO', -10)")));
                var param = new System.Collections.Generic.Dictionary<string, object>
                {
                    { "Query", "" }, { "IsHideWage", "N" }, { "WQuery", "" }, { "CompanyCode", "PTPCO" }, { "Period", "202403" },
                    { "PayCode", "PTPTN" }, { "Year", "2024" }, { "StartDate", new DateTime(2024, 1, 1) }, { "EndDate", new DateTime(2024, 12, 31) },
                };

                System.Data.DataSet ds = new ReportBAL().GetPTPTN(param, new AccessTokenDB { SqlServer = "127.0.0.1,1433", CompanyKey = "DEMO", User = "ADMIN" });

                Assert.Equal(10, ds.Tables["Main"].Rows[0]["pageCount"]);
                Assert.Equal(46, ds.Tables["ReportLastPage"].Rows.Count);
                Assert.Equal(4060d, ds.Tables["Main"].Rows[0]["SumUpAmount10"]);
            }
            finally
            {
                TestDatabase.Run(cleanup);
            }
        }
        /// <summary>
        /// The report writer's fields of a report are read, with their code's description, on the connection the job opens.
        /// </summary>
        [Fact]
        public void ReportFieldsAreReadWithTheDescriptionOfTheirCode()
        {
            var keys = new System.Collections.Generic.Dictionary<string, object> { { "@R", "99145" } };
            try
            {
                TestDatabase.Run(keys, "INSERT INTO REPORTDETAIL (REPORTID, FIELDID, COLUMNNAME, HEADER) VALUES (@R, '1', 'EMP_NO', 'Staff No')");
                ReportDetail detail = new ReportDetail();
                detail.ReportMain.ReportID = 99145;

                System.Data.DataTable dt = new ReportDetailBAL().LoadFromSubTableByReportID(detail, Token("ADMIN"));

                Assert.Equal("Staff No", dt.Rows[0]["HEADER"]);
            }
            finally
            {
                TestDatabase.Run(keys, "DELETE FROM REPORTDETAIL WHERE REPORTID = @R");
            }
        }
        /// <summary>
        /// An import given the caller's connection writes its rows in the caller's transaction, so the caller's rollback
        /// takes them back.
        /// </summary>
        [Fact]
        public void ImportRowsOnTheCallersTransactionGoWithItsRollback()
        {
            var table = new System.Data.DataTable();
            foreach (string column in new[] { "EMPCODE", "PAYCODE", "PERIOD", "COMPANY" }) table.Columns.Add(column).Caption = "nvarchar";
            table.Rows.Add("XPT1", "BASIC", "202403", "XPTCO");
            AccessToken token = Token("ADMIN");
            var db = new Lorrerex.DbUtil.DbConnect();
            Assert.True(db.OpenConnection(MiscBAL.initsqlserverDbToken(token)), db.ErrMsg);
            try
            {
                db.TransBegin();
                Assert.StartsWith("Insert P_HTRX", new SQLBAL(db).exporttotable(new PHeader(), table, "P_HTRX", token, false, db));
                db.TransRollback();

                Assert.Equal(0, TestDatabase.Read("SELECT ID FROM P_HTRX WHERE COMPANY = 'XPTCO'").Rows.Count);
            }
            finally
            {
                db.CloseConnection();
                TestDatabase.Run("DELETE FROM P_HTRX WHERE COMPANY = 'XPTCO'");
            }
        }
        /// <summary>
        /// The EMS change approval's approve (Type 2 entries) keeps the status and remarks of the employee's change.
        /// </summary>
        [Fact]
        public void EmsChangeApprovalSavesTheStatusOfTheChange()
        {
            string id = "EA" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var keys = new System.Collections.Generic.Dictionary<string, object> { { "@E", id } };
            try
            {
                new AuditBAL().InsertAuditDetailsLORREVEX(Token("ADMIN"), new System.Collections.Generic.List<ReportUtility>
                    { new ReportUtility { Type = 2, EmpNo = id, SValueDate = "2026-01-15 10:20:00", Remarks = "Checked", Status = "A" } });

                System.Data.DataTable dt = TestDatabase.Read("SELECT [STATUS], REMARKS FROM AUDITDTL_LORREVEX WHERE EMP_NO = @E", keys);
                Assert.Equal("A Checked", dt.Rows[0]["STATUS"] + " " + dt.Rows[0]["REMARKS"]);
            }
            finally
            {
                TestDatabase.Run(keys, "DELETE FROM AUDITDTL_LORREVEX WHERE EMP_NO = @E");
            }
        }
    }
}
