/*
 * Builds a wages-levy Excel workbook from an .xls template and sends it to the browser as a
 * download. On first load the page fills the period dropdown, the category multi-select and the
 * cycle checkboxes, with defaults taken from the login token in session. On export, LoadData turns
 * the selected cycles, categories and period, plus query fragments held in the session token, into
 * a WagesLevyQuery. InsertDynamicSheet then creates one sheet per category, and
 * InsertDynamicContent writes levy-type headers, employee rows and SUM totals into each sheet.
 * FlexCelReport fills the remaining template tags, and ExportReport streams the result as
 * WagesLevyReport.xls.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;
using Lorrerex.eSolution.ePayroll.DormeLio.Service;
using Lorrerex.eSolution.ePayroll.DormeLio.ViewModel;
using Lorrerex.WebUtil;
using Extensions = Lorrerex.eSolution.Class.Extensions;

#endregion

namespace Lorrerex.eSolution.ePayroll.ReportFlex.TALRENIX
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class WagesLevy : EPayrollBasePage
    {
        private readonly PeriodAdapter adpPeriod = new PeriodAdapter();
        private readonly CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        protected string sPeriod = string.Empty;
        /// <summary>
        /// Quote-separated cycle list built by GetValue; a new page instance is created per
        /// request, so it starts empty each time.
        /// </summary>
        protected string sCycle = string.Empty;
        protected string sUserId = string.Empty;
        /// <summary>
        /// Set on every request in Page_Load; BindCategory passes it to the code service.
        /// </summary>
        private AccessToken accesstoken;
        private Period period;
        private Query query;
        private CodeBALClient CodeBAL;

        #region Page Event

        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            // Upper-cased user id, later written into the USERID report tag.
            sUserId = ((EPayrollToken) HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            // Controls are bound only on first load; on postbacks, view state keeps the lists and
            // the user's selections.
            if (!Page.IsPostBack)
            {
                // The period from the login token becomes the default selection in the period
                // dropdown.
                var periodUrl = ((LoginToken) HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                BindCategory();
                BindDDLPeriod(ddlPeriod, periodUrl);
                CheckBoxList_AutoSelect();
            }
        }

        #endregion

        #region Fill Data Source

        /// <summary>
        ///     Bind Period
        /// </summary>
        /// <param name="ddl" />
        /// <param name="sPeriod" />
        protected void BindDDLPeriod(DropDownList ddl, string sPeriod)
        {
            OpenDB();
            // Loads the period table into DbConn.dbDataSet under the name "Period"; if that fails,
            // the method returns and the dropdown stays empty.
            var iRet = adpPeriod.OpenTablePeriodProfile(ref DbConn, false, "Period", 0);
            if (!(iRet)) return;
            foreach (var row in DbConn.dbDataSet.Tables["Period"].Rows)
            {
                var item = new ListItem();
                // Only Value is set, and ASP.NET falls back to Value for the displayed text.
                item.Value = ((DataRow) row)["PERIOD"].ToString().Trim();
                ddl.Items.Add(item);
            }

            DbConn.dbDataSet.Tables["Period"].Dispose();
            ddl.SelectedValue = sPeriod;
            CloseDB();
        }

        private void BindCategory()
        {
            CodeBAL = new CodeBALClient();
            var code = new BO.Code();
            code.IsActive = -1;
            code.Category.Code = "CAT";
            mtsddlCategory.TextFieldName = "Desc";
            mtsddlCategory.ValueFieldName = "Code";
            mtsddlCategory.ClickOnCheckAll(false);
            // Requests code table entries whose category code is "CAT", with IsActive set to -1,
            // for the current access token.
            var adpTable = new DataView(CodeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
            // Orders the categories by their description column, which is also the text shown in
            // the control.
            adpTable.Sort = "DESC";
            mtsddlCategory.DataBind(adpTable.ToTable());
        }


        /// <summary>
        /// Ticks every item in either cycle list whose value equals the cycle in the login token;
        /// if no item matches, nothing is ticked.
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            var cycleUrl = ((LoginToken) HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();
            for (var i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Value == cycleUrl)
                    ckbCycle1.Items[i].Selected = true;
            }

            for (var i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Value == cycleUrl)
                    ckbCycle2.Items[i].Selected = true;
            }
        }

        #endregion

        #region Export To Excel

        /// <summary>
        /// Each selected value is followed by "','", and the last three characters are then cut
        /// off; e.g. ticking M and 1 gives "M','1','", which becomes "M','1". With nothing ticked,
        /// sCycle stays empty.
        /// </summary>
        protected void GetValue()
        {
            var str = "";
            for (var i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    str = ckbCycle1.Items[i].Value + "','";
                    sCycle = sCycle + str;
                }
            }

            for (var i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    str = ckbCycle2.Items[i].Value + "','";
                    sCycle = sCycle + str;
                }
            }

            if (sCycle.Length > 3)
                sCycle = sCycle.Substring(0, sCycle.Length - 3);
            // The full-month box overrides any individual cycle selection with a fixed list of
            // cycles.
            if (ckbFullMonth.Checked)
                sCycle = "E','M','S','B','1','2','3','4','5";
        }

        protected string GetCompanyName()
        {
            OpenDB();
            var company = string.Empty;
            // Reads the company profile into "CompanyTable"; if the load fails, an empty name is
            // returned.
            var bReturn = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!(bReturn))
                return "";
            // Uses only the first row; an empty table throws here, and the exception is reported
            // by the catch in CreateReport.
            DataRow row = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            company = row["COMPANY"].ToString().Trim();
            CloseDB();

            return company;
        }

        private string GetGenerateFilename()
        {
            // Path relative to the page; CreateReport resolves it with MapPath.
            return "Template/WagesLevyReport.xls";
        }

        private IEnumerable<WagesLevyVM> LoadData()
        {
            // Must run before the cycle list is parsed below, because it fills sCycle.
            GetValue();
            // If no category is chosen, every category is checked, so the control's value covers
            // all of them.
            if (mtsddlCategory.Value.Trim() == "") mtsddlCategory.ClickOnCheckAll(true);
            string sUserConnectString = ((EPayrollToken) HttpContext.Current.Session["EPayrollToken"]).XQuery;
            string sSQuery = ((EPayrollToken) HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            string strWageHide = ((EPayrollToken) HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            // "Y" adds a condition on an empty EMP_NO, and "N" adds nothing. "Q" excludes the
            // employees matched by WQUERY, and clears sSQuery so that filter is not also appended
            // as an include.
            if (strWageHide == "Y")
                strWageHide = " AND EMPLOYEE.EMP_NO = '' ";
            else if (strWageHide == "Q")
            {
                strWageHide =
                    " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + sSQuery + ") ";
                sSQuery = "";
            }
            else if (strWageHide == "N")
                strWageHide = "";
            string strCompanyCode = string.Empty;
            // A company filter is added unless the code is empty or "ALL"; single quotes are
            // doubled to keep the SQL literal intact.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                strCompanyCode = " AND EMPLOYEE.COMPANY_CODE='" + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Replace("'", "''") + "' ";
            OpenDB();
            var service = new WagesLevyService(DbConn);
            var queryParams = new WagesLevyQuery();
            var sPay = mtsddlCategory.Value.ToString();
            queryParams.CategoryList = new List<string>();
            // The category control's value is a comma-separated list of codes.
            queryParams.CategoryList.AddRange(sPay.Split(',').ToList());
            queryParams.PayCycleList = new List<string>();
            // Splitting "M','1" on commas gives "M'" and "'1", and trimming quotes yields "M" and
            // "1". An empty sCycle yields a single empty entry.
            queryParams.PayCycleList.AddRange(sCycle.Split(',').Select(c => c.Trim('\'')).ToList());
            queryParams.Period = ddlPeriod.SelectedValue.ToString().Trim();
            // The final filter is the wage-hide clause, then XQuery, then WQUERY, then the company
            // filter.
            queryParams.UserQueries = strWageHide + sUserConnectString + sSQuery + strCompanyCode;
            // The service uses DbConn, so the connection is opened just before this call and
            // closed right after it.
            var wagesLevy = service.GetWagesLevyReport(queryParams);
            CloseDB();
            return wagesLevy;
        }

        /// <summary>
        /// Sheets are visited from index 1 in group order, and each sheet is filled only if its
        /// name equals the trimmed category key. This relies on InsertDynamicSheet having named the
        /// sheets with the same grouping, in the same order.
        /// </summary>
        public void InsertDynamicContent(IEnumerable<WagesLevyVM> wagesLevy, XlsFile xls)
        {
            var index = 1; // Start with the first sheet (index 1)
            int rowCnt, colCnt;

            // Drops detail rows with a null or empty ProjectLevy, drops categories left with no
            // rows, then groups the rest by category.
            var groupedDatas = wagesLevy.Select(wl => new WagesLevyVM
            {
                Category = wl.Category,
                WagesLevyDtls = wl.WagesLevyDtls
                    .Where(dtl => dtl.ProjectLevy != null && dtl.ProjectLevy.Count > 0).ToList()
            }).Where(group => group.WagesLevyDtls.Any()).GroupBy(wl => wl.Category).ToList();

            foreach (var catLevyGrp in groupedDatas)
            {
                // Layout: row 5 holds headers and data starts at row 6. Column 1 is the running
                // number and column 2 the name; columns 3-5 hold SDL, gross wage and levy, column
                // 6 the remark, and levy types start at column 7.
                rowCnt = 6;
                colCnt = 2;
                var levyDataStartCol = 7;
                var runningNum = 1;
                var sheetLevy = catLevyGrp.Key.ToString().Trim();
                var sProjectLevy = string.Empty;
                double nLevy;
                // Distinct removes repeated detail objects using their default equality.
                var projectLevies = catLevyGrp.SelectMany(levy => levy.WagesLevyDtls).Where(levy => levy.ProjectLevy.Count > 0).Distinct().ToList();
                List<string> sLevyTypes = new List<string>();
                Dictionary<string, int> htlevyTypes = new Dictionary<string, int>();
                
                xls.ActiveSheet = index;
                if (xls.SheetName == sheetLevy)
                {
                    #region Type Header
                    // Collects the union of ProjectLevy keys across all employees, in first-seen
                    // order, and writes each one as a header from column 7 rightwards.
                    foreach (var levy in projectLevies)
                    {
                        foreach (var lvyTyp in levy.ProjectLevy)
                        {
                            sProjectLevy = lvyTyp.Key.ToString().Trim()==null ? string.Empty : lvyTyp.Key.ToString().Trim();
                            nLevy = Extensions.ToDouble(lvyTyp.Value);
                            if (!sLevyTypes.Contains(sProjectLevy))
                                sLevyTypes.Add(sProjectLevy);
                        }
                    }

                    foreach (var lvyType in sLevyTypes)
                    {
                        var sLvyTypeFullName = lvyType.ToString().Trim();
                        xls.SetCellValue(5, levyDataStartCol, sLvyTypeFullName);
                        levyDataStartCol++;
                    }

                    // Scans row 5 up to ColCount to map each levy-type name to the column where
                    // its header sits. Dictionary.Add throws ArgumentException if the same name
                    // appears in two header cells, and CreateReport's catch reports it.
                    for (int i = 1; i <= xls.ColCount; i++)
                    {
                        var sCellVal = (xls.GetCellValue(5, i)== null? string.Empty : xls.GetCellValue(5, i))?.ToString().Trim() ?? string.Empty;
                        foreach (var sMatchVal in sLevyTypes)
                        {
                            if (sCellVal == sMatchVal.ToString().Trim())
                                htlevyTypes.Add(sMatchVal.ToString().Trim(), i);
                            else if(string.IsNullOrEmpty(sCellVal))
                            {
                                break;
                            }
                        }
                    }

                    #endregion

                    foreach (var employee in projectLevies)
                    {
                        if(employee.ProjectLevy.Count>0)
                        {
                            // Running numbers restart at 1 on each sheet.
                            xls.SetCellValue(rowCnt, 1, runningNum++);

                            // break employee information
                            var sEmpName = employee.EmpName.ToString().Trim();
                            var nGW = Extensions.ToDouble(employee.GrossWage);
                            var nEmpLvy = Extensions.ToDouble(employee.Levy);
                            var nSDLValue = Extensions.ToDouble(employee.SDL);
                            var sRemark = employee.Rmks.ToString().Trim();

                            xls.SetCellValue(rowCnt, colCnt, sEmpName);
                            xls.SetCellValue(rowCnt, colCnt + 1, nSDLValue);
                            xls.SetCellValue(rowCnt, colCnt + 2, nGW);
                            xls.SetCellValue(rowCnt, colCnt + 3, nEmpLvy);
                            xls.SetCellValue(rowCnt, colCnt + 4, sRemark);
                        
                            //break employee levy information
                            foreach (var matchLevyType in htlevyTypes)
                            {
                                // Each levy column is first set to 0, so an employee without that
                                // levy type shows zero rather than a blank; a matching key then
                                // overwrites it.
                                xls.SetCellValue(rowCnt, matchLevyType.Value, 0);
                                var sMatchedKey = matchLevyType.Key.ToString().Trim();
                                foreach (var sLvyVle in employee.ProjectLevy)
                                {
                                    if(sMatchedKey==sLvyVle.Key.ToString().Trim())
                                        xls.SetCellValue(rowCnt, matchLevyType.Value,Extensions.ToDouble(sLvyVle.Value));
                                }
                            }

                            rowCnt++;
                        }
                    }

                    // insert grand total

                    xls.SetCellValue(rowCnt, 3, new TFormula($"=SUM({TCellAddress.EncodeColumn(3)}6:{TCellAddress.EncodeColumn(3)}{rowCnt - 1})"));
                    xls.SetCellValue(rowCnt, 4, new TFormula($"=SUM({TCellAddress.EncodeColumn(4)}6:{TCellAddress.EncodeColumn(4)}{rowCnt - 1})"));
                    xls.SetCellValue(rowCnt, 5, new TFormula($"=SUM({TCellAddress.EncodeColumn(5)}6:{TCellAddress.EncodeColumn(5)}{rowCnt - 1})"));
                    var totalColCnt = 1;

                    // The same formulas are rewritten once per employee with the same result.
                    // totalColCnt ends at the column of the last dictionary entry, which is the
                    // rightmost levy column because entries were added in ascending column order.
                    // It stays 1 if there are no levy types.
                    foreach (var levy in projectLevies)
                    {
                        foreach (var htslvy in htlevyTypes)
                        {
                            xls.SetCellValue(rowCnt, htslvy.Value,
                                new TFormula($"=SUM({TCellAddress.EncodeColumn(htslvy.Value)}6:{TCellAddress.EncodeColumn(htslvy.Value)}{rowCnt - 1})"));
                            totalColCnt = htslvy.Value;
                        }
                    }

                    // apply border to sheet
                    SetBorderStyle(xls, 5, 5, 1, totalColCnt, "Header");
                    SetBorderStyle(xls, rowCnt, rowCnt, 3, totalColCnt, "GrandTotal");
                }
                // Advances even when the sheet name doesn't match, so sheet position stays tied to
                // group order.
                index++;    
            }
        }

        public void InsertDynamicSheet(IEnumerable<WagesLevyVM> wagesLevy, XlsFile xls)
        {
            var groupedData = wagesLevy.Select(wl => new WagesLevyVM
            {
                Category = wl.Category,
                WagesLevyDtls = wl.WagesLevyDtls.Where(dtl => dtl.ProjectLevy != null && dtl.ProjectLevy.Count > 0)
                    .ToList()
            }).Where(group => group.WagesLevyDtls.Any()).GroupBy(wl => wl.Category).ToList();

            var index = 1;
            // With n categories, the first template sheet is copied n - 1 times, with the copies
            // inserted from position 2; e.g. three categories give three identical sheets. With
            // one or zero categories, no copies are made.
            if (groupedData.Count > 1) xls.InsertAndCopySheets(1, 2, groupedData.Count - 1);

            for (var grpI = 0; grpI < groupedData.Count; grpI++)
            {
                string sheetLevy = groupedData[grpI].Key.ToString().Trim();
                xls.ActiveSheet = index;
                xls.ActiveSheetByName = xls.GetSheetName(xls.ActiveSheet);
                // Renames sheets 1..n to the trimmed category keys; InsertDynamicContent later
                // matches on these names.
                xls.SheetName = sheetLevy;
                index++;
            }
        }

        /// <summary>
        /// Reads each cell's current format, changes only its borders and registers the result with
        /// AddFormat, so other formatting is kept. "Header" gets thin borders on all four sides,
        /// and "GrandTotal" gets a thin top and a double bottom. Any other rowType reassigns the
        /// format unchanged.
        /// </summary>
        public void SetBorderStyle(XlsFile xlsFile, int startRow, int endRow, int startCol,
            int endCol, string rowType)
        {
            for (var row = startRow; row <= endRow; row++)
                for (var col = startCol; col <= endCol; col++)
                {
                    int cellFmt = xlsFile.GetCellFormat(row, col);
                    TFlxFormat flxFmt = xlsFile.GetFormat(cellFmt);

                    if (rowType == "Header")
                    {
                        // Apply thin border to the left side of the header row (row 5)
                        flxFmt.Borders.Left = new TFlxOneBorder(TFlxBorderStyle.Thin, TExcelColor.Automatic);
                        flxFmt.Borders.Right = new TFlxOneBorder(TFlxBorderStyle.Thin, TExcelColor.Automatic);
                        flxFmt.Borders.Top = new TFlxOneBorder(TFlxBorderStyle.Thin, TExcelColor.Automatic);
                        // Apply thin border to the bottom side of the header row (row 5)
                        flxFmt.Borders.Bottom = new TFlxOneBorder(TFlxBorderStyle.Thin, TExcelColor.Automatic);
                    }
                    else if (rowType == "GrandTotal")
                    {
                        // Apply thin border to the top side of the grand total row
                        flxFmt.Borders.Top = new TFlxOneBorder(TFlxBorderStyle.Thin, TExcelColor.Automatic);

                        // Apply double border to the bottom side of the grand total row
                        flxFmt.Borders.Bottom = new TFlxOneBorder(TFlxBorderStyle.Double, TExcelColor.Automatic);
                    }

                    // Apply the updated format
                    xlsFile.SetCellFormat(row, col, xlsFile.AddFormat(flxFmt));
                }
        }

        private ExcelFile CreateReport()
        {
            try
            {
                var xls = new XlsFile(true);
                var fileName = GetGenerateFilename();

                // Sheets and content are added before fr.Run, so report tags in the copied sheets
                // are filled as well.
                if (!string.IsNullOrEmpty(fileName))
                {
                    xls.Open(MapPath(fileName));
                    using (var fr = new FlexCelReport())
                    {
                        var wagesLevyVMs = LoadData();
                        InsertDynamicSheet(wagesLevyVMs, xls); // generate dynamic sheet ,if required
                        InsertDynamicContent(wagesLevyVMs, xls); // generate dynamic data ,if required 
                        if (wagesLevyVMs != null)
                        {
                            
                            fr.SetValue("COMPANYNAME", GetCompanyName());
                            // Day, month, year and time come from the server clock at generation
                            // time.
                            fr.SetValue("DAYS", DateTime.Now.Day.ToString());
                            fr.SetValue("MONTHS", DateTime.Now.Month.ToString());
                            fr.SetValue("YEARS", DateTime.Now.Year.ToString());
                            fr.SetValue("TIME", DateTime.Now.ToLongTimeString());
                            fr.SetValue("PERIOD", ddlPeriod.SelectedValue.ToString().Trim());
                            fr.SetValue("USERID", sUserId);

                            // Run replaces the template tags inside xls itself, and the same
                            // workbook is returned.
                            fr.Run(xls);
                            return xls;
                        }
                        // Execution falls through to return null after this prompt.
                        MsgBox.MsgPrompt(this, "No data generated.");
                    }
                }
                else
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
            }
            catch (Exception ex)
            {
                // Out-of-memory errors are detected by the message text and get a friendlier
                // prompt; any other error shows its raw message. In both cases the method returns
                // null.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                }
                else
                    MsgBox.ErrPrompt(Page, ex.Message);
            }

            return null;
        }

        private void ExportReport()
        {
            if (mtsddlCategory.Value.Trim() == string.Empty)
            {
                mtsddlCategory.ClickOnCheckAll(false);
            }

            var report = CreateReport();
            if (report != null)
            {
                using (var memStream = new MemoryStream())
                {
                    // Writes the workbook in the binary .xls format to match the template, then
                    // rewinds the stream so its full length is reported and sent.
                    report.Save(memStream); // To CompoundFile ( *.xls )
                    memStream.Position = 0;

                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=WagesLevyReport.xls");
                    Response.AddHeader("Content-Length", memStream.Length.ToString());
                    Response.ContentEncoding = Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(memStream.ToArray());
                    // Sets the fileDownloadToken cookie to the value posted in the hidden
                    // TokenValue field.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    // Response.End stops page processing (ASP.NET raises ThreadAbortException for
                    // this), so nothing after it renders.
                    Response.End();
                }
            }
            else
            {
                // Shown whenever CreateReport returns null, including after it has already shown
                // its own prompt.
                MsgBoxPayroll(this.Page, MessageIcon.Info, "Data not found.", false);
            }
        }

        #endregion

        #region Control Event

        protected void btnExportExcel_Click(object sender, EventArgs e)
        {
            // The only postback action on the page; the whole export runs within this single
            // request.
            ExportReport();
        }

        #endregion Control Event
    }
}
