/*
 * Runs a step-by-step global change wizard. The user picks a table, chooses fields and new values,
 * then applies them to that table; a separate salary increment path exports an Excel template,
 * imports a filled workbook, processes it and can remove an import batch. Steps are views of
 * MultiView1 (0 table choice, 1 field selection, 2 employee and progression code, 3 imported rows,
 * 4 result), shown with panel visibility toggles. Data work goes to csWebGlobalChangeNew, and
 * helper results are compared with "PASSED", any other string being shown as a message. Data
 * carried between postbacks sits in Session keys "dtGridResult" (a DataSet) and
 * "dtGridResultTable" (a DataTable).
 */
#region

using System;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.Drawing;
using System.IO;
using System.Configuration;
using System.Web;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using FlexCel.Core;
using FlexCel.Render;
using Infragistics.WebUI.UltraWebGrid;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;

using Lorrerex.eSolution.ePayroll.UserControls;

#endregion

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class WebGlobalChangeOk : EPayrollBasePage
    {
        /// <summary>
        /// Description of the field being edited, set by gvSelectedField_RowCommand and
        /// disableeditcomp. ASP.NET builds a new page instance for every request, so this and the
        /// other plain fields start empty on each postback.
        /// </summary>
        protected string currentfielddesc;
        protected string currentfieldvalue;
        /// <summary>
        /// Set to 0 on first load and around ApplySelection, and to 1 after Next or after the field
        /// popup closes; it is an instance field, so it does not survive to the next request.
        /// </summary>
        protected int isrunok;   
        /// <summary>
        /// Output format passed to ExportReport: PDF takes its own branch, and every other value,
        /// including Excel, falls into the Excel save branch.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
        }

        /// <summary>
        /// Layout kind passed to ExportReport, where it only reaches GetTPaperSize, which returns
        /// A4 for every value.
        /// </summary>
        public enum ReportType
        {
            GetStarted = 0,
            MultipleSheet = 1,
            PivotTable = 2,
            ColumnGenerate = 3,
        }


        private string _name;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        #region Page Event Handling

        /// <summary>
        /// UCSelectedHandler runs on every request, postbacks included, so the user control's
        /// header checkbox event is wired before control events fire; the rest runs only on the
        /// first request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

            UCSelectedHandler();
            // Same as !IsPostBack: the block sets up the initial state once.
            if (!IsPostBack == true)
            {
                isrunok = 0;
                divOptionCareerChange.Visible = false;
                divSelectSetup.Visible = false;
                DivButton1.Visible = true;
                DivButton2.Visible = false;
                divCalendarDate.Visible = false;
                divBtnSalChange1.Visible = false;
                divChangeResult.Visible = false;


                //description
                MultiView1.ActiveViewIndex = 0;

                //load data.
                csWebGlobalChangeNew.FillInDDLTableName(DDLTableName);
                // Builds the temp tables for whichever table is selected right after the list was
                // filled; btnNext1_onclick rebuilds them if the user picks another table.
                CreateTempTable();
            }
        }
        #endregion

       
       
        /// <summary>
        /// Creates the field-selection temp table, then the selected-field temp table, for the
        /// chosen table name with trailing spaces trimmed. disableeditcomp later reads current
        /// values from a table named "#TmpFieldSelected_" plus the upper-cased user id.
        /// </summary>
        protected void CreateTempTable()
        {
            csWebGlobalChangeNew.CreateTableTempFieldSelection(DDLTableName.SelectedValue.ToString().TrimEnd());
            csWebGlobalChangeNew.CreateTableTempFieldSelected(DDLTableName.SelectedValue.ToString().TrimEnd());
        }


        /// <summary>
        /// Hands chkItemHeader_CheckedChanged to UCSelectField1 as its header checkbox handler;
        /// event wiring is not kept between requests, so this is repeated on every load.
        /// </summary>
        private void UCSelectedHandler()
        {
            UCSelectField1.HandlechkItemHeader_CheckedChanged(new EventHandler(chkItemHeader_CheckedChanged));
        }

        //item header with the checkbox.
        protected void chkItemHeader_CheckedChanged(object sender, EventArgs e)
        {
            // Re-wires the handler and reopens the modal popup so the field chooser stays open
            // after the postback caused by its header checkbox.
            UCSelectedHandler();
            ModalPopupExtender1.Show();
        }
        /// <summary>
        /// Left empty: a new table choice takes effect when Next rebuilds the temp tables.
        /// </summary>
        protected void DDLTableName_SelectedIndexChanged(object sender, EventArgs e)
        {
          

        }

        //button Next for General Tab.
        protected void btnNext1_onclick(object sender, EventArgs e)
        {
            //fill in select data.
            isrunok = 1;
            // Page.Items lives for this request only; Add is called only when the key is absent,
            // because Add throws on a duplicate key.
            if (Page.Items["ISRUN"] == null)
                Page.Items.Add("ISRUN", "TRUE");
            // Moves to view 1, field selection, and swaps the first button bar for the second.
            MultiView1.ActiveViewIndex = 1;
            //visible page for change
            DivButton2.Visible = true;
            DivButton1.Visible = false;
            // Rebuilds both temp tables for the table selected now, since it may differ from the
            // one used on first load.
            csWebGlobalChangeNew.CreateTableTempFieldSelection(DDLTableName.SelectedValue.ToString().TrimEnd());
            csWebGlobalChangeNew.CreateTableTempFieldSelected(DDLTableName.SelectedValue.ToString().TrimEnd());
            divCalendarDate.Visible = false;
            // The operation list is rebuilt on each Next: "CHANGE" for the five known tables,
            // while any other table leaves the list empty.
            DDLOperationSelection.Items.Clear();
            if (DDLTableName.Text == "EMP_PROS" || DDLTableName.Text == "CAREER")
            {
                DDLOperationSelection.Items.Add("CHANGE");
            }
            else
            {
                if (DDLTableName.Text == "EMPLOYEE" || DDLTableName.Text == "CALENDAR" || DDLTableName.Text == "EMP_CLD")
                {
                    DDLOperationSelection.Items.Add("CHANGE");
                    // Calendar tables also need a calendar date, which btnProcessChanges_onclick
                    // checks before processing.
                    if ((DDLTableName.Text == "CALENDAR") || (DDLTableName.Text == "EMP_CLD"))
                        divCalendarDate.Visible = true;
                }
            }

            // Fills the career progression code list; a result other than "PASSED" is an error
            // text, shown after putting the page back on view 0.
            string stresult = csWebGlobalChangeNew.FillDDLProgCode(DDLProgCareer);
            if (stresult != "PASSED")
            {
                MultiView1.ActiveViewIndex = 0;
                DivButton2.Visible = false;
                DivButton1.Visible = true;
                btnNextSelection.Visible = false;
                divBtnSalChange1.Visible = false;
                divOptionCareerChange.Visible = false;
                MsgBox.MsgPrompt(Page, stresult);
            }
            else
            {
           
                // Loads the user control's field lists from the temp tables built just above, so
                // those tables must exist first.
                UCSelectField1.LoadDataFromTemp();

                //copy fiel to tmpfieldSelection.
                //delete fiel from feldref that exists in selected.

                //load data to tempfieldselected and fill in the grid.
                //copy all to selected.
                btnNextSelection.Visible = false;
                // The label shows the item's display text, while the table checks use
                // DDLTableName.Text, which for a DropDownList returns the selected value.
                lblTableName.Text = "Table : " + DDLTableName.Items[DDLTableName.SelectedIndex].Text;

                gvSelectedField.DataSource = csWebGlobalChangeNew.FillInGridDataSelected();
                gvSelectedField.DataBind();

                // Column indexes follow the column order in the page markup; columns 7 and 8
                // appear only for EMP_PROS.
                gvSelectedField.Columns[2].Visible = false;
                ////managejob, designation  
                gvSelectedField.Columns[7].Visible = (DDLTableName.Text == "EMP_PROS");
                gvSelectedField.Columns[8].Visible = (DDLTableName.Text == "EMP_PROS");

                // The MVP and quantum inputs are shown only for EMP_PROS; disableeditcomp enables
                // them only for the increment fields.
                lblMVP.Visible = (DDLTableName.Text == "EMP_PROS");
                lblQuantum.Visible = (DDLTableName.Text == "EMP_PROS");
                wbneditMVP.Visible = (DDLTableName.Text == "EMP_PROS");
                wbnEditQuantum.Visible = (DDLTableName.Text == "EMP_PROS");
                divOptionCareerChange.Visible = ((DDLTableName.Text == "EMP_PROS") || (DDLTableName.Text == "CAREER"));
            }


        }


        //button GlobalChangep for Ok.        
        protected void btnGlobalChange_onclick(object sender, EventArgs e)
        {
            //fill in master employee.
            MultiView1.ActiveViewIndex = 2;
            //visible page for change
            divBtnSalChange1.Visible = true;
            // Opens view 2, the employee list with the progression code choice for the increment
            // path, and hides both field-selection button bars.
            DivButton1.Visible = false;
            DivButton2.Visible = false;


            //load employee.
            DataTable dt = csWebGlobalChangeNew.FillGridEmployeeSelection();
            // Binds the employee grid whose rows carry the cbSelectEmp checkboxes used by
            // cbSelectAllEmp_CheckedChanged.
            gvEmployee.DataSource = dt;
            gvEmployee.DataBind();

            // Both the progression code list and the career list must fill with "PASSED"; the
            // first failure returns the page to view 0 with its message.
            string stresult = csWebGlobalChangeNew.FillDDLProgCode(DDLProgCode);
            if (stresult != "PASSED")
            {
                MultiView1.ActiveViewIndex = 0;
                DivButton2.Visible = false;
                DivButton1.Visible = true;
                btnNextSelection.Visible = false;
                divBtnSalChange1.Visible = false;
                MsgBox.MsgPrompt(Page, stresult);
            }
            else
            {
                stresult = csWebGlobalChangeNew.FillDDLProgCode(DDLProgCareer);
                if (stresult != "PASSED")
                {
                    MultiView1.ActiveViewIndex = 0;
                    DivButton2.Visible = false;
                    DivButton1.Visible = true;
                    btnNextSelection.Visible = false;
                    divBtnSalChange1.Visible = false;
                    divOptionCareerChange.Visible = false;
                    MsgBox.MsgPrompt(Page, stresult);
                }
                else
                {
                    // Next on this step stays hidden until a workbook is uploaded, because
                    // Data_Load shows it only after rows are read.
                    btnNextSalaryChange1.Visible = false;
                    BTNUPLOADIMPORT.Visible = true;
                    btnExcel.Visible = true;

                    //need to show the prog for career.
                    divOptionCareerChange.Visible = ((DDLTableName.Text == "EMP_PROS") || (DDLTableName.Text == "CAREER"));
                }
            }
        }
        // button removed process with import ID;
        protected void btnRemoveProcessImport_onclick(object sender, EventArgs e)
        {
            DataSet dataSetInGrid = Session["dtGridResult"] as DataSet;
            DataTable dtTable = new DataTable();

            // Loads result rows for the import ID list; null means nothing was found, and the
            // message is shown instead.
            dtTable = csWebGlobalChangeNew.GetResultData2(DDLImportID);
            if (dtTable != null)
            {
                gvResult.DataSource = dtTable;
                // The same rows are stored twice: as a table, and wrapped in a new DataSet below,
                // because btnNextSalaryChange1_Click and btnRemoveData_Click read "dtGridResult"
                // as a DataSet, the same shape Data_Load stores.
                Session["dtGridResultTable"] = dtTable;

                DataSet dt = new DataSet();
                dt.Tables.Clear();
                dt.Tables.Add(dtTable);
                Session["dtGridResult"] = dt;

                gvResult.DataBind();
                // View 4 is the result view; every button bar but the result panel is hidden.
                MultiView1.ActiveViewIndex = 4;
                divBtnSalChange1.Visible = false;
                DivButton1.Visible = false;
                DivButton2.Visible = false;
                divChangeResult.Visible = true;
            }
            else
            {
                MsgBox.MsgPrompt(Page, "No data to remove.");
            }
        }

        //Previous for back button on table selection.
        protected void btnBackSelection_onclick(object sender, EventArgs e)
        {

            // Returns to view 0 and the first button bar, hiding the second bar and the increment
            // buttons.
            MultiView1.ActiveViewIndex = 0;
            DivButton2.Visible = false;
            DivButton1.Visible = true;
            btnNextSelection.Visible = false;
            divBtnSalChange1.Visible = false;

        }
        //Previous for back button For Next Data Selection.
        protected void btnNextSelection_onclick(object sender, EventArgs e)
        {

        }
        #region selected items
        //button add field that show grid to check funtion.
        protected void btnAdd_onclick(object sender, EventArgs e)
        {
            // Shows the modal popup that holds UCSelectField1, where fields are picked.
            ModalPopupExtender1.Show();
        }
        /// <summary>
        /// Applies the popup's choices to the temp tables, re-enables the page areas, then rebinds
        /// gvSelectedField from the refreshed selected-field table and keeps that table in
        /// Session["dtGridSelection"].
        /// </summary>
        protected void btnOKSelect_Click(object sender, EventArgs e)
        {
            isrunok = 0;
            UCSelectField1.ApplySelection();
            isrunok = 1;            
            DivAddField.Visible = false;
            divmain.Disabled = false;
            DivButton1.Disabled = false;
            DivButton2.Disabled = false;
            DataTable dt = new DataTable();
            dt = csWebGlobalChangeNew.FillInGridDataSelected();
            gvSelectedField.DataSource = dt;
            Session["dtGridSelection"] = dt;
            gvSelectedField.DataBind();
        }
        /// <summary>
        /// Closes the popup without applying a selection and re-enables the page areas.
        /// </summary>
        protected void btnCancelClose_Click(object sender, EventArgs e)
        {
            isrunok = 1;
            Page.Items.Add("ISRUN", "TRUE");
            divmain.Disabled = false;
            DivButton1.Disabled = false;
            DivButton2.Disabled = false;          
        }

        protected void imgSelect_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Copies the header checkbox state to the "cbSelect" checkbox of every row of
        /// gvSelectedField; these checks drive btnRemoveField_onclick.
        /// </summary>
        protected void cbSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            if (((CheckBox)sender).Checked)
            {
                for (int i = 0; i < gvSelectedField.Rows.Count; i++)
                {
                    CheckBox cb = (CheckBox)gvSelectedField.Rows[i].FindControl("cbSelect");
                    cb.Checked = true;
                }

            }
            else
            {
                for (int i = 0; i < gvSelectedField.Rows.Count; i++)
                {
                    CheckBox cb = (CheckBox)gvSelectedField.Rows[i].FindControl("cbSelect");
                    cb.Checked = false;
                }

            }

        }



        protected void TextBox1_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Takes the new value from whichever editor disableeditcomp made visible, checked in the
        /// order text box, numeric, date, drop-down. value is the stored form and valuecap the
        /// caption; if no editor is visible both stay empty strings and are saved as such.
        /// </summary>
        protected void btnSaveAndViewList_Click(object sender, EventArgs e)
        {           
            string value = "";
            string valuecap = "";
            if (txtValue.Visible == true)
            {
                value = txtValue.Text;
                valuecap = value;
            }
            else if (wbnEditValue.Visible == true)
            {
                value = Convert.ToString(wbnEditValue.Value);
                valuecap = value;
            }
            else if (WebDateValue.Visible == true)
            {
                // Dates are stored as yyyy-MM-dd and captioned as dd/MMM/yyyy.
                value = ConvertUtil.ConvertObjToDateTime(WebDateValue.Value).ToString("yyyy-MM-dd");
                valuecap = ConvertUtil.ConvertObjToDateTime(WebDateValue.Value).ToString("dd/MMM/yyyy");
            }
            else if (DDLValue.Visible == true)
            {
                // A drop-down stores its value and captions its text: for "Semi Monthly", choosing
                // YES gives value "T" and caption "YES".
                value = DDLValue.SelectedValue.ToString().TrimEnd();
                valuecap = DDLValue.SelectedItem.Text.ToString().TrimEnd();
            }
            // Saves the value against the read-only field name set in disableeditcomp, passing MVP
            // and quantum as strings, and rebinds the grid from the returned table.
            DataTable dt = csWebGlobalChangeNew.SaveChangeGrid(value, valuecap, txtFieldName.Text,Convert.ToString(wbneditMVP.Value), Convert.ToString(wbnEditQuantum.Value));

            gvSelectedField.DataSource = dt;
            gvSelectedField.DataBind();
            // Restores the grid panels and second button bar that disableeditcomp hid.
            Panel6.Visible = true;
            TableFilterTable.Visible = true;
            divSelectSetup.Visible = false;
            DivButton1.Visible = false;
            DivButton2.Visible = true;

            // The extra panel that comes back depends on the table: the calendar date for calendar
            // tables, the career options for career tables, neither for others.
            if ((DDLTableName.Text == "CALENDAR") || (DDLTableName.Text == "EMP_CLD"))
                divCalendarDate.Visible = true;
            else
                if ((DDLTableName.Text == "CAREER") || (DDLTableName.Text == "EMP_PROS"))
                    divOptionCareerChange.Visible = true;
                else
                {
                    divCalendarDate.Visible = false;
                    divOptionCareerChange.Visible = false;
                }


        }
        /// <summary>
        /// Leaves edit mode without saving; unlike save, it does not bring back the calendar or
        /// career panels that disableeditcomp hid.
        /// </summary>
        protected void btnCancelEdit_Click(object sender, EventArgs e)
        {
            Panel6.Visible = true;
            TableFilterTable.Visible = true;
            divSelectSetup.Visible = false;
            DivButton1.Visible = false;
            DivButton2.Visible = true;

        }

        //when select link button, we need to disable the table.
        protected void disableeditcomp(string fielddsc, string strvalue)
        {
            // Switches the page to single-field edit mode: hides the grid and buttons, shows
            // divSelectSetup, and below makes exactly one of four editors visible, chosen by field
            // description.
            DivButton1.Visible = false;
            DivButton2.Visible = false;
            Panel6.Visible = false;
            TableFilterTable.Visible = false;
            divSelectSetup.Visible = true;

            // All editors are hidden and MVP/quantum disabled first, so only the branch taken
            // below decides what is visible.
            WebDateValue.Visible = false;
            wbnEditValue.Visible = false;
            wbnEditQuantum.Enabled = false;
            wbneditMVP.Enabled = false;
            DDLValue.Visible = false;
            txtValue.Visible = false;
            divCalendarDate.Visible = false;
            divOptionCareerChange.Visible = false;
            string strfielddsc = fielddsc;
            currentfielddesc = strfielddsc;
            // The user id from the session token, trimmed and upper-cased, names this user's temp
            // table.
            string username = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToString().TrimEnd().ToUpper();
            DbUtil.DbToken conToken = new DbUtil.DbToken();
            conToken = csReportFlex.GetDataConnToken();

            // Reads the field's current VALUE from the user's temp table; single quotes in the
            // description are doubled and null becomes empty. This lookup replaces the strvalue
            // argument.
            strvalue = csReportFlex.DlookUpStr(conToken, "VALUE", "#TmpFieldSelected_" + username, "FIELD_DESC='" + (strfielddsc ?? "").Replace("'", "''") + "' ");
        
            txtFieldName.Text = strfielddsc;
            txtFieldName.Enabled = false;
          
            // Numeric fields get the numeric editor reset to 0, with MVP and quantum left
            // disabled.
            if ((strfielddsc == "Probation Period") || (strfielddsc == "Notice Period") || (strfielddsc == "Amount Per Point") || (strfielddsc == "Work Permit Period") || (strfielddsc == "Hours Worked Per Year") || (strfielddsc == "Days Worked Per Week") || (strfielddsc == "Bonus Factor") || (strfielddsc == "Service Point") || (strfielddsc == "Vol Employee %") || (strfielddsc == "Vol Employer %") || (strfielddsc == "Retire Age")  || (strfielddsc == "Passport Period"))
            {
                wbnEditValue.Visible = true;
                wbnEditValue.Value = 0;                
            }
            else
            {

                // This list repeats every field from the test above, so only "Increment Amount"
                // and "Increment Percentage" reach this branch; they also enable MVP and quantum.
                if ((strfielddsc == "Increment Amount") || (strfielddsc == "Increment Percentage") || (strfielddsc == "Probation Period") || (strfielddsc == "Notice Period") || (strfielddsc == "Amount Per Point") || (strfielddsc == "Work Permit Period")
                || (strfielddsc == "Hours Worked Per Year") || (strfielddsc == "Days Worked Per Week") || (strfielddsc == "Bonus Factor") || (strfielddsc == "Service Point") || (strfielddsc == "Vol Employee %") || (strfielddsc == "Vol Employer %") || (strfielddsc == "Retire Age")  || (strfielddsc == "Passport Period"))
                {
                    wbnEditValue.Visible = true;
                    wbnEditValue.Value = 0;
                    wbnEditQuantum.Enabled = true;
                    wbneditMVP.Enabled = true;
                }
                else
                {
                    // Date fields get the date picker, left at its current value.
                    if ((strfielddsc == "Hire Date") || (strfielddsc == "Joint Date") || (strfielddsc == "Termination Date") || (strfielddsc == "Hired Date"))
                    {
                        WebDateValue.Visible = true;
                    }
                    else
                    {
                        // Coded and yes/no fields get the drop-down, filled below from a source
                        // picked by description; descriptions outside every list fall through to
                        // the text box.
                        if ((strfielddsc == "Pay Type") || (strfielddsc == "Daily Rate Formula") || (strfielddsc == "NPL Rate Formula") || (strfielddsc == "Race Code") || (strfielddsc == "Nationality Code") || (strfielddsc == "Education Code") || (strfielddsc == "Religion Code") || (strfielddsc == "Branch Code") || (strfielddsc == "Location Code") || (strfielddsc == "Classification Code") || (strfielddsc == "Supervisor Code") || (strfielddsc == "Termination Code") || (strfielddsc == "Termination Status") ||
                        (strfielddsc == "Service Code") || (strfielddsc == "Pay Group") || (strfielddsc == "Semi Monthly") || (strfielddsc == "Hide Wage") || (strfielddsc == "Change CPF/SDF/FWL") || (strfielddsc == "Medisave Scheme (T/F)") || 
                        (strfielddsc == "CPF/Levy") || (strfielddsc == "Union Worker (T/F)") || (strfielddsc == "Division Code") || (strfielddsc == "Job Code") || (strfielddsc == "Department Code") || (strfielddsc == "Cost Centre") || (strfielddsc == "Section Code") || (strfielddsc == "Category") || (strfielddsc == "Occupation")
                        || (strfielddsc == "Work Code") || (strfielddsc == "Working Pattern")
                        || (strfielddsc == "Company Code") 
                        )
                        {
                            DDLValue.Visible = true;                           

                            // The list is cleared before filling; cntitems holds the index of the
                            // item just added so its Text and Value can be set.
                            DDLValue.Items.Clear();
                            int cntitems = 0;

                            if (strfielddsc == "Pay Type")
                            {
                                csWebGlobalChangeNew.FillPayType(DDLValue);

                            }
                            else
                            {
                                if (strfielddsc == "Working Pattern")
                                {
                                    // Working Pattern has three fixed options, F, O and H, whose
                                    // text equals the value.
                                    DDLValue.Items.Add("F");
                                    DDLValue.Items[cntitems].Text = "F";
                                    DDLValue.Items[cntitems].Value = "F";
                                    cntitems += 1;            
                                    DDLValue.Items.Add("O");
                                    DDLValue.Items[cntitems].Text = "O";
                                    DDLValue.Items[cntitems].Value = "O";
                                    cntitems += 1;

                                    DDLValue.Items.Add("H");
                                    DDLValue.Items[cntitems].Text = "H";
                                    DDLValue.Items[cntitems].Value = "H";
                                    cntitems += 1;
                                }
                                else
                                {

                                    if ((strfielddsc == "Daily Rate Formula") || (strfielddsc == "NPL Rate Formula"))
                                    {
                                        csWebGlobalChangeNew.FillDailyRateFormula(DDLValue);
                                    }
                                    else
                                    {
                                        if (strfielddsc == "Termination Status")
                                        {
                                            csWebGlobalChangeNew.FillTerminationStatus(DDLValue);
                                        }
                                        else
                                        {
                                            // Yes/no flags show YES and NO but store T and F.
                                            if ((strfielddsc == "Semi Monthly") || (strfielddsc == "Hide Wage") || (strfielddsc == "Change CPF/SDF/FWL") || (strfielddsc == "Medisave Scheme (T/F)") || (strfielddsc == "Union Worker (T/F)"))
                                            {                                                
                                                DDLValue.Items.Add("YES");                                               
                                                DDLValue.Items[cntitems].Value = "T";
                                                cntitems += 1;
                                                DDLValue.Items.Add("NO");                                                
                                                DDLValue.Items[cntitems].Value = "F";
                                                cntitems += 1;
                                            }
                                            else
                                            {
                                                if (strfielddsc == "Supervisor Code")
                                                {
                                                    csWebGlobalChangeNew.FillInSupervisor(DDLValue);

                                                }
                                                else
                                                {
                                                    if(strfielddsc == "CPF/Levy")
                                                    {
                                                        csWebGlobalChangeNew.FillInCPFLevy(DDLValue);
                                                    }
                                                    else
                                                    {
                                                        if (strfielddsc == "Pay Group")
                                                        {
                                                            csWebGlobalChangeNew.FillInPayGroup(DDLValue);
                                                        }
                                                        else
                                                        {

                                                            // These code lists share one filler keyed by the
                                                            // field description.
                                                            if ((strfielddsc == "Company Code") || (strfielddsc == "Occupation") || (strfielddsc == "Category") || (strfielddsc == "Section Code") || (strfielddsc == "Cost Centre") || (strfielddsc == "Department Code") || (strfielddsc == "Job Code") ||
                                                            (strfielddsc == "Division Code") || (strfielddsc == "Nationality Code") || (strfielddsc == "Race Code") || (strfielddsc == "Education Code") )
                                                            {
                                                                csWebGlobalChangeNew.FillInDDLCode(DDLValue, strfielddsc);
                                                            }
                                                            else
                                                            {

                                                                if ((strfielddsc == "Increment Amount") || (strfielddsc == "Increment Percentage"))
                                                                {
                                                                    wbneditMVP.Enabled = true;
                                                                    wbneditMVP.BackColor = Color.Yellow;

                                                                    wbnEditQuantum.Enabled = true;
                                                                    wbnEditQuantum.BackColor = Color.Yellow ;
                                                                }

                                                            }
                                                               
                                                          
                                                        }
                                                    
                                                    }

                                                }



                                            }





                                        }
                                    }
                                    
                                }

                                           
                            }

                            // Selects the item whose value matches the current stored value, when
                            // the lookup returned one.
                            if (strvalue != "")
                                DDLValue.Text= strvalue;
                        }
                        else
                        {
                            // Any field not named in the lists above is edited as free text.
                            txtValue.Visible = true;
                        }
                    }
                }
            }
             currentfielddesc = strfielddsc;      

        }

        protected void SaveDataChange()
        {
          
        }


        protected void gvSelectedField_OnSelectedIndexChange(object sender, EventArgs e)
        {

        }

        protected void gvSelectedField_RowCommand(object source, GridViewCommandEventArgs e)
        {

            // "Select" comes from the row's imgSelect button, whose argument RowDataBound set to
            // FIELD_DESC, so the field is known without a row index.
            if (e.CommandName == "Select")
            {
                currentfielddesc = ((string)e.CommandArgument).ToString().TrimEnd();

                disableeditcomp(currentfielddesc, currentfieldvalue);
            }
        }


        /// <summary>
        /// Copies each data row's FIELD_DESC and VALUE into the command arguments of its select and
        /// value buttons, which RowCommand reads back.
        /// </summary>
        protected void gvSelectedField_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Button selectButton = e.Row.FindControl("imgSelect") as Button;
                DataRowView rowView = (DataRowView)e.Row.DataItem;

                //based on index of the grid view.
                selectButton.CommandArgument = rowView.Row["FIELD_DESC"].ToString();

                ///current value. because we edit.
                LinkButton selectButtonValue = e.Row.FindControl("linkbuttonValue") as LinkButton;
                selectButtonValue.CommandArgument = rowView.Row["VALUE"].ToString();


            }
        }
        #endregion


        protected void btnRemoveField_onclick(object sender, EventArgs e)
        {
            // Builds a quoted comma list of field names from cell 4 of the checked rows, doubling
            // single quotes: checking "Race Code" and "Job Code" gives 'Race Code','Job Code'.
            if (gvSelectedField.Rows.Count != 0)
            {
                int index;
                string invalue = "";
                for (index = 0; index < gvSelectedField.Rows.Count; index++)
                {
                    if (((CheckBox)gvSelectedField.Rows[index].FindControl("cbSelect")).Checked == true)
                    {
                        invalue = invalue + "'" + gvSelectedField.Rows[index].Cells[4].Text.ToString().TrimEnd().Replace("'", "''") + "',";
                    }

                }

                // Nothing happens when no row is checked.
                if (invalue != "")
                {
                    // Drops the trailing comma before the list is handed on.
                    invalue = invalue.Substring(0, invalue.Length - 1);
                    csWebGlobalChangeNew.RemovedFieldFromGrid(invalue);

                    // The grid is rebound from the temp table, so removed fields disappear.
                    DataTable dt = csWebGlobalChangeNew.FillInGridDataSelected();
                    gvSelectedField.DataSource = dt;
                    gvSelectedField.DataBind();
                }

            }
        }


        //button Process Changes for the selected fields.
        protected void btnProcessChanges_onclick(object sender, EventArgs e)
        {
            //fill in select data.
            bool blresult = false;

            // At least one selected field row is required before any table is processed.
            if (!(gvSelectedField.Rows.Count > 0 ))
            {
                MsgBox.MsgPrompt(Page, "Please select fields that you want to change.");
                return;
                
            }
            //employee.
            if (DDLTableName.Text == "EMPLOYEE")
            {
                // Each table family has its own process call; for a table outside the five known
                // names blresult stays false and the failure message is shown.
                blresult = csWebGlobalChangeNew.ProcessChangeEmployee();
                   
            }
            else
            {
                if ((DDLTableName.Text == "EMP_PROS") || (DDLTableName.Text == "CAREER"))
                {
                    // Career changes need an effective date, a progression date and a non-empty
                    // progression code, checked in that order and stopping at the first gap.
                    if(WebDateEffCareer.Value == null )
                    {
                        MsgBox.MsgPrompt(Page, "Please fill in Effective Date.");
                        return;
                    }
                    if(WebProgDateCareer.Value == null )
                    {
                        MsgBox.MsgPrompt(Page, "Please fill in Progression Date.");
                        return;
                    }
                    if (DDLProgCareer.SelectedItem.Value.ToString().TrimEnd() == "")
                    {
                        MsgBox.MsgPrompt(Page, "Please fill in Progression Code.");
                        return;
                    }

                    

                    // Both dates become yyyyMMdd; the first six characters, yyyyMM, must equal the
                    // logon period from the LoginToken, so an effective date outside that month is
                    // rejected.
                    string stEffectiveDate = ConvertUtil.ConvertObjToDateTime(WebDateEffCareer.Value).ToString("yyyyMMdd").TrimEnd(); ;
                    string stProgressionDate = ConvertUtil.ConvertObjToDateTime(WebProgDateCareer.Value).ToString("yyyyMMdd").TrimEnd();
                    string stPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper();
                    if (stEffectiveDate.ToString().Substring(0, 6).TrimEnd() != stPeriod.TrimEnd())
                    {
                        MsgBox.MsgPrompt(Page, "Please fill in Effective Date in range of logon period : " + stPeriod);
                        return;
                    }


                    blresult = csWebGlobalChangeNew.ProcessChangeEMPPROS(DDLProgCareer.SelectedItem.Value.TrimEnd(), stEffectiveDate, stProgressionDate);

                }
                else
                {
                    // Calendar changes need a calendar date, passed on as yyyy-MM-dd.
                    if ((DDLTableName.Text == "EMP_CLD") || (DDLTableName.Text == "CALENDAR"))
                    {
                        if (wbdateCalendar.Value == null )
                        {
                            MsgBox.MsgPrompt(Page, "Please fill in Calendar Date.");
                            return;
                        }                        

                        string strdate;
                        strdate = ConvertUtil.ConvertObjToDateTime(wbdateCalendar.Value).ToString("yyyy-MM-dd");
                       
                        blresult = csWebGlobalChangeNew.ProcessChangeEMPCALENDAR(strdate);
                    }



                }
            }

            //check result.
            if (blresult == false)
            {
                MsgBox.MsgPrompt(Page, "Global change is failed. Error found in updated.");
            }
            else
            {
                // On success the page returns to view 0 so a new change can start.
                MsgBox.MsgPrompt(Page, "Global change process was completed successfully.");

                //show back.
                MultiView1.ActiveViewIndex = 0;
                DivButton2.Visible = false;
                DivButton1.Visible = true;
            }
        }

     
        #region global change OK.  
        /// <summary>
        /// Copies the header checkbox state to the "cbSelectEmp" checkbox of every employee row.
        /// </summary>
        protected void cbSelectAllEmp_CheckedChanged(object sender, EventArgs e)
        {
            //checked changed all emmployee.
            if (((CheckBox)sender).Checked)
            {
                for (int i = 0; i < gvEmployee.Rows.Count; i++)
                {
                    CheckBox cb = (CheckBox)gvEmployee.Rows[i].FindControl("cbSelectEmp");
                    cb.Checked = true;
                }

            }
            else
            {
                for (int i = 0; i < gvEmployee.Rows.Count; i++)
                {
                    CheckBox cb = (CheckBox)gvEmployee.Rows[i].FindControl("cbSelectEmp");
                    cb.Checked = false;
                }

            }
        }

        protected void gvEmployee_OnSelectedIndexChange(object sender, EventArgs e)
        {

        }

        protected void DDLProgCode_SelectedIndexChanged(object sender, EventArgs e)
        {
     
        }

        protected void btnBackSalaryChange1_onclick(object sender, EventArgs e)
        {
            // From view 3 (imported rows) it goes back to view 2 and restores the upload and
            // export buttons; from any other view it goes to view 0.
            if (MultiView1.ActiveViewIndex == 3)//upload import.
            {
                btnNextSalaryChange1.Visible = false;
                BTNUPLOADIMPORT.Visible = true;
                btnExcel.Visible = true;

                MultiView1.ActiveViewIndex = 2;
            }
            else
            {

                //refresh again.
                MultiView1.ActiveViewIndex = 0;
                DivButton2.Visible = false;
                DivButton1.Visible = true;
                btnNextSelection.Visible = false;
                divBtnSalChange1.Visible = false;
            }
        }

        protected void btnNextSalaryChange1_Click(object sender, EventArgs e)
        {
            ///check error or not the same with cek premis.
            ///affected records.

            DataSet dataSetInGrid = Session["dtGridResult"] as DataSet;
            // The imported DataSet must pass the helper's check before processing; the failure
            // text is shown otherwise.
            string stvalidate = csWebGlobalChangeNew.isvalidtoproceed(dataSetInGrid);
            if (stvalidate != "PASSED")
                MsgBox.MsgPrompt(Page, stvalidate);
            else
            {
                // PROCESS TO SALARY CHANGE.
                DataTable dtTable = new DataTable();

                // Processes the imported rows with the import ID list; a null result leaves the
                // page unchanged, otherwise the rows show in view 4.
                dtTable = csWebGlobalChangeNew.ProcGlobalChangeSalary(dataSetInGrid, DDLImportID);

                if (dtTable != null)
                {
                    gvResult.DataSource = dtTable;
                    gvResult.DataBind();
                    MultiView1.ActiveViewIndex = 4;
                    divBtnSalChange1.Visible = false;
                    divChangeResult.Visible = true;
                }
            }
        }
        #endregion

        protected void btnExcel_onclick(object sender, EventArgs e)
        {
            // Exports the increment template as Excel; the report type only reaches GetTPaperSize,
            // which gives A4 for every type.
            ExportReport(ReportFormat.Excel, ReportType.PivotTable);
        }

        /// <summary>
        /// Reads the uploaded workbook and moves to the imported-rows view when it holds data.
        /// </summary>
        protected void btnUPLOADIMPORT_onclick(object sender, EventArgs e)
        {
            Data_Load();
        }

        /// <summary>
        /// Fills the increment template for the chosen progression code and streams it to the
        /// browser; null means nothing is sent. Response.End ends the request once the file is
        /// written.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat, ReportType reportType)
        {
            string sPath = "Template/GlobalIncrement.template.xls";
            // MapPath resolves the template path relative to this page's folder.
            sPath = MapPath(sPath);

            ExcelFile xls = csWebGlobalChangeNew.CreateReport(sPath, DDLProgCode.SelectedItem.Value.ToString().TrimEnd());

            if (xls != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    /// Get file name.
                    sPath = "Global_Increment_" + ConvertUtil.ConvertObjToDateTime(DateTime.Now.Date).ToString("ddMMyyyyhhmmss");
                    // The name ends in the date and time of DateTime.Now.Date, which is midnight,
                    // and hh prints midnight as 12, so the suffix always ends in 120000.
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            {
                                using
                            (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    TPaperSize paperSize = GetTPaperSize(reportType);
                                    pdf.PageSize = new TPaperDimensions(paperSize);
                                    pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                                    // Only sheet 1 of the workbook goes into the PDF.
                                    int sheet = 1;
                                    xls.ActiveSheet = sheet;
                                    pdf.Workbook = xls;
                                    pdf.BeginExport(stream);

                                    pdf.ExportSheet();

                                    pdf.EndExport();

                                    // The stream is rewound before its length is sent as
                                    // Content-Length and its bytes written.
                                    stream.Position = 0;
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition",
                                        "attachment; filename=" + sPath + ".pdf");
                                    Response.AddHeader("Content-Length", stream.Length.ToString());
                                    Response.ContentType = "application/pdf";
                                    Response.BinaryWrite(stream.ToArray());
                                    Response.End();
                                }
                                break;
                            }
                        default:
                            {
                                // Row heights are autofitted on every sheet before saving as .xls.
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                xls.Save(stream);
                                stream.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + sPath + ".xls");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentType = "application/ms-excel"; //MIME TYPE        
                                Response.BinaryWrite(stream.ToArray());
                                Response.End();
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Saves the upload to a temp file, puts its path in place of "###" in the "ExcelConStr"
        /// app setting, and fills a DataSet with the helper's sheet query through OleDb. Any
        /// exception shows a message and returns null; the temp file is deleted in every case.
        /// </summary>
        private DataSet GetExcelDataSet()
        {
            string XLCONSTR;

            XLCONSTR = ConvertUtil.ConvertObjToStr(ConfigurationManager.AppSettings["ExcelConStr"]);

            // Shows the name the upload control reports; it is cleared if reading fails.
            litFileName.Text = flupload.Value.ToString();

            DataSet ds = new DataSet();
            string stUploadFile = null;
            try
            {
                 stUploadFile = SaveUploadedFile();
                 XLCONSTR = XLCONSTR.Replace("###", stUploadFile);

                 string stSql = csWebGlobalChangeNew.GetSQLSheet();

                 OleDbConnection objConn;

                // The adapter's Fill opens the connection if closed and closes it again afterward.
                objConn = new OleDbConnection(XLCONSTR);
                OleDbDataAdapter objXl = new OleDbDataAdapter(stSql, objConn);
                objXl.Fill(ds);
 


            }
            catch (Exception ex3)
            {
                litFileName.Text = "";
                MsgBox.MsgPrompt(this.Page, "Please check excel import file. " + ex3.Message);
                return null;

            }
            finally
            {
                // stUploadFile stays null when SaveUploadedFile threw, so there is nothing to
                // delete; delete errors from I/O or access are ignored.
                if (stUploadFile != null)
                {
                    try
                    {
                        File.Delete(stUploadFile);
                    }
                    catch (IOException)
                    {
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                }
            }




            return ds;
        }

        private void Data_Load()
        {
            // On success the DataSet goes to Session["dtGridResult"] and its first table to
            // "dtGridResultTable", view 3 shows the rows, and Next replaces the upload and export
            // buttons.
            DataSet dtTable = GetExcelDataSet();
            if (dtTable != null)
            {
                gvListImportData.DataSource = dtTable;
                Session["dtGridResult"] = dtTable;
                Session["dtGridResultTable"] = dtTable.Tables[0];

                gvListImportData.DataBind();
                MultiView1.ActiveViewIndex = 3;

                btnNextSalaryChange1.Visible = true;
                BTNUPLOADIMPORT.Visible = false;
                btnExcel.Visible = false;
            }
            else
            {
                // With no data the upload and export buttons stay and Next stays hidden.
                btnNextSalaryChange1.Visible = false;
                BTNUPLOADIMPORT.Visible = true;
                btnExcel.Visible = true;
                MsgBox.MsgPrompt(this.Page, "No data in excel import file. ");
            }
        }

        /// <summary>
        /// Throws when no file or an empty file was posted; GetExcelDataSet catches it and shows
        /// the message.
        /// </summary>
        private string SaveUploadedFile()
        {
            HttpPostedFile postedFile = flupload.PostedFile;
            if (postedFile == null || postedFile.ContentLength == 0)
                throw new InvalidOperationException("No file was uploaded.");

            // The extension comes from the client's file name; the loop starts at index 1 to skip
            // the dot, and any character that is not a letter or digit drops the extension
            // entirely: ".xlsx" is kept, ".x$s" becomes empty.
            string extension = Path.GetExtension(Path.GetFileName(postedFile.FileName)) ?? string.Empty;
            for (int i = 1; i < extension.Length; i++)
            {
                if (!char.IsLetterOrDigit(extension[i]))
                {
                    extension = string.Empty;
                    break;
                }
            }

            // A new GUID in "N" form, 32 hex digits, names the file, so concurrent uploads get
            // distinct paths in the temp folder.
            string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
            postedFile.SaveAs(fileName);
            return fileName;
        }

        /// <summary>
        /// Returns A4 whatever the report type.
        /// </summary>
        private TPaperSize GetTPaperSize(ReportType reportType)
        {
            return TPaperSize.A4;
        }

        protected void DDImportID_SelectedIndexChanged(object sender, EventArgs e)
        {
     

        }
        /// <summary>
        /// Loads the result rows for the chosen import ID and stores them both as a table and
        /// wrapped in a new DataSet, the shapes the remove and process handlers read back.
        /// </summary>
        protected void DDLImportID_onTextChange(object sender, EventArgs e)
        {
            Page.Items.Add("ISRUN", "FALSE");
            DataTable dtResult = csWebGlobalChangeNew.GetResultData(DDLImportID.Text);
            Session["dtGridResultTable"] = dtResult;
            gvResult.DataSource = dtResult;
            gvResult.DataBind();
            Session["dtGridResultTable"] = dtResult;

            DataSet dt = new DataSet();
            dt.Tables.Clear();
            dt.Tables.Add(dtResult);
            Session["dtGridResult"] = dt;
        }

        /// <summary>
        /// Leaves the result view for view 0 with the first button bar.
        /// </summary>
        protected void btnBackResult_onclick(object sender, EventArgs e)
        {

            MultiView1.ActiveViewIndex = 0;
            DivButton1.Visible = true;
            DivButton2.Visible = false;
            divBtnSalChange1.Visible = false;
            divChangeResult.Visible = false;
        }
        protected void btnRemoveData_Click(object sender, EventArgs e)
        {
            //remove by gvResult.
            if (DDLImportID.Items.Count != 0)
            {
                // Assigning the current value back keeps the same item selected.
                DDLImportID.Text = DDLImportID.Text;

            }
            else
            {
                MsgBox.MsgPrompt(Page, "No data to remove.");
                return;
            }

            // Removal needs the DataSet left by an import-ID choice or result load, and the
            // helper's pre-removal check must return "PASSED".
            DataSet dataSetInGrid = Session["dtGridResult"] as DataSet;
            if (dataSetInGrid == null)
            {
                MsgBox.MsgPrompt(Page, "Data was empty.");
                return;
            }

            string stvalidate = csWebGlobalChangeNew.isvalidtoproceedbefremove(dataSetInGrid);
            if (stvalidate != "PASSED")
            {
                MsgBox.MsgPrompt(Page, stvalidate);
                return;
            }

            //remove by grid, but the top has been filter.
            //id change need to change to remove.
            string stImportID = DDLImportID.Text;

            // Removes the batch by the import ID text; false means the removal failed.
            bool blResult = csWebGlobalChangeNew.RemoveImportData(stImportID);
            if (blResult == false)
            {
                MsgBox.MsgPrompt(Page, "Error found when system was removing data.");
            }
            else
            {
                MsgBox.MsgPrompt(Page, "Removing was completed succesfully. [Import ID : " + stImportID + "]");



                ////refresh again the grid precheck.
                DataTable dtResult = csWebGlobalChangeNew.GetResultData2(DDLImportID);
                // After removal the result is reloaded; a null result leaves the new DataSet
                // empty, so later checks find an empty DataSet rather than none.
                Session["dtGridResultTable"] = dtResult;

                DataSet dt = new DataSet();
                dt.Tables.Clear();
                if (dtResult != null)
                    dt.Tables.Add(dtResult);
                Session["dtGridResult"] = dt;
                gvResult.DataSource = dtResult;
                gvResult.DataBind();

            }
        }


        /// <summary>
        /// Returns to view 2 to upload another workbook, refilling the employee grid and the
        /// progression code list and hiding the result panel.
        /// </summary>
        protected void btnOtherFile_Click(object sender, EventArgs e)
        {

            //fill in master employee.
            MultiView1.ActiveViewIndex = 2;
            //visible page for change
            divBtnSalChange1.Visible = true;
            DivButton1.Visible = false;
            DivButton2.Visible = false;


            //load employee.
            DataTable dt = csWebGlobalChangeNew.FillGridEmployeeSelection();
            gvEmployee.DataSource = dt;
            gvEmployee.DataBind();

            string stresult = csWebGlobalChangeNew.FillDDLProgCode(DDLProgCode);
            if (stresult != "PASSED")
            {
                MultiView1.ActiveViewIndex = 0;
                DivButton2.Visible = false;
                DivButton1.Visible = true;
                btnNextSelection.Visible = false;
                divBtnSalChange1.Visible = false;
                divChangeResult.Visible = false;
                MsgBox.MsgPrompt(Page, stresult);
            }
            else
            {
                btnNextSalaryChange1.Visible = false;
                BTNUPLOADIMPORT.Visible = true;
                btnExcel.Visible = true;
                divChangeResult.Visible = false;


            }
        }
    }



}
