/*
 * Gathers data for the monthly wages report. Employee and miscellaneous lists come from an
 * EmployeeRepo built on the same DbConnect, and bank transactions come from a direct query on one
 * connection cast once in the constructor and shared by every call on this instance.
 */
using System.Collections.Generic;
using Dapper;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DormeLio.Model;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Repository
{
    public class MonthlyWagesRepo : IMonthlyWagesRepo
    {
        public readonly DbConnect _dbConn;
        public readonly SqlConnection _connection;

        public MonthlyWagesRepo(DbConnect dbConn)
        {
            _dbConn = dbConn;
            _connection = (SqlConnection)_dbConn.dbConn;
        }

        public IEnumerable<Employee> GetEmps(MonthlyWagesQuery query)
        {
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

        public IEnumerable<EmpMisc> GetEmpMiscs(MonthlyWagesQuery query)
        {
            var repo = new EmployeeRepo(_dbConn);

            // Only the employee list is passed, so the period and UserQueries do not narrow the
            // miscellaneous values.
            var employeeQuery = new EmployeeQuery()
            {
                EmpList = query.EmpList
            };

            var list = repo.GetEmpMiscs(employeeQuery);


            return list;
        }

        public IEnumerable<BankTrx> GetBankTrxes(BankTrxQuery query)
        {
            var parameters = new Dictionary<string, object>();


            // The subquery takes one branch from EMP_BNK for the same account number and bank id,
            // or null when none matches.
            var sql = @"SELECT EMP_NO, TRAN_AMT, BANK_ID, BANK_AC_NO, 
                            (SELECT TOP 1 BANK_BRANCH FROM EMP_BNK E WHERE E.BANK_AC_NO = BANKTRX.BANK_AC_NO AND E.BANK_ID = BANKTRX.BANK_ID) BANK_BRANCH_CODE,
                            REMARKS FROM BANKTRX WHERE EMP_NO = @EMPNO AND [PERIOD] = @Period ";

            parameters.Add("EMPNO", query.EmployeeNo);
            parameters.Add("Period", query.Period);

            var list = _connection.Query<BankTrx>(sql, parameters);

            // Query buffers rows by default, so TrimAllStringProperties acts on the same objects
            // returned to the caller.
            foreach (var item in list)
            {
                item.TrimAllStringProperties();
            }
            return list;
        }
    }
}
