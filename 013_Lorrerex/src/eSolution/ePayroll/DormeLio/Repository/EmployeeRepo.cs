/*
 * Reads employee data with Dapper over the connection taken from DbConnect. GetEmps joins each
 * employee to its service row for one period, and GetEmpMiscs reads four numeric EMPMISC fields.
 * Both can narrow the result to an optional list of employee numbers, and GetEmps returns its rows
 * with string properties trimmed.
 */
using Dapper;
using Lorrerex.eSolution.ePayroll.DormeLio.Model;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Repository
{
    public class EmployeeRepo : IEmployeeRepo
    {
        private readonly DbConnect _dbConn;
        private readonly SqlConnection _connection;
        public EmployeeRepo(DbConnect dbConn)
        {
            _dbConn = dbConn;
            _connection = (SqlConnection)_dbConn.dbConn;
        }

        /// <summary>
        /// The inner join drops any employee with no EMPSERV row for query.Period.
        /// </summary>
        public IEnumerable<Employee> GetEmps(EmployeeQuery query)
        {
            Dictionary<string, dynamic> param = new Dictionary<string, dynamic>();
            string sql = @"
 SELECT EMPLOYEE.EMP_NO, EMPLOYEE.PAY_TYPE, EMPSERV.OCCUPATION, EMP_NAME, EMPSERV.SECTION, EMPSERV.CATEGORY, EMPLOYEE.HIRED_DATE, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.BANK_AC_NO,EMPLOYEE.BANK_BRANCH_CODE, EMPLOYEE.BANK_ID, EMPSERV.NEW_SALARY, EMPSERV.OLD_SALARY  
 FROM dbo.EMPLOYEE 
 INNER JOIN dbo.EMPSERV
 ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.PERIOD = @Period 
 WHERE 1 = 1  ";

            if (query.EmpList != null)
                sql += " AND EMPLOYEE.EMP_NO IN @EmpList  ";

            // UserQueries is appended as raw SQL after the WHERE clause, so it must begin with AND
            // or another continuation; a null value adds nothing.
            sql += query.UserQueries;
            param.Add("EmpList", query.EmpList);
            param.Add("Period", query.Period);

            // Dapper buffers results by default, so the trimming below changes the same objects
            // that are returned.
            IEnumerable<Employee> employees = _connection.Query<Employee>(sql, param);
            foreach (var emp in employees)
            {
                emp.TrimAllStringProperties();
            }
            return employees;
        }

        public IEnumerable<EmpMisc> GetEmpMiscs(EmployeeQuery query)
        {
            Dictionary<string, dynamic> param = new Dictionary<string, dynamic>();
            string sql = @"
 select EMP_NO, NUMERIC1, NUMERIC2, NUMERIC5, NUMERIC6  
 FROM EMPMISC 
 WHERE 1 = 1 ";

            // With a null EmpList the filter is skipped and every EMPMISC row is returned.
            if (query.EmpList != null)
                sql += " AND EMP_NO IN @EmpList  ";
            
            param.Add("EmpList", query.EmpList);

            IEnumerable<EmpMisc> empMiscs = _connection.Query<EmpMisc>(sql, param);
            return empMiscs;
        }


    }
}
