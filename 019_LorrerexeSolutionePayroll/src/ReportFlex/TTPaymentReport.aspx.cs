/*
 * Builds a bank settlement payment report and sends it to the browser as an Excel download, filled
 * from a FlexCel template. Page_Load reads the user, the selected bank and the period. On first
 * load it also fills the period dropdown and fills the settlement-bank dropdown from the bank
 * service's LoadSettlement call. When Generate is clicked, GetPageValue turns the ticked cycle
 * boxes into a cycle string and a month label. ExportReport then asks CreateReport for a workbook
 * filled from LoadSettlement plus header values, and streams it out. The period object, bank
 * value, service client and access token set in Page_Load are shared state that LoadData reads
 * later in the same request.
 */
using System;
using System.IO;
using System.Web.UI;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.BankService;


using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using FlexCel.Report;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using System.Collections.Generic;


namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    /// <summary>
    /// Page fields are rebuilt on every request, and the string fields start empty each time, so
    /// the cycle and month strings built by GetPageValue never carry over from one postback to the
    /// next.
    /// </summary>
    public class TTPaymentReport : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Panel pnlForm;
        protected Label lblTitle;
        protected Panel gpSettlementBankName;
        protected Label lblPeriod;
        protected DropDownList ddlPeriod;
        protected Label lblSBankName;
        protected DropDownList ddlSBankName;
        protected Panel gbPayCycle;
        protected CheckBox ckbFullMonth;
        protected CheckBoxList ckbCycle1;
        protected CheckBoxList ckbCycle2;
        protected CheckBox AllBankPayment;
        protected Button btnGenerate;


        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        private PeriodAdapter adpPeriod = new PeriodAdapter();
        protected string sUserId = string.Empty;
        protected string sPeriod = string.Empty;
        protected string sCycle = string.Empty;
        protected string SelectedBank = string.Empty;
        protected string strMonth = string.Empty;
        protected string strCycle = string.Empty;
        protected string SelectedCountry = string.Empty;
        /// <summary>
        /// The token and the service client are created fresh in each Page_Load and reused by
        /// LoadData later in the same request.
        /// </summary>
        private AccessToken accesstoken;
        private BankService.BankBALClient BankBAL;
        /// <summary>
        /// Holds the settlement list that is bound to the bank dropdown, which happens on first
        /// load only.
        /// </summary>
        private DataSet LoadSettlement;
        /// <summary>
        /// Its Value selects the period for LoadSettlement, and its MonthName and Year fill the
        /// report header.
        /// </summary>
        private Period periodObj;
        
        #region Page Load
       protected void Page_Load(object sender, EventArgs e)
        {
            // Requires an EPayrollToken in session. The user id is upper-cased before it is shown
            // in the report, e.g. "abc" becomes "ABC".
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            // When no bank is selected, such as when the dropdown has no items yet, "0" is passed
            // to LoadSettlement instead of an empty string.
            SelectedBank = !String.IsNullOrEmpty(ddlSBankName.SelectedValue) ? ddlSBankName.SelectedValue.ToString().Trim() : "0";
            BankBAL = new BankService.BankBALClient();
            accesstoken = GetAccessToken();
            periodObj = new Period();
            // The period used for the query comes from the login session on first load and from
            // ddlPeriod on postback. ddlPeriod is bound and pre-selected here.
            periodObj.Value = LoginSession.Period;
            if (Page.IsPostBack && !String.IsNullOrEmpty(ddlPeriod.SelectedValue))
                periodObj.Value = ddlPeriod.SelectedValue.Trim();
            SelectedCountry = EPayrollSession.Country.ToString().Trim();
            if (!Page.IsPostBack)
            {
                // Both period and cycle come from the login token, and sPeriod becomes the
                // preselected period.
                sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period;
                sCycle = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle;
                BindDDLPeriod();
                // Must run after BindDDLPeriod. The session period has to be one of the listed
                // periods, because setting SelectedValue to a value missing from a filled list
                // throws.
                ddlPeriod.SelectedValue = sPeriod;

                // Preselects the item with value E in the first cycle list; the setter clears any
                // other selection in that list.
                ckbCycle1.SelectedValue = "E";

                
                    // On first load periodObj holds the login session period and SelectedBank is
                    // normally "0", so this call fetches the settlement list that fills the bank
                    // dropdown.
                    LoadSettlement = BankBAL.LoadSettlement(accesstoken,SelectedBank, periodObj,SelectedCountry);
                    

                // Only the first table is used. When it has no rows, the bank dropdown is left
                // unbound.
                if (LoadSettlement.Tables[0].Rows.Count > 0)
                     {
                    // Adds a computed List column that joins the third and sixth columns with a
                    // hyphen, e.g. "ABC" and "123" give "ABC-123". The columns are picked by
                    // position, so the service's column order must stay the same.
                    DataColumn newColumn = LoadSettlement.Tables[0].Columns.Add("List");
                     newColumn.Expression = LoadSettlement.Tables[0].Columns[2].ColumnName.ToString().Trim() +"+'-'+" + LoadSettlement.Tables[0].Columns[5].ColumnName;
                     ddlSBankName.DataSource = LoadSettlement.Tables[0];
                     ddlSBankName.DataBind(); 
                }

            }
        }
        #endregion

        #region BindDDLPeriod
        //Step 1 - DDL Period
        protected void BindDDLPeriod()
        {
            base.OpenDB();
            // Loads the Period table into the shared DbConn dataset. When the adapter returns
            // false, the method returns early and ddlPeriod stays empty.
            bool blnReturn = adpPeriod.OpenTablePeriodProfile(ref base.DbConn, false, "Period", 0);

            if (blnReturn == false)
            {
                return;
            }

            foreach (DataRow myperiod in base.DbConn.dbDataSet.Tables["Period"].Rows)
            {
                System.Web.UI.WebControls.ListItem listItem1 = new System.Web.UI.WebControls.ListItem();

                // Only Value is set, so each item displays the same trimmed PERIOD text as its
                // value.
                listItem1.Value = myperiod["PERIOD"].ToString().Trim();

                ddlPeriod.Items.Add(listItem1);
            }

            // The rows have already been copied into list items as strings, so the table can be
            // disposed and the connection closed.
            base.DbConn.dbDataSet.Tables["Period"].Dispose();
            base.CloseDB();
        }
        #endregion

        #region Checkbox list - Genaral eg: E and M, M only ..etc
        private void CheckBoxList_AutoSelect()
        {
            string strCycle = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();

            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Value == strCycle)
                    ckbCycle1.Items[i].Selected = true;

                if (ckbCycle1.Items[i].Selected)
                    strMonth = strMonth + ckbCycle1.Items[i].Text.ToString() + "/";
            }

            for (int j = 0; j < ckbCycle2.Items.Count; j++)
            {
                if (ckbCycle2.Items[j].Value == strCycle)
                    ckbCycle2.Items[j].Selected = true;

                if (ckbCycle2.Items[j].Selected)
                    strMonth = strMonth + ckbCycle2.Items[j].Text.ToString() + "/";
            }

            if (strMonth.Length > 0)
                strMonth = strMonth.Substring(0, strMonth.Length - 1);

            if (ckbFullMonth.Checked)
                strMonth = "End Month/Mid Month/Special Period/Bonus Period/Period 1/Period 2/Period 3/Period 4/Period 5";
        }
        #endregion

        #region ckbFullMonth_CheckedChanged
        /// <summary>
        /// Ticking full month selects every item in both cycle lists and disables them. Unticking
        /// clears every item and re-enables both lists, so the user starts again from no cycle
        /// selected.
        /// </summary>
        protected void ckbFullMonth_CheckedChanged(object sender, EventArgs e)
        {
            if (ckbFullMonth.Checked)
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                    ckbCycle1.Items[i].Selected = true;

                for (int j = 0; j < ckbCycle2.Items.Count; j++)
                    ckbCycle2.Items[j].Selected = true;

                ckbCycle1.Enabled = false;
                ckbCycle2.Enabled = false;
            }
            else
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                    ckbCycle1.Items[i].Selected = false;

                for (int j = 0; j < ckbCycle2.Items.Count; j++)
                    ckbCycle2.Items[j].Selected = false;

                ckbCycle1.Enabled = true;
                ckbCycle2.Enabled = true;
            }
        }
        #endregion

        #region GetCycle
        private string GetCycle()
        {
            string strCycle1 = "";

            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    strCycle1 = ckbCycle1.Items[i].Value.ToString() + "','";
                    strCycle += strCycle1;

                }
            }

            for (int j = 0; j < ckbCycle2.Items.Count; j++)
            {
                if (ckbCycle2.Items[j].Selected)
                {
                    strCycle1 = ckbCycle2.Items[j].Value.ToString() + "','";
                    strCycle += strCycle1;
                }
            }


            if (strCycle.Length > 3)
                strCycle = strCycle.Substring(0, strCycle.Length - 3);

            if (ckbFullMonth.Checked)
                strCycle = "E','M','S','B','1','2','3','4','5";

            return strCycle;
        }
        #endregion

        #region GetCompanyName
        //Step 1 - Get Company Name
        protected string GetCompanyName()
        {
            base.OpenDB();

            string CompanyName = string.Empty;
            // Returns the first row's COMPANY value, trimmed. When the adapter returns false the
            // header name is empty, and when the table has no rows Rows[0] throws.
            bool blnReturn = adpCompanyname.OpenTableCompanyProfile(ref base.DbConn, false, "CompanyTable");

            if (blnReturn == false)
            {
                return "";
            }

            DataRow rowtable = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            CompanyName = rowtable["COMPANY"].ToString().Trim();
            base.CloseDB();
            return CompanyName;
        }
        #endregion

        #region CreateReport
        /// <summary>
        /// Create FlexCel Report with data
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                // The workbook starts empty and is then opened from the template file, which
                // FlexCelReport fills in place.
                XlsFile Result = new XlsFile(true);
                string generateFilename = "Template/TTPaymentReport.xls";

                // Requires an EPayrollToken in session. An empty query code is shown as ALL in the
                // report header.
                string SQuaryCode = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryCode;
                SQuaryCode = (SQuaryCode == "") ? "ALL" : SQuaryCode; 

                if (!string.IsNullOrEmpty(generateFilename))
                {
                    // MapPath resolves the relative template path against this page's folder.
                    Result.Open(MapPath(generateFilename));
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet oTREmployeeList = new DataSet();
                        oTREmployeeList = LoadData();
                        // The template refers to this first table by the name SETTLEMENT, so it is
                        // renamed before AddTable.
                        oTREmployeeList.Tables[0].TableName = "SETTLEMENT";

                        // With no rows the user gets a message and null is returned, so
                        // ExportReport sends no file.
                        if (oTREmployeeList.Tables[0].Rows.Count > 0)
                        {
                            fr.AddTable(oTREmployeeList);

                            fr.SetValue("CompanyName", GetCompanyName());
                            // The header month and year come from the period chosen in the
                            // dropdown.
                            fr.SetValue("MonthAndYear", periodObj.MonthName + " " +periodObj.Year);
                            // strMonth must already have been built by GetPageValue, which
                            // btnGenerate_Click calls first. Otherwise this label is empty.
                            fr.SetValue("Month", strMonth);
                            fr.SetValue("Query", SQuaryCode);
                            fr.SetValue("UserId", sUserId);
                            
                            // Run fills the opened template in Result, and the filled workbook is
                            // returned for ExportReport to save.
                            fr.Run(Result);

                            return Result;
                        }
                        else
                        {
                            Lorrerex.WebUtil.MsgBox.MsgPrompt(Page, "No Data.");
                            return null;
                        }
                    }
                }
                else
                {
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Only errors whose message text contains OutOfMemoryException get the size
                // message, after a forced collection. Every other error shows its own message.
                // Both paths return null, so no file is sent.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();

                    Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }

                Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, ex.Message);
                return null;

            }
        }
        
        /// <summary>
        /// Load the  Data
        /// </summary>
        /// 
        private DataSet LoadData()
        {
            DataSet dsSettlement = new DataSet();
            // The bank and the period are the dropdown values read in Page_Load. The cycle
            // selection is not passed to this call.
            dsSettlement = BankBAL.LoadSettlement(accesstoken,SelectedBank, periodObj, SelectedCountry);
            return dsSettlement;
        }
        #endregion

        #region Export Report
        /// <summary>
        /// Sends the generated workbook as an attachment named TT_PaymentReport.xls. When
        /// CreateReport returned null nothing is sent, and the page renders normally with its
        /// message.
        /// </summary>
        private void ExportReport()
        {
            ExcelFile xls = CreateReport();

            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    string generateFilename = "Template/TTPaymentReport.xls";
                    // Autofits row heights across the whole workbook before it is saved into
                    // memory.
                    xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    xls.Save(ms);
                    ms.Position = 0;
                    // Clears any buffered page output so that only the file bytes go out, with
                    // Content-Length set to the stream length.
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=TT_PaymentReport.xls");
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(ms.ToArray());
                    Response.Flush();
                    // Response.End stops the rest of the page lifecycle, so no page markup is
                    // appended after the file bytes.
                    Response.End();
                }
            }
        }
        #endregion


        #region Store data into Session
        /// <summary>
        /// Builds two values from the ticked boxes in both cycle lists. strCycle joins the item
        /// values with ',' for use inside single quotes and is stored in session. strMonth joins
        /// the item texts with "/" and becomes the report's Month label.
        /// </summary>
        protected void GetPageValue()
        {
            string strCycle1 = "";

            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    strCycle1 = ckbCycle1.Items[i].Value.ToString() + "','";
                    // Each ticked item adds its value plus ','. For example, E and M give E','M','
                    // and trimming the last three characters below leaves E','M.
                    strCycle += strCycle1;

                }
            }

            for (int j = 0; j < ckbCycle2.Items.Count; j++)
            {
                if (ckbCycle2.Items[j].Selected)
                {
                    strCycle1 = ckbCycle2.Items[j].Value.ToString() + "','";
                    strCycle += strCycle1;

                }
            }

            // A single pick such as E',' (4 characters) becomes E. With nothing ticked, strCycle
            // stays empty and is not trimmed.
            if (strCycle.Length > 3)
            {
                strCycle = strCycle.Substring(0, strCycle.Length - 3);
            }

            // Full month overrides the individual picks with every cycle code.
            if (ckbFullMonth.Checked)
                strCycle = "E','M','S','B','1','2','3','4','5";


            Session["strCycle"] = strCycle;

            // Each text gets a trailing slash, and the last one is cut below. For example, texts
            // "End Month" and "Mid Month" give "End Month/Mid Month".
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    strMonth = strMonth + ckbCycle1.Items[i].Text.ToString() + "/";
                }
            }

            for (int j = 0; j < ckbCycle2.Items.Count; j++)
            {
                if (ckbCycle2.Items[j].Selected)
                {
                    strMonth = strMonth + ckbCycle2.Items[j].Text.ToString() + "/";
                }
            }

            if (strMonth.Length > 0)
            {
                strMonth = strMonth.Substring(0, strMonth.Length - 1);
            }

            // Full month replaces the built label with a fixed list of all cycle names.
            if (ckbFullMonth.Checked)
                strMonth = "End Month/Mid Month/Special Period/Bonus Period/Week 1/Week 2/Week 3/Week 4/Week 5";
        }
        #endregion

        /// <summary>
        /// GetPageValue must run before ExportReport, because CreateReport puts strMonth into the
        /// report header.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            GetPageValue();
            ExportReport();
        }

    }
}
