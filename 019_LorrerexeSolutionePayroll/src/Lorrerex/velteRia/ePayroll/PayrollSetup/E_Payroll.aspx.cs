/*
 * Code-behind for a per-employee payroll setup form: it loads one employee's payroll settings from
 * the employee service, binds them to the form, and saves the edited values back. Page_Init
 * subscribes the master page's Save and Cancel events. Page_Load prepares country- and
 * company-specific layout and binds the lookup dropdowns on first load. Page_PreRender reloads the
 * selected employee's data on every request except the explicit load-button postback. The loaded
 * Employee is kept in Session as the pre-edit snapshot and handed to SaveEPayrollData together
 * with the new values. The employee id is read from the master page's text box or dropdown,
 * depending on EPayrollSession.ShowDropdownList.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Linq;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.ePayroll.PayrollSetup;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BatchService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class N_E_Payroll : EPayrollBasePage
    {
        #region "Private Fields"
        /// <summary>
        /// Starts false on every request because each request builds a new page instance. Only
        /// btnEmploeeLoadData_Click sets it to true, and that stops Page_PreRender from loading a
        /// second time after the click handler has already loaded.
        /// </summary>
        private Boolean IsPageRefresh = false;
        /// <summary>
        /// Selected employee id, read again from the master page in each handler that needs it, so
        /// it reflects the current postback and not the value from when the form was bound.
        /// </summary>
        private String empID;

        /// <summary>
        /// Filled only when ShowDropdownList is "F"; in dropdown mode it stays empty, so PreRender
        /// then writes an empty SelectedEmpName to the session.
        /// </summary>
        private string empName  = "";
        /// <summary>
        /// Fetched in Page_Load on every request and passed to every code, batch and employee
        /// service call below.
        /// </summary>
        private AccessToken accesstoken;
        /// <summary>
        /// Master page buttons found by id in Page_Load; PreRender disables both on every request.
        /// </summary>
        private Button btnNew;
        private Button btnDelete;
        /// <summary>
        /// Loaded only for the PPS / Indonesia column check, which runs in both Page_Load and
        /// Page_PreRender.
        /// </summary>
        private AccessTokenDB accesstokenDB;

        #endregion

        /// <summary>
        /// Employee object as it stood when last loaded. Save passes it to SaveEPayrollData with
        /// the edited object and then clears it. The PreRender reload after a save stores a fresh
        /// snapshot.
        /// </summary>
        public Object Session_old_object
        {
            get
            {

                return Session["old_object"];
            }
            set { Session["old_object"] = value; }
        }
        /// <summary>
        /// Non-restricted users, where sIsResUser is not "Y", always get true. For a refused
        /// restricted user the warning box is shown and the master is switched through
        /// DisableAndEnable(true, "") before returning.
        /// </summary>
        protected Boolean RestrictedUser()
        {
            if (EPayrollSession.sIsResUser == "Y")
            {
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    empID = Master.txtEmpID_Master.Text;

                }
                else
                {
                    empID = Master.ddlEmp_Master.SelectedValue;
                }
                if (EPayrollSession.ProfileEmpNo.ToString().Trim().ToUpper() == empID.ToString().Trim().ToUpper())
                {
                    IsPageRefresh = false;
                    Master.DisableAndEnable(true,"");
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Modify Record is denied by access control.", false, null);
                    return false;
                }
            }
            return true;
        }

        #region "Events"

        /// <summary>
        /// Runs before any click handler. The country layout and the readonly attributes are
        /// applied on every request, while the dropdowns are bound only on the first GET. The
        /// selected values after that are restored from view state.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

            ToggleCountries(); 

            HtmlAnchor a = (HtmlAnchor)Master.FindControl("linkepayroll");
            a.Attributes.Add("class", "nav-link active");
            accesstoken = GetAccessToken();
            btnNew = (Button)Master.FindControl("btnNew");
            btnDelete = (Button)Master.FindControl("btnDelete");

#region "D: Epayroll Access right for Individual Form"
            Master.PageAccess = "300010"; 

#endregion
            if (EPayrollSession.Customize_Company == "STE")
                chkChangeCPFFWLSDF.Text = chkChangeCPFFWLSDF.Text.Replace("MSO", "TALMS");

            // On postbacks the bound dropdowns and the working code grid keep their items, so they
            // are not queried again.
            if (!Page.IsPostBack)
            {
                CheckForDataChanges = true;
                // Clicks on these buttons skip the unsaved-changes prompt enabled by
                // CheckForDataChanges.
                base.BypassPromptIds = new string[] { "btnSave", "btnDelete", "btnCancel", "btnNew", "btnActivateRegin", "btnChange" };

                DropdownBind();
            }

            //Popup IFrames
          JQueryDialog("divEmployeeSearch", Master.btnEmpSearch_Master.ID, "Employee Search",
                685, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.None,
               "IFrameEmpSearch", "../PayrollSetup/EmployeeSearch.aspx");

            // These boxes show computed or loaded figures. Master_Save_Click reads none of them,
            // so they can never change the saved record, and they stay safe to mask in HideWage.
            txtBasicSalary.Attributes.Add("readonly", "readonly");
            txtIncrement.Attributes.Add("readonly", "readonly");
            txtNewSalary.Attributes.Add("readonly", "readonly");
            txtDailyRate.Attributes.Add("readonly", "readonly");
            txtHourlyRate.Attributes.Add("readonly", "readonly");
            txtPayGroup.Attributes.Add("readonly", "readonly");
           
            // Indonesia uses its own wording for the fund-change checkbox and hides batch group
            // selection. For that country the batch dropdown is still bound, but the user never
            // sees it.
            if (EPayrollSession.Country == "INDONESIA")
            {
                chkChangeCPFFWLSDF.Text = "Change BPJS?";
                lblBatch.Visible = false;
                ddlBatchGroup.Visible = false;
                if (EPayrollSession.Customize_Company == "PPS")
                {
                    Payslip_MSG3.Visible = true;
                    Payslip_MSG4.Visible = true;
                    Payslip_MSG5.Visible = true;
                    // For PPS the service reports the missing columns as a text list. When the
                    // list is non-empty the warning is raised here and again in PreRender.
                    accesstokenDB = GetAccessTokenDB(); // Load AccessToken
                    Lorrerex.eSolution.ePayroll.ReportService.ReportBALClient clientReport = new Lorrerex.eSolution.ePayroll.ReportService.ReportBALClient();
                    string errorMessage = clientReport.CheckColumnsExist(accesstokenDB);
                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Warning, errorMessage + "are not exist. \r\n Please contact support for assistance.", false, null);
                        // Returning here also skips the JqueryConfirmDialog call at the end of
                        // Page_Load.
                        return;
                    }
                }
                else
                {
                    Payslip_MSG3.Visible = false;
                    Payslip_MSG4.Visible = false;
                    Payslip_MSG5.Visible = false;
                }
            }
            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Page method called from client script for the employee search box. Each employee cached
        /// in the session becomes one line, for example "E01 - NAME - 3" followed by a newline. An
        /// empty cached list returns an empty string, and only a missing session entry falls back
        /// to N_EMS.GetEmployeeForAutoComplete.
        /// </summary>
        [System.Web.Services.WebMethod]
        [System.Web.Script.Services.ScriptMethod()]
        public static string GetEmployeeSearchID()
        {
            string empno = string.Empty;
            string values = string.Empty;
            if (HttpContext.Current.Session["employeedata_session"] != null)
            {
                List<Lorrerex.eSolution.ePayroll.BO.EmployeeAutoComplete> list = (List<Lorrerex.eSolution.ePayroll.BO.EmployeeAutoComplete>)
                HttpContext.Current.Session["employeedata_session"];
                
                for (int i = 0; i < list.Count; i++)
                {
                    empno = ConvertUtil.ConvertObjToStr(list[i].EMP_NO + " - " + list[i].EMP_NAME + " - " + list[i].SRNO.ToString());
                    values = values + empno + Environment.NewLine;
                    
                }

                return values;
            }
            else
                return N_EMS.GetEmployeeForAutoComplete();
           

        }

       
        private void AuditUpdateEpayRoll()
        {
        }


        #endregion

        #region "Method"
       
        /// <summary>
        /// Fetches the active codes for the category set on code and adds a computed display
        /// column. The table is bound to ddl, and a blank first item is always inserted, even when
        /// the table is empty. The blank item is what lets PayrollDataBind fall back to
        /// SelectedValue = "".
        /// </summary>
        private void LoadCodeAndBindDropDown(Code code, DropDownList ddl)
        {
            CodeBALClient CodeBalClient = new CodeBALClient();

            DataTable dtDropDown = CodeBalClient.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];
            if (dtDropDown.Rows.Count > 0)
            {
                
                // The display text joins the first two columns, in an order set by
                // DisplayDropdownBy. With first-column value "M" and second-column value
                // "MONTHLY", "code" gives "M [MONTHLY]" and any other setting gives "MONTHLY [M]".
                DataColumn Column = dtDropDown.Columns.Add("DESC_CODE");
                if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                    Column.Expression = dtDropDown.Columns[0].ColumnName + "+' ['+" + dtDropDown.Columns[1].ColumnName + "+']'";
                else
                    Column.Expression = dtDropDown.Columns[1].ColumnName + "+' ['+" + dtDropDown.Columns[0].ColumnName + "+']'";

                // A DataTable is bound through its DefaultView, so this sort on the leading
                // display column sets the item order in the dropdown.
                if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")                
                    dtDropDown.DefaultView.Sort = dtDropDown.Columns[0].ColumnName + " ASC";
                else
                    dtDropDown.DefaultView.Sort = dtDropDown.Columns[1].ColumnName + " ASC";
               
                ddl.DataSource = dtDropDown;
                ddl.DataBind();
                
            }
            // Inserted after DataBind because binding replaces the item list; inserting earlier
            // would lose the item.
            ddl.Items.Insert(0, new ListItem("", ""));
        }
        /// <summary>
        /// Called only on the first GET. It fills the formula, pay type, festival advance and batch
        /// dropdowns, plus the working code grid, and caches the working codes in the session for
        /// PayrollDataBind to look up.
        /// </summary>
        private void DropdownBind()
        {

                // One Code object is reused for every lookup. Only Category.Code changes between
                // calls, so IsActive = 1 applies to all of them.
                Code oCode = new Code();
                oCode.IsActive = 1;

                oCode.Category.Code = "DAI";
                LoadCodeAndBindDropDown(oCode, ddlDailyRateFormula);

                // Still category "DAI", so the NPL formula list offers the same codes as the daily
                // rate formula list.
                LoadCodeAndBindDropDown(oCode, ddlNPLDailyFormula);


                oCode.Category.Code = "PAT";
                LoadCodeAndBindDropDown(oCode, ddlPayType);

               
                oCode.Category.Code = "FEA";
                LoadCodeAndBindDropDown(oCode, ddlSRFestivalAdvanced);


                BatchBALClient batchClient = new BatchBALClient();
                Period period = new Period();
                Cycle oCycle = new Cycle();

                period.sPeriod = LoginSession.Period;
                oCycle.Code = LoginSession.Cycle;

                List<Batch> BatchList = new List<Batch>();

                // Batches for the login period and cycle. No blank item is inserted here, which is
                // why PayrollDataBind checks for "" before selecting it.
                BatchList = batchClient.LoadByPeriodCycle(period, oCycle, accesstoken);
                ddlBatchGroup.DataSource = BatchList;
                ddlBatchGroup.DataBind();              

     
                     CodeBALClient clientworkingcode = new CodeBALClient();
                     Category oCategory = new Category();
                     WorkCode oworkcode = new WorkCode();
                     Country country = new Country();

                     List<Code> codelist = new List<Code>();

                     period.Year = LoginSession.Year;
                     oworkcode.YRCODE = LoginSession.Year;                         

                     country.Code = EPayrollSession.Country;
                    
                     codelist = new List<Code>();                                         
                     codelist = clientworkingcode.LoadWorkCodeSetupByYear(oworkcode, accesstoken);                    
                     // Kept in the session because the grid is bound only on the first GET, while
                     // PayrollDataBind needs this list on every reload to turn the stored code
                     // into its description.
                     Session["workingcodelist"] = codelist;

                         gvWorkingCode.DataSource = codelist;
                         gvWorkingCode.DataBind();
                         if (gvWorkingCode.Columns.Count > 0)
                         {
                             // Hides the grid's first column; the code and description are read
                             // from the lblCode and lblDesc labels inside each row.
                             gvWorkingCode.Columns[0].Visible = false;


                             for (int i = 0; i < gvWorkingCode.Rows.Count; i++)
                             {
                                 gvWorkingCode.Rows[i].Attributes["onmouseover"] = "this.style.cursor='pointer';";
                                 gvWorkingCode.Rows[i].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvWorkingCode, "Select$" + gvWorkingCode.Rows[i].RowIndex);//fire grid row changed events        
                                 string code = HttpUtility.HtmlDecode(((Label)gvWorkingCode.Rows[i].FindControl("lblCode")).Text).Replace("'", "\"");
                                 string descr = HttpUtility.HtmlDecode(((Label)gvWorkingCode.Rows[i].FindControl("lblDesc")).Text).Replace("'", "\"");
                                 // Clicking a row calls the client-side GetValue with the row's
                                 // code and description. Apostrophes become double quotes so they
                                 // cannot end the single-quoted script arguments. This assignment
                                 // replaces the postback handler set on the line above.
                                 gvWorkingCode.Rows[i].Attributes["onclick"] = string.Format("javascript:GetValue('" + code + "','" + descr + "');", gvWorkingCode.Rows[i].RowIndex);
                                 
                             }
                             
                         }

        }

        /// <summary>
        /// Runs before every data load because the weekly pay types depend on the currently
        /// selected employee's pay group shown on the master page. Re-running it is harmless: an
        /// item is only inserted when it is missing and only removed when it is present.
        /// </summary>
        private void WeeklyPayTypeBinding()
        {
            if ((Master.lblPayGroup_Master.Text.ToUpper() == "WEEKLY") || EPayrollSession.Customize_Company == "RES"
                || EPayrollSession.CasualLabourSystem == "1")
            {
                if (ddlPayType.Items.FindByValue("D1W") == null)
                {
                    // Index 1 and 2 place the weekly types directly after the blank item at index
                    // 0 and ahead of the bound codes.
                    ddlPayType.Items.Insert(1, new ListItem("DAILY RATED PAID WEEKLY [D1W]", "D1W"));
                }
                if (ddlPayType.Items.FindByValue("HRW") == null)
                {
                    ddlPayType.Items.Insert(2, new ListItem("HOURLY RATED PAID WEEKLY [HRW]", "HRW"));
                }
            }
            else
            {
                ListItem li = ddlPayType.Items.FindByValue("D1W");
                if (li != null)
                {
                    ddlPayType.Items.Remove(li);
                }

                li = ddlPayType.Items.FindByValue("HRW");
                if (li != null)
                {
                    ddlPayType.Items.Remove(li);
                }
            }

            // The worker type list is rebuilt from scratch on each call. When the casual labour
            // system is off the list is left empty, and PayrollDataBind then blanks obj.WorkType.
            if (EPayrollSession.CasualLabourSystem == "1")
            {
                lblWorkerType.Visible = true;
                ddlWorkerType.Visible = true;
                ddlWorkerType.Items.Clear();
                ddlWorkerType.Items.Insert(0, new ListItem("", ""));
                ddlWorkerType.Items.Insert(1, new ListItem("NORMAL [N]", "N"));
                ddlWorkerType.Items.Insert(2, new ListItem("CASUAL [C]", "C"));
                ddlWorkerType.Items.Insert(3, new ListItem("CONTRACT [A]", "A"));
            }
            else
            {
                lblWorkerType.Visible = false;
                ddlWorkerType.Visible = false;
                ddlWorkerType.Items.Clear();
            }
        }

        /// <summary>
        ///  Method to Retrieve ePayroll Data
        /// </summary>

        protected void LoadEmployeePayRollData()
        {
            Employee obj = new Employee();
            EmployeeBALClient EmployeeClient = new EmployeeBALClient();

          
            // Same id source rule as in RestrictedUser and PreRender: the typed id when the
            // dropdown is hidden, otherwise the dropdown selection.
            if (EPayrollSession.ShowDropdownList == "F")
            {
                empID = Master.txtEmpID_Master.Text;
                empName = Master.txtEmpName_Master.Text;
            }
            else
            {
                empID = Master.ddlEmp_Master.SelectedValue;
            }
            // Remembers which employee the form was bound for. Master_Save_Click compares it with
            // the current selection before saving.
            hfEmpID.Value = empID;

            obj.No = empID;
            obj.Period.Value = LoginSession.Period;
            obj.Period.Year = LoginSession.Year;

            obj.PayGroup.Code = Master.lblPayGroup_Master.Text;
            obj.PayGroup.Period.Value = LoginSession.Period;
            obj.PayGroup.Period.Year = LoginSession.Year;
            obj.COUNTRY_NAME = EPayrollSession.Country;
            obj.Customize_Company = EPayrollSession.Customize_Company;
            // Only the "Q" setting passes the WQuery value to the service; "Y" is handled later by
            // masking the wage fields.
            if (EPayrollSession.sIsWageHIde == "Q")
            {
                obj.HideWageQuery = EPayrollSession.WQuery;
            }

            // The two wage-setup messages are shown as-is in a wider box, and any other failure
            // shows the full exception text. In both cases the method carries on, storing and
            // binding obj with the values set above.
            try
            {
                obj = EmployeeClient.GetEPayrollData(obj, accesstoken);
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("Invalid Hour Worked Per Year"))
                    MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, 600, false);
                else if (ex.Message.Contains("Invalid Working Hour"))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, 600, false);
                }
                else
                    MsgBox.ErrPrompt(Page, ex.ToString());
            }

            // This snapshot is what Save sends as the old object, so it has to be taken on the
            // same load that filled the form.
            Session_old_object = obj;
            PayrollDataBind(obj);

        }
        /// <summary>
        /// Binding PayRoll Data
        /// </summary>
        /// <param name="obj"></param>
        private void PayrollDataBind(Employee obj)
        {
            // Copies the loaded employee into the controls. Any exception here is reported and
            // CloseDB is called. The wage masking after the try block runs either way.
            try
            {
                txtPayGroup.Text = obj.PayGroup.Code.ToUpper().Trim();


                // Setting SelectedValue to a value the list does not hold throws in ASP.NET. Each
                // stored code is therefore checked first, and a missing code falls back to the
                // blank item that LoadCodeAndBindDropDown inserts.
                if (ddlDailyRateFormula.Items.FindByValue(obj.PayGroup.DailyRateFormula.Trim()) != null)
                {
                    ddlDailyRateFormula.SelectedValue = obj.PayGroup.DailyRateFormula;
                }
                else
                {
                    ddlDailyRateFormula.SelectedValue = "";
                }

                if (ddlNPLDailyFormula.Items.FindByValue(obj.PayGroup.NplFormula.Trim()) != null)
                {
                    ddlNPLDailyFormula.SelectedValue = obj.PayGroup.NplFormula;
                }
                else
                {
                    ddlNPLDailyFormula.SelectedValue = "";
                }

                if (ddlPayType.Items.FindByValue(obj.PayType.Code.Trim()) != null)

                {
                    ddlPayType.SelectedValue = obj.PayType.Code;
                }
                else
                {
                    ddlPayType.SelectedValue = "";
                }
                
                txtMidMonthPayPercent.Text = obj.MidMonthPercent.ToString();
                txtMidMonthPayAmt.Text = String.Format("{0:n2}", obj.MidMonthAmt);
                txtBonusFactor.Text = obj.Bonus_factor == 0 ? "" : Convert.ToDecimal(obj.Bonus_factor).ToString();

                txtHrWorkYr.Text = obj.PayGroup.HourWorkPerYear.ToString();
                txtDayWorkWk.Text = obj.PayGroup.DayWorkPerWeek.ToString();

                // The batch list has no guaranteed blank item, so the selection is cleared when
                // neither the stored group nor "" is present.
                if (ddlBatchGroup.Items.FindByValue(obj.Batch_group.Trim()) != null)
                {
                    ddlBatchGroup.SelectedValue = obj.Batch_group;
                }
                else
                {
                    if (ddlBatchGroup.Items.FindByValue("") != null)
                        ddlBatchGroup.SelectedValue = "";
                    else
                        ddlBatchGroup.ClearSelection();
                }
                txtPayslipMsg1.Text = obj.Message1;
                txtPayslipMsg2.Text = obj.Message2;

                if (EPayrollSession.Customize_Company == "PPS" && EPayrollSession.Country == "INDONESIA")
                {
                    txtPayslipMsg3.Text = obj.Message3;
                    txtPayslipMsg4.Text = obj.Message4;
                    txtPayslipMsg5.Text = obj.Message5;
                }

                // Restricted users always get false and cannot save their own record. The check
                // compares the profile employee number with the selected id, both trimmed and
                // upper-cased. On refusal it also clears IsPageRefresh, so PreRender
                // reloads the stored data over the user's edits.
                txtRemark1.Text = obj.Remark1;
                txtRemark2.Text = obj.Remark2;
                chkChangeCPFFWLSDF.Checked = obj.bIsChangefund; 

                // The box is ticked by the flag or by a percent that prints exactly as "50". A
                // MidMonthPercent of 50 prints "50" and ticks it; 50.5 prints "50.5" and does not.
                chkSemiMonth.Checked = (obj.Is_semi_month == "T" || txtMidMonthPayPercent.Text == "50") ? true : false;
                hfTenureService.Value = obj.Employment.Tenure_serv;

                // The worker type list is empty unless the casual labour system is on, so outside
                // it the value is cleared on the object instead of being selected.
                if (EPayrollSession.CasualLabourSystem == "1")
                    ddlWorkerType.SelectedValue = (ddlWorkerType.Items.FindByValue(obj.WorkType.Trim()) != null ? obj.WorkType : "");
                else
                    obj.WorkType = "";

                // Reads the list cached by DropdownBind on the first GET. The stored code goes
                // into the hidden field for Save, and its description, when found, goes into the
                // visible box.
                List<Code> codelist = (List<Code>)Session["workingcodelist"];


                hfSRWorkingCode.Value = obj.IsCP22A_old;

                if (codelist.Count > 0)
                {
                    Code code = codelist.AsEnumerable().Where(code1 => code1.CODE.Trim() == obj.IsCP22A_old.Trim()).FirstOrDefault();

                    if (code != null)
                    {
                        txtSRWorkingCode.Text = code.DESC;
                    }
                }
                txtSRWorkingCodeSalaryMonth.Text = obj.FundInitial;

                // The stored value "F" is shown as the dropdown's "N" item, and Save maps "N" back
                // to "F". The round trip therefore keeps the stored value unchanged.
                if (obj.Employment.Festival_advance == "F")
                {
                    // Worker Advance 
                    ddlSRFestivalAdvanced.SelectedValue = ddlSRFestivalAdvanced.Items.FindByValue("N") != null ? "N" : "";
                }
                else
                {
                    ddlSRFestivalAdvanced.SelectedValue = (ddlSRFestivalAdvanced.Items.FindByValue(obj.Employment.Festival_advance) != null ? obj.Employment.Festival_advance : "");
                }

                //Added the Round Off Based on Pay Para 1 table -Field Code6 


                BaseAdapter objAdap = new BaseAdapter();
                // With the "basicrate_follow_wd_rounding" setting at "1", the decimal places come
                // from CODE6 of the DEFAULT profile's first PayPara1 row. The value is 2 when the
                // table is empty or CODE6 is null.
                string paraSetup = objAdap.LoadSetupParam("basicrate_follow_wd_rounding", "ePayroll");
                if (paraSetup == "1")
                {
                    int decimalpts = 2;
                    DataTable dtRoundOff = objAdap.LoadPayPara1ByProfile("DEFAULT", "PayPara1");
                    if (dtRoundOff.Rows.Count > 0)
                        decimalpts = dtRoundOff.Rows[0]["CODE6"] != DBNull.Value ? Convert.ToInt32(dtRoundOff.Rows[0]["CODE6"]) : 2;

                    // For example, CODE6 = 3 gives "{0:n3}", so 1234.5678 shows as "1,234.568"
                    // with a group separator.
                    string format = "{0:n" + decimalpts.ToString() + "}";
                    txtDailyRate.Text = String.Format(format, obj.DailyRate);
                    txtHourlyRate.Text = String.Format(format, obj.HourlyRate);
                }
                else
                {
                    // Without the setting the rates use a fixed two-place format and no group
                    // separator, so 1234.5678 shows as "1234.57".
                    txtDailyRate.Text = obj.DailyRate.ToString("0.00");
                    txtHourlyRate.Text = obj.HourlyRate.ToString("0.00");
                }

                if (EPayrollSession.Customize_Company == "TPL")
                {
                    if (obj.EmpMisc.AWS_IND == "T")
                        chkAWSIndicator.Checked = true;
                    else
                        chkAWSIndicator.Checked = false;
                }

                if (EPayrollSession.Customize_Company == "TPLM")
                {
                    if (obj.EmpMisc.AWS_IND == "T")
                        chkAwsIndicatorMAL.Checked = true;
                    else
                        chkAwsIndicatorMAL.Checked = false;
                }
                

                txtBasicSalary.Text = String.Format("{0:n2}", obj.Progression.Oldsalary);
                txtNewSalary.Text = String.Format("{0:n2}", obj.Progression.Newslary);
                txtIncrement.Text = String.Format("{0:n2}", obj.Progression.Incrementsalary);
                // Each Yes/No radio pair is set explicitly on both buttons, so a previous state
                // cannot leave both checked. Any value other than "T" selects No.
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    if (obj.IS_HRD == "T")
                    {
                        rdbtnCalHRDYes.Checked = true;
                        rdbtnCalHRDNo.Checked = false;
                    }
                    else
                    {
                        rdbtnCalHRDNo.Checked = true;
                        rdbtnCalHRDYes.Checked = false;
                    }

                    if (obj.Is_pcb == "T")
                    {
                        rdbtnCalPCBYes.Checked = true;
                        rdbtnCalPCBNo.Checked = false;
                    }
                    else
                    {
                        rdbtnCalPCBNo.Checked = true;
                        rdbtnCalPCBYes.Checked = false;
                    }
                    ddlMidMthDetEPF.SelectedValue = obj.IS_MID_DEDUCT_EPF;
                    ddlMidMthDetSOCSO.SelectedValue = obj.IS_MID_DEDUCT_SOCSO;
                    ddlMidMonthDedEis.SelectedValue = obj.IS_MID_DEDUCT_EIS;

                    // Fund changing (Malaysia only)
                    if (obj.bIsChangefund)
                    {
                        rdbtnChangeEPFSocsoYes.Checked = true;
                        rdbtnChangeEPFSocsoNo.Checked = false;
                    }
                    else
                    {
                        rdbtnChangeEPFSocsoNo.Checked = true;
                        rdbtnChangeEPFSocsoYes.Checked = false;
                    }

                }

            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("Invalid Hour Worked Per Year"))
                    MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false, null);
                else if (ex.Message.Contains("Invalid Working Hour"))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false, null);
                }
                else
                    MsgBox.ErrPrompt(Page, ex.ToString());
                CloseDB();
            }
            // A global "Y" setting masks the wage fields for every employee. Otherwise
            // obj.IsBoolean masks them for this employee only.
            if (EPayrollSession.sIsWageHIde == "Y")
            {
                HideWageData(true);
            }
            else
            {
                if (obj.IsBoolean)
                {
                    HideWageData(true);
                }
            }


        }
        /// <summary>
        /// Masks the wage boxes when either the global "Y" setting or the caller's flag asks for
        /// it. With both set, HideWage runs twice with the same result.
        /// </summary>
        private void HideWageData(Boolean IsThisEmpHideWage)
        {
            //Hide the all the Wage Controls for all Employee
            if (EPayrollSession.sIsWageHIde == "Y")
            {
                HideWage();
            }
            //Hide the all the Wage Controls for Selected Employee
            if (IsThisEmpHideWage)
            {
                HideWage();
            }
        }

        /// <summary>
        /// Disables the five wage boxes and overwrites their text with asterisks. Save reads none
        /// of them, so the mask never reaches the saved record.
        /// </summary>
        private void HideWage()
        {
            txtNewSalary.Enabled = false;
            txtBasicSalary.Enabled = false;
            txtIncrement.Enabled = false;
            txtDailyRate.Enabled = false;
            txtHourlyRate.Enabled = false;
            txtNewSalary.Text = "**********";
            txtBasicSalary.Text = "**********";
            txtIncrement.Text = "**********";
            txtDailyRate.Text = "**********";
            txtHourlyRate.Text = "**********";
           
        }
        /// <summary>
        /// The pay type items must be adjusted before the employee data is bound, so that a stored
        /// D1W or HRW pay type can be found and selected.
        /// </summary>
        protected void LoadData()
        {
            WeeklyPayTypeBinding();
            LoadEmployeePayRollData();
            
            
        }

        /// <summary>
        /// Runs after any click handler. It publishes the selected employee to the session and
        /// reloads the form unless the load button already did so in this request. After a save or
        /// a failed validation, the reload therefore shows the stored values again.
        /// </summary>
        protected void Page_PreRender(object sender, System.EventArgs e)
        {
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

            // An empty id means no employee is selected, so the master's background color is left
            // unchanged.
            if (empID != String.Empty)
            {
                Master.SetBackGroundColorForEmpSelectionByDate(empID);
            }
            // Other pages read the selected employee from the session, so it is updated on every
            // request, including with empty values.
            EPayrollSession.SelectedEmpNo = empID;
            EPayrollSession.SelectedEmpName = empName;

            // When the PPS columns are missing, the early return skips the data load, the AWS
            // checkbox visibility and SetDirtyOff.
            if (EPayrollSession.Country == "INDONESIA" && EPayrollSession.Customize_Company == "PPS")
            {
                accesstokenDB = GetAccessTokenDB(); // Load AccessToken
                Lorrerex.eSolution.ePayroll.ReportService.ReportBALClient clientReport = new Lorrerex.eSolution.ePayroll.ReportService.ReportBALClient();
                string errorMessage = clientReport.CheckColumnsExist(accesstokenDB);
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, errorMessage + "are not exist. \r\n Please contact support for assistance.", false, null);
                    return;
                }
            }

            // Only btnEmploeeLoadData_Click sets the flag, because it has already called LoadData
            // in this request.
            if (!IsPageRefresh)
            {
                LoadData();
            }

            // Both AWS checkboxes start hidden, and at most one is shown, chosen by the company
            // code.
            chkAWSIndicator.Visible = false;
            chkAwsIndicatorMAL.Visible = false;

            if (EPayrollSession.Customize_Company == "TPLM")
            {
                chkAwsIndicatorMAL.Visible = true;
            }
            else if (EPayrollSession.Customize_Company == "TPL")
            {
                chkAWSIndicator.Visible = true;
            }

            // The controls were just reloaded from stored data, so the client-side dirty flag is
            // reset to stop the unsaved-changes prompt.
            SetDirtyOff();
        }

        /// <summary>
        /// Loads the selected employee right away and sets IsPageRefresh so PreRender does not load
        /// a second time.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            IsPageRefresh = true;
            LoadData();
        }

        /// <summary>
        /// The handlers are attached during Init so they exist before the master page raises its
        /// button events later in the same postback.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            Master.MasterSaveButton_Click += new EventHandler(Master_Save_Click);
            Master.MasterCancel_Click += new EventHandler(Master_Cancel_Click);
        }

        /// <summary>
        /// Checks access and that the form still belongs to the selected employee, validates the
        /// mid-month fields and builds a new Employee from the controls. It then saves it against
        /// the session snapshot. A non-numeric entry makes Convert throw, and the catch at the end
        /// reports the exception message.
        /// </summary>
        protected void Master_Save_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser()) return;  // For Restricted User

            try
            {
                EmployeeBALClient client = new EmployeeBALClient();
                Employee objEmp = new Employee();


                if (EPayrollSession.ShowDropdownList == "F")
                {
                    empID = Master.txtEmpID_Master.Text;
                    empName = Master.txtEmpName_Master.Text;
                }
                else
                {
                    empID = Master.ddlEmp_Master.SelectedValue;
                }

                // hfEmpID holds the employee the form was bound for. A different current selection
                // means these values belong to another employee, so the save is refused.
                if (hfEmpID.Value.Trim() != empID.Trim())
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Something went wrong. Please refresh the page.", false, null);
                    return;
                }
                objEmp.No = empID;
                objEmp.Period.Value = LoginSession.Period;
                objEmp.Cycle.Code = LoginSession.Cycle;

                if (txtMidMonthPayAmt.Text.Trim() == "")
                {
                    objEmp.MidMonthAmt = 0;
                }
                else
                {
                    // Accepts 0 through 999999999999999 inclusive; for example "1500.50" saves
                    // 1500.5 and "-1" is rejected. An empty box saves 0.
                    if (Convert.ToDouble(txtMidMonthPayAmt.Text) >= 0 && Convert.ToDouble(txtMidMonthPayAmt.Text) <= 999999999999999)
                    {
                        objEmp.MidMonthAmt = Convert.ToDouble(txtMidMonthPayAmt.Text);
                    }
                    else
                    {
                        MsgBox.ErrPrompt(Page, "Invalid Mid Mth Pay Amount Value!");
                        if (Page.IsValid)
                            SetDirtyOff();
                        return;
                    }
                }

                if (txtMidMonthPayPercent.Text.Trim() == "")
                {
                    objEmp.MidMonthPercent = 0;
                }
                else
                {
                    // Accepts 0 through 100 inclusive; "50" saves 50, "120" is rejected, and an
                    // empty box saves 0.
                    if (Convert.ToDouble(txtMidMonthPayPercent.Text) >= 0 && Convert.ToDouble(txtMidMonthPayPercent.Text) <= 100)
                    {
                        objEmp.MidMonthPercent = Convert.ToDouble(txtMidMonthPayPercent.Text);
                    }
                    else
                    {
                        MsgBox.ErrPrompt(Page, "Invalid Mid Mth Pay Percentage Value!");
                        if (Page.IsValid)
                            SetDirtyOff();
                        return;
                    }
                }

                // An empty box saves 0, and PayrollDataBind shows a stored 0 as an empty box, so
                // an unused bonus factor round-trips as blank.
                objEmp.Bonus_factor = txtBonusFactor.Text.Trim() == "" ? 0 : Convert.ToDecimal(txtBonusFactor.Text);

                objEmp.PayGroup.DailyRateFormula = ddlDailyRateFormula.SelectedValue.Trim();

                objEmp.PayGroup.NplFormula = ddlNPLDailyFormula.SelectedValue.Trim();
                objEmp.PayType.Code = ddlPayType.SelectedValue.Trim();
                objEmp.PayGroup.HourWorkPerYear = txtHrWorkYr.Text.Trim() == "" ? 0 : Convert.ToDouble(txtHrWorkYr.Text.Trim());
                objEmp.PayGroup.DayWorkPerWeek = txtDayWorkWk.Text.Trim() == "" ? 0 : Convert.ToDouble(txtDayWorkWk.Text.Trim());

                // When no batch is selected the record is saved with the group "DEFAULT".
                objEmp.Batch_group = (ddlBatchGroup.SelectedValue == "" ? "DEFAULT" : ddlBatchGroup.SelectedValue);
                
                objEmp.Message1 = txtPayslipMsg1.Text;
                objEmp.Message2 = txtPayslipMsg2.Text;
                if (EPayrollSession.Country == "INDONESIA" && EPayrollSession.Customize_Company == "PPS")
                {
                    objEmp.Message3 = txtPayslipMsg3.Text;
                    objEmp.Message4 = txtPayslipMsg4.Text;
                    objEmp.Message5 = txtPayslipMsg5.Text;
                }
                objEmp.Remark1 = txtRemark1.Text;
                objEmp.Remark2 = txtRemark2.Text;
                objEmp.Is_semi_month = chkSemiMonth.Checked ? "T" : "F";
                objEmp.bIsChangefund = chkChangeCPFFWLSDF.Checked ? true : false;

                objEmp.WorkType = ddlWorkerType.SelectedValue;

                objEmp.IsCP22A_old = hfSRWorkingCode.Value.Trim();
                objEmp.FundInitial = txtSRWorkingCodeSalaryMonth.Text.Trim();

                // Worker Advance 
                objEmp.Employment.Festival_advance = ddlSRFestivalAdvanced.SelectedValue == "N" ? "F" : ddlSRFestivalAdvanced.SelectedValue;

                objEmp.Employment.Employee.No = empID;

                objEmp.Employment.Tenure_serv = hfTenureService.Value;

                // AWS_IND comes from whichever AWS checkbox belongs to the session's company:
                // chkAWSIndicator for TPL, chkAwsIndicatorMAL for TPLM.
                if (EPayrollSession.Customize_Company == "TPL" || EPayrollSession.Customize_Company == "TPLM")
                {                    
                    objEmp.EmpMisc.Employee.No = empID;
                    objEmp.Esetup0.Customize_Company = "TPL";
                    if (EPayrollSession.Customize_Company == "TPL")
                    {
                        if (chkAWSIndicator.Checked == true)
                            objEmp.EmpMisc.AWS_IND = "T";
                        else
                            objEmp.EmpMisc.AWS_IND = "F";
                    }
                    else
                    {
                        if (chkAwsIndicatorMAL.Checked == true)
                            objEmp.EmpMisc.AWS_IND = "T";
                        else
                            objEmp.EmpMisc.AWS_IND = "F";
                    }
                    
                }

                // Malaysia-only fields. Here the Yes radio button sets bIsChangefund, replacing
                // the checkbox value set earlier, and an empty mid-month deduction selection is
                // saved as an empty string.
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    objEmp.Country = EPayrollSession.Country;

                    if (rdbtnCalHRDYes.Checked == true)
                        objEmp.IS_HRD = "T";
                    else
                        objEmp.IS_HRD = "F";

                    if (rdbtnCalPCBYes.Checked == true)
                        objEmp.Is_pcb = "T";
                    else
                        objEmp.Is_pcb = "F";

                    objEmp.IS_MID_DEDUCT_EPF = String.IsNullOrEmpty(ddlMidMthDetEPF.SelectedValue) 
                        ? string.Empty : ddlMidMthDetEPF.SelectedValue;
                    objEmp.IS_MID_DEDUCT_SOCSO = String.IsNullOrEmpty(ddlMidMthDetSOCSO.SelectedValue) 
                        ? string.Empty : ddlMidMthDetSOCSO.SelectedValue;
                    objEmp.IS_MID_DEDUCT_EIS = String.IsNullOrEmpty(ddlMidMonthDedEis.SelectedValue) 
                        ? string.Empty : ddlMidMonthDedEis.SelectedValue;

                    // Fund changing (Malaysia only)
                    if (rdbtnChangeEPFSocsoYes.Checked == true)
                        objEmp.bIsChangefund = true;
                    else
                        objEmp.bIsChangefund = false;

                }

                objEmp.Esetup0.LoginCountry = EPayrollSession.Country;
                objEmp.Esetup0.Customize_Company = EPayrollSession.Customize_Company;

                // The session snapshot gives the service the pre-edit values alongside the new
                // ones.
                client.SaveEPayrollData(objEmp, (Employee)Session_old_object, accesstoken);
                // Lets PreRender reload the saved record, which also stores a new snapshot in the
                // session.
                IsPageRefresh = false;
                JqueryMsgBox(Page, true, MsgBoxMessageType.Update, "PAY ITEMS- EPayroll DATA", false);
                // Cleared after a successful save only; on an exception the snapshot stays in
                // place.
                Session_old_object = null;

            }
            catch (Exception ex)
            {

                MsgBox.ErrPrompt(Page, ex.Message);
            }
            // Reached after a success or an exception; the dirty flag is reset only when the
            // page's validators passed.
            if (Page.IsValid)
                SetDirtyOff();
        }

        protected void Master_Cancel_Click(object sender, EventArgs e)
        {
        }

        #endregion

        #region "Set Dirty Off"
        /// <summary>
        /// Registers a startup script that sets the client-side BP_bIsDirty field to 'false' when
        /// it exists. The fixed "setdirtyoff" key means several calls in one request emit the
        /// script only once.
        /// </summary>
        public void SetDirtyOff()
        {
            string script = "";
            script = "var dty=document.getElementById('BP_bIsDirty');\r\n";
            script += "if (dty != null) { dty.value='false';isClean=false; }\r\n";
            ScriptManager.RegisterStartupScript(Page, typeof(string), "setdirtyoff", script, true);
        }
        #endregion

        #region "Setting Description by country

        /// <summary>
        /// Called first in every Page_Load. Malaysia shows the mid-month deduction row and div5,
        /// and it hides either the AWS and fund-change checkboxes under the casual labour system or
        /// div4 otherwise. Other countries show div4, hide the row and div5, and blank the EIS
        /// label and dropdown.
        /// </summary>
        protected void ToggleCountries()
        {
            if (EPayrollSession.Country == "MALAYSIA")
            {

                trMidMthDeductEPF.Visible = true;

                if (EPayrollSession.CasualLabourSystem == "1")
                {
                    chkAWSIndicator.Visible = false;
                    chkChangeCPFFWLSDF.Visible = false;
                }
                else
                    div4.Visible = false;
                div5.Visible = true;
            }
            else
            {
                trMidMthDeductEPF.Visible = false;
                div4.Visible = true;
                div5.Visible = false;
                lblMidMonthDeductEis.Text = string.Empty;
                ddlMidMonthDedEis.Visible = false;
            }
        }

        #endregion
    }
}
