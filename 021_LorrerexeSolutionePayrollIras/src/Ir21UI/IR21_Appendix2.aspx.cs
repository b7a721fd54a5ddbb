/*
 * Edits one employee's share-option rows for the login year, stored in table APPD2X and split by
 * TYPE into four grids plus a pair of remark fields, one page group (GRPID) at a time. Page_Load
 * rebuilds the shared CommonClass item from the session tokens and query string on every request.
 * On the first load it also reads the company name and registration number into ViewState, fills
 * the employee drop-down and binds the grids. Event handlers mostly follow one order: GetItemValue
 * copies the current selections into item, OpenDB, the database work, GridDataBind, CloseDB.
 * Employee navigation walks the DataTable cached in Session["TempEmployee"] by its ROWNO column,
 * while page-group navigation moves ddlNextPageNo.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using CustomDropDown;


using System.Data;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.Iras.Ir21UI
{
    public partial class IR21_Appendix2 : EPayrollBasePage
    {

        /// <summary>
        /// Adapter created in Paginate to re-read the employee chosen by navigation.
        /// </summary>
        IRASAdapter irasAdapter;

        /// <summary>
        /// Rows found by DataTable.Select on the cached employee table; written and read by
        /// Paginate and MoveButtonDisable within the same request.
        /// </summary>
        private DataRow[] dr = null;
        private string sPeriod = string.Empty;
        private string Year = string.Empty;

        /// <summary>
        /// Parameter bag passed to every adapter call; page fields do not survive a postback, so
        /// Page_Load refills it each request and GetItemValue adds the employee and group.
        /// </summary>
        private CommonClass item = new CommonClass();
        private CommonAdapter adtC = new CommonAdapter();

        private ShareOptionAdapter adtSo = new ShareOptionAdapter();
        private DataTable dt = null;
        /// <summary>
        /// Set by SaveShareOption when a row fails validation or a value cannot be converted;
        /// btnSave_Click shows it in the error box.
        /// </summary>
        string sErrorMsg = "";

        /// <summary>
        /// Shared success flag; InsertDefault sets it and GenerateDefaultRow reads it between calls
        /// to stop the insert chain after a failure.
        /// </summary>
        private bool bResult = false;

        /// <summary>
        /// ROWNO of the selected employee in the cached table, set by MoveButtonDisable; ROWNO
        /// counts from 1.
        /// </summary>
        int intCurIndex = 0;
        /// <summary>
        /// Row count of the cached employee table, compared against intCurIndex to tell whether the
        /// selection is the last employee.
        /// </summary>
        int intTotalcount = 0;

        //Session var

        private string EMP_NO
        {
            // Employee number kept in the session so the selection survives between requests; a
            // missing or blank session value both give an empty string.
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



        protected void Page_Load(object sender, EventArgs e)
        {
            EMSGlobal emsGlobal = new EMSGlobal();

            // The year and month come from the login token; the year scopes every read, insert and
            // delete on this page.
            item.sYear = ((LoginToken)Session["LoginToken"]).Year.ToString().Trim();
            item.sMonth = ((LoginToken)Session["LoginToken"]).Month.ToString().Trim();
            // First day of the login month, built as "01/month/year" text; for month 3 this gives
            // the 1st of March of that year.
            item.dFromDate = Convert.ToDateTime("01/" + item.sMonth + "/" + item.sYear);
            // Last day of the same month: the first day plus one month minus one day, so February
            // in a leap year ends on the 29th.
            item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);

            // The period range always covers the whole login year, from year + "01" to year +
            // "12".
            item.sFromPeriod = item.sYear + "01";
            item.sToPeriod = item.sYear + "12";


            item.sXquery = ((PayrollToken)Session["PayrollToken"]).XQuery.ToString().Trim();
            item.sUquery = emsGlobal.EmsGlobalQuery();
            item.sCompanyCode = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();
            item.sCountryName = ((PayrollToken)Session["PayrollToken"]).Country;
            item.sPARAM = "";

            item.UDRecordType = "S2";
            // An Edit_EmpNo query value takes precedence and replaces the employee stored in the
            // session.
            if (Request.QueryString["Edit_EmpNo"] != null)
            {
                item.UDEditEmpNo = Server.UrlDecode(Request.QueryString["Edit_EmpNo"].ToString().Trim());
                Session["IR21.EMP_NO"] = item.UDEditEmpNo;
            }

            if (Request.QueryString["param"] != null)
            {
                // The upper-cased param value is also kept in the hidden inputQuery field so the
                // client side can read it.
                item.sPARAM = Request.QueryString["param"].Trim().ToUpper();
                inputQuery.Value = item.sPARAM;
            }

            item.sTableName = "APPD2X";


            // With company code ALL nothing is bound and the button setup below is skipped,
            // because every query here is scoped to one company.
            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please select the company.");
                return;
            }

            if (!Page.IsPostBack)
            {
                // First load only; postbacks rebuild state from ViewState and the controls
                // instead.
                OpenDB();
                bResult = GetCompanyInfo();
                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }


                ddlEmployee_DataBind();
                if (ddlEmployee.Items.Count > 0)
                {
                    // Restores the session employee when it is in the list; otherwise the
                    // drop-down's default selection becomes the session employee.
                    if (ddlEmployee.Items.FindByValue(EMP_NO) != null)
                    {
                        ddlEmployee.SelectedValue = EMP_NO;
                    }
                    else
                        AddEMP_NOIntoSession(ddlEmployee.SelectedValue);
                }

                item.sEmpNo = ddlEmployee.SelectedValue;
                // The value selected in ddlNextPageNo is the GRPID, the page group of rows shown
                // and saved.
                item.iGRPId = (int)Convert.ToInt16(ddlNextPageNo.SelectedValue);

                bResult = GridDataBind();

                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }

                MoveButtonDisable();

                CloseDB();

                if (ddlEmployee != null)
                    lblTotalCount.Text = ddlEmployee.Items.Count.ToString();

                // The value "15" is treated as the last page group and "1" as the first;
                // MoveRecord and ddlNextPageNo_SelectedIndexChanged use the same two values.
                if (ddlNextPageNo.SelectedValue == "15")
                {
                    btnLastNPO.Enabled = true;
                    btnNextNPO.Enabled = true;
                }

                if (ddlNextPageNo.SelectedValue == "1")
                {
                    btnPreviousNPO.Enabled = false;
                    btnFirstNPO.Enabled = false;
                }

                // Panel 1 is shown to match radio value "1"; rdoSelect_SelectedIndexChanged keeps
                // the same one-to-one mapping for values 1 to 5.
                pnl1.Visible = true;
                pnl2.Visible = false;
                pnl3.Visible = false;
                pnl4.Visible = false;
                pnl5.Visible = false;

                rdoSelect.SelectedValue = "1";


            }

            if (Page.IsPostBack)
            {
                // GetCompanyInfo runs only on the first load, so postbacks take the company name
                // and registration number back from ViewState.
                item.sCompanyName = (string)ViewState["companyname"];
                item.sRCBNo = (string)ViewState["rocno"];

            }

            // With no employees to edit, every edit button is disabled whatever GridDataBind
            // enabled earlier.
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
        /// Must run before GridDataBind or any write in a handler, because Page_Load leaves the
        /// employee and group in item unset on postbacks.
        /// </summary>
        protected void GetItemValue()
        {
            item.sEmpNo = ddlEmployee.SelectedValue;
            item.iGRPId = (int)Convert.ToInt16(ddlNextPageNo.SelectedValue);
            item.sCompanyName = (string)ViewState["companyname"];
            item.sRCBNo = (string)ViewState["rocno"];

        }

        /// <summary>
        /// Looks up the company name and registration number for item's company and country, then
        /// stores them in both ViewState and item; returns false after showing the database error.
        /// </summary>
        private bool GetCompanyInfo()
        {
            IRAS_REPORT irasRep = new IRAS_REPORT();

            string sCompanyName = string.Empty;
            string sRCBNo = string.Empty;

            bResult = adtSo.GetCompanyNameAndROCNoByCode(ref DbConn, false, item.sCompanyCode, item.sCountryName,
                ref sCompanyName, ref sRCBNo);
            if (!bResult)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return false;
            }
            ViewState["companyname"] = sCompanyName;
            ViewState["rocno"] = sRCBNo;

            item.sCompanyName = sCompanyName;
            item.sRCBNo = sRCBNo;

            return true;
        }

        /// <summary>
        /// Holds one employee number and name pair while the drop-down items are built.
        /// </summary>
        public class EMPCODELIST
        {
            private string _EMPNO;
            private string _EMPNAME;

            public string EMPNO
            {
                get { return _EMPNO; }
                set { _EMPNO = value; }
            }
            public string EMPNAME
            {
                get { return _EMPNAME; }
                set { _EMPNAME = value; }
            }


        }

        /// <summary>
        /// Reloads the employee list through GetAllEmployee_IR21 using the current item values; on
        /// failure it shows the error and leaves the existing items untouched.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            CommonAdapter commonAdapter = new CommonAdapter();

            // On the first load these are still the controls' initial selections.
            item.sEmpNo = ddlEmployee.SelectedValue;
            item.iGRPId = (int)Convert.ToInt16(ddlNextPageNo.SelectedValue);
            dt = new DataTable();

            if (!commonAdapter.GetAllEmployee_IR21(ref DbConn, false, item, ref dt))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);

            }
            else
            {
                ddlEmployee.Items.Clear();

                List<EMPCODELIST> empCodeList = new List<EMPCODELIST>();

                foreach (DataRow dr in dt.Rows)
                {
                    EMPCODELIST empCode = new EMPCODELIST();
                    empCode.EMPNO = dr["EMP_NO"].ToString().Trim();
                    empCode.EMPNAME = dr["EMP_NAME"].ToString().Trim();
                    empCodeList.Add(empCode);
                }

                foreach (EMPCODELIST securityListItem in empCodeList)
                {
                    // The number is padded to 12 characters with non-breaking spaces (char 160) so
                    // the names line up; for example "E001" gets 8 padding characters before
                    // "|Name". PadRight(0) leaves the name unchanged.
                    string ItemText = string.Format("{0}|{1}", securityListItem.EMPNO.PadRight(12, (char)160), securityListItem.EMPNAME.PadRight(0, (char)160));

                    // Add List custom Items
                    ddlEmployee.Items.Add(new ListItem(ItemText, securityListItem.EMPNO.ToString()));

                }
                // Cached for Paginate and MoveButtonDisable, which select on its EMP_NO and ROWNO
                // columns.
                Session["TempEmployee"] = dt;


            }


        }

        /// <summary>
        /// Returns the trimmed text of the value, or an empty string when it is blank; a DBNull
        /// value gives an empty string, because its ToString is empty.
        /// </summary>
        public string ProcessExerciseType(object sharetype)
        {
            if (string.IsNullOrEmpty(sharetype.ToString().Trim()))
                return "";
            else
                return sharetype.ToString().Trim();
        }

        /// <summary>
        /// One query returns every row for the employee, year and group. The rows are split by TYPE
        /// into the four grids and the remark boxes, and the New/Save/Delete/Cancel buttons are set
        /// to match whether any rows exist. Returns false only when the query fails.
        /// </summary>
        protected bool GridDataBind()
        {
            DataTable dt = new DataTable();
            DataView dv = null;

            bResult = adtSo.GetAPPD8BByPage(ref DbConn, false, item, ref dt);

            if (!bResult)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return false;
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                dv = new DataView(dt);
                // The TYPE values filtered here are the ones GetType maps to and InsertDefault
                // writes.
                dv.RowFilter = "TYPE = 'A_ESOP'";
                gvEmpSO.DataSource = dv;
                gvEmpSO.DataBind();

                dv = new DataView(dt);
                dv.RowFilter = "TYPE = 'B_EESOP'";
                gvEESO.DataSource = dv;
                gvEESO.DataBind();

                dv = new DataView(dt);
                dv.RowFilter = "TYPE = 'C_CSOP'";
                gvCSO.DataSource = dv;
                gvCSO.DataBind();

                dv = new DataView(dt);
                dv.RowFilter = "TYPE = 'D_ERIS'";
                gvSUO.DataSource = dv;
                gvSUO.DataBind();

                dv = new DataView(dt);
                dv.RowFilter = "TYPE = 'REM'";
                // The remark boxes take their text from the first REM row.
                txtRemark1.Text = dv[0]["REMARK1"].ToString().Trim();
                txtRemark2.Text = dv[0]["REMARK2"].ToString().Trim();

                // When rows already exist, New is disabled so default rows are not generated
                // twice.
                btnNew.Enabled = false;
                btnSave.Enabled = true;
                btnDelete.Enabled = true;
                btnCancel.Enabled = true;

            }
            else
            {
                // With no rows the grids are cleared, prefilling of the registration number is
                // switched back on, and only New is enabled.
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
        /// Moves between page groups. For example, from group 4 "next" gives 5 and "previous" gives
        /// 3; "last" uses the item count of ddlNextPageNo, so a list of 15 items gives 15. The
        /// grids are then rebound for the new group.
        /// </summary>
        protected void MoveRecord(object sender, CommandEventArgs e)
        {
            btnLastNPO.Enabled = true;
            btnNextNPO.Enabled = true;
            btnPreviousNPO.Enabled = true;
            btnFirstNPO.Enabled = true;

            OpenDB();

            int intGroupId = Convert.ToInt16(ddlNextPageNo.SelectedValue);

            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    intGroupId = 1;
                    btnPreviousNPO.Enabled = true;
                    btnFirstNPO.Enabled = true;
                    break;
                case "previous":
                    intGroupId = intGroupId - 1;
                    break;
                case "next":
                    intGroupId = intGroupId + 1;
                    break;
                case "last":
                    intGroupId = ddlNextPageNo.Items.Count;
                    btnLastNPO.Enabled = false;
                    btnNextNPO.Enabled = false;
                    break;
            }

            // The new group must exist as a value in the list; the end-of-range checks below then
            // override the buttons enabled above.
            ddlNextPageNo.SelectedValue = intGroupId.ToString();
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
            GetItemValue();
            GridDataBind();
            CloseDB();
        }

        /// <summary>
        /// Rebinds the grids for the newly selected employee and refreshes the employee navigation
        /// buttons.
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
        /// Rebinds for the chosen group, then enables all four group buttons before disabling the
        /// ones that do not apply at the first or last group.
        /// </summary>
        protected void ddlNextPageNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            GetItemValue();
            OpenDB();
            GridDataBind();
            CloseDB();

            btnLastNPO.Enabled = true;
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
        /// Generates blank default rows only when the employee has none for this year and group;
        /// the rebind then shows them so they can be edited and saved.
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
        /// Writes the grid for the selected radio choice back to the table. Each row is updated in
        /// place by its INC_NO key, so rows must already exist. Choice "5" saves only the remarks
        /// and does not use gv. Returns false and stops at the first failing row; the caller rolls
        /// back.
        /// </summary>
        protected bool SaveShareOption(GridView gv)
        {

            if(rdoSelect.SelectedValue == "5")
            {
                Dictionary<string, object> dicRemark = new Dictionary<string, object>();
                Dictionary<string, object> dicRemarkKey = new Dictionary<string, object>();

                dicRemark.Add("REMARK1", txtRemark1.Text);
                dicRemark.Add("REMARK2", txtRemark2.Text);
                // Remark rows are matched by employee, year, TYPE "REM" and page, not by INC_NO.
                dicRemarkKey.Add("EMP_NO", ddlEmployee.SelectedValue);
                dicRemarkKey.Add("YEAR", item.sYear);
                dicRemarkKey.Add("TYPE", "REM");
                dicRemarkKey.Add("GRPID", ddlNextPageNo.SelectedValue);

                bResult = adtC.UpdateTable(ref DbConn, true, item.sTableName, dicRemark, dicRemarkKey, "", "", "", "");
                if (!bResult)
                    return false;
                
            }
            else
            {
                try
                {
                for (int i = 0; i < gv.Rows.Count; i++)
                {
                    Dictionary<string, object> dicDetail = new Dictionary<string, object>();
                    Dictionary<string, object> dicKey = new Dictionary<string, object>();

                    TextBox rcbno = (TextBox)gv.Rows[i].FindControl("txtRCBNo");
                    TextBox comname = (TextBox)gv.Rows[i].FindControl("txtCompName");
                    DropDownList plantype = (DropDownList)gv.Rows[i].FindControl("ddlPlanType");
                    TextBox datesg = (TextBox)gv.Rows[i].FindControl("txtESOP_ESOW_GrantedDate");
                    TextBox dateso = (TextBox)gv.Rows[i].FindControl("txtDate_Exercise_StockOption");
                    TextBox soprice = (TextBox)gv.Rows[i].FindControl("txtExercise_Price_SO");
                    TextBox sogrant = (TextBox)gv.Rows[i].FindControl("txtMktVal_Time_SO_Grant");
                    TextBox sogexercise = (TextBox)gv.Rows[i].FindControl("txtMktVal_Time_Exercise_StockOption");
                    TextBox share = (TextBox)gv.Rows[i].FindControl("txtNumber_Share_Acquired");
                    HtmlInputText nqte = (HtmlInputText)gv.Rows[i].FindControl("txtGross_Amt_Qualify_TaxExemption");
                    HtmlInputText sog = (HtmlInputText)gv.Rows[i].FindControl("txtGross_Amt_StockOption_Gain");
                    DropDownList ddlTypeExecise = (DropDownList)gv.Rows[i].FindControl("ddlTypeOfExecise");

                    // Every row saves its exercise type, whichever grid it comes from.
                    dicDetail.Add("EXERCISE_TYPE", ddlTypeExecise.SelectedValue);

                    // Each scheme grid has its own amount column: "2" writes EESOP, "3" writes
                    // CSOP and "4" writes ERIS, while "1" writes none of them. A blank amount is
                    // saved as 0.
                    if (rdoSelect.SelectedValue == "2")
                    {
                        HtmlInputText esopAmt = (HtmlInputText)gv.Rows[i].FindControl("txtEESOP_Scheme");
                        if (esopAmt.Value == string.Empty)
                            esopAmt.Value = "0";
                        dicDetail.Add("EESOP", Convert.ToDouble(esopAmt.Value));
                    }
                    else if (rdoSelect.SelectedValue == "3")
                    {
                        HtmlInputText csopAmt = (HtmlInputText)gv.Rows[i].FindControl("txtCSOP_Scheme");
                        if (csopAmt.Value == string.Empty)
                            csopAmt.Value = "0";
                        dicDetail.Add("CSOP", Convert.ToDouble(csopAmt.Value));
                    }
                    else if (rdoSelect.SelectedValue == "4")
                    {
                        HtmlInputText erisAmt = (HtmlInputText)gv.Rows[i].FindControl("txtERIS_Scheme");
                        if (erisAmt.Value == string.Empty)
                            erisAmt.Value = "0";
                        dicDetail.Add("ERIS", Convert.ToDouble(erisAmt.Value));
                    }

                    // Blank numeric inputs become "0" in the control itself before conversion, so
                    // they also show 0 after the postback.
                    if (soprice.Text == string.Empty) soprice.Text = "0";
                    if (sogrant.Text == string.Empty) sogrant.Text = "0";
                    if (sogexercise.Text == string.Empty) sogexercise.Text = "0";
                    if (share.Text == string.Empty) share.Text = "0";
                    if (nqte.Value == string.Empty) nqte.Value = "0";
                    if (sog.Value == string.Empty) sog.Value = "0";

                    // Any positive gross amount requires a plan type; the row number in the
                    // message counts from 1, so the third grid row reports "Row [3]".
                    if (Convert.ToDouble(nqte.Value) > 0)
                    {
                        if (plantype.SelectedValue == "")
                        {
                            sErrorMsg = "Plan type must not be blank." + "Row " + "[" + (i + 1).ToString() + "]";
                            return false;
                        }
                    }
                    if (Convert.ToDouble(sog.Value) > 0)
                    {
                        if (plantype.SelectedValue == "")
                        {
                            sErrorMsg = "Plan type must not be blank." + "Row " + "[" + (i + 1).ToString() + "]";
                            return false;
                        }
                    }


                    // INC_NO comes from the grid's DataKeys at the same index, which ties the
                    // update to the row that was bound.
                    dicKey.Add("INC_NO", gv.DataKeys[i].Values["INC_NO"].ToString());
                    dicDetail.Add("RCB_NO", rcbno.Text);
                    dicDetail.Add("COMPY_NAME", comname.Text);
                    dicDetail.Add("SHARE_TYPE", plantype.SelectedValue);

                    // A blank date is stored as a database null instead of failing to convert.
                    if (!string.IsNullOrEmpty(datesg.Text))
                    {
                        dicDetail.Add("DATE_SOG", Convert.ToDateTime(datesg.Text));
                    }
                    else
                    {
                        dicDetail.Add("DATE_SOG", DBNull.Value);
                    }

                    if (!string.IsNullOrEmpty(dateso.Text))
                    {
                        dicDetail.Add("DATE_ESO", Convert.ToDateTime(dateso.Text));
                    }
                    else
                    {
                        dicDetail.Add("DATE_ESO", DBNull.Value);
                    }


                    dicDetail.Add("PRICE_SO", Convert.ToDouble(soprice.Text));
                    dicDetail.Add("MKT_VAL_SOG", Convert.ToDouble(sogrant.Text));
                    dicDetail.Add("MKT_VAL_ESO", Convert.ToDouble(sogexercise.Text));
                    dicDetail.Add("NUM_SHARE_ACQ", Convert.ToDouble(share.Text));
                    dicDetail.Add("GROSS_NQTE", Convert.ToDouble(nqte.Value));
                    dicDetail.Add("GROSS_SOG", Convert.ToDouble(sog.Value));

                    bResult = adtC.UpdateTable(ref DbConn, true, item.sTableName, dicDetail, dicKey, "", "", "", "");

                    if (!bResult)
                    {
                        return false;
                    }
                }
                }
                catch (FormatException ex)
                {
                    sErrorMsg = ex.Message;
                    return false;
                }
            }

            return true;
        }



        /// <summary>
        /// Saves the grid for the selected radio choice inside one transaction; a failure rolls
        /// back every row already written in this save, shows sErrorMsg and closes the connection.
        /// On success it commits and rebinds from the database.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            OpenDB();
            // The transaction starts before any write so the whole grid is saved or none of it is.
            DbConn.TransBegin();

            if (rdoSelect.SelectedValue == "1")
            {
                bResult = SaveShareOption(gvEmpSO);

                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, sErrorMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return;

                }
            }
            else if(rdoSelect.SelectedValue == "2")
            {
                

                bResult = SaveShareOption(gvEESO);
                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, sErrorMsg);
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
                    MsgBoxPayroll(this.Page, MessageIcon.Error, sErrorMsg);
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
                    MsgBoxPayroll(this.Page, MessageIcon.Error, sErrorMsg);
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
                    MsgBoxPayroll(this.Page, MessageIcon.Error, sErrorMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }
            }

            DbConn.TransCommit();
            GetItemValue();
            GridDataBind();

            MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);

            CloseDB();
        }

        /// <summary>
        /// Deletes the rows keyed by employee, year and group in one call. On success the rebind
        /// finds no rows, which re-enables New.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            GetItemValue();
            OpenDB();
            Dictionary<string, object> dicKey = new Dictionary<string, object>();
            dicKey.Add("EMP_NO", item.sEmpNo);
            dicKey.Add("YEAR", item.sYear);
            dicKey.Add("GRPID", item.iGRPId);

            bResult = adtC.DeleteTable(ref DbConn, true, item.sTableName, dicKey);

            if (!bResult)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                DbConn.TransRollback();
                CloseDB();
                return;
            }
            else
            {
                GridDataBind();
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
                CloseDB();
            }
        }

        /// <summary>
        /// Reloads the grids from the database, discarding edits that have not been saved.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            GetItemValue();

            OpenDB();

            GridDataBind();

            CloseDB();

        }

        /// <summary>
        /// Maps the short codes used by InsertDefault to the TYPE values stored in the table and
        /// filtered by GridDataBind; any other code gives an empty string.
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
            else return "";
        }

        /// <summary>
        /// Checks for any row with this employee, year and GRPID. If there is none, it inserts the
        /// defaults in one transaction: 3 rows for each of the four types plus 2 REM rows, 14 rows
        /// in all.
        /// </summary>
        protected void GenerateDefaultRow()
        {
            EMSGlobal adt = new EMSGlobal();
            bool bHasRecord = false;

            bResult = adt.CheckHasRecord(ref DbConn, false, ref bHasRecord, item.sTableName, "EMP_NO", "YEAR", "GRPID", item.sEmpNo, item.sYear,
                item.iGRPId.ToString());

            if (!bResult)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            if (!bHasRecord)
            {

                DbConn.TransBegin();
                InsertDefault("ESO");
                // Each call runs only if the previous one succeeded; a failing InsertDefault has
                // already rolled back and closed the connection.
                if (bResult) InsertDefault("EESO");
                if (bResult) InsertDefault("CSO");
                if (bResult) InsertDefault("SUO");
                if (bResult) InsertDefault("REM");
                if (bResult) DbConn.TransCommit();
            }




        }

        /// <summary>
        /// Inserts blank rows for one type, 3 rows normally and 2 for REM. All amounts are zero and
        /// the dates are null. The registration number and company name are copied from item only
        /// when the prefill box is checked.
        /// </summary>
        protected void InsertDefault(string sotype)
        {
            int intCount = 3;
            if (sotype == "REM")
                intCount = 2;

            for (int i = 0; i < intCount; i++)
            {
                Dictionary<string, object> dicDetail = new Dictionary<string, object>();
                dicDetail.Add("EMP_NO", item.sEmpNo);
                dicDetail.Add("YEAR", item.sYear);
                // The page reads its rows back by company (GetAPPD8BByPage), so they are written with it.
                dicDetail.Add("COMPANYCODE", item.sCompanyCode);
                dicDetail.Add("TYPE", GetType(sotype));
                // GRPID is taken from the drop-down, the same value GetItemValue put in
                // item.iGRPId.
                dicDetail.Add("GRPID", ddlNextPageNo.SelectedValue);
                if (chkIsPopuplateRCBNo.Checked)
                {
                    dicDetail.Add("RCB_NO", item.sRCBNo);
                    dicDetail.Add("COMPY_NAME", item.sCompanyName);
                }
                else
                {
                    dicDetail.Add("RCB_NO", "");
                    dicDetail.Add("COMPY_NAME", "");
                }

                dicDetail.Add("DATE_SOG", DBNull.Value);
                dicDetail.Add("DATE_ESO", DBNull.Value);
                dicDetail.Add("PRICE_SO", 0);
                dicDetail.Add("MKT_VAL_SOG", 0);
                dicDetail.Add("MKT_VAL_ESO", 0);
                dicDetail.Add("NUM_SHARE_ACQ", 0);
                dicDetail.Add("GROSS_NQTE", 0);
                dicDetail.Add("GROSS_SOG", 0);
                dicDetail.Add("EESOP", 0);
                dicDetail.Add("CSOP", 0);
                dicDetail.Add("ERIS", 0);
                dicDetail.Add("SHARE_TYPE", "");

                // On failure it shows the error, rolls back the transaction begun in
                // GenerateDefaultRow and closes the connection; bResult stays false for the
                // caller.
                bResult = adtC.InsertTable(ref DbConn, true, item.sTableName, dicDetail, "", "", "", "");

                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }
            }
        }

        /// <summary>
        /// Moves the employee selection through the cached table by ROWNO: "first" selects ROWNO 1,
        /// "last" selects ROWNO equal to the row count, and "prev" or "next" take the current
        /// employee's ROWNO plus or minus one. For example, ROWNO 5 moves to 4 or 6. It then
        /// rebinds, re-reads the employee and refreshes the buttons.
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
                        // Two lookups: first the current employee's row, to read its ROWNO, then
                        // the neighbouring ROWNO.
                        dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;
                case "next":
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

            // The first matching row decides the new selection; when no case matched, dr is still
            // null and the selection becomes empty.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";
            GetItemValue();

            OpenDB();
            GridDataBind();
            CloseDB();

            OpenDB();
            irasAdapter = new IRASAdapter();


            // Re-reads the selected employee into the "Temp" table and stores its number in the
            // session, so the choice carries over to later requests.
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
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
        /// Sets the Enabled state and CSS class of the four employee navigation buttons; the "Bw"
        /// classes mark a disabled button. With no selection, or when btnNew's CommandArgument is
        /// "AddNew", all four are disabled. Otherwise First/Previous are disabled at ROWNO 1 and
        /// Last/Next when ROWNO equals the row count. For example, with 10 employees and ROWNO 10,
        /// only First and Previous stay enabled.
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
                // The ROWNO of the matched row becomes the current position used in the checks
                // below.
                if (ddlEmployee.SelectedValue.Trim() != string.Empty)
                    intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                else
                    intCurIndex = 0;

                intTotalcount = ((DataTable)Session["TempEmployee"]).Rows.Count;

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
                        btnFirst.CssClass = "moveFirstBw";
                        btnPrevious.Enabled = false;
                        btnPrevious.CssClass = "movePreviousBw";

                    }
                    else
                    {
                        btnFirst.Enabled = true;
                        btnFirst.CssClass = "moveFirst";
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
        /// Hides all five panels and then shows only the one matching the radio value, so exactly
        /// one of them is visible for values 1 to 5.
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
