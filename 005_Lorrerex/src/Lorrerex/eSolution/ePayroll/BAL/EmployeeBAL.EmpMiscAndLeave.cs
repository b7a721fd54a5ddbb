/*
 * Records field-level audit rows for employee miscellaneous changes, and saves, deletes or
 * re-applies an employee's leave or benefit scheme. All five methods that take part in a
 * transaction check zo first. When it is null they call OpenDB themselves and set IsInnerTrans,
 * and only in that case do they commit or close at the end. Calls made while zo is already set run
 * inside the caller's work. The two audit methods find changed fields by reflection: each entry in
 * a fixed name list is matched against the new object's properties and compared with the value
 * read from the old object. SaveLeaveBenefit calls the audit helpers, the leave-promote DAL and,
 * when approval is on, the approval snapshot helpers, all on the same zo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.ePayroll.BO;
using EpayrollServiceLibrary;
using Lorrerex.DbUtil;
using System.Reflection;
using System.Data.SqlClient;
using System.Data;
using Lorrerex.eSolution.ePayroll.DAL;
using System.ServiceModel;
using ObjectLayer;
using System.Data.SqlClient;
namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, IEmployeeBAL, IDisposable
    {
        /// <summary>
        /// Compares obj with oldobj for a fixed set of Employee fields and writes one Audit row,
        /// with table "EMPLOYEE", for each field whose string form differs. If obj is null it
        /// writes nothing, but it still commits when it opened the transaction itself. oldobj must
        /// be non-null whenever obj is, because its properties are read by the same indexes as
        /// obj's.
        /// </summary>
        public void AuditUpdateEmpMisc(Employee obj, Employee oldobj, AccessToken accesstoken, DbToken dbToken)
        {
            // Names of the fields to audit. Matching is case-insensitive because both sides are
            // trimmed and upper-cased before comparing. An entry with a dot, such as
            // "Branch.Value", means property Branch and then its own property Value.
            var ChangesListInformation = new List<string>();

       // Adding or removing an entry here is the only step needed to audit more or fewer fields. A
       // name with no matching property never produces a row, because both of its values stay
       // empty.
       ChangesListInformation.Add("No");ChangesListInformation.Add("VOLNTRY_DESC");ChangesListInformation.Add("CATEGORY");ChangesListInformation.Add("Nk_no");ChangesListInformation.Add("Fund_class");ChangesListInformation.Add("IS_SOCSO_OLD");ChangesListInformation.Add("SERVICE_POINT");ChangesListInformation.Add("SERVICE_CODE");ChangesListInformation.Add("CORPID");ChangesListInformation.Add("POINT_AMT");ChangesListInformation.Add("TOTAL_SERVAMT");ChangesListInformation.Add("SVS_PERIOD");ChangesListInformation.Add("SVS_PERCENT");ChangesListInformation.Add("CVP_SCHEME");ChangesListInformation.Add("INC_DATE");ChangesListInformation.Add("ER_VOLNTRY_FUND");ChangesListInformation.Add("EE_VOLNTRY_FUND");ChangesListInformation.Add("LocationCode.Value");ChangesListInformation.Add("Branch.Value");

            // True only when this call opened zo. It decides whether this method commits, rolls
            // back and closes, or leaves all of that to the caller.
            bool IsInnerTrans = false;
            try
            {
                // When zo is already set, no new transaction is begun, so the rows written below
                // become part of the caller's transaction and are committed or rolled back with
                // it.
                if (zo == null)
                {
                    IsInnerTrans = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }
                // Runs on both paths, so the encryption flag from the token is applied even when
                // zo came from the caller.
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;


                AuditDAL AuditDAL = new AuditDAL();

                Audit objAudit = new Audit();
                // Stays 0 unless the customized-company branch below creates a header. Every Audit
                // row of this call then carries that same id.
                int transid = 0;
                if (obj != null)
                {
                    Type type = obj.GetType();

                    // The property array is read once and then indexed by position. The nested
                    // loops below rely on oldobj returning its properties in the same order.
                    PropertyInfo[] objPropertyInfo = type.GetProperties();
                    object newvalue = null;
                    object oldvalue = null;
                    // Each field name is tried against every property, so the work is names times
                    // properties. Only the property whose name matches can produce a difference.
                    for (int i = 0; i < ChangesListInformation.Count; i++)
                    {
                        for (int j = 0; j < objPropertyInfo.Length; j++)
                        {
                            // Both values are cleared for every property. A property that does not
                            // match the current name then compares "" with "" and is skipped.
                            newvalue = null;
                            oldvalue = null;

                            // Dotted entry: the part before the dot picks the property on obj, and
                            // the part after it picks a property of that property's type. For
                            // example "LocationCode.Value" becomes "LOCATIONCODE" and "VALUE".
                            if ((ChangesListInformation[i].ToString().Trim().ToUpper().Contains(".")))
                            {
                                if ((ChangesListInformation[i].ToString().Trim().ToUpper().Split(new char[] { '.' })[0] == objPropertyInfo[j].Name.Trim().ToUpper()))
                                {
                                    if (objPropertyInfo[j].GetType().IsClass)
                                    {
                                        // Properties of the nested type are searched for the
                                        // second name part. The break stops the search at the
                                        // first match.
                                        Type t1 = objPropertyInfo[j].PropertyType;
                                        PropertyInfo[] objPropertyInfo1 = t1.GetProperties();
                                        for (int k = 0; k < objPropertyInfo1.Length; k++)
                                        {
                                            if (ChangesListInformation[i].ToString().Trim().ToUpper().Split(new char[] { '.' })[1] == objPropertyInfo1[k].Name.Trim().ToUpper())
                                            {
                                                newvalue = objPropertyInfo1[k].GetValue(objPropertyInfo[j].GetValue(obj, null), null);
                                                // The old value is read through oldPropertyInfo[j]
                                                // and objPropertyInfo2[k], the same positions found
                                                // on obj. This gives the right field only while both
                                                // objects share the same type layout.
                                                Type oldType = oldobj.GetType();
                                                PropertyInfo[] oldPropertyInfo = oldType.GetProperties();
                                                Type t2 = oldPropertyInfo[j].PropertyType;
                                                PropertyInfo[] objPropertyInfo2 = t2.GetProperties();
                                                oldvalue = objPropertyInfo2[k].GetValue(oldPropertyInfo[j].GetValue(oldobj, null), null);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        newvalue = objPropertyInfo[j].GetValue(obj, null);
                                        Type oldType = oldobj.GetType();
                                        PropertyInfo[] oldPropertyInfo = oldType.GetProperties();
                                        oldvalue = oldPropertyInfo[j].GetValue(oldobj, null);
                                    }
                                }
                            }
                            else
                            {
                                // Plain entry: it matches when the trimmed, upper-cased names are
                                // equal. For example "Fund_class" matches a property named
                                // FUND_CLASS or Fund_Class.
                                if ((ChangesListInformation[i].ToString().Trim().ToUpper() == (objPropertyInfo[j].Name.Trim().ToUpper())))
                                {
                                    newvalue = objPropertyInfo[j].GetValue(obj, null);
                                    // GetProperties is called again on oldobj and indexed by j, so
                                    // the same property order is assumed here too.
                                    oldvalue = oldobj.GetType().GetProperties()[j].GetValue(oldobj, null);
                                }
                            }
                            // Nulls become "", so a field that moves between null and empty text
                            // counts as unchanged and writes no row.
                            if (newvalue == null) newvalue = "";
                            if (oldvalue == null) oldvalue = "";
                            // The test compares the raw ToString results, before any date
                            // formatting. A DateTime that differs only in its time part still
                            // counts as a change.
                            if ((newvalue.ToString().CompareTo(oldvalue.ToString()) != 0))
                            {
                                // For "LORREVEX" only, a single audit header with STATUS 'P' is created
                                // on the first change found. Its id is then written into every
                                // later row of this call. Elsewhere transid stays 0.
                                if (accesstoken.Customize_Company == "LORREVEX")
                                {
                                    if (transid == 0)
                                    {
                                        AuditMainHeader objheader = new AuditMainHeader();
                                        objheader.EMP_NO = obj.No;
                                        objheader.STATUS = 'P';

                                        AuditDAL.UpdateAndReturnID(objheader, ref transid, zo);

                                    }
                                }
                                // A fresh Audit object for each change, so fields from an earlier
                                // row never carry over.
                                objAudit = new Audit();
                                // The check uses obj's property type at index j. For a dotted
                                // entry this is the outer property's type, not the nested one's. A
                                // DateTime equal to default(DateTime) is stored as "", and any
                                // other DateTime is stored as day/month/year text.
                                if (objPropertyInfo[j].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (newvalue != null)
                                    {
                                        if (Convert.ToDateTime(newvalue) != default(DateTime))
                                        {
                                            newvalue = Convert.ToDateTime(newvalue).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            newvalue = "";
                                        }
                                    }
                                    if (oldvalue != null)
                                    {
                                        if (Convert.ToDateTime(oldvalue) != default(DateTime))
                                        {
                                            oldvalue = Convert.ToDateTime(oldvalue).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            oldvalue = "";
                                        }
                                    }

                                }
                                // Employee number, period and cycle always come from the new
                                // object, never from oldobj.
                                objAudit.Empno = obj.No;
                                objAudit.NewValue = newvalue.ToString().Trim();
                                objAudit.OldValue = oldvalue.ToString().Trim();
                                objAudit.Operation = "UPDATE";
                                objAudit.Description = "Misc";
                                objAudit.TranStamp = DateTime.Now;
                                objAudit.User.UserID = accesstoken.User.UserID;
                                objAudit.Period.Value = obj.Period.Value;
                                objAudit.Cycle.Code = obj.Cycle.Code;
                                objAudit.TransID = transid;
                                // Every row of this method is tagged "EMPLOYEE" and described as
                                // "Misc".
                                objAudit.TableName = "EMPLOYEE";
                               
                                    // A dotted entry is logged under its first part only. A change
                                    // to "LocationCode.Value" is stored with FieldName
                                    // "LOCATIONCODE".
                                    if (ChangesListInformation[i].ToString().Trim().ToUpper().Contains("."))
                                    {
                                        objAudit.FieldName = ChangesListInformation[i].ToString().Trim().ToUpper().Split(new char[] { '.' })[0];
                                    }
                                    else
                                    {
                                        objAudit.FieldName = ChangesListInformation[i].ToString().Trim().ToUpper();
                                    }
                                    // One insert runs per changed field, inside the same
                                    // transaction as the header, so all of them are rolled back
                                    // together when the transaction fails.
                                    AuditDAL.InsertWithEmpNo(objAudit, zo, false);
                                
                            }

                        }

                    }

                }

                // Commits only a transaction this method began. A caller's transaction is left
                // open for the caller to finish.
                if (IsInnerTrans)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception exp)
            {
                // Rolls back only what this method opened, then rethrows. A caller's transaction
                // is left for the caller to roll back.
                if (IsInnerTrans)
                {
                    zo.TransRollback();
                }
                throw exp;
            }
            finally
            {
                if (IsInnerTrans)
                {
                    this.CloseDB();
                }
            }

        }
        /// <summary>
        /// Same reflective comparison as AuditUpdateEmpMisc, but over EmployeeMisc objects and for
        /// the single field "No_sdf". Its rows are tagged with table "EMPMISC". Employee number,
        /// period and cycle are read through obj.Employee, so that object and its Period and Cycle
        /// must be set.
        /// </summary>
        public void AuditUpdateEmpMiscNoSdf(EmployeeMisc obj, EmployeeMisc oldobj, AccessToken accesstoken, DbToken dbToken)
        {
            var ChangesListInformation = new List<string>();

            // Only one name is checked, so this call writes at most one audit row.
            ChangesListInformation.Add("No_sdf");
            bool IsInnerTrans = false;
            try
            {
                if (zo == null)
                {
                    IsInnerTrans = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;


                AuditDAL AuditDAL = new AuditDAL();

                Audit objAudit = new Audit();
                // As in the employee version, a header id is created only on the first difference,
                // and only for the customized company.
                int transid = 0;
                if (obj != null)
                {
                    Type type = obj.GetType();

                    PropertyInfo[] objPropertyInfo = type.GetProperties();
                    object newvalue = null;
                    object oldvalue = null;
                    for (int i = 0; i < ChangesListInformation.Count; i++)
                    {
                        for (int j = 0; j < objPropertyInfo.Length; j++)
                        {
                            newvalue = null;
                            oldvalue = null;

                            if ((ChangesListInformation[i].ToString().Trim().ToUpper().Contains(".")))
                            {
                                if ((ChangesListInformation[i].ToString().Trim().ToUpper().Split(new char[] { '.' })[0] == objPropertyInfo[j].Name.Trim().ToUpper()))
                                {
                                    if (objPropertyInfo[j].GetType().IsClass)
                                    {
                                        Type t1 = objPropertyInfo[j].PropertyType;
                                        PropertyInfo[] objPropertyInfo1 = t1.GetProperties();
                                        for (int k = 0; k < objPropertyInfo1.Length; k++)
                                        {
                                            if (ChangesListInformation[i].ToString().Trim().ToUpper().Split(new char[] { '.' })[1] == objPropertyInfo1[k].Name.Trim().ToUpper())
                                            {
                                                newvalue = objPropertyInfo1[k].GetValue(objPropertyInfo[j].GetValue(obj, null), null);
                                                Type oldType = oldobj.GetType();
                                                PropertyInfo[] oldPropertyInfo = oldType.GetProperties();
                                                Type t2 = oldPropertyInfo[j].PropertyType;
                                                PropertyInfo[] objPropertyInfo2 = t2.GetProperties();
                                                oldvalue = objPropertyInfo2[k].GetValue(oldPropertyInfo[j].GetValue(oldobj, null), null);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        newvalue = objPropertyInfo[j].GetValue(obj, null);
                                        Type oldType = oldobj.GetType();
                                        PropertyInfo[] oldPropertyInfo = oldType.GetProperties();
                                        oldvalue = oldPropertyInfo[j].GetValue(oldobj, null);
                                    }
                                }
                            }
                            else
                            {
                                if ((ChangesListInformation[i].ToString().Trim().ToUpper() == (objPropertyInfo[j].Name.Trim().ToUpper())))
                                {
                                    newvalue = objPropertyInfo[j].GetValue(obj, null);
                                    // The old value is read by the same index j, so oldobj must be
                                    // an EmployeeMisc with the same property order.
                                    oldvalue = oldobj.GetType().GetProperties()[j].GetValue(oldobj, null);
                                }
                            }
                            if (newvalue == null) newvalue = "";
                            if (oldvalue == null) oldvalue = "";
                            if ((newvalue.ToString().CompareTo(oldvalue.ToString()) != 0))
                            {
                                // The header, when created, is keyed by the employee number taken
                                // from obj.Employee.
                                if (accesstoken.Customize_Company == "LORREVEX")
                                {
                                    if (transid == 0)
                                    {
                                        AuditMainHeader objheader = new AuditMainHeader();
                                        objheader.EMP_NO = obj.Employee.No;
                                        objheader.STATUS = 'P';

                                        AuditDAL.UpdateAndReturnID(objheader, ref transid, zo);

                                    }
                                }
                                objAudit = new Audit();
                                if (objPropertyInfo[j].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (newvalue != null)
                                    {
                                        if (Convert.ToDateTime(newvalue) != default(DateTime))
                                        {
                                            newvalue = Convert.ToDateTime(newvalue).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            newvalue = "";
                                        }
                                    }
                                    if (oldvalue != null)
                                    {
                                        if (Convert.ToDateTime(oldvalue) != default(DateTime))
                                        {
                                            oldvalue = Convert.ToDateTime(oldvalue).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            oldvalue = "";
                                        }
                                    }

                                }
                                objAudit.Empno = obj.Employee.No;
                                objAudit.NewValue = newvalue.ToString().Trim();
                                objAudit.OldValue = oldvalue.ToString().Trim();
                                objAudit.Operation = "UPDATE";
                                objAudit.Description = "Misc";
                                objAudit.TranStamp = DateTime.Now;
                                objAudit.User.UserID = accesstoken.User.UserID;
                                objAudit.Period.Value = obj.Employee.Period.Value;
                                objAudit.Cycle.Code = obj.Employee.Cycle.Code;
                                objAudit.TransID = transid;
                                // The table tag separates these rows from the ones
                                // AuditUpdateEmpMisc writes with "EMPLOYEE". Both use Description
                                // "Misc".
                                objAudit.TableName = "EMPMISC";

                                if (ChangesListInformation[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    objAudit.FieldName = ChangesListInformation[i].ToString().Trim().ToUpper().Split(new char[] { '.' })[0];
                                }
                                else
                                {
                                    objAudit.FieldName = ChangesListInformation[i].ToString().Trim().ToUpper();
                                }
                                // The insert is made on zo, the same object the header id was
                                // created on.
                                AuditDAL.InsertWithEmpNo(objAudit, zo, false);

                            }

                        }

                    }

                }

                // Commit, rollback and close follow the same inner-transaction rule as the method
                // above.
                if (IsInnerTrans)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception exp)
            {
                if (IsInnerTrans)
                {
                    zo.TransRollback();
                }
                throw exp;
            }
            finally
            {
                if (IsInnerTrans)
                {
                    this.CloseDB();
                }
            }

        }
        /// <summary>
        /// Returns the hire date that EmployeeDAL finds for EmpNo, converted with
        /// Convert.ToDateTime. It opens zo when needed but never begins a transaction, because it
        /// only reads.
        /// </summary>
        public DateTime GetHiredDate(string EmpNo, AccessToken accesstoken)
        {
            // The DbToken is built from the access token here, so callers pass only the token and
            // not a DbToken.
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL objEmployeeDAL = new EmployeeDAL();
            DateTime hiredDate = new DateTime();
            bool IsInnerTrans = false;
            if (zo == null)
            {
                //inner transaction
                IsInnerTrans = true;
                OpenDB(dbToken);
            }

            try
            {
                // The DAL result goes through Convert.ToDateTime, so a stored value the conversion
                // cannot handle raises an exception here, and it is rethrown below.
                hiredDate = Convert.ToDateTime(objEmployeeDAL.GetHiredDateByEmpNo(EmpNo, zo));

            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                // CloseDB runs only when this method opened zo, so a caller's connection stays
                // open.
                if (IsInnerTrans)
                {
                    this.CloseDB();
                }
            }
            // If the DAL lookup throws, the exception is rethrown and this return is never
            // reached.
            return hiredDate;
        }
        
       
        /// <summary>
        /// Saves one leave (TYPE "L") or benefit scheme row for an employee and keeps the employee,
        /// employment and leave-promote records in step with it. ID 0 means insert and any other ID
        /// means update, with oldobj used for the duplicate check and the update audit. When the
        /// token's EmsApproval is "Y", a before and after snapshot is passed to the approval
        /// processing at the end. A "duplicate" exception is thrown when the effective date changed
        /// and another row already uses it.
        /// </summary>
        public void SaveLeaveBenefit(LeaveBenefitScheme obj, LeaveBenefitScheme oldobj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL objEmployeeDAL = new EmployeeDAL();
            EmploymentDAL objEmploymentDAL = new EmploymentDAL();
            EmpMiscDAL objEmpMiscDAL = new EmpMiscDAL();
            LeaveBenefitSchemeDAL objLeaveBenefitSchemeDAL = new LeaveBenefitSchemeDAL();
            LeavePromoteDAL objLeavePromoteDAL = new LeavePromoteDAL();
            LeaveSetDAL objLeaveSetDAL = new LeaveSetDAL();

            // Set only when a new scheme row is inserted. A value above 0 later tells the approval
            // block that a new row's id must be snapshotted.
            int lvID = 0;

            bool IsInnerTrans = false;
            try
            {
                // Opens zo and begins a transaction only when none exists. The audit helpers
                // called later get dbToken but run while zo is set.
                if (zo == null)
                {
                    //inner transaction
                    IsInnerTrans = true;
                    OpenDB(dbToken);
                    zo.TransBegin();
                }

                string EmsApproval = accesstoken.EmsApproval;
                DataSet existingdata = new DataSet();
                SearchBy objsearch = new SearchBy();
                List<SearchBy> obectNotSearchBy = new List<SearchBy>();
                DataTable changestypecds = new DataTable();
                bool isempnoord = false;
                // The "before" snapshot is taken only for an existing row, filtered to this scheme
                // ID and to the employee's EMPLOYMT and EMPMISC rows. For a new row the filter
                // list stays empty here.
                if (EmsApproval == "Y" && obj.ID > 0)
                {
                    objsearch.ColumnName = "ID";
                    objsearch.ColumnValue = obj.ID.ToString();
                    objsearch.TableName = "LEV_BEF_SCHEME";
                    obectNotSearchBy.Add(objsearch);

                    objsearch = new SearchBy();
                    objsearch.ColumnName = "EMP_NO";
                    objsearch.ColumnValue = obj.Employee.No;
                    objsearch.TableName = "EMPLOYMT";
                    obectNotSearchBy.Add(objsearch);

                    objsearch = new SearchBy();
                    objsearch.ColumnName = "EMP_NO";
                    objsearch.ColumnValue = obj.Employee.No;
                    objsearch.TableName = "EMPMISC";
                    obectNotSearchBy.Add(objsearch);
                    // changestypecds and isempnoord are filled by reference and passed, unchanged,
                    // to ProcessAuditForApprovalStandard at the end.
                    existingdata = GetExistingDataByAuditSetting(obj.Employee.No, "Leave/Benefits", accesstoken.User.Role, obectNotSearchBy, ref changestypecds, ref isempnoord, zo);
                }


                // Leave schemes go through the duplicate check, the new-joiner replacement and the
                // leave-promote upkeep. Benefit schemes skip all three.
                if (obj.TYPE == "L")
                {
                    // To skip saving if there is same data
                    if (obj.LV_EFF_DATE != oldobj.LV_EFF_DATE)
                    {
                        // The duplicate check runs only when the effective date differs from
                        // oldobj's, so oldobj must be non-null for leave saves. Saving a row again
                        // with the same date never trips it.
                        if (objLeaveBenefitSchemeDAL.GetCountByNoAndEffDate(obj, zo) > 0)
                        {
                            throw new Exception("duplicate");
                        }
                    }
                    // end to skip saving

                    if (obj.ActionCode == "N" && obj.ID == 0 && accesstoken.Customize_Company != "LORREVEX")
                    {
                        // New-joiner insert for companies other than the customized one. Every
                        // existing leave row and leave-promote row of the employee is deleted and
                        // audited first, so the new scheme becomes the only one and is treated as
                        // the first record.
                        obj.IsInsertAndDelete = true; 
                        // The list is loaded with obj after IsInsertAndDelete is set, and this
                        // method does not change that flag again.
                        List<LeaveBenefitScheme> lstLeaveBenefitScheme = this.LoadEmpLeaveAndBenefitByEmpNo(obj, accesstoken);
                        if (lstLeaveBenefitScheme.Count > 0)
                        {
                            for (int i = 0; i < lstLeaveBenefitScheme.Count; i++)
                            {
                                // Benefit rows returned in the same list are kept. Only leave rows
                                // are deleted.
                                if (lstLeaveBenefitScheme[i].TYPE == "B")
                                {
                                    continue;
                                }
                                // obj.ID is borrowed to carry each row's id into DeleteByID. That
                                // is why it is set back to 0 after the loops.
                                obj.ID = lstLeaveBenefitScheme[i].ID;
                                objLeaveBenefitSchemeDAL.DeleteByID(obj, zo);

                                AuditDeleteLeaveBenefit(lstLeaveBenefitScheme[i], accesstoken, dbToken);
                            }
                        }
                        // Leave-promote rows are loaded with obj and then deleted one at a time by
                        // their FK_LV value.
                        DataTable dtLeavePromote = objLeavePromoteDAL.LoadByEmpNo(obj, zo);
                        if (dtLeavePromote != null && dtLeavePromote.Rows.Count > 0)
                        {
                            for (int i = 0; i < dtLeavePromote.Rows.Count; i++)
                            {
                                // An empty FK_LV is written back as "0", so Convert.ToInt32 gets a
                                // number and DeleteByFK_LV runs with 0.
                                if (dtLeavePromote.Rows[i]["FK_LV"].ToString() == string.Empty) dtLeavePromote.Rows[i]["FK_LV"] = "0";
                                obj.FK_LV = Convert.ToInt32(dtLeavePromote.Rows[i]["FK_LV"]);
                                objLeavePromoteDAL.DeleteByFK_LV(obj, zo);

                                // A scheme object is built from the promote row so the deletion
                                // can be audited with that row's scheme, effective date and the
                                // employee's period and cycle. An empty EFFECTIVE_DATE becomes
                                // default(DateTime).
                                LeaveBenefitScheme objLeaveBenefitScheme = new LeaveBenefitScheme();
                                objLeaveBenefitScheme.LEAVE_SCHEME = dtLeavePromote.Rows[i]["LEAVE_SCHEME"].ToString();
                                objLeaveBenefitScheme.LV_EFF_DATE =
                                    dtLeavePromote.Rows[i]["EFFECTIVE_DATE"].ToString() != string.Empty ?
                                    Convert.ToDateTime(dtLeavePromote.Rows[i]["EFFECTIVE_DATE"]) : new DateTime();
                                objLeaveBenefitScheme.Employee.No = obj.Employee.No;
                                objLeaveBenefitScheme.IsInsertAndDelete = obj.IsInsertAndDelete;
                                objLeaveBenefitScheme.TYPE = obj.TYPE;
                                objLeaveBenefitScheme.Employee.Period.Value = obj.Employee.Period.Value;
                                objLeaveBenefitScheme.Employee.Cycle.Code = obj.Employee.Cycle.Code;
                                AuditDeleteLeaveBenefit(objLeaveBenefitScheme, accesstoken, dbToken);
                            }
                        }

                        // Restores the insert path. Without this, obj.ID would hold the last
                        // deleted row's id and the ID == 0 branch below would be skipped.
                        obj.ID = 0;

                        // Marks this insert as the employee's first scheme, which selects the
                        // branch below that may regenerate the calendar.
                        obj.IsFirstRecord = true;

                    } 
                    // Insert path. It is also reached by the new-joiner replacement above, because
                    // obj.ID was reset to 0.
                    if (obj.ID == 0)
                    {
                        // The id returned by the insert becomes FK_LV on the leave-promote row
                        // inserted next, and it is also used for the approval filter.
                        lvID = objLeaveBenefitSchemeDAL.InsertLeaveScheme(obj, zo);

                        // A scheme that is not the first one gets a single leave-promote row with
                        // the same scheme, date and new id.
                        if(!obj.IsFirstRecord)
                        { 
                        LeaveBenefitScheme objLeaveBenefitSchemeTemp = new LeaveBenefitScheme();
                        objLeaveBenefitSchemeTemp.LV_EFF_DATE = obj.LV_EFF_DATE;
                        objLeaveBenefitSchemeTemp.Employee.No = obj.Employee.No;
                        objLeaveBenefitSchemeTemp.LEAVE_SCHEME = obj.LEAVE_SCHEME;
                        objLeaveBenefitSchemeTemp.FK_LV = lvID;
                        objLeavePromoteDAL.Insert(objLeaveBenefitSchemeTemp, zo);

                        }
                        //if first record add auto leave promote in for first scheme
                        if (obj.IsFirstRecord && obj.ID == 0)
                        {
                            // The first scheme gets the same leave-promote row. It then checks
                            // whether the leave set's annual period starts in the year before the
                            // hire year.
                            LeaveBenefitScheme objLeaveBenefitSchemeTemp = new LeaveBenefitScheme();
                            objLeaveBenefitSchemeTemp.LV_EFF_DATE = obj.LV_EFF_DATE;
                            objLeaveBenefitSchemeTemp.Employee.No = obj.Employee.No;
                            objLeaveBenefitSchemeTemp.LEAVE_SCHEME = obj.LEAVE_SCHEME;
                            objLeaveBenefitSchemeTemp.FK_LV = lvID;
                            objLeavePromoteDAL.Insert(objLeaveBenefitSchemeTemp, zo);

                            string stCompanyCode = string.Empty;
                            string stPayGroup = string.Empty;
                            DateTime dtHiredDate = default(DateTime);
                            int prYear = 0;
                            // Pay group, hire date and company code come from the first row. If no
                            // row is found, they keep their empty or default values for the lookup
                            // below.
                            DataTable dtHiredDatePayGroup = objEmployeeDAL.GetHiredDatePayGroupByEmpNo(obj.Employee.No, zo);
                            if (dtHiredDatePayGroup != null && dtHiredDatePayGroup.Rows.Count > 0)
                            {
                                stPayGroup = dtHiredDatePayGroup.Rows[0]["PAY_GROUP"].ToString();
                                dtHiredDate = Convert.ToDateTime(dtHiredDatePayGroup.Rows[0]["HIRED_DATE"]);
                                stCompanyCode = dtHiredDatePayGroup.Rows[0]["COMPANY_CODE"].ToString();
                            }
                            // The "ANNU" period of the new scheme is looked up by hire date and
                            // company. Its PERIOD column is read as a year number.
                            dtHiredDatePayGroup = objLeaveSetDAL.LoadPeriodByLeaveSet(obj.LEAVE_SCHEME, "ANNU", dtHiredDate, stCompanyCode, zo);
                            if (dtHiredDatePayGroup != null && dtHiredDatePayGroup.Rows.Count > 0)
                            {
                                prYear = Convert.ToInt32(dtHiredDatePayGroup.Rows[0]["PERIOD"]);
                            }
                            // Example: hire year Y and PERIOD Y - 1 give a difference of 1, so the
                            // calendar is generated again for year Y - 1. Any other difference
                            // skips the generation.
                            if ((dtHiredDate.Year - prYear) == 1)
                            {
                                //regenerate earliest year because sdl promote before start work date

                                Employee objEmpParam = new Employee();
                                // Message1 "FromLeaveBenefit" marks this call for
                                // GenerateEmployeeCalendar. The year and pay group on PayGroup
                                // tell it which calendar to rebuild.
                                objEmpParam.Message1 = "FromLeaveBenefit";
                                objEmpParam.No = obj.Employee.No;
                                objEmpParam.PayGroup.Period.Year = prYear.ToString();//old scheme period year
                                objEmpParam.PayGroup.Employee.No = obj.Employee.No;
                                objEmpParam.PayGroup.Code = stPayGroup;

                                GenerateEmployeeCalendar(objEmpParam, accesstoken);
                            }
                        }
                        // The insert is audited after the promote rows and any calendar work, but
                        // before the employee-level updates.
                        AuditInsertLeaveBenefit(obj, accesstoken, dbToken);

                        // For new joiners, or for LORREVEX, the employee's scheme is updated together
                        // with its date. Otherwise the employee's stored date is kept.
                        if (obj.ActionCode == "N" || accesstoken.Customize_Company == "LORREVEX")
                            objEmployeeDAL.UpdateLeaveScheme(obj, zo);
                        else
                            objEmployeeDAL.UpdateLeaveSchemeNoChangeDate(obj, zo);
                        // Employment is updated on every insert. EMPMISC is updated only when
                        // obj.Employee.Country is exactly "SINGAPORE".
                        objEmploymentDAL.UpdateLeaveScheme(obj, zo);
                        //update to TBL_EMP_MISC		
                        if (obj.Employee.Country == "SINGAPORE")
                            objEmpMiscDAL.UpdateLeaveScheme(obj, zo);
                    }
                    else
                    {
                        // Update path. It audits obj against oldobj, writes the scheme row, then
                        // moves its leave-promote row to the new scheme and date.
                        AuditUpdateLeaveBenefit(obj, oldobj, accesstoken, dbToken);
                        objLeaveBenefitSchemeDAL.UpdateLeaveScheme(obj, zo);
                        LeaveBenefitScheme objLeaveBenefitScheme = new LeaveBenefitScheme();
                        if (obj.ActionCode == "N")
                        {
                            // For a new joiner the promote row's date is the hire date from the
                            // DAL, not the date entered on obj.
                            objLeaveBenefitScheme.LV_EFF_DATE = objEmployeeDAL.GetHiredDateByEmpNo(obj.Employee.No, zo);
                        }
                        else
                        {
                            objLeaveBenefitScheme.LV_EFF_DATE = obj.LV_EFF_DATE;
                        }
                        objLeaveBenefitScheme.Employee.No = obj.Employee.No;
                        objLeaveBenefitScheme.LEAVE_SCHEME = obj.LEAVE_SCHEME;
                        objLeaveBenefitScheme.FK_LV = obj.ID;
                        // Promote rows are matched by FK_LV = obj.ID, the scheme row just updated.
                        objLeavePromoteDAL.UpdateByFK_LV(objLeaveBenefitScheme, zo);

                        // The employee, employment and EMPMISC copies are changed only when the
                        // caller sets ISUPDATEEMPLOYEE. The rules are the same as on the insert
                        // path.
                        if (obj.ISUPDATEEMPLOYEE)
                        {
                            if (obj.ActionCode == "N" || accesstoken.Customize_Company == "LORREVEX")
                                objEmployeeDAL.UpdateLeaveScheme(obj, zo);
                            else
                                objEmployeeDAL.UpdateLeaveSchemeNoChangeDate(obj, zo);
                            objEmploymentDAL.UpdateLeaveScheme(obj, zo);
                            //update to TBL_EMP_MISC		
                            if (obj.Employee.Country == "SINGAPORE")
                                objEmpMiscDAL.UpdateLeaveScheme(obj, zo);
                        }
                    }
                }
                else
                {
                    // Benefit path. There is no duplicate check and no leave-promote row, only the
                    // scheme row, its audit and the employee's benefit scheme.
                    if (obj.ID == 0)
                    {
                        // lvID is set here too, so a new benefit row also gets the after-insert
                        // approval snapshot.
                        lvID = objLeaveBenefitSchemeDAL.InsertBenefitScheme(obj, zo);

                        AuditInsertLeaveBenefit(obj, accesstoken, dbToken);

                        // A new benefit scheme always updates the employee. An update does so only
                        // when ISUPDATEEMPLOYEE is set.
                        objEmployeeDAL.UpdateBenefitScheme(obj, zo);
                    }
                    else
                    {
                        AuditUpdateLeaveBenefit(obj, oldobj, accesstoken, dbToken);
                        objLeaveBenefitSchemeDAL.UpdateBenefitScheme(obj, zo);
                        if (obj.ISUPDATEEMPLOYEE)
                        {
                            objEmployeeDAL.UpdateBenefitScheme(obj, zo);
                        }
                    }
                }

                // Approval is handled after all the writes, on the same zo, so the approval step
                // sees the saved data.
                if (EmsApproval == "Y")
                {
                    // For a new row the "before" snapshot is taken now. Its filter list is empty,
                    // because the first snapshot ran only for an existing ID.
                    if (lvID > 0)
                    {
                        //need to get existing with new id just insert
                        changestypecds = new DataTable();

                        existingdata = GetExistingDataByAuditSetting(obj.Employee.No, "Leave/Benefits", accesstoken.User.Role, obectNotSearchBy, ref changestypecds, ref isempnoord, zo);

                        // The filter list is rebuilt to hold only the new row's id. This is the
                        // list passed to ProcessAuditForApprovalStandard.
                        obectNotSearchBy = new List<SearchBy>();
                        objsearch = new SearchBy();
                        objsearch.ColumnName = "ID";
                        objsearch.ColumnValue = lvID.ToString();
                        objsearch.TableName = "LEV_BEF_SCHEME";
                        obectNotSearchBy.Add(objsearch);
                    }
                    // The snapshot, the change types from the snapshot query and the filter list
                    // are handed over together, so they must all come from the same branch above.
                    ProcessAuditForApprovalStandard(existingdata, changestypecds, obectNotSearchBy, obj.Employee.No, "Leave/Benefits", false, accesstoken.User.UserID, isempnoord, accesstoken.IsEmsApprovalAdmin, zo);
                }



                // Commits only when this method began the transaction. A caller's transaction
                // stays open.
                if (IsInnerTrans)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                if (IsInnerTrans)
                {
                    this.CloseDB();
                }
                    // The DAL references are cleared whether the save succeeded or threw.
                    objEmployeeDAL = null;
                    objEmploymentDAL = null;
                    objLeaveBenefitSchemeDAL = null;
                    objLeavePromoteDAL = null;
            }
        }

      
        /// <summary>
        /// Removes one leave or benefit scheme row by obj.ID and every leave-promote row whose
        /// FK_LV is that ID. For a new joiner (ActionCode "N") it also clears the employee's leave
        /// scheme. The whole removal is audited first, inside the same transaction.
        /// </summary>
        public void DeleteLeaveBenefit(LeaveBenefitScheme obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            LeaveBenefitSchemeDAL objLeaveBenefitSchemeDAL = new LeaveBenefitSchemeDAL();
            LeavePromoteDAL objLeavePromoteDAL = new LeavePromoteDAL();
            EmployeeDAL objEmployeeDAL = new EmployeeDAL();

            bool IsInnerTrans = false;
            try
            {
                if (zo == null)
                {
                    //inner transaction
                    IsInnerTrans = true;
                    // The transaction opened here covers the audit, both deletes and the employee
                    // update, so a failure in any of them rolls back all of them.
                    OpenDB(dbToken);
                    zo.TransBegin();
                }

                //Audit before delete
                AuditDeleteLeaveBenefit(obj, accesstoken, dbToken);

                //delete emp leave or benefit
                objLeaveBenefitSchemeDAL.DeleteByID(obj, zo);

                // A separate object carries obj.ID as FK_LV, so every leave-promote row tied to
                // the deleted scheme is removed.
                LeaveBenefitScheme objLeaveBenefitScheme = new LeaveBenefitScheme();
                objLeaveBenefitScheme.Employee.No = obj.Employee.No;
                objLeaveBenefitScheme.LEAVE_SCHEME = obj.LEAVE_SCHEME;
                objLeaveBenefitScheme.FK_LV = obj.ID;
                objLeavePromoteDAL.DeleteByFK_LV(objLeaveBenefitScheme, zo);

                // For a new joiner obj itself is cleared: empty scheme, empty old scheme and
                // default date. It is then written to the employee record, and the caller sees
                // these cleared fields on obj.
                if(obj.ActionCode=="N")
                {
                    obj.LEAVE_SCHEME = "";
                    obj.OLD_LV_SCHEME = "";
                    obj.LV_EFF_DATE = default(DateTime);
                    objEmployeeDAL.UpdateLeaveScheme(obj, zo);
                }

                // Commits only the transaction opened above. A caller's transaction is committed
                // by the caller.
                if (IsInnerTrans)
                {
                    zo.TransCommit();
                }

            }
            catch (Exception exp)
            {
                if (IsInnerTrans)
                {
                    zo.TransRollback();
                }
                throw exp;
            }
            finally
            {
                objLeaveBenefitSchemeDAL = null;
                objLeavePromoteDAL = null;
                if (IsInnerTrans)
                {
                    this.CloseDB();
                }
            }

        }

        

        /// <summary>
        /// Deletes the scheme row with obj.ID and then writes obj's scheme fields to the employee
        /// (and, for leave, the employment) record. The employee records are touched only when
        /// ISUPDATEEMPLOYEE is set. This method writes no audit rows and does not touch
        /// leave-promote rows.
        /// </summary>
        public void ReUpdateLeaveBenefit(LeaveBenefitScheme obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            LeaveBenefitSchemeDAL objLeaveBenefitSchemeDAL = new LeaveBenefitSchemeDAL();
            EmployeeDAL objEmployeeDAL = new EmployeeDAL();
            EmploymentDAL objEmploymentDAL = new EmploymentDAL();
            // A second EmployeeDAL, used only by the new-joiner branch below.
            EmployeeDAL empDAL = new EmployeeDAL();
         
            bool IsInnerTrans = false;
            try
            {
                if (zo == null)
                {
                    //inner transaction
                    IsInnerTrans = true;
                    OpenDB(dbToken);
                    zo.TransBegin();
                }

                // The row is deleted before any employee update, in the same transaction, so the
                // two are committed or rolled back together.
                objLeaveBenefitSchemeDAL.DeleteByID(obj, zo);
                if (obj.TYPE == "L")
                {
                    if (obj.ISUPDATEEMPLOYEE)
                    {
                        // For a new joiner obj is first cleared to an empty scheme and a default
                        // date. The employee record then gets those cleared values.
                        if (obj.ActionCode == "N")
                        {
                            obj.LEAVE_SCHEME = "";
                            obj.OLD_LV_SCHEME = "";
                            obj.LV_EFF_DATE = default(DateTime);
                            empDAL.UpdateLeaveScheme(obj, zo);
                        } else
                            objEmployeeDAL.UpdateLeaveScheme(obj, zo);
                        // This runs after the new-joiner branch has cleared obj, so in that case
                        // employment also gets the empty scheme.
                        objEmploymentDAL.UpdateLeaveScheme(obj, zo);
                    }
                }
                else
                {
                    // Benefit rows update only the employee's benefit scheme, and only when
                    // ISUPDATEEMPLOYEE is set.
                    if (obj.ISUPDATEEMPLOYEE)
                    {
                        objEmployeeDAL.UpdateBenefitScheme(obj, zo);
                    }
                }

                // As in the other methods, commit, rollback and close happen only when
                // IsInnerTrans shows this call began the transaction.
                if (IsInnerTrans)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception exp)
            {
                if (IsInnerTrans)
                {
                    zo.TransRollback();
                }
                throw exp;
            }
            finally
            {
                objEmployeeDAL = null;
                objEmploymentDAL = null;
                objLeaveBenefitSchemeDAL = null;
                if (IsInnerTrans)
                {
                    this.CloseDB();
                }
            }

        }
    }
}
