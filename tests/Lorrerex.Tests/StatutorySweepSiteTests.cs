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
    /// Statutory and IRAS jobs over HTTP that the other site tests do not drive, each from the page that leads to it.
    /// Needs the host running (host/start.sh).
    /// </summary>
    public class StatutorySweepSiteTests
    {
        private readonly string key = "W" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpper();

        private DataTable Run(string sql, bool query = false)
        {
            var param = new Dictionary<string, object> { { "@E", key } };
            if (query)
                return TestDatabase.Read(sql, param);
            TestDatabase.Run(param, sql);
            return null;
        }

        /// <summary>Signs in and picks assessment year 2027 (income year 2026), company DEMO and its UEN.</summary>
        private static WebSite OpenIncomeTax()
        {
            var site = new WebSite();
            site.SignIn();
            site.Get("IrasIr21/IrasMenu.aspx");
            const string selection = "IrasIr21/UserControls/ucDefaultSelection.aspx?param=iras";
            string page = site.PostBack(selection, site.Get(selection), new Dictionary<string, string> { { "__EVENTTARGET", "ddlYear" }, { "ddlYear", "2027" } });
            page = site.PostBack(selection, page, new Dictionary<string, string> { { "ddlYear", "2027" }, { "ddlChangePeriod", "202612" }, { "ddlCompanySelect", "DEMO" }, { "btnOK", "btnOK" } });
            Assert.Contains("Selection successful.", page);
            site.Post("IrasIr21/IrasUI/IRAS_UENSetup.aspx", new Dictionary<string, string> { { "ddlYear", "2027" }, { "ddlUENNo", "200000001D" }, { "ddlCompanyCodeByRcbNo", "DEMO" }, { "btnOK", "btnOK" } });
            return site;
        }

        /// <summary>
        /// The IR8A summary of an API batch (IRAS_API.aspx?param=V's "View IR8A Summary", IrasUI/IRAS_IR8ASummary.aspx):
        /// after Generate, the summary lists the batch's employee with his salary.
        /// </summary>
        [Fact]
        public void IR8ASummaryOfTheGeneratedApiBatchListsTheEmployee()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, HIRED_DATE, COMPANYCODE, COMPANY_CODE, NEW_IC, NATIONAL_CODE, CITIZEN_CODE, DOB, SEX, ADDR1, POSTAL_CODE)
   VALUES (@E, 'IR8A SUMMARY TEST', 'S', '2020-01-01', 'DEMO', 'DEMO', 'S7654322D', 'SING', '1', '1990-01-01', 'M', '20 EXAMPLE AVENUE', '654321');
 INSERT INTO EMPMISC (EMP_NO) VALUES (@E);
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY) VALUES (@E, '202603', 'DEMO', 4000);
 INSERT INTO ADDRESSES (EMP_NO, ADDRESSTYPE, ISDEFAULT, BLOCKNO, STREETNAME, POSTAL, COUNTRY) VALUES (@E, '1', 'T', '20', 'EXAMPLE AVENUE', '654321', 'SINGAPORE');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, RATE, COMPANY, TRANSTYPE) VALUES ('202603', 'E', @E, 'BASIC', 4321, 0, 0, 'DEMO', 'WAGES')");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    const string api = "IrasIr21/IrasUI/IRAS_API.aspx?param=V";
                    var choice = new Dictionary<string, string> { { "ddlBatchIndi", "O" }, { "txtUserIC", "S1234567D" }, { "chkIR8A", "on" }, { "txtIR8A", "IR8A" }, { "chkExclude21", "on" }, { "ddlNameofCpf", "0" } };
                    string page = site.PostBack(api, site.Get(api), new Dictionary<string, string>(choice) { { "btnGenerate", "btnGenerate" } });
                    Assert.True(page.Contains("Completed!"), page);
                    site.PostBack(api, page, new Dictionary<string, string>(choice) { { "__EVENTTARGET", "liViewIR8ASummary" } });
                    string summary = site.Get("IrasIr21/IrasUI/IRAS_IR8ASummary.aspx");
                    Assert.Contains(key, summary);
                    Assert.Contains("4321", summary);
                }
            }
            finally
            {
                const string mine = "(SELECT RECORDID FROM IRASAPI WHERE [YEAR] = '2026' AND USERID = 'ADMIN' AND COMPANY_CODE = 'DEMO' AND DOCUMENT_IND = 'O')";
                Run("DELETE FROM IRASAPI_DTL WHERE RECORDID IN " + mine + "; DELETE FROM API_SUMMARY_DTL WHERE RECORDID IN " + mine + "; DELETE FROM IRASAPI WHERE RECORDID IN " + mine + "; DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM ADDRESSES WHERE EMP_NO = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM EMPMISC WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }
        /// <summary>
        /// IRAS API submission of Appendix 8B (IrasUI/IRAS_API.aspx?param=V, A8B ticked): Generate writes the income
        /// year's A8B batch from the employee's share option row (APPD8B, batch O), holding his NRIC and his gain.
        /// </summary>
        [Fact]
        public void AppendixEightBBatchIsGeneratedForTheApi()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, HIRED_DATE, COMPANYCODE, COMPANY_CODE, NEW_IC, NATIONAL_CODE, CITIZEN_CODE, DOB, SEX, ADDR1, POSTAL_CODE)
   VALUES (@E, 'A8B API TEST', 'S', '2020-01-01', 'DEMO', 'DEMO', 'S7654322D', 'SING', '1', '1990-01-01', 'M', '20 EXAMPLE AVENUE', '654321');
 INSERT INTO EMPMISC (EMP_NO) VALUES (@E);
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY) VALUES (@E, '202603', 'DEMO', 4000);
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, RATE, COMPANY, TRANSTYPE) VALUES ('202603', 'E', @E, 'BASIC', 4000, 0, 0, 'DEMO', 'WAGES');
 INSERT INTO APPD8B (EMP_NO, [YEAR], [TYPE], GRPID, NUM_SHARE_ACQ, SHARE_TYPE, COMPANYCODE, DATE_SOG, DATE_ESO, REC_ID, RCB_NO, COMPY_NAME, PRICE_SO, MKT_VAL_ESO, MKT_VAL_SOG, GROSS_NQTE, GROSS_SOG, REVISION)
   VALUES (@E, '2026', 'A_ESOP', '1', 531, 'ESOP', 'DEMO', '2024-01-02', '2026-05-04', 'O', '200000001D', 'SHARECO', 1.5, 3.5, 3.5, 24680, 0, '0')");
            const string mine = "(SELECT RECORDID FROM IRASAPI WHERE [YEAR] = '2026' AND USERID = 'ADMIN' AND COMPANY_CODE = 'DEMO' AND DOCUMENT_IND = 'O')";
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    const string api = "IrasIr21/IrasUI/IRAS_API.aspx?param=V";
                    var choice = new Dictionary<string, string> { { "ddlBatchIndi", "O" }, { "txtUserIC", "S1234567D" }, { "chkA8B", "on" }, { "txtAppendix8B", "A8B" }, { "chkExclude21", "on" }, { "ddlNameofCpf", "0" }, { "btnGenerate", "btnGenerate" } };
                    string page = site.PostBack(api, site.Get(api), choice);
                    Assert.True(page.Contains("Completed!"), page);
                }
                DataTable batch = Run("SELECT DOCUMENTDATA FROM IRASAPI WHERE RECORDID IN " + mine + " AND DOCUMENTID = 'A8B'", true);
                string data = string.Concat(batch.Rows.Cast<DataRow>().Select(r => r["DOCUMENTDATA"].ToString()));
                Assert.Contains("S7654322D", data);
                Assert.Contains("24680", data);
            }
            finally
            {
                Run("DELETE FROM IRASAPI_DTL WHERE RECORDID IN " + mine + "; DELETE FROM API_SUMMARY_DTL WHERE RECORDID IN " + mine + "; DELETE FROM IRASAPI WHERE RECORDID IN " + mine + "; DELETE FROM APPD8B WHERE EMP_NO = @E; DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM EMPMISC WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }
        /// <summary>
        /// The BPJS registration with family (JamsosTek's first report, ReportFlex/Indonesia/
        /// Pendaftaran_Tenaga_Kerja_Lanvodex_Identitas_Tenaga_Kerja_Lanvodex_Susunan_Keluarga.aspx) as Excel: the chosen
        /// employee's name box by box, and his wife's name and sex from his FAMILY row.
        /// </summary>
        [Fact]
        public void BpjsFamilyRegistrationCarriesTheEmployeesSpouse()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, PAY_GROUP, HIRED_DATE, DOB, SEX, NATIONAL_CODE) VALUES (@E, 'ID ' + @E, 'DEMO', 'DEMO', 'STD', '2020-01-01', '1990-01-01', 'M', 'INDO');
 INSERT INTO FAMILY (EMP_CODE, RELATIONSHIP, NAME, BIRTH_DATE, SEX) VALUES (@E, 'SPOUSE', 'WIFE', '1991-02-03', 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "ReportFlex/Indonesia/Pendaftaran_Tenaga_Kerja_Lanvodex_Identitas_Tenaga_Kerja_Lanvodex_Susunan_Keluarga.aspx";
                    byte[] file = site.PostBackForFile(path, site.Get(path), new Dictionary<string, string> { { "ddlEmployee", key }, { "btnGenerateExcel", "btnGenerateExcel" } });
                    Assert.False(System.Text.Encoding.UTF8.GetString(file, 0, Math.Min(200, file.Length)).Contains("<html"), System.Text.Encoding.UTF8.GetString(file));
                    var xls = new FlexCel.XlsAdapter.XlsFile(true);
                    xls.Open(new System.IO.MemoryStream(file));
                    Func<string, string> line = label => string.Concat(Enumerable.Range(1, xls.RowCount).Where(r => Convert.ToString(xls.GetCellValue(r, 1)) == label)
                        .SelectMany(r => Enumerable.Range(2, xls.ColCount - 1).Select(c => Convert.ToString(xls.GetCellValue(r, c)))));
                    Assert.Equal("ID " + key, line("Emp_Name"));
                    Assert.Equal("WIFE", line("Spouse_Name"));
                    Assert.Equal("F", line("Spouse_Sex"));
                }
            }
            finally
            {
                Run("DELETE FROM FAMILY WHERE EMP_CODE = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }
        /// <summary>
        /// The EIS contribution text file (Caruman SIP, ReportFlex/Malaysia/CarumanSIPText.aspx) from its page: the employee
        /// of the company's SOCSO number paid EIS in the open period (202601) has his fixed-width line: employer number,
        /// NRIC, name, period and the month's EIS shares in sen (RM9.90 + RM9.90).
        /// </summary>
        [Fact]
        public void EisContributionTextFileCarriesTheRunsShares()
        {
            SeedEisRun();
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "ReportFlex/Malaysia/CarumanSIPText.aspx";
                    string page = site.Get(path);
                    string file = site.PostBack(path, page, new Dictionary<string, string> { { "ddlCompany", DemoCompany(page) }, { "btnExportToText", "btnExportToText" } });
                    string line = file.Split('\n').Single(l => l.Contains("MY " + key));
                    Assert.StartsWith("A12345678B" + new string(' ', 22) + "900101145555MY " + key, line);
                    Assert.EndsWith("012026" + "1980".PadLeft(14, '0'), line.TrimEnd());
                }
            }
            finally
            {
                RemoveEisRun();
            }
        }

        /// <summary>
        /// The EIS contribution schedule (Caruman SIP's Lampiran 1, ReportFlex/Malaysia/CarumanSIP.aspx) as Excel: the
        /// employee paid EIS in the open period (202601) is listed with his NRIC, the month and the EIS shares (RM19.80).
        /// </summary>
        [Fact]
        public void EisContributionScheduleListsTheRunsEmployee()
        {
            SeedEisRun();
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "ReportFlex/Malaysia/CarumanSIP.aspx";
                    string page = site.Get(path);
                    byte[] file = site.PostBackForFile(path, page, new Dictionary<string, string> { { "ddlCompany", DemoCompany(page) }, { "btnExcel", "btnExcel" } });
                    Assert.False(System.Text.Encoding.UTF8.GetString(file, 0, Math.Min(200, file.Length)).Contains("<html"), System.Text.Encoding.UTF8.GetString(file));
                    var xls = new FlexCel.XlsAdapter.XlsFile(true);
                    xls.Open(new System.IO.MemoryStream(file));
                    int row = Enumerable.Range(1, xls.RowCount).Single(r => Convert.ToString(xls.GetCellValue(r, 2)) == "MY " + key);
                    Assert.Equal("900101145555", Convert.ToString(xls.GetCellValue(row, 3)));
                    Assert.Equal("012026", Convert.ToString(xls.GetCellValue(row, 4)));
                    Assert.Equal(19.8, Convert.ToDouble(xls.GetCellValue(row, 7)), 2);
                }
            }
            finally
            {
                RemoveEisRun();
            }
        }

        /// <summary>
        /// The EIS registration form of new employees (Borang SIP 2, ReportFlex/Malaysia/SIP2A.aspx, form SIP2, new
        /// employees) as Excel: the employee hired in January 2026 is listed with his NRIC.
        /// </summary>
        [Fact]
        public void EisRegistrationFormListsTheMonthsNewEmployee()
        {
            SeedEisRun();
            Run("UPDATE EMPLOYEE SET HIRED_DATE = '2026-01-05' WHERE EMP_NO = @E; INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, EMP_STATUS) VALUES (@E, '202601', 'DEMO', 5000, 'A')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "ReportFlex/Malaysia/SIP2A.aspx";
                    string page = site.Get(path);
                    byte[] file = site.PostBackForFile(path, page, new Dictionary<string, string> { { "ddlCompany", DemoCompany(page) }, { "ddlSIP", "1" }, { "rdoList", "N" }, { "btnExcel", "btnExcel" } });
                    Assert.False(System.Text.Encoding.UTF8.GetString(file, 0, Math.Min(200, file.Length)).Contains("<html"), System.Text.Encoding.UTF8.GetString(file));
                    var xls = new FlexCel.XlsAdapter.XlsFile(true);
                    xls.Open(new System.IO.MemoryStream(file));
                    int row = Enumerable.Range(1, xls.RowCount).Single(r => Convert.ToString(xls.GetCellValue(r, 2)) == "MY " + key);
                    Assert.Equal("900101145555", Convert.ToString(xls.GetCellValue(row, 3)));
                }
            }
            finally
            {
                Run("DELETE FROM EMPSERV WHERE EMP_NO = @E");
                RemoveEisRun();
            }
        }

        /// <summary>
        /// The PCB calculation report (IncomeTaxSummary.aspx's tax calculation choice, as Excel): the employee's
        /// calculation row of January 2026 is listed with its type, taxable wage (RM5,000) and PCB (RM110).
        /// </summary>
        [Fact]
        public void PcbCalculationReportListsTheMonthsCalculation()
        {
            SeedEisRun();
            Run(@"UPDATE EMP_PAYITEM_MY SET ER_INCO_NO = 'E 9123456708' WHERE EMP_NO = @E;
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, EMP_STATUS) VALUES (@E, '202601', 'DEMO', 5000, 'A');
 INSERT INTO TAXCAL_F (PERIOD, CYCLE, EMPCODE, TAX_TYPE, TAX_CATEGORY, TAX_WAGE, GROSS_TAX_AMT, CUR_ZAKAT_AMT, NETT_TAX_AMT, TAX_YEAR_AMT, [STATUS],
   F_Y, F_K, F_Y1, F_K1, F_Y2, F_K2, F_YT, F_KT, F_N, F_D, F_S, F_DU, F_SU, F_C, F_ELP, F_LP1, F_P, F_M, F_R, F_B, F_Z, F_X)
   VALUES ('202601', 'E', @E, 'N', '1', 5000, 110, 0, 110, 0, 'A', 5000, 0, 0, 0, 0, 0, 0, 0, 11, 9000, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0)");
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
                        { "ddlSortBy", "dbo.EMPLOYEE.EMP_NO" }, { "grpReport", "rdbtnTaxCalculation" }, { "btnExcel", "btnExcel" },
                    });
                    Assert.False(System.Text.Encoding.UTF8.GetString(file, 0, Math.Min(200, file.Length)).Contains("<html"), System.Text.Encoding.UTF8.GetString(file));
                    var xls = new FlexCel.XlsAdapter.XlsFile(true);
                    xls.Open(new System.IO.MemoryStream(file));
                    int row = Enumerable.Range(1, xls.RowCount).Single(r => Convert.ToString(xls.GetCellValue(r, 1)) == key);
                    Assert.Equal(new[] { "202601", "N", "1", "5000", "110" }, Enumerable.Range(3, 5).Select(c => Convert.ToString(xls.GetCellValue(row, c), System.Globalization.CultureInfo.InvariantCulture)));
                }
            }
            finally
            {
                Run("DELETE FROM TAXCAL_F WHERE EMPCODE = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E");
                RemoveEisRun();
            }
        }

        [Fact]
        public void BpjsMenuFramesTheChosenReport()
        {
            using (var site = new WebSite())
            {
                site.SignIn();
                const string path = "ReportFlex/Indonesia/JamsosTek.aspx";
                string page = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "__EVENTTARGET", "report2" }, { "report2", "report2" } });
                string src = System.Text.RegularExpressions.Regex.Match(page, "<iframe[^>]*src=\"/ePayroll/([^\"]*)\"").Groups[1].Value;
                Assert.EndsWith("ReportFlex/Indonesia/Pendaftaran_Tenaga_Kerja.aspx", src);
                Assert.Contains("form", site.Get(src));
            }
        }

        /// <summary>
        /// IR21 menu, Ir21 Report (Ir21UI/IndexForm_IR21.aspx): Preview of the original form for a leaving employee opens
        /// the report page (Ir21UI/ReportForm_IR21.aspx), which shows the form with the employee, and its PDF export
        /// sends the form as a PDF.
        /// </summary>
        [Fact]
        public void IR21ReportPreviewOpensTheForm()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, HIRED_DATE, TERMINATION_DATE, COMPANYCODE, COMPANY_CODE, NEW_IC, NATIONAL_CODE, SEX)
   VALUES (@E, 'IR21 PREVIEW TEST', 'S', '2020-01-01', '2026-12-15', 'DEMO', 'DEMO', 'G1234567X', 'MY', 'M');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, RATE, COMPANY, TRANSTYPE) VALUES ('202611', 'E', @E, 'BASIC', 6000, 0, 0, 'DEMO', 'WAGES');
 INSERT INTO EMPMISC (EMP_NO) VALUES (@E);
 INSERT INTO IR21PARAM (USERID, TELEPHONE, CONTACTNAME, DESIGNATION, AUTHORISED_PERSON, EMAIL) VALUES ('ADMIN', '61234567', @E, 'DIRECTOR', @E, 'payroll@demo.example')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string selection = "IrasIr21/UserControls/ucDefaultSelection.aspx?param=ir21";
                    Assert.Contains("Selection successful.", site.Post(selection, new Dictionary<string, string> { { "ddlChangePeriod", "202612" }, { "ddlCompanySelect", "DEMO" }, { "btnOK", "btnOK" } }));
                    const string print = "IrasIr21/Ir21UI/IndexForm_IR21.aspx";
                    string page = site.PostBack(print, site.Get(print), new Dictionary<string, string>
                    {
                        { "ddlFromEmployee", key }, { "ddlToEmployee", key }, { "rdoTypeOfForm", "0" }, { "btnPreview", "btnPreview" },
                    });
                    Assert.Contains("ReportForm_IR21.aspx", page);
                    const string report = "IrasIr21/Ir21UI/ReportForm_IR21.aspx";
                    page = site.Get(report);
                    Assert.Contains("IR21 PREVIEW TEST", page);
                    byte[] pdf = site.PostBackForFile(report, page, new Dictionary<string, string> { { "btnExportPDF", "btnExportPDF" } });
                    Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(pdf, 0, Math.Min(pdf.Length, 200)));
                }
            }
            finally
            {
                Run("DELETE FROM IR21PARAM WHERE USERID = 'ADMIN' AND AUTHORISED_PERSON = @E; DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM EMPMISC WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }

        /// <summary>
        /// IR21 menu, Original (Ir21UI/FormIndexIr21.aspx with record type O): Add New opens the IR8A additional record
        /// page at the path the code names (Ir21UI/IR8A_AdditionalRec.aspx), listing the selection month's leaver.
        /// </summary>
        [Fact]
        public void IR21OriginalAddNewOpensTheRecordPage()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, HIRED_DATE, TERMINATION_DATE, COMPANYCODE, COMPANY_CODE, NEW_IC, NATIONAL_CODE, SEX)
   VALUES (@E, 'IR21 ORIGINAL TEST', 'S', '2020-01-01', '2026-12-15', 'DEMO', 'DEMO', 'G1234567X', 'MY', 'M');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, RATE, COMPANY, TRANSTYPE) VALUES ('202611', 'E', @E, 'BASIC', 6000, 0, 0, 'DEMO', 'WAGES');
 INSERT INTO EMPMISC (EMP_NO) VALUES (@E)");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string selection = "IrasIr21/UserControls/ucDefaultSelection.aspx?param=ir21";
                    Assert.Contains("Selection successful.", site.Post(selection, new Dictionary<string, string> { { "ddlChangePeriod", "202612" }, { "ddlCompanySelect", "DEMO" }, { "btnOK", "btnOK" } }));
                    string page = site.Post("IrasIr21/Ir21UI/FormIndexIr21.aspx?param=O", new Dictionary<string, string> { { "ddlControlType", "O" }, { "btnAddNew", "btnAddNew" } });
                    Assert.Contains("IR8A_IRASAdditionalRec", page);
                    Assert.Contains("value=\"" + key + "\"", page);
                }
            }
            finally
            {
                Run("DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM EMPMISC WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }

        private void SeedEisRun()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, HIRED_DATE, DOB, NEW_IC) VALUES (@E, 'MY ' + @E, 'DEMO', 'DEMO', '2020-01-01', '1990-01-01', '900101145555');
 INSERT INTO EMP_PAYITEM_MY (EMP_NO, ER_SOCSO_AC_NO, IS_EIS_OLD) VALUES (@E, 'A12345678B', 1);
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'EIS_EMP', 'WAGES', -9.90, 9.90, 'DEMO', 'F')");
        }

        private void RemoveEisRun()
        {
            Run("DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM EMP_PAYITEM_MY WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
        }

        // The company list's DEMO entry (code|name|...|SOCSO number), as the EIS pages post it.
        private static string DemoCompany(string page)
        {
            return System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Match(page, "<option[^>]*value=\"(DEMO\\|[^\"]*)\"").Groups[1].Value);
        }
    }
}
