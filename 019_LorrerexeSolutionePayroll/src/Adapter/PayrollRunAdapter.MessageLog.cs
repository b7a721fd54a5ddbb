/*
 * Runs payroll pre-checks and message-log queries against the database held in DB, and also backs
 * up and restores a SQL Server database through files. Each check method selects the records it
 * reports, inserts one MESSAGELOG row per finding with MSG_ID 0 and a table name, and returns
 * either a count or a pass flag. The GetMessageLogCount and GetMessageLog overloads read those
 * rows back by PERIOD, CYCLE and TRANSTYPE, narrowed further by TABLE_NAME or by a lower ID bound.
 * Log inserts and reads share the columns MSG, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME and
 * TRANSTYPE, and the reads group on them. DB must be assigned before any method runs, because
 * every statement goes through it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.eSolution.Class;
using Lorrerex.PayrollCore;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.DbUtil;
using Lorrerex.PayrollScript;
using Lorrerex.Misc;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Lorrerex.eSolution.ePayroll.Adapter 
{
    /// <summary>
    /// Summary description for PayrollRun
    /// </summary>
    public class PayrollRunAdapter : BasePage
    {
        /// <summary>
        /// Connection wrapper that carries every query and statement in this class, read and
        /// written through the DB property.
        /// </summary>
        private myDBConnect db;

        public myDBConnect DB
        {
            get { return this.db; }
            set { this.db = value; }
        }

        /// <summary>
        /// Logs processed employees hired in the period's year who have no TAXCAL_F row for PERIOD
        /// YYYY00 and CYCLE 'E', and returns how many it logged. The year comes from the first four
        /// characters of sPeriod, so '202403' gives 2024 and a lookup of PERIOD '202400'. Indonesia
        /// and Singapore, matched case-insensitively, return 0 before any query runs. Rows in
        /// dtProcessedEmpNo need EMP_NO and HIRED_DATE columns, and a null table logs nothing and
        /// returns 0.
        /// </summary>
        public int GetMessageLogTP3Check(string sPeriod, string sCycle, string sCountry, string sPAGE, string sSQLFilterPastYear, DataTable dtProcessedEmpNo = null)
        {
            int iCountRecord = 0;

            // Substring(0, 4) throws when sPeriod is shorter than four characters, and
            // Convert.ToInt32 throws if those characters are not digits.
            int iYearID = Convert.ToInt32(sPeriod.Substring(0, 4));
            string sSQLEmpDates = string.Empty;

            string sSQLTAXCAL = string.Empty;
            string sMsg;
            bool bIgnoreHdr = false;
            DataTable dt;
            int iCount = 0;

            if (sCountry.ToUpper() == "INDONESIA" || sCountry.ToUpper() == "SINGAPORE")
            {
                return iCountRecord;
            }

            sSQLTAXCAL = string.Empty;
            sMsg = string.Empty;
            bIgnoreHdr = false;
            dt = new DataTable();
            Dictionary<string, object> input = new Dictionary<string, object>();
            input.Add("COUNTRY", sCountry);
            input.Add("PERIOD", sPeriod);
            input.Add("CYCLE", sCycle);
            input.Add("TRANSTYPE", "PROCESS");
            input.Add("MSG", "");
            input.Add("PAGE", sPAGE);
            input.Add("TRANSTAMP", DateTime.Now);

            string sProcessedEmpNo = string.Empty;
            // Builds the inside of an IN list. Each EMP_NO is trimmed, its single quotes are
            // doubled, and the values are joined with ',' so the quotes around them in the SQL
            // close the list. For example, A01 and B'2 give IN ('A01','B''2'). With no rows the
            // list stays IN (''), which matches only a blank code.
            if (dtProcessedEmpNo != null && dtProcessedEmpNo.Rows.Count > 0)
            {
                sProcessedEmpNo = string.Join("','", dtProcessedEmpNo.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim().Replace("'", "''")).ToArray());
            }

            // The result dt holds the processed employees that do have the record, so the loop
            // below treats absence from dt as the finding.
            sSQLTAXCAL = "SELECT EMPCODE FROM dbo.TAXCAL_F \r\nINNER JOIN dbo.EMPLOYEE ON EMPLOYEE.EMP_NO = TAXCAL_F.EMPCODE\r\nWHERE YEAR(EMPLOYEE.HIRED_DATE) = '" + iYearID.ToString() + "'\r\nAND PERIOD = '" + iYearID.ToString() + "00' AND EMPCODE IN ('" + sProcessedEmpNo + "') AND CYCLE = 'E'";
            DB.FillTable(sSQLTAXCAL, false, ref dt);

            iCount = 0;
            string cHeaderMsg = string.Empty;

            if (dtProcessedEmpNo != null)
            {
                foreach (DataRow dr in dtProcessedEmpNo.Rows)
                {
                    // Looks up this processed employee among the fetched TAXCAL_F rows, and an
                    // empty result means no record exists for the year.
                    string filterExpression = "EMPCODE = '" + dr["EMP_NO"].ToString() + "'";
                    DataRow[] rows = dt.Select(filterExpression);

                    if (rows.Length == 0)
                    {
                        // HIRED_DATE is parsed from its string form, so a blank or unparseable
                        // value throws out of the method, since nothing here catches it. The year
                        // test applies the hire-year rule to the processed row itself, because
                        // employees missing from dt never passed through the SQL's hire-year
                        // filter.
                        DateTime sHireDate = DateTime.Parse(dr["HIRED_DATE"].ToString());
                        if (sHireDate.Year == iYearID)
                        {
                            iCount += 1;
                            sMsg = "Employee# " + dr["EMP_NO"].ToString().Trim();
                            // bIgnoreHdr marks that this employee produced a finding, so the
                            // insert below runs once for it and then clears the flag before the
                            // next row.
                            bIgnoreHdr = true;
                        }
                    }

                    if (bIgnoreHdr)
                    {
                        sSQLTAXCAL = "INSERT INTO MESSAGELOG (MSG, TRANSTAMP, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE) " +
                        "VALUES (" + DB.GetParamSyntax() + "MSG, " + DB.GetParamSyntax() + "TRANSTAMP, 0, " + DB.GetParamSyntax() + "PAGE, " + DB.GetParamSyntax() + "PERIOD, " + DB.GetParamSyntax() + "CYCLE, 'EMPLOYEE', " + DB.GetParamSyntax() + "TRANSTYPE) ";

                        // Only MSG changes between inserts. TRANSTYPE is fixed to PROCESS, PAGE,
                        // PERIOD and CYCLE come from the arguments, and TRANSTAMP was taken once
                        // above, so every finding in one call shares those values.
                        input["MSG"] = sMsg + " - " + "Missing TP3 record in PCB Computation for current year hired.";

                        DB.ExecuteNonQuery(sSQLTAXCAL, false, input);

                        cHeaderMsg = string.Empty;
                        bIgnoreHdr = false;
                    }
                }
            }
            iCountRecord = iCount;

            return iCountRecord;
        }


        /// <summary>
        /// Checks for invalid EPF Class Codes
        /// </summary>
        public int GetMessageLogEpfClassCheck(string sPeriod, string sCycle, string sCountry, string sPAGE, string sSQLFilterPastYear, DataTable dtProcessedEmpNo = null)
        {
            // Returns the number of MESSAGELOG rows inserted, one per returned row, so an employee
            // with several matching pay-item rows is logged and counted more than once. With no
            // processed employees the IN list is empty and the result is 0.
            int iCountRecord = 0;

            string sSQLTAXCAL = string.Empty;
            string sMsg;
            DataTable dt = new DataTable();
            Dictionary<string, object> input = new Dictionary<string, object>();

            input.Add("COUNTRY", sCountry);
            input.Add("PERIOD", sPeriod);
            input.Add("CYCLE", sCycle);
            input.Add("TRANSTYPE", "PROCESS");
            input.Add("MSG", "");
            input.Add("PAGE", sPAGE);
            input.Add("TRANSTAMP", DateTime.Now);

            string sProcessedEmpNo = string.Empty;
            if (dtProcessedEmpNo != null && dtProcessedEmpNo.Rows.Count > 0)
            {
                sProcessedEmpNo = string.Join("','", dtProcessedEmpNo.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim().Replace("'", "''")).ToArray());
            }

            sMsg = string.Empty;

            // Selects processed employees whose EPF_CLASS is CLASS8, CLASS9, CLASS10 or CLASS11,
            // and these four values are the ones reported as invalid.
            sSQLTAXCAL = "SELECT EMP_PAYITEM_MY.EMP_NO, EPF_CLASS\r\n FROM dbo.EMP_PAYITEM_MY\r\n INNER JOIN dbo.EMPLOYEE ON EMPLOYEE.EMP_NO = EMP_PAYITEM_MY.EMP_NO\r\n WHERE EMPLOYEE.EMP_NO IN ('" + sProcessedEmpNo + "') \r\n AND EPF_CLASS IN ('CLASS8','CLASS9','CLASS10','CLASS11')"; 
            DB.FillTable(sSQLTAXCAL, false, ref dt);

            int iCount = 0;
            string resultString = string.Empty;
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    sMsg = "Employee# " + dr["EMP_NO"].ToString().Trim();
                    iCount += 1;
                    sSQLTAXCAL = "INSERT INTO MESSAGELOG (MSG, TRANSTAMP, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE) " +
                    "VALUES (" + DB.GetParamSyntax() + "MSG, " + DB.GetParamSyntax() + "TRANSTAMP, 0, " + DB.GetParamSyntax() + "PAGE, " + DB.GetParamSyntax() + "PERIOD, " + DB.GetParamSyntax() + "CYCLE, 'EMPLOYEE', " + DB.GetParamSyntax() + "TRANSTYPE) ";

                    // TABLE_NAME is logged as EMPLOYEE, which the TABLE_NAME overloads of
                    // GetMessageLogCount and GetMessageLog can filter on.
                    input["MSG"] = sMsg + " - " + "Invalid EPF Class";

                    DB.ExecuteNonQuery(sSQLTAXCAL, false, input);

                    resultString = string.Empty;
                }

                iCountRecord = iCount;
            }

            return iCountRecord;
        }

        /// <summary>
        /// Checks for invalid Rate Type
        /// </summary>
        public bool GetMessageLogAllowanceRateTypeCheck(string sTemplate, string sPERIOD, string sCYCLE, string sTRANSTYPE, string sPAGE)
        {
            // Starts true and ends true only when the query succeeds and finds no FREQUENCY
            // allowance row without a RATETYPE. Any row found, or any exception, turns it false,
            // so true means the template passed.
            bool bHasError = true;
            string sSQL = string.Empty;
            DataTable dt = new DataTable();
            Dictionary<string, object> input = new Dictionary<string, object>();

            input.Add("PERIOD", sPERIOD);
            input.Add("CYCLE", sCYCLE);
            input.Add("TRANSTYPE", sTRANSTYPE);
            input.Add("MSG", "");
            input.Add("PAGE", sPAGE);
            input.Add("TRANSTAMP", DateTime.Now);

            Dictionary<string, object> inputTemplate = new Dictionary<string, object>();
            inputTemplate.Add("TEMPID", sTemplate);

            try
            {
                // Matches the template's ALLOWANCE rows whose FREQUENCY field has a null or empty
                // RATETYPE. TEMPID goes in as a parameter through the separate inputTemplate
                // dictionary, not the log dictionary.
                sSQL = "SELECT * FROM IMPORTTRXDT WHERE FIELDCODE = 'FREQUENCY' AND TABLETYPE='ALLOWANCE' " +
                       "AND TEMPID=" + DB.GetParamSyntax() + "TEMPID AND (RATETYPE IS NULL OR RATETYPE = ''); ";

                DB.FillTable(sSQL, false, ref dt, inputTemplate);
                bHasError = (dt != null && dt.Rows.Count > 0) ? false : true;

                // The dt != null test sits in the loop condition, so a null table ends the loop
                // instead of throwing.
                for (int i = 0; dt != null && i < dt.Rows.Count; i++)
                {
                    // A blank PAYCODE becomes an empty string. For example, template T1 and
                    // paycode ALW1 give "Template: 'T1' has invalid RATETYPE(ALW1) setting value
                    // in IMPORTTRXDT table."
                    string sPAYCODE = (dt.Rows[i]["PAYCODE"] != null && !String.IsNullOrEmpty(dt.Rows[i]["PAYCODE"].ToString())) ? dt.Rows[i]["PAYCODE"].ToString().Trim() : "";

                    sSQL = "INSERT INTO MESSAGELOG (MSG, TRANSTAMP, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE) " +
                         "VALUES (" + DB.GetParamSyntax() + "MSG, " + DB.GetParamSyntax() + "TRANSTAMP, 0, " + DB.GetParamSyntax() + "PAGE, " + DB.GetParamSyntax() + "PERIOD, " + DB.GetParamSyntax() + "CYCLE, 'IMPORTTRXDT', " + DB.GetParamSyntax() + "TRANSTYPE) ";

                    input["MSG"] = "Template: '" + sTemplate + "' has invalid RATETYPE(" + sPAYCODE + ") setting value in IMPORTTRXDT table. ";

                    DB.ExecuteNonQuery(sSQL, false, input);
                }
            }
            catch
            {
                // A failure in the select or in any insert returns false, the same value as a
                // found problem.
                bHasError = false;
            }

            return bHasError;
        }

        /// <summary>
        /// Checks for blank FIELDCODE in Dynamic import template
        /// </summary>
        public bool GetMessageLogAllowanceDynamicCheck(string sTemplate, string sPERIOD, string sCYCLE, string sTRANSTYPE, string sPAGE)
        {
            // Uses the same convention as the rate-type check: true only when the query succeeds
            // and returns no rows, and false otherwise.
            bool bHasError = true;
            string sSQL = string.Empty;
            DataTable dt = new DataTable();
            Dictionary<string, object> input = new Dictionary<string, object>();

            input.Add("PERIOD", sPERIOD);
            input.Add("CYCLE", sCYCLE);
            input.Add("TRANSTYPE", sTRANSTYPE);
            input.Add("MSG", "");
            input.Add("PAGE", sPAGE);
            input.Add("TRANSTAMP", DateTime.Now);

            Dictionary<string, object> inputTemplate = new Dictionary<string, object>();
            inputTemplate.Add("TEMPID", sTemplate);

            try
            {                
                //Check for Dynamic Templates with Blank Fieldcode
                sSQL = "SELECT * FROM IMPORTTRXDT IDT "
                     + "WHERE (FIELDCODE = '' OR FIELDCODE IS NULL) "
                     + "AND IDT.TEMPID IN (SELECT TEMPID FROM IMPORTTRXHD WHERE TEMPTYPEID LIKE 'DYNAMIC%') "
                     + "AND IDT.TEMPID=" + DB.GetParamSyntax() + "TEMPID; ";

                // The subquery keeps only templates whose IMPORTTRXHD TEMPTYPEID starts with
                // DYNAMIC, so any other template gives an empty result and the method returns
                // true.
                DB.FillTable(sSQL, false, ref dt, inputTemplate);
                bHasError = (dt != null && dt.Rows.Count > 0) ? false : true;

                for (int i = 0; dt != null && i < dt.Rows.Count; i++)
                {
                    // FIELDCODE is the blank column here, so PAYCODE is what identifies the
                    // offending row in the message.
                    string sPAYCODE = (dt.Rows[i]["PAYCODE"] != null && !String.IsNullOrEmpty(dt.Rows[i]["PAYCODE"].ToString())) ? dt.Rows[i]["PAYCODE"].ToString().Trim() : "";

                    sSQL = "INSERT INTO MESSAGELOG (MSG, TRANSTAMP, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE) " +
                         "VALUES (" + DB.GetParamSyntax() + "MSG, " + DB.GetParamSyntax() + "TRANSTAMP, 0, " + DB.GetParamSyntax() + "PAGE, " + DB.GetParamSyntax() + "PERIOD, " + DB.GetParamSyntax() + "CYCLE, 'IMPORTTRXDT', " + DB.GetParamSyntax() + "TRANSTYPE) ";

                    input["MSG"] = "Template: '" + sTemplate + "' has blank FIELDCODE (" + sPAYCODE + ") setting value in IMPORTTRXDT table. ";

                    DB.ExecuteNonQuery(sSQL, false, input);
                }
            }
            catch
            {
                // An exception yields false, which cannot be told apart from a template that has
                // blank field codes.
                bHasError = false;
            }

            return bHasError;
        }

        /// <summary>
        /// Counts distinct messages for the period, cycle and transaction type whose ID is greater
        /// than iMessageLogID. Grouping on every selected column collapses identical rows. For
        /// example, two rows reading 'Employee# E1 - Invalid EPF Class' with IDs 5 and 9 give 1
        /// when iMessageLogID is 4, and still give 1 when it is 8, since only ID 9 then remains.
        /// </summary>
        public int GetMessageLogCount(string sPERIOD, string sCYCLE, string sTRANSTYPE, int iMessageLogID)
        {
            int iCountRecord = 0;

            Dictionary<string, object> input = new Dictionary<string, object>();
            input.Add("PERIOD", sPERIOD);
            input.Add("CYCLE", sCYCLE);
            input.Add("TRANSTYPE", sTRANSTYPE);
            input.Add("ID", iMessageLogID);

            DataTable dt = new DataTable();

            try
            {
                DB.FillTable("SELECT MSG, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE FROM MESSAGELOG " +
                    "WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND TRANSTYPE=" + DB.GetParamSyntax() + "TRANSTYPE " +
                    "AND ID > " + DB.GetParamSyntax() + "ID " +
                    "GROUP BY MSG, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE;", false, ref dt, input
                );
                iCountRecord = dt.Rows.Count;
            }
            catch
            {
                // A failed query reports 0, the same as having no messages.
                iCountRecord = 0;
            }
            return iCountRecord;
        }

        /// <summary>
        /// Get message log count
        /// </summary>
        public int GetMessageLogCount(string sPERIOD, string sCYCLE, string sTRANSTYPE)
        {
            // Gives the same grouped count without an ID bound, so it spans every stored message
            // for that period, cycle and type.
            int iCountRecord = 0;

            Dictionary<string, object> input = new Dictionary<string, object>();
            input.Add("PERIOD", sPERIOD);
            input.Add("CYCLE", sCYCLE);
            input.Add("TRANSTYPE", sTRANSTYPE);

            DataTable dt = new DataTable();

            try
            {
                DB.FillTable("SELECT MSG, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE FROM MESSAGELOG " +
                    "WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND TRANSTYPE=" + DB.GetParamSyntax() + "TRANSTYPE " +
                    "GROUP BY MSG, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE;", false, ref dt, input
                );
                iCountRecord = dt.Rows.Count;
            }
            catch
            {
                iCountRecord = 0;
            }
            return iCountRecord;
        }

        public int GetMessageLogCount(string sPERIOD, string sCYCLE, string sTRANSTYPE, string sTABLE_NAME)
        {
            // Adds a TABLE_NAME filter, such as EMPLOYEE for the employee checks or IMPORTTRXDT
            // for the template checks above.
            int iCountRecord = 0;

            Dictionary<string, object> input = new Dictionary<string, object>();
            input.Add("PERIOD", sPERIOD);
            input.Add("CYCLE", sCYCLE);
            input.Add("TRANSTYPE", sTRANSTYPE);
            input.Add("TABLE_NAME", sTABLE_NAME);

            DataTable dt = new DataTable();

            try
            {
                DB.FillTable("SELECT MSG, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE FROM MESSAGELOG " +
                    "WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE " +
                    "AND TRANSTYPE=" + DB.GetParamSyntax() + "TRANSTYPE AND TABLE_NAME=" + DB.GetParamSyntax() + "TABLE_NAME " +
                    "GROUP BY MSG, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE;", false, ref dt, input
                );
                iCountRecord = dt.Rows.Count;
            }
            catch
            {
                iCountRecord = 0;
            }
            return iCountRecord;
        }
        /// <summary>
        /// Returns the distinct messages with ID greater than iMessageLogID, each carrying MAX(ID)
        /// as its latest ID among duplicates, or null when the query throws. Trans is passed to
        /// FillTable where the other reads pass false.
        /// </summary>
        public DataTable GetMessageLog(string sPERIOD, string sCYCLE, string sTRANSTYPE, int iMessageLogID, Boolean Trans = false)
        {
            DataTable dt = new DataTable();

            Dictionary<string, object> input = new Dictionary<string, object>();
            input.Add("PERIOD", sPERIOD);
            input.Add("CYCLE", sCYCLE);
            input.Add("TRANSTYPE", sTRANSTYPE);
            input.Add("ID", iMessageLogID);

            try
            {
                DB.FillTable("SELECT MSG, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE, MAX(ID) ID " +
                    " FROM MESSAGELOG WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND TRANSTYPE="
                    + DB.GetParamSyntax() + "TRANSTYPE " +
                    "AND ID > " + DB.GetParamSyntax() + "ID " +
                    "GROUP BY MSG, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE;", Trans, ref dt, input
                );
            }
            catch
            {
                // Callers must check for null. An empty table means the query ran and found
                // nothing.
                dt = null;
            }
            return dt;
        }
        /// <summary>
        /// This is the unbounded version, returning every grouped message for the period, cycle and
        /// type with its highest ID, or null on failure.
        /// </summary>
        public DataTable GetMessageLog(string sPERIOD, string sCYCLE, string sTRANSTYPE)
        {
            DataTable dt = new DataTable();

            Dictionary<string, object> input = new Dictionary<string, object>();
            input.Add("PERIOD", sPERIOD);
            input.Add("CYCLE", sCYCLE);
            input.Add("TRANSTYPE", sTRANSTYPE);

            try
            {
                DB.FillTable("SELECT MSG, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE, MAX(ID) ID FROM MESSAGELOG " +
                    "WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND TRANSTYPE=" + DB.GetParamSyntax() + "TRANSTYPE " +
                    "GROUP BY MSG, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE;", false, ref dt, input
                );
            }
            catch
            {
                dt = null;
            }
            return dt;
        }
        /// <summary>
        /// This is the same grouped read narrowed by TABLE_NAME, and it returns null on failure
        /// rather than an empty table.
        /// </summary>
        public DataTable GetMessageLog(string sPERIOD, string sCYCLE, string sTRANSTYPE, string sTABLE_NAME)
        {
            DataTable dt = new DataTable();

            Dictionary<string, object> input = new Dictionary<string, object>();
            input.Add("PERIOD", sPERIOD);
            input.Add("CYCLE", sCYCLE);
            input.Add("TRANSTYPE", sTRANSTYPE);
            input.Add("TABLE_NAME", sTABLE_NAME);

            try
            {
                DB.FillTable("SELECT MSG, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE, MAX(ID) ID FROM MESSAGELOG " +
                    "WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND TRANSTYPE=" + DB.GetParamSyntax() + "TRANSTYPE " +
                    "AND TABLE_NAME=" + DB.GetParamSyntax() + "TABLE_NAME " +
                    "GROUP BY MSG, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE;", false, ref dt, input
                );
            }
            catch {
                dt = null;
            }
            return dt;
        }

        /// <summary>
        /// Returns a string of asterisks as long as sSource, built by appending one '*' per
        /// character. For example, 'abc' gives '***', empty input gives an empty string, and null
        /// throws on Length.
        /// </summary>
        public string ReplaceAllWithAsterisk(string sSource)
        {
            string resultString = string.Empty;
            for (int i = 0; i < sSource.Length; i++)
                resultString = resultString + "*";
            return resultString;
        }

        /// <summary>
        /// Backs up sDatabase to the file at sBackupLocation. Returns true only when both are
        /// non-empty and ExecuteNonQuery reports success, and returns false on any exception.
        /// </summary>
        public bool RunFileBasedBackup(string sDatabase, string sBackupLocation)
        {
            bool status = false;
            string sSQL = string.Empty;
            // The ePayroll setting backup_compression turns compression on only when its trimmed
            // value is exactly 1. Any other value, including blank or missing, leaves the clause
            // out.
            string backupCompresion = GetESetup0("backup_compression", "ePayroll");

            string backupCompression = ((!String.IsNullOrEmpty(backupCompresion) && backupCompresion.Trim().ToUpper() == "1")) ? "COMPRESSION, " : "";

            try
            {
                if (!string.IsNullOrEmpty(sDatabase) && !string.IsNullOrEmpty(sBackupLocation))
                {
                    // The database name is bracket-quoted with ] doubled, and the path and backup
                    // name are N'' literals with ' doubled. NOINIT appends to an existing backup
                    // file instead of overwriting it, and STATS = 10 reports progress in
                    // ten-percent steps. With compression on, the options read NOFORMAT,
                    // COMPRESSION, NOINIT.
                    sSQL = "BACKUP DATABASE [" + sDatabase.Replace("]", "]]") + "] TO DISK = N'" + sBackupLocation.Replace("'", "''") + "' WITH NOFORMAT, " + backupCompression + "NOINIT, NAME = N'" + sDatabase.Replace("'", "''") + "-FULL BACKUP', SKIP, NOREWIND, NOUNLOAD,  STATS = 10 ";
                    // status is set before the call so that a false return from ExecuteNonQuery
                    // brings it back to false, not only an exception.
                    status = true;
                    if (!this.DB.ExecuteNonQuery(sSQL, false))
                    {
                        status = false;
                    }
                }
            }
            catch(Exception)
            {
                status = false;
            }

            return status;
        }

        /// <summary>
        /// Restores sDatabase from the backup file at sRestoreLocation over its current files.
        /// Returns true only when the RESTORE statement runs and reports success.
        /// </summary>
        public bool RunFileBasedRestore(string sDatabase, string sRestoreLocation)
        {
            bool status = false;
            string logicalDBBackup = string.Empty;
            string logicalLogBackup = string.Empty;
            string physicalDBBackup = string.Empty;
            string physicalLogBackup = string.Empty;
            string cmdSql = string.Empty;
            string sSQL = string.Empty;
            DataTable dtRestDay = new DataTable();
            Dictionary<string, object> input = new Dictionary<string, object>();
            input.Add("DBNAME", sDatabase);
            
            try
            {
                // The file lookups match only the files that belong to the named database.
                // ExecuteScalar keeps a single value, so when several files match, only one of
                // them is used.
                sSQL = "SELECT NAME FROM SYS.MASTER_FILES WHERE DATABASE_ID = DB_ID(N"
                        + "'" + input["DBNAME"]?.ToString().Replace("'", "''") + "') AND PHYSICAL_NAME NOT LIKE '%.LDF%' ";
                // A data file is any file whose physical name lacks .LDF, and the log file is one
                // whose name contains it. Their logical and physical names fill the MOVE clauses
                // of the restore below.
                DB.ExecuteScalar(sSQL, false, ref logicalDBBackup);

                sSQL = "SELECT PHYSICAL_NAME FROM SYS.MASTER_FILES WHERE DATABASE_ID = DB_ID(N"
                        + "'" + input["DBNAME"]?.ToString().Replace("'", "''") + "') AND PHYSICAL_NAME NOT LIKE '%.LDF%' ";
                DB.ExecuteScalar(sSQL, false, ref physicalDBBackup);

                sSQL = "SELECT NAME FROM SYS.MASTER_FILES WHERE DATABASE_ID = DB_ID(N"
                        + "'" + input["DBNAME"]?.ToString().Replace("'", "''") + "') AND PHYSICAL_NAME LIKE '%.LDF%'";
                DB.ExecuteScalar(sSQL, false, ref logicalLogBackup);

                sSQL = "SELECT PHYSICAL_NAME FROM SYS.MASTER_FILES WHERE DATABASE_ID = DB_ID(N"
                        + "'" + input["DBNAME"]?.ToString().Replace("'", "''") + "') AND PHYSICAL_NAME LIKE '%.LDF%'";
                DB.ExecuteScalar(sSQL, false, ref physicalLogBackup);

                // Issued before the restore so the session is directed at master rather than at
                // the database being replaced.
                string sUseMaster = "USE MASTER; ";
                DB.ExecuteNonQuery(sUseMaster, false);

                // SINGLE_USER WITH ROLLBACK IMMEDIATE disconnects other sessions and rolls back
                // their open transactions, so REPLACE can overwrite the files.
                string sSetToSingleUser = "ALTER DATABASE [" + sDatabase.Replace("]", "]]") + "] SET SINGLE_USER WITH ROLLBACK IMMEDIATE; ";
                DB.ExecuteNonQuery(sSetToSingleUser, false);

                // When the file lookups come back empty, no restore runs and status stays false,
                // but the database is still set back to multi-user below.
                if (!string.IsNullOrEmpty(logicalDBBackup) && !string.IsNullOrEmpty(physicalDBBackup)
                    && !string.IsNullOrEmpty(physicalLogBackup))
                {
                    // Each MOVE sends a logical file to the physical path it has now, so the
                    // restore overwrites the current files in place. FILE = 1 takes the first
                    // backup set in the file, and REPLACE allows the existing database to be
                    // overwritten.
                    sSQL = "RESTORE DATABASE [" + sDatabase.Replace("]", "]]") + "]  FILE = N'" + logicalDBBackup.Replace("'", "''") + "' FROM  DISK = N'" + sRestoreLocation.Replace("'", "''") + "' WITH  FILE = 1,  MOVE N'" + logicalDBBackup.Replace("'", "''") + "' TO N'" + physicalDBBackup.Replace("'", "''") + "', MOVE N'" + logicalLogBackup.Replace("'", "''") + "' TO N'" + physicalLogBackup.Replace("'", "''") + "',  NOUNLOAD,  REPLACE, STATS = 10; ";
                    status = DB.ExecuteNonQuery(sSQL, false);
                }

                // Runs whether or not the restore succeeded, returning the database to normal
                // multi-user access.
                string sSetToMultipleUser = "ALTER DATABASE [" + sDatabase.Replace("]", "]]") + "] SET MULTI_USER WITH ROLLBACK IMMEDIATE; ";
                DB.ExecuteNonQuery(sSetToMultipleUser, false);
            }
            catch (Exception)
            {
                status = false;
            }

            return status;
        }

    }

}
