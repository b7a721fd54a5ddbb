/*
 * Builds the supplementary IRAS outputs: the IR8A supplementary statement, Appendix 8B and the pay
 * history report. Each output picks an Excel template by item.SORTBY and fills it with FlexCel
 * from a DataSet loaded through the payroll adapters. The Load methods fill DbConn.dbDataSet,
 * which the caller then passes to the matching CreateReport method. When the session E_IRAS
 * setting is "1" and an E-IRAS flag is set, LoadDataApp8B and LoadDataPayHistory also render one
 * PDF per employee and store it in the E_IRAS table. LoadDataPayHistory leaves a TotalCount in
 * Session["total_count_dialog"], which btnGetTotalCount_Click reads once and then clears.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.eSolution.ePayroll.Adapters;
using FlexCel.Render;
using FlexCel.Pdf;
using System.IO;
using Lorrerex.DbUtil;
using System.Drawing;
using System.Web.UI.WebControls;
using CustomDropDown;
using System.Linq;
using System.Text;
using payhisAdapters = Lorrerex.eSolution.ePayroll.Adapters;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;


namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRASDialogFilter : IrasBasePage
    {
        private ExcelFile xls;
        /// <summary>
        /// If either this flag or chkEIrasV is true, and PayrollSession.E_IRAS is "1", the Appendix
        /// 8B and pay history loads also write per-employee PDFs to E_IRAS.
        /// </summary>
        private bool GenerateEBtn = false;
        private bool chkEIrasV = false;
        /// <summary>
        /// The selected values of ddlEmployeeFrom and ddlEmployeeTo bound the employee range for
        /// the pay history. The items of ddlEmployeeFrom also supply the full employee list.
        /// </summary>
        protected CustomDropDown.ePayrollDropDown ddlEmployeeFrom;
        protected CustomDropDown.ePayrollDropDown ddlEmployeeTo;
        /// <summary>
        /// These check boxes are turned into PayhisProfileItem options in LoadDataPayHistory,
        /// either as "1"/"0" strings or as plain bools.
        /// </summary>
        protected CheckBox chkBonusIn2010;
        protected CheckBox chkInlucdeCPFNextYear;
        protected CheckBox chkInlucdeCPFCurrentYear;
        protected CheckBox chkShowNRIC;
        protected CheckBox chkNonPayItem;
        protected CheckBox chkExclude21;
        /// <summary>
        /// The selected value is copied into item.sBatchIndicator just before the Appendix 8B data
        /// is loaded.
        /// </summary>
        protected DropDownList ddlBatchIndi;
        /// <summary>
        /// Each report passes this text through Convert.ToDateTime to fill dt_Date. Text that does
        /// not parse as a date throws a FormatException.
        /// </summary>
        protected TextBox txtPrintDate;
        /// <summary>
        /// These labels are filled only by btnGetTotalCount_Click, from the TotalCount that
        /// LoadDataPayHistory stores in session.
        /// </summary>
        protected Label lblIR8AoriginalCount;
        protected Label lblIR8AAdjustmentOriginal;
        protected Label lblIR8AAmendment;
        protected Label lblIR21Count;        
        protected Label lblPayHistoryEmployeeCount;
        protected Label lblZeroPayEmployeeCount;


        /// <summary>
        /// Copies each count in the session TotalCount into its label and shows an empty string as
        /// "0". For example, if ZeroPayHistoryCount is "", the label shows "0", while "3" is shown
        /// as it is.
        /// </summary>
        protected void btnGetTotalCount_Click(object sender, EventArgs e)
        {
            if (Session["total_count_dialog"] != null)
            {
                TotalCount totalCount = (TotalCount)Session["total_count_dialog"];
                this.lblIR8AAmendment.Text = totalCount.TotalAdjustment == string.Empty ? "0" : totalCount.TotalAdjustment;
                this.lblIR8AoriginalCount.Text = totalCount.Total8A == string.Empty ? "0" : totalCount.Total8A;
                this.lblIR21Count.Text = totalCount.Ir21Count == string.Empty ? "0" : totalCount.Ir21Count;
                this.lblZeroPayEmployeeCount.Text = totalCount.ZeroPayHistoryCount == string.Empty ? "0" : totalCount.ZeroPayHistoryCount;
                this.lblPayHistoryEmployeeCount.Text = totalCount.PayHistoryCount == string.Empty ? "0" : totalCount.PayHistoryCount;
                this.lblIR8AAdjustmentOriginal.Text = totalCount.TotalAdjustmentOriginal == string.Empty ? "0" : totalCount.TotalAdjustmentOriginal;
            }
            // The entry is cleared whether or not it was present, so a count is shown once per pay
            // history load and a second click finds nothing.
            Session["total_count_dialog"] = null;

        }
        /// <summary>
        /// Maps item.SORTBY to the IR8A supplementary template. "EMP_NAME" picks the name-sorted
        /// file, and every other value, including null, falls back to the EMP_NO file.
        /// </summary>
        private string GetSuppTemplateFile()
        {
            if (item.SORTBY == "EMP_NO")
            {
                return "../IrasTemplate/FormIR8ESUPPReport_EMP_NO.xls";
            }
            else if (item.SORTBY == "EMP_NAME")
            {
                return "../IrasTemplate/FormIR8ESUPPReport_EMP_NAME.xls";
            }


            return "../IrasTemplate/FormIR8ESUPPReport_EMP_NO.xls";
        }

        /// <summary>
        /// Opens the sort-specific template, registers every table of dataSet plus scalar values,
        /// and runs the report in memory. It returns null when dataSet is null. The dt_Param and
        /// TempCompAddress tables must each have a row 0, otherwise the indexing throws and the
        /// error is rethrown by the catch below.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReportSupplemetary(DataSet dataSet)
        {
            #region Disclaimer
            // TitleMessage becomes dt_Title for every heading except IR8A. IR8ATitle replaces it
            // when the heading is IR8A.
            string TitleMessage = "The income and deductions printed on this statement are NOT REQUIRED to be reported in your tax form. It will be automatically included in your income Tax notice of Assessment. " +
                "This statement is for your retention.";
            string IR8ATitle = "This Form will take about 10 minutes to complete. Please get ready the employee's personal particulars and details of his/her employment income. " +
                "Kindly read the explanatory notes when completing this form.";
            #endregion

            try
            {
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                string templateFile = GetSuppTemplateFile();

                if (!string.IsNullOrEmpty(templateFile))
                {
                    xls.Open(MapPath((templateFile)));

                    //create flexcelreport object
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        if (dataSet != null)
                        {

                            fr.AddTable(dataSet);
                            // dt_IrasYear is one less than item.iIrasYear here. CreateReportApp8B
                            // passes iIrasYear unchanged.
                            fr.SetValue("dt_IrasYear", (item.iIrasYear - 1).ToString());
                            fr.SetValue("dt_Year", item.sYear);
                            // sYear must parse as a 16-bit integer or Convert.ToInt16 throws. For
                            // example, "24" yields 23 for dt_LastYear.
                            fr.SetValue("dt_LastYear", 
					Convert.ToInt16(item.sYear) - 1);
                            fr.SetValue("dt_Date", Convert.ToDateTime(txtPrintDate.Text).ToShortDateString());
                            fr.SetValue("dt_Fund", item.sFilterBy);
                            fr.SetValue("dt_Heading", item.sHeading);
                            // The template receives the bool as the text flag "T" or "F", not as a
                            // bool.
                            fr.SetValue("bIsPrintEmpNo", (item.bIsPrintEmpNo == true ? "T" : "F"));
                            fr.SetValue("dt_Title", TitleMessage);

                            // The second SetValue for dt_Title replaces the value set just above.
                            // Non-IR8A headings set every footer field to "" so the template still
                            // finds a value for each name.
                            if (item.sHeading == "IR8A")
                            {
                                fr.SetValue("dt_Title", IR8ATitle);
                                fr.SetValue("dt_FooterYear", "IR8A(1/" + item.iIrasYear.ToString() + ")");
                                fr.SetValue("dt_FooterMsg1", "There are penalties for failing to give a return or furnishing an incorrect or late return.");
                                fr.SetValue("dt_FooterMsg2", "This is a computer generated document, no signature is required.");
                                fr.SetValue("dt_Delete", "*Delete if not applicable");
                                fr.SetValue("dt_IR8ATitle", "Fill in this form and give it to your employee/pensioner by 1 Mar " + item.iIrasYear.ToString() + " for his submission together with his income Tax Return");
                            }
                            else
                            {
                                fr.SetValue("dt_Title", TitleMessage);
                                fr.SetValue("dt_FooterYear", "");
                                fr.SetValue("dt_FooterMsg1", "");
                                fr.SetValue("dt_FooterMsg2", "");
                                fr.SetValue("dt_Delete", "");
                                fr.SetValue("dt_IR8ATitle", "");
                            }

                            //Company details
                            if (dataSet != null)
                            {
                                // Only row 0 of dt_Param is read, so any further rows are ignored
                                // for these scalar values.
                                fr.SetValue("dt_COMM_PERIOD1", dataSet.Tables["dt_Param"].Rows[0]["COMM_PERIOD1"].ToString());
                                fr.SetValue("dt_COMM_PERIOD2", dataSet.Tables["dt_Param"].Rows[0]["COMM_PERIOD2"].ToString());
                                fr.SetValue("dt_AUTHORISED_PERSON", dataSet.Tables["dt_Param"].Rows[0]["AUTHORISED_PERSON"].ToString());
                                fr.SetValue("dt_DESIGNATION", dataSet.Tables["dt_Param"].Rows[0]["DESIGNATION"].ToString());
                                // Only COMM_PAYMENT is trimmed. The other dt_Param values are
                                // passed as stored.
                                fr.SetValue("dt_COMM_PAYMENT", dataSet.Tables["dt_Param"].Rows[0]["COMM_PAYMENT"].ToString().Trim());

                                fr.SetValue("Name_Employer", item.sCompanyName);
                                fr.SetValue("Address1", dataSet.Tables["TempCompAddress"].Rows[0]["ADDRESS1"].ToString());
                                fr.SetValue("Address2", dataSet.Tables["TempCompAddress"].Rows[0]["ADDRESS2"].ToString());
                                fr.SetValue("Address3", dataSet.Tables["TempCompAddress"].Rows[0]["ADDRESS3"].ToString());
                                // The postal code is wrapped in spaces and parentheses. For
                                // example, "123" becomes " (123) ".
                                fr.SetValue("PostalCode", " (" + dataSet.Tables["TempCompAddress"].Rows[0]["POSTAL"].ToString() + ") ");
                                fr.SetValue("Tel", dataSet.Tables["TempCompAddress"].Rows[0]["TEL"].ToString());
                            }
                            //Run the report
                            fr.Run(xls);


                            return xls;

                        }
                        else
                            return null;

                    }
                }
                else
                {
                    this.MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Out-of-memory errors are recognised only by the exception message text. Those
                // trigger a collection and a user message with a null return, and every other
                // exception is rethrown to the caller.
                this.Log("CreateReportSupplementary method error.", ex);
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    throw ex;
                }
            }
        }
        #region IRAS8A-SUPP
        /// <summary>
        /// Asks the IRAS_REPORT adapter to load the IR8A supplementary parameters into
        /// DbConn.dbDataSet. On failure it closes the connection, shows the adapter's CustomMessage
        /// if it is non-empty (otherwise DbConn.ErrMsg), and returns null. On success it returns
        /// the connection's own dataset and leaves the connection open.
        /// </summary>
        private DataSet LoadDataSupplementary(string fileName, payhisAdapters.IRAS_REPORT adt)
        {
            bool success = false;

            success = adt.GetIR8ASUPPParameter(ref this.DbConn, true, this.item);

            if (!success)
            {
                this.CloseDB();
                if (adt.CustomMessage != string.Empty)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Info, adt.CustomMessage);
                    return null;
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Info, DbConn.ErrMsg);
                    return null;
                }

            }


            return DbConn.dbDataSet;
        }

        #endregion

        #region A8B
        /// <summary>
        /// Maps item.SORTBY to the Appendix 8B template in the same way as GetSuppTemplateFile,
        /// with EMP_NO as the fallback.
        /// </summary>
        private string GetApp8BFileTemplate()
        {
            if (item.SORTBY == "EMP_NO")
            {
                return "../IrasTemplate/APPENDIX8B_EMP_NO.xls";
            }
            else if (item.SORTBY == "EMP_NAME")
            {
                return "../IrasTemplate/APPENDIX8B_EMP_NAME.xls";
            }

            return "../IrasTemplate/APPENDIX8B_EMP_NO.xls";
        }





        /// <summary>
        /// Maps item.SORTBY to the IRAS checklist template, with EMP_NO as the fallback for any
        /// other value.
        /// </summary>
        private string GetIrasCheckList()
        {
            if (item.SORTBY == "EMP_NO")
            {
                return "../IrasTemplate/IrasCheckListEmpNo.xls";
            }
            else if (item.SORTBY == "EMP_NAME")
            {
                return "../IrasTemplate/IrasCheckListEmpName.xls";
            }

            return "../IrasTemplate/IrasCheckListEmpNo.xls";
        }


        /// <summary>
        /// Cleans and pads dt_AESOP, then fills the Appendix 8B template with a page footer and
        /// company details. Unlike the IR8A supplementary report, every exception here is caught:
        /// the user sees a message and the method returns null.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReportApp8B(DataSet dataSet)
        {
            try
            {
                if (dataSet != null)
                {
                    DataTable dt_Main = dataSet.Tables["dt_Main"];
                    if (dt_Main != null)
                    {
                        DataTable dt_AESOP = dataSet.Tables["dt_AESOP"];
                        if (dt_AESOP != null)
                        {
                            // A row is dropped only when all four amount columns count as empty
                            // under IsNullOrZero. For example, DBNull, "0", "0.00" or blank in
                            // each column removes the row, but a single 5 keeps it. ToList
                            // materialises the matches first so the rows are not removed while the
                            // query is still enumerating.
                            var rowsToRemove = dt_AESOP.AsEnumerable()
                            .Where(r => IsNullOrZero(r["GROSS_NQTE"]) &&
                                        IsNullOrZero(r["NUM_SHARE_ACQ"]) &&
                                        IsNullOrZero(r["MKT_VAL_ESO"]) &&
                                        IsNullOrZero(r["PRICE_SO"])).ToList();

                            foreach (var row in rowsToRemove)
                            {
                                dt_AESOP.Rows.Remove(row);
                            }
                            // The padding loop runs once for each distinct EMP_NO in dt_Main.
                            // Employees that appear only in dt_AESOP are not padded.
                            // DefaultView, not AsDataView(): Mono's DataSetExtensions throws
                            // PlatformNotSupportedException on AsDataView; the distinct table is the same.
                            DataTable distinctEmp = dt_Main.DefaultView.ToTable(true, "EMP_NO");
                            if (distinctEmp != null)
                            {
                                for (int i = 0; i < distinctEmp.Rows.Count; i++)
                                {
                                    // Employee numbers are compared after trimming, so "A1 " in
                                    // dt_AESOP counts toward "A1" in dt_Main.
                                    int count = dt_AESOP.AsEnumerable().Count(e => e["EMP_NO"].ToString().Trim() == distinctEmp.Rows[i]["EMP_NO"].ToString().Trim());
                                    // Blank rows carrying only EMP_NO are added until the employee
                                    // has 31 rows, because the loop runs while count is 30 or
                                    // less. For example, 5 existing rows get 26 added, and 31 or
                                    // more get none.
                                    while (count <= 30)
                                    {
                                        DataRow dr = dt_AESOP.NewRow();
                                        dr["EMP_NO"] = distinctEmp.Rows[i]["EMP_NO"];
                                        dt_AESOP.Rows.Add(dr);
                                        count++;
                                    }
                                }
                            }
                        }
                        // AcceptChanges commits the removals and added rows, so every row is left
                        // in the Unchanged state before the report reads the table.
                        dt_AESOP.AcceptChanges();
                    }
                }
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                string templateFile = GetApp8BFileTemplate();
                if (!string.IsNullOrEmpty(templateFile))
                {
                    xls.Open(MapPath((templateFile)));
                    // The footer uses Excel header and footer codes: &L starts the left section
                    // and &C the centre section. The left section shows "App8B (1/" followed by
                    // item.iIrasYear and ")".
                    xls.PageFooter = "&LApp8B (1/" + item.iIrasYear + ")&CThere are penalties for failing to give a return or furnishing an incorrect or late return.";
                    //create flexcelreport object
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        if (dataSet != null)
                        {
                            fr.AddTable(dataSet);

                            // If TempCompAddress is missing, none of these values are set, and
                            // only "year" below reaches the template. When it exists, it must have
                            // a row 0.
                            DataTable dt_companyDetails = dataSet.Tables["TempCompAddress"];
                            if (dt_companyDetails != null)
                            {
                                fr.SetValue("dt_AUTHORISED_NAME", dt_companyDetails.Rows[0]["AUTHORISED_PERSON"].ToString().Trim());
                                fr.SetValue("dt_DESIGNATION", dt_companyDetails.Rows[0]["DESIGNATION"].ToString().Trim());
                                fr.SetValue("dt_CONTACTNUMBER", dt_companyDetails.Rows[0]["TEL"].ToString().Trim());
                                fr.SetValue("dt_COMPANYNAME", dt_companyDetails.Rows[0]["COMPANYNAME"].ToString().Trim());
                                fr.SetValue("dt_REGISTRATIONNUMBER", dt_companyDetails.Rows[0]["REGISTRATIONNUMBER"].ToString().Trim());
                                // DBNull converts to an empty string, so a missing ERIS_DATE
                                // becomes "" rather than going through Convert.ToDateTime.
                                fr.SetValue("dt_ERIS_DATE", string.IsNullOrEmpty(dt_companyDetails.Rows[0]["ERIS_DATE"].ToString()) ? "" : Convert.ToDateTime(dt_companyDetails.Rows[0]["ERIS_DATE"]).ToShortDateString());
                                fr.SetValue("dt_Date", Convert.ToDateTime(txtPrintDate.Text).ToShortDateString());
                                fr.SetValue("form_name", item.FormName);
                                fr.SetValue("year", item.sYear);
                                fr.SetValue("RevisedCopy", item.RevisedCopy);
                                fr.SetValue("dt_IrasYear", item.iIrasYear.ToString());
                                fr.SetValue("bIsPrintEmpNo", (item.bIsPrintEmpNo == true ? "T" : "F"));
                            }
                        }
                        // "year" is set again outside the checks so the template receives it even
                        // when dataSet or the company table is absent.
                        fr.SetValue("year", item.sYear);
                        fr.Run(xls);
                        return xls;
                    }
                }
                else
                {
                    this.MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid file path for template!");
                    return null;

                }
            }
            catch (Exception ex)
            {
                // Out-of-memory errors are again detected by message text. Any other error shows
                // its message as information, and the method returns null instead of throwing.
                this.Log("CreateReportApp8B method error.", ex);
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Info, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Loads the Appendix 8B data through NewReportAdapter, checks it with GenerateCheckList
        /// and, when E-IRAS is on, stores one PDF per dt_Main row. The fileName argument is the
        /// template that the E-IRAS PDFs are rendered from. The method returns DbConn.dbDataSet on
        /// success and null on any failure.
        /// </summary>
        private DataSet LoadDataApp8B(string fileName, payhisAdapters.Iras.Report.NewReportAdapter adt)
        {
            bool success = false;

            this.DbConn.Timeout = 0;

            // The batch indicator has to be in item before the adapter call, because the adapter
            // receives item as its filter.
            item.sBatchIndicator = this.ddlBatchIndi.SelectedValue;

            success = adt.GetAppendix8B2026(ref this.DbConn, false, this.item);

            if (!success)
            {
                // When the adapter fails because of duplicate records, it is expected to leave a
                // dtStock_Duplicate_Record table describing them. If that table is present and has
                // rows, a text listing is produced instead of the generic error.
                var duplicate = DbConn.dbDataSet.Tables["dtStock_Duplicate_Record"];
                if (duplicate != null && duplicate.Rows.Count > 0)
                {
                    var sb = new StringBuilder();
                    sb.Append("Duplicate sub-record exists.\r\nPlease combine the same transaction in one record.");
                    sb.Append("\r\n--------------------------------------------------\r\n\r\n");
                    sb.Append("Employee Number      Section      RCB NO\r\n");
                    sb.Append("-----------------------------------------------\r\n");
                    for (var i = 0; i < duplicate.Rows.Count; i++)
                    {
                        // The section is the second segment of TYPE split on '_'. For example,
                        // "X_Y" yields "Y".
                        sb.Append(duplicate.Rows[i]["EMP_NO"].ToString().Trim() + "                  " + duplicate.Rows[i]["TYPE"].ToString().Trim().Split('_')[1] + "         " + duplicate.Rows[i]["RCB_NO"]?.ToString());
                        sb.Append("\r\n");
                    }
                    GenerateTextFile(sb, "Appendix8B_Duplicate.txt");
                    MsgBoxPayroll(this.Page, MessageIcon.Info, "Duplicate sub-record exists. Please check records file.");
                    // The dataset is cleared so its tables are not reused after the duplicate
                    // failure.
                    DbConn.dbDataSet = null;
                    return null;
                }

                this.MsgBoxPayroll(this.Page, MessageIcon.Info, DbConn.ErrMsg);
                this.CloseDB();
                return null;
            }
            else
            {
                var dt_Main = DbConn.dbDataSet.Tables["dt_Main"];
                CheckListAppendix8B = string.Empty;
                // GenerateCheckList fills CheckListAppendix8B by reference. A non-empty return
                // string aborts the load with null.
                var genCheckList = adt.GenerateCheckList(this.item, dt_Main, "A8B", ref CheckListAppendix8B, this.DbConn);
                if (genCheckList != string.Empty)
                {
                    return null;
                }

                // Any non-empty checklist text is replaced by the label "Appendix 8B".
                if (CheckListAppendix8B != string.Empty) CheckListAppendix8B = "Appendix 8B";
                if ((PayrollSession.E_IRAS.ToString() == "1"))
                {
                    if ((chkEIrasV || GenerateEBtn))
                    {
                        // The per-employee slicing works on copies, so dt_Main and dt_AESOP in the
                        // returned dataset are left untouched.
                        DataTable sourceDataSet = DbConn.dbDataSet.Tables["dt_Main"].Copy();
                        DataTable dt_Employment = DbConn.dbDataSet.Tables["dt_AESOP"].Copy();
                        // The loop runs once per dt_Main row, not per distinct employee. An
                        // employee with two rows is rendered and stored twice, and the second
                        // insert replaces the first through the delete.
                        for (int j = 0; j < sourceDataSet.Rows.Count; j++)
                        {
                            DataSet tDs = new DataSet();
                            DataTable duplicateTable = new DataTable();
                            duplicateTable = sourceDataSet.Clone();
                            var dr = sourceDataSet.Select("EMP_NO ='" + sourceDataSet.Rows[j]["EMP_NO"]?.ToString() + "'");
                            duplicateTable = dr.CopyToDataTable();
                            duplicateTable.TableName = ("dt_Main");
                            tDs.Tables.Add(duplicateTable);

                            DataTable duplicateTable2 = new DataTable();
                            var dr2 = dt_Employment.Select("EMP_NO='" + sourceDataSet.Rows[j]["EMP_NO"]?.ToString() + "'");
                            // CopyToDataTable throws on an empty row set. An employee with no
                            // dt_AESOP rows therefore gets an empty clone with the same columns.
                            duplicateTable2 = dr2.Length > 0 ? dr2.CopyToDataTable() : dt_Employment.Clone();
                            duplicateTable2.TableName = ("dt_AESOP");
                            tDs.Tables.Add(duplicateTable2);

                            //generate and save E-IRAS
                            FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                            using (FlexCelReport fr = new FlexCelReport())
                            {
                                xls.Open(System.Web.HttpContext.Current.Server.MapPath(fileName));
                                fr.AddTable(tDs);
                                if (tDs != null)
                                {
                                    fr.SetValue("dt_AUTHORISED_NAME", DbConn.dbDataSet.Tables["TempCompAddress"].Rows[0]["AUTHORISED_PERSON"].ToString().Trim());
                                    fr.SetValue("dt_DESIGNATION", DbConn.dbDataSet.Tables["TempCompAddress"].Rows[0]["DESIGNATION"].ToString().Trim());
                                    fr.SetValue("dt_CONTACTNUMBER", DbConn.dbDataSet.Tables["TempCompAddress"].Rows[0]["Tel"].ToString().Trim());
                                    fr.SetValue("dt_COMPANYNAME", DbConn.dbDataSet.Tables["TempCompAddress"].Rows[0]["COMPANYNAME"].ToString().Trim());
                                    fr.SetValue("dt_REGISTRATIONNUMBER", DbConn.dbDataSet.Tables["TempCompAddress"].Rows[0]["REGISTRATIONNUMBER"].ToString().Trim());
                                    fr.SetValue("dt_ERIS_DATE", string.IsNullOrEmpty(DbConn.dbDataSet.Tables["TempCompAddress"].Rows[0]["ERIS_DATE"].ToString()) ? "" : Convert.ToDateTime(DbConn.dbDataSet.Tables["TempCompAddress"].Rows[0]["ERIS_DATE"]).ToShortDateString());
                                    fr.SetValue("dt_Date", Convert.ToDateTime(txtPrintDate.Text).ToShortDateString());
                                    fr.SetValue("form_name", this.item.FormName);
                                    fr.SetValue("year", item.sYear);
                                    fr.SetValue("RevisedCopy", item.RevisedCopy);
                                    fr.SetValue("dt_IrasYear", item.iIrasYear.ToString());
                                    fr.SetValue("bIsPrintEmpNo", (item.bIsPrintEmpNo == true ? "T" : "F"));
                                }
                                fr.Run(xls);

                                using (MemoryStream fileByte = new MemoryStream())
                                {
                                    using (FlexCelPdfExport pdfEx = new FlexCelPdfExport())
                                    {
                                        // Each PDF is A4 landscape with standard fonts replaced.
                                        // Rows are autofitted and the sheet is printed to fit,
                                        // with 0 vertical pages leaving the page height
                                        // unconstrained.
                                        pdfEx.FontMapping = TFontMapping.ReplaceStandardFonts;

                                        xls.ActiveSheet = 1;
                                        pdfEx.Workbook = xls;
                                        pdfEx.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                                        pdfEx.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse("1.0"));
                                        pdfEx.Workbook.PrintToFit = true;
                                        pdfEx.Workbook.PrintNumberOfVerticalPages = 0;
                                        pdfEx.BeginExport(fileByte);

                                        pdfEx.ExportSheet();
                                        pdfEx.EndExport();
                                        // The PDF bytes become a hexadecimal literal that is
                                        // embedded directly in the INSERT. BitConverter gives
                                        // "25-50" for bytes 0x25 and 0x50, and removing the dashes
                                        // and adding the prefix gives 0x2550.
                                        fileByte.Position = 0;
                                        Stream outputStream = new MemoryStream(fileByte.ToArray());

                                        BinaryReader pdfFile = new BinaryReader(outputStream);
                                        byte[] FileData = pdfFile.ReadBytes((int)outputStream.Length);
                                        string PayHistoryHexString = "0x" + BitConverter.ToString(FileData).Replace("-", string.Empty);
                                        // The year is the first four characters of item.sPeriod,
                                        // so a shorter period throws. Each row is deleted and then
                                        // re-inserted, which keeps one row per employee, year,
                                        // company and TYPE. This method writes TYPE '5', and the
                                        // pay history load writes TYPE '4'.
                                        success = DbConn.ExecuteNonQuery("DELETE FROM E_IRAS WHERE EMPNO='" + EscapeSqlValue(sourceDataSet.Rows[j]["EMP_NO"]) + "' AND YEAR ='" + EscapeSqlValue(item.sPeriod.Substring(0, 4)) + "' AND TYPE='5' AND COMPANY_CODE='" + EscapeSqlValue(this.item.sCompanyCode) + "'", false);
                                        string insQuery = "INSERT INTO E_IRAS(EMPNO, YEAR, TYPE, USERID, REPORT,COMPANY_CODE) VALUES('" + EscapeSqlValue(sourceDataSet.Rows[j]["EMP_NO"]) + "','" + EscapeSqlValue(item.sPeriod.Substring(0, 4)) + "','5','" + EscapeSqlValue(PayrollSession.sUserId) + "'," + PayHistoryHexString + ",'" + EscapeSqlValue(this.item.sCompanyCode) + "')";
                                        success = DbConn.ExecuteNonQuery(insQuery, false);

                                        // Only the result of the insert is checked. The exception
                                        // is not caught here, so it leaves the method, and rows
                                        // already stored for earlier employees stay in place.
                                        if (!success)
                                        {
                                            throw new Exception("E-IRAS generate fail.");


                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The connection is closed here only when the E_IRAS setting is "1". Otherwise
                    // it stays open when the dataset is returned.
                    this.CloseDB();
                }

                return DbConn.dbDataSet;
            }
        }
        #endregion

        #region 13FFF

        /// <summary>
        /// Loads a full year of pay history for the selected employees and records the count of
        /// distinct employees and of zero-pay employees in session. When E-IRAS applies, it stores
        /// one pay history PDF per employee as TYPE '4'. It returns the loaded dataset, or null
        /// when the zero-count query fails.
        /// </summary>
        private DataSet LoadDataPayHistory()
        {
            payhisAdapters.PayhisProfileItem oItem = new payhisAdapters.PayhisProfileItem();

            oItem = new payhisAdapters.PayhisProfileItem();
            // The period covers months 01 through 12 of the login year, formed by appending "01"
            // and "12" to LoginSession.Year.
            oItem.PeriodFrom = Lorrerex.WebUtil.LoginSession.Year + "01";
            oItem.PeriodTo = Lorrerex.WebUtil.LoginSession.Year + "12";
            oItem.Company = this.item.sCompanyCode;
            oItem.EmpNoFrom = this.ddlEmployeeFrom.SelectedValue;
            oItem.EmpNoTo = this.ddlEmployeeTo.SelectedValue;
            oItem.Cycle = "E','M','S','B','1','2','3','4','5";
            oItem.Printby = "E";
            oItem.ExportFlag = "1";
            oItem.ExcludeIR21 = (chkExclude21.Checked ? "1" : "0");
            oItem.ShowNRIC = (chkShowNRIC.Checked ? "1" : "0");
            oItem.ExcludeNonPayItem = (chkNonPayItem.Checked ? "1" : "0");
            oItem.IncludeNextYearBONUSP = chkBonusIn2010.Checked;
            oItem.Module = "IRAS";
            oItem.IncludeNextYearBONUSPCPFEE = chkInlucdeCPFNextYear.Checked;
            oItem.IncludeCurrentYearBONUSPCPFEE = chkInlucdeCPFCurrentYear.Checked;

            payhisAdapters.TotalCount count = new payhisAdapters.TotalCount();
            //Check pPARA_LV exist
            Dictionary<string, string> options = new Dictionary<string, string>();
            // The PPARA_LV entry is checked before loading, and the result is carried into the
            // load as IsPPARA_LV.
            options.Add("PPARA_LV", "PPARA_LV");
            string strErrMsg = string.Empty;
            OpenDB();
            bool result = payhisAdapters.ReportEngine.AreTableAndDataExists(options, ref strErrMsg, ref DbConn);
            oItem.IsPPARA_LV = result;


            // The full employee list comes from ddlEmployeeFrom's items. It is used together with
            // the From and To values to build the employee range.
            oItem.EmployeeList = (from ListItem item in this.ddlEmployeeFrom.Items select item).ToList();
            OpenDB();
            DbConn.Timeout = 0;
            var dataset = LoadPayHistory(oItem);
            int zeroCount = 0;
            bool success = false;
            payhisAdapters.CommonAdapter adapt = new payhisAdapters.CommonAdapter();
            // PayHistoryCount is the number of distinct EMP_NO values in PAYTABLE2. For example,
            // rows for A, A and B give "2". A null or empty result leaves it unset.
            if (dataset != null && dataset.Tables["PAYTABLE2"].Rows.Count > 0)
                count.PayHistoryCount = dataset.Tables["PAYTABLE2"].AsEnumerable().Select(s => (s.Field<string>("EMP_NO")).ToString()).Distinct().Count().ToString();


            // The range string built from the list and the trimmed bounds is stored in
            // item.sEmployeeList, because the zero-pay count query reads it from item.
            string empNoRange = payhisAdapters.ReportEngine.GetEmployeeListQueryString(oItem.EmployeeList, oItem.EmpNoFrom.Trim(), oItem.EmpNoTo.Trim());

            this.item.sEmployeeList = empNoRange;

            success = adapt.GetPayHistoryZeroEmployeeCount(ref this.DbConn, false, this.item, ref zeroCount);


            if (!success)
            {
                this.MsgBoxPayroll(this.Page, MessageIcon.Info, DbConn.ErrMsg);
                this.CloseDB();
                return null;
            }
            else
            {
                count.ZeroPayHistoryCount = zeroCount.ToString();
                // The TotalCount is stored only when the zero-pay count succeeds, so
                // btnGetTotalCount_Click finds nothing after a failure.
                Session["total_count_dialog"] = count;
                if ((PayrollSession.E_IRAS.ToString() == "1"))
                {
                    if ((chkEIrasV || GenerateEBtn) && dataset != null)
                    {
                        //Generate E-IRAS13FFF
                        // DefaultView, not AsDataView(), which Mono does not support (as for App8B above).
                        DataTable distinctEmpNo = dataset.Tables["EMPTABLE"].DefaultView.ToTable(true, "EMP_NO");

                        if (distinctEmpNo != null && distinctEmpNo.Rows.Count > 0)
                        {
                            // For each distinct employee, a dataset is built with EMPTABLE,
                            // PAYTABLE and PAYTABLE2 filtered to that EMP_NO. STATUTORY is copied
                            // in full, not filtered.
                            foreach (DataRow row in distinctEmpNo.Rows)
                            {
                                DataSet tDs = new DataSet();
                                DataTable duplicateTable = dataset.Tables["EMPTABLE"].Clone();
                                // ImportRow copies each selected row into the cloned schema
                                // without changing the source table.
                                Array.ForEach(dataset.Tables["EMPTABLE"].Select("EMP_NO = '" + row["EMP_NO"]?.ToString() + "'"), deleteRecord => duplicateTable.ImportRow(deleteRecord));
                                duplicateTable.TableName = ("EMPTABLE");
                                tDs.Tables.Add(duplicateTable);
                                DataTable duplicateTable1 = new DataTable();
                                duplicateTable1 = dataset.Tables["PAYTABLE"].Clone();
                                Array.ForEach(dataset.Tables["PAYTABLE"].Select("EMP_NO = '" + row["EMP_NO"]?.ToString() + "'"), deleteRecord => duplicateTable1.ImportRow(deleteRecord));
                                duplicateTable1.TableName = ("PAYTABLE");
                                tDs.Tables.Add(duplicateTable1);

                                DataTable duplicateTable2 = new DataTable();
                                duplicateTable2 = dataset.Tables["PAYTABLE2"].Clone();
                                Array.ForEach(dataset.Tables["PAYTABLE2"].Select("EMP_NO = '" + row["EMP_NO"]?.ToString() + "'"), deleteRecord => duplicateTable2.ImportRow(deleteRecord));
                                duplicateTable2.TableName = ("PAYTABLE2");
                                tDs.Tables.Add(duplicateTable2);
                                DataTable duplicateTable3 = new DataTable();
                                duplicateTable3 = dataset.Tables["STATUTORY"].Select().CopyToDataTable();
                                duplicateTable3.TableName = ("STATUTORY");
                                tDs.Tables.Add(duplicateTable3);
                                ExcelFile xls = null;
                                // When CreatePayHistory returns null, nothing is stored for that
                                // employee and the loop moves on.
                                xls = this.CreatePayHistory(tDs);
                                if (xls != null)
                                {
                                    using (MemoryStream fileByte = new MemoryStream())
                                    {
                                        using (FlexCelPdfExport pdfEx = new FlexCelPdfExport())
                                        {
                                            TPaperSize papersize = TPaperSize.A4_Rotated;
                                            pdfEx.PageSize = new TPaperDimensions(papersize);
                                            pdfEx.FontMapping = TFontMapping.ReplaceStandardFonts;

                                            xls.ActiveSheet = 1;
                                            pdfEx.Workbook = xls;
                                            pdfEx.BeginExport(fileByte);

                                            pdfEx.ExportSheet();
                                            pdfEx.EndExport();
                                            fileByte.Position = 0;
                                            byte[] empReport = fileByte.ToArray();
                                            Stream outputStream = new MemoryStream(fileByte.ToArray());
                                            BinaryReader pdfFile = new BinaryReader(outputStream);
                                            byte[] FileData = pdfFile.ReadBytes((int)outputStream.Length);
                                            // The hexadecimal literal is built exactly as in
                                            // LoadDataApp8B: for example, bytes 0x25 0x50 become
                                            // 0x2550.
                                            string PayHistoryHexString = "0x" + BitConverter.ToString(FileData).Replace("-", string.Empty);
                                            // The connection is opened before and closed after
                                            // each employee's delete and insert.
                                            OpenDB();
                                            DbConn.Timeout = 0;
                                            // The year comes from LoginSession.Year, not from
                                            // item.sPeriod. The loop continues to the next
                                            // employee whatever executed holds.
                                            bool executed = DbConn.ExecuteNonQuery("DELETE FROM E_IRAS WHERE EMPNO='" + EscapeSqlValue(row["EMP_NO"]) + "' AND YEAR ='" + EscapeSqlValue(Lorrerex.WebUtil.LoginSession.Year) + "' AND TYPE='4' AND COMPANY_CODE='" + EscapeSqlValue(item.sCompanyCode) + "'", false);
                                            string insQuery = "INSERT INTO E_IRAS(EMPNO, YEAR, TYPE, USERID, REPORT,COMPANY_CODE) VALUES('" + EscapeSqlValue(row["EMP_NO"]) + "','" + EscapeSqlValue(Lorrerex.WebUtil.LoginSession.Year) + "','4','" + EscapeSqlValue(PayrollSession.sUserId) + "'," + PayHistoryHexString + ",'" + EscapeSqlValue(item.sCompanyCode) + "')";
                                            executed = DbConn.ExecuteNonQuery(insQuery, false);
                                            CloseDB();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                return dataset;
            }

        }

        #endregion
        /// <summary>
        /// Treats null, DBNull, any text that parses as a decimal equal to zero, and blank text as
        /// empty. For example, "0.00" gives true, "5" gives false and "abc" gives false. Parsing
        /// follows the current culture.
        /// </summary>
        private bool IsNullOrZero(object value)
        {
            if (value == null || value == DBNull.Value)
                return true;

            decimal number;
            if (decimal.TryParse(value.ToString(), out number))
                return number == 0;

            // fallback: check if it's empty string
            return string.IsNullOrWhiteSpace(value.ToString());
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal. For example,
        /// a'b becomes a''b. Null yields an empty string, and DBNull does too because its ToString
        /// is empty.
        /// </summary>
        private static string EscapeSqlValue(object value)
        {
            if (value == null)
                return string.Empty;

            return value.ToString().Replace("'", "''");
        }
    }
}
