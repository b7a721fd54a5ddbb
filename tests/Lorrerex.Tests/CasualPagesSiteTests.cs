using System;
using System.Collections.Generic;
using System.Data;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The casual pay pages of CasualPaySetup that the casual menu's links open, driven over HTTP signed in as ADMIN
    /// on rows the tests add and remove.
    /// </summary>
    public class CasualPagesSiteTests
    {
        private const string C = "ctl00$ContentPlaceHolder1$";

        /// <summary>
        /// Casual batch numbers (CasualPaySetup/BatchNumberSetup), in the department mapping (casual_batch_mapping dep): a new
        /// batch number saved from the page stands as an active code of the batch category (BAT) with its department and
        /// period, which the page lists; its search by code with active only lists and counts it alone, not an inactive one.
        /// </summary>
        [Fact]
        public void BatchNumberSetupPageSavesANewBatchNumber()
        {
            DataTable mapping = Read("SELECT [VALUE] FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] = 'casual_batch_mapping'");
            string[] cleanup = { "DELETE FROM CODE WHERE CATEGORY = 'BAT' AND CODE IN ('CBSITE1', 'CBSITE2')", "DELETE FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] = 'casual_batch_mapping'" };
            Run(cleanup);
            Run("INSERT INTO E_SETUP0 (CATEGORY, [PARAM], [VALUE]) VALUES ('ePayroll', 'casual_batch_mapping', 'dep')",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('CBSITE2', 'CASUAL BATCH SITE OLD', 'BAT', 0)");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "CasualPaySetup/BatchNumberSetup.aspx";
                    string page = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { C + "btnAddNew", "btnAddNew" } });
                    page = site.PostBack(path, page, new Dictionary<string, string>
                    {
                        { C + "txtCode", "cbsite1" }, { C + "txtDescription", "casual batch site" }, { C + "ddlDepartment", "GEN" }, { C + "ddlPeriod", "202601" },
                        { C + "btnSaveAndViewList", "btnSaveAndViewList" },
                    });
                    Assert.Contains("<td>CBSITE1</td><td>CASUAL BATCH SITE</td><td>GEN</td><td>202601</td>", page);
                    page = site.PostBack(path, page, new Dictionary<string, string>
                    {
                        { C + "ddlSearchBy", "C" }, { C + "txtNormalSearch", "CBSITE" }, { C + "rdolist", "1" }, { C + "btnNormalSearch", "btnNormalSearch" },
                    });
                    Assert.Contains("<td>CBSITE1</td>", page);
                    Assert.DoesNotContain("<td>CBSITE2</td>", page);
                    Assert.Contains("lblFoundRecord\">1</span>", page);
                }
                DataTable saved = Read("SELECT [DESC], ISACTIVE, MAPCODE, N1CLAIM FROM CODE WHERE CATEGORY = 'BAT' AND CODE = 'CBSITE1'");
                Assert.Equal(1, saved.Rows.Count);
                Assert.Equal(new object[] { "CASUAL BATCH SITE", 1, "GEN", "202601" },
                    new object[] { saved.Rows[0][0].ToString().Trim(), Convert.ToInt32(saved.Rows[0][1]), saved.Rows[0][2].ToString().Trim(), saved.Rows[0][3].ToString().Trim() });
            }
            finally
            {
                Run(cleanup);
                if (mapping.Rows.Count > 0)
                    Run(new Dictionary<string, object> { { "@VALUE1", mapping.Rows[0][0] } }, "INSERT INTO E_SETUP0 (CATEGORY, [PARAM], [VALUE]) VALUES ('ePayroll', 'casual_batch_mapping', @VALUE1)");
            }
        }

        /// <summary>
        /// The casual data entry pages' Excel export (here CasualPaySetup/CasualDataEntryWithPaging; template
        /// Upload/Template/CasualDataExport.xls): the picked batch's casual rows of the login period and the cycle come out
        /// one line each, with the employee's name.
        /// </summary>
        [Fact]
        public void CasualDataEntryWithPagingPageExportsTheBatchRowsToExcel()
        {
            string[] cleanup = { "DELETE FROM CASUAL WHERE EMPCODE = 'CXSITE1'", "DELETE FROM CODE WHERE CATEGORY = 'BAT' AND CODE = 'CXSITE1'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'CXSITE1'" };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, PAY_TYPE, COMPANYCODE, COMPANY_CODE) VALUES ('CXSITE1', 'CASUAL EXPORT SITE TEST', '2020-01-06', 'MONTHLY', 'DEMO', 'DEMO')",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('CXSITE1', 'CASUAL EXPORT SITE BATCH', 'BAT', 1)",
                "INSERT INTO CASUAL (EMPCODE, PERIOD, CYCLE, BATCHNO, PDATE, VOUCHER, RATE, [HOUR], AMOUNT, TOTAL_AMOUNT, COMPANYCODE) VALUES ('CXSITE1', '202601', 'E', 'CXSITE1', '2026-01-12', 'V9', 12.5, 8, 100, 100, 'DEMO')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "CasualPaySetup/CasualDataEntryWithPaging.aspx";
                    var batch = new Dictionary<string, string> { { "ddlBatchNo", "CXSITE1" }, { "ddlCycle", "E" }, { "ddlPageSize", "10" } };
                    string page = site.PostBack(path, site.Get(path), new Dictionary<string, string>(batch) { { "__EVENTTARGET", "ddlBatchNo" } });
                    byte[] file = site.PostBackForFile(path, page, new Dictionary<string, string>(batch) { { "btnExportToExcel", "btnExportToExcel" } });
                    Assert.False(System.Text.Encoding.UTF8.GetString(file, 0, Math.Min(200, file.Length)).Contains("<html"), System.Text.Encoding.UTF8.GetString(file));
                    var xls = new FlexCel.XlsAdapter.XlsFile(true);
                    xls.Open(new System.IO.MemoryStream(file));
                    Assert.Equal(new object[] { "CXSITE1", "CASUAL EXPORT SITE TEST", "CXSITE1", "V9", 8d, 12.5d, 100d, 100d, "" },
                        new object[] { xls.GetCellValue(5, 1), xls.GetCellValue(5, 2), xls.GetCellValue(5, 4), xls.GetCellValue(5, 5), Convert.ToDouble(xls.GetCellValue(5, 8)),
                            Convert.ToDouble(xls.GetCellValue(5, 9)), Convert.ToDouble(xls.GetCellValue(5, 10)), Convert.ToDouble(xls.GetCellValue(5, 21)), Convert.ToString(xls.GetCellValue(6, 1)) });
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        /// <summary>
        /// Casual data entry with paging (CasualPaySetup/CasualDataEntryWithPaging): with a batch picked, the page's new
        /// row takes an employee's day, hours and rate, and its save writes the row into the batch of the login period
        /// and the cycle, its amount the hours times the rate, which the page then lists with the employee's name.
        /// </summary>
        [Fact]
        public void CasualDataEntryWithPagingPageSavesANewRowIntoTheBatch()
        {
            string[] cleanup =
            {
                "DELETE FROM CASUAL WHERE EMPCODE = 'CWSITE1'", "DELETE FROM CODE WHERE CATEGORY = 'BAT' AND CODE = 'CWSITE1'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'CWSITE1'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, PAY_TYPE, COMPANYCODE, COMPANY_CODE) VALUES ('CWSITE1', 'CASUAL PAGING SITE TEST', '2020-01-06', 'MONTHLY', 'DEMO', 'DEMO')",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('CWSITE1', 'CASUAL PAGING SITE BATCH', 'BAT', 1)");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "CasualPaySetup/CasualDataEntryWithPaging.aspx";
                    const string row = "GridView1$ctl02$";
                    var batch = new Dictionary<string, string> { { "ddlBatchNo", "CWSITE1" }, { "ddlCycle", "E" }, { "ddlPageSize", "10" } };
                    string page = site.PostBack(path, site.Get(path), new Dictionary<string, string>(batch) { { "__EVENTTARGET", "ddlBatchNo" } });
                    page = site.PostBack(path, page, new Dictionary<string, string>(batch) { { "btnNew", "btnNew" } });
                    page = site.PostBack(path, page, new Dictionary<string, string>(batch)
                    {
                        { row + "txtEmpCode", "CWSITE1" }, { row + "txtDate", "12/01/2026" }, { row + "txtVoucher", "V1" }, { row + "txtDepartment", "NONE" },
                        { row + "txtSection", "NONE" }, { row + "txtHourDay", "8" }, { row + "txtRate", "12.5" }, { "btnSave", "btnSave" },
                    });
                    Assert.Contains("CASUAL PAGING SITE TEST", page);
                }
                DataTable casual = Read("SELECT PERIOD, CYCLE, PDATE, [HOUR], RATE, AMOUNT, TOTAL_AMOUNT FROM CASUAL WHERE EMPCODE = 'CWSITE1' AND BATCHNO = 'CWSITE1'");
                Assert.Equal(1, casual.Rows.Count);
                DataRow r = casual.Rows[0];
                Assert.Equal(new object[] { "202601", "E", new DateTime(2026, 1, 12), 8d, 12.5d, 100d, 100d },
                    new object[] { r[0].ToString().Trim(), r[1].ToString().Trim(), Convert.ToDateTime(r[2]), Convert.ToDouble(r[3]), Convert.ToDouble(r[4]), Convert.ToDouble(r[5]), Convert.ToDouble(r[6]) });
            }
            finally
            {
                Run(cleanup);
            }
        }

        /// <summary>
        /// Casual import (CasualPaySetup/CasualImportData): the approved e-casual time rows of the login month are
        /// imported as casual rows of the login period and cycle, in the batch of the period, cycle and worker type
        /// (which the import adds), with their hours less the deducted ones, rate, pay and transport allowance, and the
        /// time row is marked as paid in that period.
        /// </summary>
        [Fact]
        public void CasualImportDataPageImportsTheApprovedTimeRows()
        {
            bool batchStood = Read("SELECT CODE FROM CODE WHERE CATEGORY = 'BAT' AND CODE = '202601-E-C'").Rows.Count > 0;
            string[] cleanup = { "DELETE FROM CASUAL WHERE EMPCODE = 'CISITE1'", "DELETE FROM OT_TRANS WHERE EMP_NO = 'CISITE1'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'CISITE1'" };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, PAY_TYPE, WORKER_TYPE, COMPANYCODE, COMPANY_CODE) VALUES ('CISITE1', 'CASUAL IMPORT SITE TEST', '2020-01-06', 'MONTHLY', 'C', 'DEMO', 'DEMO')",
                "INSERT INTO OT_TRANS (EMP_NO, CDATE, DEPT, STATUS, NORMAL_AMT, NORMAL_HRS, DEDUCT_HRS, MEAL_ALLW, SHIFT_ALW, TPT_ALW, MISC_ALW, OTHER_ALW, OT1_RATE) " +
                "VALUES ('CISITE1', '2026-01-14', 'GEN', 'APPROVED', 96, 9, 1, '0', '0', 7.5, '0', '0', 12)");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "CasualPaySetup/CasualImportData.aspx";
                    string page = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { C + "ddlOption", "W" }, { C + "btnImport", "btnImport" } });
                    Assert.Contains("Import successful.", page);
                }
                DataTable casual = Read("SELECT PERIOD, CYCLE, BATCHNO, [HOUR], RATE, AMOUNT, AMOUNT3, TOTAL_AMOUNT, VOUCHER FROM CASUAL WHERE EMPCODE = 'CISITE1'");
                Assert.Equal(1, casual.Rows.Count);
                DataRow r = casual.Rows[0];
                Assert.Equal(new object[] { "202601", "E", "202601-E-C", 8d, 12d, 96d, 7.5d, 103.5d, "EVOUCHER" },
                    new object[] { r[0].ToString().Trim(), r[1].ToString().Trim(), r[2].ToString().Trim(), Convert.ToDouble(r[3]), Convert.ToDouble(r[4]), Convert.ToDouble(r[5]), Convert.ToDouble(r[6]), Convert.ToDouble(r[7]), r[8].ToString().Trim() });
                Assert.Equal("202601", Read("SELECT PAYPERIOD FROM OT_TRANS WHERE EMP_NO = 'CISITE1'").Rows[0][0].ToString().Trim());
            }
            finally
            {
                Run(cleanup);
                if (!batchStood)
                    Run("DELETE FROM CODE WHERE CATEGORY = 'BAT' AND CODE = '202601-E-C'");
            }
        }

        /// <summary>
        /// Casual transfer to the payroll (CasualPaySetup/CasualTransferPayroll): with a full-time database and an
        /// allowance code set up (here the company's own database), each internal worker's casual pay of the login
        /// period and cycle is handed over as one allowance line of his total for the full-time payroll (TABLE_REF).
        /// </summary>
        [Fact]
        public void CasualTransferPayrollPageHandsTheCasualPayOverAsAnAllowance()
        {
            DataTable settings = Read("SELECT [PARAM], [VALUE] FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] IN ('casual_targetdb', 'casual_target_allowcode')");
            string[] cleanup =
            {
                "DELETE FROM TABLE_REF WHERE EMP_NO = 'CTSITE1'", "DELETE FROM CASUAL WHERE EMPCODE = 'CTSITE1'", "DELETE FROM EMPLOYMT WHERE EMP_NO = 'CTSITE1'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = 'CTSITE1'", "DELETE FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] IN ('casual_targetdb', 'casual_target_allowcode')",
            };
            Run(cleanup);
            Run("INSERT INTO E_SETUP0 ([PARAM], CATEGORY, [VALUE]) VALUES ('casual_targetdb', 'ePayroll', 'DEMO')",
                "INSERT INTO E_SETUP0 ([PARAM], CATEGORY, [VALUE]) VALUES ('casual_target_allowcode', 'ePayroll', 'BONU')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, PAY_TYPE, WORKER_TYPE, COMPANYCODE, COMPANY_CODE) VALUES ('CTSITE1', 'CASUAL TRANSFER SITE TEST', '2020-01-06', 'MONTHLY', 'C', 'DEMO', 'DEMO')",
                "INSERT INTO EMPLOYMT (EMP_NO, TENURE_SERV, EFFECTIVE_DATE) VALUES ('CTSITE1', 'INT', '2020-01-06')",
                "INSERT INTO CASUAL (EMPCODE, PERIOD, CYCLE, BATCHNO, PDATE, RATE, [HOUR], AMOUNT, TOTAL_AMOUNT, COMPANYCODE) VALUES ('CTSITE1', '202601', 'E', 'CTSITE1', '2026-01-10', 10, 8, 80, 80, 'DEMO')",
                "INSERT INTO CASUAL (EMPCODE, PERIOD, CYCLE, BATCHNO, PDATE, RATE, [HOUR], AMOUNT, TOTAL_AMOUNT, COMPANYCODE) VALUES ('CTSITE1', '202601', 'E', 'CTSITE1', '2026-01-11', 10, 4, 40, 45.5, 'DEMO')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "CasualPaySetup/CasualTransferPayroll.aspx";
                    string page = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { C + "btnTransfer", "btnTransfer" } });
                    Assert.Contains("Employee# CTSITE1 - OK", page);
                }
                DataTable line = Read("SELECT TABLE_NAME, FIELD, VALUE_EE, Period, Cycle, TempType FROM TABLE_REF WHERE EMP_NO = 'CTSITE1'");
                Assert.Equal(1, line.Rows.Count);
                DataRow r = line.Rows[0];
                Assert.Equal(new object[] { "P_HTRX", "BONU", 125.5d, "202601", "E", "ALLOWANCE" },
                    new object[] { r[0].ToString().Trim(), r[1].ToString().Trim(), Convert.ToDouble(r[2]), r[3].ToString().Trim(), r[4].ToString().Trim(), r[5].ToString().Trim() });
            }
            finally
            {
                Run(cleanup);
                foreach (DataRow s in settings.Rows)
                    Run(new Dictionary<string, object> { { "@CODE", s[0] }, { "@VALUE1", s[1] } }, "INSERT INTO E_SETUP0 ([PARAM], CATEGORY, [VALUE]) VALUES (@CODE, 'ePayroll', @VALUE1)");
            }
        }

        /// <summary>
        /// Casual allowance mapping (CasualPaySetup/CasualAllowAndDeduct): a stored allowance code with trailing spaces
        /// (as a fixed-width column gives it back) is shown selected, with the rest of the record (borne by employer).
        /// </summary>
        [Fact]
        public void CasualAllowAndDeductPageShowsAStoredCodeWithTrailingSpaces()
        {
            DataTable before = Read("SELECT ID, ALLOW1, BORNED_BY_EMP FROM CASUALALLOWANCE");
            if (before.Rows.Count == 0)
                Run("INSERT INTO CASUALALLOWANCE (LUMP_EE_ER, BORNED_BY_EMP, ALLOW1, ALLOW2, ALLOW3, ALLOW4, ALLOW5, CPF_DEDUCT) VALUES ('F', 'F', '', '', '', '', '', '')");
            Run("UPDATE CASUALALLOWANCE SET ALLOW1 = 'BASIC   ', BORNED_BY_EMP = 'T'");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("CasualPaySetup/CasualAllowAndDeduct.aspx");
                    string meal = page.Substring(page.IndexOf("ddlMeal\""), page.IndexOf("ddlShift\"") - page.IndexOf("ddlMeal\""));
                    Assert.Contains("selected=\"selected\" value=\"BASIC\"", meal);
                    Assert.Matches("id=\"[^\"]*chkBornByEmployer\"[^>]*checked", page);
                }
            }
            finally
            {
                if (before.Rows.Count == 0)
                    Run("DELETE FROM CASUALALLOWANCE");
                else
                    foreach (DataRow r in before.Rows)
                        Run(new Dictionary<string, object> { { "@ID", r["ID"] }, { "@ALLOW1", r["ALLOW1"] }, { "@BORNED", r["BORNED_BY_EMP"] } },
                            "UPDATE CASUALALLOWANCE SET ALLOW1 = @ALLOW1, BORNED_BY_EMP = @BORNED WHERE ID = @ID");
            }
        }
    }
}
