/*
 * Code-behind for a payroll matrix report page: the user picks a code category for the X axis, the
 * Y axis and up to two row groupings, ticks codes in grids (or types numeric from-to bands when
 * the Y axis is salary, age or service), and exports the result as Excel or PDF. Selections can be
 * saved by name under the session's group profile and reloaded, with codes stored pipe-separated
 * and bands as "from-to" pairs joined by "#". On export, GetValue turns the selections into a
 * Matrix with quoted, comma-separated codes, picks a template by grouping depth and print option,
 * and rewrites that template on disk with Aspose.Cells as one column of report tags per X code
 * plus SUM formulas. CreateReport then opens the same template with FlexCel, fills the tags from
 * the DataSet the matrix service returns, and ExportReport streams it to the browser. The matrix
 * and the period, user and option fields live only for the current request, so GetValue must run
 * before ExportReport in the same postback.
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
using System.Text;
using System.IO;

using eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.Solution.Shared.Util;
using Lorrerex.Misc;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.MatrixService;
using Lorrerex.eSolution.ePayroll.CompanyService;

using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Render;

using Aspose.Cells;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class MatrixIndex : EPayrollBasePage
    {
        /// <summary>
        /// Service clients are created anew inside each method that uses one; these fields only
        /// hold the most recent instance.
        /// </summary>
        CodeBALClient codeBAL;
        MatrixBALClient matrixBAL;
        CompanyBALClient companyBAL;

        /// <summary>
        /// Set by GetValue from the session tokens and the print option, then read by CreateReport,
        /// GetMonthAndYear and LoadData; a page instance serves one request, so these hold values
        /// only after GetValue has run in the current postback.
        /// </summary>
        protected string sPeriod;
        protected char sOption;
        protected string sLevel= string.Empty;

        /// <summary>
        /// Virtual path of the template chosen by GetValue; the WriteToExcelBy methods rewrite that
        /// file and CreateReport reopens it, so both must see the same path. It stays empty when
        /// GetValue stops early, and CreateReport then reports an invalid template path.
        /// </summary>
        protected string sFileName = string.Empty;
        protected string sUserId = string.Empty;

        /// <summary>
        /// Y-axis types that are numeric bands rather than code lists. The values must match those
        /// bindddl adds to the Y dropdown, because the Y-axis handler, btnSaveUpdate, GetValue and
        /// GridMatric_SelectedIndexChanging use this list to choose between the code grid and the
        /// range grid.
        /// </summary>
        List<string> rangeTypeList = new List<string>() { "SALARY", "AGE", "SERVICEYEAR", "SERVICEMONTH" };

        /// <summary>
        /// Rebuilt from the controls or the service in each request that needs it; ExportReport and
        /// LoadData read the instance GetValue built.
        /// </summary>
        Matrix matrix;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Dropdowns are bound only on the first request; later postbacks rely on view state to
            // keep their items and selections, so rebinding here would reset the user's choices.
            if (!Page.IsPostBack)
            {
                bindddl(ddlAxisX, false);
                bindddl(ddlAxisY, true);
                bindddl(ddlRow1, false);
                bindddl(ddlRow2, false);
                // The range editor starts hidden and is shown only when a band type is picked for
                // the Y axis.
                panelRange.Visible = false;
            }
        }

        /// <summary>
        /// Fills a dropdown with the group types from the matrix service. With withRange, the four
        /// band types are appended with the same values as rangeTypeList; only the Y axis gets
        /// them. A blank row is inserted at the top and selected, so a fresh page has no axis
        /// chosen and GetValue's required-axis check catches it.
        /// </summary>
        protected void bindddl(DropDownList ddl, bool withRange)
        {
            AccessToken accessToken = GetAccessToken();
            matrixBAL = new MatrixBALClient();
            DataTable dt = matrixBAL.LoadGroupType(accessToken).Tables[0];

            if (withRange)
            {
                dt.Rows.Add("SALARY", "Basic Salary");
                dt.Rows.Add("AGE", "Age");
                dt.Rows.Add("SERVICEYEAR", "Service Year");
                dt.Rows.Add("SERVICEMONTH", "Service Month");
            }

            DataRow dr = dt.NewRow();
            dr[0] = "";
            dr[1] = "";
            dt.Rows.InsertAt(dr, 0);
            ddl.DataSource = dt;
            ddl.DataBind();
            ddl.SelectedIndex = 0;

        }

        /// <summary>
        /// Opens the print dialog without setting a format, so btnPreview_Click exports only if an
        /// earlier export button left its argument set.
        /// </summary>
        protected void btnPreview1_Click(object sender, EventArgs e)
        {
            ModalPopupExtenderPrint.Show();
        }

        /// <summary>
        /// Builds a quoted, comma-separated list of the codes in cell 1 of the checked rows.
        /// Tracing codes A and B: the string starts as ', becomes 'A',' and then 'A','B',' and
        /// dropping the last two characters gives 'A','B'. With nothing checked it stays a single
        /// quote and the method returns an empty string, which GetValue reads as no selection. The
        /// WriteToExcelBy methods depend on this quoted form when they strip the quotes from each
        /// entry.
        /// </summary>
        protected string GetFieldbyGridID(GridView gv, string ckbName)
        {
            string sValue = "'";

            if (gv.Rows.Count == 0)
                return "";

            for (int i = 0; i < gv.Rows.Count; i++)
            {
                CheckBox ckb = (CheckBox)gv.Rows[i].FindControl(ckbName);
                if (ckb.Checked)
                {
                    sValue += gv.Rows[i].Cells[1].Text.ToString().Trim() + "','";
                }
            }

            // A length above two means at least one code was appended, since the seed alone is one
            // character.
            if (sValue.Length > 2)
            {
                // GridView cell text comes back HTML-encoded. Removing "amp;" turns "&amp;" back
                // into "&" so the codes match the stored values.
                sValue = sValue.Replace("amp;", "");
                return (sValue.Substring(0, sValue.Length - 2));
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Same selection as GetFieldbyGridID but in the stored form: each code is followed by a
        /// pipe, so A and B give "A|B|" with the trailing pipe kept. LoadGrid splits this on '|' to
        /// re-tick the rows when a saved matrix is loaded; nothing checked gives an empty string.
        /// </summary>
        protected string GetFieldbyGridIDSavetoDB(GridView gv, string ckbName)
        {
            string sValue = "";

            if (gv.Rows.Count == 0)
                return "";

            for (int i = 0; i < gv.Rows.Count; i++)
            {
                CheckBox ckb = (CheckBox)gv.Rows[i].FindControl(ckbName);
                if (ckb.Checked)
                {
                    sValue += gv.Rows[i].Cells[1].Text.ToString().Trim() + "|";
                }
            }

            // The same decoding as GetFieldbyGridID, so saved codes hold "&" rather than "&amp;".
            sValue = sValue.Replace("amp;", "");

            return (sValue);
        }

        protected void btnReset_Click(object sender, EventArgs e)
        {
            // Redirecting reloads the page as a first request, so Page_Load rebinds the dropdowns
            // and the grids and panels return to their initial state.
            Response.Redirect("MatrixIndex.aspx");
        }

        /// <summary>
        /// Rebinding the X-axis grid for the chosen category recreates its rows, so ticks made
        /// before the change are lost.
        /// </summary>
        protected void ddlAxisX_SelectedIndexChanged(object sender, EventArgs e)
        {
            Code code = new Code();
            code.IsActive = 1;
            code.Category.Code = ddlAxisX.SelectedItem.Value.Trim();

            BindCodetogrid(GridAxisX, code);
        }

        /// <summary>
        /// Shared by all four grids: loads the codes and descriptions for the category and active
        /// flag carried by the Code and binds them. GetFieldbyGridID, GetFieldbyGridIDSavetoDB and
        /// LoadGrid all read the code from cell 1 of these rows.
        /// </summary>
        protected void BindCodetogrid(GridView grid, Code code)
        {
            codeBAL = new CodeBALClient();
            AccessToken accessToken = GetAccessToken();
            grid.DataSource = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accessToken);
            grid.DataBind();
        }

        protected void ddlAxisY_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A band type swaps the code grid for the range editor; any other type shows the code
            // grid and loads that category's codes. Both panels are set each time so only one is
            // visible.
            if (rangeTypeList.Contains(ddlAxisY.SelectedItem.Value.Trim()))
            {
                panelRange.Visible = true;
                Panel2.Visible = false;
            }
            else
            {
                Panel2.Visible = true;
                panelRange.Visible = false;

                Code code = new Code();
                code.IsActive = 1;
                code.Category.Code = ddlAxisY.SelectedItem.Value.Trim();

                BindCodetogrid(GridAxisY, code);
            }
        }

        protected void ddlRow1_SelectedIndexChanged(object sender, EventArgs e)
        {
            Code code = new Code();
            code.IsActive = 1;
            code.Category.Code = ddlRow1.SelectedItem.Value.Trim();

            BindCodetogrid(GridRow1, code);
        }

        protected void ddlRow2_SelectedIndexChanged(object sender, EventArgs e)
        {
            Code code = new Code();
            code.IsActive = 1;
            code.Category.Code = ddlRow2.SelectedItem.Value.Trim();

            BindCodetogrid(GridRow2, code);
        }

        /// <summary>
        /// GetValue builds the matrix and rewrites the template before any export. The export
        /// buttons record the requested format in their CommandArgument, which persists in view
        /// state across postbacks; if neither is set, the template is still rewritten but nothing
        /// is sent. When GetValue stops on a missing axis, the export still runs and CreateReport
        /// reports the empty template path.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            GetValue();

            ModalPopupExtenderPrint.Hide();

            if (this.btnExportPDF.CommandArgument == "P")
            {
                ExportReport(ReportFormat.PDF);
            }
            if (this.btnExportExcel.CommandArgument == "E")
            {
                ExportReport(ReportFormat.Excel);
            }
        }

        /// <summary>
        /// The header check box sets every row box in the X-axis grid to its own state.
        /// itemCheckbox1 is the ID read from this grid everywhere, as itemCheckbox2, 3 and 4 are
        /// for the Y-axis grid and the two row grids.
        /// </summary>
        protected void chbAxisX_CheckedChanged(object sender, EventArgs e)
        {
            if (((CheckBox)sender).Checked)
            {
                for (int i = 0; i < GridAxisX.Rows.Count; i++)
                {
                    ((CheckBox)(GridAxisX.Rows[i].FindControl("itemCheckbox1"))).Checked = true;
                }
            }
            else
            {
                for (int i = 0; i < GridAxisX.Rows.Count; i++)
                {
                    ((CheckBox)(GridAxisX.Rows[i].FindControl("itemCheckbox1"))).Checked = false;
                }
            }
        }

        protected void chbAxisY_CheckedChanged(object sender, EventArgs e)
        {
            if (((CheckBox)sender).Checked)
            {
                for (int i = 0; i < GridAxisY.Rows.Count; i++)
                {
                    ((CheckBox)(GridAxisY.Rows[i].FindControl("itemCheckbox2"))).Checked = true;
                }
            }
            else
            {
                for (int i = 0; i < GridAxisY.Rows.Count; i++)
                {
                    ((CheckBox)(GridAxisY.Rows[i].FindControl("itemCheckbox2"))).Checked = false;
                }
            }
        }

        protected void chbRow1_CheckedChanged(object sender, EventArgs e)
        {
            if (((CheckBox)sender).Checked)
            {
                for (int i = 0; i < GridRow1.Rows.Count; i++)
                {
                    ((CheckBox)(GridRow1.Rows[i].FindControl("itemCheckbox3"))).Checked = true;
                }
            }
            else
            {
                for (int i = 0; i < GridRow1.Rows.Count; i++)
                {
                    ((CheckBox)(GridRow1.Rows[i].FindControl("itemCheckbox3"))).Checked = false;
                }
            }
        }

        protected void chbRow2_CheckedChanged(object sender, EventArgs e)
        {
            if (((CheckBox)sender).Checked)
            {
                for (int i = 0; i < GridRow2.Rows.Count; i++)
                {
                    ((CheckBox)(GridRow2.Rows[i].FindControl("itemCheckbox4"))).Checked = true;
                }
            }
            else
            {
                for (int i = 0; i < GridRow2.Rows.Count; i++)
                {
                    ((CheckBox)(GridRow2.Rows[i].FindControl("itemCheckbox4"))).Checked = false;
                }
            }
        }

        /// <summary>
        /// Rebuilds the band list from what is typed in the grid, then appends a zero-to-zero row
        /// for the user to edit. The grid keeps no data source across postbacks, so reading back
        /// each row's from and to editors is what preserves the entries already typed.
        /// </summary>
        protected void btnAddRange_Click(object sender, EventArgs e)
        {
            DataTable dtSalaryRange = new DataTable();
            dtSalaryRange.Columns.Add("FROM", typeof(double));
            dtSalaryRange.Columns.Add("TO", typeof(double));
            DataRow drScheme = null;

            if (GridViewRange.Rows.Count > 0)
            {
                for (int i = 0; i < GridViewRange.Rows.Count; i++)
                {
                    drScheme = dtSalaryRange.NewRow();
                    Lorrerex.eSolution.Controls.WebNumericEdit webScheme = (Lorrerex.eSolution.Controls.WebNumericEdit)GridViewRange.Rows[i].FindControl("txtRange1");
                    drScheme["FROM"] = webScheme.Text.ToString().Trim();
                    Lorrerex.eSolution.Controls.WebNumericEdit webScheme2 = (Lorrerex.eSolution.Controls.WebNumericEdit)GridViewRange.Rows[i].FindControl("txtRange2");
                    drScheme["TO"] = webScheme2.Text.ToString().Trim();

                    dtSalaryRange.Rows.Add(drScheme);
                }
            }

            drScheme = dtSalaryRange.NewRow();
            drScheme["FROM"] = 0;
            drScheme["TO"] = 0;

            dtSalaryRange.Rows.Add(drScheme);

            GridViewRange.DataSource = dtSalaryRange;
            GridViewRange.DataBind();
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            ModalPopupExtenderSave.Show();
        }

        /// <summary>
        /// Creates a named matrix record under the session's group profile with only name and
        /// description. The name and description are copied into lblCode and txtDescr2, which
        /// btnSaveUpdate uses to find and update the record, so a matrix must be created here or
        /// selected from the list before the axis choices are saved.
        /// </summary>
        protected void btnSaveNew_Click(object sender, EventArgs e)
        {
            if (txtName.Text.Trim() != "")
            {
                matrix = new Matrix();
                matrixBAL = new MatrixBALClient();

                matrix.Name = txtName.Text.Trim();
                matrix.GroupProfileMaster.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SGroupId;
                matrix.Description = txtDescr.Text.Trim();

                AccessToken accessToken = GetAccessToken();

                // Names are unique per group profile; on a duplicate the method stops before
                // inserting and the dialog fields keep their text.
                if (matrixBAL.NameandGroupProfileMasterCodeExists(matrix, accessToken))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Name already Exists!");
                    return;
                }

                matrixBAL.Insert(matrix, accessToken);
                MsgBoxPayroll(Page, MessageIcon.Success, "New Report Added successfully!");

                txtDescr2.Text = txtDescr.Text.Trim();
                lblCode.Text = txtName.Text.Trim();

                // Dropdowns go back to their blank first item; the grids keep their bound rows.
                ddlAxisX.SelectedIndex = 0;
                ddlAxisY.SelectedIndex = 0;
                ddlRow1.SelectedIndex = 0;
                ddlRow2.SelectedIndex = 0;

                txtName.Text = "";
                txtDescr.Text = "";
            }
            else
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Please enter name!");
                return;
            }
        }

        /// <summary>
        /// Saves the current axis and row selections into the record named by lblCode for the
        /// session's group profile. Code grids are stored pipe-separated through
        /// GetFieldbyGridIDSavetoDB and a band Y axis as from-to pairs; each dropdown value becomes
        /// that axis's SearchType, which LoadGrid and the band branch of
        /// GridMatric_SelectedIndexChanging use to reselect the category on reload.
        /// </summary>
        protected void btnSaveUpdate_Click(object sender, EventArgs e)
        {
            matrixBAL = new MatrixBALClient();

            matrix = new Matrix();

            AccessToken accessToken = GetAccessToken();

            matrix.AxisX.SearchParam = GetFieldbyGridIDSavetoDB(GridAxisX, "itemCheckbox1");

            if (!rangeTypeList.Contains(ddlAxisY.SelectedItem.Value.Trim()))
            {
                matrix.AxisY.SearchParam = GetFieldbyGridIDSavetoDB(GridAxisY, "itemCheckbox2");
            }
            else
            {
                for (int i = 0; i < GridViewRange.Rows.Count; i++)
                {
                    Lorrerex.eSolution.Controls.WebNumericEdit webFrom = (Lorrerex.eSolution.Controls.WebNumericEdit)GridViewRange.Rows[i].FindControl("txtRange1");
                    Lorrerex.eSolution.Controls.WebNumericEdit webTo = (Lorrerex.eSolution.Controls.WebNumericEdit)GridViewRange.Rows[i].FindControl("txtRange2");
                    // Rows with either box empty are skipped. double.Parse followed by ToString
                    // normalizes the typed text, so "1000.00" is stored as "1000", using the
                    // server's current culture for both steps.
                    if ((webFrom.Text.ToString().Trim() != "") && (webTo.Text.ToString().Trim() != ""))
                    {
                        // Each complete row is written as "from-to" with a trailing "#". For
                        // example, 1000 to 2000 and 2000 to 3000 become "1000-2000#2000-3000#".
                        // The last "#" is then trimmed. With no complete row the value stays
                        // empty.
                        matrix.AxisY.SearchParam += double.Parse(webFrom.Text.ToString()).ToString() + "-" + double.Parse(webTo.Text.ToString()).ToString().Trim() + "#";
                    }
                }
                matrix.AxisY.SearchParam = string.IsNullOrEmpty(matrix.AxisY.SearchParam) ? "" : matrix.AxisY.SearchParam.Substring(0, matrix.AxisY.SearchParam.Length - 1);
            }

            matrix.RowA.SearchParam = GetFieldbyGridIDSavetoDB(GridRow1, "itemCheckbox3");
            matrix.RowB.SearchParam = GetFieldbyGridIDSavetoDB(GridRow2, "itemCheckbox4");

            matrix.AxisX.SearchType = ddlAxisX.SelectedValue.Trim();
            matrix.AxisY.SearchType = ddlAxisY.SelectedValue.Trim();
            matrix.RowA.SearchType = ddlRow1.SelectedValue.Trim();
            matrix.RowB.SearchType = ddlRow2.SelectedValue.Trim();

            matrix.Name = lblCode.Text.Trim();
            matrix.Description = txtDescr2.Text.Trim();

            matrix.GroupProfileMaster.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SGroupId;

            matrixBAL.UpdatebyNameandGroupProfileMasterCode(matrix, accessToken);

            MsgBoxPayroll(Page, MessageIcon.Success, "Report saved successfully!");
        }

        /// <summary>
        /// The list is bound just before the popup opens, so it shows the records as they are at
        /// that moment.
        /// </summary>
        protected void btnSelect_Click(object sender, EventArgs e)
        {
            BindGridMatric();

            ModalPopupExtenderMatricList.Show();
        }

        /// <summary>
        /// Loads every saved matrix of the session's group profile; selection reads the name from
        /// cell 1 of these rows and deletion reads it from the row's data key.
        /// </summary>
        protected void BindGridMatric()
        {
            AccessToken accessToken = GetAccessToken();
            matrixBAL = new MatrixBALClient();
            GroupProfileMaster gps = new GroupProfileMaster();
            gps.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SGroupId;
            GridMatric.DataSource = matrixBAL.LoadByGroupProfileMasterCode(gps, accessToken);
            GridMatric.DataBind();
        }

        /// <summary>
        /// Restores a saved matrix: loads it by the name in cell 1 of the chosen row, shows its
        /// name and description in the fields btnSaveUpdate writes back from, then reselects each
        /// dropdown and re-ticks the saved codes. A band Y axis instead rebuilds the range grid
        /// from its stored pairs.
        /// </summary>
        protected void GridMatric_SelectedIndexChanging(object sender, GridViewSelectEventArgs e)
        {
            AccessToken accessToken = GetAccessToken();

            GridViewRow gr = GridMatric.Rows[e.NewSelectedIndex];
            matrixBAL = new MatrixBALClient();

            matrix = new Matrix();
            matrix.Name = gr.Cells[1].Text.Trim().ToString();
            matrix.GroupProfileMaster.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SGroupId;
            // The service fills the Matrix passed by reference, so the fields read below come from
            // the stored record.
            matrixBAL.LoadSingleByNameandGroupProfileMasterCode(ref matrix, accessToken);

            lblCode.Text = matrix.Name;
            txtDescr2.Text = matrix.Description;

            LoadGrid(GridAxisX, "itemCheckbox1", ddlAxisX, matrix.AxisX);

            if (!rangeTypeList.Contains(matrix.AxisY.SearchType))
            {
                panelRange.Visible = false;
                // The code grid is collapsed by height here; its Visible setting is left as the
                // Y-axis handler last set it.
                Panel2.Height = 150;
                LoadGrid(GridAxisY, "itemCheckbox2", ddlAxisY, matrix.AxisY);
            }
            else
            {
                // An empty saved type leaves the dropdown's current choice in place.
                if (matrix.AxisY.SearchType != "")
                {
                    ddlAxisY.SelectedValue = matrix.AxisY.SearchType;
                }
                panelRange.Visible = true;
                Panel2.Height = 0;

                DataTable dt = new DataTable();
                dt.Columns.Add("FROM", typeof(string));
                dt.Columns.Add("TO", typeof(string));
                DataRow drScheme = null;

                // Stored bands are split on '#' and then '-': "1000-2000#2000-3000" gives two
                // rows, 1000 to 2000 and 2000 to 3000. An empty value gives one row with an empty
                // FROM, and an entry with no '-' leaves TO unset; the columns are strings so these
                // empty cells are allowed.
                string[] splitArray = matrix.AxisY.SearchParam.Trim().Split('#');

                foreach (string s in splitArray)
                {
                    string[] splitArray2 = s.Split('-');

                    drScheme = dt.NewRow();
                    drScheme["FROM"] = splitArray2[0];
                    if (splitArray2.Length > 1)
                    {
                        drScheme["TO"] = splitArray2[1];
                    }

                    dt.Rows.Add(drScheme);
                }

                GridViewRange.DataSource = dt;
                GridViewRange.DataBind();
            }

            LoadGrid(GridRow1, "itemCheckbox3", ddlRow1, matrix.RowA);
            LoadGrid(GridRow2, "itemCheckbox4", ddlRow2, matrix.RowB);
        }

        /// <summary>
        /// Selects the saved category in the dropdown, keeping the current choice when the saved
        /// type is empty; a non-empty type must be one of the dropdown's values, since setting
        /// SelectedValue to a missing value throws. It then rebinds the grid with that category's
        /// active codes and ticks each row whose code appears in the pipe-separated SearchParam.
        /// The empty entry after the trailing pipe only matches a row whose code is empty.
        /// </summary>
        protected void LoadGrid(GridView grid, string name, DropDownList ddl, Search search)
        {
            if (search.SearchType != "")
            {
                ddl.SelectedValue = search.SearchType;
            }


            Code code = new Code();
            code.IsActive = 1;
            code.Category.Code = ddl.SelectedValue;
            BindCodetogrid(grid, code);

            string[] splitArray = search.SearchParam.Split('|');

            if (splitArray.Length != 0)
            {
                for (int j = 0; j < splitArray.Length; j++)
                {
                    foreach (GridViewRow gdvr in grid.Rows)
                    {
                        // Cell text is HTML-encoded, so "&amp;" is decoded before it is compared
                        // with the stored raw code.
                        if (gdvr.Cells[1].Text.Trim().Replace("&amp;", "&") == splitArray[j].Trim())
                            ((CheckBox)(gdvr.FindControl(name))).Checked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the saved matrix named by the row's data key under the session's group profile;
        /// a blank key does nothing. The list is then rebound and its popup shown again so the user
        /// stays in it.
        /// </summary>
        protected void GridMatric_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            matrix = new Matrix();
            matrix.Name = GridMatric.DataKeys[e.RowIndex].Value.ToString();
            matrix.GroupProfileMaster.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SGroupId;
            if (string.IsNullOrWhiteSpace(matrix.Name))
            {
                return;
            }

            AccessToken accessToken = GetAccessToken();
            matrixBAL = new MatrixBALClient();

            matrixBAL.DeletebyNameandGroupProfileMasterCode(matrix, accessToken);

            BindGridMatric();

            ModalPopupExtenderMatricList.Show();
        }

        /// <summary>
        /// Collects the selections into a new Matrix for reporting: codes in quoted,
        /// comma-separated form, bands as from-to pairs joined by '#', and the dropdown values as
        /// search types. After checking that both axes are chosen it reads the period and user from
        /// the session tokens, picks a template by how many row groupings are filled, and rewrites
        /// it with the matching WriteToExcelBy method. The Matrix built here is the one LoadData
        /// and ExportReport use later in the request.
        /// </summary>
        protected void GetValue()
        {
            string strAxisX = GetFieldbyGridID(GridAxisX, "itemCheckbox1");
            string strAxisY = "";

            matrix = new Matrix();

            // A band Y axis is read from the range grid in the same from-to form btnSaveUpdate
            // stores, instead of from code checkboxes.
            if (!rangeTypeList.Contains(ddlAxisY.SelectedItem.Value.Trim()))
            {
                strAxisY = GetFieldbyGridID(GridAxisY, "itemCheckbox2");
            }
            else
            {
                for (int i = 0; i < GridViewRange.Rows.Count; i++)
                {
                    Lorrerex.eSolution.Controls.WebNumericEdit webFrom = (Lorrerex.eSolution.Controls.WebNumericEdit)GridViewRange.Rows[i].FindControl("txtRange1");
                    Lorrerex.eSolution.Controls.WebNumericEdit webTo = (Lorrerex.eSolution.Controls.WebNumericEdit)GridViewRange.Rows[i].FindControl("txtRange2");
                    if ((webFrom.Text.ToString().Trim() != "") && (webTo.Text.ToString().Trim() != ""))
                    {
                        strAxisY += double.Parse(webFrom.Text.ToString()).ToString() + "-" + double.Parse(webTo.Text.ToString()).ToString().Trim() + "#";
                    }
                }
                // Drops the trailing '#'; with no complete band the value stays empty.
                strAxisY = strAxisY.Length > 0 ? strAxisY.Substring(0, strAxisY.Length - 1) : "";
            }

            string strRow1 = GetFieldbyGridID(GridRow1, "itemCheckbox3");
            string strRow2 = GetFieldbyGridID(GridRow2, "itemCheckbox4");

            matrix.AxisX.SearchType = ddlAxisX.SelectedItem.Value.Trim();
            matrix.AxisY.SearchType = ddlAxisY.SelectedItem.Value.Trim();
            matrix.RowA.SearchType = ddlRow1.SelectedItem.Value.Trim();
            matrix.RowB.SearchType = ddlRow2.SelectedItem.Value.Trim();


            matrix.AxisX.SearchParam = strAxisX;
            matrix.AxisY.SearchParam = strAxisY;
            matrix.RowA.SearchParam = strRow1;
            matrix.RowB.SearchParam = strRow2;


            // The dropdown texts and print option are kept in the session under these keys; of
            // them, only Option is read back in this class, just below.
            Session["AxisXDescr"] = ddlAxisX.SelectedItem.Text.ToString().Trim();
            Session["AxisYDescr"] = ddlAxisY.SelectedItem.Text.ToString().Trim();
            Session["Row1Descr"] = ddlRow1.SelectedItem.Text.ToString().Trim();
            Session["Row2Descr"] = ddlRow2.SelectedItem.Text.ToString().Trim();

            Session["Option"] = radioPrintOption.SelectedItem.Value.ToString().Trim();

            if (strRow1 == "" && strRow2 == "")
                sLevel = "0";

            if (strRow1 != "" && strRow2 == "")
                sLevel = "1";

            if (strRow1 != "" && strRow2 != "")
                sLevel = "2";

            // Both axes are required. Returning here leaves sFileName empty and no template
            // rewritten.
            if (ddlAxisX.SelectedItem.Value.Trim() == "" || ddlAxisY.SelectedItem.Value.Trim() == "")
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "X Axis and Y Axis are required!!");
                return;
            }

            sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString();
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            // The print option value must be exactly one character, since char.Parse throws on
            // empty or longer text.
            sOption = char.Parse(Session["Option"].ToString().Trim());

            // Template choice: no row grouping uses the base templates, RowA alone the BY1 set and
            // both rows the BY2 set; within each, option A takes the HeadCount file, B or D the
            // Percentage file and any other option the plain one. The tests read the selected
            // codes rather than the dropdowns, so RowB codes without RowA codes match none of the
            // three branches and no template is chosen.
            if (matrix.RowA.SearchParam.Trim() == "" && matrix.RowB.SearchParam.Trim() == "")
            {
                sFileName = "../upload/reportflex/MaxtricReport.xls";

                if (sOption == 'A')
                {
                    sFileName = "../upload/reportflex/MaxtricReport_HeadCount.xls";
                }
                else if (sOption == 'B' || sOption == 'D')
                {
                    sFileName = "../upload/reportflex/MaxtricReport_Percentage.xls";
                }

                WriteToExcelBy0();
            }


            if (matrix.RowA.SearchParam.Trim() != "" && matrix.RowB.SearchParam.Trim() == "")
            {
                sFileName = "../upload/reportflex/MaxtricReport_BY1.xls";

                if (sOption == 'A')
                {
                    sFileName = "../upload/reportflex/MaxtricReport_BY1_HeadCount.xls";
                }
                else if (sOption == 'B' || sOption == 'D')
                {
                    sFileName = "../upload/reportflex/MaxtricReport_BY1_Percentage.xls";
                }

                WriteToExcelBy1();
            }

            if (matrix.RowA.SearchParam.Trim() != "" && matrix.RowB.SearchParam.Trim() != "")
            {
                sFileName = "../upload/reportflex/MaxtricReport_BY2.xls";

                if (sOption == 'A')
                {
                    sFileName = "../upload/reportflex/MaxtricReport_BY2_HeadCount.xls";
                }
                else if (sOption == 'B' || sOption == 'D')
                {
                    sFileName = "../upload/reportflex/MaxtricReport_BY2_Percentage.xls";
                }

                WriteToExcelBy2();
            }

        }

        /// <summary>
        /// Looks up the name for the session's company code through the company service;
        /// CreateReport puts it in the CompanyName report value.
        /// </summary>
        protected string GetCompanyName()
        {
            companyBAL = new CompanyBALClient();
            string companyName = string.Empty;
            Company company = new Company();

            company.Code = EPayrollSession.sCompanyCode;

            AccessToken accessToken = GetAccessToken();

            companyName = companyBAL.LoadNamebyCode(company, accessToken);

            return companyName;
        }

        /// <summary>
        /// Formats sPeriod as an upper-case month name and year, taking the year from the first
        /// four characters and the month from the last two; a period ending in "03" gives MARCH
        /// followed by its year. A month outside 1 to 12 gives an empty name, and non-digit month
        /// text makes int.Parse throw.
        /// </summary>
        protected string GetMonthAndYear()
        {
            string year = sPeriod.Substring(0, 4);
            string month = sPeriod.Substring(sPeriod.Length - 2);

            int month_number = int.Parse(month);

            switch (month_number)
            {
                case 1: month = "JANUARY";
                    break;
                case 2: month = "FEBRUARY ";
                    break;
                case 3: month = "MARCH";
                    break;
                case 4: month = "APRIL";
                    break;
                case 5: month = "MAY";
                    break;
                case 6: month = "JUNE";
                    break;
                case 7: month = "JULY";
                    break;
                case 8: month = "AUGUST";
                    break;
                case 9: month = "SEPTEMBER";
                    break;
                case 10: month = "OCTOBER";
                    break;
                case 11: month = "NOVEMBER";
                    break;
                case 12: month = "DECEMBER";
                    break;
                default: month = "";
                    break;
            }

            return (month + " " + year);

        }

        /// <summary>
        /// Opens the template GetValue chose and rewrote, fills it with FlexCelReport from
        /// LoadData's DataSet plus page-level values (company, period, run date and time, user),
        /// autofits and recalculates, and returns the workbook. The template path check, a null
        /// DataSet and any exception each return null, the first and last after a message box, and
        /// ExportReport then sends nothing.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string txtPath = sFileName;

                if (!String.IsNullOrEmpty(txtPath))
                {
                    // Page.MapPath resolves the relative template path against this page's
                    // location.
                    xls.Open(Page.MapPath(txtPath));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();

                        ds = LoadData();

                        if (ds != null)
                        {
                            // Each table in the DataSet is registered under its table name, which
                            // is how the <#Table.Column> tags written into the template by the
                            // WriteToExcelBy methods find their data.
                            fr.AddTable(ds);

                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("MonthAndYear", GetMonthAndYear());
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            // Period takes characters 4 and 5 of sPeriod as the month, so it needs
                            // a period at least six characters long with the month right after the
                            // four-digit year.
                            fr.SetValue("Period", GetMonth(sPeriod.Substring(4, 2)) + " " + sPeriod.Substring(0, 4));
                            fr.SetValue("UserId", sUserId);

                            fr.Run(xls);

                            // Autofits columns 3 to 0x4000 with a 1.1 width adjustment, after the
                            // report has filled them.
                            xls.AutofitCol(3, 0x4000, false, 1.1f);
                            
                            // Recalculation evaluates the SUM formulas in the Total column against
                            // the filled values, so the exported file carries their results.
                            xls.Recalc(true);

                            return xls;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Out-of-memory failures are recognised by the exception message text, and
                // reported as a data-size warning after a forced collection.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBoxPayroll(Page, MessageIcon.Warning, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Builds the service call for the report data: the session period, the session token's
        /// UQUERY and XQuery filters when they are not empty, the session company, and the print
        /// option copied onto the matrix GetValue built. matrix must therefore be set before this
        /// runs.
        /// </summary>
        private DataSet LoadData()
        {
            matrixBAL = new MatrixBALClient();

            AccessToken accessToken = GetAccessToken();

            Period period = new Period();
            period.Value = sPeriod;

            Query query = new Query();
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).UQUERY != "")
                query.UQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).UQUERY;

            // XQuery is appended with += to the new query's own value, while UQuery is assigned.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                query.XQuery += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;



            Company company = new Company();
            company.Code = EPayrollSession.sCompanyCode;

            matrix.Option = sOption;

            return matrixBAL.LoadMatrixReport(matrix, query, period, company, accessToken);
        }

        /// <summary>
        /// Rewrites the template for no row grouping, in place on disk, as FlexCel tags for
        /// CreateReport. After clearing old content and borders, row 3 gets the X-axis type and one
        /// header per code, row 4 the Y-axis group tag and one detail tag per code, row 5 the
        /// per-code sums and row 7 the totals. A template that fails to open is left as it is and
        /// the method returns quietly.
        /// </summary>
        public void WriteToExcelBy0()
        {

            string filePath = Server.MapPath(sFileName);
            Workbook workbook = new Workbook();

            try
            {
                workbook.Open(filePath);
            }
            catch (Exception)
            {
                return;
            }

            Aspose.Cells.Worksheets sheets = workbook.Worksheets;
            Aspose.Cells.Worksheet sheet = sheets[0];
            Aspose.Cells.Cells cells = sheet.Cells;
            Aspose.Cells.Names names = workbook.Worksheets.Names;


            // Clears rows 2 to 10 over columns 0 to 0x3FFF so tags and formulas from an earlier
            // run are removed before new ones are written.
            cells.ClearContents(2, 0, 10, 0x3FFF);
            StyleFlag fl = new StyleFlag();
            fl.Borders = true;
            
            // Applying the style with only the Borders flag set removes top and bottom borders
            // while leaving the row's other formatting alone.
            for (int j = 0; j < cells.Rows.Count; j++)
            {
                Aspose.Cells.Style sty = cells.Rows[j].Style;
                sty.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.None;
                sty.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.None;

                cells.Rows[j].ApplyStyle(sty, fl);
            }

            //header
            cells[3, 0].PutValue(matrix.AxisX.SearchType);
            cells[4, 0].PutValue(matrix.AxisY.SearchType + " : <#MaxtricTable.GB1>");

            //x-axis
            int ho = 2;
            // Codes start at column index 2 and ho advances one per code, ending on the column
            // after the last code, where the Total goes. Entries are quoted as GetFieldbyGridID
            // produces them, and Substring(1, Length - 2) drops the quotes for both the header
            // text and the tag names.
            string[] splitArray = matrix.AxisX.SearchParam.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string spilit in splitArray)
            {
                //header
                cells[3, ho].PutValue(spilit.Substring(1, spilit.Length - 2));
                cells[3, ho].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                //details
                cells[4, ho].PutValue("<#MaxtricTable." + spilit.Substring(1, spilit.Length - 2) + ">");
                //sum details
                cells[5, 0].PutValue("Actual Total :");
                cells[5, ho].PutValue("<#MaxtricSum." + spilit.Substring(1, spilit.Length - 2) + ">");
                cells[5, ho].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

                //Totol
                cells[7, 1].PutValue("Total :");
                cells[7, ho].PutValue("<#TotalSum." + spilit.Substring(1, spilit.Length - 2) + ">");
                cells[7, ho].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                cells[7, ho].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

                ho++;
            }

            //header
            cells[3, ho].PutValue("Total");
            // The Total column's R1C1 formulas sum from column 3, the first code, to column ho,
            // the last code, since R1C1 columns count from 1 while ho counts from 0. With two
            // codes in indexes 2 and 3, ho is 4 and each formula is SUM(RC3:RC4) in its own row.
            cells[3, ho].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            //details
            cells[4, ho].R1C1Formula = "=SUM(RC3:RC" + ho.ToString() + ")";
            //sum details
            cells[5, ho].R1C1Formula = "=SUM(RC3:RC" + ho.ToString() + ")";
            cells[5, ho].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            //Totol
            cells[7, ho].R1C1Formula = "=SUM(RC3:RC" + ho.ToString() + ")";
            cells[7, ho].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            cells[7, ho].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

            // Saves over the template file itself; CreateReport reopens the same path to run the
            // report.
            workbook.Save(filePath);
        }

        /// <summary>
        /// Same steps as WriteToExcelBy0 for one row grouping, with the Y-axis type in the header
        /// row: row 4 holds the RowA group tag, row 5 the Y-axis line and the code detail tags, row
        /// 6 the sums and row 8 the totals.
        /// </summary>
        public void WriteToExcelBy1()
        {

            string filePath = Server.MapPath(sFileName);
            Workbook workbook = new Workbook();

            try
            {
                workbook.Open(filePath);
            }
            catch (Exception)
            {
                return;
            }

            Aspose.Cells.Worksheets sheets = workbook.Worksheets;
            Aspose.Cells.Worksheet sheet = sheets[0];
            Aspose.Cells.Cells cells = sheet.Cells;
            Aspose.Cells.Names names = workbook.Worksheets.Names;


            cells.ClearContents(2, 0, 10, 0x3FFF);
            StyleFlag fl = new StyleFlag();
            fl.Borders = true;

            for (int j = 0; j < cells.Rows.Count; j++)
            {
                Aspose.Cells.Style sty = cells.Rows[j].Style;
                sty.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.None;
                sty.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.None;

                cells.Rows[j].ApplyStyle(sty, fl);
            }

            //header
            cells[3, 0].PutValue(matrix.AxisY.SearchType);
            cells[4, 0].PutValue(matrix.RowA.SearchType + " : <#GB1TABLE.GB1>");
            cells[5, 0].PutValue(matrix.AxisY.SearchType + " : <#MaxtricTable."+ matrix.AxisY.SearchType + ">");

            //x-axis
            int ho = 2;
            string[] splitArray = matrix.AxisX.SearchParam.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string spilit in splitArray)
            {
                //header
                cells[3, ho].PutValue(spilit.Substring(1, spilit.Length - 2));
                cells[3, ho].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                //details
                cells[5, ho].PutValue("<#MaxtricTable." + spilit.Substring(1, spilit.Length - 2) + ">");
                //sum details
                cells[6, 0].PutValue("Actual Total :");
                cells[6, ho].PutValue("<#MaxtricSum." + spilit.Substring(1, spilit.Length - 2) + ">");
                cells[6, ho].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

                //Totol
                cells[8, 1].PutValue("Total :");
                cells[8, ho].PutValue("<#TotalSum." + spilit.Substring(1, spilit.Length - 2) + ">");
                cells[8, ho].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                cells[8, ho].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

                ho++;
            }

            //header
            cells[3, ho].PutValue("Total");
            cells[3, ho].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            //details
            cells[5, ho].R1C1Formula = "=SUM(RC3:RC" + ho.ToString() + ")";
            //sum details
            cells[6, ho].R1C1Formula = "=SUM(RC3:RC" + ho.ToString() + ")";
            cells[6, ho].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            //Totol
            cells[8, ho].R1C1Formula = "=SUM(RC3:RC" + ho.ToString() + ")";
            cells[8, ho].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            cells[8, ho].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

            workbook.Save(filePath);
        }

        /// <summary>
        /// Same steps for two row groupings, with the X-axis type in the header row: rows 4 and 5
        /// hold the RowA and RowB group tags, row 6 the Y-axis line and the code detail tags, row 7
        /// the sums and row 9 the totals.
        /// </summary>
        public void WriteToExcelBy2()
        {

            string filePath = Server.MapPath(sFileName);
            Workbook workbook = new Workbook();

            try
            {
                workbook.Open(filePath);
            }
            catch (Exception)
            {
                return;
            }

            Aspose.Cells.Worksheets sheets = workbook.Worksheets;
            Aspose.Cells.Worksheet sheet = sheets[0];
            Aspose.Cells.Cells cells = sheet.Cells;
            Aspose.Cells.Names names = workbook.Worksheets.Names;


            cells.ClearContents(2, 0, 10, 0x3FFF);
            StyleFlag fl = new StyleFlag();
            fl.Borders = true;

            for (int j = 0; j < cells.Rows.Count; j++)
            {
                Aspose.Cells.Style sty = cells.Rows[j].Style;
                sty.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.None;
                sty.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.None;

                cells.Rows[j].ApplyStyle(sty, fl);
            }

            //header
            cells[3, 0].PutValue(matrix.AxisX.SearchType);
            cells[4, 0].PutValue(matrix.RowA.SearchType + " : <#GB1TABLE.GB1>");
            cells[5, 0].PutValue(matrix.RowB.SearchType + " : <#GB1TABLE.GB2>");
            cells[6, 0].PutValue(matrix.AxisY.SearchType + " : <#MaxtricTable." + matrix.AxisY.SearchType + ">");

            //x-axis
            int ho = 2;
            string[] splitArray = matrix.AxisX.SearchParam.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string spilit in splitArray)
            {
                //header
                cells[3, ho].PutValue(spilit.Substring(1, spilit.Length - 2));
                cells[3, ho].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                //details
                cells[6, ho].PutValue("<#MaxtricTable." + spilit.Substring(1, spilit.Length - 2) + ">");
                cells[6, ho].PutValue("<#MaxtricTable." + spilit.Substring(1, spilit.Length - 2) + ">");
                //sum details
                cells[7, 0].PutValue("Actual Total :");
                cells[7, ho].PutValue("<#MaxtricSum." + spilit.Substring(1, spilit.Length - 2) + ">");
                cells[7, ho].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

                //Totol
                cells[9, 1].PutValue("Total :");
                cells[9, ho].PutValue("<#TotalSum." + spilit.Substring(1, spilit.Length - 2) + ">");
                cells[9, ho].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                cells[9, ho].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

                ho++;
            }

            //header
            cells[3, ho].PutValue("Total");
            cells[3, ho].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            //details
            cells[6, ho].R1C1Formula = "=SUM(RC3:RC" + ho.ToString() + ")";
            cells[6, ho].R1C1Formula = "=SUM(RC3:RC" + ho.ToString() + ")";
            cells[7, ho].R1C1Formula = "=SUM(RC3:RC" + ho.ToString() + ")";
            cells[7, ho].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            //Totol
            cells[9, ho].R1C1Formula = "=SUM(RC3:RC" + ho.ToString() + ")";
            cells[9, ho].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            cells[9, ho].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

            workbook.Save(filePath);
        }

        /// <summary>
        /// Sends the report to the browser. For PDF the template path is switched to its PDF
        /// variant when it contains Template/M and rewritten again with the layout matching the row
        /// groupings; for Excel the path is switched back. CreateReport then fills the template,
        /// and the workbook is written to a memory stream and returned as an attachment; matrix
        /// must already be built by GetValue in this request.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            if (reportFormat == ReportFormat.PDF)
            {
                sFileName = sFileName.Replace("Template/M", "Template/PDF/M");

                // Same grouping test as GetValue, reading the codes GetValue set on matrix.
                if (matrix.RowA.SearchParam.Trim() == "" && matrix.RowB.SearchParam.Trim() == "")
                {
                    WriteToExcelBy0();
                }
                else if (matrix.RowA.SearchParam.Trim() != "" && matrix.RowB.SearchParam.Trim() == "")
                {
                    WriteToExcelBy1();
                }
                else if (matrix.RowA.SearchParam.Trim() != "" && matrix.RowB.SearchParam.Trim() != "")
                {
                    WriteToExcelBy2();
                }
            }
            else
            {
                sFileName = sFileName.Replace("Template/PDF/M", "Template/M");
            }

            ExcelFile xls = CreateReport();

            // A null workbook means CreateReport already gave its result, so the page renders
            // normally with no download.
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    string txtPath = this.sFileName;

                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:

                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // Pages are A4 landscape and fonts are replaced by the exporter's
                                // font mapping rather than taken from the workbook.
                                TPaperSize paperSize = TPaperSize.A4Rotated;
                                pdf.PageSize = new TPaperDimensions(paperSize);
                                pdf.FontMapping = TFontMapping.ReplaceAllFonts;

                                // FlexCel sheet indexes start at 1, so the first sheet is
                                // exported.
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();

                                pdf.EndExport();

                                ms.Position = 0;
                                Response.Clear();

                                Response.AddHeader("Content-Disposition", "attachment; filename=MatrixReport.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                // Response.End stops page processing after the file is sent, so no
                                // page markup follows the download.
                                Response.End();

                            }

                            break;

                        default:
                            // Row heights are autofitted across the workbook before the Excel file
                            // is saved.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(ms);
                            ms.Position = 0;
                            Response.Clear();

                            Response.AddHeader("Content-Disposition", "attachment; filename=MatrixReport.xls");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();

                            Response.End();
                            break;
                    }
                }
            }


        }

        /// <summary>
        /// Opens the print dialog and records Excel as the requested format; clearing the PDF
        /// argument makes btnPreview_Click export only this one.
        /// </summary>
        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            ModalPopupExtenderPrint.Show();
            btnExportExcel.CommandArgument = "E";
            btnExportPDF.CommandArgument = "";
        }

        /// <summary>
        /// Records PDF as the requested format and clears the Excel argument, for the same reason.
        /// </summary>
        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            ModalPopupExtenderPrint.Show();
            btnExportPDF.CommandArgument = "P";
            btnExportExcel.CommandArgument = "";
        }

        /// <summary>
        /// Turns a two-digit month into its title-case name for the Period report value; values
        /// outside 1 to 12 give an empty string and non-digit text makes int.Parse throw.
        /// </summary>
        protected string GetMonth(string sMonth)
        {
            int iMonth = int.Parse(sMonth);

            switch (iMonth)
            {
                case 1: sMonth = "January"; break;
                case 2: sMonth = "February"; break;
                case 3: sMonth = "March"; break;
                case 4: sMonth = "April"; break;
                case 5: sMonth = "May"; break;
                case 6: sMonth = "June"; break;
                case 7: sMonth = "July"; break;
                case 8: sMonth = "August"; break;
                case 9: sMonth = "September"; break;
                case 10: sMonth = "October"; break;
                case 11: sMonth = "November"; break;
                case 12: sMonth = "December"; break;
                default: sMonth = ""; break;
            }

            return sMonth;
        }

        #region Nested type: ReportFormat

        /// <summary>
        /// ExportReport treats every value other than PDF as Excel, through its else branch and the
        /// default case of its switch.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        #endregion
    }
}
