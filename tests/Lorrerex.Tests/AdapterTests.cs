using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using FlexCel.Core;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.InterfaceReport.Application;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Adapters.Bank;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;
using Lorrerex.eSolution.ePayroll.BankExport.Controllers;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    // The bank file adapters of 006: the GIRO text file from the bank template (BankExportEngine.processBankExport),
    // the XML bank file builder's checks (BankExportEngine.GenerateBankXML) and the
    // bank submission listing filled from a FlexCel template (BankExportModal.GenerateReport); the IR21
    // employer contact setup (IR21ParamAdapter); the key employment terms report data of 022
    // (KETSERVICE.GetDataSetForKETInformation).
    public class AdapterTests
    {
        private static BankExportXMLTag Tag(string tag, string value)
        {
            return new BankExportXMLTag { XmlTag = tag, XmlValue = value };
        }

        private static BankExportXMLBase GiroFile()
        {
            return new BankExportXMLBase
            {
                XmlVersion = "1.0",
                XmlEncoding = "UTF-8",
                RootXmlTag = new BankExportXMLTag { XmlTag = "Document", AttrName = "Xmlns", AttrValue = "urn:iso:std:iso:20022:tech:xsd:pain.001.001.03" },
                RootXmlTag2 = new BankExportXMLTag { XmlTag = "CstmrCdtTrfInitn" },
                TransactionStartingTag = new BankExportXMLTag { XmlTag = "CdtTrfTxInf" },
                TransactionStartingTagPosition = "<PmtInf>",
                XMLHeader = new List<BankExportXMLTag>
                {
                    Tag("<GrpHdr><MsgId>", "GIRO202403"),
                    Tag("<GrpHdr><NbOfTxs>", "2"),
                    Tag("<PmtInf><PmtInfId>", "SAL202403"),
                    Tag("<PmtInf><DbtrAcct><Id><Othr><Id>", "0721234567"),
                },
                XMLTransaction = new List<List<BankExportXMLTag>>
                {
                    new List<BankExportXMLTag> { Tag("<Amt><InstdAmt Ccy=\"SGD\">", "1500.50"), Tag("<Cdtr><Nm>", "TAN AH KOW"), Tag("<CdtrAcct><Id><Othr><Id>", "1111111111") },
                    new List<BankExportXMLTag> { Tag("<Amt><InstdAmt Ccy=\"SGD\">", "800.00"), Tag("<Cdtr><Nm>", "LIM MEI"), Tag("<CdtrAcct><Id><Othr><Id>", "2222222222") },
                },
            };
        }

        [Fact]
        public void GiroFileHasTheCompanyHeaderOneRecordPerPaidAccountOfTheCycleAndTheControlTotals()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            string[] cleanup =
            {
                "DELETE FROM BANKTRX WHERE EMP_NO IN ('GIRO1', 'GIRO2')", "DELETE FROM EMP_BNK WHERE EMP_NO IN ('GIRO1', 'GIRO2')",
                "DELETE FROM EMPLOYEE WHERE EMP_NO IN ('GIRO1', 'GIRO2')", "DELETE FROM COMPANIES_BANKS WHERE CompanyCode = 'GIROCO'",
                "DELETE FROM COMPANIES WHERE CompanyCode = 'GIROCO'",
            };
            Run(db, cleanup);
            Run(db,
                "INSERT INTO COMPANIES (CompanyCode, CompanyName) VALUES ('GIROCO', 'Giro Test Pte Ltd')",
                "INSERT INTO COMPANIES_BANKS (BANK_ID, BANK_BRANCH, CompanyCode, AccountNumber) VALUES ('7171', '001', 'GIROCO', '0721234567')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, PAY_GROUP, COMPANYCODE) VALUES ('GIRO1', 'Tan Ah Kow', 'S1234567D', 'PG', 'GIROCO'), ('GIRO2', 'Lim Mei', 'S7654321A', 'PG', 'GIROCO')",
                "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_) VALUES ('GIRO1', '7171', '081', '1111111111', 100), ('GIRO2', '7339', '501', '2222222222', 100)",
                "INSERT INTO BANKTRX (EMP_NO, PERIOD, CYCLE, BANK_ID, BANK_AC_NO, TRAN_AMT, BANK_AMT) VALUES ('GIRO1', '202403', 'M', '7171', '1111111111', 1500.5, 1500.5), " +
                "('GIRO2', '202403', 'M', '7339', '2222222222', 800, 800), ('GIRO2', '202403', 'B', '7339', '2222222222', 100, 100), ('GIRO2', '202403', 'M', 'CASH', '', 50, 50)");
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/ePayroll/Bank/Default.aspx", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("S1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            context.Session["DbToken"] = Token;
            HttpContext.Current = context;
            try
            {
                // The end-of-month cycle without bonus: the bonus and cash transactions stay out.
                var sp = new StaticParams { CSelectCompany = "GIROCO", CPeriod = "202403", PBankCode = "DBS", Cycle = 0, DateEdit1 = new DateTime(2024, 3, 28) };
                DbConnect conn = new DbConnect();
                Assert.True(conn.OpenConnection(Token), conn.ErrMsg);
                string[] lines = Encoding.UTF8.GetString(new BankExportEngine().processBankExport(sp, ref conn).ToArray())
                    .Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);

                Assert.Equal(4, lines.Length);
                Assert.Equal("020240328" + "0721234567 " + "GIRO TEST PTE LTD", lines[0].TrimEnd());
                Assert.Equal("1" + "1111111111".PadRight(15) + "TAN AH KOW".PadRight(30) + "00001500.50" + "GIRO1", lines[1].TrimEnd());
                Assert.Equal("1" + "2222222222".PadRight(15) + "LIM MEI".PadRight(30) + "00000800.00" + "GIRO2", lines[2].TrimEnd());
                Assert.Equal("9" + "0000002" + "0000000230050" + "000003333333333", lines[3]);
            }
            finally
            {
                HttpContext.Current = null;
                Run(db, cleanup);
                db.CloseConnection();
            }
        }

        [Fact]
        public void GiroXmlFileWithoutVersionOrWithAnUnknownTransactionPositionIsRefused()
        {
            // The bank code the builder reads comes from the page's parameters, made in a session.
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/ePayroll/Bank/Default.aspx", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("S1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = context;
            BankExportXMLBase noVersion = GiroFile();
            noVersion.XmlVersion = " ";
            Assert.Equal("Invalid XML Version!", Assert.Throws<Exception>(() => new BankExportEngine(new StaticParams(), new EngineParams()).GenerateBankXML(noVersion)).Message);

            BankExportXMLBase noPosition = GiroFile();
            noPosition.TransactionStartingTagPosition = "";
            Assert.Equal("Invalid Transaction Postion Tag!", Assert.Throws<Exception>(() => new BankExportEngine(new StaticParams(), new EngineParams()).GenerateBankXML(noPosition)).Message);
            HttpContext.Current = null;
        }

        private class BankListing : BankExportModal
        {
            private readonly string template;
            public BankListing(DataTable dt, Sorting sortBy, string template) : base(dt, sortBy) { this.template = template; }
            public override string ReportTemplateFilePath { get { return template; } }
        }

        [Fact]
        public void BankListingFillsTheTemplateWithTheRowsSortedByNameAndTheCycleText()
        {
            string template = Path.Combine(Path.GetTempPath(), "all" + Guid.NewGuid().ToString("N") + ".xlsx");
            var wb = new XSSFWorkbook();
            ISheet sheet = wb.CreateSheet("All");
            sheet.CreateRow(0).CreateCell(0).SetCellValue("<#COMPANY>");
            sheet.GetRow(0).CreateCell(1).SetCellValue("<#CYCLE>");
            sheet.GetRow(0).CreateCell(2).SetCellValue("<#HidePeriodCycleQuery>");
            IRow band = sheet.CreateRow(2);
            band.CreateCell(0).SetCellValue("<#dtAll.EMPCODE>");
            band.CreateCell(1).SetCellValue("<#dtAll.EMP_NAME>");
            band.CreateCell(2).SetCellValue("<#dtAll.BANK_AC_NO>");
            band.CreateCell(3).SetCellValue("<#dtAll.ACTUALNETTWAGE>");
            IName name = wb.CreateName();
            name.NameName = "__dtAll__";
            name.RefersToFormula = "All!$A$3:$D$3";
            using (var fs = File.Create(template)) wb.Write(fs);

            DataTable dt = new DataTable();
            dt.Columns.Add("EMPCODE");
            dt.Columns.Add("EMP_NAME");
            dt.Columns.Add("BANK_AC_NO");
            dt.Columns.Add("ACTUALNETTWAGE", typeof(double));
            dt.Rows.Add("E002", "ZAINAL BIN ALI", "1111111111", 2300.25);
            dt.Rows.Add("E001", "LIM MEI", "2222222222", 800.0);
            var report = new BankListing(dt, BankExportModal.Sorting.EmployeeName, template)
            {
                COMPANY = "ACME PTE LTD",
                CycleType = BankExportModal.Cycle.EndMonth,
            };

            var ms = new MemoryStream();
            report.GenerateReport().Save(ms, TFileFormats.Xlsx);
            ISheet back = new XSSFWorkbook(new MemoryStream(ms.ToArray())).GetSheetAt(0);
            Assert.Equal("ACME PTE LTD", back.GetRow(0).GetCell(0).StringCellValue);
            Assert.Equal("End Month", back.GetRow(0).GetCell(1).StringCellValue);
            Assert.Equal("FALSE", back.GetRow(0).GetCell(2).StringCellValue);
            Assert.Equal(new[] { "E001", "LIM MEI", "2222222222" }, new[] { 0, 1, 2 }.Select(c => back.GetRow(2).GetCell(c).StringCellValue).ToArray());
            Assert.Equal(800, back.GetRow(2).GetCell(3).NumericCellValue);
            Assert.Equal("ZAINAL BIN ALI", back.GetRow(3).GetCell(1).StringCellValue);
            Assert.Equal(2300.25, back.GetRow(3).GetCell(3).NumericCellValue);
            File.Delete(template);
        }
    

        private static void Run(DbConnect db, params string[] sql)
        {
            foreach (string s in sql)
                Assert.True(db.ExecuteNonQuery(s, false), db.ErrMsg);
        }

        [Fact]
        public void KetReportDataSetCarriesTheEmployeesTermsFromTheEmploymentPayAndLeaveRecords()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            string[] cleanup =
            {
                "DELETE FROM EMPLOYEE WHERE EMP_NO = 'KET01'", "DELETE FROM EMPSERV WHERE EMP_NO = 'KET01'",
                "DELETE FROM EMPLOYMT WHERE EMP_NO = 'KET01'", "DELETE FROM EMP_PROS WHERE EMP_NO = 'KET01'",
                "DELETE FROM EMPENT WHERE EMPCODE = 'KET01'", "DELETE FROM EMP_ALW WHERE EMP_NO = 'KET01'",
                "DELETE FROM TERMINATION WHERE EMP_NO = 'KET01'", "DELETE FROM COMPANIES WHERE CompanyCode = 'KETCO'",
                "DELETE FROM CODE WHERE CODE IN ('KETENG', 'KETHQ', 'KETFT', 'KETMAR')",
            };
            Run(db, cleanup);
            Run(db,
                "INSERT INTO COMPANIES (CompanyCode, CompanyName) VALUES ('KETCO', 'KET TEST PTE LTD')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, HIRED_DATE, PAY_TYPE, PAY_GROUP, FUND_LEVY, LOCATION_CODE) VALUES ('KET01', 'TAN AH KOW', 'S1234567D', '2020-02-01', 'SN', 'KETPG', 'CLASS1', 'KETHQ')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, OCCUPATION) VALUES ('KET01', '202403', 'KETCO', 'KETENG')",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE, APY_MSG) VALUES ('KETENG', 'Engineer', 'OCC', 1, ''), ('KETHQ', 'Head Office', 'LOC', 1, ''), ('KETFT', 'Permanent', 'TEN', 1, 'COL_VAL1'), ('KETMAR', 'Marriage Leave', 'LEA', 1, '')",
                "INSERT INTO EMPLOYMT (EMP_NO, TENURE_SERV, EFFECTIVE_DATE, PROBATION_PRD, CONFIRM_ON_DATE) VALUES ('KET01', 'KETFT', '2020-02-01', '3 months', '2020-05-01')",
                "INSERT INTO EMP_PROS (EMP_NO, NEW_SALARY, PAY_EFFECTIVE_DATE, PROGRESSION_DATE) VALUES ('KET01', 3800, '2022-01-01', '2022-01-01'), ('KET01', 4200, '2023-01-01', '2023-01-01')",
                "INSERT INTO EMPENT (EMPCODE, FIN_PERIOD, LEAVE_CODE, [FULL]) VALUES ('KET01', '2024', 'ANNU', 14), ('KET01', '2024', 'SICK', 14), ('KET01', '2024', 'KETMAR', 3)",
                "INSERT INTO EMP_ALW (EMP_NO, ALLOW_CODE, AMT, STARTDATE) VALUES ('KET01', 'TRANS', 300, '2024-01-01'), ('KET01', 'LOAN', -100, '2024-01-01'), ('KET01', 'SHIFT', 50, '2024-03-15')",
                "INSERT INTO TERMINATION (EMP_NO, NOTICE_PRD) VALUES ('KET01', 1)");
            try
            {
                DataSet ds = new KETSERVICE().GetDataSetForKETInformation("202403", "E", Token, new List<string> { "KET01" }, false);

                DataRow a = ds.Tables["KETSECTION_A"].Rows[0];
                Assert.Equal(new[] { "KET TEST PTE LTD", "Engineer", "TAN AH KOW", "FT", "S1234567D", "01/02/2020", "Head Office" },
                    new[] { "CompanyName", "JobTitle", "EmployeeName", "FullPartTime", "NRIC", "EmployeeStartDate", "PlaceOfWork" }.Select(c => a[c].ToString()).ToArray());
                DataRow c3 = ds.Tables["KETSECTION_C"].Rows[0];
                Assert.Equal("Monthly", c3["SalaryPeriod"]);
                Assert.Equal(4200.0, c3["BasicSalary"]);
                Assert.Equal(true, c3["Cpf_ContributionPayable"]);
                Assert.Equal(new[] { "TRANS" }, ds.Tables["FIXEDALLOWANCE"].Rows.Cast<DataRow>().Select(r => r["PayItem"].ToString()).ToArray());
                Assert.Equal(-100.0, ds.Tables["FIXEDDEDUCTION"].Rows[0]["AllowanceAmt"]);
                DataRow d = ds.Tables["KETSECTION_D"].Rows[0];
                Assert.Equal(14.0, d["PaidAnnuLeavePerYear"]);
                Assert.Equal("[3] day(s) Marriage Leave", d["OthersLeaveType"]);
                DataRow e = ds.Tables["KETSECTION_E"].Rows[0];
                Assert.Equal(new[] { "3 months", "01/02/2020", "01/05/2020", "1" },
                    new[] { "LengthOfProbation", "ProbationStartDate", "ProbationEndDate", "NoticedPeriod" }.Select(col => e[col].ToString()).ToArray());
            }
            finally
            {
                Run(db, cleanup);
                db.CloseConnection();
            }
        }

        // The key employment terms' fixed allowances of a period are those running over the whole month:
        // one ending in June is listed for March, one that ended in February is not.
        [Fact]
        public void KetFixedAllowancesOfAPeriodAreThoseRunningThroughItsMonth()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            const string cleanup = "DELETE FROM EMP_ALW WHERE EMP_NO = 'KET02'";
            Run(db, cleanup,
                "INSERT INTO EMP_ALW (EMP_NO, ALLOW_CODE, AMT, STARTDATE, ENDDATE) VALUES ('KET02', 'TRANS', 300, '2024-01-01', '2024-06-30'), ('KET02', 'MEAL', 80, '2024-01-01', '2024-02-29')");
            try
            {
                var allowances = new Lorrerex.eSolution.InterfaceReport.DataAccess.KET.EmployeeKetInfoDAL().GetFixedAllowancePerSalaryPeriod("202403", "E", db, "KET02");
                Assert.Equal(new[] { "TRANS" }, allowances.Select(a => a.PayItem).ToArray());
            }
            finally
            {
                Run(db, cleanup);
                db.CloseConnection();
            }
        }

        [Fact]
        public void Ir21ContactSetupIsSavedChangedAndRemovedPerUserWithAnEmptyErisDateKeptEmpty()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            var adapter = new IR21ParamAdapter();
            try
            {
                var item = new IR21ParamItem { USERID = "IR21TEST", TELEPHONE = "61234567", CONTACTNAME = "LIM MEI", EMAIL = "hr@acme.test" };
                Assert.True(adapter.InsertIR21ParamTable(ref db, false, item, "IR21PARAM"), adapter.ErrMsg);
                var read = new IR21ParamItem();
                Assert.True(adapter.GetIR21ParamItems(ref db, false, "IR21TEST", ref read), adapter.ErrMsg);
                Assert.Equal(new[] { "61234567", "LIM MEI", "hr@acme.test" }, new[] { read.TELEPHONE, read.CONTACTNAME, read.EMAIL });
                Assert.Null(read.ERIS_DATE);

                item.CONTACTNAME = "TAN AH KOW";
                item.ERIS_DATE = new DateTime(2026, 3, 1);
                Assert.True(adapter.UpdateIR21ParamTable(ref db, false, item, "IR21PARAM"), adapter.ErrMsg);
                Assert.True(adapter.GetIR21ParamItems(ref db, false, "IR21TEST", ref read), adapter.ErrMsg);
                Assert.Equal("TAN AH KOW", read.CONTACTNAME);
                Assert.Equal(new DateTime(2026, 3, 1), read.ERIS_DATE);

                Assert.True(adapter.DeleteIR21ParamTable(ref db, false, item, "IR21PARAM"), adapter.ErrMsg);
                var gone = new IR21ParamItem { CONTACTNAME = "unchanged" };
                Assert.True(adapter.GetIR21ParamItems(ref db, false, "IR21TEST", ref gone), adapter.ErrMsg);
                Assert.Equal("unchanged", gone.CONTACTNAME);
            }
            finally
            {
                Run(db, "DELETE FROM IR21PARAM WHERE USERID = 'IR21TEST'");
                db.CloseConnection();
            }
        }

        // The payroll token a login makes, without a login: its text settings empty, as a new token has them.
        internal static PayrollToken NewPayrollToken()
        {
            var token = (PayrollToken)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(PayrollToken));
            foreach (var property in typeof(PayrollToken).GetProperties())
                if (property.PropertyType == typeof(string) && property.CanWrite && property.GetIndexParameters().Length == 0)
                    property.SetValue(token, string.Empty);
            return token;
        }

        private static void PayrollSessionWith(PayrollToken token)
        {
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/ePayroll/TORMENEX/BankModeCheckReport.aspx", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("S1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            context.Session["DbToken"] = Token;
            context.Session["PayrollToken"] = token;
            HttpContext.Current = context;
        }

        [Fact]
        public void BankModeCheckListsOnlyTheChosenCycleAndNoZeroAmounts()
        {
            string[] cleanup = { "DELETE FROM BANKTRX WHERE EMP_NO = 'BMC1'", "DELETE FROM EMP_BNK WHERE EMP_NO = 'BMC1'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'BMC1'" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME) VALUES ('BMC1', 'Bank Mode One')",
                "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_AC_NO, PERCENT_, IS_DELETE) VALUES ('BMC1', '7171', '1111111111', 100, 0)",
                "INSERT INTO BANKTRX (EMP_NO, PERIOD, CYCLE, BANK_ID, TRAN_AMT) VALUES ('BMC1', '202403', 'M', '7339', 800), " +
                "('BMC1', '202403', 'B', '7339', 100), ('BMC1', '202403', 'M', '7375', 0)");
            PayrollToken token = NewPayrollToken();
            token.SIsWageHIde = "N";
            PayrollSessionWith(token);
            try
            {
                DbConnect conn = new DbConnect();
                Assert.True(conn.OpenConnection(Token), conn.ErrMsg);
                var item = new PayhisProfileItem { PeriodFrom = "202403", PeriodTo = "202403", EmpNoFrom = "BMC1", EmpNoTo = "BMC1", Cycle = "M" };
                Assert.True(new PayhistoryAdapter().OpenBankModeTable(ref conn, false, "BANK", item), conn.ErrMsg);
                DataTable bank = conn.dbDataSet.Tables["BANK"];
                conn.CloseConnection();

                // Only the paid end-of-month transfer to another bank is listed; the bonus cycle and the zero row stay out.
                Assert.Equal(1, bank.Rows.Count);
                Assert.Equal("7339", bank.Rows[0]["MODIFYBANK"]);
                Assert.Equal("Bank Mode One", bank.Rows[0]["EMP_NAME"]);
            }
            finally
            {
                HttpContext.Current = null;
                TestDatabase.Run(cleanup);
            }
        }

        [Fact]
        public void PayHistoryEmployeeListLoadsUnderARestrictedWageView()
        {
            string[] cleanup = { "DELETE FROM EMP_PROS WHERE EMP_NO IN ('PHQ1', 'PHQ2')", "DELETE FROM EMPLOYEE WHERE EMP_NO IN ('PHQ1', 'PHQ2')" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME) VALUES ('PHQ1', 'Wage Shown'), ('PHQ2', 'Wage Hidden')",
                "INSERT INTO EMP_PROS (EMP_NO, CAREERID, DEPARTMENT, IS_DELETE) VALUES ('PHQ1', 1, 'ADM', '0'), ('PHQ2', 1, 'ADM', '0')");
            // The user may not see the wages the saved wage query selects (here PHQ2's).
            PayrollToken token = NewPayrollToken();
            token.SIsWageHIde = "Q";
            token.WQUERY = " and EMPLOYEE.EMP_NO = 'PHQ2'";
            PayrollSessionWith(token);
            try
            {
                DbConnect conn = new DbConnect();
                Assert.True(conn.OpenConnection(Token), conn.ErrMsg);
                var item = new PayhisProfileItem { EmpNoFrom = "PHQ1", EmpNoTo = "PHQ2" };
                Assert.True(new PayhistoryAdapter().OpenEmpTableToDB(ref conn, false, "EMP", item), conn.ErrMsg);
                DataTable emp = conn.dbDataSet.Tables["EMP"];
                conn.CloseConnection();

                Assert.Equal(1, emp.Rows.Count);
                Assert.Equal("PHQ1", emp.Rows[0]["EMP_NO"]);
            }
            finally
            {
                HttpContext.Current = null;
                TestDatabase.Run(cleanup);
            }
        }

        [Fact]
        public void PayHistoryWithNextYearBonusOpensItsPaymentTable()
        {
            PayrollToken token = NewPayrollToken();
            token.SIsWageHIde = "N";
            token.SCompanyCode = "ALL";
            token.IsUserLogin = "1";
            PayrollSessionWith(token);
            HttpContext.Current.Session["LoginToken"] = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Lorrerex.WebUtil.LoginToken));
            try
            {
                DbConnect conn = new DbConnect();
                Assert.True(conn.OpenConnection(Token), conn.ErrMsg);
                var item = new PayhisProfileItem { Company = "DEMO", PeriodFrom = "202401", PeriodTo = "202403", Cycle = "M", Printby = "E",
                    EmpNoFrom = "PHN1", EmpNoTo = "PHN1", ExcludeLeave = true, IncludeNextYearBONUSP = true };
                var adapter = new PayhistoryAdapter();
                // The next-year bonus rows are unioned to the history rows: both selects must have the same columns.
                Assert.True(adapter.OpenTempPaymentTable(ref conn, false, "PAYTABLE", "PAYTABLE2", item), adapter.ErrMsg + conn.ErrMsg);
                Assert.NotNull(conn.dbDataSet.Tables["TEMP"]);
                conn.CloseConnection();
            }
            finally
            {
                HttpContext.Current = null;
            }
        }

        private static DataTable PayHistoryTable()
        {
            var dt2 = new DataTable("PAYTABLE2");
            dt2.Columns.Add("EMP_NO"); dt2.Columns.Add("COMPANY"); dt2.Columns.Add("PAYCODE"); dt2.Columns.Add("PAYCODE_SORT");
            dt2.Columns.Add("IDSORT", typeof(int)); dt2.Columns.Add("AMOUNT1", typeof(double)); dt2.Columns.Add("AMOUNT2", typeof(double));
            dt2.Columns.Add("TAMOUNT", typeof(double));
            return dt2;
        }

        private static void PayHistoryFill(PayhistoryAdapter adp, string method, DataTable dt2, string printby, string field = null, DataTable source = null)
        {
            if (field != null) typeof(PayhistoryAdapter).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(adp, source);
            typeof(PayhistoryAdapter).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic).Single(m => m.Name == method && m.GetParameters().Length == 4)
                .Invoke(adp, new object[] { dt2, 5, new PayhisProfileItem { Printby = printby }, true });
        }

        // Pay history grouped by company, by employee, with a FULL BASIC row already there: the salary is counted once.
        [Fact]
        public void PayHistoryNewSalaryIntoAnExistingFullBasicRowIsCountedOnce()
        {
            DataTable dt2 = PayHistoryTable();
            dt2.Rows.Add("E001", "DEMO", "FULL BASIC", "FULL BASIC", 5, 0, 0, 0);
            var sal = new DataTable(); sal.Columns.Add("GB"); sal.Columns.Add("GB2"); sal.Columns.Add("AMOUNT"); sal.Columns.Add("NEW_SALARY");
            sal.Rows.Add("E001", "DEMO", "AMOUNT1", "3000");
            PayHistoryFill(new PayhistoryAdapter(), "FillNew_Salary", dt2, "E", "dtNew_Salary", sal);
            Assert.Equal(3000d, (double)Assert.Single(dt2.Select("PAYCODE='FULL BASIC'"))["TAMOUNT"]);
        }

        // Pay history grouped by company, department detailed (DD), one employee under two companies: the placeholders are
        // made per employee and company instead of failing, and the sick leave lands on its company's row.
        [Fact]
        public void PayHistoryDepartmentDetailedPlaceholdersArePerEmployeeAndCompany()
        {
            DataTable dt2 = PayHistoryTable();
            dt2.Rows.Add("E001", "CO1", "BASIC", "BASIC", 1, 100, 0, 100);
            dt2.Rows.Add("E001", "CO2", "BASIC", "BASIC", 1, 0, 200, 200);
            var sick = new DataTable(); sick.Columns.Add("GB"); sick.Columns.Add("GB2"); sick.Columns.Add("AMOUNT"); sick.Columns.Add("LeaveTaken");
            sick.Rows.Add("E001", "CO2", "AMOUNT2", "2");
            var adp = new PayhistoryAdapter();
            PayHistoryFill(adp, "FillRowsInAdvance", dt2, "DD");
            PayHistoryFill(adp, "FillSickLeaveCount", dt2, "DD", "dtSickLeaveCount", sick);
            Assert.Equal(2, dt2.Select("PAYCODE='TOTAL OT'").Length);
            Assert.Equal(2d, (double)dt2.Select("PAYCODE='Sick Leave' AND COMPANY='CO2'")[0]["TAMOUNT"]);
            Assert.Equal(0d, (double)dt2.Select("PAYCODE='Sick Leave' AND COMPANY='CO1'")[0]["TAMOUNT"]);
        }

        [Fact]
        public void RoundNumberRoundsANegativeAmountOnItsSize()
        {
            Assert.Equal(-3m, CommonAdapter.RoundNumber(-2.7m, 1));
            Assert.Equal(-3m, CommonAdapter.RoundNumber(-2.7m, 2));
            Assert.Equal(-2m, CommonAdapter.RoundNumber(-2.3m, 2));
        }

        [Fact]
        public void DistinctColumnsSumsGroupsWhoseDateIsEmptyOrHasATime()
        {
            var dt = new DataTable();
            dt.Columns.Add("EMP_NO", typeof(string));
            dt.Columns.Add("PAID_ON", typeof(DateTime));
            dt.Columns.Add("AMOUNT", typeof(decimal));
            dt.Rows.Add("E1", new DateTime(2024, 3, 5, 14, 30, 0), 10m);
            dt.Rows.Add("E1", new DateTime(2024, 3, 5, 14, 30, 0), 5m);
            dt.Rows.Add("E2", DBNull.Value, 7m);

            DataTable sums = new CommonAdapter().DistinctColumns(dt, new List<string> { "EMP_NO", "PAID_ON" }, new List<string> { "AMOUNT" });

            Assert.Equal(15m, Convert.ToDecimal(sums.Select("EMP_NO = 'E1'")[0]["AMOUNT"]));
            Assert.Equal(7m, Convert.ToDecimal(sums.Select("EMP_NO = 'E2'")[0]["AMOUNT"]));
        }

        [Fact]
        public void PayparaReadWithTwoFiltersRuns()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            try
            {
                var adapter = new CompanyAdapter();
                Assert.True(adapter.OpenTablePaypara(ref db, "PAYPARA", new Dictionary<string, object> { { "COMPANY", "NO SUCH CO" }, { "ADDR1", "NO SUCH ADDR" } }), adapter.ErrMsg);
                Assert.Empty(db.dbDataSet.Tables["PAYPARA"].Rows);
            }
            finally { db.CloseConnection(); }
        }

        [Fact]
        public void CpfCommitOfAnOpenedTransactionReportsSuccess()
        {
            var cpf = new CpfAdapter();
            cpf.OpenDB(true, Token);
            try { Assert.True(cpf.Commit()); }
            finally { cpf.CloseDB(); }
        }

        [Fact]
        public void LinkedEmployeesReadTheHiredDateUnderAMonthFirstCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            TestDatabase.Run("DELETE FROM EMPMERGE WHERE COMPANYCODE = 'LNKCO'", "DELETE FROM EMPLOYEE WHERE EMP_NO IN ('LNK1', 'LNK1F')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANYCODE) VALUES ('LNK1', 'LINK NEW', '2026-06-25', 'LNKCO'), ('LNK1F', 'LINK OLD', '2020-01-25', 'LNKCO')",
                "INSERT INTO EMPMERGE (COMPANYCODE, [YEAR], EMP_NO, EMP_NO2, HIRED_DATE) VALUES ('LNKCO', '2026', 'LNK1', 'LNK1F', '2020-01-25')");
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                DataTable links = null;
                var adapter = new LinkedEmpNoAdapter();
                Assert.True(adapter.GetEmpMergeData(ref db, ref links, new CommonClass { sCompanyCode = "LNKCO", sYear = "2026" }), adapter.ErrMsg);
                Assert.Single(links.Rows);
                Assert.Equal(new DateTime(2020, 1, 25), (DateTime)links.Rows[0]["HIRED_DATE"]);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                db.CloseConnection();
                TestDatabase.Run("DELETE FROM EMPMERGE WHERE COMPANYCODE = 'LNKCO'", "DELETE FROM EMPLOYEE WHERE EMP_NO IN ('LNK1', 'LNK1F')");
            }
        }

        // Report 99961 (EMPLOYEE.EMP_NAME, EMPLOYEE.EMP_NO, EMPSERV.NEW_SALARY: a transaction report) run as the report
        // writer pages run it (OpenTempTransTable, then OpenEmpTraxTable into EMPTABLE) for login company RW6CA in 202403,
        // with RW6A of RW6CA hired in January 2020 and RW6B of RW6CB born in 1985.
        private static DataTable ReportWriterEmpTable(DataTable dates)
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            string[] cleanup = { "DELETE FROM REPORTDTL WHERE REPORTID = '99961'", "DELETE FROM EMPSERV WHERE EMP_NO IN ('RW6A', 'RW6B')", "DELETE FROM EMPLOYEE WHERE EMP_NO IN ('RW6A', 'RW6B')" };
            Run(db, cleanup);
            Run(db,
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, HIRED_DATE, DOB) VALUES ('RW6A', 'Report Six A', 'RW6CA', '2020-01-15', '1990-05-05'), ('RW6B', 'Report Six B', 'RW6CB', '2019-06-01', '1985-03-03')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, NEW_SALARY) VALUES ('RW6A', '202403', 1000), ('RW6B', '202403', 2000)",
                "INSERT INTO REPORTDTL (REPORTID, FIELDID, DELFLAG, TABLENAME, COLUMNNAME, FIELDTYPE, COLUMNMFLAG) VALUES ('99961', '1', '0', 'EMPLOYEE', 'EMP_NAME', 'NVARCHAR', '0'), " +
                "('99961', '2', '0', 'EMPLOYEE', 'EMP_NO', 'NVARCHAR', '0'), ('99961', '3', '0', 'EMPSERV', 'NEW_SALARY', 'NVARCHAR', '0')");
            PayrollToken token = NewPayrollToken();
            token.SCompanyCode = "RW6CA";
            PayrollSessionWith(token);
            // The tokens and the report's totals read appSettings (DateFormat), which Mono's web configuration cannot map
            // without a host: the test's own settings stand in meanwhile.
            FieldInfo configSystem = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
            object webConfig = configSystem.GetValue(null);
            configSystem.SetValue(null, Activator.CreateInstance(typeof(System.Configuration.ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true));
            var conn = new DbConnect();
            try
            {
                HttpContext.Current.Session["LoginToken"] = new Lorrerex.WebUtil.LoginToken { Period = "202403", Year = "2024" };
                HttpContext.Current.Session["EPayrollToken"] = new Lorrerex.eSolution.ePayroll.EPayrollToken { SCompanyCode = "RW6CA", SIsWageHIde = "N", WQUERY = "", XQuery = "" };
                Assert.True(conn.OpenConnection(Token), conn.ErrMsg);
                var item = new ReportWriterProfileItem { ReportId = 99961, Period = "202403" };
                var filters = new DataTable();
                filters.Columns.Add("TableName"); filters.Columns.Add("ColumnName"); filters.Columns.Add("UserSQL");
                var adapter = new ReportWriterAdapter();
                Assert.True(adapter.OpenTempTransTable(filters, dates, ref conn, false, item, "", "", "", "", "EMPTRAX"), adapter.ErrMsg);
                Assert.True(adapter.OpenEmpTraxTable(filters, dates, ref conn, false, item, "EMPTABLE", "", "", "", "", "", "", "", "", "T"), adapter.ErrMsg);
                return conn.dbDataSet.Tables["EMPTABLE"];
            }
            finally { configSystem.SetValue(null, webConfig); HttpContext.Current = null; conn.CloseConnection(); Run(db, cleanup); db.CloseConnection(); }
        }

        [Fact]
        public void ReportWriterWithTwoDateRangesListsOnlyTheLoginCompanysEmployees()
        {
            var dates = new DataTable();
            dates.Columns.Add("TableName"); dates.Columns.Add("ColumnName"); dates.Columns.Add("DateFrom"); dates.Columns.Add("DateTo");
            dates.Rows.Add("EMPLOYEE", "HIRED_DATE", "2020-01-01", "2020-01-31");
            dates.Rows.Add("EMPLOYEE", "DOB", "1985-01-01", "1985-12-31");

            DataTable emp = ReportWriterEmpTable(dates);

            Assert.Single(emp.Select("EMP_NO = 'RW6A'"));
            Assert.Empty(emp.Select("EMP_NO = 'RW6B'"));
        }

        [Fact]
        public void WageHiddenForListedEmployeesMasksTheBracketedIncrementSalaryColumn()
        {
            // Mode Q masks the wage columns of the employees the WQuery lists; the outer select names the column.
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/ePayroll/Query/ReportWriterIndex.aspx", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("S1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            context.Session["EPayrollToken"] = new Lorrerex.eSolution.ePayroll.EPayrollToken { SIsWageHIde = "Q" };
            HttpContext.Current = context;
            try
            {
                string createTempTable = "", temp = "[INCREMENT_SALARY]", wQuery = "SELECT 'E1'";
                new ReportWriterAdapter().HideWage(ref createTempTable, ref temp, ref wQuery);
                Assert.StartsWith("(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(SELECT 'E1') THEN '**********'", temp);
                Assert.EndsWith("SUM(T1.INCREMENT_SALARY)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'INCREMENT_SALARY'", temp);
            }
            finally { HttpContext.Current = null; }
        }

        [Fact]
        public void TwoLevelGroupingWithoutAmountsGivesOneLevelOneRowPerFirstGroup()
        {
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/ePayroll/Query/ReportWriterReport.aspx", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("S1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = context;
            try
            {
                // Department D1 holds two sections; the report has no amount column.
                var db = new DbConnect();
                DataTable columns = db.dbDataSet.Tables.Add("ColumnTable");
                columns.Columns.Add("ColumnName"); columns.Columns.Add("FieldType");
                columns.Rows.Add("EMP_NAME", "System.String");
                var dt = new DataTable("EMPTRAX");
                foreach (string c in new[] { "GB1", "GRPBY1DESCR", "GB2", "GRPBY2DESCR", "EMP_NAME" }) dt.Columns.Add(c);
                dt.Rows.Add("D1", "Finance", "S1", "Accounts", "TAN");
                dt.Rows.Add("D1", "Finance", "S2", "Payroll", "LIM");

                Assert.True(new ReportWriterAdapter().OpenTranSumTableByGroup12(ref db, false, "EMPTRAXSUM", "EMPTRAXSUM1", "DEPARTMENT", "SECTION", dt));
                Assert.Equal(2, db.dbDataSet.Tables["EMPTRAXSUM"].Rows.Count);
                Assert.Equal(new[] { "D1" }, db.dbDataSet.Tables["EMPTRAXSUM1"].Rows.Cast<DataRow>().Select(r => r["GB1"].ToString()));
            }
            finally { HttpContext.Current = null; }
        }

        // BankTrxAdapter reads appSettings, which Mono's ConfigurationManager no longer gives once another test has
        // made an HttpContext: the EMS bank tab's rebuild of the employee's 202601/E split runs in a domain of its own.
        private static string RebuildBankSplit(string emp)
        {
            AppDomain domain = AppDomain.CreateDomain("banktrx", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData("emp", emp);
                domain.DoCallBack(RunBankSplit);
                return (string)domain.GetData("result");
            }
            finally { AppDomain.Unload(domain); }
        }

        private static void RunBankSplit()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            var adapter = new Lorrerex.eSolution.ePayroll.Adapter.BankTrxAdapter(Token) { EMPCODE = (string)domain.GetData("emp"), PERIOD = "202601", CYCLE = "E" };
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/ePayroll/PayrollSetup/N_EMSBank.aspx", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("S1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = context;
            try { domain.SetData("result", adapter.LoadBankTRX()); }
            catch (Exception e) { domain.SetData("result", e.ToString()); }
            finally { HttpContext.Current = null; }
        }

        // The employee's net pay of 1000 for 202601/E, his bank accounts, and the split row that LoadBankTRX rebuilds.
        private static string[] BankSplitEmployee(string emp, string accounts, string splitBank)
        {
            string[] cleanup =
            {
                "DELETE FROM BANKTRX WHERE EMP_NO = '" + emp + "'", "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMP_BNK WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM AuditMain WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_GROUP, FCURR_CODE, COMPANYCODE) VALUES ('" + emp + "', 'Bank Split', 'PG', 'SGD', 'DEMO')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, TRIAL_RUN) VALUES ('202601', 'E', '" + emp + "', 'NETT_WAGE', 'WAGES', 1000, 0, 'F')",
                "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_AC_NO, AMOUNT, PERCENT_, CURR_CODE, IS_DEFAULT) VALUES " + accounts.Replace("@EMP", emp),
                "INSERT INTO BANKTRX (EMP_NO, PERIOD, CYCLE, BANK_ID, TRAN_AMT, BANK_AMT) VALUES ('" + emp + "', '202601', 'E', '" + splitBank + "', 1000, 1000)");
            return cleanup;
        }

        // Paid by cheque only, a fixed cheque amount below his net pay: the rest of his net pay still lands on a row of
        // the split, so the split adds up to the net pay.
        [Fact]
        public void BankSplitOfAChequeOnlyEmployeePaysTheWholeNetPay()
        {
            string emp = "BQ" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup = BankSplitEmployee(emp, "('@EMP', 'CHEQ', '', 300, 0, 'SGD', 'F')", "CHEQ");
            try
            {
                Assert.Equal("Success", RebuildBankSplit(emp));
                Assert.Equal(1000d, Convert.ToDouble(TestDatabase.Read("SELECT SUM(TRAN_AMT) FROM BANKTRX WHERE EMP_NO = '" + emp + "'").Rows[0][0]));
            }
            finally { TestDatabase.Run(cleanup); }
        }

        // A fixed cash amount and a fixed bank amount that together fall short of his net pay, no default bank: the cash
        // row takes the rest, so the split adds up to the net pay.
        [Fact]
        public void BankSplitGivesTheRestOfTheNetPayToCashWhenNoDefaultBankIsSet()
        {
            string emp = "BC" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup = BankSplitEmployee(emp, "('@EMP', 'CASH', '', 300, 0, 'SGD', 'F'), ('@EMP', 'DBS', '0123456789', 200, 0, 'SGD', 'F')", "CASH");
            try
            {
                Assert.Equal("Success", RebuildBankSplit(emp));
                Assert.Equal(800d, Convert.ToDouble(TestDatabase.Read("SELECT SUM(TRAN_AMT) FROM BANKTRX WHERE EMP_NO = '" + emp + "' AND BANK_ID = 'CASH'").Rows[0][0]));
                Assert.Equal(200d, Convert.ToDouble(TestDatabase.Read("SELECT SUM(TRAN_AMT) FROM BANKTRX WHERE EMP_NO = '" + emp + "' AND BANK_ID = 'DBS'").Rows[0][0]));
            }
            finally { TestDatabase.Run(cleanup); }
        }

        // The payroll run's employee status (PayrollRunAdapter.FindEmployeeStatus): an employee who left last month is a
        // last-month resign when only this month's pay-group calendar exists.
        [Fact]
        public void EmployeeWhoLeftLastMonthIsALastMonthResignWhenOnlyThisMonthsCalendarExists()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            string[] cleanup = { "DELETE FROM PGRP_TRX WHERE PAY_GROUP = 'R2PG1'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'R2ST1'" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run(
                "INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE) VALUES ('R2PG1', '2099', '209912', '2099-12-01', '2099-12-15', '2099-12-31')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_GROUP, HIRED_DATE, TERMINATION_DATE, LAST_PAYMENT_DATE) VALUES ('R2ST1', 'Left In November', 'R2PG1', '2099-11-03', '2099-11-20', '2099-11-20')");
            var run = new PayrollRunAdapter();
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/ePayroll/Payroll/process.aspx", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("S1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            context.Session["DbToken"] = Token;
            HttpContext.Current = context;
            // Library (DateFormat) reads appSettings, which Mono's web configuration cannot map without a host.
            FieldInfo configSystem = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
            object webConfig = configSystem.GetValue(null);
            try
            {
                run.OpenDB();
                configSystem.SetValue(null, Activator.CreateInstance(typeof(System.Configuration.ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true));
                Assert.Equal("S", run.FindEmployeeStatus(false, "209912", "M", "R2ST1"));
            }
            finally { configSystem.SetValue(null, webConfig); run.CloseDB(); HttpContext.Current = null; TestDatabase.Run(cleanup); db.CloseConnection(); }
        }

        // The payroll run's check before processing (PayrollRunAdapter.ValidateEmployeeBeforeProcess): a WEEKLY employee whose
        // pay group has neither the run's week nor week 1 in the period is reported as without pay group.
        [Fact]
        public void WeeklyEmployeeWithoutTheRunsWeekOrWeekOneIsReportedWithoutPayGroup()
        {
            string[] cleanup = { "DELETE FROM PGRP_TRX WHERE PAY_GROUP = 'WEEKLY' AND [YEAR] = '2099'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'R5WK1'" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run(
                "INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE, WEEKNUMBER) VALUES ('WEEKLY', '2099', '209912', '2099-12-08', '2099-12-11', '2099-12-14', 2)",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_GROUP, HIRED_DATE) VALUES ('R5WK1', 'Weekly Worker', 'WEEKLY', '2099-01-04')");
            var run = new PayrollRunAdapter();
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/ePayroll/Payroll/process.aspx", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("S1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            context.Session["DbToken"] = Token;
            HttpContext.Current = context;
            FieldInfo configSystem = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
            object webConfig = configSystem.GetValue(null);
            try
            {
                run.OpenDB();
                configSystem.SetValue(null, Activator.CreateInstance(typeof(System.Configuration.ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true));
                var employees = new DataTable();
                employees.Columns.Add("EMP_NO", typeof(string));
                employees.Rows.Add("R5WK1");
                DataSet problems = null;
                Assert.False(run.ValidateEmployeeBeforeProcess(employees, ref problems, "209912", "SINGAPORE", "N", false, "3"));
                Assert.Equal("R5WK1: Pay Group [WEEKLY] not found", run.ErrMsg);
            }
            finally { configSystem.SetValue(null, webConfig); run.CloseDB(); HttpContext.Current = null; TestDatabase.Run(cleanup); }
        }

        // The pay item setup's reload (PayhistoryAdapter.PAYITEM_SETUP_BYYEAR_Reload) saves the employee's and the employer's
        // voluntary CPF items, each under a code of its own.
        [Fact]
        public void PayItemReloadSavesTheEmployerVoluntaryCpfItemBesideTheEmployeeOne()
        {
            string[] cleanup = { "DELETE FROM PAYITEM_SETUP_BYYEAR WHERE [YEAR] = '2091'" };
            TestDatabase.Run(cleanup);
            PayrollSessionWith(NewPayrollToken());
            var login = (Lorrerex.WebUtil.LoginToken)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Lorrerex.WebUtil.LoginToken));
            login.Period = "209103";
            login.Year = "2091";
            HttpContext.Current.Session["LoginToken"] = login;
            var conn = new DbConnect();
            try
            {
                Assert.True(conn.OpenConnection(Token), conn.ErrMsg);
                var adapter = new PayhistoryAdapter();
                Assert.True(adapter.PAYITEM_SETUP_BYYEAR_Reload(ref conn), adapter.ErrMsg);
                DataTable items = TestDatabase.Read("SELECT PAYITEM, [DESC] FROM PAYITEM_SETUP_BYYEAR WHERE [YEAR] = '2091' AND PAYITEM LIKE 'VOLCPF%' ORDER BY PAYITEM");
                Assert.Equal(new[] { "VOLCPF_EE VOL EMPLOYEE CPF", "VOLCPF_ER VOL EMPLOYER CPF" }, items.Rows.Cast<DataRow>().Select(r => r["PAYITEM"] + " " + r["DESC"]));
            }
            finally { HttpContext.Current = null; conn.CloseConnection(); TestDatabase.Run(cleanup); }
        }

        private sealed class AppSettingsOnly : System.Configuration.Internal.IInternalConfigSystem
        {
            private readonly System.Collections.Specialized.NameValueCollection settings;
            public AppSettingsOnly(System.Collections.Specialized.NameValueCollection settings) { this.settings = settings; }
            public object GetSection(string configKey) { return configKey == "appSettings" ? settings : null; }
            public void RefreshConfig(string sectionName) { }
            public bool SupportsUserConfig { get { return false; } }
        }

        // The employee information adapter (EmpInfoAdapter.OpenDB) in a session without a database token opens the database
        // the application's settings name (SqlServer, SqlDatabase, SqlUser, SqlPassword).
        [Fact]
        public void EmployeeInfoOpensTheDatabaseOfTheApplicationSettingsWhenTheSessionHasNoToken()
        {
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/ePayroll/PayrollSetup/N_EMSDetails.aspx", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("S1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = context;
            FieldInfo configSystem = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
            object webConfig = configSystem.GetValue(null);
            configSystem.SetValue(null, new AppSettingsOnly(new System.Collections.Specialized.NameValueCollection
            {
                { "SqlServer", Token.Server }, { "SqlDatabase", Token.Database }, { "SqlUser", Token.User }, { "SqlPassword", Token.Id },
            }));
            var conn = new DbConnect();
            try
            {
                var adapter = new Lorrerex.eSolution.ePayroll.Adapters.Shared.EmpInfoAdapter();
                Assert.True(adapter.OpenDB(ref conn), adapter.ErrMsg + conn.ErrMsg);
                Assert.True(adapter.CloseDB(ref conn), adapter.ErrMsg);
            }
            finally { configSystem.SetValue(null, webConfig); HttpContext.Current = null; conn.CloseConnection(); }
        }

        // The report writer's code descriptions (ReportWriterAdapter.GetEmpDescriptionByCode): a job history's company
        // and job held read their descriptions from their own categories (CO1, OCU).
        [Fact]
        public void JobHistoryCompanyAndJobHeldReadTheirDescriptionsFromTheirCategories()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            string[] cleanup = { "DELETE FROM CODE WHERE CODE IN ('R2CO1', 'R2OC1') AND CATEGORY IN ('CO1', 'OCU')" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES ('R2CO1', 'Former Employer', 'CO1'), ('R2OC1', 'Welder', 'OCU')");
            try
            {
                var adapter = new ReportWriterAdapter();
                Assert.Equal("Former Employer", adapter.GetEmpDescriptionByCode(ref db, false, new ReportWriterProfileItem { ColumnName = "COMPANY_CODE", TableName = "JOB_HIS", FieldValue = "R2CO1" }));
                Assert.Equal("Welder", adapter.GetEmpDescriptionByCode(ref db, false, new ReportWriterProfileItem { ColumnName = "JOB_HELD", TableName = "JOB_HIS", FieldValue = "R2OC1" }));
            }
            finally { TestDatabase.Run(cleanup); db.CloseConnection(); }
        }

        // The pivot table report's split by cost centre (PivotTablesAdapter.splitCostCenter): each period's pay is shared by
        // that period's own allocation, the rounding remainder goes to the last share, a period without cost centres is logged,
        // and a second split on the same data set replaces its tables.
        [Fact]
        public void PivotSplitByCostCentreOverTwoPeriodsSharesEachPeriodsPayByItsOwnAllocation()
        {
            string emp = "PQ" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var p = new Dictionary<string, object> { { "@E", emp } };
            // the split empties the shared log: it is put back after it
            DataTable logged = TestDatabase.Read("SELECT ERRORDESCRIPTION FROM GLERRORLOG ORDER BY ID");
            TestDatabase.Run(p, "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME) VALUES (@E, 'Split Periods')",
                "INSERT INTO COSTCTR (EMPCODE, PERIOD, D_PERCENT, COST_CENTRE, CLASSIFICATION) VALUES (@E, '202601', 33.33, 'CC1', @E), (@E, '202601', 33.33, 'CC2', @E), (@E, '202601', 33.34, 'CC3', @E), (@E, '202602', 50, 'CC1', @E), (@E, '202602', 50, 'CC2', @E)");
            PayrollSessionWith(NewPayrollToken());
            var conn = new DbConnect();
            try
            {
                Assert.True(conn.OpenConnection(Token), conn.ErrMsg);
                var pay = new DataTable("PTResource");
                foreach (string c in new[] { "EMP_NO", "EMP_NAME", "NEW_IC", "COMPANY", "PERIOD", "PAYCODE", "AMOUNT", "COST_CENTRE", "COST_CENTRE_DESC", "D_PERCENT" }) pay.Columns.Add(c);
                foreach (string period in new[] { "202601", "202602", "202603" }) pay.Rows.Add(emp, "Split Periods", "", "DEMO", period, "BASIC", "10");
                conn.dbDataSet.Tables.Add(pay);
                var item = new Lorrerex.eSolution.ePayroll.Class.PayhisProfileItem { PeriodFrom = "202601", PeriodTo = "202603" };
                var adapter = new Lorrerex.eSolution.ePayroll.Adapter.PivotTablesAdapter();
                Assert.True(adapter.splitCostCenter(ref conn, false, item, "PT", pay), conn.ErrMsg);
                DataTable pt = conn.dbDataSet.Tables["PT"];
                Assert.Equal(new[] { "3.33", "3.33", "3.34" }, pt.Select("PERIOD = '202601'").Select(r => r["AMOUNT"].ToString()));
                Assert.Equal(new[] { "5.00", "5.00" }, pt.Select("PERIOD = '202602'").Select(r => r["AMOUNT"].ToString()));
                Assert.Contains(conn.dbDataSet.Tables["GLERRORLOG"].Rows.Cast<DataRow>(), r => string.Join(" ", r.ItemArray).Contains("Employee: " + emp + " And Period:202603"));
                Assert.True(adapter.splitCostCenter(ref conn, false, item, "PT", pay), conn.ErrMsg);
            }
            finally
            {
                HttpContext.Current = null;
                conn.CloseConnection();
                TestDatabase.Run(p, "DELETE FROM COSTCTR WHERE CLASSIFICATION = @E", "DELETE FROM EMPLOYEE WHERE EMP_NO = @E", "DELETE FROM GLERRORLOG");
                foreach (DataRow row in logged.Rows)
                    TestDatabase.Run(new Dictionary<string, object> { { "@D", row[0] } }, "INSERT INTO GLERRORLOG (ERRORDESCRIPTION) VALUES (@D)");
            }
        }

        private static void EPayrollSessionWith(PayrollToken token)
        {
            token.SCompanyCode = "ALL";
            token.SIsWageHIde = "N";
            PayrollSessionWith(token);
            var login = (Lorrerex.WebUtil.LoginToken)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Lorrerex.WebUtil.LoginToken));
            login.Period = "202403";
            login.Year = "2024";
            HttpContext.Current.Session["LoginToken"] = login;
            HttpContext.Current.Session["EPayrollToken"] = new Lorrerex.eSolution.ePayroll.EPayrollToken { SCompanyCode = "ALL", SIsWageHIde = "N", WQUERY = "", XQuery = "", QueryParamTRX = "" };
        }

        // The Indonesia variance report by department (PayHisVarianceAdapter): CPF wages of two employees in both periods
        // add into one row per period.
        [Fact]
        public void IndonesiaDepartmentVarianceAddsCpfWagesOfBothPeriodsIntoOneRow()
        {
            string[] cleanup = { "DELETE FROM P_HTRX WHERE DEPARTMENT = 'VRXD9'" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, DEPARTMENT, TRANSTYPE) VALUES " +
                "('209901', 'E', 'VRX1', 'CPF_WAGE', 1000, 0, 'VRXD9', 'WAGES'), ('209901', 'E', 'VRX2', 'CPF_WAGE', 500, 0, 'VRXD9', 'WAGES'), " +
                "('209902', 'E', 'VRX1', 'CPF_WAGE', 1100, 0, 'VRXD9', 'WAGES'), ('209902', 'E', 'VRX2', 'CPF_WAGE', 500, 0, 'VRXD9', 'WAGES')");
            PayrollToken token = NewPayrollToken();
            token.Country = "INDONESIA";
            EPayrollSessionWith(token);
            var conn = new DbConnect();
            try
            {
                Assert.True(conn.OpenConnection(Token), conn.ErrMsg);
                var item = new PayhisProfileItem { PeriodFrom = "209901", PeriodTo = "209902", Cycle = "E", Department = "VRXD9", Company = "DEMO" };
                DataSet ds = new Lorrerex.eSolution.ePayroll.Adapter.PayHisVarianceAdapter().OpenTrxTableByDepartment(ref conn, false, item, "VAR");
                DataRow row = Assert.Single(ds.Tables["VAR"].Select("PAYCODE = 'CPF_WAGE'"));
                Assert.Equal(1500m, Convert.ToDecimal(row["AMOUNT1"]));
                Assert.Equal(1600m, Convert.ToDecimal(row["AMOUNT2"]));
            }
            finally { HttpContext.Current = null; conn.CloseConnection(); TestDatabase.Run(cleanup); }
        }

        // The suspense salary report's period list (PaymentAdapter.GetPeriodArray): a pay change after the report period
        // gives no periods instead of looping for ever.
        [Fact]
        public void SuspensePeriodListOfAPayChangeAfterTheReportPeriodIsEmpty()
        {
            var task = System.Threading.Tasks.Task.Run(() => new Lorrerex.eSolution.ePayroll.Adapter.PaymentAdapter().GetPeriodArray("202602", "202601"));
            Assert.True(task.Wait(5000), "GetPeriodArray did not return");
            Assert.Empty(task.Result);
        }

        // Mail merge (MailMergeAdapter.OpenEmpTrxTableByMailMerge) with the same float field twice, of the employee and
        // of another table: both columns are filled.
        [Fact]
        public void MailMergeWithTheSameFloatFieldTwiceFillsBothColumns()
        {
            string[] cleanup = { "DELETE FROM REPORTDTL WHERE REPORTID = '99972'", "DELETE FROM EMPSERV WHERE EMP_NO = 'MMX1'", "DELETE FROM EMP_PROS WHERE EMP_NO = 'MMX1'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'MMX1'" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, BASE_WAGE) VALUES ('MMX1', 'Mail Merge One', 1234)",
                "INSERT INTO EMP_PROS (EMP_NO, CAREERID, IS_DELETE) VALUES ('MMX1', 1, '0')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, NEW_SALARY) VALUES ('MMX1', '202403', 2500)",
                "INSERT INTO REPORTDTL (REPORTID, FIELDID, DELFLAG, TABLENAME, COLUMNNAME, FIELDTYPE, CODEFLAG, COLUMNDESCR) VALUES " +
                "('99972', '1', '0', 'EMPLOYEE', 'EMP_NAME', 'NVARCHAR', '0', 'Name'), ('99972', '2', '0', 'EMPLOYEE', 'BASE_WAGE', 'FLOAT', '0', 'Base'), " +
                "('99972', '3', '0', 'EMPLOYEE', 'BASE_WAGE', 'FLOAT', '0', 'Base'), ('99972', '4', '0', 'EMPSERV', 'NEW_SALARY', 'FLOAT', '0', 'Salary'), " +
                "('99972', '5', '0', 'EMPSERV', 'NEW_SALARY', 'FLOAT', '0', 'Salary')");
            EPayrollSessionWith(NewPayrollToken());
            var conn = new DbConnect();
            try
            {
                Assert.True(conn.OpenConnection(Token), conn.ErrMsg);
                var adapter = new Lorrerex.eSolution.ePayroll.Adapter.MailMergeAdapter();
                Assert.True(adapter.OpenEmpTrxTableByMailMerge(ref conn, false, new ReportWriterProfileItem { ReportId = 99972, Period = "202403" }, "MAIL", "MMX1", null, "", "", "", "N"), adapter.ErrMsg + conn.ErrMsg);
                DataRow row = conn.dbDataSet.Tables["MAIL"].Rows.Find("MMX1");
                Assert.Equal("1234", row["EMPLOYEE_BASE_WAGE"].ToString());
                Assert.Equal("1234", row["EMPLOYEE_BASE_WAGE_2"].ToString());
                Assert.Equal("2500", row["EMPSERV_NEW_SALARY"].ToString());
                Assert.Equal("2500", row["EMPSERV_NEW_SALARY_4"].ToString());
            }
            finally { HttpContext.Current = null; conn.CloseConnection(); TestDatabase.Run(cleanup); }
        }

        // Pay history by company over several cycles (the full-month cycle list E','M): the MSO of both cycles is read.
        [Fact]
        public void PayHistoryMsoOfACycleListCountsEveryCycle()
        {
            string[] cleanup = { "DELETE FROM P_HTRX WHERE EMPCODE = 'PMS1'", "DELETE FROM YTDEMPL WHERE EMP_CODE = 'PMS1'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'PMS1'" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE) VALUES ('PMS1', 'Mso One', 'PMSCO')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', 'PMS1', 'PMSCO', 'BASIC', 'WAGES', 1000, 0), ('202601', 'M', 'PMS1', 'PMSCO', 'BASIC', 'WAGES', 1000, 0)",
                "INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, MSO, MSOADD) VALUES ('PMS1', '202601', 'E', 2, 0), ('PMS1', '202601', 'M', 3, 0)");
            PayrollToken token = NewPayrollToken();
            token.SIsWageHIde = "N";
            token.SCompanyCode = "PMSCO";
            PayrollSessionWith(token);
            HttpContext.Current.Session["LoginToken"] = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Lorrerex.WebUtil.LoginToken));
            try
            {
                DbConnect conn = new DbConnect();
                Assert.True(conn.OpenConnection(Token), conn.ErrMsg);
                var adp = new PayhistoryAdapter();
                var item = new PayhisProfileItem { Company = "PMSCO", PeriodFrom = "202601", PeriodTo = "202601", Cycle = "E','M", Printby = "Y" };
                typeof(PayhistoryAdapter).GetMethod("MSOANDMSOADDByPeriod", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(adp, new object[] { conn, item, null });
                DataTable mso = (DataTable)typeof(PayhistoryAdapter).GetField("dtMSOANDMSOADD", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(adp);
                conn.CloseConnection();
                Assert.Equal(5d, Convert.ToDouble(Assert.Single(mso.Select("GB='PMSCO'"))["MSO"]));
            }
            finally
            {
                HttpContext.Current = null;
                TestDatabase.Run(cleanup);
            }
        }

        // Pay history over the full-month cycle list E','M: an employee's total allowance stored twice in cycle E is refused.
        [Fact]
        public void PayHistoryOfACycleListRefusesATotalAllowanceStoredTwice()
        {
            string[] cleanup = { "DELETE FROM P_HTRX WHERE EMPCODE = 'PDA1'" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, AMT_EE) VALUES ('202601', 'E', 'PDA1', 'DEMO', 'TOTAL_ALLOWANCE', 100), ('202601', 'E', 'PDA1', 'DEMO', 'TOTAL_ALLOWANCE', 100)");
            DbConnect conn = new DbConnect();
            Assert.True(conn.OpenConnection(Token), conn.ErrMsg);
            try
            {
                var item = new PayhisProfileItem { PeriodFrom = "202601", PeriodTo = "202601", Cycle = "E','M", EmpNoFrom = "PDA1", EmpNoTo = "PDA1",
                    EmployeeList = new List<System.Web.UI.WebControls.ListItem> { new System.Web.UI.WebControls.ListItem("PDA1") } };
                Assert.Contains("PDA1", Assert.ThrowsAny<Exception>(() => new PayhistoryAdapter().ValidatePhtrxData(conn, false, item)).Message);
            }
            finally
            {
                conn.CloseConnection();
                TestDatabase.Run(cleanup);
            }
        }

        // Pay history by employee with the temporary employee list (PAYHIST_SQLTEMPEMP) and no employee picked: only the
        // employees of the list are loaded, not every employee of the period.
        [Fact]
        public void PayHistoryEmployeeListOfAllEmployeesKeepsToTheTempEmployeeList()
        {
            string[] cleanup = { "DELETE FROM EMPSERV WHERE EMP_NO IN ('PTE1', 'PTE2')", "DELETE FROM EMPLOYEE WHERE EMP_NO IN ('PTE1', 'PTE2')" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE) VALUES ('PTE1', 'Temp One', 'DEMO'), ('PTE2', 'Temp Two', 'DEMO')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, DEPARTMENT) VALUES ('PTE1', '202601', 'DEMO', 'ADM'), ('PTE2', '202601', 'DEMO', 'ADM')");
            PayrollToken token = NewPayrollToken();
            token.SIsWageHIde = "N";
            token.SCompanyCode = "ALL";
            token.IsUserLogin = "1";
            PayrollSessionWith(token);
            HttpContext.Current.Session["EPayrollToken"] = new Lorrerex.eSolution.ePayroll.EPayrollToken { SCompanyCode = "ALL", SIsWageHIde = "N", WQUERY = "", XQuery = "", QueryParamEMP = "" };
            try
            {
                DbConnect conn = new DbConnect();
                Assert.True(conn.OpenConnection(Token), conn.ErrMsg);
                var item = new PayhisProfileItem { Company = "DEMO", PeriodFrom = "202601", PeriodTo = "202601", Cycle = "E", Printby = "E", EmpNoFrom = "", EmpNoTo = "", ShowNRIC = "1", ExcludeIR21 = "0" };
                string sqlTempEmp = "DECLARE @TEMPEMP TABLE (EMP_NO VARCHAR(12)) \r\n INSERT INTO @TEMPEMP SELECT 'PTE1'";
                var adapter = new PayhistoryAdapter();
                Assert.True(adapter.OpenEmpTable(ref conn, false, "EMPTABLE", item, true, sqlTempEmp, false, null), adapter.ErrMsg + conn.ErrMsg);
                DataTable emp = conn.dbDataSet.Tables["EMPTABLE"];
                conn.CloseConnection();
                Assert.Equal(new[] { "PTE1" }, emp.Select("EMP_NO LIKE 'PTE%'").Select(r => r["EMP_NO"].ToString().Trim()).ToArray());
            }
            finally
            {
                HttpContext.Current = null;
                TestDatabase.Run(cleanup);
            }
        }

        // Pay history exported by company: only the companies of the report's paging are read, not every company paid.
        [Fact]
        public void PayHistoryCompanyExportKeepsToThePagedCompanies()
        {
            string[] cleanup = { "DELETE FROM P_HTRX WHERE EMPCODE = 'PEX1'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'PEX1'" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE) VALUES ('PEX1', 'Export One', 'PEXA')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', 'PEX1', 'PEXA', 'BASIC', 'WAGES', 1000, 0), " +
                "('202601', 'E', 'PEX1', 'PEXB', 'BASIC', 'WAGES', 2000, 0), ('202601', 'E', 'PEX1', 'PEXA', 'GROSS_WAGE', '', 1000, 0), ('202601', 'E', 'PEX1', 'PEXB', 'GROSS_WAGE', '', 2000, 0)");
            PayrollToken token = NewPayrollToken();
            token.SIsWageHIde = "N";
            token.SCompanyCode = "ALL";
            token.IsUserLogin = "1";
            PayrollSessionWith(token);
            HttpContext.Current.Session["LoginToken"] = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Lorrerex.WebUtil.LoginToken));
            var paging = new DataTable();
            paging.Columns.Add("Index", typeof(int));
            paging.Columns.Add("CmpCode");
            paging.Rows.Add(0, "PEXA");
            HttpContext.Current.Session["EPayrollToken"] = new Lorrerex.eSolution.ePayroll.EPayrollToken { SCompanyCode = "PEXA", SIsWageHIde = "N", WQUERY = "", XQuery = "", ReportPaging = paging };
            try
            {
                DbConnect conn = new DbConnect();
                Assert.True(conn.OpenConnection(Token), conn.ErrMsg);
                var item = new PayhisProfileItem { Company = "PEXA", PeriodFrom = "202601", PeriodTo = "202601", Cycle = "E", Printby = "Y", ExportFlag = "1", ExcludeLeave = true, EmpNoFrom = "", EmpNoTo = "" };
                var adapter = new PayhistoryAdapter();
                Assert.True(adapter.OpenTempPaymentTable(ref conn, false, "PAYTABLE", "PAYTABLE2", item), adapter.ErrMsg + conn.ErrMsg);
                DataTable temp = conn.dbDataSet.Tables["TEMP"];
                conn.CloseConnection();
                Assert.Equal(new[] { "PEXA" }, temp.Select("EMPCODE='PEX1'").Select(r => r["COMPANY"].ToString().Trim()).Distinct().ToArray());
            }
            finally
            {
                HttpContext.Current = null;
                TestDatabase.Run(cleanup);
            }
        }

        // IRAS pay history export (the employee-list overload) of an employee whose number holds an apostrophe: the pay is read,
        // and as the employee has nett wages, the CPF wage rows are listed though they are nought; his salary of the cycles is
        // the FULL BASIC row.
        [Fact]
        public void PayHistoryIrasExportOfAnEmployeeWithAnApostropheInTheNumber()
        {
            string[] cleanup = { "DELETE FROM P_HTRX WHERE EMPCODE = 'O''PI1'", "DELETE FROM YTDEMPL WHERE EMP_CODE = 'O''PI1'", "DELETE FROM EMPSERV WHERE EMP_NO = 'O''PI1'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'O''PI1'" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE) VALUES ('O''PI1', 'Iras O''Neil', 'DEMO')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', 'O''PI1', 'DEMO', 'BASIC', 'WAGES', 1000, 0), ('202601', 'E', 'O''PI1', 'DEMO', 'NETT WAGE', '', 1000, 0)",
                "INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, CPFOWWAGE, CPFAWWAGE, ACTUAL_AW_PAID, OTWAGE) VALUES ('O''PI1', '202601', 'E', 0, 0, 0, 0)",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY) VALUES ('O''PI1', '202601', 'DEMO', 1000)");
            PayrollToken token = NewPayrollToken();
            token.SIsWageHIde = "N";
            token.SCompanyCode = "DEMO";
            token.Country = "SINGAPORE";
            token.IsUserLogin = "1";
            PayrollSessionWith(token);
            HttpContext.Current.Session["LoginToken"] = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Lorrerex.WebUtil.LoginToken));
            HttpContext.Current.Session["EPayrollToken"] = new Lorrerex.eSolution.ePayroll.EPayrollToken { SCompanyCode = "DEMO", SIsWageHIde = "N", WQUERY = "", XQuery = "", QueryParamEMP = "" };
            // The average gross wage reads appSettings, which Mono's web configuration cannot map without a host.
            FieldInfo configSystem = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
            object webConfig = configSystem.GetValue(null);
            configSystem.SetValue(null, Activator.CreateInstance(typeof(System.Configuration.ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true));
            try
            {
                DbConnect conn = new DbConnect();
                Assert.True(conn.OpenConnection(Token), conn.ErrMsg);
                var item = new PayhisProfileItem { Company = "DEMO", PeriodFrom = "202601", PeriodTo = "202612", Cycle = "E','M", Printby = "E", ExportFlag = "1",
                    Module = "IRAS", ExcludeLeave = true, EmpNoFrom = "O'PI1", EmpNoTo = "O'PI1", EmployeeList = new List<System.Web.UI.WebControls.ListItem> { new System.Web.UI.WebControls.ListItem("O'PI1") } };
                var adapter = new PayhistoryAdapter();
                Assert.True(adapter.OpenTempPaymentTable(ref conn, false, "PAYTABLE", "PAYTABLE2", item, true, false, eo: null), adapter.ErrMsg + conn.ErrMsg);
                DataTable temp = conn.dbDataSet.Tables["TEMP"], pay2 = conn.dbDataSet.Tables["PAYTABLE2"];
                conn.CloseConnection();
                Assert.Single(temp.Select("EMPCODE='O''PI1' AND PAYCODE='BASIC'"));
                Assert.Single(pay2.Select("EMP_NO='O''PI1' AND PAYCODE='CPF ORDINARY WAGES'"));
                Assert.Single(pay2.Select("EMP_NO='O''PI1' AND PAYCODE='FULL BASIC'"));
            }
            finally
            {
                configSystem.SetValue(null, webConfig);
                HttpContext.Current = null;
                TestDatabase.Run(cleanup);
            }
        }

        // TORMENEX pay history exception report: a new hire with two career records is listed once.
        [Fact]
        public void PayExceptionListsANewHireWithTwoCareerRecordsOnce()
        {
            string[] cleanup = { "DELETE FROM EMP_PROS WHERE EMP_NO = 'PXC1'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'PXC1'" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANYCODE) VALUES ('PXC1', 'Two Careers', '2026-01-15', 'DEMO')",
                "INSERT INTO EMP_PROS (EMP_NO, CAREERID, PAY_EFFECTIVE_DATE, NEW_SALARY, IS_DELETE) VALUES ('PXC1', 1, '2026-01-15', 3000, '0'), ('PXC1', 2, '2026-01-20', 3500, '0')");
            PayrollToken token = NewPayrollToken();
            token.SIsWageHIde = "N";
            PayrollSessionWith(token);
            try
            {
                DbConnect conn = new DbConnect();
                Assert.True(conn.OpenConnection(Token), conn.ErrMsg);
                var item = new PayhisProfileItem { PeriodFrom = "202601", PeriodTo = "202601", EmpNoFrom = "PXC1", EmpNoTo = "PXC1" };
                Assert.True(new PayhistoryAdapter().OpenPayExceptionTable(ref conn, false, "PX", item), conn.ErrMsg);
                DataTable px = conn.dbDataSet.Tables["PX"];
                conn.CloseConnection();
                Assert.Equal(1, px.Rows.Count);
            }
            finally
            {
                HttpContext.Current = null;
                TestDatabase.Run(cleanup);
            }
        }

        // The pay history's period check: December to the January of the year after next is more than 12 months.
        [Fact]
        public void PayHistoryPeriodRangeOverTwelveMonthsIsRefused()
        {
            var adp = new PayhistoryAdapter();
            Assert.True(adp.ComparePeriod("202403", "202502"));
            Assert.False(adp.ComparePeriod("202412", "202601"));
        }

        // Transposed pay history with YTD: a month without amount (null) counts as 0 instead of failing the report.
        [Fact]
        public void PayHistoryYearToDateOfAMonthWithoutAmount()
        {
            PayrollSessionWith(NewPayrollToken());
            try
            {
                var src = new DataTable();
                src.Columns.Add("DEPARTMENT"); src.Columns.Add("PAYCODE"); src.Columns.Add("PAYCODE_SORT");
                src.Columns.Add("AMOUNT1", typeof(double)); src.Columns.Add("AMOUNT2", typeof(double));
                src.Rows.Add("D1", "BASIC", "BASIC", DBNull.Value, 100d);
                DataTable result = new PayhistoryAdapter().GenerateTransposedTable(src, "T", "DEPARTMENT", new List<string>(), "202601", "202602", true, false, null, null);
                Assert.Equal(100d, (double)Assert.Single(result.Select("PERIOD='202602'"))["YTD_BASIC_(BASIC)"]);
            }
            finally
            {
                HttpContext.Current = null;
            }
        }

        // Grouped payment summary (payroll report by category, OpenBankTrxTablebyGB1JEFF): a group whose first row is a
        // positive cash payment, and a group whose cash goes negative after another employee's OTHER payment.
        [Fact]
        public void PaymentSummaryByGroupKeepsCashInCashAndAddsANegativeCashToOther()
        {
            string[] cleanup = { "DELETE FROM BANKTRX WHERE EMP_NO IN ('JF1', 'JF2', 'JF3')", "DELETE FROM EMPSERV WHERE EMP_NO IN ('JF1', 'JF2', 'JF3')", "DELETE FROM EMPLOYEE WHERE EMP_NO IN ('JF1', 'JF2', 'JF3')" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME) VALUES ('JF1', 'Pay One'), ('JF2', 'Pay Two'), ('JF3', 'Pay Three')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, CATEGORY) VALUES ('JF1', '202403', 'JFA'), ('JF2', '202403', 'JFB'), ('JF3', '202403', 'JFB')",
                "INSERT INTO BANKTRX (EMP_NO, PERIOD, CYCLE, BANK_ID, BANK_AC_NO, TRAN_AMT) VALUES ('JF1', '202403', 'E', 'CASH', '', 500), " +
                "('JF2', '202403', 'E', 'GIFT', '', 30), ('JF3', '202403', 'E', 'CASH', '', -50)");
            PayrollToken token = NewPayrollToken();
            EPayrollSessionWith(token);
            try
            {
                var conn = new DbConnect();
                Assert.True(conn.OpenConnection(Token), conn.ErrMsg);
                var item = new PayrollProfileItem { Period = "202403", Cycle = "E", GB1 = "CATEGORY", GB2 = "", EmpNoFrom = "JF1", EmpNoTo = "JF3", DepFromTo = "" };
                var adapter = new PayrollAdapter();
                Assert.True(adapter.OpenBankTrxTablebyGB1JEFF(ref conn, false, item, "PAYTABLE"), adapter.ErrMsg + conn.ErrMsg);
                DataTable pay = conn.dbDataSet.Tables["PAYTABLE"];
                conn.CloseConnection();
                Func<string, string, DataRow> bucket = (g, n) => pay.Select("GB1 LIKE '" + g + "%' AND NAME = '" + n + "'").First();
                Assert.Equal(500m, (decimal)bucket("JFA", "CASH")["AMOUNT"]);
                Assert.Equal(1, (int)bucket("JFA", "CASH")["COUNT"]);
                Assert.Equal(0m, (decimal)bucket("JFA", "OTHER")["AMOUNT"]);
                Assert.Equal(-20m, (decimal)bucket("JFB", "OTHER")["AMOUNT"]);
                Assert.Equal(2, (int)bucket("JFB", "OTHER")["COUNT"]);
            }
            finally
            {
                HttpContext.Current = null;
                TestDatabase.Run(cleanup);
            }
        }

        // Grouped payment summary (OpenBankTrxTablebyGB1JEFF) of an employee whose number holds an apostrophe, paid in cash.
        [Fact]
        public void PaymentSummaryByGroupCountsTheCashOfAnEmployeeWithAnApostropheInTheNumber()
        {
            string[] cleanup = { "DELETE FROM BANKTRX WHERE EMP_NO = 'JF''4'", "DELETE FROM EMPSERV WHERE EMP_NO = 'JF''4'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'JF''4'" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME) VALUES ('JF''4', 'Pay O''Neil')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, CATEGORY) VALUES ('JF''4', '202403', 'JFC')",
                "INSERT INTO BANKTRX (EMP_NO, PERIOD, CYCLE, BANK_ID, BANK_AC_NO, TRAN_AMT) VALUES ('JF''4', '202403', 'E', 'CASH', '', 200)");
            EPayrollSessionWith(NewPayrollToken());
            try
            {
                var conn = new DbConnect();
                Assert.True(conn.OpenConnection(Token), conn.ErrMsg);
                var item = new PayrollProfileItem { Period = "202403", Cycle = "E", GB1 = "CATEGORY", GB2 = "", EmpNoFrom = "JF'4", EmpNoTo = "JF'4", DepFromTo = "" };
                var adapter = new PayrollAdapter();
                Assert.True(adapter.OpenBankTrxTablebyGB1JEFF(ref conn, false, item, "PAYTABLE"), adapter.ErrMsg + conn.ErrMsg);
                DataTable pay = conn.dbDataSet.Tables["PAYTABLE"];
                conn.CloseConnection();
                Assert.Equal(200m, (decimal)pay.Select("GB1 LIKE 'JFC%' AND NAME = 'CASH'").First()["AMOUNT"]);
            }
            finally
            {
                HttpContext.Current = null;
                TestDatabase.Run(cleanup);
            }
        }

        // The pay history's bank, cash and cheque columns by employee (PayhistoryAdapter.LoadEmpBankCashCheqAmt) give the bank
        // transfer of an employee whose number holds an apostrophe.
        [Fact]
        public void PayHistoryBankAmountOfAnEmployeeWithAnApostropheInTheNumber()
        {
            string[] cleanup = { "DELETE FROM BANKTRX WHERE EMP_NO = 'O''BC1'", "DELETE FROM EMPSERV WHERE EMP_NO = 'O''BC1'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'O''BC1'" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME) VALUES ('O''BC1', 'Bank O''Neil')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD) VALUES ('O''BC1', '202403')",
                "INSERT INTO BANKTRX (EMP_NO, PERIOD, CYCLE, BANK_ID, TRAN_AMT) VALUES ('O''BC1', '202403', 'E', '7339', 800)");
            PayrollSessionWith(NewPayrollToken());
            try
            {
                var conn = new DbConnect();
                Assert.True(conn.OpenConnection(Token), conn.ErrMsg);
                var results = new DataTable();
                results.Columns.Add("EMPCODE");
                results.Columns.Add("PERIOD");
                results.Columns.Add("TOTAL", typeof(double));
                results.Rows.Add("O'BC1", "202403", 800d);
                new PayhistoryAdapter().LoadEmpBankCashCheqAmt(ref conn, new PayhisProfileItem { Printby = "E", fieldname = "EMPCODE", Cycle = "E" }, ref results, "", "", false);
                conn.CloseConnection();
                Assert.Equal(800d, (double)results.Rows[0]["BANK AMOUNT"]);
            }
            finally
            {
                HttpContext.Current = null;
                TestDatabase.Run(cleanup);
            }
        }

        // Indonesian payroll report without grouping (OpenTrxTableByFilter): the employee's only earning row (basic)
        // already holds his loan when his JKN share comes.
        [Fact]
        public void IndonesianPayrollReportKeepsTheEmployeeJknWhenNoEarningRowIsFree()
        {
            string[] cleanup = { "DELETE FROM P_HTRX WHERE EMPCODE = 'JK1'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'JK1'", "DELETE FROM ALLOWNCE WHERE ALLOW_CODE = 'JKLOAN'" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME) VALUES ('JK1', 'Jkn One')",
                "INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC], IS_FUND) VALUES ('JKLOAN', '2024', 'Loan', 'F')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, DEPARTMENT, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202403', 'E', 'JK1', 'DEMO', 'JKD', 'BASIC', 'WAGES', 3000, 0), " +
                "('202403', 'E', 'JK1', 'DEMO', 'JKD', 'JKLOAN', 'ALLOW', -100, 0), ('202403', 'E', 'JK1', 'DEMO', 'JKD', 'JKN', 'WAGES', -30, 0)");
            PayrollToken token = NewPayrollToken();
            token.Country = "INDONESIA";
            EPayrollSessionWith(token);
            HttpContext.Current.Session["ExcludeZeroStaff"] = "0";
            HttpContext.Current.Session["Param3"] = new Dictionary<string, object>
            {
                { "FromEmployee", "JK1" }, { "ToEmployee", "JK1" }, { "EmployeeIn", "SELECT 'JK1'" }, { "FROMTODEP", "" }, { "FROMTOCST", "" },
                { "Period", "202403" }, { "Cycle", "E" }, { "@HideWage", "" }, { "@XQuery", "" }, { "@UQuery", "" }, { "@IsEncrypt", "" },
            };
            try
            {
                var conn = new DbConnect();
                Assert.True(conn.OpenConnection(Token), conn.ErrMsg);
                var item = new PayrollProfileItem { Period = "202403", Cycle = "E", GB1 = "", GB2 = "", EmpNoFrom = "JK1", EmpNoTo = "JK1", EmployeeIn = "SELECT 'JK1'",
                    DepFromTo = "", CstFromTo = "", Country = "INDONESIA", isNonPayrollItem = "1" };
                var adapter = new PayrollAdapter();
                Assert.True(adapter.OpenTrxTableByFilter(ref conn, false, item, "TRXTABLE", "SUMTABLE", "ADTABLE", "COMTOTAL", "ADTOTAL", ""), adapter.ErrMsg + conn.ErrMsg);
                DataTable trx = conn.dbDataSet.Tables["TRXTABLE"];
                conn.CloseConnection();
                Assert.Equal(-30m, (decimal)Assert.Single(trx.Select("EMPCODE = 'JK1' AND DEDUCTION = 'Employee JKN'"))["AMOUNT2"]);
            }
            finally
            {
                HttpContext.Current = null;
                TestDatabase.Run(cleanup);
            }
        }

        // Pay history API salary row (ProcessSalary) of an employee with rest-day pay but no OTAMT wage row.
        [Fact]
        public void PayHistoryApiSalaryCountsRestDayPayWithoutAnOvertimeWageRow()
        {
            var table = new DataTable();
            foreach (System.ComponentModel.PropertyDescriptor prop in System.ComponentModel.TypeDescriptor.GetProperties(typeof(Lorrerex.eSolution.ePayroll.Adapter.Salary)))
                if (prop.Name != "Allowances") table.Columns.Add(prop.DisplayName, prop.PropertyType);
            var ytd = new DataTable();
            foreach (string c in new[] { "EMP_NO", "PERIOD", "CYCLE" }) ytd.Columns.Add(c);
            foreach (string c in new[] { "AWCPFEMPER", "OWCPFEMPER", "AWCPFEMPEE", "OWCPFEMPEE" }) ytd.Columns.Add(c, typeof(decimal));
            ytd.Rows.Add("RD1", "202603", "E", 0m, 0m, 0m, 0m);
            var restDay = new DataTable();
            restDay.Columns.Add("EMP_NO"); restDay.Columns.Add("PERIOD"); restDay.Columns.Add("CYCLE"); restDay.Columns.Add("AMT_EE", typeof(decimal));
            restDay.Rows.Add("RD1", "202603", "E", 120m);
            DataRow row = table.NewRow();
            new PayrollAdapter().ProcessSalary("202603", null, null, null, null, ytd.Rows[0], null, null, restDay, null, ref row, null);
            Assert.Equal(120f, Convert.ToSingle(row["OT_AMT"]));
        }

        // Service point award prorated by days (method 1), 26 working days in March: hired on the 28th; left on the 31st;
        // hired on the 11th and left on the 20th.
        [Fact]
        public void ServicePointProrationStaysWithinTheWorkingDays()
        {
            var award = new Lorrerex.eSolution.ePayroll.Adapter.ServicePointModel { Amount = 50, CalcuationMethod = "A", ProrateMethod = "1", WorkingDay = 26, Period = "202603", Cycle = "E" };
            var staff = new List<Lorrerex.eSolution.ePayroll.Adapter.ServicePointEmpModel>
            {
                new Lorrerex.eSolution.ePayroll.Adapter.ServicePointEmpModel { EmpNo = "SP1", ServicePoint = 2, HiredDate = new DateTime(2026, 3, 28), TerminationDate = new DateTime(1900, 1, 1) },
                new Lorrerex.eSolution.ePayroll.Adapter.ServicePointEmpModel { EmpNo = "SP2", ServicePoint = 2, HiredDate = new DateTime(2020, 1, 1), TerminationDate = new DateTime(2026, 3, 31) },
                new Lorrerex.eSolution.ePayroll.Adapter.ServicePointEmpModel { EmpNo = "SP3", ServicePoint = 2, HiredDate = new DateTime(2026, 3, 11), TerminationDate = new DateTime(2026, 3, 20) },
            };
            // The payroll core library reads appSettings (DateFormat): the test's own settings stand in.
            FieldInfo configSystem = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
            object webConfig = configSystem.GetValue(null);
            configSystem.SetValue(null, Activator.CreateInstance(typeof(System.Configuration.ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true));
            try { new PayrollAdapter().CalculateServicePoint(award, staff, null); }
            finally { configSystem.SetValue(null, webConfig); }
            Assert.Equal(0m, staff[0].NettAmt);
            Assert.Equal(100m, staff[1].NettAmt);
            Assert.Equal(38.46m, staff[2].NettAmt);
        }

        // ReportWriterAdapter (006, ReportWriterAdapter.BackPayCrud.cs SubCount): without the mend the GB1+GB2-only row is counted
        // into the D1/S1/U1/T1 entry (one row, count 2) and the row with an apostrophe in GB1 is dropped from the counts.
        [Fact]
        public void ReportGroupCountsKeepShallowGroupsAndApostrophesApart()
        {
            var dt = new DataTable("EMPTRAX");
            foreach (string c in new[] { "GB1", "GB2", "GB3", "GB4" }) dt.Columns.Add(c);
            dt.Rows.Add("D1", "S1", "U1", "T1");
            dt.Rows.Add("D1", "S1", "", "");
            dt.Rows.Add("O'NEIL", "S1", "", "");
            var db = new DbConnect();
            typeof(ReportWriterAdapter).GetMethod("SubCount", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new ReportWriterAdapter(), new object[] { db, dt });
            DataTable counts = db.dbDataSet.Tables["dtSubCount"];
            Assert.Equal(3, counts.Rows.Count);
            Assert.All(counts.Rows.Cast<DataRow>(), r => Assert.Equal(1, (int)r["Count"]));
        }

        // ReportWriterAdapter (006, ReportWriterAdapter.ReportDetail.cs GetCycleIn): without the mend the report column's cycle M is
        // left out of the in-list because its text appears inside the default cycle M2.
        [Fact]
        public void ReportCycleListKeepsACycleThatIsPartOfAnother()
        {
            var columns = new DataTable();
            columns.Columns.Add("Cycle");
            columns.Rows.Add("M");
            string cycles = (string)typeof(ReportWriterAdapter).GetMethod("GetCycleIn", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new ReportWriterAdapter(), new object[] { columns, "M2" });
            Assert.Equal("M2','M", cycles);
        }

        // The YTD report grouped by one field, Singapore (YTDDtlAdapterNew.OpenTrxTableByGB1). Without the mend
        // a rest-day pay whose type has no PPARA_RD row (Sort null) throws FormatException and the report fails.
        [Fact]
        public void YtdByGroupListsARestDayPayWhoseTypeHasNoRestDaySetting()
        {
            string[] cleanup = { "DELETE FROM P_HTRX WHERE EMPCODE = 'YTDRD1'", "DELETE FROM EMPSERV WHERE EMP_NO = 'YTDRD1'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'YTDRD1'" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME) VALUES ('YTDRD1', 'Rest Day One')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, DEPARTMENT, NEW_SALARY) VALUES ('YTDRD1', '209901', 'RDD9', 2000)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('209901', 'M', 'YTDRD1', 'BASIC', 'WAGES', 2000, 0), " +
                "('209901', 'M', 'YTDRD1', 'RDNOSET9', 'RESTDAY', 150, 0)");
            PayrollToken token = NewPayrollToken();
            token.Country = "SINGAPORE";
            EPayrollSessionWith(token);
            var conn = new DbConnect();
            try
            {
                Assert.True(conn.OpenConnection(Token), conn.ErrMsg);
                var item = new PayrollProfileItem { Period = "209901", Period2 = "209901", CurrentPeriod = "209901", Cycle = "M", GB1 = "DEPARTMENT", GB2 = "",
                    EmpNoFrom = "YTDRD1", EmpNoTo = "YTDRD1", EmployeeIn = "'YTDRD1'", isNonPayrollItem = "1" };
                var adapter = new Lorrerex.eSolution.ePayroll.Adapter.YTDDtlAdapterNew();
                Assert.True(adapter.OpenTrxTableByGB1(ref conn, false, item, "TRXTABLE", "SUMTABLE", "ADTABLE", "COMTOTAL", "ADTOTAL"), adapter.ErrMsg);
                DataRow row = Assert.Single(conn.dbDataSet.Tables["TRXTABLE"].Select("AMOUNT1 = 150"));
                Assert.Equal(150m, Convert.ToDecimal(row["AMOUNT1"]));
            }
            finally { HttpContext.Current = null; conn.CloseConnection(); TestDatabase.Run(cleanup); }
        }

        // The CPF PAL files (019 csWebCPFReturnPal, csWebCPFReturnPalVol, GetCPFACT): an empty fund account with the exclude
        // flag gives an empty account. Without the mends it threw ArgumentOutOfRangeException.
        [Fact]
        public void CpfPalFundAccountMayBeEmpty()
        {
            Func<Type, object, string, bool, string> cpfAct = (type, adp, act, excludeS) => (string)type
                .GetMethod("GetCPFACT", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(adp, new object[] { act, excludeS });
            var pal = typeof(Lorrerex.eSolution.ePayroll.Adapter.csWebCPFReturnPal);
            var palVol = typeof(Lorrerex.eSolution.ePayroll.Adapter.csWebCPFReturnPalVol);
            Assert.Equal("", cpfAct(pal, Activator.CreateInstance(pal), "", true));
            Assert.Equal("", cpfAct(palVol, Activator.CreateInstance(palVol), "", true));
        }

        // The time card report (019 TimeCardWeb.cs, csWebRptTimeCard.LoadTimeCard_Thet). Without the mend the summary query
        // has no department filter, so the employee of the department left out is listed too.
        [Fact]
        public void TimeCardSummaryListsOnlyTheChosenDepartments()
        {
            string[] cleanup =
            {
                "DELETE FROM TIMECARD WHERE EMP_NO IN ('TCDEP1', 'TCDEP2')", "DELETE FROM EMPLOYEE WHERE EMP_NO IN ('TCDEP1', 'TCDEP2')",
            };
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            try
            {
                TestDatabase.Run(cleanup);
                TestDatabase.Run(
                    "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, DEPARTMENT_CODE, HIRED_DATE) VALUES ('TCDEP1', 'Card One', 'DEMO', 'TCDA', '2020-01-01'), ('TCDEP2', 'Card Two', 'DEMO', 'TCDB', '2020-01-01')",
                    "INSERT INTO TIMECARD (RUNSEQ, EMP_NO, TRANS_DATE, TOT_HR, T10_HR, Period) VALUES (1, 'TCDEP1', '2091-01-05', 8, 8, '209101'), (2, 'TCDEP2', '2091-01-05', 8, 8, '209101')");
                var item = new Lorrerex.eSolution.ePayroll.Adapter.TimeCardItem
                {
                    FromEmployee = "TCDEP1", ToEmployee = "TCDEP2", FromDate = new DateTime(2091, 1, 1), ToDate = new DateTime(2091, 1, 31),
                    Department = "'TCDA'", GroupBy = "DEP", Code = "DEPARTMENT_CODE", ReportType = "SUMMARY", SortBy = "EMPLOYEENO",
                };
                var adapter = new Lorrerex.eSolution.ePayroll.Adapter.csWebRptTimeCard();
                Assert.True(adapter.LoadTimeCard_Thet(ref db, item), adapter.ErrMsg);
                DataTable rows = db.dbDataSet.Tables["TBLRPTTIMECARD"];
                Assert.Equal(new[] { "TCDEP1" }, rows.Rows.Cast<DataRow>().Select(r => r["EMPLOYEENO"].ToString().Trim()).ToArray());
            }
            finally
            {
                TestDatabase.Run(cleanup);
                db.CloseConnection();
            }
        }

        // The new year's income tax table (019 UtilityPayRoll.InitializeIncomeTax, the Indonesian new-year step). Without
        // the mend it deletes every company's INCOMETB rows of the year but copies back only the Indonesian ones, so a
        // Singapore company's row of that year is lost.
        [Fact]
        public void IndonesianIncomeTaxNewYearKeepsOtherCountriesRows()
        {
            string[] cleanup =
            {
                "DELETE FROM INCOMETB WHERE COMPANY_CODE = 'ITSGCO'", "DELETE FROM COMPANIES_COUNTRIES WHERE CompanyCode = 'ITSGCO'",
            };
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            try
            {
                TestDatabase.Run(cleanup);
                TestDatabase.Run(
                    "INSERT INTO COMPANIES_COUNTRIES (CompanyCode, Country) VALUES ('ITSGCO', 'SINGAPORE')",
                    "INSERT INTO INCOMETB (COMPANY_CODE, [YEAR], FORWHAT, FM_AMOUNT, TO_AMOUNT, _PERCENT) VALUES ('ITSGCO', '2091', 'TAX', 0, 1000, 5)");
                int rows = 0;
                var adapter = new Lorrerex.eSolution.ePayroll.Adapter.UtilityPayRoll();
                Assert.True(adapter.InitializeIncomeTax(ref db, 2091, ref rows), adapter.ErrMsg);
                Assert.Equal(1, Read("SELECT ID FROM INCOMETB WHERE COMPANY_CODE = 'ITSGCO' AND [YEAR] = '2091'").Rows.Count);
            }
            finally
            {
                TestDatabase.Run(cleanup);
                db.CloseConnection();
            }
        }

        // The 019 report adapters (csReportFlex.GetDataConnToken) connect as the site's web.config says (SQL, its server and
        // login): those settings stand in for it while run runs, with a login of period 202601 and company DEMO.
        private static T ReportFlexSession<T>(Func<DbConnect, T> run)
        {
            PayrollSessionWith(NewPayrollToken());
            FieldInfo configSystem = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
            object webConfig = configSystem.GetValue(null);
            object clientConfig = Activator.CreateInstance(typeof(System.Configuration.ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true);
            configSystem.SetValue(null, clientConfig);
            var conn = new DbConnect();
            try
            {
                var config = (System.Configuration.Configuration)clientConfig.GetType().GetProperty("Configuration", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(clientConfig);
                var settings = ((System.Configuration.AppSettingsSection)config.GetSection("appSettings")).Settings;
                settings.Add("ConnectionType", "SQL"); settings.Add("SqlServer", Token.Server); settings.Add("SqlUser", Token.User); settings.Add("SqlPassword", Token.Id); settings.Add("DefaultCompany", "DEMO");
                settings.Add("PromptDebugInfo", "F"); settings.Add("DebugFilePath", "");
                var login = (Lorrerex.WebUtil.LoginToken)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Lorrerex.WebUtil.LoginToken));
                login.Period = "202601";
                HttpContext.Current.Session["LoginToken"] = login;
                HttpContext.Current.Session["EPayrollToken"] = new Lorrerex.eSolution.ePayroll.EPayrollToken { SCompanyCode = "DEMO", Country = "SINGAPORE", SUserId = "ADMIN", SIsWageHIde = "N", WQUERY = "", XQuery = "" };
                Assert.True(conn.OpenConnection(Token), conn.ErrMsg);
                return run(conn);
            }
            finally { configSystem.SetValue(null, webConfig); HttpContext.Current = null; conn.CloseConnection(); }
        }

        // The labour survey (019 csWebRptLabourSurvey.LoadData, the labour market survey of Report/WebRptLabourSurvey and of
        // format 2's Part 4 counts): an employee of the test's own runs the survey for January 2026 as at 31/01/2026,
        // the user's filter (uQuery) keeping him alone, his occupation mapped to column 3, his tenure to COL_VAL1.
        private static DataTable LabourSurveyCounts(Dictionary<string, object> p, DateTime sick1, DateTime sick2)
        {
            return ReportFlexSession(conn => new Lorrerex.eSolution.ePayroll.Adapter.csWebRptLabourSurvey().LoadData(ref conn, new DateTime(2026, 1, 1), new DateTime(2026, 1, 31),
                new DateTime(2026, 1, 31), sick1, sick2, " AND EMPLOYEE.EMP_NO = '" + p["EMP"] + "'", "").Tables["LMSTable"]);
        }

        private static void LabourSurveyEmployee(Dictionary<string, object> p, string hired)
        {
            TestDatabase.Run(p, "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE, APY_MSG) VALUES (@OCU, 'SURVEY OCCUPATION', 'OCU', 1, 'COL_VAL3'), (@TEN, 'SURVEY TENURE', 'TEN', 1, 'COL_VAL1')",
                "INSERT INTO EMPLOYMT (EMP_NO, TENURE_SERV) VALUES (@EMP, @TEN)",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANYCODE, FUND_LEVY, OCCUPATION_CODE) VALUES (@EMP, 'SURVEY TAN', '" + hired + "', 'DEMO', 'CLASS1', @OCU)");
        }

        private static readonly string[] LabourSurveyCleanup = { "DELETE FROM LEAV_TRX WHERE EMPCODE = @EMP", "DELETE FROM EMPLOYMT WHERE EMP_NO = @EMP", "DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", "DELETE FROM CODE WHERE CODE IN (@OCU, @TEN) AND CATEGORY IN ('OCU', 'TEN')" };

        // csWebRptLabourSurvey (Part 4.1): hired on 15/01/2026, in the report period and before the as-at date, still
        // employed, he is in service on 31/01/2026 in column 3 as in columns 1 and 2. Without the mend Part4_1_Col3 is 0
        // (column 3 asked for a hire on or before the period's first day).
        [Fact]
        public void LabourSurveyCountsAnEmployeeHiredInThePeriodInPartFourColumnThree()
        {
            string id = new Random().Next(10000, 99999).ToString();
            var p = new Dictionary<string, object> { { "EMP", "LSA" + id }, { "OCU", "LSO" + id }, { "TEN", "LST" + id } };
            TestDatabase.Run(p, LabourSurveyCleanup);
            try
            {
                LabourSurveyEmployee(p, "2026-01-15");
                DataTable counts = LabourSurveyCounts(p, new DateTime(2026, 1, 1), new DateTime(2026, 1, 31));
                Assert.Equal(1, Convert.ToInt32(counts.Rows[0]["Part4_1_Col3"]));
            }
            finally { TestDatabase.Run(p, LabourSurveyCleanup); }
        }

        // csWebRptLabourSurvey (Part 4.4): his sick leave of 10/12/2025 falls in the sick-leave range chosen (December
        // 2025), not in the report period (January 2026): he counts for column 3's sick leave. Without the mend
        // Part4_4a1_Col3 and Part4_4b1_Col3 are 0 (column 3 took the report period's dates).
        [Fact]
        public void LabourSurveyCountsColumnThreeSickLeaveInTheSickLeaveRange()
        {
            string id = new Random().Next(10000, 99999).ToString();
            var p = new Dictionary<string, object> { { "EMP", "LSB" + id }, { "OCU", "LSO" + id }, { "TEN", "LST" + id } };
            TestDatabase.Run(p, LabourSurveyCleanup);
            try
            {
                LabourSurveyEmployee(p, "2020-01-01");
                TestDatabase.Run(p, "INSERT INTO LEAV_TRX (EMPCODE, LEAVE_CODE, [DATE], [DAY]) VALUES (@EMP, 'SICK', '2025-12-10', 2)");
                DataTable counts = LabourSurveyCounts(p, new DateTime(2025, 12, 1), new DateTime(2025, 12, 31));
                Assert.Equal("1|2", Convert.ToInt32(counts.Rows[0]["Part4_4a1_Col3"]) + "|" + Convert.ToInt32(counts.Rows[0]["Part4_4b1_Col3"]));
            }
            finally { TestDatabase.Run(p, LabourSurveyCleanup); }
        }

        // The code list (019 csWebRptCodeFlex, Report/WebRptCodeFlex): the user ticks a group of the code list but none of
        // its categories: there is nothing to list and the template runs without data. Without the mend LoadData throws
        // (Substring of the empty category list) and the page shows no report.
        [Fact]
        public void CodeListWithAGroupTickedAndNoCategoryGivesNoData()
        {
            var tree = new System.Web.UI.WebControls.TreeView();
            var group = new System.Web.UI.WebControls.TreeNode("G1", "G1") { Checked = true };
            group.ChildNodes.Add(new System.Web.UI.WebControls.TreeNode("GENDER", "GENDER"));
            tree.Nodes.Add(group);
            Assert.Null(ReportFlexSession(conn => new Lorrerex.eSolution.ePayroll.Adapter.csWebRptCodeFlex().LoadData(ref conn, tree, false)));
        }

        // The allowance import (019 csWebExportMod.ProcessFileImportAllowance, the process of an ALLOWANCE template on
        // AddOn/WebImportModOS, its field codes in the catalog's spelling, as the template page lists them): the uploaded
        // file's start date heading reads "From [dd/mm/yyyy]", and the import reads that column as the others. Without the
        // mend the heading's bracket ends the column name in the SQL that reads the column, and the import stops at
        // "Invalid data for column From [dd/mm/yyyy]".
        [Fact]
        public void AllowanceImportReadsAColumnWhoseHeadingHoldsABracket()
        {
            string t = "IAB" + new Random().Next(10000, 99999), table = "IMPFL_ADMIN_" + t;
            string[] cleanup = { "IF OBJECT_ID('" + table + "') IS NOT NULL DROP TABLE " + table, "DELETE FROM EMP_ALW WHERE EMP_NO = '" + t + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + t + "'", "DELETE FROM ALLOWNCE WHERE ALLOW_CODE = '" + t + "'", "DELETE FROM IMPORTTRXDT WHERE TEMPID = '" + t + "'",
                "DELETE FROM IMPORTTRXHD WHERE TEMPID = '" + t + "'", "DELETE FROM IMPFLLOG WHERE TEMPID = '" + t + "'" };
            TestDatabase.Run(cleanup);
            try
            {
                TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE) VALUES ('" + t + "', 'IMPORT TAN', 'DEMO')",
                    "INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC]) VALUES ('" + t + "', '2026', 'IMPORT ALLOWANCE')",
                    "INSERT INTO IMPORTTRXHD (TEMPID, TEMPTYPEID, TEMPNAME, TEMPFORMAT, TEMPISACTIVE) VALUES ('" + t + "', 'ALLOWANCE', 'ALLOWANCE IMPORT', 'dd/MM/yyyy', 'T')",
                    "INSERT INTO IMPORTTRXDT (TEMPID, COLUMNSEQ, COLUMNDESC, FIELDCODE) VALUES ('" + t + "', 0, 'Employee', 'emp_no'), ('" + t + "', 1, 'Allowance', 'allow_code'), " +
                    "('" + t + "', 2, 'From', 'effdate'), ('" + t + "', 3, 'To', 'enddate'), ('" + t + "', 4, 'Amount', 'amt')",
                    "INSERT INTO IMPFLLOG (TEMPID, IMPFILENAME, TempTable, IsProcess, StatusFile) VALUES ('" + t + "', '" + t + ".csv', '" + table + "', 'F', 'UPLOADED')",
                    "CREATE TABLE " + table + " ([Employee] NVARCHAR(255), [Allowance] NVARCHAR(255), [From [dd/mm/yyyy]]] NVARCHAR(255), [To] NVARCHAR(255), [Amount] NVARCHAR(255))",
                    "INSERT INTO " + table + " VALUES ('" + t + "', '" + t + "', '2026-01-01', '2026-12-31', '123.45')");
                string result = ReportFlexSession(conn => Lorrerex.eSolution.ePayroll.Adapter.csWebExportMod.ProcessFileImportAllowance(t, null));
                Assert.DoesNotContain("Invalid data for column", result);
            }
            finally { TestDatabase.Run(cleanup); }
        }

        // The YTD report (YTDDtlAdapterNew.OpenTrxTableByFilter, YTD payroll report without grouping). Without the mend
        // of YTDDtlAdapterNew.TrxByFilter.cs the employee's only earning row (basic) already holds his loan when his EPF share comes,
        // and the Employee EPF amount is silently dropped.
        [Fact]
        public void YtdPayrollReportKeepsTheEmployeeEpfWhenNoEarningRowIsFree()
        {
            string[] cleanup = { "DELETE FROM P_HTRX WHERE EMPCODE = 'YE1'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'YE1'", "DELETE FROM ALLOWNCE WHERE ALLOW_CODE = 'YELOAN'" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME) VALUES ('YE1', 'Epf One')",
                "INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC], IS_FUND) VALUES ('YELOAN', '2024', 'Loan', 'F')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, DEPARTMENT, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202403', 'E', 'YE1', 'DEMO', 'YED', 'BASIC', 'WAGES', 3000, 0), " +
                "('202403', 'E', 'YE1', 'DEMO', 'YED', 'YELOAN', 'ALLOW', -100, 0), ('202403', 'E', 'YE1', 'DEMO', 'YED', 'EPF_EMP', 'WAGES', 330, 0)");
            PayrollToken token = NewPayrollToken();
            EPayrollSessionWith(token);
            try
            {
                var conn = new DbConnect();
                Assert.True(conn.OpenConnection(Token), conn.ErrMsg);
                var item = new PayrollProfileItem { Period = "202403", Period2 = "202403", Cycle = "E", GB1 = "", GB2 = "", EmpNoFrom = "YE1", EmpNoTo = "YE1", EmployeeIn = "SELECT 'YE1'",
                    DepFromTo = "", CstFromTo = "", isNonPayrollItem = "1" };
                var adapter = new Lorrerex.eSolution.ePayroll.Adapter.YTDDtlAdapterNew();
                Assert.True(adapter.OpenTrxTableByFilter(ref conn, false, item, "TRXTABLE", "SUMTABLE", "ADTABLE", "COMTOTAL", "ADTOTAL"), adapter.ErrMsg + conn.ErrMsg);
                DataTable trx = conn.dbDataSet.Tables["TRXTABLE"];
                conn.CloseConnection();
                Assert.Equal(330m, (decimal)Assert.Single(trx.Select("EMPCODE = 'YE1' AND DEDUCTION = 'Employee EPF'"))["AMOUNT2"]);
            }
            finally
            {
                HttpContext.Current = null;
                TestDatabase.Run(cleanup);
            }
        }

        // The YTD report (YTDDtlAdapterNew.OpenBankTrxTablebyGB1, YTD payroll report grouped by category). Without the
        // mend of YTDDtlAdapterNew.BankTrx.cs an employee paid in cash in two months of the range is counted twice in his group.
        [Fact]
        public void YtdPaymentSummaryByGroupCountsAnEmployeeOnceOverSeveralMonths()
        {
            string[] cleanup = { "DELETE FROM BANKTRX WHERE EMP_NO IN ('YB1', 'YB2')", "DELETE FROM EMPSERV WHERE EMP_NO IN ('YB1', 'YB2')", "DELETE FROM EMPLOYEE WHERE EMP_NO IN ('YB1', 'YB2')" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME) VALUES ('YB1', 'Ytd Pay One'), ('YB2', 'Ytd Pay Two')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, CATEGORY) VALUES ('YB1', '202403', 'YBA'), ('YB1', '202404', 'YBA'), ('YB2', '202403', 'YBA'), ('YB2', '202404', 'YBA')",
                "INSERT INTO BANKTRX (EMP_NO, PERIOD, CYCLE, BANK_ID, BANK_AC_NO, TRAN_AMT) VALUES ('YB1', '202403', 'E', 'CASH', '', 500), " +
                "('YB2', '202403', 'E', 'CASH', '', 300), ('YB1', '202404', 'E', 'CASH', '', 500), ('YB2', '202404', 'E', 'CASH', '', 300)");
            PayrollToken token = NewPayrollToken();
            EPayrollSessionWith(token);
            try
            {
                var conn = new DbConnect();
                Assert.True(conn.OpenConnection(Token), conn.ErrMsg);
                var item = new PayrollProfileItem { Period = "202403", Period2 = "202404", Cycle = "E", GB1 = "CATEGORY", GB2 = "", EmpNoFrom = "YB1", EmpNoTo = "YB2", EmployeeIn = "SELECT 'YB1' UNION SELECT 'YB2'", DepFromTo = "" };
                var adapter = new Lorrerex.eSolution.ePayroll.Adapter.YTDDtlAdapterNew();
                Assert.True(adapter.OpenBankTrxTablebyGB1(ref conn, false, item, "PAYTABLE"), adapter.ErrMsg + conn.ErrMsg);
                DataTable pay = conn.dbDataSet.Tables["PAYTABLE"];
                conn.CloseConnection();
                DataRow cash = Assert.Single(pay.Select("GB1 LIKE 'YBA%' AND NAME = 'CASH'"));
                Assert.Equal(1600m, (decimal)cash["AMOUNT"]);
                Assert.Equal(2, (int)cash["COUNT"]);
            }
            finally
            {
                HttpContext.Current = null;
                TestDatabase.Run(cleanup);
            }
        }

        // The YTD report (YTDDtlAdapterNew.OpenTrxTableByGB2, Indonesian YTD payroll report grouped by department and
        // category). Without the mend of YTDDtlAdapterNew.TrxByGB2.cs the Employer JKN row keeps the raw department code and forms
        // a group of its own, apart from the employee's other rows.
        [Fact]
        public void IndonesianYtdReportByTwoGroupsLabelsEmployerJknLikeTheOtherRows()
        {
            string[] cleanup = { "DELETE FROM P_HTRX WHERE EMPCODE = 'YG1'", "DELETE FROM EMPSERV WHERE EMP_NO = 'YG1'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'YG1'",
                "DELETE FROM [CODE] WHERE [CODE] IN ('YGD', 'YGC')" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME) VALUES ('YG1', 'Group One')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, DEPARTMENT, CATEGORY, COMPANY) VALUES ('YG1', '202403', 'YGD', 'YGC', 'DEMO')",
                "INSERT INTO [CODE] ([CODE], [DESC], CATEGORY) VALUES ('YGD', 'Dept G', 'DEP'), ('YGC', 'Cat G', 'CAT')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, DEPARTMENT, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202403', 'E', 'YG1', 'DEMO', 'YGD', 'BASIC', 'WAGES', 3000, 0), " +
                "('202403', 'E', 'YG1', 'DEMO', 'YGD', 'JKN', 'WAGES', 30, 40)");
            PayrollToken token = NewPayrollToken();
            token.Country = "INDONESIA";
            EPayrollSessionWith(token);
            try
            {
                var conn = new DbConnect();
                Assert.True(conn.OpenConnection(Token), conn.ErrMsg);
                var item = new PayrollProfileItem { Period = "202403", Period2 = "202403", Cycle = "E", GB1 = "DEPARTMENT", GB2 = "CATEGORY",
                    EmpNoFrom = "YG1", EmpNoTo = "YG1", EmployeeIn = "SELECT 'YG1'", DepFromTo = "", CstFromTo = "", Country = "INDONESIA", isNonPayrollItem = "1" };
                var adapter = new Lorrerex.eSolution.ePayroll.Adapter.YTDDtlAdapterNew();
                Assert.True(adapter.OpenTrxTableByGB2(ref conn, false, item, "TRXTABLE", "SUMTABLE", "ADTABLE", "COMTOTAL", "ADTOTAL"), adapter.ErrMsg + conn.ErrMsg);
                DataTable trx = conn.dbDataSet.Tables["TRXTABLE"];
                conn.CloseConnection();
                DataRow basic = Assert.Single(trx.Select("EMPCODE = 'YG1' AND EARNING = 'Basic Salary'"));
                DataRow jkn = Assert.Single(trx.Select("EMPCODE = 'YG1' AND EARNING = 'Employer JKN'"));
                Assert.Equal("YGD(Dept G)", basic["GB1"]);
                Assert.Equal(basic["GB1"], jkn["GB1"]);
                Assert.Equal(basic["GB2"], jkn["GB2"]);
            }
            finally
            {
                HttpContext.Current = null;
                TestDatabase.Run(cleanup);
            }
        }
}
}
