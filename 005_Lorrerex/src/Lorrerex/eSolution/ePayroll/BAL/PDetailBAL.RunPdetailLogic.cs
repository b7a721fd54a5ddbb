/*
 * Runs one payroll interface definition from start to finish inside a single transaction on the
 * shared dbCon field. RunPdetailLogic checks the header's run or automated flag, then has each
 * enabled detail retrieve data into dsTable through the SQL, CSV, Excel or text processor that the
 * logic name selects. The retrieved tables are copied into dsTable2, next to a parallel array of
 * target table names that tableDetailIndex keeps aligned. They are then either exported (to
 * another database, to Excel files, or to text and CSV files) or imported (validated, passed
 * through dynamic or casual logic, and written to their tables, with overtime handling for
 * TABLE_REF_TEMP). A last step, chosen by header name, zips, encrypts and sends the output by SFTP
 * or AWS S3, or writes PDFs encrypted with a password per row. Messages collect in sResult, newest
 * first; early exits jump to done without committing, and exceptions roll back and append their
 * message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;
using Lorrerex.DbUtil;
using FlexCel.Core;
using Lorrerex.WebUtil;
using System.IO;
using System.Configuration;
using Newtonsoft.Json;
using System.Data.SqlClient;
using System.Data.Common;
using System.Data.OleDb;
using System.Threading;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class PDetailBAL : BaseBAL, IPDetailBAL
    {
        #region Run Pdetail Logic
        /// <summary>
        /// This method is to preparing the output format and insert into TABLE_REF_TEMP table.
        /// </summary>
        /// <returns></returns>
        public String RunPdetailLogic(PHeader pheader, TableRef tablereftemp, Boolean automate, AccessToken accesstoken)
        {
            // The database token is built from the caller's access token before anything opens. It
            // addresses the payroll database that the shared dbCon field uses for the whole run; a
            // second, separate token is built later only for SQL exports to another database.
            DbToken tokenepayroll = MiscBAL.initsqlserverDbToken(accesstoken);
            String sResult = "";
            try
            {
                try
                {
                    // dbCon is a class field, not a local, so helpers such as SkipInvalidEmployee,
                    // ConvertEmpNoFromNric and ProcessJobCostingInterface receive it explicitly,
                    // and the finally block clears it when the run ends. The transaction opened
                    // here is committed only at the end of the outer try; every goto done and the
                    // return null skip that commit.
                    dbCon = new DbConnect();
                    dbCon.OpenConnection(tokenepayroll);
                    dbCon.TransBegin();

                    // A manual run needs PHRun and an automated run needs PHAutomated. For
                    // example, PHRun true, PHAutomated false and automate true skips the whole
                    // body, so the method commits an empty transaction and returns an empty
                    // string.
                    if (((pheader.PHRun == true) && (!automate)) || ((pheader.PHAutomated == true) && (automate)))
                    {
                        // These helpers are built over the same dbCon, so their work goes through
                        // the connection opened above. sqlbal and excelbal are replaced with fresh
                        // instances several times later on, and the overtime steps at the end use
                        // tableReftempBAL.
                        TableRefTempBAL tableReftempBAL = new TableRefTempBAL(dbCon);
                        SQLBAL sqlbal = new SQLBAL(dbCon);
                        ExcelBAL excelbal = new ExcelBAL(dbCon);

                        // LoadInDepth takes pheader by ref and runs before PDetail, PLogic and
                        // PHName are read below, so the array size and every branch choice reflect
                        // the header as it stands after this call.
                        LoadInDepth(ref pheader, accesstoken);
                        DataSet dsTable = new DataSet();
                        int istable = 0;
                        String path = string.Empty;
                        String finalpath = string.Empty;
                        List<ERROR_OBJ> error_obj_list = new List<ERROR_OBJ>();
                        // There is one slot per detail, indexed by the detail's position, not by
                        // table position. Each processor fills its own detail's slot through ref,
                        // and a skipped detail gets its PDExternalTableName in the else branch
                        // further down.
                        string[] retrieveTableName = new string[pheader.PDetail.Count];
                        // The detail index that produced each table in dsTable, in table order.
                        List<int> tableDetailIndex = new List<int>();
                        // sResult is built by prepending, so the final text reads newest message
                        // first. These two run headers therefore end up at the bottom of the
                        // output, with "Data Retriever" just above the header and logic names.
                        sResult = "Running PHName:" + pheader.PHName + " With PLName:" + pheader.PLogic.PLName + Environment.NewLine + sResult;
                        sResult = "Data Retriever" + Environment.NewLine + sResult;

                        // For one customization code, a fixed temp table name is passed to
                        // DeleteTempTableCheers once, before any detail is retrieved.
                        if (pheader.CUSTOMIZE_COMPANY == "HNF")
                        {
                            sqlbal.DeleteTempTableCheers(dbCon, "HNF_ExportCareer", "");
                        }

                        // Before the named employee export runs, approval rows are copied into the
                        // audit export table. A row is added only when no audit row has the same
                        // trimmed KEY1 as Emp_No and the same TransDate. For example, an approval
                        // for E001 whose TransDate is already audited is skipped, while one with a
                        // new TransDate adds one 'U' row for table EMPLOYEE by user SYSTEM.
                        if (accesstoken.Customize_Company.ToUpper() == "LAP" && pheader.PHName.Trim().ToUpper() == "EMPLOYEE EXPORT (LAP)")
                        {
                            var ActionLogDAL = new ActionLogDAL();
                            var TEAuditDAL = new AuditDAL();
                            DataTable dtApproval = ActionLogDAL.GetCpfApproval(dbCon);
                            if (dtApproval != null && dtApproval.Rows.Count > 0)
                            {
                                DataTable dtAuditExportData = ActionLogDAL.GetAuditExportData(dbCon);
                                foreach (DataRow dr in dtApproval.Rows)
                                {
                                    //check if exist in audit export table
                                    DataRow[] FilterAuditExportDataArr = dtAuditExportData.Select("Emp_No='" + dr["KEY1"].ToString().Trim() + "' and TransDate='" + dr["TransDate"].ToString().Trim() + "'");
                                    if (FilterAuditExportDataArr == null || FilterAuditExportDataArr.Length == 0)
                                    {
                                        var auditExportData = new AuditForExportData();
                                        auditExportData.Audit.EmpNo = dr["KEY1"].ToString().Trim();
                                        auditExportData.Audit.TableName = "EMPLOYEE";
                                        auditExportData.Audit.UserID = "SYSTEM";
                                        auditExportData.Audit.TransDate = Convert.ToDateTime(dr["TransDate"]);
                                        auditExportData.Audit.Action = "U";
                                        TEAuditDAL.InsertAuditForExportData(auditExportData, dbCon);
                                    }
                                }
                            }
                        }

                        // This counter is passed by ref through every processor, so it adds up
                        // across details. For a few export headers it is set back to zero after
                        // each detail.
                        Int32 iEmpProsCount = 0;

                        // Only the CSV file processors fill this table, and its only later reader
                        // is the job costing import call in the write loop.
                        DataTable dtRecord = new DataTable();

                        //Process all the sql query on pheader first
                        for (int i = 0; i < pheader.PDetail.Count; i++)
                        {
                            // The header-level queries and date input are pushed into every
                            // detail, run or not, so a processor needs nothing but the detail
                            // object it is handed.
                            pheader.PDetail[i].Xquery = pheader.Xquery;
                            pheader.PDetail[i].Uquery = pheader.Uquery;
                            pheader.PDetail[i].Wagequery = pheader.Wagequery;
                            pheader.PDetail[i].DateInput = pheader.DateInput;
                            // The table count before this detail lets the loop after the branch
                            // assign each new table in dsTable to detail i.
                            int tablesBefore = dsTable.Tables.Count;

                            // This is the same manual or automated gate as for the header, applied
                            // per detail, so a run may process only some of its details.
                            if ((Convert.ToBoolean(((pheader.PDetail[i].PDRun == true) && (automate == false)) || ((pheader.PDetail[i].PDAutomated == true) && (automate == true)))))
                            {
                                sResult = "Running TCID:" + pheader.PDetail[i].TCondition.TCID.ToString() + " With ExternalTableName:" + pheader.PDetail[i].PDExternalTableName + Environment.NewLine + sResult;

                                // Branch order matters because every test is a substring check on
                                // the upper-cased PLName. EXPORT is tested first, so "SQL EXPORT"
                                // retrieves in export mode. SQLIMPORT is tested before the plain
                                // SQL test, since "SQLIMPORT" also contains "SQL". TEXTIMPORT is
                                // reached only when the name contains none of SQL, EXCEL or
                                // GENERAL PAYROLL.
                                if (pheader.PLogic.PLName.ToString().ToUpper().Contains("EXPORT"))
                                {
                                    // The true argument selects export retrieval, against false in
                                    // the plain SQL branch below. A return of 0 means no data;
                                    // anything else counts this detail in istable, which counts
                                    // details with data, not tables.
                                    if (sqlbal.ProcessSQLTable(accesstoken, pheader.PDetail[i], ref dsTable, ref retrieveTableName[i], true, ref iEmpProsCount, automate) == 0)
                                    {
                                        sResult = "No Data" + Environment.NewLine + sResult;
                                        // For one customization code, an export whose file name
                                        // contains the fixed marker still produces a file:
                                        // WriteToFile gets empty content and false as its last
                                        // argument.
                                        if (accesstoken.Customize_Company == "CREATIVE")
                                        {
                                            if (pheader.PHFileName.Contains("CREA_SI"))
                                            {
                                                sResult = "Export to empty file No Data: " + Environment.NewLine + sResult;
                                                CSVBAL csvbal = new CSVBAL(dbCon);
                                                csvbal.WriteToFile("", pheader.PHFileName, "", accesstoken.Customize_Company, false);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        sResult = "Data Collected" + Environment.NewLine + sResult;
                                        istable++;
                                    }
                                    // Unlike the status lines, this diagnostic is appended to the
                                    // end of sResult. The table count it shows covers all details
                                    // processed so far, not just this one.
                                    sResult += "\r\nLine 348: ds table retrieve records: " + dsTable.Tables.Count.ToString();
                                    // For these export headers under one company key or one
                                    // customization, the counter is reset after every detail, so
                                    // nothing counted for one detail carries into the next.
                                    if (accesstoken.CompanyKey.ToUpper().Trim() == "LANLETO" && (pheader.PHName.Trim().ToLower() == "leave taken data export" || pheader.PHName.Trim().ToLower() == "employee master data export"))
                                    {
                                        iEmpProsCount = 0;
                                    }
                                    else if (accesstoken.Customize_Company.ToUpper() == "LAP" && pheader.PHName.Trim().ToUpper() == "EMPLOYEE EXPORT (LAP)")
                                        iEmpProsCount = 0;
                                }
                                else if (pheader.PLogic.PLName.ToString().ToUpper().Contains("SQLIMPORT"))
                                {
                                    // SQL import does not fill dsTable, so it never raises
                                    // istable; it reports through sResult and error, both passed
                                    // by ref. A detail with a blank external table name is
                                    // skipped, and a non-empty error is wrapped in a banner and
                                    // placed at the top of the output.
                                    string error = string.Empty;
                                    if (pheader.PDetail[i].PDExternalTableName.Trim() != string.Empty)
                                    {
                                        if (sqlbal.ProcessImportSql(accesstoken, pheader.PHFileName, pheader.PDetail[i].PDExternalTableName, ref sResult, ref error) == 1)
                                        {
                                            sResult = "Data Collected" + Environment.NewLine + sResult;
                                        }
                                        else
                                        {
                                            sResult = "No Data" + Environment.NewLine + sResult;
                                        }
                                    }
                                    if (error != string.Empty)
                                    {
                                        error = "Invalid Data found. Please check again" + "\r\n" +
                                               "--------------------------------------" + "\r\n" +
                                               error + "\r\n" + "\r\n" +
                                               "------------Message--------" + "\r\n";

                                        sResult = error + sResult;
                                    }
                                }
                                else
                                {
                                    if (pheader.PLogic.PLName.ToString().ToUpper().Contains("SQL"))
                                    {
                                        if (sqlbal.ProcessSQLTable(accesstoken, pheader.PDetail[i], ref dsTable, ref retrieveTableName[i], false, ref iEmpProsCount, automate) == 0)
                                        {
                                            sResult = "No Data" + Environment.NewLine + sResult;
                                        }
                                        else
                                        {
                                            sResult = "Data Collected" + Environment.NewLine + sResult;
                                            istable++;
                                        }
                                    }
                                    else if (pheader.PLogic.PLName.ToString().ToUpper().Contains("EXCEL") || pheader.PLogic.PLName.ToString().ToUpper().Contains("GENERAL PAYROLL"))
                                    {
                                        // The file extension, not the logic name, picks the
                                        // reader. A .csv file goes to the CSV processor, which
                                        // also fills dtRecord; any other extension, including
                                        // none, goes to the Excel processor, which can also write
                                        // into sResult itself.
                                        if (Path.GetExtension(pheader.PHFileName).ToLower() == ".csv")
                                        {
                                            var csvbal = new CSVBAL(dbCon);
                                            if (csvbal.ProcessCSVFileTable(pheader.PDetail[i], ref dsTable, ref retrieveTableName[i], ref iEmpProsCount, ref dtRecord, accesstoken) == 0)
                                            {
                                                sResult = "No Data" + Environment.NewLine + sResult;
                                            }
                                            else
                                            {
                                                sResult = "Data Collected" + Environment.NewLine + sResult;
                                                istable++;
                                            }
                                        }
                                        else
                                        {
                                            // Each Excel detail gets a fresh ExcelBAL over dbCon,
                                            // replacing the instance created at the start of the
                                            // run.
                                            excelbal = new ExcelBAL(dbCon);
                                            if (excelbal.ProcessExcelFileTable(pheader.PDetail[i], ref dsTable, ref sResult, ref retrieveTableName[i], ref iEmpProsCount, accesstoken) == 0)
                                            {
                                                sResult = "No Data" + Environment.NewLine + sResult;
                                            }
                                            else
                                            {
                                                sResult = "Data Collected" + Environment.NewLine + sResult;
                                                istable++;
                                            }
                                        }
                                    }
                                    else if (pheader.PLogic.PLName.ToString().ToUpper().Contains("TEXTIMPORT"))
                                    {
                                        CSVBAL csvbal = new CSVBAL(dbCon);

                                        #region Generate SHACON
                                        // The CUSTOMID setup parameter, read through dbCon,
                                        // decides whether the text file named on the detail's
                                        // header is transformed on disk before ProcessTextImport
                                        // reads it.
                                        var setting0BAL = new ESETUP0DAL();
                                        ESetup0 setting = new ESetup0();
                                        setting.Category = "EPAYROLL";
                                        setting.Param = "CUSTOMID";
                                        var customID = setting0BAL.LoadSetupParam(setting, dbCon);
                                        if (customID == "ANGKASA")
                                        {
                                            bool resultShaCon = TransformTextFileAngkasa(pheader.PDetail[i].PHeader.PHFileName);
                                        }
                                        #endregion

                                        if (csvbal.ProcessTextImport(pheader.PDetail[i], ref dsTable, ref retrieveTableName[i], ref iEmpProsCount, accesstoken) == 0)
                                        {
                                            sResult = "No Data" + Environment.NewLine + sResult;
                                        }
                                        else
                                        {
                                            sResult = "Data Collected" + Environment.NewLine + sResult;
                                            istable++;
                                        }
                                    }
                                    else
                                    {
                                        // For the three inbound header and customization pairs,
                                        // the input file is first fetched from AWS S3 into the
                                        // path in PHFileName, and only when all three AWS settings
                                        // are non-empty. A failed download adds a message, but the
                                        // CSV read below still runs. After a good download the
                                        // file is copied to BackupFileLocation as
                                        // name_yyyyMMddHHmmss.csv; for example, in.csv at 14:30:00
                                        // on 5 March 2024 becomes in_20240305143000.csv. The
                                        // setting is joined without a separator, so it must end
                                        // with one.
                                        if (accesstoken.Customize_Company == "CHEERS" && pheader.PHName == "CORP CHEERS IDAM IN" ||
                                            accesstoken.Customize_Company == "FCIDAM" && pheader.PHName == "CHEERS FRAN IDAM IN" ||
                                            accesstoken.Customize_Company == "NEIDAM" && pheader.PHName == "DRAVEZO Enterprise IDAM IN")
                                        {
                                            // Download file from AWS S3
                                            var destinationLogLocation = string.Empty;
                                            if (ConfigurationManager.AppSettings.AllKeys.Contains("LogFileLocation"))
                                                destinationLogLocation = ConfigurationManager.AppSettings["LogFileLocation"].ToString();
                                            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["AWSProfileName"].ToString()) &&
                                               !string.IsNullOrEmpty(ConfigurationManager.AppSettings["AWSAccessKey"].ToString()) &&
                                               !string.IsNullOrEmpty(ConfigurationManager.AppSettings["AWSSecretKey"].ToString()))
                                            {
                                                if (!DownloadAWS(destinationLogLocation, pheader.PDetail[i].PHeader.PHFileName))
                                                    sResult = "Fail To Download File" + Environment.NewLine + sResult;
                                                else
                                                {
                                                    if (ConfigurationManager.AppSettings.AllKeys.Contains("BackupFileLocation"))
                                                    {
                                                        string filename = Path.GetFileNameWithoutExtension(pheader.PDetail[i].PHeader.PHFileName);
                                                        string filepath = ConfigurationManager.AppSettings["BackupFileLocation"].ToString() + filename + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv";

                                                        File.Copy(pheader.PDetail[i].PHeader.PHFileName, filepath);
                                                    }
                                                }
                                            }
                                        }
                                        // Any logic name not matched above, including the inbound
                                        // pairs just handled, falls back to the CSV file
                                        // processor.
                                        CSVBAL csvbal = new CSVBAL(dbCon);
                                        if (csvbal.ProcessCSVFileTable(pheader.PDetail[i], ref dsTable, ref retrieveTableName[i], ref iEmpProsCount, ref dtRecord, accesstoken) == 0)
                                        {
                                            sResult = "No Data" + Environment.NewLine + sResult;
                                        }
                                        else
                                        {
                                            sResult = "Data Collected" + Environment.NewLine + sResult;
                                            istable++;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A detail that is not run adds no table, but its external table
                                // name is still recorded in its slot.
                                retrieveTableName[i] = pheader.PDetail[i].PDExternalTableName;
                            }
                            // This records the owning detail for each table this detail added. For
                            // example, if detail 0 adds two tables, detail 1 none and detail 2
                            // one, tableDetailIndex becomes [0, 0, 2], and table 2 is later named
                            // from retrieveTableName[2].
                            for (int tableIndex = tablesBefore; tableIndex < dsTable.Tables.Count; tableIndex++)
                            {
                                tableDetailIndex.Add(i);
                            }
                        }
                        //copy to temp ds , reset table and row id.

                        sResult = "Data Copier" + Environment.NewLine + sResult;
                        // istable counts details that reported data. When it is zero nothing is
                        // copied or written here, and control goes straight to the delivery step
                        // below.
                        if (istable > 0)
                        {
                            sResult = "Data To Copy:" + istable.ToString() + Environment.NewLine + sResult;
                            String tempsResult = "";
                            int existtable = 0;
                            // existtable sizes the table-name array and bounds every later loop
                            // over dsTable2 and table[].
                            for (int i = 0; i < dsTable.Tables.Count; i++)
                            {
                                if (dsTable.Tables[i] != null)
                                {
                                    existtable++;
                                }
                            }

                            DataSet dsTable2 = new DataSet();
                            string[] table = new string[existtable];
                            int tablecount = -1;
                            for (int i = 0; i < dsTable.Tables.Count; i++)
                            {
                                if (dsTable.Tables[i] != null)
                                {
                                    tablecount++;
                                    // A DataTable can belong to only one DataSet, so each table is
                                    // copied before it is added. table[] receives the target name
                                    // of the detail that produced the table, which gives dsTable2
                                    // and table[] the same positions.
                                    dsTable2.Tables.Add(dsTable.Tables[i].Copy());
                                    table[tablecount] = retrieveTableName[tableDetailIndex[i]];
                                }
                            }


                            sResult += "\r\nLine 447: dsTable2 rowcount= " + dsTable2.Tables[0].Rows.Count.ToString();
                            // Fresh helpers are created for the output phase; this ExcelBAL is
                            // built without dbCon, while the CSV and SQL helpers use it.
                            excelbal = new ExcelBAL();
                            CSVBAL csvbal = new CSVBAL(dbCon);
                            sqlbal = new SQLBAL(dbCon);

                            // Any logic name containing EXPORT writes the retrieved tables out;
                            // every other name is treated as an import into this payroll database
                            // in the else branch.
                            if (pheader.PLogic.PLName.ToString().ToUpper().Contains("EXPORT"))
                            {
                                if (pheader.PLogic.PLName.ToString().ToUpper().Contains("SQL"))
                                {

                                    // This builds a second access token for the target database.
                                    // For the two named headers, PHFileName holds
                                    // "companykey,server"; for example "PAYDB,SRV01" gives
                                    // CompanyKey PAYDB and SqlServer SRV01. Otherwise PHFileName
                                    // is the company key and the caller's server is kept. The
                                    // other fields are copied from the caller's token.
                                    AccessToken atoken = new AccessToken();
                                    if (pheader.PHName == "CHEERS INTRANET" || pheader.PHName == "CHEERS LEAVE")
                                    {
                                        var connectionToDataSource = pheader.PHFileName.ToString().Trim().Split(',');
                                        atoken.CompanyKey = connectionToDataSource[0];
                                        atoken.SqlServer = connectionToDataSource[1];
                                    }
                                    else
                                    {
                                        atoken.CompanyKey = pheader.PHFileName;
                                        atoken.SqlServer = accesstoken.SqlServer;
                                    }
                                    atoken.User = accesstoken.User;
                                    atoken.IsEncrypt = accesstoken.IsEncrypt;
                                    atoken.Customize_Company = accesstoken.Customize_Company;
                                    atoken.Country = accesstoken.Country;
                                    atoken.IsLargeEmpCount = accesstoken.IsLargeEmpCount;
                                    atoken.IsTimesSolution = accesstoken.IsTimesSolution;
                                    DbToken dbtoken = MiscBAL.initsqlserverDbToken(atoken);
                                    // dbCon2 has its own transaction, separate from dbCon. It is
                                    // committed after all tables are exported, or rolled back with
                                    // the exception rethrown, which then also rolls back dbCon in
                                    // the outer catch. Its Timeout is set to zero before any
                                    // export runs on it.
                                    DbConnect dbCon2 = new DbConnect();
                                    dbCon2.OpenConnection(dbtoken);
                                    dbCon2.TransBegin();
                                    dbCon2.Timeout = 0;
                                    // For this customization and the two named headers, the target
                                    // named by the first detail's slot, retrieveTableName[0], is
                                    // cleared before export. A false result makes the method
                                    // return null instead of a message, after the outer finally
                                    // closes dbCon.
                                    if (atoken.Customize_Company == "CHEERS")
                                    {
                                        var provideRecordSource = string.Empty;
                                        var delAllJCE_table = new SQLBAL();
                                        if (pheader.PHName == "CHEERS INTRANET" || pheader.PHName == "CHEERS LEAVE")
                                        {
                                            bool del = delAllJCE_table.DeleteTempTableCheers(dbCon2, retrieveTableName[0], pheader.PHName);
                                            if (!del) return null;
                                        }
                                    }



                                    sqlbal = new SQLBAL(dbCon2);
                                    try
                                    {
                                        for (int i = 0; i < existtable; i++)
                                        {
                                            // Tables without rows are skipped. Each export result
                                            // is prepended to sResult, and every table exported
                                            // here passes true for the flag.
                                            if (dsTable2.Tables[i].Rows.Count > 0)
                                            {
                                                tempsResult = sqlbal.exporttotable(pheader, dsTable2.Tables[i].Copy(), table[i], atoken, true, dbCon2);
                                                sResult = tempsResult + Environment.NewLine + sResult;
                                            }
                                        }
                                        dbCon2.TransCommit();
                                    }
                                    catch (Exception ex)
                                    {
                                        dbCon2.TransRollback();
                                        throw ex;
                                    }
                                    finally
                                    {
                                        dbCon2.CloseConnection();
                                        dbCon2 = null;
                                    }

                                }
                                else if (pheader.PLogic.PLName.ToString().ToUpper().Contains("EXCEL"))
                                {
                                    // Each table becomes its own .xls file, named after its target
                                    // table, inside the PHFileName folder. Row 1 holds the column
                                    // names and data starts at row 2, with every cell written as a
                                    // string in 1-based columns. The open password comes from the
                                    // global setting whose PGName equals the header name; with no
                                    // such row the file has no password.
                                    if (pheader.PHName == "E-PAYROLL EMERGENCY EXPORT")
                                    {
                                        //Check whether there's any password stored in master table (Password stored in PAYROLL format)
                                        var provilegeDAL = new PGlobalDAL();
                                        var provilegeDT = provilegeDAL.Load(dbCon);
                                        var dr = provilegeDT.AsEnumerable().Where(row => row["PGName"].ToString() == pheader.PHName).FirstOrDefault();

                                        for (int i = 0; i < existtable; i++)
                                        {
                                            FlexCel.Core.ExcelFile xls = new FlexCel.XlsAdapter.XlsFile();
                                            xls.NewFile(1);
                                            int j = 2, k = 1;

                                            foreach (DataColumn dc in dsTable2.Tables[i].Columns)
                                            {
                                                xls.SetCellValue(1, k, dc.ToString());
                                                k++;
                                            }
                                            foreach (DataRow dr2 in dsTable2.Tables[i].Rows)
                                            {
                                                k = 1;
                                                foreach (DataColumn dc in dsTable2.Tables[i].Columns)
                                                {
                                                    xls.SetCellValue(j, k, dr2[dc].ToString());
                                                    xls.AutofitCol(k, false);
                                                    k++;
                                                }
                                                j++;
                                            }
                                            if (dr != null)
                                                xls.Protection.OpenPassword = dr["PGValue"].ToString();    // Password for excel file

                                            xls.AllowOverwritingFiles = true;
                                            xls.AutofitRowsOnWorkbook();
                                            xls.Save(pheader.PHFileName + "\\" + table[i].ToString() + ".xls", TFileFormats.Xls);
                                            sResult = "Exported file to " + pheader.PHFileName + "\\" + table[i].ToString() + ".xls" + Environment.NewLine + sResult;
                                        }
                                    }
                                    else if (pheader.PHName.Contains("NEXCEL"))
                                    {
                                        // The layout is the same as the emergency export, except
                                        // that a column named TSDUMMYHEADER gets a blank header
                                        // cell, and the workbook is saved as .xlsx to PHFileName
                                        // itself rather than into a folder.
                                        for (int i = 0; i < existtable; i++)
                                        {
                                            FlexCel.Core.ExcelFile xls = new FlexCel.XlsAdapter.XlsFile();
                                            xls.NewFile(1);
                                            int j = 2, k = 1;

                                            foreach (DataColumn dc in dsTable2.Tables[i].Columns)
                                            {
                                                string colName = dc.ToString().Trim() == "TSDUMMYHEADER" ? "" : dc.ToString();
                                                xls.SetCellValue(1, k, colName);
                                                k++;
                                            }
                                            foreach (DataRow dr2 in dsTable2.Tables[i].Rows)
                                            {
                                                k = 1;
                                                foreach (DataColumn dc in dsTable2.Tables[i].Columns)
                                                {
                                                    xls.SetCellValue(j, k, dr2[dc].ToString());
                                                    xls.AutofitCol(k, false);
                                                    k++;
                                                }
                                                j++;
                                            }

                                            xls.AllowOverwritingFiles = true;
                                            xls.AutofitRowsOnWorkbook();
                                            xls.Save(pheader.PHFileName, TFileFormats.Xlsx);
                                            sResult = "Exported file to " + pheader.PHFileName + Environment.NewLine + sResult;
                                        }
                                    }
                                    else
                                    {
                                        #region Old exportExcel

                                        // The prepared text of every table is joined and converted
                                        // once into the .xls destination from ProcessFileName.
                                        // Nothing is written when every table prepares to empty
                                        // text.
                                        String result = "";
                                        var destinationFile = MiscBAL.ProcessFileName(pheader.PHFileName, "xls");
                                        for (int i = 0; i < existtable; i++)
                                        {
                                            result += excelbal.preparetable(dsTable2.Tables[i], table[i]);
                                        }
                                        if (result != "")
                                        {
                                            tempsResult = excelbal.ConvertToXls(result, destinationFile);
                                            sResult = tempsResult + Environment.NewLine + sResult;
                                        }
                                        #endregion
                                    }
                                }
                                else if (pheader.PLogic.PLName.ToString().ToUpper().Contains("TEXT") || pheader.PLogic.PLName.ToString().ToUpper().Contains("CSVEXPORT"))
                                {
                                    // result collects prepared text across tables for the branches
                                    // that write once after the loop; branches that write per
                                    // table reset it after each write. filepath starts as
                                    // PHFileName and may be replaced per table.
                                    String result = "";
                                    String filepath = pheader.PHFileName;

                                    DataTable dtCostCentreQuery = new DataTable();
                                    Dictionary<string, string> lstdtSplitfileName = new Dictionary<string, string>();
                                    #region Creation of folder with zip
                                    // This block only prepares folders and paths. path is the
                                    // working folder that later steps fill, zip or send, and
                                    // finalpath is the base folder or file used at delivery.
                                    if (pheader.PHName == "FSI_PAY_SG")
                                    {
                                        DateTime dtLastDateOfMonth = new DateTime();
                                        if (pheader.PERIOD.Trim() != string.Empty)
                                        {
                                            // PERIOD is read as yyyyMM plus day 01, and one month
                                            // forward less one day gives the last day of that
                                            // month. For example, 202402 gives 1 March 2024, minus
                                            // a day gives 29 February, and path becomes
                                            // filepath\IN\FSI_SG_PAY_29Feb2024 under an English
                                            // culture. A blank PERIOD leaves path empty, which
                                            // makes the delivery step skip.
                                            DateTime dtPeriod = DateTime.ParseExact(pheader.PERIOD + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                                            dtPeriod = dtPeriod.AddMonths(1);
                                            dtLastDateOfMonth = dtPeriod.AddDays(-1);
                                            finalpath = filepath;
                                            path = filepath + @"\IN\FSI_SG_PAY_" + dtLastDateOfMonth.ToString("ddMMMyyyy");

                                            // The whole IN folder is deleted recursively, so any
                                            // earlier run's output beneath it, including folders
                                            // for other months, is gone before this run writes
                                            // there.
                                            if (Directory.Exists(filepath + "\\IN"))
                                            {
                                                Directory.Delete(filepath + "\\IN", true);
                                            }
                                        }
                                    }
                                    else if (pheader.PHName == "MOS_PAY_SG" || pheader.PHName == "MOS_IRAS_SG")
                                    {
                                        // The working folder is PHFileName plus a fixed prefix and
                                        // today's date, for example the prefix followed by
                                        // 20240305. It is created if missing, while finalpath
                                        // keeps PHFileName for the manifest files.
                                        finalpath = filepath;
                                        var filename = pheader.PHName == "MOS_PAY_SG" ? "External_Payslips_MOSIN_Monthly_" :
                                            "External_Payroll_Documents_MOSIN_Monthly_";
                                        var dateToday = DateTime.Now.ToString("yyyyMMdd");
                                        path = Path.Combine(filepath, (filename + dateToday));

                                        if (!Directory.Exists(path) && path.Trim() != "")
                                        {
                                            Directory.CreateDirectory(path);
                                        }
                                    }
                                    else if (pheader.PHName == "Data Interface Specification (Welbetor)" ||
                                             accesstoken.Customize_Company == "CHEERS" && pheader.PHName == "CORP CHEERS IDAM OUT" ||
                                             accesstoken.Customize_Company == "FCIDAM" && pheader.PHName == "CHEERS FRAN IDAM OUT" ||
                                             accesstoken.Customize_Company == "NEIDAM" && pheader.PHName == "DRAVEZO Enterprise IDAM OUT" ||
                                             pheader.PHName == "EXPORT EMP DATA RECORD" && accesstoken.Customize_Company == "ST" ||
                                             pheader.PHName == "EXPORT EMP LEAVE RECORD" && accesstoken.Customize_Company == "ST")
                                    {
                                        // These headers need only finalpath, the file named in
                                        // PHFileName, which the delivery step sends after the
                                        // output is written.
                                        finalpath = pheader.PHFileName;
                                    }
                                    else if (pheader.PHName == "E-PAYROLL TIMES LEAVE EXPORT" ||
                                             pheader.PHName == "EMPLOYEE DATA TIMES LEAVE EXPORT" ||
                                             pheader.PHName == "EPAYROLL EMPLOYEE LEAVE DATA EXPORT" ||
                                             pheader.PHName == "PAYROLL LEAVE HRIS EXPORT")
                                    {
                                        // Leave exports write into the PHFileName folder. For one
                                        // customization with the times leave header, every file
                                        // already there is moved first, for example D:\exp\a.csv
                                        // to D:\exp\Backup\a.csv. File.Move does not create the
                                        // Backup folder, so it must already exist.
                                        path = filepath;
                                        if (accesstoken.Customize_Company == "OMG" && pheader.PHName == "E-PAYROLL TIMES LEAVE EXPORT")
                                        {
                                            // move existing files to backup
                                            string[] Files = System.IO.Directory.GetFiles(path);
                                            if (Files.Length > 0)
                                            {
                                                for (int index = 0; index < Files.Length; index++)
                                                {
                                                    System.IO.File.Move(Files[index].ToString(), Files[index].ToString().Replace(path, path + "\\Backup"));
                                                }
                                            }
                                        }
                                    }
                                    else if (pheader.PHName.Contains("(EXPORT MULTIFILE)") || pheader.PHName == "API TMS EMP INTERFACE" || pheader.PHName == "API TMS LEAVE INTERFACE")
                                    {
                                        // Split mode applies only when PHFileName contains the
                                        // SplitFilename placeholder. GetMultifileName receives the
                                        // dictionary that the split loop reads, with keys used as
                                        // file name parts and values as cost centres; a non-empty
                                        // message from it ends the run. The EMP_PROS query runs on
                                        // the shared transaction and reports failure through
                                        // ErrMsg, which also ends the run through goto done.
                                        if (filepath.Contains("SplitFilename"))
                                        {
                                            var splitFilename = filepath.Split(';');
                                            var outputMsg = GetMultifileName(lstdtSplitfileName, null);
                                            if (!string.IsNullOrEmpty(outputMsg))
                                            {
                                                sResult = outputMsg + sResult;
                                                goto done;
                                            }

                                            string sql = "SELECT EMP_NO, COST_CENTRE FROM EMP_PROS";
                                            dbCon.FillTable(sql, dbCon.dbTrans, dtCostCentreQuery);
                                            if (!string.IsNullOrEmpty(dbCon.ErrMsg.Trim()))
                                            {
                                                sResult = dbCon.ErrMsg.Trim() + sResult;
                                                goto done;
                                            }
                                        }
                                    }
                                    #endregion

                                    // preparedata turns each table into text. The branches below
                                    // differ in whether they write each table at once, flush when
                                    // a certain table name arrives, or leave the text in result
                                    // for the single write after the loop.
                                    for (int i = 0; i < existtable; i++)
                                    {
                                        // The target name carries formatting hints around '='. For
                                        // example, "\",\"=\"H\"" splits into "\",\"" and "\"H\"".
                                        // The first part is longer than two characters, so its
                                        // character at index 1, ',', becomes the text qualifier;
                                        // the second part's character at index 1 is 'H', so
                                        // transposecolumn becomes 'T'.
                                        string[] columnprocess = table[i].ToString().Split('=');
                                        //OMG request dont use csv format to prevent excel will change format. will keyin the last 2 character 
                                        char textqualifier = '\0';
                                        char transposecolumn = '\0';
                                        if (columnprocess.Length > 0 && columnprocess[0].Length > 2)
                                            textqualifier = columnprocess[0].Substring(1, 2).ToCharArray()[0];
                                        // Any other character in that position gives 'F'. A
                                        // missing or short part leaves the '\0' default, as it
                                        // does for the qualifier.
                                        if (columnprocess.Length > 1 && columnprocess[1].Length > 2)
                                            transposecolumn = (columnprocess[1].Substring(1, 2).ToCharArray()[0] == 'H') ? 'T' : 'F';
                                        // For one customization code, the table name picks a fixed
                                        // file under PHFileName and each table is written on its
                                        // own. A table with any other name reuses whichever file
                                        // path was set last.
                                        if (pheader.CUSTOMIZE_COMPANY == "HNF")
                                        {
                                            if (dsTable2.Tables[i].TableName == "Employee")
                                                filepath = pheader.PHFileName + "\\staff_particular_hnf.txt";
                                            if (dsTable2.Tables[i].TableName == "Career")
                                                filepath = pheader.PHFileName + "\\staff_career_progression_hnf.txt";
                                            if (dsTable2.Tables[i].TableName == "Leave")
                                                filepath = pheader.PHFileName + "\\staff_leaves_hnf.txt";


                                            result = csvbal.preparedata(dsTable2.Tables[i], textqualifier, accesstoken.Customize_Company, transposecolumn, accesstoken);
                                            tempsResult = csvbal.WriteToFile(result, filepath, "", accesstoken.Customize_Company);
                                            sResult = tempsResult + Environment.NewLine + sResult;
                                        }
                                        else if (pheader.PHName == "FSI_PAY_SG")
                                        {
                                            // Text builds up until a DocumentDetail or
                                            // PayrollDetail table arrives, and that table writes
                                            // everything gathered so far into its .dat file in
                                            // path. Only the DocumentDetail write clears result,
                                            // so the payroll file gets whatever was prepared after
                                            // that write.
                                            result += csvbal.preparedata(dsTable2.Tables[i], textqualifier, "FSI_PAY_SG", transposecolumn, accesstoken);
                                            if (dsTable2.Tables[i].TableName == "DocumentDetail")
                                            {
                                                tempsResult = csvbal.WriteToFile(result, "DocumentsOfRecord.dat", path, "FSI_PAY_SG");
                                                sResult = tempsResult + Environment.NewLine + sResult;
                                                result = "";
                                            }
                                            else if (dsTable2.Tables[i].TableName == "PayrollDetail")
                                            {
                                                tempsResult = csvbal.WriteToFile(result, "PayrollInterfaceInboundRecord.dat", path, "FSI_PAY_SG");
                                                sResult = tempsResult + Environment.NewLine + sResult;
                                            }
                                        }
                                        else if (pheader.PHName == "MOS_PAY_SG" || pheader.PHName == "MOS_IRAS_SG")
                                        {
                                            // Manifests are written to finalpath, outside the
                                            // working folder that is zipped later. The file name
                                            // is passed to WriteToFile with its [yyyymmdd] text as
                                            // written here.
                                            result += csvbal.preparedata(dsTable2.Tables[i], textqualifier, pheader.PHName, transposecolumn, accesstoken);

                                            if (dsTable2.Tables[i].TableName == "MOS_PAY_SG")
                                            {
                                                tempsResult = csvbal.WriteToFile(result, "External_Payslips_Manifest_MOSIN_Monthly_[yyyymmdd].csv", finalpath, pheader.PHName);
                                                sResult = tempsResult + Environment.NewLine + sResult;
                                                result = "";
                                            }
                                            else if (dsTable2.Tables[i].TableName == "MOS_IRAS_SG")
                                            {
                                                tempsResult = csvbal.WriteToFile(result, "External_Payroll_Documents_Manifest_MOSIN_Monthly_[yyyymmdd].csv", finalpath, pheader.PHName);
                                                sResult = tempsResult + Environment.NewLine + sResult;
                                                result = "";
                                            }
                                        }
                                        else if (pheader.PHName == "E-PAYROLL TIMES LEAVE EXPORT")
                                        {
                                            // The table name carries a date format after its
                                            // prefix. For example, "User_interface_yyyyMMdd" gives
                                            // filenameparam "yyyyMMdd", which is replaced by
                                            // today's date, so on 5 March 2024 the file is
                                            // User_interface_20240305.csv in path.
                                            result += csvbal.preparedata(dsTable2.Tables[i], textqualifier, accesstoken.Customize_Company, transposecolumn, accesstoken);
                                            string filenameparam = string.Empty;
                                            if (dsTable2.Tables[i].TableName.StartsWith("User_interface_"))
                                            {
                                                filenameparam = dsTable2.Tables[i].TableName.Replace("User_interface_", "");
                                                tempsResult = csvbal.WriteToFile(result, dsTable2.Tables[i].TableName.Replace(filenameparam, DateTime.Now.ToString(filenameparam)) + ".csv", path, accesstoken.Customize_Company);
                                                sResult = tempsResult + Environment.NewLine + sResult;
                                                result = "";
                                            }
                                            else if (dsTable2.Tables[i].TableName.StartsWith("Leave_interface_"))
                                            {
                                                filenameparam = dsTable2.Tables[i].TableName.Replace("Leave_interface_", "");
                                                // The leave interface write, unlike the user
                                                // interface write above, does not clear result
                                                // afterwards.
                                                tempsResult = csvbal.WriteToFile(result, dsTable2.Tables[i].TableName.Replace(filenameparam, DateTime.Now.ToString(filenameparam)) + ".csv", path, accesstoken.Customize_Company);
                                                sResult = tempsResult + Environment.NewLine + sResult;
                                            }
                                        }
                                        else if (pheader.PHName == "EMPLOYEE DATA TIMES LEAVE EXPORT")
                                        {
                                            // Tables whose names start with EMPLOYEE or LEAVE are
                                            // written to path as TableName.txt, each with the text
                                            // gathered since the last reset; only the EMPLOYEE
                                            // write resets result.
                                            result += csvbal.preparedata(dsTable2.Tables[i], textqualifier, accesstoken.Customize_Company, transposecolumn, accesstoken);
                                            if (dsTable2.Tables[i].TableName.StartsWith("EMPLOYEE"))
                                            {
                                                tempsResult = csvbal.WriteToFile(result, dsTable2.Tables[i].TableName + ".txt", path, accesstoken.Customize_Company);
                                                sResult = tempsResult + Environment.NewLine + sResult;
                                                result = "";
                                            }
                                            else if (dsTable2.Tables[i].TableName.StartsWith("LEAVE"))
                                            {
                                                tempsResult = csvbal.WriteToFile(result, dsTable2.Tables[i].TableName + ".txt", path, accesstoken.Customize_Company);
                                                sResult = tempsResult + Environment.NewLine + sResult;
                                            }
                                        }
                                        else if (pheader.PHName == "EPAYROLL EMPLOYEE LEAVE DATA EXPORT" || accesstoken.CompanyKey.ToUpper().Trim() == "LANLETO")
                                        {
                                            // This branch is taken for any LANLETO company key,
                                            // not only for the two named headers.
                                            if (accesstoken.CompanyKey.ToUpper().Trim() == "LANLETO" && (pheader.PHName.Trim().ToLower() == "leave taken data export" || pheader.PHName.Trim().ToLower() == "employee master data export"))
                                            {
                                                // For the two named exports under one company key,
                                                // each table goes to its own .csv in the PHFileName
                                                // folder. The name comes from the TCName of the
                                                // detail that produced the table, through
                                                // tableDetailIndex; for example, TCName "SG " on a
                                                // leave export gives LeaveData_SG.csv.
                                                result = csvbal.preparedata(dsTable2.Tables[i], textqualifier, accesstoken.Customize_Company, transposecolumn, accesstoken);
                                                if (pheader.PHName.Trim().ToLower() == "employee master data export")
                                                    filepath = "EmpMasterData_" + pheader.PDetail[tableDetailIndex[i]].TCondition.TCName.Trim() + ".csv";
                                                if (pheader.PHName.Trim().ToLower() == "leave taken data export")
                                                    filepath = "LeaveData_" + pheader.PDetail[tableDetailIndex[i]].TCondition.TCName.Trim() + ".csv";
                                                tempsResult = csvbal.WriteToFile(result, filepath, pheader.PHFileName, accesstoken.Customize_Company);
                                                sResult = tempsResult + Environment.NewLine + sResult;
                                                result = "";
                                            }
                                            else
                                            {
                                                // Here text builds up until an EMPdata table,
                                                // written as .txt, or a LeaveData table, written as
                                                // .csv, arrives; both are written into path, and
                                                // only the EMPdata write clears result.
                                                result += csvbal.preparedata(dsTable2.Tables[i], textqualifier, accesstoken.Customize_Company, transposecolumn, accesstoken);
                                                if (dsTable2.Tables[i].TableName == "EMPdata")
                                                {
                                                    tempsResult = csvbal.WriteToFile(result, dsTable2.Tables[i].TableName + ".txt", path, accesstoken.Customize_Company);
                                                    sResult = tempsResult + Environment.NewLine + sResult;
                                                    result = "";
                                                }
                                                else if (dsTable2.Tables[i].TableName == "LeaveData")
                                                {
                                                    tempsResult = csvbal.WriteToFile(result, dsTable2.Tables[i].TableName + ".csv", path, accesstoken.Customize_Company);
                                                    sResult = tempsResult + Environment.NewLine + sResult;
                                                }
                                            }
                                        }
                                        else if (pheader.PHName == "EMPLOYEE EXPORT (LAP)" || accesstoken.Customize_Company.ToUpper().Trim() == "LAP")
                                        {
                                            // A table with exactly one row whose fourth column is
                                            // blank is treated as empty. The row is deleted and
                                            // AcceptChanges removes it, so preparedata sees no
                                            // rows; this check reads column index 3, so such a
                                            // table needs at least four columns.
                                            if (dsTable2.Tables[i].Rows.Count == 1 && dsTable2.Tables[i].Rows[0][3].ToString().Trim() == string.Empty)
                                            {
                                                dsTable2.Tables[i].Rows[0].Delete();
                                                dsTable2.Tables[i].AcceptChanges();
                                            }
                                            result += csvbal.preparedata(dsTable2.Tables[i], textqualifier, accesstoken.Customize_Company, transposecolumn, accesstoken);
                                            if (dsTable2.Tables[i].TableName.ToUpper() == "CREATEEMPLOYEE")
                                            {
                                                // The file name is today's date as yyyyMMdd plus a
                                                // fixed suffix per table name. For example, on 5
                                                // March 2024 a CREATEEMPLOYEE table is written as
                                                // 20240305 followed by its NEW suffix and .csv in
                                                // the PHFileName folder.
                                                filepath = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0') + DateTime.Now.Day.ToString().PadLeft(2, '0') + "LAPNEW";
                                                tempsResult = csvbal.WriteToFile(result, filepath + ".csv", pheader.PHFileName, accesstoken.Customize_Company);
                                                sResult = tempsResult + Environment.NewLine + sResult;
                                                result = "";
                                            }
                                            else if (dsTable2.Tables[i].TableName.ToUpper() == "UPDATEEMPLOYEE")
                                            {
                                                filepath = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0') + DateTime.Now.Day.ToString().PadLeft(2, '0') + "LAPUPDATE";
                                                tempsResult = csvbal.WriteToFile(result, filepath + ".csv", pheader.PHFileName, accesstoken.Customize_Company);
                                                sResult = tempsResult + Environment.NewLine + sResult;
                                                result = "";
                                            }
                                            else if (dsTable2.Tables[i].TableName.ToUpper() == "TERMINATEEMPLOYEE")
                                            {
                                                filepath = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0') + DateTime.Now.Day.ToString().PadLeft(2, '0') + "LAPTERMINATE";
                                                tempsResult = csvbal.WriteToFile(result, filepath + ".csv", pheader.PHFileName, accesstoken.Customize_Company);
                                                sResult = tempsResult + Environment.NewLine + sResult;
                                                result = "";
                                            }
                                        }
                                        else if (pheader.PHName == "PAYROLL LEAVE HRIS EXPORT")
                                        {
                                            result += csvbal.preparedata(dsTable2.Tables[i], textqualifier, accesstoken.Customize_Company, transposecolumn, accesstoken);
                                            // Each table is written on its own, with
                                            // [DatabaseName] in its name replaced by the company
                                            // key; for example, "LEAVE_[DatabaseName]" with key
                                            // PAYDB gives LEAVE_PAYDB.txt. result is reset between
                                            // tables so each file holds only its own table, and
                                            // the single write after the loop excludes this
                                            // header.
                                            tempsResult = csvbal.WriteToFile(result, dsTable2.Tables[i].TableName.Replace("[DatabaseName]", accesstoken.CompanyKey) + ".txt", path, accesstoken.Customize_Company);
                                            sResult = tempsResult + Environment.NewLine + sResult;
                                            if (i != existtable - 1)
                                                result = "";
                                        }
                                        else if (pheader.PHName == "LEAVE RECORD EXPORT")
                                        {
                                            // The qualifier applies only when the target table
                                            // name contains a double quote; otherwise '\0' is
                                            // passed. The text collects for the single write after
                                            // the loop.
                                            char textqualifier2 = '\0';
                                            if (table[i].ToString().Split('"').Length > 1)
                                                textqualifier2 = textqualifier;
                                            result += csvbal.preparedata(dsTable2.Tables[i], textqualifier2, pheader.PHName, transposecolumn, accesstoken);
                                        }
                                        else if (pheader.PHName == "HC PAYROLL DATA" || pheader.PHName == "PAYROLL DATA EXPORT")
                                        {
                                            result += csvbal.preparedata(dsTable2.Tables[i], textqualifier, pheader.PHName, transposecolumn, accesstoken);
                                        }
                                        else if (pheader.PHName.Contains("(EXPORT MULTIFILE)") || pheader.PHName == "API TMS EMP INTERFACE" || pheader.PHName == "API TMS LEAVE INTERFACE")
                                        {
                                            // Every split is taken from the full table, while
                                            // dtWithOutSplitFileName shrinks as each cost centre's
                                            // rows are taken out. For example, with one entry
                                            // whose key is NORTH and value is CC01, the employees
                                            // that EMP_PROS lists under CC01 are matched on IDNO,
                                            // for the emp interface, or "Employee no", for the
                                            // leave interface, and written to the path with
                                            // {SplitFilename} replaced by NORTH.
                                            DataTable dtWithOutSplitFileName = dsTable2.Tables[i].Copy();
                                            filepath = filepath.Replace("{CompanyCode}", accesstoken.CompanyKey);
                                            for (int j = 0; j < lstdtSplitfileName.Count; j++)
                                            {
                                                DataTable dtSplitFilename = dsTable2.Tables[i].Copy();
                                                string costCentre = $"COST_CENTRE = '{lstdtSplitfileName.ElementAt(j).Value}'";
                                                //select cc in emp pros
                                                var costCentreRows = dtCostCentreQuery.Select(costCentre);
                                                var tempSplitCol = costCentreRows.Length > 0 ? costCentreRows.CopyToDataTable() : dtCostCentreQuery.Clone();
                                                //check emp no exist ds.table
                                                string columnName = String.Empty;
                                                if (pheader.PHName == "TMS EMP INTERFACE (EXPORT MULTIFILE)" || pheader.PHName == "API TMS EMP INTERFACE")
                                                {
                                                    columnName = "IDNO"; //column mapping name
                                                }
                                                else if (pheader.PHName == "TMS LEAVE INTERFACE (EXPORT MULTIFILE)" || pheader.PHName == "API TMS LEAVE INTERFACE")
                                                {
                                                    columnName = "Employee no"; //column mapping name
                                                }
                                                var employeesToRemove = from row1 in dtSplitFilename.AsEnumerable()
                                                                        where tempSplitCol.AsEnumerable().Any(row2 => row1[columnName].ToString().Trim() == row2["EMP_NO"].ToString().Trim())
                                                                        select row1;
                                                // Except with DataRowComparer.Default compares rows
                                                // by field values, and as a set operation it returns
                                                // each distinct remaining row once.
                                                var remainingRows = dtWithOutSplitFileName.AsEnumerable().Except(employeesToRemove, DataRowComparer.Default).ToList();
                                                dtWithOutSplitFileName = remainingRows.Count > 0 ? remainingRows.CopyToDataTable() : dtWithOutSplitFileName.Clone();

                                                // An empty selection is reported, but the split file
                                                // is still written from an empty clone of the table.
                                                if (!employeesToRemove.Any())
                                                    sResult = "No row selected. Check on whether cost centre correct" + Environment.NewLine + sResult;
                                                else
                                                    sResult = "Row count after select cost centre (" + lstdtSplitfileName.ElementAt(j).Value + ") : " + employeesToRemove.Count().ToString() + Environment.NewLine + sResult;

                                                dtSplitFilename = employeesToRemove.Any() ? employeesToRemove.CopyToDataTable() : dtSplitFilename.Clone();

                                                var filepath2 = filepath.Replace("{SplitFilename}", lstdtSplitfileName.ElementAt(j).Key);
                                                result += csvbal.preparedata(dtSplitFilename, textqualifier, accesstoken.Customize_Company, transposecolumn, accesstoken, pheader.PDetail[i], columnprocess.Length > 0 && columnprocess[0] == "\"SPACE\"");
                                                tempsResult = csvbal.WriteToFile(result, filepath2, "",  accesstoken.Customize_Company);
                                                sResult = tempsResult + Environment.NewLine + sResult;
                                                result = "";
                                            }
                                            // The remainder file drops "_{SplitFilename}" from the
                                            // path, so EMP_{SplitFilename}.txt becomes EMP.txt. It
                                            // holds the rows that matched no listed cost centre.
                                            var filepath3 = filepath.Replace("_{SplitFilename}", "");
                                            sResult = "Row count filter selected cost centre: " + dtWithOutSplitFileName.Rows.Count.ToString() + Environment.NewLine + sResult;
                                            result += csvbal.preparedata(dtWithOutSplitFileName, textqualifier, accesstoken.Customize_Company, transposecolumn, accesstoken, pheader.PDetail[i], columnprocess.Length > 0 && columnprocess[0] == "\"SPACE\"");
                                            tempsResult = csvbal.WriteToFile(result, filepath3, "", accesstoken.Customize_Company);
                                            sResult = tempsResult + Environment.NewLine + sResult;
                                            result = "";
                                        }
                                        else
                                        {
                                            // By default each table's text is added to result for
                                            // the single write after the loop; the last argument
                                            // is true when the qualifier part of the name is
                                            // exactly "SPACE" in quotes.
                                            result += csvbal.preparedata(dsTable2.Tables[i], textqualifier, accesstoken.Customize_Company, transposecolumn, accesstoken, pheader.PDetail[i], columnprocess.Length > 0 && columnprocess[0] == "\"SPACE\"");
                                        }
                                    }

                                    // Array.Exists tests Contains on PHName, so "(EXPORT
                                    // MULTIFILE)" excludes any header that includes that text. For
                                    // every other header, the collected text goes into one file at
                                    // filepath, with {CompanyCode} replaced and IsMergeFile passed
                                    // through; filepath may still hold a name set by a per-table
                                    // branch above.
                                    if (result != "" && pheader.CUSTOMIZE_COMPANY != "HNF" && !Array.Exists(new string[] { "FSI_PAY_SG", "MOS_PAY_SG", "MOS_IRAS_SG",
                                                                                                                           "E-PAYROLL TIMES LEAVE EXPORT", "EMPLOYEE DATA TIMES LEAVE EXPORT", "EPAYROLL EMPLOYEE LEAVE DATA EXPORT",
                                                                                                                           "PAYROLL LEAVE HRIS EXPORT", "(EXPORT MULTIFILE)", "API TMS EMP INTERFACE", "API TMS LEAVE INTERFACE" },
                                        element => pheader.PHName.Contains(element)))
                                    {
                                        filepath = filepath.Replace("{CompanyCode}", accesstoken.CompanyKey);
                                        tempsResult = csvbal.WriteToFile(result, filepath, "", accesstoken.Customize_Company, pheader.IsMergeFile);
                                        sResult = tempsResult + Environment.NewLine + sResult;
                                    }
                                }
                            }
                            else
                            {
                                // GENERAL PAYROLL logic is handled as dynamic logic, and the flag
                                // also switches on ValidateAndSetTransType and is passed on to
                                // RunDynamicLogic.
                                var dynamicLogic = false;

                                if (pheader.PLogic.PLName.ToString().ToUpper().Contains("GENERAL PAYROLL"))
                                    dynamicLogic = true;

                                // Tables are walked from last to first. Only tables whose target
                                // name contains TABLE_REF or CASUAL are reworked here; all others
                                // reach the write loop unchanged.
                                if ((pheader.PLogic.PLName.ToString().ToUpper().Contains("DYNAMIC")) || dynamicLogic || (pheader.PLogic.PLName.ToString().ToUpper().Trim() == "TEXTIMPORT"))
                                {
                                    for (int i = existtable - 1; i >= 0; i--)
                                    {
                                        if ((table[i].ToString().ToUpper().ToString().Contains("TABLE_REF")))
                                        {

                                            DataTable tempTableData = dsTable2.Tables[i];
                                            // Employee skipping runs only when the owning detail's
                                            // condition value contains SKPEMP, and its message
                                            // text adds to tempsResult.
                                            if (tempTableData != null && tempTableData.Rows.Count > 0 && pheader.PDetail[tableDetailIndex[i]].TCondition.Value.Contains("SKPEMP"))
                                                tempsResult += SkipInvalidEmployee(ref tempTableData, ref sResult, dbCon);
                                            //Convert empno from nric if employment is merged
                                            if (tempTableData != null && tempTableData.Rows.Count > 0 && pheader.PHName.Contains("WITHOUT_EMPNO"))
                                            {
                                                // A message containing "System Error" stops the run.
                                                // One containing "Skipped" is reported, and
                                                // processing goes on with the rows left in
                                                // tempTableData.
                                                var errResult = ConvertEmpNoFromNric(ref tempTableData, dbCon);
                                                if (!string.IsNullOrEmpty(errResult))
                                                {
                                                    if (errResult.Contains("System Error"))
                                                    {
                                                        sResult = "System Fail" + "\r\n" +
                                                                  "----------------" + "\r\n" + "\r\n" +
                                                                  errResult + Environment.NewLine + sResult;
                                                        goto done;
                                                    }
                                                    else if (errResult.Contains("Skipped"))
                                                    {
                                                        sResult = "Validation Output" + "\r\n" +
                                                                  "----------------" + "\r\n" + "\r\n" +
                                                                  errResult + Environment.NewLine + sResult;
                                                    }
                                                }
                                            }
                                            //validate and set trans type for casual sdlg
                                            if (tempTableData != null && tempTableData.Rows.Count > 0 && dynamicLogic)
                                                tempsResult = ValidateAndSetTransType(ref tempTableData, pheader.PERIOD.Substring(0, 4),
                                                    Path.GetExtension(pheader.PHFileName).ToLower() == ".csv", accesstoken.Customize_Company, dbCon,
                                                    pheader.PHName.Contains("(OVERWRITE RECURRING)"));

                                            // For headers marked (OVERWRITE RECURRING), the flag
                                            // passed to ValidateAndSetTransType above is true as
                                            // well, and invalid recurring rows are then removed
                                            // from the table by ref, with messages added to
                                            // tempsResult.
                                            if (pheader.PHName.Contains("(OVERWRITE RECURRING)"))
                                            {
                                                //Vallidate and skip invalid recurring record
                                                tempsResult += ValidateAndSkipInvalidRecurring(ref tempTableData, ref sResult, dbCon);
                                            }

                                            // SkipMonthlyEmployee runs only for the named dynamic
                                            // import and adds any message to tempsResult.
                                            if (tempTableData != null && tempTableData.Rows.Count > 0 && pheader.PHName == "DYNAMIC BELVOZA IMPORT")
                                                tempsResult += SkipMonthlyEmployee(ref tempTableData, dbCon);

                                            // Any validation text from the steps above stops the
                                            // whole run before RunDynamicLogic. goto done skips
                                            // TransCommit, so no table is written and no later
                                            // table is processed.
                                            if (tempsResult != string.Empty)
                                            {
                                                sResult = "Validation Fail" + "\r\n" +
                                                          "----------------" + "\r\n" + "\r\n" +
                                                          tempsResult + Environment.NewLine + sResult;
                                                goto done;
                                            }

                                            // RunDynamicLogic works on the table by ref, so the
                                            // table added back below carries its changes.
                                            // HasError, HasTerminated and bInvalid are read right
                                            // after it returns: error text replaces sResult
                                            // entirely, while terminated or invalid rows keep only
                                            // a fixed notice followed by the details.
                                            tempsResult = RunDynamicLogic(ref tempTableData, pheader.PERIOD, tablereftemp, table[i], dynamicLogic, accesstoken);

                                            if (HasError && tempsResult != string.Empty)
                                            {
                                                sResult = tempsResult;
                                                goto done;
                                            }
                                            if ((HasTerminated || bInvalid))
                                            {
                                                sResult = "with Error(s)...\r\n\r\n*** Please correct Error(s) and Re-Import again ***\r\n" + tempsResult;
                                                goto done;
                                            }

                                            // RemoveAt followed by Add puts the validated table
                                            // last in dsTable2. The tables after it are then moved
                                            // behind it, so dsTable2 positions still line up
                                            // one-to-one with table[].
                                            dsTable2.Tables.RemoveAt(i);
                                            dsTable2.Tables.Add(tempTableData);
                                            // For example, with three tables [A, B, C] and i = 1,
                                            // RemoveAt and Add give [A, C, B'], and the single
                                            // pass of this loop moves C to the end, giving [A, B',
                                            // C].
                                            for (int m = i + 1; m < existtable; m++)
                                            {
                                                DataTable movedTable = dsTable2.Tables[i];
                                                dsTable2.Tables.RemoveAt(i);
                                                dsTable2.Tables.Add(movedTable);
                                            }
                                        }

                                        // Casual tables are validated and then processed even when
                                        // validation failed; the failure banner is added to
                                        // sResult but does not stop the run. An empty casual table
                                        // ends the run, with sResult replaced by "No data found.".
                                        if ((table[i].ToString().ToUpper().Contains("CASUAL")))
                                        {
                                            DataTable tempTableData = dsTable2.Tables[i];

                                            //Step 1: Perform validation
                                            if (tempTableData != null && tempTableData.Rows.Count > 0)
                                                tempsResult = ValidateCasualImport(tempTableData, accesstoken.Customize_Company, pheader.CompanyCode, dbCon);
                                            else
                                            {
                                                sResult = "No data found.";
                                                goto done;
                                            }

                                            if (tempsResult != string.Empty)
                                            {
                                                sResult = "Validation Fail" + "\r\n" +
                                                          "----------------" + "\r\n" + "\r\n" +
                                                          tempsResult + Environment.NewLine + sResult;
                                            }

                                            //Step 2: Create and update employee				  
                                            if (tempTableData.Rows.Count > 0)
                                            {
                                                // ProcessCasualData gets the table after validation.
                                                // An error with text replaces sResult and ends the
                                                // run without commit.
                                                tempsResult = ProcessCasualData(tempTableData, tablereftemp, accesstoken);

                                                if (HasError && tempsResult != string.Empty)
                                                {
                                                    sResult = tempsResult;
                                                    goto done;
                                                }

                                                // For one customization code, the BATCHNO of the
                                                // first row is added as a code in category BAT, with
                                                // the same text as code and description.
                                                if (accesstoken.Customize_Company == "JFH")
                                                {
                                                    try
                                                    {
                                                        CodeBAL codebal = new CodeBAL(dbCon);
                                                        Code code = new Code();
                                                        code.CODE = tempTableData.Rows[0]["BATCHNO"].ToString().Trim();
                                                        code.DESC = tempTableData.Rows[0]["BATCHNO"].ToString().Trim();
                                                        code.Category.Code = "BAT";
                                                        code.IsActive = 1;
                                                        codebal.Insert(code, new ESetup0(), accesstoken);
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        // A "Duplicate Code" error means the batch code
                                                        // already exists and is ignored; any other insert
                                                        // error is reported, and the run continues.
                                                        if (ex.Message != "Duplicate Code")
                                                            sResult = ex.Message + Environment.NewLine + sResult;
                                                    }
                                                }
                                            }

                                            dsTable2.Tables.RemoveAt(i);
                                            dsTable2.Tables.Add(tempTableData);
                                            for (int m = i + 1; m < existtable; m++)
                                            {
                                                DataTable movedTable = dsTable2.Tables[i];
                                                dsTable2.Tables.RemoveAt(i);
                                                dsTable2.Tables.Add(movedTable);
                                            }
                                        }
                                    }
                                }

                                // Every non-empty table is written to its target. The inbound
                                // header and customization pairs use exporttotableIDAM. When the
                                // first detail's condition name is JOBCOSTIMPORT, the raw first
                                // retrieved table and dtRecord are passed instead of the copy,
                                // once per non-empty table.
                                for (int i = 0; i < existtable; i++)
                                {
                                    if (dsTable2.Tables[i].Rows.Count > 0)
                                    {
                                        if (accesstoken.Customize_Company == "CHEERS" && pheader.PHName == "CORP CHEERS IDAM IN" ||
                                        accesstoken.Customize_Company == "FCIDAM" && pheader.PHName == "CHEERS FRAN IDAM IN" ||
                                        accesstoken.Customize_Company == "NEIDAM" && pheader.PHName == "DRAVEZO Enterprise IDAM IN")
                                            tempsResult = sqlbal.exporttotableIDAM(pheader, dsTable2.Tables[i].Copy(), accesstoken);
                                        else if (pheader.PDetail[0].TCondition.TCName == "JOBCOSTIMPORT") //issues with formatted excel
                                            ProcessJobCostingInterface(dsTable.Tables[0], dtRecord, pheader.PERIOD, pheader.CYCLE, ref tempsResult, dbCon, accesstoken.CompanyKey, accesstoken.User.UserID);
                                        else
                                            tempsResult = sqlbal.exporttotable(pheader, dsTable2.Tables[i].Copy(), table[i], accesstoken, pheader.PDetail[tableDetailIndex[i]].TCondition.Value.ToUpper().Contains("DELETE"), dbCon);

                                        sResult = tempsResult + Environment.NewLine + sResult;
                                    }
                                }
                            }
                            // This step also runs after exports. A target named exactly
                            // TABLE_REF_TEMP triggers overtime handling: OTCALCULATION logic runs
                            // only checkOT, and any other logic runs PrepareOT and then
                            // TransfertoTableRef. Logic names containing DYNAMIC skip it, while
                            // GENERAL PAYROLL and TEXTIMPORT still reach it.
                            if (!(pheader.PLogic.PLName.ToString().ToUpper().Contains("DYNAMIC")))
                            {
                                for (int i = 0; i < existtable; i++)
                                {//TABLE_REF_TEMP
                                    #region Assign the Overtime Prorate
                                    if (table[i].ToString().ToUpper().ToString() == "TABLE_REF_TEMP")
                                    {
                                        if (pheader.PLogic.PLName.ToString().ToUpper().Contains("OTCALCULATION"))
                                        {
                                            tableReftempBAL.checkOT(tablereftemp, accesstoken);
                                        }
                                        else
                                        {
                                            tableReftempBAL.PrepareOT(tablereftemp, accesstoken);

                                            tableReftempBAL.TransfertoTableRef(accesstoken);
                                        }
                                    }
                                    #endregion
                                }
                            }
                        }

                        #region Export to Zip and send email
                        // Delivery sits outside the istable check, so it runs even when no detail
                        // returned data. The FSI and MOS branches check that path was set, which
                        // happens only in the text export setup.
                        if (pheader.PHName == "FSI_PAY_SG")
                        {
                            if (!string.IsNullOrEmpty(path))
                            {
                                if (!Directory.Exists(path + "\\BlobFiles"))
                                {
                                    Directory.CreateDirectory(path + @"\BlobFiles");
                                }

                                #region Fetch Payslip and save to Folder
                                // Payslips for the header's period and cycle are fetched as stored
                                // PDF bytes and written to BlobFiles inside the working folder, so
                                // they end up in the zip with the .dat files.
                                var listEmailPayslip = new List<EmailPayslip>();
                                EmailPayslip emailPayslip = new EmailPayslip();
                                emailPayslip.Period.Value = pheader.PERIOD;
                                emailPayslip.Cycle.Code = pheader.CYCLE;
                                listEmailPayslip.Add(emailPayslip);
                                var payslipDAL = new TpayslipDAL();
                                DataTable dtPayslipBlob = payslipDAL.GetPayslip(listEmailPayslip, dbCon, accesstoken.User.UserID);

                                if (dtPayslipBlob.Rows.Count > 0)
                                {
                                    foreach (DataRow dr in dtPayslipBlob.Rows)
                                    {
                                        var filename = dr["EMPCODE"].ToString().Trim() + "_" + dr["EMP_NAME"].ToString().Trim().Replace(" ", "_") + "_" + pheader.PERIOD.Trim() + pheader.CYCLE.Trim() + "_Payslip.pdf";

                                        // Characters that Windows does not allow in file names are
                                        // removed from a name built from employee code, name,
                                        // period and cycle, after spaces in the name became
                                        // underscores. For example, code E01 and name "A/B C" give
                                        // E01_AB_C, then the period and cycle, then _Payslip.pdf.
                                        filename = filename.Replace(@"\", "").Replace(@"/", "").Replace(":", "").Replace("*", "").Replace("?", "").Replace("|", "").Replace("<", "").Replace(">", "").Replace("\"", "");

                                        using (FileStream fs = File.Create(path + @"\BlobFiles\" + filename))
                                        {
                                            Byte[] report = (Byte[])dr["TPAYSLIP"];
                                            fs.Write(report, 0, report.Length);
                                            fs.Close();
                                        }
                                    }
                                }
                                #endregion
                                #region Zip folder in Folder filename IN\FSI_PAY_<date DDMMMYYYY
                                // The whole working folder is zipped to a sibling file with the
                                // same name plus .zip; for example, IN\FSI_SG_PAY_29Feb2024 gives
                                // IN\FSI_SG_PAY_29Feb2024.zip.
                                using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile())
                                {
                                    zip.AddDirectory(path);
                                    zip.Save(path + ".zip");
                                }
                                #endregion

                                #region Use PGP to encrypt and download to \OUT using SFTP
                                // FSI_ENCRYPT gets the base folder and the working folder. The
                                // SFTP send runs only when credentials for FSI_PAY_SG load, with
                                // zLog.txt in the base folder as the log path.
                                FSI_ENCRYPT(finalpath, path);

                                if (Get_SFTP_CREDENTIAL_SETTING("FSI_PAY_SG", finalpath + "\\zLog.txt", ""))
                                {
                                    SendSftp(finalpath + "\\zLog.txt", finalpath);
                                }
                                #endregion
                            }
                        }
                        else if ((pheader.PHName == "EXPORT EMP DATA RECORD" && accesstoken.Customize_Company == "ST") ||
                                  (pheader.PHName == "EXPORT EMP LEAVE RECORD" && accesstoken.Customize_Company == "ST"))
                        {
                            #region SFTP
                            var destinationLogLocation = string.Empty;
                            if (ConfigurationManager.AppSettings.AllKeys.Contains("LogFileLocation"))
                                destinationLogLocation = ConfigurationManager.AppSettings["LogFileLocation"].ToString();

                            // The single file in finalpath, PHFileName, is sent alone. Credentials
                            // that fail to load add a message but do not stop the run.
                            if (Get_SFTP_CREDENTIAL_SETTING(accesstoken.Customize_Company, destinationLogLocation, ""))
                            {
                                SendSftpOnlyOneFile(destinationLogLocation, finalpath);
                            }
                            else
                            {
                                sResult = "SFTP Setting Error on Table SFTP_CREDENTIAL_SETTING" + Environment.NewLine + sResult;
                            }
                            #endregion
                        }
                        else if (pheader.PHName == "E-PAYROLL TIMES LEAVE EXPORT" && accesstoken.Customize_Company == "OMG")
                        {
                            #region SFTP
                            var destinationLogLocation = string.Empty;
                            if (ConfigurationManager.AppSettings.AllKeys.Contains("LogFileLocation"))
                                destinationLogLocation = ConfigurationManager.AppSettings["LogFileLocation"].ToString();
                            // Two passes run in order, each with its own credentials lookup keyed
                            // by the name part. In each pass the last file in path whose name
                            // contains that part is sent, so with several matching files only one
                            // goes out.
                            for (int i = 0; i < 2; i++) // send user interface first before send leave interface
                            {
                                var contains = (i == 0) ? "User_interface" : "Leave_interface";
                                if (Get_SFTP_CREDENTIAL_SETTING(accesstoken.Customize_Company, destinationLogLocation, contains))
                                {
                                    string[] Files = System.IO.Directory.GetFiles(path);
                                    if (Files.Length > 0)
                                    {
                                        var fileToSFTP = string.Empty;
                                        for (int index = 0; index < Files.Length; index++)
                                        {
                                            if (Files[index].ToString().Contains(contains))
                                                fileToSFTP = Files[index].ToString();
                                        }
                                        SendSftpOnlyOneFile(destinationLogLocation, fileToSFTP);
                                    }
                                }
                                else
                                {
                                    sResult = "SFTP Setting Error on Table SFTP_CREDENTIAL_SETTING (" + contains + ")" + Environment.NewLine + sResult;
                                }
                            }
                            #endregion
                        }
                        else if (accesstoken.Customize_Company == "CHEERS" && pheader.PHName == "CORP CHEERS IDAM OUT" ||
                        accesstoken.Customize_Company == "FCIDAM" && pheader.PHName == "CHEERS FRAN IDAM OUT" ||
                        accesstoken.Customize_Company == "NEIDAM" && pheader.PHName == "DRAVEZO Enterprise IDAM OUT")
                        {
                            // Send file to AWS S3
                            var destinationLogLocation = string.Empty;
                            if (ConfigurationManager.AppSettings.AllKeys.Contains("LogFileLocation"))
                                destinationLogLocation = ConfigurationManager.AppSettings["LogFileLocation"].ToString();
                            // The upload of finalpath runs only when all three AWS settings are
                            // non-empty; otherwise nothing is sent and no message is added.
                            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["AWSProfileName"].ToString()) &&
                               !string.IsNullOrEmpty(ConfigurationManager.AppSettings["AWSAccessKey"].ToString()) &&
                               !string.IsNullOrEmpty(ConfigurationManager.AppSettings["AWSSecretKey"].ToString()))
                                SendAWS(destinationLogLocation, finalpath);
                        }
                        else if (pheader.PHName == "PAYROLL DATA EXPORT")
                        {
                            // PGP_ENCRYPT may add to sResult. The SFTP upload runs only when
                            // PHFileName.gpg exists afterwards, with credentials looked up by
                            // header name and a fixed log path.
                            PGP_ENCRYPT(pheader.PHFileName, ref sResult);
                            if (File.Exists(pheader.PHFileName + ".gpg"))
                            {
                                if (Get_SFTP_CREDENTIAL_SETTING(accesstoken.Customize_Company, "", pheader.PHName))
                                {
                                    SendSftpOnlyOneFile(@"C:\PGP\zLog.txt", pheader.PHFileName + ".gpg");
                                }
                                else
                                    sResult = "SFTP Setting Error on Table SFTP_CREDENTIAL_SETTING (" + pheader.PHName + ")" + Environment.NewLine + sResult;
                            }
                        }
                        else if (pheader.PHName == "MOS_PAY_SG" ||
                                 pheader.PHName == "MOS_IRAS_SG")
                        {
                            if (!string.IsNullOrEmpty(path))
                            {
                                if (pheader.PHName == "MOS_PAY_SG")
                                {
                                    var tpayslipDAL = new TpayslipDAL();
                                    List<EmailPayslip> listEmailPslip = new List<EmailPayslip>();
                                    // Distinct Worker values come from the raw first retrieved
                                    // table, not dsTable2. A fixed prefix is stripped to get the
                                    // employee number for each payslip lookup in the header's
                                    // period and cycle.
                                    var dtRecordNo = new DataView(dsTable.Tables[0]).ToTable(true, "Worker");

                                    foreach (DataRow drRecord in dtRecordNo.Rows)
                                    {
                                        EmailPayslip emailPayslip = new EmailPayslip();
                                        emailPayslip.Empno = drRecord["Worker"].ToString().Trim().Replace("MOSIN_", "");
                                        emailPayslip.Period.Value = pheader.PERIOD;
                                        emailPayslip.Cycle.Code = pheader.CYCLE;
                                        listEmailPslip.Add(emailPayslip);
                                    }

                                    var dtPayslip = tpayslipDAL.GetPayslipByPeriod(listEmailPslip, dbCon);

                                    if (dtPayslip.Rows.Count > 0)
                                    {
                                        foreach (DataRow dr in dtPayslip.Rows)
                                        {
                                            // This is the same last-day calculation as the FSI
                                            // path: PERIOD 202402 gives 20240229 in the file name.
                                            // Its result is the same for every row.
                                            var lastDayOfMonth = DateTime.ParseExact(pheader.PERIOD + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture); // Get the last day in the month
                                            lastDayOfMonth = lastDayOfMonth.AddMonths(1);
                                            DateTime dtLastDayOfMonth = lastDayOfMonth.AddDays(-1);

                                            var filename = "MOSIN_" + dr["EMPCODE"].ToString().Trim() + "_MOSIN_Monthly_" + dtLastDayOfMonth.ToString("yyyyMMdd").Trim() + "_Payslip.pdf";

                                            // Each PDF is encrypted with the password GetPassword
                                            // returns for that row before it is written into the
                                            // working folder.
                                            var password = GetPassword(dr, pheader);
                                            byte[] encryptedFile = EncryptPayslipOrIras((Byte[])dr["TPAYSLIP"], password);

                                            using (FileStream fs = File.Create(Path.Combine(path, filename)))
                                            {
                                                fs.Write(encryptedFile, 0, encryptedFile.Length);
                                                fs.Close();
                                            }
                                        }
                                    }
                                }
                                else if (pheader.PHName == "MOS_IRAS_SG")
                                {
                                    var eIrasItems = new EIrasItems();
                                    // IRAS reports are loaded for the year in the first four
                                    // characters of PERIOD. Each row gives one encrypted PDF named
                                    // by employee number and IRAS value.
                                    eIrasItems.Period.Year = pheader.PERIOD.Substring(0, 4);
                                    var employeeDAL = new EmployeeDAL();
                                    var dt = employeeDAL.GetEIrasByYear(eIrasItems, dbCon);

                                    foreach (DataRow dr in dt.Rows)
                                    {
                                        var filename = "MOSIN_" + dr["EMP_NO"].ToString().Trim() + "_" + dr["IRAS"].ToString().Trim() + ".pdf";

                                        var password = GetPassword(dr, pheader);
                                        byte[] encryptedFile = EncryptPayslipOrIras((Byte[])dr["REPORT"], password);

                                        using (FileStream fs = File.Create(Path.Combine(path, filename)))
                                        {
                                            fs.Write(encryptedFile, 0, encryptedFile.Length);
                                            fs.Close();
                                        }
                                    }
                                }

                                // After zipping, PHFileName gets .zip appended and the working
                                // folder is deleted. The manifests stay in finalpath, with the zip
                                // beside them.
                                using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile())
                                {
                                    zip.AddDirectory(path);
                                    zip.Save(path + ".zip");
                                    pheader.PHFileName += ".zip";
                                }

                                if (Directory.Exists(path))
                                {
                                    Directory.Delete(path, true);
                                }
                            }
                        }
                        #endregion
                    }
                    // This is reached only when no goto done was taken and nothing threw. It is
                    // also reached by a run that did nothing because the header's run or automated
                    // flag did not match.
                    dbCon.TransCommit();
                }
                catch (Exception ex)
                {
                    // A failure rolls back dbCon and is reported by adding its message at the end
                    // of sResult, not the start; the method then returns normally instead of
                    // throwing.
                    dbCon.TransRollback();
                    sResult = sResult + "\r\n" + ex.Message;
                }
            }
            finally
            {
                // This runs on every exit, including goto done and return null. Setting the field
                // to null drops the closed connection before the next run creates its own.
                dbCon.CloseConnection();
                dbCon = null;
            }
        // This is the target of every early exit; the finally block above has already closed dbCon
        // when control arrives here.
        done:
            return sResult;
        }
        #endregion
    }
}
