/*
 * Records field-level change audits for an employee's free-field data, and loads a set of
 * employment details onto an employee object. Both audit methods build a list of property names,
 * read each name's new and old value by reflection, and turn both values into strings. For every
 * pair whose text differs they insert an audit row through AuditDAL. Under the customised-company
 * setting they first create one header row, and its returned ID stamps every audit row of that
 * call. All three methods share the class's zo connection field: when it is null they open their
 * own connection (the audit methods also a transaction) and close it in finally; otherwise they
 * run on the caller's connection and leave commit and close to the caller. GetEmployeeInformation
 * copies one data table's columns onto the passed Employee, then derives age and service years
 * and, for the customised company, edit and period settings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.PayrollCore;
using Lorrerex.WebUtil;
using System.ServiceModel;
using System.Web.Script.Serialization;
using ObjectLayer;
using System.Reflection;
using Renci.SshNet;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL,EpayrollServiceLibrary.IEmployeeBAL, IDisposable
    {
        #region Audit
        /// <summary>
        /// Writes one EMPMISC audit row for each listed property whose value in obj differs from a
        /// freshly loaded snapshot of the same employee. obj and obj.Employee must be non-null,
        /// because obj.Employee.No is read when the snapshot is loaded. Which fields are compared
        /// depends on the mode flags: IsDescAndIndicator takes precedence over
        /// IsCodeAndDescription, and when neither is set the numeric and date fields are compared.
        /// </summary>
        public void AuditUpdateFreeFieldEmpMisc(EmployeeMisc obj, AccessToken accesstoken,DbToken dbToken)
        {
            // Names of EmployeeMisc properties to compare, matched case-insensitively after
            // trimming. A name with no matching property never yields a row, because both of its
            // sides then read as empty.
            List<string> lstupdateProp = new List<string>();

            if (obj.IsDescAndIndicator)
            {
                
                lstupdateProp.Add("CHAR1");
                lstupdateProp.Add("CHAR2");
                lstupdateProp.Add("CHAR3");
                lstupdateProp.Add("CHAR4");
                lstupdateProp.Add("CHAR5");
                lstupdateProp.Add("CHAR6");
                lstupdateProp.Add("CHAR7");
                lstupdateProp.Add("CHAR8");
                lstupdateProp.Add("CHAR9");
                lstupdateProp.Add("CHAR10");
                lstupdateProp.Add("BOOLEAN1");
                lstupdateProp.Add("BOOLEAN2");
                lstupdateProp.Add("BOOLEAN3");
                lstupdateProp.Add("BOOLEAN4");
                lstupdateProp.Add("BOOLEAN5");
                lstupdateProp.Add("BOOLEAN6");
                lstupdateProp.Add("BOOLEAN7");
                lstupdateProp.Add("BOOLEAN8");
                lstupdateProp.Add("BOOLEAN9");
                lstupdateProp.Add("BOOLEAN10");

                // A Display_count of exactly 20 adds the second block of ten of each kind. Any
                // other value audits only the first block, so this mode compares 40 names when the
                // count is 20 and 20 names otherwise.
                if (obj.Display_count == 20)
                {
                    lstupdateProp.Add("CHAR11");
                    lstupdateProp.Add("CHAR12");
                    lstupdateProp.Add("CHAR13");
                    lstupdateProp.Add("CHAR14");
                    lstupdateProp.Add("CHAR15");
                    lstupdateProp.Add("CHAR16");
                    lstupdateProp.Add("CHAR17");
                    lstupdateProp.Add("CHAR18");
                    lstupdateProp.Add("CHAR19");
                    lstupdateProp.Add("CHAR20");
                    lstupdateProp.Add("BOOLEAN11");
                    lstupdateProp.Add("BOOLEAN12");
                    lstupdateProp.Add("BOOLEAN13");
                    lstupdateProp.Add("BOOLEAN14");
                    lstupdateProp.Add("BOOLEAN15");
                    lstupdateProp.Add("BOOLEAN16");
                    lstupdateProp.Add("BOOLEAN17");
                    lstupdateProp.Add("BOOLEAN18");
                    lstupdateProp.Add("BOOLEAN19");
                    lstupdateProp.Add("BOOLEAN20");
                }
                
            }
            else if (obj.IsCodeAndDescription)
            {

                // Code mode lists CODE1 to CODE9 here, giving 9 names, or 20 names when
                // Display_count is 20.
                lstupdateProp.Add("CODE1");
                lstupdateProp.Add("CODE2");               
                lstupdateProp.Add("CODE3");
                lstupdateProp.Add("CODE4");
                lstupdateProp.Add("CODE5");
                lstupdateProp.Add("CODE6");
                lstupdateProp.Add("CODE7");
                lstupdateProp.Add("CODE8");
                lstupdateProp.Add("CODE9");
                if (obj.Display_count == 20)
                {
                    lstupdateProp.Add("CODE10");
                    lstupdateProp.Add("CODE11");
                    lstupdateProp.Add("CODE12");
                    lstupdateProp.Add("CODE13");
                    lstupdateProp.Add("CODE14");
                    lstupdateProp.Add("CODE15");
                    lstupdateProp.Add("CODE16");
                    lstupdateProp.Add("CODE17");
                    lstupdateProp.Add("CODE18");
                    lstupdateProp.Add("CODE19");
                    lstupdateProp.Add("CODE20");
                }


            }
            else
            {
                // Fallback mode when neither flag is set: numeric and date fields, 20 names or 40
                // when Display_count is 20. Date properties are later written to the audit as
                // day/month/year text.
                lstupdateProp.Add("NUMERIC1");
                lstupdateProp.Add("NUMERIC2");
                lstupdateProp.Add("NUMERIC3");
                lstupdateProp.Add("NUMERIC4");
                lstupdateProp.Add("NUMERIC5");
                lstupdateProp.Add("NUMERIC6");
                lstupdateProp.Add("NUMERIC7");
                lstupdateProp.Add("NUMERIC8");
                lstupdateProp.Add("NUMERIC9");
                lstupdateProp.Add("NUMERIC10");
                lstupdateProp.Add("DATE1");
                lstupdateProp.Add("DATE2");
                lstupdateProp.Add("DATE3");
                lstupdateProp.Add("DATE4");
                lstupdateProp.Add("DATE5");
                lstupdateProp.Add("DATE6");
                lstupdateProp.Add("DATE7");
                lstupdateProp.Add("DATE8");
                lstupdateProp.Add("DATE9");
                lstupdateProp.Add("DATE10");

                if (obj.Display_count == 20)
                {
                    lstupdateProp.Add("NUMERIC11");
                    lstupdateProp.Add("NUMERIC12");
                    lstupdateProp.Add("NUMERIC13");
                    lstupdateProp.Add("NUMERIC14");
                    lstupdateProp.Add("NUMERIC15");
                    lstupdateProp.Add("NUMERIC16");
                    lstupdateProp.Add("NUMERIC17");
                    lstupdateProp.Add("NUMERIC18");
                    lstupdateProp.Add("NUMERIC19");
                    lstupdateProp.Add("NUMERIC20");
                    lstupdateProp.Add("DATE11");
                    lstupdateProp.Add("DATE12");
                    lstupdateProp.Add("DATE13");
                    lstupdateProp.Add("DATE14");
                    lstupdateProp.Add("DATE15");
                    lstupdateProp.Add("DATE16");
                    lstupdateProp.Add("DATE17");
                    lstupdateProp.Add("DATE18");
                    lstupdateProp.Add("DATE19");
                    lstupdateProp.Add("DATE20");
                }

            }

            // The old values come from a load keyed only on the employee number and the indicator
            // flag. For any change to be found, that stored data has to still hold the previous
            // values; if it already matches obj, no rows are written.
            EmployeeMisc Updateobj = new EmployeeMisc();
            Employee objEmployee = new Employee();
            objEmployee.No = obj.Employee.No;
            objEmployee.EmpMisc.IsDescAndIndicator = obj.IsDescAndIndicator;
            Updateobj = this.LoadFreeFieldMiscData(objEmployee, accesstoken);

            bool bTrans = false;
            try
            {
                // zo is the shared connection field. When it is null, no caller connection is
                // active, so this call opens its own, begins a transaction and, through bTrans,
                // takes charge of commit, rollback and close.
                if (zo == null)
                {
                    bTrans = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }
                // Also applied when a caller already opened zo, so the encryption setting always
                // follows this access token.
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                AuditDAL objAudityDAL = new AuditDAL();
                Audit objAudit = new Audit();
                // Header ID. It stays 0 until the first difference under the customised-company
                // setting creates the header; from then on it stamps every audit row of this call
                // as TransID.
                int id = 0;

                if (obj != null)
                {


                    // Reflected once. Index j into this array is also used on Updateobj's own
                    // property array, which relies on both objects being EmployeeMisc so the same
                    // index names the same property.
                    Type type = obj.GetType();
                    PropertyInfo[] properties = type.GetProperties();
                    Object o1 = null;
                    Object Name = null;

                    // Every property is scanned for each listed name. Only the property whose name
                    // matches can produce differing values, because all others leave both sides
                    // empty and compare equal.
                    for (int i = 0; i < lstupdateProp.Count; i++)
                    {
                        for (int j = 0; j < properties.Length; j++)
                        {
                            o1 = null;
                            Name = null;

                            if (lstupdateProp[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (lstupdateProp[i].ToString().Trim().ToUpper().Split('.')[0]
                                    == properties[j].Name.Trim().ToUpper())
                                {
                                    if (properties[j].GetType().IsClass)
                                    {

                                        Type objnew = properties[j].PropertyType;
                                        PropertyInfo[] objProp = objnew.GetProperties();

                                        for (int z = 0; z < objProp.Length; z++)
                                        {
                                            if (lstupdateProp[i].ToString().Trim().ToUpper().Split('.')[1]
                                                == objProp[z].Name.Trim().ToUpper())
                                            {
                                                o1 = objProp[z].GetValue(properties[j].GetValue(obj, null), null);

                                                Type objOldnew = Updateobj.GetType();
                                                PropertyInfo[] objOldProp = objOldnew.GetProperties();
                                                Type objnewold = objOldProp[j].PropertyType;
                                                PropertyInfo[] objOldProp1 = objnewold.GetProperties();
                                                Name = objOldProp1[z].GetValue(objOldProp[j].GetValue(Updateobj, null), null);

                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        o1 = properties[j].GetValue(obj, null);

                                        Type objOldnew = Updateobj.GetType();
                                        PropertyInfo[] objOldProp = objOldnew.GetProperties();

                                        Name = objOldProp[j].GetValue(Updateobj, null);
                                    }
                                }
                            }
                            else
                            {
                                // Plain names: the new value is read from obj and the old value
                                // from Updateobj at the same property index j.
                                if (lstupdateProp[i].ToString().Trim().ToUpper()
                                    == properties[j].Name.Trim().ToUpper())
                                {
                                    o1 = properties[j].GetValue(obj, null);

                                    Name = Updateobj.GetType().GetProperties()[j].GetValue(Updateobj, null);
                                }

                            }

                            // Nulls become empty strings, so a null and an empty value count as
                            // equal and the ToString calls below have an object to work on.
                            if (o1 == null)
                                o1 = "";

                            if (Name == null)
                                Name = "";

                            // Values are compared by their ToString text. For example, old text 10
                            // and new text 12 differ, so a row is written; identical text writes
                            // nothing.
                            if (o1.ToString().CompareTo(Name.ToString()) != 0)
                            {
                                // Only under the customised-company setting is a header row
                                // created, and only once per call while id is still 0.
                                // UpdateAndReturnID fills id by ref on the same connection and
                                // transaction.
                                if (accesstoken.Customize_Company == "LORREVEX")
                                {
                                    AuditMainHeader objheader = new AuditMainHeader();
                                    if (id == 0 && lstupdateProp.Count > 0)
                                    {

                                        objheader.EMP_NO = obj.Employee.No;
                                        objheader.STATUS = 'P';
                                        objAudityDAL.UpdateAndReturnID(objheader, ref id, zo);
                                    }
                                }

                                // A fresh Audit for each change, so no value carries over from the
                                // previous insert.
                                objAudit = new Audit();

                                // Date properties are reformatted only after the comparison. The
                                // audit texts then use two-digit day and month with a four-digit
                                // year, and the DateTime default value is logged as empty.
                                if (properties[j].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (o1 != null)
                                    {
                                        DateTime cta = Convert.ToDateTime(o1);

                                        if (cta != default(DateTime))
                                        {
                                            o1 = Convert.ToDateTime(o1).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            o1 = "";
                                        }

                                    }
                                    if (Name != null)
                                    {
                                        DateTime ctb = Convert.ToDateTime(Name);

                                        if (ctb != default(DateTime))
                                        {
                                            Name = Convert.ToDateTime(Name).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            Name = "";
                                        }
                                    }
                                }

                                // Period and cycle are taken from obj.Employee, so the caller must
                                // have set them on the object passed in.
                                objAudit.Empno = obj.Employee.No;
                                objAudit.NewValue = o1.ToString().Trim();
                                objAudit.OldValue = Name.ToString().Trim();
                                objAudit.Operation = "UPDATE";
                                objAudit.Description = "FreeField";
                                objAudit.TranStamp = DateTime.Now;
                                objAudit.User.UserID = accesstoken.User.UserID;
                                objAudit.Period.Value = obj.Employee.Period.Value;
                                objAudit.Cycle.Code = obj.Employee.Cycle.Code;
                                // TransID is 0 when no header was created; otherwise it is the
                                // header ID shared by every row of this call.
                                objAudit.TransID = id;
                                objAudit.TableName = "EMPMISC";

                                // FieldName is the trimmed upper-case listed name, for example
                                // CHAR3.
                                if (lstupdateProp[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    objAudit.FieldName = lstupdateProp[i].ToString().Trim().ToUpper().Split('.')[0];
                                }
                                else
                                {
                                    objAudit.FieldName = lstupdateProp[i].ToString().Trim().ToUpper();
                                }

                                // Inserted on zo, so the row lands in this method's transaction or
                                // in the caller's.
                                objAudityDAL.InsertWithEmpNo(objAudit, zo, false);
                            }

                        }
                    }

                }
                // Commit only a transaction begun here; when the connection belongs to a caller,
                // the caller decides.
                if (bTrans)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // Roll back only a transaction begun here, then rethrow so the caller still sees
                // the failure.
                if (bTrans)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                // Closing is likewise limited to a connection opened here, which leaves zo intact
                // for a caller that owns it.
                if (bTrans)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Audits changes between two lists of EmpFreeField. Each new entry is paired with the old
        /// entry that has the same FreeFieldID, and EMP_FREEFIELD rows are written tagged with the
        /// given period and cycle. New entries without an old partner are skipped. lstEmpff must
        /// hold at least one item, since its first element supplies the reflected property set.
        /// </summary>
        public void AuditUpdateEmpFreeField(List<EmpFreeField> lstEmpff, List<EmpFreeField> lstOldEmpff,
            string _period, string _cycle, AccessToken accesstoken, DbToken dbToken)
        {

            // Five properties are compared per free field, in this order. The first one found to
            // differ is the only one audited for that entry, because of the break after the
            // insert.
            List<string> updateobj = new List<string>();

            updateobj.Add("FFDesc");
            updateobj.Add("FFIndicator");
            updateobj.Add("FFNumeric");
            updateobj.Add("FFDate");
            updateobj.Add("FFCode");

            EmpFreeField objEmpff = new EmpFreeField();
            EmpFreeField objOldEmpff = new EmpFreeField();

            // Used only to obtain the property list; each loop pass replaces it.
            objEmpff = lstEmpff[0];

            Type type = objEmpff.GetType();
            PropertyInfo[] properties = type.GetProperties();
            Object a = null;
            Object b = null;

            // One header object serves the whole call; it is filled and saved only once, while id
            // is still 0.
            AuditMainHeader objheader = new AuditMainHeader();

            bool bTrans = false;
            try
            {
                if (zo == null)
                {
                    bTrans = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                AuditDAL objAudityDAL = new AuditDAL();
                Audit objAudit = new Audit();
                int id = 0;

                for (int i = 0; i < lstEmpff.Count; i++)
                {
                    objEmpff = lstEmpff[i];
                    // FirstOrDefault takes the first old entry with the same ID, so later
                    // duplicates in lstOldEmpff are ignored. A null result means there is nothing
                    // to compare for this entry.
                    objOldEmpff = lstOldEmpff.Where(x => x.FreeFieldID == objEmpff.FreeFieldID).FirstOrDefault();

                    if (objOldEmpff != null)
                    {
                        for (int j = 0; j < updateobj.Count; j++)
                        {
                            // First() requires each listed name to exist on EmpFreeField, matched
                            // case-insensitively. The check that follows then also requires the
                            // exact spelling of the name.
                            PropertyInfo prop = properties.Where(x => x.Name.Trim().ToUpper() == updateobj[j].ToString().Trim().ToUpper()).First();

                            if (prop.Name == updateobj[j])
                            {
                                a = prop.GetValue(objEmpff, null);
                                b = prop.GetValue(objOldEmpff, null);

                                if (a == null)
                                    a = "";
                                if (b == null)
                                    b = "";

                                // Empty and F are treated alike, so a change from empty to F, or
                                // back, is not audited.
                                if (prop.Name == "FFIndicator")
                                {
                                    if (a.ToString() == "" || a.ToString() == "F")
                                        a = "F";
                                    if (b.ToString() == "" || b.ToString() == "F")
                                        b = "F";
                                }

                                // A numeric value that converts to 0 is blanked on both sides, so
                                // zero and blank compare equal.
                                if (prop.Name == "FFNumeric")
                                {
                                    if (Convert.ToInt32(a) == 0)
                                        a = "";
                                    if (Convert.ToInt32(b) == 0)
                                        b = "";
                                }

                                // Compared as text after normalising, the same way as in
                                // AuditUpdateFreeFieldEmpMisc.
                                if (a.ToString().CompareTo(b.ToString()) != 0)
                                {
                                    if (accesstoken.Customize_Company == "LORREVEX")
                                    {


                                        // id is not reset between entries. The first difference
                                        // under the customised-company setting creates the header
                                        // with that entry's EmpNo, and later entries in the list
                                        // reuse the same id.
                                        if (id == 0)
                                        {

                                            objheader.EMP_NO = objEmpff.EmpNo;
                                            objheader.STATUS = 'P';
                                            objAudityDAL.UpdateAndReturnID(objheader, ref id, zo);
                                        }
                                    }

                                    objAudit = new Audit();

                                    // Reformatted only after the comparison: dates are logged as
                                    // day/month/year text, and the DateTime default value is
                                    // logged as empty.
                                    if (prop.PropertyType.Name.ToUpper() == "DATETIME")
                                    {
                                        if (a != null)
                                        {
                                            DateTime cta = Convert.ToDateTime(a);

                                            if (cta != default(DateTime))
                                            {
                                                a = Convert.ToDateTime(a).ToString("dd/MM/yyyy");
                                            }
                                            else
                                            {
                                                a = "";
                                            }
                                        }

                                        if (b != null)
                                        {
                                            DateTime ctb = Convert.ToDateTime(b);

                                            if (ctb != default(DateTime))
                                            {
                                                b = Convert.ToDateTime(b).ToString("dd/MM/yyyy");
                                            }
                                            else
                                            {
                                                b = "";
                                            }
                                        }
                                    }

                                    // EmpNo comes from each entry itself, while period and cycle
                                    // come from the parameters and are the same for every row.
                                    objAudit.Empno = objEmpff.EmpNo;
                                    objAudit.NewValue = a.ToString().Trim();
                                    objAudit.OldValue = b.ToString().Trim();
                                    objAudit.Operation = "UPDATE";
                                    objAudit.Description = "FreeField";
                                    // Records which free field the row belongs to, since FieldName
                                    // alone, for example FFDESC, is the same for every entry.
                                    objAudit.Otherdesciption = objEmpff.FreeFieldID.ToString();
                                    objAudit.TranStamp = DateTime.Now;
                                    objAudit.User.UserID = accesstoken.User.UserID;
                                    objAudit.Period.Value = _period;
                                    objAudit.Cycle.Code = _cycle;
                                    objAudit.TransID = id;
                                    // Distinguishes these rows from the EMPMISC rows written by
                                    // AuditUpdateFreeFieldEmpMisc, which use the same Description.
                                    objAudit.TableName = "EMP_FREEFIELD";

                                    if (updateobj[j].ToString().Trim().ToUpper().Contains("."))
                                    {
                                        objAudit.FieldName = updateobj[j].ToString().Trim().ToUpper().Split('.')[0];
                                    }
                                    else
                                    {
                                        // The upper-cased property name, so FFDesc is stored as
                                        // FFDESC.
                                        objAudit.FieldName = updateobj[j].ToString().Trim().ToUpper();
                                    }

                                    objAudityDAL.InsertWithEmpNo(objAudit, zo, false);
                                    // Leaves the property loop for this entry, so at most one row
                                    // is written per free field per call.
                                    break;
                                }

                            }
                        }
                    }
                }
                // Commit only when this call opened the connection and began the transaction.
                if (bTrans)
                {
                    zo.TransCommit();
                }

            }
            catch (Exception ex)
            {
                // Roll back only a transaction begun here, then rethrow to the caller.
                if (bTrans)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                // Close only a connection opened here; a caller's zo stays open.
                if (bTrans)
                {
                    CloseDB();
                }
            }

        }

        #endregion



        /// <summary>
        /// Fills obj with employment details of an existing record and returns the same instance.
        /// It builds its own SQL Server token from accesstoken and, when zo is null, opens a
        /// connection without a transaction. If the query returns no rows, obj comes back unchanged
        /// apart from Esetup0.Customize_Company.
        /// </summary>
        public Employee GetEmployeeInformation(Employee obj, AccessToken accesstoken)
        {    

            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            EmployeeDAL objEmployeeDAL = new EmployeeDAL();
            DataTable dt = new DataTable();

            bool bTrans = false;
            try
            {
                if (zo == null)
                {
                    bTrans = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }

                // Set before the query so the DAL call can read the company setting from obj.
                obj.Esetup0.Customize_Company = accesstoken.Customize_Company;

                dt = objEmployeeDAL.LoadEmployeeInformationForExistRecord(obj, zo);
                // Everything below, including the derived age and service years, runs only when at
                // least one row came back.
                if (dt.Rows.Count > 0)
                {
                    IDataReader idr = dt.CreateDataReader();
                    // Each row overwrites the same fields, so when there are several rows the last
                    // one wins. A DBNull column leaves the existing value in obj untouched.
                    while (idr.Read())
                    {

                        if (idr["RETIRE_AGE"] != DBNull.Value)
                        {
                            // Blank text gives 0; otherwise the column is converted to decimal.
                            obj.Retired_age = (string.IsNullOrEmpty(((IDataRecord)(idr))["RETIRE_AGE"].ToString().Trim()) ? (decimal)0 : Convert.ToDecimal((((IDataRecord)(idr))["RETIRE_AGE"])));
                        }
                        if (idr["RETIRE_AGE_DATE"] != DBNull.Value)
                        {

                            // Blank text, or text equal to 01/01/1900, is treated as no date and
                            // stored as default(DateTime). The same rule applies to every other
                            // date column in this loop.
                            obj.Retired_age_date = (string.IsNullOrEmpty(((IDataRecord)(idr))["RETIRE_AGE_DATE"].ToString().Trim()) || (((IDataRecord)(idr))["RETIRE_AGE_DATE"].ToString() == "01/01/1900") ? default(DateTime) : Convert.ToDateTime(((IDataRecord)(idr))["RETIRE_AGE_DATE"]));
                        }
                        if (idr["HIRED_DATE"] != DBNull.Value)
                        {

                            obj.Hireddate = (string.IsNullOrEmpty(((IDataRecord)(idr))["HIRED_DATE"].ToString().Trim()) || (((IDataRecord)(idr))["HIRED_DATE"].ToString() == "01/01/1900") ? default(DateTime) : Convert.ToDateTime(((IDataRecord)(idr))["HIRED_DATE"]));
                        }
                        if (idr["CONFIRM_ON_DATE"] != DBNull.Value)
                        {

                            obj.Confirm_on_date = (string.IsNullOrEmpty(((IDataRecord)(idr))["CONFIRM_ON_DATE"].ToString().Trim()) || (((IDataRecord)(idr))["CONFIRM_ON_DATE"].ToString() == "01/01/1900") ? default(DateTime) : Convert.ToDateTime(((IDataRecord)(idr))["CONFIRM_ON_DATE"]));
                            
                        }
                        
                   

                        if (idr["CATEGORY"] != DBNull.Value)
                        {
                            // Direct string casts require these columns to arrive as strings.
                            // NOTICE_PRD and NATIONAL_CODE use ToString instead, so they accept
                            // any column type.
                            obj.Category.Value = (string)((IDataRecord)(idr))["CATEGORY"];
                        }
                        if (idr["DEPARTMENT"] != DBNull.Value)
                        {
                            obj.Department.Value = (string)((IDataRecord)(idr))["DEPARTMENT"];
                        }
                        if (idr["OCUPATION"] != DBNull.Value)
                        {
                            obj.Occupation.Value = (string)((IDataRecord)(idr))["OCUPATION"];
                        }
                        if (idr["SECTION"] != DBNull.Value)
                        {
                            obj.Section.Value = (string)((IDataRecord)(idr))["SECTION"];
                        }
                        if (idr["SALARY_SCALE"] != DBNull.Value)
                        {
                            obj.SalaryRange = (string)((IDataRecord)(idr))["SALARY_SCALE"];
                        }
                        if (idr["TERMINATION_STATUS"] != DBNull.Value)
                        {
                            obj.Termination_status = (string)((IDataRecord)(idr))["TERMINATION_STATUS"];
                        }
                        if (idr["LAST_PAYMENT_DATE"] != DBNull.Value)
                        {

                            obj.LastPaymentDate = (string.IsNullOrEmpty(((IDataRecord)(idr))["LAST_PAYMENT_DATE"].ToString().Trim()) || (((IDataRecord)(idr))["LAST_PAYMENT_DATE"].ToString() == "01/01/1900") ? default(DateTime) : Convert.ToDateTime(((IDataRecord)(idr))["LAST_PAYMENT_DATE"]));
                            
                        }
                        if (idr["TERMINATION_DATE"] != DBNull.Value)
                        {

                            obj.TerminationDate = (string.IsNullOrEmpty(((IDataRecord)(idr))["TERMINATION_DATE"].ToString().Trim()) || (((IDataRecord)(idr))["TERMINATION_DATE"].ToString() == "01/01/1900") ? default(DateTime) : Convert.ToDateTime(((IDataRecord)(idr))["TERMINATION_DATE"]));
                        }
                        if (idr["NOTICE_BY"] != DBNull.Value)
                        {
                            obj.Notice_by = (string)((IDataRecord)(idr))["NOTICE_BY"];
                        }
                        if (idr["NOTICE_PRD"] != DBNull.Value)
                        {
                            obj.Notice_period = ((IDataRecord)(idr))["NOTICE_PRD"].ToString();
                        }
                        if (idr["NATIONAL_CODE"] != DBNull.Value)
                        {
                            obj.Nationality.Value = ((IDataRecord)(idr))["NATIONAL_CODE"].ToString().Trim();
                        }
                        // EMP_TYPE is read only under the customised-company setting, and it keys
                        // the period lookup after the loop.
                        if (accesstoken.Customize_Company == "LORREVEX")
                        {
                            if (idr["EMP_TYPE"] != DBNull.Value)
                            {
                                obj.Emp_Type = ((IDataRecord)(idr))["EMP_TYPE"].ToString().Trim().ToUpper();
                            }
                        }

                    }
                    // Derived after the loop, so they use the last row's values. When HIRED_DATE
                    // or TERMINATION_DATE is DBNull, whatever obj already held is used.
                    obj.Myage = GetAgeByDOB(obj, accesstoken);
                    obj.ServiceYear = CalculateServiceYear(obj.Hireddate, obj.TerminationDate);

                    // Extra settings for the customised company, read on the same connection as
                    // the employee query.
                    if (accesstoken.Customize_Company == "LORREVEX")
                    {
                        UserAccessDAL objUaDAL = new UserAccessDAL();
                        // Only the first row's EDIT_BLIST is taken; a null or empty result leaves
                        // IsEditBlackList unchanged.
                        DataTable dtBlackList = objUaDAL.LoadIsBlackList(accesstoken.User.UserID, zo);
                        if (dtBlackList != null)
                        {
                            if (dtBlackList.Rows.Count > 0)
                                obj.IsEditBlackList = dtBlackList.Rows[0]["EDIT_BLIST"].ToString();
                        }

                        PeriodLorrevexDAL objPeriodLorrevexDAL = new PeriodLorrevexDAL();
                        // The same variable is reused for the period lookup keyed on Emp_Type, and
                        // the first row's PERIOD and CYCLE are copied.
                        dtBlackList = objPeriodLorrevexDAL.GetPeriodLorrevexByEmpType(obj.Emp_Type, zo);
                        if (dtBlackList != null)
                        {
                            if (dtBlackList.Rows.Count > 0)
                            {
                                obj.PeriodLorrevex = dtBlackList.Rows[0]["PERIOD"].ToString();
                                obj.CycleLorrevex = dtBlackList.Rows[0]["CYCLE"].ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrown unchanged; a connection opened here is still closed in finally.
                throw ex;
            }
            finally
            {
                objEmployeeDAL = null;              

                // Close only a connection opened by this call.
                if (bTrans)
                {
                    CloseDB();
                }
            }
            // The same object that was passed in, now carrying the loaded and derived values.
            return obj;
        }



    }
}
