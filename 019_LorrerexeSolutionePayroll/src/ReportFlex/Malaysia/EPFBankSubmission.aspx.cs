/*
 * Builds an EPF contribution submission file for the bank the user picks and sends it to the
 * browser as a download. Page_Load fills the EPF account, bank and state lists on first load and
 * seeds dates and default field values; ddlBank_SelectedIndexChanged refreshes those defaults when
 * the bank changes. btnGenerate_Click gathers session values and form fields into one dictionary
 * whose keys the report and bank services read. The bank code decides which inputs become ED1Text
 * to ED5Text and where the employer account comes from. It also picks the generation path: a text
 * file from PrepareFile, an Excel workbook filled from a FlexCel template, or text, CSV or XLS
 * output from Generate. The selected EPF account value is a pipe-separated string read by index in
 * several methods, and every download path writes the fileDownloadToken cookie and ends the
 * response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Data;
using System.IO;
using System.Net.Sockets;
using CustomDropDown;
using FlexCel.XlsAdapter;
using FlexCel.Core;
using FlexCel.Report;

using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BankService;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.BankSubmissionService;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using Lorrerex.eSolution.ePayroll.BAL;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public class EPFBankSubmission : EPayrollBasePage
    {
        /// <summary>
        /// Server-side handles for the page's markup controls. The HtmlInput fields are plain
        /// posted inputs, so the code reads and writes their Value strings directly.
        /// </summary>
        protected HtmlForm form1;
        protected Label labCompanyAndEPF;
        protected DropDownList ddlCompanyAndEPF;
        protected RequiredFieldValidator rfvCompanyAndEPF;
        protected ePayrollDropDown ddlBank;
        protected Label lab1;
        protected TextBox txtPaymentDate;
        protected RegularExpressionValidator RegularExpressionValidator1;
        protected Label lblEmpBank;
        protected DropDownList ddlEmployerBank;
        protected HtmlInputText txtEmpBankAcc;
        /// <summary>
        /// Holds "1" when the employer bank list was not bound on the server because no single EPF
        /// account was preselected, and "0" once EmpBankComp has bound it; btnGenerate_Click uses
        /// it to decide where to read the chosen account from.
        /// </summary>
        protected HtmlInputHidden hfEmpBank;
        protected HtmlInputHidden hfEBankMark;
        protected HtmlInputHidden hdnSelectedBankAcc;
        protected HtmlInputText txtClientCode;
        protected HtmlInputText txtCorporateID;
        /// <summary>
        /// Carries the batch ID for RHBBT and the ED2Text value for MBBOLD; AssignValues seeds it
        /// for RHBBT.
        /// </summary>
        protected HtmlInputText txt7;
        protected HtmlInputText txtTape;
        protected HtmlInputText txtFRecord;
        protected HtmlInputText txtSeqNo;
        protected HtmlInputText txtBranch;
        protected HtmlInputText txtReferenceNo;
        protected DropDownList ddlErBank;
        protected HtmlInputText txtOCBCDebit;
        protected HtmlInputHidden hfEmpBank2;
        protected HtmlInputHidden hfEBankMark2;
        protected HtmlInputText txtCompanyBankCode;
        protected TextBox txtDate2;
        protected RegularExpressionValidator RegularExpressionValidator2;
        protected DropDownList ddlState;
        protected HtmlInputText txtPaymentIndicator;
        protected HtmlInputText txtSequenceNumber;
        protected CheckBox chkIncludeVoluntary;
        protected CheckBox chkSendForTesting;
        protected CheckBox chkSendForRegistration;
        protected CheckBox chkConfidentialIndicator;
        protected CheckBox chkPrintEPF;
        protected Button btnGenerate;
        /// <summary>
        /// Its posted value is echoed back in the fileDownloadToken cookie on every download
        /// response.
        /// </summary>
        protected HtmlInputHidden TokenValue;
        protected HtmlInputHidden hdnDateNow;
        /// <summary>
        /// Refreshed on each generate click and passed to the services as FileCreatingTime in
        /// HHmmss form.
        /// </summary>
        protected HtmlInputHidden hdHHMMSS;

        /// <summary>
        /// Kept in ViewState so the list survives postbacks; the getter returns null until
        /// something has been stored. Only the HSBCT path assigns it, just before passing it to
        /// PrepareFile.
        /// </summary>
        public List<StatutoryEntity_for_ddl> EPFAccNos
        {
            set { this.ViewState["EPFAccNos"] = value; }
            get { return this.ViewState["EPFAccNos"] as List<StatutoryEntity_for_ddl>; }
        }
        /// <summary>
        /// Runs its setup only on the first request. The account list is bound before AssignValues
        /// and ddlState_DataBind, because both read ddlBank.SelectedValue and AssignValues also
        /// reads ddlEmployerBank, which the account binding may already have filled.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                this.labCompanyAndEPF.Text = "EPF Account No.";
                this.rfvCompanyAndEPF.Text = "Choose EPF Account No.";

                this.lab1.Text = "File Payment Date";

                this.ddlCompanyAndEPF_DataBind();

                this.ddlBank_DataBind();

                

                // Both dates are shown as dd/MM/yyyy and later read back with DateTime.Parse under
                // the current culture, so the round trip relies on that culture reading the day
                // first.
                this.txtPaymentDate.Text = DateTime.Now.ToString("dd/MM/yyyy");
                this.txtDate2.Text = DateTime.Now.ToString("dd/MM/yyyy"); ;

                // A timestamp down to milliseconds; FFF drops trailing zeros, so its length can
                // vary.
                hdnDateNow.Value = DateTime.Now.ToString("yyyyMMddHHmmssFFF");
                hdHHMMSS.Value = DateTime.Now.ToString("HHmmss");

                // Defaults for the PBBT-only fields, which are sent as ED5Text and ED4Text.
                txtPaymentIndicator.Value = "N";
                txtSequenceNumber.Value = "00";


                this.AssignValues();

                ddlState_DataBind();

            }
        }

        /// <summary>
        /// Builds the parameter dictionary, resolves the employer account and streams the generated
        /// file. Dictionary.Add throws on a repeated key, so each key must be added at most once
        /// along any one path through the bank branches below.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            hdHHMMSS.Value = DateTime.Now.ToString("HHmmss");
            String empbank = hfEmpBank.Value;

            param.Add("LoginMonth", LoginSession.Month);
            param.Add("LoginPeriod", LoginSession.Period);
            param.Add("LoginYear", LoginSession.Year);
            param.Add("ProfileCode", EPayrollSession.sProfileID);
            param.Add("LoginUserId", EPayrollSession.sUserId);
            // The same combined query string is used when the EPF account list is loaded, so the
            // report sees the same scope of data as the list.
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery()+ReportEngine.HideWage());

            param.Add("GenerateType", "EPF");
            param.Add("ReportType", string.Empty);

            // The selected value is pipe-separated: part 0 is the company code, part 1 the company
            // name, part 2 the fund number and part 8 the telephone. It must therefore hold at
            // least nine parts.
            param.Add("CompanyCode", this.ddlCompanyAndEPF.SelectedValue.Split('|')[0]);
            param.Add("CompanyName", this.ddlCompanyAndEPF.SelectedValue.Split('|')[1]);
            param.Add("CompTel", this.ddlCompanyAndEPF.SelectedValue.Split('|')[8]);

            // CODE is the bank code that every later branch compares against, and
            // GetGeneratedFileName does the same.
            param.Add("CODE", this.ddlBank.SelectedValue);
            // RHBBT gets the payment date in day, month, year order (ddMMyyyy); every other bank
            // gets year, month, day (yyyyMMdd).
            if (this.ddlBank.SelectedValue == "RHBBT")
            {
                param.Add("txtPaymentDate", DateTime.Parse(this.txtPaymentDate.Text).ToString("ddMMyyyy"));
            }
            else
            {
                param.Add("txtPaymentDate", DateTime.Parse(this.txtPaymentDate.Text).ToString("yyyyMMdd"));
            }
            
            param.Add("FileCreatingTime", hdHHMMSS.Value);
            param.Add("chkSendForTesting", this.chkSendForTesting.Checked);
            param.Add("chkSendForRegistration", this.chkSendForRegistration.Checked); 
            param.Add("ddlState", this.ddlState.SelectedValue);
            // MBBRC sends the client code under both txtClientCode and txtCORPID and uses the
            // reference number as its batch ID. OCBCT takes its client code from the tape field
            // instead.
            if (this.ddlBank.SelectedValue == "MBBRC")
            {
                param.Add("txtClientCode", this.txtClientCode.Value.Trim());
                param.Add("txtCORPID", this.txtClientCode.Value.Trim());
                param.Add("txtBATCHID", this.txtReferenceNo.Value.Trim());
            }
            else if (this.ddlBank.SelectedValue == "OCBCT")
            {
                param.Add("txtClientCode", this.txtTape.Value.Trim());
            }
            else
            {
                param.Add("txtClientCode", this.txtClientCode.Value.Trim());
            }
            
            // ED1Text is always the tape field, whatever the bank.
            param.Add("ED1Text", this.txtTape.Value.Trim());
            // ED2Text comes from a different input per bank: branch for OCBCT, sequence number for
            // UEPI, corporate ID for RHBBT, txt7 for MBBOLD and the reference number for all the
            // rest.
            if (this.ddlBank.SelectedValue == "OCBCT")
            {
                param.Add("ED2Text", this.txtBranch.Value.Trim());
                
            }
            else if (this.ddlBank.SelectedValue == "UEPI")
            {
                param.Add("ED2Text", this.txtSeqNo.Value.Trim());
            }
            else if (this.ddlBank.SelectedValue == "RHBBT")
            {
                param.Add("ED2Text", this.txtCorporateID.Value.Trim());
            }
            else if (this.ddlBank.SelectedValue == "MBBOLD")
            {
                param.Add("ED2Text", this.txt7.Value.Trim());
            }
            else
            {
                param.Add("ED2Text", this.txtReferenceNo.Value.Trim());
            }


            // A fixed list of cycle codes, sent the same way for every bank.
            param.Add("CYCLE", "E,M,S,B,1,2,3,4,5");
            // Each branch adds a different ED key set. PBBT adds ED4Text and ED5Text but no
            // ED3Text, and MBBOLD adds both ED3Text and ED4Text. RHBBT adds txtBATCHID here, while
            // MBBRC added it earlier, so the key is never added twice.
            if (this.ddlBank.SelectedValue == "RHBBT")
            {
                param.Add("ED3Text", this.txt7.Value.Trim());
                param.Add("txtBATCHID", this.txt7.Value.Trim());
            }
            else if (this.ddlBank.SelectedValue == "MBB")
            {
                param.Add("ED3Text", this.txtCompanyBankCode.Value.Trim());
            }
            else if (this.ddlBank.SelectedValue == "MBBOLD")
            {
                param.Add("ED3Text", this.txtReferenceNo.Value.Trim());
                param.Add("ED4Text", this.txtCompanyBankCode.Value.Trim());
            }
            else if (this.ddlBank.SelectedValue == "PBBT")
            {
                param.Add("ED5Text", this.txtPaymentIndicator.Value.Trim());
                param.Add("ED4Text", this.txtSequenceNumber.Value.Trim());
            }
            else if (this.ddlBank.SelectedValue == "OCBCT")
            {
                param.Add("ED3Text", this.txtOCBCDebit.Value.Trim());

            }
            else
            {
                param.Add("ED3Text", this.txtReferenceNo.Value.Trim());
            }
            


           
            // The same fund number part is sent again as EmployerEPFAccountNo on the HSBCT path.
            param.Add("CFUND_NO", this.ddlCompanyAndEPF.SelectedValue.Split('|')[2]);
            param.Add("chkIncludeVoluntary", this.chkIncludeVoluntary.Checked);
            param.Add("chkConfidentialIndicator", this.chkConfidentialIndicator.Checked);

            // These four banks need an employer bank account from the list. If none is found,
            // isFile stays false and the click ends without any output or message.
            bool isFile = true;
            if (this.ddlBank.SelectedValue == "RHBBT" || this.ddlBank.SelectedValue == "MBBRC" || this.ddlBank.SelectedValue == "MBB" || this.ddlBank.SelectedValue == "MBBOLD")
            {
                // When the flag is "1" the server-side list was never bound, so its SelectedItem
                // cannot reflect the user's choice; the raw posted form value under the list's
                // UniqueID is read instead.
                if (hfEBankMark.Value == "1")
                {
                    string postedAccNo = Request.Form[ddlEmployerBank.UniqueID];
                    if (!string.IsNullOrEmpty(postedAccNo))
                    {
                        param.Add("CompanyAccNo", postedAccNo);
                    }
                    else
                    {
                        isFile = false;
                    }
                }
                else if (!string.IsNullOrEmpty(this.ddlEmployerBank.SelectedItem.Value))
                {
                    param.Add("CompanyAccNo", this.ddlEmployerBank.SelectedItem.Value);
                }
                else
                {
                    isFile = false;
                }

            }
            else
            {
                // Other banks take the first account on file for the company, or an empty string
                // when there is none.
                param.Add("CompanyAccNo", Get_CompaniesBanks_By_CompanyCode());
            }


            // Every branch inside writes the file straight to the response and calls Response.End,
            // so the page markup is not rendered after a successful download.
            if (isFile == true)
            {
                AccessTokenDB token = GetAccessTokenDB();
                // HSBCT builds a text file through the report service rather than the bank
                // submission service.
                if (this.ddlBank.SelectedValue == "HSBCT") //for new way txt format file 
                {
                    param.Add("Period", LoginSession.Period);
                    param.Add("Media", "DSK");
                    param.Add("EmployerEPFAccountNo", this.ddlCompanyAndEPF.SelectedValue.Split('|')[2]);
                    param.Add("SelectedBank", this.ddlBank.SelectedValue);
                    IReportBAL proxy = new ReportBALClient();
                    StringBuilder returnval;
                    // Wraps the selected company code and fund number (parts 0 and 2) in a
                    // one-item list and stores it in EPFAccNos. If the selection is empty,
                    // whatever ViewState already held, possibly null, is passed on.
                    if (this.ddlCompanyAndEPF.SelectedValue != string.Empty)
                    {
                        string[] sList = this.ddlCompanyAndEPF.SelectedValue.Split('|');
                        StatutoryEntity_for_ddl _selectedEPFAcc = new StatutoryEntity_for_ddl();
                        _selectedEPFAcc.COMPANYCODE = sList[0].ToString();
                        _selectedEPFAcc.TRANSVALUE = sList[2].ToString();

                        List<StatutoryEntity_for_ddl> lstSelectedEPFAcc = new List<StatutoryEntity_for_ddl>();
                        lstSelectedEPFAcc.Add(_selectedEPFAcc);

                        EPFAccNos = lstSelectedEPFAcc;

                    }
                    returnval = proxy.PrepareFile(param, token, EPFAccNos);
                    
                    using (MemoryStream outputStream = new MemoryStream())
                    {
                        using (StreamWriter textWriter = new StreamWriter(outputStream))
                        {
                            textWriter.Write(returnval.ToString());
                            textWriter.Flush();
                            // The file name keeps only the digits of the fund number. For example,
                            // "AB-12 34" becomes "AB12 34" after the first pass and "1234" after
                            // the second, giving K1234.txt.
                            string fileName = param["EmployerEPFAccountNo"].ToString();
                            fileName = Regex.Replace(fileName, @"[^\w\s]", "");
                            fileName = Regex.Replace(fileName, @"[^0-9]", "");

                            outputStream.Position = 0;

                            Response.Clear();
                            // Headers are set after Response.Clear so that nothing already
                            // buffered for the page reaches the download.
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + "K" + fileName + ".txt");
                            Response.AddHeader("Content-Length", outputStream.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;

                            Response.ContentType = "text/plain";
                            Response.BinaryWrite(outputStream.ToArray());
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            // Response.End stops page processing by throwing ThreadAbortException;
                            // the using blocks still dispose their streams as the exception passes
                            // through.
                            Response.End();
                        }
                    }
                }
                else if (this.ddlBank.SelectedValue == "HLBBECF") 
                {
                    // FlexCel fills the template workbook, which is then saved into memory and
                    // sent as an Excel download named by GetGeneratedFileName.
                    FlexCel.Core.ExcelFile TheExcelFile = this.CreateEPFBankSubmission(param);
                    using (MemoryStream outputStream = new MemoryStream())
                    {
                        TheExcelFile.Save(outputStream);
                        outputStream.Position = 0;
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=" + GetGeneratedFileName(param) + "");
                        Response.AddHeader("Content-Length", outputStream.Length.ToString());
                        Response.ContentEncoding = Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(outputStream.ToArray());
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        Response.Flush();
                        Response.End();
                    }
                }
                else if (this.ddlBank.SelectedValue == "AABT")
                {
                    // Same steps as the HLBBECF branch; the differences come from
                    // CreateEPFBankSubmission and GetGeneratedFileName keying on AABT.
                    FlexCel.Core.ExcelFile TheExcelFile = this.CreateEPFBankSubmission(param);
                    using (MemoryStream outputStream = new MemoryStream())
                    {
                        TheExcelFile.Save(outputStream);
                        outputStream.Position = 0;
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=" + GetGeneratedFileName(param) + "");
                        Response.AddHeader("Content-Length", outputStream.Length.ToString());
                        Response.ContentEncoding = Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(outputStream.ToArray());
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        Response.Flush();
                        Response.End();
                    }
                }
                else
                {
                    // All remaining banks get their content as text from Generate.
                    IBankSubmissionBAL proxy = new BankSubmissionBALClient();
                    StringBuilder returnval = proxy.Generate(param, null, token);
                    // A result starting with "error" means failure. "error1" is tested first
                    // because it also starts with "error" and has its own message about PAYPARA1.
                    if (returnval.ToString().StartsWith("error"))
                    {
                        if (returnval.ToString().StartsWith("error1"))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Warning, "There is no record in PAYPARA1 table.", false, null);
                            return;
                        }
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Unable to generate the bank submission file.", false, null);
                        return;
                    }

                    // RHBX output is CSV text that ExcelBAL turns into a one-sheet workbook.
                    // Columns 1 to 9 are then autofitted and the sheet is renamed before saving in
                    // the older Xls format.
                    if (this.ddlBank.SelectedValue == "RHBX")
                    {

                        XlsFile xls = new XlsFile(1, true);
                        ExcelBAL excelBAL = new ExcelBAL();
                        excelBAL.ConvertCsvToXls(returnval, ref xls);


                        xls.AutofitCol(1, 9, false, 1);
                        using (MemoryStream outputStream = new MemoryStream())
                        {
                            xls.SheetName = "RHB_FLX";
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(outputStream, TFileFormats.Xls);
                            outputStream.Position = 0;
                            Response.Clear();
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + GetGeneratedFileName(param) + "");
                            Response.AddHeader("Content-Length", outputStream.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(outputStream.ToArray());
                            Response.Flush();
                            Response.End();
                        }
                    }
                    else if (this.ddlBank.SelectedValue == "RHBBT")
                    {
                        // The RHBBT name is "EPF_", then the corporate ID and "_" if one is given,
                        // then txtDate2 as ddMMyyyy, "_" and the file record value. For example,
                        // corporate ID "C1" and file record "01" give EPF_C1_<ddMMyyyy>_01.CSV, or
                        // EPF_<ddMMyyyy>_01.CSV with no ID.
                        string prefix = string.Empty;                       
                        string fileName = string.Empty;
                        if (!string.IsNullOrEmpty(this.txtCorporateID.Value.Trim()))
                        {
                            prefix = this.txtCorporateID.Value.Trim() + "_";
                        }
                        fileName = "EPF_" + prefix + DateTime.Parse(this.txtDate2.Text).ToString("ddMMyyyy") + "_" + this.txtFRecord.Value.Trim(); 

                        using (MemoryStream outputStream = new MemoryStream())
                        {
                            // StreamWriter buffers its output, so Flush must run before Length and
                            // ToArray are read; otherwise the download would be short or empty.
                            // WriteLine also adds a trailing line break to the content.
                            TextWriter textWriter = new StreamWriter(outputStream);
                            textWriter.WriteLine(returnval.ToString());
                            textWriter.Flush();
                            Response.Clear();
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName + ".CSV");
                            Response.AddHeader("Content-Length", outputStream.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "text/csv";
                            Response.BinaryWrite(outputStream.ToArray());
                            Response.Flush();
                            Response.End();
                        }
                    }
                    else
                    {
                        using (MemoryStream outputStream = new MemoryStream())
                        {
                            // A StreamWriter built on a stream with no encoding given writes UTF-8
                            // without a byte order mark.
                            using (StreamWriter textWriter = new StreamWriter(outputStream))
                            {
                                textWriter.Write(returnval.ToString());
                                textWriter.Flush();

                                outputStream.Position = 0;
                                Response.Clear();
                                // The file name depends on the bank. For UEPI it is "UEPI", the
                                // current day and month padded to two digits, then the sequence
                                // number: day 7, month 3 and sequence "01" give UEPI070301.txt.
                                // AMBT and PBBT take their names from GetGeneratedFileName, and
                                // other codes get "<code>_EPF_Bank_Submission.txt".
                                if (this.ddlBank.SelectedValue == "OCBCT")
                                {
                                    Response.AddHeader("Content-Disposition", "attachment; filename=OCBCEPF.txt");
                                }
                                else if (this.ddlBank.SelectedValue == "UEPI")
                                {
                                    Response.AddHeader("Content-Disposition", "attachment; filename=UEPI" + DateTime.Now.Day.ToString().PadLeft(2, '0') + DateTime.Now.Month.ToString().PadLeft(2, '0') + txtSeqNo.Value.Trim() + ".txt");
                                }
                                else if (this.ddlBank.SelectedValue == "AMBT")
                                {
                                    Response.AddHeader("Content-Disposition", "attachment; filename=" + GetGeneratedFileName(param) + "");
                                }
                                else if (this.ddlBank.SelectedValue == "PBBT")
                                {
                                    Response.AddHeader("Content-Disposition", "attachment; filename=" + GetGeneratedFileName(param) + "");
                                }
                                else
                                {
                                    Response.AddHeader("Content-Disposition", "attachment; filename=" + this.ddlBank.SelectedValue.Trim() + "_EPF_Bank_Submission.txt");
                                }
                                Response.AddHeader("Content-Length", outputStream.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "text/plain";
                                Response.BinaryWrite(outputStream.ToArray());
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.Flush();
                                Response.End();
                            }
                        }
                    }


                }
                

            }
        }

        /// <summary>
        /// Refreshes defaults and the state list for the newly chosen bank. If either flag shows
        /// the employer bank lists are still unbound and an EPF account is selected, EmpBankComp
        /// binds them and the flag is cleared. After that, btnGenerate_Click reads the bound list's
        /// SelectedItem.
        /// </summary>
        protected void ddlBank_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.AssignValues();
            this.ddlState_DataBind();
            String empbank = string.Empty;
            if (this.hfEBankMark.Value == "1")
            {
                if (!string.IsNullOrEmpty(this.ddlCompanyAndEPF.SelectedValue))
                {
                    EmpBankComp();
                    this.hfEBankMark.Value = "0";
                }
            }
            if (hfEBankMark2.Value == "1")
            {
                if (!string.IsNullOrEmpty(this.ddlCompanyAndEPF.SelectedValue))
                {
                    EmpBankComp();
                    this.hfEBankMark2.Value = "0";
                }
            }

        
        }

        #region function

        /// <summary>
        /// Fills the bank list from the bank submission service, filtered with IS_BANKSUB set to
        /// "T".
        /// </summary>
        private void ddlBank_DataBind()
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("IS_BANKSUB", "T");

            AccessTokenDB token = GetAccessTokenDB();
            IBankSubmissionBAL proxy = new BankSubmissionBALClient();
            DataTable dt = proxy.Get_OUT_D_H(param, token);
            this.ddlBank.DataSource = dt;
            this.ddlBank.DataBind();
        }

        /// <summary>
        /// Rebuilds the state list from scratch on each call. Both lists share the two-digit values
        /// "01" to "16" and differ only in the label prefix, three digits for OCBCT and two
        /// otherwise. Index 13 is preselected, which is value "14".
        /// </summary>
        private void ddlState_DataBind()
        {
            if (this.ddlBank.SelectedValue == "OCBCT")
            {
                this.ddlState.Items.Clear();
                this.ddlState.Items.Insert(0, new System.Web.UI.WebControls.ListItem("001 - Johor", "01"));
                this.ddlState.Items.Insert(1, new System.Web.UI.WebControls.ListItem("002 - Kedah", "02"));
                this.ddlState.Items.Insert(2, new System.Web.UI.WebControls.ListItem("003 - Kelantan", "03"));
                this.ddlState.Items.Insert(3, new System.Web.UI.WebControls.ListItem("004 - Melaka", "04"));
                this.ddlState.Items.Insert(4, new System.Web.UI.WebControls.ListItem("005 - Negeri Sembilan", "05"));
                this.ddlState.Items.Insert(5, new System.Web.UI.WebControls.ListItem("006 - Pahang", "06"));
                this.ddlState.Items.Insert(6, new System.Web.UI.WebControls.ListItem("007 - Pulau Pinang", "07"));
                this.ddlState.Items.Insert(7, new System.Web.UI.WebControls.ListItem("008 - Perak", "08"));
                this.ddlState.Items.Insert(8, new System.Web.UI.WebControls.ListItem("009 - Perlis", "09"));
                this.ddlState.Items.Insert(9, new System.Web.UI.WebControls.ListItem("010 - Selangor", "10"));
                this.ddlState.Items.Insert(10, new System.Web.UI.WebControls.ListItem("011 - Terengganu", "11"));
                this.ddlState.Items.Insert(11, new System.Web.UI.WebControls.ListItem("012 - Sabah", "12"));
                this.ddlState.Items.Insert(12, new System.Web.UI.WebControls.ListItem("013 - Sarawak", "13"));
                this.ddlState.Items.Insert(13, new System.Web.UI.WebControls.ListItem("014 - Wilayah Persekutuan Kuala Lumpur", "14"));
                this.ddlState.Items.Insert(14, new System.Web.UI.WebControls.ListItem("015 - Wilayah Persekutuan Labuan", "15"));
                this.ddlState.Items.Insert(15, new System.Web.UI.WebControls.ListItem("016 - Wilayah Persekutuan Putrajaya", "16"));
                this.ddlState.SelectedIndex = 13;
            }
            else
            {
                this.ddlState.Items.Clear();
                this.ddlState.Items.Insert(0, new System.Web.UI.WebControls.ListItem("01 - Johor", "01"));
                this.ddlState.Items.Insert(1, new System.Web.UI.WebControls.ListItem("02 - Kedah", "02"));
                this.ddlState.Items.Insert(2, new System.Web.UI.WebControls.ListItem("03 - Kelantan", "03"));
                this.ddlState.Items.Insert(3, new System.Web.UI.WebControls.ListItem("04 - Melaka", "04"));
                this.ddlState.Items.Insert(4, new System.Web.UI.WebControls.ListItem("05 - Negeri Sembilan", "05"));
                this.ddlState.Items.Insert(5, new System.Web.UI.WebControls.ListItem("06 - Pahang", "06"));
                this.ddlState.Items.Insert(6, new System.Web.UI.WebControls.ListItem("07 - Pulau Pinang", "07"));
                this.ddlState.Items.Insert(7, new System.Web.UI.WebControls.ListItem("08 - Perak", "08"));
                this.ddlState.Items.Insert(8, new System.Web.UI.WebControls.ListItem("09 - Perlis", "09"));
                this.ddlState.Items.Insert(9, new System.Web.UI.WebControls.ListItem("10 - Selangor", "10"));
                this.ddlState.Items.Insert(10, new System.Web.UI.WebControls.ListItem("11 - Terengganu", "11"));
                this.ddlState.Items.Insert(11, new System.Web.UI.WebControls.ListItem("12 - Sabah", "12"));
                this.ddlState.Items.Insert(12, new System.Web.UI.WebControls.ListItem("13 - Sarawak", "13"));
                this.ddlState.Items.Insert(13, new System.Web.UI.WebControls.ListItem("14 - Wilayah Persekutuan Kuala Lumpur", "14"));
                this.ddlState.Items.Insert(14, new System.Web.UI.WebControls.ListItem("15 - Wilayah Persekutuan Labuan", "15"));
                this.ddlState.Items.Insert(15, new System.Web.UI.WebControls.ListItem("16 - Wilayah Persekutuan Putrajaya", "16"));
                this.ddlState.SelectedIndex = 13;
            }
        }

        /// <summary>
        /// Binds the EPF account list only when rows come back. With anything other than exactly
        /// one row, a placeholder with an empty value goes on top and the flag is set to "1". With
        /// exactly one row that row is selected by default, so EmpBankComp can bind the employer
        /// banks at once and the flag becomes "0".
        /// </summary>
        private void ddlCompanyAndEPF_DataBind()
        {
            AccessTokenDB token = GetAccessTokenDB();
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Country", EPayrollSession.Country);
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery()+ReportEngine.HideWage());

            IStatutoryBAL proxy = new StatutoryBALClient();
            DataTable dt = proxy.Statutory_Get_Various_Fields_By_Param(token, param);
            if (dt.Rows.Count != 0)
            {
                this.ddlCompanyAndEPF.DataTextField = "CFundNo_CompName";
                this.ddlCompanyAndEPF.DataValueField = "DataValueField";
                this.ddlCompanyAndEPF.DataSource = dt;
                this.ddlCompanyAndEPF.DataBind();
            }
            if (dt.Rows.Count != 1)
            {
                this.ddlCompanyAndEPF.Items.Insert(0, new ListItem("-PLEASE SELECT-", string.Empty));
                this.hfEBankMark.Value = "1";
            }
            else
            {
                this.EmpBankComp();
                this.hfEBankMark.Value = "0";
            }


            
        }

        /// <summary>
        /// Looks up the company's bank accounts using part 0 of the selected EPF value and returns
        /// the trimmed AccountNumber of the first row, or an empty string when no rows come back.
        /// </summary>
        public string Get_CompaniesBanks_By_CompanyCode()
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("CompanyCode", this.ddlCompanyAndEPF.SelectedValue.Split('|')[0]);

            AccessTokenDB token = GetAccessTokenDB();
            IBankSubmissionBAL proxy = new BankSubmissionBALClient();
            DataTable dt = proxy.Get_CompaniesBanks_By_CompanyCode(param, token);
            if (dt.Rows.Count != 0)
            {
                return dt.Rows[0]["AccountNumber"].ToString().Trim();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Maps a generate type to a fixed file name; any type other than "LHDN" or "EPF" gives an
        /// empty string.
        /// </summary>
        public string GetFileName(string generateType)
        {
            if (generateType == "LHDN")
            {
                return "MayBank LHDN.txt";
            }
            else if (generateType == "EPF")
            {
                return "MayBank EPF.txt";
            }
            else
            {
                return string.Empty;
            }


        }

        /// <summary>
        /// Chooses the download name from CODE. For RHBX the login month number is turned into the
        /// current culture's month name, so month "3" under an English culture gives
        /// EPF_March_&lt;year&gt;_01.xls. int.Parse throws if the month is not numeric. The
        /// fallback reads the bank list rather than param.
        /// </summary>
        private string GetGeneratedFileName(Dictionary<string, object> param)
        {
            if (param["CODE"].ToString() == "RHBX")
            {
                
                return "EPF_" + CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(int.Parse(LoginSession.Month)) + "_" + LoginSession.Year + "_01.xls";


            }
            else if (param["CODE"].ToString() == "OCBCS")
            {

                return "OCBCEPF.txt";
            }
            else if (param["CODE"].ToString() == "HLBBECF")
            {

                return "HLBB_CB_KWSP.xlsx";
            }          
            else if (param["CODE"].ToString() == "AMBT")
            {

                return "NetEPF.txt";
            }
            else if (param["CODE"].ToString() == "PBBT")
            {

                return "PBB_EPF.txt";
            }
            else if (param["CODE"].ToString() == "AABT")
            {

                return "AmAccess_Biz_EPF.xlsx";
            }
            else
            {
                return this.ddlBank.SelectedValue.Trim() + "_EPF_Bank_Submission.txt";
            }

        }

        /// <summary>
        /// Template used by the FlexCel path for every code except AABT; MapPath resolves it
        /// relative to the page.
        /// </summary>
        private string GetGenerateFilename
        {
            get { return "Templates/CFIRST_KWSP.xlsx"; }
        }

        /// <summary>
        /// Works out the month after the login period by starting from day 1 of the login month and
        /// adding one month. For example, login month 12 of year Y rolls over to month 1 of Y+1, so
        /// MBBRC gets reference "EPF" followed by Y+1 and "01". AMBT changes only the label and
        /// leaves the reference as it was, while OCBCT clears it.
        /// </summary>
        private void AssignValues()
        {
            DateTime dt = new DateTime(int.Parse(LoginSession.Year), int.Parse(LoginSession.Month), 1);

            DateTime dtPlusOne = dt.AddMonths(1);
            if (this.ddlBank.SelectedValue == "MBBRC")
            {
                this.txtReferenceNo.Value = "EPF" + dtPlusOne.Year + dtPlusOne.Month.ToString().PadLeft(2, '0');
                this.txtEmpBankAcc.Value = ddlEmployerBank.SelectedValue;

                this.lab1.Text = "File Payment Date";
            }
            else if (this.ddlBank.SelectedValue == "OCBCT")
            {
                this.txtReferenceNo.Value = "";

                this.lab1.Text = "File Payment Date";
            }
            
            else if(this.ddlBank.SelectedValue == "AMBT")
            {

                this.lab1.Text = "Transaction Date";              
            }
            else if (this.ddlBank.SelectedValue == "RHBBT")
            {
                this.txt7.Value = "EPF" + dtPlusOne.Year + dtPlusOne.Month.ToString().PadLeft(2, '0');
                this.txtEmpBankAcc.Value = ddlEmployerBank.SelectedValue;

                this.lab1.Text = "File Payment Date";
            }
            else
            {
                this.txtReferenceNo.Value = "EPF PYT " + dtPlusOne.Year + dtPlusOne.Month.ToString().PadLeft(2, '0');
                this.txtEmpBankAcc.Value = ddlEmployerBank.SelectedValue;

                this.lab1.Text = "File Payment Date";
            }
        }

        #region Method
        /// <summary>
        /// Loads the employer bank setups for the company in part 0 of the selected EPF value and
        /// binds them to both employer bank lists, showing ER_BANK_CODE and using ACCOUNT_NO as the
        /// value. Each list is bound only while it is empty, so later calls leave existing items in
        /// place. When it binds, the first account is copied into the matching text input.
        /// </summary>
        private void EmpBankComp()
        {

            AccessToken token = GetAccessToken();
            EmployerBankSetup setup = new EmployerBankSetup();
            List<EmployerBankSetup> returnval = new List<EmployerBankSetup>();
            BankBALClient proxy = new BankBALClient();


            setup.COUNTRY = EPayrollSession.Country;
            setup.COMPANYCODE = ddlCompanyAndEPF.SelectedValue.Split('|')[0];

            returnval = proxy.LoadDataForEmployerBank(setup, token);

            if (ddlEmployerBank.Items.Count == 0)
            {
                ddlEmployerBank.DataTextField = "ER_BANK_CODE";
                ddlEmployerBank.DataValueField = "ACCOUNT_NO";
                ddlEmployerBank.DataSource = returnval;
                ddlEmployerBank.DataBind();
                if (returnval.Count > 0)
                {
                    txtEmpBankAcc.Value = returnval[0].ACCOUNT_NO;
                }
            }

            if (ddlErBank.Items.Count == 0)
            {
                ddlErBank.DataTextField = "ER_BANK_CODE";
                ddlErBank.DataValueField = "ACCOUNT_NO";
                ddlErBank.DataSource = returnval;
                ddlErBank.DataBind();
                if (returnval.Count > 0)
                {
                    txtOCBCDebit.Value = returnval[0].ACCOUNT_NO;
                }
            }
        }

        /// <summary>
        /// Static page method, so it has no page instance and builds its AccessToken from session
        /// values field by field instead. It returns the employer bank setups for
        /// param["CompanyCode"], and indexing a missing key throws KeyNotFoundException.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static List<EmployerBankSetup> Get_EmployerBank(Dictionary<string, object> param)
        {

            AccessToken token = new AccessToken();
            token.SqlServer = EPayrollSession.SqlServerName;
            token.CompanyKey = LoginSession.Company;
            token.User.UserID = EPayrollSession.Empno;
            token.IsEncrypt = EPayrollSession.IsEncrypt;
            token.Customize_Company = EPayrollSession.Customize_Company;
            token.Country = EPayrollSession.Country;
            token.IsLargeEmpCount = EPayrollSession.IsLargeEmpCount;
            token.IsTimesSolution = EPayrollSession.IsTimesSolution;
            EmployerBankSetup setup = new EmployerBankSetup();
            List<EmployerBankSetup> returnval = new List<EmployerBankSetup>();
            BankBALClient proxy = new BankBALClient();


            setup.COUNTRY = EPayrollSession.Country;
            setup.COMPANYCODE = param["CompanyCode"].ToString(); 

            returnval = proxy.LoadDataForEmployerBank(setup, token);

            return returnval;
        }
        /// <summary>
        /// Opens the template for the bank code, loads the data set and lets FlexCelReport fill the
        /// template from the data set's tables. For HLBBECF the EMP_SALARY, EMPEE and EMPER values
        /// of the EPF table are first rewritten as two-decimal strings, so 1234.5 becomes
        /// "1234.50".
        /// </summary>
        private ExcelFile CreateEPFBankSubmission(Dictionary<string, object> param)
        {
            XlsFile xls = new XlsFile(true);
            string templatefilename = string.Empty;
            if (param["CODE"].ToString() == "AABT")
            {
                 templatefilename = GetTemplateFileName(param);
            }
            else
            {
                templatefilename = GetGenerateFilename;
            }
            

            using (FlexCelReport TheReport = new FlexCelReport())
            {
                DataSet dataset = this.LoadData(param);
                if (param["CODE"].ToString() == "HLBBECF")
                {
                    for (int i = 0; i < dataset.Tables["EPF"].Rows.Count; i++)
                    {
                        object empsalary = dataset.Tables["EPF"].Rows[i]["EMP_SALARY"];
                        object empee = dataset.Tables["EPF"].Rows[i]["EMPEE"];
                        object emper = dataset.Tables["EPF"].Rows[i]["EMPER"];

                        empsalary = string.Format("{0:0.00}", Convert.ToDouble(empsalary));
                        empee = string.Format("{0:0.00}", Convert.ToDouble(empee));
                        emper = string.Format("{0:0.00}", Convert.ToDouble(emper));

                        dataset.Tables["EPF"].Rows[i]["EMP_SALARY"] = empsalary;
                        dataset.Tables["EPF"].Rows[i]["EMPEE"] = empee;
                        dataset.Tables["EPF"].Rows[i]["EMPER"] = emper;
                    }

                }              

                // The workbook is opened before the report runs, and it stays usable after the
                // report object is disposed because it is a separate object.
                xls.Open(MapPath(templatefilename));
                TheReport.AddTable(dataset);
                TheReport.Run(xls);
                return xls;
            }

        }
        /// <summary>
        /// Picks the report service call by bank code: AABT has its own query, and every other code
        /// on this path uses the CONNECT FIRST query.
        /// </summary>
        private DataSet LoadData(Dictionary<string, object> param)
        {

            IReportBAL proxy = new ReportBALClient();
            AccessTokenDB token = GetAccessTokenDB();
            DataSet dataset = new DataSet();


            if (param["CODE"].ToString() == "AABT") 
            {
                dataset = proxy.GetAABBankSubmission(param, token);
            }
            else
            {
                dataset = proxy.GetConnectFirstBankSubmission(param, token);
            }
            return dataset;
        }
        /// <summary>
        /// Returns a template path only for AABT and an empty string for anything else, which is
        /// why it is called only on the AABT branch.
        /// </summary>
        private string GetTemplateFileName(Dictionary<string, object> param)
        {
            if (param["CODE"].ToString() == "AABT")
            {
                return "Templates/AAB_EPF.xlsx";
            }
            else
            {
                return "";
            }
        }
        #endregion
        #endregion

    }
}
