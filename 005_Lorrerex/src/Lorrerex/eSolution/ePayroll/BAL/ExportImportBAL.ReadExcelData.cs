/*
 * Loads one import header with its logic and detail rows inside a database transaction, finds the
 * input file or folder for each runnable detail, and reads each one into DataTables through the
 * CSV, Excel and text readers. Which file is read depends on DecryptedFileLocation, IsGnuPG,
 * InterfaceCompanies and the customize codes, and any of these may rewrite pheader.PHFileName and
 * Extension before the reader call. Ordinary reads collect in ds and IsGnuPG reads in dsGnuPG, and
 * IsGnuPG decides which set is returned. After reading, each table gets a sheet caption that
 * selects its validator, and all validator output is joined into one validation log. Failures are
 * caught into obj rather than thrown, and the finally block publishes the logs, then commits and
 * closes the connection held in the class field zo.
 */
#region USING

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using EpayrollServiceLibrary;

#endregion

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL : BaseBAL, IExportImportBAL, IDisposable
    {
        #region IExportImportBAL Members

        /// <summary>
        /// Returns dsGnuPG when pheader.IsGnuPG is set and ds otherwise, and either may be null
        /// after the invalid-data trimming below. exporttablename is reallocated here and may be
        /// reallocated again to match the table count. obj receives the run log in ERROR_MSG1 and
        /// the validation text in ERROR_MSG2. On failure it also gets "1" in ERROR_MSG3 and the
        /// full exception text in ERROR_MSG4, so callers must inspect obj because exceptions are
        /// not rethrown.
        /// </summary>
        public DataSet ReadExcellDataAndReturnDataSet(Lorrerex.eSolution.ePayroll.BO.PHeader pheader, ref string[] exporttablename, ref Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            // The server token opens the connection, while the converted business-object token is
            // what the CSV and text readers receive.
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AccessToken accesstokenBO = AccessTokenConvert(accesstoken);

            // Files stays null unless one of the folder branches below lists a directory; the
            // per-detail steps then pick PHFileName out of that listing.
            FileInfo[] Files = null;
            // Most messages are prepended, so the log reads newest first, while file paths and the
            // exception text are appended at the end.
            string log = "";
            string Validationlog = string.Empty;
            string ErrorMessage = string.Empty;

            // ds gathers tables from the ordinary readers across all details. dsGnuPG gathers them
            // only when IsGnuPG is set, and one may be swapped in for the other before captions
            // are built.
            DataSet ds = new DataSet();
            DataSet dsGnuPG = new DataSet();
            // dt is reused for the header, logic and detail loads in turn, so each load replaces
            // the previous rows.
            DataTable dt = new DataTable();

            // zo is an instance field shared with OpenDB, CloseDB and every DAL call; clearing it
            // first means the catch sees null unless this call's OpenDB assigned it.
            zo = null;
            bool isOpen = false;

            // Audit time and user are instance fields set once per call, before any validation
            // runs; interface runs record SYSTEM instead of the token's user.
            AuditDateTime = DateTime.Now;
            if (pheader.IsInterface)
                AuditUser = "SYSTEM";
            else
                AuditUser = accesstoken.User;
            
            try
            {
                // isOpen is set after OpenDB, so the finally block attempts commit and close even
                // when TransBegin fails.
                OpenDB(dbtoken);
                isOpen = true;


                // Every DAL load, delete and validator below is handed zo, so all of them share
                // this one transaction, which the catch rolls back on failure.
                zo.TransBegin();
                // The encryption setting is copied from the token before the first DAL call, so
                // every load and reader uses the same setting.
                zo.IsEncrypt = accesstoken.IsEncrypt;

                isOpen = true;
                Lorrerex.eSolution.ePayroll.DAL.PHeaderDAL pHeaderDAL = new Lorrerex.eSolution.ePayroll.DAL.PHeaderDAL();
                Lorrerex.eSolution.ePayroll.DAL.PDetailDAL pDetailDAL = new Lorrerex.eSolution.ePayroll.DAL.PDetailDAL();
                Lorrerex.eSolution.ePayroll.DAL.PLogicDAL pLogicDAL = new Lorrerex.eSolution.ePayroll.DAL.PLogicDAL();

                // When the header row is missing, the name, flags and PLID keep whatever values
                // pheader already carried, and the logic and detail loads below use those values.
                dt = pHeaderDAL.Load(pheader, zo);

                if (dt.Rows.Count > 0)
                {
                    // PHName loaded here is later searched for the employee, career and recurring
                    // keywords and for the "NVALID" text.
                    pheader.PHName = dt.Rows[0]["PHName"].ToString();                                                                

                    pheader.PHAutomated = Convert.ToBoolean(dt.Rows[0]["PHAutomated"]);
                    if (pheader.PHFileName.Contains("YYYYMMDDHHMM"))
                    {
                        // Each part comes from its own DateTime.Now read. The year is unpadded,
                        // and month, day, hour and minute are left-padded to two digits; for
                        // example month 7, day 3, hour 9 and minute 5 give 07030905 after the
                        // year.
                        pheader.PHFileName = pheader.PHFileName.Replace("YYYYMMDDHHMM", DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0') + DateTime.Now.Day.ToString().PadLeft(2, '0') + DateTime.Now.Hour.ToString().PadLeft(2, '0') + DateTime.Now.Minute.ToString().PadLeft(2, '0'));
                    }
                    pheader.PHRun = Convert.ToBoolean(dt.Rows[0]["PHRUN"]);

                    // The PLID set here is the key the logic load below uses to fetch PLName, and
                    // PLName picks the reader for every detail.
                    pheader.PLogic.PLID = Convert.ToInt32(dt.Rows[0]["PLID"]);

                    // A non-empty DecryptedFileLocation wins over IsGnuPG, and both list only
                    // *.csv files. For IsGnuPG, PHFileName is treated as a folder that holds a
                    // Temp subfolder.
                    if (pheader.DecryptedFileLocation != string.Empty)
                    {
                        DirectoryInfo dir = new DirectoryInfo(pheader.DecryptedFileLocation);

                        Files = dir.GetFiles("*.csv");
                    }
                    else if (pheader.IsGnuPG)
                    {
                        DirectoryInfo dir = new DirectoryInfo(pheader.PHFileName + "\\Temp\\");

                        Files = dir.GetFiles("*.csv");
                    }

                    // For this interface the Temp listing replaces any earlier Files, and the
                    // first *.xls entry becomes the file to read, so PHFileName changes from a
                    // folder path to a file path here.
                    if (pheader.InterfaceCompanies == "Oracle")
                    {                        
                        DirectoryInfo dir = new DirectoryInfo(pheader.PHFileName + "\\Temp\\");

                        // Read All XLS Files
                        Files = dir.GetFiles("*.xls");

                        if (Files.Count() > 0)
                        {
                            pheader.PHFileName = Files[0].FullName;
                            pheader.Extension = ".xls";
                        }
                        else
                        {
                            throw new Exception("Excel file not found.");
                        }
                    }

                    // Here PHFileName itself is the folder, and its first *.txt entry becomes the
                    // file; an empty folder ends the run through the catch.
                    if (pheader.InterfaceCompanies == "PEOPLESOFT")
                    {
                        DirectoryInfo dir = new DirectoryInfo(pheader.PHFileName);

                        // Read All TXT Files
                        Files = dir.GetFiles("*.txt");

                        if (Files.Count() > 0)
                        {
                            pheader.PHFileName = Files[0].FullName;
                            pheader.Extension = ".txt";
                        }
                        else
                        {
                            throw new Exception("Text file not found.");
                        }
                    }

                }

                // PLName from this row drives the reader dispatch and several later table-naming
                // branches; if no row comes back, PLName keeps its earlier value.
                dt = pLogicDAL.LoadSingle(pheader.PLogic, zo);
                if (dt.Rows.Count > 0)
                {
                    pheader.PLogic.PLName = dt.Rows[0]["PLName"].ToString();
                }

                // Each detail row becomes a PDetail appended to pheader.PDetail, and the list
                // order is the index i used for exporttablename below.
                dt = pDetailDAL.LoadInDepth(pheader, zo);

                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        Lorrerex.eSolution.ePayroll.BO.PDetail p = new PDetail(pheader);
                        p.PDID = Convert.ToInt32(dt.Rows[i]["PDID"]);                        
                        p.PDAutomated = Convert.ToBoolean(dt.Rows[i]["PDAutomated"]);
                        p.PDRun = Convert.ToBoolean(dt.Rows[i]["PDRun"]);
                        // The spreadsheet interface always reads the sheet named Sheet1, whatever
                        // table name the detail row stores.
                        if (pheader.InterfaceCompanies == "Oracle")
                            p.PDExternalTableName = "Sheet1";
                        else
                            p.PDExternalTableName = dt.Rows[i]["PDExternalTableName"].ToString();
                        // The condition and its header come from the same joined detail row;
                        // THName is parsed later for the skip flags.
                        p.TCondition.TCID = Convert.ToInt32(dt.Rows[i]["TCID"]);
                        p.TCondition.TCName = dt.Rows[i]["TCName"].ToString();
                        p.TCondition.Value = dt.Rows[i]["Condition"].ToString();
                        p.TCondition.THeader.THID = Convert.ToInt32(dt.Rows[i]["THID"]);
                        p.TCondition.THeader.THName = dt.Rows[i]["THName"].ToString();
                        pheader.PDetail.Add(p);
                    }

                }
                // For these codes PHFileName is a folder whose *.csv files become Files. Only the
                // first test lower-cases the token code; the others compare exact text.
                if (accesstoken.Customize_Company.ToLower() == "ultipro" ||
                accesstoken.Customize_Company == "EVVOVIA" || pheader.InterfaceCompanies == "AMPL" || pheader.CUSTOMIZE_COMPANY == "DALTETRA-C" || pheader.CUSTOMIZE_COMPANY == "VALDERA")
                {
                    DirectoryInfo dir = new DirectoryInfo(pheader.PHFileName);

                    // When the folder does not exist, Files keeps any listing from earlier
                    // branches, and the throw below fires only if that is also null or empty.
                    if (dir.Exists)
                        Files = dir.GetFiles("*.csv");

                    if (Files == null || Files.Length == 0)
                        throw new Exception("No files found inside the folder.");
                }

                // For GARLEMEX every .xls* file is opened, and the last one whose first sheet
                // matches the first detail's table name wins. PDetail[0] must exist here, and
                // XlsFile instances are not disposed.
                if (pheader.InterfaceCompanies == "GARLEMEX")
                {
                    DirectoryInfo dir = new DirectoryInfo(pheader.PHFileName);

                    // Read All XLS Files
                    Files = dir.GetFiles("*.xls*");

                    if (Files.Count() > 0)
                    {
                        foreach (var file in Files)
                        {
                            XlsFile xlsFile = new XlsFile(file.FullName);

                            // Names are compared after trimming and upper-casing, so a detail name
                            // " Sales " matches a sheet named "SALES".
                            if (pheader.PDetail[0].PDExternalTableName.ToUpper().Trim() == xlsFile.GetSheetName(1).ToUpper().Trim())
                            {
                                pheader.PHFileName = file.FullName;
                                pheader.Extension = ".xls";
                            }

                        }
                    }
                    else
                    {
                        throw new Exception("Excel file not found.");
                    }
                }

                // Copies the customize code into InterfaceCompanies so that later
                // InterfaceCompanies checks also take the GARLEMEX path.
                if (pheader.CUSTOMIZE_COMPANY == "GARLEMEX")
                    pheader.InterfaceCompanies = "GARLEMEX";

                int itemcounter = 0;

                // dtExEmp is filled by the Excel and CSV-sequence readers through ref and is then
                // passed to most of the validators below.
                DataTable dtExEmp = new DataTable();

                // There is one slot per detail, filled by index i through ref by each reader;
                // skipped details leave their slot null.
                exporttablename = new string[pheader.PDetail.Count];

                log = "Running PHName:" + pheader.PHName + " With PLName:" + pheader.PLogic.PLName + System.Environment.NewLine + log;

                // count and countGnuPG are passed by ref to every reader call, so their values
                // carry over from one detail to the next instead of restarting.
                int count = 0;
                int countGnuPG = 0;

                for (int i = 0; i < pheader.PDetail.Count; i++)
                {
                    // THName may hold several pipe-separated flags; for example
                    // "EMP|skip-validation" sets SkipValidation. Flags are read before the PDRun
                    // test, so a detail that is not run can still set them, and once set they stay
                    // set for the whole call.
                    var skipVal = pheader.PDetail[i].TCondition.THeader.THName.Trim().Split('|');
                    if (skipVal.Length > 0)
                    {
                        for (int e = 0; e < skipVal.Length; e++)
                        {
                            if (skipVal[e].ToString().ToLower().Trim() == "skip-validation")
                                pheader.SkipValidation = true;
                            else if (skipVal[e].ToString().ToLower().Trim() == "skip-invalid-data")
                                pheader.SkipInvalidData = true;
                        }
                    }

                    // A detail with PDRun false reads no file and leaves its export name null.
                    if (!Convert.ToBoolean(pheader.PDetail[i].PDRun))
                        continue;

                    // With IsGnuPG, each detail picks its own file from the Temp listing. Two
                    // codes just take the first CSV, while the next list of codes matches the
                    // detail's table name as a substring of a file name.
                    if (pheader.IsGnuPG && (Files.Length > 0))
                    {
                        if (pheader.CUSTOMIZE_COMPANY == "BRIDANOR" || pheader.CUSTOMIZE_COMPANY == "DRANOTRO")
                        {
                            pheader.PHFileName = Files.First().FullName;
                            pheader.Extension = ".csv";
                        }
                        else if (pheader.CUSTOMIZE_COMPANY == "ZALSAZO" || pheader.InterfaceCompanies == "MOS" || pheader.InterfaceCompanies == "PELBENOR" || pheader.InterfaceCompanies == "EVTAVIK")
                        {
                            string filename = pheader.PDetail[i].PDExternalTableName;

                            if (filename.Contains("{YYYYMMDD}"))
                            {
                                // For example, a table name "PAY_{YYYYMMDD}" becomes "PAY_"
                                // followed by today's date in yyyyMMdd form before it is matched
                                // against file names.
                                filename = filename.Replace("{YYYYMMDD}", DateTime.Now.ToString("yyyyMMdd"));
                            }

                            if (Files.Any(file => file.Name.Contains(filename)))
                            {
                                pheader.PHFileName = Files.First(file => file.Name.Contains(filename)).FullName;
                                pheader.Extension = ".csv";
                                log = log + "The File Path : " + pheader.PHFileName + "\r\n";
                            }
                            else
                            {
                                // When no file matches, this detail is skipped with no error and
                                // no log entry, and its export name stays null.
                                continue;
                            }
                        }
                        else
                            pheader.PHFileName = Files.Where(file => file.Name.Contains(pheader.PDetail[i].PDExternalTableName)).First().FullName;
                    }

                    //SPECIFIC CUSTOMISE FOR gSITE with file specify similar folder
                    if (accesstoken.Customize_Company.ToLower() == "ultipro" ||
                        accesstoken.Customize_Company == "EVVOVIA" || pheader.InterfaceCompanies == "AMPL" || pheader.CUSTOMIZE_COMPANY == "DALTETRA-C" || pheader.CUSTOMIZE_COMPANY == "VALDERA")
                    {
                        // The detail's table name must appear in some file name from the folder
                        // listing; otherwise the run stops, with that name shown in brackets.
                        if ((Files != null) && (Files.Length > 0))
                            if (Files.Any(x => x.Name.Contains(pheader.PDetail[i].PDExternalTableName)))
                            {
                                pheader.PHFileName = Files.First(file => file.Name.Contains(pheader.PDetail[i].PDExternalTableName)).FullName;
                                pheader.Extension = ".csv";
                                log = log + "The File Path : " + pheader.PHFileName + "\r\n";
                            }
                            else
                            {
                                throw new Exception("File not found. [" + pheader.PDetail[i].PDExternalTableName + "]");
                            }
                    }

                    // With a decrypted folder, the file is chosen first by a keyword in PHName
                    // (employee, career or recurring) and then by a fixed fragment in the file
                    // name, tried in order. PHFileName is cleared first so that the absence of any
                    // match can be detected below.
                    if (pheader.DecryptedFileLocation != string.Empty)
                    {
                        if ((Files != null) && (Files.Length > 0))
                        {
                            pheader.PHFileName = "";

                            if (pheader.PHName.ToLower().Contains("employee"))
                            {
                                if (Files.Any(x => x.Name.ToLower().Contains("sg_wd_400_masterdata")))
                                {
                                    pheader.PHFileName = Files.First(file => file.Name.ToLower().Contains("sg_wd_400_masterdata")).FullName;
                                    pheader.Extension = ".csv";
                                }
                                else if (Files.Any(x => x.Name.ToLower().Contains("norvevo_master")))
                                {
                                    // The fallback tests Contains on the fragment, but First then
                                    // needs the name to start with the trimmed, lower-cased
                                    // CompanyKey and an underscore. When only files without that
                                    // prefix exist, First throws InvalidOperationException.
                                    pheader.PHFileName = Files.First(file => file.Name.ToLower().StartsWith(accesstoken.CompanyKey.ToLower().Trim() + "_norvevo_master")).FullName;
                                    pheader.Extension = ".csv";
                                }
                            }
                            else if (pheader.PHName.ToLower().Contains("career"))
                            {
                                if (Files.Any(x => x.Name.ToLower().Contains("sg_wd_400_careerprogression")))
                                {
                                    var matches = Files.Where(file => file.Name.ToLower().Contains("sg_wd_400_careerprogression"));
                                    // First searches the already-filtered matches with the same
                                    // test, so it returns the first matching file in the listing.
                                    pheader.PHFileName = matches.First(file => file.Name.ToLower().Contains("sg_wd_400_careerprogression")).FullName;
                                    pheader.Extension = ".csv";
                                }
                                else if (Files.Any(x => x.Name.ToLower().Contains("norvevo_career")))
                                {
                                    pheader.PHFileName = Files.First(file => file.Name.ToLower().StartsWith(accesstoken.CompanyKey.ToLower().Trim() + "_norvevo_career")).FullName;
                                    pheader.Extension = ".csv";
                                }
                            }
                            else if (pheader.PHName.ToLower().Contains("recurring"))
                            {
                                if (Files.Any(x => x.Name.ToLower().Contains("sg_wd_400_recurringallowance")))
                                {
                                    pheader.PHFileName = Files.First(file => file.Name.ToLower().Contains("sg_wd_400_recurringallowance")).FullName;
                                    pheader.Extension = ".csv";
                                }
                                else if (Files.Any(x => x.Name.ToLower().Contains("norvevo_career")))
                                {
                                    pheader.PHFileName = Files.First(file => file.Name.ToLower().StartsWith(accesstoken.CompanyKey.ToLower().Trim() + "_norvevo_career")).FullName;
                                    pheader.Extension = ".csv";
                                }
                            }

                            // Reached when PHName holds none of the keywords or no file matched;
                            // the detail's table name goes into the message.
                            if (pheader.PHFileName == string.Empty)
                            {
                                throw new Exception("File not found. [" + pheader.PDetail[i].PDExternalTableName + "]");
                            }
                        }
                    }

                    // Each detail's condition and table name are prepended, so the newest detail
                    // appears at the top of the log.
                    log = "Running TCID:" + pheader.PDetail[i].TCondition.TCID + " With ExternalTableName:" + pheader.PDetail[i].PDExternalTableName + System.Environment.NewLine + log;

                    // Dispatch goes by substrings of the upper-cased PLName, tested in order, so a
                    // name holding both CSVIMPORT and EMPLOYEE uses the CSV-sequence reader. A
                    // .csv Extension set by the file selection above also routes to CSVBAL,
                    // whatever the logic name.
                    if (pheader.PLogic.PLName.ToString().ToUpper().Contains("CSVIMPORT"))
                    {
                        // The reader gets ds by ref and also returns it, so this detail's table
                        // joins the same set as the tables from earlier details.
                        ds = ImportCsvByColumnSequence(pheader.PDetail[i], ref ds, ref log, ref exporttablename[i], ref count, ref dtExEmp, false);
                        
                    }
                    else if (pheader.PLogic.PLName.ToString().ToUpper().Contains("FILEIMPORT") || pheader.Extension.ToLower() == ".csv")
                    {
                        // CSVBAL is built on zo, so its database work runs inside this call's
                        // transaction.
                        CSVBAL mCSVBAL = new CSVBAL(zo);

                        if (pheader.IsGnuPG)
                        {
                            //For VALDERA, we define main datatable is DS (EMPLOYEE), EMPIMMIGRATION, EMPMISC
                            //However in CSV, data is only 1 file and 1 file only.
                            //Hence, to maintain current program logic, we create a temp DT to store dt from csv.
                            ds = new DataSet();
                            // ds is reset on every IsGnuPG detail and this detail's table lands in
                            // tDt. Through ref, the reader may also add tables to dsGnuPG and
                            // append to Validationlog.
                            DataTable tDt = new DataTable();
                            if (mCSVBAL.ProcessCSVFileTable(pheader.PDetail[i], ref tDt, ref exporttablename[i], ref count, ref countGnuPG, accesstokenBO, ref dsGnuPG, ref Validationlog) == 0)
                            {
                                log = "No Data" + Environment.NewLine + log;
                            }
                            else
                            {
                                log = "Data From CSV Template Collected" + Environment.NewLine + log;
                                itemcounter++;
                            }

                            // tDt is added only when the reader left dsGnuPG empty, so once one
                            // table is in that set, later details' tDt tables are not added here.
                            if (dsGnuPG.Tables.Count < 1)
                            {
                                // BRIDANOR allowance rows get fixed IS_PCB "A" and IS_PAY_MONTHLY
                                // "T" columns. Caption "char" is kept alongside the string type.
                                if (exporttablename[i] == "EMP_ALW" && pheader.CUSTOMIZE_COMPANY == "BRIDANOR")
                                {
                                    DataColumn col = new DataColumn("IS_PCB", typeof(string));
                                    col.Caption = "char";
                                    tDt.Columns.Add(col);

                                    DataColumn col2 = new DataColumn("IS_PAY_MONTHLY", typeof(string));
                                    col2.Caption = "char";
                                    tDt.Columns.Add(col2);
                                    foreach (DataRow dr in tDt.Rows)
                                    {
                                        dr["IS_PCB"] = "A";
                                        dr["IS_PAY_MONTHLY"] = "T";
                                    }
                                }

                                // BRIDANOR keeps the export name as the table name, while other
                                // codes get the detail index; for example detail 2 becomes
                                // "Table2".
                                if (pheader.CUSTOMIZE_COMPANY == "BRIDANOR")
                                    tDt.TableName = exporttablename[i];
                                else
                                    tDt.TableName = "Table" + i;
                                // A copy of tDt is added, and tDt itself stays outside the set.
                                dsGnuPG.Tables.Add(tDt.Copy());
                            }
                        }
                        else
                        {
                            DataTable tDt = new DataTable();
                            // Without IsGnuPG the reader adds its table to ds, which grows across
                            // details; tDt is only a scratch table for this call.
                            if (mCSVBAL.ProcessCSVFileTable(pheader.PDetail[i], ref ds, ref exporttablename[i], ref count, ref tDt, accesstokenBO) == 0)
                            {
                                log = "No Data" + Environment.NewLine + log;
                            }
                            else
                            {
                                log = "Data From CSV Template Collected" + Environment.NewLine + log;
                                itemcounter++;
                            }

                            if (ds != null)
                            {
                                // The extra allowance columns go on ds.Tables[0], the first table
                                // in the accumulated set, while the name test uses this detail's
                                // export name.
                                if (ds.Tables[0].Rows.Count > 0)
                                {
                                    if (exporttablename[i] == "EMP_ALW" && pheader.CUSTOMIZE_COMPANY == "BRIDANOR")
                                    {
                                        DataColumn col = new DataColumn("IS_PCB", typeof(string));
                                        col.Caption = "char";
                                        ds.Tables[0].Columns.Add(col);

                                        DataColumn col2 = new DataColumn("IS_PAY_MONTHLY", typeof(string));
                                        col2.Caption = "char";
                                        ds.Tables[0].Columns.Add(col2);
                                        foreach (DataRow dr in ds.Tables[0].Rows)
                                        {
                                            dr["IS_PCB"] = "A";
                                            dr["IS_PAY_MONTHLY"] = "T";
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (pheader.PLogic.PLName.ToString().ToUpper().Contains("EMPLOYEE"))
                    {
                        // The employee, history and exchange-rate logic names all use the same
                        // Excel reader. A zero return is logged as No Data, and any other value
                        // counts as collected.
                        if (ProcessExcelFileTable(pheader.PDetail[i], ref ds, ref log, ref exporttablename[i], ref count, ref dtExEmp) == 0)
                        {
                            log = "No Data" + Environment.NewLine + log;
                        }
                        else
                        {
                            log = "Data Collected" + Environment.NewLine + log;
                            itemcounter++;
                        }
                    }
                    else if (pheader.PLogic.PLName.ToString().ToUpper().Contains("HISTORY"))
                    {
                        if (ProcessExcelFileTable(pheader.PDetail[i], ref ds, ref log, ref exporttablename[i], ref count, ref dtExEmp) == 0)
                        {
                            log = "No Data" + Environment.NewLine + log;
                        }
                        else
                        {
                            log = "Data Collected" + Environment.NewLine + log;
                            itemcounter++;
                        }
                    }
                    else if (pheader.PLogic.PLName.ToString().ToUpper().Contains("EXRATE"))
                    {
                        if (ProcessExcelFileTable(pheader.PDetail[i], ref ds, ref log, ref exporttablename[i], ref count, ref dtExEmp) == 0)
                        {
                            log = "No Data" + Environment.NewLine + log;
                        }
                        else
                        {
                            log = "Data Collected" + Environment.NewLine + log;
                            itemcounter++;
                        }
                    }
                    else if (pheader.PLogic.PLName.ToString().ToUpper() == "PEOPLESOFT IMPORT")
                    {
                        DataTable tDt = new DataTable();
                        // The exact text-import logic name uses the text reader on the .txt file
                        // picked earlier.
                        if (ProcessPeoplesoftFile(pheader.PDetail[i], ref ds, ref exporttablename[i], ref count, ref tDt, accesstokenBO) == 0)
                        {
                            log = "No Data" + Environment.NewLine + log;
                        }
                        else
                        {
                            log = "Data From CSV Template Collected" + Environment.NewLine + log;
                            itemcounter++;
                        }
                    }
                }

                // dsCount counts the tables kept in the final set; it sizes the caption array and
                // bounds the validation loop.
                int dsCount = 0;

                if (pheader.InterfaceCompanies == "Oracle")
                {
                    // exporttablename is rebuilt to match table positions, because a reader may
                    // add a different number of tables than there were details.
                    exporttablename = new string[ds.Tables.Count];

                    for (int i = 0; i < ds.Tables.Count; i++)
                    {
                        if (ds.Tables[i] != null)
                        {
                            dsCount++;
                            exporttablename[i] = ds.Tables[i].TableName;
                        }
                    }
                }
                else if ((pheader.InterfaceCompanies == "ITSO") ||
                    ((pheader.CUSTOMIZE_COMPANY == "DRANOTRO") ||
                    (pheader.CUSTOMIZE_COMPANY == "ZALSAZO") || 
                    (pheader.CUSTOMIZE_COMPANY == "EVVOVIA") ||
                    (pheader.InterfaceCompanies == "MOS") ||
                    (pheader.InterfaceCompanies == "AMPL") ||
                    (pheader.InterfaceCompanies == "DALTETRA") ||
                    (pheader.InterfaceCompanies == "PELBENOR")) &&
                    !(dsGnuPG.Tables.Count <= 1 && ds.Tables.Count <= 1) ||
                    pheader.PLogic.PLName.ToString().ToUpper() == "PEOPLESOFT IMPORT")
                {
                    // This block is reached for "ITSO" and for the exact text-import logic name
                    // whatever the table count, because && binds tighter than ||. The codes listed
                    // between them qualify only when ds or dsGnuPG holds more than one table. With
                    // IsGnuPG the tables read are in dsGnuPG, so that set is the one named and
                    // validated.
                    if (pheader.IsGnuPG)
                        ds = dsGnuPG;

                    exporttablename = new string[ds.Tables.Count];

                    for (int i = 0; i < ds.Tables.Count; i++)
                    {
                        if (ds.Tables[i] != null)
                        {
                            dsCount++;
                            exporttablename[i] = ds.Tables[i].TableName;
                        }
                    }
                }
                else if (pheader.PLogic.PLName.ToString().ToUpper().Contains("CSVIMPORT"))
                {                    
                    // CSV-sequence runs also take their names from table positions, because that
                    // reader can produce several tables.
                    exporttablename = new string[ds.Tables.Count];

                    for (int i = 0; i < ds.Tables.Count; i++)
                    {
                        if (ds.Tables[i] != null)
                        {
                            dsCount++;
                            exporttablename[i] = ds.Tables[i].TableName;
                        }
                    }
                }
                else
                {
                    // In this fallback exporttablename keeps one slot per detail, so the captions
                    // below pair table i with detail i. Only some IsGnuPG codes switch to dsGnuPG
                    // here.
                    if (pheader.IsGnuPG && (pheader.CUSTOMIZE_COMPANY == "BRIDANOR" || pheader.CUSTOMIZE_COMPANY == "ZALSAZO" || pheader.InterfaceCompanies == "MOS" || pheader.InterfaceCompanies == "PELBENOR" || pheader.InterfaceCompanies == "EVTAVIK"))
                        ds = dsGnuPG;

                    for (int i = 0; i < ds.Tables.Count; i++)
                    {
                        if (ds.Tables[i] != null)
                        {
                            dsCount++;
                        }
                    }
                }

                // Create sheet name
                string[] SheetCaption = new string[dsCount];

                // SheetCounter packs captions over non-null tables. The CALDAVIO branch indexes by
                // table position instead, and the two only agree when no table is null.
                int SheetCounter = -1;

                // Each caption selects a validator in the loop that follows. Except under
                // CALDAVIO, captions come from exporttablename rather than from the tables' own
                // names.
                for (int i = 0; i < ds.Tables.Count; i++)
                {
                    if (ds.Tables[i] != null)
                    {
                        SheetCounter = SheetCounter + 1;

                        if (accesstoken.Customize_Company == "CALDAVIO")
                            SheetCaption[i] = ds.Tables[i].TableName;
                        else
                            SheetCaption[SheetCounter] = exporttablename[i];
                    }
                }

                // hasEmployeeTable marks a multi-table import that includes EMPLOYEE, and it
                // suppresses the separate EMP_BNK bank check for the spreadsheet interface below.
                if (ds.Tables.Count > 1 && ds.Tables.Contains("EMPLOYEE"))
                {
                    pheader.hasEmployeeTable = true;
                }

                // Tables with no rows are skipped entirely, so they get no added columns and run
                // no validator. Each caption is trimmed and upper-cased before it is matched.
                for (int i = 0; i < dsCount; i++)
                {
                    if (ds.Tables[i].Rows.Count > 0)
                    {
                        if (pheader.SkipInvalidData)
                        {                            
                            // When invalid rows are skipped instead of failing the import, per-row
                            // messages go in the ValidationMessage column, and IsNew on EMPLOYEE
                            // feeds the child-row marking after this loop.
                            if (!ds.Tables[i].Columns.Contains("ValidationMessage"))
                            {
                                ds.Tables[i].Columns.Add("ValidationMessage", typeof(string));
                            }

                            if (pheader.SkipInvalidData)
                            {
                                if (ds.Tables[i].TableName == "EMPLOYEE")
                                    ds.Tables[i].Columns.Add("IsNew", typeof(bool));
                            }
                        }

                        // For this code the four bank columns are dropped from the employee table
                        // before validation, so the bank-account check further down finds no
                        // BANK_AC_NO and does not run.
                        if (pheader.CUSTOMIZE_COMPANY.ToUpper() == "AMPL" && SheetCaption[i].ToUpper().Trim() == "EMPLOYEE")
                        {
                            string[] toBeRemoved = new string[] { "ER_BANK_CODE", "BANK_ID", "BANK_BRANCH_CODE", "BANK_AC_NO" };

                            foreach (string x in toBeRemoved)
                            {
                                if (ds.Tables[i].Columns.Contains(x))
                                    ds.Tables[i].Columns.Remove(x);
                            }
                        }
                        if (SheetCaption[i].ToUpper().Trim() == "P_HTRX")
                        {
                            // Pay-history validation receives only pheader, the table and zo; like
                            // every validator here, it returns text that is appended to
                            // Validationlog.
                            Validationlog = Validationlog + ValidateImportPayHistory(pheader, ds.Tables[i], zo);
                        }

                        if (SheetCaption[i].ToUpper().Trim() == "EMPLOYEE")
                        {
                            // Singapore bank rows: a blank branch code is filled as "000" for CASH
                            // or CHEQ, and a blank BRIDANOR bank defaults to CHEQ/000. Then any
                            // branch shorter than three characters is left-padded, for example "7"
                            // becomes "007".
                            if (((pheader.COUNTRY == "SINGAPORE")) && ds.Tables[i].Columns.Contains("BANK_ID") && ds.Tables[i].Columns.Contains("BANK_BRANCH_CODE"))
                            {
                                foreach (DataRow dr in ds.Tables[i].Rows)
                                {
                                    if (pheader.CUSTOMIZE_COMPANY == "BRIDANOR" && string.IsNullOrEmpty(dr["BANK_ID"].ToString()))
                                    {
                                        dr.SetField<string>("BANK_ID", "CHEQ");
                                        dr.SetField<string>("BANK_BRANCH_CODE", "000");
                                    }
                                    else if ((dr["BANK_ID"].ToString().Trim().ToUpper() == "CASH" || dr["BANK_ID"].ToString().Trim().ToUpper() == "CHEQ") && string.IsNullOrEmpty(dr["BANK_BRANCH_CODE"].ToString()))
                                        dr.SetField<string>("BANK_BRANCH_CODE", "000");

                                    if (dr["BANK_BRANCH_CODE"].ToString().Trim().Length < 3)
                                    {
                                        dr["BANK_BRANCH_CODE"] = dr["BANK_BRANCH_CODE"].ToString().Trim().PadLeft(3, '0');
                                    }
                                }
                            }
                            else if (pheader.CUSTOMIZE_COMPANY == "VALDERA" && ds.Tables[i].Columns.Contains("BANK_ID") && ds.Tables[i].Columns.Contains("BANK_BRANCH_CODE"))
                            {
                                // A blank BANK_ID gets CHEQ and 000 here, but no padding of short
                                // branch codes follows, unlike the Singapore branch.
                                foreach (DataRow dr in ds.Tables[i].Rows)
                                {
                                    if (string.IsNullOrEmpty(dr["BANK_ID"].ToString()))
                                    {
                                        dr.SetField<string>("BANK_ID", "CHEQ");
                                        dr.SetField<string>("BANK_BRANCH_CODE", "000");
                                    }
                                }
                            }

                            // ZENNETOR clears this user's earlier history-import rows inside the
                            // same transaction before validating.
                            if (accesstoken.Customize_Company == "ZENNETOR")
                            {
                                HistoryImportDAL mDAL = new HistoryImportDAL();
                                HistoryImport mBO = new HistoryImport();
                                mBO.USERID = accesstoken.User;

                                mDAL.DeleteByUserId(mBO, zo);
                            }

                            // ValidateImportEmployee receives the token's country rather than
                            // pheader.COUNTRY. It sees the rows after any bank defaults above have
                            // been written.
                            Validationlog = Validationlog + ValidateImportEmployee(pheader, ds.Tables[i], dtExEmp, accesstoken.Country, zo);

                            if (pheader.InterfaceCompanies != "Oracle")
                            {
                                // When BANK_AC_NO is present, BANK_ID and BANK_BRANCH_CODE must
                                // also be columns. Only then is ValidateUpdateBankAccountNumber
                                // called, and its result replaces ErrorMessage rather than
                                // appending to it.
                                if (pheader.CUSTOMIZE_COMPANY.ToUpper().Trim() != "DRABENO")
                                {                                   
                                    // to avoid casting error when Bank account no column is missing
                                    Boolean isError = false;
                                    if (ds.Tables[i] != null && ds.Tables[i].Rows.Count > 0)
                                    { 
                                        if(ds.Tables[i].Columns.Contains("BANK_AC_NO"))
                                        {
                                            if (!ds.Tables[i].Columns.Contains("BANK_ID"))
                                            {
                                                ErrorMessage += "\r\nBank ID column is missing in Import file.";
                                                isError = true;
                                            }

                                            if (!ds.Tables[i].Columns.Contains("BANK_BRANCH_CODE"))
                                            {
                                                ErrorMessage += "\r\nBank branch column is missing in Import file.";
                                                isError = true;
                                            }
                                            if (!isError)
                                                ErrorMessage = ValidateUpdateBankAccountNumber(pheader, ds.Tables[i], dtExEmp, accesstoken.Country, zo);

                                            // The substring test is case-sensitive, so a PHName
                                            // such as "EMP INVALID" matches while "Emp Invalid"
                                            // does not.
                                            if (isError && (pheader.CUSTOMIZE_COMPANY == "ZALSAZO" || pheader.InterfaceCompanies == "PELBENOR") && pheader.PHName.Contains("NVALID"))
                                                pheader.ERROR_MSG += "\r\nBank column is missing in Import file.";
                                        }
                                    }
                                    
                                }
                                // ErrorMessage is declared for the whole call, so whatever it
                                // holds at this point is added under the bank-account heading.
                                if (ErrorMessage != string.Empty)
                                    Validationlog = Validationlog + "\r\n\r\n--------------------------------\r\nEmployee Bank Default account Validation\r\n=============================\r\n" + ErrorMessage;
                            }
                        }

                        // Bank rows from the spreadsheet interface are checked by ValidatBankInfo
                        // only when the import has no EMPLOYEE table alongside other tables.
                        if (pheader.InterfaceCompanies == "Oracle" && SheetCaption[i].ToUpper().Trim() == "EMP_BNK" && !pheader.hasEmployeeTable)
                        {
                            ErrorMessage = ValidatBankInfo(pheader, ds.Tables[i], dtExEmp, accesstoken.Country, zo);

                            if (ErrorMessage != string.Empty)
                                Validationlog = Validationlog + "\r\n\r\n--------------------------------\r\nEmployee Bank Validation\r\n=============================\r\n" + ErrorMessage;
                        }

                        if (SheetCaption[i].ToUpper().Trim() == "EMP_PROS" && pheader.InterfaceCompanies != "Oracle")
                        {
                            if (accesstoken.Customize_Company == "ZENNETOR")
                            {
                                // This is the same per-user history delete as for EMPLOYEE, so an
                                // import holding both tables runs it twice within the transaction.
                                HistoryImportDAL mDAL = new HistoryImportDAL();
                                HistoryImport mBO = new HistoryImport();
                                mBO.USERID = accesstoken.User;

                                mDAL.DeleteByUserId(mBO, zo);
                            }
                            // CUSTOMIZE_COMPANY is overwritten from the token before
                            // ValidateEmpProsRecord runs. Every later CUSTOMIZE_COMPANY test in
                            // this call sees the new value, including the tests on tables after
                            // this one.
                            pheader.CUSTOMIZE_COMPANY = accesstoken.Customize_Company;
                            Validationlog = Validationlog + ValidateEmpProsRecord(pheader, ds.Tables[i], dtExEmp, zo);
                        }
                        
                        if (SheetCaption[i].ToUpper().Trim() == "EMP_PAYITEM_MY")
                        {
                            Validationlog = Validationlog + ValidateEmpPayItems(pheader, ds.Tables[i], dtExEmp, zo);
                        }

                        if (SheetCaption[i].ToUpper().Trim() == "EMP_ALW")
                        {

                            // A separator heading is added only when earlier validators already
                            // wrote text, which sets the allowance section apart from that text.
                            if (Validationlog != string.Empty)
                            {
                                Validationlog = Validationlog + "===================\r\n\r\n" + "===============Employee Allowance=======================\r\n";
                                Validationlog = Validationlog + ValidateEmpAlw(pheader, ds.Tables[i], dtExEmp, zo);
                            }
                            else
                                Validationlog = Validationlog + ValidateEmpAlw(pheader, ds.Tables[i], dtExEmp, zo);
                        }

                        if (SheetCaption[i].ToUpper().Trim() == "EMPMISC")
                        {
                            Validationlog = Validationlog + ValidateEmpMisc(pheader, ds.Tables[i], dtExEmp, zo);
                        }
                        if (SheetCaption[i].ToUpper().Trim() == "IRDX8A")
                        {
                            Validationlog = Validationlog + ValidateIRDX8A(pheader, ds.Tables[i], dtExEmp, zo);
                        }
                        if (SheetCaption[i].ToUpper().Trim() == "APPD8B")
                        {
                            Validationlog = Validationlog + ValidateApp8B(pheader, ds.Tables[i], dtExEmp, zo);
                        }
                        if (SheetCaption[i].ToUpper().Trim() == "CODE")
                        {
                            // The code and allowance-code validators are not handed zo, unlike
                            // most of the others.
                            Validationlog = Validationlog + ValidateCode(pheader, ds.Tables[i], dtExEmp);
                        }
                        if (SheetCaption[i].ToUpper().Trim() == "ALLOWNCE")
                        {
                            Validationlog = Validationlog + ValidateAllowanceCode(pheader, ds.Tables[i], dtExEmp);
                        }
                        if (SheetCaption[i].ToUpper().Trim() == "EMPLOYMT" && pheader.InterfaceCompanies != "Oracle")
                        {
                            Validationlog = Validationlog + ValidateEmployment(pheader, ds.Tables[i], dtExEmp, zo);
                        }
                        if (SheetCaption[i].ToUpper().Trim() == "FAMILY")
                        {                            
                            Validationlog = Validationlog + ValidateFamily(pheader, ds.Tables[i], dtExEmp, zo);                            
                        }
                        if (SheetCaption[i].ToUpper().Trim() == "EXRATE")
                        {
                            Validationlog = Validationlog + ValidateEXRATE(pheader, ds.Tables[i], dtExEmp);
                        }
                        if (SheetCaption[i].ToUpper().Trim() == "LEV_BEF_SCHEME")
                        {
                            Validationlog = Validationlog + ValidateLeaveBenefit(pheader, ds.Tables[i], dtExEmp, zo);
                        }
                        if (SheetCaption[i].ToUpper().Trim() == "IR8A_ADJ")
                        {
                            Validationlog = Validationlog + ValidateIR8A_ADJ(pheader, ds.Tables[i], dtExEmp, zo);
                        }
                        if (SheetCaption[i].ToUpper().Trim() == "EMP_TAXREF_MY")
                        {
                            // These tax validators get ds by ref together with the table name, so
                            // they can change the set that this loop is still indexing.
                            Validationlog = Validationlog + ValidateTP1(pheader, ref ds, ds.Tables[i].TableName, dtExEmp, zo);
                        }
                        if (SheetCaption[i].ToUpper().Trim() == "EMPTP2")
                        {
                            Validationlog = Validationlog + ValidateTP2(pheader, ref ds, ds.Tables[i].TableName, accesstoken.User, dtExEmp, zo);
                        }
                        if (SheetCaption[i].ToUpper().Trim() == "TAXCAL_F")
                        {
                            Validationlog = Validationlog + ValidateTP3(pheader, ref ds, ds.Tables[i].TableName, accesstoken.User, dtExEmp, zo);
                        }
                        if (SheetCaption[i].ToUpper().Trim() == "EMP_CLD")
                        {
                            // The RES token code passes true as the last argument, and every other
                            // code passes false.
                            if (accesstoken.Customize_Company == "RES")
                                Validationlog = Validationlog + ValidateEmpCld(pheader, ds.Tables[i], dtExEmp, zo, true);
                            else
                                Validationlog = Validationlog + ValidateEmpCld(pheader, ds.Tables[i], dtExEmp, zo, false);
                        }
                        if (SheetCaption[i].ToUpper().Trim() == "COSTCTR")
                        {
                            Validationlog = Validationlog + ValidateCostCenter(pheader, ds.Tables[i], dtExEmp, zo);
                        }
                        if (SheetCaption[i].ToUpper().Trim() == "P_HTRX_REMARK")
                        {
                            Validationlog = Validationlog + ValidatePayItemsImportRemarks(pheader, ds.Tables[i], dtExEmp, zo);
                        }
                        if (SheetCaption[i].ToUpper().Trim() == "GLHEADER_NEW")
                        {
                            Validationlog = Validationlog + ValidateGLSetupImport(pheader, ds.Tables[i], dtExEmp, zo);
                        }
                        if (SheetCaption[i].ToUpper().Trim() == "ADDRESSES")
                        {
                            Validationlog = Validationlog + ValidateAddressImport(pheader, ds.Tables[i], dtExEmp, zo);
                        }
                        if(SheetCaption[i].ToUpper().Trim() == "EMP_BNK")
                        {
                            Validationlog = Validationlog + ValidateEmpBank(pheader, ds.Tables[i], dtExEmp, zo);
                        }

                        // For MOS, each table with rows also gets a data-type check keyed by its
                        // caption.
                        if ((pheader.InterfaceCompanies == "MOS") && (ds.Tables[i].Rows.Count > 0))
                        {
                            Validationlog = Validationlog + ValidateDataTableDataTypes(ds.Tables[i], SheetCaption[i], zo);
                        }
                    }
                }

                // After all validation, rows in EMPMISC and EMPLOYMT are marked when their
                // employee failed validation as a new employee, so that later updates for them can
                // be skipped.
                if (pheader.SkipInvalidData)
                {
                    // Flag misc rows if employee insertion failed
                    if (ds.Tables.Contains("EMPMISC") && ds.Tables.Contains("EMPLOYEE"))
                    {
                        foreach (DataRow dr in ds.Tables["EMPLOYEE"].Rows)
                        {
                            // EMPLOYEE must carry a ValidationMessage column here; the loop above
                            // adds it only when that table had rows.
                            var EMP_NO = dr["EMP_NO"].ToString().Trim();
                            var validMsg = dr["ValidationMessage"].ToString().Trim();
                            var IsNew = false;

                            if (ds.Tables["EMPLOYEE"].Columns.Contains("IsNew"))
                                IsNew = Convert.ToBoolean(dr["IsNew"]);

                            if (!string.IsNullOrEmpty(validMsg))
                            {
                                // Quotes are doubled for the filter expression, so an EMP_NO such
                                // as AB'12 becomes 'AB''12'.
                                DataRow[] rows = ds.Tables["EMPMISC"].Select("EMP_NO = '" + EMP_NO.Replace("'", "''") + "'");
                                // Only new employees cause child rows to be marked; a failed
                                // update of an existing employee leaves its child rows alone.
                                if (IsNew)
                                {
                                    foreach (var drChild in rows)
                                    {
                                        DataRow dritem = drChild;
                                        // A DBNull message becomes empty text in the
                                        // concatenation, so the first note starts with a line
                                        // break.
                                        dritem["ValidationMessage"] += "\r\n" + EMP_NO + " - Insert Employee fail. Skip Update";
                                    }
                                }
                            }
                        }
                    }


                    // Flag employment rows if employee insertion failed
                    if (ds.Tables.Contains("EMPLOYMT") && ds.Tables.Contains("EMPLOYEE"))
                    {
                        // Employment rows get the same marking, in a separate pass over the
                        // employee table.
                        foreach (DataRow dr in ds.Tables["EMPLOYEE"].Rows)
                        {
                            var EMP_NO = dr["EMP_NO"].ToString().Trim();
                            var validMsg = dr["ValidationMessage"].ToString().Trim();
                            var IsNew = false;

                            if (ds.Tables["EMPLOYEE"].Columns.Contains("IsNew"))
                                IsNew = Convert.ToBoolean(dr["IsNew"]);

                            if (!string.IsNullOrEmpty(validMsg))
                            {
                                DataRow[] rows = ds.Tables["EMPLOYMT"].Select("EMP_NO = '" + EMP_NO.Replace("'", "''") + "'");
                                if (IsNew)
                                {
                                    foreach (var drChild in rows)
                                    {
                                        DataRow dritem = drChild;
                                        dritem["ValidationMessage"] += "\r\n" + EMP_NO + " - Insert Employee fail. Skip Update";
                                    }
                                }
                            }
                        }
                    }
                }

                // For ZALSAZO invalid-data jobs, the first table and the others are cut down to
                // employees present in both. A first-table row is dropped when it is absent from
                // any other table, or when it has no EMP_NO. If nothing survives, ds becomes null.
                if (pheader.CUSTOMIZE_COMPANY == "ZALSAZO" && pheader.PHName.Contains("NVALID"))
                {
                    if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        List<DataRow> rows = new List<DataRow>();
                        // remove all rows of the first table whose EMP_NO doesn't exist in the other tables
                        for (int i = 1; i < dsCount; i++)
                        {
                            foreach (DataRow dt1row in ds.Tables[0].Rows)
                            {
                                if (!string.IsNullOrEmpty(dt1row.Field<string>("EMP_NO")))
                                {
                                    // A row with an EMP_NO is kept only if every other table has
                                    // that number. The comparison is exact, with no trimming or
                                    // case folding.
                                    bool hasValueRow = ds.Tables[i].AsEnumerable().Any(row => dt1row["EMP_NO"].ToString() == row.Field<string>("EMP_NO"));
                                    if (!hasValueRow)
                                        rows.Add(dt1row);
                                }
                                else
                                {
                                    rows.Add(dt1row);
                                }
                            }
                        }
                        // Distinct is needed because a row is collected once for each table that
                        // lacks it; with three tables, for example, a row missing from both others
                        // is collected twice.
                        foreach (DataRow row in rows.Distinct())
                            ds.Tables[0].Rows.Remove(row);

                        // AcceptChanges marks every remaining row as unchanged, including values
                        // written earlier, such as bank defaults.
                        ds.Tables[0].AcceptChanges();

                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            // The second pass trims each of the other tables to the employee
                            // numbers still left in the first table.
                            for (int i = 1; i < dsCount; i++)
                            {
                                List<DataRow> newRows = new List<DataRow>();
                                foreach (DataRow dt1row in ds.Tables[i].Rows)
                                {
                                    bool hasValueRow = ds.Tables[0].AsEnumerable().Any(row => dt1row["EMP_NO"].ToString() == row.Field<string>("EMP_NO"));
                                    // Remove the row when no matching EMP_NO remains in the first table
                                    if (!hasValueRow)
                                        newRows.Add(dt1row);
                                }
                                foreach (DataRow row in newRows)
                                    ds.Tables[i].Rows.Remove(row);

                                ds.Tables[i].AcceptChanges();
                            }
                        }
                        else
                        {
                            // ds becomes null when no first-table row survives, and that null is
                            // what the method returns.
                            ds = null;
                        }
                    }
                    else
                    {
                        ds = null;
                    }

                    // dsGnuPG is kept in step, so the IsGnuPG return gives the trimmed set, or
                    // null.
                    if (pheader.IsGnuPG)
                        dsGnuPG = ds;
                }

                if (accesstoken.Customize_Company == "GARLEMEX")
                {
                    // For GARLEMEX, rows with a blank key column are removed, walking backwards so
                    // RemoveAt does not shift unvisited rows. It trims the table at the matched
                    // caption's position, and the key columns must exist or the indexer
                    // throws.
                    if (SheetCaption.Length > 0)
                    {
                        // The dictionary ignores case, so a caption in any case finds its key
                        // columns, and tables whose captions are not listed are left untouched.
                        Dictionary<string, string[]> requiredColumns = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
                        requiredColumns.Add("EMPLOYEE", new string[] { "EMP_NO" });
                        requiredColumns.Add("EMP_PROS", new string[] { "EMP_NO", "CODE", "PAY_EFFECTIVE_DATE" });
                        requiredColumns.Add("EMP_ALW", new string[] { "EMP_NO", "ALLOW_CODE" });

                        for (int i = 0; i < SheetCaption.Length; i++)
                        {
                            string[] keyColumns;
                            if (requiredColumns.TryGetValue(SheetCaption[i], out keyColumns))
                            {
                                DataTable table = ds.Tables[i];
                                for (int r = table.Rows.Count - 1; r >= 0; r--)
                                {
                                    bool isBlank = false;
                                    foreach (string column in keyColumns)
                                    {
                                        object value = table.Rows[r][column];
                                        // A value counts as blank when it is null, DBNull or only
                                        // whitespace, and one blank key column is enough to remove
                                        // the row.
                                        if (value == null || value == DBNull.Value || value.ToString().Trim() == string.Empty)
                                        {
                                            isBlank = true;
                                            break;
                                        }
                                    }
                                    if (isBlank)
                                        table.Rows.RemoveAt(r);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // zo is null here when OpenDB failed, and the rollback is then skipped.
                if (zo != null)
                    zo.TransRollback();
                // The exception message is added to the end of the run log, ERROR_MSG4 keeps the
                // full exception text, and ERROR_MSG3 set to "1" marks the failure.
                log = log + "\r\n" + ex.Message;
                obj.ERROR_MSG4 = ex.ToString();
                obj.ERROR_MSG3 = "1";

            }
            finally
            {
                // The logs are written to obj even after a failure, so validation text from tables
                // handled before the exception is kept.
                obj.ERROR_MSG1 = log;
                obj.ERROR_MSG2 = Validationlog;

                // With a skip flag set and no exception text, ERROR_MSG1 becomes the
                // "skip-validation" marker in place of the run log.
                if (pheader.SkipInvalidData || pheader.SkipValidation)
                {
                    if (obj.ERROR_MSG4.Trim() == string.Empty)
                        obj.ERROR_MSG1 = "skip-validation";
                }

                // Commit and close run whenever OpenDB succeeded, including after the catch has
                // rolled back.
                if (isOpen)
                {
                    zo.TransCommit();
                    CloseDB();
                }
            }

            // IsGnuPG alone decides which set is returned, so in IsGnuPG runs the tables in ds are
            // returned only where ds was replaced by dsGnuPG above.
            if (pheader.IsGnuPG)
                return dsGnuPG;
            else
                return ds;
        }
        #endregion

    }
}
