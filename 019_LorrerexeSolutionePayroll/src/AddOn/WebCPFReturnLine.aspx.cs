/*
 * Generates a CPF line text file for one chosen CPF account and period, and delivers it across two
 * requests. On first load the page builds the user query, then fills the account and period lists.
 * A progress-bar task copies the form inputs into string fields and runs
 * csWebCPFReturnLine.ProcessFile against the open database. It leaves the text in
 * Session["FileWriter"], and Session["ProcessTask"] marks whether any records came back. The next
 * postback's Page_Load reads these entries and either streams the file as a download or reports
 * that there is no data.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using System.Text;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.eSolution.Class;
using System.Web;
using Lorrerex.eSolution.ePayroll.StatutoryCodeService;
using EO.Web;
using Lorrerex.eSolution.ePayroll.StatutoryService;

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class WebCPFReturnLine : EPayrollBasePage
    {
        protected string CPF_TYPE = "";
        /// <summary>
        /// Generated file text. Page fields last only one request, so between the progress task and
        /// the download postback the text is carried in Session["FileWriter"].
        /// </summary>
        protected string FileWriter;
       
        protected string stacctype;
        protected string staccno;
        
        /// <summary>
        /// String forms of the form inputs, set by fillinvariable just before they are passed by
        /// position to ProcessFile. The commission factor and both interest values are always "0"
        /// here.
        /// </summary>
        protected string stWebNumAddFWLValue;
        protected string stWebNumCommFactorValue;
        protected string stWebNumInterestFWLValue;
        protected string stWebNumInterestCPFContValue;
        protected string stWebNumFWLLateValue;
        protected string stWebNumCPFLateValue;
        protected string stWebNumAdviseCodeValue;
        protected string stWebNumChestFactorValue;
        protected bool stisExcludeFWL;
        protected string stddlDateID;
        private StatutoryCodeBALClient statutorycodeBAL;
        private StatutoryBALClient statutoryBAL;
        /// <summary>
        /// Filter passed to the account lookup. It is assigned only on first load or in
        /// btnOpenSelection_Click, each time right before BindDropdownlistAcc reads it.
        /// </summary>
        private Query query;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Users flagged to hide wages are redirected first. Response.Redirect ends the
            // request, so the rest of Page_Load does not run for them.
            string stisWageHide = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            if (stisWageHide == "Y")
            {
                Response.Redirect("../Utility/HideWageTurnOn.aspx");
            }

            // Cleared on every request. pbProcessStatus_RunTask sets it again to the chosen period
            // text when a run starts.
            Session["period_selection"] = null;

            EPayrollToken objEPToken = Session["EPayrollToken"] as EPayrollToken;
            btnOpenSelection.Visible = false;
            // The selection dialog is wired only when the customization setting equals this fixed
            // string. With company code ALL the dialog is opened with no trigger control;
            // otherwise it is tied to btnOpenSelection.
            if (EPayrollSession.Customize_Company == "Put Company Code Here.")
            {
                btnOpenSelection.Visible = true;
                if ((EPayrollToken)Session["EPayrollToken"] != null)
                {
                    if (((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim().ToUpper() == "ALL")
                    {
                        JQueryDialogAppendIFrame("", "SELECTION", 600, 200, false, true, EPayrollBasePage.JQueryUIEffectShow.fade, EPayrollBasePage.JQueryUIEffectHide.fade, "../UserControls/ucDefaultSelection.aspx", false, "T");
                    }
                    else
                        JQueryDialogAppendIFrame(btnOpenSelection.ID, "SELECTION", 600, 200, false, true, EPayrollBasePage.JQueryUIEffectShow.fade, EPayrollBasePage.JQueryUIEffectHide.fade, "../UserControls/ucDefaultSelection.aspx", false, "T");
                
                }
            }

           objEPToken = Session["EPayrollToken"] as EPayrollToken;

            if (!IsPostBack)
            {
                // First load only: the chest factor defaults to 1. query must be built before
                // BindDropdownlistAcc, which passes it to the lookup service.
                WebNumChestFactor.Value = 1;
                query = new Query();
                query.UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
                query.XQuery = EPayrollSession.XQuery;

                BindDropdownlistAcc();
                PeriodDataBind();
            }
            else
            {
                // A missing session entry and an empty one both become "", so the checks below
                // treat them the same.
                FileWriter = (Session["FileWriter"] == null || string.IsNullOrEmpty(Session["FileWriter"].ToString())) ? "" : Session["FileWriter"].ToString().Trim();
                
                // The download needs both file text and the ProcessTask marker. The task sets the
                // marker only when at least one record was produced.
                if (!string.IsNullOrEmpty(FileWriter) && Session["ProcessTask"] != null && !string.IsNullOrEmpty(Session["ProcessTask"].ToString()))
                {
                    // Entity suffix taken from the bracketed part of the account text. For "12345
                    // [ABC]", "]" is dropped and splitting on "[" gives "12345 " and "ABC", so the
                    // suffix is "_ABC". Text without "[" gives no suffix. The hh in the timestamp
                    // format is a 12-hour hour.
                    string sEntity = ddlCpfAccount.SelectedItem.Text.Contains("[") ? "_" + ddlCpfAccount.SelectedItem.Text.Replace("]", "").Split('[')[1].Trim() : string.Empty;
                    if (EPayrollSession.ShowCPFEntity) txtFileName.Text = "CPFLINE_" + DateTime.Now.ToString("ddMMyyyyhhmmss") + sEntity + ".txt";
                    else txtFileName.Text = "CPFLINE_" + DateTime.Now.ToString("ddMMyyyyhhmmss") + ".txt";
                    // Both entries are cleared before writing, so a later postback does not send
                    // the same file again.
                    Session["FileWriter"] = "";
                    Session["ProcessTask"] = null;
                    Response.Clear();
                    Response.ClearContent();
                    Response.ClearHeaders();
                    // The value of the hidden TokenValue field goes back to the browser as the
                    // fileDownloadToken cookie with the file.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.ContentType = "text/plain";
                    Response.Charset = "UTF-8";
                    Response.ContentEncoding = Encoding.UTF8;
                    Response.AddHeader("content-disposition", "attachment;filename="+txtFileName.Text);
                    Response.Write(FileWriter);
                    // Response.End stops the page here, so no page markup is added after the file
                    // body.
                    Response.End();
                } else
                    if (!string.IsNullOrEmpty(FileWriter) && Session["ProcessTask"] == null)
                    {
                        Session["ProcessTask"] = null;
                        MsgBox.MsgPrompt(this.Page, "No CPF Line data for period " + ((Lorrerex.WebUtil.LoginToken)(HttpContext.Current.Session["LoginToken"])).Period.ToUpper());
                    }
            }

            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Fills ddlPeriod with one year's periods from Library.PeriodInAYear. The year is the
        /// first four characters of the login period when it has at least four, and the current
        /// year otherwise. For example, a login period starting "2024" lists 2024's periods.
        /// </summary>
        protected void PeriodDataBind()
        {
            string sCurrentPeriod = LoginSession.Period;
            List<string> period = new List<string>();
            Library lib = new Library();

            if (sCurrentPeriod != null && sCurrentPeriod.Trim().Length >= 4)
                period = lib.PeriodInAYear(Convert.ToInt32(sCurrentPeriod.Substring(0, 4)));
            else
                period = lib.PeriodInAYear(DateTime.Now.Year); ;
            ddlPeriod.DataSource = period;
            ddlPeriod.DataBind();

            // Selects the item equal to the trimmed login period. With no match, the list keeps
            // its default first selection.
            for (int index = 0; index < ddlPeriod.Items.Count; index++)
            {
                if (sCurrentPeriod != null && ddlPeriod.Items[index].Value == sCurrentPeriod.ToString().Trim())
                    ddlPeriod.SelectedIndex = index;

            }
        }
     
        /// <summary>
        /// Copies the control values into the string fields ProcessFile takes. The account passed
        /// on is the selected item's display text, not its value.
        /// </summary>
        protected void fillinvariable()
        {
            stacctype = "CPFACCNO";
            staccno = ddlCpfAccount.SelectedItem.Text.ToString();
            stWebNumAddFWLValue = Convert.ToString(WebNumAddFWL.Value);
            stWebNumCommFactorValue = "0";
            stWebNumInterestFWLValue = "0";
            stWebNumInterestCPFContValue = "0";
            stisExcludeFWL = chkExcludeFWL.Checked;
            stWebNumFWLLateValue = Convert.ToString(WebNumFWLLate.Value);
            stWebNumCPFLateValue = Convert.ToString(WebNumCPFLate.Value);
            stWebNumAdviseCodeValue = Convert.ToString(txtAdviceCode.Text);
            stWebNumChestFactorValue = Convert.ToString(WebNumChestFactor.Value);
            stddlDateID = ddlDateID.Text.ToString().TrimEnd();
        }

        /// <summary>
        /// Loads the CPFACCNO statutory values for the session country, narrowed to the session
        /// company under the customized setup, and binds them to ddlCpfAccount.
        /// </summary>
        protected void BindDropdownlistAcc()
        {
            statutorycodeBAL = new StatutoryCodeBALClient();
            List<Category> listTrans = new List<Category>();
            Country objTrans = new Country();
            objTrans.Code = EPayrollSession.Country;
            objTrans.Type = "CPFACCNO";
            if (EPayrollSession.Customize_Company == "Put Company Code Here.")
            {
                objTrans.CompanySelect = EPayrollSession.sCompanyCode;
            }
            AccessToken token = GetAccessToken();
            listTrans = statutorycodeBAL.LoadAllTransValueByCountry(objTrans, query, token);
            if (listTrans.Count > 0)
            {
                ddlCpfAccount.DataSource = listTrans;
                ddlCpfAccount.DataBind();
            }
            else
            {
                ddlCpfAccount.DataSource = null;
                ddlCpfAccount.DataBind();
            }
            // With two or more accounts, a blank-valued placeholder goes first so the user must
            // pick one. A single account stays selected. An empty list leaves SelectedValue as "",
            // which the run task rejects.
            if (listTrans.Count > 1)
            {
                ddlCpfAccount.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-PLEASE SELECT-", ""));
            }

        }
        /// <summary>
        /// Progress-bar task that produces the file text. It does not send the file; it leaves the
        /// text in session for the next postback's Page_Load.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, ProgressTaskEventArgs e)
        {
            if (ddlCpfAccount.SelectedValue == "")
            {
                MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Please select the CPF Account No.", false, null);
            }
            else
            {
                Session["period_selection"] = ddlPeriod.SelectedItem.Text;

                string stisWageHide = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
                if (stisWageHide == "Y")
                {
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(this, "You are not allowed to see the salary.");
                }
                else
                {
                    if (ddlCpfAccount.SelectedValue == "")
                    {
                        return;
                    }
                    
                        // This name is replaced by the timestamped name in Page_Load when the
                        // download is sent.
                        txtFileName.Text = "CPFLINE" + ddlCpfAccount.SelectedValue.TrimEnd() + ".txt";
                    string urlencodedfilename = txtFileName.Text;
                    urlencodedfilename = Server.UrlEncode(urlencodedfilename);
                    FileWriter = "";
                    

                    // Resets the bar to a 0–100 range. ProcessFile receives the bar and the event
                    // args, so it can report progress itself.
                    pbImportStatus.Value = 0;
                    pbImportStatus.Maximum = 100;
                    pbImportStatus.Minimum = 0;
                    e.UpdateProgress(0);

                    try
                    {
                        OpenDB();

                        csWebCPFReturnLine csProcess = new csWebCPFReturnLine();

                        fillinvariable();
                        
                        List<string> staacountno = new List<string>();
                        int noofrecord = 0;
                        FileWriter = csProcess.ProcessFile(this.DbConn, stacctype, staccno, stWebNumAddFWLValue, stWebNumCommFactorValue, stWebNumInterestFWLValue, stWebNumInterestCPFContValue, stWebNumFWLLateValue, stWebNumCPFLateValue, stWebNumAdviseCodeValue, stWebNumChestFactorValue, stddlDateID, stisExcludeFWL, "",pbImportStatus,e, ref staacountno, ref noofrecord);

                        // The marker is set only when ProcessFile counted records. On the next
                        // postback it decides between a download and the no-data message.
                        Session["ProcessTask"] = noofrecord > 0 ? "1" : null;
                        CloseDB();
                    }
                    finally
                    {
                    }

                    // Stores the text, even when empty, for Page_Load to pick up. The bar is then
                    // reported as finished.
                    Session.Add("FileWriter", "");
                    Session["FileWriter"] = FileWriter;
                    pbImportStatus.Value = 0;
                    pbImportStatus.Maximum = 100;
                    pbImportStatus.Minimum = 0;
                    e.UpdateProgress(100);

                    e = null;
                }
            }
        }

        /// <summary>
        /// Rebuilds query first, then rebinds accounts and periods so they reflect the company now
        /// held in the session.
        /// </summary>
        protected void btnOpenSelection_Click(object sender, EventArgs e)
        {
            query = new Query();
            query.UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
            query.XQuery = EPayrollSession.XQuery;
            BindDropdownlistAcc();
            PeriodDataBind();
        }
    }
}
