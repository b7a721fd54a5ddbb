/*
 * Builds a monthly wages Excel workbook from a template and sends it to the browser as a download.
 * On first load the page fills the period list and the category and section multi-selects, and
 * ticks the session's pay cycle; the export button then runs ExportReport, which calls
 * CreateReport. CreateReport opens the template, gets rows from LoadData, makes one sheet per
 * SectionCategory with InsertDynamicSheet, and writes employee, subtotal and grand total rows with
 * InsertDynamicContent. It then lets FlexCelReport fill the header tags. Filters come from the
 * page controls plus SQL fragments held in the session's EPayrollToken, and each database read is
 * wrapped in OpenDB and CloseDB on the shared DbConn.
 */
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;
using Lorrerex.eSolution.ePayroll.DormeLio.Service;
using Lorrerex.eSolution.ePayroll.DormeLio.ViewModel;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.TALRENIX
{
    public partial class MonthlyWagesReport : EPayrollBasePage
    {
        /// <summary>
        /// Adapters that load into DbConn.dbDataSet: the period table for the dropdown and the
        /// company profile for the report header.
        /// </summary>
        PeriodAdapter adpPeriod = new PeriodAdapter();
        CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        /// <summary>
        /// Fetched on every Page_Load, because BindCategory and BindSection pass it to the code
        /// service.
        /// </summary>
        Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken;
        CodeBALClient CodeBAL;
        protected String sPeriod = String.Empty;
        /// <summary>
        /// Built by GetValue as a quoted, comma-joined cycle list, then split back into
        /// PayCycleList by LoadData. It starts empty for each page instance, so one export does not
        /// see another's cycles.
        /// </summary>
        protected String sCycle = String.Empty;
        protected String sUserId = String.Empty;
        Lorrerex.eSolution.ePayroll.BO.Period period;
        Lorrerex.eSolution.ePayroll.BO.Query query;
        protected void Page_Load(object sender, EventArgs e)
        {
            // The token and user id are read on postbacks too, because the export click needs them
            // after the first load.
            accesstoken = GetAccessToken();

            sUserId = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            // Controls are bound only on the first request, so on postback the user's selections
            // kept by view state are not overwritten.
            if (!Page.IsPostBack)
            {
                // The login token's period becomes the default selection in ddlPeriod.
                string sPeriod = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                BindCategory();
                BindSection();
                BindDDLPeriod(ddlPeriod, sPeriod);
                CheckBoxList_AutoSelect();
            }
        }
        /// <summary>
        /// Loads every PERIOD value from the period table into the list, then selects sPeriod.
        /// Items get only a Value, and ASP.NET shows that value as the item text.
        /// </summary>
        protected void BindDDLPeriod(DropDownList ddl, String sPeriod)
        {
            OpenDB();

            bool b = adpPeriod.OpenTablePeriodProfile(ref DbConn, false, "Period", 0);
            // When the adapter reports failure the list is left unfilled and the method returns
            // before CloseDB.
            if (b == false) return;

            foreach (DataRow dr in DbConn.dbDataSet.Tables["Period"].Rows)
            {
                ListItem li = new ListItem();
                li.Value = dr["PERIOD"].ToString().Trim();
                ddl.Items.Add(li);

            }
            DbConn.dbDataSet.Tables["Period"].Dispose();
            ddl.SelectedValue = sPeriod;

            CloseDB();
        }
        /// <summary>
        /// Fills the category multi-select with active codes of category "CAT", sorted by their
        /// Desc column, showing Desc and submitting Code. ClickOnCheckAll(false) runs before
        /// binding, so nothing starts selected.
        /// </summary>
        private void BindCategory()
        {
            CodeBAL = new CodeBALClient();

            Lorrerex.eSolution.ePayroll.BO.Code code = new Lorrerex.eSolution.ePayroll.BO.Code();
            code.IsActive = -1;
            code.Category.Code = "CAT";
            mtsddlCategory.TextFieldName = "Desc";
            mtsddlCategory.ValueFieldName = "Code";
            mtsddlCategory.ClickOnCheckAll(false);
            DataView dv = new DataView(CodeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
            dv.Sort = "DESC";
            mtsddlCategory.DataBind(dv.ToTable());
        }

        /// <summary>
        /// Same as BindCategory, but for codes of category "SEC" bound to the section multi-select.
        /// </summary>
        private void BindSection()
        {
            CodeBAL = new CodeBALClient();

            Lorrerex.eSolution.ePayroll.BO.Code code = new Lorrerex.eSolution.ePayroll.BO.Code();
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
        /// Ticks any item in either cycle list whose value equals the login token's cycle, so the
        /// session cycle is preselected. Items with other values keep their current state.
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            string strcycle = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Value == strcycle)
                    ckbCycle1.Items[i].Selected = true;
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Value == strcycle)
                    ckbCycle2.Items[i].Selected = true;
            }
        }

        /// <summary>
        /// Appends each ticked value from both cycle lists as value + "','". For example, E and 1
        /// ticked give "E','1','".
        /// </summary>
        protected void GetValue()
        {
            string value = "";
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {

                if (ckbCycle1.Items[i].Selected)
                {
                    value = ckbCycle1.Items[i].Value.ToString() + "','";
                    sCycle += value;
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {

                if (ckbCycle2.Items[i].Selected)
                {
                    value = ckbCycle2.Items[i].Value.ToString() + "','";
                    sCycle += value;
                }
            }
            // Cuts the trailing "','" (three characters), so "E','1','" becomes "E','1". When
            // nothing is ticked sCycle stays empty and LoadData ends up with a single empty cycle
            // entry.
            if (sCycle.Length > 3)
                sCycle = sCycle.Substring(0, sCycle.Length - 3);
            // Full month overrides any ticked boxes. After LoadData's split and quote trimming
            // this becomes the nine cycles E, M, S, B and 1 to 5.
            if (ckbFullMonth.Checked == true)
                sCycle = "E','M','S','B','1','2','3','4','5";

        }

        /// <summary>
        /// Returns the COMPANY value from the first row of the company profile table, trimmed, for
        /// the COMPANYNAME tag. If the adapter reports failure it returns an empty string.
        /// </summary>
        protected string GetCompanyName()
        {
            OpenDB();
            string compName = String.Empty;

            bool b = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (b == false) return "";

            DataRow dr = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];

            compName = dr["COMPANY"].ToString().Trim();

            CloseDB();
            return compName;
        }

        /// <summary>
        /// A path relative to the page, resolved with MapPath in CreateReport.
        /// </summary>
        private string GetGenerateFilename()
        {
            return "Template/MonthlyWagesReport.xls";
        }

        /// <summary>
        /// Gathers filters from the page and the session into a MonthlyWagesQuery and returns the
        /// service's rows. GetValue must run first, since PayCycleList is built from sCycle.
        /// </summary>
        private IEnumerable<MonthlyWagesVM> LoadData()
        {
            // Get Value from View & User Control
            GetValue();

            // An empty selection is turned into select-all before Value is read further down, so
            // no filter at all means every category and every section.
            if (mtsddlCategory.Value.Trim() == "")
                mtsddlCategory.ClickOnCheckAll(true);

            if (mtsddlSection.Value.Trim() == "")
                mtsddlSection.ClickOnCheckAll(true);

            //filter by employee team
            string wquery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            string wquery2 = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            string SisWageHIde = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            // The session's wage-hide flag picks an extra SQL fragment for Y, Q or N; any other
            // value is passed through unchanged into UserQueries.
            if (SisWageHIde == "Y")
                SisWageHIde = " AND EMPLOYEE.EMP_NO = '' ";
            else if (SisWageHIde == "Q")
            {
                // Q turns the team filter WQUERY into a NOT IN subquery and then clears wquery2,
                // so that filter is applied only through the subquery and not again as a plain
                // condition.
                SisWageHIde = " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + wquery2 + ") ";
                wquery2 = "";
            }
            else if (SisWageHIde == "N")
                SisWageHIde = "";

            //filter by assigned company
            string wqueryCompany = String.Empty;
            // A blank or "ALL" company code adds no company filter; any other code limits
            // EMPLOYEE.COMPANY_CODE to it.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                wqueryCompany = " AND EMPLOYEE.COMPANY_CODE='" + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode + "' ";

            OpenDB();
            // Both services share the open DbConn, so they must be created after OpenDB and used
            // before CloseDB.
            JobTranServcie jobTranService = new JobTranServcie(DbConn);
            MonthlyWagesService monthlyWagesService =   new MonthlyWagesService(DbConn, jobTranService);

            MonthlyWagesQuery query = new MonthlyWagesQuery();
            string sCategory = this.mtsddlCategory.Value.ToString();
            query.CategoryList = new List<string>();
            query.CategoryList.AddRange(sCategory.Split(',').ToList());
            string sSection = this.mtsddlSection.Value.ToString();
            query.SectionList = new List<string>();
            query.SectionList.AddRange(sSection.Split(',').ToList());
            query.PayCycleList = new List<string>();
            // Splitting "E','1" on commas gives "E'" and "'1"; trimming single quotes leaves "E"
            // and "1".
            query.PayCycleList.AddRange(this.sCycle.Split(',').Select(c => c.Trim('\'')).ToList());
            query.Period = this.ddlPeriod.SelectedValue.ToString().Trim();
            // The fragments are joined in a fixed order with no separator, so each one carries its
            // own leading AND.
            query.UserQueries = SisWageHIde + wquery + wquery2 + wqueryCompany;


            List<MonthlyWagesVM> monthlyWages = monthlyWagesService.GetMonthlyWagesReport(query);
            CloseDB();

            return monthlyWages;
        }

        /// <summary>
        /// Writes each SectionCategory group onto the sheet at index RowH, which starts at 1 and
        /// goes up by one per group. This matches the order in which InsertDynamicSheet renamed the
        /// sheets, and a group is written only when the sheet name equals its key. Each employee
        /// takes a three-row text block (A, B, C), while its projects take two rows each from RowD.
        /// A subtotal row RowF follows each employee, and a single grand total row RowG follows the
        /// last employee.
        /// </summary>
        public void InsertDynamicContent(IEnumerable<MonthlyWagesVM> monthlyWages, XlsFile xls)
        {
            //Declare the position to loop for each sheet
            int RowA, RowB, RowC, RowD, RowE, RowF, RowG = 0, RowH = 1;
            int no = 1;

            var groupSheet = monthlyWages.GroupBy(wages => wages.SectionCategory);
            //For All get sheet
            foreach (var item in groupSheet)
            {
                // Every sheet starts its first employee at row 6 and restarts numbering at 1.
                RowA = 6; RowB = 7; RowC = 8;
                RowD = 6; RowE = 7; RowG = 0;
                no = 1;
                var name = item.Key.ToString().Trim();
                //Reloop distinct object from grouping
                var empList = item.SelectMany(wages => wages.Details).Distinct().ToList();
                var projectList = item.Select(wages => wages.GrandTotals).Distinct().ToList();


                xls.ActiveSheet = RowH;
                // A group whose sheet name does not match is skipped, but RowH still moves on,
                // which keeps the later groups paired with their sheets.
                if (xls.SheetName == name)
                {
                    foreach (MonthlyWagesDetail emp in empList)
                    {
                        xls.SetCellValue(RowA, 1, no);

                        xls.SetCellValue(RowA, 2, emp.EmpName.ToString().Trim());
                        xls.SetCellValue(RowB, 2, "Doj: " + emp.HiredDate.ToString().Trim());

                        // The resigned line goes to the third text row only when the date text is
                        // non-empty.
                        if (!string.IsNullOrEmpty(emp.ResignedDate.ToString().Trim()))
                            xls.SetCellValue(RowC, 2, "Resigned on " + emp.ResignedDate.ToString().Trim());

                        xls.SetCellValue(RowA, 3, emp.Designation.ToString().Trim());

                        var projects = emp.Projects.ToList();
                        foreach (MonthlyWagesProject project in projects)
                        {
                            xls.SetCellValue(RowD, 4, project.Project.ToString().Trim());

                            xls.SetCellValue(RowD, 5, project.New_Basic.ToDouble());
                            xls.SetCellValue(RowE, 5, project.New_DailyRate.ToDouble());

                            xls.SetCellValue(RowD, 6, project.Old_Basic.ToDouble());
                            xls.SetCellValue(RowE, 6, project.Old_DailyRate.ToDouble());

                            xls.SetCellValue(RowD, 7, project.OTC.ToDouble());
                            xls.SetCellValue(RowD, 8, project.OT15C_Rate.ToDouble());
                            xls.SetCellValue(RowE, 8, project.OT15C_Hr.ToDouble());
                            xls.SetCellValue(RowD, 9, project.OT2_0C.ToDouble());

                            xls.SetCellValue(RowD, 10, project.OTL.ToDouble());
                            xls.SetCellValue(RowD, 11, project.OT15L_Rate.ToDouble());
                            xls.SetCellValue(RowE, 11, project.OT15L_Hr.ToDouble());
                            xls.SetCellValue(RowD, 12, project.OT2_0L.ToDouble());

                            xls.SetCellValue(RowD, 13, project.Group_All.ToDouble());
                            xls.SetCellValue(RowD, 14, project.Incentive.ToDouble());
                            xls.SetCellValue(RowD, 15, project.OTH1.ToDouble());
                            xls.SetCellValue(RowD, 16, project.OTH2.ToDouble());
                            xls.SetCellValue(RowD, 17, project.M_All.ToDouble());
                            xls.SetCellValue(RowD, 18, project.Gross.ToDouble());
                            xls.SetCellValue(RowD, 19, project.DDT_OTH.ToDouble());
                            xls.SetCellValue(RowD, 20, project.DDT_ADV.ToDouble());
                            xls.SetCellValue(RowD, 21, project.Tpt.ToDouble());
                            xls.SetCellValue(RowD, 22, project.Sav.ToDouble());

                            // Rows move down by two between projects but not after the last one,
                            // so RowE ends on the last project's second row. For example, two
                            // projects on rows 6/7 and 8/9 leave RowE at 9 and RowF at 10.
                            if (!(project == projects.Last()))
                            {
                                RowD = RowD + 2;
                                RowE = RowE + 2;
                            }
                        }
                        // With one project RowE is 7, so the subtotal goes to row 8; the next
                        // employee then starts at RowF + 1.
                        RowF = RowE + 1;

                        //Net Salary
                        xls.SetCellValue(RowA, 23, emp.NetSalary.ToDouble());

                        //Bank Acc No
                        xls.SetCellValue(RowB, 23, emp.bankAccNo.ToString().Trim());

                        //Load Subtotal
                        xls.SetCellValue(RowF, 5, emp.EmpTotal.New_Basic.ToDouble());
                        xls.SetCellValue(RowF, 6, emp.EmpTotal.Old_Basic.ToDouble());
                        xls.SetCellValue(RowF, 7, emp.EmpTotal.OTC.ToDouble());
                        xls.SetCellValue(RowF, 8, emp.EmpTotal.OT15C_Amt.ToDouble());
                        xls.SetCellValue(RowF, 9, emp.EmpTotal.OT2_0C.ToDouble());

                        xls.SetCellValue(RowF, 10, emp.EmpTotal.OTL.ToDouble());
                        xls.SetCellValue(RowF, 11, emp.EmpTotal.OT15L_Amt.ToDouble());
                        xls.SetCellValue(RowF, 12, emp.EmpTotal.OT2_0L.ToDouble());

                        xls.SetCellValue(RowF, 13, emp.EmpTotal.Group_All.ToDouble());
                        xls.SetCellValue(RowF, 14, emp.EmpTotal.Incentive.ToDouble());
                        xls.SetCellValue(RowF, 15, emp.EmpTotal.OTH1.ToDouble());
                        xls.SetCellValue(RowF, 16, emp.EmpTotal.OTH2.ToDouble());
                        xls.SetCellValue(RowF, 17, emp.EmpTotal.M_All.ToDouble());
                        xls.SetCellValue(RowF, 18, emp.EmpTotal.Gross.ToDouble());
                        xls.SetCellValue(RowF, 19, emp.EmpTotal.DDT_OTH.ToDouble());
                        xls.SetCellValue(RowF, 20, emp.EmpTotal.DDT_ADV.ToDouble());
                        xls.SetCellValue(RowF, 21, emp.EmpTotal.Tpt.ToDouble());
                        xls.SetCellValue(RowF, 22, emp.EmpTotal.Sav.ToDouble());

                        //Set Net Salary
                        xls.SetCellValue(RowF, 23, emp.NetSalary.ToDouble());

                        SetRowStyle(xls, RowF, RowF, 1, 23);
                        SetBorderStyle(xls, RowF, RowF, 1, 23, "subtotal");

                        // With RowF = 10 the next employee uses rows 11, 12 and 13 for text, and
                        // starts its projects at rows 11/12.
                        RowA = RowF + 1;
                        RowB = RowF + 2;
                        RowC = RowF + 3;
                        RowD = RowF + 1;
                        RowE = RowF + 2;

                        // Only the last employee sets RowG, so the grand total sits on the row
                        // just after the final subtotal.
                        if ((emp) == empList.Last())
                            RowG = RowF + 1;
                        no++;
                    }


                    //Grand Total
                    foreach (MonthlyWagesProject grandTotal in projectList)
                    {
                        xls.SetCellValue(RowG, 5, grandTotal.New_Basic.ToDouble());
                        xls.SetCellValue(RowG, 6, grandTotal.Old_Basic.ToDouble());
                        xls.SetCellValue(RowG, 7, grandTotal.OTC.ToDouble());
                        xls.SetCellValue(RowG, 8, grandTotal.OT15C_Amt.ToDouble());
                        xls.SetCellValue(RowG, 9, grandTotal.OT2_0C.ToDouble());

                        xls.SetCellValue(RowG, 10, grandTotal.OTL.ToDouble());
                        xls.SetCellValue(RowG, 11, grandTotal.OT15L_Amt.ToDouble());
                        xls.SetCellValue(RowG, 12, grandTotal.OT2_0L.ToDouble());

                        xls.SetCellValue(RowG, 13, grandTotal.Group_All.ToDouble());
                        xls.SetCellValue(RowG, 14, grandTotal.Incentive.ToDouble());
                        xls.SetCellValue(RowG, 15, grandTotal.OTH1.ToDouble());
                        xls.SetCellValue(RowG, 16, grandTotal.OTH2.ToDouble());
                        xls.SetCellValue(RowG, 17, grandTotal.M_All.ToDouble());
                        xls.SetCellValue(RowG, 18, grandTotal.Gross.ToDouble());
                        xls.SetCellValue(RowG, 19, grandTotal.DDT_OTH.ToDouble());
                        xls.SetCellValue(RowG, 20, grandTotal.DDT_ADV.ToDouble());
                        xls.SetCellValue(RowG, 21, grandTotal.Tpt.ToDouble());
                        xls.SetCellValue(RowG, 22, grandTotal.Sav.ToDouble());

                        //Set Total Net Salary
                        xls.SetCellValue(RowG, 23, grandTotal.NetSalary.ToDouble());
                    }

                    SetBorderStyle(xls, RowG, RowG, 1, 23, "grandtotal");

                }
                RowH++;
            }
        }

        /// <summary>
        /// Makes one sheet per SectionCategory group in the template. Sheet 1 is copied Count - 1
        /// times before sheet 2, and then sheets 1 to Count get the group keys as names, in
        /// first-appearance order. For example, three groups give two copies, and sheets 1, 2 and 3
        /// are renamed. With no groups nothing is copied or renamed.
        /// </summary>
        public void InsertDynamicSheet(IEnumerable<MonthlyWagesVM> monthlyWages, XlsFile xls)
        {
            //Check How Many Total Heading
            List<IGrouping<string, MonthlyWagesVM>> lstGroup = monthlyWages.GroupBy(d => d.SectionCategory).ToList();

            int SheetNo = 1;

            if (lstGroup.Count > 1)
                xls.InsertAndCopySheets(1, 2, lstGroup.Count - 1);

            for (int x = 0; x < lstGroup.Count; x++)
            {
                var name = lstGroup[x].Key.ToString().Trim();
                xls.ActiveSheet = SheetNo;
                xls.ActiveSheetByName = xls.GetSheetName(xls.ActiveSheet);
                xls.SheetName = name;

                SheetNo++;
            }
        }

        /// <summary>
        /// For each cell in the range it reads the cell's current format, then sets the borders.
        /// "subtotal" gets thin top and bottom borders, and "grandtotal" gets a thin top and a
        /// double bottom. Any other rowType writes the format back unchanged. The changed format is
        /// added to the workbook and its index is set on the cell, so fonts, number formats and
        /// other settings are kept.
        /// </summary>
        public void SetBorderStyle(XlsFile xlsFile, int startRow, int endRow, int startCol, int endCol, string rowType)
        {
            for (int RowNo = startRow; RowNo <= endRow; RowNo++)
            {
                for (int ColNo = startCol; ColNo <= endCol; ColNo++)
                {
                    int fmtCell = xlsFile.GetCellFormat(RowNo, ColNo);
                    TFlxFormat fmt = xlsFile.GetFormat(fmtCell);

                    if (rowType == "subtotal")
                    {
                        fmt.Borders.Top = new TFlxOneBorder(TFlxBorderStyle.Thin, TExcelColor.Automatic);
                        fmt.Borders.Bottom = new TFlxOneBorder(TFlxBorderStyle.Thin, TExcelColor.Automatic);
                    }
                    else if (rowType == "grandtotal")
                    {
                        fmt.Borders.Top = new TFlxOneBorder(TFlxBorderStyle.Thin, TExcelColor.Automatic);
                        fmt.Borders.Bottom = new TFlxOneBorder(TFlxBorderStyle.Double, TExcelColor.Automatic);
                    }

                    xlsFile.SetCellFormat(RowNo, ColNo, xlsFile.AddFormat(fmt));
                }
            }
        }

        /// <summary>
        /// Gives each cell in the range a solid grey fill on top of its existing format, in the
        /// same read, change and add way as SetBorderStyle.
        /// </summary>
        public void SetRowStyle(XlsFile xlsFile, int startRow, int endRow, int startCol, int endCol)
        {
            for (int RowNo = startRow; RowNo <= endRow; RowNo++)
            {
                for (int ColNo = startCol; ColNo <= endCol; ColNo++)
                {
                    int fmtCell = xlsFile.GetCellFormat(RowNo, ColNo);
                    TFlxFormat fmt = xlsFile.GetFormat(fmtCell);
                    fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
                    fmt.FillPattern.FgColor = Color.FromArgb(173, 173, 173);

                    xlsFile.SetCellFormat(RowNo, ColNo, xlsFile.AddFormat(fmt));
                }
            }
        }

        /// <summary>
        /// Returns the filled workbook or null. The order matters: the template is opened, then
        /// sheets are copied and renamed, then the data is written, and only after that does fr.Run
        /// replace the header tags. Every error path shows a prompt and returns null.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string strFileName = GetGenerateFilename();
                if (!string.IsNullOrEmpty(strFileName))
                {
                    xls.Open(MapPath(strFileName));
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        IEnumerable<MonthlyWagesVM> monthlyWages = LoadData();

                        InsertDynamicSheet(monthlyWages, xls);

                        InsertDynamicContent(monthlyWages, xls);

                        // The header tags COMPANYNAME, DAYS, MONTHS, YEARS, TIME, PERIOD and
                        // USERID are filled from the server's current time, the chosen period and
                        // the session user id.
                        if (monthlyWages != null)
                        {
                            fr.SetValue("COMPANYNAME", GetCompanyName());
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
                            Lorrerex.WebUtil.MsgBox.MsgPrompt(this, "No data generated.");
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
                // An out-of-memory failure is found by looking for that text in the exception
                // message. It forces a garbage collection and asks the user to narrow the range,
                // while other errors show the message itself.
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
        /// Runs CreateReport and, when a workbook comes back, saves it to memory and writes it as
        /// an .xls attachment together with a fileDownloadToken cookie holding the hidden
        /// TokenValue. A null result shows "Data not found."
        /// </summary>
        private void ExportReport()
        {
            // This is before LoadData, which turns an empty selection into select-all.
            if (mtsddlCategory.Value.Trim() == String.Empty)
                mtsddlCategory.ClickOnCheckAll(false);

            if (mtsddlSection.Value.Trim() == String.Empty)
                mtsddlSection.ClickOnCheckAll(false);

            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    xls.Save(stream);
                    // The stream is rewound after Save, and its length sets Content-Length before
                    // the bytes are written.
                    stream.Position = 0;
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + "MonthlyWagesReport" + ".xls");
                    Response.AddHeader("Content-Length", stream.Length.ToString());
                    Response.ContentEncoding = Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(stream.ToArray());
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    // Response.End stops the request once the file is flushed, so the page does
                    // not render its own markup after the download.
                    Response.End();
                }
            }
            else
            {
                MsgBoxPayroll(Page, MessageIcon.Info, "Data not found.");
            }
        }
        /// <summary>
        /// The only export trigger on the page.
        /// </summary>
        protected void btnExportExcel_Click(object sender, EventArgs e)
        {
            ExportReport();
        }
    }
}
