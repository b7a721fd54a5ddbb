/*
 * Part of ExportImportBAL that handles several import steps: writing an imported address row back
 * to the employee's stored address and audit trail, building empty table schemas and filtering
 * blank rows from imported tables, checking for and deleting share-option records, reading a
 * configured import profile into a DataSet, and clearing matched employee progression records. The
 * share-option methods, ConvertFileToDataset and ValidateAndDeleteRecord share the inherited
 * connection field zo through OpenDB and CloseDB. The share-option methods open a connection only
 * when zo is null, so they can run inside a caller's open connection. ConvertFileToDataset and
 * ValidateAndDeleteRecord instead reset zo and run their work inside one transaction that is
 * committed in finally.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using EpayrollServiceLibrary;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using System.Linq;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL : BaseBAL, IExportImportBAL, IDisposable
    {
        /// <summary>
        /// dt must have at least one row with ADDRESSTYPE and EMP_NO, because only row 0 is read.
        /// dtOld is the caller's before-image of the address, used for the non-approval audit
        /// comparison at the end. The address that gets written is the one loaded from storage for
        /// that employee and type, not the columns of dt. It is routed to a different DAL update
        /// depending on its type code.
        /// </summary>
        public void UpdateEmployeeAddressFromAddressImport(DataTable dt, DataTable dtOld, DbConnect dbconn, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL empDal = new EmployeeDAL();
            Address newAddr = new Address();
            Employee emp = new Employee();

            EmployeeBAL empBAL = new EmployeeBAL(dbconn);
            // Convert.ToChar on a string needs exactly one character, so an ADDRESSTYPE value such
            // as "12" or an empty string throws here.
            emp.Address.Type = Convert.ToChar(dt.Rows[0]["ADDRESSTYPE"]);
            emp.No = dt.Rows[0]["EMP_NO"].ToString().Trim();
            // Whatever this returns becomes the working address object. Its ID decides whether an
            // approval snapshot is taken below.
            newAddr = empBAL.LoadAddressByEmpNoAndType(emp,accesstoken);
            newAddr.Type = emp.Address.Type;
            newAddr.Emp_no = emp.No;

            String isEmsApproval = accesstoken.EmsApproval;
            DataSet existingDatasetAudit = new DataSet();
            SearchBy searchByObj = new SearchBy();
            List<SearchBy> searchByList = new List<SearchBy>();
            DataTable DtAudit = new DataTable();
            bool EmsApprovalPending = false;
            int addressid = 0;
            // The audit snapshot has to be taken before any update runs so that it holds the
            // pre-change values. It is only taken when approval is on and the address already has
            // a positive ID.
            if (isEmsApproval == "Y" && newAddr.ID > 0)
            {
                searchByObj.ColumnName = "ADDRESSID";
                searchByObj.ColumnValue = newAddr.ID.ToString();
                searchByObj.TableName = "ADDRESSES";
                searchByList.Add(searchByObj);
                existingDatasetAudit = empBAL.GetExistingDataByAuditSetting(emp.No, "Address", accesstoken.User.Role, searchByList, ref DtAudit, ref EmsApprovalPending, dbconn);
            }

            // Only type '1' is converted from formatted to unformatted fields. Type '6' passes
            // through unchanged.
            if(newAddr.Type == '1' || newAddr.Type == '6')
            {
                if (newAddr.Type == '1')
                {
                    newAddr = empBAL.ConvertFormatToUnFormatAddress(newAddr);
                }                
            }

            // Runs for every address type, before any of the type-specific table updates below.
            empBAL.UpdateAuditNewAddress(newAddr, accesstoken, dbToken);

            // Types '1' and '6' both write through UpdateLocalAddressNew, and both branches assign
            // the same object.
            if (newAddr.Type == '1' || newAddr.Type == '6')
            {
                if (newAddr.Type == '1')
                {
                    emp.Address = newAddr;
                }
                else
                {
                    emp.Address = newAddr;
                }

                empDal.UpdateLocalAddressNew(emp.Address, dbconn);
            }

            emp.Address = newAddr;

            // The email is copied onto the employee object so that UpdateSetupTable below receives
            // it for types '1' and '6'.
            emp.Email = newAddr.Email;

            emp.Is_epf_old = newAddr.Supervisor;

            // The IRAS flag is compared against the exact string "T". Any other value, including
            // null or lowercase, skips the email update.
            if (newAddr.IS_IRAS_ADDRESS == "T")
            {
                empDal.UpdateEmailAddress(newAddr.Emp_no, newAddr.Email, dbconn);
            }

            // For local types the employee setup table is refreshed, and the IsEAOld flag is
            // cleared to an empty string when the address is the IRAS one.
            if (newAddr.Type == '1' || newAddr.Type == '6')
            {
                empBAL.UpdateSetupTable(emp, accesstoken);

                if (newAddr.IS_IRAS_ADDRESS == "T")
                    empDal.UpdateIsEAOld(newAddr.Emp_no, "", dbconn);
            }

            // Type '2' writes the overseas address. IsEAOld becomes "F" when this overseas address
            // is the IRAS one and is cleared otherwise. Types '3' to '5' go to spouse and the two
            // emergency-contact tables. Types outside '1' to '6' reach no table update here,
            // although UpdateAuditNewAddress above has already run for them.
            if (newAddr.Type == '2')
            {

                empDal.UpdateOverSeaAddressNew(newAddr, dbconn);
                if (newAddr.IS_IRAS_ADDRESS == "T")
                    empDal.UpdateIsEAOld(newAddr.Emp_no, "F", dbconn);
                else
                    empDal.UpdateIsEAOld(newAddr.Emp_no, "", dbconn);
            }
            else if (newAddr.Type == '3')
            {
                empDal.UpdateSpouseAddressNew(newAddr, dbconn);
            }
            else if (newAddr.Type == '4')
            {
                empDal.UpdateEmergency1New(newAddr, dbconn);
            }
            else if (newAddr.Type == '5')
            {
                empDal.UpdateEmergency2New(newAddr, dbconn);
            }

            // With approval on, the snapshot captured before the updates is passed on for approval
            // processing. With approval off, the current row is re-read and compared field by
            // field with dtOld.
            if (isEmsApproval == "Y")
            {
                //require to get newly insert address id
                if(addressid > 0)
                {
                    DtAudit = new DataTable();
                    existingDatasetAudit = empBAL.GetExistingDataByAuditSetting(emp.No, "Address", accesstoken.User.Role, searchByList, ref DtAudit, ref EmsApprovalPending, dbconn);
                    searchByList = new List<SearchBy>();
                    searchByObj = new SearchBy();
                    searchByObj.ColumnName = "ADDRESSID";
                    searchByObj.ColumnValue = addressid.ToString();
                    searchByObj.TableName = "ADDRESSES";
                    searchByList.Add(searchByObj);
                }

                empBAL.ProcessAuditForApprovalStandard(existingDatasetAudit, DtAudit, searchByList, emp.No, "Address", false, accesstoken.User.UserID, EmsApprovalPending, accesstoken.IsEmsApprovalAdmin, dbconn);
            }            
            else
            {


                // Type and employee number are re-read from row 0 of dt rather than taken from
                // newAddr. They hold the same values, because newAddr.Type and Emp_no were set
                // from them above.
                char addrType = Convert.ToChar(dt.Rows[0]["ADDRESSTYPE"]);
                string empno = dt.Rows[0]["EMP_NO"].ToString().Trim();
                AddressDAL addDal = new AddressDAL();
                DataTable newDT = addDal.LoadAddressByEmpNoAndType(empno, addrType.ToString(), dbconn);


                empBAL.CompareAndAudit(dtOld, newDT, empno, "Addresses", "", "", accesstoken.User.UserID, dbconn);

            }
        }

        /// <summary>
        /// Empty schema for employee bank rows. PERCENT_ is typed double, and the other columns are
        /// strings.
        /// </summary>
        private DataTable CreateEmpBank()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn("EMP_NO", typeof(string)));
            dt.Columns.Add(new DataColumn("PERCENT_", typeof(double)));
            dt.Columns.Add(new DataColumn("CURR_CODE", typeof(string)));
            dt.Columns.Add(new DataColumn("BANK_ID", typeof(string)));
            dt.Columns.Add(new DataColumn("BANK_BRANCH", typeof(string)));
            dt.Columns.Add(new DataColumn("BANK_AC_NO", typeof(string)));

            return dt;
        }


        /// <summary>
        /// Empty schema for employment rows keyed by EMP_NO.
        /// </summary>
        private DataTable CreateEmployment()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn("EMP_NO", typeof(string)));
            dt.Columns.Add(new DataColumn("TENURE_SERV", typeof(string)));
            dt.Columns.Add(new DataColumn("CURR_CODE", typeof(string)));

            return dt;
        }
        
        /// <summary>
        /// Empty schema for termination rows. The four date columns are DateTime, so
        /// RemoveAllEmptyRowExceptEmpNo also treats DateTime.MinValue in them as empty.
        /// </summary>
        private DataTable CreateTermination()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn("EMP_NO", typeof(string)));
            dt.Columns.Add(new DataColumn("TENDER_DATE", typeof(DateTime)));
            dt.Columns.Add(new DataColumn("TERMINATION_DATE", typeof(DateTime)));
            dt.Columns.Add(new DataColumn("LAST_PAYMENT_DATE", typeof(DateTime)));
            dt.Columns.Add(new DataColumn("LAST_DAY_WORK", typeof(DateTime)));
            dt.Columns.Add(new DataColumn("REASON_TERMINATE_CODE", typeof(string)));

            return dt;
        }
        
        /// <summary>
        /// Drops rows whose non-EMP_NO cells are blank, using a rule that depends on TblName. For
        /// EMP_PROS a single blank field removes the row. For EMP_BNK a blank BANK_ID, BANK_BRANCH
        /// or BANK_AC_NO removes it. For any other table a row is removed only when every column
        /// except EMP_NO is blank. The same table instance is changed in place and also returned.
        /// </summary>
        private DataTable RemoveAllEmptyRowExceptEmpNo(DataTable dt, string TblName = null)
        {
            if (dt == null || dt.Rows.Count == 0) return dt;

            // The count leaves out one column for EMP_NO. Example: columns EMP_NO, TENURE_SERV and
            // CURR_CODE give totalCols 2, so a row with both non-key cells blank is deleted.
            int totalCols = dt.Columns.Count - 1;
            // Rows are walked from the end so that a deleted row cannot shift the index of a row
            // not yet visited.
            for (int i = dt.Rows.Count - 1; i >= 0; i--)
            {
                int emptyColCount = 0;
                int bnkEmptyColCount = 0;
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    if (dt.Columns[j].ColumnName.ToString() == "EMP_NO")
                    {
                        continue;
                    }

                    // DBNull and whitespace-only values both produce an empty trimmed string. A
                    // DateTime cell counts as empty if it is blank or equals DateTime.MinValue.
                    if (dt.Rows[i][j].ToString().Trim() == string.Empty)
                        emptyColCount++;
                    else if (dt.Columns[j].DataType.Name.ToUpper() == "DATETIME" && Convert.ToDateTime(dt.Rows[i][j]) == DateTime.MinValue)
                        emptyColCount++;

                    //bank id, bank branch and account number are required for bank rows
                    if (TblName == "EMP_BNK")
                    {
                        if (dt.Columns[j].ColumnName.ToString() == "BANK_ID" && dt.Rows[i][j].ToString().Trim() == "")
                            bnkEmptyColCount++;
                        if (dt.Columns[j].ColumnName.ToString() == "BANK_BRANCH" && dt.Rows[i][j].ToString().Trim() == "")
                            bnkEmptyColCount++;
                        if (dt.Columns[j].ColumnName.ToString() == "BANK_AC_NO" && dt.Rows[i][j].ToString().Trim() == "")
                            bnkEmptyColCount++;
                    }
                }               

                // The checks form an else-if chain. For EMP_BNK, a row with all three bank fields
                // present can still be deleted if every other field is blank.
                if (TblName != null && TblName == "EMP_PROS" && emptyColCount > 0)
                    dt.Rows[i].Delete();
                else if (TblName != null && TblName == "EMP_BNK" && bnkEmptyColCount > 0)
                    dt.Rows[i].Delete();
                else if (emptyColCount == totalCols)
                    dt.Rows[i].Delete();
            }

            // AcceptChanges commits the deletions, so deleted rows leave the Rows collection
            // instead of staying there with a Deleted state.
            dt.AcceptChanges();
            return dt;
        }

        public void ProcessInterfaceWorkingCalendar(List<CALENDAR_OBJ> listCld, AccessToken accessToken)
        {
        }

        /// <summary>
        /// year must parse as a 16-bit integer, and DateTime.IsLeapYear accepts only 1 to 9999, so
        /// anything outside that range throws. Example: "2024" gives 366 and "2023" gives 365.
        /// </summary>
        public static int CalendarDays(string year)
        {
            int totalDayInYear = 0;
            if (DateTime.IsLeapYear(Convert.ToInt16(year)))
            {
                totalDayInYear = 366;
            }
            else
                totalDayInYear = 365;

            return totalDayInYear;
        }

        /// <summary>
        /// Sets all three flags from which columns the imported table contains. Each flag is
        /// overwritten on every call, so a value left from an earlier call is never kept.
        /// </summary>
        private void CheckTableUpdate(DataTable dt, ref bool IsCareerUpdate, ref bool IsEmploymentUpdate, ref bool IsPayGroupUpdate)
        {
            if (dt.Columns.Contains("DIVISION_CODE") || dt.Columns.Contains("DEPARTMENT_CODE") || dt.Columns.Contains("COST_CENTRE_CODE")
                                                || dt.Columns.Contains("CATEGORY_CODE") || dt.Columns.Contains("SECTION_CODE") || dt.Columns.Contains("OCCUPATION_CODE")
                                                || dt.Columns.Contains("JOB_GRADE_CODE") || dt.Columns.Contains("OCCUPATION_CODE")
                                                || dt.Columns.Contains("GRADE") || dt.Columns.Contains("CLASSIFICATION_CODE")
                                                || dt.Columns.Contains("COMPANY_CODE"))
                IsCareerUpdate = true;
            else
                IsCareerUpdate = false;
            if (dt.Columns.Contains("PROBATION_PRD") || dt.Columns.Contains("CONFIRM_DUE_DATE") || dt.Columns.Contains("CONFIRM_ON_DATE"))
                IsEmploymentUpdate = true;
            else
                IsEmploymentUpdate = false;
            if (dt.Columns.Contains("PAY_GROUP"))
                IsPayGroupUpdate = true;
            else
                IsPayGroupUpdate = false;
        }
        #region Share Options

        /// <summary>
        /// Returns true when at least one row matches the employee, year and company code. The DAL
        /// call needs zo, so a connection is opened when none is active. It is closed in finally
        /// only if this call opened it.
        /// </summary>
        public bool IsEmpShareOptionExists(ShareOptions obj, AccessTokenDB accessTokenDB)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
            bool isNewDB = false;
            bool isFileExists = false;
            try
            {
                if (zo == null)
                {
                    isNewDB = true;
                    OpenDB(dbToken);
                }

                ShareOptionsDAL shareOptionsDal = new ShareOptionsDAL();
                DataTable dt = shareOptionsDal.LoadEmpNoAndYearAndCompanyCode(obj.EMP_NO, obj.YEAR, obj.COMPANYCODE, zo);
                if (dt != null && dt.Rows.Count > 0)
                {
                    isFileExists = true;
                }
                else
                    isFileExists = false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isNewDB)
                {
                    this.CloseDB();
                }
            }

            return isFileExists;
        }

        /// <summary>
        /// The connection is opened here before IsEmpShareOptionExists is called. That call
        /// therefore sees zo already set, uses the same connection and leaves it open, and it is
        /// closed only in this method's finally.
        /// </summary>
        public void CheckAndDeleteExistingEmpShareOption(ShareOptions obj, AccessTokenDB accessTokenDB)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
            bool isNewDB = false;

            try
            {
                if (zo == null)
                {
                    isNewDB = true;
                    OpenDB(dbToken);
                }
                ShareOptionsDAL shareOptionsDal = new ShareOptionsDAL();
                if (IsEmpShareOptionExists(obj, accessTokenDB))
                    shareOptionsDal.DeleteEmpShareOption(obj, zo);       
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isNewDB)
                {
                    this.CloseDB();
                }
            }
        }
        #endregion Share Options
    
        /// <summary>
        /// Loads the profile header, its logic and its detail rows, then reads data for each detail
        /// into TheDataset. CSV files go through CSVBAL, and employee logic goes through
        /// ProcessExcelFileTable. Progress text is collected in mess and returned in
        /// obj.ERROR_MSG1. On an exception, ERROR_MSG3 is set to "1" and the dataset gathered so
        /// far is returned.
        /// </summary>
        public DataSet ConvertFileToDataset(PHeader pheader, ref string[] exporttablename, ref ERROR_OBJ obj, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            AccessToken accesTkn = AccessTokenConvert(accesstoken);

            string mess = "";
            string sFromPrdCycle = string.Empty;
            DataSet TheDataset = new DataSet();
            DataTable datatable = new DataTable();
            // zo is reset so that OpenDB always creates a fresh connection for this run and does
            // not reuse one from an earlier call.
            this.zo = null;
            bool haveConnection = false;

            try
            {

                haveConnection = true;
                OpenDB(dbToken);
                zo.TransBegin();
                zo.IsEncrypt = accesstoken.IsEncrypt;

                haveConnection = true;
                PHeaderDAL pheaderDAL = new PHeaderDAL();
                PDetailDAL pDetailDAL = new PDetailDAL();
                PLogicDAL pLogicDAL = new PLogicDAL();

                datatable = pheaderDAL.Load(pheader, zo);
                if (datatable.Rows.Count > 0) 
                {
                    pheader.PHName = datatable.Rows[0]["PHName"].ToString();
                    pheader.PHAutomated = Convert.ToBoolean(datatable.Rows[0]["PHAutomated"]);
                    // The placeholder is replaced with a 12-digit local timestamp: a four-digit
                    // year, then month, day, hour and minute each padded to two digits. For
                    // example, month 7 becomes "07" and minute 5 becomes "05".
                    if (pheader.PHFileName.Contains("YYYYMMDDHHMM"))
                        pheader.PHFileName = pheader.PHFileName.Replace("YYYYMMDDHHMM", DateTime.Now.Year.ToString()
                                                                                        + DateTime.Now.Month.ToString().PadLeft(2, '0')
                                                                                        + DateTime.Now.Day.ToString().PadLeft(2, '0')
                                                                                        + DateTime.Now.Hour.ToString().PadLeft(2, '0')
                                                                                        + DateTime.Now.Minute.ToString().PadLeft(2, '0'));
                    pheader.PHRun = Convert.ToBoolean(datatable.Rows[0]["PHRUN"]);
                    pheader.PLogic.PLID = Convert.ToInt32(datatable.Rows[0]["PLID"]);
                }

                datatable = pLogicDAL.LoadSingle(pheader.PLogic, zo);
                if (datatable.Rows.Count > 0)
                {
                    pheader.PLogic.PLName = datatable.Rows[0]["PLName"].ToString();
                }

                // Each detail row becomes a PDetail appended to pheader.PDetail. Details loaded by
                // earlier calls on the same pheader are kept, and the loop below walks the whole
                // list.
                datatable = pDetailDAL.LoadInDepth(pheader, zo);
                if (datatable.Rows.Count > 0)
                {
                    for (int indexRow = 0; indexRow < datatable.Rows.Count; indexRow++)
                    {
                        PDetail pdetail = new PDetail(pheader);
                        pdetail.PDID = Convert.ToInt32(datatable.Rows[indexRow]["PDID"]);
                        pdetail.PDAutomated = Convert.ToBoolean(datatable.Rows[indexRow]["PDAutomated"]);
                        pdetail.PDRun = Convert.ToBoolean(datatable.Rows[indexRow]["PDRun"]);
                        pdetail.PDExternalTableName = datatable.Rows[indexRow]["PDExternalTableName"].ToString();
                        pdetail.TCondition.TCID = Convert.ToInt32(datatable.Rows[indexRow]["TCID"]);
                        pdetail.TCondition.TCName = datatable.Rows[indexRow]["TCName"].ToString();
                        pdetail.TCondition.Value = datatable.Rows[indexRow]["Condition"].ToString();
                        pdetail.TCondition.THeader.THID = Convert.ToInt32(datatable.Rows[indexRow]["THID"]);
                        pdetail.TCondition.THeader.THName = datatable.Rows[indexRow]["THName"].ToString();

                        pheader.PDetail.Add(pdetail);
                    }
                }

                int filecheck = 0;
                List<ERROR_OBJ> noDatainDbList = new List<ERROR_OBJ>();
                DataTable dtTemp = new DataTable();
                // One slot per detail. The readers fill each slot through ref. A detail that
                // matches neither branch below leaves its slot null.
                exporttablename = new string[pheader.PDetail.Count];
                // Messages are prepended, so the newest step appears first in the final ERROR_MSG1
                // text.
                mess = "Running PHName:" + pheader.PHName + " With PLName:" + pheader.PLogic.PLName + System.Environment.NewLine + mess;
                int readCount = 0;

                for (int i = 0; i < pheader.PDetail.Count; i++)
                {
                    mess = "Running TCID:" + pheader.PDetail[i].TCondition.TCID.ToString() + " With ExternalTableName:" + pheader.PDetail[i].PDExternalTableName + System.Environment.NewLine + mess;

                    // The CSV branch is chosen when the logic name contains FILEIMPORT in any
                    // case, or when the extension is ".csv". Only when that fails is the EMPLOYEE
                    // name check tried.
                    if ((pheader.PLogic.PLName.ToString().ToUpper().Contains("FILEIMPORT")) || pheader.Extension.ToLower() == ".csv")
                    {
                        CSVBAL cSVBAL = new CSVBAL(zo);
                        DataTable readertableschemaDT = new DataTable();
                        if (cSVBAL.ProcessCSVFileTable(pheader.PDetail[i], ref TheDataset, ref exporttablename[i], ref readCount, ref readertableschemaDT, accesTkn) == 0)
                        {
                            mess = "No Data" + System.Environment.NewLine + mess;
                        }
                        else
                        {
                            mess = "Data From CSV Template Collected" + System.Environment.NewLine + mess;
                            filecheck++;
                        }
                    }
                    else if (pheader.PLogic.PLName.ToString().ToUpper().Contains("EMPLOYEE"))
                    {
                        if (ProcessExcelFileTable(pheader.PDetail[i], ref TheDataset, ref mess, ref exporttablename[i], ref readCount, ref dtTemp) == 0)
                        {
                            mess = "No Data" + System.Environment.NewLine + mess;
                        }
                        else
                        {
                            mess = "Data Collected" + System.Environment.NewLine + mess;
                            filecheck++;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // The return in this catch still runs the finally block, so ERROR_MSG1 receives
                // mess with the exception text appended.
                zo.TransRollback();
                mess = mess + "\r\n" + ex.Message;
                obj.ERROR_MSG3 = "1";
                return TheDataset;
            }
            finally
            {
                obj.ERROR_MSG1 = mess;
                if (haveConnection)
                {
                    zo.TransCommit();
                    this.CloseDB();
                }
            }

            return TheDataset;
        }

        /// <summary>
        /// Only tableName "EMP_PROS" is acted on. Each row is matched on EMP_NO, CODE,
        /// PROGRESSION_DATE and PAY_EFFECTIVE_DATE and deleted by CAREERID when exactly one record
        /// matches. Per-row results go into successMsgBuilder and errorMsgBuilder, and a count
        /// summary is appended at the end. For any other table name, the method opens and commits a
        /// transaction that does nothing.
        /// </summary>
        public void ValidateAndDeleteRecord(DataTable dt, string tableName, int projectStartYear, ref StringBuilder successMsgBuilder, ref StringBuilder errorMsgBuilder, PHeader pheader, AccessTokenDB accesstoken)
        {          
            SQLDAL sQLDAL = new SQLDAL();
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            AccessToken accesTkn = AccessTokenConvert(accesstoken);            

            this.zo = null;
            bool haveConnection = false;

            try
            {
                haveConnection = true;
                OpenDB(dbToken);
                zo.TransBegin();
                zo.IsEncrypt = accesstoken.IsEncrypt;

                haveConnection = true;

                int successCount = 0, errorCount = 0;

                if (tableName == "EMP_PROS")
                {
                    string[] mandatoryCol = new string[] { "EMP_NO", "CODE", "PROGRESSION_DATE", "PAY_EFFECTIVE_DATE" };
                    StringBuilder validationMsgBuilder = new StringBuilder();

                    // All stops at the first missing column, so only the first absent mandatory
                    // column is reported before the method returns.
                    var colsExist = mandatoryCol.All(col =>
                    {
                        if (dt.Columns.Contains(col))
                            return true;

                        validationMsgBuilder.AppendLine("Column " + col + " not found.");
                        return false;

                    });

                    if (validationMsgBuilder.Length > 0)
                        errorMsgBuilder.AppendLine(validationMsgBuilder.ToString());

                    if (!colsExist)
                        return;

                    string[] selectFields = new string[] { "CAREERID" };
                    EmployeeProgressionDAL empProDAL = new EmployeeProgressionDAL();
                    // This records where this run's success messages start, so that a later row
                    // failure can remove lines for clears that were rolled back.
                    int successMsgStart = successMsgBuilder.Length;

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string recordSource = dt.Rows[i]["EMP_NO"].ToString().Trim();
                        string recordCode = dt.Rows[i]["CODE"].ToString().Trim();
                        string recordProgressDate = dt.Rows[i]["PROGRESSION_DATE"].ToString().Trim();
                        string recordPayEffective = dt.Rows[i]["PAY_EFFECTIVE_DATE"].ToString().Trim();
                        string tableColValueMsg = "Record for [" + recordSource + "] - Code:[" + recordCode + "] Progression Date:[" + recordProgressDate + "] Pay Effective Date:[" + recordPayEffective + "]";

                        try
                        {
                            Search search = new Search();
                            List<Search> search_list = new List<Search>();

                            // Only columns whose trimmed, uppercased name is one of the four
                            // mandatory names become search terms. The search type keeps the
                            // column's original name.
                            foreach (DataColumn columnHeader in dt.Columns)
                            {
                                if (!mandatoryCol.Contains(columnHeader.ColumnName.ToUpper().Trim()))
                                    continue;

                                search = new Search();
                                search.SearchParam = dt.Rows[i][columnHeader.ColumnName].ToString().Trim();
                                search.SearchType = columnHeader.ColumnName;
                                search_list.Add(search);
                            }
                            DataTable empProDt = sQLDAL.GetData(zo, selectFields, search_list, tableName);

                            // A row with no match, or with more than one match, is reported in
                            // errorMsgBuilder. It is not added to errorCount, and nothing is
                            // deleted for it.
                            if (empProDt.Rows.Count == 0)
                            {
                                errorMsgBuilder.AppendLine(tableColValueMsg + " not found in database");
                                continue;
                            }

                            if (empProDt.Rows.Count > 1)
                            {
                                errorMsgBuilder.AppendLine(tableColValueMsg + " has multiple records exists");
                                continue;
                            }

                            EmployeeProgression employeeProgression = new EmployeeProgression
                            {
                                AutoID = empProDt.Rows[0]["CAREERID"].ToInt()
                            };

                            empProDAL.DeleteEmpPros(employeeProgression, zo);

                            successCount++;
                            successMsgBuilder.AppendLine(tableColValueMsg + " has clear successful");
                            // Interface runs record the audit under AuditUser, and other runs
                            // under the caller's user. The whole dt is passed for every cleared
                            // row.
                            AuditClearRecord(dt, tableName, pheader.IsInterface? AuditUser: accesstoken.User, pheader.PERIOD, pheader.CYCLE, zo);
                        }
                        catch (Exception ex)
                        {
                            errorCount++;
                            errorMsgBuilder.AppendLine(tableColValueMsg + " has process error : " + ex.Message);
                            // A failure on one row rolls back the transaction, including rows
                            // cleared before it, and a new transaction is begun for later rows.
                            // The final commit happens in finally.
                            zo.TransRollback();
                            if (successCount > 0)
                            {
                                errorMsgBuilder.AppendLine(string.Format("[{0}] record(s) cleared before this record were not saved.", successCount));
                                errorCount += successCount;
                                successCount = 0;
                                // Truncating to successMsgStart removes the success lines written
                                // for rows that the rollback undid. Example: two rows cleared and
                                // the third fails, so errorCount rises by 2 plus 1 and the two
                                // success lines are dropped.
                                successMsgBuilder.Length = successMsgStart;
                            }
                            zo.TransBegin();
                        }
                    }

                    // Distinct trimmed employee numbers from the input. UpdateOthersFromCareer
                    // runs once per employee, including employees whose rows were not found or
                    // failed.
                    var sourceList = new DataView(dt).ToTable(true, "EMP_NO").AsEnumerable().Select(row => row["EMP_NO"].ToString().Trim()).ToList();

                    foreach (string emp in sourceList)
                    {
                        UpdateOthersFromCareer(emp, projectStartYear, accesstoken);
                    }
                }

                // successCount reflects only clears made since the last row failure, because each
                // failure resets it to zero.
                if (successCount > 0)
                    successMsgBuilder.Append(string.Format("Successfully Clear [{0}] record(s)!", successCount));

                if (errorCount > 0)
                    errorMsgBuilder.Append(string.Format("There are [{0}] record(s) have error!", errorCount));
            }
            catch (Exception ex)
            {
                // A failure outside the per-row handling rolls back all uncleared work. The return
                // still passes through finally.
                zo.TransRollback();
                errorMsgBuilder.AppendLine("Exception Message : " + ex.Message).ToString();
                return;
            }
            finally
            {
                if (haveConnection)
                {
                    zo.TransCommit();
                    this.CloseDB();
                }
            }
        }
    }
}
