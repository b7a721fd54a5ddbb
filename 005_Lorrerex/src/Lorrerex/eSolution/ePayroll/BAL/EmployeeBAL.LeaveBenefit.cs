/*
 * Loads an employee's leave and benefit scheme rows and free-field data into business objects, and
 * writes audit rows when a leave or benefit scheme is inserted, updated or deleted. Each method
 * opens the shared Db connection only when none is open yet, and only in that case closes it
 * again; the audit methods also begin, commit or roll back their own transaction only then. A
 * caller that already holds Db and a transaction therefore keeps control of both, and the audit
 * rows join that transaction. The load methods take a DataTable from a DAL class and map each row
 * to a new object. The update audit compares new and old objects by reflection over a fixed field
 * list and writes one row per changed field.
 */
using EpayrollServiceLibrary;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, IEmployeeBAL, IDisposable
    {
        #region IEmployeeBAL Members
        #region Leave And Benefit
        /// <summary>
        /// Reads the employee's leave and benefit scheme rows and maps each one to a fresh
        /// LeaveBenefitScheme. The parameter obj is only the query input. It is reassigned inside
        /// the loop, so the caller's instance is never added to the result. When the query returns
        /// no rows, an empty list is returned.
        /// </summary>
        public List<LeaveBenefitScheme> LoadEmpLeaveAndBenefitByEmpNo(LeaveBenefitScheme obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            LeaveBenefitSchemeDAL dacObj = new LeaveBenefitSchemeDAL();

            DataTable dt = new DataTable();

            List<LeaveBenefitScheme> lstStd = new List<LeaveBenefitScheme>();

            // Records whether this call opened Db. Only then does the finally block close it, so a
            // connection opened by the caller stays open.
            bool blnCloseDB = false;
            try
            {
                if (Db == null)
                {
                    blnCloseDB = true;
                    OpenDB(dbToken);
                }

                dt = dacObj.LoadLeaveAndBenefitByEmpNo(obj, Db);

                // The country is read before the loop because obj is replaced by a new object for
                // every row, and those new objects would not carry the queried employee.
                string ccounty = obj.Employee.Country;
                if (dt.Rows.Count > 0)
                {
                    IDataReader dr = dt.CreateDataReader();

                    while (dr.Read())
                    {
                        obj = new LeaveBenefitScheme();

                        if (dr["ID"] != DBNull.Value)
                        {
                            // ID is parsed from its text. A non-numeric value throws a
                            // FormatException, which goes through the catch block to the caller.
                            obj.ID = Convert.ToInt32(dr["ID"].ToString().Trim());
                        }

                        if (dr["EMP_NO"] != DBNull.Value)
                        {
                            obj.Employee.No = dr["EMP_NO"].ToString().Trim();
                        }

                        if (dr["TYPE"] != DBNull.Value)
                        {
                            obj.TYPE = dr["TYPE"].ToString().Trim();
                        }

                        // NULL scheme columns become an empty string, so later comparisons and
                        // concatenations see "" and not an unset value.
                        if (dr["LEAVE_SCHEME"] == DBNull.Value)
                        {
                            obj.LEAVE_SCHEME = string.Empty;
                        }
                        else if (dr["LEAVE_SCHEME"] != DBNull.Value)
                        {
                            obj.LEAVE_SCHEME = dr["LEAVE_SCHEME"].ToString().Trim();
                        }

                        if (dr["BENEFIT_SCHEME"] == DBNull.Value)
                        {
                            obj.BENEFIT_SCHEME = string.Empty;
                        }
                        else if (dr["BENEFIT_SCHEME"] != DBNull.Value)
                        {
                            obj.BENEFIT_SCHEME = dr["BENEFIT_SCHEME"].ToString().Trim();
                        }

                        // A NULL date leaves the property as constructed. A non-NULL value whose
                        // text is empty becomes default(DateTime). Any other text is trimmed and
                        // parsed by Convert.ToDateTime under the current culture.
                        if (dr["LV_EFF_DATE"] != DBNull.Value)
                        {
                            obj.LV_EFF_DATE = dr["LV_EFF_DATE"].ToString() == string.Empty ? default(DateTime) : Convert.ToDateTime(dr["LV_EFF_DATE"].ToString().Trim());
                        }
                        if (dr["BF_EFF_DATE"] != DBNull.Value)
                        {
                            obj.BF_EFF_DATE = dr["BF_EFF_DATE"].ToString() == string.Empty ? default(DateTime) : Convert.ToDateTime(dr["BF_EFF_DATE"].ToString().Trim());
                        }

                        if (dr["ACTION_CODE"] != DBNull.Value)
                        {
                            obj.ActionCode = dr["ACTION_CODE"].ToString().Trim();
                        }
                        // These four columns are read without a DBNull check.
                        // DBNull.Value.ToString() yields an empty string, so NULL maps to "". The
                        // columns must still be present in the result set, or the indexer throws.
                        obj.OLD_LV_SCHEME = dr["OLD_LV_SCHEME"].ToString().Trim();
                        obj.OLD_BF_SCHEME = dr["OLD_BF_SCHEME"].ToString().Trim();
                        obj.STATE = dr["STATE"].ToString().Trim();
                        obj.SHIFTWORKER = dr["SHIFT_WORKER"].ToString().Trim();
                       
                        // PR_LEVEL is read only when the country is exactly "SINGAPORE", and the
                        // comparison is case-sensitive. For other countries PR_GEN is left unset
                        // and this column is not touched.
                        if (ccounty == "SINGAPORE")
                            obj.PR_GEN = dr["PR_LEVEL"].ToString().Trim();

                        lstStd.Add(obj);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (blnCloseDB)
                {
                    CloseDB();
                }
            }
            return lstStd;
        }

        /// <summary>
        /// Writes a single INSERT audit row describing a newly added leave or benefit scheme. The
        /// insert runs on the caller's connection when Db is already open. Otherwise this method
        /// opens Db in its own transaction, commits it on success and rolls it back on any
        /// exception before rethrowing.
        /// </summary>
        public void AuditInsertLeaveBenefit(LeaveBenefitScheme obj, AccessToken accesstoken, DbToken dbToken)
        {

            Boolean blnCloseDB = false;
            try
            {
                if (Db == null)
                {
                    blnCloseDB = true;
                    OpenDB(dbToken);
                    Db.IsEncrypt = accesstoken.IsEncrypt;
                    Db.TransBegin();
                }
                // IsEncrypt is copied from the token on every call, so a connection the caller
                // opened earlier also picks up the token's setting.
                if (Db != null) Db.IsEncrypt = accesstoken.IsEncrypt;

                AuditDAL auditDAL = new AuditDAL();

                Audit auditObj = new Audit();
                int lngTransID = 0;

                // Only for the customized company code does a header row with status 'P' come
                // first. UpdateAndReturnID fills lngTransID, and that value links the detail row
                // to the header. For other companies TransID is not set here.
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    AuditMainHeader auditmhObj = new AuditMainHeader();
                    auditmhObj.EMP_NO = obj.Employee.No;
                    auditmhObj.STATUS = 'P';
                    auditmhObj.REMARKS = "Create New Leave Benefit";

                    auditDAL.UpdateAndReturnID(auditmhObj, ref lngTransID, Db);
                    auditObj.TransID = lngTransID;
                }

                auditObj.Operation = "INSERT";

                auditObj.Description = "LeaveBenefit";
                auditObj.TranStamp = DateTime.Now;
                auditObj.User.UserID = accesstoken.User.UserID;
                auditObj.Empno = obj.Employee.No;
                auditObj.Period.Value = obj.Employee.Period.Value;
                auditObj.Cycle.Code = obj.Employee.Cycle.Code;
                auditObj.TableName = "LEV_BEF_SCHEME";
                // TYPE "L" is leave. Its new value joins the scheme and the effective date:
                // LEAVE_SCHEME "AL2" gives "AL2 - " followed by the culture's short date. Any
                // other TYPE, null included, is treated as a benefit and logs only the scheme
                // name.
                if (obj.TYPE == "L")
                {
                    auditObj.NewValue = obj.LEAVE_SCHEME + " - " + obj.LV_EFF_DATE.ToShortDateString();
                    auditObj.FieldName = "LEAVE_SCHEME";
                }
                else
                {
                    auditObj.NewValue = obj.BENEFIT_SCHEME;
                    auditObj.FieldName = "BENEFIT_SCHEME";
                }

                auditDAL.InsertWithEmpNo(auditObj, Db, false);

                // Commits only a transaction that this method began itself. A caller's transaction
                // is left for the caller to finish.
                if (blnCloseDB)
                {
                    Db.TransCommit();
                }

            }
            catch (Exception ex)
            {
                if (blnCloseDB)
                {
                    Db.TransRollback();
                }
                throw ex;
            }
            finally
            {

                if (blnCloseDB)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Compares obj with oldobj field by field and writes one UPDATE audit row for each field
        /// whose text differs. Connection and transaction handling are the same as in
        /// AuditInsertLeaveBenefit. When no field differs, no audit rows are written.
        /// </summary>
        public void AuditUpdateLeaveBenefit(LeaveBenefitScheme obj, LeaveBenefitScheme oldobj, AccessToken accesstoken, DbToken dbToken)
        {

            // The field names are matched case-insensitively against obj's public property names.
            // A name containing a dot would be resolved as Property.SubProperty. None of the names
            // listed here contain a dot, so only the plain-name branch is reached.
            List<string> lstFields = new List<string>();
            if (obj.TYPE == "L")
            {
                lstFields.Add("TYPE");
                lstFields.Add("LEAVE_SCHEME");
                lstFields.Add("OLD_LV_SCHEME");
                lstFields.Add("LV_EFF_DATE");
                lstFields.Add("SHIFTWORKER");
                lstFields.Add("STATE");
                // PR_GEN is audited only for a leave record whose new Employee.Country is exactly
                // "SINGAPORE". This matches the condition under which
                // LoadEmpLeaveAndBenefitByEmpNo fills the field.
                if (obj.Employee.Country == "SINGAPORE")
                    lstFields.Add("PR_GEN");
            }
            else
            {
                lstFields.Add("TYPE");
                lstFields.Add("BENEFIT_SCHEME");
                lstFields.Add("OLD_BF_SCHEME");
                lstFields.Add("BF_EFF_DATE");
            }


            Boolean blnCloseDB = false;
            try
            {
                if (Db == null)
                {
                    blnCloseDB = true;
                    OpenDB(dbToken);
                    Db.IsEncrypt = accesstoken.IsEncrypt;
                    Db.TransBegin();
                }
                if (Db != null) Db.IsEncrypt = accesstoken.IsEncrypt;

                AuditDAL auditDAL = new AuditDAL();

                Audit audit = new Audit();


                int lngTransID = 0;
                if (obj != null)
                {
                    Type objType = obj.GetType();
                    System.Reflection.PropertyInfo[] pInfo = objType.GetProperties();
                    object objNewValue = null;
                    object objOldValue = null;
                    // The outer loop walks the fields and the inner loop walks every property.
                    // Both values are reset to null for each property, so only the property whose
                    // name matches gets real values. For every other property the comparison is ""
                    // against "", and nothing is written.
                    for (int i = 0; i < lstFields.Count; i++)
                    {
                        for (int z = 0; z < pInfo.Length; z++)
                        {
                            objNewValue = null;
                            objOldValue = null;
                            if (lstFields[i].ToString().Trim().ToUpper().Contains("."))
                            {

                                if (lstFields[i].ToString().Trim().ToUpper().Split('.')[0] == pInfo[z].Name.Trim().ToUpper())
                                {
                                    if (pInfo[z].GetType().IsClass)
                                    {
                                        Type objTypeC = pInfo[z].PropertyType;

                                        System.Reflection.PropertyInfo[] pInfoC = objTypeC.GetProperties();
                                        for (int y = 0; y < pInfoC.Length; y++)
                                        {
                                            if (lstFields[i].ToString().Trim().ToUpper().Split('.')[1] == pInfoC[y].Name.Trim().ToUpper())
                                            {
                                                objNewValue = pInfoC[y].GetValue(pInfo[z].GetValue(obj, null), null);

                                                Type objOldTypeP = oldobj.GetType();
                                                System.Reflection.PropertyInfo[] pOldInfoP = objOldTypeP.GetProperties();

                                                Type objOldTypeC = pOldInfoP[z].PropertyType;
                                                System.Reflection.PropertyInfo[] pOldInfoC = objOldTypeC.GetProperties();
                                                objOldValue = pOldInfoC[y].GetValue(pOldInfoP[z].GetValue(oldobj, null), null);
                                                break;
                                            }
                                        }

                                    }
                                    else
                                    {
                                        objNewValue = pInfo[z].GetValue(obj, null);

                                        Type objOldTypeP = oldobj.GetType();
                                        System.Reflection.PropertyInfo[] pOldInfoP = objOldTypeP.GetProperties();

                                        objOldValue = pOldInfoP[z].GetValue(oldobj, null);
                                    }
                                }
                            }
                            else
                            {
                                if (lstFields[i].ToString().Trim().ToUpper() == pInfo[z].Name.Trim().ToUpper())
                                {
                                    objNewValue = pInfo[z].GetValue(obj, null);
                                    // The old value is read at the same index z from oldobj's
                                    // property array. This only lines up when oldobj has the same
                                    // runtime type as obj. A null oldobj throws here as soon as a
                                    // field matches.
                                    objOldValue = (oldobj.GetType().GetProperties()[z].GetValue(oldobj, null));
                                }
                            }
                            // Null values are treated as empty strings, so a change from null to
                            // "" (or back) is not logged.
                            if (objNewValue == null) objNewValue = "";
                            if (objOldValue == null) objOldValue = "";
                            // The values are compared as text with culture-sensitive
                            // string.CompareTo. Dates are therefore compared in their default
                            // ToString form, before they are reformatted below.
                            if (objNewValue.ToString().CompareTo(objOldValue.ToString()) != 0)
                            {
                                // The header row is written lazily, at the first changed field
                                // only. After that lngTransID is non-zero, so later changes reuse
                                // it. With two changed fields, for example, the result is one
                                // header and two detail rows that share its ID. When nothing
                                // changes, no header is written.
                                if (accesstoken.Customize_Company == "LORREVEX" && lngTransID == 0)
                                {
                                    AuditMainHeader auditmhObj = new AuditMainHeader();
                                    auditmhObj.EMP_NO = obj.Employee.No;
                                    auditmhObj.STATUS = 'P';

                                    auditDAL.UpdateAndReturnID(auditmhObj, ref lngTransID, Db);
                                }

                                audit = new Audit();

                                // DateTime properties are rewritten as dd/MM/yyyy, whatever the
                                // culture. default(DateTime) becomes an empty string, so an unset
                                // date shows as blank in the audit.
                                if (pInfo[z].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (objNewValue != null)
                                    {
                                        if (Convert.ToDateTime(objNewValue) != default(DateTime))
                                        {
                                            objNewValue = Convert.ToDateTime(objNewValue).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            objNewValue = "";
                                        }
                                    }
                                    if (objOldValue != null)
                                    {
                                        if (Convert.ToDateTime(objOldValue) != default(DateTime))
                                        {
                                            objOldValue = Convert.ToDateTime(objOldValue).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            objOldValue = "";
                                        }
                                    }
                                }

                                audit.Empno = obj.Employee.No;
                                audit.NewValue = objNewValue.ToString().Trim();
                                audit.OldValue = objOldValue.ToString().Trim();
                                audit.Operation = "UPDATE";
                                audit.TranStamp = DateTime.Now;
                                audit.User.UserID = accesstoken.User.UserID;
                                audit.Period.Value = obj.Employee.Period.Value;
                                audit.Cycle.Code = obj.Employee.Cycle.Code;
                                // The audited field name is the part after the dot, or else the
                                // whole name, trimmed and upper-cased.
                                if (lstFields[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    audit.FieldName = lstFields[i].ToString().Trim().ToUpper().Split('.')[1];
                                }
                                else
                                {
                                    audit.FieldName = lstFields[i].ToString().Trim().ToUpper();
                                }
                                // The target table follows the field. SHIFTWORKER and STATE go to
                                // EMPLOYMT, PR_GEN goes to EMPMISC, and every other field goes to
                                // LEV_BEF_SCHEME. The Description is the same in all three cases.
                                if (audit.FieldName == "SHIFTWORKER" || audit.FieldName == "STATE")
                                {
                                    audit.Description = "LeaveBenefit";
                                    audit.TableName = "EMPLOYMT";
                                }
                                else if (audit.FieldName == "PR_GEN")
                                {
                                    audit.Description = "LeaveBenefit";
                                    audit.TableName = "EMPMISC";
                                }
                                else
                                {
                                    audit.Description = "LeaveBenefit";
                                    audit.TableName = "LEV_BEF_SCHEME";
                                }
                                audit.TransID = lngTransID;
                                auditDAL.InsertWithEmpNo(audit, Db, false);
                            }
                        }
                    }
                }
                // Commits only when this method began the transaction itself. Every per-field
                // audit row is therefore committed together or rolled back together.
                if (blnCloseDB)
                {
                    Db.TransCommit();
                }

            }
            catch (Exception ex)
            {
                if (blnCloseDB)
                {
                    Db.TransRollback();
                }
                throw ex;
            }
            finally
            {

                if (blnCloseDB)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Writes a single DELETE audit row for a removed leave or benefit scheme. Unlike the
        /// insert audit, it never writes a header row or sets TransID, whatever the company. The
        /// transaction is handled the same way as in the other audit methods.
        /// </summary>
        public void AuditDeleteLeaveBenefit(LeaveBenefitScheme obj, AccessToken accesstoken, DbToken dbToken)
        {

            Boolean blnCloseDB = false;
            try
            {
                if (Db == null)
                {
                    blnCloseDB = true;
                    OpenDB(dbToken);
                    Db.IsEncrypt = accesstoken.IsEncrypt;
                    Db.TransBegin();
                }
                if (Db != null) Db.IsEncrypt = accesstoken.IsEncrypt;

                AuditDAL auditDAL = new AuditDAL();

                Audit auditObj = new Audit();

                auditObj.Operation = "DELETE";

                auditObj.Description = "DELETE LEAVE-BENEFIT";
                auditObj.TranStamp = DateTime.Now;
                auditObj.User.UserID = accesstoken.User.UserID;
                auditObj.Empno = obj.Employee.No;
                // When IsInsertAndDelete is set, an extra description is stored. It records that
                // the delete came from a New/Rejoin insert that replaced all old records.
                if (obj.IsInsertAndDelete)
                {
                    auditObj.Otherdesciption = "Action New/Rejoin insert and all old record(s) are deleted.";
                }

                // The removed scheme is stored in NewValue, not OldValue. Leave rows include the
                // short effective date; all other types log the benefit scheme only.
                if (obj.TYPE == "L")
                {
                    auditObj.NewValue = obj.LEAVE_SCHEME + " - " + obj.LV_EFF_DATE.ToShortDateString();
                    auditObj.FieldName = "LEAVE_SCHEME";
                }
                else
                {
                    auditObj.NewValue = obj.BENEFIT_SCHEME;
                    auditObj.FieldName = "BENEFIT_SCHEME";
                }

                auditObj.Period.Value = obj.Employee.Period.Value;
                auditObj.Cycle.Code = obj.Employee.Cycle.Code;
                auditObj.TableName = "LEV_BEF_SCHEME";

                auditDAL.InsertWithEmpNo(auditObj, Db, false);


                if (blnCloseDB)
                {
                    Db.TransCommit();
                }

            }
            catch (Exception ex)
            {
                if (blnCloseDB)
                {
                    Db.TransRollback();
                }
                throw ex;
            }
            finally
            {

                if (blnCloseDB)
                {
                    CloseDB();
                }
            }
        }

        #endregion

        #region Free Field
        /// <summary>
        /// Passes the list obj to LoadFreeFieldMax and maps each returned row to a new FreeField. A
        /// NULL column leaves its property as constructed. An empty result gives an empty list.
        /// </summary>
        public List<FreeField> LoadFreeField(List<FreeField> obj, bool IsMax, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            FreeFieldDAL FreeFieldDAC = new FreeFieldDAL();

            DataTable dt = new DataTable();

            List<FreeField> lstStd = new List<FreeField>();

            bool blnCloseDB = false;
            try
            {
                if (Db == null)
                {
                    blnCloseDB = true;
                    OpenDB(dbToken);
                }

                dt = FreeFieldDAC.LoadFreeFieldMax(obj, Db);
                if (dt.Rows.Count > 0)
                {
                    IDataReader dr = dt.CreateDataReader();

                    while (dr.Read())
                    {
                        FreeField objstd = new FreeField();

                        if (dr["DESCRIPTION"] != DBNull.Value)
                        {
                            objstd.Description = dr["DESCRIPTION"].ToString().Trim();
                        }

                        if (dr["CAPTION"] != DBNull.Value)
                        {
                            objstd.Caption = dr["CAPTION"].ToString().Trim();
                        }

                        if (dr["CTLFIELD"] != DBNull.Value)
                        {
                            objstd.CTlfield = dr["CTLFIELD"].ToString().Trim();
                        }

                        if (dr["ID"] != DBNull.Value)
                        {
                            objstd.ID = Convert.ToInt32(dr["ID"].ToString().Trim());
                        }
                        if (dr["LINE"] != DBNull.Value)
                        {
                            objstd.Line = Convert.ToDouble(dr["LINE"].ToString().Trim());
                        }

                        lstStd.Add(objstd);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The DAL reference is released before the connection is closed. The connection is
                // closed only when this call opened it.
                FreeFieldDAC = null;

                if (blnCloseDB)
                {
                    CloseDB();
                }
            }
            return lstStd;
        }

        /// <summary>
        /// Maps the employee's free-field rows to EmpFreeField objects with a LINQ projection. When
        /// no rows come back, the empty list created above is returned.
        /// </summary>
        public List<EmpFreeField> LoadEmpFreeField(Employee obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            EmpFreeFieldDAL EmpFreeFieldDAC = new EmpFreeFieldDAL();
            Boolean blnCloseDB = false;
            DataTable dt = new DataTable();
            List<EmpFreeField> lstStd = new List<EmpFreeField>();
            try
            {
                if (Db == null)
                {
                    // The flag is set after OpenDB. If OpenDB throws, the flag is still false, and
                    // the finally block does not try to close the connection.
                    OpenDB(dbToken);
                    blnCloseDB = true;
                }

                dt = EmpFreeFieldDAC.LoadData(obj, Db);

                if (dt.Rows.Count > 0)
                {
                    // EMP_NO and FREEFIELD_ID have no DBNull guard. A NULL EMP_NO becomes "",
                    // while a NULL FREEFIELD_ID makes Convert.ToInt32 throw. The other NULL
                    // columns get defaults: "F" for the indicator, 0 for the numeric value,
                    // default(DateTime) for the date and "" for the text fields.
                    lstStd = dt.AsEnumerable().Select(dr => new EmpFreeField
                    {
                        EmpNo = dr["EMP_NO"].ToString(),
                        FreeFieldID = Convert.ToInt32(dr["FREEFIELD_ID"]),
                        FFDesc = dr["FF_DESC"] != DBNull.Value ? dr["FF_DESC"].ToString() : "",
                        FFIndicator = dr["FF_INDICATOR"] != DBNull.Value ? dr["FF_INDICATOR"].ToString() : "F",
                        FFNumeric = dr["FF_NUMERIC"] != DBNull.Value ? Convert.ToDouble(dr["FF_NUMERIC"]) : 0,
                        FFDate = dr["FF_DATE"] == DBNull.Value ? default(DateTime) : Convert.ToDateTime(dr["FF_DATE"]),
                        FFCode = dr["FF_CODE"] != DBNull.Value ? dr["FF_CODE"].ToString() : "",
                        CtlField = dr["CtlField"] != DBNull.Value ? dr["CtlField"].ToString() : ""
                    }).ToList();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Releases the DAL reference. The connection is closed only when this call opened
                // it.
                EmpFreeFieldDAC = null;

                if (blnCloseDB)
                {
                    CloseDB();
                }
            }
            return lstStd;
        }
        #endregion
        #endregion

    }


}
