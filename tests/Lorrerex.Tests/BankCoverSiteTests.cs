using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The GIRO page's cover reports (019 Bank/Default, E_SETUP0 BankExportVersion "flexcel") over HTTP on the
    /// started program, signed in as ADMIN.
    /// </summary>
    public class BankCoverSiteTests
    {
        // A bank format that no layout of 006 BankExportEngine.processBankExportAttachRpt_Flexcel names gets the
        // standard cover (FlexcelReports.BankExportModal, Bank/FlexcelReports/All.xls): a line for each account paid
        // by bank in the login period's cycle, with the employee, the account and his net pay, and the total.
        [Fact]
        public void StandardCoverReportListsTheEmployeeWithHisNetPay()
        {
            string emp = "BC" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup =
            {
                "DELETE FROM BANKTRX WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMP_BNK WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'", "DELETE FROM OUTDSK_H WHERE CODE = 'STDCVR'",
                "DELETE FROM E_SETUP0 WHERE [PARAM] = 'BankExportVersion' AND CATEGORY = 'ePayroll'",
            };
            System.Data.DataTable setting = Read("SELECT [VALUE] FROM E_SETUP0 WHERE [PARAM] = 'BankExportVersion' AND CATEGORY = 'ePayroll'");
            System.Data.DataTable exportDate = Read("SELECT BANK_EXPORT_DATE FROM PAYPARA1 WHERE PROFILECODE = 'DEFAULT'");
            try
            {
                Run(cleanup);
                Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, COMPANYCODE) VALUES ('" + emp + "', 'Cover Tan " + emp + "', 'S2345680B', 'DEMO')",
                    "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_) VALUES ('" + emp + "', '7171', '081', '4445556669', 100)",
                    "INSERT INTO BANKTRX (EMP_NO, PERIOD, CYCLE, BANK_ID, BANK_AC_NO, TRAN_AMT, BANK_AMT) VALUES ('" + emp + "', '202601', 'E', '7171', '4445556669', 2345.67, 2345.67)",
                    "INSERT INTO OUTDSK_H (CODE, IS_HIDDEN, [DESC], IS_MULTI) VALUES ('STDCVR', 'N', 'STANDARD TRANSFER', 'N')",
                    "INSERT INTO E_SETUP0 ([PARAM], CATEGORY, [VALUE]) VALUES ('BankExportVersion', 'ePayroll', 'flexcel')");
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("Bank/Default.aspx");
                    Assert.Contains("value=\"STDCVR\"", page);
                    byte[] xlsx = site.PostBackForFile("Bank/Default.aspx", page, new Dictionary<string, string>
                    {
                        { "ListBox1", "STDCVR" }, { "ddlComp", "DEMO" }, { "gbCycle", "1" }, { "textBox0", "STDCVR.txt" },
                        { "dateEdit1", "2026-01-28" }, { "cboSort", "Default" }, { "ButtonExcel", "ButtonExcel" },
                    });
                    Assert.True(xlsx.Length > 2 && xlsx[0] == 'P' && xlsx[1] == 'K', Encoding.UTF8.GetString(xlsx, 0, Math.Min(xlsx.Length, 3000)));
                    NPOI.SS.UserModel.ISheet sheet = new NPOI.XSSF.UserModel.XSSFWorkbook(new MemoryStream(xlsx)).GetSheetAt(0);
                    NPOI.SS.UserModel.IRow line = null;
                    for (int r = 0; r <= sheet.LastRowNum; r++)
                        if (sheet.GetRow(r)?.GetCell(1)?.ToString() == emp) line = sheet.GetRow(r);
                    Assert.NotNull(line);
                    Assert.Equal("Cover Tan " + emp, line.GetCell(2).ToString());
                    Assert.Equal("4445556669", line.GetCell(5).ToString());
                    Assert.Equal(2345.67, line.GetCell(7).NumericCellValue, 2);
                }
            }
            finally
            {
                Run(cleanup);
                if (setting.Rows.Count > 0)
                    Run("INSERT INTO E_SETUP0 ([PARAM], CATEGORY, [VALUE]) VALUES ('BankExportVersion', 'ePayroll', '" + setting.Rows[0][0].ToString().Replace("'", "''") + "')");
                Run(new Dictionary<string, object> { { "@D", exportDate.Rows.Count > 0 ? exportDate.Rows[0][0] : DBNull.Value } },
                    "UPDATE PAYPARA1 SET BANK_EXPORT_DATE = @D WHERE PROFILECODE = 'DEFAULT'");
            }
        }
    }
}
