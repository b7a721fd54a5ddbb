using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The employee's payroll setup page (PayrollSetup/N_E_Payroll, left menu "Payroll Setup") over HTTP on the started
    /// program, signed in as MYADMIN: its pay type and day-rate and NPL formula lists (CODE PAT and DAI,
    /// db/87_my_id_start.sql), what a save stores, and the MYDEMO run of Payroll/process that reads it.
    /// </summary>
    public class PayrollSetupSiteTests
    {
        private const string Page = "PayrollSetup/N_E_Payroll.aspx";

        /// <summary>The page for the employee, chosen in the master page's list.</summary>
        private static string Open(WebSite site, string empNo)
        {
            return SetupSiteTests.Click(site, Page, site.Get(Page), null, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "__EVENTTARGET", "ctl00$ddlEmployeeID" } });
        }

        /// <summary>Posts the process page's run for the session's employees; returns its result.</summary>
        private static string Process(WebSite site)
        {
            return site.PostBack("Payroll/process.aspx", site.Get("Payroll/process.aspx"), new Dictionary<string, string> { { "__EVENTTARGET", "pbProcessStatus" }, { "__EVENTARGUMENT", "" } });
        }

        /// <summary>
        /// The seeded MY00001 (pay type SN, formulas 04) opens with no fault; a save with the day-rate formula 03
        /// and the mid-month EPF deduction picked keeps his pay type and his NPL formula, stores 03 and 'T' and leaves
        /// his mid-month SOCSO and EIS and his HRD choices as they were (it saves the statutory tab's choices too, so his
        /// rows are put back afterwards), and the MYDEMO run still pays his RM4,000 basic.
        /// </summary>
        [Fact]
        public void SaveKeepsThePayTypeAndStoresTheFormulaPicked()
        {
            var p = new Dictionary<string, object> { { "@A", "MY00001" }, { "@U", "MYADMIN" } };
            DataTable employee = Read("SELECT * FROM EMPLOYEE WHERE EMP_NO = @A", p), items = Read("SELECT * FROM EMP_PAYITEM_MY WHERE EMP_NO = @A", p);
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "MYADMIN"));
                    string page = Open(site, "MY00001");
                    Assert.DoesNotContain("FaultException", page);
                    Assert.Contains("<option selected=\"selected\" value=\"SN\">Monthly Rated [SN]</option>", page);
                    Assert.Contains("<option selected=\"selected\" value=\"04\">22 Days per Month [04]</option>", page);
                    Assert.Contains("Record updated successfully.", SetupSiteTests.Click(site, Page, page, "btnSave", new Dictionary<string, string> { { "ddlDailyRateFormula", "03" }, { "ddlMidMthDetEPF", "T" } }));
                }
                DataRow saved = Read("SELECT PAY_TYPE, DAYRATE_FMLR_CODE, NPLRATE_FMLR_CODE FROM EMPLOYEE WHERE EMP_NO = @A", p).Rows[0];
                Assert.Equal(new[] { "SN", "03", "04" }, saved.ItemArray.Select(v => v.ToString().Trim()));
                string[] others = { "IS_MID_DEDUCT_SOCSO", "IS_MID_DEDUCT_EIS", "IS_HRD" };
                DataRow choices = Read("SELECT IS_MID_DEDUCT_EPF, " + string.Join(", ", others) + " FROM EMP_PAYITEM_MY WHERE EMP_NO = @A", p).Rows[0];
                Assert.Equal(new[] { "T" }.Concat(others.Select(c => items.Rows[0][c].ToString())), choices.ItemArray.Select(v => v.ToString()));
                using (new SeededPayRun("MYADMIN", "MY00001", "MY00002"))
                    Assert.Equal(4000, Convert.ToDouble(Read("SELECT AMT_EE FROM P_HTRX WHERE EMPCODE = @A AND PERIOD = '202601' AND CYCLE = 'E' AND PAYCODE = 'BASIC'", p).Rows[0][0]));
            }
            finally
            {
                StatutorySiteTests.Restore("EMPLOYEE", employee.Rows[0], "MY00001");
                StatutorySiteTests.Restore("EMP_PAYITEM_MY", items.Rows[0], "MY00001");
                TestDatabase.Run(p, "DELETE FROM AUDITMAIN WHERE USERID = @U");
            }
        }

        /// <summary>
        /// An employee added as MYADMIN (behind the head-count check, let past by E_SETUP0 skip_head_count as in
        /// EmployeeMasterTests), hired inside the period, comes with the add's pay type SN and no formulas, which the run
        /// refuses: the page shows his pay type and offers the formulas, and once saved the next MYDEMO run pays him his
        /// basic prorated from the hire (RM3,000, the starting pay his career row is given here, for his working days
        /// over 22, the profile MYDEFAULT's formula 04) and still pays the seeded employees theirs. The original hire date
        /// entered on the add (an earlier service, 01/03/2015) is stored as entered, not as the hire date.
        /// </summary>
        [Fact]
        public void AddedMalaysianGetsHisFormulasOnThePageAndTheRunPaysHim()
        {
            string empNo = "PS" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var p = new Dictionary<string, object> { { "@E", empNo }, { "@A", "MY00001" }, { "@B", "MY00002" }, { "@U", "MYADMIN" } };
            TestDatabase.Run("INSERT INTO E_SETUP0 (CATEGORY, [PARAM], [VALUE]) VALUES ('ePayroll', 'skip_head_count', '1')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "MYADMIN"));
                    const string ems = "PayrollSetup/N_EMSDetails.aspx";
                    SetupSiteTests.Click(site, ems, SetupSiteTests.Click(site, ems, site.Get(ems), "btnNew"), "btnSave", new Dictionary<string, string>
                    {
                        { "txtEmployeeID", empNo }, { "txtFullName", "PAYROLL SETUP ADD TEST" }, { "dtpDateofBirth", "15/01/1990" }, { "dtpHiredDateDetail", "05/01/2026" },
                        { "dtpOriginalHiredDate", "01/03/2015" },
                    });
                    Assert.Equal(new DateTime(2015, 3, 1), Convert.ToDateTime(Read("SELECT ORI_HIRED_DATE FROM EMPLOYEE WHERE EMP_NO = @E", p).Rows[0][0]));
                    TestDatabase.Run(p, "UPDATE EMP_PROS SET NEW_SALARY = 3000 WHERE EMP_NO = @E");
                    Assert.Contains("Invalid Employee Setting", Process(site));

                    string page = Open(site, empNo);
                    Assert.Contains("<option selected=\"selected\" value=\"SN\">Monthly Rated [SN]</option>", page);
                    Assert.Contains("<option value=\"04\">22 Days per Month [04]</option>", page);
                    Assert.Contains("Record updated successfully.", SetupSiteTests.Click(site, Page, page, "btnSave", new Dictionary<string, string>
                    {
                        { "ddlDailyRateFormula", "04" }, { "ddlNPLDailyFormula", "04" },
                    }));
                    Assert.Contains("Employee Code[" + empNo + "] - Processed", Process(site));
                }
                DataTable basic = Read("SELECT AMT_EE FROM P_HTRX WHERE EMPCODE IN (@E, @A, @B) AND PERIOD = '202601' AND CYCLE = 'E' AND PAYCODE = 'BASIC' ORDER BY EMPCODE", p);
                double days = Convert.ToDouble(Read("SELECT COUNT(*) FROM EMP_CLD WHERE EMP_NO = @E AND [DATE] BETWEEN '2026-01-05' AND '2026-01-31' AND WORKCODE = 'F'", p).Rows[0][0]);
                Assert.InRange(days, 1, 21);
                Assert.Equal(new[] { 4000, 5500, Math.Round(3000 * days / 22, 2) }, basic.Rows.Cast<DataRow>().Select(r => Convert.ToDouble(r["AMT_EE"])));
            }
            finally
            {
                // the setting; what the runs write for the three and the user's audit rows; the rows the add wrote
                TestDatabase.Run(p, "DELETE FROM E_SETUP0 WHERE [PARAM] = 'skip_head_count'",
                    @"DELETE FROM P_HTRX WHERE EMPCODE IN (@E, @A, @B); DELETE FROM YTDEMPL WHERE EMP_CODE IN (@E, @A, @B); DELETE FROM BANKTRX WHERE EMP_NO IN (@E, @A, @B);
 DELETE FROM TAXCAL_F WHERE EMPCODE IN (@E, @A, @B); DELETE FROM TAXCAL_F WHERE PERIOD = '202601' AND MODIFIED_BY = @U; DELETE FROM AUDITMAIN WHERE USERID = @U OR EMP_NO = @E",
                    "DELETE FROM COSTCTR WHERE EMPCODE = @E");
                foreach (string table in new[] { "EMP_BNK", "EMPSERV", "EMP_CLD", "EMPLOYEEPAYGROUPDETAILS", "EMPLOYMT", "EMPMISC", "EMP_PROS", "EMP_PAYITEM_MY", "EMPLOYEE" })
                    TestDatabase.Run(p, "DELETE FROM " + table + " WHERE EMP_NO = @E");
            }
        }
        /// <summary>
        /// The employee's allowances (PayrollSetup/N_PayRollAllowDeduc): with two saved, a click on the second row (the
        /// row's postback of Select$1) opens that allowance in the entry boxes.
        /// </summary>
        [Fact]
        public void AllowancePageOpensItsSecondRow()
        {
            string empNo = "AD" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            TestDatabase.Run(p, "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, SEX, NATIONAL_CODE, NEW_IC, HIRED_DATE, CITIZEN_CODE, PAY_TYPE, COMPANYCODE, COMPANY_CODE, CATEGORY_CODE) " +
                "VALUES (@EMP, 'ALLOWANCE ROW TEST', '1990-01-15', 'M', 'SG', 'S9012345J', '2020-02-01', '1', 'S', 'DEMO', 'DEMO', 'NONE')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollSetup/N_PayRollAllowDeduc.aspx";
                    string page = SetupSiteTests.Click(site, path, site.Get(path), null, new Dictionary<string, string> { { "ddlEmployeeID", empNo }, { "__EVENTTARGET", "ctl00$ddlEmployeeID" } });
                    foreach (string code in new[] { "BASIC", "TRANSPRT" })
                        page = SetupSiteTests.Click(site, path, SetupSiteTests.Click(site, path, page, "btnNew"), "btnSave", new Dictionary<string, string>
                        {
                            { "txtEmpAlloCode", code }, { "txtAlloEmpAmount", "150" }, { "txtRecurring", "1" }, { "dtpAlloEffDate", "01/01/2026" }, { "dtpAlloPaymentDate", "01/01/2026" },
                        });
                    var second = System.Text.RegularExpressions.Regex.Match(page, "__doPostBack\\(&#39;([^&]*gvEmpAllowDedu)&#39;,&#39;Select\\$1&#39;\\)\">\\s*<td>([^<]*)</td>");
                    Assert.True(second.Success);
                    string opened = SetupSiteTests.Click(site, path, page, null, new Dictionary<string, string> { { "__EVENTTARGET", second.Groups[1].Value }, { "__EVENTARGUMENT", "Select$1" } });
                    Assert.Contains("value=\"" + second.Groups[2].Value + "\"", System.Text.RegularExpressions.Regex.Match(opened, "<input[^>]*txtEmpAlloCode[^>]*>").Value);
                }
            }
            finally
            {
                TestDatabase.Run(p, "DELETE FROM EMP_ALW WHERE EMP_NO = @EMP", "DELETE FROM AUDITMAIN WHERE EMP_NO = @EMP", "DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP");
            }
        }

        /// <summary>
        /// GL Line Setup (GL/GLLineSetup): a description entered again is refused with "Duplicate record." and kept once.
        /// </summary>
        [Fact]
        public void GLLineSetupRefusesADuplicateDescription()
        {
            string line = "SW GL LINE " + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var p = new Dictionary<string, object> { { "@D", line } };
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "GL/GLLineSetup.aspx";
                    string page = site.Get(path);
                    for (int i = 0; i < 2; i++)
                        page = site.PostBack(path, site.PostBack(path, page, new Dictionary<string, string> { { "btnAddNew", "btnAddNew" } }),
                            new Dictionary<string, string> { { "txtDescription", line }, { "btnSaveAndViewList", "btnSaveAndViewList" } });
                    Assert.Contains("Duplicate record.", page);
                }
                Assert.Equal(1, Read("SELECT ID FROM GLLINE WHERE [DESC] = @D", p).Rows.Count);
            }
            finally { TestDatabase.Run(p, "DELETE FROM GLLINE WHERE [DESC] = @D", "DELETE FROM AUDITMAIN WHERE TABLENAME = 'GLLine' AND NEW_VALUE = @D"); }
        }

        /// <summary>
        /// The stop payment indicator (PayrollSetup/N_PayrollNoticePeriod): a stop set for IRS00001 (F from 01/02/2026,
        /// stored as E to 31/12/9999) reopens as F, and is lifted again by choosing no indicator with the dates cleared.
        /// </summary>
        [Fact]
        public void StopPaymentPageLiftsAStopItSet()
        {
            var p = new Dictionary<string, object> { { "@A", "IRS00001" } };
            DataRow kept = Read("SELECT STOP_IND, STOP_STDATE, STOP_ENDDATE FROM EMPLOYEE WHERE EMP_NO = @A", p).Rows[0];
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollSetup/N_PayrollNoticePeriod.aspx";
                    string page = SetupSiteTests.Click(site, path, site.Get(path), null, new Dictionary<string, string> { { "ddlEmployeeID", "IRS00001" }, { "__EVENTTARGET", "ctl00$ddlEmployeeID" } });
                    page = SetupSiteTests.Click(site, path, page, "btnSave", new Dictionary<string, string> { { "ddlStopPayment", "F" }, { "dtpStopPayEffDate", "01/02/2026" }, { "dtpStopPayEndDate", "28/02/2026" } });
                    Assert.Equal("E", Read("SELECT STOP_IND FROM EMPLOYEE WHERE EMP_NO = @A", p).Rows[0][0].ToString().Trim());
                    page = SetupSiteTests.Click(site, path, site.Get(path), null, new Dictionary<string, string> { { "ddlEmployeeID", "IRS00001" }, { "__EVENTTARGET", "ctl00$ddlEmployeeID" } });
                    Assert.Contains("<option selected=\"selected\" value=\"F\">", page);
                    page = SetupSiteTests.Click(site, path, page, "btnSave", new Dictionary<string, string> { { "ddlStopPayment", "" }, { "dtpStopPayEffDate", "" }, { "dtpStopPayEndDate", "" } });
                    Assert.Contains("successfully", page);
                }
                Assert.Equal("", Read("SELECT STOP_IND FROM EMPLOYEE WHERE EMP_NO = @A", p).Rows[0][0].ToString().Trim());
            }
            finally
            {
                TestDatabase.Run(new Dictionary<string, object> { { "@A", "IRS00001" }, { "@I", kept["STOP_IND"] }, { "@S", kept["STOP_STDATE"] }, { "@E", kept["STOP_ENDDATE"] } },
                    "UPDATE EMPLOYEE SET STOP_IND = @I, STOP_STDATE = @S, STOP_ENDDATE = @E WHERE EMP_NO = @A", "DELETE FROM AUDITMAIN WHERE EMP_NO = @A AND TABLENAME = 'EMPLOYEE' AND FIELDNAME LIKE 'STOP%'");
            }
        }
    }
}
