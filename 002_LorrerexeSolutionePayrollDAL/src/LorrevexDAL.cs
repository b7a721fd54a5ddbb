/*
 * Reads lookup and rate data used by payroll reports. Two methods return CODE table rows for one
 * fixed category each. GetPhEncashRate calls the database function UDF_GET_PHENCASH_RATE for one
 * employee. LoadSubsidy returns per-employee rates by joining EMPLOYEE with TMS_SHIFT. Each method
 * turns a non-empty dbconn.ErrMsg into an Exception.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Data;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class LorrevexDAL
    {
        private Dictionary<string, object> param = null;

        public LorrevexDAL()
        {
        }

        /// <summary>
        /// Returns CODE, DESC and N1CLAIM for every CODE row of category LAS; DESC is bracketed
        /// because it is a SQL keyword.
        /// </summary>
        public DataTable GetLocAllwRateLORREVEX(DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string sql = "SELECT CODE,[DESC],N1CLAIM FROM CODE WHERE CATEGORY = 'LAS'";
        

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
            }
            return dt;
        }

        public DataTable GetDepTableForWorkingHourReport(DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // NOLOCK reads without taking shared locks, so rows being changed by an uncommitted
            // transaction can appear in the result.
            string sql = @"SELECT CATEGORY, CODE, MAPCODE, N2CLAIM, [DESC] 
 FROM CODE WITH(NOLOCK) 
 WHERE CATEGORY ='DEP'";

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
            }
            return dt;
        }
        public Double GetPhEncashRate(string empNo, DbConnect dbconn)
        {
            Double result = 0.0;

            string sql = @"SELECT dbo.UDF_GET_PHENCASH_RATE(@EMP_NO)";

              // This local dictionary shadows the param field, so the call leaves the field
              // untouched.
              Dictionary<string, object> param = new Dictionary<string, object>{
                { dbconn.ParamSyntax+"EMP_NO", empNo}};
            try
            {
                // result starts at 0.0 and is passed by ref for ExecuteScalar to fill with the
                // function's return value.
                dbconn.ExecuteScalar(sql, false, ref result, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
           
            return result;
        }

        public DataTable LoadSubsidy(ReportUtility reportUtil, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // RATE adds SUB1 and SUB2 with NULL treated as 0; for example, SUB1 = 5 and SUB2 NULL
            // give 5. Only employees in workgroup HL, of the two listed types and outside the
            // listed occupations qualify, and the shift row must match both workgroup and
            // department code.
            string sql = @"WITH GET_RATE AS ( 
 SELECT E.EMP_NO, E.EMP_TYPE, E.DEPARTMENT_CODE, E.WORKGROUP, E.OCCUPATION_CODE, (ISNULL(S.SUB1,0) + ISNULL(S.SUB2,0)) AS RATE
 FROM EMPLOYEE AS E 
 INNER JOIN TMS_SHIFT AS S
 ON E.WORKGROUP = S.WORKGROUP 
 AND E.DEPARTMENT_CODE = S.SHIFT
 WHERE
 E.WORKGROUP IN ('HL') 
 AND E.EMP_TYPE IN ('HRRT','HRNC')
 AND E.OCCUPATION_CODE NOT IN ('INRDP','INRDF','BINRDP','BINRDF','EBIKER','PRCR','MBINRF')
 AND E.EMP_NO IN (@EMP_NO)
 )
 SELECT EMP_NO, RATE FROM GET_RATE";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            // One parameter carries one value, so IN (@EMP_NO) matches only an EMP_NO equal to the
            // whole EmpNo string.
            param = new Dictionary<string, object>{
                { dbconn.ParamSyntax+"EMP_NO", reportUtil.EmpNo}};

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans,ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
    }
}
