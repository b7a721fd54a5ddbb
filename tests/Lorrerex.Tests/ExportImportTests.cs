using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BAL;
using Lorrerex.eSolution.ePayroll.BO;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The export/import service (005 ExportImportBAL) in-process against the SQL Server stand-in (stubs/SqlServer/run.sh):
    /// the test writes the imported rows itself and removes them afterwards.
    /// </summary>
    public class ExportImportTests : IDisposable
    {
        private readonly DbConnect db = new DbConnect();
        private readonly string code = "X" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();

        public ExportImportTests()
        {
            // BalTests writes bin/auth.config, through which the BAL finds the company database of an AccessToken
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(BalTests).TypeHandle);
            Assert.True(db.OpenConnection(new DbToken { Server = "127.0.0.1,1433", Database = "DEMO", User = "epayroll", Id = "ePayroll#2026", DbSource = 1 }), db.ErrMsg);
            db.ParamSyntax = "@";
        }

        public void Dispose()
        {
            db.ExecuteNonQuery("DELETE FROM APPD8B WHERE EMP_NO = @CODE", false, new Dictionary<string, object> { { "@CODE", code } });
            db.CloseConnection();
        }

        /// <summary>
        /// The A8B share option import (IR8A appendix 8B): an imported exercise gets its gross gain, (market value - exercise
        /// price) x shares cut to cents, and the form's pages are filled: the first page's two missing ESOP lines and the two
        /// lines of the empty remarks section are added as blank rows.
        /// </summary>
        [Fact]
        public void ImportedShareOptionGetsItsGainAndTheFormPagesAreFilled()
        {
            Assert.True(db.ExecuteNonQuery("INSERT INTO APPD8B (EMP_NO, [YEAR], [TYPE], COMPANYCODE, REC_ID, MKT_VAL_ESO, PRICE_SO, NUM_SHARE_ACQ) "
                + "VALUES (@CODE, '2025', 'A_ESOP', 'DEMO', '1', 5.505, 3.25, 1000)", false, new Dictionary<string, object> { { "@CODE", code } }), db.ErrMsg);

            Assert.True(new ExportImportBAL().ImportShareOption(new ShareOptions { EMP_NO = code, YEAR = "2025", COMPANYCODE = "DEMO" }, false,
                new AccessToken { SqlServer = "127.0.0.1,1433", CompanyKey = "DEMO", User = new User { UserID = "ADMIN" } }));

            DataTable rows = new DataTable();
            db.FillTable("SELECT [TYPE], GRPID, GROSS_NQTE FROM APPD8B WHERE EMP_NO = @CODE", db.dbTrans, rows, new Dictionary<string, object> { { "@CODE", code } });
            DataRow imported = rows.Rows.Cast<DataRow>().Single(r => r["GROSS_NQTE"] != DBNull.Value && Convert.ToDouble(r["GROSS_NQTE"]) > 0);
            Assert.Equal(2255.0, Convert.ToDouble(imported["GROSS_NQTE"]), 2);
            Assert.Equal("1", imported["GRPID"].ToString().Trim());
            Assert.Equal(3, rows.Rows.Cast<DataRow>().Count(r => r["TYPE"].ToString() == "A_ESOP"));
            Assert.Equal(2, rows.Rows.Cast<DataRow>().Count(r => r["TYPE"].ToString() == "REM" && r["GRPID"].ToString().Trim() == "1"));
        }
    }
}
