/*
 * Records a promotion, re-designation or demotion for one employee, with the mode taken from the
 * first letter of the Page query-string value and kept in PAGE. The user filters employees by
 * employment type and department and picks one. LoadCurrentData then copies that employee's
 * current career record into labels and hidden fields. The chosen move type decides which new
 * employment types and occupations are offered. The static BindNewInformation web method works
 * only from its parameter dictionary and the session to compute a suggested wage, its allowed
 * range and an extra bonus from wage tables. btnGenerate_Click rereads the current record, derives
 * increment and annual-bonus dates, and sends one ReDesignationAndPromo object to the employee
 * service.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;

using Lorrerex.WebUtil;
using System.Globalization;

namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class ReDesignation : EPayrollBasePage
    {
        /// <summary>
        /// Page mode letter. It is an instance field rebuilt from the query string in every
        /// Page_Load and is not kept in view state. Every event handler below therefore relies on
        /// Page_Load having run earlier in the same request, which ASP.NET guarantees because Load
        /// is raised before control events. "P", "R" and "D" switch on the promotion controls, and
        /// any other value leaves them hidden.
        /// </summary>
        private string PAGE = string.Empty;

        /// <summary>
        /// Result shape for BindNewInformation, which returns a list holding exactly one of these.
        /// That method fills TIER, MIN_AMT, MAX_AMT, COMPUTED, NEWSAL and PB. PRO_DATE and
        /// NEXT_INC_DATE are not set there and keep their defaults.
        /// </summary>
        public class MyObj
        {

            public MyObj()
            {
            }
            public string PRO_DATE { get; set; }
            public string TIER { get; set; }
            public decimal MAX_AMT { get; set; }
            public decimal MIN_AMT { get; set; }
            public string NEXT_INC_DATE { get; set; }

            /// <summary>
            /// COMPUTED is the prorated old salary plus the added rate, before clamping. NEWSAL is
            /// COMPUTED clamped into MIN_AMT..MAX_AMT. PB is the extra amount worked out when
            /// COMPUTED is above MIN_AMT.
            /// </summary>
            public decimal COMPUTED { get; set; }
            public decimal NEWSAL { get; set; }
            public decimal PB { get; set; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["Page"] != null)
            {
                // Only the first character of the value is kept, so Page=Promotion and Page=P both
                // give "P". Substring(0, 1) needs at least one character, so the parameter must be
                // absent or non-empty.
                PAGE = Server.UrlDecode(Request.QueryString["Page"].ToString().Substring(0, 1));
            }
            hfPage.Value = PAGE;
            // Every request first hides the promotion rows, the bonus span and the computed-wage
            // box, and locks the new cost centre, division and section lists. The blocks below
            // then show the promotion controls again for P, R and D; the three blocks differ only
            // in header and label text.
            trPromotion.Visible = false;
            trPromotion2.Visible = false;

            ddlNewCostCenter.Enabled = false;
            ddlNewDivision.Enabled = false;
            ddlNewSection.Enabled = false;
            spanPbBonus.Visible = false;
            txtComputedWage.Visible = false;
            if (PAGE == "P")
            {
                lblHeader.Text = "Promotion";
                trPromotion.Visible = true;
                trPromotion2.Visible = true;
                spanPbBonus.Visible = true;
                txtComputedWage.Visible = true;
                lblPromotion.Text = "Promotion Type";
            }
            if (PAGE == "R")
            {
                lblHeader.Text = "Re-Designation";
                trPromotion.Visible = true;
                trPromotion2.Visible = true;
                spanPbBonus.Visible = true;
                txtComputedWage.Visible = true;
                lblPromotion.Text = "Re-Designation Type";
            }
            if (PAGE == "D")
            {
                lblHeader.Text = "Demotion";
                trPromotion.Visible = true;
                trPromotion2.Visible = true;
                spanPbBonus.Visible = true;
                txtComputedWage.Visible = true;
                lblPromotion.Text = "Demotion Type";
            }

            // Code lists are fetched from the service only on the first request. On postbacks the
            // dropdown items come back from view state. The transfer panel stays disabled until
            // ddlEmployee_SelectedIndexChanged or EmployeeBind enables it.
            if (!IsPostBack)
            {
                LoadCodeAndBindDropDown();
                pnlTranfer.Enabled = false;
            }
            LoadValidationDialog(400, false);
        }

        /// <summary>
        /// Clears the new-position inputs and the old-record labels. Setting SelectedValue to ""
        /// depends on each list holding the blank item that the load methods insert at index 0.
        /// </summary>
        protected void ResetControl()
        {
            ddlPromotionType.SelectedValue = "";
            ddlNewOccupation.SelectedValue = "";
            ddlNewDivision.SelectedValue = "";
            ddlNewCostCenter.SelectedValue = "";
            ddlNewSection.SelectedValue = "";
            ddlProgressionCode.SelectedValue = "";
            txtWageMaxSalary.Text = "";
            txtWageMinSalary.Text = "";
            txtNewWage.Text = "";
            txtComputedWage.Text = "";
            txtNewProgressionDate.Text = "";

            // "-" marks an old-record label as empty. ddlNewEmploymentType_SelectedIndexChanged
            // passes lblJobGrade.Text on as the old job grade, so after a reset it sends "-" until
            // LoadCurrentData runs again.
            lblOccuaption.Text = "-";
            lblOldTier.Text = "-";
            lblJobGrade.Text = "-";
            lblHireDate.Text = "-";
            ddlProgressionCode.SelectedValue = "";
        }

        /// <summary>
        /// Rebuilds the occupation list for the newly chosen employment type, filtered by the old
        /// job grade shown on screen. The list is cleared first because LoadNewDropdown binds only
        /// when rows come back and always adds a blank item; without the clear, an empty result
        /// would leave the previous occupations in place under an extra blank.
        /// </summary>
        protected void ddlNewEmploymentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            ddlNewOccupation.Items.Clear();
            LoadNewDropdown(ddlNewOccupation, "OCU",lblJobGrade.Text);
        }

        protected void ddlDepartment_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With both filters blank there are no criteria, so the employee list is emptied and
            // the panel locked. With either filter set, EmployeeBind reloads the employees and
            // sets the panel state itself.
            if (ddlDepartment.SelectedValue == string.Empty && ddlEmploymentType.SelectedValue == string.Empty)
            {
                ddlEmployee.Items.Clear();
                pnlTranfer.Enabled = false;
            }
            else{
                EmployeeBind();
            }
        }

        /// <summary>
        /// Saves the move. LoadCurrentData runs first so that the hidden old-value fields, the
        /// bonus-date fields and the new cost centre, division and section selections all reflect
        /// the selected employee's current record before they are copied into promoObj.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            bool success = true;
            // reload the current career record of the selected employee before saving
            LoadCurrentData();
            ReDesignationAndPromo promoObj = new ReDesignationAndPromo();
            promoObj.PRO = ddlProgressionCode.SelectedValue;
            promoObj.CST = ddlNewCostCenter.SelectedValue;
            promoObj.DIV = ddlNewDivision.SelectedValue;
            promoObj.SEC = ddlNewSection.SelectedValue;
            // The wage, the progression date and hfOldCareer are converted without checks. An
            // empty or non-numeric wage, an unparsable date, or an employee with no career record
            // (empty hfOldCareer) throws here before anything is sent.
            promoObj.NEW_SAL = Convert.ToDecimal(txtNewWage.Text);
            promoObj.PRO_DATE = Convert.ToDateTime(txtNewProgressionDate.Text);
            promoObj.OLD_ID = Convert.ToInt32(hfOldCareer.Value);
            // For P, R and D this old employment type is overwritten just below with the new one,
            // so only the other page modes send hfOldEmpt.
            promoObj.EMP_TYPE = hfOldEmpt.Value;
            promoObj.EMP_NO = ddlEmployee.SelectedValue;
            promoObj.PROMO_TYPE = PAGE;
            promoObj.OCU = hfOldOccu.Value;

            string newEmpType = ddlNewEmploymentType.SelectedValue;

            if (PAGE == "P" || PAGE == "R" || PAGE == "D")
            {
                // in promotion page we don't have scheme
                // thus we load the scheme from old scheme 
                promoObj.DEP = ddlDepartment.SelectedValue;
                promoObj.SCHEME =  hfOldScheme.Value;
                promoObj.EMP_TYPE = ddlNewEmploymentType.SelectedValue;
            }
            // Round-trips today's short date string to drop the time part, giving midnight of the
            // current day.
            promoObj.MODIFY_BY = EPayrollSession.sUserId;
            promoObj.MODIFY_DATE = Convert.ToDateTime(DateTime.Now.ToShortDateString());
            promoObj.PERIOD.Value = LoginSession.Period;
            promoObj.PERIOD.sCycle = LoginSession.Cycle;
            // Increment review dates. HRRT, HRFM and HRCA anchor on the promotion date itself.
            // SAGA and SAEE use 1 March of the promotion year, and every other value, including an
            // empty selection, uses 16 March. Example: a promotion on 2020-07-01 gives
            // 2020-07-01/2021-07-01 for HRRT, 2020-03-01/2021-03-01 for SAEE and
            // 2020-03-16/2021-03-16 for MRRT.
            if ((newEmpType == "HRRT" ||
                newEmpType == "HRFM") || newEmpType == "HRCA")
            {
                promoObj.INCRE_REVIEW_DATE = Convert.ToDateTime(promoObj.PRO_DATE);
                promoObj.NEXT_INCR_DATE = Convert.ToDateTime(promoObj.PRO_DATE.AddYears(1));
            }
            else if (newEmpType == "SAGA" || newEmpType == "SAEE")
            {
                promoObj.INCRE_REVIEW_DATE = Convert.ToDateTime(promoObj.PRO_DATE.Year.ToString() + "-03-01");
                promoObj.NEXT_INCR_DATE = Convert.ToDateTime((promoObj.PRO_DATE.Year + 1).ToString() + "-03-01");
            }
            else
            {
                promoObj.INCRE_REVIEW_DATE = Convert.ToDateTime(promoObj.PRO_DATE.Year.ToString() + "-03-16");
                promoObj.NEXT_INCR_DATE = Convert.ToDateTime((promoObj.PRO_DATE.Year + 1).ToString() + "-03-16");
            }

            // SATM, HRIC and HRCA then have both dates replaced with default(DateTime),
            // 0001-01-01, so the HRCA dates computed above never reach the service.
            if (newEmpType == "SATM" || newEmpType == "HRIC" || newEmpType == "HRCA")
            {
                promoObj.INCRE_REVIEW_DATE = new DateTime();
                promoObj.NEXT_INCR_DATE = new DateTime();
            }
            if (PAGE == "P" || PAGE == "R" || PAGE == "D")
            {
                // if there is no change of employment type then there is no forfeit of annual wage
                if (ddlEmploymentType.SelectedValue == ddlNewEmploymentType.SelectedValue)
                {
                    // With IS_AWS "N", AWS_DATE and NEXT_AWS_DATE are never assigned on promoObj.
                    // Annual-bonus dates are worked out only when the old and new employment types
                    // differ.
                    promoObj.IS_AWS = "N";
                }
                else // else there is a forfeit let's compute the next ayalble annual bonus
                {
                    promoObj.IS_AWS = "Y";
                    if (newEmpType == "HRRT" ||
                        newEmpType == "HRIC")
                    {
                        // For HRRT and HRIC the bonus date snaps to a half-month start. Day 16 or
                        // later gives the 1st of the promotion month: 2020-07-20 gives 2020-07-01,
                        // with a next date of 2020-08-01 for HRRT or 2021-01-01 for HRIC.
                        if (promoObj.PRO_DATE.Day > 15)
                        {
                            promoObj.AWS_DATE = Convert.ToDateTime(promoObj.PRO_DATE.Year.ToString() + "-" + promoObj.PRO_DATE.Month.ToString() + "-01");
                            if (newEmpType == "HRIC")
                            {
                                promoObj.NEXT_AWS_DATE = promoObj.AWS_DATE.AddMonths(6);
                            }
                            else
                            {
                                promoObj.NEXT_AWS_DATE = promoObj.AWS_DATE.AddMonths(1);
                            }
                        }
                        else
                        {
                            // Day 15 or earlier steps back to the 16th of the previous month, and
                            // January wraps to December of the prior year. Example: 2020-01-10
                            // gives 2019-12-16, with a next date of 2020-12-16 for HRRT or
                            // 2020-06-16 for HRIC.
                            int month = promoObj.PRO_DATE.Month;
                            int year = promoObj.PRO_DATE.Year;

                            if (month == 1)
                            {
                                month = 12;
                                year--;
                            }
                            else
                            {
                                month--;
                            }
                            promoObj.AWS_DATE = Convert.ToDateTime(year.ToString() + "-" + month.ToString() + "-16");
                            if (newEmpType == "HRIC")
                            {
                                promoObj.NEXT_AWS_DATE = promoObj.AWS_DATE.AddMonths(6);
                            }
                            else
                            {
                                promoObj.NEXT_AWS_DATE = promoObj.AWS_DATE.AddYears(1);
                            }
                        }
                    }
                    else if (newEmpType == "SATM")
                    {
                        // SATM keeps the bonus dates that LoadCurrentData read from the current
                        // record. An empty hidden field becomes default(DateTime).
                        promoObj.AWS_DATE = hfBonusDue.Value != string.Empty ? Convert.ToDateTime(hfBonusDue.Value):new DateTime();
                        promoObj.NEXT_AWS_DATE = hfLastBonusDue.Value != string.Empty ? Convert.ToDateTime(hfLastBonusDue.Value):new DateTime();
                    }
                    else
                    {
                        // Every other new type gets 31 December of the promotion year and the same
                        // day one year later, e.g. 2020-12-31 and 2021-12-31.
                        promoObj.AWS_DATE = Convert.ToDateTime(promoObj.PRO_DATE.Year.ToString() + "-12-31");
                        promoObj.NEXT_AWS_DATE = promoObj.AWS_DATE.AddYears(1);
                    }
                }
            }

            EmployeeService.EmployeeBALClient proxy = new EmployeeService.EmployeeBALClient();
            AccessTokenDB accessObj = new AccessTokenDB();
            accessObj = GetAccessTokenDB();

            // If the service call throws, the exception is rethrown after success is cleared. The
            // reload and the success message below therefore run only when the call returns
            // normally.
            try
            {
                proxy.TansferLORREVEX(promoObj, accessObj);
            }
            catch (Exception)
            {
                success = false;
                throw;
            }

            if (success)
            {
                // Reloads the record so the grid and hidden fields show what the service has just
                // stored.
                LoadCurrentData();
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);

            }
        }

        /// <summary>
        /// Loads the chosen employee's current record. An empty selection still calls the service,
        /// with an empty employee number, and then locks the panel.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadCurrentData();
            if (ddlEmployee.SelectedValue != string.Empty)
            {
                pnlTranfer.Enabled = true;
            }
            else
            {
                pnlTranfer.Enabled = false;
            }
        }

        /// <summary>
        /// Fills a dropdown with the active codes of one category. OCU and EDU requests are
        /// narrowed by a mapping to the currently selected new employment type or new occupation,
        /// so those lists depend on what is selected at the time of the call.
        /// </summary>
        private void LoadCodeAndBindDropDown(DropDownList ddl, string CodeType)
        {
            AccessToken accessObj = GetAccessToken();


            Code Code = new Code();
            Code.Category.Code = CodeType;
            Code.IsActive = 1;
            if (CodeType == "OCU")
            {
                Code.MapFor = ddlNewEmploymentType.SelectedValue;
                Code.MapType = "EMP_OCC";
            }
            if (CodeType == "EDU")
            {
                Code.MapFor = ddlNewOccupation.SelectedValue;
                Code.MapType = "OCU_EDU";
            }

            CodeService.CodeBALClient proxy = new CodeService.CodeBALClient();
            DataTable dataTbl = proxy.LoadCodeandDescriptionbyCategoryandIsActive(Code, accessObj).Tables[0];
            if (dataTbl.Rows.Count > 0)
            {

                // Adds a computed display column that shows the second result column followed by
                // the first in brackets: a row ("A01", "Clerk") shows "Clerk [A01]". The sort on
                // DefaultView takes effect because binding a DataTable binds its default view.
                DataColumn colNew = dataTbl.Columns.Add("DESC_CODE");
                colNew.Expression = dataTbl.Columns[1].ColumnName + "+' ['+" + dataTbl.Columns[0].ColumnName + "+']'";
                dataTbl.DefaultView.Sort = dataTbl.Columns[1].ColumnName + " ASC";
                ddl.DataSource = dataTbl;
                ddl.DataBind();
            }

            // The blank item is added even when no rows came back. Every list therefore has a ""
            // entry that ResetControl and the FindByValue fallbacks in LoadCurrentData can select.
            ddl.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Works like LoadCodeAndBindDropDown but queries the wage-header mapping by new employment
        /// type and old job grade (Code3). R and D also pass the old occupation in Code2 and the
        /// page letter in FreeVar; P sends neither.
        /// </summary>
        private void LoadNewDropdown(DropDownList ddl, string codeType, string oldJobGrade)
        {
            AccessToken accessObj = GetAccessToken();


            WageHeader Code = new WageHeader();
            Code.CodeType = codeType;
            Code.OccuMap.Code = ddlNewEmploymentType.SelectedValue;
            Code.OccuMap.Code3 = oldJobGrade;
            if (codeType == "OCU")
            {
                Code.OccuMap.mapType = "ETT_OCU";
            }
            if (codeType == "EDU")
            {
                Code.OccuMap.mapType = "OCU_EDU";
            }

            if (PAGE == "R")
            {
                Code.OccuMap.Code2 = hfOldOccu.Value;
                Code.FreeVar = "R";
            }
            if (PAGE == "D")
            {
                Code.OccuMap.Code2 = hfOldOccu.Value;
                Code.FreeVar = "D";
            }
            CodeService.CodeBALClient proxy = new CodeService.CodeBALClient();
            DataTable dataTbl = proxy.LoadCodeByEmptTypeAndCodeAndJobGradeDataSet(Code, accessObj).Tables[0];
            if (dataTbl.Rows.Count > 0)
            {
                DataColumn colNew = dataTbl.Columns.Add("DESC_CODE");
                colNew.Expression = dataTbl.Columns[1].ColumnName + "+' ['+" + dataTbl.Columns[0].ColumnName + "+']'";
                dataTbl.DefaultView.Sort = dataTbl.Columns[1].ColumnName + " ASC";

                ddl.DataSource = dataTbl;
                ddl.DataBind();
            }

            ddl.Items.Insert(0, new ListItem("", ""));
            // For occupations, the same result table also feeds ddlNewJobGrade, so both lists are
            // rebuilt from one call. If the table is empty, ddlNewJobGrade ends up with only its
            // blank item.
            if (codeType == "OCU")
            {
                ddlNewJobGrade.DataSource = dataTbl;
                ddlNewJobGrade.DataBind();
                ddlNewJobGrade.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// Loads every first-request list. Employment types are bound before the P/R/D trimming
        /// below so that it runs on a populated list. Each removal happens only when the code is
        /// present, so a missing code is skipped instead of causing an error.
        /// </summary>
        private void LoadCodeAndBindDropDown()
        {
            LoadCodeAndBindDropDown(ddlEmploymentType, "ETT");
            LoadCodeAndBindDropDown(ddlDepartment, "DEP");
            // P, D and R never offer HRCA or HRIC as the old employment type. R also drops SAEE,
            // SATM and SAGA, which matches ddlEmployment_SelectedIndexChanged: it lists no
            // re-designation types for those codes.
            if (PAGE == "P" || PAGE == "D"||PAGE == "R")
            {
                if (ddlEmploymentType.Items.Count > 0)
                {

                    if (ddlEmploymentType.Items.FindByValue("HRCA") != null) ddlEmploymentType.Items.RemoveAt(ddlEmploymentType.Items.IndexOf(ddlEmploymentType.Items.FindByValue("HRCA")));
                    if (ddlEmploymentType.Items.FindByValue("HRIC") != null) ddlEmploymentType.Items.RemoveAt(ddlEmploymentType.Items.IndexOf(ddlEmploymentType.Items.FindByValue("HRIC")));
                }
            }
            if (PAGE == "R")
            {
                if (ddlEmploymentType.Items.Count > 0)
                {

                    if (ddlEmploymentType.Items.FindByValue("SAEE") != null) ddlEmploymentType.Items.RemoveAt(ddlEmploymentType.Items.IndexOf(ddlEmploymentType.Items.FindByValue("SAEE")));
                    if (ddlEmploymentType.Items.FindByValue("SATM") != null) ddlEmploymentType.Items.RemoveAt(ddlEmploymentType.Items.IndexOf(ddlEmploymentType.Items.FindByValue("SATM")));
                    if (ddlEmploymentType.Items.FindByValue("SAGA") != null) ddlEmploymentType.Items.RemoveAt(ddlEmploymentType.Items.IndexOf(ddlEmploymentType.Items.FindByValue("SAGA")));
                }
            }
            LoadCodeAndBindDropDown(ddlProgressionCode, "PRO");
            LoadCodeAndBindDropDown(ddlNewCostCenter, "CST");
            LoadCodeAndBindDropDown(ddlNewDivision, "DIV");
            LoadCodeAndBindDropDown(ddlNewSection, "SEC");
        }

        /// <summary>
        /// Binds the employees for the chosen employment type and department across the whole
        /// session year. Year "2020" gives a StartDate of 2020-01-01 and an EndDate of 2020-12-01
        /// plus one month minus one day, which is 2020-12-31.
        /// </summary>
        private void EmployeeBind()
        {
            EmployeeService.EmployeeBALClient proxy = new EmployeeService.EmployeeBALClient();
            AccessTokenDB accessObj = new AccessTokenDB();
            FilterBy filter = new FilterBy();
            List<EmployeeNN> empList = new List<EmployeeNN>();

            filter.EmploymentType = ddlEmploymentType.SelectedValue;
            filter.Department = ddlDepartment.SelectedValue;

            EmployeeSearchParam obj = new EmployeeSearchParam();
            obj.Year = LoginSession.Year;
            obj.XQuery = EPayrollSession.XQuery;
            obj.UQuery = Adapters.EMSGlobal.UserQuery();
            obj.StartDate = new DateTime(Int16.Parse(obj.Year), Int16.Parse("01"), 1);
            obj.EndDate = new DateTime(Int16.Parse(obj.Year), Int16.Parse("12"), 1).AddMonths(1).AddDays(-1);
            empList = proxy.GetEmpNoByEmploymentTypeAndDepartment(obj, filter, accessObj);
            ddlEmployee.Items.Clear();
            ddlEmployee.DataSource = empList;
            ddlEmployee.DataBind();

            // The panel follows the result: enabled when at least one employee came back, disabled
            // otherwise. The blank item is inserted after DataBind so it sits above the bound
            // employees.
            if (empList.Count == 0)
            {
                pnlTranfer.Enabled = false;
            }
            else
            {
                pnlTranfer.Enabled = true;
            }
            ddlEmployee.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Formats a date string for display. Empty input and 1900-01-01 both render as "", and any
        /// other value renders as a short date. A non-empty value that is not a date makes
        /// Convert.ToDateTime throw.
        /// </summary>
        public string GetDate(string date)
        {
            if (date == string.Empty) return "";
            else if (Convert.ToDateTime(date) == Convert.ToDateTime("1900-01-01")) return ""; else return Convert.ToDateTime(date).ToShortDateString();
        }

        /// <summary>
        /// Reads the selected employee's career record and uses only its first row. It is the only
        /// method here that fills the old-value hidden fields read by btnGenerate_Click. If no row
        /// comes back, the grid empties but the labels and hidden fields keep their previous
        /// values.
        /// </summary>
        protected void LoadCurrentData()
        {

            FilterBy filter = new FilterBy();
            filter.EmpNo = ddlEmployee.SelectedValue;

            AccessTokenDB accessObj = new AccessTokenDB();
            accessObj.SqlServer = EPayrollSession.SqlServerName;
            accessObj.CompanyKey = Lorrerex.WebUtil.LoginSession.Company;
            accessObj.User = EPayrollSession.Empno;
            accessObj.IsEncrypt = EPayrollSession.IsEncrypt;

            EmployeeService.EmployeeBALClient proxy = new EmployeeService.EmployeeBALClient();
            DataTable data = new DataTable();
            data = proxy.GetCaeerRecordByEmpNoLORREVEX(filter, accessObj).Tables[0];
            gvCurrentInfo.DataSource = data;
            gvCurrentInfo.DataBind();

            if (data != null && data.Rows.Count > 0)
            {
                lblHireDate.Text = Convert.ToDateTime(data.Rows[0]["HIRED_DATE"]).ToShortDateString();
                hfEducation.Value = data.Rows[0]["EDUCATION_CODE"].ToString().Trim();
                hfOldCareer.Value = data.Rows[0]["CAREERID"].ToString();
                hfOldOccu.Value = data.Rows[0]["OCCUPATION"].ToString().Trim();
                // The occupation label reads "description [code]", the same layout as the dropdown
                // text built in LoadCodeAndBindDropDown.
                lblOccuaption.Text = data.Rows[0]["OCU_DESC"].ToString().Trim() + " [" + hfOldOccu.Value + "]";
                lblOldTier.Text = data.Rows[0]["TIER"].ToString().Trim();
                lblJobGrade.Text = data.Rows[0]["JOBGRADE"].ToString().Trim();
                // The scheme goes into hfScheme only in page mode T. P, R and D store it in
                // hfOldScheme below, which btnGenerate_Click sends as SCHEME.
                if (PAGE == "T")
                {
                    hfScheme.Value = data.Rows[0]["SCHEME"].ToString().Trim();
                }
                // Each new-position list is preselected with the employee's current value only
                // when that value is among its items, because assigning a SelectedValue that a
                // populated DropDownList lacks throws. A missing value falls back to the blank
                // item.
                ddlNewCostCenter.SelectedValue = ddlNewCostCenter.Items.FindByValue(data.Rows[0]["COST_CENTRE"].ToString().Trim()) != null ? data.Rows[0]["COST_CENTRE"].ToString().Trim() : "";
                ddlNewDivision.SelectedValue = ddlNewDivision.Items.FindByValue(data.Rows[0]["DIVISION"].ToString().Trim()) != null ? data.Rows[0]["DIVISION"].ToString().Trim() : "";
                ddlNewSection.SelectedValue = ddlNewSection.Items.FindByValue(data.Rows[0]["SECTION"].ToString().Trim()) != null ? data.Rows[0]["SECTION"].ToString().Trim() : "";
                // for promotion only
                if (PAGE == "P" || PAGE == "R"||PAGE == "D")
                {
                    // The old employment type comes from the filter dropdown, not from the record,
                    // so it is whichever type was used to find the employee.
                    hfOldEmpt.Value = ddlEmploymentType.SelectedValue;
                    lblOldAppraisalGrade.Text = data.Rows[0]["GRADE"].ToString().Trim();
                    hfOldScheme.Value = data.Rows[0]["SCHEME"].ToString().Trim();
                    // The last increment date is taken from PAY_EFFECTIVE_DATE. The column must
                    // hold a date, because Convert.ToDateTime cannot convert DBNull.
                    hfLastIncrementDate.Value = Convert.ToDateTime(data.Rows[0]["PAY_EFFECTIVE_DATE"]).ToShortDateString();
                    hfDepTier.Value = data.Rows[0]["TIER"].ToString();
                }

                hfOldSalary.Value = data.Rows[0]["NEW_SALARY"].ToString();
                // bonus date
                hfBonusDue.Value = data.Rows[0]["AWS_DATE"].ToString() != "" ? Convert.ToDateTime(data.Rows[0]["AWS_DATE"]).ToShortDateString() : "";
                // DBNull.ToString() gives "", so an empty AWS_DATE or NEXT_AWS_DATE leaves this
                // field and the bonus-due field above blank. btnGenerate_Click turns a blank value
                // into default(DateTime) for SATM.
                hfLastBonusDue.Value = data.Rows[0]["NEXT_AWS_DATE"].ToString() != "" ? Convert.ToDateTime(data.Rows[0]["NEXT_AWS_DATE"]).ToShortDateString() : "";
            }
        }

        /// <summary>
        /// Page method. Being static, it cannot see page controls and works only from param and the
        /// static session helpers. It returns exactly one MyObj in a list. For page modes other
        /// than P, R and D only the tier lookup runs.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static List<MyObj> BindNewInformation(Dictionary<string, object> param)
        {
            DataTable dataTbl = new DataTable();
            DataTable dataTbl2 = new DataTable();
            WageHeader whObj = new WageHeader();
            // Every key read here must be present in param, or the indexer throws
            // KeyNotFoundException. A null value makes ToString throw.
            whObj.EmpNo = param["EMP_NO"].ToString();
            whObj.EMPLOYMENT_TYPE = param["EMPLOYMENT_TYPE"].ToString();
            whObj.OCCUPATION_CODE = param["OCCUPATION_CODE"].ToString();
            whObj.SCHEME = param["SCHEME"].ToString();
            whObj.DEPARTMENT = param["DEPARTMENT"].ToString();
            whObj.WAGE_TYPE = 1; // new page no need to specify wage type as we don't know the new tier;
            whObj.EDUCATION_CODE = param["EDUCATION"].ToString();
            whObj.WORKGROUP = param["WORKGROUP"].ToString();

            // The tier query is narrowed by employment type. SATM and SAEE clear the job grade,
            // SAGA clears occupation and education, and all other types clear education.
            if (whObj.EMPLOYMENT_TYPE == "SATM" || whObj.EMPLOYMENT_TYPE == "SAEE")
            {
                whObj.JOB_GRADE = string.Empty;
            }
            else if (whObj.EMPLOYMENT_TYPE == "SAGA")
            {
                whObj.OCCUPATION_CODE = string.Empty;
                whObj.EDUCATION_CODE = string.Empty;
            }

            else
            {
                whObj.EDUCATION_CODE = string.Empty;
            }

            string newOccupation = string.Empty;
            string oldOccuaption = string.Empty;
            string jobGrade = string.Empty;
            string scheme = string.Empty;
            string newEmptype = string.Empty;
            string tier = string.Empty;
            string TierApp = string.Empty;
            string TierDept = string.Empty;
            string grade = string.Empty;
            int months = 0;
            decimal oldAmt = 0;
            decimal min = 0;
            decimal max = 0;
            string yearperiod = string.Empty;
            string sixperiod = string.Empty;
            string promoType = string.Empty;
            string oldEmptype = string.Empty;
            DateTime lastinc = new DateTime();
            DateTime effdate = new DateTime();
            // The old-position keys OLD_GRADE, OLD_SCHEME, OLD_EMPTYPE, OLD_SAL, NEW_OCCUP,
            // LAST_INC, EFF_DATE, PROMO_TYPE and DEPT_TIER are read, and so required, only in
            // modes P, R and D.
            if (param["PAGE"].ToString() == "P" || param["PAGE"].ToString() == "R" || param["PAGE"].ToString() == "D")
            {
                jobGrade = param["OLD_GRADE"].ToString();
                scheme = param["OLD_SCHEME"].ToString();
                oldEmptype = param["OLD_EMPTYPE"].ToString();
                oldAmt = Convert.ToDecimal(param["OLD_SAL"]);
                newOccupation = param["NEW_OCCUP"].ToString();
                // Takes the occupation after the SAGA adjustment above, so for SAGA it is empty.
                oldOccuaption = whObj.OCCUPATION_CODE;
                newEmptype = whObj.EMPLOYMENT_TYPE;
                lastinc = Convert.ToDateTime(param["LAST_INC"]);
                effdate = Convert.ToDateTime(param["EFF_DATE"]);
                promoType = param["PROMO_TYPE"].ToString();
                TierDept = param["DEPT_TIER"].ToString().Trim();



                DateTime dateTime3;
                dateTime3 = DateTime.ParseExact(LoginSession.Period + "01", "yyyyMMdd", CultureInfo.InvariantCulture).AddMonths(-2);
                dateTime3 = DateTime.ParseExact(LoginSession.Period + "01", "yyyyMMdd", CultureInfo.InvariantCulture).AddMonths(-1);
                // Builds a six-month window that ends the month before the login period. Period
                // "202003" gives ToPeriod "202002" and FromPeriod "201908". Months are zero-padded
                // so both values stay in yyyyMM form.
                yearperiod = dateTime3.Year.ToString() + dateTime3.Month.ToString().PadLeft(2, '0');
                dateTime3 = DateTime.ParseExact(yearperiod + "01", "yyyyMMdd", CultureInfo.InvariantCulture).AddMonths(-6);
                sixperiod = dateTime3.Year.ToString() + dateTime3.Month.ToString().PadLeft(2, '0');
                whObj.FromPeriod = sixperiod;
                whObj.ToPeriod = yearperiod;
            }
            // new mydata object in order to output result
            MyObj _mydata = new MyObj();
            List<MyObj> myList = new List<MyObj>();
            AccessTokenDB accessObj = new AccessTokenDB();

            accessObj.SqlServer = EPayrollSession.SqlServerName;
            accessObj.CompanyKey = Lorrerex.WebUtil.LoginSession.Company;
            accessObj.User = EPayrollSession.Empno;
            accessObj.IsEncrypt = EPayrollSession.IsEncrypt;

            EmployeeService.EmployeeBALClient proxy = new EmployeeService.EmployeeBALClient();

            // For every mode except P, the wage range and tier come from GetWageSalaryByTier. For
            // R and D, MIN_AMT and MAX_AMT set here are overwritten further down by the bounds of
            // the new position, so only TIER survives from this lookup.
            if (param["PAGE"].ToString() != "P")
            {
                //this is for retreiving the tier with newly changed dept code
                dataTbl = proxy.GetWageSalaryByTier(whObj, accessObj).Tables[0];

                if (dataTbl != null && dataTbl.Rows.Count > 0)
                {
                    _mydata.MAX_AMT = Convert.ToDecimal(dataTbl.Rows[0]["MAX_AMT"]);
                    _mydata.MIN_AMT = Convert.ToDecimal(dataTbl.Rows[0]["MIN_AMT"]);
                    _mydata.TIER = dataTbl.Rows[0]["TIER"].ToString().Trim();
                }
            }
            // for promo tier changes based on the old grade

            if (param["PAGE"].ToString() == "P" || param["PAGE"].ToString() == "R" || param["PAGE"].ToString() == "D")
            {
                // Splits the old job grade by position: the first two letters give the grade and
                // the three letters after the separator give the tier. "SI" is treated as "SR",
                // with its tier read one place later. Example: "UA-MIN-X" gives grade UA and tier
                // MIN, and "SI1-MAX" gives grade SR and tier MAX. A value of six characters or
                // fewer leaves both empty.
                if (jobGrade != string.Empty && jobGrade.Length > 6)
                {
                    grade = jobGrade.Substring(0, 2);
                    if (grade == "SI")
                    {
                        grade = "SR";
                        tier = jobGrade.Substring(4, 3);
                    }
                    else tier = jobGrade.Substring(3, 3);
                }
                // Maps the grade to the tier key used in the wage table. Any grade other than UA,
                // SR, SP or EP leaves TierApp empty, so the tier-matched lookups below only match
                // rows whose TIER is blank.
                if (grade == "UA") TierApp = "1";
                if (grade == "SR") TierApp = "2";
                if (grade == "SP") TierApp = "3";
                if (grade == "EP") TierApp = "4";

                whObj = new WageHeader();

                if (whObj.EMPLOYMENT_TYPE == "SAEE" ||
                   whObj.EMPLOYMENT_TYPE == "SATM" ||
                   whObj.EMPLOYMENT_TYPE == "SAGA")
                    whObj.WAGE_TYPE = 2;
                else
                    whObj.WAGE_TYPE = 3;

                // This lookup uses the old scheme, old occupation and old employment type together
                // with the tier derived from the old grade, so its amounts belong to the
                // employee's current position.
                whObj.TIER = TierApp;
                whObj.SCHEME = scheme;
                whObj.OCCUPATION_CODE = oldOccuaption;
                whObj.EMPLOYMENT_TYPE = oldEmptype;
                dataTbl2 = proxy.GetWageDataByOcuupationAndEmploymentAndScheme(whObj, accessObj).Tables[0];

                // Annual Wages are specified in percentage
                DataRow dataRow2 = dataTbl2.AsEnumerable().FirstOrDefault<DataRow>(x => x["WAGE_TYPE"].ToString().Trim() == whObj.WAGE_TYPE.ToString() && x["TIER"].ToString().Trim() == TierApp);
                decimal PBPercentage = 0;
                decimal bonusRatePercentage =0;
                decimal AWS = 0;
                if (dataRow2 == null)
                    PBPercentage = 0;
                else
                {
                    if (tier == "MIN")
                    {
                        AWS = Convert.ToDecimal(dataRow2["MIN_AMT"]);
                    }
                    if (tier == "MID")
                    {
                        AWS = Convert.ToDecimal(dataRow2["MID_AMT"]);
                    }
                    if (tier == "MAX")
                    {
                        AWS = Convert.ToDecimal(dataRow2["MAX_AMT"]);
                    }

                }


                // Counts whole months between the last increment and the effective date, ignoring
                // days. Example: a last increment on 2019-03-25 and an effective date of
                // 2020-01-01 give (1 × 12) + 1 − 3 = 10. Both dates in the same month give 0, and
                // so no prorated amount.
                months = (effdate.Year - lastinc.Year) * 12 + effdate.Month - lastinc.Month; // 1 month counts at least
                // whObj.EMPLOYMENT_TYPE holds the old employment type here. For SAEE, SATM and
                // SAGA, AWS is a percentage of the old salary; for other types it is taken as an
                // amount. Example: an old salary of 3000 with AWS 10 for SAEE gives 300.
                if (whObj.EMPLOYMENT_TYPE == "SAEE" ||
                   whObj.EMPLOYMENT_TYPE == "SATM"
                    || whObj.EMPLOYMENT_TYPE == "SAGA")
                {
                    PBPercentage = oldAmt * (AWS / 100);
                }
                else
                {
                    PBPercentage = AWS;
                }

                // Prorates the yearly figure over the counted months and rounds to cents: 300 × 10
                // / 12 = 250.00. truePBPercent is then 3000 + 250 = 3250.
                PBPercentage = decimal.Round((PBPercentage * months) / 12, 2);


                decimal truePBPercent = oldAmt + PBPercentage; //  bonus percentage

                // let's fetch hourly percantage 
                dataRow2 = dataTbl2.AsEnumerable().FirstOrDefault<DataRow>(x => x["WAGE_TYPE"].ToString().Trim() == "2" && x["TIER"].ToString().Trim() == TierApp);
                // This second lookup (wage type "2", same tier) gives a rate applied on top of the
                // prorated salary. A missing row or an unknown tier leaves the rate at 0.
                if (dataRow2 == null)
                    bonusRatePercentage = 0;
                else
                {
                    if (tier == "MIN")
                    {
                        bonusRatePercentage = Convert.ToDecimal(dataRow2["MIN_AMT"]);
                    }
                    if (tier == "MID")
                    {
                        bonusRatePercentage = Convert.ToDecimal(dataRow2["MID_AMT"]);
                    }
                    if (tier == "MAX")
                    {
                        bonusRatePercentage = Convert.ToDecimal(dataRow2["MAX_AMT"]);
                    }
                }

                // Adds that rate to the prorated salary. With 3250 and a rate of 5, 3250 × 0.05 =
                // 162.50, so computedFinal is 3412.50.
                decimal trueBonusPrct = truePBPercent * (bonusRatePercentage / 100);
                decimal computedFinal = truePBPercent + trueBonusPrct;
                // for promo upgraded due to changed dept , new dept and old dept key updated
                if (promoType == "H2M" || promoType == "H2TM")
                {
                    // H2M and H2TM take the new range from the HRMT table for the new occupation,
                    // with wage type 0 and tier "0". Every other move type uses wage type 1 for
                    // the new employment type with the department tier. Either way dataTbl2 now
                    // holds the new table, which the wage-type-4 lookup further down also reads.
                    whObj = new WageHeader();
                    whObj.WAGE_TYPE = 0;
                    whObj.TIER = "0";
                    whObj.SCHEME = scheme;
                    whObj.OCCUPATION_CODE = newOccupation;
                    whObj.EMPLOYMENT_TYPE = "HRMT";
                    dataTbl2 = proxy.GetWageDataByOcuupationAndEmploymentAndScheme(whObj, accessObj).Tables[0];
                    dataRow2 = dataTbl2.AsEnumerable().FirstOrDefault<DataRow>(x => x["WAGE_TYPE"].ToString().Trim() == "0" && x["TIER"].ToString().Trim() == "0");
                }
                else
                {
                    whObj = new WageHeader();
                    whObj.WAGE_TYPE = 1;
                    whObj.TIER = TierDept;
                    whObj.SCHEME = scheme;
                    whObj.OCCUPATION_CODE = newOccupation;
                    whObj.EMPLOYMENT_TYPE = newEmptype;
                    dataTbl2 = proxy.GetWageDataByOcuupationAndEmploymentAndScheme(whObj, accessObj).Tables[0];
                    dataRow2 = dataTbl2.AsEnumerable().FirstOrDefault<DataRow>(x => x["WAGE_TYPE"].ToString().Trim() == "1" && x["TIER"].ToString().Trim() == TierDept);
                }
                // Without a matching row both bounds are 0, so the clamp below sets NEWSAL to 0
                // for any positive computed amount.
                if (dataRow2 == null)
                {
                    min = 0;
                    max = 0;
                }
                else
                {
                    min = Convert.ToDecimal(dataRow2["MIN_AMT"]);
                    max = Convert.ToDecimal(dataRow2["MAX_AMT"]);
                }
                _mydata.MIN_AMT = min;
                _mydata.MAX_AMT = max;
                _mydata.COMPUTED = decimal.Round(computedFinal, 2);


                // Clamps the computed amount into the new range. With min 3000 and max 3400, a
                // computed 3412.50 gives NEWSAL 3400, 2900 gives 3000, and 3200 stays 3200.
                if (_mydata.COMPUTED >= min && _mydata.COMPUTED <= max) _mydata.NEWSAL = _mydata.COMPUTED;
                else if (_mydata.COMPUTED <= min) _mydata.NEWSAL = min;
                else if (_mydata.COMPUTED > max) _mydata.NEWSAL = max;

                // PB is filled only when the computed amount is above the new minimum; otherwise
                // it keeps its default of 0.
                if (_mydata.COMPUTED > min)
                {
                    // only occur when the total annual bonus exceed the minimum and the employee will receive an additional bonus
                    decimal exceedingBonus = 0;
                    decimal percentDifference = 0;
                    decimal basicPay = 0;
                    decimal yearMonthlyRate = 0;
                    decimal product = 0;
                    decimal leaveAmt = 0;
                    decimal rentLogDA = 0;
                    decimal vacLogDA = 0;
                    decimal PBNewRate = 0;
                    decimal percentPB = 0;
                    // The pay-history query receives the WageHeader built for the range lookup
                    // above. Its rows are then summed separately for each pay code.
                    dataTbl = proxy.GetBasicSalaryForSixMonth(whObj, accessObj).Tables[0];
                    if (dataTbl != null && dataTbl.Rows.Count > 0)
                    {
                        // Each Select check guards its Compute call. Sum over no matching rows
                        // returns DBNull, which Convert.ToDecimal cannot convert, so an absent pay
                        // code counts as 0.
                        basicPay = dataTbl.Select("PAYCODE = 'BASIC'").Length >0? Convert.ToDecimal(dataTbl.Compute("Sum(AMT_EE)", "PAYCODE='BASIC'")) :0;
                        leaveAmt = dataTbl.Select("PAYCODE = 'LEAVEAMT'").Length >0? Convert.ToDecimal(dataTbl.Compute("Sum(AMT_EE)", "PAYCODE='LEAVEAMT'")):0;
                        vacLogDA = dataTbl.Select("PAYCODE = '20'").Length > 0 ? Convert.ToDecimal(dataTbl.Compute("Sum(AMT_EE)", "PAYCODE='20'")) : 0;
                        rentLogDA = dataTbl.Select("PAYCODE = '14'").Length > 0 ? Convert.ToDecimal(dataTbl.Compute("Sum(AMT_EE)", "PAYCODE='14'")) : 0;
                    }
                    // The wage type "4" row for the old-grade tier, searched in the new-position
                    // table, supplies the rate for the percentage formula. Without that row
                    // PBNewRate stays 0 and that formula yields 0.
                    dataRow2 = dataTbl2.AsEnumerable().FirstOrDefault<DataRow>(x => x["WAGE_TYPE"].ToString().Trim() == "4" && x["TIER"].ToString().Trim() == TierApp);
                    if (dataRow2 != null)
                    {
                        PBNewRate = Convert.ToDecimal(dataRow2["MAX_AMT"]);
                    }

                    // product adds the summed BASIC, LEAVEAMT and pay-code 20 and 14 amounts from
                    // that query. Both formulas below use product divided by 12.
                    product = (basicPay + vacLogDA + rentLogDA + leaveAmt);
                    if (newEmptype == "SAEE" ||
                        newEmptype == "SATM" || newEmptype =="SAGA")
                    {
                        // For a new SAEE, SATM or SAGA type, the extra amount is non-zero only
                        // when computedFinal exceeds the maximum. Example: 3412.50 against a 3400
                        // maximum with product 18000 gives 12.50 × 6 × 1500 = 112500.
                        exceedingBonus = computedFinal > max ? (computedFinal - max) * 6 * (product / 12) : 0;

                    }
                    else // percentage
                    {
                        // Other types use the fractional gap between the new maximum and the old
                        // salary, with a zero old salary treated as no gap. Example: old 3000, max
                        // 3400, product 18000 and PBNewRate 10 give (400 / 3000) × 1500 × 0.10 =
                        // 20.
                        percentDifference = oldAmt != 0 ? (max - oldAmt) / oldAmt : 0;
                        yearMonthlyRate = product / 12;
                        exceedingBonus = percentDifference * yearMonthlyRate * (PBNewRate / 100);

                    }

                    // PB is stored without rounding, unlike COMPUTED.
                    _mydata.PB = exceedingBonus;
                }
            }
            myList.Add(_mydata);
            return myList;
        }

        /// <summary>
        /// Runs when the old employment type changes. It clears the form, sets a default
        /// progression date, reloads the employees and rebuilds the list of move types allowed for
        /// that type in the current page mode.
        /// </summary>
        protected void ddlEmployment_SelectedIndexChanged(object sender, EventArgs e)
        {
            ResetControl();
            // Sets the default progression date from the pay cycle, taking the month from Period
            // and the year from Year. With Period "202003" and Year "2020", cycle M gives
            // "01/03/2020", cycle E gives "16/03/2020", and any other cycle gives 31 March 2020 as
            // a short date in the current culture.
            txtNewProgressionDate.Text = LoginSession.Cycle == "M" ? "01/" + LoginSession.Period.Substring(4, 2).PadLeft(2, '0') + "/" + LoginSession.Year.ToString() : LoginSession.Cycle == "E" ? "16/" + LoginSession.Period.Substring(4, 2).PadLeft(2, '0') + "/" + LoginSession.Year.ToString() : new DateTime(Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Year), Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2)), 1).AddMonths(1).AddDays(-1).ToShortDateString();
            if (ddlDepartment.SelectedValue == string.Empty && ddlEmploymentType.SelectedValue == string.Empty)
            {
                ddlEmployee.Items.Clear();
            }
            else
            {
                EmployeeBind();
            }

            // The move-type list is rebuilt from scratch with a blank first entry. Each item's
            // value is the code that ddlPromotionTypeH_SelectedIndexChanged switches on.
            ddlPromotionType.Items.Clear();
            ddlPromotionType.Items.Insert(0, new ListItem("", ""));
            // The move types offered depend on the old employment type and the page mode. An old
            // type with no matching block, such as SAGA, leaves only the blank entry.
            if (ddlEmploymentType.SelectedValue == "HRRT" || ddlEmploymentType.SelectedValue == "HRFM")
            {
                if (PAGE == "P")
                {
                    ddlPromotionType.Items.Insert(1, new ListItem("HOURLY TO HOURLY", "H2H"));
                    ddlPromotionType.Items.Insert(2, new ListItem("HOURLY TO MONTHLY", "H2M"));
                    ddlPromotionType.Items.Insert(3, new ListItem("HOURLY TO SALAREID", "H2TM"));
                    ddlPromotionType.Items.Insert(4, new ListItem("HOURLY-FLOOR MANAGERS TO SALARIED", "HF2S"));
                }
                if (PAGE == "R")
                {
                    ddlPromotionType.Items.Insert(1, new ListItem("HOURLY TO HOURLY", "H2H"));
                    // floor managers to FM-Hourly
                    ddlPromotionType.Items.Insert(2, new ListItem("HOURLY-FLOOR MANAGERS TO HOURLY-FLOOR MANAGERS", "HF2HF"));
                    // contract hourly to monthly
                    ddlPromotionType.Items.Insert(3, new ListItem("HOURLY TO MONTHLY", "H2M"));
                    ddlPromotionType.Items.Insert(4, new ListItem("HOURLY TO MONTHLY RATED SUNSET PACKAGE", "H2SP"));
                }
                if (PAGE == "D")
                {
                    ddlPromotionType.Items.Insert(1, new ListItem("HOURLY TO HOURLY", "H2H"));
                    ddlPromotionType.Items.Insert(2, new ListItem("HOURLY-FLOOR MANAGERS TO HOURLY", "HFM2H"));
                    ddlPromotionType.Items.Insert(3, new ListItem("HOURLY TO MONTHLY", "H2M"));
                    ddlPromotionType.Items.Insert(4, new ListItem("HOURLY-FLOOR MANAGERS TO MONTHLY", "HFM2M"));
                    ddlPromotionType.Items.Insert(5, new ListItem("HORULY-FLOOR MANAGERS TO MONTHLY RATED SUNSET PACKAGE", "HFM2SP"));
                    ddlPromotionType.Items.Insert(5, new ListItem("HOURLY TO MONTHLY RATED SUNSET PACKAGE", "H2SP"));
                }
            }

            if (ddlEmploymentType.SelectedValue == "MRRT")
            {
                if (PAGE == "P")
                {
                    ddlPromotionType.Items.Insert(1, new ListItem("MONTHLY TO MONTHLY", "M2M"));
                    ddlPromotionType.Items.Insert(2, new ListItem("MONTHLY TO HOURLY", "M2H"));
                    ddlPromotionType.Items.Insert(3, new ListItem("MONTHLY TO HOURLY RATED-FLOOR MANAGERS", "M2HRFM"));
                    ddlPromotionType.Items.Insert(4, new ListItem("MONTHLY TO SALARIED-TRAINEE MANAGERS", "M2STM"));
                }
                if (PAGE == "R" || PAGE == "D")
                {
                    ddlPromotionType.Items.Insert(1, new ListItem("MONTHLY TO MONTHLY", "M2M"));
                    ddlPromotionType.Items.Insert(2, new ListItem("MONTHLY TO SUSET PACKAGE", "M2SP"));
                    ddlPromotionType.Items.Insert(3, new ListItem("MONTHLY TO HOURLY", "M2H"));
                }
            }
            if (ddlEmploymentType.SelectedValue == "MRPE" || ddlEmploymentType.SelectedValue == "MRPO")
            {
                if (PAGE == "P")
                {
                    ddlPromotionType.Items.Insert(1, new ListItem("SUNSET PACKAGE TO SUNSET PACKAGE", "SP2SP"));
                    ddlPromotionType.Items.Insert(2, new ListItem("SUNSET PACKAGE TO HOURLY", "SP2H"));
                    ddlPromotionType.Items.Insert(3, new ListItem("SUNSET PACKAGE TO HOURLY RATED-FLOOR MANAGERS", "SP2HRFM"));
                    ddlPromotionType.Items.Insert(4, new ListItem("SUNSET PACKAGE TO SALARIED-TRAINEE MANAGERS", "SP2STM"));
                }
                if (PAGE == "R" || PAGE == "D")
                {
                    ddlPromotionType.Items.Insert(1, new ListItem("SUNSET PACKAGE TO SUNSET PACKAGE", "SP2SP"));
                    ddlPromotionType.Items.Insert(2, new ListItem("SUNSET PACKAGE TO MONTHLY", "SP2M"));
                    ddlPromotionType.Items.Insert(3, new ListItem("SUNSET PACKAGE TO HOURLY", "SP2H"));
                }
            }
            // Salaried old types get a single move type, and only in P and D. R offers none
            // because LoadCodeAndBindDropDown removes those types from its employment-type list.
            if (PAGE == "P")
            {
                if (ddlEmploymentType.SelectedValue == "SATM")
                {
                    ddlPromotionType.Items.Insert(1, new ListItem("TRAINEE MANAGERS TO 2nd ASST ", "TM2A"));
                }
                if (ddlEmploymentType.SelectedValue == "SAEE")
                {
                    ddlPromotionType.Items.Insert(1, new ListItem("SALARIED TO SALARIED", "SA2SA"));
                }
            }
            if (PAGE == "D")
            {
                if (ddlEmploymentType.SelectedValue == "SAEE")
                {
                    ddlPromotionType.Items.Insert(1, new ListItem("SALARIED", "SE2H"));
                }
                if (ddlEmploymentType.SelectedValue == "SATM")
                {
                    ddlPromotionType.Items.Insert(1, new ListItem("SALARIED TM", "ST2H"));

                }

            }
        }
        /// <summary>
        /// Fills the new employment-type list for the chosen move type. It always starts from a
        /// blank entry, and a move type with no branch in the current mode leaves only that blank.
        /// </summary>
        protected void ddlPromotionTypeH_SelectedIndexChanged(object sender, EventArgs e)
        {
            ddlNewEmploymentType.Enabled = true;
            ddlNewEmploymentType.Items.Clear();
            ddlNewEmploymentType.Items.Insert(0, new ListItem("", "")); // adding a blank in any case

            // R and D have their own mappings; every other mode, P included, uses the final
            // branch.
            if (PAGE == "R")
            {
                if (ddlPromotionType.SelectedValue == "HF2HF")
                {
                    // from hourly rated floor managers to hourly rated floor managers
                    ddlNewEmploymentType.Items.Insert(1, new ListItem("HOURLY RATED - FLOOR MANAGERS", "HRFM"));
                }
                else if (ddlPromotionType.SelectedValue == "H2M" || ddlPromotionType.SelectedValue == "SP2M" ||
                    ddlPromotionType.SelectedValue == "M2M"
                    )
                {
                    ddlNewEmploymentType.Items.Insert(1, new ListItem("MONTHLY RATED", "MRRT"));
                }
                else if (ddlPromotionType.SelectedValue == "M2SP" || ddlPromotionType.SelectedValue == "SP2SP" ||
                    ddlPromotionType.SelectedValue == "H2SP")
                {
                    ddlNewEmploymentType.Items.Insert(1, new ListItem("MONTHLY RATED WITH PERMANENT EVENINGS", "MRPE"));
                    ddlNewEmploymentType.Items.Insert(2, new ListItem("NOT IN USE", "MRPO"));
                }
                else if (ddlPromotionType.SelectedValue == "SP2H" || ddlPromotionType.SelectedValue == "M2H" ||
                    ddlPromotionType.SelectedValue == "H2H")
                {
                    ddlNewEmploymentType.Items.Insert(1, new ListItem("HOURLY RATED", "HRRT"));
                }
            }
            else if (PAGE == "D")
            {
                if (ddlPromotionType.SelectedValue == "H2H" || ddlPromotionType.SelectedValue == "HFM2H" || ddlPromotionType.SelectedValue == "M2H")
                {
                    ddlNewEmploymentType.Items.Insert(1, new ListItem("HOURLY RATED", "HRRT"));
                }
                else if (ddlPromotionType.SelectedValue == "H2M" || ddlPromotionType.SelectedValue == "M2M")
                {
                    ddlNewEmploymentType.Items.Insert(1, new ListItem("MONTHLY RATED", "MRRT"));
                }
                else if (ddlPromotionType.SelectedValue == "HFM2M" || ddlPromotionType.SelectedValue == "HFM2SP")
                {
                    ddlNewEmploymentType.Items.Insert(1, new ListItem("HOURLY RATED", "HRRT"));
                    ddlNewEmploymentType.Items.Insert(2, new ListItem("MONTHLY RATED WITH PERMANENT EVENINGS", "MRPE"));
                    ddlNewEmploymentType.Items.Insert(3, new ListItem("NOT IN USE", "MRPO"));
                }
                else if (ddlPromotionType.SelectedValue == "H2SP" || ddlPromotionType.SelectedValue == "M2SP")
                {
                    ddlNewEmploymentType.Items.Insert(1, new ListItem("MONTHLY RATED WITH PERMANENT EVENINGS", "MRPE"));
                    ddlNewEmploymentType.Items.Insert(2, new ListItem("NOT IN USE", "MRPO"));
                }

                // SE2H and ST2H are tested outside the chain above. Neither value matches an
                // earlier condition, so at most one block adds items.
                if (ddlPromotionType.SelectedValue == "SE2H")
                {
                    ddlNewEmploymentType.Items.Insert(1, new ListItem("SALARIED EMPLOYEE", "SAEE"));
                    ddlNewEmploymentType.Items.Insert(2, new ListItem("HOURLY RATED", "HRRT"));
                    ddlNewEmploymentType.Items.Insert(3, new ListItem("HOURLY-FLOOR MANAGER", "HRFM"));
                    ddlNewEmploymentType.Items.Insert(4, new ListItem("MONTHLY RATED", "MRRT"));
                    ddlNewEmploymentType.Items.Insert(5, new ListItem("MONTHLY RATED WITH PERMANENT EVENINGS", "MRPE"));
                    ddlNewEmploymentType.Items.Insert(6, new ListItem("NOT IN USE", "MRPO"));
                }
                if (ddlPromotionType.SelectedValue == "ST2H")
                {
                    ddlNewEmploymentType.Items.Insert(1, new ListItem("HOURLY RATED", "HRRT"));
                    ddlNewEmploymentType.Items.Insert(2, new ListItem("MONTHLY RATED", "MRRT"));
                    ddlNewEmploymentType.Items.Insert(3, new ListItem("HOURLY-FLOOR MANAGER", "HRFM"));
                    ddlNewEmploymentType.Items.Insert(4, new ListItem("MONTHLY RATED WITH PERMANENT EVENINGS", "MRPE"));
                    ddlNewEmploymentType.Items.Insert(5, new ListItem("NOT IN USE", "MRPO"));
                }
            }
            else
            {
                // In this branch H2M offers MRRT, MRPE and MRPO, while R and D offer only MRRT for
                // the same code. The same move code can therefore lead to different lists
                // depending on the page mode.
                if (ddlPromotionType.SelectedValue == "H2H")
                {
                    ddlNewEmploymentType.Items.Insert(1, new ListItem("HOURLY RATED", "HRRT"));
                    ddlNewEmploymentType.Items.Insert(2, new ListItem("HOURLY RATED - FLOOR MANAGERS", "HRFM"));
                }
                else if (ddlPromotionType.SelectedValue == "H2M")
                {
                    ddlNewEmploymentType.Items.Insert(1, new ListItem("MONTHLY RATED [MRRT]", "MRRT"));
                    ddlNewEmploymentType.Items.Insert(2, new ListItem("MONTHLY RATED WITH PERMANENT EVENINGS", "MRPE"));
                    ddlNewEmploymentType.Items.Insert(3, new ListItem("NOT IN USE", "MRPO"));
                }
                else if (ddlPromotionType.SelectedValue == "H2TM")
                {
                    ddlNewEmploymentType.Items.Insert(1, new ListItem("SALARIED EMPLOYEES – TM", "SATM"));
                }
                else if (ddlPromotionType.SelectedValue == "HF2S")
                {
                    ddlNewEmploymentType.Items.Insert(1, new ListItem("SALARIED EMPLOYEES – TM", "SATM"));
                    ddlNewEmploymentType.Items.Insert(2, new ListItem("SALARIED EMPLOYEES", "SAEE"));

                }
                else if (ddlPromotionType.SelectedValue == "M2M")
                {
                    ddlNewEmploymentType.Items.Insert(1, new ListItem("MONTHLY RATED", "MRRT"));
                }
                else if (ddlPromotionType.SelectedValue == "M2H")
                {
                    ddlNewEmploymentType.Items.Insert(1, new ListItem("HOURLY RATED", "HRRT"));
                }
                else if (ddlPromotionType.SelectedValue == "M2HRFM")
                {
                    ddlNewEmploymentType.Items.Insert(1, new ListItem("HOURLY RATED - FLOOR MANAGERS", "HRFM"));
                }
                else if (ddlPromotionType.SelectedValue == "M2STM")
                {
                    ddlNewEmploymentType.Items.Insert(1, new ListItem("SALARIED EMPLOYEES – TM", "SATM"));
                }
                else if (ddlPromotionType.SelectedValue == "SP2SP")
                {
                    ddlNewEmploymentType.Items.Insert(1, new ListItem("MONTHLY RATED WITH PERMANENT EVENINGS", "MRPE"));
                    ddlNewEmploymentType.Items.Insert(2, new ListItem("NOT IN USE", "MRPO"));
                }
                else if (ddlPromotionType.SelectedValue == "SP2H")
                {
                    ddlNewEmploymentType.Items.Insert(1, new ListItem("HOURLY RATED", "HRRT"));
                }
                else if (ddlPromotionType.SelectedValue == "SP2HRFM")
                {
                    ddlNewEmploymentType.Items.Insert(1, new ListItem("HOURLY RATED - FLOOR MANAGERS", "HRFM"));
                }
                else if (ddlPromotionType.SelectedValue == "SP2STM")
                {
                    ddlNewEmploymentType.Items.Insert(1, new ListItem("SALARIED EMPLOYEES – TM", "SATM"));
                }
                else if (ddlPromotionType.SelectedValue == "TM2A")
                {
                    ddlNewEmploymentType.Items.Insert(1, new ListItem("SALARIED EMPLOYEES – TM", "SATM"));
                }
                else if (ddlPromotionType.SelectedValue == "SA2SA")
                {
                    ddlNewEmploymentType.Items.Insert(1, new ListItem("SALARIED EMPLOYEES", "SAEE"));
                }
            }
        }
    }
}
