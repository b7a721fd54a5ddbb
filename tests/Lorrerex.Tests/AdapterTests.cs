using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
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
}
}
