/*
 * Lets a user view and edit one employee's share option records for the login year in table
 * APPD3X, grouped by a page number chosen in ddlNextPageNo and split into four grid types plus one
 * remarks row. Page_Load fills the shared item object from the session tokens, loads the company
 * name and ROC number into ViewState, fills the employee dropdown and caches that employee table
 * in Session["TempEmployee"], then binds the grids. Later handlers refresh item with GetItemValue,
 * open the connection, call GridDataBind and close it again. New inserts a default set of rows,
 * Save writes only the tab selected in rdoSelect, and Delete removes every row for the employee,
 * year and group. Employee paging moves through the cached table by its ROWNO column.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.IrasIr21;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.ePayroll;
using Newtonsoft.Json.Linq;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.Web.Misc;
using Lorrerex.eSolution.ePayroll.Adapter;
using Aspose.Cells;
using Lorrerex.eSolution.ePayroll.Core;
using System.Security.Cryptography;
using Lorrerex.WebUtil;
using IRAS_REPORT = Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IR21
{
    public partial class IR21_Appendix3 : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Employee number shared with other pages through Session["IR21.EMP_NO"]. It returns an
        /// empty string when the key is missing or the stored text is empty.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if (Session["IR21.EMP_NO"] != null)
                {
                    if (Session["IR21.EMP_NO"].ToString() != string.Empty)
                        return Session["IR21.EMP_NO"].ToString();
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Rows last selected from the cached employee table. Paginate and MoveButtonDisable both
        /// read dr[0] from it.
        /// </summary>
        private DataRow[] dr = null;
        private String sPeriod = String.Empty, Year = String.Empty;
        /// <summary>
        /// Parameter object passed to every adapter call. Employee, group and company fields must
        /// be set, by Page_Load or GetItemValue, before GridDataBind or GenerateDefaultRow runs,
        /// because a new instance is created on each request.
        /// </summary>
        private CommonClass item = new CommonClass();
        private CommonAdapter adtC = new CommonAdapter();
        private ShareOptionAdapter adtSo = new ShareOptionAdapter();
        private DataTable dt = null;
        /// <summary>
        /// Validation message set by SaveShareOption and shown by btnSave_Click when a save fails.
        /// </summary>
        private string sErrorMsg = "";
        /// <summary>
        /// Shared result flag. GenerateDefaultRow reads it after each InsertDefault call to decide
        /// whether to continue.
        /// </summary>
        private Boolean bResult = false;
        private Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.IRASAdapter irasAdapter;
        /// <summary>
        /// intCurIndex is the 1-based ROWNO of the selected employee and intTotalcount is the
        /// number of cached employees. Both start at 0 on every request and are recomputed by
        /// Paginate and MoveButtonDisable.
        /// </summary>
        private int intCurIndex = 0, intTotalcount = 0;
        /// <summary>
        /// Holds a trimmed employee number and name while ddlEmployee_DataBind builds the dropdown
        /// text.
        /// </summary>
        public class EMPCODELIST
        {
            private string _EMPNO;
            public string EMPNO
            {
                get { return _EMPNO; }
                set { _EMPNO = value; }
            }

            private string _EMPNAME;
            public string EMPNAME
            {
                get { return _EMPNAME; }
                set { _EMPNAME = value; }
            }
        }

        /// <summary>
        /// Runs on every request. The date, period and company fields of item are rebuilt each
        /// time, while employee selection and grid loading happen only on the first load.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

            EMSGlobal selGlobal = new EMSGlobal();
            item.sYear = ((LoginToken)Session["LoginToken"]).Year.ToString().Trim();
            item.sMonth = ((LoginToken)Session["LoginToken"]).Month.ToString().Trim();
            // The date is parsed from "01/" + month + "/" + year, so month 3 of year Y becomes
            // "01/3/Y". Convert.ToDateTime reads this with the current culture, which must put the
            // day first.
            item.dFromDate = Convert.ToDateTime("01/" + item.sMonth + "/" + item.sYear);
            // Last day of the login month, taken as the first of the month plus one month minus
            // one day. In a leap year, month 2 gives day 29.
            item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);
            // The period range always covers the whole login year, from the year followed by "01"
            // to the year followed by "12".
            item.sFromPeriod = item.sYear + "01";
            item.sToPeriod = item.sYear + "12";
            item.sXquery = ((EPayrollToken)Session["EPayrollToken"]).XQuery.ToString().Trim();
            item.sUquery = selGlobal.EmsGlobalQuery();
            item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
            item.sCountryName = ((EPayrollToken)Session["EPayrollToken"]).Country;
            item.sPARAM = "";
            // An Edit_EmpNo query value replaces the remembered employee, so the dropdown
            // selection below picks it up through EMP_NO.
            if (Request.QueryString["Edit_EmpNo"] != null)
            {
                item.UDEditEmpNo = Server.UrlDecode(Request.QueryString["Edit_EmpNo"].ToString().Trim());
                Session["IR21.EMP_NO"] = item.UDEditEmpNo;
            }
            if (Request.QueryString["param"] != null)
            {
                // The param value is upper-cased and kept in the hidden inputQuery field, so
                // client script can read it after the page is sent.
                item.sPARAM = Request.QueryString["param"].Trim().ToUpper();
                inputQuery.Value = item.sPARAM;
            }
            // Every read, insert, update and delete on this page uses APPD3X through
            // item.sTableName.
            item.sTableName = "APPD3X";
            // Company code "ALL" stops the request after a warning, before any database work,
            // button setup or the confirm dialog script.
            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Please select the company.");
                return;
            }
            // Company info must load before the grids, because InsertDefault and the else branch
            // of GridDataBind use the ROC number and company name held in item.
            if (!IsPostBack)
            {
                OpenDB();
                bResult = GetCompanyInfo();
                if (!bResult)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
                ddlEmployee_DataBind();

                // The remembered employee is selected if it is in the list. Otherwise the
                // dropdown's default selection is written back to the session so other IR21 pages
                // follow it.
                if (ddlEmployee.Items.Count > 0)
                {
                    if (ddlEmployee.Items.FindByValue(EMP_NO) != null)
                        ddlEmployee.SelectedValue = EMP_NO;
                    else
                        AddEMP_NOIntoSession(ddlEmployee.SelectedValue);
                }
                item.sEmpNo = ddlEmployee.SelectedValue;
                // The group number comes from ddlNextPageNo and is the GRPID key of every APPD3X
                // row.
                item.iGRPId = Convert.ToInt16(ddlNextPageNo.SelectedValue);
                bResult = GridDataBind();
                if (!bResult)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
                MoveButtonDisable();
                CloseDB();
                if (ddlEmployee != null)
                    lblTotalCount.Text = ddlEmployee.Items.Count.ToString();
                if (ddlNextPageNo.SelectedValue == "15")
                {
                    btnLastNPO.Enabled = true; ;
                    btnNextNPO.Enabled = true;
                }
                // Group 1 is the first group, so First and Previous are turned off there.
                if (ddlNextPageNo.SelectedValue == "1")
                {
                    btnPreviousNPO.Enabled = false;
                    btnFirstNPO.Enabled = false;
                }



                // Opens on the first tab, and sets rdoSelect to "1" so that Save writes gvEmpSO,
                // the grid now shown.
                pnl1.Visible = true;
                pnl2.Visible = false;
                pnl3.Visible = false;
                pnl4.Visible = false;
                pnl5.Visible = false;
                rdoSelect.SelectedValue = "1";
            }
            // On postbacks the company name and ROC number come back from ViewState, where
            // GetCompanyInfo stored them, instead of from the database.
            if (IsPostBack)
            {
                item.sCompanyName = (string)this.ViewState["companyname"];
                item.sRCBNo = (string)this.ViewState["rocno"];
            }
            // With no employees to edit, every record-changing button is turned off.
            if (ddlEmployee.Items.Count == 0)
            {
                btnNew.Enabled = false;
                btnSave.Enabled = false;
                btnCancel.Enabled = false;
                btnDelete.Enabled = false;
            }
            JqueryConfirmDialog(85);
        }



        private void AddEMP_NOIntoSession(string empNo)
        {
            Session["IR21.EMP_NO"] = empNo;
        }
        /// <summary>
        /// Copies the current employee, group and the ViewState company values into item. Handlers
        /// call it before any adapter call, because item starts empty on each postback.
        /// </summary>
        protected void GetItemValue()
        {
            item.sEmpNo = ddlEmployee.SelectedValue;
            item.iGRPId = Convert.ToInt16(ddlNextPageNo.SelectedValue);
            item.sCompanyName = (string)this.ViewState["companyname"];
            item.sRCBNo = (string)this.ViewState["rocno"];
        }

        /// <summary>
        /// Looks up the company name and ROC number by company code and country. It stores them in
        /// ViewState for later postbacks and in item for this request, and returns false after
        /// showing the error if the lookup fails.
        /// </summary>
        private bool GetCompanyInfo()
        {
            IRAS_REPORT selIRAS = new IRAS_REPORT();
            string strCoyInfo = string.Empty;
            string strROCNo = string.Empty;
            bResult = adtSo.GetCompanyNameAndROCNoByCode(ref DbConn, false, item.sCompanyCode, item.sCountryName, ref strCoyInfo, ref strROCNo);
            if (!bResult)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                return false;
            }
            this.ViewState["companyname"] = strCoyInfo;
            this.ViewState["rocno"] = strROCNo;
            item.sCompanyName = strCoyInfo;
            item.sRCBNo = strROCNo;
            return true;
        }

        /// <summary>
        /// The local CommonAdapter named item hides the field, so the shared parameter object is
        /// reached through this.item. On adapter failure the error is shown and the dropdown keeps
        /// its old items.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            CommonAdapter item = new CommonAdapter();
            this.item.sEmpNo = ddlEmployee.SelectedValue;
            this.item.iGRPId = Convert.ToInt16(ddlNextPageNo.SelectedValue);
            dt = new DataTable();
            if (!item.GetAllEmployee_IR21(ref DbConn,false, this.item, ref dt)) { MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg); }
            else
            {
                ddlEmployee.Items.Clear();
                var lst = new List<EMPCODELIST>();
                foreach (DataRow r in dt.Rows)
                {
                    EMPCODELIST itms = new EMPCODELIST();
                    itms.EMPNO = r["EMP_NO"].ToString().Trim();
                    itms.EMPNAME = r["EMP_NAME"].ToString().Trim();
                    lst.Add(itms);
                }

                foreach (var itemEmp in lst)
                {
                    // The employee number is padded to 12 with non-breaking spaces, which HTML
                    // does not collapse, so the names line up. For example, "E01" gets nine
                    // padding characters before "|". PadRight(0) leaves the name as it is.
                    var sText = string.Format("{0}|{1}",
                    itemEmp.EMPNO.PadRight(12, '\u00A0'),
                    itemEmp.EMPNAME.PadRight(0, '\u00A0'));
                    ddlEmployee.Items.Add(new ListItem(sText, itemEmp.EMPNO.ToString()));
                }


                // The table is cached in the session for Paginate and MoveButtonDisable, which
                // select rows by its EMP_NO and ROWNO columns.
                this.Session["TempEmployee"] = dt;
            }
        }

        /// <summary>
        /// One query returns every APPD3X row for the employee, year and group. Each grid then gets
        /// its own DataView filtered on TYPE, using the same codes that GetType produces.
        /// </summary>
        protected bool GridDataBind()
        {
            DataTable dtMaster = new DataTable();
            DataView dv = null;
            bResult = adtSo.GetAPPD8BByPage(ref DbConn, false, item, ref dtMaster);
            if (!bResult)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                return false;
            }
            if (dtMaster != null && dtMaster.Rows.Count > 0)
            {
                dv = new DataView(dtMaster);
                dv.RowFilter = "TYPE = 'A_ESOP'";
                gvEmpSO.DataSource = dv;
                gvEmpSO.DataBind();
                dv = new DataView(dtMaster);
                dv.RowFilter = "TYPE = 'B_EESOP'";
                gvEESO.DataSource = dv;
                gvEESO.DataBind();
                dv = new DataView(dtMaster);
                dv.RowFilter = "TYPE = 'C_CSOP'";
                gvCSO.DataSource = dv;
                gvCSO.DataBind();
                dv = new DataView(dtMaster);
                dv.RowFilter = "TYPE = 'D_ERIS'";
                gvSUO.DataSource = dv;
                gvSUO.DataBind();

                // The remarks are read from the first REM row. This relies on a REM row being
                // present whenever other rows exist, which holds for rows made by
                // GenerateDefaultRow because it inserts REM together with the grid types.
                dv = new DataView(dtMaster);
                dv.RowFilter = "TYPE = 'REM'";
                txtRemark1.Text = dv[0]["REMARK1"].ToString().Trim();
                txtRemark2.Text = dv[0]["REMARK2"].ToString().Trim();

                // When records exist, New is turned off, since defaults are created only once per
                // employee, year and group.
                btnNew.Enabled = false;
                btnSave.Enabled = true;
                btnDelete.Enabled = true;
                btnCancel.Enabled = true;
            }

            else
            {
                // With no rows, the grids and remarks are cleared and the populate box is checked,
                // so a following New fills the ROC number and company name by default.
                chkIsPopuplateRCBNo.Checked = true;
                gvEmpSO.DataSource = null;
                gvEmpSO.DataBind();
                gvEESO.DataSource = null;
                gvEESO.DataBind();
                gvCSO.DataSource = null;
                gvCSO.DataBind();
                gvSUO.DataSource = null;
                gvSUO.DataBind();
                txtRemark1.Text = "";
                txtRemark2.Text = "";
                btnNew.Enabled = true;
                btnSave.Enabled = false;
                btnDelete.Enabled = false;
                btnCancel.Enabled = false;
            }
            return true;
        }

        /// <summary>
        /// Moves between group numbers. "first" and "last" jump to 1 and to the dropdown's item
        /// count, while "previous" and "next" step by one from the current value.
        /// </summary>
        protected void MoveRecord(object sender, CommandEventArgs e)
        {
            btnLastNPO.Enabled = true; ;
            btnNextNPO.Enabled = true;
            btnPreviousNPO.Enabled = true;
            btnFirstNPO.Enabled = true;
            OpenDB();
            int pageNo = Convert.ToInt16(ddlNextPageNo.SelectedValue);
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    pageNo = 1;
                    btnPreviousNPO.Enabled = true;
                    btnFirstNPO.Enabled = true;
                    break;
                case "previous":
                    pageNo--;
                    break;
                case "next":
                    pageNo++;
                    break;
                case "last":
                    pageNo = ddlNextPageNo.Items.Count;
                    btnLastNPO.Enabled = false;
                    btnNextNPO.Enabled = false;
                    break;
            }

            // The new value must exist in ddlNextPageNo or the assignment fails. Stepping past 1
            // or past the last group is prevented only by the boundary buttons being turned off
            // below.
            ddlNextPageNo.SelectedValue = pageNo.ToString();
            if (ddlNextPageNo.SelectedValue == "15")
            {
                btnLastNPO.Enabled = false;
                btnNextNPO.Enabled = false;
            }

            if (ddlNextPageNo.SelectedValue == "1")
            {
                btnPreviousNPO.Enabled = false;
                btnFirstNPO.Enabled = false;
            }
            // item is refreshed only after the new group is selected, so the grid loads rows for
            // the target group.
            GetItemValue();
            GridDataBind();
            CloseDB();
        }



 

        /// <summary>
        /// Reloads the grids for the newly picked employee at the current group and updates the
        /// employee move buttons. The session employee is left unchanged here.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            GetItemValue();
            OpenDB();
            GridDataBind();
            MoveButtonDisable();
            CloseDB();
        }

        /// <summary>
        /// Reloads the grid for the chosen group, then turns all group buttons on before turning
        /// off those at group 1 or group 15.
        /// </summary>
        protected void ddlNextPageNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            GetItemValue();
            OpenDB();
            GridDataBind();
            CloseDB();
            btnLastNPO.Enabled = true; ;
            btnNextNPO.Enabled = true;
            btnPreviousNPO.Enabled = true;
            btnFirstNPO.Enabled = true;
            if (ddlNextPageNo.SelectedValue == "15")
            {
                btnLastNPO.Enabled = false;
                btnNextNPO.Enabled = false;
            }

            if (ddlNextPageNo.SelectedValue == "1")
            {
                btnPreviousNPO.Enabled = false;
                btnFirstNPO.Enabled = false;
            }
        }

        /// <summary>
        /// GetItemValue must run before GenerateDefaultRow, because the insert keys come from item.
        /// GridDataBind then shows the rows just created.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            OpenDB();
            GetItemValue();
            GenerateDefaultRow();
            GridDataBind();
            CloseDB();
            btnNew.Enabled = false;
            btnSave.Enabled = true;
            btnDelete.Enabled = true;
            btnCancel.Enabled = true;
        }

        /// <summary>
        /// Writes the edited rows of one grid, or the remarks when choice "5" is active. It returns
        /// false on the first failing row with sErrorMsg set; rows already updated stay in the open
        /// transaction until btnSave_Click rolls it back.
        /// </summary>
        protected Boolean SaveShareOption(GridView gv)
        {
            // Choice "5" is the remarks tab. It has no grid, so btnSave_Click passes null for gv,
            // and the single REM row is keyed by employee, year, type and page.
            if (rdoSelect.SelectedValue == "5")
            {
                Dictionary<string, object> dicData = new Dictionary<string, object>();
                Dictionary<string, object> dicKey = new Dictionary<string, object>();
                dicData.Add("REMARK1", txtRemark1.Text);
                dicData.Add("REMARK2", txtRemark2.Text);
                dicKey.Add("EMP_NO", ddlEmployee.SelectedValue);
                dicKey.Add("YEAR", item.sYear);
                dicKey.Add("TYPE", "REM");
                dicKey.Add("GRPID", ddlNextPageNo.SelectedValue);
                bResult = adtC.UpdateTable(ref DbConn,true, item.sTableName, dicData, dicKey);
                if (!bResult)
                {
                    return false;
                }
            }
            else
            {
                for (int i = 0; i < gv.Rows.Count; i++)
                {
                    try
                    {
                    Dictionary<string, object> dicData = new Dictionary<string, object>();
                    Dictionary<string, object> dicKey = new Dictionary<string, object>();
                    TextBox txtRCBNo = (TextBox)gv.Rows[i].FindControl("txtRCBNo");
                    TextBox txtCompName = (TextBox)gv.Rows[i].FindControl("txtCompName");
                    DropDownList ddlPlanType = (DropDownList)gv.Rows[i].FindControl("ddlPlanType");
                    TextBox txtESOP_ESOW_GrantedDate = (TextBox)gv.Rows[i].FindControl("txtESOP_ESOW_GrantedDate");
                    TextBox txtExercise_Price_SO = (TextBox)gv.Rows[i].FindControl("txtExercise_Price_SO");
                    TextBox txtMktVal_Time_SO_Grant = (TextBox)gv.Rows[i].FindControl("txtMktVal_Time_SO_Grant");
                    TextBox txtMktVal_Time_Exercise_StockOption = (TextBox)gv.Rows[i].FindControl("txtMktVal_Time_Exercise_StockOption");
                    HtmlInputText txtNumber_Share_Acquired = (HtmlInputText)gv.Rows[i].FindControl("txtNumber_Share_Acquired");
                    TextBox txtDate_ExpiredDate = (TextBox)gv.Rows[i].FindControl("txtDate_ExpiredDate");

                    // A row with more than 0 shares needs a plan type. With 10 shares and no plan
                    // type in row 2, the message ends "Row [2]".
                    if (Convert.ToDouble(txtNumber_Share_Acquired.Value) > 0)
                    {
                        if (ddlPlanType.SelectedValue == "")
                        {
                            sErrorMsg = "Plan type must not be blank.Row [" + (i + 1).ToString() + "]";
                            return false;
                        }
                    }

                    if (Convert.ToDouble(txtNumber_Share_Acquired.Value) > 0)
                    {
                        if (ddlPlanType.SelectedValue == "")
                        {
                            sErrorMsg = "Plan type must not be blank.Row [" + (i + 1).ToString() + "]";
                            return false;
                        }
                    }



                    // The update is keyed only by the row's INC_NO data key, not by employee or
                    // group.
                    dicKey.Add("INC_NO", gv.DataKeys[i].Values["INC_NO"].ToString());

                    dicData.Add("RCB_NO", txtRCBNo.Text);
                    dicData.Add("COMPY_NAME", txtCompName.Text);
                    dicData.Add("SHARE_TYPE", ddlPlanType.SelectedValue);
                    // An empty date box is stored as a database null instead of failing to parse.
                    if (!string.IsNullOrEmpty(txtESOP_ESOW_GrantedDate.Text))
                    {
                        dicData.Add("DATE_SOG", Convert.ToDateTime(txtESOP_ESOW_GrantedDate.Text)); 
                    }
                    else
                    {
                        dicData.Add("DATE_SOG", DBNull.Value);
                    }
                    // Empty or non-numeric price, market value or share count text throws
                    // FormatException, which the catch below turns into a row-numbered error.
                    dicData.Add("PRICE_SO", Convert.ToDouble(txtExercise_Price_SO.Text));
                    dicData.Add("MKT_VAL_SOG", Convert.ToDouble(txtMktVal_Time_SO_Grant.Text));
                    dicData.Add("MKT_VAL_ESO", Convert.ToDouble(txtMktVal_Time_Exercise_StockOption.Text));
                    dicData.Add("NUM_SHARE_ACQ", Convert.ToDouble(txtNumber_Share_Acquired.Value));
                    if (!string.IsNullOrEmpty(txtDate_ExpiredDate.Text))
                    {
                        dicData.Add("DATE_EXP", Convert.ToDateTime(txtDate_ExpiredDate.Text));
                    }
                    else
                    {
                        dicData.Add("DATE_EXP", DBNull.Value);
                    }
                    bResult = adtC.UpdateTable(ref DbConn,true, item.sTableName, dicData, dicKey);
                    if (!bResult)
                    {
                        return false;
                    }
                    }
                    catch (FormatException)
                    {
                        // A bad number or date in the third row gives "Invalid number or date.Row
                        // [3]", and saving stops there.
                        sErrorMsg = "Invalid number or date.Row [" + (i + 1).ToString() + "]";
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Saves the tab picked in rdoSelect inside one transaction, and any failure rolls back all
        /// of that tab's rows. If the value matches none of the five choices, the transaction is
        /// committed with nothing written.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            OpenDB();
            DbConn.TransBegin();
            if (rdoSelect.SelectedValue == "1")
            {
                bResult = SaveShareOption(gvEmpSO);
                if (!bResult)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, sErrorMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }
            }
            else if (rdoSelect.SelectedValue == "2")
            {
                bResult = SaveShareOption(gvEESO);
                if (!bResult)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, sErrorMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }
            }
            else if (rdoSelect.SelectedValue == "3")
            {
                bResult = SaveShareOption(gvCSO);

                if (!bResult)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, sErrorMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }
            }
            else if (rdoSelect.SelectedValue == "4")
            {
                bResult = SaveShareOption(gvSUO);
                if (!bResult)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, sErrorMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }
            }
            else if (rdoSelect.SelectedValue == "5")
            {
                bResult = SaveShareOption(null);
                if (!bResult)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, sErrorMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }
            }

            // After the commit the grid is reloaded from the database, so the user sees the stored
            // values.
            DbConn.TransCommit();
            GetItemValue();
            GridDataBind();
            MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
            CloseDB();
        }

        /// <summary>
        /// Deletes every APPD3X row for the employee, year and group, across all four types and the
        /// remarks, in one transaction. The rebind that follows shows the empty state with New
        /// turned on.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            GetItemValue();
            OpenDB();
            Dictionary<string, object> dicKey = new Dictionary<string, object>();
            dicKey.Add("EMP_NO", item.sEmpNo);
            dicKey.Add("YEAR", item.sYear);
            dicKey.Add("GRPID", item.iGRPId);
            DbConn.TransBegin();
            bResult = adtC.DeleteTable(ref DbConn,true, item.sTableName, dicKey);
            if (!bResult)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                DbConn.TransRollback();
                CloseDB();
            }
            else
            {
                DbConn.TransCommit();
                GridDataBind();
                MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Delete);
                CloseDB();
            }
        }

        /// <summary>
        /// Discards unsaved edits by reloading the current employee and group from the database.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            GetItemValue();
            OpenDB();
            GridDataBind();
            CloseDB();
        }

        /// <summary>
        /// Maps the short codes used by InsertDefault to the TYPE values used by the GridDataBind
        /// filters. Any other code maps to an empty string.
        /// </summary>
        protected string GetType(string sSOType)
        {
            if (sSOType == "ESO")
            {
                return "A_ESOP";
            }
            else if (sSOType == "EESO")
            {
                return "B_EESOP";
            }
            else if (sSOType == "CSO")
            {
                return "C_CSOP";
            }
            else if (sSOType == "SUO")
            {
                return "D_ERIS";
            }
            else if (sSOType == "REM")
            {
                return "REM";
            }
            else
                return "";
        }

        /// <summary>
        /// Inserts default rows only when none exist for the employee, year and group. Each
        /// InsertDefault runs only if the one before succeeded, and the commit happens only when
        /// all five succeed.
        /// </summary>
        protected void GenerateDefaultRow()
        {
            EMSGlobal adtGlobal = new EMSGlobal();
            Boolean bHasRecord = false;
            bResult = adtGlobal.CheckHasRecord(ref DbConn,false, ref bHasRecord,
                    item.sTableName, "EMP_NO", "YEAR", "GRPID", item.sEmpNo, item.sYear, item.iGRPId.ToString());
            if (!bResult)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
            }
            else
            {
                if (!bHasRecord)
                {
                    // On success this adds 3 rows for each of the four types plus 1 REM row, 13 in
                    // total. A failing InsertDefault has already rolled back and closed the
                    // connection.
                    DbConn.TransBegin();
                    InsertDefault("ESO");
                    if (bResult) InsertDefault("EESO");
                    if (bResult) InsertDefault("CSO");
                    if (bResult) InsertDefault("SUO");
                    if (bResult) InsertDefault("REM");
                    if (bResult) DbConn.TransCommit();
                }
            }
        }

        /// <summary>
        /// Inserts 3 blank rows for a grid type, or 1 for "REM". For example, "CSO" gives 3 rows
        /// with TYPE "C_CSOP", zero amounts and null dates.
        /// </summary>
        protected void InsertDefault(string sotype)
        {
            int intCnt = 3;
            if (sotype == "REM")
                intCnt = 1;
            for (int i = 0; i < intCnt; i++)
            {
                Dictionary<string, object> dicData = new Dictionary<string, object>();
                dicData.Add("EMP_NO", item.sEmpNo);
                dicData.Add("YEAR", item.sYear);
                dicData.Add("TYPE", GetType(sotype));
                // GRPID is read from ddlNextPageNo, so the rows belong to the group now shown.
                dicData.Add("GRPID", ddlNextPageNo.SelectedValue);
                // The ROC number and company name are prefilled from the company lookup only when
                // the populate box is checked; otherwise they are blank.
                if (chkIsPopuplateRCBNo.Checked)
                {
                    dicData.Add("RCB_NO", item.sRCBNo);
                    dicData.Add("COMPY_NAME", item.sCompanyName);
                }
                else
                {
                    dicData.Add("RCB_NO", "");
                    dicData.Add("COMPY_NAME", "");
                }
                dicData.Add("DATE_SOG", DBNull.Value);
                dicData.Add("DATE_ESO", DBNull.Value);
                dicData.Add("PRICE_SO", 0);
                dicData.Add("MKT_VAL_SOG", 0);
                dicData.Add("MKT_VAL_ESO", 0);
                dicData.Add("NUM_SHARE_ACQ", 0);
                dicData.Add("GROSS_NQTE", 0);
                dicData.Add("GROSS_SOG", 0);
                dicData.Add("EESOP", 0);
                dicData.Add("CSOP", 0);
                dicData.Add("ERIS", 0);
                dicData.Add("SHARE_TYPE", "");
                bResult = adtC.InsertTable(ref DbConn,true, item.sTableName, dicData);
                if (!bResult)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }
            }
        }

        /// <summary>
        /// Moves through the cached employees by ROWNO, which is expected to run 1 to the count.
        /// The current employee's ROWNO is found first; ROWNO 4 then gives 3 for "prev" and 5 for
        /// "next", while "last" picks ROWNO equal to the count.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            irasAdapter = new IRASAdapter();
            intTotalcount = ((DataTable)Session["TempEmployee"]).Rows.Count;
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO=1");
                    break;
                case "prev":
                    if (intTotalcount > 0)
                    {
                        dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;
                case "next":
                    // intCurIndex is 0 on each new request, so this only requires at least two
                    // cached employees.
                    if (intCurIndex < intTotalcount - 1)
                    {
                        dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;
                case "last":
                    dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount) + "'");
                    break;
            }

            // The selection becomes the chosen row's employee, or is cleared when no branch set
            // dr.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";
            OpenDB();
            GridDataBind();
            CloseDB();



            // Looks up the selected employee into the "Temp" table and stores its EMP_NO in the
            // session, so other IR21 pages open on the same employee.
            OpenDB();
            irasAdapter = new IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg);
            }
            else
            {
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    Session["IR21.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
                }
                CloseDB();
                MoveButtonDisable();
            }
        }

        /// <summary>
        /// Sets the employee move buttons from the selected employee's ROWNO. The "Bw" CSS classes
        /// give the disabled look.
        /// </summary>
        private void MoveButtonDisable()
        {
            if (ddlEmployee.SelectedValue == "")
            {
                btnFirst.Enabled = false;
                btnFirst.CssClass = "moveFirstBw";
                btnPrevious.Enabled = false;
                btnPrevious.CssClass = "movePreviousBw";
                btnLast.Enabled = false;
                btnLast.CssClass = "moveLastBw";
                btnNext.Enabled = false;
                btnNext.CssClass = "moveNextBw";
            }
            else
            {
                if (((DataTable)Session["TempEmployee"]).Rows.Count != 0)
                    dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");

                // The ROWNO of the selected employee sets the position. For example, with 5
                // employees and ROWNO 5, First and Previous stay on while Next and Last turn off.
                if (ddlEmployee.SelectedValue.Trim() != string.Empty)
                    intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                else
                    intCurIndex = 0;

                intTotalcount = ((DataTable)Session["TempEmployee"]).Rows.Count;
                // While btnNew's command argument is "AddNew", all move buttons are turned off.
                if (btnNew.CommandArgument == "AddNew")
                {
                    btnFirst.Enabled = false;
                    btnFirst.CssClass = "moveFirstBw";
                    btnPrevious.Enabled = false;
                    btnPrevious.CssClass = "movePreviousBw";
                    btnLast.Enabled = false;
                    btnLast.CssClass = "moveLastBw";
                    btnNext.Enabled = false;
                    btnNext.CssClass = "moveNextBw";
                }
                else
                {
                    if (intCurIndex == 1 || intCurIndex == -1)
                    {
                        btnFirst.Enabled = false;
                        btnFirst.CssClass = "moveFirstBw"; ;
                        btnPrevious.Enabled = false;
                        btnPrevious.CssClass = "movePreviousBw";
                    }
                    else
                    {
                        btnFirst.Enabled = true;
                        btnFirst.CssClass = "moveFirst"; ;
                        btnPrevious.Enabled = true;
                        btnPrevious.CssClass = "movePrevious";
                    }

                    if (intCurIndex == intTotalcount)
                    {
                        btnLast.Enabled = false;
                        btnLast.CssClass = "moveLastBw";
                        btnNext.Enabled = false;
                        btnNext.CssClass = "moveNextBw";
                    }
                    else
                    {
                        btnLast.Enabled = true;
                        btnLast.CssClass = "moveLast";
                        btnNext.Enabled = true;
                        btnNext.CssClass = "moveNext";
                    }
                }
            }
        }

        /// <summary>
        /// Shows only the panel for the chosen tab. btnSave_Click uses the same value to pick the
        /// grid, so the grid shown and the grid saved always match.
        /// </summary>
        protected void rdoSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            pnl1.Visible = false;
            pnl2.Visible = false;
            pnl3.Visible = false;
            pnl4.Visible = false;
            pnl5.Visible = false;
            if (rdoSelect.SelectedValue == "1")
            {
                pnl1.Visible = true;
            }
            else if (rdoSelect.SelectedValue == "2")
            {
                pnl2.Visible = true;
            }
            else if (rdoSelect.SelectedValue == "3")
            {
                pnl3.Visible = true;
            }
            else if (rdoSelect.SelectedValue == "4")
            {
                pnl4.Visible = true;
            }
            else if (rdoSelect.SelectedValue == "5")
            {
                pnl5.Visible = true;
            }
        }
    }
}
