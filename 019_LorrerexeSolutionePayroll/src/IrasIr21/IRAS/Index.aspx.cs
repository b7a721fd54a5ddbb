/*
 * Lists the user-defined IRAS records for the assessment year and lets the user open, add or
 * delete them per employee. The record types are appendix 8A original or amendment, 8B share
 * option, IR8S modification, and IR8A adjustment original or amendment. Page_Load fills the shared
 * CommonClass item from login and payroll session values and picks the record type. That type
 * comes from the "param" query string, which the session flags appendix_type and
 * ir8a_adjustment_type can override. On first load it binds the company dropdown and the employee
 * grid. Edit and add handlers set those flags and redirect with employee, batch and company in the
 * query string; delete and both dropdown handlers rebuild item from the dropdowns and rebind
 * through BindEmployee between OpenDB and CloseDB.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Infragistics.WebUI.UltraWebTab;
using System.Collections;
using Lorrerex.WebUtil;


namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class FormIndex : EPayrollBasePage
    {
        /// <summary>
        /// Parameter object passed to every adapter call; a new page instance is made per request,
        /// so Page_Load must refill it before any event handler reads it.
        /// </summary>
        CommonClass item = new CommonClass();

        /// <summary>
        /// Returns the "IRAS.BATCH" session value as text, or an empty string when the key is
        /// missing or holds an empty value.
        /// </summary>
        private string SESSION_BATCH
        {
            get
            {
                if (Session["IRAS.BATCH"] != null && Session["IRAS.BATCH"].ToString() != string.Empty)
                {
                    return Session["IRAS.BATCH"].ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Company last picked in ddlCompanyCodeByRcbNo, as saved by its change handler; empty when
        /// never set. On first load it is used to reselect that company.
        /// </summary>
        private string SESSION_SelectedCompanyCode
        {
            get
            {
                if (Session["IRAS.SelectedCompanyCode"] != null && Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty)
                {
                    return Session["IRAS.SelectedCompanyCode"].ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Page load event - system check and initialize control.
        /// </summary>
        /// <param name="sender">The object sender.</param>
        /// <param name="e">The Event Args e.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            string sParam = string.Empty;
            Session["success_year_off_assessment"] = null;

            item.sYear                  = LoginSession.Year;
            // The IRAS year is the login year plus one, e.g. login year N gives N+1.
            // Convert.ToInt16 throws if the session year is not numeric.
            item.iIrasYear              = Convert.ToInt16 (LoginSession.Year) + 1 ;
            item.sEmpNo                 = LoginSession.EmpNo;
            item.sCycle                 = LoginSession.Cycle;
            item.sPeriod                = LoginSession.Period;
            // The year range is parsed from day-first text ("01/01/" and "31/12/" plus the year).
            // Convert.ToDateTime uses the current culture, so this only parses where that culture
            // reads day before month.
            item.dFromDate              = Convert.ToDateTime ("01/01/" + item.sYear);
            item.dToDate                = Convert.ToDateTime("31/12/" + item.sYear);
            // Periods are year plus two-digit month, e.g. "N01" to "N12". The last-year pair uses
            // year minus one.
            item.sFromPeriod            = item.sYear + "01";
            item.sToPeriod              = item.sYear + "12";
            item.sFromLastPeriod        = (Convert.ToInt16(item.sYear)-1).ToString() + "01";
            item.sToLastPeriod          = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
            item.sCompanyCode           = EPayrollSession.sCompanyCode;    
            item.sXquery                = EPayrollSession.XQuery;    
            item.sUquery                = EMSGlobal.UserQuery();

            lblUserID.Text              = EPayrollSession.sUserId;   //Get Session from EPayrollSession.
            lblCompany.Text             = EPayrollSession.sCompanyCode;   //Get Session from EPayrollSession.
            item.sCountryName           = EPayrollSession.Country;
            // Only the session value "1" turns on the MCO behaviour; any other value, including
            // empty, leaves it off.
            item.IsMcoVersion           = EPayrollSession.IsMcoVersion == "1" ? true : false;  
            lblCompReg.Visible = false;
            lblCompanyRegistration.Visible = false;
            // The registration label is shown only for MCO with company "ALL". Otherwise the
            // company dropdown is hidden, but it is still filled later with the single session
            // company so the handlers can read SelectedValue.
            if (item.IsMcoVersion && item.sCompanyCode == "ALL")
            {
                lblCompReg.Visible = true;
                lblCompanyRegistration.Visible = true;
                lblCompanyRegistration.Text = EPayrollSession.CompanyRegistrationNumber;
            }
            else
            {
                lblCompanyCode.Visible = false;
                ddlCompanyCodeByRcbNo.Visible = false;
            }
            


            if (EPayrollSession.QueryCode ==string.Empty)
            {
                lblQuerySelection.Text      = "All";   //Get Session from EPayrollSession.
            }
            else
            {
                lblQuerySelection.Text      = EPayrollSession.QueryCode;   //Get Session from EPayrollSession.
            }
            // Header shows the IRAS year (login year + 1) and the assessment year (login year).
            lblIrasYear.Text = (Convert.ToInt16(LoginSession.Year) + 1).ToString() + " ";
            lblAssementYear.Text =" "+ LoginSession.Year + " " ;

            Session["add_new_emp_no"] = null;
            // Both flags are set to empty when absent so the ToString calls in the param branch
            // never run on null.
            if (Session["appendix_type"] == null)
            {
                Session["appendix_type"] = string.Empty;
            }

            if (Session["ir8a_adjustment_type"] == null)
            {
                Session["ir8a_adjustment_type"] = string.Empty;
            }

            string sMain = "";
            // bikmain=Y and Ir8aMain=Y clear their flag, so entering from the menu does not reuse
            // a record type left by an earlier edit.
            if (Request.QueryString["bikmain"] != null)
            {
                sMain = Request.QueryString["bikmain"].ToString();
            }

            string sm = string.Empty;
            if (Request.QueryString["Ir8aMain"] != null)
            {
                sm = Request.QueryString["Ir8aMain"].ToString();
            }

            if (sMain == "Y")
            {
                Session["appendix_type"] = "";
            }

            if (sm == "Y")
            {
                Session["ir8a_adjustment_type"] = "";
            }
            // Only with a "param" value is the type dropdown hidden and the type forced. Without
            // it, sParam stays empty, the dropdown stays visible, and first load defaults to A8A.
            if (Request.QueryString["param"] != null)
            {
                btnDownload.Visible = false;

                sParam = Request.QueryString["param"].ToString();
                this.ddlControlType.Visible = false;

                // A8B and A8S clear both flags, so the flag checks below cannot replace these
                // types.
                if (sParam == "A8B")
                {
                    legnedEntry.InnerText = "Share Option - Appendix 8B";
                    Session["appendix_type"] = string.Empty;
                    Session["ir8a_adjustment_type"] = string.Empty;
                    btnDownload.Visible = true;
                    btnDownload.ToolTip = "Download share option Template.";

                }
                if (sParam == "A8S")
                {
                    legnedEntry.InnerText = "Modify 8S";
                    Session["appendix_type"] = string.Empty;
                    Session["ir8a_adjustment_type"] = string.Empty;
                }
                

                //special handling due to Original & Amendment being at the same page
                if (Session["ir8a_adjustment_type"].ToString() == "O")
                {
                    sParam = "ADJ_O";
                }
                if (Session["ir8a_adjustment_type"].ToString() == "A")
                {
                    sParam = "ADJ_A";
                }

                if (Session["appendix_type"].ToString() == "O")
                {
                    sParam = "A8A";
                }
                if (Session["appendix_type"].ToString() == "A")
                {
                    btnDownload.Visible = true;
                    sParam = "A8A_Amend";
                }

                // Each branch clears the other flag family so only one flag survives to the next
                // request.
                if (sParam == "A8A")
                {
                    btnDownload.Visible = true;
                    legnedEntry.InnerText = "Value In Kind - Appendix 8A";
                    Session["ir8a_adjustment_type"] = string.Empty;
                }

                if (sParam == "A8A_Amend")
                {
                    legnedEntry.InnerText = "Value In Kind Amendment - Appendix 8A";
                    Session["ir8a_adjustment_type"] = string.Empty;
                }

                if (sParam == "ADJ_O")
                {
                    legnedEntry.InnerText = "IR8A Original";
                    Session["appendix_type"] = string.Empty;
                }

                if (sParam == "ADJ_A")
                {
                    legnedEntry.InnerText = "IR8A Amendment";
                    Session["appendix_type"] = string.Empty;
                }

                // The chosen type drives the hidden dropdown, which the event handlers read on
                // postback.
                this.ddlControlType.SelectedValue = sParam;
                item.UDRecordType = ddlControlType.SelectedValue;
                Session["IRAS.EDIT_EMP_NO"] = null;                 
            }

            //Skip access if wage query is Hidden
            if (EPayrollSession.sIsWageHIde == "Y")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Info, "You do not have access to view due to Hide Wage Query.");
                btnAddNew.Enabled = false;
            }

            // Runs on first load only; postbacks rely on view state for the dropdowns and the
            // grid.
            if (!IsPostBack)
            {
                OpenDB();

                // Company name and ROC number are stored in ViewState only for A8B under MCO.
                // BindEmployee later reads "rocno" from ViewState into sRCBNo.
                if (sParam == "A8B" && item.IsMcoVersion)
                {
                    GetCompanyInfo();
                }

                // An empty sParam, from no query string, means A8A.
                item.UDRecordType = sParam == string.Empty ? "A8A" : sParam;

                if (item.IsMcoVersion && item.sCompanyCode == "ALL")
                {                    
                    DataTable dtCompany = new DataTable();
                    CommonAdapter ada = new CommonAdapter();
                    // Loads every company sharing the session registration number. On failure it
                    // shows the error and returns before binding the grid.
                    if (!ada.LoadCompanyByUEN(ref DbConn, false, ref dtCompany, EPayrollSession.CompanyRegistrationNumber))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }

                    if (dtCompany.Rows.Count > 0)
                    {

                        // DESC_CODE is a computed column of the second column, " [", the first
                        // column and "]", e.g. name "Alpha" and code "A1" give "Alpha [A1]". The
                        // sort is set on DefaultView, which is what a bound DataTable exposes.
                        dtCompany.Columns.Add("DESC_CODE").Expression = dtCompany.Columns[1].ColumnName + "+' ['+" + dtCompany.Columns[0].ColumnName + "+']'";
                        dtCompany.DefaultView.Sort = dtCompany.Columns[1].ColumnName + " ASC";
                    }

                    ddlCompanyCodeByRcbNo.DataSource = dtCompany;
                    ddlCompanyCodeByRcbNo.DataBind();

                    // Reselects the saved company if it is still in the list, else the first item.
                    // In both paths item.sCompanyCode takes the dropdown value before the grid is
                    // bound.
                    if (SESSION_SelectedCompanyCode != string.Empty)
                    {
                        if (ddlCompanyCodeByRcbNo.Items.FindByValue(SESSION_SelectedCompanyCode) != null)
                        {
                            ddlCompanyCodeByRcbNo.SelectedValue = SESSION_SelectedCompanyCode;
                        }
                        else
                        {
                            ddlCompanyCodeByRcbNo.SelectedIndex = 0;
                        }

                        item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
                    }
                    else
                    {
                        item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
                    }
                }
                else {
                    // Outside the MCO "ALL" case the dropdown holds just the current company, so
                    // SelectedValue equals EPayrollSession's company in later handlers.
                    ddlCompanyCodeByRcbNo.Items.Insert(0, new ListItem(item.sCompanyCode, item.sCompanyCode));
                    ddlCompanyCodeByRcbNo.SelectedIndex = 0;
                }

                BindEmployee(item);
                

                CloseDB();
            }


            

            // Registered on every request, including postbacks.
            JqueryConfirmDialog(85);
               
        }

        /// <summary>
        /// Looks up company name and ROC number by item's company code and country and keeps both
        /// in ViewState so they survive postbacks. Returns false after showing the adapter error;
        /// on success it also sets sRCBNo to the session registration number.
        /// </summary>
        private bool GetCompanyInfo()
        {
            ShareOptionAdapter adapter = new ShareOptionAdapter();
            string sCompName = string.Empty;
            string sroc = string.Empty;
            if (!adapter.GetCompanyNameAndROCNoByCode(ref DbConn, false, item.sCompanyCode, item.sCountryName, ref sCompName, ref sroc))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return false;
            }

            ViewState["companyname"] = sCompName;
            ViewState["rocno"] = sroc;

            item.sCompanyName = sCompName;
            item.sRCBNo = EPayrollSession.CompanyRegistrationNumber;

            return true;
        }


        #region "Function"

        /// <summary>
        /// Bind employee list into Grid
        /// </summary>
        protected void BindEmployee(CommonClass item)
        {
             // A ViewState ROC number, set by GetCompanyInfo earlier for this page, replaces
             // whatever sRCBNo item holds.
             if (ViewState["rocno"] != null)
             {
                 item.sRCBNo = ViewState["rocno"].ToString();
             }


            CommonAdapter adpem = new CommonAdapter();
            DataTable dtRetrieveRecord = new DataTable();
            // Needs an open DbConn; every caller wraps this in OpenDB and CloseDB. An adapter
            // failure throws with the connection's error text instead of showing a message.
            if (!adpem.GetUserDefineRecord(ref DbConn, false, item, ref dtRetrieveRecord))
            {
                throw new Exception(DbConn.ErrMsg);
            }

            gvMain.DataSource = dtRetrieveRecord;
            gvMain.DataBind();
        }

        #endregion
        #region "gvMain Event"
        /// <summary>
        /// Call when data row render
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gvMain_RowCreated(object sender, GridViewRowEventArgs e)
        {
            // Only data rows get click handlers. The client function receives the row index, and
            // that index matches the checkbox order registered in gvMain_PreRender.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                CheckBox chkSelect = ((CheckBox)e.Row.FindControl("chkSelectMain")) as CheckBox;

                e.Row.Attributes.Add("onmouseover", "this.style.cursor='pointer';");
                e.Row.Attributes.Add("onclick", "OnRowSelectCheckMain(" + e.Row.RowIndex + ")");
                chkSelect.Attributes.Add("onclick", "OnRowSelectCheckMain(" + e.Row.RowIndex + ")");
            }

        }

        /// <summary>
        /// Call when pre render
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gvMain_PreRender(object sender, EventArgs e)
        {
            // Builds the client array "chkSelectMain" from each row's checkbox client ID in row
            // order, so position i in the array is the checkbox of row i.
            ClientScriptManager key = Page.ClientScript;
            foreach (GridViewRow row in gvMain.Rows)
            {
                CheckBox chkSelect = (CheckBox)row.FindControl("chkSelectMain");
                key.RegisterArrayDeclaration("chkSelectMain", "'" + chkSelect.ClientID + "'");
            }

        }

        #endregion


        #region btnEdit_Click
        /// <summary>
        /// To Request URL requested by link button to open related page
        /// Pass EmployeeID, Control Type and Batch to request page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnEdit_Click(object sender, EventArgs e)
        {
            // Both flags are cleared first. Only the A8A and ADJ branches set them again, so
            // opening A8B or A8S leaves no flag for the return trip.
            Session["appendix_type"] = null;
            Session["ir8a_adjustment_type"] = null;
            Button btn = sender as Button;
            GridViewRow gvr = (GridViewRow)btn.NamingContainer;
            // The grid data key EMP_NO goes into the URL, while the button text goes into session
            // "IRAS.EMP_NO". Response.Redirect ends the request, so at most one branch runs.
            string sCode = ((IDictionary)gvMain.DataKeys[gvr.RowIndex].Values)["EMP_NO"].ToString();
            if (ddlControlType.SelectedValue == "A8A")
            {
                Session["appendix_type"] = "O";
                Session["IRAS.EMP_NO"] = btn.Text.Trim();
                Session["IRAS.BATCH"] = "O";
                
                // Batch "O" marks the original record; the target page also gets the company
                // chosen in the dropdown.
                Response.Redirect(string.Format("IRAS_AdditionalRec.aspx?Edit_EmpNo={0}&batch={1}&ComCode={2}", Server.UrlEncode(sCode), Server.UrlEncode("O"), Server.UrlEncode(ddlCompanyCodeByRcbNo.SelectedValue)));
            }
            if (ddlControlType.SelectedValue == "A8A_Amend")
            {
                Session["appendix_type"] = "A";
                Session["IRAS.EMP_NO"] = btn.Text.Trim();
                Session["IRAS.BATCH"] = "A";
                Response.Redirect(string.Format("IRAS_AdditionalRec.aspx?Edit_EmpNo={0}&batch={1}&ComCode={2}", Server.UrlEncode(sCode), Server.UrlEncode("A"), Server.UrlEncode(ddlCompanyCodeByRcbNo.SelectedValue)));
            }
            if (ddlControlType.SelectedValue == "A8B")
            {
                Session["IRAS.EMP_NO"] = btn.Text.Trim();
                Response.Redirect("IRAS_ShareOption.aspx?Edit_EmpNo=" + HttpContext.Current.Server.UrlEncode(sCode) + "&ComCode=" + Server.UrlEncode(ddlCompanyCodeByRcbNo.SelectedValue));
            }

            if (ddlControlType.SelectedValue == "A8S")
            {
                Session["IRAS.EMP_NO"] = btn.Text.Trim();
                Response.Redirect("IRAS_ModifyIR8S.aspx?Edit_EmpNo=" + HttpContext.Current.Server.UrlEncode(sCode) + "&ComCode=" + Server.UrlEncode(ddlCompanyCodeByRcbNo.SelectedValue));
            }

            if (ddlControlType.SelectedValue == "ADJ_O")
            {
                Session["ir8a_adjustment_type"] = "O";
                Session["IRAS.EMP_NO"] = btn.Text.Trim();
                Session["IRAS.BATCH"] = "O";
                Response.Redirect(string.Format("IRAS_IR8AAdjustment.aspx?Edit_EmpNo={0}&batch={1}&ComCode={2}", Server.UrlEncode(sCode), Server.UrlEncode("O"), Server.UrlEncode(ddlCompanyCodeByRcbNo.SelectedValue)));
            }
            if (ddlControlType.SelectedValue == "ADJ_A")
            {
                Session["ir8a_adjustment_type"] = "A";
                Session["IRAS.EMP_NO"] = btn.Text.Trim();
                Session["IRAS.BATCH"] = "A";
                Response.Redirect(string.Format("IRAS_IR8AAdjustment.aspx?Edit_EmpNo={0}&batch={1}&ComCode={2}", Server.UrlEncode(sCode), Server.UrlEncode("A"), Server.UrlEncode(ddlCompanyCodeByRcbNo.SelectedValue)));
            }
        }

        #endregion
        #region btnAddNew_Click

        /// <summary>
        /// To Request URL requested by IMAGE button to open related page for Add New Case
        /// Pass Control Type and Batch to request page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            // IRAS.EMP_NO is cleared so the target page opens with no employee selected;
            // "link=main" tells it the call came from this list.
            Session["appendix_type"] = null;
            Session["IRAS.EMP_NO"] = null;
            Session["ir8a_adjustment_type"] = null;
            if (ddlControlType.SelectedValue == "A8A")
            {
                Session["appendix_type"] = "O";
                Response.Redirect(string.Format("IRAS_AdditionalRec.aspx?link={0}&batch={1}&ComCode={2}",Server.UrlEncode("main"),Server.UrlEncode("O"), Server.UrlEncode(ddlCompanyCodeByRcbNo.SelectedValue)));
            }
            if (ddlControlType.SelectedValue == "A8A_Amend")
            {
                Session["appendix_type"] = "A";
                Response.Redirect(string.Format("IRAS_AdditionalRec.aspx?link={0}&batch={1}&ComCode={2}", Server.UrlEncode("main"), Server.UrlEncode("A"), Server.UrlEncode(ddlCompanyCodeByRcbNo.SelectedValue)));
            }
            if (ddlControlType.SelectedValue == "A8B")
            {
                Response.Redirect(string.Format("IRAS_ShareOption.aspx?ComCode={0}", Server.UrlEncode(ddlCompanyCodeByRcbNo.SelectedValue)));
            }
            if (ddlControlType.SelectedValue == "A8S")
            {
                Response.Redirect(string.Format("IRAS_ModifyIR8S.aspx?ComCode={0}", Server.UrlEncode(ddlCompanyCodeByRcbNo.SelectedValue)));
            }
            if (ddlControlType.SelectedValue == "ADJ_O")
            {
                Session["ir8a_adjustment_type"] = "O";
                Response.Redirect(string.Format("IRAS_IR8AAdjustment.aspx?link={0}&batch={1}&ComCode={2}", Server.UrlEncode("main"), Server.UrlEncode("O"), Server.UrlEncode(ddlCompanyCodeByRcbNo.SelectedValue)));
            }
            if (ddlControlType.SelectedValue == "ADJ_A")
            {
                Session["ir8a_adjustment_type"] = "A";
                Response.Redirect(string.Format("IRAS_IR8AAdjustment.aspx?link={0}&batch={1}&ComCode={2}", Server.UrlEncode("main"), Server.UrlEncode("A"), Server.UrlEncode(ddlCompanyCodeByRcbNo.SelectedValue)));
            }
            
        }
        #endregion


        #region btnDelete_Click
        /// <summary>
        /// To Delete Employee Selected from the Employee Grid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnDelete_Click(object sender, EventArgs e)
        {           
             // Joins checked employee codes with "','", e.g. codes A and B give "A','B','", and
             // the trim of the last three characters leaves "A','B". With nothing checked the list
             // is empty and GetDeleteRecord is still called.
             string sCode = string.Empty;
             for (int i = 0; i < gvMain.Rows.Count; i++)
             {
                 if (((CheckBox)(gvMain.Rows[i].FindControl("chkSelectMain"))).Checked)
                 {
                     Label lblCode = (Label)gvMain.Rows[i].FindControl("lblCode");
                     sCode += lblCode.Text.Trim() + "','";
                 }
             }
             //Adjust EmpNo string length 
             if (sCode != string.Empty)
             {
                 sCode = sCode.Substring(0, sCode.Length - 3);
             }

             CommonAdapter ad = new CommonAdapter();
             // MCO deletes under the dropdown company; otherwise under the session company.
             if (item.IsMcoVersion)
             {
                 item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
             }
             else
             {
                 item.sCompanyCode = EPayrollSession.sCompanyCode;
             }

             // Maps record type to table and batch: A8B to APPD8B, A8S to IR8S, ADJ_O and ADJ_A to
             // IR8A_ADJ with batch O or A, and A8A and A8A_Amend to IRDX8A with batch O or A.
             if (ddlControlType.SelectedValue == "A8B")
             {
                 item.sTableName = "APPD8B";                       
             }

             if (ddlControlType.SelectedValue == "A8S")
             {
                 item.sTableName = "IR8S";
             }

             if (ddlControlType.SelectedValue == "ADJ_O")
             {
                 item.sTableName = "IR8A_ADJ";
                 item.sBatchIndicator = "O";
             }
             if (ddlControlType.SelectedValue == "ADJ_A")
             {
                 item.sTableName = "IR8A_ADJ";
                 item.sBatchIndicator = "A";
             }

             
             item.sEmployeeList = sCode;
             item.UDRecordType = ddlControlType.SelectedValue;
             if (ddlControlType.SelectedValue == "A8A")
             {
                 item.sBatchIndicator = "O";
                 item.sTableName = "IRDX8A";
             }
             if (ddlControlType.SelectedValue == "A8A_Amend")
             {
                 item.sBatchIndicator = "A";
                 item.sTableName = "IRDX8A";
             }
             
             // A failed delete throws before the rebind. On success the grid is rebound with the
             // same item before the delete message is shown.
             OpenDB();
             if (!ad.GetDeleteRecord(ref DbConn, false, item))
             {
                 throw new Exception(DbConn.ErrMsg);
             }
             
            BindEmployee(item);
             MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
             CloseDB();
        }
        #endregion
        #region DownloadAttachment

        /// <summary>
        /// Save all file to local folder
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool DownloadAttachment(string filename)
        {
            //Create a stream for the file
            System.IO.FileInfo file = new System.IO.FileInfo(Server.MapPath("../../IrasIr21/IRAS_Template/"+ filename));
            //Check if file exists
            if (file.Exists)
            {
                //Configure response and headers for file download
                Response.ContentType = System.IO.Path.GetExtension(file.FullName);
                // The file is read from IRAS_Template two folders above this page. Response.End
                // stops the request by throwing ThreadAbortException, so on success the rest of
                // this method and of btnDownload_Click is not reached.
                Response.AddHeader("Content-Disposition", "attachment; filename=" + System.IO.Path.GetFileName(file.Name));
                Response.Clear();
                Response.WriteFile(file.FullName);
                MsgBoxPayroll(this.Page, Core.EPayrollBasePage.MessageIcon.Success, "File Download Completed");
                Response.End();
                return true;
            }
            else
            {
                // False only when the template file does not exist; the caller then shows "File
                // not found in Server."
                return false;
            }
        }
        #endregion

        #region btnDownload_Click

        /// <summary>
        /// Invoke DownloadAttachment function to save the file locally
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnDownload_Click(object sender, EventArgs e)
        {
            // The value-in-kind template is the default; only A8B switches to the share option
            // template.
            string filename = "import_ValueInKind_Template.xlsx";
            if(ddlControlType.SelectedValue == "A8B")
            {
                filename = "Import_Share_Template.xls";
            }

            if (DownloadAttachment(filename))
            {
                Response.End();
            }
            else
            {
                MsgBoxPayroll(this.Page, Core.EPayrollBasePage.MessageIcon.Info, "File not found in Server.");
            }

        }
        #endregion

        #region GetDateFormat

        /// <summary>
        /// To Change value to datetime format
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public string GetDateFormat(object value)
        {
            // Returns empty for null, DBNull, DateTime.MinValue or any year of 1900 or earlier;
            // otherwise the culture's short date. A string that Convert.ToDateTime cannot parse
            // throws.
            if (value == DBNull.Value || value == null)
            {
                return "";
            }
            else
            {
                if (Convert.ToDateTime(value) == DateTime.MinValue)
                {
                    return "";
                }
                else if (Convert.ToDateTime(value).Year <= 1900)
                {
                    return "";
                }
            }
            return Convert.ToDateTime(value).ToShortDateString();
        }
        #endregion

        /// <summary>
        /// Rebinds for the new record type with the company selected in the company dropdown.
        /// </summary>
        protected void ddlControlType_SelectedIndexChanged(object sender, EventArgs e)
        {

            // Without MCO the company stays as set by Page_Load from the session.
            item.UDRecordType = ddlControlType.SelectedValue;
            if (item.IsMcoVersion)
            {
                item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
            }
            OpenDB();
            BindEmployee(item);
            CloseDB();
        }

        /// <summary>
        /// Saves the new company in session so the next first load of this page reselects it, then
        /// rebinds the grid for the current record type.
        /// </summary>
        protected void ddlCompanyCodeByRcbNo_SelectedIndexChanged(object sender, EventArgs e)
        {

            item.UDRecordType = ddlControlType.SelectedValue;
            item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
            Session["IRAS.SelectedCompanyCode"] = item.sCompanyCode;

            OpenDB();
            BindEmployee(item);
            CloseDB();
        }
    }
}
