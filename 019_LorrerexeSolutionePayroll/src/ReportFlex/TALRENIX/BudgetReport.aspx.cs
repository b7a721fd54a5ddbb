/*
 * Builds a downloadable Excel budget report. The report has one worksheet per employee category
 * and is filled from a template workbook. On first load the page fills the period list, the
 * category multi-select and the pay-cycle checkboxes from session values. The export button runs
 * ExportReport, which calls CreateReport. CreateReport turns the selections and session filter
 * strings into a BudgetQuery for BudgetService. It copies the template sheet once per category,
 * then writes grade headers, project rows and SUM totals onto each sheet, fills the template
 * placeholders and streams the workbook back. InsertDynamicSheet must run before
 * InsertDynamicContent, because content is only written to a sheet whose name equals the category
 * key.
 */
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.Solution.Shared;
using Lorrerex.WebUtil;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using System.IO;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;
using Lorrerex.eSolution.ePayroll.DormeLio.Service;
using Lorrerex.eSolution.ePayroll.DormeLio.ViewModel;
using Lorrerex.eSolution.ePayroll.UserControls;
using Lorrerex.eSolution.ePayroll.CodeService;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.TALRENIX
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class BudgetReport : EPayrollBasePage
    {
        PeriodAdapter adpPeriod = new PeriodAdapter();
        CompanynameAdapter adpCompanyname = new CompanynameAdapter();

        protected string sPeriod = string.Empty;
        /// <summary>
        /// Holds the selected cycles as a single-quote-separated list. GetValue appends to it, so a
        /// second call in the same request would add the cycles again.
        /// </summary>
        protected string sCycle = string.Empty;
        protected string sUserId = string.Empty;

        AccessToken accesstoken;
        Period period;
        Query query;

        CodeBALClient CodeBAL;
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Runs on every request, postbacks included, before the first-load binding that passes
            // the token to the code service.
            accesstoken = base.GetAccessToken();
            // Upper-cased user id, later written to the USERID report placeholder.
            sUserId = ((EPayrollToken)(Context.Session["EPayrollToken"])).SUserId.ToUpper().ToString();

            // Lists and selections are bound only on the first GET; on postback view state keeps
            // the items and the user's choices.
            if (!Page.IsPostBack)
            {
                // This local shadows the sPeriod field and is only used to preselect the period in
                // the dropdown.
                string sPeriod = ((LoginToken)(Context.Session["LoginToken"])).Period.ToString().Trim();

                DropdownListDataBind();
                BindDDLPeriod(ddlPeriod, sPeriod);
                CheckBoxList_AutoSelect();
            }
        }

        /// <summary>
        /// Adds one item per row of the Period table. Only Value is set, so each item's text shows
        /// that same value. The given period must be one of the loaded values, or setting
        /// SelectedValue throws. When the table cannot be opened, the method returns with nothing
        /// added.
        /// </summary>
        protected void BindDDLPeriod(DropDownList ddl, string sPeriod)
        {
            base.OpenDB();
            bool result = adpPeriod.OpenTablePeriodProfile(ref DbConn, false, "Period", 0);
            if (result == false) return;

            foreach (DataRow row in DbConn.dbDataSet.Tables["Period"].Rows)
            {
                ListItem item = new ListItem();
                item.Value = row["PERIOD"].ToString().Trim();
                ddl.Items.Add(item);
            }
            // The DataTable is disposed once its values have been copied into the list items.
            DbConn.dbDataSet.Tables["Period"].Dispose();
            ddl.SelectedValue = sPeriod;

            base.CloseDB();
        }
        
        /// <summary>
        /// Loads the codes of category "CAT" from the code web service and binds them to the
        /// category multi-select, with Desc as the shown text and Code as the value.
        /// </summary>
        private void DropdownListDataBind()
        {
            CodeBAL = new CodeBALClient();

            var dc = new Lorrerex.eSolution.ePayroll.BO.Code();
            dc.IsActive = -1;
            dc.Category.Code = "CAT";

            mtsddlCategory.TextFieldName = "Desc";
            mtsddlCategory.ValueFieldName = "Code";
            mtsddlCategory.ClickOnCheckAll(false);

            // Call the Webservice - LoadCodeandDescriptionbyCategoryandIsActive 
            var dataView = new System.Data.DataView(CodeBAL.LoadCodeandDescriptionbyCategoryandIsActive(dc, accesstoken).Tables[0]);

            // The sort string names the Desc column, since DataTable column lookup ignores case.
            // Items are therefore ordered ascending by description, not in descending order.
            dataView.Sort = "DESC";

            mtsddlCategory.DataBind(dataView.ToTable());
        }

        /// <summary>
        /// Ticks every item in either cycle list whose value equals the cycle stored in the login
        /// token; if none match, nothing is ticked.
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            string cycle = ((LoginToken)(Context.Session["LoginToken"])).Cycle.ToString().Trim();

            for (int i = 0; i < this.ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Value == cycle)
                    ckbCycle1.Items[i].Selected = true;
            }

            for (int j = 0; j < this.ckbCycle2.Items.Count; j++)
            {
                if (ckbCycle2.Items[j].Value == cycle)
                    ckbCycle2.Items[j].Selected = true;
            }
        }

        /// <summary>
        /// Builds sCycle from the ticked items of both cycle lists, each value followed by the
        /// three characters ',' (quote, comma, quote).
        /// </summary>
        protected void GetValue()
        {
            string talue = "";
            for (int i = 0; i < this.ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    talue = ckbCycle1.Items[i].Value.ToString() + "','";
                    sCycle += talue;
                }
            }

            for (int j = 0; j < this.ckbCycle2.Items.Count; j++)
            {
                if (ckbCycle2.Items[j].Selected)
                {
                    talue = ckbCycle2.Items[j].Value.ToString() + "','";
                    sCycle += talue;
                }
            }

            // Strips the trailing separator. For ticked E and M, "E','M','" becomes "E','M". For a
            // single E, "E','" becomes "E". With nothing ticked, the string stays empty.
            if (sCycle.Length > 3)
                sCycle = sCycle.Substring(0, sCycle.Length - 3);

            // Full month overrides any ticked cycles with a fixed list of nine cycle codes in the
            // same quoted format.
            if (this.ckbFullMonth.Checked == true)
                sCycle = "E','M','S','B','1','2','3','4','5";
        }

        /// <summary>
        /// Returns the COMPANY column of the first row of the company profile table, or "" when the
        /// table cannot be opened. An empty table makes Rows[0] throw.
        /// </summary>
        protected string GetCompanyName()
        {
            base.OpenDB();
            string CompanyName = string.Empty;
            bool result = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (result == false) return "";

            DataRow drCompany = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            CompanyName = drCompany["COMPANY"].ToString().Trim();

            base.CloseDB();
            return CompanyName;
        }

        /// <summary>
        /// Relative template path; CreateReport resolves it with MapPath against the page's folder.
        /// </summary>
        private string GetGenerateFilename()
        {
            return "Template/BudgetReport.xls";
        }

        /// <summary>
        /// Gathers the page selections and the session filter fragments into a BudgetQuery and
        /// returns the view models from BudgetService.GetBudgetReport.
        /// </summary>
        private IEnumerable<BudgetVM> LoadData()
        {
            GetValue();

            // When no category is chosen, ClickOnCheckAll(true) is called before Value is read
            // again to build the category list.
            if (mtsddlCategory.Value.Trim() == "")
                mtsddlCategory.ClickOnCheckAll(true);

            string sXQuery = ((EPayrollToken)(Context.Session["EPayrollToken"])).XQuery;
            string sWQuery = ((EPayrollToken)(Context.Session["EPayrollToken"])).WQUERY;
            // The session flag picks an extra SQL fragment. "Y" adds a condition on an empty
            // EMP_NO. "Q" excludes the employees matched by the WQUERY fragment. "N" adds nothing.
            // Any other value is passed into UserQueries unchanged.
            string query = ((EPayrollToken)(Context.Session["EPayrollToken"])).SIsWageHIde;

            if (query == "Y")
                query = " AND EMPLOYEE.EMP_NO = '' ";
            else if (query == "Q")
            {
                query = " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + sWQuery + ") ";
                // WQUERY is already embedded in the sub-select, so it is cleared to keep it out of
                // the concatenation below.
                sWQuery = "";
            }
            else if (query == "N")
                query = "";

            string sCompany = string.Empty;
            // A company filter is added only for a specific company code, not for "" or "ALL";
            // single quotes in the code are doubled inside the literal.
            if (((EPayrollToken)(Context.Session["EPayrollToken"])).SCompanyCode != "" && ((EPayrollToken)(Context.Session["EPayrollToken"])).SCompanyCode != "ALL")
                sCompany = " AND EMPLOYEE.COMPANY_CODE='" + ((EPayrollToken)(Context.Session["EPayrollToken"])).SCompanyCode.Replace("'", "''") + "' ";

            // Both services are built on the DbConn opened here, which is closed after
            // GetBudgetReport returns.
            base.OpenDB();

            var jobTranService = new JobTranServcie(DbConn);
            var service = new BudgetService(DbConn, jobTranService);

            BudgetQuery jobQuery = new BudgetQuery();
            var categories = this.mtsddlCategory.Value.ToString();
            jobQuery.CategoryList = new List<string>();
            // The multi-select value is comma-separated. An empty value yields a list with one
            // empty string.
            jobQuery.CategoryList.AddRange(categories.Split(',').ToList());
            jobQuery.PayCycleList = new List<string>();
            // Undoes the quote format. "E','M" splits on ',' into "E'" and "'M", and trimming
            // quotes gives E and M. An empty sCycle yields a single empty entry.
            jobQuery.PayCycleList.AddRange(sCycle.Split(',').Select(c => c.Trim('\'')).ToList());
            jobQuery.Period = ddlPeriod.SelectedValue.ToString().Trim();
            jobQuery.UserQueries = query + sXQuery + sWQuery + sCompany;
            var budgetVMs = service.GetBudgetReport(jobQuery);            
            base.CloseDB();


            return budgetVMs;
        }

        /// <summary>
        /// Lays out each category's sheet. Column headers go in rows 5 and 6. Column 1 holds the
        /// project name, followed by general then non-general grade columns and five summary
        /// columns. Project rows start at row 7, and a SUM totals row follows the last project.
        /// </summary>
        public void InsertDynamicContent(IEnumerable<BudgetVM> budgets, XlsFile xls)
        {
            int currentRow, currentColumn, startDynamicCell, currentDynamicCell, lastDynamicCell, viewIndex = 1; string formulaBegin = string.Empty, formulaFinish = string.Empty;

            // GroupBy keeps first-appearance order, the same order InsertDynamicSheet uses, so the
            // n-th group lines up with the n-th sheet.
            var categories = budgets.GroupBy(budget => budget.Category);

            foreach (var category in categories)
            {
                currentRow = 7;
                currentColumn = 1;

                startDynamicCell = 5;
                currentDynamicCell = 2;

                //search for general worker & non general worker gradeCodes
                var projectGrade = category.SelectMany(budget => budget.ProjectGrades).Distinct().ToList();
                var genGradeCode = category.SelectMany(budget => budget.GeneralGradeCodes).Distinct().ToList();
                var noGenGradeCode = category.SelectMany(budget => budget.NonGeneralGradeCodes).Distinct().ToList();

                // Runs before ActiveSheet is switched, so it merges A5:A6 on whichever sheet is
                // active at that moment.
                xls.MergeCells(startDynamicCell, 1, startDynamicCell + 1, 1);
                xls.ActiveSheet = viewIndex;

                // Content is written only when the active sheet's name equals the trimmed category
                // key. viewIndex advances only on a match.
                if (xls.SheetName == category.Key.ToString().Trim())
                {
                    if (genGradeCode.Count > 0)
                    {
                        xls.SetCellValue(startDynamicCell, 2, "GENERAL WORKERS");
                        // Spans the label over the general grade columns. For three codes, row 5
                        // is merged from column 2 to column 4.
                        xls.MergeCells(startDynamicCell, 2, startDynamicCell, currentDynamicCell + genGradeCode.Count - 1);

                        foreach (var gradeCodeVal in genGradeCode)
                        {
                            xls.SetCellValue(startDynamicCell + 1, currentDynamicCell, gradeCodeVal.ToString().Trim());
                            currentDynamicCell += 1;
                        }
                    }

                    if (noGenGradeCode.Count > 0)
                    {
                        // Keeps the first non-general column, because currentDynamicCell moves
                        // past it while the codes are written.
                        int allCell = currentDynamicCell;
                        xls.SetCellValue(startDynamicCell, currentDynamicCell, "NON GENERAL WORKERS");
                        xls.MergeCells(startDynamicCell, allCell, startDynamicCell, currentDynamicCell + noGenGradeCode.Count - 1);

                        foreach (var gradeCodeVal in noGenGradeCode)
                        {
                            xls.SetCellValue(startDynamicCell + 1, currentDynamicCell, gradeCodeVal.ToString().Trim());
                            currentDynamicCell += 1;
                        }
                    }

                    // The summary columns follow the grade columns. With three general and two
                    // non-general codes, currentDynamicCell is 7, so ALL lands in column 7 and
                    // TOTAL in column 11. Each header is merged down over rows 5 and 6.
                    xls.SetCellValue(startDynamicCell, currentDynamicCell, "ALL");
                    xls.SetCellValue(startDynamicCell, currentDynamicCell + 1, "M.ALL");
                    xls.SetCellValue(startDynamicCell, currentDynamicCell + 2, "GROSS");
                    xls.SetCellValue(startDynamicCell, currentDynamicCell + 3, "TPT");
                    xls.SetCellValue(startDynamicCell, currentDynamicCell + 4, "TOTAL");

                    xls.MergeCells(startDynamicCell, currentDynamicCell, startDynamicCell + 1, currentDynamicCell);
                    xls.MergeCells(startDynamicCell, currentDynamicCell + 1, startDynamicCell + 1, currentDynamicCell + 1);
                    xls.MergeCells(startDynamicCell, currentDynamicCell + 2, startDynamicCell + 1, currentDynamicCell + 2);
                    xls.MergeCells(startDynamicCell, currentDynamicCell + 3, startDynamicCell + 1, currentDynamicCell + 3);
                    xls.MergeCells(startDynamicCell, currentDynamicCell + 4, startDynamicCell + 1, currentDynamicCell + 4);

                    SetBorderStyle(xls, 5, 6, 1, currentDynamicCell + 4, "Header");

                    foreach (var grade in projectGrade)
                    {
                        // Each project row walks the grade columns again from column 2, in the
                        // same order the headers were written.
                        lastDynamicCell = 2;

                        var project = grade.Project.ToString().Trim();

                        xls.SetCellValue(currentRow, currentColumn, project);

                        for (int k = 0; k < genGradeCode.Count; k++)
                        {
                            // Reads the grade code back from header row 6 and writes the value
                            // whose key matches it. Columns with no matching key stay empty, and
                            // an empty header cell compares as "".
                            var column = xls.GetCellValue(startDynamicCell + 1, lastDynamicCell)?.ToString().Trim() ?? string.Empty;
                            foreach (var generalWorkersGrades in grade.GeneralWorkersGrades)
                            {
                                if (column == generalWorkersGrades.Key.ToString().Trim())
                                    xls.SetCellValue(currentRow, lastDynamicCell, generalWorkersGrades.Value.ToDouble());
                            }

                            lastDynamicCell += 1;
                        }

                        // Non-general columns continue where the general ones ended and are
                        // matched against grade.Grades rather than GeneralWorkersGrades.
                        for (int j = 0; j < noGenGradeCode.Count; j++)
                        {
                            var column = (xls.GetCellValue(startDynamicCell + 1, lastDynamicCell))?.ToString().Trim() ?? string.Empty;
                            foreach (var gradeParam in grade.Grades)
                            {
                                if (column == gradeParam.Key.ToString().Trim())
                                    xls.SetCellValue(currentRow, lastDynamicCell, gradeParam.Value.ToDouble());
                            }

                            lastDynamicCell += 1;
                        }

                        xls.SetCellValue(currentRow, currentDynamicCell, grade.Group_All.ToDoubleNull());
                        xls.SetCellValue(currentRow, currentDynamicCell + 1, grade.M_All.ToDoubleNull());
                        xls.SetCellValue(currentRow, currentDynamicCell + 2, grade.Gross.ToDoubleNull());
                        xls.SetCellValue(currentRow, currentDynamicCell + 3, grade.Tpt.ToDoubleNull());
                        xls.SetCellValue(currentRow, currentDynamicCell + 4, grade.Total.ToDoubleNull());

                        currentRow += 1;
                    }

                    // The totals row is the row after the last project. currentColumn restarts at
                    // 2, so the first formula sits under the first grade column.
                    currentColumn = 2;
                    foreach (var value in genGradeCode)
                    {
                        formulaBegin = FlexCel.Core.TCellAddress.EncodeColumn(currentColumn);
                        // For column 2 and projects in rows 7 to 9, currentRow is 10 and B10
                        // receives =SUM(B7:B9).
                        formulaFinish = "=SUM(" + formulaBegin + "7:" + formulaBegin + (currentRow - 1).ToString() + ")";

                        xls.SetCellValue(currentRow, currentColumn, new FlexCel.Core.TFormula(formulaFinish));
                        currentColumn += 1;
                    }

                    foreach (var value in noGenGradeCode)
                    {
                        formulaBegin = FlexCel.Core.TCellAddress.EncodeColumn(currentColumn);
                        formulaFinish = "=SUM(" + formulaBegin + "7:" + formulaBegin + (currentRow - 1).ToString() + ")";

                        xls.SetCellValue(currentRow, currentColumn, new FlexCel.Core.TFormula(formulaFinish));
                        currentColumn += 1;
                    }

                    // After both loops currentColumn equals currentDynamicCell, so these five
                    // formulas total the ALL to TOTAL columns.
                    xls.SetCellValue((currentRow), (currentColumn), new FlexCel.Core.TFormula("=SUM(" + FlexCel.Core.TCellAddress.EncodeColumn(currentColumn) + "7:" + FlexCel.Core.TCellAddress.EncodeColumn(currentColumn) + (currentRow - 1).ToString() + ")"));
                    xls.SetCellValue((currentRow), (currentColumn + 1), new FlexCel.Core.TFormula("=SUM(" + FlexCel.Core.TCellAddress.EncodeColumn(currentColumn + 1) + "7:" + FlexCel.Core.TCellAddress.EncodeColumn(currentColumn + 1) + (currentRow - 1).ToString() + ")"));
                    xls.SetCellValue((currentRow), (currentColumn + 2), new FlexCel.Core.TFormula("=SUM(" + FlexCel.Core.TCellAddress.EncodeColumn(currentColumn + 2) + "7:" + FlexCel.Core.TCellAddress.EncodeColumn(currentColumn + 2) + (currentRow - 1).ToString() + ")"));
                    xls.SetCellValue((currentRow), (currentColumn + 3), new FlexCel.Core.TFormula("=SUM(" + FlexCel.Core.TCellAddress.EncodeColumn(currentColumn + 3) + "7:" + FlexCel.Core.TCellAddress.EncodeColumn(currentColumn + 3) + (currentRow - 1).ToString() + ")"));
                    xls.SetCellValue((currentRow), (currentColumn + 4), new FlexCel.Core.TFormula("=SUM(" + FlexCel.Core.TCellAddress.EncodeColumn(currentColumn + 4) + "7:" + FlexCel.Core.TCellAddress.EncodeColumn(currentColumn + 4) + (currentRow - 1).ToString() + ")"));

                    // Recalc computes the new SUM formulas so the saved file holds their values.
                    xls.Recalc();

                    // The total-row border starts at column 2, leaving the project-name column
                    // unbordered.
                    SetBorderStyle(xls, currentRow, currentRow, 2, (currentColumn + 4), "GrandTotal");

                    viewIndex += 1;
                }
            }
        }

        /// <summary>
        /// Copies template sheet 1 in front of sheet 2 until there is one sheet per category, then
        /// renames sheets 1 to n with the trimmed category keys. With zero or one category no copy
        /// is made.
        /// </summary>
        public void InsertDynamicSheet(IEnumerable<BudgetVM> budgets, XlsFile xls)
        {
            var categories = budgets.GroupBy(d => d.Category).ToList();
            int index = 1;

            if (categories.Count() > 1)
                xls.InsertAndCopySheets(1, 2, categories.Count() - 1);

            for (int i = 0; i < categories.Count; i++)
            {
                var category = categories[i].Key.ToString().Trim();

                xls.ActiveSheet = index;
                xls.ActiveSheetByName = xls.GetSheetName(xls.ActiveSheet);

                xls.SheetName = category;

                index += 1;
            }
        }

        /// <summary>
        /// For every cell in the rectangle, takes its current format, changes the borders and
        /// points the cell at the format index returned by AddFormat. "Header" draws thin lines on
        /// all four sides. "GrandTotal" draws a thin top and a double bottom. Any other rowType
        /// re-adds the format unchanged.
        /// </summary>
        public void SetBorderStyle(XlsFile xlsFile, int startRow, int endRow, int startCol, int endCol, string rowType)
        {
            for (int row = startRow; row <= endRow; row++)
            {
                for (int col = startCol; col <= endCol; col++)
                {
                    var number = xlsFile.GetCellFormat(row, col);
                    var format = xlsFile.GetFormat(number);

                    if (rowType == "Header")
                    {
                        format.Borders.Left = new TFlxOneBorder(TFlxBorderStyle.Thin, FlexCel.Core.TExcelColor.Automatic);
                        format.Borders.Right = new TFlxOneBorder(TFlxBorderStyle.Thin, FlexCel.Core.TExcelColor.Automatic);
                        format.Borders.Top = new TFlxOneBorder(TFlxBorderStyle.Thin, FlexCel.Core.TExcelColor.Automatic);
                        format.Borders.Bottom = new TFlxOneBorder(TFlxBorderStyle.Thin, FlexCel.Core.TExcelColor.Automatic);
                    }
                    else if (rowType == "GrandTotal")
                    {
                        format.Borders.Top = new TFlxOneBorder(TFlxBorderStyle.Thin, FlexCel.Core.TExcelColor.Automatic);
                        format.Borders.Bottom = new TFlxOneBorder(TFlxBorderStyle.Double, FlexCel.Core.TExcelColor.Automatic);
                    }

                    xlsFile.SetCellFormat(row, col, xlsFile.AddFormat(format));
                }
            }
        }

        /// <summary>
        /// Opens the template, builds the sheets and content from LoadData, fills the placeholders
        /// and returns the workbook. It returns null after showing a message when the template path
        /// is empty, no data is returned or an exception is thrown.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                var xls = new XlsFile(true);

                var filename = GetGenerateFilename();

                if (!string.IsNullOrEmpty(filename))
                {
                    xls.Open(MapPath(filename));

                    using (var fr = new FlexCelReport())
                    {
                        var query = LoadData();

                        // The sheets are copied before fr.Run, so every copy still carries the
                        // template tags that Run then fills.
                        InsertDynamicSheet(query, xls);
                        InsertDynamicContent(query, xls);

                        if (query != null)
                        {
                            fr.SetValue("COMPANYNAME", this.GetCompanyName());
                            // Date parts and time come from the server clock at the moment of
                            // export.
                            fr.SetValue("DAYS", DateTime.Now.Day.ToString());
                            fr.SetValue("MONTHS", DateTime.Now.Month.ToString());
                            fr.SetValue("YEARS", DateTime.Now.Year.ToString());
                            fr.SetValue("TIME", DateTime.Now.ToLongTimeString());
                            fr.SetValue("PERIOD", this.ddlPeriod.SelectedValue.ToString().Trim());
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
                // An out-of-memory failure is recognised by its message text, which gets a
                // shorter-range hint; every other error shows its own message.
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
        /// Builds the report and sends it as an attachment named BudgetReport.xls, or shows "Data
        /// not found." when CreateReport returns null.
        /// </summary>
        private void ExportReport()
        {
            if (mtsddlCategory.Value.Trim() == string.Empty)
                mtsddlCategory.ClickOnCheckAll(false);

            var xls = CreateReport();

            if (xls != null)
            {
                // The workbook is saved to memory first so Content-Length can be sent before the
                // bytes.
                using (var stream = new MemoryStream())
                {
                    xls.Save(stream);
                    stream.Position = 0;

                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=BudgetReport.xls");
                    Response.AddHeader("Content-Length", stream.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(stream.ToArray());
                    // Sends back the posted TokenValue hidden-field value in a cookie named
                    // fileDownloadToken along with the file.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    // Response.End ends the request by throwing ThreadAbortException, and the
                    // using block disposes the stream as that exception unwinds.
                    Response.End();
                }
            }
            else
                MsgBoxPayroll(Page, MessageIcon.Info, "Data not found.", false, null);
        }

        protected void btnExportExcel_Click(object sender, EventArgs e)
        {
            ExportReport();
        }
    }
}
