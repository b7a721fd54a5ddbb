/*
 * Reads single values from profile settings: MASTEREL and RETIRE_AGE from PAYPARA1, and DAILY_HOUR
 * from PPARA_DR for one day description. Each method swaps "@" for the connection's ParamSyntax
 * and keys its parameters with the same prefix. After the call it checks DbConnect.ErrMsg and
 * throws its text when it is not blank, then clears the shared param field in finally.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// password类获得密码
    /// </summary>
    public class PparadrDAL
    {
        /// <summary>
        /// Parameter dictionary for the current call; each method rebuilds it and sets it to null
        /// when done.
        /// </summary>
        Dictionary<string, object> param;
        public const string tablename = ("PPARA_DR");
        public string GetUserPasswordByProfileCode(User obj, DbConnect dbconn)
        {
            // Starts empty and is passed by ref to ExecuteScalar, which writes the MASTEREL value
            // of the user's profile into it.
            string result = "";
            string stresql =
              "SELECT MASTEREL FROM PAYPARA1  WHERE PROFILECODE=@PROFILECODE";
            stresql = stresql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
                 { dbconn.ParamSyntax + "PROFILECODE", obj.Profile.Code }
            };
            try
            {
                dbconn.ExecuteScalar(stresql, dbconn.dbTrans, ref result, param);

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
            return result;
        }
        public double GetDAILY_HOUR(nsp nspObj, string PayType, DbConnect dbconn)
        {
            double oDAILY_HOUR = 0;
            // ISNULL maps a NULL DAILY_HOUR to 0. Both the profile code and PayType are trimmed
            // before matching, so a null PayType throws before the query runs.
            string stresql = "SELECT ISNULL(DAILY_HOUR, 0) FROM PPARA_DR \r\nWHERE [PROFILECODE]=@profilecode AND DAY_DESC=@PayType ";
            stresql = stresql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>{
                { dbconn.ParamSyntax + "profilecode", nspObj.profilecode.ToString().Trim() },
                { dbconn.ParamSyntax + "PayType", PayType.Trim() }

            };
            try
            {
                dbconn.ExecuteScalar(stresql, true, ref oDAILY_HOUR, param);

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
            return oDAILY_HOUR;
        }

        public decimal GetRetiredAge(string ProfileCode, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string stresql = @"SELECT RETIRE_AGE FROM PAYPARA1 WHERE PROFILECODE = @PROFILECODE";
            stresql = stresql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
                {dbconn.ParamSyntax + "PROFILECODE", ProfileCode }
            };
            try
            {
                dbconn.FillTable(stresql, true, ref dt, param);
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

            // No row, or a NULL or empty RETIRE_AGE (DBNull prints as ""), returns 0. Otherwise
            // the value is converted, so 60 in the table returns 60m.
            if (dt != null && dt.Rows.Count >  0)
            {
                if (dt.Rows[0][0].ToString() == "")
                    return decimal.Zero;
                else
                    return Convert.ToDecimal(dt.Rows[0][0]);
            }
            else
                return decimal.Zero;
        }
    }
}
