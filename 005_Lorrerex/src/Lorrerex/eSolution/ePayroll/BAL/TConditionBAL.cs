/*
 * Handles inserting, updating, loading and deleting TCondition records through TConditionDAL, and
 * writes audit rows through AuditBAL on the same connection. All the methods share the inherited
 * zo connection. When zo is null, a method opens its own connection, then closes it and resets zo
 * to null in finally. When zo was supplied by the caller, it is reused and left open. Only Delete
 * begins a transaction of its own. Insert and Update run in whatever transaction the caller
 * already holds, if any.
 */
using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class TConditionBAL : BaseBAL, EpayrollServiceLibrary.ITConditionBAL
    {
        /// <summary>
        /// With this constructor zo starts out null, so each call opens and closes its own
        /// connection.
        /// </summary>
        public TConditionBAL()
        {

        }
        /// <summary>
        /// Hands an existing connection to the base class, so calls join that connection's work and
        /// never close it.
        /// </summary>
        public TConditionBAL(DbConnect dbconnect)
            : base(dbconnect)
        {

        }
        /// <summary>
        /// Writes the row, then one audit row per field (TCID, TCNAME, CONDITION), reusing a single
        /// Audit object and changing FieldName and NewValue between InsertAudit calls.
        /// </summary>
        public void Insert(ref TCondition tcondition, AccessToken accesstoken)
        {
            // The token is built on every call, but it is only used when a new connection has to
            // be opened.
            DbToken db = MiscBAL.initsqlserverDbToken(accesstoken);
            TConditionDAL tcondtionDAL = new TConditionDAL();
            bool bCloseConn = false;

            try
            {
                //connect to database if exit transaction do not open db
                if (this.zo == null)
                {
                    // Marks this call as the owner of the connection, so the finally block closes
                    // it and clears zo. A connection supplied by the caller stays open.
                    bCloseConn = true;
                    this.zo = new DbConnect();
                    this.zo.OpenConnection(db);
                }
                tcondtionDAL.Insert(tcondition, this.zo);

                //audit
                AuditBAL auditBAL = new AuditBAL(this.zo);
                Audit auditObj = new Audit();

                auditObj.TableName = "TCondition";
                auditObj.User.UserID = accesstoken.User.UserID;
                auditObj.TranStamp = DateTime.Now;
                auditObj.Operation = "INSERT";
                auditObj.FieldName = "TCID";
                // TCID is read after the DAL insert, so the audit records whatever value it holds
                // at that point.
                auditObj.NewValue = tcondition.TCID.ToString();
                auditBAL.InsertAudit(auditObj, this.zo);
                auditObj.FieldName = "TCNAME";
                auditObj.NewValue = tcondition.TCName;
                auditBAL.InsertAudit(auditObj, this.zo);
                auditObj.FieldName = "CONDITION";
                auditObj.NewValue = tcondition.Value;
                if (auditObj.NewValue.Trim() != string.Empty) //exclude insert blank value into audit field
                    auditBAL.InsertAudit(auditObj, this.zo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on both success and failure, so a connection this call opened is never left
                // on zo.
                if (bCloseConn)
                {
                    zo.CloseConnection();
                    this.zo = null;
                }
                tcondtionDAL = null;
            }
        }
        /// <summary>
        /// Loads the stored row and compares TCName and Condition with the new values. It writes an
        /// audit row for each field that differs, and calls UpdatebyID only if at least one
        /// differs. When no stored row exists, nothing is audited or updated.
        /// </summary>
        public void Update(TCondition tcondition, AccessToken accesstoken)
        {
            DbToken db = MiscBAL.initsqlserverDbToken(accesstoken);
            TConditionDAL tcondtionDAL = new TConditionDAL();
            bool doUpdate = false;
            bool bCloseConn = false;

            try
            {
                //connect to database if exit transaction do not open db
                if (this.zo == null)
                {
                    bCloseConn = true;
                    this.zo = new DbConnect();
                    this.zo.OpenConnection(db);
                }

                //get current record
                DataTable dt = tcondtionDAL.LoadbyTConditionID(tcondition, this.zo);

                //audit
                AuditBAL auditBAL = new AuditBAL(this.zo);
                Audit auditObj = new Audit();

                if (dt != null && dt.Rows.Count > 0)
                {
                    auditObj.TableName = "TCondition";
                    auditObj.User.UserID = accesstoken.User.UserID;
                    auditObj.TranStamp = DateTime.Now;
                    auditObj.Operation = "UPDATE";
                    auditObj.Description = "";

                    // An ordinal string comparison. A DBNull column becomes "" through ToString,
                    // so it counts as equal to an empty new value.
                    if (dt.Rows[0]["TCName"].ToString() != tcondition.TCName)
                    {
                        doUpdate = true; auditObj.FieldName = "TCNAME"; auditObj.OldValue = dt.Rows[0]["TCName"].ToString();
                        auditObj.NewValue = tcondition.TCName;
                        auditBAL.InsertAudit(auditObj, this.zo);
                    }
                    if (dt.Rows[0]["Condition"].ToString() != tcondition.Value)
                    {
                        doUpdate = true;
                        // The truncation happens after the change test. Substring(0, 299) keeps
                        // 299 characters, so a 350-character value is saved and audited as 299
                        // characters.
                        if (tcondition.Value != string.Empty  // exclude when value empty
                          && tcondition.Value.Length > 300) //limit the length of value at most 300 characters
                            tcondition.Value = tcondition.Value.Substring(0, 299);
                        auditObj.FieldName = "CONDITION"; auditObj.OldValue = dt.Rows[0]["Condition"].ToString();
                        // Only the audit copy of the old value is shortened. The stored row is
                        // replaced as a whole by UpdatebyID.
                        if (auditObj.OldValue != string.Empty && auditObj.OldValue.Length > 300) //limit the length of display at most 300 characters
                            auditObj.OldValue = auditObj.OldValue.Substring(0, 299);
                        auditObj.NewValue = tcondition.Value;
                        auditBAL.InsertAudit(auditObj, this.zo);
                    }
                }

                // A save that changes nothing writes neither an update nor any audit row.
                if (doUpdate)
                {
                    tcondtionDAL.UpdatebyID(tcondition, this.zo);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (bCloseConn)
                {
                    zo.CloseConnection();
                    this.zo = null;
                }
                tcondtionDAL = null;
            }
        }
        /// <summary>
        /// Returns a DataSet holding the one table produced by the DAL Load.
        /// </summary>
        public DataSet Load(AccessToken accesstoken)
        {
            DbToken db = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet dsAll = new DataSet();
            TConditionDAL tcondtionDAL = new TConditionDAL();
            bool bCloseConn = false;

            try
            {
                //connect to database if exit transaction do not open db
                if (this.zo == null)
                {
                    bCloseConn = true;
                    this.zo = new DbConnect();
                    this.zo.OpenConnection(db);
                }

                dsAll.Tables.Add(tcondtionDAL.Load(this.zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (bCloseConn)
                {
                    zo.CloseConnection();
                    this.zo = null;
                }
                tcondtionDAL = null;
            }
            return dsAll;
        }
        /// <summary>
        /// Takes no name and calls the same DAL Load as Load, so both methods return the same data.
        /// </summary>
        public DataSet LoadbyTemplateName(AccessToken accesstoken)
        {
            DbToken db = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet dsAll = new DataSet();
            TConditionDAL tcondtionDAL = new TConditionDAL();
            bool bCloseConn = false;

            try
            {
                //connect to database if exit transaction do not open db
                if (this.zo == null)
                {
                    bCloseConn = true;
                    this.zo = new DbConnect();
                    this.zo.OpenConnection(db);
                }

                dsAll.Tables.Add(tcondtionDAL.Load(this.zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (bCloseConn)
                {
                    zo.CloseConnection();
                    this.zo = null;
                }
                tcondtionDAL = null;
            }
            return dsAll;
        }
        /// <summary>
        /// Returns a DataSet holding the conditions linked to the given header, as selected by
        /// LoadbyTheaderID.
        /// </summary>
        public DataSet LoadbyTHeader(THeader theader, AccessToken accesstoken)
        {
            DbToken db = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet dsAll = new DataSet();
            TConditionDAL tcondtionDAL = new TConditionDAL();
            bool bCloseConn = false;

            try
            {
                //connect to database if exit transaction do not open db
                if (this.zo == null)
                {
                    bCloseConn = true;
                    this.zo = new DbConnect();
                    this.zo.OpenConnection(db);
                }

                dsAll.Tables.Add(tcondtionDAL.LoadbyTheaderID(theader, this.zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (bCloseConn)
                {
                    zo.CloseConnection();
                    this.zo = null;
                }
                tcondtionDAL = null;
            }
            return dsAll;
        }
        /// <summary>
        /// When this call owns the connection it also begins a transaction, so the delete and its
        /// audit row commit or roll back together. With a caller's connection, committing or
        /// rolling back is left to the caller.
        /// </summary>
        public void Delete(TCondition tcondition, AccessToken accesstoken)
        {
            DbToken db = MiscBAL.initsqlserverDbToken(accesstoken);
            TConditionDAL tcondtionDAL = new TConditionDAL();
            TDetailDAL TdetailDAL = new TDetailDAL();
            bool bCloseConn = false;

            try
            {
                //connect to database if exit transaction do not open db
                if (this.zo == null)
                {
                    bCloseConn = true;
                    this.zo = new DbConnect();
                    this.zo.OpenConnection(db);
                    this.zo.TransBegin();
                }
                //delete
                tcondtionDAL.DeletebyID(tcondition, this.zo);

                //audit
                AuditBAL auditBAL = new AuditBAL(this.zo);
                Audit auditObj = new Audit();

                // The deleted record's name and id go into OldValue, e.g. TCName "Basic" with TCID
                // 5 gives "Basic - ID [ 5 ]".
                auditObj.OldValue = tcondition.TCName + " - ID [ " + tcondition.TCID.ToString() + " ]";
                auditObj.Operation = "DELETE"; auditObj.Description = ""; auditObj.TranStamp = DateTime.Now;
                auditObj.User.UserID = accesstoken.User.UserID;
                // Employee, period and cycle are set to empty strings, so the audit row carries
                // none of them.
                auditObj.Empno = ""; auditObj.Period.Value = ""; auditObj.Cycle.Code = "";
                auditObj.FieldName = "TCNAME"; auditObj.NewValue = ""; auditObj.TableName = "TCondition";
                auditBAL.InsertAudit(auditObj, this.zo);

                // Commits only the transaction this call began.
                if (bCloseConn)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // Rolls back only this call's own transaction before rethrowing. A caller's
                // transaction is left for the caller to handle.
                if (bCloseConn)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                tcondtionDAL = null;
                // Closes the connection after the commit or rollback, and only when this call
                // opened it.
                if (bCloseConn)
                {
                    zo.CloseConnection();
                    this.zo = null;
                }
            }
        }
    }
}
