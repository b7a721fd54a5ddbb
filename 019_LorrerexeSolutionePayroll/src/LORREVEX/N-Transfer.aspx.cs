/*
 * Runs a transfer screen for one employee at a time. The employee is chosen either through the ID
 * box and popup search (mode "S") or through employment-type and department filters.
 * LoadCurrentData then loads the latest career record into labels and hidden fields, and picks a
 * default progression date from the payroll period and cycle. btnGenerate_Click checks the new
 * date against that record and sends a ReDesignationAndPromo with PROMO_TYPE "T" to the employee
 * service. Between postbacks, the hidden fields carry the old career id, occupation, category and
 * cost centres. The static page method BindNewInformation works only from its parameter dictionary
 * and session values, and returns the wage range and department mapping.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using Lorrerex.Misc;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.AllowanceService;
using FlexCel.Report;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Web.Services;
namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class N_Transfer : EPayrollBasePage
    {
        /// <summary>
        /// Sets up the page. The first-load block fixes the starting state; the dialog setup and
        /// readonly attributes below it run on every request, postbacks included.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
      
            if (!IsPostBack)
            {
                // Drop-downs are bound only on the first load; on later requests their items come
                // back from view state.
                LoadCodeAndBindDropDown();
                
                pnlTranfer.Enabled = false;
                // In mode "S" the filter drop-downs are disabled, so the employee number can come
                // only from txtEmployeeIDSearch.
                if (rdolistSearchBy.SelectedValue == "S")
                {
                    ddlEmploymentType.Enabled = false;
                    ddlDepartment.Enabled = false;
                    ddlEmployee.Enabled = false;
                }
                gvCurrentInfo.DataSource = null;
                gvCurrentInfo.DataBind();
                btnGenerate.Enabled = false;
            }
            // Registers the employee search dialog, which loads EmployeeSearch.aspx in an iframe
            // and opens from btnEmpPopupSearch.
            JQueryDialog("divEmployeeSearch", btnEmpPopupSearch.ID, "Employee Search", 685, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.None, "IFrameEmpSearch", "../PayrollSetup/EmployeeSearch.aspx?param=P_LORREVEX");
            LoadValidationDialog(400, false);

            // Readonly inputs are still posted with the form, so btnGenerate_Click can read their
            // values even though the user cannot type in them.
            txtEmployeeIDSearch.Attributes.Add("readonly", "readonly");
            inputNewSection.Attributes.Add("readonly", "readonly");
            inputNewCostCenter.Attributes.Add("readonly", "readonly");
            inputNewDivision.Attributes.Add("readonly", "readonly");
            txtNewProgressionDate.Attributes.Add("readonly", "readonly");

        }

        /// <summary>
        /// Clears the new-transfer inputs and the old-record labels. The hidden fields
        /// (hfOldCareer, hfOldOccu, hfCategory, the cost-centre hiddens) are left untouched, so
        /// they keep their old values until LoadCurrentData overwrites them.
        /// </summary>
        protected void ResetControl()
        {
            inputNewSection.Value = string.Empty;
            inputNewCostCenter.Value = string.Empty;
            inputNewDivision.Value = string.Empty;
            // Selecting "" relies on the blank item that LoadCodeAndBindDropDown inserts at index
            // 0.
            ddlNewDepartment.SelectedValue = "";
            lblTier.Text = "-";
            txtWageMaxSalary.Text = "";
            txtWageMinSalary.Text = "";
            txtNewWage.Text = "";
            txtNewProgressionDate.Text = "";

            lblOldOccuaption.Text = "";
            lblOldTier.Text = "";
            lblOldJobGrade.Text = "";
            lblHireDate.Text = "";
            lblOldAppraisalGrade.Text = "";
            lblOldEducation.Text = "";
            lblOldProgressionCode.Text = "";
            lblOldProgressionDate.Text = "";
        }
        /// <summary>
        /// If both filters are blank, the employee list is emptied and the panel is disabled.
        /// Otherwise the list is rebound using whichever filters are set, even if one of them is
        /// blank.
        /// </summary>
        protected void ddlDepartment_SelectedIndexChanged(object sender, EventArgs e)
        {
            ResetControl();
            if (ddlDepartment.SelectedValue == string.Empty && ddlEmploymentType.SelectedValue == string.Empty)
            {
                ddlEmployee.Items.Clear();
                pnlTranfer.Enabled = false;
            }
            else
            {
                EmployeeBind();
            }
        }

        /// <summary>
        /// Checks the new progression date and then saves the transfer. Each failed check shows a
        /// message and stops before anything is sent to the service.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {

            // Only the 1st or the 16th of a month is accepted; a date on the 15th, for example, is
            // rejected. Dates are parsed with Convert.ToDateTime under the current culture.
            if ((txtNewProgressionDate.Text != string.Empty) && ((Convert.ToDateTime(txtNewProgressionDate.Text).Day != 1) && Convert.ToDateTime(txtNewProgressionDate.Text).Day != 16))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Progression date must be 1st and 16th of the month.", false);

            }
            else
            {
                #region -- Check Effective Date & Code
                // A new date equal to the old date, with the same progression code (compared
                // trimmed and case-insensitively), counts as a repeat of the existing record.
                if (txtNewProgressionDate.Text != string.Empty && lblOldProgressionDate.Text != string.Empty)
                {
                    if ((Convert.ToDateTime(txtNewProgressionDate.Text) ==
                             Convert.ToDateTime(lblOldProgressionDate.Text)) && (lblOldProgressionCode.Text.Trim().ToUpper() == lblProgressionCode.Text.Trim().ToUpper()))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, "Invalid record is found in career progression,<br>please contact HR Administrator for further assistance.", false);
                        return;
                    }
                }

                // When the old code is FJOIN, FSTART, REINSTATE or REJOIN, the new date must be
                // strictly later than the old one. For any other old code, the same date is
                // allowed as long as the code differs, because equal date and code were already
                // rejected above. Example: old REJOIN on the 1st with new date the 1st is
                // rejected; an old code of another kind on the same date is accepted.
                if (txtNewProgressionDate.Text != string.Empty && lblOldProgressionDate.Text != string.Empty)
                {
                    if (lblOldProgressionCode.Text.Trim() == "FJOIN" || lblOldProgressionCode.Text.Trim() == "FSTART" || lblOldProgressionCode.Text.Trim() == "REINSTATE" || lblOldProgressionCode.Text.Trim() == "REJOIN")
                    {
                        if (Convert.ToDateTime(txtNewProgressionDate.Text) <= Convert.ToDateTime(lblOldProgressionDate.Text))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, "Invalid record is found in career progression,<br>please contact HR Administrator for further assistance.", false);
                            return;
                        }
                    }
                    else
                    {
                        if (Convert.ToDateTime(txtNewProgressionDate.Text) < Convert.ToDateTime(lblOldProgressionDate.Text))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, "Invalid record is found in career progression,<br>please contact HR Administrator for further assistance.", false);
                            return;
                        }
                    }
                }
                #endregion

                // IsError stays true unless the service call throws. Because the catch rethrows,
                // the success block runs only after a call that returned normally.
                bool IsError = true;
                ReDesignationAndPromo objs = new ReDesignationAndPromo();
                objs.PRO = lblProgressionCode.Text;
                objs.CST = inputNewCostCenter.Value;
                objs.DIV = inputNewDivision.Value;
                objs.SEC = inputNewSection.Value;

                // Convert.ToDecimal and Convert.ToDateTime throw FormatException on text that is
                // not a number or date, such as an empty wage box, and the exception leaves the
                // handler.
                objs.NEW_SAL = Convert.ToDecimal(txtNewWage.Text);
                objs.PRO_DATE = Convert.ToDateTime(txtNewProgressionDate.Text);
                // hfOldCareer holds the CAREERID that LoadCurrentData read from the current
                // record.
                objs.OLD_ID = Convert.ToInt32(hfOldCareer.Value);
                objs.EMP_TYPE = ddlEmploymentType.SelectedValue;
                objs.CATEGORY = hfCategory.Value;

                if (rdolistSearchBy.SelectedValue == "S")
                    objs.EMP_NO = txtEmployeeIDSearch.Text;
                else
                    objs.EMP_NO = ddlEmployee.SelectedValue;

                // The same employment type is sent as both old and new, and the occupation below
                // is the loaded one. Department, cost centre, division and section are the fields
                // the user changes.
                objs.NEW_EMP_TYPE = ddlEmploymentType.SelectedValue;

                objs.PROMO_TYPE = "T";
                objs.OCU = hfOldOccu.Value;
                objs.DEP = ddlNewDepartment.SelectedValue;
                objs.MODIFY_BY = EPayrollSession.sUserId;
                // Converting to a short date string and back drops the time of day, leaving today
                // at midnight.
                objs.MODIFY_DATE = Convert.ToDateTime(DateTime.Now.ToShortDateString());
                objs.PERIOD.Value = LoginSession.Period;
                objs.PERIOD.sCycle = LoginSession.Cycle;
                objs.APP_GRADE = lblOldAppraisalGrade.Text;
                objs.OLD_DEP = ddlDepartment.SelectedValue.Trim();

                // If the cost centre was changed from the loaded COST_CENTRE, the loaded value
                // counts as the old one. Example: loaded C1, chosen C2 gives OLD_CST C1. If it is
                // unchanged, the record's OLD_COST_CENTRE is used instead.
                if (this.hiddenCostCenter.Value != this.inputNewCostCenter.Value)
                    objs.OLD_CST = this.hiddenCostCenter.Value;
                else
                    objs.OLD_CST = this.hiddenOldCostCenter.Value;
                objs.StoreEmail = this.txtStoreEmail.Text;

                EmployeeBALClient _oEmployeeBALClient = new EmployeeBALClient();
                AccessTokenDB oAccessTokenDB = new AccessTokenDB();
                // The token from the base page replaces the empty one created on the line above.
                oAccessTokenDB = GetAccessTokenDB();
                try
                {
                    _oEmployeeBALClient.TansferLORREVEX(objs, oAccessTokenDB);
                }
                catch (Exception)
                {

                    IsError = false;
                    throw;
                }
                if (IsError)
                {
                    // Reloading refreshes the labels to the newly saved record. A second click
                    // with the same date and code then fails the repeat check.
                    LoadCurrentData();
                    MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
                }
            }

        }

        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadByEmpNo();
        }

        /// <summary>
        /// Binds the active codes of one category to ddl. The computed DESC_CODE column joins
        /// column 1 with column 0 in brackets, so the values X and A give "X [A]". The sort is set
        /// on DefaultView, which is the view a DataTable source binds through. A blank item is
        /// inserted at index 0 even when no rows come back.
        /// </summary>
        private void LoadCodeAndBindDropDown(DropDownList ddl,string CodeType)
        {
            AccessToken oAccessToken = GetAccessToken();

            Code oCode = new Code();
            oCode.Category.Code = CodeType;
            oCode.IsActive = 1;
            CodeService.CodeBALClient objCodeBAL = new CodeService.CodeBALClient();
            DataTable dtbl = objCodeBAL.LoadCodeandDescriptionbyCategoryandIsActive(oCode, oAccessToken).Tables[0];

            if (dtbl.Rows.Count > 0)
            {

                DataColumn column = dtbl.Columns.Add("DESC_CODE");
                column.Expression = dtbl.Columns[1].ColumnName + "+' ['+" + dtbl.Columns[0].ColumnName + "+']'";
                dtbl.DefaultView.Sort = dtbl.Columns[1].ColumnName + " ASC";

                ddl.DataSource = dtbl;
                ddl.DataBind();

                // The department codes also fill ddlNewDepartment from the same table. That list
                // gets its blank item only when there are rows.
                if (CodeType == "DEP")
                {
                    ddlNewDepartment.DataSource = dtbl;
                    ddlNewDepartment.DataBind();
                    ddlNewDepartment.Items.Insert(0, new ListItem("", ""));
                }
            }
            ddl.Items.Insert(0,new ListItem("",""));
        }

        /// <summary>
        /// Loads the two filter lists, ETT for employment type and DEP for department; loading DEP
        /// also fills ddlNewDepartment.
        /// </summary>
        private void LoadCodeAndBindDropDown()
        {

            LoadCodeAndBindDropDown(ddlEmploymentType, "ETT");
            LoadCodeAndBindDropDown(ddlDepartment, "DEP");

        }
        #region -- Bind and Load Method --
        /// <summary>
        /// Clears the form and loads the selected employee. The transfer panel is enabled if either
        /// the drop-down or the ID box holds an employee number.
        /// </summary>
        private void LoadByEmpNo()
        {
            ResetControl();

            LoadCurrentData();
            if (ddlEmployee.SelectedValue != string.Empty || txtEmployeeIDSearch.Text != string.Empty)
            {
                pnlTranfer.Enabled = true;
            }
            else
            {
                pnlTranfer.Enabled = false;
            }
        }

        /// <summary>
        /// Fills ddlEmployee with the employees that match the two filters. The search window runs
        /// from today up to the end of the login year.
        /// </summary>
        private void EmployeeBind()
        {
            EmployeeBALClient EmployeeClient = new EmployeeBALClient();
            AccessTokenDB oAccessTokenDB = GetAccessTokenDB();
            FilterBy oFilterBy = new FilterBy();
            List<EmployeeNN> olist = new List<EmployeeNN>();
           
            EmployeeSearchParam oEmployeeSearchParam = new EmployeeSearchParam();
            oFilterBy.EmploymentType = ddlEmploymentType.SelectedValue;
            oFilterBy.Department = ddlDepartment.SelectedValue;
            oEmployeeSearchParam.Year = LoginSession.Year;

            oEmployeeSearchParam.StartDate = Convert.ToDateTime(DateTime.Now.ToShortDateString());
            // For year Y, 1 December Y plus one month minus one day gives 31 December Y. int.Parse
            // throws if LoginSession.Year is not numeric.
            oEmployeeSearchParam.EndDate = new DateTime(int.Parse(oEmployeeSearchParam.Year), int.Parse("12"), 1).AddMonths(1).AddDays(-1);

            oEmployeeSearchParam.XQuery = EPayrollSession.XQuery;
            oEmployeeSearchParam.UQuery = EMSGlobal.UserQuery();

            oFilterBy.CustomMessage = "P_LORREVEX";
            olist = EmployeeClient.GetEmpNoByEmploymentTypeAndDepartment(oEmployeeSearchParam, oFilterBy, oAccessTokenDB);

            ddlEmployee.Items.Clear();
            ddlEmployee.DataSource = olist;
            ddlEmployee.DataBind();

            // The blank first item means no employee is selected after a rebind.
            ddlEmployee.Items.Insert(0, new ListItem(string.Empty, string.Empty));
            
        }

        /// <summary>
        /// Returns "" for an empty string or for 1900-01-01; otherwise returns the date as a short
        /// date string. Non-date text throws FormatException.
        /// </summary>
        public string GetDate(string date)
        {

            if (date == string.Empty) return "";
            else if (Convert.ToDateTime(date) == Convert.ToDateTime("1900-01-01")) return "";
            else return Convert.ToDateTime(date).ToShortDateString();

        }

        /// <summary>
        /// Loads the employee's career data through the service and fills the grid and the
        /// old-record fields. Table 0 holds the record; only its first row is read. Table 1 holds
        /// the period and cycle used for the default progression date.
        /// </summary>
        protected void LoadCurrentData()
        {

            FilterBy oFilterBy = new FilterBy();
            if (rdolistSearchBy.SelectedValue == "S")
                oFilterBy.EmpNo = txtEmployeeIDSearch.Text;
            else
                oFilterBy.EmpNo = ddlEmployee.SelectedValue;

            // Stores the chosen employee number in the session.
            EPayrollSession.SelectedEmpNo = oFilterBy.EmpNo;

            AccessTokenDB oAccessTokenDB = new AccessTokenDB();
            oAccessTokenDB.SqlServer = EPayrollSession.SqlServerName;
            oAccessTokenDB.CompanyKey = LoginSession.Company;
            oAccessTokenDB.User = EPayrollSession.Empno;
            oAccessTokenDB.IsEncrypt = EPayrollSession.IsEncrypt;

            EmployeeBALClient objEmployeeBAL = new EmployeeBALClient();
            DataSet ds = new DataSet();
            ds = objEmployeeBAL.GetCaeerRecordByEmpNoLORREVEX(oFilterBy, oAccessTokenDB);

            // first table
            DataTable dtbl = ds.Tables[0];

            gvCurrentInfo.DataSource = dtbl;
            gvCurrentInfo.DataBind();


            if (dtbl != null && dtbl.Rows.Count > 0)
            {
                lblHireDate.Text = Convert.ToDateTime(dtbl.Rows[0]["HIRED_DATE"]).ToShortDateString();

                hfEducation.Value = dtbl.Rows[0]["EDUCATION_CODE"].ToString().Trim();
                hfOldCareer.Value = dtbl.Rows[0]["CAREERID"].ToString();
                hfOldOccu.Value = dtbl.Rows[0]["OCCUPATION"].ToString().Trim();
                lblOldOccuaption.Text = dtbl.Rows[0]["OCCUPATION"].ToString().Trim();
                lblOldTier.Text = dtbl.Rows[0]["TIER"].ToString().Trim();
                lblOldAppraisalGrade.Text = dtbl.Rows[0]["GRADE"].ToString().Trim();
                lblOldJobGrade.Text = dtbl.Rows[0]["JOBGRADE"].ToString().Trim();
                hfScheme.Value = dtbl.Rows[0]["SCHEME"].ToString().Trim();
                lblOldProgressionCode.Text = dtbl.Rows[0]["CODE"].ToString();
                // This label is the old date that btnGenerate_Click compares against, parsed back
                // from its short-date text.
                lblOldProgressionDate.Text = Convert.ToDateTime(dtbl.Rows[0]["PAY_EFFECTIVE_DATE"]).ToShortDateString();
                lblOldEducation.Text = dtbl.Rows[0]["EDUCATION_CODE"].ToString();

                if (rdolistSearchBy.SelectedValue == "S")
                {
                    // In mode "S" the filter drop-downs are set to the record's values.
                    // btnGenerate_Click later sends these as EMP_TYPE and OLD_DEP.
                    ddlEmploymentType.SelectedValue = dtbl.Rows[0]["EMPLOYMENT_TYPE"].ToString().Trim();
                    ddlDepartment.SelectedValue = dtbl.Rows[0]["DEPARTMENT"].ToString().Trim();
                }

                this.inputNewCostCenter.Value = dtbl.Rows[0]["COST_CENTRE"].ToString().Trim();
                this.hiddenCostCenter.Value = dtbl.Rows[0]["COST_CENTRE"].ToString().Trim();
                this.hiddenOldCostCenter.Value = dtbl.Rows[0]["OLD_COST_CENTRE"].ToString().Trim();

                this.inputNewDivision.Value = dtbl.Rows[0]["DIVISION"].ToString().Trim();
                this.inputNewSection.Value = dtbl.Rows[0]["SECTION"].ToString().Trim();
                hfOldSalary.Value = dtbl.Rows[0]["NEW_SALARY"].ToString();
                // The name item's value is the ID box text, which is empty in drop-down mode.
                // btnLoadByEmployee_Click clears the list first, so in mode "S" this item is the
                // only entry.
                ddlEmployee.Items.Insert(0,new ListItem(dtbl.Rows[0]["EMP_NAME"].ToString().Trim(),txtEmployeeIDSearch.Text));
                hfCategory.Value = dtbl.Rows[0]["CATEGORY"].ToString().Trim();
            }

            // If this table has no rows, the login session's period and cycle stay in use.
            DataTable dtblPeriodCycle = ds.Tables[1];
            string EmploymentType = ddlEmploymentType.SelectedValue.Trim();
            string Peroid = LoginSession.Period;
            string Cycle = LoginSession.Cycle;
            DateTime dtDt = DateTime.Now;
            if (dtblPeriodCycle != null && dtblPeriodCycle.Rows.Count>0)
            {
                Peroid = dtblPeriodCycle.Rows[0]["PERIOD"].ToString();
                Cycle = dtblPeriodCycle.Rows[0]["CYCLE"].ToString();
            }

            // The period's first six characters are read as year and month, so Substring throws on
            // a shorter string. Types SAEE, SATM and SAGA, or cycle "M", default to the 1st of
            // that month. The three types also get min/max hidden dates spanning that month and
            // the date-picker class. Any other case defaults to the 16th. Both defaults pass the
            // 1st/16th rule in btnGenerate_Click.
            if (EmploymentType == "SAEE" || EmploymentType == "SATM" || EmploymentType == "SAGA" || Cycle == "M")
            {
                dtDt = new DateTime(Convert.ToInt32(Peroid.Substring(0, 4)), Convert.ToInt32(Peroid.Substring(4, 2)),1);
                this.txtNewProgressionDate.Text = new DateTime(dtDt.Year, dtDt.Month, 1).ToShortDateString();
                if (EmploymentType == "SAEE" || EmploymentType == "SATM" || EmploymentType == "SAGA")
                {
                    this.hfMinDate.Value = new DateTime(dtDt.Year, dtDt.Month, 1).ToShortDateString();
                    this.hfMaxDate.Value = dtDt.AddMonths(1).AddDays(-1).ToShortDateString();

                    txtNewProgressionDate.CssClass = "effective-date txtNumber epayroll_dt_picker";
                }
                else
                {
                    this.txtNewProgressionDate.CssClass = "effective-date txtNumber";
                }
            }
            else
            {
                this.txtNewProgressionDate.CssClass = "effective-date txtNumber";
                dtDt = new DateTime(Convert.ToInt32(Peroid.Substring(0, 4)), Convert.ToInt32(Peroid.Substring(4, 2)),1);
                this.txtNewProgressionDate.Text = new DateTime(dtDt.Year, dtDt.Month, 16).ToShortDateString();
            }
    
        }

        //GetWageSalaryByTier
        [WebMethod]
        public static List<MyObj> BindNewInformation(Dictionary<string,object> param)
        {
            // A static page method, so it reaches no page controls and uses only its dictionary
            // and the session. A missing key among EMP_NO, EMPLOYMENT_TYPE, OCCUPATION_CODE,
            // SCHEME, DEPARTMENT or EDUCATION throws KeyNotFoundException.
            DataTable dtbl = new DataTable();
            WageHeader oWageHeader = new WageHeader();

            oWageHeader.EmpNo = param["EMP_NO"].ToString();
            oWageHeader.EMPLOYMENT_TYPE = param["EMPLOYMENT_TYPE"].ToString();
            oWageHeader.OCCUPATION_CODE = param["OCCUPATION_CODE"].ToString();
            oWageHeader.SCHEME = param["SCHEME"].ToString();
            oWageHeader.DEPARTMENT = param["DEPARTMENT"].ToString();
            oWageHeader.WAGE_TYPE = 1;
            oWageHeader.EDUCATION_CODE = param["EDUCATION"].ToString();

            // For SATM or SAEE the wage lookup keeps the education code and blanks the job grade;
            // for other types it blanks the education code.
            if (oWageHeader.EMPLOYMENT_TYPE == "SATM" || oWageHeader.EMPLOYMENT_TYPE == "SAEE")
                oWageHeader.JOB_GRADE = string.Empty;
            else
                oWageHeader.EDUCATION_CODE = string.Empty;

            MyObj oMyObj = new MyObj();
            List<MyObj> result = new List<MyObj>();

            AccessTokenDB oAccessTokenDB = new AccessTokenDB();

            oAccessTokenDB.SqlServer = EPayrollSession.SqlServerName;
            oAccessTokenDB.CompanyKey = LoginSession.Company;
            oAccessTokenDB.User = EPayrollSession.Empno;
            oAccessTokenDB.IsEncrypt = EPayrollSession.IsEncrypt;


            EmployeeBALClient objEmployeeBAL = new EmployeeBALClient();
            DataSet objds = objEmployeeBAL.GetWageSalaryByTier(oWageHeader, oAccessTokenDB);
            dtbl = objds.Tables[0];
            if (dtbl != null && dtbl.Rows.Count > 0)
            {
                oMyObj.MAX_AMT = Convert.ToDecimal(dtbl.Rows[0]["MAX_AMT"]);
                oMyObj.MIN_AMT = Convert.ToDecimal(dtbl.Rows[0]["MIN_AMT"]);
                oMyObj.TIER = dtbl.Rows[0]["TIER"].ToString().Trim();
            }

            // Looking up a table by a name that is not in the set returns null, which this check
            // covers. Fields that are not found keep their defaults (null strings, zero amounts).
            DataTable dtbl3 = objds.Tables["DEP_MAPP"];
            if (dtbl3 != null && dtbl3.Rows.Count > 0)
            {
                oMyObj.CST = dtbl3.Rows[0]["CCODE"].ToString().Trim();
                oMyObj.DIV = dtbl3.Rows[0]["DCODE"].ToString().Trim();
                oMyObj.SEC = dtbl3.Rows[0]["SCODE"].ToString().Trim();
                oMyObj.StoreEmail = dtbl3.Rows[0]["MCODE"].ToString().Trim();
            }

            // Always returns a list of exactly one object, even when both lookups return nothing.
            result.Add(oMyObj);

            return result;
        }
        #endregion

        /// <summary>
        /// Same as the department handler, except it leaves the panel's enabled state as it was.
        /// </summary>
        protected void ddlEmployment_SelectedIndexChanged(object sender, EventArgs e)
        {
            ResetControl();
            if (ddlDepartment.SelectedValue == string.Empty && ddlEmploymentType.SelectedValue == string.Empty)
            {
                ddlEmployee.Items.Clear();
            }
            else
            {
                EmployeeBind();
            }
        }

        /// <summary>
        /// Switching mode clears the ID box, both filter selections, the employee list, the form
        /// and the grid, and disables the panel. Mode "S" enables the popup search and the ID box;
        /// the other mode enables the filters.
        /// </summary>
        protected void rdolistSearchBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtEmployeeIDSearch.Text = "";
            ddlDepartment.SelectedIndex = -1;
            ddlEmploymentType.SelectedIndex = -1;

            if (rdolistSearchBy.SelectedValue == "S")
            {
                btnEmpPopupSearch.Enabled = true;
                ddlEmploymentType.Enabled = false;
                ddlDepartment.Enabled = false;
                ddlEmployee.Enabled = false;
                ddlEmployee.Items.Clear();
                txtEmployeeIDSearch.Enabled = true;
            }
            else
            {
                ddlEmploymentType.Enabled = true;
                ddlDepartment.Enabled = true;
                ddlEmployee.Enabled = true;
                txtEmployeeIDSearch.Enabled = false;
                btnEmpPopupSearch.Enabled = false;
                ddlEmployee.Items.Clear();
            }

            ResetControl();
            gvCurrentInfo.DataSource = null;
            gvCurrentInfo.DataBind();
            pnlTranfer.Enabled = false;

        }

        protected void btnLoadByEmployee_Click(object sender, EventArgs e)
        {
            // Clearing the list first leaves only the name item that LoadCurrentData inserts.
            ddlEmployee.Items.Clear();

            LoadByEmpNo();
            // Enables the panel and btnGenerate even when no career record was found.
            pnlTranfer.Enabled = true;
            btnGenerate.Enabled = true;
        }

        #region -- Object Define --
        /// <summary>
        /// The object that BindNewInformation returns. Only TIER, MAX_AMT, MIN_AMT, CST, DIV, SEC
        /// and StoreEmail are set there; the other properties keep their defaults.
        /// </summary>
        public class MyObj
        {
            public MyObj() { }

            public string PRO_DATE { get; set; }

            public string TIER { get; set; }

            public decimal MAX_AMT { get; set; }

            public decimal MIN_AMT { get; set; }

            public string NEXT_INC_DATE { get; set; }

            public decimal COMPUTED { get; set; }

            public decimal NEWSAL { get; set; }

            public decimal PB { get; set; }

            public string SEC { get;set; }
            public string DIV { get; set; }
            public string CST { get; set; }

            public string StoreEmail { get; set; }
        }
        #endregion
    }
}
