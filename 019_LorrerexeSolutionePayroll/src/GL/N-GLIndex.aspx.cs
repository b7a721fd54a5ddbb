/*
 * Builds general-ledger reports for a payroll page, either as FlexCel workbooks or as files
 * produced by GL output generators, with one method per report variant. Each method starts from a
 * result DataSet (passed in, or loaded by LoadData) and checks glBAL.IsValidResult. It then picks
 * a template. For non-standard interface reports it copies that template to a timestamped file
 * under Template/temp, fills the copy and deletes it. Filled workbooks are stored in
 * Session["GLResult"] and returned, and the variants that use glOutputText or glOutputExcel return
 * the generated path for Text output. Exceptions are caught and shown as page messages, and null
 * is returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;


namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class N_GLIndex : EPayrollBasePage
    {
        /// <summary>
        /// Produces the SEA-style report from a DataSet the caller has already loaded, optionally
        /// narrowed to one campus by the COMPANY column of the Result table. It returns null when
        /// there is no data, when a requested campus has no rows, or on error. Otherwise it returns
        /// the generated file path (non-standard Text) or the workbook.
        /// </summary>
        private object CreateReportLoop(AddOn.ReportFormat reportFormat, DataSet ds, string Campus=null)
        {
            try
            {
                // This workbook is the return value in most paths. When the result is not valid,
                // it is returned empty, with no template loaded into it.
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                var tmpDs = new DataSet();

                // Cleared first so that an early return or failure leaves no workbook from an
                // earlier request in the session.
                Session["GLResult"] = null;
                if (ds != null)
                {

                    // Campus filtering applies only for GL ID SEA when the login company matches
                    // CALREREL, either the configured value when it is non-empty or the literal
                    // code. The next branch does the same for CALREREL_E.
                    if ((GetGLID()).ToString() == "SEA" && ((CALREREL != string.Empty && Lorrerex.WebUtil.LoginSession.Company == CALREREL) || Lorrerex.WebUtil.LoginSession.Company == "CALREREL"))
                    {
                        if (Campus != null)
                        {
                            if (Campus == "DOVER")
                            {
                                // Copy() keeps the caller's ds unchanged, so later calls can
                                // filter the same data for another campus.
                                tmpDs = ds.Copy();
                                var get = tmpDs.Tables["Result"].AsEnumerable().Where(x => x["COMPANY"].ToString().Trim()=="DOVER");
                                // The count check is needed because CopyToDataTable throws on an
                                // empty sequence. No matching rows means no report for this
                                // campus, so null is returned.
                                int rowCount = get.Count();
                                if (rowCount > 0)
                                {
                                    // The matching rows must be copied out before the table is
                                    // cleared, because they are the table's own rows. Merge then
                                    // puts only those rows back into the existing Result schema.
                                    DataTable _newdt = get.CopyToDataTable();
                                    tmpDs.Tables["Result"].Clear();
                                    tmpDs.Tables["Result"].Rows.Clear();

                                    tmpDs.Tables["Result"].Merge(_newdt);
                                }
                                else
                                {
                                    return null;
                                }
                            }
                            else if (Campus == "EAST")
                            {
                                tmpDs = ds.Copy();
                                var get = tmpDs.Tables["Result"].AsEnumerable().Where(x => x["COMPANY"].ToString().Trim()=="EAST");
                                int rowCount = get.Count();
                                if (rowCount > 0)
                                {
                                    DataTable _newdt = get.CopyToDataTable();
                                    tmpDs.Tables["Result"].Clear();
                                    tmpDs.Tables["Result"].Rows.Clear();

                                    tmpDs.Tables["Result"].Merge(_newdt);
                                }
                                else
                                {
                                    return null;
                                }
                            }
                            else
                            {
                                // Any campus other than DOVER or EAST uses the full, unfiltered
                                // data.
                                tmpDs = ds;
                            }
                        }
                        else
                        {
                            tmpDs = ds;
                        }
                    }
                    else if ((GetGLID()).ToString() == "SEA" && ((CALREREL_E != string.Empty && Lorrerex.WebUtil.LoginSession.Company == CALREREL_E) || Lorrerex.WebUtil.LoginSession.Company == "CALREREL-E"))
                    {
                        // Same filtering as the CALREREL branch: DOVER and EAST select rows by
                        // trimmed COMPANY, and other or null campus values keep every row.
                        if (Campus != null)
                        {
                            if (Campus == "EAST")
                            {
                                tmpDs = ds.Copy();
                                var get = tmpDs.Tables["Result"].AsEnumerable().Where(x => x["COMPANY"].ToString().Trim()=="EAST");
                                int rowCount = get.Count();
                                if (rowCount > 0)
                                {
                                    DataTable _newdt = get.CopyToDataTable();
                                    tmpDs.Tables["Result"].Clear();
                                    tmpDs.Tables["Result"].Rows.Clear();

                                    tmpDs.Tables["Result"].Merge(_newdt);
                                }
                                else
                                {
                                    return null;
                                }
                            }
                            else if (Campus == "DOVER")
                            {
                                tmpDs = ds.Copy();
                                var get = tmpDs.Tables["Result"].AsEnumerable().Where(x => x["COMPANY"].ToString().Trim()=="DOVER");
                                int rowCount = get.Count();
                                if (rowCount > 0)
                                {
                                    DataTable _newdt = get.CopyToDataTable();
                                    tmpDs.Tables["Result"].Clear();
                                    tmpDs.Tables["Result"].Rows.Clear();

                                    tmpDs.Tables["Result"].Merge(_newdt);
                                }
                                else
                                {
                                    return null;
                                }
                            }
                            else
                            {
                                tmpDs = ds;
                            }
                        }
                        else
                        {
                            tmpDs = ds;
                        }
                    }

                    // Template choice and filling happen only when glBAL accepts the result for
                    // this access token. Otherwise execution goes straight to the error-report
                    // check.
                    if (glBAL.IsValidResult(accesstoken))
                    {
                        // Non-standard (interface) reports start from the DataRange template.
                        // Standard reports start from the SEA layout.
                        string templatePath = !isStandardReport ? "Template/GLReport_Interface_DataRange.xls" : "Template/GLReport_SEA.xls";

                        string curr_template = "";
                        if (!isStandardReport)
                        {
                            string sourcePath = Server.MapPath("Template");
                            string tempPath = Server.MapPath("Template/temp");
                            // The template is copied to a file name with a second-resolution
                            // timestamp, so each run fills its own copy and the master template
                            // stays untouched. curr_template is set only when the master exists;
                            // otherwise it stays empty and the later check reports an invalid
                            // template path.
                            Directory.CreateDirectory(tempPath);

                            string tmp_template = Server.MapPath("Template/GLReport_Interface_DataRange.xls");
                            if (File.Exists(tmp_template))
                            {
                                string srcPath = Path.Combine(Server.MapPath("Template") + "\\GLReport_Interface_DataRange.xls");
                                string dtPath = Server.MapPath("Template/temp") + "\\GLReport_Interface_DataRange_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xls";

                                curr_template = "Template/temp/" + Path.GetFileName(dtPath);
                                File.Copy(srcPath, dtPath);
                            }

                            // This existence check runs after the copy attempt. A missing Template
                            // folder shows an error and returns null.
                            if (!Directory.Exists(sourcePath))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, "Source path does not exist!");
                                return null;
                            }
                        }

                        // For standard reports, GL IDs APE and OMD switch to their own templates.
                        // However, only SEA assigns curr_template from templatePath below, so for
                        // the other IDs curr_template stays empty and leads to the
                        // invalid-template message.
                        if (isStandardReport)
                        {
                            if ((GetGLID()).ToString() == "APE")
                                templatePath = "Template/GLReport_APE.xls";
                            else if ((GetGLID()).ToString() == "OMD")
                                templatePath = "Template/GLReport_OMD.xls";
                        }

                        if (isStandardReport && (GetGLID()).ToString() == "SEA")
                            curr_template = templatePath;

                        // Generator output is used only for non-standard reports in Text or Excel
                        // format. Parameters are built here, the generator runs, and Text returns
                        // at once, while Excel goes on to load the filled template.
                        if ((reportFormat == AddOn.ReportFormat.Text || reportFormat == AddOn.ReportFormat.Excel) && !isStandardReport)
                        {
                            // Every date parameter comes from period.EndDate, parsed with
                            // Convert.ToDateTime under the current culture.
                            Dictionary<string, object> pmData = new Dictionary<string, object>();
                            pmData.Add("PostingDate", Convert.ToDateTime(period.EndDate));
                            pmData.Add("LoginEndDate", Convert.ToDateTime(period.EndDate));
                            pmData.Add("LoginYear", Lorrerex.WebUtil.LoginSession.Year);
                            pmData.Add("LoginPeriod", Lorrerex.WebUtil.LoginSession.Month);
                            pmData.Add("RATEDATE", Convert.ToDateTime(period.EndDate));
                            pmData.Add("TRANSDATE", Convert.ToDateTime(period.EndDate));

                            OpenDB();

                            Lorrerex.eSolution.ePayroll.Adapter.GLAdapter _adap = new Lorrerex.eSolution.ePayroll.Adapter.GLAdapter();
                            // Looks up the financial period for the selected year and month. If
                            // there is no row, period.Value is used as is.
                            DataTable _dt = _adap.Open_ByLoginYearAndMonth(ref DbConn, int.Parse(period.Year), int.Parse(period.Month));
                            string finperiod = period.Value;
                            if (_dt.Rows.Count > 0)
                            {
                                finperiod = _dt.Rows[0]["FIN_PERIOD"].ToString().Trim();
                            }

                            CloseDB();

                            // The financial period is split positionally, so it needs at least six
                            // characters. For example, "202403" gives FSCYear "2024" and FSCMonth
                            // "03". A shorter value makes Substring throw, and the catch below
                            // turns that into a message.
                            pmData.Add("FSCYear", finperiod.ToString().Trim().Substring(0, 4));
                            pmData.Add("FSCMonth", finperiod.ToString().Trim().Substring(4, 2));
                            
                            string fPath = "";
                            
                            if (ddlCompany.Visible)
                                pmData.Add("CompanyCode", ddlCompany.SelectedValue.Trim());

                            // The generator receives the physical path of the temp copy and
                            // returns the path it produced. That returned path is what Text output
                            // hands back.
                            fPath = Server.MapPath(curr_template);
                            var codes = new List<String>();
                            codes.Add("SEA1");
                            codes.Add("SEA2");
                            codes.Add("SEA3");

                            // Both Text and Csv output formats go through glOutputText. Any other
                            // format uses glOutputExcel. The SEA codes passed are fixed at SEA1 to
                            // SEA3.
                            if (glOutputFormat == Enums.GLOutputFormat.Text || glOutputFormat == Enums.GLOutputFormat.Csv)
                                fPath = (string)glOutputText.GenerateByCodesGLUserDefinedDataPeriod(codes.ToArray(), tmpDs, pmData, Lorrerex.WebUtil.LoginSession.Period, accesstoken, fPath);
                            else
                                fPath = (string)glOutputExcel.GenerateByCodesGLUserDefinedDataPeriod(codes.ToArray(), tmpDs, pmData, Lorrerex.WebUtil.LoginSession.Period, accesstoken, fPath);

                            if (reportFormat == AddOn.ReportFormat.Text)
                                return fPath;
                        }

                        // An empty curr_template at this point means no usable template was
                        // prepared for the chosen report and format, so the error branch below
                        // runs.
                        if (!String.IsNullOrEmpty(curr_template))
                        {
                            xls.Open(MapPath(curr_template));

                            // Only standard reports are run through FlexCelReport here. For
                            // non-standard Excel, the workbook is the temp copy already filled by
                            // the output generator.
                            if (isStandardReport)
                            {
                                using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                                {
                                    fr.AddTable(tmpDs);

                                    // EMPCOUNT counts distinct EMPCODE values. For example, five
                                    // rows for employees A, A, B, C, C give 3. The orderby does
                                    // not change the count.
                                    var empCodeList = (from table in
                                                     (from x in tmpDs.Tables["Result"].AsEnumerable() orderby x["EMPCODE"] select x)
                                                      select table.Field<string>("EMPCODE")).Distinct().ToList();

                                    fr.SetValue("EMPCOUNT", empCodeList.Count());

                                    fr.SetValue("QuerySelection", !String.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL");
                                    fr.SetValue("Month", GetCycleDescription());
                                    // The company name comes from the multi-select control when it
                                    // is visible, and otherwise from the text of the selected
                                    // dropdown item.
                                    if (mtsddlCompany.Visible)
                                    {
                                        fr.SetValue("CompanyName", mtsddlCompany.Value.ToString().Trim());
                                    }
                                    else
                                    {
                                        fr.SetValue("CompanyName", ddlCompany.SelectedItem.Text.Trim());
                                    }
                                    fr.SetValue("Period", period.Value);
                                    fr.SetValue("CycleDescription", GetCycleDescription());
                                    fr.SetValue("Days", DateTime.Now.Day.ToString());
                                    fr.SetValue("Months", DateTime.Now.Month.ToString());
                                    fr.SetValue("Years", DateTime.Now.Year.ToString());
                                    fr.SetValue("Period", period.Value);
                                    fr.SetValue("CycleDescription", GetCycleDescription());
                                    fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                                    fr.SetValue("UserId", userObj.UserID);
                                    fr.Run(xls);
                                }
                            }
                            // The workbook is held in memory, so deleting the temp template file
                            // afterwards does not affect the stored result.
                            Session["GLResult"] = xls;
                            if (!isStandardReport)
                            {
                                if (File.Exists(MapPath(curr_template)))
                                {
                                    File.Delete(MapPath(curr_template));
                                }
                            }
                            
                        }
                        else
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid file path for template!");
                            return null;
                        }
                    }
                    // CheckErrorReport runs after every successful fill as well. When it returns
                    // true, the user is sent to the error log page instead of receiving the
                    // report.
                    if (CheckErrorReport())
                    {
                        Response.Redirect("GLErrorLogReport.aspx");
                        return null;
                    }
                                        
                    return xls;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Out-of-memory failures are detected by searching the exception message text, not
                // by checking the exception type. A forced collection is followed by a prompt to
                // narrow the date range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    WebUtil.MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    // Other failures first check for an error report, then show the exception
                    // message, prefixed by any text stored in Session["GLREPORT_ERROR"].
                    if (CheckErrorReport())
                    {
                        Response.Redirect("GLErrorLogReport.aspx");
                    }
                    if (Session["GLREPORT_ERROR"] != null)
                        WebUtil.MsgBox.ErrPrompt(this.Page, Session["GLREPORT_ERROR"].ToString() + " " + ex.Message);
                    else
                        WebUtil.MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Builds the SELDEVO report from data returned by LoadData, using one output code per
        /// division. Text, and non-standard Excel, go through the GL output generators. Other cases
        /// group and total the Result rows and fill the standard template.
        /// </summary>
        private object CreateReportSELDEVO(AddOn.ReportFormat reportFormat)
        {
            try
            {
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                var ds = new DataSet();

                // The empty DataSet created above is replaced right away. A null from LoadData
                // makes the method return null.
                ds = LoadData();
                if (ds != null)
                {
                    if (glBAL.IsValidResult(accesstoken))
                    {
                        string templatePath = !isStandardReport ? "Template/GLReport_InterfaceSELDEVO_DataRange.xls" : "Template/GLReport.xls";

                        string curr_template = "";
                        // This branch covers all Text output, plus non-standard Excel. Standard
                        // Excel and any other format take the grouping branch further down.
                        if (reportFormat == AddOn.ReportFormat.Text || (reportFormat == AddOn.ReportFormat.Excel && !isStandardReport))
                        {
                            Dictionary<string, object> pmData = new Dictionary<string, object>();
                            // With no posting date entered, today's date is formatted as
                            // dd/MM/yyyy and parsed back with Convert.ToDateTime, which uses the
                            // current culture.
                            if (!String.IsNullOrEmpty(txtPostingDate.Text.Trim()))
                                pmData.Add("PostingDate", Convert.ToDateTime(txtPostingDate.Text.Trim()));
                            else
                                pmData.Add("PostingDate", Convert.ToDateTime(DateTime.Now.ToString("dd/MM/yyyy")));

                            if (ddlCompany.Visible)
                                pmData.Add("CompanyCode", ddlCompany.SelectedValue.Trim());

                            if (!isStandardReport)
                            {
                                // This reassignment is not read again in this branch. The temp
                                // copy below is what sets curr_template.
                                templatePath = "GLReport_InterfaceSELDEVO_DataRange.xls";

                                string sourcePath = Server.MapPath("Template");
                                string tempPath = Server.MapPath("Template/temp");
                                Directory.CreateDirectory(tempPath);

                                string tmp_template = Server.MapPath("Template/GLReport_InterfaceSELDEVO_DataRange.xls");
                                if (File.Exists(tmp_template))
                                {
                                    string srcPath = Path.Combine(Server.MapPath("Template") + "\\GLReport_InterfaceSELDEVO_DataRange.xls");
                                    string dtPath = Server.MapPath("Template/temp") + "\\GLReport_InterfaceSELDEVO_DataRange_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xls";

                                    curr_template = "Template/temp/" + Path.GetFileName(dtPath);
                                    File.Copy(srcPath, dtPath);
                                }

                                if (!Directory.Exists(sourcePath))
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Source path does not exist!");
                                    return null;
                                }
                            }
                            else
                            {
                                // Standard Text output passes the standard template path to the
                                // generator unchanged, without a temp copy.
                                curr_template = templatePath;
                            }


                            string fPath = Server.MapPath(curr_template);
                            var codes = new List<String>();
                            int n = 0;
                            foreach (DataRow dr in ds.Tables["DIVISION"].Rows)
                            {
                                n++;
                                // Codes are numbered from 1 in DIVISION row order, with the
                                // trimmed division appended. For example, a second row with
                                // division "A1" gives "SELDEVO2A1". Reordering those rows changes
                                // which code gets which division.
                                codes.Add("SELDEVO" + n.ToString() + dr["DIVISION"].ToString().Trim());
                            }

                            // As in the SEA report, Text and Csv use glOutputText and other
                            // formats use glOutputExcel. Here the full ds is passed with the
                            // division codes built above.
                            if (glOutputFormat == Enums.GLOutputFormat.Text || glOutputFormat == Enums.GLOutputFormat.Csv)
                                fPath = (string)glOutputText.GenerateByCodesGLUserDefinedDataPeriod(codes.ToArray(), ds, pmData, Lorrerex.WebUtil.LoginSession.Period, accesstoken, fPath);
                            else
                                fPath = (string)glOutputExcel.GenerateByCodesGLUserDefinedDataPeriod(codes.ToArray(), ds, pmData, Lorrerex.WebUtil.LoginSession.Period, accesstoken, fPath);

                            // Non-standard Excel continues past this point: the filled temp copy
                            // is opened and also run through FlexCelReport below.
                            if (reportFormat == AddOn.ReportFormat.Text)
                                return fPath;
                        }
                        else
                        {
                            DataSet tmpDs = new DataSet();
                            tmpDs = ds.Copy();

                            // Rows are grouped by trimmed GLCode, Debit_Credit and COST_CENTRE.
                            // The first row of each group is overwritten with the group's summed
                            // Amount1, ShowDebit and ShowCredit. For example, two rows for
                            // 5000/D/100 with Amount1 10.50 and 4.50 become one row with 15.00. A
                            // value that decimal.Parse cannot read throws, and the catch below
                            // reports it.
                            var all = tmpDs.Tables["Result"].AsEnumerable().GroupBy(r => new { GLCode = r.Field<string>("GLCode").Trim(), DebitCredit = r.Field<string>("Debit_Credit").Trim(), CostCentre = r.Field<string>("COST_CENTRE").Trim() }).
                            Select(
                            g =>
                                {
                                    var row = g.First();
                                    row.SetField("Amount1", g.Sum(r => decimal.Parse(r["Amount1"].ToString().Trim())));
                                    row.SetField("ShowDebit", g.Sum(r => decimal.Parse(r["ShowDebit"].ToString().Trim())));
                                    row.SetField("ShowCredit", g.Sum(r => decimal.Parse(r["ShowCredit"].ToString().Trim())));
                                    return row;
                                }
                            );
                                                        
                            // CopyToDataTable must run before the table is cleared, because the
                            // grouped rows are rows of tmpDs itself. An empty Result table gives
                            // no groups, so this call throws and the catch shows the message.
                            DataTable newDt = all.CopyToDataTable();
                            newDt.TableName = "Result";
                            
                            tmpDs.Tables["Result"].Clear();
                            tmpDs.Tables["Result"].Rows.Clear();
                            // Columns are cleared as well. Merge then adds the columns of the
                            // grouped table back, along with its rows.
                            tmpDs.Tables["Result"].Columns.Clear();
                            tmpDs.Tables["Result"].Merge(newDt);

                            ds = tmpDs;
                            curr_template = templatePath;
                        }
                        // For non-standard Excel this opens the timestamped temp copy, and for the
                        // grouping branch it opens the standard template.
                        if (!string.IsNullOrEmpty(curr_template))
                        {
                            xls.Open(Server.MapPath(curr_template));

                            using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                            {
                                // Every table in ds is handed to the report, including the Result
                                // table, which holds grouped totals in the standard branch.
                                fr.AddTable(ds);
                                fr.SetValue("QuerySelection", !String.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL");
                                fr.SetValue("Month", GetCycleDescription());
                                if (mtsddlCompany.Visible)
                                {
                                    fr.SetValue("CompanyName", mtsddlCompany.Value.ToString().Trim());
                                }
                                else
                                {
                                    fr.SetValue("CompanyName", ddlCompany.SelectedItem.Text.Trim());
                                }
                                fr.SetValue("Period", period.Value);
                                fr.SetValue("CycleDescription", GetCycleDescription());
                                fr.SetValue("Days", DateTime.Now.Day.ToString());
                                fr.SetValue("Months", DateTime.Now.Month.ToString());
                                fr.SetValue("Years", DateTime.Now.Year.ToString());
                                fr.SetValue("Period", period.Value);
                                fr.SetValue("CycleDescription", GetCycleDescription());
                                fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                                fr.SetValue("UserId", userObj.UserID);
                                fr.Run(xls);
                            }
                            // Only non-standard runs use a temp copy, so only those delete their
                            // template after filling. The workbook is already loaded, so the
                            // deletion does not affect it.
                            if (!isStandardReport)
                                File.Delete(MapPath(curr_template));
                            Session["GLResult"] = xls;
                        }
                        else
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid file path for template!");
                            return null;
                        }
                    }
                    // As in the SEA report, an error report found after filling redirects to the
                    // error log page instead of returning the workbook.
                    if (CheckErrorReport())
                    {
                        Response.Redirect("GLErrorLogReport.aspx");
                        return null;
                    }

                    return xls;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Same handling as the SEA report: out-of-memory is detected from the message
                // text, and any other error is shown with the optional session prefix.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    WebUtil.MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    if (CheckErrorReport())
                    {
                        Response.Redirect("GLErrorLogReport.aspx");
                    }
                    if (Session["GLREPORT_ERROR"] != null)
                        WebUtil.MsgBox.ErrPrompt(this.Page, Session["GLREPORT_ERROR"].ToString() + " " + ex.Message);
                    else
                        WebUtil.MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Builds the Dalneto report by filling a template directly with the loaded DataSet. No
        /// output generator and no report values are used. Only Text, and non-standard Excel,
        /// produce a workbook; other combinations end with the invalid-template message.
        /// </summary>
        private object CreateReportDalneto(AddOn.ReportFormat reportFormat)
        {
            try
            {
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                DataSet ds = new DataSet();

                ds = LoadData();
                if (ds != null)
                {
                    if (glBAL.IsValidResult(accesstoken))
                    {
                        // Non-standard reports use the Dalneto interface template. The standard
                        // path here only matters for the copy check, which is skipped for standard
                        // reports.
                        string templatePath = !isStandardReport ? "Template/GLReport_Interface_Dalneto.xls" : "Template/GLReport.xls";
                        string curr_template = "";
                        if (reportFormat == AddOn.ReportFormat.Text || (reportFormat == AddOn.ReportFormat.Excel && !isStandardReport))
                        {
                            if (!isStandardReport)
                            {
                                string sourcePath = Server.MapPath("Template");
                                string tempPath = Server.MapPath("Template/temp");
                                Directory.CreateDirectory(tempPath);

                                // The master template is copied to Template/temp with a
                                // timestamped name, so the fill never writes to the master file.
                                // If the master is missing, curr_template stays empty.
                                string tmp_template = Server.MapPath(templatePath);
                                if (File.Exists(tmp_template))
                                {
                                    string srcPath = Path.Combine(Server.MapPath("Template") + "\\GLReport_Interface_Dalneto.xls");
                                    string dtPath = Server.MapPath("Template/temp") + "\\GLReport_Interface_Dalneto_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xls";

                                    curr_template = "Template/temp/" + Path.GetFileName(dtPath);
                                    File.Copy(srcPath, dtPath);
                                }

                                if (!Directory.Exists(sourcePath))
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Source path does not exist!");
                                    return null;
                                }
                            }


                            // For standard Text output, curr_template is still empty at this
                            // point, since only non-standard runs prepare a template path.
                            xls.Open(Server.MapPath(curr_template));

                            using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                            {
                                // Only the tables of ds are supplied. Unlike the other report
                                // methods, no header values such as company, period or user are
                                // set.
                                fr.AddTable(ds);
                                fr.Run(xls);
                            }

                            // The temp copy is removed once it has been loaded into the workbook,
                            // which is then kept in the session.
                            if (!isStandardReport)
                                File.Delete(MapPath(curr_template));

                            Session["GLResult"] = xls;
                        }
                        else
                        {
                            // Reached for standard Excel output and any other report format,
                            // because neither has a template path in this method.
                            MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid file path for template!");
                            return null;
                        }
                    }
                    if (CheckErrorReport())
                    {
                        Response.Redirect("GLErrorLogReport.aspx");
                        return null;
                    }

                    // When IsValidResult fails, the empty workbook created at the top is returned,
                    // unless the error-report check redirects first.
                    return xls;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Error handling matches the other report methods: out-of-memory is matched by
                // message text, and other errors are shown with any stored session prefix before
                // returning null.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    WebUtil.MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    if (CheckErrorReport())
                    {
                        Response.Redirect("GLErrorLogReport.aspx");
                    }
                    if (Session["GLREPORT_ERROR"] != null)
                        WebUtil.MsgBox.ErrPrompt(this.Page, Session["GLREPORT_ERROR"].ToString() + " " + ex.Message);
                    else
                        WebUtil.MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }
            }
        }
    }
}
