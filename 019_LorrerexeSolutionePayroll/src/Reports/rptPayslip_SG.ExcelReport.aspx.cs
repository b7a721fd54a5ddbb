/*
 * Builds payslip output for a payroll page in several forms: a FlexCel template filled from a
 * payslip DataSet and sent as a PDF download, password-protected PDF bytes, and CSV manifest and
 * pay-result files. CreateReport opens the template chosen by GetGenerateFileName, binds the
 * DataSet and the on-screen options as report variables, and returns the filled workbook, which
 * exportReportExcel renders and writes to the HTTP response. The sort-by helpers and
 * processQuabezaClaimYTD change the caller's DataSet tables in place, so their effect shows only
 * in reports built from that DataSet afterwards. Further handlers switch controls between
 * single-period and multiple-period mode and between weekly cycles.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.IO;
using System.Text;
using System.Configuration;

using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using FlexCel.Render;
using System.Web.UI.WebControls;
using Newtonsoft.Json;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.BAL;
using Lorrerex.eSolution.ePayroll.Reports.Payslip;
using Lorrerex.eSolution.ePayroll.Reports.PayslipCheckingReport;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;

//Crystal Report
using CrystalDecisions.CrystalReports.Engine;

//Cryptography
using System.Security.Cryptography;
using System.Text;

//Data Adapters
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using System.Linq;
using Ionic.Zlib;
using Aspose.Cells;
using HelperExtensions = Lorrerex.Helper.Utilities.HelperExtensions;

namespace Lorrerex.eSolution.ePayroll.Reports
{
    public partial class rptPayslip_SG : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        private void exportReportExcel(DataSet PayslipData)
        {
            // The filled workbook goes into the page field xls. A null result means CreateReport
            // has already shown a message, so nothing is written and the page renders normally.
            xls = CreateReport(PayslipData);


            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                    {
                        // ReplaceAllFonts substitutes the workbook fonts with standard PDF fonts.
                        // This keeps the export independent of the fonts installed on the server.
                        pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;

                        // Only sheet 1 is exported, because ExportSheet renders the active sheet
                        // alone.
                        xls.ActiveSheet = 1;
                        pdf.Workbook = xls;
                        pdf.BeginExport(ms);
                        pdf.ExportSheet();
                        pdf.EndExport();

                        // The stream is rewound after EndExport, but ms.ToArray copies the whole
                        // buffer regardless of position, so Content-Length and the body both cover
                        // the full PDF.
                        ms.Position = 0;

                        Response.Clear();
                        // The cookie carries the value of the TokenValue control back with the
                        // file response.
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        Response.AddHeader("Content-Disposition", "attachment; filename=Payslip.pdf");
                        Response.AddHeader("Content-Length", ms.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "application/pdf";
                        Response.BinaryWrite(ms.ToArray());
                        Response.Flush();
                        // Response.End stops the rest of the page lifecycle, so no page markup is
                        // appended to the PDF bytes.
                        Response.End();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the filled workbook, or null after showing a message box. Null results cover an
        /// unknown template, a null DataSet and any exception.
        /// </summary>
        private ExcelFile CreateReport(DataSet PayslipData)
        {

            try
            {
                XlsFile xls = new XlsFile(true);

                // An empty name means there is no template for the current company, country and
                // paper size.
                string sFileName = GetGenerateFileName();

                if (!string.IsNullOrEmpty(sFileName))
                {
                    DataSet dsPayslip = new DataSet();

                    dsPayslip = PayslipData;


                    // MapPath resolves the template name relative to the page's own folder.
                    xls.Open(MapPath(sFileName));
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        if (dsPayslip != null)
                        {
                          

                            // Each DataTable in the set becomes a named data source that the
                            // template's bands refer to by table name.
                            fr.AddTable(dsPayslip);

                            // Check boxes are passed as the strings "1" and "0", not as booleans,
                            // so template conditions must compare against those strings. NoDecimal
                            // comes from the session, while No_Decimal below is read from the
                            // "no_decimal" setup parameter; both are available to the template.
                            fr.SetValue("NoDecimal", EPayrollSession.NoDecimal);
                            fr.SetValue("Language", ddlLanguage.SelectedValue);
                            fr.SetValue("LogoPosition", ddlLogoPos.SelectedValue);
                            // Slashes in the typed pay date become dashes before the date is
                            // passed to the template.
                            fr.SetValue("PayDate", txtPayDate.Text.Replace("/", "-"));
                            fr.SetValue("PrintAL", chkAnnu.Checked ? "1" : "0");
                            fr.SetValue("PrintBankPayInfo", chkBankAMt.Checked ? "1" : "0");
                            fr.SetValue("PrintOccu", chkOcu.Checked ? "1" : "0");
                            fr.SetValue("HideOT", chkHideOT.Checked ? "1" : "0");

                            Lorrerex.eSolution.ePayroll.Core.BaseAdapter badapter = new Lorrerex.eSolution.ePayroll.Core.BaseAdapter();

                            fr.SetValue("No_Decimal", badapter.LoadSetupParam("no_decimal", "ePayroll").ToString().Trim());


                           

                            fr.Run(xls);

                            return xls;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Errors are classified by searching the exception message text. An out-of-memory
                // error forces a garbage collection and asks the user for a shorter date range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBoxPayroll(Page, MessageIcon.Error, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else if (ex.Message.IndexOf("No data generated") >= 0)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "No data generated");
                    return null;
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
                    return null;
                }
            }
        }

        private string GetGenerateFileName()
        {
            // Exactly one combination has a template: customised company "PPS", country INDONESIA
            // and A4 size. Any other combination returns an empty name.
            if (EPayrollSession.Customize_Company == "PPS" && EPayrollSession.Country == "INDONESIA" && ddlSize.SelectedValue == "A4")
                return "Payslip_A4_SG_PPS.xls";
            else
                return "";
        }
        /// <summary>
        /// Returns the payslip module setting, or an empty string if nothing could be read.
        /// CFG_PARAM is checked first, and E_SETUP0 is consulted only when that value is not "T".
        /// Any database error is swallowed, so the result is whatever was read before the failure,
        /// and the connection is always closed.
        /// </summary>
        private string getPayslipModule()
        {
            string module = string.Empty;

            try
            {
                OpenDB();

                string SQL_PP_CFG = @"SELECT VALUE1 VAL FROM CFG_PARAM WHERE MODULE = 'MODULE' AND CODE = 'PaySlip'";
                string SQl_E = @"SELECT [VALUE] VAL FROM E_SETUP0 WHERE CATEGORY = 'SYSTEM' AND [PARAM] = 'ePaySlip'";

                DbConn.ExecuteScalar(SQL_PP_CFG, false, ref module);

                if (module != "T")
                    DbConn.ExecuteScalar(SQl_E, false, ref module);
            }
            catch
            {}
            finally
            {
                CloseDB();
            }

            return module.Trim();
        }

        /// <summary>
        /// Ticking multiple periods disables every listed action button, and unticking re-enables
        /// them all. The row visibility and sort settings then follow in ChangePayDateStyling.
        /// </summary>
        protected void chkMultiplePeriod_CheckedChanged(object sender, EventArgs e)
        {
            btnExtractLogo.Enabled = !chkMultiplePeriod.Checked;
            btnExportToPDFSLIP.Enabled = !chkMultiplePeriod.Checked;
            btnPrintPayslip.Enabled = !chkMultiplePeriod.Checked;
            btnPayslipXML.Enabled = !chkMultiplePeriod.Checked;
            btnExportToPDFSLIPDOR.Enabled = !chkMultiplePeriod.Checked;
            btnExportToPDFSLIPFLEX.Enabled = !chkMultiplePeriod.Checked;
            btnPayslipPass.Enabled = !chkMultiplePeriod.Checked;
            btnGeneratePayslip.Enabled = !chkMultiplePeriod.Checked;
            btnPopupApiStatus.Enabled = !chkMultiplePeriod.Checked;
            btnEmpPopup.Enabled = !chkMultiplePeriod.Checked;
            btnClear.Enabled = !chkMultiplePeriod.Checked;

            ChangePayDateStyling();

            if (chkMultiplePeriod.Checked)
                MsgBoxPayroll(Page, MessageIcon.Info, "Please note that you can only export multiple period payslip as PDF. Payslip generated will not have pay date printed.");

        }
        /// <summary>
        /// Shows either the from/to period rows or the pay date rows, depending on the
        /// multiple-period box. Clearing the sort lists requires each list to contain an item whose
        /// value is empty, otherwise SelectedValue throws.
        /// </summary>
        private void ChangePayDateStyling()
        {
            if (chkMultiplePeriod.Checked)
            {
                trFromPeriod.Attributes.Remove("style");
                trToPeriod.Attributes.Remove("style");

                trPayDate.Attributes.Add("style", "display:none");
                trPayViewDate.Attributes.Add("style", "display:none");

                ddlSortBy1.SelectedValue = "";
                ddlSortBy2.SelectedValue = "";

                ddlSortBy1.Enabled = false;
                ddlSortBy2.Enabled = false;
            }
            else
            {
                trFromPeriod.Attributes.Add("style", "display:none");
                trToPeriod.Attributes.Add("style", "display:none");

                trPayDate.Attributes.Remove("style");

                // The pay-view date row is revealed only when TPayslip is "1" and the module
                // setting is "T". Otherwise it keeps whatever style it already had.
                if (EPayrollSession.TPayslip == "1" && getPayslipModule() == "T")
                    trPayViewDate.Attributes.Remove("style");

                ddlSortBy1.Enabled = true;
                ddlSortBy2.Enabled = true;
            }
        }
        /// <summary>
        /// Cycles 1 to 5 map to check-box indexes 0 to 4. For example, cycle "3" unticks and
        /// disables item 2 and enables every other item. Cycle "F" unticks and disables all items,
        /// and any other value enables all of them. A numeric cycle assumes chkWeekly has at least
        /// that many items.
        /// </summary>
        private void validateChkWeekly()
        {
            // check cycle 1 2 3 4 5 F
            int cycleVal;
            if (int.TryParse(rdoCycle.SelectedValue, out cycleVal) && cycleVal >= 1 && cycleVal <= 5)
            {
                cycleVal = cycleVal - 1; // for add 0 cycle

                chkWeekly.Items[cycleVal].Selected = false;
                chkWeekly.Items[cycleVal].Enabled = false;

                for (var i = 0; i < chkWeekly.Items.Count; i++)
                {
                    if (i == cycleVal) continue;
                    chkWeekly.Items[i].Enabled = true;
                }

            }
            else if (rdoCycle.SelectedValue == "F")
            {
                for (var i = 0; i < chkWeekly.Items.Count; i++)
                {
                    chkWeekly.Items[i].Enabled = false;
                    chkWeekly.Items[i].Selected = false;
                }
            }
            else
            {
                for (var i = 0; i < chkWeekly.Items.Count; i++)
                {
                    chkWeekly.Items[i].Enabled = true;
                }
            }
        }
    
        /// <summary>
        /// Returns an encrypted copy of the given PDF bytes that needs the given password to open.
        /// The 64-bit or 32-bit library DLL is chosen to match the process, and the method throws
        /// if that file is absent from the bin folder.
        /// </summary>
        private byte[] EncryptPayslip(byte[] tpayslip, string password)
        {
            string libPath = Environment.Is64BitProcess ? Server.MapPath("~/ePayroll/bin/DebenuPDFLibrary64DLL0911.dll")
                                                        : Server.MapPath("~/ePayroll/bin/DebenuPDFLibraryDLL0911.dll");

            if (!File.Exists(libPath))
            {
                throw new Exception("PDF Library is missing.");
            }

            DebenuPDFLibraryDLL0911.PDFLibrary objPDFLibrary = Environment.Is64BitProcess ? new DebenuPDFLibraryDLL0911.PDFLibrary(Server.MapPath("~/ePayroll/bin/DebenuPDFLibrary64DLL0911.dll"))
                                                                                              : new DebenuPDFLibraryDLL0911.PDFLibrary(Server.MapPath("~/ePayroll/bin/DebenuPDFLibraryDLL0911.dll"));

            objPDFLibrary.UnlockKey("YOUR_PDF_LIBRARY_LICENSE_KEY");
            objPDFLibrary.LoadFromString(tpayslip, "");
            // The permission flags are packed into a single integer by the library and passed to
            // Encrypt together with the fixed first password and the caller's password.
            int Permissions =
                objPDFLibrary.EncodePermissions(1, 0, 0, 0, 0, 0, 0, 1);
            objPDFLibrary.Encrypt("OWNER_PASSWORD_PLACEHOLDER",
                password, 2, Permissions);


            return objPDFLibrary.SaveToString();
        }

        /// <summary>
        /// Posts one request to the "Payslip" endpoint through WebAPIAdapter, using the page's
        /// connection, access token, period and cycle. The response is appended to the caller's
        /// list. A failure is rethrown with the same message and the original exception kept as the
        /// inner exception.
        /// </summary>
        protected void ImportPayslipAPI< TObject, TResponse>(string clientName, TObject request, ref List<WebApiResponse<TResponse>> responses)
            where TObject: class
            where TResponse : class
        {
            try
            {
                WebAPIAdapter api = new WebAPIAdapter(clientName, this.DbConn, this.accesstoken, this.periodObj.Value, this.cycleObj.sCycle, WebApiType.Payslip);
                WebApiResponse<TResponse> resp = api.SendRequest<TObject, TResponse>("Payslip", WebApiRequestMethod.Post, request);

                responses.Add(resp);
            }
            catch(Exception ex)
            {
                throw new Exception(ex.Message,ex);
            }
           
        }

        /// <summary>
        /// Merges claim entitlements into the dtClaim table of ds. Codes are filtered by the
        /// comma-separated "payslip_claim_ytd_code" setting. That list is split without trimming
        /// its entries, so a space after a comma stops the following code from matching.
        /// </summary>
        private void processQuabezaClaimYTD(ref DataSet ds)
        {
            DataTable dtClaim = new DataTable();

            try
            {
                // The token uses an empty employee number and the admin role, and the year passed
                // to GetAllEntitlments is the first four characters of the login period. For
                // example, period "202403" gives 2024.
                Lorrerex.Solution.Shared.Tokens.CredentialToken credentialToken = new Lorrerex.Solution.Shared.Tokens.CredentialToken
                {
                    Company = LoginSession.Company,
                    Period = LoginSession.Period,
                    Cycle = LoginSession.Cycle,
                    EmpNo = "", 
                    Role = "admin"
                };

                //reflection
                var soAssemblyName = "Lorrerex.Solution.Claim";
                var soClassName = "Lorrerex.Solution.Claim.Managers.PayrollReflectionManager";
                object obj = ReflectionUtilSingleton.Instance.CreateInstance(soAssemblyName, soClassName, new object[] { credentialToken });
                object result = ReflectionUtilSingleton.Instance.InvokeMethod(obj, "GetAllEntitlments", new object[] { int.Parse(LoginSession.Period.Substring(0, 4)) });


                List<string> configuredClaimTypes = Base_Obj.LoadSetupParam("payslip_claim_ytd_code", "ePayroll").ToString().Trim().Split(',').ToList();


                dtClaim = (DataTable)result;

                DataTable dtClaimPayslip = ds.Tables["dtClaim"];
               

                // Only employees already present in dtEmployee may get new claim rows; existing
                // rows are updated for any employee.
                var EmpNos = ds.Tables["dtEmployee"].AsEnumerable().Select(e => e.Field<string>("EMPCODE")).Distinct().ToList();


                foreach (DataRow row in dtClaim.AsEnumerable())
                {

                    if (!configuredClaimTypes.Contains(row["Claim Code"].ToString().Trim()))
                    {
                        continue;
                    }

                    // Single quotes are doubled so that codes containing an apostrophe remain
                    // valid in the DataTable.Select filter syntax.
                    var claimRow = dtClaimPayslip.Select(string.Format("EMPCODE = '{0}' AND CLAIM_CODE  = '{1}'", row["EMP_NO"].ToString().Trim().Replace("'", "''"), row["Claim Code"].ToString().Trim().Replace("'", "''")));


                    Decimal entitlemennt = 0;

                    // "No Limit" is stored as an entitlement of 0. Any other text must parse as a
                    // decimal, or the catch block below takes over.
                    if (row["Entitlement"].ToString().Trim() != "No Limit")
                        entitlemennt = Decimal.Parse(row["Entitlement"].ToString().Trim());


                    if (claimRow.Length > 0)
                    {
                        //exist

                        claimRow[0]["ENTITLE_AMT"] = entitlemennt;
                       

                        // With entitlement 500 and YTD 120 the balance becomes 380. A zero
                        // entitlement, including "No Limit", leaves the existing balance
                        // unchanged.
                        if(entitlemennt != 0)
                        {
                            claimRow[0]["BALANCE_AMT"] = Decimal.Parse(claimRow[0]["ENTITLE_AMT"].ToString().Trim()) - Decimal.Parse(claimRow[0]["YTD_AMT"].ToString().Trim());
                        }
                        

                    }
                    else
                    {

                        if (!EmpNos.Contains(row["EMP_NO"].ToString().Trim()))
                        {

                            continue;
                            // skip inactive employee
                        }
                        // A missing claim row starts with YTD 0, so its balance equals the
                        // entitlement.
                        var newRow = dtClaimPayslip.NewRow();

                        newRow["EMPCODE"] = row["EMP_NO"].ToString();
                        newRow["CLAIM_CODE"] = row["Claim Code"].ToString().Trim();
                        newRow["CLAIM_CODE_DESC"] = row["Claim Description"].ToString().Trim();
                        newRow["ENTITLE_AMT"] = entitlemennt;

                        newRow["YTD_AMT"] = 0;
                        newRow["BALANCE_AMT"] = entitlemennt;


                        //add to dt


                        dtClaimPayslip.Rows.Add(newRow);
                    }

                
                }

                dtClaimPayslip.AcceptChanges();

            }
            catch (Exception ex)
            {
                // When DebugFilePath is set, the error is appended to that file; otherwise nothing
                // is logged.
                string debugfile = (ConfigurationManager.AppSettings["DebugFilePath"] != null) ? ConfigurationManager.AppSettings["DebugFilePath"].ToString().Trim() : "";
                string dtNow;


                if (debugfile != "")
                {
                    dtNow = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                    //log
                    StreamWriter sw = new StreamWriter(debugfile, true);
                    sw.WriteLine(dtNow + " " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + "  >> " + ex.Message);
                    if (ex != null)
                        sw.WriteLine(dtNow + " " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + "  >> " + ex.Message + "\n >> " + ex.StackTrace);
                    sw.WriteLine("");
                    sw.Close();
                }



                // On any failure every dtClaim row, including rows added before the failure, gets
                // entitlement 0 and balance 0 minus YTD. For example, YTD 120 gives a balance of
                // -120.
                var claimRow = ds.Tables["dtClaim"];

                foreach (var row in claimRow.AsEnumerable())
                {
                    row["ENTITLE_AMT"] = 0;
                    row["BALANCE_AMT"] = Decimal.Parse(row["ENTITLE_AMT"].ToString().Trim()) - Decimal.Parse(row["YTD_AMT"].ToString().Trim());
                }

                claimRow.AcceptChanges();

            }
        }

        /// <summary>
        /// Builds the column names for the two sort choices. Cost centre maps to COST_CENTRE_DESC,
        /// and other choices map to the item text plus "_DESC", so "Section" gives Section_DESC.
        /// Company code, department and empty choices are not mapped. When PrintSortBy is true,
        /// each dtEmployee row gets those values copied into SORT_BY_1_DESC and SORT_BY_2_DESC, and
        /// dtEmployee must contain the named columns.
        /// </summary>
        private void PrintPayslipSortByMapping(ref PayslipModal modal, ref DataSet ds)
        {
            String mapping1 = "";
            String mapping2 = "";
            
            if (ddlSortBy1.SelectedValue != "EMPLOYEE.COMPANYCODE" && ddlSortBy1.SelectedValue != "EMPLOYEE.DEPARTMENT_CODE" && ddlSortBy1.SelectedValue.ToString().Trim() != "")
            {
                if (ddlSortBy1.SelectedValue == "EMPLOYEE.COST_CENTRE_CODE")
                {
                    modal.SortBy1Label = "COST_CENTRE";
                }
                else
                {
                    modal.SortBy1Label = ddlSortBy1.SelectedItem.Text.ToString().Trim();
                }

                mapping1 = modal.SortBy1Label + "_DESC";
            }

            if (ddlSortBy2.SelectedValue != "EMPLOYEE.COMPANYCODE" && ddlSortBy2.SelectedValue != "EMPLOYEE.DEPARTMENT_CODE" && ddlSortBy2.SelectedValue.ToString().Trim() != "")
            {
                if (ddlSortBy2.SelectedValue == "EMPLOYEE.COST_CENTRE_CODE")
                {
                    modal.SortBy2Label = "COST_CENTRE";
                }
                else
                {
                    modal.SortBy2Label = ddlSortBy2.SelectedItem.Text.ToString().Trim();
                }

                mapping2 = modal.SortBy2Label + "_DESC";
            }

            if (modal.PrintSortBy == true)
            {
                foreach (DataRow row in ds.Tables["dtEmployee"].Rows)
                {
                    if (mapping1 != "")
                    {
                        row["SORT_BY_1_DESC"] = row[mapping1].ToString().Trim();
                    }

                    if (mapping2 != "")
                    {
                        row["SORT_BY_2_DESC"] = row[mapping2].ToString().Trim();
                    }
                }
            }            
        }

        /// <summary>
        /// Works like the payslip version but also maps department, to DEPT_DESC, and cost centre
        /// to Cost_Centre_DESC. Other choices have their item text lowercased and then capitalised,
        /// so "PAY GROUP" becomes label "Pay group" and column "Pay group_DESC".
        /// </summary>
        private void PrintPayslipCheckingReportSortByMapping(ref PayslipCheckingReportModal modal, ref DataSet ds)
        {
            String mapping1 = "";
            String mapping2 = "";

            if (ddlSortBy1.SelectedValue.ToString().Trim() != "")
            {
                if (ddlSortBy1.SelectedValue == "EMPLOYEE.COST_CENTRE_CODE")
                {
                    modal.SortBy1Label = "CostCentre";
                    mapping1 = "Cost_Centre_DESC";
                }
                else if (ddlSortBy1.SelectedValue == "EMPLOYEE.DEPARTMENT_CODE")
                {
                    modal.SortBy1Label = "Department";
                    mapping1 = "DEPT_DESC";
                }
                else
                {
                    modal.SortBy1Label = firstChracterToUpper(ddlSortBy1.SelectedItem.Text.ToString().Trim().ToLower());
                    mapping1 = modal.SortBy1Label + "_DESC";
                }
            }

            if (ddlSortBy2.SelectedValue.ToString().Trim() != "")
            {
                if (ddlSortBy2.SelectedValue == "EMPLOYEE.COST_CENTRE_CODE")
                {
                    modal.SortBy2Label = "CostCentre";
                    mapping2 = "Cost_Centre_DESC";
                }
                else if (ddlSortBy2.SelectedValue == "EMPLOYEE.DEPARTMENT_CODE")
                {
                    modal.SortBy2Label = "Department";
                    mapping2 = "DEPT_DESC";
                }
                else
                {
                    modal.SortBy2Label = firstChracterToUpper(ddlSortBy2.SelectedItem.Text.ToString().Trim().ToLower());
                    mapping2 = modal.SortBy2Label + "_DESC";
                }
            }

            if (modal.PrintSortBy == true)
            {
                foreach (DataRow row in ds.Tables["dtEmployee"].Rows)
                {
                    if (mapping1 != "")
                    {
                        row["SORT_BY_1_DESC"] = row[mapping1].ToString().Trim();
                    }

                    if (mapping2 != "")
                    {
                        row["SORT_BY_2_DESC"] = row[mapping2].ToString().Trim();
                    }
                }
            }
        }

        /// <summary>
        /// Null or empty input is returned unchanged. Only the first character is upper-cased, and
        /// the rest is kept as given.
        /// </summary>
        private string firstChracterToUpper(string input)
        {
            if (String.IsNullOrEmpty(input))
                return input;
            return input[0].ToString().ToUpper() + input.Substring(1);
        }

        /// <summary>
        /// A4 returns 0. Any other size reads "payslip_fontsize" once, caches it in
        /// CUSTOM_FONT_SIZE and sets isCustomFontSizeCalled. A non-numeric setting leaves 0,
        /// because TryParse writes 0 on failure.
        /// </summary>
        private int getFontSize()
        {
            if (ddlSize.SelectedValue == "A4")
                return 0; // no need to change font size

            // custom payslip size
            if (!isCustomFontSizeCalled)
            {
                string param1Value = Base_Obj.LoadSetupParam("payslip_fontsize", "ePayroll").Trim();

                int.TryParse(param1Value, out CUSTOM_FONT_SIZE);

                isCustomFontSizeCalled = true;
            }

            return CUSTOM_FONT_SIZE;
        }

        /// <summary>
        /// Applies the configured size to every non-empty cell of the active sheet. Size20 is in
        /// twentieths of a point, so size 9 becomes 180. Each cell keeps the rest of its visible
        /// format because the new format is derived from it.
        /// </summary>
        private ExcelFile replaceFontSize(ExcelFile xls)
        {
            if (xls == null)
                return null;

            for (int row = 1; row <= xls.RowCount; row++)
            {
                for (int col = 1; col <= xls.ColCount; col++)
                {
                    if (!IsEmptyCell(xls, row, col))
                    {
                        TFlxFormat f = xls.GetCellVisibleFormatDef(row, col);
                        f.Font.Size20 = getFontSize() * 20;
                        int ii = xls.AddFormat(f);
                        xls.SetCellFormat(row, col, ii);
                    }
                }
            }

            return xls;
        }

        /// <summary>
        /// Null values and whitespace-only strings count as empty. Numbers, booleans and any other
        /// non-string values count as filled.
        /// </summary>
        private bool IsEmptyCell(ExcelFile xls, int row, int col)
        {
            object cell = xls.GetCellValue(row, col);

            if (cell == null)
                return true;

            string cellValue = cell as string;

            if (cellValue != null && string.IsNullOrWhiteSpace(cellValue))
                return true;

            return false;
        }
        /// <summary>
        /// Writes one CSV row per employee and overwrites manifestPath. Columns such as
        /// Gross_Amount, Net_Amount and Currency stay empty through their default values. Batch_ID
        /// is the period plus the cycle, so period "202403" with cycle "1" and employee E001 gives
        /// batch "2024031" and file "E001_2024031.pdf".
        /// </summary>
        private void GeneratePayslipManifest(List<String> EmpList, String manifestPath)
        {
            String[] manifestColumns = { "Document_Category", "Batch_ID", "Delete", "Worker_ID", "Pay_Group", "Period_End_Date",
                "Payment_Date", "Check_Number", "Gross_Amount", "Net_Amount", "Currency", "Display_Date", "File_Name" };

            DataTable dtManifest = new DataTable();

            // Add columns
            foreach (String column in manifestColumns)
            {
                dtManifest.Columns.Add(column, typeof(System.String));
                dtManifest.Columns[column].DefaultValue = string.Empty;
            }

            // Add rows
            foreach (String empNo in EmpList)
            {
                DataRow drNewManifestRow = dtManifest.NewRow();
                drNewManifestRow["Document_Category"] = "payslip";
                drNewManifestRow["Batch_ID"] = LoginSession.Period + rdoCycle.SelectedValue;
                drNewManifestRow["Delete"] = 0;
                drNewManifestRow["Worker_ID"] = empNo;
                drNewManifestRow["Pay_Group"] = "KGIS_SGP_PAY_GROUP";
                drNewManifestRow["Period_End_Date"] = GetLastDateOfLoginPeriod().ToString("yyyy-MM-dd");
                // The pay date text must convert through ToDateTime. It is written in yyyy-MM-dd
                // form as both the payment date and the display date.
                drNewManifestRow["Payment_Date"] = txtPayDate.Text.ToDateTime().ToString("yyyy-MM-dd");
                drNewManifestRow["Check_Number"] = empNo + "_" + LoginSession.Period + rdoCycle.SelectedValue;
                drNewManifestRow["Display_Date"] = txtPayDate.Text.ToDateTime().ToString("yyyy-MM-dd");
                drNewManifestRow["File_Name"] = empNo + "_" + LoginSession.Period + rdoCycle.SelectedValue + ".pdf";
                dtManifest.Rows.Add(drNewManifestRow);
            }

            dtManifest.AcceptChanges();

            // Convert DataTable to CSV
            StringBuilder sb = Schedular.ToCSV(dtManifest, ",", true);
            // The trailing newline is removed so the file does not end with an empty line.
            if (sb.Length > 0)
            {
                String cleanEnding = System.Environment.NewLine;
                if ((sb.Length >= cleanEnding.Length) && (sb.ToString(sb.Length - cleanEnding.Length, cleanEnding.Length) == cleanEnding))
                {
                    sb.Remove(sb.Length - cleanEnding.Length, cleanEnding.Length);
                }
            }


            // Write to manifest file
            String csvString = sb.ToString();
            using (StreamWriter objWriter = new StreamWriter(manifestPath))
            {
                objWriter.Write(csvString);
            }
        }

        /// <summary>
        /// Writes one CSV row per pay code per employee and overwrites PayResultPath. Batch_ID here
        /// is the period alone, without the cycle. The gross and net AMT_EE values are repeated on
        /// every row for that employee instead of appearing as their own rows.
        /// </summary>
        private void GeneratePayResult(DataTable dtPayResult, List<String> EmpList, String PayResultPath)
        {
            String[] resultColumns = { "Batch_ID", "Pay_Group", "Period_End_Date", "Pay_Group_Currency_ID", "Delete_Result", "Employee_ID", "Position_ID",
"Company_ID", "Company_Currency_ID", "Payment_Date", "Check_Number", "Gross_Amount", "Net_Amount", "Code", "Earning_or_Deduction",
"Recorded_Currency_ID", "Amount", "Hours", "Rate", "Amount_in_Company_Currency", "Amount_in_Pay_Group_Currency" };

            DataTable dtResult = new DataTable();

            // Add columns
            foreach (String column in resultColumns)
            {
                dtResult.Columns.Add(column, typeof(System.String));
                dtResult.Columns[column].DefaultValue = string.Empty;
            }

            // Add rows
            foreach (String empNo in EmpList)
            {
                var rows = dtPayResult.AsEnumerable().Where(r => r["EMPCODE"].ToString().Trim() == empNo);

                var grossRow = rows.AsEnumerable().FirstOrDefault(r => r["PAYCODE"].ToString().Trim() == "GROSS_WAGE");
                var nettRow = rows.AsEnumerable().FirstOrDefault(r => r["PAYCODE"].ToString().Trim() == "NETT_WAGE");

                foreach (DataRow row in rows)
                {
                    if (new String[] { "GROSS_WAGE", "NETT_WAGE" }.Contains(row["PAYCODE"].ToString().Trim()))
                        continue;

                    // The CPFEMP test is stored before the pay code is renamed below. The rename
                    // is written back into the caller's dtPayResult row.
                    bool isCpfEmp = row["PAYCODE"].ToString().Trim() == "CPFEMP";
                    // An empty or DBNull employee amount falls back to the employer amount. CPFEMP
                    // always uses the employee amount.
                    decimal amount = String.IsNullOrEmpty(row["AMT_EE"].ToString()) ? HelperExtensions.ToDecimal(row["AMT_ER"]) : HelperExtensions.ToDecimal(row["AMT_EE"]);

                    if (row["PAYCODE"].ToString().Trim() == "CPFEMP")
                    {
                        amount = HelperExtensions.ToDecimal(row["AMT_EE"]);
                        row["PAYCODE"] = "CPFEMPEE";
                    }

                    // A negative amount becomes "D" with its absolute value; for example, -120.50
                    // gives D and 120.50. SDF and FWL are always "D".
                    String sign = amount >= 0 ? "E" : "D";
                    amount = Math.Abs(amount);

                    if (new String[] { "SDF", "FWL" }.Contains(row["PAYCODE"].ToString().Trim()))
                    {
                        sign = "D";
                    }

                    DataRow drNewResultRow = dtResult.NewRow();
                    drNewResultRow["Batch_ID"] = LoginSession.Period;
                    drNewResultRow["Pay_Group"] = "SGP Pay Group One";
                    drNewResultRow["Period_End_Date"] = GetLastDateOfLoginPeriod().ToString("yyyy-MM-dd");
                    drNewResultRow["Delete_Result"] = 0;
                    drNewResultRow["Employee_ID"] = empNo;
                    drNewResultRow["Payment_Date"] = txtPayDate.Text.ToDateTime().ToString("yyyy-MM-dd");
                    drNewResultRow["Check_Number"] = empNo + "_" + LoginSession.Period;
                    drNewResultRow["Gross_Amount"] = grossRow["AMT_EE"].ToString();
                    drNewResultRow["Net_Amount"] = nettRow["AMT_EE"].ToString();
                    drNewResultRow["Code"] = row["PAYCODE"].ToString().Trim();
                    drNewResultRow["Earning_or_Deduction"] = sign;
                    drNewResultRow["Amount"] = amount.ToString();
                    dtResult.Rows.Add(drNewResultRow);

                    // CPFEMP produces a second row that copies the employee row. That copy has
                    // code CPFEMPER and the employer amount taken unchanged from AMT_ER.
                    if (isCpfEmp)
                    {
                        DataRow drNewResultRowER = dtResult.NewRow();
                        drNewResultRowER.ItemArray = drNewResultRow.ItemArray.Clone() as object[];
                        drNewResultRowER["Amount"] = HelperExtensions.ToDecimal(row["AMT_ER"]);
                        drNewResultRowER["Code"] = "CPFEMPER";
                        dtResult.Rows.Add(drNewResultRowER);
                    }
                }
            }



            dtResult.AcceptChanges();

            // Convert DataTable to CSV
            StringBuilder sb = Schedular.ToCSV(dtResult, ",", true);
            // The trailing newline is removed, as in the manifest file.
            if (sb.Length > 0)
            {
                String cleanEnding = System.Environment.NewLine;
                if ((sb.Length >= cleanEnding.Length) && (sb.ToString(sb.Length - cleanEnding.Length, cleanEnding.Length) == cleanEnding))
                {
                    sb.Remove(sb.Length - cleanEnding.Length, cleanEnding.Length);
                }
            }

            // Write to PayResultPath
            String csvString = sb.ToString();
            using (StreamWriter objWriter = new StreamWriter(PayResultPath))
            {
                objWriter.Write(csvString);
            }
        }
    }
}
