/*
 * Builds payslips for a chosen employee range, pay period and cycle. It can send them as a PDF or
 * Excel download, as a direct print job, or as per-employee PDFs bulk-inserted into the TPAYSLIP
 * table. Page_Load rebuilds the query and filter labels on every request; on first load only, it
 * also fills the employee lists and restores option checkboxes from a cookie. Every output path
 * runs LoadData: GetValue copies the form into a ReportUtility and writes the cookie, the report
 * service returns the DataSet, and CheckGroupALW may stream an error log instead. The
 * "PayslipVersion" setup parameter picks FlexCel or Crystal Reports rendering, and Crystal
 * printing reuses the static rawKind paper size.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;

using CRD = CrystalDecisions.CrystalReports.Engine;
using System.Web;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.Reports.Payslip;

namespace Lorrerex.eSolution.ePayroll.Reports
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class rptPayslip_Cheers : EPayrollBasePage
    {
        #region Private Members
        /// <summary>
        /// Passed to the company and employee service calls, while accesstokenDB goes to the report
        /// service; both are fetched again on every request in Page_Load.
        /// </summary>
        private AccessToken accesstoken;
        private AccessTokenDB accesstokenDB;
        private EPayrollToken ePayrollToken;
        /// <summary>
        /// Holds the login session period; LoadPayslip_SG, ClearEPayslip and the PERIOD column of
        /// each TPAYSLIP row all read its Value.
        /// </summary>
        private Period periodObj;
        private Cycle cycleObj;
        private Company companyObj;
        /// <summary>
        /// Null until GetValue runs, and each GetValue call replaces it; AuditTrail reads its
        /// EPayCycle, so GetValue must run first.
        /// </summary>
        private ReportUtility reportUtil;
        private CompanyService.CompanyBALClient companyBAL;
        private EmpServService.EmpServBALClient empServBAL;
        private ReportService.ReportBALClient reportBAL;
        /// <summary>
        /// Built in Page_Load on every request; GetValue later adds WQuery before the query reaches
        /// the report service.
        /// </summary>
        private Query query;
        /// <summary>
        /// Each export or print creates a new ReportDocument here before calling
        /// CrystalReportSetting, which loads into whatever this field holds.
        /// </summary>
        private CRD.ReportDocument rpt;
        /// <summary>
        /// A new cookie object per page instance, so SetCookie's bonus-cycle string starts empty on
        /// each request before values are appended.
        /// </summary>
        HttpCookie mycookie = new HttpCookie("PayslipCookiesCheers");
        #endregion

        /// <summary>
        /// Static, so one value is shared by all requests in the application; 0 means no paper size
        /// has been found yet, and once set every later Crystal export reuses it whatever printer
        /// is named.
        /// </summary>
        public static int rawKind;

        /// <summary>
        /// Runs before any button handler on every request, postbacks included, so query,
        /// accesstoken and the company and query labels are always ready when a handler uses them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            accesstokenDB = GetAccessTokenDB();

            periodObj = new Period() { Value = WebUtil.LoginSession.Period };
            // XQuery is the session query followed by the HideWage filter; UQuery is built by
            // ReportEngine from the single column pair shown.
            query = new Query()
            {
                XQuery = EPayrollSession.XQuery + ReportEngine.HideWage(),

                UQuery = ReportEngine.UQuery(new Dictionary<string, string>(){
                    {  "EMPLOYEE.COMPANYCODE","EMPSERV.COMPANY" },
            }),

                Period = WebUtil.LoginSession.Period
            };




            ePayrollToken = Session["EPayrollToken"] as EPayrollToken;

            companyBAL = new CompanyService.CompanyBALClient();
            companyObj = new Company();

            companyObj.Code = EPayrollSession.sCompanyCode;
            var companyName = companyBAL.LoadNamebyCode(companyObj, accesstoken);
            // A null or empty company name shows as ": ALL".
            lblCompany.Text = String.IsNullOrEmpty(companyName) ? ": ALL" : ": " + companyName.ToString();

            // Shows ": ALL" when the query code is empty or contains "ALL"; otherwise it shows the
            // description, falling back to the code. For example, code "Q1" with an empty
            // description gives ": Q1".
            lblXQuery.Text = string.IsNullOrEmpty(ePayrollToken.QueryCode) || ePayrollToken.QueryCode.Contains("ALL") ? ": ALL" : ": " + (string.IsNullOrEmpty(ePayrollToken.QueryDescr) ? ePayrollToken.QueryCode : ePayrollToken.QueryDescr);

            // Only the first load binds the employee lists, restores the cookie options and sets
            // the cycle from the login session; on postbacks the controls keep their posted
            // values.
            if (!IsPostBack)
            {
                BindEmployee();
                retrieveCookie();
                rdoCycle.SelectedValue = WebUtil.LoginSession.Cycle.ToString().Trim();
                // Removes the first blank entry from the second sort list, so GetValue always has
                // a non-empty second sort key to use when the first sort list is blank.
                for (int i = 0; i < ddlSortBy2.Items.Count; i++)
                {
                    if (ddlSortBy2.Items[i].Value == "")
                    {
                        ddlSortBy2.Items.Remove("");
                        break;
                    }
                }
            }
            if (!EPayrollSession.IsDirectPrint)
                btnPrintPayslip.Visible = false;

            // The e-payslip controls are shown only when the session's TPayslip flag is "1".
            if (EPayrollSession.TPayslip == "1")
                Epayslip.Attributes.Add("Style", "display:block");
            else
                Epayslip.Attributes.Add("Style", "display:none");

            // Binds the two buttons to dialog popups that load the listed pages in an iframe.
            string URL = "../Utility/N_PaySlipPasswordSetting.aspx";
            JQueryDialogAppendIFrame(btnPayslipPass.ID, "PAYSLIP PASSWORD", 700, 400, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, URL, false, null);

            string URL2 = "../Reports/ViewEpayslip.aspx";
            JQueryDialogAppendIFrame(btnEmpPopup.ID, "E-PAYSLIP LISTING", 750, 400, false, false, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, URL2, false);

            // For company "LORREVEX", the rate is always printed and cannot be turned off. Non-admin
            // users also have the listed option cells hidden.
            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                chkRate.Checked = true;
                chkRate.Enabled = false;
                if(EPayrollSession.sGroupId != "ADM")
                {
                    td1.Attributes.Add("style", "display:none");
                    td2.Attributes.Add("style", "display:none");
                    td7.Attributes.Add("style", "display:none");
                    td8.Attributes.Add("style", "display:none");
                    td9.Attributes.Add("style", "display:none");
                    td12.Attributes.Add("style", "display:none");
                    td13.Attributes.Add("style", "display:none");
                } else
                {
                    td1.Attributes.Remove("style");
                    td2.Attributes.Remove("style");
                    td7.Attributes.Remove("style");
                    td8.Attributes.Remove("style");
                    td9.Attributes.Remove("style");
                    td12.Attributes.Remove("style");
                    td13.Attributes.Remove("style");
                }
            }
            // Uses the same test as btnGeneratePayslip_Click: the view-date row is shown, and a
            // view date required, only when TPayslip is "1" and getPayslipModule returns "T". This
            // means a database read on every request.
            if (EPayrollSession.TPayslip != "1" || getPayslipModule() != "T")
            {                
                trPayViewDate.Visible = false;
            }

            JqueryConfirmDialog(85);
        }



        /// <summary>
        /// Called from GetValue, so every export, print, generate or clear saves the current
        /// options to the browser for one year.
        /// </summary>
        private void SetCookie()
        {
            for (int i = 0; i < chkBonusSpecial.Items.Count; i++)
            {
                if (chkBonusSpecial.Items[i].Selected)
                {
                    // The first read returns null and null concatenates as empty. Selecting items
                    // "B" and "1" therefore builds "B_1_", with a trailing underscore.
                    NameValueCollection nvcCol = mycookie.Values;
                    string val = nvcCol["filter_chkcycle"];
                    val = val + chkBonusSpecial.Items[i].Value.ToString() + "_";
                    nvcCol["filter_chkcycle"] = val;
                }
            }
            // Booleans are stored as "True" or "False" through ToString so that retrieveCookie can
            // read them back with Convert.ToBoolean.
            mycookie.Values["filter_printHideOT"] = chkHideOT.Checked.ToString();
            mycookie.Values["filter_printFactor"] = chkRate.Checked.ToString();
            mycookie.Values["filter_sumAllow"] = chkSumAllow.Checked.ToString();
            mycookie.Values["filter_printytd"] = chkYTD.Checked.ToString();
            mycookie.Values["filter_benefit"] = chkBenefit.Checked.ToString();
            mycookie.Values["filter_printzeropayemployee"] = chkZeroPay.Checked.ToString();
            mycookie.Values["filter_printItemLine"] = chkItemLine.Checked.ToString();
            mycookie.Expires = DateTime.Now.AddYears(1);
            // The Secure flag is set only when forms authentication requires SSL and the current
            // request actually arrived over HTTPS.
            if (System.Web.Security.FormsAuthentication.RequireSSL && Request.IsSecureConnection)
            {
                mycookie.Secure = true;
            }
            Response.AppendCookie(mycookie);
        }

        /// <summary>
        /// Restores the options saved by SetCookie; it only runs on first load and does nothing
        /// when the browser sent no such cookie.
        /// </summary>
        private void retrieveCookie()
        {
            if (Request.Cookies["PayslipCookiesCheers"] != null)
            {
                if (!string.IsNullOrEmpty(Request.Cookies["PayslipCookiesCheers"].Values["filter_chkcycle"]))
                {
                    // Splitting "B_1_" gives "B", "1" and a trailing empty string; the empty entry
                    // matches only an item whose value is empty.
                    string[] empcycle = Convert.ToString(Request.Cookies["PayslipCookiesCheers"].Values["filter_chkcycle"]).Trim().Split('_');
                    // Items are only ever selected here, never cleared, so on first load the
                    // markup's own selections stay as they are.
                    for (int j = 0; j < chkBonusSpecial.Items.Count; j++)
                    {
                        foreach (string value in empcycle)
                            if (chkBonusSpecial.Items[j].Value.ToString() == value) chkBonusSpecial.Items[j].Selected = true;
                    }
                }
                // Convert.ToBoolean of a missing (null) value returns false, so an absent key
                // unchecks the box, while text other than "True" or "False" throws
                // FormatException.
                chkHideOT.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookiesCheers"].Values["filter_printHideOT"]);
                chkRate.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookiesCheers"].Values["filter_printFactor"]);
                chkSumAllow.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookiesCheers"].Values["filter_sumAllow"]);
                chkYTD.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookiesCheers"].Values["filter_printytd"]);
                chkBenefit.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookiesCheers"].Values["filter_benefit"]);
                chkZeroPay.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookiesCheers"].Values["filter_printzeropayemployee"]);
                chkItemLine.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookiesCheers"].Values["filter_printItemLine"]);
                
            }
        }

        /// <summary>
        /// Fills both employee lists from the service using the page query, then defaults the range
        /// to cover every employee.
        /// </summary>
        private void BindEmployee()
        {
            empServBAL = new EmpServService.EmpServBALClient();

            DataTable dt = new DataTable(); ;

            dt = empServBAL.LoadEmployeeForDropdownList(query, accesstoken).ToTable();
            if (dt.Rows.Count > 0)
            {
                // Adds a computed display column from the first two result columns by position.
                // With first column "A" and second "B", sequence "1" shows "B [A]", "2" shows "B",
                // and any other setting shows "A [B]".
                DataColumn dCol = dt.Columns.Add("DESC_CODE");
                if (EPayrollSession.EmployeeDisplaySequence == "1")
                    dCol.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                else if (EPayrollSession.EmployeeDisplaySequence == "2")
                    dCol.Expression = dt.Columns[1].ColumnName;
                else
                    dCol.Expression = dt.Columns[0].ColumnName + "+' ['+" + dt.Columns[1].ColumnName + "+']'";
                // The sort takes effect because binding a DataTable to a list control goes through
                // its DefaultView.
                dt.DefaultView.Sort = dt.Columns[0].ColumnName + " ASC";
                ddlFromEmployee.DataSource = dt;
                ddlFromEmployee.DataTextField = "DESC_CODE";
                // The service result must contain a "NO" column, since both lists use it as the
                // item value that GetValue later reads as the range ends.
                ddlFromEmployee.DataValueField = "NO";
                ddlFromEmployee.DataBind();

                ddlToEmployee.DataSource = dt;
                ddlToEmployee.DataTextField = "DESC_CODE";
                ddlToEmployee.DataValueField = "NO";
                ddlToEmployee.DataBind();
            }
            else
            {
                // With no employees, each list gets a single blank item, so both selected values
                // are empty strings.
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }

            // Selecting the first From item and the last To item makes the default range span the
            // whole sorted list.
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            // In the empty case the count shows 0 even though each list holds its blank item.
            if (dt.Rows.Count > 0)
                lblempCount.Text = ": " + ddlFromEmployee.Items.Count;
            else
                lblempCount.Text = ": 0";
        }

        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Joins the cycle radio value with each checked bonus/special value using "','". For
        /// example, "E" with "B" and "1" checked gives "E','B','1".
        /// </summary>
        private string GetCycle()
        {
            string strCycle = string.Empty;
            strCycle = rdoCycle.SelectedValue;
            for (int i = 0; i < chkBonusSpecial.Items.Count; i++)
            {
                if (chkBonusSpecial.Items[i].Selected)
                    strCycle = strCycle + "','" + chkBonusSpecial.Items[i].Value.ToString();
            }
            // Choosing "F" discards the checkbox selections and returns the fixed list shown.
            if (rdoCycle.SelectedValue == "F")
                strCycle = "E','M','S','B','1','2','3','4','5";

            return strCycle;
        }

        /// <summary>
        /// Copies the form into a new ReportUtility and Cycle for the report service. It ends by
        /// writing the options cookie.
        /// </summary>
        private void GetValue()
        {
            reportUtil = new ReportUtility();
            cycleObj = new Cycle();

            query.WQuery = ReportEngine.HideWage();
            reportUtil.Company = EPayrollSession.sCompanyCode;
            reportUtil.UserID = EPayrollSession.sUserId;
            reportUtil.EmpFrom = ddlFromEmployee.SelectedValue;
            reportUtil.EmpTo = ddlToEmployee.SelectedValue;
            // The From/To helper's comma-separated result has each comma replaced by "','". For
            // example, "E1,E2" becomes "E1','E2".
            reportUtil.EmpNo = EMSGlobal.SetFromTo_SP_Para(ddlFromEmployee, ddlToEmployee).Replace(",", "','");
            reportUtil.DECIMAL = "2";
            // METHOD is 1 only when the session's manual pay-period setting is "1", otherwise 0.
            reportUtil.METHOD = EPayrollSession.manual_input_payperiod == "1" ? 1 : 0;

            reportUtil.PrintYTDAmt = chkYTD.Checked;
            reportUtil.PrintZeroPayEmployee = chkZeroPay.Checked;
            reportUtil.SumAllow = chkSumAllow.Checked;
            reportUtil.IncludeBenefitInKind = chkBenefit.Checked;
            // With the first sort list blank the order is the second key alone; otherwise both are
            // joined. For example, "A" and "X" give "A,X", while "" and "X" give "X".
            reportUtil.OrderBy = (ddlSortBy1.SelectedValue == "") ? ddlSortBy2.SelectedValue : ddlSortBy1.SelectedValue + "," + ddlSortBy2.SelectedValue;

            reportUtil.profilecode = EPayrollSession.sProfileID;
            reportUtil.Condition = EPayrollSession.CasualLabourSystem.ToString().Trim();

            Core.BaseAdapter adpt = new Core.BaseAdapter();
            // For FlexCel, the line count comes from PayslipModal for the Singapore 5.5-inch
            // layout and the session's customised company. Otherwise it is the fixed "17".
            reportUtil.noOfLine = adpt.LoadSetupParam("PayslipVersion", "ePayroll").ToString().Trim().ToLower() == "flexcel" ? PayslipModal.GetNoOfLine(FlexcelUtility.Country.Singapore, FlexcelUtility.ReportSize.FivePointFiveInch, EPayrollSession.Customize_Company).ToString() : "17";


            cycleObj.sCycle = GetCycle();
            string cycleCode = "";
            // "E", "F" and "E,M" map to "E", while "M", "S" and "B" map to themselves, and any
            // other value falls back to "E". The result becomes EPayCycle, which is written to
            // TPAYSLIP's CYCLE column and to the audit row.
            if (rdoCycle.SelectedValue == "E" || rdoCycle.SelectedValue == "F" || rdoCycle.SelectedValue == "E,M")
                cycleCode = "E";
            else if (rdoCycle.SelectedValue == "M")
                cycleCode = "M";
            else if (rdoCycle.SelectedValue == "S")
                cycleCode = "S";
            else if (rdoCycle.SelectedValue == "B")
                cycleCode = "B";
            else
                cycleCode = "E";

            reportUtil.EPayCycle = cycleCode;
            // Only "M" gives the name "MID"; every other cycle, "F" and "S" included, gives "END".
            cycleObj.Name = rdoCycle.SelectedValue == "M" ? "MID" : "END";

            // True only when the session's payslip_ffleave setting is "1".
            reportUtil.TRICORLeaveEnhancement = (EPayrollSession.payslip_ffleave == "1" ? 1 : 0) == 1;
            reportUtil.startDate = DateTime.Today;
            reportUtil.endDate = DateTime.Today;
            // The cookie is written last, after every control has been read.
            SetCookie();
        }

        /// <summary>
        /// Needs rpt to already hold a new ReportDocument. It loads the .rpt file mapped beside
        /// this page, binds the DataSet, and sets the pay date, flags, orientation, printer and
        /// paper size.
        /// </summary>
        private void CrystalReportSetting(DataSet ds)
        {
            // Convert.ToDateTime parses the pay date under the server culture and throws
            // FormatException on unreadable text. Callers only check that the box is non-empty.
            // The date is printed as two-digit day, two-digit month and four-digit year joined by
            // dashes.
            rpt.Load(HttpContext.Current.Server.MapPath(@"Payslip_Cheers.rpt"));
            rpt.SetDataSource(ds);
            ((CRD.TextObject)rpt.ReportDefinition.Sections["Section2"].ReportObjects["lblPayDate"]).Text = Convert.ToDateTime(txtPayDate.Text).ToString("dd-MM-yyyy");

            // Each flag goes to the report as the string "TRUE" or "FALSE", not as a boolean.
            rpt.SetParameterValue("PrintYTD", chkYTD.Checked.ToString().ToUpper());
            rpt.SetParameterValue("PrintRate", chkRate.Checked.ToString().ToUpper());
            rpt.SetParameterValue("HideOT", chkHideOT.Checked.ToString().ToUpper());

            rpt.PrintOptions.PaperOrientation = CrystalDecisions.Shared.PaperOrientation.Portrait;

            // The PrintDocument is used only to reach printer settings and paper sizes, and is
            // disposed when the block ends.
            using (System.Drawing.Printing.PrintDocument pdoc = new System.Drawing.Printing.PrintDocument())
            {
                // A blank printer name in the session token is replaced by the literal
                // "Default_Printer".
                rpt.PrintOptions.PrinterName = ((EPayrollToken)Session["EpayrollToken"]).sPrinterName.Trim() == ""
                    ? "Default_Printer" : ((EPayrollToken)Session["EpayrollToken"]).sPrinterName.Trim();
                // Mono throws on a printer that is not installed, where .NET's has no paper sizes
                bool installed = System.Drawing.Printing.PrinterSettings.InstalledPrinters.Cast<string>().Contains(rpt.PrintOptions.PrinterName);
                // When the named printer is not installed, pdoc keeps the default printer, and the
                // installed test in the loop below skips the paper search entirely.
                if (installed) pdoc.PrinterSettings.PrinterName = rpt.PrintOptions.PrinterName;

                // The search runs only while rawKind is still 0. It compares upper-cased paper
                // names with "PAYSLIP_6", so the match ignores case. If no paper matches, rawKind
                // stays 0, the report's paper size is left unchanged, and the next export searches
                // again.
                if (rawKind == 0)
                {
                    for (int p = 0; installed && p <= pdoc.PrinterSettings.PaperSizes.Count - 1; p++)
                    {
                        if (pdoc.PrinterSettings.PaperSizes[p].PaperName.ToString().ToUpper() == "PAYSLIP_6")
                        {
                            pdoc.PrinterSettings.DefaultPageSettings.Margins.Top = 0;
                            pdoc.PrinterSettings.DefaultPageSettings.Margins.Bottom = 0;

                            // Reads the numeric paper kind from PaperSize's non-public "kind"
                            // field through reflection, stores it in the shared rawKind, and casts
                            // it straight to the Crystal paper-size enum.
                            rawKind = (int)Convert.ToInt32(pdoc.PrinterSettings.PaperSizes[p].GetType().GetField("kind", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(pdoc.PrinterSettings.PaperSizes[p]));
                            rpt.PrintOptions.PaperSize = (CrystalDecisions.Shared.PaperSize)rawKind;
                            break;
                        }
                    }
                }
                else
                {
                    pdoc.PrinterSettings.DefaultPageSettings.Margins.Top = 0;
                    pdoc.PrinterSettings.DefaultPageSettings.Margins.Bottom = 0;

                    rpt.PrintOptions.PaperSize = (CrystalDecisions.Shared.PaperSize)rawKind;
                }
            }
        }

        /// <summary>
        /// Runs GetValue and then the report service. Because reportUtil is passed by ref, the
        /// service may replace it, and ExportPayslip later reads its Remarks. CheckGroupALW can end
        /// the response here when the data carries error rows.
        /// </summary>
        private DataSet LoadData()
        {
            GetValue();

            reportBAL = new ReportService.ReportBALClient();
            DataSet ds = reportBAL.LoadPayslip_SG(ref reportUtil, periodObj, cycleObj, query, accesstokenDB);

            CheckGroupALW(ds);
            return ds;
        }

        /// <summary>
        /// FlexCel output: "PDF" renders the first sheet to PDF, and any other format string saves
        /// the workbook as Xlsx. When GenerateReport returns null, nothing is sent and no message
        /// is shown.
        /// </summary>
        private void ExportPayslipFlexcel(string reportFormat)
        {
            DataSet ds = LoadData();
            if (ds.Tables["dtEmployee"].Rows.Count > 0)
            {
                var payslip = new PayslipCHEERS(ds, txtPayDate.Text.ToDateTime());
                payslip.PrintYearly = chkYTD.Checked;
                payslip.PrintLine = chkItemLine.Checked;
                payslip.PrintRate = chkRate.Checked;
                payslip.HideOT = chkHideOT.Checked;
                var file = payslip.GenerateReport(); // ExcelFile
                if (file != null)
                {
                    using (var ms = new MemoryStream())
                    {
                        switch (reportFormat)
                        {
                            case "PDF":
                                using (var pdf = new FlexCel.Render.FlexCelPdfExport())
                                {
                                    pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                                    // FlexCel sheet indexes start at 1, so this makes ExportSheet
                                    // render the first sheet.
                                    file.ActiveSheet = 1;
                                    pdf.Workbook = file;
                                    pdf.BeginExport(ms);
                                    pdf.ExportSheet();
                                    pdf.EndExport();
                                    ms.Position = 0; // IMPORTANT to do!!!! 
                                    Response.Clear();
                                    // Echoes the hidden TokenValue field in a "fileDownloadToken"
                                    // cookie on the file response.
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    // The download is named Payslip_<month>_<year>.pdf from the
                                    // login session's month and year.
                                    Response.AddHeader("Content-Disposition", "attachment; filename=Payslip_" + WebUtil.LoginSession.Month + "_" + WebUtil.LoginSession.Year + ".pdf");
                                    Response.AddHeader("Content-Length", ms.Length.ToString());
                                    Response.ContentEncoding = Encoding.UTF8;
                                    Response.ContentType = "application/pdf";
                                    Response.BinaryWrite(ms.ToArray());
                                    Response.Flush();
                                    // Response.End stops the request here, so nothing after the
                                    // switch runs on this path.
                                    Response.End();
                                }
                                break;
                            default:
                                // Row heights are autofitted across the whole workbook before
                                // saving, so the Xlsx rows match their contents.
                                file.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                file.Save(ms, FlexCel.Core.TFileFormats.Xlsx);
                                ms.Position = 0; // IMPORTANT to do!!!! 
                                Response.Clear();
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", "attachment; filename=Payslip_" + WebUtil.LoginSession.Month + "_" + WebUtil.LoginSession.Year + ".xlsx");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                Response.End();
                                break;
                        }
                    }
                }
            }
            else
            {
                // The empty-data message names zero-pay employees only when that option was
                // checked.
                if (chkZeroPay.Checked)
                    MsgBoxPayroll(Page, MessageIcon.Info, "No data generated for zero pay employee.");
                else
                    MsgBoxPayroll(Page, MessageIcon.Info, "No data generated.");
            }
        }

        /// <summary>
        /// Crystal output: builds the report from the full DataSet and streams it to the browser as
        /// a PDF attachment named after the viewer title, month and year.
        /// </summary>
        private void ExportPayslip()
        {
            DataSet ds = LoadData();

            if (ds.Tables["dtEmployee"].Rows.Count > 0)
            {
                rpt = new CRD.ReportDocument();
                CrystalReportSetting(ds);

                // When item lines are off, the two line objects in the "Contents" subreport's
                // detail section are suppressed; the names must match the .rpt file.
                if (!chkItemLine.Checked)
                {
                    CRD.ReportDocument rptAllowDeduct = rpt.OpenSubreport("Contents");
                    rptAllowDeduct.ReportDefinition.Sections["DetailSection1"].ReportObjects["lineAllow"].ObjectFormat.EnableSuppress = true;
                    rptAllowDeduct.ReportDefinition.Sections["DetailSection1"].ReportObjects["lineDeduct"].ObjectFormat.EnableSuppress= true;
                }

                CrystalViewerParam param = new CrystalViewerParam();
                param.rptData = rpt;
                param.rptViewerTitle = "Payslip";

                Title = param.rptViewerTitle;

                CRD.ReportDocument Doc = new CRD.ReportDocument();
                try
                {
                    Doc = param.rptData;
                    string strFileName = param.rptViewerTitle.Replace(" ", "_") + "_" + WebUtil.LoginSession.Month + "_" + WebUtil.LoginSession.Year;

                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Doc.ExportToHttpResponse(CrystalDecisions.Shared.ExportFormatType.PortableDocFormat, Response, true, strFileName);
                    Response.End();
                }
                catch (Exception ex)
                {
                    // Any Remarks set on reportUtil by the service take priority over the
                    // exception text.
                    if (reportUtil.Remarks != "")
                        MsgBoxPayroll(Page, MessageIcon.Error, reportUtil.Remarks);
                    else
                        if (ex.Message == "Missing parameter values.")
                    {
                        string miss = string.Empty;
                        for (int i = 0; i < Doc.ParameterFields.Count; i++)
                        {
                            if (!Doc.ParameterFields[i].HasCurrentValue)
                                miss = miss += Doc.ParameterFields[i].ParameterFieldName + ",";
                        }

                        MsgBoxPayroll(Page, MessageIcon.Error, ex.Message + "in" + miss);
                    }
                    else
                        MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
                }
                // Runs after both success and failure, releasing the Crystal document and clearing
                // the field.
                rpt.Close();
                rpt.Dispose();
                rpt = null;
                GC.Collect();
            }
            else
            {
                if (chkZeroPay.Checked)
                    MsgBoxPayroll(Page, MessageIcon.Info, "No data generated for zero pay employee.");
                else
                    MsgBoxPayroll(Page, MessageIcon.Info, "No data generated.");
            }
        }

        /// <summary>
        /// Renders one employee's payslip to PDF bytes, or returns null when nothing is rendered or
        /// Crystal export fails. It first builds a DataSet holding only that employee's rows from
        /// the four named tables.
        /// </summary>
        private byte[] getByte(string EmpNo, DataSet ds)
        {
            byte[] bytes = null;

            DataSet dsRpt = new DataSet();
            // Emp table
            DataTable dtEmp = ds.Tables["dtEmployee"].Clone();
            // The employee code is placed inside single quotes in a DataTable filter expression.
            DataRow[] empRow = ds.Tables["dtEmployee"].Select("EMPCODE='" + EmpNo + "'");
            // CopyToDataTable throws InvalidOperationException when given no rows, so the employee
            // must have rows in both dtEmployee and dtMid.
            dtEmp = empRow.CopyToDataTable();
            // Mid
            DataTable dtMid = ds.Tables["dtMid"].Clone();
            DataRow[] midRow = ds.Tables["dtMid"].Select("EMPCODE='" + EmpNo + "'");
            dtMid = midRow.CopyToDataTable();
            // YTD
            DataTable dtYTD = ds.Tables["dtYTD"].Clone();
            DataTable dtEarning = ds.Tables["dtEarning"].Clone();
            DataRow[] ytdRow = ds.Tables["dtYTD"].Select("EMPCODE='" + EmpNo + "'");
            DataRow[] Earnings = ds.Tables["dtEarning"].Select("EMPCODE='" + EmpNo + "'");
            // dtYTD and dtEarning are guarded, so an employee without YTD or earning rows gets the
            // empty clone, which keeps the schema the report expects.
            if (ytdRow.Any())
            {
                dtYTD = ytdRow.CopyToDataTable();
            }
            if (Earnings.Any())
            {
                dtEarning = Earnings.CopyToDataTable();
            }
            dsRpt.Tables.Add(dtEmp);
            dsRpt.Tables.Add(dtMid);
            dsRpt.Tables.Add(dtYTD);
            dsRpt.Tables.Add(dtEarning);
            // Names the tables to match the full set, since the report binds to tables by these
            // names.
            dsRpt.Tables[0].TableName = "dtEmployee";
            dsRpt.Tables[1].TableName = "dtMid";
            dsRpt.Tables[2].TableName = "dtYTD";
            dsRpt.Tables[3].TableName = "dtEarning";
            // This tests the full DataSet's employee table, not the per-employee copy.
            if (ds.Tables["dtEmployee"].Rows.Count > 0)
            {
                BinaryReader br = null;
                Core.BaseAdapter adpt = new Core.BaseAdapter();
                if (adpt.LoadSetupParam("PayslipVersion", "ePayroll").ToString().Trim().ToLower() == "flexcel")
                {
                    var payslip = new PayslipCHEERS(ds, txtPayDate.Text.ToDateTime());
                    payslip.PrintYearly = chkYTD.Checked;
                    payslip.PrintLine = chkItemLine.Checked;
                    payslip.PrintRate = chkRate.Checked;
                    payslip.HideOT = chkHideOT.Checked;
                    var file = payslip.GenerateReport(); // ExcelFile
                    if (file != null)
                    {
                        using (var ms = new System.IO.MemoryStream())
                        {
                            using (var pdf = new FlexCel.Render.FlexCelPdfExport())
                            {
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                                file.ActiveSheet = 1;
                                pdf.Workbook = file;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                ms.Position = 0; // IMPORTANT to do!!!! 
                                Stream stream = ms;
                                br = new BinaryReader(stream);
                                // Reads the entire rendered PDF into the byte array that becomes
                                // the TPAYSLIP column value.
                                bytes = br.ReadBytes((int)stream.Length);
                            }
                        }
                    }
                }
                else
                {
                    rpt = new CRD.ReportDocument();
                    CrystalReportSetting(dsRpt);

                    if (!chkItemLine.Checked)
                    {
                        CRD.ReportDocument rptAllowDeduct = rpt.OpenSubreport("Contents");
                        rptAllowDeduct.ReportDefinition.Sections["DetailSection1"].ReportObjects["lineAllow"].ObjectFormat.EnableSuppress = true;
                        rptAllowDeduct.ReportDefinition.Sections["DetailSection1"].ReportObjects["lineDeduct"].ObjectFormat.EnableSuppress = true;
                    }

                    CrystalViewerParam param = new CrystalViewerParam();
                    param.rptData = rpt;

                    try
                    {
                        CRD.ReportDocument Doc = new CRD.ReportDocument();
                        Doc = param.rptData;

                        Stream stream = Doc.ExportToStream(CrystalDecisions.Shared.ExportFormatType.PortableDocFormat);
                        br = new BinaryReader(stream);
                        bytes = br.ReadBytes((int)stream.Length);
                        
                    }
                    catch (Exception ex)
                    {
                        // A Crystal failure shows the message and leaves bytes null, so the row
                        // for this employee is still inserted with no PDF.
                        MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
                    }
                    rpt.Close();
                    rpt.Dispose();
                    rpt = null;
                    GC.Collect();
                }
            }
            else
                MsgBoxPayroll(Page, MessageIcon.Info, "No data generated.");

            return bytes;
        }

        /// <summary>
        /// Clears existing e-payslips for the period and query first. It then renders one PDF per
        /// distinct employee code and bulk-inserts the rows into TPAYSLIP. GetValue runs here and
        /// again inside LoadData, so ClearEPayslip uses the first ReportUtility while rendering
        /// uses the second.
        /// </summary>
        private void GenerateEPayslip()
        {
            GetValue();
            reportBAL = new ReportService.ReportBALClient();

            bool isSaved = false;
            var status = reportBAL.ClearEPayslip(reportUtil, periodObj, query, accesstokenDB);
            DataSet ds = LoadData();
            DataTable dtPayslip = new DataTable();
            // SqlBulkCopy without column mappings matches columns by position, so this column
            // order must match TPAYSLIP. The PAYSLIP column is never filled and goes in as DBNull.
            dtPayslip.Columns.Add("EMPCODE");
            dtPayslip.Columns.Add("PERIOD");
            dtPayslip.Columns.Add("CYCLE");
            dtPayslip.Columns.Add("PAYSLIP");
            dtPayslip.Columns.Add("USERID");
            dtPayslip.Columns.Add("TPAYSLIP", typeof(byte[]));
            dtPayslip.Columns.Add("VIEW_DATE");

            try
            {
                DataView view = new DataView(ds.Tables["dtEmployee"]);
                // Distinct codes mean an employee with several employee rows still gets exactly
                // one payslip row.
                DataTable distintValues = view.ToTable(true, "EMPCODE");
                //For inserting Records into DataTable
                foreach (DataRow drow in distintValues.Rows)
                {
                    DataRow dr = dtPayslip.NewRow();
                    dr["EMPCODE"] = drow["EMPCODE"].ToString().Trim();
                    dr["PERIOD"] = periodObj.Value;
                    dr["CYCLE"] = reportUtil.EPayCycle;
                    dr["USERID"] = reportUtil.UserID;
                    dr["TPAYSLIP"] = getByte(drow["EMPCODE"].ToString().Trim(), ds);
                    dr["VIEW_DATE"] = string.IsNullOrEmpty(txtPayViewDate.Text) ? null : txtPayViewDate.Text;
                    dtPayslip.Rows.Add(dr);
                }
                if (dtPayslip.Rows.Count > 0)
                {
                    OpenDB();
                    SqlBulkCopy bulkTPaySlip = new SqlBulkCopy((SqlConnection)DbConn.dbConn);
                    // Rows are sent in batches of 10000, and a timeout of 0 lets the copy wait
                    // without limit.
                    bulkTPaySlip.BatchSize = 10000;
                    bulkTPaySlip.BulkCopyTimeout = 0;
                    bulkTPaySlip.DestinationTableName = "TPAYSLIP";
                    bulkTPaySlip.WriteToServer(dtPayslip);
                    isSaved = true;
                    CloseDB();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // The audit row is written after any successful pass, even when no rows were saved.
            AuditTrail("GENERATE", "Generating E-Payslip", "GENERATE E-PAYSLIP RUN");
            if (isSaved)
                MsgBoxPayroll(Page, MessageIcon.Success, "Generate E-Payslip Process Completed");
            else
                MsgBoxPayroll(Page, MessageIcon.Info, "No data generated.");
        }
        #region GridView Events
        /// <summary>
        /// Adds hover highlighting to data rows only; header and footer rows are left alone.
        /// </summary>
        protected void gvMain_RowCreated(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                e.Row.Attributes.Add("onmouseover", "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'");
                e.Row.Attributes.Add("onmouseout", "this.style.textDecoration='none';this.style.backgroundColor=''");
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Writes one audit row against table TPAYSLIP, using the session's DbToken for the
        /// connection and the EPayrollToken's user id. It reads reportUtil.EPayCycle, so GetValue
        /// must have run first.
        /// </summary>
        protected void AuditTrail(string Process, string ProcessDesc, string OtherDesc)
        {
            DbToken db = (DbToken)Session["DbToken"];
            Lorrerex.PayrollCore.Core.PAYROLL_MAIN PAYROLL_MAIN = new Lorrerex.PayrollCore.Core.PAYROLL_MAIN(WebUtil.LoginSession.Period, WebUtil.LoginSession.Cycle, db.Database, db.User, db.Id, db.Server);

            DbToken auditToken = new DbToken();
            Lorrerex.PayrollCore.DataAccess._AUDIT tAUDIT = new Lorrerex.PayrollCore.DataAccess._AUDIT(PAYROLL_MAIN.CONNECTIONS, PAYROLL_MAIN.TRANSACTIONS);

            tAUDIT.AddNew();
            tAUDIT.TABLENAME = "TPAYSLIP";
            tAUDIT.FIELDNAME = Process;
            tAUDIT.OLD_VALUE = tAUDIT.OLD_VALUE;
            tAUDIT.NEW_VALUE = tAUDIT.NEW_VALUE;
            tAUDIT.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
            tAUDIT.TRANSTAMP = DateTime.Now;
            tAUDIT.EMP_NO = string.Empty;

            // The process name goes into both FIELDNAME and OP, with the two descriptions going
            // into OP_DESC and OTHER_DESC.
            tAUDIT.OP = Process;
            tAUDIT.OP_DESC = ProcessDesc;
            tAUDIT.OTHER_DESC = OtherDesc;

            tAUDIT.PERIOD = WebUtil.LoginSession.Period;
            tAUDIT.CYCLE = reportUtil.EPayCycle;

            tAUDIT.Save();

            tAUDIT = null;
        }
        #endregion

        #region Events
        /// <summary>
        /// Needs a pay date. The "PayslipVersion" setup value, compared trimmed and lower-cased,
        /// picks FlexCel PDF output when it equals "flexcel" and Crystal output for any other
        /// value.
        /// </summary>
        protected void btnExportToPDF_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtPayDate.Text))
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Please define Pay Date!!!");
            }
            else
            {
                Core.BaseAdapter adpt = new Core.BaseAdapter();

                if (adpt.LoadSetupParam("PayslipVersion", "ePayroll").ToString().Trim().ToLower() == "flexcel")
                    ExportPayslipFlexcel("PDF");
                else
                    ExportPayslip();
            }
        }

        /// <summary>
        /// Checks run in order: pay date first, then the view date only when the e-payslip module
        /// is active, and only then generation.
        /// </summary>
        protected void btnGeneratePayslip_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtPayDate.Text))
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Please define Pay Date!!!");
            }
            else if (EPayrollSession.TPayslip == "1" && getPayslipModule() == "T" && string.IsNullOrEmpty(txtPayViewDate.Text))
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Please define Payslip View Date!!!");
            }
            else
                GenerateEPayslip();

        }

        /// <summary>
        /// Removes stored e-payslips for the current selection. The audit row and success message
        /// appear only when the service reports success; on failure nothing is shown.
        /// </summary>
        protected void btnClear_Click(object sender, EventArgs e)
        {
            GetValue();
            reportBAL = new ReportService.ReportBALClient();
            bool status = reportBAL.ClearEPayslip(reportUtil, periodObj, query, accesstokenDB);
            if (status)
            {
                AuditTrail("DELETE", "Clear The E-Payslip", "CLEAR E-PAYSLIP RUN");
                MsgBoxPayroll(Page, MessageIcon.Success, "Clear E-Payslip Process Completed.");
            }
        }

        /// <summary>
        /// Always uses Crystal, whatever "PayslipVersion" says. The session slot is cleared first,
        /// so a failed attempt cannot leave an older document for the print popup.
        /// </summary>
        protected void btnPrintPayslip_Click(object sender, EventArgs e)
        {
            Session["crViewerParam_DirectPrint"] = null;
            if (EPayrollSession.sPrinterName.Trim() == string.Empty)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Please defined printer name in payroll misc setup.");
            }
            else
            {
                if (string.IsNullOrEmpty(txtPayDate.Text))
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Please define Pay Date!!!");
                }
                else
                {
                    string reportFormat = string.Empty;
                    string contentType = string.Empty;

                    DataSet ds = LoadData();

                    if (ds.Tables["dtEmployee"].Rows.Count > 0)
                    {
                        rpt = new CRD.ReportDocument();
                        CrystalReportSetting(ds);

                        if (!chkItemLine.Checked)
                        {
                            CRD.ReportDocument rptAllowDeduct = rpt.OpenSubreport("Contents");
                            rptAllowDeduct.ReportDefinition.Sections["DetailSection1"].ReportObjects["lineAllow"].ObjectFormat.EnableSuppress = true;
                            rptAllowDeduct.ReportDefinition.Sections["DetailSection1"].ReportObjects["lineDeduct"].ObjectFormat.EnableSuppress = true;
                        }
                        OpenDB();
                        int cntPeriod = 0;
                        // Counts P_HTRX rows for the login period, with single quotes doubled
                        // inside the literal. A count of zero means the period has no processed
                        // rows, and the report is not handed over.
                        DbConn.ExecuteScalar("SELECT COUNT(*) AS RECNO FROM P_HTRX WHERE PERIOD='" + Convert.ToString(WebUtil.LoginSession.Period).Replace("'", "''") + "'", false, ref cntPeriod);
                        if (cntPeriod <= 0)
                        {
                            MsgBoxPayroll(Page, MessageIcon.Warning, "Period not process yet!!!");
                        }
                        else
                        {
                            // The open report is stored in session for CrViewerDirectPrint.aspx
                            // and is not closed here. The popup page takes over the document once
                            // the field is cleared below.
                            Session["crViewerParam_DirectPrint"] = rpt;
                            ShowDialogPopup(Page, "CrViewerDirectPrint.aspx", true);
                        }
                        CloseDB();

                        rpt = null;
                    }
                    else
                        MsgBoxPayroll(Page, MessageIcon.Warning, "No Data.");
                }
            }
        }

        #endregion

        /// <summary>
        /// When the service returns a non-empty "Result" table, fills the ErrorLogReport2.xls
        /// template with every table in the set plus header, user and current date and time. It
        /// streams the result as ErrorLog.xlsx and ends the response, so the caller's export never
        /// runs.
        /// </summary>
        public void CheckGroupALW(DataSet ds)
        {
            if (ds.Tables.Contains("Result") && ds.Tables["Result"].Rows.Count > 0)
            {
                using (var fr = new FlexCel.Report.FlexCelReport())
                {
                    var file = new FlexCel.XlsAdapter.XlsFile(true);
                    file.Open(MapPath("../upload/reportflex/ErrorLogReport2.xls"));

                    fr.AddTable(ds);
                    fr.SetValue("Header", "PAYSLIP ERROR LOG REPORT");
                    fr.SetValue("UserId", EPayrollSession.sUserId);
                    fr.SetValue("Days", DateTime.Now.Day.ToString());
                    fr.SetValue("Months", DateTime.Now.Month.ToString());
                    fr.SetValue("Years", DateTime.Now.Year.ToString());
                    fr.SetValue("Time", DateTime.Now.ToLongTimeString());

                    fr.Run(file);

                    using (var ms = new MemoryStream())
                    {

                        file.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        file.Save(ms, FlexCel.Core.TFileFormats.Xlsx);
                        ms.Position = 0; // IMPORTANT to do!!!! 
                        Response.Clear();
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        Response.AddHeader("Content-Disposition", "attachment; filename=ErrorLog.xlsx");
                        Response.AddHeader("Content-Length", ms.Length.ToString());
                        Response.ContentEncoding = Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(ms.ToArray());
                        Response.Flush();
                        Response.End();
                    }
                }


            }
        }

        /// <summary>
        /// Returns the payslip module flag, trimmed. CFG_PARAM is read first, and E_SETUP0 is
        /// consulted only when that value is not "T". For example, "F" then "T " gives "T".
        /// Database errors are swallowed and the connection is always closed.
        /// </summary>
        private string getPayslipModule()
        {
            string val = string.Empty;
            try
            {
                OpenDB();
                string sqlTrans = "SELECT VALUE1 VAL FROM CFG_PARAM WHERE MODULE = 'MODULE' AND CODE = 'PaySlip'";
                string sqlEsolution = "SELECT [VALUE] VAL FROM E_SETUP0 WHERE CATEGORY = 'SYSTEM' AND [PARAM] = 'ePaySlip'";

                DbConn.ExecuteScalar(sqlTrans, false, ref val);
                if (val != "T") DbConn.ExecuteScalar(sqlEsolution, false, ref val);
            }
            catch
            {
                // do nothing
            }
            finally
            {
                CloseDB();
            }

            return val.Trim();
        }
    }
}
