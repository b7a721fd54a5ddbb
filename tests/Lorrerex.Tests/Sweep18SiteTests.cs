using System.Collections.Generic;
using System.Data;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// Pay run and utility pages opened from the links that lead to them, over HTTP, signed in as ADMIN (company DEMO).
    /// </summary>
    public class Sweep18SiteTests
    {
        /// <summary>
        /// The export/import run hands over to the payroll transfer by query (Payroll/PayrollTrasferByQuery.aspx, the
        /// path its redirect names) where E_SETUP0 import_breakdown_cycle is 1.
        /// </summary>
        [Fact]
        public void ImportRunHandsOverToThePayrollTransferByQuery()
        {
            DataTable kept = Read("SELECT [VALUE] FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] = 'import_breakdown_cycle'");
            Run("DELETE FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] = 'import_breakdown_cycle'",
                "INSERT INTO E_SETUP0 (CATEGORY, [PARAM], [VALUE]) VALUES ('ePayroll', 'import_breakdown_cycle', '1')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string transfer = site.PostBack("ExportImport/Run.aspx", site.Get("ExportImport/Run.aspx"), new Dictionary<string, string>
                    {
                        { "ctl00$cpEI$btnRedirect", "btnRedirect" },
                    });
                    Assert.Contains("PayrollTrasferByQuery", transfer);
                    Assert.Contains("Total Transfer Employee(s)", transfer);
                }
            }
            finally
            {
                Run("DELETE FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] = 'import_breakdown_cycle'");
                foreach (DataRow row in kept.Rows)
                    Run(new Dictionary<string, object> { { "@V", row[0] } }, "INSERT INTO E_SETUP0 (CATEGORY, [PARAM], [VALUE]) VALUES ('ePayroll', 'import_breakdown_cycle', @V)");
            }
        }

        /// <summary>
        /// The casual allowance setup (CasualPaySetup/CasualAllowAndDeduct) lists the year's allowance codes and saves
        /// the picked codes in CASUALALLOWANCE.
        /// </summary>
        [Fact]
        public void CasualAllowanceSetupSavesThePickedAllowanceCodes()
        {
            DataTable before = Read("SELECT ID, ALLOW1, ALLOW2, BORNED_BY_EMP FROM CASUALALLOWANCE");
            object lastId = Read("SELECT ISNULL(MAX(ID), 0) ID FROM CASUALALLOWANCE").Rows[0]["ID"];
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "CasualPaySetup/CasualAllowAndDeduct.aspx";
                    string page = site.Get(path);
                    Assert.Contains("Bonus [BONU]", page);
                    site.PostBack(path, page, new Dictionary<string, string>
                    {
                        { "ctl00$ContentPlaceHolder1$ddlMeal", "BONU" }, { "ctl00$ContentPlaceHolder1$ddlShift", "BASIC" }, { "ctl00$ContentPlaceHolder1$btnSave", "btnSave" },
                    });
                }
                DataTable saved = Read("SELECT ALLOW1, ALLOW2 FROM CASUALALLOWANCE");
                Assert.Equal(1, saved.Rows.Count);
                Assert.Equal("BONU", saved.Rows[0]["ALLOW1"].ToString().Trim());
                Assert.Equal("BASIC", saved.Rows[0]["ALLOW2"].ToString().Trim());
            }
            finally
            {
                Run("DELETE FROM CASUALALLOWANCE WHERE ID > " + lastId);
                foreach (DataRow row in before.Rows)
                    Run("UPDATE CASUALALLOWANCE SET ALLOW1 = '" + row["ALLOW1"] + "', ALLOW2 = '" + row["ALLOW2"] + "', BORNED_BY_EMP = '" + row["BORNED_BY_EMP"] + "' WHERE ID = " + row["ID"]);
            }
        }
    }
}
