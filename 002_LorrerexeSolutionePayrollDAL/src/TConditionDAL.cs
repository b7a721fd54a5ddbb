/*
 * Reads and writes TCondition rows, each tied to a THeader row through THID. Every method writes
 * its SQL with @ markers and replaces each @ with the connection's ParamSyntax. It then fills the
 * param dictionary with keys that carry the same prefix and runs the statement on dbconn.dbTrans.
 * A non-blank DbConnect.ErrMsg after the call is turned into an exception. Because every call
 * joins the connection's current transaction, a caller can group work here with calls to the other
 * DAL classes.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class TConditionDAL
    {
        /// <summary>
        /// Holds the parameters of the call in progress only. Each method assigns a new dictionary
        /// and its finally block sets the field back to null, so no values carry over between
        /// calls.
        /// </summary>
        private Dictionary<string, object> param;
        public const string tablename = "TCondition";
        public TConditionDAL() { }

        public void Insert(TCondition tcondition, DbConnect dbconn)
        {
            int ID = 0;
            string strSql = "Insert Into TCondition (THID,TCName,Condition) Values (@THID,@TCName,@Condition)";

            // SCOPE_IDENTITY runs in the same batch as the insert, so ExecuteScalar returns the
            // TCID generated for this row and stores it in ID.
            strSql += " Select SCOPE_IDENTITY();";
            // Every @ in the text is replaced, so @ may appear only as a parameter marker. The
            // dictionary keys are built with the same prefix so they match; with a prefix of ':'
            // for example, @THID becomes :THID.
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            // THID is read from the attached THeader, so the header object must be set and already
            // hold its ID before Insert is called.
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "THID", tcondition.THeader.THID },
                                                        { dbconn.ParamSyntax + "TCName", tcondition.TCName },
                                                        { dbconn.ParamSyntax + "Condition", tcondition.Value } };
            try
            {
                dbconn.ExecuteScalar(strSql, dbconn.dbTrans, ref ID, param);
                // When ErrMsg is non-blank the exception skips the assignment below, so a failed
                // insert leaves the object's TCID unchanged.
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
                // The new identity is written back so that later UpdatebyID, DeletebyID or
                // LoadbyTConditionID calls on this object target the inserted row.
                tcondition.TCID = ID;
            }
            catch (Exception xcp) { throw xcp; }
            finally { param = null; }
        }

        public void UpdatebyID(TCondition tcondition, DbConnect dbconn)
        {
            // Only the name and condition text change. THID is not in the SET list, so this method
            // cannot move a condition to another header.
            string strSql = "Update TCondition Set TCName=@TCName,Condition=@Condition where TCID=@TCID";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "TCID", tcondition.TCID },
                                                        { dbconn.ParamSyntax + "TCName", tcondition.TCName },
                                                        { dbconn.ParamSyntax + "Condition", tcondition.Value } };
            try
            {
                dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception xcp) { throw xcp; }
            finally { param = null; }
        }

        public void DeletebyID(TCondition tcondition, DbConnect dbconn)
        {
            string strSql = "Delete From TCondition WHERE TCID=@TCID";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "TCID", tcondition.TCID } };
            try
            {
                dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception xcp) { throw xcp; }
            finally { param = null; }
        }

        public void DeletebyTheaderID(THeader theader, DbConnect dbconn)
        {
            // Removes all conditions of the header in one statement. TDetail and THeader rows are
            // left as they are and are deleted through their own DAL calls.
            string strSql = "Delete From TCondition WHERE THID=@THID";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "THID", theader.THID } };
            try
            {
                dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception xcp) { throw xcp; }
            finally { param = null; }
        }

        public DataTable Load(DbConnect dbconn)
        {
            DataTable _dt = new DataTable();
            // The inner join drops conditions whose THID has no header row. TCName comes back as
            // header name, a dot and condition name; a header 'Bank' with a condition 'Active'
            // gives 'Bank.Active'. This query has no parameters, so param is not touched.
            string strSql = "Select TCondition.TCID,TCondition.THID,(THeader.THName + '.' + TCondition.TCNAME) as TCName,Condition From TCondition inner join THeader on THeader.THID=TCondition.THID";
            try
            {
                dbconn.FillTable(strSql, dbconn.dbTrans, _dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception xcp) { throw xcp; }
            finally { }
            return _dt;
        }

        public DataTable LoadbyTheaderID(THeader theader, DbConnect dbconn)
        {
            string strSql = "Select * from TCondition where THID=@THID";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "THID", theader.THID } };
            DataTable _dt = new DataTable();
            try
            {
                dbconn.FillTable(strSql, dbconn.dbTrans, _dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception xcp) { throw xcp; }
            finally { param = null; }
            return _dt;
        }

        public DataTable LoadbyTConditionID(TCondition tcondition, DbConnect dbconn)
        {
            // Filters on the TCID already held by the passed object, such as the one set by
            // Insert.
            string strSql = "Select * from TCondition where TCID=@TCID";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "TCID", tcondition.TCID } };
            DataTable _dt = new DataTable();
            try
            {
                dbconn.FillTable(strSql, dbconn.dbTrans, _dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception xcp) { throw xcp; }
            finally { param = null; }
            return _dt;
        }
    }
}
