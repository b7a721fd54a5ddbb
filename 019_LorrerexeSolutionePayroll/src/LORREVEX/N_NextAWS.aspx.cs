/*
 * Drives a web page that lists bonus-due records for the current payroll period and cycle,
 * generates them, processes the checked rows and clears them through the employee service, and
 * exports the listed rows to an Excel report. The postback handlers read the department,
 * employment type and view filters. They call a service, then call LoadBonusDue to rebind the grid
 * and reset the buttons. LoadBonusDue stores the last result set in Session["ds_bonus_due"], which
 * CreateReport reads later for the export. Static web methods serve client script: record details,
 * bonus amounts and the per-employment-type bonus code mapping, each building its own access token
 * from session values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.OleDb;
using System.IO;
using System.Drawing;
using Lorrerex.eSolution.ePayroll.BO;
using System.Diagnostics;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using FlexCel.Report;
using System.Threading.Tasks;
using System.Web.Services;
using AjaxControlToolkit;
using System.Web.Script.Serialization;

namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    /// <summary>
    /// Every service call here passes the IsNextAWSUpdate flag as "T", so the calls made from this
    /// page are flagged the same way.
    /// </summary>
    public class N_NextAWS : EPayrollBasePage
    {
        /// <summary>
        /// Reassigned at the start of every request in Page_Load, because page fields are not kept
        /// between postbacks; the instance handlers pass it to each service call.
        /// </summary>
        private AccessToken accesstoken;
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected Button btnGenerate;
        protected Button btnClear;
        protected Button btnProcess;
        protected Button btnGenerateReport;
        protected DropDownList ddlViewRecordFrom;
        protected CustomDropDown.ePayrollDropDown ddlDepartment;
        protected DropDownList ddlEmploymentType;
        protected TextBox txtAllowanceCode;
        protected CheckBox chkHiredAfter;
        protected TextBox txtHiredAfter;
        protected CheckBox chkResignedAfter;
        protected TextBox txtResignedAfter;
        protected CheckBox chkUnconfirmedStaff;
        protected System.Web.UI.HtmlControls.HtmlGenericControl tdCheckWdith;
        protected System.Web.UI.HtmlControls.HtmlTableCell tdCheckPay;
        protected CheckBox chkPaymentAll;
        protected GridView gvWageSetup;
        protected TextBox txtBonusAmount;
        protected TextBox txtTotalWage;
        protected TextBox txtEmploymentType;
        protected TextBox txtNationality;
        protected TextBox txtWorkPayPeriod;
        protected TextBox txtHiredDate;
        protected TextBox txtBonusDue;
        protected TextBox txtConfirmation;
        protected TextBox txtOccupation;
        protected TextBox txtEducation;
        protected TextBox txtJobGrade;
        protected TextBox txtDepartment;

        /// <summary>
        /// Runs on every request. The first-request branch fills the department list and starts
        /// with Process, Clear and Report disabled until LoadBonusDue finds rows.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            txtAllowanceCode.Attributes.Add("readonly", "readonly");
            if (!IsPostBack)
            {
                LoadCodeAndBindDropDown();
                btnProcess.Enabled = false;
                btnClear.Enabled = false;
                btnGenerateReport.Enabled = false;
                chkUnconfirmedStaff.Checked = false;
                chkUnconfirmedStaff.Visible = false;
                
            }
            // Runs on every request, including postbacks, so each date box is enabled only while
            // its checkbox is ticked.
            if (!chkHiredAfter.Checked) txtHiredAfter.Attributes.Add("disabled", "disabled"); else txtHiredAfter.Attributes.Remove("disabled");
            if (!chkResignedAfter.Checked) txtResignedAfter.Attributes.Add("disabled", "disabled"); else txtResignedAfter.Attributes.Remove("disabled");
            LoadValidationDialog(350, false);
            JqueryConfirmDialog(85);
            txtAllowanceCode.Attributes.Add("readony", "readyonly");
        }

        /// <summary>
        /// PreRender runs after the event handlers. Any view other than "F" therefore ends with
        /// Process and Generate disabled, even where LoadBonusDue just enabled Process.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (ddlViewRecordFrom.SelectedValue != "F")
            {
                btnProcess.Enabled = false;
                btnGenerate.Enabled = false;
            }
            else
            {
                btnGenerate.Enabled = true;
            }
        }

        /// <summary>
        /// Binds the active "DEP" codes to the department list. It adds a computed column that
        /// joins the second column with the first in brackets; for example, description "Finance"
        /// and code "FIN" give "Finance [FIN]". The view is sorted by the description column.
        /// </summary>
        private void LoadCodeAndBindDropDown()
        {
            var codeFilterBy = new BO.Code();
            codeFilterBy.Category.Code = "DEP";
            codeFilterBy.IsActive = 1;
            var cClient = new CodeService.CodeBALClient();
            System.Data.DataTable dtCode = cClient.LoadCodeandDescriptionbyCategoryandIsActive(codeFilterBy, accesstoken).Tables[0];
            if (dtCode.Rows.Count > 0)
            {
                DataColumn dcCode = dtCode.Columns.Add("DESC_CODE");
                dcCode.Expression = dtCode.Columns[1].ColumnName + "+' ['+" + dtCode.Columns[0].ColumnName + "+']'";
                dtCode.DefaultView.Sort = dtCode.Columns[1].ColumnName + " ASC";
                ddlDepartment.DataSource = dtCode;
                ddlDepartment.DataBind();
            }
            // Both inserts go to index 0, so the final order is the blank item, then "--ALL--",
            // then the departments. "ALL" is preselected.
            ddlDepartment.Items.Insert(0, new ListItem("--ALL--", "ALL"));
            ddlDepartment.Items.Insert(0, new ListItem("", ""));
            ddlDepartment.SelectedValue = "ALL";
        }


        /// <summary>
        /// Asks the service to create bonus-due records for the current period and cycle using the
        /// page filters, then reloads the grid. The employment type is passed as the raw list
        /// value, e.g. "HR", whereas LoadBonusDue expands it into a group of codes.
        /// </summary>
        protected void GenerateBonusDue()
        {
            try
            {
                EmployeeService.EmployeeBALClient client = new EmployeeService.EmployeeBALClient();
                BO.FilterBy filterBy = new BO.FilterBy();
                filterBy.Department = ddlDepartment.SelectedValue;
                filterBy.EmploymentType = ddlEmploymentType.SelectedValue;
                filterBy.Period.Value = LoginSession.Period;
                filterBy.Period.sCycle = LoginSession.Cycle;
                filterBy.Code = txtAllowanceCode.Text;
                filterBy.Query.XQuery = EPayrollSession.XQuery;
                filterBy.Query.UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
                // Set to false here whatever the unconfirmed-staff checkbox shows.
                filterBy.UnconfirmedStaff = false;
                // An unticked box, or a ticked box with blank text, both send default(DateTime).
                // Non-blank text is parsed with Convert.ToDateTime, which throws on text that is
                // not a date.
                if (chkHiredAfter.Checked) filterBy.HiredAfter = txtHiredAfter.Text.Trim() == string.Empty ? default(DateTime) : Convert.ToDateTime(txtHiredAfter.Text); else filterBy.HiredAfter = default(DateTime);
                if (chkResignedAfter.Checked) filterBy.ResignedAfter = txtResignedAfter.Text.Trim() == string.Empty ? default(DateTime) : Convert.ToDateTime(txtResignedAfter.Text); else filterBy.ResignedAfter = default(DateTime);
                filterBy.IsNextAWSUpdate = "T";
                client.GenerateBonusDue(filterBy.Period.Value, filterBy, accesstoken);
                MsgBoxPayroll(this.Page, MessageIcon.Info, "Generated Successfully.");
                LoadBonusDue();

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Reloads the grid from the service and stores the result set in Session["ds_bonus_due"]
        /// for the report export. It then sets the buttons, row colours and checkboxes from the row
        /// count and the selected view.
        /// </summary>
        protected void LoadBonusDue()
        {
            EmployeeService.EmployeeBALClient client = new EmployeeService.EmployeeBALClient();
            BO.FilterBy filterBy = new BO.FilterBy();
            filterBy.Period.Value = LoginSession.Period;
            filterBy.Department = ddlDepartment.SelectedValue;
            filterBy.Query.XQuery = EPayrollSession.XQuery;
            filterBy.Query.UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
            filterBy.Period.sCycle = LoginSession.Cycle;
            // Each group value is several codes separated by ',' with no outer quotes; "IC" maps
            // to a single code. Any other selection leaves EmploymentType unset.
            if (ddlEmploymentType.SelectedValue == "HR")
            {
                filterBy.EmploymentType = "HRRT','HRCO";
            }
            else if (ddlEmploymentType.SelectedValue == "ME")
            {
                filterBy.EmploymentType = "MRRT','MRPE','MRPO','HRFM','HRGE','MRGE";
            }
            else if (ddlEmploymentType.SelectedValue == "SE")
            {
                filterBy.EmploymentType = "SAEE','SATM','SAGA";
            }
            else if (ddlEmploymentType.SelectedValue == "IC")
            {
                filterBy.EmploymentType = "HRIC";
            }
            // View "F" asks for payment status 'U' or 'F', and "N" for 'N'. Any other value is
            // wrapped in single quotes with embedded quotes doubled; for example, "P" becomes
            // "'P'".
            if (ddlViewRecordFrom.SelectedValue == "F") filterBy.IsPayment = "'U','F'"; else if (ddlViewRecordFrom.SelectedValue == "N") filterBy.IsPayment = "'N'"; else filterBy.IsPayment = "'" + ddlViewRecordFrom.SelectedValue.Replace("'", "''") + "'";
            filterBy.IsNextAWSUpdate = "T";
            DataSet dsBonus = client.GetBonusDueAmount(LoginSession.Period, filterBy, accesstoken);
            // Renamed so the report template can refer to the table as "dtBonus" after
            // CreateReport adds the data set.
            dsBonus.Tables[0].TableName = "dtBonus";
            Session["ds_bonus_due"] = dsBonus;
            gvWageSetup.DataSource = dsBonus;
            gvWageSetup.DataBind();
            // With no rows, only Generate stays enabled. Process, Clear and Report need at least
            // one row.
            if (gvWageSetup.Rows.Count == 0)
            {
                btnProcess.Enabled = false;
                btnClear.Enabled = false;
                btnGenerate.Enabled = true;
                btnGenerateReport.Enabled = false;

            }
            else
            {
                btnProcess.Enabled = true;
                btnClear.Enabled = true;
                btnGenerateReport.Enabled = true;
                if (ddlViewRecordFrom.SelectedValue != "F")
                {
                    // Outside view "F", marks the first cell of each row by its IS_PAYMENT data
                    // key: "P" turns yellow and "T" light pink, other values stay unchanged.
                    Parallel.For(0, gvWageSetup.Rows.Count, (i) =>
                     {
                         string isPayment = gvWageSetup.DataKeys[i]["IS_PAYMENT"].ToString().Trim();
                         CheckBox chkIsPayment = (CheckBox)gvWageSetup.Rows[i].FindControl("chkIsPayment");
                         if (isPayment == "P")
                         {
                             gvWageSetup.Rows[i].Cells[0].BackColor = Color.Yellow;
                         }

                         if (isPayment == "T")
                         {
                             gvWageSetup.Rows[i].Cells[0].BackColor = Color.LightPink;
                         }
                     });
                }

                // In view "F" every row is pre-checked for processing and the select-all box is
                // usable. In other views each row checkbox is unchecked and disabled, so Process
                // has nothing to send.
                for (int i = 0; i < gvWageSetup.Rows.Count; i++)
                {
                    CheckBox chkIsPayment = (CheckBox)gvWageSetup.Rows[i].FindControl("chkIsPayment");
                    if (ddlViewRecordFrom.SelectedValue == "F")
                    {
                        chkIsPayment.Checked = true;
                        chkPaymentAll.Enabled = true;
                    }
                    else
                    {
                        chkIsPayment.Checked = false;
                        chkIsPayment.Enabled = false;
                        chkPaymentAll.Enabled = false;
                    }
                }

                if (ddlViewRecordFrom.SelectedValue == "F")
                {
                    chkPaymentAll.Checked = true;
                    btnClear.Enabled = true;

                }
                else
                {
                    chkPaymentAll.Checked = false;
                    btnClear.Enabled = false;
                }
            }
        }


        


        /// <summary>
        /// Returns the detail rows for one record. Being static, it has no page instance, so the
        /// token is assembled from session values. The first result table becomes the typed list;
        /// the second table is serialized to JSON onto the first item.
        /// </summary>
        [WebMethod]
        public static List<BO.BonueDueDetail> GetDetailsByID(Dictionary<string, object> param)
        {
            int iD = Convert.ToInt32(param["ID"]);
            // Single quotes in the employment type and cycle are doubled before they are passed
            // on.
            string empType = param["EmpType"].ToString().Replace("'", "''");
            string cycle = param["Cycle"].ToString().Replace("'", "''");
            var accesstoken = new AccessToken();
            accesstoken.SqlServer = EPayrollSession.SqlServerName;
            accesstoken.CompanyKey = LoginSession.Company;
            accesstoken.User.UserID = EPayrollSession.Empno;
            accesstoken.IsEncrypt = EPayrollSession.IsEncrypt;
            EmployeeService.EmployeeBALClient client = new EmployeeService.EmployeeBALClient();
            BO.FilterBy filterBy = new BO.FilterBy();
            filterBy.ID = iD;
            filterBy.Period.sCycle = cycle;
            filterBy.Period.Value = LoginSession.Period;
            filterBy.EmploymentType = empType;
            filterBy.IsNextAWSUpdate = "T";
            List<BO.BonueDueDetail> lstBonusDue = new List<BO.BonueDueDetail>();
            DataSet dsBonus = new DataSet();
            dsBonus = client.GetBonusDueDetailsByID(filterBy, accesstoken);
            // lstBonusDue[0] is read below, so the service must return at least one row in its
            // first table.
            lstBonusDue = CollectionHelper.ConvertTo<BO.BonueDueDetail>(dsBonus.Tables[0]);
            DataTable dt = dsBonus.Tables[1];
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            Dictionary<string, object> row;
            // Turns each row of the second table into a column-name-to-value dictionary, so the
            // serializer emits an array of objects keyed by column name.
            foreach (DataRow rowTmp in dt.Rows)
            {
                row = new Dictionary<string, object>();
                foreach (DataColumn col in dt.Columns)
                {
                    row.Add(col.ColumnName, rowTmp[col]);
                }
                rows.Add(row);
            }
            lstBonusDue[0].Json = serializer.Serialize(rows);
            return lstBonusDue;
        }


        protected void ddlDepartment_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadBonusDue();
        }

        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            GenerateBonusDue();
        }

        /// <summary>
        /// Sends each checked grid row to the service as a one-element list, making one service
        /// call per checked row. A blank mapped bonus code stops the handler with a warning before
        /// any call.
        /// </summary>
        protected void btnProcess_Click(object sender, EventArgs e)
        {
            if (txtAllowanceCode.Text.Trim() == string.Empty)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Bonus code mapping are not found. Please contact to your Adminstrator.");
                return;
            }
            EmployeeService.EmployeeBALClient client = new EmployeeService.EmployeeBALClient();
            try
            {
                BO.BonusDue bonusDue = new BO.BonusDue();
                List<BonusDue> bonusDueList = new List<BonusDue>();
                for (int k = 0; k < gvWageSetup.Rows.Count; k++)
                {
                    bonusDueList = new List<BonusDue>();
                    CheckBox chkStatus = (CheckBox)gvWageSetup.Rows[k].FindControl("chkIsPayment");
                    if (chkStatus.Checked)
                    {
                        BO.BonusDue bonusDueData = new BO.BonusDue();
                        // Row values come from the grid DataKeys. AUTOID and CAREERID are cast
                        // directly to int, so those keys must hold int values.
                        bonusDue.AUTOID = (int)gvWageSetup.DataKeys[k].Values["AUTOID"];
                        bonusDue.AWS_DATE = Convert.ToDateTime(gvWageSetup.DataKeys[k].Values["AWS_DATE"]);
                        bonusDue.NEXT_AWS_DATE = Convert.ToDateTime(gvWageSetup.DataKeys[k].Values["NEXT_AWS_DATE"]);
                        HiddenField hfBonusDueAmt = (HiddenField)gvWageSetup.Rows[k].FindControl("hfBonusDueAmt");
                     
                        // Each processed row is sent with payment flag "N" and a zero amount,
                        // stamped with the login period and the mapped bonus code.
                        bonusDue.IS_PAYMENT = "N";
                        bonusDue.EMP_NO = gvWageSetup.DataKeys[k].Values["EMP_NO"].ToString().Trim();
                        bonusDue.Period.Value = LoginSession.Period;
                        bonusDue.BONUS_CODE = txtAllowanceCode.Text;
                        bonusDue.PERIOD = LoginSession.Period;
                        bonusDue.BONUS_DUE_AMT = 0;
                        bonusDue.CYCLE = LoginSession.Cycle;
                        bonusDue.Period.sCycle = LoginSession.Cycle;
                        // For employment types HR and IC the cycle follows the AWS date instead of
                        // the login cycle. Days 1 to 15 give "M", and day 16 onward gives "E"; for
                        // example, the 15th gives "M" and the 16th gives "E".
                        if (ddlEmploymentType.SelectedValue == "HR" || ddlEmploymentType.SelectedValue == "IC")
                        {
                            if (bonusDue.AWS_DATE.Day < 16)
                                bonusDue.CYCLE = "M";
                            else
                                bonusDue.CYCLE = "E";
                        }
                        bonusDueList.Add(bonusDue);
                        BO.FilterBy filterBy = new BO.FilterBy();
                        filterBy.Period.Value = LoginSession.Period;
                        filterBy.Period.sCycle = LoginSession.Cycle;
                        filterBy.IsNextAWSUpdate = "T";
                        // The filter identifies the row by its CAREERID key and employee number,
                        // separately from the AUTOID carried in the record.
                        filterBy.ID = (int)gvWageSetup.DataKeys[k].Values["CAREERID"];
                        filterBy.EmpNo = bonusDue.EMP_NO;
                        client.ProcessBonusDue(bonusDueList, filterBy, accesstoken);
                    }
                }
                // Reloaded after the loop so the grid and buttons reflect the processed state
                // before the success message appears.
                LoadBonusDue();
                MsgBoxPayroll(this.Page, MessageIcon.Success, "Process completed.");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes every row shown in the grid, checked or not, in a single service call.
        /// </summary>
        protected void btnClear_Click(object sender, EventArgs e)
        {
            EmployeeService.EmployeeBALClient client = new EmployeeService.EmployeeBALClient();
            BO.FilterBy filterBy = new BO.FilterBy();
            for (int k = 0; k < gvWageSetup.Rows.Count; k++)
            {
                // ID is overwritten on each pass and ends as the last row's AUTOID. The AutoID
                // list accumulates every row's AUTOID.
                filterBy.ID = Convert.ToInt32(gvWageSetup.DataKeys[k]["AUTOID"]);
                filterBy.AutoID.Add(filterBy.ID);
            }
            filterBy.IsNextAWSUpdate = "T";
            client.DeleteBonusDue(filterBy, accesstoken);
            // Unbinding leaves Rows.Count at zero, so the first branch below runs and only
            // Generate stays enabled.
            gvWageSetup.DataSource = null;
            gvWageSetup.DataBind();

            if (gvWageSetup.Rows.Count == 0)
            {
                btnProcess.Enabled = false;
                btnClear.Enabled = false;
                btnGenerate.Enabled = true;
                btnGenerateReport.Enabled = false;

            }
            else
            {
                btnProcess.Enabled = true;
                btnClear.Enabled = true;
                btnGenerateReport.Enabled = true;
            }
            MsgBoxPayroll(this.Page, MessageIcon.Success, "Clear successful.");


        }

        /// <summary>
        /// Reloads the mapped bonus code for the chosen employment type into the read-only box,
        /// then shows the unconfirmed-staff checkbox only for "ME" and "SE", then reloads the grid.
        /// A blank selection leaves the previous code in the box.
        /// </summary>
        protected void ddlEmploymentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            EmployeeService.EmployeeBALClient client = new EmployeeService.EmployeeBALClient();
            BonusMapping bonusMapping = new BonusMapping();
            // The mapped code is refreshed when a mapping row exists. Otherwise the read-only box
            // is cleared, so the Process button warns that no mapping is found.
            if (ddlEmploymentType.SelectedValue != string.Empty)
            {
                AccessTokenDB accessTokenDb = new AccessTokenDB();
                accessTokenDb = GetAccessTokenDB();
                DataSet dsLoadBonus = client.LoadBonusMappingByEmpType(ddlEmploymentType.SelectedValue, accessTokenDb);
                if (dsLoadBonus != null && dsLoadBonus.Tables.Count > 0 && dsLoadBonus.Tables[0].Rows.Count > 0)
                {
                    txtAllowanceCode.Text = dsLoadBonus.Tables[0].Rows[0]["BONU_CODE"].ToString();
                }
                else
                {
                    txtAllowanceCode.Text = string.Empty;
                }


            }

            if (ddlEmploymentType.SelectedValue == "ME" || ddlEmploymentType.SelectedValue == "SE")
            {
                chkUnconfirmedStaff.Checked = true;
                chkUnconfirmedStaff.Visible = true;
            }
            else
            {
                chkUnconfirmedStaff.Checked = false;
                chkUnconfirmedStaff.Visible = false;
            }

            LoadBonusDue();
        }

        /// <summary>
        /// Looks up the bonus amount for an allowance code in the login year and returns it as a
        /// string. The token is built from session values because the method is static;
        /// Convert.ToInt32 throws if the year is not numeric.
        /// </summary>
        [WebMethod]
        public static string GetBonusDueAmount(Dictionary<string, object> param)
        {
            string sCode = param["ALLOWCODE"].ToString();
            var accesstoken = new AccessToken();
            accesstoken.SqlServer = EPayrollSession.SqlServerName;
            accesstoken.CompanyKey = LoginSession.Company;
            accesstoken.User.UserID = EPayrollSession.Empno;
            accesstoken.IsEncrypt = EPayrollSession.IsEncrypt;
            AllowanceService.AllowanceBALClient client = new AllowanceService.AllowanceBALClient();
            var val = client.GetBonusAmountByAllowanceCode(sCode, System.Convert.ToInt32(LoginSession.Year), accesstoken);
            return val.ToString();
        }

        protected void ddlViewRecordFrom_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadBonusDue();
        }

        /// <summary>
        /// Requests a fresh access token instead of using the field, then looks up the company name
        /// by the session company code for the report header.
        /// </summary>
        protected string GetCompanyName()
        {
            Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken = GetAccessToken();
            Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient client = new CompanyService.CompanyBALClient();
            Lorrerex.eSolution.ePayroll.BO.Company company = new BO.Company();
            company.Code = EPayrollSession.sCompanyCode;
            return client.LoadNamebyCode(company, accessToken);

        }

        /// <summary>
        /// Fills the Excel template from the result set saved by LoadBonusDue. It returns null,
        /// with a message where one applies, when there is no saved data or the template path is
        /// empty. It also returns null when an error occurs.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport()
        {
            try
            {
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                string _filename = "../Upload/Template/BonusDueReport.xls";
                DataSet ds = (DataSet)Session["ds_bonus_due"];
                if (!string.IsNullOrEmpty(_filename))
                {
                    xls.Open(MapPath(_filename));
                    using (FlexCelReport flexReport = new FlexCelReport())
                    {
                        if (ds != null)
                        {
                            flexReport.AddTable(ds);
                            // The report type shown is the visible text of the selected view
                            // option, not its value.
                            flexReport.SetValue("reporttype", ddlViewRecordFrom.SelectedItem.Text);
                            flexReport.SetValue("CompanyName", GetCompanyName());
                            flexReport.SetValue("Date", DateTime.Now);
                            flexReport.SetValue("UserId", EPayrollSession.sUserId);
                        }
                        else
                        {
                            return null;
                        }
                        flexReport.Run(xls);
                        return xls;
                    }
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Out-of-memory failures are detected by searching the message text. They get a
                // size warning instead of the raw error.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {

                    GC.Collect();

                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "The Data Size is too large, please shorten the date range!");

                    return null;

                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Streams the generated workbook to the browser as BonusDueReport.xls. If no data is
        /// saved, the info message is shown and CreateReport returns null, so nothing is sent.
        /// </summary>
        protected void btnGenerateReport_Click(object sender, EventArgs e)
        {
            if (Session["ds_bonus_due"] == null) MsgBoxPayroll(this.Page, MessageIcon.Info, "Record not found.");
            FlexCel.Core.ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    // Row heights are autofitted across the workbook before saving, so wrapped
                    // text fits.
                    xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    xls.Save(ms);
                    ms.Position = 0;
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=BonusDueReport.xls");
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(ms.ToArray());
                    // Echoes the hidden TokenValue back as a cookie named fileDownloadToken
                    // alongside the file.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    // Response.End stops the request here, so no page markup follows the file
                    // bytes.
                    Response.End();
                }
            }
        }


        /// <summary>
        /// Saves the mapping for the four employment types in fixed order: ALLOW1 for HR, ALLOW2
        /// for ME, ALLOW3 for SE and ALLOW4 for IC. It returns "s" on success; if saving throws,
        /// the exception message is returned instead.
        /// </summary>
        [WebMethod]
        public static string UpdateBonusCodeMapping(Dictionary<string, object> param)
        {
            try
            {
                var accesstoken = new AccessTokenDB();
                accesstoken.SqlServer = EPayrollSession.SqlServerName;
                accesstoken.CompanyKey = LoginSession.Company;
                // AccessTokenDB takes the employee number directly as User, unlike AccessToken,
                // which sets User.UserID.
                accesstoken.User = EPayrollSession.Empno;
                accesstoken.IsEncrypt = EPayrollSession.IsEncrypt;
                EmployeeService.EmployeeBALClient client = new EmployeeService.EmployeeBALClient();

                List<BonusMapping> lstBonusMapping = new List<BonusMapping>();
                BonusMapping bonusMapping = new BonusMapping();
                bonusMapping.BONU_CODE = param["ALLOW1"].ToString();
                bonusMapping.EMP_TYPE = "HR";
                lstBonusMapping.Add(bonusMapping);
                bonusMapping = new BonusMapping();
                bonusMapping.BONU_CODE = param["ALLOW2"].ToString();
                bonusMapping.EMP_TYPE = "ME";
                lstBonusMapping.Add(bonusMapping);
                bonusMapping = new BonusMapping();
                bonusMapping.BONU_CODE = param["ALLOW3"].ToString();
                bonusMapping.EMP_TYPE = "SE";
                lstBonusMapping.Add(bonusMapping);
                bonusMapping = new BonusMapping();
                bonusMapping.BONU_CODE = param["ALLOW4"].ToString();
                bonusMapping.EMP_TYPE = "IC";
                lstBonusMapping.Add(bonusMapping);
                try
                {
                    client.SaveBonusMapping(lstBonusMapping, accesstoken);
                }
                catch (Exception ex)
                {
                    // Both branches return the message text, so any save error reaches the caller
                    // as a string rather than an exception.
                    if (ex.Message.Contains("nocode"))
                    {
                        return ex.Message;
                    }
                    else
                        return ex.Message;
                }

                return "s";
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Performs the same mapped-code lookup as the employment type handler, but leaves the grid
        /// and the unconfirmed-staff checkbox untouched.
        /// </summary>
        protected void btnLoadBonuCodeByEmpType_Click(object sender, EventArgs e)
        {
            EmployeeService.EmployeeBALClient client = new EmployeeService.EmployeeBALClient();
            BonusMapping bonusMapping = new BonusMapping();
            if (ddlEmploymentType.SelectedValue != string.Empty)
            {
                AccessTokenDB accessTokenDb = new AccessTokenDB();
                accessTokenDb = GetAccessTokenDB();
                DataSet dsLoadBonus = client.LoadBonusMappingByEmpType(ddlEmploymentType.SelectedValue, accessTokenDb);
                if (dsLoadBonus != null && dsLoadBonus.Tables.Count > 0 && dsLoadBonus.Tables[0].Rows.Count > 0)
                {
                    txtAllowanceCode.Text = dsLoadBonus.Tables[0].Rows[0]["BONU_CODE"].ToString();
                }
                else
                {
                    txtAllowanceCode.Text = string.Empty;
                }


            }
        }

        /// <summary>
        /// Returns the mapped bonus codes for HR, ME, SE and IC in the order the service returns
        /// the rows, skipping rows of any other type. An empty table gives four empty strings; a
        /// null data set or one with no tables gives an empty list.
        /// </summary>
        [WebMethod]
        public static List<string> LoadMapping()
        {
            EmployeeService.EmployeeBALClient client = new EmployeeService.EmployeeBALClient();
            BonusMapping bonusMapping = new BonusMapping();
            AccessTokenDB accessTokenDb = new AccessTokenDB();
            accessTokenDb.SqlServer = EPayrollSession.SqlServerName;
            accessTokenDb.CompanyKey = LoginSession.Company;
            accessTokenDb.User = EPayrollSession.Empno;
            accessTokenDb.IsEncrypt = EPayrollSession.IsEncrypt;
            DataSet ds = client.LoadBonusMapping(accessTokenDb);
            List<string> lstBonus = new List<string>();
            if (ds != null && ds.Tables.Count > 0)
            {
                DataTable tblResult = ds.Tables[0];
                if (tblResult != null && tblResult.Rows.Count > 0)
                {
                    for (int i = 0; i < tblResult.Rows.Count; i++)
                    {
                        DataRow dr = tblResult.Rows[i];
                        if (dr["EMP_TYPE"].ToString().Trim() == "HR")
                            lstBonus.Add(dr["BONU_CODE"].ToString().Trim());
                        if (dr["EMP_TYPE"].ToString().Trim() == "ME")
                            lstBonus.Add(dr["BONU_CODE"].ToString().Trim());
                        if (dr["EMP_TYPE"].ToString().Trim() == "SE")
                            lstBonus.Add(dr["BONU_CODE"].ToString().Trim());
                        if (dr["EMP_TYPE"].ToString().Trim() == "IC")
                            lstBonus.Add(dr["BONU_CODE"].ToString().Trim());
                    }
                }
                else
                {
                    lstBonus.Add("");
                    lstBonus.Add("");
                    lstBonus.Add("");
                    lstBonus.Add("");
                }
            }

            return lstBonus;
        }

        /// <summary>
        /// Formats a date for grid binding. Null, DBNull and any year before 1900 show as blank;
        /// for example, default(DateTime), whose year is 1, yields "".
        /// </summary>
        public string GetDateFormat(object value)
        {
            if (value != DBNull.Value && value != null && Convert.ToDateTime(value).Year >= 1900)
                return Convert.ToDateTime(value).ToShortDateString();
            else
                return "";
        }
    }
}
