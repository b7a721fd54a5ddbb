using System;
using System.Collections.Generic;
using System.Data;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>The error logs the GL interface, the cost centre reports, the CPF return and the payslip show where their run stops, over HTTP as ADMIN.</summary>
    public class ErrorLogReportSiteTests
    {
        /// <summary>
        /// The GL interface run (GL/N_GLIndex) of an employee whose pay item has no GL code mapping (no GLHEADER_NEW row
        /// for his category) writes GLERRORLOG and leads to GL/GLErrorLogReport, which lists the log's rows.
        /// </summary>
        [Fact]
        public void GLRunOfAnUnmappedPayItemShowsItsErrorLog()
        {
            string emp = "GE" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup =
            {
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM COSTCTR WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM GLERRORLOG WHERE ERRORDESCRIPTION LIKE '%" + emp + "%'", "DELETE FROM GLPARA WHERE CODE = '" + emp + "'",
            };
            DataTable ledger = Read("SELECT [VALUE] FROM E_SETUP0 WHERE [PARAM] = 'GLID'");
            Run("DELETE FROM E_SETUP0 WHERE [PARAM] = 'GLID'", "INSERT INTO E_SETUP0 ([PARAM], [VALUE]) VALUES ('GLID', '" + emp + "')",
                "INSERT INTO GLPARA ([KEY], CODE, PARAMETER) VALUES ('GLFORMAT', '" + emp + "', 'Excel'), ('FILENAME', '" + emp + "', 'GL+[CODE]')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, HIRED_DATE) VALUES ('" + emp + "', 'Ledger Low', 'DEMO', '2020-01-01')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, CATEGORY) VALUES ('202601', 'E', '" + emp + "', 'BASIC', 'WAGES', 4321, 0, 'DEMO', '" + emp + "')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COST_CENTRE, COMPANY) VALUES ('" + emp + "', '202601', 'CC" + emp + "', 'DEMO')",
                "INSERT INTO COSTCTR (EMPCODE, PERIOD, D_PERCENT, COST_CENTRE, CATEGORY, COMPANY) VALUES ('" + emp + "', '202601', 100, 'CC" + emp + "', '" + emp + "', 'DEMO')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("GL/N_GLIndex.aspx");
                    string log = site.PostBack("GL/N_GLIndex.aspx", page, new Dictionary<string, string>
                    {
                        { "ddlCompany", "DEMO" }, { "ckbCycle1$1", "E" }, { "ddlFromEmployee", emp }, { "ddlToEmployee", emp },
                        { "btnStandardReportExcel", "btnStandardReportExcel" },
                    });
                    Assert.True(log.Contains("Error Description"), System.Text.RegularExpressions.Regex.Match(log, "alert\\('[^']*'\\)|Exception[^<]*").Value);
                    // the log's rows, the credit and the debit side the run found no account for
                    Assert.Matches(">Employee: " + emp + " Unable to locate GLCODE for PAYCODE: BASIC for Category: +DR/CR: C<", log);
                    Assert.Matches(">Employee: " + emp + " Unable to locate GLCODE for PAYCODE: BASIC for Category: +DR/CR: D<", log);
                }
            }
            finally
            {
                Run(cleanup);
                Run("DELETE FROM E_SETUP0 WHERE [PARAM] = 'GLID'");
                foreach (DataRow row in ledger.Rows)
                    Run("INSERT INTO E_SETUP0 ([PARAM], [VALUE]) VALUES ('GLID', '" + row[0].ToString().Replace("'", "''") + "')");
            }
        }

        /// <summary>
        /// Export PDF on the payslip page (Reports/rptPayslip) for an employee paid an allowance whose group code is no
        /// allowance of the year (the page's CheckData) sends the payslip error log instead, with his row.
        /// </summary>
        [Fact]
        public void PayslipOfAnAllowanceWithAnInvalidGroupCodeSendsItsErrorLog()
        {
            string emp = "PE" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string code = "X" + emp.Substring(2);
            string[] cleanup =
            {
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'", "DELETE FROM ALLOWNCE WHERE ALLOW_CODE = '" + code + "'",
            };
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, PAY_GROUP, PAY_TYPE, COMPANYCODE) VALUES ('" + emp + "', 'PAYSLIP ERROR LOG TEST', '2020-01-06', 'STD', 'MONTHLY', 'DEMO')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY) VALUES ('" + emp + "', '202601', 'DEMO')",
                "INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC], GROUPCODE) VALUES ('" + code + "', '2026', 'Grouped " + code + "', 'G" + code + "')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', '" + code + "', 'ALLOW', 150, 0)");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string html = site.Get("Reports/rptPayslip.aspx");
                    byte[] xlsx = site.PostBackForFile("Reports/rptPayslip.aspx", html, new Dictionary<string, string>
                    {
                        { "ddlFromEmployee", emp }, { "ddlToEmployee", emp }, { "rblCycle", "E" }, { "rdoPaySlipType", "EMP_NO" },
                        { "rdoPayslipMsg", "None" }, { "ddlPayslipSize", "5.5" }, { "ddlMVCOpt", "MVC" }, { "btnExportPDF", "btnExportPDF" },
                    });
                    Assert.True(xlsx.Length > 4 && xlsx[0] == (byte)'P', System.Text.Encoding.UTF8.GetString(xlsx, 0, Math.Min(xlsx.Length, 2000)));
                    NPOI.SS.UserModel.ISheet sheet = new NPOI.XSSF.UserModel.XSSFWorkbook(new System.IO.MemoryStream(xlsx)).GetSheetAt(0);
                    var rows = new List<string>();
                    for (int r = 0; r <= sheet.LastRowNum; r++)
                        if (sheet.GetRow(r) != null)
                            rows.Add(sheet.GetRow(r).GetCell(0) + " " + sheet.GetRow(r).GetCell(1));
                    Assert.Contains("PAYSLIP ERROR LOG REPORT ", rows);
                    Assert.Contains(emp + " G" + code, rows);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        /// <summary>
        /// Export PDF on the Malaysian payslip page (Reports/rptPayslip_MY) for an employee paid an allowance whose group code
        /// is no allowance of the year (PAYSLIP_CHECK_GROUP_ALW) sends the payslip error log instead, with his row.
        /// </summary>
        [Fact]
        public void MalaysianPayslipOfAnAllowanceWithAnInvalidGroupCodeSendsItsErrorLog()
        {
            string emp = "MYE" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string code = "X" + emp.Substring(3);
            string[] cleanup = { "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'", "DELETE FROM ALLOWNCE WHERE ALLOW_CODE = '" + code + "'" };
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, PAY_GROUP, PAY_TYPE, COMPANYCODE) VALUES ('" + emp + "', 'MY ERROR LOG TEST', '2020-01-06', 'STD', 'MONTHLY', 'DEMO')",
                "INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC], GROUPCODE) VALUES ('" + code + "', '2026', 'Grouped " + code + "', 'G" + code + "')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', '" + code + "', 'ALLOW', 150, 0)");
            // The page keeps ADMIN's chosen options (PAGE_FIELD_DEFAULT) and opens with them next time: put back as they were.
            DataTable pageDefaults = PageDefaults();
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string html = site.Get("Reports/rptPayslip_MY.aspx");
                    byte[] xlsx = site.PostBackForFile("Reports/rptPayslip_MY.aspx", html, new Dictionary<string, string>
                    {
                        { "ddlFromEmployee", emp }, { "ddlToEmployee", emp }, { "rdoCycle", "E" }, { "ddlSize", "A4" },
                        { "hdPayDate", "2026-01-31" }, { "btnExportToPDF", "btnExportToPDF" },
                    });
                    Assert.True(xlsx.Length > 4 && xlsx[0] == (byte)'P', System.Text.Encoding.UTF8.GetString(xlsx, 0, Math.Min(xlsx.Length, 2000)));
                    NPOI.SS.UserModel.ISheet sheet = new NPOI.XSSF.UserModel.XSSFWorkbook(new System.IO.MemoryStream(xlsx)).GetSheetAt(0);
                    var rows = new List<string>();
                    for (int r = 0; r <= sheet.LastRowNum; r++)
                        if (sheet.GetRow(r) != null)
                            rows.Add(sheet.GetRow(r).GetCell(0) + " " + sheet.GetRow(r).GetCell(1));
                    Assert.Contains("PAYSLIP ERROR LOG REPORT ", rows);
                    Assert.Contains(emp + " G" + code, rows);
                }
            }
            finally
            {
                Run(cleanup);
                RestorePageDefaults(pageDefaults);
            }
        }

        /// <summary>
        /// The pivot table report split by cost centre (ReportFlex/PivotTableReport) of an employee paid in the period with no
        /// cost centre allocation (no COSTCTR row) logs him in GLERRORLOG and leads to ReportFlex/CostCenterErrorLogReport,
        /// which lists the log's row.
        /// </summary>
        [Fact]
        public void PivotReportSplitByCostCentreOfAnUnallocatedEmployeeShowsItsErrorLog()
        {
            string emp = "CE" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup =
            {
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'", "DELETE FROM GLERRORLOG",
            };
            // the run empties the shared log and logs every unallocated employee of the period: the log is put back after it
            DataTable logged = Read("SELECT ERRORDESCRIPTION FROM GLERRORLOG ORDER BY ID");
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, COMPANYCODE, HIRED_DATE) VALUES ('" + emp + "', 'Unallocated Ong', 'S7654321D', 'DEMO', '2015-03-01')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', 'BASIC', 'WAGES', 3100, 0)");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("ReportFlex/PivotTableReport.aspx");
                    string log = site.PostBack("ReportFlex/PivotTableReport.aspx", page, new Dictionary<string, string>
                    {
                        { "ddlPeriodFrom", "202601" }, { "ddlPeriodTo", "202601" }, { "ckbCycle1$0", "E" }, { "ddlFormat", "S" },
                        { "ddlType", "T1" }, { "chkSplitCC", "on" }, { "btnExportToExcel2", "btnExportToExcel2" },
                    });
                    Assert.True(log.Contains("Cost Centre Error Log Report"), System.Text.RegularExpressions.Regex.Match(log, "alert\\('[^']*'\\)|Exception[^<]*").Value);
                    Assert.Matches(">Cost Centre is not assigned for Employee: " + emp + " And Period:202601<", log);
                }
            }
            finally
            {
                Run(cleanup);
                foreach (DataRow row in logged.Rows)
                    Run("INSERT INTO GLERRORLOG (ERRORDESCRIPTION) VALUES ('" + row[0].ToString().Replace("'", "''") + "')");
            }
        }

        /// <summary>
        /// Excel on the CPF return report (AddOn/CPFReturnReport) of an account whose paid employee has two service records
        /// (EMPSERV) of the period, which the return joins his pay to, sends the CPF error log (CheckESERV's rows on the GL
        /// error log template) instead of the return, with his row.
        /// </summary>
        [Fact]
        public void CpfReturnOfAnEmployeeWithTwoServiceRecordsSendsItsErrorLog()
        {
            string emp = "CX" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string acc = "CPF" + emp;
            string[] cleanup =
            {
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM STATUTORY WHERE TRANSVALUE = '" + acc + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, EMPLOYER_CPF_REF, HIRED_DATE) VALUES ('" + emp + "', 'Twice Tan', 'DEMO', 'DEMO', '" + acc + "', '2020-01-01')",
                "INSERT INTO STATUTORY (COMPANYCODE, TRANSTYPE, TRANSVALUE, COUNTRY) VALUES ('DEMO', 'CPFACCNO', '" + acc + "', 'SINGAPORE')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, CPFREFERENCE, COMPANY) VALUES ('202601', 'E', '" + emp + "', 'CPF_WAGE', 'WAGES', 4200, 0, '" + acc + "', 'DEMO')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY) VALUES ('" + emp + "', '202601', 'DEMO'), ('" + emp + "', '202601', 'DEMO')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("AddOn/CPFReturnReport.aspx");
                    var account = System.Text.RegularExpressions.Regex.Match(page, "<option[^>]*value=\"([^\"]*)\">" + acc + " \\[");
                    Assert.True(account.Success, "account " + acc + " not offered");
                    byte[] xlsx = site.PostBackForFile("AddOn/CPFReturnReport.aspx", page, new Dictionary<string, string>
                    {
                        { "ddlCpfAccount", account.Groups[1].Value }, { "ddlPeriod", "202601" }, { "ddlSortedBy", "EMPCODE" },
                        { "ddlFormat", "P" }, { "ddlGroupBy1", "" }, { "ddlGroupBy2", "" }, { "btnExcel", "btnExcel" },
                    });
                    Assert.True(xlsx.Length > 4 && xlsx[0] == (byte)'P', System.Text.Encoding.UTF8.GetString(xlsx, 0, Math.Min(xlsx.Length, 2000)));
                    NPOI.SS.UserModel.ISheet sheet = new NPOI.XSSF.UserModel.XSSFWorkbook(new System.IO.MemoryStream(xlsx)).GetSheetAt(0);
                    var rows = new List<string>();
                    for (int r = 0; r <= sheet.LastRowNum; r++)
                        if (sheet.GetRow(r) != null)
                            rows.Add(sheet.GetRow(r).GetCell(0) + " " + sheet.GetRow(r).GetCell(1));
                    Assert.Contains("ID Error Description", rows);
                    Assert.Contains("1 Employee: " + emp + " Twice Tan has 2 employee service records (EMPSERV) for period 202601", rows);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }
    }
}
