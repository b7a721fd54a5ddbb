/*
 * Runs advance pay, and clears it, for the logged-in period and cycle. Page_Load binds the
 * department, cost-centre and tenure pick lists and the stored advance settings. On later
 * postbacks it compares the message-log id saved in session with the newest one, and builds and
 * pops up an Excel error report when they differ. The progress task validates the input, saves it
 * to the company parameters, configures the payroll engine and calls AdvancePaid for each unlocked
 * employee. It leaves its log in the ProcessStatus and Is_error_process session keys, which
 * btnLoadAfterProcessed_Click shows and clears. btnClear_Click clears the same selection in one
 * transaction, excluding locked companies and employees.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Globalization;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using System.Diagnostics;
using FlexCel.Render;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class ProcessAdvanced : EPayrollBasePage
    {
        #region "Declaration"
        /// <summary>
        /// Newest PROCESS message-log id, read in Page_Load. When it is larger than iMessageLogID,
        /// new log entries have been written since the baseline was saved.
        /// </summary>
        int iNewMessageLogID = 0;
        /// <summary>
        /// Baseline message-log id. The page object is rebuilt on every request, so Page_Load
        /// restores this from the MESSAGELOGIDNORMAL session key, and it stays 0 when that key is
        /// absent. The run task sets both the field and the key, and CreateReport passes it to both
        /// message-log queries.
        /// </summary>
        int iMessageLogID = 0;
        /// <summary>
        /// Service token fetched at the start of Page_Load. Every code, parameter, employee and
        /// audit service call below passes it, so those calls rely on Page_Load having already run
        /// in the same request.
        /// </summary>
        BO.AccessToken accesstoken;
        #endregion

        #region "Page Events"

        /// <summary>
        /// Runs before any control event on each request, so the token and the baseline id are in
        /// place for the handlers below. The report check runs on every request; list binding and
        /// label setup run only on the first GET.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            string Period = LoginSession.Period;
            string Cycle = LoginSession.Cycle;

            // MESSAGELOGIDNORMAL holds the id saved by the run task. A null or empty value leaves
            // iMessageLogID at 0, which skips the report check below.
            if (Session["MESSAGELOGIDNORMAL"] != null
                && !string.IsNullOrEmpty(Session["MESSAGELOGIDNORMAL"].ToString()))
            {
                if (Session["MESSAGELOGIDNORMAL"] != null
                       && !string.IsNullOrEmpty(Session["MESSAGELOGIDNORMAL"].ToString()))
                {
                    object met = Session["MESSAGELOGIDNORMAL"];
                    string m = Session["MESSAGELOGIDNORMAL"].ToString();
                    // Convert.ToInt32 throws a FormatException if the stored session value is not
                    // an integer string.
                    iMessageLogID = Convert.ToInt32(Session["MESSAGELOGIDNORMAL"].ToString());
                }
                else
                    iMessageLogID = 0;
            }

            // A baseline of 0 means no run has left an id in this session, or the key was cleared
            // after a report, so no database connection is opened.
            if (iMessageLogID > 0)
            {
                PayrollRunAdapter RunObj = new PayrollRunAdapter();
                RunObj.OpenDB();
                // Same query the run task used to take its baseline. A larger result therefore
                // means the run itself added entries for this period and cycle.
                iNewMessageLogID = RunObj.GetLastMessageLogID(false, "PROCESS", Period, Cycle);
                if (iNewMessageLogID > iMessageLogID)
                {
                    // The report is built only on a postback. On a first GET the block below
                    // clears the session key instead, so a pending baseline is dropped without a
                    // report.
                    if (IsPostBack)
                    {
                        // The finished workbook is stored in session under MESSAGELOGIDNORMAL2
                        // before ErrorReport.aspx opens. Clearing MESSAGELOGIDNORMAL right after
                        // stops the next postback from building the report again.
                        Session["MESSAGELOGIDNORMAL2"] = CreateReport(RunObj, Period, Cycle);
                        Session["MESSAGELOGIDNORMAL"] = null;

                        Session["bonusError"] = false;
                        Session["specialError"] = false;
                        Session["festError"] = false; 
                        ShowDialogPopup(Page, "../Reports/ErrorReport.aspx", true, false, true, true, false, 1100, 600);
                    }
                }
                // Closed on both outcomes of the comparison. CreateReport reads through RunObj
                // while it is still open, so it must run before this line.
                RunObj.CloseDB();
            }
            // First load of the page: the baseline is discarded, the pick lists and stored advance
            // settings are loaded, and the status box and both status session keys are reset so an
            // older run's output is not shown.
            if (!IsPostBack)
            {
                Session["MESSAGELOGIDNORMAL"] = null;
                BindDepartment();
                BindCostCenter();
                BindTenureService();
                BindDeductionCode();
                lblCycle.Text = Cycle;
                hfPeriod.Value = Period;
                lblPeriod.Text = Period;
                lblCompanySelection.Text = EPayrollSession.sCompanyCode;
                // An empty query code is shown as ALL.
                if (EPayrollSession.QueryCode == string.Empty)
                    lblQuerySelection.Text = "ALL";
                else
                    lblQuerySelection.Text = EPayrollSession.QueryCode;
                txtStatus.Text = string.Empty;
                Session["ProcessStatus"] = null;
                Session["Is_error_process"] = null;
            }
            // Progress values in the run task are computed as fractions of this maximum, so a
            // value of 100 makes them percentages.
            pbProcessStatus.Maximum = 100;
            JqueryConfirmDialog(85);

            // Cycles E and M are refused on every request, postbacks included. The process and
            // clear buttons are disabled and the reason is shown in red, while the rest of the
            // page still loads.
            if (LoginSession.Cycle == "E" || LoginSession.Cycle == "M")
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Invalid payroll Cycle [ " + LoginSession.Cycle + " ] for advance pay.", false);
                btnProcess.Disabled = true;
                btnClear.Enabled = false;
                txtStatus.Text = "Invalid payroll Cycle [ " + LoginSession.Cycle + " ] for advance pay.";
                txtStatus.ForeColor = System.Drawing.Color.Red;
            }
        }

        #endregion

        /// <summary>
        /// Builds the error workbook from the PROCESS message log for the given period and cycle.
        /// The entry count and the log table are both fetched with iMessageLogID. The table is
        /// renamed dtErrorLog so the report tags can refer to it by that name. FlexCel then fills
        /// the template with that table and four single values. RunObj must already be open; the
        /// caller closes it.
        /// </summary>
        public FlexCel.Core.ExcelFile CreateReport(PayrollRunAdapter RunObj, string PERIOD, string CYCLE)
        {
            FlexCel.Core.ExcelFile xls = new FlexCel.XlsAdapter.XlsFile(true);
            int ErrorCount = RunObj.GetMessageLogCount(PERIOD, CYCLE, "PROCESS", iMessageLogID);
            string path = "Reports/ErrorReport.xls";
            DataSet ds = new DataSet();
            DataTable dt = RunObj.GetMessageLog(PERIOD, CYCLE, "PROCESS", iMessageLogID, false);
            dt.TableName = "dtErrorLog";
            ds.Tables.Add(dt);
            ds.AcceptChanges();

            if (!string.IsNullOrEmpty(path))
            {
                // Open loads the template into xls, and Run writes the data into that in-memory
                // workbook. Nothing is saved to disk here, and the filled workbook is returned to
                // the caller.
                xls.Open(MapPath(path));
                using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                {
                    if (ds != null)
                    {
                        fr.AddTable(ds);

                        fr.SetValue("CompanyName", GetCompanyName());
                        fr.SetValue("UserID", EPayrollSession.sUserId);
                        fr.SetValue("ErrorCount", ErrorCount);
                        fr.SetValue("Period", PERIOD + "/" + CYCLE);
                        fr.Run(xls);

                        return xls;
                    }
                    else return null;
                }
            }
            else
            {
                MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return null;
            }
        }

        /// <summary>
        /// Returns the trimmed COMPANY value from the first row that CompanynameAdapter loads into
        /// DbConn's data set as CompanyTable. It uses the base page's OpenDB/CloseDB and shared
        /// DbConn, passed by ref so the adapter can fill it. It returns an empty string when the
        /// load reports failure, and expects at least one row when the load succeeds.
        /// </summary>
        public string GetCompanyName()
        {
            OpenDB();
            string companyDesc = string.Empty;
            CompanynameAdapter obj = new CompanynameAdapter();
            bool getTable = obj.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!getTable)
            {
                return "";
            }
            else
            {
                DataRow dr = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
                companyDesc = dr["COMPANY"].ToString().Trim();
                CloseDB();
                return companyDesc;
            }
        }

        #region "Procedures"

        /// <summary>
        /// Fills the department grid with active codes of category DEP. When rows exist, a computed
        /// DESC_CODE column puts the second column first and the first column in brackets, e.g. D01
        /// and Finance give 'Finance [D01]'. The default view is sorted by the second column, and a
        /// bound DataTable shows that view's order. With no rows the source stays null, so DataBind
        /// renders an empty grid.
        /// </summary>
        protected void BindDepartment()
        {
            BO.Code _Code = new BO.Code();
            _Code.IsActive = 1;
            _Code.Category.Code = "DEP";
            CodeService.CodeBALClient obj = new CodeService.CodeBALClient();
            DataTable dt = obj.LoadCodeandDescriptionbyCategoryandIsActive(_Code,accesstoken).Tables[0];
            gvDepartment.DataSource = null;
            if (dt.Rows.Count > 0)
            {
                DataColumn clmn = dt.Columns.Add("DESC_CODE");
                clmn.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                gvDepartment.DataSource = dt;
            }
            gvDepartment.DataBind();
        }

        /// <summary>
        /// Same pattern as BindDepartment for category CST, feeding the cost-centre grid.
        /// </summary>
        protected void BindCostCenter()
        {
            BO.Code _Code = new BO.Code();
            _Code.IsActive = 1;
            _Code.Category.Code = "CST";
            CodeService.CodeBALClient obj = new CodeService.CodeBALClient();
            DataTable dt = obj.LoadCodeandDescriptionbyCategoryandIsActive(_Code,accesstoken).Tables[0];
            gvCostCentre.DataSource = null;
            if (dt.Rows.Count > 0)
            {
                DataColumn clmn = dt.Columns.Add("DESC_CODE");
                clmn.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                gvCostCentre.DataSource = dt;
            }
            gvCostCentre.DataBind();
        }

        /// <summary>
        /// Same pattern as BindDepartment for category TEN, feeding the tenure-of-service grid.
        /// </summary>
        protected void BindTenureService()
        {
            BO.Code _Code = new BO.Code();
            _Code.IsActive = 1;
            _Code.Category.Code = "TEN";
            CodeService.CodeBALClient obj = new CodeService.CodeBALClient();
            DataTable dt = obj.LoadCodeandDescriptionbyCategoryandIsActive(_Code,accesstoken).Tables[0];
            gvTenureService.DataSource = null;
            if (dt.Rows.Count > 0)
            {
                DataColumn clmn = dt.Columns.Add("DESC_CODE");
                clmn.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                gvTenureService.DataSource = dt;
            }
            gvTenureService.DataBind();
        }

        /// <summary>
        /// Pre-fills the five deduction codes, the advance code and the amount from columns
        /// EXTRA_CODE1 to EXTRA_CODE7 of the first returned row. The run task sends these same
        /// seven text boxes to UpdateProcessAdvance.
        /// </summary>
        private void BindDeductionCode()
        {
            PayPara1Service.PayPara1BALClient obj = new PayPara1Service.PayPara1BALClient();
            DataSet ds = obj.LoadProcessAdvancedCode(EPayrollSession.sCompanyProfileCode, accesstoken);
            if (ds != null && ds.Tables.Count > 0)
            {
                // A null data set, or one with no tables, leaves the boxes empty. A first table
                // with no rows would make Rows[0] throw.
                DataRow dr = ds.Tables[0].Rows[0];
                txtDeductionCode1.Text = dr["EXTRA_CODE1"].ToString().Trim();
                txtDeductionCode2.Text = dr["EXTRA_CODE2"].ToString().Trim();
                txtDeductionCode3.Text = dr["EXTRA_CODE3"].ToString().Trim();
                txtDeductionCode4.Text = dr["EXTRA_CODE4"].ToString().Trim();
                txtDeductionCode5.Text = dr["EXTRA_CODE5"].ToString().Trim();
                txtAdvancedCode.Text = dr["EXTRA_CODE6"].ToString().Trim();
                txtAmount.Text = dr["EXTRA_CODE7"].ToString().Trim();
            }
        }
        #endregion

        #region "Events"

        /// <summary>
        /// Runs the advance pay as the progress bar's task. It reports to the browser through
        /// e.UpdateProgress and leaves its outcome in session: ProcessStatus holds the text log,
        /// and Is_error_process is T after a validation or save failure, or completed after the
        /// employee loop. The steps run in a fixed order: input checks, employee selection,
        /// parameter save, engine setup, data validation, audit, then AdvancePaid per employee.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            // Clears any previous log first, so an early return that writes nothing leaves no
            // stale text for btnLoadAfterProcessed_Click.
            Session["ProcessStatus"] = null;
            txtStatus.ForeColor = System.Drawing.Color.Black;           

            // Messages accumulate so all input problems are reported together; a blank advance
            // code plus a non-numeric amount gives two lines. Deduction codes 4 and 5 may be
            // blank.
            string sMSG = string.Empty;
            if (txtAdvancedCode.Text.Trim() == string.Empty)
                sMSG = "- Advanced code cannot be blank.\r\n";
            if (txtAmount.Text.Trim() == string.Empty)
                sMSG = sMSG + "- Amount cannot be blank.\r\n";
            else
            {
                double dAmount;
                if (!double.TryParse(txtAmount.Text, out dAmount))
                    sMSG = sMSG + "- Amount must be numeric.\r\n";
            }

            if (txtDeductionCode1.Text.Trim() == string.Empty)
                sMSG = sMSG + "- Deduction code 1 cannot be blank.\r\n";
            if (txtDeductionCode2.Text.Trim() == string.Empty)
                sMSG = sMSG + "- Deduction code 2 cannot be blank.\r\n";
            if (txtDeductionCode3.Text.Trim() == string.Empty)
                sMSG = sMSG + "- Deduction code 3 cannot be blank.";

            // Any input error ends the task here with flag T, before anything is saved or any
            // employee is loaded.
            if(sMSG != string.Empty)
            {
                Session["ProcessStatus"] = sMSG;
                Session["Is_error_process"] = "T";
                return;
            }

            // Load Employees
            DataTable LEmp = GetValidEmployeeToProcess();
            // No matching employee: an error box is raised and the task returns without writing
            // session, so ProcessStatus stays null from the start of the method.
            if (LEmp == null || LEmp.Rows.Count == 0)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Employee not found for current selection.", false);
                return;
            }

            string Period = LoginSession.Period;
            string Cycle = LoginSession.Cycle;

            // This adapter's connections and transactions are shared with the engine and the
            // data-access helpers below, so it stays open until the employee loop ends.
            PayrollRunAdapter adp = new PayrollRunAdapter();
            adp.OpenDB();

            // Update Payroll Parameters
            PayPara1Service.PayPara1BALClient cpbal = new PayPara1Service.PayPara1BALClient();
            // The seven inputs are saved to the company parameter record before any data
            // validation. They are therefore stored even if validation later stops the run. A
            // failed save records its message with flag T and rethrows, ending the task.
            BO.Profile bo = new BO.Profile();
            bo.Period = LoginSession.Period;
            bo.Cycle = LoginSession.Cycle;
            bo.ExtraCodeAllowHoliday = txtDeductionCode1.Text;
            bo.ExtraCodeAnnualLeaveEnchashment = txtDeductionCode2.Text;
            bo.ExtarCode3 = txtDeductionCode3.Text;
            bo.ExtarCode4 = txtDeductionCode4.Text;
            bo.ExtarCode5 = txtDeductionCode5.Text;
            bo.ExtarCode6 = txtAdvancedCode.Text;
            bo.ExtarCode7 = txtAmount.Text;
            bo.Code = EPayrollSession.sCompanyProfileCode;
            try
            {
                cpbal.UpdateProcessAdvance(bo, accesstoken);
            }
            catch (Exception ex)
            {
                Session["ProcessStatus"] = ex.Message;
                Session["Is_error_process"] = "T";

                throw ex;
            }

           
            // Paythrough PerformanceCounter 
            DataTable dtPerformance = new DataTable("PERFORMANCE1");
            dtPerformance.Columns.Add("PERFTITLE", Type.GetType("System.String"));
            dtPerformance.Columns.Add("PERFVALUE", Type.GetType("System.String"));

            // Gets one row per employee loop pass. STATUS is set to the engine's status text for
            // processed employees and left empty for locked ones.
            DataTable dtStatus = new DataTable();
            dtStatus.Columns.Add("STATUS", Type.GetType("System.String"));

            // Maps each employee number to the engine's EMPLOYEERESULTS after that employee's
            // pass. Dictionary.Add throws on a repeated key, so the selection must not list an
            // employee twice.
            Dictionary<string, string> result = new Dictionary<string, string>();

            // The engine is bound to the period, cycle and the adapter's database object. Every
            // property set below configures it before the first AdvancePaid call.
            Lorrerex.PayrollCore.Core.PAYROLL_MAIN Main = new Lorrerex.PayrollCore.Core.PAYROLL_MAIN(Period, Cycle, adp.DB);
            string sCompCode = EPayrollSession.sCompanyProfileCode;
            Main.DO_SPEED_UP_CPF = true;
            Main.TORMENEX_ENABLED = EPayrollSession.Payroll_Custom_TORMENEX == "1" ? true : false;

            // The company OT table is assigned to the engine only when LoadAll succeeds; otherwise
            // COMPANYOTTABLE keeps its initial value. The helper runs on the adapter's connections
            // and transactions and is disposed right after.
            Lorrerex.PayrollCore.DataAccess._PPARA_OT _ppara_ot = new Lorrerex.PayrollCore.DataAccess._PPARA_OT(adp.CONNECTIONS, adp.TRANSACTIONS);
            if (_ppara_ot.LoadAll(sCompCode))
            {
                Main.COMPANYOTTABLE = _ppara_ot.GetDataSet.Tables[0];
            }
            _ppara_ot.Dispose();

            Lorrerex.PayrollCore.DataAccess._PAYPARA1 cPara = new Lorrerex.PayrollCore.DataAccess._PAYPARA1(adp.CONNECTIONS, adp.TRANSACTIONS);

            // Company parameters are copied into the engine only when a company profile code is
            // set and its record loads; otherwise the branch below assigns empty or zero defaults.
            // Most string values are trimmed directly, so a null value would throw. CODE10 and
            // ENABLE_CFUND are the exceptions, since they are null-checked.
            if (sCompCode != null && sCompCode != "" && cPara.LoadByKey(sCompCode))
            {
                Main.HIRE_TERMINATE_PRORATE = cPara.HIRE_TERMINATE_PRORATE.Trim();
                Main.HIRE_TRMT_FLATDAY = cPara.HIRE_TRMT_FLATDAY;
                Main.IS_HIRE_TRMT_PRORATE = cPara.IS_HIRE_TRMT_PRORATE.Trim();
                Main.MVC = cPara.MVC.Trim();
                Main.SUBJECT_NPL = cPara.SUBJECT_NPL.Trim();
                Main.AUDIT = cPara.AUDIT;

                Main.CODE1 = cPara.CODE1.Trim();
                Main.CODE10 = !string.IsNullOrEmpty(cPara.CODE10) ? cPara.CODE10.Trim() : "";

                Main.OT_CEILING_BASIC = cPara.OT_CEILING_BASIC.Trim();
                Main.OT_CEILING_MAX = cPara.OT_CEILING_MAX;
                Main.OT_CEILING_MIN = cPara.OT_CEILING_MIN;
                Main.CODE6 = cPara.CODE6.Trim();
                Main.CODE7 = cPara.CODE7.Trim();
                Main.PREMIUM = cPara.PREMIUM.ToString();
                Main.CP38_CODE = cPara.CP38_CODE.Trim();

                Main.PRORATE_ALLW_FMLR = cPara.PRORATE_ALLW_FMLR.Trim();
                Main.CODE15 = cPara.CODE15.Trim();
                Main.CODE12 = cPara.CODE12.Trim();

                Main.DEDUCT_MID_CPF = cPara.DEDUCT_MID_CPF.Trim();
                Main.ISINCPREFIXS = cPara.ISINCPREFIXS.Trim();

                Main.CODE4 = cPara.CODE4.Trim();
                Main.CODE2 = cPara.CODE2.Trim();

                Main.OEA_IRA = cPara.OEA_IRA.Trim();

                Main.MSOMAX = cPara.MSOMAX;
                Main.MSOADDMAX = cPara.MSOADDMAX;
                Main.ADD_FUND = cPara.ADDFUND.Trim();
                Main.IS_FIX_GRP = cPara.IS_FIX_GRP.Trim();
                Main.IS_FIX_NPL = cPara.IS_FIX_NPL.Trim();
                Main.SHF_AVG_MTH = cPara.SHF_AVG_MTH;
                Main.IS_PREMIUM_GRP = cPara.IS_PREMIUM_GRP.Trim(); 

                Main.RESTDAY_OT = cPara.RESTDAY_OT.Trim();
                Main.RESTDAY_FUND = cPara.RESTDAY_FUND.Trim(); 
                Main.RESTDAY_NPL = cPara.RESTDAY_NPL.Trim();
                Main.OT_HRS_CEILING = cPara.OT_HRS_CEILING;
                Core.BaseAdapter baseadp = new Core.BaseAdapter();
                // These two switches come from setup parameters rather than from the company
                // record. Each is true only when the stored value is exactly 1.
                Main.IS_CUSTOM_COMPANY_OT_CAPPING = baseadp.LoadSetupParam("company_ot_capping", "ePayroll") == "1";
                Main.IS_USE_EMPLOYEE_WORKINGHOURS = baseadp.LoadSetupParam("is_use_employee_workinghours", "ePayroll") == "1";
                Main.LINK_LEAVE = cPara.LINK_LEAVE;
                Main.LINK_CLAIM = cPara.LINK_CLAIM;
                Main.CODE5 = cPara.CODE5.Trim();

                Main.IS_MALAYSIA_PAYROLL = cPara.IS_MALAYSIA_PAYROLL.Trim();

                // ENABLE_SC_INJECT equal to T turns on SCRIPT_RUN, which gates the second
                // AdvancePaid pass in the employee loop.
                Main.SCRIPT_RUN = cPara.ENABLE_SC_INJECT.Trim() == "T";
                Main.ANNUALCODE = cPara.ANNUALCODE.Trim();

                Main.NVCROUND = cPara.NVCROUND;
                Main.LOCAL_CURR_CODE = cPara.LOCAL_CURR_CODE.Trim();
                Main.DAYS_PER_USER = cPara.CODE16.Trim() == string.Empty ? 0 : Convert.ToDouble(cPara.CODE16);
                Main.Auto_BAOT = cPara.AUTO_BAOT;

                Main.IS_XMONTH = Convert.ToBoolean(cPara.IS_XMONTH);
                Main.PRORATE_ALLW_FMLRX = cPara.PRORATE_ALLW_FMLRX.Trim();
                Main.ENABLE_CFUND = cPara.ENABLE_CFUND == null ? string.Empty : cPara.ENABLE_CFUND.Trim();
                // Deduction codes come from the loaded record in this branch, and from the text
                // boxes in the default branch.
                Main.DEDUCT_CODE1 = cPara.EXTRA_CODE1;
                Main.DEDUCT_CODE2 = cPara.EXTRA_CODE2;
                Main.DEDUCT_CODE3 = cPara.EXTRA_CODE3;
                Main.DEDUCT_CODE4 = cPara.EXTRA_CODE4;
                Main.DEDUCT_CODE5 = cPara.EXTRA_CODE5;

            }
            else
            {
                // Defaults when no parameter record was loaded. The deduction codes are the only
                // values still taken from the page here, so the run uses what the user typed.
                Main.HIRE_TERMINATE_PRORATE = "";
                Main.HIRE_TRMT_FLATDAY = 0;
                Main.IS_HIRE_TRMT_PRORATE = "";
                Main.MVC = "";
                Main.SUBJECT_NPL = "";
                Main.AUDIT = "";

                Main.CODE1 = "";
                Main.OT_CEILING_BASIC = "";
                Main.OT_CEILING_MAX = 0;
                Main.OT_CEILING_MIN = 0;
                Main.CODE6 = "";
                Main.PREMIUM = "";
                Main.CP38_CODE = "";
                Main.PRORATE_ALLW_FMLR = "";
                Main.CODE15 = "";
                Main.CODE12 = "";
                Main.DEDUCT_MID_CPF = "";
                Main.ISINCPREFIXS = "";
                Main.CODE4 = "";
                Main.CODE2 = "";
                Main.CODE10 = "";
                Main.OEA_IRA = "";

                Main.MSOMAX = 0;
                Main.MSOADDMAX = 0;
                Main.ADD_FUND = "";
                Main.IS_FIX_GRP = "";
                Main.SHF_AVG_MTH = 0;
                Main.IS_PREMIUM_GRP = "";

                Main.RESTDAY_OT = ""; 
                Main.RESTDAY_FUND = "";
                Main.RESTDAY_NPL = "";
                Main.OT_HRS_CEILING = 0;
                Main.LINK_LEAVE = "";
                Main.LINK_CLAIM = "";

                Main.CODE5 = "";
                Main.IS_MALAYSIA_PAYROLL = "";

                Main.SCRIPT_RUN = false;

                Main.ANNUALCODE = "";
                Main.NVCROUND = 0;
                Main.LOCAL_CURR_CODE = "";

                Main.ENABLE_CFUND = string.Empty;
                Main.IS_XMONTH = false;
                Main.PRORATE_ALLW_FMLRX = "";

                Main.DEDUCT_CODE1 = txtDeductionCode1.Text;
                Main.DEDUCT_CODE2 = txtDeductionCode2.Text;
                Main.DEDUCT_CODE3 = txtDeductionCode3.Text;
                Main.DEDUCT_CODE4 = txtDeductionCode4.Text;
                Main.DEDUCT_CODE5 = txtDeductionCode5.Text;
            }
            cPara.Dispose();

            // Counts the rows passed through the loop, for the summary. Main.ProcessedEmployees is
            // the engine's own count and is reported as the successful total.
            int ProcessedEmployees = 0;

            Main.IsTimesSolution = EPayrollSession.IsTimesSolution ? "1" : "0";

            Main.CONNECTIONS = adp.CONNECTIONS;
            Main.TRANSACTIONS = adp.TRANSACTIONS;
            // The newest PROCESS log id before processing becomes the session baseline. On the
            // next postback Page_Load compares it with the current newest id, and entries written
            // by this run make it build and show the error report.
            iMessageLogID = adp.GetLastMessageLogID(false, "PROCESS", Period, Cycle);
            Session["MESSAGELOGIDNORMAL"] = iMessageLogID;

            Session["MESSAGELOGIDNORMAL"] = iMessageLogID;

            Main.ISENCRYPT = EPayrollSession.IsEncrypt;
            Main.COUNTRY = EPayrollSession.Country;
            Main.CTYPE = "";
            Main.RECALC = false;
            Main.TRIAL_RUN = false;
            Main.BATCH_GROUP = "DEFAULT";
            Main.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
            Main.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            Main.IsCurrencyPO = EPayrollSession.IsCurrencyPO;
            Main.PROCESSTYPE = "0";
            Main.CTYPE = "";
            Main.RECALC = false;
            Main.TRIAL_RUN = false;
            Main.IS_SOLREVEL_CUSTOMIZE = EPayrollSession.Payroll_Custom_Solrevel;
            Main.SOLREVEL_CUSTOMIZE_CODE = EPayrollSession.Solrevel_Commission_Code;
            Main.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
            Main.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
            Main.COMPANY = EPayrollSession.sCompanyCode;
            Main.COMPANYCODE = EPayrollSession.sCompanyCode;
            Main.DO_SPEED_UP_CPF = true;

            // Advance settings: the code and amount are what AdvancePaid receives for every
            // employee, ISGROSS is off and CUSTOMID is ADV. CUSTOMIZE_COMPANY is set to CBM after
            // the session value was assigned above, so the engine sees CBM.
            Main.ADVANCE_CODE = txtAdvancedCode.Text;
            Main.ISGROSS = false;
            Main.AMOUNT = txtAmount.Text.Trim() != string.Empty ? Convert.ToDouble(txtAmount.Text) : 0;

            Main.CUSTOMID = "ADV";
            Main.CUSTOMIZE_COMPANY = "CBM";

            // Timing counters are copied from the engine before the run and refreshed from it
            // after the loop.
            TimeSpan tTOTALEXECUTIONTIME = Main.TOTALEXECUTIONTIME;
            TimeSpan tTOTALINITIALIZATION = Main.TOTALINITIALIZATION;
            TimeSpan tTOTALBASIC = Main.TOTALBASIC;
            TimeSpan tCALCNPLOTGRP = Main.CALCNPLOTGRP;
            TimeSpan tB4PAYTRX = Main.B4PAYTRX;
            TimeSpan tTOTALCPF = Main.TOTALCPF;
            TimeSpan tTOTALGRP = Main.TOTALGRP;
            TimeSpan tTOTALALLOW = Main.TOTALALLOW;
            TimeSpan tTOTALLEAVE = Main.TOTALLEAVE;
            TimeSpan tTEST = Main.TEST;
            TimeSpan tCLEANUP = Main.CLEANUP;
            TimeSpan tTOTALRESTDAY = Main.TOTALRESTDAY;
            TimeSpan tTOTALSHIFT = Main.TOTALSHIFT;
            // Employees are counted from 1 for the progress and log lines, so the row index is
            // always i - 1.
            int i = 1;
            Main.LoginCompany = LoginSession.Company;
            Main.DeptMapField = LoginSession.DeptMapField;
            Main.RELOADBASIC = true;
            // Collects the text that becomes ProcessStatus. It is replaced by a fresh builder once
            // validation passes, so a completed log holds only the per-employee lines and the
            // summary.
            StringBuilder sbErrorCheckResult = new StringBuilder();
            try
            {
                DataTable dtEmpCalendar = new DataTable();
                DataSet dstemp = new DataSet();
                bool IsError = false;
                // Each validation section restarts the bar at 0 and writes its heading both to the
                // browser and to the log.
                e.UpdateProgress(0, "Data validation in progress..\r\n----------------------------------------");
                sbErrorCheckResult.Append("Payroll Engine Data Validation Check/ Error log.\r\n===============================\r\n\r\n");
                // The adapter fills dstemp with one table per check, each listing offending
                // employees by EMP_NO. A false return closes the connection and throws the
                // adapter's error text, which ends the task.
                if (!adp.ValidateEmployeeBeforeProcess(LEmp, ref dstemp, Period, EPayrollSession.Country, EPayrollSession.sMultiCurrency, false, Cycle))
                {
                    adp.CloseDB();
                    throw new Exception(adp.ErrMsg);
                }
                // Result tables are read by name, and a missing name gives null. The Rows access
                // would then throw, except for dt_ExRate, which is null-checked.
                if (dstemp.Tables.Count > 0)
                {
                    dtEmpCalendar = dstemp.Tables["dt_calendar"];
                    if (dtEmpCalendar.Rows.Count > 0)
                    {
                        sbErrorCheckResult.Append("Employee working calendar missing.\r\n--------------------------------------------\r\n");
                        e.UpdateProgress(0, "Employee working calendar missing.\r\n--------------------------------------------\r\n");

                        for (int id = 0; id < dtEmpCalendar.Rows.Count; id++)
                        {
                            sbErrorCheckResult.Append("@" + (id + 1).ToString() + " : Employee Code [" + dtEmpCalendar.Rows[id]["EMP_NO"].ToString().Trim() + "] : Calendar is not defined.\r\n\r\n");
                            // Progress within a section is the share of its rows listed so far;
                            // the second of four rows gives 2 * 100 / 4 = 50.
                            int iP = Convert.ToInt32((id + 1) * pbProcessStatus.Maximum / dtEmpCalendar.Rows.Count);
                            e.UpdateProgress(iP, "@" + (id + 1).ToString() + " : Employee Code [" + dtEmpCalendar.Rows[id]["EMP_NO"].ToString().Trim() + "] : Calendar is not defined.\r\n");
                            IsError = true;
                        }
                    }

                    dtEmpCalendar = new DataTable();
                    dtEmpCalendar = dstemp.Tables["dt_fund"];
                    if (dtEmpCalendar.Rows.Count > 0)
                    {
                        e.UpdateProgress(0, "\r\n\r\nEmployee Cpf/Levy is blank.\r\n--------------------------------------------\r\n");
                        sbErrorCheckResult.Append("\r\n\r\nEmployee Cpf/Levy is blank.\r\n--------------------------------------------\r\n");

                        for (int id = 0; id < dtEmpCalendar.Rows.Count; id++)
                        {
                            sbErrorCheckResult.Append("@" + (id + 1).ToString() + " : Employee Code [" + dtEmpCalendar.Rows[id]["EMP_NO"].ToString().Trim() + "] : Cpf/Levy is blank.\r\n\r\n");
                            int iP = Convert.ToInt32((id + 1) * pbProcessStatus.Maximum / dtEmpCalendar.Rows.Count);
                            e.UpdateProgress(iP, "@" + (id + 1).ToString() + " : Employee Code [" + dtEmpCalendar.Rows[id]["EMP_NO"].ToString().Trim() + "] : Cpf/Levy is blank.\r\n");
                            IsError = true;
                        }
                    }

                    dtEmpCalendar = new DataTable();
                    dtEmpCalendar = dstemp.Tables["dt_bank"];
                    if (dtEmpCalendar.Rows.Count > 0)
                    {
                        e.UpdateProgress(0, "\r\n\r\nEmployee bank percent is not 100%.\r\n--------------------------------------------\r\n");
                        sbErrorCheckResult.Append("\r\n\r\nEmployee bank percent is not 100%.\r\n--------------------------------------------\r\n");
                        for (int id = 0; id < dtEmpCalendar.Rows.Count; id++)
                        {
                            sbErrorCheckResult.Append("@" + (id + 1).ToString() + " : Employee Code [" + dtEmpCalendar.Rows[id]["EMP_NO"].ToString().Trim() + "] : Bank percent is not 100%.\r\n\r\n");
                            int iP = Convert.ToInt32((id + 1) * pbProcessStatus.Maximum / dtEmpCalendar.Rows.Count);
                            e.UpdateProgress(iP, "@" + (id + 1).ToString() + " : Employee Code [" + dtEmpCalendar.Rows[id]["EMP_NO"].ToString().Trim() + "] : Bank percent is not 100%.\r\n");
                            IsError = true;
                        }
                    }
                    
                    // Currency checks apply only in MULTI mode. dt_Currency lists employees
                    // without a currency code. dt_ExRate works the other way round: a missing or
                    // empty table is the error, reported as no exchange rate for the period.
                    if (EPayrollSession.sMultiCurrency == "MULTI")
                    {
                        dtEmpCalendar = new DataTable();
                        dtEmpCalendar = dstemp.Tables["dt_Currency"];
                        if (dtEmpCalendar.Rows.Count > 0)
                        {
                            e.UpdateProgress(0, "\r\n\r\nEmployee currency code not found. Please go to employment tab and save again.\r\n--------------------------------------------------------------\r\n");
                            sbErrorCheckResult.Append("\r\n\r\nEmployee currency code not found. Please go to employment tab and save again.\r\n--------------------------------------------------------------\r\n");
                            for (int id = 0; id < dtEmpCalendar.Rows.Count; id++)
                            {
                                sbErrorCheckResult.Append("@" + (id + 1).ToString() + " : Employee Code [" + dtEmpCalendar.Rows[id]["EMP_NO"].ToString().Trim() + "] : Currency Code not found.\r\n\r\n");
                                int iP = Convert.ToInt32((id + 1) * pbProcessStatus.Maximum / dtEmpCalendar.Rows.Count);
                                e.UpdateProgress(iP, "@" + (id + 1).ToString() + " : Employee Code [" + dtEmpCalendar.Rows[id]["EMP_NO"].ToString().Trim() + "] : Currency Code not found.\r\n");
                                IsError = true;
                            }
                        }
                        dtEmpCalendar = new DataTable();
                        dtEmpCalendar = dstemp.Tables["dt_ExRate"];
                        if (dtEmpCalendar == null || dtEmpCalendar.Rows.Count == 0)
                        {
                            e.UpdateProgress(0, "\r\n\r\nExchange Rate not set for payroll period.\r\n--------------------------------------------\r\n");
                            sbErrorCheckResult.Append("\r\n\r\nExchange Rate not set for payroll period.\r\n--------------------------------------------\r\n");
                            IsError = true;
                        }
                    }
                }

                // Any validation failure stops the task before the audit rows and before any
                // employee is processed. The log ends with a reminder line, and flag T makes it
                // show in red.
                if (IsError)
                {
                    sbErrorCheckResult.Append("\r\n*Please update employee data accordingly and re-process the payroll. Remember to double check the affected employee’s payroll");
                    Session["ProcessStatus"] = sbErrorCheckResult;
                    adp.CloseDB();
                    Session["Is_error_process"] = "T";
                    return;
                }

                e.UpdateProgress(0, "...");
                e.UpdateProgress(0, "\r\nData validation process completed...\r\n");
                e.UpdateProgress(0, "Payroll processing start...\r\n");
                // Validation passed: the flag is cleared and the log restarts for the processing
                // phase.
                Session["Is_error_process"] = null;
                sbErrorCheckResult = new StringBuilder();
                #region ** Audit Log Transaction **
                // One audit row records the advance-pay run, with the advance code and whether an
                // ad-hoc query was in force. A second row stores the combined user and ad-hoc
                // query text when either filter is set. Both are written before the first employee
                // is processed.
                AuditService.AuditBALClient _AuditBo_ = new AuditService.AuditBALClient();
                BO.Audit _Table_Audit_ = new BO.Audit();
                _Table_Audit_.Period.Value = LoginSession.Period;
                _Table_Audit_.Cycle.Code = LoginSession.Cycle;
                _Table_Audit_.TableName = "P_HTRX";
                _Table_Audit_.FieldName = "PROCESS ADVANCE PAY (" + LoginSession.Cycle + ")";
                _Table_Audit_.NewValue = "ALLOWANCE CODE: " + txtAdvancedCode.Text.Trim();
                _Table_Audit_.User.UserID = EPayrollSession.sUserId;
                _Table_Audit_.TranStamp = System.DateTime.Now;
                _Table_Audit_.Operation = "PROCESS";
                _Table_Audit_.Otherdesciption = (EPayrollSession.XQuery != string.Empty ? "AD-HOC QUERY USED" : "");
                _AuditBo_.InsertAuditMain(_Table_Audit_, accesstoken);

                // For Data Filter History 
                if (EPayrollSession.XQuery != string.Empty || EMSGlobal.UserQuery() != string.Empty)
                {
                    _Table_Audit_ = new BO.Audit();
                    _Table_Audit_.Period.Value = LoginSession.Period;
                    _Table_Audit_.Cycle.Code = LoginSession.Cycle;
                    _Table_Audit_.TableName = "P_HTRX";
                    _Table_Audit_.FieldName = "QUERY FILTERED.";
                    _Table_Audit_.OldValue = ((!String.IsNullOrEmpty(EPayrollSession.UQuery) && EPayrollSession.UQuery.Trim() != "") ? "UQUERY" : "");
                    _Table_Audit_.NewValue = ((!String.IsNullOrEmpty(EPayrollSession.XQuery) && EPayrollSession.XQuery.Trim() != "") ? "XQUERY" : "");
                    _Table_Audit_.User.UserID = EPayrollSession.sUserId;
                    _Table_Audit_.TranStamp = System.DateTime.Now;
                    _Table_Audit_.Operation = "PROCESS";
                    _Table_Audit_.Otherdesciption = EMSGlobal.UserQuery() + EPayrollSession.XQuery;
                    _AuditBo_.InsertAuditMain(_Table_Audit_, accesstoken);
                }
                #endregion

                bool isLockTrue = false;
                int iErrCount = 0;

                Lorrerex.PayrollCore.Lib.Library lib_fun = new Lorrerex.PayrollCore.Lib.Library();
                for (i = 1; i <= LEmp.Rows.Count; i++)
                {
                    // Overall progress uses floating-point division, e.g. employee 3 of 12 gives 3
                    // / 12 * 100 = 25. Convert.ToInt32 rounds to the nearest integer, with ties to
                    // even.
                    double ibuf = Convert.ToDouble(i) / Convert.ToDouble(LEmp.Rows.Count) * pbProcessStatus.Maximum;
                    int iProgressCount = Convert.ToInt32(ibuf);
                    string sEmpNo = LEmp.Rows[i - 1]["EMP_NO"].ToString();
                    // A stop request closes the engine's connection and the adapter, then leaves
                    // the loop. The code after the loop still runs, so the summary and the
                    // completed flag are still written.
                    if (e.IsStopped)
                    {
                        HttpContext.Current.Session["PERFORMANCE"] = null;

                        Main.CONNECTIONS.Close();
                        adp.CloseDB();
                        break;
                    }
                    // Reset for each employee, so one employee's lock never carries over to the
                    // next.
                    isLockTrue = false;
                    // A numeric GENERATEDB4 above zero sets PAYTRXGENERATEDB4 for this employee.
                    // Empty or non-numeric text sets it false.
                    if (lib_fun.isNumeric(LEmp.Rows[i - 1]["GENERATEDB4"].ToString(), NumberStyles.Number))
                        Main.PAYTRXGENERATEDB4 = Convert.ToDouble(LEmp.Rows[i - 1]["GENERATEDB4"]) > 0;
                    else
                        Main.PAYTRXGENERATEDB4 = false;
                    // With company ALL, the company-level period lock is checked first. If that
                    // does not lock the employee, the employee's own lock for this cycle and
                    // period is checked. Either lock skips the employee.
                    if (!string.IsNullOrEmpty(Main.COMPANY) && Main.COMPANY.Trim().ToUpper() == "ALL")
                    {
                        if (adp.GetLockPeriodValue(Main.COMPANY, Main.COUNTRY, Period, sEmpNo))
                            isLockTrue = true;
                    }
                    if (!isLockTrue)
                    {
                        if (adp.GetLockPeriodValueByEmpNo(Cycle, Period, sEmpNo))
                            isLockTrue = true;
                    }

                    if (isLockTrue)
                    {
                        // The engine's processed count is reduced by one for each skipped
                        // employee, but never below zero.
                        if (Main.ProcessedEmployees > 0)
                            Main.ProcessedEmployees -= 1;
                        DataRow dr = dtStatus.NewRow();
                        e.UpdateProgress(iProgressCount, "@" + i.ToString() + " EMPLOYEE# : " + sEmpNo + " - Skipped (LOCKED)\r\n");
                        sbErrorCheckResult.Append("@" + i.ToString() + " EMPLOYEE# : " + sEmpNo + " - Skipped (LOCKED)\r\n\r\n");
                        dtStatus.Rows.Add(dr);
                    }
                    else
                    {
                        DataRow dr = dtStatus.NewRow();
                        // AdvancePaid receives the employee number, the advance code, the amount
                        // and the employee's row. Afterwards the engine's sEmpStatus supplies the
                        // line logged for this employee.
                        Main.AdvancePaid(sEmpNo, Main.ADVANCE_CODE
                                    , Main.AMOUNT, LEmp.Rows[i - 1]);
                        
                        //****** Script Run By Employee ************
                        if (Main.SCRIPT_RUN)
                        {
                            // Evaluate formula for this employee
                            if (adp.IsFormulaRunEmployee(sEmpNo, Period, Cycle, Main.BATCH_GROUP, false, false))
                            {
                                // When scripts are on and IsFormulaRunEmployee returns true,
                                // AdvancePaid runs a second time. The processed count is saved and
                                // restored around that call, so the employee is counted once.
                                int cEmployees = Main.ProcessedEmployees;
                                Main.AdvancePaid(sEmpNo, Main.ADVANCE_CODE
                                    , Main.AMOUNT, LEmp.Rows[i - 1]);
                                Main.ProcessedEmployees = cEmployees;
                            }
                        }

                        dr["STATUS"] = Main.sEmpStatus;
                        dtStatus.Rows.Add(dr);

                        sbErrorCheckResult.Append("@" + i.ToString() + " : " + dr["STATUS"].ToString() + "\r\n\r\n");
                        e.UpdateProgress(iProgressCount, "@" + i.ToString() + " : " + dr["STATUS"].ToString() + "\r\n");
                    }
                    // Runs for locked and processed employees alike, once per loop pass.
                    result.Add(sEmpNo, Main.EMPLOYEERESULTS);
                    ProcessedEmployees = LEmp.Rows.Count;
                }
                adp.CloseDB();

                if (iErrCount > 0)
                {
                    e.UpdateProgress(LEmp.Rows.Count - 1, "Error count @ " + iErrCount.ToString() + " total!");
                    sbErrorCheckResult.Append("Error count @ " + iErrCount.ToString() + " total!");
                }
                else
                {
                    // Success summary: ProcessedEmployees is every selected row, while
                    // Main.ProcessedEmployees is the engine's count after the lock-skip
                    // reductions.
                    e.UpdateProgress(100, "Total Processed [" + ProcessedEmployees.ToString() + "] employee(s) successful!");
                    sbErrorCheckResult.Append("-----------------------------------------------\r\n");
                    sbErrorCheckResult.Append("Total Employee(s) [" + ProcessedEmployees.ToString() + "]\r\n");
                    sbErrorCheckResult.Append("Total Processed [" + Main.ProcessedEmployees.ToString() + "] employee(s) successful!\r\n");
                }
                // The builder itself is stored, and btnLoadAfterProcessed_Click calls ToString on
                // it. The flag completed makes that handler show the success message.
                Session["ProcessStatus"] = sbErrorCheckResult;
                Session["Is_error_process"] = "completed";
                tTOTALEXECUTIONTIME = Main.TOTALEXECUTIONTIME;
                tTOTALINITIALIZATION = Main.TOTALINITIALIZATION;
                tTOTALBASIC = Main.TOTALBASIC;
                tCALCNPLOTGRP = Main.CALCNPLOTGRP;
                tB4PAYTRX = Main.B4PAYTRX;
                tTOTALCPF = Main.TOTALCPF;
                tTOTALGRP = Main.TOTALGRP;
                tTOTALALLOW = Main.TOTALALLOW;
                tTOTALLEAVE = Main.TOTALLEAVE;
                tTEST = Main.TEST;
                tCLEANUP = Main.CLEANUP;
                tTOTALRESTDAY = Main.TOTALRESTDAY;
                tTOTALSHIFT = Main.TOTALSHIFT;
                // The adapter is reopened only around the final 100 progress update and closed
                // again.
                adp.OpenDB();
                e.UpdateProgress(100);
                adp.CloseDB();
            }
            catch (Exception x)
            {
                // Exceptions go back to the progress task. Both session keys keep whatever values
                // they held when the exception occurred.
                throw x;
            }
        }

        /// <summary>
        /// Returns the employees to process, fetched through the pay-engine service for the current
        /// period and cycle. The service gets the ad-hoc and user queries plus a WHERE fragment.
        /// That fragment joins the last-payment filter with either the grid filters or the ticked
        /// employees. When the employee grid holds rows, only the ticked employees count and the
        /// department, cost-centre and tenure ticks are ignored.
        /// </summary>
        protected DataTable GetValidEmployeeToProcess()
        {
            DataTable dtEmployee = new DataTable();
            string strDept = string.Empty;
            string strCostCentre = string.Empty;
            string strTenureServ = string.Empty;
            string strEmployee = string.Empty;
            string sWhere = string.Empty;
            DateTime dTemp;
            // Hire-date cutoff: for cycle 1 it is the 16th of the month before the period,
            // otherwise the 1st of the period month. Only employees hired strictly before it
            // qualify. Period must be year and month as six digits, or ParseExact throws.
            if (LoginSession.Cycle == "1")
                dTemp = DateTime.ParseExact(LoginSession.Period + "16", "yyyyMMdd", CultureInfo.InvariantCulture).AddMonths(-1);
            else
                dTemp = DateTime.ParseExact(LoginSession.Period + "01", "yyyyMMdd", CultureInfo.InvariantCulture);

            if (gvDepartment.Rows.Count > 0)
            {
                // Each ticked code has its single quotes doubled for the SQL literal and is
                // followed by ','. Codes A and B build A','B','. Trimming the last three
                // characters leaves A','B, which becomes IN ('A','B').
                for (int i = 0; i < gvDepartment.Rows.Count; i++)
                {
                    CheckBox chkSelect = (CheckBox)gvDepartment.Rows[i].FindControl("chkSelect");
                    if (chkSelect.Checked)
                        strDept = strDept + ((Label)gvDepartment.Rows[i].FindControl("lblCode")).Text.Replace("'", "''") + "','";
                }
            }
            if (gvCostCentre.Rows.Count > 0)
            {
                for (int i = 0; i < gvCostCentre.Rows.Count; i++)
                {
                    CheckBox chkSelect = (CheckBox)gvCostCentre.Rows[i].FindControl("chkSelect");
                    if (chkSelect.Checked)
                        strCostCentre = strCostCentre + ((Label)gvCostCentre.Rows[i].FindControl("lblCode")).Text.Replace("'", "''") + "','";
                }
            }
            if (gvTenureService.Rows.Count > 0)
            {
                for (int i = 0; i < gvTenureService.Rows.Count; i++)
                {
                    CheckBox chkSelect = (CheckBox)gvTenureService.Rows[i].FindControl("chkSelect");
                    if (chkSelect.Checked)
                        strTenureServ = strTenureServ + ((Label)gvTenureService.Rows[i].FindControl("lblCode")).Text.Replace("'", "''") + "','";
                }
            }

            sWhere = " AND EMPLOYEE.HIRED_DATE < '" + dTemp.ToString("yyyy-MM-dd") + "'";

            // Without a loaded employee list, each non-empty grid filter is added to the hire-date
            // condition. With no ticks at all, every employee hired before the cutoff qualifies.
            if (gvEmployee.Rows.Count == 0)
            {
                if (strDept != string.Empty)
                    strDept = strDept.Substring(0, strDept.Length - 3);
                if (strCostCentre != string.Empty)
                    strCostCentre = strCostCentre.Substring(0, strCostCentre.Length - 3);
                if (strTenureServ != string.Empty)
                    strTenureServ = strTenureServ.Substring(0, strTenureServ.Length - 3);

                if (strDept != string.Empty)
                    sWhere = sWhere + " AND EMPLOYEE.DEPARTMENT_CODE IN ('" + strDept + "') ";
                if (strCostCentre != string.Empty)
                    sWhere = sWhere + " AND EMPLOYEE.COST_CENTRE_CODE IN ('" + strCostCentre + "') ";
                if (strTenureServ != string.Empty)
                    sWhere = sWhere + " AND EMPLOYEE.EMP_NO IN (SELECT TOP 1 EMP_NO FROM EMPLOYMT WHERE TENURE_SERV IN ('" + strTenureServ + "') AND EMP_NO = EMPLOYEE.EMP_NO) ";
            }
            else
            {
                // With a loaded list, the ticked employees replace the whole fragment, including
                // the hire-date cutoff. If none is ticked, only the cutoff remains.
                for (int i = 0; i < gvEmployee.Rows.Count; i++)
                {
                    CheckBox chkSelect = (CheckBox)gvEmployee.Rows[i].FindControl("chkSelect");
                    if (chkSelect.Checked)
                        strEmployee = strEmployee + ((Label)gvEmployee.Rows[i].FindControl("lblCode")).Text.Replace("'", "''") + "','";
                }
                if (strEmployee != string.Empty)
                    strEmployee = strEmployee.Substring(0, strEmployee.Length - 3);
                if (strEmployee != string.Empty)
                    sWhere = " AND EMPLOYEE.EMP_NO IN ('" + strEmployee + "') ";
            }

            // The last-payment filter keeps employees whose last payment is on or after the first
            // day of the login year, is null, or equals the literal date value written in the
            // condition.
            DateTime dBegin = Convert.ToDateTime(LoginSession.Year + "-01-01");
            DateTime dEnd = Convert.ToDateTime(LoginSession.Year + "-12-31");

            string sStartDate = dBegin.ToString("yyyy-MM-dd");
            string strLastPaymentFilter = " AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + sStartDate + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') ";

            // This call takes the database access token rather than the service token. The first
            // table of its result is returned without further checks.
            SingaporePayEngineService.SingaporePayEngineBALClient staffBal = new SingaporePayEngineService.SingaporePayEngineBALClient();
            BO.AccessTokenDB accesstokenDB = GetAccessTokenDB();
            BO.FilterBy Query = new BO.FilterBy();
            Query.Query.XQuery = EPayrollSession.XQuery;
            Query.Query.UQuery = EMSGlobal.UserQuery();
            Query.Period.Value = LoginSession.Period;
            Query.Period.sCycle = LoginSession.Cycle;
            Query.Query.WQuery = strLastPaymentFilter + sWhere;
            Query.BatchGroup = "DEFAULT";

            dtEmployee = staffBal.GetProcessEmployee(Query, accesstokenDB).Tables[0];
            return dtEmployee;
        }

        /// <summary>
        /// Loads the employee grid from the ticked departments, cost centres and tenure codes.
        /// Unlike GetValidEmployeeToProcess, the hire-date cutoff always applies here, and
        /// ReportEngine.HideWage output is prefixed to the ad-hoc query. The whole filter travels
        /// in XQuery, and the employee service is queried for the login year.
        /// </summary>
        protected void btnLoadEmployee_Click(object sender, EventArgs e)
        {
            #region "Declaration"
            string strDept = string.Empty;
            string strCostCentre = string.Empty;
            string strTenureServ = string.Empty;
            #endregion
            // Load Department
            if (gvDepartment.Rows.Count > 0)
            {
                for (int i = 0; i < gvDepartment.Rows.Count; i++)
                {
                    CheckBox chkSelect = (CheckBox)gvDepartment.Rows[i].FindControl("chkSelect");
                    if (chkSelect.Checked)
                        strDept = strDept + ((Label)gvDepartment.Rows[i].FindControl("lblCode")).Text.Replace("'", "''") + "','";
                }
            }
            // Load Cost Centre
            if (gvCostCentre.Rows.Count > 0)
            {
                for (int i = 0; i < gvCostCentre.Rows.Count; i++)
                {
                    CheckBox chkSelect = (CheckBox)gvCostCentre.Rows[i].FindControl("chkSelect");
                    if (chkSelect.Checked)
                        strCostCentre = strCostCentre + ((Label)gvCostCentre.Rows[i].FindControl("lblCode")).Text.Replace("'", "''") + "','";
                }
            }
            // Load Tenure Service
            if (gvTenureService.Rows.Count > 0)
            {
                for (int i = 0; i < gvTenureService.Rows.Count; i++)
                {
                    CheckBox chkSelect = (CheckBox)gvTenureService.Rows[i].FindControl("chkSelect");
                    if (chkSelect.Checked)
                        strTenureServ = strTenureServ + ((Label)gvTenureService.Rows[i].FindControl("lblCode")).Text.Replace("'", "''") + "','";
                }
            }

            if (strDept != string.Empty)
                strDept = strDept.Substring(0, strDept.Length - 3);
            if (strCostCentre != string.Empty)
                strCostCentre = strCostCentre.Substring(0, strCostCentre.Length - 3);
            if (strTenureServ != string.Empty)
                strTenureServ = strTenureServ.Substring(0, strTenureServ.Length - 3);
            BO.Query q = new BO.Query();
            q.UQuery = EMSGlobal.UserQuery();
            // Add in XQuery Filter Here
            q.XQuery = ReportEngine.HideWage() + EPayrollSession.XQuery;
            BO.Period _p = new BO.Period();
            _p.Year = LoginSession.Year;
            EmployeeService.EmployeeBALClient obj = new EmployeeService.EmployeeBALClient();

            DateTime dTemp;
            if (LoginSession.Cycle == "1")
                dTemp = DateTime.ParseExact(LoginSession.Period + "16", "yyyyMMdd", CultureInfo.InvariantCulture).AddMonths(-1);
            else
                dTemp = DateTime.ParseExact(LoginSession.Period + "01", "yyyyMMdd", CultureInfo.InvariantCulture);

            string sWhere = string.Empty;
            sWhere = " AND EMPLOYEE.HIRED_DATE < '" + dTemp.ToString("yyyy-MM-dd") + "'";
            if (strDept != string.Empty)
                sWhere = sWhere + " AND EMPLOYEE.DEPARTMENT_CODE IN ('" + strDept + "') ";
            if (strCostCentre != string.Empty)
                sWhere = sWhere + " AND EMPLOYEE.COST_CENTRE_CODE IN ('" + strCostCentre + "') ";
            if (strTenureServ != string.Empty)
                sWhere = sWhere + " AND EMPLOYEE.EMP_NO IN (SELECT TOP 1 EMP_NO FROM EMPLOYMT WHERE TENURE_SERV IN ('" + strTenureServ + "') AND EMP_NO = EMPLOYEE.EMP_NO) ";

            // Add in XQuery Filter Here
            q.XQuery = q.XQuery + sWhere;

            gvEmployee.DataSource = null;
            DataTable dt = obj.LoadEmployeeCodeAndNamebyQueryandYear(q, _p,accesstoken).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // Sorted by the first column. A computed Show column joins the first two columns
                // with a hyphen, so values A1 and B1 give A1-B1.
                dt.DefaultView.Sort = dt.Columns[0].ColumnName + " ASC";
                DataColumn clmn = dt.Columns.Add();
                clmn.ColumnName = "Show";
                clmn.Expression = dt.Columns[0].ColumnName + " + '-' + " + dt.Columns[1].ColumnName;
                gvEmployee.DataSource = dt;
            }
            // With no rows the source stays null and binding empties the grid.
            // GetValidEmployeeToProcess and btnClear_Click then use the grid filters, because this
            // grid has no rows.
            gvEmployee.DataBind();
        }

        /// <summary>
        /// Shows the outcome the run task left in session, then clears both keys so it is not shown
        /// twice. The status text is red only when the flag is T. The success box appears only for
        /// the flag completed, which the task sets after the employee loop.
        /// </summary>
        protected void btnLoadAfterProcessed_Click(object sender, EventArgs e)
        {
            if (Session["ProcessStatus"] != null)
            {
                hidLastTab.Value = "5";
                txtStatus.Text = Session["ProcessStatus"].ToString();
                if (Session["Is_error_process"] != null)
                {
                    if (Session["Is_error_process"].ToString() == "T")
                        txtStatus.ForeColor = System.Drawing.Color.Red;
                    else
                        txtStatus.ForeColor = System.Drawing.Color.Black;
                }
                else
                {
                    txtStatus.ForeColor = System.Drawing.Color.Black;
                }
            }
            if (Session["Is_error_process"] != null)
            {
                if (Session["Is_error_process"].ToString() == "completed")
                    MsgBoxPayroll(Page, MessageIcon.Success, "Process completed.", false);
            }
            Session["ProcessStatus"] = null;
            Session["Is_error_process"] = null;
        }

        /// <summary>
        /// Clears advance processing for the current period and cycle over the same selection rules
        /// as the run, inside one database transaction. A country-level lock on the period stops it
        /// at once. Otherwise audit rows are written, locked companies and employees are found and
        /// excluded, and ExecuteClearPeriodCyle clears the rest before the commit.
        /// </summary>
        protected void btnClear_Click(object sender, EventArgs e)
        {
            string sCTY = EPayrollSession.Country;
            string sPeriod = LoginSession.Period;
            string sCycle = LoginSession.Cycle;
            string sBatchGrp = "DEFAULT";
            string xqry = EPayrollSession.XQuery;
            string uqry = EMSGlobal.UserQuery();
            string qry = string.Empty;
            string validCycleQry = string.Empty;

            PayrollRunAdapter adp = new PayrollRunAdapter();
            adp.OpenDB();
            // On this early return the adapter is closed and no audit row is written.
            if (adp.GetLockPeriodForClearPayroll(sCTY, sPeriod))
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Pay Period is locked!", false);
                adp.CloseDB();
                return;
            }

            DataTable dt_emp = new DataTable();
            string strDept = string.Empty;
            string strCostCentre = string.Empty;
            string strTenureServ = string.Empty;
            string strEmployee = string.Empty;
            string sWhere = string.Empty;

            // Same filters as GetValidEmployeeToProcess, but without a hire-date cutoff. With no
            // loaded employee list the grid filters alone form sWhere; otherwise the ticked
            // employees do. If nothing is ticked, no extra condition is added.
            if (gvDepartment.Rows.Count > 0)
            {
                for (int i = 0; i < gvDepartment.Rows.Count; i++)
                {
                    CheckBox chkSelect = (CheckBox)gvDepartment.Rows[i].FindControl("chkSelect");
                    if (chkSelect.Checked)
                        strDept = strDept + ((Label)gvDepartment.Rows[i].FindControl("lblCode")).Text.Replace("'", "''") + "','";
                }
            }
            if (gvCostCentre.Rows.Count > 0)
            {
                for (int i = 0; i < gvCostCentre.Rows.Count; i++)
                {
                    CheckBox chkSelect = (CheckBox)gvCostCentre.Rows[i].FindControl("chkSelect");
                    if (chkSelect.Checked)
                        strCostCentre = strCostCentre + ((Label)gvCostCentre.Rows[i].FindControl("lblCode")).Text.Replace("'", "''") + "','";
                }
            }
            if (gvTenureService.Rows.Count > 0)
            {
                for (int i = 0; i < gvTenureService.Rows.Count; i++)
                {
                    CheckBox chkSelect = (CheckBox)gvTenureService.Rows[i].FindControl("chkSelect");
                    if (chkSelect.Checked)
                        strTenureServ = strTenureServ + ((Label)gvTenureService.Rows[i].FindControl("lblCode")).Text.Replace("'", "''") + "','";
                }
            }

            if (gvEmployee.Rows.Count == 0)
            {
                if (strDept != string.Empty)
                    strDept = strDept.Substring(0, strDept.Length - 3);
                if (strCostCentre != string.Empty)
                    strCostCentre = strCostCentre.Substring(0, strCostCentre.Length - 3);
                if (strTenureServ != string.Empty)
                    strTenureServ = strTenureServ.Substring(0, strTenureServ.Length - 3);

                if (strDept != string.Empty)
                    sWhere = " AND EMPLOYEE.DEPARTMENT_CODE IN ('" + strDept + "') ";
                if (strCostCentre != string.Empty)
                    sWhere = sWhere + " AND EMPLOYEE.COST_CENTRE_CODE IN ('" + strCostCentre + "') ";
                if (strTenureServ != string.Empty)
                    sWhere = sWhere + " AND EMPLOYEE.EMP_NO IN (SELECT TOP 1 EMP_NO FROM EMPLOYMT WHERE TENURE_SERV IN ('" + strTenureServ + "') AND EMP_NO = EMPLOYEE.EMP_NO) ";
            }
            else
            {
                for (int i = 0; i < gvEmployee.Rows.Count; i++)
                {
                    CheckBox chkSelect = (CheckBox)gvEmployee.Rows[i].FindControl("chkSelect");
                    if (chkSelect.Checked)
                        strEmployee = strEmployee + ((Label)gvEmployee.Rows[i].FindControl("lblCode")).Text.Replace("'", "''") + "','";
                }
                if (strEmployee != string.Empty)
                    strEmployee = strEmployee.Substring(0, strEmployee.Length - 3);
                if (strEmployee != string.Empty)
                    sWhere = " AND EMPLOYEE.EMP_NO IN ('" + strEmployee + "') ";
            }

            #region ** Audit Log Transaction **
            // Audit rows are written before the lock checks and the clear. They are therefore
            // recorded even when the clear later fails and is rolled back.
            AuditService.AuditBALClient _AuditBo_ = new AuditService.AuditBALClient();
            BO.Audit _Table_Audit_ = new BO.Audit();
            _Table_Audit_.Period.Value = LoginSession.Period;
            _Table_Audit_.Cycle.Code = LoginSession.Cycle;
            _Table_Audit_.TableName = "P_HTRX";
            _Table_Audit_.FieldName = "CLEAR ADVANCE PAY (" + LoginSession.Cycle + ")";
            _Table_Audit_.NewValue = "ALLOWANCE CODE: " + txtAdvancedCode.Text.Trim();
            _Table_Audit_.User.UserID = EPayrollSession.sUserId;
            _Table_Audit_.TranStamp = System.DateTime.Now;
            _Table_Audit_.Operation = "CLEAR";
            _Table_Audit_.Otherdesciption = (EPayrollSession.XQuery != string.Empty ? "AD-HOC QUERY USED" : "");
            _AuditBo_.InsertAuditMain(_Table_Audit_, accesstoken);

            // For Data Filter History 
            if (EPayrollSession.XQuery != string.Empty || EMSGlobal.UserQuery() != string.Empty)
            {
                _Table_Audit_ = new BO.Audit();
                _Table_Audit_.Period.Value = LoginSession.Period;
                _Table_Audit_.Cycle.Code = LoginSession.Cycle;
                _Table_Audit_.TableName = "P_HTRX";
                _Table_Audit_.FieldName = "QUERY FILTERED.";
                _Table_Audit_.OldValue = ((!String.IsNullOrEmpty(EPayrollSession.UQuery) && EPayrollSession.UQuery.Trim() != "") ? "UQUERY" : "");
                _Table_Audit_.NewValue = ((!String.IsNullOrEmpty(EPayrollSession.XQuery) && EPayrollSession.XQuery.Trim() != "") ? "XQUERY" : "");
                _Table_Audit_.User.UserID = EPayrollSession.sUserId;
                _Table_Audit_.TranStamp = System.DateTime.Now;
                _Table_Audit_.Operation = "CLEAR";
                _Table_Audit_.Otherdesciption = EMSGlobal.UserQuery() + EPayrollSession.XQuery;
                _AuditBo_.InsertAuditMain(_Table_Audit_, accesstoken);
            }
            #endregion

            DateTime dBegin = Convert.ToDateTime(LoginSession.Year + "-01-01");
            DateTime dEnd = Convert.ToDateTime(LoginSession.Year + "-12-31");

            string sStartDate = dBegin.ToString("yyyy-MM-dd");
            // Same last-payment filter as the run. Together with the ad-hoc and user queries it
            // forms the employee condition inside every lock query below and in the clear itself.
            qry = " AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + sStartDate + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') ";

            qry = qry + sWhere;

            try
            {
                // The first adapter served only the period-lock check. A fresh one opens an
                // explicit transaction that the lock reads and the clear share.
                adp.CloseDB();
                adp = new PayrollRunAdapter();
                Session["ProcessStatus"] = null;

                #region ** Check If Any Employee Payroll Locked ( By Building Block ) **
                try
                {
                    adp = new PayrollRunAdapter();
                    adp.OpenDB();
                    adp.DB.dbTrans = adp.DB.dbConn.BeginTransaction();
                    // The success text is set first. It is replaced by the exception message if a
                    // later step fails, and lock notes are appended to it.
                    txtStatus.Text = "Cleared successfully!";
                    string sSQL = string.Empty;
                    DataTable dtTable = new DataTable();

                    //**IF CURRENCY FILTER IS SET, ONLY THAT COMPANY WILL BE CHECK FOR LOCKING**
                    if (EPayrollSession.sCompanyCode == "ALL")
                    {
                        // With company ALL, lock rows are read for every company that has matching
                        // employees in this period and country, locked companies first.
                        sSQL = "SELECT COMPANY_CODE,LOCK FROM COMPANIES_COUNTRIES_LOCK " +
                                " WHERE COMPANY_CODE IN (SELECT DISTINCT (COMPANY_CODE) COMPANY_CODE FROM EMPLOYEE " +
                                " WHERE EMP_NO IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <>'' " + xqry + uqry + validCycleQry + qry + ")) " +
                                " AND LOCKPERIOD = '" + sPeriod + "' " +
                                " AND COUNTRY = '" + EPayrollSession.Country + "' ORDER BY LOCK DESC,COMPANY_CODE";
                        if (!adp.DB.FillTable(sSQL, true, ref dtTable))
                        {
                            adp.Rollback();
                            throw new Exception(adp.ErrMsg);
                        }
                    }

                    StringBuilder strMsg = new StringBuilder();
                    string sTempCompCode = string.Empty;
                    string sQry = string.Empty;

                    DataTable dtTempLockEmp = new DataTable();
                    DataTable dtLockEmp = new DataTable();
                    string sLockEmp = string.Empty;

                    if (dtTable != null && dtTable.Rows.Count > 0)
                    {
                        // Locked companies are listed and collected for a NOT IN filter. For each
                        // unlocked company, the employees locked in YTDEMPL for this period and
                        // cycle are read and merged into dtLockEmp.
                        for (int i = 0; i < dtTable.Rows.Count; i++)
                        {
                            sTempCompCode = dtTable.Rows[i]["COMPANY_CODE"].ToString().Trim();
                            if (Convert.ToBoolean(dtTable.Rows[i]["LOCK"]))
                            {
                                strMsg.Append("@" + (i + 1).ToString() + " : Company Code [" + sTempCompCode + "] : Skipped (LOCKED)\r\n");
                                sLockEmp = sLockEmp + sTempCompCode + "','";
                            }
                            else
                            {
                                sSQL = "SELECT EMP_CODE FROM YTDEMPL WHERE PERIOD = '" + sPeriod + "' AND CYCLE ='" + sCycle + "' and IS_LOCK = 1 " +
                                        " AND EMP_CODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <>'' " + xqry + uqry + validCycleQry + qry + "\r\n AND COMPANY_CODE = '" + sTempCompCode + "')";

                                if (!adp.GetLockedEmployee(ref dtTempLockEmp, sSQL, true))
                                {
                                    adp.Rollback();
                                    throw new Exception(adp.ErrMsg);
                                }
                                // The EMP_CODE column is added once, while dtLockEmp has no schema
                                // yet, so every merge lines up on that column.
                                if (dtLockEmp == null || dtLockEmp.Columns.Count == 0)
                                {
                                    DataColumn clm = new DataColumn("EMP_CODE", typeof(string));
                                    dtLockEmp.Columns.Add(clm);
                                }
                                dtLockEmp.Merge(dtTempLockEmp);
                            }
                        }
                    }
                    else
                    {
                        // Reached when the company is not ALL, or when the ALL query returned no
                        // lock rows. In the second case sTempCompCode holds ALL itself.
                        sTempCompCode = EPayrollSession.sCompanyCode;
                        sSQL = "SELECT EMP_CODE FROM YTDEMPL WHERE PERIOD = '" + sPeriod + "' AND CYCLE ='" + sCycle + "' and IS_LOCK = 1 " +
                                        " AND EMP_CODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <>'' " + xqry + uqry + validCycleQry + qry + "\r\n AND COMPANY_CODE = '" + sTempCompCode + "')";

                        if (!adp.GetLockedEmployee(ref dtLockEmp, sSQL, true))
                        {
                            adp.Rollback();
                            throw new Exception(adp.ErrMsg);
                        }
                    }
                    if (sLockEmp != string.Empty)
                    {
                        txtStatus.Text = "Clear successful.But some of Company(s) is locked.\r\n-------------------------------------------------\r\n" + strMsg.ToString();
                    }
                    if (dtLockEmp != null && dtLockEmp.Rows.Count > 0)
                    {
                        strMsg.Clear();
                        bool bIsDInSerted = false;
                        // Locked employee codes are joined with ',' into a NOT IN list, so E1 and
                        // E2 give NOT IN ('E1','E2').
                        string sTempEmp = string.Join("','", dtLockEmp.AsEnumerable().Select(x => x.Field<string>("EMP_CODE").ToString().Trim()));
                        sQry = " AND EMPLOYEE.EMP_NO NOT IN ('" + sTempEmp + "')";
                        for (int i = 0; i < dtLockEmp.Rows.Count; i++)
                        {
                            strMsg.Append("@" + (i + 1).ToString() + " : Employee [" + dtLockEmp.Rows[i]["EMP_CODE"].ToString().Trim() + "] : Skipped (LOCKED)\r\n");
                            bIsDInSerted = true;
                        }
                        if (bIsDInSerted)
                            txtStatus.Text = txtStatus.Text + "\r\n\r\nClear successful.But some of Employee(s) is locked.\r\n-------------------------------------------------\r\n" + strMsg.ToString();
                    }
                    if (sLockEmp != string.Empty)
                    {
                        // The trailing ',' is trimmed as in the grid lists, and locked companies
                        // are excluded along with locked employees.
                        sLockEmp = sLockEmp.Substring(0, sLockEmp.Length - 3);
                        sQry = sQry + " AND EMPLOYEE.COMPANY_CODE NOT IN('" + sLockEmp + "')";
                    }
                    // The clear runs in the open transaction with every filter and exclusion. A
                    // false return throws, so the catch below rolls back.
                    if (!adp.ExecuteClearPeriodCyle(sPeriod, sCycle, sCTY, sBatchGrp, xqry + uqry + validCycleQry + qry + sQry, adp.DB.dbTrans))
                        throw new Exception(adp.DB.ErrMsg);
                    // Commit comes only after the clear succeeds, so the lock reads and the clear
                    // form one unit.
                    adp.DB.dbTrans.Commit();
                    adp.CloseDB();
                }
                catch (Exception exClear)
                {
                    txtStatus.Text = exClear.Message;
                    MsgBox.ErrPrompt(Page, exClear.Message);
                    // Any error from the rollback itself is ignored, so the connection is still
                    // closed.
                    try { ((Lorrerex.DbUtil.DbConnect)adp.DB).dbTrans.Rollback(); } catch { }
                    adp.CloseDB();
                }
                #endregion            

                // Performance data in session is dropped after the clear, whether or not it
                // succeeded.
                HttpContext.Current.Session["PERFORMANCE"] = null;                
            }
            catch (Exception ex)
            {
                // Reached only by errors outside the inner block, which handles its own errors.
                MsgBox.ErrPrompt(Page, ex.Message);
            }
        }
        #endregion
    }
}
