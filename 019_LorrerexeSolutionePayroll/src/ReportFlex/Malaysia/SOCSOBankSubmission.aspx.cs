/*
 * Builds a SOCSO contribution submission file for a chosen bank and streams it to the browser as a
 * download. On first load the page fills the company/SOCSO-account list and the bank list, and
 * defaults both date boxes to today. Employer bank-account lists load either at that point, when
 * there is a single company, or later once a company is picked. Two hidden flags carry that
 * pending state across postbacks. On generate, the click handler packs session values and form
 * inputs into one parameter dictionary and passes it to a bank-submission, report or template
 * service chosen by bank code. It then writes the result as text, CSV or a workbook, with a file
 * name chosen per bank.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI.WebControls;
using CustomDropDown;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BankService;
using Lorrerex.eSolution.ePayroll.BankSubmissionService;
using Lorrerex.eSolution.ePayroll.BAL;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    /// <summary>
    /// The bank code selected in ddlBank decides which text boxes are read, which service builds
    /// the content, and how the download is named.
    /// </summary>
    public class SOCSOBankSubmission : EPayrollBasePage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label labCompanyAndEPF;
        /// <summary>
        /// Each item value is a pipe-separated record read by position: 0 is the company code, 1
        /// the company name, 2 the reference key, 4 the SOCSO number and 5 the ROC. A selected
        /// value with fewer than six parts makes the split lookups in the click handler throw.
        /// </summary>
        protected global::System.Web.UI.WebControls.DropDownList ddlCompanyAndEPF;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvCompanyAndEPF;
        protected ePayrollDropDown ddlBank;
        protected global::System.Web.UI.WebControls.Label labDate1;
        protected global::System.Web.UI.WebControls.TextBox txtDate1;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
        protected global::System.Web.UI.WebControls.Label lblEmpBank;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmployerBank;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtEmpBankAcc;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfEmpBank;
        /// <summary>
        /// Holds "1" when the company list started with a placeholder, meaning employer bank lists
        /// were not loaded at first bind. It is reset to "0" once they are loaded. While it is "1",
        /// the click handler reads the employer account straight from the posted form.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfEBankMark;
        protected global::System.Web.UI.WebControls.Label labText1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtText1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtText1a;
        protected global::System.Web.UI.WebControls.Label labText2;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtText2;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtText2a;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtText2b;
        protected global::System.Web.UI.WebControls.Label labText3;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtText3;
        protected global::System.Web.UI.WebControls.Label labText6;
        protected global::System.Web.UI.WebControls.Label labText4;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtText4;
        protected global::System.Web.UI.WebControls.Label labText5;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtText5;
        protected global::System.Web.UI.WebControls.Label labText7;
        protected global::System.Web.UI.WebControls.DropDownList ddlErBank;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtOCBCDebit;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfEmpBank2;
        /// <summary>
        /// Second loading flag. It is set to "1" or "0" on bind, but the change handler reloads
        /// bank lists only when it holds "2", a value not assigned anywhere in this class.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfEBankMark2;
        protected global::System.Web.UI.WebControls.Label labDate2;
        protected global::System.Web.UI.WebControls.TextBox txtDate2;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator2;
        protected global::System.Web.UI.WebControls.DropDownList ddlState;
        protected global::System.Web.UI.WebControls.CheckBox chkSendForTesting;
        protected global::System.Web.UI.WebControls.CheckBox chkConfidentialIndicator;
        protected global::System.Web.UI.WebControls.Button btnGenerate;
        /// <summary>
        /// Echoed back as the fileDownloadToken cookie with every download response, but not when
        /// generation stops with a message box.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        /// <summary>
        /// Set on first load to the current time down to milliseconds (yyyyMMddHHmmssFFF); nothing
        /// else in this class reads it.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnDateNow;
        /// <summary>
        /// Initial setup runs only on the first request; postbacks keep the controls' view state,
        /// and rebinding here would wipe the user's selections.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!(Page.IsPostBack))
            {
                labCompanyAndEPF.Text = "SOCSO Account No.";
                // The company list is bound before the bank list. Its binding also sets the
                // loading flags and, when there is a single company, loads employer banks straight
                // away.
                ddlCompanyAndEPF_DataBind();
                ddlBank_DataBind();
                // Both dates default to today as dd/MM/yyyy. The click handler later reads them
                // with DateTime.Parse under the current culture, so day and month only come out
                // right when that culture reads day first.
                txtDate1.Text = System.DateTime.Now.ToString("dd/MM/yyyy");
                txtDate2.Text = System.DateTime.Now.ToString("dd/MM/yyyy");
                hdnDateNow.Value = System.DateTime.Now.ToString("yyyyMMddHHmmssFFF");
            }
        }

        /// <summary>
        /// Builds one parameter dictionary, gets the file body from a service chosen by bank code,
        /// then streams it as a download and ends the response. Dictionary.Add throws on a repeated
        /// key, so each key is added once along every bank path. For example, txtBATCHID is added
        /// for MBBRCS and for RHBBS, but those two branches never both run.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            // Set to false only when RHBBS or MBBRCS has no employer account. The handler then
            // returns silently without generating anything.
            bool isValid = true;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("LoginMonth", LoginSession.Month);
            param.Add("LoginPeriod", LoginSession.Period);
            param.Add("LoginYear", LoginSession.Year);
            param.Add("ProfileCode", EPayrollSession.sProfileID);
            param.Add("LoginUserId", EPayrollSession.sUserId);
            // The query joins the session filter with the user and wage-hiding clauses; the same
            // string is used to load the company list.
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
            param.Add("ReportType", string.Empty);

            // EONS keeps its own generate type; every other bank, HSBCS included, is tagged SOCSO.
            if (ddlBank.SelectedValue.ToString() == "EONS")
                param.Add("GenerateType", "EONS");
            else
                param.Add("GenerateType", "SOCSO");

            // The company code, name, SOCSO number, ROC and reference key all come from the same
            // pipe-separated dropdown value.
            param.Add("CompanyCode", ddlCompanyAndEPF.SelectedValue.Split('|')[0]);
            param.Add("CompanyName", ddlCompanyAndEPF.SelectedValue.Split('|')[1]);
            param.Add("CODE", ddlBank.SelectedValue);
            param.Add("chkSendForTesting", chkSendForTesting.Checked);
            // RHBBS expects the payment date as day-month-year and all other banks as
            // year-month-day. Both forms are eight digits with no separators.
            if (ddlBank.SelectedValue.Trim() == "RHBBS")
                param.Add("txtPaymentDate", System.DateTime.Parse(txtDate1.Text).ToString("ddMMyyyy"));
            else
                param.Add("txtPaymentDate", System.DateTime.Parse(txtDate1.Text).ToString("yyyyMMdd"));

            if (ddlBank.SelectedValue == "MBBRCS")
            {
                param.Add("txtCORPID", txtText1.Value.Trim());
                param.Add("txtBATCHID", txtText2.Value.Trim());
            }

            // ED2Text, ED3Text and ED4Text are positional slots whose source box shifts by bank.
            // OCBCS reads text1a, text2b and text3. RHBBS reads text2b, text3 and text4, and also
            // reuses text3 as txtBATCHID. MBBSOLD and USOI read text2a, text3 and text4. All other
            // banks read text2, text3 and text4.
            if (ddlBank.SelectedValue.Trim() == "MBBSOLD" || ddlBank.SelectedValue.Trim() == "USOI")
                param.Add("ED2Text", txtText2a.Value.Trim());
            else if (ddlBank.SelectedValue.Trim() == "OCBCS")
                param.Add("ED2Text", txtText1a.Value.Trim());
            else if (ddlBank.SelectedValue.Trim() == "RHBBS")
            {
                param.Add("ED2Text", txtText2b.Value.Trim());
                param.Add("txtBATCHID", txtText3.Value.Trim());
            }
            else
                param.Add("ED2Text", txtText2.Value.Trim());


            if (ddlBank.SelectedValue.Trim() == "OCBCS")
            {
                param.Add("ED3Text", txtText2b.Value.Trim());
                param.Add("ED4Text", txtText3.Value.Trim());
            }
            else
            {
                param.Add("ED3Text", txtText3.Value.Trim());
                param.Add("ED4Text", txtText4.Value.Trim());
            }

            // txtText1 is sent as the client code for every bank, even though MBBRCS also sends it
            // as txtCORPID.
            param.Add("txtClientCode", txtText1.Value.Trim());
            param.Add("chkConfidentialIndicator", chkConfidentialIndicator.Checked);
            param.Add("ED5Text", txtOCBCDebit.Value.Trim());
            // A fixed list of pay cycles is passed to every generator.
            param.Add("CYCLE", "E,M,S,B,1,2,3,4,5");
            param.Add("ddlState", ddlState.SelectedValue);
            // Position 3 of the company value is not used anywhere in this handler.
            param.Add("CSOCSO_NO", ddlCompanyAndEPF.SelectedValue.Split('|')[4]);
            param.Add("ROC", ddlCompanyAndEPF.SelectedValue.Split('|')[5]);
            param.Add("RefKey", ddlCompanyAndEPF.SelectedValue.Split('|')[2]);

            // RHBBS and MBBRCS take the employer account from the employer bank dropdown. When the
            // flag is "1", the raw posted form value is used instead of the control's
            // SelectedValue. OCBCS uses its debit box, and every other bank looks up the company's
            // first stored account.
            if (ddlBank.SelectedValue == "RHBBS" || ddlBank.SelectedValue == "MBBRCS")
            {
                if (hfEBankMark.Value == "1" && !string.IsNullOrEmpty(Request.Form[ddlEmployerBank.UniqueID]))
                    param.Add("CompanyAccNo", Request.Form[ddlEmployerBank.UniqueID].ToString());
                else if (!string.IsNullOrEmpty(ddlEmployerBank.SelectedValue))
                    param.Add("CompanyAccNo", ddlEmployerBank.SelectedValue);
                else
                    isValid = false;
            }
            else if (ddlBank.SelectedValue.Trim() == "OCBCS")
                param.Add("CompanyAccNo", txtOCBCDebit.Value.Trim());
            else
                param.Add("CompanyAccNo", Get_CompaniesBanks_By_CompanyCode());

            if (isValid == false)
                return;
            // The token is fetched only after validation passes, and the same token goes to
            // whichever service call runs below.
            var accessTokenDB = GetAccessTokenDB();

            System.Text.StringBuilder sbError = new System.Text.StringBuilder();

            // HSBCS goes through the report service with extra period, pay code and output-type
            // keys. HLBBSCF and AABS skip generation here because their workbook is built from a
            // template further down. All other banks use the bank submission service.
            if (ddlBank.SelectedValue.Trim() == "HSBCS")
            {
                param.Add("Period", LoginSession.Period);
                param.Add("PayCode", "SOCSO_EMP");
                param.Add("OutputType", "SO");
                IReportBAL rptService = new ReportBALClient();

                sbError = rptService.PrepareSocsoDiskReturnFile(param, accessTokenDB);
            }
            else if (ddlBank.SelectedValue.Trim() == "HLBBSCF" || ddlBank.SelectedValue.Trim() == "AABS")
            {
            }
            else
            {
                IBankSubmissionBAL _bankSubmissionBAL = new BankSubmissionBALClient();
                sbError = _bankSubmissionBAL.Generate(param, null, accessTokenDB);
                // The service result is either the file body or an error marker. A result longer
                // than two characters that starts with "error1" reports a missing PAYPARA1 record;
                // any other "error" prefix gives a generic failure. Both stop before any download;
                // anything else is written out as the file.
                if (sbError.Length > 2)
                {
                    if (!string.IsNullOrEmpty(sbError.ToString()) && sbError.ToString().Substring(0, 5) == "error")
                    {
                        if (sbError.ToString().Substring(0, 6) == "error1")
                        {
                            MsgBoxPayroll(Page, MessageIcon.Warning, "There is no record in PAYPARA1 table.", false);
                            return;
                        }
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Unable to generate the bank submission file.", false);
                        return;
                    }
                }
            }

            // RHBS treats the text result as CSV and converts it into a one-sheet Xls workbook
            // named RHB, which is sent as application/ms-excel.
            if (ddlBank.SelectedValue == "RHBS")
            {
                XlsFile xFile = new XlsFile(1, true);
                ExcelBAL xBal = new ExcelBAL();
                xBal.ConvertCsvToXls(sbError, ref xFile);
                using (MemoryStream ms = new MemoryStream())
                {
                    xFile.SheetName = "RHB";
                    // Rows across the whole workbook are autofitted with an adjustment factor of 1
                    // before saving.
                    xFile.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    xFile.Save(ms, TFileFormats.Xls);
                    ms.Position = 0;
                    // Response.Clear drops any page output buffered so far, so the file bytes are
                    // the only body. Response.End afterwards stops the page so its markup is not
                    // appended; every branch below follows the same pattern.
                    Response.Clear();
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + GetGeneratedFileName(param));
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(ms.ToArray());

                    Response.Flush();
                    Response.End();
                }
            }
            else if (ddlBank.SelectedValue == "RHBBS")
            {
                // RHBBS names the CSV from the annotation box, the second date and txtText5. With
                // annotation "ABC" and txtText5 "01", the name is SOCSO_ABC_, then the date as
                // ddMMyyyy, then _01.CSV. An empty annotation drops the "ABC_" part.
                string _Annotation = string.Empty;
                string _ReceiptName = string.Empty;
                if (!String.IsNullOrEmpty(txtText2b.Value.Trim()))
                {
                    _Annotation = txtText2b.Value.Trim() + "_";
                }
                _ReceiptName = "SOCSO_" + _Annotation + System.DateTime.Parse(txtDate2.Text).ToString("ddMMyyyy") + "_" + txtText5.Value.Trim();
                using (MemoryStream ms = new MemoryStream())
                {
                // WriteLine adds a trailing line break after the content, unlike the Write used by
                // the text branches. ToArray copies the whole buffer, so the stream position left
                // at the end does not matter.
                TextWriter tw = new StreamWriter(ms);
                tw.WriteLine(sbError.ToString());
                tw.Flush();
                Response.Clear();
                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                Response.AddHeader("Content-Disposition", "attachment; filename=" + _ReceiptName + ".CSV");
                Response.AddHeader("Content-Length", ms.Length.ToString());
                Response.ContentEncoding = System.Text.Encoding.UTF8;
                Response.ContentType = "text/csv";
                Response.BinaryWrite(ms.ToArray());
                Response.Flush();
                Response.End();
                }
            }
            else if (ddlBank.SelectedValue == "HSBCS")
            {
               
                // For HSBCS the SOCSO number is cleaned only for the file name; the service
                // already received the raw value. Punctuation is stripped first, then spaces:
                // "AB-123 45/6" becomes "AB123 456" and then "AB123456". That gives a name of P,
                // then AB123456_, then the login month and year, ending in .txt.
                string empNo = param["CSOCSO_NO"].ToString();
                // hotfix for issue # 9950 - SOCSO Disk Return HSBC Bank
                empNo = Regex.Replace(empNo, @"[^\w\s]", String.Empty);
                empNo = empNo.Replace(" ", "");
                param["CSOCSO_NO"] = empNo;
                using (MemoryStream ms = new MemoryStream())
                using (StreamWriter sw = new StreamWriter(ms))
                {
                    sw.Write(sbError.ToString());
                    sw.Flush();
                    ms.Position = 0;
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=P" + param["CSOCSO_NO"]?.ToString() + "_" + param["LoginMonth"]?.ToString() + param["LoginYear"]?.ToString() + ".txt");
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "text/plain";
                    Response.BinaryWrite(ms.ToArray());
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    Response.End();
                }
            }
            else if (ddlBank.SelectedValue == "USOI")
            {
                using (MemoryStream ms = new MemoryStream())
                using (StreamWriter sw = new StreamWriter(ms))
                {
                    sw.Write(sbError.ToString());
                    sw.Flush();
                    ms.Position = 0;
                    Response.Clear();
                    // The USOI file name is USOI, then the server's day and month each left-padded
                    // to two digits (7 becomes 07), then the text2a value, ending in .txt.
                    Response.AddHeader("Content-Disposition", "attachment; filename=USOI" + System.DateTime.Now.Day.ToString().PadLeft(2, '0') + System.DateTime.Now.Month.ToString().PadLeft(2, '0') + txtText2a.Value.Trim() + ".txt");
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "text/plain";
                    Response.BinaryWrite(ms.ToArray());
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    Response.End();
                }
            }
            else if (ddlBank.SelectedValue == "HLBBSCF")
            {
                // HLBBSCF fills the non-AABS template through FlexCel and renames its sheet to
                // "SOCSO TEMPLATE" before saving. The download name comes from
                // GetGeneratedFileName.
                ExcelFile xFile = CreateSOCSOBankSubmission(param);

                using (MemoryStream ms = new MemoryStream())
                {
                    xFile.SheetName = "SOCSO TEMPLATE";
                    xFile.Save(ms);
                    ms.Position = 0;
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + GetGeneratedFileName(param));
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(ms.ToArray());
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                    Response.Flush();
                    Response.End();
                }
            }
            else if (ddlBank.SelectedValue == "AABS")
            {
                // AABS fills its own template and keeps the template's sheet names; the download
                // is named by GetGeneratedFileName.
                ExcelFile xFile = CreateSOCSOBankSubmission(param);

                using (MemoryStream ms = new MemoryStream())
                {
                    xFile.Save(ms);
                    ms.Position = 0;
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + GetGeneratedFileName(param));
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(ms.ToArray());
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                    Response.Flush();
                    Response.End();
                }
            }
            else
            {
                // Every other bank code writes the service text as plain text, under the name from
                // GetGeneratedFileName.
                using (MemoryStream ms = new MemoryStream())
                using (StreamWriter sw = new StreamWriter(ms))
                {
                    sw.Write(sbError.ToString());
                    sw.Flush();
                    ms.Position = 0;
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + GetGeneratedFileName(param));
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "text/plain";
                    Response.BinaryWrite(ms.ToArray());
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    Response.End();
                }
            }
        }

        /// <summary>
        /// Loads the bank options from the bank submission service, filtered with IS_BANKSUB "S",
        /// and binds the returned table to the custom dropdown.
        /// </summary>
        private void ddlBank_DataBind()
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("IS_BANKSUB", "S");

            AccessTokenDB accessTokenDB = GetAccessTokenDB();

            IBankSubmissionBAL bankSubmissionBAL = new BankSubmissionBALClient();
            DataTable dt = bankSubmissionBAL.Get_OUT_D_H(param, accessTokenDB);
            ddlBank.DataSource = dt;
            ddlBank.DataBind();
        }

        /// <summary>
        /// First copies the selected employer account numbers into the two account boxes. It then
        /// loads employer bank lists if loading was deferred at first bind and a company is now
        /// chosen. EmpBankComp overwrites a box only when that box's list was still empty.
        /// Resetting the flag to "0" stops later changes from loading again.
        /// </summary>
        protected void ddlBank_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtEmpBankAcc.Value = ddlEmployerBank.SelectedValue;
            txtOCBCDebit.Value = ddlErBank.SelectedValue;

            if (hfEBankMark.Value == "1")
            {
                if (!string.IsNullOrEmpty(ddlCompanyAndEPF.SelectedValue))
                {
                    EmpBankComp();
                    hfEBankMark.Value = "0";
                }
            }

            if (hfEBankMark2.Value == "2")
            {
                if (!string.IsNullOrEmpty(ddlCompanyAndEPF.SelectedValue))
                {
                    EmpBankComp();
                    hfEBankMark2.Value = "0";
                }
            }
        }

        /// <summary>
        /// Binds companies with their SOCSO numbers from the statutory service. With zero or
        /// several rows, a blank-valued placeholder is inserted first and both flags are set to
        /// "1", so employer banks load after a choice. With exactly one row that row is already
        /// selected, so banks load now and both flags are "0".
        /// </summary>
        private void ddlCompanyAndEPF_DataBind()
        {
            AccessTokenDB accessTokenDB = GetAccessTokenDB();

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Country", EPayrollSession.Country);
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());

            IStatutoryBAL statutoryService = new StatutoryBALClient();
            DataTable dt = statutoryService.Statutory_Get_Various_Fields_By_Param(accessTokenDB, param);
            if (dt.Rows.Count != 0)
            {
                ddlCompanyAndEPF.DataTextField = "CSocsoNo_CompName";
                ddlCompanyAndEPF.DataValueField = "DataValueField";
                ddlCompanyAndEPF.DataSource = dt;
                ddlCompanyAndEPF.DataBind();
            }
            if (dt.Rows.Count != 1)
            {
                ddlCompanyAndEPF.Items.Insert(0, new ListItem("-PLEASE SELECT-", string.Empty));
                hfEBankMark.Value = "1";
                hfEBankMark2.Value = "1";
            }
            else
            {
                EmpBankComp();
                hfEBankMark.Value = "0";
                hfEBankMark2.Value = "0";
            }
        }

        /// <summary>
        /// Returns the trimmed AccountNumber of the first bank row stored for the selected company,
        /// or an empty string when there is none. It supplies CompanyAccNo for banks without their
        /// own account input.
        /// </summary>
        public string Get_CompaniesBanks_By_CompanyCode()
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("CompanyCode", ddlCompanyAndEPF.SelectedValue.Split('|')[0]);

            AccessTokenDB accessTokenDB = GetAccessTokenDB();
            IBankSubmissionBAL bankSubmissionBAL = new BankSubmissionBALClient();
            DataTable dt = bankSubmissionBAL.Get_CompaniesBanks_By_CompanyCode(param, accessTokenDB);
            if (dt.Rows.Count != 0)
                return dt.Rows[0]["AccountNumber"].ToString().Trim();
            else
                return string.Empty;
        }

        /// <summary>
        /// Maps the bank code to a download name; unmatched codes get the code followed by
        /// _SOCSO_Bank_Submission.txt. For RHBS the month name comes from the current culture, so
        /// login month 3 under an English culture gives SOSCO_March_, then the login year, then
        /// _01.xls. JPMS returns a name with no extension that depends on the testing checkbox.
        /// </summary>
        private string GetGeneratedFileName(Dictionary<string, object> param)
        {
            if (param["CODE"].ToString() == "RHBS")
                return "SOSCO_" + CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(int.Parse(LoginSession.Month)) + "_" + LoginSession.Year + "_01.xls";
            else if (param["CODE"].ToString() == "ALLIANSZ")
                return "SCEF_" + LoginSession.Period + ".txt";
            else if (param["CODE"].ToString() == "OCBCS")
                return "OCBC_BANK_SOCSO_SUBMISSION.txt";
            else if (param["CODE"].ToString() == "AMBS")
                return "NetSOCSO.txt";
            else if (param["CODE"].ToString() == "HLBBSCF")
                return "HLBB_CB_SOCSO.xlsx";
            else if (param["CODE"].ToString() == "EONS")
                return "SOCSO_BANK.txt";
            else if (param["CODE"].ToString() == "AABS")
                return "AmAccess_Biz_SOCSO.xlsx";
            else if (param["CODE"].ToString() == "JPMS")
            {
                if (chkSendForTesting.Checked)
                    return "SOCSO REG";
                else
                    return "SOCSO 8A8B";
            }
            else
                return ddlBank.SelectedValue.Trim() + "_SOCSO_Bank_Submission.txt";
        }

        //****This function dis used to push the bank account no on page loading
        private void EmpBankComp()
        {
            // Loads the selected company's employer banks and binds them to both the employer bank
            // list and the debit list. Each list is bound only if it is still empty, so repeated
            // calls never rebind. Each account box is then preset to the first bank's account, or
            // emptied when the company has none. Callers only invoke this once a company is
            // selected.
            AccessToken accessToken = GetAccessToken();
            // From Back End
            EmployerBankSetup obj = new EmployerBankSetup();
            List<EmployerBankSetup> EmpBanks = new List<EmployerBankSetup>();
            BankBALClient BankService = new BankBALClient();

            obj.COUNTRY = EPayrollSession.Country;
            obj.COMPANYCODE = ddlCompanyAndEPF.SelectedValue.Split('|')[0];

            EmpBanks = BankService.LoadDataForEmployerBank(obj, accessToken);
            if (ddlEmployerBank.Items.Count == 0)
            {
                ddlEmployerBank.DataTextField = "ER_BANK_CODE";
                ddlEmployerBank.DataValueField = "ACCOUNT_NO";
                ddlEmployerBank.DataSource = EmpBanks;
                ddlEmployerBank.DataBind();
                
                txtEmpBankAcc.Value = EmpBanks.Count > 0 ? EmpBanks[0].ACCOUNT_NO : string.Empty;
            }

            if (ddlErBank.Items.Count == 0)
            {
                ddlErBank.DataTextField = "ER_BANK_CODE";
                ddlErBank.DataValueField = "ACCOUNT_NO";
                ddlErBank.DataSource = EmpBanks;
                ddlErBank.DataBind();

                txtOCBCDebit.Value = EmpBanks.Count > 0 ? EmpBanks[0].ACCOUNT_NO : string.Empty;
            }
        }

        /// <summary>
        /// A static page method that client script can call. Since it has no page instance, it
        /// builds its own AccessToken from session values instead of calling GetAccessToken. It
        /// expects a CompanyCode key in the posted dictionary and loads that company's employer
        /// banks the same way EmpBankComp does.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static List<EmployerBankSetup> Get_EmployerBank(Dictionary<string, object> param)
        {
            AccessToken accessToken = new AccessToken();
            accessToken.SqlServer = EPayrollSession.SqlServerName;
            accessToken.CompanyKey = LoginSession.Company;
            accessToken.User.UserID = EPayrollSession.Empno;
            accessToken.IsEncrypt = EPayrollSession.IsEncrypt;
            accessToken.Customize_Company = EPayrollSession.Customize_Company;
            accessToken.Country = EPayrollSession.Country;
            accessToken.IsLargeEmpCount = EPayrollSession.IsLargeEmpCount;
            accessToken.IsTimesSolution = EPayrollSession.IsTimesSolution;

            EmployerBankSetup obj = new EmployerBankSetup();
            List<EmployerBankSetup> EmpBanks = new List<EmployerBankSetup>();
            BankBALClient BankService = new BankBALClient();

            obj.COUNTRY = EPayrollSession.Country;
            obj.COMPANYCODE = param["CompanyCode"].ToString();

            EmpBanks = BankService.LoadDataForEmployerBank(obj, accessToken);
            return EmpBanks;
        }

        /// <summary>
        /// Picks the template, AABS's own for AABS and the shared one otherwise, then loads the
        /// data set. For codes other than AABS it rewrites each CONT_AMT as a two-decimal string,
        /// so 12.5 becomes "12.50" and 7 becomes "7.00". FlexCel then fills the template. The
        /// workbook is returned open, while the report object is disposed on return.
        /// </summary>
        private ExcelFile CreateSOCSOBankSubmission(Dictionary<string, object> param)
        {
            XlsFile xFile = new XlsFile(true);
            string fileName = string.Empty;
            if (param["CODE"].ToString() == "AABS")
            {
                fileName = GetTemplateFilename(param);
            }
            else
            {
                fileName = GetGenerateFilename;
            }

            using (FlexCelReport fr = new FlexCelReport())
            {
                DataSet dataSource = LoadData(param);

                if (param["CODE"].ToString() == "AABS")
                {
                }
                else
                {
                    // Non-AABS data must contain a table named SOCSO with a CONT_AMT column. The
                    // {0:0.00} format uses the current culture's decimal separator.
                    for (int i = 0; i < dataSource.Tables["SOCSO"].Rows.Count; i++)
                    {
                        object s = dataSource.Tables["SOCSO"].Rows[i]["CONT_AMT"];
                        s = string.Format("{0:0.00}", Convert.ToDouble(s));
                        dataSource.Tables["SOCSO"].Rows[i]["CONT_AMT"] = s;
                    }
                }

                // The template path is mapped relative to this page. Tables are added only after
                // the amount formatting, so the report sees the formatted values.
                xFile.Open(MapPath(fileName));
                fr.AddTable(dataSource);
                fr.Run(xFile);
                return xFile;
            }
        }

        /// <summary>
        /// AABS data come from GetAABBankSubmission and every other code from
        /// GetConnectFirstBankSubmission. In this class it is only reached for HLBBSCF and AABS.
        /// </summary>
        private DataSet LoadData(Dictionary<string, object> param)
        {
            IReportBAL _reportService = new ReportBALClient();
            AccessTokenDB accessTokenDB = GetAccessTokenDB();
            DataSet _dataSet = new DataSet();

            if (param["CODE"].ToString() == "AABS")
            {
                _dataSet = _reportService.GetAABBankSubmission(param, accessTokenDB);
            }
            else
            {
                _dataSet = _reportService.GetConnectFirstBankSubmission(param, accessTokenDB);
            }

            return _dataSet;
        }

        /// <summary>
        /// Only AABS has a template here and other codes get an empty path;
        /// CreateSOCSOBankSubmission calls this only for AABS.
        /// </summary>
        private string GetTemplateFilename(Dictionary<string, object> param)
        {
            if (param["CODE"].ToString() == "AABS")
            {
                return "Templates/AAB_SOCSO.xlsx";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// The template used for every workbook other than AABS, resolved through MapPath.
        /// </summary>
        private string GetGenerateFilename => "Templates/CBIZ_SOCSO.xlsx";
    }
}
