/*
 * Reads the wages levy report data over one SqlConnection cast in the constructor: employees with
 * a service row for the period in the given categories, their approved timesheet rows for the
 * period month, and their payroll history for the period and pay cycles. Unlike
 * PayrollCostingRepo, several timesheet and all history amount columns are read without ISNULL
 * defaults.
 */
using System.Collections.Generic;
using Dapper;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DormeLio.Model;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Repository
{
    public class WagesLevyRepo : IWagesLevyRepo
    {
        public readonly DbConnect _dbConn;
        public readonly SqlConnection _connection;

        public WagesLevyRepo(DbConnect dbConn)
        {
            _dbConn = dbConn;
            _connection = (SqlConnection)_dbConn.dbConn;
        }

        public IEnumerable<Employee> GetEmps(WagesLevyQuery query)
        {
            var parameters = new Dictionary<string, object>();


            // The inner join on EMPSERV keeps only employees with a service row for @Period;
            // UserQueries is appended after the category condition, so it has to start with AND or
            // OR.
            var sql = @"
 SELECT EMPLOYEE.EMP_NO, EMPLOYEE.PAY_TYPE, EMPSERV.OCCUPATION, EMP_NAME, EMPSERV.SECTION, EMPSERV.CATEGORY, EMPLOYEE.HIRED_DATE, EMPLOYEE.TERMINATION_DATE,EMPLOYEE.BANK_AC_NO  
 FROM dbo.EMPLOYEE 
 INNER JOIN dbo.EMPSERV
 ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.PERIOD = @Period 
 WHERE EMPSERV.CATEGORY IN @CatList  ";

            sql += query.UserQueries;

            parameters.Add("CatList", query.CategoryList);
            parameters.Add("Period", query.Period);

            var list = _connection.Query<Employee>(sql, parameters);

            foreach (var item in list)
            {
                item.TrimAllStringProperties();
            }
            return list;
        }

        public IEnumerable<JobsheetTran> GetJobsheetTrans(WagesLevyQuery query)
        {
            var parameters = new Dictionary<string, object>();

            // _OT1 to _OT3, _ALW1, _ALW2, _AMT1, _AMT2 and WDAY are not wrapped in ISNULL, so
            // database nulls reach JobsheetTran unchanged; only _DAY, NM_HRS, _DR1 and _PH1
            // default to 0, and there is no project filter.
            var sql = @"
 SELECT EMP_NO, DATE,WDAY,PROJECT_NO, JOB_GRADE_CODE, TIMEIN, TIMEOUT,ISNULL(_DAY,0) _DAY, ISNULL(NM_HRS,0) NM_HRS,  
 _OT1, _OT2, _OT3, ISNULL(_DR1,0) _DR1, ISNULL(_PH1,0) _PH1, _ALW2, _ALW1, _AMT1, _AMT2, REMARK 
 FROM dbo.TMS_TRANS_OES 
 WHERE [STATUS] = 'A' AND DATE BETWEEN @DateFrom AND @DateTo 
 AND EMP_NO IN @EmpList ";

            parameters.Add("DateFrom", query.DateFrom);
            parameters.Add("DateTo", query.DateTo);
            parameters.Add("EmpList", query.EmpList);



            var list = _connection.Query<JobsheetTran>(sql, parameters);

            foreach (var item in list)
            {
                item.TrimAllStringProperties();
            }
            return list;
        }

        public IEnumerable<Phtrx> GetPhtrxs(WagesLevyQuery query)
        {
            var parameters = new Dictionary<string, object>();

            // AMT_EE, AMT_ER and RATE are read without defaults, so nulls pass through to Phtrx.
            var sql = @"
 SELECT EMPCODE, PAYCODE, AMT_EE, AMT_ER, PERIOD, CYCLE, RATE 
 FROM dbo.P_HTRX 
 WHERE PERIOD = @Period 
 AND CYCLE IN @CycleList 
 AND EMPCODE IN @EmpList ";


            parameters.Add("Period", query.Period);
            parameters.Add("CycleList", query.PayCycleList);
            parameters.Add("EmpList", query.EmpList);


            var list = _connection.Query<Phtrx>(sql, parameters);

            foreach (var item in list)
            {
                item.TrimAllStringProperties();
            }
            return list;
        }

    }
}
