using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Configuration;

using EO.Web;
using FlexCel.XlsAdapter;
using Lorrerex.PayrollCore.Connection;

using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.Query;
using Lorrerex.eSolution.ePayroll.Utility;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using DbSecurity = Lorrerex.DbUtil.DbToken;
using Lorrerex.Solution.Shared;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.DataUtil;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.CasualPaySetup
{
    public partial class CasualProcess : EPayrollBasePage
    {
        private bool IsSkipTransactionInProcess = false;
        private System.Text.StringBuilder sb = new System.Text.StringBuilder();
        private bool isFullCasualPayroll = false;
        private bool isCasualImportAllowance = false;


        string PERIOD;
        string CYCLE;
        string XQUERY;
        string UQUERY;
        string DBNAME;

        int iYEAR;
        int iMONTH;



        myDBConnect DB;
        IDbConnection CONNECTIONS;
        IDbTransaction TRANSACTIONS;

        DataTable tblEmployee;

        string BQUERY;
        string BATCH_GROUP;
        DataTable tblBatch;

        _TABLE_REF tableRef;
        int iProcessCount;
        int iNotProcessed;
        int iMessageLogID;
        int iNewMessageLogID;
        private PayrollRunAdapter _RunObj;
        PayrollRunAdapter Run_Obj;

        DataTable dtEmpStatus;
        DataTable dtReconcileEmployees;

        string _sDBName;
        string _sCountry;
        string _sCompanyCode;
        string _sCompanyName;
        string _sUser;
        string _sUserId;
        string _sServer;
        string sCustomizedTORMENEX;

        protected void Page_Load(object sender, EventArgs e)
        {
            Core.BaseAdapter ad = new Core.BaseAdapter();
            isFullCasualPayroll = ad.LoadSetupParam("full_casual_payroll", "ePayroll") == "1";
            isCasualImportAllowance = ad.LoadSetupParam("casual_import_allowance", "ePayroll") == "1";

            HtmlAnchor menu;

            menu = (HtmlAnchor)Master.FindControl("menu_process");
            menu.Attributes.Add("class", "pressed");

            #region "Panel Management"
            if (!IsPostBack)
            {
                string sQuery;
                sQuery = (!string.IsNullOrEmpty(((EPayrollToken)Session["EPayrollToken"]).QueryCode)) ? ((EPayrollToken)Session["EPayrollToken"]).QueryCode : "ALL";

                hfSelectQuery.Value = "QUERY: " + sQuery.ToUpper().Trim();
                lblQuerySelect.Text = sQuery;
                lblCompanySelect.Text = EPayrollSession.sCompanyCode;
                lblPeriod.Text = LoginSession.Period;
                if (LoginSession.Cycle == "1")
                    lblCycle.Text = "W1";
                else if (LoginSession.Cycle == "2")
                    lblCycle.Text = "W2";
                else if (LoginSession.Cycle == "3")
                    lblCycle.Text = "W3";
                else if (LoginSession.Cycle == "4")
                    lblCycle.Text = "W4";
                else if (LoginSession.Cycle == "5")
                    lblCycle.Text = "W5";
                else
                    lblCycle.Text = LoginSession.Cycle;
            }
            PERIOD = lblPeriod.Text;
            CYCLE = lblCycle.Text;
            JqueryConfirmDialog(85);

            #endregion
            GC.Collect();
            EO.Web.Runtime.DebugLevel = 0;
            Run_Obj = new PayrollRunAdapter();
            Run_Obj.OpenDB();
            
            BATCH_GROUP = "DEFAULT"; 
            if (!Run_Obj.InitializeData("E", BATCH_GROUP, ref CYCLE, ref PERIOD, ref XQUERY, ref UQUERY, ref BQUERY, ref _sCountry, ref _sDBName, ref _sCompanyCode, ref _sCompanyName, ref _sUser, ref _sUserId, ref _sServer))
                MsgBox.ErrPrompt(this.Page, "INITIALIZE DATA FAILED: " + Run_Obj.ErrMsg);

            //IF CASUAL FOLLOW ACCESS RIGHT
            if (EPayrollSession.CasualImportByAccessRight == "1")
                XQUERY += Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();

            PERIOD = Session["PERIODIMPORTPROC"] != null && !string.IsNullOrEmpty(Session["PERIODIMPORTPROC"].ToString()) ? Session["PERIODIMPORTPROC"].ToString() : PERIOD;
            CYCLE = Session["CYCLEIMPORTPROC"] != null && !string.IsNullOrEmpty(Session["CYCLEIMPORTPROC"].ToString()) ? Session["CYCLEIMPORTPROC"].ToString() : CYCLE;

            if (CYCLE == "E" && !Page.IsPostBack && EPayrollSession.Payroll_Custom_TORMENEX == "1")
            {
                dtReconcileEmployees = new DataTable();
                Run_Obj.GetTRXTableAllEmployeeNotEndInTransfer(PERIOD, ref dtReconcileEmployees);
                Session["RECONCILE_EMP"] = dtReconcileEmployees;
            }

            Run_Obj.CloseDB();

            if (Session["PROCESSED"] != null && (bool)Session["PROCESSED"])
            {
                lblProcessStatus.Text = "Processing finished!";

                Session["PROCESSED"] = false;

                DataTable dtErrorLog = null;
                int iErrorCount = 0;

                if (Session["procesingEmp"] != null)
                {
                    txtStatus.Text = (string)Session["procesingEmp"];
                }
                if (Session["transfermsg"] != null)
                {
                    txtMessage.Text = Session["transfermsg"].ToString();
                }

                Run_Obj = Run_Obj == null ? new PayrollRunAdapter() : Run_Obj;
                Run_Obj.OpenDB();
                if (Session["MESSAGELOGIDTRX"] != null && !string.IsNullOrEmpty(Session["MESSAGELOGIDTRX"].ToString()))
                    iMessageLogID = Session["MESSAGELOGIDTRX"] != null && !string.IsNullOrEmpty(Session["MESSAGELOGIDTRX"].ToString()) ? Convert.ToInt32(Session["MESSAGELOGIDTRX"].ToString()) : 0;
                else
                    iMessageLogID = Run_Obj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);

                iNewMessageLogID = Run_Obj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
                Run_Obj.CloseDB();
                if ((iNewMessageLogID > iMessageLogID || Session["ERRORMSG"] != null) && Page.IsPostBack)
                {
                    if (Run_Obj == null) Run_Obj = new PayrollRunAdapter();
                    Run_Obj.OpenDB();

                    if (Session["ERRORMSG"] != null && !string.IsNullOrEmpty(Session["ERRORMSG"].ToString()) && Session["ERRORMSG"].ToString().Trim().ToUpper() == "INVALID EMPLOYEE")
                    {
                        dtErrorLog = Run_Obj.GetMessageLog(PERIOD, CYCLE, "CASUAL", "TABLE_REF");
                        iErrorCount = Run_Obj.GetMessageLogCount(PERIOD, CYCLE, "CASUAL", "TABLE_REF");

                        MsgBox.MsgPrompt(this.Page, "Error(s) found, process transfer aborted!");

                    }
                    else
                    {
                        dtErrorLog = Run_Obj.GetMessageLog(PERIOD, CYCLE, "PROCESS", iMessageLogID, false);
                        iErrorCount = Run_Obj.GetMessageLogCount(PERIOD, CYCLE, "PROCESS", iMessageLogID);

                    }

                    Session["MESSAGELOGIDCASUAL"] = GenerateErrorReport(dtErrorLog);
                    Session["casualError"] = true;
                    ShowDialogPopup(Page, "../Reports/ErrorReport.aspx", true, false, true, true, false, 1100, 600);
                    Session["MESSAGELOGIDTRX"] = null;
                    Session["ERRORMSG"] = null;
                    Run_Obj.CloseDB();
                }

                MsgBoxPayroll(this.Page, MessageIcon.Success, "Processing Finished!", 400, false);
            }

            hfPeriod.Value = PERIOD;
            hfCycle.Value = CYCLE;

            if ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"] != null)
                sCustomizedTORMENEX = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Payroll_Custom_TORMENEX;
            if (!Page.IsPostBack)
            {
                LoadProcessListing();

                Session["MESSAGELOGIDTRX"] = null;
                Session["ERRORMSG"] = null;
                Session["transfermsg"] = null;
                Session["procesingEmp"] = null;
            }

            if (Session["INOTPROCESSED"] != null && (int)Session["INOTPROCESSED"] > 0)
            {
                Session["INOTPROCESSED"] = 0;
                Session["IPROCESSCOUNT"] = 0;
            }

            bool bCondition;
            bCondition = false;
            CheckLockPeriod(bCondition);

            if (EPayrollSession.Customize_Company == "PRIRAREL")
                btnCostCtrAllc.Visible = true;
            else
                btnCostCtrAllc.Visible = false;

            Run_Obj = null;

            this.IsSkipTransactionInProcess = (ConfigurationManager.AppSettings["SkipTransactionInProcess"] != null && ConfigurationManager.AppSettings["SkipTransactionInProcess"] == "1") ? true : false;
        }

        protected XlsFile GenerateErrorReport(DataTable dtErrorLog)
        {
            string sReportPath = Server.MapPath("../Payroll/Reports/ErrorReport.xls");
            XlsFile xlsErrorReport = new XlsFile(sReportPath);
            using (FlexCel.Report.FlexCelReport report = new FlexCel.Report.FlexCelReport())
            {
                //Set Parameters
                Dictionary<string, string> reportParameters = new Dictionary<string, string>()
                {
                    { "CompanyName", GetCompanyName() },
                    { "Period", PERIOD + "/" + CYCLE },
                    { "UserID", EPayrollSession.sUserId },
                    { "ErrorCount", dtErrorLog.Rows.Count.ToString() },
                };
                Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports.FlexcelUtility.BindReportParameterToFlexCel(report, reportParameters);

                //Add Tables
                report.AddTable("dtErrorLog", dtErrorLog);
                report.Run(xlsErrorReport);

                return xlsErrorReport;
            }
        }

        public string GetCompanyName()
        {
            base.OpenDB();
            string sCompanyName = string.Empty;
            CompanynameAdapter Adapter = new CompanynameAdapter();
            bool bRes = Adapter.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!bRes)
            {
                return "";
            }

            DataRow dr = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            //Get Company Name From Database
            sCompanyName = dr["COMPANY"].ToString().Trim();

            base.CloseDB();
            return sCompanyName;

        }
        protected void CheckLockPeriod(bool bCondition)
        {
            if (Run_Obj.GetLockPeriodValue(EPayrollSession.sCompanyCode, EPayrollSession.Country, PERIOD) > 0)
            {
                btnProcess.Enabled = false;

                if (EPayrollSession.sCompanyCode.ToUpper().Trim() == "ALL")
                    MsgBox.MsgPrompt(this.Page, "Pay Period is locked!");
                else if (!Page.IsPostBack)
                    MsgBox.MsgPrompt(this.Page, "Pay Period is locked!");
            }
            else
            {
                btnProcess.Enabled = true;
            }
        }

        protected void NewConnection()
        {
            DB = new myDBConnect();
            DB.SDATABASE = _sDBName;
            DB.SSERVER = _sServer;
            DB.SUSER = _sUser;
            DB.SUSERID = _sUserId;
            DB.OpenDB();

            CONNECTIONS = DB.ActiveConnection;
            TRANSACTIONS = null;
        }

        protected void EndConnection()
        {
            DB.CloseDB();
        }

        protected void pbProcessStatus_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            try
            {
                iNotProcessed = 0;

                pbProcessStatus.Value = 0;

                StringBuilder sbInvalidCasualRecords = new StringBuilder();

                AccessToken accesstoken = new AccessToken();
                accesstoken = GetAccessToken();

                Lorrerex.eSolution.ePayroll.CasualAllowanceService.CasualAllowanceBALClient service = new Lorrerex.eSolution.ePayroll.CasualAllowanceService.CasualAllowanceBALClient();
                Lorrerex.eSolution.ePayroll.BO.Casual oCasual = new Lorrerex.eSolution.ePayroll.BO.Casual();

                oCasual.PERIOD = PERIOD;
                oCasual.CYCLE = CYCLE;
                oCasual.User.UserID = EPayrollSession.Empno;
                oCasual.Query.XQuery = XQUERY;
                if (EPayrollSession.CasualImportByAccessRight == "1")
                    oCasual.Query.cQuery = XQUERY;

                e.UpdateProgress(1, "Prepare data for processing....");
                service.TranferCasual(oCasual, ref sbInvalidCasualRecords, accesstoken);

                NewConnection();

                tblEmployee = new DataTable();

                tableRef = new _TABLE_REF(CONNECTIONS, TRANSACTIONS);
                if (tableRef.LoadAllByEmployees(XQUERY))
                {
                    tblEmployee = tableRef.GetDataSet.Tables[0];


                }

                if (tblEmployee != null && tblEmployee.Rows.Count >= 0 && pbProcessStatus.Visible)
                {
                    pbProcessStatus.Maximum = tblEmployee.Rows.Count;
                }

                if (CYCLE == "E" && Session["RECONCILE_EMP"] != null && ((DataTable)Session["RECONCILE_EMP"]).Rows.Count > 0)
                    dtReconcileEmployees = (DataTable)Session["RECONCILE_EMP"];
                else
                    dtReconcileEmployees = null;

                if (tblEmployee != null && tblEmployee.Rows.Count >= 0 && pbProcessStatus.Visible)
                {
                    if (dtReconcileEmployees != null && dtReconcileEmployees.Rows.Count > 0)
                        pbProcessStatus.Maximum = tblEmployee.Rows.Count + dtReconcileEmployees.Rows.Count;
                    else
                        pbProcessStatus.Maximum = tblEmployee.Rows.Count;
                }

                tableRef = null;
                EndConnection();

                if (sbInvalidCasualRecords.ToString() != string.Empty)
                {
                    String transfermsg = "Total amount 0$ found in casual record for following employee(s).\r\n--------------------------------------------------------------------\r\n" + sbInvalidCasualRecords.ToString();

                    Session["transfermsg"] = transfermsg;
                }
            }
            catch (Exception ex)
            {
                MESSAGELOG msglog = new MESSAGELOG(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                msglog.LogThis(ex.Message, 0, "CASUALPROCESS.ASPX", PERIOD, CYCLE, "CASUAL", "CASUAL");
            }

            ClearPayRoll();
            try
            {
                ExecuteEngine(e);
            }
            catch (Exception ex)
            {
                if (Run_Obj == null)
                    Run_Obj.OpenDB();

                DataTable dsMSG = new DataTable();
                MESSAGELOG msglog = new MESSAGELOG(Run_Obj.CONNECTIONS, Run_Obj.TRANSACTIONS);
                msglog.LogThis(ex.Message, 0, "PROCESS.ASPX", PERIOD, CYCLE, "", "PROCESS");
                msglog = null;



                Run_Obj.DB.TransRollback();
                Run_Obj.DB.CloseConnection();
                Run_Obj.CloseDB();
                Run_Obj = null;

                Session["PROCESSED"] = true;

            }

        }

        protected void ExecuteEngine(ProgressTaskEventArgs e)
        {
            Library lib = new Library();

            iNotProcessed = 0;
            iProcessCount = 0;

            bool TRANSFER_CPF_20_PERCENT = this.chkTransferCPFMax.Checked ? true : false;

            Run_Obj = Run_Obj == null ? new PayrollRunAdapter() : Run_Obj;
            Run_Obj.OpenDB();
            iMessageLogID = Run_Obj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
            Session["MESSAGELOGIDTRX"] = iMessageLogID;
            Run_Obj.CloseDB();

            DataRow dr;
            DataTable tblnotProcessed = new DataTable();
            DataTable tblReconcileEmployees = Session["RECONCILE_EMP"] != null && ((DataTable)Session["RECONCILE_EMP"]).Rows.Count > 0 ? (DataTable)Session["RECONCILE_EMP"] : null;
            tblnotProcessed.Columns.Add("EMP_NO", System.Type.GetType("System.String"));
            tblnotProcessed.Columns.Add("FIELD", System.Type.GetType("System.String"));
            tblnotProcessed.Columns.Add("STATUS", System.Type.GetType("System.String"));
            tblnotProcessed.Columns.Add("MESSAGE", System.Type.GetType("System.String"));

            dtEmpStatus = new DataTable();
            dtEmpStatus.Columns.Add("STATUS", System.Type.GetType("System.String"));

            try
            {
                iYEAR = Convert.ToInt32(PERIOD.Substring(0, 4));
            }
            catch
            {
                iYEAR = 1950;
            }

            try
            {
                iMONTH = Convert.ToInt32(PERIOD.Substring(4, 2));
            }
            catch
            {
                iMONTH = 1;
            }


            try
            {
                DBNAME = Session["DbToken"] != null ? ((DbSecurity)Session["DbToken"]).Database : System.Configuration.ConfigurationManager.AppSettings["SqlDatabase"].ToString();
                int iErrorCnt = 0;

                if (Run_Obj == null) Run_Obj = new PayrollRunAdapter();
                Run_Obj.OpenDB();
                _TABLE_REF tableRef = new _TABLE_REF(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                Run_Obj.DeleteMessageLog(PERIOD, CYCLE, "CASUAL", "TABLE_REF");
                if (tableRef.LoadNonExistentEmployees())
                {
                    DataTable tblEmp = tableRef.GetDataSet.Tables[0];
                    iErrorCnt = tblEmp.Rows.Count;
                    MESSAGELOG msglog = new MESSAGELOG(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                    for (int i = 0; i < tblEmp.Rows.Count; i++)
                    {
                        tableRef.EMP_NO = tblEmp.Rows[i]["EMP_NO"].ToString().Trim();
                        msglog.LogThis("INVALID EMP_NO: " + (!string.IsNullOrEmpty(tableRef.EMP_NO) ? tableRef.EMP_NO.Trim() : "") + " IN TABLE REFERENCE!", 0, "CASUALPROCESS.ASPX", PERIOD, CYCLE, "TABLE_REF", "CASUAL");
                    }
                    Session["ERRORMSG"] = "INVALID EMPLOYEE";
                }

                /*
                 * Check for terminated employee
                 */
                if (tableRef != null && tableRef.RowCount > 0) tableRef.ClearDataSet();


                string sPeriod = PERIOD;
                DateTime selectedPayPeriod;
                if (string.IsNullOrEmpty(sPeriod) || sPeriod.Length < 6)
                    selectedPayPeriod = Convert.ToDateTime("01/01/1900");
                else
                    selectedPayPeriod = lib.ResetDateTime(sPeriod.Substring(4, 2), "01", sPeriod.Substring(0, 4));
                if (tableRef.LoadNonActiveEmployees(selectedPayPeriod, ""))
                {
                    DataTable tblEmp = tableRef.GetDataSet.Tables[0];
                    iErrorCnt = tblEmp.Rows.Count;
                    MESSAGELOG msglog = new MESSAGELOG(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                    for (int i = 0; i < tblEmp.Rows.Count; i++)
                    {
                        tableRef.EMP_NO = tblEmp.Rows[i]["EMP_NO"].ToString().Trim();
                        msglog.LogThis("EMP_NO: " + (!string.IsNullOrEmpty(tableRef.EMP_NO) ? tableRef.EMP_NO.Trim() : "") + " ALREADY TERMINATED!", 0, "CASUALPROCESS.ASPX", PERIOD, CYCLE, "TABLE_REF", "CASUAL");
                    }
                    Session["ERRORMSG"] = "INVALID EMPLOYEE";
                }

                string sCPFBornByEmployer = string.Empty;
                string sCPFDeduct = string.Empty;
                string sLumpSumEeEr = string.Empty;
                CasualAllowanceDAL backendDAL = new CasualAllowanceDAL();
                base.OpenDB();

                DataTable dt = backendDAL.LoadData(DbConn);
                base.CloseDB();

                if (dt != null && dt.Rows.Count > 0)
                {
                    sCPFBornByEmployer = dt.Rows[0]["BORNED_BY_EMP"].ToString();
                    sCPFDeduct = dt.Rows[0]["CPF_DEDUCT"].ToString();
                    if (dt.Columns.Contains("LUMP_EE_ER"))
                        sLumpSumEeEr = dt.Rows[0]["LUMP_EE_ER"].ToString().Trim();
                }
                dt.Dispose();
                tableRef = null;
                Run_Obj.CloseDB();

                if (iErrorCnt == 0)
                {
                    PAYROLL_MAIN PAYROLL = new PAYROLL_MAIN(PERIOD, CYCLE, DBNAME, _sUser, _sUserId, _sServer);
                    PAYROLL.CPF_20_PERCENT = TRANSFER_CPF_20_PERCENT;
                    PAYROLL.CTYPE = "CASUAL";
                    PAYROLL.RELOADBASIC = true;
                    PAYROLL.RECALC = false;
                    PAYROLL.TRIAL_RUN = false;

                    PAYROLL.BATCH_GROUP = BATCH_GROUP;

                    PAYROLL.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
                    PAYROLL.IsSkipTransactionInProcess = IsSkipTransactionInProcess;
                    PAYROLL.ISENCRYPT = EPayrollSession.IsEncrypt;

                    PAYROLL.FULL_CASUAL_PAYROLL = isFullCasualPayroll;

                    if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != null)
                        PAYROLL.COUNTRY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country;
                    else
                        PAYROLL.COUNTRY = "SINGAPORE";

                    int i = 1;
                    int max = tblEmployee.Rows.Count;
                    if (tblReconcileEmployees != null && tblReconcileEmployees.Rows.Count > 0) max += tblReconcileEmployees.Rows.Count;

                    pbProcessStatus.Maximum = 100;
                    PAYROLL._CPF_BORNED_BY_ER = sCPFBornByEmployer;
                    PAYROLL._CPF_BORNED_BY_EE = sCPFDeduct;
                    PAYROLL.LumpSumEeAndEr = sLumpSumEeEr;
                    PAYROLL.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;


                    int i_recordCount = 1;
                    for (; i <= tblEmployee.Rows.Count; i++)
                    {
                        PAYROLL.RELOADBASIC = true;
                        int iProgress = Convert.ToInt32(i * pbProcessStatus.Maximum / max);

                        if (!PAYROLL.TransferStart(ref iProcessCount, ref iNotProcessed, tblEmployee.Rows[i - 1]["EMP_NO"].ToString(), null))
                        {
                            if (Run_Obj == null) Run_Obj = new PayrollRunAdapter();
                            Run_Obj.DB.dbConn = PAYROLL.CONNECTIONS;
                            Run_Obj.DB.dbTrans = PAYROLL.TRANSACTIONS;
                            Run_Obj.ExecuteClearPeriodCyle(PERIOD, CYCLE, ((EPayrollToken)Session["EPayrollToken"]).Country, BATCH_GROUP, XQUERY + UQUERY + BQUERY, Run_Obj.DB.dbTrans);
                            Run_Obj.DB.dbTrans.Commit();
                        }


                        dr = dtEmpStatus.NewRow();
                        dr["STATUS"] = PAYROLL.sEmpStatus;
                        dtEmpStatus.Rows.Add(dr);


                        e.UpdateProgress(iProgress, "Processing @" + iProgress.ToString() + " : " + PAYROLL.sEmpStatus);

                        sb.Append(PAYROLL.sEmpStatus + "\r\n\r\n");

                    }

                    Session["procesingEmp"] = sb.ToString();
                    int beforreconcipuro = PAYROLL.ProcessedEmployees;
                    int j = 1;
                    i_recordCount = tblEmployee.Rows.Count + 1;
                    for (; i_recordCount <= max; i_recordCount++)
                    {
                        PAYROLL.RELOADBASIC = true;
                        int iProgress = Convert.ToInt32(i_recordCount * pbProcessStatus.Maximum / max);

                        if (!PAYROLL.TransferStart(ref iProcessCount, ref iNotProcessed, tblReconcileEmployees.Rows[j - 1]["EMP_NO"].ToString(), null))
                        {
                            if (Run_Obj == null) Run_Obj = new PayrollRunAdapter();
                            Run_Obj.DB.dbConn = PAYROLL.CONNECTIONS;
                            Run_Obj.DB.dbTrans = PAYROLL.TRANSACTIONS;
                            Run_Obj.ExecuteClearPeriodCyle(PERIOD, CYCLE, ((EPayrollToken)Session["EPayrollToken"]).Country, BATCH_GROUP, XQUERY + UQUERY + BQUERY, Run_Obj.DB.dbTrans);
                            Run_Obj.DB.dbTrans.Commit();
                        }


                        dr = dtEmpStatus.NewRow();
                        dr["STATUS"] = PAYROLL.sEmpStatus;
                        dtEmpStatus.Rows.Add(dr);


                        j++;


                        e.UpdateProgress(iProgress, "Processing @" + iProgress.ToString() + " : " + PAYROLL.sEmpStatus);

                    }

                    PAYROLL.ProcessedEmployees = beforreconcipuro;

                    HttpContext.Current.Session["EMPSTATS"] = dtEmpStatus;
                    HttpContext.Current.Session["EMPSTATSCOUNT"] = PAYROLL.ProcessedEmployees;
                    HttpContext.Current.Session["INOTPROCESSED"] = PAYROLL.INOTPROCESSED;
                    HttpContext.Current.Session["IPROCESSCOUNT"] = iProcessCount;
                    HttpContext.Current.Session["PROCESSED"] = true;

                    if (PAYROLL.CONNECTIONS.State != ConnectionState.Open)
                        PAYROLL.CONNECTIONS.Open();
                    _AUDIT ctable2 = new _AUDIT(PAYROLL.CONNECTIONS, PAYROLL.TRANSACTIONS);
                    ctable2.AddNew();
                    ctable2.TABLENAME = "P_HTRX";
                    ctable2.FIELDNAME = "PROCESS CASUAL RUN (" + CYCLE + ")";
                    ctable2.OLD_VALUE = " ";
                    ctable2.NEW_VALUE = (EPayrollSession.XQuery != string.Empty) ? "XQUERY" : "";
                    ctable2.USERID = (HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId)) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId : "";
                    ctable2.TRANSTAMP = DateTime.Now;
                    ctable2.EMP_NO = (HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno)) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno : "";
                    ctable2.OP = "PROCESS";
                    ctable2.OP_DESC = "PROCESS CASUAL RUN";
                    ctable2.OTHER_DESC = "PROCESS CASUAL RUN";
                    ctable2.PERIOD = PERIOD;
                    ctable2.CYCLE = CYCLE;
                    ctable2.Save();
                    ctable2 = null;

                    if (PAYROLL.CONNECTIONS.State != ConnectionState.Open)
                        PAYROLL.CONNECTIONS.Open();

                    if ((bool)Session["PROCESSED"])
                    {
                        try
                        {

                            _TABLE_REF TableRef = new _TABLE_REF(PAYROLL.CONNECTIONS, PAYROLL.TRANSACTIONS);
                            TableRef.DeleteAll();
                        }
                        catch (Exception ex)
                        {

                            MESSAGELOG msglog = new MESSAGELOG(PAYROLL.CONNECTIONS, PAYROLL.TRANSACTIONS);
                            msglog.LogThis(ex.Message, 0, "CASUALPROCESS.ASPX", PERIOD, CYCLE, "TABLE_REF", "PROCESS");

                        }
                    }

                    Run_Obj = Run_Obj == null ? new PayrollRunAdapter() : Run_Obj;


                    if (PAYROLL.CONNECTIONS.State != ConnectionState.Open)
                        PAYROLL.CONNECTIONS.Open();

                    Run_Obj.DB.dbConn = PAYROLL.CONNECTIONS;
                    Run_Obj.DB.dbTrans = PAYROLL.TRANSACTIONS;

                    //Set To Some Value To Indicate An Error
                    Session["ERRORMSG"] = Run_Obj.GetMessageLogBankCheck(PERIOD, CYCLE, "PROCESS", "CASUALPROCESS.ASPX") > 0 ? "1" : null;

                    PAYROLL.CONNECTIONS.Close();
                    PAYROLL = null;
                }
                else
                {
                    HttpContext.Current.Session["EMPSTATS"] = null;
                    HttpContext.Current.Session["EMPSTATSCOUNT"] = 0;
                    HttpContext.Current.Session["INOTPROCESSED"] = 0;
                    HttpContext.Current.Session["IPROCESSCOUNT"] = 0;
                    HttpContext.Current.Session["PROCESSED"] = true;
                    Session["transfermsg"] = "";
                }

            }
            catch (Exception ex)
            {

                throw ex;
            }

        }

        public PayrollRunAdapter RunObj
        {
            get
            {
                return _RunObj;
            }
            set
            {
                _RunObj = value;
            }
        }

        protected void ClearPayRoll()
        {

            Library lib = new Library();

            string cty = EPayrollSession.Country;
            DateTime fpd = lib.ResetDateTime("01", "01", PERIOD.Substring(0, 4));
            DateTime lpd = lib.ResetDateTime("12", "31", PERIOD.Substring(0, 4));
            string sFirstPeriodDate = fpd.ToString("yyyy-MM-dd");

            string terminatedEmp = " AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + sFirstPeriodDate + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') ";

            try
            {
                PAYROLL_MAIN PAYROLL = new PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);

                Dictionary<string, object> dicBKToken = new Dictionary<string, object>();

                PAYROLL.BATCH_GROUP = BATCH_GROUP;
                PAYROLL.COUNTRY = cty;
                _AUDIT ctable2 = new _AUDIT(PAYROLL.CONNECTIONS, PAYROLL.TRANSACTIONS);

                if (!string.IsNullOrEmpty(EPayrollSession.XQuery))
                {
                    ctable2.AddNew();
                    ctable2.TABLENAME = "P_HTRX";
                    ctable2.FIELDNAME = "CLEAR CASUAL RUN(" + CYCLE + ")";
                    ctable2.NEW_VALUE = "XQUERY";
                    ctable2.OLD_VALUE = "";
                    ctable2.USERID = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId;
                    ctable2.TRANSTAMP = DateTime.Now;
                    ctable2.EMP_NO = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Empno;
                    ctable2.OP = "PROCESS";
                    if (CYCLE.Trim() == "M")
                        ctable2.OP_DESC = "CLEAR SETTINGS M";
                    else
                        ctable2.OP_DESC = "CLEAR SETTINGS E";
                    ctable2.OTHER_DESC = XQUERY + UQUERY;
                    ctable2.PERIOD = PERIOD;
                    ctable2.CYCLE = CYCLE;
                    ctable2.Save();
                }
                else
                {
                    ctable2.AddNew();
                    ctable2.TABLENAME = "P_HTRX";
                    ctable2.FIELDNAME = "CLEAR CASUAL RUN(" + CYCLE + ")";
                    ctable2.OLD_VALUE = "";
                    ctable2.NEW_VALUE = "";
                    ctable2.USERID = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId;
                    ctable2.TRANSTAMP = DateTime.Now;
                    ctable2.EMP_NO = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Empno;
                    ctable2.OP = "PROCESS";
                    if (CYCLE.Trim() == "M")
                        ctable2.OP_DESC = "CLEAR MID MONTH";
                    else
                        ctable2.OP_DESC = "CLEAR END MONTH";

                    ctable2.OTHER_DESC = "CASUAL PROCESS";
                    ctable2.PERIOD = PERIOD;
                    ctable2.CYCLE = CYCLE;
                    ctable2.Save();
                }
                ctable2 = null;

                PayrollRunAdapter run = new PayrollRunAdapter();
                try
                {
                    run.OpenDB();
                    run.DB.dbTrans = run.DB.dbConn.BeginTransaction();
                    // Support full casual payroll
                    if (isFullCasualPayroll || isCasualImportAllowance)
                    {
                        run.ExecuteClearFullCasualPeriodCyle(PERIOD, CYCLE, ((EPayrollToken)Session["EPayrollToken"]).Country, BATCH_GROUP, XQUERY + BQUERY + terminatedEmp, run.DB.dbTrans);
                    }
                    else
                    {
                        run.ExecuteClearPeriodCyle(PERIOD, CYCLE, ((EPayrollToken)Session["EPayrollToken"]).Country, BATCH_GROUP, XQUERY + BQUERY + terminatedEmp, run.DB.dbTrans);
                    }

                    run.DB.dbTrans.Commit();
                    run.CloseDB();
                }
                catch
                {
                    if (run.DB != null && run.DB.dbTrans != null)
                        run.DB.dbTrans.Rollback();

                }




                PAYROLL.CONNECTIONS.Close();

                PAYROLL = null;
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);

            }
        }

        protected void LoadProcessListing()
        {

            AccessToken accesstoken = new AccessToken();
            accesstoken = GetAccessToken();
            Lorrerex.eSolution.ePayroll.CasualAllowanceService.CasualAllowanceBALClient service = new Lorrerex.eSolution.ePayroll.CasualAllowanceService.CasualAllowanceBALClient();
            Lorrerex.eSolution.ePayroll.BO.Casual oCasual = new Lorrerex.eSolution.ePayroll.BO.Casual();

            oCasual.PERIOD = PERIOD;
            oCasual.CYCLE = CYCLE;
            oCasual.User.UserID = EPayrollSession.Empno;
            oCasual.Query.XQuery = XQUERY;
            gvProcessList.DataSource = service.LoadRecordListForProcess(oCasual, accesstoken);
            gvProcessList.DataBind();

        }

        private static string EscapeSqlValue(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }


        protected void btnClear_Click(object sender, EventArgs e)
        {
            if (inputpassword.Value.Trim() == string.Empty)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Please enter password.", false, null);
                return;
            }

            Lorrerex.eSolution.ePayroll.BO.User oUser = new Lorrerex.eSolution.ePayroll.BO.User();
            Lorrerex.eSolution.ePayroll.UserAccessService.UserAccessBALClient service = new Lorrerex.eSolution.ePayroll.UserAccessService.UserAccessBALClient();
            oUser.UserID = EPayrollSession.sUserId;
            oUser.Profile.Code = "";
            String UserPassword = service.GetUserPassword(oUser, GetAccessToken());

            String enteredPassword = Lorrerex.WebUtil.CryptorEngine.Encrypt(inputpassword.Value.Trim(), true);

            if (System.Configuration.ConfigurationManager.AppSettings["skip-password-confirmation-clear-payroll"] == "1")
            {
                UserPassword = "******";
                enteredPassword = "******";
            }

            if (UserPassword != enteredPassword)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid Password.", false, null);
                return;
            }

            string cm_code = EPayrollSession.sCompanyCode;
            string cty = EPayrollSession.Country;
            DateTime firstDayofPayPeriod = Convert.ToDateTime(LoginSession.Period.Substring(0, 4) + "-01-01");
            DateTime lastDayofPayPeriod = Convert.ToDateTime(LoginSession.Period.Substring(0, 4) + "-12-31");
            string sFirstDayofPayPeriod = firstDayofPayPeriod.ToString("yyyy-MM-dd");
            string sLastDayofPayPeriod = lastDayofPayPeriod.ToString("yyyy-MM-dd");
            string terminatedEmp = " AND EMPLOYEE.HIRED_DATE <= '" + sLastDayofPayPeriod + "' AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + sFirstDayofPayPeriod + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') ";
            Run_Obj = new PayrollRunAdapter();
            Run_Obj.OpenDB();
            if (Run_Obj.GetLockPeriodValue(cm_code, cty, PERIOD) > 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Pay Period is locked!", false, null);

                Run_Obj.CloseDB();
            }
            else
            {
                try
                {

                    Run_Obj = new PayrollRunAdapter();

                    Session["ProcessStatus"] = null;
                    PAYROLL_MAIN PAYROLL = new PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
                    PAYROLL.BATCH_GROUP = BATCH_GROUP;
                    PAYROLL.COUNTRY = cty;
                    _AUDIT ctable = new _AUDIT(PAYROLL.CONNECTIONS, PAYROLL.TRANSACTIONS);
                    ctable.AddNew();
                    ctable.TABLENAME = "P_HTRX";
                    ctable.FIELDNAME = "CLEAR CASUAL RUN";
                    ctable.OLD_VALUE = ctable.OLD_VALUE;
                    ctable.NEW_VALUE = ctable.NEW_VALUE;
                    ctable.USERID = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId;
                    ctable.TRANSTAMP = DateTime.Now;
                    ctable.EMP_NO = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Empno;
                    ctable.OP = "PROCESS CASUAL";
                    if (CYCLE.Trim() == "M") ctable.OP_DESC = "CLEAR CASUAL MID MONTH";
                    else
                        ctable.OP_DESC = "CLEAR CASUAL END MONTH";
                    ctable.OTHER_DESC = (EPayrollSession.XQuery != string.Empty) ? "AD-HOC QUERY USED" : "";
                    ctable.PERIOD = PERIOD;
                    ctable.CYCLE = CYCLE;
                    ctable.Save();
                    if (!string.IsNullOrEmpty(XQUERY) && !string.IsNullOrEmpty(UQUERY))
                    {
                        ctable.AddNew();
                        ctable.TABLENAME = "P_HTRX";
                        ctable.FIELDNAME = "CLEAR CASUAL QUERY.";
                        ctable.OLD_VALUE = (!string.IsNullOrEmpty(UQUERY) && UQUERY.Trim() != "") ? "UQUERY" : "";
                        ctable.NEW_VALUE = (!string.IsNullOrEmpty(XQUERY) && XQUERY.Trim() != "") ? "XQUERY" : "";
                        ctable.USERID = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId;
                        ctable.TRANSTAMP = DateTime.Now;
                        ctable.EMP_NO = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Empno;
                        ctable.OP = "PROCESS CASUAL";
                        if (CYCLE.Trim() == "M") ctable.OP_DESC = "CLEAR CASUAL SETTINGS M";
                        else
                            ctable.OP_DESC = "CLEAR CASUAL SETTINGS E";
                        ctable.OTHER_DESC = XQUERY + UQUERY;
                        ctable.PERIOD = PERIOD;
                        ctable.CYCLE = CYCLE;
                        ctable.Save();
                    }
                    ctable = null;

                    try
                    {

                        Run_Obj = new PayrollRunAdapter();
                        Run_Obj.OpenDB();
                        Run_Obj.DB.dbTrans = Run_Obj.DB.dbConn.BeginTransaction();

                        txtStatus.Text = "Cleared successfully!";

                        //Remove Locked Employee From Query
                        string sSQL = string.Empty;
                        DataTable dtCompany = new DataTable();
                        if (EPayrollSession.sCompanyCode == "ALL")
                        {
                            sSQL = @"SELECT COMPANY_CODE,LOCK FROM COMPANIES_COUNTRIES_LOCK 
 WHERE COMPANY_CODE IN (SELECT DISTINCT (COMPANY_CODE) COMPANY_CODE FROM EMPLOYEE 
 WHERE EMP_NO IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <>'' " + XQUERY + UQUERY + BQUERY + terminatedEmp + ")) \r\n AND LOCKPERIOD = '" + EscapeSqlValue(PERIOD) + "' \r\n AND COUNTRY = '" + EscapeSqlValue(EPayrollSession.Country) + "' ORDER BY LOCK DESC,COMPANY_CODE";

                            if (!Run_Obj.DB.FillTable(sSQL, true, ref dtCompany))
                            {
                                Run_Obj.Rollback();
                                throw new Exception(Run_Obj.ErrMsg);
                            }
                        }

                        StringBuilder sb = new StringBuilder();
                        string sComCode = string.Empty;
                        string sWhereCase = string.Empty;
                        DataTable dtLockEmp = new DataTable();
                        DataTable dtLockEmpTemp = new DataTable();

                        string lockCompanyCodeList = string.Empty;

                        if (dtCompany != null && dtCompany.Rows.Count > 0)
                        {
                            for (int z = 0; z < dtCompany.Rows.Count; z++)
                            {
                                sComCode = dtCompany.Rows[z]["COMPANY_CODE"].ToString().Trim();
                                //Check Lock : True
                                if (Convert.ToBoolean(dtCompany.Rows[z]["LOCK"]))
                                {
                                    sb.Append("@" + (z + 1).ToString() + " : Company Code [" + sComCode + "] : Skipped (LOCKED)\r\n");
                                    lockCompanyCodeList = lockCompanyCodeList + EscapeSqlValue(sComCode) + "','";
                                    continue;
                                }
                                sSQL = "SELECT EMP_CODE FROM YTDEMPL WHERE PERIOD = '" + EscapeSqlValue(PERIOD) + "' AND CYCLE ='" + EscapeSqlValue(CYCLE) + "' and IS_LOCK = 1 \r\n AND EMP_CODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <>'' " + XQUERY + UQUERY + BQUERY + terminatedEmp + "\r\n AND COMPANY_CODE = '" + EscapeSqlValue(sComCode) + "')";
                                if (!Run_Obj.GetLockedEmployee(ref dtLockEmpTemp, sSQL, true))
                                {
                                    Run_Obj.Rollback();
                                    throw new Exception(Run_Obj.ErrMsg);
                                } if (dtLockEmp == null || dtLockEmp.Columns.Count == 0)
                                {
                                    DataColumn dcLock = new DataColumn("EMP_CODE", typeof(string));
                                    dtLockEmp.Columns.Add(dcLock);
                                }
                                dtLockEmp.Merge(dtLockEmpTemp);
                            }
                        }
                        else //Single Company
                        {
                            sComCode = EPayrollSession.sCompanyCode;
                            sSQL = "SELECT EMP_CODE FROM YTDEMPL WHERE PERIOD = '" + EscapeSqlValue(PERIOD) + "' AND CYCLE ='" + EscapeSqlValue(CYCLE) + "' and IS_LOCK = 1 \r\n AND EMP_CODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <>'' " + XQUERY + UQUERY + BQUERY + terminatedEmp + "\r\n AND COMPANY_CODE = '" + EscapeSqlValue(sComCode) + "')";
                            if (!Run_Obj.GetLockedEmployee(ref dtLockEmp, sSQL, true))
                            {
                                Run_Obj.Rollback();
                                throw new Exception(Run_Obj.ErrMsg);
                            }
                        }
                        if (lockCompanyCodeList != string.Empty)
                        {
                            txtStatus.Text = "Clear successful.But some of Company(s) is locked.\r\n-------------------------------------------------\r\n" + sb.ToString();
                        }

                        //Append To Locked Emp List With Sb
                        if (dtLockEmp != null && dtLockEmp.Rows.Count > 0)
                        {
                            sb.Clear();
                            bool bLockedResult = false;
                            string sEMP_CODE_IN = string.Join("','", dtLockEmp.AsEnumerable().Select(x => EscapeSqlValue(x.Field<string>("EMP_CODE").ToString().Trim())).ToArray());
                            sWhereCase = " AND EMPLOYEE.EMP_NO NOT IN ('" + sEMP_CODE_IN + "')";

                            for (int i = 0; i < dtLockEmp.Rows.Count; i++)
                            {
                                sb.Append("@" + (i + 1).ToString() + " : Employee [" + dtLockEmp.Rows[i]["EMP_CODE"].ToString().Trim() + "] : Skipped (LOCKED)\r\n");
                                bLockedResult = true;
                            }
                            if (bLockedResult)
                                txtStatus.Text += "\r\n\r\nClear successful.But some of Employee(s) is locked.\r\n-------------------------------------------------\r\n" + sb.ToString();
                        }
                        if (lockCompanyCodeList != string.Empty)
                        {
                            lockCompanyCodeList = lockCompanyCodeList.Substring(0, lockCompanyCodeList.Length - 3);
                            sWhereCase = sWhereCase + " AND EMPLOYEE.COMPANY_CODE NOT IN('" + lockCompanyCodeList + "')";
                        }

                        Run_Obj.ExecuteClearPeriodCyle(PERIOD, CYCLE, ((EPayrollToken)Session["EPayrollToken"]).Country, BATCH_GROUP, XQUERY + UQUERY + BQUERY + terminatedEmp + sWhereCase, Run_Obj.DB.dbTrans);
                        if (EPayrollSession.Customize_Company == "LORREVEX")
                            if (!Run_Obj.ClearBonusDue(XQUERY + UQUERY + BQUERY + terminatedEmp, PERIOD, CYCLE, true))
                            {
                                Run_Obj.Rollback();
                                throw new Exception(Run_Obj.ErrMsg);
                            }

                        Run_Obj.DB.dbTrans.Commit();
                        Run_Obj.CloseDB();
                    }
                    catch (Exception exClear)
                    {
                        txtStatus.Text = exClear.Message;
                        MsgBox.ErrPrompt(this.Page, exClear.Message);
                        try { Run_Obj.DB.dbTrans.Rollback(); } catch { }
                    }

                    txtMessage.Text = string.Empty;

                    PAYROLL.CONNECTIONS.Close();

                    PAYROLL = null;

                    Session["PROCESSED"] = null;

                }

                catch (Exception ex)
                {
                    MsgBox.ErrPrompt(this.Page, ex.Message);

                    return;
                }
            }
        }

        protected void btnCostCtrAllc_Click(object sender, EventArgs e)
        {

            AccessToken accesstoken = new AccessToken();
            accesstoken = GetAccessToken();
            try
            {
                var sb = new StringBuilder();
                CasualDAL dal = new CasualDAL();
                EmployeeCostCentreDAL empCostCtrlDAL = new EmployeeCostCentreDAL();
                base.OpenDB();
                BO.Casual oCasual = new BO.Casual();
                oCasual.PERIOD = PERIOD;
                oCasual.CYCLE = CYCLE;
                oCasual.Query.XQuery = XQUERY;
                DataTable tbl = dal.LoadDataByPeriodAndCycle(oCasual, DbConn);
                DataTable dtEmployeeList = tbl.AsDataView().ToTable(true, "EMPCODE");
                foreach (DataRow dr in dtEmployeeList.Rows)
                {
                    String empNo = dr["EMPCODE"].ToString().Trim();
                    EmployeeCostCentre oEmployeeCostCentre = new EmployeeCostCentre();
                    oEmployeeCostCentre.Employee.No = empNo;
                    oEmployeeCostCentre.Period.Value = PERIOD;
                    DataTable dtCostCtrlAlloc = empCostCtrlDAL.LoadByEmpNoAndPeriod(oEmployeeCostCentre, DbConn);

                    EnumerableRowCollection<DataRow> QueryGetEmployeeRecords = from row in tbl.AsEnumerable()
                                                                               where row["EMPCODE"].ToString().Trim() == empNo
                                                                               select row;

                    decimal totalHour = QueryGetEmployeeRecords.Sum(row => row["HOUR"] != null ? Convert.ToDecimal(row["HOUR"]) : 0);

                    SQLDAL objSQL = new SQLDAL();

                    DataTable CurretYTDEmployee = objSQL.GetDataBy(base.DbConn, new string[] { "DEPARTMENT_CODE" }, new List<BO.SearchBy>()
                                                                               {
                                                                                   new BO.SearchBy("EMP_NO",empNo,"EMPLOYEE")
                                                                               }, "EMPLOYEE");
                    String strDepartment = string.Empty;
                    if (CurretYTDEmployee.Rows.Count > 0 && !string.IsNullOrEmpty(CurretYTDEmployee.Rows[0]["DEPARTMENT_CODE"].ToString().Trim()))
                    {
                        strDepartment = CurretYTDEmployee.Rows[0]["DEPARTMENT_CODE"].ToString().Trim();
                    }

                    Dictionary<string, decimal> dicResult = totalHour != 0 ? QueryGetEmployeeRecords.GroupBy(row => row["DEPARTMENT_CODE"].ToString().Trim())
                                                                             .ToDictionary(
                                                                                    group => group.Key,
                                                                                    group => (group.Sum(row => row["HOUR"] != null && Convert.ToDecimal(row["HOUR"]) != 0 ? Convert.ToDecimal(row["HOUR"]) : 0)) / totalHour * 100
                                                                                )
                                                                            : QueryGetEmployeeRecords.GroupBy(row => row["DEPARTMENT_CODE"].ToString().Trim())
                                                                            .ToDictionary(group => group.Key, group => (decimal)0);

                    dicResult = SplitTotalPercentageTp8(dicResult);

                    foreach (DataRow drCostCtrlAlloc in dtCostCtrlAlloc.Rows)
                    {
                        EmployeeCostCentre oEmp = new EmployeeCostCentre();
                        string strDept = drCostCtrlAlloc["DEPARTMENT"].ToString().Trim();

                        oEmp.department.Value = string.IsNullOrEmpty(strDept) ? strDepartment : strDept;
                        oEmp.CostCentre.Value = drCostCtrlAlloc["Costcentre"].ToString().Trim();
                        int ID = Convert.ToInt32(drCostCtrlAlloc["ID"]);
                        if (!dicResult.ContainsKey(oEmp.CostCentre.Value))
                            oEmp.percent = 0;
                        else
                        {
                            oEmp.percent = dicResult[oEmp.CostCentre.Value];
                            dicResult.Remove(oEmp.CostCentre.Value);
                        }

                        sb.AppendLine(string.Format("Updated Emp No [{0}] with Cost Centre [{1}] : Percentage [{2}]", empNo, oEmp.CostCentre.Value, oEmp.percent));
                        empCostCtrlDAL.UpdateCostCtrlByID(oEmp, ID, DbConn);
                    }
                    if (dicResult.Count > 0)
                    {
                        foreach (var item in dicResult)
                        {
                            Search search = new Search();
                            search.SearchParam = item.Key;
                            search.SearchType = "CODE";

                            Search searchCat = new Search();
                            searchCat.SearchParam = "CST";
                            searchCat.SearchType = "CATEGORY";
                            if (!objSQL.ValidateRecord("CODE", new List<Search>() { search, searchCat }, DbConn))
                            {
                                //Insert Code
                                CodeService.CodeBALClient client = new CodeService.CodeBALClient();
                                BO.ESetup0 oESetup = new BO.ESetup0();
                                BO.Code oCode = new BO.Code();
                                oCode.Period.Value = LoginSession.Period;
                                oCode.Cycle.Code = LoginSession.Cycle;
                                oCode.CODE = item.Key.ToString();
                                oCode.DESC = item.Key.ToString();
                                oCode.Category.Code = "CST";
                                oCode.IsActive = 1;
                                oCode.COUNTRY = EPayrollSession.Country.ToStringTrim();
                                client.Insert(oCode, oESetup, accesstoken);
                            }

                            EmployeeCostCentre emp = new EmployeeCostCentre();
                            emp.Employee.No = empNo;
                            emp.Period.Value = PERIOD;
                            emp.CostCentre.Value = item.Key;
                            emp.department.Value = "NONE";
                            if (!string.IsNullOrEmpty(strDepartment))
                            {
                                emp.department.Value = strDepartment;
                            }

                            emp.percent = item.Value;

                            sb.AppendLine(string.Format("Inserted Emp No [{0}] with Cost Centre [{1}] : Percentage [{2}]", empNo, emp.CostCentre.Value, emp.percent));
                            empCostCtrlDAL.Insert(emp, DbConn);
                        }

                    }
                }
                Session["procesingEmp"] = sb.ToString();
                MsgBoxPayroll(this.Page, MessageIcon.Success, "Cost Centre Allocation has updated!", false, null);
                base.CloseDB();

            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
            }
        }

        public Dictionary<string, decimal> SplitTotalPercentage(decimal totalValue, decimal totalHour, Dictionary<string, decimal> percentages)
        {
            int n = percentages.Count;
            int totalIntValue = (int)Math.Round(totalValue * 100, MidpointRounding.AwayFromZero); // Convert to integer representation
            if (n == 1 || totalHour == 0)
            {
                return percentages;
            }
            Dictionary<string, int> intPercentages = new Dictionary<string, int>();
            Dictionary<string, decimal> fractions = new Dictionary<string, decimal>();

            // Initial allocation based on percentage
            foreach (var kvp in percentages)
            {
                decimal value = kvp.Value / 100 * totalIntValue;
                int intValue = (int)Math.Floor(value);
                decimal fraction = value - intValue;
                intPercentages[kvp.Key] = intValue;
                fractions[kvp.Key] = fraction;
            }

            int assignedSum = intPercentages.Values.Sum();
            int remainingToAssign = totalIntValue - assignedSum;

            // Sort by largest fractional part first
            var sortedKeys = fractions.OrderByDescending(x => x.Value).Select(x => x.Key).ToList();

            // Distribute remaining integer values to ensure total matches totalValue exactly
            for (int i = 0; i < remainingToAssign; i++)
            {
                string key = sortedKeys[i];
                intPercentages[key] += 1;
            }

            // Convert back to decimal format for result
            var result = new Dictionary<string, decimal>();
            foreach (var kvp in intPercentages)
            {
                result[kvp.Key] = (decimal)kvp.Value / 100;
            }

            return result;
        }

        public Dictionary<string, decimal> SplitTotalPercentageTp8(Dictionary<string, decimal> percentages)
        {
            Dictionary<string, decimal> finalPercentages = new Dictionary<string, decimal>();
            int count = 0;
            decimal accumulated = 0;
            foreach (var kvp in percentages)
            {
                count++;
                if (count == percentages.Count)
                {
                    finalPercentages[kvp.Key] = 100 - accumulated; // Assign remaining percentage
                }
                else
                {
                    finalPercentages[kvp.Key] = Math.Round(kvp.Value, 2);
                    accumulated += finalPercentages[kvp.Key];
                }
            }


            return finalPercentages;
        }
    }
}
