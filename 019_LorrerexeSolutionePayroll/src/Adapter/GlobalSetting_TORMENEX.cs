/*
 * Reads and writes payroll parameter tables (TORMENEX_MVC, TORMENEX_AREA, PAYPARA1) and employee
 * data through a DbConnect passed by reference, and recalculates MVC figures on the latest career
 * records of qualifying employees. Most methods build a parameter dictionary, run one statement,
 * take any rows from the connection's data set by table name, and on failure copy DbConn.ErrMsg
 * into ErrMsg and return false. GenerateMvcTormenex reads the per-profile settings, opens one
 * transaction, loads two employee lists per profile and calls CalculateAndUpdateMVC for each row.
 * Those two methods pass values through private fields, so each field must be set before the
 * calculation reads it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Lorrerex.DbUtil;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// Callers read ErrMsg after a false return. It is only written on failure and never cleared,
    /// so a message from an earlier failed call stays until a later failure overwrites it.
    /// </summary>
    public class GlobalSetting_TORMENEX
    {
        protected string sErrMsg;
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        /// <summary>
        /// Inserts one TORMENEX_MVC row built from the column and value pairs. On failure it copies
        /// DbConn.ErrMsg into ErrMsg and returns false.
        /// </summary>
        public bool InsertPayparaTORMENEX(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            // param is used twice: once to build the INSERT text and once to build the bound
            // values passed to ExecuteNonQuery.
            string sSql = DbConn.PrepareInsertStatement("TORMENEX_MVC", param);
            Dictionary<string, object> paramDic = DbConn.GetParamDictionary(param);
            bool retval = DbConn.ExecuteNonQuery(sSql, bWithTrans, paramDic);
            if (retval == false)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return retval;
            }
            return retval;
        }

        /// <summary>
        /// Updates the TORMENEX_MVC rows that match condition with the values in param. The bound
        /// values merge both maps with DbConn.ConditionText, which is read only after
        /// PrepareUpdateStatement has run on the same connection.
        /// </summary>
        public bool UpdatePayparaTORMENEX(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            string sSql = DbConn.PrepareUpdateStatement("TORMENEX_MVC", param, condition);
            Dictionary<string, object> paramDic = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool retval = DbConn.ExecuteNonQuery(sSql, bWithTrans, paramDic);
            if (retval == false)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return retval;
            }
            return retval;
        }

        /// <summary>
        /// param is the match condition here, not a set of values to write. It prepares the DELETE
        /// and, together with DbConn.ConditionText, builds the bound values.
        /// </summary>
        public bool DeletePayparaTORMENEX(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sSql = DbConn.PrepareDeleteStatement("TORMENEX_MVC", param);
            Dictionary<string, object> paramDic = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool retval = DbConn.ExecuteNonQuery(sSql, bWithTrans, paramDic);
            if (retval == false)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return retval;
            }
            return retval;
        }

        /// <summary>
        /// Loads the TORMENEX_MVC rows for one profile and code type into the connection's data set
        /// under sTblName, adding the profile's PROFILEDESC from PAYPARA1. Because of the inner
        /// join, rows whose PROFILECODE has no PAYPARA1 row are left out.
        /// </summary>
        public bool OpenTablePayparaTORMENEX(ref DbConnect DbConn, bool bWithTrans, string sTblName,string sProfileCode,string sCodeType)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax+"PROFILECODE", sProfileCode);
            param.Add(DbConn.ParamSyntax+"CODETYPE", sCodeType);

            string sSQL  = "SELECT P.*,pp.PROFILEDESC FROM TORMENEX_MVC p INNER JOIN PAYPARA1 pp ON p.PROFILECODE = pp.PROFILECODE WHERE p.PROFILECODE="+DbConn.ParamSyntax+"PROFILECODE AND p.CODETYPE="+DbConn.ParamSyntax+"CODETYPE";
            bool retval = DbConn.OpenTable(sSQL, bWithTrans, sTblName, param);
            if (retval == false)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return retval;
            }
            return retval;
        }
        /// <summary>
        /// Same lookup without the code type filter or the PAYPARA1 join. Every TORMENEX_MVC row of
        /// the profile is returned, including rows for profiles missing from PAYPARA1.
        /// </summary>
        public bool OpenTablePayparTORMENEXByProfileCode(ref DbConnect DbConn, bool bWithTrans, string sTblName, string sProfileCode)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax+"PROFILECODE", sProfileCode);

            string sSQL = "SELECT * FROM TORMENEX_MVC WHERE PROFILECODE="+DbConn.ParamSyntax+"PROFILECODE";
            bool retval = DbConn.OpenTable(sSQL, bWithTrans, sTblName, param);
            if (retval == false)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return retval;
            }
            return retval;
        }

        /// <summary>
        /// Returns TENURE_SERV from the employee's EMPLOYMT row with the latest EFFECTIVE_DATE, or
        /// an empty string when the employee has no such row. On a failed query it returns the same
        /// text it copies into ErrMsg.
        /// </summary>
        public string GetTenureService(ref DbConnect DbConn, string sEmpNo)
        {
            string retval = string.Empty;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo);
            string sql = "SELECT TOP 1 TENURE_SERV FROM EMPLOYMT WHERE EMP_NO=" + DbConn.ParamSyntax + "EMP_NO ORDER BY EFFECTIVE_DATE DESC";
            bool bResult = DbConn.OpenTable(sql, "temp", param);
            if (!bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return retval = this.ErrMsg;
            }
            else
            {
                // The check on the table and its row count keeps the empty default when nothing
                // matched. Only the first row is read, and the ORDER BY makes it the latest one.
                if (DbConn.dbDataSet.Tables["temp"] != null && DbConn.dbDataSet.Tables["temp"].Rows.Count > 0)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["temp"].Rows[0];
                    retval = dr["TENURE_SERV"].ToString();
                }
            }
            return retval;
        }

        /// <summary>
        /// Fills the caller's variables from the profile's PAYPARA1 defaults. Tenure and company
        /// are cleared and the bonus factor set to 1.0 up front, but sIsSemiMonth and sPayType keep
        /// whatever the caller passed when the column is empty or the profile has no row. Example:
        /// a NULL DEFAULT_BFACTOR leaves dBonusFactor at 1.0, while a stored 1.25 gives 1.25.
        /// </summary>
        public bool GetDefaultSetting(ref DbConnect DbConn, string sProfileCode, ref string sTenureServie, ref string sCompanyCode,ref string sIsSemiMonth,ref string sPayType,ref double dBonusFactor)
        {

            sTenureServie = string.Empty;
            sCompanyCode = string.Empty;
            dBonusFactor = 1.0;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax+"PROFILECODE", sProfileCode);

            string sql = "SELECT DEFAULT_TENURE,DEFAULT_COMPANY,DEFAULT_SEMI_MONTH,DEFAULT_PAYTYPE,DEFAULT_BFACTOR FROM PAYPARA1 WHERE PROFILECODE="+DbConn.ParamSyntax+"PROFILECODE";
            bool bResult = DbConn.OpenTable(sql, "tempTenure", param);
            if (!bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["tempTenure"] != null && DbConn.dbDataSet.Tables["tempTenure"].Rows.Count > 0)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["tempTenure"].Rows[0];
                    // A database NULL arrives as DBNull, whose ToString() is an empty string, so
                    // the empty-string test is what skips NULL columns. Text values are trimmed
                    // before use.
                    if(dr["DEFAULT_TENURE"] != null && dr["DEFAULT_TENURE"].ToString() !=string.Empty)
                        sTenureServie = dr["DEFAULT_TENURE"].ToString().Trim();
                    if (dr["DEFAULT_COMPANY"] != null && dr["DEFAULT_COMPANY"].ToString() != string.Empty)
                        sCompanyCode = dr["DEFAULT_COMPANY"].ToString().Trim();
                    if(dr["DEFAULT_SEMI_MONTH"] != null && dr["DEFAULT_SEMI_MONTH"].ToString() != string.Empty)
                        sIsSemiMonth = dr["DEFAULT_SEMI_MONTH"].ToString().Trim();
                    if(dr["DEFAULT_PAYTYPE"] != null && dr["DEFAULT_PAYTYPE"].ToString() != string.Empty)
                        sPayType = dr["DEFAULT_PAYTYPE"].ToString().Trim();
                    if (dr["DEFAULT_BFACTOR"] != null && dr["DEFAULT_BFACTOR"].ToString() != string.Empty)
                        dBonusFactor = Convert.ToDouble(dr["DEFAULT_BFACTOR"].ToString());
                }
            }
            return bResult;
        }

        /// <summary>
        /// Overload that also reads SHIFT_WORKER into sIsShiftWorker. That output is cleared first,
        /// like tenure and company, and the other outputs behave as in the overload above.
        /// </summary>
        public bool GetDefaultSetting(ref DbConnect DbConn, string sProfileCode, ref string sTenureServie, ref string sCompanyCode, ref string sIsSemiMonth, ref string sPayType, ref double dBonusFactor, ref string sIsShiftWorker)
        {
            sTenureServie = string.Empty;
            sCompanyCode = string.Empty;
            dBonusFactor = 1.0;
            sIsShiftWorker = string.Empty;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "PROFILECODE", sProfileCode);

            string sql = "SELECT DEFAULT_TENURE,DEFAULT_COMPANY,DEFAULT_SEMI_MONTH,DEFAULT_PAYTYPE,DEFAULT_BFACTOR,SHIFT_WORKER FROM PAYPARA1 WHERE PROFILECODE=" + DbConn.ParamSyntax + "PROFILECODE";
            bool bResult = DbConn.OpenTable(sql, "tempTenure", param);
            if (!bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["tempTenure"] != null && DbConn.dbDataSet.Tables["tempTenure"].Rows.Count > 0)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["tempTenure"].Rows[0];
                    if (dr["DEFAULT_TENURE"] != null && dr["DEFAULT_TENURE"].ToString() != string.Empty)
                        sTenureServie = dr["DEFAULT_TENURE"].ToString().Trim();
                    if (dr["DEFAULT_COMPANY"] != null && dr["DEFAULT_COMPANY"].ToString() != string.Empty)
                        sCompanyCode = dr["DEFAULT_COMPANY"].ToString().Trim();
                    if (dr["DEFAULT_SEMI_MONTH"] != null && dr["DEFAULT_SEMI_MONTH"].ToString() != string.Empty)
                        sIsSemiMonth = dr["DEFAULT_SEMI_MONTH"].ToString().Trim();
                    if (dr["DEFAULT_PAYTYPE"] != null && dr["DEFAULT_PAYTYPE"].ToString() != string.Empty)
                        sPayType = dr["DEFAULT_PAYTYPE"].ToString().Trim();
                    if (dr["DEFAULT_BFACTOR"] != null && dr["DEFAULT_BFACTOR"].ToString() != string.Empty)
                        dBonusFactor = Convert.ToDouble(dr["DEFAULT_BFACTOR"].ToString());
                    if (dr["SHIFT_WORKER"] != null && dr["SHIFT_WORKER"].ToString() != string.Empty)
                        sIsShiftWorker = dr["SHIFT_WORKER"].ToString().Trim();
                }
            }
            return bResult;
        }

        /// <summary>
        /// Loads the whole PAYPARA1 row for one profile into the connection's data set under
        /// sTblName. Nothing is read back here; callers take the table from the data set.
        /// </summary>
        public bool GetOnePaypara1ByProfileCode(ref DbConnect DbConn,string sTblName, string sProfileCode)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("PROFILECODE", sProfileCode);

            string sSQL = "SELECT * FROM PAYPARA1 WHERE PROFILECODE="+DbConn.ParamSyntax+"PROFILECODE";
            bool retval = DbConn.OpenTable(sSQL, sTblName, param);
            if (retval == false)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return retval;
            }
            return retval;
        }

        /// <summary>
        /// For one profile, loads the twelve EXTRA_CODE columns, EXCLUDE_ALCODE columns 3 to 12,
        /// and a description from ALLOWNCE for each extra code in the given year. Each description
        /// is a correlated subquery. It is NULL when the code has no ALLOWNCE row for that year,
        /// and each ALLOW_CODE and YEAR pair must match at most one row, because a scalar subquery
        /// that returns several rows fails the whole query.
        /// </summary>
        public bool GetAllowanc(ref DbConnect DbConn, string sTblName, string sProfileCode,int year)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("PROFILECODE", sProfileCode);
            param.Add("YEAR", year);

            string sSQL = "SELECT p.EXTRA_CODE1,p.EXTRA_CODE2,p.EXTRA_CODE3,p.EXTRA_CODE4,p.EXTRA_CODE5,p.EXTRA_CODE6,p.EXTRA_CODE7,p.EXTRA_CODE8,p.EXTRA_CODE9,p.EXTRA_CODE10,p.EXTRA_CODE11,p.EXTRA_CODE12,";
            sSQL = sSQL + "p.EXCLUDE_ALCODE3,p.EXCLUDE_ALCODE4,p.EXCLUDE_ALCODE5,p.EXCLUDE_ALCODE6,p.EXCLUDE_ALCODE7,p.EXCLUDE_ALCODE8,p.EXCLUDE_ALCODE9,p.EXCLUDE_ALCODE10,p.EXCLUDE_ALCODE11,p.EXCLUDE_ALCODE12,";
            // The first two descriptions are aliased DESCHE and DESCALE; codes 3 to 12 use DESC3
            // to DESC12. [DESC] is bracketed because DESC is a SQL keyword.
            sSQL = sSQL + "(SELECT [DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE = p.EXTRA_CODE1 AND p.PROFILECODE="+DbConn.ParamSyntax+"PROFILECODE AND A.YEAR="+DbConn.ParamSyntax+"YEAR) AS DESCHE,";
            sSQL = sSQL + "(SELECT [DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE = p.EXTRA_CODE2 AND p.PROFILECODE="+DbConn.ParamSyntax+"PROFILECODE AND A.YEAR="+DbConn.ParamSyntax+"YEAR) AS DESCALE,";
            sSQL = sSQL + "(SELECT [DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE = p.EXTRA_CODE3 AND p.PROFILECODE="+DbConn.ParamSyntax+"PROFILECODE AND A.YEAR="+DbConn.ParamSyntax+"YEAR) AS DESC3,";
            sSQL = sSQL + "(SELECT [DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE = p.EXTRA_CODE4 AND p.PROFILECODE="+DbConn.ParamSyntax+"PROFILECODE AND A.YEAR="+DbConn.ParamSyntax+"YEAR) AS DESC4,";
            sSQL = sSQL + "(SELECT [DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE = p.EXTRA_CODE5 AND p.PROFILECODE="+DbConn.ParamSyntax+"PROFILECODE AND A.YEAR="+DbConn.ParamSyntax+"YEAR) AS DESC5,";
            sSQL = sSQL + "(SELECT [DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE = p.EXTRA_CODE6 AND p.PROFILECODE="+DbConn.ParamSyntax+"PROFILECODE AND A.YEAR="+DbConn.ParamSyntax+"YEAR) AS DESC6,";
            sSQL = sSQL + "(SELECT [DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE = p.EXTRA_CODE7 AND p.PROFILECODE="+DbConn.ParamSyntax+"PROFILECODE AND A.YEAR="+DbConn.ParamSyntax+"YEAR) AS DESC7,";
            sSQL = sSQL + "(SELECT [DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE = p.EXTRA_CODE8 AND p.PROFILECODE="+DbConn.ParamSyntax+"PROFILECODE AND A.YEAR="+DbConn.ParamSyntax+"YEAR) AS DESC8,";
            sSQL = sSQL + "(SELECT [DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE = p.EXTRA_CODE9 AND p.PROFILECODE="+DbConn.ParamSyntax+"PROFILECODE AND A.YEAR="+DbConn.ParamSyntax+"YEAR) AS DESC9,";
            sSQL = sSQL + "(SELECT [DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE = p.EXTRA_CODE10 AND p.PROFILECODE="+DbConn.ParamSyntax+"PROFILECODE AND A.YEAR="+DbConn.ParamSyntax+"YEAR) AS DESC10,";
            sSQL = sSQL + "(SELECT [DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE = p.EXTRA_CODE11 AND p.PROFILECODE="+DbConn.ParamSyntax+"PROFILECODE AND A.YEAR="+DbConn.ParamSyntax+"YEAR) AS DESC11,";
            sSQL = sSQL + "(SELECT [DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE = p.EXTRA_CODE12 AND p.PROFILECODE="+DbConn.ParamSyntax+"PROFILECODE AND A.YEAR="+DbConn.ParamSyntax+"YEAR) AS DESC12";
            // The profile placeholder appears in every subquery and in this WHERE clause, and the
            // single PROFILECODE entry in param binds all of them.
            sSQL = sSQL + " FROM PAYPARA1 p WHERE p.PROFILECODE ="+DbConn.ParamSyntax+"PROFILECODE";

            bool retval = DbConn.OpenTable(sSQL, sTblName, param);
            if (retval == false)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return retval;
            }
            return retval;
        }

        /// <summary>
        /// Sets dtDetailMvc to null first and hands back the table object from the connection's
        /// data set only when it has rows. A caller therefore sees null both when nothing matched
        /// and when the query failed, and must check the return value to tell them apart.
        /// </summary>
        public bool GetDetailMVCDataByProfileCode(ref DbConnect DbConn, ref DataTable dtDetailMvc,string profilecode, string country)
        {
            dtDetailMvc = null;
            string sSql = string.Empty;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("PROFILECODE", profilecode);
            param.Add("COUNTRY", country);

            // Lists active or new-hire staff ('AC' and 'NH') for one profile and country, one row
            // per employee, taken from the latest career record. That record is ordered by
            // PAY_EFFECTIVE_DATE and then CAREERID, so a tie on the date goes to the higher
            // CAREERID. Tenure comes from the latest EMPLOYMT row. Both the tenure and the
            // category must be listed in TORMENEX_MVC, as code types 'T' and 'C', for the profile.
            sSql = " SELECT EMP_NO, CAREERID, CATEGORY, OLD_SALARY, NEW_SALARY,INCREMENT_AMT, NVCPERCENT, NVC, NVCMAX, NVCACCUM,AIPERCENT,ANNUALINC, J.MVC_AMT FROM";
            sSql = sSql + " (SELECT * FROM (SELECT E.EMP_NO, P.CAREERID, P.CATEGORY, P.OLD_SALARY, P.NEW_SALARY,P.INCREMENT_AMT, P.NVCPERCENT, P.NVC, P.NVCMAX, P.NVCACCUM, P.AIPERCENT, P.ANNUALINC, P.COMPANYCODE,";
            sSql = sSql + " (SELECT TOP 1 M.TENURE_SERV FROM EMPLOYMT M WHERE M.EMP_NO=E.EMP_NO ORDER BY M.EFFECTIVE_DATE DESC) AS TENURE_SERVICE,";
            // MVC_AMT is taken with TOP 1 from the 'C' row that matches the category. The outer
            // filter also requires a 'C' row, so every returned employee has one, though its
            // amount may be NULL.
            sSql = sSql + " (SELECT TOP 1 MVC_AMT FROM TORMENEX_MVC K WHERE K.MVC_CODE=P.CATEGORY AND K.CODETYPE = 'C' AND K.PROFILECODE ="+DbConn.ParamSyntax+"PROFILECODE) MVC_AMT FROM EMPLOYEE E INNER JOIN EMP_PROS P ON P.EMP_NO = E.EMP_NO  WHERE P.CAREERID IN";
            sSql = sSql + " (SELECT (SELECT TOP 1 CAREERID FROM EMP_PROS Y WHERE X.EMP_NO=Y.EMP_NO ORDER BY Y.PAY_EFFECTIVE_DATE DESC,Y.CAREERID DESC) AS CAREERID FROM EMPLOYEE X WHERE X.EMP_NO=E.EMP_NO  AND X.TERMINATION_STATUS IN ('AC', 'NH')))AS X WHERE X.TENURE_SERVICE IN";
            sSql = sSql + " (SELECT MVC_CODE FROM TORMENEX_MVC WHERE CODETYPE = 'T' AND PROFILECODE ="+DbConn.ParamSyntax+"PROFILECODE)AND X.CATEGORY IN";
            sSql = sSql + " (SELECT MVC_CODE FROM TORMENEX_MVC WHERE CODETYPE = 'C' AND PROFILECODE ="+DbConn.ParamSyntax+"PROFILECODE) ) AS J INNER JOIN";
            sSql = sSql + " (SELECT CompanyCode,PROFILECODE FROM Companies_Countries WHERE COUNTRY ="+DbConn.ParamSyntax+"COUNTRY AND PROFILECODE ="+DbConn.ParamSyntax+"PROFILECODE) AS K ON J.COMPANYCODE = K.COMPANYCODE";

            // Passes true as the with-transaction flag. GenerateMvcTormenex calls this after
            // TransBegin.
            bool bResult = DbConn.OpenTable(sSql, true, "temMVCDetail",param);
            if (!bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["temMVCDetail"] != null && DbConn.dbDataSet.Tables["temMVCDetail"].Rows.Count > 0)
                {
                    dtDetailMvc = DbConn.dbDataSet.Tables["temMVCDetail"];
                }
            }

            return bResult;
        }

        /// <summary>
        /// Lists the same active or new-hire staff as GetDetailMVCDataByProfileCode, from the same
        /// latest career record. It keeps those whose tenure is listed as a 'T' code for the
        /// profile and whose category is not listed as a 'C' code, so no MVC_AMT is returned. A
        /// NULL CATEGORY matches neither this query nor the other one, because both IN and NOT IN
        /// give unknown for NULL.
        /// </summary>
        public bool GetEmployeeMVCNotCategory(ref DbConnect DbConn, ref DataTable dtMvcDetail, string profilecode, string country)
        {

            dtMvcDetail = null;
            string sSql = string.Empty;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("PROFILECODE", profilecode);
            param.Add("COUNTRY", country);

            sSql = " SELECT  EMP_NO, CAREERID, CATEGORY, OLD_SALARY, NEW_SALARY, NVCPERCENT, NVC, NVCMAX, NVCACCUM,AIPERCENT,ANNUALINC, K.COMPANYCODE FROM";
            sSql = sSql + " (SELECT E.EMP_NO, P.CAREERID, P.CATEGORY, P.OLD_SALARY, P.NEW_SALARY, P.NVCPERCENT, P.NVC, P.NVCMAX, P.NVCACCUM,P.AIPERCENT,P.ANNUALINC, P.COMPANYCODE,";
            sSql = sSql + " (SELECT TOP 1 M.TENURE_SERV FROM EMPLOYMT M WHERE M.EMP_NO=E.EMP_NO ORDER BY M.EFFECTIVE_DATE DESC) AS TENURE_SERVICE FROM EMPLOYEE E";
            sSql = sSql + " INNER JOIN EMP_PROS P ON P.EMP_NO = E.EMP_NO WHERE P.CAREERID IN (SELECT (SELECT TOP 1 CAREERID FROM EMP_PROS Y";
            sSql = sSql + " WHERE X.EMP_NO=Y.EMP_NO ORDER BY Y.PAY_EFFECTIVE_DATE DESC,Y.CAREERID DESC) AS CAREERID FROM EMPLOYEE X WHERE X.EMP_NO=E.EMP_NO  AND X.TERMINATION_STATUS IN ('AC', 'NH')))";
            sSql = sSql + " AS J INNER JOIN (SELECT CompanyCode,PROFILECODE FROM Companies_Countries WHERE COUNTRY =" + DbConn.ParamSyntax + "COUNTRY AND PROFILECODE =" + DbConn.ParamSyntax + "PROFILECODE)";
            // Tenure is matched here by an inner join rather than IN. A tenure code listed twice
            // under 'T' therefore returns the employee twice, and the repeated update writes the
            // same values.
            sSql = sSql + " AS K ON J.COMPANYCODE = K.COMPANYCODE INNER JOIN (SELECT MVC_CODE FROM TORMENEX_MVC WHERE CODETYPE = 'T' AND PROFILECODE ="+DbConn.ParamSyntax+"PROFILECODE)";
            sSql = sSql + " AS l on J.TENURE_SERVICE=l.MVC_CODE  WHERE J.CATEGORY NOT IN (SELECT MVC_CODE FROM TORMENEX_MVC WHERE CODETYPE = 'C' AND PROFILECODE ="+DbConn.ParamSyntax+"PROFILECODE)";


            // Runs with the with-transaction flag and stores the rows under dtMvcDetail in the
            // connection's data set.
            bool bResult = DbConn.OpenTable(sSql, true, "dtMvcDetail", param);
            if (!bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["dtMvcDetail"] != null && DbConn.dbDataSet.Tables["dtMvcDetail"].Rows.Count > 0)
                {
                    dtMvcDetail = DbConn.dbDataSet.Tables["dtMvcDetail"];
                }
            }

            return bResult;


        }

        /// <summary>
        /// Lists one row for each distinct combination of company and profile in the country, with
        /// the profile's MVC settings from PAYPARA1 (DEF_MVCP, CODE9, NVCCAP, MVC, NVCROUND). The
        /// inner join to EMPLOYEE drops companies that have no employee row. DISTINCT collapses the
        /// one row per employee that this join produces.
        /// </summary>
        public bool GetMVCSettingByProfileAndCountry(ref DbConnect DbConn, ref DataTable dtTem, string country)
        {

            dtTem = null;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("COUNTRY", country);

            string sSql = " SELECT DISTINCT C.COMPANYCODE, CC.PROFILECODE, P.DEF_MVCP, P.CODE9, P.NVCCAP, P.MVC, P.NVCROUND FROM  COMPANIES AS C INNER JOIN";
            sSql = sSql + " COMPANIES_COUNTRIES AS CC ON C.COMPANYCODE = CC.COMPANYCODE INNER JOIN";
            sSql = sSql + " EMPLOYEE AS E ON C.COMPANYCODE = E.COMPANYCODE INNER JOIN";
            sSql = sSql + " PAYPARA1 AS P ON CC.PROFILECODE = P.PROFILECODE";
            sSql = sSql + " WHERE  (CC.COUNTRY =" + DbConn.ParamSyntax + "COUNTRY)";

            bool bResult = DbConn.OpenTable(sSql, "dtTemp",param);
            if (!bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["dtTemp"] != null && DbConn.dbDataSet.Tables["dtTemp"].Rows.Count > 0)
                {
                    dtTem = DbConn.dbDataSet.Tables["dtTemp"];
                }
            }

            return bResult;

        }

        /// <summary>
        /// Recalculates MVC figures for every qualifying employee of every profile found for the
        /// country, inside one transaction. The settings are read before TransBegin. Any later
        /// failed lookup or update rolls back, closes the connection and returns false. With no
        /// settings rows it fails with its own message.
        /// </summary>
        public bool GenerateMvcTormenex(ref DbConnect DbConn, string country)
        {
            bool bResult = false;
            string profilecode =string.Empty;
            DataTable dtSetting = new DataTable();
            DataTable dtDetail = new DataTable();
            DataTable dtDetailNotCategory = new DataTable();

            bResult = this.GetMVCSettingByProfileAndCountry(ref  DbConn, ref dtSetting, country);
            if (!bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else if (dtSetting == null || dtSetting.Rows.Count == 0)
            {
                // The lookup succeeded but found no company for the country, so bResult is forced
                // to false to report this case as a failure.
                this.ErrMsg ="Company profilde code not found.";
                return bResult=false;
            }
            else
            { 
               // The transaction is begun once for all profiles; TransCommit runs only after every
               // setting row has been processed.
               DbConn.TransBegin();
                    foreach (DataRow dr in dtSetting.Rows)
                    {
                        // These fields carry the profile's settings into CalculateAndUpdateMVC.
                        // mvcmethod picks which salary the percentage applies to, and smvcround
                        // picks the rounding. mvcMax starts as NVCCAP but is overwritten for each
                        // employee below.
                        mvcmethod = dr["CODE9"].ToString();
                        IsMvc = dr["MVC"].ToString();
                        mvcMax = dr["NVCCAP"].ToString();
                        smvcround = dr["NVCROUND"].ToString();
                        profilecode =  dr["PROFILECODE"].ToString();
                       
                       
                        // call to the get employee by category
                        bResult = this.GetDetailMVCDataByProfileCode(ref DbConn, ref dtDetail, profilecode, country);
                        // A failed lookup returns here after the transaction has begun, so the
                        // transaction is rolled back and the connection closed first.
                        if (!bResult)
                        {
                            this.ErrMsg = DbConn.ErrMsg;
                            DbConn.TransRollback();
                            DbConn.CloseConnection();
                            return bResult;
                        }

                        profilecode = dr["PROFILECODE"].ToString();
                        bResult = this.GetEmployeeMVCNotCategory(ref DbConn, ref dtDetailNotCategory, profilecode, country);
                        if (!bResult)
                        {
                            this.ErrMsg = DbConn.ErrMsg;
                            DbConn.TransRollback();
                            DbConn.CloseConnection();
                            return bResult;
                        }

                        // dtDetail is null whenever its lookup found no rows, so employees of a
                        // previous profile are not processed again.
                        if (dtDetail != null && dtDetail.Rows.Count > 0)
                        {
                            foreach (DataRow dr1 in dtDetail.Rows)
                            {

                                // Clears the value from the previous row first. If this row's
                                // MVC_AMT is NULL, ToString() gives an empty string, which is
                                // treated as zero.
                                mvcMax = "0";
                                category = dr1["CATEGORY"].ToString();
                                newsalary = Convert.ToDouble(dr1["NEW_SALARY"].ToString());
                                oldsalary = Convert.ToDouble(dr1["OLD_SALARY"].ToString());
                                careerid = Convert.ToInt32(dr1["CAREERID"].ToString());
                                mvcMax = dr1["MVC_AMT"].ToString();
                                if (string.IsNullOrEmpty(mvcMax))
                                    mvcMax = "0";

                                // AIPERCENT and ANNUALINC are read as 0 when NULL. They are then
                                // written back to the career row unchanged, apart from rounding.
                                string ss = dr1["AIPERCENT"].ToString();
                                if (string.IsNullOrEmpty(ss))
                                    ss = "0";
                                dAIncPer = Convert.ToDouble(ss);
                                string ss1 = dr1["ANNUALINC"].ToString();
                                if (string.IsNullOrEmpty(ss1))
                                    ss1 = "0";
                                dAIncAmt = Convert.ToDouble(ss1);
                                

                                bResult = this.CalculateAndUpdateMVC(ref DbConn,mvcMax, newsalary, oldsalary, mvcmethod, careerid,dAIncPer,dAIncAmt);
                                if (!bResult)
                                {
                                    this.ErrMsg = DbConn.ErrMsg;
                                    DbConn.TransRollback();
                                    DbConn.CloseConnection();
                                    return bResult;
                                }

                            }
                        }

                        // Handles employees whose tenure is listed but whose category is not.
                        // These rows carry no MVC_AMT, so mvcMax is reset to the profile's
                        // NVCCAP value.
                        if (dtDetailNotCategory != null && dtDetailNotCategory.Rows.Count > 0)
                        {
                            mvcMax = dr["NVCCAP"].ToString();
                            // Every employee in this list uses the profile's NVCCAP as both
                            // percentage and cap. Example: NVCCAP 6, NEW_SALARY 2000, OLD_SALARY
                            // 1800 and CODE9 'M' give NVC 120 and NVCACCUM 120; with any other
                            // CODE9, NVC is 108.
                            foreach (DataRow dr2 in dtDetailNotCategory.Rows)
                            {
                                category = dr2["CATEGORY"].ToString();
                                newsalary = Convert.ToDouble(dr2["NEW_SALARY"].ToString());
                                oldsalary = Convert.ToDouble(dr2["OLD_SALARY"].ToString());
                                careerid = Convert.ToInt32(dr2["CAREERID"].ToString());
                                string ss = dr2["AIPERCENT"].ToString();
                                if (string.IsNullOrEmpty(ss))
                                    ss = "0";
                                dAIncPer = Convert.ToDouble(ss);
                                string ss1 = dr2["ANNUALINC"].ToString();
                                if (string.IsNullOrEmpty(ss1))
                                    ss1 = "0";
                                dAIncAmt = Convert.ToDouble(ss1);
                                bResult = this.CalculateAndUpdateMVC(ref DbConn, mvcMax, newsalary, oldsalary, mvcmethod, careerid,dAIncPer,dAIncAmt);
                                if (!bResult)
                                {
                                    this.ErrMsg = DbConn.ErrMsg;
                                    DbConn.TransRollback();
                                    DbConn.CloseConnection();
                                    return bResult;
                                }

                            }
                        }

                    }

                // Reached only when every lookup and update succeeded, so bResult is true here.
                DbConn.TransCommit();
                return bResult;
                
            }

        }

        /// <summary>
        /// Computes the MVC figures for one career record and writes them with
        /// UpdateCareerProgression. The percentage and the cap are both taken from the field
        /// mvcMax, which GenerateMvcTormenex sets just before the call. The results pass through
        /// the fields nvcpercent, nvcmax, nvc and nvcaccum. Example: mvcMax '5', new salary 3000
        /// and old salary 2800 give NVCPERCENT 5, NVCMAX 5 and NVCACCUM 150, with NVC 150 for
        /// method 'M' or 140 otherwise.
        /// </summary>
        private bool CalculateAndUpdateMVC(ref DbConnect DbConn,string mvcmax, double newsalary, double oldsalary, string mvcmethod, int careerid,double dincper,double dincamt)
        {
            bool retval = false;
            MVC mvC = new MVC();
            nvcpercent = Convert.ToDouble(mvcMax);
            nvcmax = Convert.ToDouble(mvcMax);
            // NVCACCUM always uses the new salary, whatever the method.
            nvcaccum = newsalary * (nvcmax/100);
            // 'M' applies the percentage to the new salary; any other CODE9 value, including
            // empty, uses the old salary.
            if (mvcmethod == "M") //Actual basic salary
            {
                nvc = newsalary * (nvcpercent / 100);
            }
            else
            {
                nvc = oldsalary * (nvcpercent / 100);
            }

            // round off
            if (smvcround == "1")
            {
                // The NVCROUND setting selects the digits passed to RoundNumber for all six
                // values: '1' gives 1, '3' gives 2, '4' gives 3 and '5' gives 5. Any other value,
                // including empty, leaves them unrounded.
                nvcpercent = mvC.RoundNumber(nvcpercent, 1);
                nvcmax = mvC.RoundNumber(nvcmax, 1);
                nvcaccum = mvC.RoundNumber(nvcaccum, 1);
                nvc = mvC.RoundNumber(nvc, 1);
                dincper = mvC.RoundNumber(dincper, 1);
                dincamt = mvC.RoundNumber(dincamt, 1);
                
            }
            if (smvcround == "3")
            {
                nvcpercent = mvC.RoundNumber(nvcpercent, 2);
                nvcmax = mvC.RoundNumber(nvcmax, 2);
                nvcaccum = mvC.RoundNumber(nvcaccum, 2);
                nvc = mvC.RoundNumber(nvc, 2);
                dincper = mvC.RoundNumber(dincper, 2);
                dincamt = mvC.RoundNumber(dincamt, 2);

            }
           if (smvcround == "4")
            {
                nvcpercent = mvC.RoundNumber(nvcpercent, 3);
                nvcmax = mvC.RoundNumber(nvcmax, 3);
                nvcaccum = mvC.RoundNumber(nvcaccum, 3);
                nvc = mvC.RoundNumber(nvc, 3);
                dincper = mvC.RoundNumber(dincper, 3);
                dincamt = mvC.RoundNumber(dincamt, 3);

            }
           if (smvcround == "5")
            {
                nvcpercent = mvC.RoundNumber(nvcpercent, 5);
                nvcmax = mvC.RoundNumber(nvcmax, 5);
                nvcaccum = mvC.RoundNumber(nvcaccum, 5);
                nvc = mvC.RoundNumber(nvc, 5);
                dincper = mvC.RoundNumber(dincper, 5);
                dincamt = mvC.RoundNumber(dincamt, 5);
            }

           // The update targets career rows by CAREERID alone, which is the latest record chosen
           // by the lookup queries.
           Dictionary<string, object> cond = new Dictionary<string, object>();
           cond.Add("CAREERID", careerid);

           // The six values written are the rounded results plus the annual increment figures read
           // from the row.
           Dictionary<string, object> param = new Dictionary<string, object>();
           param.Add("NVCPERCENT", nvcpercent);
           param.Add("NVCMAX", nvcmax);
           param.Add("NVC", nvc);
           param.Add("NVCACCUM", nvcaccum);
           param.Add("AIPERCENT", dincper);
           param.Add("ANNUALINC", dincamt);

           // Runs inside the caller's transaction. On failure it rolls back and closes the
           // connection itself. GenerateMvcTormenex then rolls back and closes again on the same
           // connection.
           retval = this.adtEmp.UpdateCareerProgression(ref DbConn, true, param, cond);
           if (!retval)
           {
               this.ErrMsg = DbConn.ErrMsg;
               DbConn.TransRollback();
               DbConn.CloseConnection();
               return retval;
           }


           return retval;

        }

        /// <summary>
        /// Lists departments (CODE rows with CATEGORY 'DEP') as CODE, a 'code - description' text
        /// and a CATEGORY_GROUP tag. sDCode 'ALL' returns every department; any other value returns
        /// only that code. groupby 'MT' or 'NT' tags each row with that group, while 'ALL' returns
        /// each department twice, once per tag, because UNION keeps rows whose tags differ.
        /// Example: 'D01' with 'ALL' gives D01/MT and D01/NT.
        /// </summary>
        public bool GetDepartmetByDepartcode(ref DbConnect DbConn, string sDCode, ref DataTable dt,string groupby)
        {
            // dt starts as an empty table, not null, and is replaced only when rows are found.
            dt = new DataTable();
            string sSQL = string.Empty;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "DEPT_CODE", sDCode);
            // Only 'ALL', 'MT' and 'NT' build a statement; any other groupby value leaves sSQL
            // empty.
            if (sDCode == "ALL")
            {
                if (groupby == "ALL")
                {
                    sSQL = "SELECT CODE, RTRIM(Code) + ' - ' + [DESC] Code_Desc,'MT' CATEGORY_GROUP FROM CODE WHERE CATEGORY='DEP' UNION";
                    sSQL = sSQL + " SELECT CODE, RTRIM(Code) + ' - ' + [DESC] Code_Desc,'NT' CATEGORY_GROUP FROM CODE WHERE CATEGORY='DEP' ORDER BY CODE";

                }
                  else if (groupby == "MT")
                    {
                        sSQL = "SELECT CODE, RTRIM(Code) + ' - ' + [DESC] Code_Desc,'MT' CATEGORY_GROUP FROM CODE WHERE CATEGORY='DEP'  ORDER BY CODE";
                    }
                    else if (groupby == "NT")
                    {
                        sSQL = sSQL + " SELECT CODE, RTRIM(Code) + ' - ' + [DESC] Code_Desc,'NT' CATEGORY_GROUP FROM CODE WHERE CATEGORY='DEP'  ORDER BY CODE";
                    }
                }
            else
            {
                 if (groupby == "ALL")
                {
                    sSQL = "SELECT * FROM(SELECT CODE, RTRIM(Code) + ' - ' + [DESC] Code_Desc,'MT' CATEGORY_GROUP FROM CODE WHERE CATEGORY='DEP' UNION";
                    sSQL = sSQL + " SELECT CODE, RTRIM(Code) + ' - ' + [DESC] Code_Desc,'NT' CATEGORY_GROUP FROM CODE WHERE CATEGORY='DEP')A WHERE A.Code=" + DbConn.ParamSyntax + "DEPT_CODE";
                 
                 }
                  else if (groupby == "MT")
                    {
                        sSQL = "SELECT * FROM(SELECT CODE, RTRIM(Code) + ' - ' + [DESC] Code_Desc,'MT' CATEGORY_GROUP FROM CODE WHERE CATEGORY='DEP')A WHERE A.Code=" + DbConn.ParamSyntax + "DEPT_CODE";
                    }
                    else if (groupby == "NT")
                    {
                        sSQL = sSQL +"SELECT * FROM(SELECT CODE, RTRIM(Code) + ' - ' + [DESC] Code_Desc,'NT' CATEGORY_GROUP FROM CODE WHERE CATEGORY='DEP')A WHERE A.Code=" + DbConn.ParamSyntax + "DEPT_CODE";
                    }
            }
            bool bresult = DbConn.OpenTable(sSQL, "sTempDepartByDepartment", param);
            if (!bresult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return bresult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["sTempDepartByDepartment"] != null && DbConn.dbDataSet.Tables["sTempDepartByDepartment"].Rows.Count>0)
                {
                    dt = DbConn.dbDataSet.Tables["sTempDepartByDepartment"];
                }
            }
            return bresult;
        }
        /// <summary>
        /// The insert, update and delete methods for TORMENEX_AREA follow the same pattern as the
        /// TORMENEX_MVC methods above, with the same meaning for param and condition.
        /// </summary>
        public bool Insert_TORMENEX_AREA(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sSql = DbConn.PrepareInsertStatement("TORMENEX_AREA", param);
            Dictionary<string, object> paramDic = DbConn.GetParamDictionary(param);
            bool retval = DbConn.ExecuteNonQuery(sSql, bWithTrans, paramDic);
            if (retval == false)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return retval;
            }
            return retval;
        }

        public bool Update_TORMENEX_AREA(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            string sSql = DbConn.PrepareUpdateStatement("TORMENEX_AREA", param, condition);
            Dictionary<string, object> paramDic = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool retval = DbConn.ExecuteNonQuery(sSql, bWithTrans, paramDic);
            if (retval == false)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return retval;
            }
            return retval;
        }

        public bool Delete_TORMENEX_AREA(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sSql = DbConn.PrepareDeleteStatement("TORMENEX_AREA", param);
            Dictionary<string, object> paramDic = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool retval = DbConn.ExecuteNonQuery(sSql, bWithTrans, paramDic);
            if (retval == false)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return retval;
            }
            return retval;
        }

        /// <summary>
        /// Loads a profile's TORMENEX_AREA rows. dt is not reset first, so when nothing matches,
        /// the caller's table is left as it was.
        /// </summary>
        public bool GetTORMENEX_AREAByProfileCode(ref DbConnect DbConn, string sProfileCode, ref DataTable dt)
        {
            bool bresult = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "PROFILECODE", sProfileCode);
            string sSql = "SELECT * FROM TORMENEX_AREA WHERE PROFILECODE=" + DbConn.ParamSyntax + "PROFILECODE";
            bresult = DbConn.OpenTable(sSql, "sTempTORMENEXArea", param);
            if (!bresult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return bresult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["sTempTORMENEXArea"] != null && DbConn.dbDataSet.Tables["sTempTORMENEXArea"].Rows.Count > 0)
                {
                    dt = DbConn.dbDataSet.Tables["sTempTORMENEXArea"];
                }
            }
            return bresult;

        }
        /// <summary>
        /// Finds the employee's latest EMP_PROS row, ordered by PAY_EFFECTIVE_DATE and then
        /// CAREERID, which is the same rule the MVC queries use. With no row, careerid stays -1 and
        /// dtCareer is an empty table. Otherwise dtCareer is the one-row table from the data set.
        /// </summary>
        public bool GetLatestCareerRecord(ref DbConnect DbConn, bool bWithTrans, string sempid, ref int careerid, ref DataTable dtCareer)
        {
            bool bs = false;
            
            careerid = -1;
            dtCareer = new DataTable();
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "EMP_NO", sempid);
            string sql = "SELECT TOP 1 * FROM EMP_PROS WHERE EMP_NO=" + DbConn.ParamSyntax + "EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC";
            bs = DbConn.OpenTable(sql, bWithTrans, "tempCareer", param);
            if (!bs)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return bs;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["tempCareer"] != null && DbConn.dbDataSet.Tables["tempCareer"].Rows.Count > 0)
                {
                    careerid = Convert.ToInt32(DbConn.dbDataSet.Tables["tempCareer"].Rows[0]["CAREERID"]);
                    dtCareer = DbConn.dbDataSet.Tables["tempCareer"];
                }
            }
            return bs;



        }
        /// <summary>
        /// Looks up TORMENEX_MVC rows of code type 'S' for the profile whose MVC_AMT column equals
        /// the sCategoryGroup text. dt is left unchanged when none match.
        /// </summary>
        public bool GetCategoryByGroupAndProfile(ref DbConnect DbConn, string sProfileCode, string sCategoryGroup, ref DataTable dt)
        {
            bool bresult = false;
            string sSql = string.Empty;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("PROFILECODE", sProfileCode);
            param.Add("CODETYPE", "S");
            param.Add("MVC_AMT", sCategoryGroup);

            sSql = "SELECT * FROM TORMENEX_MVC WHERE PROFILECODE="+DbConn.ParamSyntax+"PROFILECODE AND CODETYPE="+DbConn.ParamSyntax+"CODETYPE AND MVC_AMT="+DbConn.ParamSyntax+"MVC_AMT";
            bresult = DbConn.OpenTable(sSql, true, "TEMPCATEGORY", param);
            if (!bresult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return bresult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["TEMPCATEGORY"] != null && DbConn.dbDataSet.Tables["TEMPCATEGORY"].Rows.Count > 0)
                    dt = DbConn.dbDataSet.Tables["TEMPCATEGORY"];
            }
            return bresult;
        }
        /// <summary>
        /// Returns EMP_NO of staff in the given department and category whose TERMINATION_STATUS is
        /// 'AC'; new hires ('NH') are not included. dt is null when none match.
        /// </summary>
        public bool GetEmployeeByDepartmentAndCategory(ref DbConnect DbConn, string sDepartmentCode, string sCategoryCode, ref DataTable dt)
        {
            dt = null;
            bool bresult = false;
            string sSql = "";

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("DEPARTMENT_CODE", sDepartmentCode);
            param.Add("CATEGORY_CODE", sCategoryCode);
            sSql = "SELECT EMP_NO FROM EMPLOYEE WHERE  DEPARTMENT_CODE="+DbConn.ParamSyntax+"DEPARTMENT_CODE AND  CATEGORY_CODE ="+DbConn.ParamSyntax+"CATEGORY_CODE AND TERMINATION_STATUS='AC'";
            bresult = DbConn.OpenTable(sSql, true, "TempEmpByDeptAndCat",param);
            if (!bresult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return bresult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["TempEmpByDeptAndCat"] != null && DbConn.dbDataSet.Tables["TempEmpByDeptAndCat"].Rows.Count > 0)
                    dt = DbConn.dbDataSet.Tables["TempEmpByDeptAndCat"];
            }
            return bresult;
        }

        #region "TORMENEX_InActivePurge"

        /// <summary>
        /// Lists 'AC' staff who have no TIMECARD row dated on or before TransDate and none with a
        /// NULL date, together with their department description. A staff member whose only time
        /// cards fall after TransDate is still listed. Staff whose DEPARTMENT_CODE has no 'DEP' row
        /// in CODE are dropped by the join. dtInActiveStaff is null when nothing matches.
        /// </summary>
        public bool GetInActiveStaff(ref DbConnect DbConn, DateTime TransDate,  ref DataTable dtInActiveStaff)
        {

            bool bresult = false;
            string sSql = string.Empty;
            dtInActiveStaff = null;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("TRANS_DATE", TransDate);

            sSql = " SELECT  EMP_NO,EMP_NAME,DEPARTMENT_CODE,HIRED_DATE,RETIRE_AGE,DOB,C.[DESC]";
            sSql = sSql + " FROM EMPLOYEE AS E, CODE AS C  WHERE E.DEPARTMENT_CODE = C.CODE and CATEGORY='DEP' AND EMP_NO NOT IN (SELECT EMP_NO FROM TIMECARD";
            sSql = sSql + " WHERE TRANS_DATE IS NULL OR TRANS_DATE <=" + DbConn.ParamSyntax + "TRANS_DATE)AND TERMINATION_STATUS='AC'";
            bresult = DbConn.OpenTable(sSql, "dtInActiveStaff", param);
            if (!bresult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return bresult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["dtInActiveStaff"] != null && DbConn.dbDataSet.Tables["dtInActiveStaff"].Rows.Count > 0)
                {
                    dtInActiveStaff = DbConn.dbDataSet.Tables["dtInActiveStaff"];
                }
            }
            return bresult;
        }

        /// <summary>
        /// Overload that delegates to the stored procedure SP_RETRIEVE_PURGE_LIST, passing the
        /// current period and the purge month count. dtInActiveStaff starts as a new empty table
        /// before the procedure fills it through the ref argument.
        /// </summary>
        public bool GetInActiveStaff(ref DbConnect DbConn, string speriod,int ipurgemonthcount,  ref DataTable dtInActiveStaff)
        {

            bool bresult = false;
            string sSql = string.Empty;
            dtInActiveStaff = new DataTable();

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("@CURRENTPERIOD", speriod);
            param.Add("@PURGECOUNT", ipurgemonthcount);


            bresult = DbConn.ExecuteStoredProcedure("SP_RETRIEVE_PURGE_LIST", ref dtInActiveStaff,param);
            if (!bresult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return bresult;
            }
            return bresult;
        }
        #endregion


        #region "TORMENEX_TerminatPurge"

        /// <summary>
        /// Loads every employee whose REASON_TERMINATE_CODE is 'PURGE' into the data set as
        /// rptTerminatePurge. The GROUP BY covers every selected column, so it collapses identical
        /// rows the way DISTINCT would.
        /// </summary>
        public bool GetInActiviceStaffByStatus(ref DbConnect DbConn, string empstaus)
        {

            bool bresult = false;
            string sSql = string.Empty;

            sSql ="SELECT DEPARTMENT_CODE,EMP_NO,EMP_NAME,SEX,NATIONAL_CODE, REASON_TERMINATE_CODE,HIRED_DATE,TERMINATION_DATE,RACE_CODE FROM EMPLOYEE";
            sSql = sSql + " WHERE REASON_TERMINATE_CODE = 'PURGE' GROUP BY DEPARTMENT_CODE,EMP_NO,EMP_NAME,SEX,NATIONAL_CODE,";
            sSql = sSql + " REASON_TERMINATE_CODE,HIRED_DATE,TERMINATION_DATE,RACE_CODE";
            bresult = DbConn.OpenTable(sSql, "rptTerminatePurge");
            if (!bresult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return bresult;
            }
            return bresult;
        }

        /// <summary>
        /// Builds a purge report for one TERMINATION period as three tables in the data set:
        /// dtTerminatePurge with distinct purged employee rows, dtGroup with the distinct
        /// departments, and dtSubCount with the employee count per department. The queries run in
        /// that order and stop at the first failure, leaving tables already loaded in place.
        /// </summary>
        public bool GetInActiviceStaffByStatus(ref DbConnect DbConn, string empstaus,string speriod,string sortby,string sorting)
        {
            
            bool bresult = false;
            string sSql = string.Empty;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "PERIOD", speriod);

            string sOrderBy = string.Empty;
            // sortby cannot be bound as a parameter, so it is spliced into the SQL only when it
            // consists of letters, digits, underscores, dots, commas and whitespace. A null or
            // empty value, or one with any other character, gives no ORDER BY. Example:
            // 'DEPARTMENT_CODE, EMP_NAME' with 'desc' gives ' ORDER BY DEPARTMENT_CODE, EMP_NAME
            // DESC'.
            if (Regex.IsMatch(sortby ?? string.Empty, @"^[A-Za-z0-9_.,\s]+$"))
            {
                string sDirection = (sorting ?? string.Empty).Trim().ToUpper();
                // Any direction other than ASC or DESC, after trimming and upper-casing, is
                // dropped, which leaves SQL's default ascending order.
                if (sDirection != "ASC" && sDirection != "DESC")
                    sDirection = string.Empty;
                sOrderBy = " ORDER BY " + sortby + " " + sDirection;
            }

            sSql = "SELECT DEPARTMENT_CODE,E.EMP_NO,EMP_NAME,SEX,NATIONAL_CODE, E.REASON_TERMINATE_CODE,HIRED_DATE,E.TERMINATION_DATE,RACE_CODE";
            sSql = sSql + " FROM EMPLOYEE E, TERMINATION T";
            sSql = sSql + " WHERE E.REASON_TERMINATE_CODE = 'PURGE' AND E.EMP_NO = T.EMP_NO AND T.PERIOD=" + DbConn.ParamSyntax + "PERIOD";
            sSql = sSql + " GROUP BY DEPARTMENT_CODE,E.EMP_NO,EMP_NAME,SEX,NATIONAL_CODE,E.REASON_TERMINATE_CODE,HIRED_DATE,E.TERMINATION_DATE,RACE_CODE";
            sSql = sSql + sOrderBy;

            string selecttingGroup = "SELECT DISTINCT DEPARTMENT_CODE FROM EMPLOYEE E, TERMINATION T WHERE E.REASON_TERMINATE_CODE = 'PURGE' AND E.EMP_NO = T.EMP_NO AND T.PERIOD=" + DbConn.ParamSyntax + "PERIOD";
            // Counts each department's rows in the same grouped set. The HAVING test holds for
            // every group, since each has at least one row.
            string selecttingGroup2 = "SELECT A.DEPARTMENT_CODE,COUNT(A.DEPARTMENT_CODE) [Count] FROM ( SELECT DEPARTMENT_CODE,E.EMP_NO,EMP_NAME,SEX,NATIONAL_CODE, E.REASON_TERMINATE_CODE,HIRED_DATE,E.TERMINATION_DATE,RACE_CODE FROM EMPLOYEE E, TERMINATION T WHERE E.REASON_TERMINATE_CODE = 'PURGE' AND E.EMP_NO = T.EMP_NO AND T.PERIOD=" + DbConn.ParamSyntax + "PERIOD GROUP BY DEPARTMENT_CODE,E.EMP_NO,EMP_NAME,SEX,NATIONAL_CODE,E.REASON_TERMINATE_CODE,HIRED_DATE,E.TERMINATION_DATE,RACE_CODE )A GROUP BY A.DEPARTMENT_CODE HAVING ( COUNT(A.DEPARTMENT_CODE) > 1 OR COUNT(A.DEPARTMENT_CODE) = 1 ) ";

            bresult = DbConn.OpenTable(sSql, "dtTerminatePurge", param);
            if (!bresult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return bresult;
            }
            else
            {
                // All three queries share param, which holds only the period.
                bresult = DbConn.OpenTable(selecttingGroup, "dtGroup", param);
                if (!bresult)
                {
                    this.ErrMsg = DbConn.ErrMsg;
                    return bresult;
                }
                else
                {
                    bresult = DbConn.OpenTable(selecttingGroup2, "dtSubCount", param);
                    if (!bresult)
                    {
                        this.ErrMsg = DbConn.ErrMsg;
                        return bresult;
                    }
                   
                }
            }
            return bresult;
        }
        #endregion

        /// <summary>
        /// Working state shared by GenerateMvcTormenex and CalculateAndUpdateMVC. The loop fills
        /// the settings and row values, and the calculation reads them and leaves its results here.
        /// The values stay on the instance between runs.
        /// </summary>
        private int careerid = 0;
        private double nvcpercent = 0;
        private double nvc = 0;
        private double nvcmax = 0;
        private double nvcaccum = 0;
        private double oldsalary = 0;
        private double newsalary = 0;
        private double dAIncPer = 0;
        private double dAIncAmt = 0;
        private string smvcround = string.Empty;
        private string category = string.Empty;
        private string mvcmethod = string.Empty;
        private string IsMvc = string.Empty;
        private string mvcMax = string.Empty;
        /// <summary>
        /// Employee adapter whose UpdateCareerProgression writes the calculated MVC figures; it is
        /// created with the instance.
        /// </summary>
        private EmployeeAdapter adtEmp = new EmployeeAdapter();
    }
}
