/*
 * Builds a ZAKAT bank submission file for download. On first load it fills the cycle,
 * company/ZAKAT account, bank and zakat code lists. The generate click collects session values and
 * form inputs into one parameter dictionary, whose keys the services, GetGeneratedFileName and
 * GetTemplateFile all read. For bank code "AABZ" it fills an Excel template through FlexCel using
 * report service data; every other code gets plain text from the bank submission service. The
 * hidden field hfEBankMark records whether the employer bank list still needs loading for the
 * chosen company ("1") or has been loaded ("0"). Two static web methods serve AJAX lookups and
 * build their own access tokens from session values.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

//including wcf namespaces start
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.BankSubmissionService;
//including wcf namespaces end
using Lorrerex.eSolution.ePayroll.UserControls;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using Lorrerex.eSolution.ePayroll.StatutoryService;

using Lorrerex.eSolution.ePayroll.ReportService;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class ZAKATBankSubmission : EPayrollBasePage
    {
        /// <summary>
        /// Page Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding only on the first request keeps postbacks from overwriting the user's
            // selections with fresh list contents.
            if (!IsPostBack)
            {
                labCompanyAndEPF.Text = "ZAKAT Account No.";
                rfvCompanyAndEPF.Text = "Choose ZAKAT Account No.";

                // The cycle selector offers GetCycle's nine fixed rows and defaults to the
                // session's login cycle.
                using (DataTable dt = GetCycle())
                {
                    this.mtsddlCycle.DataBind(dt);
                    this.mtsddlCycle.Value = Lorrerex.WebUtil.LoginSession.Cycle;
                }

                // The company list is bound first, because its row count decides whether employer
                // banks load now and how hfEBankMark starts.
                ddlCompanyAndEPF_DataBind();
                ddlBank_DataBind();
                ddlZakatCode_DataBind();

                // The payment date defaults to today in dd/MM/yyyy; btnGenerate_Click parses this
                // text and re-emits it as yyyyMMdd.
                txtDate1.Text = DateTime.Now.ToString("dd/MM/yyyy");
            }
        }
        /// <summary>
        /// Generate Button Click Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            // Dictionary.Add throws on a duplicate key, so each key below may be added only once
            // along any path through this method.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("LoginMonth", Lorrerex.WebUtil.LoginSession.Month);
            param.Add("LoginPeriod", Lorrerex.WebUtil.LoginSession.Period);
            param.Add("LoginYear", Lorrerex.WebUtil.LoginSession.Year);
            param.Add("ProfileCode", EPayrollSession.sProfileID);
            param.Add("LoginUserId", EPayrollSession.sUserId);
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
            param.Add("GenerateType", "ZAKAT");
            param.Add("ReportType", "");
            // The company list value is pipe-delimited: index 0 is the company code, 1 the name
            // and 9 the ZAKAT number (used for CZAKAT_NO). An empty value, as from the "-PLEASE
            // SELECT-" item, splits into a single element, so index 1 would throw.
            param.Add("CompanyCode", ddlCompanyAndEPF.SelectedValue.Split('|')[0]);
            param.Add("CompanyName", ddlCompanyAndEPF.SelectedValue.Split('|')[1]);
            param.Add("CODE", ddlBank.SelectedValue);
            param.Add("chkSendForTesting", chkSendForTesting.Checked);
            param.Add("txtPaymentDate", DateTime.Parse(txtDate1.Text).ToString("yyyyMMdd"));

            // Text box mapping depends on bank code. MBBRCZ sends txtText1 as both ED2Text and
            // txtCORPID, plus txtText2 as txtBATCHID. MBBZ sends txtText3 as ED4Text plus ED2Text.
            // Every other code sends only ED2Text.
            if (ddlBank.SelectedValue == "MBBRCZ")
            {
                param.Add("ED2Text", txtText1.Value.Trim());
                param.Add("txtCORPID", txtText1.Value.Trim());
                param.Add("txtBATCHID", txtText2.Value.Trim());
            }
            else if (ddlBank.SelectedValue == "MBBZ")
            {
                param.Add("ED4Text", txtText3.Value.Trim());
                param.Add("ED2Text", txtText1.Value.Trim());
            }
            else
                param.Add("ED2Text", txtText1.Value.Trim());

            // These keys are added for every bank, so txtText2 and txtText3 can also appear under
            // a second key set by the branch above.
            param.Add("txtCustomerProduct", txtText3.Value.Trim());
            param.Add("ddlBankProduct", ddl1.SelectedValue);
            param.Add("ED3Text", txtText2.Value.Trim());
            param.Add("ED5Text", txtText4.Value.Trim());
            param.Add("StatBodyType", ddl2.SelectedValue);
            // The payment reference is "ZAK" followed by the session month and year exactly as
            // stored; no padding is applied here.
            param.Add("ZAKATPYT", "ZAK" + Lorrerex.WebUtil.LoginSession.Month + Lorrerex.WebUtil.LoginSession.Year);
            param.Add("ZAKAT_CODE", ddlZakatCode.SelectedValue);
            param.Add("CZAKAT_NO", ddlCompanyAndEPF.SelectedValue.Split('|')[9].ToString());

            // For MBBRCZ the account comes from the employer bank list. While hfEBankMark is "1",
            // the raw posted value is read from Request.Form, since the server-side item list may
            // not hold it. If neither source yields a value, CompanyAccNo is left out of the
            // dictionary entirely.
            if (ddlBank.SelectedValue == "MBBRCZ")
            {
                if (hfEBankMark.Value == "1" && !string.IsNullOrEmpty(Request.Form[ddlEmployerBank.UniqueID]))
                    param.Add("CompanyAccNo", Request.Form[ddlEmployerBank.UniqueID].ToString());
                else if (!String.IsNullOrEmpty(ddlEmployerBank.SelectedValue))
                    param.Add("CompanyAccNo", ddlEmployerBank.SelectedValue);
            }
            else
                param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim());

            // The cycle parameter is always the full set of codes that GetCycle offers, whatever
            // is chosen in mtsddlCycle.
            param.Add("CYCLE", "E,M,B,S,1,2,3,4,5");

            AccessTokenDB accessToken = GetAccessTokenDB();

            // AABZ is the only code producing an Excel workbook; its template comes from
            // GetTemplateFile.
            if (ddlBank.SelectedValue == "AABZ")
            {
                ExcelFile xls = CreateZAKATBankSubmission(param);

                using (MemoryStream ms = new MemoryStream())
                {
                    xls.Save(ms);
                    ms.Position = 0;
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + GetGeneratedFileName(param));
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(ms.ToArray());
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    // Response.End stops further page processing, so no page markup is appended
                    // after the file bytes.
                    Response.End();
                }
            }
            else
            {
                IBankSubmissionBAL svc = new BankSubmissionBALClient();
                StringBuilder txtString = svc.Generate(param, null, accessToken);
                // The service reports failure as text starting with "error". "error1" (no PAYPARA1
                // record) also starts with "error", so its check must sit inside this one to be
                // reached.
                if (txtString.ToString().StartsWith("error"))
                {
                    if (txtString.ToString().StartsWith("error1"))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "There is no record in PAYPARA1 table.");
                        return;
                    }
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Unable to generate the bank submission file.");
                    return;
                }

                using (MemoryStream ms = new MemoryStream())
                {
                    // Flush is needed so the written text reaches the memory stream before its
                    // Length and bytes are read.
                    using (StreamWriter writer = new StreamWriter(ms))
                    {
                        writer.Write(txtString.ToString());
                        writer.Flush();
                        ms.Position = 0;
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=" + GetGeneratedFileName(param));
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
        /// <summary>
        /// Set Datasource , to Bank DropDownList
        /// </summary>
        private void ddlBank_DataBind()
        {
            // The bank list is requested with IS_BANKSUB "Z", the same flag ddlZakatCode_DataBind
            // sends.
            Dictionary<string, object> paramBankSub1 = new Dictionary<string, object>();
            paramBankSub1.Add("IS_BANKSUB", "Z");
            AccessTokenDB accessToken = GetAccessTokenDB();
            IBankSubmissionBAL svc = new BankSubmissionBALClient();
            using (DataTable dt = svc.Get_OUT_D_H(paramBankSub1, accessToken))
            {
                ddlBank.DataSource = dt;
                ddlBank.DataBind();
            }
        }
        /// <summary>
        /// Set Datasource , to CompanyCode DropDownList
        /// </summary>
        private void ddlCompanyAndEPF_DataBind()
        {
            AccessTokenDB accessToken = GetAccessTokenDB();
            Dictionary<string, object> paramStat = new Dictionary<string, object>();
            paramStat.Add("Country", EPayrollSession.Country);
            paramStat.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
            IStatutoryBAL svc = new StatutoryBALClient();
            DataTable dt = svc.Statutory_Get_Various_Fields_By_Param(accessToken, paramStat);

            // With no rows nothing is bound, leaving only the placeholder inserted below.
            if (dt.Rows.Count != 0)
            {
                ddlCompanyAndEPF.DataTextField = "CZakatNo_CompName";
                ddlCompanyAndEPF.DataValueField = "DataValueField";
                ddlCompanyAndEPF.DataSource = dt;
                ddlCompanyAndEPF.DataBind();
            }
            // Any count other than one (zero or several) adds an empty-valued placeholder and
            // defers employer bank loading by setting the mark to "1". For example, three
            // companies give four items. With exactly one company it is the selected item, so
            // employer banks load immediately and the mark becomes "0".
            if (dt.Rows.Count != 1)
            {
                ddlCompanyAndEPF.Items.Insert(0, new ListItem("-PLEASE SELECT-", ""));
                hfEBankMark.Value = "1";
            }
            else
            {
                EmpBankComp();
                hfEBankMark.Value = "0";
            }
        }
        /// <summary>
        /// AJAX - Get Account Number
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        [System.Web.Services.WebMethod]
        public static string Get_CompaniesBanks_By_CompanyCode(Dictionary<string, object> param)
        {
            // A static web method has no page instance to call GetAccessTokenDB on, so it builds
            // the token from session values. Only the first returned row's trimmed AccountNumber
            // is used; with no rows it returns an empty string.
            AccessTokenDB accessToken = new AccessTokenDB();
            accessToken.SqlServer = EPayrollSession.SqlServerName;
            accessToken.CompanyKey = Lorrerex.WebUtil.LoginSession.Company;
            accessToken.User = EPayrollSession.Empno;
            accessToken.IsEncrypt = EPayrollSession.IsEncrypt;
            accessToken.LoginCountry = EPayrollSession.Country;
            accessToken.LoginProfile = EPayrollSession.sProfileID;
            accessToken.DefaultCompany = EPayrollSession.sCompanyCode;
            IBankSubmissionBAL svc = new BankSubmissionBALClient();
            DataTable dt = svc.Get_CompaniesBanks_By_CompanyCode(param, accessToken);

            if (dt.Rows.Count != 0)
            {
                return dt.Rows[0]["AccountNumber"].ToString().Trim();
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// Set Zakat Code
        /// </summary>
        private void ddlZakatCode_DataBind()
        {
            // The zakat codes are filtered by the same "Z" flag as the bank list, plus the login
            // year.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("IS_BANKSUB", "Z");
            param.Add("LoginYear", Lorrerex.WebUtil.LoginSession.Year);

            AccessTokenDB accessToken = GetAccessTokenDB();
            IBankSubmissionBAL svc = new BankSubmissionBALClient();
            using (DataTable dt = svc.GetZakatAllowance(param, accessToken))
            {
                ddlZakatCode.DataSource = dt;
                ddlZakatCode.DataBind();
            }
        }
        /// <summary>
        /// Create Cycle DataTable
        /// </summary>
        private DataTable GetCycle()
        {
            //Create datatable Table structure
            DataTable dtCycle = new DataTable();
            // Each row pairs a display name with a cycle code. The codes E, M, B, S and 1–5 are
            // the same ones sent in the CYCLE parameter.
            dtCycle.Columns.Add("CycleName");
            dtCycle.Columns.Add("Cycle");
            //Data Row r
            DataRow r = dtCycle.NewRow();
            r["CycleName"] = "End Month";
            r["Cycle"] = "E";
            dtCycle.Rows.Add(r);
            //Data Row r
            r = dtCycle.NewRow();
            r["CycleName"] = "Mid Month";
            r["Cycle"] = "M";
            dtCycle.Rows.Add(r);
            //Data Row r
            r = dtCycle.NewRow();
            r["CycleName"] = "Bonus Cycle";
            r["Cycle"] = "B";
            dtCycle.Rows.Add(r);
            //Data Row r
            r = dtCycle.NewRow();
            r["CycleName"] = "Special Cycle";
            r["Cycle"] = "S";
            dtCycle.Rows.Add(r);
            //Data Row r
            r = dtCycle.NewRow();
            r["CycleName"] = "Week 1";
            r["Cycle"] = "1";
            dtCycle.Rows.Add(r);
            //Data Row r
            r = dtCycle.NewRow();
            r["CycleName"] = "Week 2";
            r["Cycle"] = "2";
            dtCycle.Rows.Add(r);
            //Data Row r
            r = dtCycle.NewRow();
            r["CycleName"] = "Week 3";
            r["Cycle"] = "3";
            dtCycle.Rows.Add(r);
            //Data Row r
            r = dtCycle.NewRow();
            r["CycleName"] = "Week 4";
            r["Cycle"] = "4";
            dtCycle.Rows.Add(r);
            //Data Row r
            r = dtCycle.NewRow();
            r["CycleName"] = "Week 5";
            r["Cycle"] = "5";
            dtCycle.Rows.Add(r);
            return dtCycle;
        }
        /// <summary>
        /// Return generated file name
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private string GetGeneratedFileName(Dictionary<string, object> param)
        {
            // HSBCZ names the file from the ZAKAT number, month and year. For example, CZAKAT_NO
            // "123" gives "Z123_" followed by the month and year, then ".txt". MBBRCZ and AABZ use
            // fixed names. Any other code prefixes the bank's selected value, which matches CODE
            // here.
            if (param["CODE"].ToString() == "HSBCZ")
                return "Z" + param["CZAKAT_NO"].ToString() + "_" + param["LoginMonth"].ToString() + param["LoginYear"].ToString() + ".txt";
            else if (param["CODE"].ToString() == "MBBRCZ")
                return "MBBRCZAKAT.txt";
            else if (param["CODE"].ToString() == "AABZ")
                return "AmAccess_Biz_ZAKAT.xlsx";
            else
                return ddlBank.SelectedValue.Trim() + "_ZAKAT_Bank_Submission.txt";
        }
        /// <summary>
        /// To set Employer Bank Number according to the Company Number
        /// </summary>
        protected void ddlBank_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The currently selected employer account is copied to txtEmpBankAcc first. Then, if
            // banks were deferred and a company is now chosen, they are loaded once and the mark
            // is cleared so later changes do not reload them.
            txtEmpBankAcc.Value = ddlEmployerBank.SelectedValue;
            if (hfEBankMark.Value == "1")
            {
                if (!String.IsNullOrEmpty(ddlCompanyAndEPF.SelectedValue))
                {
                    EmpBankComp();
                    hfEBankMark.Value = "0";
                }
            }
        }
        /// <summary>
        /// AJAX - Get employer bank
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        [System.Web.Services.WebMethod]
        public static List<EmployerBankSetup> Get_EmployerBank(Dictionary<string, object> param)
        {
            // The bank service takes an AccessToken rather than an AccessTokenDB, so the token is
            // filled with its own set of session fields.
            AccessToken accessToken = new AccessToken();
            accessToken.SqlServer = EPayrollSession.SqlServerName;
            accessToken.CompanyKey = Lorrerex.WebUtil.LoginSession.Company;
            accessToken.User.UserID = EPayrollSession.Empno;
            accessToken.IsEncrypt = EPayrollSession.IsEncrypt;
            accessToken.Customize_Company = EPayrollSession.Customize_Company;
            accessToken.Country = EPayrollSession.Country;
            accessToken.IsLargeEmpCount = EPayrollSession.IsLargeEmpCount;
            accessToken.IsTimesSolution = EPayrollSession.IsTimesSolution;
            EmployerBankSetup eb = new EmployerBankSetup();
            List<EmployerBankSetup> empbank = new List<EmployerBankSetup>();
            Lorrerex.eSolution.ePayroll.BankService.BankBALClient mBankBALClient = new Lorrerex.eSolution.ePayroll.BankService.BankBALClient();
            eb.COUNTRY = EPayrollSession.Country;
            // The caller must send "CompanyCode", or the dictionary lookup throws
            // KeyNotFoundException.
            eb.COMPANYCODE = param["CompanyCode"].ToString();
            empbank = mBankBALClient.LoadDataForEmployerBank(eb, accessToken);
            return empbank;
        }
        /// <summary>
        /// Load employer bank by Company
        /// </summary>
        private void EmpBankComp()
        {
            AccessToken accessToken = GetAccessToken();
            EmployerBankSetup eb = new EmployerBankSetup();
            List<EmployerBankSetup> empbank = new List<EmployerBankSetup>();
            Lorrerex.eSolution.ePayroll.BankService.BankBALClient mBankBALClient = new Lorrerex.eSolution.ePayroll.BankService.BankBALClient();

            eb.COUNTRY = EPayrollSession.Country;
            // Requires a non-empty company selection; callers check this or call it only when
            // there is exactly one company.
            eb.COMPANYCODE = ddlCompanyAndEPF.SelectedValue.Split('|')[0];
            empbank = mBankBALClient.LoadDataForEmployerBank(eb, accessToken);
            // Binding happens only while the list is empty, so later calls neither duplicate nor
            // replace its items. The first account, if any, pre-fills txtEmpBankAcc.
            if (ddlEmployerBank.Items.Count == 0)
            {
                ddlEmployerBank.DataTextField = "ER_BANK_CODE";
                ddlEmployerBank.DataValueField = "ACCOUNT_NO";
                ddlEmployerBank.DataSource = empbank;
                ddlEmployerBank.DataBind();
                if (empbank.Count > 0)
                    txtEmpBankAcc.Value = empbank[0].ACCOUNT_NO;
            }
        }
        /// <summary>
        /// Returns the template file name
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private string GetTemplateFile(Dictionary<string, object> param)
        {
            // Only AABZ has a template. The empty result for other codes is never used, because
            // only the AABZ path calls CreateZAKATBankSubmission.
            if (param["CODE"].ToString() == "AABZ")
                return "Templates/AAB_ZAKAT.xlsx";
            else 
                return "";
        }
        /// <summary>
        /// Loads the ZAKAT bank submission data
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private DataSet LoadData(Dictionary<string, object> param)
        {
            IReportBAL svc = new ReportBALClient();
            AccessTokenDB accessToken = GetAccessTokenDB();
            DataSet ds = svc.GetZakatBankSubmission(param, accessToken);
            return ds;
        }
        /// <summary>
        /// Create ZAKAT Bank Submission for AM Access
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private ExcelFile CreateZAKATBankSubmission(Dictionary<string, object> param)
        {
            // The workbook stays in memory; the caller saves it to a stream for download.
            ExcelFile xls = new XlsFile(true);

            string templateFile = GetTemplateFile(param);

            using (FlexCelReport fr = new FlexCelReport())
            {
                // The template path is resolved relative to the page via MapPath. FlexCelReport
                // fills the template's report tags from the tables in the returned DataSet, so
                // table names must match what the template expects.
                DataSet ds = LoadData(param);
                xls.Open(MapPath(templateFile));
                fr.AddTable(ds);
                fr.Run(xls);
            }

            return xls;
        }
    }
}
