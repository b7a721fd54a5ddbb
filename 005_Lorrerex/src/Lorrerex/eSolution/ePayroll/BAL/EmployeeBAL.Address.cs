/*
 * Loads and saves an employee's address records for the payroll business layer, turning address
 * table rows into Address objects and keeping the employee record's own address columns in step.
 * Every method runs on the shared dbobject connection. When none is open, the method opens one
 * from the access token, begins a transaction, commits on success and closes in finally. Otherwise
 * it joins the caller's transaction and leaves commit and close to the caller. Address types are
 * single characters: '1' and '6' are the formatted and unformatted forms of the local address, and
 * '2' to '5' are overseas, spouse and two emergency contacts. The save paths write the address row
 * and record audit entries, then copy the address onto the matching employee columns and, for the
 * local address, the setup table.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, EpayrollServiceLibrary.IEmployeeBAL, IDisposable
    {
        /// <summary>
        /// This function is to Load the Address details based on Emp_no and Address type from BO_ADDRESS table
        /// </summary>
        /// <param name="obj">EMPLOYEE BUSINESS OBJECT</param>
        /// <param name="accesstoken">ACCESSTOKEN BUSINESS OBJECT</param>
        /// <returns>ADDRESS BUSINESS OBJECT</returns>
        public Address LoadAddressByEmpNoAndType(Employee obj, AccessToken accesstoken)
        {
            // Returns the first matching row as an Address, or a blank Address with ID 0 when the
            // employee has no address of the requested type, so callers can test ID for "not
            // found". blnLocal records whether this call opened the connection; only then does it
            // commit and close, so inside a caller's transaction nothing is committed here.
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AddressDAL dalObj = new AddressDAL();
            Address objAddress = new Address();
            bool blnLocal = false;

            try
            {
                if (dbobject == null)
                {
                    blnLocal = true;
                    OpenDB(dbtoken);
                    dbobject.TransBegin();
                }
                // The DAL filters by the employee number and address type carried on obj; only row
                // 0 is read even if more rows match.
                DataTable dt = dalObj.LoadAddressByEmpNoAndType(obj, dbobject);

                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];

                    // DBNull.ToString() yields an empty string, so missing text columns become ""
                    // rather than null; ADDRESSID, by contrast, goes through Convert.ToInt32 and
                    // would throw InvalidCastException on a null value.
                    objAddress.Address1 = dr["ADDRESS1"].ToString().Trim();
                    objAddress.Address2 = dr["ADDRESS2"].ToString().Trim();
                    objAddress.Address3 = dr["ADDRESS3"].ToString().Trim();
                    objAddress.BlockNo = dr["BLOCKNO"].ToString().Trim();
                    objAddress.Building = dr["BUILDING"].ToString().Trim();
                    objAddress.ContactRelationship = dr["CONTACTRELATIONSHIP"].ToString().Trim();
                    objAddress.Country.Name = dr["COUNTRY"].ToString().Trim();
                    objAddress.Email = dr["EMAIL"].ToString().Trim();
                    objAddress.EmergencyContact = dr["EMERGENCYCONTACT"].ToString().Trim();
                    objAddress.FaxNumber = dr["FAXNUMBER"].ToString().Trim();
                    objAddress.HomeNo = dr["HOMENO"].ToString().Trim();
                    objAddress.ID = Convert.ToInt32(dr["ADDRESSID"]);
                    objAddress.Level = dr["LEVEL"].ToString().Trim();
                    objAddress.MobileNumber = dr["MOBILENUMBER"].ToString().Trim();
                    objAddress.OfficeExt = dr["OFFICEEXT"].ToString().Trim();
                    objAddress.OfficePhone = dr["OFFICEPHONE"].ToString().Trim();
                    objAddress.PhoneNumber = dr["PHONENUMBER"].ToString().Trim();
                    objAddress.Postal = dr["POSTAL"].ToString().Trim();
                    objAddress.SpouseName = dr["SPOUSENAME"].ToString().Trim();
                    objAddress.StreetName = dr["STREETNAME"].ToString().Trim();
                    objAddress.Unit = dr["UNIT"].ToString().Trim();
                    // The Supervisor property carries the IS_EPF_OLD column; SaveAddress later
                    // copies it back to the employee's Is_epf_old.
                    objAddress.Supervisor = dr["IS_EPF_OLD"].ToString().Trim();
                    objAddress.City = dr["CITY"].ToString().Trim();
                    // STATE is read only when the token's country is exactly "MALAYSIA"; for any
                    // other country State is not set here.
                    if (accesstoken.Country == "MALAYSIA")
                    {
                        objAddress.State = dr["STATE"].ToString().Trim();
                    }
                }
                else
                {
                    objAddress.ID = 0;
                }

                if (blnLocal)
                {
                    dbobject.TransCommit();
                }

            }
            catch (Exception err)
            {
                // The catch only rethrows; no commit happens on this path, and CloseDB in finally
                // still runs for a connection this call opened.
                throw err;
            }
            finally
            {
                if (blnLocal)
                {
                    CloseDB();
                }
                dalObj = null;

            }
            return objAddress;
        }

        /// <summary>
        /// Builds one Address per row for every address type the employee has, adding
        /// country-specific fields for Malaysia and Singapore; an empty result yields an empty
        /// list, not null.
        /// </summary>
        public System.Collections.Generic.List<Address> LoadAddressByEmpNo(Employee obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AddressDAL dalObj = new AddressDAL();
            Address objAddress = new Address();
            System.Collections.Generic.List<Address> listAddress = new System.Collections.Generic.List<Address>();
            bool blnLocal = false;

            try
            {
                if (dbobject == null)
                {
                    blnLocal = true;
                    OpenDB(dbtoken);
                    dbobject.TransBegin();
                }
                DataTable dt = dalObj.LoadAddressByEmpNo(obj, dbobject);

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow dr = dt.Rows[i];
                        // A fresh Address is created for each row so every list entry is a
                        // separate object.
                        objAddress = new Address();
                        objAddress.Address1 = dr["ADDRESS1"].ToString().Trim();
                        objAddress.Address2 = dr["ADDRESS2"].ToString().Trim();
                        objAddress.Address3 = dr["ADDRESS3"].ToString().Trim();
                        objAddress.BlockNo = dr["BLOCKNO"].ToString().Trim();
                        objAddress.Building = dr["BUILDING"].ToString().Trim();
                        objAddress.ContactRelationship = dr["CONTACTRELATIONSHIP"].ToString().Trim();
                        objAddress.Country.Name = dr["COUNTRY"].ToString().Trim();
                        objAddress.Email = dr["EMAIL"].ToString().Trim();
                        objAddress.EmergencyContact = dr["EMERGENCYCONTACT"].ToString().Trim();
                        objAddress.FaxNumber = dr["FAXNUMBER"].ToString().Trim();
                        objAddress.HomeNo = dr["HOMENO"].ToString().Trim();
                        objAddress.ID = Convert.ToInt32(dr["ADDRESSID"]);
                        objAddress.Level = dr["LEVEL"].ToString().Trim();
                        objAddress.MobileNumber = dr["MOBILENUMBER"].ToString().Trim();
                        objAddress.OfficeExt = dr["OFFICEEXT"].ToString().Trim();
                        objAddress.OfficePhone = dr["OFFICEPHONE"].ToString().Trim();
                        objAddress.PhoneNumber = dr["PHONENUMBER"].ToString().Trim();
                        objAddress.Postal = dr["POSTAL"].ToString().Trim();
                        objAddress.SpouseName = dr["SPOUSENAME"].ToString().Trim();
                        objAddress.StreetName = dr["STREETNAME"].ToString().Trim();
                        objAddress.Unit = dr["UNIT"].ToString().Trim();
                        objAddress.Supervisor = dr["IS_EPF_OLD"].ToString().Trim();
                        // State is first filled from the CITY column; the Malaysia block below
                        // overwrites it with STATE and sets City from CITY.
                        objAddress.State = dr["CITY"].ToString().Trim();
                        // Convert.ToChar needs the trimmed ADDRESSTYPE text to be exactly one
                        // character; an empty or longer value throws FormatException.
                        objAddress.Type = System.Convert.ToChar(dr["ADDRESSTYPE"].ToString().Trim());
                        objAddress.IS_IRAS_ADDRESS = dr["ISDEFAULT"].ToString().Trim();

                        // The country test here uses obj.Country, not the token's country that
                        // LoadAddressByEmpNoAndType checks.
                        if (obj.Country == "MALAYSIA")
                        {
                            objAddress.City = dr["CITY"].ToString().Trim();
                            objAddress.State = dr["STATE"].ToString().Trim();
                            objAddress.PersonalEmail = dr["PersonalEmail"].ToString().Trim();
                            objAddress.SpouseNRIC = dr["SPOUSE_NRIC"].ToString().Trim();
                            objAddress.SpouseIncomeTaxNo = dr["SPOUSE_INCOME_TAX_AC_NO"].ToString().Trim();
                            objAddress.SpouseEmail = dr["SPOUSE_EMAIL"].ToString().Trim();
                            objAddress.MobileCountryCode = dr["PHONE_CODE"].ToString().Trim();
                            // The spouse dates are parsed only when the column text is non-empty,
                            // so a null date leaves the property unset; non-empty text that
                            // Convert.ToDateTime cannot parse throws FormatException.
                            if (!string.IsNullOrEmpty(dr["SPOUSE_DOB"].ToString().Trim()))
                            {
                                objAddress.SpouseDOB = Convert.ToDateTime(dr["SPOUSE_DOB"].ToString().Trim());
                            }
                            if (!string.IsNullOrEmpty(dr["SPOUSE_MARRIED_DATE"].ToString().Trim()))
                            {
                                objAddress.SpouseMarriedDate = Convert.ToDateTime(dr["SPOUSE_MARRIED_DATE"].ToString().Trim());
                            }
                        }
                        // Singapore rows get only the personal email added, none of the spouse or
                        // state fields.
                        if (obj.Country == "SINGAPORE")
                            objAddress.PersonalEmail = dr["PersonalEmail"].ToString().Trim();
                        listAddress.Add(objAddress);
                    }
                }
                else
                {
                    objAddress.ID = 0;
                }

                if (blnLocal)
                {
                    dbobject.TransCommit();
                }

            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (blnLocal)
                {
                    CloseDB();
                }
                dalObj = null;

            }
            return listAddress;
        }

        /// <summary>
        /// This function is to Save BO_ADDRESS details based on the Address type
        /// </summary>
        /// <param name="obj">EMPLOYEE BUSINESS OBJECT</param>
        /// <param name="oldObj">OLDOBJECT OF ADDRESS BUSINESS OBJECT</param>
        /// <param name="accesstoken">ACCESSTOKEN BUSINESS OBJECT</param>
        public void SaveAddress(Employee obj, Address oldObj, AccessToken accesstoken)
        {
            // Saves obj.Address for employee obj and records an audit entry, with oldObj holding
            // the prior values passed to the update audit. Each branch counts existing rows of the
            // current type, then either audits and updates or inserts with an insert audit.
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AddressDAL dalObj = new AddressDAL();
            EmployeeDAL empdal = new EmployeeDAL();

            bool blnLocal = false;

            try
            {
                if (dbobject == null)
                {
                    blnLocal = true;
                    OpenDB(dbtoken);
                    dbobject.TransBegin();
                }

                oldObj.Emp_no = obj.No;
                // The update audit compares the two addresses' Company.Code, and neither the page's
                // address nor the loaded one carries a company.
                obj.Address.Company = oldObj.Company = new Company();
                if (obj.Address.Type == '1')
                {
                    if (obj.Address.FormatType == 'F')
                    {
                        // The count decides insert versus update by whether the employee already
                        // has a row of obj.Address.Type; in this branch the audit call always
                        // comes before the DAL write.
                        if (dalObj.LoadCountAddressByEmpNoAndType(obj, dbobject) > 0)
                        {
                            this.UpdateAuditAddress(obj.Address, oldObj, accesstoken, dbtoken);
                            dalObj.UpdateFormatAddress(obj.Address, dbobject);
                        }
                        else
                        {
                            this.InsertAuditAddress(obj, accesstoken, dbtoken);
                            dalObj.InsertFormatAddress(obj, dbobject);
                        }
                        // Builds the same lines as ConvertFormatToUnFormatAddress but without its
                        // 40-character split, so a long first line is stored whole. Example: block
                        // "12", street "Main Rd", level "05", unit "123", building "Tower" gives
                        // "BLK 12, Main Rd" and "#05 - 123, Tower".
                        string addrLine1 = string.Empty;
                        string addrLine2 = string.Empty;

                        // Each Trim() is called on the raw field, so BlockNo, StreetName, Level,
                        // Unit and Building must not be null here or a NullReferenceException is
                        // thrown.
                        if (obj.Address.BlockNo.Trim() != string.Empty)
                        {
                            addrLine1 = "BLK " + obj.Address.BlockNo;
                        }

                        if (obj.Address.StreetName.Trim() != string.Empty)
                        {
                            addrLine1 = addrLine1 + ", " + obj.Address.StreetName;
                        }

                        if (obj.Address.Level.Trim() != string.Empty)
                        {
                            addrLine2 = "#" + obj.Address.Level;
                        }

                        if (obj.Address.Unit.Trim() != string.Empty)
                        {
                            addrLine2 = addrLine2 + " - " + obj.Address.Unit;
                        }

                        if (obj.Address.Building.Trim() != string.Empty)
                        {
                            addrLine2 = addrLine2 + ", " + obj.Address.Building;
                        }

                        obj.Address.Address1 = addrLine1;
                        obj.Address.Address2 = addrLine2;
                        obj.Address.Address3 = obj.Address.Country.Name;

                        // Type is switched to '6' so the delete-then-insert replaces any earlier
                        // unformatted row for the employee; it is set back to '1' afterwards so
                        // the dispatch below and the caller still see the local type.
                        obj.Address.Type = '6';
                        dalObj.DeleteByEmpNoAndType(obj, dbobject);
                        dalObj.InsertUnFormatAddress(obj, dbobject);
                        obj.Address.Type = '1';
                    }
                    else
                    {
                        // In this branch Type stays '6' after the save, so the caller's
                        // obj.Address comes back as type '6' and the dispatch below still takes
                        // the local-address path.
                        obj.Address.Type = '6';
                        if (dalObj.LoadCountAddressByEmpNoAndType(obj, dbobject) > 0)
                        {
                            this.UpdateAuditAddress(obj.Address, oldObj, accesstoken, dbtoken);
                            dalObj.UpdateUnFormatAddress(obj.Address, dbobject);
                        }
                        else
                        {
                            this.InsertAuditAddress(obj, accesstoken, dbtoken);
                            dalObj.InsertUnFormatAddress(obj, dbobject);
                        }
                    }
                }
                else
                {
                    // Types '2' to '5' are stored only in the unformatted layout; on insert the
                    // row is written before the insert audit, the reverse of the local-address
                    // branches.
                    if (dalObj.LoadCountAddressByEmpNoAndType(obj, dbobject) > 0)
                    {
                        this.UpdateAuditAddress(obj.Address, oldObj, accesstoken, dbtoken);
                        dalObj.UpdateUnFormatAddress(obj.Address, dbobject);
                    }
                    else
                    {
                        dalObj.InsertUnFormatAddress(obj, dbobject);
                        this.InsertAuditAddress(obj, accesstoken, dbtoken);
                    }
                }

                // After the address row is saved the matching employee columns are updated; for
                // the local address the employee's Email and Is_epf_old are also copied from the
                // address before the setup table is refreshed. Any other type code updates no
                // employee columns.
                if (obj.Address.Type == '1' || obj.Address.Type == '6')
                {
                    empdal.UpdateLocalAddress(obj, dbobject);
                    obj.Email = obj.Address.Email;
                    obj.Is_epf_old = obj.Address.Supervisor;
                    this.UpdateSetupTable(obj, accesstoken);
                }
                else if (obj.Address.Type == '2')
                {
                    empdal.UpdateOverSeaAddress(obj, dbobject);
                }
                else if (obj.Address.Type == '3')
                {
                    empdal.UpdateSpouseAddress(obj, dbobject);
                }
                else if (obj.Address.Type == '4')
                {
                    empdal.UpdateEmergency1(obj, dbobject);
                }
                else if (obj.Address.Type == '5')
                {
                    empdal.UpdateEmergency2(obj, dbobject);
                }

                if (blnLocal)
                {
                    dbobject.TransCommit();
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (blnLocal)
                {
                    CloseDB();
                }
                dalObj = null;
            }
        }

        /// <summary>
        /// Turns the structured local-address fields into two free-text lines plus a country line,
        /// writing them onto obj and returning that same object. Empty fields are skipped but
        /// separators are not adjusted: with no block number, street "Main Rd" gives ", Main Rd",
        /// and with no level, unit "123" gives " - 123".
        /// </summary>
        public Address ConvertFormatToUnFormatAddress(Address obj)
        {
            string addrLine1 = string.Empty;
            string addrLine2 = string.Empty;

            if (obj.BlockNo.Trim() != string.Empty)
            {
                addrLine1 = "BLK " + obj.BlockNo;
            }

            if (obj.StreetName.Trim() != string.Empty)
            {
                addrLine1 = addrLine1 + ", " + obj.StreetName;
            }

            if (obj.Level.Trim() != string.Empty)
            {
                addrLine2 = "#" + obj.Level;
            }

            if (obj.Unit.Trim() != string.Empty)
            {
                addrLine2 = addrLine2 + " - " + obj.Unit;
            }

            if (obj.Building.Trim() != string.Empty)
            {
                addrLine2 = addrLine2 + ", " + obj.Building;
            }

            if (addrLine1.Length > 40)
            {
                string remaingstr = addrLine1.Substring(0, 40);
                string rpladdr2 = addrLine1.Substring(40, addrLine1.Length - 40);
                addrLine1 = remaingstr;
                addrLine2 = rpladdr2 + " " + addrLine2;
            }

            obj.Address1 = addrLine1;
            obj.Address2 = addrLine2;
            // Address3 always takes the country name, replacing any free text that was there.
            obj.Address3 = obj.Country.Name;

            return obj;
        }

        /// <summary>
        /// Saves a batch of addresses, each carrying its own Emp_no, ID and Type, in the same
        /// transaction. ID 0 means insert and a positive ID means update. For every item the
        /// address row, the employee columns and, when EMS approval is on, the approval audit are
        /// written in turn.
        /// </summary>
        public void SaveNewAddress(System.Collections.Generic.List<Address> listObj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AddressDAL dalObj = new AddressDAL();
            EmployeeDAL empdal = new EmployeeDAL();
            Address objAddress = new Address();
            Employee objEmp = new Employee();

            bool blnLocal = false;
            DataTable dt = new DataTable();
            try
            {
                if (dbobject == null)
                {
                    blnLocal = true;
                    OpenDB(dbtoken);
                    dbobject.TransBegin();
                }

                // For the RES and LAP customised companies a snapshot of the first item's employee
                // is taken before any change and compared after the loop, so the whole list is
                // treated as one employee's; with an empty list, listObj[0] throws
                // ArgumentOutOfRangeException.
                if (accesstoken.Customize_Company == "RES")
                {
                    dt = GetDataforAuditCheckingForKnow(listObj[0].Emp_no, "EMPLOYEE", dbobject);
                }
                if (accesstoken.Customize_Company == "LAP")
                {
                    dt = empdal.GetEmployeeDataforAuditCheckingForLap(listObj[0].Emp_no, dbobject);
                }
                for (int i = 0; i < listObj.Count; i++)
                {
                    // The new Address is replaced at once: objAddress is the list's own element,
                    // so the type '1' conversion below rewrites Address1 to Address3 on the
                    // caller's object.
                    objAddress = new Address();
                    objAddress = listObj[i];

                    // objEmp is one object reused across iterations; only No, Address, Email and
                    // Is_epf_old are set on it, so values from an earlier item remain until
                    // overwritten.
                    objEmp.No = objAddress.Emp_no;

                    string EMSApproval = accesstoken.EmsApproval;
                    //  Audit setting existing value before update
                    DataSet dsAddr = new DataSet();
                    SearchBy searchBy = new SearchBy();
                    System.Collections.Generic.List<SearchBy> listSearchByAddr = new System.Collections.Generic.List<SearchBy>();
                    DataTable dtMainAddr = new DataTable();
                    bool isDelAddr = false;
                    int addressid = 0;
                    // For an existing address under EMS approval, the current row is captured by
                    // ADDRESSID before anything changes; dsAddr, dtMainAddr and isDelAddr then
                    // feed ProcessAuditForApprovalStandard after the update.
                    if (EMSApproval == "Y" && objAddress.ID > 0)
                    {
                        searchBy.ColumnName = "ADDRESSID";
                        searchBy.ColumnValue = objAddress.ID.ToString();
                        searchBy.TableName = "ADDRESSES";
                        listSearchByAddr.Add(searchBy);
                        dsAddr = this.GetExistingDataByAuditSetting(objEmp.No, "Address", accesstoken.User.Role, listSearchByAddr, ref dtMainAddr, ref isDelAddr, dbobject);
                    }

                    // Only one form of the local address is kept: saving type '1' deletes the
                    // employee's type '6' row and saving type '6' deletes the type '1' row. Type
                    // '1' is then converted so its Address1 to Address3 carry the generated lines.
                    if (objAddress.Type == '1' || objAddress.Type == '6')
                    {
                        string type = objAddress.Type == '1' ? "6" : "1";
                        dalObj.DeleteFormatAndUnFormatByEmpNoAndType(type, objEmp.No, dbobject);
                        if (objAddress.Type == '1')
                        {
                            objAddress = ConvertFormatToUnFormatAddress(objAddress);
                        }
                    }

                    this.UpdateAuditNewAddress(objAddress, accesstoken, dbtoken);

                    // The insert and update checks are separate ifs on ID; a negative ID matches
                    // neither, so no row is written for it. addressid stays 0 for updates and is
                    // set only by an insert.
                    if (objAddress.ID == 0)
                    {
                        addressid = dalObj.InsertNewAddress(objAddress, dbobject);
                    }

                    if (objAddress.ID > 0)
                    {
                        dalObj.UpdateNewAddress(objAddress, dbobject);
                    }

                    // Both branches assign the same object, so either local type copies this
                    // address onto the employee's local-address columns.
                    if (objAddress.Type == '1' || objAddress.Type == '6')
                    {
                        if (objAddress.Type == '1')
                        {
                            objEmp.Address = objAddress;
                        }
                        else
                        {
                            objEmp.Address = objAddress;
                        }
                        empdal.UpdateLocalAddressNew(objEmp.Address, dbobject);
                    }

                    objEmp.Address = objAddress;
                    objEmp.Email = objAddress.Email;
                    objEmp.Is_epf_old = objAddress.Supervisor;
                    // When IS_IRAS_ADDRESS is "T", the employee's email column takes this
                    // address's email whatever its type; items run in list order, so the last
                    // flagged item wins.
                    if (objAddress.IS_IRAS_ADDRESS == "T")
                    {
                        empdal.UpdateEmailAddress(objAddress.Emp_no, objAddress.Email, dbobject);
                    }

                    // IsEAOld is cleared for a flagged local address and set to "F" for a flagged
                    // overseas one; an unflagged overseas address clears it too, so among such
                    // items the one processed last decides the stored value.
                    if (objAddress.Type == '1' || objAddress.Type == '6')
                    {
                        this.UpdateSetupTable(objEmp, accesstoken);
                        if (objAddress.IS_IRAS_ADDRESS == "T")
                            empdal.UpdateIsEAOld(objAddress.Emp_no, "", dbobject);
                    }
                    if (objAddress.Type == '2')
                    {
                        empdal.UpdateOverSeaAddressNew(objAddress, dbobject);
                        if (objAddress.IS_IRAS_ADDRESS == "T")
                            empdal.UpdateIsEAOld(objAddress.Emp_no, "F", dbobject);
                        else
                            empdal.UpdateIsEAOld(objAddress.Emp_no, "", dbobject);
                    }
                    else if (objAddress.Type == '3')
                    {
                        empdal.UpdateSpouseAddressNew(objAddress, dbobject);
                    }
                    else if (objAddress.Type == '4')
                    {
                        empdal.UpdateEmergency1New(objAddress, dbobject);
                    }
                    else if (objAddress.Type == '5')
                    {
                        empdal.UpdateEmergency2New(objAddress, dbobject);
                    }

                    // For a new address the snapshot is fetched now, after the insert, using the
                    // still-empty search list, and the list is then rebuilt around the new
                    // ADDRESSID; for an updated address the pre-change snapshot from above is
                    // used. ProcessAuditForApprovalStandard receives whichever set applies.
                    if (EMSApproval == "Y")
                    {
                        if (addressid > 0)
                        {
                            dtMainAddr = new DataTable();
                            dsAddr = this.GetExistingDataByAuditSetting(objEmp.No, "Address", accesstoken.User.Role, listSearchByAddr, ref dtMainAddr, ref isDelAddr, dbobject);

                            listSearchByAddr = new System.Collections.Generic.List<SearchBy>();
                            searchBy = new SearchBy();
                            searchBy.ColumnName = "ADDRESSID";
                            searchBy.ColumnValue = addressid.ToString();
                            searchBy.TableName = "ADDRESSES";
                            listSearchByAddr.Add(searchBy);
                        }
                        this.ProcessAuditForApprovalStandard(dsAddr, dtMainAddr, listSearchByAddr, objEmp.No, "Address", false, accesstoken.User.UserID, isDelAddr, accesstoken.IsEmsApprovalAdmin, dbobject);
                    }
                }

                // The company-specific audits compare the snapshot taken before the loop with the
                // data after all items were saved, once per call rather than per item.
                if (accesstoken.Customize_Company == "RES")
                {
                    ProcessAuditForKnow(listObj[0].Emp_no, accesstoken.User.UserID, "EMPLOYEE", dt, dbobject);
                }
                if (accesstoken.Customize_Company == "LAP")
                {
                    ProcessAuditForLap(listObj[0].Emp_no, accesstoken.User.UserID, "EMPLOYEE", "U", dt, dbobject);
                }

                if (blnLocal)
                {
                    dbobject.TransCommit();
                }

            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (blnLocal)
                {
                    CloseDB();
                }
                dalObj = null;

            }
        }

        /// <summary>
        /// Reads an address by its ID. The loop keeps only the last row returned, and ID is not
        /// read from the row; it is set to 0 only when no row matched. Unlike LoadAddressByEmpNo it
        /// reads no Supervisor, City or country-specific columns, and State holds the CITY column.
        /// </summary>
        public Address LoadAddressByID(Address obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AddressDAL dalObj = new AddressDAL();
            Address objAddress = new Address();
            bool blnLocal = false;

            try
            {
                if (dbobject == null)
                {
                    blnLocal = true;
                    OpenDB(dbtoken);
                    dbobject.TransBegin();
                }
                DataTable dt = dalObj.LoadAddressByID(obj, dbobject);

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow dr = dt.Rows[i];
                        objAddress = new Address();
                        objAddress.Address1 = dr["ADDRESS1"].ToString().Trim();
                        objAddress.Address2 = dr["ADDRESS2"].ToString().Trim();
                        objAddress.Address3 = dr["ADDRESS3"].ToString().Trim();
                        objAddress.BlockNo = dr["BLOCKNO"].ToString().Trim();
                        objAddress.Building = dr["BUILDING"].ToString().Trim();
                        objAddress.ContactRelationship = dr["CONTACTRELATIONSHIP"].ToString().Trim();
                        objAddress.Country.Name = dr["COUNTRY"].ToString().Trim();
                        objAddress.Email = dr["EMAIL"].ToString().Trim();
                        objAddress.EmergencyContact = dr["EMERGENCYCONTACT"].ToString().Trim();
                        objAddress.FaxNumber = dr["FAXNUMBER"].ToString().Trim();
                        objAddress.HomeNo = dr["HOMENO"].ToString().Trim();
                        objAddress.Level = dr["LEVEL"].ToString().Trim();
                        objAddress.MobileNumber = dr["MOBILENUMBER"].ToString().Trim();
                        objAddress.OfficeExt = dr["OFFICEEXT"].ToString().Trim();
                        objAddress.OfficePhone = dr["OFFICEPHONE"].ToString().Trim();
                        objAddress.PhoneNumber = dr["PHONENUMBER"].ToString().Trim();
                        objAddress.Postal = dr["POSTAL"].ToString().Trim();
                        objAddress.SpouseName = dr["SPOUSENAME"].ToString().Trim();
                        objAddress.StreetName = dr["STREETNAME"].ToString().Trim();
                        objAddress.Unit = dr["UNIT"].ToString().Trim();
                        objAddress.State = dr["CITY"].ToString().Trim();
                        // The same single-character rule applies to ADDRESSTYPE: an empty or
                        // multi-character value throws FormatException.
                        objAddress.Type = System.Convert.ToChar(dr["ADDRESSTYPE"].ToString().Trim());
                        objAddress.IS_IRAS_ADDRESS = dr["ISDEFAULT"].ToString().Trim();
                    }
                }
                else
                {
                    objAddress.ID = 0;
                }

                if (blnLocal)
                {
                    dbobject.TransCommit();
                }

            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (blnLocal)
                {
                    CloseDB();
                }
                dalObj = null;

            }
            return objAddress;
        }

        /// <summary>
        /// Reads the addresses kept as columns on the employee record itself through EmployeeDAL,
        /// splitting each returned row into five Address objects typed '1' to '5', so n rows give
        /// 5n list entries. None of them gets an ID, type '6' is never produced, and an empty
        /// result gives an empty list.
        /// </summary>
        public System.Collections.Generic.List<Address> LoadAddresByEmpNo(Address obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL dalObj = new EmployeeDAL();
            Address objAddress = new Address();
            System.Collections.Generic.List<Address> listAddress = new System.Collections.Generic.List<Address>();
            bool blnLocal = false;

            try
            {
                if (dbobject == null)
                {
                    blnLocal = true;
                    OpenDB(dbtoken);
                    dbobject.TransBegin();
                }
                DataTable dt = dalObj.LoadAddressByEmpNo(obj, dbobject);

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow dr = dt.Rows[i];
                        //Local Address
                        objAddress = new Address();
                        objAddress.Address1 = dr["ADDR1"].ToString().Trim();
                        objAddress.Address2 = dr["ADDR2"].ToString().Trim();
                        objAddress.Address3 = dr["ADDR3"].ToString().Trim();
                        objAddress.HomeNo = dr["TEL_NO_HOME"].ToString().Trim();
                        objAddress.Postal = dr["POSTAL_CODE"].ToString().Trim();
                        objAddress.Email = dr["EMAIL_AC_NO"].ToString().Trim();
                        objAddress.MobileNumber = dr["MOBILE_PHONE"].ToString().Trim();
                        objAddress.OfficeExt = dr["TEL_EXT"].ToString().Trim();
                        objAddress.Type = '1';
                        listAddress.Add(objAddress);

                        //over sea Address
                        objAddress = new Address();
                        objAddress.Address1 = dr["ADDRO1"].ToString().Trim();
                        objAddress.Address2 = dr["ADDRO2"].ToString().Trim();
                        objAddress.Address3 = dr["ADDRO3"].ToString().Trim();
                        objAddress.Type = '2';
                        listAddress.Add(objAddress);

                        //spouse addres
                        objAddress = new Address();
                        objAddress.Address1 = dr["SPOUSE_ADDRESS1"].ToString().Trim();
                        objAddress.Address2 = dr["SPOUSE_ADDRESS2"].ToString().Trim();
                        objAddress.Address3 = dr["SPOUSE_ADDRESS3"].ToString().Trim();
                        objAddress.Email = dr["SPOUSE_EMAIL"].ToString().Trim();
                        objAddress.FaxNumber = dr["SPOUSE_FAX"].ToString().Trim();
                        objAddress.SpouseName = dr["SPOUSE_NAME"].ToString().Trim();
                        objAddress.MobileNumber = dr["SPOUSE_MPHONE"].ToString().Trim();
                        objAddress.PhoneNumber = dr["SPOUSE_PHONE"].ToString().Trim();
                        objAddress.Postal = dr["SPOUSE_POSTAL"].ToString().Trim();
                        objAddress.Type = '3';
                        listAddress.Add(objAddress);

                        //emc1
                        objAddress = new Address();
                        objAddress.Address1 = dr["EMG_ADDRESS1"].ToString().Trim();
                        objAddress.Address2 = dr["EMG_ADDRESS2"].ToString().Trim();
                        objAddress.Address3 = dr["EMG_ADDRESS3"].ToString().Trim();
                        objAddress.Postal = dr["EMG_POSTAL"].ToString().Trim();
                        objAddress.ContactRelationship = dr["EMG_CONTACT_RELATION"].ToString().Trim();
                        objAddress.EmergencyContact = dr["EMERGENCY_CONTACT"].ToString().Trim();
                        objAddress.HomeNo = dr["EMG_TEL"].ToString().Trim();
                        objAddress.MobileNumber = dr["EMG_MOBILE"].ToString().Trim();
                        objAddress.Type = '4';
                        listAddress.Add(objAddress);

                        //emc2
                        objAddress = new Address();
                        // The second emergency contact's relationship comes from the EMG_ALIAS
                        // column, whereas the first uses EMG_CONTACT_RELATION.
                        objAddress.Address1 = dr["EMG_ADDR21"].ToString().Trim();
                        objAddress.Address2 = dr["EMG_ADDR22"].ToString().Trim();
                        objAddress.Address3 = dr["EMG_ADDR23"].ToString().Trim();
                        objAddress.Postal = dr["EMG_POSTAL2"].ToString().Trim();
                        objAddress.ContactRelationship = dr["EMG_ALIAS"].ToString().Trim();
                        objAddress.EmergencyContact = dr["EMERGENCY_CONTACT2"].ToString().Trim();
                        objAddress.HomeNo = dr["EMG_TEL2"].ToString().Trim();
                        objAddress.MobileNumber = dr["EMG_MOBILE2"].ToString().Trim();
                        objAddress.Type = '5';
                        listAddress.Add(objAddress);
                    }
                }
                else
                {
                    objAddress.ID = 0;
                }

                if (blnLocal)
                {
                    dbobject.TransCommit();
                }

            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (blnLocal)
                {
                    CloseDB();
                }
                dalObj = null;

            }
            return listAddress;
        }

        /// <summary>
        /// Writes one INSERT audit row against the Addresses table whose new value is the address
        /// type character, stamped with local time, the token's user and the address's employee,
        /// period and cycle. Unlike the other methods here it rolls back a transaction it began
        /// when a step fails.
        /// </summary>
        public void InsertAuditNewAddress(Address obj, AccessToken accesstoken, DbToken dbToken)
        {
            bool blnLocal = false;

            try
            {
                if (dbobject == null)
                {
                    blnLocal = true;
                    OpenDB(dbToken);
                    dbobject.IsEncrypt = accesstoken.IsEncrypt;
                    dbobject.TransBegin();
                }

                // IsEncrypt is set again so that a connection opened by a caller also takes the
                // token's encryption setting.
                if (dbobject != null)
                    dbobject.IsEncrypt = accesstoken.IsEncrypt;

                AuditDAL dalObj = new AuditDAL();
                Audit objAudit = new Audit();

                objAudit.NewValue = obj.Type.ToString();
                objAudit.Operation = "INSERT";
                objAudit.Description = "INSERT EMS-ADDRESS";
                objAudit.TranStamp = System.DateTime.Now;
                objAudit.User.UserID = accesstoken.User.UserID;
                objAudit.Empno = obj.Emp_no;
                objAudit.Period.Value = obj.Period;
                objAudit.Cycle.Code = obj.Cycle;
                objAudit.TableName = "Addresses";
                objAudit.FieldName = "ADDRESSTYPE";
                dalObj.InsertWithEmpNo(objAudit, dbobject, false);

                if (blnLocal)
                {
                    dbobject.TransCommit();
                }

            }
            catch (Exception err)
            {
                // Only a transaction this call began is rolled back; a caller's transaction is
                // left for the caller to handle.
                if (blnLocal)
                {
                    dbobject.TransRollback();
                }
                throw err;
            }
            finally
            {
                if (blnLocal)
                {
                    CloseDB();
                }
            }
        }

    }

}
