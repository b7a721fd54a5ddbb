/*
 * Maintains the recurring allowance mappings for one employment type and pay type pair through the
 * AllowanceBALClient service, and offers a popup list of allowance setups, a processing call and a
 * FlexCel report download. On the first request the page binds the two drop-downs and the popup
 * grid. Once both drop-downs hold a value, LoadAllowanceMapping fills the editable grid gvTDetail
 * and sets which buttons are enabled. Add New, Save, Delete and Cancel all read the current
 * drop-down values and the grid's rows, and every successful change ends by calling
 * LoadAllowanceMapping again. That keeps the grid and the button states in step with the stored
 * data.
 */
using Lorrerex.eSolution.ePayroll.Adapters;
namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    using Lorrerex.eSolution.ePayroll.Core;
    using Lorrerex.eSolution.ePayroll.Adapter;
    using Lorrerex.DbUtil;
    using Lorrerex.WebUtil;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Linq;
    using Lorrerex.eSolution.ePayroll.BO;

    public class N_RecurringAllowMapping : EPayrollBasePage
    {
        /// <summary>
        /// Service access token shared by the load, save and report paths, and refreshed by each
        /// before calling a service. GetCompanyName reads it without refreshing it, so it depends
        /// on CreateReport having set it first. The delete and process handlers use their own local
        /// token instead.
        /// </summary>
        AccessToken accesstoken;

        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
        /// <summary>
        /// Holds the ID of the mapping row to delete; btnRowDelete_Click converts it to an integer.
        /// </summary>
        protected HtmlInputHidden hfDeleteRowID;
        /// <summary>
        /// Its value is sent back in a fileDownloadToken cookie with each report download.
        /// </summary>
        protected HtmlInputHidden TokenValue;
        protected Button btnAddNew;
        protected Button btnSave;
        protected Button btnCancel;
        protected Button btnRowDelete;
        protected Button btnProcess;
        protected DropDownList ddlEmpLoymentType;
        protected DropDownList ddlPayType;
        protected DropDownList ddlGroupBy;
        protected DropDownList ddlReportFormat;
        protected Button btnReport;
        protected GridView gvTDetail;
        protected Label Label9;
        protected Label Label3;
        protected Label Label4;
        protected Label lblCodeTax;
        protected Label lblCodeCPF;
        protected Label lblCodeOT;
        protected Label lblCodeNPL;
        protected Label lblCodeGRP;
        protected GridView gvAllowDeducPopup;
        protected Label Label5;
        protected Label Label6;

        #region UI_Event

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // The grids and drop-downs are built only on the first request; on postbacks they are
            // left as they stand so that posted selections and typed values survive.
            if (!Page.IsPostBack)
            {
                gvTDetail.DataSource = null;
                gvTDetail.DataBind();
                AllowDeducDataBindingPopup();
                DropdownBind();
                ButtonEnableDisabled("");
            }

            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Disables Add New, Save, Cancel and Process first. Then "L" and "N" both re-enable Add
        /// New, Save and Cancel, and any other value leaves all four disabled. Process is never
        /// enabled here, so callers that want it, such as LoadAllowanceMapping, set it afterwards.
        /// </summary>
        private void ButtonEnableDisabled(string Type)
        {
            btnAddNew.Enabled = false;
            btnSave.Enabled = false;
            btnCancel.Enabled = false;
            btnProcess.Enabled = false;
            if (Type == "L")
            {
                btnAddNew.Enabled = true;
                btnSave.Enabled = true;
                btnCancel.Enabled = true;
            }
            if (Type == "N")
            {
                btnAddNew.Enabled = true;
                btnSave.Enabled = true;
                btnCancel.Enabled = true;
            }
        }

        private void LoadAllowanceMapping()
        {
            // An empty value means the blank first item that LoadCodeAndBindDropDown inserts, so
            // the grid stays empty until both an employment type and a pay type are chosen.
            if (ddlEmpLoymentType.SelectedValue == string.Empty || ddlPayType.SelectedValue == string.Empty)
            {
                gvTDetail.DataSource = null;
                gvTDetail.DataBind();
                ButtonEnableDisabled("");
            }
            else
            {
                AllowanceService.AllowanceBALClient objHBAL = new AllowanceService.AllowanceBALClient();
                objHBAL.Open();
                accesstoken = GetAccessToken();
                AllowMapping allowMapping = new AllowMapping();
                allowMapping.EMPTYPE = ddlEmpLoymentType.SelectedValue;
                allowMapping.PAYTYPE = ddlPayType.SelectedValue;
                // Only the session year is sent as the period, so the mappings loaded are those
                // for the logged-in year.
                allowMapping.Period.Year = LoginSession.Year;

                DataSet myDataset = objHBAL.LoadAllowMap(allowMapping, accesstoken);
                gvTDetail.DataSource = myDataset;
                gvTDetail.DataBind();

                // With existing rows, the user can edit them, add more or run Process. With none,
                // only Add New is enabled, because Save and Cancel have nothing to act on yet.
                if (myDataset.Tables[0].Rows.Count > 0)
                {
                    ButtonEnableDisabled("L");
                    btnProcess.Enabled = true;
                }
                else
                {
                    ButtonEnableDisabled("");
                    btnAddNew.Enabled = true;
                }
                objHBAL.Close();
            }
        }

        /// <summary>
        /// Fetches the active codes for the category set on code and binds them to ddl. Every list
        /// ends up with a blank item at index 0, even when the service returns no rows, and the
        /// other methods treat that blank as no selection.
        /// </summary>
        private void LoadCodeAndBindDropDown(Code code, DropDownList ddl)
        {
            accesstoken = GetAccessToken();
            CodeService.CodeBALClient objCBAL = new CodeService.CodeBALClient();

            DataTable dtTemHistory = objCBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];
            if (dtTemHistory.Rows.Count > 0)
            {
                // DESC_CODE is computed as the second column's value followed by the first in
                // brackets; for example, first column "A1" and second "Monthly" give "Monthly
                // [A1]".
                DataColumn dc = dtTemHistory.Columns.Add("DESC_CODE");
                dc.Expression = dtTemHistory.Columns[1].ColumnName + "+' ['+" + dtTemHistory.Columns[0].ColumnName + "+']'";
                // The sort is set on DefaultView, which is the view a DataTable binds through, so
                // the items appear ordered by the second column.
                dtTemHistory.DefaultView.Sort = dtTemHistory.Columns[1].ColumnName + " ASC";
                ddl.DataSource = dtTemHistory;
                ddl.DataBind();
            }

            ddl.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Dropdown Bind
        /// </summary>
        private void DropdownBind()
        {
            // One Code object serves both lookups. Only Category.Code changes between the calls,
            // and IsActive = 1 stays in force for both.
            Code code = new Code();
            code.IsActive = 1;

            //DDL Employment Type - Category Code TEN
            code.Category.Code = "TEN";
            LoadCodeAndBindDropDown(code, ddlEmpLoymentType);

            //DDL Pay Type - Category Code PAT
            code.Category.Code = "PAT";
            LoadCodeAndBindDropDown(code, ddlPayType);            
        }

        /// <summary>
        /// Builds an empty table whose columns match the grid's fields, including the ID data key,
        /// so AddNewRowToGrid can rebuild the grid from it.
        /// </summary>
        private DataTable SetInitialRow()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn("ID", typeof(int)));
            dt.Columns.Add(new DataColumn("EMPTYPE", typeof(string)));
            dt.Columns.Add(new DataColumn("PAYTYPE", typeof(string)));
            dt.Columns.Add(new DataColumn("ALLOW_CODE", typeof(string)));
            dt.Columns.Add(new DataColumn("ALLOW_DESC", typeof(string)));
            dt.Columns.Add(new DataColumn("EFFDATE", typeof(DateTime)));
            dt.Columns.Add(new DataColumn("ENDDATE", typeof(DateTime)));
            dt.Columns.Add(new DataColumn("ALLOWTYPE", typeof(string)));
            dt.Columns.Add(new DataColumn("AMOUNT", typeof(decimal)));

            return dt;
        }

        /// <summary>
        /// Copies every row currently in the grid, with the user's unsaved input, into a fresh
        /// table and then appends one blank row. Rebinding from the posted values is what keeps
        /// in-progress edits from being lost when a row is added.
        /// </summary>
        private void AddNewRowToGrid()
        {
            DataTable dt = SetInitialRow();
            DataRow dr;

            for (int i = 0; i < gvTDetail.Rows.Count; i++)
            {
                dr = dt.NewRow();

                string DetailOldID = gvTDetail.DataKeys[i].Values["ID"].ToString();

                TextBox txtCode = (TextBox)gvTDetail.Rows[i].FindControl("txtCode");
                TextBox txtDescription = (TextBox)gvTDetail.Rows[i].FindControl("txtDescription");
                TextBox txtEffectiveDate = (TextBox)gvTDetail.Rows[i].FindControl("txtEffectiveDate");
                TextBox txtEndDate = (TextBox)gvTDetail.Rows[i].FindControl("txtEndDate");
                DropDownList ddlType = (DropDownList)gvTDetail.Rows[i].FindControl("ddlType");
                TextBox txtAmount = (TextBox)gvTDetail.Rows[i].FindControl("txtAmount");

                // A row with no stored ID gets 0, the same ID the appended blank row carries.
                dr["ID"] = DetailOldID == string.Empty ? 0 : Convert.ToInt32(DetailOldID);
                dr["EMPTYPE"] = ddlEmpLoymentType.SelectedValue;
                dr["PAYTYPE"] = ddlPayType.SelectedValue;
                dr["ALLOW_CODE"] = txtCode.Text;
                dr["ALLOW_DESC"] = txtDescription.Text;

                // Empty date boxes become DBNull so the typed DateTime column accepts them. Text
                // that Convert.ToDateTime cannot parse throws instead.
                if (txtEffectiveDate.Text == string.Empty)
                    dr["EFFDATE"] = DBNull.Value;
                else
                    dr["EFFDATE"] = Convert.ToDateTime(txtEffectiveDate.Text);

                if (txtEndDate.Text == string.Empty)
                    dr["ENDDATE"] = DBNull.Value;
                else
                    dr["ENDDATE"] = Convert.ToDateTime(txtEndDate.Text);

                dr["ALLOWTYPE"] = ddlType.SelectedValue;
                dr["AMOUNT"] = txtAmount.Text == string.Empty ? 0 : Convert.ToDouble(txtAmount.Text);

                dt.Rows.Add(dr);
            }

            // Drop-down values are left blank on the new row, because Save takes the employment
            // and pay type from the page drop-downs and not from the row.
            dr = dt.NewRow();
            dr["ID"] = 0;
            dr["EMPTYPE"] = "";
            dr["PAYTYPE"] = "";
            dr["ALLOW_CODE"] = "";
            dr["ALLOW_DESC"] = "";
            dr["EFFDATE"] = DBNull.Value;
            dr["ENDDATE"] = DBNull.Value;
            dr["ALLOWTYPE"] = "";
            dr["AMOUNT"] = 0;

            dt.Rows.Add(dr);

            gvTDetail.DataSource = dt;
            gvTDetail.DataBind();
        }

        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            // The "N" mode is set before the row is added, and it leaves Process disabled while
            // unsaved rows are on screen.
            ButtonEnableDisabled("N");
            AddNewRowToGrid();
        }

        protected void ddlEmpLoymentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadAllowanceMapping();
        }
        protected void ddlPayType_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadAllowanceMapping();
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            AllowanceService.AllowanceBALClient objHBAL = new AllowanceService.AllowanceBALClient();
            objHBAL.Open();
            accesstoken = GetAccessToken();
            AllowMapping HBO = new AllowMapping();

            List<AllowMapping> AllowMappingnList = new List<AllowMapping>();

            // When validation fails, ValidateData has already shown its message, so nothing is
            // saved.
            if (!ValidateData())
            {
            }
            else
            {
                for (int i = 0; i < gvTDetail.Rows.Count; i++)
                {
                    HBO = new AllowMapping();

                    HBO.EMPTYPE = ddlEmpLoymentType.SelectedValue;
                    HBO.PAYTYPE = ddlPayType.SelectedValue;
                    // New rows come back with ID 0 from AddNewRowToGrid's binding, while loaded
                    // rows carry their stored ID.
                    HBO.ID = Convert.ToInt32(gvTDetail.DataKeys[i].Values["ID"]);
                    HBO.ALLOW_CODE = ((TextBox)gvTDetail.Rows[i].FindControl("txtCode")).Text.Trim();

                    // Rows without a code are skipped, so a blank row added with Add New and left
                    // empty is not saved.
                    if (HBO.ALLOW_CODE == string.Empty)
                        continue;

                    TextBox txtEffectiveDate = (TextBox)gvTDetail.Rows[i].FindControl("txtEffectiveDate");
                    // Empty dates leave EFFDATE and ENDDATE at whatever default AllowMapping gives
                    // them.
                    if (txtEffectiveDate.Text != string.Empty)
                        HBO.EFFDATE = Convert.ToDateTime(txtEffectiveDate.Text);

                    TextBox txtEndDate = (TextBox)gvTDetail.Rows[i].FindControl("txtEndDate");
                    if (txtEndDate.Text != string.Empty)
                        HBO.ENDDATE = Convert.ToDateTime(txtEndDate.Text);

                    HBO.ALLOWTYPE = ((DropDownList)gvTDetail.Rows[i].FindControl("ddlType")).SelectedValue;

                    TextBox txtAmount = (TextBox)gvTDetail.Rows[i].FindControl("txtAmount");
                    if (txtAmount.Text != string.Empty)
                    {
                        double amount;
                        // The first unparseable amount cancels the whole save. The error names
                        // that row's code and nothing is sent for any row.
                        if (!double.TryParse(txtAmount.Text, out amount))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, "Invalid Data. Please check.<br><br><br><br>" + HBO.ALLOW_CODE + " - Amount is not a valid number.", false, null);
                            objHBAL.Close();
                            return;
                        }
                        HBO.AMOUNT = amount;
                    }

                    // Every saved row carries the session's period, year and cycle.
                    HBO.Period.Value = LoginSession.Period;
                    HBO.Period.Year = LoginSession.Year;
                    HBO.Cycle.cCycles = LoginSession.Cycle;
                    HBO.Period.sCycle = LoginSession.Cycle;

                    AllowMappingnList.Add(HBO);
                }

                // All collected rows go to the service in a single SaveAllowMap call. On success
                // the grid is reloaded, which also resets the button states. A service exception
                // is shown to the user in an error message box.
                try
                {
                    objHBAL.SaveAllowMap(AllowMappingnList, accesstoken);
                    LoadAllowanceMapping();
                    MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
                }
                catch (Exception ex)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false, null);
                }
                objHBAL.Close();
            }
        }

        /// <summary>
        /// Fills the popup list of allowance setups for the session year and makes each row
        /// clickable, so that picking a row passes its code and description to client-side script.
        /// </summary>
        private void AllowDeducDataBindingPopup()
        {
            AllowanceSetup AllowanceSetup = new AllowanceSetup();
            List<AllowanceSetup> myDataset = new List<AllowanceSetup>();
            AccessTokenDB accesstokendb = GetAccessTokenDB();

            AllowanceService.AllowanceBALClient objHBAL = new AllowanceService.AllowanceBALClient();
            AllowanceSetup.YEAR = LoginSession.Year;
            myDataset = objHBAL.LoadDataForAllowanceSetupGrid(AllowanceSetup, accesstokendb);
            gvAllowDeducPopup.DataSource = myDataset;
            gvAllowDeducPopup.DataBind();

            //Hide Column
            if (gvAllowDeducPopup.Columns.Count > 0)
            {
                //for hide id 
                gvAllowDeducPopup.Columns[0].Visible = false;
            }

            // The columns are hidden after DataBind, so cells 8 and 9 still hold their bound text
            // for the checks in the loop below.
            if (gvAllowDeducPopup.Columns.Count > 0)
            {
                //HIDE TAXABLE
                gvAllowDeducPopup.Columns[8].Visible = false;
            }
            if (gvAllowDeducPopup.Columns.Count > 0)
            {
                //HIDE EPF
                gvAllowDeducPopup.Columns[9].Visible = false;
            }

            //HIGHLIGHT ON THE PAYMENT TYPE
            for (int i = 0; i < gvAllowDeducPopup.Rows.Count; i++)
            {

                string Taxable = gvAllowDeducPopup.Rows[i].Cells[8].Text;

                // A row can match both checks. Sky blue is assigned second, so when cells 8 and 9
                // both read "T", cell 1 ends up sky blue.
                if (Taxable == "T")
                {
                    gvAllowDeducPopup.Rows[i].Cells[1].BackColor = Color.Yellow;
                }

                string EPF = gvAllowDeducPopup.Rows[i].Cells[9].Text;
                if (EPF == "T")
                {
                    gvAllowDeducPopup.Rows[i].Cells[1].BackColor = Color.SkyBlue;
                }

                gvAllowDeducPopup.Rows[i].Attributes["onmouseover"] = "this.style.cursor='pointer';";
                gvAllowDeducPopup.Rows[i].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvAllowDeducPopup, "Select$" + gvAllowDeducPopup.Rows[i].RowIndex);

                Label lblAllowCode = (Label)gvAllowDeducPopup.Rows[i].FindControl("lblAllowCode");
                string AllowCode = lblAllowCode.Text.ToString().Trim();
                // The description is taken from cell 2's text as it stands, while the code comes
                // from the lblAllowCode label.
                string AllowDesc = gvAllowDeducPopup.Rows[i].Cells[2].Text.ToString().Trim();

                // The code is HTML-decoded so entities from the label, such as &amp;, reach the
                // script as plain characters.
                AllowCode = HttpUtility.HtmlDecode(AllowCode);
                // This assignment replaces the onclick value set a few lines above, so clicking a
                // row calls GetValue. JavaScriptStringEncode escapes quotes and backslashes so
                // that both values fit inside the single-quoted script arguments.
                gvAllowDeducPopup.Rows[i].Attributes["onclick"] = string.Format("javascript:GetValue('{0}','{1}');", HttpUtility.JavaScriptStringEncode(AllowCode), HttpUtility.JavaScriptStringEncode(AllowDesc));

                // Only the first four cells of each row receive the locked CSS class.
                gvAllowDeducPopup.Rows[i].Cells[0].CssClass = "locked";
                gvAllowDeducPopup.Rows[i].Cells[1].CssClass = "locked";
                gvAllowDeducPopup.Rows[i].Cells[2].CssClass = "locked";
                gvAllowDeducPopup.Rows[i].Cells[3].CssClass = "locked";
            }

            objHBAL.Close();
            AllowanceSetup = null;
            myDataset = null;
        }


        /// <summary>
        /// Deletes the single mapping whose ID is in hfDeleteRowID, under the selected pay and
        /// employment type, and then reloads the grid. A missing or non-numeric ID makes
        /// Convert.ToInt32 throw, and that message is shown through the catch block.
        /// </summary>
        protected void btnRowDelete_Click(object sender, EventArgs e)
        {
            AccessToken accesstoken = GetAccessToken();
            AllowanceService.AllowanceBALClient objHBAL = new AllowanceService.AllowanceBALClient();
            AllowMapping allowMapping = new AllowMapping();
            objHBAL.Open();
            try
            {
                allowMapping.ID = Convert.ToInt32(hfDeleteRowID.Value);
                allowMapping.PAYTYPE = ddlPayType.SelectedValue;
                allowMapping.EMPTYPE = ddlEmpLoymentType.SelectedValue;
                objHBAL.DeleteAllowMap(allowMapping, accesstoken);
                LoadAllowanceMapping();

                MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Delete);
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false, null);
            }
            objHBAL.Close();

        }

        /// <summary>
        /// Checks every row with a code and collects all the problems into one message, so the user
        /// sees every error at once. Rows without a code are skipped, which matches Save.
        /// </summary>
        protected bool ValidateData()
        {
            bool flag = true;
            string error = "";
            for (int i = 0; i < gvTDetail.Rows.Count; i++)
            {
                TextBox txtCode = (TextBox)gvTDetail.Rows[i].FindControl("txtCode");
                TextBox txtEffectiveDate = (TextBox)gvTDetail.Rows[i].FindControl("txtEffectiveDate");
                TextBox txtEndDate = (TextBox)gvTDetail.Rows[i].FindControl("txtEndDate");
                DropDownList ddlType = (DropDownList)gvTDetail.Rows[i].FindControl("ddlType");

                bool IsErrorDate = false;

                if (txtCode.Text.Trim() == string.Empty)
                    continue;

                // The order of the dates is checked only when both are filled in; one missing date
                // passes this check.
                if (txtEffectiveDate.Text != string.Empty && txtEndDate.Text != string.Empty)
                {
                    if (Convert.ToDateTime(txtEffectiveDate.Text) > Convert.ToDateTime(txtEndDate.Text))
                    {
                        IsErrorDate = true;
                        error += "<br>" + txtCode.Text;
                        error += " - Eff Date cannot be after End Date.";
                    }
                }

                if (ddlType.SelectedValue == "")
                {

                    // When the same row already failed the date check, the type error is added to
                    // that row's line without repeating the code. For example, code A1 with both
                    // problems gives "<br>A1 - Eff Date cannot be after End Date. - Type cannot be
                    // blank."
                    if (!IsErrorDate)
                    {
                        error += "<br>" + txtCode.Text;
                        error += " - Type cannot be blank.";
                    }
                    else
                    {
                        error += " - Type cannot be blank.";
                    }
                }
            }

            if (error != string.Empty)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Invalid Data. Please check.<br><br><br>" + error, 500, 300, false);
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Sends the session period and cycle, the selected types, and the session and user queries
        /// to GetEmployeeForMatrixTable. The button is enabled only after a load that returned
        /// mapping rows.
        /// </summary>
        protected void btnProcess_Click(object sender, EventArgs e)
        {
            AccessToken accesstoken = GetAccessToken();
            AllowanceService.AllowanceBALClient objHBAL = new AllowanceService.AllowanceBALClient();
            AllowMapping allowMapping = new AllowMapping();
            objHBAL.Open();
            try
            {
                allowMapping.Period.Value = LoginSession.Period;
                allowMapping.Period.sCycle = LoginSession.Cycle;
                allowMapping.EMPTYPE = ddlEmpLoymentType.SelectedValue;
                allowMapping.PAYTYPE = ddlPayType.SelectedValue;
                allowMapping.Query.XQuery = EPayrollSession.XQuery;
                allowMapping.Query.UQuery = EMSGlobal.UserQuery();
                allowMapping.Query.cQuery = GetAllQuery(LoginSession.Period, EPayrollSession.XQuery, EPayrollSession.UQuery);
                objHBAL.GetEmployeeForMatrixTable(allowMapping, accesstoken);
                MsgBoxPayroll(Page, MessageIcon.Success, "Process Done.", false, null);
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false, null);
            }
            objHBAL.Close();
        }
        #endregion


        #region Ampl_Method
        /// <summary>
        /// Download Excel File format
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
        /// <summary>
        /// Builds the report and streams it as an attachment. "P" selects PDF and any other value
        /// gives Excel. When CreateReport returns null it has already shown its own message, so
        /// nothing is written to the response.
        /// </summary>
        protected void btnReport_Click(object sender, EventArgs e)
        {
            FlexCel.Core.ExcelFile xls = CreateReport();

            ReportFormat RF;
            if (ddlReportFormat.SelectedValue == "P")
                RF = ReportFormat.PDF;
            else
                RF = ReportFormat.Excel;

            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    switch (RF)
                    {
                        case ReportFormat.Excel:
                            // Row heights are autofitted across the whole workbook before it is
                            // saved as an .xls stream.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(ms);
                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=AllowanceMatrix.xls");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            // The cookie goes out in the same response as the file, carrying the
                            // page's TokenValue.
                            Response.AppendCookie(new System.Web.HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            // Response.End ends the request by aborting the thread, so the
                            // statements after it in this branch do not run.
                            Response.End();
                            break;


                        case ReportFormat.PDF:
                            using (FlexCel.Render.FlexCelPdfExport obj = new FlexCel.Render.FlexCelPdfExport())
                            {
                                obj.PageSize = new FlexCel.Core.TPaperDimensions(FlexCel.Core.TPaperSize.A4);
                                obj.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;

                                // FlexCel numbers sheets from 1, so only the first sheet is
                                // rendered to A4 PDF, with all fonts replaced during export.
                                xls.ActiveSheet = 1;
                                obj.Workbook = xls;

                                obj.BeginExport(ms);
                                obj.ExportSheet();
                                obj.EndExport();
                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=AllowanceMatrix.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.AppendCookie(new System.Web.HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.Flush();
                                Response.End();
                            }
                            break;
                    }
                }
            }
        }



        /// <summary>
        /// Create Excel File Formate
        /// </summary>
        /// <returns></returns>
        protected FlexCel.Core.ExcelFile CreateReport()
        {
            try
            {
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);

                string strTemplatePath = string.Empty;
                if (ddlGroupBy.SelectedValue == "E")
                    strTemplatePath = "../Upload/Template/AllowanceMatrixGroupByEmpType.xls";
                else
                    strTemplatePath = "../Upload/Template/AllowanceMatrixGroupByPayType.xls";

                if (!string.IsNullOrEmpty(strTemplatePath))
                {
                    xls.Open(MapPath(strTemplatePath));

                    using (FlexCel.Report.FlexCelReport report = new FlexCel.Report.FlexCelReport())
                    {
                        System.Data.DataSet dataSet = new System.Data.DataSet();

                        AllowanceService.AllowanceBALClient objHBAL = new AllowanceService.AllowanceBALClient();
                        objHBAL.Open();
                        accesstoken = GetAccessToken();
                        AllowMapping allowMapping = new AllowMapping();
                        allowMapping.EMPTYPE = ddlEmpLoymentType.SelectedValue;
                        allowMapping.PAYTYPE = ddlPayType.SelectedValue;
                        allowMapping.Period.Year = LoginSession.Year;
                        // Only the year is passed to LoadAllAllowMap. The types set on
                        // allowMapping are not sent, so the drop-down selections do not filter the
                        // report data.
                        dataSet = objHBAL.LoadAllAllowMap(allowMapping.Period.Year, accesstoken);


                        #region dataSet
                        // The first table is renamed dt_Mapping because FlexCelReport exposes
                        // tables to the template by name.
                        if (dataSet != null)
                            if (dataSet.Tables.Count > 0)
                                if (dataSet.Tables[0] != null)
                                    dataSet.Tables[0].TableName = "dt_Mapping";
                        #endregion

                        #region property
                        if (dataSet != null)
                        {
                            report.AddTable(dataSet);
                            // CompanyName, Dates and UserID are set as report variables; Dates is
                            // today's date in short format.
                            report.SetValue("CompanyName", GetCompanyName());
                            report.SetValue("Dates", System.DateTime.Now.ToShortDateString());
                            report.SetValue("UserID", EPayrollSession.sUserId);
                            report.Run(xls);
                            return xls;
                        }
                        #endregion
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }

                return null;
            }
            catch (Exception ex)
            {
                // Out-of-memory failures are recognised by their message text. They trigger a
                // collection and a prompt to shorten the range, and every other exception shows
                // its own message.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Get Company Name from Company Table
        /// </summary>
        /// <returns></returns>
        protected string GetCompanyName()
        {
            // Looks up the company name for the session's company code, using the accesstoken
            // field set earlier in CreateReport.
            CompanyService.CompanyBALClient objHBAL = new CompanyService.CompanyBALClient();
            Company CompanyBO = new Company();

            CompanyBO.Code = EPayrollSession.sCompanyCode;
            return objHBAL.LoadNamebyCode(CompanyBO, accesstoken);
        }
        #endregion

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Reloading from the service discards unsaved edits and any added rows, and restores
            // the button states of a plain load.
            LoadAllowanceMapping();
        }
    }
}
