/*
 * Builds a downloadable Excel workbook of monthly project payroll totals, with one worksheet for
 * each section/category group. On first load the page fills the period, section, category and
 * pay-cycle pickers from the session and code tables. On export, ExportReport calls CreateReport,
 * which runs LoadData to turn the pickers and session filters into a MonthlyProjectQuery.
 * InsertDynamicSheet then copies and renames the template sheet once per group, and
 * InsertDynamicContent writes the project rows and a totals row into the sheet whose name matches
 * each group. A FlexCelReport fills the header values and the result is streamed to the browser.
 * The sCycle field carries the selected cycles from GetValue into LoadData, and each database step
 * opens and closes the shared DbConn around its own work.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.UserControls;
using System.Data.SqlClient;
using System.Text;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System.IO;
using Lorrerex.eSolution.ePayroll.DormeLio.Service;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;
using Lorrerex.eSolution.ePayroll.DormeLio.ViewModel;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.TALRENIX
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public class MonthlyProjectReport : EPayrollBasePage
    {
        #region Private Globle Variables   

        PeriodAdapter adpPeriod = new PeriodAdapter();
        CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        AccessToken accesstoken;
        protected string sPeriod = String.Empty;
        /// <summary>
        /// Quoted, comma-joined list of pay-cycle codes; GetValue fills it and LoadData splits it
        /// back into single codes.
        /// </summary>
        protected string sCycle = String.Empty;
        protected string sUserId = String.Empty;
        Period period;
        Query query;
        CodeBALClient CodeBAL;

        #endregion

        #region Controls

        protected HtmlForm form1;
        protected ScriptManager ScriptManager;
        protected HtmlInputHidden TokenValue;
        protected UpdatePanel upMonthlyProjectReport;
        protected Panel pnlForm;
        protected Label lblTitle;
        protected Panel Panel1;
        protected Label Label1;
        protected DropDownList ddlPeriod;
        protected MultiSelectDropDownList mtsddlSection;
        protected MultiSelectDropDownList mtsddlCategory;
        protected Panel Panel2;
        protected CheckBox ckbFullMonth;
        protected CheckBoxList ckbCycle1;
        protected CheckBoxList ckbCycle2;
        protected Button btnExportExcel;

        #endregion

        #region Methods

        /// <summary>
        /// Runs on every request, so the access token and the upper-cased user id are refreshed
        /// before any handler uses them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            // Binding only on the first request keeps the user's picks across postbacks, since
            // rebinding would reset the selections.
            if (!Page.IsPostBack)
            {
                string s_period;
                s_period = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                BindCategory();
                BindSection();
                BindDDLPeriod(ddlPeriod, s_period);
                CheckBoxList_AutoSelect();
            }
        }

        /// <summary>
        /// Lists every PERIOD value from the period profile table and then preselects sPeriod,
        /// which Page_Load passes in from the login session.
        /// </summary>
        protected void BindDDLPeriod(DropDownList ddl, string sPeriod)
        {
            OpenDB();
            bool isOpen = adpPeriod.OpenTablePeriodProfile(ref DbConn, false, "Period", 0);
            if (isOpen == false) return;
            foreach (DataRow rowPeriodTable in DbConn.dbDataSet.Tables["Period"].Rows)
            {
                // Only Value is set; an ASP.NET ListItem with no Text shows its Value as the text.
                ListItem li = new ListItem();
                li.Value = rowPeriodTable["PERIOD"].ToString().Trim();
                ddl.Items.Add(li);
            }
            DbConn.dbDataSet.Tables["Period"].Dispose();
            ddl.SelectedValue = sPeriod;
            CloseDB();
        }

        /// <summary>
        /// Fills the category multi-select with active codes from the "CAT" code group, showing
        /// Desc and storing Code, and starts with nothing checked.
        /// </summary>
        private void BindCategory()
        {
            CodeBAL = new CodeBALClient();
            Code code = new Code();
            code.IsActive = -1;
            code.Category.Code = "CAT";
            mtsddlCategory.TextFieldName = "Desc";
            mtsddlCategory.ValueFieldName = "Code";
            mtsddlCategory.ClickOnCheckAll(false);
            DataView dv = new DataView(CodeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
            // The view orders the rows before ToTable copies them into a new table, so the list
            // binds in that order.
            dv.Sort = "DESC";
            mtsddlCategory.DataBind(dv.ToTable());
        }

        /// <summary>
        /// Same as BindCategory, but uses the "SEC" code group and fills the section multi-select.
        /// </summary>
        private void BindSection()
        {
            CodeBAL = new CodeBALClient();
            Code code = new Code();
            code.IsActive = -1;
            code.Category.Code = "SEC";
            mtsddlSection.TextFieldName = "Desc";
            mtsddlSection.ValueFieldName = "Code";
            mtsddlSection.ClickOnCheckAll(false);
            DataView dv = new DataView(CodeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
            dv.Sort = "DESC";
            mtsddlSection.DataBind(dv.ToTable());
        }

        /// <summary>
        /// Preselects, in both cycle lists, any item whose value equals the cycle stored in the
        /// login session; every other item keeps its existing state.
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            string strTemp = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Value == strTemp) ckbCycle1.Items[i].Selected = true;
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Value == strTemp) ckbCycle2.Items[i].Selected = true;
            }
        }

        /// <summary>
        /// Appends each checked cycle from both lists to sCycle as value + "','" and then removes
        /// the final three characters. For example, checking 1 and 2 gives "1','2','", which
        /// becomes "1','2". LoadData later strips the quotes again.
        /// </summary>
        protected void GetValue()
        {
            string strTemp = "";
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected == true)
                {
                    strTemp = ckbCycle1.Items[i].Value.ToString() + "','";
                    sCycle += strTemp;
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected == true)
                {
                    strTemp = ckbCycle2.Items[i].Value.ToString() + "','";
                    sCycle += strTemp;
                }
            }
            // The length check means an empty selection leaves sCycle as an empty string, so no
            // trimming happens.
            if (sCycle.Length > 3) sCycle = sCycle.Substring(0, sCycle.Length - 3);
            // Full month overrides whatever was checked and uses this fixed list of nine cycle
            // codes.
            if (ckbFullMonth.Checked == true) sCycle = "E','M','S','B','1','2','3','4','5";
        }

        /// <summary>
        /// Returns the trimmed COMPANY value from the first row of the company profile table, or an
        /// empty string when the table cannot be opened.
        /// </summary>
        protected string GetCompanyName()
        {
            OpenDB();
            string sCompanyName = string.Empty;
            bool isOpen = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (isOpen == false) { return ""; }
            else
            {
                DataRow rowCompanyTable = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
                sCompanyName = rowCompanyTable["COMPANY"].ToString().Trim();
                CloseDB();
                return sCompanyName;
            }
        }

        /// <summary>
        /// The template path is relative to the page; CreateReport resolves it with MapPath.
        /// </summary>
        private string GetGenerateFilename()
        {
            return "Template/MonthlyProjectReport.xls";
        }

        /// <summary>
        /// Collects every filter into a MonthlyProjectQuery and asks the service chain for the
        /// report rows. Category and section arrive as comma-separated Values, cycles come from
        /// sCycle, and row-level restrictions come from the session token as SQL fragments.
        /// </summary>
        private IEnumerable<MonthlyProjectVM> LoadData()
        {
            GetValue();
            // When nothing is picked, ClickOnCheckAll(true) is called before Value is read and
            // split on commas below.
            if (mtsddlCategory.Value.Trim() == "") mtsddlCategory.ClickOnCheckAll(true);
            if (mtsddlSection.Value.Trim() == "") mtsddlSection.ClickOnCheckAll(true);
            string sXQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            string sWQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            string SIsWageHIde = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            // "Y" adds a condition that keeps only blank employee numbers. "Q" moves the session
            // WQUERY into a NOT IN subquery and clears sWQuery so that it is not appended a second
            // time in UserQueries. "N" adds nothing.
            if (SIsWageHIde == "Y") SIsWageHIde = " AND EMPLOYEE.EMP_NO = '' ";
            else if (SIsWageHIde == "Q") { SIsWageHIde = " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + sWQuery + ") "; sWQuery = ""; }
            else if (SIsWageHIde == "N") SIsWageHIde = "";
            string sCoCode = string.Empty;
            // The company filter is added only for a specific company code, not for an empty code
            // or "ALL", and any single quotes in the code are doubled.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL") sCoCode = " AND EMPLOYEE.COMPANY_CODE='" + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Replace("'", "''") + "' ";

            // The connection must be open before the services are built, because all three
            // services share this DbConn. It is closed only after the report call returns.
            OpenDB();

            var jobTranService = new JobTranServcie(DbConn);
            var monthlyWagesService = new MonthlyWagesService(DbConn, jobTranService);
            var monthlyProjectService = new MonthlyProjectService(DbConn, monthlyWagesService);

            MonthlyProjectQuery qry = new MonthlyProjectQuery();
            string cate = mtsddlCategory.Value.ToString();
            qry.CategoryList = new List<string>();
            qry.CategoryList.AddRange(cate.Split(',').ToList());
            string sect = mtsddlSection.Value.ToString();
            qry.SectionList = new List<string>();
            qry.SectionList.AddRange(sect.Split(',').ToList());
            sCycle.ToString().Trim();
            qry.PayCycleList = new List<string>();
            // Splitting "1','2" on commas gives "1'" and "'2"; trimming quotes yields "1" and "2".
            // An empty sCycle produces a list holding one empty string.
            qry.PayCycleList.AddRange(this.sCycle.Split(',').Select(c => c.Trim('\'')).ToList());
            qry.Period = ddlPeriod.SelectedValue.ToString().Trim();
            // The fragments are joined in this order with no separator of their own, so each one
            // brings its own leading AND and spacing.
            qry.UserQueries = SIsWageHIde + sXQuery + sWQuery + sCoCode;

            var result = monthlyProjectService.GetMonthlyProjectReport(qry);
            CloseDB();
            return result;
        }

        /// <summary>
        /// Fills the sheets that InsertDynamicSheet prepared, walking the groups in the same
        /// GroupBy order. A group is written only when the active sheet's name equals its trimmed
        /// key, and sheetNo moves to the next sheet only after a match.
        /// </summary>
        public void InsertDynamicContent(IEnumerable<MonthlyProjectVM> monthlyProject, XlsFile xls)
        {
            int i;
            int j;
            int sheetNo = 1;

            // GroupBy keeps groups in the order their keys first appear, which is the same order
            // InsertDynamicSheet used to name the sheets.
            var groupData = monthlyProject.GroupBy(project => project.SectionCategory);
            foreach (var data in groupData)
            {
                // Data rows start at row 6 of each sheet, and i is reset for every group.
                i = 6;
                j = 0;
                string sheetName = data.Key.ToString().Trim();

                // Flattens the detail lists of every row in the group and removes duplicates, so
                // each distinct project detail is written once.
                var project = data.SelectMany(item => item.MonthlyProjDtls).Distinct().ToList();

                xls.ActiveSheet = sheetNo;

                if (xls.SheetName == sheetName)
                {                   
                    Double tdays = 0;
                    Double tandamount = 0;
                    Double totc = 0;
                    Double tothc1 = 0;
                    Double tothc2 = 0;
                    Double totl = 0;
                    Double tothl1 = 0;
                    Double tothl2 = 0;
                    Double totgroup_c = 0;
                    Double totincentive = 0;
                    Double totall5 = 0;
                    Double totall6 = 0;
                    Double totmall5 = 0;
                    Double totallamount = 0;
                    Double totdct5 = 0;
                    Double totdct6 = 0;
                    Double tottpt = 0;
                    Double totnetsal = 0;
                    // Each detail adds to the running totals and is written across columns 1 to
                    // 19. For example, three details fill rows 6 to 8, and the totals land in row
                    // 9.
                    foreach (var row in project)
                    {
                        tdays += row.ManDay.ToDouble();
                        tandamount += row.Wages.ToDouble();
                        totc += row.OTC.ToDouble();
                        tothc1 += row.OT1_5C.ToDouble();
                        tothc2 += row.OT2_0C.ToDouble();
                        totl += row.OTL.ToDouble();
                        tothl1 += row.OT1_5L.ToDouble();
                        tothl2 += row.OT2_0L.ToDouble();
                        totgroup_c += row.Group_All.ToDouble();
                        totincentive += row.Incentive.ToDouble();
                        totall5 += row.OTH1.ToDouble();
                        totall6 += row.OTH2.ToDouble();
                        totmall5 += row.M_All.ToDouble();
                        totallamount += row.Gross.ToDouble();
                        totdct5 += row.DDT_OTH.ToDouble();
                        totdct6 += row.DDT_ADV.ToDouble();
                        tottpt += row.Tpt.ToDouble();
                        totnetsal += row.NetSalary.ToDouble();
                        
                        xls.SetCellValue(i, 1, row.Project.ToString().Trim());
                        xls.SetCellValue(i, 2, row.ManDay.ToDouble());
                        xls.SetCellValue(i, 3, row.Wages.ToDouble());
                        xls.SetCellValue(i, 4, row.OTC.ToDouble());
                        xls.SetCellValue(i, 5, row.OT1_5C.ToDouble());
                        xls.SetCellValue(i, 6, row.OT2_0C.ToDouble());
                        xls.SetCellValue(i, 7, row.OTL.ToDouble());
                        xls.SetCellValue(i, 8, row.OT1_5L.ToDouble());
                        xls.SetCellValue(i, 9, row.OT2_0L.ToDouble());
                        xls.SetCellValue(i, 10, row.Group_All.ToDouble());
                        xls.SetCellValue(i, 11, row.Incentive.ToDouble());
                        xls.SetCellValue(i, 12, row.OTH1.ToDouble());
                        xls.SetCellValue(i, 13, row.OTH2.ToDouble());
                        xls.SetCellValue(i, 14, row.M_All.ToDouble());
                        xls.SetCellValue(i, 15, row.Gross.ToDouble());
                        xls.SetCellValue(i, 16, row.DDT_OTH.ToDouble());
                        xls.SetCellValue(i, 17, row.DDT_ADV.ToDouble());
                        xls.SetCellValue(i, 18, row.Tpt.ToDouble());
                        xls.SetCellValue(i, 19, row.NetSalary.ToDouble());
                        
                        i = i + 1;

                        // The totals row is written just after the last detail. An empty group
                        // writes neither detail rows nor a totals row.
                        if (row == project.Last())
                        {
                            xls.SetCellValue(i, 2, tdays);
                            xls.SetCellValue(i, 3, tandamount);
                            xls.SetCellValue(i, 4, totc);
                            xls.SetCellValue(i, 5, tothc1);
                            xls.SetCellValue(i, 6, tothc2);
                            xls.SetCellValue(i, 7, totl);
                            xls.SetCellValue(i, 8, tothl1);
                            xls.SetCellValue(i, 9, tothl2);
                            xls.SetCellValue(i, 10, totgroup_c);
                            xls.SetCellValue(i, 11, totincentive);
                            xls.SetCellValue(i, 12, totall5);
                            xls.SetCellValue(i, 13, totall6);
                            xls.SetCellValue(i, 14, totmall5);
                            xls.SetCellValue(i, 15, totallamount);
                            xls.SetCellValue(i, 16, totdct5);
                            xls.SetCellValue(i, 17, totdct6);
                            xls.SetCellValue(i, 18, tottpt);
                            xls.SetCellValue(i, 19, totnetsal);
                            // Only the numeric total cells (columns 2 to 19) get borders; column 1
                            // of the totals row is left untouched.
                            SetBorderStyle(xls, i, i, 2, 19);
                        }
                    }
                    sheetNo = sheetNo + 1;
                }
            }
        }

        /// <summary>
        /// Makes one sheet per section/category group from the template's first sheet and names it
        /// after the group key. For example, three groups insert two copies before sheet 2, and
        /// sheets 1 to 3 are then renamed in group order.
        /// </summary>
        public void InsertDynamicSheet(IEnumerable<MonthlyProjectVM> monthlyProject, XlsFile xls)
        {
            List<IGrouping<string, MonthlyProjectVM>> data = monthlyProject.GroupBy(d => d.SectionCategory).ToList();
            int sheetNo = 1;
            if (data.Count > 1)
            {
                // Copies sheet 1 the given number of times, so the workbook ends up with one sheet
                // per group; with a single group the template sheet is reused as it is.
                xls.InsertAndCopySheets(1, 2, data.Count - 1);
            }
            for (int j = 0; j < data.Count; j++)
            {
                string sheetName = data[j].Key.ToString().Trim();
                xls.ActiveSheet = sheetNo;

                // Selecting the sheet by its own current name is needed here so that the SheetName
                // assignment below renames the sheet just chosen by index.
                xls.ActiveSheetByName = xls.GetSheetName(xls.ActiveSheet);
                xls.SheetName = sheetName;

                sheetNo = sheetNo + 1;
            }
        }

        /// <summary>
        /// Both row and column ranges are inclusive. Each cell keeps its existing format and only
        /// gets a thin top border and a double bottom border, then the changed format is registered
        /// and applied again.
        /// </summary>
        public void SetBorderStyle(XlsFile xlsFile, int startRow, int endRow, int startCol, int endCol)
        {
            for (int row = startRow; !(row > endRow); row++)
            {
                for (int col = startCol; !(col > endCol); col++)
                {

                    int cell = xlsFile.GetCellFormat(row, col);
                    TFlxFormat format = xlsFile.GetFormat(cell);

                    format.Borders.Top = new TFlxOneBorder(TFlxBorderStyle.Thin, TExcelColor.Automatic);
                    format.Borders.Bottom = new TFlxOneBorder(TFlxBorderStyle.Double, TExcelColor.Automatic);

                    // AddFormat returns the index of the format in the workbook, which is what
                    // SetCellFormat expects.
                    xlsFile.SetCellFormat(row, col, xlsFile.AddFormat(format));
                }
            }
        }

        #endregion

        /// <summary>
        /// Opens the template, builds the sheets and then the content from the loaded rows, and
        /// lets FlexCelReport fill the header values last. Sheets must be created and named before
        /// InsertDynamicContent runs, because it matches groups to sheets by name. Any failure
        /// shows a message and returns null.
        /// </summary>
        private ExcelFile CreateReport()
        {
            XlsFile result = new XlsFile(true);
            string file = GetGenerateFilename(); ;
            try
            {
                if (!string.IsNullOrEmpty(file))
                {
                    result.Open(MapPath(file));
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        var monthlyProject = LoadData();

                        InsertDynamicSheet(monthlyProject, result);

                        InsertDynamicContent(monthlyProject, result);

                        // This check runs after the sheet and content steps have already used the
                        // data.
                        if (monthlyProject != null)
                        {
                            // These named values feed the template's header fields; the date parts
                            // and time come from the server clock at generation time.
                            fr.SetValue("COMPANYNAME", GetCompanyName());
                            fr.SetValue("DAYS", DateTime.Now.Day.ToString());
                            fr.SetValue("MONTHS", DateTime.Now.Month.ToString());
                            fr.SetValue("YEARS", DateTime.Now.Year.ToString());
                            fr.SetValue("TIME", DateTime.Now.ToLongTimeString());
                            fr.SetValue("PERIOD", ddlPeriod.SelectedValue.ToString().Trim());
                            fr.SetValue("USERID", sUserId);

                            // Run processes the already-filled XlsFile in place, so the same
                            // object is returned.
                            fr.Run(result);
                            return result;
                        }
                        else
                        {
                            MsgBox.MsgPrompt(this, "No data generated.");
                            return null;
                        }
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // An out-of-memory error is recognised by its message text and gets a dedicated
                // prompt after forcing a garbage collection; any other error shows its own
                // message.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(Page, ex.Message);
                    return null;
                }
            }

        }

        /// <summary>
        /// Builds the workbook and sends it as an attachment named MonthlyProjectReport.xls; when
        /// CreateReport returns null, a "Data not found." message is shown instead.
        /// </summary>
        private void ExportReport()
        {
            if (mtsddlCategory.Value.Trim() == string.Empty) mtsddlCategory.ClickOnCheckAll(false);
            if (mtsddlSection.Value.Trim() == string.Empty) mtsddlSection.ClickOnCheckAll(false);
            var result = CreateReport();
            if (result != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    result.Save(stream);
                    // The stream is rewound after Save; the bytes are then taken with ToArray,
                    // which copies the whole buffer.
                    stream.Position = 0;

                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=MonthlyProjectReport.xls");
                    Response.AddHeader("Content-Length", stream.Length.ToString());
                    Response.ContentEncoding = Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";

                    Response.BinaryWrite(stream.ToArray());
                    // The cookie returns the hidden TokenValue to the browser together with the
                    // file.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    // Response.End stops page processing, so nothing after this point is rendered
                    // into the download.
                    Response.End();
                }
            }
            else
            {
                MsgBoxPayroll(Page, MessageIcon.Info, "Data not found.", false, null);
            }
        }

        /// <summary>
        /// The export button handler; all of the work happens in ExportReport.
        /// </summary>
        protected void btnExportExcel_Click(object sender, EventArgs e)
        {
            ExportReport();
        }
    }
}
