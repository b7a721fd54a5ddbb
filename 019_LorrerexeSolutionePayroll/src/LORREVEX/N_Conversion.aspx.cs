/*
 * Runs a page that records a career conversion for one employee. The user picks the employee
 * through a popup search (mode "S") or through employment-type and department filters. The page
 * then loads the current career record and defaults a new progression date, and the generate
 * button checks that date and sends a ReDesignationAndPromo with promo type "C" to the employee
 * service. LoadCurrentData writes the record into labels and hidden fields, and btnGenerate_Click
 * reads those fields back, so a record must be loaded before generating. BindNewInformation is a
 * static page method that returns the wage range for a tier lookup.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    #region Namespaces
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Lorrerex.eSolution.ePayroll.Core;
    using CustomDropDown;
    using Lorrerex.WebUtil;
    using Lorrerex.eSolution.ePayroll.BO;
    using Lorrerex.eSolution.ePayroll.CodeService;
    using Lorrerex.eSolution.ePayroll.EmployeeService;
    using System.Xml.Serialization;
    using System.ComponentModel;
    using Lorrerex.eSolution.ePayroll.Adapter;
    using Lorrerex.eSolution.Class;
    using Lorrerex.eSolution.ePayroll.PayrollSetup;
    using System.Web.Services;
    #endregion Namespaces
    public partial class N_Conversion : EPayrollBasePage
    {
        #region Page Event
        protected void Page_Load(object sender, EventArgs e)
        {
            #region If NOT POSTBACK

            // Only the first request binds the filter lists and starts with the transfer panel
            // disabled. In search mode "S" the filter lists and the generate button stay disabled
            // until btnLoadByEmployee_Click enables generating.
            if (!Page.IsPostBack)
            {
                LoadCodeAndBindDropDown();
                pnlTranfer.Enabled = false;
                if (rdolistSearchBy.SelectedValue == "S")
                {
                    ddlEmploymentType.Enabled = false;
                    ddlDepartment.Enabled = false;
                    ddlEmployee.Enabled = false;
                    btnGenerate.Enabled = false;
                }
                gvCurrentInfo.DataSource = null;
                gvCurrentInfo.DataBind();
            }

            #endregion If NOT POSTBACK
            #region Method

            // This part runs on every request, including postbacks, so the search dialog and the
            // readonly markers are set up again each time.
            JQueryDialog("divEmployeeSearch", btnEmpPopupSearch.ID, "Employee Search", 685,
                             false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.None,
                             "IFrameEmpSearch", "../PayrollSetup/EmployeeSearch.aspx?param=P_LORREVEX");
            LoadValidationDialog(400, false);

            txtEmployeeIDSearch.Attributes.Add("readonly", "readonly");
            txtNewProgressionDate.Attributes.Add("readonly", "readonly");

            #endregion Method
        }
        #endregion Page Event

        #region Method
        /// <summary>
        /// Clears both the new-value inputs and the current-record labels. It leaves
        /// lblOldAppraisalGrade, lblFund, lblFund2 and the hidden fields as they are until
        /// LoadCurrentData overwrites them. Setting SelectedValue to "" needs a list item with an
        /// empty value; if there is none, ASP.NET throws ArgumentOutOfRangeException.
        /// </summary>
        protected void ResetControl()
        {
            lblNewSection.Text = "";
            lblNewCostCenter.Text = "";
            lblNewDivision.Text = "";
            ddlScheme.SelectedValue = "";
            ddlWorkGroup.SelectedValue = "";
            txtNewIC.Text = "";
            txtICApproved.Text = "";
            txtWageMaxSalary.Text = "";
            txtWageMinSalary.Text = "";
            txtNewWage.Text = "";
            txtNewProgressionDate.Text = "";
            lblOldOccuaption.Text = "";
            lblOldTier.Text = "";
            lblOldJobGrade.Text = "";            
            ddlWorkGroup.SelectedValue = "";
            lblHireDate.Text = "";
            if (ddlSRCpfLevy.Items.Count > 0)
            {
                ddlSRCpfLevy.Items.Clear();
                ddlSRCpfLevy.SelectedIndex = -1;
            }
            lblOldEducation.Text = "";
            lblOldProgressionCode.Text = "";
            lblOldProgressionDate.Text = "";
        }
        #region DropDownIndexChanged
        protected void ddlDepartment_SelectedIndexChanged(object sender, EventArgs e)
        {
            ResetControl();
            // The employee list is rebuilt only while at least one filter has a value; with both
            // filters blank it is emptied and the transfer panel is closed.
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

        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            // Only the 1st or the 16th of a month is accepted. For example, the 15th fails and the
            // 16th passes. The text is parsed with the current culture, the same culture that
            // LoadCurrentData uses to write it.
            if (txtNewProgressionDate.Text != string.Empty &&
                (Convert.ToDateTime(txtNewProgressionDate.Text).Day != 1 &&
                 Convert.ToDateTime(txtNewProgressionDate.Text).Day != 16))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Progression date must be 1st and 16th of the month.", false, null);
            }
            else
            {

                if (txtNewProgressionDate.Text != string.Empty && lblOldProgressionDate.Text != string.Empty)
                {
                    // Rejects a new row that has the same date as the current record and the same
                    // progression code, compared after trimming and ignoring case.
                    if (Convert.ToDateTime(txtNewProgressionDate.Text) == Convert.ToDateTime(lblOldProgressionDate.Text) && lblOldProgressionCode.Text.Trim().ToUpper() == lblProgressionCode.Text.Trim().ToUpper())
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, "Invalid record is found in career progression,<br>please contact HR Administrator for further assistance.", false, null);
                        return;
                    }
                }
                if (txtNewProgressionDate.Text != string.Empty && lblOldProgressionDate.Text != string.Empty)
                {
                    // After a joining, starting, reinstating or rejoining record, the new date
                    // must be strictly later. After any other code an equal date is allowed. For
                    // example, if the old date and the new date are both the 1st of a month, the
                    // request is rejected after FJOIN but passes after another code, unless the
                    // code check above already caught it.
                    if (lblOldProgressionCode.Text.Trim() == "FJOIN" || lblOldProgressionCode.Text.Trim() == "FSTART" || lblOldProgressionCode.Text.Trim() == "REINSTATE" || lblOldProgressionCode.Text.Trim() == "REJOIN")
                    {
                        if (Convert.ToDateTime(txtNewProgressionDate.Text) <= Convert.ToDateTime(lblOldProgressionDate.Text))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, "Invalid record is found in career progression,<br>please contact HR Administrator for further assistance.", false, null);
                            return;
                        }
                    }
                    else
                    {
                        if (Convert.ToDateTime(txtNewProgressionDate.Text) < Convert.ToDateTime(lblOldProgressionDate.Text))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, "Invalid record is found in career progression,<br>please contact HR Administrator for further assistance.", false, null);
                            return;
                        }
                    }
                }
                
                Boolean setLoad = true;
                ReDesignationAndPromo Promo = new ReDesignationAndPromo();

                Promo.PRO = lblProgressionCode.Text;
                Promo.CST = lblNewCostCenter.Text;
                Promo.DIV = lblNewDivision.Text;
                Promo.SEC = lblNewSection.Text;

                // Convert.ToDecimal, Convert.ToDateTime and Convert.ToInt32 throw FormatException
                // on an empty string. So the wage, the date, the IC-approval date and hfOldCareer
                // must all hold values before the save.
                Promo.NEW_SAL = Convert.ToDecimal(txtNewWage.Text);
                Promo.PRO_DATE = Convert.ToDateTime(txtNewProgressionDate.Text);
                Promo.OLD_ID = Convert.ToInt32(hfOldCareer.Value);
                Promo.EMP_TYPE = ddlEmploymentType.SelectedValue;
                // The old and the new employment type are both taken from the same filter list, so
                // this request never changes the employment type.
                Promo.NEW_EMP_TYPE = ddlEmploymentType.SelectedValue;

                Promo.CATEGORY = hfCategory.Value;

                if (rdolistSearchBy.SelectedValue == "S")
                {
                    Promo.EMP_NO = txtEmployeeIDSearch.Text;
                }
                else
                {
                    Promo.EMP_NO = ddlEmployee.SelectedValue;
                }

                Promo.PROMO_TYPE = "C";
                Promo.WORKGROUP = ddlWorkGroup.SelectedValue;
                Promo.OCU = hfOldOccu.Value;
                Promo.DEP = ddlDepartment.SelectedValue;
                Promo.SCHEME = ddlScheme.SelectedValue;
                Promo.CPFLEVY = ddlSRCpfLevy.SelectedValue;
                Promo.IC = txtNewIC.Text;
                Promo.PR_APRR_DATE = Convert.ToDateTime(txtICApproved.Text);
                Promo.MODIFY_BY = EPayrollSession.sUserId;
                // Formatting as a short date and parsing it back drops the time of day, which
                // leaves today at midnight.
                Promo.MODIFY_DATE = Convert.ToDateTime(DateTime.Now.ToShortDateString());
                Promo.PERIOD.Value = LoginSession.Period;
                Promo.PERIOD.sCycle = LoginSession.Cycle;
                Promo.APP_GRADE = lblOldAppraisalGrade.Text;
                EmployeeBALClient client = new EmployeeBALClient();
                AccessTokenDB objA = new AccessTokenDB();
                objA = GetAccessTokenDB();
                try
                {
                    // The catch rethrows, so the grid reload and the success message below run
                    // only when the service call returns normally.
                    client.TansferLORREVEX(Promo, objA);
                }
                catch (Exception)
                {
                    setLoad = false;
                    throw;
                }
                if (setLoad)
                {
                    LoadCurrentData();
                    MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
                }
            }
        }

        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadByEmpNo();
        }

        #endregion
        #region Bind
        /// <summary>
        /// Loads active codes of the given category and binds them to the list. If any rows exist,
        /// it adds a computed DESC_CODE column that joins the second column and the first in the
        /// form "description [code]". For example, description "Day" and code "D1" give "Day [D1]".
        /// The sort is set on DefaultView, which is the view the list binds to. A blank first item
        /// is inserted even when no codes come back.
        /// </summary>
        private void LoadCodeAndBindDropDown(DropDownList ddl, string CodeType)
        {
            AccessToken objA = GetAccessToken();
            Code cd = new Code();

            cd.Category.Code = CodeType;
            cd.IsActive = 1;

            CodeBALClient service = new CodeBALClient();

            DataTable dtm = service.LoadCodeandDescriptionbyCategoryandIsActive(cd, objA).Tables[0];

            if (dtm.Rows.Count > 0)
            {
                DataColumn newColumn = dtm.Columns.Add("DESC_CODE");
                newColumn.Expression = dtm.Columns[1].ColumnName + "+' [' +" + dtm.Columns[0].ColumnName + " +']'";

                dtm.DefaultView.Sort = dtm.Columns[1].ColumnName + " ASC";
                ddl.DataSource = dtm;
                ddl.DataBind();
            }
            ddl.Items.Insert(0, new ListItem("", ""));
        }

        private void LoadCodeAndBindDropDown()
        {

            LoadCodeAndBindDropDown(ddlEmploymentType, "ETT");
            LoadCodeAndBindDropDown(ddlDepartment, "DEP");
        }

        private void LoadByEmpNo()
        {
            // The work-group list is rebound before the reset so that ResetControl finds its blank
            // item.
            LoadCodeAndBindDropDown(ddlWorkGroup, "WGP");
            ResetControl();

            // LoadCurrentData must run before the fund list is bound, because it sets hfScheme to
            // the loaded employee's scheme.
            LoadCurrentData();
            if (ddlEmployee.SelectedValue != string.Empty || txtEmployeeIDSearch.Text != string.Empty)
            {

                pnlTranfer.Enabled = true;
                LoadCodeAndBindDropDownLORREVEX(hfScheme.Value);
            }
            else
            {
                pnlTranfer.Enabled = false;
            }
        }

        /// <summary>
        /// Rebinds the CPF levy/fund list for the login year and the given scheme, then puts a
        /// blank entry on top so the list can be left unselected.
        /// </summary>
        private void LoadCodeAndBindDropDownLORREVEX(string Scheme)
        {
            AccessToken objA = GetAccessToken();
            List<Code> cdl = new List<Code>();
            Period p = new Period();
            p.Year = LoginSession.Year;
            CodeBALClient service1 = new CodeBALClient();
            ddlSRCpfLevy.Items.Clear();
            cdl = service1.LoadFundCodeAndDescByYearLORREVEX(p, Scheme, objA);
            ddlSRCpfLevy.DataSource = cdl;
            ddlSRCpfLevy.DataBind();
            ddlSRCpfLevy.Items.Insert(0, new ListItem("", ""));
        }

        private void EmployeeBind()
        {
            EmployeeBALClient client = new EmployeeBALClient();
            AccessTokenDB objA = GetAccessTokenDB();
            FilterBy filter = new FilterBy();
            List<EmployeeNN> List = new List<EmployeeNN>();
            filter.EmploymentType = ddlEmploymentType.SelectedValue;
            filter.Department = ddlDepartment.SelectedValue;
            EmployeeSearchParam para = new EmployeeSearchParam();

            // The window runs from today at midnight to the last day of the login year. For year
            // Y, 1 December Y plus one month is 1 January of Y+1, and one day less is 31 December
            // Y. int.Parse throws if the year is not numeric.
            para.Year = LoginSession.Year;
            para.StartDate = Convert.ToDateTime(DateTime.Now.ToShortDateString());
            para.EndDate = new DateTime(int.Parse(para.Year), int.Parse("12"), 1).AddMonths(1).AddDays(-1);
            para.XQuery = EPayrollSession.XQuery;
            para.UQuery = EMSGlobal.UserQuery();
            filter.CustomMessage = "P_LORREVEX";
            // The "P_LORREVEX" marker goes with the filter to the service, the same text the popup
            // search receives in its query string.
            List = client.GetEmpNoByEmploymentTypeAndDepartment(para, filter, objA);
            ddlEmployee.Items.Clear();
            ddlEmployee.DataSource = List;
            ddlEmployee.DataBind();
            ddlEmployee.Items.Insert(0, new ListItem("", ""));

        }
        public String GetDate(string date)
        {
            // Returns an empty string for empty input and for a value equal to 1900-01-01. Any
            // other input comes back as a short date in the current culture.
            if (date == string.Empty) return ""; 
            else if (Convert.ToDateTime(date) == Convert.ToDateTime("1900-01-01")) return "";
            else         
           return Convert.ToDateTime(date).ToShortDateString();
        }

        protected void LoadCurrentData()
        {
            FilterBy filter = new FilterBy();

            if (rdolistSearchBy.SelectedValue == "S")
                filter.EmpNo = txtEmployeeIDSearch.Text;
            else
                filter.EmpNo = ddlEmployee.SelectedValue;
            // The chosen employee number is saved in the session on every load, even when the
            // service returns no rows.
            EPayrollSession.SelectedEmpNo = filter.EmpNo;
            AccessTokenDB objA = new AccessTokenDB();
            objA.SqlServer = EPayrollSession.SqlServerName;
            objA.CompanyKey = LoginSession.Company;
            objA.User = EPayrollSession.Empno;
            objA.IsEncrypt = EPayrollSession.IsEncrypt;
            EmployeeBALClient client = new EmployeeBALClient();
            DataSet dt = new DataSet();
            // The result set holds the current career record in table 0 and the payroll period and
            // cycle in table 1.
            dt = client.GetCaeerRecordByEmpNoLORREVEX(filter, objA);

            DataTable dtb = dt.Tables[0];
            gvCurrentInfo.DataSource = dtb;
            gvCurrentInfo.DataBind();
            // With no career row, the labels and hidden fields keep the values they already had,
            // so btnGenerate_Click reads whatever was loaded before.
            if (dtb != null && dtb.Rows.Count > 0)
            {
                lblHireDate.Text = Convert.ToDateTime(dtb.Rows[0]["HIRED_DATE"]).ToShortDateString();
                hfEducation.Value = dtb.Rows[0]["EDUCATION_CODE"].ToString().Trim();
                hfOldCareer.Value = dtb.Rows[0]["CAREERID"].ToString();

                hfOldOccu.Value = dtb.Rows[0]["OCCUPATION"].ToString().Trim();
                lblOldOccuaption.Text = dtb.Rows[0]["OCCUPATION"].ToString().Trim();

                
                lblOldTier.Text = dtb.Rows[0]["TIER"].ToString().Trim();                
                lblOldAppraisalGrade.Text = dtb.Rows[0]["GRADE"].ToString().Trim();
                lblOldJobGrade.Text = dtb.Rows[0]["JOBGRADE"].ToString().Trim();

                hfScheme.Value = dtb.Rows[0]["SCHEME"].ToString().Trim();

                // In search mode the filter lists are filled from the record. SelectedValue throws
                // if that value is not in the bound list.
                if (rdolistSearchBy.SelectedValue == "S")
                {
                    ddlEmploymentType.SelectedValue = dtb.Rows[0]["EMPLOYMENT_TYPE"].ToString().Trim();
                    ddlDepartment.SelectedValue = dtb.Rows[0]["DEPARTMENT"].ToString().Trim();
                }

                lblOldProgressionCode.Text = dtb.Rows[0]["CODE"].ToString();
                lblOldProgressionDate.Text = Convert.ToDateTime(dtb.Rows[0]["PAY_EFFECTIVE_DATE"]).ToShortDateString();
                lblOldEducation.Text = dtb.Rows[0]["EDUCATION_CODE"].ToString();



                lblFund.Text = dtb.Rows[0]["FUND_CODE"].ToString().Trim();
                lblFund2.Text = dtb.Rows[0]["FUND_CODE2"].ToString().Trim();
                lblNewCostCenter.Text = dtb.Rows[0]["COST_CENTRE"].ToString().Trim();
                lblNewDivision.Text = dtb.Rows[0]["DIVISION"].ToString().Trim();
                lblNewSection.Text = dtb.Rows[0]["SECTION"].ToString().Trim();

                hfOldSalary.Value = dtb.Rows[0]["NEW_SALARY"].ToString();
                // Puts the employee's name at the top of the employee list, using the search-box
                // text as its value. In filter mode that box is empty, so the value of this item
                // is "".
                ddlEmployee.Items.Insert(0,new ListItem(dtb.Rows[0]["EMP_NAME"].ToString().Trim(), txtEmployeeIDSearch.Text));
                hfCategory.Value = dtb.Rows[0]["CATEGORY"].ToString().Trim();
            }
            dtb = dt.Tables[1];
            string empType = ddlEmploymentType.SelectedValue.Trim();
            string period = LoginSession.Period;
            string cycle = LoginSession.Cycle;
            DateTime dtf = DateTime.Now;
            // The period and cycle from table 1, when present, take the place of the login
            // session's values. The period is read as YYYYMM: four year digits, then two month
            // digits.
            if (dtb != null && dtb.Rows.Count > 0)
            {
                period = dtb.Rows[0]["PERIOD"].ToString();
                cycle = dtb.Rows[0]["CYCLE"].ToString();
                
            }
            // Three employment types, or a cycle of "M", default the new date to the 1st of the
            // period month. Only the three types also get a date picker, limited by hfMinDate and
            // hfMaxDate. For a 30-day month, the first plus one month minus one day gives a
            // maximum of the 30th.
            if (empType == "SAEE" || empType == "SATM" || empType == "SAGA" ||  cycle=="M")
            {
                dtf = new DateTime(Convert.ToInt32(period.Substring(0, 4)), Convert.ToInt32(period.Substring(4, 2)), 1);
                txtNewProgressionDate.Text = new DateTime(dtf.Year, dtf.Month, 1).ToShortDateString();
                if (empType == "SAEE" || empType == "SATM" || empType == "SAGA")
                {
                    hfMinDate.Value = new DateTime(dtf.Year, dtf.Month, 1).ToShortDateString();
                    hfMaxDate.Value = dtf.AddMonths(1).AddDays(-1).ToShortDateString();
                    txtNewProgressionDate.CssClass = "effective-date txtNumber epayroll_dt_picker";
                }
                else
                {
                    txtNewProgressionDate.CssClass = "effective-date txtNumber";
                }
            }
            else
            {
                // Any other case defaults to the 16th of the period month, with no date-picker
                // class.
                txtNewProgressionDate.CssClass = "effective-date txtNumber";
                dtf = new DateTime(Convert.ToInt32(period.Substring(0, 4)), Convert.ToInt32(period.Substring(4, 2)), 1);
                txtNewProgressionDate.Text = new DateTime(dtf.Year, dtf.Month, 16).ToShortDateString();
            }
        }
        /// <summary>
        /// Static page method called from client script. Each listed key must be in param: a
        /// missing key throws KeyNotFoundException, and a null value throws NullReferenceException
        /// on ToString.
        /// </summary>
        [WebMethod]
        public static List<MyObj> BindNewInformation(Dictionary<string, object> param)
        {
            DataTable dt = new DataTable();
            WageHeader wageH = new WageHeader();
            wageH.EmpNo = param["EMP_NO"].ToString();
            wageH.EMPLOYMENT_TYPE = param["EMPLOYMENT_TYPE"].ToString();
            wageH.OCCUPATION_CODE = param["OCCUPATION_CODE"].ToString();
            wageH.SCHEME = param["SCHEME"].ToString();
            wageH.DEPARTMENT = param["DEPARTMENT"].ToString();
            wageH.WAGE_TYPE = 1;
            wageH.EDUCATION_CODE = param["EDUCATION"].ToString();
            wageH.WORKGROUP = param["WORKGROUP"].ToString();
            // For SATM and SAEE the lookup goes by education with no job grade. For every other
            // type, SAGA included, the education code is cleared instead.
            if (wageH.EMPLOYMENT_TYPE == "SATM" || wageH.EMPLOYMENT_TYPE == "SAEE")
                wageH.JOB_GRADE = string.Empty;
            else
                wageH.EDUCATION_CODE = string.Empty;

            N_Conversion.MyObj my2 = new N_Conversion.MyObj();
            List<N_Conversion.MyObj> mylst = new List<N_Conversion.MyObj>();

            AccessTokenDB objA = new AccessTokenDB();
            objA.SqlServer = EPayrollSession.SqlServerName;
            objA.CompanyKey = LoginSession.Company;
            objA.User = EPayrollSession.Empno;
            objA.IsEncrypt = EPayrollSession.IsEncrypt;

            EmployeeBALClient client = new EmployeeBALClient();
            dt = client.GetWageSalaryByTier(wageH, objA).Tables[0];
            // The list always has exactly one element. When no wage row is found, MAX_AMT and
            // MIN_AMT stay 0 and TIER stays null.
            if (dt != null && dt.Rows.Count > 0)
            {
                my2.MAX_AMT = Convert.ToDecimal(dt.Rows[0]["MAX_AMT"]);
                my2.MIN_AMT = Convert.ToDecimal(dt.Rows[0]["MIN_AMT"]);
                my2.TIER = dt.Rows[0]["TIER"].ToString().Trim();
            }
            mylst.Add(my2);
            return mylst;
        }

        /// <summary>
        /// Works like the department handler, except that blank filters here do not disable the
        /// transfer panel.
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
        #endregion

        #region "Event"
        /// <summary>
        /// Switching mode clears the filters, the search box, the grid and the new-value inputs,
        /// and it disables the transfer panel, so no record from the previous mode stays
        /// selectable.
        /// </summary>
        protected void rdolistSearchBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            ddlDepartment.SelectedIndex = -1;
            ddlEmploymentType.SelectedIndex = -1;
            txtEmployeeIDSearch.Text = "";

            if (rdolistSearchBy.SelectedValue == "S")
            {
                btnEmpPopupSearch.Enabled = true;
                ddlEmploymentType.Enabled = false;
                ddlDepartment.Enabled = false;
                ddlEmployee.Enabled = false;
                ddlEmployee.Items.Clear();
                ddlDepartment.SelectedIndex = -1;
                ddlEmploymentType.SelectedIndex = -1;

                txtEmployeeIDSearch.Enabled = true;
                // Puts another blank item at the top of the department list, even though that list
                // is disabled in this mode.
                ddlDepartment.Items.Insert(0, new ListItem("", ""));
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

        /// <summary>
        /// Empties the employee list first so that the name item inserted by LoadCurrentData is the
        /// only entry. Generating is enabled here even if the load found no record.
        /// </summary>
        protected void btnLoadByEmployee_Click(object sender, EventArgs e)
        {
            ddlEmployee.Items.Clear();
            LoadByEmpNo();
            btnGenerate.Enabled = true;
        }

        

        #endregion
        #endregion Method

        #region Class
        /// <summary>
        /// Carries the result of BindNewInformation to client script. Only TIER, MAX_AMT and
        /// MIN_AMT are set in the code shown; the other properties keep their defaults.
        /// </summary>
        public class MyObj
        {
            public string PRO_DATE { get; set; }
            public string TIER { get; set; }
            public decimal MAX_AMT { get; set; }
            public decimal MIN_AMT { get; set; }
            public string NEXT_INC_DATE { get; set; }            
            public decimal COMPUTED { get; set; }
            public decimal NEWSAL { get; set; }
            public decimal PB { get; set; }
        }
        #endregion
    }

}
