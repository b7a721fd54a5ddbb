/*
 * Saves free-field data for one employee: per-employee free-field values, the shared free-field
 * captions and the employee's misc values, and writes audit rows for what changed. Each public
 * method reuses the instance's dataObj connection when one is already open, or opens its own and
 * closes it in finally. SaveFreeField, UpdateFreeFieldFromReportCode and AuditUpdateFreeField
 * begin and commit a transaction only when they opened the connection themselves. When
 * AuditUpdateFreeField runs inside SaveFreeField, it therefore writes inside the caller's
 * transaction. Both save methods load the stored values before writing, so the audit calls compare
 * against the data as it was before the update.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;

using System.Xml.Linq;

using System.Reflection;
using System.Collections.Generic;
using System.Data.SqlClient;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

using FlexCel.Core;
using FlexCel.Report;
using Lorrerex.eSolution.ePayroll.BAL;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Summary description for EmployeeBAL.
    /// </summary>
    public partial class EmployeeBAL : BaseBAL, EpayrollServiceLibrary.IEmployeeBAL, IDisposable
    {
        /// <summary>
        /// Audits, then saves, one employee's free-field values. The employee number comes only
        /// from the first list item, so every item is assumed to belong to that employee, and an
        /// empty list throws ArgumentOutOfRangeException at index 0. No transaction is begun here,
        /// so the saves are only grouped when the caller has already opened one on dataObj.
        /// </summary>
        public void SaveEmpFreeField(List<EmpFreeField> listEmpFf, string _period, string _cycle, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            EmpFreeFieldDAL objdalEmpFreeField = new EmpFreeFieldDAL();
            bool isInitDB = false;
            List<EmpFreeField> objListOld = new List<EmpFreeField>();
            Employee objEmp = new Employee();
            try
            {
                // A null dataObj means no caller owns a connection. This call opens one and
                // records that it owns it, so the finally block closes only a connection opened
                // here.
                if (dataObj == null)
                {
                    base.OpenDB(dbToken);

                    isInitDB = true;
                }

                objEmp.No = listEmpFf[0].EmpNo.ToString();
                // The loaded list is passed as the old values to the audit call below. The load
                // must therefore run before the save loop overwrites the stored rows.
                objListOld = this.LoadEmpFreeField(objEmp, accesstoken);

                this.AuditUpdateEmpFreeField(listEmpFf, objListOld, _period, _cycle, accesstoken, dbToken);

                for (int i = 0; i < listEmpFf.Count; i++)
                {
                    // Items are written in list order through the shared dataObj connection.
                    objdalEmpFreeField.SaveOrUpdateEmpFreeField(listEmpFf[i], dataObj);
                }
            }
            catch (Exception objErr)
            {
                throw objErr;
            }
            finally
            {
                // Only a connection opened by this call is closed. A caller's connection stays
                // open for the caller's later work.
                if (isInitDB)
                {
                    base.CloseDB();
                }
                objdalEmpFreeField = null;
            }
        }

        /// <summary>
        /// Checks the mandatory misc values, audits and updates each free-field caption, then
        /// audits and writes the employee's misc values. All of this runs in one transaction when
        /// this call opens the connection. The mode flags on empmisObj pick one of three field
        /// groups: IsDescAndIndicator selects the CHAR fields, else IsCodeAndDescription selects
        /// the CODE fields, else the DATE and NUMERIC fields are used. If both flags are set,
        /// IsDescAndIndicator wins.
        /// </summary>
        public void SaveFreeField(List<FreeField> listObj, EmployeeMisc empmisObj,AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            FreeFieldDAL objdalFreeField = new FreeFieldDAL();
            EmpMiscDAL objdalEmpMisc = new EmpMiscDAL();
            CategoryDAL objdalCategory = new CategoryDAL();
            ReportCodeMasterDAL objdalReportCodeMaster = new ReportCodeMasterDAL();
            MandatoryFieldDAL objdalMandatoryField = new MandatoryFieldDAL();
            PromptDAL objdalPrompt = new PromptDAL();

            bool isInitDB = false;

            try
            {
                if (dataObj == null)
                {
                    base.OpenDB(dbToken);
                    isInitDB = true;
                    // The transaction is begun only when this call opened the connection. With a
                    // caller-owned dataObj, committing is left to the caller.
                    dataObj.TransBegin();
                }

                // Setting this to 20 makes the later Display_count == 20 checks run both the Min
                // and the Max update for the chosen group.
                empmisObj.Display_count = 20;
                // Loads the mandatory-field rules for EMPMISC. Column 1 holds the control field
                // name, which is compared after trimming and upper-casing. Column 2 holds the
                // label that is added to the error text when that field is empty.
                DataTable dt = objdalMandatoryField.Load("EMPMISC", dataObj);//ePayroll360 Stage 7,8
                string arrLblName = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        // Only rules for the active group are checked; for example, a CHAR rule is
                        // ignored in date/numeric mode. A text field counts as missing when its
                        // trimmed value is empty.
                        if (empmisObj.IsDescAndIndicator)
                        {
                            // Example: rule rows (CHAR2, Grade) and (CHAR5, Site), with CHAR2 = "
                            // " and CHAR5 = "X", leave arrLblName = "Grade\r\n". A rule naming a
                            // field outside CHAR1 to CHAR10 matches no branch and is skipped.
                            if (dt.Rows[j][1].ToString().Trim().ToUpper() == "CHAR1" && empmisObj.CHAR1.Trim() == string.Empty)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "CHAR2" && empmisObj.CHAR2.Trim() == string.Empty)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "CHAR3" && empmisObj.CHAR3.Trim() == string.Empty)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "CHAR4" && empmisObj.CHAR4.Trim() == string.Empty)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "CHAR5" && empmisObj.CHAR5.Trim() == string.Empty)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "CHAR6" && empmisObj.CHAR6.Trim() == string.Empty)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "CHAR7" && empmisObj.CHAR7.Trim() == string.Empty)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "CHAR8" && empmisObj.CHAR8.Trim() == string.Empty)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "CHAR9" && empmisObj.CHAR9.Trim() == string.Empty)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "CHAR10" && empmisObj.CHAR10.Trim() == string.Empty)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";   
                        }
                        else if (empmisObj.IsCodeAndDescription)
                        {
                            // In code mode, a CODE field is missing when its trimmed value is
                            // empty. The CODE10 label is appended without a trailing line break.
                            if (dt.Rows[j][1].ToString().Trim().ToUpper() == "CODE1" && empmisObj.CODE1.Trim() == string.Empty)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "CODE2" && empmisObj.CODE2.Trim() == string.Empty)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "CODE3" && empmisObj.CODE3.Trim() == string.Empty)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "CODE4" && empmisObj.CODE4.Trim() == string.Empty)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "CODE5" && empmisObj.CODE5.Trim() == string.Empty)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "CODE6" && empmisObj.CODE6.Trim() == string.Empty)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "CODE7" && empmisObj.CODE7.Trim() == string.Empty)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "CODE8" && empmisObj.CODE8.Trim() == string.Empty)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "CODE9" && empmisObj.CODE9.Trim() == string.Empty)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "CODE10" && empmisObj.CODE10.Trim() == string.Empty)
                                arrLblName += dt.Rows[j][2].ToString(); 
                        }
                        else
                        {
                            // A DATE field counts as missing when it equals DateTime.MinValue, the
                            // default for an unset DateTime. A NUMERIC field counts as missing
                            // when it is exactly 0, so a real zero in a mandatory numeric field is
                            // also reported.
                            if (dt.Rows[j][1].ToString().Trim().ToUpper() == "DATE1" && empmisObj.DATE1 == DateTime.MinValue)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "DATE2" && empmisObj.DATE2 == DateTime.MinValue)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "DATE3" && empmisObj.DATE3 == DateTime.MinValue)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "DATE4" && empmisObj.DATE4 == DateTime.MinValue)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "DATE5" && empmisObj.DATE5 == DateTime.MinValue)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "DATE6" && empmisObj.DATE6 == DateTime.MinValue)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "DATE7" && empmisObj.DATE7 == DateTime.MinValue)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "DATE8" && empmisObj.DATE8 == DateTime.MinValue)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "DATE9" && empmisObj.DATE9 == DateTime.MinValue)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "DATE10" && empmisObj.DATE10 == DateTime.MinValue)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "NUMERIC1" && empmisObj.NUMERIC1 == 0)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "NUMERIC2" && empmisObj.NUMERIC2 == 0)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "NUMERIC3" && empmisObj.NUMERIC3 == 0)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "NUMERIC4" && empmisObj.NUMERIC4 == 0)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "NUMERIC5" && empmisObj.NUMERIC5 == 0)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "NUMERIC6" && empmisObj.NUMERIC6 == 0)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "NUMERIC7" && empmisObj.NUMERIC7 == 0)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "NUMERIC8" && empmisObj.NUMERIC8 == 0)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "NUMERIC9" && empmisObj.NUMERIC9 == 0)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";
                            else if (dt.Rows[j][1].ToString().Trim().ToUpper() == "NUMERIC10" && empmisObj.NUMERIC10 == 0)
                                arrLblName += dt.Rows[j][2].ToString() + "\r\n";                              
                        }
                    }

                    //Start Add for ePayroll360 Stage 7,8

                    if (arrLblName != string.Empty)
                    {
                        // All missing labels are reported together in the exception message, one
                        // per line. The throw happens before any audit or update in this method,
                        // so nothing has been written by this call yet.
                        throw new Exception(arrLblName);
                    }
                    //End Add for ePayroll360 Stage 7,8
                }

                //AuditFreeField
                bool isAuditDescOrCode = true;
                empmisObj.Display_count = 20;
                List<FreeField> objListNew = new List<FreeField>();
                FreeField objFreeField = new FreeField();

                if (empmisObj.IsDescAndIndicator)
                {
                    objFreeField = new FreeField();
                    objFreeField.Line = 1;
                    objListNew.Add(objFreeField);

                    objFreeField = new FreeField();
                    objFreeField.Line = 3;
                    objListNew.Add(objFreeField);

                    objFreeField = new FreeField();
                    objFreeField.Line = 5;
                    objListNew.Add(objFreeField);

                    objFreeField = new FreeField();
                    objFreeField.Line = 7;
                    objListNew.Add(objFreeField);
                }
                else if (empmisObj.IsCodeAndDescription)
                {
                    objFreeField = new FreeField();
                    objFreeField.Line = 9;
                    objListNew.Add(objFreeField);

                    objFreeField = new FreeField();
                    objFreeField.Line = 9;
                    objListNew.Add(objFreeField);

                    objFreeField = new FreeField();
                    objFreeField.Line = 10;
                    objListNew.Add(objFreeField);

                    objFreeField = new FreeField();
                    objFreeField.Line = 10;
                    objListNew.Add(objFreeField);
                }
                else
                {
                    objFreeField = new FreeField();
                    objFreeField.Line = 2;
                    objListNew.Add(objFreeField);

                    objFreeField = new FreeField();
                    objFreeField.Line = 4;
                    objListNew.Add(objFreeField);

                    objFreeField = new FreeField();
                    objFreeField.Line = 6;
                    objListNew.Add(objFreeField);

                    objFreeField = new FreeField();
                    objFreeField.Line = 8;
                    objListNew.Add(objFreeField);
                }

                List<FreeField> objListOld = new List<FreeField>();
                // Loaded before the update loop, so the old captions are still the stored ones
                // when they are compared.
                objListOld = this.LoadFreeField(objListNew, isAuditDescOrCode,accesstoken);

                string isApprovalModule = accesstoken.EmsApproval;               

                DataSet ds = new DataSet();
                List<SearchBy> arrSearchBy = new List<SearchBy>();
                Lorrerex.eSolution.ePayroll.BO.SearchBy objSearchBy = new Lorrerex.eSolution.ePayroll.BO.SearchBy();
                DataTable dtSchema = new DataTable();
                bool isHasAudit = false;
                // When EmsApproval is "Y", ds, dtSchema and isHasAudit are filled from the
                // employee's EMPMISC data before any write. They are then handed to
                // ProcessAuditForApprovalStandard after the writes. Otherwise they keep their
                // empty defaults.
                if (isApprovalModule == "Y")
                {
                    objSearchBy.ColumnName = "EMP_NO";
                    objSearchBy.ColumnValue = empmisObj.Employee.No;
                    objSearchBy.TableName = "EMPMISC";
                    arrSearchBy.Add(objSearchBy);

                    ds = this.GetExistingDataByAuditSetting(empmisObj.Employee.No, "Free Fields", accesstoken.User.Role, arrSearchBy, ref dtSchema, ref isHasAudit, dataObj);
                }

                // Each definition is written, then copied to the prompt description (DATE fields
                // only) and the report code master. In code mode it is also copied to a category
                // column named after its list position.
                for (int i = 0; i < listObj.Count; i++)
                {
                    FreeField objFreeFieldOld = new FreeField();
                    // When no old row has a matching ID, Find returns null, and the ID check that
                    // follows then skips the audit for that field.
                    if(objListOld.Count>0)
                    {
                        objFreeFieldOld = objListOld.Find(X => X.ID == (listObj[i].ID));
                    }
                    // Only a definition with a matching old entry and a nonzero ID gets a caption
                    // audit. The update below runs for every item either way.
                    if (objFreeFieldOld != null && objFreeFieldOld.ID != 0)
                    {
                        this.AuditUpdateFreeField(listObj[i], objFreeFieldOld, empmisObj.Employee.No, empmisObj.Employee.Period.Value, empmisObj.Employee.Cycle.Code, accesstoken, dbToken);
                    }
                    objdalFreeField.Update(listObj[i], dataObj);
                    // string.Contains is ordinal and case-sensitive, so only a CTlfield containing
                    // upper-case DATE updates the prompt description.
                    if (listObj[i].CTlfield.Contains("DATE"))
                        objdalPrompt.UpdatePromptRepDescByFreeField(listObj[i], dataObj);

                    objdalReportCodeMaster.UpdateFromFreeField(listObj[i].Caption, listObj[i].ID, dataObj);

                    string _col = string.Empty;
                    // The column name comes from the list position, not the ID. Index 0 gives F01,
                    // index 9 gives F10 and index 11 gives F12, so listObj must be in column order
                    // for category updates to reach the right column.
                    _col = "F" + (i + 1).ToString().PadLeft(2, '0');
                    // Category captions are written only in code mode and only for non-empty
                    // captions. Clearing a caption therefore leaves the category column untouched
                    // by this method.
                    if (listObj[i].Caption != string.Empty && empmisObj.IsCodeAndDescription)
                        objdalCategory.update(listObj[i].Caption, _col,dataObj);
                }

                // Called before the EMPMISC writes below, so any stored values it reads are still
                // the pre-update ones.
                AuditUpdateFreeFieldEmpMisc(empmisObj,accesstoken, dbToken);

                // Writes the active group's misc values in two calls, Min then Max. With
                // Display_count set to 20 above, both calls run.
                if (empmisObj.IsDescAndIndicator)
                {
                    objdalEmpMisc.UpdateFreeFieldDescAndIndicatorValueMin(empmisObj, dataObj);
                    if (empmisObj.Display_count == 20)
                        objdalEmpMisc.UpdateFreeFieldDescAndIndicatorValueMax(empmisObj, dataObj);
                }
                else if (empmisObj.IsCodeAndDescription)
                {
                    objdalEmpMisc.UpdateCodeMin(empmisObj, dataObj);
                    if (empmisObj.Display_count == 20)
                        objdalEmpMisc.UpdateCodeMax(empmisObj, dataObj);
                }
                else
                {
                    objdalEmpMisc.UpdateFreeFieldNumAndDateValueMin(empmisObj, dataObj);
                    if (empmisObj.Display_count == 20)
                        objdalEmpMisc.UpdateFreeFieldNumAndDateValueMax(empmisObj, dataObj);
                }

                if (isApprovalModule == "Y")
                {
                    // Runs after all writes, so the approval step gets the pre-update data
                    // captured in ds together with the rows as they are now stored.
                    this.ProcessAuditForApprovalStandard(ds, dtSchema, arrSearchBy, empmisObj.Employee.No, "Free Fields", false, accesstoken.User.UserID, isHasAudit, accesstoken.IsEmsApprovalAdmin, dataObj);
                }

                if (isInitDB)
                {
                    // Commits only when this call began the transaction. A transaction owned by
                    // the caller is left open for the caller to commit.
                    dataObj.TransCommit();
                }

            }
            catch (Exception objError)
            {
                throw objError;
            }
            finally
            {
                if (isInitDB)
                {
                    base.CloseDB();
                }
                objdalFreeField = null;
            }
        }

        /// <summary>
        /// Copies a report code's description into the caption of the free field linked to that
        /// code. The new caption is then passed on to the prompt description (DATE fields only) and
        /// the report code master, inside one transaction when this call opens the connection. Only
        /// the first row returned for the code is used. When no row is found, ID and CTlfield keep
        /// the values of a freshly constructed FreeField, and the update still runs with that
        /// object.
        /// </summary>
        public void UpdateFreeFieldFromReportCode(ReportCodeM rcmObj, AccessToken accessToken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);

            FreeFieldDAL objdalFreeField = new FreeFieldDAL();
            ReportCodeMasterDAL objdalReportCodeMaster = new ReportCodeMasterDAL();
            PromptDAL objdalPrompt = new PromptDAL();

            FreeField objFreeField = new FreeField();
            bool isInitDB = false;
            try
            {
                if (dataObj == null)
                {
                    base.OpenDB(dbToken);
                    isInitDB = true;
                    dataObj.TransBegin();
                }

                DataTable dt = objdalFreeField.GetFreeFieldByReportCode(rcmObj.CODE, dataObj);
                if (dt != null && dt.Rows.Count > 0)
                {                    
                    // The ID is parsed through its string form, so a DBNull or non-numeric ID
                    // throws FormatException.
                    objFreeField.ID = Convert.ToInt32(dt.Rows[0]["ID"].ToString());
                    objFreeField.CTlfield = dt.Rows[0]["CTLFIELD"].ToString();
                }

                objFreeField.Caption = rcmObj.DESCRIPTION;
                objdalFreeField.Update(objFreeField, dataObj);

                if (objFreeField.CTlfield.Contains("DATE"))
                    objdalPrompt.UpdatePromptRepDescByFreeField(objFreeField, dataObj);
                // Writes the new caption back to the report code master entry tied to this free
                // field ID.
                objdalReportCodeMaster.UpdateFromFreeField(objFreeField.Caption, objFreeField.ID, dataObj);

                if (isInitDB)
                {
                    dataObj.TransCommit();
                }

            }
            catch (Exception err)
            {
                // This rollback is not guarded by isInitDB. A failure therefore also rolls back a
                // transaction the caller began on the shared dataObj.
                dataObj.TransRollback();
                throw err;
            }
            finally
            {
                if (isInitDB)
                {
                    base.CloseDB();
                }
                objdalFreeField = null;
            }
        }

        /// <summary>
        /// Compares each property named in propertyName between the new and old FreeField by
        /// reflection and inserts one Audit row for each value that differs. Only the caption is
        /// listed, so a call writes a row only when the caption changed. A name containing a dot is
        /// treated as a Parent.Child path into a nested object. Old values are read from oldobj's
        /// properties by the same index j, so oldobj must have the same property order as obj,
        /// which holds when both are FreeField.
        /// </summary>
        public void AuditUpdateFreeField(FreeField obj, FreeField oldobj, string EmpNo, string Period, string Cycle, AccessToken accesstoken, DbUtil.DbToken dbToken)
        {
            List<string> propertyName = new List<string>();

            propertyName.Add(FreeField.PropertyCaption);

            bool isInitDB = false;
            try
            {
                if (dataObj == null)
                {
                    isInitDB = true;
                    base.OpenDB(dbToken);
                    dataObj.IsEncrypt =                    
                    accesstoken.IsEncrypt;
                    dataObj.TransBegin();
                }
                // Runs on both paths, so the connection's IsEncrypt flag is set from this token
                // even when the caller opened the connection.
                if (dataObj != null)
                    dataObj.IsEncrypt =                    
                    accesstoken.IsEncrypt;
                AuditDAL objdalAudit = new AuditDAL();

                Audit objAudit = new Audit();

                // transID stays 0 unless the customized-company branch below creates a header.
                // Once set, every audit row written in this call carries that ID.
                Int32 transID = 0;

                if (obj != null)
                {
                    Type t = obj.GetType();
                    PropertyInfo[] property = t.GetProperties();

                    object objValue = null;
                    object objOldValue = null;
                    // The outer loop walks the requested names and the inner loop walks every
                    // property of obj. Both values are reset for each property, so only a matching
                    // property can produce a non-empty comparison.
                    for (int i = 0; i < propertyName.Count; i++)
                    {
                        for (Int32 j = 0; j < property.Length; j++)
                        {
                            objValue = null;
                            objOldValue = null;
                            if (propertyName[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                // Example: for Employee.No, the part before the dot selects the
                                // Employee property, and the part after it is matched against the
                                // properties of Employee's type.
                                if (propertyName[i].ToString().Trim().ToUpper().Split('.')[0] == property[j].Name.Trim().ToUpper())
                                {
                                    if (property[j].GetType().IsClass)
                                    {
                                        Type tp = property[j].PropertyType;
                                        PropertyInfo[] prop = tp.GetProperties();
                                        for (int isobj = 0; isobj < prop.Length; isobj++)
                                        {
                                            if (propertyName[i].ToString().Trim().ToUpper().Split('.')[1] == prop[isobj].Name.Trim().ToUpper())
                                            {
                                                objValue = prop[isobj].GetValue(property[j].GetValue(obj, null), null);

                                                Type doldobj = oldobj.GetType();
                                                PropertyInfo[] propold = doldobj.GetProperties();

                                                // The nested old value is taken by the same indexes
                                                // j and isobj, which relies on old and new objects
                                                // sharing property order at both levels.
                                                Type tpold = propold[j].PropertyType;
                                                PropertyInfo[] propty = tpold.GetProperties();
                                                objOldValue = propty[isobj].GetValue(propold[j].GetValue(oldobj, null), null);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        objValue = property[j].GetValue(obj, null);
                                        Type doldobj = oldobj.GetType();
                                        PropertyInfo[] propold = doldobj.GetProperties();
                                        objOldValue = propold[j].GetValue(oldobj, null);
                                    }
                                }
                            }
                            else
                            {
                                if (propertyName[i].ToString().Trim().ToUpper() == property[j].Name.Trim().ToUpper())
                                {
                                    objValue = property[j].GetValue(obj, null);
                                    objOldValue = oldobj.GetType().GetProperties()[j].GetValue(oldobj, null);
                                }
                            }

                            // Nulls become empty strings, so null and "" compare as equal and
                            // produce no audit row.
                            if (objValue == null)
                                objValue = "";
                            if (objOldValue == null)
                                objOldValue = "";

                            // Compares the string forms with String.CompareTo, which is
                            // culture-sensitive. Any nonzero result counts as a change.
                            if (objValue.ToString().CompareTo(objOldValue.ToString()) != 0)
                            {
                                // For one customized company setting, a pending header row with
                                // status P is created for the employee on the first change only.
                                // Its returned ID is stamped on every later audit row in this
                                // call. For all other settings, TransID stays 0.
                                if (accesstoken.Customize_Company == "LORREVEX" && transID == 0)
                                {
                                    AuditMainHeader objMainHeader = new AuditMainHeader();
                                    objMainHeader.EMP_NO = EmpNo;
                                    objMainHeader.STATUS = 'P';
                                    objdalAudit.UpdateAndReturnID(objMainHeader, ref transID, dataObj);
                                }

                                objAudit = new Audit();
                                // Date properties are logged as dd/MM/yyyy text. DateTime.MinValue
                                // on either side is logged as an empty string.
                                if (property[j].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (objValue != null)
                                    {
                                        if (Convert.ToDateTime(objValue) != DateTime.MinValue)
                                        {
                                            objValue = Convert.ToDateTime(objValue).ToString("dd/MM/yyyy");
                                        }
                                        else
                                            objValue = "";
                                    }
                                    if (objOldValue != null)
                                    {
                                        if (Convert.ToDateTime(objOldValue) != DateTime.MinValue)
                                        {
                                            objOldValue = Convert.ToDateTime(objOldValue).ToString("dd/MM/yyyy");
                                        }
                                        else
                                            objOldValue = "";
                                    }
                                }

                                objAudit.Empno = EmpNo;
                                objAudit.NewValue = objValue.ToString().Trim();
                                objAudit.OldValue = objOldValue.ToString().Trim();
                                objAudit.Operation = ModeOfOperation.Update.ToString();
                                objAudit.Description = Modules.FreeField.ToString();
                                objAudit.TranStamp = DateTime.Now;
                                objAudit.User.UserID =
                                accesstoken.User.UserID;
                                objAudit.Period.Value = Period;
                                objAudit.Cycle.Code = Cycle;
                                objAudit.TransID = transID;
                                objAudit.TableName = Table.FreeField.ToString();

                                // For a dotted path, only the parent part is recorded as the field
                                // name, for example EMPLOYEE for Employee.No. Otherwise the whole
                                // trimmed, upper-cased name is used.
                                if (propertyName[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    objAudit.FieldName =
                                    propertyName[i].ToString().Trim().ToUpper().Split('.')[0];
                                }
                                else
                                {
                                    objAudit.FieldName =
                                    propertyName[i].ToString().Trim().ToUpper();
                                }
                                objdalAudit.InsertWithEmpNo(objAudit, dataObj);
                            }
                        }
                    }
                }

                // Commits only a transaction this call began. When the call runs inside
                // SaveFreeField's transaction, its audit rows commit or roll back with that
                // transaction.
                if (isInitDB)
                {
                    dataObj.TransCommit();
                }
            }
            catch (Exception err)
            {
                // Rolls back only what this call began. With a caller-owned connection, the
                // exception is passed up and the caller decides.
                if (isInitDB)
                {
                    dataObj.TransRollback();
                }
                throw err;
            }
            finally
            {
                // Closes only a connection opened here, so the caller's shared dataObj stays
                // usable after the audit.
                if (isInitDB)
                {
                    base.CloseDB();
                }
            }
        }
    }
}
