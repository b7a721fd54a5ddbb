/*
 * Reads labour-market report data from one payroll database: employees, code mappings, overtime
 * hours, company registration number, mobile number, latest tenure and working hours. The
 * constructor builds an IDatabase from DbParamModel, gets an IDBMS from DbFactory and opens the
 * connection once, and every query method then runs on that shared handle through OpenTable. SQL
 * is built by concatenation. empNos is placed verbatim inside IN (...), so callers must pass text
 * valid there, such as already-quoted codes separated by commas. period and year are quoted, with
 * single quotes doubled. The two user-folder members throw NotSupportedException.
 */
using System;
using System.Data;
using IEpayroll.Repositories;
using IEpayroll.Models;
using Lorrerex.DB.DomainModelLayer.Databases;
using Lorrerex.DB.Helpers.Repository;

namespace IEpayroll.Repositories
{
    public class LabourMarketEPRepository : ILabourMarketRepository
    {
        /// <summary>
        /// Connection handle opened in the constructor and shared by every query method.
        /// </summary>
        IDBMS _idbms;

        public LabourMarketEPRepository(DbParamModel dbModel)
        {
            IDatabase idb = Lorrerex.DB.DomainModelLayer.Databases.Database.Create(dbModel.sServer, dbModel.sName, dbModel.sRepoType, dbModel.sUser, dbModel.sPassword, -1, -1);
            _idbms = DbFactory.Get(idb);
            _idbms.OpenConnection();
        }

        public DataTable Get_LMS_EmployeeData(string xQuery, string uQuery)
        {
            DataTable dtb = new DataTable();
            // xQuery and uQuery are appended after the base WHERE with a space between. Each must
            // be empty or a fragment that continues the statement, for example one starting with
            // AND or ORDER BY.
            string query = @"SELECT  EMP_NO, EMP_NAME, FUND_LEVY, TERMINATION_DATE, HIRED_DATE, REASON_TERMINATE_CODE,OCCUPATION_CODE,EDUCATION_CODE,NEW_IC,SEX,DAY_WORK_PERWEEK, DOB,PR_APPROVE_DATE
 	FROM    EMPLOYEE WHERE EMP_NO <> '' " + xQuery + " " + uQuery;
            dtb = _idbms.OpenTable(query);
            return dtb;
        }

        public DataTable Get_LMS_CodeData()
        {
            DataTable dtb = new DataTable();
            // Seven blocks are stacked with UNION ALL and each is tagged with a CATEGORY label.
            // OCU codes appear three times (OCU, OCU_A, OCU_TYPE), each exposing a different
            // column as MAPPING. Only TER rows fill REDUNDANCY, from N1CLAIM. DESC is bracketed
            // because it is an SQL keyword.
            string query = @"SELECT 'OCU' CATEGORY, CODE, APY_MSG MAPPING, [DESC], '' REDUNDANCY FROM CODE WHERE CATEGORY='OCU'	
	UNION ALL	
	SELECT 'OCU_A' CATEGORY,CODE, N1CLAIM MAPPING, [DESC], '' REDUNDANCY FROM CODE WHERE CATEGORY='OCU'	
	UNION ALL	
	SELECT 'EDU' CATEGORY,CODE, N1CLAIM MAPPING, [DESC], '' REDUNDANCY FROM CODE WHERE CATEGORY='EDU'	
	UNION ALL	
	SELECT 'EDU_A' CATEGORY,CODE, APY_MSG MAPPING, [DESC], '' REDUNDANCY FROM CODE WHERE CATEGORY='EDU'	
	UNION ALL	
	SELECT 'TER' CATEGORY,CODE, APY_MSG MAPPING, [DESC], N1CLAIM REDUNDANCY FROM CODE WHERE CATEGORY='TER'	
	UNION ALL	
	SELECT 'TEN' CATEGORY,CODE, APY_MSG MAPPING, [DESC], '' REDUNDANCY FROM CODE WHERE CATEGORY='TEN'	
	UNION ALL	
	SELECT 'OCU_TYPE' CATEGORY,CODE, N2CLAIM MAPPING, [DESC], '' REDUNDANCY FROM CODE WHERE CATEGORY='OCU'	";
            dtb = _idbms.OpenTable(query);
            return dtb;
        }

        public DataTable Get_EmpOT(string empNos, string period)
        {
            DataTable dtb = new DataTable();
            // Sums FREQUENCY as overtime hours per employee for OVERTIME transactions in the
            // period with a non-zero employee amount. A null period becomes an empty string, and
            // employees without such rows are absent from the result.
            string query = @"
 	SELECT EMPCODE AS EMP_NO,SUM(ISNULL(FREQUENCY,0)) AS OT_HOUR	
 	FROM P_HTRX 	
 	WHERE TRANSTYPE = 'OVERTIME'	
 	AND PERIOD = '" + (period ?? "").Replace("'", "''") + @"'	
 	AND ISNULL(AMT_EE,0) <> 0	
 	AND EMPCODE IN (" + empNos + @")	
 	GROUP BY EMPCODE	";

            dtb = _idbms.OpenTable(query);
            return dtb;
        }

        public DataTable Get_LMS_EmpAnnexA_UEN_Data(string empNos)
        {
            DataTable dtb = new DataTable();
            // The UEN is the CPFACCNO statutory value of the employee's company. An employee gets
            // one row per matching statutory row.
            string query = @"SELECT  E.EMP_NO, ST.TRANSVALUE	AS UEN 
 FROM    EMPLOYEE AS E	 
 INNER JOIN STATUTORY AS ST	 
 ON E.COMPANYCODE = ST.COMPANYCODE	 
 WHERE ST.TRANSTYPE = 'CPFACCNO'	 
 AND E.EMP_NO IN (" + empNos + @" )	 ";

            dtb = _idbms.OpenTable(query);
            return dtb;
        }

        public DataTable Get_LMS_EmpAnnexA_Mobile_Data(string empNos)
        {
            DataTable dtb = new DataTable();
            // Only the address flagged ISDEFAULT = 'T' is read.
            string query = @"
 SELECT  EMP_NO, MobileNumber	 
 FROM    Addresses 	 
  WHERE ISDEFAULT = 'T'	 
 AND EMP_NO IN (" + empNos + @" )	 ";

            dtb = _idbms.OpenTable(query);
            return dtb;
        }

        public DataTable Get_LMS_EmpAnnexA_EMPLOYMENT_Data(string empNos)
        {
            DataTable dtb = new DataTable();
            // ROW_NUMBER restarts for each EMP_NO, ordered by ID descending, so ROW_NUM = 1 keeps
            // the highest-ID employment row. For example, rows with ID 3 and 7 for one employee
            // return only ID 7's tenure.
            string query = @"
 WITH CTE_EMP AS (	 
 SELECT ROW_NUMBER() over(PARTITION BY EMP_NO ORDER BY ID DESC) ROW_NUM,EMP_NO, TENURE_SERV	 
 FROM EMPLOYMT 	 
 WHERE EMP_NO IN (" + empNos + @")	 
 )	 
 SELECT EMP_NO, TENURE_SERV	 
 FROM CTE_EMP	 
 WHERE ROW_NUM = 1	 ";

            dtb = _idbms.OpenTable(query);
            return dtb;
        }

        public string Get_UserFolder(string loginUser)
        {
            // Not available in this repository; any call throws.
            throw new NotSupportedException();
        }

        public void Update_UserFolder(string loginUserId, string folderPath)
        {
            throw new NotSupportedException();
        }

        public DataTable GetWorkingHour(string empNos, string year)
        {
            DataTable dtb = new DataTable();
            // A null DAY_WORK_PERWEEK becomes 0 and a null WorkingHours becomes 8, both cast to
            // DECIMAL(18,2). Pay-group rows are matched by pay group and limited to the given
            // year.
            string query = @"select EMP_NO, CONVERT(DECIMAL(18,2),ISNULL(DAY_WORK_PERWEEK,0)) AS DAY_WORK_PERWEEK, CONVERT(DECIMAL(18,2), ISNULL(WorkingHours,8)) AS HOURWORK	
 	FROM EMPLOYEE AS E	
 	INNER JOIN PayGroupMaster AS P	
 	ON E.PAY_GROUP = P.PayGroup	
 	where [YEAR] = '" + (year ?? "").Replace("'", "''") + @"' 
 	AND E.EMP_NO IN (" + empNos + @")	 ";

            dtb = _idbms.OpenTable(query);
            return dtb;
        }
    }
}
