/*
 * Lets a user tick employees, or codes of one category at a time, in a grid and turns every ticked
 * code into a SQL filter stored on the session payroll token. Page_Load rebuilds the CommonClass
 * context from the session tokens on every request and binds the employee list on first load. A
 * dropdown change files the current ticks with GetCode under the category kept in
 * ViewState["selected"], rebinds the grid through the adapter, then re-ticks rows with
 * CheckByCode. The per-category lists persist in Session["itemAdhoc"] between postbacks. The
 * use-query button runs GetCode and GetSubQuery and, on a non-empty result, writes QueryCode and
 * XQuery.
 */
using System;
using System.Data;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.UserControls
{
    public partial class AdhocQuery : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Context handed to every adapter call; Page_Load fills it from the session tokens and the
        /// query string on each request, because a new page instance starts from a fresh one.
        /// </summary>
        CommonClass item = new CommonClass();

        /// <summary>
        /// Holds one ArrayList of ticked codes per category plus the exclusion flag. A fresh object
        /// is made with each page instance, so the lists only survive postbacks through
        /// Session["itemAdhoc"], which GetCode reads back.
        /// </summary>
        AdhocQueryItem itemAdhoc = new AdhocQueryItem();

        EMSGlobal adtEg = new EMSGlobal();

        /// <summary>
        /// Shared result table that GetAllEmployee and GetAllByCode both pass by ref to the
        /// adapter, so it holds whatever list was bound last.
        /// </summary>
        DataTable dt = new DataTable();

        private LoginToken loginToken;

        private EPayrollToken ePayrollToken;

        /// <summary>
        /// Last day of the login month, worked out in Page_Load from the login year and month.
        /// </summary>
        private DateTime LastDateOfMonth;

        /// <summary>
        /// A plain pair of a code string and a description string.
        /// </summary>
        public class CODELIST
        {
            private string _CODE;
            private string _DESC;
            public string CODE
            {
                get { return _CODE; }
                set { _CODE = value; }
            }

            public string DESC
            {
                get { return _DESC; }
                set { _DESC = value; }
            }
        }

        /// <summary>
        /// Runs on every request, postbacks included, so item always reflects the current session
        /// tokens before any event handler reads it.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            loginToken = (Session["LoginToken"] as LoginToken);
            ePayrollToken = (Session["EPayrollToken"] as EPayrollToken);

            // Only the literal value "adhoc" changes the title; any other param value is kept in
            // item.sPARAM but leaves the title as it is.
            if (Request.QueryString["param"] != null) { item.sPARAM = Request.QueryString["param"]; }
            if (item.sPARAM == "adhoc") { lblTitle.Text = "Adhoc Query"; }

            // Login-derived fields are set only when a login token exists; without one, item keeps
            // its defaults and LastDateOfMonth stays at its default value.
            if (Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                // The year after the login year: the year string is parsed as a 16-bit integer and
                // 1 is added.
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                // The date range spans the whole login year, from the first of January to the last
                // of December.
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
                item.sXquery = ePayrollToken.XQuery;
                item.sUquery = adtEg.EmsGlobalQuery();

                // The marker shows while the session token still carries the query code that
                // btnUseQuery_Click sets, so it survives page reloads.
                if (ePayrollToken.QueryCode == "AD-HOC")
                {
                    lblQuery.Text = "[Query Activated.]";
                }
                else
                {
                    lblQuery.Text = "";
                }

                // First day of the login month. Adding one month and then taking away one day
                // gives that month's last day; for month 4 this runs day 1 of April, then day 1 of
                // May, then day 30 of April.
                LastDateOfMonth = new DateTime(Convert.ToInt32(loginToken.Year),
                             Convert.ToInt32(loginToken.Month), 1);

                LastDateOfMonth = LastDateOfMonth.AddMonths(1);
                LastDateOfMonth = LastDateOfMonth.AddDays(-1);
            }

            // XQuery is read again here, so it is set even when only the payroll token is present.
            if (Session["EPayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;

                // An empty or null user id falls back to the employee number from the login token.
                if (String.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }

                item.sCompanyCode = ePayrollToken.SCompanyCode;
                item.sCountryName = ePayrollToken.Country;

                string countryName = item.sCountryName;
                // Only this exact country string sets a country code; for any other name,
                // sCountryCode keeps whatever value it already had.
                if (countryName == "SINGAPORE")
                {
                    item.sCountryCode = "SGD";
                }
            }

            // First load only: it clears any ticks stored by an earlier visit, shows the employee
            // list and records "the grid now shows this criterion" in ViewState for GetCode to use
            // later.
            if (!IsPostBack)
            {
                OpenDB();
                itemAdhoc = new AdhocQueryItem();
                Session["itemAdhoc"] = null;
                item.sFilterBy = ddlSearchCriterier.SelectedValue;
                lblCol1.Text = "EMP NO";
                lblCol2.Text = "EMP NAME";
                GetAllEmployee();
                ViewState["selected"] = ddlSearchCriterier.SelectedValue;

                CloseDB();
            }
           // Set on every request, so the label follows the company code on the payroll token.
           lblCompanySelected.Text = item.sCompanyCode;
        }

        /// <summary>
        /// Binds the employee list. On an adapter failure it shows the connection's error message,
        /// closes the connection and returns, so the grid and the count keep their previous
        /// contents.
        /// </summary>
        protected void GetAllEmployee()
        {
            AdhocQueryAdapter adt = new AdhocQueryAdapter();
            // The false argument and item are passed straight to the adapter, which fills dt
            // through the ref parameter.
            if (!adt.GetAllEmployee(ref DbConn, false, item, ref dt))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            gvMain.DataSource = dt;
            gvMain.DataBind();
            lblTotalCount.Text = dt.Rows.Count.ToString();
        }

        /// <summary>
        /// Same flow as GetAllEmployee, but the adapter picks the code list from item.sFilterBy, so
        /// the caller must set sFilterBy before calling.
        /// </summary>
        protected void GetAllByCode()
        {
            AdhocQueryAdapter adt = new AdhocQueryAdapter();
            if (!adt.GetAllByCode(ref DbConn, false, item, ref dt))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            gvMain.DataSource = dt;
            gvMain.DataBind();
            lblTotalCount.Text = dt.Rows.Count.ToString();
        }

        /// <summary>
        /// Re-ticks grid rows whose code is in the stored list for the newly selected category,
        /// then ticks the header check-all box when every row matched. It depends on gvMain having
        /// just been bound for that category.
        /// </summary>
        protected void CheckByCode()
        {
            int intRecord = 0;
            ArrayList list = new ArrayList();

            // Same category-to-list mapping as GetCode. "FLV" keeps the new empty list, so no rows
            // are ticked for it.
            if (ddlSearchCriterier.SelectedValue == "ENO") { list = itemAdhoc.sEmployee; }
            else if (ddlSearchCriterier.SelectedValue == "CLS") { list = itemAdhoc.sClassification; }
            else if (ddlSearchCriterier.SelectedValue == "DEP") { list = itemAdhoc.sDepartment; }
            else if (ddlSearchCriterier.SelectedValue == "CST") { list = itemAdhoc.sCostCentre; }
            else if (ddlSearchCriterier.SelectedValue == "CAT") { list = itemAdhoc.sCategory; }
            else if (ddlSearchCriterier.SelectedValue == "DIV") { list = itemAdhoc.sDivision; }
            else if (ddlSearchCriterier.SelectedValue == "OCU") { list = itemAdhoc.sOccupation; }
            else if (ddlSearchCriterier.SelectedValue == "JOB") { list = itemAdhoc.sJobGrade; }
            else if (ddlSearchCriterier.SelectedValue == "SEC") { list = itemAdhoc.sSection; }
            else if (ddlSearchCriterier.SelectedValue == "LSC") { list = itemAdhoc.sLeaveScheme; }
            else if (ddlSearchCriterier.SelectedValue == "BEN") { list = itemAdhoc.sBenefitScheme; }
            else if (ddlSearchCriterier.SelectedValue == "FLV") { }
            else if (ddlSearchCriterier.SelectedValue == "TEN") { list = itemAdhoc.sTenureService; }
            else if (ddlSearchCriterier.SelectedValue == "SVS") { list = itemAdhoc.sServiceGrade; }
            else if (ddlSearchCriterier.SelectedValue == "PAT") { list = itemAdhoc.sPayType; }

            if (list != null && list.Count > 0)
            {
                // For each stored code, rows are scanned until the first row whose trimmed lblCode
                // text equals the trimmed code; that row is ticked and counted, and the scan moves
                // on to the next code.
                for (int r = 0; r < list.Count; r++)
                {
                    for (int i = 0; i < gvMain.Rows.Count; i++)
                    {
                        CheckBox chkBox = (CheckBox)gvMain.Rows[i].FindControl("chkSelectMain");
                        if (((Label)gvMain.Rows[i].FindControl("lblCode")).Text.Trim() == list[r].ToString().Trim())
                        {
                            chkBox.Checked = true;
                            intRecord = intRecord + 1;
                            break;
                        }
                    }
                }
            }

            // Check-all is ticked only when the match count equals the row count. With an empty
            // grid both are 0, so the box ends up ticked.
            if (intRecord == gvMain.Rows.Count)
            {
                chkCheckAll.Checked = true;
            }
            else
            {
                chkCheckAll.Checked = false;
            }
        }

        protected void ddlSearchCriterier_OnSelectedChanged(object sender, EventArgs e)
        {
            // The ticks on the grid still on screen are stored under their category before it is
            // rebound.
            GetCode();
            // The connection is opened after GetCode, which only reads the grid, and is closed
            // after CheckByCode at the end.
            OpenDB();
            lblCol1.Text = "CODE";
            lblCol2.Text = "DESCRIPTION";
            // Header labels and check-all are reset first. The ENO branch puts the employee
            // headings back, and CheckByCode sets check-all again from the restored ticks.
            chkCheckAll.Checked = false;
            // Must be set before GetAllByCode, which relies on item.sFilterBy to choose the list.
            // A value matching none of the branches leaves the grid bound as before.
            item.sFilterBy = ddlSearchCriterier.SelectedValue;

            if (ddlSearchCriterier.SelectedValue == "ENO")
            {
                lblCol1.Text = "EMP NO";
                lblCol2.Text = "EMP NAME";
                GetAllEmployee();
            }
            else if (ddlSearchCriterier.SelectedValue == "CLS")
            {
                GetAllByCode();
            }
            else if (ddlSearchCriterier.SelectedValue == "DEP")
            {
                GetAllByCode();
            }
            else if (ddlSearchCriterier.SelectedValue == "CST")
            {
                GetAllByCode();
            }
            else if (ddlSearchCriterier.SelectedValue == "CAT")
            {
                GetAllByCode();
            }
            else if (ddlSearchCriterier.SelectedValue == "DIV")
            {
                GetAllByCode();
            }
            else if (ddlSearchCriterier.SelectedValue == "OCU")
            {
                GetAllByCode();
            }
            else if (ddlSearchCriterier.SelectedValue == "JOB")
            {
                GetAllByCode();
            }
            else if (ddlSearchCriterier.SelectedValue == "SEC")
            {
                GetAllByCode();
            }
            else if (ddlSearchCriterier.SelectedValue == "LSC")
            {
                GetAllByCode();
            }
            else if (ddlSearchCriterier.SelectedValue == "BEN")
            {
                GetAllByCode();
            }
            else if (ddlSearchCriterier.SelectedValue == "FLV")
            {
                GetAllByCode();
            }
            else if (ddlSearchCriterier.SelectedValue == "TEN")
            {
                GetAllByCode();
            }
            else if (ddlSearchCriterier.SelectedValue == "SVS")
            {
                GetAllByCode();
            }
            else if (ddlSearchCriterier.SelectedValue == "PAT")
            {
                GetAllByCode();
            }

            // Saves the lists GetCode has just updated so that the next postback, which builds a
            // fresh itemAdhoc, can restore them.
            Session["itemAdhoc"] = itemAdhoc;
            // Updated only after GetCode has read the old value. If the order is swapped, ticks
            // made for the previous category would be filed under the new one.
            ViewState["selected"] = ddlSearchCriterier.SelectedValue;
            CheckByCode();
            CloseDB();
        }

        /// <summary>
        /// Adds client-side behaviour to each data row: a highlight while the pointer is over it,
        /// and a call to OnRowSelectCheckMain with the row index when either the row or its
        /// checkbox is clicked.
        /// </summary>
        protected void gvMain_RowCreated(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                CheckBox chkSelectMain = e.Row.FindControl("chkSelectMain") as CheckBox;
                e.Row.Attributes.Add("onmouseover", "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'");
                e.Row.Attributes.Add("onmouseout", "this.style.textDecoration='none';this.style.backgroundColor=''");
                e.Row.Attributes.Add("onclick", "OnRowSelectCheckMain(" + e.Row.RowIndex + ")");

                chkSelectMain.Attributes.Add("onclick", "OnRowSelectCheckMain(" + e.Row.RowIndex + ")");
            }
        }

        /// <summary>
        /// Registers a client-side array named chkSelectMain that holds each row checkbox's
        /// ClientID in row order. Its position i matches the row index passed to
        /// OnRowSelectCheckMain.
        /// </summary>
        protected void gvMain_PreRender(object sender, EventArgs e)
        {
            ClientScriptManager csMgr = Page.ClientScript;
            foreach (GridViewRow gvrow in gvMain.Rows)
            {
                CheckBox chkSelectMain = (CheckBox)gvrow.FindControl("chkSelectMain");
                csMgr.RegisterArrayDeclaration("chkSelectMain", "'" + chkSelectMain.ClientID + "'");
            }
        }

        /// <summary>
        /// Turns the stored ticks into a filter. GetCode first files the ticks currently on screen,
        /// so the visible category is included, and GetSubQuery then builds the SQL from every
        /// category list.
        /// </summary>
        protected void btnUseQuery_Click(object sender, EventArgs e)
        {
            itemAdhoc.sSelected = ddlSearchCriterier.SelectedValue;

            // bIsExclusion is the flag GetSubQuery reads to choose NOT IN over IN for every
            // category at once.
            if (chkApplyExclusive.Checked) { itemAdhoc.bIsExclusion = true; } else { itemAdhoc.bIsExclusion = false; }

            GetCode();

            string adhocQuery = GetSubQuery();

            // An empty result means no category list held any code, so the token is left unchanged
            // and the user is asked to pick at least one.
            if (adhocQuery != string.Empty)
            {
                ((EPayrollToken)Session["EPayrollToken"]).QueryCode = "AD-HOC";
                ((EPayrollToken)Session["EPayrollToken"]).XQuery = adhocQuery;
                lblQuery.Text = "[Query Activated.]";

                // Cleared each time a new query is activated.
                Session["empIDSelected"] = null;
                MsgBox.MsgPrompt(Page, "Query Activated.");
            }
            else
            {
                MsgBox.MsgPrompt(Page, "Please select at least one.");
            }
        }

        /// <summary>
        /// Collects the trimmed codes of ticked rows into a new list. That list replaces the stored
        /// list for the category the grid was bound for, which is ViewState["selected"] when
        /// present, or the dropdown value otherwise.
        /// </summary>
        protected void GetCode()
        {
            // Restores lists saved on earlier postbacks. Without this step, only the current
            // grid's ticks would reach GetSubQuery.
            if (Session["itemAdhoc"] != null) { itemAdhoc = (AdhocQueryItem)Session["itemAdhoc"]; }
            ArrayList array = new ArrayList();

            for (int i = 0; i < gvMain.Rows.Count; i++)
            {
                if (((CheckBox)gvMain.Rows[i].FindControl("chkSelectMain")).Checked == true)
                {
                    Label lblCode = (Label)gvMain.Rows[i].FindControl("lblCode");
                    array.Add(lblCode.Text.Trim());
                }
            }

            // During a dropdown change, SelectedValue already holds the new category while the
            // grid still shows the old one. The ViewState value names the old one, so the ticks
            // are filed under the right list.
            if (ViewState["selected"] != null)
            {
                itemAdhoc.sSelected = (String)ViewState["selected"];
            }
            else
            {
                itemAdhoc.sSelected = ddlSearchCriterier.SelectedValue;
            }

            // Unticking every row stores an empty list, which GetSubQuery skips. "FLV" stores
            // nothing, and an unknown value changes no list.
            if (itemAdhoc.sSelected == "ENO") { itemAdhoc.sEmployee = array; }
            else if (itemAdhoc.sSelected == "CLS") { itemAdhoc.sClassification = array; }
            else if (itemAdhoc.sSelected == "DEP") { itemAdhoc.sDepartment = array; }
            else if (itemAdhoc.sSelected == "CST") { itemAdhoc.sCostCentre = array; }
            else if (itemAdhoc.sSelected == "CAT") { itemAdhoc.sCategory = array; }
            else if (itemAdhoc.sSelected == "DIV") { itemAdhoc.sDivision = array; }
            else if (itemAdhoc.sSelected == "OCU") { itemAdhoc.sOccupation = array; }
            else if (itemAdhoc.sSelected == "JOB") { itemAdhoc.sJobGrade = array; }
            else if (itemAdhoc.sSelected == "SEC") { itemAdhoc.sSection = array; }
            else if (itemAdhoc.sSelected == "LSC") { itemAdhoc.sLeaveScheme = array; }
            else if (itemAdhoc.sSelected == "BEN") { itemAdhoc.sBenefitScheme = array; }
            else if (itemAdhoc.sSelected == "FLV") { }
            else if (itemAdhoc.sSelected == "TEN") { itemAdhoc.sTenureService = array; }                
            else if (itemAdhoc.sSelected == "SVS") { itemAdhoc.sServiceGrade = array; }
            else if (itemAdhoc.sSelected == "PAT") { itemAdhoc.sPayType = array; }
        }

        /// <summary>
        /// Builds one " AND column IN (...)" or "NOT IN" fragment per non-empty category list and
        /// joins them in a fixed order. A row must therefore satisfy every chosen category. With no
        /// codes stored anywhere, it returns an empty string.
        /// </summary>
        protected string GetSubQuery()
        {
            ArrayList arraySelect = null;

            string empSelect = string.Empty;
            string clsSelect = string.Empty;
            string depSelect = string.Empty;
            string cstSelect = string.Empty;
            string catSelect = string.Empty;

            string divSelect = string.Empty;
            string ocuSelect = string.Empty;
            string jobSelect = string.Empty; 
            string secSelect = string.Empty;
            string lscSelect = string.Empty;

            string benSelect = string.Empty;

            string tenSelect = string.Empty;
            string svsSelect = string.Empty;
            string patSelect = string.Empty;

            if (itemAdhoc.sEmployee != null && itemAdhoc.sEmployee.Count > 0)
            {
                arraySelect = new ArrayList();
                arraySelect = itemAdhoc.sEmployee;

                for (int i = 0; i < arraySelect.Count; i++)
                {
                    // Each code is trimmed, its single quotes are doubled, and "','" is appended.
                    // For codes A and O'B this gives A','O''B',' before the trailing separator is
                    // cut.
                    empSelect = empSelect + arraySelect[i].ToString().Trim().Replace("'", "''") + "','";
                }

                if (itemAdhoc.bIsExclusion == true)
                {
                    // Removing the last three characters drops the final "','" separator. The next
                    // line wraps the rest in (' and '), so A','O''B becomes ('A','O''B').
                    empSelect = empSelect.Substring(0, empSelect.Length - 3);
                    empSelect = " AND EMPLOYEE.EMP_NO NOT IN ('" + empSelect + "')";
                }
                else
                {
                    empSelect = empSelect.Substring(0, empSelect.Length - 3);
                    empSelect = " AND EMPLOYEE.EMP_NO IN ('" + empSelect + "')";
                }
            }

            // The same build is repeated for each code category below, against its own EMPLOYEE
            // column. Only the exclusion flag picks NOT IN or IN.
            if (itemAdhoc.sClassification != null && itemAdhoc.sClassification.Count > 0)
            {
                arraySelect = new ArrayList();
                arraySelect = itemAdhoc.sClassification;

                for (int i = 0; i < arraySelect.Count; i++)
                {
                    clsSelect = clsSelect + arraySelect[i].ToString().Trim().Replace("'", "''") + "','";
                }

                if (itemAdhoc.bIsExclusion == true)
                {
                    clsSelect = clsSelect.Substring(0, clsSelect.Length - 3);
                    clsSelect = " AND EMPLOYEE.CLASSIFICATION_CODE NOT IN ('" + clsSelect + "')";
                }
                else
                {
                    clsSelect = clsSelect.Substring(0, clsSelect.Length - 3);
                    clsSelect = " AND EMPLOYEE.CLASSIFICATION_CODE IN ('" + clsSelect + "')";
                }
            }

            if (itemAdhoc.sDepartment != null && itemAdhoc.sDepartment.Count > 0)
            {
                arraySelect = new ArrayList();
                arraySelect = itemAdhoc.sDepartment;

                for (int i = 0; i < arraySelect.Count; i++)
                {
                    depSelect = depSelect + arraySelect[i].ToString().Trim().Replace("'", "''") + "','";
                }

                if (itemAdhoc.bIsExclusion == true)
                {
                    depSelect = depSelect.Substring(0, depSelect.Length - 3);
                    depSelect = " AND EMPLOYEE.DEPARTMENT_CODE NOT IN ('" + depSelect + "')";
                }
                else
                {
                    depSelect = depSelect.Substring(0, depSelect.Length - 3);
                    depSelect = " AND EMPLOYEE.DEPARTMENT_CODE IN ('" + depSelect + "')";
                }
            }

            if (itemAdhoc.sCostCentre != null && itemAdhoc.sCostCentre.Count > 0)
            {
                arraySelect = new ArrayList();
                arraySelect = itemAdhoc.sCostCentre;

                for (int i = 0; i < arraySelect.Count; i++)
                {
                    cstSelect = cstSelect + arraySelect[i].ToString().Trim().Replace("'", "''") + "','";
                }

                if (itemAdhoc.bIsExclusion == true)
                {
                    cstSelect = cstSelect.Substring(0, cstSelect.Length - 3);
                    cstSelect = " AND EMPLOYEE.COST_CENTRE_CODE NOT IN ('" + cstSelect + "')";
                }
                else
                {
                    cstSelect = cstSelect.Substring(0, cstSelect.Length - 3);
                    cstSelect = " AND EMPLOYEE.COST_CENTRE_CODE IN ('" + cstSelect + "')";
                }
            }

            if (itemAdhoc.sCategory != null && itemAdhoc.sCategory.Count > 0)
            {
                arraySelect = new ArrayList();
                arraySelect = itemAdhoc.sCategory;

                for (int i = 0; i < arraySelect.Count; i++)
                {
                    catSelect = catSelect + arraySelect[i].ToString().Trim().Replace("'", "''") + "','";
                }

                if (itemAdhoc.bIsExclusion == true)
                {
                    catSelect = catSelect.Substring(0, catSelect.Length - 3);
                    catSelect = " AND EMPLOYEE.CATEGORY_CODE NOT IN ('" + catSelect + "')";
                }
                else
                {
                    catSelect = catSelect.Substring(0, catSelect.Length - 3);
                    catSelect = " AND EMPLOYEE.CATEGORY_CODE IN ('" + catSelect + "')";
                }
            }

            if (itemAdhoc.sDivision != null && itemAdhoc.sDivision.Count > 0)
            {
                arraySelect = new ArrayList();
                arraySelect = itemAdhoc.sDivision;

                for (int i = 0; i < arraySelect.Count; i++)
                {
                    divSelect = divSelect + arraySelect[i].ToString().Trim().Replace("'", "''") + "','";
                }

                if (itemAdhoc.bIsExclusion == true)
                {
                    divSelect = divSelect.Substring(0, divSelect.Length - 3);
                    divSelect = " AND EMPLOYEE.DIVISION_CODE NOT IN ('" + divSelect + "')";
                }
                else
                {
                    divSelect = divSelect.Substring(0, divSelect.Length - 3);
                    divSelect = " AND EMPLOYEE.DIVISION_CODE IN ('" + divSelect + "')";
                }
            }

            if (itemAdhoc.sOccupation != null && itemAdhoc.sOccupation.Count > 0)
            {
                arraySelect = new ArrayList();
                arraySelect = itemAdhoc.sOccupation;

                for (int i = 0; i < arraySelect.Count; i++)
                {
                    ocuSelect = ocuSelect + arraySelect[i].ToString().Trim().Replace("'", "''") + "','";
                }

                if (itemAdhoc.bIsExclusion == true)
                {
                    ocuSelect = ocuSelect.Substring(0, ocuSelect.Length - 3);
                    ocuSelect = " AND EMPLOYEE.OCCUPATION_CODE NOT IN ('" + ocuSelect + "')";
                }
                else
                {
                    ocuSelect = ocuSelect.Substring(0, ocuSelect.Length - 3);
                    ocuSelect = " AND EMPLOYEE.OCCUPATION_CODE IN ('" + ocuSelect + "')";
                }
            }

            if (itemAdhoc.sJobGrade != null && itemAdhoc.sJobGrade.Count > 0)
            {
                arraySelect = new ArrayList();
                arraySelect = itemAdhoc.sJobGrade;

                for (int i = 0; i < arraySelect.Count; i++)
                {
                    jobSelect = jobSelect + arraySelect[i].ToString().Trim().Replace("'", "''") + "','";
                }

                if (itemAdhoc.bIsExclusion == true)
                {
                    jobSelect = jobSelect.Substring(0, jobSelect.Length - 3);
                    jobSelect = " AND EMPLOYEE.JOB_GRADE_CODE NOT IN ('" + jobSelect + "')";
                }
                else
                {
                    jobSelect = jobSelect.Substring(0, jobSelect.Length - 3);
                    jobSelect = " AND EMPLOYEE.JOB_GRADE_CODE IN ('" + jobSelect + "')";
                }
            }

            if (itemAdhoc.sSection != null && itemAdhoc.sSection.Count > 0)
            {
                arraySelect = new ArrayList();
                arraySelect = itemAdhoc.sSection;

                for (int i = 0; i < arraySelect.Count; i++)
                {
                    secSelect = secSelect + arraySelect[i].ToString().Trim().Replace("'", "''") + "','";
                }

                if (itemAdhoc.bIsExclusion == true)
                {
                    secSelect = secSelect.Substring(0, secSelect.Length - 3);
                    secSelect = " AND EMPLOYEE.SECTION_CODE NOT IN ('" + secSelect + "')";
                }
                else
                {
                    secSelect = secSelect.Substring(0, secSelect.Length - 3);
                    secSelect = " AND EMPLOYEE.SECTION_CODE IN ('" + secSelect + "')";
                }
            }

            if (itemAdhoc.sLeaveScheme != null && itemAdhoc.sLeaveScheme.Count > 0)
            {
                arraySelect = new ArrayList();
                arraySelect = itemAdhoc.sLeaveScheme;

                for (int i = 0; i < arraySelect.Count; i++)
                {
                    lscSelect = lscSelect + arraySelect[i].ToString().Trim().Replace("'", "''") + "','";
                }

                if (itemAdhoc.bIsExclusion == true)
                {
                    lscSelect = lscSelect.Substring(0, lscSelect.Length - 3);
                    lscSelect = " AND EMPLOYEE.LEAVE_SCHEME NOT IN ('" + lscSelect + "')";
                }
                else
                {
                    lscSelect = lscSelect.Substring(0, lscSelect.Length - 3);
                    lscSelect = " AND EMPLOYEE.LEAVE_SCHEME IN ('" + lscSelect + "')";
                }
            }

            if (itemAdhoc.sBenefitScheme != null && itemAdhoc.sBenefitScheme.Count > 0)
            {
                arraySelect = new ArrayList();
                arraySelect = itemAdhoc.sBenefitScheme;

                for (int i = 0; i < arraySelect.Count; i++)
                {
                    benSelect = benSelect + arraySelect[i].ToString().Trim().Replace("'", "''") + "','";
                }

                if (itemAdhoc.bIsExclusion == true)
                {
                    benSelect = benSelect.Substring(0, benSelect.Length - 3);
                    benSelect = " AND EMPLOYEE.BENEFIT_SCHEME NOT IN ('" + benSelect + "')";
                }
                else
                {
                    benSelect = benSelect.Substring(0, benSelect.Length - 3);
                    benSelect = " AND EMPLOYEE.BENEFIT_SCHEME IN ('" + benSelect + "')";
                }
            }

            // Tenure codes are matched through a subquery on EMPLOYMT rather than a column on
            // EMPLOYEE.
            if (itemAdhoc.sTenureService != null && itemAdhoc.sTenureService.Count > 0)
            {
                arraySelect = new ArrayList();
                arraySelect = itemAdhoc.sTenureService;

                for (int i = 0; i < arraySelect.Count; i++)
                {
                    tenSelect = tenSelect + arraySelect[i].ToString().Trim().Replace("'", "''") + "','";
                }

                if (itemAdhoc.bIsExclusion == true)
                {
                    tenSelect = tenSelect.Substring(0, tenSelect.Length - 3);
                    // Tenure is not a column on EMPLOYEE. The subquery looks at the employee's
                    // EMPLOYMT rows, orders them by EFFECTIVE_DATE and then ID, newest first, and
                    // takes only the top row. The tenure code is checked against that top row
                    // only.
                    tenSelect = " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYMT WHERE TENURE_SERV IN ('" + tenSelect + "') AND EMPLOYEE.EMP_NO = EMPLOYMT.EMP_NO AND EMPLOYMT.ID = (SELECT TOP 1 E2.ID FROM EMPLOYMT E2 WHERE E2.EMP_NO = EMPLOYEE.EMP_NO ORDER BY E2.EFFECTIVE_DATE DESC, E2.ID DESC))";
                }
                else
                {
                    tenSelect = tenSelect.Substring(0, tenSelect.Length - 3);
                    tenSelect = " AND EMPLOYEE.EMP_NO IN (SELECT EMP_NO FROM EMPLOYMT WHERE TENURE_SERV IN ('" + tenSelect + "') AND EMPLOYEE.EMP_NO = EMPLOYMT.EMP_NO AND EMPLOYMT.ID = (SELECT TOP 1 E2.ID FROM EMPLOYMT E2 WHERE E2.EMP_NO = EMPLOYEE.EMP_NO ORDER BY E2.EFFECTIVE_DATE DESC, E2.ID DESC))";
                }
            }

            // Service grade codes are matched against EMPLOYEE.GRADE.
            if (itemAdhoc.sServiceGrade != null && itemAdhoc.sServiceGrade.Count > 0)
            {
                arraySelect = new ArrayList();
                arraySelect = itemAdhoc.sServiceGrade;

                for (int i = 0; i < arraySelect.Count; i++)
                {
                    svsSelect = svsSelect + arraySelect[i].ToString().Trim().Replace("'", "''") + "','";
                }

                if (itemAdhoc.bIsExclusion == true)
                {
                    svsSelect = svsSelect.Substring(0, svsSelect.Length - 3);
                    svsSelect = " AND EMPLOYEE.GRADE NOT IN ('" + svsSelect + "')";
                }
                else
                {
                    svsSelect = svsSelect.Substring(0, svsSelect.Length - 3);
                    svsSelect = " AND EMPLOYEE.GRADE IN ('" + svsSelect + "')";
                }
            }

            if (itemAdhoc.sPayType != null && itemAdhoc.sPayType.Count > 0)
            {
                arraySelect = new ArrayList();
                arraySelect = itemAdhoc.sPayType;

                for (int i = 0; i < arraySelect.Count; i++)
                {
                    patSelect = patSelect + arraySelect[i].ToString().Trim().Replace("'", "''") + "','";
                }

                if (itemAdhoc.bIsExclusion == true)
                {
                    patSelect = patSelect.Substring(0, patSelect.Length - 3);
                    patSelect = " AND EMPLOYEE.PAY_TYPE NOT IN ('" + patSelect + "')";
                }
                else
                {
                    patSelect = patSelect.Substring(0, patSelect.Length - 3);
                    patSelect = " AND EMPLOYEE.PAY_TYPE IN ('" + patSelect + "')";
                }
            }

            // Empty fragments add nothing to the result, and every other fragment starts with "
            // AND ", so the joined result can follow an existing condition.
            return empSelect + clsSelect + depSelect + cstSelect + catSelect + divSelect + ocuSelect + jobSelect + secSelect + lscSelect + benSelect + tenSelect + svsSelect + patSelect;
        }
    }
}
