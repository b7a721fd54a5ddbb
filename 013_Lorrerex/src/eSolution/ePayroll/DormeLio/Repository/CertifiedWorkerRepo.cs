/*
 * Reads training certificates per employee for one period by joining training records to
 * employees, their service row for the period and code lookups for nationality and course
 * description. The caller's UserQueries text is appended last, and columns map onto
 * CertifiedWorker by name.
 */
using System.Collections.Generic;
using Dapper;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DormeLio.Model;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Repository
{
    public class CertifiedWorkerRepo : ICertifiedWorkerRepo
    {
        private readonly DbConnect _dbConn;
        public CertifiedWorkerRepo(DbConnect dbConn)
        {
            _dbConn = dbConn;
        }

        private SqlConnection GetConnection()
        {
            var getConn = _dbConn.dbConn;
            // The cast throws InvalidCastException if DbConnect's connection is not a
            // SqlConnection.
            var conn = (SqlConnection)getConn;

            return conn;
        }

        public IEnumerable<CertifiedWorker> GetCertifiedWorkersByQuery(CertifiedWorkerQuery query)
        {


            var parameters = new Dictionary<string, object>();



            // The connection is disposed when this block ends; Dapper buffers results by default,
            // so the returned rows are read before that.
            using (var _connection = GetConnection())
            {

                // The EMPSERV and ED inner joins drop employees without a matching service row or
                // course description, while the NAT left join keeps those lacking a nationality
                // entry. WHERE 1 = 1 lets UserQueries begin with AND.
                var sql = @"
 	SELECT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.EMP_PASS_AC_NO, EMPLOYEE.NEW_IC, EMPLOYEE.DOB, NAT.[DESC] NATIONALITY, EMPLOYEE.TERMINATION_DATE, ED.[DESC] CERT_CODE, EMPSERV.CATEGORY 	
 	FROM TRAINING T	
 	INNER JOIN EMPLOYEE 	
 	ON T.EMP_CODE = EMPLOYEE.EMP_NO 	
 	INNER JOIN EMPSERV	
 	ON EMPSERV.EMP_NO = EMPLOYEE.EMP_NO	
 	AND EMPSERV.PERIOD = @Period	
 	AND EMPSERV.CATEGORY IN @CategoryList 	
 	LEFT JOIN CODE AS NAT	
 	ON NAT.CODE = EMPLOYEE.NATIONAL_CODE	
 	AND NAT.CATEGORY = 'NAT'	
 	INNER JOIN CODE AS ED	
 	ON ED.CODE = T.COURSE_CODE	
 	AND ED.CATEGORY = 'ED'	
 	WHERE 1 = 1  ";

                sql += query.UserQueries;

                parameters.Add("CategoryList", query.CategoryList);
                parameters.Add("Period", query.Period);

                var list = _connection.Query<CertifiedWorker>(sql, parameters);


                return list;

            }
        }

    }
}
