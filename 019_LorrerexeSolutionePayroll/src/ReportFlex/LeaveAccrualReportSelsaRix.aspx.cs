/*
 * Exports a leave accrual or bonus accrual report as an Excel workbook from a Web Forms page. On
 * first load it fills the company drop-down and shows the login period. Each export button checks
 * the bonus factor when the bonus type is chosen, then calls CreateReport with "" for the summary
 * or "D" for the details. CreateReport picks a FlexCel template from the radio choice and that
 * argument, fetches a DataSet through GetData from the leave cost service, re-sorts detail tables,
 * sets header values and runs the template. The workbook is streamed back as an attachment with a
 * fileDownloadToken cookie, and a null result shows a message instead.
 */
#region Packages

using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.IO;
using System.Text;
using System.Globalization;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Render;
using FlexCel.Report;
using Lorrerex.eSolution.ePayroll.Core;

#endregion

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public class LeaveAccrualReportSelsaRix : EPayrollBasePage
    {
        protected HtmlForm form1;
        protected ScriptManager ScriptManager;
        protected RadioButtonList rdoReportType;
        protected Label lblPeriod;
        protected Label lblBonusFactor;
        protected TextBox txtBonusFactor;
        protected DropDownList ddlCompanyList;
        protected CheckBox chkIncludeTerminatedStaff;
        protected Button btnExcel;
        protected Button btnExcelDetails;
        /// <summary>
        /// Its value is sent back as the fileDownloadToken cookie on the file response.
        /// </summary>
        protected HtmlInputHidden TokenValue;
        protected AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected Panel pnlBlockUI;
        protected Label Label4;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding only on the first request keeps the user's company choice across postbacks,
            // since rebinding would rebuild the list and drop the selection.
            if (!IsPostBack)
            {
                BindCompanyCode();
                lblPeriod.Text = LoginSession.Period;
            }
        }
        /// <summary>
        /// Shows each company as a computed "Show" label and uses CompanyCode as the value. The
        /// label is column 1 followed by column 0 in square brackets, so a row whose first two
        /// columns are "A01" and "Main" reads "Main [A01]".
        /// </summary>
        private void BindCompanyCode()
        {
            CompanyService.CompanyBALClient companyBALClient = new CompanyService.CompanyBALClient();
            AccessToken token = this.GetAccessToken();

            ddlCompanyList.DataTextField = "Show";
            ddlCompanyList.DataValueField = "CompanyCode";

            DataTable dtDataSource = companyBALClient.LoadCodeandName(token).Tables[0];
            DataColumn dcCol = dtDataSource.Columns.Add("Show");
            // The expression picks columns by position, not by name, so a change in the column
            // order of LoadCodeandName changes the label.
            dcCol.Expression = dtDataSource.Columns[1].ColumnName + "+' ['+" + dtDataSource.Columns[0].ColumnName + "+']'";
            ddlCompanyList.DataSource = dtDataSource;
            ddlCompanyList.DataBind();
            // "ALL" is inserted after DataBind so it sits first and is the default; GetData reads
            // it as "no single company".
            ddlCompanyList.Items.Insert(0, new ListItem("ALL", "ALL"));
        }

        /// <summary>
        /// Returns null whenever it has already shown a message, for no data or any exception, and
        /// callers test for that null. ReportType "D" picks a details template and any other value
        /// a summary; radio value "B" picks bonus templates and any other value leave.
        /// </summary>
        private ExcelFile CreateReport(string ReportType)
        {
            try
            {
                ExcelFile excelFile = new XlsFile(true);
                string path = "";
                if (rdoReportType.SelectedValue == "B")
                {
                    if (ReportType == "D")
                        path = "../ReportFlex/Template/AlvoTec_BonusAccrualReportDetails.xls";
                    else
                        path = "../ReportFlex/Template/AlvoTec_BonusAccrualReport.xls";
                }
                else
                {
                    if (ReportType == "D")
                        path = "../ReportFlex/Template/AlvoTec_LeaveAccrualReportDetails.xls";
                    else
                        path = "../ReportFlex/Template/AlvoTec_LeaveAccrualReport.xls";
                }

                if (!string.IsNullOrEmpty(path))
                {
                    excelFile.Open(MapPath(path));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        // GetData runs inside the using block, so the FlexCelReport is disposed
                        // even on the early null return.
                        DataSet dsTable = GetData();

                        // Data counts as present when either the first or the second table has
                        // rows; the second table is only read when the first is empty.
                        if (dsTable == null || dsTable.Tables.Count == 0 || (dsTable.Tables[0].Rows.Count <= 0 && !(dsTable.Tables[1].Rows.Count > 0)))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Info, "No data generated.");
                            return null;
                        }

                        // DefaultView.ToTable builds a new table in employee-then-period order.
                        // The old table is removed first because a DataSet cannot hold two tables
                        // with the same name, and the name is restored so the template's named
                        // range still finds it.
                        if (ReportType == "D" && rdoReportType.SelectedValue == "L")
                        {
                            DataTable myTable = dsTable.Tables["dtLeaveAccrualDetails"];
                            myTable.DefaultView.Sort = "EMP_NO ASC, PERIOD ASC";
                            myTable = myTable.DefaultView.ToTable();
                            dsTable.Tables.Remove("dtLeaveAccrualDetails");
                            myTable.TableName = "dtLeaveAccrualDetails";
                            dsTable.Tables.Add(myTable);
                        }

                        // Same re-sort and swap as the leave details, applied to the bonus table.
                        if (ReportType == "D" && rdoReportType.SelectedValue == "B")
                        {
                            System.Data.DataTable dtBonusAccrual = dsTable.Tables["dtBonusAccrual"];
                            dtBonusAccrual.DefaultView.Sort = "EMP_NO ASC, PERIOD ASC";
                            dtBonusAccrual = dtBonusAccrual.DefaultView.ToTable();
                            dsTable.Tables.Remove("dtBonusAccrual");
                            dtBonusAccrual.TableName = "dtBonusAccrual";
                            dsTable.Tables.Add(dtBonusAccrual);
                        }

                        // Each DataTable is registered under its own name for the template. L_YEAR
                        // is the login year parsed as an integer, less one, written back as text.
                        fr.AddTable(dsTable);
                        fr.SetValue("CompanyName", GetCompanyName());
                        fr.SetValue("LoginPeriodName", GetLongNameOfPeriod());
                        fr.SetValue("C_YEAR", LoginSession.Year);
                        fr.SetValue("L_YEAR", (Convert.ToInt32(LoginSession.Year) - 1).ToString());
                        fr.Run(excelFile);

                        return excelFile;
                    }
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Info, "Data not found.");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Out-of-memory is found by searching the message text, and a collection is forced
                // before prompting. Both paths return null, so the caller then also shows its
                // "Data not found." message.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Builds the service query. XQuery starts from the helper's filter for the login period,
        /// session query and user query, then adds a company condition. A chosen code has single
        /// quotes doubled before it goes into the query text; "ALL" adds COMPANY_CODE &lt;&gt;''
        /// instead.
        /// </summary>
        protected DataSet GetData()
        {
            LeaveCostService.LeaveCostBALClient ep = new LeaveCostService.LeaveCostBALClient();
            AccessTokenDB tokenDB = GetAccessTokenDB();
            Query query = new Query();
            Period per = new Period();

            per.Value = LoginSession.Period;
            per.sCycle = LoginSession.Cycle;
            query.XQuery = GetAllQueryActiveAndThisYearResigned(LoginSession.Period, EPayrollSession.XQuery, EMSGlobal.UserQuery());

            if (ddlCompanyList.SelectedValue != "ALL")
                query.XQuery = query.XQuery + " AND COMPANY_CODE ='" + ddlCompanyList.SelectedValue.Replace("'", "''") + "'";
            else
                query.XQuery += " AND COMPANY_CODE <>''";

            // Gets the raw selected value, including "ALL".
            query.CompanyCode = ddlCompanyList.SelectedValue;

            // Page carries the report type, "B" or "L". Factor is the user's bonus factor for
            // bonus and -1 for leave.
            if (rdoReportType.SelectedValue == "B")
            {
                // A blank factor becomes 0; both export buttons have already turned away a factor
                // that is not a positive number.
                query.Factor = (txtBonusFactor.Text.Trim() == string.Empty) ? 0 : Convert.ToDecimal(txtBonusFactor.Text);
                query.Page = "B";
            }
            else
            {
                query.Page = "L";
                query.Factor = -1;
            }

            // StartRowNo carries the include-terminated checkbox to the service as 1 or 0.
            if (chkIncludeTerminatedStaff.Checked)
                query.StartRowNo = 1;
            else
                query.StartRowNo = 0;

            // Set on the token before the call so the service receives it with this request.
            tokenDB.CustomKey = "SELTADEX";

            DataSet dstb = ep.ProcessLeaveAndBonusAccrualReport(query, per, tokenDB);

            return dstb;
        }

        /// <summary>
        /// Reads the session company code, not the drop-down, so the header names the session
        /// company even when "ALL" or another company is selected.
        /// </summary>
        protected string GetCompanyName()
        {
            AccessToken token = this.GetAccessToken();

            CompanyService.CompanyBALClient adapter = new CompanyService.CompanyBALClient();

            Lorrerex.eSolution.ePayroll.BO.Company company = new Lorrerex.eSolution.ePayroll.BO.Company();
            company.Code = EPayrollSession.sCompanyCode;

            return adapter.LoadNamebyCode(company, token);
        }

        /// <summary>
        /// Prefixes "END " for cycle E, "MID " for M and nothing otherwise, then adds the month
        /// name in the current culture and the year. Cycle "M" with month 3 under an English
        /// culture gives "MID March " followed by the year.
        /// </summary>
        protected string GetLongNameOfPeriod()
        {
            string sPeriod = "";
            if (LoginSession.Cycle == "E")
                sPeriod = "END ";
            else if (LoginSession.Cycle == "M")
                sPeriod = "MID ";
            else
                sPeriod = "";

            sPeriod += System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(Convert.ToInt16(LoginSession.Month));
            sPeriod = sPeriod + " " + LoginSession.Year;

            return sPeriod;
        }

        /// <summary>
        /// The first three letters of the month name, the last two characters of the year, then "
        /// YTD"; the year text must be at least four characters long.
        /// </summary>
        protected string GetShotName()
        {
            return System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(Convert.ToInt16(LoginSession.Month)).Substring(0, 3) + " " + LoginSession.Year.Substring(2, 2) + " YTD";
        }

        /// <summary>
        /// Takes the first day of the login month, adds one month and steps back one day to reach
        /// the month's last day. Month 2 in a leap year gives day 29. The result is formatted as
        /// dd-MM-yyyy.
        /// </summary>
        protected string LastDateOfLogin()
        {
            string _lastdate = "";
            DateTime _date = new DateTime(Convert.ToInt32(LoginSession.Year), Convert.ToInt32(LoginSession.Month), 1);
            _date = _date.AddMonths(1);
            _date = _date.AddDays(-1);
            _lastdate = _date.ToString("dd-MM-yyyy");

            return _lastdate;
        }

        /// <summary>
        /// For bonus reports, a blank or unparsable factor stays 0, and it is rejected together
        /// with zero and negatives under the same message.
        /// </summary>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            if (rdoReportType.SelectedValue == "B")
            {
                decimal decBonusFactor = 0;
                if (txtBonusFactor.Text.Trim() != string.Empty)
                    decimal.TryParse(txtBonusFactor.Text, out decBonusFactor);

                if (decBonusFactor <= 0)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Bonus factor cannot be zero");
                    return;
                }
            }

            ExcelFile excelFile = CreateReport("");

            string filename = string.Empty;

            // The timestamp is day, month, year, then the time with a 12-hour hour field.
            if (rdoReportType.SelectedValue == "B")
                filename = "SELTADEX Bonus Accrual Report_" + DateTime.Now.ToString("ddMMyyyyhhmmss");
            else
                filename = "SELTADEX Leave Accrual Report_" + DateTime.Now.ToString("ddMMyyyyhhmmss");

            if (excelFile != null)
            {
                // Saving to memory first makes the byte length known for Content-Length before any
                // body is written.
                using (MemoryStream outStream = new MemoryStream())
                {
                    excelFile.Save(outStream);
                    outStream.Position = 0;

                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + filename + ".xls");
                    Response.AddHeader("Content-Length", outStream.Length.ToString());
                    Response.ContentEncoding = Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";

                    Response.BinaryWrite(outStream.ToArray());

                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                    Response.Flush();
                    // Flush sends the file, and End stops the request so no page markup follows
                    // the workbook bytes.
                    Response.End();
                }
            }
            else
            {
                MsgBoxPayroll(this.Page, MessageIcon.Info, "Data not found.");
            }
        }

        /// <summary>
        /// Same validation and download steps as btnExcel_Click, but it asks for the details
        /// templates with "D" and uses file names without spaces.
        /// </summary>
        protected void btnExcelDetails_Click(object sender, EventArgs e)
        {
            if (rdoReportType.SelectedValue == "B")
            {
                decimal decBonusFactor = 0;
                if (txtBonusFactor.Text.Trim() != string.Empty)
                    decimal.TryParse(txtBonusFactor.Text, out decBonusFactor);

                if (decBonusFactor <= 0)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Bonus factor cannot be zero");
                    return;
                }
            }

            ExcelFile excelFile = CreateReport("D");

            string filename = string.Empty;

            if (rdoReportType.SelectedValue == "B")
                filename = "SELTADEXBonusAccrualReport_Details_" + DateTime.Now.ToString("ddMMyyyyhhmmss");
            else
                filename = "SELTADEXLeaveAccrualReport_Details_" + DateTime.Now.ToString("ddMMyyyyhhmmss");

            if (excelFile != null)
            {
                using (MemoryStream outStream = new MemoryStream())
                {
                    excelFile.Save(outStream);
                    outStream.Position = 0;

                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + filename + ".xls");
                    Response.AddHeader("Content-Length", outStream.Length.ToString());
                    Response.ContentEncoding = Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";

                    Response.BinaryWrite(outStream.ToArray());

                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                    Response.Flush();
                    Response.End();
                }
            }
            else
            {
                MsgBoxPayroll(this.Page, MessageIcon.Info, "Data not found.");
            }
        }
    }
}
