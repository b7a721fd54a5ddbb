using System;
using System.Collections.Generic;
using System.Text;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The pay summary, allowance, approval and CPF reports of 019 ReportFlex over HTTP on the started program
    /// (host/start.sh), signed in as ADMIN in the login period 202601 (cycle E).
    /// </summary>
    public class PayReportSiteTests
    {
        // The EMS approval report (EmsApprovalReport, Excel): an employee's pending change of the month, with its field's
        // label, old and new value, is listed in the workbook the page sends.
        [Fact]
        public void EmsApprovalReportListsTheEmployeesPendingChange()
        {
            string emp = "EA" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup =
            {
                "DELETE FROM AUDITDETAIL WHERE FK_ID IN (SELECT ID FROM AUDITHEADER WHERE EMP_NO = '" + emp + "')",
                "DELETE FROM AUDITHEADER WHERE EMP_NO = '" + emp + "'", "DELETE FROM AUDITSETTING WHERE PAGENAME = 'PAGE " + emp + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, HIRED_DATE) VALUES ('" + emp + "', 'Approval Goh', 'DEMO', 'DEMO', '2015-03-01')",
                "INSERT INTO AUDITSETTING (PAGENAME, ISAUDIT, LABELNAME) VALUES ('PAGE " + emp + "', '1', 'Employee Name')",
                "INSERT INTO AUDITHEADER (EMP_NO, IS_APPROVED, LAST_ACTION_BY, UPDATE_BY) VALUES ('" + emp + "', '0', 'ADMIN', 'ADMIN')",
                "INSERT INTO AUDITDETAIL (STATUS, IS_APPROVED, FK_ID, DATECREATED, AUDITSETTING_ID, NEWVALUE, OLDVALUE) SELECT 'U', '0', H.ID, '2026-01-15 10:00', " +
                "S.ID, 'Approval Goh Wei', 'Approval Goh' FROM AUDITHEADER H, AUDITSETTING S WHERE H.EMP_NO = '" + emp + "' AND S.PAGENAME = 'PAGE " + emp + "'");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string html = site.Get("ReportFlex/EmsApprovalReport.aspx");
                    string text = WebSite.WorkbookText(site.PostBackForFile("ReportFlex/EmsApprovalReport.aspx", html, new Dictionary<string, string>
                    {
                        { "chkFullAction", "on" }, { "chkFullApproval", "on" }, { "txtFromDate", "1/1/2026" }, { "txtToDate", "31/1/2026" },
                        { "ddlFromUser", "ADMIN" }, { "ddlToUser", "ADMIN" }, { "ddlFormEmployee", emp }, { "ddlToEmployee", emp },
                        { "btnGenerateAllType", "btnGenerateAllType" },
                    }));
                    Assert.Contains(emp + "\tApproval Goh\tPAGE " + emp + "\tEmployee Name\tApproval Goh\tApproval Goh Wei\tU\t0\tADMIN\t15/01/2026\t", text);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The fixed allowance report (FixedAllowance, Excel): the employee's basic pay of the period and his allowance under
        // the report's heading, grouped as an existing employee and counted.
        [Fact]
        public void FixedAllowanceReportListsTheEmployeesAllowanceUnderItsHeading()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "FA" + id;
            string[] cleanup =
            {
                "DELETE FROM REPORTDETAIL WHERE COLUMNNAME = 'A" + id + "'", "DELETE FROM REPORTMAIN WHERE REPORTNAME = 'FA " + id + "'",
                "DELETE FROM EMP_ALW WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, HIRED_DATE) VALUES ('" + emp + "', 'Allowance Koh', 'DEMO', 'DEMO', '2015-03-01')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, DEPARTMENT, NEW_SALARY) VALUES ('" + emp + "', '202601', 'DEMO', 'GEN', 4321)",
                "INSERT INTO EMP_ALW (EMP_NO, ALLOW_CODE, AMT, EFFDATE) VALUES ('" + emp + "', 'A" + id + "', 275, '2025-01-01')",
                "INSERT INTO REPORTMAIN (REPORTID, REPORTNAME, REPORTTYPE, USERID, ISSHARED, QUERYSTRING, SEQUENCE) SELECT ISNULL(MAX(REPORTID), 0) + 1, 'FA " + id + "', 'TMS_A', 'ADMIN', 0, 'Meal " + id + "', 1 FROM REPORTMAIN",
                "INSERT INTO REPORTDETAIL (REPORTID, FIELDID, COLUMNNAME, HEADER) SELECT REPORTID, 1, 'A" + id + "', 'Meal " + id + "' FROM REPORTMAIN WHERE REPORTNAME = 'FA " + id + "'");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string html = site.Get("ReportFlex/FixedAllowance.aspx");
                    string text = WebSite.WorkbookText(site.PostBackForFile("ReportFlex/FixedAllowance.aspx", html, new Dictionary<string, string>
                    {
                        { "ddlPeriod", "202601" }, { "mtsddlEmployee$txtValue", emp }, { "rdoOrderBy", "EMP_NO" }, { "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Contains("EMP NO\tEMP NAME\tCOY\tBASIC\tMeal " + id + "\tFESTIVE CODE\t", text);
                    Assert.Contains("EXISTING EMPLOYEE\t\n" + emp + "\tAllowance Koh\tDEMO\t4321\t275\t", text);
                    Assert.Contains("TOTAL NO. OF EMPLOYEES LISTED: 1\t", text);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The CPF max report's preview (CPFMaxIndex's preview opens CPFMaxReportNew, detail, then its Excel export): the
        // employee's CPF wages and contributions of the login period, from his year-to-date record.
        [Fact]
        public void CpfMaxPreviewExportsTheEmployeesCpfWagesOfThePeriod()
        {
            string emp = "CN" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup =
            {
                "DELETE FROM YTDEMPL WHERE EMP_CODE = '" + emp + "'", "DELETE FROM CPFMAX WHERE EMPCODE = '" + emp + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, HIRED_DATE) VALUES ('" + emp + "', 'Preview Ong', 'DEMO', 'DEMO', '2015-03-01')",
                "INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, CPFOWWAGE, CPFAWWAGE, EMPLOYEECPF, EMPLOYERCPF, ACTUAL_AW_PAID) VALUES ('" + emp + "', '202601', 'E', 6543, 0, 1308.6, 1112.31, 0)",
                "INSERT INTO CPFMAX (EMPCODE, [YEAR], EMP_NAME, OWWAGE, AWWAGE, CPFMAX, BASIC) VALUES ('" + emp + "', '2026', 'Preview Ong', 6543, 0, 102000, 6543)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string html = site.Post("ReportFlex/CPFMaxIndex.aspx", new Dictionary<string, string>
                    {
                        { "ddlFromEmployee", emp }, { "ddlToEmployee", emp }, { "ddlOption", "D" }, { "SortBy", "rdoEmpNo" }, { "btnPreview", "btnPreview" },
                    });
                    Assert.Contains("Preview Ong", html);
                    string text = WebSite.WorkbookText(site.PostBackForFile("ReportFlex/CPFMaxReportNew.aspx", html, new Dictionary<string, string> { { "btnExportExcel", "btnExportExcel" } }));
                    Assert.Contains("January 2026", text);
                    Assert.Matches(emp + "\tPreview Ong\t202601\t01/03/2015\t.*\t6543\t.*\t1308.6\t1112.31\t", text);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The cost-centre payroll report (PayrollCostCentreCustomizationReport, CSV): the period's pay of the mapped pay
        // item, summed by the employees' cost centres, under the item's description.
        [Fact]
        public void CostCentreReportSumsTheMappedPayItemByCostCentre()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "CC" + id;
            string[] cleanup =
            {
                "DELETE FROM TEMPLATE_MAPPING_PAYITEM WHERE FIELDID = 'F" + id + "'", "DELETE FROM COSTCTR WHERE EMPCODE = '" + emp + "'",
                "DELETE FROM CODE WHERE CODE = 'C" + id + "' AND CATEGORY = 'CST'", "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, HIRED_DATE) VALUES ('" + emp + "', 'Costing Lee', 'DEMO', 'DEMO', '2015-03-01')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', 'P" + id + "', 'ALLOW', 432.1, 0)",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('C" + id + "', 'Costing centre', 'CST', 1)",
                "INSERT INTO COSTCTR (EMPCODE, PERIOD, D_PERCENT, COST_CENTRE) VALUES ('" + emp + "', '202601', 100, 'C" + id + "')",
                "INSERT INTO TEMPLATE_MAPPING_PAYITEM (FIELDID, PAYITEM, DESCRIPTION) VALUES ('F" + id + "', 'P" + id + "', 'Item " + id + "')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string html = site.Get("ReportFlex/PayrollCostCentreCustomizationReport.aspx");
                    string csv = Encoding.ASCII.GetString(site.PostBackForFile("ReportFlex/PayrollCostCentreCustomizationReport.aspx", html, new Dictionary<string, string>
                    {
                        { "txtCompanyID", "DEMO" }, { "txtPaymentDate", "2026-01-31" }, { "chkHeader", "on" }, { "ckbCycle1$1", "E" },
                        { "ddlFromEmployee", emp }, { "ddlToEmployee", emp }, { "btnExportCSV", "btnExportCSV" },
                    }));
                    Assert.Contains("Cost Centre ID,Item " + id, csv);
                    Assert.Contains("DEMO,31012026,", csv);
                    Assert.Contains(",C" + id + ",432.10", csv);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The customised payroll costing report (CustomizePayrollCostingReport, Excel): the employee's pay items of the
        // period spread over the jobs of his timesheet by the days worked on each.
        [Fact]
        public void PayrollCostingReportSpreadsThePayOverTheTimesheetJobs()
        {
            string emp = "PC" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup =
            {
                "DELETE FROM TMS_TRANS_JOB WHERE EMP_NO = '" + emp + "'", "DELETE FROM TMS_TRANS WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, HIRED_DATE, PAY_TYPE, DEPARTMENT_CODE) VALUES ('" + emp + "', 'Costing Tan', 'DEMO', 'DEMO', '2015-03-01', 'SE', 'GEN')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, DEPARTMENT, NEW_SALARY) VALUES ('" + emp + "', '202601', 'DEMO', 'GEN', 3000)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', 'BASIC', 'WAGES', 3000, 0)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', 'TRANSR', 'ALLOW', 90, 0)",
                "INSERT INTO TMS_TRANS (DATE, EMP_NO, WK_HRS, NM_HRS, WDAY, ODD) VALUES ('2026-01-05', '" + emp + "', 8, 8, 'MON', '')",
                "INSERT INTO TMS_TRANS (DATE, EMP_NO, WK_HRS, NM_HRS, WDAY, ODD) VALUES ('2026-01-20', '" + emp + "', 8, 8, 'TUE', '')",
                "INSERT INTO TMS_TRANS_JOB (LINK_ID, DATE, EMP_NO, JOB_NO, _OT2, _ALW2, TIMEIN, TIMEOUT) SELECT ID, DATE, EMP_NO, " +
                "CASE WHEN DAY(DATE) = 5 THEN 'JOBA' ELSE 'JOBB' END, 2, 5, '08:00', '17:00' FROM TMS_TRANS WHERE EMP_NO = '" + emp + "'");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string html = site.Get("ReportFlex/CustomizePayrollCostingReport.aspx");
                    string text = WebSite.WorkbookText(site.PostBackForFile("ReportFlex/CustomizePayrollCostingReport.aspx", html, new Dictionary<string, string>
                    {
                        { "ddlPeriodFrom", "202601" }, { "ddlPeriodTo", "202601" }, { "ddlFromEmployee", emp }, { "ddlToEmployee", emp }, { "ckbCycle1$1", "E" },
                        { "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Contains(emp + "\tCosting Tan\tSE\tGEN (General)\tJOBA\t1\t3000\t0\t0\t45\t", text);
                    Assert.Contains(emp + "\tCosting Tan\tSE\tGEN (General)\tJOBB\t1\t3000\t0\t0\t45\t", text);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The customised payroll summary (Customize_Payroll_Summary_Report, Excel): the employee's negative nett pay, his pay
        // by bank and cash and his SDF and FWL levies of the period, and how many employees have each.
        [Fact]
        public void PayrollSummaryListsTheEmployeesPaymentsAndLevies()
        {
            string emp = "PS" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup =
            {
                "DELETE FROM BANKTRX WHERE EMP_NO = '" + emp + "'", "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'",
                "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            var sql = new List<string>
            {
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, HIRED_DATE) VALUES ('" + emp + "', 'Summary Chua', 'DEMO', 'DEMO', '2015-03-01')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, DEPARTMENT, NEW_SALARY) VALUES ('" + emp + "', '202601', 'DEMO', 'GEN', 2000)",
                "INSERT INTO BANKTRX (EMP_NO, PERIOD, CYCLE, BANK_ID, TRAN_AMT, BANK_AMT) VALUES ('" + emp + "', '202601', 'E', 'DBS', 1000, 1000)",
                "INSERT INTO BANKTRX (EMP_NO, PERIOD, CYCLE, BANK_ID, TRAN_AMT, BANK_AMT) VALUES ('" + emp + "', '202601', 'E', 'CASH', 200, 200)",
            };
            foreach (string row in new[] { "'NETT_WAGE', -50, 0", "'SDF', 0, 11.25", "'FWL', 0, 300" })
                sql.Add("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', " + row + ")");
            Run(sql.ToArray());
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string html = site.Get("ReportFlex/Customize_Payroll_Summary_Report.aspx");
                    string text = WebSite.WorkbookText(site.PostBackForFile("ReportFlex/Customize_Payroll_Summary_Report.aspx", html, new Dictionary<string, string>
                    {
                        { "ddlFromEmployee", emp }, { "ddlToEmployee", emp }, { "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Contains(emp + "\tSummary Chua\t-50\t1000\t200\t0\t11.25\t300\t", text);
                    Assert.Matches("No. of employees\t(\t)?1\t1\t1\t0\t1\t1\t", text);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The bonus tracking report (BonusDueReport, Excel, grouped by section and cost centre): the employee's bonus due
        // amounts under the period/cycles they fall in, of the eleven months before the login period and its mid cycle.
        [Fact]
        public void BonusTrackingReportListsTheBonusDueOfEachPeriod()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "BD" + id;
            string[] cleanup =
            {
                "DELETE FROM BONUS_DUE WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM CODE WHERE CODE IN ('S" + id + "', 'C" + id + "')", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, HIRED_DATE) VALUES ('" + emp + "', 'Bonus Yeo', 'DEMO', 'DEMO', '2015-03-01')",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('S" + id + "', 'Bonus section', 'SEC', 1)",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('C" + id + "', 'Bonus centre', 'CST', 1)",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, DEPARTMENT, SECTION, COST_CENTRE, NEW_SALARY) VALUES ('" + emp + "', '202601', 'DEMO', 'GEN', 'S" + id + "', 'C" + id + "', 5000)",
                "INSERT INTO BONUS_DUE (EMP_NO, PERIOD, CYCLE, TOTAL_WAGE, BONUS_DUE_AMT) VALUES ('" + emp + "', '202512', 'E', 5000, 416.67)",
                "INSERT INTO BONUS_DUE (EMP_NO, PERIOD, CYCLE, TOTAL_WAGE, BONUS_DUE_AMT) VALUES ('" + emp + "', '202601', 'M', 1200, 100)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string html = site.Get("ReportFlex/BonusDueReport.aspx");
                    string text = WebSite.WorkbookText(site.PostBackForFile("ReportFlex/BonusDueReport.aspx", html, new Dictionary<string, string>
                    {
                        { "ddlPeriod", "202601" }, { "ddlCycle", "E" }, { "ddlFirstGroup", "SECTION" }, { "ddlSecondGroup", "COSTCENTER" }, { "ddlOrderBy", "EMP_NO" },
                        { "btnExcel", "btnExcel" },
                    }));
                    Assert.Contains("BONUS TRACKING REPORT AS AT JANUARY 2026", text);
                    Assert.Contains("\t202512/M\t202512/E\t202601/M\t\n", text);
                    Assert.Contains("S" + id + "\t\nC" + id + "\t\n" + emp + "\tBonus Yeo\t0\t", text);
                    Assert.Contains("\t0\t416.67\t100\t\n", text);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }
    }
}
