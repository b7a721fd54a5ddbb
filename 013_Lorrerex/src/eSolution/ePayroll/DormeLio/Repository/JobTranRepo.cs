/*
 * Collects rows for job-sheet processing with Dapper: approved timesheet rows in a date range,
 * payroll history summed by period and cycle, the allowance codes of a group code, and
 * general-worker grade codes. Employee and EMPMISC reads are passed to a new EmployeeRepo built on
 * the same DbConnect. Timesheet and history rows come back with their strings trimmed.
 */
using Dapper;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DormeLio.Model;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Repository
{
    public class JobTranRepo : IJobTranRepo
    {
        public readonly DbConnect _dbConn;
        public readonly System.Data.SqlClient.SqlConnection _connection;
        public JobTranRepo(DbConnect dbConn)
        {
            _dbConn = dbConn;
            _connection = (System.Data.SqlClient.SqlConnection)_dbConn.dbConn;
        }
        public IEnumerable<JobsheetTran> GetJobsheetTrans(JobTranQuery query)
        {
            Dictionary<string, dynamic> param = new Dictionary<string, dynamic>();
            // Only STATUS 'A' rows are read, and BETWEEN includes both end dates. NULL _DAY,
            // NM_HRS, _DR1 and _PH1 become 0, and _DR1 is selected a second time as _DR1_ORI,
            // which carries the same value.
            string sql = @"
 SELECT EMP_NO, DATE,WDAY,PROJECT_NO, JOB_GRADE_CODE, TIMEIN, TIMEOUT, ISNULL(_DAY,0) _DAY, ISNULL(NM_HRS,0) NM_HRS, 
 _OT1, _OT2, _OT3, ISNULL(_DR1,0) _DR1 ,ISNULL(_DR1,0) _DR1_ORI , ISNULL(_PH1,0) _PH1, _ALW2, _ALW1, _TXT1, _TXT2, _AMT1, _AMT2, REMARK 
 FROM dbo.TMS_TRANS_TALRENIX 
 WHERE [STATUS] = 'A' AND DATE BETWEEN @DateFrom AND @DateTo 
 AND EMP_NO IN @EmpList ";
            // Unlike in EmployeeRepo.GetEmps, the employee filter is always applied here, so
            // EmpList decides which employees appear.
            param.Add("DateFrom", query.DateFrom);
            param.Add("DateTo", query.DateTo);
            param.Add("EmpList", query.EmpList);

            IEnumerable<JobsheetTran> jobTrans = _connection.Query<JobsheetTran>(sql, param);
            foreach (var trans in jobTrans)
            {
                trans.TrimAllStringProperties();
            }
            return jobTrans;
        }

        public IEnumerable<Phtrx> GetPhtrxs(JobTranQuery query)
        {
            Dictionary<string, dynamic> param = new Dictionary<string, dynamic>();
            // Amounts are summed per employee, pay code, period, cycle and rate, and NULL amounts
            // count as 0. Rows that differ in rate stay apart: amounts 100 and 50 at rate 1.5 give
            // one row of 150, while a third amount at rate 2 gives its own row.
            string sql = @"
 SELECT EMPCODE, PAYCODE, SUM(ISNULL(AMT_EE,0)) AMT_EE, SUM(ISNULL(AMT_ER,0)) AMT_ER, PERIOD, CYCLE, RATE 
 FROM dbo.P_HTRX 
 WHERE PERIOD = @Period 
 AND CYCLE IN @CycleList 
 AND EMPCODE IN @EmpList 
 GROUP BY EMPCODE, PAYCODE,PERIOD, CYCLE, RATE ";
            param.Add("Period", query.Period);
            param.Add("CycleList", query.PayCycleList);
            param.Add("EmpList", query.EmpList);

            IEnumerable<Phtrx> turnOvers = _connection.Query<Phtrx>(sql, param);
            foreach (var phtrx in turnOvers)
            {
                phtrx.TrimAllStringProperties();
            }
            return turnOvers;
        }

        /// <summary>
        /// Codes come back untrimmed and in no set order, because the query has no ORDER BY.
        /// </summary>
        public IEnumerable<string> GetAllowCodeByGroupCode(string gorupCode)
        {
            Dictionary<string, dynamic> param = new Dictionary<string, dynamic>();
            string sql = @"
 SELECT ALLOW_CODE 
 FROM dbo.GROUPCODE_SETUP 
 WHERE GROUP_CODE = @GroupCode  ";

            param.Add("GroupCode", gorupCode);

            return _connection.Query<string>(sql, param);
        }

        /// <summary>
        /// Copies the employee list, period and user SQL fragment into an EmployeeQuery, so the
        /// EMPLOYEE/EMPSERV join and its trimming are reused as they are.
        /// </summary>
        public IEnumerable<Employee> GetEmps(JobTranQuery query)
        {
            EmployeeRepo empRepo = new EmployeeRepo(_dbConn);
            EmployeeQuery employeeQuery = new EmployeeQuery();
            employeeQuery.EmpList = query.EmpList;
            employeeQuery.Period = query.Period;
            employeeQuery.UserQueries = query.UserQueries;
            IEnumerable<Employee> emps = empRepo.GetEmps(employeeQuery);
            return emps;
        }

        public IEnumerable<EmpMisc> GetEmpMiscs(JobTranQuery query)
        {
            EmployeeRepo empRepo = new EmployeeRepo(_dbConn);
            EmployeeQuery employeeQuery = new EmployeeQuery();
            employeeQuery.EmpList = query.EmpList;
            IEnumerable<EmpMisc> empMiscs = empRepo.GetEmpMiscs(employeeQuery);
            return empMiscs;
        }

        /// <summary>
        /// Runs exactly the same EMPMISC read as GetEmpMiscs, filtered only by the employee list.
        /// </summary>
        public IEnumerable<EmpMisc> GetEmpPros(JobTranQuery query)
        {
            EmployeeRepo empRepo = new EmployeeRepo(_dbConn);
            EmployeeQuery employeeQuery = new EmployeeQuery();
            employeeQuery.EmpList = query.EmpList;
            IEnumerable<EmpMisc> empMiscs = empRepo.GetEmpMiscs(employeeQuery);
            return empMiscs;
        }

        /// <summary>
        /// Returns every job grade code in TB_GENERAL_WORKER, with no filter and no trimming.
        /// </summary>
        public IEnumerable<string> GetGeneralWorkerGrades()
        {
            string sql = @"
 SELECT JOB_GRADE_CODE 
 FROM dbo.TB_GENERAL_WORKER ";
            IEnumerable<string> workers = _connection.Query<string>(sql);
            return workers;
        }
    }
}
