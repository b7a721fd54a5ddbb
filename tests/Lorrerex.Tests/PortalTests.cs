using System;
using System.Collections.Generic;
using Lorrerex.Data.Helpers;
using Lorrerex.DbUtil;
using Lorrerex.Solution.PaySlip.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The PaySlip self-service portal's handler against the SQL Server stand-in
    /// (stubs/SqlServer/run.sh must have started it): the module token read from CFG_PARAM, the
    /// employee's role and the password check of the sign-in. Rows are made per test and removed.
    /// </summary>
    public class PortalTests : IDisposable
    {
        private readonly DbToken token = new DbToken { Server = "127.0.0.1,1433", Database = "DEMO", User = "epayroll", Id = "ePayroll#2026", DbSource = 1 };
        private readonly string empNo = "P" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpper();
        private readonly DbHelper db;

        public PortalTests()
        {
            db = DbHelperFactory.Instance(token);
            db.ExecuteNonQuery("insert into CFG_PARAM (MODULE, CODE, VALUE1, ID) values ('PaySlip', 'pwd_mtd', '1', {0}ID)", new Dictionary<string, object> { { "ID", empNo } });
        }

        public void Dispose()
        {
            db.ExecuteNonQuery("delete from CFG_PARAM where ID = {0}ID", new Dictionary<string, object> { { "ID", empNo } });
            db.ExecuteNonQuery("delete from EMPLOYEE where EMP_NO = {0}EMP_NO", new Dictionary<string, object> { { "EMP_NO", empNo } });
        }

        private PaySlipHandler SignIn(DateTime? terminated)
        {
            db.ExecuteNonQuery("insert into EMPLOYEE (EMP_NO, E_PASS, COMPANY_CODE, TERMINATION_DATE) values ({0}EMP_NO, 'Secret#1', 'DEMO', {0}TERM)",
                new Dictionary<string, object> { { "EMP_NO", empNo }, { "TERM", (object)terminated ?? DBNull.Value } });
            return new PaySlipHandler(new CredentialToken { EmpNo = empNo, DbToken = token });
        }

        [Fact]
        public void EmployeeGetsTheModuleSettingsHisRoleAndIsCheckedByHisPassword()
        {
            PaySlipHandler handler = SignIn(null);

            Assert.Equal("1", handler.PaySlipToken.PwdMtd);
            Assert.Equal("150", handler.PaySlipToken.LogoWidth);
            Assert.True(handler.PaySlipToken.Role.IsRole("emp"));
            Assert.Equal("DEMO", handler.GetCompanyCode(empNo));
            Assert.True(handler.CheckPasswordFromEPass(empNo, "wrong','Secret#1"));
            Assert.False(handler.CheckPasswordFromEPass(empNo, "wrong','secret#2"));
        }

        [Fact]
        public void EmployeeWhoHasLeftGetsNoRole()
        {
            PaySlipHandler handler = SignIn(DateTime.Today.AddDays(-1));

            Assert.False(handler.PaySlipToken.Role.IsRole("emp"));
        }
    }
}
