/*
 * Handles two buttons of the IRAS dialog. One builds reports and stores them per employee in
 * E_IRAS; the other builds one report and exports it as PDF. Both check the print dates, load the
 * company name into item.sCompanyName, then branch on item.sPARAM. "PAYHIS" goes through the pay
 * history path. Other values call GetCompanyAddress and PrepareDataAndValidation, then
 * RecComputVol for "CPF" or ProcessEngine for the rest. When item.IsMcoVersion is set and
 * item.sCompanyCode is "ALL", these steps repeat for each company that shares the registration
 * number. Between companies they reset the shared DbConn.dbDataSet and overwrite
 * item.sCompanyCode.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using Lorrerex.Web.Misc;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.Solution.Web.Base;
using CustomDropDown;
using Infragistics.WebUI.UltraWebGrid;
using FlexCel.Render;
using FlexCel.Pdf;
using FlexCel.Core;

#endregion Namespaces

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRASDialogFilter : EPayrollBasePage
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. A'B
        /// becomes A''B. Convert.ToString turns a null object into an empty string, so null input
        /// gives ''.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Generates and saves reports for the selected parameter. For "PAYHIS" it renders one PDF
        /// per employee and writes it to E_IRAS. For other values it runs the same engine as the
        /// PDF button but produces no file here, and on the multi-company path it skips companies
        /// that have no rows. Any exception is caught and shown as an error box.
        /// </summary>
        protected void btnGenerateEIras_Click(object sender, EventArgs e)
        {
            try
            {
                Lorrerex.eSolution.ePayroll.Core.BaseAdapter BaseAdap = new Lorrerex.eSolution.ePayroll.Core.BaseAdapter();
                // The setup value is read on every click; only an exact "1" after trimming turns
                // A8B paging off.
                item.IsA8BPagingDisabled = BaseAdap.LoadSetupParam("A8B_NoPaging", "ePayroll").Trim() == "1" ? true : false;

                // The flag is set before the date checks, so it stays true even when validation
                // stops the click early.
                GenerateEBtn = true;
                if (txtPrintDate.Text.Trim() == string.Empty)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Print Date cannot be blank.", false);
                    return;
                }
                else
                {
                    // APP8B and IR8S take their date from the second date box. It is copied into
                    // txtPrintDate so later code reads a single field.
                    if (item.sPARAM == "APP8B" || item.sPARAM == "IR8S")
                    {
                        if (txtPrintDate2.Text.Trim() == string.Empty)
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, "Print Date cannot be blank.", false);
                            return;
                        }
                        else
                        {
                            txtPrintDate.Text = txtPrintDate2.Text;
                        }
                    }
                }



                Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.IRAS_REPORT Irasadap = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.IRAS_REPORT();
                string strCompanyName = string.Empty;
                string strWhere = string.Empty;

                base.OpenDB();
                // Clearing the shared dataset stops tables from an earlier request from mixing
                // with this run.
                DbConn.dbDataSet.Clear();

                // The RCB number is passed only in the Mco version; otherwise an empty string goes
                // in. On failure the adapter's DbConn.ErrMsg is shown and the connection is closed
                // before returning.
                if (!Irasadap.GetCompanyNameByCode(ref DbConn, true, item.sCompanyCode, item.sCountryName, item.IsMcoVersion ? item.sRCBNo : "", ref strCompanyName))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    base.CloseDB();
                    return;
                }
                else
                {
                    item.sCompanyName = strCompanyName;
                }

                if (item.sPARAM == "PAYHIS")
                {
                    Lorrerex.eSolution.ePayroll.Class.PayhisProfileItem payhisItem = new Lorrerex.eSolution.ePayroll.Class.PayhisProfileItem();
                    payhisItem = new Lorrerex.eSolution.ePayroll.Class.PayhisProfileItem();
                    // The period covers the whole login year. For a year X, PeriodFrom is X
                    // followed by "01" and PeriodTo is X followed by "12".
                    payhisItem.PeriodFrom = LoginSession.Year + "01";
                    payhisItem.PeriodTo = LoginSession.Year + "12";
                    payhisItem.Company = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode;
                    payhisItem.EmpNoFrom = ddlEmployeeFrom.SelectedValue;
                    payhisItem.EmpNoTo = ddlEmployeeTo.SelectedValue;
                    payhisItem.Cycle = "E','M','S','B','1','2','3','4','5";
                    payhisItem.Printby = "E";
                    payhisItem.ExportFlag = "1";  // called from IRAS

                    payhisItem.ExcludeIR21 = "1";

                    payhisItem.IncludeNextYearBONUSP = chkBonusIn2010.Checked;
                    payhisItem.Module = "IRAS";

                    // The whole employee list is passed, not just the From/To range, so the loader
                    // gets every employee in the dropdown.
                    payhisItem.EmployeeList = ddlEmployeeFrom.Items.Cast<System.Web.UI.WebControls.ListItem>().ToList();

                    base.OpenDB();

                    // For these two countries, the PPARA_RD table and its data must exist before
                    // pay history is loaded. Otherwise the adapter's message is shown as a warning
                    // and the click ends.
                    if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "MALAYSIA")
                    {
                        Dictionary<string, string> tables = new Dictionary<string, string>();
                        tables.Add("PPARA_RD", "PPARA_RD");

                        string strMsg = string.Empty;
                        if (!Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.AreTableAndDataExists(tables, ref strMsg, ref DbConn))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, strMsg.ToString(), false);
                            return;
                        }
                    }

                    DataSet ds = LoadPayHistory(payhisItem);

                    //remove duplicated FULL BASIC, OW & AW pf
                    if (ds != null)
                    {
                        // The removed pay codes would otherwise appear a second time in each
                        // employee's pay history report.
                        foreach (DataRow row in ds.Tables["PAYTABLE2"].Select("PAYCODE = 'FULL BASIC'"))
                        {
                            row.Delete();
                        }

                        foreach (DataRow row in ds.Tables["PAYTABLE2"].Select("PAYCODE = 'OWCPFEMPEE'"))
                        {
                            row.Delete();
                        }

                        foreach (DataRow row in ds.Tables["PAYTABLE2"].Select("PAYCODE = 'OWCPFEMPER'"))
                        {
                            row.Delete();
                        }

                        foreach (DataRow row in ds.Tables["PAYTABLE2"].Select("PAYCODE = 'AWCPFEMPEE'"))
                        {
                            row.Delete();
                        }


                        foreach (DataRow row in ds.Tables["PAYTABLE2"].Select("PAYCODE = 'AWCPFEMPER'"))
                        {
                            row.Delete();
                        }
                    }

                    // AcceptChanges commits the deletions, so the rows are gone for good before
                    // the tables are split per employee.
                    ds.Tables["PAYTABLE2"].AcceptChanges();

                    // remove duplicated records
                    DataTable dtEmp = ds.Tables["EMPTABLE"].AsDataView().ToTable(true, new string[] { "EMP_NO" });

                    // The distinct EMP_NO table holds each employee once, even when EMPTABLE has
                    // several rows for that employee. Each employee gets its own report and its
                    // own E_IRAS row.
                    if (dtEmp != null && dtEmp.Rows.Count > 0)
                    {
                        foreach (DataRow drRow in dtEmp.Rows)
                        {
                            DataSet dsPayhis = new DataSet();

                            // Clone copies only the schema; ImportRow then adds just this
                            // employee's rows, so the table keeps its columns even when no row
                            // matches.
                            DataTable EmpTable = ds.Tables["EMPTABLE"].Clone();
                            foreach (DataRow row in ds.Tables["EMPTABLE"].Select("EMP_NO = '" + drRow["EMP_NO"] + "'"))
                            {
                                EmpTable.ImportRow(row);
                            }
                            EmpTable.TableName = "EMPTABLE";

                            // CopyToDataTable throws InvalidOperationException when the employee
                            // has no PAYTABLE rows. The same applies to PAYTABLE2 below. The outer
                            // catch then shows that message, and the employees not yet done are
                            // not processed.
                            DataTable PayTable = ds.Tables["PAYTABLE"].Select("EMP_NO = '" + drRow["EMP_NO"] + "'").CopyToDataTable();
                            PayTable.TableName = "PAYTABLE";

                            DataTable PayTable2 = ds.Tables["PAYTABLE2"].Select("EMP_NO = '" + drRow["EMP_NO"] + "'").CopyToDataTable();
                            PayTable2.TableName = "PAYTABLE2";

                            // STATUTORY is not filtered by employee; every per-employee dataset
                            // gets a full copy.
                            DataTable StatutoryTable = ds.Tables["STATUTORY"].Select().CopyToDataTable();
                            StatutoryTable.TableName = "STATUTORY";

                            // The four tables keep the names EMPTABLE, PAYTABLE, PAYTABLE2 and
                            // STATUTORY so CreatePayHistory can find them by name, as it does with
                            // the full dataset from ProcessPDFEngine.
                            dsPayhis.Tables.Add(EmpTable);
                            dsPayhis.Tables.Add(PayTable);
                            dsPayhis.Tables.Add(PayTable2);
                            dsPayhis.Tables.Add(StatutoryTable);

                            FlexCel.Core.ExcelFile xls = null;
                            xls = null;
                            xls = CreatePayHistory(dsPayhis);
                            // A null workbook skips this employee silently; no row is written and
                            // the loop moves on.
                            if (xls != null)
                            {
                                using (MemoryStream stream = new MemoryStream())
                                {
                                    using (FlexCelPdfExport export = new FlexCelPdfExport())
                                    {
                                        //Specifies the Paper Size                            
                                        TPaperSize PaperSize = TPaperSize.A4_rotated;
                                        // The page is A4 turned to landscape, matching the PDF
                                        // layout for pay history.
                                        export.PageSize = new TPaperDimensions(PaperSize);
                                        export.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;

                                        // FlexCel counts sheets from 1, so this exports the first
                                        // sheet of the workbook.
                                        xls.ActiveSheet = 1;

                                        export.Workbook = xls;
                                        // BeginExport, ExportSheet and EndExport must run in this
                                        // order; the PDF is complete in the stream only after
                                        // EndExport.
                                        export.BeginExport(stream);
                                        export.ExportSheet();
                                        export.EndExport();

                                        stream.Position = 0;
                                        stream.ToArray();

                                        Stream file = new MemoryStream(stream.ToArray());
                                        // The bytes are the whole PDF, read back from a copy of
                                        // the memory stream's buffer.
                                        byte[] byteREPORT = new BinaryReader(file).ReadBytes((int)file.Length);

                                        // The PDF bytes become a hex literal with the dashes
                                        // removed, e.g. bytes 1A 2B give "0x1A2B". It is placed
                                        // into the SQL without quotes so the REPORT column gets
                                        // binary data.
                                        string strREP = "0x" + System.BitConverter.ToString(byteREPORT).Replace("-", string.Empty);

                                        // The connection is opened and closed for each employee
                                        // around the delete and insert.
                                        base.OpenDB();
                                        //Delete existing 
                                        DbConn.ExecuteNonQuery("DELETE FROM E_IRAS WHERE EMPNO='" + EscapeSql(drRow["EMP_NO"]) + "' AND YEAR ='" + EscapeSql(LoginSession.Year) + "' AND TYPE='4' AND COMPANY_CODE='" + EscapeSql(item.sCompanyCode) + "'", false);
                                        // Deleting first keeps one row per employee, year, TYPE
                                        // '4' and company, so running it again replaces the stored
                                        // report instead of adding another.
                                        string strEIRS = "INSERT INTO E_IRAS(EMPNO, YEAR, TYPE, USERID, REPORT,COMPANY_CODE) VALUES('" + EscapeSql(drRow["EMP_NO"]) + "','" + EscapeSql(LoginSession.Year) + "','4','" + EscapeSql(EPayrollSession.sUserId) + "'," + strREP + ",'" + EscapeSql(item.sCompanyCode) + "')";
                                        DbConn.ExecuteNonQuery(strEIRS, false);

                                        base.CloseDB();

                                    }
                                }
                            }
                        }
                    }


                    base.CloseDB();
                }
                else
                {
                    // The multi-company path runs only in the Mco version when "ALL" is chosen.
                    // Companies come from the session's company registration number.
                    if (item.IsMcoVersion && item.sCompanyCode == "ALL")
                    {
                        Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.CommonAdapter ca = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.CommonAdapter();
                        DataTable dtCompany = new DataTable();
                        if (!ca.LoadCompanyByUEN(ref this.DbConn, false, ref dtCompany, EPayrollSession.CompanyRegistrationNumber))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, this.DbConn.ErrMsg, false);
                            base.CloseDB();
                            return;
                        }
                        // The connection is closed after the company list loads; each loop pass
                        // opens it again.
                        base.CloseDB();
                        if ((dtCompany != null) && (dtCompany.Rows.Count > 0))
                        {
                            DataSet dsGen = new DataSet();
                            for (int x = 0; x < dtCompany.Rows.Count; x++)
                            {
                                base.OpenDB();
                                DataSet dsSub = new DataSet();
                                // item.sCompanyCode is overwritten with each company's code, so
                                // after the loop it holds the last company's code rather than
                                // "ALL".
                                item.sCompanyCode = dtCompany.Rows[x]["CODE"].ToString().Trim();

                                // CPF does not load a company address; every other parameter needs
                                // it before validation.
                                if (item.sPARAM != "CPF")
                                {
                                    if (!Irasadap.GetCompanyAddress(ref DbConn, true, item.sCompanyCode, item.sCountryName, item.sYear, item.sRCBNo))
                                    {
                                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                                        base.CloseDB();
                                        return;
                                    }
                                }

                                // If validation fails for any one company, the whole loop stops
                                // and later companies are not processed.
                                if (!PrepareDataAndValidation())
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Validation fail.", false);
                                    base.CloseDB();
                                    return;
                                }

                                // CPF runs RecComputVol and produces no dataset, so the
                                // empty-result checks below apply only to other parameters.
                                if (item.sPARAM == "CPF")
                                {
                                    RecComputVol();
                                }
                                else
                                {
                                    // ProcessEngine fills dsSub. Each parameter is checked against
                                    // its own main table: dt_APPENDIX8A, dt_IR8E_MAIN, dtCPF_CPF
                                    // or dt_Main.
                                    ProcessEngine(ref dsSub, strWhere, Irasadap, item.sPARAM);
                                    // An empty result for a company skips that company. Later
                                    // companies are still processed.
                                    if( item.sPARAM == "A" && dsSub.Tables["dt_APPENDIX8A"].Rows.Count == 0 )
                                    {
                                        MsgBoxPayroll(this.Page, MessageIcon.Info, "No records in selected employees.", false);
                                        // The shared dataset is reset before continue, because
                                        // continue skips the reset at the end of the loop body.
                                        DbConn.dbDataSet = new DataSet();
                                        continue;
                                    }
                                    if (item.sPARAM == "IR8A" && dsSub.Tables["dt_IR8E_MAIN"].Rows.Count == 0)
                                    {
                                        MsgBoxPayroll(this.Page, MessageIcon.Info, "No records in selected employees.", false);
                                        DbConn.dbDataSet = new DataSet();
                                        continue;
                                    }
                                    // IR8S with no CPF rows skips the company without showing any message.
                                    if (item.sPARAM == "IR8S" && dsSub.Tables["dtCPF_CPF"].Rows.Count == 0)
                                    {
                                        DbConn.dbDataSet = new DataSet();
                                        continue;
                                    }

                                    if (item.sPARAM == "APP8B" && dsSub.Tables["dt_Main"].Rows.Count == 0)
                                    {
                                        MsgBoxPayroll(this.Page, MessageIcon.Info, "No records in selected employees.", false);
                                        DbConn.dbDataSet = new DataSet();
                                        continue;
                                    }
                                }
                                // Resetting the shared dataset keeps this company's tables out of
                                // the next company's run.
                                dsSub = null;
                                DbConn.dbDataSet = new DataSet();
                            }
                        }
                    }
                    else
                    {
                        // With a single company, the RCB number is passed only in the Mco version,
                        // as in the company name lookup.
                        base.OpenDB();
                        if (!Irasadap.GetCompanyAddress(ref DbConn, true, item.sCompanyCode, item.sCountryName, item.sYear, item.IsMcoVersion ? item.sRCBNo : ""))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                            base.CloseDB();
                            return;
                        }

                        if (!PrepareDataAndValidation())
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Validation fail.", false);
                            base.CloseDB();
                            return;
                        }

                        if (item.sPARAM == "CPF")
                        {
                            RecComputVol();
                        }
                        else
                        {
                            DataSet ds = new DataSet();
                            ProcessEngine(ref ds, strWhere, Irasadap, item.sPARAM);
                            // Unlike the multi-company path, an empty result here ends the click,
                            // so the success message at the end is not shown.
                            if( item.sPARAM == "A" && ds.Tables["dt_APPENDIX8A"].Rows.Count == 0 )
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Info, "No records in selected employees.", false);
                                return;
                            }
                             if(item.sPARAM == "IR8A" && ds.Tables["dt_IR8E_MAIN"].Rows.Count == 0 )
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Info, "No records in selected employees.", false);
                                return;
                            }

                             // IR8S with no CPF rows returns without any message.
                             if (item.sPARAM == "IR8S" && ds.Tables["dtCPF_CPF"].Rows.Count == 0)
                             {
                                 return;
                             }
                             if (item.sPARAM == "APP8B" && ds.Tables["dt_Main"].Rows.Count == 0)
                             {
                                 MsgBoxPayroll(this.Page, MessageIcon.Info, "No records in selected employees.", false);
                                 return;
                             }
                        }
                    }
                }
                // The success message is shown only when the page validators pass. On the
                // multi-company path it appears even if some companies were skipped as empty.
                if (Page.IsValid)
                    MsgBoxPayroll(this.Page, MessageIcon.Success, "Generate Successfully.", false);
            }
            catch (Exception ex)
            {
                // An exception with exactly the message "Fund Error." is replaced by a longer
                // explanation about fund contribution codes; any other message is shown as it is.
                if (ex.Message == "Fund Error.")
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Some of system reserve fund contribution code ('CDAC',MOSQ','SINDA','EUCF','COMC') was wrongly set as Tax 99.<br>Tax line should be '0'. Please amend accordingly", false);
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false);
                }
            }
        }

        #region Change Payroll Number

        protected void btnChangeOk_Click(object sender, EventArgs e)
        {
        }

        protected void btnChangeCancel_Click(object sender, EventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// Selects the report builder for item.sPARAM, stores the workbook in the shared xls field,
        /// and passes it with a report name to ExportToPDF. When sPARAM matches none of the values,
        /// xls keeps whatever it held before and the name passed is empty. Callers skip this method
        /// for "CPF".
        /// </summary>
        protected void ProcessPDFEngine(DataSet ds)
        {
            string strSoftRef = string.Empty;
            if (item.sPARAM == "A")
            {
                xls = CreateReport_Appendix_8A(ds);
                strSoftRef = "Appendix8A";
            }
            if (item.sPARAM == "EXCESS")
            {
                xls = CreateReportExcessReport(ds);
                strSoftRef = "Excess/Short Report";
            }
            if (item.sPARAM == "IR8A")
            {
                xls = CreateReportIR8A(ds);
                strSoftRef = "IR8A";
            }
            if (item.sPARAM == "IR8ACHECK")
            {
                xls = CreateReportIR8ACHECK(ds);
                strSoftRef = "FormIR8ECheckingReport";
            }
            if (item.sPARAM == "IR8ASUPP")
            {
                xls = CreateReportSupplemetary(ds);
                strSoftRef = "IR8ESupplementary";
            }
            if (item.sPARAM == "IR8AGRANDTOTAL")
            {
                xls = CreateIR8AGrandTotal(ds);
                strSoftRef = "GrandTotalForCompany";
            }
            if (item.sPARAM == "IR8S")
            {
                xls = CreateReportIR8S(ds);
                strSoftRef = "IR8S";
            }
            if (item.sPARAM == "APP8B")
            {
                xls = CreateReportApp8B(ds);
                strSoftRef = "APP8B";
            }
            if (item.sPARAM == "VOL")
            {
                xls = CreateReportVoluntaryReport(ds);
                strSoftRef = "VoluntaryReport";
            }
            if (item.sPARAM == "PAYHIS")
            {
                xls = CreatePayHistory(ds);
                strSoftRef = "PayHistory";
            }

            ExportToPDF(xls, strSoftRef);
        }

        /// <summary>
        /// Builds the selected report and exports it as PDF. On the multi-company path the datasets
        /// of all companies are merged into one before export. Any exception is caught and shown as
        /// an error box, with the same handling of "Fund Error." as the generate button.
        /// </summary>
        protected void btnPDF_Click(object sender, EventArgs e)
        {
            try
            {
                string strWhere = string.Empty;


                if (txtPrintDate.Text.Trim() == string.Empty)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Print Date cannot be blank.", false);
                    return;
                }

                if (item.sPARAM == "APP8B" || item.sPARAM == "IR8S")
                {
                    if (txtPrintDate2.Text.Trim() == string.Empty)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, "Print Date cannot be blank.", false);
                        return;
                    }
                    else
                    {
                        txtPrintDate.Text = txtPrintDate2.Text;
                    }
                }

                // chkEIrasV is cleared first and set only when the hidden field holds exactly "T",
                // so a value from an earlier request does not carry over.
                chkEIrasV = false;

                if (txtPrintDate.Text.Trim() == string.Empty)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Print Date cannot be blank.", false);
                    return;
                }

                if (item.sPARAM == "APP8B" || item.sPARAM == "IR8S")
                {
                    if (txtPrintDate2.Text.Trim() == string.Empty)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, "Print Date cannot be blank.", false);
                        return;
                    }
                    else
                    {
                        txtPrintDate.Text = txtPrintDate2.Text;
                    }
                }

                if (hfIsGenEIrs.Value == "T")
                {
                    chkEIrasV = true;
                }

                // The PDF run always clears the e-submission flag on the shared item before any
                // report is built.
                item.IsESubmission = false;

                Lorrerex.eSolution.ePayroll.Core.BaseAdapter BaseAdap = new Lorrerex.eSolution.ePayroll.Core.BaseAdapter();
                // As in the generate button, an exact "1" after trimming turns A8B paging off.
                item.IsA8BPagingDisabled = BaseAdap.LoadSetupParam("A8B_NoPaging", "ePayroll").Trim() == "1" ? true : false;

                Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.IRAS_REPORT Irasadap = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.IRAS_REPORT();
                string strCompanyName = string.Empty;


                base.OpenDB();
                DbConn.dbDataSet.Clear();

                if (!Irasadap.GetCompanyNameByCode(ref DbConn, true, item.sCompanyCode, item.sCountryName, item.IsMcoVersion ? item.sRCBNo : "", ref strCompanyName))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    base.CloseDB();
                    return;
                }
                else
                {
                    item.sCompanyName = strCompanyName;
                }

                DataSet ds = new DataSet();
                // For pay history, the full dataset goes through ProcessEngine, and the connection
                // is closed before the PDF is built from it.
                if (item.sPARAM == "PAYHIS")
                {
                    base.OpenDB();
                    // As in the generate button, these two countries need the PPARA_RD table and
                    // its data to exist; otherwise a warning is shown and the click ends.
                    if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "MALAYSIA")
                    {
                        Dictionary<string, string> tables = new Dictionary<string, string>();
                        tables.Add("PPARA_RD", "PPARA_RD");

                        string strMsg = string.Empty;
                        if (!Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.AreTableAndDataExists(tables, ref strMsg, ref DbConn))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, strMsg.ToString(), false);
                            return;
                        }
                    }
                    ProcessEngine(ref ds, strWhere, Irasadap, item.sPARAM);
                    base.CloseDB();
                    ProcessPDFEngine(ds);
                }
                else
                {
                    if (item.IsMcoVersion && item.sCompanyCode == "ALL")
                    {
                        Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.CommonAdapter ca = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.CommonAdapter();
                        DataTable dtCompany = new DataTable();
                        if (!ca.LoadCompanyByUEN(ref this.DbConn, false, ref dtCompany, EPayrollSession.CompanyRegistrationNumber))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, this.DbConn.ErrMsg, false);
                            base.CloseDB();
                            return;
                        }
                        base.CloseDB();
                        if ((dtCompany != null) && (dtCompany.Rows.Count > 0))
                        {
                            // dsGen collects the results of every company so one PDF covers all of
                            // them.
                            DataSet dsGen = new DataSet();
                            for (int x = 0; x < dtCompany.Rows.Count; x++)
                            {
                                base.OpenDB();
                                DataTable dtsubCompany = new DataTable();
                                
                                // A new dataset for each company keeps ProcessEngine from filling
                                // tables that still hold the previous company's rows.
                                ds = new DataSet();
                                item.sCompanyCode = dtCompany.Rows[x]["CODE"].ToString().Trim();

                                if (item.sPARAM != "CPF")
                                {
                                    // Unlike the single-company call, this always passes
                                    // item.sRCBNo, since this branch runs only in the Mco version.
                                    if (!Irasadap.GetCompanyAddress(ref DbConn, true, item.sCompanyCode, item.sCountryName, item.sYear, item.sRCBNo))
                                    {
                                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                                        base.CloseDB();
                                        return;
                                    }
                                }

                                if (!PrepareDataAndValidation())
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Validation fail.", false);
                                    base.CloseDB();
                                    return;
                                }

                                if (item.sPARAM == "CPF")
                                {
                                    RecComputVol();
                                }
                                else
                                {
                                    ProcessEngine(ref ds, strWhere, Irasadap, item.sPARAM);

                                    // The first company's dataset supplies the schema through
                                    // Clone. Merge with preserveChanges true then adds each
                                    // company's rows, including the first company's own rows.
                                    if (dsGen.Tables.Count == 0)
                                    {
                                        dsGen = ds.Clone();
                                    }

                                    dsGen.Merge(ds, true);
                                    // The shared dataset is reset here only for non-CPF
                                    // parameters; CPF passes leave it as it is.
                                    DbConn.dbDataSet = new DataSet();

                                    ds = null;
                                }
                            }

                            if (item.IsMcoVersion)
                            {
                                // The merged dataset is replaced by the result of
                                // MergeDuplicateData before the PDF is built.
                                dsGen = Irasadap.MergeDuplicateData(dsGen);
                            }
                            // For CPF, RecComputVol has already run for each company and no PDF is
                            // built.
                            if (item.sPARAM != "CPF")
                            {
                                ProcessPDFEngine(dsGen);
                            }
                        }
                    }
                    else
                    {
                        base.OpenDB();
                        if (!Irasadap.GetCompanyAddress(ref DbConn, true, item.sCompanyCode, item.sCountryName, item.sYear, item.IsMcoVersion ? item.sRCBNo : ""))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                            base.CloseDB();
                            return;
                        }

                        if (!PrepareDataAndValidation())
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Validation fail.", false);
                            base.CloseDB();
                            return;
                        }

                        if (item.sPARAM == "CPF")
                        {
                            RecComputVol();
                        }
                        else
                        {
                            // A new dataset is created for the single-company run before
                            // ProcessEngine fills it.
                            ds = new DataSet();
                            ProcessEngine(ref ds, strWhere, Irasadap, item.sPARAM);

                            // The PDF for a single company is built from ProcessEngine's dataset
                            // without any empty-result check, unlike the generate button.
                            ProcessPDFEngine(ds);
                        }
                    }
                }

                // The final CloseDB covers the non-PAYHIS paths that leave the connection open;
                // the PAYHIS path has already closed it.
                base.CloseDB();
            }
            catch (Exception ex)
            {
                if (ex.Message == "Fund Error.")
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Some of system reserve fund contribution code ('CDAC',MOSQ','SINDA','EUCF','COMC') was wrongly set as Tax 99.<br>Tax line should be '0'. Please amend accordingly", false);
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false);
                }
            }
        }
    }
}
