/*
 * Business-layer operations for payroll scheduler headers and template-table rows, each handing
 * the SQL work to DAL classes over one DbConnect held in zo. Every public method follows the same
 * pattern: if zo is null it creates and opens its own connection, records that with a flag, and in
 * finally closes it and resets zo to null. A connection handed in through the constructor is used
 * as is and left open. Insert, Update and Delete write audit rows through AuditBAL on the same
 * connection. The list loads share a rule that may hide pay-history rows for Singapore users, and
 * LoadSingle expands date placeholders in the stored file name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Each method clears zo only when it created the connection itself. So an instance built with
    /// the parameterless constructor opens a fresh connection on every call, while one built with a
    /// DbConnect reuses that connection across calls.
    /// </summary>
    public class PHeaderBAL : BaseBAL, EpayrollServiceLibrary.IPHeaderBAL
    {
        //
        // Constructors
        //

        public PHeaderBAL()
        {
        }

        /// <summary>
        /// Stores the caller's connection in zo so no method opens its own. The caller then owns
        /// opening, closing and any transaction, and the delete methods neither begin nor commit
        /// one on it.
        /// </summary>
        public PHeaderBAL(DbConnect dbconnect)
            : base(dbconnect)
        {
            this.zo = dbconnect;
        }


        //
        // methods
        //

        public void Insert(ref PHeader pheader, AccessToken accesstoken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            PHeaderDAL phdao = new PHeaderDAL();
            bool flgCreateSQLConnection = false;

            try
            {
                // Only a connection opened here is closed in finally, and the flag records that
                // this call owns it.
                if (zo == null)
                    {
                        flgCreateSQLConnection = true;
                        zo = new DbConnect();
                        zo.OpenConnection(tok);
                    }

                // The header row is written before any audit rows. This method opens no
                // transaction, so whether the insert and its audit rows succeed or fail together
                // depends on any transaction the caller started on a passed-in connection.
                phdao.Insert(pheader, zo);

                // Insert into audit table
                AuditBAL objABAL = new AuditBAL(zo);
                // One Audit object is reused for every entry. Only FieldName and NewValue change
                // between InsertAudit calls, so table, user, time stamp and operation are the same
                // across the whole set.
                Audit objA = new Audit();

                objA.TableName = "PHeader";
                objA.User.UserID = accesstoken.User.UserID;
                objA.TranStamp = DateTime.Now;
                objA.Operation = "INSERT";
                // The first entry carries the header ID in its field name and is written
                // unconditionally. The entries after it are written only when their value is not
                // blank after trimming.
                objA.FieldName = "SCHEDULER NAME" + " [ID: " + pheader.PHID.ToString() + "]";
                objA.NewValue = pheader.PHName;

                objABAL.InsertAudit(objA, zo);

                objA.FieldName = "SCHEDULER FILE NAME";
                objA.NewValue = pheader.PHFileName;

                // A file name made only of spaces counts as blank and produces no audit row.
                if (objA.NewValue.Trim() != string.Empty)
                    objABAL.InsertAudit(objA, zo);

                objA.FieldName = "SCHEDULER LOGIC";
                // The logic is audited by its display name, not by its ID.
                objA.NewValue = pheader.PLogic.PLName;

                if (objA.NewValue.Trim() != string.Empty)
                    objABAL.InsertAudit(objA, zo);

                objA.FieldName = "SCHEDULER RUN";
                objA.NewValue = pheader.PHRun.ToString();

                if (objA.NewValue.Trim() != string.Empty)
                    objABAL.InsertAudit(objA, zo);

                objA.FieldName = "SCHEDULER AUTOMATED";
                objA.NewValue = pheader.PHAutomated.ToString();

                if (objA.NewValue.Trim() != string.Empty)
                    objABAL.InsertAudit(objA, zo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on both success and failure, so a connection opened by this call never
                // outlives it.
                if (flgCreateSQLConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }

                phdao = null;
            }

        }

        /// <summary>
        /// Writes one audit row for each field whose stored value differs from pheader, and calls
        /// the DAL update only when at least one field differs. If no stored row is found, nothing
        /// is audited or updated.
        /// </summary>
        public void Update(PHeader pheader, AccessToken accesstoken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            PHeaderDAL phdao = new PHeaderDAL();
            bool flgCreateSQLConnection = false;
            bool UpdateFlag = false;
            try
            {
                if (zo == null)
                {
                    flgCreateSQLConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(tok);
                }

                // Reads the current row, including PLName, so old values can be compared and the
                // old logic name can be shown in the audit.
                DataTable dSNode = phdao.LoadbyIDwithLogicName(pheader, zo);

                AuditBAL objABAL = new AuditBAL(zo);
                Audit objA = new Audit();
                if (dSNode != null && dSNode.Rows.Count > 0)
                {
                    objA.TableName = "PHeader";
                    objA.User.UserID = accesstoken.User.UserID;
                    objA.TranStamp = DateTime.Now;
                    objA.Operation = "UPDATE";
                    objA.Description = "";

                    // Text fields are compared as case-sensitive strings. ToString on a database
                    // null yields an empty string, so a null stored name differs from any
                    // non-empty new name.
                    if (dSNode.Rows[0]["PHName"].ToString() != pheader.PHName)
                    {
                        UpdateFlag = true;
                        objA.FieldName = "SCHEDULER NAME";
                        objA.OldValue = dSNode.Rows[0]["PHName"].ToString();
                        objA.NewValue = pheader.PHName;

                        objABAL.InsertAudit(objA, zo);
                    }

                    if (dSNode.Rows[0]["PHFileName"].ToString() != pheader.PHFileName)
                    {
                        UpdateFlag = true;
                        objA.FieldName = "SCHEDULER FILE NAME";
                        objA.OldValue = dSNode.Rows[0]["PHFileName"].ToString();
                        objA.NewValue = pheader.PHFileName;

                        objABAL.InsertAudit(objA, zo);
                    }

                    // A logic change is detected by comparing the IDs as strings, but the audit
                    // records the old and new logic names. Example: a stored PLID of 3 against a
                    // new PLID of 5 differs, so the row logs the stored PLName as the old value
                    // and pheader.PLogic.PLName as the new one.
                    if (dSNode.Rows[0]["PLID"].ToString() != pheader.PLogic.PLID.ToString())
                    {
                        UpdateFlag = true;
                        objA.FieldName = "SCHEDULER LOGIC";
                        objA.OldValue = dSNode.Rows[0]["PLName"].ToString();
                        objA.NewValue = pheader.PLogic.PLName;

                        objABAL.InsertAudit(objA, zo);
                    }

                    // Both flags are compared as booleans after the stored text is parsed with
                    // Convert.ToBoolean, which accepts True or False in any case. Only a real
                    // change of value counts, not a difference in spelling.
                    if (Convert.ToBoolean(dSNode.Rows[0]["PHRun"].ToString()) != pheader.PHRun)
                    {
                        UpdateFlag = true;
                        objA.FieldName = "SCHEDULER RUN";
                        objA.OldValue = dSNode.Rows[0]["PHRun"].ToString();
                        objA.NewValue = pheader.PHRun.ToString();

                        objABAL.InsertAudit(objA, zo);
                    }

                    if (Convert.ToBoolean(dSNode.Rows[0]["PHAutomated"].ToString()) != pheader.PHAutomated)
                    {
                        UpdateFlag = true;
                        objA.FieldName = "SCHEDULER AUTOMATED";
                        objA.OldValue = dSNode.Rows[0]["PHAutomated"].ToString();
                        objA.NewValue = pheader.PHAutomated.ToString();

                        objABAL.InsertAudit(objA, zo);
                    }
                }

                // The DAL update runs after all audit rows are written, and only if some field
                // changed.
                if (UpdateFlag)
                {
                    phdao.Update(pheader, zo);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flgCreateSQLConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }

                phdao = null;
            }
        }


        /// <summary>
        /// Wraps the DAL's scheduler detail table for one PHID in a new DataSet.
        /// </summary>
        public DataSet loadScheduler(AccessToken accesstoken, int PHID)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            PHeaderDAL phdao = new PHeaderDAL();
            bool flgCreateSQLConnection = false;

            try
            {
                if (zo == null)
                {
                    flgCreateSQLConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(tok);
                }

                ds.Tables.Add(phdao.getSchedulerDetail(zo, PHID));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flgCreateSQLConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }

                phdao = null;
            }

            return ds;
        }

        /// <summary>
        /// Has the same shape as Load but reads through the DAL's InterfaceLoad query. The table
        /// may be trimmed by the pay-history rule below before it is wrapped in a DataSet.
        /// </summary>
        public DataSet InterfaceLoad(AccessToken accesstoken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            PHeaderDAL phdao = new PHeaderDAL();
            bool flgCreateSQLConnection = false;

            try
            {
                if (zo == null)
                {
                    flgCreateSQLConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(tok);
                }

                DataTable dt = phdao.InterfaceLoad(zo);

                // The rule applies only when the user ID is neither SUPPORT nor TSDEV and the
                // country is Singapore. All three values are compared after ToUpper, so case does
                // not matter. Any other user gets the table unchanged.
                if(accesstoken.User.UserID.ToUpper() != "SUPPORT" && accesstoken.User.UserID.ToUpper() != "TSDEV" && accesstoken.Country.ToUpper() == "SINGAPORE")
                {
                    var setupBAL = new SetupBAL();
                    var setupdatavalue = setupBAL.LoadSetupParam(new ESetup0() { Param = "enable_payhis_import", Category = "ePayroll" }, accesstoken);

                    var sqlBAL = new SQLBAL();
                    // The setup flag counts as enabled only when its trimmed value is exactly "1";
                    // any other value passes false.
                    var enablepayhisimport = setupdatavalue.Trim() == "1" ? true : false;
                    // dt is passed by ref, so the helper may change or replace the table that is
                    // added to the DataSet. "PHID" is the column name passed to it for these
                    // header rows.
                    sqlBAL.HideCustomizeImportExportFunctionByPLogicName("PAY HISTORY", enablepayhisimport, "PHID", ref dt, accesstoken);
                }

                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flgCreateSQLConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }

                phdao = null;
            }

            return ds;
        }

        public DataSet Load(AccessToken accesstoken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            PHeaderDAL phdao = new PHeaderDAL();
            bool flgCreateSQLConnection = false;

            try
            {
                if (zo == null)
                {
                    flgCreateSQLConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(tok);
                }

                DataTable dt = phdao.Load(zo);

                // Same pay-history rule as in InterfaceLoad, applied to the full header list.
                if(accesstoken.User.UserID.ToUpper() != "SUPPORT" && accesstoken.User.UserID.ToUpper() != "TSDEV" && accesstoken.Country.ToUpper() == "SINGAPORE")
                {
                    var setupBAL = new SetupBAL();
                    var setupdatavalue = setupBAL.LoadSetupParam(new ESetup0() { Param = "enable_payhis_import", Category = "ePayroll" }, accesstoken);

                    var sqlBAL = new SQLBAL();
                    var enablepayhisimport = setupdatavalue.Trim() == "1" ? true : false;
                    sqlBAL.HideCustomizeImportExportFunctionByPLogicName("PAY HISTORY", enablepayhisimport, "PHID", ref dt, accesstoken);
                }

                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flgCreateSQLConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }

                phdao = null;
            }

            return ds;
        }

        public DataSet LoadbyRun(PHeader pheader, AccessToken accesstoken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            PHeaderDAL phdao = new PHeaderDAL();
            bool flgCreateSQLConnection = false;

            try
            {
                if (zo == null)
                {
                    flgCreateSQLConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(tok);
                }

                // This empty table is always replaced by one of the two DAL results below.
                DataTable dt = new DataTable();

                // PHName is used here as a selector, not a name: exactly "R" picks the DAL's
                // LoadbyRun, and any other value picks LoadbyRunE.
                if (pheader.PHName == "R")
                {
                    dt = phdao.LoadbyRun(pheader, zo);
                }
                else
                {
                    dt = phdao.LoadbyRunE(pheader, zo);
                }

                // Same pay-history rule as in Load, applied after the run-based query.
                if(accesstoken.User.UserID.ToUpper() != "SUPPORT" && accesstoken.User.UserID.ToUpper() != "TSDEV" && accesstoken.Country.ToUpper() == "SINGAPORE")
                {
                    var setupBAL = new SetupBAL();
                    var setupdatavalue = setupBAL.LoadSetupParam(new ESetup0() { Param = "enable_payhis_import", Category = "ePayroll" }, accesstoken);

                    var sqlBAL = new SQLBAL();
                    var enablepayhisimport = setupdatavalue.Trim() == "1" ? true : false;
                    sqlBAL.HideCustomizeImportExportFunctionByPLogicName("PAY HISTORY", enablepayhisimport, "PHID", ref dt, accesstoken);
                }

                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flgCreateSQLConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }

                phdao = null;
            }

            return ds;
        }

        /// <summary>
        /// Loads the document-name, period and cycle table from TableRefDAL with no user filter;
        /// LoadDocumentAndPeriodAndCycleByUserID is the per-user variant.
        /// </summary>
        public DataSet LoadDocumentAndPeriodAndCycle(AccessToken accesstoken)
        {
            DataSet ds = new DataSet();
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            TableRefDAL SNodeDAOSQLServer = new TableRefDAL();
            bool flgCreateSQLConnection = false;

            try
            {
                if (zo == null)
                {
                    flgCreateSQLConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(tok);
                }

                ds.Tables.Add(SNodeDAOSQLServer.GetDocumentNameAndPeriodAndCycle(zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flgCreateSQLConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }

                SNodeDAOSQLServer = null;
            }

            return ds;
        }

        /// <summary>
        /// Fills pheader from the header row found by the DAL, expands any date placeholder in its
        /// file name, then looks up the logic name. Throws "No Data" when no header row exists, and
        /// in that case the logic lookup is skipped.
        /// </summary>
        public void LoadSingle(ref PHeader pheader, AccessToken accesstoken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable dt;
            PHeaderDAL phdao = new PHeaderDAL();
            PLogicDAL pldao = new PLogicDAL();
            bool flgCreateSQLConnection = false;
 
            try
            {
               if (zo == null)
                {
                    flgCreateSQLConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(tok);
                }

                dt = phdao.Load(pheader, zo);

                if (dt.Rows.Count > 0)
                {
                    pheader.PHName  = dt.Rows[0]["PHName"].ToString();
                    pheader.PHAutomated = Convert.ToBoolean(dt.Rows[0]["PHAutomated"]);
                    pheader.PHFileName = dt.Rows[0]["PHFileName"].ToString();
                    // CUSTOMIZE_COMPANY is set before the placeholder check because
                    // CheckForLoadSingleDateFormat reads it to choose its branch.
                    pheader.CUSTOMIZE_COMPANY = accesstoken.Customize_Company;

                    // The longer placeholder is checked first. Once it is replaced, the name no
                    // longer contains YYYYMMDD and the second check is skipped. In the reverse
                    // order, only the date part would be replaced and HHMM would stay in the name.
                    if(pheader.PHFileName.Contains("YYYYMMDDHHMM"))
                    {
                        CheckForLoadSingleDateFormat(ref pheader, "YYYYMMDDHHMM");
                    }
                    if(pheader.PHFileName.Contains("YYYYMMDD"))
                    {
                        CheckForLoadSingleDateFormat(ref pheader, "YYYYMMDD");
                    }

                    pheader.PHRun = Convert.ToBoolean(dt.Rows[0]["PHRUN"]);
                    // PLID is copied into PLogic so that the PLogicDAL.LoadSingle call below can
                    // find the logic row.
                    pheader.PLogic.PLID = Convert.ToInt32(dt.Rows[0]["PLID"]);
                }
                else
                {
                    throw new Exception("No Data");
                }

                // If no logic row is found, PLName keeps whatever value pheader already had.
                dt = pldao.LoadSingle(pheader.PLogic, zo);

                if (dt.Rows.Count > 0)
                {
                    pheader.PLogic.PLName = dt.Rows[0]["PLName"].ToString();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flgCreateSQLConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }

                phdao = null;
            }
        }

        /// <summary>
        /// For one specific company and scheduler name, it looks for an existing file in the
        /// configured directory. For all others, it substitutes the current local date into the
        /// placeholder, adding the time for the longer format.
        /// </summary>
        private void CheckForLoadSingleDateFormat(ref PHeader pheader, string dateFormat)
        {
            if(pheader.CUSTOMIZE_COMPANY == "LORREVEX" && pheader.PHName == "EMPLOYEE RECURRING ALLOWANCES FROM REWARDZ"){
                string filePath = pheader.PHFileName;
                // The directory keeps its trailing backslash so the found file name can be
                // appended to it directly.
                int fileIndex = filePath.LastIndexOf("\\");
                string directory = filePath.Substring(0, fileIndex) + "\\";
                // (dateFormat + ".xls")[0] is the single character 'Y', so the search prefix is
                // the file name up to its first 'Y'. Example: payYYYYMMDD.xls gives pay, while
                // PAYYYYYMMDD.xls gives PA.
                string fileName = filePath.Substring(fileIndex + 1).Split((dateFormat + ".xls")[0])[0];
                // If no file matches, the returned name is empty and PHFileName becomes just the
                // directory path.
                string fileNameReplaced = CheckForMatchingFiles(directory, fileName, dateFormat);
                pheader.PHFileName = directory + fileNameReplaced;
            }else{
                // Builds the date as year followed by month and day padded to two digits, so month
                // 3 becomes 03. Hour runs from 0 to 23, so the long format appends a 24-hour hour
                // and minute.
                string dateTimeToday = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0') + DateTime.Now.Day.ToString().PadLeft(2, '0');

                if(dateFormat == "YYYYMMDDHHMM"){
                    dateTimeToday = dateTimeToday + DateTime.Now.Hour.ToString().PadLeft(2, '0') + DateTime.Now.Minute.ToString().PadLeft(2, '0');
                }

                // Replace swaps every occurrence of the placeholder, not just the first.
                pheader.PHFileName = pheader.PHFileName.Replace(dateFormat, dateTimeToday);
            }
        }

        /// <summary>
        /// Returns the name, with extension, of the first file in GetFiles order whose base name
        /// contains searchString and has a run of as many digits as the format has characters: 8
        /// for YYYYMMDD, 12 for YYYYMMDDHHMM. Returns an empty string when no file matches.
        /// </summary>
        private static string CheckForMatchingFiles(
            string path,
            string searchString,
            string dateFormat
        ){
            //Declaration
            string FoundFileName = string.Empty;
            // The pattern is unanchored, so a 12-digit stamp also satisfies the 8-digit search.
            System.Text.RegularExpressions.Regex _yearMonthRegEx = new System.Text.RegularExpressions.Regex(@"\d{" + dateFormat.Length.ToString() + "}");
            System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(path);
            System.IO.FileInfo[] arrInfo = dirInfo.GetFiles();

            //Logic
            foreach (System.IO.FileInfo fileInfo in arrInfo) {
                string fileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(fileInfo.Name);

                if (fileNameWithoutExtension.Contains(searchString)) {
                    if (_yearMonthRegEx.IsMatch(fileNameWithoutExtension)) {
                        FoundFileName = fileInfo.Name;
                        break;
                    }
                }
            }

            return FoundFileName;
        }

        /// <summary>
        /// Deletes the header's detail rows, then the header, then writes a DELETE audit row. When
        /// this call opened the connection, all three steps run in one transaction that is
        /// committed at the end or rolled back on any exception.
        /// </summary>
        public void Delete(PHeader pheader, AccessToken accesstoken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            PHeaderDAL phdao = new PHeaderDAL();
            PDetailDAL pddao = new PDetailDAL();
            bool flgCreateSQLConnection = false;

            try
            {
                if (zo == null)
                {
                    flgCreateSQLConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(tok);
                    // The transaction is started only on a connection opened here; with a
                    // passed-in connection, the caller controls commit and rollback.
                    zo.TransBegin();
                }

                pddao.Delete(pheader, zo);
                phdao.Delete(pheader, zo);

                AuditBAL objABAL = new AuditBAL(zo);
                Audit objA = new Audit();

                // The audit records the deleted header's name as NewValue with an empty OldValue,
                // keyed by its ID in FieldName, the same shape Insert uses for its first entry.
                objA.OldValue = "";
                objA.Operation = "DELETE";
                objA.Description = "";
                objA.TranStamp = DateTime.Now;
                objA.User.UserID = accesstoken.User.UserID;
                objA.Empno = "";
                objA.Period.Value = "";
                objA.Cycle.Code = "";
                objA.FieldName = "SCHEDULER NAME" + " [ID: " + pheader.PHID.ToString() + "]";
                objA.NewValue = pheader.PHName;
                objA.TableName = "PHeader";

                objABAL.InsertAudit(objA, zo);

                if (flgCreateSQLConnection)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (flgCreateSQLConnection)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                pddao = null;
                phdao = null;

                if (flgCreateSQLConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        #region TEMPLATE_TABLE

        /// <summary>
        /// Wraps the DAL's template-table result for obj in a DataSet.
        /// </summary>
        public DataSet LoadTemplateHeader(TEMPLATE_TABLE obj, AccessToken accesstoken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            PHeaderDAL dao = new PHeaderDAL();
            DataSet ds = new DataSet();
            bool flgCreateSQLConnection = false;

            try
            {
                if (zo == null)
                {
                    flgCreateSQLConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(tok);
                }

                ds.Tables.Add(dao.LoadTemplateTable(obj, zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flgCreateSQLConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }

                dao = null;
            }

            return ds;
        }

        /// <summary>
        /// Inserts each template-table entry only if LoadDataByTableAndColumn returns 0 for it, so
        /// entries already present are skipped. No transaction is opened, so this method does not
        /// roll back rows inserted before a failure.
        /// </summary>
        public void InsertTemplateHeader(List<TEMPLATE_TABLE> listObj, AccessToken accesstoken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            PHeaderDAL dao = new PHeaderDAL();
            bool flgCreateSQLConnection = false;

            try
            {
                if (zo == null)
                {
                    flgCreateSQLConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(tok);
                }

                for (int i = 0; i < listObj.Count; i++)
                {
                    if (dao.LoadDataByTableAndColumn(listObj[i], zo) == 0)
                    {
                        dao.InsertTemplateTable(listObj[i], zo);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flgCreateSQLConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }

                dao = null;
            }
        }

        /// <summary>
        /// Updates every entry in list order, with no existence check and no transaction of its
        /// own.
        /// </summary>
        public void UpdateTemplateHeader(List<TEMPLATE_TABLE> listObj, AccessToken accesstoken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            PHeaderDAL dao = new PHeaderDAL();
            bool flgCreateSQLConnection = false;

            try
            {
                if (zo == null)
                {
                    flgCreateSQLConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(tok);
                }

                for (int i = 0; i < listObj.Count; i++)
                {

                    dao.UpdateTemplateTable(listObj[i], zo);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flgCreateSQLConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }

                dao = null;
            }
        }

        /// <summary>
        /// Removes the template-table rows for obj's template ID, inside a transaction when this
        /// call opened the connection.
        /// </summary>
        public void DeleteByTemplateID(BO.TEMPLATE_TABLE obj, AccessToken accesstoken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            PHeaderDAL dao = new PHeaderDAL();
            bool flgCreateSQLConnection = false;

            try
            {
                if (zo == null)
                {
                    flgCreateSQLConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(tok);
                    zo.TransBegin();
                }

                dao.DeleteTemplateTableByTemplateID(obj, zo);

                if (flgCreateSQLConnection)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (flgCreateSQLConnection)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                dao = null;

                if (flgCreateSQLConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Deletes template-table entries one by one unless their table and column are referenced
        /// in TDetail. A message line is collected for each referenced entry and returned in
        /// erroObj.ERROR_MSG1.
        /// </summary>
        public void DeleteByAutoID(List<TEMPLATE_TABLE> listObj, ref ERROR_OBJ erroObj, AccessToken accesstoken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            PHeaderDAL dao = new PHeaderDAL();
            bool flgCreateSQLConnection = false;

            SQLDAL sqldao = new SQLDAL();
            List<Search> listSearch = new List<Search>();
            Search objSearch = new Search();
            bool Found = false;
            string char_msg1 = string.Empty;
            try
            {
                if (zo == null)
                {
                    flgCreateSQLConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(tok);
                    zo.TransBegin();
                }

                for (int i = 0; i < listObj.Count; i++)
                {
                    // Each entry gets a fresh search list with two criteria, table name and column
                    // name, which are checked against TDetail.
                    objSearch = new Search();
                    listSearch = new List<Search>();
                    objSearch.SearchType = "TDTABLENAME";
                    objSearch.SearchParam = listObj[i].TABLE_NAME;
                    listSearch.Add(objSearch);

                    objSearch = new Search();
                    objSearch.SearchType = "TDCOLUMNNAME";
                    objSearch.SearchParam = listObj[i].TABLE_COLUMN;
                    listSearch.Add(objSearch);

                    Found = sqldao.HasRecord(zo, listSearch, "TDetail");

                    if (Found == true)
                    {
                        // The line number is the entry's 1-based position in listObj, and each
                        // message starts with a line break.
                        char_msg1 += "\r\nLine " + (i + 1).ToString() + " Column[" + listObj[i].TABLE_COLUMN + "] - already used in template..";
                    }
                    else
                    {
                        if (char_msg1 == string.Empty)
                        {
                            dao.DeleteTemplateTableByID(listObj[i], zo);
                        }
                    }
                }

                // The commit happens even when messages were collected, so entries deleted before
                // the first conflict remain deleted.
                if (flgCreateSQLConnection)
                {
                    zo.TransCommit();
                }

                // Set only when the loop completes; it is empty when no entry was found in
                // TDetail.
                erroObj.ERROR_MSG1 = char_msg1;
            }
            catch (Exception ex)
            {
                if (flgCreateSQLConnection)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                dao = null;

                if (flgCreateSQLConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        #endregion TEMPLATE_TABLE

        /// <summary>
        /// Same as LoadDocumentAndPeriodAndCycle, but passes UserID to the TableRefDAL overload.
        /// </summary>
        public DataSet LoadDocumentAndPeriodAndCycleByUserID(string UserID,AccessToken accesstoken)
        {
            DataSet ds = new DataSet();
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            TableRefDAL SNodeDAOSQLServer = new TableRefDAL();
            bool flgCreateSQLConnection = false;

            try
            {
                if (zo == null)
                {
                    flgCreateSQLConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(tok);
                }

                ds.Tables.Add(SNodeDAOSQLServer.GetDocumentNameAndPeriodAndCycle(UserID,zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flgCreateSQLConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }

                SNodeDAOSQLServer = null;
            }

            return ds;
        }
    }
}
