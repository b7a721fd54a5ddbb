/*
 * Drives the payslip report page: it reacts to option changes, fills its lists and turns the page
 * state into report settings. The change handlers for pay cycle, paper size and address show,
 * hide, tick and enable dependent controls, with separate branches per customization code read
 * from EPayrollSession. BindEmployee fills the From and To employee lists, whose range GetValue
 * later reads. BindApiStatus shows the logged payslip API calls for the selected period. GetValue
 * and GetValueFullMonth each build a new ReportUtility from the controls, the session, setup
 * parameters and a table check, then call SetCookie. btnGenerateCompanyLogo_Click writes each
 * company's stored logo image to disk.
 */
#region

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Web.UI.WebControls;
using Newtonsoft.Json;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.Reports.Payslip;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;
using Lorrerex.WebUtil;

#endregion

namespace Lorrerex.eSolution.ePayroll.Reports
{
    // ReSharper disable once InconsistentNaming
    public partial class rptPayslip_SG : EPayrollBasePage
    {
        /// <summary>
        /// Matches the mid-month and custom-field controls to the selected pay cycle, then
        /// refreshes the weekly boxes and the popup button. One cycle value, "E','M", contains the
        /// same quote-comma-quote separator that GetCycle uses.
        /// </summary>
        protected void rdoCycle_SelectedIndexChanged(object sender, EventArgs e)
        {
            // On the payslip checking report the controls keep their current state, and
            // validateChkWeekly is not run.
            if (currentPage == CurrentPage.PayslipCheckingReport)
                return;

            // The ZENREMEX block runs before the general switch below, which can override the same
            // controls for that company.
            switch (EPayrollSession.Customize_Company)
            {
                case "ZENREMEX":

                    // Only the combined "E','M" choice shows the two custom fields and offers the
                    // mid-month info box. Any other cycle also unticks that box, so no hidden tick
                    // is left behind.
                    if (rdoCycle.SelectedValue == "E','M") //specify pay to print
                    {

                        custom_field1.Attributes.Remove("style");
                        custom_field2.Attributes.Remove("style");
                        chkmidMthInfo.Visible = true;

                    }
                    else
                    {
                        chkmidMthInfo.Checked = false;
                        chkmidMthInfo.Visible = false;
                        custom_field1.Attributes.Add("style", "display:none");
                        custom_field2.Attributes.Add("style", "display:none");
                    }

                    break;
            }

            // A second pass that runs for every company. For the customization above with cycle
            // "F", the first block hid the custom fields; its case here hides chkMidMth_Adv and
            // hides the fields again. With cycle "M" it falls to the outer default, which unticks
            // and hides chkMidMth_Adv.
            switch (rdoCycle.SelectedValue)
            {
                case "E','M":
                case "F":

                    switch (EPayrollSession.Customize_Company)
                    {
                        case "ZENREMEX":

                            chkMidMth_Adv.Visible = false;
                            if (rdoCycle.SelectedValue == "E','M") //specify pay to print
                            {
                                chkmidMthInfo.Visible = true;

                            }
                            else
                            {
                                custom_field1.Attributes.Add("style", "display:none");
                                custom_field2.Attributes.Add("style", "display:none");
                            }

                            break;
                        // This customization leaves the mid-month and custom-field controls
                        // exactly as they were.
                        case "PPS":
                            break;
                        default:
                            // For other companies on cycle "E','M" or "F", the mid-month advance
                            // box is shown and its tick is restored from the saved cookie.
                            chkMidMth_Adv.Visible = true;
                            custom_field1.Attributes.Remove("style");
                            custom_field2.Attributes.Remove("style");
                            if (Request.Cookies["PayslipCookiesNew"] != null)
                            {
                                bool midMthAdv;
                                // A cookie value of "True" or "False" gives that tick. An
                                // unparseable non-empty value gives false. A missing or empty
                                // value is then forced to true by the next check. Without the
                                // cookie the box starts unticked.
                                chkMidMth_Adv.Checked = bool.TryParse(Request.Cookies["PayslipCookiesNew"].Values["filter_printmidMthAdv"], out midMthAdv) && midMthAdv;
                                if (string.IsNullOrEmpty(Request.Cookies["PayslipCookiesNew"].Values["filter_printmidMthAdv"]))
                                    chkMidMth_Adv.Checked = true;
                            }
                            else
                                chkMidMth_Adv.Checked = false;
                            break;
                    }
                    break;
                // Any other cycle hides and unticks the advance box, so GetValue then reads "F"
                // for isMidMth_Adv.
                default:
                    chkMidMth_Adv.Checked = false;
                    chkMidMth_Adv.Visible = false;
                    custom_field1.Attributes.Add("style", "display:none");
                    custom_field2.Attributes.Add("style", "display:none");
                    break;
            }



            validateChkWeekly();
            // The button is enabled only for E, S, B and F; the combined "E','M" value and M
            // disable it.
            if ((rdoCycle.SelectedValue == "E") || (rdoCycle.SelectedValue == "S") || (rdoCycle.SelectedValue == "B") || (rdoCycle.SelectedValue == "F"))
                btnPopupCALREREL.Enabled = true;
            else
                btnPopupCALREREL.Enabled = false;
        }

        /// <summary>
        /// Loads the report data set, then writes each non-empty PHOTOGRAPH in dtCompanyLogo to a
        /// .jpg file named after its CompanyCode.
        /// </summary>
        protected void btnGenerateCompanyLogo_Click(object sender, EventArgs e)
        {
            DataSet ds = LoadData();
            ClearCompanyLogo(ds);

            DataTable dtCompanyLogo = ds.Tables["dtCompanyLogo"];
            byte[] bytes = null;
            // Remarks is read after LoadData, and a non-empty value stops the export before any
            // file is written. A value containing '|' has its first two parts passed to
            // TrackErrMsg; any other value is shown as it is.
            if (reportUtil.Remarks != "")
            {
                string[] p = reportUtil.Remarks.Split('|');
                string errorMessage = p.Length > 1 ? ReportEngine.TrackErrMsg(p[0], p[1]) : reportUtil.Remarks;
                MsgBoxPayroll(Page, MessageIcon.Error, errorMessage);

            }
            else
            {
                if (dtCompanyLogo.Rows.Count > 0)
                {
                    string strCode = String.Empty;
                   
                    foreach (DataRow row in ds.Tables["dtCompanyLogo"].Rows)
                    {
                        // A DBNull photograph becomes an empty string here and is skipped; the
                        // cast below expects the column to hold a byte array.
                        if (string.IsNullOrEmpty(row["PHOTOGRAPH"].ToString().Trim()) == false)
                        {
                            bytes = (byte[])row["PHOTOGRAPH"];

                            try
                            {
                                // WriteAllBytes replaces an existing file of the same name, so
                                // running the export again overwrites earlier logos. Company code
                                // "C01" gives C:\CompanyLogo\C01.jpg.
                                File.WriteAllBytes("C:\\CompanyLogo\\" + row["CompanyCode"].ToString().Trim() + ".jpg", bytes);
                            }
                            catch (Exception ex)
                            {
                                // The first failed write ends the handler. Files already written
                                // stay on disk, and the success message is not shown.
                                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
                                return;
                            }                          
                        }
                    }
                }

                // This message also appears when the table has no rows or every photograph is
                // empty, because nothing above counts the files written.
                MsgBoxPayroll(Page, MessageIcon.Success, "Company Logo extract successfully under c:\\CompanyLogo");
            }
        }

        /// <summary>
        /// Resets the display options for the chosen paper size. A4 ticks category, NRIC and
        /// occupation, enables chkCurS and disables btnPrintPayslip. Other sizes clear those boxes,
        /// lock the logo position and enable btnPrintPayslip.
        /// </summary>
        protected void ddlSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlSize.SelectedValue != "A4")
            {
                chkApprovedReceivedBy.Checked = false;
                chkApprovedReceivedBy.Visible = false;
                chkPrintSection.Checked = false;
                chkPrintSection.Visible = true;
                chkPrintSortBy.Text = "Print Sort By 1st";
                chkCat.Checked = false;
                chkNRIC.Checked = false;
                chkMaskNRIC.Checked = false;
                chkOcu.Checked = false;
                btnPrintPayslip.Enabled = true;
                chkCurS.Enabled = false;
                ddlLogoPos.Enabled = false;
                // For this customization the sick-leave box is cleared and locked on the smaller
                // sizes, so GetValue adds no SICK code to LeaveCode.
                if (EPayrollSession.Customize_Company == "WH")
                {
                    chkSick.Checked = false;
                    chkSick.Enabled = false;
                }
            }
            else
            {
                chkApprovedReceivedBy.Checked = false;
                chkApprovedReceivedBy.Visible = true;
                chkPrintSection.Checked = false;
                chkPrintSection.Visible = false;
                chkPrintSortBy.Text = "Print Sort By 1st & 2nd";
                chkCat.Checked = true;
                chkNRIC.Checked = true;
                chkMaskNRIC.Checked = false;
                chkOcu.Checked = true;
                btnPrintPayslip.Enabled = false;
                chkCurS.Enabled = true;

                // On A4 with the address shown, the logo position is locked to "R".
                // showAddress_SelectedIndexChanged applies the same rule for enabling it.
                if (chkAddress.Checked)
                {
                    ddlLogoPos.Enabled = false;
                    ddlLogoPos.SelectedValue = "R";
                }
                else
                    ddlLogoPos.Enabled = true;

                if (EPayrollSession.Customize_Company == "WH")
                    chkSick.Enabled = true;
            }
        }



        #region
        private void BindCompany()
        {
        }

        /// <summary>
        /// Lists the logged payslip API calls for the current period, and rewrites each stored JSON
        /// ARGUMENT into the text produced by ConvertToFormattedString.
        /// </summary>
        private void BindApiStatus()
        {
            base.OpenDB();
            var _WebAPIStatusDAL = new WebAPIStatusDAL(DbConn);
            // periodObj.Value selects the period, and the query runs on the connection opened just
            // above.
            var dt = _WebAPIStatusDAL.LoadByApiNameAndPeriod("Payslip", periodObj.Value, DbConn);
            foreach (DataRow row in dt.Rows)
            {
                var argument = row["ARGUMENT"].ToString().Trim();
                var model = JsonConvert.DeserializeObject<EVVIRIOPayslipAPIRequest>(argument);
                // Every ARGUMENT is expected to hold a serialized EVVIRIOPayslipAPIRequest.
                row["ARGUMENT"] = model.ConvertToFormattedString();
            }
            // AcceptChanges turns the rewritten ARGUMENT values into the rows' current, unmodified
            // state before binding.
            dt.AcceptChanges();
            // The table is already in memory, so the connection can be closed before the grid
            // binds.
            base.CloseDB();

            gvApiStatus.DataSource = dt;
            gvApiStatus.DataBind();
        }

        /// <summary>
        /// Fills both employee lists from one shared table returned by the service, so From and To
        /// offer the same items.
        /// </summary>
        private void BindEmployee()
        {
            empServBAL = new EmpServService.EmpServBALClient();
            DataTable dt = new DataTable();
            IList<EmpNoAndEmpName> lst = new List<EmpNoAndEmpName>();
            lst = empServBAL.LoadEmployeeForDropdownList(query, accesstoken);
            dt = lst.ToTable();

            if (dt.Rows.Count > 0)
            {

                DataColumn colEmpName = dt.Columns.Add("DESC_CODE");

                if (EPayrollSession.EmployeeDisplaySequence == "1")
                {
                    // DESC_CODE is a computed column. With "001" in the first column and "Ann" in
                    // the second, sequence "1" shows "Ann [001]", sequence "2" shows "Ann", and
                    // any other value shows "001 [Ann]".
                    colEmpName.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";

                }
                else if (EPayrollSession.EmployeeDisplaySequence == "2")
                {
                    colEmpName.Expression = dt.Columns[1].ColumnName;

                }
                else
                {
                    colEmpName.Expression = dt.Columns[0].ColumnName + "+' ['+" + dt.Columns[1].ColumnName + "+']'";

                }


                // Sorting the DefaultView on the first column orders both lists, because binding a
                // DataTable uses its default view.
                dt.DefaultView.Sort = dt.Columns[0].ColumnName + " ASC";

                ddlFromEmployee.DataSource = dt;
                ddlFromEmployee.DataTextField = "DESC_CODE";
                ddlFromEmployee.DataValueField = "NO";
                ddlFromEmployee.DataBind();

                ddlToEmployee.DataSource = dt;
                ddlToEmployee.DataTextField = "DESC_CODE";
                ddlToEmployee.DataValueField = "NO";
                ddlToEmployee.DataBind();
            }
            else
            {
                // With no employees, each list gets a single blank item so that neither is empty.
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }


            // Selecting the first and last items makes the default range cover every employee. On
            // the empty path, both lists point at their blank item.
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }

            // The count is taken from the From list, which holds one item per row after binding.
            if (dt.Rows.Count > 0)
                lblempCount.Text = ": " + ddlFromEmployee.Items.Count.ToString();
            else
                lblempCount.Text = ": " + "0";

        }

        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Shows or hides both address panels. As in ddlSize_SelectedIndexChanged, the logo
        /// position can be chosen only on A4 without the address.
        /// </summary>
        protected void showAddress_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (chkAddress.Checked == false)
            {
                PayslipAddress1.Style.Add("display", "none");
                PayslipAddress2.Style.Add("display", "none");
                ddlLogoPos.Enabled = ddlSize.SelectedValue != "A4" ? false : true;

            }
            else
            {
                PayslipAddress1.Style.Add("display", "compact");
                PayslipAddress2.Style.Add("display", "compact");
                ddlLogoPos.Enabled = false;
            }
        }

        /// <summary>
        /// Builds the cycle list for cycleObj.sCycle. It starts with the selected cycle, then adds
        /// each ticked bonus/special and weekly value, joined with "','". Cycle "E" with "S" and
        /// "1" ticked gives "E','S','1".
        /// </summary>
        private string GetCycle()
        {
            string ret = string.Empty;

            ret = rdoCycle.SelectedValue;
            for (int i = 0; i < chkBonusSpecial.Items.Count; i++)
            {
                if (chkBonusSpecial.Items[i].Selected)
                {
                    ret += "','" + chkBonusSpecial.Items[i].Value.ToString();
                }
            }

            for (int i = 0; i < chkWeekly.Items.Count; i++)
            {
                if (chkWeekly.Items[i].Selected)
                {
                    ret += "','" + chkWeekly.Items[i].Value.ToString();
                }
            }

            // Cycle "F" discards the string built above and uses the fixed nine-code list,
            // whatever boxes are ticked.
            if (rdoCycle.SelectedValue == "F")
            {
                ret = "E','M','S','B','1','2','3','4','5";
            }
            return ret;
        }

        /// <summary>
        /// Collects every report setting from the page controls, the session and setup parameters
        /// into a new ReportUtility and a new Cycle, so no value from an earlier call carries over.
        /// </summary>
        private void GetValue()
        {

            reportUtil = new ReportUtility();
            cycleObj = new Cycle();

            query.WQuery = ReportEngine.HideWage();


            reportUtil.Country = EPayrollSession.Country;
            reportUtil.Company = EPayrollSession.sCompanyCode;
            reportUtil.UserID = EPayrollSession.sUserId;
            // The commas in the range from the two employee lists are replaced with "','", so
            // "A,B" becomes "A','B". This is the same quoted-list form used for cycles.
            reportUtil.EmpNo = EMSGlobal.SetFromTo_SP_Para(ddlFromEmployee, ddlToEmployee).Replace(",", "','");
            reportUtil.DECIMAL = "2";
            // Status is the string "true" only when the CompanyLogoPayslip app setting is exactly
            // "1"; otherwise it is "false".
            reportUtil.Status = (ConfigurationManager.AppSettings["CompanyLogoPayslip"] == "1" ? "true" : "false");
            reportUtil.METHOD = EPayrollSession.manual_input_payperiod == "1" ? 1 : 0;
            reportUtil.PrintYTDAmt = chkYTD.Checked;
            reportUtil.PrintGlobalMessage = rdoMessage.SelectedValue == "Global" ? "TRUE" : "FALSE";
            reportUtil.PrintCPFType = chkCPFTYPE.Checked;
            reportUtil.PrintZeroPayEmployee = chkZeroPay.Checked;
            // LeaveCode is built from the ticked boxes, with "','" between codes. Annual plus
            // child leave gives "ANNU','CHILDLVE','ECHILD", and sick alone gives "SICK". With no
            // box ticked, LeaveCode is never assigned.
            if (chkAnnu.Checked) reportUtil.LeaveCode = "ANNU";
            if (chkSick.Checked) reportUtil.LeaveCode += chkAnnu.Checked ? "','SICK" : "SICK";
            if (chkChildLeave.Checked) reportUtil.LeaveCode += chkAnnu.Checked || chkSick.Checked ? "','CHILDLVE','ECHILD" : "CHILDLVE','ECHILD";
            reportUtil.SumAllow = chkSumAllow.Checked;
            reportUtil.IncludeBenefitInKind = chkBenefit.Checked;
            reportUtil.MvcOpt = ddlMVC.SelectedValue;
            // Empty sort choices are dropped before joining: "DEPT", "" and "NAME" give
            // "DEPT,NAME", and three empty choices give "".
            reportUtil.OrderBy = string.Join(",",
                new List<string> {ddlSortBy1.SelectedValue, ddlSortBy2.SelectedValue, ddlSortBy3.SelectedValue}
                    .Where(e => !string.IsNullOrEmpty(e)));
            reportUtil.profilecode = EPayrollSession.sProfileID;
            reportUtil.FORMAT = ddlSize.SelectedValue.ToString();
            reportUtil.Condition = borned_Er;
            reportUtil.showBankName = EPayrollSession.Payslip_ShowBankName.ToString().Trim() == "1" ? "T" : "F";

            var _BaseAdapter = new Core.BaseAdapter();

            // A setup parameter chooses where the line counts come from; the comparison ignores
            // case and surrounding spaces.
            if (_BaseAdapter.LoadSetupParam("PayslipVersion", "ePayroll").ToString().Trim().ToLower() == "flexcel")
            {
                // In this branch an unknown paper size, or a country other than the two listed,
                // throws an exception, so nothing after it runs.
                var size = FlexcelUtility.ReportSize.A4;
                switch (ddlSize.SelectedValue.ToString())
                {
                    case "A4":
                        size = FlexcelUtility.ReportSize.A4;
                        break;
                    case "5.5":
                        size = FlexcelUtility.ReportSize.FivePointFiveInch;
                        break;
                    case "4.0":
                        size = FlexcelUtility.ReportSize.FourInch;
                        break;
                    default:
                        throw new Exception("Report size is not define under A4, 5.5\" or 4.0\"");
                }

                FlexcelUtility.Country country;
                switch (EPayrollSession.Country)
                {
                    case "SINGAPORE":
                        country = FlexcelUtility.Country.Singapore;
                        break;
                    case "INDONESIA":
                        country = FlexcelUtility.Country.Indonesia;
                        break;
                    default:
                        throw new Exception(EPayrollSession.Country + "is not available.");
                }

                // GetNoOfLine works out the count from country, size and customization. The
                // reimbursement line count is set here for one customization only.
                reportUtil.noOfLine = PayslipModal.GetNoOfLine(country, size, EPayrollSession.Customize_Company).ToString();
                switch (EPayrollSession.Customize_Company)
                {
                    case "ZENNETOR":
                        reportUtil.noOfLineReimbursement = PayslipZENNETOR.NoOfLineReimbursement.ToString();
                        break;
                }
            }
            else
            {
                // Legacy line counts: A4 gives 15, or 7 or 12 for two customizations, plus 7
                // reimbursement lines. Size 5.5 gives 10 and 4.0 gives 8. An unknown size leaves
                // noOfLine unset instead of throwing.
                switch (ddlSize.SelectedValue.ToString())
                {
                    case "A4":
                        switch (EPayrollSession.Customize_Company)
                        {
                            case "ZENNETOR":
                                reportUtil.noOfLine = "7";
                                break;
                            case "ZALSAZO":
                                reportUtil.noOfLine = "12";
                                break;
                            default:
                                reportUtil.noOfLine = "15";
                                break;
                        }
                        reportUtil.noOfLineReimbursement = "7";
                        break;
                    case "5.5":

                        reportUtil.noOfLine = "10";

                        break;
                    case "4.0":

                        reportUtil.noOfLine = "8";

                        break;
                    default:

                        break;
                }
            }

            // The Cycle object gets the full list from GetCycle, while EPayCycle below holds a
            // single code.
            cycleObj.sCycle = GetCycle();

            string strCycle = "";

            // E, F and the combined "E','M" all map to "E"; other choices such as M, S or B pass
            // through unchanged. Cycle.Name is "MID" only for M.
            if (rdoCycle.SelectedValue == "E" || rdoCycle.SelectedValue == "F")
            {
                strCycle = "E";
            }
            else if (rdoCycle.SelectedValue == "E','M")
            {
                strCycle = "E";
            }
            else
            {
                strCycle = rdoCycle.SelectedValue;
            }

            reportUtil.EPayCycle = strCycle;
            cycleObj.Name = rdoCycle.SelectedValue == "M" ? "MID" : "END";
            reportUtil.MELRETRALeaveEnhancement = EPayrollSession.payslip_ffleave == "1";

            // ZENREMEX never sets isMidMth_Adv, because its mid-month control is hidden by
            // rdoCycle_SelectedIndexChanged.
            if (EPayrollSession.Customize_Company != "ZENREMEX")
                reportUtil.isMidMth_Adv = chkMidMth_Adv.Checked ? "T" : "F";

            // With manual pay periods, the text boxes are parsed using the current culture, and
            // empty or unreadable text throws a FormatException. Otherwise both dates are today.
            if (EPayrollSession.manual_input_payperiod == "1")
            {
                reportUtil.startDate = Convert.ToDateTime(txtPayFrom.Text);
                reportUtil.endDate = Convert.ToDateTime(txtPayTo.Text);
            }
            else
            {
                reportUtil.startDate = DateTime.Today;
                reportUtil.endDate = DateTime.Today;
            }


            // Checks whether the PPARA_LV table exists and holds data, using the connection opened
            // here.
            var dicPara = new Dictionary<string, string> { { "PPARA_LV", "PPARA_LV" } };
            string strNotExistsTableName = string.Empty;
            base.OpenDB();
            bool isPparaExist = ReportEngine.AreTableAndDataExists(dicPara, ref strNotExistsTableName, ref DbConn);
            // bool.ToString gives "True" or "False", so the upper-case comparison yields "T" or
            // "F".
            string strIsPparaExist = isPparaExist.ToString().Trim();
            reportUtil.ISPPARA_LV = ((strIsPparaExist.ToUpper().Trim() == "TRUE") ? "T" : "F"); // leave code is based on leave balance position record

            reportUtil.CpfOption = ddlCpfOption.SelectedValue;
            // isGenerateEPayslip is set only when this setup parameter is "1" and isGenerateClick
            // is true; otherwise it keeps the new object's default.
            if (_BaseAdapter.LoadSetupParam("EXCLUDE_EMPLOYEE_EPAYSLIP", "ePayroll").ToString().Trim().ToLower() == "1" && isGenerateClick)
            {
                reportUtil.isGenerateEPayslip = true;
            }

            // SetCookie runs only after every field has been assigned.
            SetCookie();
        }

        /// <summary>
        /// Builds the same ReportUtility settings as GetValue, but writes Name into the Cycle
        /// passed in, which hides the cycleObj field. It neither creates a Cycle nor sets sCycle,
        /// so the caller's cycle list is kept.
        /// </summary>
        private void GetValueFullMonth(Cycle cycleObj)
        {
            reportUtil = new ReportUtility();

            query.WQuery = ReportEngine.HideWage();


            reportUtil.Country = EPayrollSession.Country;
            reportUtil.Company = EPayrollSession.sCompanyCode;
            reportUtil.UserID = EPayrollSession.sUserId;
            reportUtil.EmpNo = EMSGlobal.SetFromTo_SP_Para(ddlFromEmployee, ddlToEmployee).Replace(",", "','");
            reportUtil.DECIMAL = "2";
            reportUtil.Status = (ConfigurationManager.AppSettings["CompanyLogoPayslip"] == "1" ? "true" : "false");
            reportUtil.METHOD = EPayrollSession.manual_input_payperiod == "1" ? 1 : 0;
            reportUtil.PrintYTDAmt = chkYTD.Checked;
            reportUtil.PrintGlobalMessage = rdoMessage.SelectedValue == "Global" ? "TRUE" : "FALSE";
            reportUtil.PrintCPFType = chkCPFTYPE.Checked;
            reportUtil.PrintZeroPayEmployee = chkZeroPay.Checked;
            if (chkAnnu.Checked) reportUtil.LeaveCode = "ANNU";
            if (chkSick.Checked) reportUtil.LeaveCode += chkAnnu.Checked ? "','SICK" : "SICK";
            if (chkChildLeave.Checked) reportUtil.LeaveCode += chkAnnu.Checked || chkSick.Checked ? "','CHILDLVE','ECHILD" : "CHILDLVE','ECHILD";
            reportUtil.SumAllow = chkSumAllow.Checked;
            reportUtil.IncludeBenefitInKind = chkBenefit.Checked;
            reportUtil.MvcOpt = ddlMVC.SelectedValue;
            reportUtil.OrderBy = string.Join(",",
                new List<string> {ddlSortBy1.SelectedValue, ddlSortBy2.SelectedValue, ddlSortBy3.SelectedValue}
                    .Where(e => !string.IsNullOrEmpty(e)));
            reportUtil.profilecode = EPayrollSession.sProfileID;
            reportUtil.FORMAT = ddlSize.SelectedValue.ToString();
            reportUtil.Condition = borned_Er;
            reportUtil.showBankName = EPayrollSession.Payslip_ShowBankName.ToString().Trim() == "1" ? "T" : "F";

            var _BaseAdapter = new Core.BaseAdapter();

            // The same line-count rules as in GetValue apply: an unknown size or country throws
            // here.
            if (_BaseAdapter.LoadSetupParam("PayslipVersion", "ePayroll").ToString().Trim().ToLower() == "flexcel")
            {
                var size = FlexcelUtility.ReportSize.A4;
                switch (ddlSize.SelectedValue.ToString())
                {
                    case "A4":
                        size = FlexcelUtility.ReportSize.A4;
                        break;
                    case "5.5":
                        size = FlexcelUtility.ReportSize.FivePointFiveInch;
                        break;
                    case "4.0":
                        size = FlexcelUtility.ReportSize.FourInch;
                        break;
                    default:
                        throw new Exception("Report size is not define under A4, 5.5\" or 4.0\"");
                }

                FlexcelUtility.Country country;
                switch (EPayrollSession.Country)
                {
                    case "SINGAPORE":
                        country = FlexcelUtility.Country.Singapore;
                        break;
                    case "INDONESIA":
                        country = FlexcelUtility.Country.Indonesia;
                        break;
                    default:
                        throw new Exception(EPayrollSession.Country + "is not available.");
                }

                reportUtil.noOfLine = PayslipModal.GetNoOfLine(country, size, EPayrollSession.Customize_Company).ToString();
                switch (EPayrollSession.Customize_Company)
                {
                    case "ZENNETOR":
                        reportUtil.noOfLineReimbursement = PayslipZENNETOR.NoOfLineReimbursement.ToString();
                        break;
                }
            }
            else
            {
                // As in GetValue, an unknown size in the legacy branch leaves noOfLine unset.
                switch (ddlSize.SelectedValue.ToString())
                {
                    case "A4":
                        switch (EPayrollSession.Customize_Company)
                        {
                            case "ZENNETOR":
                                reportUtil.noOfLine = "7";
                                break;
                            case "ZALSAZO":
                                reportUtil.noOfLine = "12";
                                break;
                            default:
                                reportUtil.noOfLine = "15";
                                break;
                        }
                        reportUtil.noOfLineReimbursement = "7";
                        break;
                    case "5.5":

                        reportUtil.noOfLine = "10";

                        break;
                    case "4.0":

                        reportUtil.noOfLine = "8";

                        break;
                    default:

                        break;
                }
            }

            // The same mapping as in GetValue: E, F and "E','M" become "E", and every other choice
            // passes through.
            string strCycle = "";

            if (rdoCycle.SelectedValue == "E" || rdoCycle.SelectedValue == "F")
            {
                strCycle = "E";
            }
            else if (rdoCycle.SelectedValue == "E','M")
            {
                strCycle = "E";
            }
            else
            {
                strCycle = rdoCycle.SelectedValue;
            }

            reportUtil.EPayCycle = strCycle;
            cycleObj.Name = rdoCycle.SelectedValue == "M" ? "MID" : "END";
            reportUtil.MELRETRALeaveEnhancement = EPayrollSession.payslip_ffleave == "1";
            // As in GetValue, the hidden advance box of that customization is not read.
            if (EPayrollSession.Customize_Company != "ZENREMEX") reportUtil.isMidMth_Adv = chkMidMth_Adv.Checked ? "T" : "F";

            // The same date rule as in GetValue: parsed from the text boxes for manual periods,
            // otherwise today for both dates.
            if (EPayrollSession.manual_input_payperiod == "1")
            {
                reportUtil.startDate = Convert.ToDateTime(txtPayFrom.Text);
                reportUtil.endDate = Convert.ToDateTime(txtPayTo.Text);
            }
            else
            {
                reportUtil.startDate = DateTime.Today;
                reportUtil.endDate = DateTime.Today;
            }


            var dicPara = new Dictionary<string, string> { { "PPARA_LV", "PPARA_LV" } };
            string strNotExistsTableName = string.Empty;
            // Opens the connection that the PPARA_LV existence check below uses.
            base.OpenDB();
            bool isPparaExist = ReportEngine.AreTableAndDataExists(dicPara, ref strNotExistsTableName, ref DbConn);
            string strIsPparaExist = isPparaExist.ToString().Trim();
            reportUtil.ISPPARA_LV = ((strIsPparaExist.ToUpper().Trim() == "TRUE") ? "T" : "F"); // leave code is based on leave balance position record

            reportUtil.CpfOption = ddlCpfOption.SelectedValue;
            // As in GetValue, e-payslip generation is flagged only when the setup parameter is "1"
            // and isGenerateClick is true.
            if (_BaseAdapter.LoadSetupParam("EXCLUDE_EMPLOYEE_EPAYSLIP", "ePayroll").ToString().Trim().ToLower() == "1" && isGenerateClick)
            {
                reportUtil.isGenerateEPayslip = true;
            }
            SetCookie();
        }
        #endregion

    }
}
