/*
 * Builds a downloadable Excel workbook with one sheet per project, listing daily pay amounts by
 * grade for the chosen period, cycles, categories and sections. On first load the page fills the
 * pickers and ticks the cycle boxes that match the login session. The export button runs
 * ExportReport, which calls CreateReport to open the template and get rows from LoadData.
 * InsertDynamicSheet then clones the template sheet once per project, and InsertDynamicContent
 * writes headers, rows and totals into each sheet. FlexCelReport fills the template's header
 * fields, and the workbook is streamed to the browser.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;
using Lorrerex.eSolution.ePayroll.DormeLio.Service;
using Lorrerex.eSolution.ePayroll.DormeLio.ViewModel;
using Lorrerex.eSolution.ePayroll.UserControls;
using Lorrerex.eSolution.Adapter;
using Lorrerex.WebUtil;
using FlexCel.Core;
using Lorrerex.eSolution.Class;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using System.Web.UI.HtmlControls;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.TALRENIX
{
    public class IndividualProjectListingReport : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        PeriodAdapter adpPeriod = new PeriodAdapter();
        CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        BO.AccessToken accesstoken;
        /// <summary>
        /// GetValue fills sCycle with the selected cycle codes joined by the separator "','", and
        /// LoadData splits it back into a list.
        /// </summary>
        protected string sPeriod = string.Empty;
        protected string sCycle = string.Empty;
        protected string sUserId = string.Empty;
        BO.Period period;
        BO.Query query;
        Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient CodeBAL;

        protected HtmlForm form1;
        protected ScriptManager ScriptManager;
        protected HtmlInputHidden TokenValue;
        protected UpdatePanel upIndividualProjectListingReport;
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

        /// <summary>
        /// The token and the upper-cased user id are read on every request, so that postbacks such
        /// as the export also have them. The pickers are bound only on the first load, so postbacks
        /// keep the user's selections.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            if (!Page.IsPostBack)
            {
                string availPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                BindCategory();
                BindSection();
                BindDDLPeriod(ddlPeriod, availPeriod);
                CheckBoxList_AutoSelect();
            }
        }

        /// <summary>
        /// Fills the period list from the period profile table, then selects the period passed in,
        /// which Page_Load takes from the login session. If the table cannot be opened, the method
        /// returns early and the list stays empty.
        /// </summary>
        protected void BindDDLPeriod(DropDownList ddl, string sPeriod)
        {
            OpenDB();

            bool successPeriod = adpPeriod.OpenTablePeriodProfile(ref DbConn, false, "Period", 0);
            if (!successPeriod)
            {
                return;
            }

            foreach (DataRow dr in DbConn.dbDataSet.Tables["Period"].Rows)
            {
                ListItem lst = new ListItem();
                // Only Value is set, so each item shows its period code as its text as well.
                lst.Value = dr["PERIOD"].ToString().Trim();
                ddl.Items.Add(lst);
            }

            //dispose
            DbConn.dbDataSet.Tables["Period"].Dispose();

            //set to default value
            ddl.SelectedValue = sPeriod;

            CloseDB();
        }

        /// <summary>
        /// Loads the codes in category "CAT" through the code service and binds them to the
        /// category multi-select, ordered by the description column. ClickOnCheckAll(false) is
        /// called before binding. LoadData later calls it with true when no category is chosen.
        /// </summary>
        private void BindCategory()
        {
            CodeBAL = new CodeBALClient();

            BO.Code code = new BO.Code();
            code.IsActive = -1;
            code.Category.Code = "CAT";
            mtsddlCategory.TextFieldName = "Desc";
            mtsddlCategory.ValueFieldName = "Code";
            mtsddlCategory.ClickOnCheckAll(false);
            var query = new DataView(CodeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
            query.Sort = "DESC";
            this.mtsddlCategory.DataBind(query.ToTable());
        }

        /// <summary>
        /// Same steps as BindCategory, for the "SEC" code category and the section multi-select.
        /// </summary>
        private void BindSection()
        {
            CodeBAL = new CodeBALClient();

            BO.Code code = new BO.Code();
            code.IsActive = -1;
            code.Category.Code = "SEC";
            mtsddlSection.TextFieldName = "Desc";
            mtsddlSection.ValueFieldName = "Code";
            mtsddlSection.ClickOnCheckAll(false);
            var query = new DataView(CodeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
            query.Sort = "DESC";
            this.mtsddlSection.DataBind(query.ToTable());
        }

        /// <summary>
        /// Ticks every item in either cycle list whose value equals the session cycle. Items that
        /// do not match are left as they are, so nothing is unticked.
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            string cycle = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();  // get session cycle value

            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Value == cycle)
                    ckbCycle1.Items[i].Selected = true;
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Value == cycle)
                    ckbCycle2.Items[i].Selected = true;
            }
        }

        /// <summary>
        /// Turns the ticked cycles into a string of the form a','b','c. For example, ticking "1"
        /// and "M" first builds "1','M','", and then the trailing three-character separator is cut
        /// off, giving "1','M". A single tick such as "2','" becomes "2". When nothing is ticked,
        /// sCycle stays empty.
        /// </summary>
        protected void GetValue()
        {
            string cycleOne = "";

            for (int iCycle1 = 0; iCycle1 < ckbCycle1.Items.Count; iCycle1++)
            {
                if (ckbCycle1.Items[iCycle1].Selected)
                {
                    cycleOne = ckbCycle1.Items[iCycle1].Value.ToString() + "','";
                    // sCycle is a field and is appended to, so it holds the expected list only
                    // when this method runs once per request, as it does through LoadData.
                    sCycle += cycleOne;
                }
            }

            for (int iCycle2 = 0; iCycle2 < ckbCycle2.Items.Count; iCycle2++)
            {
                if (ckbCycle2.Items[iCycle2].Selected)
                {
                    cycleOne = ckbCycle2.Items[iCycle2].Value.ToString() + "','";
                    sCycle += cycleOne;
                }
            }

            if (sCycle.Length > 3)
                sCycle = sCycle.Substring(0, sCycle.Length - 3);

            // Full month replaces whatever boxes were ticked with a fixed set of nine cycle codes.
            if (ckbFullMonth.Checked)
                sCycle = "E','M','S','B','1','2','3','4','5";
        }

        /// <summary>
        /// Reads the COMPANY column of the first row of the company profile table. It returns an
        /// empty string when the table cannot be opened, and CreateReport passes the result to the
        /// template as COMPANYNAME.
        /// </summary>
        protected string GetCompanyName()
        {
            OpenDB();
            string company = string.Empty;
            bool success = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!success)
            {
                return "";
            }
            else
            {
                DataRow dr = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
                company = dr["COMPANY"].ToString().Trim();
                CloseDB();
                return company;
            }
        }

        /// <summary>
        /// The path is relative to the page. CreateReport resolves it with MapPath before opening
        /// the file.
        /// </summary>
        private string GetGenerateFilename()
        {
            string filename = "Template/IndividualProjectListingReport.xls"; //template
            return filename;
        }

        /// <summary>
        /// Collects the page selections and the session filters into an IndProjectListingQuery and
        /// runs it through IndProjectListingService. That service shares one open DbConn with the
        /// JobTranServcie it is given.
        /// </summary>
        private IEnumerable<IndProjectListingVM> LoadData()
        {
            GetValue();
            // When no category or section is picked, ClickOnCheckAll(true) is called on the
            // control before its Value is read below.
            if (mtsddlCategory.Value.Trim() == "")
                mtsddlCategory.ClickOnCheckAll(true);
            if (mtsddlSection.Value.Trim() == "")
                mtsddlSection.ClickOnCheckAll(true);

            string xQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            string wqQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            string isWageHide = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;

            // The session's wage-hide flag becomes an extra SQL condition. "Y" matches only an
            // empty employee number. "Q" excludes the employees matched by WQUERY, and WQUERY is
            // then cleared so it is not also appended on its own. "N" adds nothing. Any other
            // value is appended exactly as stored.
            if (isWageHide == "Y")
                isWageHide = " AND EMPLOYEE.EMP_NO = '' ";
            else if (isWageHide == "Q")
            {
                isWageHide = " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + wqQuery + ") ";
                wqQuery = "";
            }
            else if (isWageHide == "N")
                isWageHide = "";

            string companyCode = string.Empty;
            // A company code of "" or "ALL" adds no company restriction.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                companyCode = " AND EMPLOYEE.COMPANY_CODE='" + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode + "' ";

            OpenDB();

            var jobTranServcie = new JobTranServcie(DbConn);
            var indProjListingService = new IndProjectListingService(DbConn, jobTranServcie);
            var qry = new IndProjectListingQuery();

            var categoryCode = mtsddlCategory.Value.ToString();
            qry.CategoryList = new List<string>();
            qry.CategoryList.AddRange(categoryCode.Split(',').ToList());

            var sectionCode = mtsddlSection.Value.ToString();
            qry.SectionList = new List<string>();
            qry.SectionList.AddRange(sectionCode.Split(',').ToList());

            qry.PayCycleList = new List<string>();
            // Undoes the quoting from GetValue. "1','M" splits on commas into "1'" and "'M", and
            // trimming the quotes leaves "1" and "M". An empty sCycle gives a list holding one
            // empty string.
            qry.PayCycleList.AddRange(sCycle.Split(',').Select(c => c.Trim('\'')).ToList());

            qry.Period = ddlPeriod.SelectedValue.ToString().Trim();
            // The fragments are joined in this fixed order into one string of extra conditions for
            // the service.
            qry.UserQueries = isWageHide + xQuery + wqQuery + companyCode;

            var indProjListing = indProjListingService.GetIndProjListingReport(qry);

            CloseDB();
            return indProjListing;

        }

        /// <summary>
        /// Fills each project sheet made by InsertDynamicSheet. Row 5 holds the top headers, row 6
        /// the grade codes, and data starts at row 7 with the date in column 1. Groups are matched
        /// to sheets in order by sheet name. When a group's key differs from the name of sheet
        /// SheetNo, that group is skipped and SheetNo does not advance.
        /// </summary>
        public void InsertDynamicContent(IEnumerable<IndProjectListingVM> IPListing, XlsFile xls)
        {

            int dynRow = 7;
            int generalEndCol = 2;
            int nonGeneralEndCol = 2;
            int SheetNo = 1;

            var grploop = IPListing.GroupBy(ipl => ipl.ProjectNo);

            foreach (var grp in grploop)
            {
                // The counters are reset for each project because every sheet starts with the same
                // template layout.
                dynRow = 7;
                generalEndCol = 2;
                nonGeneralEndCol = 2;

                Dictionary<string, int> result = new Dictionary<string, int>();

                var projectNo = grp.Key.ToString().Trim();
                // Distinct removes repeated project rows and grade codes that are shared by
                // records in the same project.
                var projRows = grp.SelectMany(ipl => ipl.ProjectRows).Distinct().ToList();
                var genGrades = grp.SelectMany(ipl => ipl.GeneralGradeCodes).Distinct().ToList();
                var nonGenGrades = grp.SelectMany(ipl => ipl.NonGeneralGradeCodes).Distinct().ToList();

                xls.ActiveSheet = SheetNo;
                if (xls.SheetName == projectNo)
                {
                    #region GENERAL WORK DYNAMIC HEADERS   --- Binding Dynamic headers for general grade
                    // Grade codes go into row 6 from column 2, general grades first and
                    // non-general grades right after them. With general A, B and non-general X,
                    // row 6 gets A in column 2, B in 3 and X in 4. "GENERAL GRADE" is merged over
                    // columns 2-3 of row 5, and "NON GENERAL GRADE" is placed at column 4.
                    if (genGrades.Count > 0)
                    {
                        xls.SetCellValue(5, nonGeneralEndCol, "GENERAL GRADE");
                        xls.MergeCells(5, generalEndCol, 5, generalEndCol + genGrades.Count - 1);

                        foreach (var genGrade in genGrades)
                        {
                            xls.SetCellValue(6, nonGeneralEndCol, genGrade.ToString().Trim());
                            nonGeneralEndCol += 1;
                        }
                    }

                    if (nonGenGrades.Count > 0)
                    {
                        xls.SetCellValue(5, nonGeneralEndCol, "NON GENERAL GRADE");
                        xls.MergeCells(5, nonGeneralEndCol, 5, nonGeneralEndCol + nonGenGrades.Count - 1);


                        foreach (var nonGenGrade in nonGenGrades)
                        {
                            xls.SetCellValue(6, nonGeneralEndCol, nonGenGrade.ToString().Trim());
                            nonGeneralEndCol += 1;
                        }
                    }
                    #endregion

                    #region Match Col Index For Specified Header For Level 5~6
                    //4. Loop Level 5 ~ Level6 to Get the Column Index For Specified Header
                    for (int iCol = 1; iCol <= xls.ColCount; iCol++)
                    {
                        string result1 = (xls.GetCellValue(6, iCol))?.ToString().Trim() ?? string.Empty;//get level 6

                        foreach (var genGrade in genGrades)
                        {
                            if (result1 == genGrade.ToString().Trim())
                                result.Add(genGrade.ToString().Trim(), iCol);
                            else if (string.IsNullOrEmpty(result1))
                                break;

                        }

                        foreach (var nonGenGrade in nonGenGrades)
                        {
                            if (result1 == nonGenGrade.ToString().Trim())
                                result.Add(nonGenGrade.ToString().Trim(), iCol);
                            else if (string.IsNullOrEmpty(result1))
                                break;

                        }


                    }
                    #endregion

                    #region Binding Dynamic Value
                    // Each project row becomes one sheet row. Its amount for each grade goes into
                    // the column mapped above, and a grade the row lacks leaves that cell empty.
                    foreach (var projRow in projRows)
                    {
                        xls.SetCellValue(dynRow, 1, projRow.ProjDate.ToString().Trim());

                        foreach (var keyPair in result)
                        {
                            foreach (var genGrade in projRow.GeneralGrades)
                            {
                                if (keyPair.Key.ToString().Trim() == genGrade.Key.ToString().Trim())
                                    xls.SetCellValue(dynRow, keyPair.Value.ToInt(), genGrade.Value.ToDouble());
                            }

                            foreach (var nonGenGrade in projRow.NonGeneralGrades)
                            {
                                if (keyPair.Key.ToString().Trim() == nonGenGrade.Key.ToString().Trim())
                                    xls.SetCellValue(dynRow, keyPair.Value.ToInt(), nonGenGrade.Value.ToDouble());
                            }

                            // After the loop this holds the column of the last mapped entry
                            // visited, and the seven summary columns go right after it. In the A,
                            // B, X example that column is 4, so the summaries fill columns 5 to
                            // 11. When no grades are mapped it stays 2, and the summaries start at
                            // column 3.
                            generalEndCol = keyPair.Value.ToInt();
                        }

                        xls.SetCellValue(5, generalEndCol + 1, "ALL");
                        xls.SetCellValue(5, generalEndCol + 2, "OTHER");
                        xls.SetCellValue(5, generalEndCol + 3, "GROSS");
                        xls.SetCellValue(5, generalEndCol + 4, "TPT");
                        xls.SetCellValue(5, generalEndCol + 5, "TOTAL PROJECTS");
                        xls.SetCellValue(5, generalEndCol + 6, "TOTAL OF GENERAL WORK");
                        xls.SetCellValue(5, generalEndCol + 7, "TOTAL OF P/T/C/LP/D");

                        // The header format is copied from cell A5, given wrapping and vertical
                        // centring, and then applied to each summary header. Each summary header
                        // is merged down across rows 5 and 6.
                        var fmtHeader = xls.GetCellVisibleFormatDef(5, 1);
                        fmtHeader.WrapText = true;
                        fmtHeader.VAlignment = TVFlxAlignment.center;

                        for (int i = 1; i <= 7; i++)
                        {
                            xls.MergeCells(5, generalEndCol + i, 6, generalEndCol + i);
                            xls.SetCellFormat(5, generalEndCol + i, xls.AddFormat(fmtHeader));
                        }

                        xls.SetCellValue(dynRow, generalEndCol + 1, projRow.AllAmt.ToDouble());
                        xls.SetCellValue(dynRow, generalEndCol + 2, projRow.Oth.ToDouble());
                        xls.SetCellValue(dynRow, generalEndCol + 3, projRow.Gross.ToDouble());
                        xls.SetCellValue(dynRow, generalEndCol + 4, projRow.Tpt.ToDouble());
                        xls.SetCellValue(dynRow, generalEndCol + 5, projRow.TotalProjs.ToDouble());
                        xls.SetCellValue(dynRow, generalEndCol + 6, projRow.TotalGeneralWork.ToDouble());
                        xls.SetCellValue(dynRow, generalEndCol + 7, projRow.TotalNonGeneralWork.ToDouble());
                        dynRow++;
                    }
                    #endregion

                    // Writes a SUM total into the row below the last data row for each column that
                    // has a value in row 7. It stops at the first empty cell in row 7. With data
                    // in rows 7-9, dynRow is 10 and column C gets =SUM(C7:C9). With no data rows,
                    // nothing is written.
                    for (int iCol = 2; iCol <= xls.ColCount; iCol++)
                    {
                        string result1 = (xls.GetCellValue(7, iCol))?.ToString().Trim() ?? string.Empty;
                        if (!string.IsNullOrEmpty(result1))
                            xls.SetCellValue(dynRow, iCol, new TFormula("=SUM(" + TCellAddress.EncodeColumn(iCol) + "7:" + TCellAddress.EncodeColumn(iCol) + (dynRow - 1).ToString() + ")"));
                        else
                            break;
                    }

                    // Borders are applied last, after every cell is in place. The total row is
                    // bordered from column 2, and the header block from column 1, across to the
                    // last summary column.
                    xls.MergeCells(5, 1, 6, 1);
                    SetBorderStyle(xls, dynRow, dynRow, 2, generalEndCol + 7, "GrandTotal");
                    SetBorderStyle(xls, 5, 6, 1, generalEndCol + 7, "Header");
                    SheetNo++;
                }
            }
        }

        /// <summary>
        /// Copies template sheet 1 so there is one sheet per project, then names the sheets after
        /// the project numbers in group order. GroupBy keeps keys in order of first appearance, and
        /// InsertDynamicContent groups the same data the same way, so its groups line up with these
        /// sheet names.
        /// </summary>
        public void InsertDynamicSheet(IEnumerable<IndProjectListingVM> IPListing, XlsFile xls)
        {

            var projectHeaders = IPListing.ToList().GroupBy(d => d.ProjectNo).ToList();
            int newSheetIndex = 1;

            if (projectHeaders.Count > 1)
            {
                // Inserts projectCount - 1 copies of sheet 1 before position 2. For three
                // projects, this leaves sheets 1 to 3 all with the template layout.
                xls.InsertAndCopySheets(1, 2, projectHeaders.Count - 1);
            }

            for (int i = 0; i < projectHeaders.Count; i++)
            {
                //Get group key (project no)
                var projectNo = projectHeaders[i].Key.ToString().Trim();

                xls.ActiveSheet = newSheetIndex;
                xls.ActiveSheetByName = xls.GetSheetName(xls.ActiveSheet);

                xls.SheetName = projectNo;
                newSheetIndex++;
            }

        }

        /// <summary>
        /// Adds borders to every cell in the given range while keeping the rest of each cell's
        /// existing format. The format is read, changed and registered again with AddFormat.
        /// "Header" gives thin borders on all four sides. "GrandTotal" gives a thin top and a
        /// double bottom. Any other rowType sets the cell's format back unchanged.
        /// </summary>
        public void SetBorderStyle(XlsFile xlsFile, int startRow, int endRow, int startCol, int endCol, string rowType)
        {
            for (int i = startRow; i <= endRow; i++)
            {
                for (int j = startCol; j <= endCol; j++)
                {
                    int xfIndex = xlsFile.GetCellFormat(i, j);

                    TFlxFormat fmt = xlsFile.GetFormat(xfIndex);
                    if (rowType == "Header")
                    {
                        fmt.Borders.Left = new TFlxOneBorder(TFlxBorderStyle.Thin, TExcelColor.Automatic);
                        fmt.Borders.Right = new TFlxOneBorder(TFlxBorderStyle.Thin, TExcelColor.Automatic);
                        fmt.Borders.Top = new TFlxOneBorder(TFlxBorderStyle.Thin, TExcelColor.Automatic);
                        fmt.Borders.Bottom = new TFlxOneBorder(TFlxBorderStyle.Thin, TExcelColor.Automatic);
                    }
                    else if (rowType == "GrandTotal")
                    {
                        fmt.Borders.Top = new TFlxOneBorder(TFlxBorderStyle.Thin, TExcelColor.Automatic);
                        fmt.Borders.Bottom = new TFlxOneBorder(TFlxBorderStyle.Double, TExcelColor.Automatic);
                    }

                    xlsFile.SetCellFormat(i, j, xlsFile.AddFormat(fmt));
                }
            }
        }

        /// <summary>
        /// Builds the workbook in a fixed order: open the template, load the data, clone the
        /// sheets, write the dynamic content, then run FlexCelReport. Running the report last lets
        /// it fill the template fields on every cloned sheet. On failure it shows a message and
        /// returns null.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport()
        {

            try
            {
                XlsFile xls = new XlsFile(true);

                string filename = GetGenerateFilename();
                if (!string.IsNullOrEmpty(filename))
                {

                    xls.Open(MapPath(filename));

                    using (FlexCelReport fr = new FlexCelReport())
                    {

                        var data = LoadData();
                        InsertDynamicSheet(data, xls);
                        InsertDynamicContent(data, xls);

                        if (data != null)
                        {
                            //object for parameter
                            fr.SetValue("COMPANYNAME", GetCompanyName());
                            // The date and time values come from the web server's clock when the
                            // report is built.
                            fr.SetValue("DAYS", DateTime.Now.Day.ToString());
                            fr.SetValue("MONTHS", DateTime.Now.Month.ToString());
                            fr.SetValue("YEARS", DateTime.Now.Year.ToString());
                            fr.SetValue("TIME", DateTime.Now.ToLongTimeString());
                            fr.SetValue("PERIOD", ddlPeriod.SelectedValue.ToString().Trim());
                            fr.SetValue("USERID", sUserId);
                            fr.Run(xls);

                            return xls;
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
                // Errors are told apart only by searching their message text. A message containing
                // "OutOfMemoryException" forces a garbage collection and asks the user to use a
                // shorter range. Any other error shows its message.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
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
        /// Saves the workbook to memory and sends it as an .xls attachment. When CreateReport
        /// returns null, the user gets a "Data not found." message, which can follow the message
        /// CreateReport has already shown.
        /// </summary>
        private void ExportReport()
        {
            if (mtsddlCategory.Value.Trim() == string.Empty)
                mtsddlCategory.ClickOnCheckAll(false);



            var excelFile = CreateReport();
            if (excelFile != null)
            {
                using (var ms = new MemoryStream())
                {
                    excelFile.Save(ms);
                    ms.Position = 0;

                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + "Individual Proejct Listing Report.xls");
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(ms.ToArray());

                    // The value posted in the hidden TokenValue field is sent back with the file
                    // as the fileDownloadToken cookie.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    // Response.End stops the rest of page processing, so no page markup is added
                    // after the file bytes.
                    Response.End();
                }
            }
            else
            {
                MsgBoxPayroll(this.Page, MessageIcon.Info, "Data not found.", false, null);
            }
        }

        protected void btnExportExcel_Click(object sender, EventArgs e)
        {
            ExportReport();
        }
    }
}
