/*
 * Writes field-level audit rows for an employee import, and loads an employee's bank accounts. The
 * two audit methods share one algorithm. A fixed list of property paths is matched by reflection
 * against the new object's public properties, and each matched value is read from both the new and
 * the old object. Every pair whose string forms differ becomes one Audit row, inserted at once
 * through the supplied dbconn. For customer "LORREVEX" those rows share one header row created at
 * the first difference. The bank loader turns reader rows from EmployeeBankDAL into Bank objects,
 * reading extra columns according to the country and the employee's ISMulti flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using System.Reflection;

using EpayrollServiceLibrary;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, IEmployeeBAL, IDisposable
    {
        /// <summary>
        /// Compares obj with oldobj over the career fields in ccList and inserts one audit row for
        /// each field that changed, all through dbconn. If obj is null nothing is written.
        /// Otherwise oldobj must be non-null and of obj's runtime type, because its properties are
        /// taken at the same indexes j (and q for nested ones) found on obj's type. Example:
        /// Department.Value going from "D01" to "D02" gives a row with FieldName "DEPARTMENT",
        /// OldValue "D01" and NewValue "D02".
        /// </summary>
        public void UpdateAuditEmpPros(Employee obj, Employee oldobj, string CusCom, string UserID, DbUtil.DbConnect dbconn)
        {
            // Entries are matched case-insensitively after trimming. A name with no dot is a
            // property of the object itself. "A.B" reads property B of the object held in property
            // A. "A.B.C" matches B on the object and C on B's value. Rows are inserted in the
            // order of this list, since it drives the outer loop.
            List<string> ccList = new List<string>();
            ccList.Add("Department.Value"); ccList.Add("Section.Value"); ccList.Add("JobGrade.Value");
            ccList.Add("Category.Value"); ccList.Add("Occupation.Value"); ccList.Add("Grade.Value");
            ccList.Add("CostCenter.Value"); ccList.Add("Division.Value"); ccList.Add("Classification.Value");
            // Underscored entries such as JOB_BAND_CODE have no dot, so they must equal a direct
            // property name apart from case.
            ccList.Add("Company.Code"); ccList.Add("JOB_BAND_CODE"); ccList.Add("PROFESSION_CODE");
            ccList.Add("OldCostCenter"); ccList.Add("OldOccupation"); ccList.Add("EmploymentType");
            ccList.Add("WorkGroup"); ccList.Add("SupervisorCode.Value"); ccList.Add("Branch.Value");
            ccList.Add("LocationCode.Value");
            // isStartNow is never set to true in this method. The commit, rollback and CloseDB
            // branches below therefore do not run, and transaction control stays with whoever owns
            // dbconn.
            bool isStartNow = false;
            try
            {
                Audit audit = new Audit();
                AuditDAL auditDAL = new AuditDAL();
                // f stays 0 for every customer other than "LORREVEX", so their audit rows carry TransID
                // 0.
                var f = 0;// for audit main (audit header - f= 0)
                if (obj != null)
                {
                    // For each list entry every property of obj is visited. Properties that do not
                    // match the entry leave p1 and p2 null; these become "" further down and
                    // compare equal. So only the matching property can produce a row.
                    Type objType = obj.GetType();
                    PropertyInfo[] objPropInfo = objType.GetProperties();
                    object p1 = null;
                    object p2 = null;
                    for (int i = 0; i < ccList.Count; i++)
                    {
                        for (int j = 0; j < objPropInfo.Length; j++)
                        {
                            // Reset for each property so that a value read for an earlier matching
                            // property cannot leak into the comparison of a non-matching one.
                            p1 = null;
                            p2 = null;
                            if (ccList[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                // Split('.').Length - 1 counts the dots, so "Department.Value"
                                // gives 1 and takes this branch.
                                if (ccList[i].ToString().Trim().ToUpper().Split('.').Length - 1 == 1)
                                {
                                    if (ccList[i].ToString().Trim().ToUpper().Split('.')[0] == objPropInfo[j].Name.Trim().ToUpper())
                                    {
                                        if (objPropInfo[j].GetType().IsClass)
                                        {
                                            Type refType = objPropInfo[j].PropertyType;
                                            PropertyInfo[] refTypeProp = refType.GetProperties();
                                            for (int q = 0; q < refTypeProp.Length; q++)
                                            {
                                                if (ccList[i].ToString().Trim().ToUpper().Split('.')[1] == refTypeProp[q].Name.Trim().ToUpper())
                                                {
                                                    // The new value is read from the object held in the
                                                    // matched property. If that object is null, GetValue
                                                    // on the nested instance property throws
                                                    // TargetException and the whole call fails.
                                                    p1 = refTypeProp[q].GetValue(objPropInfo[j].GetValue(obj, null), null);

                                                    // The old value is found by reusing indexes j and q
                                                    // on oldobj's type rather than by name. This reaches
                                                    // the same property when oldobj has the same type as
                                                    // obj.
                                                    Type refType1 = oldobj.GetType();
                                                    PropertyInfo[] refTypeProp1 = refType1.GetProperties();
                                                    Type refType11 = refTypeProp1[j].PropertyType;
                                                    PropertyInfo[] refTypeProp11 = refType11.GetProperties();
                                                    p2 = refTypeProp11[q].GetValue(refTypeProp1[j].GetValue(oldobj, null), null);

                                                    // Stops scanning nested properties once the second
                                                    // segment matches; the outer loop over obj's
                                                    // properties carries on.
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            p1 = objPropInfo[j].GetValue(obj, null);
                                            Type refType = oldobj.GetType();
                                            PropertyInfo[] refTypeProp = refType.GetProperties();
                                            p2 = refTypeProp[j].GetValue(oldobj, null);
                                        }
                                    }
                                }
                                // Two dots select this branch. The middle segment is matched on
                                // obj and the last segment on its value. The first segment takes
                                // no part in matching but still becomes FieldName below.
                                if (ccList[i].ToString().Trim().ToUpper().Split('.').Length - 1 == 2)
                                {
                                    if (ccList[i].ToString().Trim().ToUpper().Split('.')[1] == objPropInfo[j].Name.Trim().ToUpper())
                                    {
                                        if (objPropInfo[j].GetType().IsClass)
                                        {
                                            Type refType = objPropInfo[j].PropertyType;
                                            PropertyInfo[] refTypeProp = refType.GetProperties();
                                            for (int q = 0; q < refTypeProp.Length; q++)
                                            {
                                                if (ccList[i].ToString().Trim().ToUpper().Split('.')[2] == refTypeProp[q].Name.Trim().ToUpper())
                                                {
                                                    p1 = refTypeProp[q].GetValue(objPropInfo[j].GetValue(obj, null), null);

                                                    Type refType1 = oldobj.GetType();
                                                    PropertyInfo[] refTypeProp1 = refType1.GetProperties();
                                                    Type refType11 = refTypeProp1[j].PropertyType;
                                                    PropertyInfo[] refTypeProp11 = refType11.GetProperties();
                                                    p2 = refTypeProp11[q].GetValue(refTypeProp1[j].GetValue(oldobj, null), null);

                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            p1 = objPropInfo[j].GetValue(obj, null);
                                            Type refType = oldobj.GetType();
                                            PropertyInfo[] refTypeProp = refType.GetProperties();
                                            p2 = refTypeProp[j].GetValue(oldobj, null);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A plain name compares the property values directly; oldobj's
                                // value is again taken at index j, and a null oldobj throws here.
                                if (ccList[i].ToString().Trim().ToUpper() == objPropInfo[j].Name.Trim().ToUpper())
                                {
                                    p1 = objPropInfo[j].GetValue(obj, null);

                                    p2 = oldobj.GetType().GetProperties()[j].GetValue(oldobj, null);
                                }
                            }

                            // Null on either side becomes "", so null and an empty string count as
                            // equal, and a change from null to a value is logged with an empty
                            // OldValue.
                            if (p1 == null)
                                p1 = "";
                            if (p2 == null)
                                p2 = "";

                            // String.CompareTo uses the current culture and compares the ToString
                            // forms. Values that print the same, such as the number 5 and the text
                            // "5", count as unchanged.
                            if (p1.ToString().CompareTo(p2.ToString()) != 0)
                            {
                                // For customer "LORREVEX" the first differing field creates one header
                                // row whose ID comes back through f; later rows reuse that ID
                                // because f is no longer 0, assuming the returned ID is non-zero.
                                if (CusCom == "LORREVEX" && f == 0)
                                {
                                    //For LORREVEX - Insert Auditmain Header - Start

                                    AuditMainHeader auditmain = new AuditMainHeader();
                                    auditmain.EMP_NO = obj.No;
                                    auditmain.STATUS = 'P';

                                    auditDAL.UpdateAndReturnID(auditmain, ref f, dbconn);

                                    //For LORREVEX - Insert Auditmain Header - End
                                }

                                // A fresh Audit for each changed field keeps values from the
                                // previous row out of this one.
                                audit = new Audit();
                                audit.TransID = f;

                                // The check uses the type of the top-level property, so only
                                // plain-named fields are reformatted; a nested path is tested
                                // against its outer property's type. Only a non-nullable DateTime
                                // matches, since a nullable one reports the type name Nullable`1.
                                if (objPropInfo[j].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    // p1 and p2 are never null here, so both blocks always run for
                                    // a DateTime field. The default DateTime is written as "", and
                                    // any other value as two-digit day, two-digit month and
                                    // four-digit year. The decision to log was made earlier on the
                                    // full ToString text, so a change only in time of day still
                                    // produces a row whose old and new dates read the same.
                                    if (p1 != null)
                                    {
                                        DateTime dt1 = Convert.ToDateTime(p1);

                                        if (dt1 != new DateTime())
                                        {
                                            dt1 = Convert.ToDateTime(p1);
                                            p1 = dt1.ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            p1 = "";
                                        }
                                    }
                                    if (p2 != null)
                                    {
                                        DateTime dt2 = Convert.ToDateTime(p2);

                                        if (dt2 != new DateTime())
                                        {
                                            dt2 = Convert.ToDateTime(p2);
                                            p2 = dt2.ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            p2 = "";
                                        }
                                    }
                                }
                                // obj.Period and obj.Cycle must be non-null. The new Audit must
                                // already hold User, Period and Cycle objects, because values are
                                // assigned into them directly. TranStamp takes local time as each
                                // row is built, so rows from one call can carry slightly different
                                // stamps.
                                audit.Empno = obj.No;
                                audit.NewValue = p1.ToString().Trim();
                                audit.OldValue = p2.ToString().Trim();
                                audit.Operation = "UPDATE";
                                audit.Description = "Career";
                                audit.TranStamp = DateTime.Now;
                                audit.User.UserID = UserID;
                                audit.Period.Value = obj.Period.Value;
                                audit.Cycle.Code = obj.Cycle.Code;
                                // Same f as set above: 0 unless a "LORREVEX" header was created in
                                // this call.
                                audit.TransID = f;
                                audit.TableName = "EMP_PROS";
                                // FieldName is the path's first segment in upper case, so
                                // "SupervisorCode.Value" becomes "SUPERVISORCODE" and
                                // "JOB_BAND_CODE" stays as it is. For a two-dot path this is the
                                // segment that played no part in matching.
                                if (ccList[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    audit.FieldName = ccList[i].ToString().Trim().ToUpper().Split('.')[0];
                                }
                                else
                                {
                                    audit.FieldName = ccList[i].ToString().Trim().ToUpper();
                                }

                                // For "ZENNETOR" an empty old CUSTOM1 or CUSTOM2 is logged as
                                // "Y"; neither name is in ccList here, so these lines only act if
                                // the list grows.
                                if (CusCom == "ZENNETOR")
                                {
                                    if (audit.FieldName == "CUSTOM1")
                                        audit.OldValue = audit.OldValue == string.Empty ? "Y" : audit.OldValue;

                                    if (audit.FieldName == "CUSTOM2")
                                        audit.OldValue = audit.OldValue == string.Empty ? "Y" : audit.OldValue;
                                }

                                audit.Otherdesciption = "Update from Employee Import.";
                                // Each row is inserted straight away through dbconn, so rows
                                // written before a later exception are not undone by this method.
                                auditDAL.InsertWithEmpNo(audit, dbconn, false);
                            }
                        }
                    }
                }
                if (isStartNow)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception e)
            {
                // isStartNow is false, so no rollback or CloseDB happens. The exception reaches
                // the caller with dbconn as it was and any inserted rows in place; throw e
                // restarts the stack trace at this line.
                if (isStartNow)
                {
                    dbconn.TransRollback();
                }
                throw e;
            }
            finally
            {
                if (isStartNow) { CloseDB(); }
            }
        }

        /// <summary>
        /// Same compare-and-insert algorithm as UpdateAuditEmpPros, applied to Employment fields
        /// and written with TableName "EMPLOYMT" and Description "Employment". Employee number,
        /// period and cycle come from obj.Employee, so obj.Employee and its Period and Cycle must
        /// be non-null whenever any field differs. oldobj must be non-null and share obj's runtime
        /// type. There is no "ZENNETOR" step in this method.
        /// </summary>
        public void UpdateAuditEmployment(Employment obj, Employment oldobj, string CusCom, string UserID, DbUtil.DbConnect dbconn)
        {
            // "FcurrCode.Value" is the only nested path; the others are direct Employment
            // properties. If Confirm_due_date or Confirm_on_date is a non-nullable DateTime, it is
            // logged in day/month/year form, and an unset value as "".
            List<string> ccList = new List<string>();
            ccList.Add("Employment_status"); ccList.Add("Probation_period"); ccList.Add("Ic_check_no");
            ccList.Add("FcurrCode.Value"); ccList.Add("Nss_status"); ccList.Add("Confirm_due_date");
            ccList.Add("Confirm_on_date");
            // isStartNow stays false, so the commit, rollback and close branches below never run,
            // and whoever owns dbconn controls the transaction.
            bool isStartNow = false;
            try
            {
                Audit audit = new Audit();
                AuditDAL auditDAL = new AuditDAL();
                // For "LORREVEX" f stays 0 until the first changed field creates the header, then
                // every later row of this call reuses the returned ID; other customers keep 0.
                var f = 0;// for audit main (audit header - f= 0)
                if (obj != null)
                {
                    Type objType = obj.GetType();
                    PropertyInfo[] objPropInfo = objType.GetProperties();
                    object p1 = null;
                    object p2 = null;
                    for (int i = 0; i < ccList.Count; i++)
                    {
                        for (int j = 0; j < objPropInfo.Length; j++)
                        {
                            p1 = null;
                            p2 = null;
                            // Path handling mirrors UpdateAuditEmpPros: the number of dots picks a
                            // direct, one-level or two-level lookup, and oldobj is read at the
                            // same indexes j and q.
                            if (ccList[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (ccList[i].ToString().Trim().ToUpper().Split('.').Length - 1 == 1)
                                {
                                    if (ccList[i].ToString().Trim().ToUpper().Split('.')[0] == objPropInfo[j].Name.Trim().ToUpper())
                                    {
                                        if (objPropInfo[j].GetType().IsClass)
                                        {
                                            Type refType = objPropInfo[j].PropertyType;
                                            PropertyInfo[] refTypeProp = refType.GetProperties();
                                            for (int q = 0; q < refTypeProp.Length; q++)
                                            {
                                                if (ccList[i].ToString().Trim().ToUpper().Split('.')[1] == refTypeProp[q].Name.Trim().ToUpper())
                                                {
                                                    // If the Employment property named by the first
                                                    // segment is null, reading its nested property
                                                    // throws, and the call fails before any row for this
                                                    // field.
                                                    p1 = refTypeProp[q].GetValue(objPropInfo[j].GetValue(obj, null), null);

                                                    Type refType1 = oldobj.GetType();
                                                    PropertyInfo[] refTypeProp1 = refType1.GetProperties();
                                                    Type refType11 = refTypeProp1[j].PropertyType;
                                                    PropertyInfo[] refTypeProp11 = refType11.GetProperties();
                                                    p2 = refTypeProp11[q].GetValue(refTypeProp1[j].GetValue(oldobj, null), null);

                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            p1 = objPropInfo[j].GetValue(obj, null);
                                            Type refType = oldobj.GetType();
                                            PropertyInfo[] refTypeProp = refType.GetProperties();
                                            p2 = refTypeProp[j].GetValue(oldobj, null);
                                        }
                                    }
                                }
                                if (ccList[i].ToString().Trim().ToUpper().Split('.').Length - 1 == 2)
                                {
                                    if (ccList[i].ToString().Trim().ToUpper().Split('.')[1] == objPropInfo[j].Name.Trim().ToUpper())
                                    {
                                        if (objPropInfo[j].GetType().IsClass)
                                        {
                                            Type refType = objPropInfo[j].PropertyType;
                                            PropertyInfo[] refTypeProp = refType.GetProperties();
                                            for (int q = 0; q < refTypeProp.Length; q++)
                                            {
                                                if (ccList[i].ToString().Trim().ToUpper().Split('.')[2] == refTypeProp[q].Name.Trim().ToUpper())
                                                {
                                                    p1 = refTypeProp[q].GetValue(objPropInfo[j].GetValue(obj, null), null);

                                                    Type refType1 = oldobj.GetType();
                                                    PropertyInfo[] refTypeProp1 = refType1.GetProperties();
                                                    Type refType11 = refTypeProp1[j].PropertyType;
                                                    PropertyInfo[] refTypeProp11 = refType11.GetProperties();
                                                    p2 = refTypeProp11[q].GetValue(refTypeProp1[j].GetValue(oldobj, null), null);

                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            p1 = objPropInfo[j].GetValue(obj, null);
                                            Type refType = oldobj.GetType();
                                            PropertyInfo[] refTypeProp = refType.GetProperties();
                                            p2 = refTypeProp[j].GetValue(oldobj, null);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (ccList[i].ToString().Trim().ToUpper() == objPropInfo[j].Name.Trim().ToUpper())
                                {
                                    p1 = objPropInfo[j].GetValue(obj, null);
                                    // oldobj is dereferenced here. Employment_status is the first
                                    // entry and a direct one, so a null oldobj with a non-null obj
                                    // throws on that first entry.
                                    p2 = oldobj.GetType().GetProperties()[j].GetValue(oldobj, null);
                                }
                            }

                            // Non-matching properties leave both values null; turning them into ""
                            // makes them compare equal, so they add no row.
                            if (p1 == null)
                                p1 = "";
                            if (p2 == null)
                                p2 = "";

                            if (p1.ToString().CompareTo(p2.ToString()) != 0)
                            {
                                // Header creation for "LORREVEX" uses obj.Employee.No, so obj.Employee
                                // must be non-null once any field differs.
                                if (CusCom == "LORREVEX" && f == 0)
                                {
                                    //For LORREVEX - Insert Auditmain Header - Start

                                    AuditMainHeader auditmain = new AuditMainHeader();
                                    auditmain.EMP_NO = obj.Employee.No;
                                    auditmain.STATUS = 'P';

                                    auditDAL.UpdateAndReturnID(auditmain, ref f, dbconn);

                                    //For LORREVEX - Insert Auditmain Header - End
                                }

                                audit = new Audit();
                                audit.TransID = f;

                                // Dates are formatted as in UpdateAuditEmpPros, keyed on the
                                // top-level property type; whether to log was already decided on
                                // the unformatted text.
                                if (objPropInfo[j].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (p1 != null)
                                    {
                                        DateTime dt1 = Convert.ToDateTime(p1);

                                        if (dt1 != new DateTime())
                                        {
                                            dt1 = Convert.ToDateTime(p1);
                                            p1 = dt1.ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            p1 = "";
                                        }
                                    }
                                    if (p2 != null)
                                    {
                                        DateTime dt2 = Convert.ToDateTime(p2);

                                        if (dt2 != new DateTime())
                                        {
                                            dt2 = Convert.ToDateTime(p2);
                                            p2 = dt2.ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            p2 = "";
                                        }
                                    }
                                }
                                audit.Empno = obj.Employee.No;
                                audit.NewValue = p1.ToString().Trim();
                                audit.OldValue = p2.ToString().Trim();
                                audit.Operation = "UPDATE";
                                audit.Description = "Employment";
                                audit.TranStamp = DateTime.Now;
                                audit.User.UserID = UserID;
                                audit.Period.Value = obj.Employee.Period.Value;
                                audit.Cycle.Code = obj.Employee.Cycle.Code;
                                audit.TransID = f;
                                audit.TableName = "EMPLOYMT";
                                // FieldName drops everything after the first dot, so
                                // "FcurrCode.Value" is logged as "FCURRCODE".
                                if (ccList[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    audit.FieldName = ccList[i].ToString().Trim().ToUpper().Split('.')[0];
                                }
                                else
                                {
                                    audit.FieldName = ccList[i].ToString().Trim().ToUpper();
                                }
                                audit.Otherdesciption = "Update from Employee Import.";
                                // Inserted at once through dbconn; earlier rows stay if a later
                                // step throws.
                                auditDAL.InsertWithEmpNo(audit, dbconn, false);
                            }
                        }
                    }
                }

                if (isStartNow)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception e)
            {
                if (isStartNow)
                {
                    dbconn.TransRollback();
                }
                throw e;
            }
            finally
            {
                if (isStartNow) { CloseDB(); }
            }
        }

        /// <summary>
        /// Returns the employee's bank rows as Bank objects in the order the reader yields them; an
        /// employee with no rows gets an empty list. When zo is null the method calls OpenDB with a
        /// token built from accesstoken, calls TransBegin on zo, and later commits and calls
        /// CloseDB itself. Otherwise it uses zo as found and leaves commit and closing to the
        /// caller.
        /// </summary>
        public List<Bank> LoadAllEmployeeBank(Employee employee, CompanyCountry ccobj, AccessToken accesstoken)
        {
            // The token is built on every call, though OpenDB uses it only when zo is null.
            DbUtil.DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            
            DataSet ds = new DataSet();
            EmployeeBankDAL bankDAL = new EmployeeBankDAL();
            List<Bank> objBankList = new List<Bank>();
            Bank objbank = null;
            IDataReader idr = null;
            // Records whether this call began the transaction and therefore must commit and call
            // CloseDB; it stays false when zo already exists.
            bool isStartNow = false;
            try
            {
                if (zo == null)
                {
                    isStartNow = true;
                    OpenDB(dbtoken);
                    zo.TransBegin();
                }
                // The country is written onto the caller's employee object before the DAL call, so
                // the caller sees it changed after this method returns.
                employee.Country = accesstoken.Country;
                idr = bankDAL.LoadAllEmployeeBank(employee, zo);
                while (idr.Read())
                {
                    objbank = new Bank();
                    // Each column is read only when it is not DBNull, so a null column leaves the
                    // Bank property at its default; AMOUNT is handled differently below.
                    if (idr["IS_DEFAULT"] != DBNull.Value)
                    {
                        objbank.Is_Default = idr["IS_DEFAULT"].ToString().Trim();
                    }
                    if (idr["BANKNAME"] != DBNull.Value)
                    {
                        objbank.BankName = idr["BANKNAME"].ToString().Trim();
                    }
                    if (idr["BANK_AC_NO"] != DBNull.Value)
                    {
                        objbank.Bank_Ac_No = idr["BANK_AC_NO"].ToString().Trim();
                    }
                    if (idr["AMOUNT"] != DBNull.Value)
                    {
                        // An explicit unboxing cast needs the column to come back as a double; a
                        // decimal or float column throws InvalidCastException here.
                        objbank.Amount = (double)idr["AMOUNT"];
                    }
                    else
                    {
                        // NaN marks a missing amount so it can be told apart from a stored 0;
                        // callers testing it must use double.IsNaN, since NaN never equals itself.
                        objbank.Amount = double.NaN;
                    }
                    // A null PERCENT_ leaves Percent_ at its default rather than NaN, unlike
                    // AMOUNT.
                    if (idr["PERCENT_"] != DBNull.Value)
                    {
                        objbank.Percent_ = (double)idr["PERCENT_"];
                    }
                    if (idr["BANK_ID"] != DBNull.Value)
                    {
                        objbank.Bank_ID = idr["BANK_ID"].ToString().Trim();
                    }
                    if (idr["BANK_BRANCH"] != DBNull.Value)
                    {
                        objbank.Bank_Branch = idr["BANK_BRANCH"].ToString().Trim();
                    }
                    if (idr["CURR_CODE"] != DBNull.Value)
                    {
                        objbank.Curr_Code = idr["CURR_CODE"].ToString().Trim();
                    }
                    if (idr["MULTI_CURR_FLAG"] != DBNull.Value)
                    {
                        objbank.Multi_Curr_Flag = idr["MULTI_CURR_FLAG"].ToString().Trim();
                    }
                    if (idr["REFERENCE_NO"] != DBNull.Value)
                    {
                        objbank.Reference_no = idr["REFERENCE_NO"].ToString().Trim();
                    }
                    if (idr["PARTICULAR"] != DBNull.Value)
                    {
                        objbank.Particular = idr["PARTICULAR"].ToString().Trim();
                    }
                    if (idr["TRANSACTIONID"] != DBNull.Value)
                    {
                        // The int cast likewise needs the column to arrive as a 32-bit integer.
                        objbank.TransactionID = (int)idr["TRANSACTIONID"];
                    }

                    // These columns are indexed only under the matching country, so the reader
                    // does not have to contain them for other countries; the comparison is exact
                    // and case-sensitive.
                    if (accesstoken.Country == "INDONESIA")
                    {
                        if (idr["BENEFICIARY"] != DBNull.Value)
                        {
                            objbank.Beneficiary = idr["BENEFICIARY"].ToString().Trim();
                        }
                    }
                    if (accesstoken.Country == "MALAYSIA")
                    {
                        if (idr["ID_TYPE"] != DBNull.Value)
                        {
                            objbank.ID_Type = idr["ID_TYPE"].ToString().Trim();
                        }
                        if (idr["ID_NUMBER"] != DBNull.Value)
                        {
                            // ID_NUMBER is cast straight to string and, unlike the other text
                            // columns, is not trimmed; a non-string column type throws here.
                            objbank.ID_Number = (string)idr["ID_NUMBER"];
                        }
                        if (idr["BENEFICIARY"] != DBNull.Value)
                        {
                            objbank.Beneficiary = idr["BENEFICIARY"].ToString().Trim();
                        }
                    }

                    // The beneficiary-bank and intermediary-bank columns are read only when
                    // ISMulti is exactly "T". For any other value these properties keep their
                    // defaults, and the columns need not be in the reader.
                    if (employee.ISMulti == "T")
                    {
                        if (idr["RECEIVER_BANK_NAME"] != DBNull.Value)
                        {
                            objbank.Receiver_bank_name = idr["RECEIVER_BANK_NAME"].ToString().Trim();
                        }
                        if (idr["BEN_BANK_AC_NAME"] != DBNull.Value)
                        {
                            objbank.Ben_bank_ac_name = idr["BEN_BANK_AC_NAME"].ToString().Trim();
                        }
                        if (idr["B_BANK_SWIFTCODE"] != DBNull.Value)
                        {
                            objbank.B_bank_swiftcode = idr["B_BANK_SWIFTCODE"].ToString().Trim();
                        }
                        if (idr["B_BANK_ADDR1"] != DBNull.Value)
                        {
                            objbank.B_bank_addr1 = idr["B_BANK_ADDR1"].ToString().Trim();
                        }
                        if (idr["B_BANK_ADDR2"] != DBNull.Value)
                        {
                            objbank.B_bank_addr2 = idr["B_BANK_ADDR2"].ToString().Trim();
                        }
                        if (idr["B_BANK_ADDR3"] != DBNull.Value)
                        {
                            objbank.B_bank_addr3 = idr["B_BANK_ADDR3"].ToString().Trim();
                        }
                        if (idr["B_COUNTRY"] != DBNull.Value)
                        {
                            objbank.B_Country = idr["B_COUNTRY"].ToString().Trim();
                        }
                        if (idr["B_PARTY_IDENTIFIER"] != DBNull.Value)
                        {
                            objbank.B_party_identifier = idr["B_PARTY_IDENTIFIER"].ToString().Trim();
                        }
                        if (idr["ROUTE_MTD"] != DBNull.Value)
                        {
                            objbank.Route_mtd = idr["ROUTE_MTD"].ToString().Trim();
                        }
                        if (idr["INTER_BANK_SWIFTCODE"] != DBNull.Value)
                        {
                            objbank.Inter_bank_swiftcod = idr["INTER_BANK_SWIFTCODE"].ToString().Trim();
                        }
                        if (idr["INTER_BANK_NAME"] != DBNull.Value)
                        {
                            objbank.Inter_bank_name = idr["INTER_BANK_NAME"].ToString().Trim();
                        }
                        if (idr["INTER_BANK_ADDR1"] != DBNull.Value)
                        {
                            objbank.Inter_Bank_Addr1 = idr["INTER_BANK_ADDR1"].ToString().Trim();
                        }
                        if (idr["INTER_BANK_ADDR2"] != DBNull.Value)
                        {
                            objbank.Inter_Bank_Addr2 = idr["INTER_BANK_ADDR2"].ToString().Trim();
                        }
                        if (idr["INTER_BANK_ADDR3"] != DBNull.Value)
                        {
                            objbank.Inter_Bank_Addr3 = idr["INTER_BANK_ADDR3"].ToString().Trim();
                        }
                        if (idr["INTER_BANK_CTRY"] != DBNull.Value)
                        {
                            objbank.Inter_bank_ctry = idr["INTER_BANK_CTRY"].ToString().Trim();
                        }
                        if (idr["INTER_BANK_PARTY_ID"] != DBNull.Value)
                        {
                            objbank.Inter_bank_party_id = idr["INTER_BANK_PARTY_ID"].ToString().Trim();
                        }
                        if (idr["DESCR4"] != DBNull.Value)
                        {
                            objbank.Descr4 = idr["DESCR4"].ToString().Trim();
                        }
                        if (idr["INTER_BANK_ROUTE_MTD"] != DBNull.Value)
                        {
                            objbank.Inter_bank_route_mtd = idr["INTER_BANK_ROUTE_MTD"].ToString().Trim();
                        }

                    }

                    // One Bank is added for every reader row, including a row whose columns are
                    // all null.
                    objBankList.Add(objbank);
                }

                // For "LORREVEX" the withheld value is placed on the first bank's Employee only, so
                // callers must read it from index 0; this assumes Bank creates its Employee
                // object.
                if (accesstoken.Customize_Company == "LORREVEX" && objBankList.Count > 0)
                {
                    //custom for LORREVEX to store at objemployee
                    TerminationDAL tdal = new TerminationDAL();
                    // The withheld value is read through the same zo as the bank query, before any
                    // commit in this method.
                    objBankList[0].Employee.WithHeld = tdal.GetWithHeadByEmpNo(employee.No, zo);
                }


                // Commit happens only when this call began the transaction; with a zo that already
                // existed, the caller decides.
                if (isStartNow)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // throw ex resets the stack trace; the reader idr is closed in finally on either path.
                throw ex;
            }
            finally
            {
                if (idr != null) { idr.Dispose(); }
                // When this call opened zo, CloseDB runs on both success and failure; no
                // TransRollback is called on the failure path.
                if (isStartNow) { CloseDB(); }
                bankDAL = null;
            }

            // The list is returned only after the reader has been disposed and, if this call
            // opened it, the database closed.
            return objBankList;
        }
    }
}
