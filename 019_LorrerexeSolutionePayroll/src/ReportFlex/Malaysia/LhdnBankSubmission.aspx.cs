/*
 * Builds a tax-payment bank submission file for the chosen company and bank and streams it to the
 * browser as a download. On the first request, Page_Load fills the company, bank and bank-product
 * lists, and the employer bank lists are filled through EmpBankComp. btnGenerate_Click gathers
 * session values and the bank-specific inputs into one parameter dictionary. It then sends that
 * dictionary to the report service (plain text), a FlexCel template (Excel) or the bank submission
 * service (text or CSV), depending on the bank code. The hidden fields hfEBankMark and
 * hfEBankMark2 record whether the employer bank lists still need loading. Two static web methods
 * return account data to browser-side callers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using Lorrerex.eSolution.ePayroll.Utility;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.Solution.Shared.Log;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.Solution.Shared;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Pdf;
using FlexCel.Report;
using FlexCel.XlsAdapter;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class LhdnBankSubmission : EPayrollBasePage
    {
        /// <summary>
        /// Everything here runs only on the first GET; on postbacks the controls keep their state
        /// and nothing is rebound.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                labCompanyAndEPF.Text = "Income Tax Account No.";
                rfvCompanyAndEPF.Text = "Choose Income Tax Account No.";

                ddlCompanyAndEPF_DataBind();
                ddlBank_DataBind();
                // Must follow ddlBank_DataBind because it reads ddlBank.SelectedValue, which on
                // first load is the first bank bound.
                ddlBankProduct_DataBind();

                // Local time to the millisecond; "FFF" drops trailing zeros, so 120 ms is written
                // as "12" and 0 ms as nothing, and the string length varies.
                hdnDateNow.Value = DateTime.Now.ToString("yyyyMMddHHmmssFFF");

                // Seeds the upload date in dd/MM/yyyy; the RHBBL branch later reparses it with
                // DateTime.Parse to build the CSV file name.
                txtUploadDate.Text = System.DateTime.Now.ToString("dd/MM/yyyy");
            }
        }

        /// <summary>
        /// Builds the parameter set in a fixed order: common session values, then bank-specific
        /// inputs, then the payment date, the debit account and finally the output route. Each
        /// route ends the response after writing a file, or returns after showing a warning.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            // Every key is added exactly once along any path, because Dictionary.Add throws on a
            // duplicate key; e.g. CompanyAccNo is added in only one branch.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("LoginMonth", Lorrerex.WebUtil.LoginSession.Month);
            param.Add("LoginPeriod", Lorrerex.WebUtil.LoginSession.Period);
            param.Add("LoginYear", Lorrerex.WebUtil.LoginSession.Year);
            param.Add("ProfileCode", EPayrollSession.sProfileID);
            param.Add("LoginUserId", EPayrollSession.sUserId);
            // Same filter expression as in ddlCompanyAndEPF_DataBind, so the generated data is
            // limited the same way as the company list.
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
            param.Add("GenerateType", "LHDN");

            param.Add("ReportType", String.Empty);

            // The company value is pipe-delimited: part 0 is the company code, part 1 the name and
            // part 3 the FORM_E value read further down.
            param.Add("CompanyCode", ddlCompanyAndEPF.SelectedValue.Split('|')[0]);
            param.Add("CompanyName", ddlCompanyAndEPF.SelectedValue.Split('|')[1]);
            param.Add("CODE", ddlBank.SelectedValue);

            // Each bank maps its own input boxes onto the generic ED2Text/ED3Text keys, so the
            // same key carries different fields per bank code.
            if (ddlBank.SelectedValue == "OCBCL")
            {
                param.Add("ED2Text", txtTape.Value.Trim());
                param.Add("ED3Text", txtBranch.Value.Trim());
                param.Add("txtRef", txtReferenceNo.Value.Trim());
            }
            else if (ddlBank.SelectedValue == "RHBBL")
            {
                param.Add("ED2Text", txtCID.Value.Trim());
                param.Add("ED3Text", txtClientCode.Value.Trim());
                // if ddlBank.SelectedValue == "RHBBL", send this new variable txtBATCHID
                param.Add("txtBATCHID", txtClientCode.Value.Trim());
            }
            else if (ddlBank.SelectedValue == "MBBRCL")
            {
                // MBBRCL sends the client code under both ED2Text and txtCORPID, and the reference
                // number under both ED3Text and txtBATCHID.
                param.Add("ED2Text", txtClientCode.Value.Trim());
                param.Add("txtCORPID", txtClientCode.Value.Trim());
                param.Add("ED3Text", txtReferenceNo.Value.Trim());
                param.Add("txtBATCHID", txtReferenceNo.Value.Trim());
            }
            else if (ddlBank.SelectedValue == "MBBL")
            {
                param.Add("ED4Text", txtCustomerProduct.Value.Trim());
                param.Add("ED2Text", txtClientCode.Value.Trim());
                param.Add("ED3Text", txtReferenceNo.Value.Trim());
            }
            else
            {
                param.Add("ED2Text", txtClientCode.Value.Trim());
                param.Add("ED3Text", txtReferenceNo.Value.Trim());
            }

            param.Add("ddlBankProduct", ddlBankProduct.Value);
            param.Add("chkSendForTesting", chkSendForTesting.Checked);
            param.Add("txtCustomerProduct", txtCustomerProduct.Value.Trim());
            param.Add("chkConfidentialIndicator", chkConfidentialIndicator.Checked);

            // The date is parsed with the current culture; RHBBL receives it as ddMMyyyy and every
            // other bank as yyyyMMdd.
            if (ddlBank.SelectedValue == "RHBBL")
            {
                param.Add("txtPaymentDate", DateTime.Parse(txtPaymentDate.Text).ToString("ddMMyyyy"));
            }
            else
            {
                param.Add("txtPaymentDate", DateTime.Parse(txtPaymentDate.Text).ToString("yyyyMMdd"));
            }

            param.Add("FORM_E", ddlCompanyAndEPF.SelectedValue.Split('|')[3]);

            // Only the MBBRCL/RHBBL path can clear this, when no employer bank account is
            // available from either source.
            bool allowGenerate = true;

            if (ddlBank.SelectedValue == "MBBRCL" || ddlBank.SelectedValue == "RHBBL")
            {
                // When hfEBankMark is "1", the account is read from the raw posted form value,
                // which does not depend on the items the server-side dropdown holds.
                if (hfEBankMark.Value == "1" && !string.IsNullOrEmpty(Request.Form[ddlEmployerBank.UniqueID]))
                {
                    param.Add("CompanyAccNo", Request.Form[ddlEmployerBank.UniqueID].ToString());
                }
                else if (!String.IsNullOrEmpty(ddlEmployerBank.SelectedValue))
                {
                    param.Add("CompanyAccNo", ddlEmployerBank.SelectedValue);
                }
                else
                {
                    // Generation is skipped silently: no file is sent and no message is shown.
                    allowGenerate = false;
                }
            }
            else if (ddlBank.SelectedValue == "OCBCL")
            {
                param.Add("CompanyAccNo", txtOCBCDebit.Value.Trim());
            }
            else
            {
                param.Add("CompanyAccNo", txtCompanyAccountNumber.Text.Trim());
            }

            if (allowGenerate)
            {
                AccessTokenDB accessToken = GetAccessTokenDB();

                // These three banks use the report service's CP39 text return covering a full
                // calendar year, so period, year and date-range keys are added on top of the
                // common set.
                if (ddlBank.SelectedValue == "HSBCL" || ddlBank.SelectedValue == "AMBL" || ddlBank.SelectedValue == "ALLIANL")
                {
                    param.Add("Period", Lorrerex.WebUtil.LoginSession.Period);
                    param.Add("ER_INCO_NO", param["FORM_E"].ToString());
                    param.Add("TransType", "FORM_E");
                    param.Add("Year", Lorrerex.WebUtil.LoginSession.Year);

                    // For login year Y, StartDate is 1 January Y; EndDate is 1 December Y plus one
                    // month, minus one day, which gives 31 December Y.
                    var startDate = new DateTime(int.Parse(Lorrerex.WebUtil.LoginSession.Year), int.Parse("01"), 1);
                    param.Add("StartDate", startDate);

                    var endDate = new DateTime(int.Parse(Lorrerex.WebUtil.LoginSession.Year), int.Parse("12"), 1);
                    endDate = endDate.AddMonths(1);
                    param.Add("EndDate", endDate.AddDays(-1));

                    Lorrerex.eSolution.ePayroll.ReportService.IReportBAL client = new Lorrerex.eSolution.ePayroll.ReportService.ReportBALClient();
                    StringBuilder sb = client.PrepareCP39DisketteReturn(param, accessToken);

                    // A result starting with "error1" means no PAYPARA1 records; any other "error"
                    // prefix gets the generic warning and no file.
                    if (sb.ToString().Substring(0, 5) == "error")
                    {
                        if (sb.ToString().Substring(0, 6) == "error1")
                        {
                            MsgBoxPayroll(Page, MessageIcon.Warning, "There is no record in PAYPARA1 table.", false);
                            return;
                        }
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Unable to generate the bank submission file.", false);
                        return;
                    }

                    // The StreamWriter encodes the text as UTF-8 without a byte-order mark, and
                    // those bytes are sent unchanged by BinaryWrite.
                    using (MemoryStream ms = new MemoryStream())
                    using (StreamWriter writer = new StreamWriter(ms))
                    {
                        writer.Write(sb.ToString());
                        writer.Flush();
                        ms.Position = 0;

                        Response.Clear();

                        if (ddlBank.SelectedValue == "AMBL")
                        {
                            Response.AddHeader("Content-Disposition", "attachment; filename=NetLHDN.txt");
                        }
                        else if (ddlBank.SelectedValue == "ALLIANL")
                        {
                            Response.AddHeader("Content-Disposition", "attachment; filename=LHDN_BizSmart.txt");
                        }
                        else
                        {
                            // Drops the first character of FORM_E, then strips dashes and spaces;
                            // e.g. "E 123-45" with year Y becomes "12345_Y.txt".
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + param["FORM_E"].ToString().Substring(1).Replace("-", "").Replace(" ", "") + "_" + param["LoginYear"].ToString() + ".txt");
                        }

                        // The length comes from the flushed stream, so it matches the exact bytes
                        // written below.
                        Response.AddHeader("Content-Length", ms.Length.ToString());
                        Response.ContentEncoding = Encoding.UTF8;
                        Response.ContentType = "text/plain";

                        Response.BinaryWrite(ms.ToArray());

                        // Returns the posted TokenValue in a fileDownloadToken cookie alongside
                        // the file.
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                        Response.Flush();
                        // Response.End stops the page here, so nothing after the using block runs
                        // on this request.
                        Response.End();
                    }

                }
                else if (ddlBank.SelectedValue == "HLBBLCF")
                {
                    // HLBBLCF and AABL share CreateLHDNBankSubmission, which fills an Excel
                    // template in memory; they differ only in the download name.
                    FlexCel.Core.ExcelFile FlexCelReportFile = CreateLHDNBankSubmission(param);

                    using (MemoryStream ms = new MemoryStream())
                    {
                        // Saves the filled workbook into memory and rewinds the stream; its bytes
                        // become the response body.
                        FlexCelReportFile.Save(ms);
                        ms.Position = 0;


                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=HLBB_CB_LHDN.xlsx");
                        Response.AddHeader("Content-Length", ms.Length.ToString());
                        Response.ContentEncoding = Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(ms.ToArray());
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                        Response.Flush();
                        Response.End();
                    }
                }
                else if (ddlBank.SelectedValue == "AABL")
                {
                    FlexCel.Core.ExcelFile FlexCelReportFile = CreateLHDNBankSubmission(param);

                    using (MemoryStream ms = new MemoryStream())
                    {
                        FlexCelReportFile.Save(ms);
                        ms.Position = 0;


                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=AmAccess_Biz_LHDN.xlsx");
                        Response.AddHeader("Content-Length", ms.Length.ToString());
                        Response.ContentEncoding = Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(ms.ToArray());
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                        Response.Flush();
                        Response.End();
                    }
                }
                else
                {
                    // Every remaining bank code, including OCBCL, RHBBL, MBBRCL and MBBL, goes
                    // through the bank submission service and uses the same error-prefix check as
                    // the CP39 path.
                    Lorrerex.eSolution.ePayroll.BankSubmissionService.IBankSubmissionBAL client = new Lorrerex.eSolution.ePayroll.BankSubmissionService.BankSubmissionBALClient();
                    StringBuilder sb = client.Generate(param, null, accessToken);

                    if (sb.ToString().Substring(0, 5) == "error")
                    {
                        if (sb.ToString().Substring(0, 6) == "error1")
                        {
                            MsgBoxPayroll(Page, MessageIcon.Warning, "There is no record in PAYPARA1 table.", false);
                            return;
                        }
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Unable to generate the bank submission file.", false);
                        return;
                    }

                    // RHBBL receives a CSV file whose name is built from the CID, upload date and
                    // file reference, rather than a fixed name.
                    if (ddlBank.SelectedValue == "RHBBL")
                    {
                        string Filename_CID = string.Empty;
                        string Filename = string.Empty;

                        if (!String.IsNullOrEmpty(txtCID.Value.Trim()))
                        {
                            Filename_CID = txtCID.Value.Trim() + "_";
                        }

                        // With CID "C1", an upload date D and a file reference "01", the name is
                        // "LHDN_C1_" + D as ddMMyyyy + "_01"; an empty CID drops the "C1_" part.
                        Filename = "LHDN_" + Filename_CID + DateTime.Parse(txtUploadDate.Text).ToString("ddMMyyyy") + "_" + this.txtFileRc.Value.Trim();

                        using (MemoryStream ms = new MemoryStream())
                        {
                            TextWriter tw = new StreamWriter(ms);
                            // WriteLine appends a line terminator after the content; ToArray
                            // copies the whole stream regardless of its position.
                            tw.WriteLine(sb.ToString());
                            tw.Flush();

                            Response.Clear();
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + Filename + ".CSV");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "text/csv";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            Response.End();
                        }
                    }
                    else
                    {
                        using (MemoryStream ms = new MemoryStream())
                        using (StreamWriter writer = new StreamWriter(ms))
                        {
                            writer.Write(sb.ToString());
                            writer.Flush();
                            ms.Position = 0;

                            Response.Clear();

                            // Branches on param["CODE"], which holds the same value as
                            // ddlBank.SelectedValue.
                            if (param["CODE"].ToString() == "OCBCL")
                            {
                                Response.AddHeader("Content-Disposition", "attachment; filename=OCBC_BANK_LHDN_SUBMISSION.txt");
                            }
                            else if (param["CODE"].ToString() == "MBBRCL")
                            {
                                Response.AddHeader("Content-Disposition", "attachment; filename=MBBRC_LHDN.txt");
                            }
                            else
                            {
                                // The bank code is prefixed with no separator, e.g. "CIMBL" gives
                                // "CIMBLLHDN_Bank_Submission.txt".
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + ddlBank.SelectedValue.Trim() + "LHDN_Bank_Submission.txt");
                            }

                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "text/plain";
                            Response.BinaryWrite(ms.ToArray());
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                            Response.Flush();
                            Response.End();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Static page method for browser-side calls. It builds its database token from session
        /// values and returns the first matching account number, or an empty string when there is
        /// none.
        /// </summary>
        [System.Web.Services.WebMethod()]
        public static string Get_CompaniesBanks_By_CompanyCode(Dictionary<string, object> param)
        {
            AccessTokenDB accessToken = new AccessTokenDB();
            accessToken.SqlServer = EPayrollSession.SqlServerName;
            accessToken.CompanyKey = Lorrerex.WebUtil.LoginSession.Company;
            accessToken.User = EPayrollSession.Empno;
            accessToken.IsEncrypt = EPayrollSession.IsEncrypt;
            accessToken.LoginCountry = EPayrollSession.Country;
            accessToken.LoginProfile = EPayrollSession.sProfileID;
            accessToken.DefaultCompany = EPayrollSession.sCompanyCode;

            Lorrerex.eSolution.ePayroll.BankSubmissionService.IBankSubmissionBAL client = new Lorrerex.eSolution.ePayroll.BankSubmissionService.BankSubmissionBALClient();
            // Adds to the caller's dictionary, so a request that already contains a COUNTRY key
            // makes Add throw.
            param.Add("COUNTRY", EPayrollSession.Country);
            DataTable dt = client.Get_CompaniesBanks_By_CompanyCode(param, accessToken);

            if (dt.Rows.Count == 0)
            {
                return string.Empty;    // no ACCOUNTNO
            }

            return dt.Rows[0]["AccountNumber"].ToString().Trim();
        }

        /// <summary>
        /// Loads the banks that the service returns for submission type "L" and binds them with the
        /// dropdown's own text and value field settings.
        /// </summary>
        private void ddlBank_DataBind()
        {
            Dictionary<string, object> Param = new Dictionary<string, object>();
            Param.Add("IS_BANKSUB", "L");

            AccessTokenDB accessToken = GetAccessTokenDB();
            Lorrerex.eSolution.ePayroll.BankSubmissionService.IBankSubmissionBAL client = new Lorrerex.eSolution.ePayroll.BankSubmissionService.BankSubmissionBALClient();
            DataTable dt = client.Get_OUT_D_H(Param, accessToken);
            ddlBank.DataSource = dt;
            ddlBank.DataBind();
        }

        /// <summary>
        /// Binds the company list from the statutory service. It then decides whether the employer
        /// bank lists can load now or must wait for a company to be chosen.
        /// </summary>
        private void ddlCompanyAndEPF_DataBind()
        {
            AccessTokenDB accessToken = GetAccessTokenDB();

            Dictionary<string, object> Param = new Dictionary<string, object>();
            Param.Add("Country", EPayrollSession.Country);
            Param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
            Lorrerex.eSolution.ePayroll.StatutoryService.IStatutoryBAL client = new Lorrerex.eSolution.ePayroll.StatutoryService.StatutoryBALClient();
            DataTable dt = client.Statutory_Get_Various_Fields_By_Param(accessToken, Param);

            if (dt.Rows.Count != 0)
            {
                ddlCompanyAndEPF.DataTextField = "FormE_CompName";
                ddlCompanyAndEPF.DataValueField = "DataValueField";
                ddlCompanyAndEPF.DataSource = dt;
                ddlCompanyAndEPF.DataBind();
            }

            // With zero or several companies, a placeholder with an empty value goes first, and
            // hfEBankMark = "1" defers bank loading until a company is picked.
            if (dt.Rows.Count != 1)
            {
                ddlCompanyAndEPF.Items.Insert(0, new ListItem("-PLEASE SELECT-", String.Empty));
                hfEBankMark.Value = "1";
            }
            else
            {
                // With exactly one company, the dropdown's SelectedValue is that first item, so
                // EmpBankComp can load its banks immediately.
                EmpBankComp();
                hfEBankMark.Value = "0";
                hfAccCount.Value = "1";
            }
        }

        /// <summary>
        /// Rebuilds the regional product list for the selected bank each time it is called; the
        /// selected index sets the default region.
        /// </summary>
        private void ddlBankProduct_DataBind()
        {
            if (ddlBank.SelectedValue == "MBBRCL")
            {
                ddlBankProduct.Items.Clear();
                ddlBankProduct.Items.Insert(0, new ListItem("4 - IRB (Semenanjung)", "4"));

                ddlBankProduct.SelectedIndex = 0;
            }
            else if (ddlBank.SelectedValue == "CIMBL")
            {
                ddlBankProduct.Items.Clear();
                ddlBankProduct.Items.Insert(0, new ListItem("2 - IRB (Sabah)", "2"));
                ddlBankProduct.Items.Insert(1, new ListItem("3 - IRB (Sarawak)", "3"));
                ddlBankProduct.Items.Insert(2, new ListItem("4 - IRB (Semenanjung)", "4"));

                // CIMBL defaults to index 1, the Sarawak option, and OCBCL to index 2; the other
                // banks default to their first entry.
                ddlBankProduct.SelectedIndex = 1;
            }
            else if (ddlBank.SelectedValue == "OCBCL")
            {
                ddlBankProduct.Items.Clear();
                ddlBankProduct.Items.Insert(0, new ListItem("012 - SBH (Sabah)", "012"));
                ddlBankProduct.Items.Insert(1, new ListItem("013 - SRW (Sarawak)", "013"));
                ddlBankProduct.Items.Insert(2, new ListItem("014 - KL (Semenanjung)", "014"));

                ddlBankProduct.SelectedIndex = 2;
            }
            else
            {
                ddlBankProduct.Items.Clear();
                ddlBankProduct.Items.Insert(0, new ListItem("IRBSMJACT3", "IRBSMJACT3"));
                ddlBankProduct.Items.Insert(1, new ListItem("IRBSBHACT3", "IRBSBHACT3"));
                ddlBankProduct.Items.Insert(2, new ListItem("IRBSWKACT3", "IRBSWKACT3"));

                ddlBankProduct.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Runs on a bank-change postback. It refreshes the product list, copies the selected
        /// employer account into txtEmpBankAcc and loads the deferred bank lists once a company is
        /// chosen.
        /// </summary>
        protected void ddlBank_SelectedIndexChanged(object sender, EventArgs e)
        {
            ddlBankProduct_DataBind();

            txtEmpBankAcc.Value = ddlEmployerBank.SelectedValue;

            if (hfEBankMark.Value == "1")
            {
                if (!String.IsNullOrEmpty(ddlCompanyAndEPF.SelectedValue))
                {
                    EmpBankComp();
                    hfEBankMark.Value = "0";
                }
            }

            // Both markers can trigger EmpBankComp on the same postback; the second call rebinds
            // nothing, because EmpBankComp binds only empty lists.
            if (hfEBankMark2.Value == "1")
            {
                if (!String.IsNullOrEmpty(ddlCompanyAndEPF.SelectedValue))
                {
                    EmpBankComp();
                    hfEBankMark2.Value = "0";
                }
            }
        }

        /// <summary>
        /// Loads the employer bank setups for the selected company's code. It fills ddlEmployerBank
        /// and ddlErBank and seeds txtEmpBankAcc and txtOCBCDebit with the first account number.
        /// </summary>
        private void EmpBankComp()
        {
            AccessToken accessToken = GetAccessToken();
            EmployerBankSetup bankSetup = new EmployerBankSetup();
            List<EmployerBankSetup> employerSetup = new List<EmployerBankSetup>();
            Lorrerex.eSolution.ePayroll.BankService.BankBALClient client = new Lorrerex.eSolution.ePayroll.BankService.BankBALClient();

            bankSetup.COUNTRY = EPayrollSession.Country;
            bankSetup.COMPANYCODE = ddlCompanyAndEPF.SelectedValue.Split('|')[0];
            employerSetup = client.LoadDataForEmployerBank(bankSetup, accessToken);

            // Each list is bound only while it is empty, so repeated calls keep the items and
            // selection already present.
            if (ddlEmployerBank.Items.Count == 0)
            {
                ddlEmployerBank.DataTextField = "ER_BANK_CODE";
                ddlEmployerBank.DataValueField = "ACCOUNT_NO";
                ddlEmployerBank.DataSource = employerSetup;
                ddlEmployerBank.DataBind();
                if (employerSetup.Count > 0)
                    txtEmpBankAcc.Value = employerSetup[0].ACCOUNT_NO;
            }

            if (ddlErBank.Items.Count == 0)
            {
                ddlErBank.DataTextField = "ER_BANK_CODE";
                ddlErBank.DataValueField = "ACCOUNT_NO";
                ddlErBank.DataSource = employerSetup;
                ddlErBank.DataBind();
                if (employerSetup.Count > 0)
                    txtOCBCDebit.Value = employerSetup[0].ACCOUNT_NO;
            }
        }
    
        /// <summary>
        /// Static page method that returns the employer bank setups for param["CompanyCode"]. It
        /// builds an AccessToken from the session, as EmpBankComp does through GetAccessToken.
        /// </summary>
        [System.Web.Services.WebMethod()]
        public static List<EmployerBankSetup> Get_EmployerBank(Dictionary<string, object> param)
        {
            AccessToken accessToken = new AccessToken();
            accessToken.SqlServer = EPayrollSession.SqlServerName;
            accessToken.CompanyKey = Lorrerex.WebUtil.LoginSession.Company;
            accessToken.User.UserID = EPayrollSession.Empno;
            accessToken.IsEncrypt = EPayrollSession.IsEncrypt;
            accessToken.Customize_Company = EPayrollSession.Customize_Company;
            accessToken.Country = EPayrollSession.Country;
            accessToken.IsLargeEmpCount = EPayrollSession.IsLargeEmpCount;
            accessToken.IsTimesSolution = EPayrollSession.IsTimesSolution;

            EmployerBankSetup bankSetup = new EmployerBankSetup();
            List<EmployerBankSetup> employerSetup = new List<EmployerBankSetup>();
            Lorrerex.eSolution.ePayroll.BankService.BankBALClient client = new Lorrerex.eSolution.ePayroll.BankService.BankBALClient();

            bankSetup.COUNTRY = EPayrollSession.Country;
            bankSetup.COMPANYCODE = param["CompanyCode"].ToString();
            employerSetup = client.LoadDataForEmployerBank(bankSetup, accessToken);

            return employerSetup;
        }

        /// <summary>
        /// Fills an Excel template with data for the selected bank and returns the workbook in
        /// memory; the caller saves it to the response.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateLHDNBankSubmission(Dictionary<string, object> param)
        {
            FlexCel.Core.ExcelFile FlexCelReportFile = new FlexCel.XlsAdapter.XlsFile(true);

            string templateFileName = "";

            if (param["CODE"].ToString() == "AABL")
            {
                templateFileName = GetTemplateFileName(param);
            }
            else {
                // Every code other than AABL uses the CFIRST template; in practice this method is
                // reached only for HLBBLCF and AABL.
                templateFileName = GetGenerateFilename;
            }

            using (FlexCelReport flexcelReport = new FlexCelReport())
            {
                // The data set is fetched before the template is opened, and every table in it is
                // exposed to the report by name.
                DataSet dsGenerate = LoadData(param);

                // MapPath resolves the template path relative to this page.
                FlexCelReportFile.Open(this.MapPath(templateFileName));
                flexcelReport.AddTable(dsGenerate);
                // Run writes the report data into the opened workbook.
                flexcelReport.Run(FlexCelReportFile);
            }

            return FlexCelReportFile;
        }

        /// <summary>
        /// Picks the report service query by bank code: AABL gets its own call, and any other code
        /// gets the ConnectFirst data.
        /// </summary>
        private DataSet LoadData(Dictionary<string, object> param)
        {
            Lorrerex.eSolution.ePayroll.ReportService.IReportBAL client = new Lorrerex.eSolution.ePayroll.ReportService.ReportBALClient();
            AccessTokenDB accessToken = GetAccessTokenDB();
            DataSet dsGenerate = new DataSet();

            if (param["CODE"].ToString() == "AABL")
            {
                dsGenerate = client.GetAABBankSubmission(param, accessToken);
            }
            else
            {
                dsGenerate = client.GetConnectFirstBankSubmission(param, accessToken);
            }

            return dsGenerate;
        }

        /// <summary>
        /// Returns an empty path for any code other than AABL; the only caller calls it just for
        /// AABL.
        /// </summary>
        private string GetTemplateFileName(Dictionary<string, object> param)
        {
            if (param["CODE"].ToString() == "AABL")
            {
                return "Templates/AAB_LHDN.xlsx";
            }

            return "";
        }

        /// <summary>
        /// Fixed template path for the non-AABL Excel output.
        /// </summary>
        private string GetGenerateFilename
        {
            get
            {
                return "Templates/CFIRST_LHDN.xlsx";
            }
        }
    }
}
