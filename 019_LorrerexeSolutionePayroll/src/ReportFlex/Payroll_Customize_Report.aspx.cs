/*
 * Builds a downloadable payroll Excel report for one company, a set of payment types and a set of
 * pay cycles. Page_Load prepares the query filters on every request and fills the selection
 * controls only on the first load. The Excel button runs GetValue, which turns the selections into
 * reportUtil and queryObj, and then ExportReport. CreateReport copies the template to a
 * per-request work file and loads data through the report service. WriteExcel uses Aspose.Cells to
 * lay out FlexCel tags in that copy, then FlexCel fills it in memory and the result is streamed to
 * the browser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;
using Lorrerex.Misc;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.Controls;
using System.Data;
using System.IO;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Data.SqlClient;
using System.Diagnostics;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.UltraWebGrid;
using System.Drawing;
using Lorrerex.Web.Misc;
using Lorrerex.Misc.Utility.ePayroll;
using FlexCel.Report;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.AddOn;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class Payroll_Customize_Report : EPayrollBasePage
    {
        /// <summary>
        /// Taken from the base page on every Page_Load and passed to each service call, so it is
        /// also set during the export postback.
        /// </summary>
        AccessToken accesstoken;
        /// <summary>
        /// Rebuilt on every request, and again by GetValue; the instance from GetValue does not set
        /// AccessQuery.
        /// </summary>
        private Query queryObj;
        private CodeBALClient codeBAL;
        private CompanyBALClient companyBAL;
        /// <summary>
        /// Null until GetValue runs; LoadData passes it to the report service, so GetValue must
        /// come before CreateReport.
        /// </summary>
        private ReportUtility reportUtil;
        private ReportBALClient reportBAL;

        /// <summary>
        /// The filters are built before the postback check so that button handlers have them; the
        /// controls are bound only on the first load so that user selections survive postbacks.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = base.GetAccessToken();
            queryObj = new Query();
            queryObj.XQuery = EPayrollSession.XQuery;
            queryObj.UQuery = EMSGlobal.UserQuery();
            queryObj.WQuery = ReportEngine.HideWage();
            queryObj.AccessQuery = "Y";
            if (!Page.IsPostBack)
            {
                OpenDB();
                BindCompany();
                PayType();
                CheckBoxList_AutoSelect();
                CloseDB();
            }
        }

        /// <summary>
        /// Binds a fixed five-row Desc/Code table to the pay type selector; GetValue later reads
        /// the chosen codes through mtsPayType.Value.
        /// </summary>
        protected void PayType()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Desc");
            dt.Columns.Add("Code");

            DataRow dr = dt.NewRow();
            dr["Desc"] = "COMPANY";
            dr["Code"] = "COM";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Desc"] = "COST CENTER";
            dr["Code"] = "CST";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Desc"] = "BANK";
            dr["Code"] = "BANK";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Desc"] = "CASH";
            dr["Code"] = "CASH";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Desc"] = "CHEQ";
            dr["Code"] = "CHEQ";
            dt.Rows.Add(dr);


            mtsPayType.DataBind(dt);


        }

        /// <summary>
        /// Loads the company code and name list with the current query and token, then removes the
        /// ALL and NONE entries so that only a real company can be selected.
        /// </summary>
        protected void BindCompany()
        {
            codeBAL = new CodeBALClient();
            companyBAL = new CompanyBALClient();
            DataTable dt = companyBAL.LoadCodeandNamebyQuery(queryObj, accesstoken).Tables[0];
            // Select returns an array of rows rather than a live view, so removing those rows from
            // the table inside the loop does not disturb the iteration.
            DataRow[] results = dt.Select("COMPANYCODE= 'ALL' OR COMPANYCODE= 'NONE'");

            if (results.Length > 0)
            {
                foreach (DataRow dr in results)
                {
                    dt.Rows.Remove(dr);
                }
            }
            ddlCompany.DataSource = dt;
            ddlCompany.DataBind();
        }

        /// <summary>
        /// Copies the current selections into a new ReportUtility and rebuilds queryObj; if no pay
        /// type is ticked, every pay type is selected first.
        /// </summary>
        private void GetValue()
        {

            if (mtsPayType.Value.Trim() == "") mtsPayType.ClickOnCheckAll(true);
            reportUtil = new ReportUtility();
            reportUtil.Company = ddlCompany.SelectedValue;
            reportUtil.PERIODFROMTO = LoginSession.Period;
            reportUtil.Cycle = GetCycle();
            reportUtil.Country = EPayrollSession.Country;
            // Removes every occurrence of "ALL','" so that the select-all marker is not sent as a
            // code; for example, "ALL','BANK','CASH" becomes "BANK','CASH".
            reportUtil.ReportType = mtsPayType.Value.Replace("ALL','", "");
            // A fixed list of three pay codes that uses the same "','" separator as the cycle and
            // pay type values.
            reportUtil.Paycode = "BANKAMT','CASHAMT','CHEQAMT";
            queryObj = new Query();
            queryObj.XQuery = EPayrollSession.XQuery;
            queryObj.UQuery = EMSGlobal.UserQuery();
            queryObj.WQuery = ReportEngine.HideWage();

        }

        /// <summary>
        /// Ticks, in either cycle list, every item whose value equals the cycle in the session
        /// LoginToken; a missing LoginToken makes the cast yield null and the Cycle access throw.
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            string _cycle = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();
            for (int ii = 0; ii < ckbCycle1.Items.Count; ii++)
            {
                if (ckbCycle1.Items[ii].Value == _cycle)
                    ckbCycle1.Items[ii].Selected = true;
            }
            for (int ii = 0; ii < ckbCycle2.Items.Count; ii++)
            {
                if (ckbCycle2.Items[ii].Value == _cycle)
                    ckbCycle2.Items[ii].Selected = true;
            }
        }

        /// <summary>
        /// Joins the values of the ticked items from both cycle lists with the "','" separator and
        /// then drops the trailing separator.
        /// </summary>
        private string GetCycle()
        {
            string _cyclecode = "";
            string _cycleitem = "";
            for (int ii = 0; ii < ckbCycle1.Items.Count; ii++)
            {
                if (ckbCycle1.Items[ii].Selected)
                {
                    _cyclecode = ckbCycle1.Items[ii].Value.ToString() + "','";
                    _cycleitem += _cyclecode;
                }
            }
            for (int ii = 0; ii < ckbCycle2.Items.Count; ii++)
            {
                if (ckbCycle2.Items[ii].Selected)
                {
                    _cyclecode = ckbCycle2.Items[ii].Value.ToString() + "','";
                    _cycleitem += _cyclecode;
                }
            }
            // Each ticked item adds its value plus three separator characters; for example,
            // ticking A and B gives "A','B','", which is length 8, so trimming three characters
            // gives "A','B". With nothing ticked the result stays "".
            if (_cycleitem.Length > 3)
            {
                _cycleitem = _cycleitem.Substring(0, _cycleitem.Length - 3);
            }

            // Full Month overrides any individual ticks with a fixed list of all cycle codes.
            if (ckbFullMonth.Checked)
                _cycleitem = "E','M','S','B','1','2','3','4','5";
            return _cycleitem;
        }

        /// <summary>
        /// Same walk as GetCycle but uses the item text and ", "; for example, ticking "Cycle 1"
        /// and "Cycle 2" gives "Cycle 1, Cycle 2". The result is shown in the report as
        /// CycleDescription.
        /// </summary>
        private string GetCycleDescription()
        {
            string _cyclecode = "";
            string _cycleitem = "";
            for (int ii = 0; ii < ckbCycle1.Items.Count; ii++)
            {
                if (ckbCycle1.Items[ii].Selected)
                {
                    _cyclecode = ckbCycle1.Items[ii].Text.ToString() + ", ";
                    _cycleitem += _cyclecode;
                }
            }
            for (int ii = 0; ii < ckbCycle2.Items.Count; ii++)
            {
                if (ckbCycle2.Items[ii].Selected)
                {
                    _cyclecode = ckbCycle2.Items[ii].Text.ToString() + ", ";
                    _cycleitem += _cyclecode;
                }
            }
            // Removes the trailing ", " whenever at least one item was added.
            if (_cycleitem.Length != 0)
                _cycleitem = _cycleitem.Substring(0, _cycleitem.Length - 2);

            if (ckbFullMonth.Checked)
                _cycleitem = "Full Month";
            return _cycleitem;
        }

        /// <summary>
        /// GetValue must run first, because CreateReport's LoadData depends on reportUtil and the
        /// rebuilt queryObj.
        /// </summary>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            GetValue();
            ExportReport(ReportFormat.Excel);
        }

        /// <summary>
        /// Sends the workbook as an attachment named Payroll.xls. When CreateReport returns null,
        /// nothing is written and the page renders normally, showing any message it queued.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            FlexCel.Core.ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    xls.Save(memoryStream);
                    memoryStream.Position = 0;

                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=Payroll.xls");
                    // The length is taken from the stream after saving, so it matches the bytes
                    // written by BinaryWrite.
                    Response.AddHeader("Content-Length", memoryStream.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(memoryStream.ToArray());
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();                                        
                    // Response.End stops page processing after the file is sent; the using block
                    // still disposes the stream as the request unwinds.
                    Response.End();                    
                }
            }
        }

        /// <summary>
        /// Chooses the template, makes a private copy, has WriteExcel lay out that copy, then runs
        /// FlexCel over it. Any exception becomes an error message and a null return.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport()
        {
            string _workFile = null;
            try
            {
                FlexCel.XlsAdapter.XlsFile xls = new XlsFile(true);
                string _filePath = "Template/PayrollCustomizeReport.xls";

                string _xlsFilePath = "";
                // Looks for a file with the template's name, PayrollCustomizeReport.xls, in the
                // upload folder one level up.
                _xlsFilePath = Server.MapPath("../Upload/ReportFlex/" + _filePath.Split('/')[1]);
                string _destPath = Server.MapPath("Template");

                // uploaded template replaces the default one
                string _srcPath = Server.MapPath(_filePath);
                if (File.Exists(_xlsFilePath))
                {
                    _srcPath = _xlsFilePath;
                }
                // Each request works on its own copy of the template in the Template folder.
                _filePath = "Template/PayrollCustomizeReport_" + Guid.NewGuid().ToString("N") + ".xls";
                _workFile = Path.Combine(_destPath, Path.GetFileName(_filePath));
                File.Copy(_srcPath, _workFile);

                DataSet dsMain = new DataSet();
                // LoadData uses the reportUtil that GetValue prepared.
                dsMain = this.LoadData();

                //Write Excel
                WriteExcel(dsMain, _filePath);

                string reportPath = _filePath;
                if (!string.IsNullOrEmpty(reportPath))
                {
                    //Load Report File
                    xls.Open(MapPath(reportPath));

                    using (FlexCelReport flexCelReport = new FlexCelReport())
                    {
                        #region Prepare Data
                        if (dsMain != null)
                        {
                            // An empty or missing Result table only queues a message; the report
                            // still runs and the workbook is still returned and downloaded.
                            if (dsMain.Tables["Result"] == null || dsMain.Tables["Result"].Rows.Count == 0)
                                MsgBoxPayroll(this, MessageIcon.Error, "No data generated.");
                            // Every table in the DataSet becomes a FlexCel data source under its
                            // own name; the tags and named ranges that WriteExcel wrote are
                            // resolved against these tables.
                            flexCelReport.AddTable(dsMain);
                            flexCelReport.SetValue("CompanyName", ddlCompany.SelectedItem.Text);
                            flexCelReport.SetValue("Period", LoginSession.Period);
                            flexCelReport.SetValue("CycleDescription", GetCycleDescription());
                            // Day, month and year are passed as separate strings; Time uses the
                            // long time format of the current culture.
                            flexCelReport.SetValue("Days", DateTime.Now.Day.ToString());
                            flexCelReport.SetValue("Months", DateTime.Now.Month.ToString());
                            flexCelReport.SetValue("Years", DateTime.Now.Year.ToString());
                            flexCelReport.SetValue("Time", DateTime.Now.ToLongTimeString());
                            flexCelReport.SetValue("UserId", EPayrollSession.sUserId);

                            flexCelReport.Run(xls);

                            return xls;
                        }
                        else
                            return null;
                        #endregion
                    }
                }
                else
                    MsgBoxPayroll(Page, MessageIcon.Error, "Invalid file path for template!");

                return null;
            }
            catch (Exception ex)
            {
                // The out-of-memory case is recognised by the text of the exception message, not
                // by its type.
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
            finally
            {
                // Runs on success and on failure. The returned workbook is already held in memory
                // by xls, so deleting the work copy does not affect it.
                if (_workFile != null && File.Exists(_workFile))
                    File.Delete(_workFile);
            }
        }

        /// <summary>
        /// Rewrites the first two sheets of the work copy with Aspose.Cells. Sheet 0 gets a flat
        /// detail band. Sheet 1 also gets a grouping band, __Main__, with per-group totals and a
        /// grand total.
        /// </summary>
        private void WriteExcel(DataSet ds, string FileName)
        {
            Aspose.Cells.Workbook templateWb = new Aspose.Cells.Workbook();
            Aspose.Cells.Worksheet ws = null;
            templateWb.Open(Server.MapPath(FileName));
            for (int i = 0; i < 2; i++)
            {
                Aspose.Cells.Cells myCells = null;
                Aspose.Cells.Range dataRangeResult = null;
                ws = templateWb.Worksheets[i];
                myCells = ws.Cells;
                // Deletes 500 rows starting at zero-based row 5 (Excel rows 6 to 505) to clear the
                // old layout; A5 and B5 lie above that block, so the styles read from them
                // survive.
                myCells.DeleteRows(5, 500, true);
                int rowIndex = 0;
                int rowIndexStart = 5;
                int colIndex = 0;
                // Zero-based rows. On sheet 0, details are on row 6 and totals on row 7. On sheet
                // 1, details are on row 7, group totals on row 8 and the grand total on row 10.
                int rowIndexResult = i == 0 ? 6 : 7;
                int resultColIndex = 0;
                int rowIndexAgg = i == 0 ? 7 : 8;

                Aspose.Cells.Style style = myCells["A5"].GetStyle();
                Aspose.Cells.Style style1 = myCells["B5"].GetStyle();

                if (i == 0)
                {
                    // The range width counts every Result column, including the excluded ones, so
                    // it can be wider than the tags actually written.
                    dataRangeResult = ws.Cells.CreateRange(rowIndexResult, 0, 1, ds.Tables["Result"].Columns.Count);
                    dataRangeResult.Name = "__Result" + i.ToString() + "__";
                }
                else
                {
                    // On sheet 1 the Main band spans rows 6 to 9. It holds the <#Main.GB> label,
                    // the Result1 row and the group total on row 8, and leaves the grand total on
                    // row 10 outside the band.
                    dataRangeResult = ws.Cells.CreateRange(rowIndexResult - 1, 0, 4, ds.Tables["Result"].Columns.Count);
                    dataRangeResult.Name = "__Main__";

                    dataRangeResult = ws.Cells.CreateRange(rowIndexResult, 0, 1, ds.Tables["Result"].Columns.Count);
                    dataRangeResult.Name = "__Result" + i.ToString() + "__";

                    myCells[rowIndexResult - 1, 0].PutValue("<#Main.GB>", true);
                    myCells[rowIndexResult - 1, 0].SetStyle(style);
                }

                //Header
                string[] Header = ds.Tables["Header"].Rows[0][0].ToString().Split(',');
                // Header names come from the first cell of the Header table as a comma list and
                // are placed from column 0. They line up with the detail columns only when that
                // list matches the non-excluded Result columns in the same order.
                int rowIndexHeader = 0;
                for (int c = 0; c < Header.Length; c++)
                {                       
                    myCells[rowIndexStart, rowIndexHeader].PutValue(GetHeader(Header[c].ToString()), true);
                    myCells[rowIndexStart, rowIndexHeader].SetStyle(style);
                    myCells[rowIndexStart, rowIndexHeader].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                    myCells[rowIndexStart, rowIndexHeader].Style.Font.IsBold = true;
                    rowIndexHeader++;
                }

                //Details
                for (int c = 0; c < ds.Tables["Result"].Columns.Count; c++)
                {
                    // LINK_ID, Count, PERIOD and GB get no column of their own; Count is still
                    // summed for Total Employee and GB is used as the group label.
                    if (ds.Tables["Result"].Columns[c].ColumnName != "LINK_ID" && ds.Tables["Result"].Columns[c].ColumnName != "Count" && ds.Tables["Result"].Columns[c].ColumnName != "PERIOD" && ds.Tables["Result"].Columns[c].ColumnName != "GB")
                    {
                        // For example, column BASIC on sheet 1 becomes the tag <#Result1.BASIC>.
                        myCells[rowIndexResult, rowIndex].PutValue("<#Result" + i.ToString() + "." + ds.Tables["Result"].Columns[c].ColumnName + ">", true);
                        myCells[rowIndexResult, rowIndex].SetStyle(style1);                        
                        if(ds.Tables["Result"].Columns[c].ColumnName == "HIRED_DATE" || ds.Tables["Result"].Columns[c].ColumnName == "TERMINATION_DATE")
                            myCells[rowIndexResult, rowIndex].Style.Custom = "dd/MM/yyyy";

                        //Aggregate                        
                        if (rowIndex == 0)
                        {
                            // Written into the first displayed column. If that column is not in
                            // the list below, the sum written next replaces this label.
                            myCells[rowIndexAgg, resultColIndex].PutValue("Total Employee: <#Aggregate(sum;Result" + i.ToString() + ".Count)>", true);
                            myCells[rowIndexAgg, resultColIndex].SetStyle(style);

                            if (i == 1)
                            {
                                myCells[rowIndexAgg + 2, resultColIndex].PutValue("Grand Total: <#Aggregate(sum;Result" + i.ToString() + ".Count)>", true);
                                myCells[rowIndexAgg + 2, resultColIndex].SetStyle(style);
                            }
                            
                        }

                        // Only columns outside this list of text, date and descriptive columns get
                        // a sum total.
                        if (ds.Tables["Result"].Columns[c].ColumnName != "EMP_NO" && ds.Tables["Result"].Columns[c].ColumnName != "EMP_NAME" 
                            && ds.Tables["Result"].Columns[c].ColumnName != "HIRED_DATE" && ds.Tables["Result"].Columns[c].ColumnName != "TERMINATION_DATE"
                            && ds.Tables["Result"].Columns[c].ColumnName != "NEW_SALARY" && ds.Tables["Result"].Columns[c].ColumnName != "Remark1"
                            && ds.Tables["Result"].Columns[c].ColumnName != "Remark2" && ds.Tables["Result"].Columns[c].ColumnName != "Years_Served"
                            && ds.Tables["Result"].Columns[c].ColumnName != "Cost_Center" && ds.Tables["Result"].Columns[c].ColumnName != "Designation")
                        {
                            myCells[rowIndexAgg, resultColIndex].PutValue("<#Aggregate(sum;Result" + i.ToString() + "." + ds.Tables["Result"].Columns[c].ColumnName + ")>", true);
                            myCells[rowIndexAgg, resultColIndex].SetStyle(style1);
                            myCells[rowIndexAgg, resultColIndex].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

                            if (i == 1)
                            {
                                myCells[rowIndexAgg + 2, resultColIndex].PutValue("<#Aggregate(sum;Result" + i.ToString() + "." + ds.Tables["Result"].Columns[c].ColumnName + ")>", true);
                                myCells[rowIndexAgg + 2, resultColIndex].SetStyle(style1);
                                myCells[rowIndexAgg + 2, resultColIndex].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                                myCells[rowIndexAgg + 2, resultColIndex].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Double;
                            }
                        }

                        // Both counters advance only for displayed columns, so the tag, total and
                        // header positions skip the excluded columns.
                        rowIndex++;
                        resultColIndex++;
                    }
                }
            }
           
            //Save excel
            templateWb.Save(MapPath(FileName));
            // After saving, closes or kills every process named Excel on the server.
            KillProcess("Excel");
        }

        /// <summary>
        /// Maps known column codes to display labels; for example, "CPFEE" becomes "Employee CPF",
        /// and any unlisted code, such as "EMP_NAME", is returned unchanged.
        /// </summary>
        public string GetHeader(string Header)
        {
            switch (Header)
            {
                case "BASIC":
                    Header = "Wages";
                    break;
                case "GROSS_WAGE":
                    Header = "Gross Wage";
                    break;
                case "CPFEE":
                    Header = "Employee CPF";
                    break;
                case "CPFER":
                    Header = "Employer CPF";
                    break;
                case "NETT_WAGE":
                    Header = "Net Pay";
                    break;
                case "TOTAL_CPF":
                    Header = "Total CPF";
                    break;
                case "EPFEE":
                    Header = "EPF Employee";
                    break;
                case "TAX_WAGE_NORMAL":
                    Header = "Tax Wage Normal";
                    break;
                case "TOTAL_EPF":
                    Header = "Total EPF";
                    break;
                case "EIS_EMP":
                    Header = "EIS Employee";
                    break;
                case "EPFVOL_EMP":
                    Header = "EPF Vol Employee";
                    break;
                case "SOCSO_EMP":
                    Header = "SOCSO Employee";
                    break;
                case "PCB_WAGE":
                    Header = "PCB Wage";
                    break;
                case "SOCSO_WAGE":
                    Header = "SOCSO Wage";
                    break;
            }
            return Header;
        }

        /// <summary>
        /// Creates a new report service client for each call and passes it the selections and
        /// filters built by GetValue.
        /// </summary>
        private DataSet LoadData()
        {
            reportBAL = new ReportBALClient();
            return reportBAL.LoadPayrollCustomize(reportUtil, queryObj, accesstoken);
        }

        /// <summary>
        /// Asks each process with the given name to close its main window and kills it when
        /// CloseMainWindow returns false. All exceptions are ignored so that the export continues.
        /// </summary>
        public void KillProcess(string processName)
        {
            Process myproc = new Process();
            try
            {
                foreach (Process thisproc in Process.GetProcessesByName(processName))
                {
                    if (!thisproc.CloseMainWindow())
                    {
                        thisproc.Kill();
                    }
                }
            }
            catch (Exception Exc)
            {
            }
        }
    }
}
