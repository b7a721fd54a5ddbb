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
                }
            }
            finally { TestDatabase.Run(cleanup); }
        }
    }
}
