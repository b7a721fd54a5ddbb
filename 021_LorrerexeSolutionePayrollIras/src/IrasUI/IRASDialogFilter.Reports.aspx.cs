using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using FlexCel.Core;
using FlexCel.Report;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Adapters.Iras.Report;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    /// <summary>
    /// The members of the print dialog that its pieces call and that stood nowhere: the Appendix 8A
    /// template and workbook, the IR8A checking and grand total loads and workbooks, the password of the split
    /// PDFs, and the Line D type tables' filler rows.
    /// </summary>
    public partial class IRASDialogFilter : IrasBasePage
    {
        /// <summary>
        /// Sorting by name picks the name-ordered Appendix 8A template; any other sort the
        /// employee-number one, as for Appendix 8B.
        /// </summary>
        private string GetGenerateFilename_Appendix8A()
        {
            if (item.SORTBY == "EMP_NAME")
            {
                return "../IrasTemplate/APPENDIX8A_EMP_NAME.xls";
            }

            return "../IrasTemplate/APPENDIX8A_EMP_NO.xls";
        }

        /// <summary>
        /// Loads the IR8A checking report (dt_EmpInfo and the IRAS addresses) into DbConn.dbDataSet.
        /// On failure it closes the connection, shows the adapter's message or the connection error,
        /// and returns null. The fileName argument is not used.
        /// </summary>
        private DataSet LoadDataIR8ACHECK(string fileName, IRAS_REPORT adt)
        {
            DbConn.Timeout = 0;
            if (!adt.GetIR8ACheckingReport(ref DbConn, true, item))
            {
                CloseDB();
                MsgBoxPayroll(this.Page, MessageIcon.Warning, adt.CustomMessage != string.Empty ? adt.CustomMessage : DbConn.ErrMsg);
                return null;
            }

            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Loads the IR8A figures of every selected employee, which the company grand total template
        /// adds up. On failure it shows the connection error, closes it and returns null. The fileName
        /// argument is not used.
        /// </summary>
        private DataSet LoadDataGrandTotal(string fileName, NewReportAdapter adt)
        {
            DbConn.Timeout = 0;
            TotalCount objTotalCount = new TotalCount();
            if (!adt.GetIR8AParameter(ref DbConn, true, item, ref objTotalCount, ref ZerorizeList, ref CheckList8A))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, DbConn.ErrMsg);
                CloseDB();
                return null;
            }

            Session["total_count_dialog"] = objTotalCount;
            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Builds the Appendix 8A workbook from the company, authorised person and dt_APPENDIX8A
        /// tables, with the same values the per-employee E-IRAS copy sets. Errors are logged and
        /// shown, and null is returned.
        /// </summary>
        private ExcelFile CreateReport_Appendix_8A(DataSet dataSet)
        {
            return CreateReportFromTemplate(GetGenerateFilename_Appendix8A(), dataSet, "CreateReport_Appendix_8A", fr =>
            {
                fr.SetValue("bIsPrintEmpNo", item.bIsPrintEmpNo ? "T" : "F");
                fr.SetValue("form_name", item.FormName);
                fr.SetValue("RevisedCopy", item.RevisedCopy);
            });
        }

        /// <summary>
        /// Builds the IR8A checking workbook (sent as .xls, FormIR8ECheckingReport) from the checking load's
        /// tables (dt_EmpInfo and the IRAS addresses), with the year, print date and company values the
        /// other print workbooks set. Errors are logged and shown, and null is returned.
        /// </summary>
        private ExcelFile CreateReportIR8ACHECK(DataSet dataSet)
        {
            return CreateReportFromTemplate("../IrasTemplate/FormIR8ECheckingReport.xls", dataSet, "CreateReportIR8ACHECK", fr => fr.SetValue("Name_Employer", item.sCompanyName));
        }

        /// <summary>
        /// Builds the company grand total of the IR8A figures (GrandTotalForCompany) from the IR8A load's
        /// tables, which the template adds up, with the same values as the checking workbook.
        /// </summary>
        private ExcelFile CreateIR8AGrandTotal(DataSet dataSet)
        {
            return CreateReportFromTemplate("../IrasTemplate/GrandTotalCompany.xls", dataSet, "CreateIR8AGrandTotal", fr => fr.SetValue("Name_Employer", item.sCompanyName));
        }

        /// <summary>
        /// Fills the template with the tables of the load, the year and print date values every print workbook
        /// sets and the builder's own values; errors are logged under the builder's name and shown, and null is
        /// returned.
        /// </summary>
        private ExcelFile CreateReportFromTemplate(string template, DataSet dataSet, string builder, Action<FlexCelReport> setValues)
        {
            try
            {
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                xls.Open(MapPath(template));
                using (FlexCelReport fr = new FlexCelReport())
                {
                    if (dataSet != null)
                    {
                        fr.AddTable(dataSet);
                    }
                    fr.SetValue("dt_Year", item.sYear);
                    fr.SetValue("dt_LoginYear", item.iIrasYear.ToString());
                    fr.SetValue("dt_Date", Convert.ToDateTime(txtPrintDate.Text).ToShortDateString());
                    setValues(fr);
                    fr.Run(xls);
                    return xls;
                }
            }
            catch (Exception ex)
            {
                this.Log(builder + " method error.", ex);
                MsgBoxPayroll(this.Page, MessageIcon.Info, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Protects one employee's PDF: the employee's own open-file password (E_PASS, decrypted as
        /// the payslip e-mail does) opens it, and the owner password lifts the print-only
        /// permissions, as for the e-mailed IRAS forms. empRows are the employee's rows of the report.
        /// </summary>
        private byte[] GetEncryptedByte(MemoryStream ms, DataRow[] empRows)
        {
            if (DbConn.dbConn == null) OpenDB();
            Lorrerex.eSolution.ePayroll.Adapter.EmployeeAdapter adpEmployee = new Lorrerex.eSolution.ePayroll.Adapter.EmployeeAdapter();
            string sOpenPassword = adpEmployee.GetOpenFilePassword(ref DbConn, false, empRows[0]["EMP_NO"].ToString().Trim());

            DebenuPDFLibraryDLL0911.PDFLibrary objPDFLib;
            if (Environment.Is64BitProcess)
                objPDFLib = new DebenuPDFLibraryDLL0911.PDFLibrary(HttpContext.Current.Server.MapPath("~/ePayroll/bin/DebenuPDFLibrary64DLL0911.dll"));
            else
                objPDFLib = new DebenuPDFLibraryDLL0911.PDFLibrary(HttpContext.Current.Server.MapPath("~/ePayroll/bin/DebenuPDFLibraryDLL0911.dll"));

            objPDFLib.UnlockKey("YOUR_PDF_LIBRARY_LICENSE_KEY");
            objPDFLib.LoadFromString(ms.ToArray(), "");
            objPDFLib.Encrypt("YOUR_PDF_OWNER_PASSWORD", sOpenPassword, 2, objPDFLib.EncodePermissions(1, 0, 0, 0, 0, 0, 0, 1));
            return objPDFLib.SaveToString();
        }

        /// <summary>
        /// The filler row of a Line D type table for an employee who has no pay code of that type:
        /// the employee, the type and a zero amount. FLAG "0" marks it as a filler, not a pay code row.
        /// </summary>
        private DataRow DummyInsert(DataTable dt, string empNo, string empName, string isTax)
        {
            DataRow row = dt.NewRow();
            row["EMP_NO"] = empNo;
            row["EMP_NAME"] = empName;
            row["IS_TAX"] = isTax;
            row["TOTAL_AMOUNT"] = 0;
            row["FLAG"] = "0";
            return row;
        }

        /// <summary>
        /// Removes the rows that were neither matched to their type ("1") nor added as fillers ("0"):
        /// the pay codes of another tax type that fell into the table.
        /// </summary>
        private void InvalidRemove(DataTable dt, string flagColumn)
        {
            foreach (DataRow row in dt.AsEnumerable().Where(r => r[flagColumn].ToString() == string.Empty).ToList())
            {
                dt.Rows.Remove(row);
            }
            dt.AcceptChanges();
        }
    }
}
