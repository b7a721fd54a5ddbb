/*
 * Drives a leave-costing report page. On the first load it fills the leave, department, formula,
 * grouping and format lists from service clients. On each button click, GetPageValue turns the
 * selections into filter objects held in instance fields. Preview stores those objects in session
 * and redirects, while the PDF and Excel buttons validate them and call ExportReport. ExportReport
 * calls CreateReport, which picks a template with GetGenerateFilename, edits a temporary copy with
 * Aspose.Cells, optionally adds subtotal tags through WriteExcel, fills it with FlexCel from
 * LoadData, and streams the result as XLSX or PDF.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Windows.Forms;
using System.IO;
using FlexCel.AspNet;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex;
using Lorrerex.eSolution;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using System.Web.Services.Protocols;
using Lorrerex.eSolution.ePayroll.LeaveCostService;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.CodeService;
using System.Data;
using Aspose.Cells;
using System.Linq;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Text;
using Lorrerex.eSolution.ePayroll.CompanyService;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class LeaveCostingIndex : EPayrollBasePage
    {
        /// <summary>
        /// Rebuilt in Page_Load on every request. Its Value comes from the login token and XPeriod
        /// is derived there, and CreateReport and LoadData read it.
        /// </summary>
        private Period period = new Period();
        private String FileName = String.Empty;
        /// <summary>
        /// Trimmed values of the two Group By lists, set by GetPageValue. An empty string means
        /// that level is not chosen, and the click handlers compare these to reject equal or
        /// missing levels.
        /// </summary>
        protected String strGroupBy1 = string.Empty;
        protected String strGroupBy2 = string.Empty;
        /// <summary>
        /// Supplies the MESSAGES value that CreateReport passes into the template.
        /// </summary>
        private ReportFooterMsgAdapter FooterMsg = new ReportFooterMsgAdapter();
        /// <summary>
        /// The filter fields from here on are replaced with new instances by GetPageValue on each
        /// button click, then read by LoadData, CreateReport and the preview handler. A page
        /// instance serves one request, so they do not carry over between postbacks.
        /// </summary>
        Company company;
        Cycle cycle;
        LeaveCost LeaveCost;
        Department Department;
        Code Code;
        ReportUtility ReportUtil;
        CodeBALClient CodeBAL;
        LeaveCostBALClient LeaveCostBAL;
        ReportBALClient ReportBAL;
        /// <summary>
        /// Set in Page_Load and again in GetPageValue, and passed to each BAL client call on this
        /// page.
        /// </summary>
        AccessToken accesstoken;
        Query query;
        /// <summary>
        /// Chooses the output file type in ExportReport. It is separate from the template format
        /// code read from ddlReportFormat, which also uses values such as 1 and 2.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
        public static List<string> listDuplicate = new List<string>();
        /// <summary>
        /// Runs on every request, including button postbacks, so the period and access token are
        /// ready before any click handler runs. List binding happens only on the first request, so
        /// postbacks keep the user's selections.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            period = new Period();
            accesstoken = GetAccessToken();
            // The period comes from the LoginToken in session; if that entry is missing, the cast
            // yields null and reading Period throws.
            period.Value = ((LoginToken)Session["LoginToken"]).Period;

            // Year is parsed as an integer, reduced by one and suffixed with "12". A Year of
            // "3000" gives XPeriod "299912"; a non-numeric Year makes int.Parse throw.
            int iNewYear = int.Parse(period.Year) - 1;
            period.XPeriod = iNewYear.ToString() + "12";

            if (!IsPostBack)
            {
                BindDDL();
                // The capping box starts at zero. GetPageValue also turns an empty box into 0.
                txtCaping.Text = "0";
            }
            // The capping row is shown only for one customised company code and hidden otherwise.
            // This is re-applied on each request, but GetPageValue reads txtCaping whatever its
            // visibility.
            if (EPayrollSession.Customize_Company == "DRABENO")
                trEncashmentCapping.Attributes.Add("style", "display:contents");
            else
                trEncashmentCapping.Attributes.Add("style", "display:none");
            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Called only on the first request. Each Bind method creates its own service client and
        /// queries with the accesstoken that Page_Load sets just before.
        /// </summary>
        private void BindDDL()
        {
            BindLeave();
            BindDepartment();
            BindFormula();
            BindGroupby();            
            BindReportFormat();
        }

        private void BindDepartment()
        {
            CodeBAL = new CodeBALClient();
            Code code = new Code();
            // IsActive -1 is passed to the service as is, unlike the 1 used for leave codes in
            // BindLeave.
            code.IsActive = -1;
            code.Category.Code = "DEP";
            mtsddlDepartment.TextFieldName = "Desc";
            mtsddlDepartment.ValueFieldName = "Code";
            // The list is bound with check-all turned off, and GetPageValue widens an empty
            // selection to all items at report time.
            mtsddlDepartment.ClickOnCheckAll(false);
            DataView source = new DataView(CodeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
            // Sort names the Desc column with no direction, so the view orders departments
            // ascending by description. ToTable then copies the rows in that order for binding.
            source.Sort = "DESC";
            mtsddlDepartment.DataBind(source.ToTable());
        }

        private void BindLeave()
        {
            Code = new Code();
            Code.Category.Code = "LEA";
            Code.IsActive = 1;
            CodeBAL = new CodeBALClient();            
            // The returned table must carry CODE and RCOUNT columns alongside Code and Desc,
            // because listDDLError reads them.
            DataTable dtResult = CodeBAL.LoadDistinctCodeAndDescription(Code, accesstoken).Tables[0];
            mtsddlLeaveType.TextFieldName = "Desc";
            mtsddlLeaveType.ValueFieldName = "Code";
            mtsddlLeaveType.ClickOnCheckAll(false);
            // ANNU is preselected. It is also the only leave type value that the format 4 check in
            // the export handlers accepts.
            mtsddlLeaveType.Value = "ANNU";
            mtsddlLeaveType.DataBind(dtResult);
            // Duplicate codes are kept in session because the export clicks are later requests.
            // listError reads them back under this same key.
            Session["LeaveCosting_listDuplicate"] = listDDLError(dtResult);
        }
        /// <summary>
        /// Collects trimmed CODE values whose RCOUNT exceeds one. For rows (CODE "ANNU ", RCOUNT
        /// "2") and (CODE "MED", RCOUNT "1") it returns ["ANNU"]. RCOUNT must convert to an
        /// integer, or Convert.ToInt32 throws.
        /// </summary>
        private List<string>listDDLError(DataTable dt)
        {
            List<string> listDDLError = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                int count = Convert.ToInt32(dr["RCOUNT"].ToString());
                if (count>1)
                    listDDLError.Add(dr["CODE"].ToString().Trim());
            }
            return listDDLError;
        }

        /// <summary>
        /// Formula values must be integer strings, since GetPageValue converts SelectedValue with
        /// Convert.ToInt32.
        /// </summary>
        private void BindFormula()
        {
            LeaveCostBAL = new LeaveCostBALClient();
            ddlFormula.DataTextField = "Desc";
            ddlFormula.DataValueField = "Code";
            ddlFormula.DataSource = LeaveCostBAL.LoadFormula(accesstoken).Tables[0];
            ddlFormula.DataBind();
        }

        private void BindGroupby()
        {
            ReportBAL = new ReportBALClient();
            DataSet ds = new DataSet();
            ds = ReportBAL.LoadGroupType(accesstoken);
            ddlFirstGroup.DataTextField = "Desc";
            ddlFirstGroup.DataValueField = "Value";
            ddlFirstGroup.DataSource = ds.Tables[0];
            // SelectedIndex set before DataBind is held by the list and applied once items are
            // bound. The first level therefore defaults to the second group-type row and the
            // second level to the third.
            ddlFirstGroup.SelectedIndex = 1;
            ddlFirstGroup.DataBind();

            ddlSecondGroup.DataTextField = "Desc";
            ddlSecondGroup.DataValueField = "Value";
            ddlSecondGroup.DataSource = ds.Tables[0];
            ddlSecondGroup.SelectedIndex = 2;
            ddlSecondGroup.DataBind();

            // The order-by list comes from a different service call and gets no blank entry, so an
            // order-by value is always selected when the list has items.
            ReportBAL = new ReportBALClient();
            ddlThirdGroup.DataTextField = "Desc";
            ddlThirdGroup.DataValueField = "Value";
            ddlThirdGroup.DataSource = ReportBAL.GroupType(accesstoken).Tables[0];
            ddlThirdGroup.DataBind();
            // The blank entries are inserted after binding so they do not move the default
            // selections. Choosing one yields an empty value, which the handlers treat as that
            // level not grouped.
            ddlFirstGroup.Items.Insert(0, new ListItem("", ""));
            ddlSecondGroup.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Its values are the template format codes that GetGenerateFilename, CreateReport and the
        /// export handlers compare with "1" to "4".
        /// </summary>
        private void BindReportFormat()
        {
            LeaveCostBAL = new LeaveCostBALClient();
            ddlReportFormat.DataTextField = "Desc";
            ddlReportFormat.DataValueField = "Value";
            ddlReportFormat.DataSource = LeaveCostBAL.ReportFormat(accesstoken).Tables[0];
            ddlReportFormat.DataBind();
        }

        /// <summary>
        /// Rebuilds every filter object from the controls, with ViewType receiving the clicked
        /// button's caption. Each click handler calls this first, and LoadData, listError and
        /// CreateReport depend on the fields it sets.
        /// </summary>
        private void GetPageValue(String ViewType)
        {
            Department = new Department();
            Code = new Code();
            LeaveCost = new LeaveCost();
            ReportUtil = new ReportUtility();
            company = new Company();
            cycle = new Cycle();
            // For a specific session company, the filter becomes a SQL condition with single
            // quotes doubled, so company O'K yields and EMPSERV.COMPANY='O''K'. An empty or ALL
            // company leaves the new Company's default Code.
            if (((EPayrollToken)Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode != "ALL")
                company.Code = "and EMPSERV.COMPANY='" + ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd().Replace("'", "''") + "'";
            // An empty multi-select is switched to all items before its Value is read below, so an
            // unfiltered report is the default.
            if (mtsddlDepartment.Value.Trim() == "")
                mtsddlDepartment.ClickOnCheckAll(true);
            if (mtsddlLeaveType.Value.Trim() == "")
                mtsddlLeaveType.ClickOnCheckAll(true);

            strGroupBy1 = ddlFirstGroup.SelectedValue.Trim();
            strGroupBy2 = ddlSecondGroup.SelectedValue.Trim();

            if (!String.IsNullOrEmpty(strGroupBy1) && strGroupBy1.Trim() == "" && !String.IsNullOrEmpty(strGroupBy2) && strGroupBy2.Trim() == "")
                strGroupBy1 = "DEPARTMENT";
            else if (String.IsNullOrEmpty(strGroupBy1) && !String.IsNullOrEmpty(strGroupBy2) && strGroupBy2.Trim() == "")
                strGroupBy1 = strGroupBy2;

            // Comma-separated selections become a quoted IN list: "D1,D2" gives AND
            // EMPLOYEE.DEPARTMENT_CODE IN ('D1','D2'). ALL or empty adds no condition.
            if (mtsddlDepartment.Value != "" && mtsddlDepartment.Value != "ALL") Department.Code = "AND EMPLOYEE.DEPARTMENT_CODE IN ('" + mtsddlDepartment.Value.Replace("'", "''").Replace(",", "','") + "')";
            // Leave codes get only inner quotes, so "ANNU,MED" becomes ANNU','MED while a single
            // code stays bare. listError strips these quotes again, and the format 4 checks
            // compare Code.Value with ANNU directly.
            if (mtsddlLeaveType.Value != "" && mtsddlLeaveType.Value != "ALL") Code.Value = mtsddlLeaveType.Value.Replace("'", "''").Replace(",", "','");
            cycle.Code = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Cycle;
            // The leave list's display text, not its codes, goes into LeaveType. CreateReport
            // later writes it to the template's Leave value.
            LeaveCost.LeaveType = mtsddlLeaveType.Text.ToString();
            LeaveCost.Formula = Convert.ToInt32(ddlFormula.SelectedValue);
            ReportUtil.GroupBy1 = strGroupBy1;
            ReportUtil.GroupBy2 = strGroupBy2;
            ReportUtil.OrderBy = ddlThirdGroup.SelectedValue;
            // ReportType and ReportFormat keep the selected list values as strings. Later code
            // compares ReportType with D or S and ReportFormat with "1" to "4".
            ReportUtil.ReportType = ddlReportType.SelectedValue;
            ReportUtil.ReportFormat = ddlReportFormat.SelectedValue;
            ReportUtil.IncludeFlag = chkExcludeResignStaff.Checked;
            // Stored as the text True or False, since bool.ToString is used.
            LeaveCost.IsServicePoint = chkIncludeServicePoint.Checked.ToString();
            ReportUtil.GroupFlag = chkPageBreak.Checked;
            ReportUtil.SubTotalFlag = chkPrintSubtotal.Checked;
            ReportUtil.ViewType = ViewType;
            ReportUtil.PrintZeroPayEmployee = chkZeroBalance.Checked;
            // An empty capping box means 0. Any other text must parse as a whole number, because
            // Convert.ToInt32 throws on decimals or letters; "10" gives 10.0.
            ReportUtil.nDay =Convert.ToDouble(txtCaping.Text == "" ? 0 : Convert.ToInt32(txtCaping.Text));
            accesstoken = GetAccessToken();
            query = new Query();
            // Each ReportEngine query has every P_HTRX replaced by P before LoadData passes the
            // Query object to the service.
            query.XQuery = ReportEngine.XQuery().Replace("P_HTRX","P");
            query.UQuery = ReportEngine.UQuery().Replace("P_HTRX", "P");
            query.WageQuery = ReportEngine.HideWage().Replace("P_HTRX", "P");

        }

        /// <summary>
        /// Reports which selected leave codes BindLeave flagged as duplicates. It strips the quotes
        /// GetPageValue added, splits on commas, removes repeats, keeps codes found in the session
        /// list and joins them with commas. Code.Value ANNU','MED','ANNU with session list [MED]
        /// gives "MED"; no matches give an empty string.
        /// </summary>
        private string listError()
        {
            string error = string.Empty;
            String[] split = Code.Value.Replace("'", "").Split(',');
            int iCount = 0;

            List<string> listError = new List<string>();
            List<string> listFilter = new List<string>(split.Distinct());
            // A missing session entry, as after session expiry, is treated as no duplicates, so
            // the export is not blocked.
            List<string> listSessionDuplicate = Session["LeaveCosting_listDuplicate"] as List<string> ?? new List<string>();
            foreach (string result in listFilter)
                if (listSessionDuplicate.Contains(result.ToString().Trim()))
                    listError.Add(result.ToString().Trim());
            // Works like joining with commas: every item but the last gets a trailing comma, so
            // [A, B] becomes A,B.
            foreach (string s in listError)
            {
                if (!(iCount == listError.Count - 1))
                    error = error + s + ",";
                else
                    error = error + s;
                iCount += 1;
            }

            return error;
        }
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            GetPageValue(btnPreview.Text);
            // Only grouping is checked before preview, in this order: equal levels, second level
            // without first, none at all. DEPARTMENT on both levels stops at the first check.
            if (strGroupBy1 != "" && strGroupBy2 != "" && strGroupBy1 == strGroupBy2)
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                return;
            }
            else if (strGroupBy1 == "" && strGroupBy2 != "")
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('Please choose the 1st level!')</script>");
                return;
            }
            else if (strGroupBy1 == "" && strGroupBy2 == "")
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('Please choose the 1 Group By at least!')</script>");
                return;
            }
            // The preview page reads the selection from these session objects.
            Session["Cycle"] = cycle; Session["Company"] = company; Session["Department"] = Department;
            Session["Code"] = Code; Session["LeaveCost"] = LeaveCost; Session["ReportUtil"] = ReportUtil; Session["sUserId"] = EPayrollSession.sUserId;
            // Response.Redirect ends this response, so nothing after it runs and the session
            // objects above must already be set.
            Response.Redirect("LeaveCostingReport.aspx");
        }

        /// <summary>
        /// Runs the same checks as btnExcel_Click plus a block on format 1 PDFs for two customised
        /// company codes. Duplicate leave codes are reported before any grouping problem, and only
        /// a request passing every check reaches ExportReport.
        /// </summary>
        protected void btnPDF_Click(object sender, EventArgs e)
        {
            GetPageValue(btnExportPDF.Text);
            // listError is evaluated twice, once to test and once for the message text; both calls
            // see the same Code.Value.
            if (listError() != "")
            {
                MsgBoxPayroll(this.Page, Core.EPayrollBasePage.MessageIcon.Warning, "Duplicate code exist.\nPlease contact support for assistance.\n Code: " + listError(), false, null);
                return;
            }
            else if (ddlReportFormat.SelectedValue == "1" && (EPayrollSession.Customize_Company == "DRABENO" || EPayrollSession.Customize_Company == "BELNEZA"))
            {
                // This branch only warns, and as part of the else-if chain it skips ExportReport
                // without needing a return.
                MsgBoxPayroll(this.Page, Core.EPayrollBasePage.MessageIcon.Warning, "This report format does not support PDF format generation.", false, null);
            }
            else if (strGroupBy1 != "" && strGroupBy2 != "" && strGroupBy1 == strGroupBy2)
            {
                MsgBoxPayroll(this.Page, Core.EPayrollBasePage.MessageIcon.Warning, "The two [Group By] fields are same!Retry!", false, null);
                return;
            }
            else if (strGroupBy1 == "" && strGroupBy2 != "")
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Please choose the 1st level!", false, null);
                return;
            }
            else if (strGroupBy1 == "" && strGroupBy2 == "")
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Report must have at least one group by.", false, null);
                return;
            }
            else if (ddlReportFormat.SelectedValue=="4" && Code.Value !="ANNU")
            {
                // Format 4 needs Code.Value to equal ANNU exactly. Selecting ANNU and MED
                // (ANNU','MED) is rejected even though ANNU is among them.
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Please choose Annual Leave type for BF Accrual Report.", false, null);
                return;
            }    
            else
                ExportReport(ReportFormat.PDF);
        }

        /// <summary>
        /// Same validation sequence as the PDF handler without the format 1 company restriction,
        /// ending in an Excel export.
        /// </summary>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            GetPageValue(btnExportExcel.Text);
            if (listError() != "")
            {
                MsgBoxPayroll(this.Page, Core.EPayrollBasePage.MessageIcon.Warning, "Duplicate code exist.\nPlease contact support for assistance.\n Code: " + listError(), false, null);
                return;
            }
            else if (strGroupBy1 != "" && strGroupBy2 != "" && strGroupBy1 == strGroupBy2)
            {
                MsgBoxPayroll(this.Page, Core.EPayrollBasePage.MessageIcon.Warning, "The two [Group By] fields are same!Retry!", false, null);
                return;
            }
            else if (strGroupBy1 == "" && strGroupBy2 != "")
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Please choose the 1st level!", false, null);
                return;
            }
            else if (strGroupBy1=="" && strGroupBy2 == "")
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Report must have at least one group by.", false, null);
                return;
            }
            else if (ddlReportFormat.SelectedValue == "4" && Code.Value != "ANNU")
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Please choose Annual Leave type for BF Accrual Report.", false, null);
                return;
            }
            else
                ExportReport(ReportFormat.Excel);
        }

        /// <summary>
        /// Maps company code, report type (D or S), template format and grouping depth to a
        /// relative template path. BY1 templates are picked when only GroupBy1 is set, BY2
        /// templates when both levels are.
        /// </summary>
        private string GetGenerateFilename()
        {
            string strFileName = string.Empty;

            // For this customised company only format 1 has its own templates, and a combination
            // outside its four cases leaves the name empty. Other formats for it fall to the
            // general list below.
            if(EPayrollSession.Customize_Company == "BELNEZA" && (ReportUtil.ReportFormat == "1"))
            {
                if(ReportUtil.ReportType=="D"&&ReportUtil.ReportFormat=="1" && ((!String.IsNullOrEmpty(ReportUtil.GroupBy1)) && String.IsNullOrEmpty(ReportUtil.GroupBy2)))
                    strFileName = "../upload/reportflex/LeaveCosting_Detail_1_BY1_BELNEZA_5_5_0.xls";
                else if (ReportUtil.ReportType == "D" && ReportUtil.ReportFormat == "1" && (!String.IsNullOrEmpty(ReportUtil.GroupBy1) && !String.IsNullOrEmpty(ReportUtil.GroupBy2)))
                    strFileName = "../upload/reportflex/LeaveCosting_Detail_1_BY2_BELNEZA_5_5_0.xls";
                else if (ReportUtil.ReportType == "S" && ReportUtil.ReportFormat == "1" && (!String.IsNullOrEmpty(ReportUtil.GroupBy1) && String.IsNullOrEmpty(ReportUtil.GroupBy2)))
                    strFileName = "../upload/reportflex/LeaveCosting_Summary_1_BY1_BELNEZA_5_5_0.xls";
                else if (ReportUtil.ReportType == "S" && ReportUtil.ReportFormat == "1" && (!String.IsNullOrEmpty(ReportUtil.GroupBy1) && !String.IsNullOrEmpty(ReportUtil.GroupBy2)))
                    strFileName = "../upload/reportflex/LeaveCosting_Summary_1_BY2_BELNEZA_5_5_0.xls";
            }
            else
            {
                // Example: type S, format 2, GroupBy1 DEPARTMENT and empty GroupBy2 selects
                // LeaveCosting_Summary_2_BY1_5_5_0.xls. Format 4 templates are chosen on grouping
                // depth alone, whatever the report type.
                if (ReportUtil.ReportType == "D" && ReportUtil.ReportFormat == "1" && (!String.IsNullOrEmpty(ReportUtil.GroupBy1) && String.IsNullOrEmpty(ReportUtil.GroupBy2)))
                    strFileName = "../upload/reportflex/LeaveCosting_Detail_1_BY1_5_5_0.xls";
                else if (ReportUtil.ReportType == "D" && ReportUtil.ReportFormat == "1" && (!String.IsNullOrEmpty(ReportUtil.GroupBy1) && !String.IsNullOrEmpty(ReportUtil.GroupBy2)))
                    strFileName = "../upload/reportflex/LeaveCosting_Detail_1_BY2_5_5_0.xls";
                else if (ReportUtil.ReportType == "S" && ReportUtil.ReportFormat == "1" && (!String.IsNullOrEmpty(ReportUtil.GroupBy1) && String.IsNullOrEmpty(ReportUtil.GroupBy2)))
                    strFileName = "../upload/reportflex/LeaveCosting_Summary_1_BY1_5_5_0.xls";
                else if (ReportUtil.ReportType == "S" && ReportUtil.ReportFormat == "1" && (!String.IsNullOrEmpty(ReportUtil.GroupBy1) && !String.IsNullOrEmpty(ReportUtil.GroupBy2)))
                    strFileName = "../upload/reportflex/LeaveCosting_Summary_1_BY2_5_5_0.xls";

                else if (ReportUtil.ReportType == "S" && ReportUtil.ReportFormat == "2" && (!String.IsNullOrEmpty(ReportUtil.GroupBy1) && String.IsNullOrEmpty(ReportUtil.GroupBy2)))
                    strFileName = "../upload/reportflex/LeaveCosting_Summary_2_BY1_5_5_0.xls";
                else if (ReportUtil.ReportType == "S" && ReportUtil.ReportFormat == "2" && (!String.IsNullOrEmpty(ReportUtil.GroupBy1) && !String.IsNullOrEmpty(ReportUtil.GroupBy2)))
                    strFileName = "../upload/reportflex/LeaveCosting_Summary_2_BY2_5_5_0.xls";
                else if (ReportUtil.ReportType == "D" && ReportUtil.ReportFormat == "2" && (!String.IsNullOrEmpty(ReportUtil.GroupBy1) && String.IsNullOrEmpty(ReportUtil.GroupBy2)))
                    strFileName = "../upload/reportflex/LeaveCosting_Detail_2_BY1_5_5_0.xls";
                else if (ReportUtil.ReportType == "D" && ReportUtil.ReportFormat == "2" && (!String.IsNullOrEmpty(ReportUtil.GroupBy1) && !String.IsNullOrEmpty(ReportUtil.GroupBy2)))
                    strFileName = "../upload/reportflex/LeaveCosting_Detail_2_BY2_5_5_0.xls";

                else if (ReportUtil.ReportType == "S" && ReportUtil.ReportFormat == "3" && (!String.IsNullOrEmpty(ReportUtil.GroupBy1) && String.IsNullOrEmpty(ReportUtil.GroupBy2)))
                    strFileName = "../upload/reportflex/LeaveCosting_Summary_3_BY1_5_5_0.xls";
                else if (ReportUtil.ReportType == "S" && ReportUtil.ReportFormat == "3" && (!String.IsNullOrEmpty(ReportUtil.GroupBy1) && !String.IsNullOrEmpty(ReportUtil.GroupBy2)))
                    strFileName = "../upload/reportflex/LeaveCosting_Summary_3_BY2_5_5_0.xls";
                else if (ReportUtil.ReportType == "D" && ReportUtil.ReportFormat == "3" && (!String.IsNullOrEmpty(ReportUtil.GroupBy1) && String.IsNullOrEmpty(ReportUtil.GroupBy2)))
                    strFileName = "../upload/reportflex/LeaveCosting_Detail_3_BY1_5_5_0.xls";
                else if (ReportUtil.ReportType == "D" && ReportUtil.ReportFormat == "3" && (!String.IsNullOrEmpty(ReportUtil.GroupBy1) && !String.IsNullOrEmpty(ReportUtil.GroupBy2)))
                    strFileName = "../upload/reportflex/LeaveCosting_Detail_3_BY2_5_5_0.xls";
                else if (ReportUtil.ReportFormat == "4" && (!String.IsNullOrEmpty(ReportUtil.GroupBy1) && String.IsNullOrEmpty(ReportUtil.GroupBy2)))
                    strFileName = "../upload/reportflex/LeaveCosting_Detail_BFA_BY1.xls";
                else if (ReportUtil.ReportFormat == "4" && (!String.IsNullOrEmpty(ReportUtil.GroupBy1) && !String.IsNullOrEmpty(ReportUtil.GroupBy2)))
                    strFileName = "../upload/reportflex/LeaveCosting_Detail_BFA_BY2.xls";
                else
                    strFileName =  string.Empty;
            }
            // An empty string is returned when no combination matched.
            return strFileName;
        }
        /// <summary>
        /// Opens the chosen template with Aspose.Cells, rewrites header, subtotal and page-break
        /// cells, and saves a temporary copy. WriteExcel then adds subtotal tags, and the copy is
        /// loaded into a FlexCel XlsFile and run against LoadData's dataset. Every failure or empty
        /// result shows a message and returns null, and the finally block removes the temporary
        /// file in all cases.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport()
        {
            string _strWorkPath = null;
            try
            {
                // The true argument lets this XlsFile overwrite files. Here it is only opened and
                // filled in memory.
                XlsFile xlsFileForParse = new XlsFile(true);
                string _strExcelPath = GetGenerateFilename();

                Workbook wbObject = new Workbook();
                // MapPath resolves the relative ../upload/reportflex path against this page's
                // folder. The template stays unchanged because the edits are saved to a temporary
                // copy below.
                wbObject.Open(MapPath(_strExcelPath));
                Cells cells;
                Worksheets sheets;
                Worksheet sheet;
                sheets = wbObject.Worksheets;
                sheet = sheets[0];
                cells = sheet.Cells;
                string strRange = string.Empty;
   
                // Malaysian sessions get the EPF column title and, for format 1, have the extra
                // columns M to Q (detail) or K to O (summary) blanked with their borders removed.
                // The page-break and format 4 edits further down apply only outside this branch.
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    if (ReportUtil.ReportType == "D" && ReportUtil.ReportFormat == "1")
                        cells["J5"].PutValue("EMPLOYER EPF");
                    else if (ReportUtil.ReportType == "S" && ReportUtil.ReportFormat == "1")
                        cells["H5"].PutValue("EMPLOYER EPF");

                    if (ReportUtil.ReportFormat == "1")
                    {
                        strRange = "M5,N5,O5,P5,Q5";
                        String[] split = strRange.Split(',');
                        if (ReportUtil.ReportType == "D")
                        {
                            // In detail templates the extra columns use header row 5, row 9 for
                            // Sub values, row 10 for sums, and rows 15 and 16 for GTotal values
                            // and their lower border, as the filled branch below shows. Here every
                            // one of those rows is blanked.
                            cells["M5"].PutValue("");
                            cells["N5"].PutValue("");
                            cells["O5"].PutValue("");
                            cells["P5"].PutValue("");
                            cells["Q5"].PutValue("");
                            foreach (String s in split)
                                cells[s].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.None;

                            cells["M9"].PutValue("");
                            cells["N9"].PutValue("");
                            cells["O9"].PutValue("");
                            cells["P9"].PutValue("");
                            cells["Q9"].PutValue("");
                            strRange = "M10,N10,O10,P10,Q10";
                            String[] split1 = strRange.Split(',');
                            foreach (String s in split1)
                                cells[s].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.None;

                            cells["M10"].PutValue("");
                            cells["N10"].PutValue("");
                            cells["O10"].PutValue("");
                            cells["P10"].PutValue("");
                            cells["Q10"].PutValue("");

                            cells["M15"].PutValue("");
                            cells["N15"].PutValue("");
                            cells["O15"].PutValue("");
                            cells["P15"].PutValue("");
                            cells["Q15"].PutValue("");
                            strRange = "M15,N15,O15,P15,Q15";
                            String[] split2 = strRange.Split(',');
                            foreach (String s in split2)
                                cells[s].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.None;
                            strRange = "M16,N16,O16,P16,Q16";
                            String[] split3 = strRange.Split(',');
                            foreach (String s in split3)
                                cells[s].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.None;
                        }
                        else
                        {
                            // Summary templates use the same columns shifted left to K to O, in
                            // rows 5, 8, 13 and 14.
                            cells["K5"].PutValue("");
                            cells["L5"].PutValue("");
                            cells["M5"].PutValue("");
                            cells["N5"].PutValue("");
                            cells["O5"].PutValue("");
                            strRange = "K5,L5,M5,N5,O5";
                            String[] splitHeader = strRange.Split(',');
                            foreach (String s in splitHeader)
                                cells[s].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.None;
                            cells["K8"].PutValue("");
                            cells["L8"].PutValue("");
                            cells["M8"].PutValue("");
                            cells["N8"].PutValue("");
                            cells["O8"].PutValue("");

                            cells["K13"].PutValue("");
                            cells["L13"].PutValue("");
                            cells["M13"].PutValue("");
                            cells["N13"].PutValue("");
                            cells["O13"].PutValue("");
                            strRange = "K13,L13,M13,N13,O13";
                            String[] split1 = strRange.Split(',');
                            foreach (String s in split1)
                                cells[s].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.None;
                            strRange = "K14,L14,M14,N14,O14";
                            String[] split2 = strRange.Split(',');
                            foreach (String s in split2)
                                cells[s].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.None;
                        }
                    }
                } 
                else
                {
                    // Outside Malaysia the column title depends on the country for all but one
                    // customised company code, whose templates keep their own title.
                    if (EPayrollSession.Customize_Company != "BELNEZA")
                    {
                        if (ReportUtil.ReportType == "D" && ReportUtil.ReportFormat == "1")
                            cells["J5"].PutValue(EPayrollSession.Country == "INDONESIA" ? "Employee JST":"EMPLOYER CPF");
                        else if (ReportUtil.ReportType == "S" && ReportUtil.ReportFormat == "1")
                            cells["H5"].PutValue(EPayrollSession.Country == "INDONESIA" ? "Employee JST" : "EMPLOYER CPF");
                    }

                    // For one customised company code, format 1 fills the extra columns with
                    // FlexCel tags. These are Sub fields per row, Aggregate sums at the group
                    // subtotal and GTotal fields at the end, with thin borders and a double bottom
                    // border under the grand total.
                    if (ReportUtil.ReportFormat == "1" && EPayrollSession.Customize_Company == "DRABENO")
                    {
                        strRange = "M5,N5,O5,P5,Q5";
                        String[] split = strRange.Split(',');
                        if (ReportUtil.ReportType == "D")
                        {
                            cells["M5"].PutValue("LEAVE BALANCE DAYS (CAPPED)");
                            cells["N5"].PutValue("LEAVE BALANCE AMOUNT");
                            cells["O5"].PutValue("EMPLOYER CPF");
                            cells["P5"].PutValue("TOTAL AMOUNT");
                            cells["Q5"].PutValue("AVERAGE AMOUNT");
                            foreach (String s in split)
                                cells[s].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;

                            cells["M9"].PutValue("<#Sub.LEV_BAL_C>");
                            cells["N9"].PutValue("<#Sub.LEV_BAL_AMT_C>");
                            cells["O9"].PutValue("<#Sub.Employer_CPF_C>");
                            cells["P9"].PutValue("<#Sub.Total_AMT_C>");
                            cells["Q9"].PutValue("<#Sub.AVG_AMT_C>");
                            strRange = "M10,N10,O10,P10,Q10";
                            String[] split1 = strRange.Split(',');
                            foreach (String s in split1)
                                cells[s].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;

                            // <#Aggregate(sum;Sub.X)> is FlexCel's in-template sum over the Sub
                            // band, so row 10 totals the values that row 9 repeats.
                            cells["M10"].PutValue("<#Aggregate(sum;Sub.LEV_BAL_C)>");
                            cells["N10"].PutValue("<#Aggregate(sum;Sub.LEV_BAL_AMT_C)>");
                            cells["O10"].PutValue("<#Aggregate(sum;Sub.Employer_CPF_C)>");
                            cells["P10"].PutValue("<#Aggregate(sum;Sub.Total_AMT_C)>");
                            cells["Q10"].PutValue("<#Aggregate(sum;Sub.AVG_AMT_C)>");

                            cells["M15"].PutValue("<#GTotal.LEV_BAL_C>");
                            cells["N15"].PutValue("<#GTotal.LEV_BAL_AMT_C>");
                            cells["O15"].PutValue("<#GTotal.Employer_CPF_C>");
                            cells["P15"].PutValue("<#GTotal.Total_AMT_C>");
                            cells["Q15"].PutValue("<#GTotal.AVG_AMT_C>");
                            strRange = "M15,N15,O15,P15,Q15";
                            String[] split2 = strRange.Split(',');
                            foreach (String s in split2)
                                cells[s].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                            strRange = "M16,N16,O16,P16,Q16";
                            String[] split3 = strRange.Split(',');
                            foreach (String s in split3)
                                cells[s].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                        }
                        else
                        {
                            cells["K5"].PutValue("LEAVE BALANCE DAYS (CAPPED)");
                            cells["L5"].PutValue("LEAVE BALANCE AMOUNT");
                            cells["M5"].PutValue("EMPLOYER CPF");
                            cells["N5"].PutValue("TOTAL AMOUNT");
                            cells["O5"].PutValue("AVERAGE AMOUNT");
                            strRange = "K5,L5,M5,N5,O5";
                            String[] splitHeader = strRange.Split(',');
                            foreach (String s in splitHeader)
                                cells[s].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                            // The summary layout has no Aggregate row; only per-group Sub values
                            // and grand totals are written.
                            cells["K8"].PutValue("<#Sub.LEV_BAL_C>");
                            cells["L8"].PutValue("<#Sub.LEV_BAL_AMT_C>");
                            cells["M8"].PutValue("<#Sub.Employer_CPF_C>");
                            cells["N8"].PutValue("<#Sub.Total_AMT_C>");
                            cells["O8"].PutValue("<#Sub.AVG_AMT_C>");

                            cells["K13"].PutValue("<#GTotal.LEV_BAL_C>");
                            cells["L13"].PutValue("<#GTotal.LEV_BAL_AMT_C>");
                            cells["M13"].PutValue("<#GTotal.Employer_CPF_C>");
                            cells["N13"].PutValue("<#GTotal.Total_AMT_C>");
                            cells["O13"].PutValue("<#GTotal.AVG_AMT_C>");
                            strRange = "K13,L13,M13,N13,O13";
                            String[] split2 = strRange.Split(',');
                            foreach (String s in split2)
                                cells[s].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                            strRange = "K14,L14,M14,N14,O14";
                            String[] split3 = strRange.Split(',');
                            foreach (String s in split3)
                                cells[s].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                        }
                    }
                    else if (ReportUtil.ReportFormat == "1" && EPayrollSession.Customize_Company != "BELNEZA")
                    {
                        // Any other company code except the second customised one blanks the same
                        // cells as the Malaysian branch, so general format 1 templates lose the
                        // extra columns.
                        strRange = "M5,N5,O5,P5,Q5";
                        String[] split = strRange.Split(',');
                        if (ReportUtil.ReportType == "D")
                        {
                            cells["M5"].PutValue("");
                            cells["N5"].PutValue("");
                            cells["O5"].PutValue("");
                            cells["P5"].PutValue("");
                            cells["Q5"].PutValue("");
                            foreach (String s in split)
                                cells[s].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.None;

                            cells["M9"].PutValue("");
                            cells["N9"].PutValue("");
                            cells["O9"].PutValue("");
                            cells["P9"].PutValue("");
                            cells["Q9"].PutValue("");
                            strRange = "M10,N10,O10,P10,Q10";
                            String[] split1 = strRange.Split(',');
                            foreach (String s in split1)
                                cells[s].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.None;

                            cells["M10"].PutValue("");
                            cells["N10"].PutValue("");
                            cells["O10"].PutValue("");
                            cells["P10"].PutValue("");
                            cells["Q10"].PutValue("");

                            cells["M15"].PutValue("");
                            cells["N15"].PutValue("");
                            cells["O15"].PutValue("");
                            cells["P15"].PutValue("");
                            cells["Q15"].PutValue("");
                            strRange = "M15,N15,O15,P15,Q15";
                            String[] split2 = strRange.Split(',');
                            foreach (String s in split2)
                                cells[s].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.None;
                            strRange = "M16,N16,O16,P16,Q16";
                            String[] split3 = strRange.Split(',');
                            foreach (String s in split3)
                                cells[s].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.None;
                        }
                        else
                        {
                            cells["K5"].PutValue("");
                            cells["L5"].PutValue("");
                            cells["M5"].PutValue("");
                            cells["N5"].PutValue("");
                            cells["O5"].PutValue("");
                            strRange = "K5,L5,M5,N5,O5";
                            String[] splitHeader = strRange.Split(',');
                            foreach (String s in splitHeader)
                                cells[s].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.None;
                            cells["K8"].PutValue("");
                            cells["L8"].PutValue("");
                            cells["M8"].PutValue("");
                            cells["N8"].PutValue("");
                            cells["O8"].PutValue("");

                            cells["K13"].PutValue("");
                            cells["L13"].PutValue("");
                            cells["M13"].PutValue("");
                            cells["N13"].PutValue("");
                            cells["O13"].PutValue("");
                            strRange = "K13,L13,M13,N13,O13";
                            String[] split1 = strRange.Split(',');
                            foreach (String s in split1)
                                cells[s].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.None;
                            strRange = "K14,L14,M14,N14,O14";
                            String[] split2 = strRange.Split(',');
                            foreach (String s in split2)
                                cells[s].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.None;
                        }
                    }
                    // Format 4 always keeps its page-break control cell in A11. When page breaks
                    // are off, the cell is blanked.
                    if (ReportUtil.ReportFormat == "4")
                    {
                        // GroupFlag is a bool compared through its text, so this tests for false.
                        if (ReportUtil.GroupFlag.ToString().Trim().ToString().ToUpper() == "FALSE")
                            cells["A11"].PutValue("");
                        else
                            cells["A11"].PutValue("<#if(<#LastGroup> = <#GB1TABLE.GB1>;\".\";<#page break>;)>");
                    }
                    else
                    {
                        // Summary formats 1 and 2 place the control cell in A11, every other
                        // layout in A13. The else below pairs with the outer GroupFlag test,
                        // because the inner if/else is a single statement.
                        if (ReportUtil.GroupFlag.ToString().Trim().ToString().ToUpper() == "FALSE")
                            if ((ReportUtil.ReportType == "S" && ReportUtil.ReportFormat == "1") || (ReportUtil.ReportType == "S" && ReportUtil.ReportFormat == "2"))
                                cells["A11"].PutValue("");
                            else
                                cells["A13"].PutValue("");
                        else
                        {
                            if ((ReportUtil.ReportType == "S" && ReportUtil.ReportFormat == "1") || (ReportUtil.ReportType == "S" && ReportUtil.ReportFormat == "2"))
                                cells["A11"].PutValue("<#if(<#LastGroup> = <#GB1TABLE.GB1>;\".\";<#page break>;)>");
                            else
                                cells["A13"].PutValue("<#if(<#LastGroup> = <#GB1TABLE.GB1>;\".\";<#page break>;)>");
                        }
                    }

                    // The format 4 subtotal row is row 9, columns A to J.
                    strRange = "A9,B9,C9,D9,E9,F9,G9,H9,I9,J9";
                    String[] split4 = strRange.Split(',');
                    if (ReportUtil.ReportFormat == "4")
                    {
                        // With subtotals on, the row gets an employee count label and sums for
                        // columns G to J.
                        if (ReportUtil.SubTotalFlag.ToString().Trim().ToString().ToUpper() == "TRUE")
                        {
                            cells["A9"].PutValue("Emp SubTotal: <#SubCount.EMPCOUNT>");
                            cells["G9"].PutValue("<#Aggregate(sum;Sub.LEV_BAL)>");
                            cells["H9"].PutValue("<#Aggregate(sum;Sub.BF_LEV_BAL_AMT)>");
                            cells["I9"].PutValue("<#Aggregate(sum;Sub.Employer_CPF)>");
                            cells["J9"].PutValue("<#Aggregate(sum;Sub.Total_AMT)>");

                            // CreateRange(8, 0, 1, 10) is zero-based, covering row 9, columns A
                            // through J. The __SubCount__ name follows FlexCel's double-underscore
                            // band naming, so the row is repeated for the SubCount table that
                            // supplies EMPCOUNT.
                            Aspose.Cells.Range rngCountRow = sheet.Cells.CreateRange(8, 0, 1, 10);
                            rngCountRow.Name = "__SubCount__";
                            foreach (String s in split4)
                                cells[s].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                        }
                        else
                        {
                            cells["A9"].PutValue("");
                            cells["G9"].PutValue("");
                            cells["H9"].PutValue("");
                            cells["I9"].PutValue("");
                            cells["J9"].PutValue("");
                            foreach (String s in split4)
                                cells[s].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.None;
                        }
                        // Summary format 4 blanks the department and employee columns, while
                        // detail shows them with Sub field tags in row 8.
                        if (ReportUtil.ReportType == "S")
                        {
                            cells["A5"].PutValue("");
                            cells["B5"].PutValue("");
                            cells["C5"].PutValue("");
                            cells["A8"].PutValue("");
                            cells["B8"].PutValue("");
                            cells["C8"].PutValue("");
                        }
                        else if (ReportUtil.ReportType == "D")
                        {
                            cells["A5"].PutValue("DEPARTMENT");
                            cells["B5"].PutValue("EMP NO");
                            cells["C5"].PutValue("EMP NAME");
                            cells["A8"].PutValue("<#Sub.DEPARTMENT>");
                            cells["B8"].PutValue("<#Sub.EMP_NO>");
                            cells["C8"].PutValue("<#Sub.EMP_NAME>");
                        }
                    }
                }               

                // A GUID-named file in the system temp folder keeps concurrent requests from
                // overwriting each other's copy. The template's extension is kept so the saved
                // format matches it.
                _strWorkPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + Path.GetExtension(_strExcelPath));
                wbObject.Save(_strWorkPath);
                
                // This test runs after the template has been opened and saved. It only decides
                // between running the report and showing the invalid path message.
                if (!String.IsNullOrEmpty(_strExcelPath))
                {
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet dsResult = new DataSet();
                        dsResult = LoadData();
                        // An empty LeaveCosting table stops here with an info message, and the
                        // finally block still deletes the temp file.
                        if (dsResult.Tables["LeaveCosting"].Rows.Count <= 0)
                        {
                            MsgBoxPayroll(this.Page, Core.EPayrollBasePage.MessageIcon.Info, "No data generated.", false, null);
                            return null;
                        }

                        if (dsResult != null)
                        {
                            // WriteExcel edits the temp file on disk, so it must run before
                            // xlsFileForParse.Open reads that file. Format 4 got its subtotal row
                            // above instead.
                            if (ReportUtil.ReportFormat != "4")
                                WriteExcel(_strWorkPath, ReportUtil, dsResult);
                            // Open reads the whole file into memory, which lets the finally block
                            // delete it after Run.
                            xlsFileForParse.Open(_strWorkPath);
                            // AddTable registers each table of the dataset under its own name.
                            // Template tags such as Sub., GTotal., GB1TABLE. and SubCount. resolve
                            // against those names.
                            fr.AddTable(dsResult);
                        }
                        
                        fr.SetValue("CompanyName", GetCompanyName());
                        fr.SetValue("UserId", EPayrollSession.sUserId);
                        // LastGroup is the GB1 value of the final data row and feeds the
                        // page-break #if. Rows with GB1 A, A, B give B.
                        fr.SetValue("LastGroup", dsResult.Tables["LeaveCosting"].Rows[dsResult.Tables["LeaveCosting"].Rows.Count - 1]["GB1"].ToString());
                        fr.SetValue("Days", DateTime.Now.Day.ToString());
                        fr.SetValue("Months", DateTime.Now.Month.ToString());
                        fr.SetValue("Years", DateTime.Now.Year.ToString());
                        fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                        // Year and Month are concatenated as strings with no separator.
                        fr.SetValue("MonthAndYear", period.Year + period.Month);
                        // Builds the selection caption. With no QueryCode, first level Department
                        // and a blank second level it reads "ALL by Department"; the blank item
                        // has empty text, so the and-clause is left out.
                        string str = (!string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL");
                        str = str + " by " + ddlFirstGroup.SelectedItem.Text + (!string.IsNullOrEmpty(ddlSecondGroup.SelectedItem.Text) ? " and " + ddlSecondGroup.SelectedItem.Text : "");
                        fr.SetValue("query", str);
                        fr.SetValue("Leave", LeaveCost.LeaveType);                        
                        fr.SetValue("MESSAGES", FooterMsg.ADDFooterMessage());
                        // Run writes the filled report into xlsFileForParse, which is returned;
                        // disposing fr afterwards leaves it intact.
                        fr.Run(xlsFileForParse);
                        return xlsFileForParse;
                    }
                }
                else
                {
                    MsgBoxPayroll(this.Page, Core.EPayrollBasePage.MessageIcon.Error, "Invalid file path for template!", false, null);
                    return null;
                }
            }
            catch (Exception ex)
            {
                // An out-of-memory failure is recognised by its message text. A collection is
                // requested before the size warning is shown.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBoxPayroll(this.Page, Core.EPayrollBasePage.MessageIcon.Warning, "The Data Size is too large, please shorten the date range!", false, null);
                    return null;
                }
                else
                {
                    MsgBoxPayroll(this.Page, Core.EPayrollBasePage.MessageIcon.Error, ex.Message, false, null);
                    return null;
                }
            }
            finally
            {
                // Runs on success, empty data and errors alike, so no temp copy is left once one
                // was created.
                if (_strWorkPath != null && File.Exists(_strWorkPath))
                    File.Delete(_strWorkPath);
            }
        }
 
        /// <summary>
        /// Adds or clears the subtotal row in the temporary workbook for general templates of
        /// formats other than 1; CreateReport does not call it for format 4. It writes one cell per
        /// LeaveCosting column, so the template's columns must follow the dataset's column order.
        /// </summary>
        private void WriteExcel(String sExcelPath, ReportUtility reportutil, DataSet dsResult)
        {
            int _startRow = 0;

            int ClosedActiveXVersion = !String.IsNullOrEmpty(Adapters.UtilConfig.DLLVersion("FlexCel.AspNet")) ? Convert.ToInt32(Adapters.UtilConfig.DLLVersion("FlexCel.AspNet")) : 0;

            // Zero-based row index: 9 (Excel row 10) for summaries, 11 (row 12) for details.
            _startRow = reportutil.ReportType == "S" ? 9 : 11;
            
            Workbook wbObject = new Workbook();
            wbObject.Open(sExcelPath);
            Worksheets sheets;
            Worksheet sheet;
            sheets = wbObject.Worksheets;
            sheet = sheets[0];
            Cells cells = sheet.Cells;

            string strSubTotal = string.Empty;
            // Detail subtotals include the SubCount employee count tag, while summaries show a
            // fixed label.
            strSubTotal = reportutil.ReportType == "S" ? "Dept Subtotal:" : "Sub Total: <#SubCount.EMPCOUNT>";
            // The company and format tests read the ReportUtil field while ReportType comes from
            // the parameter. CreateReport passes that same object, so they agree.
            if (EPayrollSession.Customize_Company != "BELNEZA"&&ReportUtil.ReportFormat!="1")
            {
                for (int i = 0; i < dsResult.Tables["LeaveCosting"].Columns.Count; i++)
                {
                    if (ReportUtil.SubTotalFlag.ToString().Trim().ToString().ToUpper() == "TRUE")
                    {
                        // GB1, GB2 and LEAVE_CODE_D columns get no underline.
                        if (!(dsResult.Tables["LeaveCosting"].Columns[i].ColumnName == "GB1" || dsResult.Tables["LeaveCosting"].Columns[i].ColumnName == "GB2" || dsResult.Tables["LeaveCosting"].Columns[i].ColumnName == "LEAVE_CODE_D"))
                            cells[_startRow, i].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;

                        // Column 0 gets the label and every non-string column a sum tag over Sub.
                        // For columns GB1, EMP_NO (string) and LEV_BAL (decimal), only LEV_BAL
                        // gets <#Aggregate(sum;Sub.LEV_BAL)>.
                        if (i == 0)
                            cells[_startRow, i].PutValue(strSubTotal, true);
                        else if (dsResult.Tables["LeaveCosting"].Columns[i].DataType != typeof(string))
                            cells[_startRow, i].PutValue("<#Aggregate(sum;Sub." + dsResult.Tables["LeaveCosting"].Columns[i].ColumnName + ")>", true);
                    }
                    else
                    {
                        // With subtotals off, every cell in the row is blanked and its underline
                        // removed.
                        cells[_startRow, i].PutValue("", true);
                        cells[_startRow, i].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.None;
                    }
                }
            }

            // Saves back over the temp path, so CreateReport's later Open sees these edits.
            wbObject.Save(sExcelPath);
        }
        /// <summary>
        /// Looks up the display name for the session's company code, upper-cased, using the current
        /// access token. CreateReport passes it to the template as CompanyName.
        /// </summary>
        protected string GetCompanyName()
        {
            CompanyBALClient companyBal = new CompanyBALClient();
            Company company = new Company();

            company.Code = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();

            return companyBal.LoadNamebyCode(company, accesstoken);
        }

        /// <summary>
        /// Passes every filter object from GetPageValue, plus period and query, to the service in
        /// one call. CreateReport expects a LeaveCosting table in the result.
        /// </summary>
        private DataSet LoadData()
        {
            LeaveCostBAL = new LeaveCostBALClient();
            DataSet ds = new DataSet();
            ds = LeaveCostBAL.LoadData(company, cycle, LeaveCost, Department, Code, ReportUtil,query, period, accesstoken);
            return ds;

        }

        /// <summary>
        /// Writes nothing when CreateReport returns null, since CreateReport has already registered
        /// a message. Otherwise the workbook is serialised into memory and sent as an attachment.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            FlexCel.Core.ExcelFile excel = CreateReport();

            if (excel != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    string strFileName = GetGenerateFilename();

                    FlexCel.Core.TPaperSize paperSize = FlexCel.Core.TPaperSize.A4_Rotated;
                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:
                            excel.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            excel.Save(ms, TFileFormats.Xlsx);
                            ms.Position = 0;
                            Response.Clear();
                            // The download cookie carries the value of the hidden TokenValue field
                            // back with the file.
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", "attachment; filename=LeaveCosting.xlsx");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            // Response.End stops the page after the file, so no page markup is
                            // appended to the download.
                            Response.End();
                            break;

                        case ReportFormat.PDF:
                            using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                            {
                                // Pages use the A4_Rotated size chosen above.
                                pdf.PageSize = new FlexCel.Core.TPaperDimensions(paperSize);
                                excel.AutofitRowsOnWorkbook(true, false, 1);
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                                // FlexCel sheet indexes start at 1, so this exports the first
                                // sheet.
                                excel.ActiveSheet =1;
                                pdf.Workbook = excel;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                ms.Position = 0;
                                Response.Clear();
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", "attachment; filename=LeaveCosting.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }
}
