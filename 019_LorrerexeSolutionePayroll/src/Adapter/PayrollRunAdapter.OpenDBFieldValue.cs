/*
 * Database helpers for payroll runs, message logging and the report writer's saved query filters,
 * as one part of the PayrollRunAdapter page class. Most methods build SQL whose placeholders use
 * the prefix from DB.GetParamSyntax(). They pass a name-to-value dictionary to DB.ExecuteNonQuery,
 * ExecuteScalar or OpenTable and return the bool result. OpenDB must run before any method that
 * uses DB, since it creates DB when null, fills in the server, database and user, opens it, and
 * caches the connection and any transaction in _CONNECTIONS and _TRANSACTIONS. OpenDBx does the
 * same for the static _DBx. OpenFieldValueTable turns a report column into a lookup kind and, for
 * some kinds, loads the rows into a named table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Configuration;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.PayrollCore.DataAccess;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollRunAdapter : Lorrerex.eSolution.Class.BasePage
    {

        #region "Methods"
        /// <summary>
        /// This resets values of FIXED_SDF, FIXED_FWL, FIXED_CPF_EE, FIXED_CPF_ER which are used for updating the changed fund
        /// </summary>
        /// <param name="sPERIOD">Accounting Period</param>
        /// <param name="sCYCLE">Payroll Cycle</param>
        /// <param name="sEMPCODE">Employee Code</param>
        /// <param name="sDEPARTMENT">Department</param>
        /// <param name="sCOSTCENTER">Cost Center</param>
        /// <param name="sCATEGORY">Category</param>
        /// <param name="sCOMPANY">Company</param>
        /// <param name="sBATCHGROUP">Batch Group</param>
        /// <param name="sTRIALRUN">Trial ? (Y/N)</param>
        /// <param name="sErCPFRef">The ER CPF Reference of SDF</param>
        public Boolean ResetChangeFund(string sPERIOD, string sCYCLE, string sEMPCODE, string sDEPARTMENT, string sCOSTCENTER,
           string sCATEGORY, string sCOMPANY, string sBATCHGROUP, string sTRIALRUN, string sErCPFRef)
        {
            // Each delete keeps its own result, so a false from one does not skip the later
            // deletes; the method is true only when all four report success.
            bool blnRetVal1 = true;
            bool blnRetVal2 = true;
            bool blnRetVal3 = true;
            bool blnRetVal4 = true;

            string strSQL = string.Empty;
            // One dictionary serves all four statements; each key carries the same prefix as its
            // placeholder in the SQL text, which is how the values are matched.
            Dictionary<string, object> htParam = new Dictionary<string, object>();
            htParam.Add(DB.GetParamSyntax() + "PERIOD", sPERIOD);
            htParam.Add(DB.GetParamSyntax() + "CYCLE", sCYCLE);
            htParam.Add(DB.GetParamSyntax() + "EMPCODE", sEMPCODE);
            htParam.Add(DB.GetParamSyntax() + "NO", 0);
            htParam.Add(DB.GetParamSyntax() + "DEPARTMENT", sDEPARTMENT);
            htParam.Add(DB.GetParamSyntax() + "COSTCENTER", sCOSTCENTER);
            htParam.Add(DB.GetParamSyntax() + "CATEGORY", sCATEGORY);
            htParam.Add(DB.GetParamSyntax() + "COMPANY", sCOMPANY);
            htParam.Add(DB.GetParamSyntax() + "AMT_ER", 0);
            htParam.Add(DB.GetParamSyntax() + "BATCH_GROUP", sBATCHGROUP);
            htParam.Add(DB.GetParamSyntax() + "TRIAL_RUN", sTRIALRUN);
            htParam.Add(DB.GetParamSyntax() + "CPFREFERENCE", sErCPFRef);
            htParam.Add(DB.GetParamSyntax() + "AMT_EE", 0);

            // Removes this employee's FIXED_SDF rows in the table named by tablename for the given
            // period, cycle, batch group and trial flag; the next three statements differ only in
            // the PAYCODE literal.
            strSQL = "DELETE FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax()
                    + "CYCLE AND PAYCODE='FIXED_SDF' AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND BATCH_GROUP=" + DB.GetParamSyntax()
                    + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";

            blnRetVal1 = DB.ExecuteNonQuery(strSQL, false, htParam);

            htParam[DB.GetParamSyntax() + "AMT_EE"] = 0;
            strSQL = "DELETE FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax()
                    + "CYCLE AND PAYCODE='FIXED_FWL' AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND BATCH_GROUP=" + DB.GetParamSyntax()
                    + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";

            blnRetVal2 = DB.ExecuteNonQuery(strSQL, false, htParam);

            htParam[DB.GetParamSyntax() + "AMT_EE"] = 0;
            strSQL = "DELETE FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax()
                    + "CYCLE AND PAYCODE='FIXED_CPF_EE' AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND BATCH_GROUP=" + DB.GetParamSyntax()
                    + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";

            blnRetVal3 = DB.ExecuteNonQuery(strSQL, false, htParam);

            htParam[DB.GetParamSyntax() + "AMT_EE"] = 0;
            strSQL = "DELETE FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax()
                    + "CYCLE AND PAYCODE='FIXED_CPF_ER' AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND BATCH_GROUP=" + DB.GetParamSyntax()
                    + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";

            blnRetVal4 = DB.ExecuteNonQuery(strSQL, false, htParam);

            // All four deletes have already run by now, so the && only combines their results,
            // e.g. true, false, true, true gives false.
            return blnRetVal1 && blnRetVal2 && blnRetVal3 && blnRetVal4;
        } //ResetChangeFund

        //For Log History of Query Filter
        public bool InsertReportMainTable(ReportWriterProfileItem itemReportWriter)
        {
            // The prefix is read once and used for both the dictionary keys and the placeholders,
            // so the two always agree.
            string p = DB.GetParamSyntax();
            Dictionary<string, object> htParam = new Dictionary<string, object>();
            htParam.Add(p + "REPORTID", itemReportWriter.ReportId.ToString());
            // Concatenating with "" turns a null property into an empty string, so a missing value
            // is written as empty text instead of being passed as null.
            htParam.Add(p + "USERID", "" + itemReportWriter.UserId);
            htParam.Add(p + "REPORTNAME", "" + itemReportWriter.ReportName);
            htParam.Add(p + "REPORTDESCR", "" + itemReportWriter.ReportDescr);
            htParam.Add(p + "REPORTTYPE", "" + itemReportWriter.ReportType);
            htParam.Add(p + "ISSHARED", itemReportWriter.IsShared.ToString());
            htParam.Add(p + "SELECTION", "" + itemReportWriter.Selection);

            string strInsert = "INSERT INTO REPORTMAIN(REPORTID,USERID,REPORTNAME,REPORTDESCR,REPORTTYPE,ISSHARED,SELECTION) VALUES (" + p + "REPORTID,"
                + p + "USERID," + p + "REPORTNAME," + p + "REPORTDESCR," + p + "REPORTTYPE,"
                + p + "ISSHARED," + p + "SELECTION)";
            // Always runs outside a transaction (false), while InsertReportDetailTable lets the
            // caller choose.
            return DB.ExecuteNonQuery(strInsert, false, htParam);
        } //InsertReportMainTable

        //For Log History of Query Filter
        public bool InsertReportDetailTable(bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sFlag)
        {
            string strInsert = "";

            // A flag of exactly "TEMP" writes to REPORTDETAIL; any other value, including null or
            // "temp", writes to REPORTDTL. Both tables get the same column list.
            if (sFlag == "TEMP")
                strInsert = "INSERT INTO REPORTDETAIL ";
            else
                strInsert = "INSERT INTO REPORTDTL ";

            string p = DB.GetParamSyntax();
            Dictionary<string, object> htParam = new Dictionary<string, object>();
            htParam.Add(p + "REPORTID", itemReportWriter.ReportId.ToString());
            htParam.Add(p + "USERID", "" + itemReportWriter.UserId);
            htParam.Add(p + "FIELDID", itemReportWriter.FieldId.ToString());
            htParam.Add(p + "TABLENAME", "" + itemReportWriter.TableName);
            htParam.Add(p + "LEFTFLAG", "" + itemReportWriter.LeftFlag);
            htParam.Add(p + "COLUMNNAME", "" + itemReportWriter.ColumnName);
            htParam.Add(p + "COLUMNDESCR", "" + itemReportWriter.ColumnDescr);
            htParam.Add(p + "HEADER", "" + itemReportWriter.Header);
            htParam.Add(p + "OPERATEFLAG", "" + itemReportWriter.OperateFlag);
            htParam.Add(p + "FIELDTYPE", "" + itemReportWriter.FieldType);
            htParam.Add(p + "FIELDVALUE", "" + itemReportWriter.FieldValue);
            htParam.Add(p + "RIGHTFLAG", "" + itemReportWriter.RightFlag);
            htParam.Add(p + "CODEFLAG", "" + itemReportWriter.CodeFlag);
            htParam.Add(p + "RELTYPE", "" + itemReportWriter.RelType);
            htParam.Add(p + "WIDTH", itemReportWriter.Width.ToString());
            htParam.Add(p + "CYCLE", "" + itemReportWriter.Cycle);
            htParam.Add(p + "PERIODFROM", "" + itemReportWriter.PeriodFrom);
            htParam.Add(p + "PERIODTO", "" + itemReportWriter.PeriodTo);
            htParam.Add(p + "COLUMNMFLAG", "" + itemReportWriter.ColumnMFlag);
            htParam.Add(p + "DELFLAG", "" + itemReportWriter.DelFlag);

            // The column list and the VALUES placeholders are in the same order; a column added to
            // one must be added at the same position in the other and in the dictionary.
            strInsert = strInsert + "(REPORTID,USERID,FIELDID,TABLENAME,LEFTFLAG,COLUMNNAME,COLUMNDESCR,HEADER,OPERATEFLAG,FIELDTYPE,FIELDVALUE,RIGHTFLAG,CODEFLAG,RELTYPE,"
                + "WIDTH,CYCLE,PERIODFROM,PERIODTO,COLUMNMFLAG,DELFLAG) VALUES (" + p + "REPORTID," + p + "USERID," + p + "FIELDID," + p + "TABLENAME," + p + "LEFTFLAG,"
                + p + "COLUMNNAME," + p + "COLUMNDESCR," + p + "HEADER,"
                + p + "OPERATEFLAG," + p + "FIELDTYPE," + p + "FIELDVALUE,"
                + p + "RIGHTFLAG," + p + "CODEFLAG," + p + "RELTYPE," + p + "WIDTH,"
                + p + "CYCLE," + p + "PERIODFROM," + p + "PERIODTO," + p + "COLUMNMFLAG," + p + "DELFLAG)";
            // bWithTrans is passed through, so the row joins the caller's transaction when it is
            // true.
            return DB.ExecuteNonQuery(strInsert, bWithTrans, htParam);
        } //InsertReportDetailTable

        /// <summary>
        /// Reads IS_PRORATE from ALLOWNCE for one allowance code and year; true only when the
        /// trimmed value is exactly "T", so "T " gives true and "t", "F" or an empty result give
        /// false.
        /// </summary>
        public Boolean IsProrated(string sCode, string sYear)
        {        //Run a sql once when running the payroll
            bool blnProrated = false;
            string strValue = string.Empty;

            Dictionary<string, object> htParam = new Dictionary<string, object>();
            htParam.Add("ALLOW_CODE", sCode);
            htParam.Add("YEAR", sYear);
            DB.ExecuteScalar("SELECT IS_PRORATE FROM ALLOWNCE WHERE ALLOW_CODE = " + DB.GetParamSyntax() + "ALLOW_CODE AND YEAR = "
                + DB.GetParamSyntax() + "YEAR ", false, ref strValue, htParam);

            // Null or empty is checked before Trim, so a lookup that yields nothing gives false
            // instead of failing.
            if (!string.IsNullOrEmpty(strValue) && strValue.Trim() == "T")
                blnProrated = true;

            return blnProrated;
        } //IsProrated

        /// <summary>
        /// Same lookup as IsProrated but on IS_FORMULA; the local keeps the name blnProrated.
        /// </summary>
        public Boolean IsFormula(string sCode, string sYear)
        {        //Run a sql once when running the payroll
            bool blnProrated = false;
            string strValue = string.Empty;

            Dictionary<string, object> htParam = new Dictionary<string, object>();
            htParam.Add("ALLOW_CODE", sCode);
            htParam.Add("YEAR", sYear);
            DB.ExecuteScalar("SELECT IS_FORMULA FROM ALLOWNCE WHERE ALLOW_CODE = " + DB.GetParamSyntax() + "ALLOW_CODE AND YEAR = "
                + DB.GetParamSyntax() + "YEAR ", false, ref strValue, htParam);

            // Only null is guarded; an empty string trims to "" and so gives false.
            if (strValue != null && strValue.Trim() == "T")
                blnProrated = true;

            return blnProrated;
        } //IsFormula

        //Sessions variables are initialised/reset in here!!!
        public void StoreToSessions(string sBatch_Group, string sCycle, string sPeriod, string sXQuery, string sUQuery, string sBQuery, string sCountry, string sDBName, string sCompanyCode, string sCompanyName, string sUser, string sUserId, string sServer)
        {
            // Overwrites all thirteen session keys on every call; a null argument stores null
            // under its key instead of leaving the old value.
            Session["BATCH_GROUP"] = sBatch_Group;
            Session["CYCLE"] = sCycle;
            Session["PERIOD"] = sPeriod;
            Session["XQUERY"] = sXQuery;
            Session["UQUERY"] = sUQuery;
            Session["BQUERY"] = sBQuery;
            Session["COUNTRY"] = sCountry;
            Session["DBNAME"] = sDBName;
            Session["COMPANYCODE"] = sCompanyCode;
            Session["COMPANYNAME"] = sCompanyName;
            Session["USER"] = sUser;
            Session["USERID"] = sUserId;
            Session["SERVER"] = sServer;
        }

        /// <summary>
        /// Sets the ENABLED column of the BACKUP_TABLES row with this ID to STAT, passing
        /// TRANSACTIONS to the execute call.
        /// </summary>
        public Boolean UpdateBackupTableStatus(int ID, String STAT)
        {
            Dictionary<string, object> htParam = new Dictionary<string, object>();
            htParam.Add("ID", ID);
            htParam.Add("STAT", STAT);
            return DB.ExecuteNonQuery("UPDATE BACKUP_TABLES SET [ENABLED]=" + DB.GetParamSyntax() + "STAT WHERE ID= " + DB.GetParamSyntax() + "ID ", TRANSACTIONS, htParam);
        }

        /// <summary>
        /// Changes FIELDID on the REPORTDETAIL row picked out by report ID and row ID; the row's
        /// current FIELDID is not part of the filter.
        /// </summary>
        public Boolean UpdateReportCodeDetailFieldID(string sReportID, string sOriginalFieldID, string sNewFieldID, string sOriginalID)
        {
            Dictionary<string, object> htParam = new Dictionary<string, object>();
            htParam.Add("REPORTID", sReportID);
            htParam.Add("FIELDID", sOriginalFieldID);
            htParam.Add("NEWFIELDID", sNewFieldID);
            htParam.Add("ID", sOriginalID);
            return DB.ExecuteNonQuery("UPDATE REPORTDETAIL SET FIELDID=" + DB.GetParamSyntax() + "NEWFIELDID WHERE REPORTID= "
                + DB.GetParamSyntax() + "REPORTID AND ID=" + DB.GetParamSyntax() + "ID;", TRANSACTIONS, htParam);
        }

        /// <summary>
        /// Same change on REPORTDTL, the table InsertReportDetailTable writes when its flag is not
        /// "TEMP".
        /// </summary>
        public Boolean UpdateReportCodeDtlFieldID(string sReportID, string sOriginalFieldID, string sNewFieldID, string sOriginalID)
        {
            Dictionary<string, object> htParam = new Dictionary<string, object>();
            htParam.Add("REPORTID", sReportID);
            htParam.Add("FIELDID", sOriginalFieldID);
            htParam.Add("NEWFIELDID", sNewFieldID);
            htParam.Add("ID", sOriginalID);
            return DB.ExecuteNonQuery("UPDATE REPORTDTL SET FIELDID=" + DB.GetParamSyntax() + "NEWFIELDID WHERE REPORTID= "
                + DB.GetParamSyntax() + "REPORTID AND ID=" + DB.GetParamSyntax() + "ID;", TRANSACTIONS, htParam);
        }

        //For Log History of Query Filter
        public bool UpdateReportDetailByQueryFilter(bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            // Only the filter columns are written (flags, operator, value, code flag, cycle,
            // period range, relation type); header, width and the other display columns keep their
            // stored values.
            string p = DB.GetParamSyntax();
            Dictionary<string, object> htParam = new Dictionary<string, object>();
            htParam.Add(p + "LEFTFLAG", "" + itemReportWriter.LeftFlag);
            htParam.Add(p + "OPERATEFLAG", "" + itemReportWriter.OperateFlag);
            htParam.Add(p + "FIELDVALUE", "" + itemReportWriter.FieldValue);
            htParam.Add(p + "RIGHTFLAG", "" + itemReportWriter.RightFlag);
            htParam.Add(p + "CODEFLAG", "" + itemReportWriter.CodeFlag);
            htParam.Add(p + "CYCLE", "" + itemReportWriter.Cycle);
            htParam.Add(p + "PERIODFROM", "" + itemReportWriter.PeriodFrom);
            htParam.Add(p + "PERIODTO", "" + itemReportWriter.PeriodTo);
            htParam.Add(p + "RELTYPE", "" + itemReportWriter.RelType);
            htParam.Add(p + "FIELDID", itemReportWriter.FieldId.ToString());
            htParam.Add(p + "REPORTID", itemReportWriter.ReportId.ToString());

            // Every REPORTDETAIL row with this field ID and report ID is updated, so duplicate
            // rows for one field all receive the same filter.
            string strUpdate = "UPDATE REPORTDETAIL SET LEFTFLAG=" + p + "LEFTFLAG,OPERATEFLAG=" + p + "OPERATEFLAG,FIELDVALUE="
                + p + "FIELDVALUE,RIGHTFLAG=" + p + "RIGHTFLAG,CODEFLAG=" + p + "CODEFLAG,CYCLE="
                + p + "CYCLE,PERIODFROM=" + p + "PERIODFROM, PERIODTO=" + p + "PERIODTO, RELTYPE=" + p + "RELTYPE WHERE FIELDID="
                + p + "FIELDID AND REPORTID=" + p + "REPORTID";
            return DB.ExecuteNonQuery(strUpdate, bWithTrans, htParam);
        } //UpdateReportDetailByQueryFilter

        /// <summary>
        /// Rewrites every column that InsertReportDetailTable stores except the two key columns,
        /// which are used only to find the REPORTDETAIL rows.
        /// </summary>
        public bool UpdateReportDetailByNew(bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            string p = DB.GetParamSyntax();
            Dictionary<string, object> htParam = new Dictionary<string, object>();
            htParam.Add(p + "TABLENAME", "" + itemReportWriter.TableName);
            htParam.Add(p + "LEFTFLAG", "" + itemReportWriter.LeftFlag);
            htParam.Add(p + "COLUMNNAME", "" + itemReportWriter.ColumnName);
            htParam.Add(p + "COLUMNDESCR", "" + itemReportWriter.ColumnDescr);
            htParam.Add(p + "HEADER", "" + itemReportWriter.Header);
            htParam.Add(p + "OPERATEFLAG", "" + itemReportWriter.OperateFlag);
            htParam.Add(p + "FIELDTYPE", "" + itemReportWriter.FieldType);
            htParam.Add(p + "FIELDVALUE", "" + itemReportWriter.FieldValue);
            htParam.Add(p + "RIGHTFLAG", "" + itemReportWriter.RightFlag);
            htParam.Add(p + "CODEFLAG", "" + itemReportWriter.CodeFlag);
            htParam.Add(p + "RELTYPE", "" + itemReportWriter.RelType);
            htParam.Add(p + "WIDTH", itemReportWriter.Width.ToString());
            htParam.Add(p + "CYCLE", "" + itemReportWriter.Cycle);
            htParam.Add(p + "PERIODFROM", "" + itemReportWriter.PeriodFrom);
            htParam.Add(p + "PERIODTO", "" + itemReportWriter.PeriodTo);
            htParam.Add(p + "COLUMNMFLAG", "" + itemReportWriter.ColumnMFlag);
            htParam.Add(p + "DELFLAG", "" + itemReportWriter.DelFlag);
            htParam.Add(p + "FIELDID", itemReportWriter.FieldId.ToString());
            htParam.Add(p + "REPORTID", itemReportWriter.ReportId.ToString());

            string strUpdate = "UPDATE REPORTDETAIL SET TableName=" + p + "TABLENAME,LeftFlag=" + p + "LEFTFLAG,ColumnName=" + p + "COLUMNNAME,ColumnDescr=" + p + "COLUMNDESCR"
                + ",Header=" + p + "HEADER,OperateFlag=" + p + "OPERATEFLAG,FieldType=" + p + "FIELDTYPE,FieldValue=" + p + "FIELDVALUE,RightFlag=" + p + "RIGHTFLAG"
                + ",CodeFlag=" + p + "CODEFLAG,RelType=" + p + "RELTYPE,Width=" + p + "WIDTH,Cycle=" + p + "CYCLE,PeriodFrom=" + p + "PERIODFROM"
                + ",PeriodTo=" + p + "PERIODTO,ColumnMFlag=" + p + "COLUMNMFLAG, DelFlag=" + p + "DELFLAG WHERE FIELDID=" + p + "FIELDID AND REPORTID=" + p + "REPORTID";
            return DB.ExecuteNonQuery(strUpdate, bWithTrans, htParam);
        }

        /// <summary>
        /// Writes one message row on its own connection: it opens DB without a transaction, saves
        /// the row with the current time, then closes DB.
        /// </summary>
        public Boolean LogThis(String sMESSAGE)
        {
            Boolean blnSuccess = false;

            // OpenDB and the _MESSAGELOG constructor sit outside the try, so a failure there
            // propagates to the caller instead of returning false.
            OpenDB();


            _MESSAGELOG objMESSAGELOG = new _MESSAGELOG(CONNECTIONS, TRANSACTIONS);

            try
            {
                // Any exception from adding or saving the row is swallowed; the caller only sees
                // false.
                objMESSAGELOG.AddNew();
                objMESSAGELOG.TRANSTAMP = DateTime.Now;
                objMESSAGELOG.MSG = sMESSAGE;
                objMESSAGELOG.Save(0);
                blnSuccess = true;
            }
            catch
            { }

            // Reached after both success and a caught failure, so the connection opened above is
            // closed either way.
            CloseDB();

            return blnSuccess;
        }

        /// <summary>
        /// Unlike the one-argument overload, this one neither opens nor closes a connection; it
        /// uses DB.dbConn and DB.dbTrans as they are, so DB must already be open.
        /// </summary>
        public Boolean LogThis(String sMESSAGE, int iMSG_ID, String sPAGE, String sPERIOD, String sCYCLE, String sTABLE_NAME, String sTRANSTYPE)
        {
            Boolean blnSuccess = false;

            // DB.dbTrans holds a transaction only after OpenDB(true), so the log row is written
            // under whatever transaction the caller started.
            _MESSAGELOG objMESSAGELOG = new _MESSAGELOG(DB.dbConn, DB.dbTrans);

            try
            {
                objMESSAGELOG.AddNew();
                objMESSAGELOG.TRANSTAMP = DateTime.Now;
                objMESSAGELOG.MSG = sMESSAGE;
                objMESSAGELOG.MSG_ID = iMSG_ID;
                objMESSAGELOG.PAGE = sPAGE;
                objMESSAGELOG.PERIOD = sPERIOD;
                objMESSAGELOG.CYCLE = sCYCLE;
                objMESSAGELOG.TABLE_NAME = sTABLE_NAME;
                objMESSAGELOG.TRANSTYPE = sTRANSTYPE;
                objMESSAGELOG.Save(1);
                blnSuccess = true;
            }
            catch
            { }

            // As in the other overload, failures inside the try give false instead of an
            // exception.
            return blnSuccess;
        }

        /// <summary>
        /// Opens without a transaction; same as OpenDB(false).
        /// </summary>
        public void OpenDB()
        {
            OpenDB(false);
        }  //OpenDB

        public void OpenDB(Boolean bWithTrans)
        {
            // An existing DB object is reused and only created when null, so the settings below
            // overwrite what an earlier call left on it.
            DB = DB == null ? new myDBConnect() : DB;
            // Connection settings come first from the session's DbToken, then from app settings
            // when SqlDatabase is present; if neither applies, DB keeps whatever values it already
            // had. The null Session check covers requests without session state.
            if (HttpContext.Current.Session != null && HttpContext.Current.Session["DbToken"] != null)
            {
                DB.SDATABASE = ((DbUtil.DbToken)HttpContext.Current.Session["DbToken"]).Database;
                DB.SUSER = ((DbUtil.DbToken)HttpContext.Current.Session["DbToken"]).User;
                DB.SUSERID = ((DbUtil.DbToken)HttpContext.Current.Session["DbToken"]).Id;
                DB.SSERVER = ((DbUtil.DbToken)HttpContext.Current.Session["DbToken"]).Server;
            }
            else if (ConfigurationManager.AppSettings["SqlDatabase"] != null)
            {
                // Only SqlDatabase is tested, so SqlServer, SqlUser and SqlPassword must also
                // exist whenever it is set, or ToString on the missing entry throws.
                DB.SDATABASE = ConfigurationManager.AppSettings["SqlDatabase"].ToString();
                DB.SSERVER = ConfigurationManager.AppSettings["SqlServer"].ToString();
                DB.SUSER = ConfigurationManager.AppSettings["SqlUser"].ToString();
                DB.SUSERID = ConfigurationManager.AppSettings["SqlPassword"].ToString();
            }
            DB.OpenDB();
            DB.Timeout = 0;
            // The connection is cached for the adapter, and _TRANSACTIONS is cleared so a
            // transaction from an earlier open does not carry over.
            _CONNECTIONS = DB.ActiveConnection;
            _TRANSACTIONS = null;

            if (bWithTrans)
            {
                // The new transaction is stored in DB.dbTrans, DB.TRANSACTIONS and _TRANSACTIONS,
                // so later calls that read any of the three run inside it.
                DB.dbTrans = _DB.dbConn.BeginTransaction();
                DB.TRANSACTIONS = _DB.dbTrans;
                _TRANSACTIONS = _DB.dbTrans;
            }
        }  //OpenDB

        /// <summary>
        /// Adopts a connection object the caller already set up instead of opening one;
        /// _TRANSACTIONS is cleared even if that object carries a transaction.
        /// </summary>
        public void OpenDB(myDBConnect MyDB)
        {
            DB = MyDB;

            _CONNECTIONS = DB.ActiveConnection;
            _TRANSACTIONS = null;
        }  //OpenDB

        /// <summary>
        /// Static counterpart of OpenDB(), without a transaction.
        /// </summary>
        public static void OpenDBx()
        {
            OpenDBx(false);
        }  //OpenDBx

        /// <summary>
        /// Always replaces the static _DBx with a new object, so every caller in the process shares
        /// the last one opened.
        /// </summary>
        public static void OpenDBx(Boolean bWithTrans)
        {
            _DBx = new myDBConnect();

            // Session is not null-checked here, unlike OpenDB, so this must run in a request that
            // has session state.
            if (HttpContext.Current.Session["DbToken"] != null)
            {
                _DBx.SDATABASE = ((DbUtil.DbToken)HttpContext.Current.Session["DbToken"]).Database;
                _DBx.SUSER = ((DbUtil.DbToken)HttpContext.Current.Session["DbToken"]).User;
                _DBx.SUSERID = ((DbUtil.DbToken)HttpContext.Current.Session["DbToken"]).Id;
                _DBx.SSERVER = ((DbUtil.DbToken)HttpContext.Current.Session["DbToken"]).Server;
            }
            else if (ConfigurationManager.AppSettings["SqlDatabase"] != null)
            {
                _DBx.SDATABASE = ConfigurationManager.AppSettings["SqlDatabase"].ToString();
                _DBx.SSERVER = ConfigurationManager.AppSettings["SqlServer"].ToString();
                _DBx.SUSER = ConfigurationManager.AppSettings["SqlUser"].ToString();
                _DBx.SUSERID = ConfigurationManager.AppSettings["SqlPassword"].ToString();
            }

            // Forces the "@" placeholder prefix, the SQL Server form; OpenDB leaves DB's prefix as
            // it is.
            _DBx.SPARAMSYNTAX = "@";

            _DBx.OpenDB();

            if (bWithTrans)
            {
                // The transaction is kept only on _DBx; the instance fields _CONNECTIONS and
                // _TRANSACTIONS are not touched.
                _DBx.dbTrans = _DBx.dbConn.BeginTransaction();
                _DBx.TRANSACTIONS = _DBx.dbTrans;
            }
        }  //OpenDBx

        //For query filter
        public string OpenFieldValueTable(bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sTableName)
        {
            // Returns a lookup kind for the column, "CALENDAR", "EMPLOYEE", "CODE" or "", and for
            // "EMPLOYEE" and "CODE" loads the rows into the table named sTableName. A failed load
            // copies DB.ErrMsg into sErrMsg but still returns the kind.
            string sql = "";
            string strfieldName = "";
            bool blnResult = false;

            // Normalises the caller's object in place, so after the call ColumnName is trimmed and
            // upper-case; a null ColumnName throws here.
            itemReportWriter.ColumnName = itemReportWriter.ColumnName.Trim().ToUpper();
            // The three supervisor columns use the same employee lookup as EMP_NO.
            if (itemReportWriter.ColumnName == "EMP_NO" || itemReportWriter.ColumnName == "SUPERVISORCODE" || itemReportWriter.ColumnName == "SUPERVISORCODE2" || itemReportWriter.ColumnName == "SUPERVISORCODE3")
                strfieldName = "EMP_NO";
            else if (itemReportWriter.ColumnName == "EMP_NAME")
                strfieldName = "EMP_NAME";
            else if (itemReportWriter.ColumnName == "DOB" || itemReportWriter.ColumnName == "HIRED_DATE"
                || itemReportWriter.ColumnName == "PASSPORT_ISSUE_DATE" || itemReportWriter.ColumnName == "PASSPORT_VALIDITY_DATE" || itemReportWriter.ColumnName == "PASSPORT_EXPIRE_DATE"
                || itemReportWriter.ColumnName == "PASSPORT_VALIDITY" || itemReportWriter.ColumnName == "PR_APPROVE_DATE"
                || itemReportWriter.ColumnName == "EMP_PASS_EFFECTIVE" || itemReportWriter.ColumnName == "EMP_PASS_ISSUE_DATE" || itemReportWriter.ColumnName == "EMP_PASS_EXPIRY"
                || itemReportWriter.ColumnName == "EMP_PASS_CANCEL" || itemReportWriter.ColumnName == "FWL_TO_EP_DATE" || itemReportWriter.FieldType == "DATETIME")
                strfieldName = "CALENDAR";
            else if (itemReportWriter.ColumnName == "PAY_GROUP")
                strfieldName = "PAYGROUP";
            else if (itemReportWriter.ColumnName == "COMPANYCODE")
                strfieldName = "COMPANYCODE";
            else if (itemReportWriter.ColumnName == "FUND_LEVY")
                strfieldName = "FUNDLEVY";
            else
            {
                // Any other column is matched against CODE_COMPLETE1 or CODE_COMPLETE2 in CODE,
                // and that row's CATEGORY becomes the lookup key. If nothing is returned, the key
                // stays empty and the method returns "".
                Dictionary<string, object> htParam = new Dictionary<string, object>();
                htParam.Add("COLUMNNAME", itemReportWriter.ColumnName);
                string SQLString = "SELECT CATEGORY FROM CODE WHERE [CODE_COMPLETE1]=" + DB.GetParamSyntax() + "COLUMNNAME OR [CODE_COMPLETE2]=" + DB.GetParamSyntax() + "COLUMNNAME ";
                DB.ExecuteScalar(SQLString, false, ref strfieldName, htParam);
            }

            #region Calender
            // Date columns, including any column whose FieldType is "DATETIME", load no table.
            if (strfieldName == "CALENDAR")
            {
                return "CALENDAR";
            }
            #endregion

            #region Employee
            else if ((strfieldName == "EMP_NO") || (strfieldName == "EMP_NAME"))
            {
                // Lists employees who are not yet terminated by today's date, which is formatted
                // yyyy-MM-dd. SEX 'M' shows as Male and any other value, null included, as Female;
                // HIRED_DATE uses SQL Server style 103, dd/mm/yyyy.
                sql = "select distinct(EMP_NO)EMP_NO, EMP_NAME, case when SEX='M' then 'Male' else 'Female' end SEX,Convert(varchar(12),HIRED_DATE,103)HIRED_DATE,TERMINATION_DATE from EMPLOYEE WHERE (TERMINATION_DATE IS NULL OR TERMINATION_DATE >= '" + DateTime.Now.ToString("yyyy-MM-dd") + "' OR TERMINATION_DATE = '01/01/1900')order by EMP_NO";
                blnResult = DB.OpenTable(sql, false, sTableName);

                if (blnResult == false)
                    sErrMsg = DB.ErrMsg;
                return "EMPLOYEE";
            }
            #endregion

            #region Code
            else if (strfieldName != "" && strfieldName == "COMPANYCODE")
            {
                // Columns are aliased to CODE and CODEDESC so the caller reads company rows under
                // the same names as other code lookups.
                sql = "SELECT COMPANYCODE AS CODE, COMPANYNAME AS CODEDESC FROM COMPANIES ";
                blnResult = DB.OpenTable(sql, false, sTableName);

                if (blnResult == false)
                    sErrMsg = DB.ErrMsg;
                return "CODE";
            }
            else if (strfieldName != "" && strfieldName == "PAYGROUP")
            {
                // Only pay groups for the current year on the server clock are listed.
                string sYear = DateTime.Now.Year.ToString();
                sql = "select  PayGroup as Code, PayGroup as CodeDesc from PAYGROUPMASTER where Year='" + sYear + "'";
                blnResult = DB.OpenTable(sql, false, sTableName);
                if (blnResult == false)
                    sErrMsg = DB.ErrMsg;
                return "CODE";
            }
            else if (strfieldName != "" && (strfieldName != "CALENDAR") && (strfieldName != "PAYGROUP") && (strfieldName != "EMPLOYEE"))
            {
                //should not include CLAENDAR, PAYGROUP** these field names belows to Code Category --PAYGROUP, EMPLOYEE
                sql = "select Code,[DESC], CATEGORY from CODE where CATEGORY='" + strfieldName + "'";
                //change Desc to [DESC] as need to open in query analyzer for ms sql 2008
                blnResult = DB.OpenTable(sql, false, sTableName);
                if (blnResult == false) //Open the table and tested with the error result
                    sErrMsg = DB.ErrMsg;

                return "CODE";
            }
            #endregion

            else return "";
        }  //OpenFieldValueTable



        //Track change Query Report Filter
        public string OpenFieldValueTable(bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sTableName, ref string scodetype)
        {
            // Maps columns the same way as the overload above, but code categories load nothing:
            // the trimmed category goes to scodetype and the result is "CODE". FUND_LEVY gets its
            // own "FUNDLEVY" result, and COMPANYCODE, PAYGROUP and employee columns still load
            // tables.
            string sql = "";
            string strfieldName = "";
            bool blnResult = false;

            // As in the other overload, this trims and upper-cases the caller's ColumnName in
            // place.
            itemReportWriter.ColumnName = itemReportWriter.ColumnName.Trim().ToUpper();
            if (itemReportWriter.ColumnName == "EMP_NO" || itemReportWriter.ColumnName == "SUPERVISORCODE" || itemReportWriter.ColumnName == "SUPERVISORCODE2" || itemReportWriter.ColumnName == "SUPERVISORCODE3")
                strfieldName = "EMP_NO";
            else if (itemReportWriter.ColumnName == "EMP_NAME")
                strfieldName = "EMP_NAME";
            else if (itemReportWriter.ColumnName == "DOB" || itemReportWriter.ColumnName == "HIRED_DATE"
                || itemReportWriter.ColumnName == "PASSPORT_ISSUE_DATE" || itemReportWriter.ColumnName == "PASSPORT_VALIDITY_DATE" || itemReportWriter.ColumnName == "PASSPORT_EXPIRE_DATE"
                || itemReportWriter.ColumnName == "PASSPORT_VALIDITY" || itemReportWriter.ColumnName == "PR_APPROVE_DATE"
                || itemReportWriter.ColumnName == "EMP_PASS_EFFECTIVE" || itemReportWriter.ColumnName == "EMP_PASS_ISSUE_DATE" || itemReportWriter.ColumnName == "EMP_PASS_EXPIRY"
                || itemReportWriter.ColumnName == "EMP_PASS_CANCEL" || itemReportWriter.ColumnName == "FWL_TO_EP_DATE" || itemReportWriter.FieldType == "DATETIME")
                strfieldName = "CALENDAR";
            else if (itemReportWriter.ColumnName == "PAY_GROUP")
                strfieldName = "PAYGROUP";
            else if (itemReportWriter.ColumnName == "COMPANYCODE")
                strfieldName = "COMPANYCODE";
            else if (itemReportWriter.ColumnName == "FUND_LEVY")
                strfieldName = "FUNDLEVY";
            else
            {
                Dictionary<string, object> htParam = new Dictionary<string, object>();
                htParam.Add("COLUMNNAME", itemReportWriter.ColumnName);
                // A column found in neither list nor CODE leaves the key empty, and the method
                // then returns "" without touching scodetype.
                string SQLString = "SELECT CATEGORY FROM CODE WHERE [CODE_COMPLETE1]=" + DB.GetParamSyntax() + "COLUMNNAME OR [CODE_COMPLETE2]=" + DB.GetParamSyntax() + "COLUMNNAME ";
                DB.ExecuteScalar(SQLString, false, ref strfieldName, htParam);
            }

            // Date columns return at once and load nothing.
            if (strfieldName == "CALENDAR") return "CALENDAR";
            else if ((strfieldName == "EMP_NO") || (strfieldName == "EMP_NAME"))
            {
                // Same active-employee query as the other overload, loaded into sTableName.
                sql = "select distinct(EMP_NO)EMP_NO, EMP_NAME, case when SEX='M' then 'Male' else 'Female' end SEX,Convert(varchar(12),HIRED_DATE,103)HIRED_DATE,TERMINATION_DATE from EMPLOYEE WHERE (TERMINATION_DATE IS NULL OR TERMINATION_DATE >= '" + DateTime.Now.ToString("yyyy-MM-dd") + "' OR TERMINATION_DATE = '01/01/1900')order by EMP_NO";
                blnResult = DB.OpenTable(sql, false, sTableName);

                if (blnResult == false)
                    sErrMsg = DB.ErrMsg;
                return "EMPLOYEE";
            }
            else if (strfieldName != "" && strfieldName == "COMPANYCODE")
            {
                sql = "SELECT COMPANYCODE AS CODE, COMPANYNAME AS CODEDESC FROM COMPANIES ";
                blnResult = DB.OpenTable(sql, false, sTableName);

                if (blnResult == false)
                    sErrMsg = DB.ErrMsg;
                return "CODE";
            }
            else if (strfieldName != "" && strfieldName == "PAYGROUP")
            {
                string sYear = DateTime.Now.Year.ToString();
                sql = "select  PayGroup as Code, PayGroup as CodeDesc from PAYGROUPMASTER where Year='" + sYear + "'";
                blnResult = DB.OpenTable(sql, false, sTableName);
                if (blnResult == false)
                    sErrMsg = DB.ErrMsg;
                return "CODE";
            } else if (strfieldName != "" && strfieldName == "FUNDLEVY"){
                // FUNDLEVY returns a kind of its own here and loads nothing, whereas the other
                // overload treats it as a code category.
                return "FUNDLEVY";
            }
            else if (strfieldName != "" && (strfieldName != "CALENDAR") && (strfieldName != "PAYGROUP") && (strfieldName != "EMPLOYEE") && (strfieldName != "FUNDLEVY"))
            {
                // scodetype is set only on this path; for example a category "DEPT " yields
                // "DEPT", while every other result leaves the caller's value unchanged.
                scodetype = strfieldName.Trim();
                return "CODE";
            }

            else return "";
        }
        #endregion

    }  //PayrollRunAdapter
}
