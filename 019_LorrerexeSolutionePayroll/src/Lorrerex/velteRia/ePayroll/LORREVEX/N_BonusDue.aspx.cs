/*
 * Runs a bonus-due screen. Filters for department, employment type and payment status pull rows
 * from the employee service into a grid with payment checkboxes, where users can mark rows for
 * payment, delete them or export them to a spreadsheet. A progress-bar task generates new
 * bonus-due records employee by employee and sets a session flag, which a follow-up button checks
 * before reloading the grid. Employment type picks the mapped bonus code, and a retention code
 * held in a hidden field decides whether retention rows are included or left out. Static web
 * methods serve client scripts with row details, mapping codes and bonus amounts, building their
 * access token from session values.
 */
#region NameSpace

using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using System.Drawing;
using FlexCel.Core;
using System.IO;
using Lorrerex.DbUtil;
using System.Text;
using System.Web.Services;
using System.Web.Script.Serialization;

#endregion Using

#region NameSpace Created

using Lorrerex.eSolution.ePayroll.Core;
using BO = Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.SingaporePayEngineService;
using Lorrerex.eSolution.ePayroll.BO;

#endregion NameSpace Created

#region HRP

//FileName      :N_BonusDue.aspx.cs
//Description   :N_BonusDue Class
//Module Title  :Monthly Routine
//Module Name   :Monthly Routine
//Table Name    :BONUS_DUE,CAREERS,EMPLOYEE,CODE
//Version	    :v2.7.5.6
//Date Created	:29/09/2016

#endregion HRP

namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class N_BonusDue : EPayrollBasePage
    {
        /// <summary>
        /// Fetched again on every request in Page_Load, since each request creates a new page
        /// instance; the handlers below pass it to their service calls.
        /// </summary>
        BO.AccessToken accesstoken;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Must run before any handler that calls a service, because event handlers fire after
            // Page_Load.
            accesstoken = GetAccessToken();
            txtAllowanceCode.Attributes.Add("readonly", "readonly");
            if (!IsPostBack)
            {
                // Cleared on first load so btnLoadAfterProcessed does not reload the grid from an
                // earlier generation run.
                Session["session_bonus_due_done"] = null;
                LoadCodeAndBindDropDown();
                btnProcess.Enabled = false;
                btnClear.Enabled = false;
                btnGenerateReport.Enabled = false;
                // The amount row shows only for the IC employment type, whose single amount
                // btnProcess_Click applies to every row.
                trIcrw.Visible = ddlEmploymentType.SelectedValue == "IC" ? true : false;
                chkUnconfirmedStaff.Checked = true;
                //Retention Bonus
                txtRetentionBonus.Visible = false;
            }
            // Runs on every request so each date box's disabled attribute follows its checkbox
            // after each postback.
            if (!chkHiredAfter.Checked)
                txtHiredAfter.Attributes.Add("disabled", "disabled");
            else
                txtHiredAfter.Attributes.Remove("disabled");
            if (!chkResignedAfter.Checked)
                txtResignedAfter.Attributes.Add("disabled", "disabled");
            else
                txtResignedAfter.Attributes.Remove("disabled");

            LoadValidationDialog(350, false);
            JqueryConfirmDialog(85);
            // These are the same two group IDs that UpdateBonusCodeMapping checks on the server.
            if (EPayrollSession.sGroupId == "ADM" ||
                EPayrollSession.sGroupId == "ADMIN")
            {
                btnMappingSetup.Visible = true;
            }
            else
            {
                btnMappingSetup.Visible = false;
            }
            txtAllowanceCode.Attributes.Add("readony", "readyonly");
            pbProcessStatus.Maximum = 100;
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Loads active department codes into the department list, sorted by description, then adds
        /// a blank entry and an ALL entry at the top.
        /// </summary>
        private void LoadCodeAndBindDropDown()
        {
            BO.Code bo = new BO.Code();
            bo.Category.Code = "DEP";
            bo.IsActive = 1;
            CodeService.CodeBALClient obj = new CodeService.CodeBALClient();
            //Department
            DataTable dtDepartment = obj.LoadCodeandDescriptionbyCategoryandIsActive(bo, accesstoken).Tables[0];
            if (dtDepartment.Rows.Count > 0)
            {
                DataColumn newColumn = dtDepartment.Columns.Add("DESC_CODE");
                // The expression column shows the description followed by the code in brackets,
                // built from columns 1 and 0; a row with description Finance and code FIN shows
                // "Finance [FIN]".
                newColumn.Expression = dtDepartment.Columns[1].ColumnName + "+' ['+" + dtDepartment.Columns[0].ColumnName + "+']'";
                // Binding a DataTable binds its DefaultView, so this sort sets the order of the
                // list items.
                dtDepartment.DefaultView.Sort = dtDepartment.Columns[1].ColumnName + " ASC";
                ddlDepartment.DataSource = dtDepartment;
                ddlDepartment.DataBind();
            }
            ddlDepartment.Items.Insert(0, new ListItem("--ALL--", "ALL"));
            // Inserted at index 0 after ALL, so the blank item comes first and ALL second; both
            // are added even when no departments were loaded.
            ddlDepartment.Items.Insert(0, new ListItem(string.Empty, string.Empty));
            ddlDepartment.SelectedValue = "ALL";
        }

        /// <summary>
        /// Queries bonus-due rows for the login period, department and employment type and binds
        /// them to the grid. It stores the dataset in session for the report and sets button and
        /// checkbox states from the result.
        /// </summary>
        protected void LoadBonusDue()
        {
            EmployeeService.EmployeeBALClient obj = new EmployeeService.EmployeeBALClient();
            BO.FilterBy filterBy = new BO.FilterBy();
            filterBy.Period.Value = LoginSession.Period;
            filterBy.Department = ddlDepartment.SelectedValue;
            filterBy.Query.XQuery = EPayrollSession.XQuery;
            filterBy.Query.UQuery = Adapters.EMSGlobal.UserQuery();
            filterBy.Period.sCycle = LoginSession.Cycle;

            if (ddlEmploymentType.SelectedValue == "HR")
            {
                // Each group holds several codes joined by ',' without outer quotes, unlike
                // IsPayment below, which carries its own quotes. Any other selection, ML included,
                // leaves EmploymentType as FilterBy sets it.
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
            
            // F shows both U and F rows. Any other value is wrapped in single quotes as one code,
            // so the empty selection becomes two quotes with nothing between them.
            if (ddlViewRecordFrom.SelectedValue == "F")
                filterBy.IsPayment = "\'U\',\'F\'";
            else if (ddlViewRecordFrom.SelectedValue == "N")
                filterBy.IsPayment = "\'" + "N" + "\'";
            else
                filterBy.IsPayment = "\'" + ddlViewRecordFrom.SelectedValue + "\'";

            //Retention Bonus
            string retentionCode = hfRetentionCode.Value.Replace("'", "''");
            // hfRetentionCode is filled from the ML mapping row by GetBonusCode when it is called
            // with isPageLoad true. ML shows only rows with that code, and every other type
            // excludes it; quotes in the code are doubled before it goes into the clause.
            if (ddlEmploymentType.SelectedValue == "ML")
                filterBy.RetentionCode = " BONUS_CODE IN ('" + retentionCode + "')";
            else
                filterBy.RetentionCode = " BONUS_CODE NOT IN ('" + retentionCode + "')";
            DataSet ds = obj.GetBonusDueAmount(LoginSession.Period, filterBy, accesstoken);
            ds.Tables[0].TableName = "dtBonus";
            // CreateReport reads this session entry, so the report matches the grid as last
            // loaded.
            Session["ds_bonus_due"] = ds;
            gvWageSetup.DataSource = ds;
            gvWageSetup.DataBind();

            if (gvWageSetup.Rows.Count == 0)
            {
                btnProcess.Enabled = false;
                btnClear.Enabled = false;
                btnGenerateReport.Enabled = false;
                chkPaymentAll.Enabled = false;
            }
            else
            {
                chkPaymentAll.Enabled = true;
                btnProcess.Enabled = true;
                btnClear.Enabled = true;
                btnGenerateReport.Enabled = true;
                int countIsPayment = 0;
                chkPaymentAll.Checked = false;
                // In N mode the other branch only clears and disables the checkboxes, so
                // countIsPayment stays 0.
                if (ddlViewRecordFrom.SelectedValue != "N")
                {
                    for (int i = 0; i < gvWageSetup.Rows.Count; i++)
                    {
                        String isPayement = gvWageSetup.DataKeys[i]["IS_PAYMENT"].ToString().Trim();
                        CheckBox chk = ((CheckBox)gvWageSetup.Rows[i].FindControl("chkIsPayment"));
                        chk.Checked = false;

                        // Rows are coloured by state: U and F turn green; P turns green, is
                        // pre-checked and is counted; T turns pink and hides its checkbox; any
                        // other value keeps the default look.
                        if ((isPayement == "F" || isPayement == "U"))
                            gvWageSetup.Rows[i].Cells[0].BackColor = Color.LightGreen;
                        if (isPayement == "P")
                        {
                            gvWageSetup.Rows[i].Cells[0].BackColor = Color.LightGreen;
                            chk.Checked = true;
                            countIsPayment += 1;
                        }
                        if (isPayement == "T")
                        {
                            gvWageSetup.Rows[i].Cells[0].BackColor = Color.LightPink;
                            chk.Visible = false;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < gvWageSetup.Rows.Count; i++)
                    {
                        CheckBox chk = ((CheckBox)gvWageSetup.Rows[i].FindControl("chkIsPayment"));
                        chk.Checked = false;
                        chk.Enabled = false;
                    }
                    chkPaymentAll.Enabled = false;
                    chkPaymentAll.Checked = false;
                    btnProcess.Enabled = false;
                }
                // The header checkbox is checked only when every row is P; 5 rows with 5 P rows
                // checks it, while 4 P rows out of 5 leaves it unchecked.
                if (countIsPayment == gvWageSetup.Rows.Count)
                    chkPaymentAll.Checked = true;
            }
            trIcrw.Visible = ddlEmploymentType.SelectedValue == "IC" ? true : false;

            // With no view selected, Process and Clear stay disabled even when rows were found.
            if (ddlViewRecordFrom.SelectedValue == string.Empty)
            {
                btnProcess.Enabled = false;
                btnClear.Enabled = false;
            }
        }

        /// <summary>
        /// Returns one row's details for a client script. Table 0 becomes the detail list, and
        /// table 1 is serialised into the first item's Json. Table 0 must hold at least one row.
        /// Being static, the method builds its access token from session values instead of the page
        /// field.
        /// </summary>
        [WebMethod]
        public static List<BonueDueDetail> GetDetailsByID(Dictionary<string, object> param)
        {
            int _id = Convert.ToInt32(param["ID"]);
            String _EmpType = param["EmpType"].ToString();
            String _cycle = param["Cycle"].ToString();
            BO.AccessToken actk = new BO.AccessToken();
            actk.SqlServer = EPayrollSession.SqlServerName; ;
            actk.CompanyKey = LoginSession.Company;
            actk.User.UserID = EPayrollSession.Empno;
            actk.IsEncrypt = EPayrollSession.IsEncrypt;
            EmployeeService.EmployeeBALClient EmployeeOBJ = new EmployeeService.EmployeeBALClient();
            BO.FilterBy filterBy = new BO.FilterBy();
            filterBy.ID = _id;
            filterBy.Period.sCycle = _cycle;
            filterBy.Period.Value = LoginSession.Period;
            filterBy.EmploymentType = _EmpType;
            List<BonueDueDetail> lstBonueDueDetail = new List<BonueDueDetail>();
            DataSet ds = new DataSet();
            ds = EmployeeOBJ.GetBonusDueDetailsByID(filterBy, actk);
            lstBonueDueDetail = BO.CollectionHelper.ConvertTo<BonueDueDetail>(ds.Tables[0]);
            DataTable dt = ds.Tables[1];
            JavaScriptSerializer ser = new JavaScriptSerializer();
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            Dictionary<string, object> row;
            // Each data row becomes a dictionary keyed by column name, so a table with columns A
            // and B gives objects of the form {"A":…,"B":…} in the JSON array.
            foreach (DataRow dr in dt.Rows)
            {
                row = new Dictionary<string, object>();
                foreach (DataColumn col in dt.Columns)
                {
                    row.Add(col.ColumnName, dr[col]);
                }
                rows.Add(row);
            }
            lstBonueDueDetail[0].Json = ser.Serialize(rows);
            return lstBonueDueDetail;
        }

        /// <summary>
        /// Reloads the grid and, when a bonus code is already mapped, refreshes the amount box.
        /// </summary>
        protected void ddlDepartment_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadBonusDue();
            if (txtAllowanceCode.Text != string.Empty)
                GetAmoutByAllowanceCode();
        }

        /// <summary>
        /// Saves the payment choice of each grid row one row at a time. Checked rows are marked P
        /// and unchecked rows N, each with the mapped bonus code and either the IC amount or the
        /// row's hidden amount; the grid is then reloaded.
        /// </summary>
        protected void btnProcess_Click(object sender, EventArgs e)
        {
            //Validation
            if (txtAllowanceCode.Text.Trim() == string.Empty)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Bonus code mapping are not found. Please contact to your Adminstrator.", false, null);
                return;
            }
            EmployeeService.EmployeeBALClient msgBox = new EmployeeService.EmployeeBALClient();
            try
            {
                BonusDue bonusDue = new BonusDue();
                List<BonusDue> lstBonusDue = new List<BonusDue>();

                for (int i = 0; i < gvWageSetup.Rows.Count; i++)
                {
                    // Each service call gets a list holding only this row, together with a filter
                    // that carries the row's CAREERID.
                    lstBonusDue = new List<BonusDue>();
                    CheckBox chkIsPayment = ((CheckBox)gvWageSetup.Rows[i].FindControl("chkIsPayment"));
                    bonusDue.AUTOID = (int)gvWageSetup.DataKeys[i].Values["AUTOID"];
                    bonusDue.AWS_DATE = Convert.ToDateTime(gvWageSetup.DataKeys[i].Values["AWS_DATE"]);
                    bonusDue.NEXT_AWS_DATE = Convert.ToDateTime(gvWageSetup.DataKeys[i].Values["NEXT_AWS_DATE"]);
                    HiddenField hfBonusDueAmt = (HiddenField)gvWageSetup.Rows[i].FindControl("hfBonusDueAmt");
                    if (chkIsPayment.Checked)
                    {
                        bonusDue.IS_PAYMENT = "P";
                    }
                    else
                    {
                        bonusDue.IS_PAYMENT = "N";
                    }
                    bonusDue.Period.Value = LoginSession.Period;
                    bonusDue.BONUS_CODE = txtAllowanceCode.Text;
                    bonusDue.PERIOD = LoginSession.Period;
                    bonusDue.EMP_NO = gvWageSetup.DataKeys[i].Values["EMP_NO"].ToString().Trim();
                    if (ddlEmploymentType.SelectedValue == "IC")
                    {
                        // Convert.ToDecimal throws on a blank or non-numeric amount box, and the
                        // catch below rethrows the exception.
                        bonusDue.BONUS_DUE_AMT = Convert.ToDecimal(txtAmount.Text);
                    }
                    else
                    {
                        bonusDue.BONUS_DUE_AMT = Convert.ToDecimal(hfBonusDueAmt.Value);
                    }
                    bonusDue.CYCLE = LoginSession.Cycle;
                    bonusDue.Period.sCycle = LoginSession.Cycle;
                    //Tempolary Filter By Month
                    if (ddlEmploymentType.SelectedValue == "HR" || ddlEmploymentType.SelectedValue == "IC")
                    {
                        if (bonusDue.AWS_DATE.Day < 16)
                            bonusDue.CYCLE = "M";
                        else
                            bonusDue.CYCLE = "E";
                    }
                    lstBonusDue.Add(bonusDue);
                    BO.FilterBy filterBy = new BO.FilterBy();
                    filterBy.Period.Value = LoginSession.Period;
                    filterBy.Period.sCycle = LoginSession.Cycle;
                    filterBy.ID = (int)gvWageSetup.DataKeys[i].Values["CAREERID"];
                    msgBox.ProcessBonusDue(lstBonusDue, filterBy, accesstoken);
                }
                //End
                LoadBonusDue();
                MsgBoxPayroll(Page, MessageIcon.Success, "Save successful.", false, null);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes every row shown in the grid in one service call, then empties the grid and
        /// disables the action buttons.
        /// </summary>
        protected void btnClear_Click(object sender, EventArgs e)
        {
            EmployeeService.EmployeeBALClient obj = new EmployeeService.EmployeeBALClient();
            BO.FilterBy boFilter = new BO.FilterBy();

            for (int i = 0; i < gvWageSetup.Rows.Count; i++)
            {
                // ID is overwritten on each pass and ends as the last row's AUTOID, while AutoID
                // collects the AUTOID of every row.
                boFilter.ID = Convert.ToInt32(gvWageSetup.DataKeys[i]["AUTOID"]);
                boFilter.AutoID.Add(boFilter.ID);
            }

            obj.DeleteBonusDue(boFilter, accesstoken);

            // Binding null leaves zero rows, so the count check below turns the buttons off.
            gvWageSetup.DataSource = null;
            gvWageSetup.DataBind();

            if (gvWageSetup.Rows.Count == 0)
            {
                btnProcess.Enabled = false;
                btnClear.Enabled = false;
                btnGenerateReport.Enabled = false;
            }
            else
            {
                btnProcess.Enabled = true;
                btnClear.Enabled = true;
                btnGenerateReport.Enabled = true;
            }
            MsgBoxPayroll(Page, MessageIcon.Success, "Clear successful.", false, null);
        }



        /// <summary>
        /// Reads the bonus-code mapping for an employment type. With isPageLoad it stores the ML
        /// row's code in hfRetentionCode. Otherwise it clears txtAllowanceCode and fills it from
        /// the row matching the type, ignoring case, and the last match wins. An empty type changes
        /// nothing.
        /// </summary>
        private void GetBonusCode(string EmploymentType, bool isPageLoad = false)
        {
            EmployeeService.EmployeeBALClient employeeObj = new EmployeeService.EmployeeBALClient();

            if (EmploymentType != string.Empty)
            {
                BO.AccessTokenDB actkDB = new BO.AccessTokenDB();

                actkDB = GetAccessTokenDB();

                DataSet ds = employeeObj.LoadBonusMappingByEmpType(EmploymentType, actkDB);
                if (!isPageLoad)
                    txtAllowanceCode.Text = string.Empty;

                if (ds != null && ds.Tables.Count > 0)
                {
                    DataTable dtMapping = ds.Tables[0];
                    for (int i = 0; i < dtMapping.Rows.Count; i++)
                    {
                        if (isPageLoad)
                        {
                            if (dtMapping.Rows[i]["EMP_TYPE"].ToString().Trim().ToLower() == "ml")
                                hfRetentionCode.Value = dtMapping.Rows[i]["BONU_CODE"].ToString();
                        }
                        else
                        {
                            if (dtMapping.Rows[i]["EMP_TYPE"].ToString().Trim().ToLower() == EmploymentType.Trim().ToLower())
                                txtAllowanceCode.Text = dtMapping.Rows[i]["BONU_CODE"].ToString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The mapping is read before LoadBonusDue and the amount lookup so that both use the new
        /// type's bonus code; if no row matches, the code stays empty and the amount is not
        /// refreshed.
        /// </summary>
        protected void ddlEmploymentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            GetBonusCode(ddlEmploymentType.SelectedValue);
            LoadBonusDue();
            if (txtAllowanceCode.Text != string.Empty)
                GetAmoutByAllowanceCode();
        }

        /// <summary>
        /// Static counterpart of GetAmoutByAllowanceCode for client scripts: returns the amount for
        /// the given code and the login year as text, using a token built from session values.
        /// </summary>
        [WebMethod]
        public static string GetBonusDueAmount(Dictionary<string, object> param)
        {
            String _allowcode = param["ALLOWCODE"].ToString();
            BO.AccessToken actk = new BO.AccessToken();
            actk.SqlServer = EPayrollSession.SqlServerName;
            actk.CompanyKey = LoginSession.Company;
            actk.User.UserID = EPayrollSession.Empno;
            actk.IsEncrypt = EPayrollSession.IsEncrypt;
            AllowanceService.AllowanceBALClient boAllowance = new AllowanceService.AllowanceBALClient();
            return boAllowance.GetBonusAmountByAllowanceCode(_allowcode, Convert.ToInt32(LoginSession.Year), actk).ToString();
        }

        /// <summary>
        /// Fills the amount box from the allowance service for the current bonus code and the login
        /// year.
        /// </summary>
        protected void GetAmoutByAllowanceCode()
        {
            AllowanceService.AllowanceBALClient boAllowance = new AllowanceService.AllowanceBALClient();
            string _allowanceCode = txtAllowanceCode.Text;
            Decimal _amount = boAllowance.GetBonusAmountByAllowanceCode(_allowanceCode, Convert.ToInt32(LoginSession.Year), accesstoken);
            txtAmount.Text = _amount.ToString();
        }

        protected void ddlViewRecordFrom_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadBonusDue();
        }

        protected string GetCompanyName()
        {
            BO.AccessToken actk = GetAccessToken();
            CompanyService.CompanyBALClient CompanyOBJ = new CompanyService.CompanyBALClient();
            BO.Company company = new BO.Company();
            company.Code = EPayrollSession.sCompanyCode;
            return CompanyOBJ.LoadNamebyCode(company, actk);
        }

        /// <summary>
        /// Fills the BonusDueReport template with the session dataset plus report type, company
        /// name, current time and user, and returns the workbook. It returns null when there is no
        /// dataset or after an error message has been shown.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                FlexCel.XlsAdapter.XlsFile objExcel = new FlexCel.XlsAdapter.XlsFile(true);
                string sFilename = @"../Upload/Template/BonusDueReport.xls";
                DataSet ds = (DataSet)Session["ds_bonus_due"];

                if (!String.IsNullOrEmpty(sFilename))
                {
                    objExcel.Open(this.MapPath(sFilename));

                    using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                    {
                        if (ds != null)
                        {
                            fr.AddTable(ds);
                            fr.SetValue("reporttype", ddlViewRecordFrom.SelectedItem.Text);
                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("Date", DateTime.Now);
                            fr.SetValue("UserId", EPayrollSession.sUserId);
                        }
                        else
                        {
                            // Returning inside the using block still disposes the report object.
                            return null;
                        }
                        fr.Run(objExcel);
                        return objExcel;
                    }
                }
                MsgBoxPayroll(Page, MessageIcon.Error, "Invalid file path for template!", false, null);
                return null;
            }
            catch (Exception ex)
            {
                // The check is on the message text rather than the exception type, so any
                // exception whose message contains that name takes this branch.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBoxPayroll(Page, MessageIcon.Warning, "The Data Size is too large, please shorten the date range!", false, null);
                    return null;
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false, null);
                    return null;
                }
            }
        }

        /// <summary>
        /// Streams the filled workbook as an .xls download; when the session holds no dataset,
        /// CreateReport returns null and only the message is shown.
        /// </summary>
        protected void btnGenerateReport_Click(object sender, EventArgs e)
        {
            if (Session["ds_bonus_due"] == null)
                MsgBoxPayroll(Page, MessageIcon.Info, "Record not found.", false, null);
            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (System.IO.MemoryStream excelOutput = new System.IO.MemoryStream())
                {
                    // Resizes rows to fit their content before saving, at a scale of 1.
                    xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    xls.Save(excelOutput);
                    excelOutput.Position = 0;

                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=BonusDueReport.xls");
                    // The stream's full length, which matches the bytes that BinaryWrite sends.
                    Response.AddHeader("Content-Length", excelOutput.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(excelOutput.ToArray());
                    //Indicate the download is complete
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    // Response.End stops page processing, so no page markup follows the file
                    // bytes.
                    Response.End();
                }
            }
        }

        /// <summary>
        /// Saves the five bonus-code mappings from the setup dialog, with ALLOW1 to ALLOW5 mapped
        /// to HR, ME, SE, IC and ML in that order. It returns "s" on success, the exception message
        /// when saving fails, or a refusal text for users outside the two admin groups.
        /// </summary>
        [WebMethod]
        public static string UpdateBonusCodeMapping(Dictionary<string, object> param)
        {
            // Checked here as well as in Page_Load because a web method can be called directly,
            // without the page's button.
            if (EPayrollSession.sGroupId != "ADM" &&
                EPayrollSession.sGroupId != "ADMIN")
            {
                return "You are not authorised to update bonus code mapping.";
            }
            try
            {
                BO.AccessTokenDB actk = new BO.AccessTokenDB();
                actk.SqlServer = EPayrollSession.SqlServerName;
                actk.CompanyKey = LoginSession.Company;
                actk.User = EPayrollSession.Empno;
                actk.IsEncrypt = EPayrollSession.IsEncrypt;

                EmployeeService.EmployeeBALClient EmployeeOBJ = new EmployeeService.EmployeeBALClient();
                BonusMapping bonus = new BonusMapping();

                List<BonusMapping> lstBonus = new List<BonusMapping>();

                bonus.BONU_CODE = param["ALLOW1"].ToString();
                bonus.EMP_TYPE = "HR";
                lstBonus.Add(bonus);

                // A new object for each type gives each list item its own code.
                bonus = new BonusMapping();
                bonus.BONU_CODE = param["ALLOW2"].ToString();
                bonus.EMP_TYPE = "ME";
                lstBonus.Add(bonus);

                bonus = new BonusMapping();
                bonus.BONU_CODE = param["ALLOW3"].ToString();
                bonus.EMP_TYPE = "SE";
                lstBonus.Add(bonus);

                bonus = new BonusMapping();
                bonus.BONU_CODE = param["ALLOW4"].ToString();
                bonus.EMP_TYPE = "IC";
                lstBonus.Add(bonus);

                bonus = new BonusMapping();
                bonus.BONU_CODE = param["ALLOW5"].ToString();
                bonus.EMP_TYPE = "ML";//Retention Bonus
                lstBonus.Add(bonus);

                try
                {
                    EmployeeOBJ.SaveBonusMapping(lstBonus, actk);
                }
                catch (Exception ex)
                {
                    if (ex.Message.Contains("nocode"))
                    {
                        return ex.Message;
                    }

                    return ex.Message;
                }

                return "s";
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        protected void btnLoadBonuCodeByEmpType_Click(object sender, EventArgs e)
        {
            GetBonusCode(ddlEmploymentType.SelectedValue);
        }

        /// <summary>
        /// Returns the mapped bonus codes for the setup dialog, one per HR, ME, SE, IC or ML row,
        /// in the order the rows come back. An empty table yields five blanks, and a missing
        /// dataset yields an empty list.
        /// </summary>
        [WebMethod]
        public static List<string> LoadMapping()
        {
            EmployeeService.EmployeeBALClient EmployeeOBJ = new EmployeeService.EmployeeBALClient();

            BO.AccessTokenDB actk = new BO.AccessTokenDB();
            actk.SqlServer = EPayrollSession.SqlServerName;
            actk.CompanyKey = LoginSession.Company;
            actk.User = EPayrollSession.Empno;
            actk.IsEncrypt = EPayrollSession.IsEncrypt;

            DataSet dsMap = EmployeeOBJ.LoadBonusMapping(actk);
            List<string> lstRecord = new List<string>();
            if (dsMap != null && dsMap.Tables.Count > 0)
            {
                DataTable dt = dsMap.Tables[0];

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow dr = dt.Rows[i];
                        if (dr["EMP_TYPE"].ToString().Trim() == "HR") lstRecord.Add(dr["BONU_CODE"].ToString().Trim());
                        if (dr["EMP_TYPE"].ToString().Trim() == "ME") lstRecord.Add(dr["BONU_CODE"].ToString().Trim());
                        if (dr["EMP_TYPE"].ToString().Trim() == "SE") lstRecord.Add(dr["BONU_CODE"].ToString().Trim());
                        if (dr["EMP_TYPE"].ToString().Trim() == "IC") lstRecord.Add(dr["BONU_CODE"].ToString().Trim());
                        if (dr["EMP_TYPE"].ToString().Trim() == "ML") lstRecord.Add(dr["BONU_CODE"].ToString().Trim());//Retention Bonus
                    }
                }
                else
                {
                    lstRecord.Add("");
                    lstRecord.Add("");
                    lstRecord.Add("");
                    lstRecord.Add("");
                    lstRecord.Add("");//Retention Bonus
                }
            }
            return lstRecord;
        }

        //Ajax
        protected void pbProcessStatus_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            // Generates bonus-due records for each employee returned by LoadEmployee, sending one
            // service call per employee with the page's filters. It reports progress per row and
            // finally sets the session flag that btnLoadAfterProcessed reads.
            try
            {
                StringBuilder strlog = new StringBuilder();
                DataTable dt = LoadEmployee();
                if (dt != null && dt.Rows.Count > 0)
                {
                    int progress = 0;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {

                        // Progress counts every row, skipped ones included; with 3 rows it is
                        // (1/3)×100 = 33.3, rounded to 33, then 67, then 100.
                        double _progress = (Convert.ToDouble(i + 1) / Convert.ToDouble(dt.Rows.Count)) * pbProcessStatus.Maximum;
                        progress = Convert.ToInt32(_progress); // value as progress current


                        EmployeeService.EmployeeBALClient msgBox = new EmployeeService.EmployeeBALClient();
                        BO.FilterBy boFilter = new BO.FilterBy();

                        boFilter.Department = dt.Rows[i]["DEPARTMENT_CODE"].ToString().Trim();
                        boFilter.EmploymentType = ddlEmploymentType.SelectedValue;
                        boFilter.PROCESS_EMPNO = dt.Rows[i]["EMP_NO"].ToString().Trim();
                        boFilter.OccupationCode = dt.Rows[i]["OCCUPATION_CODE"].ToString().Trim();
                        boFilter.Code = txtAllowanceCode.Text;
                        //Retention Bonus
                        boFilter.RetensionBonus = dt.Rows[i]["IS_RETENTION_BONU"].ToString();

                        // Retention rows (flag T) are processed only under ML, and all other rows
                        // only under the other types.
                        if (ddlEmploymentType.SelectedValue != "ML" && boFilter.RetensionBonus.Equals("T"))
                            continue;
                        if (ddlEmploymentType.SelectedValue == "ML" && !boFilter.RetensionBonus.Equals("T"))
                            continue;

                        boFilter.BatchGroup = "DEFAULT";
                        boFilter.Period.Value = LoginSession.Period;
                        boFilter.Period.sCycle = LoginSession.Cycle;
                        // A blank amount box sends 0 as the fixed amount.
                        boFilter.FixedAmount = txtAmount.Text.Trim() == string.Empty ? 0 : Convert.ToDecimal(txtAmount.Text);

                        boFilter.Query.XQuery = EPayrollSession.XQuery;
                        boFilter.Query.UQuery = Adapters.EMSGlobal.UserQuery();
                        boFilter.UnconfirmedStaff = chkUnconfirmedStaff.Checked ? true : false;
                        // An unchecked box or blank text sends default(DateTime).
                        if (chkHiredAfter.Checked)
                            boFilter.HiredAfter = txtHiredAfter.Text.Trim() == string.Empty ? new DateTime() : Convert.ToDateTime(txtHiredAfter.Text);
                        else
                            boFilter.HiredAfter = new DateTime();

                        if (chkResignedAfter.Checked)
                            boFilter.ResignedAfter = txtResignedAfter.Text.Trim() == string.Empty ? new DateTime() : Convert.ToDateTime(txtResignedAfter.Text);
                        else
                            boFilter.ResignedAfter = new DateTime();

                        msgBox.GenerateBonusDue(boFilter.Period.Value, boFilter, accesstoken);
                        // Sends the per-employee line to the progress bar's client display.
                        e.UpdateProgress(progress, "@" + i.ToString() + " : Employee Code[" + boFilter.PROCESS_EMPNO + "] - OK!\r\n");
                        strlog.Append("@" + i.ToString() + " : Employee Code[" + boFilter.PROCESS_EMPNO + "] - OK!" + "\r\n\r\n");
                    }
                    // Set only when employees were loaded, so an empty run leaves
                    // btnLoadAfterProcessed doing nothing.
                    Session["session_bonus_due_done"] = "1";
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Loads the employees to process for the selected department and type. A WHERE fragment
        /// keeps those hired by the last day of the login period who were last paid this year, have
        /// no payment date, or have the literal date given in the query.
        /// </summary>
        protected DataTable LoadEmployee()
        {
            DateTime dtYearStart = Convert.ToDateTime(LoginSession.Year + "-01-01");
            // For Within Selected Period with ID
            DateTime period = System.DateTime.ParseExact(LoginSession.Period + "01",
               "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
            // Moving to the first day of the next month and stepping back one day gives the
            // period's last day: a February period yields the 28th or 29th depending on the year,
            // and an April period the 30th.
            period = period.AddMonths(1);
            DateTime enddate = period.AddDays(-1);
            string YearStart = dtYearStart.ToString("yyyy-MM-dd");
            string PayPeriodQuery = " AND EMPLOYEE.HIRED_DATE <= '" + enddate.ToString("yyyy-MM-dd") + "' AND (EMPLOYEE.LAST_PAYMENT_DATE >= '"
                + YearStart + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') ";
            SingaporePayEngineBALClient msgBox = new SingaporePayEngineBALClient();
            BO.AccessTokenDB actk = GetAccessTokenDB();
            BO.FilterBy boFilter = new BO.FilterBy();
            boFilter.BatchGroup = "DEFAULT";
            boFilter.Department = ddlDepartment.SelectedValue;
            boFilter.EmploymentType = ddlEmploymentType.SelectedValue;
            boFilter.Query.XQuery = EPayrollSession.XQuery;
            boFilter.Query.UQuery = Adapters.EMSGlobal.UserQuery();
            boFilter.Period.Value = LoginSession.Period;
            boFilter.Period.sCycle = LoginSession.Cycle;
            boFilter.Query.WQuery = PayPeriodQuery;
            boFilter.CustomMessage = "BONUSDUE";
            DataTable dt = msgBox.GetProcessEmployee(boFilter, actk).Tables[0];
            return dt;
        }
        /// <summary>
        /// Reloads the grid once after a generation run and resets the flag to empty, so further
        /// clicks do nothing until the next run.
        /// </summary>
        protected void btnLoadAfterProcessed_Click(object sender, EventArgs e)
        {
            if (Session["session_bonus_due_done"] != null && Session["session_bonus_due_done"].ToString() == "1")
            {
                LoadBonusDue();
                MsgBoxPayroll(Page, MessageIcon.Info, "Generated Successfully.", false, null);
                Session["session_bonus_due_done"] = "";
            }
        }
    }
}
