/*
 * Builds a downloadable Excel report of worker check-ins and check-outs per accommodation from a
 * FlexCel template. On first load the page fills the period list, the section and accommodation
 * pickers, the cycle checkboxes and the date box from the login session. On export, CreateReport
 * opens the template and calls LoadData, which turns the filters and session query fragments into
 * a WorkerMovementQuery for the service. It then calls InsertDynamicSheet to make one sheet per
 * accommodation code, InsertDynamicContent to fill each sheet, and finally FlexCelReport.Run to
 * fill the header tags. ExportReport streams the finished workbook to the response.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using Lorrerex.WebUtil;

using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.DormeLio.Repository;
using Lorrerex.eSolution.ePayroll.DormeLio.Service;
using FlexCel.Report;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.DormeLio.ViewModel;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.TALRENIX
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class WorkersQuarterMovement : EPayrollBasePage
    {
        /// <summary>
        /// Both adapters read through the base page's DbConn, so each caller wraps them in OpenDB
        /// and CloseDB.
        /// </summary>
        PeriodAdapter adpPeriod = new PeriodAdapter();
        CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        protected string sPeriod = string.Empty;
        /// <summary>
        /// Filled by GetValue as a quoted, comma-joined list of cycle codes.
        /// </summary>
        protected string sCycle = string.Empty;
        protected string sUserId = string.Empty;
        /// <summary>
        /// Set on every request, including postbacks, before any code-table binding uses it.
        /// </summary>
        AccessToken accesstoken;
        Period period;
        Query query;
        CodeBALClient CodeBAL;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Expects an EPayrollToken in session; the user id is stored uppercase and later
            // printed as the USERID report value.
            this.sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            accesstoken = GetAccessToken();

            // Reads the login period as year in the first four characters and month in the next
            // two, so a period ending in "07" gives day 1 of July of that year.
            DateTime firstdateMonth = new DateTime(Convert.ToInt32(LoginSession.Period.Substring(0, 4)), Convert.ToInt32(LoginSession.Period.Substring(4, 2)), 1);

            // Defaults are only applied on the first load, so the user's choices survive the
            // postback from the export button.
            if (!Page.IsPostBack)
            {
                txtDate.Text = firstdateMonth.ToString("dd/MM/yyyy");

                string LPeriod;
                LPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                BindSection();
                BindAccomodation();
                BindDDLPeriod(ddlPeriod, LPeriod);
                this.CheckBoxList_AutoSelect();

            }


        }

        /// <summary>
        /// Loads every row of the period profile into the list and preselects the given period,
        /// which must be one of the loaded values.
        /// </summary>
        protected void BindDDLPeriod(DropDownList ddl, string sPeriod)
        {
            base.OpenDB();

            bool ret = adpPeriod.OpenTablePeriodProfile(ref DbConn, false, "Period", 0);
            // On a failed load the list stays empty and the method returns before CloseDB.
            if (!ret) { return; }

            foreach (DataRow dr in DbConn.dbDataSet.Tables["Period"].Rows)
            {
                ListItem item = new ListItem();
                // Only Value is set, so the list shows the raw period code.
                item.Value = dr["PERIOD"].ToString().Trim();

                ddl.Items.Add(item);
            }

            DbConn.dbDataSet.Tables["Period"].Dispose();
            ddl.SelectedValue = sPeriod;

            base.CloseDB();
        }
        
        /// <summary>
        /// Fills the section picker from the code table category "SEC" with none ticked; LoadData
        /// treats an empty selection as all sections.
        /// </summary>
        void BindSection()
        {
            CodeBAL = new CodeBALClient();
            Code m_EntityCode = new Code();
            m_EntityCode.IsActive = -1;
            m_EntityCode.Category.Code = "SEC";
            mtsddlSection.TextFieldName = "Desc"; mtsddlSection.ValueFieldName = "Code";
            mtsddlSection.ClickOnCheckAll(false);
            // The DataView applies the sort, and ToTable copies the rows in that order so the
            // control binds them sorted.
            var data = new DataView(CodeBAL.LoadCodeandDescriptionbyCategoryandIsActive(m_EntityCode, accesstoken).Tables[0]);
            data.Sort = "DESC";
            mtsddlSection.DataBind(data.ToTable());
        }


        /// <summary>
        /// Same as BindSection but for accommodation codes, category "AAC".
        /// </summary>
        void BindAccomodation()
        {
            CodeBAL = new CodeBALClient();
            Code m_EntityCode = new Code();
            m_EntityCode.IsActive = -1;
            m_EntityCode.Category.Code = "AAC";
            mtsddlAccom.TextFieldName = "Desc"; mtsddlAccom.ValueFieldName = "Code";
            mtsddlAccom.ClickOnCheckAll(false);
            var data = new DataView(CodeBAL.LoadCodeandDescriptionbyCategoryandIsActive(m_EntityCode, accesstoken).Tables[0]);
            data.Sort = "DESC";
            mtsddlAccom.DataBind(data.ToTable());
        }
       

        /// <summary>
        /// Ticks any box in either cycle list whose value equals the login session's cycle, so the
        /// same code in both lists ends up ticked in both.
        /// </summary>
        void CheckBoxList_AutoSelect()
        {
            string tmpId;
            tmpId = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Value == tmpId)
                    ckbCycle1.Items[i].Selected = true;
            }

            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Value == tmpId)
                    ckbCycle2.Items[i].Selected = true;
            }
        }
        /// <summary>
        /// Joins the ticked cycle values for use inside SQL quotes: ticking "1" and "3" builds
        /// "1','3','" and trimming the last three characters leaves "1','3".
        /// </summary>
        protected void GetValue()
        {
            string sTemp = "";

            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    sTemp = ckbCycle1.Items[i].Value.ToString() + "','";
                    this.sCycle += sTemp;
                }
            }

            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    sTemp = ckbCycle2.Items[i].Value.ToString() + "','";
                    this.sCycle += sTemp;
                }
            }

            // Only trims when something was ticked; a single tick "1','" has length 4 and becomes
            // "1".
            if (this.sCycle.Length > 3)
                this.sCycle = this.sCycle.Substring(0, this.sCycle.Length - 3);

            // Full month replaces any ticked cycles with the fixed list of all codes.
            if (ckbFullMonth.Checked)
                this.sCycle = "E','M','S','B','1','2','3','4','5";
        }

        /// <summary>
        /// Returns the COMPANY column of the first row in the company profile, or an empty string
        /// if the table cannot be opened.
        /// </summary>
        protected string GetCompanyName()
        {
            base.OpenDB();

            string sCompanyName = string.Empty;

            bool ret = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!ret) { return ""; }

            DataRow dr = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            sCompanyName = dr["COMPANY"].ToString().Trim();

            base.CloseDB();

            return sCompanyName;
        }

        /// <summary>
        /// Relative path, turned into a physical path by MapPath in CreateReport.
        /// </summary>
        private string GetGenerateFilename()
        {
            string TemplateName = "Template/WorkersQuarterMovementReport.xls";
            return TemplateName;

        }
        /// <summary>
        /// Gathers the filters and the user's session query fragments into a WorkerMovementQuery
        /// and returns the service's movements for it.
        /// </summary>
        private IEnumerable<WorkerMovementVM> LoadData()
        {
            // Ticking all here makes Value list every code, so an empty picker means no section
            // filter rather than no rows.
            if (mtsddlSection.Value.Trim() == "")
                mtsddlSection.ClickOnCheckAll(true); //fetch all sections when none is ticked
            if (mtsddlAccom.Value.Trim() == "")
                mtsddlAccom.ClickOnCheckAll(true); //fetch all accommodations when none is ticked

            string empQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            string empWageQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            var hideWageQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;

            // The wage-hide flag picks a filter: "Y" keeps only employees with an empty EMP_NO,
            // "Q" excludes employees matched by the wage query and clears that query so it is not
            // also applied directly, and "N" adds nothing.
            if (hideWageQuery == "Y") hideWageQuery = " AND EMPLOYEE.EMP_NO = '' ";
            else if (hideWageQuery == "Q") { hideWageQuery = " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + empWageQuery + ") "; empWageQuery = ""; }
            else if (hideWageQuery == "N") hideWageQuery = "";

            string companyCode = string.Empty;
            // Filters by company only when a specific code is set; single quotes are doubled so
            // the code stays inside its SQL literal.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                companyCode = " AND EMPLOYEE.COMPANY_CODE='" + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Replace("'", "''") + "' ";

            base.OpenDB();

            var repo = new WorkerMovementRepo(base.DbConn);
            var service = new WorkerQuarterMovementService(repo);
            WorkerMovementQuery query = new WorkerMovementQuery();

            var accomCode = mtsddlAccom.Value.ToString();
            query.AccomAddrList = new List<string>();
            // Picker values are comma-separated, so "A,B" becomes the list A and B.
            query.AccomAddrList.AddRange(accomCode.Split(',').ToList());

            var sectionCode = mtsddlSection.Value.ToString();
            query.SectionList = new List<string>();
            query.SectionList.AddRange(sectionCode.Split(',').ToList());

            query.Period = ddlPeriod.SelectedValue.ToString().Trim();
            // Fragments are concatenated as given, so each must start with its own " AND ".
            query.UserQueries = hideWageQuery + empQuery + empWageQuery + companyCode;

            DateTime checkInDate;
            // CheckInDate is set only when the text parses; otherwise the query keeps its default
            // value.
            if (DateTime.TryParse(txtDate.Text.Trim(), out checkInDate))
                query.CheckInDate = checkInDate;


            var data = service.GetWorkerQuarterMovements(query);

            base.CloseDB();

            return data;
        }


        /// <summary>
        /// Writes each accommodation group onto the sheet at the same position, with check-ins from
        /// row 6 (columns 1 to 8) and check-outs below them (columns 1 to 10).
        /// </summary>
        public void InsertDynamicContent(IEnumerable<WorkerMovementVM> workerMovement, XlsFile xls)
        {
            int startRow = 6; //StartRow for In Section
            int endRow;
            int count = 1;

            var sheetNumber = 1;
            // GroupBy keeps first-seen key order, the same order InsertDynamicSheet used to name
            // the sheets.
            var accomDetail = workerMovement.GroupBy<WorkerMovementVM, string>(worker => worker.AccomAddrCode);
            foreach (var accom in accomDetail)
            {
                // Each sheet starts at row 6, since every sheet is a copy of the same template.
                startRow = 6;
                string accomName = accom.Key.ToString().Trim();

                // Check-ins and check-outs of all workers in the group are flattened; Distinct
                // uses the element type's own equality.
                var checkIn = accom.SelectMany(worker => worker.CheckIns).Distinct().ToList();
                var checkOut = accom.SelectMany(worker => worker.CheckOuts).Distinct().ToList();
                xls.ActiveSheet = sheetNumber;
                // Writes a group only if the sheet at its position carries its trimmed code as
                // name.
                if (xls.SheetName == accomName)
                {

                    count = 1;
                    foreach (var worker in checkIn)
                    {
                        string empName = worker.EmpName;
                        string nationality = worker.Nationality;
                        string workPermit = worker.WorkPermit;
                        string workPermitExpiry = worker.WorkPermitExpiry;
                        string workPermitIssueDate = worker.WorkPermitIssueDate;
                        string accomAddr = worker.AccomAddr;
                        string checkInWorker = worker.CheckIn;

                        xls.SetCellValue(startRow, 1, count);
                        xls.SetCellValue(startRow, 2, empName);
                        xls.SetCellValue(startRow, 3, nationality);
                        xls.SetCellValue(startRow, 4, workPermit);
                        xls.SetCellValue(startRow, 5, workPermitExpiry);
                        xls.SetCellValue(startRow, 6, workPermitIssueDate);
                        xls.SetCellValue(startRow, 7, accomAddr);
                        xls.SetCellValue(startRow, 8, checkInWorker);
                        // When there is more than one entry, each row written also inserts a copy
                        // of the next row, so a blank template row always stays below the data.
                        if (checkIn.Count > 1)
                            xls.InsertAndCopyRange(new TXlsCellRange(startRow + 1, 1, startRow + 1, xls.ColCount), startRow + 1, 1, 1, TFlxInsertMode.ShiftDown);

                        count++;
                        startRow++;
                    }


                    // Steps past the gap between the sections: two check-ins fill rows 6 and 7,
                    // leaving startRow at 8 and check-outs starting at row 10, while no check-ins
                    // starts them at row 9.
                    if (checkIn.Count > 0)
                        endRow = startRow + 2;
                    else
                        endRow = startRow + 3;
                    count = 1;
                    foreach (var worker in checkOut)
                    {
                        string empName = worker.EmpName;
                        string nationality = worker.Nationality;
                        string workPermit = worker.WorkPermit;
                        string workPermitExpiry = worker.WorkPermitExpiry;
                        string workPermitIssueDate = worker.WorkPermitIssueDate;
                        string accomAddr = worker.AccomAddr;
                        string checkInWorker = worker.CheckIn;
                        string checkOutWorker = worker.CheckOut;
                        string transferTo = worker.TransferTo;

                        xls.SetCellValue(endRow, 1, count);
                        xls.SetCellValue(endRow, 2, empName);
                        xls.SetCellValue(endRow, 3, nationality);
                        xls.SetCellValue(endRow, 4, workPermit);
                        xls.SetCellValue(endRow, 5, workPermitExpiry);
                        xls.SetCellValue(endRow, 6, workPermitIssueDate);
                        xls.SetCellValue(endRow, 7, accomAddr);
                        xls.SetCellValue(endRow, 8, checkInWorker);
                        xls.SetCellValue(endRow, 9, checkOutWorker);
                        xls.SetCellValue(endRow, 10, transferTo);

                        // Same row growth as the check-in section.
                        if (checkOut.Count > 1)
                            xls.InsertAndCopyRange(new TXlsCellRange(endRow + 1, 1, endRow + 1, xls.ColCount), endRow + 1, 1, 1, TFlxInsertMode.ShiftDown);

                        count++;
                        endRow++;
                    }
                }
                // Advances for every group, written or not, so groups and sheets stay aligned by
                // position.
                sheetNumber++;
            }
        }

        /// <summary>
        /// Makes one sheet per accommodation code by copying sheet 1 and renames sheets 1 to n to
        /// the trimmed codes, in first-seen order.
        /// </summary>
        public void InsertDynamicSheet(IEnumerable<WorkerMovementVM> workerMovement, XlsFile xls)
        {
            //Set Sheet Number              
            var accomDetail = workerMovement.GroupBy<WorkerMovementVM, string>(d => d.AccomAddrCode).ToList();

            int sheetNumber = 1;

            // Inserts count minus one copies of sheet 1 from position 2, so three groups give
            // sheets 1 to 3; with no data the template sheet is left unchanged.
            if (accomDetail.Count > 1)
                xls.InsertAndCopySheets(1, 2, accomDetail.Count - 1);

            for (int i = 0; i < accomDetail.Count; i++)
            {
                string accomName = accomDetail[i].Key.ToString().Trim();
                xls.ActiveSheet = sheetNumber;
                xls.ActiveSheetByName = xls.GetSheetName(xls.ActiveSheet);
                xls.SheetName = accomName;
                sheetNumber++;
            }
        }

        /// <summary>
        /// Gives every cell in the inclusive row and column range thin borders on all four sides,
        /// keeping the rest of each cell's existing format.
        /// </summary>
        public void SetBorderStyle(XlsFile xlsFile, int startRow, int endRow, int startCol, int endCol)
        {
            for (int r = startRow; r <= endRow; r++)
            {
                for (int c = startCol; c <= endCol; c++)
                {
                    int Current_Format = xlsFile.GetCellFormat(r, c);
                    TFlxFormat NewFormat = xlsFile.GetFormat(Current_Format);

                    NewFormat.Borders.Left = new TFlxOneBorder(TFlxBorderStyle.Thin, TExcelColor.Automatic);
                    NewFormat.Borders.Right = new TFlxOneBorder(TFlxBorderStyle.Thin, TExcelColor.Automatic);
                    NewFormat.Borders.Top = new TFlxOneBorder(TFlxBorderStyle.Thin, TExcelColor.Automatic);
                    NewFormat.Borders.Bottom = new TFlxOneBorder(TFlxBorderStyle.Thin, TExcelColor.Automatic);

                    // Formats are shared by index, so the changed copy is registered with
                    // AddFormat rather than editing the cell's current format.
                    xlsFile.SetCellFormat(r, c, xlsFile.AddFormat(NewFormat)); //Puts it in the new cell  
                }
            }
        }


        /// <summary>
        /// Returns the filled workbook, or null after showing a message when the template path is
        /// empty, the data is null or an exception occurs.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string GenName;

                GenName = GetGenerateFilename();

                if (!string.IsNullOrEmpty(GenName))
                {
                    // MapPath resolves the template relative to this page.
                    xls.Open(MapPath(GenName));
                    using (FlexCelReport fr = new FlexCelReport())
                    {

                        var data = LoadData();


                        // Sheets must be created and named before content is written, because
                        // InsertDynamicContent finds each group's sheet by name.
                        InsertDynamicSheet(data, xls);
                        InsertDynamicContent(data, xls);

                        if (data != null)
                        {

                            fr.SetValue("COMPANYNAME", GetCompanyName()); //Get Company Name
                            fr.SetValue("DAYS", DateTime.Now.Day.ToString()); //Get System date
                            fr.SetValue("MONTHS", DateTime.Now.Month.ToString());
                            fr.SetValue("YEARS", DateTime.Now.Year.ToString());
                            fr.SetValue("TIME", DateTime.Now.ToLongTimeString()); //Get System time
                            fr.SetValue("PERIOD", ddlPeriod.SelectedValue.ToString().Trim()); //Get selected period
                            fr.SetValue("USERID", this.sUserId);

                            // Run comes after the dynamic inserts so the header tags on every
                            // copied sheet are filled too.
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
                // Matches on the message text; GC.Collect is called before the user is asked to
                // narrow the range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }
            }

        }
        /// <summary>
        /// Streams the workbook as an .xls attachment, or shows a not-found message when
        /// CreateReport returned null.
        /// </summary>
        private void ExportReport()
        {
            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    xls.Save(ms);
                    // Rewinds the stream before the response is written.
                    ms.Position = 0;
                    Response.Clear();

                    Response.AddHeader("Content-Disposition", "attachment; filename=" + "WorkersQuarterMovementReport" + ".xls");
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(ms.ToArray());
                    // Sets a fileDownloadToken cookie holding the value of the hidden TokenValue
                    // field.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    // Ends the response so no page markup is appended to the file.
                    Response.End();
                }
            }
            else
            {
                MsgBoxPayroll(this.Page, MessageIcon.Info, "Data not found.", false);
            }
        }

        protected void btnExportExcel_Click(object sender, EventArgs e)
        {

            ExportReport();
        }


        
    }
}
