/*
 * Builds the payroll income-tax e-submission output. ProcessMainEngine picks one of three paths
 * from the MCO flag, the "ALL" company code and the requested type. It runs MainQuery for each
 * form into the shared DbConn.dbDataSet and passes the result to a form-specific builder chosen by
 * sFormat. A failed builder sends sbErrLog back as ErrorLog.txt and stops. An XML request streams
 * a single IRAS.xml instead. Otherwise the shared sbList and fileNameLsit go to GenerateTextFile,
 * which sends one file or a zip. The other helpers manage the upload folders, show session
 * counters and format amounts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using System.Data.OleDb;
using System.IO;
using System.Text;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
#region AddBy20160714
using System.Xml.Serialization;
using System.Xml.XPath;
using Lorrerex.WebUtil;
using System.Drawing.Imaging;
using Lorrerex.DbUtil;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;
#endregion

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class eSubmissionIncomeTax : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Entry point for generation; type "XML" gives the XML download, any other value gives the
        /// text submission driven by the form check boxes. Each checked form is processed in a
        /// fixed order: A8A, IR8A, IR8S, A8B, then the supplement. The first form whose builder
        /// fails ends the request with an error log, so later forms are not produced.
        /// </summary>
        protected void ProcessMainEngine(string type)
        {
            // Holds the result of the most recent builder or query; each form's check reads it
            // right after the call that sets it.
            bool bStatus = false;        
            // Used only to merge duplicate rows after the per-company loops in the MCO branch.
            Adapters.IRAS_REPORT clsReport = new Adapters.IRAS_REPORT();
            bool Is_MCO = false;
            // Per-form accumulator for the MCO loops; it starts empty and is replaced for each
            // form after the first.
            DataSet ds = new DataSet();

            // With the MCO version and company code "ALL", every company registered under the
            // session's registration number is processed together instead of one company.
            if (item.IsMcoVersion &&  item.sCompanyCode == "ALL")
            {
                Is_MCO = true;

                Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.CommonAdapter oCom = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.CommonAdapter();
                DataTable dtCompany = new DataTable();
                // Fills dtCompany with the companies for the session's registration number; on
                // failure the DbConn error is shown, the connection is closed and nothing is
                // generated.
                if (!oCom.LoadCompanyByUEN(ref DbConn, false, ref dtCompany, EPayrollSession.CompanyRegistrationNumber))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    base.CloseDB();
                    return;
                }
                // An empty company list also closes the connection and stops, since the
                // per-company loops below would produce nothing.
                if (dtCompany == null || dtCompany.Rows.Count == 0)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Company code not found in UNE " + EPayrollSession.CompanyRegistrationNumber);
                    base.CloseDB();
                    return;
                }
                // In the MCO branch the XML path does not loop over companies, so the queries run
                // with item.sCompanyCode still set to "ALL".
                if (type == "XML")
                {
                    item.ISXML = type == "XML";
                    
                    
                    DataSet ds2 = new DataSet();
                    // The four queries run back to back without resetting DbConn.dbDataSet, so the
                    // XML is written from whatever tables they leave in it together; any non-empty
                    // DbConn.ErrMsg after a query stops before the rest run.
                    MainQuery(Is_MCO, "IR8A");
                    if (DbConn.ErrMsg != "")
                    {
                        Lorrerex.WebUtil.MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                        return;
                    }
                    MainQuery(Is_MCO, "A8A");
                    if (DbConn.ErrMsg != "")
                    {
                        Lorrerex.WebUtil.MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                        return;
                    }
                    MainQuery(Is_MCO, "A8B");
                    if (DbConn.ErrMsg != "")
                    {
                        Lorrerex.WebUtil.MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                        return;
                    }
                    MainQuery(Is_MCO, "Others");
                    if (DbConn.ErrMsg != "")
                    {
                        Lorrerex.WebUtil.MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                        return;
                    }
                    ds2 = DbConn.dbDataSet;
                    // XML is written only when the dt_IR8E_MAIN table exists and has rows;
                    // otherwise a "Data not found." warning is shown.
                    if (ds2.Tables.Contains("dt_IR8E_MAIN"))
                    {
                        if (ds2.Tables["dt_IR8E_MAIN"].Rows.Count > 0)
                        {
                            string Sb = WriteXML(ds2);

                            Response.Clear();
                            // The download carries a fileDownloadToken cookie holding the page's
                            // TokenValue alongside the attachment.
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", "attachment; filename=IRAS.xml");
                            Response.ContentType = "text/xml";
                            Response.Write(Sb);

                            //--- Stop process 
                            Response.Flush();
                            // Response.End ends the request, so the completion message and list
                            // file at the end of the method are never reached for XML output.
                            Response.End();
                        }
                        else
                        {
                            MsgBoxPayroll(Page, MessageIcon.Warning, "Data not found.");
                            return;
                        }
                    }
                    else
                    {
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Data not found.");
                        return;
                    }
                }
                else
                {
                    #region e-Submission e-Income
                    // Runs the A8A query once per company, pointing item.sCompanyCode at each
                    // company code in turn; after the loop it keeps the last company's code.
                    if (chkA8A.Checked)
                    {
                        foreach (DataRow drComCode in dtCompany.Rows)
                        {
                            item.sCompanyCode = drComCode["CODE"].ToString().Trim();
                            MainQuery(Is_MCO, "A8A");
                            // The first pass clones the schema of the first result so that later
                            // passes can merge rows into matching tables.
                            if (ds.Tables.Count == 0)
                                ds = DbConn.dbDataSet.Clone();
                            // Merge with preserveChanges true appends each company's rows into the
                            // accumulated tables.
                            ds.Merge(DbConn.dbDataSet, true);
                            // Clearing the shared data set here keeps the next company's query
                            // from adding to the previous one's tables.
                            DbConn.dbDataSet = new DataSet();
                        }
                        // Inside this branch IsMcoVersion is already true, so the combined rows
                        // always go through MergeDuplicateData.
                        if (item.IsMcoVersion)
                            ds = clsReport.MergeDuplicateData(ds);
                        // The builders read their input from DbConn.dbDataSet, so the merged set
                        // must be put back there before the call.
                        DbConn.dbDataSet = ds;
                        // sFormat is compared in upper case, so any casing of "eIncomeTax" selects
                        // the 2015 builders; every other value selects the PAT builders.
                        if (sFormat.ToUpper() == "EINCOMETAX")
                            bStatus = GetAppendix2015(item);
                        else
                            bStatus = GetAppendixPAT2015(item);
                        // A failed builder sends back the accumulated sbErrLog as ErrorLog.txt and
                        // returns, which skips the remaining forms and the list file.
                        if (bStatus == false)
                        {
                            Lorrerex.WebUtil.MsgBox.MsgPrompt(Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                            GenerateTextFile(sbErrLog, "ErrorLog.txt");
                            return;
                        }
                    }

                    if (chkIR8A.Checked)
                    {
                        // Both the shared data set and the accumulator are reset so that the A8A
                        // tables do not leak into the IR8A run.
                        DbConn.dbDataSet = new System.Data.DataSet();
                        ds = new DataSet();
                        foreach (DataRow drComCode in dtCompany.Rows)
                        {
                            item.sCompanyCode = drComCode["CODE"].ToString().Trim();
                            MainQuery(Is_MCO, "IR8A");
                            if (ds.Tables.Count == 0)
                                ds = DbConn.dbDataSet.Clone();
                            ds.Merge(DbConn.dbDataSet, true);
                            DbConn.dbDataSet = new DataSet();
                        }
                        if (item.IsMcoVersion)
                            ds = clsReport.MergeDuplicateData(ds);
                        DbConn.dbDataSet = ds;
                        if (sFormat.ToUpper() == "EINCOMETAX")
                            bStatus = GetIR8A2015(item);
                        else
                            bStatus = GetIR8APAT2005(item);
                        if (bStatus == false)
                        {
                            Lorrerex.WebUtil.MsgBox.MsgPrompt(Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                            GenerateTextFile(sbErrLog, "ErrorLog.txt");
                            return;
                        }
                    }

                    if (chkIR8S.Checked)
                    {
                        // Same per-company gather, merge and build sequence as the forms above,
                        // here for IR8S.
                        DbConn.dbDataSet = new System.Data.DataSet();
                        ds = new DataSet();
                        foreach (DataRow drComCode in dtCompany.Rows)
                        {
                            item.sCompanyCode = drComCode["CODE"].ToString().Trim();
                            MainQuery(Is_MCO, "IR8S");
                            if (ds.Tables.Count == 0)
                                ds = DbConn.dbDataSet.Clone();
                            ds.Merge(DbConn.dbDataSet, true);
                            DbConn.dbDataSet = new DataSet();
                        }
                        if (item.IsMcoVersion)
                            ds = clsReport.MergeDuplicateData(ds);
                        DbConn.dbDataSet = ds;
                        if (sFormat.ToUpper() == "EINCOMETAX")
                            bStatus = GetIR8S2015(item);
                        else
                            bStatus = GetIR8SPAT(item);
                        if (bStatus == false)
                        {
                            Lorrerex.WebUtil.MsgBox.MsgPrompt(Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                            GenerateTextFile(sbErrLog, "ErrorLog.txt");
                            return;
                        }
                    }

                    if (chkA8B.Checked)
                    {
                        // Same per-company sequence for A8B; its failure path also checks for
                        // duplicate sub-records before falling back to the general error log.
                        DbConn.dbDataSet = new System.Data.DataSet();
                        ds = new DataSet();
                        foreach (DataRow drComCode in dtCompany.Rows)
                        {
                            item.sCompanyCode = drComCode["CODE"].ToString().Trim();
                            MainQuery(Is_MCO, "A8B");
                            if (ds.Tables.Count == 0)
                                ds = DbConn.dbDataSet.Clone();
                            ds.Merge(DbConn.dbDataSet, true);
                            DbConn.dbDataSet = new DataSet();
                        }
                        if (item.IsMcoVersion)
                            ds = clsReport.MergeDuplicateData(ds);
                        DbConn.dbDataSet = ds;
                        if (sFormat.ToUpper() == "EINCOMETAX")
                            bStatus = GetAppendix8BE2015(item);
                        else
                            bStatus = GetAppendix8BESubmissionPAT(item);
                        if (bStatus == false)
                        {
                            // A failed A8B build with rows in dtStock_Duplicate_Record produces a
                            // dedicated duplicate report in place of sbErrLog.
                            DataTable dtDuplicateRecords = DbConn.dbDataSet.Tables["dtStock_Duplicate_Record"];
                            if(dtDuplicateRecords != null && dtDuplicateRecords.Rows.Count > 0)
                            {
                                StringBuilder sb = new StringBuilder();
                                sb.Append("Duplicate sub-record exists.\r\nPlease combine the same transaction in one record.");
                                sb.Append("\r\n--------------------------------------------------\r\n\r\n");
                                sb.Append("Employee Number       Section        RCB NO\r\n");
                                sb.Append("-----------------------------------------------\r\n");
                                for (int i = 0; i < dtDuplicateRecords.Rows.Count; i++)
                                {
                                    // Each line holds the employee number, the part of TYPE after
                                    // its first underscore padded to 5 characters, and the RCB
                                    // number; for example, a TYPE of "SEC_B" shows as "B" followed
                                    // by four spaces.
                                    sb.Append(dtDuplicateRecords.Rows[i]["EMP_NO"].ToString().Trim() + "                  " + dtDuplicateRecords.Rows[i]["TYPE"].ToString().Trim().Split('_')[1].PadRight(5, ' ').ToString() + "         " + dtDuplicateRecords.Rows[i]["RCB_NO"]);
                                    sb.Append("\r\n");
                                }
                                GenerateTextFile(sb, "ErrorLog.txt");
                                MsgBoxPayroll(Page, MessageIcon.Error, "Duplicate sub-record exists. Please check records file.");
                                return;
                            }
                            // Reached when the build failed without duplicate rows, so the general
                            // error log is sent.
                            Lorrerex.WebUtil.MsgBox.MsgPrompt(Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                            GenerateTextFile(sbErrLog, "ErrorLog.txt");
                            return;
                        }
                    }

                    if (chkIR8ASupplement.Checked)
                    {
                        // Same per-company sequence for the IR8A supplement, queried with "SUPP".
                        DbConn.dbDataSet = new System.Data.DataSet();
                        ds = new DataSet();
                        foreach (DataRow drComCode in dtCompany.Rows)
                        {
                            item.sCompanyCode = drComCode["CODE"].ToString().Trim();
                            MainQuery(Is_MCO, "SUPP");
                            if (ds.Tables.Count == 0)
                                ds = DbConn.dbDataSet.Clone();
                            ds.Merge(DbConn.dbDataSet, true);
                            DbConn.dbDataSet = new DataSet();
                        }
                        if (item.IsMcoVersion)
                            ds = clsReport.MergeDuplicateData(ds);
                        DbConn.dbDataSet = ds;

                        if (sFormat.ToUpper() == "EINCOMETAX")
                            bStatus = GetIR8ASupplimentary2015(item);
                        else
                            bStatus = GetIR8ASupplimentaryPAT(item);
                        if (bStatus == false)
                        {
                            Lorrerex.WebUtil.MsgBox.MsgPrompt(Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                            GenerateTextFile(sbErrLog, "ErrorLog.txt");
                            return;
                        }
                    }
                    #endregion
                }            
            }
            else if (type == "XML")
            {
                #region XML
                // Non-MCO XML path; it is identical to the MCO XML path, but Is_MCO stays false
                // for every query.
                item.ISXML = true;
                
                
                DataSet ds2 = new DataSet();
                // Queries accumulate in DbConn.dbDataSet in the order IR8A, A8A, A8B, Others; the
                // first non-empty ErrMsg stops the sequence.
                MainQuery(Is_MCO, "IR8A");
                if (DbConn.ErrMsg != "")
                {
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                    return;
                }
                MainQuery(Is_MCO, "A8A");
                if (DbConn.ErrMsg != "")
                {
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                    return;
                }
                MainQuery(Is_MCO, "A8B");
                if (DbConn.ErrMsg != "")
                {
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                    return;
                }
                MainQuery(Is_MCO, "Others");
                if (DbConn.ErrMsg != "")
                {
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                    return;
                }
                ds2 = DbConn.dbDataSet;
                // As in the MCO path, the XML is produced only when dt_IR8E_MAIN holds rows.
                if(ds2.Tables.Contains("dt_IR8E_MAIN"))
                {
                    if(ds2.Tables["dt_IR8E_MAIN"].Rows.Count > 0)
                    {
                        string Sb = WriteXML(ds2);

                        Response.Clear();
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        Response.AddHeader("Content-Disposition", "attachment; filename=IRAS.xml");
                        Response.ContentType = "text/xml";
                        Response.Write(Sb);

                        //--- Stop process 
                        Response.Flush();
                        // Ends the request; nothing after this point in the method runs for XML.
                        Response.End();
                    }
                    else
                    {
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Data not found.");
                        return;
                    }
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Data not found.");
                    return;
                }
                #endregion
            }
            else
            {
                #region e-Submission e-Income
                // Single-company path; each form runs one query against the current
                // item.sCompanyCode without merging.
                if (chkA8A.Checked)
                {
                    // A fresh data set before each query keeps a form's builder from seeing the
                    // tables of the previous form.
                    DbConn.dbDataSet = new System.Data.DataSet();
                    MainQuery(Is_MCO, "A8A");
                    if (sFormat.ToUpper() == "EINCOMETAX")
                        bStatus = GetAppendix2015(item);
                    else
                        bStatus = GetAppendixPAT2015(item);
                    if (bStatus == false)
                    {
                        Lorrerex.WebUtil.MsgBox.MsgPrompt(Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                        GenerateTextFile(sbErrLog, "ErrorLog.txt");
                        return;
                    }
                }

                if (chkIR8A.Checked)
                {
                    DbConn.dbDataSet = new System.Data.DataSet();
                    MainQuery(Is_MCO, "IR8A");
                    if (sFormat.ToUpper() == "EINCOMETAX")
                        bStatus = GetIR8A2015(item);
                    else
                        bStatus = GetIR8APAT2005(item); ;
                    if (bStatus == false)
                    {
                        Lorrerex.WebUtil.MsgBox.MsgPrompt(Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                        GenerateTextFile(sbErrLog, "ErrorLog.txt");
                        return;
                    }
                }

                if (chkIR8S.Checked)
                {
                    DbConn.dbDataSet = new System.Data.DataSet();
                    MainQuery(Is_MCO, "IR8S");
                    if (sFormat.ToUpper() == "EINCOMETAX")
                        bStatus = GetIR8S2015(item);
                    else
                        bStatus = GetIR8SPAT(item);
                    if (bStatus == false)
                    {
                        Lorrerex.WebUtil.MsgBox.MsgPrompt(Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                        GenerateTextFile(sbErrLog, "ErrorLog.txt");
                        return;
                    }
                }

                if (chkA8B.Checked)
                {
                    DbConn.dbDataSet = new System.Data.DataSet();
                    // Here the A8B query's own result is checked before building, and a false
                    // result leads to the duplicate-record check; in the MCO path that check
                    // follows the builder instead.
                    bStatus = MainQuery(Is_MCO, "A8B");
                    if (bStatus == false)
                    {
                        DataTable dtDuplicateRecords = DbConn.dbDataSet.Tables["dtStock_Duplicate_Record"];
                        if(dtDuplicateRecords != null && dtDuplicateRecords.Rows.Count > 0)
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append("Duplicate sub-record exists.\r\nPlease combine the same transaction in one record.");
                            sb.Append("\r\n--------------------------------------------------\r\n\r\n");
                            sb.Append("Employee Number       Section        RCB NO\r\n");
                            sb.Append("-----------------------------------------------\r\n");
                            for (int i = 0; i < dtDuplicateRecords.Rows.Count; i++)
                            {
                                // Same line layout as the MCO duplicate report: employee number,
                                // the TYPE suffix padded to 5 characters, then the RCB number.
                                sb.Append(dtDuplicateRecords.Rows[i]["EMP_NO"].ToString().Trim() + "                  " + dtDuplicateRecords.Rows[i]["TYPE"].ToString().Trim().Split('_')[1].PadRight(5, ' ').ToString() + "         " + dtDuplicateRecords.Rows[i]["RCB_NO"]);
                                sb.Append("\r\n");
                            }
                            GenerateTextFile(sb, "ErrorLog.txt");
                            MsgBoxPayroll(Page, MessageIcon.Error, "Duplicate sub-record exists. Please check records file.");
                            return;
                        }
                        Lorrerex.WebUtil.MsgBox.MsgPrompt(Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                        GenerateTextFile(sbErrLog, "ErrorLog.txt");
                        return;
                    }
                    // Builds A8B only after the query succeeded; a builder failure then falls back
                    // to the general error log.
                    if (sFormat.ToUpper() == "EINCOMETAX")
                        bStatus = GetAppendix8BE2015(item);
                    else
                        bStatus = GetAppendix8BESubmissionPAT(item);
                    if (bStatus == false)
                    {
                        Lorrerex.WebUtil.MsgBox.MsgPrompt(Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                        GenerateTextFile(sbErrLog, "ErrorLog.txt");
                        return;
                    }
                }

                if (chkIR8ASupplement.Checked)
                {
                    DbConn.dbDataSet = new System.Data.DataSet();
                    // The supplement data set is queried with "SUPP" and built by the 2015 or PAT
                    // builder according to sFormat.
                    MainQuery(Is_MCO, "SUPP");

                    if (sFormat.ToUpper() == "EINCOMETAX")
                        bStatus = GetIR8ASupplimentary2015(item);
                    else
                        bStatus = GetIR8ASupplimentaryPAT(item);
                    if (bStatus == false)
                    {
                        Lorrerex.WebUtil.MsgBox.MsgPrompt(Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                        GenerateTextFile(sbErrLog, "ErrorLog.txt");
                        return;
                    }
                }
                #endregion
            }

            // Reached only in the text paths after every checked form succeeded; sends the
            // accumulated files and shows the success message.
            GenerateTextFile(sbList, fileNameLsit);
            MsgBoxPayroll(Page, MessageIcon.Success, "Completed!!!");

            // When zero-pay generation is ticked and iZeroCount is above 0, the zero-employee
            // report opens in a 1000 by 600 dialog.
            if (chkGeneratePayZero.Checked)
            {
                if (iZeroCount > 0)
                {
                    string page = "ZeroEmployeeReport.aspx";
                    ShowDialogPopup(Page, page, true, true, true, true, true, 1000, 600);
                }
            }
            else
            {
                // Otherwise a residence message dialog opens only if an earlier step stored
                // sb_residence_value in the session.
                if (Session["sb_residence_value"] != null)
                {
                    string page = "MessageDialog.aspx?";
                    ShowDialogPopup(Page, page, true, true, true, true, true, 1000, 600);
                }
            }
        }
        /// <summary>
        /// Sends the generated files: exactly one goes through the single-file overload, two or
        /// more are zipped into the response, and none shows "Data not found.". lstSb and
        /// lstFilename are parallel lists, so entry i of each must describe the same file.
        /// </summary>
        protected void GenerateTextFile(List<StringBuilder> lstSb, List<string> lstFilename)
        {
            StringBuilder SbZero = new StringBuilder();
            // A non-empty ZerorizeList is added as an extra ZerorizeNegativeAllowance.txt, so one
            // form file plus this list becomes two entries and is sent as a zip.
            if (ZerorizeList != string.Empty)
            {
                SbZero.Append(ZerorizeList);
                lstSb.Add(SbZero);
                lstFilename.Add("ZerorizeNegativeAllowance.txt");
            }

            if (lstSb.Count == 1)
            {
                GenerateTextFile(lstSb[0], lstFilename[0]);
            }
            else
            {
                if (lstSb.Count > 1)
                {
                    // Content and headers are cleared so that only the zip bytes reach the client.
                    Response.Clear();
                    Response.ClearContent();
                    Response.ClearHeaders();
                    Response.Charset = "UTF-8";
                    Response.ContentEncoding = Encoding.UTF8;
                    Response.ContentType = "application/zip";
                    Response.Buffer = true;
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    // The zip is named after the RCB number for the MCO version, or else after the
                    // company code, followed by _IRAS_ or _PAT_ and a minute-precision timestamp;
                    // a format that is neither gets no Content-Disposition header.
                    if (sFormat.ToUpper() == "EINCOMETAX")
                        Response.AddHeader("Content-Disposition", "attachment; filename=" +(item.IsMcoVersion ? item.sRCBNo : sCompnayCode ) + "_IRAS_" + DateTime.Now.ToString("yyyyMMddHHmm") + ".zip");
                    if (sFormat.ToUpper() == "EINCOMEPAT")
                        Response.AddHeader("Content-Disposition", "attachment; filename=" + (item.IsMcoVersion ? item.sRCBNo : sCompnayCode)  + "_PAT_" + DateTime.Now.ToString("yyyyMMddHHmm") + ".zip");
                    // The zip stream writes straight into the response output stream, and both are
                    // disposed when the using blocks end.
                    using (System.IO.Stream outputStream = Response.OutputStream)
                    {
                        using (ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipOutStream = new ZipOutputStream(outputStream))
                        {
                            for (int i = 0; i < lstSb.Count; i++)
                            {
                                // Each builder's text goes through a StreamWriter with its default
                                // encoding into memory, so the entry holds the encoded bytes
                                // rather than the raw characters.
                                System.IO.MemoryStream byteStream = new System.IO.MemoryStream();
                                StreamWriter byteStremWriter = new StreamWriter(byteStream);
                                Byte[] data = null;
                                byteStremWriter.Write(lstSb[i].ToString());
                                byteStremWriter.Flush();
                                byteStremWriter.Close();
                                data = byteStream.ToArray();
                                byteStream.Flush();
                                byteStream.Close();
                                // The entry name comes from the filename list at the same index as
                                // the builder.
                                ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry = new ZipEntry(lstFilename[i].ToString());
                                zipOutStream.PutNextEntry(theEntry);
                                zipOutStream.Write(data, 0, data.Length);
                            }
                            zipOutStream.Flush();
                            // Finish writes the zip's trailing directory; without it the archive
                            // would be incomplete.
                            zipOutStream.Finish();
                        }
                    }
                    Response.Flush();
                    // SuppressContent with CompleteRequest stops further page output after the
                    // zip, without aborting the thread as Response.End does.
                    Response.SuppressContent = true;
                    System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest();
                }
                else
                    MsgBoxPayroll(Page, MessageIcon.Info, "Data not found."); 
            }
        }
        /// <summary>
        /// Adds one line to sbErrLog, which is sent as ErrorLog.txt when a builder fails; for
        /// example, module X, message "Invalid", employee E1 and S1 give "X : Invalid! Empcode: E1!
        /// S1".
        /// </summary>
        protected void ErrorLog(ErrorModule m, string sMsg, string sEmpCode, string sSN)
        {
            sbErrLog.Append(m + " : " + sMsg + "! Empcode: " + sEmpCode + "! " + sSN);
            sbErrLog.Append("\r\n");
        }
        /// <summary>
        /// Deletes every file in the upload folder that matches sFormat: IRAS for eIncomeTax,
        /// CRIMSONLOGIC for eIncomePat.
        /// </summary>
        protected void DeleteAttachmentFile()
        {
            string path = "";
            if (sFormat.ToUpper() == "EINCOMETAX")
            {
                path = Server.MapPath("../../Upload/IRASESubmission/IRAS/");
            }
            if (sFormat.ToUpper() == "EINCOMEPAT")
            {
                path = Server.MapPath("../../Upload/IRASESubmission/CRIMSONLOGIC/");
            }
            //remove all
            foreach (string flNm in System.IO.Directory.GetFiles(path))
            {
                //remove
                System.IO.FileInfo f = new System.IO.FileInfo(flNm);
                f.Delete();
            }
        }
        /// <summary>
        /// Writes one text file into the upload folder for sFormat after emptying that folder, so
        /// the folder holds only the newest file.
        /// </summary>
        protected void GenerateTextFile2014(StringBuilder sb, string filename)
        {
            //再生成的时候,清理旧文件
            DeleteAttachmentFile();

            if (sFormat.ToUpper() == "EINCOMETAX")
            {
                sfilePath = Server.MapPath("../../Upload/IRASESubmission/IRAS/");
                // A missing folder disables the generate button and shows the mapped path with
                // each backslash shown as " >> ".
                if (!System.IO.Directory.Exists(sfilePath))
                {
                    btnGenerate.Enabled = false;
                    MsgBox.ErrPrompt(Page, "Could not find a part of the path. \\n [ " + sfilePath.Replace("\\", " >> ") + " ]");
                    return;
                }
            }
            else if (sFormat.ToUpper() == "EINCOMEPAT")
            {
                sfilePath = Server.MapPath("../../Upload/IRASESubmission/CRIMSONLOGIC/");
                if (!System.IO.Directory.Exists(sfilePath))
                {
                    btnGenerate.Enabled = false;
                    MsgBox.ErrPrompt(Page, "Could not find a part of the path. \\n [ " + sfilePath.Replace("\\", " >> ") + " ]");
                    return;
                }
            }
            else
            {
                MsgBox.ErrPrompt(Page, "File format not found.");
                btnGenerate.Enabled = false;
            }
            // The file name is trimmed and appended to the folder path; an existing file of the
            // same name is overwritten.
            StreamWriter streamwriter = new StreamWriter(sfilePath + filename.Trim());
            streamwriter.Write(sb.ToString());
            streamwriter.Close();
        }
        /// <summary>
        /// Streams a previously saved file from the upload folder for sFormat as an attachment;
        /// when the file does not exist nothing is written.
        /// </summary>
        protected void DownloadAttachment(string filename)
        {
            string path = "";
            if (sFormat.ToUpper() == "EINCOMETAX")
            {
                path = Server.MapPath("../../Upload/IRASESubmission/IRAS/" + filename);
            }
            else
                if (sFormat.ToUpper() == "EINCOMEPAT")
                {
                    path = Server.MapPath("../../Upload/IRASESubmission/CRIMSONLOGIC/" + filename);
                }
                else
                {
                    MsgBox.ErrPrompt(Page, "File format not found.");
                    btnGenerate.Enabled = false;
                }
            System.IO.FileInfo fi = new System.IO.FileInfo(path);
            if (fi.Exists)
            {
                HttpContext.Current.Response.ContentType = "application/x-download";

                //设置文件类型
                Response.ContentType = Path.GetExtension(filename);

                //输出到客户端
                Response.AddHeader("Content-Disposition", "attachment; filename=" + System.IO.Path.GetFileName(fi.Name));

                //清除缓存
                Response.Clear();

                //发送文件
                Response.WriteFile(fi.FullName);
                // Ends output with SuppressContent and CompleteRequest, as the zip download does,
                // so that no page markup follows the file.
                Response.Flush();
                Response.SuppressContent = true;
                System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest();
            }
        }
        /// <summary>
        /// Copies the per-form employee totals from the session into their labels, then clears them
        /// so that each total is shown once.
        /// </summary>
        protected void btnGetTotalCount_Click(object sender, EventArgs e)
        {
            // A missing session key casts to null, which leaves the label empty.
            lblTotalIR8AEmpCount.Text = (string)Session["total_ir8a"];
            lblTotalAP8AEmpCount.Text = (string)Session["total_a8a"];
            lblTotalIR8SEmpCount.Text = (string)Session["total_8s"];
            lblTotalIR8ASupp.Text = (string)Session["total_8asupp"];
            lblTotalA8BEmpCount.Text = (string)Session["total_8b"];

            Session["total_ir8a"] = null;
            Session["total_a8a"] = null;
            Session["total_8s"] = null;
            Session["total_8asupp"] = null;
            Session["total_8b"] = null;
        }
        /// <summary>
        /// Rounds Value to dDecimalPlace places and returns it scaled by the matching power of ten
        /// as a whole number; for example, "12.345" with 2 rounds to 12.34 and returns 1234.
        /// </summary>
        public decimal Rounding(string Value, int dDecimalPlace)
        {
            decimal number;
            number = 0;
            string Round = "0";
            if (dDecimalPlace == 0)
            {
                Round = "1";
            }
            else if (dDecimalPlace == 2)
            {
                Round = "100";
            }
            else if (dDecimalPlace == 3)
            {
                Round = "1000";
            }
            else if (dDecimalPlace == 4)
            {
                Round = "10000";
            }
            else if (dDecimalPlace == 5)
            {
                Round = "100000";
            }

            // A null or empty Value yields 0; any other text is parsed with decimal.Parse, which
            // throws on non-numeric input.
            if (!string.IsNullOrEmpty(Value))
            {

                // Math.Round on a decimal uses round-half-to-even by default, so a midpoint goes
                // to the even digit, as 12.345 to 12.34.
                number = Math.Round(decimal.Parse(Value), dDecimalPlace);
            }
            else
            {
                number = 0;
            }

            // After rounding, the scaled product is already whole, so Truncate only drops the
            // leftover decimal scale; for example, 12.34 times 100 gives 1234.
            Value = Math.Truncate(number * Convert.ToInt32(Round)).ToString();

            return Convert.ToDecimal(Value);
        }
        /// <summary>
        /// Formats the amount with exactly 2 or 5 decimals by truncation, not rounding. Example:
        /// 12.347 with 2 gives "12.34". For negatives the fraction is taken as positive, and the
        /// sign comes from the whole part. So -12.5 gives "-12.50", and -0.5 gives "-0.50" because
        /// the sign is added when the truncated whole part is 0. Any other decimal place count with a zero fraction
        /// returns an empty string.
        /// </summary>
        private string SetDecimal(decimal Amt, int decimalplace)
        {
            string str = string.Empty;
            decimal val1 = Math.Truncate(Amt);
            decimal val2 = Amt >= 0 ? Amt - val1 : (Amt - val1) * -1;
            //Negative Number     

            if (val2 == (decimal)0)
            {
                if (decimalplace == 2)
                {
                    str = val1.ToString() + ".00";
                }
                if (decimalplace == 5)
                {
                    str = val1.ToString() + ".00000";
                }
            }
            else
            {
                if (decimalplace == 2)
                {
                    // The fraction is scaled and cast to int, which drops the extra digits; for
                    // example, 0.347 becomes 34.
                    val2 = (int)((val2 % 1) * 100);
                }
                if (decimalplace == 5)
                {
                    val2 = (int)((val2 % 1) * 100000);
                }
                // The fraction is left-padded to the place count, so 3.05 gives val2 5, padded to
                // "05", and returns "3.05".
                str = (Amt < 0 && val1 == 0 ? "-" : "") + val1.ToString() + "." + val2.ToString().PadLeft(decimalplace, '0');
            }
            return str;
        }
        /// <summary>
        /// Returns true only for "1", "3", "4" and "5"; every other value, including null, returns
        /// false.
        /// </summary>
        private bool IsExampTrue(string value)
        {
            if (value == "1") return true;
            if (value == "3") return true;
            if (value == "4") return true;
            if (value == "5") return true;
            // "6" and "7" return false, the same result as the final return for any unlisted
            // value.
            if (value == "6") return false;
            if (value == "7") return false;
            return false;
        }
    }
}
