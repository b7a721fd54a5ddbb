/*
 * Starts GL processing for the current login period. It shows the period, today's date, the query
 * and the company, and on the first request fills the From and To employee lists from the
 * database. The Start, Preview and SAP buttons differ in the SAP_Format and ExcelOnly session
 * flags they set before calling Process_GL. Process_GL reads the GL parameters and stores the
 * employee range, posting date and last day of the month in session. It then redirects to
 * GLReport.aspx, passing the cycle list, bonus parameter and period in the query string.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data.SqlClient;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.WebUtility;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.DataAccess;

namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class GLIndex_Cheer : EPayrollBasePage
    {
        //----------------------------------------------------
        // Create Adapter instance
        //----------------------------------------------------
        GLAdapter glAdapter = new GLAdapter();
        PeriodAdapter adpPeriod = new PeriodAdapter();
        EMSGlobal adtEmsGlobal = new EMSGlobal();
        //----------------------------------------------------

        //************************************************************************************************************************
        // Page level variable declaration
        //************************************************************************************************************************
        int year;
        int Month;
        string XQuery;
        string UQuery;
        DateTime FromDate;
        DateTime ToDate;
        //************************************************************************************************************************
        
        //************************************************************************************************************************
        // Class FUNCTIONS
        //************************************************************************************************************************
        protected void Page_Load(object sender, EventArgs e)
        {
            // The download flag is set back to F after the message, so the success notice appears
            // only once.
            if (Session["CHEER_Download_SAP"] == "T")
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, "Download Successfully!");
                Session["CHEER_Download_SAP"] = "F";
            }

            LoginToken loginData = Session["LoginToken"] as LoginToken;
            // Message is cleared after the export notice is shown, so the notice appears on one
            // request only.
            if (Session["Message"] != null)
            {
                JqueryMsgBox(this.Page, false, "Export Successfully.", "Message", false);
                Session["Message"] = null;
            }
            EPayrollToken ePayrollToken = Session["EPayrollToken"] as EPayrollToken;

            txtCurrentDate.Text = System.DateTime.Now.ToString("dd/MM/yyyy");
            // The period label is the trimmed login year followed by the trimmed month, and
            // Process_GL later sends it as the Period query value.
            lblPeriod.Text = loginData.Year.Trim() + loginData.Month.Trim();

            XQuery = ePayrollToken.XQuery;
            UQuery = adtEmsGlobal.EmsGlobalQuery();
            year = loginData.Year.ToInt();
            Month = loginData.Month.ToInt();
            // FromDate and ToDate span the whole login year; the strings are day first, so the
            // conversion depends on a culture that reads dd/MM.
            FromDate = Convert.ToDateTime("01/01/" + year.ToString());
            ToDate = Convert.ToDateTime("31/12/" + year.ToString());

            lblQuerySelect.Text = string.IsNullOrEmpty(ePayrollToken.QueryCode) ? "ALL" : ePayrollToken.QueryCode;
            lblCompanySelect.Text = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
            // The lists are bound only on the first request; postbacks keep the user's selections
            // from view state.
            if (IsPostBack == false)
            {
                OpenDB();
                ddlEmployee_DataBind();
                CloseDB();
            }
        }
        //************************************************************************************************************************

        //************************************************************************************************************************
        // Populate ddlEmployee
        //************************************************************************************************************************
        void ddlEmployee_DataBind()
        {
            // Both lists get the same EMP_NO items, filtered by the two query strings, the year's
            // date range and the year; the caller's connection must still be open.
            Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlFromEmployee, FromDate, ToDate, true, year.ToString());
            Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlToEmployee, FromDate, ToDate, true, year.ToString());
            // Defaults to the widest range with the first and last items; an empty result gets a
            // blank entry in each list instead.
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            else
            {
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }
        }
        //************************************************************************************************************************

        //************************************************************************************************************************
        // Populate ddlPeriod
        //************************************************************************************************************************
        void ddlPeriod_DataBind()
        {
        }
        //************************************************************************************************************************

        //************************************************************************************************************************
        // To open connection for database
        //************************************************************************************************************************
        private void OpenDB()
        {
            // Each call replaces DbConn with a new connection built from the session database
            // token, and every OpenDB here is paired with CloseDB.
            DbConn = new DbConnect();
            DbConn.OpenConnection((DbToken)Session["DbToken"]);
        }
        //************************************************************************************************************************

        //************************************************************************************************************************
        // To close connection for database
        //************************************************************************************************************************
        private void CloseDB()
        {
            DbConn.CloseConnection();
        }
        protected void AuditTrail(string Process, string ProcessDesc, string OtherDesc, string NewValue)
        {
            DbToken DBtoken = (DbToken)Session["DbToken"];
            // PAYROLL_MAIN is built from the login period and cycle and the session database
            // token; its connection and transaction objects back the audit record.
            PAYROLL_MAIN PM = new PAYROLL_MAIN(Lorrerex.WebUtil.LoginSession.Period, Lorrerex.WebUtil.LoginSession.Cycle, DBtoken.Database, DBtoken.User, DBtoken.Id, DBtoken.Server);

            DbToken t = new DbToken();

            _AUDIT pr = new _AUDIT(PM.CONNECTIONS, PM.TRANSACTIONS);
            // A new audit row is added, filled and saved; FIELDNAME and OTHER_DESC both take
            // OtherDesc, and EMP_NO is empty because the entry is not tied to one employee.
            pr.AddNew();
            pr.TABLENAME = pr.TABLENAME;
            pr.FIELDNAME = OtherDesc;
            pr.OLD_VALUE = pr.OLD_VALUE;
            pr.NEW_VALUE = NewValue;
            pr.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
            pr.TRANSTAMP = DateTime.Now;
            pr.EMP_NO = string.Empty;
            pr.OP = Process;
            pr.OP_DESC = ProcessDesc;
            pr.OTHER_DESC = OtherDesc;
            // The entry is stamped with the login period and cycle, and with the user ID from the
            // payroll token.
            pr.PERIOD = Lorrerex.WebUtil.LoginSession.Period;
            pr.CYCLE = Lorrerex.WebUtil.LoginSession.Cycle;

            pr.Save();
            pr = null;
        }

        //************************************************************************************************************************
        // Button start click
        //************************************************************************************************************************
        protected void btnStart_Click(object sender, EventArgs e)
        {
            // Start clears SAP_Format and sets ExcelOnly to false; Preview sets ExcelOnly to true,
            // and SAP sets SAP_Format to true.
            Session["SAP_Format"] = null;
            Session["ExcelOnly"] = false;

            Process_GL();
            // Only Start writes this audit entry; Preview and SAP do not.
            AuditTrail("EXPORT", "Export to Oracle Database", "EXPORT ORACLE", "Export Oracle");
        }

        protected void btnStartPreview_Click(object sender, EventArgs e)
        {
            Session["SAP_Format"] = null;
            Session["ExcelOnly"] = true;

            Process_GL();
        }

        //************************************************************************************************************************
        // This routine is to process GL
        //************************************************************************************************************************
        void Process_GL()
        {
            string CODE = string.Empty;
            string flexi = string.Empty;
            string BonusPara = string.Empty;
            string Cycle = string.Empty;

            // One connection serves all three lookups: the GL code first, then the STATUS and CPF
            // parameters keyed by that code.
            OpenDB();
            glAdapter.GetCODE(ref DbConn, ref CODE);
            glAdapter.GLPara_GetParameter(ref DbConn, CODE, "STATUS", ref flexi);
            glAdapter.GLPara_GetParameter(ref DbConn, CODE, "CPF", ref BonusPara);
            CloseDB();

            // A STATUS of F gives the nine codes in the quoted ',' format and any other value
            // gives the comma format, matching GetCycle_ and GetCycle on the COND page.
            if (flexi.Trim() == "F") Cycle = "E','M','S','B','1','2','3','4','5";
            else Cycle = "E,M,S,B,1,2,3,4,5";

            // The employee range is stored in session before the redirect.
            GetFromToEmp_SQLStatement();

            //---STORE IN THE SESSION LATER USE AT GLREPORT.ASPX FOR CR POSTING DATE SELECTION FORMULA
            string postingDate = Convert.ToDateTime(txtPostingDate.Text).ToString("yyyy/MM/dd");
            // The posting date text is parsed and stored in session as yyyy/MM/dd.
            Session["PostingDate"] = postingDate;
            //---GET LAST DAY
            DateTime lastDayOfMonth = new DateTime(year, Month, DateTime.DaysInMonth(year, Month));
            // DaysInMonth supplies the month's last day, for example day 30 for month 4, and the
            // result is stored as yyyy/MM/dd.
            Session["LastDayOfMonth"] = lastDayOfMonth.ToString("yyyy/MM/dd");

            // Query values are appended as plain text: BonusPara and the period are trimmed, while
            // the fixed description and sort strings keep their spaces.
            Response.Redirect("GLReport.aspx?Cycle=" + Cycle + "&BonusPara=" + BonusPara.Trim() + "&Period=" + lblPeriod.Text.ToString().Trim() +
             "&CycleDescription=Full Month " + "&SortBy= Cost_Centre,GLCode " + "&ToExcel=0&MemoryRelease=false");
        }

        private void GetFromToEmp_SQLStatement()
        {
            //****************************************
            // To get From & To Employee SQL Statement
            //****************************************
            Session["FROMTOSQL"] = null;
            // The range is stored in two forms, one from SetFromToQuery and one from
            // SetFromTo_SP_Para, and each key is cleared before it is set.
            Session["FROMTOSQL"] = EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);

            //****************************************
            // To get From & To Employee Special Parameter
            //****************************************
            Session["FROMTOEMP"] = null;
            Session["FROMTOEMP"] = EMSGlobal.SetFromTo_SP_Para(ddlFromEmployee, ddlToEmployee);
        }
        //************************************************************************************************************************

        //************************************************************************************************************************
        // Button SAP click
        //************************************************************************************************************************
        protected void btnSAP_Click(object sender, EventArgs e)
        {

            // SAP sets SAP_Format to true and ExcelOnly to false, and it writes no audit entry.
            Session["SAP_Format"] = true;
            Session["ExcelOnly"] = false;
            Process_GL();

        }
        //************************************************************************************************************************

    }
}
