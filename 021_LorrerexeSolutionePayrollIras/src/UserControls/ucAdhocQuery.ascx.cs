/*
 * Code-behind for a selection screen where the user ticks employees or codes such as department,
 * division or pay type, and the ticks are turned into an SQL filter fragment stored on the
 * session's PayrollToken. Page_Load copies the login and payroll tokens from Session into item,
 * and on first load binds every employee to gvMain. Changing ddlSearchCriterier first saves the
 * ticks of the grid still on screen under the previous criterion (GetCode), then rebinds the grid
 * for the new criterion and re-ticks it from the saved lists (CheckByCode). The saved lists live
 * in an AdhocQueryItem kept in Session["itemAdhoc"], and the criterion the grid was bound for is
 * kept in ViewState["selected"]. btnUseQuery_Click joins every non-empty list into AND clauses
 * through GetSubQuery and marks the query active.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using RestSharp;
using System.Xml.Serialization;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using System.Collections;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Security.Policy;


using Lorrerex.eSolution.ePayroll.Iras.UserControls;

using System.Runtime.CompilerServices;
using Azure.Identity;

namespace Lorrerex.eSolution.ePayroll.Iras.UserControls
{
    public partial class ucAdhocQuery : EPayrollBasePage
    {
        /// <summary>
        /// Both tokens are read again from Session on every request, because page fields do not
        /// survive between postbacks.
        /// </summary>
        private Lorrerex.WebUtil.LoginToken loginToken;
        private PayrollToken ePayrollToken;
        /// <summary>
        /// Parameter holder handed to the AdhocQueryAdapter calls; Page_Load fills it with year,
        /// period, user, company and the current filter criterion.
        /// </summary>
        private CommonClass item = new CommonClass();
        /// <summary>
        /// Per-criterion lists of ticked codes plus the exclusion flag; it is restored from
        /// Session["itemAdhoc"] by GetCode, since a fresh instance is created on each request.
        /// </summary>
        private AdhocQueryItem itemAdhoc = new AdhocQueryItem();
        /// <summary>
        /// Only used to build item.sUquery; GetAllEmployee and GetAllByCode declare a local
        /// variable with the same name that hides this field inside those methods.
        /// </summary>
        private EMSGlobal adtEg = new EMSGlobal();
        DateTime LastDateOfMonth;
        /// <summary>
        /// Filled through a ref argument by the adapter calls and then bound to gvMain.
        /// </summary>
        DataTable dt = new DataTable();
        #region Page function
        protected void Page_Load(object sender, EventArgs e)
        {
            // The `as` casts give null rather than throwing when a session entry is missing or is
            // of another type.
            loginToken = Session["LoginToken"] as Lorrerex.WebUtil.LoginToken;
            ePayrollToken = Session["PayrollToken"] as PayrollToken;
            // Cleared on every request, postbacks included, not only on first load.
            Session["success_year_off_assessment"] = null;

            if (Request.QueryString["param"] != null)
                item.sPARAM = Request.QueryString["param"];

            // The title is changed only for the "adhoc" parameter; any other value keeps the title
            // from the markup.
            if(item.sPARAM == "adhoc")
                lblTitle.Text = "Adhoc Query";

            if (Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                // The year after the login year; for example, a login year of 2023 stores 2024
                // here.
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;

                // The strings are built as day/month/year, so they are parsed by
                // Convert.ToDateTime under the current culture to give the first and last day of
                // the login year.
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);

                // The null-conditional leaves sXquery null when there is no PayrollToken; if there
                // is one, the block below assigns the same value again.
                item.sXquery = ePayrollToken?.XQuery;
                item.sUquery = adtEg.EmsGlobalQuery();
                // The marker reflects a query saved on an earlier request by btnUseQuery_Click,
                // which sets QueryCode to "AD-HOC".
                if (ePayrollToken != null && ePayrollToken.QueryCode == "AD-HOC")
                    lblQuery.Text = "[Query Activated.]";
                else
                    lblQuery.Text = "";

                // Last day of the login month: take the 1st, move one month forward, then step
                // back one day. For month 4 this gives the 1st of month 5 minus one day, which is
                // the 30th. For month 12 AddMonths rolls into the next year first.
                LastDateOfMonth = new DateTime(Convert.ToInt32(loginToken.Year), Convert.ToInt32(loginToken.Month), 1);
                LastDateOfMonth = LastDateOfMonth.AddMonths(1);
                LastDateOfMonth = LastDateOfMonth.AddDays(-1);
            }

            if (Session["PayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;
                // Falls back to the employee number from the login token; that number is only set
                // when a LoginToken was present.
                if (string.IsNullOrEmpty(item.sUserID))
                    item.sUserID = item.sEmpNo;
                item.sCompanyCode = ePayrollToken.SCompanyCode;
                item.sCountryName = ePayrollToken.Country;

                // Only "SINGAPORE" is mapped; for any other country sCountryCode is left as it
                // was.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }

            }

            // On the first load only: open the connection, drop any selections kept from an
            // earlier visit, show the employee list, and record the starting criterion so that
            // GetCode later files the ticks under it.
            if (!Page.IsPostBack)
            {
                OpenDB();

                itemAdhoc = new AdhocQueryItem();
                Session["itemAdhoc"] = null;

                // GetAllEmployee and GetAllByCode receive item, so the filter must be set before
                // either is called.
                item.sFilterBy = ddlSearchCriterier.SelectedValue;

                lblCol1.Text = "EMP NO";
                lblCol2.Text = "EMP NAME";

                GetAllEmployee();

                // Records the criterion the grid is bound for. GetCode uses it, not the dropdown's
                // new value, to decide which list the ticks belong to.
                ViewState["selected"] = ddlSearchCriterier.SelectedValue;
                CloseDB();
            }

            // Runs on every request; it shows an empty string when no PayrollToken was in Session.
            lblCompanySelected.Text = item.sCompanyCode;
        }
        #endregion

        #region Other function
        /// <summary>
        /// Loads the employee list through the adapter into dt and binds it to gvMain, showing the
        /// row count. On failure it shows DbConn.ErrMsg and closes the connection, and the grid
        /// keeps whatever it showed before. It expects OpenDB to have been called already.
        /// </summary>
        protected void GetAllEmployee()
        {
            AdhocQueryAdapter adtEg = new AdhocQueryAdapter();

            // The adapter writes its result into dt through the ref parameter and reports success
            // as a bool; DbConn is passed by ref so its ErrMsg can be read afterwards.
            if (!adtEg.GetAllEmployee(ref DbConn, false, item, ref dt))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
            }
            else
            {
                gvMain.DataSource = dt;
                gvMain.DataBind();

                lblTotalCount.Text = dt.Rows.Count.ToString();
            }
        }

        /// <summary>
        /// Same flow as GetAllEmployee, but loads the code and description rows for the criterion
        /// held in item.sFilterBy, which the caller must set first.
        /// </summary>
        protected void GetAllByCode()
        {
            AdhocQueryAdapter adtEg = new AdhocQueryAdapter();

            if (!adtEg.GetAllByCode(ref DbConn, false, item, ref dt))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
            }
            else
            {
                gvMain.DataSource = dt;
                gvMain.DataBind();

                lblTotalCount.Text = dt.Rows.Count.ToString();
            }
        }

        /// <summary>
        /// Re-ticks grid rows whose lblCode matches a code saved for the current dropdown
        /// criterion, then sets chkCheckAll from the number of matches. Values are compared after
        /// trimming both sides.
        /// </summary>
        protected void CheckByCode()
        {
            int iCount = 0;
            ArrayList list = new ArrayList();

            // Each criterion value maps to its own saved list. "FLV" has no list, and an unknown
            // value keeps the empty list, so in both cases no row is ticked.
            if (ddlSearchCriterier.SelectedValue == "ENO")
                list = itemAdhoc.sEmployee;
            else if (ddlSearchCriterier.SelectedValue == "CLS")
                list = itemAdhoc.sClassification;
            else if (ddlSearchCriterier.SelectedValue == "DEP")
                list = itemAdhoc.sDepartment;
            else if (ddlSearchCriterier.SelectedValue == "CST")
                list = itemAdhoc.sCostCentre;
            else if (ddlSearchCriterier.SelectedValue == "CAT")
                list = itemAdhoc.sCategory;
            else if (ddlSearchCriterier.SelectedValue == "DIV")
                list = itemAdhoc.sDivision;
            else if (ddlSearchCriterier.SelectedValue == "OCU")
                list = itemAdhoc.sOccupation;
            else if (ddlSearchCriterier.SelectedValue == "JOB")
                list = itemAdhoc.sJobGrade;
            else if (ddlSearchCriterier.SelectedValue == "SEC")
                list = itemAdhoc.sSection;
            else if (ddlSearchCriterier.SelectedValue == "LSC")
                list = itemAdhoc.sLeaveScheme;
            else if (ddlSearchCriterier.SelectedValue == "BEN")
                list = itemAdhoc.sBenefitScheme;
            else if (ddlSearchCriterier.SelectedValue == "FLV")
                list = null;
            else if (ddlSearchCriterier.SelectedValue == "TEN")
                list = itemAdhoc.sTenureService;
            else if (ddlSearchCriterier.SelectedValue == "SVS")
                list = itemAdhoc.sServiceGrade;
            else if (ddlSearchCriterier.SelectedValue == "PAT")
                list = itemAdhoc.sPayType;

            if (list != null && list.Count > 0)
            {
                // For each saved code it scans the rows and stops at the first match. This makes
                // the work codes × rows, and each code adds at most one to iCount.
                for (int i = 0; i < list.Count; i++)
                {
                    for (int j = 0; j < gvMain.Rows.Count; j++)
                    {
                        CheckBox chkSelectMain = (CheckBox)gvMain.Rows[j].FindControl("chkSelectMain");
                        Label lblCode = (Label)gvMain.Rows[j].FindControl("lblCode");

                        if (lblCode.Text.Trim() == list[i].ToString().Trim())
                        {
                            chkSelectMain.Checked = true;
                            iCount += 1;
                            break;
                        }
                    }
                }
            }

            // The comparison uses iCount's value before the increment. Example: 3 rows and saved
            // codes A and C that both appear gives 2, not 3, so chkCheckAll is cleared. With no
            // rows and no matches the test is 0 == 0, so chkCheckAll is ticked.
            if ((iCount++) == gvMain.Rows.Count)
                chkCheckAll.Checked = true;
            else
                chkCheckAll.Checked = false;
        }
        #endregion

        #region Event function     
        /// <summary>
        /// The order of steps matters. GetCode runs while the grid still shows the old criterion
        /// and ViewState["selected"] still names it, so the old ticks are saved under the old
        /// category. After that the grid is rebound for the new value, the updated item is put back
        /// into Session, ViewState is moved to the new criterion, and CheckByCode restores the new
        /// category's earlier ticks.
        /// </summary>
        protected void ddlSearchCriterier_OnSelectedChanged(object sender, System.EventArgs e)
        {
            OpenDB();

            // These are the default headers for code lists; the "ENO" branch replaces them with
            // employee headers.
            lblCol1.Text = "CODE";
            lblCol2.Text = "DESCRIPTION";
            // Cleared here, then set again by CheckByCode from the ticks it restores.
            chkCheckAll.Checked = false;
            item.sFilterBy = ddlSearchCriterier.SelectedValue;

            GetCode();

            // An unknown value matches no branch, so the grid keeps its old rows while ViewState
            // still moves to the new value.
            if (ddlSearchCriterier.SelectedValue == "ENO")
            {
                lblCol1.Text = "EMP NO";
                lblCol2.Text = "EMP NAME";

                GetAllEmployee();
            }
            else if (ddlSearchCriterier.SelectedValue == "CLS")
                GetAllByCode();
            else if (ddlSearchCriterier.SelectedValue == "DEP")
                GetAllByCode();
            else if (ddlSearchCriterier.SelectedValue == "CST")
                GetAllByCode();
            else if (ddlSearchCriterier.SelectedValue == "CAT")
                GetAllByCode();
            else if (ddlSearchCriterier.SelectedValue == "DIV")
                GetAllByCode();
            else if (ddlSearchCriterier.SelectedValue == "OCU")
                GetAllByCode();
            else if (ddlSearchCriterier.SelectedValue == "JOB")
                GetAllByCode();
            else if (ddlSearchCriterier.SelectedValue == "SEC")
                GetAllByCode();
            else if (ddlSearchCriterier.SelectedValue == "LSC")
                GetAllByCode();
            else if (ddlSearchCriterier.SelectedValue == "BEN")
                GetAllByCode();
            else if (ddlSearchCriterier.SelectedValue == "FLV")
                GetAllByCode();
            else if (ddlSearchCriterier.SelectedValue == "TEN")
                GetAllByCode();
            else if (ddlSearchCriterier.SelectedValue == "SVS")
                GetAllByCode();
            else if (ddlSearchCriterier.SelectedValue == "PAT")
                GetAllByCode();

            // Stored before CheckByCode so the lists just updated by GetCode remain available on
            // later postbacks.
            Session["itemAdhoc"] = itemAdhoc;
            ViewState["selected"] = ddlSearchCriterier.SelectedValue;
            CheckByCode();

            CloseDB();
        }

        /// <summary>
        /// RowCreated fires whenever a row is built, both on data binding and when rows are rebuilt
        /// from view state on postback. Because of that, these client attributes are present on
        /// every render.
        /// </summary>
        protected void gvMain_RowCreated(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows are skipped; FindControl would not find the checkbox
            // in them.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                CheckBox chkSelectLevel = e.Row.FindControl("chkSelectMain") as CheckBox;

                e.Row.Attributes.Add("onmouseover", "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'");
                e.Row.Attributes.Add("onmouseout", "this.style.textDecoration='none';this.style.backgroundColor=''");
                // Clicking anywhere on the row calls the page's client function with the row's
                // zero-based index.
                e.Row.Attributes.Add("onclick", "OnRowSelectCheckMain(" + e.Row.RowIndex + ")");

                // The checkbox itself also carries the same handler.
                chkSelectLevel.Attributes.Add("onclick", "OnRowSelectCheckMain(" + e.Row.RowIndex + ")");
            }
        }

        /// <summary>
        /// Runs just before rendering, after any rebinding in this request, so the client IDs
        /// listed match the rows actually sent to the browser.
        /// </summary>
        protected void gvMain_PreRender(object sender, System.EventArgs e)
        {
            ClientScriptManager cs = Page.ClientScript;

            foreach (GridViewRow dr in gvMain.Rows)
            {
                CheckBox chkSelect = (CheckBox)dr.FindControl("chkSelectMain");

                // Each call adds one quoted client ID to a JavaScript array named chkSelectMain,
                // in grid row order, for client script to walk the checkboxes.
                cs.RegisterArrayDeclaration("chkSelectMain", "'" + chkSelect.ClientID + "'");
            }
        }

        /// <summary>
        /// Saves the current ticks, builds the filter from every criterion's saved list, and stores
        /// it on the session PayrollToken. An empty result leaves the token unchanged and prompts
        /// the user.
        /// </summary>
        protected void btnUseQuery_Click(object sender, EventArgs e)
        {
            itemAdhoc.sSelected = ddlSearchCriterier.SelectedValue;

            if (chkApplyExclusive.Checked)
                itemAdhoc.bIsExclusion = true;
            else
                itemAdhoc.bIsExclusion = false;

            // GetCode replaces itemAdhoc with the copy in Session when there is one, which drops
            // the values set just above; that is why the exclusion flag is assigned again on the
            // next line.
            GetCode();
            // One flag governs every criterion: when ticked, every clause GetSubQuery builds uses
            // NOT IN; otherwise they all use IN.
            itemAdhoc.bIsExclusion = chkApplyExclusive.Checked;

            string sXquery = GetSubQuery();

            // An empty string means no criterion has any saved code.
            if (sXquery != string.Empty)
            {
                ((Lorrerex.eSolution.ePayroll.Adapters.PayrollToken)Session["PayrollToken"]).QueryCode = "AD-HOC";
                ((Lorrerex.eSolution.ePayroll.Adapters.PayrollToken)Session["PayrollToken"]).XQuery = sXquery;

                // The same marker text that Page_Load shows on later requests when QueryCode is
                // "AD-HOC".
                lblQuery.Text = "[Query Activated.]";

                Session["empIDSelected"] = null;
            }
            else
                MsgBox.MsgPrompt(Page, "Please select at least one.");
        }

        /// <summary>
        /// Collects the trimmed codes of ticked grid rows and stores them as the list for the
        /// criterion the grid was bound for, replacing that list entirely. Unticking every row
        /// therefore stores an empty list, and GetSubQuery then skips that criterion.
        /// </summary>
        protected void GetCode()
        {
            // Restores the lists saved for other criteria, so only the current criterion's list is
            // overwritten.
            if (Session["itemAdhoc"] != null)
                itemAdhoc = (AdhocQueryItem)Session["itemAdhoc"];

            ArrayList list = new ArrayList();
            for (int i = 0; i < gvMain.Rows.Count; i++)
            {
                CheckBox chkSelect = (CheckBox)gvMain.Rows[i].FindControl("chkSelectMain");

                if (chkSelect.Checked)
                {
                    Label sCode = (Label)gvMain.Rows[i].FindControl("lblCode");
                    list.Add(sCode.Text.Trim());
                }
            }

            // ViewState holds the criterion the grid was bound for. This matters during a dropdown
            // change, when SelectedValue already names the new criterion.
            if (ViewState["selected"] != null)
                itemAdhoc.sSelected = (string)ViewState["selected"];
            else
                itemAdhoc.sSelected = ddlSearchCriterier.SelectedValue;

            if (itemAdhoc.sSelected == "ENO")
                itemAdhoc.sEmployee = list;
            else if (itemAdhoc.sSelected == "CLS")
                itemAdhoc.sClassification = list;
            else if (itemAdhoc.sSelected == "DEP")
                itemAdhoc.sDepartment = list;
            else if (itemAdhoc.sSelected == "CST")
                itemAdhoc.sCostCentre = list;
            else if (itemAdhoc.sSelected == "CAT")
                itemAdhoc.sCategory = list;
            else if (itemAdhoc.sSelected == "DIV")
                itemAdhoc.sDivision = list;
            else if (itemAdhoc.sSelected == "OCU")
                itemAdhoc.sOccupation = list;
            else if (itemAdhoc.sSelected == "JOB")
                itemAdhoc.sJobGrade = list;
            else if (itemAdhoc.sSelected == "SEC")
                itemAdhoc.sSection = list;
            else if (itemAdhoc.sSelected == "LSC")
                itemAdhoc.sLeaveScheme = list;
            else if (itemAdhoc.sSelected == "BEN")
                itemAdhoc.sBenefitScheme = list;
            else if (itemAdhoc.sSelected == "FLV")
                return;
            else if (itemAdhoc.sSelected == "TEN")
                itemAdhoc.sTenureService = list;
            else if (itemAdhoc.sSelected == "SVS")
                itemAdhoc.sServiceGrade = list;
            else if (itemAdhoc.sSelected == "PAT")
                itemAdhoc.sPayType = list;
        }

        /// <summary>
        /// Builds one AND clause for each criterion whose saved list is non-empty and joins them in
        /// a fixed order, so the criteria combine as an intersection. The result is empty when no
        /// list has entries. Each clause begins with " AND ", so the string is shaped to follow an
        /// existing condition.
        /// </summary>
        protected string GetSubQuery()
        {
            System.Collections.ArrayList list = null;
            string sEmployeeString = string.Empty;
            string sClassificationString = string.Empty;
            string sDepartmentString = string.Empty;
            string sCostCenterString = string.Empty;
            string sCategoryString = string.Empty;
            string sDivisionString = string.Empty;
            string sOccupationString = string.Empty;
            string sJobGradeString = string.Empty;
            string sSectionString = string.Empty;
            string sLeaveSchemeString = string.Empty;
            string sBenefitSchemeString = string.Empty;
            string sTenureServString = string.Empty;
            string sServiceGradeString = string.Empty;
            string sPayTypeString = string.Empty;

            if (itemAdhoc.sEmployee != null && itemAdhoc.sEmployee.Count > 0)
            {
                list = new System.Collections.ArrayList();
                list = itemAdhoc.sEmployee;

                for (int i = 0; i < list.Count; i++)
                    sEmployeeString = sEmployeeString + list[i].ToString().Trim().Replace("'", "''") + "','";

                if (itemAdhoc.bIsExclusion)
                {
                    // Removing the trailing three characters drops the last "','", and the outer
                    // quotes are then added. From "A01','B''2','" this yields "A01','B''2", which
                    // becomes IN ('A01','B''2').
                    sEmployeeString = sEmployeeString.Substring(0, sEmployeeString.Length - 3);
                    sEmployeeString = " AND EMPLOYEE.EMP_NO NOT IN ('" + sEmployeeString + "')";
                }
                else
                {
                    sEmployeeString = sEmployeeString.Substring(0, sEmployeeString.Length - 3);
                    sEmployeeString = " AND EMPLOYEE.EMP_NO IN ('" + sEmployeeString + "')";
                }
            }

            if (itemAdhoc.sClassification != null && itemAdhoc.sClassification.Count > 0)
            {
                list = new System.Collections.ArrayList();
                list = itemAdhoc.sClassification;

                for (int i = 0; i < list.Count; i++)
                    sClassificationString = sClassificationString + list[i].ToString().Trim().Replace("'", "''") + "','";

                if (itemAdhoc.bIsExclusion)
                {
                    sClassificationString = sClassificationString.Substring(0, sClassificationString.Length - 3);
                    sClassificationString = " AND EMPLOYEE.CLASSIFICATION_CODE NOT IN ('" + sClassificationString + "')";
                }
                else
                {
                    sClassificationString = sClassificationString.Substring(0, sClassificationString.Length - 3);
                    sClassificationString = " AND EMPLOYEE.CLASSIFICATION_CODE IN ('" + sClassificationString + "')";
                }
            }

            if (itemAdhoc.sDepartment != null && itemAdhoc.sDepartment.Count > 0)
            {
                list = new System.Collections.ArrayList();
                list = itemAdhoc.sDepartment;

                for (int i = 0; i < list.Count; i++)
                    sDepartmentString = sDepartmentString + list[i].ToString().Trim().Replace("'", "''") + "','";

                if (itemAdhoc.bIsExclusion)
                {
                    sDepartmentString = sDepartmentString.Substring(0, sDepartmentString.Length - 3);
                    sDepartmentString = " AND EMPLOYEE.DEPARTMENT_CODE NOT IN ('" + sDepartmentString + "')";
                }
                else
                {
                    sDepartmentString = sDepartmentString.Substring(0, sDepartmentString.Length - 3);
                    sDepartmentString = " AND EMPLOYEE.DEPARTMENT_CODE IN ('" + sDepartmentString + "')";
                }
            }

            if (itemAdhoc.sCostCentre != null && itemAdhoc.sCostCentre.Count > 0)
            {
                list = new System.Collections.ArrayList();
                list = itemAdhoc.sCostCentre;

                for (int i = 0; i < list.Count; i++)
                    sCostCenterString = sCostCenterString + list[i].ToString().Trim().Replace("'", "''") + "','";

                if (itemAdhoc.bIsExclusion)
                {
                    sCostCenterString = sCostCenterString.Substring(0, sCostCenterString.Length - 3);
                    sCostCenterString = " AND EMPLOYEE.COST_CENTRE_CODE NOT IN ('" + sCostCenterString + "')";
                }
                else
                {
                    sCostCenterString = sCostCenterString.Substring(0, sCostCenterString.Length - 3);
                    sCostCenterString = " AND EMPLOYEE.COST_CENTRE_CODE IN ('" + sCostCenterString + "')";
                }
            }

            if (itemAdhoc.sCategory != null && itemAdhoc.sCategory.Count > 0)
            {
                list = new System.Collections.ArrayList();
                list = itemAdhoc.sCategory;

                for (int i = 0; i < list.Count; i++)
                    sCategoryString = sCategoryString + list[i].ToString().Trim().Replace("'", "''") + "','";

                if (itemAdhoc.bIsExclusion)
                {
                    sCategoryString = sCategoryString.Substring(0, sCategoryString.Length - 3);
                    sCategoryString = " AND EMPLOYEE.CATEGORY_CODE NOT IN ('" + sCategoryString + "')";
                }
                else
                {
                    sCategoryString = sCategoryString.Substring(0, sCategoryString.Length - 3);
                    sCategoryString = " AND EMPLOYEE.CATEGORY_CODE IN ('" + sCategoryString + "')";
                }
            }

            if (itemAdhoc.sDivision != null && itemAdhoc.sDivision.Count > 0)
            {
                list = new System.Collections.ArrayList();
                list = itemAdhoc.sDivision;

                for (int i = 0; i < list.Count; i++)
                    sDivisionString = sDivisionString + list[i].ToString().Trim().Replace("'", "''") + "','";

                if (itemAdhoc.bIsExclusion)
                {
                    sDivisionString = sDivisionString.Substring(0, sDivisionString.Length - 3);
                    sDivisionString = " AND EMPLOYEE.DIVISION_CODE NOT IN ('" + sDivisionString + "')";
                }
                else
                {
                    sDivisionString = sDivisionString.Substring(0, sDivisionString.Length - 3);
                    sDivisionString = " AND EMPLOYEE.DIVISION_CODE IN ('" + sDivisionString + "')";
                }
            }

            if (itemAdhoc.sOccupation != null && itemAdhoc.sOccupation.Count > 0)
            {
                list = new System.Collections.ArrayList();
                list = itemAdhoc.sOccupation;

                for (int i = 0; i < list.Count; i++)
                    sOccupationString = sOccupationString + list[i].ToString().Trim().Replace("'", "''") + "','";

                if (itemAdhoc.bIsExclusion)
                {
                    sOccupationString = sOccupationString.Substring(0, sOccupationString.Length - 3);
                    sOccupationString = " AND EMPLOYEE.OCCUPATION_CODE NOT IN ('" + sOccupationString + "')";
                }
                else
                {
                    sOccupationString = sOccupationString.Substring(0, sOccupationString.Length - 3);
                    sOccupationString = " AND EMPLOYEE.OCCUPATION_CODE IN ('" + sOccupationString + "')";
                }
            }

            if (itemAdhoc.sJobGrade != null && itemAdhoc.sJobGrade.Count > 0)
            {
                list = new System.Collections.ArrayList();
                list = itemAdhoc.sJobGrade;

                for (int i = 0; i < list.Count; i++)
                    sJobGradeString = sJobGradeString + list[i].ToString().Trim().Replace("'", "''") + "','";

                if (itemAdhoc.bIsExclusion)
                {
                    sJobGradeString = sJobGradeString.Substring(0, sJobGradeString.Length - 3);
                    sJobGradeString = " AND EMPLOYEE.JOB_GRADE_CODE NOT IN ('" + sJobGradeString + "')";
                }
                else
                {
                    sJobGradeString = sJobGradeString.Substring(0, sJobGradeString.Length - 3);
                    sJobGradeString = " AND EMPLOYEE.JOB_GRADE_CODE IN ('" + sJobGradeString + "')";
                }
            }

            if (itemAdhoc.sSection != null && itemAdhoc.sSection.Count > 0)
            {
                list = new System.Collections.ArrayList();
                list = itemAdhoc.sSection;

                for (int i = 0; i < list.Count; i++)
                    sSectionString = sSectionString + list[i].ToString().Trim().Replace("'", "''") + "','";

                if (itemAdhoc.bIsExclusion)
                {
                    sSectionString = sSectionString.Substring(0, sSectionString.Length - 3);
                    sSectionString = " AND EMPLOYEE.SECTION_CODE NOT IN ('" + sSectionString + "')";
                }
                else
                {
                    sSectionString = sSectionString.Substring(0, sSectionString.Length - 3);
                    sSectionString = " AND EMPLOYEE.SECTION_CODE IN ('" + sSectionString + "')";
                }
            }

            if (itemAdhoc.sLeaveScheme != null && itemAdhoc.sLeaveScheme.Count > 0)
            {
                list = new System.Collections.ArrayList();
                list = itemAdhoc.sLeaveScheme;

                for (int i = 0; i < list.Count; i++)
                    sLeaveSchemeString = sLeaveSchemeString + list[i].ToString().Trim().Replace("'", "''") + "','";

                if (itemAdhoc.bIsExclusion)
                {
                    sLeaveSchemeString = sLeaveSchemeString.Substring(0, sLeaveSchemeString.Length - 3);
                    sLeaveSchemeString = " AND EMPLOYEE.LEAVE_SCHEME NOT IN ('" + sLeaveSchemeString + "')";
                }
                else
                {
                    sLeaveSchemeString = sLeaveSchemeString.Substring(0, sLeaveSchemeString.Length - 3);
                    sLeaveSchemeString = " AND EMPLOYEE.LEAVE_SCHEME IN ('" + sLeaveSchemeString + "')";
                }
            }

            if (itemAdhoc.sBenefitScheme != null && itemAdhoc.sBenefitScheme.Count > 0)
            {
                list = new System.Collections.ArrayList();
                list = itemAdhoc.sBenefitScheme;

                for (int i = 0; i < list.Count; i++)
                    sBenefitSchemeString = sBenefitSchemeString + list[i].ToString().Trim().Replace("'", "''") + "','";

                if (itemAdhoc.bIsExclusion)
                {
                    sBenefitSchemeString = sBenefitSchemeString.Substring(0, sBenefitSchemeString.Length - 3);
                    sBenefitSchemeString = " AND EMPLOYEE.BENEFIT_SCHEME NOT IN ('" + sBenefitSchemeString + "')";
                }
                else
                {
                    sBenefitSchemeString = sBenefitSchemeString.Substring(0, sBenefitSchemeString.Length - 3);
                    sBenefitSchemeString = " AND EMPLOYEE.BENEFIT_SCHEME IN ('" + sBenefitSchemeString + "')";
                }
            }

            if (itemAdhoc.sTenureService != null && itemAdhoc.sTenureService.Count > 0)
            {
                list = new System.Collections.ArrayList();
                list = itemAdhoc.sTenureService;

                for (int i = 0; i < list.Count; i++)
                    sTenureServString = sTenureServString + list[i].ToString().Trim().Replace("'", "''") + "','";

                if (itemAdhoc.bIsExclusion)
                {
                    sTenureServString = sTenureServString.Substring(0, sTenureServString.Length - 3);
                    // A correlated subquery picks, for each employee, the single EMPLOYMT row with
                    // the latest EFFECTIVE_DATE, using the highest ID on ties, and tests its
                    // TENURE_SERV. An employee with no EMPLOYMT row gives an empty subquery, so it
                    // is kept by this NOT IN form.
                    sTenureServString = " AND EMPLOYEE.EMP_NO NOT IN (SELECT L.EMP_NO FROM (SELECT TOP 1 EMP_NO, TENURE_SERV FROM EMPLOYMT WHERE EMPLOYEE.EMP_NO = EMPLOYMT.EMP_NO ORDER BY EFFECTIVE_DATE DESC, ID DESC) L WHERE L.TENURE_SERV IN ('" + sTenureServString + "'))";
                }
                else
                {
                    sTenureServString = sTenureServString.Substring(0, sTenureServString.Length - 3);
                    // Same latest-row rule as the exclusion form; here an employee with no
                    // EMPLOYMT row gives an empty subquery and is left out.
                    sTenureServString = " AND EMPLOYEE.EMP_NO IN (SELECT L.EMP_NO FROM (SELECT TOP 1 EMP_NO, TENURE_SERV FROM EMPLOYMT WHERE EMPLOYEE.EMP_NO = EMPLOYMT.EMP_NO ORDER BY EFFECTIVE_DATE DESC, ID DESC) L WHERE L.TENURE_SERV IN ('" + sTenureServString + "'))";
                }
            }

            if (itemAdhoc.sServiceGrade != null && itemAdhoc.sServiceGrade.Count > 0)
            {
                list = new System.Collections.ArrayList();
                list = itemAdhoc.sServiceGrade;

                for (int i = 0; i < list.Count; i++)
                    sServiceGradeString = sServiceGradeString + list[i].ToString().Trim().Replace("'", "''") + "','";

                if (itemAdhoc.bIsExclusion)
                {
                    sServiceGradeString = sServiceGradeString.Substring(0, sServiceGradeString.Length - 3);
                    sServiceGradeString = " AND EMPLOYEE.GRADE NOT IN ('" + sServiceGradeString + "')";
                }
                else
                {
                    sServiceGradeString = sServiceGradeString.Substring(0, sServiceGradeString.Length - 3);
                    sServiceGradeString = " AND EMPLOYEE.GRADE IN ('" + sServiceGradeString + "')";
                }
            }

            if (itemAdhoc.sPayType != null && itemAdhoc.sPayType.Count > 0)
            {
                list = new System.Collections.ArrayList();
                list = itemAdhoc.sPayType;

                for (int i = 0; i < list.Count; i++)
                    sPayTypeString = sPayTypeString + list[i].ToString().Trim().Replace("'", "''") + "','";

                if (itemAdhoc.bIsExclusion)
                {
                    sPayTypeString = sPayTypeString.Substring(0, sPayTypeString.Length - 3);
                    sPayTypeString = " AND EMPLOYEE.PAY_TYPE NOT IN ('" + sPayTypeString + "')";
                }
                else
                {
                    sPayTypeString = sPayTypeString.Substring(0, sPayTypeString.Length - 3);
                    sPayTypeString = " AND EMPLOYEE.PAY_TYPE IN ('" + sPayTypeString + "')";
                }
            }


            // The clauses are joined in declaration order, whatever the order in which the
            // criteria were chosen.
            return sEmployeeString + sClassificationString + sDepartmentString 
                   + sCostCenterString + sCategoryString + sDivisionString
                   + sOccupationString + sJobGradeString + sSectionString
                   + sLeaveSchemeString + sBenefitSchemeString+ sTenureServString
                   + sServiceGradeString + sPayTypeString;
        }
        #endregion

        #region class
        /// <summary>
        /// Plain holder for a code and its description, with no logic beyond the two properties.
        /// </summary>
        public class CODELIST
        {
            string _CODE;
            public string CODE
            {
                get { return _CODE; }
                set { _CODE = value; }
            }

            string _DESC;
            public string DESC
            {
                get { return _DESC; }
                set { _DESC = value; }
            }
        }
        #endregion
    }
}
