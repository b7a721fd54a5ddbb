/*
 * Code-behind for a Web Forms page under the N_EMS master page. It edits the free fields of the
 * employee selected on the master page, in four groups chosen by rdoControlType: description and
 * indicator, numeric and date, code and description, and per-department hourly rates. Page_Load
 * checks the session and reads the setup switches, and on the first request it binds the code
 * dropdowns. Page_PreRender then resolves the employee, picks the starting view and calls LoadData
 * unless an event handler set IsPageRefresh. LoadData sends each group to a Bind method: captions
 * come from LoadFreeField, fields 1 to 20 from LoadFreeFieldMiscData, and fields 21 to 30 from
 * LoadEmpFreeField when freefield30 is "1". The master Save button is wired in Page_Init and leads
 * to SaveFreeField, which posts captions back with the definition IDs kept in hidden fields; the
 * department grid keeps its working table in session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.CodeService;
using System.Data;
using Lorrerex.eSolution.ePayroll.CasualAllowanceService;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{

    public partial class N_EMSFreeField : EPayrollBasePage
    {
        /// <summary>
        /// Employee number of the record being edited. Many methods set it again from the master
        /// page, from the ID textbox when ShowDropdownList is "F" and from the employee dropdown
        /// otherwise, so it always reflects the current request's selection.
        /// </summary>
        private string empID;
        /// <summary>
        /// Employee name; only the textbox mode sets it, so in dropdown mode it stays "" and
        /// PreRender stores "" as SelectedEmpName.
        /// </summary>
        private string empName = "";
        /// <summary>
        /// Service token fetched at the start of every Page_Load. Event handlers and PreRender run
        /// after Page_Load, so every service call in this class gets a token from the same request.
        /// </summary>
        private AccessToken accesstoken;
        /// <summary>
        /// Master page buttons. They are looked up in Page_Load and disabled again in PreRender, so
        /// they stay off whatever an event handler does in between.
        /// </summary>
        private Button btnNew;
        private Button btnDelete;
        /// <summary>
        /// Set to true by handlers that have already loaded data, or that must keep the posted
        /// values on screen. PreRender then skips LoadData. A new page instance is built for each
        /// request, so the flag starts false every time.
        /// </summary>
        private bool IsPageRefresh = false;
        private Lorrerex.PayrollCore.Lib.Library lib = new Lorrerex.PayrollCore.Lib.Library();
        /// <summary>
        /// Raw max_length_freefield setup value. An empty string means no length limit is applied
        /// to the caption boxes.
        /// </summary>
        private string MaxLength = "";
        /// <summary>
        /// "1" switches on fields 21 to 30: loops run to 31 instead of 21, and the per-employee
        /// EmpFreeField path is used. Because the field is static, one value is shared by every
        /// request in the application, and each Page_Load overwrites it with the current setup
        /// value.
        /// </summary>
        public static string freefield30 = string.Empty;
        /// <summary>
        /// Lower-cased casual_batch_mapping setup value. "dep" opens the department-rate view on
        /// first load; any other value removes the fourth control-type option.
        /// </summary>
        private string batchSetupMapping = "";
        /// <summary>
        /// Runs on every request, first load and postback alike. It must finish before the event
        /// handlers, because they depend on accesstoken, freefield30 and the rows it unhides.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            
            // The access code is given to the master page before any other work on this page.
            Master.PageAccess = "200018";

            // Marks this page's entry in the master navigation as active. The cast needs the
            // master to contain an anchor with this ID.
            HtmlAnchor linkfreefield = (HtmlAnchor)Master.FindControl("linkfreefield");
            linkfreefield.Attributes.Add("class", "nav-link active");

            // The token is fetched before the session check; a timed-out session is redirected
            // right after.
            accesstoken = GetAccessToken();

            // Either token missing means the session has expired. Response.Redirect(url) ends the
            // response, so none of the code below runs for such a request.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");


            Lorrerex.WebUtil.LoginToken logintok = Session["LoginToken"] as Lorrerex.WebUtil.LoginToken;
            EPayrollToken epaytok = Session["EPayrollToken"] as EPayrollToken;

            // The master New and Delete buttons stay disabled on this page; PreRender disables
            // them once more after the event handlers have run.
            btnNew = (Button)Master.FindControl("btnNew");
            btnNew.Enabled = false;
            btnDelete = (Button)Master.FindControl("btnDelete");
            btnDelete.Enabled = false;

            // One-time setup on the first request. On later postbacks the dirty-check settings and
            // the bound dropdown items are expected to survive in view state.
            if (!Page.IsPostBack)
            {
                // Turns on the base page's unsaved-changes prompt; the listed control IDs can post
                // back without triggering that prompt.
                CheckForDataChanges = true;
                BypassPromptIds = new string[] { "btnSave", "btnDelete", "btnCancel", "btnNew", "btnActivateRegin", "btnChange" };

                // The two conditions call the same binding. For any country other than these
                // three, the ddlCode lists keep only their markup items.
                if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                    DropdownBind();
                if (EPayrollSession.Country == "MALAYSIA")
                    DropdownBind();
            }
           
            // The three setup parameters are read on every request, postbacks included. They must
            // be loaded before the row unhiding, UserAccess and setMaxLenght below, since all of
            // them size their loops from freefield30.
            Lorrerex.eSolution.ePayroll.Core.BaseAdapter ad = new Lorrerex.eSolution.ePayroll.Core.BaseAdapter();
            MaxLength = ad.LoadSetupParam("max_length_freefield", "ePayroll");
            freefield30 = ad.LoadSetupParam("freefield30", "ePayroll");
            batchSetupMapping = ad.LoadSetupParam("casual_batch_mapping", "ePayroll").ToLower();

            // Hands the 30-field switch to client script through a hidden field.
            hfShowFreeField30.Value = freefield30;
            if(freefield30 == "1")
            {
                // Rows trHideFF30_1 to trHideFF30_30 are shown by removing their inline style.
                // Each of the 30 rows must exist in the multiview, or the null cast result throws
                // on the attribute call.
                for (int i = 1; i < 31; i++)
                {
                    HtmlTableRow tr = (HtmlTableRow)mvFreeField.FindControl("trHideFF30_" + i.ToString());
                    tr.Attributes.Remove("style");
                }
            }

            // Wires the master employee-search button to a fade-in dialog of width 685 that hosts
            // EmployeeSearch.aspx in an iframe.
            JQueryDialog("divEmployeeSearch", Master.btnEmpSearch_Master.ID, "Employee Search", 685, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.None, "IFrameEmpSearch", "../PayrollSetup/EmployeeSearch.aspx");
            LoadValidationDialog(400, false);
            // Locks caption editing for users outside the ADM group. It runs after freefield30 is
            // known, so rows 21 to 30 are covered too.
            UserAccess();

            // An empty value skips the limit. Otherwise Convert.ToInt16 parses it; for example
            // "50" sets MaxLength 50 on all six text-box families. A value of zero or less skips
            // the limit, and text that is not a number, or a number above 32767, throws.
            if (MaxLength != string.Empty && Convert.ToInt16(MaxLength) > 0)
            {
                setMaxLenght(Convert.ToInt16(MaxLength));
            }

        }

        /// <summary>
        /// Returns false after warning a restricted user ("Y") who tries to modify their own
        /// employee record; returns true for unrestricted users and for any other employee.
        /// Master_Save_Click stops saving on false.
        /// </summary>
        protected bool RestrictedUser()
        {
            if (EPayrollSession.sIsResUser == "Y")
            {
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    // The employee is resolved here the same way as everywhere else on the page,
                    // because this runs before SaveFreeField refreshes empID.
                    empID = Master.txtEmpID_Master.Text;
                }
                else
                {
                    empID = Master.ddlEmp_Master.SelectedValue;
                }

                // Both sides are upper-cased, so the match ignores letter case.
                if (EPayrollSession.ProfileEmpNo.ToString().Trim().ToUpper() == empID.ToString().Trim().ToUpper())
                {
                    // Leaving IsPageRefresh false makes PreRender reload the stored values, so the
                    // denied edits are replaced on screen.
                    IsPageRefresh = false;
                    Master.DisableAndEnable(true, "");
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Modify Record is denied by access control.");
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Page method for the employee autocomplete. When the search results are cached in
        /// session, it returns one "EMP_NO - EMP_NAME - SRNO" line per entry, each ended by
        /// Environment.NewLine. For example, entries E001/NAME/5 and E002/NAME/6 give "E001 - NAME
        /// - 5" and "E002 - NAME - 6" on two lines plus a trailing newline. Otherwise it defers to
        /// N_EMS.GetEmployeeForAutoComplete.
        /// </summary>
        [System.Web.Services.WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public static string GetEmployeeSearchID()
        {
            string output = string.Empty;
            string retstr = string.Empty;
            // An empty cached list still takes this branch and returns "", and it does not fall
            // back to the master's lookup.
            if (HttpContext.Current.Session["employeedata_session"] != null)
            {
                List<EmployeeAutoComplete> listdata = (List<EmployeeAutoComplete>)HttpContext.Current.Session["employeedata_session"];
                for (int i = 0; i < listdata.Count; i++)
                {
                    output = ConvertUtil.ConvertObjToStr(listdata[i].EMP_NO + " - " + listdata[i].EMP_NAME + " - " + listdata[i].SRNO.ToString());
                    retstr = retstr + output + Environment.NewLine;
                }
                return retstr;
            }
            else
                return N_EMS.GetEmployeeForAutoComplete();
        }

        /// <summary>
        /// Runs after all postback event handlers. The employee chosen on the master page during
        /// this request is therefore already visible here, and the data shown matches it.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {

            // The two "compulsory" markers beside the value fields are kept only for one
            // customized-company setting; every other setting hides them.
            if (EPayrollSession.Customize_Company != "CHEERS")
            {
                spanValue1Compulsary.Visible = false;
                spanValue2Compulsary.Visible = false;
            }

            // The master buttons are disabled again here because event handlers run between
            // Page_Load and this point.
            btnNew.Enabled = false;
            btnDelete.Enabled = false;
            if (EPayrollSession.ShowDropdownList == "F")
            {
                empID = Master.txtEmpID_Master.Text;
                empName = Master.txtEmpName_Master.Text;
            }
            else
            {
                empID = Master.ddlEmp_Master.SelectedValue;
            }
            // Snapshot of the employee that the page is about to show. SaveFreeField compares it
            // with the employee posted from the master page and refuses to save when they differ.
            hfEmpID.Value = empID;
            if (empID != string.Empty)
            {
                // The master page colours the employee selector by date only when an employee is
                // actually selected.
                Master.SetBackGroundColorForEmpSelectionByDate(empID);
            }
            // Other pages read the selection from these session values. In dropdown mode the name
            // stored is the field's initial "".
            EPayrollSession.SelectedEmpNo = empID;


            EPayrollSession.SelectedEmpName = empName;
            // The code-view marker is hidden by default and shown only for the customized setting
            // below.
            spancode1.Visible = false;

            if (EPayrollSession.Customize_Company == "CHEERS")
            {
                spancode1.Visible = true;
                // A query string of param=emptype_code1 jumps straight to the code-and-description
                // view (radio value "3", view index 2) on every request that carries it.
                // Master_Save_Click removes the parameter so that this jump does not happen again
                // after a save.
                if (Request.QueryString["param"] != null)
                {
                    if (Request.QueryString["param"] == "emptype_code1")
                    {
                        rdoControlType.SelectedValue = "3";
                        ddlCode1.Focus();
                        mvFreeField.ActiveViewIndex = 2;
                    }
                }
            }
            // For this second customized setting the code view is only the starting view. After
            // the first load the user's radio choice is kept.
            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                if (!Page.IsPostBack)
                {
                    rdoControlType.SelectedValue = "3";
                    ddlCode1.Focus();
                    mvFreeField.ActiveViewIndex = 2;
                }
            }

            // With department mapping on, the first load opens view 3 with radio value "4" and
            // fills listDepartment. This block runs after the two above, so on first load it
            // overrides their choice of view.
            if (batchSetupMapping == "dep")
            {
                if (!Page.IsPostBack)
                {
                    mvFreeField.ActiveViewIndex = 3;
                    rdoControlType.SelectedValue = "4";
                    DropdownListDataBind();
                }
            }
            else
            {
                // Without department mapping the fourth radio option is removed. The Count check
                // keeps RemoveAt(3) from throwing on later postbacks, where view state already
                // holds only three items.
                if (rdoControlType.Items.Count == 4)
                    rdoControlType.Items.RemoveAt(3);
            }

            // Handlers that loaded data themselves, or that must keep the posted input, have set
            // IsPageRefresh. Without this check their work would be overwritten by a second load.
            if (!IsPageRefresh)
            {
                LoadData();
            }
            // Called last, so that the values just bound do not count as unsaved user changes.
            SetDirtyOff();
        }

        /// <summary>
        /// Applies one MaxLength to the six text-box families of every row, from 1 to 20, or to 30
        /// when freefield30 is "1". Every one of these controls must exist in the multiview, or the
        /// null cast result throws on the assignment.
        /// </summary>
        protected void setMaxLenght(int maxlength)
        {
            string num;
            TextBox txt = null;
            TextBox txt1 = null;
            TextBox txt2 = null;
            TextBox txt3 = null;
            TextBox txt4 = null;
            TextBox txt5 = null;
            for (int i = 1; i < ((freefield30 == "1") ? 31 : 21); i++)
            {
                num = Convert.ToString(i);
                txt = (TextBox)mvFreeField.FindControl("txtFreeFiledDesc" + i);
                txt.MaxLength = maxlength;

                txt1 = (TextBox)mvFreeField.FindControl("txtFFDescValue" + i);
                txt1.MaxLength = maxlength;
                txt2 = (TextBox)mvFreeField.FindControl("txtFFIndi" + i);
                txt2.MaxLength = maxlength;
                txt3 = (TextBox)mvFreeField.FindControl("txtFFNum" + i);
                txt3.MaxLength = maxlength;
                txt4 = (TextBox)mvFreeField.FindControl("txtFFDate" + i);
                txt4.MaxLength = maxlength;
                txt5 = (TextBox)mvFreeField.FindControl("txtFFCode" + i);
                txt5.MaxLength = maxlength;
            }
        }

        /// <summary>
        /// Binds every ddlCode list to the active codes of category "FFC". Each list gets the same
        /// table with a display column "description [code]" sorted by description; for example code
        /// "A1" with description "Grade" shows "Grade [A1]". A blank item is then inserted at index
        /// 0. When the category has no rows, nothing is bound or inserted.
        /// </summary>
        private void LoadCodeAndBindDropDown()
        {
            Code code = new Code();
            code.IsActive = 1;
            code.Category.Code = "FFC";
            CodeBALClient clientcd = new CodeBALClient();
            DataTable dtCode = clientcd.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];
            DropDownList d1 = null;
            if (dtCode.Rows.Count > 0)
            {
                string num;
                DataColumn dc = dtCode.Columns.Add("DESC_CODE");
                // DataColumn expression built from column positions, not names: column 1 is taken
                // as the description and column 0 as the code, so the service's column order
                // matters.
                dc.Expression = dtCode.Columns[1].ColumnName + "+' ['+" + dtCode.Columns[0].ColumnName + "+']'";
                // A DataTable used as a data source binds through its DefaultView, so this sort
                // sets the order of the dropdown items.
                dtCode.DefaultView.Sort = dtCode.Columns[1].ColumnName + " ASC";
                int length = (freefield30 == "1") ? 31 : 21;
                for (int i = 1; i < length; i++)
                {
                    num = Convert.ToString(i);
                    d1 = (DropDownList)mvFreeField.FindControl("ddlCode" + num);
                    d1.DataSource = dtCode;
                    d1.DataBind();
                    d1.Items.Insert(0, new ListItem("", ""));
                }
            }
        }

        /// <summary>
        /// Shared loader for PreRender and the reload handlers. Rows 21 to 30 are cleared first, so
        /// that a group with no stored per-employee value shows blanks, not the previous employee's
        /// data. The radio index then picks the group; index 3, and -1 when nothing is selected,
        /// both load the department grid.
        /// </summary>
        public void LoadData()
        {
            ClearRowValues();
            if (rdoControlType.SelectedIndex == 0)
            {
                BindFreeFieldDescriptionAndIndicator();
            }
            else if (rdoControlType.SelectedIndex == 1)
            {
                BindFreeFieldNumericAndDate();
            }
            else if (rdoControlType.SelectedIndex == 2)
            {
                BindFreeFieldCodeAndDesc();
            }
            else
            {
                BindDepartment();
            }
        }

        /// <summary>
        /// Reloads on the master's load-employee postback, and sets IsPageRefresh so that PreRender
        /// does not load the same data a second time.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            IsPageRefresh = true;
            LoadData();
        }
        /// <summary>
        /// Fills the description/indicator view. Caption lines are mapped as 1 = descriptions 1-10,
        /// 3 = indicator captions 1-10, 5 = descriptions 11-20 (and 21-30), 7 = indicators 11-20
        /// (and 21-30). The definition IDs go into hidden fields for SaveFreeField. Values for
        /// fields 1-20 come from the misc record's CHAR and BOOLEAN columns, and values for 21-30
        /// from the per-employee free-field rows.
        /// </summary>
        protected void BindFreeFieldDescriptionAndIndicator()
        {
            if (EPayrollSession.ShowDropdownList == "F")
            {
                empID = Master.txtEmpID_Master.Text;
                empName = Master.txtEmpName_Master.Text;
            }
            else
            {
                empID = Master.ddlEmp_Master.SelectedValue;
            }



            EmployeeBALClient clientemp = new EmployeeBALClient();
            List<FreeField> lstFF = new List<FreeField>();
            List<FreeField> lstfreefldName = new List<FreeField>();
            Employee e1 = new Employee();
            EmployeeMisc misc = new EmployeeMisc();
            List<EmpFreeField> lstEmpFF = new List<EmpFreeField>();
            bool isEmployeeIsTrue = false;
            DataTable dt = new DataTable();
            List<FreeField> lstFFCheck = new List<FreeField>();
            FreeField lfCheck = new FreeField();
            lfCheck.Line = 1.0;
            lstFF.Add(lfCheck);
            lfCheck = new FreeField();
            lfCheck.Line = 3.0;
            lstFF.Add(lfCheck);
            isEmployeeIsTrue = true;
            lfCheck = new FreeField();
            lfCheck.Line = 5.0;
            lstFF.Add(lfCheck);
            lfCheck = new FreeField();
            lfCheck.Line = 7.0;
            lstFF.Add(lfCheck);
            // This view always asks for 20 fields, while the numeric and code views ask for 20
            // only when the second display option is chosen.
            e1.EmpMisc.Display_count = 20;
            lstfreefldName = clientemp.LoadFreeField(lstFF, isEmployeeIsTrue, accesstoken);
            e1.EmpMisc.IsDescAndIndicator = true;
            e1.EmpMisc.IsCodeAndDescription = false;
            e1.No = empID;
            misc = clientemp.LoadFreeFieldMiscData(e1, accesstoken);
            // In 30-field mode, exactly two definitions, FIELD21 and FIELD30, must come back. When
            // either is missing, or one comes back twice, the error is shown,
            // hfValidateFreeField30 is set to "False" for Master_Save_Click, the group switch is
            // disabled, and the method returns before filling any control.
            if (freefield30 == "1")
            {
                lstEmpFF = clientemp.LoadEmpFreeField(e1, accesstoken);
                List<FreeField> lst = lstfreefldName.Where(x => x.CTlfield == "FIELD21" || x.CTlfield == "FIELD30").ToList();
                
                if (lst.Count != 2)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Not found 21 to 30 free fields in EMS Free Field table." +
                                                            "Please run the script to add free fields!");
                    hfValidateFreeField30.Value = "False";
                    rdoControlType.Enabled = false;
                    return;
                }
            }

            if (lstfreefldName.Count > 0)
            {
                // Once a line returns any rows, it must return at least ten, because indexes 0 to
                // 9 are read directly and a shorter list throws ArgumentOutOfRangeException. The
                // list order decides which caption lands in which numbered box.
                lstFFCheck = lstfreefldName.FindAll(x => x.Line == 1.0);
                if (lstFFCheck.Count > 0)
                {
                    txtFreeFiledDesc1.Text = lstFFCheck[0].Caption;
                    txtFreeFiledDesc2.Text = lstFFCheck[1].Caption;
                    txtFreeFiledDesc3.Text = lstFFCheck[2].Caption;
                    txtFreeFiledDesc4.Text = lstFFCheck[3].Caption;
                    txtFreeFiledDesc5.Text = lstFFCheck[4].Caption;
                    txtFreeFiledDesc6.Text = lstFFCheck[5].Caption;
                    txtFreeFiledDesc7.Text = lstFFCheck[6].Caption;
                    txtFreeFiledDesc8.Text = lstFFCheck[7].Caption;
                    txtFreeFiledDesc9.Text = lstFFCheck[8].Caption;
                    txtFreeFiledDesc10.Text = lstFFCheck[9].Caption;
                    // Hidden fields keep each definition's ID across the postback. SaveFreeField
                    // converts them back with Convert.ToInt32 and pairs them with the edited
                    // captions.
                    hfFFDescId1.Value = lstFFCheck[0].ID.ToString();
                    hfFFDescId2.Value = lstFFCheck[1].ID.ToString();
                    hfFFDescId3.Value = lstFFCheck[2].ID.ToString();
                    hfFFDescId4.Value = lstFFCheck[3].ID.ToString();
                    hfFFDescId5.Value = lstFFCheck[4].ID.ToString();
                    hfFFDescId6.Value = lstFFCheck[5].ID.ToString();
                    hfFFDescId7.Value = lstFFCheck[6].ID.ToString();
                    hfFFDescId8.Value = lstFFCheck[7].ID.ToString();
                    hfFFDescId9.Value = lstFFCheck[8].ID.ToString();
                    hfFFDescId10.Value = lstFFCheck[9].ID.ToString();
                }

                lstFFCheck = lstfreefldName.FindAll(x => x.Line == 3.0);
                if (lstFFCheck.Count > 0)
                {
                    txtFFIndi1.Text = lstFFCheck[0].Caption;
                    txtFFIndi2.Text = lstFFCheck[1].Caption;
                    txtFFIndi3.Text = lstFFCheck[2].Caption;
                    txtFFIndi4.Text = lstFFCheck[3].Caption;
                    txtFFIndi5.Text = lstFFCheck[4].Caption;
                    txtFFIndi6.Text = lstFFCheck[5].Caption;
                    txtFFIndi7.Text = lstFFCheck[6].Caption;
                    txtFFIndi8.Text = lstFFCheck[7].Caption;
                    txtFFIndi9.Text = lstFFCheck[8].Caption;
                    txtFFIndi10.Text = lstFFCheck[9].Caption;

                    hfFFCheckId1.Value = lstFFCheck[0].ID.ToString();
                    hfFFCheckId2.Value = lstFFCheck[1].ID.ToString();
                    hfFFCheckId3.Value = lstFFCheck[2].ID.ToString();
                    hfFFCheckId4.Value = lstFFCheck[3].ID.ToString();
                    hfFFCheckId5.Value = lstFFCheck[4].ID.ToString();
                    hfFFCheckId6.Value = lstFFCheck[5].ID.ToString();
                    hfFFCheckId7.Value = lstFFCheck[6].ID.ToString();
                    hfFFCheckId8.Value = lstFFCheck[7].ID.ToString();
                    hfFFCheckId9.Value = lstFFCheck[8].ID.ToString();
                    hfFFCheckId10.Value = lstFFCheck[9].ID.ToString();
                }

                lstFFCheck = lstfreefldName.FindAll(x => x.Line == 5.0);
                if (lstFFCheck.Count > 0)
                {
                    txtFreeFiledDesc11.Text = lstFFCheck[0].Caption;
                    txtFreeFiledDesc12.Text = lstFFCheck[1].Caption;
                    txtFreeFiledDesc13.Text = lstFFCheck[2].Caption;
                    txtFreeFiledDesc14.Text = lstFFCheck[3].Caption;
                    txtFreeFiledDesc15.Text = lstFFCheck[4].Caption;
                    txtFreeFiledDesc16.Text = lstFFCheck[5].Caption;
                    txtFreeFiledDesc17.Text = lstFFCheck[6].Caption;
                    txtFreeFiledDesc18.Text = lstFFCheck[7].Caption;
                    txtFreeFiledDesc19.Text = lstFFCheck[8].Caption;
                    txtFreeFiledDesc20.Text = lstFFCheck[9].Caption;
                    hfFFDescId11.Value = lstFFCheck[0].ID.ToString();
                    hfFFDescId12.Value = lstFFCheck[1].ID.ToString();
                    hfFFDescId13.Value = lstFFCheck[2].ID.ToString();
                    hfFFDescId14.Value = lstFFCheck[3].ID.ToString();
                    hfFFDescId15.Value = lstFFCheck[4].ID.ToString();
                    hfFFDescId16.Value = lstFFCheck[5].ID.ToString();
                    hfFFDescId17.Value = lstFFCheck[6].ID.ToString();
                    hfFFDescId18.Value = lstFFCheck[7].ID.ToString();
                    hfFFDescId19.Value = lstFFCheck[8].ID.ToString();
                    hfFFDescId20.Value = lstFFCheck[9].ID.ToString();

                    if (lstFFCheck.Count > 10)
                    {
                        txtFreeFiledDesc21.Text = lstFFCheck[10].Caption;
                        txtFreeFiledDesc22.Text = lstFFCheck[11].Caption;
                        txtFreeFiledDesc23.Text = lstFFCheck[12].Caption;
                        txtFreeFiledDesc24.Text = lstFFCheck[13].Caption;
                        txtFreeFiledDesc25.Text = lstFFCheck[14].Caption;
                        txtFreeFiledDesc26.Text = lstFFCheck[15].Caption;
                        txtFreeFiledDesc27.Text = lstFFCheck[16].Caption;
                        txtFreeFiledDesc28.Text = lstFFCheck[17].Caption;
                        txtFreeFiledDesc29.Text = lstFFCheck[18].Caption;
                        txtFreeFiledDesc30.Text = lstFFCheck[19].Caption;

                        hfFFDescId21.Value = lstFFCheck[10].ID.ToString();
                        hfFFDescId22.Value = lstFFCheck[11].ID.ToString();
                        hfFFDescId23.Value = lstFFCheck[12].ID.ToString();
                        hfFFDescId24.Value = lstFFCheck[13].ID.ToString();
                        hfFFDescId25.Value = lstFFCheck[14].ID.ToString();
                        hfFFDescId26.Value = lstFFCheck[15].ID.ToString();
                        hfFFDescId27.Value = lstFFCheck[16].ID.ToString();
                        hfFFDescId28.Value = lstFFCheck[17].ID.ToString();
                        hfFFDescId29.Value = lstFFCheck[18].ID.ToString();
                        hfFFDescId30.Value = lstFFCheck[19].ID.ToString();
                    }
                }

                lstFFCheck = lstfreefldName.FindAll(x => x.Line == 7.0);
                if (lstFFCheck.Count > 0)
                {
                    txtFFIndi11.Text = lstFFCheck[0].Caption;
                    txtFFIndi12.Text = lstFFCheck[1].Caption;
                    txtFFIndi13.Text = lstFFCheck[2].Caption;
                    txtFFIndi14.Text = lstFFCheck[3].Caption;
                    txtFFIndi15.Text = lstFFCheck[4].Caption;
                    txtFFIndi16.Text = lstFFCheck[5].Caption;
                    txtFFIndi17.Text = lstFFCheck[6].Caption;
                    txtFFIndi18.Text = lstFFCheck[7].Caption;
                    txtFFIndi19.Text = lstFFCheck[8].Caption;
                    txtFFIndi20.Text = lstFFCheck[9].Caption;
                    hfFFCheckId11.Value = lstFFCheck[0].ID.ToString();
                    hfFFCheckId12.Value = lstFFCheck[1].ID.ToString();
                    hfFFCheckId13.Value = lstFFCheck[2].ID.ToString();
                    hfFFCheckId14.Value = lstFFCheck[3].ID.ToString();
                    hfFFCheckId15.Value = lstFFCheck[4].ID.ToString();
                    hfFFCheckId16.Value = lstFFCheck[5].ID.ToString();
                    hfFFCheckId17.Value = lstFFCheck[6].ID.ToString();
                    hfFFCheckId18.Value = lstFFCheck[7].ID.ToString();
                    hfFFCheckId19.Value = lstFFCheck[8].ID.ToString();
                    hfFFCheckId20.Value = lstFFCheck[9].ID.ToString();

                    if (lstFFCheck.Count > 10)
                    {
                        txtFFIndi21.Text = lstFFCheck[10].Caption;
                        txtFFIndi22.Text = lstFFCheck[11].Caption;
                        txtFFIndi23.Text = lstFFCheck[12].Caption;
                        txtFFIndi24.Text = lstFFCheck[13].Caption;
                        txtFFIndi25.Text = lstFFCheck[14].Caption;
                        txtFFIndi26.Text = lstFFCheck[15].Caption;
                        txtFFIndi27.Text = lstFFCheck[16].Caption;
                        txtFFIndi28.Text = lstFFCheck[17].Caption;
                        txtFFIndi29.Text = lstFFCheck[18].Caption;
                        txtFFIndi30.Text = lstFFCheck[19].Caption;

                        hfFFCheckId21.Value = lstFFCheck[10].ID.ToString();
                        hfFFCheckId22.Value = lstFFCheck[11].ID.ToString();
                        hfFFCheckId23.Value = lstFFCheck[12].ID.ToString();
                        hfFFCheckId24.Value = lstFFCheck[13].ID.ToString();
                        hfFFCheckId25.Value = lstFFCheck[14].ID.ToString();
                        hfFFCheckId26.Value = lstFFCheck[15].ID.ToString();
                        hfFFCheckId27.Value = lstFFCheck[16].ID.ToString();
                        hfFFCheckId28.Value = lstFFCheck[17].ID.ToString();
                        hfFFCheckId29.Value = lstFFCheck[18].ID.ToString();
                        hfFFCheckId30.Value = lstFFCheck[19].ID.ToString();
                    }
                }


            }
            // A null misc record leaves fields 1-20 as they were; ClearRowValues does not touch
            // them.
            if (misc != null)
            {
                txtFFDescValue1.Text = misc.CHAR1;
                txtFFDescValue2.Text = misc.CHAR2;
                txtFFDescValue3.Text = misc.CHAR3;
                txtFFDescValue4.Text = misc.CHAR4;
                txtFFDescValue5.Text = misc.CHAR5;
                txtFFDescValue6.Text = misc.CHAR6;
                txtFFDescValue7.Text = misc.CHAR7;
                txtFFDescValue8.Text = misc.CHAR8;
                txtFFDescValue9.Text = misc.CHAR9;
                txtFFDescValue10.Text = misc.CHAR10;
                // Only "T" checks a box. "F", null or any other value leaves it unchecked, which
                // matches the "T"/"F" that SaveFreeField writes.
                chkIndicator1.Checked = misc.BOOLEAN1 == "T" ? true : false;
                chkIndicator2.Checked = misc.BOOLEAN2 == "T" ? true : false;
                chkIndicator3.Checked = misc.BOOLEAN3 == "T" ? true : false;
                chkIndicator4.Checked = misc.BOOLEAN4 == "T" ? true : false;
                chkIndicator5.Checked = misc.BOOLEAN5 == "T" ? true : false;
                chkIndicator6.Checked = misc.BOOLEAN6 == "T" ? true : false;
                chkIndicator7.Checked = misc.BOOLEAN7 == "T" ? true : false;
                chkIndicator8.Checked = misc.BOOLEAN8 == "T" ? true : false;
                chkIndicator9.Checked = misc.BOOLEAN9 == "T" ? true : false;
                chkIndicator10.Checked = misc.BOOLEAN10 == "T" ? true : false;

                txtFFDescValue11.Text = misc.CHAR11;
                txtFFDescValue12.Text = misc.CHAR12;
                txtFFDescValue13.Text = misc.CHAR13;
                txtFFDescValue14.Text = misc.CHAR14;
                txtFFDescValue15.Text = misc.CHAR15;
                txtFFDescValue16.Text = misc.CHAR16;
                txtFFDescValue17.Text = misc.CHAR17;
                txtFFDescValue18.Text = misc.CHAR18;
                txtFFDescValue19.Text = misc.CHAR19;
                txtFFDescValue20.Text = misc.CHAR20;
                chkIndicator11.Checked = misc.BOOLEAN11 == "T" ? true : false;
                chkIndicator12.Checked = misc.BOOLEAN12 == "T" ? true : false;
                chkIndicator13.Checked = misc.BOOLEAN13 == "T" ? true : false;
                chkIndicator14.Checked = misc.BOOLEAN14 == "T" ? true : false;
                chkIndicator15.Checked = misc.BOOLEAN15 == "T" ? true : false;
                chkIndicator16.Checked = misc.BOOLEAN16 == "T" ? true : false;
                chkIndicator17.Checked = misc.BOOLEAN17 == "T" ? true : false;
                chkIndicator18.Checked = misc.BOOLEAN18 == "T" ? true : false;
                chkIndicator19.Checked = misc.BOOLEAN19 == "T" ? true : false;
                chkIndicator20.Checked = misc.BOOLEAN20 == "T" ? true : false;
            }


            // The list is non-empty only in 30-field mode, so fields 21-30 are filled only there.
            if (lstEmpFF.Count > 0)
            {
                List<EmpFreeField> lstFreeFFDesc = new List<EmpFreeField>();
                List<EmpFreeField> lstFreeFieldIndicator = new List<EmpFreeField>();
                // Only rows with a non-empty description, and rows whose indicator is anything but
                // "F", are applied. The rest keep the blanks set by ClearRowValues.
                lstFreeFFDesc = lstEmpFF.Where(x => x.FFDesc != "").ToList();
                lstFreeFieldIndicator = lstEmpFF.Where(x => x.FFIndicator != "F").ToList();
                if (lstFreeFFDesc.Count > 0)
                {
                    for (int i = 0; i < lstFreeFFDesc.Count; i++)
                    {
                        // The last two characters of the control field name choose the row; for
                        // example "FIELD23" gives "23", which selects txtFFDescValue23. This
                        // relies on two-digit field numbers, since a one-digit name would yield a
                        // letter and a digit and find no control.
                        string fieldID = lstFreeFFDesc[i].CtlField.Trim();
                        string id = fieldID.Substring(fieldID.Length - 2);
                        TextBox txt = (TextBox)mvFreeField.FindControl("txtFFDescValue" + id);
                        txt.Text = lstFreeFFDesc[i].FFDesc;

                    }
                }
                if (lstFreeFieldIndicator.Count > 0)
                {
                    for (int i = 0; i < lstFreeFieldIndicator.Count; i++)
                    {
                        string fieldID = lstFreeFieldIndicator[i].CtlField.Trim();
                        string id = fieldID.Substring(fieldID.Length - 2);
                        CheckBox chk = (CheckBox)mvFreeField.FindControl("chkIndicator" + id);
                        // A non-"F" indicator only checks the box when it is exactly "T"; other
                        // values leave it unchecked.
                        chk.Checked = lstFreeFieldIndicator[i].FFIndicator == "T" ? true : false;

                    }
                }


            }



        }
        /// <summary>
        /// Fills the numeric/date view. Caption lines are mapped as 2 = numeric captions 1-10, 4 =
        /// date captions 1-10, 6 = numeric 11-20 (and 21-30), 8 = date 11-20 (and 21-30). The same
        /// ten-row and twenty-row reading rules apply as for descriptions. Values for 1-20 come
        /// from the NUMERIC and DATE columns of the misc record, and values for 21-30 from the
        /// per-employee rows in 30-field mode.
        /// </summary>
        protected void BindFreeFieldNumericAndDate()
        {
            EmployeeBALClient clientemp = new EmployeeBALClient();
            List<FreeField> lstFF = new List<FreeField>();
            List<FreeField> lstFFCheck = new List<FreeField>();
            bool isEmployeeIsTrue = false;
            DataTable dt = new DataTable();
            List<FreeField> lstfreefldName = new List<FreeField>();
            FreeField lfCheck = new FreeField();
            lfCheck.Line = 2.0;
            lstFF.Add(lfCheck);
            lfCheck = new FreeField();
            lfCheck.Line = 4.0;
            lstFF.Add(lfCheck);
            isEmployeeIsTrue = true;
            lfCheck = new FreeField();
            lfCheck.Line = 6.0;
            lstFF.Add(lfCheck);
            lfCheck = new FreeField();
            lfCheck.Line = 8.0;
            lstFF.Add(lfCheck);
            // Unlike the description view, this group does not check that fields 21 to 30 are
            // defined before filling the controls.
            lstfreefldName = clientemp.LoadFreeField(lstFF, isEmployeeIsTrue, accesstoken);
            if (lstfreefldName.Count > 0)
            {
                lstFFCheck = lstfreefldName.FindAll(x => x.Line == 2.0);
                if (lstFFCheck.Count > 0)
                {
                    txtFFNum1.Text = lstFFCheck[0].Caption;
                    txtFFNum2.Text = lstFFCheck[1].Caption;
                    txtFFNum3.Text = lstFFCheck[2].Caption;
                    txtFFNum4.Text = lstFFCheck[3].Caption;
                    txtFFNum5.Text = lstFFCheck[4].Caption;
                    txtFFNum6.Text = lstFFCheck[5].Caption;
                    txtFFNum7.Text = lstFFCheck[6].Caption;
                    txtFFNum8.Text = lstFFCheck[7].Caption;
                    txtFFNum9.Text = lstFFCheck[8].Caption;
                    txtFFNum10.Text = lstFFCheck[9].Caption;
                    hfFFNum1.Value = lstFFCheck[0].ID.ToString();
                    hfFFNum2.Value = lstFFCheck[1].ID.ToString();
                    hfFFNum3.Value = lstFFCheck[2].ID.ToString();
                    hfFFNum4.Value = lstFFCheck[3].ID.ToString();
                    hfFFNum5.Value = lstFFCheck[4].ID.ToString();
                    hfFFNum6.Value = lstFFCheck[5].ID.ToString();
                    hfFFNum7.Value = lstFFCheck[6].ID.ToString();
                    hfFFNum8.Value = lstFFCheck[7].ID.ToString();
                    hfFFNum9.Value = lstFFCheck[8].ID.ToString();
                    hfFFNum10.Value = lstFFCheck[9].ID.ToString();
                }

                lstFFCheck = lstfreefldName.FindAll(x => x.Line == 4.0);
                if (lstFFCheck.Count > 0)
                {
                    txtFFDate1.Text = lstFFCheck[0].Caption;
                    txtFFDate2.Text = lstFFCheck[1].Caption;
                    txtFFDate3.Text = lstFFCheck[2].Caption;
                    txtFFDate4.Text = lstFFCheck[3].Caption;
                    txtFFDate5.Text = lstFFCheck[4].Caption;
                    txtFFDate6.Text = lstFFCheck[5].Caption;
                    txtFFDate7.Text = lstFFCheck[6].Caption;
                    txtFFDate8.Text = lstFFCheck[7].Caption;
                    txtFFDate9.Text = lstFFCheck[8].Caption;
                    txtFFDate10.Text = lstFFCheck[9].Caption;
                    hfFFDateId1.Value = lstFFCheck[0].ID.ToString();
                    hfFFDateId2.Value = lstFFCheck[1].ID.ToString();
                    hfFFDateId3.Value = lstFFCheck[2].ID.ToString();
                    hfFFDateId4.Value = lstFFCheck[3].ID.ToString();
                    hfFFDateId5.Value = lstFFCheck[4].ID.ToString();
                    hfFFDateId6.Value = lstFFCheck[5].ID.ToString();
                    hfFFDateId7.Value = lstFFCheck[6].ID.ToString();
                    hfFFDateId8.Value = lstFFCheck[7].ID.ToString();
                    hfFFDateId9.Value = lstFFCheck[8].ID.ToString();
                    hfFFDateId10.Value = lstFFCheck[9].ID.ToString();
                }

                lstFFCheck = lstfreefldName.FindAll(x => x.Line == 6.0);
                if (lstFFCheck.Count > 0)
                {
                    txtFFNum11.Text = lstFFCheck[0].Caption;
                    txtFFNum12.Text = lstFFCheck[1].Caption;
                    txtFFNum13.Text = lstFFCheck[2].Caption;
                    txtFFNum14.Text = lstFFCheck[3].Caption;
                    txtFFNum15.Text = lstFFCheck[4].Caption;
                    txtFFNum16.Text = lstFFCheck[5].Caption;
                    txtFFNum17.Text = lstFFCheck[6].Caption;
                    txtFFNum18.Text = lstFFCheck[7].Caption;
                    txtFFNum19.Text = lstFFCheck[8].Caption;
                    txtFFNum20.Text = lstFFCheck[9].Caption;
                    hfFFNum11.Value = lstFFCheck[0].ID.ToString();
                    hfFFNum12.Value = lstFFCheck[1].ID.ToString();
                    hfFFNum13.Value = lstFFCheck[2].ID.ToString();
                    hfFFNum14.Value = lstFFCheck[3].ID.ToString();
                    hfFFNum15.Value = lstFFCheck[4].ID.ToString();
                    hfFFNum16.Value = lstFFCheck[5].ID.ToString();
                    hfFFNum17.Value = lstFFCheck[6].ID.ToString();
                    hfFFNum18.Value = lstFFCheck[7].ID.ToString();
                    hfFFNum19.Value = lstFFCheck[8].ID.ToString();
                    hfFFNum20.Value = lstFFCheck[9].ID.ToString();
                    if (lstFFCheck.Count > 10)
                    {
                        txtFFNum21.Text = lstFFCheck[10].Caption;
                        txtFFNum22.Text = lstFFCheck[11].Caption;
                        txtFFNum23.Text = lstFFCheck[12].Caption;
                        txtFFNum24.Text = lstFFCheck[13].Caption;
                        txtFFNum25.Text = lstFFCheck[14].Caption;
                        txtFFNum26.Text = lstFFCheck[15].Caption;
                        txtFFNum27.Text = lstFFCheck[16].Caption;
                        txtFFNum28.Text = lstFFCheck[17].Caption;
                        txtFFNum29.Text = lstFFCheck[18].Caption;
                        txtFFNum30.Text = lstFFCheck[19].Caption;
                        hfFFNum21.Value = lstFFCheck[10].ID.ToString();
                        hfFFNum22.Value = lstFFCheck[11].ID.ToString();
                        hfFFNum23.Value = lstFFCheck[12].ID.ToString();
                        hfFFNum24.Value = lstFFCheck[13].ID.ToString();
                        hfFFNum25.Value = lstFFCheck[14].ID.ToString();
                        hfFFNum26.Value = lstFFCheck[15].ID.ToString();
                        hfFFNum27.Value = lstFFCheck[16].ID.ToString();
                        hfFFNum28.Value = lstFFCheck[17].ID.ToString();
                        hfFFNum29.Value = lstFFCheck[18].ID.ToString();
                        hfFFNum30.Value = lstFFCheck[19].ID.ToString();
                    }
                }

                lstFFCheck = lstfreefldName.FindAll(x => x.Line == 8.0);
                if (lstFFCheck.Count > 0)
                {
                    txtFFDate11.Text = lstFFCheck[0].Caption;
                    txtFFDate12.Text = lstFFCheck[1].Caption;
                    txtFFDate13.Text = lstFFCheck[2].Caption;
                    txtFFDate14.Text = lstFFCheck[3].Caption;
                    txtFFDate15.Text = lstFFCheck[4].Caption;
                    txtFFDate16.Text = lstFFCheck[5].Caption;
                    txtFFDate17.Text = lstFFCheck[6].Caption;
                    txtFFDate18.Text = lstFFCheck[7].Caption;
                    txtFFDate19.Text = lstFFCheck[8].Caption;
                    txtFFDate20.Text = lstFFCheck[9].Caption;
                    hfFFDateId11.Value = lstFFCheck[0].ID.ToString();
                    hfFFDateId12.Value = lstFFCheck[1].ID.ToString();
                    hfFFDateId13.Value = lstFFCheck[2].ID.ToString();
                    hfFFDateId14.Value = lstFFCheck[3].ID.ToString();
                    hfFFDateId15.Value = lstFFCheck[4].ID.ToString();
                    hfFFDateId16.Value = lstFFCheck[5].ID.ToString();
                    hfFFDateId17.Value = lstFFCheck[6].ID.ToString();
                    hfFFDateId18.Value = lstFFCheck[7].ID.ToString();
                    hfFFDateId19.Value = lstFFCheck[8].ID.ToString();
                    hfFFDateId20.Value = lstFFCheck[9].ID.ToString();
                    if (lstFFCheck.Count > 10)
                    {
                        txtFFDate21.Text = lstFFCheck[10].Caption;
                        txtFFDate22.Text = lstFFCheck[11].Caption;
                        txtFFDate23.Text = lstFFCheck[12].Caption;
                        txtFFDate24.Text = lstFFCheck[13].Caption;
                        txtFFDate25.Text = lstFFCheck[14].Caption;
                        txtFFDate26.Text = lstFFCheck[15].Caption;
                        txtFFDate27.Text = lstFFCheck[16].Caption;
                        txtFFDate28.Text = lstFFCheck[17].Caption;
                        txtFFDate29.Text = lstFFCheck[18].Caption;
                        txtFFDate30.Text = lstFFCheck[19].Caption;
                        hfFFDateId21.Value = lstFFCheck[10].ID.ToString();
                        hfFFDateId22.Value = lstFFCheck[11].ID.ToString();
                        hfFFDateId23.Value = lstFFCheck[12].ID.ToString();
                        hfFFDateId24.Value = lstFFCheck[13].ID.ToString();
                        hfFFDateId25.Value = lstFFCheck[14].ID.ToString();
                        hfFFDateId26.Value = lstFFCheck[15].ID.ToString();
                        hfFFDateId27.Value = lstFFCheck[16].ID.ToString();
                        hfFFDateId28.Value = lstFFCheck[17].ID.ToString();
                        hfFFDateId29.Value = lstFFCheck[18].ID.ToString();
                        hfFFDateId30.Value = lstFFCheck[19].ID.ToString();
                    }
                }
            }

            Employee emp = new Employee();
            EmployeeMisc misc = new EmployeeMisc();
            List<EmpFreeField> lstEmpFF = new List<EmpFreeField>();


            // The employee is resolved here, after the captions, because only the value lookup
            // below needs it.
            if (EPayrollSession.ShowDropdownList == "F")
            {
                empID = Master.txtEmpID_Master.Text;
                empName = Master.txtEmpName_Master.Text;
            }
            else
            {
                empID = Master.ddlEmp_Master.SelectedValue;
            }

            // Display_count is set to 20 only when the second display option is chosen; otherwise
            // it keeps the EmployeeMisc default.
            if (rdoNumberofDisplay.SelectedIndex == 1)
            {
                emp.EmpMisc.Display_count = 20;
            }
            emp.EmpMisc.IsDescAndIndicator = false;
            emp.EmpMisc.IsCodeAndDescription = false;
            emp.No = empID;
            misc = clientemp.LoadFreeFieldMiscData(emp, accesstoken);
            if (freefield30 == "1")
            {
                lstEmpFF = clientemp.LoadEmpFreeField(emp, accesstoken);
            }
           

            if (misc != null)
            {
                // The value's string form is shown as is; only an empty string form leaves the box
                // blank.
                txtNumeric1.Text = string.IsNullOrEmpty(misc.NUMERIC1.ToString()) ? "" : misc.NUMERIC1.ToString();
                txtNumeric2.Text = string.IsNullOrEmpty(misc.NUMERIC2.ToString()) ? "" : misc.NUMERIC2.ToString();
                txtNumeric3.Text = string.IsNullOrEmpty(misc.NUMERIC3.ToString()) ? "" : misc.NUMERIC3.ToString();
                txtNumeric4.Text = string.IsNullOrEmpty(misc.NUMERIC4.ToString()) ? "" : misc.NUMERIC4.ToString();
                txtNumeric5.Text = string.IsNullOrEmpty(misc.NUMERIC5.ToString()) ? "" : misc.NUMERIC5.ToString();
                txtNumeric6.Text = string.IsNullOrEmpty(misc.NUMERIC6.ToString()) ? "" : misc.NUMERIC6.ToString();
                txtNumeric7.Text = string.IsNullOrEmpty(misc.NUMERIC7.ToString()) ? "" : misc.NUMERIC7.ToString();
                txtNumeric8.Text = string.IsNullOrEmpty(misc.NUMERIC8.ToString()) ? "" : misc.NUMERIC8.ToString();
                txtNumeric9.Text = string.IsNullOrEmpty(misc.NUMERIC9.ToString()) ? "" : misc.NUMERIC9.ToString();
                txtNumeric10.Text = string.IsNullOrEmpty(misc.NUMERIC10.ToString()) ? "" : misc.NUMERIC10.ToString();
                // A date shows blank in two cases: when it is the default DateTime, which
                // SaveFreeField writes for an empty box, or when its short-date text reads
                // "01/01/1900". Any other date shows in the current culture's short-date format.
                dtpDate1.Text = misc.DATE1 == new DateTime() ? "" : Convert.ToDateTime(misc.DATE1).ToShortDateString() == "01/01/1900" ? "" : Convert.ToDateTime(misc.DATE1).ToShortDateString();
                dtpDate2.Text = misc.DATE2 == new DateTime() ? "" : Convert.ToDateTime(misc.DATE2).ToShortDateString() == "01/01/1900" ? "" : Convert.ToDateTime(misc.DATE2).ToShortDateString();
                dtpDate3.Text = misc.DATE3 == new DateTime() ? "" : Convert.ToDateTime(misc.DATE3).ToShortDateString() == "01/01/1900" ? "" : Convert.ToDateTime(misc.DATE3).ToShortDateString();
                dtpDate4.Text = misc.DATE4 == new DateTime() ? "" : Convert.ToDateTime(misc.DATE4).ToShortDateString() == "01/01/1900" ? "" : Convert.ToDateTime(misc.DATE4).ToShortDateString();
                dtpDate5.Text = misc.DATE5 == new DateTime() ? "" : Convert.ToDateTime(misc.DATE5).ToShortDateString() == "01/01/1900" ? "" : Convert.ToDateTime(misc.DATE5).ToShortDateString();
                dtpDate6.Text = misc.DATE6 == new DateTime() ? "" : Convert.ToDateTime(misc.DATE6).ToShortDateString() == "01/01/1900" ? "" : Convert.ToDateTime(misc.DATE6).ToShortDateString();
                dtpDate7.Text = misc.DATE7 == new DateTime() ? "" : Convert.ToDateTime(misc.DATE7).ToShortDateString() == "01/01/1900" ? "" : Convert.ToDateTime(misc.DATE7).ToShortDateString();
                dtpDate8.Text = misc.DATE8 == new DateTime() ? "" : Convert.ToDateTime(misc.DATE8).ToShortDateString() == "01/01/1900" ? "" : Convert.ToDateTime(misc.DATE8).ToShortDateString();
                dtpDate9.Text = misc.DATE9 == new DateTime() ? "" : Convert.ToDateTime(misc.DATE9).ToShortDateString() == "01/01/1900" ? "" : Convert.ToDateTime(misc.DATE9).ToShortDateString();
                dtpDate10.Text = misc.DATE10 == new DateTime() ? "" : Convert.ToDateTime(misc.DATE10).ToShortDateString() == "01/01/1900" ? "" : Convert.ToDateTime(misc.DATE10).ToShortDateString();


                txtNumeric11.Text = string.IsNullOrEmpty(misc.NUMERIC11.ToString()) ? "" : misc.NUMERIC11.ToString();
                txtNumeric12.Text = string.IsNullOrEmpty(misc.NUMERIC12.ToString()) ? "" : misc.NUMERIC12.ToString();
                txtNumeric13.Text = string.IsNullOrEmpty(misc.NUMERIC13.ToString()) ? "" : misc.NUMERIC13.ToString();
                txtNumeric14.Text = string.IsNullOrEmpty(misc.NUMERIC14.ToString()) ? "" : misc.NUMERIC14.ToString();
                txtNumeric15.Text = string.IsNullOrEmpty(misc.NUMERIC15.ToString()) ? "" : misc.NUMERIC15.ToString();
                txtNumeric16.Text = string.IsNullOrEmpty(misc.NUMERIC16.ToString()) ? "" : misc.NUMERIC16.ToString();
                txtNumeric17.Text = string.IsNullOrEmpty(misc.NUMERIC17.ToString()) ? "" : misc.NUMERIC17.ToString();
                txtNumeric18.Text = string.IsNullOrEmpty(misc.NUMERIC18.ToString()) ? "" : misc.NUMERIC18.ToString();
                txtNumeric19.Text = string.IsNullOrEmpty(misc.NUMERIC19.ToString()) ? "" : misc.NUMERIC19.ToString();
                txtNumeric20.Text = string.IsNullOrEmpty(misc.NUMERIC20.ToString()) ? "" : misc.NUMERIC20.ToString();
                dtpDate11.Text = misc.DATE11 == new DateTime() ? "" : Convert.ToDateTime(misc.DATE11).ToShortDateString() == "01/01/1900" ? "" : Convert.ToDateTime(misc.DATE11).ToShortDateString();
                dtpDate12.Text = misc.DATE12 == new DateTime() ? "" : Convert.ToDateTime(misc.DATE12).ToShortDateString() == "01/01/1900" ? "" : Convert.ToDateTime(misc.DATE12).ToShortDateString();
                dtpDate13.Text = misc.DATE13 == new DateTime() ? "" : Convert.ToDateTime(misc.DATE13).ToShortDateString() == "01/01/1900" ? "" : Convert.ToDateTime(misc.DATE13).ToShortDateString();
                dtpDate14.Text = misc.DATE14 == new DateTime() ? "" : Convert.ToDateTime(misc.DATE14).ToShortDateString() == "01/01/1900" ? "" : Convert.ToDateTime(misc.DATE14).ToShortDateString();
                dtpDate15.Text = misc.DATE15 == new DateTime() ? "" : Convert.ToDateTime(misc.DATE15).ToShortDateString() == "01/01/1900" ? "" : Convert.ToDateTime(misc.DATE15).ToShortDateString();
                dtpDate16.Text = misc.DATE16 == new DateTime() ? "" : Convert.ToDateTime(misc.DATE16).ToShortDateString() == "01/01/1900" ? "" : Convert.ToDateTime(misc.DATE16).ToShortDateString();
                dtpDate17.Text = misc.DATE17 == new DateTime() ? "" : Convert.ToDateTime(misc.DATE17).ToShortDateString() == "01/01/1900" ? "" : Convert.ToDateTime(misc.DATE17).ToShortDateString();
                dtpDate18.Text = misc.DATE18 == new DateTime() ? "" : Convert.ToDateTime(misc.DATE18).ToShortDateString() == "01/01/1900" ? "" : Convert.ToDateTime(misc.DATE18).ToShortDateString();
                dtpDate19.Text = misc.DATE19 == new DateTime() ? "" : Convert.ToDateTime(misc.DATE19).ToShortDateString() == "01/01/1900" ? "" : Convert.ToDateTime(misc.DATE19).ToShortDateString();
                dtpDate20.Text = misc.DATE20 == new DateTime() ? "" : Convert.ToDateTime(misc.DATE20).ToShortDateString() == "01/01/1900" ? "" : Convert.ToDateTime(misc.DATE20).ToShortDateString();
            }

            if (lstEmpFF.Count > 0)
            {
                List<EmpFreeField> lstFreeFFNumeric = new List<EmpFreeField>();
                List<EmpFreeField> lstFreeFieldDate = new List<EmpFreeField>();
                // A numeric value of zero is skipped, so those rows keep the "0" set by
                // ClearRowValues. A date equal to the default DateTime is skipped and stays blank.
                lstFreeFFNumeric = lstEmpFF.Where(x => x.FFNumeric != 0).ToList();
                lstFreeFieldDate = lstEmpFF.Where(x => x.FFDate != new DateTime()).ToList();
                if (lstFreeFFNumeric.Count > 0)
                {
                    for (int i = 0; i < lstFreeFFNumeric.Count; i++)
                    {
                        string fieldID = lstFreeFFNumeric[i].CtlField.Trim();
                        // The row suffix comes from the last two characters of the control field,
                        // as in the description view; for example "FIELD27" targets txtNumeric27.
                        string id = fieldID.Substring(fieldID.Length - 2);
                        TextBox txt = (TextBox)mvFreeField.FindControl("txtNumeric" + id);
                        txt.Text = lstFreeFFNumeric[i].FFNumeric.ToString();

                    }
                }
                if (lstFreeFieldDate.Count > 0)
                {
                    for (int i = 0; i < lstFreeFieldDate.Count; i++)
                    {
                        string fieldID = lstFreeFieldDate[i].CtlField.Trim();
                        string id = fieldID.Substring(fieldID.Length - 2);
                        TextBox txt = (TextBox)mvFreeField.FindControl("dtpDate" + id);
                        // Same blanking rule as for dates 1-20; after the filter above, only the
                        // 1900 check can still blank the text.
                        txt.Text = lstFreeFieldDate[i].FFDate == new DateTime() ? "" : Convert.ToDateTime(lstFreeFieldDate[i].FFDate).ToShortDateString() == "01/01/1900" ? "" : Convert.ToDateTime(lstFreeFieldDate[i].FFDate).ToShortDateString();

                    }
                }
            }
        }
        protected void BindFreeFieldCodeAndDesc()
        {
            EmployeeBALClient clientemp = new EmployeeBALClient();
            List<FreeField> lstFF = new List<FreeField>();
            List<FreeField> lstFFCheck = new List<FreeField>();
            bool isEmployeeIsTrue = false;
            DataTable dt = new DataTable();
            List<FreeField> lstfreefldName = new List<FreeField>();
            FreeField lfCheck = new FreeField();
            lfCheck.Line = 9;
            lstFF.Add(lfCheck);
            lfCheck = new FreeField();
            lfCheck.Line = 9.0;
            lstFF.Add(lfCheck);
            isEmployeeIsTrue = true;
            lfCheck = new FreeField();
            lfCheck.Line = 10.0;
            lstFF.Add(lfCheck);
            lfCheck = new FreeField();
            lfCheck.Line = 10.0;
            lstFF.Add(lfCheck);
            lstfreefldName = clientemp.LoadFreeField(lstFF, isEmployeeIsTrue, accesstoken);
            if (lstfreefldName.Count > 0)
            {
                lstFFCheck = lstfreefldName.FindAll(x => x.Line == 9.0);
                if (lstFFCheck.Count > 0)
                {
                    txtFFCode1.Text = lstFFCheck[0].Caption;
                    txtFFCode2.Text = lstFFCheck[1].Caption;
                    txtFFCode3.Text = lstFFCheck[2].Caption;
                    txtFFCode4.Text = lstFFCheck[3].Caption;
                    txtFFCode5.Text = lstFFCheck[4].Caption;
                    txtFFCode6.Text = lstFFCheck[5].Caption;
                    txtFFCode7.Text = lstFFCheck[6].Caption;
                    txtFFCode8.Text = lstFFCheck[7].Caption;
                    txtFFCode9.Text = lstFFCheck[8].Caption;
                    txtFFCode10.Text = lstFFCheck[9].Caption;
                    hfCode1.Value = lstFFCheck[0].ID.ToString();
                    hfCode2.Value = lstFFCheck[1].ID.ToString();
                    hfCode3.Value = lstFFCheck[2].ID.ToString();
                    hfCode4.Value = lstFFCheck[3].ID.ToString();
                    hfCode5.Value = lstFFCheck[4].ID.ToString();
                    hfCode6.Value = lstFFCheck[5].ID.ToString();
                    hfCode7.Value = lstFFCheck[6].ID.ToString();
                    hfCode8.Value = lstFFCheck[7].ID.ToString();
                    hfCode9.Value = lstFFCheck[8].ID.ToString();
                    hfCode10.Value = lstFFCheck[9].ID.ToString();
                }

                lstFFCheck = lstfreefldName.FindAll(x => x.Line == 10.0);
                if (lstFFCheck.Count > 0)
                {
                    txtFFCode11.Text = lstFFCheck[0].Caption;
                    txtFFCode12.Text = lstFFCheck[1].Caption;
                    txtFFCode13.Text = lstFFCheck[2].Caption;
                    txtFFCode14.Text = lstFFCheck[3].Caption;
                    txtFFCode15.Text = lstFFCheck[4].Caption;
                    txtFFCode16.Text = lstFFCheck[5].Caption;
                    txtFFCode17.Text = lstFFCheck[6].Caption;
                    txtFFCode18.Text = lstFFCheck[7].Caption;
                    txtFFCode19.Text = lstFFCheck[8].Caption;
                    txtFFCode20.Text = lstFFCheck[9].Caption;
                    hfCode11.Value = lstFFCheck[0].ID.ToString();
                    hfCode12.Value = lstFFCheck[1].ID.ToString();
                    hfCode13.Value = lstFFCheck[2].ID.ToString();
                    hfCode14.Value = lstFFCheck[3].ID.ToString();
                    hfCode15.Value = lstFFCheck[4].ID.ToString();
                    hfCode16.Value = lstFFCheck[5].ID.ToString();
                    hfCode17.Value = lstFFCheck[6].ID.ToString();
                    hfCode18.Value = lstFFCheck[7].ID.ToString();
                    hfCode19.Value = lstFFCheck[8].ID.ToString();
                    hfCode20.Value = lstFFCheck[9].ID.ToString();

                    if (lstFFCheck.Count > 10)
                    {
                        txtFFCode21.Text = lstFFCheck[10].Caption;
                        txtFFCode22.Text = lstFFCheck[11].Caption;
                        txtFFCode23.Text = lstFFCheck[12].Caption;
                        txtFFCode24.Text = lstFFCheck[13].Caption;
                        txtFFCode25.Text = lstFFCheck[14].Caption;
                        txtFFCode26.Text = lstFFCheck[15].Caption;
                        txtFFCode27.Text = lstFFCheck[16].Caption;
                        txtFFCode28.Text = lstFFCheck[17].Caption;
                        txtFFCode29.Text = lstFFCheck[18].Caption;
                        txtFFCode30.Text = lstFFCheck[19].Caption;

                        hfCode21.Value = lstFFCheck[10].ID.ToString();
                        hfCode22.Value = lstFFCheck[11].ID.ToString();
                        hfCode23.Value = lstFFCheck[12].ID.ToString();
                        hfCode24.Value = lstFFCheck[13].ID.ToString();
                        hfCode25.Value = lstFFCheck[14].ID.ToString();
                        hfCode26.Value = lstFFCheck[15].ID.ToString();
                        hfCode27.Value = lstFFCheck[16].ID.ToString();
                        hfCode28.Value = lstFFCheck[17].ID.ToString();
                        hfCode29.Value = lstFFCheck[18].ID.ToString();
                        hfCode30.Value = lstFFCheck[19].ID.ToString();
                    }
                }
            }

            Employee emp = new Employee();
            EmployeeMisc misc = new EmployeeMisc();
            List<EmpFreeField> lstEmpFF = new List<EmpFreeField>();
            if (EPayrollSession.ShowDropdownList == "F")
            {
                empID = Master.txtEmpID_Master.Text;
                empName = Master.txtEmpName_Master.Text;
            }
            else
            {
                empID = Master.ddlEmp_Master.SelectedValue;
            }

            // The display count follows the same second-option rule as the numeric view.
            if (rdoNumberofDisplay.SelectedIndex == 1)
            {
                emp.EmpMisc.Display_count = 20;
            }
            emp.EmpMisc.IsDescAndIndicator = false;
            // IsCodeAndDescription set to true is what marks this value lookup as the code group.
            emp.EmpMisc.IsCodeAndDescription = true;
            emp.No = empID;

            misc = clientemp.LoadFreeFieldMiscData(emp, accesstoken);

            if (freefield30 == "1")
            {
                lstEmpFF = clientemp.LoadEmpFreeField(emp, accesstoken);
            }


            if (misc != null)
            {
                // Setting SelectedValue to a value absent from the list throws
                // ArgumentOutOfRangeException. A stored code that is no longer listed, for example
                // an inactive one, therefore falls back to "", the blank item that the binding
                // inserts at index 0.
                ddlCode1.SelectedValue = ddlCode1.Items.FindByValue(misc.CODE1) != null ? misc.CODE1 : "";
                ddlCode2.SelectedValue = ddlCode2.Items.FindByValue(misc.CODE2) != null ? misc.CODE2 : "";
                ddlCode3.SelectedValue = ddlCode3.Items.FindByValue(misc.CODE3) != null ? misc.CODE3 : "";
                ddlCode4.SelectedValue = ddlCode4.Items.FindByValue(misc.CODE4) != null ? misc.CODE4 : "";
                ddlCode5.SelectedValue = ddlCode5.Items.FindByValue(misc.CODE5) != null ? misc.CODE5 : "";
                ddlCode6.SelectedValue = ddlCode6.Items.FindByValue(misc.CODE6) != null ? misc.CODE6 : "";
                ddlCode7.SelectedValue = ddlCode7.Items.FindByValue(misc.CODE7) != null ? misc.CODE7 : "";
                ddlCode8.SelectedValue = ddlCode8.Items.FindByValue(misc.CODE8) != null ? misc.CODE8 : "";
                ddlCode9.SelectedValue = ddlCode9.Items.FindByValue(misc.CODE9) != null ? misc.CODE9 : "";
                ddlCode10.SelectedValue = ddlCode10.Items.FindByValue(misc.CODE10) != null ? misc.CODE10 : "";

                ddlCode11.SelectedValue = ddlCode11.Items.FindByValue(misc.CODE11) != null ? misc.CODE11 : "";
                ddlCode12.SelectedValue = ddlCode12.Items.FindByValue(misc.CODE12) != null ? misc.CODE12 : "";
                ddlCode13.SelectedValue = ddlCode13.Items.FindByValue(misc.CODE13) != null ? misc.CODE13 : "";
                ddlCode14.SelectedValue = ddlCode14.Items.FindByValue(misc.CODE14) != null ? misc.CODE14 : "";
                ddlCode15.SelectedValue = ddlCode15.Items.FindByValue(misc.CODE15) != null ? misc.CODE15 : "";
                ddlCode16.SelectedValue = ddlCode16.Items.FindByValue(misc.CODE16) != null ? misc.CODE16 : "";
                ddlCode17.SelectedValue = ddlCode17.Items.FindByValue(misc.CODE17) != null ? misc.CODE17 : "";
                ddlCode18.SelectedValue = ddlCode18.Items.FindByValue(misc.CODE18) != null ? misc.CODE18 : "";
                ddlCode19.SelectedValue = ddlCode19.Items.FindByValue(misc.CODE19) != null ? misc.CODE19 : "";
                ddlCode20.SelectedValue = ddlCode20.Items.FindByValue(misc.CODE20) != null ? misc.CODE20 : "";

            }
            if (lstEmpFF.Count > 0)
            {
                List<EmpFreeField> lstFreeFFCode = new List<EmpFreeField>();
                // Only rows with a non-empty code are applied. The others keep the "" selection
                // set by ClearRowValues.
                lstFreeFFCode = lstEmpFF.Where(x => x.FFCode != "").ToList();
                if (lstFreeFFCode.Count > 0)
                {
                    for (int i = 0; i < lstFreeFFCode.Count; i++)
                    {
                        string fieldID = lstFreeFFCode[i].CtlField.Trim();
                        string id = fieldID.Substring(fieldID.Length - 2);
                        DropDownList ddl = (DropDownList)mvFreeField.FindControl("ddlCode" + id);
                        // The same fallback as above: a code missing from the list selects the
                        // blank item and does not throw.
                        ddl.SelectedValue = ddl.Items.FindByValue(lstFreeFFCode[i].FFCode) != null ? lstFreeFFCode[i].FFCode : "";
                    }
                }
            }
        }
        /// <summary>
        /// Saves only the group picked by rdoControlType: captions with their definition IDs go to
        /// SaveFreeField, values 1-20 travel on the misc record, and values 21-30 go as
        /// per-employee rows in 30-field mode. Returns true when the calls finish without error.
        /// Any exception is caught, its message is shown, and the result is false.
        /// </summary>
        protected bool SaveFreeField()
        {
            bool isSucess = false;
            try
            {
                FreeField lfField = new FreeField();
                List<FreeField> lstField = new List<FreeField>();
                EmployeeMisc misc = new EmployeeMisc();
                EmployeeBALClient clientemp = new EmployeeBALClient();
                TextBox txt;
                HiddenField hdf;
                CheckBox chk;
                // The hidden ID fields are looked up in the cphEMS content placeholder, while the
                // inputs are looked up in the multiview.
                ContentPlaceHolder cph = (ContentPlaceHolder)Master.FindControl("cphEMS");

                // Upper bound for the loops over fields 21 to 30 below.
                int maxcount = 31;

                EmpFreeField empFF = new EmpFreeField();
                List<EmpFreeField> LstempFF = new List<EmpFreeField>();

                if (EPayrollSession.ShowDropdownList == "F")
                {
                    empID = Master.txtEmpID_Master.Text;
                    empName = Master.txtEmpName_Master.Text;
                }
                else
                {
                    empID = Master.ddlEmp_Master.SelectedValue;
                }

                // hfEmpID holds the employee that the page was last rendered for. A different
                // posted selection means the fields on screen belong to another employee, so
                // saving is refused instead of writing them to the wrong record.
                if (hfEmpID.Value.Trim() != empID.Trim())
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Something went wrong. Please refresh the page.");
                    return false;
                }

                // Both group flags start false; each branch sets the one for its group, and the
                // numeric branch leaves both false.
                misc.Employee.No = empID;
                misc.IsDescAndIndicator = false;
                misc.IsCodeAndDescription = false;
                // Radio value "1" is the description/indicator group. Each Convert.ToInt32 needs
                // its hidden ID filled by the last bind; an empty value throws FormatException,
                // which the catch below reports.
                if (rdoControlType.SelectedValue == "1")
                {
                    lfField = new FreeField();
                    lfField.Caption = txtFreeFiledDesc1.Text;
                    lfField.ID = Convert.ToInt32(hfFFDescId1.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFreeFiledDesc2.Text;
                    lfField.ID = Convert.ToInt32(hfFFDescId2.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFreeFiledDesc3.Text;
                    lfField.ID = Convert.ToInt32(hfFFDescId3.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFreeFiledDesc4.Text;
                    lfField.ID = Convert.ToInt32(hfFFDescId4.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFreeFiledDesc5.Text;
                    lfField.ID = Convert.ToInt32(hfFFDescId5.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFreeFiledDesc6.Text;
                    lfField.ID = Convert.ToInt32(hfFFDescId6.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFreeFiledDesc7.Text;
                    lfField.ID = Convert.ToInt32(hfFFDescId7.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFreeFiledDesc8.Text;
                    lfField.ID = Convert.ToInt32(hfFFDescId8.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFreeFiledDesc9.Text;
                    lfField.ID = Convert.ToInt32(hfFFDescId9.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFreeFiledDesc10.Text;
                    lfField.ID = Convert.ToInt32(hfFFDescId10.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFIndi1.Text;
                    lfField.ID = Convert.ToInt32(hfFFCheckId1.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFIndi2.Text;
                    lfField.ID = Convert.ToInt32(hfFFCheckId2.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFIndi3.Text;
                    lfField.ID = Convert.ToInt32(hfFFCheckId3.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFIndi4.Text;
                    lfField.ID = Convert.ToInt32(hfFFCheckId4.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFIndi5.Text;
                    lfField.ID = Convert.ToInt32(hfFFCheckId5.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFIndi6.Text;
                    lfField.ID = Convert.ToInt32(hfFFCheckId6.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFIndi7.Text;
                    lfField.ID = Convert.ToInt32(hfFFCheckId7.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFIndi8.Text;
                    lfField.ID = Convert.ToInt32(hfFFCheckId8.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFIndi9.Text;
                    lfField.ID = Convert.ToInt32(hfFFCheckId9.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFIndi10.Text;
                    lfField.ID = Convert.ToInt32(hfFFCheckId10.Value);
                    lstField.Add(lfField);

                    // Values for fields 1 to 10 are not listed separately; they travel on the misc
                    // record together with the captions.
                    misc.CHAR1 = txtFFDescValue1.Text;
                    misc.CHAR2 = txtFFDescValue2.Text;
                    misc.CHAR3 = txtFFDescValue3.Text;
                    misc.CHAR4 = txtFFDescValue4.Text;
                    misc.CHAR5 = txtFFDescValue5.Text;
                    misc.CHAR6 = txtFFDescValue6.Text;
                    misc.CHAR7 = txtFFDescValue7.Text;
                    misc.CHAR8 = txtFFDescValue8.Text;
                    misc.CHAR9 = txtFFDescValue9.Text;
                    misc.CHAR10 = txtFFDescValue10.Text;
                    // Checkbox state is stored as "T" or "F", the same pair that the bind method
                    // reads back.
                    misc.BOOLEAN1 = chkIndicator1.Checked ? "T" : "F";
                    misc.BOOLEAN2 = chkIndicator2.Checked ? "T" : "F";
                    misc.BOOLEAN3 = chkIndicator3.Checked ? "T" : "F";
                    misc.BOOLEAN4 = chkIndicator4.Checked ? "T" : "F";
                    misc.BOOLEAN5 = chkIndicator5.Checked ? "T" : "F";
                    misc.BOOLEAN6 = chkIndicator6.Checked ? "T" : "F";
                    misc.BOOLEAN7 = chkIndicator7.Checked ? "T" : "F";
                    misc.BOOLEAN8 = chkIndicator8.Checked ? "T" : "F";
                    misc.BOOLEAN9 = chkIndicator9.Checked ? "T" : "F";
                    misc.BOOLEAN10 = chkIndicator10.Checked ? "T" : "F";

                    lfField = new FreeField();
                    lfField.Caption = txtFreeFiledDesc11.Text;
                    lfField.ID = Convert.ToInt32(hfFFDescId11.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFreeFiledDesc12.Text;
                    lfField.ID = Convert.ToInt32(hfFFDescId12.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFreeFiledDesc13.Text;
                    lfField.ID = Convert.ToInt32(hfFFDescId13.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFreeFiledDesc14.Text;
                    lfField.ID = Convert.ToInt32(hfFFDescId14.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFreeFiledDesc15.Text;
                    lfField.ID = Convert.ToInt32(hfFFDescId15.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFreeFiledDesc16.Text;
                    lfField.ID = Convert.ToInt32(hfFFDescId16.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFreeFiledDesc17.Text;
                    lfField.ID = Convert.ToInt32(hfFFDescId17.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFreeFiledDesc18.Text;
                    lfField.ID = Convert.ToInt32(hfFFDescId18.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFreeFiledDesc19.Text;
                    lfField.ID = Convert.ToInt32(hfFFDescId19.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFreeFiledDesc20.Text;
                    lfField.ID = Convert.ToInt32(hfFFDescId20.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFIndi11.Text;
                    lfField.ID = Convert.ToInt32(hfFFCheckId11.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFIndi12.Text;
                    lfField.ID = Convert.ToInt32(hfFFCheckId12.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFIndi13.Text;
                    lfField.ID = Convert.ToInt32(hfFFCheckId13.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFIndi14.Text;
                    lfField.ID = Convert.ToInt32(hfFFCheckId14.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFIndi15.Text;
                    lfField.ID = Convert.ToInt32(hfFFCheckId15.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFIndi16.Text;
                    lfField.ID = Convert.ToInt32(hfFFCheckId16.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFIndi17.Text;
                    lfField.ID = Convert.ToInt32(hfFFCheckId17.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFIndi18.Text;
                    lfField.ID = Convert.ToInt32(hfFFCheckId18.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFIndi19.Text;
                    lfField.ID = Convert.ToInt32(hfFFCheckId19.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFIndi20.Text;
                    lfField.ID = Convert.ToInt32(hfFFCheckId20.Value);
                    lstField.Add(lfField);

                    misc.CHAR11 = txtFFDescValue11.Text;
                    misc.CHAR12 = txtFFDescValue12.Text;
                    misc.CHAR13 = txtFFDescValue13.Text;
                    misc.CHAR14 = txtFFDescValue14.Text;
                    misc.CHAR15 = txtFFDescValue15.Text;
                    misc.CHAR16 = txtFFDescValue16.Text;
                    misc.CHAR17 = txtFFDescValue17.Text;
                    misc.CHAR18 = txtFFDescValue18.Text;
                    misc.CHAR19 = txtFFDescValue19.Text;
                    misc.CHAR20 = txtFFDescValue20.Text;
                    misc.BOOLEAN11 = chkIndicator11.Checked ? "T" : "F";
                    misc.BOOLEAN12 = chkIndicator12.Checked ? "T" : "F";
                    misc.BOOLEAN13 = chkIndicator13.Checked ? "T" : "F";
                    misc.BOOLEAN14 = chkIndicator14.Checked ? "T" : "F";
                    misc.BOOLEAN15 = chkIndicator15.Checked ? "T" : "F";
                    misc.BOOLEAN16 = chkIndicator16.Checked ? "T" : "F";
                    misc.BOOLEAN17 = chkIndicator17.Checked ? "T" : "F";
                    misc.BOOLEAN18 = chkIndicator18.Checked ? "T" : "F";
                    misc.BOOLEAN19 = chkIndicator19.Checked ? "T" : "F";
                    misc.BOOLEAN20 = chkIndicator20.Checked ? "T" : "F";
                    // Each pass over fields 21-30 adds four entries. Two are captions (description
                    // and indicator) keyed by their definition IDs. The other two are per-employee
                    // value rows, and they reuse the same IDs: hfFFDescId for the description
                    // value and hfFFCheckId for the indicator. Ten passes therefore give 20
                    // captions and 20 value rows.
                    if (freefield30 == "1")
                    {
                        for (int i = 21; i < maxcount; i++)
                        {
                            txt = (TextBox)mvFreeField.FindControl("txtFreeFiledDesc" + i.ToString());
                            hdf = (HiddenField)cph.FindControl("hfFFDescId" + i.ToString());
                            lfField = new FreeField();
                            lfField.Caption = txt.Text;
                            lfField.ID = Convert.ToInt32(hdf.Value);
                            lstField.Add(lfField);

                            txt = (TextBox)mvFreeField.FindControl("txtFFIndi" + i.ToString());
                            hdf = (HiddenField)cph.FindControl("hfFFCheckId" + i.ToString());
                            lfField = new FreeField();
                            lfField.Caption = txt.Text;
                            lfField.ID = Convert.ToInt32(hdf.Value);
                            lstField.Add(lfField);

                            txt = (TextBox)mvFreeField.FindControl("txtFFDescValue" + i.ToString());
                            hdf = (HiddenField)cph.FindControl("hfFFDescId" + i.ToString());
                            empFF = new EmpFreeField();
                            empFF.EmpNo = empID;
                            empFF.FreeFieldID = Convert.ToInt32(hdf.Value);
                            empFF.FFDesc = txt.Text;
                            // Rows that are not dates still get an explicit default DateTime, the
                            // value that the loaders treat as "no date".
                            empFF.FFDate = new DateTime();
                            LstempFF.Add(empFF);

                            chk = (CheckBox)mvFreeField.FindControl("chkIndicator" + i.ToString());
                            hdf = (HiddenField)cph.FindControl("hfFFCheckId" + i.ToString());
                            empFF = new EmpFreeField();
                            empFF.EmpNo = empID;
                            empFF.FreeFieldID = Convert.ToInt32(hdf.Value);
                            empFF.FFIndicator = chk.Checked ? "T" : "F";
                            empFF.FFDate = new DateTime();
                            LstempFF.Add(empFF);
                        }
                    }
                    // The save always sends 20 as the display count for this group, as the bind
                    // method does.
                    misc.Display_count = 20;
                    misc.IsDescAndIndicator = true;
                }

                // Radio value "2" is the numeric/date group. Date captions for 1-20 carry their
                // control field name (DATE1 to DATE20); numeric captions carry only ID and
                // caption.
                if (rdoControlType.SelectedValue == "2")
                {
                    lfField = new FreeField();
                    lfField.Caption = txtFFNum1.Text;
                    lfField.ID = Convert.ToInt32(hfFFNum1.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFNum2.Text;
                    lfField.ID = Convert.ToInt32(hfFFNum2.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFNum3.Text;
                    lfField.ID = Convert.ToInt32(hfFFNum3.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFNum4.Text;
                    lfField.ID = Convert.ToInt32(hfFFNum4.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFNum5.Text;
                    lfField.ID = Convert.ToInt32(hfFFNum5.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFNum6.Text;
                    lfField.ID = Convert.ToInt32(hfFFNum6.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFNum7.Text;
                    lfField.ID = Convert.ToInt32(hfFFNum7.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFNum8.Text;
                    lfField.ID = Convert.ToInt32(hfFFNum8.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFNum9.Text;
                    lfField.ID = Convert.ToInt32(hfFFNum9.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFNum10.Text;
                    lfField.ID = Convert.ToInt32(hfFFNum10.Value);
                    lstField.Add(lfField);



                    lfField = new FreeField();
                    lfField.Caption = txtFFDate1.Text;
                    lfField.ID = Convert.ToInt32(hfFFDateId1.Value);
                    lfField.CTlfield = "DATE1";
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFDate2.Text;
                    lfField.CTlfield = "DATE2";
                    lfField.ID = Convert.ToInt32(hfFFDateId2.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFDate3.Text;
                    lfField.CTlfield = "DATE3";
                    lfField.ID = Convert.ToInt32(hfFFDateId3.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFDate4.Text;
                    lfField.CTlfield = "DATE4";
                    lfField.ID = Convert.ToInt32(hfFFDateId4.Value);
                    lstField.Add(lfField);
                    lfField = new FreeField();
                    lfField.Caption = txtFFDate5.Text;
                    lfField.CTlfield = "DATE5";
                    lfField.ID = Convert.ToInt32(hfFFDateId5.Value);
                    lstField.Add(lfField);
                    lfField = new FreeField();
                    lfField.Caption = txtFFDate6.Text;
                    lfField.CTlfield = "DATE6";
                    lfField.ID = Convert.ToInt32(hfFFDateId6.Value);
                    lstField.Add(lfField);
                    lfField = new FreeField();
                    lfField.Caption = txtFFDate7.Text;
                    lfField.CTlfield = "DATE7";
                    lfField.ID = Convert.ToInt32(hfFFDateId7.Value);
                    lstField.Add(lfField);
                    lfField = new FreeField();
                    lfField.Caption = txtFFDate8.Text;
                    lfField.CTlfield = "DATE8";
                    lfField.ID = Convert.ToInt32(hfFFDateId8.Value);
                    lstField.Add(lfField);
                    lfField = new FreeField();
                    lfField.Caption = txtFFDate9.Text;
                    lfField.CTlfield = "DATE9";
                    lfField.ID = Convert.ToInt32(hfFFDateId9.Value);
                    lstField.Add(lfField);
                    lfField = new FreeField();
                    lfField.Caption = txtFFDate10.Text;
                    lfField.CTlfield = "DATE10";
                    lfField.ID = Convert.ToInt32(hfFFDateId10.Value);
                    lstField.Add(lfField);


                    misc.NUMERIC1 = txtNumeric1.Text == string.Empty ? 0 : Convert.ToDouble(txtNumeric1.Text);
                    misc.NUMERIC2 = txtNumeric2.Text == string.Empty ? 0 : Convert.ToDouble(txtNumeric2.Text);
                    misc.NUMERIC3 = txtNumeric3.Text == string.Empty ? 0 : Convert.ToDouble(txtNumeric3.Text);
                    misc.NUMERIC4 = txtNumeric4.Text == string.Empty ? 0 : Convert.ToDouble(txtNumeric4.Text);
                    misc.NUMERIC5 = txtNumeric5.Text == string.Empty ? 0 : Convert.ToDouble(txtNumeric5.Text);
                    misc.NUMERIC6 = txtNumeric6.Text == string.Empty ? 0 : Convert.ToDouble(txtNumeric6.Text);
                    misc.NUMERIC7 = txtNumeric7.Text == string.Empty ? 0 : Convert.ToDouble(txtNumeric7.Text);
                    misc.NUMERIC8 = txtNumeric8.Text == string.Empty ? 0 : Convert.ToDouble(txtNumeric8.Text);
                    misc.NUMERIC9 = txtNumeric9.Text == string.Empty ? 0 : Convert.ToDouble(txtNumeric9.Text);
                    misc.NUMERIC10 = txtNumeric10.Text == string.Empty ? 0 : Convert.ToDouble(txtNumeric10.Text);
                    // An empty box saves the default DateTime, which the loader shows as blank
                    // again. Text that does not parse as a date under the current culture throws.
                    misc.DATE1 = dtpDate1.Text == string.Empty ? new DateTime() : Convert.ToDateTime(dtpDate1.Text);
                    misc.DATE2 = dtpDate2.Text == string.Empty ? new DateTime() : Convert.ToDateTime(dtpDate2.Text);
                    misc.DATE3 = dtpDate3.Text == string.Empty ? new DateTime() : Convert.ToDateTime(dtpDate3.Text);
                    misc.DATE4 = dtpDate4.Text == string.Empty ? new DateTime() : Convert.ToDateTime(dtpDate4.Text);
                    misc.DATE5 = dtpDate5.Text == string.Empty ? new DateTime() : Convert.ToDateTime(dtpDate5.Text);
                    misc.DATE6 = dtpDate6.Text == string.Empty ? new DateTime() : Convert.ToDateTime(dtpDate6.Text);
                    misc.DATE7 = dtpDate7.Text == string.Empty ? new DateTime() : Convert.ToDateTime(dtpDate7.Text);
                    misc.DATE8 = dtpDate8.Text == string.Empty ? new DateTime() : Convert.ToDateTime(dtpDate8.Text);
                    misc.DATE9 = dtpDate9.Text == string.Empty ? new DateTime() : Convert.ToDateTime(dtpDate9.Text);
                    misc.DATE10 = dtpDate10.Text == string.Empty ? new DateTime() : Convert.ToDateTime(dtpDate10.Text);


                    lfField = new FreeField();
                    lfField.Caption = txtFFNum11.Text;
                    lfField.ID = Convert.ToInt32(hfFFNum11.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFNum12.Text;
                    lfField.ID = Convert.ToInt32(hfFFNum12.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFNum13.Text;
                    lfField.ID = Convert.ToInt32(hfFFNum13.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFNum14.Text;
                    lfField.ID = Convert.ToInt32(hfFFNum14.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFNum15.Text;
                    lfField.ID = Convert.ToInt32(hfFFNum15.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFNum16.Text;
                    lfField.ID = Convert.ToInt32(hfFFNum16.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFNum17.Text;
                    lfField.ID = Convert.ToInt32(hfFFNum17.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFNum18.Text;
                    lfField.ID = Convert.ToInt32(hfFFNum18.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFNum19.Text;
                    lfField.ID = Convert.ToInt32(hfFFNum19.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFNum20.Text;
                    lfField.ID = Convert.ToInt32(hfFFNum20.Value);
                    lstField.Add(lfField);

                    // Date captions 11-20 follow, each tagged with DATE11 to DATE20 like the first
                    // ten.
                    lfField = new FreeField();
                    lfField.Caption = txtFFDate11.Text;
                    lfField.CTlfield = "DATE11";
                    lfField.ID = Convert.ToInt32(hfFFDateId11.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFDate12.Text;
                    lfField.CTlfield = "DATE12";

                    lfField.ID = Convert.ToInt32(hfFFDateId12.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFDate13.Text;
                    lfField.CTlfield = "DATE13";

                    lfField.ID = Convert.ToInt32(hfFFDateId13.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFDate14.Text;
                    lfField.CTlfield = "DATE14";

                    lfField.ID = Convert.ToInt32(hfFFDateId14.Value);
                    lstField.Add(lfField);
                    lfField = new FreeField();
                    lfField = new FreeField();
                    lfField.Caption = txtFFDate15.Text;
                    lfField.CTlfield = "DATE15";

                    lfField.ID = Convert.ToInt32(hfFFDateId15.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFDate16.Text;
                    lfField.CTlfield = "DATE16";

                    lfField.ID = Convert.ToInt32(hfFFDateId16.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFDate17.Text;
                    lfField.CTlfield = "DATE17";
                    lfField.ID = Convert.ToInt32(hfFFDateId17.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFDate18.Text;
                    lfField.CTlfield = "DATE18";
                    lfField.ID = Convert.ToInt32(hfFFDateId18.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFDate19.Text;
                    lfField.CTlfield = "DATE19";
                    lfField.ID = Convert.ToInt32(hfFFDateId19.Value);
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFDate20.Text;
                    lfField.CTlfield = "DATE20";
                    lfField.ID = Convert.ToInt32(hfFFDateId20.Value);
                    lstField.Add(lfField);

                    // Values for numeric and date fields 11-20 use the same empty-to-default rules
                    // as 1-10.
                    misc.NUMERIC11 = txtNumeric11.Text == string.Empty ? 0 : Convert.ToDouble(txtNumeric11.Text);
                    misc.NUMERIC12 = txtNumeric12.Text == string.Empty ? 0 : Convert.ToDouble(txtNumeric12.Text);
                    misc.NUMERIC13 = txtNumeric13.Text == string.Empty ? 0 : Convert.ToDouble(txtNumeric13.Text);
                    misc.NUMERIC14 = txtNumeric14.Text == string.Empty ? 0 : Convert.ToDouble(txtNumeric14.Text);
                    misc.NUMERIC15 = txtNumeric15.Text == string.Empty ? 0 : Convert.ToDouble(txtNumeric15.Text);
                    misc.NUMERIC16 = txtNumeric16.Text == string.Empty ? 0 : Convert.ToDouble(txtNumeric16.Text);
                    misc.NUMERIC17 = txtNumeric17.Text == string.Empty ? 0 : Convert.ToDouble(txtNumeric17.Text);
                    misc.NUMERIC18 = txtNumeric18.Text == string.Empty ? 0 : Convert.ToDouble(txtNumeric18.Text);
                    misc.NUMERIC19 = txtNumeric19.Text == string.Empty ? 0 : Convert.ToDouble(txtNumeric19.Text);
                    misc.NUMERIC20 = txtNumeric20.Text == string.Empty ? 0 : Convert.ToDouble(txtNumeric20.Text);
                    misc.DATE11 = dtpDate11.Text == string.Empty ? new DateTime() : Convert.ToDateTime(dtpDate11.Text);
                    misc.DATE12 = dtpDate12.Text == string.Empty ? new DateTime() : Convert.ToDateTime(dtpDate12.Text);
                    misc.DATE13 = dtpDate13.Text == string.Empty ? new DateTime() : Convert.ToDateTime(dtpDate13.Text);
                    misc.DATE14 = dtpDate14.Text == string.Empty ? new DateTime() : Convert.ToDateTime(dtpDate14.Text);
                    misc.DATE15 = dtpDate15.Text == string.Empty ? new DateTime() : Convert.ToDateTime(dtpDate15.Text);
                    misc.DATE16 = dtpDate16.Text == string.Empty ? new DateTime() : Convert.ToDateTime(dtpDate16.Text);
                    misc.DATE17 = dtpDate17.Text == string.Empty ? new DateTime() : Convert.ToDateTime(dtpDate17.Text);
                    misc.DATE18 = dtpDate18.Text == string.Empty ? new DateTime() : Convert.ToDateTime(dtpDate18.Text);
                    misc.DATE19 = dtpDate19.Text == string.Empty ? new DateTime() : Convert.ToDateTime(dtpDate19.Text);
                    misc.DATE20 = dtpDate20.Text == string.Empty ? new DateTime() : Convert.ToDateTime(dtpDate20.Text);

                    // Fields 21-30 add the numeric and date captions without a control field name.
                    // The numeric value row is keyed by hfFFNum, and the date value row by
                    // hfFFDateId.
                    if (freefield30 == "1")
                    {
                        for (int i = 21; i < maxcount; i++)
                        {
                            txt = (TextBox)mvFreeField.FindControl("txtFFNum" + i.ToString());
                            hdf = (HiddenField)cph.FindControl("hfFFNum" + i.ToString());
                            lfField = new FreeField();
                            lfField.Caption = txt.Text;
                            lfField.ID = Convert.ToInt32(hdf.Value);
                            lstField.Add(lfField);

                            txt = (TextBox)mvFreeField.FindControl("txtFFDate" + i.ToString());
                            hdf = (HiddenField)cph.FindControl("hfFFDateId" + i.ToString());
                            lfField = new FreeField();
                            lfField.Caption = txt.Text;
                            lfField.ID = Convert.ToInt32(hdf.Value);
                            lstField.Add(lfField);

                            txt = (TextBox)mvFreeField.FindControl("txtNumeric" + i.ToString());
                            hdf = (HiddenField)cph.FindControl("hfFFNum" + i.ToString());
                            empFF = new EmpFreeField();
                            empFF.EmpNo = empID;
                            empFF.FreeFieldID = Convert.ToInt32(hdf.Value);
                            // Same empty-to-zero rule as fields 1 to 20.
                            empFF.FFNumeric = txt.Text == string.Empty ? 0 : Convert.ToDouble(txt.Text);
                            empFF.FFDate = new DateTime();
                            LstempFF.Add(empFF);

                            txt = (TextBox)mvFreeField.FindControl("dtpDate" + i.ToString());
                            hdf = (HiddenField)cph.FindControl("hfFFDateId" + i.ToString());
                            empFF = new EmpFreeField();
                            empFF.EmpNo = empID;
                            empFF.FreeFieldID = Convert.ToInt32(hdf.Value);
                            // An empty box gives the default DateTime, which
                            // BindFreeFieldNumericAndDate filters out on load.
                            empFF.FFDate = txt.Text == string.Empty ? new DateTime() : Convert.ToDateTime(txt.Text);
                            LstempFF.Add(empFF);
                        }
                    }
                    // The numeric/date save also sends 20 as its display count.
                    misc.Display_count = 20;
                }
                // Radio value "3" is the code group. Here an empty hidden ID for fields 1-20
                // becomes 0 instead of throwing, while the loop for 21-30 converts its IDs
                // directly.
                if (rdoControlType.SelectedValue == "3")
                {
                    lfField = new FreeField();
                    lfField.Caption = txtFFCode1.Text;
                    lfField.ID = hfCode1.Value != string.Empty ? Convert.ToInt32(hfCode1.Value) : 0;
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFCode2.Text;
                    lfField.ID = hfCode2.Value != string.Empty ? Convert.ToInt32(hfCode2.Value) : 0;
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFCode3.Text;
                    lfField.ID = hfCode3.Value != string.Empty ? Convert.ToInt32(hfCode3.Value) : 0;
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFCode4.Text;
                    lfField.ID = hfCode4.Value != string.Empty ? Convert.ToInt32(hfCode4.Value) : 0;
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFCode5.Text;
                    lfField.ID = hfCode5.Value != string.Empty ? Convert.ToInt32(hfCode5.Value) : 0;
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFCode6.Text;
                    lfField.ID = hfCode6.Value != string.Empty ? Convert.ToInt32(hfCode6.Value) : 0;
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFCode7.Text;
                    lfField.ID = hfCode7.Value != string.Empty ? Convert.ToInt32(hfCode7.Value) : 0;
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFCode8.Text;
                    lfField.ID = hfCode8.Value != string.Empty ? Convert.ToInt32(hfCode8.Value) : 0;
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFCode9.Text;
                    lfField.ID = hfCode9.Value != string.Empty ? Convert.ToInt32(hfCode9.Value) : 0;
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFCode10.Text;
                    lfField.ID = hfCode10.Value != string.Empty ? Convert.ToInt32(hfCode10.Value) : 0;
                    lstField.Add(lfField);

                    // Selected codes are stored as is; the blank item saves "".
                    misc.CODE1 = ddlCode1.SelectedValue;
                    misc.CODE2 = ddlCode2.SelectedValue;
                    misc.CODE3 = ddlCode3.SelectedValue;
                    misc.CODE4 = ddlCode4.SelectedValue;
                    misc.CODE5 = ddlCode5.SelectedValue;
                    misc.CODE6 = ddlCode6.SelectedValue;
                    misc.CODE7 = ddlCode7.SelectedValue;
                    misc.CODE8 = ddlCode8.SelectedValue;
                    misc.CODE9 = ddlCode9.SelectedValue;
                    misc.CODE10 = ddlCode10.SelectedValue;


                    // Code captions 11-20 follow, each with the same empty-ID-to-0 rule as the
                    // first ten.
                    lfField = new FreeField();
                    lfField.Caption = txtFFCode11.Text;
                    lfField.ID = hfCode11.Value != string.Empty ? Convert.ToInt32(hfCode11.Value) : 0;
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFCode12.Text;
                    lfField.ID = hfCode12.Value != string.Empty ? Convert.ToInt32(hfCode12.Value) : 0;
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFCode13.Text;
                    lfField.ID = hfCode13.Value != string.Empty ? Convert.ToInt32(hfCode13.Value) : 0;
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFCode14.Text;
                    lfField.ID = hfCode14.Value != string.Empty ? Convert.ToInt32(hfCode14.Value) : 0;
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFCode15.Text;
                    lfField.ID = hfCode15.Value != string.Empty ? Convert.ToInt32(hfCode15.Value) : 0;
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFCode16.Text;
                    lfField.ID = hfCode16.Value != string.Empty ? Convert.ToInt32(hfCode16.Value) : 0;
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFCode17.Text;
                    lfField.ID = hfCode17.Value != string.Empty ? Convert.ToInt32(hfCode17.Value) : 0;
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFCode18.Text;
                    lfField.ID = hfCode18.Value != string.Empty ? Convert.ToInt32(hfCode18.Value) : 0;
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFCode19.Text;
                    lfField.ID = hfCode19.Value != string.Empty ? Convert.ToInt32(hfCode19.Value) : 0;
                    lstField.Add(lfField);

                    lfField = new FreeField();
                    lfField.Caption = txtFFCode20.Text;
                    lfField.ID = hfCode20.Value != string.Empty ? Convert.ToInt32(hfCode20.Value) : 0;
                    lstField.Add(lfField);

                    // Codes 11-20 are taken from their dropdowns the same way as codes 1-10.
                    misc.CODE11 = ddlCode11.SelectedValue;
                    misc.CODE12 = ddlCode12.SelectedValue;
                    misc.CODE13 = ddlCode13.SelectedValue;
                    misc.CODE14 = ddlCode14.SelectedValue;
                    misc.CODE15 = ddlCode15.SelectedValue;
                    misc.CODE16 = ddlCode16.SelectedValue;
                    misc.CODE17 = ddlCode17.SelectedValue;
                    misc.CODE18 = ddlCode18.SelectedValue;
                    misc.CODE19 = ddlCode19.SelectedValue;
                    misc.CODE20 = ddlCode20.SelectedValue;

                    // Each pass over fields 21-30 adds one caption and one per-employee code row,
                    // both keyed by the same hfCode ID.
                    if (freefield30 == "1")
                    {
                        for (int i = 21; i < maxcount; i++)
                        {
                            txt = (TextBox)mvFreeField.FindControl("txtFFCode" + i.ToString());
                            hdf = (HiddenField)cph.FindControl("hfCode" + i.ToString());
                            lfField = new FreeField();
                            lfField.Caption = txt.Text;
                            lfField.ID = Convert.ToInt32(hdf.Value);
                            lstField.Add(lfField);

                            DropDownList ddl = (DropDownList)mvFreeField.FindControl("ddlCode" + i.ToString());
                            hdf = (HiddenField)cph.FindControl("hfCode" + i.ToString());
                            empFF = new EmpFreeField();
                            empFF.EmpNo = empID;
                            empFF.FreeFieldID = Convert.ToInt32(hdf.Value);
                            empFF.FFCode = ddl.SelectedValue;
                            empFF.FFDate = new DateTime();
                            LstempFF.Add(empFF);
                        }
                    }
                    misc.Display_count = 20;
                    misc.IsCodeAndDescription = true;
                }
                // The department group saves nothing here; it only re-binds the grid, and its rows
                // are saved by btnSave_Click. Every other value, including no selection, reaches
                // the save calls with the login period and cycle attached.
                if (rdoControlType.SelectedValue == "4")
                {
                    BindDepartment();
                }
                else
                {
                    misc.Employee.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                    misc.Employee.Cycle.Code = Lorrerex.WebUtil.LoginSession.Cycle;
                    clientemp.SaveFreeField(lstField, misc, accesstoken);
                    // The per-employee save runs only in 30-field mode and only when a branch
                    // above has added rows for fields 21-30.
                    if (LstempFF.Count > 0 && freefield30 == "1")
                    { clientemp.SaveEmpFreeField(LstempFF, Lorrerex.WebUtil.LoginSession.Period, Lorrerex.WebUtil.LoginSession.Cycle, accesstoken); }
                }
                // Reached after the department rebind as well, so radio value "4" also reports
                // success.
                isSucess = true;

            }
            catch (Exception ex)
            {
                isSucess = false;
                MsgBoxPayroll(Page, MessageIcon.Error,ex.Message);
            }
            return isSucess;
        }
        /// <summary>
        /// Changing the display count reloads the current group. IsPageRefresh then keeps PreRender
        /// from loading it again.
        /// </summary>
        protected void rdoNumberofDisplay_SelectedIndexChanged(object sender, EventArgs e)
        {

            IsPageRefresh = true;
            LoadData();
        }

        /// <summary>
        /// Only switches the visible view. IsPageRefresh stays false, so PreRender calls LoadData
        /// and fills the newly selected group. An index of -1 shows view 3.
        /// </summary>
        protected void rdoControlType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rdoControlType.SelectedIndex == 0)
            {
                mvFreeField.ActiveViewIndex = 0;
            }
            else if (rdoControlType.SelectedIndex == 1)
            {
                mvFreeField.ActiveViewIndex = 1;
            }
            else if (rdoControlType.SelectedIndex == 2)
            {
                mvFreeField.ActiveViewIndex = 2;
            }
            else
            {
                mvFreeField.ActiveViewIndex = 3;
            }
        }

        /// <summary>
        /// The master's save and cancel events are subscribed during Init, before postback events
        /// are raised, so that a click on the master buttons reaches the handlers below.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {

            Master.MasterSaveButton_Click += new EventHandler(Master_Save_Click);
            Master.MasterCancel_Click += new EventHandler(Master_Cancel_Click);

        }

        /// <summary>
        /// Save path for the master Save button: the missing-definition warning, the
        /// restricted-user check, the customized required-code rule, then SaveFreeField and the
        /// confirmation message. Exceptions from these steps are shown as an error message.
        /// </summary>
        protected void Master_Save_Click(object sender, EventArgs e)
        {
            try
            {
                // "False" is set by BindFreeFieldDescriptionAndIndicator when FIELD21 or FIELD30
                // is missing; the same error is shown again at save time.
                if (hfValidateFreeField30.Value == "False")
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Not found 21 to 30 free fields in EMS Free Field table." +
                                                            "Please run the script to add free fields!");
                }

                // A restricted user editing their own record stops here, before anything is sent
                // to the service.
                if (!RestrictedUser()) return;
                // Under one customized-company setting, saving the code group requires the first
                // code dropdown. The warning names the field by its caption text.
                if (EPayrollSession.Customize_Company == "CHEERS")
                {
                    if (rdoControlType.SelectedValue == "3")
                    {
                        if (ddlCode1.SelectedValue == string.Empty)
                        {
                            MsgBoxPayroll(Page, MessageIcon.Warning, txtFFCode1.Text + " is required.");
                            return;
                        }
                    }
                }
                // Setting IsPageRefresh stops PreRender from reloading, so the values as entered
                // stay on screen after the save, or after a failed save.
                IsPageRefresh = true;

                bool sucess = SaveFreeField();

                if (sucess)
                {
                    // The confirmation is shown only when SaveFreeField returned true; on failure,
                    // SaveFreeField has already shown the error.
                    JqueryMsgBox(Page, false, MsgBoxMessageType.Save, "EMS-FREE FIELD", false);
                }
                if (Request.QueryString["param"] != null)
                {
                    //To write to query string remove the readonly attribute first as Requesr.QueryString is read only
                    System.Reflection.PropertyInfo prop = typeof(System.Collections.Specialized.NameValueCollection).GetProperty("IsReadOnly", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                    // Removing "param" within this request keeps PreRender from forcing the code
                    // view again after the save.
                    prop.SetValue(Request.QueryString, false, null);
                    Request.QueryString.Remove("param");
                }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
            }
        }

        /// <summary>
        /// Clears the hidden values that LoadDropdown uses, so that a later dropdown reload starts
        /// without a remembered selection or category.
        /// </summary>
        protected void Master_Cancel_Click(object sender, EventArgs e)
        {
            hfNewSelectedValue.Value = "";
            hfCodeType.Value = "";
        }

        /// <summary>
        /// The ADM group keeps every caption box enabled. For any other group, all five caption
        /// families (description, indicator, numeric, date, code) are disabled for rows 1-20, or
        /// 1-30 in 30-field mode. Value inputs and checkboxes stay editable.
        /// </summary>
        private void UserAccess()
        {
            if (EPayrollSession.sGroupId == "ADM")
            { }
            else
            {
                string num;
                int upperRange;
                if (freefield30 != "1")
                {
                    upperRange = 21;
                }
                else
                {
                    upperRange = 31;
                }
                for (int i = 1; i < upperRange; i++)
                {
                    num = Convert.ToString(i);
                    TextBox txt1 = (TextBox)mvFreeField.FindControl("txtFreeFiledDesc" + i.ToString());
                    txt1.Enabled = false;
                    TextBox txt2 = (TextBox)mvFreeField.FindControl("txtFFIndi" + i.ToString());
                    txt2.Enabled = false;
                    TextBox txt3 = (TextBox)mvFreeField.FindControl("txtFFNum" + i.ToString());
                    txt3.Enabled = false;
                    TextBox txt4 = (TextBox)mvFreeField.FindControl("txtFFDate" + i.ToString());
                    txt4.Enabled = false;
                    TextBox txt5 = (TextBox)mvFreeField.FindControl("txtFFCode" + i.ToString());
                    txt5.Enabled = false;
                }
            }
        }
        /// <summary>
        /// Registers a startup script that resets the client dirty flag BP_bIsDirty and sets
        /// isClean, so that freshly loaded values do not raise the unsaved-changes prompt.
        /// Registration uses a fixed key, so calling it more than once in a request registers the
        /// script only once.
        /// </summary>
        public void SetDirtyOff()
        {
            string sscript = "";
            sscript = "var dty=document.getElementById('BP_bIsDirty');\r\n";
            sscript += "if (dty != null) { dty.value='false';isClean=false; }\r\n";
            ScriptManager.RegisterStartupScript(this.Page, typeof(string), "setdirtyoff", sscript, true);
        }
        /// <summary>
        /// Resets the value controls for rows 21-30 before each load: blank text, unchecked boxes,
        /// numeric "0", blank dates, and the blank dropdown item. When freefield30 is not "1", the
        /// loop runs from 21 to below 21, so nothing is touched. Rows 1-20 are not cleared, because
        /// every bind overwrites them from the misc record.
        /// </summary>
        public void ClearRowValues()
        {
            TextBox txt;
            DropDownList ddl;
            CheckBox chk;
            int upperRange;
            if (freefield30 != "1")
            {
                upperRange = 21;
            }
            else
            {
                 upperRange=31;
            }
            for (int i = 21; i < upperRange; i++)
            {
                txt = (TextBox)mvFreeField.FindControl("txtFFDescValue" + i.ToString());
                txt.Text = "";
                chk = (CheckBox)mvFreeField.FindControl("chkIndicator" + i.ToString());
                chk.Checked = false;

                txt = (TextBox)mvFreeField.FindControl("txtNumeric" + i.ToString());
                txt.Text = "0";
                txt = (TextBox)mvFreeField.FindControl("dtpDate" + i.ToString());
                txt.Text = "";

                ddl = (DropDownList)mvFreeField.FindControl("ddlCode" + i.ToString());
                // Selecting "" requires a blank item in each dropdown;
                // LoadCodeAndBindDropDown(code, ddl) inserts one on every bind.
                ddl.SelectedValue = "";
            }
        }
        /// <summary>
        /// Rebinds one code dropdown when the client requests it. hfCodeType holds the category,
        /// and the matching dropdown is found by building "F0"+n for n below 10 and "F"+n
        /// otherwise; for example "F07" selects ddlCode7 and "F12" selects ddlCode12. When no name
        /// matches, ddl stays null. The current selection is saved in hfNewSelectedValue before the
        /// list is rebound, and hfCodeAdd is cleared afterwards.
        /// </summary>
        protected void LoadDropdown()
        {

            Code code = new Code();
            code.IsActive = 1;

            DropDownList ddl = null;
            code.Category.Code = hfCodeType.Value;
            string freeFieldId = hfCodeType.Value;
            string num, fieldName;
            int upperRange;
            if (freefield30 != "1")
            {
                upperRange = 21;
            }
            else
            {
                upperRange = 31;
            }
            for (int i = 1; i < upperRange; i++)
            {
                num = Convert.ToString(i);
                if (i < 10)
                    fieldName = "F0" + num;
                else
                    fieldName = "F" + num;
                if (freeFieldId == fieldName)
                {
                    ddl = (DropDownList)mvFreeField.FindControl("ddlCode" + num);
                    break;
                }
            }

            // An existing hfNewSelectedValue is kept; only an empty one is filled from the
            // dropdown before the list is rebuilt.
            if (hfNewSelectedValue.Value == string.Empty)
                hfNewSelectedValue.Value = ddl.SelectedValue;

            LoadCodeAndBindDropDown(code, ddl);

            hfCodeAdd.Value = "";
        }
        /// <summary>
        /// Binds one dropdown to the active codes of a category. DisplayDropdownBy set to "code"
        /// shows "code [description]" sorted by code; any other setting shows "description [code]"
        /// sorted by description. For example, code "M" with description "Married" shows "M
        /// [Married]" or "Married [M]". The blank item is inserted even when the category has no
        /// rows.
        /// </summary>
        private void LoadCodeAndBindDropDown(Code code, DropDownList ddl)
        {
            CodeBALClient clientcd = new CodeBALClient();
            DataTable dtCode = clientcd.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];
            if (dtCode.Rows.Count > 0)
            {
                DataColumn dc = dtCode.Columns.Add("DESC_CODE");
                // Column 0 is taken as the code and column 1 as the description, so the expression
                // depends on the service's column order.
                if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                    dc.Expression = dtCode.Columns[0].ColumnName + "+' ['+" + dtCode.Columns[1].ColumnName + "+']'";
                else
                    dc.Expression = dtCode.Columns[1].ColumnName + "+' ['+" + dtCode.Columns[0].ColumnName + "+']'";


                if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                    dtCode.DefaultView.Sort = dtCode.Columns[0].ColumnName + " ASC";
                else
                    dtCode.DefaultView.Sort = dtCode.Columns[1].ColumnName + " ASC";

                ddl.DataSource = dtCode;
                ddl.DataBind();
            }
            // This blank item is the "" value that the bind fallbacks, ClearRowValues and
            // unselected codes all depend on.
            ddl.Items.Insert(0, new ListItem("", ""));
        }
        /// <summary>
        /// First-load binding for every code dropdown: ddlCode n gets the active codes of category
        /// F01-F09 or F10-F30 (for example, n = 3 uses "F03"), covering 20 or 30 dropdowns
        /// depending on freefield30. One Code object is reused, and each call finishes before its
        /// category is changed for the next dropdown.
        /// </summary>
        private void DropdownBind()
        {
            Code code = new Code();
            code.IsActive = 1;
            DropDownList ddl;
            int maxcount;
            if (freefield30 != "1")
            {
                maxcount = 21;
            }
            else
            {
                maxcount = 31;
            }
            for (int i = 1; i < maxcount; i++)
            {
                string num = Convert.ToString(i);
                if (i < 10)
                {
                    code.Category.Code = "F0" + num;
                }
                else
                {
                    code.Category.Code = "F" + num;
                }
                ddl = (DropDownList)mvFreeField.FindControl("ddlCode" + num);
                LoadCodeAndBindDropDown(code, ddl);
            }
        }

        /// <summary>
        /// Client-triggered postback that rebuilds one code list through LoadDropdown.
        /// </summary>
        protected void btnLoadDropdown_Click(object sender, EventArgs e)
        {
            LoadDropdown();
        }

        /// <summary>
        /// Loads the department-rate rows of the current employee into gvDepartment. The grid is
        /// first emptied, so an error leaves it blank. The first table of the service result is
        /// bound, and it is kept in session for btnNew_Click. Any exception is shown as an error
        /// message.
        /// </summary>
        private void BindDepartment()
        {
            try
            {
                gvDepartment.DataSource = null;
                gvDepartment.DataBind();

                if (EPayrollSession.ShowDropdownList == "F")
                    empID = Master.txtEmpID_Master.Text;
                else
                    empID = Master.ddlEmp_Master.SelectedValue;

                CasualAllowanceBALClient proxyCasual = new CasualAllowanceBALClient();

                DataSet ds = proxyCasual.GetDepartmentSalary(empID, accesstoken);

                DataTable dt = ds.Tables[0];
                gvDepartment.DataSource = dt;
                gvDepartment.DataBind();

                for (int i = 0; i < gvDepartment.Rows.Count; i++)
                {
                    TextBox txtBox1 = (TextBox)gvDepartment.Rows[i].FindControl("txtDepartmentCode");
                    // A readonly attribute, unlike a disabled input, still posts its value, so
                    // btnSave_Click and imgDelete_Click can read the department code while users
                    // cannot type into it.
                    txtBox1.Attributes.Add("readonly", "readonly");
                }


                // btnNew_Click reads this table back to add a blank row without querying the
                // service again.
                Session["dtDepartment_session"] = dt;

            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error,ex.Message);
            }
        }

        /// <summary>
        /// Deletes every checked grid row for the current employee, one parameterized statement per
        /// row, matching on employee number and department code. A failing row shows its error and
        /// the loop goes on to the next row. The success message appears only when no row failed,
        /// and the grid is reloaded in every case.
        /// </summary>
        protected void imgDelete_Click(object sender, EventArgs e)
        {
            bool success = true;
            if (EPayrollSession.ShowDropdownList == "F")
                empID = Master.txtEmpID_Master.Text;
            else
                empID = Master.ddlEmp_Master.SelectedValue;

            // The @EMP_NO and @DEPARTMENT_CODE placeholders are filled from the map keys of the
            // same names, without the @ prefix.
            string sqlString = "DELETE FROM CASUAL_DEP_RATE WHERE EMP_NO= @EMP_NO AND DEPARTMENT_CODE=@DEPARTMENT_CODE";
            for (int i = 0; i < gvDepartment.Rows.Count; i++)
            {
                CheckBox chk1 = (CheckBox)gvDepartment.Rows[i].FindControl("chkDelete");
                try
                {
                    if (chk1.Checked)
                    {
                        Dictionary<string, object> map = new Dictionary<string, object>();

                        TextBox txtBox1 = (TextBox)gvDepartment.Rows[i].FindControl("txtDepartmentCode");

                        map.Add("EMP_NO", empID);
                        map.Add("DEPARTMENT_CODE", txtBox1.Text);

                        // A connection is opened and closed around each single delete, not once
                        // for the whole loop.
                        OpenDB();
                        DbConn.ExecuteNonQuery(sqlString, false, map);
                        CloseDB();

                    }
                }
                catch (Exception ex)
                {

                    MsgBoxPayroll(Page, MessageIcon.Error,ex.Message);

                    success = false;
                }
            }
            if (success)
                MsgBoxPayroll(this.Page, MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Delete);

            BindDepartment();
        }

        /// <summary>
        /// Adds an empty row at the top of the cached department table, with ID 0 and HR_RATE 0,
        /// and rebinds the grid so the user can fill it in. Nothing happens unless BindDepartment
        /// has cached a table earlier in the session. Setting IsPageRefresh keeps PreRender's
        /// LoadData from rebinding from the service, which would drop the new row.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            if (Session["dtDepartment_session"] != null)
            {
                DataTable dt = (DataTable)Session["dtDepartment_session"];

                DataRow dr = dt.NewRow();

                dr["ID"] = 0;
                dr["HR_RATE"] = 0;

                // Inserting at index 0 places the new row first. btnSave_Click then reads its ID 0
                // from DataKeys[0].
                dt.Rows.InsertAt(dr, 0);

                gvDepartment.DataSource = dt;
                gvDepartment.DataBind();

                for (int i = 0; i < gvDepartment.Rows.Count; i++)
                {
                    TextBox txtBox1 = (TextBox)gvDepartment.Rows[i].FindControl("txtDepartmentCode");
                    txtBox1.Attributes.Add("readonly", "readonly");
                }

                Session["dtDepartment_session"] = dt;
                IsPageRefresh = true;
            }
        }

        /// <summary>
        /// Validates all rows before saving any: no blank code or rate, and no repeated code after
        /// trimming. The comparison is case-sensitive, so "D1" and "d1" count as different codes;
        /// two "D1" rows stop at the second with "D1: department code already exist". Each row is
        /// then saved with its DataKeys ID, and the grid is reloaded.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            bool success = true;
            if (EPayrollSession.ShowDropdownList == "F")
                empID = Master.txtEmpID_Master.Text;
            else
                empID = Master.ddlEmp_Master.SelectedValue;

            try
            {
                List<string> listDepartmentCode = new List<string>();
                // The first pass only validates; a return from here leaves every row unsaved.
                for (int i = 0; i < gvDepartment.Rows.Count; i++)
                {
                    TextBox dCode = (TextBox)gvDepartment.Rows[i].FindControl("txtDepartmentCode");
                    TextBox rates = (TextBox)gvDepartment.Rows[i].FindControl("txtRate");

                    if (dCode.Text.Trim() == "" || rates.Text.Trim() == "")
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Department code / rate cannot be blank.");
                        return;
                    }

                    if (!listDepartmentCode.Contains(dCode.Text.Trim()))
                    {
                        listDepartmentCode.Add(dCode.Text.Trim());
                    }
                    else
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, dCode.Text.Trim() + ": department code already exist");
                        return;
                    }
                }

                for (int i = 0; i < gvDepartment.Rows.Count; i++)
                {

                    TextBox dCode = (TextBox)gvDepartment.Rows[i].FindControl("txtDepartmentCode");
                    TextBox rates = (TextBox)gvDepartment.Rows[i].FindControl("txtRate");

                    CasualAllowanceBALClient proxyCasual = new CasualAllowanceBALClient();

                    decimal rate = 0;
                    string departmentCode = "";
                    // The grid's DataKeyNames must include ID. Rows added by btnNew_Click carry 0.
                    int ID = Convert.ToInt32(gvDepartment.DataKeys[i].Values["ID"]);

                    // Convert.ToDecimal uses the current culture, and invalid text throws. Rows
                    // before the failing one have already been saved when the catch below runs.
                    rate = rates.Text == string.Empty ? 0 : Convert.ToDecimal(rates.Text);
                    departmentCode = dCode.Text;

                    // The fifth argument is the grid's row count plus one, the same for every row;
                    // for example, 3 rows send 4 each time.
                    proxyCasual.SaveDepartmentSalary(ID, empID, departmentCode, rate, gvDepartment.Rows.Count + 1, accesstoken);
                }

            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
                success = false;
            }

            if (success)
                MsgBoxPayroll(this.Page, MessageIcon.Info, EPayrollBasePage.MsgBoxMessageType.Save);

            BindDepartment();
        }

        /// <summary>
        /// Cancelling reloads from the service, which also drops rows added with btnNew_Click that
        /// were never saved.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            BindDepartment();
        }

        /// <summary>
        /// Fills listDepartment with the active "DEP" codes, shown as "description [code]" and
        /// sorted by description, using an access token fetched for this call. When there are no
        /// rows, the list is left unbound.
        /// </summary>
        private void DropdownListDataBind()
        {
            Code code = new Code();
            code.IsActive = 1;
            code.Category.Code = "DEP";
            AccessToken access = GetAccessToken();
            CodeBALClient clientcd = new CodeBALClient();
            DataTable dtCode = new DataTable();

            dtCode = clientcd.LoadCodeandDescriptionbyCategoryandIsActive(code, access).Tables[0];
            if (dtCode.Rows.Count > 0)
            {
                DataColumn dc = dtCode.Columns.Add("DESC_CODE");
                // Column 1 is the description and column 0 the code. Only the description column
                // name is trimmed before it goes into the expression.
                dc.Expression = dtCode.Columns[1].ColumnName.Trim() + "+' ['+" + dtCode.Columns[0].ColumnName + "+']'";
                dtCode.DefaultView.Sort = dtCode.Columns[1].ColumnName + " ASC";

                listDepartment.DataSource = dtCode;
                listDepartment.DataBind();
            }
        }

        /// <summary>
        /// Hides the base Master property with a typed N_EMS so that the master's controls and
        /// events can be used directly. The cast throws InvalidCastException when the page runs
        /// under another master.
        /// </summary>
        public new N_EMS Master
        {
            get { return (N_EMS)base.Master; }
        }
    }
}
