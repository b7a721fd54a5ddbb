using System.Collections.Generic;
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
            }
        }
    }
}
