using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BAL;
using Lorrerex.eSolution.ePayroll.BO;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// Service jobs of 005 called in-process against the SQL Server stand-in: the Malaysian bank submission
    /// file (BankSubmissionBAL.Generate over the OUT_D_D layout), the steps of a template process
    /// (PDetailBAL.GetPlogicByTheader, the scheduler's detail), the rows of its query steps
    /// (CircleEnterpriseBAL.RetrieveData) and an employee's calendar from the
    /// week rows of the pay group (EmployeeBAL.GenerateEmployeeCalendar). MiscBAL reads the company database from bin/auth.config, which BalTests writes.
    /// </summary>
    public class ServiceMiscTests
    {

        static ServiceMiscTests()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(BalTests).TypeHandle);
        }

        [Fact]
        public void PtptnFileHasOneLinePerEmployeeDeductionOfThePeriodLaidOutByTheBankFormat()
        {
            string[] cleanup = { "DELETE FROM OUT_D_D WHERE CODE = 'PTPTN'", "DELETE FROM P_HTRX WHERE COMPANY = 'PTNCO'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO IN ('PTN1', 'PTN2')", "DELETE FROM STATUTORY WHERE COMPANYCODE = 'PTNCO'" };
            Run(cleanup);
            Run("INSERT INTO OUT_D_D (CODE, RECORDTYPE, FORMULA_CODE, [VALUE], COL_TO, ALIGNMENT) VALUES " +
                "('PTPTN', 'D01', 'EMPNO', NULL, 6, NULL), ('PTPTN', 'D02', 'NAM', NULL, 12, NULL), ('PTPTN', 'D03', 'PTPTN', NULL, 8, NULL), " +
                "('PTPTN', 'F01', 'FIX', 'END', 5, 'R')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, COMPANYCODE) VALUES ('PTN1', 'Ali Bin Abu', '800101145555', 'PTNCO'), ('PTN2', 'Siti Aminah', '900202146666', 'PTNCO')",
                "INSERT INTO STATUTORY (COMPANYCODE, TRANSTYPE, TRANSVALUE) VALUES ('PTNCO', 'CPTPTN_NO', 'P0001')",
                "INSERT INTO P_HTRX (EMPCODE, PAYCODE, TRANSTYPE, PERIOD, CYCLE, COMPANY, AMT_EE) VALUES " +
                "('PTN1', 'PTPTN', 'ALLOW', '202403', 'M', 'PTNCO', -150.5), ('PTN2', 'PTPTN', 'ALLOW', '202403', 'M', 'PTNCO', -80), " +
                "('PTN2', 'PTPTN', 'ALLOW', '202402', 'M', 'PTNCO', -80)");
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "Query", "" }, { "IsHideWage", "N" }, { "WQuery", "" }, { "CompanyCode", "PTNCO" }, { "Period", "202403" },
                    { "PayCode", "PTPTN" }, { "CODE", "PTPTN" }, { "Year", "2024" }, { "StartDate", new DateTime(2024, 1, 1) },
                    { "EndDate", new DateTime(2024, 12, 31) }, { "GenerateType", "PTPTN" },
                };

                string file = new BankSubmissionBAL().Generate(param, null, new AccessTokenDB { SqlServer = "127.0.0.1,1433", CompanyKey = "DEMO", User = "ADMIN" }).ToString();

                // employee number and name padded right to their widths (the name cut to 12), the amount in cents zero-filled
                Assert.Equal("PTN1  Ali Bin Abu 00015050" + Environment.NewLine + "PTN2  Siti Aminah 00008000" + Environment.NewLine + "END  ", file);
            }
            finally
            {
                Run(cleanup);
            }
        }

        [Fact]
        public void BankFileOfACodeWithoutLayoutIsRefused()
        {
            Run("DELETE FROM OUT_D_D WHERE CODE = 'NOLAYOUT'");
            var param = new Dictionary<string, object> { { "CODE", "NOLAYOUT" }, { "GenerateType", "PTPTN" } };

            var ex = Assert.Throws<Exception>(() => new BankSubmissionBAL().Generate(param, null, new AccessTokenDB { SqlServer = "127.0.0.1,1433", CompanyKey = "DEMO", User = "ADMIN" }));
            Assert.Equal("There is no data in OUT_D_D table for this Code : \"NOLAYOUT\"", ex.Message);
        }

        [Fact]
        public void SchedulerDetailListsTheStepsOfAProcessWithTheirTemplateAndCondition()
        {
            string[] cleanup = { "DELETE FROM PDETAIL WHERE PDEXTERNALTABLENAME = 'SVC_STEP'", "DELETE FROM PHEADER WHERE PHNAME = 'SVC PROCESS'",
                "DELETE FROM TCONDITION WHERE TCNAME = 'SVC CONDITION'", "DELETE FROM THEADER WHERE THNAME = 'SVC TEMPLATE'", "DELETE FROM PLOGIC WHERE PLNAME = 'SVC EXPORT SQL'" };
            Run(cleanup);
            Run("INSERT INTO THEADER (THNAME, THTABLE) VALUES ('SVC TEMPLATE', 'EMPLOYEE')",
                "INSERT INTO TCONDITION (THID, TCNAME, CONDITION) SELECT THID, 'SVC CONDITION', 'ACTIVE = 1' FROM THEADER WHERE THNAME = 'SVC TEMPLATE'",
                "INSERT INTO PLOGIC (PLNAME) VALUES ('SVC EXPORT SQL')",
                "INSERT INTO PHEADER (PLID, PHNAME, PHAUTOMATED, PHRUN, PHFILENAME) SELECT PLID, 'SVC PROCESS', 0, 1, 'out.csv' FROM PLOGIC WHERE PLNAME = 'SVC EXPORT SQL'",
                "INSERT INTO PDETAIL (PHID, TCID, PDEXTERNALTABLENAME, PDRUN, PDAUTOMATED) SELECT PHID, (SELECT TCID FROM TCONDITION WHERE TCNAME = 'SVC CONDITION'), 'SVC_STEP', 1, 0 FROM PHEADER WHERE PHNAME = 'SVC PROCESS'");
            try
            {
                var db = new DbConnect();
                Assert.True(db.OpenConnection(Token), db.ErrMsg);
                int phid = 0;
                Assert.True(db.ExecuteScalar("SELECT PHID FROM PHEADER WHERE PHNAME = 'SVC PROCESS'", false, ref phid), db.ErrMsg);
                db.CloseConnection();

                var steps = new PDetailBAL().GetPlogicByTheader(phid, new AccessTokenDB { SqlServer = "127.0.0.1,1433", CompanyKey = "DEMO", User = "ADMIN" }).Tables["Scheduler"];

                DataRow step = Assert.Single(steps.Rows.Cast<DataRow>());
                Assert.Equal("SVC TEMPLATE", step["THName"].ToString().Trim());
                Assert.Equal("SVC CONDITION", step["TCName"].ToString().Trim());
                Assert.Equal("ACTIVE = 1", step["Condition"].ToString().Trim());
            }
            finally
            {
                Run(cleanup);
            }
        }

        [Fact]
        public void CircleEnterpriseRetrievesTheRowsOfEachQueryStepOfAProcess()
        {
            string[] cleanup = { "DELETE FROM PDETAIL WHERE PDEXTERNALTABLENAME = 'CIRC_OUT'", "DELETE FROM PHEADER WHERE PHNAME = 'CIRC PROCESS'", "DELETE FROM TCONDITION WHERE THID IN (SELECT THID FROM THEADER WHERE THNAME = 'CIRC TEMPLATE')",
                "DELETE FROM TDETAIL WHERE TDTABLENAME = 'CIRC'", "DELETE FROM THEADER WHERE THNAME = 'CIRC TEMPLATE'", "DELETE FROM PLOGIC WHERE PLNAME = 'CIRC SQL'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO IN ('CIRC1', 'CIRC2')" };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE) VALUES ('CIRC1', 'Circle One', 'CIRCO'), ('CIRC2', 'Circle Two', 'OTHER')",
                "INSERT INTO THEADER (THNAME, THTABLE) VALUES ('CIRC TEMPLATE', 'EMPLOYEE')",
                "INSERT INTO TDETAIL (THID, TDTABLENAME, TDCOLUMNNAME, TDFORMULA) SELECT THID, 'CIRC', 'EMP_NO', 'SELECT EMP_NO, EMP_NAME FROM EMPLOYEE WHERE COMPANYCODE = ''CIRCO''' FROM THEADER WHERE THNAME = 'CIRC TEMPLATE'",
                "INSERT INTO TCONDITION (THID, TCNAME, CONDITION) SELECT THID, 'COMPLEXQUERY', '' FROM THEADER WHERE THNAME = 'CIRC TEMPLATE'",
                "INSERT INTO PLOGIC (PLNAME) VALUES ('CIRC SQL')",
                "INSERT INTO PHEADER (PLID, PHNAME, PHAUTOMATED, PHRUN, PHFILENAME) SELECT PLID, 'CIRC PROCESS', 1, 1, '' FROM PLOGIC WHERE PLNAME = 'CIRC SQL'",
                "INSERT INTO PDETAIL (PHID, TCID, PDEXTERNALTABLENAME, PDRUN, PDAUTOMATED) SELECT PHID, (SELECT TCID FROM TCONDITION INNER JOIN THEADER ON THEADER.THID = TCONDITION.THID WHERE THNAME = 'CIRC TEMPLATE'), 'CIRC_OUT', 1, 1 FROM PHEADER WHERE PHNAME = 'CIRC PROCESS'");
            try
            {
                var db = new DbConnect();
                Assert.True(db.OpenConnection(Token), db.ErrMsg);
                int phid = 0;
                Assert.True(db.ExecuteScalar("SELECT PHID FROM PHEADER WHERE PHNAME = 'CIRC PROCESS'", false, ref phid), db.ErrMsg);
                db.CloseConnection();

                DataSet ds = new CircleEnterpriseBAL().RetrieveData(new PHeader { PHID = phid }, new AccessToken { SqlServer = "127.0.0.1,1433", CompanyKey = "DEMO", User = new User { UserID = "ADMIN" } });

                DataRow row = Assert.Single(ds.Tables[0].Rows.Cast<DataRow>());
                Assert.Equal("CIRC1", row["EMP_NO"].ToString().Trim());
            }
            finally
            {
                Run(cleanup);
            }
        }

        [Fact]
        public void EmployeeCalendarOfANineDayCycleFollowsAllNineDaysAndIsSaved()
        {
            string[] cleanup = { "DELETE FROM EMP_CLD WHERE EMP_NO = 'CLD9'", "DELETE FROM EMPLOYEEPAYGROUPDETAILS WHERE EMP_NO = 'CLD9'" };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEEPAYGROUPDETAILS ([YEAR], EMP_NO, PAYGROUP, WEEKNUMBER, DAY1, DAY2, DAY3, DAY4, DAY5, DAY6, DAY7, DAY8, DAY9) " +
                "VALUES (2024, 'CLD9', 'CLDPG', 1, 'W1', 'W2', 'W3', 'W4', 'W5', 'W6', 'W7', 'W8', 'W9')");
            try
            {
                var employee = new Employee { No = "CLD9", IsChangeEmpWeekly = true };
                employee.PayGroup.Code = "CLDPG";
                employee.PayGroup.Period.Year = "2024";
                employee.PayGroup.TotalDay = 9;
                employee.PayGroup.StartDate = new DateTime(2024, 1, 1);
                employee.PayGroup.EndDate = new DateTime(2024, 1, 10);

                Assert.Equal(0, new EmployeeBAL().GenerateEmployeeCalendar(employee, new AccessToken { SqlServer = "127.0.0.1,1433", CompanyKey = "DEMO", User = new User { UserID = "ADMIN" } }));

                // one row a day, committed, the nine codes in turn and then the first again
                DataTable dt = Read("SELECT WORKCODE FROM EMP_CLD WHERE EMP_NO = 'CLD9' ORDER BY [DATE]");
                Assert.Equal(new[] { "W1", "W2", "W3", "W4", "W5", "W6", "W7", "W8", "W9", "W1" }, dt.Rows.Cast<DataRow>().Select(r => r[0].ToString().Trim()).ToArray());
            }
            finally
            {
                Run(cleanup);
            }
        }

        [Fact]
        public void ServicePeriodOfACareerChangeInTheStartYearIsTheFirstFromItsPayEffectiveMonth()
        {
            string[] cleanup = { "DELETE FROM EMPSERV WHERE EMP_NO = 'ESV1'" };
            Run(cleanup);
            Run("INSERT INTO EMPSERV (EMP_NO, PERIOD) VALUES ('ESV1', '202401'), ('ESV1', '202406'), ('ESV1', '202409')");
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            try
            {
                var employee = new Employee { No = "ESV1" };
                employee.StartYear.Year = "2024";
                employee.Progression.PayeffectiveDate = new DateTime(2024, 6, 1);

                Assert.Equal("202406", new EmployeeBAL().GetPeriodForEmpServeUpdate(employee, db).Trim());
            }
            finally
            {
                db.CloseConnection();
                Run(cleanup);
            }
        }
    }
}
