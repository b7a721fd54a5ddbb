using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FlexCel.Core;
using Lorrerex.eSolution.ePayroll.Adapters.Bank;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace Lorrerex.Tests
{
    // The bank file adapters of 006: the XML bank file builder (BankExportEngine.GenerateBankXML) and the
    // bank submission listing filled from a FlexCel template (BankExportModal.GenerateReport).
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
    }
}
