/*
 * Serves the same ILabourMarketRepository calls as the other labour-market repository, against a
 * different table layout. It uses the same constructor pattern: one IDBMS connection, opened once
 * and reused by every OpenTable or ExecuteNonQuery call. UEN comes from PAYPARA2.CO_REG, mobile
 * numbers from EMPLOYEE with a telephone fallback, overtime from P_DTRXOT, and working hours from
 * PGRP_HDR. Here the user's document folder is read from and written to the PASS table. empNos is
 * inserted verbatim inside IN (...), and year is inserted unquoted, while period, login ID and
 * folder path are quoted with single quotes doubled.
 */
using System;
using System.Data;
using IEpayroll.Repositories;
using IEpayroll.Models;
using Lorrerex.DB.DomainModelLayer.Databases;
using Lorrerex.DB.Helpers.Repository;

namespace IEpayroll.Repositories
{
    public class LabourMarketTPRepository : ILabourMarketRepository
    {
        /// <summary>
        /// Connection handle opened in the constructor and shared by all queries and the folder
        /// update.
        /// </summary>
        IDBMS _idbms;

        public LabourMarketTPRepository(DbParamModel dbModel)
        {
            IDatabase idb = Lorrerex.DB.DomainModelLayer.Databases.Database.Create(dbModel.sServer, dbModel.sName, dbModel.sRepoType, dbModel.sUser, dbModel.sPassword, -1, -1);
            _idbms = DbFactory.Get(idb);
            _idbms.OpenConnection();
        }

        public DataTable Get_LMS_EmployeeData(string xQuery, string uQuery)
        {
            DataTable dtb = new DataTable();
            // The source column EDUCATION_C0DE is spelled with a zero and is aliased to
            // EDUCATION_CODE. xQuery and uQuery are appended after the base WHERE, as in the other
            // repository.
            string query = @"SELECT  EMP_NO, EMP_NAME, FUND_LEVY, TERMINATION_DATE, HIRED_DATE, REASON_TERMINATE_CODE,OCCUPATION_CODE,EDUCATION_C0DE EDUCATION_CODE,NEW_IC,SEX,DAY_WORK_PERWEEK,DOB,PR_APPROVE_DATE
 	FROM    EMPLOYEE WHERE EMP_NO <> ''	 " + xQuery + " " + uQuery;
            dtb = _idbms.OpenTable(query);
            return dtb;
        }

        public DataTable Get_LMS_CodeData()
        {
            DataTable dtb = new DataTable();
            // Unlike the other repository, OCU_A maps from N3CLAIM and EDU maps from APY_MSG.
            string query = @"SELECT 'OCU' CATEGORY, CODE, APY_MSG MAPPING, [DESC], '' REDUNDANCY FROM CODE WHERE CATEGORY='OCU'	
	UNION ALL	
	SELECT 'OCU_A' CATEGORY,CODE, N3CLAIM MAPPING, [DESC], '' REDUNDANCY FROM CODE WHERE CATEGORY='OCU'	
	UNION ALL	
	SELECT 'EDU' CATEGORY,CODE, APY_MSG MAPPING, [DESC], '' REDUNDANCY FROM CODE WHERE CATEGORY='EDU'	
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

        public DataTable Get_LMS_EmpAnnexA_UEN_Data(string empNos)
        {
            DataTable dtb = new DataTable();
            // Uses an implicit join on company code, so an employee gets one row per PAYPARA2 row
            // with that code.
            string query = @"SELECT EMP_NO, PAYPARA2.CO_REG AS UEN 
 FROM EMPLOYEE, PAYPARA2 
 WHERE EMPLOYEE.COMPANY_CODE = PAYPARA2.CODE 
 AND EMP_NO IN (" + empNos + @" )	 ";

            dtb = _idbms.OpenTable(query);
            return dtb;
        }

        public DataTable Get_LMS_EmpAnnexA_Mobile_Data(string empNos)
        {
            DataTable dtb = new DataTable();
            // An empty MOBILE_PHONE falls back to TEL_NO. A NULL MOBILE_PHONE is not equal to '',
            // so it is returned as NULL.
            string query = @"SELECT EMP_NO, 	 
 CASE WHEN MOBILE_PHONE = '' THEN TEL_NO ELSE MOBILE_PHONE END MobileNumber 	 
  FROM EMPLOYEE	 
 WHERE EMP_NO IN (" + empNos + @" )	 ";

            dtb = _idbms.OpenTable(query);
            return dtb;
        }

        public DataTable Get_LMS_EmpAnnexA_EMPLOYMENT_Data(string empNos)
        {
            DataTable dtb = new DataTable();
            // All employment rows are returned, so an employee with several EMPLOYMT rows appears
            // several times.
            string query = @"SELECT EMP_NO, TENURE_SERV FROM EMPLOYMT	WHERE EMP_NO IN (" + empNos + @") ";

            dtb = _idbms.OpenTable(query);
            return dtb;
        }


        public DataTable Get_EmpOT(string empNos, string period)
        {
            DataTable dtb = new DataTable();
            // Sums OTHRS per employee for the period, skipping zero-hour rows. Employees without
            // overtime are absent from the result.
            string query = @"
 	SELECT EMPCODE as EMP_NO,SUM(OTHRS) AS OT_HOUR 	
 	FROM P_DTRXOT	
 	WHERE OTHRS <> 0 	
 	AND PERIOD = '" + (period ?? "").Replace("'", "''") + @"'	
 	AND EMPCODE IN (" + empNos + @" )		
 	GROUP BY EMPCODE	";

            dtb = _idbms.OpenTable(query);
            return dtb;
        }


        public string Get_UserFolder(string loginUserId)
        {
            string folderPath = "";
            DataTable dtb = new DataTable();
            // Takes the first PASS row for the login ID.
            string query = @"SELECT DOCUMENT_FOLDER 
 FROM PASS 
 WHERE ID = '" + (loginUserId ?? "").Replace("'", "''") + @"'";

            dtb = _idbms.OpenTable(query);
            // Without a matching row the result stays "". A row whose DOCUMENT_FOLDER is DBNull
            // gives null through Field<string>.
            if (dtb.Rows.Count > 0)
                folderPath = dtb.Rows[0].Field<string>("DOCUMENT_FOLDER");

            return folderPath;
        }

        public void Update_UserFolder(string loginUserId, string folderPath)
        {
            string query = @"UPDATE PASS 
 SET DOCUMENT_FOLDER = '" + (folderPath ?? "").Replace("'", "''") + @"'
 WHERE ID = '" + (loginUserId ?? "").Replace("'", "''") + @"'";

            // A login ID with no PASS row updates zero rows and raises no error here.
            int res = _idbms.ExecuteNonQuery(query);
        }

        public DataTable GetWorkingHour(string empNos, string year)
        {
            DataTable dtb = new DataTable();
            // A null HOURWORK becomes 8 and a null DAY_WORK_PERWEEK becomes 0. year is
            // concatenated without quotes, so it must already be valid SQL text for the YEAR
            // comparison.
            string query = @"SELECT E.EMP_NO, ISNULL(DAY_WORK_PERWEEK,0) AS DAY_WORK_PERWEEK, ISNULL(HOURWORK,8) AS HOURWORK 
 	FROM EMPLOYEE AS E	
 	INNER JOIN PGRP_HDR AS P	
 	ON E.PAY_GROUP = P.PAY_GROUP	
 	WHERE EMP_NO IN (" + empNos + @" )	 
 	AND YEAR = " + year;

            dtb = _idbms.OpenTable(query);
            return dtb;
        }
    }
}
