/*
 * Reads settings from the E_SETUP0 table, where each row pairs a CATEGORY and PARAM with a VALUE,
 * a MEMO and a SUB_CATEGORY. Every method runs through the caller's DbConnect and its current
 * transaction dbconn.dbTrans, and no method writes to the table. Each method builds a SQL string
 * and a dictionary of parameters whose keys carry the dbconn.ParamSyntax prefix, then runs either
 * a scalar query or a DataTable fill. Most methods raise any text left in dbconn.ErrMsg as an
 * exception and clear the shared param field afterwards. LoadSetupParam instead reports failure as
 * the string "-1".
 */
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System;
using System.Data;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class ESETUP0DAL
    {
        /// <summary>
        /// Holds the parameters of the query being run. Each method assigns a fresh dictionary just
        /// before its database call, and most set it back to null in finally, so its content only
        /// matters during the call that set it.
        /// </summary>
        Dictionary<String, Object> param;

        public const string tablename = "E_SETUP0";

        public ESETUP0DAL() { }


        /// <summary>
        /// Returns the trimmed VALUE of the row matching eSetup0.Param and eSetup0.Category. It
        /// returns "-1" when ExecuteScalar returns false or anything throws. strResult starts at
        /// "0" and is passed to ExecuteScalar by ref to be filled.
        /// </summary>
        public String LoadSetupParam(ESetup0 eSetup0, DbConnect dbconn)
        {
            String strResult = "0";
            try
            {
                // Both stored columns are upper-cased before comparing, so an upper-case Param and
                // Category find a row whatever case it was saved in. For example, a stored
                // "paydate" matches a given "PAYDATE".
                String sqlStr = "SELECT VALUE FROM E_SETUP0 WHERE UPPER([PARAM]) = @Param AND UPPER(CATEGORY) = @Category";

                param = new Dictionary<String, Object> { { dbconn.ParamSyntax + "Param", eSetup0.Param }, { dbconn.ParamSyntax + "Category", eSetup0.Category } };

                Boolean blnResult = dbconn.ExecuteScalar(sqlStr, dbconn.dbTrans, ref strResult, param);

                if (!blnResult)
                    strResult = "-1";
            }
            catch
            {
                strResult = "-1";
            }
            // Trim applies to every outcome, so callers can compare against "-1" or the stored
            // value without surrounding spaces.
            return strResult.Trim();
        }

        /// <summary>
        /// Reads the VALUE of the row whose PARAM is 'GLID', with no category filter and no
        /// parameters. The result stays an empty string unless ExecuteScalar fills it.
        /// </summary>
        public String GetCODE(DbConnect dbconn)
        {
            String getCode = string.Empty;

            String sqlstr = "SELECT [VALUE] FROM E_SETUP0 WHERE [PARAM] = 'GLID'";
            DataTable dt = new DataTable();


            Boolean blnResult = dbconn.ExecuteScalar(sqlstr, dbconn.dbTrans, ref getCode);

            return getCode;
        }

        /// <summary>
        /// Returns the System-category rows whose PARAM equals ModuleName and whose VALUE is 'T'.
        /// An empty table means there was no such row, so callers can test Rows.Count for a match.
        /// </summary>
        public DataTable GetActiveModule(string ModuleName, DbConnect dbconn)
        {
            DataTable dtParameter = new DataTable();
            String cQuery = " SELECT * FROM E_SETUP0 WHERE CATEGORY = 'System' and [PARAM] = @PARAM and [VALUE] = 'T'";

            param = new Dictionary<String, Object> { { dbconn.ParamSyntax + "PARAM", ModuleName } };

            try
            {
                dbconn.FillTable(cQuery, dbconn.dbTrans, dtParameter, param);
                // A non-empty ErrMsg after the fill is raised as an exception, so a failed query
                // reaches the caller instead of coming back as an empty table.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return dtParameter;
        }


        /// <summary>
        /// Lists every setting of one category as PARAM, VALUE, MEMO and SUB_CATEGORY, one row per
        /// stored entry. An unknown category yields an empty table.
        /// </summary>
        public DataTable GetEsetupByCategory(string Category, DbConnect dbconn)
        {
            DataTable dtParam = new DataTable();
            String cQuery = " SELECT PARAM,VALUE,MEMO,SUB_CATEGORY FROM E_SETUP0 WHERE CATEGORY = @CATEGORY";

            param = new Dictionary<String, Object> { { dbconn.ParamSyntax + "CATEGORY", Category } };

            try
            {
                dbconn.FillTable(cQuery, dbconn.dbTrans, dtParam, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return dtParam;
        }

        /// <summary>
        /// Returns the full EPAYROLL rows for special_ai_start_date and special_ai_end_date. The
        /// query sets no order, so callers should pick each date out by its PARAM column.
        /// </summary>
        public DataTable GetStartDateAndEndDateSpecial(string Category, DbConnect dbconn)
        {
            DataTable dtParam = new DataTable();
            String cQuery = "SELECT * FROM E_SETUP0 WHERE CATEGORY = 'EPAYROLL' AND [PARAM] IN ('special_ai_start_date','special_ai_end_date')";

            param = new Dictionary<String, Object> { { dbconn.ParamSyntax + "CATEGORY", Category } };

            try
            {
                dbconn.FillTable(cQuery, dbconn.dbTrans, dtParam, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return dtParam;

        }

        /// <summary>
        /// Returns VALUE for an exact CATEGORY and PARAM match, with trailing spaces removed by
        /// RTRIM in SQL. The alias keeps the column named VALUE.
        /// </summary>
        public string GetValueByParameterAndCategory(string category, string p, DbConnect dbconn)
        {
            string parameterValue = string.Empty;
            String cQuery = " SELECT RTRIM(VALUE)VALUE FROM E_SETUP0 WHERE CATEGORY = @CATEGORY AND [PARAM]=@PARAM";

            param = new Dictionary<String, Object> { { dbconn.ParamSyntax + "CATEGORY", category }, { dbconn.ParamSyntax + "PARAM", p } };

            try
            {
                dbconn.ExecuteScalar(cQuery, dbconn.dbTrans, ref parameterValue,param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return parameterValue;
        }

        /// <summary>
        /// Does the same lookup as GetValueByParameterAndCategory but returns MEMO, which is not
        /// trimmed.
        /// </summary>
        public string GetDescByParameterAndCategory(string category, string p, DbConnect dbconn)
        {
            string parameterValue = string.Empty;
            String cQuery = " SELECT MEMO FROM E_SETUP0 WHERE CATEGORY = @CATEGORY AND [PARAM]=@PARAM";

            param = new Dictionary<String, Object> { { dbconn.ParamSyntax + "CATEGORY", category }, { dbconn.ParamSyntax + "PARAM", p } };

            try
            {
                dbconn.ExecuteScalar(cQuery, dbconn.dbTrans, ref parameterValue, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return parameterValue;
        }

        public string GetSubValueByParamAndCategoryAndValue(string Category, string Param, string Value, DbConnect dbconn)
        {
            DataTable dtValue = new DataTable();
            string parameterValue = "";
            String cQuery = @" SELECT SUB_CATEGORY FROM E_SETUP0 WHERE CATEGORY = @CATEGORY AND [PARAM]=@PARAM AND VALUE=@VALUE";

            param = new Dictionary<String, Object> { { dbconn.ParamSyntax + "CATEGORY", Category }, { dbconn.ParamSyntax + "PARAM", Param }, { dbconn.ParamSyntax + "VALUE", Value } };

            try
            {
                dbconn.FillTable(cQuery, dbconn.dbTrans, dtValue, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                // With no matching row the result stays "". When several rows match, only the
                // first one returned is used, because the query has no ORDER BY.
                if (dtValue != null && dtValue.Rows.Count > 0)
                {
                    // ToString turns a database null into an empty string before trimming.
                    parameterValue = dtValue.Rows[0]["SUB_CATEGORY"].ToString().Trim();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return parameterValue;
        }

        /// <summary>
        /// Reads SUB_CATEGORY, right-trimmed and aliased as VALUE. Unlike
        /// GetSubValueByParamAndCategoryAndValue, it does not filter on VALUE.
        /// </summary>
        public string GetSubValueByParameterAndCategory(string category, string p, DbConnect dbconn)
        {
            string parameterValue = string.Empty;
            String cQuery = " SELECT RTRIM(SUB_CATEGORY)VALUE FROM E_SETUP0 WHERE CATEGORY = @CATEGORY AND [PARAM]=@PARAM";

            param = new Dictionary<String, Object> { { dbconn.ParamSyntax + "CATEGORY", category }, { dbconn.ParamSyntax + "PARAM", p } };

            try
            {
                dbconn.ExecuteScalar(cQuery, dbconn.dbTrans, ref parameterValue, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return parameterValue;
        }
    }
}
