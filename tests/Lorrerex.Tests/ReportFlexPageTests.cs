using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.ReportFlex;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The web application's (019) FlexCel report pages, run in-process.
    /// </summary>
    public class ReportFlexPageTests
    {
        [Theory]
        [InlineData(60 * 12 + 5, 60.5)]  // 725 months apart: 60 years and the running (6th) month
        [InlineData(61 * 12 - 1, 61.0)]  // 731 months apart: the 11th month counts as the next full year
        public void ReEmploymentDueListAgeCountsTheRunningMonthAndRoundsTheEleventhUpToAYear(int monthsOld, double age)
        {
            // The page's WCF clients need the service configuration: the age rule uses none of them.
            var page = (ReEmploymentDueList)FormatterServices.GetUninitializedObject(typeof(ReEmploymentDueList));

            Assert.Equal(age, page.GetAgeLORREVEX(DateTime.Today.AddMonths(-monthsOld)));
        }
    

        // The pay history page's report generator, reached as the page reaches it (BuildReport is
        // what GenerateReport sends and BaseGenerateReportToFolder writes).
        private class PayHistoryProbe : PayHistoryIndex
        {
            public byte[] Build(DataSet ds, List<DataTable> dtList, string sheetKey, string template,
                List<EPayrollBasePage.VariableClass> vars, bool inclGrandTotal, bool splitFile, out string fileName)
            {
                return BuildReport(ds, dtList, sheetKey, template, vars, "PAYHISTORY", inclGrandTotal, splitFile, out fileName);
            }
        }

        [Fact]
        public void ReportGeneratorSplitsPerSheetKeyIntoAZipKeepingTheTotalRowsWhenAskedAndFillsTheVariables()
        {
            string template = Path.Combine(Path.GetTempPath(), "payhist" + Guid.NewGuid().ToString("N") + ".xlsx");
            var wb = new XSSFWorkbook();
            ISheet sheet = wb.CreateSheet("PayHistory");
            sheet.CreateRow(0).CreateCell(0).SetCellValue("<#PeriodFromAndTo>");
            IRow band = sheet.CreateRow(2);
            band.CreateCell(0).SetCellValue("<#Results.EMP_NO>");
            band.CreateCell(1).SetCellValue("<#Results.AMOUNT>");
            IName name = wb.CreateName();
            name.NameName = "__Results__";
            name.RefersToFormula = "PayHistory!$A$3:$B$3";
            using (var fs = File.Create(template)) wb.Write(fs);

            var ds = new DataSet();
            DataTable results = ds.Tables.Add("Results");
            results.Columns.Add("EMP_NO");
            results.Columns.Add("AMOUNT", typeof(double));
            results.Rows.Add("E001", 100d);
            results.Rows.Add("E002", 200d);
            results.Rows.Add("", 300d);   // the grand total row has no employee
            var vars = new List<EPayrollBasePage.VariableClass> { new EPayrollBasePage.VariableClass { variableName = "PeriodFromAndTo", variable = "From 202401 To 202403" } };
            var page = (PayHistoryProbe)FormatterServices.GetUninitializedObject(typeof(PayHistoryProbe));

            string fileName;
            byte[] zipped = page.Build(ds, new List<DataTable> { results }, "EMP_NO", template, vars, true, true, out fileName);

            Assert.Equal("PAYHISTORY.zip", fileName);
            using (var zip = new ZipArchive(new MemoryStream(zipped)))
            {
                Assert.Equal(new[] { "PAYHISTORY_E001.xlsx", "PAYHISTORY_E002.xlsx" }, zip.Entries.Select(e => e.FullName).ToArray());
                var ms = new MemoryStream();
                using (Stream s = zip.Entries[1].Open()) s.CopyTo(ms);
                ISheet back = new XSSFWorkbook(new MemoryStream(ms.ToArray())).GetSheetAt(0);
                Assert.Equal("From 202401 To 202403", back.GetRow(0).GetCell(0).StringCellValue);
                Assert.Equal("E002", back.GetRow(2).GetCell(0).StringCellValue);
                Assert.Equal(300, back.GetRow(3).GetCell(1).NumericCellValue);
                Assert.Null(back.GetRow(4));
            }
            File.Delete(template);
        }
    }
}
