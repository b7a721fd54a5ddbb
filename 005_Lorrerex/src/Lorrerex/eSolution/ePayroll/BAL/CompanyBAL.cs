/*
 * Reads and writes company master data for the payroll system. The read methods call CompanyDAL,
 * EmployeeDAL or AddressDAL and return the result as a DataTable, a DataSet, a list, or fields
 * filled into a Company passed by ref. Insert, Update and Delete write the company row together
 * with its address, country, lock, statutory, code-table and employee-number-generator rows, and
 * UpdateAudit, DeleteAudit and AuditEmpNoSequence log changes to the audit table. Most methods
 * check zo first: when it is null they open a DbConnect, assign it to zo, set closeConn, and close
 * and null it in finally. When zo is already set they use it and leave it open. Because Insert,
 * Update and Delete call UpdateAudit, DeleteAudit and LoadSingleCompanyandAddress while zo is
 * still set, those calls run inside the outer transaction and never commit or close on their own.
 * GetAll, GetByCompanyCode and GetCompanyCodeAndNameJoinEmp always assign a new connection to zo.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.DbUtil;
using System.Linq;
using Lorrerex.eSolution.ePayroll.BAL;
using EpayrollServiceLibrary;
using System.Reflection;
using System.ServiceModel;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Every public method builds a DbToken from the token it is given but only uses it when it has
    /// to open its own connection. A caller that sets zo before a call keeps control of that
    /// connection and of any transaction on it, because closeConn stays false and the method never
    /// commits, rolls back or closes. When a method does open the connection, it sets zo back to
    /// null in finally, so the next call on the same instance opens a fresh one.
    /// </summary>
    public class CompanyBAL : BaseBAL, ICompanyBAL
    {
        /// <summary>
        /// With this constructor, zo is null at call time unless something else has set it, so each
        /// method opens and closes its own connection.
        /// </summary>
        public CompanyBAL()
        { 
        }

        /// <summary>
        /// The DbConnect is passed to BaseBAL. If zo is non-null when a method runs, the method
        /// uses it without opening, committing or closing it.
        /// </summary>
        public CompanyBAL(DbConnect dbconnect)
            : base(dbconnect)
        {
        }

        /// <summary>
        /// Returns the DataTable from CompanyDAL.Load as it comes back, with no sorting and no
        /// DataSet wrapper. LoadAllCompany is the sorted variant.
        /// </summary>
        public DataTable Load(AccessToken accessToken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accessToken);
            CompanyDAL companyDAL = new CompanyDAL();
            DataTable dt = new DataTable();
            List<Company> lstCompany = new List<Company>();
            bool closeConn = false;
            try
            {

                // This check decides ownership. Only when zo is null does this method create the
                // connection, and only then does finally close it.
                if (zo == null)
                {
                    closeConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);

                }
                // Returning from inside try still runs finally, so a connection opened here is
                // closed before the caller gets the table. That is fine because a DataTable holds
                // its rows in memory.
                dt = companyDAL.Load(zo);
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                companyDAL = null;
                // closeConn is true only when this call opened the connection, so a connection the
                // caller supplied stays open for later steps.
                if (closeConn)
                {
                    zo.CloseConnection();
                    // Nulling zo makes the next call see "no connection" and open its own instead
                    // of reusing a closed one.
                    zo = null;
                }
            }

        }

        /// <summary>
        /// Returns the same rows as Load, ordered by CompanyCode ascending, as the only table of a
        /// new DataSet.
        /// </summary>
        public DataSet LoadAllCompany(AccessToken accessToken)
        {
            DataSet ds = new DataSet();
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accessToken);
            CompanyDAL companyDAL = new CompanyDAL();
            DataTable dt = new DataTable();
            bool closeConn = false;
            try
            {

                if (zo == null)
                {
                    closeConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                dt = companyDAL.Load(zo);
                // The sort is applied through a DataView. ToTable then copies the rows into a new
                // table in view order. For example, codes C2, A1, B1 come out as A1, B1, C2, while
                // the DAL's table itself is left unsorted.
                DataView dv = new DataView(dt);
                dv.Sort = "CompanyCode ASC";
                ds.Tables.Add(dv.ToTable());


                return ds;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                companyDAL = null;
                if (closeConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }


        }

        /// <summary>
        /// Returns one Company per row with only Code set, in CompanyCode ascending order, leaving
        /// out the placeholder row whose code is NONE. An empty query result gives an empty list.
        /// </summary>
        public List<Company> LoadCode(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyDAL companyDAL = new CompanyDAL();
            DataTable dt = new DataTable();
            List<Company> lstCompany = new List<Company>();
            bool closeConn = false;
            try
            {
                if (zo == null)
                {
                    closeConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);

                }
                dt = companyDAL.LoadCode(zo);
                DataView dv = new DataView(dt);
                dv.Sort = "CompanyCode ASC";
                // The DataView index follows the sort, so dv[i] walks the rows in code order. The
                // code is read from column 0 by position, not by name, so the DAL's first column
                // must be the company code.
                for (int i = 0; i < dv.Count; i++)
                {
                    // The NONE test ignores case and surrounding spaces, so " none " is skipped. A
                    // code that is kept is stored exactly as read, without trimming.
                    if (dv[i][0].ToString().ToUpper().Trim() != "NONE")
                    {
                        lstCompany.Add(new Company());
                        lstCompany[lstCompany.Count - 1].Code = dv[i][0].ToString();
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                companyDAL = null;
                if (closeConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            // This is reached only when no exception was thrown. On failure the exception
            // propagates after finally has closed any connection this call opened.
            return lstCompany;
        }

        /// <summary>
        /// The filter is the token's Country, not anything on a Company object. The single table
        /// returned by the DAL becomes the only table of the DataSet.
        /// </summary>
        public DataSet LoadCodeandName(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyDAL companyDAL = new CompanyDAL();
            DataSet dss = new DataSet();
            bool closeConn = false;
            try
            {
                if (zo == null)
                {
                    closeConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);

                }
                dss.Tables.Add(companyDAL.LoadCodeandNamebyCountryCodeNotInAllNone(accesstoken.Country, zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                companyDAL = null;
                if (closeConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return dss;
        }

        /// <summary>
        /// Builds the company code/name list for a query. If the query matches any employees, it
        /// uses their distinct companies and makes sure an ALL row is present. If it matches none,
        /// it falls back to the full company list.
        /// </summary>
        public DataSet LoadCodeandNamebyQuery(Query query, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyDAL companyDAL = new CompanyDAL();
            DataSet dss = new DataSet();
            EmployeeDAL employeeDAL = new EmployeeDAL();
            bool closeConn = false;
            try
            {
                if (zo == null)
                {
                    closeConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);

                }
                // AccessQuery must be exactly "Y" to use the UX variant. Any other value,
                // including lower-case "y", selects the X variant.
                DataTable dt = query.AccessQuery == "Y" ? employeeDAL.LoadUniqueCompanybyUXQuery(query, zo) : employeeDAL.LoadUniqueCompanybyXQuery(query, zo);
                // An empty employee result does not produce an empty list. It switches to the full
                // list in the else branch.
                if (dt.Rows.Count > 0)
                {
                    Company company = new Company();
                    company.Code = "ALL";
                    // Rows.Find works only on primary-key columns, hence this key. Assigning a key
                    // throws if CompanyCode holds duplicate or null values, and that exception
                    // propagates like any other.
                    dt.PrimaryKey = new DataColumn[] { dt.Columns["CompanyCode"] };
                    // ALL is added at most once. If the query result already contains it, nothing
                    // changes.
                    if (dt.Rows.Find(company.Code) == null)
                    {
                        // The name comes from the database row for code ALL, so the added row
                        // carries whatever description is stored there.
                        company.Name = companyDAL.LoadNamebyCode(company, zo);
                        // The object array fills the table's columns by position, so the query
                        // result must have the code column first and the name column second. The
                        // ALL row is appended at the end, not sorted in. For example, A01, B02
                        // becomes A01, B02, ALL.
                        dt.Rows.Add(new object[] { company.Code, company.Name });
                    }


                }
                else
                {
                    // This fallback list comes straight from LoadCodeandName. This method adds no
                    // ALL row to it.
                    dt = companyDAL.LoadCodeandName(zo);
                }
                dss.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                companyDAL = null;
                if (closeConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return dss;
        }

        /// <summary>
        /// Returns the country-filtered code/name table with the NONE row removed, if one is
        /// present.
        /// </summary>
        public DataSet LoadCodeandNamebyCountryCodeWithoutNone(Company company, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyDAL companyDAL = new CompanyDAL();
            DataSet dss = new DataSet();
            bool closeConn = false;
            try
            {
                if (zo == null)
                {
                    closeConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                dss.Tables.Add(companyDAL.LoadCodeandNamebyCountryCode(company, zo));
                // A primary key on CompanyCode is needed for Rows.Find. As at the other key
                // assignments, duplicate codes in the result would make this throw.
                dss.Tables[0].PrimaryKey = new DataColumn[] { dss.Tables[0].Columns["CompanyCode"] };
                if (dss.Tables[0].Rows.Find("NONE") != null)
                {

                    // Delete only marks the row as Deleted. It stays in Rows, and in Rows.Count,
                    // until AcceptChanges is called, but views and data binding skip it.
                    dss.Tables[0].Rows.Find("NONE").Delete();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                companyDAL = null;
                if (closeConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }

            }
            return dss;


        }

        /// <summary>
        /// True when the employee count for the company's code is above zero. Zero gives false.
        /// </summary>
        public bool ContainsEmployee(Company company, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL employeeDAL = new EmployeeDAL();
            bool closeConn = false;
            bool res = false;
            try
            {
                if (zo == null)
                {
                    closeConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                // The count comes from the employee data, not the company table. A company that
                // exists with no employees returns false.
                res = employeeDAL.CompanyCodeCount(company, zo) > 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                employeeDAL = null;
                if (closeConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }

            }
            return res;
        }

        /// <summary>
        /// True when at least one company row matches the code. Callers use it as a duplicate-code
        /// check before saving.
        /// </summary>
        public bool CodeExists(Company company, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyDAL companyDAL = new CompanyDAL();
            bool closeConn = false;
            bool res = false;
            try
            {
                if (zo == null)
                {
                    closeConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                res = companyDAL.CodeCount(company, zo) > 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                companyDAL = null;
                if (closeConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }

            }
            return res;
        }

        /// <summary>
        /// True when the DAL counts at least one company with the same name.
        /// </summary>
        public bool NameExists(Company company, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyDAL companyDAL = new CompanyDAL();
            bool closeConn = false;
            bool res = false;
            try
            {
                if (zo == null)
                {
                    closeConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                res = companyDAL.NameCount(company, zo) > 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                companyDAL = null;
                if (closeConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }

            }
            return res;
        }



        /// <summary>
        /// res starts as an empty string, but it is overwritten with whatever the DAL returns. The
        /// empty value is only the local default.
        /// </summary>
        public string LoadNamebyCode(Company company, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyDAL companyDAL = new CompanyDAL();
            bool closeConn = false;
            string res = "";
            try
            {
                if (zo == null)
                {
                    closeConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                res = companyDAL.LoadNamebyCode(company, zo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                companyDAL = null;
                if (closeConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }

            }
            return res;
        }

        /// <summary>
        /// Same connection handling as LoadNamebyCode, returning the registration number the DAL
        /// finds for the company.
        /// </summary>
        public string LoadRegistrationNumberbyCode(Company company, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyDAL companyDAL = new CompanyDAL();
            bool closeConn = false;
            string res = "";
            try
            {
                if (zo == null)
                {
                    closeConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                res = companyDAL.LoadRegistrationNumberbyCode(company, zo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                companyDAL = null;
                if (closeConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }

            }
            return res;
        }


        /// <summary>
        /// True when NameSameCodeDifferentCount is above zero. Judging by the count method used,
        /// this detects another company using this name under a different code.
        /// </summary>
        public bool NameSameCodeDifferentExists(Company company, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyDAL companyDAL = new CompanyDAL();
            bool closeConn = false;
            bool res = false;
            try
            {
                if (zo == null)
                {
                    closeConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                res = companyDAL.NameSameCodeDifferentCount(company, zo) > 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                companyDAL = null;
                if (closeConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return res;
        }



        /// <summary>
        /// Fills the Company passed by ref from the first row of the company-and-address query. The
        /// caller's object is changed in place, including Address and CompanyCountry, which must
        /// already be non-null because they are dereferenced. Update relies on this method to
        /// snapshot the old values before writing.
        /// </summary>
        public void LoadSingleCompanyandAddress(ref Company company, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyDAL companyDAL = new CompanyDAL();
            DataTable dt = new DataTable();
            bool closeConn = false;
            try
            {
                if (zo == null)
                {
                    closeConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                // The address type is set on the caller's object before the query so that the DAL
                // filters on type 'C'. Any type the caller had set is overwritten.
                company.Address.Type = 'C';
                dt = companyDAL.LoadCompanyandAddressbyCompanyCodeandAddressType(company, zo);
                // Only row 0 is read. Extra rows for the same company and type are ignored.
                if (dt.Rows.Count > 0)
                {
                    company.Name = dt.Rows[0]["CompanyName"].ToString().Trim();
                    company.RegistrationNumber = dt.Rows[0]["RegistrationNumber"].ToString().Trim();
                    company.WebsiteAddress = dt.Rows[0]["WebsiteAddress"].ToString().Trim();
                    company.Description = dt.Rows[0]["Description"].ToString().Trim();
                    // The as cast yields null when the column holds DBNull or any non-byte-array
                    // value, so a missing photo becomes a null Photograph rather than an
                    // exception.
                    company.Photograph = dt.Rows[0]["Photograph"] as byte[];
                    company.Address.Address1 = dt.Rows[0]["Address1"].ToString().Trim();
                    company.Address.Address2 = dt.Rows[0]["Address2"].ToString().Trim();
                    company.Address.Address3 = dt.Rows[0]["Address3"].ToString().Trim();
                    company.Address.Country.Name = dt.Rows[0]["Country"].ToString().Trim();
                    company.Address.Designation = dt.Rows[0]["Designation"].ToString().Trim();
                    company.Address.Email = dt.Rows[0]["Email"].ToString().Trim();
                    company.Address.EmergencyContact = dt.Rows[0]["EmergencyContact"].ToString().Trim();
                    company.Address.FaxNumber = dt.Rows[0]["FaxNumber"].ToString().Trim();
                    company.Address.OfficeMail = dt.Rows[0]["Officemail"].ToString().Trim();
                    company.Address.OfficeExt = dt.Rows[0]["OfficeExt"].ToString().Trim();
                    company.Address.OfficeFax = dt.Rows[0]["OfficeFax"].ToString().Trim();
                    company.Address.OfficePhone = dt.Rows[0]["OfficePhone"].ToString().Trim();
                    company.Address.PhoneNumber = dt.Rows[0]["PhoneNumber"].ToString().Trim();
                    company.Address.Postal = dt.Rows[0]["Postal"].ToString().Trim();
                    // A new Profile replaces any profile the caller attached, so only its Code is
                    // set after this call.
                    company.CompanyCountry.Profile = new Profile();
                    company.CompanyCountry.Profile.Code = dt.Rows[0]["ProfileCode"].ToString().Trim();
                    company.Address.PagerNumber = dt.Rows[0]["PagerNumber"].ToString().Trim();
                    // AutoGenerateEmpNoParam picks the sequence. "1" reads the sequence stored
                    // under an empty company code. "2" reads the one stored under this company's
                    // code and also loads EmpNoPrefix. Any other value leaves EmpNoSequence and
                    // EmpNoPrefix unchanged. For example, company X01 with "2" reads sequence X01
                    // and its prefix, while with "1" it reads the "" entry.
                    if (company.AutoGenerateEmpNoParam == "1" || company.AutoGenerateEmpNoParam == "2")
                    {
                        string companycode = company.Code;
                        if (company.AutoGenerateEmpNoParam == "2")
                        {
                            company.EmpNoPrefix = dt.Rows[0]["EmpNoPrefix"].ToString().Trim();
                        }
                        if (company.AutoGenerateEmpNoParam == "1") companycode = "";
                        company.EmpNoSequence = companyDAL.GetEmpSequency(companycode, zo);
                    }
                }
                else
                {
                    Company com = new Company(); AddressDAL addressDAL = new AddressDAL();
                    com.Code = ""; addressDAL.DeletebyCompanyAndTypeC(com, zo);
                    // Update matches this exact message text to detect a missing address, so
                    // changing the string breaks that path.
                    throw new Exception("Company address not Found");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                companyDAL = null;
                if (closeConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }

            }
        }

        /// <summary>
        /// Sets the caller's Address.Type to 'C' before the query, just as
        /// LoadSingleCompanyandAddress does, then returns the DAL table as the only table of a
        /// DataSet.
        /// </summary>
        public DataSet LoadNameandAddress123andPostalCodebyCompanyandAddressType(Company company, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyDAL companyDAL = new CompanyDAL();
            DataTable dt;
            bool closeConn = false;
            DataSet dss = new DataSet();
           try
            {
                if (zo == null)
                {
                    closeConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                company.Address.Type = 'C';
                dt = companyDAL.LoadNameandAddress123andPostalCodebyCompanyandAddressType(company, zo);
                dss.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                companyDAL = null;
                if (closeConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }

            }
            return dss;
        }

        /// <summary>
        /// Creates a company in one transaction when this call owns the connection. The steps run
        /// in order: add the country's statutory rows to company.Statutory, write insert audit
        /// rows, insert the company, address and company-country rows, set up the employee-number
        /// generator, insert locks and statutory rows, and finally add the company to the code
        /// table. Any exception rolls back an owned transaction and is rethrown.
        /// </summary>
        public void Insert(Company company, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyDAL companyDAL = new CompanyDAL();
            AddressDAL addressDAL = new AddressDAL();
            CompanyCountryDAL companyCountryDAL = new CompanyCountryDAL();
            CompanyCountryLockDAL companyCountryLockDAL = new CompanyCountryLockDAL();
            StatutoryDAL statutoryDAL = new StatutoryDAL();
            StatutoryCodeDAL statutoryCodeDAL = new StatutoryCodeDAL();
            CodeDAL codeDAL = new CodeDAL();
            CategoryDAL categoryDAL = new CategoryDAL();
            bool closeConn = false;
            try
            {
                if (zo == null)
                {
                    closeConn = true;
                    // OpenDB is expected to leave zo set, because TransBegin is called on zo right
                    // after it.
                    OpenDB(dbtoken);
                    zo.TransBegin();
                }
                // One Statutory per statutory code of the company's country is appended to
                // company.Statutory on the caller's object, each with TransValue "0". Rows already
                // in that list stay and are inserted too.
                DataTable dtStatutory = statutoryCodeDAL.LoadbyCountry(company.CompanyCountry.Country, zo);
                for (int i = 0; i < dtStatutory.Rows.Count; i++)
                {
                    Statutory _statut = new Statutory(company);
                    _statut.StatutoryCode.Country = company.CompanyCountry.Country;
                    // Int32.Parse throws FormatException if ID is not an integer string. The catch
                    // then rolls back an owned transaction.
                    _statut.StatutoryCode.ID = Int32.Parse(dtStatutory.Rows[i]["ID"].ToString());
                    _statut.StatutoryCode.Code = dtStatutory.Rows[i]["Code"].ToString();
                    _statut.StatutoryCode.Description = dtStatutory.Rows[i]["CodeDesc"].ToString();
                    _statut.TransValue = "0";
                    company.Statutory.Add(_statut);
                }
                // The insert audit is written first and with no old object, so every listed field
                // with a non-empty value is logged as an INSERT. It runs on the same zo, so it
                // joins this transaction.
                UpdateAudit(company, "insert", accesstoken);
                companyDAL.Insert(company, zo);
                addressDAL.Insert(company.Address, zo);
                companyCountryDAL.Insert(company.CompanyCountry, zo);

                // companycode starts as the company's code and becomes empty only under "1", which
                // is the same keying used by LoadSingleCompanyandAddress.
                string companycode = company.Code;
                if (company.AutoGenerateEmpNoParam == "1" || company.AutoGenerateEmpNoParam == "2")
                {
                        
                    // Under "1" a single shared sequence is used. If GetEmpSequency returns "" (no
                    // entry), the generator row is inserted and audited as I. Otherwise the change
                    // is audited against the stored value and the sequence is updated.
                    if (company.AutoGenerateEmpNoParam == "1") 
                    { 
                        companycode = string.Empty;
                        string empNo = companyDAL.GetEmpSequency(companycode, zo);
                        if (empNo == "")
                        {
                            companyDAL.InsertEmpGenerateTable(company, accesstoken.User.UserID, zo);
                            AuditEmpNoSequence(company.EmpNoSequence, "I", zo, accesstoken.User.UserID);
                        }
                        else
                        {
                            // The audit runs before UpdateGenerateNumber, using the value read
                            // just above as the old value. AuditEmpNoSequence writes nothing when
                            // the new and old sequences are equal.
                            AuditEmpNoSequence(company.EmpNoSequence, "U", zo, accesstoken.User.UserID, empNo);
                            companyDAL.UpdateGenerateNumber(company.EmpNoSequence, companycode, accesstoken.User.UserID, zo);
                        }

                    }
                    else
                    { 
                        // Under "2" the generator row is inserted for this company without first
                        // checking for an existing one. Values other than "1" and "2" skip the
                        // generator entirely.
                        companyDAL.InsertEmpGenerateTable(company, accesstoken.User.UserID, zo); 
                        AuditEmpNoSequence(company.EmpNoSequence, "I", zo, accesstoken.User.UserID);
                    }
                }
                // Locks and statutory rows are inserted after the company row they belong to.
                for (int i = 0; i < company.CompanyCountryLock.Count; i++)
                {
                    companyCountryLockDAL.Insert(company.CompanyCountryLock[i], zo);
                }
                for (int i = 0; i < company.Statutory.Count; i++)
                {
                    statutoryDAL.Insert(company.Statutory[i], zo);
                }
                Code code = new Code();
                code.GroupCode = "";
                code.CodeComplete1 = "COMPANY";
                code.CodeComplete2 = "COMPANY_CODE";
                code.CODE = company.Code;
                code.DESC = company.Name;
                code.Category.Code = "COM";
                code.IsActive = 1;
                // The code-table entry in category COM is inserted only when none exists for this
                // code. If an earlier entry was left behind, the insert is skipped and its
                // description is not refreshed here.
                if (codeDAL.LoadByCodeAndCategory(code, zo) == 0)
                    codeDAL.Insert(code, zo);
                // The commit happens only when this call began the transaction. When a caller
                // supplied zo, the caller decides whether to commit.
                if (closeConn)
                {
                    zo.TransCommit();

                }
            }
            catch (Exception ex)
            {
                if (closeConn)
                {
                    zo.TransRollback();
                    CloseDB();

                }
                throw ex;
            }
            finally
            {
                companyDAL = null;
                addressDAL = null;
                companyCountryDAL = null;
                companyCountryLockDAL = null;
                if (closeConn) CloseDB();

            }


        }

        /// <summary>
        /// Updates a company. It snapshots the stored values into objOld, audits the differences,
        /// updates the company row, keeps the employee-number generator in step, then updates the
        /// address, the company-country row and the code-table description. When this call owns the
        /// connection, all of this runs in one transaction.
        /// </summary>
        public void Update(Company company, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyDAL companyDAL = new CompanyDAL();
            AddressDAL addressDAL = new AddressDAL();
            CompanyCountryDAL companyCountryDAL = new CompanyCountryDAL();
            PayPara1DAL payPara1DAL = new PayPara1DAL();
            CodeDAL codeDAL = new CodeDAL();
            bool closeConn = false;

            try
            {
                if (zo == null)
                {
                    closeConn = true;
                    OpenDB(dbtoken);
                    zo.TransBegin();
                }
                Company objOld = new Company();
                // objOld gets the same Code and AutoGenerateEmpNoParam so that
                // LoadSingleCompanyandAddress reads the same record and the same sequence key.
                // That way the old and new values are comparable field by field.
                objOld.Code = company.Code;
                objOld.AutoGenerateEmpNoParam = company.AutoGenerateEmpNoParam;
                bool isAddressNotFound = false;

                try
                {
                    // This nested call sees zo already set, so it reuses this transaction and does
                    // not close the connection.
                    LoadSingleCompanyandAddress(ref objOld, accesstoken);
                }
                catch (Exception ex1)
                {
                    // Only the "Company address not Found" message leads to inserting the address.
                    // Any other exception from the load is caught and dropped too, and the update
                    // goes on with whatever fields objOld had received by then.
                    if (ex1.Message == "Company address not Found")
                    {
                        addressDAL.Insert(company.Address, zo);
                        // This flag stops the later addressDAL.Update from running on an address
                        // that this same call just inserted.
                        isAddressNotFound = true;
                    }

                }

                // The audit runs before the writes, comparing the incoming company with objOld, so
                // each changed listed field gets one UPDATE row.
                UpdateAudit(company, "update", accesstoken, objOld);
                companyDAL.Update(company, zo);
                string companycode = company.Code;
                // Unlike Insert, both "1" and "2" check for an existing entry. An empty result
                // inserts and audits as I. Otherwise the change is audited against the stored
                // value, then the sequence is updated. Under "1" the key is the empty code, under
                // "2" the company's own code.
                if (company.AutoGenerateEmpNoParam == "1" || company.AutoGenerateEmpNoParam == "2")
                {
                    if (company.AutoGenerateEmpNoParam == "1") companycode = string.Empty;
                    string empNo = companyDAL.GetEmpSequency(companycode, zo);
                    if (empNo == "")
                    {
                        companyDAL.InsertEmpGenerateTable(company, accesstoken.User.UserID, zo);
                        AuditEmpNoSequence(company.EmpNoSequence, "I", zo, accesstoken.User.UserID);
                    }
                    else {
                        AuditEmpNoSequence(company.EmpNoSequence, "U", zo, accesstoken.User.UserID, empNo);
                        companyDAL.UpdateGenerateNumber(company.EmpNoSequence, companycode, accesstoken.User.UserID, zo);
                    }
                }

                if (!isAddressNotFound) addressDAL.Update(company.Address, zo);
                companyCountryDAL.Update(company.CompanyCountry, zo);
                // The ALL test trims and ignores case, so " all" also triggers the update of the
                // company name stored under profile DEFAULT.
                if (company.Code.ToUpper().Trim() == "ALL")
                {
                    payPara1DAL.UpdateCompnayNameByProfile(company.Name, "DEFAULT", zo);
                }
                Code code = new Code();
                code.DESC = company.Name;
                code.Category.Code = "COM";
                code.CODE = company.Code;
                // Only the description of an existing COM code-table entry is updated. Unlike
                // Insert, nothing is added when the entry is missing.
                codeDAL.UpdateDescByCodeAndCategory(code, zo);
                if (closeConn)
                {
                    zo.TransCommit();

                }
            }
            catch (Exception ex)
            {
                if (closeConn)
                {
                    zo.TransRollback();
                    CloseDB();

                }
                throw ex;
            }
            finally
            {
                addressDAL = null;
                companyDAL = null;
                companyCountryDAL = null;
                if (closeConn) CloseDB();
            }


        }

        /// <summary>
        /// Deletes a company and its dependent rows in one transaction when this call owns the
        /// connection. Locks go first, then the delete audit, then address, company-country,
        /// statutory, bank, the company row and its COM code-table entry. Indonesian tokens also
        /// remove the company's income-tax rows.
        /// </summary>
        public void Delete(Company company, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyDAL companyDAL = new CompanyDAL();
            AddressDAL addressDAL = new AddressDAL();
            CompanyCountryDAL companyCountryDAL = new CompanyCountryDAL();
            CompanyCountryLockDAL companyCountryLockDAL = new CompanyCountryLockDAL();
            StatutoryDAL statutoryDAL = new StatutoryDAL();
            CompanyBankDAL companyBankDAL = new CompanyBankDAL();
            CodeDAL codeDAL = new CodeDAL();
            IncomeTaxDAL incomeTaxDAL = new IncomeTaxDAL();
            bool closeConn = false;
            try
            {
                // The Code key is built before the connection is opened. It only carries the code
                // and the COM category needed by DeleteByCodeAndCategory.
                Code code = new Code();
                code.CODE = company.Code;
                code.Category.Code = "COM";
                if (zo == null)
                {
                    closeConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }
                // The locks removed are those listed on the incoming company object, not ones
                // loaded from the database.
                for (int i = 0; i < company.CompanyCountryLock.Count; i++)
                {
                    companyCountryLockDAL.Delete(company.CompanyCountryLock[i], zo);
                }
                // DeleteAudit runs on this zo, so the audit row is rolled back together with the
                // deletes if a later step fails.
                DeleteAudit(company, accesstoken);
                addressDAL.DeletebyCompany(company, zo);
                companyCountryDAL.DeletebyCompany(company, zo);
                statutoryDAL.DeletebyCompany(company, zo);
                companyBankDAL.DeletebyCompany(company, zo);
                companyDAL.Delete(company, zo);
                codeDAL.DeleteByCodeAndCategory(code, zo);
                // The country test is an exact, case-sensitive match on "INDONESIA".
                if (accesstoken.Country == "INDONESIA")
                {
                    incomeTaxDAL.DeleteByCompanyCode(company.Code, zo);
                }
                if (closeConn)
                {
                    zo.TransCommit();

                }
            }
            catch (Exception ex)
            {
                // Only an owned transaction is rolled back. With a caller's zo, the failure is
                // rethrown and the caller decides.
                if (closeConn)
                {
                    zo.TransRollback();

                }
                throw ex;
            }
            finally
            {
                addressDAL = null;
                companyDAL = null;
                companyCountryDAL = null;
                if (closeConn)
                {
                    zo.CloseConnection();
                    zo = null;

                }
            }


        }

        /// <summary>
        /// Writes one audit row for each listed field whose value differs between obj and oldobj,
        /// plus one row when the address country name differs. State "update" produces UPDATE rows
        /// with old values. Any other State produces INSERT rows with an empty old value. With no
        /// oldobj, a fresh Company is compared, so every non-empty listed field is logged.
        /// </summary>
        public void UpdateAudit(Company obj, string State, AccessToken accesstoken, Company oldobj = null)
        {
            // These are the audited fields. A plain name means a property of Company, and
            // "Address.X" means property X of Company.Address. Names are matched without regard to
            // case. Only one dot level is supported, because only parts 0 and 1 of the split are
            // read. To audit another field, add it here.
            List<string> lst = new List<string>();
            lst.Add("Name");
            lst.Add("RegistrationNumber");
            lst.Add("WebsiteAddress");
            lst.Add("Description");
            lst.Add("EmpNoPrefix");
            lst.Add("Address.Address1");
            lst.Add("Address.Address2");
            lst.Add("Address.Address3");
            lst.Add("Address.Designation");
            lst.Add("Address.Email");
            lst.Add("Address.EmergencyContact");
            lst.Add("Address.FaxNumber");
            lst.Add("Address.OfficeMail");
            lst.Add("Address.OfficeExt");
            lst.Add("Address.OfficeFax");
            lst.Add("Address.OfficePhone");
            lst.Add("Address.PhoneNumber");
            lst.Add("Address.Postal");
            lst.Add("Address.PagerNumber");

            // A default Company serves as the old object for inserts, so its default values are
            // the baseline. A field whose new value is still empty produces no row.
            if (oldobj == null) oldobj = new Company();
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool closeConn = false;
            try
            {
                // The token's IsEncrypt flag is copied to zo whether this call opened the
                // connection or the caller did.
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;
                if (zo == null)
                {
                    closeConn = true;
                    zo = new DbConnect();
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }
                Audit audit = new Audit();
                AuditDAL auditDAL = new AuditDAL();
                CompanyDAL companyDAL = new CompanyDAL();
                if (obj != null)
                {
                    Type objType = obj.GetType();
                    PropertyInfo[] properties = objType.GetProperties();
                    object vnew = null;
                    object vold = null;
                    // Every listed name is tested against every Company property. vnew and vold
                    // are reset for each pair, so the non-matching pairs both end up as "" below
                    // and produce no audit row.
                    for (int i = 0; i < lst.Count; i++)
                    {
                        for (int j = 0; j < properties.Length; j++)
                        {
                            vnew = null;
                            vold = null;
                            if (lst[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                // For a dotted name, the part before the dot selects the Company
                                // property, for example ADDRESS.
                                if (lst[i].ToString().Trim().ToUpper().Split('.')[0] == properties[j].Name.Trim().ToUpper())
                                {
                                    if (properties[j].GetType().IsClass)
                                    {
                                        // The property's declared type, such as the Address type,
                                        // supplies the sub-properties that are searched for the
                                        // part after the dot.
                                        Type subType = properties[j].PropertyType;
                                        PropertyInfo[] sroperties = subType.GetProperties();
                                        for (int l = 0; l < sroperties.Length; l++)
                                        {
                                            if (lst[i].ToString().Trim().ToUpper().Split('.')[1] == sroperties[l].Name.Trim().ToUpper())
                                            {
                                                // The new value is read from obj's sub-object. If
                                                // that sub-object is null, GetValue throws, and an
                                                // owned transaction is rolled back.
                                                vnew = sroperties[l].GetValue(properties[j].GetValue(obj, null), null);
                                                Type objoldType = oldobj.GetType();
                                                PropertyInfo[] oldproperties = objoldType.GetProperties();
                                                // The old value is read using the same indexes j and
                                                // l on oldobj's type. Both objects are Company here,
                                                // so the indexes refer to the same properties.
                                                Type oldsubType = oldproperties[j].PropertyType;
                                                PropertyInfo[] oldsroperties = oldsubType.GetProperties();
                                                // If the old sub-type exposes no properties, vnew is
                                                // cleared so that the pair compares equal and
                                                // nothing is logged.
                                                if (oldsroperties.Length == 0)
                                                {
                                                    vnew = "";
                                                    break;
                                                }
                                                vold = oldsroperties[l].GetValue(oldproperties[j].GetValue(oldobj, null), null);

                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        vnew = properties[j].GetValue(obj, null);
                                        Type objoldType = oldobj.GetType();
                                        PropertyInfo[] oldproperties = objoldType.GetProperties();
                                        vold = oldproperties[j].GetValue(oldobj, null);
                                    }
                                }
                            }
                            else
                            {
                                if (lst[i].ToString().Trim().ToUpper() == properties[j].Name.Trim().ToUpper())
                                {
                                    vnew = properties[j].GetValue(obj, null);
                                    // For a plain name, the old value comes from the same property
                                    // index j on oldobj.
                                    vold = oldobj.GetType().GetProperties()[j].GetValue(oldobj, null);
                                }
                            }
                            // Nulls become "" so that null and an empty string count as equal. The
                            // string comparison is case-sensitive, so "Abc" against "abc" is
                            // logged.
                            if (vnew == null) vnew = "";
                            if (vold == null) vold = "";
                            if (vnew.ToString().CompareTo(vold.ToString()) != 0)
                            {
                                audit = new Audit();
                                // Date values are converted to dd/MM/yyyy only after the
                                // comparison above, so two dates that differ only in time of day
                                // are still logged. A value equal to new DateTime() is stored as
                                // an empty string.
                                if (properties[j].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (vnew != null) if (Convert.ToDateTime(vnew) != new DateTime())
                                        {
                                            vnew = Convert.ToDateTime(vnew).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            vnew = "";
                                        }
                                    if (vold != null) if (Convert.ToDateTime(vold) != new DateTime())
                                        {
                                            vold = Convert.ToDateTime(vold).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            vold = "";
                                        }
                                }
                                audit.NewValue = vnew.ToString().Trim();
                                if (State == "update")
                                {
                                    audit.OldValue = vold.ToString().Trim();
                                    audit.Operation = "UPDATE";
                                    if (lst[i].ToString().Trim().ToUpper().Contains("."))
                                    {
                                        // For dotted names, FieldName is the upper-cased part
                                        // after the dot. For example, Address.Email gives
                                        // FieldName EMAIL and Description "UPDATE EMAIL".
                                        audit.FieldName = lst[i].ToString().Trim().ToUpper().Split('.')[1];
                                        audit.Description = "UPDATE " + lst[i].ToString().Trim().ToUpper().Split('.')[1];
                                    }
                                    else
                                    {
                                        audit.FieldName = lst[i].ToString().Trim().ToUpper();
                                        audit.Description = "UPDATE " + lst[i].ToString().Trim().ToUpper();
                                    }

                                }
                                else
                                {
                                    audit.OldValue = "";
                                    audit.Operation = "INSERT";
                                    if (lst[i].ToString().Trim().ToUpper().Contains("."))
                                    {
                                        audit.FieldName = lst[i].ToString().Trim().ToUpper().Split('.')[1];
                                        audit.Description = "INSERT " + lst[i].ToString().Trim().ToUpper().Split('.')[1];
                                    }
                                    else
                                    {
                                        audit.FieldName = lst[i].ToString().Trim().ToUpper();
                                        audit.Description = "INSERT " + lst[i].ToString().Trim().ToUpper();
                                    }
                                }
                                audit.TranStamp = DateTime.Now;
                                audit.User.UserID = accesstoken.User.UserID;
                                // Period and Cycle are taken from the new object's address, so
                                // obj.Address must be non-null.
                                audit.Period.Value = obj.Address.Period;
                                audit.Cycle.Code = obj.Address.Cycle;
                                // For a name without a dot, Split returns the whole name, for
                                // example NAME, which never equals ADDRESS, so those rows go to
                                // COMPANIES.
                                if (lst[i].ToString().Trim().ToUpper().Split('.')[0] == "ADDRESS")
                                {
                                    audit.TableName = "Addresses".ToUpper();
                                }
                                else
                                {

                                    audit.TableName = "Companies".ToUpper();
                                }
                                audit.Otherdesciption = "";
                                auditDAL.Insert(audit, zo);
                            }
                        }
                    }
                }
                // Country is audited separately, comparing trimmed and upper-cased names. For
                // example, "Indonesia " against "INDONESIA" logs nothing. Address.Country must be
                // non-null on both objects.
                if (obj.Address.Country.Name.ToUpper().Trim() != oldobj.Address.Country.Name.ToUpper().Trim())
                {
                    audit = new Audit();
                    audit.NewValue = obj.Address.Country.Name;
                    if (State == "update")
                    {
                        audit.OldValue = oldobj.Address.Country.Name;
                        audit.Operation = "UPDATE";
                        audit.FieldName = "COUNTRY";
                        audit.Description = "";

                    }
                    else
                    {
                        audit.OldValue = "";
                        audit.Operation = "INSERT";
                        audit.FieldName = "COUNTRY";
                        audit.Description = "";
                    }
                    audit.TranStamp = DateTime.Now;
                    audit.User.UserID = accesstoken.User.UserID;
                    audit.Period.Value = obj.Address.Period;
                    audit.Cycle.Code = obj.Address.Cycle;
                    audit.TableName = "Addresses".ToUpper();
                    audit.Otherdesciption = "";
                    auditDAL.Insert(audit, zo);
                }
                // The commit happens only when this call began the transaction. Inside Insert or
                // Update, the outer method commits.
                if (closeConn)
                {
                    zo.TransCommit();

                }
            }
            catch (Exception ex)
            {
                if (closeConn)
                {
                    zo.TransRollback();

                }
                throw ex;
            }
            finally
            {
                if (closeConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }


        /// <summary>
        /// Writes a single DELETE audit row for the company's code, with Period and Cycle taken
        /// from obj.Address. It joins the caller's transaction when zo is already set.
        /// </summary>
        public void DeleteAudit(Company obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool closeConn = false;
            try
            {
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;
                if (zo == null)
                {
                    closeConn = true;
                    zo = new DbConnect();
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }
                AuditDAL auditDAL = new AuditDAL();
                Audit audit = new Audit();
                audit.TableName = "Companies".ToUpper();
                // The code is stored upper-cased, for example abc01 becomes ABC01, and Code must
                // be non-null.
                audit.OldValue = obj.Code.ToUpper();
                audit.FieldName = "CompanyCode";
                audit.User.UserID = accesstoken.User.UserID;
                audit.TranStamp = DateTime.Now;
                audit.Operation = "DELETE";
                audit.Description = "DELETE CODE";
                audit.Otherdesciption = "";
                audit.Period.Value = obj.Address.Period;
                audit.Cycle.Code = obj.Address.Cycle;
                auditDAL.Insert(audit, zo);
                if (closeConn)
                {
                    zo.TransCommit();
                }

            }
            catch (Exception ex)
            {
                if (closeConn)
                {
                    zo.TransRollback();

                }
                throw ex;
            }
            finally
            {
                if (closeConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Initialize the Report Page
        /// </summary>
        /// <param name="company">Company BO</param>
        /// <param name="query">Query BO</param>
        /// <param name="accesstoken">AccessToken BO</param>
        /// <returns>Return the Dataset</returns>
        public DataSet InitializeReportPagebyCompany(Company company, Query query, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable dt = new DataTable();
            DataSet dss = new DataSet();
            EmployeeDAL employeeDAL = new EmployeeDAL();
            bool closeConn = false;
            try
            {
                if (zo == null)
                {
                    closeConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                // The table has two columns: Index, a running position starting at 0, and CmpCode,
                // the company code.
                dt.Columns.Add("Index", typeof(int));
                dt.Columns.Add("CmpCode", typeof(string));
                // A specific code gives a single row at index 0. The ALL test is case-sensitive,
                // so "all" is treated as a specific code. An empty code matches neither branch and
                // returns an empty table.
                if (company.Code != "" && company.Code != "ALL")
                {
                    DataRow row = dt.NewRow();
                    row["Index"] = 0;
                    row["CmpCode"] = company.Code.Trim();
                    dt.Rows.Add(row);
                }
                if (company.Code != "" && company.Code == "ALL")
                {
                    DataTable dtCompany;
                    // As in LoadCodeandNamebyQuery, only AccessQuery "Y" selects the UX variant.
                    if (query.AccessQuery == "Y") dtCompany = employeeDAL.LoadEmployeeCodeandCompanybyUXQuery(query, zo); else dtCompany = employeeDAL.LoadEmployeeCodeandCompanybyXQuery(query, zo);
                    // The empty filter keeps all rows, and the sort string orders them by
                    // CompanyCode. One row comes back per employee, so the same code can appear
                    // many times.
                    DataRow[] rows = dtCompany.Select("", "CompanyCode");
                    for (int i = 0; i < rows.Length; i++)
                    {
                        DataRow row = rows[i];
                        // A code is added only if it is not already in the table. For example,
                        // employees in B, A, A sort to A, A, B and produce A at index 0 and B at
                        // index 1.
                        DataRow[] foundRows = dt.Select("CmpCode='" + row["CompanyCode"].ToString().Trim() + "'");
                        if (foundRows.Length == 0)
                        {
                            DataRow itemrow = dt.NewRow();
                            // Index takes the current row count, so indexes stay consecutive from
                            // 0 in sorted code order.
                            itemrow["Index"] = dt.Rows.Count;
                            itemrow["CmpCode"] = row["CompanyCode"].ToString().Trim();
                            dt.Rows.Add(itemrow);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (closeConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            // The table is added after try/finally, so an exception leaves no DataSet returned at
            // all.
            dss.Tables.Add(dt);

            return dss;
        }

        /// <summary>
        /// Returns the DAL's country-and-profile table as the only table of a new DataSet.
        /// dsLoadCode does the same through OpenDB and CloseDB.
        /// </summary>
        public DataSet LoadCompanyCodeAndNameByCountryAndProfileCode(Profile profile, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyDAL companyDAL = new CompanyDAL();
            DataSet dss = new DataSet();
            bool closeConn = false;
            try
            {
                if (zo == null)
                {
                    closeConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);

                }
                DataTable dt = companyDAL.LoadCodeAndNameByCountryAndProfile(profile, zo);
                dss.Tables.Add(dt);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                companyDAL = null;
                if (closeConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return dss;
        }

        /// <summary>
        /// Returns as a one-table DataSet whatever the DAL finds for the employee given.
        /// </summary>
        public DataSet LoadNameandWebsitebyEmployeeCode(Employee employee, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyDAL companyDAL = new CompanyDAL();

            bool closeConn = false;
            DataSet dss = new DataSet();
            try
            {
                if (zo == null)
                {
                    closeConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                dss.Tables.Add(companyDAL.LoadNameandWebsitebyEmployeeCode(employee, zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                companyDAL = null;
                if (closeConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return dss;
        }
        /// <summary>
        /// Copies four contact fields from the first address row into the caller's Company. The
        /// OFFICEPHONE and OFFICEMAIL columns fill PhoneNumber and Email. Values are not trimmed,
        /// unlike in LoadSingleCompanyandAddress.
        /// </summary>
        public void LoadAddress1AndAddress2AndEmailandPhoneNumber(ref Company company, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AddressDAL addressDAL = new AddressDAL();
            bool closeConn = false;
            try
            {
                if (zo == null)
                {
                    closeConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                DataTable dt = addressDAL.LoadAddressByCompamy(company, zo);
                if (dt.Rows.Count > 0)
                {
                    company.Address.Address1 = dt.Rows[0]["Address1"].ToString();
                    company.Address.Address2 = dt.Rows[0]["Address2"].ToString();
                    company.Address.PhoneNumber = dt.Rows[0]["OFFICEPHONE"].ToString();
                    company.Address.Email = dt.Rows[0]["OFFICEMAIL"].ToString();
                }
                else
                {
                    company.Address.Address1 = "";
                    company.Address.Address2 = "";
                    company.Address.PhoneNumber = "";
                    company.Address.Email = "";
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                addressDAL = null;
                if (closeConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }
        /// <summary>
        /// Sets three default settings on the caller's SystemSetting from the first row for the
        /// company. When no row comes back, sysObj is left unchanged.
        /// </summary>
        public void LoadCompanyDefaultSetting(ref SystemSetting sysObj, Company company, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyDAL companyDAL = new CompanyDAL();

            bool closeConn = false;
            DataSet ds = new DataSet();
            try
            {
                if (zo == null)
                {
                    closeConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                ds.Tables.Add(companyDAL.LoadCompanyDefaultSetting(company, zo));
                if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                {
                    // A blank age becomes 0, and a numeric text such as "55" becomes 55.
                    // Non-numeric text makes Convert.ToDecimal throw, and the exception
                    // propagates.
                    sysObj.retiredage = ds.Tables[0].Rows[0]["RETIRE_AGE"].ToString().Trim() == "" ? 0 : Convert.ToDecimal(ds.Tables[0].Rows[0]["RETIRE_AGE"]);
                    sysObj.hiredage = ds.Tables[0].Rows[0]["HIRED_AGE"].ToString().Trim() == "" ? 0 : Convert.ToDecimal(ds.Tables[0].Rows[0]["HIRED_AGE"]);
                    // The probation period is copied as raw text, without trimming or conversion.
                    sysObj.probationperiod = ds.Tables[0].Rows[0]["PROBATION_PRD"].ToString();
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                companyDAL = null;
                if (closeConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

        }

        /// <summary>
        /// Returns the distinct company codes and descriptions of employees matching the query,
        /// with an ALL/ALL entry first. Two rows give three entries. A null or empty result gives
        /// an empty list with no ALL entry.
        /// </summary>
        public List<Code> LoadDisticntCompanyCodeFromEmployeeByQuery(Query query, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyDAL companyDAL = new CompanyDAL();
            Code objCode = new Code();
            List<Code> lstCode = new List<Code>();
            bool closeConn = false;
            try
            {
                if (zo == null)
                {
                    closeConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                DataTable dt = companyDAL.GetDistinctCompanyCodeFromEmployeeByQuery(query, zo);
                if (dt != null && dt.Rows.Count > 0)
                {
                    objCode = new Code();
                    objCode.CODE = "ALL";
                    objCode.DESC = "ALL";
                    lstCode.Add(objCode);
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        objCode = new Code();
                        objCode.CODE = dt.Rows[i]["CODE"].ToString();
                        objCode.DESC = dt.Rows[i]["CODE_DESC"].ToString();
                        lstCode.Add(objCode);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                companyDAL = null;
                if (closeConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }

            }
            return lstCode;
        }
        /// <summary>
        /// Inserts the default income-tax rows for the given Cfund, inside its own transaction when
        /// this call opens the connection.
        /// </summary>
        public void InsertDefaultINDOStatutory(Cfund obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            IncomeTaxDAL incomeTaxDAL = new IncomeTaxDAL();
            bool closeConn = false;
            try
            {
                if (zo == null)
                {
                    closeConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }
                incomeTaxDAL.InsertDefaultIncomeTax(obj, zo);

                if (closeConn)
                {
                    zo.TransCommit();

                }
            }
            catch (Exception ex)
            {
                zo.TransRollback();
                throw ex;
            }
            finally
            {
                incomeTaxDAL = null;
                if (closeConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }

            }
        }

        /// <summary>
        /// This always opens its own connection, overwriting any zo a caller set, and sets zo back
        /// to null after closing it.
        /// </summary>
        public List<CompaniesEntity> GetAll(AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                zo = new DbConnect();
                zo.IsEncrypt = accessTokenDB.IsEncrypt;
                zo.OpenConnection(dbtoken);
                CompanyDAL companyDAL = new CompanyDAL();
                // null is passed as the DAL's parameter argument, so every company row is loaded.
                DataTable dt = companyDAL.GetAll(zo, null);
                // Select is deferred, so the entities are built when ToList runs after
                // CloseConnection. That works because the rows already sit in the in-memory
                // DataTable.
                var query = dt.AsEnumerable().Select(dr =>
                    new CompaniesEntity
                    {
                        CompanyCode = dr["CompanyCode"].ToString().Trim(),
                        Description = dr["Description"].ToString().Trim(),
                        CompanyName = dr["CompanyName"].ToString().Trim(),
                        Photograph = dr["Photograph"] as byte[] ?? Encoding.UTF8.GetBytes(dr["Photograph"].ToString()),
                        RegistrationNumber = dr["RegistrationNumber"].ToString().Trim(),
                        WebsiteAddress=dr["WebsiteAddress"].ToString().Trim()
                    });
                zo.CloseConnection(); //close
                zo = null;
                return query.ToList();
            }
            catch (Exception ex)
            {
                // Whether or not a connection was opened, the catch closes zo and nulls it before
                // rethrowing, matching the success path.
                zo.CloseConnection(); //close
                zo = null;
                throw ex;
            }
        }
        /// <summary>
        /// Same flow as GetAll, but the caller's parameter dictionary goes to the DAL to filter by
        /// company code. The combined display columns CCodeCNameReg and CNameCCode are copied
        /// trimmed.
        /// </summary>
        public List<CompaniesEntity> GetByCompanyCode(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                zo = new DbConnect();
                zo.IsEncrypt = accessTokenDB.IsEncrypt;
                zo.OpenConnection(dbtoken);
                CompanyDAL companyDAL = new CompanyDAL();
                DataTable dt = companyDAL.GetByCompanyCode(zo, param);
                var query = dt.AsEnumerable().Select(dr =>
                    new CompaniesEntity
                    {
                        CompanyCode = dr["CompanyCode"].ToString().Trim(),
                        CompanyName = dr["CompanyName"].ToString().Trim(),
                        CCodeCNameReg = dr["CCodeCNameReg"].ToString().Trim(),
                        CNameCCode = dr["CNameCCode"].ToString().Trim(),    
                        Photograph= dr["Photograph"] as byte[] ?? Encoding.UTF8.GetBytes(dr["Photograph"].ToString())
                    });
                zo.CloseConnection(); //close
                zo = null;
                return query.ToList();
            }
            catch (Exception ex)
            {
                zo.CloseConnection(); //close
                zo = null;
                throw ex;
            }
        }

        /// <summary>
        /// Builds the list eagerly in a loop rather than through a deferred query. The code is read
        /// from the COMPANY_CODE column and the name from CompanyName.
        /// </summary>
        public List<CompaniesEntity> GetCompanyCodeAndNameJoinEmp(AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                zo = new DbConnect();
                zo.IsEncrypt = accessTokenDB.IsEncrypt;
                zo.OpenConnection(dbtoken);
                CompanyDAL companyDAL = new CompanyDAL();
                List<CompaniesEntity> companies = new List<CompaniesEntity>();
                // The using disposes the DataTable once the entities have been copied out of it,
                // before the connection is closed.
                using (DataTable dt = companyDAL.GetCompanyCodeAndNameJoinEmp(zo, null))
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow row = dt.Rows[i];
                        CompaniesEntity companiesEntity = new CompaniesEntity();
                        companiesEntity.CompanyCode = row["COMPANY_CODE"].ToString().Trim();
                        companiesEntity.CompanyName = row["CompanyName"].ToString().Trim();
                        companies.Add(companiesEntity);
                    }
                }
                zo.CloseConnection(); //close
                zo = null;
                return companies;
            }
            catch (Exception ex)
            {
                zo.CloseConnection(); //close
                zo = null;
                throw ex;
            }
        }

        /// <summary>
        /// Clears the stored logo for the code through UpdatePhotoNull. No transaction is begun
        /// here, so the single update stands on its own unless a caller-supplied zo is in a
        /// transaction.
        /// </summary>
        public void DeleteCompanyLogo(string CompanyCode,AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyDAL companyDAL = new CompanyDAL();
            bool closeConn = false;
            try
            {
                if (zo == null)
                {
                    closeConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);

                }
                companyDAL.UpdatePhotoNull(CompanyCode, zo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                companyDAL = null;
                if (closeConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

        }
        /// <summary>
        /// Same result as LoadCompanyCodeAndNameByCountryAndProfileCode, but when zo is null the
        /// connection comes from OpenDB and is released through CloseDB.
        /// </summary>
        public DataSet dsLoadCode(Profile obj, AccessToken accesstoken)
        {
            DataSet dss = new DataSet();
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool closeConn = false;
            CompanyDAL companyDAL = new CompanyDAL();
            try
            {
                if (zo == null)
                {
                    // OpenDB is called only when zo is null, and CloseDB in finally runs only in
                    // that case, so a caller's connection is left open.
                    closeConn = true;
                    OpenDB(dbtoken);
                }
                dss.Tables.Add(companyDAL.LoadCodeAndNameByCountryAndProfile(obj, zo));

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                companyDAL = null;
                if (closeConn) CloseDB();
            }

            return dss;
        }

        /// <summary>
        /// Audits a change to the employee-number sequence on the DbConnect passed in, not on zo,
        /// so it joins whatever transaction that connection carries. Action "I" always writes an
        /// INSERT row. "U" writes an UPDATE row only when the new and old sequences differ as exact
        /// strings, so "0005" to "0005" writes nothing. Any other Action writes nothing.
        /// NewEmpNoSequence must be non-null.
        /// </summary>
        public void AuditEmpNoSequence(string NewEmpNoSequence, string Action, DbConnect dbconn, string UserID, string OldEmpNoSequence="")
        {
            Audit audit = new Audit();
            AuditDAL auditDAL = new AuditDAL();
            try
            {
                audit.NewValue = NewEmpNoSequence.ToString();
                if (Action == "U")
                {
                    audit.OldValue = OldEmpNoSequence.ToString();
                    audit.Operation = "UPDATE";
                    audit.FieldName = "EmpNoSequence";
                    audit.Description = "";
                }
                else
                {
                    audit.OldValue = "";
                    audit.Operation = "INSERT";
                    audit.FieldName = "EmpNoSequence";
                    audit.Description = "";
                }
                audit.TranStamp = DateTime.Now;
                audit.User.UserID = UserID;
                // Period and Cycle are left empty because this audit is not tied to a payroll
                // period.
                audit.Period.Value = "";
                audit.Cycle.Code = "";
                audit.TableName = "EMPNO_GENERATOR";
                audit.Otherdesciption = "";
                // The inequality is an ordinal, case-sensitive string comparison, so "a1" against
                // "A1" counts as a change and is logged.
                if(Action=="U" && NewEmpNoSequence!= OldEmpNoSequence) auditDAL.Insert(audit, dbconn);
                if(Action=="I") auditDAL.Insert(audit, dbconn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                audit = null;
                auditDAL = null;
            }
        }
    }
}
