/*
 * Builds the data behind the IR8A and IR8S forms of this filter page and, on request, stores one
 * PDF per employee in the E_IRAS table. LoadDataIR8A has the adapter fill DbConn.dbDataSet, and in
 * batch mode "Z" adds each employee's adjustment amounts onto the original records before anything
 * reads those tables. It puts the record counts in the session under "total_count_dialog", and
 * btnGetTotalCount_Click reads and then clears them, so it shows counts only after a load has run.
 * CreateReportIR8S fills the template that GetIR8SFileTemplate picks from item.SORTBY. All methods
 * share the page fields item and DbConn.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.ePayroll.Ixtatia;
using Lorrerex.Web.Misc;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.EA;
using FlexCel.Report;
using FlexCel.Render;
using Lorrerex.eSolution.ePayroll.Adapters;
using IRAS_REPORT = Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT;



namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRASDialogFilter : EPayrollBasePage
    {
        /// <summary>
        /// Returns DbConn.dbDataSet as the adapter filled it, and merged in batch "Z". When an
        /// adapter call fails, it shows DbConn.ErrMsg, closes the connection and returns null.
        /// Before returning, it can write per-employee PDFs using the template at fileName.
        /// </summary>
        private DataSet LoadDataIR8A(string fileName, IRAS_REPORT adt)
        {
            DbConn.Timeout = 0;
            string strQuery = string.Empty;
            // GetIR8AParameter fills total by reference, and the method then adds the IR21 count
            // and puts it in the session.
            TotalCount total = new TotalCount();
            // Batch "Z" combines original and adjustment records. Any other value loads only the
            // batch that item already names.
            if (ddlBatchIndi.SelectedValue == "Z")
            {
                DataTable dtAdj = new DataTable();
                DataTable dtAdditionalAmendment = new DataTable();
                // The indicator is "A" for the two adjustment queries and "O" for the main load.
                // The main tables therefore hold the originals, and the loop below adds into them.
                item.sBatchIndicator = "A";
                dtAdj = adt.GetAdjustmentRecordOnly(DbConn, true, item);
                dtAdditionalAmendment = adt.GetAdditionalRecordAmendment(DbConn, item, "A");
                item.sBatchIndicator = "O";
                if (!adt.GetIR8AParameter(ref DbConn, true, item, ref total, ref ZerorizeList))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return null;
                }
                // These are the live tables in DbConn.dbDataSet, not copies. The loop's changes
                // reach the returned dataset and the E-IRAS copies made further down.
                DataTable dt_IR8AGross = DbConn.dbDataSet.Tables["dt_IR8E_INCOME"];
                DataTable dt_IR8AFund = DbConn.dbDataSet.Tables["dt_Deduct"];
                for (int i = 0; i < dtAdj.Rows.Count; i++)
                {
                    if (dtAdditionalAmendment != null && dtAdditionalAmendment.Rows.Count > 0)
                    {
                        // Employees are matched on trimmed EMP_NO, so padding does not stop a
                        // match. Only the first matching amendment row is used, and its four
                        // accrual and exemption values replace the ones on the adjustment row.
                        DataRow[] row_AdditionalAmendment = dtAdditionalAmendment.AsEnumerable().ToList().Where(m => m["EMP_NO"].ToString().Trim() == dtAdj.Rows[i]["EMP_NO"].ToString().Trim()).ToArray();
                        if (row_AdditionalAmendment.Length > 0)
                        {
                            dtAdj.Rows[i]["ACCRUED_2"] = row_AdditionalAmendment[0]["ACCRUED_2"];
                            dtAdj.Rows[i]["ACCRUED_1"] = row_AdditionalAmendment[0]["ACCRUED_1"];
                            dtAdj.Rows[i]["FUND_PAID_EMPLOYER"] = row_AdditionalAmendment[0]["FUND_PAID_EMPLOYER"];
                            dtAdj.Rows[i]["EXEMPT_INCOME"] = row_AdditionalAmendment[0]["EXEMPT_INCOME"];

                        }
                    }
                    // When an employee has no original income row, that employee's adjustment
                    // amounts are not merged anywhere.
                    DataRow[] dr = dt_IR8AGross.AsEnumerable().ToList().Where(m => m["EMP_NO"].ToString().Trim() == dtAdj.Rows[i]["EMP_NO"].ToString().Trim()).ToArray();
                    if (dr.Length > 0)
                    {

                        if (dtAdj.Rows[i]["ACCRUED_2"].ToString() == string.Empty)
                        {
                            dtAdj.Rows[i]["ACCRUED_2"] = 0;
                        }
                        if (dtAdj.Rows[i]["ACCRUED_1"].ToString() == string.Empty)
                        {
                            dtAdj.Rows[i]["ACCRUED_1"] = 0;
                        }
                        if (dtAdj.Rows[i]["FUND_PAID_EMPLOYER"].ToString() == string.Empty)
                        {
                            dtAdj.Rows[i]["FUND_PAID_EMPLOYER"] = 0;
                        }
                        if (dtAdj.Rows[i]["EXEMPT_INCOME"].ToString() == string.Empty)
                        {
                            dtAdj.Rows[i]["EXEMPT_INCOME"] = 0;
                        }
                        // Each amount becomes original plus adjustment. For example, a GROSSWAGE
                        // of 5000 with an adjustment of 300 leaves 5300 on the original row.
                        dr[0]["GROSSWAGE"] = Convert.ToDouble(dr[0]["GROSSWAGE"]) + Convert.ToDouble(dtAdj.Rows[i]["GROSSWAGE"]);
                        dr[0]["BONUS"] = Convert.ToDouble(dr[0]["BONUS"]) + Convert.ToDouble(dtAdj.Rows[i]["BONUS"]);
                        dr[0]["DIRECTORFEE"] = Convert.ToDouble(dr[0]["DIRECTORFEE"]) + Convert.ToDouble(dtAdj.Rows[i]["DIRECTORFEE"]);
                        dr[0]["TRANSAMT"] = Convert.ToDouble(dr[0]["TRANSAMT"]) + Convert.ToDouble(dtAdj.Rows[i]["TRANSAMT"]);
                        dr[0]["ENTERAMT"] = Convert.ToDouble(dr[0]["ENTERAMT"]) + Convert.ToDouble(dtAdj.Rows[i]["ENTERAMT"]);
                        dr[0]["OTHERAMT"] = Convert.ToDouble(dr[0]["OTHERAMT"]) + Convert.ToDouble(dtAdj.Rows[i]["OTHERAMT"]);
                        dr[0]["COMMISSIONAMT"] = Convert.ToDouble(dr[0]["COMMISSIONAMT"]) + Convert.ToDouble(dtAdj.Rows[i]["COMMISSIONAMT"]);
                        dr[0]["PENSIONAMT"] = Convert.ToDouble(dr[0]["PENSIONAMT"]) + Convert.ToDouble(dtAdj.Rows[i]["PENSIONAMT"]);
                        dr[0]["GRATUITY_AMT"] = Convert.ToDouble(dr[0]["GRATUITY_AMT"]) + Convert.ToDouble(dtAdj.Rows[i]["GRATUITY_AMT"]);
                        dr[0]["NOTICEPAY_AMT"] = Convert.ToDouble(dr[0]["NOTICEPAY_AMT"]) + Convert.ToDouble(dtAdj.Rows[i]["NOTICEPAY_AMT"]);
                        dr[0]["COMPENSATION_AMT"] = Convert.ToDouble(dr[0]["COMPENSATION_AMT"]) + Convert.ToDouble(dtAdj.Rows[i]["COMPENSATION_AMT"]);
                        dr[0]["EX_GRATIA_AMT"] = Convert.ToDouble(dr[0]["EX_GRATIA_AMT"]) + Convert.ToDouble(dtAdj.Rows[i]["EX_GRATIA_AMT"]);
                        dr[0]["OTHERS_AMT"] = Convert.ToDouble(dr[0]["OTHERS_AMT"]) + Convert.ToDouble(dtAdj.Rows[i]["OTHERS_AMT"]);
                        dr[0]["FUND1"] = Convert.ToDouble(dr[0]["FUND1"]) + Convert.ToDouble(dtAdj.Rows[i]["FUND1"]);
                        dr[0]["FUND2"] = Convert.ToDouble(dr[0]["FUND2"]) + Convert.ToDouble(dtAdj.Rows[i]["FUND2"]);
                        dr[0]["PROFIT_BEFORE_2003"] = Convert.ToDouble(dtAdj.Rows[i]["PROFIT_BEFORE_2003"]) + Convert.ToDouble(dr[0]["PROFIT_BEFORE_2003"]);
                        dr[0]["PROFIT_AFTER_2003"] = Convert.ToDouble(dtAdj.Rows[i]["PROFIT_AFTER_2003"]) + Convert.ToDouble(dr[0]["PROFIT_AFTER_2003"]);
                        // An empty PROFIT on the original row is set to 0 first, but the
                        // adjustment row's PROFIT must already hold a value.
                        if (dr[0]["PROFIT"].ToString() == string.Empty)
                        {
                            dr[0]["PROFIT"] = 0;
                        }
                        dr[0]["PROFIT"] = Convert.ToDouble(dtAdj.Rows[i]["PROFIT"]) + Convert.ToDouble(dr[0]["PROFIT"]);
                        dr[0]["AG"] = Convert.ToDouble(dr[0]["AG"]) + Convert.ToDouble(dtAdj.Rows[i]["AG"]);
                        dr[0]["EREXCESSVOL"] = Convert.ToDouble(dr[0]["EREXCESSVOL"]) + Convert.ToDouble(dtAdj.Rows[i]["EREXCESSVOL"]);
                        dr[0]["EECONTRIBUTE"] = Convert.ToDouble(dr[0]["EECONTRIBUTE"]) + Convert.ToDouble(dtAdj.Rows[i]["EECONTRIBUTE"]);
                        dr[0]["LIPD"] = Convert.ToDouble(dr[0]["LIPD"]) + Convert.ToDouble(dtAdj.Rows[i]["LIPD"]);
                        dr[0]["ACCRUED_2"] = Convert.ToDouble(dr[0]["ACCRUED_2"]) + Convert.ToDouble(dtAdj.Rows[i]["ACCRUED_2"]);
                        dr[0]["ACCRUED_1"] = Convert.ToDouble(dr[0]["ACCRUED_1"]) + Convert.ToDouble(dtAdj.Rows[i]["ACCRUED_1"]);
                        dr[0]["FUND_PAID_EMPLOYER"] = Convert.ToDouble(dr[0]["FUND_PAID_EMPLOYER"]) + Convert.ToDouble(dtAdj.Rows[i]["FUND_PAID_EMPLOYER"]);
                        // The column names differ here: the income row's EXEMPT_AMT takes the
                        // adjustment row's EXEMPT_INCOME.
                        dr[0]["EXEMPT_AMT"] = Convert.ToDouble(dr[0]["EXEMPT_AMT"]) + Convert.ToDouble(dtAdj.Rows[i]["EXEMPT_INCOME"]);
                        dr[0]["TOTAL_D"] = Convert.ToDouble(dr[0]["TOTAL_D"]) + Convert.ToDouble(dtAdj.Rows[i]["TOTAL_D"]);

                    }
                    DataRow[] drFund = dt_IR8AFund.AsEnumerable().ToList().Where(m => m["EMP_NO"].ToString().Trim() == dtAdj.Rows[i]["EMP_NO"].ToString().Trim()).ToArray();
                    // The deduction row gets the FUND1 and FUND2 totals just merged into the
                    // income row, so both tables agree. This happens only when the employee has
                    // both rows.
                    if (drFund.Length > 0 && dr.Length > 0)
                    {
                        drFund[0]["FUND1"] = dr[0]["FUND1"];
                        drFund[0]["FUND2"] = dr[0]["FUND2"];
                    }
                }
                // When the method returns, item is left with batch indicator "A".
                item.sBatchIndicator = "A";
            }
            else
            {
                if (!adt.GetIR8AParameter(ref DbConn, true, item, ref total, ref ZerorizeList))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return null;
                }
            }

            // The IR21 count stays 0 unless the exclude checkbox is ticked.
            int iIr21Count = 0;
            CommonAdapter adtIR21 = new CommonAdapter();
            if (chkExclude21.Checked)
            {
                if (!adtIR21.GetIr21CountOnly(ref DbConn, false, item, ref iIr21Count))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return null;
                }
            }
            total.Ir21Count = iIr21Count.ToString();
            // btnGetTotalCount_Click reads this value on a later request.
            this.Session["total_count_dialog"] = total;

            // PDFs are generated only when the session's E_IRAS flag is "1" and chkEIrasV or
            // GenerateEBtn is true.
            if (EPayrollSession.E_IRAS.ToString() == "1")
            {
                if (chkEIrasV || GenerateEBtn)
                {
                    string strReportStatement = "The income and deductions printed on this statement are NOT REQUIRED to be reported in your tax form. It will be automatically included in your income Tax notice of Assessment. This statement is for your retention.";
                    string strSUMInstruction = "This Form will take about 10 minutes to complete. Please get ready the employee's personal particulars and details of his/her employment income. Kindly read the explanatory notes when completing this form.";

                    // Work is done on copies, so filtering here leaves the DbConn tables as they
                    // are.
                    DataTable dtEmployee = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"].Copy();
                    DataTable dtIncome = DbConn.dbDataSet.Tables["dt_IR8E_INCOME"].Copy();
                    DataTable dtdeduct = DbConn.dbDataSet.Tables["dt_Deduct"].Copy();
                    // One PDF is rendered per employee row. When an employee has no income or
                    // deduction row, the empty clone of that table is used.
                    for (int r = 0; r < dtEmployee.Rows.Count; r++)
                    {
                        // Each employee gets a fresh dataset with the three table names the
                        // template expects, holding only that employee's rows.
                        DataSet ds = new DataSet();
                        DataTable dtM = new DataTable();
                        dtM = dtEmployee.Clone();
                        // The Clone on the line above is replaced here when rows match. The filter quotes EMP_NO
                        // without escaping, so an EMP_NO that contains a quote breaks the filter.
                        DataRow[] drM = dtEmployee.Select("EMP_NO ='" + dtEmployee.Rows[r]["EMP_NO"] + "'");
                        if (drM.Length > 0)
                            dtM = drM.CopyToDataTable();
                        dtM.TableName = "dt_IR8E_MAIN";
                        ds.Tables.Add(dtM);

                        DataTable dtI = new DataTable();
                        dtI = dtIncome.Clone();
                        DataRow[] drI = dtIncome.Select("EMP_NO ='" + dtEmployee.Rows[r]["EMP_NO"] + "'");
                        if (drI.Length > 0)
                            dtI = drI.CopyToDataTable();
                        dtI.TableName = "dt_IR8E_INCOME";
                        ds.Tables.Add(dtI);

                        DataTable dtD = new DataTable();
                        dtD = dtdeduct.Clone();
                        DataRow[] drD = dtdeduct.Select("EMP_NO='" + dtEmployee.Rows[r]["EMP_NO"] + "'");
                        if (drD.Length > 0)
                            dtD = drD.CopyToDataTable();
                        dtD.TableName = "dt_Deduct";
                        ds.Tables.Add(dtD);

                        // A new workbook is opened for each employee, so each report starts from
                        // the untouched template.
                        XlsFile xls = new XlsFile(true);

                        using (FlexCelReport flexCelReport = new FlexCelReport())
                        {
                            xls.Open(System.Web.HttpContext.Current.Server.MapPath(fileName));
                            flexCelReport.AddTable(ds);
                            if (ds != null)
                            {
                                flexCelReport.AddTable(ds);
                                flexCelReport.SetValue("dt_IrasYear", item.iIrasYear.ToString());
                                flexCelReport.SetValue("dt_Year", item.sYear);
                                // sYear must parse as an Int16. For example, "10" gives
                                // dt_LastYear 9.
                                flexCelReport.SetValue("dt_LastYear", Convert.ToInt16(item.sYear) - 1);
                                // txtPrintDate must parse as a date under the current culture, or
                                // the conversion throws.
                                flexCelReport.SetValue("dt_Date", Convert.ToDateTime(this.txtPrintDate.Text).ToShortDateString());
                                flexCelReport.SetValue("dt_Fund", item.sFilterBy);
                                flexCelReport.SetValue("dt_FundValue", item.sFilterValue);
                                flexCelReport.SetValue("dt_Heading", item.sHeading);
                                flexCelReport.SetValue("bIsPrintEmpNo", (item.bIsPrintEmpNo ? "T" : "F"));
                                // The heading "IR8A" gets the form-A instructions and footers. Any
                                // other heading gets the statement text with blank footers and
                                // form type "E".
                                if (item.sHeading == "IR8A")
                                {
                                    flexCelReport.SetValue("dt_Title", strSUMInstruction);
                                    flexCelReport.SetValue("dt_FooterYear", "IR8A(1/" + item.iIrasYear + ")");
                                    flexCelReport.SetValue("dt_FooterMsg1", "There are penalties for failing to give a return or furnishing an incorrect or late return.");
                                    flexCelReport.SetValue("dt_FooterMsg2", "This is a computer generated document, no signature is required.");
                                    flexCelReport.SetValue("dt_Delete", "*Delete if not applicable");
                                    flexCelReport.SetValue("dt_FormType", "A");
                                    flexCelReport.SetValue("dt_IR8ATitle", "Fill in this form and give it to your employee/pensioner by 1 Mar " + item.iIrasYear + " for his submission together with his income Tax Return");
                                }
                                else
                                {
                                    flexCelReport.SetValue("dt_Title", strReportStatement);
                                    flexCelReport.SetValue("dt_FooterYear", "");
                                    flexCelReport.SetValue("dt_FooterMsg1", "");
                                    flexCelReport.SetValue("dt_FooterMsg2", "");
                                    flexCelReport.SetValue("dt_Delete", "");
                                    flexCelReport.SetValue("dt_FormType", "E");
                                    flexCelReport.SetValue("dt_IR8ATitle", "");
                                }
                                // Only dt_Param is checked for null. Both dt_Param and
                                // TempCompAddress must then have at least one row, because row 0
                                // of each is read directly.
                                if (DbConn.dbDataSet.Tables["dt_Param"] != null)
                                {
                                    flexCelReport.SetValue("dt_COMM_PERIOD1", DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["COMM_PERIOD1"].ToString());
                                    flexCelReport.SetValue("dt_COMM_PERIOD2", DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["COMM_PERIOD2"].ToString());
                                    flexCelReport.SetValue("dt_AUTHORISED_PERSON", DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["AUTHORISED_PERSON"].ToString());
                                    flexCelReport.SetValue("dt_DESIGNATION", DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["DESIGNATION"].ToString());
                                    flexCelReport.SetValue("dt_COMM_PAYMENT", DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["COMM_PAYMENT"].ToString().Trim());
                                    flexCelReport.SetValue("Name_Employer", item.sCompanyName);
                                    flexCelReport.SetValue("Address1", DbConn.dbDataSet.Tables["TempCompAddress"].Rows[0]["ADDRESS1"].ToString());
                                    flexCelReport.SetValue("Address2", DbConn.dbDataSet.Tables["TempCompAddress"].Rows[0]["ADDRESS2"].ToString());
                                    flexCelReport.SetValue("Address3", DbConn.dbDataSet.Tables["TempCompAddress"].Rows[0]["ADDRESS3"].ToString());
                                    // The postal code is wrapped in parentheses with spaces, so
                                    // "123" becomes " (123) ".
                                    flexCelReport.SetValue("PostalCode", " (" + DbConn.dbDataSet.Tables["TempCompAddress"].Rows[0]["POSTAL"].ToString() + ") ");
                                    flexCelReport.SetValue("Tel", DbConn.dbDataSet.Tables["TempCompAddress"].Rows[0]["TEL"].ToString());
                                }
                            }

                            // Run writes the merged values into the workbook in memory. The PDF
                            // export below reads from that workbook.
                            flexCelReport.Run(xls);
                            using (MemoryStream msReport = new MemoryStream())
                            {
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                    xls.ActiveSheet = 1; //must set, otherwise will randomly print
                                    pdf.Workbook = xls;
                                    pdf.PageSize = new TPaperDimensions(TPaperSize.A4);
                                    pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse(".9"));
                                    pdf.Workbook.PrintToFit = true;
                                    // PrintToFit with 0 vertical pages fits the width to the page
                                    // and leaves the number of pages down unconstrained.
                                    pdf.Workbook.PrintNumberOfVerticalPages = 0;
                                    pdf.BeginExport(msReport);
                                    pdf.ExportSheet();
                                    pdf.EndExport();

                                    // The stream is rewound and its bytes copied into a byte array
                                    // for the SQL text.
                                    msReport.Position = 0;
                                    Stream str = new MemoryStream(msReport.ToArray());
                                    Byte[] lnByte = new System.IO.BinaryReader(str).ReadBytes((int)str.Length);
                                    // BitConverter gives hyphenated hex, for example bytes
                                    // 0x25,0x50 give "25-50". Stripping the hyphens and adding
                                    // "0x" gives "0x2550", which goes unquoted into the INSERT as
                                    // a binary literal.
                                    string query = "0x" + System.BitConverter.ToString(lnByte).Replace("-", string.Empty);

                                    // Each single quote is doubled so the value can sit inside a
                                    // quoted SQL string. For example, A'B becomes A''B.
                                    string sEmpNo = dtEmployee.Rows[r]["EMP_NO"].ToString().Replace("'", "''");
                                    // The year is the first four characters of sPeriod, so sPeriod
                                    // must be at least four characters long.
                                    string sIrasYear = item.sPeriod.Substring(0, 4).Replace("'", "''");
                                    string sCompanyCode = Convert.ToString(item.sCompanyCode).Replace("'", "''");
                                    string sUserId = Convert.ToString(EPayrollSession.sUserId).Replace("'", "''");
                                    // Deleting before inserting keeps one stored report per
                                    // employee, year, TYPE '1' and company, so a rerun replaces
                                    // the earlier PDF. The result of the delete is not checked.
                                    DbConn.ExecuteNonQuery("DELETE FROM E_IRAS WHERE EMPNO='" + sEmpNo + "' AND YEAR ='" + sIrasYear + "' AND TYPE='1' AND COMPANY_CODE='" + sCompanyCode + "'", false);
                                    strQuery = "INSERT INTO E_IRAS(EMPNO, YEAR, TYPE, USERID, REPORT,COMPANY_CODE) VALUES('" + sEmpNo + "','" + sIrasYear + "','1','" + sUserId + "'," + query + ",'" + sCompanyCode + "')";
                                    if (!DbConn.ExecuteNonQuery(strQuery, false))
                                    {
                                        // This exception leaves the method without calling
                                        // CloseDB.
                                        throw new Exception("E-IRAS generate fail.");
                                    }

                                }
                            }
                        }
                    }
                }
            }

            // The connection is closed, but the filled tables stay in dbDataSet for the caller.
            CloseDB();
            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Shows the counts stored by LoadDataIR8A in the amendment, original and IR21 labels, then
        /// clears the session entry. A second click without a new load leaves the labels unchanged.
        /// </summary>
        protected void btnGetTotalCount_Click(object sender, EventArgs e)
        {
            if (this.Session["total_count_dialog"] != null)
            {
                TotalCount total = (TotalCount)this.Session["total_count_dialog"];
                // An empty count is shown as "0" and is also treated as 0 in the sum below.
                string iIR8AdjCount = total.TotalAdjustmentOriginal == string.Empty ? "0" : total.TotalAdjustmentOriginal;
                this.lblIR8AAmendment.Text = total.TotalAdjustment == string.Empty ? "0" : total.TotalAdjustment;
                // The original count includes the adjusted originals. For example, Total8A "120"
                // with TotalAdjustmentOriginal "5" shows 125, and with an empty adjustment count
                // it shows 120.
                this.lblIR8AoriginalCount.Text = total.Total8A == string.Empty ? "0" : (Convert.ToInt32(total.Total8A) + Convert.ToInt32(iIR8AdjCount)).ToString();
                this.lblIR21Count.Text = total.Ir21Count == string.Empty ? "0" : total.Ir21Count;
            }
            // The entry is cleared whether or not it was present, so each stored total is shown at
            // most once.
            this.Session["total_count_dialog"] = null;
        }

        /// <summary>
        /// Chooses the IR8S template by sort order: "EMP_NO" and "EMP_NAME" each have their own
        /// file.
        /// </summary>
        private string GetIR8SFileTemplate()
        {
            if (item.SORTBY == "EMP_NO")
                return "../../IrasIr21/IRAS_Template/FormIR8SReport_EMP_NO.xls";
            if (item.SORTBY == "EMP_NAME")
                return "../../IrasIr21/IRAS_Template/FormIR8SReport_EMP_NAME.xls";

            // Any other SORTBY value, including null, falls back to the employee-number template.
            return "../../IrasIr21/IRAS_Template/FormIR8SReport_EMP_NO.xls";
        }

        /// <summary>
        /// Fills the IR8S template from dataSet and returns the workbook. It returns null after
        /// showing a message when there are no CPF rows, when the template path is empty, or when
        /// any exception is thrown.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReportIR8S(DataSet dataSet)
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string sImplateName = GetIR8SFileTemplate();
                if (!string.IsNullOrEmpty(sImplateName))
                {
                    xls.Open(MapPath(sImplateName));

                    using (FlexCelReport flexCelReport = new FlexCelReport())
                    {


                        // The dataset must contain a dtCPF_CPF table. With no rows, the user is
                        // told and null is returned, and the using block still disposes the
                        // report.
                        if (dataSet.Tables["dtCPF_CPF"].Rows.Count < 1)
                        {
                            MsgBoxPayroll(Page, MessageIcon.Info, "No records in selected employees.");
                            return null;
                        }

                        flexCelReport.AddTable(dataSet);
                        flexCelReport.SetValue("dt_Year", item.iIrasYear);
                        // dt_pr_granted is three less than the IRAS year, so 10 gives 7.
                        flexCelReport.SetValue("dt_pr_granted", item.iIrasYear - 3);
                        flexCelReport.SetValue("dt_LoginYear", item.sYear.ToString());
                        flexCelReport.SetValue("dt_Date", Convert.ToDateTime(this.txtPrintDate.Text).ToShortDateString());
                        // Only row 0 of dt_Param is read, so a present dt_Param table must have at
                        // least one row.
                        if (dataSet.Tables["dt_Param"] != null)
                        {

                            flexCelReport.SetValue("dt_AUTHORISED_PERSON", dataSet.Tables["dt_Param"].Rows[0]["AUTHORISED_PERSON"].ToString().Trim());
                            flexCelReport.SetValue("dt_DESIGNATION", dataSet.Tables["dt_Param"].Rows[0]["DESIGNATION"].ToString().Trim());
                            flexCelReport.SetValue("Name_Employer", item.sCompanyName);
                            flexCelReport.SetValue("Tel", dataSet.Tables["dt_Param"].Rows[0]["TELNO"].ToString().Trim());

                        }
                        flexCelReport.SetValue("bIsPrintEmpNo", (item.bIsPrintEmpNo ? "T" : "F"));
                        flexCelReport.Run(xls);

                        // The report object is disposed on leaving the using block. The workbook
                        // it filled is a separate object and is returned to the caller.
                        return xls;
                    }
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // An out-of-memory failure is recognised by its message text, and the user is
                // asked to narrow the date range instead of seeing the raw error.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect(); // force garbage clean on the big data size.
                    MsgBoxPayroll(Page, MessageIcon.Warning, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
                    return null;
                }
            }
        }
    }
}
