using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// Selvonex's pre-payroll generation and velteRia briroFen's SolraLor OT report over HTTP, signed in as ADMIN
    /// (company DEMO, login period 202601, cycle E). Each test makes its own rows and removes them again.
    /// </summary>
    public class SelvonexBriroFenSiteTests
    {
        /// <summary>
        /// Selvonex_PreProcessPayroll's process writes the period's BASIC line (the period's salary of its service
        /// record, the month's dates) in P_HTRX_PRE for an employee with no line yet.
        /// </summary>
        [Fact]
        public void PrePayrollGenerationWritesTheEmployeesBasicLine()
        {
            string emp = "SG" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            object lastId = Read("SELECT ISNULL(MAX(ID), 0) ID FROM P_HTRX_PRE").Rows[0]["ID"];
            try
            {
                Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, DEPARTMENT_CODE, COMPANY_CODE, COMPANYCODE) VALUES ('" + emp + "', 'PRE PAYROLL GENERATION', '2020-01-01', 'GEN', 'DEMO', 'DEMO')",
                    "INSERT INTO EMPSERV (EMP_NO, PERIOD, NEW_SALARY) VALUES ('" + emp + "', '202601', 4321)");
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "Customization/SelvonexPayroll/Selvonex_PreProcessPayroll.aspx";
                    string done = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "rbList", "NEW" }, { "txtOTA", "0" }, { "txtLeavePay", "0" }, { "btnProcess", "btnProcess" } });
                    Assert.Contains("Processsed Successfully", done);
                    DataTable line = Read("SELECT PAYCODE, AMT, DEPARTMENT, STARTDATE, ENDDATE FROM P_HTRX_PRE WHERE EMPNO = '" + emp + "' AND PERIOD = '202601'");
                    Assert.Equal(1, line.Rows.Count);
                    Assert.Equal("BASIC", line.Rows[0]["PAYCODE"].ToString().Trim());
                    Assert.Equal(4321d, Convert.ToDouble(line.Rows[0]["AMT"]));
                    Assert.Equal("GEN", line.Rows[0]["DEPARTMENT"].ToString().Trim());
                    Assert.Equal(new DateTime(2026, 1, 31), Convert.ToDateTime(line.Rows[0]["ENDDATE"]));
                }
            }
            finally
            {
                Run("DELETE FROM P_HTRX_PRE WHERE ID > " + lastId + " OR EMPNO = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'");
            }
        }

        /// <summary>
        /// briroFen's OT report (Customization/SolraLor/OTReport), detailed, exports the employee's OT hours of the
        /// period from OT_OTDATA into its workbook.
        /// </summary>
        [Fact]
        public void OtReportExportsTheEmployeesOvertimeHours()
        {
            string emp = "OB" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup = { "DELETE FROM OT_OTDATA WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'" };
            try
            {
                Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, DEPARTMENT_CODE, COMPANY_CODE, COMPANYCODE) VALUES ('" + emp + "', 'OT REPORT TEST', '2020-01-01', 'GEN', 'DEMO', 'DEMO')",
                    "INSERT INTO OT_OTDATA (EMP_NO, PERIOD, CYCLE, ISACTIVE, [DATE], OT15_O_C) VALUES ('" + emp + "', '202601', 'E', '1', '2026-01-05', 13.75)");
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "Lorrerex/velteRia/briroFen/Customization/SolraLor/OTReport.aspx";
                    byte[] xls = site.PostBackForFile(path, site.Get(path), new Dictionary<string, string>
                    {
                        { "ddlPeriod", "202601" }, { "ddlFromDept", "GEN" }, { "ddlToDept", "GEN" }, { "chkDetailedReport", "on" }, { "btnExportExcel", "btnExportExcel" },
                    });
                    var sheet = new NPOI.HSSF.UserModel.HSSFWorkbook(new MemoryStream(xls)).GetSheetAt(0);
                    NPOI.SS.UserModel.IRow row = null;
                    for (int r = 0; r <= sheet.LastRowNum; r++)
                        if (sheet.GetRow(r) != null && sheet.GetRow(r).GetCell(1) != null && sheet.GetRow(r).GetCell(1).ToString() == emp)
                            row = sheet.GetRow(r);
                    Assert.True(row != null, "the employee is not in the report");
                    // OT15_O_C, after the department, employee, date and the ten FIX columns.
                    Assert.Equal(13.75, row.GetCell(17).NumericCellValue);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }
    }
}
