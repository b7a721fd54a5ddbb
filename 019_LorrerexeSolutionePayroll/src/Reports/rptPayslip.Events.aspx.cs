/*
 * Runs a payslip report page. Each button handler builds a PaySlip report with prepareGlobalParam
 * and checks that the locked period has rows in P_HTRX. It then shows the Crystal report in a
 * viewer, exports it as PDF or Excel, or sends it to a dot-matrix printer. For the dot-matrix
 * path, the report is exported to Upload/PaySlip/Payslip.xls, its fixed 30-row blocks are
 * rewritten as lines of Payslip.txt, and that text file is streamed to the printer. Handlers open
 * the page's DbConn with OpenDB and release it with CloseDB; the export buttons call LoadData
 * first and then read only the report it leaves in Session["crViewerParam"].
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.DataAccess;
using System.Data.OleDb;
using System.IO;
using System.Collections.Generic;
using System.Data.OracleClient;
using RestSharp;
using Newtonsoft.Json;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Aspose.Cells;
using CrystalDecisions.CrystalReports.Engine;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using HttpCookie = System.Web.HttpCookie;

namespace Lorrerex.eSolution.ePayroll.Reports
{
    public partial class rptPayslip : EPayrollBasePage
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a single-quoted SQL literal, and
        /// turns null into an empty string. For example, a'b becomes a''b.
        /// </summary>
        private static string SqlText(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Rewrites the Excel export of the payslip report as printer lines. The sheet is read as
        /// blocks of 30 rows, one block per employee. Each row's position in its block picks a
        /// layout name that is passed to GetFormattedStringOleDB, and a BREAK marker follows every
        /// second block. SendToDMPrinter reads the text file this method writes, so this method
        /// must run first.
        /// </summary>
        private void XlsToTxtOleDB()
        {
            DataTable dsEmployee = new DataTable();
            string db_name = "Payslip";
            try
            {
                // Opening a StreamWriter on a path creates the text file or truncates an existing
                // one, so each run starts Payslip.txt empty.
                using (StreamWriter sWriter = new StreamWriter(HttpContext.Current.Server.MapPath("../Upload/PaySlip/" + db_name + ".txt")))
                {
                    string excelconnectstring = HttpContext.Current.Server.MapPath("../Upload/PaySlip/" + db_name + ".xls");
                    // HDR=NO makes the first sheet row data row 0 instead of column names. IMEX=1
                    // tells the Jet provider to read mixed-type columns as text.
                    OleDbConnection ExcelOleDConn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + excelconnectstring + ";"
                            + "Extended Properties='Excel 8.0;HDR=NO;IMEX=1;'");

                    ExcelOleDConn.Open();

                    OleDbCommand ExcelOleDCmd = new OleDbCommand("SELECT * FROM [Sheet1$]", ExcelOleDConn);

                    OleDbDataAdapter dataAdapter = new OleDbDataAdapter();

                    dataAdapter.SelectCommand = ExcelOleDCmd;

                    dataAdapter.Fill(dsEmployee);

                    ExcelOleDConn.Close();

                    string stringToWrite = string.Empty;
                    int empOnLine;
                    int empOnRow;
                    int Fields = 30;
                    empOnLine = 0;
                    empOnRow = 0;

                    List<string> fieldList = new List<string>();
                    // Removing the first column shifts the sheet's second column to index 0. At
                    // least 27 columns (indexes 0 to 26) must remain, or the field reads below
                    // throw.
                    dsEmployee.Columns.RemoveAt(0);

                    for (int row = 0; row < dsEmployee.Rows.Count; row++)
                    {
                        if (row == 0) continue;

                        fieldList.Clear();
                        DataRow dr = null;
                        empOnLine++;

                        if (empOnLine == 2 || empOnLine == 4 || empOnLine == 23 || empOnLine == 27) continue;

                        // The index always equals the loop's row. For example, with empOnRow 1 and
                        // empOnLine 5 the index is 5 + 30 = 35, which is the row the loop reached
                        // after one full 30-line block.
                        dr = dsEmployee.Rows[(empOnLine) + (empOnRow * Fields)];
                        // A database-null cell is not a C# null; its ToString gives an empty
                        // string, so empty cells become "".
                        fieldList.Add((dr[0] != null ? dr[0].ToString().Trim() : ""));
                        fieldList.Add((dr[1] != null ? dr[1].ToString().Trim() : ""));
                        fieldList.Add((dr[2] != null ? dr[2].ToString().Trim() : ""));
                        fieldList.Add((dr[3] != null ? dr[3].ToString().Trim() : ""));
                        fieldList.Add((dr[4] != null ? dr[4].ToString().Trim() : ""));
                        fieldList.Add((dr[5] != null ? dr[5].ToString().Trim() : ""));
                        fieldList.Add((dr[6] != null ? dr[6].ToString().Trim() : ""));
                        fieldList.Add((dr[7] != null ? dr[7].ToString().Trim() : ""));
                        fieldList.Add((dr[8] != null ? dr[8].ToString().Trim() : ""));
                        fieldList.Add((dr[9] != null ? dr[9].ToString().Trim() : ""));
                        fieldList.Add((dr[10] != null ? dr[10].ToString().Trim() : ""));
                        fieldList.Add((dr[11] != null ? dr[11].ToString().Trim() : ""));
                        fieldList.Add((dr[12] != null ? dr[12].ToString().Trim() : ""));
                        fieldList.Add((dr[13] != null ? dr[13].ToString().Trim() : ""));
                        fieldList.Add((dr[14] != null ? dr[14].ToString().Trim() : ""));
                        fieldList.Add((dr[15] != null ? dr[15].ToString().Trim() : ""));
                        fieldList.Add((dr[16] != null ? dr[16].ToString().Trim() : ""));
                        fieldList.Add((dr[17] != null ? dr[17].ToString().Trim() : ""));
                        fieldList.Add((dr[18] != null ? dr[18].ToString().Trim() : ""));
                        fieldList.Add((dr[19] != null ? dr[19].ToString().Trim() : ""));
                        fieldList.Add((dr[20] != null ? dr[20].ToString().Trim() : ""));
                        fieldList.Add((dr[21] != null ? dr[21].ToString().Trim() : ""));
                        fieldList.Add((dr[22] != null ? dr[22].ToString().Trim() : ""));
                        fieldList.Add((dr[23] != null ? dr[23].ToString().Trim() : ""));
                        fieldList.Add((dr[24] != null ? dr[24].ToString().Trim() : ""));
                        fieldList.Add((dr[25] != null ? dr[25].ToString().Trim() : ""));
                        fieldList.Add((dr[26] != null ? dr[26].ToString().Trim() : ""));

                        if (empOnLine == 1)
                        {
                            // A blank first cell on a block's first line ends the whole
                            // conversion, so trailing empty blocks in the sheet write nothing.
                            if ((dr[0] != null ? dr[0].ToString().Trim() : "") == "")
                                break;
                        }
                        if (empOnLine >= 1 && empOnLine <= 5)
                        {
                            if (empOnLine == 1)
                            {
                                stringToWrite = GetFormattedStringOleDB("BLANK", fieldList);
                                sWriter.WriteLine(stringToWrite);
                            }
                            if (empOnLine == 1) { stringToWrite = GetFormattedStringOleDB("HEADER", fieldList); }
                            if (empOnLine == 3) { stringToWrite = GetFormattedStringOleDB("HEADER2", fieldList); }
                            if (empOnLine == 5) { stringToWrite = GetFormattedStringOleDB("HEADER3", fieldList); }

                            sWriter.WriteLine(stringToWrite);
                        }

                        if (empOnLine == 6)
                        {
                            stringToWrite = GetFormattedStringOleDB("BLANK", fieldList);
                            sWriter.WriteLine(stringToWrite);
                        }

                        if (empOnLine >= 7 && empOnLine <= 18)
                        {
                            if (empOnLine == 7)
                                stringToWrite = GetFormattedStringOleDB("DETAILHeader", fieldList);
                            else
                                stringToWrite = GetFormattedStringOleDB("DETAIL", fieldList);

                            sWriter.WriteLine(stringToWrite);
                        }

                        if (empOnLine == 19) //Sub Total
                        {
                            stringToWrite = GetFormattedStringOleDB("SUB TOTAL", fieldList);
                            sWriter.WriteLine(stringToWrite);
                        }
                        if (empOnLine == 20)
                        {
                            stringToWrite = GetFormattedStringOleDB("FooterHeader", fieldList);
                            sWriter.WriteLine(stringToWrite);
                        }

                        if (empOnLine >= 22 && empOnLine <= 29)
                        {
                            if (empOnLine == 28)
                                stringToWrite = GetFormattedStringOleDB("OVERTIME", fieldList);
                            else if (empOnLine == 25)
                                stringToWrite = GetFormattedStringOleDB("BANK", fieldList);
                            else
                                stringToWrite = GetFormattedStringOleDB("FOOTER", fieldList);

                            sWriter.WriteLine(stringToWrite);
                        }

                        if (empOnLine == 30)
                        {
                            empOnRow++;
                            if (empOnRow % 2 == 0) sWriter.WriteLine("BREAK");
                            empOnLine = 0;
                        }

                    }
                    sWriter.Close();


                }
            }
            catch (Exception ex)
            {
                string sMsg = ex.Message;
                // A bare throw rethrows the original exception with its stack trace intact.
                throw;
            }
        }

        /// <summary>
        /// Prints Payslip.txt on the session's printer. Each BREAK line becomes a form feed, and
        /// one more form feed ends the job. The file must already have been written by the
        /// Excel-to-text step.
        /// </summary>
        private void SendToDMPrinter()
        {
            string db_name = "Payslip";
            LPrinter oLP;

            oLP = new LPrinter();
            // Create a new PrinterSettings
            System.Drawing.Printing.PrinterSettings settings = new System.Drawing.Printing.PrinterSettings();

            settings.Collate = false;

            // A blank printer name in the session token falls back to the printer named
            // "Default_Printer".
            if (((EPayrollToken)Session["EpayrollToken"]).sPrinterName.Trim() == "")
            {
                settings.PrinterName = "Default_Printer";
            }
            else
            {
                settings.PrinterName = ((EPayrollToken)Session["EpayrollToken"]).sPrinterName.Trim();
            }

            //Set PrinterSettings
            oLP.PrinterSetting = settings;


            //Open Printer
            if (!oLP.Open(""))
            {
                // If the printer cannot be opened, the method returns without printing and without
                // any message.
                return;
            }

            //Set Font
            oLP.SetFontDraft(LPrinter.FontDraft.Draft12cpi);             
            // Draft 12 cpi Courier is a fixed-pitch font, so each character in a text line takes
            // the same width on paper.
            oLP.SetFontType(LPrinter.FontType.Courier);

            using (StreamReader sr = new StreamReader(HttpContext.Current.Server.MapPath("../Upload/PaySlip/" + db_name + ".txt")))
            {
                int x = 0;
                String line;
                while ((line = sr.ReadLine()) != null)
                {
                    // The marker is compared after trimming, so BREAK with surrounding spaces
                    // still triggers a form feed. Every other line, including blank ones, is
                    // printed as is.
                    if (line.Trim() == "BREAK")
                        oLP.PrintCommand(LPrinter.CommandLibrary.SetFormFeed);
                    else
                        oLP.PrintLn(line);
                    x++;
                }
                sr.Close();
            }
            //FormFeed
            oLP.PrintCommand(LPrinter.CommandLibrary.SetFormFeed);

            //Close
            oLP.Close();
        }


        /// <summary>
        /// Writes one audit row for table TPAYSLIP. Process fills both FIELDNAME and OP, and the
        /// user id comes from the session's EPayrollToken. EMP_NO is empty because the action
        /// covers a whole run.
        /// </summary>
        protected void AuditTrail(string Process, string ProcessDesc, string OtherDesc)
        {
            DbToken pDbToken;
            pDbToken = (DbToken)Session["DbToken"];
            // The audit row is saved through the connection and transaction of a PAYROLL_MAIN
            // built from the session DbToken and the login period and cycle. It does not go
            // through the page's DbConn.
            PAYROLL_MAIN pPayroll = new PAYROLL_MAIN(LoginSession.Period, LoginSession.Cycle, pDbToken.Database, pDbToken.User, pDbToken.Id, pDbToken.Server);
            DbToken emsDbToken = new DbToken();
            _AUDIT pAUDIT_ = new _AUDIT(pPayroll.CONNECTIONS, pPayroll.TRANSACTIONS);

            pAUDIT_.AddNew();
            pAUDIT_.TABLENAME = "TPAYSLIP";
            pAUDIT_.FIELDNAME = Process;
            pAUDIT_.OLD_VALUE = pAUDIT_.OLD_VALUE;
            pAUDIT_.NEW_VALUE = pAUDIT_.NEW_VALUE;
            pAUDIT_.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
            pAUDIT_.TRANSTAMP = DateTime.Now;
            pAUDIT_.EMP_NO = "";
            pAUDIT_.OP = Process;
            pAUDIT_.OP_DESC = ProcessDesc;
            pAUDIT_.OTHER_DESC = OtherDesc;
            pAUDIT_.PERIOD = LoginSession.Period;
            // The period comes from the login session, but the cycle comes from the radio list's
            // current selection.
            pAUDIT_.CYCLE = rblCycle.SelectedValue;
            pAUDIT_.Save();
        }
        /// <summary>
        /// Generates the e-payslip data for the selected run, writes a GENERATE audit row, and
        /// reports whether any rows came out.
        /// </summary>
        protected void btnGeneratePayslip_Click(object sender, EventArgs e)
        {
            // A pay date is required unless the token's sPayslipExpire is "1". This check runs
            // before OpenDB, so returning here leaves no connection open.
            if(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).sPayslipExpire.ToString() != "1")
            {
                if (txtExpiredDate.Text == "")
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Please define Pay Date!!!", false);
                    Session["crViewerParam"] = null;
                    return;
                }
            }

            PaySlip clsPaySlip = new PaySlip();
            OpenDB();
            clsPaySlip.gParam = prepareGlobalParam(0);
            // The sum-allowance choice is stored in the session before GenerateReport is called.
            Session["SUM_ALLOW"] = chkSumAllow.Checked;
            clsPaySlip.GenerateReport(DbConn);

            // The audit row is written whether or not any data was generated.
            AuditTrail("GENERATE", "Generating E-Payslip", "GENERATE E-PAYSLIP RUN");

            // Success is judged only by the dtPaySlipReport table in DbConn's dataset holding at
            // least one row.
            if (DbConn.dbDataSet.Tables.Contains("dtPaySlipReport") && DbConn.dbDataSet.Tables["dtPaySlipReport"].Rows.Count > 0)
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, "Generate E-Payslip Process Completed.", false);
            }
            else MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, "No data generated.", false);

            CloseDB();
        }

        /// <summary>
        /// Previews or prints the payslip report. Dot-matrix validation applies only when payslip
        /// expiry is not "1". The report then goes either to the dot-matrix printer through the
        /// Excel and text files, or to the Crystal viewer frame.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            CrystalDecisions.CrystalReports.Engine.ReportDocument crRpt;

            PaySlip clsPaySlip = new PaySlip();
            OpenDB();
            clsPaySlip.gParam = prepareGlobalParam(1);
            Session["SUM_ALLOW"] = chkSumAllow.Checked;

            //checker for TORMENEX
           if(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Payroll_Custom_TORMENEX == "1")
            {           
                // This sets the page's own gParam, not clsPaySlip.gParam; the company check just
                // below reads the same page-level value.
                gParam.SUserCompany = "TORMENEX";
            }
            //checker for TORMENEX

            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).sPayslipExpire.ToString() != "1")
            {
                if(gParam.SUserCompany == "TORMENEX")
                {
                    // The value-date rule applies only to dot-matrix printing for the custom
                    // company. In that case the message tells the user to run the bank export
                    // first.
                    if (clsPaySlip.gParam.PrintDotMatrix && clsPaySlip.gParam.SValueDate.Trim() == "")
                    {
                        MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Value Date not Found!!! Please generate bank export to provide value date.", false);
                        CloseDB();

                        return;
                    }
                }
               
            }
          


            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).sPayslipExpire.ToString() != "1")
            {
                 if(clsPaySlip.gParam.PrintDotMatrix && clsPaySlip.gParam.ExpiredDate.Trim() == "")
                {
                    // An empty expired date blocks the preview only when three things hold:
                    // dot-matrix printing is on, the custom-company flag is "1", and the cycle
                    // list is at index 1, 4 or 5.
                    if (rblCycle.SelectedIndex == 1 || rblCycle.SelectedIndex == 4 || rblCycle.SelectedIndex == 5) //checker for salary, speedxpress, netpay
                    {
                        if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Payroll_Custom_TORMENEX == "1")
                        {
                            MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Please define Expired Date!!!", false);
                            CloseDB();
                            return;
                        }
                    }
                  

                }

                try
                {
                    int i = 0;
                    // A zero count of P_HTRX rows for the locking period means payroll has not
                    // been processed, and no report is built.
                    DbConn.ExecuteScalar("SELECT COUNT(*) AS RECNO FROM P_HTRX WHERE PERIOD='" + SqlText(clsPaySlip.gParam.sLockingPeriod) + "'", false, ref i);

                    if (i <= 0)
                    {
                        MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Period not process yet!!!", false);
                    }
                    else
                    {
                        crRpt = clsPaySlip.GenerateReport(DbConn);

                        if (clsPaySlip.gParam.PrintDMDirect)
                        {
                            // The order matters: the report is exported to Payslip.xls, that file
                            // is converted into Payslip.txt, and the text file is printed. Each
                            // step reads the file the previous one wrote.
                            crRpt.ExportToDisk(CrystalDecisions.Shared.ExportFormatType.Excel, Server.MapPath("../Upload/PaySlip/Payslip.xls"));
                            crRpt.Close();
                            crRpt.Dispose();

                            XlsToTxtOleDB();

                            SendToDMPrinter();
                        }
                        else
                        {
                            // In the viewer path, the report and its title go into the session
                            // under crViewerParam, and CrystalViewer shows it in the
                            // mainrptframe.aspx frame.
                            CrystalViewerParam crViewerParam = new CrystalViewerParam();
                            crViewerParam.rptData = crRpt;
                            crViewerParam.rptViewerTitle = "Payslip";
                            crViewerParam.rptMapPath = "mainrptframe.aspx";

                            CrystalViewer clsCrystalViewer = new CrystalViewer(this.Page, crViewerParam);
                            Session["crViewerParam"] = crViewerParam;

                            Session["crViewerParam"] = crViewerParam;
                            clsCrystalViewer.ShowReport();
                        }
                    }


                    CloseDB();
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }
            else
            {
                try
                {

                    // This branch handles payslip expiry set to "1". It skips the value-date and
                    // expired-date checks but keeps the processed-period check.
                    OpenDB();
                    int i = 0;
                    DbConn.ExecuteScalar("SELECT COUNT(*) AS RECNO FROM P_HTRX WHERE PERIOD='" + SqlText(clsPaySlip.gParam.sLockingPeriod) + "'", false, ref i);

                    if (i <= 0)
                    {
                        MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Period not process yet!!!", false);
                    }
                    else
                    {
                        crRpt = clsPaySlip.GenerateReport(DbConn);

                        if (clsPaySlip.gParam.PrintDMDirect)
                        {
                            crRpt.ExportToDisk(CrystalDecisions.Shared.ExportFormatType.Excel, Server.MapPath("../Upload/PaySlip/Payslip.xls"));
                            // This branch converts the Excel file with XlsToTxt instead of the OLE
                            // DB reader, and leaves the report open.
                            XlsToTxt();

                            SendToDMPrinter();

                        }
                        else
                        {
                            CrystalViewerParam crViewerParam = new CrystalViewerParam();
                            crViewerParam.rptData = crRpt;
                            crViewerParam.rptViewerTitle = "Payslip";
                            crViewerParam.rptMapPath = "mainrptframe.aspx";
                            Session["crViewerParam"] = crViewerParam;

                            CrystalViewer clsCrystalViewer = new CrystalViewer(this.Page, crViewerParam);
                            clsCrystalViewer.ShowReport();
                        }
                    }

                    CloseDB();
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }
        }


        /// <summary>
        /// Shows the payslip checking report in rptCrystalViewer.aspx. It uses parameter mode 2 and
        /// the same processed-period check as the other handlers.
        /// </summary>
        protected void btnCheckingRpt_Click(object sender, EventArgs e)
        {
            ReportDocument crRpt = new ReportDocument();

            PaySlip clsPaySlip = new PaySlip();
            OpenDB();
            clsPaySlip.gParam = prepareGlobalParam(2);

            // Any exception here is absorbed in the catch, which also closes the connection, so
            // the user sees no error message.
            try
            {
                int i = 0;
                DbConn.ExecuteScalar("SELECT COUNT(*) AS RECNO FROM P_HTRX WHERE PERIOD='" + SqlText(clsPaySlip.gParam.sLockingPeriod) + "'", false, ref i);

                if (i <= 0)
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Period not process yet!!!", false);
                }
                else
                {
                    crRpt = clsPaySlip.GenerateReport(DbConn);
                    CrystalViewerParam crViewerParam = new CrystalViewerParam();
                    crViewerParam.rptData = crRpt;
                    crViewerParam.rptViewerTitle = "Payslip Checking";
                    crViewerParam.rptMapPath = "rptCrystalViewer.aspx";

                    Session["crViewerParam"] = crViewerParam;
                    CrystalViewer clsCrystalViewer = new CrystalViewer(this.Page, crViewerParam);
                    clsCrystalViewer.ShowReport();
                }
                CloseDB();
            }
            catch (Exception ex) { string abc = ex.Message.ToString(); CloseDB(); }
        }




        protected void chkPrintNoLineDM_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Only for TORMENEX, dot-matrix printing turns off and clears the zero-pay employee option,
        /// and unchecking it enables the option again.
        /// </summary>
        protected void chkPrintDotMatrix_CheckedChanged(object sender, EventArgs e)
        {
          if(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Payroll_Custom_TORMENEX == "1")
            {
                if (chkPrintDotMatrix.Checked)
                {
                    chkPrintZeroPayEmp.Enabled = false;
                    chkPrintZeroPayEmp.Checked = false;
                    chkPrintZeroPayEmp.ForeColor = System.Drawing.Color.Gray;
                }
                else
                {
                    // Re-enabling the zero-pay option leaves it unchecked; the choice made before
                    // dot-matrix printing was turned on is not restored.
                    chkPrintZeroPayEmp.Enabled = true;
                    chkPrintZeroPayEmp.ForeColor = System.Drawing.Color.Black;
                }
            }
            
        }

        #region Filter
        /// <summary>
        /// Both a change of search criterion and the popup button rebuild the employee list and
        /// open the filter popup.
        /// </summary>
        protected void ddlSearchCriterier_OnSelectedChanged(object sender, EventArgs e)
        {
            callEMP_Popup();
        }

        protected void btnEmpPopup_Click(object sender, EventArgs e)
        {
            callEMP_Popup();
        }

        /// <summary>
        /// Loads the employees that match the selected criterion and the combined query into the
        /// grid, fills the summary labels, and opens the modal filter popup.
        /// </summary>
        private void callEMP_Popup()
        {
            OpenDB();
            PaySlip clsPaySlip = new PaySlip();

            string sFilter = ddlSearchCriterier.SelectedValue;
            // The employee query is XQUERY followed by the user-scope condition from
            // EMSGlobal.UserQuery.
            XQUERY = XQUERY + " " + EMSGlobal.UserQuery();

            // If the select fails, the connection's error text is shown and the popup is not
            // opened.
            if (!clsPaySlip.SelectEpayslipEMP(ref DbConn, false, XQUERY, sFilter, ref dtEmployee))
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg, false);
                CloseDB();
                return;
            }
            gvMain.DataSource = dtEmployee;

            gvMain.DataBind();

            lblCompanySelected.Text = company;
            lblquerySelected.Text = lblXQuery.Text;
            // The total label shows the number of rows in dtEmployee after the select.
            lblTotalCount.Text = dtEmployee.Rows.Count.ToString();

            mpeEmpFilter.Show();
            CloseDB();
        }

        protected void gvMain_RowCreated(Object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Only data rows get the client-side hover highlight; header and footer rows are
                // left unstyled.
                e.Row.Attributes.Add("onmouseover", "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'");
                e.Row.Attributes.Add("onmouseout", "this.style.textDecoration='none';this.style.backgroundColor=''");
            }
        }
        #endregion

        /// <summary>
        /// Deletes e-payslip data for the current query scope, writes a DELETE audit row, and then
        /// reports completion.
        /// </summary>
        protected void btnClear_Click(object sender, EventArgs e)
        {
            PaySlip clsPaySlip = new PaySlip();
            OpenDB();
            clsPaySlip.gParam = prepareGlobalParam(0);
            XQUERY = XQUERY + " " + EMSGlobal.UserQuery();

            clsPaySlip.ClearE_Payslip(ref DbConn, false, XQUERY);

            AuditTrail("DELETE", "Clear The E-Payslip", "CLEAR E-PAYSLIP RUN");

            CloseDB();
            MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, "Clear E-Payslip Process Completed.", false);
        }

        /// <summary>
        /// Builds the payslip report for the export buttons. On success it stores the report in
        /// Session["crViewerParam"]; on each failed check, and when no rows are generated, it sets
        /// the entry to null so callers can tell nothing is there. With direct dot-matrix printing,
        /// it prints one copy through Crystal instead and does not write the session entry.
        /// </summary>
        protected void LoadData()
        {
            CrystalDecisions.CrystalReports.Engine.ReportDocument crRpt;

            PaySlip clsPaySlip = new PaySlip();
            OpenDB();
            clsPaySlip.gParam = prepareGlobalParam(1);
            Session["SUM_ALLOW"] = chkSumAllow.Checked;
            //checker for TORMENEX
            if(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Payroll_Custom_TORMENEX == "1")
            {
                gParam.SUserCompany = "TORMENEX";
            }
            //checker for TORMENEX

            if(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).sPayslipExpire.ToString() != "1")
            {
                if (gParam.SUserCompany == "TORMENEX")
                {
                    // This matches the preview's value-date rule, but it also clears the session
                    // entry so the export does not reuse an older report.
                    if (clsPaySlip.gParam.PrintDotMatrix && clsPaySlip.gParam.SValueDate.Trim() == "")
                    {
                        MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Value Date not Found!!! Please generate bank export to provide value date.", false);
                        Session["crViewerParam"] = null;
                        CloseDB();
                        return;
                    }
                }
              
            }


        if(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).sPayslipExpire.ToString() != "1")
            {
                if (clsPaySlip.gParam.PrintDotMatrix && clsPaySlip.gParam.ExpiredDate.Trim() == "")
                {
                    // The expired-date rule is the same as in the preview: dot-matrix on,
                    // custom-company flag "1", and cycle index 1, 4 or 5.
                    if (rblCycle.SelectedIndex == 1 || rblCycle.SelectedIndex == 4 || rblCycle.SelectedIndex == 5) //checker for salary, netpay speedxpress
                    {
                        if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Payroll_Custom_TORMENEX == "1")
                        {
                            MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Please define Expired Date!!!", false);
                            Session["crViewerParam"] = null;
                            CloseDB();
                            return;
                        }
                    }
            
                }


                try
                {
                    int i = 0;
                    // Unlike the preview's count, this query also appends the cCycles condition
                    // from the report parameters after "and", so only the selected cycles count.
                    DbConn.ExecuteScalar("SELECT COUNT(*) AS RECNO FROM P_HTRX WHERE PERIOD='" + SqlText(clsPaySlip.gParam.sLockingPeriod) + "' and " + clsPaySlip.gParam.cCycles + "", false, ref i);

                    if (i <= 0)
                    {
                        MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Period not process yet!!!", false);
                        Session["crViewerParam"] = null;
                    }
                    else if (txtExpiredDate.Text == "" && EPayrollSession.Payroll_Custom_TORMENEX != "1")
                    {
                        MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Please define Pay Date!!!", false);
                        Session["crViewerParam"] = null;
                    }
                    else
                    {
                        crRpt = clsPaySlip.GenerateReport(DbConn);


                        // Generating the report alone is not enough; the dtPaySlipReport table
                        // must hold rows before anything is printed or stored.
                        if (DbConn.dbDataSet.Tables.Contains("dtPaySlipReport") && DbConn.dbDataSet.Tables["dtPaySlipReport"].Rows.Count > 0)
                        {
                            if (clsPaySlip.gParam.PrintDMDirect)
                            {
                                // Direct printing sends one copy, uncollated, from page 0 to 0
                                // (all pages), to the session's printer.
                                crRpt.PrintOptions.PrinterName = EPayrollSession.sPrinterName;
                                crRpt.PrintToPrinter(1, false, 0, 0);
                            }
                            else
                            {
                                CrystalViewerParam crViewerParam = new CrystalViewerParam();
                                crViewerParam.rptData = crRpt;
                                crViewerParam.rptViewerTitle = "Payslip";
                                Session["crViewerParam"] = crViewerParam;
                            }
                        }
                        else
                        {

                            Session["crViewerParam"] = null;
                            // The zero-pay option changes only the wording of the no-data message.
                            if (chkPrintZeroPayEmp.Checked)
                            {
                                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, "No data generated for zero pay employee", false);
                            }
                            else
                            {
                                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, "No data generated.", false);
                            }

                        }
                    }


                    CloseDB();
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }

            }
            else
            {
                try
                {

                    // In this branch a pay date is always required, with no exemption for the
                    // custom-company flag.
                    OpenDB();
                    int i = 0;
                    DbConn.ExecuteScalar("SELECT COUNT(*) AS RECNO FROM P_HTRX WHERE PERIOD='" + SqlText(clsPaySlip.gParam.sLockingPeriod) + "' and " + clsPaySlip.gParam.cCycles + "", false, ref i);

                    if (i <= 0)
                    {
                        MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Period not process yet!!!", false);
                        Session["crViewerParam"] = null;
                    }
                    else if (txtExpiredDate.Text == "")
                    {
                        MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Please define Pay Date!!!", false);
                        Session["crViewerParam"] = null;
                    }
                    else
                    {
                        crRpt = clsPaySlip.GenerateReport(DbConn);

                        if (DbConn.dbDataSet.Tables.Contains("dtPaySlipReport") && DbConn.dbDataSet.Tables["dtPaySlipReport"].Rows.Count > 0)
                        {
                            if (clsPaySlip.gParam.PrintDMDirect)
                            {
                                crRpt.PrintOptions.PrinterName = EPayrollSession.sPrinterName;
                                crRpt.PrintToPrinter(1, false, 0, 0);
                            }
                            else
                            {
                                CrystalViewerParam crViewerParam = new CrystalViewerParam();
                                crViewerParam.rptData = crRpt;
                                crViewerParam.rptViewerTitle = "Payslip";
                                Session["crViewerParam"] = crViewerParam;
                            }
                        }
                        else
                        {
                            Session["crViewerParam"] = null;
                            MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, "No data generated.", false);
                        }
                    }




                    CloseDB();
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }

            }

        }

        /// <summary>
        /// Exports the report from LoadData as a PDF download. The download token cookie is added
        /// before the export so the page's download wait can see the request finished.
        /// </summary>
        protected void btnExportToPDF_Click(object sender, EventArgs e)
        {
            // LoadData runs first, and its session entry is the only thing this handler reads.
            LoadData();

            CrystalDecisions.CrystalReports.Engine.ReportDocument crRpt = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
            CrystalViewerParam crViewerParam = (CrystalViewerParam)Session["crViewerParam"];

            // A null entry means LoadData already showed a warning or found no data, so the
            // handler returns without writing a file.
            if (Session["crViewerParam"] == null)
            {
                crRpt = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
                return;
            }
            else
            {
                crRpt = crViewerParam.rptData;
                // The special printer setup applies only to dot-matrix output at payslip size
                // "4.0".
                if (chkPrintDotMatrix.Checked.ToString().ToUpper() == "TRUE" && ddlPayslipSize.SelectedValue == "4.0")
                {
                    System.Drawing.Printing.PrintDocument Setting = new System.Drawing.Printing.PrintDocument();
                    // Mono throws on a printer that is not installed, where .NET's has no paper sizes
                    bool installed = System.Drawing.Printing.PrinterSettings.InstalledPrinters.Cast<string>().Contains(((EPayrollToken)Session["EpayrollToken"]).sPrinterName.Trim() == "" ? "Default_Printer" : ((EPayrollToken)Session["EpayrollToken"]).sPrinterName.Trim());
                    // The printer name falls back to "Default_Printer" when blank. The
                    // PrintDocument is pointed at that printer only if it is installed.
                    if (installed) Setting.PrinterSettings.PrinterName = ((EPayrollToken)Session["EpayrollToken"]).sPrinterName.Trim() == "" ? "Default_Printer" : ((EPayrollToken)Session["EpayrollToken"]).sPrinterName.Trim();
                    crRpt.PrintOptions.PrinterName = ((EPayrollToken)Session["EpayrollToken"]).sPrinterName.Trim() == "" ? "Default_Printer" : ((EPayrollToken)Session["EpayrollToken"]).sPrinterName.Trim();
                    //iterates through all paper size objects  
                    for (int i = 0; installed && i <= Setting.PrinterSettings.PaperSizes.Count - 1; i++)
                    {
                        // The paper form is matched by name, ignoring case, against "PAYSLIP".
                        if (Setting.PrinterSettings.PaperSizes[i].PaperName.ToString().ToUpper() == "PAYSLIP")
                        {
                            Setting.PrinterSettings.DefaultPageSettings.Margins.Top = 0;
                            Setting.PrinterSettings.DefaultPageSettings.Margins.Bottom = 0;
                            //return the value of the private kind field  
                            int rawKind = Convert.ToInt32(Setting.PrinterSettings.PaperSizes[i].GetType().GetField(
                            "kind", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Setting.PrinterSettings.PaperSizes[i]));
                            //sets the report paper size the same as the custom size  
                            crRpt.PrintOptions.PaperSize = (CrystalDecisions.Shared.PaperSize)rawKind;

                            break;
                        }
                    }
                    // Orientation is forced to portrait whenever this dot-matrix setup runs, even
                    // if no PAYSLIP form was found.
                    crRpt.PrintOptions.PaperOrientation = CrystalDecisions.Shared.PaperOrientation.Portrait;


                }

                this.Title = crViewerParam.rptViewerTitle;
                // Spaces in the title become underscores, and the two-digit month and the year are
                // appended. For example, "Payslip" in month 3 gives "Payslip_03_" followed by the
                // year.
                _FILENAME = crViewerParam.rptViewerTitle.Replace(" ", "_");
                _FILENAME = _FILENAME + "_" + DateTime.Now.Month.ToString().PadLeft(2, '0') + "_" + DateTime.Now.Year.ToString();

            }

            try
            {
          
                // The cookie must be added before the export writes and flushes the response,
                // because headers cannot be added once they have been sent.
                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                       crRpt.ExportToHttpResponse(CrystalDecisions.Shared.ExportFormatType.PortableDocFormat, Response, true, _FILENAME);
                Context.Response.Flush(); 
                // Suppressing content and completing the request keep the page's own HTML from
                // being appended to the PDF bytes.
                Context.Response.SuppressContent = true;
                Context.ApplicationInstance.CompleteRequest();
            }
            catch (System.Threading.ThreadAbortException)
            {

            }
            finally
            {
                // Response.End runs whether or not the export succeeded, so no page markup follows
                // the download.
                Response.End();
            }

        }

        /// <summary>
        /// Exports the report that LoadData produced as an Excel download named from the report
        /// title, the month and the year.
        /// </summary>
        protected void btnExportToExcel_Click(object sender, System.EventArgs e)
        {
            LoadData();

            CrystalDecisions.CrystalReports.Engine.ReportDocument crRpt;
            CrystalViewerParam crViewerParam = (CrystalViewerParam)Session["crViewerParam"];

            if (Session["crViewerParam"] == null)
            {
                crRpt = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
                // When LoadData left no report, a warning is queued and an empty ReportDocument
                // stands in for the export.
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "No data generated, run bonus again.", false);
            }
            else
            {
                crRpt = crViewerParam.rptData;
                this.Title = crViewerParam.rptViewerTitle;
                _FILENAME = crViewerParam.rptViewerTitle.Replace(" ", "_");
                _FILENAME = _FILENAME + "_" + DateTime.Now.Month.ToString().PadLeft(2, '0') + "_" + DateTime.Now.Year.ToString();
            }


            try
            {

                // Any exception from the export is caught and dropped. Unlike the PDF handler,
                // this one does not call Response.End.
                crRpt.ExportToHttpResponse(CrystalDecisions.Shared.ExportFormatType.Excel, Response, true, _FILENAME);
                Context.Response.Flush(); 
                Context.Response.SuppressContent = true;
                Context.ApplicationInstance.CompleteRequest();
            }
            catch (Exception x)
            {

            }
        }
    }
}
