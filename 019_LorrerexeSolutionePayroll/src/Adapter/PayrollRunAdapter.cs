/*
 * Payroll-run data access: an instance myDBConnect created in the constructor (plus one static
 * connection shared by every instance) deletes period and cycle data, runs clearing, GL,
 * lock-period and backup or restore stored procedures, matches the columns of backup tables and
 * toggles constraints and triggers. Most methods report success as a bool, and several turn
 * exceptions into false rather than letting them propagate. Session-driven helpers build encrypted
 * or decrypted column expressions for SQL text. Work done under a transaction is finished with
 * Commit, and the connection is released with CloseDB once the caller is done.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.Connection;
using Tracer = Lorrerex.eSolution.ePayroll.Class.Tracer;
using Debugger = System.Diagnostics.Debugger;
using System.IO;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using ObjLayer = Lorrerex.Solution.Shared.ObjectLayer;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.Web.Misc;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Linq;
using System.Windows.Forms;
using System.Web;
using System.Resources;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollRunAdapter : Lorrerex.eSolution.Class.BasePage
    {
        /// <summary>
        /// Static, so one connection is shared by every adapter instance in the process; CloseDBx
        /// and Commitx act only on this one and need it to be assigned first.
        /// </summary>
        private static myDBConnect _DBx;
        private myDBConnect _DB;
        /// <summary>
        /// These two fields back public properties only; the per-instance delete methods pass the
        /// TRANSACTIONS property (not DB.TRANSACTIONS) to DB.ExecuteNonQuery, so callers must set
        /// it to enlist those deletes in a transaction.
        /// </summary>
        private IDbConnection _CONNECTIONS;
        private IDbTransaction _TRANSACTIONS;
        private string sErrMsg;

        public static myDBConnect DBx { get { return _DBx; } set { _DBx = value; } }
        public myDBConnect DB { get { return _DB; } set { _DB = value; } }
        public IDbConnection CONNECTIONS { get { return _CONNECTIONS; } set { _CONNECTIONS = value; } }
        public IDbTransaction TRANSACTIONS { get { return _TRANSACTIONS; } set { _TRANSACTIONS = value; } }

        /// <summary>
        /// Prefers the connection's own error text: when DB.ErrMsg is non-empty it hides whatever
        /// was stored through the setter, so a value set here is only visible while DB has no
        /// error.
        /// </summary>
        public string ErrMsg
        {
            get
            {
                if (!string.IsNullOrEmpty(DB.ErrMsg))
                    return DB.ErrMsg;
                else
                    return sErrMsg;
            }
            set { sErrMsg = value; }
        }


        /// <summary>
        /// Only the exact session value "T" switches encryption on; any other value, including
        /// null, returns the column name untouched. For a select, the text from Query.Decrypt is
        /// followed directly by the raw column name, so the name comes right after the expression;
        /// otherwise the Query.Encrypt result is returned alone.
        /// </summary>
        public static string DoEncryptDecrypt(string column, bool IsSelect)
        {
            if (EPayrollSession.IsEncrypt == "T")
            {
                string ColumnName = IsSelect == true ? Query.Decrypt(column, EPayrollSession.IsEncrypt) + column : Query.Encrypt(column, EPayrollSession.IsEncrypt);
                column = ColumnName;

                return ColumnName;
            }
            else
            {

                return column;
            }

        }



        /// <summary>
        /// Same session test as DoEncryptDecrypt, but the decrypt expression is returned without
        /// the column name appended, so the caller supplies any alias itself.
        /// </summary>
        public static string DoEncryptDecryptWithAlias(string column)
        {

            string ColumnName = EPayrollSession.IsEncrypt == "T" ? Query.Decrypt(column, EPayrollSession.IsEncrypt) : column;
            column = ColumnName;

            return ColumnName;

        }

        /// <summary>
        /// Identical in body to DoEncryptDecryptWithAlias: the decrypt expression when the session
        /// flag is "T", otherwise the bare column, with nothing appended.
        /// </summary>
        public static string DoSumDecrypt(string column)
        {

            string ColumnName = EPayrollSession.IsEncrypt == "T" ? Query.Decrypt(column, EPayrollSession.IsEncrypt) : column;
            column = ColumnName;

            return ColumnName;

        }



        /// <summary>
        /// Returns only a column list with no SELECT or FROM, so the caller must wrap it; BANK_AMT
        /// and TRAN_AMT go through DoEncryptDecrypt in select mode, so their text changes with the
        /// session encryption flag.
        /// </summary>
        protected string GetBANKTRXQuery()
        {
            string query = " [ID] " +
             " ,[EMP_NO]" +
             " ,[PERIOD]" +
             " ,[CYCLE]" +
             " ,[BANK_AC_NO]" +
             " ,[CURR_CODE]," + DoEncryptDecrypt("BANK_AMT", true) +
             " ,[EX_RATE]" +
             " ,[MODIFIED_BY]" +
             " ,[MODIFIED_DATE]" +
             " ,[BANK_ID]" +
             " ,[FIXED_AMT_INDICATOR]" +
             " ,[BANK_NAME]" +
             " ,[TRXID]" +
             " ,[IS_DEFAULT]" +
             " ,[ADJ_INDICATOR],[MULTI_CURR_FLAG]," +
             " [REMARKS]," + DoEncryptDecrypt("TRAN_AMT", true);

            return query;
        }

        /// <summary>
        /// Read by DeleteTRXData and DeleteTORMENEXAllowTRXData as the target table of their DELETE
        /// statements.
        /// </summary>
        private DateTime DEFAULT_DATE = DateTime.Parse("01/01/1900");
        private string tablename = "P_HTRX";
        public PayrollRunAdapter()
        {
            // Each adapter owns a fresh connection object; the "@" prefix set next is the one
            // DB.GetParamSyntax() is asked for when the methods below build their placeholders.
            DB = new myDBConnect();
            DB.SPARAMSYNTAX = "@";
        }

        public void CloseDB()
        {
            this.DB.CloseDB();
        }


        public static void CloseDBx()
        {
            _DBx.CloseDB();
        }

        /// <summary>
        /// Commits both transaction handles DB may hold, whichever are non-null. Any exception is
        /// swallowed and yields false, so if the first commit succeeds and the second throws, the
        /// result is false although the first is already committed.
        /// </summary>
        public bool Commit()
        {
            bool bFlag = false;
            try
            {
                if (DB.TRANSACTIONS != null)
                    DB.TRANSACTIONS.Commit();

                if (DB.dbTrans != null)
                    DB.dbTrans.Commit();
                bFlag = true;
            }
            catch
            {
            }
            return bFlag;
        }


        /// <summary>
        /// Static twin of Commit working on the shared _DBx; if _DBx was never assigned the
        /// resulting NullReferenceException is caught and false is returned.
        /// </summary>
        public static bool Commitx()
        {
            bool bFlag = false;
            try
            {
                if (_DBx.TRANSACTIONS != null)
                    _DBx.TRANSACTIONS.Commit();

                if (_DBx.dbTrans != null)
                    _DBx.dbTrans.Commit();
                bFlag = true;
            }
            catch
            {
            }
            return bFlag;
        }

        /// <summary>
        /// sLockedEmployee is appended raw after the CYCLE condition, so it must be empty or begin
        /// with a connector such as AND. Ad hoc SQL here keys its parameter dictionary without the
        /// prefix, whereas the stored-procedure methods below put the prefix in the key.
        /// </summary>
        public bool DeleteYTDEMPLData(string sCYCLE, string sPERIOD, string sLockedEmployee)
        {
            bool bFlag = false;

            Dictionary<string, object> sParams = new Dictionary<string, object>();
            sParams.Add("PERIOD", sPERIOD);
            sParams.Add("CYCLE", sCYCLE);

            try
            {
                bFlag = DB.ExecuteNonQuery("DELETE FROM YTDEMPL WHERE PERIOD = " + DB.GetParamSyntax() + "PERIOD AND CYCLE = " + DB.GetParamSyntax() + "CYCLE " + sLockedEmployee, TRANSACTIONS, sParams);
            }
            catch { }
            return bFlag;
        }


        /// <summary>
        /// The TRANSACTIONS parameter shadows the property of the same name, so the stored
        /// procedure runs under whatever transaction the caller passes. Any exception becomes
        /// false, so the caller cannot tell a failed call from a thrown one.
        /// </summary>
        public bool ExecuteClearPeriodCyle(string sPeriod, string sCycle, string sCountry, string sBatchGroup, string sAllQuery, IDbTransaction TRANSACTIONS)
        {

            bool bFlag = false;
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add(DB.GetParamSyntax() + "PERIOD", sPeriod);
            dicParams.Add(DB.GetParamSyntax() + "CYCLE", sCycle);
            dicParams.Add(DB.GetParamSyntax() + "COUNTRY", sCountry);
            dicParams.Add(DB.GetParamSyntax() + "BATCH_GROUP", sBatchGroup);
            dicParams.Add(DB.GetParamSyntax() + "ALL_QUERY", sAllQuery);

            try
            {
                bFlag = DB.ExecuteStoredProcedure("SP_CLEAR_PAYROLL", TRANSACTIONS, dicParams);
            }
            catch (Exception excp)
            {
                bFlag = false;
            }
            return bFlag;
        }
        /// <summary>
        /// Same parameter set and error handling as ExecuteClearPeriodCyle, differing only in the
        /// stored procedure it calls.
        /// </summary>
        public bool ExecuteClearFullCasualPeriodCyle(string sPeriod, string sCycle, string sCountry, string sBatchGroup, string sAllQuery, IDbTransaction TRANSACTIONS)
        {

            bool bFlag = false;
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add(DB.GetParamSyntax() + "PERIOD", sPeriod);
            dicParams.Add(DB.GetParamSyntax() + "CYCLE", sCycle);
            dicParams.Add(DB.GetParamSyntax() + "COUNTRY", sCountry);
            dicParams.Add(DB.GetParamSyntax() + "BATCH_GROUP", sBatchGroup);
            dicParams.Add(DB.GetParamSyntax() + "ALL_QUERY", sAllQuery);

            try
            {
                bFlag = DB.ExecuteStoredProcedure("SP_CLEAR_FULL_CASUAL_PAYROLL", TRANSACTIONS, dicParams);
            }
            catch (Exception excp)
            {
                bFlag = false;
            }
            return bFlag;
        }


        /// <summary>
        /// APPLY_FILTER is always sent as "T"; the procedure's rows are loaded into the caller's
        /// dtResult through the ref overload, and exceptions become false.
        /// </summary>
        public bool ExecuteKaerGLInterface(string sPeriod, string sCycle, string sEndDate, string sCompany, string sTableName, ref System.Data.DataTable dtResult)
        {
            bool bFlag = false;
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add(DB.GetParamSyntax() + "PERIOD", sPeriod);
            dicParams.Add(DB.GetParamSyntax() + "CYCLE", sCycle);
            dicParams.Add(DB.GetParamSyntax() + "END_DATE", sEndDate);
            dicParams.Add(DB.GetParamSyntax() + "COMPANY", sCompany);
            dicParams.Add(DB.GetParamSyntax() + "TABLE_NAME", sTableName);
            dicParams.Add(DB.GetParamSyntax() + "APPLY_FILTER", "T");

            try
            {
                bFlag = DB.ExecuteStoredProcedure("SP_KAER_GL_INTERFACE", ref dtResult, dicParams);
            }
            catch (Exception excp)
            {
                bFlag = false;
            }

            return bFlag;
        }

        /// <summary>
        /// Copies text to file
        /// </summary>
        public bool WriteToTextFile(string DATA, string TempFileLocation)
        {
            // Starts true and only an exception clears it; File.WriteAllText creates or overwrites
            // the target file.
            bool bFlag = true;



            try
            {
                File.WriteAllText(TempFileLocation, DATA);
            }
            catch
            {
                bFlag = false;
            }
            return bFlag;
        }

        /// <summary>
        /// Copies text to file
        /// </summary>
        public bool WriteToTextFileLineByLine(string DATA, string TempFileLocation)
        {
            bool bFlag = true;
            // Only "\n" is a separator, so a "\r" before it stays on the end of each piece.
            string[] seperators = { "\n" };


            try
            {


                string[] MyString;
                FileStream fsFile = File.Create(@TempFileLocation);
                StreamWriter sw = new StreamWriter(fsFile);

                MyString = DATA.Split(seperators, StringSplitOptions.None);

                // GetUpperBound(0) is Length - 1, so every piece except the last is written with
                // WriteLine and the last with Write, adding no trailing newline. Example: "a\nb\n"
                // splits into "a", "b", "" and comes back as a, newline, b, newline, then nothing,
                // keeping the line count.
                for (int x = 0; x < MyString.GetUpperBound(0); x++)
                {
                    sw.WriteLine(MyString[x]);

                }
                sw.Write(MyString[MyString.GetUpperBound(0)]);

                // Write to file.
                sw.Flush();
                // Close also closes the underlying FileStream; if an exception is thrown before
                // this line, the catch returns false without closing the writer.
                sw.Close();
            }
            catch
            {
                bFlag = false;
            }
            return bFlag;
        }



        /// <summary>
        /// create file name for check output
        /// </summary>
        public bool AssignCheckFileName(string sTmpFileNameWoutExt, string sExtension, ref string sCompleteAddress)
        {


            bool bFlag = false;
            string tmpReportLocation = string.Empty;
            string sPath = string.Empty;
            string sCompleteFileName = string.Empty;
            string sEmployeeData = string.Empty;

            // The folder comes from the EPayrollUpload app setting, upper-cased, with \BackupDB\
            // appended; if the setting is missing or empty, the folder part stays empty.
            if ((object)System.Configuration.ConfigurationManager.AppSettings["EPayrollUpload"] != null &&
                          !string.IsNullOrEmpty(System.Configuration.ConfigurationManager.AppSettings["EPayrollUpload"].ToString()))
            {
                sEmployeeData = System.Configuration.ConfigurationManager.AppSettings["EPayrollUpload"].ToString().ToUpper() + "\\BackupDB\\";
            }

            tmpReportLocation = (!string.IsNullOrEmpty(sEmployeeData) ? sEmployeeData : "");
            // The extension is upper-cased and trimmed, its dots are removed, and one dot is added
            // back. Example: name "run1" with extension ".txt" under setting "c:\data" gives
            // "C:\DATA\BackupDB\run1.TXT".
            sCompleteFileName = tmpReportLocation + sTmpFileNameWoutExt + (!string.IsNullOrEmpty(sExtension) ? "." + sExtension.ToUpper().Trim().Replace(".", "") : "");
            sCompleteAddress = sCompleteFileName;


            // An existing file of the same name is deleted before the folder check, and outside
            // the try, so an exception from the delete reaches the caller.
            if (File.Exists(sCompleteFileName))
                System.IO.File.Delete(sCompleteFileName);

            try
            {
                // The result reflects only whether the folder exists; with no setting the folder
                // is "" and the result is false, although sCompleteAddress still receives the bare
                // file name.
                if (Directory.Exists(tmpReportLocation))
                {
                    bFlag = true;
                }
                else
                {
                    bFlag = false;
                }
            }
            catch (ArgumentException argex)
            {
                MsgBox.ErrPrompt(this.Page, argex.Message);
            }
            catch (PathTooLongException plex)
            {
                MsgBox.ErrPrompt(this.Page, plex.Message);
            }
            catch (NotSupportedException nsex)
            {
                MsgBox.ErrPrompt(this.Page, nsex.Message);
            }

            return bFlag;
        }

        public bool ExecuteInsertLockPeriod(string sCompanyCode, string sCountry, string sYear)
        {
            bool bFlag = false;

            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add(DB.GetParamSyntax() + "sCompanyCode", sCompanyCode);
            dicParams.Add(DB.GetParamSyntax() + "sCountry", sCountry);
            dicParams.Add(DB.GetParamSyntax() + "sYear", sYear);

            // The company code is trimmed and upper-cased before comparing, so "all" or " None "
            // also skip the procedure and return false; a null code throws here.
            if (sCompanyCode.Trim().ToUpper() != "ALL" && sCompanyCode.Trim().ToUpper() != "NONE")
                bFlag = DB.ExecuteStoredProcedure("InsertLockPeriods", dicParams);
            else
                bFlag = false;


            return bFlag;

        }

        /// <summary>
        /// Unlike the other methods this one works on the caller's DbConnect and enlists the
        /// procedure in that connection's dbTrans, so it takes part in whatever transaction the
        /// caller has open on it.
        /// </summary>
        public bool ExecuteDeleteLockPeriod(ref DbConnect DbConn, string sCompanyCode, string sCountry)
        {
            bool bFlag = false;

            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add(DbConn.GetParamSyntax() + "sCompanyCode", sCompanyCode);
            dicParams.Add(DbConn.GetParamSyntax() + "sCountry", sCountry);

            if (sCompanyCode.Trim().ToUpper() != "ALL" && sCompanyCode.Trim().ToUpper() != "NONE")
                bFlag = DbConn.ExecuteStoredProcedure("DeleteLockPeriods", DbConn.dbTrans, dicParams);
            else
                bFlag = false;

            return bFlag;

        }

        // insert payrollmain to backupmain for each run
        public bool ExecuteInsertBackupMain(string sClass, string sUserID, ref int iBackupID)
        {
            bool bFlag = false;
            string sResult = string.Empty;
            string sKeyName = "@BACKUP_ID";

            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add(DB.GetParamSyntax() + "BACKUP_CLASS", sClass.ToUpper().Trim());
            dicParams.Add(DB.GetParamSyntax() + "BACKUP_USERID", sUserID.ToUpper().Trim());

            // The procedure's @BACKUP_ID output is returned as text in sResult and converted to
            // the caller's id.
            bFlag = DB.ExecuteStoredProcedure("SP_CREATE_BACKUP_MAIN", dicParams, sKeyName, ref sResult);

            // Convert.ToInt32 throws FormatException if sResult is still empty or not numeric, so
            // a failed call with no output value raises instead of returning false.
            iBackupID = Convert.ToInt32(sResult);
            return bFlag;
        }

        // insert for real managedata benchmark, restore / backup
        public bool ExecuteInsertBackup(string sTableName, int iID)
        {
            bool bFlag = false;

            bool bFlag2 = false;
            string sResult = string.Empty;
            string sKeyName = "@RETURN_VAL";

            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add(DB.GetParamSyntax() + "BACKUP_ID", iID.ToString());
            dicParams.Add(DB.GetParamSyntax() + "TABLE_NAME", sTableName.ToUpper().Trim());

            // Success needs both a successful call and the output @RETURN_VAL equal to "1"; any
            // other text, such as "0" or empty, gives false.
            bFlag = DB.ExecuteStoredProcedure("SP_CREATE_BACKUP", dicParams, sKeyName, ref sResult);
            bFlag2 = (sResult == "1" ? true : false);
            return (bFlag && bFlag2);

        }

        // for restore/backup temp table
        public bool ExecuteRestoreBackup(string sTableName, int iID)
        {
            bool bFlag = false;
            bool bFlag2 = false;

            string sResult = string.Empty;
            string sKeyName = "@RETURN_VAL";

            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add(DB.GetParamSyntax() + "BACKUP_ID", iID.ToString());
            // Unlike ExecuteInsertBackup, the table name is passed as given, without upper-casing
            // or trimming.
            dicParams.Add(DB.GetParamSyntax() + "TABLE_NAME", sTableName);


            bFlag = DB.ExecuteStoredProcedure("SP_CREATE_RESTORE", dicParams, sKeyName, ref sResult);

            bFlag2 = (sResult == "1" ? true : false);
            return (bFlag && bFlag2);

        }

        public bool ExecuteTableMatcherFixer(string sTableName)
        {
            // The name is joined into SQL and DDL text below, so it is limited to letters, digits
            // and underscore; null or anything else returns false before any query runs.
            if (sTableName == null || !System.Text.RegularExpressions.Regex.IsMatch(sTableName, "^[A-Za-z0-9_]+$"))
                return false;

            bool bFlag = true;

            bool bFlag2 = true;
            DataTable oDatatable = new DataTable();
            string sSQL = string.Empty;
            string sSQL2 = string.Empty;
            string sSQL3 = string.Empty;

            // for table A -- table _A

            sSQL = " SELECT '[' + C.COLUMN_NAME + ']' COLUMN_NAME, C.DATA_TYPE, C.CHARACTER_MAXIMUM_LENGTH " +
                " FROM INFORMATION_SCHEMA.COLUMNS C WHERE TABLE_NAME='_" + sTableName + "' AND COLUMN_NAME NOT IN (SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME='" + sTableName + "') " +
                " AND COLUMNPROPERTY(OBJECT_ID(TABLE_NAME),COLUMN_NAME,'IsIdentity') <> 1 AND COLUMN_NAME <> 'BACKUP_ID' ";

            // Works in both directions between the table and its underscore-prefixed partner: each
            // query finds columns in one table that are missing from the other, excluding identity
            // columns and BACKUP_ID, with names bracketed so they go into ALTER TABLE as-is.
            sSQL2 = " SELECT '[' + C.COLUMN_NAME + ']' COLUMN_NAME, C.DATA_TYPE, C.CHARACTER_MAXIMUM_LENGTH " +
                " FROM INFORMATION_SCHEMA.COLUMNS C WHERE TABLE_NAME='" + sTableName + "' AND COLUMN_NAME NOT IN (SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME='_" + sTableName + "') " +
                " AND COLUMNPROPERTY(OBJECT_ID(TABLE_NAME),COLUMN_NAME,'IsIdentity') <> 1 AND COLUMN_NAME <> 'BACKUP_ID' ";

            // First pass: columns found only in _X are added to X. bFlag takes the fill result
            // here and is cleared later only if an exception is thrown; the ExecuteNonQuery return
            // value is not checked.
            bFlag = DB.FillTable(sSQL, false, ref oDatatable);


            try
            {
                for (int i = 0; oDatatable != null && i < (oDatatable.Rows.Count); i++)
                {
                    if (oDatatable.Rows[i]["DATA_TYPE"] != null &&
                        (oDatatable.Rows[i]["DATA_TYPE"].ToString().ToUpper() == "CHAR" |
                        oDatatable.Rows[i]["DATA_TYPE"].ToString().ToUpper() == "VARCHAR" |
                        oDatatable.Rows[i]["DATA_TYPE"].ToString().ToUpper() == "NCHAR" |
                        oDatatable.Rows[i]["DATA_TYPE"].ToString().ToUpper() == "NVARCHAR")
                        ) //  character
                    {
                        // Character types carry their declared length. Example: a DATA_TYPE of
                        // nvarchar with CHARACTER_MAXIMUM_LENGTH 50 yields ADD [COL] nvarchar(50);
                        // every other type is added by its type name alone.
                        sSQL3 = "EXEC('ALTER TABLE " + sTableName + " ADD " + oDatatable.Rows[i]["COLUMN_NAME"].ToString() + " "
                                                    + oDatatable.Rows[i]["DATA_TYPE"].ToString() + "("
                                                    + oDatatable.Rows[i]["CHARACTER_MAXIMUM_LENGTH"].ToString() + ")'); ";
                    }
                    else
                    {
                        sSQL3 = "EXEC('ALTER TABLE " + sTableName + " ADD " + oDatatable.Rows[i]["COLUMN_NAME"].ToString() + " "
                                                    + oDatatable.Rows[i]["DATA_TYPE"].ToString() + "'); ";
                    }

                    DB.ExecuteNonQuery(sSQL3, false);

                }

            }
            catch (Exception excp1)
            {
                string sMsg = excp1.Message;
                // An exception stops the rest of this pass but not the second pass, which still
                // runs on a new table.
                bFlag = false;

            }


            // for table _A -- table A 

            oDatatable = new DataTable();
            // Second pass, the reverse: columns found only in X are added to _X, with the same
            // type rule and error handling.
            bFlag2 = DB.FillTable(sSQL2, false, ref oDatatable);


            try
            {
                for (int i = 0; oDatatable != null && i < (oDatatable.Rows.Count); i++)
                {
                    if (oDatatable.Rows[i]["DATA_TYPE"] != null &&
                        (oDatatable.Rows[i]["DATA_TYPE"].ToString().ToUpper() == "CHAR" ||
                        oDatatable.Rows[i]["DATA_TYPE"].ToString().ToUpper() == "VARCHAR" || oDatatable.Rows[i]["DATA_TYPE"].ToString().ToUpper() == "NCHAR" || oDatatable.Rows[i]["DATA_TYPE"].ToString().ToUpper() == "NVARCHAR")) //  character
                    {
                        sSQL3 = "EXEC('ALTER TABLE _" + sTableName + " ADD " + oDatatable.Rows[i]["COLUMN_NAME"].ToString() + " "
                                                    + oDatatable.Rows[i]["DATA_TYPE"].ToString() + "("
                                                    + oDatatable.Rows[i]["CHARACTER_MAXIMUM_LENGTH"].ToString() + ")'); ";
                    }
                    else
                    {
                        sSQL3 = "EXEC('ALTER TABLE _" + sTableName + " ADD " + oDatatable.Rows[i]["COLUMN_NAME"].ToString() + " "
                                                    + oDatatable.Rows[i]["DATA_TYPE"].ToString() + "'); ";
                    }

                    DB.ExecuteNonQuery(sSQL3, false);
                }

            }
            catch (Exception excp2)
            {
                string sMsg = excp2.Message;
                bFlag2 = false;
            }

            // True only when both fills succeeded and neither pass threw.
            return (bFlag && bFlag2);

        }

        public bool FreeUpServerCache()
        {
            bool bFlag = false;

            // Lowers the server's max memory setting, checkpoints, waits one second and then sets
            // it to a fixed high value, not to whatever it was before.
            string sSQL = "EXEC sys.sp_configure N'max server memory (MB)', N'100'; RECONFIGURE WITH OVERRIDE; CHECKPOINT; WAITFOR DELAY '00:00:01'; EXEC sys.sp_configure N'max server memory (MB)', N'123456789'; RECONFIGURE WITH OVERRIDE; ";

            bFlag = DB.ExecuteNonQuery(sSQL, false);
            return bFlag;

        }

        public bool FreeUpServerCache(Int32 iFreeMemorySizeDownTo)
        {
            bool bFlag = false;

            Int32 FreeMemorySizeDownTo = iFreeMemorySizeDownTo;

            // Same sequence as the overload without arguments, with the lowered value taken from
            // the caller; being an Int32 it cannot carry anything except digits and a sign into
            // the SQL text.
            string sSQL = "EXEC sys.sp_configure N'max server memory (MB)', N'" + FreeMemorySizeDownTo.ToString() + "'; RECONFIGURE WITH OVERRIDE; CHECKPOINT; WAITFOR DELAY '00:00:01'; EXEC sys.sp_configure N'max server memory (MB)', N'123456789'; RECONFIGURE WITH OVERRIDE; ";

            bFlag = DB.ExecuteNonQuery(sSQL, false);
            return bFlag;

        }

        // disable all FK constraints and disable all triggers
        public bool DisableConstraintsTriggers(bool bWithTrans)
        {
            bool bFlag = false;
            // sp_MSforeachtable replaces ? with each table name, so every table's constraint
            // checks and triggers are turned off until EnableConstraintsTriggers is called.
            bFlag = DB.ExecuteNonQuery("EXEC SP_MSFOREACHTABLE @COMMAND1='ALTER TABLE ? NOCHECK CONSTRAINT ALL', @COMMAND2='ALTER TABLE ? DISABLE TRIGGER  ALL'; ", bWithTrans);
            return bFlag;

        }

        // enable all FK constraints and enable all triggers
        public bool EnableConstraintsTriggers(bool bWithTrans)
        {
            bool bFlag = false;
            // Turns constraint checking back on with CHECK CONSTRAINT, which does not recheck rows
            // written while checking was off.
            bFlag = DB.ExecuteNonQuery("EXEC SP_MSFOREACHTABLE @COMMAND1='ALTER TABLE ? CHECK CONSTRAINT ALL', @COMMAND2='ALTER TABLE ? ENABLE TRIGGER  ALL'; ", bWithTrans);
            return bFlag;

        }

        public bool ExecuteBackupDetailDelete()
        {
            bool bFlag = false;
            return bFlag;

        }

        public bool DeleteReportCodeDetail(string sReportID)
        {

            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("REPORTID", sReportID);

            // Runs under the adapter's TRANSACTIONS property with the id bound as a parameter.
            return DB.ExecuteNonQuery("DELETE FROM REPORTDETAIL WHERE REPORTID= " + DB.GetParamSyntax() + "REPORTID;", TRANSACTIONS, dicParams);

        }

        public bool DeleteReportCodeDetail(ReportWriterProfileItem itemReportWriter)
        {

            // The ids are placed into the SQL text unquoted, so they must render as numeric
            // literals.
            string query = "DELETE FROM REPORTDETAIL WHERE REPORTID=" + itemReportWriter.ReportId + " and FIELDID=" + itemReportWriter.FieldId;

            return DB.ExecuteNonQuery(query, false);

        }

        public bool DeleteReportDetailByFilter(bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sType)
        {
            string sQuery = "";

            // The match on "IN" is exact and case-sensitive; any other value, including null,
            // targets REPORTDTL instead of REPORTDETAIL.
            if (sType == "IN")
                sQuery = "DELETE FROM REPORTDETAIL WHERE REPORTID=" + itemReportWriter.ReportId;
            else
                sQuery = "DELETE FROM REPORTDTL WHERE REPORTID=" + itemReportWriter.ReportId;

            return DB.ExecuteNonQuery(sQuery, bWithTrans);

        }

        public bool DeleteTRXData(string sCYCLE, string sPERIOD)
        {

            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("PERIOD", sPERIOD);
            dicParams.Add("CYCLE", sCYCLE);

            // Deletes every P_HTRX row for the period and cycle under the adapter's TRANSACTIONS
            // property.
            return DB.ExecuteNonQuery("DELETE FROM " + tablename + " WHERE PERIOD = " + DB.GetParamSyntax() + "PERIOD AND CYCLE = " + DB.GetParamSyntax() + "CYCLE;", TRANSACTIONS, dicParams);

        }

        public bool DeleteTRXData(string sCycle, string sPeriod, string sBatchGroup)
        {
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("PERIOD", sPeriod);
            dicParams.Add("CYCLE", sCycle);
            dicParams.Add("BATCH_GROUP", sBatchGroup);
            // Narrows the delete above to one batch group.
            return DB.ExecuteNonQuery("DELETE FROM " + tablename + " WHERE PERIOD = " + DB.GetParamSyntax() + "PERIOD AND CYCLE = " + DB.GetParamSyntax() + "CYCLE AND BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP;", TRANSACTIONS, dicParams);

        }


        public bool DeleteTORMENEXAllowTRXData(string sPeriod, string sCycle, string sEmpCode, string sFilter)
        {
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("PERIOD", sPeriod);
            dicParams.Add("CYCLE", sCycle);
            dicParams.Add("EMP_NO", sEmpCode);

            // sFilter is placed inside IN (...) as raw SQL, so it must be a comma-separated list
            // of literals; only ALLOW rows with NO=0 for that employee are removed.
            string stQuery = "DELETE FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMP_NO="
                + DB.GetParamSyntax() + "EMP_NO AND TRANSTYPE='ALLOW' AND NO=0 AND ALLOW_CODE IN (" + sFilter + ") ";

            return DB.ExecuteNonQuery(stQuery, false, dicParams);
        }



        public void DeleteBackupMainData(int ID)
        {
            string sSQL = string.Empty;
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("BACKUP_ID", ID);
            // The BACKUP_ID value is bound against BACKUP_MAIN's ID column; the result is
            // discarded and no transaction is used.
            DB.ExecuteNonQuery("DELETE FROM BACKUP_MAIN WHERE ID=" + DB.GetParamSyntax() + "BACKUP_ID ", false, dicParams);

        }

        public void DeleteMessageLog(string PERIOD, string CYCLE, string TRANSTYPE)
        {
            string sSQL = string.Empty;
            Dictionary<string, object> dicParams = new Dictionary<string, object>();

            dicParams.Add("PERIOD", PERIOD);
            dicParams.Add("CYCLE", CYCLE);
            dicParams.Add("TRANSTYPE", TRANSTYPE);

            // The result is discarded, so a failed delete is silent to the caller.
            DB.ExecuteNonQuery("DELETE FROM MESSAGELOG WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE= " + DB.GetParamSyntax()
                + "CYCLE AND TRANSTYPE=" + DB.GetParamSyntax() + "TRANSTYPE; ", false, dicParams);
        }

        public void DeleteMessageLog(string PERIOD, string CYCLE, string TRANSTYPE, string TABLE_NAME)
        {
            string sSQL = string.Empty;
            Dictionary<string, object> dicParams = new Dictionary<string, object>();

            dicParams.Add("PERIOD", PERIOD);
            dicParams.Add("CYCLE", CYCLE);
            dicParams.Add("TRANSTYPE", TRANSTYPE);
            dicParams.Add("TABLE_NAME", TABLE_NAME);

            DB.ExecuteNonQuery("DELETE FROM MESSAGELOG WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE= " + DB.GetParamSyntax()
                + "CYCLE AND TRANSTYPE=" + DB.GetParamSyntax() + "TRANSTYPE AND TABLE_NAME=" + DB.GetParamSyntax() + "TABLE_NAME; ", false, dicParams);
        }

        /// <summary>
        /// True only when the scalar query succeeded and found at least one row for the backup
        /// class.
        /// </summary>
        public bool GetBackupNameData(string sBackupName)
        {

            int iCount = 0;
            bool bFlag = false;
            string sSQL = "SELECT COUNT(*) FROM BACKUP_LIST WHERE BACKUP_CLASS=" + DB.GetParamSyntax() + "BACKUP_CLASS ";
            Dictionary<string, object> dicParams = new Dictionary<string, object>();

            dicParams.Add("BACKUP_CLASS", sBackupName);
            bFlag = DB.ExecuteScalar(sSQL, false, ref iCount, dicParams);

            return (iCount > 0 && bFlag);
        }

        public int GetBackupID(string sBackupName)
        {

            // -1 is returned if ExecuteScalar does not assign through the ref; TOP 1 with no ORDER
            // BY picks any one match when a class name appears more than once.
            int iBACKUP_ID = -1;
            string sSQL = "SELECT TOP 1 ID FROM BACKUP_LIST WHERE BACKUP_CLASS=" + DB.GetParamSyntax() + "BACKUP_CLASS ";
            Dictionary<string, object> dicParams = new Dictionary<string, object>();

            dicParams.Add("BACKUP_CLASS", sBackupName);
            DB.ExecuteScalar(sSQL, false, ref iBACKUP_ID, dicParams);
            return iBACKUP_ID;
        }

        public void InsertBackupNameData(string sBackupName)
        {

            // Inserts with no duplicate check; GetBackupNameData can test whether the class is
            // already present.
            string sSQL = "INSERT INTO BACKUP_LIST (BACKUP_CLASS) VALUES (" + DB.GetParamSyntax() + "BACKUP_CLASS) ";
            Dictionary<string, object> dicParams = new Dictionary<string, object>();

            dicParams.Add("BACKUP_CLASS", sBackupName);

            DB.ExecuteNonQuery(sSQL, false, dicParams);
        }

        public bool InsertBackupTablesData(int ID)
        {
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            // As with the other stored-procedure calls, the parameter prefix is part of the
            // dictionary key.
            dicParams.Add(DB.GetParamSyntax() + "LIST_ID", ID);

            return DB.ExecuteStoredProcedure("SP_CREATE_BACKUP_LIST", dicParams);
        }

    }
}
