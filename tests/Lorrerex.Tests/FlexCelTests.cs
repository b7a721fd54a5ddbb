using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using IEpayroll.Interfaces;
using IEpayroll.Models;
using IEpayroll.Report;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace Lorrerex.Tests
{
    // The program's FlexCel reports of IEpayroll: the bonus payout report (EpayrollInterface -> ReportFlexGenerator)
    // and the labour market survey export (LabourMarketFileGenerator.GenerateLMSReport).
    public class FlexCelTests
    {
        [Fact]
        public void BonusPayoutReportRepeatsTheDtMainBandPerEmployeeAndFillsTheValues()
        {
            string template = Path.Combine(Path.GetTempPath(), "bonus" + Guid.NewGuid().ToString("N") + ".xlsx");
            var wb = new XSSFWorkbook();
            ISheet sheet = wb.CreateSheet("Bonus");
            sheet.CreateRow(0).CreateCell(0).SetCellValue("<#CompanyName>");
            sheet.GetRow(0).CreateCell(1).SetCellValue("<#UserID>");
            IRow band = sheet.CreateRow(2);
            band.CreateCell(0).SetCellValue("<#dtMain.EmpNo>");
            band.CreateCell(1).SetCellValue("<#dtMain.Name>");
            band.CreateCell(2).SetCellValue("<#dtMain.BonusAmount>");
            sheet.CreateRow(3).CreateCell(0).SetCellValue("Employees: <#dtMain.#RowCount>");
            IName name = wb.CreateName();
            name.NameName = "__dtMain__";
            name.RefersToFormula = "Bonus!$A$3:$C$3";
            using (var fs = File.Create(template)) wb.Write(fs);

            var rows = new List<IBonusPayoutModel>
            {
                new BonusPayoutModel { EmpNo = "E001", Name = "TAN AH KOW", BonusAmount = 1500.5m },
                new BonusPayoutModel { EmpNo = "E002", Name = "LIM MEI", BonusAmount = 800m },
            };
            ExcelFile xls = new ReportFlexGenerator { UserID = "ADMIN" }.GenerateReport(rows,
                new InputModel { COMPANYNAME = "ACME PTE LTD", TEMPLATE_FILENAME_AND_PATH = template });

            var ms = new MemoryStream();
            xls.Save(ms, TFileFormats.Xlsx);
            ISheet back = new XSSFWorkbook(new MemoryStream(ms.ToArray())).GetSheetAt(0);
            Assert.Equal("ACME PTE LTD", back.GetRow(0).GetCell(0).StringCellValue);
            Assert.Equal("ADMIN", back.GetRow(0).GetCell(1).StringCellValue);
            Assert.Equal(new[] { "E001", "TAN AH KOW" }, new[] { back.GetRow(2).GetCell(0).StringCellValue, back.GetRow(2).GetCell(1).StringCellValue });
            Assert.Equal(1500.5, back.GetRow(2).GetCell(2).NumericCellValue);
            Assert.Equal("LIM MEI", back.GetRow(3).GetCell(1).StringCellValue);
            Assert.Equal(800, back.GetRow(3).GetCell(2).NumericCellValue);
            Assert.Equal("Employees: 2", back.GetRow(4).GetCell(0).StringCellValue);
            File.Delete(template);
        }

        [Fact]
        public void LabourMarketPdfExportWritesOnePagePerVisibleSheetWithTheCellText()
        {
            var xls = new XlsFile(3, true);
            xls.SetCellValue(1, 1, "Part 1");
            xls.ActiveSheet = 2;
            xls.SetCellValue(1, 1, "Hidden part");
            xls.Workbook.SetSheetHidden(1, SheetState.Hidden);
            xls.ActiveSheet = 3;
            xls.SetCellValue(1, 1, "Annex A");
            string path = Path.Combine(Path.GetTempPath(), "lms" + Guid.NewGuid().ToString("N") + ".pdf");

            new LabourMarketFileGenerator().GenerateLMSReport(xls, "PDF", path);

            var reader = new iTextSharp.text.pdf.PdfReader(path);
            Assert.Equal(2, reader.NumberOfPages);
            Assert.Contains("Part 1", Encoding.ASCII.GetString(reader.GetPageContent(1)));
            Assert.Contains("Annex A", Encoding.ASCII.GetString(reader.GetPageContent(2)));
            reader.Close();
            File.Delete(path);
        }
    }
}
