/*
 * Builds the general-ledger report for the logged-in payroll period and returns either a file path
 * or a filled FlexCel workbook. It loads the data set and chooses a template or a timestamped
 * output path from the GL id and whether the report is standard. For a non-standard Text or Excel
 * run it builds a dictionary of header values for that GL id and passes it, with the data, to the
 * text or Excel generator. It then advances the stored running numbers and may PGP-encrypt the
 * result; otherwise it fills the template with FlexCel and keeps the workbook in session. The
 * fields accesstoken, glBAL, glObj, OriginalRUNID and fileRunningNo carry state between the
 * per-client branches and the steps after generation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Lorrerex.eSolution.ePayroll.GLService;
using Lorrerex.eSolution.ePayroll.Enums;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.AddOn;
using Lorrerex.eSolution.ePayroll.GLOutputTextService;
using Lorrerex.eSolution.ePayroll.GLOutputExcelService;
using Lorrerex.eSolution.ePayroll.BO;
using FlexCel.Core;
using System.IO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Core;
using Renci.SshNet;
using Renci.SshNet.Common;

namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class N_GLIndex : EPayrollBasePage
    {
        /// <summary>
        /// Passed to every glBAL call; IsValidResult checks it before any output is produced.
        /// </summary>
        private AccessToken accesstoken;
        /// <summary>
        /// Supplies the UserID written into the template's UserId value.
        /// </summary>
        private User userObj;
        /// <summary>
        /// Its sCycle is read by the UCT branch: a cycle without "E" is labelled an offcycle run.
        /// </summary>
        private Cycle cycleObj;
        /// <summary>
        /// CODE is passed to the generators to choose the output layout, and the SNCF claim branch
        /// changes it; CustomGLReportType drives the DKSH reference and Custom_Export the SCC
        /// footer.
        /// </summary>
        private BO.GL glObj;
        /// <summary>
        /// ReportType selects the UCT document type and header text and the SNCF claim code.
        /// </summary>
        private ReportUtility reportUtil;
        /// <summary>
        /// Reads and writes GL parameters such as GL_RUNID, FILE_NO and REFN, and validates the
        /// result against the access token.
        /// </summary>
        private GLBALClient glBAL;
        protected Dictionary<string, string> Message { get; set; }

        /// <summary>
        /// When visible, its Value is used as the template's CompanyName in place of ddlCompany's
        /// item text.
        /// </summary>
        protected global::Lorrerex.eSolution.ePayroll.UserControls.MultiSelectDropDownList mtsddlCompany;
        /// <summary>
        /// When visible, its selected value is added as CompanyCode for every GL id; the DKSH
        /// branch also writes it into the first result row.
        /// </summary>
        protected DropDownList ddlCompany;
        /// <summary>
        /// This field and txtHeader are read only by the ITSO branch, which prefixes each value
        /// with a label.
        /// </summary>
        protected TextBox txtGLJournalID;
        protected TextBox txtHeader;

        /// <summary>
        /// These three controls supply the ITSO journal type, accounting month (upper-cased) and
        /// reversal choice.
        /// </summary>
        protected DropDownList ddlJournalType;
        protected TextBox txtAccountMonth;
        protected DropDownList ddlReversal;

        /// <summary>
        /// Parsed with Convert.ToDateTime by many branches, so text that is not a date throws and
        /// ends in the error prompt of the outer catch.
        /// </summary>
        protected TextBox txtPostingDate;
        /// <summary>
        /// Document date for EXCLITAS, SNCF, BEYONICS and DKSH, parsed the same way as the posting
        /// date.
        /// </summary>
        protected TextBox txtDocDate;
        /// <summary>
        /// Free text whose meaning depends on the GL id: invoice number for SOAP, company for
        /// EXCLITAS, remark for SABRE, JNT for SDIC and EntryDesc in the default branch.
        /// </summary>
        protected TextBox txtEntryDesc;
        protected TextBox txtEntryDesc1;

        /// <summary>
        /// Custom texts: SDIC uses the first as PERIODTXT; GEPL uses all three as reference, memo
        /// and line text.
        /// </summary>
        protected TextBox txtCustomTxt;
        protected TextBox txtCustomTxt2;
        protected TextBox txtCustomTxt3;

        /// <summary>
        /// Used only to build the footer message for SCC export reports.
        /// </summary>
        ReportFooterMsgAdapter FooterMsg = new ReportFooterMsgAdapter();

        int Month;
        /// <summary>
        /// The GL_RUNID read by the HIP, BEYONICS and SASS branches; after generation it decides
        /// the next value written back to the parameter.
        /// </summary>
        int OriginalRUNID;



        /// <summary>
        /// Returns the encrypted file path, the generated text path, the filled XlsFile, or null
        /// when there is no data, an error occurs or the template path is empty.
        /// </summary>
        private object CreateReport(ReportFormat reportFormat)
        {
            // Created before the try so it can be returned even when no output branch runs, for
            // example for SEA or an invalid result.
            XlsFile excel = new XlsFile(true);

            try
            {
                DataSet ds = new DataSet();
                // The empty DataSet is replaced by LoadData's result; a null result makes the
                // method return null without a report.
                ds = LoadData();

                if (ds != null)
                {
                    // SEA skips all generation and goes straight to the error-log check, returning
                    // the empty workbook.
                    if (GetGLID() != "SEA")
                    {
                        if (glBAL.IsValidResult(accesstoken))
                        {
                            // Maps the configured output format to an extension, with anything
                            // unknown falling back to xls; for example, Csv gives "csv".
                            var reportFileExtension = glOutputFormat.ToString().ToUpper() == "EXCEL" ? "xls" :
                                                glOutputFormat.ToString().ToUpper() == "TEXT" ? "txt" :
                                                glOutputFormat.ToString().ToUpper() == "CSV" ? "csv" :
                                                "xls";

                            // Standard reports use the shared template; other runs get a new
                            // upload path made of a 14-digit timestamp, the GL id and the
                            // extension.
                            string reportFileURL = isStandardReport ? "Template/GLReport.xls" :
                                           "../Upload/GLReport/GLReport_" + DateTime.Now.ToString("yyyyMMddHHmmss") + GetGLID() + "." + reportFileExtension; ;


                            // Each of the following checks names a different GL id, so at most one
                            // override applies; most apply only to standard reports and a few only
                            // to non-standard ones.
                            if (isStandardReport && GetGLID() == "APE")
                                reportFileURL = "Template/GLReport_APE.xls";

                            if (isStandardReport && GetGLID() == "OMD")
                                reportFileURL = "Template/GLReport_OMD.xls";
                            
                            if (isStandardReport && GetGLID() == "PAN")
                                reportFileURL = "Template/GLReport_PAN.xls";

                            if (isStandardReport && GetGLID() == "PAN_CL")
                                reportFileURL = "Template/GLReport_PAN_CL.xls";

                            // KAER's non-standard run uses an xlsx template and is kept out of the
                            // generation branch below, so FlexCel fills that template directly.
                            if (!isStandardReport && GetGLID() == "KAER")
                                reportFileURL = "Template/GLReport_Interface_KAER.xlsx";

                            // MELRARA uses this template whether or not the report is standard. The
                            // generation branch below can still overwrite that file for an
                            // interface run.
                            if (GetGLID() == "MELRARA")
                                reportFileURL = "Template/GLReport_Interface_MELRARA.xls";

                            // TLM, QUESS, SAS and TUAS swap to their own templates only for
                            // standard runs; their non-standard runs keep the timestamped path.
                            if (isStandardReport && GetGLID() == "TLM")
                                reportFileURL = "Template/GLReport_TLM.xls";

                            if (isStandardReport && GetGLID() == "QUESS")
                                reportFileURL = "Template/GLReport_Interface_QUESS.xls";

                            if (isStandardReport && GetGLID() == "SAS")
                                reportFileURL = "Template/GLReport_Interface_SAS.xls";

                            // For KOUFU, PANDUIT, TLL and STRACO in non-standard runs, the
                            // template path replaces the output path, so the generator receives
                            // the mapped template path and the delete step later skips it.
                            if (!isStandardReport && GetGLID() == "KOUFU")
                                reportFileURL = "Template/GLReport_Interface_KOUFU.xls";

                            if (isStandardReport && GetGLID() == "TUAS")
                                reportFileURL = "Template/GLReport_Interface_TUAS.xls";

                            if (!isStandardReport && GetGLID() == "PANDUIT")
                                reportFileURL = "Template/GLReport_Interface_PANDUIT.xls";

                            if (isStandardReport && GetGLID() == "TSA_DIS")
                                reportFileURL = "Template/GLReport_TSA_DIS.xls";

                            if (!isStandardReport && GetGLID() == "TLL")
                                reportFileURL = "Template/GLReport_TLL.xls";
                            if (!isStandardReport && GetGLID() == "STRACO")
                                reportFileURL = "Template/GLReport_STRACO.xls";

                            // Only non-standard Text or Excel runs, other than KAER, go through
                            // the code-driven generators; every other run goes straight to the
                            // template fill.
                            if ((reportFormat == ReportFormat.Text || reportFormat == ReportFormat.Excel) &&
                                !isStandardReport && GetGLID() != "KAER")
                            {
                                // Header values keyed by name, handed to the generator together
                                // with the data set; each branch adds its own keys.
                                Dictionary<string, object> dictionaryObject = new Dictionary<string, object>();

                                if (GetGLID() == "SOAP")
                                {
                                    // INVOICE_NO and TEXT are added whether or not the text is
                                    // empty, so the keys are always present for SOAP.
                                    if (!string.IsNullOrEmpty(txtEntryDesc.Text.Trim()))
                                        dictionaryObject.Add("INVOICE_NO", txtEntryDesc.Text.Trim());
                                    else
                                        dictionaryObject.Add("INVOICE_NO", txtEntryDesc.Text.Trim());

                                    if (!string.IsNullOrEmpty(txtEntryDesc1.Text.Trim()))
                                        dictionaryObject.Add("TEXT", txtEntryDesc1.Text.Trim());
                                    else
                                        dictionaryObject.Add("TEXT", txtEntryDesc1.Text.Trim());
                                }
                                else if (GetGLID() == "OMD")
                                {
                                    // TransDate is the 26th of the login period's month;
                                    // ParseExact throws if Period plus "26" does not match
                                    // yyyyMMdd.
                                    dictionaryObject.Add("TransDate", Convert.ToDateTime(DateTime.ParseExact(LoginSession.Period + "26", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture)));
                                    dictionaryObject.Add("PostingDate", Convert.ToDateTime(period.EndDate));
                                }
                                else if (GetGLID() == "HIP")
                                {
                                    // TransDate is a text timestamp with a two-digit year and hour
                                    // and minute, not a DateTime.
                                    dictionaryObject.Add("TransDate", DateTime.Now.ToString("yyMMdd-HH:mm"));
                                    dictionaryObject.Add("PostingDate", Convert.ToDateTime(txtPostingDate.Text.Trim()));

                                    string BATCH_COUNTER_STR = "";
                                    // The running batch number is stored as a GL parameter under
                                    // the code returned for this token.
                                    string paraGetParameterGL_RUNID = glBAL.GLPara_GetParameter(new BO.GL() { CODE = glBAL.GetCODE(accesstoken), KEY = "GL_RUNID" }, accesstoken);
                                    try
                                    {
                                        // Any failure inside this try, whether parsing or padding,
                                        // is rethrown as the same integer-only message.
                                        int BATCH_COUNTER = int.Parse(paraGetParameterGL_RUNID);
                                        OriginalRUNID = BATCH_COUNTER;
                                        // Values below 1,000,000,000 become "S" followed by
                                        // FillZero's result for the number; larger values start
                                        // again at "S000000001".
                                        if (BATCH_COUNTER < 1000000000)
                                        {
                                            BATCH_COUNTER_STR = 'S' + FillZero(1, 9, 9, "L", "0", BATCH_COUNTER.ToString().Trim());
                                        }
                                        else
                                        {
                                            BATCH_COUNTER_STR = "S000000001";
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        throw new Exception("Invalid Input : GL_RUNID only allow interger.");
                                    }

                                    dictionaryObject.Add("BATCH", BATCH_COUNTER_STR);
                                }
                                else if (GetGLID() == "NCH" || GetGLID() == "PAN" || GetGLID() == "PAN_CL" || GetGLID() == "HNF")
                                    dictionaryObject.Add("PostingDate", Convert.ToDateTime(period.EndDate));
                                else if (GetGLID() == "ITSO")
                                {
                                    dictionaryObject.Add("CompanyHeaderName", "Sample Company Pte Ltd - Journal Voucher");
                                    dictionaryObject.Add("GLJournalID", "GL Journal ID: " + txtGLJournalID.Text.Trim());
                                    dictionaryObject.Add("Header", "Header: " + txtHeader.Text.Trim());
                                    dictionaryObject.Add("JournalType", "Journal Type: " + ddlJournalType.SelectedValue);
                                    dictionaryObject.Add("AccountingMonth", "Accounting Month: " + txtAccountMonth.Text.ToUpper().Trim());
                                    dictionaryObject.Add("Reversal", "Reversal in beginning of next month: " + ddlReversal.SelectedValue);
                                }
                                else if (GetGLID() == "RAKUTEN")
                                {
                                    // Opens the page's connection for GetPublicHoliday, which
                                    // takes DbConn by reference; CloseDB follows once both dates
                                    // are found.
                                    this.OpenDB();
                                    GLAdapter bAL = new GLAdapter();
                                    string date;
                                    // Builds day 1 of the period's month as "01/M/yyyy", taking
                                    // the month from characters 4–5 and the year from 0–3 of
                                    // Period; int.Parse drops leading zeros, and
                                    // Convert.ToDateTime reads the string with the current
                                    // culture.
                                    date = "01/" + int.Parse(LoginSession.Period.Substring(4, 2)).ToString() + "/" + int.Parse(LoginSession.Period.Substring(0, 4)).ToString();
                                    DateTime sDate, eDate;
                                    sDate = Convert.ToDateTime(date);
                                    eDate = GetLastDateOfLoginPeriod();
                                    DataTable resultDS = bAL.GetPublicHoliday(ref DbConn, "", sDate, eDate);
                                    DateTime documentDate, postingdate;
                                    // Document date starts from the 25th (day 1 plus 24 days) and
                                    // posting date from the period's last day; each is passed with
                                    // the holiday table to GetDocumentDateOrPostingDate.
                                    documentDate = GetDocumentDateOrPostingDate(resultDS, Convert.ToDateTime(Convert.ToDateTime(date).AddDays(24).ToString()));
                                    postingdate = GetDocumentDateOrPostingDate(resultDS, GetLastDateOfLoginPeriod());
                                    dictionaryObject.Add("DocumentDate", documentDate);
                                    dictionaryObject.Add("PostingDate", postingdate);
                                    this.CloseDB();
                                }
                                else if (GetGLID() == "EXCLITAS")
                                {
                                    // EXCLITAS passes both dates as DateTime values and the two
                                    // description boxes as raw, untrimmed text.
                                    dictionaryObject.Add("PostingDate", Convert.ToDateTime(txtPostingDate.Text.Trim()));
                                    dictionaryObject.Add("DocumentDate", Convert.ToDateTime(txtDocDate.Text.Trim()));
                                    dictionaryObject.Add("PayAndDate", txtEntryDesc1.Text);
                                    dictionaryObject.Add("Company", txtEntryDesc.Text);
                                }
                                else if (GetGLID() == "SNCF")
                                {
                                    // SNCF sends both dates as yyyy-MM-dd text; a CLAIM report
                                    // switches glObj.CODE, which is the code later passed to the
                                    // generator.
                                    dictionaryObject.Add("PostingDate", Convert.ToDateTime(txtPostingDate.Text.Trim()).ToString("yyyy-MM-dd"));
                                    dictionaryObject.Add("DocumentDate", Convert.ToDateTime(txtDocDate.Text.Trim()).ToString("yyyy-MM-dd"));
                                    if (reportUtil.ReportType == "CLAIM")
                                    {
                                        glObj.CODE = "SNCF_CLAIM";
                                    }

                                }
                                else if (GetGLID() == "SABRE")
                                    dictionaryObject.Add("REMARK", txtEntryDesc.Text);
                                else if (GetGLID() == "RES")
                                   dictionaryObject.Add("PostingDate", Convert.ToDateTime(GetLastDateOfLoginPeriod()));
                                else if (GetGLID() == "BEYONICS")
                                {
                                    dictionaryObject.Add("PostingDate", Convert.ToDateTime(txtPostingDate.Text.Trim()));
                                    dictionaryObject.Add("DocumentDate", Convert.ToDateTime(txtDocDate.Text.Trim()));
                                    // BEYONICS reads GL_RUNID only to set OriginalRUNID for the
                                    // increment after generation; nothing is added to the
                                    // dictionary.
                                    string paraGetParameterGL_RUNID = glBAL.GLPara_GetParameter(new BO.GL() { CODE = glBAL.GetCODE(accesstoken), KEY = "GL_RUNID" }, accesstoken);
                                    try
                                    {
                                        int BATCH_COUNTER = int.Parse(paraGetParameterGL_RUNID);
                                        OriginalRUNID = BATCH_COUNTER;
                                    }
                                    catch (Exception)
                                    {
                                        throw new Exception("Invalid Input : GL_RUNID only allow interger.");
                                    }
                                }
                                else if (GetGLID() == "GHOTEL" || GetGLID() == "YORK")
                                {
                                    // REFN and REFD are read from the GL parameters and trimmed
                                    // before use; GHOTEL and YORK post on the period's last date.
                                    string paraGetParameterREFN = glBAL.GLPara_GetParameter(new BO.GL() { CODE = glBAL.GetCODE(accesstoken), KEY = "REFN" }, accesstoken);
                                    dictionaryObject.Add("REFN", paraGetParameterREFN.Trim());

                                    string paraGetParameterREFD = glBAL.GLPara_GetParameter(new BO.GL() { CODE = glBAL.GetCODE(accesstoken), KEY = "REFD" }, accesstoken);
                                    dictionaryObject.Add("REFD", paraGetParameterREFD.Trim());

                                    dictionaryObject.Add("PostingDate", Convert.ToDateTime(GetLastDateOfLoginPeriod()));
                                }
                                else if (GetGLID() == "SASS")
                                {
                                    // Unlike HIP and BEYONICS, a non-numeric value here throws
                                    // Convert's own format error, which reaches the outer catch
                                    // unchanged.
                                    string paraGetParameterGL_RUNID = glBAL.GLPara_GetParameter(new BO.GL() { CODE = glBAL.GetCODE(accesstoken), KEY = "GL_RUNID" }, accesstoken);
                                    OriginalRUNID = Convert.ToInt32(paraGetParameterGL_RUNID);
                                }
                                else if(GetGLID() == "RSS")
                                {
                                    // RSS wants the posting date as dd.MM.yyyy text, PANDORA as
                                    // MM/dd/yyyy.
                                    dictionaryObject.Add("PostingDate", Convert.ToDateTime(txtPostingDate.Text.Trim()).ToString("dd.MM.yyyy"));
                                }
                                else if (GetGLID() == "PANDORA")
                                {
                                    dictionaryObject.Add("PostingDate", Convert.ToDateTime(txtPostingDate.Text.Trim()).ToString("MM/dd/yyyy"));
                                }
                                else if (GetGLID() == "UCT")
                                {
                                    // Doc Type
                                    string doc_type_ParameterGL_DOCTYPE = glBAL.GLPara_GetParameter(new BO.GL() { CODE = glBAL.GetCODE(accesstoken), KEY = "GL_DOCTYPE" }, accesstoken);
                                    // GL_DOCTYPE holds pairs like "PAYROLL:SA,LEAVE_ACCRUAL:SB",
                                    // which become a report-type-to-code map; a repeated type or a
                                    // part without a colon throws.
                                    var doc_type_dictionary = doc_type_ParameterGL_DOCTYPE.Split(',')
                                                                                         .Select(part => part.Split(':'))
                                                                                         .ToDictionary(split => split[0], split => split[1]);
                                    // A report type that is not in the map gets an empty document
                                    // type.
                                    string doc_type = doc_type_dictionary.TryGetValue(reportUtil.ReportType, out doc_type) ? doc_type : "";
                                
                                    // Fill in Doc Header Text, Ref Number
                                    string DOC_HEADER_TEXT = "";
                                    string REVERSAL_CODE = "";
                                    string DISPLAY_RUN_TYPE = "Main Run";
                                    string REVERSAL_DATE = "";

                                    // Any cycle whose code lacks "E" is described as an offcycle
                                    // run.
                                    if (!cycleObj.sCycle.Contains("E"))
                                    {
                                        DISPLAY_RUN_TYPE = "Offcycle Run";
                                    }

                                    if (reportUtil.ReportType == "PAYROLL")
                                    {
                                        // The header combines the period end's short month name
                                        // and two-digit year, for example "Mar'yy - Main Run
                                        // PAYROLL"; other report types leave it empty.
                                        DOC_HEADER_TEXT = period.EndDate.ToString("MMM") + "'" + period.EndDate.ToString("yy") + " - " + DISPLAY_RUN_TYPE + " PAYROLL";
                                    }
                                    else if (reportUtil.ReportType == "LEAVE_ACCRUAL")
                                    {
                                        DOC_HEADER_TEXT = period.EndDate.ToString("MMM") + "'" + period.EndDate.ToString("yy") + " AL Accrual";
                                        // Accrual entries get reversal code "02" and a reversal
                                        // date one day after the entered posting date, as
                                        // MM/dd/yyyy.
                                        REVERSAL_CODE = "02";
                                        REVERSAL_DATE = Convert.ToDateTime(txtPostingDate.Text.Trim()).AddDays(1).ToString("MM/dd/yyyy");
                                    }
                                    else if (reportUtil.ReportType == "CPF_ACCRUAL")
                                    {
                                        DOC_HEADER_TEXT = period.EndDate.ToString("MMM") + "'" + period.EndDate.ToString("yy") + " - " + DISPLAY_RUN_TYPE + " CPF Accrual";
                                        REVERSAL_CODE = "02";
                                        REVERSAL_DATE = Convert.ToDateTime(txtPostingDate.Text.Trim()).AddDays(1).ToString("MM/dd/yyyy");
                                    }
                                    // REF_NUMBER and DOC_HEADER_TEXT receive the same text.
                                    dictionaryObject.Add("DOC_TYPE", doc_type);
                                    dictionaryObject.Add("REF_NUMBER", DOC_HEADER_TEXT);
                                    dictionaryObject.Add("DOC_HEADER_TEXT", DOC_HEADER_TEXT);
                                    dictionaryObject.Add("REVERSAL_CODE", REVERSAL_CODE);
                                    dictionaryObject.Add("POSTING_DATE", Convert.ToDateTime(txtPostingDate.Text.Trim()).ToString("MM/dd/yyyy"));
                                    dictionaryObject.Add("REVERSAL_DATE", REVERSAL_DATE);

                                }

                                else if (GetGLID() == "DKSH")
                                {
                                    // DKSH writes its header values into the first row of the
                                    // Result table instead of the dictionary; with no rows nothing
                                    // is written, and every named column must exist in that table.
                                    if (ds.Tables["Result"].Rows.Count > 0)
                                    {
                                        ds.Tables["Result"].Rows[0]["COMPANY_CODE"] = ddlCompany.SelectedValue;
                                        ds.Tables["Result"].Rows[0]["YEAR"] = period.Year;
                                        ds.Tables["Result"].Rows[0]["DOCUMENT_TYPE"] = "SA";
                                        ds.Tables["Result"].Rows[0]["DOCUMENT_DATE"] = Convert.ToDateTime(txtDocDate.Text.Trim()).ToString("yyyyMMdd");
                                        ds.Tables["Result"].Rows[0]["POSTING_DATE"] = Convert.ToDateTime(txtPostingDate.Text.Trim()).ToString("yyyyMMdd");
                                        ds.Tables["Result"].Rows[0]["POSTING_PERIOD"] = period.Month;
                                        ds.Tables["Result"].Rows[0]["EXCHANGE_RATE"] = "1";
                                        ds.Tables["Result"].Rows[0]["CURRENCY"] = "SGD";
                                        // The reference depends on the custom report type; any
                                        // other type leaves the row's existing REFERENCE value.
                                        if (glObj.CustomGLReportType == "PAYROLL")
                                            ds.Tables["Result"].Rows[0]["REFERENCE"] = "JV";
                                        if (glObj.CustomGLReportType == "BONUS_ACCRUAL")
                                            ds.Tables["Result"].Rows[0]["REFERENCE"] = "VB ACCRL";
                                        if (glObj.CustomGLReportType == "LEAVE_ACCRUAL")
                                            ds.Tables["Result"].Rows[0]["REFERENCE"] = "LEAVE ACCRL";
                                    }
                                }
                                else if (GetGLID() == "LPMK")
                                {
                                    // The totals are computed on a copy of Result; on an empty
                                    // table Compute gives DBNull, which Convert.ToDecimal cannot
                                    // convert.
                                    DataTable dtGLResult = ds.Tables["Result"].Copy();
                                    dictionaryObject.Add("SUM_DEBIT", Convert.ToDecimal(dtGLResult.Compute("SUM(ShowDebit)", "")));
                                    dictionaryObject.Add("SUM_CREDIT", Convert.ToDecimal(dtGLResult.Compute("SUM(ShowCredit)", "")));
                                }
                                else if (GetGLID() == "SDIC")
                                {
                                    dictionaryObject.Add("PERIODTXT", txtCustomTxt.Text.Trim());
                                    dictionaryObject.Add("JNT", txtEntryDesc.Text.Trim());
                                }
                                else if (GetGLID() == "GEPL")
                                {
                                    dictionaryObject.Add("TRANS_REF", txtCustomTxt.Text.Trim());
                                    dictionaryObject.Add("TRANS_MEMO", txtCustomTxt2.Text.Trim());
                                    dictionaryObject.Add("TRANS_LINE", txtCustomTxt3.Text.Trim());
                                    dictionaryObject.Add("TRANS_DATE", Convert.ToDateTime(txtPostingDate.Text.Trim()).ToString("dd/MM/yyyy"));
                                }
                                else if(GetGLID() == "WLE")
                                {
                                    // Assignment is "PAY" followed by the raw login period.
                                    dictionaryObject.Add("ASSIGNMENT", "PAY" + LoginSession.Period);
                                }
                                else if(GetGLID() == "TUAS")
                                {
                                    // TUAS gets the period end's month and two-digit year, such as
                                    // "03yy" for March.
                                    dictionaryObject.Add("PERIOD", period.EndDate.ToString("MMyy"));
                                }
                                else if(GetGLID() == "AESEN")
                                {
                                    // Document date is today with the time removed by formatting
                                    // and parsing back; this string round-trip depends on the
                                    // current culture.
                                    dictionaryObject.Add("DOCUMENT_DATE", Convert.ToDateTime(DateTime.Now.ToString("dd.MM.yyyy")));
                                    string paraGetParameterFILE_NO = glBAL.GLPara_GetParameter(new BO.GL() { CODE = glBAL.GetCODE(accesstoken), KEY = "FILE_NO" }, accesstoken);
                                    try
                                    {
                                        // fileRunningNo is set here and checked after generation,
                                        // where FILE_NO is stored as this value plus one.
                                        fileRunningNo = int.Parse(paraGetParameterFILE_NO);
                                    }
                                    catch (Exception)
                                    {
                                        throw new Exception("Invalid Input : FILE_NO only allow interger.");
                                    }
                                    dictionaryObject.Add("RUNNO", fileRunningNo);

                                    // COM_MAP and CURR are passed through untrimmed, as stored.
                                    string paraGetParameter_COM_MAP = glBAL.GLPara_GetParameter(new BO.GL() { CODE = glBAL.GetCODE(accesstoken), KEY = "COM_MAP" }, accesstoken);
                                    dictionaryObject.Add("COM_MAP", paraGetParameter_COM_MAP);

                                    string paraGetParameter_CURR = glBAL.GLPara_GetParameter(new BO.GL() { CODE = glBAL.GetCODE(accesstoken), KEY = "CURR" }, accesstoken);
                                    dictionaryObject.Add("CURR", paraGetParameter_CURR);
                                }
                                else if (GetGLID() == "AWAC")
                                {
                                    // Starts from the 20th of the period's month and steps back
                                    // over weekends: a Saturday 20th gives the 19th and a Sunday
                                    // 20th gives the 18th.
                                    DateTime payrollDocDateTime = new DateTime(int.Parse(period.Year), int.Parse(period.Month), 20);
                                    while (payrollDocDateTime.DayOfWeek == DayOfWeek.Saturday || payrollDocDateTime.DayOfWeek == DayOfWeek.Sunday)
                                    {
                                        payrollDocDateTime = payrollDocDateTime.AddDays(-1);
                                    }
                                    dictionaryObject.Add("DOC_DATE", payrollDocDateTime.ToString("ddMMyyyy").Trim());
                                    dictionaryObject.Add("POST_DATE", Convert.ToDateTime(txtPostingDate.Text.Trim()).ToString("ddMMyyyy").Trim());
                                    // Reference and header text are "SG_Payroll" plus the period
                                    // end's short month and two-digit year.
                                    string REF_DOC = "SG_Payroll" + period.EndDate.ToString("MMMyy").Trim();
                                    dictionaryObject.Add("REF_DOC", REF_DOC);
                                    dictionaryObject.Add("HEADER_TEXT", REF_DOC);
                                }
                                else if (GetGLID() == "TSA_DIS")
                                {
                                    // The conversion date is passed as the raw parameter string,
                                    // without parsing.
                                    string csDate = glBAL.GLPara_GetParameter(new BO.GL() { CODE = glBAL.GetCODE(accesstoken), KEY = "CS_DATE" }, accesstoken);
                                    dictionaryObject.Add("CONVERSION_DATE", csDate);
                                }
                                else
                                {
                                    // Blank input falls back to today's date; formatting and
                                    // reparsing strips the time but depends on the current
                                    // culture.
                                    if (!string.IsNullOrEmpty(txtPostingDate.Text.Trim()))
                                        dictionaryObject.Add("PostingDate", Convert.ToDateTime(txtPostingDate.Text.Trim()));
                                    else
                                        dictionaryObject.Add("PostingDate", Convert.ToDateTime(DateTime.Now.ToString("dd/MM/yyyy")));
                                    dictionaryObject.Add("EntryDesc", txtEntryDesc.Text.Trim());
                                    dictionaryObject.Add("LoginUserId", LoginSession.PayrollEntity.UserId);
                                }

                                // Added for every GL id whenever the single company dropdown is
                                // shown.
                                if (ddlCompany.Visible)
                                    dictionaryObject.Add("CompanyCode", ddlCompany.SelectedValue.Trim());
                                
                                if ((GetGLID() == "SCC") && (glObj.Custom_Export == "Export" || glObj.Custom_Export == "Export FWL"))
                                {
                                    // The "G" report type selects the footer text placed under
                                    // FOOTERMSG.
                                    string footerMessage = FooterMsg.ADDFooterMessageCustomizedReportType("G");
                                    dictionaryObject.Add("FOOTERMSG", footerMessage);
                                }

                                // The mapped path is only the target handed to the generator; the
                                // path it returns replaces it and is used from here on.
                                string outputFolder = HttpContext.Current.Server.MapPath(reportFileURL);

                                // The configured output format, not the reportFormat argument,
                                // decides which generator runs: Text and Csv use the text service,
                                // everything else the Excel service.
                                if (glOutputFormat == GLOutputFormat.Text || glOutputFormat == GLOutputFormat.Csv)
                                    outputFolder = (string)glOutputText.GenerateByCodeGLUserDefinedDataPeriod(glObj.CODE, ds, dictionaryObject, LoginSession.Period, accesstoken, outputFolder);
                                else
                                    outputFolder = (string)glOutputExcel.GenerateByCodeGLUserDefinedDataPeriod(glObj.CODE, ds, dictionaryObject, LoginSession.Period, accesstoken, outputFolder);

                                // Runs after generation, so a generator failure throws before the
                                // counter moves; for example, 999999999 wraps to 1, 41 becomes 42,
                                // and any value of 1,000,000,000 or more resets to 1.
                                if (GetGLID() == "HIP" || GetGLID() == "SASS") // Customer mean cannot over 999999999. Else will show error
                                {
                                    if (OriginalRUNID < 1000000000)
                                    {
                                        if (OriginalRUNID == 999999999)
                                            glBAL.GLPara_UpdateParameter(new BO.GL() { CODE = glBAL.GetCODE(accesstoken), KEY = "GL_RUNID", SEQ = "1" }, accesstoken);
                                        else
                                            glBAL.GLPara_UpdateParameter(new BO.GL() { CODE = glBAL.GetCODE(accesstoken), KEY = "GL_RUNID", SEQ = (OriginalRUNID + 1).ToString() }, accesstoken);
                                    }
                                    else
                                    {
                                        glBAL.GLPara_UpdateParameter(new BO.GL() { CODE = glBAL.GetCODE(accesstoken), KEY = "GL_RUNID", SEQ = "1" }, accesstoken);
                                    }
                                }
                                else if (GetGLID() == "BEYONICS") // Customer mean cannot over 999.
                                {
                                    // The same wrap at three digits: 999 or any value of 1000 and
                                    // above is stored back as 1, anything lower as the value plus
                                    // one.
                                    if (OriginalRUNID < 1000)
                                    {
                                        if (OriginalRUNID == 999)
                                            glBAL.GLPara_UpdateParameter(new BO.GL() { CODE = glBAL.GetCODE(accesstoken), KEY = "GL_RUNID", SEQ = "1" }, accesstoken);
                                        else
                                            glBAL.GLPara_UpdateParameter(new BO.GL() { CODE = glBAL.GetCODE(accesstoken), KEY = "GL_RUNID", SEQ = (OriginalRUNID + 1).ToString() }, accesstoken);
                                    }
                                    else
                                    {
                                        glBAL.GLPara_UpdateParameter(new BO.GL() { CODE = glBAL.GetCODE(accesstoken), KEY = "GL_RUNID", SEQ = "1" }, accesstoken);
                                    }
                                }

                                // Advances FILE_NO only when a positive file number was read in
                                // this run.
                                if (fileRunningNo > 0)
                                {
                                    glBAL.GLPara_UpdateParameter(new BO.GL() { CODE = glBAL.GetCODE(accesstoken), KEY = "FILE_NO", SEQ = (fileRunningNo + 1).ToString().Trim() }, accesstoken);
                                }
                                BaseAdapter bAl = new BaseAdapter();
                                // Encryption needs the gl_pgp_encrypt setup value "1" and an SFTP
                                // export; the public key is read from a fixed key folder under the
                                // GL upload directory.
                                string csvPGP = bAl.LoadSetupParamNoUpper("gl_pgp_encrypt", "ePayroll").Trim();
                                if (csvPGP == "1" && IS_SFTP_EXPORT)
                                {
                                    string unEnCSVPath = outputFolder;
                                    string enCSVPath = unEnCSVPath + ".pgp";
                                    string publicKeyPath = HttpContext.Current.Server.MapPath("../Upload/GLReport/pgpKeys/AWAC") + "\\SAPCPIPGP_Pub.asc";
                                    // Writes the encrypted copy next to the generated file with
                                    // ".pgp" appended, and that path is returned instead of a
                                    // workbook.
                                    PGPEncryptDecrypt.EncryptFile(unEnCSVPath, enCSVPath, publicKeyPath, false, true);
                                    return enCSVPath;
                                }
                                else if(reportFormat == ReportFormat.Text)
                                    return  outputFolder;
                            }

                            // An empty path shows an error box and returns null.
                            if (!string.IsNullOrEmpty(reportFileURL))
                            {
                                if (!isStandardReport && GetGLID() == "RAKUTEN")
                                    excel.Open(HttpContext.Current.Server.MapPath(reportFileURL), TFileFormats.Text, Convert.ToChar(9), 1, 1, null);
                                else
                                    excel.Open(HttpContext.Current.Server.MapPath(reportFileURL));

                                // FlexCelReport fills the template's tags from the data set tables
                                // and the named values set below.
                                using (FlexCelReport fr = new FlexCelReport())
                                {
                                    fr.AddTable(ds);

                                    // Without a query code, the selection is shown as "ALL".
                                    fr.SetValue("QuerySelection", (!string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL"));
                                    fr.SetValue("Month", GetCycleDescription());

                                    // The multi-select company control, when visible, supplies the
                                    // company name; otherwise the selected item's text of the
                                    // single dropdown is used.
                                    if (mtsddlCompany.Visible)
                                    {
                                        fr.SetValue("CompanyName", mtsddlCompany.Value.ToString().Trim());
                                    }
                                    else { 
                                        fr.SetValue("CompanyName", ddlCompany.SelectedItem.Text.Trim());
                                    }

                                    fr.SetValue("Period", period.Value);
                                    fr.SetValue("CycleDescription", GetCycleDescription());
                                    // Day, month and year are written as plain numbers, without
                                    // zero padding.
                                    fr.SetValue("Days", DateTime.Now.Day.ToString());
                                    fr.SetValue("Months", DateTime.Now.Month.ToString());
                                    fr.SetValue("Years", DateTime.Now.Year.ToString());
                                    fr.SetValue("Period", period.Value);
                                    fr.SetValue("CycleDescription", GetCycleDescription());
                                    fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                                    fr.SetValue("UserId", userObj.UserID);
                                    fr.Run(excel);
                                }
                                // Removes the generated intermediate file of a non-standard run
                                // after it has been loaded; KAER and any path under Template/ are
                                // kept.
                                if (!isStandardReport && GetGLID() != "KAER" && !reportFileURL.StartsWith("Template/"))
                                    File.Delete(MapPath(reportFileURL));

                                // The filled workbook is stored in session under GLResult as well
                                // as returned.
                                this.Session["GLResult"] = excel;
                            }
                            else
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid file path for template!", false, null);
                                return null;
                            }
                        }
                    }

                    // Validation errors recorded during generation send the user to the error-log
                    // page instead of returning the report.
                    if (CheckErrorReport())
                    {
                        Response.Redirect("GLErrorLogReport.aspx");
                        return null;
                    }

                    return excel;
                }

                return null;
            }
            catch (Exception e)
            {
                // An out-of-memory error is recognised by its message text; it triggers a
                // collection and a prompt to narrow the date range.
                if (e.Message.IndexOf("OutOfMemoryException", 0) >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    // For other errors the error-log page takes priority; the prompt prefixes any
                    // GLREPORT_ERROR text held in session to the exception message.
                    if (CheckErrorReport())
                    {
                        Response.Redirect("GLErrorLogReport.aspx");
                    }
                    if (Session["GLREPORT_ERROR"] != null)
                        MsgBox.ErrPrompt(this.Page, Session["GLREPORT_ERROR"].ToString() + " " + e.Message);
                    else
                        MsgBox.ErrPrompt(this.Page, e.Message);
                    return null;
                }
            }

        }
    }
}
