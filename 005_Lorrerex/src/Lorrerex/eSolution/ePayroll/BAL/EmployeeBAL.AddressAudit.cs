/*
 * Writes audit-trail rows that record changes to an employee's address records. Each comparing
 * method builds a list of property paths, reads each path by reflection from a new Address and an
 * older Address, and inserts one Audit row through AuditDAL.InsertWithEmpNo for every value whose
 * text differs. The old values come from a different place in each method: a stored copy loaded by
 * ID, the employee's stored addresses loaded by Emp_no, or an object the caller passes in. Every
 * method shares the class-level connection zo. When zo is null, the method opens the connection,
 * begins a transaction, and then owns the commit, the rollback and the close. Otherwise it writes
 * inside the caller's open transaction. InsertAuditAddress writes one fixed row that records the
 * type of a newly added address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BO = Lorrerex.eSolution.ePayroll.BO;
using DAL= Lorrerex.eSolution.ePayroll.DAL;
using BAL = Lorrerex.eSolution.ePayroll.BAL;
using Lorrerex.DbUtil;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.Data;

namespace Lorrerex.eSolution.ePayroll.BAL
{
   public partial class EmployeeBAL : BaseBAL,EpayrollServiceLibrary.IEmployeeBAL, IDisposable
    {
       /// <summary>
       /// Audits a saved address by comparing obj with the stored copy that LoadAddressByID returns
       /// for obj.ID. The paths it compares depend on obj.Type and on
       /// accesstoken.Customize_Company. Rows are tagged with table "Addresses", with operation
       /// INSERT when obj.ID is 0 and UPDATE otherwise. If the type matches no branch, the path
       /// list stays empty, so the transaction opens and commits without writing any audit row.
       /// </summary>
       public void UpdateAuditNewAddress(BO.Address obj, BO.AccessToken accesstoken, DbToken dbToken)
        {
            // 'TYPE :- 1 - PERMANENT 2 - OVERSEAS 3 - SPOUSE 4 - EMERGENCY CONTACT 5 - EMERGENCY CONTACT 2 6-OFFICE
            List<string> proplist = new List<string>();
           
            // A path is either a property name, or "Parent.Child" for one level of nesting. It is
            // matched against the Address properties after trimming and upper-casing both sides,
            // so spelling case does not matter.
            if (obj.Type == BO.AddressType.Permanent)
            {
                proplist.Add("BlockNo");
                proplist.Add("StreetName");
                proplist.Add("Level");
                proplist.Add("Unit");
                proplist.Add("Building");
                proplist.Add("Country.Name");
                proplist.Add("Postal");
                proplist.Add("OfficePhone");
                proplist.Add("OfficeExt");
                proplist.Add("PhoneNumber");
                proplist.Add("MobileNumber");
                // Three emergency-contact fields are audited on a permanent address only for these
                // two Customize_Company values. For other companies, changes to those fields are
                // not audited for this type.
                if (accesstoken.Customize_Company == "SUMIRI" || accesstoken.Customize_Company == "UMT")
                {
                    proplist.Add("EmergencyContact");
                    proplist.Add("ContactRelationship");
                    proplist.Add("EmergencyPhone");
                }
                
                proplist.Add("Email");
                proplist.Add("FaxNumber");
                proplist.Add("IS_IRAS_ADDRESS");
                // Department.Name is a nested path. It is compared through the Department
                // property's Name, and it is logged under the field name "DEPARTMENT".
                if (accesstoken.Customize_Company == "NAFA")
                {
                    proplist.Add("Department.Name");
                }
            }
            // Office addresses use the Address1 to Address3 lines rather than the block, street
            // and unit fields used for permanent addresses. Only the office type adds State.
            if (obj.Type == BO.AddressType.Office)
            {
               
                    proplist.Add("Address1");
                    proplist.Add("Address2");
                    proplist.Add("Address3");
                    proplist.Add("Postal");
                    proplist.Add("Country.Name");
                    proplist.Add("PhoneNumber");
                    proplist.Add("MobileNumber");
                    proplist.Add("OfficePhone");
                    proplist.Add("OfficeExt");
                    proplist.Add("Email");
                // Each of these two checks adds one field for the same Customize_Company value, so
                // for that company an office address gets both OfficeMail and PersonalEmail.
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    proplist.Add("OfficeMail");
                }

                if (accesstoken.Customize_Company == "LORREVEX")
                proplist.Add("PersonalEmail");

                    proplist.Add("FaxNumber");
                proplist.Add("State");
                proplist.Add("IS_IRAS_ADDRESS");
               
                
            }
            // The overseas list is the office list without the company-specific mail fields and
            // without State.
            if (obj.Type== BO.AddressType.Overseas)
            {
                proplist.Add("Address1");
                proplist.Add("Address2");
                proplist.Add("Address3");
                proplist.Add("Postal");
                proplist.Add("Country.Name");
                proplist.Add("PhoneNumber");
                proplist.Add("MobileNumber");
                proplist.Add("OfficePhone");
                proplist.Add("OfficeExt");
                proplist.Add("Email");
                proplist.Add("FaxNumber");
                proplist.Add("IS_IRAS_ADDRESS");
            }
            // SpouseName is audited only for this type. The tax account number, NRIC and
            // IS_IRAS_ADDRESS fields are added only for the matching Customize_Company value.
            if (obj.Type == BO.AddressType.Spouse)
            {
                proplist.Add("SpouseName");
                proplist.Add("Address1");
                proplist.Add("Address2");
                proplist.Add("Address3");
                proplist.Add("Postal");
                proplist.Add("Country.Name");
                proplist.Add("PhoneNumber");
                proplist.Add("MobileNumber");
                proplist.Add("OfficePhone");
                proplist.Add("OfficeExt");
                proplist.Add("Email");
                proplist.Add("FaxNumber");
                // For other companies, IS_IRAS_ADDRESS is not in the spouse list, so the
                // IS_IRAS_ADDRESS rule further down never fires for spouse addresses.
                if (accesstoken.Customize_Company == "NAFA")
                {
                    proplist.Add("SPOUSE_INCOME_TAX_AC_NO");
                    proplist.Add("SPOUSE_NRIC");
                    proplist.Add("IS_IRAS_ADDRESS");
                }
            }
            // The two emergency types use identical lists: contact, relationship, address lines,
            // postal, country, phones and email.
            if (obj.Type == BO.AddressType.Emergency1)
            {
                proplist.Add("EmergencyContact");
                proplist.Add("ContactRelationship");
                proplist.Add("Address1");
                proplist.Add("Address2");
                proplist.Add("Address3");
                proplist.Add("Postal");
                proplist.Add("Country.Name");
                proplist.Add("PhoneNumber");
                proplist.Add("MobileNumber");
                proplist.Add("Email");
            }
            if (obj.Type == BO.AddressType.Emergency2)
            {
                proplist.Add("EmergencyContact");
                proplist.Add("ContactRelationship");
                proplist.Add("Address1");
                proplist.Add("Address2");
                proplist.Add("Address3");
                proplist.Add("Postal");
                proplist.Add("Country.Name");
                proplist.Add("PhoneNumber");
                proplist.Add("MobileNumber");
                proplist.Add("Email");
            }
            // The Others type is audited only for these two Customize_Company values. For every
            // other company its list stays empty and no audit rows are produced.
            if (obj.Type == BO.AddressType.Others)
            {
                if (accesstoken.Customize_Company == "SUMIRI" || accesstoken.Customize_Company == "UMT")
                {
                    proplist.Add("Address1");
                    proplist.Add("Address2");
                    proplist.Add("Address3");
                    proplist.Add("Postal");
                    proplist.Add("ParentName");
                    proplist.Add("NoKTP");
                    // Matching upper-cases both sides, so this spelling still matches a property
                    // named BlockNo.
                    proplist.Add("BLockNo");
                    proplist.Add("StreetName");
                    proplist.Add("Level");
                    proplist.Add("Modal");
                    proplist.Add("gaji_BSC");
                    proplist.Add("gaji_AKHIR");
                }
            }
             
            // IsSuccess marks that this call opened the connection and owns its transaction. Only
            // then does the method commit, roll back or close. It does not mean the audit
            // succeeded.
            bool IsSuccess = false;
            try
            {
                // zo is shared by every method of the class. A non-null zo means a caller already
                // has an open connection and transaction, and the audit rows join that
                // transaction.
                if (zo == null )
                {
                    IsSuccess = true;
                    OpenDB(dbToken);
               
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }
                // The encryption flag is copied from the token even when the call joins a caller's
                // connection, so the DAL writes use the current token's setting.
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;
                DAL.AuditDAL auddal = new DAL.AuditDAL();

                BO.Audit auditobj = new BO.Audit();
                BO.Address newobj = new BO.Address();
                newobj.ID = obj.ID;
                // The old values come from the stored copy loaded by ID. The comparison below
                // reads that copy by the same property indices as obj.
                newobj = LoadAddressByID(newobj,accesstoken);
                // transid holds the header ID that the audit rows are tied to. It stays 0 unless
                // the header branch below runs.
                int transid = 0;
                if (obj != null)
                {
                    System.Type objtype = obj.GetType();
                    System.Reflection.PropertyInfo[] objproperties = objtype.GetProperties();
                    object newvalue = null;
                    object oldvalue = null;
                    // Each path is checked against every Address property, so the work is the path
                    // count times the property count. A property that does not match the current
                    // path leaves both values null.
                    for (int i = 0; i < proplist.Count; i++)
                    {
                        for (int j = 0; j < objproperties.Length; j++)
                        {
                            // Both values are reset on every pass. A non-matching property then
                            // ends as "" on both sides, compares equal, and writes nothing, so
                            // only the matching property can produce a row.
                            newvalue = null;
                            oldvalue = null;
                            if (proplist[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                // For a dotted path, only the part before the dot is matched here.
                                // For example, "Country.Name" becomes "COUNTRY", which matches the
                                // Country property.
                                if (proplist[i].ToString().Trim().ToUpper().Split('.')[0] == objproperties[j].Name.Trim().ToUpper())
                                {
                                    if (objproperties[j].GetType().IsClass)
                                    {
                                        // The nested type's properties are then scanned for the
                                        // part after the dot. For "Country.Name" that is "NAME" on
                                        // the Country property's type.
                                        System.Type newobjtype = objproperties[j].PropertyType;
                                        System.Reflection.PropertyInfo[] newobjproperties = newobjtype.GetProperties();
                                        for (int k=0; k<newobjproperties.Length;k++)
                                        {
                                           
                                            if (proplist[i].ToString().Trim().ToUpper().Split('.')[1] == newobjproperties[k].Name.Trim().ToUpper())
                                            {
                                                
                                                // The new value is read through the parent property
                                                // of obj. The nested object, such as Country, must
                                                // be non-null on both objects for these reads.
                                                newvalue = newobjproperties[k].GetValue(objproperties[j].GetValue(obj,new object[]{ }),new object[] {});
                                                // The old value is read by the same indices j and k
                                                // on the stored copy's type. These line up only
                                                // because both objects are Address instances with
                                                // the same property order.
                                                System.Type oldobjtype = newobj.GetType();
                                                System.Reflection.PropertyInfo[] oldobjproperties = oldobjtype.GetProperties();
                                                System.Type oldnewobjtype = oldobjproperties[j].PropertyType;
                                                System.Reflection.PropertyInfo[] oldnewobjproperties = oldnewobjtype.GetProperties();
                                                oldvalue = oldnewobjproperties[k].GetValue(oldobjproperties[j].GetValue(newobj,new object[]{ }),new object[] {});
                                                // Reading stops at the first nested property whose
                                                // name matches.
                                                break;
                                            }

                                        }
                                    }
                                    else
                                    {
                                        // If the nested branch is skipped, the whole parent
                                        // property value is compared instead of one of its
                                        // members.
                                        newvalue = objproperties[j].GetValue(obj,new object[]{ });
                                        System.Type oldobjtype = newobj.GetType();
                                        System.Reflection.PropertyInfo[] oldobjproperties = oldobjtype.GetProperties();
                                        oldvalue = oldobjproperties[j].GetValue(newobj,new object[]{ });
                                    }
                                }
                            }
                            else
                            {
                                if (proplist[i].ToString().Trim().ToUpper() == objproperties[j].Name.Trim().ToUpper())
                                {
                                    newvalue = objproperties[j].GetValue(obj,new object[]{ });
                                        // A plain path reads the same property index j from the
                                        // stored copy.
                                        oldvalue = newobj.GetType().GetProperties()[j].GetValue(newobj,new object[]{ });
                                }
                            }
                            // A null is turned into an empty string, so a change from null to ""
                            // or from "" to null counts as no change and writes no row.
                            if (newvalue==null) newvalue = "";
                            if (oldvalue==null) oldvalue = "";
                                // Values are compared by their ToString text, not by type. For
                                // example, an int 5 and a stored int 5 give "5" and "5", which are
                                // equal, so nothing is written.
                                if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                                { 
                                // For LORREVEX only, one pending audit header is created on the first
                                // difference. Its ID is stored in transid, and every later row of
                                // this call is tied to that header. For other companies, TransID
                                // stays 0.
                                if (accesstoken.Customize_Company == "LORREVEX" && transid == 0)
                                {
                                    BO.AuditMainHeader auditmainheader = new BO.AuditMainHeader();
                                    auditmainheader.EMP_NO = obj.Emp_no;
                                    auditmainheader.STATUS = BO.eStatus.Pending;
                                    auditmainheader.REMARKS = "Create New Address.";
                                    // UpdateAndReturnID runs on the same zo, so the header and the
                                    // rows after it commit or roll back together. The ref argument
                                    // fills transid, which the later differences in this call
                                    // reuse.
                                    auddal.UpdateAndReturnID(auditmainheader, ref transid, zo);
                                }
                                auditobj = new BO.Audit();
                                // DateTime values are turned into day/month/year text only after
                                // the comparison has found a difference. DateTime.MinValue is
                                // written as an empty string, so an unset date shows as blank.
                                if (objproperties[j].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (newvalue!=null && Convert.ToDateTime(newvalue)!=DateTime.MinValue)
                                        newvalue = Convert.ToDateTime(newvalue).ToString("dd/MM/yyyy");
                                    else
                                        newvalue = "";
                                    if (oldvalue!=null && Convert.ToDateTime(oldvalue)!=DateTime.MinValue)
                                        oldvalue = Convert.ToDateTime(oldvalue).ToString("dd/MM/yyyy");
                                    else
                                        oldvalue = "";
                                }
                                auditobj.Empno = obj.Emp_no;
                                auditobj.NewValue = newvalue.ToString().Trim();
                                auditobj.OldValue = oldvalue.ToString().Trim();

                                // An ID of 0 is taken to mean the address has not been saved yet,
                                // so the row is labelled INSERT.
                                if (obj.ID == 0)
                                    auditobj.Operation = "INSERT";
                                else
                                    auditobj.Operation = "UPDATE";
                                auditobj.Description = "Address";
                                auditobj.TranStamp = System.DateTime.Now;
                                auditobj.User.UserID = accesstoken.User.UserID;
                                auditobj.Period.Value = obj.Period;
                                auditobj.Cycle.Code = obj.Cycle;
                                // The enum's name is appended. A permanent address, for example,
                                // gives "ADDRESS TYPE Permanent".
                                auditobj.Otherdesciption = "ADDRESS TYPE " + obj.Type.ToString();
                                auditobj.TransID = transid;
                                auditobj.TableName = "Addresses";
                                // The field name is upper-cased, and for dotted paths it keeps
                                // only the parent part. "Country.Name" is logged as "COUNTRY" and
                                // "Email" as "EMAIL".
                                if (proplist[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    auditobj.FieldName = proplist[i].ToString().Trim().ToUpper().Split('.')[0];
                                }
                                else
                                {
                                    auditobj.FieldName = proplist[i].ToString().Trim().ToUpper();
                                }
                                // IS_IRAS_ADDRESS is logged only when the new value is "T". The
                                // stored new value is replaced with "OVERSEA" for overseas
                                // addresses and "EMPLOYEE" for every other type. Any other new
                                // value skips the insert, and the loop moves on to the next
                                // property.
                                if (auditobj.FieldName == "IS_IRAS_ADDRESS")
                                {
                                    if(newvalue.ToString().Trim() == "T")
                                    {
                                        if (obj.Type == BO.AddressType.Overseas)
                                            auditobj.NewValue = "OVERSEA";
                                        else
                                            auditobj.NewValue = "EMPLOYEE";
                                    } else
                                    {
                                        continue;
                                    }
                                }
                                // Each difference is inserted as its own row, inside the same
                                // transaction as the header and the other rows.
                                auddal.InsertWithEmpNo(auditobj,zo,false);
                                }
                        }
                    }
                }
                // Commits only the transaction this call began. A caller's transaction is left for
                // the caller to commit.
                if (IsSuccess)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // The rollback happens only when this call owns the transaction. The exception is
                // then rethrown, so the caller sees the failure either way.
                if (IsSuccess)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                // The connection is closed only when this call opened it, so a caller's open zo
                // stays usable after the call returns.
                if (IsSuccess)
                {
                    CloseDB();
                }
            }
        }
        /// <summary>
        /// Compares obj with the employee's stored addresses, loaded through LoadAddresByEmpNo
        /// using obj.Emp_no. The paths are picked by the stored address's type, not by obj.Type.
        /// Each difference is logged with table "EMPLOYEE", operation UPDATE and description
        /// "UPDATE EMS-ADDRESS".
        /// </summary>
        public void UpdateAuditNewEmployeeTable(BO.Address obj, BO.AccessToken accesstoken, DbToken dbToken)
        {
            // 'TYPE :- 1 - PERMANENT 2 - OVERSEAS 3 - SPOUSE 4 - EMERGENCY CONTACT 5 - EMERGENCY CONTACT 2 6-OFFICE
            List<string> proplist = new List<string>();
            // This uses the same ownership rule as the other methods: IsSuccess is set only when
            // zo was null and this call opened it.
            bool IsSuccess = false;
            try
            {
                if (zo == null)
                {
                    IsSuccess = true;
                    OpenDB(dbToken);
                    
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }
            
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;
                DAL.AuditDAL auddal = new DAL.AuditDAL();
                BO.Audit auditobj = new BO.Audit();
                BO.Address oldobj = new BO.Address();
                List<BO.Address> oldobjlist = new List<BO.Address>();
                oldobj.Emp_no = obj.Emp_no;
                // The returned list supplies the old values. If it is empty, the loop body never
                // runs and no audit rows are written.
                oldobjlist = LoadAddresByEmpNo(oldobj,accesstoken);
                for (int x = 0; x < oldobjlist.Count; x++)
                {
                    oldobj = oldobjlist[x];
                    // Branches are chosen by oldobj.Type. A stored address of the office or Others
                    // type matches no branch here and adds no paths.
                    if (oldobj.Type == BO.AddressType.Permanent)
                    {
                        proplist.Add("Address1");
                        proplist.Add("Address2");
                        proplist.Add("Address3");
                        // HomeNo is audited for permanent and emergency addresses in this method,
                        // but for no type in UpdateAuditNewAddress.
                        proplist.Add("HomeNo");
                        proplist.Add("Postal");
                        proplist.Add("Email");
                        proplist.Add("MobileNumber");
                        proplist.Add("OfficeExt");
                    }
                    // Only the three address lines are compared for overseas addresses here.
                    if (oldobj.Type == BO.AddressType.Overseas)
                    {
                        proplist.Add("Address1");
                        proplist.Add("Address2");
                        proplist.Add("Address3");
                    }
                    if (oldobj.Type == BO.AddressType.Spouse)
                    {
                        proplist.Add("Address1");
                        proplist.Add("Address2");
                        proplist.Add("Address3");
                        proplist.Add("Email");
                        proplist.Add("FaxNumber");
                        proplist.Add("SpouseName");
                        proplist.Add("MobileNumber");
                        proplist.Add("PhoneNumber");
                        proplist.Add("Postal");
                    }
                    if (oldobj.Type == BO.AddressType.Emergency1)
                    {
                        proplist.Add("Address1");
                        proplist.Add("Address2");
                        proplist.Add("Address3");
                        proplist.Add("Postal");
                        proplist.Add("ContactRelationship");
                        proplist.Add("EmergencyContact");
                        proplist.Add("HomeNo");
                    }
                    if (oldobj.Type == BO.AddressType.Emergency2)
                    {
                        proplist.Add("Address1");
                        proplist.Add("Address2");
                        proplist.Add("Address3");
                        proplist.Add("Postal");
                        proplist.Add("ContactRelationship");
                        proplist.Add("EmergencyContact");
                        proplist.Add("HomeNo");
                    }
                    if (obj != null)
                    {
                        System.Type objtype = obj.GetType();
                        System.Reflection.PropertyInfo[] objproperties = objtype.GetProperties();
                        object newvalue = null;
                        object oldvalue = null;
                        // Matching works as in UpdateAuditNewAddress. Each path is tested against
                        // every Address property, and non-matching properties end as "" on both
                        // sides, so they write nothing.
                        for (int i = 0; i < proplist.Count; i++)
                        {
                            for (int j = 0; j < objproperties.Length; j++)
                            {
                                newvalue = null;
                                oldvalue = null;
                                if (proplist[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    if (proplist[i].ToString().Trim().ToUpper().Split('.')[0] == objproperties[j].Name.Trim().ToUpper())
                                    {
                                        if (objproperties[j].GetType().IsClass)
                                        {
                                            System.Type newobjtype = objproperties[j].PropertyType;
                                            System.Reflection.PropertyInfo[] newobjproperties = newobjtype.GetProperties();
                                            for (int k = 0; k < newobjproperties.Length; k++)
                                            {

                                                if (proplist[i].ToString().Trim().ToUpper().Split('.')[1] == newobjproperties[k].Name.Trim().ToUpper())
                                                {
                                                    // The new nested value comes from obj, and the old
                                                    // one is read by the same j and k indices from
                                                    // oldobj. Both are Address, so the indices refer to
                                                    // the same members.
                                                    newvalue = newobjproperties[k].GetValue(objproperties[j].GetValue(obj,new object[]{ }),new object[]{ });
                                                    System.Type oldobjtype = oldobj.GetType();
                                                    System.Reflection.PropertyInfo[] oldobjproperties = oldobjtype.GetProperties();
                                                    System.Type oldnewobjtype = oldobjproperties[j].PropertyType;
                                                    System.Reflection.PropertyInfo[] oldnewobjproperties = oldnewobjtype.GetProperties();
                                                    oldvalue = oldnewobjproperties[k].GetValue(oldobjproperties[j].GetValue(oldobj,new object[]{ }),new object[]{ });
                                                    break;
                                                }

                                            }
                                        }
                                        else
                                        {
                                            newvalue = objproperties[j].GetValue(obj,new object[]{ });
                                            System.Type oldobjtype = oldobj.GetType();
                                            System.Reflection.PropertyInfo[] oldobjproperties = oldobjtype.GetProperties();
                                            oldvalue = oldobjproperties[j].GetValue(oldobj,new object[]{ });
                                        }
                                    }
                                }
                                else
                                {
                                    if (proplist[i].ToString().Trim().ToUpper() == objproperties[j].Name.Trim().ToUpper())
                                    {
                                        newvalue = objproperties[j].GetValue(obj,new object[]{ });
                                        // A plain path reads the same property index j from the
                                        // stored address.
                                        oldvalue = oldobj.GetType().GetProperties()[j].GetValue(oldobj,new object[]{ });
                                    }
                                }
                                // A null is treated as "", so a change between null and empty
                                // writes nothing.
                                if (newvalue==null) newvalue = "";
                                if (oldvalue==null) oldvalue = "";
                                // Values are compared by their text. For example, "12 Main Rd"
                                // against "12 Main Rd " counts as a change here, even though both
                                // are trimmed before they are stored in the row.
                                if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                                {
                                    auditobj = new BO.Audit();
                                    // As in UpdateAuditNewAddress, a DateTime difference is
                                    // written as day/month/year, and MinValue is written as an
                                    // empty string.
                                    if (objproperties[j].PropertyType.Name.ToUpper() == "DATETIME")
                                    {
                                        if ((DateTime)newvalue!=null && Convert.ToDateTime(newvalue)!=DateTime.MinValue)
                                            newvalue = Convert.ToDateTime(newvalue).ToString("dd/MM/yyyy");
                                        else
                                            newvalue = "";
                                        if ((DateTime)oldvalue!=null && Convert.ToDateTime(oldvalue)!=DateTime.MinValue)
                                            oldvalue = Convert.ToDateTime(oldvalue).ToString("dd/MM/yyyy");
                                        else
                                            oldvalue = "";
                                    }
                                    // The employee number comes from the stored record, while
                                    // Period, Cycle and the type text below come from obj.
                                    auditobj.Empno = oldobj.Emp_no;
                                    auditobj.NewValue = newvalue.ToString().Trim();
                                    auditobj.OldValue = oldvalue.ToString().Trim();
                                    auditobj.Operation = "UPDATE";
                                    auditobj.Description = "UPDATE EMS-ADDRESS";
                                    auditobj.TranStamp = System.DateTime.Now;
                                    auditobj.User.UserID = accesstoken.User.UserID;
                                    auditobj.Period.Value = obj.Period;
                                    auditobj.Cycle.Code = obj.Cycle;
                                    // The type text comes from obj.Type, while the path list was
                                    // chosen from oldobj.Type. The two can differ when obj and the
                                    // stored record have different types.
                                    auditobj.Otherdesciption = "ADDRESS TYPE " + obj.Type.ToString();
                                    auditobj.TableName = "EMPLOYEE";
                                    // Dotted paths keep only the parent part as the field name.
                                    // None of the lists in this method contain a dot, so every
                                    // field name here is just the upper-cased path.
                                    if (proplist[i].ToString().Trim().ToUpper().Contains("."))
                                    {
                                        auditobj.FieldName = proplist[i].ToString().Trim().ToUpper().Split('.')[0];
                                    }
                                    else
                                    {
                                        auditobj.FieldName = proplist[i].ToString().Trim().ToUpper();
                                    }
                                    auddal.InsertWithEmpNo(auditobj,zo,false);
                                }
                            }
                        }
                    }
                    break;
                }

                // The commit, the rollback and the close below run only for a transaction this
                // call began.
                if (IsSuccess)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (IsSuccess)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (IsSuccess)
                {
                    CloseDB();
                }
            }
        }
        /// <summary>
        /// Writes one audit row saying an address of obj.Address.Type was added for employee
        /// obj.No. No comparison is made and OldValue is not set. The row uses table "Addresses",
        /// field "ADDRESSTYPE" and operation INSERT.
        /// </summary>
        public void InsertAuditAddress(BO.Employee obj, BO.AccessToken accesstoken, DbToken dbToken)
        {
            bool IsSuccess = false;
            try
            {
                // When zo is already open, the row joins the caller's transaction, and the commit
                // stays with the caller.
                if (zo == null )
                {
                    IsSuccess = true;
                    OpenDB(dbToken);
                    
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;
                DAL.AuditDAL auddal = new DAL.AuditDAL();
                    BO.Audit auditobj = new BO.Audit();
                     // NewValue holds the enum name of the type, such as "Spouse". Period and
                     // Cycle are taken from the nested Address, so obj.Address must be set.
                     auditobj.NewValue = obj.Address.Type.ToString();
                    auditobj.Operation = "INSERT";
                    auditobj.Description = "INSERT EMS-ADDRESS";
                    auditobj.TranStamp = System.DateTime.Now;
                    auditobj.User.UserID = accesstoken.User.UserID;
                    auditobj.Empno = obj.No;
                    auditobj.Period.Value = obj.Address.Period;
                    auditobj.Cycle.Code = obj.Address.Cycle;
                    auditobj.TableName = "Addresses";
                    auditobj.FieldName = "ADDRESSTYPE";
                    // A single insert is the method's only write. A failure rolls back only when
                    // this call owns the transaction.
                    auddal.InsertWithEmpNo(auditobj,zo,false);
                if (IsSuccess)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (IsSuccess)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (IsSuccess)
                {
                    CloseDB();
                }
            }
        }
        /// <summary>
        /// Compares a caller-supplied new and old Address over one fixed path list, whatever the
        /// address type. Each difference is written to table "Addresses" with operation UPDATE.
        /// oldobj must be non-null whenever obj is, because every matching property is read from
        /// it.
        /// </summary>
        public void UpdateAuditAddress(BO.Address obj, BO.Address oldobj, BO.AccessToken accesstoken, DbToken dbToken)
        {
            List<string> proplist = new List<string>();
            proplist.Add("Address1");
            proplist.Add("Address2");
            proplist.Add("Address3");
            proplist.Add("Country.Name");
            proplist.Add("Designation");
            // The trailing space is removed by Trim before matching, so this path still matches
            // the Email property.
            proplist.Add("Email ");
            proplist.Add("EmergencyContact");
            proplist.Add("FaxNumber");
            proplist.Add("OfficeExt");
            proplist.Add("OfficeFax");
            proplist.Add("OfficeMail");
            proplist.Add("OfficePhone");
            proplist.Add("PhoneNumber");
            proplist.Add("Postal");
            // A nested path: it compares the Code of each object's Company and is logged under
            // field "COMPANY".
            proplist.Add("Company.Code");
            // Matching upper-cases the Address property names, so "CITY" matches a property named
            // City.
            proplist.Add("CITY");
            bool IsSuccess = false;
            try
            {
                if (zo == null )
                {
                    IsSuccess = true;
                    OpenDB(dbToken);
                
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;
                DAL.AuditDAL auddal = new DAL.AuditDAL();
                BO.Audit auditobj = new BO.Audit();
                // If obj is null, no comparison runs and an owned transaction commits with no
                // rows.
                if (obj != null)
                {
                    System.Type objtype = obj.GetType();
                    System.Reflection.PropertyInfo[] objproperties = objtype.GetProperties();
                    object newvalue = null;
                    object oldvalue = null;
                    for (int i = 0; i < proplist.Count; i++)
                    {
                        // As in the other methods, only the property matching the current path
                        // produces values. Every other property leaves both sides "", which
                        // compares equal.
                        for (int j = 0; j < objproperties.Length; j++)
                        {
                            newvalue = null;
                            oldvalue = null;
                            if (proplist[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (proplist[i].ToString().Trim().ToUpper().Split('.')[0] == objproperties[j].Name.Trim().ToUpper())
                                {
                                    if (objproperties[j].GetType().IsClass)
                                    {
                                        System.Type newobjtype = objproperties[j].PropertyType;
                                        System.Reflection.PropertyInfo[] newobjproperties = newobjtype.GetProperties();
                                        for (int k = 0; k < newobjproperties.Length; k++)
                                        {

                                            if (proplist[i].ToString().Trim().ToUpper().Split('.')[1] == newobjproperties[k].Name.Trim().ToUpper())
                                             {
                                                // The new nested value is read from obj, and the old
                                                // one by the same j and k indices from oldobj. This
                                                // assumes both have the same runtime type.
                                                newvalue = newobjproperties[k].GetValue(objproperties[j].GetValue(obj,new object[]{ }),new object[]{ });
                                                System.Type oldobjtype = oldobj.GetType();
                                                System.Reflection.PropertyInfo[] oldobjproperties = oldobjtype.GetProperties();
                                                System.Type oldnewobjtype = oldobjproperties[j].PropertyType;
                                                System.Reflection.PropertyInfo[] oldnewobjproperties = oldnewobjtype.GetProperties();
                                                oldvalue = oldnewobjproperties[k].GetValue(oldobjproperties[j].GetValue(oldobj,new object[]{ }),new object[]{ });
                                                break;
                                            }

                                        }
                                    }
                                    else
                                    {
                                        newvalue = objproperties[j].GetValue(obj,new object[]{ });
                                        System.Type oldobjtype = oldobj.GetType();
                                        System.Reflection.PropertyInfo[] oldobjproperties = oldobjtype.GetProperties();
                                        oldvalue = oldobjproperties[j].GetValue(oldobj,new object[]{ });
                                    }
                                }
                            }
                            else
                            {
                                if (proplist[i].ToString().Trim().ToUpper() == objproperties[j].Name.Trim().ToUpper())
                                {
                                    newvalue = objproperties[j].GetValue(obj,new object[]{ });
                                    // A plain path reads the same index j from oldobj.
                                    oldvalue = oldobj.GetType().GetProperties()[j].GetValue(oldobj,new object[]{ });
                                }
                            }
                            // A null counts as "", so null against empty is not logged.
                            if (newvalue==null) newvalue = "";
                            if (oldvalue==null) oldvalue = "";
                            // Values are compared as text, and any difference becomes one row.
                            // Country.Name and Company.Code differences are logged as COUNTRY and
                            // COMPANY.
                            if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                            {
                                auditobj = new BO.Audit();
                                if (objproperties[j].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if ((DateTime)newvalue!=null && Convert.ToDateTime(newvalue)!=DateTime.MinValue)
                                        newvalue = Convert.ToDateTime(newvalue).ToString("dd/MM/yyyy");
                                    else
                                        newvalue = "";
                                    if ((DateTime)oldvalue!=null && Convert.ToDateTime(oldvalue)!=DateTime.MinValue)
                                        oldvalue = Convert.ToDateTime(oldvalue).ToString("dd/MM/yyyy");
                                    else
                                        oldvalue = "";
                                }
                                // The employee number comes from oldobj, while Period, Cycle and
                                // the type text come from obj.
                                auditobj.Empno = oldobj.Emp_no;
                                auditobj.NewValue = newvalue.ToString().Trim();
                                auditobj.OldValue = oldvalue.ToString().Trim();
                                auditobj.Operation = "UPDATE";
                                auditobj.Description = "UPDATE EMS-ADDRESS";
                                auditobj.TranStamp = System.DateTime.Now;
                                auditobj.User.UserID = accesstoken.User.UserID;
                                auditobj.Period.Value = obj.Period;
                                auditobj.Cycle.Code = obj.Cycle;
                                auditobj.Otherdesciption = "ADDRESS TYPE " + obj.Type.ToString();
                                auditobj.TableName = "Addresses";
                                // Dotted paths keep only the part before the dot as the
                                // upper-cased field name.
                                if (proplist[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    auditobj.FieldName = proplist[i].ToString().Trim().ToUpper().Split('.')[0];
                                }
                                else
                                {
                                    auditobj.FieldName = proplist[i].ToString().Trim().ToUpper();
                                }
                                auddal.InsertWithEmpNo(auditobj,zo,false);
                            }
                        }
                    }
                }
                // The commit, the rollback and the close below apply only when this call opened
                // zo.
                if (IsSuccess)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (IsSuccess)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (IsSuccess)
                {
                    CloseDB();
                }
            }
        }
    }
}
