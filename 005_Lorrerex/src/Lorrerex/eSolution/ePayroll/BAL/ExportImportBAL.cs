/*
 * Imports employee rows from DataTables into the EMPLOYEE table, using SQL built from column names
 * and quoted cell values, and then updates related records to match. ImportMultipleTable splits
 * each table of a DataSet into one-row tables and hands each one to ImportDataLoop, which opens
 * its own connection and transaction for every call. For each row, ImportDataLoop looks up the
 * EMP_NO to choose between insert and update, writes the row, adds an FJOIN record where needed
 * and applies termination and hire-date handling. It commits at the end, or rolls back on any
 * uncaught error. The two AccessTokenConvert overloads map between AccessToken and AccessTokenDB.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel.Channels;
using EpayrollServiceLibrary;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Renci.SshNet;
using Renci.SshNet.Sftp;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.WebUtil.ZED;



namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL : BaseBAL, IExportImportBAL, IDisposable
    {
        private string AuditUser { get; set; } = "SYSTEM";

        public ExportImportBAL() : base()
        {
        }

        /// <summary>
        /// Passes the connection to the base constructor and also stores it in zo.
        /// </summary>
        public ExportImportBAL(DbConnect dbconnect) : base(dbconnect)
        {
            zo = dbconnect;
        }
        /// <summary>
        /// Copies each field of the database token onto a new AccessToken one-to-one, except User,
        /// whose string goes into User.UserID.
        /// </summary>
        AccessToken AccessTokenConvert(AccessTokenDB accesstoken)
        {
            AccessToken token = new AccessToken();
            token.CompanyKey = accesstoken.CompanyKey;
            token.Country = accesstoken.Country;
            token.Customize_Company = accesstoken.Customize_Company;
            token.IsEncrypt = accesstoken.IsEncrypt;
            token.IsLargeEmpCount = accesstoken.IsLargeEmpCount;
            token.IsTimesSolution = accesstoken.IsTimesSolution;
            token.SqlServer = accesstoken.SqlServer;
            token.User.UserID = accesstoken.User;
            return token;
        }
        /// <summary>
        /// Reverse of the overload above: User.UserID becomes the flat User string, and all other
        /// fields are copied as they are.
        /// </summary>
        AccessTokenDB AccessTokenConvert(AccessToken accesstoken)
        {
            AccessTokenDB token = new AccessTokenDB();
            token.CompanyKey = accesstoken.CompanyKey;
            token.Country = accesstoken.Country;
            token.Customize_Company = accesstoken.Customize_Company;
            token.IsEncrypt = accesstoken.IsEncrypt;
            token.IsLargeEmpCount = accesstoken.IsLargeEmpCount;
            token.IsTimesSolution = accesstoken.IsTimesSolution;
            token.SqlServer = accesstoken.SqlServer;
            token.User = accesstoken.User.UserID;
            return token;
        }

        /// <summary>
        /// Sends every row of every table in ds to ImportDataLoop as its own one-row table, so each
        /// row is imported, committed or rolled back in its own transaction. Rows are always sent
        /// under the EMPLOYEE table name, with the header's start year, period and country. A null
        /// or empty ds, or tables without rows, leave Status untouched.
        /// </summary>
        public void ImportMultipleTable(PHeader pheader, DataSet ds, ref string Status, ref ERROR_OBJ errobj, string tablename, AccessTokenDB accesstoken, Boolean delete)
        {
            string status = string.Empty;
            if (ds != null && ds.Tables.Count > 0)
            {
                for (int p = 0; p < ds.Tables.Count; p++)
                {
                   DataTable dt = new DataTable();
                   dt = ds.Tables[p];
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        string tablename1 = "EMPLOYEE";
                        for (int m = 0; m < dt.Rows.Count; m++)
                        {
                          DataTable   dt2 = new DataTable();
                              DataRow wantedRow = dt.Rows[m];
                         
                            // A fresh clone carries the source table's schema but no rows, so
                            // ImportRow adds only the current row and ImportDataLoop sees exactly
                            // one.
                            if (dt2.Columns.Count == 0) dt2 = dt.Clone();
                           
                            dt2.ImportRow(dt.Rows[m]);
                           ImportDataLoop(dt2, tablename1, ref status, ref errobj, pheader.PROJECT_START_YEAR, pheader.PERIOD, pheader.COUNTRY, accesstoken,false);
                           dt2.Clear();
                            // status holds the message ImportDataLoop produced for this row, so
                            // appending it builds one combined report; two rows give their two
                            // messages back to back.
                            Status = Status + status;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Imports the rows of dt into EMPLOYEE inside one transaction. It builds the column list
        /// once, then for each row builds the value list, chooses insert or update, and runs the
        /// related FJOIN, termination, hire-date and address steps. Errors are reported through
        /// errobj (ERROR_MSG3 set to "1") and msg rather than thrown, and Status receives msg on
        /// return.
        /// </summary>
        public ERROR_OBJ ImportDataLoop(DataTable dt, string tablename, ref string Status, ref ERROR_OBJ errobj, string ProjectStartYear, string Period, string Country, AccessTokenDB accesstoken, Boolean delete)
        {
            Lorrerex.DbUtil.DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            SQLDAL sqldal = new SQLDAL();
            string msg = "";
            string importcols = "";
            string importvalues = "";
            string emgcon = string.Empty;
            string addresscountry = string.Empty;
            string emgcon2 = string.Empty;
            string spocoun = string.Empty;
            string otherplacebirth = string.Empty;
            int OPTIONS = 0; // 1 - insert, 2 - update
            int cols = dt.Columns.Count;
            string[] PARAM = new string[5];
            string[] FIELD = new string[5];

            bool OpenOwnTransaction = false;
            bool updateREcords = false;

            zo = null;
            try
            {
                OpenDB(dbToken);
                zo.TransBegin();
                zo.IsEncrypt = accesstoken.IsEncrypt;
                // Set only after TransBegin succeeds; both the commit and the CloseDB call in
                // finally depend on it.
                OpenOwnTransaction = true;
                ImportModuleDAL dal = new ImportModuleDAL();
                // Only columns whose Caption differs from ColumnName are imported. Caption
                // defaults to the column name, so a column must be given a distinct caption to be
                // included. For EMPLOYEE, the five country columns are left out of the list.
                foreach (DataColumn col in dt.Columns)
                {
                    if (tablename == "EMPLOYEE")
                    {
                        if (col.ColumnName == "ADDR_COUNTRY" || col.ColumnName == "EMG_COUNTRY" || col.ColumnName == "OVERSEA_COUNTRY" || col.ColumnName == "SPOUSE_COUNTRY" || col.ColumnName == "EMG_COUNTRY2")
                            continue;
                    }
                    if (col.ColumnName != col.Caption)
                    {
                        // Each name is wrapped in brackets with any ] doubled; for example, a
                        // column named A]B becomes [A]]B].
                        importcols += "[" + col.ColumnName.Replace("]", "]]") + "],";
                    }
                }
                // Drops the trailing comma. If no column qualified, the string is empty and
                // Substring throws, which the outer catch turns into a rollback and an error
                // message.
                importcols = importcols.Substring(0, importcols.Length - 1);
                // An OCCUPATION_CODE column changes FJOIN handling: inserts skip the default FJOIN
                // record, and updates call UpdateFjoinByEmpNo instead.
                if (dt.Columns.Contains("OCCUPATION_CODE"))
                    updateREcords = true;

                foreach (DataRow row in dt.Rows)
                {
                    // Per-row flags, dates, lookups and EMP_NO are reset here so nothing carries
                    // over from the previous row.
                    OPTIONS = 0;
                    string empno = string.Empty;
                    DateTime dtnew = new DateTime();
                    DateTime creationdate = new DateTime();
                    EMPPROS_KEY key = new EMPPROS_KEY();
                    key = new EMPPROS_KEY();
                    ImportModuleDAL dalimport = new ImportModuleDAL();
                    SQLDAL dalsql = new SQLDAL();
                    AddressDAL addDAL = new AddressDAL();
                    Boolean bln = false;           
                    Boolean terminatedby = false;
                    bool is_empno_exist = false;
                    Boolean hasData = false;
                    addresscountry = string.Empty;
                    emgcon = string.Empty;
                    spocoun = string.Empty;
                    emgcon2 = string.Empty;
                    otherplacebirth = string.Empty;
                    importvalues = string.Empty;
                    Search sear = new Search();
                    List<Search> listeserch = new List<Search>();
                    // For EMPLOYEE this walks the same caption-filtered columns, in the same
                    // order, as the column list, so each value lines up with its name.
                    for (int i = 0; i < cols; i++)
                    {
                        if (dt.Columns[i].ColumnName != dt.Columns[i].Caption)
                        {
                            // The country columns are captured into locals and skipped, matching
                            // their omission from the column list.
                            if (dt.Columns[i].ColumnName.Trim().ToUpper() == "ADDR_COUNTRY")
                            {
                                addresscountry = row[i].ToString();
                                continue;
                            }
                            if (dt.Columns[i].ColumnName.Trim().ToUpper() == "EMG_COUNTRY")
                            {
                                emgcon = row[i].ToString();
                                continue;
                            }
                            if (dt.Columns[i].ColumnName.Trim().ToUpper() == "OVERSEA_COUNTRY")
                            {
                                otherplacebirth = row[i].ToString();
                               
                                continue;
                            }
                            if (dt.Columns[i].ColumnName.Trim().ToUpper() == "SPOUSE_COUNTRY")
                            {
                                spocoun = row[i].ToString();
                                continue;
                            }
                            if (dt.Columns[i].ColumnName.Trim().ToUpper() == "EMG_COUNTRY2")
                            {
                                emgcon2 = row[i].ToString();
                                continue;
                            }
                            // Lookups and date captures run only for non-blank cells of an
                            // EMPLOYEE import; the value itself is appended below whether it is
                            // blank or not.
                            if (row[i].ToString().Trim() != "")
                            {
                                if (tablename.Trim().ToUpper() == "EMPLOYEE")
                                {
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "TERMINATION_DATE")
                                    {
                                        if (!String.IsNullOrEmpty(row[i].ToString()))
                                        {
                                            // A date after 1900 marks the row for resignation
                                            // handling and forces the update path. The lookup reads
                                            // the row's EMP_NO column, wherever it sits in the row.
                                            if (Convert.ToDateTime(row[i]) > Convert.ToDateTime("1900-01-01"))
                                            {
                                                terminatedby = true;
                                                bln = true;
                                                sear.SearchParam = dt.Columns.Contains("EMP_NO") ? row["EMP_NO"].ToString() : empno;
                                                sear.SearchType = "EMP_NO";
                                                listeserch.Add(sear);
                                                hasData = dalsql.HasRecord(zo, listeserch, "EMPLOYEE");
                                                // is_empno_exist is set when the lookup finds no
                                                // EMPLOYEE record, despite its name; such a
                                                // terminated row is then inserted rather than only
                                                // updated.
                                                if (!hasData)
                                                {
                                                    is_empno_exist = true;
                                                }
                                                listeserch = new List<Search>();
                                                sear = new Search();
                                            }
                                        }

                                    }

                                    // The hire dates are kept for
                                    // UpdateFjoinEmpNoAndEffectiveDate. A date that was never set
                                    // stays at year 1 and fails the later year check.
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "HIRED_DATE")
                                    {
                                        if (row[i].ToString() != String.Empty)
                                            dtnew = Convert.ToDateTime(row[i].ToString());
                                    }

                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "ORI_HIRED_DATE")
                                    {
                                        if (row[i].ToString() != String.Empty)
                                            creationdate = Convert.ToDateTime(row[i].ToString());
                                    }
                                    // The EMP_NO cell becomes the key for the update
                                    // (FIELD[0]/PARAM[0]) and, when a record already exists,
                                    // selects the update path.
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "EMP_NO")
                                    {

                                        empno = row[i].ToString();
                                        FIELD[0] = "EMP_NO";
                                        PARAM[0] = empno;

                                        sear.SearchParam = empno;
                                        sear.SearchType = "EMP_NO";
                                        listeserch.Add(sear);
                                        hasData = dalsql.HasRecord(zo, listeserch, "EMPLOYEE");
                                       
                                        if (hasData)
                                        {
                                            bln = true;
                                        }

                                        listeserch = new List<Search>();
                                        sear = new Search();
                                    }

                                }
                            }
                                
                                // Every value is wrapped in single quotes, with inner quotes
                                // doubled, and ended with ^; for example, O'Neil becomes
                                // 'O''Neil'^. A blank cell still adds ''^ so the value count
                                // matches the column list.
                                importvalues += "'" + row[i].ToString().Trim().Replace("'", "''") +"'^";
                        }
                    }
                    // An empty start year defaults to 2018; a non-numeric one throws and rolls
                    // back the whole call.
                    key.PROJECT_START_YEAR = ProjectStartYear == "" ? 2018 : Convert.ToInt32(ProjectStartYear);


                    zo.Timeout = 0;
                    // An existing EMP_NO or a termination date after 1900 picks the update path
                    // (2); otherwise the row is inserted (1).
                    OPTIONS = bln ? 2 : 1;
                    if (OPTIONS == 1)
                        Status = "Import OK.";
                    // Later checks overwrite earlier ones, so a terminated row without an existing
                    // record ends with "Resigned OK".
                    if (tablename == "EMPLOYEE")
                    {
                        if (OPTIONS == 2)
                            Status = "Update OK.";
                        if (OPTIONS == 2 & is_empno_exist)
                            Status = "Import and Resigned OK";
                        if (is_empno_exist)
                            Status = "Resigned OK";
                    }
                    // Inserts run for new rows and for terminated rows whose EMP_NO was not found;
                    // those terminated rows also pass through the update block below.
                    if (OPTIONS == 1 |is_empno_exist)
                    {

                        try
                        {
                            int diff = 0;
                            msg += sqldal.exporttotable(importcols, importvalues, "EMPLOYEE", zo, ref diff);
                        }
                        catch (Exception ex)
                        {
                            errobj.ERROR_MSG1 = ex.Message + zo.ErrMsg;
                            errobj.ERROR_MSG3 = "1";
                            // Rethrowing sends control to the outer catch, which rolls back every
                            // row of this call and overwrites ERROR_MSG1 with msg.
                            throw;
                        }
                        // The ^ separators in msg are turned into commas.
                        msg = msg.Replace('^', ',');
                        if (tablename == "EMPLOYEE")
                        {
                            // Without an OCCUPATION_CODE column, each inserted employee gets a
                            // default FJOIN record: SALTYPE M, 100 percent, created and updated
                            // now, TER_ID zero, and unset progression and pay dates.
                            if (!updateREcords)
                            {
                                EMPPROS_OBJ epo111 = new EMPPROS_OBJ();
                                epo111.CODE = "FJOIN";
                                epo111.EMP_NO = empno;
                                epo111.SALTYPE = "M";
                                epo111.PERCENTAMT = 100;
                                epo111.CREATION_DATE = DateTime.Now;
                                epo111.LASTUPDATEDATE = DateTime.Now;
                                epo111.TER_ID = 0;
                                epo111.PROGRESSION_DATE = new DateTime();
                                epo111.PAY_EFFECTIVE_DATE = new DateTime();

                                dalimport.InsertFjoinEmpNoAndEffectiveDate(epo111, zo);
                            }
                        }
                    }
                    if (OPTIONS == 2)
                    {
                        // Terminated rows not found in EMPLOYEE were inserted above, so the update
                        // is skipped for them. An update failure is recorded in errobj but not
                        // rethrown, so the row's remaining steps still run.
                        if (!is_empno_exist)
                        {
                            try
                            {
                                msg += sqldal.exporttotableUpdate(PARAM, FIELD, importcols, importvalues, "EMPLOYEE", zo, true);

                            }
                            catch (Exception ex)
                            {
                                errobj.ERROR_MSG1 = ex.Message;
                                errobj.ERROR_MSG3 = "1";

                            }
                        }

                       
                        key.EMP_NO = empno;
                        key.CODE = "FJOIN";
                        FIELD[0] = "EMP_NO";
                        FIELD[1] = "CODE";
                        PARAM[0] = key.EMP_NO;
                        PARAM[1] = key.CODE;
                        // An FJOIN record is added here only when the lookup returns no rows for
                        // this EMP_NO and code. For a terminated, newly inserted row, the insert
                        // block may already have added one before this check runs.
                        DataTable dt1 = dal.LOAD_ALL_EMP_PROS_BY_EMPNO(key, zo, accesstoken.Customize_Company);
                        DataTable dt2 = new DataTable();
                        if (dt1 != null && dt1.Rows.Count > 0)
                        {
                        }
                        else
                        {
                            EMPPROS_OBJ epo = new EMPPROS_OBJ();
                            epo.CODE = "FJOIN";
                            epo.EMP_NO = empno;
                            epo.SALTYPE = "M";
                            epo.PERCENTAMT = 100;
                            epo.CREATION_DATE = DateTime.Now;
                            epo.LASTUPDATEDATE = DateTime.Now;
                            epo.TER_ID = 0;
                            epo.PROGRESSION_DATE = new DateTime();
                            epo.PAY_EFFECTIVE_DATE = new DateTime();

                            dalimport.InsertFjoinEmpNoAndEffectiveDate(epo, zo);
                        }
                        if (tablename.Trim().ToUpper() == "EMPLOYEE")
                        {

                            TERMINATION_OBJ TER = new TERMINATION_OBJ();
                            TER.EMP_NO = empno;
                            TER.PERIOD = Period;
                            TER.COUNTRY = Country;
                            // Only rows that carried a termination date after 1900 go through
                            // ImportTerminationRecord.
                            if (terminatedby)
                            {

                                int number = 0;                              
                              
                                ImportTerminationRecord(TER, accesstoken, ref number, false,false);

                                
                            }
                            // A year above 1900 means HIRED_DATE was supplied.
                            // UpdateFjoinEmpNoAndEffectiveDate then gets the hire date as the
                            // last-update, progression and pay-effective dates, and ORI_HIRED_DATE
                            // as the creation date, which stays at year 1 if that cell was blank
                            // or absent.
                            if (dtnew.Year > 1900)
                            {
                                EMPPROS_OBJ epo1 = new EMPPROS_OBJ();
                                epo1.EMP_NO = empno;
                                epo1.CREATION_DATE = creationdate;
                                epo1.LASTUPDATEDATE = dtnew;
                                epo1.PROGRESSION_DATE = dtnew;
                                epo1.PAY_EFFECTIVE_DATE = dtnew;

                                dalimport.UpdateFjoinEmpNoAndEffectiveDate(epo1, zo);
                            }

                        }
                        // With OCCUPATION_CODE present, UpdateFjoinByEmpNo is given the current
                        // time as the last update date.
                        if (updateREcords)
                        {
                           
                            EMPPROS_OBJ epo = new EMPPROS_OBJ();
                            epo.EMP_NO = empno;
                            epo.LASTUPDATEDATE = System.DateTime.Now;
                            
                            dalimport.UpdateFjoinByEmpNo(epo, zo);


                        }
                    }
                    // These two calls run for every row on either path, after any termination
                    // handling. They use the empno read from the row, which is empty if no EMP_NO
                    // column was imported.
                    addDAL.UpdateAddressEmailFromEmaployeeByEmpNo(empno, zo);
                    dal.UpdateTerminationDateToNull(empno, zo);

                    if (OPTIONS == 0)
                    {
                        msg += " No Data";
                    }

                    // msg is not reset between rows, so each row's line repeats the messages of
                    // the rows before it.
                    Status += " - " + msg + "\r\n";

                }
                // Reached only when every row finished without an uncaught exception; one commit
                // covers all rows of dt.
                if (OpenOwnTransaction)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // Any uncaught error rolls back every row of this call, and the error text is
                // appended to msg and stored in errobj.
                zo.TransRollback();
                msg += " Error:" + ex.Message;
                errobj.ERROR_MSG1 = msg;
                errobj.ERROR_MSG3 = "1";
            }
            finally
            {
                // CloseDB runs only if the transaction had begun.
                if (OpenOwnTransaction)
                {
                    CloseDB();
                }
            }
            // Status receives msg alone, replacing the per-row lines and labels built above;
            // ImportMultipleTable appends this value.
            Status = msg;
            return errobj;
        }
    }
}
