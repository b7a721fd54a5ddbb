/*
 * Builds IRAS payroll tax forms from FlexCel Excel templates for the IRASDialogFilter page. The
 * load methods call the IRAS_REPORT adapter to fill DbConn.dbDataSet. On failure they show an
 * error, close the connection and return null. LoadDataIR8S can also render one PDF per employee
 * and store it as a binary row in the E_IRAS table. The Create methods choose a template from the
 * settings in item, bind a dataset and page values to it, and return the filled workbook. The
 * Create methods need a dataset that holds the dt_Param and TempCompAddress tables, each with at
 * least one row.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;

using System.IO;

using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Config;

using FlexCel.Core;
using FlexCel.XlsAdapter;
using eSolution.ePayroll.Reports;
using ePayroll;
using FlexCel.Render;
using FlexCel.Pdf;
using FlexCel.Report;
using ePayroll.LeaveUtilities;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS {
    public partial class IRASDialogFilter : EPayrollBasePage {

        /// <summary>
        /// Returns DbConn.dbDataSet whether or not PDFs were generated, and returns null only when
        /// the adapter call fails. The fileName argument is the template path for the per-employee
        /// PDFs.
        /// </summary>
        private System.Data.DataSet LoadDataIR8S(string fileName, IRAS_REPORT adt) {
            // When the adapter call fails, its message is read from DbConn.ErrMsg and the
            // connection is closed before returning null.
            if (!adt.GetIR8SParameter(ref DbConn, true,item)) {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                base.CloseDB();
                return null;
            }

            // Per-employee PDFs are built only when dtCPF_CPF has rows, the session E_IRAS flag is
            // "1", and either chkEIrasV or GenerateEBtn is set; otherwise the dataset is returned
            // as loaded.
            if (DbConn.dbDataSet.Tables["dtCPF_CPF"].Rows.Count > 0)
            {
                if (EPayrollSession.E_IRAS.ToString() == "1")
                {
                    if (chkEIrasV || GenerateEBtn)
                    {
                        // The four source tables are copied once, before the loop, so each
                        // employee's subsets are selected from the copies and not from
                        // DbConn.dbDataSet.
                        DataTable dtIRS8S = DbConn.dbDataSet.Tables["dt_IR8S_MAIN"].Copy();                        
                        DataTable dtCPF = DbConn.dbDataSet.Tables["dt_CPF"].Copy();
                        DataTable dtCPFCPF = DbConn.dbDataSet.Tables["dtCPF_CPF"].Copy();
                        DataTable dtRefund = DbConn.dbDataSet.Tables["dt_Refund"].Copy();

                        #region Generate the IR8S for each employee
                        // Each pass builds a separate DataSet for the employee in row i. The
                        // tables in it are named the same as in the full dataset, so the template
                        // binds to the same table names.
                        for (int i = 0; i <= dtIRS8S.Rows.Count - 1; i++)
                        {
                            DataSet dsIRS8S = new DataSet();

                            DataTable DataTableIRS8S = new DataTable();
                            DataTableIRS8S = dtIRS8S.Clone();
                            // CopyToDataTable throws when the sequence is empty; an employee with
                            // no matching rows in dt_CPF, dtCPF_CPF or dt_Refund gets an empty
                            // table with that table's columns instead.
                            DataTableIRS8S = (from DataRow dRow in dtIRS8S.Select("EMP_NO ='" + dtIRS8S.Rows[i]["EMP_NO"] + "'") select dRow).CopyToDataTable();
                            DataTableIRS8S.TableName = "dt_IR8S_MAIN";
                            dsIRS8S.Tables.Add(DataTableIRS8S);

                            DataTable DataTablecpf = new DataTable();                            
                            // dt_CPF names its key column EMP_CODE, while the other three tables
                            // use EMP_NO.
                            DataTablecpf = CopyRowsOrEmpty(dtCPF.Select("EMP_CODE='" + dtIRS8S.Rows[i]["EMP_NO"] + "'"), dtCPF);
                            DataTablecpf.TableName = "dt_CPF";
                            dsIRS8S.Tables.Add(DataTablecpf);

                            DataTable DataTableCPFCPF = new DataTable();                          
                            DataTableCPFCPF = CopyRowsOrEmpty(dtCPFCPF.Select("EMP_NO='" + dtIRS8S.Rows[i]["EMP_NO"] + "'"), dtCPFCPF);
                            DataTableCPFCPF.TableName = "dtCPF_CPF";
                            dsIRS8S.Tables.Add(DataTableCPFCPF);

                            DataTable DatatableRefund = new DataTable();
                            DatatableRefund = CopyRowsOrEmpty(dtRefund.Select("EMP_NO='" + dtIRS8S.Rows[i]["EMP_NO"] + "'"), dtRefund);
                            DatatableRefund.TableName = "dt_Refund";
                            dsIRS8S.Tables.Add(DatatableRefund);

                            // A new workbook is opened from the template on each pass, so no
                            // values from the previous employee carry over.
                            XlsFile xls = new XlsFile(true);
                            using (FlexCel.Report.FlexCelReport j = new FlexCel.Report.FlexCelReport())
                            {
                                xls.Open(HttpContext.Current.Server.MapPath(fileName));
                                j.AddTable(dsIRS8S);

                                if (dsIRS8S != null)
                                {                                   
                                    j.AddTable(dsIRS8S);                                   
                                    j.SetValue("dt_Year", int.Parse(item.iIrasYear.ToString()));
                                    // dt_pr_granted is three years before the IRAS year; for
                                    // example, 2024 gives 2021.
                                    j.SetValue("dt_pr_granted", (int.Parse(item.iIrasYear.ToString()) - 3));
                                    j.SetValue("dt_LoginYear", item.sYear.ToString());  
                                    // Convert.ToDateTime parses txtPrintDate.Text using the
                                    // current culture and throws FormatException if the text is
                                    // not a date.
                                    j.SetValue("dt_Date", Convert.ToDateTime(txtPrintDate.Text).ToShortDateString());
                                    j.SetValue("bIsPrintEmpNo", item.bIsPrintEmpNo ? "T" : "F");
                                    // The dt_Param values are read from Rows[0], so this block
                                    // needs dt_Param to hold at least one row.
                                    if (DbConn.dbDataSet.Tables["dt_Param"] != null)
                                    {
                                        j.SetValue("dt_AUTHORISED_PERSON", DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["AUTHORISED_PERSON"].ToString());
                                        j.SetValue("dt_DESIGNATION", DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["DESIGNATION"].ToString());
                                        j.SetValue("Name_Employer", item.sCompanyName);
                                        j.SetValue("Tel", DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["TELNO"].ToString().Trim());
                                    }
                                }
                                j.Run(xls);
                                using (MemoryStream ms = new MemoryStream())
                                {
                                    using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                    {
                                        pdf.FontMapping = TFontMapping.ReplaceStandardFonts;

                                        // FlexCel numbers sheets from 1, so only the first sheet
                                        // of the template is exported.
                                        xls.ActiveSheet = 1;

                                        pdf.Workbook = xls;
                                        pdf.PageSize = new TPaperDimensions(TPaperSize.A4);
                                        // PrintNumberOfVerticalPages set to 0 means the page
                                        // height is not limited, so fitting only constrains the
                                        // width.
                                        pdf.Workbook.PrintToFit = true;
                                        pdf.Workbook.PrintNumberOfVerticalPages = 0;

                                        pdf.BeginExport(ms);
                                        pdf.ExportSheet();
                                        pdf.EndExport();
                                        // The stream is rewound after EndExport, and its bytes are
                                        // then copied into a second stream to be read.
                                        ms.Position = 0;

                                        Stream strm = new MemoryStream(ms.ToArray());
                                        byte[] img = new BinaryReader(strm).ReadBytes((Int32)strm.Length);
                                        // BitConverter gives dash-separated hex pairs, and
                                        // removing the dashes makes a SQL binary literal; for
                                        // example, bytes 0x25 and 0x50 give "0x2550".
                                        string bitString = "0x" + BitConverter.ToString(img).Replace("-", string.Empty);

                                        // Single quotes are doubled so that each value stays
                                        // inside its quoted SQL string literal.
                                        string sEmpNo = dtIRS8S.Rows[i]["EMP_NO"].ToString().Replace("'", "''");
                                        // The stored YEAR is the first four characters of sPeriod;
                                        // for example, "202312" gives "2023". A period shorter
                                        // than four characters makes Substring throw.
                                        string sIrasYear = item.sPeriod.Substring(0, 4).Replace("'", "''");
                                        string sCompanyCode = Convert.ToString(item.sCompanyCode).Replace("'", "''");
                                        string sUserId = Convert.ToString(EPayrollSession.sUserId).Replace("'", "''");

                                        // The existing TYPE '2' row for this employee, year and
                                        // company is deleted first, so that after the insert only
                                        // one stored PDF remains.
                                        DbConn.ExecuteNonQuery("DELETE FROM E_IRAS WHERE EMPNO='" + sEmpNo + "' AND YEAR ='" + sIrasYear + "' AND TYPE='2' AND COMPANY_CODE='" + sCompanyCode + "'", false);

                                        //TABLE. FIELD(S)
                                        String INSERTQUERY = @"INSERT INTO E_IRAS(EMPNO, YEAR, TYPE, USERID, REPORT,COMPANY_CODE) VALUES("
                                                            + @"'" + sEmpNo + @"',"
                                                            + @"'" + sIrasYear + @"',"
                                                            + @"'2',"
                                                            + @"'" + sUserId + @"',"
                                                            + bitString + @",'" + sCompanyCode + @"')";


                                        // A failed insert throws and stops the loop. Employees
                                        // processed earlier keep their stored rows, and the
                                        // current employee's earlier row has already been deleted.
                                        if (!DbConn.ExecuteNonQuery(INSERTQUERY, false))
                                        {
                                            throw (new Exception("E-IRAS generate fail."));
                                        }
                                    }
                                }                               
                            }
                        }
                        #endregion
                    }
                }
            }

            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Gives DataRow[].CopyToDataTable a safe fallback: an empty match returns a clone of
        /// source, with its columns and no rows. For example, an employee with no refund rows gets
        /// an empty dt_Refund table instead of an exception.
        /// </summary>
        private static DataTable CopyRowsOrEmpty(DataRow[] rows, DataTable source)
        {
            return rows.Length > 0 ? rows.CopyToDataTable() : source.Clone();
        }

        /// <summary>
        /// Chooses the supplementary template by sort order. "EMP_NO" and "EMP_NAME" each map to
        /// their own file, and any other SORTBY value falls back to the EMP_NO file.
        /// </summary>
        private String GetSuppTemplateFile()
        {
            if (item.SORTBY == "EMP_NO")
            {
                return "../../IrasIr21/IRAS_Template/FormIR8ESUPPReport_EMP_NO.xls"; //EMP_NO
            }
            else if (item.SORTBY == "EMP_NAME")
            {
                return "../../IrasIr21/IRAS_Template/FormIR8ESUPPReport_EMP_NAME.xls"; //EMP_NAME
            }

            return "../../IrasIr21/IRAS_Template/FormIR8ESUPPReport_EMP_NO.xls";
        }

        private ExcelFile CreateReportSupplemetary(System.Data.DataSet dataSet)
        {
            // Disclaimer_IR8E is the default dt_Title. strI8RATitle replaces it only when the
            // heading is "IR8A".
            string Disclaimer_IR8E = @"The income and deductions printed on this statement are NOT REQUIRED to be reported in your tax form. It will be automatically included in your income Tax notice of Assessment. This statement is for your retention.";
            string strI8RATitle = @"This Form will take about 10 minutes to complete. Please get ready the employee's personal particulars and details of his/her employment income. Kindly read the explanatory notes when completing this form.";
           
            // Exceptions whose message contains "OutOfMemoryException" produce a warning and a
            // null result. All other exceptions are rethrown to the caller.
            try
            {
                XlsFile xls = new XlsFile(true);
               
                String sFile = GetSuppTemplateFile();

                if (!String.IsNullOrEmpty(sFile))
                {
                    xls.Open(MapPath(sFile));
                    using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                    {
                        if (dataSet != null)
                        {
                            fr.AddTable(dataSet);
                         
                            // dt_IrasYear is one less than iIrasYear; for example, 2024 gives
                            // "2023". dt_LastYear likewise subtracts one from sYear, which must
                            // parse as a 16-bit integer.
                            fr.SetValue("dt_IrasYear", (item.iIrasYear - 1).ToString());
                            fr.SetValue("dt_Year", item.sYear);
                            fr.SetValue("dt_LastYear", Convert.ToInt16(item.sYear) - 1);
                            fr.SetValue("dt_Date", Convert.ToDateTime(txtPrintDate.Text).ToShortDateString());
                            fr.SetValue("dt_Fund", item.sFilterBy);
                            fr.SetValue("dt_Heading", item.sHeading);
                            fr.SetValue("bIsPrintEmpNo", item.bIsPrintEmpNo ? "T" : "F");
                            fr.SetValue("dt_Title", Disclaimer_IR8E);

                            // The IR8A values are set only in this branch. For other headings they
                            // are set to empty strings, so their template placeholders print
                            // blank.
                            if (item.sHeading == "IR8A")
                            {
                                fr.SetValue("dt_Title", strI8RATitle);
                                fr.SetValue("dt_FooterYear", "IR8A" + "(" + "1/" + item.iIrasYear + ")");
                                fr.SetValue("dt_FooterMsg1", "There are penalties for failing to give a return or furnishing an incorrect or late return.");
                                fr.SetValue("dt_FooterMsg2", "This is a computer generated document, no signature is required.");
                                fr.SetValue("dt_Delete", "*Delete if not applicable");
                                fr.SetValue("dt_IR8ATitle", "Fill in this form and give it to your employee/pensioner by 1 Mar " + item.iIrasYear + " for his submission together with his income Tax Return");
                            }
                            else
                            {
                                fr.SetValue("dt_Title", Disclaimer_IR8E);
                                fr.SetValue("dt_FooterYear", "");
                                fr.SetValue("dt_FooterMsg1", "");
                                fr.SetValue("dt_FooterMsg2", "");
                                fr.SetValue("dt_Delete", "");
                                fr.SetValue("dt_IR8ATitle", "");
                            }

                            if (dataSet != null)
                            {
                                // These reads use Rows[0] of dt_Param and TempCompAddress, so both
                                // tables must exist in the dataset and hold at least one row.
                                fr.SetValue("dt_COMM_PERIOD1", dataSet.Tables["dt_Param"].Rows[0]["COMM_PERIOD1"].ToString());
                                fr.SetValue("dt_COMM_PERIOD2", dataSet.Tables["dt_Param"].Rows[0]["COMM_PERIOD2"].ToString());
                                fr.SetValue("dt_AUTHORISED_PERSON", dataSet.Tables["dt_Param"].Rows[0]["AUTHORISED_PERSON"].ToString());
                                fr.SetValue("dt_DESIGNATION", dataSet.Tables["dt_Param"].Rows[0]["DESIGNATION"].ToString());
                                fr.SetValue("dt_COMM_PAYMENT", dataSet.Tables["dt_Param"].Rows[0]["COMM_PAYMENT"].ToString().Trim());
                                fr.SetValue("Name_Employer", item.sCompanyName);
                                fr.SetValue("Address1", dataSet.Tables["TempCompAddress"].Rows[0]["ADDRESS1"].ToString());
                                fr.SetValue("Address2", dataSet.Tables["TempCompAddress"].Rows[0]["ADDRESS2"].ToString());
                                fr.SetValue("Address3", dataSet.Tables["TempCompAddress"].Rows[0]["ADDRESS3"].ToString());
                                // The postal code is wrapped in spaces and parentheses; for
                                // example, "123456" becomes " (123456) ".
                                fr.SetValue("PostalCode", " (" + dataSet.Tables["TempCompAddress"].Rows[0]["POSTAL"].ToString() + ") ");
                                fr.SetValue("Tel", dataSet.Tables["TempCompAddress"].Rows[0]["TEL"].ToString());
                            }

                            // Run fills the opened template in memory, and the workbook is
                            // returned without being saved to disk.
                            fr.Run(xls);
                            return xls;
                        }
                        else
                        {
                            return null;
                        }
                    }

                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Invalid file path for template!", false);
                    return null;
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBoxPayroll(Page, MessageIcon.Warning, "The Data Size is too large, please shorten the date range!", false);
                    return null;
                }
                else
                {
                    throw ex;
                }

            }
        }

        /// <summary>
        /// Only fetches data: it returns the filled DbConn.dbDataSet, or null after showing an
        /// error. Its fileName argument is not read.
        /// </summary>
        private System.Data.DataSet LoadDataSupplementary(string fileName, IRAS_REPORT adt)
        {
            if (!adt.GetIR8ASUPPParameter(ref DbConn, true, item))
            {
                base.CloseDB();
                // The adapter's CustomMessage is shown when it is not empty. Otherwise the
                // connection's ErrMsg is shown.
                if (adt.CustomMessage != String.Empty)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, adt.CustomMessage, false);
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                }
                return null;

            }
            return DbConn.dbDataSet;
        }
       
        /// <summary>
        /// Chooses the Appendix 8B template from two settings. When paging is disabled, the
        /// MultiLine file is used. SORTBY picks the EMP_NO or EMP_NAME variant, and any other value
        /// falls back to EMP_NO.
        /// </summary>
        private string GetApp8BFileTemplate()
        {
            if (item.IsA8BPagingDisabled == false)
            {
                return item.SORTBY == "EMP_NO" ? "../../IrasIr21/IRAS_Template/APPENDIX8B_EMP_NO.xls" : (item.SORTBY == "EMP_NAME" ? "../../IrasIr21/IRAS_Template/APPENDIX8B_EMP_NAME.xls" : "../../IrasIr21/IRAS_Template/APPENDIX8B_EMP_NO.xls");               
            }
            else
            {
                return item.SORTBY == "EMP_NO" ? "../../IrasIr21/IRAS_Template/APPENDIX8B_EMP_NO_MultiLine.xls" : (item.SORTBY == "EMP_NAME" ? "../../IrasIr21/IRAS_Template/APPENDIX8B_EMP_NAME_MultiLine.xls" : "../../IrasIr21/IRAS_Template/APPENDIX8B_EMP_NO_MultiLine.xls");               
            }
        }
        
        /// <summary>
        /// Unlike CreateReportSupplemetary, this method catches every exception, shows it in a
        /// message box and returns null, so callers only ever see a workbook or null.
        /// </summary>
        private ExcelFile CreateReportApp8B(System.Data.DataSet dataSet)
        {
            try
            {
                XlsFile xls = new XlsFile(true);             

                String sFile = GetApp8BFileTemplate();

                if (!String.IsNullOrEmpty(sFile))
                {
                    xls.Open(MapPath(sFile));
                    using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                    {
                        if (dataSet != null)
                        {
                            fr.AddTable(dataSet);
                            DataTable CompanyInfodt = dataSet.Tables["TempCompAddress"];
                            // The company and form values are set only when TempCompAddress
                            // exists, and they are read from its first row.
                            if (CompanyInfodt != null)
                            {
                                fr.SetValue("dt_AUTHORISED_NAME", CompanyInfodt.Rows[0]["AUTHORISED_PERSON"].ToString().Trim());
                                fr.SetValue("dt_DESIGNATION", CompanyInfodt.Rows[0]["DESIGNATION"].ToString().Trim());
                                fr.SetValue("dt_CONTACTNUMBER", CompanyInfodt.Rows[0]["TEL"].ToString().Trim());
                                fr.SetValue("dt_COMPANYNAME", CompanyInfodt.Rows[0]["COMPANYNAME"].ToString().Trim());
                                fr.SetValue("dt_REGISTRATIONNUMBER", CompanyInfodt.Rows[0]["REGISTRATIONNUMBER"].ToString().Trim());
                                // An empty ERIS_DATE prints as an empty string. Any other value
                                // must convert to a date, or the exception is caught below.
                                fr.SetValue("dt_ERIS_DATE", string.IsNullOrEmpty(CompanyInfodt.Rows[0]["ERIS_DATE"].ToString()) ? "" : Convert.ToDateTime(CompanyInfodt.Rows[0]["ERIS_DATE"]).ToShortDateString());
                                fr.SetValue("dt_Date", Convert.ToDateTime(txtPrintDate.Text).ToShortDateString());
                                fr.SetValue("form_name", item.FormName);
                                fr.SetValue("year", item.sYear);
                                fr.SetValue("RevisedCopy", item.RevisedCopy);
                                fr.SetValue("dt_IrasYear", item.iIrasYear.ToString());
                                fr.SetValue("bIsPrintEmpNo", item.bIsPrintEmpNo ? "T" : "F");
                            }
                        }
                        // "year" is set again outside the dataset checks, so it is bound even when
                        // dataSet is null or has no TempCompAddress table.
                        fr.SetValue("year", item.sYear);
                        fr.Run(xls);
                        return xls;
                    }
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Invalid file path for template!", false);
                    return null;
                }

               
            }
            catch (Exception ex)
            {
                // As in the supplementary report, out-of-memory is detected by searching the
                // exception message text, not by checking the exception type.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBoxPayroll(Page, MessageIcon.Warning, "The Data Size is too large, please shorten the date range!", false);

                    return null;
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, ex.Message.ToString(), false);
                    return null;
                }
            }
        }
    }
}
