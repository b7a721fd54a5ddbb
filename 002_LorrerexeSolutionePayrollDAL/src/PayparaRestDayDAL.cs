/*
 * Loads, updates and lists rest-day settings in PPARA_RD by profile code. Each method writes SQL
 * with "@" placeholders and swaps every "@" for the connection's ParamSyntax, keying its
 * parameters with the same prefix so they match. Calls run through dbconn.dbTrans. DbConnect
 * reports failure in ErrMsg, so each method checks it after the call and raises any non-blank text
 * as an exception. The shared param field is rebuilt on every call, and all methods but
 * LoadDescription set it back to null in finally.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class PayparaRestDayDAL
    {
        /// <summary>
        /// Parameter dictionary for the current call only; every method replaces it before running
        /// its SQL.
        /// </summary>
        Dictionary<string, object> param;
        /// <summary>
        /// 默认不需sql server表名,只需要使用的xml代号
        /// </summary>
        public const string tablename = ("PPARA_RD");
        #region Load rest day
        /// <summary>
        /// 根据ProflieCode读取休息日资料
        /// </summary>
        /// <param name="profile">Profile对象</param>
        /// <param name="dbconn"></param>
        public DataTable LoadRestDayByProflieCode(Profile profile, DbConnect dbconn)
        {
            // Returns every column of every PPARA_RD row for profile.Code. An unknown code gives
            // an empty table, and a null profile throws when its Code is read.
            DataTable dt = new DataTable();
            param = new Dictionary<string, object> {
                 { dbconn.ParamSyntax + "PROFILECODE", profile.Code } 
            };
            string strSQL = " SELECT * FROM PPARA_RD " +
                " WHERE PROFILECODE = @PROFILECODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);

                // A blank or whitespace-only ErrMsg means success. Any other text becomes the
                // message of the thrown exception, which the catch below passes on to the caller.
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
                // Runs on success and on failure alike, so the field never keeps the values of an
                // earlier call.
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Same query as the Profile overload, keyed directly by the code string for callers that
        /// hold only the code.
        /// </summary>
        public DataTable LoadRestDayByProflieCode(string ProfileCode, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            param = new Dictionary<string, object> {
                { dbconn.ParamSyntax + "PROFILECODE", ProfileCode }
            };
            string strSQL = " SELECT * FROM PPARA_RD " +
                " WHERE PROFILECODE = @PROFILECODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);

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
            return dt;
        }

        #endregion

        public void UpdateRestDay_My(PayparaRestDay pprestday, DbConnect dbconn)
        {
            // Overwrites every setting column of one rest day, found by its ID. An ID with no
            // matching row changes nothing, and the statement itself raises no error for it.
            string sql = @"
 UPDATE PPARA_RD SET
        [RD_DESC] = @RD_DESC,
        [RD_RATE] = @RD_RATE,
        [IS_FUND] = @IS_FUND,
        [IS_TAX] = @IS_TAX,
        [IS_VOLUNTARY] = @IS_VOLUNTARY,
        [IS_SOCSO] = @IS_SOCSO,
        [IS_PCB] = @IS_PCB,
        [IS_PCB_FREQ] = @IS_PCB_FREQ,
        [IS_SDF] = @IS_SDF,
        [IS_OT] = @IS_OT,
        [IS_NPL] = @IS_NPL,
        [RD_STATUS] = @RD_STATUS,
        [IS_BAITULMAL] = @IS_BAITULMAL,
        [IS_EIS]=@IS_EIS
 WHERE  [ID] = @ID ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> 
            {
                 { dbconn.ParamSyntax + "RD_DESC", pprestday.desc },
                { dbconn.ParamSyntax + "RD_RATE", pprestday.rate },
                { dbconn.ParamSyntax + "IS_FUND", pprestday.fund },
                { dbconn.ParamSyntax + "IS_TAX", pprestday.tax },
                { dbconn.ParamSyntax + "IS_VOLUNTARY", pprestday.voluntary },
                { dbconn.ParamSyntax + "IS_SOCSO", pprestday.socso },
                { dbconn.ParamSyntax + "IS_PCB", pprestday.pcb },
                { dbconn.ParamSyntax + "IS_PCB_FREQ", pprestday.pcbfreq },
                { dbconn.ParamSyntax + "IS_SDF", pprestday.sdf },
                { dbconn.ParamSyntax + "IS_OT", pprestday.ot },
                { dbconn.ParamSyntax + "IS_NPL", pprestday.npl },
                { dbconn.ParamSyntax + "IS_BAITULMAL",pprestday.baitulmal}, 
                { dbconn.ParamSyntax + "RD_STATUS", pprestday.RestdayType },
                { dbconn.ParamSyntax + "IS_EIS",pprestday.IS_EIS },
                { dbconn.ParamSyntax + "ID", pprestday.AutoID }
            };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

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
        }

        public DataTable LoadDescription(DbConnect dbconn, string profilecode)
        {
            // Returns one column, aliased RS_desc, holding each RD_DESC of the profile with
            // trailing spaces removed by rtrim.
            string strSQL = @"Select rtrim(RD_desc)RS_desc from PPARA_RD where profilecode=@profilecode";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
                {dbconn.ParamSyntax + "profilecode", profilecode }
            };

            DataTable dtt = new DataTable();
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, dtt, param);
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
            }
            return dtt;
        }

    }
}
