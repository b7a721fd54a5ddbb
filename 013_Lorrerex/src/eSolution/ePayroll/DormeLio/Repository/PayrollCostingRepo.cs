/*
 * Reads the source data for payroll costing through one SqlConnection cast once in the
 * constructor: approved timesheet rows for given projects and employees, payroll history rows for
 * a period and pay cycles, the allowance codes of a group code, and employee details through
 * EmployeeRepo. Each list filter is passed as a Dapper parameter, and Dapper expands every List
 * into an IN list.
 */
using System.Collections.Generic;
using Dapper;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DormeLio.Model;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Repository
{
    public class PayrollCostingRepo : IPayrollCostingRepo
    {
        private readonly DbConnect _dbConn;
        private readonly SqlConnection _connection;

        public PayrollCostingRepo(DbConnect dbConn)
        {
            _dbConn = dbConn;
            _connection = (SqlConnection)_dbConn.dbConn;
        }

        public IEnumerable<JobsheetTran> GetJobsheetTrans(PayrollCostingQuery query)
        {
            var parameters = new Dictionary<string, object>();


            // Only rows with STATUS 'A' dated within the period month are read; ISNULL turns a
            // missing WDAY into '' and missing hours and amounts into 0.
            var sql = @"
 SELECT EMP_NO, DATE,ISNULL(WDAY,'') WDAY,PROJECT_NO, JOB_GRADE_CODE, TIMEIN, TIMEOUT, ISNULL(_DAY,0) _DAY, ISNULL(NM_HRS,0) NM_HRS, 
 ISNULL(_OT1,0) _OT1, ISNULL(_OT2,0) _OT2, ISNULL(_OT3,0) _OT3, ISNULL(_DR1,0) _DR1, ISNULL(_PH1,0) _PH1, ISNULL(_ALW2,0) _ALW2, ISNULL(_ALW1,0) _ALW1, ISNULL(_AMT1,0) _AMT1, ISNULL(_AMT2,0) _AMT2, REMARK 
 FROM dbo.TMS_TRANS_OES 
 WHERE [STATUS] = 'A' AND DATE BETWEEN @DateFrom AND @DateTo 
 AND PROJECT_NO IN @ProjList 	
 AND EMP_NO IN @EmpList ";

            // DateFrom and DateTo come from Period, e.g. "202402" binds 1 Feb to 29 Feb 2024; a
            // malformed Period throws here.
            parameters.Add("DateFrom", query.DateFrom);
            parameters.Add("DateTo", query.DateTo);
            parameters.Add("ProjList", query.ProjList);
            parameters.Add("EmpList", query.EmpList);


            var list = _connection.Query<JobsheetTran>(sql, parameters);

            foreach (var item in list)
            {
                item.TrimAllStringProperties();
            }
            return list;
        }

        public IEnumerable<Phtrx> GetPhtrxs(PayrollCostingQuery query)
        {
            var parameters = new Dictionary<string, object>();

            // ISNULL gives 0 for missing employee and employer amounts and for a missing rate.
            var sql = @"
 SELECT EMPCODE, PAYCODE, ISNULL(AMT_EE,0) as AMT_EE, ISNULL(AMT_ER,0)  as AMT_ER, PERIOD, CYCLE, ISNULL(RATE,0) AS RATE 
 FROM dbo.P_HTRX 
 WHERE PERIOD = @Period 
 AND CYCLE IN @CycleList 
 AND EMPCODE IN @EmpList ";


            parameters.Add("Period", query.Period);
            // The key CycleList must match @CycleList in the SQL, not the property name
            // PayCycleList.
            parameters.Add("CycleList", query.PayCycleList);
            parameters.Add("EmpList", query.EmpList);


            var list = _connection.Query<Phtrx>(sql, parameters);

            foreach (var item in list)
            {
                item.TrimAllStringProperties();
            }
            return list;
        }

        public IEnumerable<string> GetAllowCodeByGroupCode(string gorupCode)
        {
            var parameters = new Dictionary<string, object>();

            var sql = @"
 SELECT ALLOW_CODE 
 FROM dbo.GROUPCODE_SETUP 
 WHERE GROUP_CODE = @GroupCode  ";


            parameters.Add("GroupCode", gorupCode);


            // An unknown group code yields an empty sequence rather than null.
            var list = _connection.Query<string>(sql, parameters);

           
            return list;
        }

        public IEnumerable<Employee> GetEmps(PayrollCostingQuery query)
        {
            // Uses a fresh EmployeeRepo on the same DbConnect, copying only the employee list,
            // period and UserQueries.
            var repo = new EmployeeRepo(_dbConn);

            var employeeQuery = new EmployeeQuery()
            {
                EmpList = query.EmpList,
                Period = query.Period,
                UserQueries = query.UserQueries
            };

            var list = repo.GetEmps(employeeQuery);


            return list;
        }

    }
}
