/*
 * Wraps payroll database work in small methods that each return true on success: clearing period
 * and cycle data, stored procedures for lock periods, backup and restore, report-writer detail and
 * backup lists, plus text-file output and server maintenance scripts. Each instance creates its
 * own connection wrapper in DB, and most methods run through it. The static DBx is shared by every
 * instance and has its own close and commit helpers. Delete methods that take the TRANSACTIONS
 * property run inside whatever transaction the caller put there, so the caller sets it before
 * those calls and calls Commit afterwards. Most failures come back as false rather than as
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.PayrollScript;
using System.IO;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayrollRunAdapter : BasePage
    {
        /// <summary>
        /// Returns only the column list for a BANKTRX select, beginning with a space, so the caller
        /// must add SELECT before it and the FROM clause after it. BANK_AMT and TRAN_AMT go through
        /// DoEncryptDecrypt in select mode, so their text changes when the session's encryption
        /// flag is "T".
        /// </summary>
        protected string GetBANKTRXQuery()
        {
            string sQuery = " [ID] \r\n ,[EMP_NO]\r\n ,[PERIOD]\r\n ,[CYCLE]\r\n ,[BANK_AC_NO]\r\n ,[CURR_CODE]," + DoEncryptDecrypt("BANK_AMT", true) + "\r\n ,[EX_RATE]\r\n ,[MODIFIED_BY]\r\n ,[MODIFIED_DATE]\r\n ,[BANK_ID]\r\n ,[FIXED_AMT_INDICATOR]\r\n ,[BANK_NAME]\r\n ,[TRXID]\r\n ,[IS_DEFAULT]\r\n ,[ADJ_INDICATOR],[MULTI_CURR_FLAG]," + DoEncryptDecrypt("TRAN_AMT", true);
            return sQuery;
        }

        /// <summary>
        /// Because this field is static, it is one value for the whole application domain, not one
        /// per page instance. CloseDBx and Commitx read it without a null check, so it must be
        /// assigned through DBx before either is called.
        /// </summary>
        static Lorrerex.PayrollCore.Connection.myDBConnect _DBx; //static 可以讓其他需要共用DB Connection 可一起共用
        public static myDBConnect DBx
        {
            get { return PayrollRunAdapter._DBx; }
            set { PayrollRunAdapter._DBx = value; }
        }

        //建立資料庫的連線
        private myDBConnect _DB;

        /// <summary>
        /// Settable by callers. None of the methods shown here reads it.
        /// </summary>
        private IDbConnection _CONNECTIONS;
        /// <summary>
        /// Passed as the transaction argument by DeleteYTDEMPLData, DeleteReportCodeDetail(string)
        /// and both DeleteTRXData overloads. Commit does not read this property; it commits
        /// DB.TRANSACTIONS and DB.dbTrans instead.
        /// </summary>
        private IDbTransaction _TRANSACTIONS;
        /// <summary>
        /// Day and month are both 01, so parsing gives 1 January 1900 whatever the culture's date
        /// order.
        /// </summary>
        private DateTime DEFAULT_DATE = DateTime.Parse("01/01/1900");

        /// <summary>
        /// Target table for both DeleteTRXData overloads and DeleteTORMENEXAllowTRXData.
        /// </summary>
        private string tablename = "P_HTRX";

        public myDBConnect DB
        {
            get { return _DB; }
            set { _DB = value; }
        }

        public IDbConnection CONNECTIONS
        {
            get { return this._CONNECTIONS; }
            set { this._CONNECTIONS = value; }
        }

        public IDbTransaction TRANSACTIONS
        {
            get { return this._TRANSACTIONS; }
            set { this._TRANSACTIONS = value; }
        }

        private string sErrMsg;
        /// <summary>
        /// A non-empty error from the connection wrapper takes priority. The locally stored message
        /// is returned only when DB.ErrMsg is null or empty.
        /// </summary>
        public string ErrMsg
        {
            get
            {
                if (!string.IsNullOrEmpty(this.DB.ErrMsg)) return this.DB.ErrMsg;
                else return sErrMsg;
            }
            set { sErrMsg = value; }
        }
        
        /// <summary>
        /// Does nothing unless PayrollSession.IsEncrypt is exactly "T". With IsSelect true, the
        /// column name is appended directly after the Decrypt expression, so a select list gets the
        /// decrypted value followed by the original name. With IsSelect false, only the Encrypt
        /// expression is returned, which suits a value written back to the column.
        /// </summary>
        public static string DoEncryptDecrypt(string column, bool IsSelect)
        {
            if (PayrollSession.IsEncrypt == "T")
            {
                string encryptedColumn = IsSelect ? Lorrerex.eSolution.ePayroll.BO.Query.Decrypt(column, PayrollSession.IsEncrypt) + column : Lorrerex.eSolution.ePayroll.BO.Query.Encrypt(column, PayrollSession.IsEncrypt);
                column = encryptedColumn;
                return encryptedColumn;
            }
            else
            {
                return column;
            }
        }

        /// <summary>
        /// Same as select mode in DoEncryptDecrypt, but without appending the column name. The
        /// caller supplies any alias it needs.
        /// </summary>
        public static string DoEncryptDecryptWithAlias(string column)
        {
            string encryptedColumn = PayrollSession.IsEncrypt == "T" ? Lorrerex.eSolution.ePayroll.BO.Query.Decrypt(column, PayrollSession.IsEncrypt) : column;
            column = encryptedColumn;
            return encryptedColumn;
        }

        /// <summary>
        /// Produces the same text as DoEncryptDecryptWithAlias: the Decrypt expression when the
        /// flag is "T", otherwise the bare column. This lets it be wrapped in SUM by the caller.
        /// </summary>
        public static string DoSumDecrypt(string column)
        {
            string encryptedColumn = PayrollSession.IsEncrypt == "T" ? Lorrerex.eSolution.ePayroll.BO.Query.Decrypt(column, PayrollSession.IsEncrypt) : column;
            column = encryptedColumn;
            return encryptedColumn;
        }

        public PayrollRunAdapter()
        {
            // Every adapter gets its own connection wrapper, so two instances do not share
            // transactions unless they go through the static DBx.
            this.DB = new myDBConnect();
            this.DB.SPARAMSYNTAX = "@";//支援SqlServer2000 的參數名稱語法
        }

        #region common methods
        //關閉連線
        public void CloseDB()
        {
            this.DB.CloseDB();
        }

        //關閉連線
        public static void CloseDBx()
        {
            // Throws NullReferenceException if DBx was never assigned.
            PayrollRunAdapter._DBx.CloseDB();
        }

        //提交資料異動
        public bool Commit()
        {
            // Commits DB.TRANSACTIONS first. It then commits DB.dbTrans only when that is a
            // different object, so a transaction stored in both members is not committed twice.
            // Any exception is swallowed and gives false. If the first commit succeeds and the
            // second throws, the result is still false even though the first commit stands.
            bool bCommit = false;
            try
            {
                if (this.DB.TRANSACTIONS != null) this.DB.TRANSACTIONS.Commit();
                if (this.DB.dbTrans != null && !object.ReferenceEquals(this.DB.dbTrans, this.DB.TRANSACTIONS)) this.DB.dbTrans.Commit();
                bCommit = true;
            }
            catch
            {
            }
            //bCommit stands for validity, false is invalid, true is valid
            return bCommit;
        }

        //提交資料異動
        public static bool Commitx()
        {
            // Same two-step commit as Commit, applied to the shared DBx. A null DBx throws inside
            // the try, so this returns false rather than crashing.
            bool bCommit = false;
            try
            {
                if (PayrollRunAdapter._DBx.TRANSACTIONS != null) PayrollRunAdapter._DBx.TRANSACTIONS.Commit();
                if (PayrollRunAdapter._DBx.dbTrans != null && !object.ReferenceEquals(PayrollRunAdapter._DBx.dbTrans, PayrollRunAdapter._DBx.TRANSACTIONS)) PayrollRunAdapter._DBx.dbTrans.Commit();
                bCommit = true;
            }
            catch
            {
            }
            //bCommit stands for validity, false is invalid, true is valid
            return bCommit;
        }
        #endregion

        #region period performance and clear for monthly
        /// <summary>
        /// sLockedEmployee is appended raw after the CYCLE condition, so it must be empty or a
        /// complete SQL fragment that starts with a connector such as AND. PERIOD and CYCLE are
        /// bound as parameters. As with other ExecuteNonQuery calls in this file, the dictionary
        /// keys carry no parameter prefix.
        /// </summary>
        public bool DeleteYTDEMPLData(string sCYCLE, string sPERIOD, string sLockedEmployee)
        {
            bool bCommit = false;

            var param = new Dictionary<string, object>();
            param.Add("PERIOD", sPERIOD);
            param.Add("CYCLE", sCYCLE);

            try
            {
                bCommit = DB.ExecuteNonQuery("DELETE FROM YTDEMPL WHERE PERIOD = " + DB.GetParamSyntax() + "PERIOD AND CYCLE = "
                    + DB.GetParamSyntax() + "CYCLE " + sLockedEmployee, TRANSACTIONS, param);
            }
            catch
            {
            }
            //bCommit stands for validity, false is invalid, true is valid
            return bCommit;
        }

        /// <summary>
        /// The TRANSACTIONS parameter hides the instance property of the same name.
        /// SP_CLEAR_PAYROLL therefore runs in the transaction the caller passes, not in
        /// this.TRANSACTIONS.
        /// </summary>
        public bool ExecuteClearPeriodCyle(string sPeriod, string sCycle, string sCountry, string sBatchGroup, string sAllQuery, IDbTransaction TRANSACTIONS)
        {
            bool bResult = false;
            // Stored-procedure calls in this file key their parameters with the syntax prefix
            // already attached. Plain SQL calls use bare names.
            Dictionary<string, object> paraDict = new Dictionary<string, object>();//存放參數內容, 以取代@x的內容, Key為參數名稱, Value為參數值
            paraDict.Add(this.DB.GetParamSyntax() + "PERIOD", sPeriod);
            paraDict.Add(this.DB.GetParamSyntax() + "CYCLE", sCycle);
            paraDict.Add(this.DB.GetParamSyntax() + "COUNTRY", sCountry);
            paraDict.Add(this.DB.GetParamSyntax() + "BATCH_GROUP", sBatchGroup);
            paraDict.Add(this.DB.GetParamSyntax() + "ALL_QUERY", sAllQuery);

            try
            {
                // Any exception from the procedure is reported only as false. The reason is
                // available through ErrMsg only if the wrapper recorded it there.
                bResult = this.DB.ExecuteStoredProcedure("SP_CLEAR_PAYROLL", TRANSACTIONS, paraDict);
            }
            catch (Exception) { bResult = false; }

            return bResult;
        }

        #endregion

        /// <summary>
        /// Fills dtResult by reference with whatever the procedure returns. On failure, dtResult
        /// keeps whatever the wrapper left in it.
        /// </summary>
        public bool ExecuteGalnotixGLInterface(string sPeriod, string sCycle, string sEndDate, string sCompany, string sTableName, ref DataTable dtResult)
        {
            bool bResult = false;
            Dictionary<string, object> paraDict = new Dictionary<string, object>();//存放參數內容, 以取代@x的內容, Key為參數名稱, Value為參數值
            paraDict.Add(this.DB.GetParamSyntax() + "PERIOD", sPeriod);
            paraDict.Add(this.DB.GetParamSyntax() + "CYCLE", sCycle);
            paraDict.Add(this.DB.GetParamSyntax() + "END_DATE", sEndDate);
            paraDict.Add(this.DB.GetParamSyntax() + "COMPANY", sCompany);
            paraDict.Add(this.DB.GetParamSyntax() + "TABLE_NAME", sTableName);
            // Always sends "T" for APPLY_FILTER; callers cannot turn it off.
            paraDict.Add(this.DB.GetParamSyntax() + "APPLY_FILTER", "T");

            try
            {
                bResult = this.DB.ExecuteStoredProcedure("SP_GALNOTIX_GL_INTERFACE", ref dtResult, paraDict);
            }
            catch (Exception) { bResult = false; }

            return bResult;
        }

        #region for all jobs

        public bool WriteToTextFile(string DATA, string TempFileLocation)
        {
            bool bSaveFile = true;

            try
            {
                // Creates the file, or overwrites it completely, with the whole string. Any I/O or
                // path exception turns into false.
                File.WriteAllText(TempFileLocation, DATA);
            }
            catch
            {
                bSaveFile = false;
            }

            return bSaveFile;
        }

        /// <summary>
        /// Splits on '\n' only. Input with "\r\n" line ends keeps the '\r' on each piece, which
        /// WriteLine then follows with the platform newline.
        /// </summary>
        public bool WriteToTextFileLineByLine(string DATA, string TempFileLocation)
        {
            bool bSaveFile = true;

            char[] c = new char[] { '\n' };

            try
            {
                String[] words;

                FileStream fs = File.Create(TempFileLocation);
                StreamWriter sw = new StreamWriter(fs);

                words = DATA.Split(c);

                for (int i = 0; i <= words.GetUpperBound(0); i++)
                {
                    // Skips the final piece only when it is empty, so a trailing newline adds no
                    // blank line. For example, "a\nb\n" splits into "a", "b" and "", and writes
                    // two lines. Empty lines in the middle are kept.
                    if (i < words.GetUpperBound(0) || words[i].Length > 0)
                        sw.WriteLine(words[i]);
                }
                sw.Flush();
                sw.Close();
            }
            catch
            {
                bSaveFile = false;
            }

            return bSaveFile;
        }

        public bool AssignCheckFileName(string sTmpFileNameWoutExt, string sExtension, ref string sCompleteAddress)
        {
            bool bResult = false;
            string sSetDirectory = string.Empty;
            string sCheckFileName = string.Empty;
            string sRefundFilePath = string.Empty;
            string sCheckCompleteAddress = string.Empty;

            // Builds the folder from the EPayrollUpload app setting, upper-cased, with \BackupDB\
            // appended. When the setting is missing or empty, the folder is empty and the path
            // becomes relative to the process's working directory.
            if (System.Configuration.ConfigurationManager.AppSettings["EPayrollUpload"] != null && !String.IsNullOrEmpty(System.Configuration.ConfigurationManager.AppSettings["EPayrollUpload"].ToString()))
            {
                sRefundFilePath = System.Configuration.ConfigurationManager.AppSettings["EPayrollUpload"].ToString().ToUpper() + "\\BackupDB\\";
            }

            sSetDirectory = !String.IsNullOrEmpty(sRefundFilePath) ? sRefundFilePath : "";
            // Normalises the extension by trimming it, upper-casing it, stripping every dot and
            // adding a single leading dot. For example, sTmpFileNameWoutExt "pay" with ".csv"
            // gives "<SETTING>\BackupDB\pay.CSV". An empty extension leaves no dot at all.
            sCheckCompleteAddress = sSetDirectory + sTmpFileNameWoutExt + (!String.IsNullOrEmpty(sExtension) ? "." + sExtension.ToUpper().Trim().Replace(".", "") : "");
            sCompleteAddress = sCheckCompleteAddress;
            // Any existing file at that path is deleted before the folder check. The delete
            // happens even when the method then returns false.
            if (File.Exists(sCheckCompleteAddress))
                File.Delete(sCheckCompleteAddress);

            try
            {
                // The result says only whether the folder exists. sCompleteAddress is set either
                // way, so callers must check the return value before writing.
                if (Directory.Exists(sSetDirectory)) bResult = true;
                else bResult = false;
            }
            catch (ArgumentException ex)
            {
                // Errors are shown to the user on this page, and the method still returns false.
                MsgBox.ErrPrompt(this.Page, ex.Message);
            }
            catch (PathTooLongException ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
            }
            catch (NotSupportedException ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
            }

            return bResult;
        }

        #endregion

        #region for Lock Period
        public bool ExecuteInsertLockPeriod(string sCompanyCode, string sCountry, string sYear)
        {
            bool bResult = false;
            Dictionary<string, object> paraDict = new Dictionary<string, object>();//存放參數內容, 以取代@x的內容, Key為參數名稱, Value為參數值
            paraDict.Add(this.DB.GetParamSyntax() + "sCompanyCode", sCompanyCode);
            paraDict.Add(this.DB.GetParamSyntax() + "sCountry", sCountry);
            paraDict.Add(this.DB.GetParamSyntax() + "sYear", sYear);

            // Company codes "ALL" and "NONE", in any case and with surrounding spaces, skip the
            // procedure and return false. A null code throws on Trim.
            if (sCompanyCode.Trim().ToUpper() != "ALL" && sCompanyCode.Trim().ToUpper() != "NONE")
                bResult = this.DB.ExecuteStoredProcedure("InsertLockPeriods", paraDict);
            else
                bResult = false;

            return bResult;
        }

        /// <summary>
        /// Runs on the caller's connection and in its dbTrans, not on this adapter's DB. Committing
        /// or rolling back is left to whoever owns DbConn.
        /// </summary>
        public bool ExecuteDeleteLockPeriod(ref DbConnect DbConn, string sCompanyCode, string sCountry)
        {
            bool bResult = false;
            Dictionary<string, object> paraDict = new Dictionary<string, object>();//存放參數內容, 以取代@x的內容, Key為參數名稱, Value為參數值
            paraDict.Add(DbConn.GetParamSyntax() + "sCompanyCode", sCompanyCode);
            paraDict.Add(DbConn.GetParamSyntax() + "sCountry", sCountry);

            if (sCompanyCode.Trim().ToUpper() != "ALL" && sCompanyCode.Trim().ToUpper() != "NONE")
                bResult = DbConn.ExecuteStoredProcedure("DeleteLockPeriods", DbConn.dbTrans, paraDict);
            else
                bResult = false;

            return bResult;
        }
        #endregion

        #region for backup
        //以Stored Procedure中的Backup功能，將Update&Delete的資料，Backup起來
        public bool ExecuteInsertBackup(string sTableName, int iID)
        {
            bool bResult = false;
            bool bValidity = false;
            string sValidity = string.Empty;
            // Name of the procedure's output parameter. Its value is read back into sValidity.
            string sRET_VAL = "@RETURN_VAL";

            Dictionary<string, object> paraDict = new Dictionary<string, object>();//存放參數內容, 以取代@x的內容, Key為參數名稱, Value為參數值
            paraDict.Add(this.DB.GetParamSyntax() + "BACKUP_ID", iID.ToString());
            paraDict.Add(this.DB.GetParamSyntax() + "TABLE_NAME", sTableName.ToUpper().Trim());

            bResult = this.DB.ExecuteStoredProcedure("SP_CREATE_BACKUP", paraDict, sRET_VAL, ref sValidity);

            // Success needs both the call to succeed and the output to equal "1" exactly. Any
            // other output, including empty, gives false.
            bValidity = (sValidity == "1");
            return (bResult && bValidity);
        }

        public bool ExecuteInsertBackupMain(string sClass, string sUserID, ref int iBackupID)
        {
            bool bResult = false;
            string sResult = string.Empty;
            string sRET_VAL = "@BACKUP_ID";

            Dictionary<string, object> paraDict = new Dictionary<string, object>();//存放參數內容, 以取代@x的內容, Key為參數名稱, Value為參數值
            paraDict.Add(this.DB.GetParamSyntax() + "BACKUP_CLASS", sClass.ToUpper().Trim());
            paraDict.Add(this.DB.GetParamSyntax() + "BACKUP_USERID", sUserID.ToUpper().Trim());

            bResult = this.DB.ExecuteStoredProcedure("SP_CREATE_BACKUP_MAIN", paraDict, sRET_VAL, ref sResult);

            iBackupID = Convert.ToInt32(sResult);

            return bResult;
        }

        public bool ExecuteRestoreBackup(string sTableName, int iID)
        {
            bool bResult = false;
            bool bValidity = false;
            string sValidity = string.Empty;
            string sRET_VAL = "@RETURN_VAL";

            Dictionary<string, object> paraDict = new Dictionary<string, object>();//存放參數內容, 以取代@x的內容, Key為參數名稱, Value為參數值
            paraDict.Add(this.DB.GetParamSyntax() + "BACKUP_ID", iID.ToString());
            paraDict.Add(this.DB.GetParamSyntax() + "TABLE_NAME", sTableName);

            // Unlike ExecuteInsertBackup, the table name is passed without trimming or
            // upper-casing.
            bResult = this.DB.ExecuteStoredProcedure("SP_CREATE_RESTORE", paraDict, sRET_VAL, ref sValidity);

            bValidity = (sValidity == "1");
            return (bResult && bValidity);
        }

        /// <summary>
        /// Makes a table and its backup table, whose name is the table name with "_" in front, have
        /// the same set of columns. Each side gains the columns only the other has. Identity
        /// columns and BACKUP_ID are never copied.
        /// </summary>
        public bool ExecuteTableMatcherFixer(string sTableName)
        {
            bool bResult = true;
            bool bResult2 = true;
            DataTable dtTable = new DataTable();
            string sExecScript = string.Empty;
            string sGetMissingBackupTableScript = string.Empty;
            string sGetMissingMainTableScript = string.Empty;
            // Doubling single quotes keeps the name inside the quoted string literals of the
            // INFORMATION_SCHEMA queries. The bracketed identifiers are doubled as well because
            // they are placed inside EXEC('...').
            string sTableNameLiteral = (sTableName ?? string.Empty).Replace("'", "''");
            string sMainTableIdentifier = QuoteIdentifier(sTableName ?? string.Empty).Replace("'", "''");
            string sBackupTableIdentifier = QuoteIdentifier("_" + (sTableName ?? string.Empty)).Replace("'", "''");

            sGetMissingBackupTableScript = "SELECT QUOTENAME(C.COLUMN_NAME) COLUMN_NAME, C.DATA_TYPE, C.CHARACTER_MAXIMUM_LENGTH "
                                            + " FROM INFORMATION_SCHEMA.COLUMNS C "
                                            + " WHERE TABLE_NAME='_" + sTableNameLiteral + "' "
                                            + " AND COLUMN_NAME NOT IN "
                                            + " (SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME='" + sTableNameLiteral + "') "
                                            + " AND COLUMNPROPERTY(OBJECT_ID(TABLE_NAME), COLUMN_NAME,'IsIdentity') <> 1 AND COLUMN_NAME <> 'BACKUP_ID' ";

            sGetMissingMainTableScript = "SELECT QUOTENAME(C.COLUMN_NAME) COLUMN_NAME, C.DATA_TYPE, C.CHARACTER_MAXIMUM_LENGTH "
                                           + " FROM INFORMATION_SCHEMA.COLUMNS C "
                                           + " WHERE TABLE_NAME='" + sTableNameLiteral + "' "
                                           + " AND COLUMN_NAME NOT IN "
                                           + " (SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME='_" + sTableNameLiteral + "') "
                                           + " AND COLUMNPROPERTY(OBJECT_ID(TABLE_NAME), COLUMN_NAME,'IsIdentity') <> 1 AND COLUMN_NAME <> 'BACKUP_ID' ";

            //搜尋Backup_Table目前有哪些欄位是不存在於Main_Table內的情況
            bResult = this.DB.FillTable(sGetMissingBackupTableScript, false, ref dtTable);

            try
            {
                for (int i = 0; dtTable != null && i < dtTable.Rows.Count; i++)
                {
                    // Character types carry their length, and -1 becomes MAX. For example, VARCHAR
                    // with length 50 adds "VARCHAR(50)" and NVARCHAR with -1 adds "NVARCHAR(MAX)".
                    // Other types, such as DECIMAL, are added by type name alone, so their
                    // precision and scale take the server default.
                    if (dtTable.Rows[i]["DATA_TYPE"] != null && (dtTable.Rows[i]["DATA_TYPE"].ToString().ToUpper() == "CHAR" || dtTable.Rows[i]["DATA_TYPE"].ToString().ToUpper() == "VARCHAR" || dtTable.Rows[i]["DATA_TYPE"].ToString().ToUpper() == "NCHAR" || dtTable.Rows[i]["DATA_TYPE"].ToString().ToUpper() == "NVARCHAR"))
                    { sExecScript = "EXEC('ALTER TABLE " + sMainTableIdentifier + " ADD " + dtTable.Rows[i]["COLUMN_NAME"].ToString().Replace("'", "''") + " " + dtTable.Rows[i]["DATA_TYPE"].ToString() + "(" + (dtTable.Rows[i]["CHARACTER_MAXIMUM_LENGTH"].ToString() == "-1" ? "MAX" : dtTable.Rows[i]["CHARACTER_MAXIMUM_LENGTH"].ToString()) + ")'); "; }
                    else
                    { sExecScript = "EXEC('ALTER TABLE " + sMainTableIdentifier + " ADD " + dtTable.Rows[i]["COLUMN_NAME"].ToString().Replace("'", "''") + " " + dtTable.Rows[i]["DATA_TYPE"].ToString() + "'); "; }

                    // The return value of each ALTER is not checked. Only an exception marks this
                    // pass as failed, and it stops the rest of that pass.
                    this.DB.ExecuteNonQuery(sExecScript, false);
                }
            }
            catch (System.Exception ex1)
            {
                string ErrMsg = ex1.Message;
                bResult = false;
            }

            dtTable = new DataTable();
            //搜尋MainTable目前有哪些欄位是不存在與Backup_Table內的情況
            bResult2 = this.DB.FillTable(sGetMissingMainTableScript, false, ref dtTable);

            try
            {
                for (int i = 0; dtTable != null && i < dtTable.Rows.Count; i++)
                {
                    if (dtTable.Rows[i]["DATA_TYPE"] != null && (dtTable.Rows[i]["DATA_TYPE"].ToString().ToUpper() == "CHAR" || dtTable.Rows[i]["DATA_TYPE"].ToString().ToUpper() == "VARCHAR" || dtTable.Rows[i]["DATA_TYPE"].ToString().ToUpper() == "NCHAR" || dtTable.Rows[i]["DATA_TYPE"].ToString().ToUpper() == "NVARCHAR"))
                    { sExecScript = "EXEC('ALTER TABLE " + sBackupTableIdentifier + " ADD " + dtTable.Rows[i]["COLUMN_NAME"].ToString().Replace("'", "''") + " " + dtTable.Rows[i]["DATA_TYPE"].ToString() + "(" + (dtTable.Rows[i]["CHARACTER_MAXIMUM_LENGTH"].ToString() == "-1" ? "MAX" : dtTable.Rows[i]["CHARACTER_MAXIMUM_LENGTH"].ToString()) + ")'); "; }
                    else
                    { sExecScript = "EXEC('ALTER TABLE " + sBackupTableIdentifier + " ADD " + dtTable.Rows[i]["COLUMN_NAME"].ToString().Replace("'", "''") + " " + dtTable.Rows[i]["DATA_TYPE"].ToString() + "'); "; }

                    this.DB.ExecuteNonQuery(sExecScript, false);
                }
            }
            catch (System.Exception ex2)
            {
                string ErrMsg = ex2.Message;
                bResult2 = false;
            }

            // True only when both column lookups succeeded and neither pass threw.
            return (bResult && bResult2);
        }

        /// <summary>
        /// Brackets a name and doubles any closing bracket, so "A]B" becomes "[A]]B]". A null name
        /// throws, which is why callers pass a non-null value.
        /// </summary>
        private static string QuoteIdentifier(string sName)
        {
            return "[" + sName.Replace("]", "]]") + "]";
        }
        #endregion


        public bool FreeUpServerCache()
        {
            bool bResult = false;
            // Lowers the server-wide max server memory setting to 100 MB, runs CHECKPOINT, waits
            // one second, then sets the fixed value in the script. This changes configuration for
            // the whole SQL Server instance and needs permission to run sp_configure with
            // RECONFIGURE.
            string sClearPlanCache = "EXEC sys.sp_configure N'max server memory (MB)', N'100'; RECONFIGURE WITH OVERRIDE; CHECKPOINT; WAITFOR DELAY '00:00:01'; EXEC sys.sp_configure N'max server memory (MB)', N'123456789'; RECONFIGURE WITH OVERRIDE; ";

            bResult = this.DB.ExecuteNonQuery(sClearPlanCache, false);

            return bResult;
        }

        public bool FreeUpServerCache(int iFreeMemorySizeDownTo)
        {
            bool bResult = false;
            int iMegaBytes = iFreeMemorySizeDownTo;
            // Same sequence as the other overload, with the lowered limit taken from the argument.
            // Because the value is an int, only digits and a sign can reach the script.
            string sClearPlanCache = "EXEC sys.sp_configure N'max server memory (MB)', N'" + iMegaBytes.ToString() + "'; RECONFIGURE WITH OVERRIDE; CHECKPOINT; WAITFOR DELAY '00:00:01'; EXEC sys.sp_configure N'max server memory (MB)', N'123456789'; RECONFIGURE WITH OVERRIDE; ";

            bResult = this.DB.ExecuteNonQuery(sClearPlanCache, false);

            return bResult;
        }

        public bool DisableConstraintsTriggers(bool bWithTrans)
        {
            bool bResult = false;

            // SP_MSFOREACHTABLE runs both commands for every user table, with "?" replaced by the
            // table name. Constraints and triggers stay off until EnableConstraintsTriggers is
            // called with the same connection setup.
            bResult = this.DB.ExecuteNonQuery("EXEC SP_MSFOREACHTABLE @COMMAND1='ALTER TABLE ? NOCHECK CONSTRAINT ALL', @COMMAND2='ALTER TABLE ? DISABLE TRIGGER  ALL'; ", bWithTrans);

            return bResult;
        }

        public bool EnableConstraintsTriggers(bool bWithTrans)
        {
            bool bResult = false;

            // Re-enables constraints with CHECK CONSTRAINT but without WITH CHECK, so rows written
            // while they were off are not validated again.
            bResult = this.DB.ExecuteNonQuery("EXEC SP_MSFOREACHTABLE @COMMAND1='ALTER TABLE ? CHECK CONSTRAINT ALL', @COMMAND2='ALTER TABLE ? ENABLE TRIGGER  ALL'; ", bWithTrans);

            return bResult;
        }

        /// <summary>
        /// Returns false without touching the database.
        /// </summary>
        public bool ExecuteBackupDetailDelete()
        {
            bool bResult = false;
            return bResult;
        }

        #region for Report Writer
        public bool DeleteReportCodeDetail(string sReportID)
        {

            Dictionary<string, object> paraDict = new Dictionary<string, object>();//存放參數內容, 以取代@x的內容, Key為參數名稱, Value為參數值
            paraDict.Add("REPORTID", sReportID);

            // Uses the instance TRANSACTIONS, so the delete belongs to the caller's pending
            // transaction.
            return DB.ExecuteNonQuery("DELETE FROM REPORTDETAIL WHERE REPORTID= " + DB.GetParamSyntax() + "REPORTID;", TRANSACTIONS, paraDict);
        }

        public bool DeleteReportCodeDetail(ReportWriterProfileItem itemReportWriter)
        {
            string sSql;
            // ReportId and FieldId are placed into the SQL text through ToString, not bound as
            // parameters.
            sSql = "DELETE FROM REPORTDETAIL WHERE REPORTID=" + itemReportWriter.ReportId.ToString() + " and FIELDID=" + itemReportWriter.FieldId.ToString();
            return DB.ExecuteNonQuery(sSql, false);
        }


        public bool DeleteReportDetailByFilter(bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sType)
        {
            string sSQL = "";

            // Only "IN", with that exact case, clears REPORTDETAIL. Any other value, including
            // null, clears REPORTDTL.
            if (sType == "IN")
                sSQL = "DELETE FROM REPORTDETAIL WHERE REPORTID=" + itemReportWriter.ReportId.ToString();
            else
                sSQL = "DELETE FROM REPORTDTL WHERE REPORTID=" + itemReportWriter.ReportId.ToString();

            return DB.ExecuteNonQuery(sSQL, bWithTrans);
        }
        #endregion

        #region for Delete Data
        public bool DeleteTRXData(string sCYCLE, string sPERIOD)
        {
            Dictionary<string, object> paraDict = new Dictionary<string, object>();//存放參數內容, 以取代@x的內容, Key為參數名稱, Value為參數值
            paraDict.Add("PERIOD", sPERIOD);
            paraDict.Add("CYCLE", sCYCLE);

            // Removes every P_HTRX row for the period and cycle, in the caller's TRANSACTIONS.
            return DB.ExecuteNonQuery("DELETE FROM " + tablename + " WHERE PERIOD = " + DB.GetParamSyntax() + "PERIOD AND CYCLE = "
                + DB.GetParamSyntax() + "CYCLE;", TRANSACTIONS, paraDict);
        }

        public bool DeleteTRXData(string sCycle, string sPeriod, string sBatchGroup)
        {
            Dictionary<string, object> paraDict = new Dictionary<string, object>();//存放參數內容, 以取代@x的內容, Key為參數名稱, Value為參數值
            paraDict.Add("PERIOD", sPeriod);
            paraDict.Add("CYCLE", sCycle);
            paraDict.Add("BATCH_GROUP", sBatchGroup);

            return DB.ExecuteNonQuery("DELETE FROM " + tablename + " WHERE PERIOD = " + DB.GetParamSyntax() + "PERIOD AND CYCLE = "
                + DB.GetParamSyntax() + "CYCLE AND BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP;", TRANSACTIONS, paraDict);
        }

        /// <summary>
        /// sFilter is placed directly inside IN ( ), so it must be a non-empty, comma-separated SQL
        /// list such as quoted codes. Only ALLOW rows with NO equal to 0 for one employee are
        /// removed.
        /// </summary>
        public bool DeleteTORMENEXAllowTRXData(string sPeriod, string sCycle, string sEmpCode, string sFilter)
        {
            Dictionary<string, object> paraDict = new Dictionary<string, object>();//存放參數內容, 以取代@x的內容, Key為參數名稱, Value為參數值
            paraDict.Add("PERIOD", sPeriod);
            paraDict.Add("CYCLE", sCycle);
            paraDict.Add("EMP_NO", sEmpCode);

            string sqlAllow;
            sqlAllow = "DELETE FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD " +
                      " AND CYCLE=" + DB.GetParamSyntax() + "CYCLE " +
                      " AND EMP_NO=" + DB.GetParamSyntax() + "EMP_NO " +
                      " AND TRANSTYPE='ALLOW' AND NO=0 AND ALLOW_CODE IN (" + sFilter + ") ";

            return DB.ExecuteNonQuery(sqlAllow, false, paraDict);
        }


        public void DeleteBackupMainData(int ID)
        {
            string sSql = string.Empty;
            Dictionary<string, object> paraDict = new Dictionary<string, object>();//存放參數內容, 以取代@x的內容, Key為參數名稱, Value為參數值
            paraDict.Add("BACKUP_ID", ID);
            // The result of the delete is discarded, so a failure is not visible to the caller.
            DB.ExecuteNonQuery("DELETE FROM BACKUP_MAIN WHERE ID=" + DB.GetParamSyntax() + "BACKUP_ID ", false, paraDict);
        }

        public void DeleteMessageLog(string PERIOD, string CYCLE, string TRANSTYPE)
        {
            string sSql = string.Empty;
            Dictionary<string, object> paraDict = new Dictionary<string, object>();//存放參數內容, 以取代@x的內容, Key為參數名稱, Value為參數值
            paraDict.Add("PERIOD", PERIOD);
            paraDict.Add("CYCLE", CYCLE);
            paraDict.Add("TRANSTYPE", TRANSTYPE);

            DB.ExecuteNonQuery("DELETE FROM MESSAGELOG WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD "
                                + "AND CYCLE= " + DB.GetParamSyntax() + "CYCLE AND TRANSTYPE=" + DB.GetParamSyntax() + "TRANSTYPE; ", false, paraDict);
        }

        public void DeleteMessageLog(string PERIOD, string CYCLE, string TRANSTYPE, string TABLE_NAME)
        {
            string sSql = string.Empty;
            Dictionary<string, object> paraDict = new Dictionary<string, object>();//存放參數內容, 以取代@x的內容, Key為參數名稱, Value為參數值
            paraDict.Add("PERIOD", PERIOD);
            paraDict.Add("CYCLE", CYCLE);
            paraDict.Add("TRANSTYPE", TRANSTYPE);
            paraDict.Add("TABLE_NAME", TABLE_NAME);

            DB.ExecuteNonQuery("DELETE FROM MESSAGELOG WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD "
                                + "AND CYCLE= " + DB.GetParamSyntax() + "CYCLE AND TRANSTYPE=" + DB.GetParamSyntax() + "TRANSTYPE AND TABLE_NAME=" + DB.GetParamSyntax() + "TABLE_NAME; ", false, paraDict);
        }
        #endregion

        #region for CPF Backup
        public bool GetBackupNameData(string sBackupName)
        {
            int iCounts = 0;
            bool bResult = false;

            Dictionary<string, object> paraDict = new Dictionary<string, object>();//存放參數內容, 以取代@x的內容, Key為參數名稱, Value為參數值
            string sql = "SELECT COUNT(*) FROM BACKUP_LIST WHERE BACKUP_CLASS=" + DB.GetParamSyntax() + "BACKUP_CLASS ";
            paraDict.Add("BACKUP_CLASS", sBackupName);
            // True only when the count query succeeded and found at least one row for the class.
            bResult = DB.ExecuteScalar(sql, false, ref iCounts, paraDict);
            return (iCounts > 0 && bResult);
        }

        public int GetBackupID(string sBackupName)
        {
            // Starts at -1, which is what comes back if the scalar call leaves it unset.
            int ID = -1;
            Dictionary<string, object> paraDict = new Dictionary<string, object>();//存放參數內容, 以取代@x的內容, Key為參數名稱, Value為參數值
            string sql = "SELECT TOP 1 ID FROM BACKUP_LIST WHERE BACKUP_CLASS=" + DB.GetParamSyntax() + "BACKUP_CLASS ";
            paraDict.Add("BACKUP_CLASS", sBackupName);
            DB.ExecuteScalar(sql, false, ref ID, paraDict);
            return ID;
        }

        public void InsertBackupNameData(string sBackupName)
        {
            Dictionary<string, object> paraDict = new Dictionary<string, object>();//存放參數內容, 以取代@x的內容, Key為參數名稱, Value為參數值
            {
                // Does not check for an existing row. GetBackupNameData can be called first to
                // avoid inserting the same class twice.
                string sql = "INSERT INTO BACKUP_LIST (BACKUP_CLASS) VALUES (" + DB.GetParamSyntax() + "BACKUP_CLASS) ";
                paraDict.Add("BACKUP_CLASS", sBackupName);
                DB.ExecuteNonQuery(sql, false, paraDict);
            }
        }

        public bool InsertBackupTablesData(int ID)
        {
            Dictionary<string, object> paraDict = new Dictionary<string, object>();//存放參數內容, 以取代@x的內容, Key為參數名稱, Value為參數值
            // Prefixed key, because this goes to a stored procedure rather than to plain SQL.
            paraDict.Add(DB.GetParamSyntax() + "LIST_ID", ID);
            return DB.ExecuteStoredProcedure("SP_CREATE_BACKUP_LIST", paraDict);
        }

        public bool DeleteBackupNameData(int ID)
        {
            bool bResult = false;
            bool bResult2 = false;
            bool bResult3 = false;
            string sSql = string.Empty;
            string strBackupClass = string.Empty;
            Dictionary<string, object> paraDict = new Dictionary<string, object>();//存放參數內容, 以取代@x的內容, Key為參數名稱, Value為參數值
            paraDict.Add("ID", ID);
            sSql = "SELECT BACKUP_CLASS FROM BACKUP_LIST WHERE ID=" + DB.GetParamSyntax() + "ID ";
            // The class name has to be read before BACKUP_LIST is deleted, because BACKUP_MAIN
            // rows are matched by class, not by ID.
            DB.ExecuteScalar(sSql, false, ref strBackupClass, paraDict);
            // One dictionary carries both ID and BACKUP_CLASS into all three deletes; each
            // statement uses only the name it references.
            paraDict.Add("BACKUP_CLASS", strBackupClass);
            // Dependent rows in BACKUP_MAIN and BACKUP_TABLES are removed before the BACKUP_LIST
            // row. All three statements run even if an earlier one fails, and the result is true
            // only if all three succeed.
            bResult = DB.ExecuteNonQuery("DELETE FROM BACKUP_MAIN WHERE BACKUP_CLASS=" + DB.GetParamSyntax() + "BACKUP_CLASS ", false, paraDict);
            bResult2 = DB.ExecuteNonQuery("DELETE FROM BACKUP_TABLES WHERE LIST_ID=" + DB.GetParamSyntax() + "ID ", false, paraDict);
            bResult3 = DB.ExecuteNonQuery("DELETE FROM BACKUP_LIST WHERE ID=" + DB.GetParamSyntax() + "ID ", false, paraDict);
            return (bResult && bResult2 && bResult3);
        }

        public bool DeleteBankTRXData(string sPeriod, string sCycle, string sEmpCode)
        {
            Dictionary<string, object> paraDict = new Dictionary<string, object>();//存放參數內容, 以取代@x的內容, Key為參數名稱, Value為參數值
            paraDict.Add("PERIOD", sPeriod);
            paraDict.Add("CYCLE", sCycle);
            paraDict.Add("EMP_NO", sEmpCode);

            string sql;

            // Limited to one employee's BANKTRX rows for the given period and cycle, run outside
            // the TRANSACTIONS property.
            sql = "DELETE FROM BANKTRX WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMP_NO=" + DB.GetParamSyntax() + "EMP_NO ";
            return DB.ExecuteNonQuery(sql, false, paraDict);
        }
        #endregion
    }
}
