using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FlexCel.Core;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.InterfaceReport.Application;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Adapters.Bank;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace Lorrerex.Tests
{
    // The bank file adapters of 006: the XML bank file builder (BankExportEngine.GenerateBankXML) and the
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
        public void GiroXmlFilePutsTheHeaderAndOneTransactionBlockPerEmployeeUnderThePaymentInfo()
        {
            XDocument doc = new BankExportEngine().GenerateBankXML(GiroFile());

            XElement root = doc.Root;
            Assert.Equal("Document", root.Name.LocalName);
            Assert.Equal("urn:iso:std:iso:20022:tech:xsd:pain.001.001.03", root.Attribute("Xmlns").Value);
            XElement init = root.Element("CstmrCdtTrfInitn");
            Assert.Equal("GIRO202403", init.Element("GrpHdr").Element("MsgId").Value);
            XElement pmtInf = init.Element("PmtInf");
            Assert.Equal("0721234567", pmtInf.Element("DbtrAcct").Element("Id").Element("Othr").Element("Id").Value);
            List<XElement> txs = pmtInf.Elements("CdtTrfTxInf").ToList();
            Assert.Equal(2, txs.Count);
            XElement amount = txs[0].Element("Amt").Element("InstdAmt");
            Assert.Equal("1500.50", amount.Value);
            Assert.Equal("SGD", amount.Attribute("Ccy").Value);
            Assert.Equal(new[] { "TAN AH KOW", "LIM MEI" }, txs.Select(t => t.Element("Cdtr").Element("Nm").Value).ToArray());
            Assert.Equal("2222222222", txs[1].Element("CdtrAcct").Element("Id").Element("Othr").Element("Id").Value);
        }

        [Fact]
        public void GiroXmlFileWithoutVersionOrWithAnUnknownTransactionPositionIsRefused()
        {
            BankExportXMLBase noVersion = GiroFile();
            noVersion.XmlVersion = " ";
            Assert.Equal("Invalid XML Version!", Assert.Throws<Exception>(() => new BankExportEngine().GenerateBankXML(noVersion)).Message);

            BankExportXMLBase noPosition = GiroFile();
            noPosition.TransactionStartingTagPosition = "";
            Assert.Equal("Invalid Transaction Postion Tag!", Assert.Throws<Exception>(() => new BankExportEngine().GenerateBankXML(noPosition)).Message);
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
    
        private static readonly DbToken Token = new DbToken { Server = "127.0.0.1,1433", Database = "DEMO", User = "epayroll", Id = "ePayroll#2026", DbSource = 1 };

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
