/*
 * Shows the IRAS submissions a company has made for the logged-in year and turns a chosen
 * submission into on-screen totals, a paged employee list and downloadable reports. GetData loads
 * the submission rows into a grid and into Session["iras_summary"]; choosing a row (btnEdit_Click)
 * parses that document's stored JSON, sums the ir8a amounts into labels, and keeps the
 * per-employee list in Session["iras_summary_details_ds"]. Paging, search and the Excel summary
 * all read that session list, while the current page, page count, row count and search text live
 * in ViewState, because the page's integer fields start afresh on every request. The PDF listing
 * instead walks every document in Session["iras_summary"], and the status-code download re-reads
 * one stored response from the database.
 */
using ObjectLayer.BO;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Adapters.Iras.Api;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.PayrollCore;
using Lorrerex.WebUtil;
using Newtonsoft.Json;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    /// <summary>
    /// Web Forms page whose handlers are wired from markup; the protected control fields below are
    /// the designer declarations that the markup fills in.
    /// </summary>
    public class SubmittedSummaryDetails : EPayrollBasePage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.HiddenField hfBantchInd;
        protected global::System.Web.UI.WebControls.HiddenField hfRevision;
        protected global::System.Web.UI.WebControls.HiddenField hfTotalCount;
        protected global::System.Web.UI.WebControls.HiddenField hfAcknowledgement;
        protected global::System.Web.UI.WebControls.Button btnStatusCodeDownload;
        protected global::System.Web.UI.WebControls.HiddenField hfRecordId;
        protected global::System.Web.UI.WebControls.Label lblUserId;
        protected global::System.Web.UI.WebControls.GridView gvSubmitted;
        protected global::System.Web.UI.WebControls.Label lblOrganizationID;
        protected global::System.Web.UI.WebControls.Label lblOrgantionName;
        protected global::System.Web.UI.WebControls.Label lblSalary;
        protected global::System.Web.UI.WebControls.Label lblCpf;
        protected global::System.Web.UI.WebControls.Label lblBonus;
        protected global::System.Web.UI.WebControls.Label lblDirectorFees;
        protected global::System.Web.UI.WebControls.Label lblOther;
        protected global::System.Web.UI.WebControls.Label lblDonation;
        protected global::System.Web.UI.WebControls.Label lblMBF;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl legnedEntry;
        protected global::System.Web.UI.WebControls.Button btnDetail;
        protected global::System.Web.UI.WebControls.Button btnSummaryReport;
        protected global::System.Web.UI.WebControls.Button btnFirstNPO;
        protected global::System.Web.UI.WebControls.Button btnPreviousNPO;
        protected global::System.Web.UI.WebControls.DropDownList ddlNextPageNo;
        protected global::System.Web.UI.WebControls.Label lblPageCount;
        protected global::System.Web.UI.WebControls.Button btnNextNPO;
        protected global::System.Web.UI.WebControls.Button btnLastNPO;
        protected global::System.Web.UI.WebControls.TextBox txtSearch;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.GridView gvDetails;

        /// <summary>
        /// Paging working values: psize is rows per page, startcount the 1-based page shown, pstart
        /// the index of that page's first row, pcount the page count and rowcount the number of
        /// rows being paged. A new page instance is built for each request, so GetPage, MoveRecord
        /// and gvDetails_DataBound reload these from ViewState before using them.
        /// </summary>
        private int rowcount = 0,psize = 10, pstart = 0, pend = 0, pcount = 0,startcount = 1,intCurIndex = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            // For years before 2022 only the warning is shown; the user label, the grid data and
            // the alert box are not set up at all.
            if (Convert.ToInt32(LoginSession.Year) < 2022)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "This feature only support 2023 assessment onward.");
            }
            else
            {
                lblUserId.Text = PayrollSession.sUserId;
                // The grid is loaded only on the first request; on postbacks the GridView is
                // rebuilt from view state, so the row and paging handlers work on the rows that
                // were bound at that first load.
                if (!Page.IsPostBack)
                {
                    GetData();
                }
                JqueryAlertBox(MessageIcon.Warning, null);
            }
        }
        /// <summary>
        /// Returns the culture's short date text for a date value, or "" for DBNull, blank text, an
        /// unset DateTime (DateTime.MinValue), or a date whose short form reads "01/01/1900".
        /// btnSummaryReport_Click uses it to format the hired date, whether that came from the JSON
        /// or from the database.
        /// </summary>
        public string GetDateFormat(object value)
        {
            if (value == DBNull.Value || string.IsNullOrEmpty(value.ToString().Trim()) || Convert.ToDateTime(value) == new DateTime() || Convert.ToDateTime(value).ToShortDateString() == "01/01/1900")
                return "";
            else
                return Convert.ToDateTime(value).ToShortDateString();
        }
        /// <summary>
        /// Trims the stored code and maps O, A and R to readable labels; null and DBNull give "",
        /// and any other code is returned as its original, untrimmed text.
        /// </summary>
        public string GetDocumentType(object value)
        {
            if (value == DBNull.Value || value == null)
                return "";
            else if ((value.ToString().Trim() == "O"))
                return "Original";
            else if (value.ToString().Trim() == "A")
                return "Amendment";
            else if (value.ToString().Trim() == "R")
                return "Revision";
            else
                return value.ToString();
        }

        /// <summary>
        /// Treats a missing or blank flag as "Y"; any other value is returned as its text,
        /// untrimmed.
        /// </summary>
        public string CheckActive(object value)
        {
            if (value == DBNull.Value || value == null)
                return "Y";
            else if (value.ToString().Trim() == "")
                return "Y";
            else
                return value.ToString();
        }

        /// <summary>
        /// Fills the top grid with every submission for the login year and company, adds each row's
        /// acknowledgement code and status code taken from the stored IRAS response, and caches the
        /// table in session for the report and download handlers.
        /// </summary>
        protected void GetData()
        {
            var iras = new IrasApiAdapter();
            var q = new IrasApi();
            q.YEAR = LoginSession.Year;
            // Carries the three document codes that GetDocumentType shows as Original, Amendment
            // and Revision.
            q.DOCUMENT_IND = "O','A','R";
            q.COMPANY_CODE = PayrollSession.sCompanyCode;
            q.USERID = PayrollSession.sUserId;
            q.apiLog.STATUS = "ALL";

            OpenDB();
            var res = iras.GetSubmittedData(q,DbConn);

            // The column is created when the query does not return it, so the loop below has
            // somewhere to write codes and btnEdit_Click can read ACKNOWLEDGEMENT_CODE as a data
            // key of every row.
            if (!res.Columns.Contains("ACKNOWLEDGEMENT_CODE"))
            {
                res.Columns.Add("ACKNOWLEDGEMENT_CODE", typeof(string));
            }

            for (int i = 0; i < res.Rows.Count; i++)
            {
                string irasMessage = res.Rows[i]["IRAS_MESSAGE"].ToString();
                // IRAS_MESSAGE holds the JSON response saved for that submission;
                // ConvertToIrasApiResponseModel returns null when the parsed response has no data
                // block.
                var iras_Message = ConvertToIrasApiResponseModel(irasMessage);

                // Rows without a usable response keep the IRAS_STATUSCODE the query returned and
                // are left with no acknowledgement code.
                if (iras_Message != null)
                {
                    res.Rows[i]["ACKNOWLEDGEMENT_CODE"] = iras_Message.data.acknowledgementCode.ToString();
                    res.Rows[i]["IRAS_STATUSCODE"] = iras_Message.sReturnCode;
                }
            }
            // Marks the edited rows as unchanged, so the cached copy carries no pending row
            // states.
            res.AcceptChanges();
            // btnSummaryReport_Click and btnStatusCodeDownload_Click read this cached table rather
            // than querying again.
            Session["iras_summary"] = res;

            CloseDB();

            gvSubmitted.DataSource = res;
            gvSubmitted.DataBind();

            // Cell index 6 is a column position in the grid markup, so reordering the columns
            // changes which cell is tinted for rows whose document ID label does not read "Pass".
            for(int i = 0; i < gvSubmitted.Rows.Count; i++)
            {
                var optioncode = ((Label)gvSubmitted.Rows[i].FindControl("lblDocumentID")).Text;
                if (optioncode.Trim() != "Pass")
                    gvSubmitted.Rows[i].Cells[6].BackColor = System.Drawing.Color.LightSalmon;
            }

            // The Excel button and all paging controls stay disabled until a submission is chosen
            // and its detail grid has rows (btnEdit_Click, gvDetails_DataBound).
            btnDetail.Enabled = false;
            btnPreviousNPO.Enabled = false;
            btnFirstNPO.Enabled = false;
            btnNextNPO.Enabled = false;
            btnLastNPO.Enabled = false;
            ddlNextPageNo.Enabled = false;
        }

        /// <summary>
        /// Derives the page count and the first row index from rowcount, psize and startcount, and
        /// saves startcount and pcount to ViewState for the next postback.
        /// </summary>
        protected void GetPage()
        {
            if(ViewState["rowcount"] != null)
                rowcount = (int)ViewState["rowcount"];

            // Integer division already truncates, and the remainder check rounds up: 23 rows at 10
            // per page give 23 / 10 = 2, remainder 3, so pcount is 3; 20 rows give exactly 2; 0
            // rows give 0.
            pcount = Convert.ToInt16(Math.Floor(Convert.ToDouble((rowcount / psize))));
            if (rowcount % psize != 0)
                pcount++;

            // Page 2 at 10 rows per page starts at index (2 - 1) * 10 = 10, which the callers pass
            // to Skip.
            pstart = (startcount - 1) * psize;

            ViewState["startcount"] = startcount;
            ViewState["pcount"] = pcount;
        }

        /// <summary>
        /// Handles the select button inside a submission row: it records that row's keys in hidden
        /// fields, highlights the row, loads the document JSON, shows the ir8a totals, and binds
        /// the first page of the employee list.
        /// </summary>
        protected void btnEdit_Click(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            // The clicked button's NamingContainer is its GridViewRow, which gives the row index
            // used to look up the data keys.
            GridViewRow gvr = (GridViewRow)btn.NamingContainer;

            int recordid = Convert.ToInt32(gvSubmitted.DataKeys[gvr.RowIndex].Values["RECORDID"]);
            hfBantchInd.Value = gvSubmitted.DataKeys[gvr.RowIndex].Values["DOCUMENT_IND"].ToString().Trim();
            hfRevision.Value = gvSubmitted.DataKeys[gvr.RowIndex].Values["REVISION"].ToString().Trim();
            hfTotalCount.Value = gvSubmitted.DataKeys[gvr.RowIndex].Values["TOTAL"].ToString().Trim();
            // These hidden fields keep their values across postbacks and become the header fields
            // of the Excel summary in CreateReport.
            hfAcknowledgement.Value = gvSubmitted.DataKeys[gvr.RowIndex].Values["ACKNOWLEDGEMENT_CODE"].ToString().Trim();

            // Every row is cleared first, so only one row is highlighted after each click.
            for (int i = 0; i < gvSubmitted.Rows.Count; i++)
            {
                gvSubmitted.Rows[i].Cells[1].BackColor = System.Drawing.Color.Transparent;
            }
            gvSubmitted.Rows[gvr.RowIndex].Cells[1].BackColor = System.Drawing.Color.LightGreen;
            // CreateReport reloads the document from this ID when the session list is gone.
            ViewState["recordId-cancelApi"] = recordid;

            IrasApiDocumentData documentData = GetApiDocumentData(recordid);
            if (documentData == null)
                return;

            // The organisation name is left blank, and both report builders pass this label's text
            // as the company name.
            lblOrgantionName.Text = string.Empty;
            lblOrganizationID.Text = documentData.orgAndSubmissionInfo.employerTaxRefNumber;

            // The totals are decimal, as the amounts are. Employees
            // without an ir8a block add nothing.
            decimal salary = 0, bonus = 0, directorfee = 0, otherincome = 0, cpfordesignatedfund = 0, donationdeductedthroughsalaries = 0, mosquefund = 0;
            foreach (var person in documentData.employeePersonalParticulars)
            {
                if (person.ir8a != null)
                {
                    salary += person.ir8a.salary;
                    bonus += person.ir8a.bonus;
                    directorfee += person.ir8a.directorFees;
                    otherincome += person.ir8a.othersIncome;
                    cpfordesignatedfund += person.ir8a.cpfOrDesignatedFund;
                    donationdeductedthroughsalaries += person.ir8a.donationsDeductedThroughSalaries;
                    mosquefund += person.ir8a.contributionsToMosqueBuildingFund;
                }
            }
            // The custom "#,#" format groups thousands and drops decimals, so 1234567.4 prints as
            // "1,234,567"; it renders zero as an empty string, which is why the lines below
            // substitute "0" for zero totals.
            lblSalary.Text = "$ " + salary.ToString("#,#");
            lblBonus.Text = "$ " + (bonus == 0 ? "0" : bonus.ToString("#,#"));
            lblDirectorFees.Text = "$ " + (directorfee == 0 ? "0" : directorfee.ToString("#,#"));
            lblOther.Text = "$ " + (otherincome == 0 ? "0" : otherincome.ToString("#,#"));
            lblCpf.Text = "$ " + (cpfordesignatedfund == 0 ? "0" : cpfordesignatedfund.ToString("#,#"));
            lblDonation.Text = "$ " + (donationdeductedthroughsalaries == 0 ? "0" : donationdeductedthroughsalaries.ToString("#,#"));
            lblMBF.Text = "$ " + (mosquefund == 0 ? "0" : mosquefund.ToString("#,#"));

            // Null means a database error that GetIr8aSummary has already reported; an empty list
            // means none of the document's employees matched an employee number.
            var soure = GetIr8aSummary(documentData);

            if (soure == null)
                return;

            // The full, unfiltered list is cached; paging, search and the Excel summary all work
            // from this copy.
            Session["iras_summary_details_ds"] = soure;

            ViewState["rowcount"] = soure.Count;
            // Choosing a new submission drops any earlier search, so paging covers the whole list.
            ViewState["searchQuery"] = null;
            // startcount is still 1 on this fresh page instance, so the first page is bound.
            GetPage();
            var source = soure.Skip(pstart).Take(psize).ToList();


            gvDetails.DataSource = source;
            gvDetails.DataBind();

            if(gvDetails.Rows.Count > 0)
            {
                btnDetail.Enabled = true;
            }
        }

        /// <summary>
        /// Shared command handler for the first, previous, next and last buttons; CommandArgument
        /// selects the move, the new page is saved by GetPage, and the rows are re-cut from the
        /// session list.
        /// </summary>
        protected void MoveRecord(object sender, CommandEventArgs e)
        {
            // The field already starts at 10; it is reset here so pstart in GetPage uses the same
            // page size as the binding.
            psize = 10;
            if (ViewState["pcount"] != null)
                pcount = (int)ViewState["pcount"];
            if (ViewState["startcount"] != null)
                startcount = (int)ViewState["startcount"];
            // intCurIndex is the zero-based page: with pcount 3 and startcount 3 it is 2, so
            // "next" leaves the page alone, and on page 1 it is 0, so "prev" does nothing.
            intCurIndex = startcount - 1;

            switch (e.CommandArgument.ToString().ToLower())
            {
                case ("first"):
                    startcount = 1;
                    break;
                case ("prev"):
                    if (intCurIndex > 0)
                    {
                        startcount = startcount - 1;
                    }
                    break;
                case ("next"):
                    if (intCurIndex < pcount - 1)
                    {
                        startcount = startcount + 1;
                    }
                    break;
                case ("last"):
                    startcount = pcount;
                    break;
            }
            GetPage();

            // This pages the session list, filtered by the last search so the rows match the
            // filtered "rowcount".
            List<Ir8aSummary> soure = (List<Ir8aSummary>)Session["iras_summary_details_ds"];
            string searchQuery = ViewState["searchQuery"] as string;
            if (!string.IsNullOrEmpty(searchQuery))
                soure = soure.Where(emp => emp.EmployeeNo.Contains(searchQuery)).ToList();
            var sourcepage = soure.Skip(pstart).Take(psize).ToList();
            gvDetails.DataSource = sourcepage;
            gvDetails.DataBind();

            // Records the first row index of the page now shown.
            ViewState["pstart-canelApi"] = pstart;
        }

        /// <summary>
        /// Runs after every bind of the detail grid: it rebuilds the page-number list and turns the
        /// paging buttons on or off to suit the current page.
        /// </summary>
        protected void gvDetails_DataBound(object sender, EventArgs e)
        {
            // Mirrors the custom page onto the grid's PageIndex, which the checks below compare
            // against the page list and pcount.
            gvDetails.PageIndex = startcount - 1;
            if (gvDetails.Rows.Count == 0)
            {
                btnPreviousNPO.Enabled = false;
                btnFirstNPO.Enabled = false;
                btnNextNPO.Enabled = false;
                btnLastNPO.Enabled = false;
            }
            else
            {
                ddlNextPageNo.Enabled = true;
                if (ddlNextPageNo != null)
                {
                    if (ViewState["pcount"] != null)
                        pcount = (int)ViewState["pcount"];

                    // The list is rebuilt with one entry per page, numbered from 1, and the
                    // current page is selected.
                    ddlNextPageNo.Items.Clear();
                    for (int i = 0; i < pcount; i++)
                    {
                        int j = i + 1;
                        ListItem svrpgno = new ListItem(j.ToString(), j.ToString());
                        ddlNextPageNo.Items.Add(svrpgno);

                        if (i == gvDetails.PageIndex)
                            svrpgno.Selected = true;
                    }
                }
                if (lblPageCount != null)
                    lblPageCount.Text = pcount.ToString();

                btnPreviousNPO.Enabled = true;
                btnFirstNPO.Enabled = true;
                btnNextNPO.Enabled = true;
                btnLastNPO.Enabled = true;
                // With a single page all four buttons are off; otherwise, with pcount 3, page
                // index 0 turns off first and previous, index 2 turns off next and last, and index
                // 1 leaves all four on.
                if (ddlNextPageNo.Items.Count == 1)
                {
                    btnPreviousNPO.Enabled = false;
                    btnFirstNPO.Enabled = false;
                    btnNextNPO.Enabled = false;
                    btnLastNPO.Enabled = false;
                }
                else
                {
                    if (gvDetails.PageIndex == 0)
                    {
                        btnPreviousNPO.Enabled = false;
                        btnFirstNPO.Enabled = false;
                        btnLastNPO.Enabled = true;
                        btnNextNPO.Enabled = true;
                    }
                    if (gvDetails.PageIndex + 1 == pcount)
                    {
                        btnPreviousNPO.Enabled = true;
                        btnFirstNPO.Enabled = true;
                        btnLastNPO.Enabled = false;
                        btnNextNPO.Enabled = false;
                    }
                }
            }

        }

        /// <summary>
        /// Jumps straight to the chosen page number; the dropdown entry at index 0 is page 1, and
        /// the same search filter as MoveRecord is reapplied.
        /// </summary>
        protected void ddlNextPageNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            var obj = new IrasApiAdapter();

            psize = 10;
            startcount = ddlNextPageNo.SelectedIndex + 1;
            GetPage();
            List<Ir8aSummary> soure = (List<Ir8aSummary>)Session["iras_summary_details_ds"];
            string searchQuery = ViewState["searchQuery"] as string;
            if (!string.IsNullOrEmpty(searchQuery))
                soure = soure.Where(emp => emp.EmployeeNo.Contains(searchQuery)).ToList();
            var sourcepage = soure.Skip(pstart).Take(psize).ToList();
            gvDetails.DataSource = sourcepage;
            gvDetails.DataBind();

            ViewState["pstart-canelApi"] = pstart;

        }
        /// <summary>
        /// Filters the cached employee list by employee number, saves the match count and search
        /// text to ViewState, and shows the first page of the matches.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                var comm = new IrasApiAdapter();
                var q = new IrasApi();
                AccessToken token = GetAccessToken();

                string searchQuery = txtSearch.Text.Trim();

                List<Ir8aSummary> soure = (List<Ir8aSummary>)Session["iras_summary_details_ds"];

                // string.Contains is an ordinal, case-sensitive substring test, so "01" matches
                // "E0012"; an empty search matches every row. The query is deferred and runs once
                // for Count and again for the page.
                var filteredRecords = from emp in soure.AsEnumerable()
                                      where emp.EmployeeNo.Contains(searchQuery)
                                      select emp;

                ViewState["rowcount"] = filteredRecords.Count();
                ViewState["searchQuery"] = searchQuery;

                // A new search always starts at page 1, with pcount computed from the filtered
                // count.
                startcount = 1;
                GetPage();

                var sourcepage = filteredRecords.Skip(pstart).Take(psize).ToList();

                gvDetails.DataSource = sourcepage;
                gvDetails.DataBind();

                if (gvDetails.Rows.Count > 0)
                {
                    btnDetail.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message);
            }
        }

        /// <summary>
        /// Streams a filled workbook to the browser as a download: "P" renders it to an A4 PDF, "E"
        /// sends the workbook itself as .xls. A null workbook or any other report type writes
        /// nothing.
        /// </summary>
        public void ExportReport(FlexCel.Core.ExcelFile xls, string ReportType, string FileName)
        {
            if (xls != null)
            {
                using (var stream = new System.IO.MemoryStream())
                {
                    using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                    {
                        if (ReportType == "P")
                        {
                            pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                            xls.ActiveSheet = 1;
                            pdf.Workbook = xls; //set the workbook  
                            pdf.PageSize = new FlexCel.Core.TPaperDimensions(FlexCel.Core.TPaperSize.A4);//setup the page size  
                            pdf.Workbook.AutofitRowsOnWorkbook(
                                    true // Automatic scaling for merged and autowrapped cells is enable by setting this to true.
                                    , true //For Performance. If this is false, only cells with the "fit" property set will be autofit.
                                    , float.Parse("1") //space to add to the width. The add may take arbitrary units, for example cell paddings can be measured in points, or you may need something proportional to the widest character "0".
                                );
                            pdf.Workbook.PrintToFit = true;
                            pdf.Workbook.PrintNumberOfVerticalPages = 0; //infinite
                            pdf.BeginExport(stream);
                            pdf.ExportSheet();
                            pdf.EndExport();
                            stream.Position = 0;
                            // The buffered page output is cleared so the response holds only the
                            // file bytes, and Content-Length is taken from the finished stream.
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + FileName + ".pdf");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(stream.ToArray());
                            Response.AppendCookie(new System.Web.HttpCookie("IsHasCheckingReport", ""));
                            Response.Flush();
                            // Response.End stops the rest of the page from running, so no markup
                            // follows the file.
                            Response.End();
                        }
                        if (ReportType == "E")
                        {
                            xls.AutofitRowsOnWorkbook(
                                   true // Automatic scaling for merged and autowrapped cells is enable by setting this to true.
                                   , true //For Performance. If this is false, only cells with the "fit" property set will be autofit.
                                   , float.Parse("1") //space to add to the width. The add may take arbitrary units, for example cell paddings can be measured in points, or you may need something proportional to the widest character "0".
                            );

                            xls.Save(stream);
                            stream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + FileName + ".xls");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(stream.ToArray());
                            Response.Flush();
                            Response.End();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the IR8A summary template with the employee list and the header values shown on
        /// the page, returning null after showing a message when anything fails.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport()
        {
            try
            {
                var xls = new FlexCel.XlsAdapter.XlsFile(true);

                var template_path = "../IrasTemplate/FormIR8A_Summary2026.xls";
                if (template_path != "")
                {
                    xls.Open(Page.MapPath(template_path));
                    using (var fr = new FlexCel.Report.FlexCelReport())
                    {

                        List<Ir8aSummary> source = new List<Ir8aSummary>();
                        // The cached list is the full list, so the summary ignores any search
                        // filter; the rebuild from the saved record ID is used only when the
                        // session copy is gone.
                        if (Session["iras_summary_details_ds"] != null)
                        {
                            source = (List<Ir8aSummary>)Session["iras_summary_details_ds"];
                        }
                        else
                        {
                            if (ViewState["recordId-cancelApi"] == null)
                                return null;

                            var recordid = Convert.ToInt32(ViewState["recordId-cancelApi"]);

                            IrasApiDocumentData documentData = GetApiDocumentData(recordid);
                            source = GetIr8aSummary(documentData);

                            if (source == null)
                            {
                                return null;
                            }
                        }

                        if (source != null)
                        {
                            // "dtSummary" and the value names below must match the tags in the
                            // template.
                            fr.AddTable("dtSummary", source);

                            // The totals, organisation ID and document fields are read from the
                            // labels and hidden fields that btnEdit_Click filled, which keep their
                            // values across postbacks.
                            fr.SetValue("ReportTitle", "IRAS Summary");
                            fr.SetValue("CompanyName", lblOrgantionName.Text);
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            fr.SetValue("UserId", PayrollSession.sUserId);
                            fr.SetValue("TotalCount", hfTotalCount.Value);
                            fr.SetValue("Acknowledgement", hfAcknowledgement.Value);
                            fr.SetValue("OID", lblOrganizationID.Text);
                            fr.SetValue("BYear", LoginSession.Year);
                            fr.SetValue("BInc", hfBantchInd.Value);
                            fr.SetValue("Rev", hfRevision.Value);
                            fr.SetValue("TSalary", lblSalary.Text);
                            fr.SetValue("TBonus", lblBonus.Text);
                            fr.SetValue("TDicFee", lblDirectorFees.Text);
                            fr.SetValue("TOthers", lblOther.Text);
                            fr.SetValue("TDonation", lblDonation.Text);
                            fr.SetValue("TMBF", lblMBF.Text);
                            fr.SetValue("TCpf", lblCpf.Text);

                            fr.Run(xls);
                            return xls;
                        }
                        else
                            return null;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this.Page, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Out-of-memory is recognised by the exception's message text; a collection is
                // forced before telling the user to use less data.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }

                MsgBox.ErrPrompt(this.Page, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Builds the IR8A summary and sends it as Excel; if CreateReport returns null,
        /// ExportReport writes nothing and the page posts back normally.
        /// </summary>
        protected void btnDetail_Click(object sender, EventArgs e)
        {
            var xls = CreateReport();
            ExportReport(xls, "E", "IR8A_Summary");
        }

        /// <summary>
        /// Builds a PDF listing of each distinct employee across every cached submission, with
        /// flags showing which forms (IR8A, appendix 8A, appendix 8B) carry data for that employee.
        /// </summary>
        protected void btnSummaryReport_Click(object sender, EventArgs e)
        {
            var obj = new IrasApiAdapter();
            List<ApiEmployeeDetail> ApiList = new List<ApiEmployeeDetail>();

            var res = (DataTable)Session["iras_summary"] ;
            if (res == null || res.Rows.Count == 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Data not found.");
                return;
            }

            OpenDB();
            // One connection stays open for all lookups and is closed on each early return below.
            for (int i = 0; i < res.Rows.Count; i++)
            {
                var dr = res.Rows[i];

                var documentdata = dr["DOCUMENTDATA"].ToString();
                IrasApiDocumentData irasApiData = ConvertToIrasApiDocumentData(documentdata);
                // A document whose JSON lacks the required blocks is skipped after
                // ConvertToIrasApiDocumentData has shown its warning.
                if (irasApiData == null)
                    continue;
                var employeeList = irasApiData.employeePersonalParticulars;

                if (employeeList == null)
                    continue;

                for (int j = 0; j < employeeList.Count; j++)
                {
                    // Employees are matched by their ID number; one with no matching employee
                    // record is left out of the listing.
                    DataTable dtEmployeeNo = obj.GetEmpNoHiredDateByIC(employeeList[j].idNumber, ref DbConn);
                    // Any database error ends the whole report after the message is shown.
                    if (!string.IsNullOrEmpty(DbConn.ErrMsg))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }

                    if (dtEmployeeNo == null || dtEmployeeNo.Rows.Count == 0)
                    {
                        continue;
                    }

                    // Employees are merged by employee number, so someone in an original and an
                    // amendment gets one row; for example, ir8a data in the original and
                    // accommodation records in the amendment give IR8A "1" and A8A "1" on that
                    // row.
                    ApiEmployeeDetail empDetail = ApiList.FirstOrDefault(a => a.EMP_NO == dtEmployeeNo.Rows[0]["EMP_NO"].ToString().Trim());
                    if (empDetail == null)
                    {
                        // The JSON commencement date wins; the HIRED_DATE from the database is
                        // used only when it is empty.
                        var hireddate = string.IsNullOrEmpty(employeeList[j].commencementDate) ? dtEmployeeNo.Rows[0]["HIRED_DATE"].ToString().Trim() : employeeList[j].commencementDate;

                        var item = new ApiEmployeeDetail();
                        // SEQ numbers rows 1, 2, 3 in the order employees are first met.
                        item.SEQ = ApiList.Count + 1;
                        item.EMP_NO = dtEmployeeNo.Rows[0]["EMP_NO"].ToString().Trim();
                        item.EMP_NAME = employeeList[j].name;
                        item.HIRED_DATE = GetDateFormat(hireddate);
                        item.TERMINATION_DATE = employeeList[j].cessationDate;

                        var dtEmployeeDept = obj.GetDepartmentCodeByEmpNo(item.EMP_NO, ref DbConn);
                        if (!string.IsNullOrEmpty(DbConn.ErrMsg))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }
                        if (dtEmployeeDept != null && dtEmployeeDept.Rows.Count > 0)
                        {
                            item.DEPARTMENT_CODE = dtEmployeeDept.Rows[0]["DEPARTMENT_CODE"].ToString().Trim();
                        }

                        ApiList.Add(item);
                        empDetail = item;
                    }

                    // Flags are only ever set to "1" and never cleared, so a form present in any
                    // document marks the employee.
                    if (employeeList[j].ir8a != null)
                    {
                        empDetail.IR8A = "1";
                    }
                    if (employeeList[j].appendix8A != null && employeeList[j].appendix8A.accommodationRecords != null && employeeList[j].appendix8A.accommodationRecords.Count > 0)
                    {
                        empDetail.A8A = "1";
                    }
                    if (employeeList[j].appendix8B != null && employeeList[j].appendix8B.eebrRecords != null && employeeList[j].appendix8B.eebrRecords.Count > 0)
                    {
                        empDetail.A8B = "1";
                    }
                }
            }
            CloseDB();

            // The list is never null here, so a null workbook means a template or report error.
            FlexCel.Core.ExcelFile xls = CreateReportDetailAll(ApiList);
            if (xls != null)
                ExportReport(xls, "P", "SubmittedEmployeeListingAPI");
            else
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Data not found.");
        }

        /// <summary>
        /// Fills the all-types employee listing template with the rows from btnSummaryReport_Click;
        /// a null list returns null without running the report.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReportDetailAll(List<ApiEmployeeDetail> dt)
        {
            try
            {
                var xls = new FlexCel.XlsAdapter.XlsFile(true);

                var template_path = "../IrasTemplate/ApiEmployeeDetailByAllType.xls";
                if (template_path != "")
                {
                    xls.Open(Page.MapPath(template_path));
                    using (var fr = new FlexCel.Report.FlexCelReport())
                    {
                        if (dt != null)
                        {
                            fr.AddTable("Main", dt);

                            fr.SetValue("dt_Date", DateTime.Now.ToShortDateString());
                            fr.SetValue("UserID", PayrollSession.sUserId);
                            // An empty query code prints as "ALL".
                            fr.SetValue("QuerySelection", (string.IsNullOrEmpty(PayrollSession.QueryCode) ? "ALL" : PayrollSession.QueryCode));
                            fr.SetValue("CompanyName", lblOrgantionName.Text);
                        }
                        else
                            return null;

                        fr.Run(xls);
                        return xls;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this.Page, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }

                MsgBox.ErrPrompt(this.Page, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Copies the server, company, user and settings held in the session wrappers into a new
        /// AccessToken.
        /// </summary>
        protected static AccessToken GetTokenDB()
        {
            AccessToken token = new AccessToken();
            token.SqlServer = PayrollSession.SqlServerName;
            token.CompanyKey = LoginSession.Company;
            token.User.UserID = PayrollSession.Empno;
            token.IsEncrypt = PayrollSession.IsEncrypt;
            token.Customize_Company = PayrollSession.Customize_Company;
            token.Country = PayrollSession.Country;
            token.IsLargeEmpCount = PayrollSession.IsLargeEmpCount;
            token.IsTimesSolution = PayrollSession.IsTimesSolution;

            return token;
        }

        /// <summary>
        /// Sends a string to the browser as a plain-text file download and then ends the request.
        /// </summary>
        protected void GenerateTextFile(string message, string fileName)
        {
            MemoryStream ms = new MemoryStream();
            // A StreamWriter created without an encoding writes UTF-8 without a byte-order mark;
            // closing it also closes ms, and MemoryStream.ToArray still returns the bytes after
            // that.
            StreamWriter sw = new StreamWriter(ms);

            byte[] writeArray = null;

            sw.Write(message);
            sw.Flush();
            sw.Close();
            writeArray = ms.ToArray();

            ms.Flush();
            ms.Close();

            Response.Buffer = true;
            Response.Clear();
            Response.ClearContent();
            Response.ClearHeaders();
            Response.ContentType = "text/plain";
            Response.Charset = "UTF-8";
            Response.ContentEncoding = Encoding.UTF8;

            Response.AddHeader("content-disposition", "attachment; filename=" + fileName);
            Response.AddHeader("Content-Length", message.Length.ToString());
            Response.BinaryWrite(writeArray);
            Response.Flush();
            // SuppressContent keeps the page's own markup out of the download, and CompleteRequest
            // skips the remaining pipeline without the abort that Response.End raises.
            Response.SuppressContent = true;
            System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest();
        }

        /// <summary>
        /// Downloads the stored IRAS response for the record ID that the page placed in hfRecordId.
        /// </summary>
        protected void btnStatusCodeDownload_Click(object sender, EventArgs e)
        {
            int recordId = Convert.ToInt32(hfRecordId.Value);

            var submitted = Session["iras_summary"] as DataTable;
            // The ID must belong to a row loaded into the cached table for this user, so only
            // submissions the page listed can be fetched.
            if (submitted == null || !submitted.Rows.Cast<DataRow>().Any(r => r["RECORDID"] != DBNull.Value && Convert.ToInt32(r["RECORDID"]) == recordId))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Data not found.");
                return;
            }

            OpenDB();

            string sql = "SELECT IRAS_MESSAGE FROM IRASAPI WHERE RECORDID = @RecordId";
            // The "@" prefix is replaced with the connection's own parameter marker, and the
            // dictionary key is built with the same marker so the names match.
            sql = sql.Replace("@", DbConn.ParamSyntax);
            var Qsqlparami = new Dictionary<string, object>() { { DbConn.ParamSyntax + "RecordId", recordId } };

            var result = new DataTable();
            try
            {
                DbConn.FillTable(sql, DbConn.dbTrans, ref result, Qsqlparami);

                if (!string.IsNullOrEmpty(DbConn.ErrMsg.Trim()))
                {
                    // An error reported through ErrMsg is raised as an exception, so it leaves the
                    // method in the same way as a failure thrown by FillTable.
                    throw new Exception(DbConn.ErrMsg.Trim());
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            CloseDB();

            // The first column of the first row is the IRAS_MESSAGE text.
            string apiMessage = result.Rows[0][0].ToString().Trim();

            GenerateTextFile(apiMessage, "IrasApiMessage_StatusCode.txt");
        }

        /// <summary>
        /// Maps each employee in a document to an Ir8aSummary row, looking up the employee number
        /// and hired date by ID number and noting whether appendix 8A or 8B records exist. It opens
        /// and closes its own connection; it returns null after showing the message on a database
        /// error, and an empty list when no employee matches.
        /// </summary>
        private List<Ir8aSummary> GetIr8aSummary(IrasApiDocumentData documentData)
        {
            List<Ir8aSummary> source = new List<Ir8aSummary>();
            OpenDB();
            var obj = new IrasApiAdapter();
            var employeeList = documentData.employeePersonalParticulars;

            if (employeeList != null)
            {
                for (int j = 0; j < employeeList.Count; j++)
                {
                    DataTable dtEmployeeNo = obj.GetEmpNoHiredDateByIC(employeeList[j].idNumber, ref DbConn);
                    if (!string.IsNullOrEmpty(DbConn.ErrMsg))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        CloseDB();
                        return null;
                    }

                    if (dtEmployeeNo == null || dtEmployeeNo.Rows.Count == 0)
                    {
                        continue;
                    }

                    // As in btnSummaryReport_Click, the JSON commencement date is preferred over
                    // the database HIRED_DATE, but here it is passed on as raw text.
                    var hireddate = string.IsNullOrEmpty(employeeList[j].commencementDate) ? dtEmployeeNo.Rows[0]["HIRED_DATE"].ToString().Trim() : employeeList[j].commencementDate;

                    var isGotA8A = (employeeList[j].appendix8A != null && employeeList[j].appendix8A.accommodationRecords != null && employeeList[j].appendix8A.accommodationRecords.Count > 0);
                    var isGotA8B = (employeeList[j].appendix8B != null && employeeList[j].appendix8B.eebrRecords != null && employeeList[j].appendix8B.eebrRecords.Count > 0);

                    var item = Ir8aSummary.Create(employeeList[j].ir8a, dtEmployeeNo.Rows[0]["EMP_NO"].ToString().Trim(), employeeList[j].idType, employeeList[j].name, hireddate, employeeList[j].cessationDate,
                        isGotA8A, isGotA8B);
                    source.Add(item);
                }
            }
            CloseDB();
            return source;
        }

        /// <summary>
        /// Reads one stored submission by record ID and parses its DOCUMENTDATA JSON, returning
        /// null after showing a message when the lookup fails or finds no row.
        /// </summary>
        private IrasApiDocumentData GetApiDocumentData(int ID)
        {
            var obj = new IrasApiAdapter();

            OpenDB();
            var res = obj.GetIrasApiById(ID, ref DbConn);
            CloseDB();

            // The connection is already closed, but ErrMsg keeps the error from the lookup.
            if (!string.IsNullOrEmpty(DbConn.ErrMsg))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return null;
            }
            if (res == null || res.Rows.Count == 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Cannot get details from this ID");
                return null;
            }

            return ConvertToIrasApiDocumentData(res.Rows[0]["DOCUMENTDATA"].ToString());
        }

        /// <summary>
        /// Parses a submission's JSON and rejects it, with a warning, when the root, the
        /// organisation block or the employee list is missing; the same int, DateTime and decimal
        /// converters are registered as for responses.
        /// </summary>
        private IrasApiDocumentData ConvertToIrasApiDocumentData(string documentData)
        {
            var settings = new JsonSerializerSettings();
            settings.Converters.Add(new NullToDefaultConverter<int>());
            settings.Converters.Add(new NullToDefaultConverter<DateTime>());
            settings.Converters.Add(new NullToDefaultConverter<decimal>());

            // Malformed JSON throws from DeserializeObject rather than returning null, so only
            // well-formed documents reach the checks below.
            var irasApiData = JsonConvert.DeserializeObject<IrasApiDocumentData>(documentData, settings);
            if (irasApiData == null || irasApiData.orgAndSubmissionInfo == null || irasApiData.employeePersonalParticulars == null)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "There is some error in processing the JSON.");
                return null;
            }

            // For each employee with an ir8a block, these two text amounts are set to "0" when
            // null or empty, so later readers never see them blank.
            foreach (var person in irasApiData.employeePersonalParticulars)
            {
                if (person.ir8a == null)
                    continue;
                person.ir8a.exemptIncomeOrIncomeSubjectToTaxRemission = string.IsNullOrEmpty(person.ir8a.exemptIncomeOrIncomeSubjectToTaxRemission) ? "0" : person.ir8a.exemptIncomeOrIncomeSubjectToTaxRemission;
                person.ir8a.pensionRetirementBenefitsAccruedFrom1993 = string.IsNullOrEmpty(person.ir8a.pensionRetirementBenefitsAccruedFrom1993) ? "0" : person.ir8a.pensionRetirementBenefitsAccruedFrom1993;
            }

            return irasApiData;
        }

        /// <summary>
        /// Parses a stored IRAS response and returns null, without a message, when it has no data
        /// block; GetData then leaves that row's codes as they were.
        /// </summary>
        private IrasApiResponseModel ConvertToIrasApiResponseModel(string irasMessage)
        {
            var settings = new JsonSerializerSettings();
            settings.Converters.Add(new NullToDefaultConverter<int>());
            settings.Converters.Add(new NullToDefaultConverter<DateTime>());
            settings.Converters.Add(new NullToDefaultConverter<decimal>());

            var irasApiData = JsonConvert.DeserializeObject<IrasApiResponseModel>(irasMessage, settings);
            if (irasApiData == null || irasApiData.data == null)
            {
                return null;
            }

            return irasApiData;
        }

        /// <summary>
        /// One row of the all-types employee listing; IR8A, A8A and A8B hold "1" when that form has
        /// data and stay null otherwise.
        /// </summary>
        public class ApiEmployeeDetail
        {
            public int SEQ { get; set; }
            public string EMP_NO { get; set; }
            public string EMP_NAME { get; set; }
            public string DEPARTMENT_CODE { get; set; }
            public string HIRED_DATE { get; set; }
            public string TERMINATION_DATE { get; set; }
            public string IR8A { get; set; }
            public string A8A { get; set; }
            public string A8B { get; set; }
        }
    }
}
