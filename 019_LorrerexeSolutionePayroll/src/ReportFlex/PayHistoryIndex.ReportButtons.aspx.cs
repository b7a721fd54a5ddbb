/*
 * Builds payroll history output from the user's selections on this page, runs on its button and
 * checkbox events. The Excel and preview buttons pass the selections on, while the two generate
 * buttons loop over employees. For each employee they fill a report template through FlexCel,
 * render the first sheet to A4 landscape PDF, and store the bytes in the database: one path goes
 * through an adapter upload, the other through a hand-built SQL upsert into TEASLIP. Both generate
 * paths use the shared DbConn, opening and closing it around each database step and reading
 * results from DbConn.dbDataSet, so the order of the open, read, reset and close calls matters.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using System.Data;
using System.Data.OleDb;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.IO;
using System.Data.SqlClient;

using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using PayhisProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class PayHistoryIndex : EPayrollBasePage
    {
        /// <summary>
        /// Runs the export only when Check() passes. GetPageValue() must come first so that
        /// ExportReport sees the current page selections.
        /// </summary>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            if (Check())
            {
                GetPageValue();
                ExportReport(ReportFormat.Excel);
            }
        }
        /// <summary>
        /// Unlike the Excel button, this skips Check(). It copies the filter values into session
        /// keys so they are still there after the redirect to PayHistoryReports.aspx.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            GetPageValue();
            Session["PrintBy"] = sPrintby; Session["PageFlag"] = sPageFlag; Session["Cycle"] = strCycle; Session["Difference"] = Difference; Session["UserId"] = sUserId;
            Session["EmpNoFrom"] = ddlFromEmployee.SelectedValue; Session["EmpNoTo"] = ddlToEmployee.SelectedValue;
            Session["DepFrom"] = ddlDepFrom.SelectedValue; Session["DepTo"] = ddlDepTo.SelectedValue;
            Session["CostCentreFrom"] = ddlCostcentreFrom.SelectedValue; Session["CostCentreTo"] = ddlCostcentreTo.SelectedValue;
            // The periods are stored as the trimmed display text of the selected items, not their
            // values.
            Session["PeriodFrom"] = ddlPeriodFrom.SelectedItem.Text.Trim(); Session["PeriodTo"] = ddlPeriodTo.SelectedItem.Text.Trim();
            Session["ReportFormat"] = ddlReportFormat.SelectedValue;
            Response.Redirect("PayHistoryReports.aspx");
        }

        /// <summary>
        /// Makes one PDF per employee in the profile table and uploads each through the flex report
        /// adapter. Employees with no payment rows get no PDF. Any exception for one employee is
        /// recorded and the loop goes on to the next.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            // ComparePeriod returning false blocks the run with a browser alert about the 12-month
            // limit, and nothing is generated.
            if (adpPayhis.ComparePeriod(ddlPeriodFrom.SelectedItem.Text.ToString().Trim(), ddlPeriodTo.SelectedItem.Text.ToString().Trim()) == false)
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two period distance is more than 12 months.Please retry!')</script>");
            }
            else
            {
                GetGenerateFilename();
                OpenDB();
                // A timeout of 0 lets the profile query run for as long as it needs.
                DbConn.Timeout = 0;

                int iRowCount;
                EmployeeAdapter emp = new EmployeeAdapter();
                // The employee profile is loaded into the "EMP" table of DbConn.dbDataSet. If the
                // load fails, the handler returns without generating anything or showing a
                // message.
                bool flag = emp.OpenTableEmployeeProfile(ref DbConn, false, "EMP");
                if (flag == false) return ;
                CloseDB();

                // The employee numbers are copied into a separate table because the loop below
                // resets DbConn.dbDataSet, which would otherwise remove the "EMP" rows while they
                // are being iterated.
                DataTable dtEmp = new DataTable();
                dtEmp.Columns.Add("EMP_NO", typeof(String));
                for (iRowCount = 0; iRowCount < DbConn.dbDataSet.Tables["EMP"].Rows.Count; iRowCount = iRowCount + 1)
                {
                    DataRow drowTemp = dtEmp.NewRow();
                    drowTemp["EMP_NO"] = DbConn.dbDataSet.Tables["EMP"].Rows[iRowCount]["EMP_NO"].ToString().Trim();
                    dtEmp.Rows.Add(drowTemp);
                }

                FlexReportAdapter adp = new FlexReportAdapter();
                FlexReportProfileItem item = new FlexReportProfileItem();
                // Stays true only if no employee's pass threw an exception. A skipped employee
                // (null report) does not count as a failure.
                bool bAllUploaded = true;
                for (int i = 0; i < dtEmp.Rows.Count; i++)
                {
                    try
                    {
                        DataRow drowTemp = dtEmp.Rows[i];

                        // Reset clears the tables the previous employee left in the shared data
                        // set, so LoadData starts from an empty DbConn.dbDataSet each time.
                        DbConn.dbDataSet.Reset();

                        // Returns null when the employee has no payment rows, or when building the
                        // report failed, and such employees are skipped.
                        ExcelFile xls = CreateReport(drowTemp["EMP_NO"].ToString().Trim());
                        if (xls != null)
                        {
                            MemoryStream ms = new MemoryStream();
                            using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())//Create an instance of FlexCelPdfExport
                            {
                                //You will need to include the FlexCel.Pdf dll in order to export to PDF.

                                pdf.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                                // Output is landscape A4 with all fonts replaced by the PDF
                                // standard fonts. ActiveSheet is set to 1 because only the active
                                // sheet is exported.
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(ms);  //Exports only the active sheet. To export another sheet, change the ActiveSheet
                                pdf.ExportSheet();
                                pdf.EndExport();

                                //---------------------- To upload to Database -------------------------- \\
                                byte[] byteArray = ms.ToArray();
                                ms.Read(byteArray, 0, (int)ms.Length);  // Read data from the saved stream to byteArray

                                // The same item object is reused for every employee, and each
                                // field is overwritten before every upload.
                                item.EmpNo = drowTemp["EMP_NO"].ToString().Trim();
                                item.LoginYear = strYear;
                                item.PdfReport = byteArray;
                                item.Type = "4";
                                item.UserId = sUserId;

                                OpenDB();
                                DbConn.Timeout = 0;
                                // The connection is reopened only for this upload and closed
                                // straight after, so it is not held during PDF rendering.
                                adpFlexReport.UploadToTableIRAS(ref DbConn, false, item);
                                CloseDB();
                            }
                        }
                    }
                    catch (Exception Ex) { bAllUploaded = false; }
                }

                // The alert reports overall success only when no employee's pass threw.
                if (bAllUploaded)
                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('Update to IRAS successfully!')</script>");
                else
                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('Update to IRAS failed for one or more employees.')</script>");
            }          
        }

        /// <summary>
        /// Builds the year-end EA PDF for each employee returned by LoadData(false) and upserts it
        /// into TEASLIP under cycle 'E'. It only runs when the login month is 12 and Check()
        /// passes.
        /// </summary>
        protected void btnGenerateEA_Click(object sender, EventArgs e)
        {
            // Convert.ToInt16 throws if LoginSession.Month is not numeric. Any month other than 12
            // only shows the December message.
            if (Convert.ToInt16(LoginSession.Month) == 12)
            {
                bool flag = false;
                bool bAllSaved = true;
                // The period is the login year followed by "12", so a year value Y gives the
                // period text "Y12".
                string sPeriod = LoginSession.Year + "12";
                string companyCode = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;
                if (Check())
                {
                    GetPageValue();
                    DataSet myData = LoadData(false);

                    // Each employee gets its own small DataSet built from rows filtered out of
                    // myData. The template then sees only that employee's data under the same
                    // table names.
                    foreach (DataRow dr in myData.Tables["EMP_NO"].Rows)
                    {
                        DataSet ds = new DataSet();

                        //Load Employee Table.
                        DataTable EMPNOtbl = myData.Tables["EMP_NO"].Select("EMP_NO = '" + dr["EMP_NO"] + "'").CopyToDataTable();
                        // The copy must carry the name the template expects, because
                        // CopyToDataTable returns an unnamed table.
                        EMPNOtbl.TableName = "EMP_NO";
                        // Each filtered table is checked for rows before CopyToDataTable, which
                        // throws on an empty row set. A table with no rows for this employee is
                        // left out of ds instead.
                        if (myData.Tables["TEMP"].Select("EMPCODE = '" + dr["EMP_NO"].ToString().Trim() + "'").Count() > 0)
                        {
                            DataTable TEMPtbl = myData.Tables["TEMP"].Select("EMPCODE = '" + dr["EMP_NO"].ToString().Trim() + "'").CopyToDataTable();
                            TEMPtbl.TableName = "TEMP";
                            ds.Tables.Add(TEMPtbl);
                        }
                        // Clone copies only the schema, so these parameter tables reach the
                        // template with their columns but no rows.
                        DataTable PPARAOTtbl = myData.Tables["PPARA_OT"].Clone();
                        PPARAOTtbl.TableName = "PPARA_OT";

                        DataTable PPARASFtbl = myData.Tables["PPARA_SF"].Clone();
                        PPARASFtbl.TableName = "PPARA_SF";

                        DataTable PPARARStbl = myData.Tables["PPARA_RS"].Clone();
                        PPARARStbl.TableName = "PPARA_RS";

                        if (myData.Tables["TEMP1"].Select("EMP_CODE = '" + dr["EMP_NO"].ToString().Trim() + "'").Count() > 0)
                        {
                            DataTable TEMP1tbl = myData.Tables["TEMP1"].Select("EMP_CODE = '" + dr["EMP_NO"] + "'").CopyToDataTable();
                            TEMP1tbl.TableName = "TEMP1";
                            ds.Tables.Add(TEMP1tbl);
                        }

                        if (myData.Tables["PAYTABLE"].Select("EMP_NO = '" + dr["EMP_NO"] + "'").Count() > 0)
                        {
                            DataTable PAYTABLEtbl = myData.Tables["PAYTABLE"].Select("EMP_NO = '" + dr["EMP_NO"] + "'").CopyToDataTable();
                            PAYTABLEtbl.TableName = "PAYTABLE";
                            ds.Tables.Add(PAYTABLEtbl);
                        }
                        if (myData.Tables["PAYTABLE2"].Select("EMP_NO = '" + dr["EMP_NO"] + "'").Count() > 0)
                        {
                            DataTable PAYTABLE2tbl = myData.Tables["PAYTABLE2"].Select("EMP_NO = '" + dr["EMP_NO"] + "'").CopyToDataTable();
                            PAYTABLE2tbl.TableName = "PAYTABLE2";
                            ds.Tables.Add(PAYTABLE2tbl);
                        }
                        DataTable DESCTbl = myData.Tables["DESCTEMP"].Clone();
                        DESCTbl.TableName = "DESCTEMP";
                        // The company table is added under the name COMPANY, not its source name
                        // COMTEMP.
                        DataTable COMPANYtbl = myData.Tables["COMTEMP"].Clone();
                        COMPANYtbl.TableName = "COMPANY";
                        if (myData.Tables["EMPTABLE"].Select("EMP_NO = '" + dr["EMP_NO"] + "'").Count() > 0)
                        {
                            DataTable EMPTABLEtbl = myData.Tables["EMPTABLE"].Select("EMP_NO = '" + dr["EMP_NO"] + "'").CopyToDataTable();
                            EMPTABLEtbl.TableName = "EMPTABLE";
                            ds.Tables.Add(EMPTABLEtbl);
                        }


                        // No row check is needed here, because dr itself comes from EMP_NO, so the
                        // filter always matches at least that row.
                        ds.Tables.Add(EMPNOtbl);
                        ds.Tables.Add(PPARAOTtbl);
                        ds.Tables.Add(PPARASFtbl);
                        ds.Tables.Add(PPARARStbl);
                        ds.Tables.Add(DESCTbl);
                        ds.Tables.Add(COMPANYtbl);

                        // A PDF is produced and saved only for employees who have rows in
                        // EMPTABLE. Others are skipped without affecting bAllSaved.
                        if (myData.Tables["EMPTABLE"].Select("EMP_NO = '" + dr["EMP_NO"] + "'").Count() > 0)
                        {
                            //Write to Database.
                            BaseAdapter bA = new BaseAdapter();
                            ExcelFile xls = null;

                            // A setup parameter value of "1" selects the customized dynamic-column
                            // layout, and any other value uses the standard template path.
                            if (bA.LoadSetupParam("PAYHIST_DYN_COL", "ePayroll") == "1") xls = CreateReport_Customize(ds);
                            else xls = CreateReport(ds);
                            if (xls != null)
                            {
                                using (MemoryStream ms = new MemoryStream())
                                {
                                    //Create an instance of FlexCelPdfExport
                                    using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                                    {
                                        //You will need to include the FlexCel.Pdf dll in order to export to PDF.

                                        pdf.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                                        pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                        xls.ActiveSheet = 1;
                                        pdf.Workbook = xls;
                                        pdf.BeginExport(ms); //Exports only the active sheet. To export another sheet, change the ActiveSheet
                                        pdf.ExportSheet();
                                        pdf.EndExport();
                                        // The stream is rewound after the export before its
                                        // contents are copied out.
                                        ms.Position = 0;
                                        ms.ToArray();
                                        System.IO.Stream fileStream = new System.IO.MemoryStream(ms.ToArray());
                                        System.IO.BinaryReader br = new System.IO.BinaryReader(fileStream);
                                        Byte[] exportData = br.ReadBytes((int)fileStream.Length);
                                        // The PDF bytes become a hexadecimal binary literal for
                                        // the SQL text. For example, bytes 0x25 0x50 give "25-50"
                                        // from BitConverter, which becomes "0x2550" once the
                                        // dashes are removed.
                                        string uploadData = "0x" + System.BitConverter.ToString(exportData).Replace("-", string.Empty);

                                        OpenDB();

                                        // Single quotes are doubled so the values stay inside
                                        // their SQL string literals. For example, a'b becomes
                                        // a''b.
                                        string sEmpNoSql = dr["EMP_NO"].ToString().Trim().Replace("'", "''");
                                        string sPeriodSql = sPeriod.Replace("'", "''");
                                        string sUserIdSql = (string.Empty + EPayrollSession.sUserId).Replace("'", "''");

                                        // Updates TPAYHIS if a row already exists for this
                                        // employee, period and cycle 'E', and inserts a new row
                                        // otherwise. The INSERT is positional, so its value count
                                        // and order must match the TEASLIP column layout, with the
                                        // user id in the seventh position and the PDF last.
                                        String SQLStatement = "IF EXISTS (SELECT * FROM TEASLIP where EMPNO='" + sEmpNoSql + "' and PERIOD='" + sPeriodSql + "' and CYCLE='E' ) " +
                                       " BEGIN " +
                                       " UPDATE TEASLIP SET " +
                                       " TPAYHIS = " + uploadData +
                                       " WHERE EMPNO = '" + sEmpNoSql +
                                       "' and PERIOD = '" + sPeriodSql + "' and CYCLE = 'E' " +
                                       " END " +
                                       " ELSE " +
                                       " BEGIN " +
                                       " INSERT INTO TEASLIP VALUES('" +
                                       sEmpNoSql + "','" +
                                       sPeriodSql + "', 'E', '','','', '" + sUserIdSql + "','', '' ,'','','',''," + uploadData + ")" +
                                       " END ";
                                        // flag is overwritten for every employee; any failure is
                                        // kept in bAllSaved for the message below.
                                        flag = DbConn.ExecuteNonQuery(SQLStatement, false);
                                        // One failed statement marks the whole run as partial
                                        // without stopping the loop.
                                        if (!flag) bAllSaved = false;

                                        CloseDB();
                                    }
                                }
                            }
                        }
                    }

                    // Success is reported only if every executed statement returned true.
                    if (bAllSaved)
                        MsgBoxPayroll(Page, MessageIcon.Success, "Generate Successfully.");
                    else
                        MsgBoxPayroll(Page, MessageIcon.Info, "Generate failed for one or more employees.");
                }
            }
            else
            {
                MsgBoxPayroll(Page, MessageIcon.Info, "You can only generate E-EA in December.");
            }
        }

        /// <summary>
        /// Full month selects every cycle in both lists, and unchecking it clears every cycle in
        /// both lists. LoadData later reads these selections to build the cycle filter.
        /// </summary>
        protected void ckbFullMonth_CheckedChanged(object sender, EventArgs e)
        {
            if (ckbFullMonth.Checked == true)
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                {
                    ckbCycle1.Items[i].Selected = true;
                }
                for (int i = 0; i < ckbCycle2.Items.Count; i++)
                {
                    ckbCycle2.Items[i].Selected = true;
                }

                // The lists are disabled while full month is checked so that no single cycle can
                // be deselected.
                ckbCycle1.Enabled = false;
                ckbCycle2.Enabled = false;
            }
            else
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                {
                    ckbCycle1.Items[i].Selected = false;
                }
                for (int i = 0; i < ckbCycle2.Items.Count; i++)
                {
                    ckbCycle2.Items[i].Selected = false;
                }

                ckbCycle1.Enabled = true;
                ckbCycle2.Enabled = true;
            }
        }

        /// <summary>
        /// Fills the fixed template for one employee from LoadData and returns the filled workbook.
        /// It returns null when there is no payment data or when an error occurs, and shows a
        /// message in the error case.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport(string sEmpNo)
        {
            try
            {
                XlsFile xls = new XlsFile(true);

                String sFileName = "Template/PayHistoryReport_2DB.xls";
                if (!string.IsNullOrEmpty(sFileName))
                {
                    // MapPath resolves the relative template path against this page's location.
                    xls.Open(MapPath(sFileName));

                    using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                    {
                        DataSet ds = null;

                        ds = new DataSet();
                        // LoadData returns null when the employee has no payment rows, and that
                        // null leads to the null return below.
                        ds = LoadData(sEmpNo);

                        if (ds != null)
                        {
                            fr.AddTable(ds);
                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            // An empty query code is shown as "ALL" in the report header.
                            fr.SetValue("query", ((!string.IsNullOrEmpty(EPayrollSession.QueryCode)) ? EPayrollSession.QueryCode : "ALL"));
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            fr.SetValue("UserId", sUserId);
                            fr.SetValue("Month", strMonth.Trim());
                            fr.SetValue("PeriodFromAndTo", ddlPeriodFrom.Text.Trim() + " To " + ddlPeriodTo.Text.Trim());

                            // Run replaces the template's tags with the data set rows and the
                            // values set above, directly in xls.
                            fr.Run(xls);

                            return xls;

                        }
                        return null;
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
                // The exception message is searched for the text "OutOfMemoryException". On a
                // match, a garbage collection is forced and the user is asked to narrow the range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                MsgBox.ErrPrompt(Page, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Adjusts the chosen template with Aspose.Cells first, then fills the adjusted copy with
        /// FlexCel from the given data set. It returns null when dataSet is null.
        /// </summary>
        private ExcelFile CreateReport(DataSet dataSet)
        {
            XlsFile xls = new XlsFile(true);

            string query = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryCode;
            query = query == "" ? "ALL" : query;

            // The template choice depends on the month taken from characters 4 and 5 of the
            // from-period text. For text ending "07", int.Parse of "07" gives 7. It also depends
            // on sPrintby.
            string sFileName = GetGenerateFilename(int.Parse(ddlPeriodFrom.SelectedItem.Text.ToString().Trim().Substring(4, 2)), sPrintby);

            Aspose.Cells.Workbook wb = new Aspose.Cells.Workbook();

            wb.Open(MapPath(sFileName));

            Aspose.Cells.Worksheets sheets = wb.Worksheets;

            // get first worksheet
            Aspose.Cells.Worksheet sheet = sheets[0];

            // Access cells of the worksheet
            Aspose.Cells.Cells cells = sheet.Cells;
            // Cells B1 and C1 of the template serve as style samples: one for numbers without
            // decimals, one for numbers with decimals.
            Aspose.Cells.Style NoDecimalStyle = cells[0, 1].GetStyle();
            Aspose.Cells.Style HaveDecimalStyle = cells[0, 2].GetStyle();
            Aspose.Cells.Row row = null;
            // Only the NumberFormat flag is set, so ApplyStyle below changes number formats and
            // leaves fonts, borders and fills alone.
            Aspose.Cells.StyleFlag style = new Aspose.Cells.StyleFlag();
            style.NumberFormat = true;

            // For MALAYSIA the template is used as is. Every other country gets the header and
            // number-format edits below.
            if (EPayrollSession.Country != "MALAYSIA")
            {
                // Print-by values E, DD and CD, compared after trimming and upper-casing, use the
                // header layout. Every other value only relabels B6 and reformats two rows.
                if (sPrintby.Trim().ToUpper() == "E" || sPrintby.Trim().ToUpper() == "DD" || sPrintby.Trim().ToUpper() == "CD")
                {
                    cells[0, 0].PutValue("<#EMPTABLE.COMPANYNAME>");

                    string sRegNo = string.Empty;
                    // With both boxes ticked, the line reads "Company Reg. No: <tag>  CPF Acc. No:
                    // <tag>". With only the CPF box ticked, it uses the "CPF ACC. No:" wording.
                    if (chkIncRCB.Checked == true) { sRegNo += "Company Reg. No: <#STATUTORY.COM_REGNO>"; }
                    if (chkIncErCPFAcc.Checked == true) { sRegNo += !string.IsNullOrEmpty(sRegNo) ? "  CPF Acc. No: <#STATUTORY.ERCPF_ACCNO>" : "CPF ACC. No: <#STATUTORY.ERCPF_ACCNO>"; }

                    cells[1, 0].PutValue(sRegNo);

                    // With no registration line, row 2 is hidden and the User ID label moves down
                    // to M3/N3. The other branch shows row 2 at row 1's height and puts the label
                    // in M2/N2.
                    if (chkIncErCPFAcc.Checked == false && chkIncRCB.Checked == false)
                    {
                        cells.HideRow(1);
                        cells["M3"].PutValue("User ID:");
                        cells["N3"].PutValue("<#UserId>");
                        cells["M2"].PutValue("");
                        cells["N2"].PutValue("");
                    }
                    else
                    {
                        cells.UnhideRow(1, cells.GetRowHeight(0));
                        cells["M3"].PutValue("");
                        cells["N3"].PutValue("");
                        cells["M2"].PutValue("User ID:");
                        cells["N2"].PutValue("<#UserId>");
                    }

                    if (EPayrollSession.Country == "INDONESIA")
                        cells["C11"].PutValue("JST");
                    else
                        cells["C11"].PutValue("TAX");
              
                    // Row indexes are zero-based, so rows 12 and 15 are spreadsheet rows 13 and
                    // 16. NoDecimal "F" picks the no-decimal sample style.
                    row = wb.Worksheets[0].Cells.Rows[12];
                    row.ApplyStyle((EPayrollSession.NoDecimal == "F") ? NoDecimalStyle : HaveDecimalStyle, style);

                    row = wb.Worksheets[0].Cells.Rows[15];
                    row.ApplyStyle((EPayrollSession.NoDecimal == "F") ? NoDecimalStyle : HaveDecimalStyle, style);
                }
                else
                {
                    if (EPayrollSession.Country == "INDONESIA")
                        cells["B6"].PutValue("JST");
                    else
                        cells["B6"].PutValue("CPF");

                    // In this layout the amount rows are zero-based rows 7 and 10, that is
                    // spreadsheet rows 8 and 11.
                    row = wb.Worksheets[0].Cells.Rows[7];
                    row.ApplyStyle((EPayrollSession.NoDecimal == "F") ? NoDecimalStyle : HaveDecimalStyle, style);

                    row = wb.Worksheets[0].Cells.Rows[10];
                    row.ApplyStyle((EPayrollSession.NoDecimal == "F") ? NoDecimalStyle : HaveDecimalStyle, style);
                }
            }//End If

            //Save ExcelFile
            string sWorkFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + Path.GetExtension(sFileName));
            // A GUID file name in the temp folder keeps concurrent requests from overwriting each
            // other's copies. The template's extension is kept so the saved file format matches
            // it.
            wb.Save(sWorkFile);

            // The edited workbook is saved to a separate working copy before FlexCel opens it, so the
            // Aspose changes above are what the report runs on.
            if (!string.IsNullOrEmpty(sFileName))
            {
                // The working copy is deleted even when Open throws, so no temp file remains.
                try { xls.Open(sWorkFile); }
                finally { File.Delete(sWorkFile); }


                using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                {
                    if (dataSet != null)
                    {
                        fr.AddTable(dataSet);

                        fr.SetValue("CompanyName", GetCompanyName());
                        fr.SetValue("query", ((!string.IsNullOrEmpty(EPayrollSession.QueryCode)) ? EPayrollSession.QueryCode : "ALL"));
                        fr.SetValue("Days", DateTime.Now.Day.ToString());
                        fr.SetValue("Months", DateTime.Now.Month.ToString());
                        fr.SetValue("Years", DateTime.Now.Year.ToString());
                        fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                        fr.SetValue("UserId", sUserId);
                        fr.SetValue("PeriodFromAndTo", " From Period " + ddlPeriodFrom.SelectedItem.Text.ToString().Trim() + " To Period " + ddlPeriodTo.SelectedItem.Text.ToString().Trim());
                        fr.SetValue("EmpNoFrom", ddlFromEmployee.SelectedValue);
                        fr.SetValue("EmpNoTo", ddlToEmployee.SelectedValue);
                        fr.SetValue("DepFrom", ddlDepFrom.SelectedItem.Value.Trim());
                        fr.SetValue("DepTo", ddlDepTo.SelectedItem.Value.Trim());
                        fr.SetValue("CenterFrom", ddlCostcentreFrom.SelectedItem.Value.Trim());
                        fr.SetValue("CenterTo", ddlCostcentreTo.SelectedItem.Value.Trim());
                        fr.SetValue("Month", strMonth.Trim());

                        // A page flag of "0" leaves the Paging tag empty, and any other value sets
                        // it to "P".
                        if (sPageFlag == "0")
                        {
                            fr.SetValue("Paging", "");
                        }
                        else
                        {
                            fr.SetValue("Paging", "P");
                        }

                        fr.Run(xls);

                        return xls;
                    }
                    return null;
                }
            }
            else
            {
                MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return null;
            }
        }

        /// <summary>
        /// Loads EMPTABLE, PAYTABLE and PAYTABLE2 for one employee (from and to are both sEmpNo)
        /// over the selected periods and cycles. As a side effect it rewrites the strCycle field.
        /// </summary>
        public DataSet LoadData(string sEmpNo)
        {
            PayhisProfileItem item = new PayhisProfileItem();
            item.PeriodFrom = ddlPeriodFrom.Text.Trim();
            item.PeriodTo = ddlPeriodTo.Text.Trim();
            item.EmpNoFrom = sEmpNo;
            item.EmpNoTo = sEmpNo;

            string sTemp = "";
            this.strCycle = "";

            // Every selected cycle value from both lists is followed by the three-character
            // separator "','". For example, selected values A and B give "A','B','".
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    sTemp = ckbCycle1.Items[i].Value.ToString() + "','";
                    this.strCycle = this.strCycle + sTemp;
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    sTemp = ckbCycle2.Items[i].Value.ToString() + "','";
                    this.strCycle = this.strCycle + sTemp;
                }
            }

            // The last three characters, the trailing separator, are dropped, so the example
            // becomes "A','B". With nothing selected, strCycle stays empty.
            if (this.strCycle.Length > 3)
            {
                this.strCycle = strCycle.Substring(0, this.strCycle.Length - 3);
            }
            item.Cycle = this.strCycle;
            // The print-by value is fixed at "E" here, whatever is chosen on the page.
            item.Printby = "E";

            OpenDB();
            DbConn.Timeout = 0;
            bool flag1 = adpPayhis.OpenEmpTableToDB(ref DbConn, false, "EMPTABLE", item);
            bool flag2 = adpPayhis.OpenPaymentTableToDB(ref DbConn, false, "PAYTABLE", "PAYTABLE2", item);

            // Having no payment rows in either table is reported as null, and both CreateReport
            // callers treat null as nothing to print.
            if (DbConn.dbDataSet.Tables["PAYTABLE"].Rows.Count == 0 && DbConn.dbDataSet.Tables["PAYTABLE2"].Rows.Count == 0)
            {
                CloseDB();
                return null;
            }
            else
            {
                CloseDB();
                // The shared DbConn.dbDataSet itself is returned after the connection is closed,
                // so the tables stay readable but a later Reset also clears them for the caller.
                return (DbConn.dbDataSet);
            }
        }


    }
}
