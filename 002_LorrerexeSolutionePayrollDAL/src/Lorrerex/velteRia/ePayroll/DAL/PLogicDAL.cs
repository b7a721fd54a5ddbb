/*
 * Reads and writes PLogic rows using the same pattern as the other DAL classes here. SQL written
 * with '@' markers is rewritten to dbconn.ParamSyntax and run on dbconn.dbTrans. Insert reads the
 * new identity back into PLID. The write methods turn a non-blank ErrMsg into an exception, while
 * the three read methods return the filled table without checking ErrMsg. Headers refer to a logic
 * through PLID, and PHeaderDAL.Delete(PLogic, ...) removes them by that key.
 */
#region NameSpaces

using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

#endregion

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class PLogicDAL
    {
        /// <summary>
        /// Unlike in PHeaderDAL, Delete, LoadSingle and LoadByPhid leave this field set after they
        /// return, because their finally blocks are empty.
        /// </summary>
        private Dictionary<string, object> param;
        public const string tablename = "PLogic";
        #region Constructor
        public PLogicDAL() { }
        #endregion

        #region Main Method
        /// <summary>
        /// Inserts the name and copies the SCOPE_IDENTITY result into plogic.PLID, but only after
        /// ErrMsg is found blank.
        /// </summary>
        public void Insert(PLogic plogic, DbConnect dbconn)
        {
            string sSQL = "INSERT INTO PLogic (PLName) Values (@PLName) ";
            sSQL += " Select SCOPE_IDENTITY();";
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PLName", plogic.PLName}
            };
            int iResult = 0;
            try
            {
                dbconn.ExecuteScalar(sSQL, dbconn.dbTrans, ref iResult, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
                plogic.PLID = iResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {  param = null; }
        }
        /// <summary>
        /// Renames the logic that has this PLID. No other column is written.
        /// </summary>
        public void Update(PLogic plogic, DbConnect dbconn)
        {
            string sSQL = "Update PLogic Set PLName=@PLName where PLID=@PLID";
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PLID", plogic.PLID},
                {dbconn.ParamSyntax + "PLName", plogic.PLName}
            };
            try
            {
                dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {  param = null; }
        }
        /// <summary>
        /// Like the other writes in this class, a failure DbConnect reports only through ErrMsg
        /// is raised as an exception. The PHeader rows that use this PLID
        /// are not removed.
        /// </summary>
        public void Delete(PLogic plogic, DbConnect dbconn)
        {
            string sSQL = "Delete From PLogic WHERE PLID=@PLID";
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PLID", plogic.PLID}
            };
            try
            {
                dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { }
        }
        /// <summary>
        /// Returns every logic row, in no set order. ErrMsg is not checked, so after a failure that
        /// DbConnect records only there, dtResult is returned as FillTable left it.
        /// </summary>
        public DataTable Load(DbConnect dbconn)
        {
          
            DataTable dtResult = new DataTable();
            string sSQL = "Select * From PLogic";
            try
            {
                dbconn.FillTable(sSQL, dbconn.dbTrans, dtResult);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { }
            return dtResult;
        }
        /// <summary>
        /// Returns zero or one row for plogic.PLID, with the same unchecked ErrMsg as Load.
        /// </summary>
        public DataTable LoadSingle(PLogic plogic, DbConnect dbconn)
        {

            DataTable dtResult = new DataTable();
            string sSQL = "Select * From PLogic where PLID=@PLID";
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PLID",plogic.PLID}
            };
            try
            {
                dbconn.FillTable(sSQL, dbconn.dbTrans, dtResult, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {}
            return dtResult;
        }
        #endregion

        public DataTable LoadByPhid(PHeader pheader, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();
            // Finds the header's PLID in a subquery and returns that logic's id and name. If no
            // header has this PHID, the subquery yields null, PLID = NULL matches nothing, and the
            // table is empty.
            string sSQL = "select PLID, PLName from PLogic where PLID = (select P.PLID FROM PHeader P where P.PHID = @PHID)";
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PHID",pheader.PHID}
            };
            try
            {
                dbconn.FillTable(sSQL, dbconn.dbTrans, dtResult, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { }
            return dtResult;
        }
    }
}
