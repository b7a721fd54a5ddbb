/*
 * Builds a multi-currency pivot payroll report as an Excel download, filled from a FlexCel
 * template. On the first load, Page_Load fills the currency and period drop-downs and ticks the
 * cycle boxes that match the login token. The Excel button then runs ExportReport, which calls
 * CreateReport, which calls LoadData, which calls GetPageValue. That chain fills the strCycle and
 * strMonth fields, fetches a DataSet from the multi-currency service and merges it with title
 * values into the template. The finished workbook goes out as an xlsx attachment and the response
 * is ended.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.WebUtil;
using Lorrerex.Web.Misc;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.AddOn;
using Lorrerex.eSolution.ePayroll.BO;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class PivotTableReportMc : EPayrollBasePage
    {
        #region Private Member Variables
        PivotTablesAdapter adpPivot = new PivotTablesAdapter();
        private CompanyService.CompanyBALClient companyBAL = new CompanyService.CompanyBALClient();
        private MultiCurrencyService.MultiCurrencyBALClient multiCurrencyBAL = new MultiCurrencyService.MultiCurrencyBALClient();
        /// <summary>
        /// Holds the slash-joined labels of the ticked cycles, set by GetPageValue. CreateReport
        /// reads it as the "Month" report value, so LoadData must run before that SetValue call.
        /// </summary>
        String strMonth = string.Empty;
        /// <summary>
        /// Holds the ticked cycle values joined by the separator ',' with no outer quotes, set by
        /// GetPageValue and sent to the service as "CYCLE".
        /// </summary>
        protected String strCycle = string.Empty;
        /// <summary>
        /// Starts false on each request and is set true only by btnExcel_Click. LoadData passes it
        /// to the service as "NEW".
        /// </summary>
        private bool NEW_FUNCTION = false;
        #endregion
        //member

        private AccessToken accessToken;
        private Company company;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Page_Load runs before postback click handlers, so accessToken and company are set by
            // the time CreateReport uses them to look up the company name.
            accessToken = GetAccessToken();
            company = new Company();
            company.Code = EPayrollSession.sCompanyCode;

            if (!Page.IsPostBack)
            {
                if (EPayrollSession.Customize_Company == "TPLM")
                    labCompanyAndEPF.Text = "EPF Account No.";
                else
                    labCompanyAndEPF.Text = "Company Name";
                
                // The list controls keep their items and selections across postbacks, so they are
                // filled only on the first request.
                BindDDLCurrency();
                BindDDLPeriod(ddlPeriodFrom);
                BindDDLPeriod(ddlPeriodTo);
                CheckBoxList_AutoSelect();
            }

            // Runs on every request, postbacks included.
            JqueryConfirmDialog(85);
        }

        protected void btnExcel_Click(object sender, System.EventArgs e)
        {
            NEW_FUNCTION = true;
            ExportReport(ReportFormat.Excel);
        }


        /// <summary>
        /// Each currency row shows its "Value" column and uses "CODE" as the item value. That code
        /// is later sent as EXCODE and printed as "Cur".
        /// </summary>
        protected void BindDDLCurrency()
        {
            OpenDB();
            DataTable _dtExcode = adpPivot.BindCurrency(ref DbConn);
            if (_dtExcode.Rows.Count == 0 || _dtExcode == null)
            {
                MsgBox.MsgPrompt(this, "Currency Null Please check the currency setting!");
            }
            else
            {
                ddlCurrency.DataSource = _dtExcode;
                ddlCurrency.DataTextField = "Value";
                ddlCurrency.DataValueField = "CODE";
                ddlCurrency.DataBind();
            }
        }
        /// <summary>
        /// Bind Period Data.
        /// </summary>
        protected void BindDDLPeriod(DropDownList ddl)
        {
            // The session's current period becomes the default selection once the period rows are
            // loaded.
            String _strAsperiod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            OpenDB();
            PeriodAdapter _adpPeriod = new PeriodAdapter();
            bool _blnOpenTable = _adpPeriod.OpenTablePeriodProfile(ref DbConn, false, "Period", 0);

            if (_blnOpenTable == false)
            {
            }
            else
            {
                // Only Value is set on each item, so ListItem.Text falls back to it. Later code
                // reads SelectedItem.Text as the raw PERIOD string.
                foreach (DataRow _drPeriod in DbConn.dbDataSet.Tables["Period"].Rows)
                {
                    ListItem _listItemPeriod = new ListItem();
                    _listItemPeriod.Value = _drPeriod["PERIOD"].ToString().Trim();

                    ddl.Items.Add(_listItemPeriod);
                }
                CloseDB();
                // ListControl throws if no item carries this value, so the session period must be
                // one of the loaded rows.
                ddl.SelectedValue = _strAsperiod;
            }
        }
        /// <summary>
        /// Ticks the item whose value equals the login cycle in both cycle lists. Items that don't
        /// match keep the state they have in markup.
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            string cycle = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Value == cycle)
                    ckbCycle1.Items[i].Selected = true;
            }

            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Value == cycle)
                    ckbCycle2.Items[i].Selected = true;
            }
        }
        #region GENERATE REPORT

        private void ExportReport(ReportFormat reportFormat)
        {
            // A null result means CreateReport has already shown a message to the user, so nothing
            // is written to the response.
            FlexCel.Core.ExcelFile excelFile = CreateReport();

            if ((excelFile != null))
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    string fileName = GetGenerateFileName();
                    excelFile.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    excelFile.Save(ms, TFileFormats.Xlsx);

                    ms.Position = 0;

                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename= Pivot.xlsx");
                    // The length comes from the finished stream, so it matches the bytes written
                    // by BinaryWrite.
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(ms.ToArray());
                    // Sends back the hidden TokenValue field's value as a cookie together with the
                    // file.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    // Ends the response right after the flush, so no page markup follows the
                    // workbook bytes.
                    Response.End();
                }
            }
        }

        #region DECLARE VARIABLE
        /// <summary>
        /// Returns a fixed relative template path. CreateReport resolves it with MapPath.
        /// </summary>
        private string GetGenerateFileName()
        {
            string fileTemplateName = "";

            fileTemplateName = "../../upload/reportflex/Pivot_Detail_MC.xlsx";

            return fileTemplateName;
        }
        #endregion

        private FlexCel.Core.ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string FilePath = GetGenerateFileName();
                if (!string.IsNullOrEmpty(FilePath))
                {
                    xls.Open(MapPath(FilePath));
                    companyBAL = new CompanyService.CompanyBALClient();
                    using (FlexCelReport report = new FlexCelReport())
                    {
                        DataSet oDs = new DataSet();
                        oDs = LoadData();

                        // If the service returns a non-empty GLERRORLOG table, the user is
                        // redirected to the cost-center error log page and no report is built.
                        if (oDs.Tables.Contains("GLERRORLOG"))
                        {
                            if (oDs.Tables["GLERRORLOG"].Rows.Count > 0)
                            {
                                Response.Redirect("../CostCenterErrorLogReport.aspx");
                            }
                        }

                        if (oDs != null)
                        {
                            string _title = string.Empty;
                            // The split-by-cost-center checkbox changes only the title here. Its
                            // state also goes to the service through LoadData.
                            if (chkSplitCC.Checked)
                                _title = "PIVOT TABLE MULTI CURRENCY REPORT SPLIT BY COST CENTER AS AT\u00A0";
                            else
                                _title = "PIVOT TABLE MULTI CURRENCY REPORT AS AT\u00A0";

                            // Adds every table in the returned DataSet, so the template's named
                            // ranges must match the table names the service produces.
                            report.AddTable(oDs);

                            // TITLE
                            report.SetValue("CompanyName", EPayrollSession.sCompanyCode == "ALL" ? "ALL" : companyBAL.LoadNamebyCode(company, accessToken));
                            // Each period string is split into its first four and last two
                            // characters. For example, "202403" gives GetMonthAndYear("2024",
                            // "03"), which returns "MARCH 2024".
                            report.SetValue("Title", _title + GetMonthAndYear(ddlPeriodFrom.SelectedItem.Text.Substring(0, 4), ddlPeriodFrom.SelectedItem.Text.Substring(ddlPeriodFrom.SelectedItem.Text.Length - 2)) + " TO " + GetMonthAndYear(ddlPeriodTo.SelectedItem.Text.Substring(0, 4), ddlPeriodTo.SelectedItem.Text.Substring(ddlPeriodTo.SelectedItem.Text.Length - 2)));
                            report.SetValue("Month", this.strMonth);
                            report.SetValue("Days", DateTime.Now.Day.ToString());
                            report.SetValue("Months", DateTime.Now.Month.ToString());
                            report.SetValue("Years", DateTime.Now.Year.ToString());
                            report.SetValue("Time", DateTime.Now.ToLongTimeString());
                            report.SetValue("Cur", ddlCurrency.SelectedValue.ToString());
                            report.SetValue("UserId", ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString());

                        }
                        else
                        {
                            MsgBox.ErrPrompt(this, this.adpPivot.ErrMsg);
                            return null;
                        }

                        // Run merges the tables and values into the opened template in place, so
                        // the same xls object is returned.
                        report.Run(xls);
                        return xls;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Matches on the message text rather than the exception type. It forces a
                // collection and asks for a shorter range, returning null like every other failure
                // path.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(Page, ex.Message);
                    return null;
                }
            }
        }

        private DataSet LoadData()
        {
            DataSet oDS_All = new DataSet();
            // Must come first, because strCycle and strMonth are empty until GetPageValue fills
            // them.
            GetPageValue();
            String periodFrom = ddlPeriodFrom.SelectedItem.Text.ToString().Trim();
            String periodTo = ddlPeriodTo.SelectedItem.Text.ToString().Trim();
            AccessTokenDB accessTokenDB = GetAccessTokenDB();
            accessTokenDB.LoginProfile = EPayrollSession.sProfileID;
            Dictionary<string, object> parameterValue = new Dictionary<string, object>();
            parameterValue.Add("PERIODFROM", periodFrom);
            parameterValue.Add("PERIODTO", periodTo);
            parameterValue.Add("CYCLE", strCycle);
            parameterValue.Add("EXCODE", ddlCurrency.SelectedValue);
            // The filter string is the session query, the user query and the wage-hiding clause
            // joined in that order.
            parameterValue.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
            parameterValue.Add("NEW", this.NEW_FUNCTION);
            parameterValue.Add("chkSplitCC", this.chkSplitCC.Checked);

            multiCurrencyBAL = new MultiCurrencyService.MultiCurrencyBALClient();
            oDS_All = multiCurrencyBAL.PivotMultiCurrency_Get(accessTokenDB, parameterValue);
            return oDS_All;
        }

        /// <summary>
        /// Both cycle lists append each ticked value followed by "','". For example, ticking "1"
        /// and "2" gives "1','2','". The last three characters are then cut off, leaving "1','2".
        /// </summary>
        protected void GetPageValue()
        {
            string _cycle1 = "";
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    _cycle1 = ckbCycle1.Items[i].Value.ToString() + "','";
                    this.strCycle += _cycle1;
                    // Ticked labels are joined with "/". The trailing slash is removed below.
                    this.strMonth = this.strMonth + (ckbCycle1.Items[i].Text.ToString()) + "/";
                }
            }

            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    _cycle1 = ckbCycle2.Items[i].Value.ToString() + "','";
                    this.strCycle += _cycle1;
                    this.strMonth = this.strMonth + (ckbCycle2.Items[i].Text.ToString()) + "/";
                }
            }
            // The length test skips the trim when nothing is ticked, so an empty strCycle stays
            // empty.
            if (this.strCycle.Length > 3)
            {
                this.strCycle = this.strCycle.Substring(0, this.strCycle.Length - 3);
            }
            if (this.strMonth.Length > 0)
            {
                this.strMonth = this.strMonth.Substring(0, this.strMonth.Length - 1);
            }

            // Full Month overrides any individual ticks, replacing both the cycle list and the
            // label after they were built.
            if (this.ckbFullMonth.Checked)
            {
                this.strCycle = "E','M','S','B','1','2','3','4','5";
                this.strMonth = "Full Month";
            }

        }

        /// <summary>
        /// Maps a month number from 1 to 12 to its upper-case English name followed by the year.
        /// Any other number gives an empty name, so the result is a space then the year. int.Parse
        /// throws on text that is not a number.
        /// </summary>
        private String GetMonthAndYear(string sYear, string sMonth)
        {
            int _month = int.Parse(sMonth);
            switch (_month)
            {
                case 1:
                    sMonth = "JANUARY";
                    break;
                case 2:
                    sMonth = "FEBRUARY ";
                    break;
                case 3:
                    sMonth = "MARCH";
                    break;
                case 4:
                    sMonth = "APRIL";
                    break;
                case 5:
                    sMonth = "MAY";
                    break;
                case 6:
                    sMonth = "JUNE";
                    break;
                case 7:
                    sMonth = "JULY";
                    break;
                case 8:
                    sMonth = "AUGUST";
                    break;
                case 9:
                    sMonth = "SEPTEMBER";
                    break;
                case 10:
                    sMonth = "OCTOBER";
                    break;
                case 11:
                    sMonth = "NOVEMBER";
                    break;
                case 12:
                    sMonth = "DECEMBER";
                    break;
                default:
                    sMonth = "";
                    break;
            }
            return sMonth + " " + sYear;
        }

        #endregion
    }
}
