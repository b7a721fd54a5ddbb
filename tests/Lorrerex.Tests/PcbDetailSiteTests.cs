using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The Malaysian PCB detail computation (ReportFlex/Malaysia/IncomeTaxSummary's detail computation choice) over HTTP.
    /// Needs the host running (host/start.sh).
    /// </summary>
    public class PcbDetailSiteTests
    {
        private readonly string key = "D" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpper();

        private void Run(string sql) => TestDatabase.Run(new Dictionary<string, object> { { "@E", key } }, sql);

        /// <summary>
        /// A month's TAXCAL_F row comes out worked: K2 by the after-2018 rule ((4000 - K) / n) and the month's PCB
        /// cut (not rounded) to cents. An X row of the period that is not active ([STATUS] 'I') is passed over: the Net MTD
        /// is the N row's own.
        /// </summary>
        [Fact]
        public void PcbDetailComputationWorksTheMonthsTax()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, HIRED_DATE, DOB, NEW_IC) VALUES (@E, 'MY ' + @E, 'DEMO', 'DEMO', '2020-01-01', '1990-01-01', '900101145555');
 INSERT INTO EMP_PAYITEM_MY (EMP_NO, ER_INCO_NO) VALUES (@E, 'E 9123456708');
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, EMP_STATUS) VALUES (@E, '202601', 'DEMO', 5000, 'A');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'BASIC', 'WAGES', 5000, 0, 'DEMO', 'F');
 INSERT INTO TAXCAL_F (PERIOD, CYCLE, EMPCODE, TAX_TYPE, TAX_CATEGORY, TAX_WAGE, GROSS_TAX_AMT, CUR_ZAKAT_AMT, NETT_TAX_AMT, TAX_YEAR_AMT, [STATUS],
   F_Y, F_K, F_Y1, F_K1, F_Y2, F_K2, F_YT, F_KT, F_N, F_D, F_S, F_DU, F_SU, F_C, F_ELP, F_LP1, F_P, F_M, F_R, F_B, F_Z, F_X)
   VALUES ('202601', 'E', @E, 'N', '1', 5000, 116.70, 0, 116.70, 0, 'A', 5000, 0, 0, 0, 0, 0, 0, 0, 11, 9000, 0, 0, 0, 0, 0, 0, 60000, 50000, 8, 600, 0, 0);
 INSERT INTO TAXCAL_F (PERIOD, CYCLE, EMPCODE, TAX_TYPE, TAX_CATEGORY, GROSS_TAX_AMT, CUR_ZAKAT_AMT, NETT_TAX_AMT, TAX_YEAR_AMT, F_Z, [STATUS]) VALUES ('202601', 'E', @E, 'X', '1', 50, 0, 50, 600, 0, 'I')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "ReportFlex/Malaysia/IncomeTaxSummary.aspx";
                    string page = site.Get(path);
                    string company = System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Match(page, "<option[^>]*value=\"([^\"]*E 9123456708[^\"]*)\"").Groups[1].Value);
                    byte[] file = site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompanyAndIncomeTax", company }, { "ddlEmpFrom", key }, { "ddlEmpTo", key },
                        { "ddlSortBy", "dbo.EMPLOYEE.EMP_NO" }, { "grpReport", "rdbtnDetailComputation" }, { "btnExcel", "btnExcel" },
                    });
                    Assert.False(System.Text.Encoding.UTF8.GetString(file, 0, Math.Min(200, file.Length)).Contains("<html"), System.Text.Encoding.UTF8.GetString(file));
                    var xls = new FlexCel.XlsAdapter.XlsFile(true);
                    xls.Open(new System.IO.MemoryStream(file));
                    int row = Enumerable.Range(1, xls.RowCount).Single(r => Convert.ToString(xls.GetCellValue(r, 1)) == key);
                    Assert.Equal(363.64, Math.Round(Convert.ToDouble(xls.GetCellValue(row, 5)), 2));
                    Assert.Equal(116.66, Convert.ToDouble(xls.GetCellValue(row, 7)));
                    Assert.Equal(116.7, Convert.ToDouble(xls.GetCellValue(row, 8)));
                }
            }
            finally
            {
                Run("DELETE FROM TAXCAL_F WHERE EMPCODE = @E; DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM EMP_PAYITEM_MY WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }
    }
}
