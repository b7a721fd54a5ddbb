using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Xml.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapters.Bank;
using Lorrerex.eSolution.ePayroll.BankExport.Controllers;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    // The bank export engine of 006 beyond the GIRO text file (AdapterTests): the XML payment file
    // (BankExportEngine.processBankExportXML) from the bank's template.
    public class BankExportTests
    {

        private static void Run(DbConnect db, params string[] sql)
        {
            foreach (string s in sql)
                Assert.True(db.ExecuteNonQuery(s, false), db.ErrMsg);
        }

        private static void InSession(Action action)
        {
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/ePayroll/Bank/Default.aspx", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("S1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            context.Session["DbToken"] = Token;
            HttpContext.Current = context;
            try { action(); }
            finally { HttpContext.Current = null; }
        }

        private static string[] TextFile(StaticParams sp, out string error)
        {
            DbConnect conn = new DbConnect();
            Assert.True(conn.OpenConnection(Token), conn.ErrMsg);
            MemoryStream file = new BankExportEngine().processBankExport(sp, ref conn);
            error = conn.ErrMsg;
            return file == null ? null : Encoding.UTF8.GetString(file.ToArray()).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

        // The claim GIRO run (CLMGIRO "1") pays the approved claims not yet paid, marks them paid in
        // the period, and leaves the unapproved ones; an account paid by bank without an account
        // number stops the file with the employee named.
        [Fact]
        public void ClaimGiroPaysTheApprovedClaimsOfThePeriodAndAMissingAccountNumberStopsTheFile()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            string[] cleanup =
            {
                "DELETE FROM MEDICAL WHERE EMPCODE IN ('CLM1', 'CLM2')", "DELETE FROM EMP_BNK WHERE EMP_NO IN ('CLM1', 'CLM2')",
                "DELETE FROM EMPLOYEE WHERE EMP_NO IN ('CLM1', 'CLM2')", "DELETE FROM COMPANIES WHERE CompanyCode = 'CLMCO'",
            };
            Run(db, cleanup);
            Run(db,
                "INSERT INTO COMPANIES (CompanyCode, CompanyName) VALUES ('CLMCO', 'Claim Test Pte Ltd')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, PAY_GROUP, COMPANYCODE) VALUES ('CLM1', 'Tan Ah Kow', 'S1234567D', 'PG', 'CLMCO'), ('CLM2', 'Lim Mei', 'S7654321A', 'PG', 'CLMCO')",
                "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_) VALUES ('CLM1', '7171', '081', '1111111111', 100), ('CLM2', '7339', '501', '2222222222', 100)",
                "INSERT INTO MEDICAL (EMPCODE, CLAIM_APPROVED, APPROVED_DATE, EMPLOYER_AMOUNT) VALUES ('CLM1', 1, '2024-03-10', 120.5), ('CLM1', 1, '2024-03-12', 30), ('CLM2', 0, NULL, 99)");
            try
            {
                InSession(() =>
                {
                    var sp = new StaticParams { CSelectCompany = "CLMCO", CPeriod = "202403", PBankCode = "DBS", Cycle = 0, CLMGIRO = "1", LoginCycle = "M", DateEdit1 = new DateTime(2024, 3, 28) };
                    string error;
                    string[] lines = TextFile(sp, out error);
                    Assert.True(lines != null, error);
                    Assert.Equal(3, lines.Length);
                    Assert.Equal("1" + "1111111111".PadRight(15) + "TAN AH KOW".PadRight(30) + "00000150.50" + "CLM1", lines[1].TrimEnd());
                    Assert.Equal("9" + "0000001" + "0000000015050" + "000001111111111", lines[2]);
                    DataTable paid = new DataTable();
                    Assert.True(db.OpenTable("SELECT EMPCODE FROM MEDICAL WHERE PERIOD_TO_TRANSFER = '202403' AND ALLW_DED_CODE = '$CLMGIRO' AND TRANSFER_TO_PAYROLL = 1", paid), db.ErrMsg);
                    Assert.Equal(new[] { "CLM1", "CLM1" }, paid.Rows.Cast<DataRow>().Select(r => r["EMPCODE"].ToString().Trim()).ToArray());

                    Run(db, "UPDATE EMP_BNK SET BANK_AC_NO = '' WHERE EMP_NO = 'CLM1'");
                    Assert.Null(TextFile(sp, out error));
                    Assert.Contains("CLM1", error);
                });
            }
            finally
            {
                Run(db, cleanup);
                db.CloseConnection();
            }
        }

        [Fact]
        public void XmlFileHasTheHeaderTagsAndOneTransactionPerPaidAccountUnderItsPosition()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            string[] cleanup =
            {
                "DELETE FROM BANKTRX WHERE EMP_NO IN ('XML1', 'XML2')", "DELETE FROM EMP_BNK WHERE EMP_NO IN ('XML1', 'XML2')",
                "DELETE FROM EMPLOYEE WHERE EMP_NO IN ('XML1', 'XML2')", "DELETE FROM COMPANIES WHERE CompanyCode = 'XMLCO'",
                "DELETE FROM OUTDSK_D WHERE CODE = 'UOBXML'",
            };
            Run(db, cleanup);
            Run(db,
                "INSERT INTO COMPANIES (CompanyCode, CompanyName) VALUES ('XMLCO', 'Xml Test Pte Ltd')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, PAY_GROUP, COMPANYCODE) VALUES ('XML1', 'Tan Ah Kow', 'S1234567D', 'PG', 'XMLCO'), ('XML2', 'Lim Mei', 'S7654321A', 'PG', 'XMLCO')",
                "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_) VALUES ('XML1', '7171', '081', '1111111111', 100), ('XML2', '7339', '501', '2222222222', 100)",
                "INSERT INTO BANKTRX (EMP_NO, PERIOD, CYCLE, BANK_ID, BANK_AC_NO, TRAN_AMT, BANK_AMT) VALUES ('XML1', '202403', 'M', '7171', '1111111111', 1200, 1200), " +
                "('XML2', '202403', 'M', '7339', '2222222222', 750.25, 750.25)",
                "INSERT INTO OUTDSK_D (CODE, FIELDTYPE, FORMULA_CODE, [VALUE], NUMFORMAT, [DESC]) VALUES " +
                "('UOBXML', 'X0', NULL, '1.0|UTF-8', NULL, NULL), ('UOBXML', 'X1', NULL, 'urn:test', NULL, NULL), ('UOBXML', 'X2', NULL, 'CstmrCdtTrfInitn', NULL, NULL), " +
                "('UOBXML', 'X3', NULL, 'CdtTrfTxInf', NULL, NULL), ('UOBXML', 'X4', NULL, '<PmtInf>', NULL, NULL), ('UOBXML', 'X5', NULL, '<PmtId><EndToEndId>', NULL, NULL), " +
                "('UOBXML', 'H01', 'CONAME', NULL, NULL, '<GrpHdr><InitgPty><Nm>'), ('UOBXML', 'H02', NULL, 'SAL{PERIOD}', NULL, '<PmtInf><PmtInfId>'), " +
                "('UOBXML', 'D01', 'EMPCODE', NULL, NULL, '<PmtId><EndToEndId>'), ('UOBXML', 'D02', 'NETT', NULL, '0.00', '<Amt><InstdAmt>'), ('UOBXML', 'D03', 'EMPNAME', NULL, NULL, '<Cdtr><Nm>')");
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/ePayroll/Bank/Default.aspx", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("S1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            context.Session["DbToken"] = Token;
            HttpContext.Current = context;
            try
            {
                var sp = new StaticParams { CSelectCompany = "XMLCO", CPeriod = "202403", PBankCode = "UOBXML", Cycle = 0 };
                DbConnect conn = new DbConnect();
                Assert.True(conn.OpenConnection(Token), conn.ErrMsg);
                MemoryStream file = new BankExportEngine().processBankExportXML(sp, conn);
                Assert.NotNull(file);
                XDocument doc = XDocument.Parse(Encoding.ASCII.GetString(file.ToArray()));
                XNamespace ns = "urn:test";

                XElement root2 = doc.Root.Element(ns + "CstmrCdtTrfInitn");
                Assert.Equal("XML TEST PTE LTD", root2.Element(ns + "GrpHdr").Element(ns + "InitgPty").Element(ns + "Nm").Value.ToUpper());
                XElement pmtInf = root2.Element(ns + "PmtInf");
                // The period placeholder is filled for this bank.
                Assert.Equal("SAL202403", pmtInf.Element(ns + "PmtInfId").Value);
                var trx = pmtInf.Elements(ns + "CdtTrfTxInf").Select(t => t.Element(ns + "PmtId").Element(ns + "EndToEndId").Value + " " +
                    t.Element(ns + "Amt").Element(ns + "InstdAmt").Value + " " + t.Element(ns + "Cdtr").Element(ns + "Nm").Value).ToArray();
                Assert.Equal(new[] { "XML1 1200.00 Tan Ah Kow", "XML2 750.25 Lim Mei" }, trx);
            }
            finally
            {
                HttpContext.Current = null;
                Run(db, cleanup);
                db.CloseConnection();
            }
        }

        [Fact]
        public void BankListingAskedForByEmployeeNumberComesInEmployeeCodeOrder()
        {
            var dt = new DataTable();
            dt.Columns.Add("EMPCODE");
            dt.Columns.Add("EMP_NAME");
            dt.Columns.Add("BANK_AC_NO");
            dt.Rows.Add("E003", "Alice", "111");
            dt.Rows.Add("E001", "Carol", "333");
            dt.Rows.Add("E002", "Bob", "222");

            DataTable byNo = new Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports.BankExportModal(dt,
                Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports.BankExportModal.Sorting.EmployeeNo).AllList;

            Assert.Equal(new[] { "E001", "E002", "E003" }, byNo.Rows.Cast<DataRow>().Select(r => r["EMPCODE"].ToString()).ToArray());
        }

        // The XML payment file stops, as the text file does, when an account paid by bank has no
        // account number: no file, and the message naming the employee is on the caller's
        // connection (the page shows DBConn.ErrMsg).
        [Fact]
        public void XmlFileWithAnAccountMissingItsNumberStopsAndTellsTheCallerWhichEmployee()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            string[] cleanup =
            {
                "DELETE FROM BANKTRX WHERE EMP_NO IN ('XMN1', 'XMN2')", "DELETE FROM EMP_BNK WHERE EMP_NO IN ('XMN1', 'XMN2')",
                "DELETE FROM EMPLOYEE WHERE EMP_NO IN ('XMN1', 'XMN2')", "DELETE FROM COMPANIES WHERE CompanyCode = 'XMNCO'",
            };
            Run(db, cleanup);
            Run(db,
                "INSERT INTO COMPANIES (CompanyCode, CompanyName) VALUES ('XMNCO', 'Xml Missing Pte Ltd')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, PAY_GROUP, COMPANYCODE) VALUES ('XMN1', 'Tan Ah Kow', 'S1234567D', 'PG', 'XMNCO'), ('XMN2', 'Lim Mei', 'S7654321A', 'PG', 'XMNCO')",
                "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_) VALUES ('XMN1', '7171', '081', '1111111111', 100), ('XMN2', '7339', '501', '', 100)",
                "INSERT INTO BANKTRX (EMP_NO, PERIOD, CYCLE, BANK_ID, BANK_AC_NO, TRAN_AMT, BANK_AMT) VALUES ('XMN1', '202403', 'M', '7171', '1111111111', 1200, 1200), " +
                "('XMN2', '202403', 'M', '7339', '', 750.25, 750.25)");
            try
            {
                InSession(() =>
                {
                    var sp = new StaticParams { CSelectCompany = "XMNCO", CPeriod = "202403", PBankCode = "UOBXML", Cycle = 0 };
                    DbConnect conn = new DbConnect();
                    Assert.True(conn.OpenConnection(Token), conn.ErrMsg);
                    Assert.Null(new BankExportEngine().processBankExportXML(sp, conn));
                    Assert.Contains("Bank account number is empty for employee(s): XMN2", conn.ErrMsg);
                    conn.CloseConnection();
                });
            }
            finally
            {
                Run(db, cleanup);
                db.CloseConnection();
            }
        }
    }
}
