/*
 * Writes audit-trail rows through AuditDAL for changes to an employee's career (progression) data.
 * The two update methods walk a list of property paths with reflection, compare a new object with
 * an old one, and write one row for each value whose string form differs. The other methods write
 * fixed rows for a pay type change, a hire date change, default progression dates and a deleted
 * progression. Every method uses the class's zo connection. If zo is null, the method opens its
 * own connection and transaction, then commits, rolls back and closes them itself; otherwise it
 * writes into the caller's open transaction. For LORREVEX, the update methods also open one header
 * row per call, and its TransID links every row written in that call.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data.SqlClient;
using Lorrerex.PayrollCore;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, EpayrollServiceLibrary.IEmployeeBAL, IDisposable
    {
        #region Employee AUDIT MAIN
        /// <summary>
        /// Compares obj with oldobj over the organisational fields listed below and writes one
        /// EMP_PROS row for each field whose string form differs. When oldobj.Message1 equals
        /// "creative", the list shrinks to four fields and each row is marked INSERT instead of
        /// UPDATE. Old values are read through the same property indexes as new ones, so oldobj
        /// must list its properties in the same order as obj.
        /// </summary>
        public void UpdateAuditEmployee(Employee obj, Employee oldobj, AccessToken accesstoken, DbToken dbToken)
        {
            // Each entry is a dotted path. In a three-segment path such as
            // Employee.Department.Value, the first segment is not matched, the second names a
            // property of obj, and the third names a property of that property's type.
            List<string> lstemployee = new List<string>();
            lstemployee.Add("Employee.Department.Value");
            lstemployee.Add("Employee.CostCenter.Value");
            lstemployee.Add("Employee.Division.Value");
            lstemployee.Add("Employee.Company.Code");
            if (oldobj.Message1 != "creative")
            {
                lstemployee.Add("Employee.Section.Value");
                lstemployee.Add("Employee.JobGrade.Value");
                lstemployee.Add("Employee.Category.Value");
                lstemployee.Add("Employee.Occupation.Value");
                lstemployee.Add("Employee.Grade.Value");
                lstemployee.Add("Employee.Classification.Value");
            }

            // One AuditDAL serves the whole call, and every write below passes it zo, so all rows
            // go through the same connection.
            AuditDAL auditDAL = new AuditDAL();
            Audit aud = new Audit();
            bool isInternalTran = false;
            int TransID = 0;
            try
            {
                // When no connection is open, this call owns one: it opens it, begins a
                // transaction and sets isInternalTran. The commit, rollback and close at the end
                // then happen here rather than in the caller.
                if (zo == null)
                {
                    isInternalTran = true;
                    this.OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }
                // This runs in both cases, so when a caller's connection is already open, that
                // shared connection's IsEncrypt also takes this token's value.
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;


                Profile oProfile = new Profile();
                oProfile.Code = "DEFAULT";

                if (obj != null)
                {
                    Type t = obj.GetType();
                    System.Reflection.PropertyInfo[] properties = t.GetProperties();
                    Object objnew = null;
                    Object objold = null;
                    // The outer loop runs over paths and the inner loop over every public property
                    // of obj. objnew and objold are reset on each inner pass, so properties that
                    // do not match the path leave both null, become "" and write nothing. Only the
                    // matching property can produce a row.
                    for (int j = 0; j < lstemployee.Count; j++)
                    {
                        for (int i = 0; i < properties.Length; i++)
                        {
                            objnew = null; objold = null;
                            if (lstemployee[j].ToString().Trim().ToUpper().Contains("."))
                            {
                                // A one-dot path such as SalaryType.Value takes this branch:
                                // segment 0 is matched against obj's property names and segment 1
                                // against the sub-properties of that property's type.
                                if (lstemployee[j].ToString().Trim().ToUpper().Split('.').Length - 1 == 1)
                                {
                                    if (lstemployee[j].ToString().Trim().ToUpper().Split('.')[0] == properties[i].Name.Trim().ToUpper())
                                    {
                                        if (properties[i].GetType().IsClass)
                                        {
                                            Type kk = properties[i].PropertyType;
                                            System.Reflection.PropertyInfo[] cusprops = kk.GetProperties();
                                            for (int s = 0; s < cusprops.Length; s++)
                                            {
                                                if (lstemployee[j].ToString().Trim().ToUpper().Split('.')[1] == cusprops[s].Name.Trim().ToUpper())
                                                {
                                                    // The new value is read from the object held in
                                                    // obj's property. The old value reuses indexes i and
                                                    // s on oldobj's type and on the nested type, which
                                                    // relies on both types listing their properties in
                                                    // the same order. A null parent object on either
                                                    // side makes GetValue throw here.
                                                    objnew = cusprops[s].GetValue(properties[i].GetValue(obj, null), null);
                                                    Type hh = oldobj.GetType();
                                                    System.Reflection.PropertyInfo[] cpsold = hh.GetProperties();
                                                    Type kkold = cpsold[i].PropertyType;
                                                    System.Reflection.PropertyInfo[] cusprop = kkold.GetProperties();
                                                    objold = cusprop[s].GetValue(cpsold[i].GetValue(oldobj, null), null);
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            objnew = properties[i].GetValue(obj, null);
                                            Type hh = oldobj.GetType();
                                            System.Reflection.PropertyInfo[] cpsold = hh.GetProperties();
                                            objold = cpsold[i].GetValue(oldobj, null);
                                        }
                                    }
                                }
                                // For a two-dot path, segment 0 is skipped. Employee.Company.Code
                                // is therefore looked up as obj.Company.Code, and
                                // Employee.Department.Value as obj.Department.Value.
                                if (lstemployee[j].ToString().Trim().ToUpper().Split('.').Length - 1 == 2)
                                {
                                    if (lstemployee[j].ToString().Trim().ToUpper().Split('.')[1] == properties[i].Name.Trim().ToUpper())
                                    {
                                        if (properties[i].GetType().IsClass)
                                        {
                                            Type kk = properties[i].PropertyType;
                                            System.Reflection.PropertyInfo[] cusprops = kk.GetProperties();
                                            for (int s = 0; s < cusprops.Length; s++)
                                            {
                                                if (lstemployee[j].ToString().Trim().ToUpper().Split('.')[2] == cusprops[s].Name.Trim().ToUpper())
                                                {
                                                    objnew = cusprops[s].GetValue(properties[i].GetValue(obj, null), null);
                                                    Type hh = oldobj.GetType();
                                                    System.Reflection.PropertyInfo[] cpsold = hh.GetProperties();
                                                    Type kkold = cpsold[i].PropertyType;
                                                    System.Reflection.PropertyInfo[] cusprop = kkold.GetProperties();
                                                    objold = cusprop[s].GetValue(cpsold[i].GetValue(oldobj, null), null);
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            objnew = properties[i].GetValue(obj, null);
                                            Type hh = oldobj.GetType();
                                            System.Reflection.PropertyInfo[] cpsold = hh.GetProperties();
                                            objold = cpsold[i].GetValue(oldobj, null);
                                        }
                                    }
                                }

                            }
                            else //else of - isclassmembers
                            {
                                if (lstemployee[j].ToString().Trim().ToUpper() == properties[i].Name.Trim().ToUpper())
                                {
                                    objnew = properties[i].GetValue(obj, null);
                                    objold = oldobj.GetType().GetProperties()[i].GetValue(oldobj, null);
                                }
                            } //end of - isclassmembers

                            // A null on either side becomes "" so that ToString can be called. As
                            // a result, a value that is null on one side and an empty string on
                            // the other counts as unchanged.
                            if (objnew == null) objnew = "";
                            if (objold == null) objold = "";

                            // String CompareTo returns 0 only for equal strings, so any difference
                            // in the string forms, including a change of letter case, writes a
                            // row.
                            if (objnew.ToString().CompareTo(objold.ToString()) != 0)
                            {
                                // For LORREVEX, a header row is created on the first difference
                                // only. Every later row in this call reuses its TransID. For other
                                // companies, TransID stays 0.
                                if (accesstoken.Customize_Company == "LORREVEX" && TransID == 0)
                                {
                                    AuditMainHeader auditHH = new AuditMainHeader();
                                    auditHH.EMP_NO = obj.No;
                                    auditHH.STATUS = 'P';
                                    auditDAL.UpdateAndReturnID(auditHH, ref TransID, zo);
                                }
                                aud = new Audit();
                                aud.TransID = TransID;
                                // This tests the type of obj's property at index i, which for a
                                // nested path is the parent property, not the leaf value. A
                                // DateTime equal to new DateTime() becomes "", and any other is
                                // written as dd/MM/yyyy, so day 5 of month 3 starts with 05/03.
                                if (properties[i].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (objnew != null)
                                    {
                                        if (Convert.ToDateTime(objnew) != new DateTime())
                                        {
                                            objnew = Convert.ToDateTime(objnew).ToString("dd/MM/yyyy");
                                        }
                                        else
                                            objnew = "";
                                    }
                                    if (objold != null)
                                    {
                                        if (Convert.ToDateTime(objold) != new DateTime())
                                        {
                                            objold = Convert.ToDateTime(objold).ToString("dd/MM/yyyy");
                                        }
                                        else
                                            objold = "";
                                    }
                                }
                                // The employee number, period and cycle come from
                                // obj.Progression.Employee, not from obj itself, so that chain
                                // must be populated before this method is called.
                                aud.Empno = obj.Progression.Employee.No;
                                aud.NewValue = objnew.ToString().Trim();
                                aud.OldValue = objold.ToString().Trim();
                                aud.Description = "Career";
                                // This is the same "creative" marker that shortened the path list:
                                // such an oldobj turns every row into an INSERT.
                                if (oldobj.Message1 != "creative")
                                {
                                    aud.Operation = "UPDATE";
                                }
                                else
                                {
                                    aud.Operation = "INSERT";
                                }
                                aud.TranStamp = DateTime.Now;
                                aud.User.UserID = accesstoken.User.UserID;
                                aud.Period.Value = obj.Progression.Employee.Period.Value;
                                aud.Cycle.Code = obj.Progression.Employee.Cycle.Code;
                                aud.TransID = TransID;
                                aud.TableName = "EMP_PROS";
                                // The field name is the segment that was matched against obj's
                                // properties: segment 0 for one-dot paths and segment 1 for
                                // two-dot paths. For example, Employee.Department.Value gives
                                // DEPARTMENT.
                                if (lstemployee[j].ToString().Trim().ToUpper().Contains("."))
                                {
                                    if (lstemployee[j].ToString().Trim().ToUpper().Split('.').Length - 1 == 1)
                                    {
                                        aud.FieldName = lstemployee[j].ToString().Trim().ToUpper().Split('.')[0];

                                    }
                                    if (lstemployee[j].ToString().Trim().ToUpper().Split('.').Length - 1 == 2)
                                    {
                                        aud.FieldName = lstemployee[j].ToString().Trim().ToUpper().Split('.')[1];
                                    }

                                }
                                else
                                {
                                    aud.FieldName = lstemployee[j].ToString().Trim().ToUpper();
                                }
                                // Employee.Company.Code yields COMPANY, and the row is recorded as
                                // COMPANYCODE instead, which is the same name DeleteAuditEmpPros
                                // writes.
                                if (aud.FieldName == "COMPANY") aud.FieldName = "COMPANYCODE";
                                auditDAL.InsertWithEmpNo(aud, zo, false);


                            }
                        }
                    }
                }

                // The commit happens only when this method began the transaction; a transaction
                // owned by the caller is left open for the caller to commit.
                if (isInternalTran == true)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // The rollback likewise applies only to a transaction begun here. The exception is
                // rethrown in both cases, so a caller that owns the transaction has to roll it
                // back itself.
                if (isInternalTran == true)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                // The connection is closed only if this method opened it, and this runs whether
                // the call succeeded or failed.
                if (isInternalTran == true)
                {
                    this.CloseDB();
                }
            }
        }

        /// <summary>
        /// Writes at most one EMPLOYEE.PAY_TYPE row. Its old value is always "SN" and its new value
        /// is obj.PayType.Code. Because the old value is not read from storage, the row is skipped
        /// only when the new code is exactly "SN"; a new code of "M", for example, is recorded as
        /// SN to M.
        /// </summary>
        public void InsertAuditEmployeePayType(Employee obj, AccessToken accesstoken, DbToken dbToken)
        {
            AuditDAL auditDAL = new AuditDAL();
            Audit aud = new Audit();
            bool isInternalTran = false;
            try
            {
                if (zo == null)
                {
                    isInternalTran = true;
                    this.OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                aud.NewValue = obj.PayType.Code;
                aud.OldValue = "SN";
                aud.Operation = "UPDATE";
                aud.Description = "UPDATE EMS-CAREER";
                aud.TranStamp = DateTime.Now;
                aud.User.UserID = accesstoken.User.UserID;
                aud.Empno = obj.No;
                aud.Period.Value = obj.Period.Value;
                aud.Cycle.Code = obj.Cycle.Code;
                aud.Otherdesciption = "Update from Career. Salary exceeds OT Ceiling Capping.";
                aud.TableName = "EMPLOYEE";
                aud.FieldName = "PAY_TYPE";
                // String != is an ordinal, case-sensitive comparison, so a new code of "sn" still
                // differs from "SN" and writes a row.
                if (aud.NewValue != aud.OldValue)
                auditDAL.InsertWithEmpNo(aud, zo, false);


                if (isInternalTran == true)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (isInternalTran == true)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (isInternalTran == true)
                {
                    this.CloseDB();
                }
            }
        }

        // For recording Audit Trail for Hire Date update
        public void InsertAuditHiredDate(Employee obj, AccessToken accesstoken, DbToken dbToken)
        {
            // Both dates go through ToShortDateString, so they are compared in the same
            // current-culture short format and the time of day is ignored. A row is written only
            // when the calendar dates differ.
            AuditDAL auditDAL = new AuditDAL();
            Audit aud = new Audit();
            bool isInternalTran = false;
            try
            {
                if (zo == null)
                {
                    isInternalTran = true;
                    this.OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                aud.NewValue = obj.Hireddate.ToShortDateString();
                // GetOldHiredDate is called only after the connection and any internal transaction
                // have been set up, and it receives the same accesstoken.
                aud.OldValue = GetOldHiredDate(obj, accesstoken).ToShortDateString();
                aud.Operation = "UPDATE";
                aud.Description = "UPDATE EMS-CAREER";
                aud.TranStamp = DateTime.Now;
                aud.User.UserID = accesstoken.User.UserID;
                aud.Empno = obj.No;
                aud.Period.Value = obj.Period.Value;
                aud.Cycle.Code = obj.Cycle.Code;
                aud.Otherdesciption = "Update from change hire date.";
                aud.TableName = "EMPLOYEE";
                aud.FieldName = "HIRED_DATE";
                if (aud.NewValue != aud.OldValue)
                    auditDAL.InsertWithEmpNo(aud, zo, false);

                if (isInternalTran == true)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (isInternalTran == true)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (isInternalTran == true)
                {
                    this.CloseDB();
                }
            }
        }

        /// <summary>
        /// Writes a NEW row for each of the two default progression dates, with an empty old value.
        /// Each property name is mapped to the EMP_PROS column name used in the row, and a name not
        /// handled by the switch is used unchanged.
        /// </summary>
        public void InsertAuditDefaultProgression(EmployeeProgression obj, AccessToken accesstoken, DbToken dbToken)
        {
            List<string> lstPropNames = new List<string>()
            {
                "ProgressionDate",
                "PayeffectiveDate"
            };
            bool isInternalTran = false;
            try
            {
                // The connection check sits inside the loop. The first pass opens a connection if
                // needed; on the second pass zo is no longer null, so the transaction begun on the
                // first pass is kept and isInternalTran stays true.
                foreach (string propName in lstPropNames)
                {
                    // Mapping prop name with database column name
                    string mappedPropName = "";
                    switch (propName)
                    {
                        case "PayeffectiveDate":
                            mappedPropName = "PAY_EFFECTIVE_DATE";
                            break;

                        case "ProgressionDate":
                            mappedPropName = "PROGRESSION_DATE";
                            break;

                        default:
                            mappedPropName = propName;
                            break;
                    }

                    if (zo == null)
                    {
                        isInternalTran = true;
                        this.OpenDB(dbToken);
                        zo.IsEncrypt = accesstoken.IsEncrypt;
                        zo.TransBegin();
                    }
                    if (zo != null)
                        zo.IsEncrypt = accesstoken.IsEncrypt;

                    AuditDAL auditDAL = new AuditDAL();
                    Audit aud = new Audit();

                    // Get Employee Progression BO Property
                    var prop = obj.GetType().GetProperty(propName);
                    // Unlike the update methods, this does not blank a DateTime equal to new
                    // DateTime(). Such a value is formatted like any other date and, being
                    // non-empty, still produces a row.
                    aud.NewValue = (prop.PropertyType.Name.ToUpper() == "DATETIME") ?
                        (Convert.ToDateTime(prop.GetValue(obj, null)).ToString("dd/MM/yyyy")) : (prop.GetValue(obj, null)).ToString().Trim();
                    aud.OldValue = "";
                    aud.Operation = "NEW";
                    aud.Description = "NEW EMS-CAREER";
                    aud.TranStamp = DateTime.Now;
                    aud.User.UserID = accesstoken.User.UserID;
                    aud.Empno = obj.Employee.No;
                    aud.Period.Value = obj.Employee.Period.Value;
                    aud.Cycle.Code = obj.Employee.Cycle.Code;
                    aud.Otherdesciption = "NEW Default " + mappedPropName + ".";
                    aud.TableName = "EMP_PROS";
                    aud.FieldName = mappedPropName;
                    // With OldValue set to "", this skips only a value that is empty after
                    // trimming, which a formatted date never is.
                    if (aud.NewValue != aud.OldValue)
                        auditDAL.InsertWithEmpNo(aud, zo, false);
                }

                if (isInternalTran == true)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (isInternalTran == true)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (isInternalTran == true)
                {
                    this.CloseDB();
                }
            }
        }
        #endregion
        #region Employee AUDIT
        /// <summary>
        /// Compares two EmployeeProgression objects over the progression fields below and writes
        /// one EMP_PROS UPDATE row for each differing value, using the same reflection walk as
        /// UpdateAuditEmployee. Old values are read through the same property indexes as new ones,
        /// so oldobj must be of the same type as obj.
        /// </summary>
        public void UpdateAuditEmpPros(EmployeeProgression obj, EmployeeProgression oldobj, AccessToken accesstoken, DbToken dbToken)
        {
            // Names are matched case-insensitively against obj's property names. An entry that
            // matches no property is silently skipped, because its values stay null and compare
            // equal.
            List<string> lstprg = new List<string>();
            lstprg.Add("Code");
            lstprg.Add("Oldsalary");
            lstprg.Add("Incrementsalary");
            lstprg.Add("Newslary");
            lstprg.Add("SalaryType.Value");
            lstprg.Add("Percent");
            lstprg.Add("Reason");
            lstprg.Add("Remark");
            lstprg.Add("ProgressionDate");
            lstprg.Add("PayeffectiveDate");
            lstprg.Add("IncrementReviewDate");
            lstprg.Add("NextincrementDate");
            lstprg.Add("SalaryStep");
            if (obj.Employee.IsEmsSubCode)
            {
                lstprg.Add("SubCode");
            }
            // Company-specific extra fields. CHEERS also tracks the supervisor, LORREVEX tracks
            // the AWS dates, ZENNETOR tracks CUSTOM1 and CUSTOM2, and CALRILIO and DRAVOVEX track
            // REFSALARY.
            if (accesstoken.Customize_Company == "CHEERS")
                lstprg.Add("Employee.SupervisorCode.Value");
            else if (accesstoken.Customize_Company == "LORREVEX")
            {
                lstprg.Add("AWS_DATE");
                lstprg.Add("NEXT_AWS_DATE");
            }
            if (accesstoken.Customize_Company == "ZENNETOR")
            {
                lstprg.Add("CUSTOM1");
                lstprg.Add("CUSTOM2");
            }
            if (accesstoken.Customize_Company == "CALRILIO" || accesstoken.Customize_Company == "DRAVOVEX")
            {
                lstprg.Add("REFSALARY");
            }
            bool isInternalTran = false;
            try
            {
                if (zo == null)
                {
                    isInternalTran = true;
                    this.OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                Audit aud = new Audit();
                AuditDAL auditDAL = new AuditDAL();
                Profile oProfile = new Profile();
                oProfile.Code = "DEFAULT";
                // TransID starts at 0 on each call, so each call opens at most one LORREVEX header
                // row.
                int TransID = 0;
                if (obj != null)
                {
                    Type t = obj.GetType();
                    System.Reflection.PropertyInfo[] properties = t.GetProperties();
                    Object objnew = null;
                    Object objold = null;
                    for (int j = 0; j < lstprg.Count; j++)
                    {
                        for (int i = 0; i < properties.Length; i++)
                        {
                            objnew = null; objold = null;
                            if (lstprg[j].ToString().Trim().ToUpper().Contains("."))
                            {
                                // SalaryType.Value takes this branch: SALARYTYPE is matched among
                                // obj's properties and VALUE among the properties of that
                                // property's type.
                                if (lstprg[j].ToString().Trim().ToUpper().Split('.').Length - 1 == 1)
                                {
                                    if (lstprg[j].ToString().Trim().ToUpper().Split('.')[0] == properties[i].Name.Trim().ToUpper())
                                    {
                                        if (properties[i].GetType().IsClass)
                                        {
                                            Type kk = properties[i].PropertyType;
                                            System.Reflection.PropertyInfo[] cusprops = kk.GetProperties();
                                            for (int s = 0; s < cusprops.Length; s++)
                                            {
                                                if (lstprg[j].ToString().Trim().ToUpper().Split('.')[1] == cusprops[s].Name.Trim().ToUpper())
                                                {
                                                    objnew = cusprops[s].GetValue(properties[i].GetValue(obj, null), null);
                                                    Type hh = oldobj.GetType();
                                                    System.Reflection.PropertyInfo[] cpsold = hh.GetProperties();
                                                    Type kkold = cpsold[i].PropertyType;
                                                    System.Reflection.PropertyInfo[] cusprop = kkold.GetProperties();
                                                    objold = cusprop[s].GetValue(cpsold[i].GetValue(oldobj, null), null);
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            objnew = properties[i].GetValue(obj, null);
                                            Type hh = oldobj.GetType();
                                            System.Reflection.PropertyInfo[] cpsold = hh.GetProperties();
                                            objold = cpsold[i].GetValue(oldobj, null);
                                        }
                                    }
                                }
                                // Employee.SupervisorCode.Value takes this branch. Its first
                                // segment is skipped, so SUPERVISORCODE is looked for among obj's
                                // own properties, not among those of obj.Employee.
                                if (lstprg[j].ToString().Trim().ToUpper().Split('.').Length - 1 == 2)
                                {
                                    if (lstprg[j].ToString().Trim().ToUpper().Split('.')[1] == properties[i].Name.Trim().ToUpper())
                                    {
                                        if (properties[i].GetType().IsClass)
                                        {
                                            Type kk = properties[i].PropertyType;
                                            System.Reflection.PropertyInfo[] cusprops = kk.GetProperties();
                                            for (int s = 0; s < cusprops.Length; s++)
                                            {
                                                if (lstprg[j].ToString().Trim().ToUpper().Split('.')[2] == cusprops[s].Name.Trim().ToUpper())
                                                {
                                                    objnew = cusprops[s].GetValue(properties[i].GetValue(obj, null), null);
                                                    Type hh = oldobj.GetType();
                                                    System.Reflection.PropertyInfo[] cpsold = hh.GetProperties();
                                                    Type kkold = cpsold[i].PropertyType;
                                                    System.Reflection.PropertyInfo[] cusprop = kkold.GetProperties();
                                                    objold = cusprop[s].GetValue(cpsold[i].GetValue(oldobj, null), null);
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            objnew = properties[i].GetValue(obj, null);
                                            Type hh = oldobj.GetType();
                                            System.Reflection.PropertyInfo[] cpsold = hh.GetProperties();
                                            objold = cpsold[i].GetValue(oldobj, null);
                                        }
                                    }
                                }

                            }
                            else //else of - isclassmembers
                            {
                                if (lstprg[j].ToString().Trim().ToUpper() == properties[i].Name.Trim().ToUpper())
                                {
                                    objnew = properties[i].GetValue(obj, null);
                                    objold = oldobj.GetType().GetProperties()[i].GetValue(oldobj, null);
                                }
                            } //end of - isclassmembers

                            if (objnew == null) objnew = "";
                            if (objold == null) objold = "";

                            if (objnew.ToString().CompareTo(objold.ToString()) != 0)
                            {
                                // For LORREVEX, one header row is opened on the first difference,
                                // and every row in this call shares its TransID.
                                if (accesstoken.Customize_Company == "LORREVEX" && TransID == 0)
                                {
                                    AuditMainHeader auditHH = new AuditMainHeader();
                                    auditHH.EMP_NO = obj.Employee.No;
                                    auditHH.STATUS = 'P';
                                    auditDAL.UpdateAndReturnID(auditHH, ref TransID, zo);
                                }
                                aud = new Audit();
                                aud.TransID = TransID;
                                // Dates are formatted only after the difference test has passed. A
                                // change from a default DateTime to a real date therefore still
                                // writes a row, with an old value of "".
                                if (properties[i].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (objnew != null)
                                    {
                                        if (Convert.ToDateTime(objnew) != new DateTime())
                                        {
                                            objnew = Convert.ToDateTime(objnew).ToString("dd/MM/yyyy");
                                        }
                                        else
                                            objnew = "";
                                    }
                                    if (objold != null)
                                    {
                                        if (Convert.ToDateTime(objold) != new DateTime())
                                        {
                                            objold = Convert.ToDateTime(objold).ToString("dd/MM/yyyy");
                                        }
                                        else
                                            objold = "";
                                    }
                                }
                                // The employee number, period and cycle come from obj.Employee, so
                                // obj.Employee must be populated.
                                aud.Empno = obj.Employee.No;
                                aud.NewValue = objnew.ToString().Trim();
                                aud.OldValue = objold.ToString().Trim();
                                aud.Operation = "UPDATE";
                                aud.Description = "Career";
                                aud.TranStamp = DateTime.Now;
                                aud.User.UserID = accesstoken.User.UserID;
                                aud.Period.Value = obj.Employee.Period.Value;
                                aud.Cycle.Code = obj.Employee.Cycle.Code;
                                aud.TransID = TransID;
                                aud.TableName = "EMP_PROS";
                                // The column name comes from the path. For a dotted path only
                                // segment 0 is used, so SalaryType.Value gives SALARYTYPE and
                                // Employee.SupervisorCode.Value gives EMPLOYEE.
                                if (lstprg[j].ToString().Trim().ToUpper().Contains("."))
                                {
                                    string fieldname = lstprg[j].ToString().Trim().ToUpper().Split('.')[0];
                                    // In this branch only the final else assigns aud.FieldName.
                                    // The dotted entries in the list, SALARYTYPE and EMPLOYEE,
                                    // match none of the renames and so reach that else.
                                    if (fieldname == "OLDSALARY")  fieldname = "OLD_SALARY";
                                    else if (fieldname == "NEWSLARY") fieldname = "NEW_SALARY";
                                    else if (fieldname == "INCREMENTSALARY") fieldname = "INCREMENT_AMT";
                                    else if (fieldname == "REASON") fieldname = "REASONS";
                                    else if (fieldname == "REMARK") fieldname = "REMARKS";
                                    else if (fieldname == "PROGRESSIONDATE") fieldname = "PROGRESSION_DATE";
                                    else if (fieldname == "PAYEFFECTIVEDATE") fieldname = "PAY_EFFECTIVE_DATE";
                                    else if (fieldname == "INCREMENTREVIEWDATE") fieldname = "INCRE_REVIEW_DATE";
                                    else if (fieldname == "NEXTINCREMENTDATE") fieldname = "NEXT_INCR_DATE";
                                    else aud.FieldName = fieldname;
                                }
                                else
                                {
                                    // Plain names are upper-cased and renamed to their EMP_PROS
                                    // columns: Newslary gives NEW_SALARY and IncrementReviewDate
                                    // gives INCRE_REVIEW_DATE. Names not listed, such as CODE,
                                    // PERCENT or AWS_DATE, are kept as they are.
                                    string fieldname = lstprg[j].ToString().Trim().ToUpper();
                                    if (fieldname == "OLDSALARY") fieldname = "OLD_SALARY";
                                    else if (fieldname == "NEWSLARY") fieldname = "NEW_SALARY";
                                    else if (fieldname == "INCREMENTSALARY") fieldname = "INCREMENT_AMT";
                                    else if (fieldname == "REASON") fieldname = "REASONS";
                                    else if (fieldname == "REMARK") fieldname = "REMARKS";
                                    else if (fieldname == "PROGRESSIONDATE") fieldname = "PROGRESSION_DATE";
                                    else if (fieldname == "PAYEFFECTIVEDATE") fieldname = "PAY_EFFECTIVE_DATE";
                                    else if (fieldname == "INCREMENTREVIEWDATE") fieldname = "INCRE_REVIEW_DATE";
                                    else if (fieldname == "NEXTINCREMENTDATE") fieldname = "NEXT_INCR_DATE";
                                    aud.FieldName = fieldname;
                                }
                                // For ZENNETOR, an empty old CUSTOM1 or CUSTOM2 is recorded as
                                // "Y".
                                if(accesstoken.Customize_Company == "ZENNETOR")
                                {
                                    // The difference test above used the raw empty string. An old
                                    // "" and a new "Y" therefore still write a row, and that row
                                    // then shows Y as both its old and its new value.
                                    if (aud.FieldName == "CUSTOM1") aud.OldValue = aud.OldValue == string.Empty ? "Y" : aud.OldValue;
                                    if (aud.FieldName == "CUSTOM2") aud.OldValue = aud.OldValue == string.Empty ? "Y" : aud.OldValue;
                                }
                                auditDAL.InsertWithEmpNo(aud, zo, false);

                            }
                        }
                    }
                }
                if (isInternalTran == true)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (isInternalTran == true)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (isInternalTran == true)
                {
                    this.CloseDB();
                }
            }
        }


        /// <summary>
        /// Writes eight DELETE rows for an employee's progression: the old progression code and
        /// seven organisational values. The rows carry no new value and skip the comparison, so
        /// they are written even when the old value is empty. A single Audit object is reused, so
        /// every row shares the operation, timestamp, user, period and cycle set first; only
        /// FieldName and OldValue change between inserts.
        /// </summary>
        public void DeleteAuditEmpPros(Employee obj, AccessToken accesstoken, DbToken dbToken)
        {
            bool isInternalTran = false;
            try
            {
                if (zo == null)
                {
                    isInternalTran = true;
                    this.OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                Audit aud = new Audit();
                AuditDAL auditDAL = new AuditDAL();

                aud.OldValue = obj.Progression.Code;
                aud.Operation = "DELETE";
                aud.Description = "DELETE EMS-CAREER";
                aud.TranStamp = DateTime.Now;
                aud.User.UserID = accesstoken.User.UserID;
                aud.Empno = obj.No;
                aud.FieldName = "CODE";
                aud.Period.Value = obj.Period.Value;
                aud.Cycle.Code = obj.Cycle.Code;
                aud.TableName = "EMP_PROS";
                auditDAL.InsertWithEmpNo(aud, zo, false);

                aud.FieldName = "DEPARTMENT";
                aud.OldValue = obj.Department.Value;
                auditDAL.InsertWithEmpNo(aud, zo, false);
                aud.FieldName = "CATEGORY";
                aud.OldValue = obj.Category.Value;
                auditDAL.InsertWithEmpNo(aud, zo, false);
                aud.FieldName = "OCCUPATION";
                aud.OldValue = obj.Occupation.Value;
                auditDAL.InsertWithEmpNo(aud, zo, false);
                // COMPANYCODE matches the name UpdateAuditEmployee gives to Company.Code.
                aud.FieldName = "COMPANYCODE";
                aud.OldValue = obj.Company.Code;
                auditDAL.InsertWithEmpNo(aud, zo, false);
                aud.FieldName = "DIVISION";
                aud.OldValue = obj.Division.Value;
                auditDAL.InsertWithEmpNo(aud, zo, false);
                aud.FieldName = "COST_CENTRE";
                // Only the first cost centre entry is recorded. An empty EmployeeCostCentre list
                // throws here, after five rows have already been inserted, and an internal
                // transaction is then rolled back.
                aud.OldValue = obj.EmployeeCostCentre[0].CostCentre.Value;
                auditDAL.InsertWithEmpNo(aud, zo, false);
                aud.FieldName = "CLASSIFICATION_CODE";
                aud.OldValue = obj.Classification.Value;
                auditDAL.InsertWithEmpNo(aud, zo, false);

                if (isInternalTran == true)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (isInternalTran == true)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (isInternalTran == true)
                {
                    this.CloseDB();
                }
            }
        }
        #endregion
    }
}
