/*
 * Builds the data behind an allowance-only IR8A line D report and can also render each employee's
 * share to PDF and store it in the E_IRAS table. A second method fills an AES template workbook
 * from a dataset. GetIr8ALine_D_AllownaceOnly has the adapter load "dtIr8ALineD" into
 * DbConn.dbDataSet and, for batch indicator "Z", adds adjustment amounts into it. It then splits
 * the rows by IS_TAX into three tables, pads them so each employee appears in all three, and adds
 * them to the same dataset. Both methods read the page's shared item object, and the first also
 * reads and changes the shared DbConn and session.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Iras;
using ObjectLayer;
using System.IO;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Pdf;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRASDialogFilter : IrasBasePage
    {
        #region Method


        /// <summary>
        /// Returns DbConn.dbDataSet holding "dtIr8ALineD" plus the three IS_TAX tables, or null
        /// after showing the error and closing the connection when an adapter call fails. fileName
        /// is a template path resolved with Server.MapPath and is opened only during E-IRAS
        /// generation. item.sBatchIndicator is changed on the "Z" path and is not restored to its
        /// incoming value.
        /// </summary>
        private DataSet GetIr8ALine_D_AllownaceOnly(string fileName, IRAS_REPORT adt)
        {
            bool Succeed = false;

            DbConn.Timeout = 0;
            string sErrMsg = string.Empty;
            // The adapter fills tc with totals; Ir21Count is set below and the whole object is
            // then stored in session.
            TotalCount tc = new TotalCount();

            // For "Z", adjustment records are read under indicators "J" and "A", and the main data
            // under "O". The adjustment amounts are then added into the main rows.
            if (ddlBatchIndi.SelectedValue == "Z")
            {
                DataTable dtAdj = new DataTable();
                DataTable dtAdjustment = new DataTable();
                DataTable dtAdditional = new DataTable();
                DataTable dtAdditionalS = new DataTable();

                item.sBatchIndicator = "J";
                dtAdjustment = adt.GetAdjustmentRecordOnly(DbConn, true, item);
                item.sBatchIndicator = "A";
                dtAdj = adt.GetAdjustmentRecordOnly(DbConn, true, item);
                // Neither table has a primary key here, so Merge appends rows. Two adjustment rows
                // for the same EMP_NO stay separate and are each added in the loop below.
                dtAdj.Merge(dtAdjustment);

                dtAdditional = adt.GetAdditionalRecordAmendment(DbConn, item, "A");
                dtAdditionalS = adt.GetAdditionalRecordAmendment(DbConn, item, "S");
                dtAdditional.Merge(dtAdditionalS);

                item.sBatchIndicator = "O";
                // On success the adapter leaves its result in DbConn.dbDataSet as "dtIr8ALineD",
                // which the next lines read.
                Succeed = adt.GetIr8ALine_D_AllownaceOnly(ref DbConn, true, item, ref tc);
                if (!Succeed)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return null;
                }

                DataTable dtLineD = DbConn.dbDataSet.Tables["dtIr8ALineD"];
                // Each adjustment row adds its TRANSAMT, ENTERAMT and OTHERAMT only to the first
                // line D row whose trimmed EMP_NO matches. Adjustments for employees with no line
                // D row are dropped. Example: a line D TRANSAMT of 100 with adjustment rows of 20
                // and -5 ends at 115.
                for (int i = 0; i < dtAdj.Rows.Count; i++)
                {
                    DataRow[] foundRows = dtLineD.AsEnumerable().ToList()
                        .Where(m => m["EMP_NO"].ToString().Trim() == dtAdj.Rows[i]["EMP_NO"].ToString().Trim())
                        .ToArray();
                    if (foundRows.Length != 0)
                    {
                        foundRows[0]["TRANSAMT"] = Convert.ToDouble(foundRows[0]["TRANSAMT"]) + Convert.ToDouble(dtAdj.Rows[i]["TRANSAMT"]);
                        foundRows[0]["ENTERAMT"] = Convert.ToDouble(foundRows[0]["ENTERAMT"]) + Convert.ToDouble(dtAdj.Rows[i]["ENTERAMT"]);
                        foundRows[0]["OTHERAMT"] = Convert.ToDouble(foundRows[0]["OTHERAMT"]) + Convert.ToDouble(dtAdj.Rows[i]["OTHERAMT"]);
                    }
                }

                // Leaves the indicator at "A" for the calls that follow, including
                // GetIr21CountOnly.
                item.sBatchIndicator = "A";
            }
            else
            {
                Succeed = adt.GetIr8ALine_D_AllownaceOnly(ref DbConn, true, item, ref tc);
                if (!Succeed)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return null;
                }
            }

            int irasCount = 0;
            CommonAdapter cda = new CommonAdapter();
            string sql = string.Empty;

            // When the box is unchecked, irasCount stays 0, so tc.Ir21Count becomes "0".
            if (chkExclude21.Checked == true)
            {
                Succeed = cda.GetIr21CountOnly(ref DbConn, false, item, ref irasCount);
                if (!Succeed)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return null;
                }
            }

            tc.Ir21Count = irasCount.ToString();
            sql = string.Empty;

            Session["total_count_dialog"] = tc;

            DataTable dt = DbConn.dbDataSet.Tables["dtIr8ALineD"];
            // Clone copies the schema without rows. FLAG is added so rows that came from the query
            // can be marked "1" in the loop below.
            DataTable dt61_type = dt.Clone();
            DataTable dt62_type = dt.Clone();
            DataTable dt63_type = dt.Clone();

            dt61_type.TableName = "dtIr8ALineD_61";
            dt62_type.TableName = "dtIr8ALineD_62";
            dt63_type.TableName = "dtIr8ALineD_63";

            dt61_type.Columns.Add(new DataColumn("FLAG", typeof(string)));
            dt62_type.Columns.Add(new DataColumn("FLAG", typeof(string)));
            dt63_type.Columns.Add(new DataColumn("FLAG", typeof(string)));

            // Only 61 and 62 are tested, so every other IS_TAX value, not just 63, lands in
            // dt63_type.
            foreach (DataRow dr in dt.Rows)
            {
                if (Convert.ToInt32(dr["IS_TAX"]) == 61)
                    dt61_type.ImportRow(dr);
                else if (Convert.ToInt32(dr["IS_TAX"]) == 62)
                    dt62_type.ImportRow(dr);
                else
                    dt63_type.ImportRow(dr);
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                // Each combination of EMP_NO, IS_TAX and EMP_NAME from the loaded rows drives one
                // pass. Each pass gives the employee a row in every type table.
                DataTable dtDistinct = cda.DistinctColumns(dt, new List<string>() { "EMP_NO", "IS_TAX", "EMP_NAME" });

                foreach (DataRow row in dtDistinct.Rows)
                {

                    DataRow[] foundRows2;
                    // If a type table has no row for the employee, it gets one built by
                    // DummyInsert; otherwise all matching rows are flagged "1". Example: an
                    // employee with only a 62 row gets dummy 61 and 63 rows, and the 62 row is
                    // flagged.
                    foundRows2 = dt61_type.Select("EMP_NO='" + row["EMP_NO"].ToString() + "' AND IS_TAX = '61'");
                    if (foundRows2 == null || foundRows2.Length == 0)
                        dt61_type.Rows.Add(DummyInsert(dt61_type, row["EMP_NO"].ToString(), row["EMP_NAME"].ToString(), "61"));
                    else
                    {
                        foreach (DataRow row2 in foundRows2)
                        {
                            row2["FLAG"] = "1";
                        }
                    }

                    foundRows2 = dt62_type.Select("EMP_NO='" + row["EMP_NO"].ToString() + "' AND IS_TAX = '62'");
                    if (foundRows2 == null || foundRows2.Length == 0)
                        dt62_type.Rows.Add(DummyInsert(dt62_type, row["EMP_NO"].ToString(), row["EMP_NAME"].ToString(), "62"));
                    else
                    {
                        foreach (DataRow row2 in foundRows2)
                        {
                            row2["FLAG"] = "1";
                        }
                    }

                    // The filter requires IS_TAX '63'. An employee whose dt63_type rows carry some
                    // other code therefore also gets a dummy 63 row, and those rows stay
                    // unflagged.
                    foundRows2 = dt63_type.Select("EMP_NO='" + row["EMP_NO"].ToString() + "' AND IS_TAX = '63'");
                    if (foundRows2 == null || foundRows2.Length == 0)
                        dt63_type.Rows.Add(DummyInsert(dt63_type, row["EMP_NO"].ToString(), row["EMP_NAME"].ToString(), "63"));
                    else
                    {
                        foreach (DataRow row2 in foundRows2)
                        {
                            row2["FLAG"] = "1";
                        }
                    }
                }
            }


            // Runs only after the loop, once every employee's query rows have been flagged.
            InvalidRemove(dt61_type, "FLAG");
            InvalidRemove(dt62_type, "FLAG");
            InvalidRemove(dt63_type, "FLAG");

            // The new tables have names distinct from "dtIr8ALineD"; a DataSet refuses two tables
            // with the same name. Adding them here means callers receive them in the returned
            // dataset.
            DbConn.dbDataSet.Tables.Add(dt61_type);
            DbConn.dbDataSet.Tables.Add(dt62_type);
            DbConn.dbDataSet.Tables.Add(dt63_type);

            //生成7A表格
            if (PayrollSession.E_IRAS.ToString() == "1")
            {
                dt = new DataTable();
                DataTable dt61_7aE = new DataTable();
                DataTable dt62_7aE = new DataTable();
                DataTable dt63_7aE = new DataTable();

                if (chkEIrasV == true || GenerateEBtn == true)
                {
                    // A copy is taken so the per-employee loop works on a snapshot of the line D
                    // rows.
                    dt = DbConn.dbDataSet.Tables["dtIr8ALineD"].Copy();
                    //Generate E_IRAS file
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Runs once per row of dt, not once per employee. Each pass deletes before
                        // inserting, so an employee with several rows ends with one stored report
                        // built on the last pass.
                        DataSet ds = new DataSet();
                        //dtIr8A 0
                        DataTable dtIr8A = new DataTable();
                        dtIr8A = dt.Clone();
                        DataRow[] foundRows;
                        foundRows = dt.Select("EMP_NO ='" + dt.Rows[i]["EMP_NO"]?.ToString() + "'");
                        // CopyToDataTable throws when given no rows. This select always matches at
                        // least the current row.
                        dtIr8A = foundRows.CopyToDataTable();
                        dtIr8A.TableName = "dtIr8ALineD";
                        ds.Tables.Add(dtIr8A);

                        //Dt Ir8A 1
                        DataTable dt61 = new DataTable();
                        dt61 = dt61_type.Clone();
                        foundRows = dt61_type.Select("EMP_NO ='" + dt.Rows[i]["EMP_NO"]?.ToString() + "'");
                        dt61 = foundRows.CopyToDataTable();
                        dt61.TableName = "dtIr8ALineD_61";
                        ds.Tables.Add(dt61);

                        //Dt Ir8A 2
                        DataTable dt62 = new DataTable();
                        dt62 = dt62_type.Clone();
                        foundRows = dt62_type.Select("EMP_NO ='" + dt.Rows[i]["EMP_NO"]?.ToString() + "'");
                        dt62 = foundRows.CopyToDataTable();
                        dt62.TableName = "dtIr8ALineD_62";
                        ds.Tables.Add(dt62);

                        //Dt Ir8A 3
                        DataTable dt63 = new DataTable();
                        dt63 = dt63_type.Clone();
                        foundRows = dt63_type.Select("EMP_NO ='" + dt.Rows[i]["EMP_NO"]?.ToString() + "'");
                        dt63 = foundRows.CopyToDataTable();
                        dt63.TableName = "dtIr8ALineD_63";
                        ds.Tables.Add(dt63);

                        //Workbook report
                        XlsFile xls = new XlsFile(true);
                        using (FlexCelReport report = new FlexCelReport())
                        {
                            xls.Open(HttpContext.Current.Server.MapPath(fileName));
                            report.AddTable(ds);
                            // Only when item.sPARAM is "AR" is the report run and stored.
                            // Otherwise the template is opened and nothing is saved.
                            if (item.sPARAM == "AR")
                            {
                                if (ds != null)
                                {
                                    report.AddTable(ds);
                                    report.SetValue("dt_Year", item.sYear);
                                    report.SetValue("dt_companayName", item.sCompanyName);
                                    report.SetValue("Sorting", ddlSortBy.SelectedValue);
                                }
                                report.Run(xls);


                                //Save the file in PDF format
                                using (MemoryStream ms = new MemoryStream())
                                {
                                    using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                    {
                                        pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                                        // FlexCel sheet indexes start at 1, so only the first
                                        // sheet is exported. The page is A4, rows are autofitted
                                        // with a 1.10 adjustment and the sheet is fitted to the
                                        // page width.
                                        xls.ActiveSheet = 1;
                                        pdf.Workbook = xls;
                                        pdf.PageSize = new TPaperDimensions(TPaperSize.A4);
                                        pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse("1.10"));
                                        pdf.Workbook.PrintToFit = true;
                                        pdf.Workbook.PrintNumberOfVerticalPages = 0;
                                        pdf.BeginExport(ms);
                                        pdf.ExportSheet();
                                        pdf.EndExport();

                                        //Set stream to be beginning to read from it in next step
                                        ms.Position = 0;

                                        // The PDF bytes become a hex literal placed directly in
                                        // the INSERT. For example, bytes 1A and 2B give "1A-2B"
                                        // from BitConverter, then "0x1A2B" once the dashes are
                                        // removed.
                                        MemoryStream tempMem = new MemoryStream(ms.ToArray());
                                        BinaryReader reader = new BinaryReader(tempMem);
                                        byte[] fileContent = reader.ReadBytes((Int32)tempMem.Length);
                                        string content = "0x" + BitConverter.ToString(fileContent).Replace("-", string.Empty);

                                        string sFormType = "7";
                                        // Removes any earlier type 7 report for this employee,
                                        // year and company before the insert. The year is the
                                        // first four characters of item.sPeriod.
                                        Succeed = DbConn.ExecuteNonQuery("DELETE FROM E_IRAS WHERE EMPNO='" + EscapeSqlValue(dt.Rows[i]["EMP_NO"]) + "' AND YEAR ='" + EscapeSqlValue(item.sPeriod.Substring(0, 4)) + "' AND TYPE IN ('7') AND COMPANY_CODE='" + EscapeSqlValue(item.sCompanyCode) + "'", false);
                                        string sqlInvoice = "INSERT INTO E_IRAS(EMPNO, YEAR, TYPE, USERID, REPORT,COMPANY_CODE) VALUES('" + EscapeSqlValue(dt.Rows[i]["EMP_NO"]) + "','" + EscapeSqlValue(item.sPeriod.Substring(0, 4)) + "','" + sFormType + "','" + EscapeSqlValue(PayrollSession.sUserId) + "'," + content + ",'" + EscapeSqlValue(item.sCompanyCode) + "')";

                                        Succeed = DbConn.ExecuteNonQuery(sqlInvoice, false);
                                        if (!Succeed)
                                        {
                                            // Not caught in this method, so it propagates to the
                                            // caller. Reports already stored for earlier employees
                                            // stay in the table.
                                            throw new Exception("E-IRAS generate fail.");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Returned even when E-IRAS generation did not run; the four tables are present either
            // way.
            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Returns the filled workbook, or null after showing a message when the template path is
        /// empty or any step throws. With a null dataSet, the template is run without data or the
        /// period and user values.
        /// </summary>
        private ExcelFile CreateReportAES(DataSet dataSet)
        {
            try
            {
                XlsFile Result = new XlsFile(true);
                string reportPath = GetAESFileTemplate();

                if (!string.IsNullOrEmpty(reportPath))
                {
                    Result.Open(MapPath(reportPath));

                    using (FlexCelReport report = new FlexCelReport())
                    {
                        if (dataSet != null)
                        {
                            report.AddTable(dataSet);
                            report.SetValue("FromPeriod", item.sFromPeriod.ToString());
                            report.SetValue("ToPeriod", item.sToPeriod.ToString());
                            report.SetValue("UserId", item.sUserID.ToString());
                        }

                        report.Run(Result);

                        return Result;
                    }
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                Log("CreateReportAES method error.", ex);
                // An out-of-memory failure is recognised by the text of the exception message. It
                // then gets a collection pass and a message asking the user to shorten the date
                // range; any other error shows its own message.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBoxPayroll(Page, MessageIcon.Error, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
                    return null;
                }
            }
        }

        #endregion
    }
}
