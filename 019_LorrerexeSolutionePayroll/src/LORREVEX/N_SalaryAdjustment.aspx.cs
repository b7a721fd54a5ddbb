/*
 * Lets a user pick an employee, view their latest career record and wage range, and post a salary
 * adjustment through the employee service. An employee is chosen either by typing or picking an ID
 * (search mode "S") or by filtering on employment type and department and choosing from a list.
 * LoadCurrentData is the hub: it fills labels and hidden fields from the career record, derives a
 * default progression date from the period and cycle, and looks up the wage range.
 * btnGenerate_Click then reads those same labels and hidden fields back, so a record must be
 * loaded before generating. ResetControl clears that shared state whenever the selection changes.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    /// <summary>
    /// Holds an employee number, employment type, new salary, last increment date and an index; the
    /// five-argument constructor sets them all in one call.
    /// </summary>
    public class LastEmploymentInfo
    {
        public string EmpNo { get; set; }
        public string EmploymentType { get; set; }
        public decimal NewSalary { get; set; }
        public DateTime LastIncrementDate { get; set; }
        public int Index { get; set; }

        public LastEmploymentInfo()
        { }

        public LastEmploymentInfo(string empNo,string empType,decimal salary,DateTime lastAIDate,int currentIndex)
        {
            this.EmpNo = empNo;
            this.EmploymentType = empType;
            this.NewSalary = salary;
            this.LastIncrementDate = lastAIDate;
            this.Index = currentIndex;
        }
    }
    public partial class N_SalaryAdjustment : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Dropdowns are filled only on the first request, and the transfer panel and Generate
        /// button start disabled until an employee is loaded.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if(!IsPostBack)
            {
                LoadCodeAndBindDropDown();
                pnlTranfer.Enabled = false;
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
            // The search dialog and the validation dialog are set up on every request, postbacks
            // included, so they keep working after partial updates.
            JQueryDialog("divEmployeeSearch", btnEmpPopupSearch.ID, "Employee Search", 685, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.None, "IFrameEmpSearch", "../PayrollSetup/EmployeeSearch.aspx?param=P_LORREVEX");
            LoadValidationDialog(400, false);

            // These fields get readonly as a plain HTML attribute rather than through the ReadOnly
            // property, so users cannot type in them but values written by client script are still
            // read back on postback.
            txtEmployeeIDSearch.Attributes.Add("readonly", "readonly");
            inputNewSection.Attributes.Add("readonly", "readonly");
            inputNewCostCenter.Attributes.Add("readonly", "readonly");
            txtNewProgressionDate.Attributes.Add("readonly","readonly");
        }

        /// <summary>
        /// Clears the editable fields, labels and hidden fields for the old career record, so
        /// values from a previously loaded employee are not reused.
        /// </summary>
        protected void ResetControl()
        {
            this.inputNewSection.Value = string.Empty;
            this.inputNewCostCenter.Value = string.Empty;
            this.hiddenCostCenter.Value = string.Empty;
            this.hiddenOldCostCenter.Value = string.Empty;
            hfOldCareer.Value = string.Empty;
            hfOldOccu.Value = string.Empty;
            hfCategory.Value = string.Empty;
            hfDivision.Value = string.Empty;
            this.txtWageMaxSalary.Text = "";
            this.txtWageMinSalary.Text = "";
            this.txtNewWage.Text = "";
            this.txtNewProgressionDate.Text = "";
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
        /// Clears the previous employee's data, then either empties the employee list, when both
        /// filters are blank, or rebinds it to the current filters.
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
        /// Validates the progression date, builds the adjustment object from the loaded fields and
        /// sends it to the service; on success the record is reloaded so the grid shows the new
        /// state.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {

            if (txtNewProgressionDate.Text != string.Empty)
            {
                // Only day 1 or day 16 of a month is accepted; a date on the 10th stops here with
                // an error and nothing is sent.
                if (Convert.ToDateTime(txtNewProgressionDate.Text).Day != 1 && Convert.ToDateTime(txtNewProgressionDate.Text).Day != 16)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Progression date must be 1st and 16th of the month.", false);
                    return;
                }
            }

            bool isSave = true;
            Lorrerex.eSolution.ePayroll.BO.ReDesignationAndPromo objDesignation = new Lorrerex.eSolution.ePayroll.BO.ReDesignationAndPromo();

            objDesignation.PRO = lblProgressionCode.Text;
            objDesignation.CST = this.inputNewCostCenter.Value;
            objDesignation.DIV = hfDivision.Value;
            objDesignation.SEC = this.inputNewSection.Value;
            // The wage, progression date and old career ID are converted straight from the inputs,
            // so each must hold a parseable value, which in practice means a record was loaded
            // first.
            objDesignation.NEW_SAL = Convert.ToDecimal(txtNewWage.Text);
            objDesignation.PRO_DATE = Convert.ToDateTime(txtNewProgressionDate.Text);
            objDesignation.OLD_ID = Convert.ToInt32(hfOldCareer.Value);
            objDesignation.EMP_TYPE = ddlEmploymentType.SelectedValue;
            objDesignation.CATEGORY = hfCategory.Value;
            // The employee number comes from the ID textbox in search mode "S" and from the
            // employee dropdown otherwise, matching how LoadCurrentData picked the record.
            if (rdolistSearchBy.SelectedValue == "S")
            {
                objDesignation.EMP_NO = txtEmployeeIDSearch.Text;
            }
            else
            {
                objDesignation.EMP_NO = ddlEmployee.SelectedValue;
            }
            objDesignation.NEW_EMP_TYPE = ddlEmploymentType.SelectedValue;
            objDesignation.PROMO_TYPE = "S";
            objDesignation.OCU = hfOldOccu.Value;
            objDesignation.DEP = ddlDepartment.SelectedValue;
            objDesignation.MODIFY_BY = EPayrollSession.sUserId;
            // Round-tripping through a short date string drops the time part, so the modify date
            // is today at midnight.
            objDesignation.MODIFY_DATE = Convert.ToDateTime(System.DateTime.Now.ToShortDateString());
            objDesignation.PERIOD.Value = LoginSession.Period;
            objDesignation.PERIOD.sCycle = LoginSession.Cycle;
            objDesignation.APP_GRADE = lblOldAppraisalGrade.Text;
            objDesignation.OLD_DEP = this.ddlDepartment.SelectedValue.Trim();
            // If the cost centre was left as loaded, the record's OLD_COST_CENTRE is sent as the
            // old value; if the user changed it, the cost centre that was loaded becomes the old
            // value.
            if (this.hiddenCostCenter.Value != this.inputNewCostCenter.Value)
                objDesignation.OLD_CST = this.hiddenCostCenter.Value;
            else
                objDesignation.OLD_CST = this.hiddenOldCostCenter.Value;
            Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient client = new Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient();
            Lorrerex.eSolution.ePayroll.BO.AccessTokenDB dbToken = new Lorrerex.eSolution.ePayroll.BO.AccessTokenDB();
            dbToken = GetAccessTokenDB();

            // The exception is rethrown, so the reload and success message below run only when the
            // service call returns normally.
            try
            {
                client.TansferLORREVEX(objDesignation, dbToken);
            }
            catch (Exception)
            {

                isSave = false;
                throw;
            }
            if (isSave)
            {
                LoadCurrentData();
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
            }

        }

        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadByEmpNo();
        }

        /// <summary>
        /// Fills a dropdown with active codes of one category, shown as description and code and
        /// sorted by description.
        /// </summary>
        private void LoadCodeAndBindDropDown(DropDownList ddl, string CodeType)
        {
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken = GetAccessToken();
            Code codeone = new Code();
            codeone.Category.Code = CodeType;
            codeone.IsActive = 1;
            CodeBALClient client = new CodeBALClient();
            System.Data.DataTable dtResults = client.LoadCodeandDescriptionbyCategoryandIsActive(codeone, accesstoken).Tables[0];
            if (dtResults.Rows.Count > 0)
            {
                System.Data.DataColumn newColDescCode = dtResults.Columns.Add("DESC_CODE");
                // The computed column joins the second column and the first in brackets; a row
                // with code "X1" and description "Alpha" shows as "Alpha [X1]".
                newColDescCode.Expression = dtResults.Columns[1].ColumnName + "+' ['+" + dtResults.Columns[0].ColumnName + "+']'";
                // The sort is set on DefaultView, which is what binding a DataTable uses, so the
                // list appears in ascending description order.
                dtResults.DefaultView.Sort = dtResults.Columns[1].ColumnName + " ASC";
                ddl.DataSource = dtResults;
                ddl.DataBind();
            }
            // A blank first item is added even when no codes came back, so the list always offers
            // an empty choice.
            ddl.Items.Insert(0, new ListItem("", ""));
        }

        private void LoadCodeAndBindDropDown()
        {

            LoadCodeAndBindDropDown(ddlEmploymentType, "ETT");
            LoadCodeAndBindDropDown(ddlDepartment, "DEP");
        }

        /// <summary>
        /// Clears the old fields before loading, so a failed or empty lookup does not leave the
        /// previous employee's values behind.
        /// </summary>
        private void LoadByEmpNo()
        {
            ResetControl();
            LoadCurrentData();

            // The panel is enabled when either selection method has an employee, whichever mode is
            // active.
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
        /// Fetches employees matching the selected employment type and department and rebinds the
        /// employee list with a blank first entry.
        /// </summary>
        private void EmployeeBind()
        {
            Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient client = new Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient();
            Lorrerex.eSolution.ePayroll.BO.AccessTokenDB dbtoken = GetAccessTokenDB();
            Lorrerex.eSolution.ePayroll.BO.FilterBy filter = new Lorrerex.eSolution.ePayroll.BO.FilterBy();
            List<Lorrerex.eSolution.ePayroll.BO.EmployeeNN> listEmp = new List<Lorrerex.eSolution.ePayroll.BO.EmployeeNN>();
            filter.EmploymentType = ddlEmploymentType.SelectedValue;
            filter.Department = ddlDepartment.SelectedValue;

            EmployeeSearchParam search = new EmployeeSearchParam();
            search.Year = LoginSession.Year;
            search.StartDate = Convert.ToDateTime(System.DateTime.Now.ToShortDateString());
            // December 1 of the session year plus one month minus one day gives December 31 of
            // that year, the end of the search range.
            search.EndDate = new DateTime(int.Parse(search.Year), int.Parse("12"), 1).AddMonths(1).AddDays(-1);
            search.XQuery = EPayrollSession.XQuery;
            search.UQuery = EMSGlobal.UserQuery();
            filter.CustomMessage = "P_LORREVEX";
            listEmp = client.GetEmpNoByEmploymentTypeAndDepartment(search, filter, dbtoken);
            ddlEmployee.Items.Clear();
            ddlEmployee.DataSource = listEmp;
            ddlEmployee.DataBind();
            ddlEmployee.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Turns a date string into a short date for display, treating an empty string and
        /// 1900-01-01 alike as no date and returning "".
        /// </summary>
        public string GetDate(string date)
        {

            if (date == string.Empty)
                return "";
            else
                if (Convert.ToDateTime(date) == Convert.ToDateTime("1900-01-01"))
                    return "";
                else
                    return Convert.ToDateTime(date).ToShortDateString();
        }

        /// <summary>
        /// Loads the career record, sets the default progression date and fetches the wage range
        /// for the selected employee. The first returned table supplies the record, the second
        /// supplies period and cycle, and a third call supplies the wage range.
        /// </summary>
        protected void LoadCurrentData()
        {
            Lorrerex.eSolution.ePayroll.BO.FilterBy fDB = new Lorrerex.eSolution.ePayroll.BO.FilterBy();
            if (rdolistSearchBy.SelectedValue == "S")
                fDB.EmpNo = this.txtEmployeeIDSearch.Text;
            else
                fDB.EmpNo = ddlEmployee.SelectedValue;

            // The chosen employee number is stored in the session so other pages can use it.
            EPayrollSession.SelectedEmpNo = fDB.EmpNo;

            // The database token is built here from session values instead of through
            // GetAccessTokenDB.
            Lorrerex.eSolution.ePayroll.BO.AccessTokenDB dbtoken = new Lorrerex.eSolution.ePayroll.BO.AccessTokenDB();
            dbtoken.SqlServer = EPayrollSession.SqlServerName;
            dbtoken.CompanyKey = LoginSession.Company;
            dbtoken.User = EPayrollSession.Empno;
            dbtoken.IsEncrypt = EPayrollSession.IsEncrypt;


            Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient client = new Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient();
            DataSet ds = new DataSet();

            ds = client.GetCaeerRecordByEmpNoLORREVEX(fDB, dbtoken);
            DataTable dtCurrentCareerInfo = ds.Tables[0];
            gvCurrentInfo.DataSource = dtCurrentCareerInfo;
            gvCurrentInfo.DataBind();

            if (dtCurrentCareerInfo != null && dtCurrentCareerInfo.Rows.Count > 0)
            {
                // Only the first row of the career table is used; its values feed the hidden
                // fields and labels that btnGenerate_Click reads back.
                lblHireDate.Text = Convert.ToDateTime(dtCurrentCareerInfo.Rows[0]["HIRED_DATE"]).ToShortDateString();
                hfEducation.Value = dtCurrentCareerInfo.Rows[0]["EDUCATION_CODE"].ToString().Trim();
                hfOldCareer.Value = dtCurrentCareerInfo.Rows[0]["CAREERID"].ToString();
                hfOldOccu.Value = dtCurrentCareerInfo.Rows[0]["OCCUPATION"].ToString().Trim();
                lblOldOccuaption.Text = dtCurrentCareerInfo.Rows[0]["OCCUPATION"].ToString().Trim();
                lblOldTier.Text = dtCurrentCareerInfo.Rows[0]["TIER"].ToString().Trim();
                lblOldAppraisalGrade.Text = dtCurrentCareerInfo.Rows[0]["GRADE"].ToString().Trim();
                lblOldJobGrade.Text = dtCurrentCareerInfo.Rows[0]["JOBGRADE"].ToString().Trim();
                hfScheme.Value = dtCurrentCareerInfo.Rows[0]["SCHEME"].ToString().Trim();
                lblOldProgressionCode.Text = dtCurrentCareerInfo.Rows[0]["CODE"].ToString();
                lblOldProgressionDate.Text = Convert.ToDateTime(dtCurrentCareerInfo.Rows[0]["PAY_EFFECTIVE_DATE"]).ToShortDateString();
                lblOldEducation.Text = dtCurrentCareerInfo.Rows[0]["EDUCATION_CODE"].ToString();
                // In search mode the type and department dropdowns are set from the record, since
                // the user never chose them; these values also feed the wage lookup below.
                if (rdolistSearchBy.SelectedValue == "S")
                {
                    ddlEmploymentType.SelectedValue = dtCurrentCareerInfo.Rows[0]["EMPLOYMENT_TYPE"].ToString().Trim();
                    ddlDepartment.SelectedValue = dtCurrentCareerInfo.Rows[0]["DEPARTMENT"].ToString().Trim();
                }
                this.inputNewCostCenter.Value = dtCurrentCareerInfo.Rows[0]["COST_CENTRE"].ToString().Trim();
                this.hiddenCostCenter.Value = dtCurrentCareerInfo.Rows[0]["COST_CENTRE"].ToString().Trim();
                this.hiddenOldCostCenter.Value = dtCurrentCareerInfo.Rows[0]["OLD_COST_CENTRE"].ToString().Trim();
                hfDivision.Value = dtCurrentCareerInfo.Rows[0]["DIVISION"].ToString().Trim();
                inputNewSection.Value = dtCurrentCareerInfo.Rows[0]["SECTION"].ToString().Trim();
                hfOldSalary.Value = dtCurrentCareerInfo.Rows[0]["NEW_SALARY"].ToString();
                // Adds the employee's name as an item whose value is the typed ID, so the dropdown
                // shows who was loaded in search mode.
                ddlEmployee.Items.Insert(0, new ListItem(dtCurrentCareerInfo.Rows[0]["EMP_NAME"].ToString().Trim(), this.txtEmployeeIDSearch.Text));
                hfCategory.Value = dtCurrentCareerInfo.Rows[0]["CATEGORY"].ToString().Trim();
                
               
            }

            // The second table gives the period and cycle; when it is empty, the login session's
            // period and cycle are used.
            dtCurrentCareerInfo = ds.Tables[1];

            string empType = ddlEmploymentType.SelectedValue.Trim();

            string period;
            string cycle;
            DateTime progressionDate;

            if (dtCurrentCareerInfo != null && dtCurrentCareerInfo.Rows.Count > 0)
            {
                period = dtCurrentCareerInfo.Rows[0]["PERIOD"].ToString();
                cycle = dtCurrentCareerInfo.Rows[0]["CYCLE"].ToString();
            }
            else
            {
                period = LoginSession.Period;
                cycle = LoginSession.Cycle;
            }

            progressionDate = DateTime.Now;

            // The period's first six characters are read as year and month; a period starting
            // YYYYMM gives day 1 of that month. Types SAEE, SATM and SAGA, or cycle "M", default
            // to the 1st; all other cases default to the 16th.
            if (empType == "SAEE" || empType == "SATM" || empType == "SAGA" || cycle == "M")
            {
                progressionDate = new DateTime(Convert.ToInt32(period.Substring(0, 4)), Convert.ToInt32(period.Substring(4, 2)), 1);//1st
                txtNewProgressionDate.Text = new DateTime(progressionDate.Year, progressionDate.Month, 1).ToShortDateString();

                // For these three types the allowed range is the whole month, from the 1st to the
                // last day (AddMonths(1).AddDays(-1)), and the date picker class is added.
                if (empType == "SAEE" || empType == "SATM" || empType == "SAGA")
                {
                    hfMinDate.Value = new DateTime(progressionDate.Year, progressionDate.Month, 1).ToShortDateString();
                    hfMaxDate.Value = progressionDate.AddMonths(1).AddDays(-1).ToShortDateString();

                    txtNewProgressionDate.CssClass = "effective-date txtNumber epayroll_dt_picker";
                }
                else
                {
                    txtNewProgressionDate.CssClass = "effective-date txtNumber";
                }
            }
            else
            { 
                // Without the picker class the date stays at the 16th, the only choice in this
                // case.
                txtNewProgressionDate.CssClass = "effective-date txtNumber";//new css class for not allowing user to input
                progressionDate = new DateTime(Convert.ToInt32(period.Substring(0, 4)), Convert.ToInt32(period.Substring(4, 2)), 1);//1st
                txtNewProgressionDate.Text = new DateTime(progressionDate.Year, progressionDate.Month, 16).ToShortDateString();//set to 16th and lock the datepicker
            }

            // The wage range is looked up from the loaded record's type, occupation, department,
            // scheme and either job grade or education.
            Lorrerex.eSolution.ePayroll.BO.WageHeader objwageBO = new Lorrerex.eSolution.ePayroll.BO.WageHeader();
            objwageBO.WAGE_TYPE = 1;
            objwageBO.EMPLOYMENT_TYPE = ddlEmploymentType.SelectedValue;
            objwageBO.OCCUPATION_CODE = lblOldOccuaption.Text;
            objwageBO.DEPARTMENT = ddlDepartment.SelectedValue;
            objwageBO.EDUCATION_CODE = lblOldEducation.Text;
            objwageBO.SCHEME = hfScheme.Value;
            objwageBO.JOB_GRADE = lblOldJobGrade.Text;

            // SATM and SAEE match on education with job grade blanked; every other type matches on
            // job grade with education blanked.
            if (objwageBO.EMPLOYMENT_TYPE == "SATM" || objwageBO.EMPLOYMENT_TYPE == "SAEE")
                objwageBO.JOB_GRADE = string.Empty;
            else
                objwageBO.EDUCATION_CODE = string.Empty;

            // Only the first matching row sets the max and min; with no match both boxes keep the
            // blanks left by ResetControl.
            dtCurrentCareerInfo = client.GetWageSalaryByTier(objwageBO,dbtoken).Tables[0];

            if (dtCurrentCareerInfo != null && dtCurrentCareerInfo.Rows.Count > 0)
            {
                txtWageMaxSalary.Text = Convert.ToDecimal(dtCurrentCareerInfo.Rows[0]["MAX_AMT"]).ToString();
                txtWageMinSalary.Text = Convert.ToDecimal(dtCurrentCareerInfo.Rows[0]["MIN_AMT"]).ToString();
            }
        }

        /// <summary>
        /// Same as the department handler, except the transfer panel is not disabled when both
        /// filters are blank.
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
        /// Switching mode clears the ID, filters, employee list, loaded fields and grid, then
        /// enables only the controls used by the new mode.
        /// </summary>
        protected void rdolistSearchBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.txtEmployeeIDSearch.Text = "";
            this.ddlDepartment.SelectedIndex = -1;
            this.ddlEmploymentType.SelectedIndex = -1;
            if (rdolistSearchBy.SelectedValue == "S")
            {
                this.btnEmpPopupSearch.Enabled = true;
                ddlEmploymentType.Enabled = false;
                ddlDepartment.Enabled = false;
                ddlEmployee.Enabled = false;
                this.ddlEmployee.Items.Clear();
                txtEmployeeIDSearch.Enabled = true;
            }
            else
            {
                ddlEmploymentType.Enabled = true;
                ddlDepartment.Enabled = true;
                ddlEmployee.Enabled = true;
                txtEmployeeIDSearch.Enabled = false;
                this.btnEmpPopupSearch.Enabled = false;
                this.ddlEmployee.Items.Clear();
            }
            ResetControl();
            gvCurrentInfo.DataSource = null;
            gvCurrentInfo.DataBind();
            pnlTranfer.Enabled = false;
        }

        /// <summary>
        /// The employee list is cleared first so the name item added by LoadCurrentData is its only
        /// entry; the panel and Generate button are then enabled even if no record was found.
        /// </summary>
        protected void btnLoadByEmployee_Click(object sender, EventArgs e)
        {
            this.ddlEmployee.Items.Clear();
            LoadByEmpNo();
            pnlTranfer.Enabled = true;
            btnGenerate.Enabled = true;
        }
    }
}
