/*
 * Reads and writes the TORMENEX_MVC table, whose rows tie a profile code to codes of type 'T',
 * matched against an employee's latest tenure, and 'C', matched against the category of the
 * employee's latest career row, each with an amount. Every method writes its SQL with @
 * placeholders, replaces every @ with dbconn.ParamSyntax, and fills the param field with keys
 * built on the same prefix, so names in the text and the dictionary agree. All commands run on the
 * caller's DbConnect inside dbconn.dbTrans, so the caller owns the connection and transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class MvcDAL
    {
        /// <summary>
        /// Parameter map for the call in progress; each method builds a new one and most clear it
        /// in finally, so it carries nothing from one call to the next.
        /// </summary>
        private Dictionary<string, object> param;

        /// <summary>
        /// The SQL in this class spells the table name out rather than using this constant.
        /// </summary>
        public const string tablename = "TORMENEX_MVC";

        public MvcDAL() 
        {

        }

        /// <summary>
        /// Adds a row carrying only PROFILECODE; the other columns take whatever the table supplies
        /// when they are omitted.
        /// </summary>
        public void Insert(Profile profile, DbConnect dbconn)
        {
            #region sql
            string sql = @"INSERT INTO TORMENEX_MVC
 ([PROFILECODE])
 Values(@PROFILECODE) ";
            #endregion

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "PROFILECODE", profile.Code);

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }

        }
        /// <summary>
        /// Writes one code row for mvc.Profile: Type goes to CODETYPE, which the queries below read
        /// as 'T' or 'C', and Amount goes to MVC_AMT.
        /// </summary>
        public void Insert(MvcNew mvc, DbConnect dbconn)
        {
            #region sql
            string sql = @"INSERT INTO TORMENEX_MVC
 ([PROFILECODE],[MVC_CODE],[CODETYPE],[MVC_AMT])
 Values(@PROFILECODE,@MVC_CODE,@CODETYPE,@MVC_AMT) ";
            #endregion

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "PROFILECODE", mvc.Profile.Code);
            param.Add(dbconn.ParamSyntax + "MVC_CODE", mvc.Code);
            param.Add(dbconn.ParamSyntax + "CODETYPE", mvc.Type);
            param.Add(dbconn.ParamSyntax + "MVC_AMT", mvc.Amount);

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }

        }

        /// <summary>
        /// Removes every row of the profile, of both code types.
        /// </summary>
        public void DeleteByProfileCode(Profile profile, DbConnect dbconn)
        {
            #region sql
            string sql = @"DELETE FROM TORMENEX_MVC WHERE PROFILECODE = @PROFILECODE";
            #endregion

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "PROFILECODE", profile.Code);

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }

        }

        /// <summary>
        /// Counts the profile's rows of both types, giving 0 when there are none.
        /// </summary>
        public Int32 GetTormenexMvcCountByProfileCode(Profile profile, DbConnect dbconn)
        {
            int TormenexMvcCount = 0;
            #region sql

            string sql = @" SELECT COUNT(*) FROM TORMENEX_MVC " +
" WHERE PROFILECODE = @PROFILECODE";

            #endregion
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "PROFILECODE", profile.Code);

            try
            {
                // ExecuteScalar writes the result into TormenexMvcCount through the ref argument.
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref TormenexMvcCount, param);

                // A non-blank ErrMsg after the call is turned into an exception, so a failure
                // DbConnect records there reaches the caller instead of a count of 0.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
            return TormenexMvcCount;
        }

        /// <summary>
        /// Returns all columns of the profile's rows; like the count, it turns a non-blank
        /// dbconn.ErrMsg into an exception.
        /// </summary>
        public DataTable LoadTormenexMvcByProfileCode(Profile profile, DbConnect dbconn)
        {

            DataTable dt = new DataTable();
            #region sql

            string sql = @" SELECT * FROM TORMENEX_MVC " +
" WHERE PROFILECODE = @PROFILECODE";

            #endregion
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "PROFILECODE", profile.Code);

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
            return dt;
        }
        /// <summary>
        /// Lists employees with termination status 'AC' or 'NH' whose current pay row falls under
        /// the profile's tenure codes but not its category codes. For each employee the inner query
        /// keeps only the EMP_PROS row with the latest PAY_EFFECTIVE_DATE, ties broken by the
        /// higher CAREERID, and takes TENURE_SERV from the EMPLOYMT row with the latest
        /// EFFECTIVE_DATE. Rows stay only if the company is listed in Companies_Countries for the
        /// profile and its country, the tenure equals a 'T' code, and the category is not a 'C'
        /// code.
        /// </summary>
        public DataTable LoadEmployeeTORMENEXMvc(Profile profile, DbConnect dbconn)
        {
            DataTable dttable = new DataTable();


            #region list by code,name
            // Each pay figure is wrapped in the expression Query.Decrypt returns for
            // dbconn.IsEncrypt and aliased back to its own name, in the inner query over P and
            // again in the outer select, so callers read the same column names either way.
            string sql = "SELECT  EMP_NO, CAREERID, CATEGORY,PAY_EFFECTIVE_DATE," +
                "" + Query.Decrypt("OLD_SALARY", dbconn.IsEncrypt) + " OLD_SALARY," +
                "" + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + " NEW_SALARY," +
                "" + Query.Decrypt("NVCPERCENT", dbconn.IsEncrypt) + " NVCPERCENT," +
                "" + Query.Decrypt("NVC", dbconn.IsEncrypt) + " NVC," +
                "" + Query.Decrypt("NVCMAX", dbconn.IsEncrypt) + " NVCMAX," +
                "" + Query.Decrypt("NVCACCUM", dbconn.IsEncrypt) + " NVCACCUM," +
                "" + Query.Decrypt("AIPERCENT", dbconn.IsEncrypt) + " AIPERCENT," +
                "" + Query.Decrypt("ANNUALINC", dbconn.IsEncrypt) + " ANNUALINC," +
                @" K.COMPANYCODE
 FROM 
    (SELECT E.EMP_NO, P.CAREERID, P.CATEGORY,P.PAY_EFFECTIVE_DATE, " +
              "" + Query.Decrypt("P.OLD_SALARY", dbconn.IsEncrypt) + " OLD_SALARY," +
                "" + Query.Decrypt("P.NEW_SALARY", dbconn.IsEncrypt) + " NEW_SALARY," +
                "" + Query.Decrypt("P.NVCPERCENT", dbconn.IsEncrypt) + " NVCPERCENT," +
                "" + Query.Decrypt("P.NVC", dbconn.IsEncrypt) + " NVC," +
                "" + Query.Decrypt("P.NVCMAX", dbconn.IsEncrypt) + " NVCMAX," +
                "" + Query.Decrypt("P.NVCACCUM", dbconn.IsEncrypt) + " NVCACCUM," +
                "" + Query.Decrypt("P.AIPERCENT", dbconn.IsEncrypt) + " AIPERCENT," +
                "" + Query.Decrypt("P.ANNUALINC", dbconn.IsEncrypt) + " ANNUALINC," +
                @"    P.COMPANYCODE,
         (SELECT TOP 1 M.TENURE_SERV 
          FROM EMPLOYMT M 
          WHERE M.EMP_NO=E.EMP_NO 
          ORDER BY M.EFFECTIVE_DATE DESC) 
     AS TENURE_SERVICE 
     FROM EMPLOYEE E 
     INNER JOIN EMP_PROS P ON P.EMP_NO = E.EMP_NO 
     WHERE P.CAREERID IN 
          (SELECT (SELECT TOP 1 CAREERID FROM EMP_PROS Y 
          WHERE X.EMP_NO=Y.EMP_NO 
          ORDER BY Y.PAY_EFFECTIVE_DATE DESC,Y.CAREERID DESC) 
     AS CAREERID 
     FROM  EMPLOYEE X 
     WHERE X.EMP_NO=E.EMP_NO  AND X.TERMINATION_STATUS IN ('AC', 'NH')))
 AS J INNER JOIN 
 (SELECT CompanyCode,PROFILECODE FROM Companies_Countries WHERE COUNTRY =@COUNTRY AND PROFILECODE =@PROFILECODE)
 AS K ON J.COMPANYCODE = K.COMPANYCODE INNER JOIN 
 (SELECT MVC_CODE FROM TORMENEX_MVC WHERE CODETYPE = 'T' AND PROFILECODE =@PROFILECODE)
 AS l on J.TENURE_SERVICE=l.MVC_CODE " +
              " WHERE J.CATEGORY NOT IN " +
 " (SELECT MVC_CODE FROM TORMENEX_MVC WHERE CODETYPE = 'C' AND PROFILECODE =@PROFILECODE)";

            sql = sql.Replace("@", dbconn.ParamSyntax);


            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "PROFILECODE", profile.Code);
            // COUNTRY is read from profile.Country, so that object must be set before this call.
            param.Add(dbconn.ParamSyntax + "COUNTRY", profile.Country.Code);
            #endregion

            try
            {

                dbconn.FillTable(sql, dbconn.dbTrans, dttable, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }


            return dttable;
        }
        /// <summary>
        /// Lists the latest pay row of every employee in the profile's companies for its country,
        /// with no status, tenure or category filter, keeping those whose LAST_PAYMENT_DATE lies in
        /// the profile's year, is null, equals 1900-01-01, or falls in a later year.
        /// </summary>
        public DataTable LoadEmployeeGlobalMVC(Profile profile, DbConnect dbconn)
        {
            // The year is the first four characters of profile.Period, which must be at least four
            // long and numeric; for Period "202406", Year is "2024", StartDate 2024-01-01, and
            // EndDate is 1 Dec 2024 plus one month minus one day, 2024-12-31.
            string Year = profile.Period.Substring(0, 4);
            var StartDate = new DateTime(int.Parse(Year), int.Parse("01"), 1);
            var EndMonth = new DateTime(int.Parse(Year), int.Parse("12"), 1);
            EndMonth = EndMonth.AddMonths(1);
            var Enddate = EndMonth.AddDays(-1);

            DataTable dttable = new DataTable();


            #region list by code,name
            // Unlike the other employee queries, the latest career row here is chosen by
            // PAY_EFFECTIVE_DATE alone, without the CAREERID tie-break, and the company column is
            // aliased COMCODE.
            string sql = "SELECT EMP_NO, CAREERID,LAST_PAYMENT_DATE, CATEGORY,PAY_EFFECTIVE_DATE, COMCODE," +
                "" + Query.Decrypt("OLD_SALARY", dbconn.IsEncrypt) + " OLD_SALARY," +
                "" + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + " NEW_SALARY," +
                "" + Query.Decrypt("NVCPERCENT", dbconn.IsEncrypt) + " NVCPERCENT," +
                "" + Query.Decrypt("NVC", dbconn.IsEncrypt) + " NVC," +
                "" + Query.Decrypt("NVCMAX", dbconn.IsEncrypt) + " NVCMAX," +
                "" + Query.Decrypt("NVCACCUM", dbconn.IsEncrypt) + " NVCACCUM," +
                "" + Query.Decrypt("AIPERCENT", dbconn.IsEncrypt) + " AIPERCENT," +
                "" + Query.Decrypt("ANNUALINC", dbconn.IsEncrypt) + " ANNUALINC, COMCODE" +

                   " FROM " +
                  "     (SELECT E.EMP_NO, E.LAST_PAYMENT_DATE," +
                  "P.CAREERID, P.CATEGORY,P.PAY_EFFECTIVE_DATE," +
                  "" + Query.Decrypt("P.OLD_SALARY", dbconn.IsEncrypt) + " OLD_SALARY," +
                "" + Query.Decrypt("P.NEW_SALARY", dbconn.IsEncrypt) + " NEW_SALARY," +
                "" + Query.Decrypt("P.NVCPERCENT", dbconn.IsEncrypt) + " NVCPERCENT," +
                "" + Query.Decrypt("P.NVC", dbconn.IsEncrypt) + " NVC," +
                "" + Query.Decrypt("P.NVCMAX", dbconn.IsEncrypt) + " NVCMAX," +
                "" + Query.Decrypt("P.NVCACCUM", dbconn.IsEncrypt) + " NVCACCUM," +
                "" + Query.Decrypt("P.AIPERCENT", dbconn.IsEncrypt) + " AIPERCENT," +
                "" + Query.Decrypt("P.ANNUALINC", dbconn.IsEncrypt) + " ANNUALINC," +

                  "     P.COMPANYCODE COMCODE,         (SELECT TOP 1 M.TENURE_SERV FROM EMPLOYMT M WHERE M.EMP_NO=E.EMP_NO ORDER BY M.EFFECTIVE_DATE DESC) AS TENURE_SERVICE      " +
                  "  FROM EMPLOYEE E INNER JOIN EMP_PROS P ON P.EMP_NO = E.EMP_NO WHERE P.CAREERID IN         " +
                  " (SELECT               " +
                  "(SELECT TOP 1 CAREERID FROM EMP_PROS Y WHERE X.EMP_NO=Y.EMP_NO ORDER BY Y.PAY_EFFECTIVE_DATE DESC)           " +
                  "AS CAREERID FROM EMPLOYEE X WHERE X.EMP_NO=E.EMP_NO)     )" +
                  @" AS J INNER JOIN 
 (SELECT CompanyCode,PROFILECODE FROM Companies_Countries WHERE COUNTRY = @COUNTRY AND PROFILECODE = @PROFILECODE)
 AS K ON J.COMCODE = K.COMPANYCODE " +
" AND (LAST_PAYMENT_DATE BETWEEN @StartDate AND @EndDate OR LAST_PAYMENT_DATE IS NULL " +
" OR LAST_PAYMENT_DATE = '1900-01-01' OR @Year <YEAR(LAST_PAYMENT_DATE))";

            sql = sql.Replace("@", dbconn.ParamSyntax);


            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "PROFILECODE", profile.Code);
            param.Add(dbconn.ParamSyntax + "COUNTRY", profile.Country.Code);
            // Year is passed as its four-character string and compared in SQL with
            // YEAR(LAST_PAYMENT_DATE).
            param.Add(dbconn.ParamSyntax + "Year", Year);
            param.Add(dbconn.ParamSyntax + "StartDate", StartDate);
            param.Add(dbconn.ParamSyntax + "EndDate", Enddate);

            #endregion

            try
            {

                dbconn.FillTable(sql, dbconn.dbTrans, dttable, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }


            return dttable;
        }
        /// <summary>
        /// Lists active ('AC' or 'NH') employees whose latest tenure is a 'T' code and whose
        /// category is a 'C' code of the profile, the inverse of the category rule in
        /// LoadEmployeeTORMENEXMvc, and adds INCREMENT_AMT and MVC_AMT. MVC_AMT is the amount of
        /// the first 'C' row whose code equals the category; the join to Companies_Countries works
        /// as in the other queries.
        /// </summary>
        public DataTable LoadEmployeeKFCMVC(Profile profile, DbConnect dbconn)
        {
            DataTable dttable = new DataTable();


            #region list by code,name
            string sql = "SELECT EMP_NO, CAREERID, CATEGORY, J.MVC_AMT, " +
               "" + Query.Decrypt("OLD_SALARY", dbconn.IsEncrypt) + " OLD_SALARY," +
                "" + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + " NEW_SALARY," +
                "" + Query.Decrypt("INCREMENT_AMT", dbconn.IsEncrypt) + " INCREMENT_AMT," +
                "" + Query.Decrypt("NVCPERCENT", dbconn.IsEncrypt) + " NVCPERCENT," +
                "" + Query.Decrypt("NVC", dbconn.IsEncrypt) + " NVC," +
                "" + Query.Decrypt("NVCMAX", dbconn.IsEncrypt) + " NVCMAX," +
                "" + Query.Decrypt("NVCACCUM", dbconn.IsEncrypt) + " NVCACCUM," +
                "" + Query.Decrypt("AIPERCENT", dbconn.IsEncrypt) + " AIPERCENT," +
                "" + Query.Decrypt("ANNUALINC", dbconn.IsEncrypt) + " ANNUALINC" +



        @"  FROM 
 (SELECT * FROM (SELECT E.EMP_NO, P.CAREERID, P.CATEGORY, " +
              "" + Query.Decrypt("P.OLD_SALARY", dbconn.IsEncrypt) + " OLD_SALARY," +
                "" + Query.Decrypt("P.NEW_SALARY", dbconn.IsEncrypt) + " NEW_SALARY," +
                "" + Query.Decrypt("P.INCREMENT_AMT", dbconn.IsEncrypt) + " INCREMENT_AMT," +
                "" + Query.Decrypt("P.NVCPERCENT", dbconn.IsEncrypt) + " NVCPERCENT," +
                "" + Query.Decrypt("P.NVC", dbconn.IsEncrypt) + " NVC," +
                "" + Query.Decrypt("P.NVCMAX", dbconn.IsEncrypt) + " NVCMAX," +
                "" + Query.Decrypt("P.NVCACCUM", dbconn.IsEncrypt) + " NVCACCUM," +
                "" + Query.Decrypt("P.AIPERCENT", dbconn.IsEncrypt) + " AIPERCENT," +
                "" + Query.Decrypt("P.ANNUALINC", dbconn.IsEncrypt) + " ANNUALINC," +
                          @" P.COMPANYCODE,
 (SELECT TOP 1 M.TENURE_SERV FROM EMPLOYMT M WHERE M.EMP_NO=E.EMP_NO ORDER BY M.EFFECTIVE_DATE DESC) AS TENURE_SERVICE,
         (SELECT TOP 1 MVC_AMT 
          FROM TORMENEX_MVC K WHERE K.MVC_CODE=P.CATEGORY AND K.CODETYPE = 'C' AND K.PROFILECODE =@PROFILECODE) MVC_AMT 
          FROM EMPLOYEE E 
 INNER JOIN EMP_PROS P ON P.EMP_NO = E.EMP_NO  WHERE P.CAREERID IN
 (SELECT 
      (SELECT TOP 1 CAREERID 
       FROM EMP_PROS Y WHERE X.EMP_NO=Y.EMP_NO ORDER BY Y.PAY_EFFECTIVE_DATE DESC,Y.CAREERID DESC) AS CAREERID 
       FROM EMPLOYEE X WHERE X.EMP_NO=E.EMP_NO  AND X.TERMINATION_STATUS IN ('AC', 'NH')))AS X WHERE X.TENURE_SERVICE IN
       (SELECT MVC_CODE FROM TORMENEX_MVC WHERE CODETYPE = 'T' AND PROFILECODE =@PROFILECODE)AND X.CATEGORY IN
       (SELECT MVC_CODE FROM TORMENEX_MVC WHERE CODETYPE = 'C' AND PROFILECODE =@PROFILECODE) ) AS J INNER JOIN
  (SELECT CompanyCode,PROFILECODE FROM Companies_Countries WHERE COUNTRY =@COUNTRY AND PROFILECODE =@PROFILECODE) 
   AS K ON J.COMPANYCODE = K.COMPANYCODE ";

            sql = sql.Replace("@", dbconn.ParamSyntax);


            param = new Dictionary<string, object>();
            // One PROFILECODE entry serves all four @PROFILECODE occurrences in the text.
            param.Add(dbconn.ParamSyntax + "PROFILECODE", profile.Code);
            param.Add(dbconn.ParamSyntax + "COUNTRY", profile.Country.Code);
            #endregion

            try
            {

                dbconn.FillTable(sql, dbconn.dbTrans, dttable, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }


            return dttable;
        }

        /// <summary>
        /// Returns code, amount and the profile's PROFILEDESC for rows of the given type; the inner
        /// join with PAYPARA1 drops them all if the profile has no PAYPARA1 row.
        /// </summary>
        public DataTable LoadCodeandAmountandProfileDesc(MvcNew mvcnew, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            #region SQL string
            string sql =
            @"SELECT P.MVC_CODE,P.MVC_AMT,pp.PROFILEDESC FROM TORMENEX_MVC p INNER JOIN PAYPARA1 pp ON p.PROFILECODE = pp.PROFILECODE WHERE p.PROFILECODE=@PROFILECODE AND p.CODETYPE=@CODETYPE";
            #endregion
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "CODETYPE", mvcnew.Type);
            param.Add(dbconn.ParamSyntax + "PROFILECODE", mvcnew.Profile.Code);

            // The dictionary is filled before the placeholders are replaced; the order does not
            // matter because both build on dbconn.ParamSyntax independently.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
            return dt;
        }

        /// <summary>
        /// Lists active CODE entries of category 'TEN' with the MVC_AMT stored for that code as a
        /// 'T' row of the profile; codes without such a row get a null amount. The scalar subquery
        /// expects at most one matching row, so duplicate 'T' rows for a code make the query fail.
        /// </summary>
        public DataTable LoadIsMvc(Profile profile, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            #region sql
            string sql = @" SELECT CODE,[DESC], 
 (SELECT MVC_AMT FROM TORMENEX_MVC WHERE CODE.CODE = TORMENEX_MVC.MVC_CODE AND TORMENEX_MVC.CODETYPE = 'T' AND PROFILECODE = @PROFILECODE )MVC_AMT 
 FROM CODE
WHERE CATEGORY = 'TEN' AND ISACTIVE = 1 ";
            #endregion


            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "PROFILECODE", profile.Code);
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
            return dt;
        }
        /// <summary>
        /// Same shape as LoadIsMvc for category 'CAT' codes and 'C' rows, giving each active
        /// category its stored amount or null.
        /// </summary>
        public DataTable LoadMvcAmount(Profile profile, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            #region sql
            string sql =
            @" SELECT CODE,[DESC], 
 (SELECT MVC_AMT FROM TORMENEX_MVC WHERE CODE.CODE = TORMENEX_MVC.MVC_CODE AND TORMENEX_MVC.CODETYPE = 'C' AND PROFILECODE = @PROFILECODE )MVC_AMT 
 FROM CODE
WHERE CATEGORY = 'CAT' AND ISACTIVE = 1 ";
            #endregion


            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "PROFILECODE", profile.Code);
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
            return dt;
        }
    }
}
