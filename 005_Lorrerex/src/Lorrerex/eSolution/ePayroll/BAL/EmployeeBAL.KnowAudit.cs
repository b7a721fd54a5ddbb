/*
 * Records employee data changes into two kinds of audit trail and prepares employee data for an
 * external interface. One trail is a queue of per-employee records keyed by batch number, with
 * action "I" or "U"; the API feed methods read that queue, reformat the matching employee rows and
 * write status messages back to it. The other is an approval-based field-level trail:
 * GetExistingDataByAuditSetting takes a snapshot of the configured columns before a save, and
 * ProcessAuditForApprovalStandard compares it with the saved data and writes header, detail and
 * address-link rows. Both pairs must be called around the same save with the same table name,
 * search keys and connection. Some methods work on the instance field zo and open it when it is
 * null or unconnected, while others use the DbConnect they are passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Globalization;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.DbUtil;
using System.Web.Script.Serialization;
using System.Net.Mail;
using Amazon.S3;
using Amazon.S3.Model;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, EpayrollServiceLibrary.IEmployeeBAL, IDisposable
    {
        /// <summary>
        /// Expects "type,scheme" in EmploymentAndScheme: "FT,S01" gives EmploymentType "FT" and
        /// SchemeID "S01", and any further parts are ignored. Input without a comma fails when the
        /// second element is read. The occupation table from the DAL is returned as the only table
        /// of a new DataSet.
        /// </summary>
        public DataSet GetOccupationByEmploymentType(string EmploymentAndScheme, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            string[] ArrStr = EmploymentAndScheme.Split(new Char[] { ',' });
            String EmploymentType = ArrStr[0].ToString();
            String SchemeID = ArrStr[1].ToString();
            DbToken dt = MiscBAL.initsqlserverDbToken(accesstoken);
            
            EmployeeProgressionDAL EmployeeOccupatinDal = new EmployeeProgressionDAL();
            DataSet ds = new DataSet();
            try
            {
                // A new DbConnect is created and opened only if zo is null. The finally block
                // closes zo and sets it to null in every case, so a connection that zo already
                // held before this call is closed as well.
                if(zo == null)
                {
                    zo = new DbConnect();
                    zo.OpenConnection(dt);
                }
                
                ds.Tables.Add(EmployeeOccupatinDal.GetOccupationByEmployment(EmploymentType, SchemeID, zo));
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                EmployeeOccupatinDal = null;
                zo.CloseConnection();
                zo = null;
            }
            return ds;
        }
        /// <summary>
        /// Returns 0 for an exact empty string. Any other text goes to Convert.ToDecimal, which
        /// uses the current culture and throws FormatException on non-numeric text such as " ".
        /// </summary>
        public static decimal ConvertDecimal(string Amount)
        {
            if (Amount == string.Empty) return 0;
            
            return Convert.ToDecimal(Amount);
        }
        /// <summary>
        /// Opens a connection and begins a transaction only when zo is null, and records this in
        /// Istransaction so that the finally block closes only a connection this method opened.
        /// When a caller already holds zo, the check runs inside that caller's connection and
        /// transaction, which are left open.
        /// </summary>
        private bool CheckPCBERAllowanceExists(Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            DbToken dt = MiscBAL.initsqlserverDbToken(accesstoken);            
            EmployeeAllowanceDAL EmployeeAllowanceDAL = new EmployeeAllowanceDAL();
            bool Istransaction = false;
            bool rep = false;
            try
            {
                if (zo == null)
                {   
                    Istransaction = true;
                    OpenDB(dt);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }
                // The encryption flag comes from the access token on both paths, so a connection
                // supplied by a caller also takes this token's setting before the DAL query runs.
                if(zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;
                rep = EmployeeAllowanceDAL.checkPCBERAllowanceExists(obj, zo);
            }
            catch (Exception ex)
            {                
                throw ex;
            }
            finally
            {
                if (Istransaction)
                {
                    CloseDB();
                }
                EmployeeAllowanceDAL = null;
            }
            return rep;
        }
        public DataTable ProcessCostCenter(DataTable dt, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return new DataTable();
        }
        /// <summary>
        /// Returns the row that ProcessAuditForKnow compares against. "EMPLOYMT" is treated as
        /// "EMPLOYMENT". Any other table name returns an empty DataTable with no columns, and the
        /// later comparison then writes nothing.
        /// </summary>
        public DataTable GetDataforAuditCheckingForKnow(string EmpNo, string TableName,DbConnect dbconn)
        {
            if (TableName == "EMPLOYMT") TableName = "EMPLOYMENT";
            EmployeeDAL empdal = new EmployeeDAL();
            DataTable emp = new DataTable();
            if (TableName == "EMPLOYEE") emp = empdal.GetEmployeeDataforAuditCheckingForKnow(EmpNo,dbconn);
            if (TableName == "EMPLOYMENT") emp = empdal.GetEmploymentDataforAuditCheckingForKnow(EmpNo, dbconn);
            return emp; 
            
        }
        /// <summary>
        /// The record's EmpNo field is given the employee's batch number, not the employee number
        /// passed in. Each call inserts one row with action "I" and status "0", stamped with the
        /// local time, and does not check for an existing row.
        /// </summary>
        public void InsertAuidtForKnow(string EmpNo, string UserID, string TableName, DbConnect dbconn)
        {
            if (TableName == "EMPLOYMT") TableName = "EMPLOYMENT";
            AuditDAL auditdal = new AuditDAL();
            AuditKnow newaudit = new AuditKnow();
            string Batch_No = auditdal.GetBatchNoByEmpNo(EmpNo,dbconn);

            newaudit.EmpNo = Batch_No;
            newaudit.TableName = TableName;
            newaudit.UserID = UserID;
            newaudit.TransDate = System.DateTime.Now;
            newaudit.Action = "I";
            newaudit.Status = "0";
            auditdal.InsertAuditKnow(newaudit, dbconn);
        }
        /// <summary>
        /// Call after the save, passing the snapshot taken before it by
        /// GetDataforAuditCheckingForKnow for the same table. Columns are matched by position in
        /// the first row only, after trimming and lower-casing, so "John " and "john" count as
        /// equal. At the first differing column one "U" record is written and the loop stops, so
        /// each call writes at most one record. Nothing is written if either table has no rows.
        /// </summary>
        public void ProcessAuditForKnow(string EmpNo, string UserID, string TableName, DataTable oldDt,DbConnect dbconn)
        {
            if (TableName == "EMPLOYMT") TableName = "EMPLOYMENT";
            AuditDAL auditdal = new AuditDAL();
            DataTable newDt = new DataTable();
            string Batch_No = auditdal.GetBatchNoByEmpNo(EmpNo,dbconn);
            
            newDt = GetDataforAuditCheckingForKnow(EmpNo, TableName,dbconn);
            if (oldDt != null && oldDt.Rows.Count > 0 && newDt != null && newDt.Rows.Count > 0)
            {
                for (int i = 0; i < oldDt.Columns.Count; i++)
                {
                    string oldvalue = oldDt.Rows[0][i].ToString().Trim().ToLower();
                    string newvalue = newDt.Rows[0][i].ToString().Trim().ToLower();
                    if (oldvalue != newvalue)
                    {
                        AuditKnow newaudit = new AuditKnow();
                        newaudit.EmpNo = Batch_No;
                        newaudit.TableName = TableName;
                        newaudit.UserID = UserID;
                        newaudit.TransDate = System.DateTime.Now;
                        newaudit.Action = "U";
                        newaudit.Status = "0";
                        auditdal.InsertAuditKnow(newaudit, dbconn);
                        break;
                    }
                }
            }            
        }
        /// <summary>
        /// The order of steps keeps the old value for the audit row. The section code's MAPFIELD
        /// under category "SEC" becomes the new employer CPF reference. The current reference is
        /// read into dtSection before UpdateEmployerCpf overwrites it. If the section code or
        /// employee has no row, Rows[0] throws before anything is written.
        /// </summary>
        private void GetCpfRefAndBySectionCode(string SectionCode, string EmpNo, string User, string Period, string Cycle, DbConnect dbconn)
        {
            CodeDAL dal = new CodeDAL();
            Code codes = new Code();
            EmployeeDAL empdal = new EmployeeDAL();
            Employee Emp = new Employee();
            codes.Category.Code = "SEC";
            codes.CODE = SectionCode;
            DataTable dtSection =dal.LoadCodeandDescriptionandMAPFIELDbyCategoryandCode(codes,dbconn);
            string cpf_ref= dtSection.Rows[0]["MAPFIELD"].ToString();
            Emp.Employer_cpf_ref = cpf_ref;
            Emp.No = EmpNo;
            // dtSection is reused to hold the employee's CPF row read before the update. The audit
            // row below takes its OldValue from here, so moving this read after the update would
            // record the new value as the old one.
            dtSection = empdal.GetEmployerCpf(EmpNo,dbconn);
            empdal.UpdateEmployerCpf(Emp,dbconn);
            //Update audit trail            
            Audit audit = new Audit();
            AuditDAL auditdal = new AuditDAL();
            audit.NewValue = cpf_ref;
            audit.OldValue = dtSection.Rows[0]["EMPLOYER_CPF_REF"].ToString().Trim();
            audit.Operation = "UPDATE";
            audit.Description = "Update From Career Section code change.";
            audit.TranStamp = System.DateTime.Now;
            audit.User.UserID = User;
            audit.Empno = EmpNo;
            audit.Period.Value = Period;
            audit.Cycle.Code =Cycle;
            audit.TableName = "EMPLOYEE";
            audit.FieldName = "EMPLOYER_CPF_REF";
            auditdal.InsertWithEmpNo(audit,dbconn, false);
        }
        /// <summary>
        /// Collects employee numbers from queue entries with the given action and joins them with
        /// "','". For example, A1 and B2 become A1','B2, and the DAL receives that string. If none
        /// are found, an empty DataSet with no tables is returned. Otherwise the employee rows are
        /// cleaned in place and returned as the only table.
        /// </summary>
        public DataSet GetDataForKnowAPI(string Action, Lorrerex.eSolution.ePayroll.BO.AccessToken access)
        {
            DbToken dt = MiscBAL.initsqlserverDbToken(access);
            if(zo == null || zo.dbConn == null)
                OpenDB(dt);
            DataSet ds = new DataSet();

            AuditDAL auditdal = new AuditDAL();
            EmployeeDAL empdal = new EmployeeDAL();
            CodeDAL dal = new CodeDAL();
            DataTable resultdt = auditdal.GetEmpNoAuditKnowByActionValue(Action,zo);
            string empno = string.Join("','", resultdt.AsEnumerable().Select(s => s.Field<string>("EMP_NO").ToString().Trim()).ToArray());
            // An empty join means the queue had no entries for this action. This path returns
            // before any employee or code lookup.
            if (string.IsNullOrEmpty(empno))
                return new DataSet();
            resultdt = empdal.GetEmployeeInfoForKnowApi(empno, zo);
            DataTable dtcode10 = dal.LoadAllCodeByCategory("TEN",zo);
            TextInfo txtinfo = new CultureInfo("en-US", false).TextInfo;
            if (resultdt != null && resultdt.Rows.Count > 0)
            {
               
                foreach (DataRow dr in resultdt.Rows)
                {
                    string emp_no = dr["employeeId"].ToString().Trim();
                    // A row with a blank Identifier gets a queue status update with a skip
                    // message, and the loop moves on. The row itself stays in the returned table,
                    // untrimmed and unmapped.
                    if (dr["Identifier"].ToString().Trim() == string.Empty)
                    {
                        auditdal.UpdateStatusAuditKnowByEmpNoAnd(emp_no, Action, "0", "Skip to interface - batch number is empty", "",zo);
                        continue;
                    }
                    // contractType holds a code from category "TEN" and is replaced by that code's
                    // DESC when a match exists. Unknown codes are left as they are.
                    if (dtcode10 != null && dtcode10.Rows.Count > 0)
                    {
                        DataRow[] drarr = dtcode10.Select("CODE='" + dr["contractType"].ToString().Trim() + "'");
                        if (drarr != null && drarr.Length > 0)
                        {
                            dr["contractType"] = drarr[0]["DESC"].ToString().Trim();
                        }
                    }
                    dr["EmploymentStatus"] = dr["EmploymentStatus"].ToString().Trim();
                    dr["employeeId"] = emp_no;
                    dr["firstName"] = dr["firstName"].ToString().Trim();
                    dr["lastName"] = dr["lastName"].ToString().Trim();
                    string phoneNo = dr["phone"].ToString().Trim();
                    // Empty phones are left blank. Otherwise a leading "+" is added and, if the
                    // next two characters are not "65", every "+" is replaced by "+65". "91234567"
                    // becomes "+91234567" and then "+6591234567". "6591234567" becomes
                    // "+6591234567" and keeps its prefix.
                    if (phoneNo != string.Empty)
                    {
                        if (phoneNo.Substring(0, 1) != "+")
                        {
                            phoneNo = "+" + phoneNo;
                        }
                        if (phoneNo.Substring(1, 2) != "65")
                        {
                            phoneNo = phoneNo.Replace("+", "+65");
                        }
                        dr["phone"] = phoneNo;
                    }
                    
                    // Email is trimmed and lower-cased. The other text fields below are only
                    // trimmed.
                    dr["email"] = dr["email"].ToString().Trim().ToLower();
                    dr["division"] = dr["division"].ToString().Trim();
                    dr["subDivision"] = dr["subDivision"].ToString().Trim();
                    dr["location"] = dr["location"].ToString().Trim();
                    dr["nationality"] = dr["nationality"].ToString().Trim();
                    dr["designation"] = dr["designation"].ToString().Trim();
                    dr["department"]= dr["department"].ToString().Trim();
                }
            }
            ds.Tables.Add(resultdt);
            return ds;
        }
        /// <summary>
        /// Uses the same open-if-needed rule for zo as the other API methods. The DAL's table is
        /// returned unchanged as the only table.
        /// </summary>
        public DataSet GetTerminatedEmployeeForKnowAPI(Lorrerex.eSolution.ePayroll.BO.AccessToken access)
        {
            DbToken dt = MiscBAL.initsqlserverDbToken(access);
            if (zo == null || zo.dbConn == null)
                OpenDB(dt);
            DataSet ds = new DataSet();

            EmployeeDAL empdal = new EmployeeDAL();
            DataTable resultdt = empdal.GetTerminatedEmployeeNoForKnowApi(zo);
            
            ds.Tables.Add(resultdt);
            return ds;
        }
        /// <summary>
        /// Passes the status code, message and argument for an employee and action straight to the
        /// DAL over zo. GetDataForKnowAPI calls the DAL method of the same name for skipped rows.
        /// </summary>
        public void UpdateStatusAuditKnowByEmpNoAnd(string EmpNo, string Action,string ApiStatusCode,string ApiStatusMessage,string Argument, Lorrerex.eSolution.ePayroll.BO.AccessToken access)
        {
            DbToken dt = MiscBAL.initsqlserverDbToken(access);
            if (zo == null || zo.dbConn == null)
                OpenDB(dt);
            AuditDAL auditdal = new AuditDAL();
            auditdal.UpdateStatusAuditKnowByEmpNoAnd(EmpNo,Action,ApiStatusCode,ApiStatusMessage,Argument,zo);
        }
        /// <summary>
        /// Call before saving, and keep dtAuditSetting and the returned DataSet for
        /// ProcessAuditForApprovalStandard. If the page is not audited for the role, the flag is
        /// set to false and null is returned, not an empty DataSet. Each audited table adds one
        /// DataTable of its current values, named after that table so that it can be looked up by
        /// name later.
        /// </summary>
        public DataSet GetExistingDataByAuditSetting(string EmpNo, string PageName,string Role, List<SearchBy> ls, ref DataTable dtAuditSetting,ref bool IsAuditThisPage, DbConnect dbconn)
        {
            DataSet dsExistingData = new DataSet();
            AuditMainHeader audit = new AuditMainHeader();
            SQLDAL sqldal = new SQLDAL();
            AuditDAL auditdal = new AuditDAL();
           
            IsAuditThisPage = false;
            if (auditdal.IsPageAudit(PageName,Role, dbconn)) IsAuditThisPage = true; else
            {
                IsAuditThisPage = false;
                return null;
            }
            dtAuditSetting = auditdal.GetAuditSettingByPage(PageName, dbconn);
            // Groups the page's setting rows by TABLENAME, giving one DataTable per distinct
            // table, each a copy of that table's setting rows.
            List<DataTable> dtgroupbytablename = dtAuditSetting.AsEnumerable().GroupBy(row => row.Field<string>("TABLENAME")).Select(g => g.CopyToDataTable()).ToList();
            string TableName = "";
            if (dtgroupbytablename != null && dtgroupbytablename.Count() > 0)
            {
                for (int tablecount = 0; tablecount < dtgroupbytablename.Count(); tablecount++)
                {
                    // The table name is read from ItemArray[0], so this relies on TABLENAME being
                    // the first column of the settings result.
                    TableName = dtgroupbytablename[tablecount].Rows[0].ItemArray[0].ToString().Trim();
                    DataRow[] dratafiltertablename = dtAuditSetting.Select("TABLENAME='" + TableName + "'");
                    
                    if (dratafiltertablename != null && dratafiltertablename.Length > 0)
                    {
                        // Distinct column names, so a column configured twice for one table is
                        // fetched once.
                        string[] columnlist= dratafiltertablename.Select(k => k["COLUMNNAME"].ToString()).Distinct().ToArray();
                        // With null or empty search keys no snapshot is taken.
                        // ProcessAuditForApprovalStandard then finds no old table and treats every
                        // non-empty value as new.
                        if (ls != null && ls.Count() > 0)
                        {
                            DataTable existingData = sqldal.GetDataBy(dbconn, columnlist, ls, TableName);
                            existingData.TableName = TableName;
                            dsExistingData.Tables.Add(existingData);
                        }
                    }
                        
                }
            }
            return dsExistingData;
        }
        /// <summary>
        /// Works out the approval state, finds or creates the audit header, compares each
        /// configured column's snapshot value with the value now stored, and writes 'D', 'U' or 'N'
        /// detail rows. It then removes earlier rejected details for the same settings. If IsAudit
        /// is false it returns before doing anything.
        /// </summary>
        public void ProcessAuditForApprovalStandard(DataSet dsExistingData, DataTable dtAuditSetting, List<SearchBy> ls
            ,string EmpNo,string PageName,bool IsDelete,string UserId
            ,bool IsAudit,bool IsEmsApprovalAdmin, DbConnect dbconn)
        {
            SQLDAL sqldal = new SQLDAL();
            AuditDAL auditdal = new AuditDAL();
            int FK_ID = 0;
            string IsApproved = "0";
            string NextApprover = UserId;
            // effdate stays at DateTime's default value unless the change is approved at once. It
            // is the LastUpdateDate of every detail row written here.
            DateTime effdate = new DateTime();
            DataTable dtapprovalofdept = new DataTable();
            if (!IsAudit) return;
            // Approval state: "A" means approved now, "1" to "3" is the approver level of the
            // current user, and "0" means the user is not in the chain or no approver row exists.
            // An approval admin always gets "A".
            if (IsEmsApprovalAdmin)
            {
                effdate = System.DateTime.Now;
                IsApproved = "A";
            }
            else
            {
                dtapprovalofdept = auditdal.LoadApprversByDeparmentAndCompanyCode(EmpNo, dbconn);
                if (dtapprovalofdept != null && dtapprovalofdept.Rows.Count > 0)
                {
                    String app1 = dtapprovalofdept.Rows[0]["APPROVER1"].ToString().Trim().ToLower();
                    String app2 = dtapprovalofdept.Rows[0]["APPROVER2"].ToString().Trim().ToLower();
                    String app3 = dtapprovalofdept.Rows[0]["APPROVER3"].ToString().Trim().ToLower();
                    String app4 = dtapprovalofdept.Rows[0]["APPROVER4"].ToString().Trim().ToLower();
                    // The user is final when no later approver is filled in. With app1="u1",
                    // app2="u2", app3 and app4 empty, user "U2 " matches app2 with nothing after
                    // it, so the result is "A". User "u1" is not final, so the state falls through
                    // to "1". User "u3" stays "0".
                    if (app4 == UserId.ToLower().Trim())
                    {
                        effdate = System.DateTime.Now;
                        IsApproved = "A";
                    }
                    else
                    {
                        if (app1 == UserId.ToLower().Trim() && app2 == string.Empty && app3 == string.Empty && app4 == string.Empty)
                        {
                            effdate = System.DateTime.Now;
                            IsApproved = "A";
                        }

                        if (app2 == UserId.ToLower().Trim() && app3 == string.Empty && app4 == string.Empty)
                        {
                            effdate = System.DateTime.Now;
                            IsApproved = "A";
                        }

                        if (app3 == UserId.ToLower().Trim() && app4 == string.Empty)
                        {
                            effdate = System.DateTime.Now;
                            IsApproved = "A";
                        }
                        
                    }
                    if (IsApproved != "A")
                    {
                        if (app1 == UserId.ToLower().Trim()) IsApproved = "1";
                        else if (app2 == UserId.ToLower().Trim()) IsApproved = "2";
                        else if (app3 == UserId.ToLower().Trim()) IsApproved = "3";
                    }
                }
            }
            AuditHeaderApproval audit = new AuditHeaderApproval();
            audit.EmpNo = EmpNo;
            audit.IsApproved = IsApproved;
            audit.LastActionBy = NextApprover;
            audit.UpdateBy = UserId;
            audit.Remarks = "";
            DataTable dtrejected = new DataTable();
            // Rejected detail rows are loaded only for changes that are not yet approved. They are
            // used at the end to replace earlier rejected entries.
            if(IsApproved != "A") dtrejected = auditdal.LoadAuditRejectdRecord(EmpNo, dbconn);
            DataTable dtheader = auditdal.LoadAuditHeaderStandard(audit, dbconn);
            // An existing header for this audit key is reused; otherwise a new one is inserted and
            // its returned ID links every detail row below.
            if (dtheader != null && dtheader.Rows.Count > 0) FK_ID = Convert.ToInt32(dtheader.Rows[0]["ID"]); else FK_ID = auditdal.InsertAuditHeaderStandard(audit, dbconn);
            List<DataTable> dtgroupbytablename = dtAuditSetting.AsEnumerable().GroupBy(row => row.Field<string>("TABLENAME")).Select(g => g.CopyToDataTable()).ToList();
            string TableName = "";
            int addressId = 0;
            List<int> auditsettingids = new List<int>();
            if (dtgroupbytablename != null && dtgroupbytablename.Count() > 0)
            {
                for (int tablecount = 0; tablecount < dtgroupbytablename.Count(); tablecount++)
                {
                    TableName = dtgroupbytablename[tablecount].Rows[0].ItemArray[0].ToString().Trim();
                    DataRow[] dratafiltertablename = dtAuditSetting.Select("TABLENAME='" + TableName + "'");

                    if (dratafiltertablename != null && dratafiltertablename.Length > 0)
                    {
                        string[] columnlist = dratafiltertablename.Select(k => k["COLUMNNAME"].ToString()).Distinct().ToArray();
                        // Re-reads the same configured columns after the save, using the same
                        // search keys as the snapshot. Only the first row is compared.
                        DataTable existingData = sqldal.GetDataBy(dbconn, columnlist, ls, TableName);

                        var query = from r in dtAuditSetting.AsEnumerable()
                                    where r.Field<string>("TABLENAME") == TableName
                                    select r;
                        if(query != null && query.Count() > 0)
                        {
                            // query is evaluated again and copied on every access. rowcount
                            // indexes the setting rows of this table in the same order each time.
                            for (int rowcount = 0; rowcount < query.Count(); rowcount++)
                            {

                                string OldValue = ""; string NewValue = "";
                                string colname = query.CopyToDataTable().Rows[rowcount]["COLUMNNAME"].ToString().Trim();
                                string datatype = query.CopyToDataTable().Rows[rowcount]["DATATYPE"].ToString().Trim();
                                if (existingData != null && existingData.Rows.Count > 0)
                                {
                                    NewValue = existingData.Rows[0][colname].ToString().Trim();
                                }
                                // With an old snapshot row, old and new are compared. With no
                                // snapshot, a non-empty new value is recorded as a new 'N' entry.
                                if (dsExistingData.Tables[TableName] != null && dsExistingData.Tables[TableName].Rows.Count > 0)
                                {
                                    
                                    // Absent (null) or empty numeric values count as "0" and
                                    // boolean values as "False", so a blank turning into zero is
                                    // not logged as a change.
                                    // Old and new are normalised the same way before they are
                                    // compared.
                                    OldValue = dsExistingData.Tables[TableName].Rows[0][colname].ToString().Trim();
                                    if((NewValue == null || NewValue == "") && (datatype == "boolean" || datatype == "integer" || datatype == "decimal" || datatype =="double" || datatype =="float")) NewValue = datatype == "boolean" ? "False" : "0";
                                    if((OldValue == null || OldValue =="") && (datatype == "boolean" || datatype == "integer" || datatype == "decimal" || datatype == "double" || datatype == "float")) OldValue = datatype == "boolean" ? "False" : "0";
                                    // Dates are compared by day only, so two values on the same
                                    // day with different times are skipped. newdttm holds the
                                    // parsed old value and olddttm the parsed new value. Blanks
                                    // parse as 1900-01-01, and any year of 1900 or earlier is
                                    // written back as "". Differing dates are stored as
                                    // dd-MM-yyyy.
                                    if (datatype == "datetime")
                                    {
                                        DateTime newdttm = DateTime.MinValue;
                                        DateTime olddttm = DateTime.MinValue;
                                        if ((OldValue == null || OldValue == "")) newdttm = Convert.ToDateTime("1900-01-01"); else newdttm = Convert.ToDateTime(OldValue);
                                        if ((NewValue == null || NewValue == "")) olddttm = Convert.ToDateTime("1900-01-01"); else olddttm = Convert.ToDateTime(NewValue);
                                        if (Convert.ToDateTime(newdttm).ToShortDateString() != Convert.ToDateTime(olddttm).ToShortDateString())
                                        {
                                            NewValue = Convert.ToDateTime(olddttm).Year > 1900 ? Convert.ToDateTime(olddttm).ToString("dd-MM-yyyy") : "";
                                            OldValue = Convert.ToDateTime(newdttm).Year>1900? Convert.ToDateTime(newdttm).ToString("dd-MM-yyyy"):"";
                                        }
                                        else continue;//to make sure they are same. Can't compare them wih hh:mm:ss okay? forever conflict
                                    }
                                    else if (datatype == "boolean")
                                    {
                                        // Booleans are compared as parsed values, so "True" and
                                        // "true" match. Both values are at least "False" by this
                                        // point.
                                        if (Convert.ToBoolean(OldValue) == Convert.ToBoolean(NewValue)) continue;
                                    }
                                    else
                                    {
                                        if (Convert.ToString(OldValue) == Convert.ToString(NewValue)) continue;
                                    }
                                    // On delete the post-save read normally finds no row, so
                                    // NewValue is blank or the numeric or boolean default. Only
                                    // columns whose old value differs are recorded, with an empty
                                    // new value. Delete entries are not added to auditsettingids,
                                    // so they never trigger the rejected-record cleanup.
                                    if (IsDelete)
                                    {
                                        audit.AuditDetailApproval = new AuditDetailApproval();
                                        audit.AuditDetailApproval.LastUpdateDate = effdate;
                                        audit.AuditDetailApproval.STATUS = 'D';
                                        audit.AuditDetailApproval.DATECREATED = System.DateTime.Now;
                                        audit.AuditDetailApproval.AUDITSETTING_ID = Convert.ToInt32(query.CopyToDataTable().Rows[rowcount]["ID"]);
                                        audit.AuditDetailApproval.OldValue = OldValue;
                                        audit.AuditDetailApproval.NewValue = "";
                                        audit.AuditDetailApproval.AuditHeaderID = FK_ID;
                                        audit.AuditDetailApproval.IsApproved = IsApproved;
                                        // The ADDRESSID column never gets a detail row of its own.
                                        // In the 'U' and 'N' paths it is still added to
                                        // auditsettingids and linked for addresses.
                                        if(colname.ToUpper() != "ADDRESSID") auditdal.InsertAuditDetailStandard(audit.AuditDetailApproval, dbconn);
                                    }
                                    else if (NewValue.ToUpper() != OldValue.ToUpper())
                                    {
                                        audit.AuditDetailApproval = new AuditDetailApproval();
                                        audit.AuditDetailApproval.LastUpdateDate = effdate;
                                        audit.AuditDetailApproval.STATUS = 'U';
                                        audit.AuditDetailApproval.DATECREATED = System.DateTime.Now;
                                        audit.AuditDetailApproval.AUDITSETTING_ID = Convert.ToInt32(query.CopyToDataTable().Rows[rowcount]["ID"]);
                                        audit.AuditDetailApproval.OldValue = OldValue;
                                        audit.AuditDetailApproval.NewValue = NewValue;
                                        audit.AuditDetailApproval.AuditHeaderID = FK_ID;
                                        audit.AuditDetailApproval.IsApproved = IsApproved;
                                        if(colname.ToUpper() != "ADDRESSID") auditdal.InsertAuditDetailStandard(audit.AuditDetailApproval, dbconn);
                                        auditsettingids.Add(audit.AuditDetailApproval.AUDITSETTING_ID);
                                        // For the ADDRESSES table, the header, the address ID from
                                        // the saved row and the setting ID are linked through
                                        // InsertAuditChild, so one header can cover changes to
                                        // several addresses.
                                        if (TableName.ToUpper() == "ADDRESSES") {
                                            addressId = Convert.ToInt32(existingData.Rows[0]["ADDRESSID"]);
                                            auditdal.InsertAuditChild(FK_ID, addressId, audit.AuditDetailApproval.AUDITSETTING_ID, dbconn);
                                        }
                                    }
                                }
                                else if (NewValue != string.Empty)
                                {
                                    audit.AuditDetailApproval = new AuditDetailApproval();
                                    audit.AuditDetailApproval.LastUpdateDate = effdate;
                                    audit.AuditDetailApproval.STATUS = 'N';
                                    audit.AuditDetailApproval.DATECREATED = System.DateTime.Now;
                                    audit.AuditDetailApproval.AUDITSETTING_ID = Convert.ToInt32(query.CopyToDataTable().Rows[rowcount]["ID"]);
                                    audit.AuditDetailApproval.OldValue = "";
                                    if(datatype == "datetime")
                                    {
                                        // New dates are stored as dd-MM-yyyy. A year of 1900 or
                                        // earlier becomes "", and that detail row is still
                                        // inserted with an empty new value.
                                        if (NewValue != string.Empty)   NewValue = Convert.ToDateTime(NewValue).Year > 1900 ? Convert.ToDateTime(NewValue).ToString("dd-MM-yyyy") : "";
                                    }

                                    audit.AuditDetailApproval.NewValue = NewValue;
                                    audit.AuditDetailApproval.AuditHeaderID = FK_ID;
                                    audit.AuditDetailApproval.IsApproved = IsApproved;
                                    if (colname.ToUpper() != "ADDRESSID") auditdal.InsertAuditDetailStandard(audit.AuditDetailApproval, dbconn);
                                    auditsettingids.Add(audit.AuditDetailApproval.AUDITSETTING_ID);
                                    if (TableName.ToUpper() == "ADDRESSES")
                                    {
                                        addressId = Convert.ToInt32(existingData.Rows[0]["ADDRESSID"]);
                                        auditdal.InsertAuditChild(FK_ID, addressId, audit.AuditDetailApproval.AUDITSETTING_ID, dbconn);
                                    }
                                }
                            }
                        }
                        
                    }
                        
                }
            }
            // For each setting ID recorded in this call, earlier rejected detail rows with the
            // same setting ID are deleted together with their address links. FK_IDx holds the
            // header ID of the last rejected row deleted.
            bool ISDeleted = false;
            int FK_IDx = 0;
            if (dtrejected != null && dtrejected.Rows.Count > 0 && auditsettingids !=null && auditsettingids.Count > 0)
            {
                for(int auditsettingidcount = 0; auditsettingidcount < auditsettingids.Count(); auditsettingidcount++)
                {
                    DataRow[] drrrow = dtrejected.Select("AUDITSETTING_ID=" + auditsettingids[auditsettingidcount].ToString());
                    if (drrrow != null && drrrow.Length > 0)
                    {
                        for(int auditrejecteddetailscount = 0; auditrejecteddetailscount < drrrow.Length; auditrejecteddetailscount++)
                        {
                            int ID = Convert.ToInt32(drrrow[auditrejecteddetailscount]["ID"]);
                            auditdal.DeleteAuditDetailById(ID, dbconn);
                            auditdal.DeleteAuditChild(ID, dbconn);
                            FK_IDx = Convert.ToInt32(drrrow[auditrejecteddetailscount]["FK_ID"]);
                            ISDeleted = true;
                        }
                    }
                }
            }
            // Runs only if a rejected row was deleted: the DAL gets the earlier header ID, the
            // current header ID and the approval state, then headers without details and links
            // without headers are deleted.
            if (ISDeleted)
            {
                auditdal.UpdateAuditDetailsByFKID(FK_IDx, FK_ID, IsApproved, dbconn);
                auditdal.DeleteAuditHeaderWithNoChild(dbconn);
                auditdal.DeleteAuditChildWithNoHeader(dbconn);
            }
        }
    }
}
