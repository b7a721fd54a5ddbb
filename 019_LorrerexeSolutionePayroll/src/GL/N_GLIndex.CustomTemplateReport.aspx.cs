/*
 * Partial page code that builds general-ledger report workbooks and their download names from the
 * payroll GL process. LoadData runs the full-time GL process through the GL service client; for
 * three GL codes it also passes the result through the performance adapter, seeded with an empty
 * table from CreateTable. CreateCustomTemplateReport fills one FlexCel template from that DataSet.
 * CreateReportKoufu builds one filled sheet per outlet and joins them through
 * processMergeExcelAsSheet. Both store the workbook in Session["GLResult"] and hand off to the
 * error-log page when CheckErrorReport finds logged errors. GetFileName picks the output name and
 * extension from the GL ID, the page controls, the period and the output format.
 */
#region Using
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.IO;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using FlexCel;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.BAL;
using Lorrerex.eSolution.ePayroll.Enums;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.CompanyService;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.GLOutputTextService;
using Lorrerex.eSolution.ePayroll.GLOutputExcelService;
using System.Data.OleDb;
using ICSharpCode.SharpZipLib;
using FlexCel.Pdf;
using FlexCel.Render;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Schema;
#endregion
namespace Lorrerex.eSolution.ePayroll.GL
{
    using GL = Lorrerex.eSolution.ePayroll.BO.GL;
    public partial class N_GLIndex : EPayrollBasePage
    {
        /// <summary>
        /// Returns the filled XlsFile, or null after showing a message, redirecting or catching an
        /// exception. Only Text output, or Excel output from a custom template, gets filled; Excel
        /// from the standard template takes the else branch and returns null with a template error.
        /// It calls LoadData first, so the glBAL client it then uses for IsValidResult and
        /// CheckErrorReport is the one LoadData created.
        /// </summary>
        private object CreateCustomTemplateReport(AddOn.ReportFormat reportFormat)
        {
            try
            {
                // Starts as an empty workbook. When IsValidResult is false it is never filled, and
                // unless the error log has rows this empty workbook is what gets returned.
                XlsFile xlsFile = new XlsFile(true);

                DataSet dsResult = new DataSet();
                dsResult = LoadData();

                if (dsResult != null)
                {
                    if (glBAL.IsValidResult(this.accesstoken))
                    {
                        string strFormat = glOutputFormat.ToString().ToUpper() == "EXCEL" ? "xls" : // Use .xls for GL Output as Excel
                                   glOutputFormat.ToString().ToUpper() == "TEXT" ? "txt" :
                                   glOutputFormat.ToString().ToUpper() == "CSV" ? "csv" :
                                   "xls";

                        // A custom report uses a per-client template named after the GL ID, for
                        // example GLReport_Interface_ABC.xls for ID ABC. The standard report uses
                        // the shared GLReport.xls.
                        string templateName = !isStandardReport ?
                            "Template/GLReport_Interface_" + GetGLID() + ".xls" :
                            "Template/GLReport.xls";

                        string tempFile = "";

                        if (reportFormat == AddOn.ReportFormat.Text || (reportFormat == AddOn.ReportFormat.Excel && !isStandardReport)) 
                        {
                            Dictionary<string, object> men = new Dictionary<string, object>();

                            if (!isStandardReport)
                            {
                                // sourcePath is only checked after the copy step below, so a
                                // missing Template folder is reported only when the template file
                                // itself was not found.
                                string sourcePath = HttpContext.Current.Server.MapPath("Template");
                                string destPath = HttpContext.Current.Server.MapPath("Template/temp");
                                Directory.CreateDirectory(destPath);

                                // original excel file
                                string originalFile = HttpContext.Current.Server.MapPath(templateName);
                                if (File.Exists(originalFile))
                                {
                                    string sourcePath1 = System.IO.Path.Combine(HttpContext.Current.Server.MapPath("Template") + "\\" + "GLReport_Interface_" + GetGLID() + ".xls");
                                    // The copy gets the GL ID plus a timestamp down to the second.
                                    // File.Copy is called without the overwrite flag, so it throws
                                    // if a copy with the same name already exists, and that ends
                                    // in the catch block.
                                    string destPath1 = HttpContext.Current.Server.MapPath("Template/temp") + "\\" + "GLReport_Interface_" + GetGLID() + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xls";

                                    // tempFile stays a virtual path so it can go back through
                                    // MapPath when the copy is opened and when it is deleted.
                                    tempFile = ("Template/temp/" + Path.GetFileName(destPath1));
                                    // need copy here
                                    File.Copy(sourcePath1, destPath1);

                                }

                                if (!Directory.Exists(sourcePath))
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Source path does not exist!", false, null);
                                    return null;
                                }



                            }

                            // The standard template is opened in place. For a custom report, an
                            // empty tempFile means the per-client template file did not exist and
                            // no copy was made.
                            if (isStandardReport)
                                tempFile = templateName;
                            else if (tempFile == "")
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid file path for template!", false, null);
                                return null;
                            }

                            string URLPath = HttpContext.Current.Server.MapPath(tempFile);
                            // open excel file and process
                            xlsFile.Open(HttpContext.Current.Server.MapPath(tempFile));
                            // Report values are set by name; the template refers to these names
                            // and to the tables in dsResult. Setting the same name twice, as with
                            // Period and CycleDescription, leaves the later value.
                            using (FlexCelReport fr = new FlexCelReport())
                            {
                                fr.AddTable(dsResult);
                                // An empty session query code is shown as ALL.
                                fr.SetValue("QuerySelection", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL");
                                fr.SetValue("Month", GetCycleDescription());
                                fr.SetValue("Period", period.Value);
                                // When the multi-select company control is visible its raw Value
                                // is used, which can hold several comma-separated codes. Otherwise
                                // the single dropdown's display text is used.
                                if (mtsddlCompany.Visible)
                                {
                                    fr.SetValue("CompanyName", mtsddlCompany.Value.ToString().Trim());
                                }
                                else
                                {
                                    fr.SetValue("CompanyName", ddlCompany.SelectedItem.Text.Trim());
                                }
                                fr.SetValue("CycleDescription", GetCycleDescription());
                                fr.SetValue("Days", DateTime.Now.Day.ToString());
                                fr.SetValue("Months", DateTime.Now.Month.ToString());
                                fr.SetValue("Years", DateTime.Now.Year.ToString());
                                fr.SetValue("Period", period.Value);
                                // Only report type FT reads as Full Time; any other type,
                                // including null, reads as Part Time. The period value is added
                                // directly after it, with no separator.
                                fr.SetValue("Description", (reportUtil.ReportType == "FT" ? "Full Time" : "Part Time") + period.Value);
                                fr.SetValue("CycleDescription", GetCycleDescription());
                                fr.SetValue("Time", DateTime.Now.ToLongTimeString());

                                // STRACO reads user_id from the GL parameter table. Setting
                                // glObj.KEY changes the shared glObj, so later parameter lookups
                                // that use glObj without setting KEY get user_id. An empty result
                                // falls back to USER01.
                                if (GetGLID() == "STRACO")
                                {
                                    //Use UserID from param table as customer need to see the actual user id behind user "admin"
                                    glObj.KEY = "user_id";
                                    string u_id = glBAL.GLPara_GetParameter(glObj, accesstoken);
                                    fr.SetValue("UserId", u_id != "" ? u_id : "USER01");
                                }
                                else
                                {
                                    fr.SetValue("UserId", userObj.UserID);
                                }
                                if (GetGLID() == "STRACO")
                                    fr.SetValue("MESSAGES", FooterMsg.ADDFooterMessage());

                                // Run fills the workbook that was opened into xlsFile, and xlsFile
                                // is what gets stored and returned below.
                                fr.Run(xlsFile);
                            }
                            // Only the timestamped copy is deleted; the standard template that was
                            // opened in place is kept.
                            if (!isStandardReport)
                                File.Delete(Page.MapPath(tempFile));

                            Session["GLResult"] = xlsFile;
                        }
                        else
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid file path for template!", false, null);
                            return null;
                        }

                    }

                    // This check runs whether or not IsValidResult passed, so logged GL errors
                    // always send the user to the error-log page instead of returning the
                    // workbook.
                    if (CheckErrorReport())
                    {
                        Response.Redirect("GLErrorLogReport.aspx");
                        return null;
                    }
                    return xlsFile;
                }
                else
                {
                    return null;
                }

            }
            catch (Exception ex)
            {
                // Out-of-memory is detected by searching the exception message text, not by
                // checking the exception type.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }

                // After a failure, a non-empty GL error log still takes priority and sends the
                // user to the error-log page.
                if (CheckErrorReport())
                {
                    Response.Redirect("GLErrorLogReport.aspx");
                }

                // A message that an earlier step left in Session["GLREPORT_ERROR"] is put before
                // the exception message.
                if (Session["GLREPORT_ERROR"] != null)
                    MsgBox.ErrPrompt(this.Page, Session["GLREPORT_ERROR"].ToString() + " " + ex.Message);
                else
                    MsgBox.ErrPrompt(this.Page, ex.Message);

                return null;
            }
        }

        /// <summary>
        /// Builds one workbook with one sheet per distinct ORIGINAL_OUTLET in the Result table,
        /// each sheet named after its outlet. The company name, logo, address and phone lines come
        /// from the company code on the first Result row. Each outlet gets its own fresh copy of
        /// the KOUFU template, and processMergeExcelAsSheet folds them into a single workbook.
        /// </summary>
        private object CreateReportKoufu()
        {
            #region Variable
            XlsFile xlsFile;
            DataSet EntireData, dsSeperate;
            int sheetCount;
            CompanyBALClient companyBal;
            string CompanyCode;
            Company companyObj;
            string _sheetname;
            string templateName;
            #endregion

            try
            {

                xlsFile = new XlsFile(true);
                EntireData = new DataSet();
                EntireData = LoadData();
                sheetCount = 0;
                // Clearing the session result first means a run that fails leaves no workbook from
                // an earlier request in Session["GLResult"].
                Session["GLResult"] = null;
                companyBal = new CompanyBALClient();
                if (EntireData != null)
                {
                    // The company is taken from the first Result row only. If Result has no rows,
                    // CompanyCode is null and the Trim call throws, which ends in the catch block.
                    CompanyCode = EntireData.Tables["Result"].AsEnumerable().Select(row => row.Field<string>("Company")).FirstOrDefault();
                    companyObj = new Company { Code = CompanyCode.Trim() };
                    // LoadSingleCompanyandAddress fills companyObj through the ref parameter; the
                    // logo and the Address fields read below come from it.
                    companyBal.LoadSingleCompanyandAddress(ref companyObj, this.accesstoken);

                    if (glBAL.IsValidResult(this.accesstoken))
                    {
                        templateName =
                            "Template/GLReport_Interface_KOUFU.xls";
                        #region

                        // Outlets are taken in first-seen order. For example, rows with outlets A,
                        // B, A give two passes, A then B, with sheetCount 1 and 2.
                        foreach (string col in EntireData.Tables["Result"].AsEnumerable().Select(row => row.Field<string>("ORIGINAL_OUTLET")).Distinct())
                        {
                            #region Clone Entire Data
                            sheetCount++;

                            XlsFile xlsFile1 = new XlsFile(true);
                            // Each outlet opens the template file again, so every sheet starts
                            // from the unfilled template.
                            xlsFile1.Open(MapPath(templateName));


                            DataTable originSheetDt = EntireData.Tables["Result"].Clone();


                            // Rows are matched on the exact outlet value, so a null outlet
                            // selects the rows whose outlet is null.
                            DataRow[] select_result = EntireData.Tables["Result"].AsEnumerable().Where(row => row.Field<string>("ORIGINAL_OUTLET") == col).ToArray();
                            // CopyToDataTable throws on an empty source. That cannot happen here,
                            // because each outlet value was taken from at least one row.
                            originSheetDt = select_result.CopyToDataTable();
                            // The filtered copy is renamed Result so it replaces the full table
                            // under the same name the template reads.
                            originSheetDt.TableName = "Result";


                            // Copying the whole DataSet keeps every other table available to the
                            // template; only Result is swapped for this outlet's rows.
                            dsSeperate = EntireData.Copy();
                            dsSeperate.Tables.Remove("Result");
                            dsSeperate.Tables.Add(originSheetDt);
                            #endregion
                            _sheetname = col;

                            // For the standard report the report is not run, so the unfilled
                            // template sheet is merged as it is.
                            if (!isStandardReport)
                            {
                                #region Custom Report

                                using (FlexCelReport fr = new FlexCelReport())
                                {

                                    fr.AddTable(dsSeperate);
                                    fr.SetValue("QuerySelection", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL");
                                    fr.SetValue("Month", GetCycleDescription());
                                    fr.SetValue("CompanyName", CompanyCode);
                                    fr.SetValue("Period", period.Value);
                                    fr.SetValue("CompanyLogo", companyObj.Photograph);
                                    fr.SetValue("Address_Line1", companyObj.Address.Address1);
                                    fr.SetValue("Address_Line2", companyObj.Address.Address2);
                                    // The phone line shows MobileNumber after "Tel:", with a tab
                                    // before the fax number.
                                    fr.SetValue("PhoneLine", "Tel:  " + companyObj.Address.MobileNumber + " \t Fax:  " + companyObj.Address.FaxNumber);
                                    fr.SetValue("CycleDescription", GetCycleDescription());
                                    fr.SetValue("Days", DateTime.Now.Day.ToString());
                                    fr.SetValue("Months", DateTime.Now.Month.ToString());
                                    fr.SetValue("Years", DateTime.Now.Year.ToString());
                                    fr.SetValue("Period", period.Value);
                                    fr.SetValue("CycleDescription", GetCycleDescription());
                                    fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                                    fr.SetValue("UserId", userObj.UserID);


                                    fr.Run(xlsFile1);
                                }
                                #endregion
                            }
                            // The returned workbook must be reassigned, because on the first pass
                            // the outlet workbook itself becomes the result.
                            xlsFile = processMergeExcelAsSheet(xlsFile, xlsFile1, _sheetname, sheetCount);
                        }
                        #endregion

                        Session["GLResult"] = xlsFile;
                    }
                    if (CheckErrorReport())
                    {
                        Response.Redirect("GLErrorLogReport.aspx");
                        return null;
                    }
                    return xlsFile;
                }
                return null;
            }
            catch (Exception ex)
            {
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }

                if (CheckErrorReport())
                {
                    Response.Redirect("GLErrorLogReport.aspx");
                }
                if (Session["GLREPORT_ERROR"] != null)
                    MsgBox.ErrPrompt(this.Page, Session["GLREPORT_ERROR"].ToString() + " " + ex.Message);
                else
                    MsgBox.ErrPrompt(this.Page, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Builds the multi-sheet workbook one sheet at a time. Callers must pass sheetcount 1, 2,
        /// 3 and so on in order. On call 1 the outlet workbook replaces mainFile, so the empty
        /// workbook the caller created is dropped. On later calls the first sheet of the outlet
        /// workbook is inserted at position sheetcount, after the sheets already added. The new
        /// sheet is then made active and renamed to sheetname.
        /// </summary>
        private FlexCel.XlsAdapter.XlsFile processMergeExcelAsSheet(FlexCel.XlsAdapter.XlsFile mainFile, FlexCel.XlsAdapter.XlsFile sheet, string sheetname, int sheetcount)
        {
            if (sheetcount == 1)
            {
                mainFile = sheet;
                mainFile.ActiveSheet = sheetcount;
                mainFile.SheetName = sheetname;
            }
            else
            {
                mainFile.InsertAndCopySheets(1, sheetcount, 1, sheet);
                mainFile.ActiveSheet = sheetcount;
                mainFile.SheetName = sheetname;
            }

            return mainFile;
        }


        /// <summary>
        /// Returns true when the first table from GLErrorLog_GetAll has any rows. The report
        /// methods use it to choose the error-log page over returning a workbook.
        /// </summary>
        private bool CheckErrorReport()
        {
            DataTable glErorLog = glBAL.GLErrorLog_GetAll(accesstoken).Tables[0];

            if (glErorLog.Rows.Count == 0) return false;
            else return true;
        }

        #region Function
        /// <summary>
        /// Runs the full-time GL process. For GARVOVAN, CBTL and DMES, the result is then reworked
        /// by the performance adapter, which takes the DataSet by reference.
        /// </summary>
        private DataSet LoadData()
        {
            // A new service client replaces the glBAL field on every call. The callers' later
            // IsValidResult, parameter and error-log calls use this instance.
            this.glBAL = new Lorrerex.eSolution.ePayroll.GLService.GLBALClient();
            DataSet dsFulltimeProcess = this.glBAL.Fulltime_GLProcess(this.glObj, this.reportUtil, this.period, this.cycleObj, this.queryObj, this.accesstoken);

            if (glObj.CODE == "GARVOVAN" || glObj.CODE == "CBTL" || glObj.CODE == "DMES")
            {
                GLPerformanceAdapter glAdapter = new GLPerformanceAdapter();
                DataTable glResult = this.CreateTable(this.glObj);
                string previousOutlet = string.Empty;

                // The access token is read again just before the adapter call and stored in the
                // field, so later calls also use the refreshed token.
                this.accesstoken = this.GetAccessToken();

                // The adapter gets an empty Result-shaped table and an empty previous-outlet
                // marker. Because dsFulltimeProcess is passed by reference, the DataSet returned
                // below can be a different object than the one the service returned.
                glAdapter.MainGLProcess_Performance(ref dsFulltimeProcess, glResult, ref previousOutlet, this.glObj, this.reportUtil, this.period, this.cycleObj, this.queryObj, this.accesstoken, this.DbConn);
            }

            return dsFulltimeProcess;
        }

        /// <summary>
        /// Empty "Result" table. The common ledger columns are always present, and client-specific
        /// columns are added for GARVOVAN, CBTL and DMES. Column names must match what the
        /// templates and adapter read.
        /// </summary>
        private DataTable CreateTable(GL GLObj)
        {
            DataTable glResult = new DataTable("Result");
            glResult.Columns.Add("Debit_Credit", typeof(string));
            glResult.Columns.Add("Cost_Centre", typeof(string));
            glResult.Columns.Add("EMPCODE", typeof(string));
            glResult.Columns.Add("PayCode", typeof(string));
            glResult.Columns.Add("Category", typeof(string));
            glResult.Columns.Add("Amount1", typeof(decimal));
            glResult.Columns.Add("Amount2", typeof(decimal));
            glResult.Columns.Add("GLType", typeof(string));
            glResult.Columns.Add("GLCode", typeof(string));
            glResult.Columns.Add("GLCodeDesc", typeof(string));
            glResult.Columns.Add("LINE", typeof(string));
            glResult.Columns.Add("LineDesc", typeof(string));
            glResult.Columns.Add("ShowDebit", typeof(decimal));
            glResult.Columns.Add("ShowCredit", typeof(decimal));

            // The three client checks compare the same code, so at most one block adds columns. A
            // code outside them gets only the common columns.
            if (GLObj.CODE == "GARVOVAN")
            {
                glResult.Columns.Add("COMPANY", typeof(string));
                glResult.Columns.Add("SAP_COMPANYAREACODE", typeof(string));
                glResult.Columns.Add("SAPCODE", typeof(string));
                glResult.Columns.Add("SAP_INTERNALCODE", typeof(string));
                glResult.Columns.Add("GL_MEMOLINE", typeof(string));
                glResult.Columns.Add("SAP_TEXTCODE", typeof(string));
                glResult.Columns.Add("CL_DESC", typeof(string));
                glResult.Columns.Add("DEPARTMENT", typeof(string));
                glResult.Columns.Add("LineSorting", typeof(string));
                glResult.Columns.Add("LineID", typeof(string));
            }
            if (GLObj.CODE == "CBTL")
            {
                glResult.Columns.Add("DMALLOCATION", typeof(string));
                glResult.Columns.Add("Division", typeof(string));
                glResult.Columns.Add("Account_Type", typeof(string));
                glResult.Columns.Add("NonLedger_Account", typeof(string));
                glResult.Columns.Add("MAIN_ACCOUNT", typeof(string));
                glResult.Columns.Add("ACCOUNT", typeof(string));
                glResult.Columns.Add("INVOICE", typeof(string));
                glResult.Columns.Add("DOCUMENT", typeof(string));
                glResult.Columns.Add("DESCRIPTION", typeof(string));
            }

            if (GLObj.CODE == "DMES")
            {
                glResult.Columns.Add("DIVISION_MAPCODE", typeof(string));
                glResult.Columns.Add("COMPANY", typeof(string));
                glResult.Columns.Add("SECTION", typeof(string));
                glResult.Columns.Add("ACCOUNT_NUMBER", typeof(string));
                glResult.Columns.Add("SUBLEDGER_TYPE", typeof(string));
                glResult.Columns.Add("SUBLEDGER", typeof(string));
                glResult.Columns.Add("SUBLEDGER_DESCRIPTION", typeof(string));
                glResult.Columns.Add("REMARK", typeof(string));
                glResult.Columns.Add("IS_SPLIT", typeof(string));
                glResult.Columns.Add("ID_FOR_SPLIT", typeof(string));
                glResult.Columns.Add("AMOUNT_DEBIT", typeof(decimal));
                glResult.Columns.Add("AMOUNT_CREDIT", typeof(decimal));
                glResult.Columns.Add("DR_VENDOR_CODE", typeof(string));
                glResult.Columns.Add("CR_VENDOR_CODE", typeof(string));
            }

            return glResult;
        }

        /// <summary>
        /// Builds the download file name: a base name chosen by GL ID, then GL-specific prefixes or
        /// suffixes, then an extension. If every branch leaves the name empty, it falls back to
        /// GLReport_ plus the period value. The campus argument is used only for SEA.
        /// </summary>
        private string GetFileName(AddOn.ReportFormat reportFormat, bool isStandardRpt, GLOutputFormat glOutputFormat, string campus = null)
        {
            // Text maps to txt and CSV to csv. Excel and any other output format map to xls.
            string strFormat = glOutputFormat.ToString().ToUpper() == "EXCEL" ? "xls" : // Use .xls for GL Output as Excel
                                   glOutputFormat.ToString().ToUpper() == "TEXT" ? "txt" :
                                   glOutputFormat.ToString().ToUpper() == "CSV" ? "csv" :
                                   "xls";

            // For these GL IDs a custom report switches the extension to xlsx; RSS does so only
            // for Excel output. The switch only takes effect in the extension branch for
            // non-Standard output formats below.
            if ((GetGLID() == "OMD" || GetGLID() == "NCH" || GetGLID() == "ITSO" || GetGLID() == "KAER" || GetGLID() == "ST" || GetGLID() == "NIPPON" || GetGLID() == "HNF" || (GetGLID() == "RSS" && glOutputFormat.ToString().ToUpper() == "EXCEL") ||
                (GetGLID() == "CBTL" || GetGLID() == "QUESS" || GetGLID() == "PANDORA" || GetGLID() == "KDF" || GetGLID() == "UCT" || GetGLID() == "DKSH" || GetGLID() == "TLL" || GetGLID() == "STRACO")) && !isStandardReport)
                strFormat = "xlsx";

            string rptName = "";



            if (GetGLID() == "ITSO")
            {
                // Each selected company code is followed by an underscore. For journal J1 and
                // companies A,B the name is J1_A_B_ followed by the month abbreviation and
                // two-digit year.
                string[] com = mtsddlCompany.Value.Split(',');
                string comList = "";
                foreach (string c in com)
                {
                    comList = comList + c.ToString() + "_";
                }
                rptName = txtGLJournalID.Text.ToString().Trim() + "_" + comList.Trim() + DateTime.Now.ToString("MMMyy");
            }
            else if (GetGLID() == "APBS")
            {
                // APBS always uses xls, whatever the branch above set.
                strFormat = "xls";
                string[] cate = mtsddlCategory.Value.Split(',');
                string cateList = "";
                foreach (string c in cate)
                {
                    cateList = cateList + c.ToString() + "_";
                }
                // Removes the last trailing underscore, so categories X,Y give X_Y. An empty
                // category value leaves only one underscore, which is removed, giving an empty
                // list.
                cateList = cateList.Remove(cateList.Length - 1);
                rptName = cateList.Trim() + DateTime.Now.ToString("MMMyy");
            }
            else if (GetGLID() == "DMES")
            {
                var date = DateTime.Now;
                // Uses the last day of the current calendar month, not the period end date.
                rptName = "JN-" + new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month)).ToString("ddMMyyyy");
            }
            else if (GetGLID() == "MONGODBSG")
            {
                rptName = "E_Singapore_Payroll_" + period.EndDate.ToString("MMMM yyyy");

            }
            else if (GetGLID() == "SASS")
            {
                rptName = "Payroll GL Report - " + period.EndDate.ToString("MMM") + "'" + period.EndDate.ToString("yy");

            }
            else if (GetGLID() == "SCC")
            {
                // The login period is split after its fourth character, so it must be at least
                // four characters long. For example, ABCDEF becomes JVABCD_EF.
                rptName = "JV" + LoginSession.Period.Substring(0, 4) + "_" + LoginSession.Period.Substring(4);
            }
            else if (GetGLID() == "RSS")
            {
                base.OpenDB();
                // RSS keeps its run counter under a key equal to the login period.
                glObj.KEY = LoginSession.Period.ToString().Trim();
                string glrunid = glBAL.GLPara_GetParameter(glObj, accesstoken);

                if (glrunid == null || glrunid == "")
                {
                    glrunid = "001";
                }
                else
                {
                    // Gives the stored run number plus one as three digits by adding 1001 and
                    // dropping the leading digit. Stored 5 gives 1006, so 006; stored 41 gives
                    // 1042, so 042. An empty or null value gives 001. A value that is not a number
                    // makes Convert.ToInt32 throw.
                    glrunid = (Convert.ToInt32(glrunid) + 1001).ToString().Trim().Substring(1);
                }
                base.CloseDB();
                rptName = "Payroll Journal " + period.EndDate.ToString("MMMyy") + "_" + glrunid;
            }
            else if (GetGLID() == "NBSG")
            {
                rptName = "GLREPORT_" + period.EndDate.ToString("MMMyy");
            }
            else if (GetGLID() == "SDIC")
            {
                rptName = txtEntryDesc1.Text;
            }
            else if (GetGLID() == "GEPL")
            {
                rptName = txtCustomTxt.Text.Trim();
            }
            else if (GetGLID() == "WLE")
            {
                // This overwrites glObj.CODE and KEY on the shared object before the lookup.
                glObj.CODE = "WLE";
                glObj.KEY = "COM_MAP";
                // COM_MAP holds entries like C1:ABC,C2:DEF. If the selected company is C1 the name
                // becomes ABCPAYROLL followed by the period value. Entries without exactly one
                // colon are skipped. If nothing matches, the name stays empty and the GLReport_
                // fallback is used.
                string comMap = glBAL.GLPara_GetParameter(glObj, accesstoken);
                string[] comArr = comMap.Split(',');

                foreach (string str in comArr)
                {
                    string[] company = str.Split(':');
                    if (company.Length == 2)
                    {
                        if (ddlCompany.SelectedValue.Trim() == company[0].Trim())
                        {
                            rptName = company[1].ToString().Trim() + "PAYROLL" + period.Value;
                            break;
                        }


                    }
                }
            }
            else if (GetGLID() == "TUAS")
            {
                rptName = ddlCompany.SelectedItem.Text.Trim() + DateTime.Now.ToString("MMyy");
            }
            else if (GetGLID() == "QUESS")
            {
                rptName = "AP upload_" + period.EndDate.ToString("MMM") + "'" + period.EndDate.ToString("yy");

            }
            else if (GetGLID() == "PANDORA")
            {
                rptName = ddlCompany.SelectedItem.Text.Trim() + "-" + period.Value;
            }
            else if (GetGLID() == "KOUFU")
            {
                rptName = ddlCompany.SelectedItem.Text.Trim() + "-PAYROLL-" + period.Value;
            }
            else if (GetGLID() == "KDF")
            {
                // "','".ToCharArray() splits on both the quote and the comma characters, and the
                // empty pieces join to nothing. For example, E','M becomes EM. A full-month run
                // uses F instead.
                string cycle = ckbFullMonth.Checked ? "F" : String.Join("", GetSelectedCycle().Split("','".ToCharArray()));
                rptName = period.Value + cycle + "_Payroll Report";
            }
            else if(GetGLID() == "UCT")
            {
                // The name part is Main when the selected cycles include E, and OffCycle
                // otherwise.
                string cycle = "OffCycle";
                if (cycleObj.sCycle.Contains("E"))
                {
                    cycle = "Main";
                }

                if(reportUtil.ReportType == "LEAVE_ACCRUAL")
                {
                    rptName = "ZA AL Accrual – " + period.EndDate.ToString("MMM") + "'" + period.EndDate.ToString("yy");
                }
                else if(reportUtil.ReportType == "CPF_ACCRUAL")
                {
                    rptName = "ZA Employer CPF Accrual - " + period.EndDate.ToString("MMM yyyy").Trim()  + " " + cycle;
                }
                else
                {
                    rptName = cycle + " Run Payroll Payout - " + period.EndDate.ToString("MMM") + "'" + period.EndDate.ToString("yy");
                }

            }
            else if(GetGLID() == "DKSH")
            {
                string repType = "Payroll JV";
                // If both checks could match, the later Leave JV assignment wins. Any other report
                // type keeps Payroll JV.
                if (reportUtil.ReportType == "BONUS_ACCRUAL")
                {
                    repType = "Bonus JV";
                }
                if (reportUtil.ReportType == "LEAVE_ACCRUAL")
                {
                    repType = "Leave JV";
                }
                rptName = ddlCompany.SelectedValue + "_" + repType + "_" + period.EndDate.ToString("MMyyyy").Trim();
            }
            else if (GetGLID() == "AESEN")
            {
                string cycle = "";
                // A full month gives FullRun_. Otherwise the flags are added in the fixed order E,
                // M, S, B: cycles with E and B give EndRun_BonusRun_, and cycles with none of the
                // four give an empty part.
                if (ckbFullMonth.Checked == true)
                {
                    cycle = "FullRun_";
                }
                else
                {
                    if (cycleObj.sCycle.Contains("E"))
                    {
                        cycle = cycle + "EndRun_";
                    }

                    if (cycleObj.sCycle.Contains("M"))
                    {
                        cycle = cycle + "MidRun_";
                    }

                    if (cycleObj.sCycle.Contains("S"))
                    {
                        cycle = cycle + "SpecialRun_";
                    }

                    if (cycleObj.sCycle.Contains("B"))
                    {
                        cycle = cycle + "BonusRun_";
                    }
                }
                rptName = period.EndDate.ToString("MMMyyyy") + "(" + cycle + "HRClaims)";
            }
            else if (GetGLID() == "AWAC")
            {
                rptName = "SG_PAYROLL_" + period.EndDate.ToString("MMM_yyyy");
            }
            else if (GetGLID() == "TSA_SAP")
            {
                rptName = "GL Posting_" + period.EndDate.ToString("MMyyyy");
            }
            else if (GetGLID() == "TSA_DIS")
            {
                rptName = ddlCompany.SelectedValue.Trim() + "_" + period.EndDate.ToString("MMyyyy");
            }
            else if (GetGLID() == "TLL")
            {
                rptName = "Payroll Accounting Entries & Report – " + period.EndDate.ToString("MMyyyy");
            }
            else if (GetGLID() == "STRACO")
            {
                rptName = reportUtil.ReportType + " Payroll–" + period.EndDate.ToString("yyyyMM");
            }
            else if (GetGLID() == "WICA")
            {
                // Works the same way as the AESEN cycle part, with _Full or _End, _Mid, _Special
                // and _Bonus pieces added in that order.
                string cycle = "";
                if (ckbFullMonth.Checked == true)
                {
                    cycle = "_Full";
                }
                else
                {
                    if (cycleObj.sCycle.Contains("E"))
                    {
                        cycle = cycle + "_End";
                    }

                    if (cycleObj.sCycle.Contains("M"))
                    {
                        cycle = cycle + "_Mid";
                    }

                    if (cycleObj.sCycle.Contains("S"))
                    {
                        cycle = cycle + "_Special";
                    }

                    if (cycleObj.sCycle.Contains("B"))
                    {
                        cycle = cycle + "_Bonus";
                    }
                }
                rptName = period.EndDate.ToString("MMMyyyy") + "_PAYROLL GL" + cycle;
            }
            else
            {
                // Other GL IDs take their base name from the text or Excel output service. Text
                // and CSV use the text service; every other format uses the Excel service.
                if (this.glOutputFormat == GLOutputFormat.Text || this.glOutputFormat == GLOutputFormat.Csv)
                    rptName = this.glOutputText.GetFileName(this.accesstoken, this.ddlCompany.SelectedValue.Trim());
                else
                    rptName = this.glOutputExcel.GetFileName(this.accesstoken, this.ddlCompany.SelectedValue.Trim());
            }

            // Rename output file name
            if (GetGLID() == "SEA")
            {
                // Only custom reports are renamed. The selected company code in the
                // service-generated name is replaced by the campus, and the DefaultCampus marker
                // is replaced by the campus label for the matching login company.
                if (!isStandardReport) // Custom Report i.e. Text, Excel (New Template), Excel (Open), CSV
                {
                    if ((this.CALREREL != string.Empty && LoginSession.Company == this.CALREREL) || LoginSession.Company == "CALREREL") // Not applicable for standard report
                        rptName = rptName.Replace(this.ddlCompany.SelectedValue.Trim(), campus).Replace("DefaultCampus", "DOVER");
                    else if ((this.CALREREL_E != string.Empty && LoginSession.Company == this.CALREREL_E) || LoginSession.Company == "CALREREL-E")
                        rptName = rptName.Replace(this.ddlCompany.SelectedValue.Trim(), campus).Replace("DefaultCampus", "EAST");
                }
            }

            if (GetGLID() == "KAER")
            {
                if (!isStandardReport) 
                    rptName = Lorrerex.eSolution.Class.Extensions.ToTrim(rptName) + period.Value;
            }

            if (GetGLID() == "BEYONICS")
            {
                if (!isStandardReport) 
                {
                    string currentRunId = "";
                    // The run ID is read under the code returned by GetCODE, not from glObj.
                    // OriginalRUNID keeps the parsed value for use elsewhere on the page.
                    string RunID = glBAL.GLPara_GetParameter(new GL { CODE = glBAL.GetCODE(accesstoken), KEY = "GL_RUNID" }, accesstoken);
                    try
                    {
                        int numericRunID = int.Parse(RunID);
                        OriginalRUNID = numericRunID;

                        // Values below 100 are padded to three digits, so 7 gives 007. Values of
                        // 100 or more start again at 001.
                        if (numericRunID < 100)
                        {
                            currentRunId = FillZero(1, 3, 3, "L", "0", numericRunID.ToString().Trim()); //ensure total 3 digit
                        }
                        else
                        {
                            currentRunId = "001";
                        }
                    }
                    catch (Exception)
                    {
                        throw new Exception("Invalid Input : GL_RUNID only allow interger.");
                    }
                    rptName = "TME_GL_SG_" + currentRunId + "_" + System.DateTime.Now.ToString("yyyyMMddHHmmss");
                }
            }

            if (GetGLID() == "ST")
            {
                if (!isStandardReport)
                    rptName = period.EndDate.ToString("MMM").ToUpper() + rptName.ToString();
            }

            if (GetGLID() == "RES")
                rptName = period.EndDate.ToString("yyyyMM") + "_" + Lorrerex.eSolution.Class.Extensions.ToTrim(rptName);

            if (GetGLID() == "TLM")
            {
                string cycle = ckbFullMonth.Checked ? "F" : String.Join("", GetSelectedCycle().Split("','".ToCharArray()));
                rptName = rptName.Trim() + " " + period.EndDate.ToString("yyyy_MM") + " " + cycle.Trim();
            }


            // Any branch that left the name empty or null falls back to GLReport_ followed by the
            // period value.
            if (string.IsNullOrEmpty(rptName))
                rptName = "GLReport_" + period.Value;


            // The PDF test uses the isStandardRpt argument; the other tests use the
            // isStandardReport field. A custom report with Standard output format gets xls for
            // Excel or txt for Text. A non-Standard format uses strFormat, so Excel output with
            // CSV format gives .csv. Every other combination gets .xls.
            if (reportFormat == AddOn.ReportFormat.PDF & isStandardRpt)
                rptName += ".pdf";
            else if ((reportFormat == AddOn.ReportFormat.Excel && isStandardReport) || (reportFormat == AddOn.ReportFormat.Excel && !isStandardReport && glOutputFormat == GLOutputFormat.Standard))
                rptName += ".xls";
            else if (reportFormat == AddOn.ReportFormat.Text && !isStandardReport && glOutputFormat == GLOutputFormat.Standard)
                rptName += ".txt";
            else if ((reportFormat == AddOn.ReportFormat.Excel || reportFormat == AddOn.ReportFormat.Text) && !isStandardReport && glOutputFormat != GLOutputFormat.Standard)
                rptName += "." + strFormat;
            else
                rptName += ".xls";

            return rptName;
        }

        #endregion
    }
}
