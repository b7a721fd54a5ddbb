/*
 * Runs payroll clean-up, report-writer storage, message logging and lookup-list loading against
 * the connection held in the DB member. OpenDB takes the server, database and login values from
 * the session's DbToken or from app settings, opens the connection and can start a transaction.
 * The other instance methods then build SQL text and a parameter dictionary and pass both to DB.
 * Profile items are written to REPORTMAIN and to REPORTDETAIL or REPORTDTL, then updated in
 * REPORTDETAIL. OpenFieldValueTable maps a report column to the kind of value picker it needs and
 * loads its rows. OpenDBx does the same connection setup on the static _DBx with an "@" parameter
 * prefix.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.DataAccess;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayrollRunAdapter : BasePage
    {
        /// <summary>
        /// Deletes one employee's FIXED_SDF, FIXED_FWL, FIXED_CPF_EE and FIXED_CPF_ER rows, in that
        /// order, from the table named by tablename. Each delete is limited to the given period,
        /// cycle, batch group and trial-run value and runs as its own statement. The method returns
        /// true only if all four ExecuteNonQuery calls returned true.
        /// </summary>
        public bool ResetChangeFund(string sPERIOD, string sCYCLE, string sEMPCODE, string sDEPARTMENT, string sCOSTCENTER, string sCATEGORY, string sCOMPANY, string sBATCHGROUP, string sTRIALRUN, string sErCPFRef)
        {
            // Each flag keeps the result of one delete, so a failure in one does not stop the
            // later deletes from running.
            bool bDELETE_SDF = true;
            bool bDELETE_FWL = true;
            bool bDELETE_CPF_EE = true;
            bool bDELETE_CPF_ER = true;

            string sSQL = string.Empty;

            // One dictionary is shared by all four statements. Every key is built with the same
            // GetParamSyntax() prefix that the SQL placeholders use, so keys and placeholders
            // match.
            Dictionary<string, object> theParams = new Dictionary<string, object>();

            theParams.Add(DB.GetParamSyntax() + "PERIOD", sPERIOD);
            theParams.Add(DB.GetParamSyntax() + "CYCLE", sCYCLE);
            theParams.Add(DB.GetParamSyntax() + "EMPCODE", sEMPCODE);
            theParams.Add(DB.GetParamSyntax() + "NO", 0);
            theParams.Add(DB.GetParamSyntax() + "DEPARTMENT", sDEPARTMENT);
            theParams.Add(DB.GetParamSyntax() + "COSTCENTER", sCOSTCENTER);
            theParams.Add(DB.GetParamSyntax() + "CATEGORY", sCATEGORY);
            theParams.Add(DB.GetParamSyntax() + "COMPANY", sCOMPANY);
            theParams.Add(DB.GetParamSyntax() + "AMT_ER", 0);
            theParams.Add(DB.GetParamSyntax() + "BATCH_GROUP", sBATCHGROUP);
            theParams.Add(DB.GetParamSyntax() + "TRIAL_RUN", sTRIALRUN);
            theParams.Add(DB.GetParamSyntax() + "CPFREFERENCE", sErCPFRef);
            theParams.Add(DB.GetParamSyntax() + "AMT_EE", 0);
            // Only the pay code changes between the four statements. It is written into the SQL as
            // a literal, while every other filter is a parameter.
            sSQL = "DELETE FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND PAYCODE='FIXED_SDF' AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            bDELETE_SDF = DB.ExecuteNonQuery(sSQL, false, theParams);
            theParams[DB.GetParamSyntax() + "AMT_EE"] = 0;
            sSQL = "DELETE FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND PAYCODE='FIXED_FWL' AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            bDELETE_FWL = DB.ExecuteNonQuery(sSQL, false, theParams);
            theParams[DB.GetParamSyntax() + "AMT_EE"] = 0;
            sSQL = "DELETE FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND PAYCODE='FIXED_CPF_EE' AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            bDELETE_CPF_EE = DB.ExecuteNonQuery(sSQL, false, theParams);
            theParams[DB.GetParamSyntax() + "AMT_EE"] = 0;
            sSQL = "DELETE FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND PAYCODE='FIXED_CPF_ER' AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            bDELETE_CPF_ER = DB.ExecuteNonQuery(sSQL, false, theParams);
            // By this point all four deletes have already run. For example, true & false & true &
            // true gives false when only the FIXED_FWL delete fails, even though the CPF rows were
            // still deleted.
            return (bDELETE_SDF & bDELETE_FWL & bDELETE_CPF_EE & bDELETE_CPF_ER);
        }
        /// <summary>
        /// Inserts one REPORTMAIN header row from the profile item. It always passes false as the
        /// second ExecuteNonQuery argument, unlike InsertReportDetailTable, which passes the
        /// caller's bWithTrans.
        /// </summary>
        public bool InsertReportMainTable(ReportWriterProfileItem itemReportWriter)
        {
            // The prefix is read once and used both for the dictionary keys and for the VALUES
            // placeholders.
            string sP = DB.GetParamSyntax();
            Dictionary<string, object> theParams = new Dictionary<string, object>();
            theParams.Add(sP + "REPORTID", itemReportWriter.ReportId.ToString());
            theParams.Add(sP + "USERID", Convert.ToString(itemReportWriter.UserId));
            theParams.Add(sP + "REPORTNAME", Convert.ToString(itemReportWriter.ReportName));
            theParams.Add(sP + "REPORTDESCR", Convert.ToString(itemReportWriter.ReportDescr));
            theParams.Add(sP + "REPORTTYPE", Convert.ToString(itemReportWriter.ReportType));
            theParams.Add(sP + "ISSHARED", itemReportWriter.IsShared.ToString());
            theParams.Add(sP + "SELECTION", Convert.ToString(itemReportWriter.Selection));
            string sSQL = "INSERT INTO REPORTMAIN(REPORTID,USERID,REPORTNAME,REPORTDESCR,REPORTTYPE,ISSHARED,SELECTION) " + "VALUES (" + sP + "REPORTID," + sP + "USERID," + sP + "REPORTNAME," + sP + "REPORTDESCR," + sP + "REPORTTYPE," + sP + "ISSHARED," + sP + "SELECTION)";
            return DB.ExecuteNonQuery(sSQL, false, theParams);
        }

        /// <summary>
        /// Inserts one column row for a report into one of two tables that share the same twenty
        /// columns. sFlag "TEMP" selects REPORTDETAIL; any other value, null included, selects
        /// REPORTDTL. bWithTrans is passed straight through to ExecuteNonQuery.
        /// </summary>
        public bool InsertReportDetailTable(bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sFlag)
        {
            string sSQL = "";
            string sP = DB.GetParamSyntax();
            Dictionary<string, object> theParams = new Dictionary<string, object>();
            theParams.Add(sP + "REPORTID", itemReportWriter.ReportId.ToString());
            theParams.Add(sP + "USERID", Convert.ToString(itemReportWriter.UserId));
            theParams.Add(sP + "FIELDID", itemReportWriter.FieldId.ToString());
            theParams.Add(sP + "TABLENAME", Convert.ToString(itemReportWriter.TableName));
            theParams.Add(sP + "LEFTFLAG", Convert.ToString(itemReportWriter.LeftFlag));
            theParams.Add(sP + "COLUMNNAME", Convert.ToString(itemReportWriter.ColumnName));
            theParams.Add(sP + "COLUMNDESCR", Convert.ToString(itemReportWriter.ColumnDescr));
            theParams.Add(sP + "HEADER", Convert.ToString(itemReportWriter.Header));
            theParams.Add(sP + "OPERATEFLAG", Convert.ToString(itemReportWriter.OperateFlag));
            theParams.Add(sP + "FIELDTYPE", Convert.ToString(itemReportWriter.FieldType));
            theParams.Add(sP + "FIELDVALUE", Convert.ToString(itemReportWriter.FieldValue));
            theParams.Add(sP + "RIGHTFLAG", Convert.ToString(itemReportWriter.RightFlag));
            theParams.Add(sP + "CODEFLAG", Convert.ToString(itemReportWriter.CodeFlag));
            theParams.Add(sP + "RELTYPE", Convert.ToString(itemReportWriter.RelType));
            theParams.Add(sP + "WIDTH", itemReportWriter.Width.ToString());
            theParams.Add(sP + "CYCLE", Convert.ToString(itemReportWriter.Cycle));
            theParams.Add(sP + "PERIODFROM", Convert.ToString(itemReportWriter.PeriodFrom));
            theParams.Add(sP + "PERIODTO", Convert.ToString(itemReportWriter.PeriodTo));
            theParams.Add(sP + "COLUMNMFLAG", Convert.ToString(itemReportWriter.ColumnMFlag));
            theParams.Add(sP + "DELFLAG", Convert.ToString(itemReportWriter.DelFlag));
            // The comparison is exact and case-sensitive. For example, "temp" or "TEMP " both fall
            // through to REPORTDTL.
            if (sFlag == "TEMP")
                sSQL = "INSERT INTO REPORTDETAIL ";
            else
                sSQL = "INSERT INTO REPORTDTL ";
            // The column list and the placeholder list must stay in the same order. Adding a
            // column needs an entry in both lists and a matching dictionary key above.
            sSQL = sSQL + "(REPORTID,USERID,FIELDID,TABLENAME,LEFTFLAG,COLUMNNAME,COLUMNDESCR,HEADER,OPERATEFLAG,FIELDTYPE,FIELDVALUE,"
                + " RIGHTFLAG,CODEFLAG,RELTYPE,WIDTH,CYCLE,PERIODFROM,PERIODTO,COLUMNMFLAG,DELFLAG)"
                + " VALUES (" + sP + "REPORTID," + sP + "USERID,"
                + sP + "FIELDID," + sP + "TABLENAME," + sP + "LEFTFLAG,"
                + sP + "COLUMNNAME," + sP + "COLUMNDESCR," + sP + "HEADER,"
                + sP + "OPERATEFLAG," + sP + "FIELDTYPE," + sP + "FIELDVALUE,"
                + sP + "RIGHTFLAG," + sP + "CODEFLAG," + sP + "RELTYPE,"
                + sP + "WIDTH," + sP + "CYCLE," + sP + "PERIODFROM,"
                + sP + "PERIODTO," + sP + "COLUMNMFLAG," + sP + "DELFLAG)";
            return DB.ExecuteNonQuery(sSQL, bWithTrans, theParams);
        }
        /// <summary>
        /// Reads IS_PRORATE from ALLOWNCE for one allowance code and year. The result is true only
        /// when the value, after trimming, is exactly "T". For example, "T " gives true, while "t",
        /// "F", an empty value or no row give false.
        /// </summary>
        public bool IsProrated(string sCode, string sYear)
        {
            bool bR = false;
            string sIsProrate = string.Empty;
            Dictionary<string, object> theParams = new Dictionary<string, object>();
            theParams.Add("ALLOW_CODE", sCode);
            theParams.Add("YEAR", sYear);
            DB.ExecuteScalar("SELECT IS_PRORATE FROM ALLOWNCE WHERE ALLOW_CODE = " + DB.GetParamSyntax() + "ALLOW_CODE AND YEAR = " + DB.GetParamSyntax() + "YEAR ", false, ref sIsProrate, theParams);
            // The null-or-empty check comes first so Trim is never called on a null value.
            if (!string.IsNullOrEmpty(sIsProrate) && sIsProrate.Trim() == "T")
                bR = true;
            return bR;
        }
        /// <summary>
        /// Works like IsProrated, but reads the IS_FORMULA column and applies the same exact "T"
        /// test to it.
        /// </summary>
        public bool IsFormula(string sCode, string sYear)
        {
            bool bR = false;
            string sIsFormula = string.Empty;
            Dictionary<string, object> theParams = new Dictionary<string, object>();
            theParams.Add("ALLOW_CODE", sCode);
            theParams.Add("YEAR", sYear);
            DB.ExecuteScalar("SELECT IS_FORMULA FROM ALLOWNCE WHERE ALLOW_CODE = " + DB.GetParamSyntax() + "ALLOW_CODE AND YEAR = " + DB.GetParamSyntax() + "YEAR ", false, ref sIsFormula, theParams);
            if (!string.IsNullOrEmpty(sIsFormula) && sIsFormula.Trim() == "T")
                bR = true;
            return bR;
        }

        /// <summary>
        /// Copies thirteen values into the session under fixed upper-case keys and overwrites any
        /// earlier values without checking them. It does not write "DbToken", which is the only
        /// session key OpenDB reads.
        /// </summary>
        public void StoreToSessions(string sBatch_Group, string sCycle, string sPeriod, string sXQuery, string sUQuery, string sBQuery, string sCountry, string sDBName, string sCompanyCode, string sCompanyName, string sUser, string sUserId, string sServer)
        {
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
        /// Sets the bracketed ENABLED column of the BACKUP_TABLES row with the given ID to STAT.
        /// The current TRANSACTIONS value is passed in place of the bool flag the other calls use.
        /// </summary>
        public bool UpdateBackupTableStatus(int ID, string STAT)
        {
            Dictionary<string, object> theParams = new Dictionary<string, object>();
            theParams.Add("ID", ID);
            theParams.Add("STAT", STAT);
            return DB.ExecuteNonQuery("UPDATE BACKUP_TABLES SET [ENABLED]=" + DB.GetParamSyntax() + "STAT WHERE ID= " + DB.GetParamSyntax() + "ID ", TRANSACTIONS, theParams);
        }

        /// <summary>
        /// Sets FIELDID on the REPORTDETAIL row that matches the report id and row ID. The row is
        /// found by those two keys, not by its current field id.
        /// </summary>
        public bool UpdateReportCodeDetailFieldID(string sReportID, string sOriginalFieldID, string sNewFieldID, string sOriginalID)
        {
            Dictionary<string, object> theParams = new Dictionary<string, object>();
            theParams.Add("REPORTID", sReportID);
            theParams.Add("FIELDID", sOriginalFieldID);
            theParams.Add("NEWFIELDID", sNewFieldID);
            theParams.Add("ID", sOriginalID);
            return DB.ExecuteNonQuery("UPDATE REPORTDETAIL SET FIELDID=" + DB.GetParamSyntax() + "NEWFIELDID WHERE REPORTID= " + DB.GetParamSyntax() + "REPORTID AND ID=" + DB.GetParamSyntax() + "ID;", TRANSACTIONS, theParams);
        }

        /// <summary>
        /// Does the same as UpdateReportCodeDetailFieldID, but on REPORTDTL, the table
        /// InsertReportDetailTable uses for any flag other than "TEMP".
        /// </summary>
        public bool UpdateReportCodeDtlFieldID(string sReportID, string sOriginalFieldID, string sNewFieldID, string sOriginalID)
        {
            Dictionary<string, object> theParams = new Dictionary<string, object>();
            theParams.Add("REPORTID", sReportID);
            theParams.Add("FIELDID", sOriginalFieldID);
            theParams.Add("NEWFIELDID", sNewFieldID);
            theParams.Add("ID", sOriginalID);
            return DB.ExecuteNonQuery("UPDATE REPORTDTL SET FIELDID=" + DB.GetParamSyntax() + "NEWFIELDID WHERE REPORTID= " + DB.GetParamSyntax() + "REPORTID AND ID=" + DB.GetParamSyntax() + "ID;", TRANSACTIONS, theParams);
        }
        /// <summary>
        /// Updates only the filter columns of REPORTDETAIL rows that match the item's FieldId and
        /// ReportId: the flags, operator, value, cycle, period range and relation type. Table name,
        /// column, header, width and delete flag keep their stored values. REPORTDTL is never
        /// touched here.
        /// </summary>
        public bool UpdateReportDetailByQueryFilter(bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            string sP = DB.GetParamSyntax();
            Dictionary<string, object> theParams = new Dictionary<string, object>();
            theParams.Add(sP + "LEFTFLAG", Convert.ToString(itemReportWriter.LeftFlag));
            theParams.Add(sP + "OPERATEFLAG", Convert.ToString(itemReportWriter.OperateFlag));
            theParams.Add(sP + "FIELDVALUE", Convert.ToString(itemReportWriter.FieldValue));
            theParams.Add(sP + "RIGHTFLAG", Convert.ToString(itemReportWriter.RightFlag));
            theParams.Add(sP + "CODEFLAG", Convert.ToString(itemReportWriter.CodeFlag));
            theParams.Add(sP + "CYCLE", Convert.ToString(itemReportWriter.Cycle));
            theParams.Add(sP + "PERIODFROM", Convert.ToString(itemReportWriter.PeriodFrom));
            theParams.Add(sP + "PERIODTO", Convert.ToString(itemReportWriter.PeriodTo));
            theParams.Add(sP + "RELTYPE", Convert.ToString(itemReportWriter.RelType));
            theParams.Add(sP + "FIELDID", itemReportWriter.FieldId.ToString());
            theParams.Add(sP + "REPORTID", itemReportWriter.ReportId.ToString());
            string sSQL = "UPDATE REPORTDETAIL " +
                          "SET LEFTFLAG=" + sP + "LEFTFLAG," +
                          "OPERATEFLAG=" + sP + "OPERATEFLAG," +
                          "FIELDVALUE=" + sP + "FIELDVALUE," +
                          "RIGHTFLAG=" + sP + "RIGHTFLAG," +
                          "CODEFLAG=" + sP + "CODEFLAG," +
                          "CYCLE=" + sP + "CYCLE," +
                          "PERIODFROM=" + sP + "PERIODFROM, " +
                          "PERIODTO=" + sP + "PERIODTO, " +
                          "RELTYPE=" + sP + "RELTYPE " +
                          "WHERE FIELDID=" + sP + "FIELDID AND REPORTID=" + sP + "REPORTID";
            return DB.ExecuteNonQuery(sSQL, bWithTrans, theParams);
        }

        /// <summary>
        /// Rewrites every column that InsertReportDetailTable sets except the keys REPORTID, USERID
        /// and FIELDID, on REPORTDETAIL rows matching FieldId and ReportId. Together with the
        /// insert, this lets a whole column definition be replaced in place.
        /// </summary>
        public bool UpdateReportDetailByNew(bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            string sP = DB.GetParamSyntax();
            Dictionary<string, object> theParams = new Dictionary<string, object>();
            theParams.Add(sP + "TABLENAME", Convert.ToString(itemReportWriter.TableName));
            theParams.Add(sP + "LEFTFLAG", Convert.ToString(itemReportWriter.LeftFlag));
            theParams.Add(sP + "COLUMNNAME", Convert.ToString(itemReportWriter.ColumnName));
            theParams.Add(sP + "COLUMNDESCR", Convert.ToString(itemReportWriter.ColumnDescr));
            theParams.Add(sP + "HEADER", Convert.ToString(itemReportWriter.Header));
            theParams.Add(sP + "OPERATEFLAG", Convert.ToString(itemReportWriter.OperateFlag));
            theParams.Add(sP + "FIELDTYPE", Convert.ToString(itemReportWriter.FieldType));
            theParams.Add(sP + "FIELDVALUE", Convert.ToString(itemReportWriter.FieldValue));
            theParams.Add(sP + "RIGHTFLAG", Convert.ToString(itemReportWriter.RightFlag));
            theParams.Add(sP + "CODEFLAG", Convert.ToString(itemReportWriter.CodeFlag));
            theParams.Add(sP + "RELTYPE", Convert.ToString(itemReportWriter.RelType));
            theParams.Add(sP + "WIDTH", itemReportWriter.Width.ToString());
            theParams.Add(sP + "CYCLE", Convert.ToString(itemReportWriter.Cycle));
            theParams.Add(sP + "PERIODFROM", Convert.ToString(itemReportWriter.PeriodFrom));
            theParams.Add(sP + "PERIODTO", Convert.ToString(itemReportWriter.PeriodTo));
            theParams.Add(sP + "COLUMNMFLAG", Convert.ToString(itemReportWriter.ColumnMFlag));
            theParams.Add(sP + "DELFLAG", Convert.ToString(itemReportWriter.DelFlag));
            theParams.Add(sP + "FIELDID", itemReportWriter.FieldId.ToString());
            theParams.Add(sP + "REPORTID", itemReportWriter.ReportId.ToString());
            string sSQL = "UPDATE REPORTDETAIL " +
                          "SET TableName=" + sP + "TABLENAME," +
                          "LeftFlag=" + sP + "LEFTFLAG," +
                          "ColumnName=" + sP + "COLUMNNAME," +
                          "ColumnDescr=" + sP + "COLUMNDESCR," +
                          "Header=" + sP + "HEADER," +
                          "OperateFlag=" + sP + "OPERATEFLAG," +
                          "FieldType=" + sP + "FIELDTYPE," +
                          "FieldValue=" + sP + "FIELDVALUE," +
                          "RightFlag=" + sP + "RIGHTFLAG," +
                          "CodeFlag=" + sP + "CODEFLAG," +
                          "RelType=" + sP + "RELTYPE," +
                          "Width=" + sP + "WIDTH," +
                          "Cycle=" + sP + "CYCLE," +
                          "PeriodFrom=" + sP + "PERIODFROM," +
                          "PeriodTo=" + sP + "PERIODTO," +
                          "ColumnMFlag=" + sP + "COLUMNMFLAG, " +
                          "DelFlag=" + sP + "DELFLAG " +
                          "WHERE FIELDID=" + sP + "FIELDID AND REPORTID=" + sP + "REPORTID";
            return DB.ExecuteNonQuery(sSQL, bWithTrans, theParams);
        }
        /// <summary>
        /// Writes a message-log row containing only the current local time and the text. It opens
        /// the connection itself through OpenDB() without a transaction and closes it afterwards.
        /// Errors from AddNew, the property assignments or Save are swallowed and give false, and
        /// CloseDB still runs in that case. An exception thrown by OpenDB or the _MESSAGELOG
        /// constructor is outside the try and propagates.
        /// </summary>
        public bool LogThis(string sMESSAGE)
        {
            bool bSAVED = false;
            OpenDB();
            _MESSAGELOG moMESSAGE_CONTAINER = new _MESSAGELOG(CONNECTIONS, TRANSACTIONS);
            try
            {
                moMESSAGE_CONTAINER.AddNew();

                moMESSAGE_CONTAINER.TRANSTAMP = DateTime.Now;
                moMESSAGE_CONTAINER.MSG = sMESSAGE;

                moMESSAGE_CONTAINER.Save(0);
                bSAVED = true;
            }
            catch { }
            CloseDB();
            return bSAVED;
        }

        /// <summary>
        /// Writes a fuller log row with a message id, page, period, cycle, table name and
        /// transaction type. It neither opens nor closes anything: it uses DB.dbConn and DB.dbTrans
        /// as they stand, so OpenDB must have run first. After OpenDB(true), the log object is
        /// given that open transaction. Failures inside the try are swallowed and return false. A
        /// null DB throws before the try is reached.
        /// </summary>
        public bool LogThis(string sMESSAGE, int iMSG_ID, string sPAGE, string sPERIOD, string sCYCLE, string sTABLE_NAME, string sTRANSTYPE)
        {
            bool bSAVED = false;
            _MESSAGELOG moMESSAGE_CONTAINER = new _MESSAGELOG(DB.dbConn, DB.dbTrans);

            try
            {
                moMESSAGE_CONTAINER.AddNew();

                moMESSAGE_CONTAINER.TRANSTAMP = DateTime.Now;
                moMESSAGE_CONTAINER.MSG = sMESSAGE;
                moMESSAGE_CONTAINER.MSG_ID = iMSG_ID;
                moMESSAGE_CONTAINER.PAGE = sPAGE;
                moMESSAGE_CONTAINER.PERIOD = sPERIOD;
                moMESSAGE_CONTAINER.CYCLE = sCYCLE;
                moMESSAGE_CONTAINER.TABLE_NAME = sTABLE_NAME;
                moMESSAGE_CONTAINER.TRANSTYPE = sTRANSTYPE;


                moMESSAGE_CONTAINER.Save(1);
                bSAVED = true;
            }
            catch { }
            return bSAVED;
        }
        /// <summary>
        /// Opens the connection without a transaction.
        /// </summary>
        public void OpenDB()
        {
            OpenDB(false);
        }

        /// <summary>
        /// Creates the myDBConnect only when DB is null and reuses it on later calls. The session
        /// DbToken takes priority over app settings. If neither source is present, DB keeps
        /// whatever server and login values it already had. After opening, the active connection is
        /// stored in _CONNECTIONS and the transaction fields are reset.
        /// </summary>
        public void OpenDB(bool bWithTrans)
        {
            if (DB == null)
                DB = new myDBConnect();

            // Session is checked for null first, so code running without session state falls
            // through to app settings instead of throwing.
            if (HttpContext.Current.Session != null && HttpContext.Current.Session["DbToken"] != null)
            {
                DbToken cSession = ((DbToken)HttpContext.Current.Session["DbToken"]);

                DB.SDATABASE = cSession.Database;
                DB.SUSER = cSession.User;
                DB.SUSERID = cSession.Id;
                DB.SSERVER = cSession.Server;
            }
            else
            {
                // Only the SqlDatabase key is tested. When it exists, SqlServer, SqlUser and
                // SqlPassword must exist as well, or ToString on a missing value throws
                // NullReferenceException.
                if (ConfigurationManager.AppSettings["SqlDatabase"] != null)
                {
                    DB.SDATABASE = ConfigurationManager.AppSettings["SqlDatabase"].ToString();
                    DB.SSERVER = ConfigurationManager.AppSettings["SqlServer"].ToString();
                    DB.SUSER = ConfigurationManager.AppSettings["SqlUser"].ToString();
                    // The SqlPassword setting goes into SUSERID, the same property that receives
                    // DbToken.Id on the session path.
                    DB.SUSERID = ConfigurationManager.AppSettings["SqlPassword"].ToString();
                }
            }

            DB.OpenDB();
            DB.Timeout = 0;

            _CONNECTIONS = DB.ActiveConnection;
            // Cleared on every call so that a transaction from an earlier open is not reported
            // when this call asks for none.
            _TRANSACTIONS = null;

            if (bWithTrans)
            {
                // The new transaction is begun on _DB.dbConn and stored in three places:
                // DB.dbTrans, DB.TRANSACTIONS and _TRANSACTIONS. The later statements and LogThis
                // read it from these places.
                DB.dbTrans = _DB.dbConn.BeginTransaction();
                DB.TRANSACTIONS = _DB.dbTrans;
                _TRANSACTIONS = _DB.dbTrans;
            }
        }

        /// <summary>
        /// Adopts an existing myDBConnect without configuring or opening it, so the caller must
        /// pass an already opened object. _TRANSACTIONS is cleared even if MyDB carries a
        /// transaction, and a null MyDB throws when ActiveConnection is read.
        /// </summary>
        public void OpenDB(myDBConnect MyDB)
        {
            DB = MyDB;

            _CONNECTIONS = DB.ActiveConnection;
            _TRANSACTIONS = null;
        }
        /// <summary>
        /// Static counterpart of OpenDB(), without a transaction.
        /// </summary>
        public static void OpenDBx()
        {
            OpenDBx(false);
        }

        /// <summary>
        /// Replaces the static _DBx with a new myDBConnect on every call. Being static, it is
        /// shared by every instance and request in the application. Unlike OpenDB, it does not
        /// check whether Session is null. It sets the "@" prefix before opening, sets no Timeout
        /// and records nothing in _CONNECTIONS.
        /// </summary>
        public static void OpenDBx(bool bWithTrans)
        {
            _DBx = new myDBConnect();

            if (HttpContext.Current.Session["DbToken"] != null)
            {
                DbToken cSession = ((DbToken)HttpContext.Current.Session["DbToken"]);

                _DBx.SDATABASE = cSession.Database;
                _DBx.SUSER = cSession.User;
                _DBx.SUSERID = cSession.Id;
                _DBx.SSERVER = cSession.Server;
            }
            else
            {
                if (ConfigurationManager.AppSettings["SqlDatabase"] != null)
                {
                    _DBx.SDATABASE = ConfigurationManager.AppSettings["SqlDatabase"].ToString();
                    _DBx.SSERVER = ConfigurationManager.AppSettings["SqlServer"].ToString();
                    _DBx.SUSER = ConfigurationManager.AppSettings["SqlUser"].ToString();
                    _DBx.SUSERID = ConfigurationManager.AppSettings["SqlPassword"].ToString();
                }
            }

            _DBx.SPARAMSYNTAX = "@";
            _DBx.OpenDB();
            if (bWithTrans)
            {
                _DBx.dbTrans = _DBx.dbConn.BeginTransaction();
                _DBx.TRANSACTIONS = _DBx.dbTrans;
            }
        }
        /// <summary>
        /// Decides what kind of value picker a report column needs and, for list kinds, loads the
        /// rows into the table named sTableName. It returns "CALENDAR", "EMPLOYEE", "CODE" or "".
        /// Fixed column names are matched first; any other column is looked up in the CODE table.
        /// When OpenTable fails, DB.ErrMsg is copied to sErrMsg, but the returned kind stays the
        /// same, so callers check sErrMsg.
        /// </summary>
        public string OpenFieldValueTable(bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sTableName)
        {
            string rSQL = "";
            string type = "";
            bool flag = false;
            // ColumnName is written back to the caller's item trimmed and upper-cased, so the
            // caller sees the changed value. A null ColumnName throws here.
            itemReportWriter.ColumnName = itemReportWriter.ColumnName.Trim().ToUpper();
            // Matching uses the normalised name. For example, " supervisorcode2 " becomes
            // "SUPERVISORCODE2" and maps to the employee list. Any column whose FieldType is
            // exactly "DATETIME" maps to "CALENDAR" whatever its name.
            if (itemReportWriter.ColumnName == "EMP_NO" || itemReportWriter.ColumnName == "SUPERVISORCODE" || itemReportWriter.ColumnName == "SUPERVISORCODE2" || itemReportWriter.ColumnName == "SUPERVISORCODE3")
                type = "EMP_NO";
            else if (itemReportWriter.ColumnName == "EMP_NAME")
                type = "EMP_NAME";
            else if (itemReportWriter.ColumnName == "DOB" || itemReportWriter.ColumnName == "HIRED_DATE" || itemReportWriter.ColumnName == "PASSPORT_ISSUE_DATE" || itemReportWriter.ColumnName == "PASSPORT_VALIDITY_DATE" || itemReportWriter.ColumnName == "PASSPORT_EXPIRE_DATE" || itemReportWriter.ColumnName == "PASSPORT_VALIDITY" || itemReportWriter.ColumnName == "PR_APPROVE_DATE" || itemReportWriter.ColumnName == "EMP_PASS_EFFECTIVE" || itemReportWriter.ColumnName == "EMP_PASS_ISSUE_DATE" || itemReportWriter.ColumnName == "EMP_PASS_EXPIRY" || itemReportWriter.ColumnName == "EMP_PASS_CANCEL" || itemReportWriter.ColumnName == "FWL_TO_EP_DATE" || itemReportWriter.FieldType == "DATETIME")
                type = "CALENDAR";
            else if (itemReportWriter.ColumnName == "PAY_GROUP")
                type = "PAYGROUP";
            else if (itemReportWriter.ColumnName == "COMPANYCODE")
                type = "COMPANYCODE";
            else if (itemReportWriter.ColumnName == "FUND_LEVY")
                type = "FUNDLEVY";
            else
            {
                // Any other column takes as its type the CATEGORY of the CODE row whose
                // CODE_COMPLETE1 or CODE_COMPLETE2 equals the column name.
                Dictionary<string, object> theParams = new Dictionary<string, object>();
                theParams.Add("COLUMNNAME", itemReportWriter.ColumnName);
                string sSQL = "SELECT CATEGORY FROM CODE WHERE [CODE_COMPLETE1]=" + DB.GetParamSyntax() + "COLUMNNAME OR [CODE_COMPLETE2]=" + DB.GetParamSyntax() + "COLUMNNAME ";
                DB.ExecuteScalar(sSQL, false, ref type, theParams);
            }
            // Date columns return before any query, so sTableName is not loaded for them.
            if (type == "CALENDAR")
            {
                return "CALENDAR";
            }
            else if (type == "EMP_NO" || type == "EMP_NAME")
            {
                // Lists employees whose TERMINATION_DATE is null, falls on or after today's server
                // date in yyyy-MM-dd form, or equals 01/01/1900. An employee whose termination
                // date was yesterday is left out. Any SEX value other than 'M' shows as Female,
                // and HIRED_DATE is formatted with CONVERT style 103 (dd/mm/yyyy).
                rSQL = "select distinct(EMP_NO)EMP_NO, EMP_NAME, case when SEX='M' then 'Male' else 'Female' end SEX,Convert(varchar(12),HIRED_DATE,103)HIRED_DATE,TERMINATION_DATE from EMPLOYEE WHERE (TERMINATION_DATE IS NULL OR TERMINATION_DATE >= '" + DateTime.Now.ToString("yyyy-MM-dd") + "' OR TERMINATION_DATE = '01/01/1900')order by EMP_NO";
                flag = DB.OpenTable(rSQL, false, sTableName);
                if (!flag)
                    sErrMsg = DB.ErrMsg;
                // "EMPLOYEE" is returned whether or not the load succeeded.
                return "EMPLOYEE";
            }
            else if (type != "" && type == "COMPANYCODE")
            {
                // Company columns are aliased to CODE and CODEDESC so the caller can bind them the
                // same way as the pay group list.
                rSQL = "SELECT COMPANYCODE AS CODE, COMPANYNAME AS CODEDESC FROM COMPANIES ";
                flag = DB.OpenTable(rSQL, false, sTableName);
                if (!flag)
                    sErrMsg = DB.ErrMsg;
                return "CODE";
            }
            else if (type != "" && type == "PAYGROUP")
            {
                // Pay groups are limited to the current year taken from DateTime.Now and compared
                // as text.
                string sYear = DateTime.Now.Year.ToString();
                rSQL = "select  PayGroup as Code, PayGroup as CodeDesc from PAYGROUPMASTER where Year='" + sYear + "'";
                flag = DB.OpenTable(rSQL, false, sTableName);
                if (!flag)
                    sErrMsg = DB.ErrMsg;
                return "CODE";
            }
            else if (type != "" && type != "CALENDAR" && type != "PAYGROUP" && type != "EMPLOYEE")
            {
                // Any other non-empty category, including "FUNDLEVY" in this overload, loads that
                // category's CODE rows. Single quotes are doubled, so a category O'X is sent as
                // 'O''X'. A category of exactly "EMPLOYEE" misses every branch and returns "".
                rSQL = "select Code,[DESC], CATEGORY from CODE where CATEGORY='" + (type ?? "").Replace("'", "''") + "'";
                flag = DB.OpenTable(rSQL, false, sTableName);
                if (!flag)
                    sErrMsg = DB.ErrMsg;
                return "CODE";
            }
            else
                return "";
        }
        /// <summary>
        /// Uses the same column classification as the other overload, but for plain code categories
        /// it loads nothing. Instead it puts the trimmed category in scodetype and returns "CODE",
        /// and FUND_LEVY returns "FUNDLEVY" without a query. scodetype is assigned only on that
        /// code-category path and is left as the caller set it on every other path.
        /// </summary>
        public string OpenFieldValueTable(bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sTableName, ref string scodetype)
        {
            string rSQL = "";
            string type = "";
            bool flag = false;
            // Same normalisation as the other overload, and ColumnName is likewise written back to
            // the caller's item.
            itemReportWriter.ColumnName = itemReportWriter.ColumnName.Trim().ToUpper();
            if (itemReportWriter.ColumnName == "EMP_NO" || itemReportWriter.ColumnName == "SUPERVISORCODE" || itemReportWriter.ColumnName == "SUPERVISORCODE2" || itemReportWriter.ColumnName == "SUPERVISORCODE3")
                type = "EMP_NO";
            else if (itemReportWriter.ColumnName == "EMP_NAME")
                type = "EMP_NAME";
            else if (itemReportWriter.ColumnName == "DOB" || itemReportWriter.ColumnName == "HIRED_DATE" || itemReportWriter.ColumnName == "PASSPORT_ISSUE_DATE" || itemReportWriter.ColumnName == "PASSPORT_VALIDITY_DATE" || itemReportWriter.ColumnName == "PASSPORT_EXPIRE_DATE" || itemReportWriter.ColumnName == "PASSPORT_VALIDITY" || itemReportWriter.ColumnName == "PR_APPROVE_DATE" || itemReportWriter.ColumnName == "EMP_PASS_EFFECTIVE" || itemReportWriter.ColumnName == "EMP_PASS_ISSUE_DATE" || itemReportWriter.ColumnName == "EMP_PASS_EXPIRY" || itemReportWriter.ColumnName == "EMP_PASS_CANCEL" || itemReportWriter.ColumnName == "FWL_TO_EP_DATE" || itemReportWriter.FieldType == "DATETIME")
                type = "CALENDAR";
            else if (itemReportWriter.ColumnName == "PAY_GROUP")
                type = "PAYGROUP";
            else if (itemReportWriter.ColumnName == "COMPANYCODE")
                type = "COMPANYCODE";
            else if (itemReportWriter.ColumnName == "FUND_LEVY")
                type = "FUNDLEVY";
            else
            {
                Dictionary<string, object> theParams = new Dictionary<string, object>();
                theParams.Add("COLUMNNAME", itemReportWriter.ColumnName);
                string sSQL = "SELECT CATEGORY FROM CODE WHERE [CODE_COMPLETE1]=" + DB.GetParamSyntax() + "COLUMNNAME OR [CODE_COMPLETE2]=" + DB.GetParamSyntax() + "COLUMNNAME ";
                // Same CODE lookup as the other overload, used for columns that match no fixed
                // name.
                DB.ExecuteScalar(sSQL, false, ref type, theParams);
            }

            if (type == "CALENDAR")
            {
                // Date columns return without loading sTableName, as in the other overload.
                return "CALENDAR";
            }
            else if (type == "EMP_NO" || type == "EMP_NAME")
            {
                rSQL = "select distinct(EMP_NO)EMP_NO, EMP_NAME, case when SEX='M' then 'Male' else 'Female' end SEX,Convert(varchar(12),HIRED_DATE,103)HIRED_DATE,TERMINATION_DATE from EMPLOYEE WHERE (TERMINATION_DATE IS NULL OR TERMINATION_DATE >= '" + DateTime.Now.ToString("yyyy-MM-dd") + "' OR TERMINATION_DATE = '01/01/1900')order by EMP_NO";
                flag = DB.OpenTable(rSQL, false, sTableName);
                if (!flag)
                    sErrMsg = DB.ErrMsg;
                // The employee list loaded just above is the same active-employee query as in the
                // other overload.
                return "EMPLOYEE";
            }
            else if (type != "" && type == "COMPANYCODE")
            {
                rSQL = "SELECT COMPANYCODE AS CODE, COMPANYNAME AS CODEDESC FROM COMPANIES ";
                flag = DB.OpenTable(rSQL, false, sTableName);
                if (!flag)
                    sErrMsg = DB.ErrMsg;
                return "CODE";
            }
            else if (type != "" && type == "PAYGROUP")
            {
                string sYear = DateTime.Now.Year.ToString();
                rSQL = "select  PayGroup as Code, PayGroup as CodeDesc from PAYGROUPMASTER where Year='" + sYear + "'";
                flag = DB.OpenTable(rSQL, false, sTableName);
                if (!flag)
                    sErrMsg = DB.ErrMsg;
                return "CODE";
            }
            else if (type != "" && type == "FUNDLEVY")
            {
                // Fund levy columns return their own kind here, where the other overload treats
                // them as a code category.
                return "FUNDLEVY";
            }
            else if (type != "" && type != "CALENDAR" && type != "PAYGROUP" && type != "EMPLOYEE" && type != "FUNDLEVY")
            {
                // Trimming removes surrounding spaces from the category. For example, a category
                // read as "ABC " is handed back as "ABC".
                scodetype = type.Trim();
                return "CODE";
            }
            else
                return "";
        }
    }
}
