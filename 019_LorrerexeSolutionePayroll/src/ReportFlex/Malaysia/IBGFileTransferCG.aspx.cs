/*
 * Builds payroll bank submission files in the format of the bank chosen in ddlBank and sends each
 * one to the browser as a download. Page_Load fills the company, employer bank, bank format,
 * notification, test/production and cycle lists on the first load only, and it refreshes the day
 * and time hidden fields on every request. GenerateData puts the session filters, the shared
 * selections and the bank-specific inputs into one parameter dictionary. Most formats get their
 * text from a report or bank-submission service, while four formats fill an Excel template through
 * FlexCel. GetGeneratedFileName names the download from that same dictionary, and the static
 * GetDefaultValue returns stored per-bank field values as JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using System.Text;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Core;
using System.IO;
using Lorrerex.eSolution.ePayroll;
using System.Data.OleDb;
using System.Web.Services;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using System.Transactions;
using Lorrerex.eSolution.ePayroll.BankService;
using System.Text.RegularExpressions;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.BankSubmissionService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Controls;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class IBGFileTransferCG : EPayrollBasePage
    {
        /// <summary>
        /// Set to 1 by btnGenerate_Click when employees matched by EmprBankCodeCount are found. A
        /// new page object is created for each request, so the value outlives the request only
        /// through hdnDialog.
        /// </summary>
        public int ShowDialog
        {
            get { return _ShowDialog; }
            set { _ShowDialog = value; }
        }

        /// <summary>
        /// Comma-separated cycle setting read from the "claim_giro" ePayroll setup parameter, for
        /// example "E,M" or "weekly". ddlCycle_DataBind turns it into dropdown items.
        /// </summary>
        private string ShowCycle = string.Empty;
        private int _ShowDialog = 0;

        /// <summary>
        /// Runs on every request. The setup parameter is reloaded each time so that ShowCycle is
        /// filled before ddlCycle_DataBind needs it, and the hidden day and time fields are
        /// rewritten even on postbacks.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Core.BaseAdapter ad = new Core.BaseAdapter();
            // This must come before the !IsPostBack block, because ddlCycle_DataBind reads
            // ShowCycle and a field set on an earlier request does not survive to this page
            // instance.
            ShowCycle = ad.LoadSetupParamDesc("claim_giro", "ePayroll");


            if (!IsPostBack)
            {
                // The binding order matters: ddlEmployerBank_DataBind reads
                // ddlCompany.SelectedValue, so the company list must be bound first.
                // ddlEmployerBank_DataBind also calls PopulateData, which prefills the corporate
                // id and client batch id boxes.
                ddlCompany_DataBind();
                ddlEmployerBank_DataBind();
                ddlBank_DataBind();
                ddlPaymentNotification_DataBind();
                ddlTestProductionIndicator_DataBind();
                ddlCycle_DataBind();
                // All three date boxes start at today in dd/MM/yyyy form. Later code reads them
                // back with DateTime.Parse or Convert.ToDateTime, which use the server culture, so
                // that culture has to read this day/month order.
                txtDate1.Text = DateTime.Now.ToString("dd/MM/yyyy");
                txtDate2.Text = DateTime.Now.ToString("dd/MM/yyyy");
                txtDate3.Text = DateTime.Now.ToString("dd/MM/yyyy");
            }
            // Overwrites any value posted back, so every name built from hdnDay uses the server's
            // current day padded to two digits, for example 7 becomes "07".
            hdnDay.Value = DateTime.Now.Day.ToString().PadLeft(2, '0');
            // Time of this request as six digits, for example 09:05:03 gives "090503". UOB,
            // UOB_UIEI and JPMORGAN_TXT send it as FileCreatingTime.
            hdHHMMSS.Value = DateTime.Now.ToString("HHmmss");
        }
        /// <summary>
        /// Counts matching records first and then always runs GenerateData. When the count is
        /// positive it passes "1", so the file is built but the text and CSV download step is
        /// skipped, and it raises the dialog flag for the page.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            AccessTokenDB ACCESSTOKEN = GetAccessTokenDB();
            StringBuilder newBuilder = new StringBuilder();
            Dictionary<string, object> param = new Dictionary<string, object>();

            AccessToken ACCESSTOKENS = GetAccessToken();
            EmployerBankSetup dom = new EmployerBankSetup();
            List<EmployerBankSetup> lD = new List<EmployerBankSetup>();
            BankService.BankBALClient adp = new BankService.BankBALClient();

            dom.COUNTRY = EPayrollSession.Country;

            // When the session company is "ALL", the literal "ALL" is used instead of the dropdown
            // value, the same rule ddlEmployerBank_DataBind follows.
            if (EPayrollSession.sCompanyCode == "ALL")
            {
                dom.COMPANYCODE = "ALL";
            }
            else
            {
                dom.COMPANYCODE = ddlCompany.SelectedValue;
            }
            ReportService.IReportBAL js = new ReportService.ReportBALClient();
            Dictionary<string, object> parm = new Dictionary<string, object>();
            parm.Add("Period", LoginSession.Period);
            // The filter is the session query followed by the user query and the wage-hiding
            // clause. GenerateData builds the same string for its "Query" parameter.
            parm.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
            // The service returns an object. Convert.ToInt32 turns a null result into 0, which
            // takes the no-dialog path.
            object count = js.EmprBankCodeCount(parm, ACCESSTOKEN);

            if (Convert.ToInt32(count) > 0)
            {
                // hdnDialog carries the flag to the page, because ShowDialog itself is lost when
                // the request ends.
                ShowDialog = 1;
                hdnDialog.Value = ShowDialog.ToString();
                // With marker "1" the text and CSV formats stop before streaming. The HLBBCF,
                // ICBC, AAB and RHBREFLEX branches still stream their Excel file, because those
                // branches do not check the marker.
                GenerateData("1");
            }
            else
            {
                // Marker "" runs the whole path, including the download at the end of
                // GenerateData.
                GenerateData("");
            }
        }

        /// <summary>
        /// Calls GenerateData with an empty marker, so the file is produced and streamed whatever
        /// the record count.
        /// </summary>
        protected void btnAutoPromtYes_Click(object sender, EventArgs e)
        {
            GenerateData("");
        }

        /// <summary>
        /// Same as btnAutoPromtYes_Click: a full generation with the download.
        /// </summary>
        protected void btnConfirmation_Click(object sender, EventArgs e)
        {
            GenerateData("");
        }

        /// <summary>
        /// Maps the "CODE" entry of the parameter dictionary to a download file name. Some names
        /// are fixed, and others are built from page inputs, the login period or the current time.
        /// Any code not listed falls through to "IBGFileTransfer.txt". The dictionary must hold
        /// "CODE", and BOAE and JPMORGAN_TXT also need "LoginPeriod", which only the Excel and
        /// default branches of GenerateData add.
        /// </summary>
        private string GetGeneratedFileName(Dictionary<string, object> param)
        {
            if (param["CODE"].ToString() == "MAYBANK")
            {
                return "IBGFileTransfer_MAYBANK.txt";
            }
            else if (param["CODE"].ToString() == "OCBC_ID")
            {
                // OCBC_ID and OCBC both use the text typed in txtText1, trimmed but kept in its
                // original case. GenerateData sends the same text uppercased as "FileName".
                return txtText1.Text.Trim();
            }
            else if (param["CODE"].ToString() == "UOB")
            {
                // UOB name is "UIBI" + two-digit day + two-digit month + "01.txt". For example,
                // day "05" and month "11" give "UIBI051101.txt", matching the FileName parameter.
                return "UIBI" + hdnDay.Value + LoginSession.Month.PadLeft(2, '0') + "01.txt";
            }
            else if (param["CODE"].ToString() == "PBBI" || param["CODE"].ToString() == "PBECPWN")
            {
                int sno = 0;
                int.TryParse(txtText2.Text, out sno);
                // For example, if txtText1 is "ABC", hdnDay is "07" and txtText2 is "5", the name
                // is "ABCPBB07" followed by the current MM and yy and then "05.bif". The "0#"
                // format pads to at least two digits, so 123 stays "123", and text that does not
                // parse gives "00".
                return txtText1.Text.Trim() + "PBB" + hdnDay.Value + DateTime.Now.ToString("MM") + DateTime.Now.ToString("yy") + sno.ToString("0#") + ".bif";
            }
            else if (param["CODE"].ToString() == "PBECPBP")
            {
                // Removes every non-digit from the company account, so "AB-12-34" becomes "1234".
                Regex regex = new Regex("[^0-9]");
                int sno = 0;
                int.TryParse(txtText3.Text, out sno);
                // Convert.ToDateTime parses with the current culture, so the box must hold a date
                // that the culture reads, such as the dd/MM/yyyy default.
                DateTime dt = Convert.ToDateTime(txtDate1.Text.Trim());
                string strCompanyAccNo = regex.Replace(txtCompanyAccountNumber.Value.Trim(), "");
                // Only the first ten digits are kept. A 13-digit account keeps its leading ten.
                if (strCompanyAccNo.Length > 10)
                {
                    strCompanyAccNo = strCompanyAccNo.Substring(0, 10);
                }

                // The name is the account digits, then "PR", then the two-digit day and month,
                // then the last two characters of the year, then a serial of at least two digits,
                // then ".txt". Serial text "3" becomes "03".
                return strCompanyAccNo + "PR" + dt.Day.ToString("0#") + dt.Month.ToString("0#") + dt.Year.ToString().Substring(dt.Year.ToString().Length - 2) + sno.ToString("0#") + ".txt";
            }
            else if (param["CODE"].ToString() == "SMBC")
            {
                // Uses hdnDay for the day but reads the month and two-digit year from the clock
                // directly.
                return "SMBC" + hdnDay.Value + DateTime.Now.ToString("MM") + DateTime.Now.ToString("yy") + ".txt";
            }
            else if(param["CODE"].ToString() == "RHBSMART")
            {
                // If txtDate1 does not parse, TryParse leaves DateTime.MinValue, and the name then
                // carries "01010001" as its date part.
                DateTime dtFile; 
                DateTime.TryParse(txtDate1.Text, out dtFile); 
                // The name has the form spay_<corporate id>_<ddMMyyyy>_<client batch id>.xls.
                // PopulateData prefills the two ids from stored MBBRC values when the employer
                // bank list is bound.
                return "spay_" + txtCorporateId.Text.Trim() + "_" + dtFile.ToString("dd") + dtFile.ToString("MM") + dtFile.ToString("yyyy") + "_" + txtClientBatchId.Text.Trim() + ".xls";
            }
            else if(param["CODE"].ToString() == "RHBREFLEX")
            {
                DateTime dtFile;
                DateTime.TryParse(txtDate1.Text, out dtFile);
                // The name comes only from the login year and month as stored in the session, with
                // no padding added here.
                return "RHBReflex_" + LoginSession.Year + LoginSession.Month + ".xlsx";
            }
            else if (param["CODE"].ToString() == "HSBC")
            {
                return "HSBC - iFile.txt";
            }
            else if (param["CODE"].ToString() == "SCB_NIC")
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
            else if (param["CODE"].ToString() == "UOB_UIEI")
            {
                // UIEI plus the current day and month, each padded to two digits, plus the trimmed
                // txtText6 text.
                return "UIEI" + DateTime.Now.Day.ToString().PadLeft(2, '0') + DateTime.Now.Month.ToString().PadLeft(2, '0') + txtText6.Text.Trim() + ".txt";
            }
            else if (param["CODE"].ToString() == "DEUCSV67")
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
                // Substring(2) keeps the last two digits of a four-digit year.
                return "MBBRC_" + DateTime.Now.Day.ToString().PadLeft(2, '0') + DateTime.Now.Month.ToString().PadLeft(2, '0') + DateTime.Now.Year.ToString().Substring(2) + ".txt";
            }
            else if (param["CODE"].ToString() == "MBBMAS")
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
                // BOAE and JPMORGAN_TXT add the login period, which only the default branch of
                // GenerateData puts into the dictionary.
                return "EFDCSV_" + param["LoginPeriod"].ToString() + ".txt";
            }
            else if (param["CODE"].ToString() == "JPMORGAN_TXT")
            {
                return "JPMORGAN_ACCESS_" + param["LoginPeriod"].ToString() + ".txt";
            }
            else if (param["CODE"].ToString() == "BOT")
            {
                // This builds a yyyyMMddHHmmss stamp by padding each clock part, so 9:05:03
                // contributes "090503". Each part reads DateTime.Now separately.
                string yyyyMMddHHmmss = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0') + DateTime.Now.Day.ToString().PadLeft(2, '0') + DateTime.Now.Hour.ToString().PadLeft(2, '0') + DateTime.Now.Minute.ToString().PadLeft(2, '0') + DateTime.Now.Second.ToString().PadLeft(2, '0');
                // The trimmed, uppercased company account sits between "IBG" and the time stamp.
                return "IBG" + txtCompanyAccountNumber.Value.Trim().ToUpper() + "_" + yyyyMMddHHmmss + ".txt"; 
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
            else if (param["CODE"].ToString() == "OCBC")
            {
                return txtText1.Text.Trim();
            }
            else
            {
                // Reached by RHBB, but RHBB builds its own CSV name in GenerateData and never
                // calls this method.
                return "IBGFileTransfer.txt";
            }
        }

        /// <summary>
        /// When the session company is "ALL", the list holds every company from the statutory
        /// service, showing CompanyName with COMPANYCODE as the value. Otherwise it is bound to the
        /// single company matching the session company code.
        /// </summary>
        private void ddlCompany_DataBind()
        {
            AccessTokenDB ACCESSTOKEN = GetAccessTokenDB();
            if (EPayrollSession.sCompanyCode == "ALL")
            {
                IStatutoryBAL adp = new StatutoryBALClient();
                Dictionary<string, object> param = new Dictionary<string, object>();

                ddlCompany.DataTextField = "CompanyName";
                ddlCompany.DataValueField = "COMPANYCODE";
                ddlCompany.DataSource = adp.Statutory_Select_for_ddl(ACCESSTOKEN, param);
                ddlCompany.DataBind();
            }
            else
            {
                // No text or value field is set on this path, so whatever fields the markup
                // declares are used.
                CompanyService.ICompanyBAL com = new CompanyService.CompanyBALClient();
                Dictionary<string, object> param1 = new Dictionary<string, object>();
                param1.Add("CompanyCode", EPayrollSession.sCompanyCode);
                List<CompaniesEntity> newCom = com.GetByCompanyCode(ACCESSTOKEN, param1);
                ddlCompany.DataSource = newCom;
                ddlCompany.DataBind();
            }
        }

        /// <summary>
        /// Lists the employer bank accounts for the session country and the chosen company, or for
        /// all companies when the session company is "ALL". Each item's value is then rewritten to
        /// carry the bank code as well.
        /// </summary>
        private void ddlEmployerBank_DataBind()
        {
            AccessToken ACCESSTOKENS = GetAccessToken();
            EmployerBankSetup dom = new EmployerBankSetup();
            List<EmployerBankSetup> lD = new List<EmployerBankSetup>();
            BankBALClient adp = new BankBALClient();

            dom.COUNTRY = EPayrollSession.Country;

            if (EPayrollSession.sCompanyCode == "ALL")
            {
                dom.COMPANYCODE = "ALL";
            }
            else
            {
                dom.COMPANYCODE = ddlCompany.SelectedValue;
            }

            // Depends on ddlCompany already being bound, because a not-yet-bound list has no
            // SelectedValue to filter on.
            lD = adp.LoadDataForEmployerBank(dom, ACCESSTOKENS);

            ddlEmployerBank.DataTextField = "ER_BANK_CODE";
            ddlEmployerBank.DataValueField = "ACC_NO_BANK_ID";
            ddlEmployerBank.DataSource = lD;
            ddlEmployerBank.DataBind();

            // Each value becomes "<ACC_NO_BANK_ID>|<ER_BANK_CODE>". For example, id "17" with code
            // "MBB" becomes "17|MBB". GenerateData reads SelectedItem.Text, so the text stays the
            // bank code.
            foreach (ListItem item in ddlEmployerBank.Items)
            {
                item.Value = item.Value + "|" + item.Text;
            }
            // Runs after every rebind of the employer bank list, so the corporate id and batch id
            // boxes are refilled at the same time.
            PopulateData();
        }
        /// <summary>
        /// Fills the cycle list from ShowCycle. Tokens "M", "E" and "S" add Mid Month, End Month
        /// and Special Period in the order they appear, and any other token is ignored. Week 1 to
        /// Week 5 are added after them only when the first token is "weekly" in any letter case. An
        /// empty setting gives End Month, Mid Month and Special Period.
        /// </summary>
        private void ddlCycle_DataBind()
        {
            if (ShowCycle.Trim() != string.Empty)
            {
                string[] sCycle = ShowCycle.Split(',');
                // Tokens are trimmed before comparing, so "E, M" works the same as "E,M". For
                // "Weekly,M" this loop adds only Mid Month, and the check below then appends the
                // five weeks.
                for (int i = 0; i < sCycle.Count(); i++)
                {
                    if (sCycle[i].ToString().Trim() == "M") ddlCycle.Items.Add(new ListItem("Mid Month", "M"));
                    if (sCycle[i].ToString().Trim() == "E") ddlCycle.Items.Add(new ListItem("End Month", "E"));
                    if (sCycle[i].ToString().Trim() == "S") ddlCycle.Items.Add(new ListItem("Special Period", "S"));
                }
                // Only the first token is tested, so "M,weekly" gets no week items.
                if (sCycle[0].ToString().ToLower().Trim() == "weekly")
                {
                    ddlCycle.Items.Add(new ListItem("Week 1", "1"));
                    ddlCycle.Items.Add(new ListItem("Week 2", "2"));
                    ddlCycle.Items.Add(new ListItem("Week 3", "3"));
                    ddlCycle.Items.Add(new ListItem("Week 4", "4"));
                    ddlCycle.Items.Add(new ListItem("Week 5", "5"));
                }
            }
            else 
            {
                ddlCycle.Items.Add(new ListItem("End Month", "E"));
                ddlCycle.Items.Add(new ListItem("Mid Month", "M"));
                ddlCycle.Items.Add(new ListItem("Special Period", "S"));
            }
        }

        /// <summary>
        /// Reads the stored MBBRC field values H11 and H12 and puts them into the corporate id and
        /// client batch id boxes. The MBBRC case of GenerateData writes H11 from txtText1 and H12
        /// from txtText2.
        /// </summary>
        private void PopulateData()
        {
            AccessToken ACCESSTOKENS = GetAccessToken();
            BankSubmissionService.BankSubmissionBALClient bsDESkADapt = new BankSubmissionService.BankSubmissionBALClient();

            Dictionary<string, object> param = new Dictionary<string, object>()
            {
                {"CODE","MBBRC" },
                {"FIELDTYPE","H11" }
            };

            Dictionary<string, object> param2 = new Dictionary<string, object>()
            {
                {"CODE","MBBRC" },
                {"FIELDTYPE","H12" }
            };

            // Each call returns a DataSet. Only the first row of the first table is used.
            DataSet ds = bsDESkADapt.Get_OUTDSK_IBG_D(param, ACCESSTOKENS);
            DataSet ds2 = bsDESkADapt.Get_OUTDSK_IBG_D(param2, ACCESSTOKENS);

            // A null DataSet, an empty table or a DBNull VALUE leaves the text box as it was.
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                if (ds.Tables[0].Rows[0]["VALUE"] != DBNull.Value)
                    txtCorporateId.Text = ds.Tables[0].Rows[0]["VALUE"].ToString().Trim();
            }

            if (ds2 != null && ds2.Tables[0].Rows.Count > 0)
            {
                if (ds2.Tables[0].Rows[0]["VALUE"] != DBNull.Value)
                    txtClientBatchId.Text = ds2.Tables[0].Rows[0]["VALUE"].ToString().Trim();
            }
        }

        /// <summary>
        /// Binds the bank format list to the header table from the bank-submission service,
        /// requested with an empty parameter set. The selected value is the CODE that GenerateData
        /// and GetGeneratedFileName switch on.
        /// </summary>
        private void ddlBank_DataBind()
        {
            Dictionary<string, object> param = new Dictionary<string, object>() { };
            AccessTokenDB ACCESSTOKEN = GetAccessTokenDB();
            BankSubmissionService.IBankSubmissionBAL bsADapt = new BankSubmissionService.BankSubmissionBALClient();
            // The table can be disposed after DataBind because the list has already copied its
            // items.
            using (DataTable dtSalary = bsADapt.Get_OUTDSK_IBG_H(param, ACCESSTOKEN))
            {
                ddlBank.DataSource = dtSalary;
                ddlBank.DataBind();
            }
        }

        /// <summary>
        /// The four fixed options default to "N". PBECPBP and ALLIANBZ send the selected value as
        /// "PaymentNotification".
        /// </summary>
        private void ddlPaymentNotification_DataBind()
        {
            ddlPaymentNotification.Items.Clear();
            ddlPaymentNotification.Items.Insert(0, new ListItem("B - Both SMS and Email Notification", "B"));
            ddlPaymentNotification.Items.Insert(1, new ListItem("S - SMS Notification", "S"));
            ddlPaymentNotification.Items.Insert(2, new ListItem("E - Email Notification", "E"));
            ddlPaymentNotification.Items.Insert(3, new ListItem("N - No SMS or Email Notification", "N"));
            ddlPaymentNotification.Items.FindByValue("N").Selected = true;
        }

        /// <summary>
        /// PROD is the default. BOAE sends the selected value as "tpIndicator".
        /// </summary>
        private void ddlTestProductionIndicator_DataBind()
        {
            ddlTestProdIndicator.Items.Clear();
            ddlTestProdIndicator.Items.Insert(0, new ListItem("PROD", "PROD"));
            ddlTestProdIndicator.Items.Insert(1, new ListItem("TEST", "TEST"));
            ddlTestProdIndicator.Items.FindByValue("PROD").Selected = true;
        }

        private DataTable GetCycle()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("CycleName");
            dt.Columns.Add("Cycle");

            DataRow dr = dt.NewRow();
            dr["CycleName"] = "End Month";
            dr["Cycle"] = "E";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["CycleName"] = "Mid Month";
            dr["Cycle"] = "M";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["CycleName"] = "Bonus Cycle";
            dr["Cycle"] = "B";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["CycleName"] = "Special Cycle";
            dr["Cycle"] = "S";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["CycleName"] = "Week 1";
            dr["Cycle"] = "1";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["CycleName"] = "Week 2";
            dr["Cycle"] = "2";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["CycleName"] = "Week 3";
            dr["Cycle"] = "3";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["CycleName"] = "Week 4";
            dr["Cycle"] = "4";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["CycleName"] = "Week 5";
            dr["Cycle"] = "5";
            dt.Rows.Add(dr);

            return dt;
        }
        
        /// <summary>
        /// Builds and sends the file for the selected bank format. OCBC and OCBC_ID go through
        /// ReportService.PrepareIBGFile. HLBBCF, ICBC, AAB and RHBREFLEX fill an Excel template and
        /// stream it straight away. Every other code goes through BankSubmissionService.Generate
        /// after a switch adds that bank's fields. The trailing download runs only when sMarker is
        /// "", and it sends RHBSMART and RHBREFLEX text through CreateExcel, RHBB as CSV and all
        /// others as plain text.
        /// </summary>
        private void GenerateData(string sMarker)
        {
            AccessTokenDB ACCESSTOKEN = GetAccessTokenDB();
            StringBuilder newBuilder = new StringBuilder();
            Dictionary<string, object> param = new Dictionary<string, object>();
            // Dictionary.Add throws on a duplicate key, so each key is added only once on a path.
            // A new bank case must not re-add keys already set here or in its branch, such as CODE
            // or Query.
            param.Add("Cycle",ddlCycle.SelectedValue);
            param.Add("IS_CLAIM_GIRO", true);
            param.Add("XQuery", EPayrollSession.XQuery);
            param.Add("UQuery",EMSGlobal.UserQuery());
            param.Add("WQuery", EPayrollSession.WQuery);
            param.Add("IsWageHides", EPayrollSession.sIsWageHIde);

            // "SolutionVersion" is "pro3" only when the ApiUrl app setting exists, and an empty
            // string otherwise.
            if (System.Configuration.ConfigurationManager.AppSettings["ApiUrl"] != null)
                param.Add("SolutionVersion", "pro3");
            else
                param.Add("SolutionVersion", "");

            // Both OCBC formats share one parameter set. The format itself goes in as BankFormat
            // and as CODE, and this path sends the IDCheck checkbox as a boolean rather than
            // "Y"/"N".
            if (ddlBank.SelectedValue  == "OCBC" || ddlBank.SelectedValue  == "OCBC_ID")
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

                param.Add("FileSavePath", MapPath("~/ePayroll/Upload"));
                param.Add("CompanyCode", ddlCompany.SelectedValue);
                param.Add("IDCheck", chkIDCheck.Checked);
                param.Add("CODE", ddlBank.SelectedValue);
                param.Add("ReportType", string.Empty);
                param.Add("CompanyName", ddlCompany.SelectedItem.Text);

                ReportService.IReportBAL js = new ReportService.ReportBALClient();
                // The report service returns the file text, or a string that starts with "error"
                // followed by a code character.
                newBuilder = js.PrepareIBGFile(param, ACCESSTOKEN);

                // An error result ends generation. Only code "1" has a message. Any other code
                // returns without showing text, for example "error2" quietly does nothing.
                if (!string.IsNullOrEmpty(newBuilder.ToString()) && newBuilder.ToString().Substring(0, 5) == "error")
                {
                    if (newBuilder.ToString().Substring(5, 1) == "1")
                    {
                        labErr.Text = "There is no company in the selection.";
                    }
                    return;
                }
            }
            else if(ddlBank.SelectedValue == "HLBBCF")
            {
                // The HLBBCF, ICBC, AAB and RHBREFLEX branches add the same login and query keys
                // as the default branch, then pass the dictionary to CreateBankSubmission. That
                // method opens the format's template, fills it with the service data and returns
                // the workbook to be streamed.
                ReportService.IReportBAL js = new ReportService.ReportBALClient();
                param.Add("LoginMonth", LoginSession.Month);
                param.Add("LoginPeriod", LoginSession.Period);
                param.Add("LoginYear", LoginSession.Year);
                param.Add("LoginUserId", EPayrollSession.sUserId);
                param.Add("CODE", ddlBank.SelectedValue );
                param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
                param.Add("ReportType", string.Empty);
                param.Add("EmployerBank", ddlEmployerBank.SelectedItem.Text);
                param.Add("GenerateType", "IBG");
                param.Add("txtRecipientReference", txtText1.Text.Trim().ToUpper());
                param.Add("IDCheck", chkIDValid.Checked == true ? "Y" : "N");
                param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());

                // The result goes to the browser at once and does not depend on sMarker, so this
                // format downloads even when btnGenerate_Click passes "1".
                ExcelFile xls = CreateBankSubmission(param);
                // The workbook is saved to memory so its length can be sent in Content-Length
                // before the bytes are written.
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
                    // The page's TokenValue hidden value goes back in a "fileDownloadToken" cookie
                    // together with the file.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    // Response.End stops the request here, so the sMarker download block at the
                    // end of this method is never reached from this branch.
                    Response.End();
                }
            }
            else if (ddlBank.SelectedValue == "ICBC")
            {
                ReportService.IReportBAL js = new ReportService.ReportBALClient();
                param.Add("LoginMonth", LoginSession.Month);
                param.Add("LoginPeriod", LoginSession.Period);
                param.Add("LoginYear", LoginSession.Year);
                param.Add("LoginUserId", EPayrollSession.sUserId);
                param.Add("CODE", ddlBank.SelectedValue);
                param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
                param.Add("ReportType", string.Empty);
                param.Add("EmployerBank", ddlEmployerBank.SelectedItem.Text);
                param.Add("GenerateType", "IBG");
                param.Add("txtRecipientReference", txtText1.Text.Trim().ToUpper());
                param.Add("IDCheck", chkIDValid.Checked == true ? "Y" : "N");
                param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());

                ExcelFile xls = CreateBankSubmission(param);
                using (MemoryStream ms = new MemoryStream())
                {
                    // ICBC differs from HLBBCF only in renaming the filled sheet to this fixed
                    // name before saving.
                    xls.SheetName = "马来西亚代发工资";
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
                    Response.End();
                }
            }
            else if (ddlBank.SelectedValue == "AAB")
            {
                ReportService.IReportBAL js = new ReportService.ReportBALClient();
                param.Add("LoginMonth", LoginSession.Month);
                param.Add("LoginPeriod", LoginSession.Period);
                param.Add("LoginYear", LoginSession.Year);
                param.Add("LoginUserId", EPayrollSession.sUserId);
                param.Add("CODE", ddlBank.SelectedValue);
                param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
                param.Add("ReportType", string.Empty);
                param.Add("EmployerBank", ddlEmployerBank.SelectedItem.Text);
                param.Add("GenerateType", "IBG");
                param.Add("IDCheck", chkIDValid.Checked == true ? "Y" : "N");
                param.Add("txtRecipientReference", txtText1.Text.Trim().ToUpper());
                // AAB also sends txtText3 as "txtOtherPaymentDetails", and its data comes from
                // GetAABBankSubmission in LoadData.
                param.Add("txtOtherPaymentDetails", txtText3.Text.Trim().ToUpper());
                param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());

                ExcelFile xls = CreateBankSubmission(param);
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
                    Response.End();
                }
            }
            else if (ddlBank.SelectedValue == "RHBREFLEX")
            {
                ReportService.IReportBAL js = new ReportService.ReportBALClient();
                param.Add("LoginMonth", LoginSession.Month);
                param.Add("LoginPeriod", LoginSession.Period);
                param.Add("LoginYear", LoginSession.Year);
                param.Add("LoginUserId", EPayrollSession.sUserId);
                param.Add("CODE", ddlBank.SelectedValue);
                param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
                param.Add("ReportType", string.Empty);
                param.Add("EmployerBank", ddlEmployerBank.SelectedItem.Text);
                param.Add("GenerateType", "IBG");
                param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                // RHBREFLEX sends txtText3 as "FileReference" and uses its own loader in LoadData.
                // Because Response.End runs below, the RHBREFLEX test in the final download block
                // is never reached.
                param.Add("FileReference", txtText3.Text.Trim().ToUpper());

                ExcelFile xls = CreateBankSubmission(param);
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
                    Response.End();
                }
            }
            else
            {
                // The default path covers every other code. The switch adds each bank's own keys,
                // and codes without a case still reach Generate with only the common keys.
                BankSubmissionService.IBankSubmissionBAL bsADapt = new BankSubmissionService.BankSubmissionBALClient();
                param.Add("LoginMonth", LoginSession.Month);
                param.Add("LoginPeriod", LoginSession.Period);
                param.Add("LoginYear", LoginSession.Year);
                param.Add("LoginUserId", EPayrollSession.sUserId);
                param.Add("CODE", ddlBank.SelectedValue);
                param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
                param.Add("ReportType", string.Empty);
                param.Add("EmployerBank", ddlEmployerBank.SelectedItem.Text);

                switch (param["CODE"].ToString())
                {
                    case "MAYBANK":
                        // MAYBANK needs both txtText1 and txtText2. A blank one shows a browser
                        // alert through a startup script and stops before any service call.
                        if (string.IsNullOrEmpty(txtText1.Text.Trim()))
                        {
                            ScriptManager.RegisterStartupScript(this, typeof(Type), "script", "alert('Customer Product cannot be blank!');", true);
                            return;
                        }
                        if (string.IsNullOrEmpty(txtText2.Text.Trim()))
                        {
                            ScriptManager.RegisterStartupScript(this, typeof(Type), "script", "alert('Client Code cannot be blank!');", true);
                            return;
                        }
                        // txtText1 is checked for a value but not sent, and "TextPAR" is always
                        // "SALARY" for this bank.
                        param.Add("GenerateType", "IBG");
                        param.Add("txtClientCode", txtText2.Text.Trim().ToUpper());
                        param.Add("ED2Text", txtText3.Text.Trim().ToUpper());
                        param.Add("chkConfidentialIndicator", chkConfidentialIndicator.Checked);
                        param.Add("chkSendForTesting", chkSendForTesting.Checked);
                        // The date is parsed with the server culture and then sent as an
                        // eight-digit yyyyMMdd string.
                        param.Add("DateYMD3", DateTime.Parse(txtDate1.Text).ToString("yyyyMMdd"));
                        param.Add("TextPAR","SALARY");
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        break;
                    case "MBBRC":
                        param.Add("GenerateType", "IBG");
                        param.Add("TextPAR", txtText1.Text.Trim().ToUpper());
                        param.Add("txtClientCode", txtText2.Text.Trim().ToUpper());
                        param.Add("ED2Text", txtText3.Text.Trim());
                        param.Add("DateYMD3", DateTime.Parse(txtDate1.Text).ToString("yyyyMMdd"));
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());

                        // MBBRC saves txtText1 as field H11 and txtText2 as field H12.
                        // PopulateData reads those same fields back into txtCorporateId and
                        // txtClientBatchId.
                        Dictionary<string, object> param3 = new Dictionary<string, object>()
                        {
                            {"VALUE",txtText1.Text.Trim().ToUpper() }
                        };
                        Dictionary<string, object> param4 = new Dictionary<string, object>()
                        {
                            {"CODE","MBBRC" },
                            {"FIELDTYPE","H11" }
                        };

                        // The first dictionary holds the new VALUE, and the second holds the CODE
                        // and FIELDTYPE that pick the stored row.
                        bsADapt.Update_OUTDSK_IBG_D(param3, param4, ACCESSTOKEN);

                        Dictionary<string, object> param5 = new Dictionary<string, object>()
                        {
                            {"VALUE",txtText2.Text.Trim().ToUpper() }
                        };
                        Dictionary<string, object> param6 = new Dictionary<string, object>()
                        {
                            {"CODE","MBBRC" },
                            {"FIELDTYPE","H12" }
                        };

                        bsADapt.Update_OUTDSK_IBG_D(param5, param6, ACCESSTOKEN);
                        break;
                    // UOB sends its header fields and saves five of them for reuse: txtText1 as
                    // A14, txtText2 as A16, txtText3 as H15, txtText4 as H12 and the ID check as
                    // D19, as "Y" or "N".
                    case "UOB":
                        param.Add("GenerateType", "IBG");
                        param.Add("chkSendForTesting", chkSendForTesting.Checked);
                        param.Add("txtClientCode", txtText2.Text.ToUpper());
                        param.Add("FileCreatingTime", this.hdHHMMSS.Value);
                        // Formatting today as yyyy-MM-dd and parsing it back gives today's date at
                        // midnight, with the time part dropped.
                        param.Add("FileCreatingDate", DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")));
                        param.Add("TextPAR", txtText1.Text.Trim().ToUpper());
                        // UIBI plus the current day and the padded login month plus "01", with no
                        // extension. GetGeneratedFileName adds ".txt" to the same pattern for the
                        // download name.
                        param.Add("FileName", "UIBI" + hdnDay.Value + LoginSession.Month.PadLeft(2, '0') + "01");
                        param.Add("ED2Text", txtText3.Text.Trim().ToUpper());
                        param.Add("ED4Text", txtText4.Text.Trim().ToUpper());
                        param.Add("ED5Text", txtText5.Text.Trim().ToUpper());
                        param.Add("YMD2", DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")));
                        param.Add("DateYMD3", DateTime.Parse(txtDate1.Text));
                        param.Add("IDCheck", chkIDCheck.Checked == true ? "Y" : "N");
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());


                        // Each save repeats the same two-dictionary call to Update_OUTDSK_IBG_D,
                        // one per stored field.
                        Dictionary<string, object> param7 = new Dictionary<string, object>()
                        {
                            {"VALUE",txtText1.Text.Trim().ToUpper() }
                        };
                        Dictionary<string, object> param8 = new Dictionary<string, object>()
                        {
                            {"CODE","UOB" },
                            {"FIELDTYPE","A14" }
                        };

                        bsADapt.Update_OUTDSK_IBG_D(param7, param8, ACCESSTOKEN);

                        Dictionary<string, object> param9 = new Dictionary<string, object>()
                        {
                            {"VALUE",txtText2.Text.Trim().ToUpper() }
                        };
                        Dictionary<string, object> param10 = new Dictionary<string, object>()
                        {
                            {"CODE","UOB" },
                            {"FIELDTYPE","A16" }
                        };

                        bsADapt.Update_OUTDSK_IBG_D(param9, param10, ACCESSTOKEN);

                        Dictionary<string, object> param11 = new Dictionary<string, object>()
                        {
                            {"VALUE",txtText3.Text.Trim().ToUpper() }
                        };
                        Dictionary<string, object> param12 = new Dictionary<string, object>()
                        {
                            {"CODE","UOB" },
                            {"FIELDTYPE","H15" }
                        };

                        bsADapt.Update_OUTDSK_IBG_D(param11, param12, ACCESSTOKEN);

                        Dictionary<string, object> param13 = new Dictionary<string, object>()
                        {
                            {"VALUE",txtText4.Text.Trim().ToUpper() }
                        };
                        Dictionary<string, object> param14 = new Dictionary<string, object>()
                        {
                            {"CODE","UOB" },
                            {"FIELDTYPE","H12" }
                        };

                        bsADapt.Update_OUTDSK_IBG_D(param13, param14, ACCESSTOKEN);

                        Dictionary<string, object> param15 = new Dictionary<string, object>()
                        {
                            {"VALUE",chkIDCheck.Checked == true ? "Y" : "N" }
                        };
                        Dictionary<string, object> param16 = new Dictionary<string, object>()
                        {
                            {"CODE","UOB" },
                            {"FIELDTYPE","D19" }
                        };

                        bsADapt.Update_OUTDSK_IBG_D(param15, param16, ACCESSTOKEN);

                        break;
                    // UOB_UIEI fills the same keys as UOB, except that txtText3 goes out as
                    // ED3Text instead of ED2Text and the file name uses the calendar day and month
                    // plus txtText6.
                    case "UOB_UIEI":
                        param.Add("GenerateType", "IBG");
                        param.Add("chkSendForTesting", chkSendForTesting.Checked);
                        param.Add("txtClientCode", txtText2.Text.ToUpper());
                        param.Add("FileCreatingTime", this.hdHHMMSS.Value);
                        param.Add("FileCreatingDate", DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")));
                        param.Add("TextPAR", txtText1.Text.Trim().ToUpper());
                        // This uses txtText6 without trimming, while GetGeneratedFileName trims it
                        // for the download name.
                        param.Add("FileName", "UIEI" + DateTime.Now.Day.ToString().PadLeft(2, '0') + DateTime.Now.Month.ToString().PadLeft(2, '0') + txtText6.Text.ToString());
                        param.Add("ED3Text", txtText3.Text.Trim().ToUpper());
                        param.Add("ED4Text", txtText4.Text.Trim().ToUpper());
                        param.Add("ED5Text", txtText5.Text.Trim().ToUpper());
                        param.Add("YMD2", DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")));
                        param.Add("DateYMD3", DateTime.Parse(txtDate1.Text));
                        param.Add("IDCheck", chkIDCheck.Checked == true ? "Y" : "N");
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());

        
                        // The values are saved under CODE "UOB", so UOB_UIEI and UOB read and
                        // overwrite the same stored A14, A16, H15, H12 and D19 values.
                        Dictionary<string, object> param17 = new Dictionary<string, object>()
                        {
                            {"VALUE",txtText1.Text.Trim().ToUpper() }
                        };
                        Dictionary<string, object> param18 = new Dictionary<string, object>()
                        {
                            {"CODE","UOB" },
                            {"FIELDTYPE","A14" }
                        };

                        bsADapt.Update_OUTDSK_IBG_D(param17, param18, ACCESSTOKEN);

                        Dictionary<string, object> param19 = new Dictionary<string, object>()
                        {
                            {"VALUE",txtText2.Text.Trim().ToUpper() }
                        };
                        Dictionary<string, object> param20 = new Dictionary<string, object>()
                        {
                            {"CODE","UOB" },
                            {"FIELDTYPE","A16" }
                        };

                        bsADapt.Update_OUTDSK_IBG_D(param19, param20, ACCESSTOKEN);

                        Dictionary<string, object> param21 = new Dictionary<string, object>()
                        {
                            {"VALUE",txtText3.Text.Trim().ToUpper() }
                        };
                        Dictionary<string, object> param22 = new Dictionary<string, object>()
                        {
                            {"CODE","UOB" },
                            {"FIELDTYPE","H15" }
                        };

                        bsADapt.Update_OUTDSK_IBG_D(param21, param22, ACCESSTOKEN);

                        Dictionary<string, object> param23 = new Dictionary<string, object>()
                        {
                            {"VALUE",txtText4.Text.Trim().ToUpper() }
                        };
                        Dictionary<string, object> param24 = new Dictionary<string, object>()
                        {
                            {"CODE","UOB" },
                            {"FIELDTYPE","H12" }
                        };

                        bsADapt.Update_OUTDSK_IBG_D(param23, param24, ACCESSTOKEN);

                        Dictionary<string, object> param25 = new Dictionary<string, object>()
                        {
                            {"VALUE",chkIDCheck.Checked == true ? "Y" : "N" }
                        };
                        Dictionary<string, object> param26 = new Dictionary<string, object>()
                        {
                            {"CODE","UOB" },
                            {"FIELDTYPE","D19" }
                        };

                        bsADapt.Update_OUTDSK_IBG_D(param25, param26, ACCESSTOKEN);

                        break;
                    // MBBMAS takes its client code and second text from txtText1a and txtText2a
                    // instead of the shared boxes, and sends an empty TextPAR.
                    case "MBBMAS":
                        param.Add("GenerateType", "IBG");
                        param.Add("TextPAR", "");
                        param.Add("txtClientCode", txtText1a.Text.Trim().ToUpper());
                        param.Add("ED2Text", txtText2a.Text.Trim().ToUpper());
                        // Parsing and then calling ToString() turns the typed date into the server
                        // culture's full date-time string rather than a fixed format.
                        param.Add("DateYMD3", DateTime.Parse(txtDate1.Text).ToString());
                        param.Add("YMD2", DateTime.Parse(txtDate2.Text).ToString());
                        param.Add("chkSendForTesting", chkSendForTesting.Checked);
                        param.Add("CompanyName", ddlCompany.SelectedItem.Text);
                        param.Add("Period", LoginSession.Period);
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());

                        break;
                    // PBECPWN and PBBI share one parameter set. Their file name is built from
                    // txtText1 and txtText2 in GetGeneratedFileName.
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
                        param.Add("IDCheck", chkIDCheck.Checked == true ? "Y" : "N");
                        break;
                    // PBECPBP sends the serial and payment description typed on the page and looks
                    // up the company name by code instead of using the dropdown text.
                    case "PBECPBP":
                        param.Add("GenerateType", "IBG");
                        param.Add("YMD1", DateTime.Parse(txtDate1.Text).ToString());
                        param.Add("SerialNo", txtText3.Text.Trim().ToUpper());
                        param.Add("PaymentDescription", txtText4.Text.Trim().ToUpper());
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        param.Add("CompanyCode", EPayrollSession.sCompanyCode);
                        param.Add("PaymentNotification", ddlPaymentNotification.SelectedItem.Value);

                        ICompanyBAL companyService = new CompanyBALClient();
                        // The whole parameter dictionary is passed as the filter, and its
                        // CompanyCode comes from the session. The first match gives the name, and
                        // an empty string is used when nothing matches.
                        List<CompaniesEntity> lstCompany = companyService.GetByCompanyCode(ACCESSTOKEN, param);
                        if (lstCompany.Count > 0)
                        {
                            param.Add("CompanyName", lstCompany[0].CompanyName);
                        }
                        else param.Add("CompanyName", string.Empty);
                        param.Add("Period", LoginSession.Period);
                        break;
                    // SMBC sends the company account trimmed but in its typed case, unlike most
                    // formats, which uppercase it.
                    case "SMBC" :
                        param.Add("GenerateType", "IBG");
                        param.Add("ED3Text", txtText3.Text.Trim().ToUpper()); 
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim());
                        param.Add("YMD1", DateTime.Parse(txtDate1.Text).ToString()); 
                        param.Add("CompanyCode", EPayrollSession.sCompanyCode);
                        param.Add("Period", LoginSession.Period);
                        param.Add("IDCheck", chkIDCheck.Checked == true ? "Y" : "N");
                        break;
                    case "RHBSMART":
                        param.Add("GenerateType", "IBG");
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        break;
                    // HSBC sends the typed date as text and the full current date-time as "YMD4".
                    case "HSBC":
                        param.Add("GenerateType", "IBG");
                        param.Add("txtClientCode", txtText1.Text.Trim().ToUpper());
                        param.Add("ED2Text", txtText2.Text.Trim().ToUpper());
                        param.Add("YMD1", txtDate1.Text.Trim());
                        param.Add("YMD4", DateTime.Now.ToString());
                        param.Add("ED4Text", txtText3.Text.Trim().ToUpper());
                        param.Add("ED5Text", txtText4.Text.Trim().ToUpper());
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        break;
                    // SCB_NIC and SCB_PAY send identical keys and also share the download name
                    // SCB_PAY_File.txt.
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
                    // CIMB_PNE saves txtText1 as H11 and txtText2 as H12 under its own code, using
                    // the same stored-field pattern as MBBRC.
                    case "CIMB_PNE":
                        param.Add("GenerateType", "IBG");
                        param.Add("YMD1", txtDate1.Text.Trim());
                        param.Add("TextPAR", txtText1.Text.Trim().ToUpper());
                        param.Add("txtClientCode", txtText2.Text.Trim().ToUpper());
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());

                        Dictionary<string, object> param29 = new Dictionary<string, object>()
                        {
                            {"VALUE",txtText1.Text.Trim().ToUpper() }
                        };
                        Dictionary<string, object> param30 = new Dictionary<string, object>()
                        {
                            {"CODE","CIMB_PNE" },
                            {"FIELDTYPE","H11" }
                        };

                        bsADapt.Update_OUTDSK_IBG_D(param29, param30, ACCESSTOKEN);

                        Dictionary<string, object> param31 = new Dictionary<string, object>()
                        {
                            {"VALUE",txtText2.Text.Trim().ToUpper() }
                        };
                        Dictionary<string, object> param32 = new Dictionary<string, object>()
                        {
                            {"CODE","CIMB_PNE" },
                            {"FIELDTYPE","H12" }
                        };

                        bsADapt.Update_OUTDSK_IBG_D(param31, param32, ACCESSTOKEN);

                        break;
                    // RHBB reads the corporate id and name boxes. The CSV output for RHBB is
                    // handled in the download block below rather than by GetGeneratedFileName.
                    case "RHBB":
                        param.Add("GenerateType", "IBG");
                        param.Add("ED2Text", txtCorporateId.Text.Trim().ToUpper());
                        param.Add("ED3Text", txtCorporateName.Text.Trim().ToUpper());
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        param.Add("YMD1", txtDate1.Text.Trim());
                        param.Add("ED5Text", txtText3.Text.Trim());
                        param.Add("CompanyCode", EPayrollSession.sCompanyCode);
                        param.Add("IDCheck", chkIDCheck.Checked == true ? "Y" : "N");
                        break;
                    case "DEUCSV67":
                        param.Add("GenerateType", "IBG");
                        param.Add("YMD1", txtDate1.Text.Trim());
                        param.Add("ED2Text", txtText3.Text.Trim().ToUpper());
                        param.Add("IDCheck", chkIDValid.Checked == true ? "Y" : "N");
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
                    // This format alone sends the parsed date as "YMD3" in yyyyMMdd form.
                    case "AMB_NPS":
                        param.Add("GenerateType", "IBG");
                        param.Add("YMD3", DateTime.Parse(txtDate1.Text).ToString("yyyyMMdd"));
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        break;
                    case "ALLIANBZ":
                        param.Add("GenerateType", "IBG");
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        param.Add("PaymentReference", txtText3.Text.Trim().ToUpper());
                        param.Add("PaymentNotification", ddlPaymentNotification.SelectedItem.Value);
                        break;
                    // BOAE sends the PROD/TEST choice, two dates and a company id. Its download
                    // name includes the login period added above.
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
                    // JPMORGAN_TXT passes the client identifier untrimmed of case and includes the
                    // request time from hdHHMMSS.
                    case "JPMORGAN_TXT":
                        param.Add("GenerateType", "IBG");
                        param.Add("YMD1", txtDate1.Text.Trim());
                        param.Add("YMD2", txtDate2.Text.Trim());
                        param.Add("ClientIdentifier", txtText1.Text.Trim());
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        param.Add("FileCreatingTime", this.hdHHMMSS.Value);
                        break;
                    // CITIBANK and CITIBNK2 send identical keys. Their download name is
                    // CITIBANK_PLP.txt for both.
                    case "CITIBANK":
                        param.Add("GenerateType", "IBG");
                        param.Add("txtClientCode", txtText1.Text.Trim().ToUpper());
                        param.Add("YMD1", txtDate1.Text.Trim());
                        param.Add("IDCheck", chkIDValid.Checked == true ? "Y" : "N");
                        param.Add("IndicatorCheck", chkINDICATORCheck.Checked);
                        param.Add("txtSubIdentifier", txtText2.Text.Trim().ToUpper());
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        break;
                    case "CITIBNK2":
                        param.Add("GenerateType", "IBG");
                        param.Add("txtClientCode", txtText1.Text.Trim().ToUpper());
                        param.Add("YMD1", txtDate1.Text.Trim());
                        param.Add("IDCheck", chkIDValid.Checked == true ? "Y" : "N");
                        param.Add("IndicatorCheck", chkINDICATORCheck.Checked);
                        param.Add("txtSubIdentifier", txtText2.Text.Trim().ToUpper());
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        break;
                    // BOT passes the typed date as "YMD3". Its download name carries the
                    // uppercased account and a time stamp built when the name is made.
                    case "BOT":
                        param.Add("GenerateType", "IBG");
                        param.Add("YMD3", txtDate1.Text.Trim());
                        param.Add("txtPaymentDescription", txtText1.Text.Trim().ToUpper());
                        param.Add("CompanyName", ddlCompany.SelectedItem.Text);
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        param.Add("CompanyCode", EPayrollSession.sCompanyCode);
                        break;
                    // AFFINMAX takes its client code from txtClientBatchId, which PopulateData may
                    // have prefilled.
                    case "AFFINMAX":
                        param.Add("GenerateType", "IBG");
                        param.Add("ValueDate", txtDate1.Text.Trim());
                        param.Add("CorporatedID", txtText1.Text.Trim().ToUpper());
                        param.Add("txtClientCode", txtClientBatchId.Text.Trim().ToUpper());
                        param.Add("RecipientReference", txtText3.Text.Trim().ToUpper());
                        param.Add("IDCheck", chkIDValid.Checked == true ? "Y" : "N");
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        break;
                    case "HSBCHUB":
                        param.Add("GenerateType", "IBG");
                        param.Add("ValueDate", txtDate1.Text.Trim());
                        param.Add("txtClientCode", txtText2.Text.Trim().ToUpper());
                        param.Add("PaymentSetNo", txtText3.Text.Trim().ToUpper());
                        param.Add("CompanyAccNo", txtCompanyAccountNumber.Value.Trim().ToUpper());
                        break;
                }
                // Every "EMPLOYEE." prefix in the filter becomes "EMP.", so "EMPLOYEE.DEPT='A'"
                // becomes "EMP.DEPT='A'". LoadData applies the same rewrite for the Excel formats.
                param["Query"] = param["Query"].ToString().Replace("EMPLOYEE.", "EMP.");

                // The second argument is passed as null.
                newBuilder = bsADapt.Generate(param, null, ACCESSTOKEN);

                // Newlines are removed and the text trimmed only for this check. A result that is
                // empty after that skips the error test and goes on to download.
                string checkError = newBuilder.ToString().Replace(Environment.NewLine, string.Empty).Trim();
                if (!string.IsNullOrEmpty(checkError))
                {
                    // A result such as "errorNo employees found" shows "No employees found" in
                    // labErr and stops without a download.
                    if (newBuilder.ToString().Substring(0, 5) == "error")
                    {
                        labErr.Text = newBuilder.ToString().Substring(5, newBuilder.ToString().Length - 5);
                        return;
                    }
                }
            }
            // Reached with marker "" or "1" from the OCBC and default paths only, because the
            // Excel branches end the response. With "1" nothing is streamed, although any
            // stored-field updates above have already run.
            if (sMarker == "")
            {
                if (ddlBank.SelectedValue  == "RHBSMART" || ddlBank.SelectedValue  == "RHBREFLEX")
                {
                    // CreateExcel streams the file and ends the response itself. Its return value
                    // is not used here.
                    CreateExcel(newBuilder, param);
                }
                else if (ddlBank.SelectedValue  == "RHBB")
                {
                    // The CSV text is loaded into a one-sheet workbook and columns 1 to 9 are
                    // auto-fitted. The response below streams the CSV text itself.
                    XlsFile xlsCSV = new XlsFile(1, true);
                    BAL.ExcelBAL objExcelBAL = new BAL.ExcelBAL();
                    objExcelBAL.ConvertCsvToXls(newBuilder, ref xlsCSV);
                    xlsCSV.AutofitCol(1, 9, false, 1);

                    string strCorpID = string.Empty;
                    string filename = string.Empty;

                    // The corporate id and its trailing underscore appear only when the box has
                    // text.
                    if (!string.IsNullOrEmpty(txtCorporateId.Text.ToString()))
                    {
                        strCorpID = txtCorporateId.Text.ToString().Trim() + "_";
                    }

                    // For corporate id "C1" and batch "B2" the name is "PAYROLL_C1_" plus txtDate3
                    // as ddMMyyyy plus "_B2". ".CSV" is added in the header below.
                    filename = "PAYROLL_" + strCorpID + DateTime.Parse(txtDate3.Text).ToString("ddMMyyyy") + "_" + txtClientBatchId.Text.ToString().Trim();

                    using (MemoryStream ms = new MemoryStream())
                    {
                        // A StreamWriter built on a stream alone writes UTF-8 without a byte order
                        // mark. WriteLine adds a final newline, and Flush must run before the
                        // length and bytes are read.
                        TextWriter tw = new StreamWriter(ms);
                        tw.WriteLine(newBuilder.ToString());
                        tw.Flush();

                        Response.Clear();
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        Response.AddHeader("Content-Disposition", "attachment; filename=" + filename + ".CSV");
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
                    // Plain-text download for every remaining format, named by
                    // GetGeneratedFileName and sent with its exact length.
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (StreamWriter tw = new StreamWriter(ms))
                        {
                            tw.Write(newBuilder.ToString());
                            tw.Flush();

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
        }

        /// <summary>
        /// Turns comma-separated text into a single-sheet .xls and streams it as the download, then
        /// ends the response. It returns null after that. Each non-empty line becomes a row
        /// starting at row 1, and each comma-separated field becomes a cell starting at column 1.
        /// </summary>
        private ExcelFile CreateExcel(StringBuilder sb,Dictionary<string,object> param)
        {
            int rowIndex = 0;
            XlsFile xls = new XlsFile(1, true);
            // Lines are split on "\n" only, so text with "\r\n" line ends leaves "\r" at the end
            // of each line.
            foreach (string fLine in sb.ToString().Split('\n'))
            {
                // Blank lines and lines holding only "\r" are skipped without using up a row
                // number, so rows stay contiguous.
                if (string.IsNullOrEmpty(fLine) || fLine == "\r") continue;
                rowIndex++;
                // A plain split: commas inside a field would split it into extra cells.
                string[] column = fLine.Split(',');
                int cellIndex = 0;
                foreach (string data in column)
                {
                    cellIndex++;
                    // The third column is written as a number. "12.50" becomes 12.5, and text that
                    // does not parse becomes 0. All other columns stay text.
                    if (cellIndex == 3)
                    {
                        double val = 0;
                        double.TryParse(data, out val);
                        xls.SetCellValue(rowIndex, cellIndex, val);
                    }
                    else
                    {
                        xls.SetCellValue(rowIndex, cellIndex, data);
                    }
                }
            }

            using (MemoryStream ms = new MemoryStream())
            {
                // The sheet is named "Smart Payroll", and it is saved in the older Xls format to
                // match the ".xls" name that GetGeneratedFileName gives RHBSMART.
                xls.SheetName = "Smart Payroll";
                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                xls.Save(ms, TFileFormats.Xls);
                ms.Position = 0;
                Response.Clear();
                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                Response.AddHeader("Content-Disposition", "attachment; filename=" + GetGeneratedFileName(param));
                Response.AddHeader("Content-Length", ms.Length.ToString());
                Response.ContentEncoding = Encoding.UTF8;
                Response.ContentType = "application/ms-excel";
                Response.BinaryWrite(ms.ToArray());
                Response.Flush();
                Response.End();
            }
            // The workbook has already been sent and the response ended, so there is nothing to
            // hand back.
            return null;
        }

        /// <summary>
        /// Opens the format's template, runs a FlexCel report over the data from LoadData, and
        /// returns the filled workbook, which the caller saves and streams. It is only called for
        /// HLBBCF, ICBC, AAB and RHBREFLEX, each of which has a template in GetGenerateFilename.
        /// </summary>
        private ExcelFile CreateBankSubmission(Dictionary<string, object> param)
        {
            ExcelFile xls = new XlsFile(true);
            // The template path is relative to this page, such as "Templates/AAB_IBG.xlsx", and
            // MapPath resolves it on disk.
            string strFileName = GetGenerateFilename(param);
            using (FlexCelReport rpt = new FlexCelReport())
            {
                DataSet dsData = LoadData(param);
                // The data is loaded before the template is opened. A service failure therefore
                // happens before any file is touched.
                xls.Open(MapPath(strFileName));
                rpt.AddTable(dsData);
                // Run fills the opened template in place, using the DataSet tables added just
                // before as the report's data sources.
                rpt.Run(xls);
                return xls;
            }
        }

        /// <summary>
        /// Picks the report-service loader by CODE: AAB and RHBREFLEX have their own calls, and
        /// every other code, here HLBBCF and ICBC, uses GetConnectFirstBankSubmission.
        /// </summary>
        private DataSet LoadData(Dictionary<string, object> param)
        {
            ReportBALClient obj = new ReportBALClient();
            AccessTokenDB ACCESSTOKEN = GetAccessTokenDB();
            DataSet ds = new DataSet();
            // This rewrites the shared dictionary, so the caller sees the "EMP." form of the query
            // afterwards.
            param["Query"] = param["Query"].ToString().Replace("EMPLOYEE.", "EMP.");
            if (param["CODE"].ToString() == "AAB") ds = obj.GetAABBankSubmission(param, ACCESSTOKEN);
            else if (param["CODE"].ToString() == "RHBREFLEX") ds = obj.GetRHBReflexBankSubmission(param, ACCESSTOKEN);
            else ds = obj.GetConnectFirstBankSubmission(param, ACCESSTOKEN);
            return ds;
        }

        /// <summary>
        /// Returns the Excel template for a format code, or an empty string for any other code. The
        /// code is trimmed before matching, so "AAB " still finds its template.
        /// </summary>
        private string GetGenerateFilename(Dictionary<string, object> param)
        {
            string result = string.Empty;

            switch (param["CODE"].ToString().Trim())
            { 
                case "HLBBCF":
                    result = "Templates/CMS_Bulk_Normal_Template.xlsx";
                    break;
                case "ICBC":
                    result = "Templates/ICBC_IBG_Template.xlsx";
                    break;
                case "AAB":
                    result = "Templates/AAB_IBG.xlsx";
                    break;
                case "RHBREFLEX":
                    result = "Templates/RHBREFLEX.xlsx";
                    break;
                default:
                    result = "";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Page method for client script. It takes a dictionary holding "CODE" and returns every
        /// stored field row for that bank as a JSON array, or "" when the service returns no
        /// tables.
        /// </summary>
        [WebMethod]
        public static string GetDefaultValue(Dictionary<string, object> param)
        {
            DataTable dt = new DataTable();
            // A static method has no page instance, so the access token is assembled from the
            // session values directly.
            AccessToken ACCESSTOKENS = new AccessToken();
            ACCESSTOKENS.SqlServer = EPayrollSession.SqlServerName;
            ACCESSTOKENS.CompanyKey = LoginSession.Company;
            ACCESSTOKENS.User.UserID = EPayrollSession.Empno;
            ACCESSTOKENS.IsEncrypt = EPayrollSession.IsEncrypt;
            ACCESSTOKENS.Country = EPayrollSession.Country;

            BankSubmissionService.IBankSubmissionBAL bsDESkADapt = new BankSubmissionService.BankSubmissionBALClient();

            // Only CODE is kept from the incoming dictionary, so any other keys the caller sends
            // are ignored. A missing CODE throws before the service is called.
            param = new Dictionary<string, object>()
            {
                {"CODE",param["CODE"].ToString()},
            };
            // Unlike PopulateData, no FIELDTYPE is given, so all of the bank's stored fields come
            // back.
            DataSet ds = bsDESkADapt.Get_OUTDSK_IBG_D(param, ACCESSTOKENS);

            List<string> data = new List<string>();
            // A null result or a DataSet with no tables yields "". An empty first table still
            // serializes, as "[]".
            if (ds != null && ds.Tables.Count > 0)
            {
                dt = ds.Tables[0];
                return ToJson(dt);
            }
            else
                return "";
        }

        /// <summary>
        /// Serializes a DataTable as a JSON array with one object per row, using column names as
        /// keys. A row with VALUE "X" becomes an object whose "VALUE" is "X".
        /// </summary>
        protected static string ToJson(DataTable dt)
        {
            JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
            List<Dictionary<string, object>> lstD = new List<Dictionary<string, object>>();
            foreach (DataRow rows in dt.Rows)
            {
                Dictionary<string, object> rowValue = new Dictionary<string, object>();
                foreach (DataColumn column in dt.Columns)
                {
                    // Keys follow column order. The cell value is passed as is for
                    // JavaScriptSerializer to convert.
                    rowValue.Add(column.ColumnName, rows[column]);
                }
                lstD.Add(rowValue);
            }
            return jsSerializer.Serialize(lstD);
        }
    }
}
