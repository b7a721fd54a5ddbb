using System;
using System.Collections.Generic;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The seeded payroll of a country (db/87_my_id_start.sql: MYADMIN's MY00001 and MY00002, IDADMIN's ID00001 and ID00002)
    /// run for 202601/E from Payroll/process as its user; Dispose removes what the run writes (its pay lines, year-to-date,
    /// bank and tax rows, its audit rows under the user), never the seed.
    /// </summary>
    public class SeededPayRun : IDisposable
    {
        private readonly Dictionary<string, object> run;

        public SeededPayRun(string user, string first, string second)
        {
            run = new Dictionary<string, object> { { "@A", first }, { "@B", second }, { "@U", user } };
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", user));
                    string page = site.Get("Payroll/process.aspx");
                    Assert.Contains("Processed [2] employee(s) successful!", site.PostBack("Payroll/process.aspx", page,
                        new Dictionary<string, string> { { "__EVENTTARGET", "pbProcessStatus" }, { "__EVENTARGUMENT", "" } }));
                }
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        public void Dispose()
        {
            TestDatabase.Run(run, @"DELETE FROM P_HTRX WHERE EMPCODE IN (@A, @B); DELETE FROM YTDEMPL WHERE EMP_CODE IN (@A, @B); DELETE FROM BANKTRX WHERE EMP_NO IN (@A, @B);
 DELETE FROM INCO_CALC WHERE EMP_NO IN (@A, @B); DELETE FROM TAXCAL_F WHERE EMPCODE IN (@A, @B); DELETE FROM TAXCAL_F WHERE PERIOD = '202601' AND MODIFIED_BY = @U;
 DELETE FROM AUDITMAIN WHERE USERID = @U");
        }
    }
}
