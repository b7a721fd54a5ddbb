/*
 * Loads report data for two tax-form reports and sends generated files to the browser.
 * LoadDataApp8B fills DbConn.dbDataSet through the adapter and reports duplicate sub-records as a
 * text download. When the session E_IRAS flag is "1", it may render a PDF per employee into table
 * E_IRAS under type '5', and it may pad the child tables to three rows per employee.
 * LoadDataPayHistory loads pay history, strips five pay codes from PAYTABLE2 and likewise stores
 * per-employee PDFs under type '4'. ExportToPDF and GenerateTextFile write straight to Response
 * and end the request, both echoing TokenValue in a fileDownloadToken cookie. All of them rely on
 * page state shared through the partial class: DbConn, item, chkEIrasV, GenerateEBtn and
 * ZerorizeList.
 */
using ePayroll.IRAS;
using System;
using System.Data;
using System.Linq;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.Core;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Pdf;
using FlexCel.Render;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using FlexCel.Report;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using System.Threading;
using IRAS_REPORT = Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT;
using PayhisProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRASDialogFilter : EPayrollBasePage
    {
        #region LoadDataApp8B

        /// <summary>
        /// Load Data for APP8B Report.
        /// </summary>
        private DataSet LoadDataApp8B(string fileName, IRAS_REPORT adt)
        {
            DbConn.Timeout = 0;
            // GetAppendix8B fills DbConn.dbDataSet with the tables read below. A false return
            // leads to one of two error paths, depending on whether the adapter left a non-empty
            // dtStock_Duplicate_Record table behind.
            if (!adt.GetAppendix8B(ref DbConn, false, item))
            {
                // A duplicate table with rows means the failure was caused by repeated
                // sub-records. Otherwise the adapter's ErrMsg is shown as it stands.
                DataTable dtDup = DbConn.dbDataSet.Tables["dtStock_Duplicate_Record"];
                if (dtDup != null && dtDup.Rows.Count > 0)
                {
                    StringBuilder Prtbuff = new StringBuilder();
                    Prtbuff.Append("Duplicate sub-record exists.\r\nPlease combine the same transaction in one record.");
                    Prtbuff.Append("\r\n--------------------------------------------------\r\n\r\n");
                    Prtbuff.Append("Employee Number      Section      RCB NO\r\n");
                    Prtbuff.Append("-----------------------------------------------\r\n");
                    for (int i = 0; i < dtDup.Rows.Count; i++)
                    {
                        // Each line holds EMP_NO, the text of TYPE after its first underscore, and
                        // RCB_NO, separated by fixed runs of spaces. For example, a TYPE of
                        // "x_AESOP" prints as "AESOP". A TYPE with no underscore makes index 1 out
                        // of range.
                        Prtbuff.Append(dtDup.Rows[i]["EMP_NO"].ToString().Trim() + "                  " + dtDup.Rows[i]["TYPE"].ToString().Trim().Split('_')[1] + "         " + dtDup.Rows[i]["RCB_NO"]);
                        Prtbuff.Append("\r\n");
                    }

                    // Sends the duplicate list to the client as Appendix8B_Duplicate.txt, using
                    // the UTF-8 text download written by GenerateTextFile.
                    this.GenerateTextFile(Prtbuff, "Appendix8B_Duplicate.txt");
                    string messageBoxMsg = "Duplicate sub-record exists. Please check records file.";
                    MsgBoxPayroll(Page, MessageIcon.Error, messageBoxMsg, false);
                    // Drops the data set held on the connection, so this failure path leaves no
                    // partial tables on DbConn.
                    DbConn.dbDataSet = null;
                    return null;
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    base.CloseDB();
                    return null;
                }
            }

            // The flag is compared as text after ToString, so it matches whether the session
            // stores it as a number or a string.
            if (EPayrollSession.E_IRAS.ToString() == "1")
            {
                // Per-employee electronic copies are built only when chkEIrasV or GenerateEBtn is
                // set. The padding block further down is decided separately.
                if (chkEIrasV || this.GenerateEBtn)
                {
                    // The tables are copied so this loop filters snapshots. DbConn.dbDataSet,
                    // which is returned at the end, is not changed by this block.
                    DataTable dtMain = DbConn.dbDataSet.Tables["dt_Main"].Copy();
                    DataTable dtAESOP = DbConn.dbDataSet.Tables["dt_AESOP"].Copy();
                    DataTable dtBEESOP = DbConn.dbDataSet.Tables["dt_BEESOP"].Copy();
                    DataTable dtCCSOP = DbConn.dbDataSet.Tables["dt_CCSOP"].Copy();
                    DataTable dtDERIS = DbConn.dbDataSet.Tables["dt_DERIS"].Copy();

                    // One PDF is produced per dt_Main row. Because each insert is preceded by a
                    // delete on the same key, an employee listed twice keeps only the last PDF.
                    for (int x = 0; x < dtMain.Rows.Count; x++)
                    {
                        DataSet dsTemp = new DataSet();

                        DataTable dtmp1 = new DataTable();
                        // Starting from a clone keeps an empty table with the dt_Main schema if no
                        // row matches.
                        dtmp1 = dtMain.Clone();
                        DataRow[] rows = dtMain.Select("EMP_NO ='" + dtMain.Rows[x]["EMP_NO"] + "'");
                        if (rows != null && rows.Length > 0)
                            dtmp1 = rows.CopyToDataTable();
                        dtmp1.TableName = "dt_Main";
                        dsTemp.Tables.Add(dtmp1);

                        DataTable dtmp2 = new DataTable();
                        rows = dtAESOP.Select("EMP_NO='" + dtMain.Rows[x]["EMP_NO"] + "'");
                        // CopyToDataTable throws on an empty sequence, so the fallback Clone gives
                        // an empty table with the right columns instead. The same pattern repeats
                        // for the other three child tables.
                        if (rows != null && rows.Length > 0)
                            dtmp2 = rows.CopyToDataTable();
                        else
                            dtmp2 = dtAESOP.Clone();
                        // The table names set here are the names the template's ranges bind to
                        // through AddTable, so renaming any of them breaks the report.
                        dtmp2.TableName = "dt_AESOP";
                        dsTemp.Tables.Add(dtmp2);

                        DataTable dtmp3 = new DataTable();
                        rows = dtBEESOP.Select("EMP_NO='" + dtMain.Rows[x]["EMP_NO"] + "'");
                        if (rows != null && rows.Length > 0)
                            dtmp3 = rows.CopyToDataTable();
                        else
                            dtmp3 = dtBEESOP.Clone();
                        dtmp3.TableName = "dt_BEESOP";
                        dsTemp.Tables.Add(dtmp3);

                        DataTable dtmp4 = new DataTable();
                        rows = dtCCSOP.Select("EMP_NO='" + dtMain.Rows[x]["EMP_NO"] + "'");
                        if (rows != null && rows.Length > 0)
                            dtmp4 = rows.CopyToDataTable();
                        else
                            dtmp4 = dtCCSOP.Clone();
                        dtmp4.TableName = "dt_CCSOP";
                        dsTemp.Tables.Add(dtmp4);

                        DataTable dtmp5 = new DataTable();
                        rows = dtDERIS.Select("EMP_NO='" + dtMain.Rows[x]["EMP_NO"] + "'");
                        if (rows != null && rows.Length > 0)
                            dtmp5 = rows.CopyToDataTable();
                        else
                            dtmp5 = dtDERIS.Clone();
                        dtmp5.TableName = "dt_DERIS";
                        dsTemp.Tables.Add(dtmp5);

                        XlsFile excel = new XlsFile(true);
                        using (FlexCelReport fr = new FlexCelReport())
                        {
                            // The template is reopened for every employee, so each PDF starts from
                            // an unfilled workbook.
                            excel.Open(HttpContext.Current.Server.MapPath(fileName));
                            fr.AddTable(dsTemp);
                            if (dsTemp != null)
                            {
                                // Company details come from the first row of TempCompAddress,
                                // which must therefore hold at least one row.
                                fr.SetValue("dt_AUTHORISED_NAME", DbConn.dbDataSet.Tables["TempCompAddress"].Rows[0]["AUTHORISED_PERSON"].ToString().Trim());
                                fr.SetValue("dt_DESIGNATION", DbConn.dbDataSet.Tables["TempCompAddress"].Rows[0]["DESIGNATION"].ToString().Trim());
                                fr.SetValue("dt_CONTACTNUMBER", DbConn.dbDataSet.Tables["TempCompAddress"].Rows[0]["Tel"].ToString().Trim());
                                fr.SetValue("dt_COMPANYNAME", DbConn.dbDataSet.Tables["TempCompAddress"].Rows[0]["COMPANYNAME"].ToString().Trim());
                                fr.SetValue("dt_REGISTRATIONNUMBER", DbConn.dbDataSet.Tables["TempCompAddress"].Rows[0]["REGISTRATIONNUMBER"].ToString().Trim());
                                // An empty ERIS_DATE becomes an empty string. Any other value is
                                // shown as a short date in the current culture.
                                fr.SetValue("dt_ERIS_DATE", string.IsNullOrEmpty(DbConn.dbDataSet.Tables["TempCompAddress"].Rows[0]["ERIS_DATE"].ToString()) ? "" : Convert.ToDateTime(DbConn.dbDataSet.Tables["TempCompAddress"].Rows[0]["ERIS_DATE"]).ToShortDateString());
                                // txtPrintDate must parse as a date, or Convert.ToDateTime throws
                                // and no PDF is stored.
                                fr.SetValue("dt_Date", Convert.ToDateTime(txtPrintDate.Text).ToShortDateString());
                                fr.SetValue("form_name", item.FormName);
                                fr.SetValue("year", item.sYear);
                                fr.SetValue("RevisedCopy", item.RevisedCopy);
                                fr.SetValue("dt_IrasYear", item.iIrasYear.ToString());
                                // The boolean reaches the template as the letter "T" or "F".
                                fr.SetValue("bIsPrintEmpNo", item.bIsPrintEmpNo ? "T" : "F");
                            }
                            fr.Run(excel);
                            using (MemoryStream ms = new MemoryStream())
                            {
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                                    excel.ActiveSheet = 1;
                                    pdf.Workbook = excel;
                                    // PDFs are laid out on landscape A4.
                                    TPaperSize papersize = TPaperSize.A4_Rotated;
                                    pdf.PageSize = new TPaperDimensions(papersize);
                                    // Row heights are recomputed from the filled content with a
                                    // scale of 1.0 before export.
                                    pdf.Workbook.AutofitRowsOnWorkbook(true, true, Convert.ToSingle("1.0"));
                                    // PrintToFit with zero vertical pages fits the sheet to the
                                    // page width while letting it run over as many pages tall as
                                    // needed.
                                    pdf.Workbook.PrintToFit = true;
                                    pdf.Workbook.PrintNumberOfVerticalPages = 0;
                                    pdf.BeginExport(ms);
                                    pdf.ExportSheet();
                                    pdf.EndExport();
                                    ms.Position = 0;
                                    Stream stream = new MemoryStream(ms.ToArray());
                                    byte[] data = new BinaryReader(stream).ReadBytes((int)stream.Length);
                                    // The PDF bytes become a hexadecimal binary literal for the
                                    // SQL text. For example, the bytes 1A and 2B give "1A-2B" from
                                    // BitConverter, then "0x1A2B" once the dashes are removed.
                                    string hex = "0x" + BitConverter.ToString(data).Replace("-", string.Empty);
                                    // Removes any earlier copy with the same employee, year, type
                                    // '5' and company, so a rerun replaces the stored PDF instead
                                    // of adding a second one. The year is the first four
                                    // characters of item.sPeriod, so sPeriod must hold at least
                                    // four characters.
                                    DbConn.ExecuteNonQuery("DELETE FROM E_IRAS WHERE EMPNO='" + EscapeSql(dtMain.Rows[x]["EMP_NO"].ToString()) + "' AND YEAR ='" + EscapeSql(item.sPeriod.Substring(0, 4)) + "'" + " AND TYPE='5'" + " AND COMPANY_CODE='" + EscapeSql(item.sCompanyCode) + "'", false);
                                    // Text values go through EscapeSql. The hex literal is
                                    // inserted without quotes so that it is stored as binary data.
                                    string strSql = @"INSERT INTO E_IRAS(EMPNO, YEAR, TYPE, USERID, REPORT,COMPANY_CODE) VALUES('" + EscapeSql(dtMain.Rows[x]["EMP_NO"].ToString()) + "','" + EscapeSql(item.sPeriod.Substring(0, 4)) + "','5','" + EscapeSql(EPayrollSession.sUserId) + "'," + hex + ",'" + EscapeSql(item.sCompanyCode) + "')";
                                    // ExecuteNonQuery reports failure by returning false. A failed
                                    // insert throws, stopping the loop, so later employees get no
                                    // PDF in this run.
                                    if (!DbConn.ExecuteNonQuery(strSql, false))
                                    {
                                        throw new Exception("E-IRAS generate fail.");
                                    }
                                }
                            }
                        }
                    } //for loop
                }
                // The condition holds when IsESubmission is true or IsA8BPagingDisabled is true,
                // independent of the PDF block above.
                if (item.IsESubmission || (!item.IsESubmission && item.IsA8BPagingDisabled))
                {
                    DataTable dtMain = DbConn.dbDataSet.Tables["dt_Main"].Copy();
                    DataTable dtAESOP = DbConn.dbDataSet.Tables["dt_AESOP"].Copy();
                    DataTable dtBEESOP = DbConn.dbDataSet.Tables["dt_BEESOP"].Copy();
                    DataTable dtCCSOP = DbConn.dbDataSet.Tables["dt_CCSOP"].Copy();
                    DataTable dtDERIS = DbConn.dbDataSet.Tables["dt_DERIS"].Copy();

                    for (int x = 0; x < dtMain.Rows.Count; x++)
                    {
                        // Rows are counted in the snapshots but added to the live tables in
                        // DbConn.dbDataSet, so padding never changes what later Select calls
                        // count. For example, an employee with one AESOP row gets two zero rows,
                        // and one with three or more gets none.
                        DataRow[] rows = dtAESOP.Select("EMP_NO='" + dtMain.Rows[x]["EMP_NO"] + "'");
                        if (rows != null && rows.Length < 3)
                        {
                            for (int y = rows.Length; y < 3; y++)
                            {
                                DataRow dr = DbConn.dbDataSet.Tables["dt_AESOP"].NewRow();
                                dr["EMP_NO"] = dtMain.Rows[x]["EMP_NO"].ToString().Trim();
                                // Zeros are assigned as strings and converted to each column's
                                // type by the DataRow. Columns not set here keep their default
                                // value.
                                dr["PRICE_SO"] = "0";
                                dr["MKT_VAL_SOG"] = "0";
                                dr["MKT_VAL_ESO"] = "0";
                                dr["NUM_SHARE_ACQ"] = "0";
                                dr["EESOP"] = "0";
                                dr["CSOP"] = "0";
                                dr["GROSS_NQTE"] = "0";
                                dr["GROSS_SOG"] = "0";
                                dr["ERIS"] = "0";
                                DbConn.dbDataSet.Tables["dt_AESOP"].Rows.Add(dr);
                            }
                        }
                        rows = dtBEESOP.Select("EMP_NO='" + dtMain.Rows[x]["EMP_NO"] + "'");
                        if (rows != null && rows.Length < 3)
                        {
                            for (int y = rows.Length; y < 3; y++)
                            {
                                DataRow dr = DbConn.dbDataSet.Tables["dt_BEESOP"].NewRow();
                                dr["EMP_NO"] = dtMain.Rows[x]["EMP_NO"].ToString().Trim();
                                dr["PRICE_SO"] = "0";
                                dr["MKT_VAL_SOG"] = "0";
                                dr["MKT_VAL_ESO"] = "0";
                                dr["NUM_SHARE_ACQ"] = "0";
                                dr["EESOP"] = "0";
                                dr["CSOP"] = "0";
                                dr["GROSS_NQTE"] = "0";
                                dr["GROSS_SOG"] = "0";
                                dr["ERIS"] = "0";
                                DbConn.dbDataSet.Tables["dt_BEESOP"].Rows.Add(dr);
                            }
                        }
                        rows = dtCCSOP.Select("EMP_NO='" + dtMain.Rows[x]["EMP_NO"] + "'");
                        if (rows != null && rows.Length < 3)
                        {
                            for (int y = rows.Length; y < 3; y++)
                            {
                                DataRow dr = DbConn.dbDataSet.Tables["dt_CCSOP"].NewRow();
                                dr["EMP_NO"] = dtMain.Rows[x]["EMP_NO"].ToString().Trim();
                                dr["PRICE_SO"] = "0";
                                dr["MKT_VAL_SOG"] = "0";
                                dr["MKT_VAL_ESO"] = "0";
                                dr["NUM_SHARE_ACQ"] = "0";
                                dr["EESOP"] = "0";
                                dr["CSOP"] = "0";
                                dr["GROSS_NQTE"] = "0";
                                dr["GROSS_SOG"] = "0";
                                dr["ERIS"] = "0";
                                DbConn.dbDataSet.Tables["dt_CCSOP"].Rows.Add(dr);
                            }
                        }
                        rows = dtDERIS.Select("EMP_NO='" + dtMain.Rows[x]["EMP_NO"] + "'");
                        if (rows != null && rows.Length < 3)
                        {
                            for (int y = rows.Length; y < 3; y++)
                            {
                                DataRow dr = DbConn.dbDataSet.Tables["dt_DERIS"].NewRow();
                                dr["EMP_NO"] = dtMain.Rows[x]["EMP_NO"].ToString().Trim();
                                dr["PRICE_SO"] = "0";
                                dr["MKT_VAL_SOG"] = "0";
                                dr["MKT_VAL_ESO"] = "0";
                                dr["NUM_SHARE_ACQ"] = "0";
                                dr["EESOP"] = "0";
                                dr["CSOP"] = "0";
                                dr["GROSS_NQTE"] = "0";
                                dr["GROSS_SOG"] = "0";
                                dr["ERIS"] = "0";
                                DbConn.dbDataSet.Tables["dt_DERIS"].Rows.Add(dr);
                            }
                        }
                    }
                }
                base.CloseDB();
            }

            // After padding, the returned set holds the filler rows as well as the adapter's data.
            return DbConn.dbDataSet;
        }

        #endregion

        #region LoadDataPayHistory

        /// <summary>
        /// Load data for IR8A Report.
        /// </summary>
        private DataSet LoadDataPayHistory()
        {
            PayhisProfileItem item = new Lorrerex.eSolution.ePayroll.Class.PayhisProfileItem();
            item = new PayhisProfileItem();
            // The period covers months 01 through 12 of the login year, formed by appending the
            // month to LoginSession.Year.
            item.PeriodFrom = LoginSession.Year + "01";
            item.PeriodTo = LoginSession.Year + "12";
            item.Company = this.item.sCompanyCode;
            item.EmpNoFrom = ddlEmployeeFrom.SelectedValue;
            item.EmpNoTo = ddlEmployeeTo.SelectedValue;
            // The value is shaped so that wrapping it in single quotes yields nine separately
            // quoted cycle codes.
            item.Cycle = "E','M','S','B','1','2','3','4','5";
            item.Printby = "E";
            item.ExportFlag = "1";
            item.ExcludeIR21 = "1";
            item.IncludeNextYearBONUSP = chkBonusIn2010.Checked;
            item.Module = "IRAS";
            // The employee list passed on is every entry in the from-dropdown, not only the
            // selected range.
            item.EmployeeList = ddlEmployeeFrom.Items.Cast<ListItem>().ToList();
            // LoadPayHistory runs on the connection opened here.
            OpenDB();
            DataSet dsReferHere = LoadPayHistory(item);
            if (dsReferHere != null)
            {
                // Select returns an array, so rows can be deleted while iterating. Delete only
                // marks the rows, and they stay in the table until AcceptChanges below.
                foreach (DataRow dr2 in dsReferHere.Tables["PAYTABLE2"].Select("PAYCODE = 'FULL BASIC'"))
                {
                    dr2.Delete();
                }

                foreach (DataRow dr2 in dsReferHere.Tables["PAYTABLE2"].Select("PAYCODE = 'OWCPFEMPEE'"))
                {
                    dr2.Delete();
                }

                foreach (DataRow dr2 in dsReferHere.Tables["PAYTABLE2"].Select("PAYCODE = 'OWCPFEMPER'"))
                {
                    dr2.Delete();
                }

                foreach (DataRow dr2 in dsReferHere.Tables["PAYTABLE2"].Select("PAYCODE = 'AWCPFEMPEE'"))
                {
                    dr2.Delete();
                }

                foreach (DataRow dr2 in dsReferHere.Tables["PAYTABLE2"].Select("PAYCODE = 'AWCPFEMPER'"))
                {
                    dr2.Delete();
                }

            }
            // AcceptChanges physically removes the rows marked deleted, so PAYTABLE2 no longer
            // carries Deleted rows when it is sliced per employee or returned.
            if (dsReferHere != null)
                dsReferHere.Tables["PAYTABLE2"].AcceptChanges();

            if (dsReferHere != null && EPayrollSession.E_IRAS.ToString() == "1")
            {
                if (chkEIrasV || this.GenerateEBtn)
                {
                    // ToTable with distinct true yields one row per EMP_NO, so each employee gets
                    // one PDF even when EMPTABLE lists them more than once.
                    DataTable dtdistin = dsReferHere.Tables["EMPTABLE"].AsDataView().ToTable(true, "EMP_NO");
                    if (dtdistin != null && dtdistin.Rows.Count > 0)
                    {
                        foreach (DataRow dr1 in dtdistin.Rows)
                        {
                            DataSet dsIr8eTemp = new DataSet();
                            DataTable dtmp1 = dsReferHere.Tables["EMPTABLE"].Clone();
                            // ImportRow copies each matching row into the cloned schema, and an
                            // empty match leaves an empty table, unlike CopyToDataTable.
                            foreach (DataRow dr1temp in dsReferHere.Tables["EMPTABLE"].Select("EMP_NO = '" + dr1["EMP_NO"] + "'"))
                            {
                                dtmp1.ImportRow(dr1temp);
                            }
                            dtmp1.TableName = "EMPTABLE";
                            // CopyToDataTable throws when the employee has no rows here, so each
                            // employee in EMPTABLE needs at least one PAYTABLE row and one
                            // PAYTABLE2 row.
                            DataTable dtmp2 = dsReferHere.Tables["PAYTABLE"].Select("EMP_NO = '" + dr1["EMP_NO"] + "'").CopyToDataTable();
                            dtmp2.TableName = "PAYTABLE";
                            DataTable dtmp3 = dsReferHere.Tables["PAYTABLE2"].Select("EMP_NO = '" + dr1["EMP_NO"] + "'").CopyToDataTable();
                            dtmp3.TableName = "PAYTABLE2";
                            // Select with no filter returns every STATUTORY row, so each
                            // employee's set carries the whole table.
                            DataTable dtmp4 = dsReferHere.Tables["STATUTORY"].Select().CopyToDataTable();
                            dtmp4.TableName = "STATUTORY";
                            dsIr8eTemp.Tables.Add(dtmp1);
                            dsIr8eTemp.Tables.Add(dtmp2);
                            dsIr8eTemp.Tables.Add(dtmp3);
                            dsIr8eTemp.Tables.Add(dtmp4);


                            ExcelFile xlsIr8e = null;
                            // A null workbook from CreatePayHistory skips the PDF and the database
                            // write for that employee.
                            xlsIr8e = CreatePayHistory(dsIr8eTemp);
                            if (xlsIr8e != null)
                            {
                                using (MemoryStream ms = new MemoryStream())
                                {
                                    using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                    {
                                        TPaperSize papersize = TPaperSize.A4_Rotated;
                                        pdf.PageSize = new TPaperDimensions(papersize);
                                        pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                                        xlsIr8e.ActiveSheet = 1;
                                        pdf.Workbook = xlsIr8e;

                                        pdf.BeginExport(ms);
                                        pdf.ExportSheet();
                                        pdf.EndExport();
                                        ms.Position = 0;
                                        byte[] buffer = ms.ToArray();
                                        Stream stream = new MemoryStream(ms.ToArray());
                                        byte[] data = new BinaryReader(stream).ReadBytes((int)stream.Length);
                                        // The hex string is built as in LoadDataApp8B: the bytes
                                        // as uppercase hexadecimal pairs with a leading 0x and no
                                        // separators.
                                        string hex = "0x" + BitConverter.ToString(data).Replace("-", string.Empty);
                                        // The connection is reopened per employee because it is
                                        // closed again after each insert.
                                        OpenDB();
                                        // this.item is needed because the local item declared
                                        // above shadows the page field. Stored copies are keyed by
                                        // login year, type '4' and company, and the delete lets a
                                        // rerun replace them.
                                        DbConn.ExecuteNonQuery("DELETE FROM E_IRAS WHERE EMPNO='" + EscapeSql(dr1["EMP_NO"].ToString()) + "' AND YEAR ='" + LoginSession.Year + "'" + " AND TYPE='4'"+ " AND COMPANY_CODE='"+ EscapeSql(this.item.sCompanyCode) +"'", false);
                                        string strSql = @"INSERT INTO E_IRAS(EMPNO, YEAR, TYPE, USERID, REPORT, COMPANY_CODE) VALUES('" + EscapeSql(dr1["EMP_NO"].ToString ()) + "','" + LoginSession.Year + "','4','" + EscapeSql(EPayrollSession.sUserId) + "'," + hex + ",'" + EscapeSql(this.item.sCompanyCode) + "')";
                                        if (!DbConn.ExecuteNonQuery(strSql, false))
                                        {
                                            // The connection is closed before throwing, so an
                                            // aborted run leaves it closed.
                                            CloseDB();
                                            throw new Exception("E-IRAS generate fail.");
                                        }
                                        CloseDB();

                                    }
                                }
                            }
                        }

                    }
                }
            }
            return dsReferHere;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal. For example,
        /// a'b becomes a''b. A null input returns null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion
        #region ExportToPDF

        /// <summary>
        /// Export the FlexCel's DataSource to PDF format.
        /// </summary>
        /// <param name="xls">FlexCel's DataSource</param>
        /// <param name="PdfFileName">Output PDF File Name</param>
        private void ExportToPDF(ExcelFile xls, string PdfFileName)
        {
            // A null workbook writes nothing, and the response is left untouched.
            if (xls != null)
            {
                using (System.IO.MemoryStream ms = new MemoryStream())
                {
                    // This report name is sent as an Excel file rather than a PDF, with its length
                    // taken from the saved stream.
                    if (PdfFileName == "FormIR8ECheckingReport")
                    {
                        xls.AutofitRowsOnWorkbook(true, true, Convert.ToSingle("1"));
                        xls.Save(ms);
                        ms.Position = 0;
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=" + PdfFileName + ".xls");
                        Response.AddHeader("Content-Length", ms.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(ms.ToArray());
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));//cookie for the form submit
                        Response.Flush();
                        Response.End();
                    }
                    else
                    {
                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                        {
                            pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                            xls.ActiveSheet = 1;
                            pdf.Workbook = xls;
                            // VoluntaryReport skips the page size and autofit settings below and
                            // keeps whatever the workbook already sets.
                            if (PdfFileName != "VoluntaryReport")
                            {
                                // APP8B and Excess/Short Report print on landscape A4, and every
                                // other name on portrait A4.
                                if (PdfFileName == "APP8B" || PdfFileName == "Excess/Short Report")
                                {
                                    TPaperSize papersize = TPaperSize.A4_Rotated;
                                    pdf.PageSize = new TPaperDimensions(papersize);
                                }
                                else
                                {
                                    TPaperSize papersize = TPaperSize.A4;
                                    pdf.PageSize = new TPaperDimensions(papersize);
                                }
                                // The listed names autofit rows at scale 1 and the rest at 0.9.
                                // APP8B is autofitted again at 1.1, and that last pass sets its
                                // final heights.
                                if (PdfFileName == "A" || PdfFileName == "IR8S" || PdfFileName == "Appendix8A" || PdfFileName == "APP8B" || PdfFileName == "Excess/Short Report")
                                { pdf.Workbook.AutofitRowsOnWorkbook(true, true, Convert.ToSingle("1")); }
                                else
                                { pdf.Workbook.AutofitRowsOnWorkbook(true, true, Convert.ToSingle(".9")); }
                                if (PdfFileName == "APP8B")
                                    pdf.Workbook.AutofitRowsOnWorkbook(true, true, Convert.ToSingle("1.1"));
                            }

                            // A non-empty ZerorizeList turns the download into a zip that holds
                            // the list as a text file beside the PDF. Otherwise a single PDF is
                            // sent.
                            if (ZerorizeList != String.Empty)
                            {
                                MemoryStream mem = new MemoryStream();
                                // StreamWriter's default encoding is UTF-8 without a byte order
                                // mark, so the text entry is UTF-8.
                                StreamWriter wr = new StreamWriter(mem);

                                wr.Write(ZerorizeList);
                                wr.Flush();

                                wr.Close();
                                byte[] byteinfo = mem.ToArray();
                                mem.Flush();
                                mem.Close();

                                pdf.Workbook.PrintToFit = true;
                                pdf.Workbook.PrintNumberOfVerticalPages = 0;

                                pdf.BeginExport(ms);      
                                pdf.ExportSheet();
                                pdf.EndExport();

                                ms.Position = 0;

                                Response.BinaryWrite(ms.ToArray());

                                byte[] file = ms.ToArray();
                                ms.Flush();
                                ms.Close();


                                // Clear all content output from the buffer stream 
                                Response.Clear();
                                // Clear all headers output from the buffer stream 
                                Response.ClearContent();

                                Response.ClearHeaders();

                                // Gets or sets the HTTP character set of the output stream 
                                Response.Charset = "UTF-8";

                                // Gets or sets the HTTP character set of the output stream  
                                Response.ContentEncoding = System.Text.Encoding.UTF8;

                                // Set the HTTP MIME type of the output stream 
                                Response.ContentType = "application/zip";
                                Response.Buffer = true;
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));//cookie for the form submit
                                // The zip name carries a timestamp in the form
                                // IR8A_yyyy_MM_dd_HHmmss.zip. The entry names inside are fixed,
                                // whatever PdfFileName was passed in.
                                Response.AddHeader("Content-Disposition", "attachment; filename=IR8A" + DateTime.Now.ToString("_yyyy_MM_dd_HHmmss") + ".zip");
                                // The zip is written straight into Response.OutputStream. It is
                                // not built in memory first.
                                using (var zipStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(Response.OutputStream as Stream))
                                {
                                    var zipEntry = new ICSharpCode.SharpZipLib.Zip.ZipEntry("ZerorizeNegativeAllowance.txt");
                                    zipStream.PutNextEntry(zipEntry);
                                    zipStream.Write(byteinfo, 0, byteinfo.Length);


                                    zipEntry = new ICSharpCode.SharpZipLib.Zip.ZipEntry("IR8A.pdf");
                                    zipStream.PutNextEntry(zipEntry);
                                    zipStream.Write(file, 0, file.Length);

                                    zipStream.Flush();
                                    // Finish writes the zip's central directory, without which the
                                    // archive cannot be opened.
                                    zipStream.Finish();
                                }

                                Response.Flush();
                                // SuppressContent with CompleteRequest ends the request without
                                // the thread abort that Response.End raises in the other branches.
                                Response.SuppressContent = true;
                                HttpContext.Current.ApplicationInstance.CompleteRequest();
                            }
                            else
                            {
                                pdf.Workbook.PrintToFit = true;
                                pdf.Workbook.PrintNumberOfVerticalPages = 0;

                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                ms.Position = 0;
                                Response.Clear();
                                // The download is named after PdfFileName with a .pdf extension.
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + PdfFileName + ".pdf");
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));//cookie for the form submit
                                // Response.End stops page processing here, so nothing after the
                                // export runs for this request.
                                Response.End();
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sends the builder's text as a UTF-8 plain-text attachment under the given name, sets the
        /// download cookie, and ends the response with Response.End.
        /// </summary>
        protected void GenerateTextFile(StringBuilder sb, string fileName)
        {

            // The text is encoded into memory first, so the exact byte count is known for
            // Content-Length.
            MemoryStream mem = new MemoryStream();
            StreamWriter wr = new StreamWriter(mem);
            byte[] byteinfo = null;
            wr.Write(sb.ToString());
            wr.Flush();

            wr.Close();
            byteinfo = mem.ToArray();
            mem.Flush();
            mem.Close();
            // Buffering keeps output held back, so the headers cleared and set below take effect
            // before anything is flushed.
            Response.Buffer = true;

            // Clear all content output from the buffer stream 
            Response.Clear();
            // Clear all headers output from the buffer stream 
            Response.ClearContent();

            Response.ClearHeaders();

            //// Set the HTTP MIME type of the output stream 
            Response.ContentType = "text/plain";

            //// Gets or sets the HTTP character set of the output stream 
            Response.Charset = "UTF-8";

            //// Gets or sets the HTTP character set of the output stream  
            Response.ContentEncoding = System.Text.Encoding.UTF8;
            Response.AddHeader("content-disposition", "attachment; filename=" + fileName);
            // The length is the encoded byte count, not the character count, which differs when
            // the text holds non-ASCII characters.
            Response.AddHeader("Content-Length", byteinfo.Length.ToString());
            Response.BinaryWrite(byteinfo);
            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));//cookie for the form submit
            Response.Flush();
            Response.End();
        }

        #endregion
    }
   

}
