/*
 * Manages scheduler detail rows for a payroll header: it inserts, updates, deletes and loads them
 * through PDetailDAL and writes field-level audit records through AuditBAL on the same connection.
 * The insert, update, load and delete methods share one pattern. If zo is null, the method opens a
 * new DbConnect from the access token, runs its DAL calls, then closes and clears that connection
 * in finally. When zo was set through the constructor, it is reused and left open for the caller.
 * Update and Delete read the stored row first, so they can compare or record the old values. A
 * separate helper rewrites fixed-width text files in place.
 */
namespace Lorrerex.eSolution.ePayroll.BAL
{
    using System.IO;
    using System.Data;
    using System;
    using Lorrerex.eSolution.ePayroll.BO;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.ePayroll.DAL;
    using EpayrollServiceLibrary;

	public partial class PDetailBAL : BaseBAL, IPDetailBAL
    {
        string ftpIpAddress = string.Empty;
        string ftpUser = string.Empty;
        string ftpPassword = string.Empty;
        string ftpLocation = string.Empty;
        string ftpPort = string.Empty;

        bool HasTerminated = false;
        bool bInvalid = false;
        bool HasError = false;

        public PDetailBAL()
        {
        }

        /// <summary>
        /// Passing a connection here makes every method reuse it, so several calls can share one
        /// connection, and the methods never close it themselves.
        /// </summary>
        public PDetailBAL(DbConnect dbconnect)
            : base(dbconnect)
        {
            zo = dbconnect;
        }

        public void Insert(ref PDetail PDetail, AccessToken accesstoken)
        {
            // The token is built even when zo is already set, although it is only used to open a
            // local connection.
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            PDetailDAL PDetailObj = new PDetailDAL();
            bool IsLocal = false;
            try
            {
                // IsLocal records that this call owns the connection, so finally closes only a
                // connection this method opened and resets zo to null, leaving the next call to
                // open its own.
                if (zo == null)
                {
                    IsLocal = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }
                PDetailObj.Insert(PDetail, zo);

                // One Audit object is reused for every field. Each InsertAudit call writes the
                // current FieldName and NewValue, so TableName, user, timestamp and operation are
                // set once and shared.
                AuditBAL auditBAL = new AuditBAL(zo);
                Audit audit = new Audit();
                audit.TableName = "PDetail";
                audit.User.UserID = accesstoken.User.UserID;
                audit.TranStamp = System.DateTime.Now;
                audit.Operation = "INSERT";
                audit.FieldName = "SCHEDULER DTL ID - SCHEDULER HEADER ID";
                // PDID is read after the DAL insert, so it holds whatever the insert left on the
                // object, joined with the header ID as "PDID - PHID".
                audit.NewValue = PDetail.PDID.ToString() + " - " + PDetail.PHeader.PHID.ToString();
                auditBAL.InsertAudit(audit, zo);
                audit.FieldName = "SCHEDULER DTL RUN";
                audit.NewValue = PDetail.PDRun.ToString();
                auditBAL.InsertAudit(audit, zo);
                audit.FieldName = "SCHEDULER DTL AUTOMATED";
                audit.NewValue = PDetail.PDAutomated.ToString();
                auditBAL.InsertAudit(audit, zo);

                
                // The table name and template name are audited only when they are non-blank after
                // trimming, while the run and automated flags are always recorded.
                audit.FieldName = "SCHEDULER DLT TBL NAME";
                audit.NewValue = PDetail.PDExternalTableName.ToString();
                if (audit.NewValue.Trim() != string.Empty)
                    auditBAL.InsertAudit(audit, zo);

                audit.FieldName = "SCHEDULER TEMPLATE";
                audit.NewValue = PDetail.TCondition.TCName.ToString();
                if (audit.NewValue.Trim() != string.Empty)
                    auditBAL.InsertAudit(audit, zo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsLocal)
                {
                    zo.CloseConnection();
                    zo = null;
                }
                PDetailObj = null;
            }
        }

        public void Update(PDetail PDetail, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            PDetailDAL PDetailObj = new PDetailDAL();
            bool IsLocal = false;
            bool IsAudit = false;
            try
            {
                if (zo == null)
                {
                    IsLocal = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }
                // The stored row is loaded before any write so its values can serve as OldValue in
                // the audit records.
                DataTable dt = PDetailObj.LoadbyPrimary(PDetail, zo);

                AuditBAL auditBAL = new AuditBAL(zo);
                Audit audit = new Audit();

                // If no stored row is found, IsAudit stays false, so no audit is written and the
                // update below is skipped.
                if (dt != null && dt.Rows.Count > 0)
                {
                    audit.TableName = "PDetail";
                    audit.User.UserID = accesstoken.User.UserID;
                    audit.TranStamp = System.DateTime.Now;
                    audit.Operation = "UPDATE";
                    audit.Description = "";

                    // The IDs are compared as strings. For example, a stored TCID of 3 against a
                    // new TCID of 5 logs the stored "Template" column as the old value and the new
                    // TCName as the new value.
                    if ((dt.Rows[0]["TCID"].ToString() != PDetail.TCondition.TCID.ToString()))
                    {
                        IsAudit = true;
                        audit.FieldName = "SCHEDULER TEMPLATE NAME";                        
                        audit.OldValue = dt.Rows[0]["Template"].ToString();
                        audit.NewValue = PDetail.TCondition.TCName.ToString();
                        auditBAL.InsertAudit(audit, zo);
                    }

                    if (dt.Rows[0]["PDExternalTableName"].ToString() != PDetail.PDExternalTableName)
                    {
                        IsAudit = true;
                        audit.FieldName = "SCHEDULER DTL TBL NAME";                        
                        audit.OldValue = dt.Rows[0]["PDExternalTableName"].ToString();
                        audit.NewValue = PDetail.PDExternalTableName;
                        auditBAL.InsertAudit(audit, zo);
                    }

                    // The stored flag is turned into text and parsed back with Convert.ToBoolean
                    // so it can be compared with the object's bool. The column must hold a value,
                    // because a null column becomes an empty string, which Convert.ToBoolean
                    // rejects.
                    if ((Convert.ToBoolean(dt.Rows[0]["PDRun"].ToString())) != PDetail.PDRun)
                    {
                        IsAudit = true;
                        audit.FieldName = "SCHEDULER DTL RUN";                        
                        audit.OldValue = dt.Rows[0]["PDRun"].ToString();
                        audit.NewValue = PDetail.PDRun.ToString();
                        auditBAL.InsertAudit(audit, zo);
                    }

                    if ((Convert.ToBoolean(dt.Rows[0]["PDAutomated"].ToString())) != PDetail.PDAutomated)
                    {
                        IsAudit = true;
                        audit.FieldName = "SCHEDULER DTL AUTOMATED";                        
                        audit.OldValue = dt.Rows[0]["PDAutomated"].ToString();
                        audit.NewValue = PDetail.PDAutomated.ToString();
                        auditBAL.InsertAudit(audit, zo);
                    }

                  
                }


                // The DAL update runs only when at least one of the four compared fields changed,
                // so saving an unchanged detail writes nothing. A change confined to fields not
                // compared here does not trigger a write.
                if (IsAudit)
                {
                    PDetailObj.Update(PDetail, zo);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsLocal)
                {
                    zo.CloseConnection();
                    zo = null;
                }
                PDetailObj = null;
            }
               
        }

        public DataSet Load(AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet dataset = new DataSet();
            PDetailDAL PDetailObj = new PDetailDAL();
            bool IsLocal = false;
            try
            {
                if (zo == null)
                {
                    IsLocal = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }
                // The DAL table becomes the single table of a new DataSet, so callers always
                // receive a DataSet even though only one table is loaded.
                dataset.Tables.Add(PDetailObj.Load(zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsLocal)
                {
                    zo.CloseConnection();
                    zo = null;
                }
                PDetailObj = null;
            }
            return dataset;
        }

        public DataSet LoadbyPHeader(PHeader PHeader, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            PDetailDAL PDetailObj = new PDetailDAL();
            bool IsLocal = false;
            DataSet dataset = new DataSet();
            try
            {
                if (zo == null)
                {
                    IsLocal = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }
                // Same wrapping as Load, but the DAL query is limited to the details of the given
                // header.
                dataset.Tables.Add(PDetailObj.Load(PHeader, zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsLocal)
                {
                    zo.CloseConnection();
                    zo = null;
                }
                PDetailObj = null;
            }
            return dataset;
        }

        public DataSet LoadInDepthDataSet(PHeader PHeader, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            PDetailDAL PDetailObj = new PDetailDAL();
            bool IsLocal = false;
            DataSet dataset = new DataSet();
            try
            {
                if (zo == null)
                {
                    IsLocal = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }
                // Returns the in-depth rows as a raw table, while LoadInDepth below turns the same
                // query into PDetail objects on the header.
                dataset.Tables.Add(PDetailObj.LoadInDepth(PHeader, zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsLocal)
                {
                    zo.CloseConnection();
                    zo = null;
                }
                PDetailObj = null;
            }
            return dataset;
        }

        public void LoadInDepth(ref PHeader pheader, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable dt;
            PDetailDAL PDetailObj = new PDetailDAL();
            bool IsLocal = false;
            try
            {
                if (zo == null)
                {
                    IsLocal = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }
                // If the query throws, the exception is rethrown, so the code after finally runs
                // only once dt holds the result and the connection is already closed.
                dt = PDetailObj.LoadInDepth(pheader, zo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsLocal)
                {
                    zo.CloseConnection();
                    zo = null;
                }
                PDetailObj = null;
            }
            // Each row becomes a PDetail built from pheader and is appended to pheader.PDetail.
            // Existing entries are kept, so calling this twice on the same header adds the rows
            // again. Columns read with Convert.ToInt32 or Convert.ToBoolean must not be null,
            // since Convert throws on DBNull.
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    PDetail pdetail = new PDetail(pheader);
                    pdetail.PDID = Convert.ToInt32(dt.Rows[i]["PDID"]);
                    pdetail.PDAutomated = Convert.ToBoolean(dt.Rows[i]["PDAutomated"]);
                    pdetail.PDRun = Convert.ToBoolean(dt.Rows[i]["PDRun"]);
                    pdetail.PDExternalTableName = dt.Rows[i]["PDExternalTableName"].ToString();
                    pdetail.TCondition.TCID = Convert.ToInt32(dt.Rows[i]["TCID"]);
                    pdetail.TCondition.TCName = dt.Rows[i]["TCName"].ToString();
                    pdetail.TCondition.Value = dt.Rows[i]["Condition"].ToString();
                    pdetail.TCondition.THeader.THID = Convert.ToInt32(dt.Rows[i]["THID"]);
                    pdetail.TCondition.THeader.THName = dt.Rows[i]["THName"].ToString();
                    pheader.PDetail.Add(pdetail);
                }
            }
        }

        public void Delete(PDetail PDetail, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            PDetailDAL PDetailObj = new PDetailDAL();
            bool IsLocal = false;
            try
            {
                if (zo == null)
                {
                    IsLocal = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }
                // The row is read before the delete so its values can still be audited after the
                // record is gone.
                DataTable dt = PDetailObj.LoadbyPrimary(PDetail, zo);
                AuditBAL auditBAL = new AuditBAL(zo);
                Lorrerex.eSolution.ePayroll.BO.Audit audit = new ePayroll.BO.Audit();

                // The delete runs before the audit writes, so the audit records describe a row
                // already removed in this same call.
                PDetailObj.Delete(PDetail, zo);

                if (dt != null && dt.Rows.Count > 0)
                {
                    audit.TableName = "PDetail";
                    audit.Operation = "DELETE";
                    audit.Description = "";
                    audit.TranStamp = DateTime.Now;
                    audit.User.UserID = accesstoken.User.UserID;

                    // Deletes set only NewValue, which holds the removed value, and blank values
                    // are skipped.
                    audit.FieldName = "SCHEDULER TEMPLATE NAME";
                    audit.NewValue = dt.Rows[0]["Template"].ToString();
                    if (audit.NewValue.Trim() != string.Empty)
                        auditBAL.InsertAudit(audit, zo);

                    // PDID is put into the field name so the deleted detail can be identified from
                    // its audit entries.
                    audit.FieldName = "SCHEDULER DTL TBL NAME [ID: " + PDetail.PDID.ToString() + "]";
                    audit.NewValue = dt.Rows[0]["PDExternalTableName"].ToString();
                    if (audit.NewValue.Trim() != string.Empty)
                        auditBAL.InsertAudit(audit, zo);

                    audit.FieldName = "SCHEDULER DTL RUN";
                    audit.NewValue = dt.Rows[0]["PDRun"].ToString();
                    if (audit.NewValue.Trim() != string.Empty)
                        auditBAL.InsertAudit(audit, zo);

                    audit.FieldName = "SCHEDULER DTL AUTOMATED";
                    audit.NewValue = dt.Rows[0]["PDAutomated"].ToString();
                    if (audit.NewValue.Trim() != string.Empty)
                        auditBAL.InsertAudit(audit, zo);

                  
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                PDetailObj = null;
                if (IsLocal)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Rewrites the file in place, keeping only lines of at least 120 characters and reducing
        /// each to four 8-character slices.
        /// </summary>
        public bool TransformTextFileAngkasa(string filePath)
        {
            bool status = false;
            // All lines are read into memory first, because the StreamWriter opened with append
            // set to false truncates this same file.
            string[] originalLines = System.IO.File.ReadAllLines(filePath);

            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(filePath, false))
            {
                foreach (string line in originalLines)
                {
                    // Lines shorter than 120 characters are dropped from the output entirely
                    // rather than copied unchanged.
                    if (line.Length >= 120)
                    {
                        // Slices start at offsets 0, 36, 44 and 108, and each is 8 characters
                        // long. A 120-character line becomes a 32-character line built from
                        // characters 0–7, 36–51 (two adjacent slices) and 108–115. Characters
                        // 8–35, 52–107 and 116 onward are discarded.
                        string firstChar = line.Substring(0, 8);
                        string secondChar = line.Substring((36), 8);
                        string thirdChar = line.Substring((44), 8);
                        string sixthChar = line.Substring((108), 8);

                        string newLine = firstChar + secondChar + thirdChar + sixthChar;
                        sw.WriteLine(newLine);
                    }
                }
            }


            return status;
        }
    }
}
