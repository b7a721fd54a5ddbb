/*
 * Builds a downloadable Excel workbook that lists workers per category and marks the certificate
 * codes each one holds, for the period and categories chosen on the page. On the first load the
 * page fills the period list, the category multi-select and the cycle check boxes from session
 * login data. The export button runs ExportReport, which calls CreateReport. CreateReport opens
 * the template, fetches rows through LoadData, copies one sheet per category with
 * InsertDynamicSheet and fills it with InsertDynamicContent. FlexCelReport then fills the named
 * values before the file is streamed back. Each database step opens and closes the base page's
 * shared DbConn.
 */
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;
using Lorrerex.eSolution.ePayroll.DormeLio.Repository;
using Lorrerex.eSolution.ePayroll.DormeLio.Service;
using Lorrerex.eSolution.ePayroll.DormeLio.ViewModel;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.TALRENIX
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class CertifiedWorkerReport : EPayrollBasePage
    {
        #region Field Declaration
        /// <summary>
        /// Read from the base page on every request in Page_Load; DropdownListDataBind passes it to
        /// the code service when loading categories.
        /// </summary>
        private AccessToken accesstoken = null;
        private Period period = null;
        private Query query = null;
        CodeBALClient CodeBAL = null;

        private PeriodAdapter adpPeriod = new PeriodAdapter();
        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        protected string sPeriod = string.Empty;
        /// <summary>
        /// GetValue fills this with the ticked cycle values joined by ',' and leaves off the
        /// outermost quotes.
        /// </summary>
        protected string sCycle = string.Empty;
        protected string sUserId = string.Empty;
        #endregion

        /// <summary>
        /// Both session tokens are read on every request, so EPayrollToken and LoginToken must be
        /// in session. Controls are bound only on the first request, so postbacks keep the user's
        /// selections.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = base.GetAccessToken();
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            if (!Page.IsPostBack)
            {
                string period = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                DropdownListDataBind();
                BindDDLPeriod(ddlPeriod, period);
                CheckBoxList_AutoSelect();
            }
        }

        /// <summary>
        /// OpenTablePeriodProfile loads the rows into the Period table of DbConn.dbDataSet. One
        /// item is added per PERIOD row with only Value set, which a ListItem also shows as its
        /// text, and then the given period is selected.
        /// </summary>
        protected void BindDDLPeriod(DropDownList ddl, string sPeriod)
        {
            this.OpenDB();

            bool bRet = adpPeriod.OpenTablePeriodProfile(ref DbConn, false, "Period", 0);
            if (!bRet) return;

            foreach (DataRow o in DbConn.dbDataSet.Tables["Period"].Rows)
            {
                ListItem li = new ListItem();
                li.Value = o["PERIOD"].ToString().Trim();
                ddl.Items.Add(li);
            }

            DbConn.dbDataSet.Tables["Period"].Dispose();

            ddl.SelectedValue = sPeriod;

            this.CloseDB();
        }

        /// <summary>
        /// Loads codes of category CAT into the category multi-select, with IsActive set to -1 in
        /// the filter passed to the service. Desc is the shown text and Code is the value, and
        /// ClickOnCheckAll(false) is called before binding.
        /// </summary>
        private void DropdownListDataBind()
        {
            CodeBAL = new CodeBALClient();
            Code regCat = new Code();
            regCat.IsActive = -1;
            regCat.Category.Code = "CAT";
            mtsddlCategory.TextFieldName = "Desc";
            mtsddlCategory.ValueFieldName = "Code";
            mtsddlCategory.ClickOnCheckAll(false);
            DataView dv = new DataView(CodeBAL.LoadCodeandDescriptionbyCategoryandIsActive(regCat, accesstoken).Tables[0]);
            // The sort string is read as a column name, so rows are ordered by that column
            // ascending.
            dv.Sort = "DESC";
            mtsddlCategory.DataBind(dv.ToTable());
        }

        /// <summary>
        /// Ticks each item in either cycle list whose value equals the login cycle. Items that do
        /// not match are left as they are.
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            string cycleCase = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();

            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Value == cycleCase) ckbCycle1.Items[i].Selected = true;
            }

            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Value == cycleCase) ckbCycle2.Items[i].Selected = true;
            }
        }

        /// <summary>
        /// Appends each ticked cycle from both lists, followed by ',', to sCycle. Ticking 1 and 3
        /// gives 1','3',' which is trimmed to 1','3, and wrapped in outer quotes this reads as a
        /// quoted list.
        /// </summary>
        protected void GetValue()
        {
            string cycle = "";
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    cycle = ckbCycle1.Items[i].Value.ToString() + "','" ;
                    sCycle += cycle;
                }

            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    cycle = ckbCycle2.Items[i].Value.ToString() + "','";
                    sCycle += cycle;
                }
            }

            // Drops the trailing ',' separator; with nothing ticked, sCycle stays empty.
            if (sCycle.Length > 3)
                sCycle = sCycle.Substring(0, sCycle.Length - 3);

            // Full month replaces whatever was ticked with the fixed list of all cycle codes.
            if (ckbFullMonth.Checked)
                sCycle = "E','M','S','B','1','2','3','4','5";
        }

        /// <summary>
        /// Returns the COMPANY column of the first row of the company table, or an empty string
        /// when the table cannot be opened.
        /// </summary>
        protected string GetCompanyName()
        {
            this.OpenDB();

            string CompanyName = string.Empty;
            bool brt = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!brt) return "";

            DataRow o = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];

            CompanyName = o["COMPANY"].ToString().Trim();

            this.CloseDB();

            return CompanyName;
        }
        
        /// <summary>
        /// The path is relative to this page; CreateReport resolves it with MapPath.
        /// </summary>
        private string GetGenerateFilename()
        {
            return "Template/CertifiedWorkerReport.xls";
        }

        /// <summary>
        /// Builds the filter text from EPayrollToken session values, opens DbConn and asks
        /// CertifiedWorkerService for rows of the selected period and categories. Both
        /// InsertDynamicSheet and InsertDynamicContent group the returned sequence again.
        /// </summary>
        private IEnumerable<CertifiedWorkerVM> LoadData()
        {
            // With no category chosen, ClickOnCheckAll(true) is called before Value is read below.
            if (mtsddlCategory.Value.Trim() == "") mtsddlCategory.ClickOnCheckAll(true);

            string xQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            string wQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            string sIsWageHIde = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;

            // SIsWageHIde picks an extra employee condition. Y requires an empty EMP_NO, Q
            // excludes employees matched by the wQuery condition, and N adds nothing.
            if (sIsWageHIde == "Y")
                sIsWageHIde = " AND EMPLOYEE.EMP_NO = '' ";

            else if (sIsWageHIde == "Q")
            {
                sIsWageHIde = " AND EMPLOYEE.EMP_NO NOT IN " +
                                                       "(SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' "
                                                       + wQuery + ") ";
                // wQuery already sits inside the Q sub-select, so it is cleared to keep it out of
                // the outer condition.
                wQuery = "";
            }

            else if (sIsWageHIde == "N")
                sIsWageHIde = "";

            string userQueryCompCode = string.Empty;
            // A company code other than empty or ALL limits employees to that company, with single
            // quotes doubled inside the literal.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                userQueryCompCode = " AND EMPLOYEE.COMPANY_CODE='" + (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode ?? string.Empty).Replace("'", "''") + "' ";

            this.OpenDB();
            var repo = new CertifiedWorkerRepo(DbConn);
            var service = new CertifiedWorkerService(repo);

            var query = new CertifiedWorkerQuery();
            string categoryList = mtsddlCategory.Value.ToString();
            query.CategoryList = new List<string>();
            // Value is a comma-separated list; for example, A,B gives the entries A and B.
            query.CategoryList.AddRange(categoryList.Split(',').ToList());
            query.Period = ddlPeriod.SelectedValue.ToString().Trim();
            // The parts are joined in this order with no separator; the wage and company
            // conditions each begin with AND.
            query.UserQueries = sIsWageHIde + xQuery + wQuery + userQueryCompCode;

            var output = service.GetCertifiedWorkers(query);

            this.CloseDB();
            return output;
        }

        /// <summary>
        /// Fills each category sheet. Certificate codes go across row 6 from column 8, then one row
        /// per worker from row 7 holds a running number, six detail columns and a 1 under each
        /// certificate held.
        /// </summary>
        public void InsertDynamicContent(IEnumerable<CertifiedWorkerVM> certifiedWorkers, XlsFile xls)
        {
            int row;
            int colHeader;
            int colDetail;
            int sheetCounter = 1;

            // GroupBy keeps the order in which categories first appear, the same order
            // InsertDynamicSheet used to name sheets, so sheetCounter points at the sheet made for
            // this group.
            var distinctCate = certifiedWorkers.GroupBy(worker => worker.CategoryCode);

            foreach (var group in distinctCate)
            {
                row = 6;
                colHeader = 8;

                string category = group.Key.ToString().Trim();
                List<string> certNoList = group.SelectMany(worker => worker.CertCodeList).Distinct().ToList();
                List<CertifiedWorkerDetail> certifiedWorkerList = group.SelectMany(worker => worker.CertifiedWorkers).Distinct().ToList();

                xls.ActiveSheet = sheetCounter;
                // Only a sheet already named after this category is filled; otherwise the sheet is
                // passed over, though the counter still advances.
                if (xls.SheetName == category)
                {
                    foreach (string certNo in certNoList)
                    {
                        string certCode = certNo.ToString().Trim();
                        xls.SetCellValue(row, colHeader, certCode);
                        colHeader++;
                    }

                    // For example, codes A, B and C land in columns 8 to 10, so colHeader ends at
                    // 11. Row 5 is then merged from column 8 to 10, and borders cover rows 5 and 6
                    // from column 1 to 10.
                    xls.AutofitCol(8, colHeader);
                    xls.MergeCells(5, 8, 5, colHeader-1);
                    SetBorderStyle(xls, 5, 6, 1, colHeader -1);
                    row = 7;
                    colHeader = 1;
                    colDetail = 1;

                    foreach (var detail in certifiedWorkerList)
                    {
                        string empName = detail.EmpName.ToString().Trim();
                        string workPermit = detail.WorkPermit.ToString().Trim();
                        string finNo = detail.FinNo.ToString().Trim();
                        string DOB = detail.DOB.ToString().Trim();
                        string nationality = detail.Nationality.ToString().Trim();
                        string resignDate = detail.ResignDate.ToString().Trim();

                        xls.SetCellValue(row, 1, colDetail);
                        xls.SetCellValue(row, 2, empName);
                        xls.SetCellValue(row, 3, workPermit);
                        xls.SetCellValue(row, 4, finNo);
                        xls.SetCellValue(row, 5, DOB);
                        xls.SetCellValue(row, 6, nationality);
                        xls.SetCellValue(row, 7, resignDate);

                        // Flags are matched by position: the n-th entry of CertCodes is compared
                        // with the header in column 7+n. A 1 is written only when the key equals
                        // that header and the value is true, so CertCodes must follow the header
                        // order for a mark to land.
                        int certCol = 8;
                        foreach (var certItem in detail.CertCodes)
                        {
                            string certCode = certItem.Key.ToString().Trim();
                            bool isCertified = certItem.Value;


                            if (xls.GetCellValue(6, certCol).ToString().Trim() == certCode && isCertified) xls.SetCellValue(row, certCol, "1");
                            certCol++;
                        }

                        row++;
                        colDetail++;

                    }
                    
                }
                sheetCounter++;
                
            }
                
            
        }
        /// <summary>
        /// Makes one sheet per category by copying the first template sheet and renaming sheets 1
        /// to n after the category codes, in grouping order.
        /// </summary>
        public void InsertDynamicSheet(IEnumerable<CertifiedWorkerVM> certifiedWorkers, XlsFile xls)
        {
            var distinctCate = certifiedWorkers.GroupBy(d => d.CategoryCode).ToList();

            int startRow = 1;
            // For example, three categories insert two copies of sheet 1 before position 2, giving
            // three sheets. With one category, the template sheet is only renamed.
            if (distinctCate.Count > 1) xls.InsertAndCopySheets(1, 2, distinctCate.Count - 1);

            for (int i = 0; i < distinctCate.Count; i++)
            {
                string CategoryCode = distinctCate[i].Key.ToString().Trim();
                xls.ActiveSheet = startRow;
                xls.ActiveSheetByName = xls.GetSheetName(xls.ActiveSheet);
                xls.SheetName = CategoryCode;

                startRow++;
            }
        }

        /// <summary>
        /// Gives each cell in the inclusive row and column ranges thin borders on all four sides.
        /// The cell's current format is read, changed and registered again with AddFormat, so its
        /// other settings are kept.
        /// </summary>
        public void SetBorderStyle(XlsFile xlsFile, int startRow, int endRow, int startCol, int endCol)
        {
            //Set border for all cells
            for (int iRow = startRow; iRow <= endRow; iRow++)
            {
                for (int iCol = startCol; iCol <= endCol; iCol++)
                {

                    int cellstyle = xlsFile.GetCellFormat(iRow, iCol);
                    TFlxFormat fmt = xlsFile.GetFormat(cellstyle);

                    fmt.Borders.Left = new TFlxOneBorder(TFlxBorderStyle.Thin, TExcelColor.Automatic);
                    fmt.Borders.Right = new TFlxOneBorder(TFlxBorderStyle.Thin, TExcelColor.Automatic);
                    fmt.Borders.Top = new TFlxOneBorder(TFlxBorderStyle.Thin, TExcelColor.Automatic);
                    fmt.Borders.Bottom = new TFlxOneBorder(TFlxBorderStyle.Thin, TExcelColor.Automatic);

                    xlsFile.SetCellFormat(iRow, iCol, xlsFile.AddFormat(fmt));

                }
            }

        }

        /// <summary>
        /// Returns the filled workbook. It shows a message and returns null when the template path
        /// is empty, no data came back or any step threw.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {

                XlsFile template = new XlsFile(true);
                string sFile = GetGenerateFilename();

                if (string.IsNullOrEmpty(sFile) == false)
                {
                    template.Open(MapPath(sFile));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        var records = LoadData();
                        // Sheets are copied and filled before fr.Run, which then fills the named
                        // values from COMPANYNAME to USERID in the workbook.
                        InsertDynamicSheet(records, template);
                        InsertDynamicContent(records, template);

                        
                        if (records != null)
                        {
                            fr.SetValue("COMPANYNAME", GetCompanyName());
                            fr.SetValue("DAYS", DateTime.Now.Day.ToString());
                            fr.SetValue("MONTHS", DateTime.Now.Month.ToString());
                            fr.SetValue("YEARS", DateTime.Now.Year.ToString());
                            fr.SetValue("TIME", DateTime.Now.ToLongTimeString());
                            fr.SetValue("PERIOD", ddlPeriod.SelectedValue.ToString().Trim());
                            fr.SetValue("USERID", sUserId);
                            fr.Run(template);

                            return template;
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
                // Out-of-memory failures are recognised by the message text, not the exception
                // type. A collection is forced and the user is asked for a shorter range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                }
                else
                    MsgBox.ErrPrompt(Page, ex.Message);

                return null;
            }


        }

        /// <summary>
        /// Saves the workbook to memory and writes it to the response as an attachment. When
        /// CreateReport returns null, a Data not found message is shown instead.
        /// </summary>
        private void ExportReport()
        {
            if (mtsddlCategory.Value.Trim() == string.Empty) mtsddlCategory.ClickOnCheckAll(false);

                ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (MemoryStream temp = new MemoryStream())
                {
                    xls.Save(temp);

                    // Rewound so the length and bytes written below cover the whole saved file.
                    temp.Position = 0;
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=CertifiedWorkerReport.xls");
                    Response.AddHeader("Content-Length", temp.Length.ToString());
                    Response.ContentEncoding = Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(temp.ToArray());
                    // The fileDownloadToken cookie carries the value of the TokenValue hidden
                    // field back with the download.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    // Response.End stops the rest of page processing, so only the file is sent.
                    Response.End();
                }
            }
            else
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Info,
                    "Data not found.",
                    false, null);
            }

        }
        protected void btnExportExcel_Click(object sender, EventArgs e)
        {
            ExportReport();
        }
    }
}
