/*
 * Lists worker movement records with the employee's name, pass details, nationality and
 * accommodation address description. Sections and accommodation addresses are required IN filters,
 * a check-in date cap is added only when the query carries a real date, and UserQueries text is
 * appended last.
 */
using System;
using System.Collections.Generic;
using Dapper;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DormeLio.Model;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Repository
{
    public class WorkerMovementRepo : IWorkerMovementRepo
    {
        private readonly DbConnect _dbConn;
        public WorkerMovementRepo(DbConnect dbConn)
        {
            _dbConn = dbConn;
        }

        private SqlConnection GetConnection()
        {
            var getConn = _dbConn.dbConn;
            var conn = (SqlConnection)getConn;

            return conn;
        }

        public IEnumerable<WorkerMovement> GetWorkerMovementsByQuery(WorkerMovementQuery query)
        {


            var parameters = new Dictionary<string, object>();

            IEnumerable<WorkerMovement> list = new List<WorkerMovement>();


            // The using disposes the connection when the block ends; Dapper's default buffering
            // means the returned rows are already read by then.
            using (var _connection = GetConnection())
            {

                // Both CODE joins are inner, so a movement whose address or nationality code has
                // no description row is left out; rows with a blank EMP_NO are excluded too.
                var sql = @"SELECT T.EMP_NO, T.CHECK_IN_DATE, T.CHECK_OUT_DATE, 
 T.ACCOM_ADDR_CODE, ADDR.[DESC] ACCOM_ADDR, T.REMARK, T.OCCUPATION, T.PAY_GROUP, 
 EMPLOYEE.EMP_NAME, NAT.[DESC] AS NATIONALITY, EMPLOYEE.EMP_PASS_AC_NO WP, EMPLOYEE.EMP_PASS_EXPIRY WP_EXPIRY, EMPLOYEE.EMP_PASS_ISSUE_DATE AS WP_ISSUE_DATE, LAST_PAYMENT_DATE FROM TB_WORKER_MOVEMENT T 
 INNER JOIN EMPLOYEE ON T.EMP_NO = EMPLOYEE.EMP_NO 
 INNER JOIN CODE ADDR ON T.ACCOM_ADDR_CODE = ADDR.CODE AND ADDR.CATEGORY = 'AAC' 
 INNER JOIN CODE NAT ON EMPLOYEE.NATIONAL_CODE = NAT.CODE AND NAT.CATEGORY = 'NAT' 
 WHERE EMPLOYEE.EMP_NO <> '' 
 AND T.SECTION IN @SectionList 
 AND T.ACCOM_ADDR_CODE IN @AccomAddrList ";

                // E.g. a CheckInDate of 31 Mar 2024 keeps movements checked in on or before that
                // moment; null or DateTime.MinValue adds nothing.
                sql += query.CheckInDate != null && query.CheckInDate != DateTime.MinValue ? " AND T.CHECK_IN_DATE <= @CheckInDate " : "";


                sql += query.UserQueries;

                parameters.Add("SectionList", query.SectionList);
                parameters.Add("AccomAddrList", query.AccomAddrList);
                parameters.Add("CheckInDate", query.CheckInDate);
                parameters.Add("Period", query.Period);

                return _connection.Query<WorkerMovement>(sql, parameters);

            }

        }
    }
}
