using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using NPOI.SS.UserModel;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The multi-currency pivot table report (ReportFlex/Malaysia/PivotTableReportMc) over HTTP on the started program.
    /// </summary>
    public class PivotTableReportMcSiteTests
    {
        private readonly string key = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();

        private void Run(string sql) => TestDatabase.Run(new Dictionary<string, object> { { "@E", "PM" + key }, { "@C", "C" + key } }, sql);

        /// <summary>
        /// Exported in ringgit for the end-month run of 202601: the employee's basic pay, paid in his contract currency,
        /// stands with its original amount, the period's exchange rate to MYR and the converted amount.
        /// </summary>
        [Fact]
        public void MultiCurrencyPivotReportConvertsThePayItemToTheReportCurrency()
        {
            // the others paid in the period get a whole allocation for the run, else the cost centre check sends the error log
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, HIRED_DATE, NEW_IC, FCURR_CODE) VALUES (@E, 'Pivot MC ' + @E, 'DEMO', 'DEMO', '2020-01-01', '900101145555', @C);
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN, FCURR_CODE, FAMOUNT_EE) VALUES ('202601', 'E', @E, 'BASIC', 'WAGES', 5040, 0, 'DEMO', 'F', @C, 1200);
 INSERT INTO EXRATE (PERIOD, EX_RATE, CURR, EXCODE) VALUES ('202601', 4.2, @C, 'MYR');
 INSERT INTO COSTCTR (EMPCODE, PERIOD, D_PERCENT, COST_CENTRE, CLASSIFICATION) SELECT DISTINCT EMPCODE, '202601', 100, 'CC1', @E FROM P_HTRX
   WHERE PERIOD = '202601' AND EMPCODE NOT IN (SELECT EMPCODE FROM COSTCTR WHERE PERIOD = '202601' AND D_PERCENT <> 0)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    const string path = "ReportFlex/Malaysia/PivotTableReportMc.aspx";
                    byte[] file = site.PostBackForFile(path, site.Get(path), new Dictionary<string, string>
                    {
                        { "ddlCurrency", "MYR" }, { "ddlPeriodFrom", "202601" }, { "ddlPeriodTo", "202601" }, { "ckbCycle1$0", "E" },
                        { "btnExportToExcel", "btnExportToExcel" },
                    });
                    string book = WorkbookText(file);
                    Assert.Contains("Currency MYR", book);
                    Assert.Matches("PM" + key + "\tPivot MC PM" + key + "\t202601\tDEMO\t.*BASIC\t5040\tC" + key + "\t1200\t4.2\t5040\t", book);
                }
            }
            finally
            {
                Run(@"DELETE FROM COSTCTR WHERE CLASSIFICATION = @E; DELETE FROM EXRATE WHERE CURR = @C; DELETE FROM P_HTRX WHERE EMPCODE = @E;
 DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }

        /// <summary>
        /// An employee paid in the period with no cost centre allocation (SP_PIVOT_MULTI_CHECKERR) is logged in GLERRORLOG
        /// and the page leads to ReportFlex/CostCenterErrorLogReport, which lists his row, instead of the report.
        /// </summary>
        [Fact]
        public void MultiCurrencyPivotReportOfAnUnallocatedEmployeeShowsItsErrorLog()
        {
            // the run empties the shared log: it is put back after it
            System.Data.DataTable logged = TestDatabase.Read("SELECT ERRORDESCRIPTION FROM GLERRORLOG ORDER BY ID");
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, HIRED_DATE, NEW_IC) VALUES (@E, 'Pivot MC ' + @E, 'DEMO', 'DEMO', '2020-01-01', '900101145555');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'BASIC', 'WAGES', 5040, 0, 'DEMO', 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "ReportFlex/Malaysia/PivotTableReportMc.aspx";
                    string log = site.PostBack(path, site.Get(path), new Dictionary<string, string>
                    {
                        { "ddlCurrency", "MYR" }, { "ddlPeriodFrom", "202601" }, { "ddlPeriodTo", "202601" }, { "ckbCycle1$0", "E" },
                        { "btnExportToExcel", "btnExportToExcel" },
                    });
                    Assert.True(log.Contains("Cost Centre Error Log Report"), Regex.Match(log, "alert\\('[^']*'\\)|Exception[^<]*").Value);
                    Assert.Contains(">202601: Cost Centre is not assigned for Employee: PM" + key + "<", log);
                }
            }
            finally
            {
                Run("DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E; DELETE FROM GLERRORLOG");
                foreach (System.Data.DataRow row in logged.Rows)
                    TestDatabase.Run(new Dictionary<string, object> { { "@D", row[0] } }, "INSERT INTO GLERRORLOG (ERRORDESCRIPTION) VALUES (@D)");
            }
        }

        /// <summary>The workbook's cells' text row by row, tab-separated; the page's message where no workbook came back.</summary>
        private static string WorkbookText(byte[] file)
        {
            string head = Encoding.UTF8.GetString(file, 0, Math.Min(file.Length, 4000));
            Assert.False(head.Contains("<html"), Regex.Match(head, "msgbox-text[^<]*<").Value + head);
            IWorkbook wb = WorkbookFactory.Create(new MemoryStream(file));
            var text = new StringBuilder();
            foreach (IRow row in wb.GetSheetAt(0))
            {
                foreach (ICell cell in row) text.Append(cell.ToString()).Append('\t');
                text.Append('\n');
            }
            return text.ToString();
        }
    }
}
