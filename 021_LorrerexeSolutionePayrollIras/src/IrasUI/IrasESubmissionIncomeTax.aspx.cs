/*
 * Builds the income-tax submission downloads for the payroll page. ProcessMainEngine runs
 * MainQuery per form type (IR8A, A8A, A8B, IR8S, SUPP, Others), reads each result from the shared
 * DbConn.dbDataSet, then either writes one XML download or hands the set to a format-specific
 * generator for each ticked checkbox. When the item is the MCO version with company code "ALL",
 * every company loaded for the session's registration number is queried in turn, the results are
 * merged, and MergeDuplicateData runs over the merged set. A generator failure sends the
 * accumulated sbErrLog as ErrorLog.txt and stops processing; otherwise the files named in sbList
 * and fileNameLsit go through the list overload of GenerateTextFile, which may zip several files
 * plus a checking list into the response, while GenerateTextFile2014 writes one file into an
 * upload folder after DeleteAttachmentFile empties it.
 */
namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Collections.Generic;
    using System.IO;
    using System.Security.AccessControl;
    using System.Text;
    using System.Web;
    using System.Xml;

    using ICSharpCode.SharpZipLib.Zip;

    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.ePayroll.Iras;
    using Lorrerex.WebUtil;
    using Lorrerex.eSolution.ePayroll.Adapters;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        /// <summary>
        /// Runs with type "XML" for a single XML download, or with any other value for the
        /// checkbox-driven submission files. item, DbConn, sbErrLog, sbList and the checkbox
        /// controls are shared page state that this method reads and changes. Each early return
        /// leaves the response as a message box, an error-log download or an XML file.
        /// </summary>
        protected void ProcessMainEngine(string type)
        {
            // Holds the latest generator result; each generator call overwrites it before it is
            // checked.
            bool _blnResult = false;
            IRAS_REPORT irasReport = new IRAS_REPORT();
            // Passed to every MainQuery call; it is set to true only in the multi-company branch
            // below.
            bool mcoVersion = false;
            // Accumulates per-company query results in the multi-company branch. It starts with no
            // tables, so the first merge pass clones a schema into it.
            DataSet dsResult = new DataSet();

            // The multi-company path is taken only when both conditions hold. A single company, or
            // the MCO version with a specific code, goes to the else branch, which queries once
            // per form.
            if (item.IsMcoVersion && item.sCompanyCode == "ALL")
            {
                mcoVersion = true;
                CommonAdapter ca = new CommonAdapter();
                DataTable dtCompany = new DataTable();
                // Fills dtCompany with the companies tied to the session's registration number. A
                // false return shows DbConn.ErrMsg and closes the connection before leaving.
                if (!ca.LoadCompanyByUEN(ref this.DbConn, false, ref dtCompany, PayrollSession.CompanyRegistrationNumber))
                {
                    this.MsgBoxPayroll(this.Page, MessageIcon.Warning, DbConn.ErrMsg);
                    this.CloseDB();
                    return;
                }

                // A successful load with no rows also stops here, since the loops below would have
                // no company to query.
                if (dtCompany == null || dtCompany.Rows.Count == 0)
                {
                    this.MsgBoxPayroll(this.Page, MessageIcon.Warning, "Company code not found in UNE " + PayrollSession.CompanyRegistrationNumber);
                    this.CloseDB();
                    return;
                }

                // The XML path gathers IR8A, A8A, A8B and Others into one data set for WriteXML.
                // The else path produces one submission per ticked form.
                if (type == "XML")
                {
                    DataSet dsXML = new DataSet();                      
                    // Always true inside this branch, and set before the first MainQuery so every
                    // query here sees it.
                    item.ISXML = type == "XML" ? true : false;
                    for (int i = 0; i < dtCompany.Rows.Count; i++)
                    {
                        // Switches the shared item to this company before querying. After the
                        // loop, item.sCompanyCode keeps the last company's code rather than "ALL".
                        item.sCompanyCode = dtCompany.Rows[i]["CODE"].ToString().Trim();
                        MainQuery(mcoVersion, "IR8A");
                        // On the first pass, Clone copies only the schema of this company's
                        // result, so Merge has matching tables to fill. With two companies,
                        // company 1's rows merge into the empty clone and company 2's rows then
                        // merge into the same tables.
                        if (dsResult.Tables.Count == 0) dsResult = DbConn.dbDataSet.Clone();
                        // With preserveChanges set to true, rows already in dsResult keep their
                        // current values when an incoming row has the same primary key.
                        dsResult.Merge(DbConn.dbDataSet, true);
                        // MainQuery's output is read from DbConn.dbDataSet, so a fresh set is
                        // placed there before the next company's query.
                        DbConn.dbDataSet = new DataSet();
                    }
                    // Always true here, because this branch requires IsMcoVersion. The merged set
                    // passes through MergeDuplicateData after each form type.
                    if (item.IsMcoVersion)
                    {
                        dsResult = irasReport.MergeDuplicateData(dsResult);
                    }
                    // The merged set goes back into DbConn.dbDataSet. dsResult is not cleared, so
                    // the A8A pass below merges onto the IR8A tables and the final set carries all
                    // four form types.
                    DbConn.dbDataSet = dsResult;
                    // ErrMsg is checked once all companies have been queried for this form type. A
                    // non-empty message stops the download with a prompt.
                    if (DbConn.ErrMsg != "")
                    {
                        MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                        return;
                    }
                     
                    // Runs the same per-company pass for A8A, adding to the tables already in
                    // dsResult.
                    for (int i = 0; i < dtCompany.Rows.Count; i++)
                    {
                        item.sCompanyCode = dtCompany.Rows[i]["CODE"].ToString().Trim();
                        MainQuery(mcoVersion, "A8A");
                        if (dsResult.Tables.Count == 0) dsResult = DbConn.dbDataSet.Clone();
                        dsResult.Merge(DbConn.dbDataSet, true);
                        DbConn.dbDataSet = new DataSet();
                    }
                    if (item.IsMcoVersion)
                    {
                        dsResult = irasReport.MergeDuplicateData(dsResult);
                    }

                    DbConn.dbDataSet = dsResult;
                    if (DbConn.ErrMsg != "")
                    {
                        MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                        return;
                    }

                    // Runs the A8B pass with the same query-and-merge pattern.
                    for (int i = 0; i < dtCompany.Rows.Count; i++)
                    {
                        item.sCompanyCode = dtCompany.Rows[i]["CODE"].ToString().Trim();
                        MainQuery(mcoVersion, "A8B");
                        if (dsResult.Tables.Count == 0) dsResult = DbConn.dbDataSet.Clone();
                        dsResult.Merge(DbConn.dbDataSet, true);
                        DbConn.dbDataSet = new DataSet();
                    }
                    if (item.IsMcoVersion)
                    {
                        dsResult = irasReport.MergeDuplicateData(dsResult);
                    }

                    DbConn.dbDataSet = dsResult;
                    if (DbConn.ErrMsg != "")
                    {
                        MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                        return;
                    }

                    // Runs the Others pass. After it, dsResult holds the merged output of all four
                    // passes.
                    for (int i = 0; i < dtCompany.Rows.Count; i++)
                    {
                        item.sCompanyCode = dtCompany.Rows[i]["CODE"].ToString().Trim();
                        MainQuery(mcoVersion, "Others");
                        if (dsResult.Tables.Count == 0) dsResult = DbConn.dbDataSet.Clone();
                        dsResult.Merge(DbConn.dbDataSet, true);
                        DbConn.dbDataSet = new DataSet();
                    }
                    if (item.IsMcoVersion)
                    {
                        dsResult = irasReport.MergeDuplicateData(dsResult);
                    }

                    DbConn.dbDataSet = dsResult;
                    if (DbConn.ErrMsg != "")
                    {
                        MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                        return;
                    }
                    
                    // WriteXML is reached only when the merged set has a dt_IR8E_MAIN table with
                    // at least one row. A missing table and an empty one both end with "Data not
                    // found.".
                    dsXML = DbConn.dbDataSet;
                    if (dsXML.Tables.Contains("dt_IR8E_MAIN"))
                        if (dsXML.Tables["dt_IR8E_MAIN"].Rows.Count > 0)
                        {
                            // WriteXML turns the data set into XML text, which is parsed below so
                            // that a declaration can be added.
                            string sTextXML = this.WriteXML(dsXML);                            
                            // Clearing first discards any buffered page output, so only the XML is
                            // sent.
                            Response.Clear();
                            // Echoes the page's TokenValue back in a fileDownloadToken cookie on
                            // the download response.
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                            // Batch indicator "A" names the download IRAS_Amendment.xml; any other
                            // value names it IRAS.xml.
                            if (ddlBatchIndi.SelectedValue == "A")
                                Response.AddHeader("Content-Disposition", "attachment; filename=IRAS_Amendment.xml");
                            else
                                Response.AddHeader("Content-Disposition", "attachment; filename=IRAS.xml");

                            Response.ContentType = "text/xml";
                            Response.HeaderEncoding = System.Text.Encoding.UTF8;

                            // Loading the text into an XmlDocument lets a version 1.0 declaration
                            // with encoding UTF-8 be inserted ahead of the root element, so
                            // OuterXml begins with that declaration.
                            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                            doc.Load(new StringReader(sTextXML));
                            var dec = doc.CreateXmlDeclaration("1.0", null, null);
                            dec.Encoding = "UTF-8";

                            var root = doc.DocumentElement;
                            doc.InsertBefore(dec, root);

                            Response.Write(doc.OuterXml);

                            Response.Flush();
                            // Response.End ends the request here, so the completion file and the
                            // message at the end of the method are not reached for the XML
                            // download.
                            Response.End();
                        }
                        else{
                            // The table exists but has no rows.
                            this.MsgBoxPayroll(this.Page, MessageIcon.Info, "Data not found.");
                            return;
                        }

                    else
                    {
                        // dt_IR8E_MAIN is absent from the merged set.
                        this.MsgBoxPayroll(this.Page, MessageIcon.Info, "Data not found.");
                            return;
                    }
                }
                else
                {
                    /* Submit A8A */
                    if (chkA8A.Checked)
                    {
                        // Forms are processed in the order A8A, IR8A, IR8S, A8B and supplementary,
                        // and a failure in one returns before the later forms run. A8A is first
                        // and does not clear DbConn.dbDataSet or dsResult, but dsResult is still
                        // empty at this point.
                        for (int i = 0; i < dtCompany.Rows.Count; i++)
                        {
                            item.sCompanyCode = dtCompany.Rows[i]["CODE"].ToString().Trim();
                            MainQuery(mcoVersion, "A8A");
                            if (dsResult.Tables.Count == 0) dsResult = DbConn.dbDataSet.Clone();
                            dsResult.Merge(DbConn.dbDataSet, true);
                            DbConn.dbDataSet = new DataSet();
                        }
                        if (item.IsMcoVersion)
                        {
                            dsResult = irasReport.MergeDuplicateData(dsResult);
                        }

                        DbConn.dbDataSet = dsResult;

                        // EINCOMETAX selects the 2015 generator; any other format value falls to
                        // the PAT generator.
                        if (sFormat.ToUpper() == "EINCOMETAX") 
                        {    
                            // The generator reads the merged DbConn.dbDataSet and item. On false,
                            // sbErrLog holds the errors and is sent as ErrorLog.txt, and the
                            // return skips every later form.
                            _blnResult = GetAppendix2015(item, null, null);                            
                            if (!_blnResult)
                            {
                                MsgBox.MsgPrompt(this.Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                                GenerateTextFile(sbErrLog, "ErrorLog.txt");
                                return; 
                            }
                        }

                        else
                        {
                            _blnResult = GetAppendixPAT2015(item);
                            if (!_blnResult)
                            {
                                MsgBox.MsgPrompt(this.Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                                GenerateTextFile(sbErrLog, "ErrorLog.txt");
                                return;
                            }

                        }
                    }

                    /* Submit IR8A */
                    if (chkIR8A.Checked)
                    {
                        // Each later form starts from empty DbConn.dbDataSet and dsResult, so the
                        // previous form's tables are not merged into this one.
                        DbConn.dbDataSet = new DataSet();
                        dsResult = new DataSet();
                        for (int i = 0; i < dtCompany.Rows.Count; i++)
                        {
                            item.sCompanyCode = dtCompany.Rows[i]["CODE"].ToString().Trim();
                            MainQuery(mcoVersion, "IR8A");
                            if (dsResult.Tables.Count == 0) dsResult = DbConn.dbDataSet.Clone();
                            dsResult.Merge(DbConn.dbDataSet, true);
                            DbConn.dbDataSet = new DataSet();
                        }
                        if (item.IsMcoVersion)
                        {
                            dsResult = irasReport.MergeDuplicateData(dsResult);
                        }

                        DbConn.dbDataSet = dsResult;

                        if (sFormat.ToUpper() == "EINCOMETAX")
                        {
                            // IR8A uses GetIR8A2015 for EINCOMETAX and GetIR8APAT2005 otherwise.
                            // Both failures are reported the same way.
                            _blnResult = GetIR8A2015(item, null, null);
                            if (!_blnResult)
                            {
                                MsgBox.MsgPrompt(this.Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                                GenerateTextFile(sbErrLog, "ErrorLog.txt");
                                return;
                            }
                        }

                        else
                        {
                            _blnResult = GetIR8APAT2005(item);
                            if (!_blnResult)
                            {
                                MsgBox.MsgPrompt(this.Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                                GenerateTextFile(sbErrLog, "ErrorLog.txt");
                                return;
                            }
                        }
                    }

                    /* Submit IR8S */
                    // IR8S has no Crimson Logic (PAT) generator, so it is written for the IRAS format only.
                    if (chkIR8S.Checked && sFormat.ToUpper() == "EINCOMETAX")
                    {
                        // Resets state as for IR8A. The IR8S query and merge run only when the
                        // format check above passes.
                        DbConn.dbDataSet = new DataSet();
                        dsResult = new DataSet();
                        for (int i = 0; i < dtCompany.Rows.Count; i++)
                        {
                            item.sCompanyCode = dtCompany.Rows[i]["CODE"].ToString().Trim();
                            MainQuery(mcoVersion, "IR8S");
                            if (dsResult.Tables.Count == 0) dsResult = DbConn.dbDataSet.Clone();
                            dsResult.Merge(DbConn.dbDataSet, true);
                            DbConn.dbDataSet = new DataSet();
                        }
                        if (item.IsMcoVersion)
                        {
                            dsResult = irasReport.MergeDuplicateData(dsResult);
                        }
                        DbConn.dbDataSet = dsResult;
                        if (!GetIR8S2015(item, null, null))
                        {
                            MsgBox.MsgPrompt(this.Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                            GenerateTextFile(sbErrLog, "ErrorLog.txt");
                            return;
                        }
                    }

                    /* Submit A8B */
                    if (chkA8B.Checked)
                    {
                        DbConn.dbDataSet = new DataSet();
                        dsResult = new DataSet();
                        for (int i = 0; i < dtCompany.Rows.Count; i++)
                        {
                            item.sCompanyCode = dtCompany.Rows[i]["CODE"].ToString().Trim();
                            MainQuery(mcoVersion, "A8B");
                            if (dsResult.Tables.Count == 0) dsResult = DbConn.dbDataSet.Clone();
                            dsResult.Merge(DbConn.dbDataSet, true);
                            DbConn.dbDataSet = new DataSet();
                        }

                        if (item.IsMcoVersion)
                        {
                            dsResult = irasReport.MergeDuplicateData(dsResult);
                        }

                        DbConn.dbDataSet = dsResult;

                        if (sFormat.ToUpper() == "EINCOMETAX")
                            _blnResult = GetAppendix8BE2015(item, null, null);
                        else
                            _blnResult = GetAppendix8BESubmissionPAT(item);


                        // For A8B, the duplicate check comes after the generator. A failing result
                        // with rows in dtStock_Duplicate_Record produces a duplicate listing
                        // instead of sbErrLog.
                        if (!_blnResult)
                        {
                            // Indexing by a missing table name yields null, and the null check
                            // sends that case to the generic error path.
                            DataTable dt = DbConn.dbDataSet.Tables["dtStock_Duplicate_Record"];
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                StringBuilder sb = new StringBuilder();

                                // Builds a fixed-width text listing: a heading, column titles,
                                // then one line per duplicate row.
                                sb.Append("Duplicate sub-record exists.\r\nPlease combine the same transaction in one record.");
                                sb.Append("\r\n--------------------------------------------------\r\n\r\n");
                                sb.Append("Employee Number       Section        RCB NO\r\n");
                                sb.Append("-----------------------------------------------\r\n");

                                for (int i = 0; i < dt.Rows.Count; i++)
                                {
                                    // Each line is the trimmed EMP_NO, the second
                                    // underscore-separated part of TYPE padded to five characters,
                                    // and RCB_NO. For a made-up row with TYPE "S_AB", the section
                                    // column shows "AB" followed by three spaces.
                                    sb.Append(
                                        dt.Rows[i]["EMP_NO"].ToString().Trim()
                                        + "                  "
                                        + dt.Rows[i]["TYPE"].ToString().Trim().Split('_')[1].PadRight(5, ' ').ToString()
                                        + "         "
                                        + dt.Rows[i]["RCB_NO"]?.ToString()
                                        );
                                    sb.Append("\r\n");
                                }
                                // The listing is sent as ErrorLog.txt in place of the usual error
                                // log, and the warning tells the user to open it.
                                this.GenerateTextFile(sb, "ErrorLog.txt");
                                this.MsgBoxPayroll(this.Page, MessageIcon.Warning, "Duplicate sub-record exists. Please check records file.");
                                return;
                            }
                            else
                            {
                                MsgBox.MsgPrompt(this.Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                                GenerateTextFile(sbErrLog, "ErrorLog.txt");
                                return;
                            }
                        }
                    }

                    /* Submit IR8ASupplimentary */
                    if (chkIR8ASupplement.Checked)
                    {
                        // Supplementary IR8A uses the "SUPP" query key and the same reset, query
                        // and merge pattern.
                        DbConn.dbDataSet = new DataSet();
                        dsResult = new DataSet();
                        for (int i = 0; i < dtCompany.Rows.Count; i++)
                        {
                            item.sCompanyCode = dtCompany.Rows[i]["CODE"].ToString().Trim();
                            MainQuery(mcoVersion, "SUPP");
                            if (dsResult.Tables.Count == 0) dsResult = DbConn.dbDataSet.Clone();
                            dsResult.Merge(DbConn.dbDataSet, true);
                            DbConn.dbDataSet = new DataSet();
                        }
                        if (item.IsMcoVersion)
                        {
                            dsResult = irasReport.MergeDuplicateData(dsResult);
                        }
                        DbConn.dbDataSet = dsResult;
                        if (sFormat.ToUpper() == "EINCOMETAX")
                        {
                            _blnResult = GetIR8ASupplimentary2015(item);
                            if (!_blnResult)
                            {
                                MsgBox.MsgPrompt(this.Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                                GenerateTextFile(sbErrLog, "ErrorLog.txt");
                                return;
                            }
                        }
                        else
                        {
                            _blnResult = GetIR8ASupplimentaryPAT(item);
                            if (!_blnResult)
                            {
                                MsgBox.MsgPrompt(this.Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                                GenerateTextFile(sbErrLog, "ErrorLog.txt");
                                return;
                            }
                        }
                    }
                }
            }
            else
            {
            // Single-company path: MainQuery runs once per form type against the current
            // item.sCompanyCode, with no merging.
            if (type == "XML")
            {
                item.ISXML = true;
                DataSet dsXML = new DataSet();
                // The four queries run in the order IR8A, A8A, A8B, Others, each only if the
                // previous one left ErrMsg empty. DbConn.dbDataSet is not cleared between them,
                // and the set left afterwards is what WriteXML receives.
                MainQuery(mcoVersion, "IR8A");
                if (DbConn.ErrMsg != "")
                {
                    MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                    return;
                }
                else
                {
                    MainQuery(mcoVersion, "A8A");
                    if (DbConn.ErrMsg != "")
                    {
                        MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                        return;
                    }
                    else
                    {
                        MainQuery(mcoVersion, "A8B");
                        if (DbConn.ErrMsg != "")
                        {
                            MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                            return;
                        }
                        else
                        {
                            MainQuery(mcoVersion, "Others");
                            if (DbConn.ErrMsg != "")
                            {
                                MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                                return;
                            }
                            else
                            {
                                dsXML = DbConn.dbDataSet;
                                // Uses the same dt_IR8E_MAIN check and download handling as the
                                // multi-company XML path.
                                if (dsXML.Tables.Contains("dt_IR8E_MAIN"))
                                    if (dsXML.Tables["dt_IR8E_MAIN"].Rows.Count > 0)
                                    {
                                        string sTextXML = this.WriteXML(dsXML);
                                               
                                        Response.Clear();
                                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                                        if (ddlBatchIndi.SelectedValue == "A")
                                            Response.AddHeader("Content-Disposition", "attachment; filename=IRAS_Amendment.xml");
                                        else
                                            Response.AddHeader("Content-Disposition", "attachment; filename=IRAS.xml");

                                        Response.ContentType = "text/xml";
                                        Response.HeaderEncoding = System.Text.Encoding.UTF8;

                                        System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                                        doc.Load(new StringReader(sTextXML));
                                        var dec = doc.CreateXmlDeclaration("1.0", null, null);
                                        dec.Encoding = "UTF-8";

                                        var root = doc.DocumentElement;
                                        doc.InsertBefore(dec, root);

                                        Response.Write(doc.OuterXml);

                                        Response.Flush();
                                        // Ends the request, so the steps after the branches do not
                                        // run for this download.
                                        Response.End();
                                    }
                                    else
                                    {
                                        this.MsgBoxPayroll(this.Page, MessageIcon.Info, "Data not found.");
                                        return;
                                    }
                                    
                                else
                                {
                                    this.MsgBoxPayroll(this.Page, MessageIcon.Info, "Data not found.");
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            else
            {

                /* Submit A8A */
                if (chkA8A.Checked)
                {
                    // Clearing DbConn.dbDataSet before each form's MainQuery limits each
                    // generator's input to that form's query.
                    DbConn.dbDataSet = new DataSet();
                    MainQuery(mcoVersion, "A8A");
                    if (sFormat.ToUpper() == "EINCOMETAX") 
                    {
                        _blnResult = GetAppendix2015(item, null, null);
                        if (!_blnResult)
                        {
                            MsgBox.MsgPrompt(this.Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                            GenerateTextFile(sbErrLog, "ErrorLog.txt");
                            return;
                        }
                    }
                    else
                    {
                        _blnResult = GetAppendixPAT2015(item);
                        if (!_blnResult)
                        {
                            MsgBox.MsgPrompt(this.Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                            GenerateTextFile(sbErrLog, "ErrorLog.txt");
                            return;
                        }
                    }
                }

                /* Submit IR8A */
                if (chkIR8A.Checked)
                {
                    DbConn.dbDataSet = new DataSet();
                    MainQuery(mcoVersion, "IR8A");
                    if (sFormat.ToUpper() == "EINCOMETAX")
                    {
                        _blnResult = GetIR8A2015(item, null, null);
                        if (!_blnResult)
                        {
                            MsgBox.MsgPrompt(this.Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                            GenerateTextFile(sbErrLog, "ErrorLog.txt");
                            return;
                        }
                    }
                    else
                    {
                        _blnResult = GetIR8APAT2005(item);
                        if (!_blnResult)
                        {
                            MsgBox.MsgPrompt(this.Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                            GenerateTextFile(sbErrLog, "ErrorLog.txt");
                            return;
                        }
                    }
                }

                /* Submit IR8S */
                if (chkIR8S.Checked && sFormat.ToUpper() == "EINCOMETAX")
                {
                    DbConn.dbDataSet = new DataSet();
                    MainQuery(mcoVersion, "IR8S");
                    if (!GetIR8S2015(item, null, null))
                    {
                        MsgBox.MsgPrompt(this.Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                        GenerateTextFile(sbErrLog, "ErrorLog.txt");
                        return;
                    }
                }

                /* Submit A8B */
                if (chkA8B.Checked)
                {
                    DbConn.dbDataSet = new DataSet();
                    // Here MainQuery's own return value is checked before any generator runs. A
                    // false result with rows in dtStock_Duplicate_Record gives the duplicate
                    // listing; otherwise the generic error log is sent.
                    _blnResult = MainQuery(mcoVersion, "A8B");
                    if (!_blnResult)
                    {
                        DataTable dt = DbConn.dbDataSet.Tables["dtStock_Duplicate_Record"];
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            StringBuilder sb = new StringBuilder();

                            sb.Append("Duplicate sub-record exists.\r\nPlease combine the same transaction in one record.");
                            sb.Append("\r\n--------------------------------------------------\r\n\r\n");
                            sb.Append("Employee Number       Section        RCB NO\r\n");
                            sb.Append("-----------------------------------------------\r\n");

                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                // Uses the same line layout as the multi-company duplicate
                                // listing.
                                sb.Append(
                                    dt.Rows[i]["EMP_NO"].ToString().Trim()
                                    + "                  "
                                    + dt.Rows[i]["TYPE"].ToString().Trim().Split('_')[1].PadRight(5, ' ').ToString()
                                    + "         "
                                    + dt.Rows[i]["RCB_NO"]?.ToString()
                                    );
                                sb.Append("\r\n");
                            }
                            this.GenerateTextFile(sb, "ErrorLog.txt");
                            this.MsgBoxPayroll(this.Page, MessageIcon.Warning, "Duplicate sub-record exists. Please check records file.");
                            return;
                        }
                        else
                        {
                            MsgBox.MsgPrompt(this.Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                            GenerateTextFile(sbErrLog, "ErrorLog.txt");
                            return;
                        }
                    }
                    // Reached only when the A8B query succeeded. A generator failure is reported
                    // through sbErrLog.
                    if (sFormat.ToUpper() == "EINCOMETAX")
                        _blnResult = GetAppendix8BE2015(item, null, null);
                    else
                        _blnResult = GetAppendix8BESubmissionPAT(item);
                    if (!_blnResult)
                    {
                        MsgBox.MsgPrompt(this.Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                        GenerateTextFile(sbErrLog, "ErrorLog.txt");
                        return;
                    }
                }

                /* Submit IR8ASupplimentary */
                if (chkIR8ASupplement.Checked)
                {
                    // Queries with the "SUPP" key; the format choice works as for the other forms.
                    DbConn.dbDataSet = new DataSet();
                    MainQuery(mcoVersion, "SUPP");
                    if (sFormat.ToUpper() == "EINCOMETAX")
                    {
                        _blnResult = GetIR8ASupplimentary2015(item);
                        if (!_blnResult)
                        {
                            MsgBox.MsgPrompt(this.Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                            GenerateTextFile(sbErrLog, "ErrorLog.txt");
                            return;
                        }
                    }
                    else
                    {
                        _blnResult = GetIR8ASupplimentaryPAT(item);
                        if (!_blnResult)
                        {
                            MsgBox.MsgPrompt(this.Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                            GenerateTextFile(sbErrLog, "ErrorLog.txt");
                            return;
                        }
                    }
                }
            }
            }

            // Reached only when no section returned early. Sends the files gathered in sbList and
            // fileNameLsit through the list overload below, which may zip them together.
            GenerateTextFile(sbList, fileNameLsit);
            this.MsgBoxPayroll(this.Page, MessageIcon.Success, "Completed!!!");
            // With the zero-pay option ticked, the zero-employee report opens only when iZeroCount
            // is positive. Without it, the message dialog opens only when Session holds
            // sb_residence_value.
            if (chkGeneratePayZero.Checked)
            {
                if (iZeroCount > 0)
                {
                    string sUrl = "ZeroEmployeeReport.aspx";
                    ShowDialogPopup(this.Page, sUrl, true, true, true, true, true, 1000, 600);
                }
            }
            else
            {
                if (Session["sb_residence_value"] != null)
                {
                    string sUrl = "MessageDialog.aspx?";
                    ShowDialogPopup(this.Page, sUrl, true, true, true, true, true, 1000, 600);
                }
            }
        }

        /// <summary>
        /// Sends one or more generated files. A single file with no checking text goes through the
        /// single-file overload. Otherwise all files are zipped into the response, plus
        /// IrasCheckingList.txt when any checking text exists. lstSb and lstFilename are parallel:
        /// zip entry i takes its text from lstSb[i] and its name from lstFilename[i].
        /// </summary>
        protected void GenerateTextFile(List<StringBuilder> lstSb, List<string> lstFilename)
        {
            // The checking-report summary is rebuilt on every call, so a value from a previous
            // download does not stay in the field or in Session.
            IsHasCheckingReport = string.Empty;
            Session["IsHasCheckingReport"] = null;

            StringBuilder sb = new StringBuilder();
            // ZerorizeList is added to the caller's lists as one more file, which keeps both lists
            // the same length. As a result, a single output plus a zerorize list goes to the zip
            // path.
            if (ZerorizeList != string.Empty)
            {
                sb.Append(ZerorizeList);
                lstSb.Add(sb);
                lstFilename.Add("ZerorizeNegativeAllowance.txt");

            }
            // CheckList8A is appended to CheckList, and a non-empty CheckList gets a column
            // header. Either way, a non-empty CheckList forces the zip path below.
            if (CheckList8A.Trim() != string.Empty)
            {
                CheckList += CheckList8A;
            }

            if (CheckList.Trim() != string.Empty)
            {
                CheckList = "Report Type   Emp Number      Emp Name\r\n------------------------------------------\r\n" + CheckList;
            }

            // For example, one generated file with no ZerorizeList and no checking text goes
            // straight to the single-file overload. Two files, or one file with checking text, are
            // zipped.
            if (lstSb.Count == 1 && CheckList == string.Empty)
            {
                GenerateTextFile(lstSb[0], lstFilename[0]);
            }
            else
            {
                // An empty list ends with "Data not found." instead of a download.
                if (lstSb.Count >= 1)
                {
                    // Clearing content and headers before writing binary output keeps page markup
                    // out of the zip.
                    Response.Clear();
                    Response.ClearContent();
                    Response.ClearHeaders();
                    Response.Charset = "UTF-8";
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/zip";
                    Response.Buffer = true;
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    // The zip name prefix is the RCB number for the MCO version and the company
                    // code otherwise. For EINCOMETAX with code ABC, the name takes the form
                    // ABC_IRAS_yyyyMMddHHmm.zip.
                    if (sFormat.ToUpper() == "EINCOMETAX")
                    {
                        Response.AddHeader("Content-Disposition", "attachment; filename=" + (item.IsMcoVersion ? item.sRCBNo : sCompnayCode) + "_IRAS_" + System.DateTime.Now.ToString("yyyyMMddHHmm") + ".zip");
                    }
                    if (sFormat.ToUpper() == "EINCOMEPAT")
                    {
                        Response.AddHeader("Content-Disposition", "attachment; filename=" + (item.IsMcoVersion ? item.sRCBNo : sCompnayCode) + "_PAT_" + System.DateTime.Now.ToString("yyyyMMddHHmm") + ".zip");
                    }

                    // The zip is written straight to Response.OutputStream, and the using block
                    // disposes the ZipOutputStream after Finish.
                    using (ZipOutputStream stream = new ZipOutputStream(Response.OutputStream))
                    {                        
                        byte[] buffer = null;
                        for (int i = 0; i < lstSb.Count; i++)
                        {
                            // Each text is encoded through a StreamWriter with its default UTF-8
                            // encoding. ToArray still returns the bytes after the writer has
                            // closed the MemoryStream.
                            MemoryStream memstr_a = new MemoryStream();
                            StreamWriter strWri_1 = new StreamWriter(memstr_a);
                            buffer = null;
                            strWri_1.Write(lstSb[i].ToString());
                            strWri_1.Flush();
                            strWri_1.Close();
                            buffer = memstr_a.ToArray();
                            memstr_a.Flush();
                            memstr_a.Close();

                            // The entry name comes from the parallel filename list, so lstFilename
                            // needs at least as many items as lstSb.
                            ZipEntry entry1 = new ZipEntry(lstFilename[i].ToString());
                            stream.PutNextEntry(entry1);
                            stream.Write(buffer, 0, buffer.Length);
                        }
                        #region
                        buffer = null;
                        // The checking text for the zip is rebuilt from the Appendix 8A list, the
                        // Appendix 8B list and CheckList8A, joined by CRLF. When all three are
                        // empty, only the two CRLFs remain; Trim then empties the text, and no
                        // entry or summary is produced.
                        CheckList = CheckListAppendix8A + "\r\n" + CheckListAppendix8B + "\r\n" + CheckList8A;
                        if (CheckList.Trim() != string.Empty)
                        {
                            MemoryStream memstr_a = new MemoryStream();
                            StreamWriter strWri_1 = new StreamWriter(memstr_a);
                            strWri_1.Write(CheckList);
                            strWri_1.Flush();
                            strWri_1.Close();
                            buffer = memstr_a.ToArray();
                            memstr_a.Flush();
                            memstr_a.Close();

                            if (buffer != null && buffer.Length > 0)
                            {
                                ZipEntry entry1 = new ZipEntry("IrasCheckingList.txt");
                                stream.PutNextEntry(entry1);
                                stream.Write(buffer, 0, buffer.Length);
                            }
                            // Builds the summary kept in Session. Only the 8A list gives "Appendix
                            // 8A, indicated from Pay Items > Statutory Requirement". Both lists
                            // give "Appendix 8A, Appendix8B" plus that suffix, and only 8B gives
                            // "Appendix 8B" plus the suffix. A non-empty CheckList8A then adds ",
                            // CPF Excess / Short", or on its own sets "CPF Excess/Short".
                            if (CheckListAppendix8A != string.Empty) IsHasCheckingReport = "Appendix 8A";
                            if (CheckListAppendix8A != string.Empty && CheckListAppendix8B != string.Empty) IsHasCheckingReport += ", Appendix8B";
                            else if (CheckListAppendix8B != string.Empty) IsHasCheckingReport = "Appendix 8B";

                            if (IsHasCheckingReport.Contains("Appendix 8B") || IsHasCheckingReport.Contains("Appendix 8A"))
                            {
                                IsHasCheckingReport += ", indicated from Pay Items > Statutory Requirement";
                            }

                            if (CheckList8A.Trim() != string.Empty && IsHasCheckingReport != string.Empty) IsHasCheckingReport += ", CPF Excess / Short";
                            else if (CheckList8A.Trim() != string.Empty) IsHasCheckingReport = "CPF Excess/Short";
                            Session["IsHasCheckingReport"] = IsHasCheckingReport;
                        }
                        #endregion
                        // Finish writes the zip's central directory; without it, the downloaded
                        // archive would be incomplete.
                        stream.Flush();
                        stream.Finish();
                    }
                    // The checking lists are cleared after use, so the next generation starts
                    // empty.
                    CheckList8A = "";
                    CheckListAppendix8A = "";
                    CheckListAppendix8B = "";
                    // After flushing, SuppressContent and CompleteRequest stop the page's own
                    // rendering from being appended to the zip bytes.
                    Response.Flush();
                    Response.SuppressContent = true;
                    System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest();
                }
                else
                {
                    this.MsgBoxPayroll(this.Page, MessageIcon.Error, "Data not found.");
                }
            }
        }

        /// <summary>
        /// Adds one line for an error without a serial number, for example "X : msg! Empcode: HEADER" followed by CRLF.
        /// </summary>
        protected void ErrorLog(ErrorModule m, string sMsg, string sEmpCode)
        {
            sbErrLog.Append(m.ToString() + " : " + sMsg + "! Empcode: " + sEmpCode);
            sbErrLog.Append("\r\n");
        }

        /// <summary>
        /// Writes the same line as the overload above with "! " and the serial number appended, for
        /// example "X : msg! Empcode: E001! 3".
        /// </summary>
        protected void ErrorLog(ErrorModule m, string sMsg, string sEmpCode, string sSN)
        {
            sbErrLog.Append(m.ToString() + " : " + sMsg + "! Empcode: " + sEmpCode + "! " + sSN);
            sbErrLog.Append("\r\n");
        }

        /// <summary>
        /// Removes every file directly inside the folder for the current format and leaves
        /// subfolders in place. It runs before each single-file write, so the folder then holds
        /// only the newest file.
        /// </summary>
        protected void DeleteAttachmentFile()
        {
            string filePath = "";
            if (sFormat.ToUpper() == "EINCOMETAX")
            {
                filePath = Server.MapPath("../../Upload/IRASESubmission/IRAS/");
            }
            if (sFormat.ToUpper() == "EINCOMEPAT")
            {
                filePath = Server.MapPath("../../Upload/IRASESubmission/CRIMSONLOGIC/");
            }
            string[] filePaths = Directory.GetFiles(filePath);
            foreach (string _filePath in filePaths)
            {
                FileInfo fileInfo = new FileInfo(_filePath);
                fileInfo.Delete();
            }
        }

        /// <summary>
        /// Writes one text file to the upload folder for the current format, after
        /// DeleteAttachmentFile has emptied that folder.
        /// </summary>
        protected void GenerateTextFile2014(StringBuilder sb, string filename)
        {
            DeleteAttachmentFile();

            if (sFormat.ToUpper() == "EINCOMETAX")
            {
                sfilePath = Server.MapPath("../../Upload/IRASESubmission/IRAS/");
                // A missing folder disables the Generate button and shows the mapped path, with
                // each backslash displayed as >>.
                if (!Directory.Exists(sfilePath))
                {
                    btnGenerate.Enabled = false;
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, "Could not find a part of the path. \\n [ " + sfilePath.Replace(@"\", @" >> ") + " ]");
                    return;
                }
            }
            else if (sFormat.ToUpper() == "EINCOMEPAT")
            {
                sfilePath = Server.MapPath("../../Upload/IRASESubmission/CRIMSONLOGIC/");
                if (!Directory.Exists(sfilePath))
                {
                    btnGenerate.Enabled = false;
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, "Could not find a part of the path. \\n [ " + sfilePath.Replace(@"\", @" >> ") + " ]");
                    return;
                }
            }
            else
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, "File format not found.");
                btnGenerate.Enabled = false;
            }

            // StreamWriter creates or overwrites the file named by the trimmed filename inside
            // sfilePath.
            StreamWriter writer = new StreamWriter(sfilePath + filename.Trim());
            writer.Write(sb.ToString());
            writer.Close();
        }
    }
}
