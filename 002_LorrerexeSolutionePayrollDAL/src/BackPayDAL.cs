/*
 * Reads BACKPAY settings in four ways: the group and exclusion pairs of every row, all rows of one
 * group, and two stored-procedure lookups (one for group/exclusion pairs, one by pay code). Each
 * method fills a new DataTable through dbconn and checks ErrMsg afterwards.
 * BackPay_GetGroupExcludeFrom returns null on a non-blank message; the others raise it as an
 * exception. The param field holds the parameters of the call in progress.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class BackPayDAL
    {
        public const string tablename = "[BACKPAY]";
        private Dictionary<string, object> param;
        public BackPayDAL() { }
        /// <summary>
        /// Retreive Group & ExcludeFrom Of all BackPay.
        /// </summary>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable GetGroupExcludeFrom(DbConnect dbconn)
        {
            // Values come back untrimmed and without de-duplication, one row per BACKPAY row.
            DataTable DT_payCode = new System.Data.DataTable();
            string cmdstr = @"SELECT
[GROUP],
[EXCLUDEFROM]
FROM [BACKPAY]";

            try
            {
                dbconn.FillTable(cmdstr, dbconn.dbTrans, DT_payCode);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return DT_payCode;
        }
        public DataTable GetAllByGroup(string Group, DbConnect dbconn)
        {
            DataTable DT_payCode = new System.Data.DataTable();
            // Group is trimmed before binding, so ' A ' and 'A' select the same rows; a null Group
            // throws NullReferenceException before the query runs. The columns are RTRIMmed in
            // SQL, so callers get no trailing padding.
            param = new Dictionary<string, object> 
            {
                {dbconn.ParamSyntax + "Group", Group.Trim()}
            };
            string cmdstr = @"SELECT
RTRIM([ID]) [ID],
RTRIM([PAYCODE]) [PAYCODE],
RTRIM([DESCRIPTION]) [DESCRIPTION],
RTRIM([GROUP]) [GROUP],
RTRIM([EXCLUDEFROM]) [EXCLUDEFROM],
RTRIM([Database]) [Database]
FROM [BACKPAY]
Where
[GROUP] = @Group";
            try
            {
                dbconn.FillTable(cmdstr, dbconn.dbTrans, DT_payCode, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return DT_payCode;
        }

        /// <summary>
        /// Retreive Group & ExcludeFrom Of all BackPay with stored procedure.
        /// </summary>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public System.Data.DataTable BackPay_GetGroupExcludeFrom(DbConnect dbconn)
        {
            System.Data.DataTable DT_tmPAYCode = new System.Data.DataTable();
            try
            {
                // No arguments are supplied, so the dictionary is empty. A non-blank ErrMsg makes
                // this method return null rather than throw, so callers must check for null.
                param = new Dictionary<string, object>();


                dbconn.ExecuteStoredProcedure("BackPay_GetGroupExcludeFrom", DT_tmPAYCode, this.param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    return null;

                return DT_tmPAYCode;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Get By PayCode.
        /// </summary>
        /// <param name="paycode"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable BackPay_GetByPayCode(string paycode, DbConnect dbconn)
        {
            System.Data.DataTable DT_PAYCode = new System.Data.DataTable();
            // paycode is trimmed before binding, and failure is detected through ErrMsg after the
            // procedure call.
            param = new Dictionary<string, object> 
            {
                {dbconn.ParamSyntax + "PayCode", paycode.Trim()}
            };
            try
            {
                if (!dbconn.ExecuteStoredProcedure("BackPay_GetByPayCode", ref DT_PAYCode, param))
                {
                }
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return DT_PAYCode;
        }
    }
}
