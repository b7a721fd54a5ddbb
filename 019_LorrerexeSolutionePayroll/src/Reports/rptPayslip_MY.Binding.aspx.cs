/*
 * Code-behind for the Malaysian/Singapore payslip report page. It fills the employee and
 * sort-order dropdowns, and turns the page's checkboxes, radio lists and session settings into a
 * ReportUtility and Cycle description of the report run (GetValue). It then loads and
 * parameterises a Crystal Reports document for the chosen country and paper size
 * (CrystalReportSetting). GetValue fills reportUtil and cycleObj, and CrystalReportSetting only
 * sets the report's data, parameters and printer. CrystalReportSetting also reads the same
 * controls again, so those controls must keep their values between the two calls. The fields these
 * methods share (query, periodObj, reportUtil, cycleObj, rpt, the service clients) are declared in
 * other parts of this partial class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using Lorrerex.eSolution.ePayroll.Reports.Payslip;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;
using System.Data;
using Aspose.Cells;

namespace Lorrerex.eSolution.ePayroll.Reports
{
    public partial class rptPayslip_MY : EPayrollBasePage
    {
        #region DropDownLists-Binding

        private void BindCompany()
        {
        }

        /// <summary>
        /// Loads the employees for the current query and period and binds the same table to both
        /// ends of the From/To employee range. By default the range runs from the first employee to
        /// the last one, so every employee is covered.
        /// </summary>
        private void BindEmployee()
        {
            employeeBAL = new EmployeeService.EmployeeBALClient();

            // The result is read by column position below: column 0 is the code and column 1 is
            // the name. A column named NO must also exist, because it is used as the list value.
            DataTable employeeDt = employeeBAL.LoadEmployeeForDropdownList(query, periodObj, accesstoken).ToTable();
            if (employeeDt.Rows.Count > 0)
            {
                DataColumn col;
                // A computed DataColumn builds the display text as "name [code]"; for example,
                // name "TAN" with code "E001" shows as "TAN [E001]". Because it is an expression
                // column, the table computes the value for every row.
                col = employeeDt.Columns.Add("DESC_CODE");
                col.Expression = employeeDt.Columns[1].ColumnName + "+' ['+" + employeeDt.Columns[0].ColumnName + "+']'";

                // Binding to a DataTable goes through its DefaultView, so setting this sort makes
                // both dropdowns list the employees in ascending code order.
                employeeDt.DefaultView.Sort = employeeDt.Columns[0].ColumnName + " ASC";

                ddlFromEmployee.DataSource = employeeDt;
                ddlFromEmployee.DataTextField = "DESC_CODE";
                ddlFromEmployee.DataValueField = "NO";
                ddlFromEmployee.DataBind();

                ddlToEmployee.DataSource = employeeDt;
                ddlToEmployee.DataTextField = "DESC_CODE";
                ddlToEmployee.DataValueField = "NO";
                ddlToEmployee.DataBind();
            }
            else
            {
                // With no employees found, each list gets a single blank item so that
                // SelectedIndex and the From/To range still have an item to work with.
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }

            
                // Picks first-to-last so the default range covers the whole list; with a single
                // blank item both ends point to that same item.
                if (ddlFromEmployee.Items.Count > 0)
                {
                    ddlFromEmployee.SelectedIndex = 0;
                    ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
                }

                // The count is taken from the From list, which holds the same items as the To
                // list.
                lblempCount.Text = ": " + ddlFromEmployee.Items.Count;
            
        }

        /// <summary>
        /// Fills the three sort-key dropdowns. Lists 1 and 2 come from the service's sort options
        /// with a blank "no sort" entry at index 0. List 3 holds only the employee number and
        /// employee name keys, which are removed from lists 1 and 2.
        /// </summary>
        private void BindSortBy()
        {
            reportBAL = new ReportService.ReportBALClient();
            DataTable sortByDt = reportBAL.LoadSortBy(accesstokenDB);

            ddlSortBy1.DataSource = sortByDt;
            ddlSortBy1.SelectedIndex = 1;
            ddlSortBy1.DataBind();
            // The blank item is inserted after DataBind, because DataBind rebuilds the items from
            // the data source and would drop anything inserted earlier.
            ddlSortBy1.Items.Insert(0, new ListItem("", ""));

            ddlSortBy2.DataSource = sortByDt;
            ddlSortBy2.SelectedIndex = 2;
            ddlSortBy2.DataBind();
            ddlSortBy2.Items.Insert(0, new ListItem("", ""));

            // Employee number and name are taken out of the first two lists so that they appear
            // only in the third list, as the last tie-breaking key.
            ddlSortBy1.Items.Remove(ddlSortBy1.Items.FindByText("EMPLOYEE NO"));
            ddlSortBy1.Items.Remove(ddlSortBy1.Items.FindByText("EMPLOYEE NAME"));
            ddlSortBy2.Items.Remove(ddlSortBy2.Items.FindByText("EMPLOYEE NO"));
            ddlSortBy2.Items.Remove(ddlSortBy2.Items.FindByText("EMPLOYEE NAME"));

            // The values are column expressions (EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME), and GetValue
            // appends them to the ORDER BY text unchanged.
            ddlSortBy3.Items.Insert(0, new ListItem("EMPLOYEE NO", "EMPLOYEE.EMP_NO"));
            ddlSortBy3.Items.Insert(1, new ListItem("EMPLOYEE NAME", "EMPLOYEE.EMP_NAME"));
            ddlSortBy3.DataBind();
        }

        #endregion

        #region Method

        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Builds the cycle filter as values joined by the separator "','", so the caller can place
        /// it inside a quoted SQL IN list. For example, cycle "E" with two bonus/special boxes "B"
        /// and "S" ticked gives E','B','S.
        /// </summary>
        private string GetCycle()
        {
            string chkCycle = string.Empty;
            chkCycle = rdoCycle.SelectedValue;

            for (int i = 0; i < chkBonusSpecial.Items.Count; i++)
            {
                if (chkBonusSpecial.Items[i].Selected)
                    chkCycle = chkCycle + "','" + chkBonusSpecial.Items[i].Value.ToString();
            }
            // The full cycle ("F") replaces whatever was built above with a fixed list that covers
            // the end, mid, special and bonus cycles and weeks 1 to 5, so the ticked bonus/special
            // boxes are ignored in that case.
            if (rdoCycle.SelectedValue == "F")
                chkCycle = "E'',''M'',''S'',''B'',''1'',''2'',''3'',''4'',''5";
            return chkCycle;
        }

        /// <summary>
        /// Copies every report option from the page controls and the session into a new reportUtil
        /// and cycleObj. Several values are SQL fragments or "TRUE"/"FALSE" strings rather than
        /// typed values, so they must keep these exact shapes.
        /// </summary>
        private void GetValue()
        {
            reportUtil = new ReportUtility();
            cycleObj = new Cycle();

            query.WageQuery = ReportEngine.HideWage();
            // An empty pay-view date becomes null rather than an empty string.
            reportUtil.SValueDate = string.IsNullOrEmpty(txtPayViewDate.Text) ? null : txtPayViewDate.Text;

            reportUtil.UserID = EPayrollSession.sUserId;

            // The From/To range comes back as a comma list and is turned into a quoted-list
            // fragment; for example, A,B becomes A','B.
            reportUtil.EmpNo = EMSGlobal.SetFromTo_SP_Para(ddlFromEmployee, ddlToEmployee).Replace(",", "','");

            reportUtil.DECIMAL = "2";
            reportUtil.PrintYTDAmt = chkYTD.Checked;

            // Stored as the strings "TRUE"/"FALSE", unlike the boolean options set next to it.
            reportUtil.PrintGlobalMessage = rdoMessage.SelectedValue == "Global" ? "TRUE" : "FALSE";

            reportUtil.PrintZeroPayEmployee = chkZeroPay.Checked;

            // Builds a comma list of leave codes. Both boxes give "ANNU,SICKEXT", only Sick gives
            // "SICKEXT", and neither leaves LeaveCode as the new ReportUtility set it.
            if (chkAnnu.Checked) reportUtil.LeaveCode = "ANNU";
            if (chkSick.Checked) reportUtil.LeaveCode += chkAnnu.Checked ? ",SICKEXT" : "SICKEXT";
            
            // These four values are SQL fragments. When allowances are summed, amounts are grouped
            // per employee and paycode, and HAVING keeps positive totals for earnings and negative
            // totals for deductions. Otherwise each row is filtered on its own sign.
            reportUtil.SUM_ALW = chkSumAllow.Checked ? "SUM(AMT_EE)" : "ISNULL(AMT_EE,0)";
            reportUtil.GroupBy = (chkSumAllow.Checked ? "GROUP BY EMPCODE,RESULTS.PAYCODE,[DESC],FREQUENCY,RESULTS.RATE,PERIOD,FACTOR_UNIT,IS_NPITEM,IS_FUND\r\n" +
                                                        " HAVING SUM(AMT_EE)>0" : "AND AMT_EE > 0");
            reportUtil.D_GroupBy = (chkSumAllow.Checked ? "GROUP BY EMPCODE,B_SALARY,RESULTS.PAYCODE,PAYCODE_DESC,FREQUENCY,RESULTS.RATE,PERIOD,ALLOWNCE.IS_NPITEM, ALLOWNCE.FACTOR_UNIT\r\n" +
                                                        " HAVING SUM(AMT_EE)<0" : "AND AMT_EE < 0");
            // When benefit-in-kind is not ticked, rows whose IS_NPITEM is 'T' are filtered out;
            // rows where it is NULL are kept.
            reportUtil.BenefitInKind = chkBenefit.Checked ? "" : "AND (ALLOWNCE.IS_NPITEM IS NULL OR ALLOWNCE.IS_NPITEM NOT IN('T'))";

            reportUtil.MvcOpt = ddlMVC.SelectedValue;

            // Builds the ORDER BY list from the three sort dropdowns in order, each followed by a
            // comma. A key is skipped when its text already appears in the list (a substring
            // check), so the same column is not listed twice.
            if (!string.IsNullOrEmpty(ddlSortBy1.SelectedValue))
                reportUtil.OrderBy = ddlSortBy1.SelectedValue + ",";
            if (!string.IsNullOrEmpty(ddlSortBy2.SelectedValue) && (!reportUtil.OrderBy.Contains(ddlSortBy2.SelectedValue)))
                reportUtil.OrderBy += ddlSortBy2.SelectedValue + ",";
            if (!string.IsNullOrEmpty(ddlSortBy3.SelectedValue) && (!reportUtil.OrderBy.Contains(ddlSortBy3.SelectedValue)))
                reportUtil.OrderBy += ddlSortBy3.SelectedValue + ",";
            // Drops the trailing comma; for example, "A,B," becomes "A,B".
            reportUtil.OrderBy = reportUtil.OrderBy.Substring(0, reportUtil.OrderBy.Length - 1);

            reportUtil.profilecode = EPayrollSession.sProfileID;

            reportUtil.FORMAT = ddlSize.SelectedValue.ToString();
            // The session flag "1" maps to "T" and anything else to "F".
            reportUtil.showBankName = (EPayrollSession.Payslip_ShowBankName.ToString().Trim() == "1" ? "T" : "F");
            // The HRD option is honoured only for the MSELMY customised company; every other
            // company gets "FALSE".
            reportUtil.PrintHRD = EPayrollSession.Customize_Company == "MSELMY" ? chkHRD.Checked.ToString().ToUpper() : "FALSE";
            reportUtil.Country = EPayrollSession.Country;

            switch (EPayrollSession.Country)
            {
                case "MALAYSIA":

                    // For Malaysia, a pay date is printed only for a single period. When the pay
                    // date and multiple-period boxes are both ticked, printPayDate is not set
                    // here. Convert.ToDateTime throws on text it cannot parse, and the date is
                    // reformatted as day-month-year with dashes.
                    if (chkPayDate.Checked)
                    {
                        if (!chkMultiplePeriod.Checked)
                        {
                            DateTime payDate = Convert.ToDateTime(txtPayDate.Text.Trim());
                            reportUtil.printPayDate = payDate.ToString("dd-MM-yyyy");
                        }
                    }
                    else
                    {
                        reportUtil.printPayDate = "";
                    }

                    // isEPFVOL is only ever set to true here. CrystalReportSetting can later set
                    // it back to false for small paper sizes.
                    if (chkEmployerVoluntary.Checked)
                    {
                        reportUtil.isEPFVOL = true;
                    }
                    break;
                default:
                    // Other countries print the pay date whenever it is ticked, with no
                    // multiple-period check.
                    if (chkPayDate.Checked)
                    {
                        DateTime payDateSG = Convert.ToDateTime(txtPayDate.Text.Trim());
                        reportUtil.printPayDate = payDateSG.ToString("dd-MM-yyyy");
                    }
                    else
                    {
                        reportUtil.printPayDate = "";
                    }
                    break;
            }

            // The number of payslip lines depends on country and paper size. A size that is not
            // listed leaves noOfLine as it was, except on the Flexcel path, which throws.
            if(EPayrollSession.Country == "SINGAPORE")
            {
                switch (ddlSize.SelectedValue.ToString())
                {
                    case "A4":
                        reportUtil.noOfLine = "10";
                        break;
                    case "5.5":
                        reportUtil.noOfLine = "10";
                        break;
                    case "4.0":
                        reportUtil.noOfLine = "8";
                        break;
                }
            }
            else if (EPayrollSession.Country == "MALAYSIA")
            {
                Core.BaseAdapter ba = new Core.BaseAdapter();

                // The "PayslipVersion" setup parameter picks the layout engine, compared after
                // trimming and lower-casing. When it is "flexcel", the line count comes from
                // PayslipModal for the mapped size and the customised company instead of the fixed
                // values below.
                if (ba.LoadSetupParam("PayslipVersion", "ePayroll").ToString().Trim().ToLower() == "flexcel")
                {
                    Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports.FlexcelUtility.ReportSize flexcelSize;

                    switch (ddlSize.SelectedValue.ToString())
                    {
                        case "A4":
                        // A4_V2 shares the A4 Flexcel size.
                        case "A4_V2":
                            flexcelSize = Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports.FlexcelUtility.ReportSize.A4;
                            break;
                        case "5.5":
                            flexcelSize = Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports.FlexcelUtility.ReportSize.FivePointFiveInch;
                            break;
                        case "4.0":
                            flexcelSize = Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports.FlexcelUtility.ReportSize.FourInch;
                            break;
                        default:
                            throw new Exception("Report size is not define under A4, 5.5\" or 4.0\"");
                    }

                    reportUtil.noOfLine = PayslipModal.GetNoOfLine(FlexcelUtility.Country.Malaysia, flexcelSize, EPayrollSession.Customize_Company).ToString();
                }
                else
                {
                    switch (ddlSize.SelectedValue.ToString())
                    {
                        case "A4":
                            {
                                reportUtil.noOfLine = "23";
                                // The MSELMY customised company fits 20 lines on A4 instead of 23.
                                if (EPayrollSession.Customize_Company == "MSELMY") reportUtil.noOfLine = "20";
                                break;
                            }
                        case "A4_V2":
                            {
                                reportUtil.noOfLine = "19";
                                break;
                            }
                        case "5.5":
                            {
                                reportUtil.noOfLine = "10";
                                break;
                            }
                        case "4.0":
                            {
                                reportUtil.noOfLine = "8";
                                break;
                            }
                    }
                }
            }

            // The cycle filter string from GetCycle goes to cycleObj, while EPayCycle below keeps
            // a single code.
            cycleObj.sCycle = GetCycle();

            string epaycycle = "";

            // The combined end-and-mid value "E','M" is reported as the end cycle "E", and any
            // unrecognised value also falls back to "E".
            if (rdoCycle.SelectedValue == "E" || rdoCycle.SelectedValue == "E','M")
            {
                epaycycle = "E";
            }
            else if (rdoCycle.SelectedValue == "M")
            {
                epaycycle = "M";
            }
            else if (rdoCycle.SelectedValue == "F")
            {
                epaycycle = "F";
            }
            else if (rdoCycle.SelectedValue == "S")
            {
                epaycycle = "S";
            }
            else if (rdoCycle.SelectedValue == "B")
            {
                epaycycle = "B";
            }
            else if (rdoCycle.SelectedValue == "1")
            {
                epaycycle = "1";
            }
            else if (rdoCycle.SelectedValue == "2")
            {
                epaycycle = "2";
            }
            else if (rdoCycle.SelectedValue == "3")
            {
                epaycycle = "3";
            }
            else if (rdoCycle.SelectedValue == "4")
            {
                epaycycle = "4";
            }
            else if (rdoCycle.SelectedValue == "5")
            {
                epaycycle = "5";
            }
            else
            {
                epaycycle = "E";
            }

            reportUtil.EPayCycle = epaycycle;

            // Gives the printed cycle a name for each radio value, with "E','M" named END like
            // "E". An unrecognised value leaves Name as the new Cycle set it, because this chain
            // has no else branch.
            if (rdoCycle.SelectedValue == "E" || rdoCycle.SelectedValue == "E','M")
            {
                cycleObj.Name = "END";
            }
            else if (rdoCycle.SelectedValue == "M")
            {
                cycleObj.Name = "MID";
            }
            else if (rdoCycle.SelectedValue == "F")
            {
                cycleObj.Name = "FULL";
            }
            else if (rdoCycle.SelectedValue == "S")
            {
                cycleObj.Name = "SPECIAL";
            }
            else if (rdoCycle.SelectedValue == "B")
            {
                cycleObj.Name = "BONUS";
            }
            else if (rdoCycle.SelectedValue == "1")
            {
                cycleObj.Name = "WEEK 1";
            }
            else if (rdoCycle.SelectedValue == "2")
            {
                cycleObj.Name = "WEEK 2";
            }
            else if (rdoCycle.SelectedValue == "3")
            {
                cycleObj.Name = "WEEK 3";
            }
            else if (rdoCycle.SelectedValue == "4")
            {
                cycleObj.Name = "WEEK 4";
            }
            else if (rdoCycle.SelectedValue == "5")
            {
                cycleObj.Name = "WEEK 5";
            }

            // Called last, once reportUtil and cycleObj are fully populated.
            SetCookie();
        }

        /// <summary>
        /// Creates rpt, loads the .rpt layout for the session country and selected paper size,
        /// binds the dataset and sets the display parameters from the page checkboxes. The third
        /// argument of SetParameterValue names the subreport that owns the parameter (Payslip_YTD,
        /// Payslip_Bank, Payslip_Mid).
        /// </summary>
        private void CrystalReportSetting(DataSet ds)
        {
            rpt = new ReportDocument();

            if (EPayrollSession.Country == "SINGAPORE")
            {
                switch (ddlSize.SelectedValue)
                {
                    case "A4":
                        {
                            rpt.Load(HttpContext.Current.Server.MapPath("Payslip_A4_SG.rpt"));
                            break;
                        }
                    case "4.0":
                        {
                            rpt.Load(HttpContext.Current.Server.MapPath("Payslip_4.0_SG.rpt"));
                            break;
                        }
                    case "5.5":
                        {
                            rpt.Load(HttpContext.Current.Server.MapPath("Payslip_5.5_SG.rpt"));
                            break;
                        }
                }
            }
            else if (EPayrollSession.Country == "MALAYSIA")
            {
                switch (ddlSize.SelectedValue)
                {
                    case "A4":
                        {
                            // The MSELMY customised company uses its own A4 layout. It sets its
                            // full parameter set here and returns early, so none of the common
                            // parameter, language or printer steps below run for it.
                            switch (EPayrollSession.Customize_Company)
                            {
                                case "MSELMY":
                                    rpt.Load(HttpContext.Current.Server.MapPath("Payslip_A4_LORVEBEX_MY.rpt"));

                                    // The pay date is written straight into the lblPayDate text
                                    // object in Section2 of the layout rather than passed as a
                                    // parameter; the text is reformatted as day-month-year.
                                    if (chkPayDate.Checked) ((TextObject)rpt.ReportDefinition.Sections["Section2"].ReportObjects["lblPayDate"]).Text = Convert.ToDateTime(txtPayDate.Text).ToString("dd-MM-yyyy");

                                    rpt.SetDataSource(ds);
                                    rpt.SetParameterValue("HideOT", "FALSE");
                                    rpt.SetParameterValue("HideDeptAddr", "FALSE");

                                    rpt.SetParameterValue("PrintBM", chkBMelayu.Checked);
                                    rpt.SetParameterValue("PrintHoliday", chkPHoliday.Checked);

                                    rpt.SetParameterValue("PrintLev", (chkAnnu.Checked || chkSick.Checked) ? "TRUE" : "FALSE", "Payslip_YTD");
                                    rpt.SetParameterValue("PrintBank", chkBankAMt.Checked.ToString().ToUpper(), "Payslip_Bank");
                                    rpt.SetParameterValue("PrintAddr", chkAddress.Checked.ToString().ToUpper());
                                    rpt.SetParameterValue("PrintOcc", chkOcu.Checked.ToString().ToUpper());
                                    rpt.SetParameterValue("PrintCat", chkCat.Checked.ToString().ToUpper());
                                    rpt.SetParameterValue("PrintDept", chkPrintDepartment.Checked.ToString().ToUpper());
                                    rpt.SetParameterValue("PrintRate", chkRate.Checked.ToString().ToUpper(), "Payslip_Mid");
                                    rpt.SetParameterValue("PrintYearly", chkYTD.Checked.ToString().ToUpper(), "Payslip_YTD");
                                    rpt.SetParameterValue("PrintNRIC", chkNRIC.Checked.ToString().ToUpper());
                                    rpt.SetParameterValue("PrintWorkDay", chkMonthlyWorkDay.Checked.ToString().ToUpper());
                                    rpt.SetParameterValue("PrintStatuNum", chkPrintStatuNum.Checked.ToString().ToUpper());

                                    rpt.SetParameterValue("PrintCertify", chkCertify.Checked.ToString().ToUpper());
                                    rpt.SetParameterValue("PrintPayDate", chkPayDate.Checked.ToString().ToUpper());

                                    return;
                                default:
                                    rpt.Load(HttpContext.Current.Server.MapPath("Payslip_A4.rpt"));
                                    break;
                            }
                            break;
                        }
                    case "A4_V2":
                        {
                            rpt.Load(HttpContext.Current.Server.MapPath("Payslip_A4_V2.rpt"));
                            break;
                        }
                    case "4.0":
                        {
                            rpt.Load(HttpContext.Current.Server.MapPath("Payslip_4.0.rpt"));
                            break;
                        }
                    case "5.5":
                        {
                            rpt.Load(HttpContext.Current.Server.MapPath("Payslip_5.5.rpt"));
                            break;
                        }

                }
            }

            // Common path for every non-MSELMY layout. The data source is set before the
            // parameters, and several of these values are overwritten further down for the A4
            // layouts.
            rpt.SetDataSource(ds);
            rpt.SetParameterValue("PrintLev", (chkAnnu.Checked || chkSick.Checked) ? "TRUE" : "FALSE", "Payslip_YTD");
            rpt.SetParameterValue("PrintBank", chkBankAMt.Checked.ToString().ToUpper(), "Payslip_Bank");
            rpt.SetParameterValue("PrintAddr", chkAddress.Checked.ToString().ToUpper());
            rpt.SetParameterValue("PrintOcc", chkOcu.Checked.ToString().ToUpper());
            rpt.SetParameterValue("PrintCat", chkCat.Checked.ToString().ToUpper());
            rpt.SetParameterValue("PrintDept", chkPrintDepartment.Checked.ToString().ToUpper());
            rpt.SetParameterValue("PrintRate", chkRate.Checked.ToString().ToUpper(), "Payslip_Mid");
            rpt.SetParameterValue("PrintYearly", chkYTD.Checked.ToString().ToUpper(), "Payslip_YTD");
            rpt.SetParameterValue("PrintNRIC", chkNRIC.Checked.ToString().ToUpper());
            rpt.SetParameterValue("PrintCertify", chkCertify.Checked.ToString().ToUpper());

            rpt.SetParameterValue("PrintPayDate", chkPayDate.Checked.ToString().ToUpper());

            // PrintROC is set only for the Malaysian A4_V2 layout, which is the only layout this
            // code passes it to.
            if (EPayrollSession.Country == "MALAYSIA" && ddlSize.SelectedValue == "A4_V2")
            {
                rpt.SetParameterValue("PrintROC", chkROC.Checked.ToString().ToUpper());
            }

            // Both A4 layouts have English and Bahasa Melayu versions of each optional field. For
            // Malaysia, a field that is ticked turns on exactly one version: the BM parameter when
            // the BM box is ticked, otherwise the English one. A field that is not ticked has its
            // BM version forced to "FALSE", and its English version keeps the value set above.
            // Every other country hides the department address and sets all BM parameters to
            // "FALSE".
            if (ddlSize.SelectedValue == "A4" || ddlSize.SelectedValue == "A4_V2")
            {
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    rpt.SetParameterValue("HideDeptAddr", "FALSE");

                    rpt.SetParameterValue("PrintPHoliday", chkPHoliday.Checked.ToString().ToUpper());

                    //Multi Language Bahasa Melayu
                    rpt.SetParameterValue("PrintBMelayu", chkBMelayu.Checked.ToString().ToUpper());
                    rpt.SetParameterValue("PrintBMelayuMid", chkBMelayu.Checked.ToString().ToUpper(), "Payslip_Mid");
                    rpt.SetParameterValue("PrintBMelayuYTD", chkBMelayu.Checked.ToString().ToUpper(), "Payslip_YTD");

                    if (chkOcu.Checked)
                    {
                        // Setting a parameter again replaces the value given on the common path,
                        // so with BM ticked the English occupation is switched off here. The same
                        // pattern repeats for each field below.
                        if (chkBMelayu.Checked)
                        {
                            rpt.SetParameterValue("PrintOccBM", "TRUE");
                            rpt.SetParameterValue("PrintOcc", "FALSE");
                        }
                        else
                        {
                            rpt.SetParameterValue("PrintOccBM", "FALSE");
                            rpt.SetParameterValue("PrintOcc", "TRUE");
                        }
                    }
                    else
                    {
                        rpt.SetParameterValue("PrintOccBM", "FALSE");
                    }

                    if (chkCat.Checked)
                    {
                        if (chkBMelayu.Checked)
                        {
                            rpt.SetParameterValue("PrintCatBM", "TRUE");
                            rpt.SetParameterValue("PrintCat", "FALSE");
                        }
                        else
                        {
                            rpt.SetParameterValue("PrintCatBM", "FALSE");
                            rpt.SetParameterValue("PrintCat", "TRUE");
                        }
                    }
                    else
                    {
                        rpt.SetParameterValue("PrintCatBM", "FALSE");
                    }

                    if (chkNRIC.Checked)
                    {
                        if (chkBMelayu.Checked)
                        {
                            rpt.SetParameterValue("PrintNRICBM", "TRUE");
                            rpt.SetParameterValue("PrintNRIC", "FALSE");
                        }
                        else
                        {
                            rpt.SetParameterValue("PrintNRICBM", "FALSE");
                            rpt.SetParameterValue("PrintNRIC", "TRUE");
                        }
                    }
                    else
                    {
                        rpt.SetParameterValue("PrintNRICBM", "FALSE");
                    }

                    if (chkPayDate.Checked)
                    {
                        if (chkBMelayu.Checked)
                        {
                            rpt.SetParameterValue("PrintPayDateBM", "TRUE");
                            rpt.SetParameterValue("PrintPayDate", "FALSE");
                        }
                        else
                        {
                            rpt.SetParameterValue("PrintPayDateBM", "FALSE");
                            rpt.SetParameterValue("PrintPayDate", "TRUE");
                        }
                    }
                    else
                    {
                        rpt.SetParameterValue("PrintPayDateBM", "FALSE");
                    }

                    if (chkPHoliday.Checked)
                    {
                        if (chkBMelayu.Checked)
                        {
                            rpt.SetParameterValue("PrintPHolidayBM", "TRUE");
                            rpt.SetParameterValue("PrintPHoliday", "FALSE");
                        }
                        else
                        {
                            rpt.SetParameterValue("PrintPHolidayBM", "FALSE");
                            rpt.SetParameterValue("PrintPHoliday", "TRUE");
                        }
                    }
                    else
                    {
                        rpt.SetParameterValue("PrintPHolidayBM", "FALSE");
                    }

                    if (chkCertify.Checked)
                    {
                        if (chkBMelayu.Checked)
                        {
                            rpt.SetParameterValue("PrintCertifyBM", "TRUE");
                            rpt.SetParameterValue("PrintCertify", "FALSE");
                        }
                        else
                        {
                            rpt.SetParameterValue("PrintCertifyBM", "FALSE");
                            rpt.SetParameterValue("PrintCertify", "TRUE");
                        }
                    }
                    else
                    {
                        rpt.SetParameterValue("PrintCertifyBM", "FALSE");
                    }
                    // Rate and leave live in subreports, so these pairs pass the subreport name as
                    // well.
                    if (chkRate.Checked)
                    {
                        if (chkBMelayu.Checked)
                        {
                            rpt.SetParameterValue("PrintRateBM", "TRUE", "Payslip_Mid");
                            rpt.SetParameterValue("PrintRate", "FALSE", "Payslip_Mid");
                        }
                        else
                        {
                            rpt.SetParameterValue("PrintRateBM", "FALSE", "Payslip_Mid");
                            rpt.SetParameterValue("PrintRate", "TRUE", "Payslip_Mid");
                        }
                    }
                    else
                    {
                        rpt.SetParameterValue("PrintRateBM", "FALSE", "Payslip_Mid");
                    }
                    if (chkAnnu.Checked || chkSick.Checked)
                    {
                        if (chkBMelayu.Checked)
                        {
                            rpt.SetParameterValue("PrintLev", "FALSE", "Payslip_YTD");
                            // This branch only runs when annual or sick leave is ticked, so the
                            // condition here always gives "TRUE".
                            rpt.SetParameterValue("PrintLevBM", (chkAnnu.Checked || chkSick.Checked) ? "TRUE" : "FALSE", "Payslip_YTD");
                        }
                        else
                        {
                            rpt.SetParameterValue("PrintLev", (chkAnnu.Checked || chkSick.Checked) ? "TRUE" : "FALSE", "Payslip_YTD");
                            rpt.SetParameterValue("PrintLevBM", "FALSE", "Payslip_YTD");
                        }
                    }
                    else
                    {
                        rpt.SetParameterValue("PrintLevBM", "FALSE", "Payslip_YTD");
                    }
                    if (chkYTD.Checked)
                    {
                        if (chkBMelayu.Checked)
                        {
                            rpt.SetParameterValue("PrintYearlyBM", "TRUE", "Payslip_YTD");
                            rpt.SetParameterValue("PrintYearly", "FALSE", "Payslip_YTD");
                        }
                        else
                        {
                            rpt.SetParameterValue("PrintYearlyBM", "FALSE", "Payslip_YTD");
                            rpt.SetParameterValue("PrintYearly", "TRUE", "Payslip_YTD");
                        }
                    }
                    else
                    {
                        rpt.SetParameterValue("PrintYearlyBM", "FALSE", "Payslip_YTD");
                    }
                }
                else
                {
                    rpt.SetParameterValue("HideDeptAddr", "TRUE");

                    rpt.SetParameterValue("PrintPHoliday", "FALSE");
                    //Multi Language Bahasa Melayu
                    rpt.SetParameterValue("PrintBMelayu", "FALSE");
                    rpt.SetParameterValue("PrintBMelayuMid", "FALSE", "Payslip_Mid");
                    rpt.SetParameterValue("PrintRateBM", "FALSE", "Payslip_Mid");
                    rpt.SetParameterValue("PrintBMelayuYTD", "FALSE", "Payslip_YTD");
                    rpt.SetParameterValue("PrintYearlyBM", "FALSE", "Payslip_YTD");
                    rpt.SetParameterValue("PrintLevBM", "FALSE", "Payslip_YTD");
                    rpt.SetParameterValue("PrintOccBM", "FALSE");
                    rpt.SetParameterValue("PrintCatBM", "FALSE");
                    rpt.SetParameterValue("PrintNRICBM", "FALSE");
                    rpt.SetParameterValue("PrintPayDateBM", "FALSE");
                    rpt.SetParameterValue("PrintPHolidayBM", "FALSE");
                    rpt.SetParameterValue("PrintCertifyBM", "FALSE");
                }
            }
            // For the small paper sizes (4.0" and 5.5"), the report is tied to the session's
            // printer and a named custom paper size. An empty printer name is replaced by
            // "Default_Printer".
            if (ddlSize.SelectedValue != "A4" && ddlSize.SelectedValue != "A4_V2")
            {
                //if YTD Leave ANNU/SICKEXT, default Qry_Results_EPF no VoluntaryEPF
                if (chkAnnu.Checked || chkSick.Checked)
                {
                    reportUtil.isEPFVOL = false;
                }
                System.Drawing.Printing.PrintDocument pd = new System.Drawing.Printing.PrintDocument();
                // Mono throws on a printer that is not installed, where .NET's has no paper sizes
                bool installed = System.Drawing.Printing.PrinterSettings.InstalledPrinters.Cast<string>().Contains(((EPayrollToken)Session["EpayrollToken"]).sPrinterName.Trim() == "" ? "Default_Printer" : ((EPayrollToken)Session["EpayrollToken"]).sPrinterName.Trim());
                // The printer name is applied to the PrintDocument only when that printer is
                // installed, while the report's PrintOptions always get the name.
                if (installed) pd.PrinterSettings.PrinterName = ((EPayrollToken)Session["EpayrollToken"]).sPrinterName.Trim() == "" ? "Default_Printer" : ((EPayrollToken)Session["EpayrollToken"]).sPrinterName.Trim();
                rpt.PrintOptions.PrinterName = ((EPayrollToken)Session["EpayrollToken"]).sPrinterName.Trim() == "" ? "Default_Printer" : ((EPayrollToken)Session["EpayrollToken"]).sPrinterName.Trim();

                // Looks for a paper defined on the printer by name: "PAYSLIP5" for 5.5" and
                // "PAYSLIP" for 4.0", compared in upper case. The first match wins. With no match,
                // or no installed printer, the report's paper size is left unchanged.
                for (int i = 0; installed && i <= pd.PrinterSettings.PaperSizes.Count - 1; i++)
                {
                    if ((ddlSize.SelectedValue == "5.5" && pd.PrinterSettings.PaperSizes[i].PaperName.ToString().ToUpper() == "PAYSLIP5")
                        ||
                       (ddlSize.SelectedValue == "4.0" && pd.PrinterSettings.PaperSizes[i].PaperName.ToString().ToUpper() == "PAYSLIP"))
                    {
                        pd.PrinterSettings.DefaultPageSettings.Margins.Top = 0;
                        pd.PrinterSettings.DefaultPageSettings.Margins.Bottom = 0;
                        // The raw paper-kind number is read from PaperSize's private field "kind"
                        // by reflection and cast to Crystal's PaperSize enum, so the printer's
                        // custom form number passes through as is. This depends on that non-public
                        // field existing under that name in the runtime's PaperSize.
                        Int32 RawKind = Convert.ToInt32(pd.PrinterSettings.PaperSizes[i].GetType().GetField("kind", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(pd.PrinterSettings.PaperSizes[i]));
                        rpt.PrintOptions.PaperSize = (PaperSize)RawKind;
                        break;
                    }
                }

                // Small payslips are always printed in portrait.
                rpt.PrintOptions.PaperOrientation = PaperOrientation.Portrait;
            }
        }
        #endregion
    }
}
