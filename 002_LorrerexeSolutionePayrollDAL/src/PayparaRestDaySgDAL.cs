/*
 * Reads and updates rest-day parameter rows in PPARA_RD, which are grouped by PROFILECODE and
 * updated by ID. The loaders return DataTables holding whole rows for a profile, trimmed
 * descriptions, or a code and display pair. GetCountByRdDescAndProfileCode counts the rows with a
 * given description inside a profile. Each method rewrites the "@" placeholders to the
 * connection's ParamSyntax, puts its parameters into the shared param field under the same prefix,
 * runs the statement within dbconn.dbTrans and throws a non-empty ErrMsg as an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class PayparaRestDaySgDAL
    {
        /// <summary>
        /// Scratch parameter map for the current call, replaced by each method before it runs its
        /// statement.
        /// </summary>
        private Dictionary<string, object> param;

        public const string tablename = "PPARA_RD";

        public PayparaRestDaySgDAL() { }


        /// <summary>
        /// Returns every column of every PPARA_RD row whose PROFILECODE equals profile.Code, and
        /// only Code is read from profile. An empty table means the profile has no rest-day rows.
        /// </summary>
        public DataTable LoadRestDayByProflieCode(Profile profile, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            param = new Dictionary<string, object>(){ 
                   {dbconn.ParamSyntax+"PROFILECODE",profile.Code}
            };
           
            string select = @" SELECT * FROM PPARA_RD  WHERE PROFILECODE = @PROFILECODE";

            select = select.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(select, dbconn.dbTrans, dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                param = null;
            }
            return dt;
        }


        /// <summary>
        /// Runs the same query as the Profile overload, for callers that hold only the code string.
        /// </summary>
        public DataTable LoadRestDayByProflieCode(string Code, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            param = new Dictionary<string, object>(){ 
                   {dbconn.ParamSyntax+"PROFILECODE",Code}
            };

            string select = @" SELECT * FROM PPARA_RD  WHERE PROFILECODE = @PROFILECODE";

            select = select.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(select, dbconn.dbTrans, dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                param = null;
            }
            return dt;
        }


        /// <summary>
        /// Property and column names differ here: RESTDAY_DESC on the object is written to the
        /// RD_DESC column. The row is chosen only by ID, so PROFILECODE is neither changed nor
        /// checked, and an ID that matches nothing updates zero rows with no error.
        /// </summary>
        public void UpdateRestDay(PayparaRestDaySg pprestday, DbConnect dbconn)
        {
            string sql = @"
 UPDATE PPARA_RD SET
  RD_DESC=@RD_DESC 
 ,RESTDAY_FUND=@RESTDAY_FUND 
 ,RESTDAY_RATE_TYPE=@RESTDAY_RATE_TYPE 
 ,FACTOR=@FACTOR 
 ,RESTDAY_MSO=@RESTDAY_MSO 
 ,RESTDAY_OT=@RESTDAY_OT 
 ,RESTDAY_NPL=@RESTDAY_NPL 
 ,RESTDAY_TAX=@RESTDAY_TAX 
 ,RESTDAY_SALARY_TYPE=@RESTDAY_SALARY_TYPE
 WHERE  [ID] = @ID ";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>(){			
                {dbconn.ParamSyntax+"RD_DESC",pprestday.RESTDAY_DESC} 
                ,{dbconn.ParamSyntax+"RESTDAY_FUND",pprestday.RESTDAY_FUND} 
                ,{dbconn.ParamSyntax+"RESTDAY_RATE_TYPE",pprestday.RESTDAY_RATE_TYPE} 
                ,{dbconn.ParamSyntax+"FACTOR",pprestday.FACTOR} 
                ,{dbconn.ParamSyntax+"RESTDAY_MSO",pprestday.RESTDAY_MSO} 
                ,{dbconn.ParamSyntax+"RESTDAY_OT",pprestday.RESTDAY_OT} 
                ,{dbconn.ParamSyntax+"RESTDAY_NPL",pprestday.RESTDAY_NPL} 
                ,{dbconn.ParamSyntax+"RESTDAY_TAX",pprestday.RESTDAY_TAX} 
                ,{dbconn.ParamSyntax+"RESTDAY_SALARY_TYPE",pprestday.RESTDAY_SALARY_TYPE} 
                ,{dbconn.ParamSyntax+"ID",pprestday.ID}
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                param = null;
            }
        }

        public DataTable LoadDescription(DbConnect dbconn, string profilecode)
        {
            // Returns one column per row, holding RD_DESC with trailing spaces removed under the
            // alias RS_desc, which is the column name callers must read from the table.
            string ss = "Select rtrim(RD_desc)RS_desc from PPARA_RD where profilecode=@profilecode";
            ss = ss.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "profilecode", profilecode } };
            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(ss, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception er)
            {
                throw er;
            }
            finally
            {
            }
            return dt;
        }

        public DataTable LoadCodeDesc(DbConnect dbconn, string profilecode)
        {
            // Shapes each row as a code and display pair, with RESTDAY_TYPE as Code and
            // RESTDAY_DESC as CodeShow, both right-trimmed, which suits binding to a lookup list.
            string ss = "Select  RTRIM(RESTDAY_TYPE)Code,RTRIM(RESTDAY_DESC)CodeShow from PPARA_RD where profilecode=@profilecode";
            ss = ss.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "profilecode", profilecode } };
            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(ss, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception er)
            {
                throw er;
            }
            finally
            {
            }
            return dt;
        }

        /// <summary>
        /// Counts the rows in one profile whose RD_DESC equals this value. A result of 0 means the
        /// description is unused in that profile, and 2 means two rows share it; matching follows
        /// the database's string comparison rules.
        /// </summary>
        public int GetCountByRdDescAndProfileCode(string RdDesc, string ProfileCode, DbConnect dbconn)
        {
            int count = 0;

            string select = @" SELECT COUNT(*) FROM PPARA_RD  WHERE PROFILECODE = @PROFILECODE AND RD_DESC=@RD_DESC";

            select = select.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>(){ 
                   {dbconn.ParamSyntax+"PROFILECODE",ProfileCode},
                   {dbconn.ParamSyntax+"RD_DESC",RdDesc}
            };
            try
            {
                // count starts at 0 and is passed by ref for ExecuteScalar to fill with the
                // COUNT(*) value.
                dbconn.ExecuteScalar(select, dbconn.dbTrans, ref count, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                param = null;
            }
            return count;
        }
    }
}
