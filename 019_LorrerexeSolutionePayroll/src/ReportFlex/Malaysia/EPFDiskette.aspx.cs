/*
 * Lets the user pick one employer EPF account, then download either a plain-text submission file
 * or a BBCD workbook as Excel or PDF. The account list comes from the statutory service, and each
 * item value is a pipe-separated string: field 0 is the company code and field 2 the EPF account
 * number, and every action here splits it that way. Page_Load and the selection handler build a
 * Borang A reference from the account number and the month after the login period.
 * btnGenerate_Click sends the selection to the report service's PrepareFile, while the PDF and
 * Excel buttons go through ExportReport, CreateReport and LoadData, which fill a FlexCel template
 * from GetBBCD. Each download writes the file and a fileDownloadToken cookie, then ends the
 * response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EPayrollServiceLib = Lorrerex.eSolution.ePayroll.ReportService;
using EPayrollBO = Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using System.IO;
using FlexCel.XlsAdapter;
using FlexCel.Core;
using FlexCel.Report;
using System.Linq;
using FlexCel.Render;
using FlexCel.Pdf;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.StatutoryService;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public class EPFDiskette : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Text has no case of its own in ExportReport, so passing it would take the Excel branch.
        /// The text file comes from btnGenerate_Click instead.
        /// </summary>
        public enum ReportFormat { Excel = 1, PDF = 2, Text = 3 };
        /// <summary>
        /// LoadData replaces this with a new DataSet on every call. CreateReport keeps its data in
        /// a local of the same name, so this field is not what reaches the template.
        /// </summary>
        private DataSet ds;
        private string companyName;

        protected HtmlForm form1;
        protected Label lblErrUserProfileSetup;
        protected Label lblMsgUserProfileSetup;
        protected Label labCompanyAndEPF;
        protected HiddenField hdfCustomizeCompany;
        protected DropDownList ddlCompanyAndEPF;
        protected Label lblErr;
        protected DropDownList ddlMedia;
        protected TextBox txtBorangA;
        protected TextBox txtChequeNo;
        protected TextBox txtBank;
        protected CheckBox chkIncludeEPF;
        protected Button btnGenerate;
        protected Button btnPDF;
        protected Button btnExcel;
        protected HtmlInputHidden TokenValue;

        /// <summary>
        /// Company code and account pairs kept in ViewState so they survive postbacks, and null
        /// until ddlCompanyAndEPF_DataBind runs. Binding stores one entry per account row, and
        /// btnGenerate_Click replaces the list with just the selected pair before calling
        /// PrepareFile. Whatever is stored here must be serializable for ViewState.
        /// </summary>
        public List<EPayrollBO.StatutoryEntity_for_ddl> EPFAccNos
        {
            get
            {
                return ViewState["EPFAccNos"] as List<EPayrollBO.StatutoryEntity_for_ddl>;
            }
            set
            {
                ViewState["EPFAccNos"] = value;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request. Later postbacks keep the list and text boxes from
            // view state, and binding again here would reset the dropdown.
            if (!IsPostBack)
            {
                labCompanyAndEPF.Text = "EPF Account No.";
                hdfCustomizeCompany.Value = "EPF";

                ddlCompanyAndEPF_DataBind();

                // The list holds exactly one item only when the service returned a single account,
                // because the placeholder is added in every other case. With zero rows the single
                // item is the placeholder, whose empty value fails the second test. With one
                // account it is already selected, so the reference is filled at once without a
                // change event.
                if (ddlCompanyAndEPF.Items.Count == 1 && !string.IsNullOrEmpty(ddlCompanyAndEPF.SelectedValue))
                {
                    string epfAccNo = ddlCompanyAndEPF.SelectedValue.Split('|')[2].ToString().Trim();

                    // Period is read as yyyyMM: characters 2-3 give the year within the century
                    // and 4-5 the month. The month is advanced by one, and the ifs pad 2 to 9 with
                    // a zero, while 10 to 12 already have two digits. Example: Period 202403 gives
                    // year 24 and month 04.
                    int year = int.Parse(LoginSession.Period.Substring(2, 2));
                    string month = (int.Parse(LoginSession.Period.Substring(4, 2)) + 1).ToString();
                    if (month == "2")
                        month = "02";
                    else if (month == "3")
                        month = "03";
                    else if (month == "4")
                        month = "04";
                    else if (month == "5")
                        month = "05";
                    else if (month == "6")
                        month = "06";
                    else if (month == "7")
                        month = "07";
                    else if (month == "8")
                        month = "08";
                    else if (month == "9")
                        month = "09";

                    // December wraps to January of the next year. Period 202412 gives month 13
                    // here, which becomes 01 with year 25.
                    if (month == "13")
                    {
                        year++;
                        month = "01";
                    }

                    // Only the first 16 characters of the account number are kept before year and
                    // month are appended, and both branches build the same text. Account 12345678
                    // with Period 202403 gives 123456782404.
                    if (epfAccNo.Length > 16)
                    {
                        epfAccNo = epfAccNo.Substring(0, 16);
                        txtBorangA.Text = epfAccNo + year.ToString() + month;
                    }
                    else
                    {
                        txtBorangA.Text = epfAccNo + year.ToString() + month;
                    }
                }
            }
        }

        #region Function

        /// <summary>
        /// Both export buttons require a chosen account. With the placeholder selected they only
        /// show lblErr and produce no file.
        /// </summary>
        protected void btnPDF_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(ddlCompanyAndEPF.SelectedValue))
            {
                ExportReport(EPFDiskette.ReportFormat.PDF);
            }
            else
            {
                lblErr.Visible = true;
            }
        }
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(ddlCompanyAndEPF.SelectedValue))
            {
                ExportReport(EPFDiskette.ReportFormat.Excel);
            }
            else
            {
                lblErr.Visible = true;
            }
        }

        /// <summary>
        /// Builds the text submission file. PrepareFile receives the period, media type, combined
        /// filter query, selected company code and account number, and the voluntary flag, and
        /// returns text that is sent back as EPFFORM2A.txt.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(ddlCompanyAndEPF.SelectedValue))
            {
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("Period", LoginSession.Period);
                param.Add("Media", ddlMedia.SelectedValue);
                // Joins the session filter, the user-level filter and the wage-hiding clause, the
                // same three parts used when binding the list and in LoadData.
                param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
                param.Add("COMPANYCODE", ddlCompanyAndEPF.SelectedValue.Split('|')[0].ToString());
                param.Add("EmployerEPFAccountNo", ddlCompanyAndEPF.SelectedValue.Split('|')[2]);
                param.Add("chkIncludeVoluntary", chkIncludeEPF.Checked);


                IReportBAL svc = new ReportBALClient();
                EPayrollBO.AccessTokenDB accessToken = GetAccessTokenDB();

                // Always true inside the outer check. It narrows EPFAccNos to the selected company
                // and account, so PrepareFile receives only that pair instead of the full list
                // saved during binding.
                if (ddlCompanyAndEPF.SelectedValue != string.Empty)
                {
                    string[] arraySelectedStatutoryGrouping = ddlCompanyAndEPF.SelectedValue.Split('|');
                    EPayrollBO.StatutoryEntity_for_ddl statutoryEntity = new EPayrollBO.StatutoryEntity_for_ddl();
                    statutoryEntity.COMPANYCODE = arraySelectedStatutoryGrouping[0].ToString();
                    statutoryEntity.TRANSVALUE = arraySelectedStatutoryGrouping[2].ToString();
                    List<EPayrollBO.StatutoryEntity_for_ddl> listStatutoryEntity = new List<EPayrollBO.StatutoryEntity_for_ddl>();
                    listStatutoryEntity.Add(statutoryEntity);
                    this.EPFAccNos = listStatutoryEntity;
                }

                var sb = svc.PrepareFile(param, accessToken, this.EPFAccNos);

                // The writer's Flush is needed before Length and ToArray are read; otherwise
                // buffered characters would be missing from the download.
                using (MemoryStream ms = new MemoryStream())
                using (StreamWriter sw = new StreamWriter(ms))
                {
                    sw.Write(sb.ToString());
                    sw.Flush();

                    ms.Position = 0;
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=EPFFORM2A.txt");
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = Encoding.UTF8;
                    Response.ContentType = "text/plain";

                    Response.BinaryWrite(ms.ToArray());

                    // The cookie returns the hidden TokenValue field's value to the browser
                    // together with the file.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                    Response.Flush();
                    // Response.End stops the request by throwing ThreadAbortException, so nothing
                    // later in the page lifecycle runs. The using blocks still dispose while the
                    // exception unwinds.
                    Response.End();
                }
            }
            else
            {
                // Reached when the placeholder is selected.
                lblErr.Visible = true;
            }

        }

        /// <summary>
        /// Fills the BBCD template in memory from LoadData and a set of single values. The template
        /// is opened and the table added only when LoadData returns a DataSet.
        /// </summary>
        private ExcelFile CreateReport()
        {
            var xls = new XlsFile(true);
            var templateFilePath = GetGenerateFilename;

            using (var flexCelReport = new FlexCelReport())
            {
                DataSet ds = new DataSet();
                ds = LoadData();

                if (ds != null)
                {
                    xls.Open(MapPath(templateFilePath));
                    flexCelReport.AddTable(ds);
                }

                string sYear = LoginSession.Period.Substring(0, 4);
                string sMonth = LoginSession.Period.Substring(4, 2);
                int yy = int.Parse(LoginSession.Period.Substring(0, 4));
                int mm = int.Parse(LoginSession.Period.Substring(4, 2));
                // Rolls December over: Period 202412 gives nextMm 1 and nextYy 2025, and any other
                // month just adds one.
                int nextMm = mm == 12 ? 1 : mm + 1;
                int nextYy = mm == 12 ? yy + 1 : yy;
                // The next month as two digits followed by the last two digits of its year. 202403
                // gives 0424 and 202412 gives 0125.
                string jadualYear = nextMm.ToString().PadLeft(2, '0') + nextYy.ToString().Substring(2, 2);
                // Uses the current month, not the next: the first three letters of the current
                // culture's month name plus the four-digit year, e.g. Mar 2024 under an English
                // culture.
                string jadualMonth = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(mm).Substring(0, 3) + " " + yy.ToString();
                // Upper-case full name of the following month with its year. Period 202403
                // gives "APRIL 2024". JumlahBulan receives the same text.
                string jadualSenaraiBulan = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(nextMm).ToUpper() + " " + nextYy.ToString();
                string jadualJumlah = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(nextMm).ToUpper() + " " + nextYy.ToString();

                flexCelReport.SetValue("PrintDate", DateTime.Now.Date.ToString("dd/MM/yyyy"));
                flexCelReport.SetValue("AdvPeriod1", jadualYear);
                flexCelReport.SetValue("AdvPeriod2", LoginSession.Period);
                flexCelReport.SetValue("ChequeNo", txtChequeNo.Text.Trim());
                flexCelReport.SetValue("CompanyName", companyName);
                // With a selection the reference reads account (company code). An empty value
                // splits into one element, so the else branch keeps index 2 from being read.
                var arrayData = ddlCompanyAndEPF.SelectedValue.Split('|');
                if (arrayData.Length > 1)
                    flexCelReport.SetValue("NoRujukan", arrayData[2].ToString() + " (" + arrayData[0].ToString() + ")");
                else
                    flexCelReport.SetValue("NoRujukan", string.Empty);
                flexCelReport.SetValue("Bulan", jadualMonth);
                flexCelReport.SetValue("JadualBulan", jadualSenaraiBulan);
                flexCelReport.SetValue("JumlahBulan", jadualJumlah);

                // Run expands the template in place on xls using the added table and values, so
                // every SetValue must come before it.
                flexCelReport.Run(xls);

                return xls;
            }
        }

        private string GetGenerateFilename
        {
            get
            {
                return "Templates/BBCD.xlsx";
            }
        }

        /// <summary>
        /// Builds the workbook, then streams it either as a PDF of the first sheet or as the whole
        /// xlsx. Only PDF has its own case; Excel and any other value fall to default.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();

            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case EPFDiskette.ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // ReplaceAllFonts makes the PDF use its standard fonts instead of
                                // the workbook's fonts.
                                pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                                // FlexCel numbers sheets from 1, so this makes the first sheet
                                // active, and that is the sheet ExportSheet writes.
                                xls.ActiveSheet = 1;

                                pdf.Workbook = xls;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=BBCD.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/pdf";

                                Response.BinaryWrite(ms.ToArray());

                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                                Response.Flush();
                                Response.End();
                            }
                            break;
                        default:
                            // Autofits row heights across the workbook with an adjustment factor
                            // of 1 before saving, so expanded rows show their contents.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(ms);

                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=BBCD.xlsx");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";

                            Response.BinaryWrite(ms.ToArray());

                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                            Response.Flush();
                            Response.End();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the BBCD data from the report service's GetBBCD. The wage-hiding flag and WQuery
        /// come from the EPayrollToken kept in session, and the pay code is fixed to EPF_EMP.
        /// </summary>
        private DataSet LoadData()
        {
            ds = new DataSet();
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Period", LoginSession.Period);
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
            param.Add("IsHideWage", (Session["EPayrollToken"] as EPayrollToken).SIsWageHIde);
            param.Add("WQuery", (Session["EPayrollToken"] as EPayrollToken).WQUERY);
            param.Add("PayCode", "EPF_EMP");
            param.Add("chkIncludeVoluntary", chkIncludeEPF.Checked);

            if (ddlCompanyAndEPF.SelectedValue != string.Empty)
            {
                param.Add("COMPANYCODE", ddlCompanyAndEPF.SelectedValue.Split('|')[0].ToString());
                param.Add("EmployerEPFAccountNo", ddlCompanyAndEPF.SelectedValue.Split('|')[2]);
            }
            else
            {
                // With no selection the filter covers every listed account. Items A|x|111 and
                // B|y|222 give companyCode A,B and empEPFAccountNo 111','222 once the trailing
                // separators are cut.
                string companyCode = string.Empty;
                string empEPFAccountNo = string.Empty;
                for (int i = 0; i < ddlCompanyAndEPF.Items.Count; i++)
                {
                    if (ddlCompanyAndEPF.Items[i].Value != string.Empty)
                    {
                        companyCode += ddlCompanyAndEPF.Items[i].Value.Split('|')[0].ToString() + ",";
                        empEPFAccountNo = empEPFAccountNo + ddlCompanyAndEPF.Items[i].Value.Split('|')[2].ToString() + "','";
                    }
                }
                // Cuts the trailing comma (one character) and the trailing ',' (three characters)
                // only when something was appended. If no item had a value, both stay empty
                // strings.
                if (companyCode.Length > 0) companyCode = companyCode.Substring(0, companyCode.Length - 1);
                if (empEPFAccountNo.Length > 0) empEPFAccountNo = empEPFAccountNo.Substring(0, empEPFAccountNo.Length - 3);

                param.Add("COMPANYCODE", companyCode);
                param.Add("EmployerEPFAccountNo", empEPFAccountNo);
            }

            IReportBAL svc = new ReportBALClient();
            EPayrollBO.AccessTokenDB accessToken = GetAccessTokenDB();

            return svc.GetBBCD(param, accessToken);
        }

        /// <summary>
        /// Gets the accounts for the session's country from the statutory service. CFundNo_CompName
        /// is shown as the text, and DataValueField supplies the pipe-separated value that the rest
        /// of the page splits.
        /// </summary>
        private void ddlCompanyAndEPF_DataBind()
        {
            EPayrollBO.AccessTokenDB accessToken = GetAccessTokenDB();

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Country", EPayrollSession.Country);
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());

            IStatutoryBAL svc = new StatutoryBALClient();

            DataTable dt = svc.Statutory_Get_Various_Fields_By_Param(accessToken, param);

            if (dt.Rows.Count != 0)
            {
                ddlCompanyAndEPF.DataTextField = "CFundNo_CompName";
                ddlCompanyAndEPF.DataValueField = "DataValueField";
                ddlCompanyAndEPF.DataSource = dt;
                ddlCompanyAndEPF.DataBind();
            }

            // With exactly one row no placeholder is added, so that row stays selected. Zero rows
            // leave only the placeholder.
            if (dt.Rows.Count != 1) //So that the Auto select company scenario can be reflected
            {
                ddlCompanyAndEPF.Items.Insert(0, new ListItem("-PLEASE SELECT-", string.Empty));
            }

            // The pairs are read from the COMPANYCODE and CFUND_NO columns, not from the bound
            // value, and are saved in ViewState through EPFAccNos.
            List<EPayrollBO.StatutoryEntity_for_ddl> listCompanyEPF = new List<EPayrollBO.StatutoryEntity_for_ddl>();

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];

                EPayrollBO.StatutoryEntity_for_ddl statutoryEntity = new EPayrollBO.StatutoryEntity_for_ddl();
                statutoryEntity.COMPANYCODE = row["COMPANYCODE"].ToString();
                statutoryEntity.TRANSVALUE = row["CFUND_NO"].ToString();
                listCompanyEPF.Add(statutoryEntity);
            }
            this.EPFAccNos = listCompanyEPF;
        }

        #endregion

        /// <summary>
        /// Rebuilds the Borang A reference the same way as Page_Load whenever another account is
        /// picked, and hides the earlier selection error. Choosing the placeholder clears the
        /// reference.
        /// </summary>
        protected void ddlCompanyAndEPF_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(ddlCompanyAndEPF.SelectedValue))
            {
                string epfAccNo = ddlCompanyAndEPF.SelectedValue.Split('|')[2].ToString().Trim();

                int year = int.Parse(LoginSession.Period.Substring(2, 2));
                string month = (int.Parse(LoginSession.Period.Substring(4, 2)) + 1).ToString();
                if (month == "2")
                    month = "02";
                else if (month == "3")
                    month = "03";
                else if (month == "4")
                    month = "04";
                else if (month == "5")
                    month = "05";
                else if (month == "6")
                    month = "06";
                else if (month == "7")
                    month = "07";
                else if (month == "8")
                    month = "08";
                else if (month == "9")
                    month = "09";

                if (month == "13")
                {
                    year++;
                    month = "01";
                }

                if (epfAccNo.Length > 16)
                {
                    epfAccNo = epfAccNo.Substring(0, 16);
                    txtBorangA.Text = epfAccNo + year.ToString() + month;
                }
                else
                {
                    txtBorangA.Text = epfAccNo + year.ToString() + month;
                }
                lblErr.Visible = false;
            }
            else
            {
                txtBorangA.Text = "";
            }
        }
    }
}
