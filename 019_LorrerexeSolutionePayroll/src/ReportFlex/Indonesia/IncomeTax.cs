/*
 * Serves a page that fills one of ten Excel templates from payroll tax data and sends the result
 * to the browser as an .xls or .pdf download. Page_Load reads the session tokens, creates the
 * service clients, builds the shared query, period and company objects, and shows or hides
 * controls to match the selected report. The export buttons check the pemotong detail setup when
 * report "3" is chosen and then call ExportReport. ExportReport picks a CreateReport method and
 * template by the dropdown value, and that method loads data through GetLinkObj and GetLinkToken
 * and fills named FlexCel values and tables. Every CreateReport method returns null after showing
 * its own message, and ExportReport then writes nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using Lorrerex.eSolution.ePayroll.Core;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using System.IO;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using Lorrerex.eSolution.ePayroll.IncomeTaxIndoService;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using FlexCel.Report;
using FlexCel.Core;
using Lorrerex.DataUtil;
using FlexCel.Render;
using System.Globalization;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Indonesia
{
    using ReportEngine = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine;
    using EMSGlobal = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal;
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class IncomeTax : EPayrollBasePage
    {
        /// <summary>
        /// _company holds the trimmed session company code and stays empty when there is no session
        /// token. IS_Excel_Format is set to "T" only by btnExcelFormat1721A1_Click. Because the
        /// page object is created again for each request, it is empty on every other postback, and
        /// ExportReport and CreateReport3 read it to choose the newer 1721-A1 layout.
        /// </summary>
        EPayrollToken _ePayrollToken; private string _company = ""; string IS_Excel_Format = string.Empty;
        #region Declare Variables
        /// <summary>
        /// Service clients and request context are assigned in Page_Load, after the early return
        /// for the "ALL" company. The CreateReport methods that use query, period, company or
        /// accesstoken rely on that assignment.
        /// </summary>
        EmployeeBALClient _employeeBAL;
        CompanyBALClient _companyBAL;
        StatutoryBALClient _statutoryBAL;
        IIncomeTaxIndoBAL _IncomeTaxReportBAL;
        Period period;
        Company company;
        AccessToken accesstoken;
        Query query;
        #endregion
        #region Page Load
        /// <summary>
        /// Runs on every request, postbacks included, so the control visibility set at the end
        /// always follows the value posted for ddlReportS.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The token is read twice. It is read once with a safe cast for the later null check,
            // and once with a direct cast inside the null-guarded block to get the company code.
            _ePayrollToken = Session["EPayrollToken"] as EPayrollToken;
            if (Session["EPayrollToken"] != null)
            {
                _company = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.Trim();
                // With "ALL", no single company is chosen, so the selection dialog opens in its
                // default mode and the method returns before any service client, query or control
                // is set up. A concrete company opens the dialog in "opener" mode and loading
                // continues.
                if (_company.ToUpper() == "ALL")
                {
                    this.JQueryDialogDataSelection();
                    return;
                }
                else
                    this.JQueryDialogDataSelection("opener");
            }
            if (_ePayrollToken != null)
                lblXQuery.Text = (_ePayrollToken.QueryCode == string.Empty) ? "All" : _ePayrollToken.QueryCode;
            // With no session token, _company is still empty, so the label shows "NONE" and an
            // empty code is stored in Session["CompanyCode"].
            lblCompanySelect.Text = string.IsNullOrEmpty(_company) ? "NONE" : _company;
            Session["CompanyCode"] = _company;


            _employeeBAL = new EmployeeBALClient();
            _companyBAL = new CompanyBALClient();
            _statutoryBAL = new StatutoryBALClient();
            _IncomeTaxReportBAL = new IncomeTaxIndoBALClient();
            accesstoken = GetAccessToken();

            query = new Query();
            EMSGlobal _eMSGlobal = new EMSGlobal();
            // UQuery comes from the global query helper, while XQuery and the wage-hiding flag
            // come from the session token. GetLinkObj builds the same three parts again for the
            // link-based service calls.
            query.UQuery = _eMSGlobal.EmsGlobalQuery();
            query.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery; ;
            query.WageQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;

            // Period and Company are the context for the employee and company service calls in
            // CreateReport6 and CreateReport7, and for the month and year digits several reports
            // print. The company code here is only end-trimmed, unlike _company.
            period = new Period { Value = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period };
            company = new Company { Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.TrimEnd() };

            // The employee dropdown is rebound on every load so that report "7" always has a
            // current list to choose from.
            LoadDepartment(query, period);

            string popupPage = "../Indonesia/Form1721_A2.aspx";
            // Each setting button is tied to an iframe popup of 750 by 400 that opens the matching
            // setup page with a fade in and fade out.
            this.JQueryDialogAppendIFrame(btnForm1721A2.ID, "Form1721-A2 SETTING", 750, 400, false, false, JQueryUIEffectShow.fade, EPayrollBasePage.JQueryUIEffectHide.fade, popupPage, false);
            popupPage = "../Indonesia/Form1721_A1.aspx";
            this.JQueryDialogAppendIFrame(btnForm1721A1.ID, "Form1721-A1 SETTING", 750, 400, false, false, JQueryUIEffectShow.fade, EPayrollBasePage.JQueryUIEffectHide.fade, popupPage, false);


            // Value "7" is the single-employee report, so only that value shows the employee label
            // and dropdown. Value "8" below needs the date box, which fills the Tanggal field in
            // CreateReport8.
            if (ddlReportS.SelectedValue == "7")
            {
                dvEmp.Attributes.Add("style", "display:block;clear:both");
                dvddlEmp.Attributes.Add("style", "display:block;");
            }
            else
            {
                dvEmp.Attributes.Add("style", "display:none;clear:both");
                dvddlEmp.Attributes.Add("style", "display:none;");
            }
            if (ddlReportS.SelectedValue == "8")
            {
                dvlblTanggal.Attributes.Add("style", "display:block;clear:both");
                dvDateTanggal.Attributes.Add("style", "display:block;");
            }
            else
            {
                dvlblTanggal.Attributes.Add("style", "display:none;clear:both");
                dvDateTanggal.Attributes.Add("style", "display:none;");
            }
            // Value "3" shows both the 1721-A1 settings button and the newer-format Excel export
            // button. The newer format only makes sense for that report.
            if (ddlReportS.SelectedValue == "3")
            {
                btnForm1721A1.Visible = true;
                btnExcelFormat1721A1.Visible = true;
            }
            else
            {
                btnForm1721A1.Visible = false;
                btnExcelFormat1721A1.Visible = false;
            }
           
            if (ddlReportS.SelectedValue == "4")
                btnForm1721A2.Visible = true;
            else
                btnForm1721A2.Visible = false;
        
        }
        #endregion
        #region Method
        /// <summary>
        /// Keeps the user's employee choice across rebinding. The current value is saved before
        /// DataSource is replaced and is put back only if the new list still has that value.
        /// Otherwise the dropdown falls back to its first item.
        /// </summary>
        private void LoadDepartment(Query query, Period period)
        {
            Code codeDepartment = new Code()
            {
                Category = new Category()
                {
                    Code = "DEP"
                },
                IsActive = 1
            };

            _employeeBAL = new EmployeeBALClient();
            AccessToken token = GetAccessToken();
            // The list is loaded with a fresh access token and the same query and period objects
            // that Page_Load built, so it follows the current query filter and payroll period.
            List<EmpNoAndEmpName> Employees = _employeeBAL.LoadEmployeeForDropdownList(query, period, token);
            string selectedEmployee = ddlEmployee.SelectedValue;
            ddlEmployee.DataSource = Employees;
            ddlEmployee.DataBind();
            if (!string.IsNullOrEmpty(selectedEmployee) && ddlEmployee.Items.FindByValue(selectedEmployee) != null)
                ddlEmployee.SelectedValue = selectedEmployee;
        }
        #endregion
        #region Button Event
        /// <summary>
        ///2022-12-22 3d005 button excel
        /// </summary>
        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
             // For report "3" the export goes ahead only if pemotong detail exists for the
             // logged-in year. A dataset with no tables, a first table with no rows, or a
             // first-row YEAR that differs from LoginSession.Year all keep isValid false, and an
             // error message is shown instead.
             bool isValid = false;
            if (ddlReportS.SelectedValue == "3")
            { //check if got setup pemotong detail
                DataSet dsPemotongDetail = _IncomeTaxReportBAL.LoadPemotong_Detail(GetLinkObj(), GetLinkToken());
                if (dsPemotongDetail.Tables.Count > 0)
                {
                    if (dsPemotongDetail.Tables[0].Rows.Count > 0 && dsPemotongDetail.Tables[0].Rows[0]["YEAR"].ToString().Trim() == LoginSession.Year)
                        isValid = true;
                    else
                        isValid = false;
                }
                if (!isValid)
                {
                    this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Please go to setting to setup pemotong detail.", false);
                    return;
                }
            }
            // Every other report value skips the check and exports straight to Excel.
            ExportReport(ReportFormat.Excel); 
        }

        /// <summary>
        ///2023-03-13 Amendment 2023 print out form 1721 A1, the position of no Npwp and KTP not align with the template. Created new button just for revised and new 1721 A1 format
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnExcelFormat1721A1_Click(object sender, EventArgs e)
        {
            // Sets the flag before the same pemotong check and export as the plain Excel button.
            // ExportReport then loads the _Excel template for report "3", and CreateReport3 writes
            // UserId instead of Month and Year.
            IS_Excel_Format = "T"; //use new excel format
            bool isValid = false;
            if (ddlReportS.SelectedValue == "3")
            { //check if got setup pemotong detail
                DataSet dsPemotongDetail = _IncomeTaxReportBAL.LoadPemotong_Detail(GetLinkObj(), GetLinkToken());
                if (dsPemotongDetail.Tables.Count > 0)
                {
                    if (dsPemotongDetail.Tables[0].Rows.Count > 0 && dsPemotongDetail.Tables[0].Rows[0]["YEAR"].ToString().Trim() == LoginSession.Year)
                        isValid = true;
                    else
                        isValid = false;
                }
                if (!isValid)
                {
                    this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Please go to setting to setup pemotong detail.", false);
                    return;
                }
            }
            ExportReport(ReportFormat.Excel);
        }

        /// <summary>
        /// Runs the same pemotong check as the Excel buttons, then renders the filled workbook to
        /// PDF. For report "3" this always uses the standard 1721-A1 template, because
        /// IS_Excel_Format is empty on this request.
        /// </summary>
        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
             bool isValid = false;
            if (ddlReportS.SelectedValue == "3")
            { //check if got setup pemotong detail
                DataSet dsPemotongDetail = _IncomeTaxReportBAL.LoadPemotong_Detail(GetLinkObj(), GetLinkToken());
                if (dsPemotongDetail.Tables.Count > 0)
                {
                    if (dsPemotongDetail.Tables[0].Rows.Count > 0 && dsPemotongDetail.Tables[0].Rows[0]["YEAR"].ToString().Trim() == LoginSession.Year)
                        isValid = true;
                    else
                        isValid = false;
                }
                if (!isValid)
                {
                    this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Please go to setting to setup pemotong detail.", false);
                    return;
                }
            }
            ExportReport(ReportFormat.PDF);
           
        }
        /// <summary>
        /// Selects the output branch in ExportReport. PDF has its own case, and any other value
        /// falls to the Excel default.
        /// </summary>
        private enum  ReportFormat { Excel = 1, PDF = 2 };
        /// <summary>
        /// Lets the user reopen the company and data selection dialog. It re-reads the company code
        /// from the session, because the choice may have changed since Page_Load.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            //company code for load
            _company = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.Trim();

            if (_company.ToUpper() == "ALL")
                this.JQueryDialogDataSelection();
            else
                this.JQueryDialogDataSelection("opener");
        }
        #endregion
        /// <summary>
        /// Two steps. First the dropdown value picks the template path, the CreateReport method and
        /// the download name. Then the filled workbook is streamed into the response. A value with
        /// no case, or a CreateReport method that returned null after an error, leaves xls null,
        /// and the method returns without touching the response.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            FlexCel.Core.ExcelFile xls = null;
            string reportName = "";

            switch (ddlReportS.SelectedValue)
            {
                // Each case passes a virtual path that the CreateReport method maps with
                // Server.MapPath. reportName only sets the suggested download file name, with
                // ".pdf" or ".xls" added later.
                case "0":
                    xls = this.CreateReport("~/epayroll/upload/reportflex/indonesia/Form 1721.xls");
                    reportName = "SPT_Masa_Pajak_Penghasilan_Pasal_21_26";
                    break;
                case "1":
                    xls = this.CreateReport1("~/epayroll/upload/reportflex/indonesia/Daftar_Bukti_Pemotongan_Penghasilan_Pasal_21_26.xls");
                    reportName = "Daftar_Bukti_Pemotongan_Penghasilan_Pasal_21_26";
                    break;

                case "2": //Form 1721-II
                    xls = this.CreateReport2("~/epayroll/upload/reportflex/indonesia/Form 1721-II.xls");
                    reportName = "Form 1721-II";
                    break;

                case "3": //2022-12-22 3d006 Form 1721A1
                    // Report "3" is the only case with two templates. The _Excel template is
                    // chosen only when btnExcelFormat1721A1_Click set the flag earlier in this
                    // request.
                    if (IS_Excel_Format == "T")
                    {
                        xls = this.CreateReport3("~/epayroll/upload/reportflex/indonesia/Form 1721-A1_Excel.xls");
                        reportName = "Form 1721-A1_Excel";
                    }
                    else
                    {
                        xls = this.CreateReport3("~/epayroll/upload/reportflex/indonesia/Form 1721-A1_NEW.xls");
                        reportName = "Form 1721-A1";
                    }
                    break;
                case "4": //Form 1721A2
                    xls = this.CreateReport4("~/epayroll/upload/reportflex/indonesia/Form 1721-A2.xls");
                    reportName = "Form 1721-A2";
                    break;
                case "5": //Form 1721T
                    xls = this.CreateReport5("~/epayroll/upload/reportflex/indonesia/Form 1721-T.xls");
                    reportName = "Form 1721-T";
                    break;

                case "6": //Form PPH2126final
                    xls = this.CreateReport6("~/epayroll/upload/reportflex/indonesia/Form PPh-2126-final.xls");
                    reportName = "Form PPh-2126-final";
                    break;

                case "7": //For PPH21 Final
                    xls = this.CreateReport7("~/epayroll/upload/reportflex/indonesia/Form PPh-21-Final.xls");
                    reportName = "Form PPh-21-Final";
                    break;

                case "8": //2022-12-16 3d001 Daftar Bukti Pemotongan PPh 21/26
                    xls = this.CreateReport8("~/epayroll/upload/reportflex/indonesia/Daftar Bukti PPh-2126.xls");
                    reportName = "Daftar Bukti Pemotongan PPH21_26";
                    break;
                case "9": //2024-05-03 3d001 Report format 4.1 SSP
                    xls = this.CreateReport9("~/epayroll/upload/reportflex/indonesia/Formulir Surat Setoran Pajak (SSP).xls");
                    reportName = "Formulir Surat Setoran Pajak (SSP)";
                    break;
            }
            if (xls == null)
                return;

            // The whole file is built in memory so that its exact length can go into the
            // Content-Length header before the bytes are written.
            using (MemoryStream stream = new MemoryStream())
            {
                switch (reportFormat)
                {
                    case ReportFormat.PDF:
                        using (FlexCel.Render.FlexCelPdfExport PDFexport = new FlexCel.Render.FlexCelPdfExport())
                        {
                            PDFexport.Workbook = xls;
                            PDFexport.BeginExport(stream);
                            // Renders every visible sheet into one PDF. The false argument asks
                            // for no bookmark per sheet, and "REPORT" is the bookmark name passed
                            // along with it.
                            PDFexport.ExportAllVisibleSheets(false, "REPORT");
                            PDFexport.EndExport();

                            //Write 
                            stream.Position = 0;
                            Response.Clear();
                            // The cookie carries the hidden TokenValue field back with the file,
                            // so client-side script can match the download to the request it
                            // started.
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", Path.GetFileName(reportName + ".pdf")));
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentType = "application/pdf";
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.BinaryWrite(stream.ToArray());
                            // Response.End stops the request after the file bytes, so no page
                            // markup is added to the download. In ASP.NET it does this by raising
                            // a ThreadAbortException.
                            Response.End();

                        }
                        break;
                    default:
                        // The default branch saves the workbook in its native format to the same
                        // memory stream and sends it with an Excel content type and an .xls name.
                        xls.Save(stream);

                        //Write
                        stream.Position = 0;
                        Response.Clear();
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", Path.GetFileName(reportName + ".xls")));
                        Response.AddHeader("Content-Length", stream.Length.ToString(CultureInfo.InvariantCulture));
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(stream.ToArray());
                        Response.End();

                        break;
                }
            }

        }

        /// <summary>
        /// Fills the SSP payment form. A single SSPReport call returns a Linkobject that already
        /// holds the amount, its spelled-out text, the NPWP, the taxpayer name and two address
        /// lines. Only the period comes from the page fields.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport9(string FileName)
        {
            try
            {
                FlexCel.XlsAdapter.XlsFile newFile = new FlexCel.XlsAdapter.XlsFile(true);
                string strFile = Server.MapPath(FileName);
                Linkobject linkobject = new Linkobject();
                linkobject = this._IncomeTaxReportBAL.SSPReport(GetLinkObj(), GetLinkToken());

                if (!string.IsNullOrEmpty(strFile))
                {
                    newFile.Open(strFile);

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        // The amount goes to the template as a double so that Excel formats it as
                        // a number, not as text.
                        double total = Convert.ToDouble(linkobject.JUMLAH_PEMBAYARAN);
                        fr.SetValue("Amount", total);
                        fr.SetValue("StringAmount", linkobject.TERBILANG.ToString().Trim());
                        int i = 1;

                        // Dots are removed and each remaining character goes into its own cell,
                        // NPWP1, NPWP2 and so on. A 15-character value fills NPWP1 to NPWP15. A
                        // 12-character value fills NPWP1 to NPWP12, and the loop below blanks
                        // NPWP13 to NPWP15 so that no template tag is left unset.
                        string npwp = linkobject.NPWP.ToString().Trim().Replace(".", "");

                        for (int k = 0; k < npwp.Length; k++)
                        {
                                char _Char = npwp[k];
                                fr.SetValue("NPWP" + i.ToString(), _Char);
                                i++;
                        }
                        while (i <= 15)
                        {
                            fr.SetValue("NPWP" + i.ToString(), "");
                            i++;
                        }
                        
                        fr.SetValue("Company", linkobject.NAMAWP);
                        fr.SetValue("Address1", linkobject.ALAMAT1.ToString().Trim());
                        fr.SetValue("Address2", linkobject.ALAMAT2.ToString().Trim());

                        // The full month goes in as is. The year is split into its third and
                        // fourth characters, so "2024" gives Year1 "2" and Year2 "4".
                        fr.SetValue("Month", period.Month);
                        fr.SetValue("Year1", period.Year.Substring(2, 1));
                        fr.SetValue("Year2", period.Year.Substring(3, 1));

                        fr.Run(newFile);

                        return newFile;
                    }
                }
                else
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Invalid file path for template!", false);
                    return null;
                }

            }
            catch (Exception ex)
            {
                // Out-of-memory is detected by searching the exception message text. It triggers a
                // collection and a prompt to narrow the range. Any other error shows its message.
                // Both paths return null, so ExportReport sends nothing.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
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
        /// 2022-12-16 3d001
        /// 2022-01-09 3d002 fix electronic signature, alert if total data>20, submit via esspt
        /// </summary>   
        private FlexCel.Core.ExcelFile CreateReport8(string FileName)
        {
            // Fills the Daftar Bukti list from LoadDaftarBuktiReport plus a header of company
            // NPWP, login month and year, and the date typed into txtTanggal.
            try
            {
                FlexCel.XlsAdapter.XlsFile newFile = new FlexCel.XlsAdapter.XlsFile(true);
                string strFile = Server.MapPath(FileName);

                if (!string.IsNullOrEmpty(strFile))
                {
                    newFile.Open(strFile);

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet newDs = _IncomeTaxReportBAL.LoadDaftarBuktiReport(GetLinkObj(), GetLinkToken());

                        if (newDs != null)
                        {
                            newFile.Open(strFile);
                            fr.AddTable(newDs);//insert record
                            // More than 20 rows stops the export. The user is warned with the
                            // record count and told to use the e-SPT form, and null is returned,
                            // so no file is produced.
                            if(newDs.Tables[0].Rows.Count > 20) { 
                                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "You have " + newDs.Tables[0].Rows.Count.ToString() + " records, please submit e-SPT form.", false);
                                return null;
                            }

                        }

                        // The NPWP is the first value returned for the company and statutory code,
                        // trimmed. No list, or an empty list, leaves it empty.
                        List<object> newList = new List<object>();
                        newList = _IncomeTaxReportBAL.LoadTransValuebyCompanyandStatutoryCode(GetLinkObj(), GetLinkToken());
                        string NPWP = string.Empty;
                        if (newList.Count > 0)
                            NPWP = newList[0].ToString().Trim();

                        // The header prints the NPWP in three parts. A value shorter than 15
                        // characters blanks all three. Otherwise, for a 20-character value, NPWP1
                        // takes characters 0 to 11, NPWP2 takes characters 13 to 15 and skips
                        // character 12, and NPWP3 takes the last three, characters 17 to 19.
                        if (NPWP.Length < 15)
                        {
                            fr.SetValue("NPWP1", "");
                            fr.SetValue("NPWP2", "");
                            fr.SetValue("NPWP3", "");
                        }
                        else
                        {
                            fr.SetValue("NPWP1", NPWP.Substring(0, 12));
                            fr.SetValue("NPWP2", NPWP.Substring(13, 3));
                            fr.SetValue("NPWP3", NPWP.Substring(NPWP.Length - 3, 3));
                        }

                        fr.SetValue("month", LoginSession.Month);
                        fr.SetValue("year", LoginSession.Year);
                        // Each slash in the typed date becomes a dash before it is placed in the
                        // Tanggal cell.
                        fr.SetValue("Tanggal", txtTanggal.Text.ToString().Trim().Replace("/", "-"));

                        fr.Run(newFile);
                    }
                    return newFile;
                }
                else
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Invalid file path for template!", false);
                    return null;
                }

            }
            catch (Exception ex)
            {
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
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
        /// Builds the final PPh 21 slip for the one employee chosen in ddlEmployee. It uses the
        /// query, period, company and access token fields set in Page_Load instead of the link
        /// objects.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport7(string FileName)
        {
            Employee newEmployee = new Employee();
            try
            {
                FlexCel.XlsAdapter.XlsFile newFile = new FlexCel.XlsAdapter.XlsFile(true);
                string strFile = Server.MapPath(FileName);

                newEmployee.No = ddlEmployee.SelectedValue;
               
                if (!string.IsNullOrEmpty(strFile))
                {
                    newFile.Open(strFile);
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet newdt = _employeeBAL.LoadCutEvidencebyEmployeeandQueryandPeriod(newEmployee,query, period, accesstoken);
                        // Only the first returned row is used. If there are no rows, none of these
                        // values are set and the template runs with its tags unfilled.
                        if (newdt != null && newdt.Tables.Count > 0 && newdt.Tables[0].Rows.Count>0)
                        {
                            DataRow row = newdt.Tables[0].Rows[0];
                            fr.SetValue("Company", _companyBAL.LoadNamebyCode(company, accesstoken));
                            fr.SetValue("Inco", row["Inco"]);
                            fr.SetValue("Gross_wage", row["Gross_wage"]);
                            fr.SetValue("address1", row["addr1"]);
                            fr.SetValue("address2", row["addr2"]);
                            fr.SetValue("emp_name", row["emp_name"]);
                            fr.SetValue("AmountText", row["amounttext"]);
                            fr.SetValue("Char1", row["char1"]);
                            // The print date is the server's current date in "dd MMM yyyy" format,
                            // using the current culture's month abbreviation.
                            fr.SetValue("Date", DateTime.Now.ToString("dd MMM yyyy"));
                           
                            int i = 1;
                            // The employee tax account number is spread one character per cell,
                            // tax_acc_no1 onward, and the loop below blanks any position up to 15
                            // that was not filled. The company registration number below gets the
                            // same treatment under the cincome_tax_no tags.
                            string tax_no = row["income_tax_ac_no"].ToString();
                            foreach (char _Char in tax_no)
                            {
                                fr.SetValue("tax_acc_no" + i.ToString(), _Char);
                                i++;
                            }
                            while (i <= 15)
                            {
                                fr.SetValue("tax_acc_no" + i.ToString(), "");
                                i++;
                            }
                           
                            string c_tax_no = _companyBAL.LoadRegistrationNumberbyCode(company, accesstoken);

                            i = 1;
                            foreach (char _Char in c_tax_no)
                            {
                                fr.SetValue("cincome_tax_no" + i.ToString(), _Char);
                                i++;
                            }
                            while (i <= 15)
                            {
                                fr.SetValue("cincome_tax_no" + i.ToString(), "");
                                i++;
                            }

                        }
                        

                       
                        fr.Run(newFile);
                    }
                    return newFile;
                }
                else
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Invalid file path for template!", false);
                    return null;
                }
             
            }
            catch (Exception ex)
            {
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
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
        /// Fills the PPh 21/26 final form from the cut-evidence data for the whole query and
        /// period.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport6(string FileName)
        {
            try
            {
                FlexCel.XlsAdapter.XlsFile newFile = new FlexCel.XlsAdapter.XlsFile(true);
                string strFile = Server.MapPath(FileName);

                if (!string.IsNullOrEmpty(strFile))
                {
                    newFile.Open(strFile);
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet newdt = _employeeBAL.LoadCutEvidencebyQueryandPeriod(query, period, accesstoken);
                        if (newdt != null && newdt.Tables.Count > 0)
                        {
                            // The first table is renamed "Details" because FlexCel binds a
                            // DataTable to the template range by its table name.
                            newdt.Tables[0].TableName = "Details";

                            // Month and year are split into single-character cells. Month "05"
                            // gives Month1 "0" and Month2 "5", and year "2024" gives Year1 "2" and
                            // Year2 "4". This assumes a two-character month and a four-character
                            // year.
                            fr.SetValue("Month1", period.Month.Substring(0, 1));
                            fr.SetValue("Month2", period.Month.Substring(1, 1));
                            fr.SetValue("Year1", period.Year.Substring(2, 1));
                            fr.SetValue("Year2", period.Year.Substring(3, 1));
                            fr.AddTable(newdt);
                        }
                        fr.Run(newFile);
                    }
                    return newFile;
                }
                else
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Invalid file path for template!", false);
                    return null;
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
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
        /// Fills Form 1721-T from Load1721_T. The first table is renamed "New" so that it binds to
        /// the template range of that name. The period digits are split as in CreateReport6.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport5(string FileName)
        {
            
            try
            {
                FlexCel.XlsAdapter.XlsFile newFile = new FlexCel.XlsAdapter.XlsFile(true);
                string strFile = Server.MapPath(FileName);

                if (!string.IsNullOrEmpty(strFile))
                {
                    newFile.Open(strFile);
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet newdt = _IncomeTaxReportBAL.Load1721_T(GetLinkObj(), GetLinkToken());
                        if (newdt != null)
                        {
                            newdt.Tables[0].TableName = "New";

                            fr.SetValue("Month1", period.Month.Substring(0, 1));
                            fr.SetValue("Month2", period.Month.Substring(1, 1));
                            fr.SetValue("Year1", period.Year.Substring(2, 1));
                            fr.SetValue("Year2", period.Year.Substring(3, 1));
                            fr.AddTable(newdt);
                        }
                        fr.Run(newFile);
                    }
                    return newFile;
                }
                else
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Invalid file path for template!", false);
                    return null;
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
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
        /// Form 1721-A2 [#2024-3f017]
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport4(string FileName)
        {

            // Builds the 1721-A2 detail table by merging two result sets. The main per-employee
            // rows from Load1721_A2 are copied, and seven allowance columns from LoadTemp1721_A2
            // are joined on employee number and year.
            try
            {
                FlexCel.XlsAdapter.XlsFile newFile = new FlexCel.XlsAdapter.XlsFile(true);
                string strFile = Server.MapPath(FileName);

                if (!string.IsNullOrEmpty(strFile))
                {
                    newFile.Open(strFile);
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet newdtNew = new System.Data.DataSet();
                        DataTable dtFamily = new System.Data.DataTable();
                        
                        DataTable dt = new System.Data.DataTable();
                            dtFamily = _IncomeTaxReportBAL.LoadTemp1721_A2(GetLinkObj(), GetLinkToken()).Tables[0];
                            dt = _IncomeTaxReportBAL.Load1721_A2(GetLinkObj(), GetLinkToken()).Tables[0].Clone();
                            dt = _IncomeTaxReportBAL.Load1721_A2(GetLinkObj(), GetLinkToken()).Tables[0].Copy();



                            // The added columns are typed decimal, so the template gets numbers.
                            // Any value read from the family table must convert with
                            // Convert.ToDecimal.
                            dt.Columns.Add("WIFE", typeof(decimal));
                            dt.Columns.Add("CHILD", typeof(decimal));
                            dt.Columns.Add("BENEFIT", typeof(decimal));
                            dt.Columns.Add("STRUCTURE", typeof(decimal));
                            dt.Columns.Add("RICE", typeof(decimal));
                            dt.Columns.Add("COURSE", typeof(decimal));
                            dt.Columns.Add("OTHERS", typeof(decimal));

                            foreach (System.Data.DataRow dr in dt.Rows)
                            {

                                // The lookup matches trimmed EMP_NO and YEAR values. When several
                                // family rows match, each one overwrites the same seven cells, so
                                // the last match wins.
                                System.Data.DataRow[] foundRows = dtFamily.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'" + " AND [YEAR]='" + dr["YEAR"].ToString().Trim() + "'");
                                if (foundRows.Length != 0)
                                {
                                    foreach (System.Data.DataRow drFR in foundRows)
                                    {
                                        dr["WIFE"] = Convert.ToDecimal(drFR["WIFE"].ToString().Trim());
                                        dr["CHILD"] = Convert.ToDecimal(drFR["CHILD"].ToString().Trim());
                                        dr["BENEFIT"] = Convert.ToDecimal(drFR["BENEFIT"].ToString().Trim());
                                        dr["STRUCTURE"] = Convert.ToDecimal(drFR["STRUCTURE"].ToString().Trim());
                                        dr["RICE"] = Convert.ToDecimal(drFR["RICE"].ToString().Trim());
                                        dr["COURSE"] = Convert.ToDecimal(drFR["COURSE"].ToString().Trim());
                                        dr["OTHERS"] = Convert.ToDecimal(drFR["OTHERS"].ToString().Trim());
                                    }
                                }
                                else
                                {
                                    // An employee with no family row gets zeros, not DBNull, so
                                    // the template's sums and formats still see numbers.
                                    dr["WIFE"] = 0;
                                    dr["CHILD"] = 0;
                                    dr["BENEFIT"] = 0;
                                    dr["STRUCTURE"] = 0;
                                    dr["RICE"] = 0;
                                    dr["COURSE"] = 0;
                                    dr["OTHERS"] = 0;
                                }

                            }

                        // The merged table is put into a new DataSet and renamed "Details" for the
                        // template. The NPWP goes in as one dotless string, not split into cells
                        // as the SSP form does.
                        newdtNew.Tables.Add(dt);
                        if (newdtNew != null && newdtNew.Tables.Count > 0)
                        {
                            newdtNew.Tables[0].TableName = "Details";
                            List<object> newList = new List<object>();
                            newList = _IncomeTaxReportBAL.LoadTransValuebyCompanyandStatutoryCode(GetLinkObj(), GetLinkToken());
                            string NPWP = string.Empty;
                            if (newList.Count > 0)
                                NPWP = newList[0].ToString().Trim().Replace(".", "");
                            fr.SetValue("Company", _IncomeTaxReportBAL.LoadNamebyCode(GetLinkObj(), GetLinkToken()));
                            fr.SetValue("NPWP", NPWP);
                            fr.SetValue("Year1", period.Year.Substring(2, 1));
                            fr.SetValue("Year2", period.Year.Substring(3, 1));
                            fr.AddTable(newdtNew);
                        }

                        fr.Run(newFile);
                    }
                    return newFile;
                }
                else
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Invalid file path for template!", false);
                    return null;
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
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
        /// 2022-12-22 3d005 Form 1721A1
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport3(string FileName)
        {
            // Fills Form 1721-A1. The dataset comes from a separate loader when the customized
            // company setting equals one specific code, and from the standard loader otherwise.
            try
            {
                FlexCel.XlsAdapter.XlsFile newFile = new FlexCel.XlsAdapter.XlsFile(true);
                string strFile = Server.MapPath(FileName);

                if (!string.IsNullOrEmpty(strFile))
                {
                    newFile.Open(strFile);
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        string coy = EPayrollSession.Customize_Company.ToUpper().Trim();
                        DataSet newdt = coy == "TORDALIO_ID" ? _IncomeTaxReportBAL.Load1721_A1_Tordalio(GetLinkObj(), GetLinkToken()) : _IncomeTaxReportBAL.Load1721_A1(GetLinkObj(), GetLinkToken());
                        if (newdt != null && newdt.Tables.Count > 0)
                        {
                            // Only the first table is renamed "Details", and the whole dataset is
                            // added, so any further tables keep their own names.
                            newdt.Tables[0].TableName = "Details";
                            List<object> newList = new List<object>();
                            newList = _IncomeTaxReportBAL.LoadTransValuebyCompanyandStatutoryCode(GetLinkObj(), GetLinkToken());
                            string NPWP = string.Empty;
                            if (newList.Count > 0)
                                NPWP = newList[0].ToString().Trim().Replace(".", "");
                            fr.SetValue("NPWP", NPWP);
                            fr.SetValue("Company", _IncomeTaxReportBAL.LoadNamebyCode(GetLinkObj(), GetLinkToken()));
                            // The newer Excel layout prints the user id and no period. The
                            // standard layout prints the trimmed period month and year instead.
                            if (IS_Excel_Format == "T")
                                fr.SetValue("UserId", EPayrollSession.sUserId);
                            else
                            {
                                fr.SetValue("Month", period.Month.ToString().Trim());
                                fr.SetValue("Year", period.Year.ToString().Trim());
                            }
                            fr.AddTable(newdt);
                        }

                        fr.Run(newFile);
                    }
                    return newFile;
                }
                else
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Invalid file path for template!", false);
                    return null;
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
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
        /// Form 1721-II[#2024-3f015]
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport2(string FileName)
        {
            // Fills Form 1721-II from Load1721_II, which must return at least three tables. They
            // are named Resign, New and NewAcc in that order to match the template ranges. With
            // fewer tables, no values are set and the template runs empty.
            try
            {
                FlexCel.XlsAdapter.XlsFile newFile = new FlexCel.XlsAdapter.XlsFile(true);
                string strFile = Server.MapPath(FileName);

                if (!string.IsNullOrEmpty(strFile))
                {
                    newFile.Open(strFile);
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet newdt = _IncomeTaxReportBAL.Load1721_II(GetLinkObj(), GetLinkToken());
                        if (newdt != null && newdt.Tables.Count > 2)
                        {

                            newdt.Tables[0].TableName = "Resign";
                            newdt.Tables[1].TableName = "New";
                            newdt.Tables[2].TableName = "NewAcc";

                            fr.SetValue("Month1", period.Month.Substring(0, 1));
                            fr.SetValue("Month2", period.Month.Substring(1, 1));
                            fr.SetValue("Year1", period.Year.Substring(2, 1));
                            fr.SetValue("Year2", period.Year.Substring(3, 1));
                            fr.AddTable(newdt);
                        }

                        fr.Run(newFile);
                    }
                    return newFile;
                }
                else
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Invalid file path for template!", false);
                    return null;
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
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
        /// revised form 1721-I[#2024-3f010]
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport1(string FileName)
        {
            // Fills the revised 1721-I form. It binds the detail rows and also totals them into
            // two brackets, split by the isMorePKTP flag.
            try
            {
                FlexCel.XlsAdapter.XlsFile newFile = new FlexCel.XlsAdapter.XlsFile(true);
                string strFile = Server.MapPath(FileName);

                if (!string.IsNullOrEmpty(strFile))
                {
                    newFile.Open(strFile);
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet newdt = _IncomeTaxReportBAL.Load1721_I(GetLinkObj(), GetLinkToken());
                        if (newdt != null && newdt.Tables.Count > 0)
                        {
                            newdt.Tables[0].TableName = "Details";
                            //amendment 2024 -- bracket 1 department count and income must split 
                            decimal MoreIncome = 0; decimal LessIncome = 0;
                            decimal LessGrossWage = 0; decimal MoreGrossWage = 0;
                            int count = 0;

                            // A row whose flag is "1" adds to the More totals, and every other row
                            // adds to the Less totals and the count. For example, rows (1, income
                            // 100, gross 150), (0, 40, 60) and (0, 10, 20) give MoreIncome 100,
                            // MoreGrossWage 150, LessIncome 50, LessGrossWage 80 and count 2.
                            foreach (DataRow dr in newdt.Tables[0].Rows)
                            {
                                if (dr["isMorePKTP"].ToString() == "1")
                                {
                                    MoreIncome += Convert.ToDecimal(dr["Income"].ToString());
                                    MoreGrossWage += Convert.ToDecimal(dr["GrossWage"].ToString());
                                }
                                else
                                {
                                    LessIncome += Convert.ToDecimal(dr["Income"].ToString());
                                    LessGrossWage += Convert.ToDecimal(dr["GrossWage"].ToString());
                                    count++;
                                }
                            }

                            fr.SetValue("count", count);
                            fr.SetValue("MoreIncome", MoreIncome);
                            fr.SetValue("LessIncome", LessIncome);
                            fr.SetValue("MoreGrossWage", MoreGrossWage);
                            fr.SetValue("LessGrossWage", LessGrossWage);

                            fr.SetValue("Year1", period.Year.Substring(2, 1));
                            fr.SetValue("Year2", period.Year.Substring(3, 1));
                            fr.AddTable(newdt);
                        }

                        fr.Run(newFile);
                    }
                    return newFile;
                }
                else
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Invalid file path for template!", false);
                    return null;
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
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
        /// Packs the request context used by every IncomeTaxIndo service call: query filters,
        /// wage-hiding flag, login period, company, year and user. A new object is built on each
        /// call. EMP_NO is left empty, so the calls cover all employees in the query, not a single
        /// one.
        /// </summary>
        private Linkobject GetLinkObj()
        {
            Linkobject linkObj = new Linkobject();
            EMSGlobal _eMSGlobal = new EMSGlobal();

            linkObj.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            linkObj.UQuery = _eMSGlobal.EmsGlobalQuery();
            // Here the wage flag comes from ReportEngine.HideWage, while Page_Load takes it from
            // the session token.
            linkObj.WageQuery = ReportEngine.HideWage();

            linkObj.Period = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period;
            linkObj.CCode = _company;
            linkObj.YEAR = LoginSession.Year;
            linkObj.USERID = EPayrollSession.sUserId;
            linkObj.EMP_NO = "";

            return linkObj;
        }
        /// <summary>
        /// Turns the session DbToken into a LinkToken for the service calls. When a token exists,
        /// it also pushes the same settings into DbConnect's global database variables before
        /// copying server, database, user, id and source mode across.
        /// </summary>
        private LinkToken GetLinkToken()
        {
            LinkToken linktoken = new LinkToken();
             DbToken newToken = Session["DbToken"] as DbToken; 
            if (newToken != null)
            {
                DbConnect.SetDbVar(
                    newToken.Server,
                    newToken.Database, newToken.User, newToken.Id, newToken.DbSource, newToken.PromptDebugInfo, newToken.DebugFilePath);
            }
            linktoken.ServerMode = newToken.Server;
            linktoken.Path = newToken.Database;
            linktoken.DBUser = newToken.User;
            linktoken.DBPassword = newToken.Id;
            // DbSource is stored as text in the token and parsed to a short for Mode, so it must
            // hold a whole number.
            linktoken.Mode = Convert.ToInt16(newToken.DbSource.ToString().Trim());
            linktoken.Encrypt = EPayrollSession.IsEncrypt;
            return linktoken;
        }


        /// <summary>
        /// Form 1721 (SPT Masa PPh 21/26)
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public FlexCel.Core.ExcelFile CreateReport(string FileName)
        {
            // These two locals are not passed on. Each service call below builds a fresh
            // Linkobject and LinkToken.
            Linkobject linkObj = new Linkobject();
            LinkToken linkToken = new LinkToken();

            try
            {
                FlexCel.XlsAdapter.XlsFile newFile = new FlexCel.XlsAdapter.XlsFile(true);
                string strFile = Server.MapPath(FileName);

                if (!string.IsNullOrEmpty(strFile))
                {
                    newFile.Open(strFile);
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        // Each employee group sets three template values named after its tenure
                        // code. A group with CODE "A" fills "ACount", "AGrossWage" and "AInco", so
                        // the template must hold tags for every code the service can return.
                        List<EmployeeGroup> paraEmployeeGroup = _IncomeTaxReportBAL.LoadGrossWageandIncobyandQueryandPeriod(GetLinkObj(), GetLinkToken());
                        // If the service returns no groups, the header values below are skipped as
                        // well and the template runs with nothing set.
                        if (paraEmployeeGroup.Count() > 0)
                        {
                            foreach (EmployeeGroup item in paraEmployeeGroup)
                            {
                                fr.SetValue(item.TenureService.CODE + "Count", item.Count);
                                fr.SetValue(item.TenureService.CODE + "GrossWage", item.GrossWage);
                                fr.SetValue(item.TenureService.CODE + "Inco", item.Income);
                            }

                            List<object> newList = new List<object>();
                            newList = _IncomeTaxReportBAL.LoadTransValuebyCompanyandStatutoryCode(GetLinkObj(), GetLinkToken());
                            string NPWP = string.Empty;
                            if (newList.Count > 0)
                                NPWP = newList[0].ToString().Trim().Replace(".", "");
                            fr.SetValue("NPWP", NPWP);
                            fr.SetValue("Company", _IncomeTaxReportBAL.LoadNamebyCode(GetLinkObj(), GetLinkToken()));


                            List<object> newListAddress = new List<object>();
                            newListAddress = _IncomeTaxReportBAL.LoadAddress1AndAddress2AndEmailandPhoneNumber(GetLinkObj(), GetLinkToken());

                            fr.SetValue("Address1", newListAddress[0].ToStringTrim());
                            fr.SetValue("Address2", newListAddress[1].ToStringTrim());
                            fr.SetValue("PhoneNumber", newListAddress[2].ToStringTrim());
                            fr.SetValue("Email", newListAddress[3].ToStringTrim());


                            fr.SetValue("Year", period.Year);
                            fr.SetValue("Month", period.Month);
                        }

                        fr.Run(newFile);
                    }
                    return newFile;
                }
                else
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Invalid file path for template!", false);
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Same out-of-memory check as the other report builders, but the message is shown
                // through MsgBoxPayroll with an error icon instead of MsgBox.ErrPrompt. Null is
                // still returned, so ExportReport sends nothing.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "The Data Size is too large, please shorten the date range!", false);
                    return null;
                }
                else
                {
                    this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, ex.Message, false);
                    return null;
                }
            }

        }
   
    }
}
