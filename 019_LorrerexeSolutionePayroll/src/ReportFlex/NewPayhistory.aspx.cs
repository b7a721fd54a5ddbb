/*
 * Builds per-employee pay-history reports from an Excel template, turns each into a landscape A4
 * PDF and uploads it, and also prepares a template-driven Excel report for a whole selection. In
 * btnGenerate_Click the employee list is loaded first. LoadData then fills the shared DbConn
 * dataset for one employee, CreateReport(string) merges that dataset into the template with
 * FlexCel, and the result is exported to PDF and stored through adpFlexReport.
 * CreateReport(DataSet) first edits the template's layout with Aspose.Cells and saves it back over
 * the same file, then fills it with FlexCel. LoadData also writes the strCycle field, and it
 * returns DbConn's own dataset, so callers reset that dataset between employees.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.ReportFlex;
using Lorrerex.WebUtil;
using FlexCel.Report;
using System.Data;
using FlexCel.Core;
using Lorrerex.eSolution.Class;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using Aspose.Cells;
using PayhisProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class NewPayHistoryIndex : EPayrollBasePage
    {
        #region Define Controls
        /// <summary>
        /// Its text is the lower bound of the period range passed to ComparePeriod and LoadData;
        /// CreateReport(DataSet) also parses the two characters at index 4 of this text.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlPeriodFrom;

        protected System.Web.UI.WebControls.DropDownList ddlPeriodTo;

        /// <summary>
        /// Only feeds the EmpNoFrom report value; LoadData uses a single employee number for both
        /// ends of the range.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlFromEmployee;

        protected System.Web.UI.WebControls.DropDownList ddlToEmployee;

        protected System.Web.UI.WebControls.DropDownList ddlDepFrom;

        protected System.Web.UI.WebControls.DropDownList ddlDepTo;

        protected System.Web.UI.WebControls.DropDownList ddlCostcentreFrom;

        protected System.Web.UI.WebControls.DropDownList ddlCostcentreTo;

        /// <summary>
        /// When checked, every cycle in both cycle lists is selected and both lists are locked.
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox ckbFullMonth;

        /// <summary>
        /// The selected values of this list and ckbCycle2 are joined into the cycle filter that
        /// LoadData builds.
        /// </summary>
        protected System.Web.UI.WebControls.CheckBoxList ckbCycle1;

        protected System.Web.UI.WebControls.CheckBoxList ckbCycle2;

        /// <summary>
        /// Decides whether the YTD copies of the moved columns are repositioned, and which Employee
        /// Count column PERIOD follows.
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkShowYTD;

        /// <summary>
        /// Adds the company registration number line to the header built in CreateReport(DataSet).
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkIncRCB;

        /// <summary>
        /// Switches the column names looked up below between the plain form and the form with a
        /// bracketed code suffix.
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkShowAllowCode;

        protected System.Web.UI.WebControls.CheckBox chkIncErCPFAcc;
        #endregion

        #region Define Var

        /// <summary>
        /// Reorders the columns of newDt in place: the payment-method amounts go straight after
        /// nett wages, PERIOD goes after the employee count, and OTWAGE goes after TOTAL OT. Each
        /// move is applied only if that column exists.
        /// </summary>
        private void ChangeBankCashCheqOrdinal(ref DataTable newDt)
        {
            
            // Stays 0 when no nett wages column is found, so the amount columns are then moved to
            // the front, starting at ordinal 1.
            int NettWagesOrdinal = 0;
            int YTDNettWagesOrdinal = 0;
            // Offset from the anchor column, raised after each column that is actually moved, so
            // the amount columns stay in a row with no gaps.
            int i = 1;
         
            if (chkShowAllowCode.Checked)
            {
                if (newDt.Columns.Contains("NETT WAGES (NETT WAGE)"))
                    NettWagesOrdinal = newDt.Columns["NETT WAGES (NETT WAGE)"].Ordinal;
            }
            else
            {
                if (newDt.Columns.Contains("NETT WAGES"))
                    NettWagesOrdinal = newDt.Columns["NETT WAGES"].Ordinal;
            }


            if (newDt.Columns.Contains("BANK AMOUNT"))
            {
                // Example: NETT WAGES at ordinal 5 with only BANK and CHEQ present gives BANK at 6
                // and CHEQ at 7, because the missing CASH does not raise i.
                newDt.Columns["BANK AMOUNT"].SetOrdinal(NettWagesOrdinal + i);
                i++;
            }
            if (newDt.Columns.Contains("CASH AMOUNT"))
            {
                newDt.Columns["CASH AMOUNT"].SetOrdinal(NettWagesOrdinal + i);
                i++;
            }
            if (newDt.Columns.Contains("CHEQ AMOUNT"))
            {
                newDt.Columns["CHEQ AMOUNT"].SetOrdinal(NettWagesOrdinal + i);
                i++;
            }

            if (newDt.Columns.Contains("OTHER AMOUNT"))
            {
                newDt.Columns["OTHER AMOUNT"].SetOrdinal(NettWagesOrdinal + i);
                i++;
            }

            if (chkShowYTD.Checked)
            {
                if (chkShowAllowCode.Checked)
                {
                    if (newDt.Columns.Contains("NETT WAGES (NETT WAGE)"))
                        YTDNettWagesOrdinal = newDt.Columns["YTD NETT WAGES (NETT WAGE)"].Ordinal;
                }
                else
                {
                    if (newDt.Columns.Contains("NETT WAGES"))
                        YTDNettWagesOrdinal = newDt.Columns["YTD NETT WAGES"].Ordinal;
                }

                // Restarts the offset so the YTD amount columns line up after the YTD nett wages
                // column in the same order.
                i = 1;
                if (newDt.Columns.Contains("YTD BANK AMOUNT"))
                {
                    newDt.Columns["YTD BANK AMOUNT"].SetOrdinal(YTDNettWagesOrdinal + i);
                    i++;
                }
                if (newDt.Columns.Contains("YTD CASH AMOUNT"))
                {
                    newDt.Columns["YTD CASH AMOUNT"].SetOrdinal(YTDNettWagesOrdinal + i);
                    i++;
                }
                if (newDt.Columns.Contains("YTD CHEQ AMOUNT"))
                {
                    newDt.Columns["YTD CHEQ AMOUNT"].SetOrdinal(YTDNettWagesOrdinal + i);
                    i++;
                }
                if (newDt.Columns.Contains("YTD OTHER AMOUNT"))
                {
                    newDt.Columns["YTD OTHER AMOUNT"].SetOrdinal(YTDNettWagesOrdinal + i);
                    i++;
                }

            }

            // PERIOD is moved only when the plain Employee Count column exists; with YTD on, the
            // YTD Employee Count column is used as the anchor instead.
            if ((newDt.Columns.Contains("PERIOD")))
            {
                if (newDt.Columns.Contains("Employee Count (Employee Count)"))
                    newDt.Columns["PERIOD"].SetOrdinal(chkShowYTD.Checked == false ? newDt.Columns["Employee Count (Employee Count)"].Ordinal + 1 : newDt.Columns["YTD Employee Count (Employee Count)"].Ordinal + 1);
            }


            // OTWAGE is placed just after TOTAL OT, using whichever name form the allowance-code
            // setting selects.
            if (chkShowAllowCode.Checked)
            {
                if (newDt.Columns.Contains("OTWAGE (OTWAGE)"))
                    newDt.Columns["OTWAGE (OTWAGE)"].SetOrdinal(newDt.Columns["TOTAL OT (TOTAL OT)"].Ordinal + 1);
                if (chkShowYTD.Checked)
                {
                    if (newDt.Columns.Contains("YTD OTWAGE (OTWAGE)"))
                        newDt.Columns["YTD OTWAGE (OTWAGE)"].SetOrdinal(newDt.Columns["YTD TOTAL OT (TOTAL OT)"].Ordinal + 1);
                }
            }
            else
            {
                if (newDt.Columns.Contains("OTWAGE"))
                    newDt.Columns["OTWAGE"].SetOrdinal(newDt.Columns["TOTAL OT"].Ordinal + 1);
                if (chkShowYTD.Checked)
                {
                    if (newDt.Columns.Contains("YTD OTWAGE"))
                        newDt.Columns["YTD OTWAGE"].SetOrdinal(newDt.Columns["YTD TOTAL OT"].Ordinal + 1);
                }
            }
        }
        #endregion

        #region  FlexCel Export Event
        protected void btnExportNonPivotExcel_Click(object sender, EventArgs e)
        {
        }
        #endregion

        #region  Form Event
        /// <summary>
        /// Generates one PDF pay-history report for each employee and uploads it, after checking
        /// that the selected period range is allowed.
        /// </summary>
        protected void btnGenerate_Click(System.Object sender, System.EventArgs e)
        {
            // ComparePeriod rejects the range, and the alert gives the limit as 12 months; nothing
            // is generated in that case.
            if (!(adpPayhis.ComparePeriod(this.ddlPeriodFrom.SelectedItem.Text.ToString().Trim(), this.ddlPeriodTo.SelectedItem.Text.ToString().Trim())))
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two period distance is more than 12 months.Please retry!')</script>");
                return;
            }

            GetGenerateFilename();

            // The employee profile is loaded into the "EMP" table of DbConn's dataset; if it
            // cannot be opened, the handler stops without a message.
            OpenDB();
            DbConn.Timeout = 0;
            EmployeeAdapter empadap = new EmployeeAdapter();
            bool blnOpened = empadap.OpenTableEmployeeProfile(ref DbConn, false, "EMP");
            if (!blnOpened)
                return;

            CloseDB();

            // Employee numbers are copied out because the loop below calls Reset on DbConn's
            // dataset, which would clear the "EMP" table.
            DataTable empTable = new DataTable();
            empTable.Columns.Add("EMP_NO", typeof(string));

            for (int i = 0; i < DbConn.dbDataSet.Tables["EMP"].Rows.Count; i++)
            {
                DataRow newRow = empTable.NewRow();
                newRow["EMP_NO"] = DbConn.dbDataSet.Tables["EMP"].Rows[i]["EMP_NO"].ToString().Trim(); ;
                empTable.Rows.Add(newRow);
            }

            FlexReportAdapter flexRpt = new FlexReportAdapter();
            FlexReportProfileItem item = new FlexReportProfileItem();

            for (int i = 0; i < empTable.Rows.Count; i++)
            {
                // Any exception for one employee is caught and discarded, so the loop goes on to
                // the next employee.
                try
                {
                    DataRow row = empTable.Rows[i];

                    // Clears the tables left by the previous employee before LoadData fills the
                    // same dataset again.
                    DbConn.dbDataSet.Reset();


                    // Returns null when the employee has no payment rows or the report fails, and
                    // the employee is then skipped.
                    var pdfbytes = CreateReport(row["EMP_NO"].ToString().Trim());
                    if (pdfbytes != null)
                    {


                        MemoryStream PDFStream = new MemoryStream();
                        byte[] PDFBytes;

                        using (FlexCelPdfExport Pdf = new FlexCelPdfExport())
                        {

                            // Rotated A4 gives landscape pages; standard PDF fonts are substituted
                            // for the workbook's fonts.
                            Pdf.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                            Pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;



                            // Selects the first sheet, since FlexCel numbers sheets from 1.
                            pdfbytes.ActiveSheet = 1;
                            Pdf.Workbook = pdfbytes;
                            Pdf.BeginExport(PDFStream);
                            Pdf.ExportSheet();
                            Pdf.EndExport();
                            PDFBytes = PDFStream.ToArray();
                            PDFStream.Read(PDFBytes, 0, (int)PDFStream.Length);

                            // One item instance is reused for every employee, with each field
                            // overwritten before each upload.
                            item.EmpNo = row["EMP_NO"].ToString().Trim();
                            item.LoginYear = strYear;
                            item.PdfReport = PDFBytes;
                            item.Type = "4";
                            item.UserId = sUserId;

                            OpenDB();
                            DbConn.Timeout = 0;
                            // A fresh connection is opened for each upload and closed straight
                            // after it.
                            adpFlexReport.UploadToTableIRAS(ref DbConn, false, item);
                            CloseDB();
                        }




                    }



                }
                catch (Exception)
                {
                  


                }


            }

            // Shown after the loop whether or not any employee was uploaded.
            Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('Update to IRAS successfully!')</script>");
        }

        protected void btnGenerateEA_Click(System.Object sender, System.EventArgs e)
        {
        }
        /// <summary>
        /// Exports only when Check passes; page values are read before ExportReport runs.
        /// </summary>
        protected void btnExcel_Click(System.Object sender, System.EventArgs e)
        {
            if (Check())
            {
                GetPageValue();
                ExportReport(ReportFormat.Excel);
            }
        }

        /// <summary>
        /// Reads the page selections and then redirects to the report page, which does the
        /// rendering.
        /// </summary>
        protected void btnPreview_Click(System.Object sender, System.EventArgs e)
        {
            GetPageValue();

      
            string sUrl = "PayHistoryReports.aspx";
            Response.Redirect(sUrl);
        }
        /// <summary>
        /// Checking selects and disables every cycle; unchecking clears every cycle and enables
        /// both lists again.
        /// </summary>
        protected void ckbFullMonth_CheckedChanged(object sender, System.EventArgs e)
        {
            if (ckbFullMonth.Checked)
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                    this.ckbCycle1.Items[i].Selected = true;
                for (int i = 0; i < ckbCycle2.Items.Count; i++)
                    this.ckbCycle2.Items[i].Selected = true;

                this.ckbCycle1.Enabled = false;
                this.ckbCycle2.Enabled = false;
            }
            else
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                    this.ckbCycle1.Items[i].Selected = false;

                for (int i = 0; i < ckbCycle2.Items.Count; i++)
                    this.ckbCycle2.Items[i].Selected = false;

                this.ckbCycle1.Enabled = true;
                this.ckbCycle2.Enabled = true;
            }
        }
        #endregion

        #region  CreateReport
        /// <summary>
        /// Fills the fixed template with one employee's data and returns the workbook, or null when
        /// there is no data or an exception occurs.
        /// </summary>
        private ExcelFile CreateReport(string sEmpNo)
        {
            try
            {
                XlsFile xls = new XlsFile(true);


                string strReportFilename = "Template/PayHistoryReport_2DB.xls";

                if (!string.IsNullOrEmpty(strReportFilename))
                {
                    xls.Open(MapPath(strReportFilename));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ds = null;
                        ds = new DataSet();

                        // LoadData returns null when both payment tables are empty, which leads to
                        // the null return below.
                        ds = LoadData(sEmpNo);

                        if (ds != null)
                        {
                            string queryCode = string.Empty;

                            // Example: code "Q1" with description "Staff" gives "Q1 (Staff)". If
                            // there is a code but no description, "query" is set to an empty
                            // string; with no code it is "ALL".
                            if (!string.IsNullOrEmpty(Lorrerex.eSolution.ePayroll.EPayrollSession.QueryCode)
                                && !string.IsNullOrEmpty(Lorrerex.eSolution.ePayroll.EPayrollSession.QueryDescr))
                                queryCode = Lorrerex.eSolution.ePayroll.EPayrollSession.QueryCode.ToString().Trim()
                                    + " (" + Lorrerex.eSolution.ePayroll.EPayrollSession.QueryDescr.ToString().Trim() + ")";

                            fr.AddTable(ds);
                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("Days", System.DateTime.Now.Day.ToString());
                            fr.SetValue("Months", System.DateTime.Now.Month.ToString());
                            fr.SetValue("Years", System.DateTime.Now.Year.ToString());
                            fr.SetValue("query", !string.IsNullOrEmpty(Lorrerex.eSolution.ePayroll.EPayrollSession.QueryCode) ? queryCode : "ALL");
                            fr.SetValue("Time", System.DateTime.Now.ToLongTimeString());
                            fr.SetValue("UserId", sUserId);
                            fr.SetValue("Month", strMonth.Trim());
                            fr.SetValue("PeriodFromAndTo", this.ddlPeriodFrom.Text.Trim()+ " To " + this.ddlPeriodTo.Text.Trim());



                            // Expands the template tags using the dataset tables and the values
                            // set above, writing into xls.
                            fr.Run(xls);

                            return xls;
                        }
                        return null;
                    }
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Info, "Invalid file path for template!", false, null);
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Out-of-memory is detected by searching the message text; the collector is run
                // and the user is asked to shorten the date range.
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
        /// Adjusts the header and number formats of the template chosen by GetGenerateFilename,
        /// saves it, then merges dataSet into it with FlexCel.
        /// </summary>
        private ExcelFile CreateReport(DataSet dataSet)
        {
            XlsFile xls = new XlsFile(true);
            string cquery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryCode;
            cquery = cquery == "" ? "ALL" : cquery;
            // Characters 4 and 5 of the from-period text are parsed as an integer, so "202403"
            // gives 3; the text must be at least six characters and those two must be digits.
            var filename = GetGenerateFilename(int.Parse(ddlPeriodFrom.SelectedItem.Text.ToString().Trim().Substring(4, 2)), sPrintby);

            var workbook = new Workbook();

            // The template file is edited in place and saved back, so every call rewrites it and
            // the next call starts from that saved layout.
            workbook.Open(MapPath(filename));

            Worksheets worksheets = workbook.Worksheets;
            Worksheet worksheet = worksheets[0];

            Cells cells = worksheet.Cells;

            // B1 and C1 hold the two number formats; because the flag enables only NumberFormat,
            // applying them to a row changes nothing but the number format.
            Aspose.Cells.Style style_1 = cells[0, 1].GetStyle(), style_2 = cells[0, 2].GetStyle();
            StyleFlag flag = new StyleFlag();
            flag.NumberFormat = true;

            // For MALAYSIA none of these layout edits are made, and the template is saved back
            // unchanged.
            if (EPayrollSession.Country != "MALAYSIA")
            {
                // Print-by values E, DD and CD are matched after trimming and upper-casing, and
                // they use the layout with header rows.
                if (sPrintby.Trim().ToUpper() == "E" || sPrintby.Trim().ToUpper() == "DD" || sPrintby.Trim().ToUpper() == "CD")
                {


                    // A1 holds a FlexCel tag, so the company name comes from the EMPTABLE data
                    // when the report runs.
                    cells[0, 0].PutValue("<#EMPTABLE.COMPANYNAME>");
                    string gridviewdetail = string.Empty;
                    if (this.chkIncRCB.Checked)
                        gridviewdetail = gridviewdetail + "Company Reg. No: <#STATUTORY.COM_REGNO>";

                    // When both options are set, the two parts share the second row separated by
                    // two spaces, and the label is written as "CPF Acc. No"; when only the CPF
                    // option is set, it is written as "CPF ACC. No".
                    if (this.chkIncErCPFAcc.Checked)
                        gridviewdetail = gridviewdetail + (!string.IsNullOrEmpty(gridviewdetail) ? "  CPF Acc. No: <#STATUTORY.ERCPF_ACCNO>" : "CPF ACC. No: <#STATUTORY.ERCPF_ACCNO>");

                    cells[1, 0].PutValue(gridviewdetail);
                    // With neither detail line requested, row 2 is hidden and the User ID label
                    // moves to row 3; otherwise row 2 is shown again at row 1's height and the
                    // label goes there.
                    if (this.chkIncErCPFAcc.Checked == false && this.chkIncRCB.Checked == false)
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


                    // C11 is "JST" only for INDONESIA when sPrintby, compared without trimming or
                    // case change, is none of E, DD or CD; otherwise it is "TAX".
                    if ((EPayrollSession.Country == "INDONESIA") && (sPrintby != "E" && sPrintby != "DD" && sPrintby != "CD"))
                        cells["C11"].PutValue("JST");
                    else
                        cells["C11"].PutValue("TAX");


                    // Zero-based rows 12 and 15, which are sheet rows 13 and 16, get the B1 format
                    // when NoDecimal is "F" and the C1 format otherwise.
                    Aspose.Cells.Row totalrows = workbook.Worksheets[0].Cells.Rows[12];
                    totalrows.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style_1 : style_2, flag);

                    totalrows = workbook.Worksheets[0].Cells.Rows[15];
                    totalrows.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style_1 : style_2, flag);


                }



                else
                {
                    // Other print-by values label B6, then format zero-based rows 7 and 10, which
                    // are sheet rows 8 and 11, in the same way.
                    if (EPayrollSession.Country == "INDONESIA")
                        cells["B6"].PutValue("JST");
                    else
                        cells["B6"].PutValue("CPF");


                    Aspose.Cells.Row totalrows = workbook.Worksheets[0].Cells.Rows[7];
                    totalrows.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style_1 : style_2, flag);

                    totalrows = workbook.Worksheets[0].Cells.Rows[10];
                    totalrows.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style_1 : style_2, flag);

                }


            }

            workbook.Save(MapPath(filename));

            if (!string.IsNullOrEmpty(filename))
            {
                // FlexCel reopens the file just saved, so the Aspose edits are in place before the
                // tags are expanded.
                xls.Open(MapPath(filename));

                using (FlexCelReport fr = new FlexCelReport())
                {
                    if (dataSet != null)
                    {
                        string queryCode = string.Empty;

                        if (!string.IsNullOrEmpty(EPayrollSession.QueryCode)
                            && !string.IsNullOrEmpty(EPayrollSession.QueryDescr))
                            queryCode = EPayrollSession.QueryCode.ToString().Trim()
                                + " (" + EPayrollSession.QueryDescr.ToString().Trim() + ")";

                        fr.AddTable(dataSet);
                        fr.SetValue("CompanyName", GetCompanyName());
                        fr.SetValue("query", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? queryCode : "ALL");
                        fr.SetValue("Days", System.DateTime.Now.Day.ToString());
                        fr.SetValue("Months", System.DateTime.Now.Month.ToString());
                        fr.SetValue("Years", System.DateTime.Now.Year.ToString());
                        fr.SetValue("Time", System.DateTime.Now.ToLongTimeString());
                        fr.SetValue("UserId", sUserId);

                        // Example: periods "202401" and "202403" give " From Period 202401 To
                        // Period 202403".
                        fr.SetValue("PeriodFromAndTo", " From Period " + ddlPeriodFrom.SelectedItem.Text.ToString().Trim() + " To Period " + this.ddlPeriodTo.SelectedItem.Text.ToString().Trim());
                        fr.SetValue("EmpNoFrom", ddlFromEmployee.SelectedValue);
                        fr.SetValue("EmpNoTo", ddlToEmployee.SelectedValue);
                        fr.SetValue("printByValue", sPrintByValue);
                        fr.SetValue("DepFrom", ddlDepFrom.SelectedItem.Value.Trim());
                        fr.SetValue("DepTo", ddlDepTo.SelectedItem.Value.Trim());
                        fr.SetValue("CenterFrom", ddlCostcentreFrom.SelectedItem.Value.Trim());
                        fr.SetValue("CenterTo", ddlCostcentreTo.SelectedItem.Value.Trim());
                        fr.SetValue("Month", strMonth.Trim());
                        // sPageFlag "0" gives an empty Paging value; any other value gives "P".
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
                MsgBoxPayroll(Page, MessageIcon.Info, "Invalid file path for template!", false, null);
                return null;
            }
        }
        #endregion
        #region  LoadData
        /// <summary>
        /// Loads one employee's history for the selected periods and cycles into DbConn's dataset
        /// and returns that dataset, or null when there are no payment rows.
        /// </summary>
        public DataSet LoadData(string sEmpNo)
        {
            PayhisProfileItem item = new PayhisProfileItem(); 

            item.PeriodFrom = this.ddlPeriodFrom.Text.Trim();
            item.PeriodTo = this.ddlPeriodTo.Text.Trim();
          
            item.EmpNoFrom = sEmpNo;
            item.EmpNoTo = sEmpNo;

            #region Get Selected Cycles
            string sMsgbool = "";
            strCycle = "";
            // Each selected cycle value is appended with the separator "','"; for example,
            // selecting 1 and 2 builds "1','2','".
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    sMsgbool = this.ckbCycle1.Items[i].Value.ToString() + "','";
                    strCycle = strCycle + sMsgbool;
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    sMsgbool = this.ckbCycle2.Items[i].Value.ToString() + "','";
                    strCycle = strCycle + sMsgbool;
                }
            }

            // Drops the trailing separator, so "1','2','" becomes "1','2"; with no cycle selected,
            // strCycle stays empty.
            if (strCycle.Length > 3)
            {
                strCycle = strCycle.Substring(0, strCycle.Length - 3);
            }
            #endregion

            item.Cycle = strCycle;

            // Print-by is always "E" here, whatever print-by value the page holds.
            item.Printby = "E";

            OpenDB();
            DbConn.Timeout = 0;
            // Fills EMPTABLE, PAYTABLE and PAYTABLE2 on the same connection; the two boolean
            // results are not used to decide anything.
            bool blnOpened = adpPayhis.OpenEmpTableToDB(ref DbConn, false, "EMPTABLE", item);
            bool blnOpened1 = adpPayhis.OpenPaymentTableToDB(ref DbConn, false,  "PAYTABLE", "PAYTABLE2", item);
            // Null is returned only when both payment tables are empty; EMPTABLE rows alone do not
            // count as data.
            if (DbConn.dbDataSet.Tables["PAYTABLE"].Rows.Count == 0 &&
                DbConn.dbDataSet.Tables["PAYTABLE2"].Rows.Count == 0)
            {
                CloseDB();
                return null;
            }
            CloseDB();
            // The returned object is the connection's own dataset, which is why btnGenerate_Click
            // resets it before each employee.
            return DbConn.dbDataSet;
        }
        #endregion
    }
}
