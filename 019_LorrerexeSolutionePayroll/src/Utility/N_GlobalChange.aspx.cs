/*
 * Lets a user set one field, or an allowance, to a single value for every employee returned by a
 * saved or ad-hoc query, with progress shown while the updates run. Choosing a table in
 * ddlTableName either binds gvGlobalTable with that table's fields in three columns or opens the
 * allowance panel. Once a field number is in txtField, btnLoadDropDownByClient_Click loads the
 * field's definition, chooses a text, date or list input, and records the choice in HiddenValue,
 * HiddenCodeType and hfColumn. pbProcessStatus_RunTask then reads those controls and updates each
 * employee through the SQL service. It leaves its log or error message in session keys for the
 * next Page_Load to show.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Lorrerex.Misc;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using System.Collections.Generic;
using System.Data;
using Lorrerex.eSolution.ePayroll.Reports;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Text;
using EO.Web;
using System.Web.UI.WebControls;
using CodeItem = Lorrerex.eSolution.ePayroll.BO.CodeItem;

namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class N_GlobalChange : EPayrollBasePage
    {
        /// <summary>
        /// Token passed to most service calls on this page; Page_Load reads it again on every
        /// request.
        /// </summary>
        AccessTokenDB accesstoken;
        /// <summary>
        /// Second token form; in this page it is used only for the employer bank lookup in
        /// btnLoadDropDownByClient_Click.
        /// </summary>
        AccessToken Accesstoken;

        /// <summary>
        /// Runs on every request: refreshes both tokens, shows and then discards any result
        /// pbProcessStatus_RunTask left in session, and sets up the controls. The grid, the
        /// read-only field boxes and the hidden value inputs are prepared only on the first load.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //to read the accesstoken 
            accesstoken = GetAccessTokenDB();
            Accesstoken = GetAccessToken();

            // Cleared first so text from an earlier request is not shown again unless a session
            // result below sets it anew.
            lblProcessStatus.Text = string.Empty;
            txtStatus.Text = string.Empty;

            // Marks this page's entry in the master page menu as the active link.
            var a = (HtmlAnchor)Master.FindControl("node_1002000_1002010");
            a.Attributes.Add("class", "nav-link active");

            // pbProcessStatus_RunTask sets this value after its loop ends, and the full
            // per-employee log becomes the status text.
            if (Session["TotalEmployeeGlobal"] != null)
            {
                txtStatus.Text = Session["TotalEmployeeGlobal"].ToString();
                lblProcessStatus.Text = "Global change process is completed.";                
                MsgBoxPayroll(this.Page, MessageIcon.Success, "Global change process is completed.", false);
            }

            // Checked after the success value, so when both are present the error text replaces
            // the log in txtStatus.
            if (Session["Error_GlobalChange"] != null)
            {
                txtStatus.Text = Session["Error_GlobalChange"].ToString();
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Change fail. Please check error on right side.", false);
            }

            if (!(IsPostBack))
            {
                // On the first load ddlTableName still holds its initial selection, so the grid
                // shows the fields of that table.
                BindGrid();

                txtField.Attributes.Add("readonly", "readonly");
                txtDescription.Attributes.Add("readonly", "readonly");

                // Both inputs stay hidden until btnLoadDropDownByClient_Click decides which input
                // suits the chosen field.
                ddlValue.Visible = false;
                txtValueCalender.Visible = false;

                // The panel is shown only when ddlTableName_SelectedIndexChanged selects the
                // allowance table.
                pnlAllowance.Visible = false;
            }

            txtNewDesc.Attributes.Add("readonly", "readonly");
            txtOldDesc.Attributes.Add("readonly", "readonly");

            JqueryConfirmDialog(85);

            // pbProcessStatus_RunTask scales each step against Maximum, so its percentages depend
            // on this 100. The minimum of 1 matches the one that the task adds to every reported
            // step.
            pbProcessStatus.Maximum = 100;
            pbProcessStatus.Minimum = 1;

            // These keys are cleared after being read above, so the completion or error message
            // shows on one request only and the next postback starts with no result.
            Session["TotalEmployeeGlobal"] = null;
            Session["Error_GlobalChange"] = null;
        }

        /// <summary>
        /// Fills ddlQuerySelection with the queries the report service returns for the current
        /// token. When the session query code is AD-HOC, it also adds an entry with id -111.
        /// </summary>
        private void BindReportList()
        {
            var lstReportDb = new List<QueryList>();
            var svcReportDb = new ReportMainService.ReportMainBALClient();
            try
            {
                lstReportDb = svcReportDb.GetQueryListByUserID(accesstoken);

                // -111 is the value pbProcessStatus_RunTask checks to use EPayrollSession.XQuery
                // instead of fetching a stored report query.
                if (EPayrollSession.QueryCode == "AD-HOC")
                {
                    QueryList addHocQ = new QueryList();
                    addHocQ.ReportId = -111;
                    addHocQ.ReportDescription = "AD-HOC QUERY";
                    lstReportDb.Add(addHocQ);
                    lstReportDb.Reverse();
                    lstReportDb.Reverse();
                }

                ddlQuerySelection.DataSource = lstReportDb;
                ddlQuerySelection.DataBind();

                // The ad-hoc entry is preselected when it is present; otherwise the first query in
                // the list is chosen.
                if (EPayrollSession.QueryCode == "AD-HOC")
                    ddlQuerySelection.SelectedValue = "-111";
                else
                    ddlQuerySelection.SelectedIndex = 0;

                svcReportDb.Close();
                lstReportDb = null;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Loads the field definitions of the table chosen in ddlTableName, sorts them by
        /// description and lays them out in three side-by-side column groups, so the grid has about
        /// a third as many rows as fields.
        /// </summary>
        private void BindGrid()
        {
            var lstTable = new List<GTABLE>();
            var svcSql = new SQLService.SQLBALClient();
            var objGTable = new GTABLE();

            objGTable.TABLE_NAME = ddlTableName.SelectedValue;
            // The service receives a GTABLE in which only TABLE_NAME is set, and returns that
            // table's fields.
            lstTable = svcSql.LoadGlobalTable(accesstoken, objGTable);
            // The grid is emptied first, so a table with no fields leaves it blank instead of
            // showing the previous table.
            gvGlobalTable.DataSource = null;
            gvGlobalTable.DataBind();

            if (lstTable.Count >= 1)
            {
                // The sort comes before the split, so descriptions read in order down the first
                // column, then the second, then the third.
                lstTable.Sort(delegate (GTABLE m1, GTABLE m2) { return m1.FIELD_DESC.CompareTo(m2.FIELD_DESC); });

                DataTable dt = new DataTable();
                // t is both the row count and the size of the first column, which takes the
                // remainder of the split into thirds. With 10 fields, splitCnt is 3 and t is 4,
                // rowCnt2 is min(4, 6) = 4 and rowCnt3 is 10 - 8 = 2, giving columns of 4, 4 and
                // 2. With 5 fields, t is 3, rowCnt2 is 2 and rowCnt3 is -1, so the third column
                // stays empty. With 2 fields, splitCnt is 0 and both fields sit in the first
                // column.
                int rowCnt2 = 0; int rowCnt3 = 0;
                int totalCnt = lstTable.Count;
                int splitCnt = totalCnt / 3;
                int t = totalCnt - (2 * splitCnt);
                if (splitCnt > t) t = splitCnt;
                if (totalCnt > 1 && splitCnt > 0) rowCnt2 = Math.Min(t, totalCnt - t);
                if (totalCnt > 2) rowCnt3 = totalCnt - (2 * t);

                // Three groups of the same eight columns, suffixed 1 to 3, one group for each
                // side-by-side column of the grid.
                dt.Columns.Add(new DataColumn("NO1", typeof(System.Int16)));
                dt.Columns.Add(new DataColumn("TABLE1", typeof(string)));
                dt.Columns.Add(new DataColumn("FIELD_DESC1", typeof(string)));
                dt.Columns.Add(new DataColumn("FIELD_NAME1", typeof(string)));
                dt.Columns.Add(new DataColumn("FIELD_TYPE1", typeof(string)));
                dt.Columns.Add(new DataColumn("FIELD_LENGTH1", typeof(string)));
                dt.Columns.Add(new DataColumn("ID1", typeof(int)));
                dt.Columns.Add(new DataColumn("CODE1", typeof(string)));

                dt.Columns.Add(new DataColumn("NO2", typeof(System.Int16)));
                dt.Columns.Add(new DataColumn("TABLE2", typeof(string)));
                dt.Columns.Add(new DataColumn("FIELD_DESC2", typeof(string)));
                dt.Columns.Add(new DataColumn("FIELD_NAME2", typeof(string)));
                dt.Columns.Add(new DataColumn("FIELD_TYPE2", typeof(string)));
                dt.Columns.Add(new DataColumn("FIELD_LENGTH2", typeof(string)));
                dt.Columns.Add(new DataColumn("ID2", typeof(int)));
                dt.Columns.Add(new DataColumn("CODE2", typeof(string)));

                dt.Columns.Add(new DataColumn("NO3", typeof(System.Int16)));
                dt.Columns.Add(new DataColumn("TABLE3", typeof(string)));
                dt.Columns.Add(new DataColumn("FIELD_DESC3", typeof(string)));
                dt.Columns.Add(new DataColumn("FIELD_NAME3", typeof(string)));
                dt.Columns.Add(new DataColumn("FIELD_TYPE3", typeof(string)));
                dt.Columns.Add(new DataColumn("FIELD_LENGTH3", typeof(string)));
                dt.Columns.Add(new DataColumn("ID3", typeof(int)));
                dt.Columns.Add(new DataColumn("CODE3", typeof(string)));

                // Only the first column creates rows; the other two fill those same rows starting
                // from index 0.
                if (t > 0)
                {
                    for (int i = 0; i < t; i++)
                    {
                        DataRow dr = dt.NewRow();

                        dr["NO1"] = lstTable[i].NO;
                        dr["TABLE1"] = lstTable[i].TABLE_NAME;
                        dr["FIELD_DESC1"] = lstTable[i].FIELD_DESC;
                        dr["FIELD_NAME1"] = lstTable[i].FIELD_NAME;
                        dr["FIELD_TYPE1"] = lstTable[i].FIELD_TYPE;
                        dr["FIELD_LENGTH1"] = lstTable[i].FIELD_LENGTH;
                        dr["ID1"] = lstTable[i].ID;
                        dr["CODE1"] = lstTable[i].CODETYPE;
                        dt.Rows.Add(dr);
                    }
                }

                // t now points at the first field after the first column and advances with each
                // row, so the third loop continues where this one stops. rowCnt2 is never more
                // than t, so every row index used here already exists.
                if (rowCnt2 > 0)
                {
                    for (int i = 0; i < rowCnt2; i++)
                    {
                        dt.Rows[i]["NO2"] = lstTable[t].NO;
                        dt.Rows[i]["TABLE2"] = lstTable[t].TABLE_NAME;

                        dt.Rows[i]["FIELD_DESC2"] = lstTable[t].FIELD_DESC;
                        dt.Rows[i]["FIELD_NAME2"] = lstTable[t].FIELD_NAME;
                        dt.Rows[i]["FIELD_TYPE2"] = lstTable[t].FIELD_TYPE;
                        dt.Rows[i]["FIELD_LENGTH2"] = lstTable[t].FIELD_LENGTH;
                        dt.Rows[i]["ID2"] = lstTable[t].ID;
                        dt.Rows[i]["CODE2"] = lstTable[t].CODETYPE;
                        t++;
                    }
                }

                // rowCnt3 is at most t because the first column holds at least a third of the
                // fields, so these rows also already exist.
                if (rowCnt3 > 0)
                {
                    for (int i = 0; i < rowCnt3; i++)
                    {
                        dt.Rows[i]["NO3"] = lstTable[t].NO;
                        dt.Rows[i]["TABLE3"] = lstTable[t].TABLE_NAME;

                        dt.Rows[i]["FIELD_DESC3"] = lstTable[t].FIELD_DESC;
                        dt.Rows[i]["FIELD_NAME3"] = lstTable[t].FIELD_NAME;
                        dt.Rows[i]["FIELD_TYPE3"] = lstTable[t].FIELD_TYPE;
                        dt.Rows[i]["FIELD_LENGTH3"] = lstTable[t].FIELD_LENGTH;
                        dt.Rows[i]["ID3"] = lstTable[t].ID;
                        dt.Rows[i]["CODE3"] = lstTable[t].CODETYPE;
                        t++;
                    }
                }

                gvGlobalTable.DataSource = dt;
                gvGlobalTable.DataBind();
            }
        }

        /// <summary>
        /// Makes the three field cells of each data row clickable. Cells 1, 3 and 5 call the client
        /// functions GetNo1, GetNo2 and GetNo3 with that group's trimmed code, id and description,
        /// and they turn yellow with a pointer cursor while the mouse is over them.
        /// </summary>
        protected void gvGlobalTable_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var lblCode1 = (Label)(e.Row.FindControl("lblCode1"));
                var lblId1 = (Label)(e.Row.FindControl("lblId1"));
                var lblDesc1 = (Label)(e.Row.FindControl("lblDesc1"));

                e.Row.Cells[1].Attributes.Add("OnClick", "GetNo1('" + lblCode1.Text.Trim() + "','" + lblId1.Text + "','" + lblDesc1.Text + "')");

                var lblCode2 = (Label)(e.Row.FindControl("lblCode2"));
                var lblId2 = (Label)(e.Row.FindControl("lblId2"));
                var lblDesc2 = (Label)(e.Row.FindControl("lblDesc2"));

                e.Row.Cells[3].Attributes.Add("OnClick", "GetNo2('" + lblCode2.Text.Trim() + "','" + lblId2.Text + "','" + lblDesc2.Text + "')");

                var lblCode3 = (Label)(e.Row.FindControl("lblCode3"));
                var lblId3 = (Label)(e.Row.FindControl("lblId3"));
                var lblDesc3 = (Label)(e.Row.FindControl("lblDesc3"));

                e.Row.Cells[5].Attributes.Add("OnClick", "GetNo3('" + lblCode3.Text.Trim() + "','" + lblId3.Text + "','" + lblDesc3.Text + "')");

                e.Row.Cells[1].Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF00'";
                e.Row.Cells[1].Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";

                e.Row.Cells[3].Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF00'";
                e.Row.Cells[3].Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";

                e.Row.Cells[5].Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF00'";
                e.Row.Cells[5].Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";

            }
        }

        /// <summary>
        /// Prepares the value input for the field whose number is in txtField. It looks up the
        /// field's definition, maps known columns to a code category in HiddenCodeType, and then
        /// shows a text box, a date box or a filled ddlValue. It records the input kind in
        /// HiddenValue for pbProcessStatus_RunTask and ends by rebinding the query list.
        /// </summary>
        protected void btnLoadDropDownByClient_Click(object sender, EventArgs e)
        {
            //This method is click by JQuery, means click although page lost
            //Default Value
            txtValue.MaxLength = 200;
            // Earlier values are cleared so a value chosen for a previous field is not sent with
            // this one.
            txtValue.Text = string.Empty;
            txtValueCalender.Text = string.Empty;
            ddlValue.SelectedValue = string.Empty;

            List<GTABLE> lstTable = new List<GTABLE>();
            var svcSql = new SQLService.SQLBALClient();

            // Only the first row returned is used; its field name and table name are kept in
            // hidden fields for later postbacks.
            lstTable = svcSql.GetGTableByNo(txtField.Text, accesstoken);

            hfColumn.Value = lstTable[0].FIELD_NAME;
            hfTableName.Value = lstTable[0].TABLE_NAME;

            // Columns listed here take their values from a code list. The category chosen here
            // decides which branch below fills ddlValue.
            if (hfColumn.Value == "JOBGRADE")
                HiddenCodeType.Value = "JOB";
            else if (hfColumn.Value == "PAY_GROUP")
            {
                HiddenCodeType.Value = "PAYGROUP";
                txtStatus.Text = "Warning..\r\nEmployee pay group details and calendar will generate base on the selected pay group.";
            }
            else if (hfColumn.Value == "ER_BANK_CODE")
            {
                HiddenCodeType.Value = "ERBANKCODE";

                // Employer bank codes depend on the company, so when all companies are selected
                // only a warning is shown. The bank list below is filled only when a single
                // company is in session.
                if (EPayrollSession.sCompanyCode == "ALL")
                {
                    //EmployerBankSetup will depend on Company 

                    txtStatus.Text = "Warning..\r\nPlease select company. Employer Bank Code will generate base on selected company.";
                }
            }
            else if (hfColumn.Value == "EIS_CLASS")
            {
                HiddenCodeType.Value = "EISCLASS";
            }
            else if (hfColumn.Value == "EPF_CLASS")
            {
                HiddenCodeType.Value = "EPFCLASS";
            }
            else if (hfColumn.Value == "IS_EIS_OLD")
            {
                HiddenCodeType.Value = "EISID";
            }
            else if (hfColumn.Value == "FUND_LEVY")
            {
                HiddenCodeType.Value = "FWLEVY";
            }
            else if (hfColumn.Value == "COMPANY")
            {
                HiddenCodeType.Value = "COMPANYCODE";
                txtStatus.Text = "Warning..\r\nThe follwing field(s) has been reset to Global Default Values in Employment.\r\n\r\n1. Retired Age\r\n2. Retirement Date\r\n3. Probation Period\r\n4. Confirmation Due\r\n5. Confirmation On";
            }
            else if (hfColumn.Value == "DAYRATE_FMLR_CODE" || hfColumn.Value == "NPLRATE_FMLR_CODE")
            {
                HiddenCodeType.Value = "DAI";
            }
            else if (hfColumn.Value == "RFUND_CODE1" || hfColumn.Value == "RFUND_CODE2")
            {
                HiddenCodeType.Value = "FND";
            }
            else if (hfColumn.Value == "TERMINATION_STATUS")
            {
                HiddenCodeType.Value = "ESS";
            }
            else if (hfColumn.Value == "PASSPORT_DURATION")
            {
                HiddenCodeType.Value = "YEAR";
            }
            else if (hfColumn.Value == "WORKPERMIT_DURATION")
            {
                HiddenCodeType.Value = "YEAR";
            }
            else if (hfColumn.Value == "IR21")
                HiddenCodeType.Value = "IR21";
            else if (hfColumn.Value == "IS_BNK_OLD")
                HiddenCodeType.Value = "PAYMENT";
            else if (hfColumn.Value == "SHIFT_WORKER")
                HiddenCodeType.Value = "SHIFT";

            //Create dynamic control
            if (HiddenCodeType.Value.Trim() == string.Empty)
            {
                // An empty category means a plain field whose type picks the input. HiddenValue
                // records S for string, F for integer or float, and D for date, and
                // pbProcessStatus_RunTask uses it to find the control that holds the new value.
                ddlValue.Items.Clear();
                ddlValue.Visible = false;

                txtValue.Visible = false;
                txtValueCalender.Visible = false;

                // Clears any onkeypress handler added for a previous field before the handler for
                // this type is added.
                txtValue.Attributes.Clear();

                // The type is compared in upper case after trimming. Any type other than those
                // below leaves both inputs hidden and HiddenValue unchanged.
                string ft = lstTable[0].FIELD_TYPE.ToUpper().Trim();

                // A blank length falls back to 12 characters; a length of "30" allows 30.
                txtValue.MaxLength = (lstTable[0].FIELD_LENGTH.Trim() == string.Empty) ? 12 : Convert.ToInt16(lstTable[0].FIELD_LENGTH.Trim());

                if (ft == "STRING")
                {
                    txtValue.CssClass = "txtNormal";
                    txtValue.Visible = true;
                    HiddenValue.Value = "S";
                }
                // Numeric fields start at 0. Integers get the NumericOnly key filter and floats
                // get numericDecimal, both named as client functions in onkeypress.
                if (ft == "FLOAT" || ft == "INTEGER")
                {
                    txtValue.Text = "0";
                    txtValue.CssClass = "txtNumber";
                    txtValue.Visible = true;
                    if (ft == "INTEGER")
                    {
                        txtValue.Attributes.Add("onkeypress", "return NumericOnly(event)");
                    }
                    if (ft == "FLOAT")
                    {
                        txtValue.Attributes.Add("onkeypress", "return numericDecimal(event)");
                    }
                    HiddenValue.Value = "F";
                }
                if (ft == "DATE" || ft == "DATETIME")
                {
                    txtValueCalender.Visible = true;
                    HiddenValue.Value = "D";
                }
            }
            else
            {
                // Code fields use only ddlValue. With HiddenValue set to C,
                // pbProcessStatus_RunTask sends the selected value and marks the update as a code
                // update.
                txtValue.Visible = false;
                txtValue.Text = string.Empty;

                txtValueCalender.Text = string.Empty;
                txtValueCalender.Visible = false;

                HiddenValue.Value = "C";

                ddlValue.Visible = true;
                ddlValue.Items.Clear();

                ddlValue.DataSource = null;

                var svcCode = new CodeService.CodeBALClient();
                var objCodeItem = new CodeItem();
                var cateItem = new CategoryItem();
                var lstCateItem = new List<CategoryItem>();
                var lstCodeDescItem = new List<CodeAndDescItem>();
                var employerSetup = new EmployerBankSetup();
                var employerBanks = new List<EmployerBankSetup>();
                BankService.BankBALClient bankSvc = new BankService.BankBALClient();

                // The code lookup asks for active codes of the login period in the chosen
                // category, and the same category is also passed as a one-element category list.
                objCodeItem.IsActive = 1;
                objCodeItem.CompanyCode = "";
                objCodeItem.Period = LoginSession.Period;
                objCodeItem.Category = HiddenCodeType.Value;
                cateItem.Category = HiddenCodeType.Value;
                lstCateItem.Add(cateItem);

                // Some columns get fixed lists built here instead of codes fetched from the
                // service.
                if (hfColumn.Value == "IS_BNK_OLD")
                {
                    var aa = new CodeAndDescItem();
                    aa.CODE = "B";
                    aa.DESC_CODE = "CHEQUE";
                    lstCodeDescItem.Add(aa);
                    aa = new CodeAndDescItem();
                    aa.CODE = "C";
                    aa.DESC_CODE = "CASH";
                    lstCodeDescItem.Add(aa);
                    aa = new CodeAndDescItem();
                    // The NA entry carries an empty code.
                    aa.CODE = "";
                    aa.DESC_CODE = "NA";
                    lstCodeDescItem.Add(aa);
                    ddlValue.DataSource = lstCodeDescItem;
                }
                else if (hfColumn.Value == "IR21")
                {
                    var aa = new CodeAndDescItem();
                    aa.CODE = "1";
                    aa.DESC_CODE = "YES";
                    lstCodeDescItem.Add(aa);
                    aa = new CodeAndDescItem();
                    aa.CODE = "0";
                    aa.DESC_CODE = "NO";
                    lstCodeDescItem.Add(aa);
                    ddlValue.DataSource = lstCodeDescItem;
                }
                else if (HiddenCodeType.Value == "EISCLASS")
                {
                    var aa = new CodeAndDescItem();
                    aa.CODE = "1";
                    aa.DESC_CODE = "FIRST CATEGORY";
                    lstCodeDescItem.Add(aa);
                    aa = new CodeAndDescItem();
                    aa.CODE = "2";
                    aa.DESC_CODE = "SPECIAL";
                    lstCodeDescItem.Add(aa);

                    aa = new CodeAndDescItem();
                    aa.CODE = "3";
                    aa.DESC_CODE = "NONE";
                    lstCodeDescItem.Add(aa);

                    ddlValue.DataSource = lstCodeDescItem;
                }
                else if (HiddenCodeType.Value == "EPFCLASS")
                {
                    var aa = new CodeAndDescItem();
                    aa.CODE = "CLASS1";
                    aa.DESC_CODE = "CLASS1 - GOVERNMENT STANDARD";
                    lstCodeDescItem.Add(aa);

                    aa = new CodeAndDescItem();
                    aa.CODE = "CUSTOM1";
                    aa.DESC_CODE = "CUSTOM1 - EPF CUSTOM1 [PR HOLDER]";
                    lstCodeDescItem.Add(aa);

                    aa = new CodeAndDescItem();
                    aa.CODE = "CUSTOM2";
                    aa.DESC_CODE = "CUSTOM2 - EPF CUSTOM2";
                    lstCodeDescItem.Add(aa);

                    aa = new CodeAndDescItem();
                    aa.CODE = "CUSTOM3";
                    aa.DESC_CODE = "CUSTOM3 - EPF CUSTOM3";
                    lstCodeDescItem.Add(aa);

                    aa = new CodeAndDescItem();
                    aa.CODE = "CUSTOM4";
                    aa.DESC_CODE = "CUSTOM4 - EPF CUSTOM4 [NON-MALAYSIAN]";
                    lstCodeDescItem.Add(aa);

                    aa = new CodeAndDescItem();
                    aa.CODE = "CLASS2";
                    aa.DESC_CODE = "CLASS2 - FIXED RATE [ER=12%, EE=11%]";
                    lstCodeDescItem.Add(aa);
                    aa = new CodeAndDescItem();
                    aa.CODE = "CLASS3";
                    aa.DESC_CODE = "CLASS3 - FOREIGNER ABOVE 60 [ER=$5, EE=5.5%]";
                    lstCodeDescItem.Add(aa);
                    aa = new CodeAndDescItem();
                    aa.CODE = "CLASS4";
                    aa.DESC_CODE = "CLASS4 - FOREIGNER BELOW 60 [ER=$5, EE=11%]";
                    lstCodeDescItem.Add(aa);
                    aa = new CodeAndDescItem();
                    aa.CODE = "CLASS5";
                    aa.DESC_CODE = "CLASS5 - FIXED RATE [ER=6.0%, EE=5.5%]";
                    lstCodeDescItem.Add(aa);
                    aa = new CodeAndDescItem();
                    aa.CODE = "CLASS6";
                    aa.DESC_CODE = "CLASS6 - FIXED RATE [ER=6.5%, EE=5.5%]";
                    lstCodeDescItem.Add(aa);

                    aa = new CodeAndDescItem();
                    aa.CODE = "CLASS7";
                    aa.DESC_CODE = "CLASS7 - FIXED RATE [ER=13%, EE=11%]";
                    lstCodeDescItem.Add(aa);

                    ddlValue.DataSource = lstCodeDescItem;
                }
                else if (HiddenCodeType.Value == "EISID")
                {
                    var aa = new CodeAndDescItem();
                    aa.CODE = "1";
                    aa.DESC_CODE = "NEW ID";
                    lstCodeDescItem.Add(aa);
                    aa = new CodeAndDescItem();
                    aa.CODE = "2";
                    aa.DESC_CODE = "OLD ID";
                    lstCodeDescItem.Add(aa);
                    aa = new CodeAndDescItem();
                    aa.CODE = "3";
                    aa.DESC_CODE = "PASSPORT";
                    lstCodeDescItem.Add(aa);
                    ddlValue.DataSource = lstCodeDescItem;
                }
                else if (hfColumn.Value == "SHIFT_WORKER")
                {
                    var aa = new CodeAndDescItem();
                    aa.CODE = "T";
                    aa.DESC_CODE = "YES";
                    lstCodeDescItem.Add(aa);
                    aa = new CodeAndDescItem();
                    aa.CODE = "F";
                    aa.DESC_CODE = "NO";
                    lstCodeDescItem.Add(aa);
                    ddlValue.DataSource = lstCodeDescItem;
                }
                else
                {
                    // YEAR fields get a numeric list from GetValidYear; every other category is
                    // read from the code service.
                    if (HiddenCodeType.Value != "YEAR")
                    {
                        lstCodeDescItem = svcCode.LoadCodeAndDescWithCategoryIn(objCodeItem, lstCateItem, accesstoken);

                        // FWLEVY keeps the order the service returns; all other categories are
                        // sorted by description.
                        if (HiddenCodeType.Value != "FWLEVY")
                            lstCodeDescItem.Sort(delegate (CodeAndDescItem m1, CodeAndDescItem m2) { return m1.DESC_CODE.CompareTo(m2.DESC_CODE); });

                        ddlValue.DataSource = lstCodeDescItem;
                    }
                    else
                    {
                        // Passport durations run from 1 to 20; other YEAR columns, such as work
                        // permit duration, run from 1 to 10.
                        if (hfColumn.Value == "PASSPORT_DURATION")
                        {
                            lstCodeDescItem = GetValidYear("P");
                        }
                        else
                        {
                            lstCodeDescItem = GetValidYear("");
                        }
                        ddlValue.DataSource = lstCodeDescItem;
                    }
                }

                // The blank item is appended to the same list object that every branch above set
                // as DataSource, so it appears as the last option once ddlValue is bound below.
                lstCodeDescItem.Add(new CodeAndDescItem());

                // For employer bank codes, the company's banks are appended after that blank item,
                // each using its bank code as both code and description.
                if (HiddenCodeType.Value == "ERBANKCODE")
                {
                    if (EPayrollSession.sCompanyCode != "ALL")
                    {
                        employerSetup.COUNTRY = EPayrollSession.Country;
                        employerSetup.COMPANYCODE = EPayrollSession.sCompanyCode;
                        // This lookup uses the second token field, Accesstoken, together with the
                        // session country and company.
                        employerBanks = bankSvc.LoadDataForEmployerBank(employerSetup, Accesstoken);

                        foreach (var item in employerBanks)
                        {
                            var ce = new CodeAndDescItem();
                            ce.CODE = item.ER_BANK_CODE;
                            ce.DESC_CODE = item.ER_BANK_CODE;
                            lstCodeDescItem.Add(ce);
                        }

                        ddlValue.DataSource = lstCodeDescItem;
                    }
                }

                // Binding happens once, here, so fixed, fetched and bank entries all appear
                // together.
                ddlValue.DataBind();

                svcCode.Close();
                lstCodeDescItem = null;
                cateItem = null;
                lstCateItem = null;
                objCodeItem = null;
            }

            // The query list is rebound each time a field is loaded, so ddlQuerySelection is
            // filled before the update runs.
            BindReportList();
        }

        /// <summary>
        /// Runs the global change as the progress bar's task. It builds an employee search for the
        /// login year from the chosen query, checks allowance codes when the allowance table is
        /// chosen, and then updates each employee in turn. It also recalculates leave entitlement
        /// when the termination date or leave scheme changes, and leaves its log, or the error
        /// message, in session for the next Page_Load.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, ProgressTaskEventArgs e)
        {
            var empSvc = new EmployeeService.EmployeeBALClient();
            var sqlSvc = new SQLService.SQLBALClient();
            var lstEmp = new List<EmpNoAndEmpName>();
            var searhchEmp = new EmployeeSearchParam();
            var search = new GlobalChangeSchema();
            string status = string.Empty;

            // Cleared so Page_Load cannot show the log of an earlier run if this run fails.
            Session["TotalEmployeeGlobal"] = null;
            try
            {
                // The year comes from the login session as text and is parsed below to build the
                // date range.
                searhchEmp.Year = LoginSession.Year;

                // -111 is the ad-hoc entry added by BindReportList. Any other selected value is a
                // report id that the report service turns into stored query text, and with nothing
                // selected the session query is used.
                if (ddlQuerySelection.SelectedValue == "-111")
                {
                    searhchEmp.XQuery = EPayrollSession.XQuery;
                }
                else if (ddlQuerySelection.SelectedValue != string.Empty)
                {
                    var objRC = new ReportCodeM();
                    var svcReportDb = new ReportMainService.ReportMainBALClient();
                    objRC.USERID = EPayrollSession.sUserId;
                    objRC.REPORTID = Convert.ToInt32(ddlQuerySelection.SelectedValue);
                    objRC.PERIOD = LoginSession.Period;
                    searhchEmp.XQuery = svcReportDb.QueryStringDB(objRC, accesstoken);
                    objRC = null;
                    svcReportDb.Close();
                }
                else
                {
                    searhchEmp.XQuery = EPayrollSession.XQuery;
                }

                searhchEmp.UQuery = EMSGlobal.UserQuery();
                searhchEmp.StartDate = new DateTime(Int32.Parse(searhchEmp.Year), Int32.Parse("01"), 1);
                // The search covers the whole login year: the start is the first of January, and
                // the end is the first of December moved one month forward and one day back, which
                // gives the last day of December.
                searhchEmp.EndDate = new DateTime(Int32.Parse(searhchEmp.Year), Int32.Parse("12"), 1).AddMonths(1).AddDays(-1);

                // For allowances, the new allowance code and the old value in txtOldAllowed are
                // checked first. Any exception from that check goes to the catch below and stops
                // the run before any employee is loaded.
                if (ddlTableName.SelectedValue == "ALLOWNCE")
                {
                    var fundType = txtOldAllowed.Text;
                    var alloweCode = txtNewAllowed.Text;
                    var year = LoginSession.Year;

                    sqlSvc.CheckAllowanceFundType(alloweCode, fundType, Convert.ToInt32(year), accesstoken);
                }

                // Employees are loaded once, and the loop below processes them in list order.
                lstEmp = empSvc.LoadEmployeeNoAndNameWithQuery(searhchEmp, accesstoken);

                // For a normal field, the table and column come from the field definition again.
                // If no definition is found, both stay empty and are sent that way.
                string tableName = string.Empty;
                string columnName = string.Empty;
                if (ddlTableName.SelectedValue != "ALLOWNCE")
                {
                    var lstTable = sqlSvc.GetGTableByNo(txtField.Text, accesstoken);
                    if (lstTable != null && lstTable.Count > 0)
                    {
                        tableName = lstTable[0].TABLE_NAME;
                        columnName = lstTable[0].FIELD_NAME;
                    }
                }

                //To report progress..
                double stepCount = 0.0f;
                int percent = 0;
                var sb = new System.Text.StringBuilder();
                // sb collects the same lines that are reported to the bar, to build the final log
                // kept in session.
                sb.Append("Process start...\r\n------------------\r\n");
                e.UpdateProgress(0, "Process start...");

                for (int i = 0; i < lstEmp.Count; i++)
                {
                    // With 4 employees, i / count × Maximum is 0, 25, 50 and 75. Each value is
                    // converted to an integer and raised by one, so the reported percentages are
                    // 1, 26, 51 and 76.
                    stepCount = Convert.ToDouble(i) / Convert.ToDouble(lstEmp.Count) * pbProcessStatus.Maximum;
                    percent = Convert.ToInt32(stepCount);
                    percent++;

                    // A new schema is created for each employee, so values set for one employee,
                    // such as allowance periods, are not carried to the next.
                    search = new GlobalChangeSchema();
                    search.TABLE_NAME = tableName;
                    search.COLUMN_NAME = columnName;
                    // Each update is keyed on the EMP_NO column with this employee's number.
                    search.EMP_NO_COLUMN = "EMP_NO";
                    search.EMP_NO_VALUE = lstEmp[i].No;

                    // Allowance updates always target the ALLOWNCE table, whatever the field
                    // lookup returned.
                    if (ddlTableName.SelectedValue == "ALLOWNCE")
                    {
                        search.TABLE_NAME = "ALLOWNCE";
                    }

                    // HiddenValue, set by btnLoadDropDownByClient_Click, names the control that
                    // holds the new value; when no letter matches, no value is assigned.
                    if (HiddenValue.Value == "F" || HiddenValue.Value == "S")
                    {
                        search.COLUMN_VALUE = txtValue.Text;
                    }
                    else if (HiddenValue.Value == "C")
                    {
                        search.COLUMN_VALUE = ddlValue.SelectedValue;
                        search.IS_CODE_UPDATE = true;
                    }
                    else if (HiddenValue.Value == "D")
                    {
                        search.COLUMN_VALUE = txtValueCalender.Text;
                    }

                    // For allowances, the column name comes from txtNewAllowed, the old value from
                    // txtOldAllowed, and the period range from the two period lists.
                    if (search.TABLE_NAME == "ALLOWNCE")
                    {
                        search.COLUMN_NAME = txtNewAllowed.Text;
                        search.OLD_VALUE = txtOldAllowed.Text;
                        search.FromPeriod = ddlFromPeriod.SelectedValue;
                        search.ToPeriod = ddlToPeriod.SelectedValue;
                    }

                    // The login period and cycle are sent with every update.
                    search.Period = LoginSession.Period;
                    search.Cycle = LoginSession.Cycle;

                    string rs = string.Empty;
                    // The service's reply decides the log line below: "skip" marks the employee as
                    // skipped, and any other non-empty text is appended after the employee's name.
                    rs = sqlSvc.UpdateGlobalWithTableAndColumn(search, accesstoken);                  


                    // Changing the termination date recalculates that employee's leave
                    // entitlement. A failure only replaces the reply text in the log and does not
                    // stop the loop.
                    if (ddlTableName.SelectedValue == "EMPLOYEE" && search.COLUMN_NAME == "TERMINATION_DATE")
                    {
                        #region Paid Leave Entitlement
                        if (EPayrollSession.IsTimesSolution && EPayrollSession.LeaveModule)
                        {
                            // With the Times solution and the leave module on, Compute is called
                            // by reflection with the company, employee number and year. A false
                            // result counts as failure, and a null result is treated as success.
                            object compute = ReflectionUtilSingleton.Instance.InvokeMethod("Lorrerex.Solution.Leave", "Lorrerex.Solution.Leave.Reflection.Calculate", "Compute", new object[]
                            {
                                LoginSession.Company, search.EMP_NO_VALUE, LoginSession.Year
                            });

                            if (compute != null && !(bool)compute)
                            {
                                rs = "Exit record saved successful. Leave entitlement calculation NOT success.";
                            }
                        }
                        else
                        {
                            // Otherwise, the in-process leave handler runs only when RuneLeave is
                            // set.
                            if (LoginSession.RuneLeave.ToUpper().Trim() != "")
                            {
                                Engine.Leave.Leave_Handler LeaveCalculation = new Engine.Leave.Leave_Handler();
                                bool status1 = LeaveCalculation.EnterpriseCalculateEntitlement(search.EMP_NO_VALUE, LoginSession.Period, LoginSession.Company, LoginSession.Year, LoginSession.DeptMapField);
                                if (!status1)
                                {
                                    rs = "Exit record saved successful. Leave entitlement calculation NOT success.";
                                }
                            }
                        }
                        #endregion
                    }

                    #region Save_Leave__Benefit
                    // Changing the leave scheme also recalculates entitlement through the same two
                    // paths.
                    if (search.COLUMN_NAME == "LEAVE_SCHEME" && search.TABLE_NAME == "EMPLOYEE")
                    {

                        #region Paid Leave Entitlement
                        if (EPayrollSession.IsTimesSolution && EPayrollSession.LeaveModule)
                        {
                            object compute = ReflectionUtilSingleton.Instance.InvokeMethod("Lorrerex.Solution.Leave", "Lorrerex.Solution.Leave.Reflection.Calculate", "Compute", new object[]
                            {
                                LoginSession.Company, search.EMP_NO_VALUE, LoginSession.Year
                            });

                            if (compute != null && !(bool)compute)
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Leave Benefit record save successful.<br> Leave entitlement calculation NOT success.", false);

                                return;
                            }
                        }
                        else
                        {
                            if (LoginSession.RuneLeave.ToUpper().Trim() != "")
                            {
                                try
                                {
                                    Engine.Leave.Leave_Handler LeaveCalculation = new Engine.Leave.Leave_Handler();
                                    bool status1 = LeaveCalculation.EnterpriseCalculateEntitlement(search.EMP_NO_VALUE, LoginSession.Period, LoginSession.Company, LoginSession.Year, LoginSession.DeptMapField);
                                }
                                catch (Exception e1)
                                {
                                    // When the handler throws, DbConn.TransRollback and CloseDB
                                    // are called, and a new exception carrying the handler's
                                    // message is thrown; the outer catch then stores it as the
                                    // session error.
                                    DbConn.TransRollback();
                                    CloseDB();

                                    throw new Exception("Leave entitlement calculation NOT success. \\n" + e1.Message);
                                }

                            }
                        }
                        #endregion
                    }
                    #endregion

                    //To report progress..
                    if (rs == "skip")
                        status = "Skip - " + lstEmp[i].No + " - " + lstEmp[i].EmpName;
                    else if (rs != string.Empty)
                        status = lstEmp[i].No + " - " + lstEmp[i].EmpName + " : " + rs;
                    else
                        status = lstEmp[i].No + " - " + lstEmp[i].EmpName;

                    // Each line goes both to the log and to the progress bar's status text.
                    sb.Append(status);
                    sb.Append("\r\n");
                    e.UpdateProgress(percent, status);
                }

                // The total counts every employee loaded, including those marked Skip.
                sb.Append("Total Employee: " + lstEmp.Count.ToString());
                Session["TotalEmployeeGlobal"] = sb.ToString();
            }
            catch (Exception ex)
            {
                // Only the message is stored for Page_Load to show before the exception is thrown
                // again.
                Session["Error_GlobalChange"] = ex.Message;
                throw ex;
            }
            finally
            {
                // The service clients are closed whether the run ends normally or with an error.
                empSvc.Close();
                sqlSvc.Close();
                lstEmp = null;
                searhchEmp = null;
                search = null;
            }
        }

        /// <summary>
        /// Resets every value input when the table changes. The allowance table gets its panel,
        /// period lists and query list. Any other table rebinds the field grid and clears the query
        /// list until a field is loaded.
        /// </summary>
        protected void ddlTableName_SelectedIndexChanged(object sender, EventArgs e)
        {
            //Reset
            txtDescription.Text = string.Empty;
            txtField.Text = string.Empty;
            txtValue.Text = string.Empty;

            ddlValue.Items.Clear();
            ddlValue.Visible = false;

            txtValue.Visible = true;

            gvGlobalTable.DataSource = null;
            gvGlobalTable.DataBind();
            gvGlobalTable.Visible = false;

            ddlFromPeriod.Items.Clear();
            ddlToPeriod.Items.Clear();

            // The read-only flag is removed here and set again below only for the allowance table,
            // whose values come from the allowance boxes instead.
            txtValue.Attributes.Remove("readonly");

            if (ddlTableName.SelectedValue == "ALLOWNCE")
            {
                pnlAllowance.Visible = true;
                // Both lists hold the twelve periods of the login year from PeriodInAYear, with a
                // blank first entry selected so that no range is chosen by default.
                ddlFromPeriod.DataSource = PeriodInAYear(Convert.ToInt16(LoginSession.Year));
                ddlFromPeriod.DataBind();
                ddlToPeriod.DataSource = PeriodInAYear(Convert.ToInt16(LoginSession.Year));
                ddlToPeriod.DataBind();

                ddlFromPeriod.Items.Insert(0, new ListItem("", ""));
                ddlToPeriod.Items.Insert(0, new ListItem("", ""));

                ddlFromPeriod.SelectedValue = "";
                ddlToPeriod.SelectedValue = "";

                txtNewAllowed.Attributes.Add("readonly", "readonly");
                txtOldAllowed.Attributes.Add("readonly", "readonly");

                txtValue.Attributes.Add("readonly", "readonly");

                // The grid is hidden for allowances, so the query list is bound here directly
                // instead of waiting for btnLoadDropDownByClient_Click.
                BindReportList();
            }
            else
            {
                BindGrid();
                gvGlobalTable.Visible = true;
                pnlAllowance.Visible = false;
                ddlQuerySelection.Items.Clear();
            }
        }

        /// <summary>
        /// Builds the twelve period codes of a year as the year followed by a two-digit month, so
        /// 2030 gives 203001 through 203012.
        /// </summary>
        protected List<string> PeriodInAYear(int Year)
        {
            var lstCodeDescItem = new List<string>();
            for (int i = 1; i <= 12; i++)
            {
                lstCodeDescItem.Add(Year.ToString() + i.ToString().PadLeft(2, '0'));
            }
            return lstCodeDescItem;
        }

        /// <summary>
        /// Returns duration choices from 1 to 10 in ascending order, extended to 20 when type is P.
        /// Each item uses the same number as both code and description.
        /// </summary>
        protected List<CodeAndDescItem> GetValidYear(string type)
        {
            var item = new CodeAndDescItem();
            var lstCodeDescItem = new List<CodeAndDescItem>();
            item.CODE = "1";
            item.DESC_CODE = "1";
            lstCodeDescItem.Add(item);

            item = new CodeAndDescItem();
            item.CODE = "2";
            item.DESC_CODE = "2";
            lstCodeDescItem.Add(item);

            item = new CodeAndDescItem();
            item.CODE = "3";
            item.DESC_CODE = "3";
            lstCodeDescItem.Add(item);


            item = new CodeAndDescItem();
            item.CODE = "4";
            item.DESC_CODE = "4";
            lstCodeDescItem.Add(item);


            item = new CodeAndDescItem();
            item.CODE = "5";
            item.DESC_CODE = "5";
            lstCodeDescItem.Add(item);


            item = new CodeAndDescItem();
            item.CODE = "6";
            item.DESC_CODE = "6";
            lstCodeDescItem.Add(item);


            item = new CodeAndDescItem();
            item.CODE = "7";
            item.DESC_CODE = "7";
            lstCodeDescItem.Add(item);

            item = new CodeAndDescItem();
            item.CODE = "8";
            item.DESC_CODE = "8";
            lstCodeDescItem.Add(item);


            item = new CodeAndDescItem();
            item.CODE = "9";
            item.DESC_CODE = "9";
            lstCodeDescItem.Add(item);


            item = new CodeAndDescItem();
            item.CODE = "10";
            item.DESC_CODE = "10";
            lstCodeDescItem.Add(item);

            if (type == "P")
            {
                item = new CodeAndDescItem();
                item.CODE = "11";
                item.DESC_CODE = "11";
                lstCodeDescItem.Add(item);

                item = new CodeAndDescItem();
                item.CODE = "12";
                item.DESC_CODE = "12";
                lstCodeDescItem.Add(item);

                item = new CodeAndDescItem();
                item.CODE = "13";
                item.DESC_CODE = "13";
                lstCodeDescItem.Add(item);

                item = new CodeAndDescItem();
                item.CODE = "14";
                item.DESC_CODE = "14";
                lstCodeDescItem.Add(item);

                item = new CodeAndDescItem();
                item.CODE = "15";
                item.DESC_CODE = "15";
                lstCodeDescItem.Add(item);

                item = new CodeAndDescItem();
                item.CODE = "16";
                item.DESC_CODE = "16";
                lstCodeDescItem.Add(item);

                item = new CodeAndDescItem();
                item.CODE = "17";
                item.DESC_CODE = "17";
                lstCodeDescItem.Add(item);

                item = new CodeAndDescItem();
                item.CODE = "18";
                item.DESC_CODE = "18";
                lstCodeDescItem.Add(item);

                item = new CodeAndDescItem();
                item.CODE = "19";
                item.DESC_CODE = "19";
                lstCodeDescItem.Add(item);

                item = new CodeAndDescItem();
                item.CODE = "20";
                item.DESC_CODE = "20";
                lstCodeDescItem.Add(item);
            }
            return lstCodeDescItem;
        }
    }
}
