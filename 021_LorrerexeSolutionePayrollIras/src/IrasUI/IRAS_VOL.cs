/*
 * Shows and maintains one employee's EMPVOL rows for the login year: the user picks a company
 * (only in Mco mode with company "ALL") and an employee, then views, generates, edits or deletes
 * that employee's twelve monthly rows, with an audit trail entry for each change. Page_Load
 * rebuilds the shared item parameters from PayrollSession and LoginSession on every request, and
 * on the first request it fills the company and employee lists and loads the grid. The employee
 * table is kept in ViewState["TempEmployee"] so Paginate and MoveButtonDisable can step through
 * employees by ROWNO on later postbacks. Session holds the chosen employee, the chosen company and
 * the grid's last loaded table, which btnSave_Click uses as the old values for auditing. Each
 * event handler opens the connection, does its work and closes it again.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Collections.Generic;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_VOL : IrasBasePage
    {
        /// <summary>
        /// These fields are reset on every request because a new page instance serves each
        /// postback, so Paginate and MoveButtonDisable work out the current position again from
        /// ViewState each time.
        /// </summary>
        private DataRow[] dr = null;
        private int intCurIndex = 0;
        private int intTotalcount = 0;
        /// <summary>
        /// Page_Load replaces this with the result of GetParameterAll on every request, and that
        /// result is null when GetParameterAll has shown a dialog or a redirect prompt.
        /// </summary>
        CommonClass item = new CommonClass();

        #region "SESSION OBJECTS"
        /// <summary>
        /// Gives the employee number remembered in Session, or an empty string when none is stored,
        /// so the employee selection can be restored after the list is rebuilt.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if (Session["IRAS.EMP_NO"] != null)
                    if (Session["IRAS.EMP_NO"] != null)
                        if (Session["IRAS.EMP_NO"].ToString() != String.Empty)
                            return Session["IRAS.EMP_NO"].ToString();
                return String.Empty;
            }
        }

        /// <summary>
        /// Gives the company chosen earlier in ddlCompanyCodeByRcbNo, or an empty string;
        /// BindCompany prefers this value over the session company code.
        /// </summary>
        private string SESSION_SelectedCompanyCode
        {
            get
            {
                if (Session["IRAS.SelectedCompanyCode"] != null)
                {
                    if (Session["IRAS.SelectedCompanyCode"].ToString() != String.Empty)
                        return Session["IRAS.SelectedCompanyCode"].ToString();
                }
                return String.Empty;
            }
        }
        #endregion

        #region "FUNCTION/PROCEDURE"
        protected void Page_Load(Object sender, EventArgs e)
        {
            // Outside Mco mode the company selector is never shown.
            if (PayrollSession.IsMcoVersion != "1")
            {
                lblCompanyCode.Visible = false;
                ddlCompanyCodeByRcbNo.Visible = false;
            }

            Session["success_year_off_assessment"] = null;

            // Built on every request, postbacks included, so event handlers see current session
            // values; a null result skips the first-load setup because the user is already being
            // sent to a setup dialog or another page.
            item = GetParameterAll();
            if (!this.IsPostBack && item != null)
            {
                OpenDB();
                // BindCompany replaces item.sCompanyCode with the selected company, so the
                // Employee_GetAll call below loads employees for that company.
                if (item.IsMcoVersion && item.sCompanyCode == "ALL")
                {
                    BindCompany();
                }
                else
                {
                    lblCompanyCode.Visible = false;
                    ddlCompanyCodeByRcbNo.Visible = false;
                }
                // If the remembered employee is in the new list it is selected again; otherwise
                // the list's default selection is stored as the remembered employee.
                Employee_GetAll();
                if (ddlEmployee.Items.Count > 0)
                {
                    if (ddlEmployee.Items.FindByValue(EMP_NO) != null)
                        ddlEmployee.SelectedValue = EMP_NO;
                    else
                        AddEMP_NOIntoSession(ddlEmployee.SelectedValue);
                }
                // Employee_GetAll must run first, because MoveButtonDisable reads the TempEmployee
                // table that it stores in ViewState.
                GetAllVolByEmpNo();
                MoveButtonDisable();
                CloseDB();
            }
            JqueryConfirmDialog(85);
        }
        
        private void AddEMP_NOIntoSession(String empNo)
        {
            Session["IRAS.EMP_NO"] = empNo;
        }
        
        /// <summary>
        /// Loads the companies that share PayrollSession.CompanyRegistrationNumber, binds them to
        /// the dropdown and writes the selected company back into item.sCompanyCode.
        /// </summary>
        protected void BindCompany()
        {
            if (item.IsMcoVersion && item.sCompanyCode == "ALL")
            {
                DataTable dtComp = new DataTable();
                CommonAdapter Objc = new CommonAdapter();
                if (!Objc.LoadCompanyByUEN(ref DbConn, false, ref dtComp, PayrollSession.CompanyRegistrationNumber))
                {
                    // On a failed load the error is shown and the dropdown stays unbound.
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                }
                else
                {
                    if (dtComp.Rows.Count > 0)
                    {
                        // Create An expression/calculated column that is the combination of the two...
                        DataColumn CombinedColumn = dtComp.Columns.Add("DESC_CODE");
                        // Adds a computed DESC_CODE column made of the second column, " [", the
                        // first column and "]"; for a row holding "A01" and "Alpha" it reads
                        // "Alpha [A01]".
                        CombinedColumn.Expression = dtComp.Columns[1].ColumnName + "+' ['" + "+" + dtComp.Columns[0].ColumnName + "+']'";

                        // and sort based on the desired outcome
                        dtComp.DefaultView.Sort = dtComp.Columns[1].ColumnName + " ASC";
                    }

                    // Binding the DataTable binds its DefaultView, so the list comes out in the
                    // sort order set above.
                    ddlCompanyCodeByRcbNo.DataSource = dtComp;
                    ddlCompanyCodeByRcbNo.DataBind();

                    // A company chosen earlier in the dropdown wins; if it is no longer in the
                    // list, the first entry is used instead.
                    if (SESSION_SelectedCompanyCode != String.Empty)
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
                        // Without a stored choice the session company code is tried, and "ALL"
                        // never matches a list entry, so that case falls back to the first
                        // company.
                        if (ddlCompanyCodeByRcbNo.Items.FindByValue(item.sCompanyCode) != null)
                            ddlCompanyCodeByRcbNo.SelectedValue = item.sCompanyCode;
                        else
                            ddlCompanyCodeByRcbNo.SelectedIndex = 0;
                        item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
                    }
                }
            }
        }
        
        /// <summary>
        /// Builds the CommonClass of request parameters from PayrollSession, LoginSession and
        /// EMSGlobal, or returns null after prompting the user when no company can be resolved.
        /// </summary>
        protected CommonClass GetParameterAll()
        {
            CommonClass item = new CommonClass();
            EMSGlobal eg = new EMSGlobal();
            item.IsMcoVersion = PayrollSession.IsMcoVersion == "1" ? true : false;
            item.sCompanyCode = PayrollSession.sCompanyCode;
            item.sProfileCode = PayrollSession.sCompanyProfileCode;
            if (PayrollSession.IsMcoVersion == "1")
            {
                //hv YEAR 2017 and above allow use UEN as identification to retrieve relevant company
                if (Convert.ToInt32(LoginSession.Year) >= 2017)
                {
                    item.sRCBNo = PayrollSession.CompanyRegistrationNumber;
                    if (PayrollSession.CompanyRegistrationNumber == String.Empty)
                    {
                        JQueryDialogAppendIFrame(
                        "",
                        "Company Registration Number", 500, 400, false, true, JQueryUIEffectShow.explode, JQueryUIEffectHide.explode,
                        "IRAS_UENSetup.aspx");
                        return null;
                    }
                }
                else
                {
                    // Before 2017, or outside Mco mode below, "ALL" is refused and the user is
                    // sent to the company access page.
                    if (item.sCompanyCode.ToUpper() == "ALL")
                    {
                        MsgBox.PromptAndRedirectToParent(this.Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
                        return null;
                    }
                    else
                    {
                        item.sCompanyCode = PayrollSession.sCompanyCode;
                    }
                }
            }
            else
            {
                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    MsgBox.PromptAndRedirectToParent(this.Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
                    return null;
                }
                else
                {
                    item.sCompanyCode = PayrollSession.sCompanyCode;
                }
            }
            // Year-based values are filled only when a login token exists; for Year "2023" this
            // gives iIrasYear 2024, periods "202301" to "202312" and last-year periods "202201" to
            // "202212".
            if (Session["LoginToken"] != null)
            {
                item.sYear = LoginSession.Year;
                item.iIrasYear = Convert.ToInt16(LoginSession.Year) + 1;
                item.sEmpNo = LoginSession.EmpNo;
                item.sCycle = LoginSession.Cycle;
                item.sPeriod = LoginSession.Period;
                // Convert.ToDateTime parses with the current culture, so the "31/12/" string needs
                // a day-first date format.
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
            }

            if (Session["PayrollToken"] != null)
            {
                item.sXquery = PayrollSession.XQuery;
                item.sUserID = PayrollSession.sUserId;
                // If there is no user id, the login employee number is used, which is set only
                // when the LoginToken block above ran.
                if (String.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }
                item.sCountryName = PayrollSession.Country;
                // Only "SINGAPORE" sets a country code; any other country leaves sCountryCode as
                // it was.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                    default:
                        break;
                }
            }

            item.sUquery = eg.EmsGlobalQuery();

            return item;
        }
        
        /// <summary>
        /// Queries the employees of the current company, keeps the result in ViewState and rebuilds
        /// ddlEmployee from it.
        /// </summary>
        private void Employee_GetAll()
        {
            // On postbacks item is rebuilt with "ALL" again, so in that mode the company is read
            // back from the dropdown.
            if (item.IsMcoVersion && item.sCompanyCode == "ALL")
                item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
            else
                item.sCompanyCode = PayrollSession.sCompanyCode;

            ddlEmployee.Items.Clear();
            CommonAdapter common = new CommonAdapter();
            DataTable dtNPR = new DataTable();

            // The checkbox state is passed to the adapter through item.IsVolOnly to filter the
            // employee query.
            item.IsVolOnly = chkOnlyVoluntary.Checked;

            if (!common.GetAllEmployee(ref DbConn, false, item, ref dtNPR))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
            }
            else
            {
                // Keys the table on EMP_NO; later lookups in Paginate and MoveButtonDisable select
                // rows by EMP_NO and ROWNO from this stored copy without querying again.
                DataColumn[] key = new DataColumn[1];
                key[0] = dtNPR.Columns["EMP_NO"];
                dtNPR.PrimaryKey = key;
                this.ViewState["TempEmployee"] = dtNPR;
                if(dtNPR != null && dtNPR.Rows.Count > 0){
                    string strDesc           = string.Empty;

                        foreach (DataRow row in dtNPR.Rows)
                        {
                            // Sequence "1" gives "Ann [E01]", "2" gives "Ann" and any other value
                            // gives "E01 [Ann]" for EMP_NO "E01" and EMP_NAME "Ann".
                            if (PayrollSession.EmployeeDisplaySequence == "1")
                                strDesc = row["EMP_NAME"].ToString().Trim() + " [" + row["EMP_NO"].ToString().Trim() + "]";
                            else if (PayrollSession.EmployeeDisplaySequence == "2")
                                strDesc = row["EMP_NAME"].ToString().Trim();
                            else
                                strDesc = row["EMP_NO"].ToString().Trim() + " [" + row["EMP_NAME"].ToString().Trim() + "]";

                            string str_value = row["EMP_NO"].ToString().Trim();
                            // The text is upper-cased unless IsNotAutoUpperCase is "1"; the item
                            // value is always the trimmed EMP_NO.
                            if (PayrollSession.IsNotAutoUpperCase != "1")
                            {
                                strDesc = strDesc.ToUpper();
                            }
                            ddlEmployee.Items.Add(new System.Web.UI.WebControls.ListItem(strDesc, str_value));
                        }
                    }
            }
        }
        
        /// <summary>
        /// Returns twelve periods in yyyyMM form for the given year; "2023" gives "202301" through
        /// "202312".
        /// </summary>
        public List<Lorrerex.eSolution.ePayroll.BO.Period> PeriodInYearRange(String Year)
        {
            List<Lorrerex.eSolution.ePayroll.BO.Period> pInYr = new List<Lorrerex.eSolution.ePayroll.BO.Period>();
            for (int i = 1; i <= 12; i++)
            {
                Lorrerex.eSolution.ePayroll.BO.Period pd = new Lorrerex.eSolution.ePayroll.BO.Period();
                pd.Value = Year.ToString() + i.ToString().PadLeft(2, '0');
                pInYr.Add(pd);
            }
            return pInYr;
        }

        /// <summary>
        /// Uses its own fresh parameters rather than the item field, sets the selected employee,
        /// then binds that employee's rows and sets the buttons.
        /// </summary>
        protected void GetAllVolByEmpNo()
        {
            CommonClass item = GetParameterAll();
            item.sEmpNo = ddlEmployee.SelectedValue;

            IRAS_REPORT objc = new IRAS_REPORT();
            DataTable dt = new DataTable();

            if (!objc.GetAllVolByEmpNo(ref DbConn, false, ref dt, item))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
            }
            else
            {
                gvTDetail.DataSource = dt;
                gvTDetail.DataBind();
                
                // The stored table gives btnSave_Click its old values, and row i there must match
                // grid row i.
                Session["old_object"] = dt;

                // With rows present only save and delete are allowed; with none only generate is,
                // so generating twice for the same year is blocked at the button.
                if (gvTDetail.Rows.Count > 0)
                {
                    btnGenerate.Enabled = false;
                    btnSave.Enabled = true;
                    btnRowDelete.Enabled = true;
                }
                else
                {
                    btnGenerate.Enabled = true;
                    btnSave.Enabled = false;
                    btnRowDelete.Enabled = false;
                }
            }
        }
        #endregion

        #region "EVENT"
        protected void btnGenerate_Click(Object sender, EventArgs e)
        {
            OpenDB();
            LoadData();
            CloseDB();
        }

        /// <summary>
        /// Creates the twelve monthly EMPVOL rows for the login year from the employee's
        /// EE_VOLNTRY_FUND and ER_VOLNTRY_FUND values, with an audit entry for each row, and then
        /// reloads the grid.
        /// </summary>
        protected void LoadData()
        {
            CommonAdapter common = new CommonAdapter();
            AuditAdapter objAudit = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());
            String strempno = ddlEmployee.SelectedValue;
            List<Lorrerex.eSolution.ePayroll.BO.Period> pInYr = PeriodInYearRange(Lorrerex.WebUtil.LoginSession.Year);
            DataTable dt = new DataTable();
            
            // If rows are already shown, nothing is generated.
            if (gvTDetail.Rows.Count > 0)
                return;
            
            if (!common.GetVolByEmpNo(ref DbConn, false, strempno, ref dt))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
            }
            else
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    // The transaction starts only when a source row exists; when the query returns
                    // no rows, nothing is inserted and the grid is not reloaded.
                    DbConn.TransBegin();
                    // Only the first returned row is read, and the same two amounts are copied
                    // into every month.
                    decimal eevol = ConvertToDecimal(dt.Rows[0]["EE_VOLNTRY_FUND"].ToString());
                    decimal ervol = ConvertToDecimal(dt.Rows[0]["ER_VOLNTRY_FUND"].ToString());

                    for (int i = 0; i < pInYr.Count; i++)
                    {
                        Dictionary<string, object> dic_parm = new Dictionary<string, object>();
                        dic_parm.Add("EMP_NO", strempno);
                        dic_parm.Add("PERIOD", pInYr[i].Value);
                        dic_parm.Add("EE_VOL", eevol);
                        dic_parm.Add("ER_VOL", ervol);
                        // A failed insert rolls back, closes the connection and returns, so no
                        // commit follows for a partly filled year.
                        if (!common.InsertTable(ref DbConn, true, "EMPVOL", dic_parm, "", "", "", ""))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                            DbConn.TransRollback();
                            CloseDB();
                            return;
                        }

                        string[] col_name = new string[] { "EE_VOL", "ER_VOL" };
                        // Builds the audit values from the inserted row's two amount columns, with
                        // no old row because this is an insert.
                        Dictionary<string, object> dic_audit_parm = GetAuditParameter(dic_parm, col_name, null);
                        Audit atr = new Audit();

                        atr.Description = "YEAR : " + item.sYear + ", PERIOD : " + pInYr[i].Value;
                        atr.Operation = "INSERT";
                        atr.Otherdesciption = "Insert EE Vol Contribution Setup";
                        atr.TableName = "EMPVOL";

                        InsertAuditTrail(dic_audit_parm, atr, objAudit, null);
                    }
                    DbConn.TransCommit();
                    // Reloading swaps the buttons, because the grid now has rows.
                    GetAllVolByEmpNo();
                }
            }
        }

        /// <summary>
        /// Writes the edited amounts of every grid row back to EMPVOL by row ID, with one audit
        /// entry for each row, and commits only when the page is valid.
        /// </summary>
        protected void btnSave_Click(Object sender, EventArgs e)
        {
            OpenDB();
            DataTable oldDt = (Session["old_object"] != null) ? (DataTable)Session["old_object"] : null;
            CommonAdapter common = new CommonAdapter();
            AuditAdapter objAudit = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());
            if (gvTDetail.Rows.Count > 0)
            {
                for (int i = 0; i < gvTDetail.Rows.Count; i++)
                {
                    // The grid's data keys must include ID, because each update is matched on it
                    // alone.
                    int rowid = Convert.ToInt32(gvTDetail.DataKeys[i].Values["ID"]);

                    decimal eevol = ConvertToDecimal(((TextBox)gvTDetail.Rows[i].FindControl("txtEEVol")).Text);
                    decimal ervol = ConvertToDecimal(((TextBox)gvTDetail.Rows[i].FindControl("txtERVol")).Text);
                    Dictionary<string, object> dic_parm = new Dictionary<string, object>();
                    Dictionary<string, object> dic_where = new Dictionary<string, object>();
                    dic_parm.Add("EE_VOL", eevol);
                    dic_parm.Add("ER_VOL", ervol);
                    dic_where.Add("ID", rowid);
                    bool result = common.UpdateTable(ref DbConn, true, "EMPVOL", dic_parm, dic_where, "", "", "","");
                    if (!result)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        CloseDB();
                        return;
                    }

                    Audit atr = new Audit();
                    atr.Description = "YEAR : " + item.sYear;
                    atr.Operation = "UPDATE";
                    atr.Otherdesciption = "Update EE Vol Contribution Setup";
                    atr.TableName = "EMPVOL";

                    // The old values come from the same position in the table stored by
                    // GetAllVolByEmpNo, so the grid must not be rebound between loading and
                    // saving.
                    InsertAuditTrail(dic_parm, atr, objAudit, oldDt.Rows[i]);
                }
            }
            if (Page.IsValid)
            {
                DbConn.TransCommit();
                MsgBoxPayroll(Page, MessageIcon.Info, MsgBoxMessageType.Save);
            }
            CloseDB();
        }

        /// <summary>
        /// Removes all EMPVOL rows of the selected employee for the login year, writes one audit
        /// entry and reloads the grid, which turns generate back on.
        /// </summary>
        protected void btnRowDelete_Click(Object sender, EventArgs e)
        {
            String strempno = ddlEmployee.SelectedValue;
            // For Year "2023" the range is "202301" to "202312", matching the periods LoadData
            // creates.
            String strFromYear = Lorrerex.WebUtil.LoginSession.Year + "01";
            String strToYear = Lorrerex.WebUtil.LoginSession.Year + "12";
            CommonAdapter common = new CommonAdapter();
            AuditAdapter objAudit = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());
            try
            {
                OpenDB();
                bool result = common.DeleteVolByEmpNoAndPeriodRage(ref DbConn, false, strempno, strFromYear,strToYear);
                if (!result)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                Audit atr = new Audit();
                atr.NewValue = "";
                atr.Description = "YEAR : " + item.sYear;
                atr.Operation = "DELETE";
                atr.Otherdesciption = "Delete EE Vol Contribution Setup";
                atr.TableName = "EMPVOL";
                // One audit entry covers the whole year's delete, with an empty new value.
                InsertAuditTrail(atr, objAudit);

                GetAllVolByEmpNo();
                CloseDB();
            }
            catch (Exception exc)
            {
                throw exc;
            }
            // The delete message is shown after the connection is closed; a failed delete has
            // already returned above.
            if (Page.IsValid)
            {
                MsgBoxPayroll(Page, MessageIcon.Info, MsgBoxMessageType.Delete);
            }
        }

        /// <summary>
        /// Reloads the grid for the newly chosen employee.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(Object sender, EventArgs e)
        {
            OpenDB();
            GetAllVolByEmpNo();
            CloseDB();
        }

        /// <summary>
        /// Moves the employee selection to the first, previous, next or last entry by ROWNO in the
        /// stored table; this relies on ROWNO running 0 to count-1 in list order.
        /// </summary>
        protected void Paginate(Object sender, CommandEventArgs e)
        {
            // With 5 employees, "last" selects ROWNO 4, and "next" from ROWNO 2 selects ROWNO 3.
            intTotalcount = ((DataTable)ViewState["TempEmployee"]).Rows.Count;
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO=0");
                    break;
                case "prev":
                    {
                        if (intTotalcount > 0)
                        {
                            // "prev" and "next" first find the current employee's row, then select
                            // the row whose ROWNO is one lower or one higher.
                            this.dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                            this.dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + (Convert.ToString((int.Parse(dr[0]["ROWNO"].ToString())) - 1)) + "'");
                        }
                        break;
                    }
                case "next":
                    {
                        if (intCurIndex < intTotalcount - 1)
                        {
                            this.dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                            this.dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + (Convert.ToString((int.Parse(dr[0]["ROWNO"].ToString())) + 1)) + "'");
                        }
                        break;
                    }
                case "last":
                    {
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount - 1) + "'");
                        break;
                    }
                default:
                    break;
            }
            // An unknown command leaves dr null, and the selection is then set to an empty value.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";
            OpenDB();
            GetAllVolByEmpNo();
            CloseDB();
            MoveButtonDisable();
        }

        /// <summary>
        /// Finds the selected employee's ROWNO and turns off first/previous at index 0 and
        /// next/last at the final index, giving disabled buttons their "Bw" CSS class.
        /// </summary>
        private void MoveButtonDisable()
        {

            if (((DataTable)ViewState["TempEmployee"]) != null && ((DataTable)ViewState["TempEmployee"]).Rows.Count > 0)
                dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");


            if (ddlEmployee.SelectedValue.Trim() != String.Empty)
            {
                intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                // Here intTotalcount holds the last index rather than the count; with 5 rows and
                // ROWNO 4 both are 4, so next and last are turned off.
                intTotalcount = ((DataTable)ViewState["TempEmployee"]).Rows.Count - 1;
            }
            else
            {
                // With no selected employee both values are 0, so all four move buttons are turned
                // off; a single employee gives the same result.
                intCurIndex = 0;
                intTotalcount = 0;
            }

            if (intCurIndex == 0)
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

        /// <summary>
        /// Rebuilds the employee list with the new filter, restores the remembered employee if it
        /// is still listed, and refreshes the grid and the move buttons.
        /// </summary>
        protected void chkOnlyVoluntary_CheckedChanged(Object sender, EventArgs e)
        {
            OpenDB();
            Employee_GetAll();
            if (ddlEmployee.Items.Count > 0)
            {
                if (ddlEmployee.Items.FindByValue(EMP_NO) != null)
                    ddlEmployee.SelectedValue = EMP_NO;
                else
                    AddEMP_NOIntoSession(ddlEmployee.SelectedValue);
            }
            GetAllVolByEmpNo();
            MoveButtonDisable();
            CloseDB();
        }

        /// <summary>
        /// Remembers the chosen company in Session, so BindCompany selects it on later first loads,
        /// clears the grid and then rebuilds the employees for the new company.
        /// </summary>
        protected void ddlCompanyCodeByRcbNo_SelectedIndexChanged(Object sender, EventArgs e)
        {
            CommonClass item = GetParameterAll();
            item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
            Session["IRAS.SelectedCompanyCode"] = item.sCompanyCode;
            gvTDetail.DataSource = null;
            gvTDetail.DataBind();
            OpenDB();
            // Employee_GetAll reads the company from the dropdown in Mco "ALL" mode, so the local
            // item above only supplies the value stored in Session.
            Employee_GetAll();
            if (ddlEmployee.Items.Count > 0)
            {
                if (ddlEmployee.Items.FindByValue(EMP_NO) != null)
                    ddlEmployee.SelectedValue = EMP_NO;
                else
                    AddEMP_NOIntoSession(ddlEmployee.SelectedValue);
            }
            GetAllVolByEmpNo();
            MoveButtonDisable();
            CloseDB();
        }
        #endregion
    }
}
