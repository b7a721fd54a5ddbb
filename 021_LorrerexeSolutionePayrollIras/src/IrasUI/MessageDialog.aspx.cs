/*
 * Builds a residence value report from two parts: a fixed legend of variable names and the report
 * body text that is kept in session under "sb_residence_value". On the first load, between OpenDB
 * and CloseDB, the page fills an Excel template through FlexCel with the company name, the current
 * date and time, and the combined text, then sets the active sheet. The export button joins the
 * same two parts and streams them as a plain-text download. The company name comes from a
 * CommonClass taken from session, or from an empty instance when none is stored.
 */
using System;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Text;
using Lorrerex.WebUtil;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public class MessageDialog : EPayrollBasePage
    {
        /// <summary>
        /// Keeps this default instance unless Page_Load finds a stored parameter object, so the
        /// CompanyName field in the report may hold whatever a fresh CommonClass gives.
        /// </summary>
        CommonClass item = new CommonClass();
        string sCompanyName = string.Empty;
        /// <summary>
        /// Points at the session builder once it is loaded; the code only reads its text and never
        /// appends to it, so repeated exports do not grow the stored content.
        /// </summary>
        StringBuilder sb = new System.Text.StringBuilder();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, so the flag is cleared whenever this page
            // is hit.
            Session["success_year_off_assessment"] = null;
            // Reloaded on postbacks as well, because the export handler needs nothing beyond the
            // session values.
            if (Session["Session_IRASReportParam"] != null) item = (CommonClass)Session["Session_IRASReportParam"];

            if (!this.Page.IsPostBack)
            {
                // CreateEmptyReport catches all of its own exceptions and returns null, so control
                // always reaches CloseDB after OpenDB.
                OpenDB();
                ExcelFile ef = CreateEmptyReport();
                // Null is returned when the session body is missing or building fails, hence the
                // check.
                if (ef != null) ef.ActiveSheet = 1;

                CloseDB();
            }
        }

        #region FlexCal
        private ExcelFile CreateEmptyReport()
        {
            string templateFilePath;
            XlsFile Result;

            try
            {
                Result = new XlsFile(true);
               templateFilePath = "../IrasTemplate/FormRVVlaue.xls";
               
                if (!string.IsNullOrEmpty(templateFilePath))
                {
                    // MapPath resolves the relative template path against the virtual directory of
                    // the current page.
                    Result.Open(MapPath(templateFilePath));

                    using (FlexCelReport fr = new FlexCelReport()) {
                        StringBuilder txtSQL = new StringBuilder();
                        txtSQL = SetVariables();

                        // Without stored body text the workbook is dropped silently, unlike the
                        // export button, which shows "Record not found.".
                        if (Session["sb_residence_value"] != null) {
                            sb = (StringBuilder)Session["sb_residence_value"];
                        }
                        else {
                            return null;
                        }
                        // The body goes onto the legend's own new builder, so the legend always
                        // comes first and the session builder is left as it is.
                        txtSQL.Append(sb.ToString());

                        fr.SetValue("CompanyName", item.sCompanyName);
                        fr.SetValue("Date", DateTime.Now.ToShortDateString());
                        fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                        // The whole text, legend plus body with its line breaks, goes into one
                        // template field.
                        fr.SetValue("ResidentValue", txtSQL.ToString());
                        fr.Run(Result);
                    }

                    return Result;
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception err)
            {
                // Out-of-memory failures are recognised by the type name appearing in the message
                // text, not by the exception type.
                if (err.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, err.Message);
                }
                return null;
            }
        }
        #endregion
        #region Export to Text
        private void ExportToText( StringBuilder sb )
        {
            // Clearing buffered content keeps page markup out of the downloaded file.
            Response.ClearContent();
            Response.AddHeader("Content-Disposition", "attachment;filename=ResidenceValue.txt");
            Response.ContentType = "text/plain";

            Response.Write(sb.ToString());
            // Ends the response here so nothing further from the page lifecycle is added after the
            // text.
            Response.End();
        }
        #endregion
        #region Variables
        /// <summary>
        /// Returns a new builder on each call, so callers can append to it freely; the legend
        /// closes with a rule of equals signs and a blank line, which sets the body off below it.
        /// </summary>
        private StringBuilder SetVariables()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("Residence Value Report\r\n\r\n\r\n");
            sb.Append("Variables :\r\n");
            sb.Append("  SelfWifeChildOver20\t:\tSelf/Wife/Child > 20 years old\r\n");
            sb.Append("  Child8To20\t\t:\tChildren age 8-20 years old\r\n");
            sb.Append("  Child3To7\t\t:\tChildren age 3 - 7 years old\r\n");
            sb.Append("  ChildUnder3\t\t:\tChildren < 3 years old\r\n");
            sb.Append("  Plus2%Basic\t\t:\tPlus 2% Basic Salary\r\n");
            sb.Append("  CostOfHome\t\t:\tCost of home leave passages and incidental\r\n");
            sb.Append("  InterestPayment\t:\tInterest payment made by the employer to the third party\r\n");
            sb.Append("  LifeInsurance\t\t:\tLife insurance premiums paid by employer\r\n");
            sb.Append("  FreeHoliday\t\t:\tFree or subsidised holidays including air passage, etc\r\n");
            sb.Append("  EducationExpenses\t:\tEducation expenses including tutor provided\r\n");
            sb.Append("  NonMonetaryAward\t:\tNon monetary awards for long service (excluding awards with little commercial value)\r\n");
            sb.Append("  ClubFee\t\t:\tEntrance/transfer fees and annual subscription to social or recreational clubs\r\n");
            sb.Append("  AssetGain\t\t:\tGains from assets\r\n");
            sb.Append("  VehicleCost\t\t:\tFull cost of motor vehicle given to employee\r\n");
            sb.Append("  CarBenefit\t\t:\tCar benefit\r\n");
            sb.Append("  OtherBenefit\t\t:\tOther Benefit which do not fall within the above items\r\n");
            sb.Append("--------------------------------------------------------------------------------------------------------------------\r\n");
            sb.Append("  FundPaidEmployer\t:\tContribution made by employer to any Pension/Provident Fund constituted outside Singapore\r\n");
            sb.Append("  Accrued\t\t:\tAmount accrued\r\n");
            sb.Append("  Commission\t\t:\tGross Commission\r\n");
            sb.Append("  Pension\t\t:\tPension Amount\r\n");
            sb.Append("  Gratuity\t\t:\tGratuity Amount\r\n");
            sb.Append("  Retirement\t\t:\tRetirement Amount\r\n");
            sb.Append("  Entertainment\t\t:\tEntertainment Amount\r\n");
            sb.Append("  Transport\t\t:\tTransport Allowances\r\n");
            sb.Append("  Others\t\t:\tOthers Amount\r\n");
            sb.Append("  ValueInKind\t\t:\tValue of Benefits-in-kind\r\n");
            sb.Append("  Profit\t\t:\tGains/Profits from share option\r\n");
            sb.Append("  Variance\t\t:\tExcess/Voluntary contribution to CPF by employer (less amount refund/to be refund\r\n");
            sb.Append("\r\n");
            sb.Append("====================================================================================================================\r\n\r\n");

            return sb;
        }
        #endregion

        /// <summary>
        /// Builds the same legend-plus-body text as the report path, but reports a missing session
        /// body to the user instead of returning quietly.
        /// </summary>
        protected void btnExportToText_Click(object sender, EventArgs e)
        {
            StringBuilder txtSQL = new StringBuilder();
            txtSQL = SetVariables();

            if (Session["sb_residence_value"] != null) {
                sb = (StringBuilder)Session["sb_residence_value"];
            }
            else {
                MsgBox.ErrPrompt(this.Page, "Record not found.");
                return;
            }
            txtSQL.Append(sb.ToString());
            ExportToText(txtSQL);
        }
    }
}
