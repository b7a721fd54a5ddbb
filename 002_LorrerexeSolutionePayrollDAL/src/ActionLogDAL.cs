/*
 * Records and deletes action log entries and reads two audit-style result sets. Every method sends
 * its SQL through the passed-in DbConnect, and turns a non-empty ErrMsg on that connection into an
 * exception. Insert and Delete build their parameter set in the shared param field just before the
 * call and clear it in finally. Insert and Delete pass dbconn.dbTrans with the statement, so they
 * take part in whatever transaction state the caller has set on that connection.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Data;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class ActionLogDAL
    {
        /// <summary>
        /// Holds only the current call's parameters; it is rebuilt at the start of Insert or Delete
        /// and set back to null in finally, whether or not the statement throws.
        /// </summary>
        Dictionary<string, object> param = null;
        public const string tablename = "ACTION_LOG";
        public void Insert(ActionLog obj, DbConnect dbconn)
        {
            string q = @"INSERT INTO ACTION_LOG
(USERID,CATEGORY,EMPCODE,PERIOD,CYCLE,STARTTIME,ENDTIME,DURATION,DETAIL)
Values(@USERID,@CATEGORY,@EMPCODE,@PERIOD,@CYCLE,@STARTTIME,@ENDTIME,@DURATION,@DETAIL)";
            // Rewrites every '@' in the SQL to the connection's parameter prefix so the
            // placeholders match the dictionary keys built below from the same prefix.
            q = q.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
{
    { dbconn.ParamSyntax +  "USERID", obj.USERID},
    { dbconn.ParamSyntax +  "CATEGORY", obj.CATEGORY},
    { dbconn.ParamSyntax +  "EMPCODE", obj.EMPCODE},
    { dbconn.ParamSyntax +  "PERIOD", obj.Period.Value},
    { dbconn.ParamSyntax +  "CYCLE", obj.Period.sCycle},
    { dbconn.ParamSyntax +  "STARTTIME", obj.STARTTIME},
    { dbconn.ParamSyntax +  "ENDTIME", obj.ENDTIME},
    { dbconn.ParamSyntax +  "DURATION", obj.DURATION},
    { dbconn.ParamSyntax +  "DETAIL", obj.DETAIL},
};
            try
            {
                dbconn.ExecuteNonQuery(q, dbconn.dbTrans, param);
                // DbConnect reports failure through ErrMsg, so a non-empty message is raised as an
                // exception here; a message of only whitespace counts as success.
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        public void Delete(ActionLog obj, DbConnect dbconn)
        {
            // Matches on all five identifying columns, so only entries with the same user,
            // category, employee, period and cycle are removed; zero matches is not reported.
            string q = @"DELETE FROM ACTION_LOG
 WHERE
 [EMPCODE]=@EMPCODE AND PERIOD=@PERIOD AND CYCLE=@CYCLE AND CATEGORY=@CATEGORY AND USERID=@USERID";
            q = q.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
{
    { dbconn.ParamSyntax +  "USERID", obj.USERID},
    { dbconn.ParamSyntax +  "CATEGORY", obj.CATEGORY},
    { dbconn.ParamSyntax +  "EMPCODE", obj.EMPCODE},
    { dbconn.ParamSyntax +  "PERIOD", obj.Period.Value},
    { dbconn.ParamSyntax +  "CYCLE", obj.Period.sCycle}
};
            try
            {
                dbconn.ExecuteNonQuery(q, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        public DataTable GetCpfApproval(DbConnect db)
        {
            // Returns today's Approval Setup changes to the SUP_NO field for TIMESHEET records,
            // newest first; today is taken from the server's GETDATE(). Because the WHERE clause
            // tests d.FIELD, log rows with no matching detail row do not appear.
            string Query = @"select r.KEY1,r.EMP_NO,d.OLD_VALUE,d.NEW_VALUE,d.FIELD,CAST([DATE] AS DATE) As TransDate from log_record r left join LOG_RECORD_DTL d on r.id = d.LINK_ID  
 where r.location = 'Approval Setup' and d.FIELD = 'SUP_NO' AND 
 KEY2 = 'TIMESHEET' AND 
 CAST([DATE] AS DATE) = CAST(GETDATE() AS DATE) 
 order by DATE desc";
            DataTable dt = new DataTable();

            try
            {
                db.FillTable(Query, db.dbTrans, dt);
                if (!String.IsNullOrEmpty(db.ErrMsg.Trim()))
                {
                    throw new System.Exception(db.ErrMsg.Trim());
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }


            return dt;
        }

        public DataTable GetAuditExportData(DbConnect db)
        {
            // Reads every row of AuditExportData; the cast drops the time part of TransDate.
            string Query = @"select Emp_No,CAST(TransDate AS DATE) As TransDate from AuditExportData";
            DataTable dt = new DataTable();

            try
            {
                db.FillTable(Query, db.dbTrans, dt);
                if (!String.IsNullOrEmpty(db.ErrMsg.Trim()))
                {
                    throw new System.Exception(db.ErrMsg.Trim());
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return dt;
        }
    }
}
