/*
 * Builds a bank salary-transfer file (an IBG file) for the logged-in payroll period and streams it
 * to the browser as a download. On the first request, Page_Load fills the company, employer bank,
 * bank format, notification, test/production and cycle lists. A generate click first asks the
 * report service for a count, then calls GenerateData. GenerateData builds one parameter
 * dictionary from the form for the chosen bank format, saves some header values back through the
 * bank submission service, and either fills an Excel template (CreateBankSubmission with LoadData
 * and GetGenerateFilename) or takes the service's text output. GetGeneratedFileName names the
 * download. GetDefaultValue is a static page method that returns stored header values for a bank
 * code as JSON.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BankService;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.UserControls;
using System.Text.RegularExpressions;
using FlexCel.Core;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    /// <summary>
    /// Code-behind for the bank file page. Protected fields are the server controls declared in the
    /// markup, and hidden inputs carry request data between the browser and the server.
    /// </summary>
    public class IBGFileTransfer : EPayrollBasePage
    {
        private string paramforemprbankcode;

        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected Label lblErrUserProfileSetup;
        protected Label lblMsgUserProfileSetup;
        protected Label labErr;
        protected DropDownList ddlCompany;
        protected DropDownList ddlEmployerBank;
        protected Lorrerex.eSolution.ePayroll.UserControls.MultiSelectDropDownList mtsddlCycle;
        protected CustomDropDown.ePayrollDropDown ddlBank;
        protected Label labDate1;
        protected TextBox txtDate1;
        protected Label labDate2;
        protected TextBox txtDate2;
        protected Label labText1;
        protected TextBox txtText1;
        protected Label lblINDICATORCheck;
        protected CheckBox chkINDICATORCheck;
        protected Label labText2;
        protected TextBox txtText2;
        protected Label labText1a;
        protected TextBox txtText1a;
        protected Label labText2a;
        protected TextBox txtText2a;
        protected Label lblCorporateId;
        protected TextBox txtCorporateId;
        protected Label lblCorporateName;
        protected TextBox txtCorporateName;
        protected Label lblClientBatchId;
        protected TextBox txtClientBatchId;
        protected Label labText3;
        protected TextBox txtText3;
        protected Label labText4;
        protected TextBox txtText4;
        protected Label labText5;
        protected TextBox txtText5;
        protected Label labText6;
        protected TextBox txtText6;
        protected Label labDate3;
        protected TextBox txtDate3;
        protected Label lblIDCheck;
        protected CheckBox chkIDCheck;
        protected Label lblIDValid;
        protected CheckBox chkIDValid;
        protected DropDownList ddlPaymentNotification;
        protected DropDownList ddlTestProdIndicator;
        protected CheckBox chkSendForTesting;
        protected Label labSendForTesting;
        protected CheckBox chkConfidentialIndicator;
        protected Label labConfidentialIndicator;
        protected HtmlInputText txtCompanyAccountNumber;
        protected Button btnGenerate;
        protected HtmlInputHidden TokenValue;
        protected HtmlInputHidden hdnDay;
        protected HtmlInputHidden hdHHMMSS;
        protected Button btnAutoPromtYes;
        protected HiddenField hdnDialog;

        /// <summary>
        /// Defaults to 0. It is set to 1 only in btnGenerate_Click when the count check finds
        /// records, and its text is then copied into hdnDialog.
        /// </summary>
        private int _ShowDialog = 0;

        /// <summary>
        /// Plain wrapper over _ShowDialog. The value lives only for the current request, so it must
        /// be re-sent through hdnDialog to reach the rendered page.
        /// </summary>
        public int ShowDialog
        {
            get
            {
                return _ShowDialog;
            }
            set
            {
                _ShowDialog = value;
            }
        }

        /// <summary>
        /// Binds every list only on the first request, so a postback keeps the user's selections,
        /// dates and typed values. The two hidden time fields are refreshed on every request,
        /// postbacks included.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Order matters here. ddlCompany must be bound before ddlEmployerBank, because the
            // employer bank lookup reads ddlCompany.SelectedValue whenever the session company is
            // not "ALL".
            if (!IsPostBack)
            {
                ddlCompany_DataBind();
                ddlEmployerBank_DataBind();

                ddlBank_DataBind();

                ddlPaymentNotification_DataBind();
                ddlTestProductionIndicator_DataBind();

                // The cycle table is only read while binding, so it is disposed right after. The
                // preselected cycles come from LoginSession.Cycle.
                using (System.Data.DataTable dtCycle = GetCycle())
                {
                    mtsddlCycle.DataBind(dtCycle);
                    mtsddlCycle.Value = LoginSession.Cycle;
                }

                // All three date boxes start at the server's current date in dd/MM/yyyy form.
                // Later code reads them back with DateTime.Parse, Convert.ToDateTime or
                // DateTime.TryParse under the current culture.
                this.txtDate1.Text = DateTime.Now.ToString("dd/MM/yyyy");
                this.txtDate2.Text = DateTime.Now.ToString("dd/MM/yyyy");
                this.txtDate3.Text = DateTime.Now.ToString("dd/MM/yyyy");
            }

            // Because these run on every postback before the click handlers, hdnDay holds the
            // server's two-digit day for this request, for example "05". hdHHMMSS holds its time,
            // for example 14:05:09 becomes "140509". GetGeneratedFileName and the UOB parameters
            // read both values.
            this.hdnDay.Value = DateTime.Now.Day.ToString().PadLeft(2, '0');
            this.hdHHMMSS.Value = DateTime.Now.ToString("HHmmss");
        }

        /// <summary>
        /// Entry point of the Generate button. The report service count alone decides whether
        /// GenerateData runs as a prompt pass with marker "1" or as a full download pass with
        /// marker "".
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {

            AccessTokenDB accessTokenDB = GetAccessTokenDB();
            StringBuilder sb = new StringBuilder();
            Dictionary<string, object> param = new Dictionary<string, object>();
            AccessToken accessToken = GetAccessToken();
            EmployerBankSetup entity = new EmployerBankSetup();
            List<EmployerBankSetup> lstEntity = new List<EmployerBankSetup>();
            BankBALClient Service = new BankBALClient();

            entity.COUNTRY = EPayrollSession.Country;
            if (EPayrollSession.sCompanyCode == "ALL")
            {
                entity.COMPANYCODE = "ALL";
            }
            else
            {
                entity.COMPANYCODE = this.ddlCompany.SelectedValue;
            }

            ReportBALClient oService = new ReportBALClient();
            Dictionary<string, object> dic = new Dictionary<string, object>();

            dic.Add("Period", LoginSession.Period);
            // The query is the session filter, the user filter and the wage-hiding clause joined
            // as text. The same three parts are joined again inside GenerateData for the
            // generation call.
            dic.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());

            // Counts records for the login period under that filter. Any positive count switches
            // the request to the dialog path below.
            int iRec = oService.EmprBankCodeCount(dic, accessTokenDB);

            if (iRec > 0)
            {
                ShowDialog = 1;
                hdnDialog.Value = ShowDialog.ToString();
                // With marker "1", GenerateData still checks the inputs, saves header values and
                // runs generation, but it skips the final text or CSV download at its end. The
                // template formats HLBBCF, ICBC, AAB and RHBREFLEX write their response inside
                // their own branches, so they download even on this pass.
                GenerateData("1");
            }
            else
            {
                GenerateData("");
            }



        }

        /// <summary>
        /// Handler behind the dialog's confirm button. It reruns the whole generation with marker
        /// "", so the file is produced and streamed. Any header values saved by the first pass are
        /// written again with the same form values.
        /// </summary>
        protected void btnAutoPromtYes_Click(object sender, EventArgs e)
        {
            GenerateData("");
        }

        /// <summary>
        /// Picks the download name from param["CODE"]. param must contain "CODE", and for BOAE and
        /// JPMORGAN_TXT it must also contain "LoginPeriod". Codes not listed fall through to
        /// "IBGFileTransfer.txt".
        /// </summary>
        private string GetGeneratedFileName(Dictionary<string, object> param)
        {
            if (param["CODE"].ToString() == "MAYBANK")
            {
                return "IBGFileTransfer_MAYBANK.txt";
            }
            else if (param["CODE"].ToString() == "OCBC_ID")
            {
                return txtText1.Text.Trim();
            }
            else if (param["CODE"].ToString() == "UOB")
            {
                // The day comes from hdnDay and the month from the login month padded to two
                // digits. For example, day "05" and login month "3" give "UIBI050301.txt".
                return "UIBI" + hdnDay.Value + LoginSession.Month.PadLeft(2, '0') + "01.txt";
            }
            else if (param["CODE"].ToString() == "PBBI" || param["CODE"].ToString() == "PBECPWN")
            {
                // A non-numeric or empty running number leaves runningnumeric at 0, which formats
                // as "00".
                int runningnumeric = 0;
                int.TryParse(txtText2.Text, out runningnumeric);

                // The name is built from txtText1, "PBB", the request day, the current month and
                // two-digit year, and the running number with at least two digits. With txtText1
                // "ABC", day 07 in March 2024 and txtText2 "3", the name is "ABCPBB07032403.bif".
                // A running number of 123 stays "123".
                return txtText1.Text.Trim() + "PBB" + hdnDay.Value + DateTime.Now.ToString("MM") + DateTime.Now.ToString("yy") + runningnumeric.ToString("0#") + ".bif";
            }
            else if(param["CODE"].ToString() == "PBECPBP")
            {
                // Only digits of the company account are kept. Convert.ToDateTime throws if
                // txtDate1 cannot be read as a date under the current culture.
                Regex alphaNumericReplacer = new Regex("[^0-9]");
                int runningnumeric = 0;
                int.TryParse(txtText3.Text, out runningnumeric);
                DateTime transactiondate = Convert.ToDateTime(txtDate1.Text.Trim());

                string bankAccount = alphaNumericReplacer.Replace(txtCompanyAccountNumber.Value.Trim(), "");

                // Longer accounts are cut to their first 10 digits. For example, "123-456-789-012"
                // becomes "123456789012" and then "1234567890".
                if(bankAccount.Length > 10)
                {
                    bankAccount = bankAccount.Substring(0, 10);
                }
                
                // The last two characters of the year are taken. Transaction date 15/08/2024 with
                // txtText3 "5" and the account above gives "1234567890PR15082405.txt".
                return bankAccount + "PR" + transactiondate.Day.ToString("0#") + transactiondate.Month.ToString("0#") + transactiondate.Year.ToString().Substring(transactiondate.Year.ToString().Length-2) + runningnumeric.ToString("0#") + ".txt";
            }
            else if (param["CODE"].ToString() == "SMBC")
            {
                return "SMBC" + hdnDay.Value + DateTime.Now.ToString("MM") + DateTime.Now.ToString("yy") + ".csv";
            }
            else if (param["CODE"].ToString() == "RHBSMART")
            {
                DateTime transactiondate;

                // TryParse does not throw. A date that fails to parse leaves transactiondate at
                // DateTime.MinValue, so the name would carry "01010001".
                DateTime.TryParse(txtDate1.Text, out transactiondate);

                // Example: corporate id "C01", date 15/08/2024 and batch "B7" give
                // "spay_C01_15082024_B7.xls".
                return "spay_" + txtCorporateId.Text.Trim() + "_" + transactiondate.ToString("dd") + transactiondate.ToString("MM") + transactiondate.ToString("yyyy") + "_" + txtClientBatchId.Text.Trim() + ".xls";
            }
            else if (param["CODE"].ToString() == "RHBREFLEX")
            {
                DateTime transactiondate;

                DateTime.TryParse(txtDate1.Text, out transactiondate);

                // Year and month are joined as stored in LoginSession, with no padding applied
                // here.
                return "RHBReflex_" + LoginSession.Year + LoginSession.Month +  ".xlsx";
            }
            else if (param["CODE"].ToString() == "HSBC")
            {
                return "HSBC - iFile.txt";
            }
            else if(param["CODE"].ToString() == "SCB_NIC")
            {
                return "SCB_PAY_File.txt";
            }
            else if (param["CODE"].ToString() == "SCB_PAY")
            {
                return "SCB_PAY_File.txt";
            }
            else if (param["CODE"].ToString() == "CIMB_PNE")
            {
                return "CIMB_AUTOPAY.txt";
            }
            else if(param["CODE"].ToString() == "UOB_UIEI")
            {
                // Uses the current day and month directly rather than hdnDay, followed by the
                // trimmed txtText6. For example, 5 August with "01" gives "UIEI050801.txt".
                return "UIEI" + DateTime.Now.Day.ToString().PadLeft(2,'0') + DateTime.Now.Month.ToString().PadLeft(2,'0') + txtText6.Text.Trim() + ".txt";
            }
            else if(param["CODE"].ToString() == "DEUCSV67")
            {
                return "DEUTSCHE-CSV67.txt";
            }
            else if (param["CODE"].ToString() == "DEUCSV8")
            {
                return "DEUTSCHE-GIRO.txt";
            }
            else if (param["CODE"].ToString() == "DEUCSV8VAL")
            {
                return "DEUTSCHE-GIRO_ID.txt";
            }
            else if (param["CODE"].ToString() == "MBBRC")
            {
                // Gives "MBBRC_" plus ddMMyy of the server date, for example "MBBRC_150824.txt".
                // Substring(2) drops the first two digits of the four-digit year.
                return "MBBRC_" + DateTime.Now.Day.ToString().PadLeft(2, '0') + DateTime.Now.Month.ToString().PadLeft(2, '0') + DateTime.Now.Year.ToString().Substring(2) + ".txt";
            }
            else if(param["CODE"].ToString() == "MBBMAS")
            {
                return "MBBMAS.txt";
            }
            else if (param["CODE"].ToString() == "HLBBCF")
            {
                return "HLBB_CB_Bulk_Payroll.xlsx";
            }
            else if (param["CODE"].ToString() == "AAB")
            {
                return "AmAccess_Biz_Salary.xlsx";
            }
            else if (param["CODE"].ToString() == "ICBC")
            {
                return "ICBC_salary.xlsx";
            }
            else if (param["CODE"].ToString() == "AMB_NPS")
            {
                return "NET_SALARY.txt";
            }
            else if (param["CODE"].ToString() == "ALLIANBZ")
            {
                return "ALLIANBZS.txt";
            }
            else if (param["CODE"].ToString() == "BOAE")
            {
                // Depends on "LoginPeriod", which the generic branch of GenerateData adds before
                // this is called.
                return "EFDCSV_" + param["LoginPeriod"].ToString() + ".txt";
            }
            else if (param["CODE"].ToString() == "JPMORGAN_TXT")
            {
                return "JPMORGAN_ACCESS_" + param["LoginPeriod"].ToString() + ".txt";
            }
            else if (param["CODE"].ToString() == "BOT")
            {
                // Server local time as yyyyMMddHHmmss, with each part padded to two digits. For
                // example, 2024-08-15 09:03:07 gives "20240815090307".
                string datetime = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0') + DateTime.Now.Day.ToString().PadLeft(2, '0') + DateTime.Now.Hour.ToString().PadLeft(2, '0') + DateTime.Now.Minute.ToString().PadLeft(2, '0') + DateTime.Now.Second.ToString().PadLeft(2, '0');

                // Example: account "ab12" gives "IBGAB12_20240815090307.txt".
                return "IBG" + txtCompanyAccountNumber.Value.Trim().ToUpper() + "_" + datetime + ".txt";
            }
            else if (param["CODE"].ToString() == "CITIBANK" || param["CODE"].ToString() == "CITIBNK2")
            {
                return "CITIBANK_PLP.txt";
            }
            else if (param["CODE"].ToString() == "AFFINMAX")
            {
                return "AFFINMAX_Autopay.txt";
            }
            else if (param["CODE"].ToString() == "HSBCHUB")
            {
                return "HSBC_HUB_MRI.txt";
            }
            else if(param["CODE"].ToString() == "OCBC")
            {
                // For OCBC and OCBC_ID the user types the whole download name into txtText1. No
                // extension is added.
                return txtText1.Text.Trim();
            }
            else
            {
                // Fallback name for any code without its own rule.
                return "IBGFileTransfer.txt";
            }
        }

        /// <summary>
        /// Fills the company list. For session company "ALL", the statutory list is bound with
        /// CompanyName as the text and COMPANYCODE as the value.
        /// </summary>
        private void ddlCompany_DataBind()
        {
            AccessTokenDB accessTokenDB = GetAccessTokenDB();
            if (EPayrollSession.sCompanyCode == "ALL")
            {
                StatutoryService.IStatutoryBAL service = new StatutoryService.StatutoryBALClient();
                Dictionary<string, object> param = new Dictionary<string, object>();

                this.ddlCompany.DataTextField = "CompanyName";
                this.ddlCompany.DataValueField = "COMPANYCODE";
                this.ddlCompany.DataSource = service.Statutory_Select_for_ddl(accessTokenDB, param);
                this.ddlCompany.DataBind();
            }
            else
            {
                // For a single session company, only that company's record is bound. The text and
                // value fields are not set in this method.
                CompanyService.ICompanyBAL service = new CompanyService.CompanyBALClient();
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("CompanyCode", EPayrollSession.sCompanyCode);
                List<CompaniesEntity> objCompanyEntity = service.GetByCompanyCode(accessTokenDB, param);
                this.ddlCompany.DataSource = objCompanyEntity;
                this.ddlCompany.DataBind();
            }
        }

        /// <summary>
        /// Loads the employer bank accounts for the session country and the selected company, or
        /// for "ALL". Then fills the corporate id and batch id boxes through PopulateData.
        /// </summary>
        private void ddlEmployerBank_DataBind()
        {
            AccessToken accessToken = GetAccessToken();
            EmployerBankSetup entity = new EmployerBankSetup();
            List<EmployerBankSetup> lstEntity = new List<EmployerBankSetup>();
            BankBALClient Service = new BankBALClient();

            entity.COUNTRY = EPayrollSession.Country;
            if (EPayrollSession.sCompanyCode == "ALL")
            {
                entity.COMPANYCODE = "ALL";
            }
            else
            {
                entity.COMPANYCODE = this.ddlCompany.SelectedValue;
            }

            // Each item shows ER_BANK_CODE as its text and ACC_NO_BANK_ID as its value.
            // GenerateData later reads only the text, as "EmployerBank".
            lstEntity = Service.LoadDataForEmployerBank(entity, accessToken);
            this.ddlEmployerBank.DataTextField = "ER_BANK_CODE";
            this.ddlEmployerBank.DataValueField = "ACC_NO_BANK_ID";
            this.ddlEmployerBank.DataSource = lstEntity;

            this.ddlEmployerBank.DataBind();


            // Appends the text to each value after a pipe. A value "000123" with text "MBB"
            // becomes "000123|MBB", so both parts travel in one item value.
            foreach (ListItem li in ddlEmployerBank.Items)
            {
                li.Value = li.Value + "|" + li.Text;
            }

            PopulateData();
        }

        /// <summary>
        /// Pre-fills txtCorporateId and txtClientBatchId from the stored MBBRC rows with field
        /// types H11 and H12. These are the rows that GenerateData updates from txtText1 and
        /// txtText2 when MBBRC is generated.
        /// </summary>
        private void PopulateData()
        {
            AccessToken accessToken = GetAccessToken();
            BankSubmissionService.BankSubmissionBALClient service = new BankSubmissionService.BankSubmissionBALClient();

            // Each lookup is keyed by bank code plus field type, and each is expected to return at
            // most one row of interest.
            Dictionary<string, object> param1 = new Dictionary<string, object>
            {
                { "CODE", "MBBRC" },
                { "FIELDTYPE", "H11" }
            };

            Dictionary<string, object> param2 = new Dictionary<string, object>
            {
                { "CODE", "MBBRC" },
                { "FIELDTYPE", "H12" }
            };

            DataSet input1 = service.Get_OUTDSK_IBG_D(param1, accessToken);
            DataSet input2 = service.Get_OUTDSK_IBG_D(param2, accessToken);

            // A box is filled only when a data set came back, its first table has a row, and VALUE
            // is not DBNull. Otherwise the box keeps its markup value. Tables[0] is read without
            // checking the table count.
            if(input1 != null && input1.Tables[0].Rows.Count > 0 && input1.Tables[0].Rows[0]["VALUE"] != System.DBNull.Value)
                txtCorporateId.Text = input1.Tables[0].Rows[0]["VALUE"].ToString().Trim();

            if(input2 != null && input2.Tables[0].Rows.Count > 0 && input2.Tables[0].Rows[0]["VALUE"] != System.DBNull.Value)
                txtClientBatchId.Text = input2.Tables[0].Rows[0]["VALUE"].ToString().Trim();
        }

        /// <summary>
        /// Fills the bank format list from the stored header list. The selected value of this list
        /// is the "CODE" that drives every branch in GenerateData and the file naming.
        /// </summary>
        private void ddlBank_DataBind()
        {
            Dictionary<string, object> param = new Dictionary<string, object> { };
            AccessTokenDB accessToken = GetAccessTokenDB();
            BankSubmissionService.IBankSubmissionBAL service = new BankSubmissionService.BankSubmissionBALClient();
            // DataBind copies the rows into list items, so the table can be disposed as soon as
            // binding ends.
            using (System.Data.DataTable dt = service.Get_OUTDSK_IBG_H(param, accessToken))
            {
                ddlBank.DataSource = dt;
                ddlBank.DataBind();
            }
        }

        /// <summary>
        /// Fixed four-option list. Its selected value is sent as "PaymentNotification" for PBECPBP
        /// and ALLIANBZ.
        /// </summary>
        private void ddlPaymentNotification_DataBind()
        {
            this.ddlPaymentNotification.Items.Clear();

            this.ddlPaymentNotification.Items.Insert(0, new ListItem("B - Both SMS and Email Notification", "B"));
            this.ddlPaymentNotification.Items.Insert(1, new ListItem("S - SMS Notification", "S"));
            this.ddlPaymentNotification.Items.Insert(2, new ListItem("E - Email Notification", "E"));
            this.ddlPaymentNotification.Items.Insert(3, new ListItem("N - No SMS or Email Notification", "N"));

            // Starts with "N", no notification. Clearing the items first keeps a rebind from
            // doubling the list.
            this.ddlPaymentNotification.Items.FindByValue("N").Selected = true;
        }

        /// <summary>
        /// Fixed PROD/TEST list, defaulting to PROD. BOAE sends the selected value as
        /// "tpIndicator".
        /// </summary>
        private void ddlTestProductionIndicator_DataBind()
        {
            this.ddlTestProdIndicator.Items.Clear();

            this.ddlTestProdIndicator.Items.Insert(0, new ListItem("PROD", "PROD"));
            this.ddlTestProdIndicator.Items.Insert(1, new ListItem("TEST", "TEST"));

            this.ddlTestProdIndicator.Items.FindByValue("PROD").Selected = true;
        }

        /// <summary>
        /// Builds the nine cycle options in memory. Their codes E, M, B, S and 1 to 5 are the same
        /// list GenerateData sends as "E,M,B,S,1,2,3,4,5" when no cycle is picked.
        /// </summary>
        private System.Data.DataTable GetCycle()
        {
            System.Data.DataTable dt = new DataTable();

            dt.Columns.Add("CycleName");
            dt.Columns.Add("Cycle");

            DataRow row = dt.NewRow();
            row["CycleName"] = "End Month";
            row["Cycle"] = "E";

            dt.Rows.Add(row);

            row = dt.NewRow();
            row["CycleName"] = "Mid Month";
            row["Cycle"] = "M";
            dt.Rows.Add(row);

            row = dt.NewRow();
            row["CycleName"] = "Bonus Cycle";
            row["Cycle"] = "B";
            dt.Rows.Add(row);

            row = dt.NewRow();
            row["CycleName"] = "Special Cycle";
            row["Cycle"] = "S";
            dt.Rows.Add(row);

            row = dt.NewRow();
            row["CycleName"] = "Week 1";
            row["Cycle"] = "1";
            dt.Rows.Add(row);

            row = dt.NewRow();
            row["CycleName"] = "Week 2";
            row["Cycle"] = "2";
            dt.Rows.Add(row);

            row = dt.NewRow();
            row["CycleName"] = "Week 3";
            row["Cycle"] = "3";
            dt.Rows.Add(row);

            row = dt.NewRow();
            row["CycleName"] = "Week 4";
            row["Cycle"] = "4";
            dt.Rows.Add(row);

            row = dt.NewRow();
            row["CycleName"] = "Week 5";
            row["Cycle"] = "5";
            dt.Rows.Add(row);

            return dt;
        }

        /// <summary>
        /// Builds the request for the selected bank format and produces the file. sMarker "" means
        /// stream the result. Any other value stops before the text or CSV download at the end, but
        /// not inside the template branches. Dictionary.Add throws on a duplicate key, so a case
        /// must not add a key that its branch already added.
        /// </summary>
        private void GenerateData(string sMarker)
        {
            AccessTokenDB accessToken = GetAccessTokenDB();
            StringBuilder sb = new StringBuilder();
            Dictionary<string, object> param = new Dictionary<string, object>();

            // An empty multi-select means all nine cycles. Otherwise the selected codes are passed
            // through as the control returns them.
            if(String.IsNullOrEmpty(mtsddlCycle.Value))
            {
                param.Add("Cycle", "E,M,B,S,1,2,3,4,5");
            }
            else
            {
                param.Add("Cycle", mtsddlCycle.Value);
            }
            
            // OCBC formats use the report service's PrepareIBGFile with their own key set. "Query"
            // is passed without the EMPLOYEE. to EMP. rewrite used by the other branches.
            if (ddlBank.SelectedValue == "OCBC" || ddlBank.SelectedValue == "OCBC_ID")
            {
                param.Add("Period", LoginSession.Period);
                param.Add("BankFormat", ddlBank.SelectedValue); 
                param.Add("FileName", txtText1.Text.Trim().ToUpper());
                param.Add("CreatingDate", txtDate1.Text.Trim());
                param.Add("BranchOfSubmission", txtText2.Text.Trim().ToUpper());
                param.Add("CompanyCIFNo", txtText3.Text.Trim().ToUpper());
                param.Add("TapeIDNo", txtText4.Text.Trim().ToUpper());
                param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
                
                param.Add("TapeID", txtText4.Text.Trim().ToUpper());

                param.Add("EmployerBank", ddlEmployerBank.SelectedItem.Text);
                param.Add("EmployerBankAccount", txtCompanyAccountNumber.Value.ToUpper());

                // The upload folder's physical path is passed, so the service can write files on
                // the server.
                param.Add("FileSavePath", Server.MapPath("~/ePayroll/Upload"));

                param.Add("CompanyCode", ddlCompany.SelectedValue);
                param.Add("IDCheck", chkIDCheck.Checked);

                param.Add("CODE", ddlBank.SelectedValue);
                param.Add("ReportType", String.Empty);
                param.Add("CompanyName", ddlCompany.SelectedItem.Text);

                IReportBAL oServices = new ReportBALClient();

                sb = oServices.PrepareIBGFile(param, accessToken);

                // A result beginning with "error" stops the method. Only code "error1" shows a
                // message. Any other error code returns with no message, and a normal result falls
                // through to the text download at the end.
                if (!String.IsNullOrEmpty(sb.ToString()))
                {
                    if (sb.ToString().Substring(0, 5) == "error")
                    {
                        if (sb.ToString().Substring(5, 1) == "1")
                        {
                            this.labErr.Text = "There is no company in the selection.";
                        }
                        return;
                    }
                }
            }
            else if (ddlBank.SelectedValue == "HLBBCF")
            {
                // Excel-template formats HLBBCF, ICBC, AAB and RHBREFLEX share one shape. They
                // build the parameters, fill a template through CreateBankSubmission, and stream
                // the workbook. They ignore sMarker and do not reach the end of the method.
                ReportBALClient serviceReport = new ReportBALClient();

                param.Add("LoginMonth", LoginSession.Month);
                param.Add("LoginPeriod", LoginSession.Period);
                param.Add("LoginYear", LoginSession.Year);
                param.Add("LoginUserId", EPayrollSession.sUserId);
                param.Add("CODE", ddlBank.SelectedValue);
                param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
                param.Add("ReportType", String.Empty);
                param.Add("EmployerBank", ddlEmployerBank.SelectedItem.Text);
                param.Add("GenerateType", "IBG");
                param.Add("txtRecipientReference", txtText1.Text.Trim().ToUpper());
                param.Add("IDCheck", (chkIDValid.Checked) ? "Y" : "N");
                param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());

                ExcelFile objExcel = null;
                // The template and the data source are both picked by param["CODE"]. LoadData
                // rewrites param["Query"] in place before fetching.
                objExcel = CreateBankSubmission(param);

                using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                {
                    objExcel.Save(stream);
                    // Rewinds after saving. The bytes are sent with ToArray, which copies the
                    // whole buffer whatever the position is.
                    stream.Position = 0;
                    Response.Clear();
                    // GetGeneratedFileName gives "HLBB_CB_Bulk_Payroll.xlsx" here. The ICBC, AAB
                    // and RHBREFLEX branches get their own names from the same call.
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + GetGeneratedFileName(param));
                    Response.AddHeader("Content-Length", stream.Length.ToString());
                    Response.ContentEncoding = Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(stream.ToArray());
                    // Echoes the posted TokenValue back in a fileDownloadToken cookie, so the
                    // client can tie the finished download to the request that asked for it.
                    Response.AppendCookie(new System.Web.HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    // Response.End stops further page processing, so the page markup is not
                    // appended to the file.
                    Response.End();
                }
            }

            else if (ddlBank.SelectedValue == "ICBC")
            {
                // Same parameters and flow as HLBBCF, with the ICBC template and a fixed sheet
                // name set before saving.
                ReportBALClient serviceReport = new ReportBALClient();

                param.Add("LoginMonth", LoginSession.Month);
                param.Add("LoginPeriod", LoginSession.Period);
                param.Add("LoginYear", LoginSession.Year);
                param.Add("LoginUserId", EPayrollSession.sUserId);
                param.Add("CODE", ddlBank.SelectedValue);
                param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
                param.Add("ReportType", String.Empty);
                param.Add("EmployerBank", ddlEmployerBank.SelectedItem.Text);
                param.Add("GenerateType", "IBG");
                param.Add("txtRecipientReference", txtText1.Text.Trim().ToUpper());
                param.Add("IDCheck", (chkIDValid.Checked) ? "Y" : "N");
                param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());

                ExcelFile objExcel = null;
                objExcel = CreateBankSubmission(param);

                using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                {
                    // The sheet name is set on the filled workbook just before saving, so the name
                    // in the template itself does not matter.
                    objExcel.SheetName = "马来西亚代发工资";
                    objExcel.Save(stream);
                    stream.Position = 0;
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + GetGeneratedFileName(param));
                    Response.AddHeader("Content-Length", stream.Length.ToString());
                    Response.ContentEncoding = Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(stream.ToArray());
                    Response.AppendCookie(new System.Web.HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    Response.End();
                }
            }
            else if (ddlBank.SelectedValue == "AAB")
            {
                // AAB adds "txtOtherPaymentDetails" from txtText3. LoadData routes this code to
                // GetAABBankSubmission.
                ReportBALClient serviceReport = new ReportBALClient();

                param.Add("LoginMonth", LoginSession.Month);
                param.Add("LoginPeriod", LoginSession.Period);
                param.Add("LoginYear", LoginSession.Year);
                param.Add("LoginUserId", EPayrollSession.sUserId);
                param.Add("CODE", ddlBank.SelectedValue);
                param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
                param.Add("ReportType", String.Empty);
                param.Add("EmployerBank", ddlEmployerBank.SelectedItem.Text);
                param.Add("GenerateType", "IBG");

                param.Add("IDCheck", (chkIDValid.Checked) ? "Y" : "N");
                param.Add("txtRecipientReference", txtText1.Text.Trim().ToUpper());
                param.Add("txtOtherPaymentDetails", txtText3.Text.Trim().ToUpper());

                param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());

                ExcelFile objExcel = null;
                objExcel = CreateBankSubmission(param);

                using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                {
                    objExcel.Save(stream);
                    stream.Position = 0;
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + GetGeneratedFileName(param));
                    Response.AddHeader("Content-Length", stream.Length.ToString());
                    Response.ContentEncoding = Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(stream.ToArray());
                    Response.AppendCookie(new System.Web.HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    Response.End();
                }
            }
            else if (ddlBank.SelectedValue == "RHBREFLEX")
            {
                // RHBREFLEX has no IDCheck or recipient reference. It sends txtText3 as
                // "FileReference", and LoadData routes it to GetRHBReflexBankSubmission.
                ReportBALClient serviceReport = new ReportBALClient();

                param.Add("LoginMonth", LoginSession.Month);
                param.Add("LoginPeriod", LoginSession.Period);
                param.Add("LoginYear", LoginSession.Year);
                param.Add("LoginUserId", EPayrollSession.sUserId);
                param.Add("CODE", ddlBank.SelectedValue);
                param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
                param.Add("ReportType", String.Empty);
                param.Add("EmployerBank", ddlEmployerBank.SelectedItem.Text);
                param.Add("GenerateType", "IBG");

                param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                param.Add("FileReference", txtText3.Text.Trim().ToUpper());

                ExcelFile objExcel = null;
                objExcel = CreateBankSubmission(param);

                using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                {
                    objExcel.Save(stream);
                    stream.Position = 0;
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + GetGeneratedFileName(param));
                    Response.AddHeader("Content-Length", stream.Length.ToString());
                    Response.ContentEncoding = Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(stream.ToArray());
                    Response.AppendCookie(new System.Web.HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    Response.End();
                }
            }
            else
            {
                // Every other format goes through the bank submission service's Generate. The
                // shared keys are added first, then each case adds its own keys, and some cases
                // save form values back as stored defaults.
                BankSubmissionService.IBankSubmissionBAL serviceBankSubmission = new BankSubmissionService.BankSubmissionBALClient();

                param.Add("LoginMonth", LoginSession.Month);
                param.Add("LoginPeriod", LoginSession.Period);
                param.Add("LoginYear", LoginSession.Year);
                param.Add("LoginUserId", EPayrollSession.sUserId);
                param.Add("CODE", ddlBank.SelectedValue);
                param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
                param.Add("ReportType", String.Empty);
                param.Add("EmployerBank", ddlEmployerBank.SelectedItem.Text);

                // A code with no case here still generates with the shared keys only.
                switch (param["CODE"].ToString())
                {
                    case "MAYBANK":
                        // Both fields are required. A blank value registers a browser alert and
                        // returns before any service call, so nothing is saved or generated.
                        if (String.IsNullOrEmpty(txtText1.Text.Trim()))
                        {
                            ScriptManager.RegisterStartupScript(this, typeof(Type), "script", "alert('Customer Product cannot be blank!');", true);

                            return;
                        }

                        if (String.IsNullOrEmpty(txtText2.Text.Trim()))
                        {
                            ScriptManager.RegisterStartupScript(this, typeof(Type), "script", "alert('Client Code cannot be blank!');", true);

                            return;
                        }
                        // Values are trimmed and upper-cased. Confidential and testing flags are
                        // sent as booleans, and the payment reference is fixed to "SALARY".
                        param.Add("GenerateType", "IBG");
                        param.Add("txtClientCode", txtText2.Text.Trim().ToUpper());
                        param.Add("ED2Text", txtText3.Text.Trim().ToUpper());
                        param.Add("chkConfidentialIndicator", chkConfidentialIndicator.Checked);
                        param.Add("chkSendForTesting", chkSendForTesting.Checked);
                        // The date is read under the current culture and re-formatted. Where the
                        // culture reads day first, 15/08/2024 becomes "20240815". Unparseable text
                        // throws FormatException.
                        param.Add("DateYMD3", DateTime.Parse(txtDate1.Text).ToString("yyyyMMdd"));
                        param.Add("TextPAR", "SALARY");
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        break;
                    // MBBRC sends txtText1 as "TextPAR" and txtText2 as the client code, and saves
                    // both as the stored H11 and H12 values that PopulateData reads on the next
                    // page load.
                    case "MBBRC":
                        param.Add("GenerateType", "IBG");
                        param.Add("TextPAR", txtText1.Text.Trim().ToUpper());
                        param.Add("txtClientCode", txtText2.Text.Trim().ToUpper());
                        param.Add("ED2Text", txtText3.Text.Trim());
                        param.Add("DateYMD3", DateTime.Parse(txtDate1.Text).ToString("yyyyMMdd"));
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());

                        // "IS_MBBRC" is added only for that customised company. Otherwise the key
                        // is absent rather than false.
                        if (EPayrollSession.Customize_Company == "MBBRC")
                        {
                            param.Add("IS_MBBRC", true);
                        }

                        // paramUpdate and paramUpdateWhere are declared in this case, but all
                        // sections of a switch share one scope. The later UOB, UOB_UIEI and
                        // CIMB_PNE cases reuse them by assignment, so this declaration must stay
                        // here.
                        Dictionary<string, object> paramUpdate = new Dictionary<string, object> { { "VALUE", txtText1.Text.Trim().ToUpper() } };
                        Dictionary<string, object> paramUpdateWhere = new Dictionary<string, object>
                        {
                            { "CODE", "MBBRC" },
                            { "FIELDTYPE", "H11" }
                        };
                        serviceBankSubmission.Update_OUTDSK_IBG_D(paramUpdate, paramUpdateWhere, accessToken);

                        paramUpdate = new Dictionary<string, object> { { "VALUE", txtText2.Text.Trim().ToUpper() } };
                        paramUpdateWhere = new Dictionary<string, object>
                        {
                            { "CODE", "MBBRC" },
                            { "FIELDTYPE", "H12" }
                        };
                        serviceBankSubmission.Update_OUTDSK_IBG_D(paramUpdate, paramUpdateWhere, accessToken);
                        break;
                    // The UOB file name is built the same way as in GetGeneratedFileName but
                    // without ".txt". It depends on hdnDay from this request.
                    case "UOB":
                        param.Add("GenerateType", "IBG");
                        param.Add("chkSendForTesting", chkSendForTesting.Checked);
                        param.Add("txtClientCode", txtText2.Text.ToUpper());
                        param.Add("FileCreatingTime", hdHHMMSS.Value);
                        // Formatting today to yyyy-MM-dd and parsing it back leaves today's date
                        // at midnight, as a DateTime rather than a string. YMD2 is built the same
                        // way.
                        param.Add("FileCreatingDate", DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")));
                        param.Add("TextPAR", txtText1.Text.Trim().ToUpper());
                        param.Add("FileName", "UIBI" + hdnDay.Value + LoginSession.Month.PadLeft(2, '0') + "01");
                        param.Add("ED2Text", txtText3.Text.Trim().ToUpper());
                        param.Add("ED4Text", txtText4.Text.Trim().ToUpper());
                        param.Add("ED5Text", txtText5.Text.Trim().ToUpper());
                        param.Add("YMD2", DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")));
                        param.Add("DateYMD3", DateTime.Parse(txtDate1.Text));
                        param.Add("IDCheck", (chkIDCheck.Checked) ? "Y" : "N");
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());

                        // Saves the five UOB entries for later defaults: txtText1 as A14, txtText2
                        // as A16, txtText3 as H15, txtText4 as H12, and the ID check as "Y"/"N" in
                        // D19.
                        paramUpdate = new Dictionary<string, object>() { { "VALUE", txtText1.Text.Trim().ToUpper() } };
                        paramUpdateWhere = new Dictionary<string, object>
                        {
                            { "CODE", "UOB" },
                            { "FIELDTYPE", "A14" }
                        };
                        serviceBankSubmission.Update_OUTDSK_IBG_D(paramUpdate, paramUpdateWhere, accessToken);

                        paramUpdate = new Dictionary<string, object>() { { "VALUE", txtText2.Text.Trim().ToUpper() } };
                        paramUpdateWhere = new Dictionary<string, object>
                        {
                            { "CODE", "UOB" },
                            { "FIELDTYPE", "A16" }
                        };
                        serviceBankSubmission.Update_OUTDSK_IBG_D(paramUpdate, paramUpdateWhere, accessToken);

                        paramUpdate = new Dictionary<string, object>() { { "VALUE", txtText3.Text.Trim().ToUpper() } };
                        paramUpdateWhere = new Dictionary<string, object>
                        {
                            { "CODE", "UOB" },
                            { "FIELDTYPE", "H15" }
                        };
                        serviceBankSubmission.Update_OUTDSK_IBG_D(paramUpdate, paramUpdateWhere, accessToken);

                        paramUpdate = new Dictionary<string, object>() { { "VALUE", txtText4.Text.Trim().ToUpper() } };
                        paramUpdateWhere = new Dictionary<string, object>
                        {
                            { "CODE", "UOB" },
                            { "FIELDTYPE", "H12" }
                        };
                        serviceBankSubmission.Update_OUTDSK_IBG_D(paramUpdate, paramUpdateWhere, accessToken);

                        paramUpdate = new Dictionary<string, object>() { { "VALUE", (chkIDCheck.Checked)?"Y":"N" } };
                        paramUpdateWhere = new Dictionary<string, object>
                        {
                            { "CODE", "UOB" },
                            { "FIELDTYPE", "D19" }
                        };
                        serviceBankSubmission.Update_OUTDSK_IBG_D(paramUpdate, paramUpdateWhere, accessToken);
                        break;
                    // UOB_UIEI builds almost the same request as UOB, with "ED3Text" instead of
                    // "ED2Text" and a UIEI file name. It saves its values under the UOB code, so
                    // both formats share one set of stored defaults.
                    case "UOB_UIEI":
                        param.Add("GenerateType", "IBG");
                        param.Add("chkSendForTesting", chkSendForTesting.Checked);
                        param.Add("txtClientCode", txtText2.Text.ToUpper());
                        param.Add("FileCreatingTime", hdHHMMSS.Value);
                        param.Add("FileCreatingDate", DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")));
                        param.Add("TextPAR", txtText1.Text.Trim().ToUpper());
                        param.Add("FileName", "UIEI" + DateTime.Now.Day.ToString().PadLeft(2, '0') + DateTime.Now.Month.ToString().PadLeft(2, '0') + txtText6.Text.ToString());
                        param.Add("ED3Text", txtText3.Text.Trim().ToUpper());
                        param.Add("ED4Text", txtText4.Text.Trim().ToUpper());
                        param.Add("ED5Text", txtText5.Text.Trim().ToUpper());
                        param.Add("YMD2", DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")));
                        param.Add("DateYMD3", DateTime.Parse(txtDate1.Text));
                        param.Add("IDCheck", (chkIDCheck.Checked) ? "Y" : "N");
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());

                        paramUpdate = new Dictionary<string, object>() { { "VALUE", txtText1.Text.Trim().ToUpper() } };
                        paramUpdateWhere = new Dictionary<string, object>
                        {
                            { "CODE", "UOB" },
                            { "FIELDTYPE", "A14" }
                        };
                        serviceBankSubmission.Update_OUTDSK_IBG_D(paramUpdate, paramUpdateWhere, accessToken);

                        paramUpdate = new Dictionary<string, object>() { { "VALUE", txtText2.Text.Trim().ToUpper() } };
                        paramUpdateWhere = new Dictionary<string, object>
                        {
                            { "CODE", "UOB" },
                            { "FIELDTYPE", "A16" }
                        };
                        serviceBankSubmission.Update_OUTDSK_IBG_D(paramUpdate, paramUpdateWhere, accessToken);

                        paramUpdate = new Dictionary<string, object>() { { "VALUE", txtText3.Text.Trim().ToUpper() } };
                        paramUpdateWhere = new Dictionary<string, object>
                        {
                            { "CODE", "UOB" },
                            { "FIELDTYPE", "H15" }
                        };
                        serviceBankSubmission.Update_OUTDSK_IBG_D(paramUpdate, paramUpdateWhere, accessToken);

                        paramUpdate = new Dictionary<string, object>() { { "VALUE", txtText4.Text.Trim().ToUpper() } };
                        paramUpdateWhere = new Dictionary<string, object>
                        {
                            { "CODE", "UOB" },
                            { "FIELDTYPE", "H12" }
                        };
                        serviceBankSubmission.Update_OUTDSK_IBG_D(paramUpdate, paramUpdateWhere, accessToken);

                        paramUpdate = new Dictionary<string, object>() { { "VALUE", (chkIDCheck.Checked) ? "Y" : "N" } };
                        paramUpdateWhere = new Dictionary<string, object>
                        {
                            { "CODE", "UOB" },
                            { "FIELDTYPE", "D19" }
                        };
                        serviceBankSubmission.Update_OUTDSK_IBG_D(paramUpdate, paramUpdateWhere, accessToken);
                        break;
                    // MBBMAS takes its client code and reference from the alternate boxes
                    // txtText1a and txtText2a, and sends an empty "TextPAR".
                    case "MBBMAS":
                        param.Add("GenerateType", "IBG");
                        param.Add("TextPAR", "");
                        param.Add("txtClientCode", txtText1a.Text.Trim().ToUpper());
                        param.Add("ED2Text", txtText2a.Text.Trim().ToUpper());
                        // ToString with no format gives the culture's default date-and-time text,
                        // unlike the yyyyMMdd strings in other cases.
                        param.Add("DateYMD3", DateTime.Parse(txtDate1.Text).ToString());
                        param.Add("YMD2", DateTime.Parse(txtDate2.Text).ToString());
                        param.Add("chkSendForTesting", chkSendForTesting.Checked);
                        param.Add("CompanyName", ddlCompany.SelectedItem.Text);
                        param.Add("Period", LoginSession.Period);
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        break;
                    // PBECPWN and PBBI share one request. The company code comes from the session,
                    // not from the dropdown, while the company name comes from the dropdown's
                    // text.
                    case "PBECPWN":
                    case "PBBI":
                        param.Add("GenerateType", "IBG");
                        param.Add("ED2Text", txtText2.Text.Trim().ToUpper());
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        param.Add("YMD1", DateTime.Parse(txtDate1.Text).ToString());
                        param.Add("ED4Text", txtText4.Text.Trim().ToUpper());
                        param.Add("YMD2", DateTime.Parse(txtDate2.Text).ToString());
                        param.Add("CompanyCode", EPayrollSession.sCompanyCode);
                        param.Add("CompanyName", ddlCompany.SelectedItem.Text);
                        param.Add("Period", LoginSession.Period);
                        param.Add("IDCheck", (chkIDCheck.Checked) ? "Y" : "N");
                        break;
                    // PBECPBP looks up the company name instead of taking the dropdown text.
                    case "PBECPBP":
                        param.Add("GenerateType", "IBG");
                        param.Add("YMD1", DateTime.Parse(txtDate1.Text).ToString());
                        param.Add("SerialNo", txtText3.Text.Trim().ToUpper());
                        param.Add("PaymentDescription", txtText4.Text.Trim().ToUpper());
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        param.Add("CompanyCode", EPayrollSession.sCompanyCode);
                        param.Add("PaymentNotification", ddlPaymentNotification.SelectedItem.Value);

                        CompanyService.ICompanyBAL serviceCompany = new CompanyService.CompanyBALClient();
                        // The same dictionary is passed as the lookup filter, so it already holds
                        // "CompanyCode" from the session at this point.
                        List<CompaniesEntity> objCompany = serviceCompany.GetByCompanyCode(accessToken, param);

                        // No match leaves "CompanyName" as an empty string rather than missing.
                        if (objCompany.Count > 0)
                        {
                            param.Add("CompanyName", objCompany[0].CompanyName);
                        }
                        else
                        {
                            param.Add("CompanyName", String.Empty);
                        }

                        param.Add("Period", LoginSession.Period);
                        break;
                    // SMBC is the only case here that sends the company account without
                    // upper-casing.
                    case "SMBC":
                        param.Add("GenerateType", "IBG");
                        param.Add("ED3Text", txtText3.Text.Trim().ToUpper());
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim());
                        param.Add("YMD1", DateTime.Parse(txtDate1.Text).ToString());
                        param.Add("CompanyCode", EPayrollSession.sCompanyCode);
                        param.Add("Period", LoginSession.Period);
                        param.Add("IDCheck", (chkIDCheck.Checked) ? "Y" : "N");
                        break;
                    // RHBSMART needs only the account. Its output is later turned into a worksheet
                    // by CreateExcel.
                    case "RHBSMART":
                        param.Add("GenerateType", "IBG");
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        break;
                    case "HSBC":
                        param.Add("GenerateType", "IBG");
                        param.Add("txtClientCode", txtText1.Text.Trim().ToUpper());
                        param.Add("ED2Text", txtText2.Text.Trim().ToUpper());
                        param.Add("YMD1", txtDate1.Text.Trim());
                        // "YMD4" is the server's current date and time as culture text, while
                        // "YMD1" passes the date box text unparsed.
                        param.Add("YMD4", DateTime.Now.ToString());
                        param.Add("ED4Text", txtText3.Text.Trim().ToUpper());
                        param.Add("ED5Text", txtText4.Text.Trim().ToUpper());
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        break;
                    case "SCB_NIC":
                        param.Add("GenerateType", "IBG");
                        param.Add("DateYMD3", txtDate1.Text.Trim());
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        break;
                    case "SCB_PAY":
                        param.Add("GenerateType", "IBG");
                        param.Add("DateYMD3", txtDate1.Text.Trim());
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        break;
                    // CIMB_PNE saves txtText1 and txtText2 as its own stored H11 and H12 values,
                    // separate from the MBBRC ones.
                    case "CIMB_PNE":
                        param.Add("GenerateType", "IBG");
                        param.Add("YMD1", txtDate1.Text.Trim());
                        param.Add("TextPAR", txtText1.Text.Trim().ToUpper());
                        param.Add("txtClientCode", txtText2.Text.Trim().ToUpper());
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());

                        paramUpdate = new Dictionary<string, object>() { { "VALUE", txtText1.Text.Trim().ToUpper() } };
                        paramUpdateWhere = new Dictionary<string, object>
                        {
                            { "CODE", "CIMB_PNE" },
                            { "FIELDTYPE", "H11" }
                        };
                        serviceBankSubmission.Update_OUTDSK_IBG_D(paramUpdate, paramUpdateWhere, accessToken);

                        paramUpdate = new Dictionary<string, object>() { { "VALUE", txtText2.Text.Trim().ToUpper() } };
                        paramUpdateWhere = new Dictionary<string, object>
                        {
                            { "CODE", "CIMB_PNE" },
                            { "FIELDTYPE", "H12" }
                        };
                        serviceBankSubmission.Update_OUTDSK_IBG_D(paramUpdate, paramUpdateWhere, accessToken);
                        break;
                    // RHBB takes its corporate id and name from their dedicated boxes. Its output
                    // is later sent as a CSV named from txtDate3 and the batch id.
                    case "RHBB":
                        param.Add("GenerateType", "IBG");
                        param.Add("ED2Text", txtCorporateId.Text.Trim().ToUpper());
                        param.Add("ED3Text", txtCorporateName.Text.Trim().ToUpper());
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        param.Add("YMD1", txtDate1.Text.Trim());
                        param.Add("ED5Text", txtText3.Text.Trim());
                        param.Add("CompanyCode", EPayrollSession.sCompanyCode);
                        param.Add("IDCheck", (chkIDCheck.Checked) ? "Y" : "N");
                        break;
                    // DEUCSV67 sends the "IDCheck" value from chkIDValid. DEUCSV8 and DEUCSV8VAL
                    // send no ID check.
                    case "DEUCSV67":
                        param.Add("GenerateType", "IBG");
                        param.Add("YMD1", txtDate1.Text.Trim());
                        param.Add("ED2Text", txtText3.Text.Trim().ToUpper());
                        param.Add("IDCheck", (chkIDValid.Checked) ? "Y" : "N");
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        break;
                    case "DEUCSV8":
                        param.Add("GenerateType", "IBG");
                        param.Add("YMD1", txtDate1.Text.Trim());
                        param.Add("ED2Text", txtText3.Text.Trim().ToUpper());
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        break;
                    case "DEUCSV8VAL":
                        param.Add("GenerateType", "IBG");
                        param.Add("YMD1", txtDate1.Text.Trim());
                        param.Add("ED2Text", txtText3.Text.Trim().ToUpper());
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        break;
                    case "AMB_NPS":
                        param.Add("GenerateType", "IBG");
                        param.Add("YMD3", DateTime.Parse(txtDate1.Text).ToString("yyyyMMdd"));
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        break;
                    // ALLIANBZ sends txtText3 as the payment reference and the selected
                    // notification code, "N" by default.
                    case "ALLIANBZ":
                        param.Add("GenerateType", "IBG");
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        param.Add("PaymentReference", txtText3.Text.Trim().ToUpper());
                        param.Add("PaymentNotification", ddlPaymentNotification.SelectedItem.Value);
                        break;
                    // BOAE also needs "LoginPeriod", added above, because its download name embeds
                    // that value.
                    case "BOAE":
                        param.Add("GenerateType", "IBG");
                        param.Add("tpIndicator", ddlTestProdIndicator.SelectedItem.Value);
                        param.Add("YMD1", txtDate1.Text.Trim());
                        param.Add("YMD2", txtDate2.Text.Trim());
                        param.Add("CompanyID", txtText1.Text.Trim().ToUpper());
                        param.Add("ED2Text", txtText2.Text.Trim().ToUpper());
                        param.Add("CompanyName", ddlCompany.SelectedItem.Text);
                        param.Add("CompanyCode", EPayrollSession.sCompanyCode);
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());

                        break;
                    // JPMORGAN_TXT sends the file creation time from hdHHMMSS, so the value
                    // reflects when this request's Page_Load ran.
                    case "JPMORGAN_TXT":
                        param.Add("GenerateType", "IBG");
                        param.Add("YMD1", txtDate1.Text.Trim());
                        param.Add("YMD2", txtDate2.Text.Trim());
                        param.Add("ClientIdentifier", txtText1.Text.Trim());
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        param.Add("FileCreatingTime", hdHHMMSS.Value);
                        break;
                    // CITIBANK and CITIBNK2 build identical requests and share the name
                    // "CITIBANK_PLP.txt". "IndicatorCheck" is sent as a boolean while "IDCheck" is
                    // "Y"/"N".
                    case "CITIBANK":
                        param.Add("GenerateType", "IBG");
                        param.Add("txtClientCode", txtText1.Text.Trim().ToUpper());
                        param.Add("YMD1", txtDate1.Text.Trim());
                        param.Add("IDCheck", (chkIDValid.Checked) ? "Y" : "N");
                        param.Add("IndicatorCheck", chkINDICATORCheck.Checked);
                        param.Add("txtSubIdentifier", txtText2.Text.Trim().ToUpper());
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        break;
                    case "CITIBNK2":
                        param.Add("GenerateType", "IBG");
                        param.Add("txtClientCode", txtText1.Text.Trim().ToUpper());
                        param.Add("YMD1", txtDate1.Text.Trim());
                        param.Add("IDCheck", (chkIDValid.Checked) ? "Y" : "N");
                        param.Add("IndicatorCheck", chkINDICATORCheck.Checked);
                        param.Add("txtSubIdentifier", txtText2.Text.Trim().ToUpper());
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        break;
                    // BOT sends the payment description in upper case. Its download name embeds
                    // the upper-cased account and a timestamp.
                    case "BOT":
                        param.Add("GenerateType", "IBG");
                        param.Add("YMD3", txtDate1.Text.Trim());
                        param.Add("txtPaymentDescription", txtText1.Text.Trim().ToUpper());
                        param.Add("CompanyName", ddlCompany.SelectedItem.Text);
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        param.Add("CompanyCode", EPayrollSession.sCompanyCode);
                        break;
                    // AFFINMAX takes its client code from txtClientBatchId, the box that
                    // PopulateData may have pre-filled.
                    case "AFFINMAX":
                        param.Add("GenerateType", "IBG");
                        param.Add("ValueDate", txtDate1.Text.Trim());
                        param.Add("CorporatedID", txtText1.Text.Trim().ToUpper());
                        param.Add("txtClientCode", txtClientBatchId.Text.Trim().ToUpper());
                        param.Add("RecipientReference", txtText3.Text.Trim().ToUpper());
                        param.Add("IDCheck", (chkIDValid.Checked) ? "Y" : "N");
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        break;
                    // HSBCHUB sends txtText3 as the payment set number and txtText2 as the client
                    // code.
                    case "HSBCHUB":
                        param.Add("GenerateType", "IBG");
                        param.Add("ValueDate", txtDate1.Text.Trim());
                        param.Add("txtClientCode", txtText2.Text.Trim().ToUpper());
                        param.Add("PaymentSetNo", txtText3.Text.Trim().ToUpper());
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        break;
                }

                // Every "EMPLOYEE." in the filter text becomes "EMP." before generation. LoadData
                // applies the same rewrite for the template formats.
                param["Query"] = param["Query"].ToString().Replace("EMPLOYEE.", "EMP.");

                sb = serviceBankSubmission.Generate(param, null, accessToken);

                // The emptiness test ignores line breaks and surrounding spaces, so output made
                // only of blank lines skips the error check and is still downloaded.
                string txt = sb.ToString().Replace(Environment.NewLine, string.Empty).Trim();
                if (!String.IsNullOrEmpty(txt))
                {
                    // A service error comes back in the text itself, as "error" plus a message.
                    // For example, "errorNo bank account" shows "No bank account" in labErr and
                    // stops the method with no download.
                    if (sb.ToString().Substring(0, 5) == "error")
                    {
                        this.labErr.Text = sb.ToString().Substring(5, sb.ToString().Length - 5);
                        return;
                    }
                }
            }

                        
            // Only the download pass reaches here. With a non-empty marker the method ends after
            // generation, which is what lets the dialog path run without sending a file.
            if (sMarker == "")
            {
                // These formats return comma-separated lines. CreateExcel turns them into an .xls
                // worksheet and writes the response itself.
                if (ddlBank.SelectedValue == "RHBSMART" || ddlBank.SelectedValue == "RHBREFLEX")
                {
                    CreateExcel(sb, param);
                }
                else if (ddlBank.SelectedValue == "RHBB")
                {
                    // The text is also loaded into a one-sheet workbook and its first nine columns
                    // are autofitted. The response below sends the raw text as CSV.
                    FlexCel.XlsAdapter.XlsFile objExcel = new FlexCel.XlsAdapter.XlsFile(1, true);

                    Lorrerex.eSolution.ePayroll.BAL.ExcelBAL objExcelBAL = new Lorrerex.eSolution.ePayroll.BAL.ExcelBAL();
                    objExcelBAL.ConvertCsvToXls(sb, ref objExcel);

                    objExcel.AutofitCol(1, 9, false, (float)1);

                    // The corporate id part, with its trailing underscore, is included only when
                    // the box is not empty.
                    string cname = string.Empty;
                    string fname = string.Empty;
                    
                    if(!String.IsNullOrEmpty(txtCorporateId.Text.ToString()))
                    {
                        cname = txtCorporateId.Text.ToString().Trim() + "_";
                    }

                    // Example: id "C01", txtDate3 15/08/2024 and batch "B7" give
                    // "PAYROLL_C01_15082024_B7". With no id it gives "PAYROLL_15082024_B7".
                    // DateTime.Parse throws on an unreadable date.
                    fname = "PAYROLL_" + cname + DateTime.Parse(txtDate3.Text).ToString("ddMMyyyy") + "_" + txtClientBatchId.Text.ToString().Trim();
                    using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                    {
                        // StreamWriter on a stream writes UTF-8 without a byte order mark.
                        // WriteLine adds one trailing line break after the service text.
                        System.IO.TextWriter writer = new System.IO.StreamWriter(stream);
                        writer.WriteLine(sb.ToString());
                        writer.Flush();

                        Response.Clear();
                        Response.AppendCookie(new System.Web.HttpCookie("fileDownloadToken", TokenValue.Value));
                        // ".CSV" is appended here, since fname has no extension.
                        Response.AddHeader("Content-Disposition", "attachment; filename=" + fname + ".CSV");
                        Response.AddHeader("Content-Length", stream.Length.ToString());
                        Response.ContentEncoding = Encoding.UTF8;
                        Response.ContentType = "text/csv";
                        Response.BinaryWrite(stream.ToArray());
                        Response.Flush();
                        Response.End();
                    }
                }
                else
                {
                    // Default download for all remaining formats, including OCBC. The generated
                    // text is sent as plain text under the name from GetGeneratedFileName.
                    using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                    {
                        using (System.IO.StreamWriter writer = new System.IO.StreamWriter(stream))
                        {
                            writer.Write(sb.ToString());
                            writer.Flush();
                            // Flush must come before reading the length, or the buffered text
                            // would be missing from Content-Length and from the bytes sent.
                            stream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + GetGeneratedFileName(param));
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "text/plain";
                            Response.BinaryWrite(stream.ToArray());
                            Response.AppendCookie(new System.Web.HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            Response.End();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts comma-separated output into an .xls workbook and streams it as the response. It
        /// splits only on '\n' and ',', so a comma inside a value starts a new cell.
        /// </summary>
        private ExcelFile CreateExcel(StringBuilder sb, Dictionary<string, object> param)
        {
            int intSheetRow = 0;
            FlexCel.XlsAdapter.XlsFile objExcel = new FlexCel.XlsAdapter.XlsFile(1, true);

            foreach (string sheetdata in sb.ToString().Split(new char[] { '\n' }))
            {
                // Empty lines and lines holding only a carriage return are skipped, so they take
                // no row numbers. Rows stay numbered from 1 with no gaps.
                if (String.IsNullOrEmpty(sheetdata) || sheetdata == "\r")
                {
                    continue;
                }

                intSheetRow++;

                // Other lines keep any trailing "\r", which stays in the last cell's text.
                string[] data = sheetdata.Split(new char[] { ',' });
                int intSheetCol = 0;

                foreach (string colvalue in data)
                {


                    intSheetCol++;

                    // Only the third column is stored as a number. For "JOHN,1234567,1500.50,REF"
                    // it stores 1500.5 in column 3. Text that does not parse stores 0, and the
                    // other columns stay as text.
                    if (intSheetCol == 3)
                    {
                        double amt = 0;

                        double.TryParse(colvalue, out amt);
                        objExcel.SetCellValue(intSheetRow, intSheetCol, amt);
                    }
                    else
                    {
                        objExcel.SetCellValue(intSheetRow, intSheetCol, colvalue);
                    }
                    
                }
            }

            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                objExcel.SheetName = "Smart Payroll";
                // Autofits row heights across the workbook before saving in the older binary .xls
                // format, matching the ".xls" name for RHBSMART.
                objExcel.AutofitRowsOnWorkbook(true, true, (float)Convert.ToDouble("1"));
                objExcel.Save(stream, FlexCel.Core.TFileFormats.Xls);
                stream.Position = 0;
                Response.Clear();
                Response.AppendCookie(new System.Web.HttpCookie("fileDownloadToken", TokenValue.Value));
                Response.AddHeader("Content-Disposition", "attachment; filename=" + GetGeneratedFileName(param));
                Response.AddHeader("Content-Length", stream.Length.ToString());
                Response.ContentEncoding = Encoding.UTF8;
                Response.ContentType = "application/ms-excel";
                Response.BinaryWrite(stream.ToArray());
                Response.Flush();
                Response.End();
            }

            // The workbook has already been written to the response, and GenerateData ignores the
            // return value.
            return null;
        }

        /// <summary>
        /// Opens the format's template, fills it from LoadData's data set with FlexCel's report
        /// engine, and returns the filled workbook for the caller to save. It relies on
        /// GetGenerateFilename returning a path, which holds only for HLBBCF, ICBC, AAB and
        /// RHBREFLEX.
        /// </summary>
        private ExcelFile CreateBankSubmission(Dictionary<string, object> param)
        {
            FlexCel.XlsAdapter.XlsFile objExcel = new FlexCel.XlsAdapter.XlsFile(true);

            string strTemplate = GetGenerateFilename(param);

            using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
            {
                // Data is fetched before the template is opened. LoadData also rewrites
                // param["Query"] in the caller's dictionary.
                DataSet ds = LoadData(param);
                // The template path is relative, so Server.MapPath resolves it against the current
                // request's folder, under a Templates subfolder.
                objExcel.Open(Server.MapPath(strTemplate));
                // AddTable with a DataSet registers every table in it, by name, for the template's
                // report tags.
                fr.AddTable(ds);
                fr.Run(objExcel);
                // The returned workbook stays usable after the report object is disposed, because
                // only FlexCelReport is inside the using.
                return objExcel;
            }
        }

        /// <summary>
        /// Chooses the report service call by format: AAB and RHBREFLEX have their own calls, and
        /// every other code uses GetConnectFirstBankSubmission. The result is returned as received.
        /// </summary>
        private DataSet LoadData(Dictionary<string, object> param)
        {
            ReportBALClient serviceReport = new ReportBALClient();
            AccessTokenDB accessToken = GetAccessTokenDB();

            DataSet ds = new DataSet();

            // The filter rewrite changes the shared dictionary, so the caller's param holds the
            // rewritten query afterwards.
            param["Query"] = param["Query"].ToString().Replace("EMPLOYEE.", "EMP.");

            if (param["CODE"].ToString() == "AAB")
            {
                ds = serviceReport.GetAABBankSubmission(param, accessToken);
            }
            else if(param["CODE"].ToString() == "RHBREFLEX")
            {
                ds = serviceReport.GetRHBReflexBankSubmission(param, accessToken);
            }
            else
            {
                ds = serviceReport.GetConnectFirstBankSubmission(param, accessToken);
            }


            return ds;
        }
        
        /// <summary>
        /// Maps a template format code to its Excel template path. The code is trimmed before
        /// matching.
        /// </summary>
        private string GetGenerateFilename(Dictionary<string, object> param)
        {
            string path = String.Empty;

            switch (param["CODE"].ToString().Trim())
            {
                case "HLBBCF":
                    path = "Templates/CMS_Bulk_Normal_Template.xlsx";
                    break;
                case "ICBC":
                    path = "Templates/ICBC_IBG_Template.xlsx";
                    break;
                case "AAB":
                    path = "Templates/AAB_IBG.xlsx";
                    break;
                case "RHBREFLEX":
                    path = "Templates/RHBREFLEX.xlsx";
                    break;
                // Any other code returns an empty string, which CreateBankSubmission cannot open
                // as a template.
                default:
                    path = "";
                    break;
            }

            return path;
        }

        /// <summary>
        /// Static page method, callable from client script without a postback. It returns the
        /// stored header values for one bank code as a JSON array.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string GetDefaultValue(Dictionary<string, object> param)
        {
            System.Data.DataTable dt = new DataTable();
            // A static method cannot call the page's instance helpers, so the token is assembled
            // here from session values.
            AccessToken accessToken = new AccessToken();

            accessToken.SqlServer = EPayrollSession.SqlServerName;
            accessToken.CompanyKey = LoginSession.Company;
            accessToken.User.UserID = EPayrollSession.Empno;
            accessToken.IsEncrypt = EPayrollSession.IsEncrypt;
            accessToken.Country = EPayrollSession.Country;

            BankSubmissionService.IBankSubmissionBAL service = new BankSubmissionService.BankSubmissionBALClient();

            // Only "CODE" is kept from the incoming dictionary, so any other keys sent by the
            // client are dropped. A request without "CODE" throws KeyNotFoundException.
            param = new Dictionary<string, object>
            {
                { "CODE", param["CODE"].ToString() }
            };

            DataSet input = service.Get_OUTDSK_IBG_D(param, accessToken);

            List<string> listOfValues = new List<string>();

            // Only the first table is serialised. A null data set or one with no tables returns an
            // empty string rather than JSON.
            if (input != null && input.Tables.Count > 0)
            {
                dt = input.Tables[0];

                return ToJson(dt);
            }
            else return "";
        }

        /// <summary>
        /// Turns each row into a dictionary of column name to value, then serialises the list. A
        /// table with columns CODE, FIELDTYPE and VALUE becomes
        /// [{"CODE":...,"FIELDTYPE":...,"VALUE":...}], and a table with no rows gives "[]".
        /// </summary>
        protected static string ToJson(System.Data.DataTable dt)
        {
            
            System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();

            foreach (DataRow dr in dt.Rows)
            {
                Dictionary<string, object> row = new Dictionary<string, object>();
                foreach (DataColumn col in dt.Columns)
                {
                    row.Add(col.ColumnName, dr[col]);
                }
                rows.Add(row);
            }

            // JavaScriptSerializer enforces a maximum output length, so a very large table can
            // fail to serialise.
            return serializer.Serialize(rows);
        }
    }
}
