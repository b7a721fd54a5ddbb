using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BAL;
using Lorrerex.eSolution.ePayroll.BO;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The Indonesian income tax forms (IncomeTaxIndoBAL over TP8_IncomeTaxDAL) and the report writer (ReportWriterBAL over
    /// ReportWriterDAL) against the SQL Server stand-in (stubs/SqlServer/run.sh, db/27_tax.sql loaded). IncomeTaxIndoBAL
    /// opens and closes its own connection from the LinkToken, so its tests write their rows under their own codes and
    /// remove them afterwards; the report writer works on the test's connection inside a transaction that is rolled back.
    /// </summary>
    public class TaxReportTests : IDisposable
    {
        private readonly DbConnect db = new DbConnect();
        private readonly string code = "T" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();

        public TaxReportTests()
        {
            // BalTests writes bin/auth.config, through which the BAL finds the company database of an AccessToken
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(BalTests).TypeHandle);
            Assert.True(db.OpenConnection(new DbToken { Server = "127.0.0.1,1433", Database = "DEMO", User = "epayroll", Id = "ePayroll#2026", DbSource = 1 }), db.ErrMsg);
            db.ParamSyntax = "@";
        }

        public void Dispose()
        {
            db.TransRollback();
            foreach (string sql in new[] { "DELETE FROM EMPLOYEE WHERE EMP_NO = @CODE", "DELETE FROM EMPLOYMT WHERE EMP_NO = @CODE", "DELETE FROM P_HTRX WHERE EMPCODE = @CODE", "DELETE FROM INDO1721_A1 WHERE COMPANY_CODE = @CODE" })
                db.ExecuteNonQuery(sql, false, new Dictionary<string, object> { { "@CODE", code } });
            db.CloseConnection();
        }

        private void Execute(string sql)
        {
            Assert.True(db.ExecuteNonQuery(sql.Replace("@CODE", "'" + code + "'"), db.dbTrans), db.ErrMsg);
        }

        private static LinkToken Link()
        {
            return new LinkToken { ServerMode = "127.0.0.1,1433", Path = "DEMO", DBUser = "epayroll", DBPassword = "ePayroll#2026", Mode = 1, Encrypt = "F" };
        }

        /// <summary>
        /// The list of withholding slips (daftar bukti potong) of a month: each employee of the company taxed in the month,
        /// with the slip number built from the period and the tax object code of the employee's tenure, the form filled
        /// up to its 20 lines.
        /// </summary>
        [Fact]
        public void WithholdingSlipListNumbersTheTaxedEmployeesOfTheMonth()
        {
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, INCOME_TAX_AC_NO) VALUES (@CODE, 'BUDI SANTOSO', @CODE, '01.234.567.8-901.000')");
            Execute("INSERT INTO EMPLOYMT (EMP_NO, TENURE_SERV, EFFECTIVE_DATE) VALUES (@CODE, 'PERM', '2020-01-01')");
            Execute("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, RATE) VALUES ('202403', 'E', @CODE, 'Gross_wage', 8000000, 0, 0)");
            Execute("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, RATE) VALUES ('202403', 'E', @CODE, 'INCO', -250000, 0, 0)");

            DataTable dt = new IncomeTaxIndoBAL().LoadDaftarBuktiReport(new Linkobject { Period = "202403", CCode = code }, Link()).Tables["RESULT"];

            Assert.Equal(20, dt.Rows.Count);
            Assert.Equal("1.3-03.24-0000001", dt.Rows[0]["NOMOR"]);
            Assert.Equal("21-100-01", dt.Rows[0]["CODEPAJAK"]);
            Assert.Equal(250000m, Convert.ToDecimal(dt.Rows[0]["PPH"]));
            Assert.Equal("", dt.Rows[1]["NOMOR2"].ToString());
        }

        /// <summary>
        /// Saving the form 1721-A1 withholder of a company replaces the one kept for the year.
        /// </summary>
        [Fact]
        public void WithholderOfTheCompanyIsReplacedForTheYear()
        {
            var bal = new IncomeTaxIndoBAL();
            Assert.True(bal.Insert1721_A1(new BenefitAmt { COMPANYCODE = code, YEARS = "2024", PEMOTONG_NAME = "SITI", PEMOTONG_NPWP = "111", DATE_TANGGAL = "2024-12-31", USER_ID = "ADMIN" }, Link()));
            Assert.True(bal.Insert1721_A1(new BenefitAmt { COMPANYCODE = code, YEARS = "2024", PEMOTONG_NAME = "AGUS", PEMOTONG_NPWP = "222", DATE_TANGGAL = "2025-01-15", USER_ID = "ADMIN" }, Link()));

            DataTable dt = new IncomeTaxIndoBAL().LoadPemotong_Detail(new Linkobject { CCode = code, YEAR = "2024" }, Link()).Tables[0];

            Assert.Single(dt.Rows);
            Assert.Equal("AGUS", dt.Rows[0]["NAME_PEMOTONG"].ToString().Trim());
            Assert.Equal("222", dt.Rows[0]["NPWP_PEMOTONG"].ToString().Trim());
        }

        private DataSet Report(ReportWriter writer)
        {
            return new ReportWriterBAL(db).OpenTempTransTable(new Period { Value = "202403" }, writer, new Query { XQuery = " AND EMPLOYEE.EMP_NO = '" + code + "'" }, new AccessToken { SqlServer = "127.0.0.1,1433", CompanyKey = "DEMO", User = new User { UserID = "ADMIN" } });
        }

        /// <summary>
        /// The report writer's result: one row per employee in service with the report's columns, a pay code summed over
        /// the report's period range, and the grand total; a column the code master does not hold goes to the error log.
        /// </summary>
        [Fact]
        public void ReportWriterSelectsTheReportColumnsOfTheEmployeesInService()
        {
            Assert.True(db.TransBegin(), db.ErrMsg);
            int report = new Random().Next(900000, 999999);
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME) VALUES (@CODE, 'TAN AH KOW')");
            Execute("INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY) VALUES (@CODE, '202403', 'DEMO')");
            Execute("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, RATE) VALUES ('202402', 'E', @CODE, 'RWBASIC', 3000, 0, 0), ('202403', 'E', @CODE, 'RWBASIC', 3100, 0, 0), ('202401', 'E', @CODE, 'RWBASIC', 2900, 0, 0)");
            Execute("INSERT INTO REPORTCODE_M (CODE, CODETYPE, ISUSING, HEADER, PAYCODE, FIELDTYPE) VALUES ('EMP_NAME', 'EMP', '1', 'Name', '', ''), ('RWBASIC', 'TRX', '1', 'Basic', '', 'AMT_EE')");
            Execute("INSERT INTO REPORTDETAIL (REPORTID, FIELDID, COLUMNNAME, TABLENAME, HEADER) VALUES ('" + report + "', '1', 'EMP_NAME', 'EMPLOYEE', 'Name'), ('" + report + "', '2', 'RWBASIC', 'P_HTRX', 'Basic'), ('" + report + "', '3', 'NO_SUCH', 'EMPLOYEE', 'None')");

            DataSet ds = Report(new ReportWriter { ReportId = report, PeriodFrom = "202402", Period = "202403", IncludeZero = "1" });

            DataTable result = ds.Tables["Result"];
            Assert.Single(result.Rows);
            Assert.Equal("TAN AH KOW", result.Rows[0]["EMP_NAME"].ToString().Trim());
            Assert.Equal(6100m, Convert.ToDecimal(result.Rows[0]["RWBASIC"]));
            Assert.Equal(6100m, Convert.ToDecimal(ds.Tables["GTotal"].Rows[0]["RWBASIC"]));
            Assert.Contains("NO_SUCH", ds.Tables["dtErrorLog"].Rows[0]["Message"].ToString());
        }

        /// <summary>
        /// An employee whose last payment fell in the report's month is left out of the report writer's result unless
        /// the report includes the month's resignations (CM).
        /// </summary>
        [Fact]
        public void ReportWriterLeavesOutTheMonthsResignationsUnlessIncluded()
        {
            Assert.True(db.TransBegin(), db.ErrMsg);
            int report = new Random().Next(900000, 999999);
            Execute("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, LAST_PAYMENT_DATE) VALUES (@CODE, 'LIM MEI', '2024-03-15')");
            Execute("INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY) VALUES (@CODE, '202403', 'DEMO')");
            Execute("INSERT INTO REPORTCODE_M (CODE, CODETYPE, ISUSING, HEADER, PAYCODE, FIELDTYPE) VALUES ('EMP_NAME', 'EMP', '1', 'Name', '', '')");
            Execute("INSERT INTO REPORTDETAIL (REPORTID, FIELDID, COLUMNNAME, TABLENAME, HEADER) VALUES ('" + report + "', '1', 'EMP_NAME', 'EMPLOYEE', 'Name')");

            Assert.Empty(Report(new ReportWriter { ReportId = report, Period = "202403" }).Tables["Result"].Rows);
            Assert.Single(Report(new ReportWriter { ReportId = report, Period = "202403", IncludeResign = "CM" }).Tables["Result"].Rows);
        }
    }
}
