/*
 * Code-behind for a report-writer page: choosing a module fills the table dropdown, and choosing a
 * table loads that table's report columns into GridView1. Most data work opens the connection with
 * OpenDB, has an adapter fill a named table in DbConn.dbDataSet, and binds a grid or dropdown to
 * it. Sort settings are read from ViewState keys that must already be set. HideSelectColumn has to
 * run after every GridView1 bind, because DataBind rebuilds the rows and clears earlier cell
 * visibility. Other handlers search report codes by text, list saved reports, load a field's
 * source-table columns and fill a period dropdown.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Class;

using ReportWriterProfileItem = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem;
using ReportCodeProfileItem = Lorrerex.eSolution.ePayroll.Adapters.ReportCodeProfileItem;
namespace Lorrerex.eSolution.ePayroll.Query
{
    public partial class ReportWriterIndex : EPayrollBasePage
    {


        /// <summary>
        /// Hides fixed column positions in GridView1 and GridView3. It works on the rows as
        /// rendered now, so it must run again after each DataBind. Column 1 is hidden through the
        /// Columns collection, which covers every row. Columns 2, 3 and 6 are hidden cell by cell
        /// in the header and in each row. Cell 7 is hidden only in data rows.
        /// </summary>
        protected void HideSelectColumn()
        {
            // The row-count check comes before any use of HeaderRow, so the header is only touched
            // when the grid has bound rows.
            if (GridView1.Rows.Count > 0)
            {
                GridView1.Columns[1].Visible = false;
                GridView1.HeaderRow.Cells[2].Visible = false;
                GridView1.HeaderRow.Cells[3].Visible = false;
                GridView1.HeaderRow.Cells[6].Visible = false;

                foreach (GridViewRow gv in GridView1.Rows)
                {
                    gv.Cells[2].Visible = false;
                    gv.Cells[3].Visible = false;
                    gv.Cells[6].Visible = false;
                    gv.Cells[7].Visible = false;
                }
            }


            // GridView3 is handled on its own, so an empty GridView3 doesn't stop GridView1 from
            // being processed, and the reverse.
            if (GridView3.Rows.Count > 0)
            {
                GridView3.HeaderRow.Cells[2].Visible = false;
                foreach (GridViewRow gv in GridView3.Rows)
                {
                    gv.Cells[2].Visible = false;
                }
            }
        }




        /// <summary>
        /// Decides whether the allowance-code filter row (tr_AlwCode) and ddlFilter are shown and
        /// enabled for the column at rowIndex. It only acts when the selected table is INSURAN or
        /// EMP_ALW, or when GridView3 holds an ALLOW CODE or INSURANCE CODE row. In every other
        /// case both controls keep their current state.
        /// </summary>
        private void ShowFilterDropDownList(String columnName, int rowIndex)
        {


            // The name is upper-cased before the substring test, so "EffectiveDate" matches. So
            // does any name with DATE inside it, such as "UPDATEDBY".
            bool isDate = (columnName.ToUpper().Trim().ToString().Contains("DATE"));


            bool isRightRow = false;
            int tempRowIndex = 0;
            string tempCellString = string.Empty;

            String tableNameSearch = ddlTableName.SelectedValue.Trim();


            bool isNRIC = false;

            // Stops at the first GridView3 row whose cell 7 holds real text. A blank cell renders
            // as "&nbsp;", so that value is treated as empty too. If no row qualifies, isRightRow
            // stays false and tempRowIndex ends on the last row's index.
            foreach (GridViewRow row in GridView3.Rows)
            {
                tempRowIndex = row.RowIndex;
                tempCellString = row.Cells[7].Text;

                if (tempCellString != "" && tempCellString != string.Empty && tempCellString != "&nbsp;")
                {
                    isRightRow = true;
                }

                if (isRightRow == true)
                {
                    break;
                }
            }

            // Sets isNRIC if any GridView3 row has "ALLOW CODE" or "INSURANCE CODE" in cell 4,
            // compared after trimming and upper-casing. The loop stops at the first match.
            foreach (GridViewRow row in GridView3.Rows)
            {
                string ss = row.Cells[4].Text;
                if (ss.ToString().ToUpper().Trim() == "ALLOW CODE" || ss.ToString().ToUpper().Trim() == "INSURANCE CODE")
                {
                    isNRIC = true;
                    break;
                }

            }

            if (tableNameSearch == "INSURAN" || tableNameSearch == "EMP_ALW" || isNRIC)
            {
                // When some row already has a value in cell 7, only that row can enable the
                // filter, and only for a date column. Example: if row 2 is the filled row,
                // rowIndex 2 with "START DATE" enables it, while rowIndex 0 with "START DATE"
                // disables it.
                if (isRightRow)
                {

                    if (tempRowIndex == rowIndex && isDate)
                    {
                        tr_AlwCode.Visible = true;
                        ddlFilter.Enabled = true;
                    }
                    else
                    {
                        tr_AlwCode.Visible = false;
                        ddlFilter.Enabled = false;
                    }

                }
                else
                {
                    // No row has a value in cell 7, so any date column enables the filter and any
                    // other column disables it.
                    if (isDate)
                    {
                        tr_AlwCode.Visible = true;
                        ddlFilter.Enabled = true;

                    }
                    else
                    {
                        tr_AlwCode.Visible = false;
                        ddlFilter.Enabled = false;
                    }
                }
            }


        }

        /// <summary>
        /// Maps the selected table value to a short FieldType code and has the adapter load that
        /// type's columns into the "ColumnBySorting" table. It then removes certain header rows and
        /// binds the result to GridView1. A value with no match in the chain leaves FieldType as
        /// the profile's default.
        /// </summary>
        protected void TableItemColumnBind()
        {
            ReportWriterProfileItem profile = new ReportWriterProfileItem();
            profile.sCountryCode = this.sCountryCode;
            // ViewState["SortField"] and ViewState["SortDirect"] must already hold values. If
            // either is missing, ToString() on null throws a NullReferenceException.
            profile.SortField = ViewState["SortField"].ToString();
            profile.SortDirect = ViewState["SortDirect"].ToString();

            if (ddlTableName.SelectedValue.Trim() == "EMPLOYEE")
                profile.FieldType = "EMP";
            else if (ddlTableName.SelectedValue.Trim() == "EMP_BNK")
                profile.FieldType = "EBNK";
            else if (ddlTableName.SelectedValue.Trim() == "P_HTRX")
                profile.FieldType = "TRX";
            else if (ddlTableName.SelectedValue.Trim() == "EMPMISC")
                profile.FieldType = "MISC";
            else if (ddlTableName.SelectedValue.Trim() == "EMPLOYMT")
                profile.FieldType = "EPMT";
            else if (ddlTableName.SelectedValue.Trim() == "EMPSERV")
                profile.FieldType = "EMSV";
            else if (ddlTableName.SelectedValue.Trim() == "EMP_ALW")
                profile.FieldType = "ALW";
            else if (ddlTableName.SelectedValue.Trim() == "FAMILY")
                profile.FieldType = "FAMY";
            else if (ddlTableName.SelectedValue.Trim() == "ASSETS")
                profile.FieldType = "ASSET";
            else if (ddlTableName.SelectedValue.Trim() == "ACCIDENT")
                profile.FieldType = "ACCID";
            else if (ddlTableName.SelectedValue.Trim() == "BENEFIT")
                profile.FieldType = "BENEF";
            else if (ddlTableName.SelectedValue.Trim() == "INSURAN")
                profile.FieldType = "INSUR";
            else if (ddlTableName.SelectedValue.Trim() == "LOANS")
                profile.FieldType = "LOANS";
            else if (ddlTableName.SelectedValue.Trim() == "MEDICAL")
                profile.FieldType = "MED";
            else if (ddlTableName.SelectedValue.Trim() == "MEDINFO")
                profile.FieldType = "MINFO";
            else if (ddlTableName.SelectedValue.Trim() == "MEMBER")
                profile.FieldType = "MBR";
            else if (ddlTableName.SelectedValue.Trim() == "APPR")
                profile.FieldType = "APPR";
            else if (ddlTableName.SelectedValue.Trim() == "SKILLS")
                profile.FieldType = "SKILL";
            else if (ddlTableName.SelectedValue.Trim() == "NSMAN")
                profile.FieldType = "NSMAN";
            else if (ddlTableName.SelectedValue.Trim() == "ACTIVITY")
                profile.FieldType = "ACTIV";
            else if (ddlTableName.SelectedValue.Trim() == "JOB_EVAL")
                profile.FieldType = "JEVAL";
            else if (ddlTableName.SelectedValue.Trim() == "PROJECT")
                profile.FieldType = "PROJ";
            else if (ddlTableName.SelectedValue.Trim() == "SHARE")
                profile.FieldType = "SHARE";
            else if (ddlTableName.SelectedValue.Trim() == "VACCINATION")
                profile.FieldType = "VACCI";
            else if (ddlTableName.SelectedValue.Trim() == "HR_ATTACHMENT")
                profile.FieldType = "HRATT";
            else if (ddlTableName.SelectedValue.Trim() == "EMP_PROS")
                profile.FieldType = "PROS";
            else if (ddlTableName.SelectedValue.Trim() == "LEAV_TRX")
                profile.FieldType = "LVTX";
            else if (ddlTableName.SelectedValue.Trim() == "TRAINING")
                profile.FieldType = "TRAIN";
            else if (ddlTableName.SelectedValue.Trim() == "EDUCATE")
                profile.FieldType = "EDU";
            else if (ddlTableName.SelectedValue.Trim() == "DISC")
                profile.FieldType = "DIS";
            else if (ddlTableName.SelectedValue.Trim() == "ACHIEVE")
                profile.FieldType = "ACHE";
            else if (ddlTableName.SelectedValue.Trim() == "EMP_PAYITEM_MY")
                profile.FieldType = "STATU";
            else if (ddlTableName.SelectedValue.Trim() == "TERMINATION")
                profile.FieldType = "TER";
            else if (ddlTableName.SelectedValue.Trim() == "JOB_HIS")
                profile.FieldType = "JOBHIS";
            else if (ddlTableName.SelectedValue.Trim() == "EMPLEAVE")
                profile.FieldType = "EMPLV";
            else if (ddlTableName.SelectedValue.Trim() == "EMP_LVTX")
                profile.FieldType = "E_LVTX";

            else if (ddlTableName.SelectedValue.Trim() == "EMPCHILD")
                profile.FieldType = "EMPCHD";

            else if (ddlTableName.SelectedValue.Trim() == "COSTCTR")
                profile.FieldType = "CTR";

            this.OpenDB();

            profile.sCountryCode = this.sCountryCode;

            // CFG_APPROVAL_VIEW has no entry in the chain above, so its FieldType is set here. The
            // three adapter calls run on the open connection in this order before the column list
            // is read by the next call.
            if (ddlTableName.SelectedValue.Trim() == "CFG_APPROVAL_VIEW")
            {
                profile.FieldType = "CFGAP";
                adpReportWriter.CreateCFG_APPROVAL_MAIN_VIEW(ref this.DbConn, false, "LevelTempTable");
                adpReportWriter.ExecuteCFG_APPROVAL_VIEW(ref this.DbConn, false);
                adpReportWriter.ExecuteSP_REFRESH_REPORTCODE_CFG_APPROVAL(ref this.DbConn, false);
            }
            // Fills DbConn.dbDataSet.Tables["ColumnBySorting"], sorted by the ViewState settings.
            // The loops below and the GridView1 bind all read this table by name.
            adpReportWriter.OpenOtherColumnBySorting(ref this.DbConn, false, "ColumnBySorting", profile);


            // For EMP on a Malaysia session, rows with HEADER exactly "DEPENDENT CHILD" are
            // dropped. For STATU, rows with "EA DEPENDENT CHILD" are dropped instead. The match is
            // exact and case-sensitive.
            if(profile.FieldType == "EMP" && EPayrollSession.Country == "MALAYSIA")
            {
                // The loop runs from the last index down to 0, so removing a row can't shift a row
                // that hasn't been checked yet.
                for(int i = DbConn.dbDataSet.Tables["ColumnBySorting"].Rows.Count - 1;i >= 0;i--)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["ColumnBySorting"].Rows[i]; 
                    string columname = dr["HEADER"].ToString();
                    if (columname == "DEPENDENT CHILD")
                        dr.Delete();
                }

                // AcceptChanges commits the deletions, so the rows marked Deleted leave the table
                // before it is bound.
                DbConn.dbDataSet.Tables["ColumnBySorting"].AcceptChanges();
            }
            else if (profile.FieldType == "STATU")
            {
                for (int i = DbConn.dbDataSet.Tables["ColumnBySorting"].Rows.Count - 1; i >= 0; i--)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["ColumnBySorting"].Rows[i];
                    string columname = dr["HEADER"].ToString();
                    if (columname == "EA DEPENDENT CHILD")
                        dr.Delete();
                }

                DbConn.dbDataSet.Tables["ColumnBySorting"].AcceptChanges();
            }

            GridView1.DataSource = DbConn.dbDataSet.Tables["ColumnBySorting"];
            GridView1.DataBind();
            this.CloseDB();
            // Runs after DataBind, because binding recreates the rows and brings back the cells
            // that were hidden before.
            HideSelectColumn();
        }

        protected void ModuleColumnBind()
        {

        }

        /// <summary>
        /// Inserts the tables of one module at fixed indexes from 0, so they appear first in the
        /// listed order, ahead of any items already in ddlTableName. An unrecognised module adds
        /// nothing. The caller has to remove the previous module's items first, or the values end
        /// up listed twice.
        /// </summary>
        protected void BindDDLTABLEBYMODULE(String MODULE)
        {
            if (MODULE == "CLAIM")
            {
                ddlTableName.Items.Insert(0, new ListItem("MEDICAL", "MEDICAL"));
            }
            else if (MODULE == "EMPLOYEE")
            {
                ddlTableName.Items.Insert(0, new ListItem("EMPLOYEE", "EMPLOYEE"));
                ddlTableName.Items.Insert(1, new ListItem("EMPLOYEE BANK", "EMP_BNK"));
                ddlTableName.Items.Insert(2, new ListItem("CAREER", "EMP_PROS"));
                ddlTableName.Items.Insert(3, new ListItem("CFG APPROVAL", "CFG_APPROVAL_VIEW"));
                ddlTableName.Items.Insert(4, new ListItem("EMPLOYEE ALLOWANCE", "EMP_ALW"));
                ddlTableName.Items.Insert(5, new ListItem("EMPLOYMENT", "EMPLOYMT"));
                ddlTableName.Items.Insert(6, new ListItem("EMPLOYEE MISC", "EMPMISC"));
                ddlTableName.Items.Insert(7, new ListItem("EMPLOYEE STATUTORY", "EMP_PAYITEM_MY"));
                ddlTableName.Items.Insert(8, new ListItem("EMPSERV PROFILE", "EMPSERV"));
                ddlTableName.Items.Insert(9, new ListItem("TERMINATION", "TERMINATION"));
                ddlTableName.Items.Insert(10, new ListItem("EMPCHILD", "EMPCHILD"));
                ddlTableName.Items.Insert(11, new ListItem("COST CENTRE ALLOCATION", "COSTCTR"));
            }
            else if (MODULE == "PAYROLL")
            {
                ddlTableName.Items.Insert(0, new ListItem("PAYROLL TRANSACTION", "P_HTRX"));
            }
            else if (MODULE == "LEAVE")
            {
                ddlTableName.Items.Insert(0, new ListItem("EMPLOYEE LEAVE", "EMPLEAVE"));
                ddlTableName.Items.Insert(1, new ListItem("LEAVE ENTITLE", "EMP_LVTX"));
                ddlTableName.Items.Insert(2, new ListItem("LEAVE TRANSACTION", "LEAV_TRX"));
            }
            else if (MODULE == "HRIS")
            {
                ddlTableName.Items.Insert(0, new ListItem("ACCIDENT", "ACCIDENT"));
                ddlTableName.Items.Insert(1, new ListItem("ASSETS", "ASSETS"));
                ddlTableName.Items.Insert(2, new ListItem("BENEFIT", "BENEFIT"));
                ddlTableName.Items.Insert(3, new ListItem("DISCIPLINE", "DISC"));
                ddlTableName.Items.Insert(4, new ListItem("EDUCATION", "EDUCATE"));
                ddlTableName.Items.Insert(5, new ListItem("EXTERNAL ACTIVITY", "ACTIVITY"));
                ddlTableName.Items.Insert(6, new ListItem("FAMILY", "FAMILY"));
                ddlTableName.Items.Insert(7, new ListItem("INSURANCE", "INSURAN"));
                ddlTableName.Items.Insert(8, new ListItem("JOB EVALUATION", "JOB_EVAL"));
                ddlTableName.Items.Insert(9, new ListItem("JOB HISTORY", "JOB_HIS"));
                ddlTableName.Items.Insert(10, new ListItem("LOANS", "LOANS"));
                ddlTableName.Items.Insert(11, new ListItem("MEDICAL RECORD", "MEDINFO"));
                ddlTableName.Items.Insert(12, new ListItem("MEMBERSHIP", "MEMBER"));
                ddlTableName.Items.Insert(13, new ListItem("NATIONAL SERVICE", "NSMAN"));
                ddlTableName.Items.Insert(14, new ListItem("PERSONAL ACHIEVEMENT", "ACHIEVE"));
                ddlTableName.Items.Insert(15, new ListItem("SKILL", "SKILLS"));
                ddlTableName.Items.Insert(16, new ListItem("STAFF TRAINING", "TRAINING"));
                ddlTableName.Items.Insert(17, new ListItem("STOCK OPTION", "SHARE"));
                ddlTableName.Items.Insert(18, new ListItem("OCCUPATIONAL HEALTH RECORDS", "VACCINATION"));
            }
        }

        /// <summary>
        /// Fills ddlReportSelect with REPORTNAME text and REPORTID values from "ReportMain" through
        /// OpenReportListTableForPrint, then tries to select iReportId.
        /// </summary>
        protected void ReportSelectBind(int iReportId)
        {
            ReportWriterProfileItem profile = new ReportWriterProfileItem();
            profile.sCountryCode = this.sCountryCode;
            profile.UserId = this.sUserId;
            // The value T','F holds two report type codes, T and F, joined by a quote-comma-quote
            // separator.
            profile.ReportType = "T','F";

            profile.sCountryCode = this.sCountryCode;
            this.OpenDB();
            adpReportWriter.OpenReportListTableForPrint(ref this.DbConn, false, profile, "ReportMain");
            ddlReportSelect.DataSource = DbConn.dbDataSet.Tables["ReportMain"];
            ddlReportSelect.DataTextField = "REPORTNAME";
            ddlReportSelect.DataValueField = "REPORTID";
            ddlReportSelect.DataBind();
            // Setting SelectedValue to an ID that isn't in the bound list makes the DropDownList
            // throw ArgumentOutOfRangeException.
            if (iReportId.ToString().Trim() != "")
                ddlReportSelect.SelectedValue = iReportId.ToString().Trim();
            this.CloseDB();

        }
        /// <summary>
        /// Clears the report ID, type and description, binds ddlExistedReport to the user's
        /// reports, then loads the selected report's profile to fill the description and the shared
        /// flag.
        /// </summary>
        protected void ReportListBind()
        {
            lblRptID.Text = "";
            lblRptType.Text = "";
            txtEDescr.Text = "";
            ReportWriterProfileItem profile = new ReportWriterProfileItem();
            profile.sCountryCode = this.sCountryCode;
            profile.UserId = this.sUserId;
            profile.ReportType = "T','F";

            profile.sCountryCode = this.sCountryCode;
            this.OpenDB();
            adpReportWriter.OpenReportMainTable(ref this.DbConn, false, profile, "ReportMain");
            ddlExistedReport.DataSource = DbConn.dbDataSet.Tables["ReportMain"];
            ddlExistedReport.DataTextField = "REPORTNAME";
            ddlExistedReport.DataValueField = "REPORTID";
            ddlExistedReport.DataBind();
            // With an empty report list there is no selected item, so the method stops here and
            // the cleared fields stay blank.
            if (ddlExistedReport.SelectedItem == null)
                return;

            profile = new ReportWriterProfileItem();
            profile.sCountryCode = this.sCountryCode;
            // int.Parse expects the REPORTID value to be numeric, or it throws FormatException.
            // The new profile carries only the country code and this ID for the filter lookup.
            profile.ReportId = int.Parse(ddlExistedReport.SelectedItem.Value.ToString());
            ReportWriterProfileItem pro = new ReportWriterProfileItem();
            pro.sCountryCode = this.sCountryCode;
            pro = adpReportWriter.GetReportMainProfileByFilter(ref this.DbConn, false, profile);

            txtEDescr.Text = pro.ReportDescr;

            // IsShared 0 selects "No", and any other value selects "Yes". If the text isn't found,
            // FindByText returns null, IndexOf gives -1, and SelectedIndex -1 clears the
            // selection.
            if (pro.IsShared == 0)
                ddlIsShared.SelectedIndex = ddlIsShared.Items.IndexOf(ddlIsShared.Items.FindByText("No"));
            else
            {
                ddlIsShared.SelectedIndex = ddlIsShared.Items.IndexOf(ddlIsShared.Items.FindByText("Yes"));
            }
            this.CloseDB();
        }
        /// <summary>
        /// Uses the report ID in lblRptID and the field ID in txtID to find which source table a
        /// field comes from, then shows the matching field grid. EMPLOYEE uses GridFieldEdit1 and
        /// P_HTRX uses GridFieldEdit2. Any other table name leaves both grids as they were.
        /// </summary>
        protected void FieldBindbySearch()
        {
            // Either value blank ends the method before any lookup. A txtID value that isn't a
            // number still reaches int.Parse below and throws FormatException.
            if (lblRptID.Text.ToString().Trim() == "" || txtID.Text.ToString().Trim() == "")
                return;
            this.OpenDB();
            ReportWriterProfileItem profile = new ReportWriterProfileItem();
            profile.sCountryCode = this.sCountryCode;
            profile.ReportId = int.Parse(lblRptID.Text.ToString().Trim());
            profile.FieldId = int.Parse(txtID.Text.ToString().Trim());
            String tableName = adpReportWriter.GetTableNameByRptIdFieldId(ref this.DbConn, false, profile);
            if (tableName == "")
                return;

            // GridFieldEdit1 sorts by SortField/SortDirect, the same keys TableItemColumnBind
            // uses. The P_HTRX branch reads the separate SortField2/SortDirect2 keys, so the two
            // grids keep their own sort order.
            if (tableName == "EMPLOYEE")
            {
                GridFieldEdit1.Visible = true;
                GridFieldEdit2.Visible = false;

                profile = new ReportWriterProfileItem();
                profile.sCountryCode = this.sCountryCode;
                profile.SortField = ViewState["SortField"].ToString();
                profile.SortDirect = ViewState["SortDirect"].ToString();

                this.OpenDB();
                adpReportWriter.OpenTableEmployeeBySorting(ref this.DbConn, false, "EmpColumnBySorting", profile);
                GridFieldEdit1.DataSource = DbConn.dbDataSet.Tables["EmpColumnBySorting"];
                GridFieldEdit1.DataBind();
            }
            // Only one of the two grids is visible at a time. Each branch shows its own grid and
            // hides the other.
            if (tableName == "P_HTRX")
            {
                GridFieldEdit2.Visible = true;
                GridFieldEdit1.Visible = false;
                profile = new ReportWriterProfileItem();
                profile.sCountryCode = this.sCountryCode;
                profile.SortField = ViewState["SortField2"].ToString();
                profile.SortDirect = ViewState["SortDirect2"].ToString();

                this.OpenDB();
                adpReportWriter.OpenTableTrnColumnBySorting(ref this.DbConn, false, "TrxColumnBySorting", profile);
                GridFieldEdit2.DataSource = DbConn.dbDataSet.Tables["TrxColumnBySorting"];
                GridFieldEdit2.DataBind();

            }

        }

        /// <summary>
        /// Rebuilds the column grid for the current table, the same as changing the table
        /// selection.
        /// </summary>
        protected void btnContent_Click(object sender, EventArgs e)
        {
            TableItemColumnBind();
        }

        /// <summary>
        /// Searches report codes for the typed text within the current table's code type and
        /// replaces GridView1's rows with the matches.
        /// </summary>
        protected void btnFind_Click(object sender, EventArgs e)
        {
            // Single quotes are doubled, so O'Neil becomes O''Neil. The text is trimmed first.
            String FilterStr = txtQuery.Text.Trim().ToString().Replace("'", "''");
            String CodeTypeStr = "";
            // This mapping is not the same as the FieldType mapping in TableItemColumnBind.
            // Several tables get different codes here, for example ACCIDENT stays "ACCIDENT" here
            // but becomes "ACCID" there, and BENEFIT stays "BENEFIT" here but becomes "BENEF"
            // there. EMP_PAYITEM_MY, TERMINATION, EMPCHILD and CFG_APPROVAL_VIEW have no entry, so
            // CodeTypeStr stays "".
            if (ddlTableName.SelectedValue.Trim() == "EMPLOYEE")
                CodeTypeStr = "EMP";
            else if (ddlTableName.SelectedValue.Trim() == "EMP_BNK")
                CodeTypeStr = "EBNK";
            else if (ddlTableName.SelectedValue.Trim() == "P_HTRX")
                CodeTypeStr = "TRX";
            else if (ddlTableName.SelectedValue.Trim() == "EMPMISC")
                CodeTypeStr = "MISC";
            else if (ddlTableName.SelectedValue.Trim() == "EMPLOYMT")
                CodeTypeStr = "EPMT";
            else if (ddlTableName.SelectedValue.Trim() == "EMPSERV")
                CodeTypeStr = "EMSV";
            else if (ddlTableName.SelectedValue.Trim() == "EMP_ALW")
                CodeTypeStr = "ALW";
            else if (ddlTableName.SelectedValue.Trim() == "FAMILY")
                CodeTypeStr = "FAMY";
            else if (ddlTableName.SelectedValue.Trim() == "ASSETS")
                CodeTypeStr = "ASSET";
            else if (ddlTableName.SelectedValue.Trim() == "ACCIDENT")
                CodeTypeStr = "ACCIDENT";
            else if (ddlTableName.SelectedValue.Trim() == "APPR")
                CodeTypeStr = "APPR";
            else if (ddlTableName.SelectedValue.Trim() == "BENEFIT")
                CodeTypeStr = "BENEFIT";
            else if (ddlTableName.SelectedValue.Trim() == "INSURAN")
                CodeTypeStr = "INSURAN";
            else if (ddlTableName.SelectedValue.Trim() == "LOANS")
                CodeTypeStr = "LOANS";
            else if (ddlTableName.SelectedValue.Trim() == "MEDICAL")
                CodeTypeStr = "MEDICAL";
            else if (ddlTableName.SelectedValue.Trim() == "MEDINFO")
                CodeTypeStr = "MEDINFO";
            else if (ddlTableName.SelectedValue.Trim() == "MEMBER")
                CodeTypeStr = "MEMBER";
            else if (ddlTableName.SelectedValue.Trim() == "SKILLS")
                CodeTypeStr = "SKILLS";
            else if (ddlTableName.SelectedValue.Trim() == "NSMAN")
                CodeTypeStr = "NSMAN";
            else if (ddlTableName.SelectedValue.Trim() == "ACTIVITY")
                CodeTypeStr = "ACTIVITY";
            else if (ddlTableName.SelectedValue.Trim() == "JOB_EVAL")
                CodeTypeStr = "JOB_EVAL";
            else if (ddlTableName.SelectedValue.Trim() == "PROJECT")
                CodeTypeStr = "PROJECT";
            else if (ddlTableName.SelectedValue.Trim() == "SHARE")
                CodeTypeStr = "SHARE";
            else if (ddlTableName.SelectedValue.Trim() == "VACCINATION")
                CodeTypeStr = "VACCINATION";
            else if (ddlTableName.SelectedValue.Trim() == "HR_ATTACHMENT")
                CodeTypeStr = "HR_ATTACHMENT";
            else if (ddlTableName.SelectedValue.Trim() == "EMP_PROS")
                CodeTypeStr = "PROS";
            else if (ddlTableName.SelectedValue.Trim() == "LEAV_TRX")
                CodeTypeStr = "LVTX";
            else if (ddlTableName.SelectedValue.Trim() == "TRAINING")
                CodeTypeStr = "TRAIN";
            else if (ddlTableName.SelectedValue.Trim() == "EDUCATE")
                CodeTypeStr = "EDU";
            else if (ddlTableName.SelectedValue.Trim() == "DISC")
                CodeTypeStr = "DIS";
            else if (ddlTableName.SelectedValue.Trim() == "ACHIEVE")
                CodeTypeStr = "ACHE";
            else if (ddlTableName.SelectedValue.Trim() == "JOB_HIS")
                CodeTypeStr = "JOBHIS";
            else if (ddlTableName.SelectedValue.Trim() == "EMPLEAVE")
                CodeTypeStr = "EMPLV";
            else if (ddlTableName.SelectedValue.Trim() == "EMP_LVTX")
                CodeTypeStr = "E_LVTX";
            else if (ddlTableName.SelectedValue.Trim() == "COSTCTR")
                CodeTypeStr = "CTR";

            // A false result covers both a failed query and zero matches. The grid is not rebound
            // in either case, so it keeps showing its earlier rows under the alert.
            if (!SearchByFilterGridBind(FilterStr, CodeTypeStr, GridView1))
            {
                ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "FindNoneScript", "<script>alert('No matched records!')</script>", false);
            }



        }
        /// <summary>
        /// Queries "ReportCodeTable" by code text and code type and binds the result to gv. It
        /// returns true only when rows were found and bound.
        /// </summary>
        protected bool SearchByFilterGridBind(string sQueryStr, string sCodeType, GridView gv)
        {
            this.OpenDB();
            ReportCodeProfileItem profile = new ReportCodeProfileItem();
            profile.Code = sQueryStr;
            profile.CodeType = sCodeType;
            bool openResult = adpReportCode.OpenTableReportCodeByFilter(ref this.DbConn, false, "ReportCodeTable", profile);
            // On failure or an empty result it returns before gv is touched, so the caller's grid
            // keeps its previous data source.
            if (!openResult)
                return false;
            if (DbConn.dbDataSet.Tables["ReportCodeTable"].Rows.Count == 0)
                return false;


            gv.DataSource = DbConn.dbDataSet.Tables["ReportCodeTable"];
            gv.DataBind();
            // HideSelectColumn always works on GridView1 and GridView3, whatever grid is passed as
            // gv.
            HideSelectColumn();
            return true;
        }
        /// <summary>
        /// Appends one item for each row of the "Period" table to the given dropdown. Existing
        /// items are not cleared, so calling it twice lists every period twice.
        /// </summary>
        protected void BindDDLPeriod(DropDownList ddl)
        {
            this.OpenDB();
            // If the adapter reports failure, the dropdown is left unchanged.
            bool openResult = adpPeriod.OpenTablePeriodProfile(ref this.DbConn, false, "Period", 0);
            if (!openResult)
                return;
            foreach (DataRow dtr in DbConn.dbDataSet.Tables["Period"].Rows)
            {
                ListItem item = new ListItem();
                // Only Value is set. A ListItem with no Text shows its Value, so each entry
                // displays the trimmed PERIOD string.
                item.Value = dtr["PERIOD"].ToString().Trim();
                ddl.Items.Add(item);
            }

        }


        /// <summary>
        /// Each table change reloads the column list, so GridView1 always reflects the selected
        /// table.
        /// </summary>
        protected void DDLTABLE_SelectedIndexChanged(object sender, EventArgs e)
        {
            TableItemColumnBind();
        }
        /// <summary>
        /// Swaps the table dropdown to the newly chosen module's tables, then rebinds the columns
        /// for the table that ends up selected.
        /// </summary>
        protected void DDLMODULE_SelectedIndexChanged(object sender, EventArgs e)
        {

            // These removals cover every value BindDDLTABLEBYMODULE can insert for any module, so
            // the old module's tables are gone before the new ones are inserted at index 0. A
            // value that isn't in the list makes FindByValue return null.
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("EMPLOYEE"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("EMP_BNK"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("EMP_PAYITEM_MY"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("EMP_ALW"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("EMP_PROS"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("EMPMISC"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("EMPLOYMT"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("EMPSERV"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("P_HTRX"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("EMPLEAVE"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("EMPCHILD"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("COSTCTR"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("LEAV_TRX"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("FAMILY"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("TRAINING"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("EDUCATE"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("DISC"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("ACHIEVE"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("TERMINATION"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("JOB_HIS"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("EMP_LVTX"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("CFG_APPROVAL_VIEW"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("ASSETS"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("ACCIDENT"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("BENEFIT"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("INSURAN"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("LOANS"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("MEDICAL"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("MEDINFO"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("MEMBER"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("SKILLS"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("NSMAN"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("ACTIVITY"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("JOB_EVAL"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("SHARE"));
            ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("VACCINATION"));

            

            // Items must be inserted before the rebind below, which reads
            // ddlTableName.SelectedValue.
            BindDDLTABLEBYMODULE(DDLMODULE.SelectedValue);
            // Calls the table handler directly with ddlTableName as sender and reuses e, so the
            // columns reload without a separate table-change event.
            DDLTABLE_SelectedIndexChanged(ddlTableName, e);

        }
    }


}
