using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The code setup jobs of the ePayroll site (019 PayrollCodeSetup and the setup menu's code pages) over HTTP,
    /// signed in as ADMIN. Needs the host running (host/start.sh).
    /// </summary>
    public class CodeSetupSiteTests
    {
        private static DbConnect Open()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(new DbToken { Server = "127.0.0.1,1433", Database = "DEMO", User = "epayroll", Id = "ePayroll#2026", DbSource = 1 }), db.ErrMsg);
            return db;
        }

        [Fact]
        public void CodeSetupListsACategorysCodesInAMalaysianSession()
        {
            // As MYADMIN the page reads the Malaysian columns of CODE (METHOD, SOCSO_CODE, BMDESC, COUNTRY_ALPHA2/3) with
            // each code: the department category lists the seeded GEN.
            using (var site = new WebSite())
            {
                Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "MYADMIN"));
                const string path = "PayrollCodeSetup/N_CodeSetup.aspx";
                string page = site.Get(path);
                Assert.Contains("DEPARTMENT [DEP]", page);
                string list = site.PostBack(path, page, new Dictionary<string, string> { { "__EVENTTARGET", "ddlCategory" }, { "__EVENTARGUMENT", "" }, { "ddlCategory", "DEP" } });
                Assert.Matches("<td>GEN</td>", list);
            }
        }

        [Fact]
        public void CodeSetupAddsADepartmentCode()
        {
            // The code setup page (PayrollCodeSetup/N_CodeSetup): with the department category chosen, Add New and Save
            // store a code of its own in CODE under that category, active.
            string code = "CS" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var p = new Dictionary<string, object> { { "@CODE", code } };
            DbConnect db = Open();
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "PayrollCodeSetup/N_CodeSetup.aspx";
                    string page = site.Get(path);
                    Assert.Contains("DEPARTMENT [DEP]", page);
                    string add = site.PostBack(path, page, new Dictionary<string, string> { { "ddlCategory", "DEP" }, { "btnAddNew", "btnAddNew" } });
                    string saved = site.PostBack(path, add, new Dictionary<string, string>
                    {
                        { "ddlCategory", "DEP" }, { "txtCode", code }, { "txtDescription", "Sweep Department" }, { "btnSaveAndViewList", "btnSaveAndViewList" },
                    });
                    Assert.Contains("successfully", saved);
                    // the list shown after the save holds the new code and its description in the grid's columns
                    Assert.Matches("<td>" + code + "</td>\\s*<td>Sweep Department</td>", saved);
                }
                DataTable rows = new DataTable();
                Assert.True(db.OpenTable("SELECT [DESC], CATEGORY, ISACTIVE FROM CODE WHERE CODE = @CODE", rows, p), db.ErrMsg);
                Assert.Single(rows.Rows);
                Assert.Equal("Sweep Department", rows.Rows[0]["DESC"].ToString().Trim());
                Assert.Equal("DEP", rows.Rows[0]["CATEGORY"].ToString().Trim());
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM CODE WHERE CODE = @CODE", false, p);
                db.CloseConnection();
            }
        }

        /// <summary>The name of the input in the grid row of the code setup page that lists the code.</summary>
        private static string RowInput(string html, string code, string id)
        {
            return System.Text.RegularExpressions.Regex.Match(RowTag(html, code), "name=\"([^\"]*\\$" + id + ")\"").Groups[1].Value;
        }

        /// <summary>
        /// Code setup (PayrollCodeSetup/N_CodeSetup), department category: a code added is opened by its row's Edit and
        /// its description changed, deactivated by unticking its Active and pressing Activate, and deleted by its row's
        /// tick and Delete.
        /// </summary>
        [Fact]
        public void CodeSetupEditsDeactivatesAndDeletesADepartment()
        {
            string code = "SW" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var p = new Dictionary<string, object> { { "@CODE", code } };
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollCodeSetup/N_CodeSetup.aspx";
                    string add = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "ddlCategory", "DEP" }, { "btnAddNew", "btnAddNew" } });
                    string list = site.PostBack(path, add, new Dictionary<string, string> { { "ddlCategory", "DEP" }, { "txtCode", code }, { "txtDescription", "Sweep Department" }, { "btnSaveAndViewList", "btnSaveAndViewList" } });

                    string edit = site.PostBack(path, list, new Dictionary<string, string> { { "ddlCategory", "DEP" }, { RowInput(list, code, "imgSelect"), "Edit" } });
                    Assert.Contains("value=\"Sweep Department\"", edit);
                    list = site.PostBack(path, edit, new Dictionary<string, string> { { "ddlCategory", "DEP" }, { "txtCode", code }, { "txtDescription", "Sweep Edited" }, { "btnSaveAndViewList", "btnSaveAndViewList" } });
                    Assert.Equal("Sweep Edited", TestDatabase.Read("SELECT [DESC] FROM CODE WHERE CODE = @CODE", p).Rows[0][0].ToString().Trim());

                    // every other row keeps its Active ticked, as a browser posts it
                    var active = new Dictionary<string, string> { { "ddlCategory", "DEP" }, { "btnIsActivate", "btnIsActivate" } };
                    foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(list, "name=\"([^\"]*\\$chkIsActive)\" checked=\"checked\""))
                        active[m.Groups[1].Value] = "on";
                    active.Remove(RowInput(list, code, "chkIsActive"));
                    list = site.PostBack(path, list, active);
                    Assert.Equal("False", TestDatabase.Read("SELECT ISACTIVE FROM CODE WHERE CODE = @CODE", p).Rows[0][0].ToString());
                    Assert.Equal("1", TestDatabase.Read("SELECT COUNT(*) FROM CODE WHERE CATEGORY = 'DEP' AND CODE = 'GEN' AND ISACTIVE = 1").Rows[0][0].ToString());

                    string deleted = site.PostBack(path, list, new Dictionary<string, string> { { "ddlCategory", "DEP" }, { RowInput(list, code, "cbSelectAll_item"), "on" }, { "btnDelete", "btnDelete" } });
                    Assert.DoesNotContain("Not allowed", deleted);
                    Assert.Equal("0", TestDatabase.Read("SELECT COUNT(*) FROM CODE WHERE CODE = @CODE", p).Rows[0][0].ToString());
                }
            }
            finally { TestDatabase.Run(p, "DELETE FROM CODE WHERE CODE = @CODE"); }
        }

        /// <summary>
        /// Pay group setup (LORREVEX/PayGroupMapping): a pay group (CODE PGP) ticked for an employment type (CODE ETT) and
        /// saved is kept in OCCU_MAP (ETT_PGP) and reopens ticked; saved again with no row ticked, the mapping is cleared.
        /// </summary>
        [Fact]
        public void PayGroupSetupMapsAndClearsAPayGroup()
        {
            string[] cleanup = { "DELETE FROM OCCU_MAP WHERE MAP_TYPE = 'ETT_PGP' AND MAP_CODE1 = 'SWETT'", "DELETE FROM CODE WHERE CODE IN ('SWETT', 'SWPGP') AND CATEGORY IN ('ETT', 'PGP')" };
            TestDatabase.Run(cleanup);
            try
            {
                TestDatabase.Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('SWETT', 'SWEEP TYPE', 'ETT', 1)", "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('SWPGP', 'SWEEP GROUP', 'PGP', 1)");
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "LORREVEX/PayGroupMapping.aspx";
                    string page = site.Get(path);
                    Assert.DoesNotContain("Category not found.", page);
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "__EVENTTARGET", "ctl00$cpMapping$ddlEmploymt" }, { "__EVENTARGUMENT", "" }, { "ctl00$cpMapping$ddlEmploymt", "SWETT" } });
                    string saved = site.PostBack(path, page, new Dictionary<string, string> { { "ctl00$cpMapping$ddlEmploymt", "SWETT" }, { RowInput(page, "SWPGP", "cbSelectAll_item"), "on" }, { "ctl00$btnMapping", "btnMapping" } });
                    Assert.Contains("successfully", saved);
                    Assert.Equal("SWPGP", TestDatabase.Read("SELECT MAP_CODE2 FROM OCCU_MAP WHERE MAP_TYPE = 'ETT_PGP' AND MAP_CODE1 = 'SWETT'").Rows[0][0].ToString().Trim());
                    Assert.Contains("checked", RowTag(saved, "SWPGP"));

                    string cleared = site.PostBack(path, saved, new Dictionary<string, string> { { "ctl00$cpMapping$ddlEmploymt", "SWETT" }, { "ctl00$btnMapping", "btnMapping" } });
                    Assert.Contains("successfully", cleared);
                    Assert.Equal(0, TestDatabase.Read("SELECT MAP_CODE2 FROM OCCU_MAP WHERE MAP_TYPE = 'ETT_PGP' AND MAP_CODE1 = 'SWETT'").Rows.Count);
                }
            }
            finally { TestDatabase.Run(cleanup); }
        }

        /// <summary>The html of the grid row that shows the code.</summary>
        private static string RowTag(string html, string code)
        {
            foreach (string row in html.Split(new[] { "<tr" }, StringSplitOptions.None))
                if (row.Contains(">" + code + "<")) return row;
            return "";
        }

        /// <summary>
        /// Cost centre allocation (PayrollCodeSetup/N_CostCenterAllocation): the employee and period the page opens on list
        /// their allocation with its cost centre and percent, which each grid row keeps as its keys.
        /// </summary>
        [Fact]
        public void CostCenterAllocationListsTheEmployeesAllocation()
        {
            string[] cleanup = { "DELETE FROM COSTCTR WHERE COST_CENTRE = 'CCSITE'", "DELETE FROM CODE WHERE CATEGORY = 'CST' AND CODE = 'CCSITE'" };
            TestDatabase.Run(cleanup);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollCodeSetup/N_CostCenterAllocation.aspx";
                    string page = site.Get(path);
                    var selected = System.Text.RegularExpressions.Regex.Matches(page, "<select name=\"(ddlEmployeeNo|ddlPeriod)\"[^>]*>\\s*<option selected=\"selected\" value=\"([^\"]*)\"");
                    Assert.Equal(2, selected.Count);
                    TestDatabase.Run(new Dictionary<string, object> { { "EMP", selected[0].Groups[2].Value }, { "PERIOD", selected[1].Groups[2].Value } },
                        "INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES ('CCSITE', 'COST CENTRE SITE', 'CST')",
                        "INSERT INTO COSTCTR (EMPCODE, PERIOD, D_PERCENT, COST_CENTRE, DEPARTMENT) VALUES (@EMP, @PERIOD, 60, 'CCSITE', 'GEN')");
                    page = site.Get(path);
                    Assert.Contains("COST CENTRE SITE", page);
                    Assert.Contains("value=\"CCSITE\"", page);
                }
            }
            finally { TestDatabase.Run(cleanup); }
        }

        /// <summary>
        /// Formula setup (Setup icon menu, PayrollCodeSetup/FormulaSetup): a formula code of FORMULACODE, as the pay code
        /// page writes one, is listed in the grid, its cell calling the page's script with the code.
        /// </summary>
        [Fact]
        public void FormulaSetupListsTheFormulaCodes()
        {
            string[] cleanup = { "DELETE FROM FORMULACODE WHERE VAID = 'FSITE'" };
            TestDatabase.Run(cleanup);
            try
            {
                TestDatabase.Run("INSERT INTO FORMULACODE (VAID, CODE, DESCRIPTION) VALUES ('FSITE', 'FSITE', 'FORMULA SITE')");
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("PayrollCodeSetup/FormulaSetup.aspx");
                    Assert.Matches("Call[123]\\('FSITE'\\)", page.Replace("&#39;", "'"));
                    Assert.Contains("FORMULA SITE", page);
                    foreach (string call in new[] { "Call1", "Call2", "Call3" })
                        Assert.Contains("function " + call + "(code)", page);
                }
            }
            finally { TestDatabase.Run(cleanup); }
        }

        /// <summary>
        /// Formula setup's pay code picker: the popup lists the year's pay codes (ALLOWNCE), a pick fills the read-only
        /// pay code box, and the save stores the formula box on that pay code (FORMULA_CODE, IS_FORMULA).
        /// </summary>
        [Fact]
        public void FormulaSetupSavesTheFormulaOfThePickedPayCode()
        {
            DataTable kept = TestDatabase.Read("SELECT ID, FORMULA_CODE, IS_FORMULA FROM ALLOWNCE WHERE ALLOW_CODE = 'BASIC' AND [YEAR] = '2026'");
            var p = new Dictionary<string, object> { { "@ID", kept.Rows[0]["ID"] }, { "@F", kept.Rows[0]["FORMULA_CODE"] }, { "@I", kept.Rows[0]["IS_FORMULA"] }, { "@START", DateTime.Now.AddSeconds(-1) } };
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "PayrollCodeSetup/FormulaSetup.aspx";
                    string page = site.Get(path);
                    var listed = System.Text.RegularExpressions.Regex.Matches(page, "Select\\$(\\d+)&#39;\\)\">\\s*<td>([^<]*)</td>");
                    var codes = new List<string>();
                    foreach (System.Text.RegularExpressions.Match m in listed) codes.Add(m.Groups[2].Value);
                    var year = new List<string>();
                    foreach (DataRow row in TestDatabase.Read("SELECT ALLOW_CODE FROM ALLOWNCE WHERE [YEAR] = '2026' ORDER BY ALLOW_CODE").Rows) year.Add(row[0].ToString().Trim());
                    Assert.Equal(year, codes);

                    string picked = site.PostBack(path, page, new Dictionary<string, string> { { "__EVENTTARGET", "gvAllowDeducPopup" }, { "__EVENTARGUMENT", "Select$" + codes.IndexOf("BASIC") } });
                    string box = System.Text.RegularExpressions.Regex.Match(picked, "<input type=\"text\" value=\"([^\"]*)\" name=\"txtFormulaCode\"").Groups[1].Value;
                    Assert.Equal("BASIC", box);

                    string saved = site.PostBack(path, picked, new Dictionary<string, string> { { "txtFormulaCode", box }, { "txtFormulaDesc", "FSITE*2" }, { "btnSave", "btnSave" } });
                    Assert.Contains("SAVE SUCCESSFUL", saved);
                }
                DataTable row0 = TestDatabase.Read("SELECT FORMULA_CODE, IS_FORMULA FROM ALLOWNCE WHERE ID = @ID", new Dictionary<string, object> { { "@ID", p["@ID"] } });
                Assert.Equal("FSITE*2", row0.Rows[0]["FORMULA_CODE"].ToString());
                Assert.Equal("T", row0.Rows[0]["IS_FORMULA"].ToString());
            }
            finally
            {
                TestDatabase.Run(p, "UPDATE ALLOWNCE SET FORMULA_CODE = @F, IS_FORMULA = @I WHERE ID = @ID",
                    "DELETE FROM AUDITMAIN WHERE TABLENAME = 'ALLOWNCE' AND FIELDNAME IN ('FORMULA_CODE', 'IS_FORMULA') AND USERID = 'ADMIN' AND TRANSTAMP >= @START");
            }
        }
    }
}
