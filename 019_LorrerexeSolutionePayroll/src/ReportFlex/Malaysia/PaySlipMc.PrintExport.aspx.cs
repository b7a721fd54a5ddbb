/*
 * Builds and delivers payslip reports from the page's filter controls and session values. LoadData
 * turns the checkbox, dropdown and session settings into a search dictionary, saves the filter
 * choices through SetCookie, fetches a DataSet from the multi-currency service, and masks NRIC
 * values for Singapore. GetExcelPayslip turns a DataSet into a FlexCel workbook, either through a
 * company-specific payslip class or, when none matches, through CreateReport, which fills an Excel
 * template and calls LoadData again itself. ExportPayslipFlexcel and ExportReport write the
 * workbook to the HTTP response as PDF or Excel, and getByte renders one employee's payslip into a
 * PDF byte array. btnClear_Click asks the same service to clear stored payslips for the chosen
 * cycle and employee range, and AuditTrail writes one audit record against TPAYSLIP.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Reports.Payslip;
using Lorrerex.eSolution.Class;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.Data;
using System.Web;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.ServiceModel;
using Newtonsoft.Json;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class PaySlipMc : EPayrollBasePage
    {
        /// <summary>
        /// Renders one employee's payslip as PDF bytes by copying only that employee's rows from
        /// the four source tables into a new DataSet and passing it to GetExcelPayslip. Returns
        /// null when the source has no employee rows or no workbook could be built.
        /// </summary>
        private byte[] getByte(string EmpNo, DataSet ds)
        {
            byte[] byteReturn = null;
            DataSet dsEmp = new DataSet();

            DataTable dtNew = ds.Tables["dtEmployee"].Clone();
            // EmpNo is matched by exact EMPCODE equality in DataTable filter syntax. Unlike the
            // three tables below, this copy has no Any() guard, so EmpNo must match at least one
            // dtEmployee row: CopyToDataTable throws on an empty row set.
            DataRow[] drs = ds.Tables["dtEmployee"].Select("EMPCODE='" + EmpNo + "'");
            dtNew = drs.CopyToDataTable();

            DataTable dtmidNew = ds.Tables["dtMid"].Clone();
            DataRow[] drs2 = ds.Tables["dtMid"].Select("EMPCODE='" + EmpNo + "'");
            // This keeps the clone when the employee has no dtMid rows.
            if (drs2.Any()) dtmidNew = drs2.CopyToDataTable();

            // dtYTD and dtBank follow the same pattern as dtMid: with no matching rows they stay
            // empty clones, so the table and its columns still exist for the template.
            DataTable dtYTDNew = ds.Tables["dtYTD"].Clone();
            DataTable dtBankNew = ds.Tables["dtBank"].Clone();
            DataRow[] drsYTD = ds.Tables["dtYTD"].Select("EMPCODE='" + EmpNo + "'");
            DataRow[] drsBank = ds.Tables["dtBank"].Select("EMPCODE='" + EmpNo + "'");
            if (drsYTD.Any()) dtYTDNew = drsYTD.CopyToDataTable();
            if (drsBank.Any()) dtBankNew = drsBank.CopyToDataTable();

            // The four tables must be added in exactly this order, because the renaming below
            // works by index.
            dsEmp.Tables.Add(dtNew);
            dsEmp.Tables.Add(dtmidNew);
            dsEmp.Tables.Add(dtYTDNew);
            dsEmp.Tables.Add(dtBankNew);

            // Renaming by index gives the tables the fixed keys dtEmployee, dtMid, dtYTD and
            // dtBank in dsEmp, whatever names the copies had before.
            dsEmp.Tables[0].TableName = "dtEmployee";
            dsEmp.Tables[1].TableName = "dtMid";
            dsEmp.Tables[2].TableName = "dtYTD";
            dsEmp.Tables[3].TableName = "dtBank";

            BinaryReader meBinaryReader = null;

            // This tests the full source DataSet, not dsEmp, so the "No data generated." message
            // appears only when the whole set has no employees.
            if (ds.Tables["dtEmployee"].Rows.Count > 0)
            {
                ExcelFile _ExcelFile = GetExcelPayslip(dsEmp);

                if (_ExcelFile != null)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (FlexCel.Render.FlexCelPdfExport pdfExport = new FlexCel.Render.FlexCelPdfExport())
                        {
                            pdfExport.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                            // FlexCel sheet indexes start at 1, and ExportSheet renders only the
                            // active sheet, so only the first sheet of the payslip workbook
                            // reaches the PDF.
                            _ExcelFile.ActiveSheet = 1;
                            pdfExport.Workbook = _ExcelFile;

                            pdfExport.BeginExport(ms);
                            pdfExport.ExportSheet();
                            pdfExport.EndExport();

                            // The stream is rewound because EndExport leaves the position at the
                            // end; ReadBytes then copies all ms.Length bytes. The int cast limits
                            // the result to about 2 GB.
                            ms.Position = 0;
                            meBinaryReader = new BinaryReader(ms);

                            byteReturn = meBinaryReader.ReadBytes((int)ms.Length);
                        }
                    }
                }
            }
            else
                MsgBoxPayroll(this.Page, MessageIcon.Info, "No data generated.");

            return byteReturn;
        }

        /// <summary>
        /// Sends a clear request (ClearMethod "1") to the multi-currency service for the login
        /// period, the cycle list, the session query with HideWage appended, and the employee range
        /// from the two dropdowns.
        /// </summary>
        protected void btnClear_Click(object sender, EventArgs e)
        {
            AccessTokenDB data = GetAccessTokenDB();
            string Cycle = string.Empty;

            System.Collections.Generic.Dictionary<string, object> SearchDictionary = new System.Collections.Generic.Dictionary<string, object>();
            SearchDictionary.Add("LoginPeriod", LoginSession.Period);
            SearchDictionary.Add("Cycles", cycle);
            SearchDictionary.Add("XQUERY", EPayrollSession.XQuery + ReportEngine.HideWage());
            // The comma list from SetFromTo_SP_Para is rewritten as the inside of a quoted list;
            // for example A01,A02 becomes A01','A02.
            SearchDictionary.Add("EmpList", EMSGlobal.SetFromTo_SP_Para(ddlFromEmpNo, ddlToEmpNo).Replace(",", "','"));
            SearchDictionary.Add("ClearMethod", "1");

            // Collapses the radio value to one pay-cycle letter: "E", "F" and "E,M" all give E; M,
            // S and B pass through; any other value falls back to E. LoadData maps the same radio
            // differently and passes unknown values through trimmed.
            if (rdoCycle.SelectedValue == "E" || rdoCycle.SelectedValue == "F" || rdoCycle.SelectedValue == "E,M")
                Cycle = "E";
            else if (rdoCycle.SelectedValue == "M")
                Cycle = "M";
            else if (rdoCycle.SelectedValue == "S")
                Cycle = "S";
            else if (rdoCycle.SelectedValue == "B")
                Cycle = "B";
            else Cycle = "E";
            SearchDictionary.Add("PayCycle", Cycle);

            MultiCurrencyService.IMultiCurrencyBAL dbConnetBAL = new MultiCurrencyService.MultiCurrencyBALClient();
            // The success message is shown only after the service call returns; nothing here
            // catches an exception from the call.
            dbConnetBAL.PaySlip_TPaySlip_Clear(data, SearchDictionary);

            MsgBoxPayroll(this.Page, MessageIcon.Success, "Clear E-Payslip Process Completed.");
        }

        protected void btnPrintPayslip_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Writes one audit row against TPAYSLIP through a PAYROLL_MAIN built from the session
        /// DbToken, which supplies the connection and transaction. Process is stored both as
        /// FIELDNAME and OP, EMP_NO is left blank, and the user id comes from the session
        /// EPayrollToken; both session entries must be present and of these types, or the casts or
        /// member access throw.
        /// </summary>
        protected void AuditTrail(string Process, string ProcessDesc, string OtherDesc, string Cycle)
        {
            DbToken dbToken = (DbToken)Session["DbToken"];
            PAYROLL_MAIN objMain = new PAYROLL_MAIN(LoginSession.Period, LoginSession.Cycle, dbToken.Database, dbToken.User, dbToken.Id, dbToken.Server);
            var tknAudit = new Lorrerex.DbUtil.DbToken();
            _AUDIT objAudit = new _AUDIT(objMain.CONNECTIONS, objMain.TRANSACTIONS);
            objAudit.AddNew();
            objAudit.TABLENAME = "TPAYSLIP";
            objAudit.FIELDNAME = Process;
            objAudit.OLD_VALUE = objAudit.OLD_VALUE;
            objAudit.NEW_VALUE = objAudit.NEW_VALUE;
            objAudit.USERID = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId;
            objAudit.TRANSTAMP = System.DateTime.Now;
            objAudit.EMP_NO = string.Empty;
            objAudit.OP = Process;
            objAudit.OP_DESC = ProcessDesc;
            objAudit.OTHER_DESC = OtherDesc;
            objAudit.PERIOD = LoginSession.Period;
            objAudit.CYCLE = Cycle;
            objAudit.Save();
            objAudit = null;
        }

        /// <summary>
        /// Fills a payslip template with data from its own LoadData call, so any DataSet the caller
        /// already holds is not used here and SetCookie runs again. Returns null when the template
        /// name is empty or the Report table has no rows; the data must contain a table named
        /// Report.
        /// </summary>
        private ExcelFile CreateReport()
        {
            // The true argument lets this FlexCel XlsFile overwrite existing files when it saves.
            XlsFile _ExcelFile = new XlsFile(true);
            String _strFileName = PayslipTemplateFileName;
            DataSet _meDataSet = new DataSet();

            _meDataSet = LoadData();

            if (!string.IsNullOrEmpty(_strFileName))
            {
                // MapPath resolves the relative template path against the page's folder on the
                // server.
                _ExcelFile.Open(this.MapPath(_strFileName));

                using (FlexCel.Report.FlexCelReport _meFlexCelReport = new FlexCel.Report.FlexCelReport())
                {
                    if (_meDataSet.Tables["Report"].Rows.Count == 0)
                        return null;

                    // Parameters and data must be set before Run, which fills the opened template
                    // in place; the same XlsFile object is then returned.
                    SetParamAndData(_meFlexCelReport, _meDataSet);

                    _meFlexCelReport.Run(_ExcelFile);
                    return _ExcelFile;
                }
            }
            else
            {
                MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return null;
            }
        }

        /// <summary>
        /// Picks the template: the setup parameter MCPayslipPrintSGD equal to "1" takes precedence
        /// over the Print Local checkbox. For example, with the parameter at "1" and chkPrintLocal
        /// checked, the SGD template is still used; with the parameter at "0", the checkbox chooses
        /// between the local template and the default one.
        /// </summary>
        private string PayslipTemplateFileName
        {
            get
            {
                var ba = new Core.BaseAdapter();
                if (ba.LoadSetupParam("MCPayslipPrintSGD", "ePayroll").ToString().Equals("1"))
                {
                    return "Templates/PaySlipMcSGD.xls";
                }
                else if (chkPrintLocal.Checked)
                {
                    return "Templates/PaySlipMc_Local.xls";
                }
                else
                    return "Templates/PaySlipMc.xls";
            }
        }

        /// <summary>
        /// Builds the workbook with CreateReport and sends it as an A4 PDF for ReportFormat.PDF, or
        /// as PaySlipMultiCurrency.xls for any other format, showing an info message instead when
        /// there is no data.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile _ExcelFile = CreateReport();

            if (_ExcelFile == null)
                MsgBoxPayroll(this.Page, MessageIcon.Info, "No data generated.");
            else
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // A4 is set only on this path; ExportPayslipFlexcel leaves the PDF page size
                    // unset.
                    TPaperSize _paperSize = TPaperSize.A4;

                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCel.Render.FlexCelPdfExport pdfExport = new FlexCel.Render.FlexCelPdfExport())
                            {
                                pdfExport.PageSize = new TPaperDimensions(_paperSize);
                                pdfExport.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                                _ExcelFile.ActiveSheet = 1;
                                pdfExport.Workbook = _ExcelFile;

                                pdfExport.BeginExport(ms);
                                pdfExport.ExportSheet();
                                pdfExport.EndExport();

                                ms.Position = 0;

                                Response.Clear();
                                Response.AddHeader("Content-Disposition", string.Format("attachment; filename=PaySlipMultiCurrency.pdf"));
                                // Content-Length comes from the stream length, and ToArray writes
                                // the whole buffer whatever the stream position is, so the two
                                // always agree.
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                // TokenValue's value is sent back in a cookie named
                                // fileDownloadToken together with the file.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.Flush();
                                // Response.End ends the request at this point, so no page
                                // processing runs after the file is sent.
                                Response.End();
                            }
                            break;

                        default:
                            // Saved with no explicit format, unlike the xlsx save in
                            // ExportPayslipFlexcel.
                            _ExcelFile.Save(ms);

                            ms.Position = 0;

                            Response.Clear();
                            Response.AddHeader("Content-Disposition", string.Format("attachment; filename=PaySlipMultiCurrency.xls"));
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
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
        /// Main export path: loads data, builds the workbook through GetExcelPayslip, and streams
        /// it as PDF or xlsx named Payslip_ followed by the login month and year. Load and build
        /// failures are shown in a message box and stop the export; any ReportFormat other than PDF
        /// or Excel writes nothing.
        /// </summary>
        private void ExportPayslipFlexcel(ReportFormat reportFormat)
        {
            DataSet ds = null;

            try
            {
                // LoadData throws when the masking step cannot find the Main table or its NRIC
                // column; the catch turns that into an error message.
                ds = LoadData();
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, true, ex);
                return;
            }            

            if (ds == null)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Dataset is empty.");
                return;
            }

            // The data must contain a dtEmployee table; zero rows gives the info message instead
            // of a file.
            if (ds.Tables["dtEmployee"].Rows.Count > 0)
            {
                ExcelFile _ExcelFile;
                try
                {
                    _ExcelFile = GetExcelPayslip(ds);
                }
                catch (Exception ex)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, true, ex);
                    return;
                }

                if (_ExcelFile != null)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        switch (reportFormat)
                        {
                            case ReportFormat.PDF:
                                using (FlexCel.Render.FlexCelPdfExport pdfExport = new FlexCel.Render.FlexCelPdfExport())
                                {
                                    pdfExport.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                                    _ExcelFile.ActiveSheet = 1;
                                    pdfExport.Workbook = _ExcelFile;

                                    pdfExport.BeginExport(ms);
                                    pdfExport.ExportSheet();
                                    pdfExport.EndExport();

                                    ms.Position = 0;

                                    Response.Clear();
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.AddHeader("Content-Disposition", string.Format("attachment; filename=Payslip_" + LoginSession.Month + "_" + LoginSession.Year + ".pdf"));
                                    Response.AddHeader("Content-Length", ms.Length.ToString());
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.ContentType = "application/pdf";
                                    Response.BinaryWrite(ms.ToArray());
                                    Response.Flush();
                                    Response.End();
                                }
                                break;

                            case ReportFormat.Excel:
                                // Row heights across the workbook are refitted after the data is
                                // filled and before saving, with an adjustment factor of 1.
                                _ExcelFile.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                // Saved explicitly as xlsx, matching the .xlsx file name below.
                                _ExcelFile.Save(ms, TFileFormats.Xlsx);

                                ms.Position = 0;

                                Response.Clear();
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", string.Format("attachment; filename=Payslip_" + LoginSession.Month + "_" + LoginSession.Year + ".xlsx"));
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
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
                MsgBoxPayroll(this.Page, MessageIcon.Info, "No data generated.");
            }
        }

        /// <summary>
        /// Maps the logo dropdown to a LogoPosition and selects a company-specific payslip class by
        /// the upper-cased Customize_Company. When no class matches, it returns CreateReport, which
        /// reloads its own data and ignores ds. Any exception is shown in a message box and null is
        /// returned, so callers treat null as "nothing to send".
        /// </summary>
        private ExcelFile GetExcelPayslip(DataSet ds)
        {
            Core.BaseAdapter adapter = new Core.BaseAdapter();

            try
            {
                PayslipModal objPayslip = null;

                PayslipModal.LogoPosition logoPosition = PayslipModal.LogoPosition.L;
                // A dropdown value other than L, M or R stops here with an error before any report
                // is built.
                switch (ddlLogoPos.SelectedValue)
                {
                    case "L":
                        logoPosition = PayslipModal.LogoPosition.L;
                        break;
                    case "M":
                        logoPosition = PayslipModal.LogoPosition.M;
                        break;
                    case "R":
                        logoPosition = PayslipModal.LogoPosition.R;
                        break;
                    default:
                        MsgBoxPayroll(this.Page, MessageIcon.Error, "Logo position is not defined on either left, right or middle.");
                        return null;
                }

                // Upper-casing makes this company match case-insensitive, while the masking switch
                // in LoadData compares the same value as it is.
                switch (EPayrollSession.Customize_Company.ToUpper())
                {
                    case "DORVOLOR":
                        {
                            objPayslip = new PayslipDORVOLOR(ds, txtPayDate.Text.ToDateTime(), adapter.LoadSetupParam("DORVOLORAddress", "ePayroll").ToString(), adapter.LoadSetupParam("DORVOLORTelNo", "ePayroll").ToString(), chkNonPayrollItem.Checked);
                        }
                        break;
                }

                // A null object means no company-specific class applies.
                if (objPayslip == null)
                {
                    return CreateReport();
                }

                // Leave figures are printed when either leave box is checked. NRIC is printed when
                // either the print box or the mask box is checked, so checking only the mask box
                // still prints a masked NRIC.
                objPayslip.PrintLev = chkAnnual.Checked || chkSick.Checked;
                objPayslip.PrintOcc = chkOccupation.Checked;
                objPayslip.PrintCat = chkCategory.Checked;
                objPayslip.PrintNRIC = chkNRIC.Checked || chkMaskNRIC.Checked;
                objPayslip.MaskNRIC = chkMaskNRIC.Checked;
                // This setting is read here too because, for this company, NRIC masking is left to
                // the payslip class rather than done in LoadData.
                objPayslip.MaskMRICSkipAlphabet = (adapter.LoadSetupParam("skip_nric_alphabet", "ePayroll") == "1");
                objPayslip.PrintCostCenter = chkCostCenter.Checked;
                objPayslip.PrintCertify = chkCertify.Checked;
                objPayslip.PrintRate = chkRate.Checked;
                objPayslip.HideOT = chkHideOT.Checked;
                objPayslip.PrintWorkDay = chkMonthlyWorkDay.Checked;
                objPayslip.PrintLogoPos = logoPosition;
                objPayslip.PrintSDF = chkSDFHRD.Checked;
                return objPayslip.GenerateReport();
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, true, ex);
                return null;
            }
        }

        /// <summary>
        /// Collects the filter settings into the search dictionary, saves them through SetCookie,
        /// fetches the report DataSet from the multi-currency service, and masks NRIC in the Main
        /// table for Singapore unless the company uses its own payslip class.
        /// </summary>
        private DataSet LoadData()
        {
            // Stores the session token in the page field; ProfileCode below reads from it, so a
            // missing session entry fails there.
            ePayrollToken = Session["EPayrollToken"] as EPayrollToken;
            System.Collections.Generic.Dictionary<string, object> SearchDictionary = new System.Collections.Generic.Dictionary<string, object>();

            SearchDictionary.Add("CompanyCode", EPayrollSession.sCompanyCode);
            SearchDictionary.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
            SearchDictionary.Add("LoginPeriod", LoginSession.Period);
            // Boolean filters here are sent as "TRUE"/"FALSE" from upper-cased bool.ToString,
            // while the filters further down use "T"/"F".
            SearchDictionary.Add("PrintZeroPay", chkZeroPay.Checked.ToString().ToUpper());
            SearchDictionary.Add("SumUpAllowance", chkSumAllow.Checked.ToString().ToUpper());
            SearchDictionary.Add("Cycles", cycle);
            // "F" and "E,M" are sent as E; any other value is sent trimmed, for example "M" stays
            // M.
            SearchDictionary.Add("PayCycle", (rdoCycle.SelectedValue == "F" || rdoCycle.SelectedValue == "E,M" ? "E" : rdoCycle.SelectedValue.Trim()));
            SearchDictionary.Add("EmpList", EMSGlobal.SetFromTo_SP_Para(ddlFromEmpNo, ddlToEmpNo).Replace(",", "','"));
            SearchDictionary.Add("PayslipMsg", rdoPayslipMsg.SelectedValue);
            SearchDictionary.Add("ProfileCode", ePayrollToken.SCompanyProfileCode);
            SearchDictionary.Add("IncludeNonPayroll", chkNonPayrollItem.Checked ? "T" : "F");
            SearchDictionary.Add("LogoPos", ddlLogoPos.SelectedValue);
            SearchDictionary.Add("PRINTCPFTYPE", chkCPFTYPE.Checked ? "T" : "F");
            SearchDictionary.Add("PrintLocal", chkPrintLocal.Checked ? "T" : "F");

            // When the first sort box is empty, the second box moves into first place and sortby2
            // becomes empty, so its value is not used twice.
            string sortby1 = ddlSortBy1.SelectedValue;
            if (string.IsNullOrEmpty(ddlSortBy1.SelectedValue)) sortby1 = ddlSortBy2.SelectedValue;

            string sortby2 = !string.IsNullOrEmpty(ddlSortBy1.SelectedValue) ? ddlSortBy2.SelectedValue : "";

            // EMPCODE is always the final sort key. For example, first "DEPT", second empty, third
            // "NAME" gives "DEPT,NAME, EMPCODE "; first empty, second "DEPT", third "NAME" gives
            // the same string.
            SearchDictionary.Add("SortBy", sortby1 + (!string.IsNullOrEmpty(sortby2) ? "," + sortby2 : "") + "," + ddlSortBy3.SelectedValue + ", EMPCODE ");

            List<string> lstPrints = new List<string>();

            // Leave codes are joined with commas: both boxes checked gives "ANNU,SICK", neither
            // gives an empty string.
            if (chkAnnual.Checked) lstPrints.Add("ANNU");
            if (chkSick.Checked) lstPrints.Add("SICK");
            SearchDictionary.Add("Leave", string.Join(",", lstPrints));

            // The filter choices are saved before the service call, so they persist even if the
            // fetch fails.
            SetCookie();

            MultiCurrencyService.IMultiCurrencyBAL dbConnetBAL = new MultiCurrencyService.MultiCurrencyBALClient();
            var tkn = GetAccessTokenDB();
            var _DSReport = dbConnetBAL.PaySlip_Get(tkn, SearchDictionary);

            // Mask NRIC
            switch (EPayrollSession.Customize_Company)
            {
                // No masking here for this company; GetExcelPayslip passes the mask settings to
                // its payslip class.
                case "DORVOLOR":
                    break;

                default:
                    // Masking runs only when the mask box is checked and Country is exactly
                    // "SINGAPORE".
                    if (chkMaskNRIC.Checked && EPayrollSession.Country == "SINGAPORE")
                    {
                        var adapter = new Core.BaseAdapter();
                        bool skipAlphabet = (adapter.LoadSetupParam("skip_nric_alphabet", "ePayroll") == "1");
                        // A missing table or column raises an exception, which
                        // ExportPayslipFlexcel reports as an error message.
                        if (!_DSReport.Tables.Contains("Main")) throw new Exception("Main Table is not found!");
                        if (!_DSReport.Tables["Main"].Columns.Contains("NRIC")) throw new Exception("NRIC field is not found in Main !");

                        // Each row's NRIC is rewritten in place, so everything that later reads
                        // this DataSet sees the masked value.
                        foreach (DataRow dr in _DSReport.Tables["Main"].Rows)
                        {
                            string nric = dr.Field<string>("NRIC");
                            nric = Reports.Payslip.PayslipEmployee.MaskNRIC(nric, skipAlphabet);
                            dr.SetField<string>("NRIC", nric);
                        }
                    }
                    break;
            }

            return _DSReport;
        }

        /// <summary>
        /// Saves every filter choice in two places: in the mycookie cookie with a one-year expiry,
        /// and as a JSON page default stored through the page-field-default service under PageName.
        /// Checkbox values are stored as "True"/"False" from bool.ToString.
        /// </summary>
        private void SetCookie()
        {
            mycookie.Values["filter_printannual"] = chkAnnual.Checked.ToString();
            mycookie.Values["filter_printsick"] = chkSick.Checked.ToString();
            mycookie.Values["filter_printocu"] = chkOccupation.Checked.ToString();
            mycookie.Values["filter_printcat"] = chkCategory.Checked.ToString();
            mycookie.Values["filter_printbank"] = chkBankAMt.Checked.ToString();
            mycookie.Values["filter_printempadd"] = chkAddress.Checked.ToString();
            mycookie.Values["filter_printytd"] = chkYTD.Checked.ToString();
            mycookie.Values["filter_benefit"] = chkNonPayrollItem.Checked.ToString();
            mycookie.Values["filter_printcertifytruecopy"] = chkCertify.Checked.ToString();
            mycookie.Values["filter_printzeropayemployee"] = chkZeroPay.Checked.ToString();
            mycookie.Values["filter_printNRIC"] = chkNRIC.Checked.ToString();
            mycookie.Values["filter_printSDF"] = chkSDFHRD.Checked.ToString();
            mycookie.Values["filter_printFWL"] = chkFWL.Checked.ToString();
            mycookie.Values["filter_printRate"] = chkRate.Checked.ToString();
            mycookie.Values["filter_sumAllow"] = chkSumAllow.Checked.ToString();
            mycookie.Values["filter_printHideOT"] = chkHideOT.Checked.ToString();
            mycookie.Values["filter_printCurS"] = chkSalaryInfo.Checked.ToString();
            mycookie.Values["filter_printItemLine"] = chkItemLine.Checked.ToString();
            mycookie.Values["filter_printCostCenter"] = chkCostCenter.Checked.ToString();
            mycookie.Values["filter_printEmpDep"] = chkEmpDep.Checked.ToString();
            mycookie.Values["filter_printEmpNo"] = chkEmpNo.Checked.ToString();
            mycookie.Values["filter_logooption"] = ddlLogoPos.SelectedValue;
            mycookie.Values["filter_printMonthlyWorkDay"] = chkMonthlyWorkDay.Checked.ToString();
            mycookie.Values["filter_maskedNRIC"] = chkMaskNRIC.Checked.ToString();

            // MSO and CPF type go into the cookie only for Singapore, but the JSON below always
            // includes them.
            if (EPayrollSession.Country == "SINGAPORE")
            {
                mycookie.Values["filter_printMSO"] = this.chkMSO.Checked.ToString();
                mycookie.Values["filter_cpftype"] = this.chkCPFTYPE.Checked.ToString();
            }

            mycookie.Expires = DateTime.Now.AddYears(1);
            // The cookie is marked Secure only when forms authentication requires SSL and the
            // current request is HTTPS.
            if (System.Web.Security.FormsAuthentication.RequireSSL && Request.IsSecureConnection)
            {
                mycookie.Secure = true;
            }
            Response.AppendCookie(mycookie);

            var token = GetAccessToken();
            PageFieldDefaultService.PageFieldDefaultBALClient _PageFieldDefaultBALClient = new PageFieldDefaultService.PageFieldDefaultBALClient();
            var pageData = new
            {
                filter_printannual=chkAnnual.Checked.ToString(),
                filter_printsick=chkSick.Checked.ToString(),
                filter_printocu=chkOccupation.Checked.ToString(),
                filter_printcat=chkCategory.Checked.ToString(),
                filter_printbank=chkBankAMt.Checked.ToString(),
                filter_printempadd=chkAddress.Checked.ToString(),
                filter_printytd=chkYTD.Checked.ToString(),
                filter_benefit=chkNonPayrollItem.Checked.ToString(),
                filter_printcertifytruecopy=chkCertify.Checked.ToString(),
                filter_printzeropayemployee=chkZeroPay.Checked.ToString(),
                filter_printNRIC=chkNRIC.Checked.ToString(),
                filter_printSDF=chkSDFHRD.Checked.ToString(),
                filter_printFWL=chkFWL.Checked.ToString(),
                filter_printRate=chkRate.Checked.ToString(),
                filter_sumAllow=chkSumAllow.Checked.ToString(),
                filter_printHideOT=chkHideOT.Checked.ToString(),
                filter_printCurS=chkSalaryInfo.Checked.ToString(),
                filter_printItemLine=chkItemLine.Checked.ToString(),
                filter_printCostCenter=chkCostCenter.Checked.ToString(),
                filter_printEmpDep=chkEmpDep.Checked.ToString(),
                filter_printEmpNo=chkEmpNo.Checked.ToString(),
                filter_logooption=ddlLogoPos.SelectedValue,
                filter_printMonthlyWorkDay=chkMonthlyWorkDay.Checked.ToString(),
                filter_maskedNRIC=chkMaskNRIC.Checked.ToString(),
                filter_printMSO=chkMSO.Checked.ToString(),
                filter_cpftype=chkCPFTYPE.Checked.ToString()
            };
            // The anonymous object's property names become the JSON keys and match the cookie
            // keys, for example {"filter_printannual":"True",...}.
            string ConfigData = JsonConvert.SerializeObject(pageData);

            _PageFieldDefaultBALClient.SavePageFieldDefault(token, PageName, ConfigData);
        }
    }
}
