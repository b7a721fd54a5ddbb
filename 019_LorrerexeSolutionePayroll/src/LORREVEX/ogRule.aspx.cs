/*
 * Handles annual salary increments. The page loads department, employment-type and
 * performance-rating filters, and generates increment records for the selected filters after
 * checking that HR has released the login period and cycle for that employment type. It lists the
 * records in a grid with a payment checkbox per row, then processes them one row at a time or
 * deletes them all. Static web methods called from client script fetch row details, recompute a
 * salary by appraisal grade and save edited values. They build their own access token from session
 * data because they run without a page instance.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.UltraWebGrid;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using System.Data;
using System.Linq.Expressions;
using Aspose.Cells;
using ajaxControl = AjaxControlToolkit;

namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class N_AnnualIncrement : EPayrollBasePage
    {

        ePayroll.BO.AccessToken accesstoken;

        protected void Page_Load(object sender, EventArgs e)
        {

            accesstoken = GetAccessToken();

            if (!IsPostBack)
            {
                // Process and Clear start disabled; LoadAnnualIncrement turns them on only when
                // the grid has rows.
                LoadCodeAndBindDropDown();
                btnProcess.Enabled = false;
                btnClear.Enabled = false;
            }

            LoadValidationDialog(350, false);
            JqueryConfirmDialog(85);

            // Rendered read-only so the browser does not let users type into these date boxes.
            txtProgressionDate.Attributes.Add("readonly", "readonly");
            txtEffectiveDate.Attributes.Add("readonly", "readonly");

        }

        private void LoadCodeAndBindDropDown()
        {
            ePayroll.BO.Code Mst = new ePayroll.BO.Code();
            Mst.Category.Code = "DEP";
            Mst.IsActive = 1;
            ePayroll.CodeService.CodeBALClient rCode = new ePayroll.CodeService.CodeBALClient();
            // Only the first table of the returned data set is used; the same Mst object is reused
            // below with its category switched to "OVL".
            DataTable dtDepartment = rCode.LoadCodeandDescriptionbyCategoryandIsActive(Mst, accesstoken).Tables[0];

            if (dtDepartment.Rows.Count > 0)
            {
                DataColumn desc_Col = dtDepartment.Columns.Add("DESC_CODE");
                desc_Col.Expression = dtDepartment.Columns[1].ColumnName + "+' ['+" + dtDepartment.Columns[0].ColumnName + "+']'";
                dtDepartment.DefaultView.Sort = dtDepartment.Columns[1].ColumnName + " ASC";
                ddlDepartment.DataSource = dtDepartment;
                ddlDepartment.DataBind();
            }            
            // Both inserts go to index 0, so the final order is blank, then "--ALL--", then the
            // departments, with "--ALL--" selected by default.
            ddlDepartment.Items.Insert(0, new ListItem("--ALL--", "ALL"));
            ddlDepartment.Items.Insert(0, new ListItem("", ""));
            ddlDepartment.SelectedValue = "ALL";

            // Employment types are fixed here rather than loaded. "MRPO" is shown as NOT IN USE
            // and btnGenerate_Click rejects it.
            ddlEmploymentType.Items.Add(new ListItem(""  , ""));
            ddlEmploymentType.Items.Add(new ListItem("HOURLY RATED [HRRT]", "HRRT"));
            ddlEmploymentType.Items.Add(new ListItem("HOURLY RATED - CORE CREW [HRCO]", "HRCO"));
            ddlEmploymentType.Items.Add(new ListItem("HOURLY RATED - NONE CORE CREW [HRNC]", "HRNC"));
            ddlEmploymentType.Items.Add(new ListItem("HOURLY RATED - FLOOR MANAGERS [HRFM]", "HRFM"));
            ddlEmploymentType.Items.Add(new ListItem("HOURLY RATED - GEL [HRGE]", "HRGE"));
            ddlEmploymentType.Items.Add(new ListItem("MONTHLY RATED [MRRT]", "MRRT"));
            ddlEmploymentType.Items.Add(new ListItem("MONTHLY RATED - GEL [MRGE]", "MRGE"));
            ddlEmploymentType.Items.Add(new ListItem("MONTHLY RATED WITH PERMANENT EVENINGS [MRPE]", "MRPE"));
            ddlEmploymentType.Items.Add(new ListItem("NOT IN USE", "MRPO"));
            ddlEmploymentType.Items.Add(new ListItem("SALARIED EMPLOYEES [SAEE]", "SAEE"));
            ddlEmploymentType.Items.Add(new ListItem("SALARIED EMPLOYEES-G&A [SAGA]", "SAGA"));

            Mst.Category.Code = "OVL";
            Mst.IsActive = 1;
            dtDepartment = rCode.LoadCodeandDescriptionbyCategoryandIsActive(Mst, accesstoken).Tables[0];

            if (dtDepartment.Rows.Count > 0)
            {
                DataColumn desc_Col = dtDepartment.Columns.Add("DESC_CODE");
                // The rating list shows the bare code (column 0) but is sorted by description
                // (column 1).
                desc_Col.Expression = dtDepartment.Columns[0].ColumnName;
                dtDepartment.DefaultView.Sort = dtDepartment.Columns[1].ColumnName + " ASC";
                ddlPerformanceRating.DataSource = dtDepartment;
                ddlPerformanceRating.DataBind();
                // Removing "NONE" and adding it again puts it at the end of the list; this happens
                // only when ratings were found.
                ddlPerformanceRating.Items.Remove(ddlPerformanceRating.Items.FindByValue("NONE"));
                ddlPerformanceRating.Items.Add(new ListItem("NONE", "NONE"));
            }
        }

        protected void GenerateIncrement()
        {
            try
            {             
                // Disabled for the length of the service call and re-enabled on both the success
                // and the exception path.
                btnGenerate.Enabled = false;

                EmployeeService.EmployeeBALClient employeeClient = new EmployeeService.EmployeeBALClient();
                BO.FilterBy filterBy = new BO.FilterBy();

                filterBy.Department = ddlDepartment.SelectedValue;
                filterBy.EmploymentType = ddlEmploymentType.SelectedValue;
                filterBy.Period.Value = LoginSession.Period;
                filterBy.Period.sCycle = LoginSession.Cycle;
                filterBy.Query.XQuery = EPayrollSession.XQuery;
                filterBy.Query.UQuery = eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();

                string wageType = string.Empty;                
                // Salaried types "SAEE", "SATM" and "SAGA" use wage type "2"; every other value,
                // e.g. "HRRT", uses "3".
                if (filterBy.EmploymentType == "SAEE" || filterBy.EmploymentType == "SATM" || filterBy.EmploymentType == "SAGA") wageType = "2";
                else wageType = "3";               

                employeeClient.GenerateAnnualIncrement(LoginSession.Period, wageType, filterBy, accesstoken);

                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Info, "Generated Successfully.", false, null);

                // Reloads the grid so the newly generated records appear and the Process/Clear
                // buttons follow the new row count.
                LoadAnnualIncrement();
                               
            }
            catch (Exception ex)
            {
                btnGenerate.Enabled = true;
                throw ex;
            }

            btnGenerate.Enabled = true;            

        }

        protected void LoadAnnualIncrement()
        {

            EmployeeService.EmployeeBALClient employeeClient = new EmployeeService.EmployeeBALClient();
            BO.FilterBy filterBy = new BO.FilterBy();

            filterBy.Period.Value = LoginSession.Period;
            filterBy.Period.sCycle = LoginSession.Cycle;
            filterBy.Department = ddlDepartment.SelectedValue;
            filterBy.EmploymentType = ddlEmploymentType.SelectedValue;
            filterBy.Query.XQuery = EPayrollSession.XQuery;
            filterBy.Query.UQuery = eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();

            DataSet dsEmployee = employeeClient.GetSalaryAmount(LoginSession.Period, filterBy, accesstoken);

            gvWageSetup.DataSource = dsEmployee;
            gvWageSetup.DataBind();

            // An empty grid disables Process and Clear and re-enables Generate; a non-empty grid
            // enables Process and Clear.
            if (gvWageSetup.Rows.Count == 0)
            {
                btnProcess.Enabled = false;
                btnClear.Enabled = false;
                btnGenerate.Enabled = true;
            }
            else
            {
                btnProcess.Enabled = true;
                btnClear.Enabled = true;                
            }

            // Every row's payment checkbox starts ticked. The header box is ticked only when there
            // is at least one row and left unticked otherwise.
            chkPaymentAll.Checked = false;
            if (gvWageSetup.Rows.Count > 0)
            {
                for (int i = 0; i < gvWageSetup.Rows.Count; i++)
                {
                    CheckBox chkIsPayment = (CheckBox)gvWageSetup.Rows[i].FindControl("chkIsPayment");
                    chkIsPayment.Checked = true;
                    chkPaymentAll.Checked = true;
                }
            }       
           
        }

        /// <summary>
        /// Called from client script with a JSON dictionary; "ID" must convert to an int or Convert
        /// throws. The first table of the service result is converted to a list of detail rows.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static List<BO.LorrevexGridDetailClass> GetDetailsByID(Dictionary<string, Object> param)
        {
            int iD = Convert.ToInt32(param["ID"]);
            ePayroll.BO.AccessToken accesstoken = new ePayroll.BO.AccessToken();
            accesstoken.SqlServer = EPayrollSession.SqlServerName;
            accesstoken.CompanyKey = LoginSession.Company;
            accesstoken.User.UserID = EPayrollSession.Empno;
            accesstoken.IsEncrypt = EPayrollSession.IsEncrypt;
            EmployeeService.EmployeeBALClient employeeClient = new EmployeeService.EmployeeBALClient();
            
            List<BO.LorrevexGridDetailClass> lorrevexGridDetailClass = new List<BO.LorrevexGridDetailClass>();

            List<BO.LorrevexGridDetailClass> lstLorrevexGridDetailClass = new List<BO.LorrevexGridDetailClass>();

            lstLorrevexGridDetailClass = (List<BO.LorrevexGridDetailClass>)BO.CollectionHelper.ConvertTo<BO.LorrevexGridDetailClass>(employeeClient.GetSalaryIncrementDetails(iD, accesstoken).Tables[0]);

            return lstLorrevexGridDetailClass;
        }

        /// <summary>
        /// Copies the posted fields into an increment record and saves it. A missing key throws
        /// from the dictionary indexer and a badly formatted number or date throws from Convert;
        /// "success" is returned only when the update call completes.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string UpdateSalaryAndEffectiveDate(Dictionary<string, Object> param)
        {
            try
            {
                ePayroll.BO.AccessToken accesstoken = new ePayroll.BO.AccessToken();
                accesstoken.SqlServer = EPayrollSession.SqlServerName;
                accesstoken.CompanyKey = LoginSession.Company;
                accesstoken.User.UserID = EPayrollSession.Empno;
                accesstoken.IsEncrypt = EPayrollSession.IsEncrypt;
                EmployeeService.EmployeeBALClient employeeClient = new EmployeeService.EmployeeBALClient();
                BO.AnnualIncrement wageIncreTbl = new BO.AnnualIncrement();
                wageIncreTbl.NEW_SALARY = Convert.ToDecimal(param["NEWSALARY"]);
                wageIncreTbl.EFFECTIVE_DATE = Convert.ToDateTime(param["EFFECTIVEDATE"]);
                wageIncreTbl.PROGRESSION_DATE = Convert.ToDateTime(param["PROGRESSION_DATE"]);
                wageIncreTbl.AUTOID = Convert.ToInt32(param["AUTOID"]);
                wageIncreTbl.COMPUTED_SALARY = Convert.ToDecimal(param["COMPUTED_SALARY"]);
                wageIncreTbl.WAGE_INC_AMT = Convert.ToDecimal(param["WAGE_INC_AMT"]);
                wageIncreTbl.SALARY_WAGE_MAX = Convert.ToDecimal(param["SALARY_WAGE_MAX"]);
                wageIncreTbl.SALARY_WAGE_MIN = Convert.ToDecimal(param["SALARY_WAGE_MIN"]);
                wageIncreTbl.P_BONUS = Convert.ToDecimal(param["P_BONUS"]);
                wageIncreTbl.PB_RATING = param["PB_RATING"].ToString();
                employeeClient.UpdateSalaryIncrement(wageIncreTbl, accesstoken);
                return "success";
            }
            catch (Exception ex)
            {
                throw ex;
            }            
        }


        /// <summary>
        /// Recomputes salary figures for one employee from grade, occupation, education, tier,
        /// scheme and rating, returning them as a one-element list for the client grid.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static List<BO.LorrevexGridDetailClass> GetSalaryByApprasialGrade(Dictionary<string, Object> param)
        {
            // Uses the AccessTokenDB variant, whose User is set directly to the employee number
            // rather than through a User.UserID property.
            ePayroll.BO.AccessTokenDB accesstoken = new ePayroll.BO.AccessTokenDB();
            accesstoken.SqlServer = EPayrollSession.SqlServerName;
            accesstoken.CompanyKey = LoginSession.Company;
            accesstoken.User = EPayrollSession.Empno;
            accesstoken.IsEncrypt = EPayrollSession.IsEncrypt;
            EmployeeService.EmployeeBALClient employeeClient = new EmployeeService.EmployeeBALClient();
            
            List<BO.LorrevexGridDetailClass> lorrevexGridDetailClass = new List<BO.LorrevexGridDetailClass>();

            BO.AnnualIncrement wageIncreTbl = new BO.AnnualIncrement();
            BO.WageHeader wageheader = new BO.WageHeader();
            wageheader.EMPLOYMENT_TYPE = param["EmploymentType"].ToString();
            wageheader.JOB_GRADE = param["JobGrade"].ToString();
            wageheader.OCCUPATION_CODE = param["OccupationCode"].ToString();
            wageheader.EDUCATION_CODE = param["EducationCode"].ToString();
            wageheader.TIER = param["Tier"].ToString();
            wageheader.SCHEME = param["Scheme"].ToString();
            wageheader.PERFORMANCE_RATING = param["PerformanceRating"].ToString();
            wageheader.ORI_SALARY =Convert.ToDecimal(param["OriSalary"]);
            wageheader.PERIOD.Value = LoginSession.Period;
            wageheader.EmpNo = param["EmpNo"].ToString();
            wageheader.EFFECTIVE_DATE = Convert.ToDateTime(param["EFFECTIVEDATE"]);

           // A blank value or the literal "01/01/1900" becomes default(DateTime), whose year is 1.
           wageheader.INCRE_REVIEW_DATE = !string.IsNullOrEmpty(param["INCRE_REVIEW_DATE"].ToString().Trim()) && param["INCRE_REVIEW_DATE"].ToString().Trim() != "01/01/1900" ?
               Convert.ToDateTime(param["INCRE_REVIEW_DATE"]) : default(DateTime);

            // Any review date before 1900 falls back to the hire date, e.g. "" gives year 1, so
            // HIRED_DATE is used.
            if (wageheader.INCRE_REVIEW_DATE.Year < 1900)
            {
                wageheader.INCRE_REVIEW_DATE = Convert.ToDateTime(param["HIRED_DATE"]);
            }
            
            // Only "SAEE" and "SAGA" get wage type 2 here; every other type gets 3.
            if (wageheader.EMPLOYMENT_TYPE == "SAEE" || wageheader.EMPLOYMENT_TYPE == "SAGA") wageheader.WAGE_TYPE = 2;
            else wageheader.WAGE_TYPE = 3;

            wageIncreTbl = employeeClient.ComputeSalaryByAppraisalGrade(wageheader, accesstoken);

            BO.LorrevexGridDetailClass newLorrevexGridDetailClass = new BO.LorrevexGridDetailClass();
            newLorrevexGridDetailClass.COMPUTED_SALARY = wageIncreTbl.COMPUTED_SALARY;
            newLorrevexGridDetailClass.NEW_SALARY = wageIncreTbl.NEW_SALARY;
            newLorrevexGridDetailClass.WAGE_INC_AMT = wageIncreTbl.WAGE_INC_AMT;
            newLorrevexGridDetailClass.SALARY_WAGE_MAX = wageIncreTbl.SALARY_WAGE_MAX;
            newLorrevexGridDetailClass.SALARY_WAGE_MIN = wageIncreTbl.SALARY_WAGE_MIN;
            newLorrevexGridDetailClass.P_BONUS = wageIncreTbl.P_BONUS;
            lorrevexGridDetailClass.Add(newLorrevexGridDetailClass);
            return lorrevexGridDetailClass;
        }

        protected void ddlDepartment_SelectedIndexChanged(object sender, EventArgs e)
        {      
                ddlEmploymentType.Enabled = true;

                // The grid is reloaded only once an employment type is chosen; the blank entry
                // stops here after enabling the list.
                if (ddlEmploymentType.SelectedValue == "")
                {
                    return;
                }

                LoadAnnualIncrement();

        }

        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            string EmupType = ddlEmploymentType.SelectedValue;

            // "MRPO" is the entry labelled NOT IN USE, so generation is refused for it.
            if (EmupType == "MRPO")
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Info, "Not in use.", false, null);
                return;
            }

            PeriodService.PeriodBALClient period = new PeriodService.PeriodBALClient();

            period.Open();

            DataSet ds = period.LoadPeriodByEmpType(EmupType, accesstoken);

            period.Close();

            string vPeriod = string.Empty;

            string vCycle = string.Empty;

            if (ds != null && ds.Tables.Count > 0)
            {
                DataTable dtPeriod = ds.Tables[0];
                if (dtPeriod != null)
                {
                    if (dtPeriod.Rows.Count > 0)
                    {
                        // Only the first row is read; when the table has no rows, both values stay
                        // empty and the comparison below fails unless the login values are empty
                        // too.
                        vPeriod = dtPeriod.Rows[0]["PERIOD"].ToString().Trim();
                        vCycle = dtPeriod.Rows[0]["CYCLE"].ToString().Trim();
                    }
                }

                // Generation is blocked unless the released period and cycle for this employment
                // type equal the login ones. When the service returns no data set or no tables,
                // this check is skipped and generation goes ahead.
                if (vPeriod != LoginSession.Period || vCycle != LoginSession.Cycle)
                {
                    string message = "Data entry for [current login period/cycle] is not released yet. Please check with HR team.";
                    
                    MsgBoxPayroll(Page, MessageIcon.Error, message, false, null);
                    
                    return;
                }
            }
           
            GenerateIncrement();

        }

        protected void btnProcess_Click(object sender, EventArgs e)
        {
            EmployeeService.EmployeeBALClient employeeClient = new EmployeeService.EmployeeBALClient();
            btnProcess.Enabled = false;
            try
            {
                // One ProcessAnnualIncrement call per grid row. CAREERID is unboxed with a direct
                // int cast, so the data key must hold an int.
                for (int i = 0; i < gvWageSetup.Rows.Count; i++)
                {
                    BO.FilterBy filterBy = new BO.FilterBy();
                    filterBy.Period.Value = LoginSession.Period;
                    filterBy.Period.sCycle = LoginSession.Cycle;
                    filterBy.ID = (int)gvWageSetup.DataKeys[i].Values["CAREERID"];
                    CheckBox ChkIsPayment = (CheckBox)gvWageSetup.Rows[i].FindControl("chkIsPayment");
                    filterBy.IsPayment = ChkIsPayment.Checked ? "T" : "F"; ;
                    string nowpr = gvWageSetup.DataKeys[i].Values["NOWPR"].ToString();
                    // For an unticked row, NOWPR is raised by one from the stored value, e.g.
                    // empty gives 1 and "2" gives 3; ticked rows leave NOWPR unset.
                    if (filterBy.IsPayment == "F") {
                        if (nowpr == string.Empty) { filterBy.NOWPR = 1; } else { filterBy.NOWPR = Convert.ToInt16(nowpr) + 1; }
                    }
                    employeeClient.ProcessAnnualIncrement(filterBy, accesstoken);
                }
                // Reloaded after all rows are processed, so the grid and buttons reflect the new
                // state before the success message.
                LoadAnnualIncrement();
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Success, "Annual increment done.", false, null);

                }
                catch (Exception ex)
                {
                    btnProcess.Enabled = true;
                    throw ex;
                }

                btnProcess.Enabled = true;
            }
       
        protected void btnClear_Click(object sender, EventArgs e)
        {
            EmployeeService.EmployeeBALClient employeeClient = new EmployeeService.EmployeeBALClient();
            BO.FilterBy filterBy = new BO.FilterBy();
            string idString = "";
            filterBy.Period.Value = LoginSession.Period;
            filterBy.Period.sCycle = LoginSession.Cycle;
            for (int i = 0; i < gvWageSetup.Rows.Count; i++)
            {
                // Builds a comma list of career IDs, e.g. "12,15,20," for three rows.
                idString = idString + gvWageSetup.DataKeys[i].Values["CAREERID"].ToString() + ",";
            }
            // An empty grid leaves the string empty, so nothing is deleted and no message is
            // shown; otherwise the trailing comma is cut, giving "12,15,20".
            if (idString.ToString().Length > 1)
            {
                idString = idString.Substring(0, idString.Length - 1);
                filterBy.Idstring = idString;
                employeeClient.DeleteAnnualIncrement(filterBy, accesstoken);
                LoadAnnualIncrement();
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Success, "Clear successful.", false, null);
            }
        }

        protected void ddlEmploymentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadAnnualIncrement();
        }

        public string GetDateFormat(object value)
        {
            // The null checks run before Convert.ToDateTime. Values before 1900, including
            // DateTime.MinValue, show as blank; other dates are shown as a short date in the
            // current culture.
            if (value == DBNull.Value || value == null || Convert.ToDateTime(value).Year < 1900)
                return "";
            else
                return Convert.ToDateTime(value).ToShortDateString();
        }




    }
}
