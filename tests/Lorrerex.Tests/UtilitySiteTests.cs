using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BAL;
using Xunit;

using static Lorrerex.Tests.WebSite;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The utility jobs of the ePayroll site (019 Utility) over HTTP, signed in as a user of the
    /// administrator group. Needs the host running (host/start.sh).
    /// </summary>
    public class UtilitySiteTests
    {
        private static DbConnect Open()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(new DbToken { Server = "127.0.0.1,1433", Database = "DEMO", User = "epayroll", Id = "ePayroll#2026", DbSource = 1 }), db.ErrMsg);
            return db;
        }

        [Fact]
        public void ChangedPasswordSignsTheUserIn()
        {
            // A user of its own in the administrator group (ADMIN's password stays as the other tests sign in with it),
            // its password stored as the user setup stores it.
            string user = "PW" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
            var p = new Dictionary<string, object> { { "@USERID", user }, { "@PW", MiscBAL.EncryptEpayroll("Start#2026", true) } };
            DbConnect db = Open();
            try
            {
                Assert.True(db.ExecuteNonQuery("INSERT INTO USER_PROFILE (USERID, USER_NAME, USER_PW, PW_EXPIRY_DATE, PW_EFF_DATE, PW_LAST_CHANGE, PW_RENEW_COUNT, ISLOCK, PW_ERR_COUNT, SUPERVISOR, USER_CREATE_DATE) VALUES (@USERID, 'Password Test', @PW, '20991231', '20260101', '20260101', 12, 'F', 0, '', '20260101')", false, p), db.ErrMsg);
                Assert.True(db.ExecuteNonQuery("INSERT INTO GROUP_USER_PROFILE (USERID, PROFILE_ID, GROUP_ID, IS_ACTIVE, HIERARCHY) VALUES (@USERID, 'DEFAULT', 'ADMIN', '1', '')", false, p), db.ErrMsg);
                Assert.True(db.ExecuteNonQuery("INSERT INTO USER_ACCESS_PROFILE (USERID, PROFILE_ID, EMP_NO, ACCESS_QUERY, WAGE_QUERY, ACCESS_QUERY_TEXT, WAGE_QUERY_TEXT, IS_RESTRICT_USRE, LOCK_BASIC, IS_AUTOPROMT_RPT, DISABLE_UPDATE_SALARY, IS_SHOW_AGAIN, IS_LEAVE_ADMIN, IS_CLAIM_ADMIN, MODULE_ADMIN, IS_AUDIT_TRAIL) VALUES (@USERID, 'DEFAULT', '', '', '', '', '', 'F', 'F', 'F', 'F', 'F', 'F', 'F', 'F', 'F')", false, p), db.ErrMsg);

                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Start#2026", user));
                    string page = site.Post("Utility/ChangePassword.aspx", new Dictionary<string, string>
                    {
                        { "txtOldPwd", "Start#2026" }, { "txtNewPwd", "Next#2026x" }, { "txtConfirmPwd", "Next#2026x" }, { "btnSumitNormalPassword", "Submit" },
                    });
                    Assert.Contains("Password changed successfully", page);
                }
                using (var site = new WebSite())
                {
                    Assert.Contains("Invalid User/Password.", site.SignIn("Start#2026", user));
                    Assert.Contains("SubMenu.aspx", site.SignIn("Next#2026x", user));
                }
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM USER_ACCESS_PROFILE WHERE USERID = @USERID", false, p);
                db.ExecuteNonQuery("DELETE FROM GROUP_USER_PROFILE WHERE USERID = @USERID", false, p);
                db.ExecuteNonQuery("DELETE FROM USER_PROFILE WHERE USERID = @USERID", false, p);
                db.CloseConnection();
            }
        }

        [Fact]
        public void ForgotPasswordLinkSetsTheNewPassword()
        {
            // A user of its own with a forgot-password link still valid (INTPASS.LINK_DATETIME an hour ahead, as the
            // page that sends the link would write it, its query encrypted with the site's AesKey): the link's page
            // sets the new password, and the user signs in with it.
            string user = "FP" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
            var p = new Dictionary<string, object> { { "@USERID", user }, { "@PW", MiscBAL.EncryptEpayroll("Start#2026", true) }, { "@LINK", DateTime.Now.AddHours(1) } };
            DbConnect db = Open();
            try
            {
                Assert.True(db.ExecuteNonQuery("INSERT INTO USER_PROFILE (USERID, USER_NAME, USER_PW, PW_EXPIRY_DATE, PW_EFF_DATE, PW_LAST_CHANGE, PW_RENEW_COUNT, ISLOCK, PW_ERR_COUNT, SUPERVISOR, USER_CREATE_DATE) VALUES (@USERID, 'Forgot Password Test', @PW, '20991231', '20260101', '20260101', 12, 'F', 0, '', '20260101')", false, p), db.ErrMsg);
                Assert.True(db.ExecuteNonQuery("INSERT INTO GROUP_USER_PROFILE (USERID, PROFILE_ID, GROUP_ID, IS_ACTIVE, HIERARCHY) VALUES (@USERID, 'DEFAULT', 'ADMIN', '1', '')", false, p), db.ErrMsg);
                Assert.True(db.ExecuteNonQuery("INSERT INTO USER_ACCESS_PROFILE (USERID, PROFILE_ID, EMP_NO, ACCESS_QUERY, WAGE_QUERY, ACCESS_QUERY_TEXT, WAGE_QUERY_TEXT, IS_RESTRICT_USRE, LOCK_BASIC, IS_AUTOPROMT_RPT, DISABLE_UPDATE_SALARY, IS_SHOW_AGAIN, IS_LEAVE_ADMIN, IS_CLAIM_ADMIN, MODULE_ADMIN, IS_AUDIT_TRAIL) VALUES (@USERID, 'DEFAULT', '', '', '', '', '', 'F', 'F', 'F', 'F', 'F', 'F', 'F', 'F', 'F')", false, p), db.ErrMsg);
                Assert.True(db.ExecuteNonQuery("INSERT INTO INTPASS (ID, COMPANY, LINK_DATETIME) VALUES (@USERID, 'DEMO', @LINK)", false, p), db.ErrMsg);

                using (var site = new WebSite())
                {
                    string page = site.Post("Utility/ChangePasswordPayroll.aspx?" + Uri.EscapeDataString(EncryptedQuery("e=" + user + "&c=DEMO")), new Dictionary<string, string>
                    {
                        { "txtPwd", "Reset#2026x" }, { "txtConfirmPwd", "Reset#2026x" }, { "btnChange", "btnChange" },
                    });
                    Assert.Contains("Password changed successfully.", page);
                }
                using (var site = new WebSite())
                {
                    Assert.Contains("Invalid User/Password.", site.SignIn("Start#2026", user));
                    Assert.Contains("SubMenu.aspx", site.SignIn("Reset#2026x", user));
                }
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM INTPASS WHERE ID = @USERID", false, p);
                db.ExecuteNonQuery("DELETE FROM USER_PASSWORD WHERE USERID = @USERID", false, p);
                db.ExecuteNonQuery("DELETE FROM USER_ACCESS_PROFILE WHERE USERID = @USERID", false, p);
                db.ExecuteNonQuery("DELETE FROM GROUP_USER_PROFILE WHERE USERID = @USERID", false, p);
                db.ExecuteNonQuery("DELETE FROM USER_PROFILE WHERE USERID = @USERID", false, p);
                db.CloseConnection();
            }
        }

        // The link's query encrypted as the page reads it (EncryptUtil, the site's AesKey), in a domain of its own:
        // Mono's ConfigurationManager no longer gives the test config's appSettings once another test has made an
        // HttpContext (as in PayrollEngineTests).
        private static string EncryptedQuery(string query)
        {
            AppDomain domain = AppDomain.CreateDomain("aeslink", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData("query", query);
                domain.DoCallBack(EncryptQuery);
                return (string)domain.GetData("encrypted");
            }
            finally { AppDomain.Unload(domain); }
        }

        private static void EncryptQuery()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            domain.SetData("encrypted", Lorrerex.Misc.Utils.EncryptUtil.AesEncrypt((string)domain.GetData("query")));
        }

        [Fact]
        public void InitializeNewYearCopiesTheAllowancesIntoTheNextYear()
        {
            // An allowance of its own in the signed-in year (2026): the new year's initialization copies the year's
            // allowance table into 2027, which no row holds yet.
            string code = "NY" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var p = new Dictionary<string, object> { { "@CODE", code } };
            DbConnect db = Open();
            DataTable before = new DataTable();
            Assert.True(db.FillTable("SELECT COUNT(*) FROM ALLOWNCE WHERE [YEAR] = '2027'", false, ref before), db.ErrMsg);
            Assert.True(Convert.ToInt32(before.Rows[0][0]) == 0, "the allowance table already holds the year 2027");
            try
            {
                Assert.True(db.ExecuteNonQuery("INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC]) VALUES (@CODE, '2026', 'New Year Test')", false, p), db.ErrMsg);
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    string page = site.Post("Utility/N_InitializeNewYear.aspx", new Dictionary<string, string> { { "chkIniAllowance", "on" }, { "btnOK", "btnOK" } });
                    Assert.Contains("Initialization successful.", page);
                }
                DataTable copied = new DataTable();
                Assert.True(db.FillTable("SELECT [DESC] FROM ALLOWNCE WHERE ALLOW_CODE = @CODE AND [YEAR] = '2027'", false, ref copied, p), db.ErrMsg);
                Assert.Equal(1, copied.Rows.Count);
                Assert.Equal("New Year Test", copied.Rows[0]["DESC"].ToString().Trim());
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM ALLOWNCE WHERE [YEAR] = '2027'", false);
                db.ExecuteNonQuery("DELETE FROM ALLOWNCE WHERE ALLOW_CODE = @CODE", false, p);
                db.CloseConnection();
            }
        }

        [Fact]
        public void AccrualReportShowsTheEmployeesDailyRateAndEmployerCpfRate()
        {
            // An employee of its own with a December pay run (BASIC at a daily rate of 123.456) and a CPF row at the
            // employer rate of 17%: the year's leave accrual report, as PDF, lists him with both.
            // (eight characters: the report's cells wrap longer text)
            string empNo = "AC" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            DbConnect db = Open();
            try
            {
                Assert.True(db.ExecuteNonQuery("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DEPARTMENT_CODE, HIRED_DATE, COMPANY_CODE, COMPANYCODE) VALUES (@EMP, 'Accrual Test', 'ADM', '20200101', 'DEMO', 'DEMO')", false, p), db.ErrMsg);
                Assert.True(db.ExecuteNonQuery("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, DAILYRATE) VALUES ('202612', 'E', @EMP, 'BASIC', 123.456)", false, p), db.ErrMsg);
                Assert.True(db.ExecuteNonQuery("INSERT INTO CPFTRX (PERIOD, EMPCODE, CPF_RATE_ER) VALUES ('202612', @EMP, 17)", false, p), db.ErrMsg);
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "Utility/AccrualReportIndex.aspx";
                    string page = site.Get(path);
                    var form = new Dictionary<string, string>();
                    foreach (Match m in Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                        form[m.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(m.Groups[2].Value);
                    form["ddlFromEmployee"] = empNo;
                    form["ddlToEmployee"] = empNo;
                    form["btnPDF"] = "btnPDF";
                    HttpResponseMessage report = site.Send(new HttpRequestMessage(HttpMethod.Post, WebSite.EPayroll + path) { Content = new FormUrlEncodedContent(form) });
                    Assert.Equal("application/pdf", report.Content.Headers.ContentType.MediaType);
                    string text = PdfText(report.Content.ReadAsByteArrayAsync().Result);
                    Assert.Contains(empNo, text);
                    Assert.Contains("123.46", text);
                    Assert.Contains("17", text);
                }
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM CPFTRX WHERE EMPCODE = @EMP", false, p);
                db.ExecuteNonQuery("DELETE FROM P_HTRX WHERE EMPCODE = @EMP", false, p);
                db.ExecuteNonQuery("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", false, p);
                db.CloseConnection();
            }
        }

        [Fact]
        public void BankModeCheckReportListsThePayToAnotherBank()
        {
            // An employee of its own whose bank is B1 but whose pay of 202601 (cycle E) went to B2: the bank mode
            // check report of TORMENEX lists him with both banks.
            string empNo = "BM" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            DbConnect db = Open();
            try
            {
                Assert.True(db.ExecuteNonQuery("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DEPARTMENT_CODE, HIRED_DATE, COMPANY_CODE, COMPANYCODE) VALUES (@EMP, 'Bank Mode Test', 'ADM', '20200101', 'DEMO', 'DEMO')", false, p), db.ErrMsg);
                Assert.True(db.ExecuteNonQuery("INSERT INTO EMP_BNK (EMP_NO, BANK_ID, PERCENT_, IS_DELETE) VALUES (@EMP, 'BMBANK1', 100, '0')", false, p), db.ErrMsg);
                Assert.True(db.ExecuteNonQuery("INSERT INTO BANKTRX (EMP_NO, PERIOD, CYCLE, TRAN_AMT, BANK_ID) VALUES (@EMP, '202601', 'E', 100, 'BMBANK2')", false, p), db.ErrMsg);
                // The page's period lists hold the pay groups' periods (PGRP_TRX).
                Assert.True(db.ExecuteNonQuery("INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE) VALUES (@EMP, '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31')", false, p), db.ErrMsg);
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    string report = site.Post("TORMENEX/BankModeCheckingIndex.aspx", new Dictionary<string, string>
                    {
                        { "ddlPeriodFrom", "202601" }, { "ddlPeriodTo", "202601" }, { "rbCycle", "E" }, { "txtEmpNoFrom", empNo }, { "txtEmpNoTo", empNo }, { "btnPreview", "btnPreview" },
                    });
                    Assert.Contains(empNo, report);
                    Assert.Contains("BMBANK1", report);
                    Assert.Contains("BMBANK2", report);
                }
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM PGRP_TRX WHERE PAY_GROUP = @EMP", false, p);
                db.ExecuteNonQuery("DELETE FROM BANKTRX WHERE EMP_NO = @EMP", false, p);
                db.ExecuteNonQuery("DELETE FROM EMP_BNK WHERE EMP_NO = @EMP", false, p);
                db.ExecuteNonQuery("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", false, p);
                db.CloseConnection();
            }
        }

        [Fact]
        public void CostCentreAllocationPageSavesTheEmployeesSplitOfThePeriod()
        {
            // An employee of its own with 100% of 202601 on cost centre A: the TORMENEX allocation page loads that row
            // (with A's description), a second row of 40% on B is added beside A cut to 60%, and Save stores the split.
            string empNo = "CA" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string cstA = empNo + "A", cstB = empNo + "B", dep = empNo + "D";
            var p = new Dictionary<string, object> { { "@EMP", empNo }, { "@A", cstA }, { "@B", cstB }, { "@DEP", dep } };
            DbConnect db = Open();
            try
            {
                Assert.True(db.ExecuteNonQuery("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES (@A, 'Alloc Centre A', 'CST', 1), (@B, 'Alloc Centre B', 'CST', 1), (@DEP, 'Alloc Dept', 'DEP', 1)", false, p), db.ErrMsg);
                Assert.True(db.ExecuteNonQuery("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DEPARTMENT_CODE, HIRED_DATE, COMPANY_CODE, COMPANYCODE) VALUES (@EMP, 'Allocation Test', @DEP, '20200101', 'DEMO', 'DEMO')", false, p), db.ErrMsg);
                Assert.True(db.ExecuteNonQuery("INSERT INTO COSTCTR (EMPCODE, PERIOD, COST_CENTRE, DEPARTMENT, D_PERCENT) VALUES (@EMP, '202601', @A, @DEP, 100)", false, p), db.ErrMsg);
                // The page's period lists hold the pay groups' periods (PGRP_TRX).
                Assert.True(db.ExecuteNonQuery("INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE) VALUES (@EMP, '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31')", false, p), db.ErrMsg);
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "TORMENEX/CostCentreAllocation.aspx";
                    Func<Dictionary<string, string>> form = () => new Dictionary<string, string>
                    {
                        { "txtEmpNo", empNo }, { "ddlPeriod", "202601" }, { "ddlCostcentre", cstB }, { "ddlDepartment", dep }, { "txtPercent", "40" },
                    };
                    var load = form();
                    load["btnEmpNo"] = "btnEmpNo";
                    string loaded = site.PostBack(path, site.Get(path), load);
                    Assert.Contains("Alloc Centre A", loaded);

                    var add = form();
                    add["GridAllocate$ctl02$txtPercent"] = "60";
                    add["btnAdd"] = "btnAdd";
                    string added = site.PostBack(path, loaded, add);
                    Assert.Contains("Alloc Centre B", added);

                    // The added row comes first, the loaded one second.
                    var save = form();
                    save["GridAllocate$ctl02$txtPercent"] = "40";
                    save["GridAllocate$ctl03$txtPercent"] = "60";
                    save["btnSave"] = "btnSave";
                    Assert.Contains("Saved successfully!", site.PostBack(path, added, save));
                }
                DataTable rows = new DataTable();
                Assert.True(db.OpenTable("SELECT COST_CENTRE, DEPARTMENT, D_PERCENT FROM COSTCTR WHERE EMPCODE = @EMP AND PERIOD = '202601' ORDER BY COST_CENTRE", rows, p), db.ErrMsg);
                Assert.Equal(2, rows.Rows.Count);
                Assert.Equal(cstA, rows.Rows[0]["COST_CENTRE"].ToString().Trim());
                Assert.Equal(60d, Convert.ToDouble(rows.Rows[0]["D_PERCENT"]));
                Assert.Equal(cstB, rows.Rows[1]["COST_CENTRE"].ToString().Trim());
                Assert.Equal(40d, Convert.ToDouble(rows.Rows[1]["D_PERCENT"]));
                Assert.Equal(dep, rows.Rows[1]["DEPARTMENT"].ToString().Trim());
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM COSTCTR WHERE EMPCODE = @EMP", false, p);
                db.ExecuteNonQuery("DELETE FROM PGRP_TRX WHERE PAY_GROUP = @EMP", false, p);
                db.ExecuteNonQuery("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", false, p);
                db.ExecuteNonQuery("DELETE FROM CODE WHERE CODE IN (@A, @B, @DEP)", false, p);
                db.CloseConnection();
            }
        }

        [Fact]
        public void CostCentreAllocationPageSaveSkipsARowLeftWithoutAPercent()
        {
            // The employee's stored 100% on A is loaded, a row for B is added with its percent box left blank, and Save
            // stores A's 100% again instead of losing the allocation.
            string empNo = "CZ" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string cstA = empNo + "A", cstB = empNo + "B";
            var p = new Dictionary<string, object> { { "@EMP", empNo }, { "@A", cstA }, { "@B", cstB } };
            DbConnect db = Open();
            try
            {
                Assert.True(db.ExecuteNonQuery("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES (@A, 'Blank Centre A', 'CST', 1), (@B, 'Blank Centre B', 'CST', 1)", false, p), db.ErrMsg);
                Assert.True(db.ExecuteNonQuery("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANY_CODE, COMPANYCODE) VALUES (@EMP, 'Blank Percent Test', '20200101', 'DEMO', 'DEMO')", false, p), db.ErrMsg);
                Assert.True(db.ExecuteNonQuery("INSERT INTO COSTCTR (EMPCODE, PERIOD, COST_CENTRE, DEPARTMENT, D_PERCENT) VALUES (@EMP, '202601', @A, 'ADM', 100)", false, p), db.ErrMsg);
                Assert.True(db.ExecuteNonQuery("INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE) VALUES (@EMP, '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31')", false, p), db.ErrMsg);
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "TORMENEX/CostCentreAllocation.aspx";
                    var form = new Dictionary<string, string> { { "txtEmpNo", empNo }, { "ddlPeriod", "202601" }, { "ddlCostcentre", cstB }, { "txtPercent", "" }, { "btnEmpNo", "btnEmpNo" } };
                    string loaded = site.PostBack(path, site.Get(path), form);
                    form.Remove("btnEmpNo");
                    form["GridAllocate$ctl02$txtPercent"] = "100";
                    form["btnAdd"] = "btnAdd";
                    string added = site.PostBack(path, loaded, form);
                    form.Remove("btnAdd");
                    form["GridAllocate$ctl02$txtPercent"] = "";
                    form["GridAllocate$ctl03$txtPercent"] = "100";
                    form["btnSave"] = "btnSave";
                    Assert.Contains("Saved successfully!", site.PostBack(path, added, form));
                }
                DataTable rows = new DataTable();
                Assert.True(db.OpenTable("SELECT COST_CENTRE, D_PERCENT FROM COSTCTR WHERE EMPCODE = @EMP AND PERIOD = '202601'", rows, p), db.ErrMsg);
                Assert.Single(rows.Rows);
                Assert.Equal(cstA, rows.Rows[0]["COST_CENTRE"].ToString().Trim());
                Assert.Equal(100d, Convert.ToDouble(rows.Rows[0]["D_PERCENT"]));
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM COSTCTR WHERE EMPCODE = @EMP", false, p);
                db.ExecuteNonQuery("DELETE FROM PGRP_TRX WHERE PAY_GROUP = @EMP", false, p);
                db.ExecuteNonQuery("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", false, p);
                db.ExecuteNonQuery("DELETE FROM CODE WHERE CODE IN (@A, @B)", false, p);
                db.CloseConnection();
            }
        }

        [Fact]
        public void CostCentreAllocationPageCopiesThePeriodsSplitToTheLaterPeriods()
        {
            // An employee of its own with 202601 on cost centre A: the allocate dialog of the TORMENEX allocation page
            // copies that split to each later period up to 202603.
            string empNo = "CB" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string cst = empNo + "A";
            var p = new Dictionary<string, object> { { "@EMP", empNo }, { "@A", cst } };
            DbConnect db = Open();
            try
            {
                Assert.True(db.ExecuteNonQuery("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANY_CODE, COMPANYCODE) VALUES (@EMP, 'Allocate Test', '20200101', 'DEMO', 'DEMO')", false, p), db.ErrMsg);
                Assert.True(db.ExecuteNonQuery("INSERT INTO COSTCTR (EMPCODE, PERIOD, COST_CENTRE, DEPARTMENT, D_PERCENT) VALUES (@EMP, '202601', @A, 'ADM', 100)", false, p), db.ErrMsg);
                // The page's period lists hold the pay groups' periods (PGRP_TRX).
                Assert.True(db.ExecuteNonQuery("INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE) VALUES (@EMP, '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31'), (@EMP, '2026', '202602', '2026-02-01', '2026-02-15', '2026-02-28'), (@EMP, '2026', '202603', '2026-03-01', '2026-03-15', '2026-03-31')", false, p), db.ErrMsg);
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "TORMENEX/CostCentreAllocation.aspx";
                    string dialog = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "txtEmpNo", empNo }, { "ddlPeriod", "202601" }, { "btnAllocate", "btnAllocate" } });
                    string done = site.PostBack(path, dialog, new Dictionary<string, string> { { "txtEmpNo", empNo }, { "ddlPeriod", "202601" }, { "ddlAPeriodTo", "202603" }, { "btnAllocate2", "btnAllocate2" } });
                    Assert.Contains("Allocated successfully!", done);
                }
                DataTable rows = new DataTable();
                Assert.True(db.OpenTable("SELECT PERIOD, COST_CENTRE, D_PERCENT FROM COSTCTR WHERE EMPCODE = @EMP ORDER BY PERIOD", rows, p), db.ErrMsg);
                Assert.Equal(3, rows.Rows.Count);
                Assert.Equal("202602", rows.Rows[1]["PERIOD"].ToString().Trim());
                Assert.Equal("202603", rows.Rows[2]["PERIOD"].ToString().Trim());
                Assert.Equal(cst, rows.Rows[2]["COST_CENTRE"].ToString().Trim());
                Assert.Equal(100d, Convert.ToDouble(rows.Rows[2]["D_PERCENT"]));
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM COSTCTR WHERE EMPCODE = @EMP", false, p);
                db.ExecuteNonQuery("DELETE FROM PGRP_TRX WHERE PAY_GROUP = @EMP", false, p);
                db.ExecuteNonQuery("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", false, p);
                db.CloseConnection();
            }
        }

        [Fact]
        public void CostCentreAllocationPrintListsTheEmployeesSplitByPeriod()
        {
            // An employee of its own with 202601 split 70/30 over cost centres A and B: the print dialog of the TORMENEX
            // allocation page opens the cost-centre listing (CostcentreSetupReport), which shows both rows with their
            // descriptions, and its Excel export sends the workbook.
            string empNo = "CP" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string cstA = empNo + "A", cstB = empNo + "B";
            var p = new Dictionary<string, object> { { "@EMP", empNo }, { "@A", cstA }, { "@B", cstB } };
            DbConnect db = Open();
            try
            {
                Assert.True(db.ExecuteNonQuery("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES (@A, 'Print Centre A', 'CST', 1), (@B, 'Print Centre B', 'CST', 1)", false, p), db.ErrMsg);
                Assert.True(db.ExecuteNonQuery("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANY_CODE, COMPANYCODE) VALUES (@EMP, 'Allocation Print Test', '20200101', 'DEMO', 'DEMO')", false, p), db.ErrMsg);
                Assert.True(db.ExecuteNonQuery("INSERT INTO COSTCTR (EMPCODE, PERIOD, COST_CENTRE, DEPARTMENT, D_PERCENT) VALUES (@EMP, '202601', @A, 'ADM', 70), (@EMP, '202601', @B, 'ADM', 30)", false, p), db.ErrMsg);
                Assert.True(db.ExecuteNonQuery("INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE) VALUES (@EMP, '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31')", false, p), db.ErrMsg);
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "TORMENEX/CostCentreAllocation.aspx";
                    string report = site.PostBack(path, site.Get(path), new Dictionary<string, string>
                    {
                        { "ddlPeriodFrom", "202601" }, { "ddlPeriodTo", "202601" }, { "txtEmpFrom", empNo }, { "txtEmpTo", empNo }, { "ddlGroupby", "COST_CENTRE" }, { "btnPrintOk", "btnPrintOk" },
                    });
                    Assert.Contains("Allocation Print Test", report);
                    Assert.Contains(cstA + "(Print Centre A)", report);
                    Assert.Contains(cstB + "(Print Centre B)", report);
                    Assert.True(report.IndexOf(cstA + "(Print Centre A)") < report.IndexOf(cstB + "(Print Centre B)"), "the rows are not ordered by cost centre");

                    byte[] xls = site.PostBackForFile("TORMENEX/CostcentreSetupReport.aspx", report, new Dictionary<string, string> { { "btnExportExcel", "btnExportExcel" } });
                    Assert.True(xls.Length > 512 && xls[0] == 0xD0 && xls[1] == 0xCF, "the export is no xls workbook");
                }
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM COSTCTR WHERE EMPCODE = @EMP", false, p);
                db.ExecuteNonQuery("DELETE FROM PGRP_TRX WHERE PAY_GROUP = @EMP", false, p);
                db.ExecuteNonQuery("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", false, p);
                db.ExecuteNonQuery("DELETE FROM CODE WHERE CODE IN (@A, @B)", false, p);
                db.CloseConnection();
            }
        }

        [Fact]
        public void TerminateInactiveStaffTerminatesTheTickedEmployee()
        {
            // An employee of its own without pay: listed as inactive, ticked alone and terminated.
            string empNo = "TI" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            DbConnect db = Open();
            try
            {
                Assert.True(db.ExecuteNonQuery("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DEPARTMENT_CODE, HIRED_DATE, DOB, RETIRE_AGE, COMPANY_CODE, COMPANYCODE) VALUES (@EMP, 'Inactive Test', 'ADM', '20200101', '19800615', '63', 'DEMO', 'DEMO')", false, p), db.ErrMsg);
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "Utility/TerminateInactiveStaff.aspx";
                    string list = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "txtInactiveBy", "90" }, { "btnGenerateInActiveStaff", "Generate" } });
                    Match box = Regex.Match(list, "<input[^>]*value=\"" + empNo + "\"[^>]*>");
                    Assert.True(box.Success, "the employee is not listed as inactive");
                    string name = Regex.Match(box.Value, "name=\"([^\"]+)\"").Groups[1].Value;

                    string done = site.PostBack(path, list, new Dictionary<string, string>
                    {
                        { "txtInactiveBy", "90" }, { "txtTerminationDate", "2026-01-31" }, { name, empNo }, { "btnConfirmTerminate", "Yes" },
                    });
                    Assert.Contains("Terminate process completed.", done);
                }
                DataTable employee = new DataTable();
                Assert.True(db.FillTable("SELECT E.TERMINATION_STATUS, E.REASON_TERMINATE_CODE, T.TERMINATION_DATE FROM EMPLOYEE E JOIN TERMINATION T ON T.EMP_NO = E.EMP_NO WHERE E.EMP_NO = @EMP", false, ref employee, p), db.ErrMsg);
                Assert.Equal(1, employee.Rows.Count);
                Assert.Equal("TD", employee.Rows[0]["TERMINATION_STATUS"].ToString().Trim());
                Assert.Equal("PURGE", employee.Rows[0]["REASON_TERMINATE_CODE"].ToString().Trim());
                Assert.Equal(new DateTime(2026, 1, 31), Convert.ToDateTime(employee.Rows[0]["TERMINATION_DATE"]));
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM TERMINATION WHERE EMP_NO = @EMP", false, p);
                db.ExecuteNonQuery("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", false, p);
                db.CloseConnection();
            }
        }

        [Fact]
        public void CurrencySetupSavesTheMonthsExchangeRate()
        {
            // Two currencies of its own: loading the pair gives the signed-in year's twelve months at the default rate
            // of 1; the first month's rate typed in is saved.
            string src = "S" + Guid.NewGuid().ToString("N").Substring(0, 5).ToUpper();
            string dst = "T" + Guid.NewGuid().ToString("N").Substring(0, 5).ToUpper();
            var p = new Dictionary<string, object> { { "@SRC", src }, { "@DST", dst } };
            DbConnect db = Open();
            try
            {
                Assert.True(db.ExecuteNonQuery("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES (@SRC, 'Source Test', 'CUR', 1), (@DST, 'Target Test', 'CUR', 1)", false, p), db.ErrMsg);
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "Utility/CurrencySetup.aspx";
                    var pair = new Dictionary<string, string> { { "ddlSourceCurrency", src }, { "ddlTargetCurrency", dst } };
                    string loaded = site.PostBack(path, site.Get(path), new Dictionary<string, string>(pair) { { "btnLoadData", "btnLoadData" } });
                    MatchCollection rates = Regex.Matches(loaded, "name=\"(gvExRate\\$[^\"]*\\$txtExRate)\"");
                    Assert.Equal(12, rates.Count);
                    string saved = site.PostBack(path, loaded, new Dictionary<string, string>(pair) { { rates[0].Groups[1].Value, "1.2345" }, { "btnSave", "btnSave" } });
                    Assert.Contains("Record saved successfully.", saved);
                }
                DataTable rate = new DataTable();
                Assert.True(db.FillTable("SELECT PERIOD, EX_RATE FROM EXRATE WHERE CURR = @SRC AND EXCODE = @DST ORDER BY PERIOD", false, ref rate, p), db.ErrMsg);
                Assert.Equal(12, rate.Rows.Count);
                Assert.Equal(1.2345, Convert.ToDouble(rate.Rows[0]["EX_RATE"]), 6);
                Assert.Equal(1.0, Convert.ToDouble(rate.Rows[1]["EX_RATE"]), 6);
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM EXRATE WHERE CURR = @SRC AND EXCODE = @DST", false, p);
                db.ExecuteNonQuery("DELETE FROM CODE WHERE CATEGORY = 'CUR' AND CODE IN (@SRC, @DST)", false, p);
                db.CloseConnection();
            }
        }

        [Fact]
        public void CompanyLogoHandlerSendsTheCompanysLogo()
        {
            // A company of its own with a logo: Handler/CompanyLogo.ashx sends its bytes as a JPEG.
            string company = "LG" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            byte[] logo = { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3, 4, 0xFF, 0xD9 };
            var p = new Dictionary<string, object> { { "@CODE", company }, { "@LOGO", logo } };
            DbConnect db = Open();
            try
            {
                Assert.True(db.ExecuteNonQuery("INSERT INTO COMPANIES (CompanyCode, CompanyName, PHOTOGRAPH) VALUES (@CODE, 'Logo Test', @LOGO)", false, p), db.ErrMsg);
                using (var site = new WebSite())
                {
                    site.SignIn();
                    HttpResponseMessage image = site.Send(new HttpRequestMessage(HttpMethod.Get, WebSite.EPayroll + "Handler/CompanyLogo.ashx?compCode=" + company));
                    Assert.Equal("image/jpeg", image.Content.Headers.ContentType.MediaType);
                    Assert.Equal(logo, image.Content.ReadAsByteArrayAsync().Result);
                }
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM COMPANIES WHERE CompanyCode = @CODE", false, p);
                db.CloseConnection();
            }
        }

        [Fact]
        public void UploadPhotoHandlerSendsTheEmployeesPhoto()
        {
            // An employee of its own with a photograph: Handler/UploadPhoto.ashx sends its bytes as a JPEG.
            string empNo = "PH" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            byte[] photo = { 0xFF, 0xD8, 0xFF, 0xE0, 9, 8, 7, 0xFF, 0xD9 };
            var p = new Dictionary<string, object> { { "@EMP", empNo }, { "@PHOTO", photo } };
            DbConnect db = Open();
            try
            {
                Assert.True(db.ExecuteNonQuery("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, PHOTOGRAPH) VALUES (@EMP, 'Photo Test', 'DEMO', 'DEMO', @PHOTO)", false, p), db.ErrMsg);
                using (var site = new WebSite())
                {
                    site.SignIn();
                    HttpResponseMessage image = site.Send(new HttpRequestMessage(HttpMethod.Get, WebSite.EPayroll + "Handler/UploadPhoto.ashx?empID=" + empNo));
                    Assert.Equal("image/jpeg", image.Content.Headers.ContentType.MediaType);
                    Assert.Equal(photo, image.Content.ReadAsByteArrayAsync().Result);
                }
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", false, p);
                db.CloseConnection();
            }
        }

        [Fact]
        public void CodeMappingSavesTheCompanysPayingCode()
        {
            // A company code mapping of its own (category COM): its paying, charging code and profit centre typed in
            // the grid are saved.
            string code = "CM" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var p = new Dictionary<string, object> { { "@CODE", code } };
            DbConnect db = Open();
            try
            {
                Assert.True(db.ExecuteNonQuery("INSERT INTO CODE_MAPPING (CATEGORY, CODE, PAYINGCODE) VALUES ('COM', @CODE, 'OLD')", false, p), db.ErrMsg);
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "Utility/CodeMapping.aspx";
                    string page = site.Get(path);
                    Match row = Regex.Match(page, "id=\"gvCodeMapping_(ctl\\d+)_lblCode[^\"]*\">" + code + "<");
                    Assert.True(row.Success, "the mapping is not listed");
                    string prefix = "gvCodeMapping$" + row.Groups[1].Value + "$";
                    string saved = site.PostBack(path, page, new Dictionary<string, string>
                    {
                        { prefix + "txtPayingCode", "PAYNEW" }, { prefix + "txtChargingCode", "CHG1" }, { prefix + "txtProfitCentre", "PC1" }, { "btnSave", "btnSave" },
                    });
                    Assert.Contains("Record saved successfully.", saved);
                }
                DataTable mapping = new DataTable();
                Assert.True(db.FillTable("SELECT PAYINGCODE, CHARGINGCODE, PROFITCENTRE FROM CODE_MAPPING WHERE CODE = @CODE", false, ref mapping, p), db.ErrMsg);
                Assert.Equal("PAYNEW", mapping.Rows[0]["PAYINGCODE"].ToString());
                Assert.Equal("CHG1", mapping.Rows[0]["CHARGINGCODE"].ToString());
                Assert.Equal("PC1", mapping.Rows[0]["PROFITCENTRE"].ToString());
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM CODE_MAPPING WHERE CODE = @CODE", false, p);
                db.CloseConnection();
            }
        }

        [Fact]
        public void StaffMovementReportCountsTheMonthsHire()
        {
            // An employee of its own hired on 10 January 2026 into a cost centre of its own (non-managerial: company
            // NONE): TORMENEX's staff movement workbook of 202601 counts one non-managerial hire for that cost centre.
            string empNo = "SM" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            DbConnect db = Open();
            try
            {
                Assert.True(db.ExecuteNonQuery("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANY_CODE, COMPANYCODE) VALUES (@EMP, 'Movement Test', '20260110', 'DEMO', 'DEMO')", false, p), db.ErrMsg);
                Assert.True(db.ExecuteNonQuery("INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, COST_CENTRE, SECTION) VALUES (@EMP, '202601', 'NONE', @EMP, 'SEC')", false, p), db.ErrMsg);
                // The page's period list holds the pay groups' periods (PGRP_TRX).
                Assert.True(db.ExecuteNonQuery("INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE) VALUES (@EMP, '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31')", false, p), db.ErrMsg);
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "TORMENEX/StaffMovementReport.aspx";
                    string page = site.Get(path);
                    var form = new Dictionary<string, string>();
                    foreach (Match m in Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                        form[m.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(m.Groups[2].Value);
                    form["ddlPeriod"] = "202601";
                    form["btnPreview"] = "btnPreview";
                    HttpResponseMessage report = site.Send(new HttpRequestMessage(HttpMethod.Post, WebSite.EPayroll + path) { Content = new FormUrlEncodedContent(form) });
                    Assert.Equal("application/ms-excel", report.Content.Headers.ContentType.MediaType);
                    var sheet = new NPOI.HSSF.UserModel.HSSFWorkbook(new MemoryStream(report.Content.ReadAsByteArrayAsync().Result)).GetSheetAt(0);
                    NPOI.SS.UserModel.IRow row = null;
                    for (int r = 0; r <= sheet.LastRowNum; r++)
                        if (sheet.GetRow(r) != null && sheet.GetRow(r).GetCell(1) != null && sheet.GetRow(r).GetCell(1).ToString() == empNo)
                            row = sheet.GetRow(r);
                    Assert.True(row != null, "the cost centre is not in the report");
                    Assert.Equal("NONE", row.GetCell(0).ToString());
                    Assert.Equal(1, row.GetCell(3).NumericCellValue);
                    Assert.Equal(0, row.GetCell(4).NumericCellValue);
                }
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM PGRP_TRX WHERE PAY_GROUP = @EMP", false, p);
                db.ExecuteNonQuery("DELETE FROM EMPSERV WHERE EMP_NO = @EMP", false, p);
                db.ExecuteNonQuery("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", false, p);
                db.CloseConnection();
            }
        }

        [Fact]
        public void MiscSetupSavesTheMailServerAndDomain()
        {
            // The system settings of the misc setup page: the mail server and a web domain of its own are saved as
            // E_SETUP0 parameters of the System category. The parameters the save writes are put back as they were.
            string domain = "ms" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".example";
            const string saved = "[PARAM] IN ('smtp_add', 'domain', 'complex_pwd', 'stop_app', 'apply_lv_msg', 'smtp_port')";
            DbConnect db = Open();
            DataTable before = new DataTable();
            Assert.True(db.FillTable("SELECT [PARAM], [VALUE], MEMO, CATEGORY, SUB_CATEGORY, SORT_ORDER FROM E_SETUP0 WHERE " + saved, false, ref before), db.ErrMsg);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Post("Utility/miscsetup.aspx", new Dictionary<string, string> { { "txtSMTPAdd", "127.0.0.1" }, { "txtDomain", domain }, { "btnSave", "btnSave" } });
                    Assert.Contains("The setting has been saved.", page);
                }
                DataTable setting = new DataTable();
                Assert.True(db.FillTable("SELECT [PARAM], [VALUE] FROM E_SETUP0 WHERE CATEGORY = 'System' AND [PARAM] IN ('smtp_add', 'domain') ORDER BY [PARAM]", false, ref setting), db.ErrMsg);
                Assert.Equal(2, setting.Rows.Count);
                Assert.Equal(domain, setting.Rows[0]["VALUE"].ToString());
                Assert.Equal("127.0.0.1", setting.Rows[1]["VALUE"].ToString());
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM E_SETUP0 WHERE " + saved, false);
                foreach (DataRow row in before.Rows)
                    db.ExecuteNonQuery("INSERT INTO E_SETUP0 ([PARAM], [VALUE], MEMO, CATEGORY, SUB_CATEGORY, SORT_ORDER) VALUES (@PARAM, @VALUE, @MEMO, @CATEGORY, @SUB_CATEGORY, @SORT_ORDER)", false,
                        new Dictionary<string, object> { { "@PARAM", row["PARAM"] }, { "@VALUE", row["VALUE"] }, { "@MEMO", row["MEMO"] }, { "@CATEGORY", row["CATEGORY"] }, { "@SUB_CATEGORY", row["SUB_CATEGORY"] }, { "@SORT_ORDER", row["SORT_ORDER"] } });
                db.CloseConnection();
            }
        }

        [Fact]
        public void MiscSetupSettingReachesTheHomePage()
        {
            // An ePayroll setting added and saved on the misc setup page (E_SETUP0, category ePayroll): the landing page
            // notification switched on (VALUE 1) with its text (MEMO) is what the home page (IconMenu/Index) then shows.
            // The rows the save adds or writes (the category's and the System and eLeave ones of the page) are put back as they were.
            string notice = "Notice " + Guid.NewGuid().ToString("N").Substring(0, 8);
            const string saved = "(CATEGORY = 'ePayroll' OR [PARAM] IN ('smtp_add', 'domain', 'complex_pwd', 'stop_app', 'apply_lv_msg'))";
            DataTable before = TestDatabase.Read("SELECT [PARAM], [VALUE], MEMO, CATEGORY, SUB_CATEGORY, SORT_ORDER FROM E_SETUP0 WHERE " + saved);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "Utility/miscsetup.aspx?category=ePayroll";
                    string page = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "txtParamPwd", "SHOWPARAM" }, { "btnSave", "btnSave" } });
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "txtParam", "landing-page-notification" }, { "btnAdd", "btnAdd" } });
                    string row = Regex.Match(page, "<td>landing-page-notification</td><td><input type=\"text\" name=\"(DataGrid1\\$ctl\\d+\\$)txtMemo\"").Groups[1].Value;
                    Assert.NotEqual("", row);
                    Assert.Contains("The setting has been saved.", SetupSiteTests.Click(site, path, page, "btnSave", new Dictionary<string, string> { { row + "txtMemo", notice }, { row + "txtValue", "1" } }));
                    Assert.Contains(notice, site.Get("IconMenu/Index.aspx"));
                }
            }
            finally
            {
                foreach (DataRow r in TestDatabase.Read("SELECT CATEGORY, [PARAM] FROM E_SETUP0 WHERE " + saved).Rows)
                    if (before.Select("CATEGORY = '" + r[0] + "' AND [PARAM] = '" + r[1] + "'").Length == 0)
                        TestDatabase.Run(new Dictionary<string, object> { { "@C", r[0] }, { "@P", r[1] } }, "DELETE FROM E_SETUP0 WHERE CATEGORY = @C AND [PARAM] = @P");
                foreach (DataRow r in before.Rows)
                    TestDatabase.Run(new Dictionary<string, object> { { "@P", r[0] }, { "@V", r[1] }, { "@M", r[2] }, { "@C", r[3] }, { "@S", r[4] }, { "@O", r[5] } },
                        "UPDATE E_SETUP0 SET [VALUE] = @V, MEMO = @M, SUB_CATEGORY = @S, SORT_ORDER = @O WHERE CATEGORY = @C AND [PARAM] = @P");
            }
        }

        [Fact]
        public void TerminationReportListsTheEmployeeTerminatedAsInactive()
        {
            // An employee of its own terminated as inactive (PURGE) in the signed-in period: the termination report
            // that the inactive staff page leads to lists him under his department.
            string empNo = "TR" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            DbConnect db = Open();
            try
            {
                DataTable cycle = new DataTable();
                Assert.True(db.FillTable("SELECT PERIOD FROM CYCLE WHERE FLAG = 'N' ORDER BY PERIOD DESC", false, ref cycle), db.ErrMsg);
                p["@PERIOD"] = cycle.Rows[0]["PERIOD"].ToString().Trim();
                Assert.True(db.ExecuteNonQuery("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DEPARTMENT_CODE, HIRED_DATE, TERMINATION_DATE, REASON_TERMINATE_CODE, COMPANY_CODE, COMPANYCODE) VALUES (@EMP, 'Termination Test', @EMP, '20200101', '20260131', 'PURGE', 'DEMO', 'DEMO')", false, p), db.ErrMsg);
                Assert.True(db.ExecuteNonQuery("INSERT INTO TERMINATION (EMP_NO, PERIOD, TERMINATION_DATE) VALUES (@EMP, @PERIOD, '20260131')", false, p), db.ErrMsg);
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string report = site.Get("Utility/TerminationReport.aspx?sortby=EMP_NO&sorting=ASC");
                    string text = Regex.Replace(Regex.Replace(report, "<[^>]*>", " "), "\\s+", " ");
                    Assert.Contains(empNo + " " + empNo + " Termination Test", text);
                }
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM TERMINATION WHERE EMP_NO = @EMP", false, p);
                db.ExecuteNonQuery("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", false, p);
                db.CloseConnection();
            }
        }

        [Fact]
        public void SuspenseSalaryReportListsTheUnpaidMonthsSinceThePayChange()
        {
            // An employee of its own whose salary of 3210 took effect on 1 November 2025 and who has had no BASIC pay
            // since: TORMENEX's suspense salary report up to 202601 lists 202511, 202512 and 202601 at 3210.
            string empNo = "SS" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var p = new Dictionary<string, object> { { "@EMP", empNo } };
            DbConnect db = Open();
            try
            {
                Assert.True(db.ExecuteNonQuery("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE) VALUES (@EMP, 'Suspense Test', 'DEMO', 'DEMO')", false, p), db.ErrMsg);
                Assert.True(db.ExecuteNonQuery("INSERT INTO EMP_PROS (EMP_NO, CAREERID, IS_DELETE, NEW_SALARY, PAY_EFFECTIVE_DATE) VALUES (@EMP, 1, '0', 3210, '20251101')", false, p), db.ErrMsg);
                // The page's period list holds the pay groups' periods (PGRP_TRX).
                Assert.True(db.ExecuteNonQuery("INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE) VALUES (@EMP, '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31')", false, p), db.ErrMsg);
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string report = site.Post("TORMENEX/SuspenseSalaryIndex.aspx", new Dictionary<string, string>
                    {
                        { "ddlPeriod", "202601" }, { "txtEmpNoFrom", empNo }, { "txtEmpNoTo", empNo }, { "btnPreview", "btnPreview" },
                    });
                    string text = Regex.Replace(Regex.Replace(report, "<[^>]*>", " "), "\\s+", " ");
                    Assert.Contains(empNo + " 202511 3210 " + empNo + " 202512 3210 " + empNo + " 202601 3210", text);
                }
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM PGRP_TRX WHERE PAY_GROUP = @EMP", false, p);
                db.ExecuteNonQuery("DELETE FROM EMP_PROS WHERE EMP_NO = @EMP", false, p);
                db.ExecuteNonQuery("DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", false, p);
                db.CloseConnection();
            }
        }

        [Fact]
        public void LeaveTakenReportTemplateAddsAnExportLayout()
        {
            // A leave taken export layout of its own (CSV, comma-delimited, with a heading line) typed in the
            // layout grid's new row is saved with the user who saved it.
            string module = "LT" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
            var p = new Dictionary<string, object> { { "@MODULE", module } };
            DbConnect db = Open();
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "Utility/LeaveTakenReportTemplate.aspx";
                    string page = site.Get(path);
                    // With layouts already saved, Add opens the new row; with none the page opens with it.
                    if (!Regex.IsMatch(page, "<input[^>]*name=\"btnAdd\"[^>]*disabled"))
                        page = site.PostBack(path, page, new Dictionary<string, string> { { "btnAdd", "btnAdd" } });
                    string row = Regex.Match(page, "name=\"(gvReportTemplate\\$ctl\\d+\\$)txtNewModule\"").Groups[1].Value;
                    Assert.False(string.IsNullOrEmpty(row), "the grid has no new row");
                    string saved = site.PostBack(path, page, new Dictionary<string, string>
                    {
                        { row + "txtNewModule", module }, { row + "txtNewSection", "TMSLVS" }, { row + "txtNewDescription", "Leave Export Test" },
                        { row + "ddlNewExtension", "CSV" }, { row + "ddlNewDelimiter", "C" }, { row + "ddlNewWithHeader", "T" }, { "btnSave", "btnSave" },
                    });
                    Assert.Contains("Record saved successfully.", saved);
                }
                DataTable layout = new DataTable();
                Assert.True(db.FillTable("SELECT SECTION, DESCRIPTION, EXTENSION, DELIMITER, WITHHEADER, USERID FROM EXPORT_RPT_TEMPLATE WHERE MODULE = @MODULE", false, ref layout, p), db.ErrMsg);
                Assert.Equal(1, layout.Rows.Count);
                Assert.Equal("Leave Export Test", layout.Rows[0]["DESCRIPTION"].ToString());
                Assert.Equal("CSV", layout.Rows[0]["EXTENSION"].ToString());
                Assert.Equal("C", layout.Rows[0]["DELIMITER"].ToString());
                Assert.Equal("T", layout.Rows[0]["WITHHEADER"].ToString());
                Assert.Equal("ADMIN", layout.Rows[0]["USERID"].ToString());
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM EXPORT_RPT_TEMPLATE WHERE MODULE = @MODULE", false, p);
                db.CloseConnection();
            }
        }

        /// <summary>
        /// Leave Deduction Report: the no-pay leave of the test's own employee and department, chosen by leave date,
        /// is listed by the preview (LeaveDeductionReport_ReportFlex) with its date and days.
        /// </summary>
        [Fact]
        public void LeaveDeductionReportListsTheNoPayLeaveOfTheDates()
        {
            string[] cleanup =
            {
                "DELETE FROM LEAV_TRX WHERE EMPCODE = 'LDSITE1'", "DELETE FROM EMPLEAVE WHERE EMPCODE = 'LDSITE1'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = 'LDSITE1'", "DELETE FROM CODE WHERE CODE = 'LDSITE' AND CATEGORY = 'DEP'",
            };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES ('LDSITE', 'LEAVE DEDUCTION SITE DEPT', 'DEP')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DEPARTMENT_CODE, HIRED_DATE, PAY_GROUP, PAY_TYPE, COMPANYCODE, BATCH_GROUP) VALUES ('LDSITE1', 'LEAVE DEDUCTION SITE TEST', 'LDSITE', '2020-01-06', 'LDSITE1', 'MONTHLY', 'DEMO', 'DEFAULT')",
                "INSERT INTO EMPLEAVE (EMPCODE, LEAVE_CODE, START_DATE, END_DATE, APPROVED_DATE) VALUES ('LDSITE1', 'NPL', '2026-01-14', '2026-01-15', '2026-01-10')",
                "INSERT INTO LEAV_TRX (ID, EMPCODE, LEAVE_CODE, [DATE], [DAY], [HOUR], APPROVED) SELECT MAX(ID), 'LDSITE1', 'NPL', '2026-01-14', 1.5, 0, 'Y' FROM EMPLEAVE WHERE EMPCODE = 'LDSITE1'");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "Utility/LeaveDeductionReport.aspx";
                    string html = site.Get(page);
                    html = site.PostBack(page, html, new Dictionary<string, string> { { "__EVENTTARGET", "rdoList$1" }, { "rdoList", "D" } });
                    html = site.PostBack(page, html, new Dictionary<string, string>
                    {
                        { "rdoList", "D" }, { "txtStartDate", "2026-01-01" }, { "txtEndDate", "2026-01-31" },
                        { "ddlFromEmployee", "LDSITE1" }, { "ddlToEmployee", "LDSITE1" }, { "ddlFromDepartment", "LDSITE" }, { "ddlToDepartment", "LDSITE" },
                        { "ddlSortBy", "DEN" }, { "btnPreview", "btnPreview" },
                    });
                    Assert.Contains("LEAVE DEDUCTION SITE TEST", html);
                    Assert.Contains("LDSITE1", html);
                    Assert.Contains("1.5", html);
                    Assert.Contains("LEAVE DATE", html);
                }
            }
            finally
            {
                TestDatabase.Run(cleanup);
            }
        }

        /// <summary>
        /// Leave Taken Report: with an export layout of the test's own (employee, leave code, date, days) chosen, the
        /// report of every status lists the test employee's approved leave day of the dates (LeaveTakenReport_Flexcel).
        /// </summary>
        [Fact]
        public void LeaveTakenReportListsTheEmployeesLeaveDayInTheLayoutsFields()
        {
            string[] cleanup =
            {
                "DELETE FROM LEAV_TRX WHERE EMPCODE = 'LTSITE1'", "DELETE FROM EMPLEAVE WHERE EMPCODE = 'LTSITE1'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = 'LTSITE1'", "DELETE FROM CODE WHERE CODE = 'LTSITE' AND CATEGORY IN ('DEP', 'LEA')",
                "DELETE FROM EXPORT_RPT_TEMPLATE_ITEM WHERE ITEM_TEMPLATEID = 'LTSITE'", "DELETE FROM EXPORT_RPT_TEMPLATE WHERE TEMPLATEID = 'LTSITE'",
            };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES ('LTSITE', 'LEAVE TAKEN SITE DEPT', 'DEP')",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES ('LTSITE', 'LEAVE TAKEN SITE LEAVE', 'LEA')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DEPARTMENT_CODE, HIRED_DATE, PAY_GROUP, PAY_TYPE, COMPANYCODE, BATCH_GROUP) VALUES ('LTSITE1', 'LEAVE TAKEN SITE TEST', 'LTSITE', '2020-01-06', 'LTSITE1', 'MONTHLY', 'DEMO', 'DEFAULT')",
                "INSERT INTO EMPLEAVE (EMPCODE, LEAVE_CODE, START_DATE, END_DATE, APRROVED, HR_RECOMMEND) VALUES ('LTSITE1', 'LTSITE', '2026-01-14', '2026-01-14', 'Y', '2')",
                "INSERT INTO LEAV_TRX (ID, EMPCODE, LEAVE_CODE, [DATE], [DAY], [HOUR], APPROVED) SELECT MAX(ID), 'LTSITE1', 'LTSITE', '2026-01-14', 0.5, 0, 'Y' FROM EMPLEAVE WHERE EMPCODE = 'LTSITE1'",
                "INSERT INTO EXPORT_RPT_TEMPLATE (TEMPLATEID, MODULE, SECTION, DESCRIPTION, EXTENSION, DELIMITER, WITHHEADER, USERID) VALUES ('LTSITE', 'LTSITE', 'TMSLVS', 'Leave Taken Site Test', 'CSV', 'C', 'T', 'ADMIN')",
                "INSERT INTO EXPORT_RPT_TEMPLATE_ITEM (ITEM_TEMPLATEID, FIELDNAME, DATATYPE, SIZE) VALUES ('LTSITE', 'EMPCODE', 'S', '10')",
                "INSERT INTO EXPORT_RPT_TEMPLATE_ITEM (ITEM_TEMPLATEID, FIELDNAME, DATATYPE, SIZE) VALUES ('LTSITE', 'DATE', 'D', '10')",
                "INSERT INTO EXPORT_RPT_TEMPLATE_ITEM (ITEM_TEMPLATEID, FIELDNAME, DATATYPE, SIZE) VALUES ('LTSITE', 'DAY', 'N', '5')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "Utility/LeaveTakenReport.aspx";
                    string html = site.Get(page);
                    Assert.Contains("value=\"LTSITE\"", html);
                    site.PostBack(page, html, new Dictionary<string, string>
                    {
                        { "ddlReportTemplate", "LTSITE" }, { "ddlLeaveCodeFrom", "LTSITE" }, { "ddlLaeveCodeTo", "LTSITE" },
                        { "ddlFromEmployee", "LTSITE1" }, { "ddlToEmployee", "LTSITE1" }, { "ddlFromDepartment", "LTSITE" }, { "ddlToDepartment", "LTSITE" },
                        { "txtStartDate", "2026-01-01" }, { "txtEndDate", "2026-01-31" }, { "chkAll", "on" }, { "ddlSort", "EMPCODE" }, { "btnReport", "btnReport" },
                    });
                    string report = site.Get("Utility/LeaveTakenReport_Flexcel.aspx");
                    Assert.Contains("LTSITE1", report);
                    Assert.Contains("14/01/2026", report);
                    Assert.Contains("0.5", report);
                }
            }
            finally
            {
                TestDatabase.Run(cleanup);
            }
        }

        /// <summary>
        /// e-Document mass upload: a file named for the test's employee (EmpNo_FileName) is uploaded into the user's
        /// staging list, and the progress task saves it as the employee's e-document, which the refresh reports.
        /// </summary>
        [Fact]
        public void EDocumentMassUploadSavesTheFileAsTheEmployeesDocument()
        {
            string[] cleanup = { "DELETE FROM EDOCUMENT WHERE EMP_NO = 'EDMUSITE1'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'EDMUSITE1'" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, HIRED_DATE, COMPANYCODE, COMPANY_CODE) VALUES ('EDMUSITE1', 'MASS UPLOAD SITE TEST', 'EDMUSITE1', '2020-02-01', 'DEMO', 'DEMO')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "Utility/N_eDocumentMassUpload.aspx";
                    string page = site.Get(path);

                    // The upload posts the form as a browser does with a file chosen (multipart).
                    var content = new MultipartFormDataContent();
                    foreach (Match m in Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                        content.Add(new StringContent(System.Net.WebUtility.HtmlDecode(m.Groups[2].Value)), m.Groups[1].Value);
                    content.Add(new StringContent("btnUpdate"), "btnUpdate");
                    content.Add(new ByteArrayContent(Encoding.ASCII.GetBytes("%PDF-1.4\n1 0 obj<<>>endobj\ntrailer<<>>\n%%EOF\n")), "fuLoadData", "EDMUSITE1_Contract.pdf");
                    string listed = site.Send(new HttpRequestMessage(HttpMethod.Post, WebSite.EPayroll + path) { Content = content }).Content.ReadAsStringAsync().Result;
                    Assert.Contains("EDMUSITE1", listed);
                    Assert.Contains("Contract.pdf", listed);

                    string ran = site.PostBack(path, listed, new Dictionary<string, string> { { "__EVENTTARGET", "pbProcessStatus" }, { "__EVENTARGUMENT", "" } });
                    string shown = site.PostBack(path, ran, new Dictionary<string, string> { { "btnRefreshData", "btnRefreshData" } });
                    Assert.Contains("Emp No: EDMUSITE1 Document import Ok!", shown);
                }
                DataTable doc = TestDatabase.Read("SELECT FILENAME, FILEEXTENSION FROM EDOCUMENT WHERE EMP_NO = 'EDMUSITE1'");
                Assert.Equal(1, doc.Rows.Count);
                Assert.Equal("Contract", doc.Rows[0]["FILENAME"].ToString().Trim());
                Assert.Equal(".pdf", doc.Rows[0]["FILEEXTENSION"].ToString().Trim());
            }
            finally
            {
                TestDatabase.Run(cleanup);
            }
        }

        /// <summary>
        /// The older new year page (Utility/InitializeNewYear): its run (the progress bar's task) with the pay group,
        /// employee calendar, CPF/levy, allowance, misc and service record tables ticked copies the login year's (2026) pay group
        /// master and week rows, CPF rates, foreign worker levy rates, allowances and batch groups into 2027, gives the company the twelve lock periods of 2027,
        /// generates the pay group's 2027 periods, the employee's 2027 calendar from the pay group's week (F full day,
        /// H half day, others off; 1 January 2027 is a Friday) and his twelve 2027 service records from his career. The year 2027 holds no such rows before the run: they are all removed after it.
        /// </summary>
        [Fact]
        public void InitializeNewYearPageCopiesThePayGroupsCpfRatesBatchGroupsAndServiceRecordsIntoTheNextYear()
        {
            string[] cleanup =
            {
                "DELETE FROM PAYGROUPMASTER WHERE [Year] = 2027", "DELETE FROM PAYGROUPDETAILS WHERE [Year] = 2027",
                "DELETE FROM PGRP_TRX WHERE [YEAR] = '2027'", "DELETE FROM CPFNEW2 WHERE [YEAR] = '2027'", "DELETE FROM FW_LEVY WHERE [YEAR] = '2027'",
                "DELETE FROM LEAVESET WHERE PERIOD = '2027'", "DELETE FROM BATCH WHERE PERIOD LIKE '2027%'",
                "DELETE FROM COMPANIES_COUNTRIES_LOCK WHERE LOCKPERIOD LIKE '2027%'",
                "DELETE FROM PAYGROUPMASTER WHERE PayGroup = 'NYPAGE'", "DELETE FROM PAYGROUPDETAILS WHERE PayGroup = 'NYPAGE'",
                "DELETE FROM CPFNEW2 WHERE CPF_CAT = 'NYPAGE'", "DELETE FROM BATCH WHERE BATCH_GROUP = 'NYPAGE'",
                "DELETE FROM EMPSERV WHERE PERIOD LIKE '2027%'", "DELETE FROM EMP_PROS WHERE EMP_NO = 'NYPAGE1'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'NYPAGE1'",
                "DELETE FROM EMPLOYEEPAYGROUPDETAILS WHERE [YEAR] = 2027", "DELETE FROM EMP_CLD WHERE [DATE] >= '2027-01-01' AND [DATE] < '2028-01-01'", "DELETE FROM EMP_CLD WHERE EMP_NO = 'NYPAGE1'",
                "DELETE FROM ALLOWNCE WHERE ALLOW_CODE = 'NYPAGE'", "DELETE FROM FW_LEVY WHERE CLASS = 'NYPAGE'",
            };
            TestDatabase.Run(cleanup);
            // The allowance copy adds every 2026 allowance that 2027 lacks: the rows above this ID are the run's own.
            long lastAllowance = Convert.ToInt64(TestDatabase.Read("SELECT ISNULL(MAX(ID), 0) AS LAST FROM ALLOWNCE").Rows[0]["LAST"]);
            bool sdfCovered = TestDatabase.Read("SELECT 1 FROM SDF WHERE 202701 BETWEEN PeriodStart AND PeriodEnd").Rows.Count > 0;
            TestDatabase.Run(
                "INSERT INTO PAYGROUPMASTER (PayGroup, [Year], StartDate, EndDate, DayWorkPerWeek, HourWorkPerYear, AdvancedSetting, WeekSetting, PAYGROUPDESC, TOTALDAY) VALUES ('NYPAGE', 2026, '2026-01-01', '2026-12-31', 5, 2288, 'F', '0', 'New Year Page', 7)",
                "INSERT INTO PAYGROUPDETAILS (PayGroup, [Year], WeekNumber, Day1, Day2, Day3, Day4, Day5, Day6, Day7) VALUES ('NYPAGE', 2026, 1, 'F', 'F', 'F', 'F', 'H', 'O', 'O')",
                "INSERT INTO CPFNEW2 ([YEAR], CPF_CAT, CPF_AGE_TYPE, AGE_FROM, AGE_TO, [DESCRIPTION], S1_ER) VALUES ('2026', 'NYPAGE', '1', 0, 55, 'New Year Page', 17)",
                "INSERT INTO BATCH (BATCH_GROUP, [DESCRIPTION], PERIOD, CYCLE, QUERY_DATA) VALUES ('NYPAGE', 'New Year Page', '202603', 'E', 'NYPAGE1')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, PAY_GROUP, COMPANYCODE, COMPANY_CODE) VALUES ('NYPAGE1', 'New Year Page', '1990-06-15', '2020-01-06', 'NYPAGE', 'DEMO', 'DEMO')",
                "INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY, DEPARTMENT) VALUES ('NYPAGE1', 'NEW', '2020-01-06', '2020-01-06', 0, 4000, 'ADM')",
                "INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC], IS_TAX, GLCODE) VALUES ('NYPAGE', '2026', 'New Year Page', 1, 'NYGL')",
                "INSERT INTO FW_LEVY ([YEAR], CLASS, CATEGORY, [DESCRIPTION], DAILY_RATE, MAX_PER_MTH, PERIOD_PART) VALUES ('2026', 'NYPAGE', 'NYCAT', 'New Year Page', 10.5, 330, 'NY')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "Utility/InitializeNewYear.aspx";
                    string page = site.Get(path);
                    Assert.Contains("value=\"2027\"", page);
                    string done = site.PostBack(path, page, new Dictionary<string, string>
                    {
                        { "__EVENTTARGET", "pbProgress" }, { "__EVENTARGUMENT", "" },
                        { "chkIniPayGroup", "on" }, { "chkIniEmpCal", "on" }, { "chkIniCpfLevy", "on" }, { "chkMisc", "on" }, { "chkIniEmpServ", "on" }, { "chkIniAllowance", "on" },
                    });
                    Assert.DoesNotContain("Already Initialized", done);
                    Assert.DoesNotContain("Conversion failed", done);
                }
                DataTable master = TestDatabase.Read("SELECT StartDate, EndDate, PAYGROUPDESC FROM PAYGROUPMASTER WHERE PayGroup = 'NYPAGE' AND [Year] = 2027");
                Assert.Equal(1, master.Rows.Count);
                Assert.Equal(new DateTime(2027, 1, 1), Convert.ToDateTime(master.Rows[0]["StartDate"]));
                Assert.Equal(new DateTime(2027, 12, 31), Convert.ToDateTime(master.Rows[0]["EndDate"]));
                Assert.Equal("F", TestDatabase.Read("SELECT Day1 FROM PAYGROUPDETAILS WHERE PayGroup = 'NYPAGE' AND [Year] = 2027 AND WeekNumber = 1").Rows[0]["Day1"].ToString().Trim());
                Assert.Equal(12, TestDatabase.Read("SELECT PERIOD FROM PGRP_TRX WHERE PAY_GROUP = 'NYPAGE' AND [YEAR] = '2027'").Rows.Count);
                DataTable calendar = TestDatabase.Read("SELECT [DATE], WORKCODE FROM EMP_CLD WHERE EMP_NO = 'NYPAGE1' AND [DATE] >= '2027-01-01' AND [DATE] < '2028-01-01' ORDER BY [DATE]");
                Assert.Equal(365, calendar.Rows.Count);
                Assert.Equal("F", calendar.Rows[3]["WORKCODE"].ToString().Trim());
                Assert.Equal("H", calendar.Rows[7]["WORKCODE"].ToString().Trim());
                Assert.Equal("O", calendar.Rows[8]["WORKCODE"].ToString().Trim());
                Assert.Equal(17d, Convert.ToDouble(TestDatabase.Read("SELECT S1_ER FROM CPFNEW2 WHERE CPF_CAT = 'NYPAGE' AND [YEAR] = '2027'").Rows[0]["S1_ER"]));
                Assert.Equal("NYPAGE1", TestDatabase.Read("SELECT QUERY_DATA FROM BATCH WHERE BATCH_GROUP = 'NYPAGE' AND PERIOD = '202703' AND CYCLE = 'E'").Rows[0]["QUERY_DATA"].ToString().Trim());
                Assert.Equal(12, TestDatabase.Read("SELECT LOCKPERIOD FROM COMPANIES_COUNTRIES_LOCK WHERE COMPANY_CODE = 'DEMO' AND COUNTRY = 'SINGAPORE' AND LOCKPERIOD LIKE '2027%'").Rows.Count);
                DataTable service = TestDatabase.Read("SELECT PERIOD, NEW_SALARY, DEPARTMENT, EMP_STATUS FROM EMPSERV WHERE EMP_NO = 'NYPAGE1' AND PERIOD LIKE '2027%' ORDER BY PERIOD");
                Assert.Equal(12, service.Rows.Count);
                Assert.Equal("202701", service.Rows[0]["PERIOD"].ToString().Trim());
                Assert.Equal(4000d, Convert.ToDouble(service.Rows[0]["NEW_SALARY"]));
                Assert.Equal("ADM", service.Rows[0]["DEPARTMENT"].ToString().Trim());
                Assert.Equal("AC", service.Rows[0]["EMP_STATUS"].ToString().Trim());
                DataTable allowance = TestDatabase.Read("SELECT [DESC], IS_TAX, GLCODE FROM ALLOWNCE WHERE ALLOW_CODE = 'NYPAGE' AND [YEAR] = '2027'");
                Assert.Equal(1, allowance.Rows.Count);
                Assert.Equal("New Year Page", allowance.Rows[0]["DESC"].ToString().Trim());
                Assert.Equal(1d, Convert.ToDouble(allowance.Rows[0]["IS_TAX"]));
                Assert.Equal("NYGL", allowance.Rows[0]["GLCODE"].ToString().Trim());
                DataTable levy = TestDatabase.Read("SELECT CATEGORY, [DESCRIPTION], DAILY_RATE, MAX_PER_MTH, PERIOD_PART FROM FW_LEVY WHERE CLASS = 'NYPAGE' AND [YEAR] = '2027'");
                Assert.Equal(1, levy.Rows.Count);
                Assert.Equal("NYCAT", levy.Rows[0]["CATEGORY"].ToString().Trim());
                Assert.Equal("New Year Page", levy.Rows[0]["DESCRIPTION"].ToString().Trim());
                Assert.Equal(10.5d, Convert.ToDouble(levy.Rows[0]["DAILY_RATE"]));
                Assert.Equal(330d, Convert.ToDouble(levy.Rows[0]["MAX_PER_MTH"]));
                Assert.Equal("NY", levy.Rows[0]["PERIOD_PART"].ToString().Trim());
            }
            finally
            {
                TestDatabase.Run(cleanup);
                TestDatabase.Run("DELETE FROM ALLOWNCE WHERE [YEAR] = '2027' AND ID > " + lastAllowance);
                if (!sdfCovered)
                    TestDatabase.Run("DELETE FROM SDF WHERE PeriodStart = 202701");
            }
        }

        /// <summary>
        /// The menu's new year page (Utility/N_InitializeNewYear) with the CPF/levy and misc tables ticked: the login
        /// year's (2026) CPF rates, leave settings and exchange rates are copied into 2027, and the company gets the
        /// twelve lock periods of 2027. The year 2027 holds no such rows before the run: they are all removed after it.
        /// </summary>
        [Fact]
        public void NewYearMenuPageCopiesTheCpfRatesLeaveSettingsAndExchangeRates()
        {
            string[] cleanup =
            {
                "DELETE FROM CPFNEW2 WHERE [YEAR] = '2027'", "DELETE FROM FW_LEVY WHERE [YEAR] = '2027'", "DELETE FROM LEAVESET WHERE PERIOD = '2027'",
                "DELETE FROM EXRATE WHERE PERIOD LIKE '2027%'", "DELETE FROM COMPANIES_COUNTRIES_LOCK WHERE LOCKPERIOD LIKE '2027%'",
                "DELETE FROM CPFNEW2 WHERE CPF_CAT = 'NYMENU'", "DELETE FROM LEAVESET WHERE SCHEME = 'NYMENU'", "DELETE FROM EXRATE WHERE CURR = 'NYMENU'",
            };
            TestDatabase.Run(cleanup);
            bool sdfCovered = TestDatabase.Read("SELECT 1 FROM SDF WHERE 202701 BETWEEN PeriodStart AND PeriodEnd").Rows.Count > 0;
            TestDatabase.Run(
                "INSERT INTO CPFNEW2 ([YEAR], CPF_CAT, CPF_AGE_TYPE, AGE_FROM, AGE_TO, [DESCRIPTION], S1_ER) VALUES ('2026', 'NYMENU', '1', 0, 55, 'New Year Menu', 17)",
                "INSERT INTO LEAVESET (PERIOD, SCHEME, START_DATE, END_DATE, LEAVE_CODE, LEAVE_ENTITLEMENT) VALUES ('2026', 'NYMENU', '2026-01-01', '2026-12-31', 'AL', '14')",
                "INSERT INTO EXRATE (PERIOD, EX_RATE, CURR, EXCODE) VALUES ('202605', 1.35, 'NYMENU', 'NYMENU')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    string page = site.Post("Utility/N_InitializeNewYear.aspx", new Dictionary<string, string> { { "chkIniCpfLevy", "on" }, { "chkMisc", "on" }, { "btnOK", "btnOK" } });
                    Assert.Contains("Initialization successful.", page);
                }
                Assert.Equal(17d, Convert.ToDouble(TestDatabase.Read("SELECT S1_ER FROM CPFNEW2 WHERE CPF_CAT = 'NYMENU' AND [YEAR] = '2027'").Rows[0]["S1_ER"]));
                DataTable leave = TestDatabase.Read("SELECT START_DATE FROM LEAVESET WHERE SCHEME = 'NYMENU' AND PERIOD = '2027'");
                Assert.Equal(1, leave.Rows.Count);
                Assert.Equal(new DateTime(2027, 1, 1), Convert.ToDateTime(leave.Rows[0]["START_DATE"]));
                Assert.Equal(1.35d, Convert.ToDouble(TestDatabase.Read("SELECT EX_RATE FROM EXRATE WHERE CURR = 'NYMENU' AND PERIOD = '202705'").Rows[0]["EX_RATE"]));
                Assert.Equal(12, TestDatabase.Read("SELECT LOCKPERIOD FROM COMPANIES_COUNTRIES_LOCK WHERE COMPANY_CODE = 'DEMO' AND COUNTRY = 'SINGAPORE' AND LOCKPERIOD LIKE '2027%'").Rows.Count);
            }
            finally
            {
                TestDatabase.Run(cleanup);
                if (!sdfCovered)
                    TestDatabase.Run("DELETE FROM SDF WHERE PeriodStart = 202701");
            }
        }

        /// <summary>
        /// Change Section Code (Utility/N_GlobalRename): a two-row .xlsx upload reads the sheet through OleDb, which Mono
        /// does not implement, so that request fails on its own; the connection it leaves must not end the site (its
        /// finalizer throws too): a new sign-in then opens the home page.
        /// </summary>
        [Fact]
        public void GlobalRenameUploadFailsAloneAndTheSiteStaysUp()
        {
            var book = new NPOI.XSSF.UserModel.XSSFWorkbook();
            NPOI.SS.UserModel.ISheet sheet = book.CreateSheet("Sheet1");
            sheet.CreateRow(0).CreateCell(0).SetCellValue("OLD");
            sheet.GetRow(0).CreateCell(1).SetCellValue("NEW");
            sheet.CreateRow(1).CreateCell(0).SetCellValue("SW2NOEMP");
            sheet.GetRow(1).CreateCell(1).SetCellValue("SW2NEWEMP");
            var xlsx = new MemoryStream();
            book.Write(xlsx);
            using (var site = new WebSite())
            {
                site.SignIn();
                const string path = "Utility/N_GlobalRename.aspx";
                string page = site.Get(path);
                var content = new MultipartFormDataContent();
                foreach (Match m in Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                    content.Add(new StringContent(System.Net.WebUtility.HtmlDecode(m.Groups[2].Value)), m.Groups[1].Value);
                content.Add(new StringContent("btnUpdate"), Regex.Match(page, "name=\"([^\"]*btnUpdate)\"").Groups[1].Value);
                content.Add(new ByteArrayContent(xlsx.ToArray()), Regex.Match(page, "name=\"([^\"]*fuLoadData)\"").Groups[1].Value, "rename.xlsx");
                HttpResponseMessage upload = site.Send(new HttpRequestMessage(HttpMethod.Post, WebSite.EPayroll + path) { Content = content });
                Assert.NotEqual(System.Net.HttpStatusCode.BadGateway, upload.StatusCode);
            }
            using (var site = new WebSite())
            {
                site.SignIn();
                Assert.Matches("Good (Morning|Afternoon|Evening) ADMIN", site.Get("IconMenu/Index.aspx"));
            }
        }
    }
}
