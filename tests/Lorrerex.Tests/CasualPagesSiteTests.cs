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
        /// Casual batch numbers (CasualPaySetup/BatchNumberSetup): a new batch number saved from the page stands as an
        /// active code of the batch category (BAT) and the page lists it.
        /// </summary>
        [Fact]
        public void BatchNumberSetupPageSavesANewBatchNumber()
        {
            Run("DELETE FROM CODE WHERE CATEGORY = 'BAT' AND CODE = 'CBSITE1'");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "CasualPaySetup/BatchNumberSetup.aspx";
                    string page = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { C + "btnAddNew", "btnAddNew" } });
                    page = site.PostBack(path, page, new Dictionary<string, string> { { C + "txtCode", "cbsite1" }, { C + "txtDescription", "casual batch site" }, { C + "btnSaveAndViewList", "btnSaveAndViewList" } });
                    Assert.Contains("<td>CBSITE1</td><td>CASUAL BATCH SITE</td>", page);
                }
                DataTable saved = Read("SELECT [DESC], ISACTIVE FROM CODE WHERE CATEGORY = 'BAT' AND CODE = 'CBSITE1'");
                Assert.Equal(1, saved.Rows.Count);
                Assert.Equal("CASUAL BATCH SITE", saved.Rows[0][0].ToString().Trim());
                Assert.Equal(1, Convert.ToInt32(saved.Rows[0][1]));
            }
            finally
            {
                Run("DELETE FROM CODE WHERE CATEGORY = 'BAT' AND CODE = 'CBSITE1'");
            }
        }
    }
}
