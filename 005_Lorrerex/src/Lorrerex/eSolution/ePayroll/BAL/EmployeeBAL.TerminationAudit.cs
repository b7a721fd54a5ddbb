/*
 * Records the removal of employee exit records and writes field-level audit rows for creating,
 * changing and deleting them. Each public method either joins the connection and transaction
 * already held in the shared _dbToken field, or, when that field is null, opens one from the
 * passed DbToken, begins a transaction, and commits or closes it itself. DeleteTerminatedRecord
 * relies on this: by the time it calls DeleteAuditTerminatedRecord, _dbToken is set, so the delete
 * audit row is written in the same transaction as the data changes. The two update-audit methods
 * read a fixed list of Employee properties by reflection, compare each one with the stored record
 * from LoadTerminationRecordByID, and insert one TERMINATION audit row for each value that
 * differs. When the access token's Customize_Company holds the one value these methods test,
 * changes are grouped under an AuditMainHeader whose ID comes back through UpdateAndReturnID, and
 * extra fields are audited.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using EpayrollServiceLibrary;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

#endregion

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, IEmployeeBAL, IDisposable
    {
		/// <summary>
		/// Removes an employee's exit record and returns the employee to active status. The steps
		/// run in order: audit the delete, remove the termination and employment rows and the
		/// RESIGNED progression, recompute service figures from the latest remaining progression,
		/// clear the termination fields, and unlock the employee's user login. When no connection
		/// is open on entry, all of this runs in one transaction that this method owns and commits.
		/// </summary>
		public void DeleteTerminatedRecord(Employee obj, AccessToken accesstoken)
        {
            // This token is used only when no connection is open yet; otherwise every DAL call
            // below uses the shared _dbToken.
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL empDal = new EmployeeDAL();
            EmployeeProgressionDAL empProgDAL = new EmployeeProgressionDAL();
            EmploymentDAL empDAL = new EmploymentDAL();
            TerminationDAL termDAL = new TerminationDAL();
            EmpServDAL empServDAL = new EmpServDAL();
            Employment employment = new Employment(obj);
            EmployeeProgression employeeProgression = new EmployeeProgression(obj);
            EmployeeAllowanceDAL empAllowanceDal = new EmployeeAllowanceDAL();
            DataTable ds = new DataTable();
            Period period = new Period();
            Period period2 = new Period();
            bool closeTransaction = false;

            try
            {
                // A null _dbToken means no caller holds a transaction. This method then owns the
                // connection, and closeTransaction tells the commit and the finally block to
                // finish it here.
                if (_dbToken == null)
                {
                    closeTransaction = true;
                    OpenDB(dbToken);
                    _dbToken.IsEncrypt = accesstoken.IsEncrypt;
                    _dbToken.TransBegin();
                }
                // The encryption flag is set again so that a connection the caller already opened
                // also follows this request's token.
                if (_dbToken != null) _dbToken.IsEncrypt = accesstoken.IsEncrypt;

                PeriodBAL periodBAL = new PeriodBAL();
                //Insert data to audit 
                DeleteAuditTerminatedRecord(obj, accesstoken, dbToken);

                // The delete audit row has just been written, before any data is removed. Because
                // _dbToken is set by now, DeleteAuditTerminatedRecord joins this transaction
                // instead of opening its own.
                termDAL.Delete(obj, _dbToken);
                empDAL.DeleteFromTermination(obj.Employment, _dbToken);
                // The progression lookup is keyed by employee number and the RESIGNED code, so
                // only the progression entry created for the resignation is deleted.
                employeeProgression.Employee.No = obj.No;
                employeeProgression.Code = "RESIGNED";
                empProgDAL.DeleteFromTerminationByTerID(employeeProgression, _dbToken);
                // The rows come back ordered by effective date and ID. Row 0 is taken as the
                // employee's current progression now that the RESIGNED entry is gone.
                ds = empProgDAL.LoadLatestRecordByEmpNoOrderByEffDateAndID(employeeProgression, _dbToken);
                if (ds != null && ds.Rows.Count > 0)
                {
                    // The employee takes the code of the latest remaining progression, so the
                    // later service and employee updates see the pre-resignation state.
                    obj.Progression.Code = ds.Rows[0]["CODE"].ToString();
                    empServDAL.GenerateResignCreationDateWhenDeleteTermination(obj, _dbToken);
                    // This must run before TerminationDate is cleared further down. Both range
                    // bounds become the termination year as text, so for a termination in year Y
                    // only the periods of Y are returned and recalculated.
                    obj.StartYear.Year = obj.TerminationDate.Year.ToString();
                    obj.EndYear.Year = obj.TerminationDate.Year.ToString();
                    List<Period> prdLst = periodBAL.PeriodInYearRange(obj.StartYear, obj.EndYear);
                    if (prdLst.Count() > 0)
                    {
                        // Service years and months are recomputed once for each period in the
                        // termination year, using that period's Value.
                        for (int i = 0; i < prdLst.Count(); i++)
                        {
                            empServDAL.UpdateServiceYearAndMonth(obj.No, prdLst[i].Value, _dbToken);
                        }
                    }
                }
                // Clearing the exit fields, with status AC and default dates, is what the
                // following update writes back to mark the employee active again.
                obj.TerminationReason = "";
                obj.Termination_status = "AC";
                obj.TerminationDate = new DateTime();
                obj.LastPaymentDate = new DateTime();
                empDal.UpdateFromDeleteTermination(obj, _dbToken);

                // A blank employee number skips the unlock, since no user login can be matched to
                // it. Otherwise the login tied to this employee number gets its locked flag set to
                // F.
                if (obj.No.Trim() != string.Empty)
                {
                    UserDAL userdal = new UserDAL();
                    userdal.UpdateIsLockedByEmpNo("F", obj.No, _dbToken);
                }

                // The commit happens only when this method began the transaction; a caller that
                // passed in an open transaction stays responsible for committing it.
                if (closeTransaction)
                {
                    _dbToken.TransCommit();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The connection is closed only when this method opened it, so a caller's shared
                // connection stays open for its later steps.
                if (closeTransaction)
                {
                    CloseDB();
                }
                empDal = null;
                empProgDAL = null;
                empDAL = null;
                termDAL = null;
                // Disposes the table returned by the progression lookup, which replaced the empty
                // table created at the start.
                ds.Dispose();
            }
		}

        /// <summary>
        /// Writes the audit trail for a newly created exit record. It writes one INSERT row per
        /// field that carries a value, and every row reuses the same Audit object, changing only
        /// FieldName and NewValue between inserts. When the method owns the transaction, any
        /// failure rolls back every row written here.
        /// </summary>
        public void AuditInsertExitRecordd(Employee obj, AccessToken accesstoken, DbToken dbToken)
        {
            bool closeTransaction = false;

            try
            {
                if (_dbToken == null)
                {
                    closeTransaction = true;
                    OpenDB(dbToken);
                    _dbToken.IsEncrypt = accesstoken.IsEncrypt;
                    _dbToken.TransBegin();
                }
                if (_dbToken != null) _dbToken.IsEncrypt = accesstoken.IsEncrypt;
                AuditDAL auditDAL = new AuditDAL();
                Audit audit = new Audit();
                int transId = 0;

                // For the customized company, a header row is created first and its ID comes back
                // through transId, so every detail row below shares one TransID. For other
                // companies TransID keeps whatever value a new Audit starts with.
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    AuditMainHeader header = new AuditMainHeader();
                    header.EMP_NO = obj.No;
                    header.STATUS = 'P';
                    header.REMARKS = "Create New Exit Record";
                    auditDAL.UpdateAndReturnID(header, ref transId, _dbToken);
                    audit.TransID = transId;
                }

                // These shared values are set once. Each insert below then changes only NewValue
                // and FieldName, so all rows carry the same timestamp, user, period and cycle.
                audit.Operation = "INSERT";
                audit.Description = "ExitRecord";
                audit.TranStamp = DateTime.Now;
                audit.User.UserID = accesstoken.User.UserID;
                audit.Empno = obj.No;
                audit.Period.Value = obj.Period.Value;
                audit.Cycle.Code = obj.Cycle.Code;
                audit.TableName = "TERMINATION";
                audit.NewValue = obj.No;
                audit.FieldName = "EMP_NO";
                // The EMP_NO row is written unconditionally, so a new exit record always has at
                // least one audit row.
                auditDAL.InsertWithEmpNo(audit, _dbToken, false);

                // Only a reason that differs from the empty string is recorded.
                if (obj.TerminationReason != string.Empty)
                {
                    audit.NewValue = obj.TerminationReason;
                    audit.FieldName = "REASON_TERMINATE_CODE";
                    auditDAL.InsertWithEmpNo(audit, _dbToken, false);
                }

                // Notice rows are written only when a notice period is given and, once converted,
                // is above zero. A period of 0 writes neither row. A value that is not a whole
                // number within the Int16 range makes Convert.ToInt16 throw, which rolls back an
                // owned transaction.
                if (obj.Notice_period != string.Empty &&
                    System.Convert.ToInt16(obj.Notice_period) > 0)
                {
                    audit.NewValue = obj.Notice_period;
                    audit.FieldName = "NOTICE_PRD";
                    auditDAL.InsertWithEmpNo(audit, _dbToken, false);

                    // The tender type (Notice_by) is recorded only alongside a positive notice
                    // period, so both notice fields are audited together.
                    audit.NewValue = obj.Notice_by;
                    audit.FieldName = "TENDER_TYPE";
                    auditDAL.InsertWithEmpNo(audit, _dbToken, false);
                }

                if (obj.Remark != string.Empty)
                {
                    audit.NewValue = obj.Remark;
                    audit.FieldName = "REMARK";
                    auditDAL.InsertWithEmpNo(audit, _dbToken, false);
                }

                // The year check skips unset dates. A default DateTime has year 1, so it writes no
                // row; any real date after 1900 is written as day/month/year text.
                if (obj.LastPaymentDate.Year > 1900)
                {
                    audit.NewValue = obj.LastPaymentDate.ToString("dd/MM/yyyy");
                    audit.FieldName = "LAST_PAYMENT_DATE";
                    auditDAL.InsertWithEmpNo(audit, _dbToken, false);
                }

                if (obj.TerminationDate.Year > 1900)
                {
                    audit.NewValue = obj.TerminationDate.ToString("dd/MM/yyyy");
                    audit.FieldName = "TERMINATION_DATE";
                    auditDAL.InsertWithEmpNo(audit, _dbToken, false);
                }

                if (obj.WithdrawnDate.Year > 1900)
                {
                    audit.NewValue = obj.WithdrawnDate.ToString("dd/MM/yyyy");
                    audit.FieldName = "WITHDRAWN_DATE";
                    auditDAL.InsertWithEmpNo(audit, _dbToken, false);
                }

                if (obj.TenderDate.Year > 1900)
                {
                    audit.NewValue = obj.TenderDate.ToString("dd/MM/yyyy");
                    audit.FieldName = "TENDER_DATE";
                    auditDAL.InsertWithEmpNo(audit, _dbToken, false);
                }

                if (obj.LastDateOfWork.Year > 1900)
                {
                    audit.NewValue = obj.LastDateOfWork.ToString("dd/MM/yyyy");
                    audit.FieldName = "LAST_DAY_WORK";
                    auditDAL.InsertWithEmpNo(audit, _dbToken, false);
                }

                // The customized company always records the withheld and blacklist values, without
                // checking them for emptiness.
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    audit.NewValue = obj.WithHeld;
                    audit.FieldName = "WITHHELD";
                    auditDAL.InsertWithEmpNo(audit, _dbToken, false);

                    audit.NewValue = obj.IsBlackList;
                    audit.FieldName = "BLACKLIST";
                    auditDAL.InsertWithEmpNo(audit, _dbToken, false);
                }

                // The commit is done only when this method opened the transaction; otherwise the
                // rows stay in the caller's transaction.
                if (closeTransaction)
                {
                    _dbToken.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // The rollback happens only when this method owns the transaction, and the
                // exception is then passed on. A caller's own transaction is left for the caller
                // to roll back.
                if (closeTransaction)
                {
                    _dbToken.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (closeTransaction)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Writes one UPDATE audit row for each audited field whose new value differs from the
        /// stored exit record. The values are found by matching the names in lstfilters against
        /// Employee's public properties through reflection, and the stored copy comes from
        /// LoadTerminationRecordByID. When there are no differences, no rows and no header are
        /// written.
        /// </summary>
        public void AuditUpdateTerminatedRecord(Employee obj, AccessToken accesstoken, DbToken dbToken)
        {
            // Each entry is an Employee property name and is matched case-insensitively. A dotted
            // entry such as Progression.SubCode names a property of a nested object. The list
            // order sets the order in which audit rows are inserted.
            List<string> lstfilters = new List<string>();
            lstfilters.Add("TerminationReason");
            lstfilters.Add("Notice_period");
            lstfilters.Add("Remark");
            lstfilters.Add("Notice_by");
            lstfilters.Add("TenderDate");
            lstfilters.Add("TerminationDate");
            lstfilters.Add("LastDateOfWork");
            lstfilters.Add("WithdrawnDate");
            lstfilters.Add("No");
            lstfilters.Add("LastPaymentDate");

            // The sub-reason code is compared only when the employee uses sub-codes. It is read
            // from the nested Progression object.
            if (obj.IsEmsSubCode)
                lstfilters.Add("Progression.SubCode");

            // The customized company audits these extra exit-record fields as well.
            if (accesstoken.Customize_Company == "LORREVEX")
            {
                lstfilters.Add("WithHeld");
                lstfilters.Add("IsBlackList");
                lstfilters.Add("LastDayEmployment");
                lstfilters.Add("WorkTimeIn");
                lstfilters.Add("WorkTimeOut");
                lstfilters.Add("BreakTimeIn");
                lstfilters.Add("BreakTimeOut");
            }

            bool closeTransaction = false;

            try
            {
                if (_dbToken == null)
                {
                    closeTransaction = true;
                    OpenDB(dbToken);
                    _dbToken.IsEncrypt = accesstoken.IsEncrypt;
                    _dbToken.TransBegin();
                }
                if (_dbToken != null) _dbToken.IsEncrypt = accesstoken.IsEncrypt;
                AuditDAL auditDAL = new AuditDAL();
                Audit audit = new Audit();
                Employee debEmployee = new Employee();
                debEmployee.AutoID = obj.AutoID;
                // debEmployee holds the values as stored before this update and supplies each
                // OldValue; obj supplies each NewValue.
                debEmployee = LoadTerminationRecordByID(obj, accesstoken);

                int transId = 0;
                int recordcount = 0;
                bool remark = false;

                if (obj != null)
                {
                    Type objType = obj.GetType();
                    PropertyInfo[] objProperties = objType.GetProperties();
                    object objvalue = null;
                    object debvalue = null;

                    // Every filter is compared against every property. For a property whose name
                    // does not match the filter, both values stay null and then become empty
                    // strings, so they compare equal and produce no row.
                    for (int i = 0; i < lstfilters.Count; i++)
                    {
                        for (int j = 0; j < objProperties.Length; j++)
                        {
                            // Both values are reset on each pass so that a match on an earlier
                            // property cannot carry over to a property that does not match.
                            objvalue = null;
                            debvalue = null;
                            // Dotted entries are split into segments. One dot means Parent.Child,
                            // matched on the first and second segments; two dots match the
                            // property on the middle segment and the nested property on the last.
                            if (lstfilters[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (lstfilters[i].ToString().Trim().ToUpper().Split('.').Length - 1 == 1)
                                {
                                    if (lstfilters[i].ToString().Trim().ToUpper().Split('.')[0] == objProperties[j].Name.Trim().ToUpper())
                                    {
                                        // Here GetType is called on the PropertyInfo object
                                        // itself, not on the property's type.
                                        if (objProperties[j].GetType().IsClass)
                                        {
                                            Type tps = objProperties[j].PropertyType;
                                            PropertyInfo[] properties = tps.GetProperties();
                                            for (int x = 0; x < properties.Length; x++)
                                            {
                                                if (lstfilters[i].ToString().Trim().ToUpper().Split('.')[1] == properties[x].Name.Trim().ToUpper())
                                                {
                                                    // The new value is read from obj's nested object.
                                                    // The old value is read through the same indexes j
                                                    // and x on debEmployee's property lists, so both
                                                    // objects must list their properties in the same
                                                    // order.
                                                    objvalue = properties[x].GetValue(objProperties[j].GetValue(obj, null), null);
                                                    Type debType = debEmployee.GetType();
                                                    PropertyInfo[] debProperties = debType.GetProperties();
                                                    Type debtps = debProperties[j].PropertyType;
                                                    PropertyInfo[] debproperties = debtps.GetProperties();
                                                    debvalue = debproperties[x].GetValue(debProperties[j].GetValue(debEmployee, null), null);
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            objvalue = objProperties[j].GetValue(obj, null);
                                            Type debType = debEmployee.GetType();
                                            PropertyInfo[] debProperties = debType.GetProperties();
                                            debvalue = debProperties[j].GetValue(debEmployee, null);
                                        }
                                    }
                                }
                                // The same matching for a three-segment entry: the second segment
                                // selects the property of obj and the third selects the property
                                // inside it.
                                if (lstfilters[i].ToString().Trim().ToUpper().Split('.').Length - 1 == 2)
                                {
                                    if (lstfilters[i].ToString().Trim().ToUpper().Split('.')[1] == objProperties[j].Name.Trim().ToUpper())
                                    {
                                        if (objProperties[j].GetType().IsClass)
                                        {
                                            Type tps = objProperties[j].PropertyType;
                                            PropertyInfo[] properties = tps.GetProperties();
                                            for (int x = 0; x < properties.Length; x++)
                                            {
                                                if (lstfilters[i].ToString().Trim().ToUpper().Split('.')[2] == properties[x].Name.Trim().ToUpper())
                                                {
                                                    objvalue = properties[x].GetValue(objProperties[j].GetValue(obj, null), null);
                                                    Type debType = debEmployee.GetType();
                                                    PropertyInfo[] debProperties = debType.GetProperties();
                                                    Type debtps = debProperties[j].PropertyType;
                                                    PropertyInfo[] debproperties = debtps.GetProperties();
                                                    debvalue = debproperties[x].GetValue(debProperties[j].GetValue(debEmployee, null), null);
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            objvalue = objProperties[j].GetValue(obj, null);
                                            Type debType = debEmployee.GetType();
                                            PropertyInfo[] debProperties = debType.GetProperties();
                                            debvalue = debProperties[j].GetValue(debEmployee, null);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // For a plain entry, the name is compared after trimming and
                                // upper-casing. For example, TerminationDate matches the property
                                // TERMINATIONDATE, and the stored value is read through the same
                                // index j.
                                if (lstfilters[i].ToString().Trim().ToUpper() == objProperties[j].Name.Trim().ToUpper())
                                {
                                    objvalue = objProperties[j].GetValue(obj, null);
                                    debvalue = debEmployee.GetType().GetProperties()[j].GetValue(debEmployee, null);
                                }
                            }

                            // Nulls become empty strings so that ToString and the comparison below
                            // cannot fail, and so that a null and an empty value count as equal.
                            if (objvalue == null)
                                objvalue = "";
                            if (debvalue == null)
                                debvalue = "";

                            // The comparison uses the ToString text of each value, so any
                            // difference in that text counts as a change.
                            if (objvalue.ToString().CompareTo(debvalue.ToString()) != 0)
                            {
                                // The header is created lazily on the first difference. transId is
                                // then non-zero, so all later rows in this call reuse the same
                                // header ID.
                                if (accesstoken.Customize_Company == "LORREVEX" && transId == 0)
                                {
                                    AuditMainHeader header = new AuditMainHeader();
                                    header.EMP_NO = obj.No;
                                    header.STATUS = 'P';
                                    auditDAL.UpdateAndReturnID(header, ref transId, _dbToken);
                                }

                                // A fresh Audit is made for each change so that no values from the
                                // previous row carry over.
                                audit = new Audit();
                                audit.TransID = transId;

                                // Only properties whose type is named DateTime are reformatted. A
                                // default date becomes an empty string; any other date becomes
                                // day/month/year text without the time.
                                if (objProperties[j].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (objvalue != null)
                                    {
                                        if (Convert.ToDateTime(objvalue) != new DateTime())
                                        {
                                            objvalue = Convert.ToDateTime(objvalue).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            objvalue = "";
                                        }
                                    }

                                    if (debvalue != null)
                                    {
                                        if (Convert.ToDateTime(debvalue) != new DateTime())
                                        {
                                            debvalue = Convert.ToDateTime(debvalue).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            debvalue = "";
                                        }
                                    }
                                }

                                audit.Empno = obj.No;
                                audit.NewValue = objvalue.ToString().Trim();
                                audit.OldValue = debvalue.ToString().Trim();
                                audit.Operation = "UPDATE";
                                audit.Description = "ExitRecord";
                                audit.TranStamp = DateTime.Now;
                                audit.User.UserID = accesstoken.User.UserID;
                                audit.Period.Value = obj.Period.Value;
                                audit.Cycle.Code = obj.Cycle.Code;
                                audit.TransID = transId;
                                audit.TableName = "TERMINATION";
                                // The audited field name is the upper-cased property name. For a
                                // dotted entry only the parent segment is kept, so
                                // Progression.SubCode is logged as PROGRESSION before the renaming
                                // below.
                                if (lstfilters[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    audit.FieldName = lstfilters[i].ToString().Trim().ToUpper().Split('.')[0];
                                }
                                else
                                {
                                    audit.FieldName = lstfilters[i].ToString().Trim().ToUpper();
                                }

                                // remark records that a REMARK row has been produced during this
                                // call. It is one of the inputs that decide whether the EMP_NO row
                                // is written.
                                if (audit.FieldName == "REMARK")
                                    remark = true;

                                // Renames PROGRESSION to SUB_REASON_TERMINATE_CODE, and the NO
                                // check below renames NO to EMP_NO, so both logged names follow
                                // the termination table's column names.
                                if (audit.FieldName.Trim() == "PROGRESSION")
                                    audit.FieldName = "SUB_REASON_TERMINATE_CODE";

                                if (audit.FieldName == "NO")
                                    audit.FieldName = "EMP_NO";


                                // Rows other than EMP_NO are always inserted. An EMP_NO row is
                                // dropped when it would be the first row, and also when exactly
                                // one row came before it and remark is set. For example: only No
                                // changed gives no row; Remark then No gives only the REMARK row;
                                // TerminationReason then No gives both rows.
                                if (!remark || recordcount != 1 || audit.FieldName != "EMP_NO")
                                {
                                    if (recordcount != 0 || audit.FieldName != "EMP_NO")
                                    {
                                        auditDAL.InsertWithEmpNo(audit, _dbToken, false);
                                        recordcount++;
                                    }
                                }
                            }
                        }
                    }
                }

                // The commit happens only when this method opened the transaction; rows written
                // inside a caller's transaction wait for that caller.
                if (closeTransaction)
                {
                    _dbToken.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (closeTransaction)
                {
                    _dbToken.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (closeTransaction)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Writes one DELETE audit row for an exit record, keyed by the employee number. It sets no
        /// old value, period, cycle or TransID. DeleteTerminatedRecord calls it before removing any
        /// data, so within that method's transaction it joins the caller's connection.
        /// </summary>
        public void DeleteAuditTerminatedRecord(Employee obj, AccessToken accesstoken, DbToken dbToken)
        {
            bool closeTransaction = false;

            try
            {
                if (_dbToken == null)
                {
                    closeTransaction = true;
                    OpenDB(dbToken);
                    _dbToken.IsEncrypt = accesstoken.IsEncrypt;
                    _dbToken.TransBegin();
                }
                if (_dbToken != null) _dbToken.IsEncrypt = accesstoken.IsEncrypt;
                AuditDAL auditDAL = new AuditDAL();
                Audit audit = new Audit();
                audit.NewValue = obj.No;
                audit.Operation = "DELETE";
                audit.Description = "DELETE EXIT RECORD";
                audit.TranStamp = DateTime.Now;
                audit.User.UserID = accesstoken.User.UserID;
                audit.Empno = obj.No;
                audit.FieldName = "EMP_NO";
                audit.TableName = "TERMINATION";
                // This single row is the only audit written for a delete; the individual field
                // values of the removed record are not logged.
                auditDAL.InsertWithEmpNo(audit, _dbToken, false);

                if (closeTransaction)
                {
                    _dbToken.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // The rollback and close happen only when this method opened the connection
                // itself; when called from DeleteTerminatedRecord, a failure here is passed on to
                // that method.
                if (closeTransaction)
                {
                    _dbToken.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (closeTransaction)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Audits a withdrawal of an exit record using the same reflection comparison as
        /// AuditUpdateTerminatedRecord, but over a shorter list of withdrawal fields. A changed
        /// value gives one UPDATE row holding both the old and new text.
        /// </summary>
        public void AuditUpdateTerminatedRecordWidthDraw(Employee obj, AccessToken accesstoken, DbToken dbToken)
        {
            // All of these entries are plain names without dots, so each one is matched through
            // the name-comparison branch below.
            List<string> lstfilters = new List<string>();
            lstfilters.Add("IsWithDrawn");
            lstfilters.Add("Remark");
            lstfilters.Add("WithdrawnDate");
            lstfilters.Add("No");

            if (accesstoken.Customize_Company == "LORREVEX")
            {
                lstfilters.Add("WithHeld");
                lstfilters.Add("IsBlackList");
            }

            bool closeTransaction = false;

            try
            {
                if (_dbToken == null)
                {
                    closeTransaction = true;
                    OpenDB(dbToken);
                    _dbToken.IsEncrypt = accesstoken.IsEncrypt;
                    _dbToken.TransBegin();
                }
                if (_dbToken != null) _dbToken.IsEncrypt = accesstoken.IsEncrypt;
                AuditDAL auditDAL = new AuditDAL();
                Audit audit = new Audit();
                Employee debEmployee = new Employee();
                debEmployee.AutoID = obj.AutoID;
                // The stored exit record is loaded inside the transaction held on _dbToken; it
                // supplies the OldValue of each row.
                debEmployee = LoadTerminationRecordByID(obj, accesstoken);

                int transId = 0;

                int recordcount = 0;
                bool remark = false;

                if (obj != null)
                {
                    Type objType = obj.GetType();
                    PropertyInfo[] objProperties = objType.GetProperties();
                    object objvalue = null;
                    object debvalue = null;
                    for (int i = 0; i < lstfilters.Count; i++)
                    {
                        for (int j = 0; j < objProperties.Length; j++)
                        {
                            objvalue = null;
                            debvalue = null;
                            // Supports only two-segment paths: the first segment selects the
                            // property of obj and the second selects the property inside it.
                            if (lstfilters[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (lstfilters[i].ToString().Trim().ToUpper().Split('.')[0] == objProperties[j].Name.Trim().ToUpper())
                                {
                                    if (objProperties[j].GetType().IsClass)
                                    {
                                        Type tps = objProperties[j].PropertyType;
                                        PropertyInfo[] properties = tps.GetProperties();
                                        for (int x = 0; x < properties.Length; x++)
                                        {
                                            if (lstfilters[i].ToString().Trim().ToUpper().Split('.')[1] == properties[x].Name.Trim().ToUpper())
                                            {
                                                // As in the update audit, the stored value is found
                                                // through the same indexes j and x on debEmployee,
                                                // so both objects must share the same property
                                                // order.
                                                objvalue = properties[x].GetValue(objProperties[j].GetValue(obj, null), null);
                                                Type debType = debEmployee.GetType();
                                                PropertyInfo[] debProperties = debType.GetProperties();
                                                Type debtps = debProperties[j].PropertyType;
                                                PropertyInfo[] debproperties = debtps.GetProperties();
                                                debvalue = debproperties[x].GetValue(debProperties[j].GetValue(debEmployee, null), null);
                                                break;
                                            }
                                            else if (lstfilters[i].ToString().Trim().ToUpper().Split('.')[2] == properties[x].Name.Trim().ToUpper())
                                            {
                                            }
                                        }
                                    }
                                    else
                                    {
                                        objvalue = objProperties[j].GetValue(obj, null);
                                        Type debType = debEmployee.GetType();
                                        PropertyInfo[] debProperties = debType.GetProperties();
                                        debvalue = debProperties[j].GetValue(debEmployee, null);
                                    }
                                }
                            }
                            else
                            {
                                if (lstfilters[i].ToString().Trim().ToUpper() == objProperties[j].Name.Trim().ToUpper())
                                {
                                    objvalue = objProperties[j].GetValue(obj, null);
                                    debvalue = debEmployee.GetType().GetProperties()[j].GetValue(debEmployee, null);
                                }
                            }

                            if (objvalue == null)
                                objvalue = "";
                            if (debvalue == null)
                                debvalue = "";

                            // Two empty strings from a property that does not match compare equal,
                            // so only a matched property whose text differs reaches the insert.
                            if (objvalue.ToString().CompareTo(debvalue.ToString()) != 0)
                            {
                                // The first difference creates the header for the customized
                                // company; every later row in this call reuses its transId.
                                if (accesstoken.Customize_Company == "LORREVEX" && transId == 0)
                                {
                                    AuditMainHeader header = new AuditMainHeader();
                                    header.EMP_NO = obj.No;
                                    header.STATUS = 'P';
                                    auditDAL.UpdateAndReturnID(header, ref transId, _dbToken);
                                }

                                // TransID is assigned further down, after the other fields are
                                // filled, from the header ID obtained above (or 0 when no header
                                // was made).
                                audit = new Audit();

                                // A default date is logged as an empty string so that an unset
                                // withdrawal date does not show as year 1; any other date is shown
                                // as day/month/year.
                                if (objProperties[j].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (objvalue != null)
                                    {
                                        if (Convert.ToDateTime(objvalue) != new DateTime())
                                        {
                                            objvalue = Convert.ToDateTime(objvalue).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            objvalue = "";
                                        }
                                    }

                                    if (debvalue != null)
                                    {
                                        if (Convert.ToDateTime(debvalue) != new DateTime())
                                        {
                                            debvalue = Convert.ToDateTime(debvalue).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            debvalue = "";
                                        }
                                    }
                                }

                                audit.Empno = obj.No;
                                audit.NewValue = objvalue.ToString().Trim();
                                audit.OldValue = debvalue.ToString().Trim();
                                audit.Operation = "UPDATE";
                                audit.Description = "ExitRecord";
                                audit.TranStamp = DateTime.Now;
                                audit.User.UserID = accesstoken.User.UserID;
                                audit.Period.Value = obj.Period.Value;
                                audit.Cycle.Code = obj.Cycle.Code;
                                audit.TransID = transId;
                                audit.TableName = "TERMINATION";
                                if (lstfilters[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    audit.FieldName = lstfilters[i].ToString().Trim().ToUpper().Split('.')[0];
                                }
                                else
                                {
                                    audit.FieldName = lstfilters[i].ToString().Trim().ToUpper();
                                }

                                if (audit.FieldName == "REMARK")
                                    remark = true;

                                // Maps the reflected names ISWITHDRAWN and NO to the logged column
                                // names IS_WITHDRAWN and EMP_NO.
                                if (audit.FieldName == "ISWITHDRAWN")
                                    audit.FieldName = "IS_WITHDRAWN";

                                if (audit.FieldName == "NO")
                                    audit.FieldName = "EMP_NO";

                                // The same rule as in the update audit: an EMP_NO row is skipped
                                // when it would come first, or when it follows exactly one row and
                                // a REMARK row has been produced.
                                if (!remark || recordcount != 1 || audit.FieldName != "EMP_NO")
                                {
                                    if (recordcount != 0 || audit.FieldName != "EMP_NO")
                                    {
                                        auditDAL.InsertWithEmpNo(audit, _dbToken, false);
                                        recordcount++;
                                    }
                                }
                            }
                        }
                    }
                }

                // The commit happens only when this method began the transaction; a caller's
                // transaction is left to the caller.
                if (closeTransaction)
                {
                    _dbToken.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (closeTransaction)
                {
                    _dbToken.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (closeTransaction)
                {
                    CloseDB();
                }
            }
        }
    }
}
