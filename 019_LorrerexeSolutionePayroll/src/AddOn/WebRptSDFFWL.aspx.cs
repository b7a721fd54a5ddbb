/*
 * Builds a listing report from a spreadsheet template and sends it to the browser as an Excel or
 * PDF download. Page_Load redirects away when the session's wage-hide flag is "Y", sets up the
 * selection dialog, and on the first load fills the CPF account and period lists. The export
 * buttons all go through ExportReport, which picks a template from the layout, print-by and
 * group-by choices, opens the database connection, has the adapter fill the workbook, streams the
 * result and closes the connection. State is shared through the Session keys "EPayrollToken",
 * "DbToken" and "period_selection".
 */
#pragma warning disable CS0168, 1591, 169

using System;
using System.IO;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.ePayroll.StatutoryCodeService;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.DbUtil;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using Lorrerex.WebUtil;
using System.Web.UI.WebControls.WebParts;

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    /// <summary>
    /// Code-behind page whose protected control fields are assigned by ASP.NET from the page markup
    /// by matching control IDs.
    /// </summary>
    public class WebRptSDFFWL : EPayrollBasePage
    {        
        EPayrollToken ePayrollToken;
        StatutoryCodeBALClient statutorycodeBAL;
        StatutoryBALClient statutoryBAL;
        /// <summary>
        /// Each request creates a new page instance, so this holds a value only in the request
        /// where Page_Load built it (the first, non-postback load).
        /// </summary>
        Query query;

        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected HtmlInputHidden TokenValue;
        protected Button btnGeneratePDF;
        protected Button btnGenerateExcel;
        protected Panel Panel2;
        protected DropDownList ddlPeriod;
        protected DropDownList ddlCpfAccount;
        protected Button btnOpenSelection;
        protected Label lblSortBy;
        protected DropDownList DDLSortBy;
        protected TextBox TextBox1;
        protected Label Label1;
        protected DropDownList ddlGroupby;
        protected Label lblPrintBy;
        protected DropDownList DDLPrintBy;
        protected Label lblFormat;
        protected DropDownList ddlFormat;
        protected AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected Panel pnlBlockUI;
        protected Label Label3;

        protected string StrSqlRpt = "";
        private string company = "";

        /// <summary>
        /// Chooses which branch of ExportReport writes the stream: Excel saves the workbook
        /// directly, PDF renders it through FlexCelPdfExport.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
        }

        /// <summary>
        /// Only passed on to GetTPaperSize, which returns the same paper size for every value.
        /// </summary>
        public enum ReportType
        {
            GetStarted = 0,
            MultipleSheet = 1,
            PivotTable = 2,
            ColumnGenerate = 3
        }
        
        protected void Page_Load(object sender, EventArgs e)
        {
            string StrsIsWageHide = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            // Response.Redirect(string) ends the current request, so nothing after this runs when
            // the flag is "Y".
            if (StrsIsWageHide == "Y")
            {
                Response.Redirect("../Utility/HideWageTurnOn.aspx");
            }

            // Cleared on every request; ExportReport sets it again from the chosen period just
            // before it builds the report.
            Session["period_selection"] = null;
            this.ePayrollToken = Session["EPayrollToken"] as EPayrollToken;
            btnOpenSelection.Visible = false;
            // The selection button and its dialog exist only when the company setting equals this
            // exact string. For a company code of "ALL" (case-insensitive), the dialog is
            // registered with an empty control ID instead of the button's ID.
            if (EPayrollSession.Customize_Company == "Put Company Code Here.")
            {
                btnOpenSelection.Visible = true;
                if (Session["EPayrollToken"] != null)
                {
                    if (((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim().ToUpper() == "ALL")
                    {
                        JQueryDialogAppendIFrame("", "SELECTION", 600, 200, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, "../UserControls/ucDefaultSelection.aspx", false, "T");
                    }
                    else
                    {
                        JQueryDialogAppendIFrame(btnOpenSelection.ID, "SELECTION", 600, 200, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, "../UserControls/ucDefaultSelection.aspx", false, "T");
                    }

                }
            }

            // Lists are filled only on the first load, so on postbacks the user's choices are kept
            // in view state rather than being rebound.
            if (!IsPostBack)
            {
                query = new Lorrerex.eSolution.ePayroll.BO.Query();
                query.UQuery = Adapters.EMSGlobal.UserQuery();
                query.XQuery = EPayrollSession.XQuery;

                PageLoad();
            }

            // Registered on every request, postbacks included, unlike the list binding above.
            JqueryConfirmDialog(85);
        }
        
        /// <summary>
        /// Also called from btnOpenSelection_Click, so it resets the sort choice and rebinds both
        /// lists after a new selection.
        /// </summary>
        protected void PageLoad()
        {
            Session["period_selection"] = null;
            // Index 1 preselects the second sort option.
            DDLSortBy.SelectedIndex = 1;
            DbToken _DbToken = new DbToken();
            // The connection token is fetched once per session and reused from Session on later
            // loads.
            if (Session["DbToken"] == null)
            {
                _DbToken = ePayroll.Adapter.csReportFlex.GetDataConnToken();
                Session["DbToken"] = _DbToken;
            }
            else
                _DbToken = Session["DbToken"] as DbToken;
            
            BindDropdownlistAccNo();
            PeriodDataBind();
        }

        private TPaperSize GetTPaperSize(ReportType reportType)
        {
            return TPaperSize.Letter_Rotated;
        }

        /// <summary>
        /// Fills the period list with the periods of one year, taken from the first four characters
        /// of the login period (a period such as 202403 gives 2024). If the period is missing or
        /// shorter than four characters, the current calendar year is used instead.
        /// </summary>
        protected void PeriodDataBind()
        {
            string sPeriod = LoginSession.Period;
            List<string> arrPeriodInAYear = new List<string>();
            Lorrerex.PayrollCore.Lib.Library _Library = new Lorrerex.PayrollCore.Lib.Library();
            if (sPeriod != null && sPeriod.Trim().Length >= 4)
                arrPeriodInAYear = _Library.PeriodInAYear(Convert.ToInt32(sPeriod.Substring(0, 4)));
            else
                arrPeriodInAYear = _Library.PeriodInAYear(System.DateTime.Now.Year);
            ddlPeriod.DataSource = arrPeriodInAYear;
            ddlPeriod.DataBind();

            // Selects the item equal to the trimmed login period; if none matches, the list keeps
            // its default first item.
            for (int period_j = 0; period_j < ddlPeriod.Items.Count; period_j++)
            {
                if (sPeriod != null && ddlPeriod.Items[period_j].Value == sPeriod.ToString().Trim())
                    ddlPeriod.SelectedIndex = period_j;
            }

        }

        /// <summary>
        /// Order matters: the template path is resolved and OpenDB is called before the adapter
        /// call, and CloseDB afterwards.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat, ReportType reportType)
        {
            Session["period_selection"] = ddlPeriod.SelectedItem.Text;
            // The display text "COSTCENTER" is sent as "COST_CENTRE"; any other text is sent
            // trimmed. An empty group-by picks the templates without the _GB1 suffix.
            string GroupBy = (ddlGroupby.SelectedItem.Text.Trim() == "COSTCENTER") ? "COST_CENTRE" : ddlGroupby.SelectedItem.Text.Trim();
            string GroupColumn = ddlGroupby.SelectedValue;
            string sFile = string.Empty;


            // Layout "L" uses the plain templates and any other value uses the _P ones. The
            // combined template is the default and is replaced only when print-by is exactly "SDF"
            // or "FWL".
            if (ddlFormat.SelectedItem.Value.ToString().Trim() == "L")
            {
                sFile = (string.IsNullOrEmpty(GroupBy)) ? "../upload/reportflex/FWLSDFReport.template.xls" : "../upload/reportflex/FWLSDFReport.template_GB1.xls";

                if (DDLPrintBy.SelectedValue == "SDF")
                    sFile = (string.IsNullOrEmpty(GroupBy)) ? "../upload/reportflex/SDFReport.template.xls" : "../upload/reportflex/SDFReport.template_GB1.xls";
                else
                {
                    if (DDLPrintBy.SelectedValue == "FWL")
                        sFile = (string.IsNullOrEmpty(GroupBy)) ? "../upload/reportflex/FWLReport.template.xls" : "../upload/reportflex/FWLReport.template_GB1.xls";
                }
            }
            else
            {
                sFile = (string.IsNullOrEmpty(GroupBy)) ? "../upload/reportflex/FWLSDFReport_P.template.xls" : "../upload/reportflex/FWLSDFReport_P.template_GB1.xls";
                if (DDLPrintBy.SelectedValue == "SDF")
                    sFile = (string.IsNullOrEmpty(GroupBy)) ? "../upload/reportflex/SDFReport_P.template.xls" : "../upload/reportflex/SDFReport_P.template_GB1.xls";
                else
                {
                    if (DDLPrintBy.SelectedValue == "FWL")
                        sFile = (string.IsNullOrEmpty(GroupBy)) ? "../upload/reportflex/FWLReport_P.template.xls" : "../upload/reportflex/FWLReport_P.template_GB1.xls";
                }
            }


            sFile = MapPath(sFile);

            string Filter = "CPFACCNO";
            // Keeps the text before the first '[' without trimming, so "123 [ACTIVE]" gives "123 "
            // with its trailing space.
            string sFilterSQL1 = ddlCpfAccount.SelectedItem.Text.Split('[').GetValue(0).ToString();

            OpenDB();

            Adapter.csWebRptSDFFWL _csWebRptSDFFWL = new Adapter.csWebRptSDFFWL();
            // Takes the bracketed part of the selected value: "123[ACTIVE]" becomes "123[ACTIVE"
            // and then splits to "ACTIVE". A value without '[' gives an empty status.
            String jobStatus = ddlCpfAccount.SelectedValue.ToString().Contains("[") ? ddlCpfAccount.SelectedValue.Replace("]", "").Split('[')[1].Trim() : string.Empty;
               
            // Five filter arguments are passed as empty strings. Sort and print-by values are
            // trimmed only at the end.
            FlexCel.Core.ExcelFile xls = _csWebRptSDFFWL.CreateReportFWLSDF(ref DbConn, Filter, sFilterSQL1, "", "", "", "", "", sFile, DDLSortBy.SelectedValue.ToString().TrimEnd(), DDLPrintBy.SelectedValue.ToString().TrimEnd(), GroupBy, GroupColumn, jobStatus);

            // A null workbook is treated as failure; the connection's error message is shown only
            // to the SUPPORT user, and other users get no message.
            if (xls != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    // The template path is no longer needed, so the variable is reused as the
                    // download file's base name.
                    sFile = "FWL SDF Listing";
                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:
                            // Saved as .xlsx even though the templates are .xls files.
                            xls.Save(stream, TFileFormats.Xlsx);

                            // Rewinds the stream so that both the Content-Length header and
                            // ToArray cover the whole saved file.
                            stream.Position = 0;
                            Response.Clear();
                            // Sends the hidden TokenValue field's value back in the
                            // fileDownloadToken cookie along with the file.
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", System.IO.Path.GetFileName(sFile + ".xlsx")));
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(stream.ToArray());
                            // Response.End stops the request once the bytes are written, so no
                            // page markup is added to the file.
                            Response.End();

                            break;

                        case ReportFormat.PDF:
                            using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                            {
                                // Only layout "L" sets an explicit page size (rotated Letter);
                                // other layouts keep the exporter's default size.
                                if (ddlFormat.SelectedItem.Value.ToString().Trim() == "L")
                                {
                                    FlexCel.Core.TPaperSize u = GetTPaperSize(reportType);
                                    pdf.PageSize = new FlexCel.Core.TPaperDimensions(u);
                                }
                                // Standard PDF fonts are substituted for the workbook's fonts.
                                pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                // FlexCel sheet indexes start at 1, so only the first sheet is
                                // exported.
                                int i = 1;
                                xls.ActiveSheet = i;

                                pdf.Workbook = xls;
                                // BeginExport, ExportSheet and EndExport must run in this order;
                                // the stream is complete only after EndExport.
                                pdf.BeginExport(stream);
                                pdf.ExportSheet();

                                pdf.EndExport();
                                stream.Position = 0;
                                Response.Clear();
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", System.IO.Path.GetFileName(sFile + ".pdf")));
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());
                                Response.End();
                            }
                            break;

                    }
                }
            }
            else
            {
                if (EPayrollSession.sUserId == "SUPPORT")
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
            }
            _csWebRptSDFFWL = null;
            CloseDB();
        }

        /// <summary>
        /// All four export handlers pass PivotTable and differ only in the output format.
        /// </summary>
        protected void btnGenPFD_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF, ReportType.PivotTable);
        }
        protected void btnGenExcel_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel, ReportType.PivotTable);
        }
        protected void btnExportExcel_onclick(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel, ReportType.PivotTable);
        }
        protected void btnExportPDF_onclick(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF, ReportType.PivotTable);
        }
        protected void btnBack_onclick(object sender, EventArgs e)
        {
        }

        protected void btnPreview_onclick(object sender, EventArgs e)
        {
            // Template choice matches ExportReport's "L" branch with no group-by.
            string sFile = "../upload/reportflex/FWLSDFReport.template.xls";
            if (DDLPrintBy.SelectedValue == "SDF")
                sFile = "../upload/reportflex/SDFReport.template.xls";
            else
            {
                if (DDLPrintBy.SelectedValue == "FWL")
                    sFile = "../upload/reportflex/FWLReport.template.xls";
            }

            sFile = MapPath(sFile);

            string Filter = "CPFACCNO";

            // Keeps the trimmed part before '[', so "123[ACTIVE]" gives "123"; a value without '['
            // is used unchanged.
            string sAccNo = ddlCpfAccount.SelectedValue.ToString().Contains("[")
                            ? ddlCpfAccount.SelectedValue.Replace("]", "").Split('[')[0].Trim()
                            : ddlCpfAccount.SelectedValue;

            OpenDB();


            Adapter.csWebRptSDFFWL _csWebRptSDFFWL = new Adapter.csWebRptSDFFWL();
            FlexCel.Core.ExcelFile xls = null;

            if (xls != null)
            {
                int i = 1;
                xls.ActiveSheet = i;
            }
            _csWebRptSDFFWL = null;
            CloseDB();
        }

        protected void BindDropdownlistAcc()
        {
        }

        /// <summary>
        /// Loads the CPFACCNO values for the session's country through the statutory code service
        /// and binds them to the account list. The items are cleared first so that a rebind does
        /// not append duplicates.
        /// </summary>
        protected void BindDropdownlistAccNo()
        {
            statutorycodeBAL = new StatutoryCodeBALClient();

            List<Category> list = new List<Category>();
            Country _Country = new Country();
            _Country.Code = EPayrollSession.Country;
            _Country.Type = "CPFACCNO";
            _Country.IsTransValue = false;

            ddlCpfAccount.Items.Clear();

            if (EPayrollSession.Customize_Company == "Put Company Code Here.")
            {
                // Restricts the lookup to the session company under the same fixed company-setting
                // check as Page_Load.
                _Country.CompanySelect = EPayrollSession.sCompanyCode;
            }

            AccessToken accessToken = GetAccessToken();
            list = statutorycodeBAL.LoadAllTransValueByCountry(_Country, query, accessToken);

            if (list.Count > 0)
            {
                ddlCpfAccount.DataSource = list;
                ddlCpfAccount.DataBind();
            }
            else
            {
                ddlCpfAccount.DataSource = null;
                ddlCpfAccount.DataBind();
            }

            // A "-PLEASE SELECT-" item with an empty value is inserted at the top when there are
            // zero or several accounts, so a single account ends up preselected.
            if (list.Count > 1 || list.Count == 0)
            {
                ddlCpfAccount.Items.Insert(0, new ListItem("-PLEASE SELECT-", ""));
            }
        }

        protected void DDLAccType_SelectedIndexChange(object sender, EventArgs e)
        {
            // Rebinds the whole account list; it does not read the sender's selection.
            BindDropdownlistAccNo();
        }

        protected void btnOpenSelection_Click(object sender, EventArgs e)
        {
            // Reruns the first-load setup: the period selection is cleared, sort goes back to
            // index 1, and the accounts and periods are rebound.
            PageLoad();
        }
    }
}
