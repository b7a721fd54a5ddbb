/*
 * Business-layer operations for template headers, using the same connection ownership as the
 * detail layer: reuse the inherited dbconn when set, otherwise open one from the access token and
 * close it at the end. Insert writes the header, then a "FULL" condition linked to it, then an
 * audit row. Update audits changed name and table and writes only when something differs. Delete
 * removes the header's details and conditions before the header, inside a transaction when it
 * opened the connection itself. Load can pass the header table to SQLBAL to filter it for
 * Singapore users other than SUPPORT and TSDEV.
 */
using System;
using System.Data;

using FlexCel.Report;

using DataAccess;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.Class;


namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class THeaderBAL : BaseBAL, EpayrollServiceLibrary.ITHeaderBAL
    {
        public THeaderBAL() { }
        public THeaderBAL(DbUtil.DbConnect dbconnect) 
            : base(dbconnect) 
        { }


        /// <summary>
        /// The header is inserted before its condition because the condition is linked to the
        /// header object; the new condition's TCID is copied back onto theader.
        /// </summary>
        public void Insert(ref THeader theader, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);           
            THeaderDAL theaderbal = new THeaderDAL();
            bool boolinternalconn = false;

            try
            {

                if (dbconn == null)
                {
                    boolinternalconn = true;
                   
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }

                // The country is passed to the DAL upper-cased, matching Update's call to
                // UpdatebyID.
                theaderbal.Insert(theader, dbconn, accesstoken.Country.ToUpper());

                //INSERT TEMPLATE CONDITION
                TConditionDAL tcond = new TConditionDAL();
                TCondition tcondition = new TCondition();
                // Each new header gets one condition named "FULL" with an empty value.
                tcondition.TCName = "FULL";
                tcondition.THeader = theader;
                tcondition.Value = "";
                tcond.Insert(tcondition, dbconn);
                theader.TCID = tcondition.TCID;


                AuditBAL aduitbal = new AuditBAL(dbconn);
                Audit audit = new Audit();

                audit.TableName = "THeader";
                audit.OldValue = "";
                audit.Operation = "INSERT";
                audit.Description = "";
                audit.TranStamp = DateTime.Now;
                audit.User.UserID = accesstoken.User.UserID;
                audit.Empno = "";
                audit.Period.Value = "";
                audit.Cycle.Code = "";
                // The field name embeds the header id read after the insert, e.g. THID 12 gives
                // "TEMPLATE NAME [ID: 12]".
                audit.FieldName = "TEMPLATE NAME [ID: " + theader.THID.ToString() + "]";
                audit.NewValue = theader.THName;
                aduitbal.InsertAudit(audit, dbconn);


            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (boolinternalconn)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }

                theaderbal = null;
            }
        }

        /// <summary>
        /// Name and table changes are audited; for a Singapore access token a changed
        /// IsDisabledFileExport also triggers the update but writes no audit row. With no stored
        /// row nothing is updated.
        /// </summary>
        public void Update(THeader theader, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);      
            THeaderDAL theaderdal = new THeaderDAL();
            bool boolinternalconn = false;
            bool boolRecUpdated = false;

            try
            {

                if (dbconn == null)
                {
                    boolinternalconn = true;                   
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }

                DataTable dt = theaderdal.LoadbyID(theader, dbconn);

                AuditBAL aduitbal = new AuditBAL(dbconn);
                Audit audit = new Audit();

                if (dt != null && dt.Rows.Count > 0)
                {
                   
                    audit.TableName = "THeader";
                    audit.User.UserID = accesstoken.User.UserID;
                    audit.TranStamp = DateTime.Now;
                    audit.Operation = "UPDATE";
                    audit.Description = "";

                    // Comparisons are exact string comparisons; a DBNull column reads as "", so it
                    // differs from a null property.
                    if (dt.Rows[0]["THName"].ToString() != theader.THName)
                    {
                        boolRecUpdated = true;

                        audit.FieldName = "TEMPLATE NAME";
                        audit.OldValue = dt.Rows[0]["THName"].ToString();
                        audit.NewValue = theader.THName;
                        aduitbal.InsertAudit(audit, dbconn);

                    }

                    if (dt.Rows[0]["THTable"].ToString() != theader.THTable)
                    {
                        boolRecUpdated = true;
                        audit.FieldName = "TEMPLATE TBL";
                        audit.OldValue = dt.Rows[0]["THTable"].ToString();
                        audit.NewValue = theader.THTable;
                        aduitbal.InsertAudit(audit, dbconn);
                    }

                        // Country is compared upper-cased, so any casing of "Singapore" matches.
                        if (accesstoken.Country.ToUpper() == "SINGAPORE")
                        {
                            if (dt.Rows[0]["IsDisabledFileExport"].ToString() != theader.IsDisabledFileExport)
                            {
                                boolRecUpdated = true;
                            }
                        }
                }

                // The DAL update runs only when at least one compared field differed.
                if (boolRecUpdated)
                {
                    theaderdal.UpdatebyID(theader, dbconn, accesstoken.Country.ToUpper());
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (boolinternalconn)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }

                theaderdal = null;
            }
        }


        /// <summary>
        /// Loads all headers; for a Singapore access token whose user is neither SUPPORT nor TSDEV,
        /// in any casing, the table is passed by ref to SQLBAL for filtering keyed on THID, using
        /// the enable_payhis_import setup value.
        /// </summary>
        public DataSet Load(AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet dataset = new DataSet();
            THeaderDAL theaderbal = new THeaderDAL();
            bool boolinternalconn = false;

            try
            {

                if (dbconn == null)
                {
                    boolinternalconn = true;
                    
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }

                DataTable dt = theaderbal.Load(dbconn);

                if (accesstoken.User.UserID.ToUpper() != "SUPPORT" && accesstoken.User.UserID.ToUpper() != "TSDEV")
                {
                    if (accesstoken.Country.ToUpper() == "SINGAPORE")
                    {
                        // SetupBAL and SQLBAL are created without this instance's connection.
                        SetupBAL setupbal = new SetupBAL();

                        string result = setupbal.LoadSetupParam(
                            new ESetup0()
                            {
                                Param = "enable_payhis_import",
                                Category = "ePayroll"
                            }, accesstoken);

                        SQLBAL sqlbal = new SQLBAL();
                        // Only the value "1" after trimming enables the entry, e.g. " 1 " gives
                        // true while "0" or "" gives false; result must not be null because Trim
                        // is called on it.
                        bool isEnabled = result.Trim() == "1" ? true : false;
                        sqlbal.HideCustomizeImportExportFunctionByPLogicName("PAY HISTORY", isEnabled, "THID", ref dt, accesstoken);
                    }
                }


                dataset.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (boolinternalconn)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }

                theaderbal = null;
            }
            return dataset;
        }

        /// <summary>
        /// Fills only THName from the stored row; when the id is not found the object is left
        /// unchanged.
        /// </summary>
        public void LoadSingle(ref THeader theader, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable dt;
            THeaderDAL theaderbal = new THeaderDAL();
            bool boolinternalconn = false;

            try
            {

                if (dbconn == null)
                {
                    boolinternalconn = true;
                   
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }

                dt = theaderbal.LoadbyID(theader, dbconn);

                if (dt.Rows.Count > 0)
                {
                    theader.THName = dt.Rows[0]["THName"].ToString();
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (boolinternalconn)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }

                theaderbal = null;
            }
        }

        /// <summary>
        /// Deletes details and conditions for the header, then the header row, then writes an audit
        /// entry. The transaction is started only when this call opened the connection; with a
        /// caller-supplied connection the caller controls commit and rollback.
        /// </summary>
        public void Delete(THeader theader, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            THeaderDAL theaderbal = new THeaderDAL();
            TDetailDAL tdetail = new TDetailDAL();
            TConditionDAL tcondition = new TConditionDAL();
            bool boolinternalconn = false;

            try
            {

                if (dbconn == null)
                {
                    boolinternalconn = true;
                   
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);

                    dbconn.TransBegin();
                }

                // Detail and condition rows tied to the header are removed before the header row
                // itself.
                tdetail.DeletebyTheaderID(theader, dbconn);
                tcondition.DeletebyTheaderID(theader, dbconn);

                theaderbal.DeletebyID(theader, dbconn);

                AuditBAL aduitbal = new AuditBAL(dbconn);
                Audit audit = new Audit();
                audit.OldValue = "";
                audit.Operation = "DELETE";
                audit.Description = "";
                audit.TranStamp = DateTime.Now;
                audit.User.UserID = accesstoken.User.UserID;
                audit.Empno = "";
                audit.Period.Value = "";
                audit.Cycle.Code = "";
                audit.FieldName = "TEMPLATE NAME [ID: " + theader.THID.ToString() + "]";
                // The audit takes THName from the caller's object, not from the database, so it
                // records whatever name the caller set.
                audit.NewValue = theader.THName;
                audit.TableName = "THeader";               
                aduitbal.InsertAudit(audit, dbconn);

                // Commit happens only after the deletes and the audit insert all succeeded, so
                // they are kept or undone together.
                if (boolinternalconn)
                {
                    dbconn.TransCommit();
                }

            }
            catch (Exception ex)
            {
                // Rollback precedes the rethrow so no partial delete remains when this call owns
                // the transaction.
                if (boolinternalconn)
                {
                    dbconn.TransRollback();
                }

                throw ex;
            }
            finally
            {
                tcondition = null;
                tdetail = null;
                theaderbal = null;
                if (boolinternalconn)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Returns the DAL's list of table names as the single table of a new DataSet.
        /// </summary>
        public DataSet LoadTableName(AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet dataset = new DataSet();
            THeaderDAL theaderbal = new THeaderDAL();
            bool boolinternalconn = false;

            try
            {

                if (dbconn == null)
                {
                    boolinternalconn = true;
                   
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }

                dataset.Tables.Add(theaderbal.LoadtTableName(dbconn));

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (boolinternalconn)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }

                theaderbal = null;
            }
            return dataset;
        }
    }

}
