/*
 * Code-behind for a payroll page where each user keeps auto-prompt report settings in three
 * groups, selected by the drop-down: "3" is other codes (view 0), "1" is service-year codes (view
 * 1) and "2" is free codes (view 2). Each group is loaded into a named table of the shared DbConn
 * data set and bound to its grid. Save walks the active grid and writes every row back through the
 * adapter. The Excel and PDF exports load the report data, choose a template from the row counts,
 * fill it with FlexCel and stream the file in the response.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Pdf;
using FlexCel.Render;

// Custom namsespace Reference

using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.WebMobileUtil;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.eMobile.SSMessage;
using Lorrerex.Solution.eMobile.Data.Log;
using Lorrerex.Solution.Wage.Data;
using Lorrerex.Solution.Wage.Data.Admin;
using Lorrerex.Solution.Wage.Data.LEAVE;
using Lorrerex.Solution.Wage.Data.PAYROLL;
using Lorrerex.Solution.Wage.Data.Setup;

using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.Controls;


namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class AutoPromptingIndex : EPayrollBasePage
    {
        /// <summary>
        /// Reloaded from the session token on every request in Page_Load and upper-cased, so the
        /// "MASTER" comparison and the saved profile rows both use the upper-case form.
        /// </summary>
        public string sUserId = "";
        private AutoPromptAdapter adpAutoPrompt = new AutoPromptAdapter();
        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        protected string sPeriod = "";
        /// <summary>
        /// Static, so one list instance is shared by every request and every user of this page
        /// type.
        /// </summary>
        public static List<string> listDuplicate = new List<string>();
        private bool IsEnableChildCare
        {
            // Reads as false when the key has never been set or holds a non-bool value, so a fresh
            // page starts with the child care check off.
            get { return ViewState["IsEnableChildCare"] is bool && (bool)ViewState["IsEnableChildCare"]; }
            set { ViewState["IsEnableChildCare"] = value; }
        }
        private EMSGlobal EMS = new EMSGlobal();
        /// <summary>
        /// Set as a side effect of GetSubTableCount when an ECHILDDATE table is found; CreateReport
        /// passes it to the template only when ChildCareCount is above zero.
        /// </summary>
        private string ChildCareTitle = string.Empty;
        /// <summary>
        /// Row count of the ECHILDDATE table, filled by GetSubTableCount; zero makes CreateReport
        /// skip the child care values and makes the PDF export print only the first sheet.
        /// </summary>
        private int ChildCareCount = 0;
        /// <summary>
        /// ExportReport sends PDF only for PDF; any other value takes the default branch and
        /// produces an xlsx file.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2

        }

        /// <summary>
        /// Runs on every request, before any postback event handler. It sets control visibility
        /// from the current selection and hides copy-to-all for users other than MASTER. It binds
        /// the service-year grid only on the first request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            HtmlControl Exp = (HtmlControl)Page.FindControl("Exp");
            Label lblChildCare = (Label)Page.FindControl("lblChildCare");
            TextBox txtChildCare = (TextBox)Page.FindControl("txtChildCare");

            // The Exp cell is shown only for the service-year selection ("1").
            if (ddlSelection.SelectedValue == "1")
                Exp.Attributes.Add("Style", "display:block");
            else
                Exp.Attributes.Add("Style", "display:none");

            // Display Child Care Leave Label and Textbox Based on Condition 
            if (ddlSelection.SelectedValue == "3" && EPayrollSession.Country == "SINGAPORE")
            {

                lblChildCare.Attributes.Add("Style", "display:block");
                txtChildCare.Attributes.Add("Style", "display:block");

            }
            else
            {
                lblChildCare.Attributes.Add("Style", "display:none");
                txtChildCare.Attributes.Add("Style", "display:none");
            }

            // The token is cast straight from the session. sUserId must be set here because the
            // save, bind and preview paths all read it later in the same request.
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            // Unchecking as well as hiding keeps the save loop from taking the per-row ID branch
            // for non-MASTER users.
            if (sUserId != "MASTER")
            {
                chkCopyToAll.Visible = false;
                chkCopyToAll.Checked = false;
            }

            // The first visit opens on the service-year view (index 1), which matches selection
            // "1".
            if (!Page.IsPostBack)
            { 
                MultiViewMain.ActiveViewIndex = 1;
                AutoPromptProfileItem itemAutoPrompt = new AutoPromptProfileItem();
                itemAutoPrompt.RptType = "SVS";
                itemAutoPrompt.UserId = sUserId;
                BindRptField(itemAutoPrompt, GridSVS, "SVSTable");

                // The radio list takes its value from FIELDNAME of the first SVS row. Every SVS
                // row is saved with the same radio value, so the first row stands for the whole
                // group.
                if (DbConn.dbDataSet.Tables["SVSTable"].Rows.Count > 0)
                    rdoServiceYear.SelectedValue = DbConn.dbDataSet.Tables["SVSTable"].Rows[0]["FIELDNAME"].ToString().Trim();

                // Grid row i and table row i line up because BindRptField bound GridSVS to this
                // same table, in the same order.
                for (int i = 0; i < DbConn.dbDataSet.Tables["SVSTable"].Rows.Count; i++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["SVSTable"].Rows[i];
                    CheckBox chbEnabled2 = (CheckBox)GridSVS.Rows[i].FindControl("chbEnabled2");
                    if (dr["ENABLED"].ToString().Trim() == "1")
                        chbEnabled2.Checked = true;
                    else
                        chbEnabled2.Checked = false;

                    TextBox txtPara = (TextBox)GridSVS.Rows[i].FindControl("txtPara");
                    txtPara.Text = dr["OPTIONS"].ToString();

                    TextBox txtMonths2 = (TextBox)GridSVS.Rows[i].FindControl("txtMonths2");
                    txtMonths2.Text = dr["MONTHVALUE"].ToString();

                }

            }
        }

        /// <summary>
        /// Opens the connection and loads this user's rows for the given report type into
        /// DbConn.dbDataSet under sTableName. It binds the grid and then closes the connection.
        /// Callers read the same table from the data set after this returns to fill the template
        /// controls. When the load fails, the grid keeps its old binding.
        /// </summary>
        protected void BindRptField(AutoPromptProfileItem itemAutoPrompt, GridView gv, string sTableName)
        {
            OpenDB();
            // The item's RptType ("SVS", "OTH" or "FREE") and UserId select the rows to load.
            bool success = adpAutoPrompt.OpenPromptSetTablebyUserId(ref DbConn, false, itemAutoPrompt, sTableName);
            if (success == false)
            {
                CloseDB();
                return;
            }

            gv.DataSource = DbConn.dbDataSet.Tables[sTableName];
            gv.DataBind();
            CloseDB();
        }

        /// <summary>
        /// Handles the tick on the other-codes grid. Only the eleventh row (index 10) turns the
        /// child care code box on or off, and only for Singapore with selection "3".
        /// </summary>
        protected void onCheck_Line15(object sender, EventArgs e)
        {
                if (ddlSelection.SelectedValue == "3" && EPayrollSession.Country == "SINGAPORE")
                {

                    // The whole grid is walked, but only index 10 is acted on.
                    for (int i = 0; i < GridOther.Rows.Count; i++)
                    {
                        CheckBox chbEnabled1 = (CheckBox)GridOther.Rows[i].FindControl("chbEnabled1");
                        // Index 10 is the eleventh grid row. F_Save uses the same index to decide
                        // when to validate and store the child care code.
                        if (i == 10)
                        {
                            if (chbEnabled1.Checked)
                            {
                                txtChildCare.Enabled = true;
                                // This is kept in this page's view state. Both
                                // export handlers read it to decide whether to check the child
                                // care code.
                                IsEnableChildCare = true;

                            }
                            else
                            {
                                txtChildCare.Enabled = false;
                                IsEnableChildCare = false;
                            }

                        }
                    }
                }
     
        }

        /// <summary>
        /// Clears the error label, binds the grid for the chosen group and switches the MultiView
        /// to it. Each branch copies ENABLED and MONTHVALUE (and OPTIONS for SVS) from the loaded
        /// table into that row's template controls.
        /// </summary>
        protected void SelectionDDL_SelectedIndexChanged(object sender, EventArgs e)
        {
            lblError.Text = "";
            if (ddlSelection.SelectedValue == "3")
            {

                // Selection "3" maps to view index 0, not 3, so view indexes and selection values
                // do not match.
                MultiViewMain.ActiveViewIndex = 0;
                AutoPromptProfileItem itemAutoPrompt = new AutoPromptProfileItem();
                itemAutoPrompt.RptType = "OTH";
                itemAutoPrompt.UserId = sUserId;
                BindRptField(itemAutoPrompt, GridOther, "OtherTable");

                for (int i = 0; i < DbConn.dbDataSet.Tables["OtherTable"].Rows.Count; i++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["OtherTable"].Rows[i];
                    CheckBox chbEnabled1 = (CheckBox)GridOther.Rows[i].FindControl("chbEnabled1");
                    if (dr["ENABLED"].ToString().Trim() == "1")
                        chbEnabled1.Checked = true;
                    else
                        chbEnabled1.Checked = false;

                    // For Singapore, the text box is filled with the stored child care code on
                    // each row, before the REPCODE "15" check below validates it.
                    if (EPayrollSession.Country == "SINGAPORE")
                        txtChildCare.Text = BindChildCareText(DbConn);

                    // Here the child care row is found by its REPCODE of "15" rather than by row
                    // index. When that row is enabled, the stored code is validated and any
                    // adapter error is shown as a warning.
                    if (Lorrerex.DataUtil.Extensions.ToStringTrim(dr["REPCODE"]) == "15" && dr["ENABLED"].ToString().Trim() == "1" && EPayrollSession.Country == "SINGAPORE")
                    {

                        IsEnableChildCare = true;
                        IsChildCareInput(DbConn, txtChildCare.Text);
                        if (!string.IsNullOrEmpty(DbConn.ErrMsg))
                            MsgBoxPayroll(Page, MessageIcon.Warning, DbConn.ErrMsg);
                        txtChildCare.Enabled = true;
                    }

                    TextBox txtMonths1 = (TextBox)GridOther.Rows[i].FindControl("txtMonths1");
                     txtMonths1.Text = dr["MONTHVALUE"].ToString();
                }
            }

            if (ddlSelection.SelectedValue == "1")
            {
                MultiViewMain.ActiveViewIndex = 1;
                AutoPromptProfileItem itemAutoPrompt = new AutoPromptProfileItem();
                itemAutoPrompt.RptType = "SVS";
                itemAutoPrompt.UserId = sUserId;
                BindRptField(itemAutoPrompt, GridSVS, "SVSTable");
                if (DbConn.dbDataSet.Tables["SVSTable"].Rows.Count > 0)
                    rdoServiceYear.SelectedValue = DbConn.dbDataSet.Tables["SVSTable"].Rows[0]["FIELDNAME"].ToString().Trim();
                for (int i = 0; i < DbConn.dbDataSet.Tables["SVSTable"].Rows.Count; i++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["SVSTable"].Rows[i];
                    CheckBox chbEnabled2 = (CheckBox)GridSVS.Rows[i].FindControl("chbEnabled2");
                    if (dr["ENABLED"].ToString().Trim() == "1")
                        chbEnabled2.Checked = true;
                    else
                        chbEnabled2.Checked = false;

                    TextBox txtPara = (TextBox)GridSVS.Rows[i].FindControl("txtPara");
                    txtPara.Text = dr["OPTIONS"].ToString();

                    TextBox txtMonths2 = (TextBox)GridSVS.Rows[i].FindControl("txtMonths2");
                    txtMonths2.Text = dr["MONTHVALUE"].ToString();
 
                }
            }

            // Free codes use chbEnabled3 and a numeric edit control (txtMonths3) instead of the
            // text boxes used by the other grids.
            if (ddlSelection.SelectedValue == "2")
            {
                MultiViewMain.ActiveViewIndex = 2;
                AutoPromptProfileItem itemAutoPrompt = new AutoPromptProfileItem();
                itemAutoPrompt.RptType = "FREE";
                itemAutoPrompt.UserId = sUserId;
                BindRptField(itemAutoPrompt, GridFree, "FreeTable");

                for (int i = 0; i < DbConn.dbDataSet.Tables["FreeTable"].Rows.Count; i++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["FreeTable"].Rows[i];
                    CheckBox chbEnabled1 = (CheckBox)GridFree.Rows[i].FindControl("chbEnabled3");
                    if (dr["ENABLED"].ToString().Trim() == "1")
                        chbEnabled1.Checked = true;
                    else
                        chbEnabled1.Checked = false;

                    WebNumericEdit txtMonths1 = (WebNumericEdit)GridFree.Rows[i].FindControl("txtMonths3");
                    txtMonths1.Text = dr["MONTHVALUE"].ToString();
                }
            }
        }

        /// <summary>
        /// Opens the connection and asks the adapter to validate the comma-separated child care
        /// codes. Callers read DbConn.ErrMsg afterwards rather than the returned bool. Example: the
        /// PDF export stops when ErrMsg is non-empty.
        /// </summary>
        private bool IsChildCareInput(DbConnect DbConn, string ChildCare)
        {
            OpenDB();
            bool success = false;
            AutoPromptAdapter autoPromptAdapter = new AutoPromptAdapter();
            success = autoPromptAdapter.EnhanceChildCareCodeInput_Validate(ChildCare, ref DbConn, false);
            return success;
        }

        /* Binding child care code*/

        private string BindChildCareText(DbConnect DbConn)
        {
            OpenDB();
            string ChildCareText = string.Empty;
            AutoPromptAdapter autoPromptAdapter = new AutoPromptAdapter();
            // Returns the child care code stored by SaveChildCareCode and fills txtChildCare with
            // it.
            ChildCareText = autoPromptAdapter.GetChildCareCode(ref DbConn, false);
            return ChildCareText;

        }
        /* Save Function */

        protected void F_Save()
        {
            // Saves every row of the active view's grid. Each row becomes an AutoPromptProfileItem
            // and is written one at a time. On the first failing row the method shows the error
            // and stops, and rows written before it stay saved.
            lblError.Text = "";
            if (MultiViewMain.ActiveViewIndex == 0)
            {
                bool success = true;
                for (int i = 0; i < GridOther.Rows.Count; i++)
                {
                    AutoPromptProfileItem itemAutoPrompt = new AutoPromptProfileItem();
                    // With copy-to-all ticked, the row's own data-key ID is sent. Otherwise ID is
                    // -1, which the adapter receives as the marker for this user's own row.
                    if (chkCopyToAll.Checked == true)
                        itemAutoPrompt.ID = Convert.ToInt32(GridOther.DataKeys[i].Values["ID"]);
                    else
                        itemAutoPrompt.ID = -1;
                    itemAutoPrompt.UserId = sUserId;
                    itemAutoPrompt.RptType = "OTH";
                    itemAutoPrompt.RptCode = GridOther.Rows[i].Cells[0].Text.ToString().Trim();
                    CheckBox chbEnabled1 = (CheckBox)GridOther.Rows[i].FindControl("chbEnabled1");
                    if (chbEnabled1.Checked == true)
                    {
                        itemAutoPrompt.Enabled = "1";
                    }
                    else
                    {
                        itemAutoPrompt.Enabled = "0";
                    }
                    itemAutoPrompt.PrdMonth = 0;
                    itemAutoPrompt.Options = 0;
                    TextBox txtMonths1 = (TextBox)GridOther.Rows[i].FindControl("txtMonths1");
                    // A blank months box is stored as 0. Any other text goes through int.Parse, so
                    // non-numeric text throws instead of showing a message.
                    itemAutoPrompt.MonthValue = ((txtMonths1.Text.ToString().Trim() == "") ? 0 : int.Parse(txtMonths1.Text.ToString().Trim()));
                    TextBox txtDescOther = (TextBox)GridOther.Rows[i].FindControl("txtDescOther");
                    itemAutoPrompt.RptDescr = txtDescOther.Text.Trim();
                    OpenDB();
                    success = adpAutoPrompt.UpdatePromptProfileItem(ref DbConn, false, itemAutoPrompt);
                    if (success == false)
                    {
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }


                    // After the eleventh row is written and enabled in Singapore, the child care
                    // code is validated first and then saved. A validation or save error shows a
                    // warning and ends the save.
                    if (i == 10 && itemAutoPrompt.Enabled == "1" && EPayrollSession.Country == "SINGAPORE")
                    {
                        OpenDB();
                        success = IsChildCareInput(DbConn, txtChildCare.Text);
                        if (!string.IsNullOrEmpty(DbConn.ErrMsg))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Warning, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }

                        success = adpAutoPrompt.SaveChildCareCode(ref DbConn, false, txtChildCare.Text);
                        if (!string.IsNullOrEmpty(DbConn.ErrMsg))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Warning, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }

                        txtChildCare.Enabled = true;

                    }

                    // A disabled eleventh row only locks the text box; the stored child care code
                    // is left as it is.
                    if (i == 10 && itemAutoPrompt.Enabled == "0" && EPayrollSession.Country == "SINGAPORE")
                        txtChildCare.Enabled = false;



                }
                // The other-codes view shows a single success message after the loop. The SVS and
                // FREE views below show one per saved row.
                if (success==true)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Update);
                    CloseDB();
                }
            }
            // In the SVS view, each row also carries the chosen service-year field and a
            // whole-number option that is checked before anything is written for that row.
            if (MultiViewMain.ActiveViewIndex == 1)
            {
                for (int i = 0; i < GridSVS.Rows.Count; i++)
                {
                    AutoPromptProfileItem itemAutoPrompt = new AutoPromptProfileItem();
                    if (chkCopyToAll.Checked == true)
                        itemAutoPrompt.ID = Convert.ToInt32(GridSVS.DataKeys[i].Values["ID"]);
                    else
                        itemAutoPrompt.ID = -1;
                    itemAutoPrompt.UserId = sUserId;
                    itemAutoPrompt.RptType = "SVS";
                    // The same radio value is written to every SVS row.
                    itemAutoPrompt.FieldName = rdoServiceYear.SelectedValue;
                    itemAutoPrompt.RptCode = GridSVS.Rows[i].Cells[0].Text.ToString().Trim();
                    CheckBox chbEnabled2 = (CheckBox)GridSVS.Rows[i].FindControl("chbEnabled2");
                    if (chbEnabled2.Checked == true)
                    {
                        itemAutoPrompt.Enabled = "1";
                    }
                    else
                    {
                        itemAutoPrompt.Enabled = "0";
                    }
                    itemAutoPrompt.PrdMonth = 0;
                    TextBox txtPara = (TextBox)GridSVS.Rows[i].FindControl("txtPara");
                    // The Options text must be an integer. Blank or non-numeric text stops the save with a message.
                    int iOptions;
                    if (!int.TryParse(txtPara.Text.ToString().Trim(), out iOptions))
                    {
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "Please enter a whole number for the service year option.");
                        return;
                    }
                    itemAutoPrompt.Options = iOptions;
                    TextBox txtMonths2 = (TextBox)GridSVS.Rows[i].FindControl("txtMonths2");
                    itemAutoPrompt.MonthValue = ((txtMonths2.Text.ToString().Trim() == "") ? 0 : int.Parse(txtMonths2.Text.ToString().Trim()));
                    TextBox txtDescSvs = (TextBox)GridSVS.Rows[i].FindControl("txtSvsDesc");
                    // The option number replaces the first two characters of the description.
                    // Example: option 5 with "3 Years" has a space in its first two characters, so
                    // it becomes "5" + " " + "Years" = "5 Years". "10Years" has no space there, so
                    // it becomes "5Years". The description must have at least two characters for
                    // Substring to succeed.
                    string opt = itemAutoPrompt.Options.ToString().Trim();
                    itemAutoPrompt.RptDescr = (txtDescSvs.Text.Substring(0, 2).Contains(" ")) ? (opt + " " + txtDescSvs.Text.Trim().Substring(2)) : (opt + txtDescSvs.Text.Trim().Substring(2));
                        
                      
                    OpenDB();

                        bool success = adpAutoPrompt.UpdatePromptProfileItem(ref DbConn, false, itemAutoPrompt);
                        if (success == false)
                        {
                            MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }
                        else
                        {
                            MsgBoxPayroll(Page, MessageIcon.Success,MsgBoxMessageType.Update);
                            CloseDB();
                        }
                    
                 
                }


            }
            // Free codes are written like other codes, with Options fixed at 0, but a success
            // message is shown after each row.
            if (MultiViewMain.ActiveViewIndex == 2)
            {
                for (int i = 0; i < GridFree.Rows.Count; i++)
                {
                    AutoPromptProfileItem itemAutoPrompt = new AutoPromptProfileItem();
                    if (chkCopyToAll.Checked == true)
                        itemAutoPrompt.ID = Convert.ToInt32(GridFree.DataKeys[i].Values["ID"]);
                    else
                        itemAutoPrompt.ID = -1;
                    itemAutoPrompt.UserId = sUserId;
                    itemAutoPrompt.RptType = "FREE";
                    itemAutoPrompt.RptCode = GridFree.Rows[i].Cells[0].Text.ToString().Trim();
                    CheckBox chbEnabled3 = (CheckBox)GridFree.Rows[i].FindControl("chbEnabled3");
                    if (chbEnabled3.Checked == true)
                    {
                        itemAutoPrompt.Enabled = "1";
                    }
                    else
                    {
                        itemAutoPrompt.Enabled = "0";
                    }
                    itemAutoPrompt.PrdMonth = 0;
                    itemAutoPrompt.Options = 0;
                    WebNumericEdit txtMonths3 = (WebNumericEdit)GridFree.Rows[i].FindControl("txtMonths3");
                    itemAutoPrompt.MonthValue = ((txtMonths3.Text.ToString().Trim() == "") ? 0 : int.Parse(txtMonths3.Text.ToString().Trim()));
                    TextBox txtFreeDesc = (TextBox)GridFree.Rows[i].FindControl("txtFreeDesc");
                    itemAutoPrompt.RptDescr = txtFreeDesc.Text.Trim();
                    OpenDB();
                    bool success = adpAutoPrompt.UpdatePromptProfileItem(ref DbConn, false, itemAutoPrompt);
                    if (success == false)
                    {
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                    MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Update);
                    CloseDB();
                }
            }
          
        }


        /// <summary>
        /// Passes the user ID to AutoPromptingReport.aspx through the session.
        /// Response.Redirect(string) ends the current response.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            
            Session["UserId"] = sUserId;
            Response.Redirect("AutoPromptingReport.aspx");
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
           
            F_Save();
        }

        //get value
         protected void GetValue()
         {
             // Unlike Page_Load, this takes the user ID from EPayrollSession without upper-casing
             // it. It then builds the filter item from the login period, the global query, the
             // token's XQuery and the chosen sort order.
             sUserId = EPayrollSession.sUserId;
             sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
             AutoPromptProfileItem itemAutoPrompt = new AutoPromptProfileItem();
             itemAutoPrompt.UserId = sUserId;
             itemAutoPrompt.Period = sPeriod;
            
             itemAutoPrompt.UQUERY = EMS.EmsGlobalQuery();
             itemAutoPrompt.XQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
             itemAutoPrompt.Options = (rdoOrder.SelectedValue.ToString()).ToInt();
             int rowCount = 0;

             // GetGenerateFilename reads TempTable1 from DbConn's data set, so this load must run
             // before the template is chosen.
             adpAutoPrompt.OpenDataTablebyDateField_Thet(ref DbConn, false, itemAutoPrompt, ref rowCount);
             string ReportFilePath = Server.MapPath(GetGenerateFilename());
             // The adapter writes to the template only when the chosen template is not the child
             // care one. Singapore and other countries use different writers.
             if (!ReportFilePath.Contains("_ChildCare"))
             {
                if (EPayrollSession.Country == "SINGAPORE")
                     adpAutoPrompt.WriteToExcel_Thet(itemAutoPrompt, ref DbConn, ReportFilePath);
                else
                     adpAutoPrompt.WriteToExcel_NonChildCare(itemAutoPrompt, ref DbConn, ReportFilePath);
             }
         }

        //export to excel
        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            // The connection opened here stays in use through GetValue, CreateReport and
            // ExportReport, which all read the shared data set.
            OpenDB();

            // The child care check runs only when it is enabled in view state, selection "3" is
            // active and the country is Singapore.
            if (IsEnableChildCare && ddlSelection.SelectedValue == "3" && EPayrollSession.Country == "SINGAPORE")
            {
                IsChildCareInput(DbConn, txtChildCare.Text);
                // The Excel path calls validation but decides only on whether the box is empty.
                // The PDF path below decides on the adapter's error message.
                if (string.IsNullOrEmpty(txtChildCare.Text))
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Please input Child Care Code under Enhanced ChildCare Leave textbox with comma as separator.");
                    return;
                }
            }

            GetValue();
            ExportReport(ReportFormat.Excel);
            CloseDB();
        }

        //export to pdf
        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            // Same flow as the Excel export, with the PDF output format.
            OpenDB();

            if (IsEnableChildCare && ddlSelection.SelectedValue == "3" && EPayrollSession.Country == "SINGAPORE")
            {
                IsChildCareInput(DbConn, txtChildCare.Text);
                if (!string.IsNullOrEmpty(DbConn.ErrMsg))
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, DbConn.ErrMsg);
                    return;
                }
            }

            GetValue();
            ExportReport(ReportFormat.PDF);
            CloseDB();
        }
        /// <summary>
        /// Returns the COMPANY value of the first company profile row, or "" when the table cannot
        /// be opened.
        /// </summary>
        protected string GetCompanyName()
        {
            OpenDB();
            string values = string.Empty;
            bool success = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (success == false)
                return "";


            DataRow rowCompany = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            values = rowCompany["COMPANY"].ToString().Trim();
            CloseDB();
            return values;
        }


        /// <summary>
        /// Count Row for each Table Fieldname Created For Auto Prompting As Table
        /// </summary>
        /// <param name="dtTemp"></param>
        /// <returns></returns>
        private DataTable GetSubTableCount(DataTable dtTemp)
        {
            // Builds one output row per TempTable1 row, pairing the table name of each auto-prompt
            // field with its row count in the shared data set. Table names drop underscores.
            DataTable dt = new DataTable();
            dt.Columns.Add("DTTABLE", typeof(string));
            dt.Columns.Add("RowCount", typeof(int));
            int RowCount = 0;
            foreach (DataRow dr in dtTemp.Rows)
            {
                DataRow workRow = dt.NewRow();
                // Hired-date fields are looked up per report code. Example: FIELDNAME "HIRED_DATE"
                // with REPCODE "12" looks for table "HIREDDATE12". Other fields use only the
                // stripped field name.
                if (dr["FIELDNAME"].ToString().Replace("_", "") == "HIREDDATE")
                {
                    if (DbConn.dbDataSet.Tables.Contains(dr["FIELDNAME"].ToString().Replace("_", "") + dr["REPCODE"].ToString().Trim()))
                        RowCount = DbConn.dbDataSet.Tables[dr["FIELDNAME"].ToString().Replace("_", "") + dr["REPCODE"].ToString().Trim()].Rows.Count;
                    else
                        RowCount = 0;
                }
                else
                {
                    if (DbConn.dbDataSet.Tables.Contains(dr["FIELDNAME"].ToString().Replace("_", "")))
                    {
                        RowCount = DbConn.dbDataSet.Tables[dr["FIELDNAME"].ToString().Replace("_", "")].Rows.Count;
                        // Besides the count, the ECHILDDATE row records its REPDESC title and row
                        // count in fields that CreateReport and ExportReport read later.
                        if (dr["FIELDNAME"].ToString().Replace("_", "") == "ECHILDDATE")
                        {
                            ChildCareTitle = Lorrerex.DataUtil.Extensions.ToStringTrim(dr["REPDESC"]);
                            ChildCareCount = RowCount;
                        }
                    }
                    else

                        RowCount = 0;
                }
                // Missing tables are recorded with RowCount 0, so every field still appears in the
                // result.
                workRow["DTTABLE"] = dr["FIELDNAME"].ToString().Replace("_", "");
                workRow["RowCount"] = RowCount;
                dt.Rows.Add(workRow);
            }

            return dt;

        }

        /// <summary>
        /// Check Child Care rows Has Exist, if Exist Display Template *_ChildCare.xls, else Display Template *_Standard.xls
        /// </summary>
        /// <returns></returns>
        private string GetGenerateFilename()
        {
            // Picks the template from the row counts. Singapore gets the child care template only
            // when child care rows exist and no other field has rows. Other countries always get
            // the non-child-care template. Each call recomputes the counts and resets the child
            // care fields.
            string ChildCareFilePath = string.Empty;
            DataTable dt = new DataTable();
            dt = GetSubTableCount(DbConn.dbDataSet.Tables["TempTable1"]); //get row count

            if (EPayrollSession.Country == "SINGAPORE")
            {
                // Count1 sums every field except ECHILDDATE, and Count2 sums ECHILDDATE alone.
                int Count1 = dt.Compute("Sum(RowCount)", "DTTABLE<>'ECHILDDATE'").ToInt();
                int Count2 = dt.Compute("Sum(RowCount)", "DTTABLE='ECHILDDATE'").ToInt();

                // Example: Count1 3 and Count2 0 gives Standard. 0 and 0 also gives Standard. 0
                // and 4 gives ChildCare. 3 and 4 falls to the last branch and gives Standard.
                if ((Count1 > 0 && Count2 == 0) || Count1 == 0 && Count2 == 0) // If Only Standard Table Have Rows
                    ChildCareFilePath = "../Upload/ReportFlex/AutoPromptReport_Standard.xls";
                else if (Count2 > 0 && Count1 == 0) //If Only Child Table Have Rows
                    ChildCareFilePath = "../Upload/ReportFlex/AutoPromptReport_ChildCare.xls";
                else //ALL(Child Table + Standard) Have Rows
                    ChildCareFilePath = "../Upload/ReportFlex/AutoPromptReport_Standard.xls";
            }
            else
            {
                ChildCareFilePath = "../Upload/ReportFlex/AutoPromptReport_NonChildCare.xls";
            }
            return ChildCareFilePath;
        
        
        }


        /// <summary>
        /// Load excel file
        /// </summary>
        /// <returns></returns>
        private ExcelFile CreateReport()
        {
            try
            {
                // Opens the chosen template and runs FlexCel over every table of the shared data
                // set plus page-level values. It returns the filled workbook, or null after a
                // warning.
                XlsFile ExcelSystem = new XlsFile(true);
                string template = GetGenerateFilename();
                
                if (!string.IsNullOrEmpty(template))
                {
                    ((ExcelFile)ExcelSystem).Open(MapPath(template));
                    using (FlexCelReport flexcel = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        // LoadData hands back DbConn's whole data set, so every table loaded
                        // during this request is offered to the template by its table name.
                        ds = LoadData();
                        if (ds != null)
                        {
                            flexcel.AddTable(ds);
                            // The child care title and count are set only when GetSubTableCount
                            // found ECHILDDATE rows.
                            if (ChildCareCount > 0)
                            {
                                flexcel.SetValue("ChildCareTitle", ChildCareTitle);
                                flexcel.SetValue("ChildCareCount", ChildCareCount);
                            }
                            flexcel.SetValue("CompanyName", GetCompanyName());
                            flexcel.SetValue("Period", Lorrerex.DataUtil.Extensions.ToStringTrim(LoginSession.Period));
                            // Day, month, year and time come from the server clock when the report
                            // runs.
                            flexcel.SetValue("Days", DateTime.Now.Day.ToString());
                            flexcel.SetValue("Months", DateTime.Now.Month.ToString());
                            flexcel.SetValue("Years", DateTime.Now.Year.ToString());
                            // A blank query code prints as "ALL".
                            flexcel.SetValue("QuerySelection", !string.IsNullOrEmpty(Lorrerex.DataUtil.Extensions.ToStringTrim(EPayrollSession.QueryCode)) ? Lorrerex.DataUtil.Extensions.ToStringTrim(EPayrollSession.QueryCode) : "ALL");
                            flexcel.SetValue("Time", DateTime.Now.ToLongTimeString());
                            flexcel.SetValue("UserId", sUserId);
                            flexcel.Run(ExcelSystem);
                            return ExcelSystem;
                        }
                        return null;
                    }

                }

                // Reached only when the template path is empty, in which case nothing is exported.
                MsgBoxPayroll(Page, MessageIcon.Warning, "Invalid file path for template!");
                return null;
            }
            catch (Exception ex)
            {
                // An out-of-memory failure is recognised by its message text and turned into a
                // warning with a null result. Any other error is rethrown as a plain Exception
                // that carries the same message.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBoxPayroll(Page, MessageIcon.Warning, "The Data Size is too large, please shorten the date range!");
                    return null;
                }

                throw new Exception(ex.Message);

            }


        }
        /// <summary>
        /// Return the dataset used as report source
        /// </summary>
        /// <returns></returns>
        public DataSet LoadData()
        {

            // Returns the live data set held by DbConn, not a copy made here.
            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Export report to excel template
        /// </summary>
        /// <param name="reportFormat"></param>
        public void ExportReport(ReportFormat reportFormat)
        {
            // A null workbook means CreateReport already handled the problem, so no response is
            // written.
            ExcelFile excel = CreateReport();
            if (excel != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    string filePath = GetGenerateFilename();  //define technical name
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            {
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    // With no child care rows, only sheet 1 is sent to the PDF.
                                    // Otherwise every visible sheet is exported.
                                    if (ChildCareCount <= 0) //Export First Worksheet Only because second sheet no have data
                                    {
                                        excel.ActiveSheet = 1;
                                        pdf.Workbook = excel;
                                        pdf.BeginExport(ms);
                                        pdf.ExportSheet();
                                        pdf.EndExport();
                                    }
                                    else
                                    {
                                        pdf.Workbook = excel;
                                        pdf.BeginExport(ms);
                                        pdf.ExportAllVisibleSheets(false, "REPORT");
                                        pdf.EndExport();
                                    }
                                    ms.Position = 0;
                                    Response.Clear();
                                    // The hidden TokenValue field's value is sent back as a
                                    // fileDownloadToken cookie along with the file.
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                                    Response.AddHeader("Content-Disposition", "attachment; filename=AutoPromptReport.pdf");
                                    Response.AddHeader("Content-Length", ms.Length.ToString());
                                    Response.ContentEncoding = Encoding.UTF8;
                                    Response.ContentType = "application/pdf";
                                    Response.BinaryWrite(ms.ToArray());
                                    Response.Flush();
                                    // Response.End stops the request here, so nothing after
                                    // ExportReport in the calling handler runs once a file has
                                    // been sent.
                                    Response.End();
                                }
                                break;
                            }
                        default:
                            // Every row in the workbook is autofitted before the workbook is saved
                            // as xlsx into the memory stream.
                            excel.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            excel.Save(ms, TFileFormats.Xlsx); //save 2007 format
                            ms.Position = 0;
                            Response.Clear();
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                            Response.AddHeader("Content-Disposition", "attachment; filename=AutoPromptReport.xlsx");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                    }
                }
            }
        }



    }
}
