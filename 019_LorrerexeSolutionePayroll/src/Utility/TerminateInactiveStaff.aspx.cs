/*
 * Lists staff found by the inactive-staff lookup over a number of days the user enters, and
 * terminates the ones ticked in the grid. Page_Load reads period, cycle, month and year from the
 * session login token and writes a view audit on first load. The generate button loads matching
 * staff into gvInActiveStaff and saves the day count in a cookie. The terminate button only opens
 * a confirmation popup. Its confirm button updates each ticked employee's profile, termination,
 * career and employment records inside one database transaction, then reloads the grid. The print
 * button opens TerminationReport in a dialog.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.Solution.Shared;



namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class TerminateInactiveStaff : EPayrollBasePage
    {
        /// <summary>
        /// Audit writer, built fresh on each use from the connection and transaction that are open
        /// at that moment.
        /// </summary>
        private AUDIT auditmain;
        /// <summary>
        /// Filled by reference from GetInActiveStaff and bound to the grid; the terminate handlers
        /// read row data from the grid's DataKeys, not from this table.
        /// </summary>
        DataTable dtInactiveStaff = null;
        /// <summary>
        /// Retirement age of the row being terminated; as a field it keeps the last parsed value
        /// when a later ticked row has an empty RETIRE_AGE.
        /// </summary>
        int iRetiredAge = 0;
        /// <summary>
        /// User written to audit records; falls back to the login employee number when no e-payroll
        /// token supplies one.
        /// </summary>
        string epayrollUserID = string.Empty;
        string sCycle = string.Empty;
        string sPeriod = String.Empty;
        string userID = string.Empty;
        /// <summary>
        /// Month and year from the login token; GetAllInActiveStaff builds a first-of-month date
        /// from them.
        /// </summary>
        string month = string.Empty;
        string year = string.Empty;

        GlobalSetting_TORMENEX adtGkfc = new GlobalSetting_TORMENEX();
        EMSGlobal adtGlobal = new EMSGlobal();
        PayrollCore.Lib.Library lib = new PayrollCore.Lib.Library();
        EmployeeAdapter adtEmp = new EmployeeAdapter();
        /// <summary>
        /// Carries the last entered day count to the browser so a later first load can prefill
        /// txtInactiveBy.
        /// </summary>
        HttpCookie mycookie = new HttpCookie("InactiveDays");

        protected static string MsgBoxTitel = "TERMINATE INACTIVE STAFF";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Both tokens are optional here; any value they do not supply stays an empty string.
            if (Session["LoginToken"] != null)
            {
                sPeriod = ((LoginToken)Session["LoginToken"]).Period;
                sCycle = ((LoginToken)Session["LoginToken"]).Cycle;
                userID = ((LoginToken)Session["LoginToken"]).EmpNo;
                month = ((LoginToken)Session["LoginToken"]).Month;
                year = ((LoginToken)Session["LoginToken"]).Year;
            }
            if (Session["EPayrollToken"] != null)
            {
                epayrollUserID = ((EPayrollToken)Session["EPayrollToken"]).SUserId;
            }

            if (string.IsNullOrEmpty(epayrollUserID))
            {
                epayrollUserID = userID;
            }

            // First load starts with an empty grid, so the header checkbox is disabled and
            // Terminate stays off until a list is generated.
            if (!IsPostBack)
            {
                gvInActiveStaff.DataSource = null;
                gvInActiveStaff.DataBind();

                if (gvInActiveStaff.Rows.Count == 0)
                {
                    chkHDelete.Disabled = true;
                }
                else
                {
                    chkHDelete.Disabled = false;
                    chkHDelete.Checked = true;
                }

                if (Request.Cookies["InactiveDays"] != null)
                    txtInactiveBy.Text = Request.Cookies["InactiveDays"].Value;

                // The connection is opened only for the view audit and closed right after it.
                OpenDB();

                auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
                auditmain.Generate("EMP_PROS,EMPLOYMT,EMPLOYEE,TERMINATION", "TERMINATE INACTIVE STAFF", "", "", epayrollUserID, DateTime.Now, "", "VIEW", "TERMINATE INACTIVE STAFF Log in", "", sPeriod, sCycle);
                CloseDB();
                btnTerminate.Enabled = false;
            }

            HideSelectColumn(); 
        }
        /// <summary>
        /// Hides the sixth column on every request. With declared columns the column itself is
        /// hidden; otherwise the cell at index 5 is hidden in the header and in each row.
        /// RowDataBound still reads lblDepDesc from that hidden cell for its tooltip.
        /// </summary>
        private void HideSelectColumn()
        {
            if (gvInActiveStaff.Columns.Count > 0)
            {
                gvInActiveStaff.Columns[5].Visible = false;
            }
            else
            {
                gvInActiveStaff.HeaderRow.Cells[5].Visible = false;
                foreach (GridViewRow gvr in gvInActiveStaff.Rows)
                {
                    gvr.Cells[5].Visible = false;
                }
            }
        }

        /// <summary>
        /// Turns the day count into whole months and loads matching staff. It needs a connection
        /// opened by the caller, and closes it itself only when the lookup fails. With IsCheckAll
        /// the header box and every row box are ticked; without it, as after a completed
        /// termination, the boxes stay unticked.
        /// </summary>
        protected void GetAllInActiveStaff(bool IsCheckAll)
        {
            Int16 iday = 0;
            int itargetAge = 0;
            if (!string.IsNullOrEmpty(txtInactiveBy.Text))
            {
                // Convert.ToInt16 throws on text that is not a whole number in the Int16 range.
                iday = Convert.ToInt16(txtInactiveBy.Text); 
                // Days are floored to months with a minimum of one: 95 days gives 3, 59 gives 1
                // and 20 gives 1.
                if (iday >= 30)
                    itargetAge = (iday / 30);
                else
                    itargetAge = 1; 
            }
           
            DateTime dtNewDate;
            // An empty or zero entry leaves iday at 0 and stops here with a prompt.
            if (iday != 0)
            {
                // Parses "01/month/year" in the current culture and steps back itargetAge months.
                dtNewDate = Convert.ToDateTime("01/" + month + "/" + year).AddMonths(-itargetAge);
            }
            else
            {
                MsgBox.ErrPrompt(Page,"Days Required. Date must not Zero.");
                return;
            }
            // The lookup takes the login period and the month count; its rows come back through
            // dtInactiveStaff.
            bool blnPass = adtGkfc.GetInActiveStaff(ref DbConn, sPeriod, itargetAge, ref dtInactiveStaff);
            if (!blnPass)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
            }
            else
            {
                if (dtInactiveStaff != null)
                {
                    gvInActiveStaff.DataSource = dtInactiveStaff;
                    gvInActiveStaff.DataBind();

                    // An empty result disables the header box and Terminate; any rows enable
                    // Terminate.
                    if (gvInActiveStaff.Rows.Count == 0)
                    {
                        chkHDelete.Disabled = true;
                        btnTerminate.Enabled = false;
                    }
                    else
                    {
                        btnTerminate.Enabled = true;
                    }

                    if (IsCheckAll)
                    {
                        chkHDelete.Disabled = false;
                        chkHDelete.Checked = true;
                        for (int i = 0; i < gvInActiveStaff.Rows.Count; i++)
                        {
                            HtmlInputCheckBox chkbox = (HtmlInputCheckBox)(gvInActiveStaff.Rows[i].FindControl("chkIDelete"));
                            chkbox.Checked = true;
                        }
                    }
                }
                lblEmpCount.Text = gvInActiveStaff.Rows.Count.ToString();
            }
        }

        /// <summary>
        /// Wraps the lookup in its own open and close, then stores the trimmed day count in the
        /// InactiveDays cookie for one year.
        /// </summary>
        protected void btnGenerateInActiveStaff_Onclick(object sender, EventArgs e)
        {
            OpenDB();
            GetAllInActiveStaff(true);
            CloseDB();
            mycookie.Value = txtInactiveBy.Text.Trim();
            mycookie.Expires = DateTime.Now.AddYears(1);
            // The cookie is marked Secure only when forms authentication requires SSL and this
            // request came over HTTPS.
            if (FormsAuthentication.RequireSSL && Request.IsSecureConnection)
            {
                mycookie.Secure = true;
            }
            Response.AppendCookie(mycookie);
        }

        /// <summary>
        /// Gives column 3 a hover highlight and uses the department description from the label in
        /// hidden column 5 as its tooltip.
        /// </summary>
        protected void gvInActiveStaff_RowDataBound(object sender, GridViewRowEventArgs e)
        {

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                e.Row.Cells[3].Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                e.Row.Cells[3].Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                Label lblDepDesc = (Label)e.Row.Cells[5].FindControl("lblDepDesc");
                e.Row.Cells[3].ToolTip = lblDepDesc.Text.Trim();
            }
        }
        /// <summary>
        /// Opens the confirmation popup as soon as one ticked row is found; no data changes here.
        /// </summary>
        protected void btnTerminate_Click(object sender, EventArgs e)
        {
            HtmlInputCheckBox chkbox = new HtmlInputCheckBox();
            for (int i = 0; i < gvInActiveStaff.Rows.Count; i++)
            {
                chkbox = (HtmlInputCheckBox)(gvInActiveStaff.Rows[i].FindControl("chkIDelete"));

                if (chkbox.Checked == true)
                {
                    mpePopup.Show();
                    return;
                }
            }
            // Reached when no row is ticked. With an empty grid, chkbox is still the new unchecked
            // instance, so the prompt also shows then.
            if (chkbox.Checked == false)
            {
                JqueryMsgBox(Page, false, "Please select the terminate employee.", MsgBoxTitel, false);
            }

        }
        /// <summary>
        /// Terminates every ticked row inside one transaction, using the txtTerminationDate text as
        /// the date for every record. Any failing step for any employee rolls back all rows done so
        /// far, shows the error and returns. Only when every row succeeds is the work committed.
        /// </summary>
        protected void btnConfirmTerminate_Click(object sender, EventArgs e)
        {
            bool blnPass = false;
            string sTerminateDate = txtTerminationDate.Text;
            DateTime dRetirementDate = DateTime.Now;
            DateTime dAgeRemarkDate = DateTime.Now;
            
            OpenDB();
            DbConn.TransBegin();
            
            for (int i = 0; i < gvInActiveStaff.Rows.Count; i++)
            {
                 // Identify the Checkbox   
                HtmlInputCheckBox chkbox = (HtmlInputCheckBox)(gvInActiveStaff.Rows[i].FindControl("chkIDelete"));
                if (chkbox.Checked)
                {
                    // RETIRE_AGE, HIRED_DATE and DOB are read from DataKeys, so the grid markup
                    // must list them as data key names or this lookup throws.
                    string iretireage =gvInActiveStaff.DataKeys[i]["RETIRE_AGE"].ToString();
                    if (!string.IsNullOrEmpty(iretireage))
                    {
                        iRetiredAge = Convert.ToInt16(iretireage);
                    }

                    string shireddate = gvInActiveStaff.DataKeys[i]["HIRED_DATE"].ToString();
                    string sdob =  gvInActiveStaff.DataKeys[i]["DOB"].ToString();
                    
                    // chkbox.Value is the employee number, used as the key for every update in
                    // this row.
                    blnPass = UpdateEmployee(chkbox.Value, sdob, iRetiredAge, shireddate, sTerminateDate);
                    if (!blnPass)
                    {
                        MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        CloseDB();
                        return;
                    }

                    //for Resign
                    blnPass = adtGlobal.AddResignRecordInCareer(ref DbConn, true, chkbox.Value, 0, sTerminateDate, "PURGE");
                    if (!blnPass)
                    {
                        MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        CloseDB();
                        return;
                    }
                    blnPass = adtGlobal.AddResignRecordEmloyment(ref DbConn, true, chkbox.Value, sTerminateDate, "TD", true);
                    if (!blnPass)
                    {
                        MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        CloseDB();
                        return;
                    }

                }
            }
            DbConn.TransCommit();
            lblSuccessMsg.Text = "Terminate process completed.";
            JqueryMsgBox(Page, true, lblSuccessMsg.Text, MsgBoxTitel, false);
            // Refreshes the list with boxes unticked on the still-open connection, then closes it.
            GetAllInActiveStaff(false);
            CloseDB();
        }
        /// <summary>
        /// Derives retirement date, service length and age. Then it updates the profile row for
        /// EMP_NO, writes an audit entry and inserts a termination row, all on the caller's
        /// transaction. A failed step shows the error, rolls back and closes the connection before
        /// returning false. An exception only shows its text and returns false, which leads the
        /// caller to roll back.
        /// </summary>
        protected bool UpdateEmployee(string sempNo, string sdob, int iretiredage, string shireddate, string sTerminateDate)
        {
            bool res = false;
            try
            {
                DateTime dRetirementDate = DateTime.Now;
                string sServiceYear = string.Empty;
                int iAge = 0;
                res = GetEmployeeData(sempNo, sdob, iretiredage, shireddate, sTerminateDate, ref dRetirementDate, ref sServiceYear, ref iAge);
                if (!res)
                {
                    DbConn.TransRollback();
                    CloseDB();
                    return res;
                }

                Dictionary<string, object> whereEmpNO = new Dictionary<string, object>();
                whereEmpNO.Add("EMP_NO", sempNo);

                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("REASON_TERMINATE_CODE", "PURGE");
                data.Add("NOTICE_PRD", 0);
                data.Add("NOTICE_BY", "D");
                // The date text is converted here and again below; text that does not parse throws
                // and ends in the catch.
                data.Add("TERMINATION_DATE", Convert.ToDateTime(sTerminateDate));
                data.Add("RETIRE_AGE_DATE", Convert.ToDateTime(dRetirementDate));
                data.Add("LAST_PAYMENT_DATE", Convert.ToDateTime(sTerminateDate));
                data.Add("AGE", iAge);
                data.Add("TERMINATION_STATUS", "TD");

                res = adtEmp.UpdateEmpProfile(ref DbConn, true, data, whereEmpNO);
                if (!res)
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return res;
                }

                Dictionary<string, object> dtTermination = new Dictionary<string, object>();
                dtTermination.Add("NOTICE_PRD", 0);
                dtTermination.Add("TENDER_DATE", Convert.ToDateTime(sTerminateDate));
                dtTermination.Add("IS_WITHDRAWN", "F");
                dtTermination.Add("IS_REEMPLOYMENT", "F");
                // A new termination is recorded as not withdrawn and not a re-employment, with no
                // withdrawn date.
                dtTermination.Add("WITHDRAWN_DATE", DBNull.Value);
                dtTermination.Add("TENDER_TYPE", "D");
                dtTermination.Add("REASON_TERMINATE_CODE", "PURGE");
                dtTermination.Add("TERMINATION_DATE", Convert.ToDateTime(sTerminateDate));
                dtTermination.Add("LAST_PAYMENT_DATE", Convert.ToDateTime(sTerminateDate));
                dtTermination.Add("SERVICE_YEAR", sServiceYear);
                dtTermination.Add("AGE", iAge);
                dtTermination.Add("EMP_NO", sempNo);
                dtTermination.Add("PERIOD", sPeriod);

                auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
                // The audit entry is written on the open transaction before the termination
                // insert.
                auditmain.Generate("TERMINATION", "TERMINATION_DATE", "", Convert.ToDateTime(sTerminateDate).ToString("yyyy-MM-dd"), epayrollUserID, DateTime.Now, sempNo, "PURGE", "TERMINATE INACTIVE STAFF", "TERMINATION", sPeriod, sCycle);
                auditmain = null;

                res = adtEmp.InsertTermination(ref DbConn, true, dtTermination);
                if (!res)
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return res;
                }
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(Page, ex.ToString());
                return res;
            }
            res = true;
            return res;
        }
        /// <summary>
        /// Fills the three ref outputs from the date strings; a null or empty date leaves its
        /// outputs as the caller set them. Any parse error shows the exception text and returns
        /// false.
        /// </summary>
        protected bool GetEmployeeData(string EmpNO, string dob, int iRetiredAge, string dHiredDate, string sResignDate, ref DateTime dRetirementDate, ref string sServiceYear, ref int iAge)
        {
            DateTime dtHiredDate;
            bool res = false;

            try
            {
                if (!string.IsNullOrEmpty(dob))
                {
                    dtHiredDate = Convert.ToDateTime(dob);
                    // Retirement falls on the birthday at the retirement age: born 1970-05-10 with
                    // age 60 gives 2030-05-10.
                    dRetirementDate = Convert.ToDateTime(dtHiredDate.AddYears(iRetiredAge));
                    int birth = dtHiredDate.Year;
                    int resigndate = Convert.ToDateTime(sResignDate).Year;
                    // Age counts calendar years only: born 1980-12-31 and terminated 2020-01-01
                    // gives 40.
                    iAge = resigndate - birth;
                }
                if (!string.IsNullOrEmpty(dHiredDate))
                {
                    DateTime dtHiredyear = Convert.ToDateTime(dHiredDate);
                    DateTime dtRiseignDate = Convert.ToDateTime(sResignDate);
                    int monthdiff = lib.monthDifference(dtRiseignDate, dtHiredyear);
                    // The remainder, held in year, is the month part and the quotient, held in
                    // month, is the year part: 27 months yields "2 Year - 3 Month".
                    int year = monthdiff % 12;
                    int month = monthdiff / 12;

                    sServiceYear = month.ToString() + " Year - " + year.ToString() + " Month";
                }
            }
            catch (Exception err)
            {
                MsgBox.ErrPrompt(Page, err.ToString());
                return res;
            }

            return res = true;
        }
        /// <summary>
        /// Passes the chosen sort field and direction to TerminationReport, shown in an 800 by 600
        /// dialog.
        /// </summary>
        protected void btnPrint_Click(object sender, EventArgs e)
        {
            string url = "TerminationReport.aspx?sortby=" + ddlSortBy.SelectedValue + "&sorting=" + rdoOrdering.SelectedValue;
            ShowDialogPopup(Page, url, true, true, true, true, true, 800, 600);
        }
    }
}
