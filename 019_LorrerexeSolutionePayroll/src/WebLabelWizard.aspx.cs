/*
 * Builds label sheets from a chosen label template, shown in a FlexCel viewer or downloaded as an
 * Excel or PDF file. Preview and both exports go through CreateReport, which opens the workbook
 * file named by the template's LBLWIZSETUP row and fills it with the DataSet from LoadData.
 * LoadData reads column definitions from LBLWIZ, queries the source records, and packs them into a
 * temp table where each row holds up to PRINTCOLCOUNT records side by side in columns suffixed _1
 * to _5. Every query uses the DbToken that Page_Load stores in Session, and each method that needs
 * the setup row looks it up again by the selected template's name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Class;
using Lorrerex.Solution.Shared;
using System.IO;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.Pdf;

namespace Lorrerex.eSolution.ePayroll
{
    public partial class WebLabelWizard : EPayrollBasePage
    {
        #region "Script Process"
        /// <summary>
        /// Passed down through CreateReport and LoadData; the buttons on this page pass only
        /// PivotTable.
        /// </summary>
        public enum ReportType
        {
            GetStarted = 0,
            MultipleSheet = 1,
            PivotTable = 2,
            ColumnGenerate = 3,
        }

        /// <summary>
        /// Chooses the branch in ExportReport: PDF takes the PDF path, and any other value, Excel
        /// included, falls through to the .xls download.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
        }
        #endregion

        /// <summary>
        /// Only the first request fetches the connection token and fills the template list, so the
        /// session token and the user's dropdown choice persist across postbacks.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                DbToken token = new DbToken();
                token = csReportFlex.GetDataConnToken();
                Session["DbToken"] = token;

                csWebLabelWizard.FillInDropDown(ddlTemplateSelection);// Fill In Dropdown List

            }
        }
        #region "Report Functions"
        /// <summary>
        /// Formats a number for direct insertion into SQL text using the invariant culture, so the
        /// decimal point is always '.'. NumberStyles.Float allows a sign, a decimal point and an
        /// exponent but no thousands separators, which is why callers strip commas first. For
        /// example, "1234.50" becomes "1234.50", while "abc" or "" becomes " null ".
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            decimal dNumber;
            if (decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out dNumber))
                return dNumber.ToString(CultureInfo.InvariantCulture);
            return " null ";
        }

        /// <summary>
        /// Returns a single-table DataSet in which each row carries up to PRINTCOLCOUNT source
        /// records as numbered columns. It builds the source query and the temp table layout from
        /// LBLWIZ, fills the table one INSERT at a time, then reads the whole table back for
        /// FlexCel.
        /// </summary>
        private DataSet LoadData(WebLabelWizard.ReportType reportType)
        {
            string lsSQL = " Select top 1 ";
            string lsSQL1 = " Select  ";
            string lsSQLH = "";
            string lsSQLD = "";
            string lsSQLT = "";
            string lsSQLJ = "";
            // The temp table name is per user: the employee name is upper-cased and stripped of
            // anything other than A-Z, 0-9 and underscore, so "Ann Lee" gives
            // #TmpLabelWizardANNLEE. A null EmpName or LoginToken throws here.
            string lsTempTBL = "#TmpLabelWizard" + Regex.Replace(((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).EmpName.ToUpper(), "[^A-Z0-9_]", "");
            DataTable dtbl = new DataTable();
            string lsSQLTmp = "Select distinct LBLWIZVALUE, LBWIZTYPE from LBLWIZ Where LBWIZTYPE='C' ";
            dtbl = csReportFlex.FillDataSetForReport((DbToken)Session["DbToken"], lsSQLTmp, "DDLTemplate");

            int i = 0;
            int iCount = dtbl.Rows.Count;
            int lsTotal = iCount * 5;
            int l = 0;
            int n = 1;

            // lsSQLH collects each 'C' value once for the source query, and lsSQLD collects five
            // suffixed copies of each for the temp table layout. The separator test against count
            // times five leaves no comma after the last copy. With two values A and B: lsSQLH = "A
            // , B" and lsSQLD = "A_1 , A_2 , A_3 , A_4 , A_5 , B_1 , … , B_5".
            foreach (DataRow drTmp in dtbl.Rows)
            {
                i++;
                lsSQLH += Convert.ToString(drTmp["LBLWIZVALUE"]).TrimEnd();
                while (n <= 5)
                {
                    lsSQLD = lsSQLD + Convert.ToString(drTmp["LBLWIZVALUE"]).TrimEnd() + "_" + Convert.ToString(n);
                    n++;
                    l++;
                    if (l < lsTotal)
                    {
                        lsSQLD += " , ";
                    }

                }

                n = 1;
                if (!(iCount == i))
                {
                    lsSQLH += " , ";
                }
            }

            DataTable dtbl1 = new DataTable();
            lsSQLT = "";
            String lsSQLTmp1 = "Select top 1 LBLWIZVALUE, LBWIZTYPE from LBLWIZ Where LBWIZTYPE='T' ";
            dtbl1 = csReportFlex.FillDataSetForReport((DbToken)Session["DbToken"], lsSQLTmp1, "DDLTemplateT");

            i = 0;
            iCount = dtbl1.Rows.Count;
            // Only the last row read is kept for the 'T' and 'J' clauses; with no row the clause
            // stays empty.
            foreach (DataRow drTmp in dtbl1.Rows)
            {
                lsSQLT = " " + drTmp["LBLWIZVALUE"].ToString().TrimEnd();
                i++;

            }
            DataTable dtbl2 = new DataTable();
            lsSQLJ = "";
            String lsSQLTmp2 = "Select top 1 LBLWIZVALUE, LBWIZTYPE from LBLWIZ Where LBWIZTYPE='J' ";
            dtbl2 = csReportFlex.FillDataSetForReport((DbToken)Session["DbToken"], lsSQLTmp2, "DDLTemplateJ");

            i = 0;
            iCount = dtbl2.Rows.Count;
            foreach (DataRow drTmp in dtbl2.Rows)
            {
                lsSQLJ = " " + drTmp["LBLWIZVALUE"].ToString().TrimEnd();
                i++;

            }

            // The drop clears any table left by an earlier run. Its return value is not checked
            // afterwards, so a drop that finds no table does not stop the build.
            lsSQL1 = "Drop table " + lsTempTBL + " ";
            bool bReturn = csReportFlex.UpdateQuery((DbToken)Session["DbToken"], lsSQL1);
            // Select-into creates the temp table from the five-copy column list and the 'T' and
            // 'J' clauses, with an extra EMP_NO condition appended by "and". The 'J' value
            // therefore has to end in a condition that "and" can extend.
            lsSQL1 = "Select " + lsSQLD + " into " + lsTempTBL + " " + lsSQLT + " " + lsSQLJ + " and EMP_NO = '$%@%@#@$$%@' ";

            bReturn = csReportFlex.UpdateQuery((DbToken)Session["DbToken"], lsSQL1);
            DataTable dtbl3 = new DataTable();
            // Rows returned here are the records to print, one per label, taken in the order the
            // query returns them.
            lsSQL = "Select " + lsSQLH + " " + lsSQLT + " " + lsSQLJ;
            String lsSQLJM = lsSQL;

            dtbl3 = csReportFlex.FillDataSetForReport((DbToken)Session["DbToken"], lsSQL, "TableSource");
            i = 0;
            iCount = dtbl3.Rows.Count;


            String lsSQLQry = " ";
            lsSQL = "Select top 1 * from  LBLWIZSETUP Where RTRIM(Temp_Name)='" + this.ddlTemplateSelection.SelectedItem.Text.TrimEnd().Replace("'", "''") + "' ";

            DataTable dtbl4 = new DataTable();
            dtbl4 = csReportFlex.FillDataSetForReport((DbToken)Session["DbToken"], lsSQL, "TableSetting");
            int iPrintCol = 0;
            int iPrinRow = 0;
            string lsPState = "";
            string lsPSize = "";
            double esPageWidth = 0;
            double elPageHeight = 0;

            // Only PRINTCOLCOUNT is used below, as the number of records placed side by side in
            // one temp row; with no matching setup row it stays 0.
            foreach (DataRow dr in dtbl4.Rows)
            {
                iPrintCol = Convert.ToInt32(dr["PRINTCOLCOUNT"].ToString());
                iPrinRow = Convert.ToInt32(dr["PRINTROWCOUNT"].ToString());
                lsPState = dr["PAPERSIZENAME"].ToString().TrimEnd();
                lsPSize = dr["XLSTEMPNAME"].ToString().TrimEnd();
                esPageWidth = Convert.ToDouble(dr["PAPERWIDTH"].ToString());
                elPageHeight = Convert.ToDouble(dr["PAPERHEIGHT"].ToString());
            }
            DataTable dtbl5 = new DataTable();
            lsSQLTmp = "Select distinct LBLWIZVALUE, LBWIZTYPE, LBLCOLNAME, LBLDATATYPE from LBLWIZ Where LBWIZTYPE='C' ";
            dtbl5 = csReportFlex.FillDataSetForReport((DbToken)Session["DbToken"], lsSQLTmp, "DDLTemplate");
            String lsHeaderVal = "";
            String lsColVal = "";
            String lsColValetr = "";
            DateTime dtmCurDateTime = System.DateTime.Now;
            int iCountCol = 1;
            int iCntLblCol = 0;
            int iCntHCol = 0;
            int iHCol = 0;
            int iCntHRow = 0;
            l = 0;
            iCntLblCol = dtbl5.Rows.Count;
            int iCntaCol = dtbl3.Rows.Count - 1;
            int iaCols = 0;
            int iHCounter = 0;
            bool bflg = false;
            DataRow drTmpA = null;


            // iaCols indexes the next source record, and l counts column definitions within the
            // current temp row. Each definition reads the same batch of PRINTCOLCOUNT records, so
            // iaCols is rewound after every definition but the last. After the last definition the
            // row is inserted and iaCols moves on to the next batch. With no source records
            // iCntaCol is -1, no INSERT runs and the temp table stays empty.
            while (iaCols <= iCntaCol)
            {
                foreach (DataRow drTmp in dtbl5.Rows)
                {
                    l++;
                    bflg = false;
                    // Slots whose record index is past the end are skipped, but iaCols still
                    // advances, so the rewind by PRINTCOLCOUNT below lands back on the batch
                    // start. bflg and iHCounter record the first empty slot.
                    while (iCountCol <= iPrintCol)
                    {
                        if (!(iaCols <= iCntaCol))
                        {
                            if (!bflg)
                            {
                                iHCounter = iCountCol;
                                bflg = true;
                            }
                        }
                        else
                        {
                            bflg = false;
                            drTmpA = dtbl3.Rows[iaCols];

                            lsHeaderVal = lsHeaderVal + drTmp["LBLCOLNAME"].ToString().TrimEnd() + "_" + iCountCol.ToString();

                            // Values are written as SQL literals: STRING values are quoted with
                            // embedded quotes doubled, and IMAGE values are always null so the
                            // photograph updates below can fill them.
                            if (drTmp["LBLDATATYPE"].ToString().TrimEnd() == "STRING")
                                lsColVal = lsColVal + "'" + drTmpA[drTmp["LBLCOLNAME"].ToString().TrimEnd()].ToString().TrimEnd().Replace("'", "''") + "'";
                            else if (drTmp["LBLDATATYPE"].ToString().TrimEnd() == "NUMERIC")
                            {
                                // Thousands separators are removed before parsing, so "1,234.5"
                                // becomes 1234.5, and text that still will not parse is written as
                                // null.
                                lsColValetr = drTmpA[drTmp["LBLCOLNAME"].ToString().TrimEnd()].ToString().TrimEnd();
                                lsColValetr = lsColValetr.Replace(",", "");
                                lsColVal += ToSqlNumber(lsColValetr);
                            }
                            else if (drTmp["LBLDATATYPE"].ToString().TrimEnd() == "DATETIME")
                            {
                                lsColValetr = drTmpA[drTmp["LBLCOLNAME"].ToString().TrimEnd()].ToString().TrimEnd();
                                dtmCurDateTime = ConvertUtil.ConvertObjToDateTime(lsColValetr);
                                lsColValetr = dtmCurDateTime.ToString("yyyy-MM-dd");
                                lsColVal = lsColVal + "'" + lsColValetr + "' ";
                            }
                            else if (drTmp["LBLDATATYPE"].ToString().TrimEnd() == "IMAGE")
                            {
                                lsColValetr = " null ";
                                lsColVal += lsColValetr;
                            }

                            lsHeaderVal += ", ";
                            lsColVal += " , ";
                        }
                        iaCols++;
                        iCountCol++;

                    }
                    //add 0 if less than 5 or not enough

                    iCountCol = 1;
                    // iCntHCol is how many of the five numbered columns still need filler, and
                    // iHCounter is how many are filled. Example: 7 records and PRINTCOLCOUNT 3
                    // give a third batch holding only record 6. Slot 1 is filled, slot 2 is the
                    // first empty one, so iHCounter drops from 2 to 1 and iCntHCol = 4, padding
                    // columns _2 to _5.
                    if (bflg)
                    {

                        iHCounter--;
                        iCntHCol = 5 - iHCounter;

                    }
                    else
                    {
                        iCntHCol = 5 - iPrintCol;
                        iHCounter = iPrintCol;

                    }

                    bflg = false;
                    iCntHRow = 1;

                    if (iCntHCol > 0)
                    {

                        while (iCntHRow <= iCntHCol)
                        {
                            // Filler columns continue the numbering after the filled ones and use
                            // a single space, 0, today's date or null, matching the column's type.
                            iHCol = iCntHRow + iHCounter;
                            lsHeaderVal = lsHeaderVal + " " + drTmp["LBLCOLNAME"].ToString().TrimEnd() + "_" + iHCol.ToString();

                            if (drTmp["LBLDATATYPE"].ToString().TrimEnd() == "STRING")
                                lsColVal += "space(1)";
                            else if (drTmp["LBLDATATYPE"].ToString().TrimEnd() == "NUMERIC")
                            {
                                lsColValetr = "0";
                                lsColValetr = lsColValetr.Replace(",", "");
                                lsColVal = lsColVal + " " + lsColValetr;
                            }
                            else if (drTmp["LBLDATATYPE"].ToString().TrimEnd() == "DATETIME")
                            {
                                dtmCurDateTime = System.DateTime.Now;
                                lsColValetr = dtmCurDateTime.ToString("yyyy-MM-dd");
                                lsColVal = lsColVal + " '" + lsColValetr + "' ";
                            }
                            else if (drTmp["LBLDATATYPE"].ToString().TrimEnd() == "IMAGE")
                            {
                                lsColValetr = " null ";
                                lsColVal += lsColValetr;
                            }

                            // Filler values are comma-separated among themselves only. The
                            // separator after the whole column group is added below, and only when
                            // another definition follows.
                            if ((iCntHRow < iCntHCol) && (!(l > iCntLblCol)))
                            {
                                lsHeaderVal += " , ";
                                lsColVal += " , ";

                            }

                            bflg = false;
                            iCntHRow++;
                        }
                    }
                    else
                    {
                        // A full row of five has no padding, so the separator after its last value
                        // is dropped here.
                        lsHeaderVal = lsHeaderVal.TrimEnd(' ', ',');
                        lsColVal = lsColVal.TrimEnd(' ', ',');
                    }

                    // After padding, iCntHRow is one past iCntHCol, or 1 when no padding ran with
                    // iCntHCol at 0 or below. The clamp makes the two equal in both cases, so the
                    // separator tests below skip the last definition.
                    if (iCntHRow > iCntHCol)
                    {
                        iCntHRow = iCntHCol;
                    }

                    bflg = false;
                    // Every definition except the last gets a trailing separator and rewinds
                    // iaCols to the start of the batch, so the next definition reads the same
                    // records into its own numbered columns. On the last definition the two
                    // else-if branches do not fire, because the clamp above made iCntHRow equal to
                    // iCntHCol.
                    if (!(l == iCntLblCol))
                    {
                        lsHeaderVal = lsHeaderVal + ",";
                        lsColVal += " , ";
                        iaCols = iaCols - iPrintCol;
                    }
                    else if (l == iCntLblCol && (iCntHRow < iCntHCol))
                    {
                        lsHeaderVal = lsHeaderVal + ",";
                        lsColVal += " , ";
                        iaCols = iaCols - iPrintCol;
                    }
                    else if (!(l == iCntLblCol && (iCntHRow == iCntHCol)))
                    {
                        lsHeaderVal = lsHeaderVal + ",";
                        lsColVal += " , ";
                        iaCols = iaCols - iPrintCol;
                    }

                    // Once all definitions have added their columns, one INSERT writes a single
                    // temp row for the batch, and the header and value lists are reset for the
                    // next batch.
                    if (l == iCntLblCol)
                    {
                        lsSQL = "Insert into " + lsTempTBL + " ( " + lsHeaderVal + ")  Select top 1 " + lsColVal;
                        iCountCol = 1;
                        l = 0;
                        lsSQLQry = lsSQL;
                        bReturn = csReportFlex.UpdateQuery((DbToken)Session["DbToken"], lsSQLQry);
                        bflg = true;
                        lsHeaderVal = "";
                        lsColVal = "";
                    }

                    // The loop stops only after the last definition of a batch, because earlier
                    // definitions rewind iaCols to within range.
                    if (iaCols > iCntaCol)
                        break;


                }
            }

            DataTable dtbl6 = new DataTable();
            lsSQL = "Select distinct LBLWIZVALUE, LBWIZTYPE, LBLCOLNAME, LBLDATATYPE from LBLWIZ Where LBWIZTYPE='C' and upper(LBLCOLNAME)='PHOTOGRAPH' ";
            dtbl6 = csReportFlex.FillDataSetForReport((DbToken)Session["DbToken"], lsSQL, "TableChecktempUpdate");
            // When a 'C' definition named PHOTOGRAPH exists, in any case, each of the five
            // photograph columns, inserted as null, is filled from EMPLOYEE by matching EMP_NO to
            // the temp row's EMP_NO column with the same suffix. These updates need columns
            // EMP_NO_1 to EMP_NO_5 in the temp table.
            if (dtbl6.Rows.Count >= 1)
            {
                lsSQL = "Update  " + lsTempTBL + " Set PHOTOGRAPH_1=(Select top 1 PHOTOGRAPH from EMPLOYEE Where EMP_NO=EMP_NO_1) ";
                lsSQLQry = lsSQL;
                bReturn = csReportFlex.UpdateQuery((DbToken)Session["DbToken"], lsSQLQry);
                lsSQL = "Update  " + lsTempTBL + " Set PHOTOGRAPH_2=(Select top 1 PHOTOGRAPH from EMPLOYEE Where EMP_NO=EMP_NO_2) ";
                lsSQLQry = lsSQL;
                bReturn = csReportFlex.UpdateQuery((DbToken)Session["DbToken"], lsSQLQry);
                lsSQL = "Update  " + lsTempTBL + " Set PHOTOGRAPH_3=(Select top 1 PHOTOGRAPH from EMPLOYEE Where EMP_NO=EMP_NO_3) ";
                lsSQLQry = lsSQL;
                bReturn = csReportFlex.UpdateQuery((DbToken)Session["DbToken"], lsSQLQry);
                lsSQL = "Update  " + lsTempTBL + " Set PHOTOGRAPH_4=(Select top 1 PHOTOGRAPH from EMPLOYEE Where EMP_NO=EMP_NO_4) ";
                lsSQLQry = lsSQL;
                bReturn = csReportFlex.UpdateQuery((DbToken)Session["DbToken"], lsSQLQry);
                lsSQL = "Update  " + lsTempTBL + " Set PHOTOGRAPH_5=(Select top 1 PHOTOGRAPH from EMPLOYEE Where EMP_NO=EMP_NO_5) ";
                lsSQLQry = lsSQL;
                bReturn = csReportFlex.UpdateQuery((DbToken)Session["DbToken"], lsSQLQry);
            }

            DataTable dtbl7 = new DataTable();
            lsSQL = "Select * from " + lsTempTBL;
            dtbl7 = csReportFlex.FillDataSetForReport((DbToken)Session["DbToken"], lsSQL, "TblLable");
            DataSet ds = new DataSet();
            ds.Tables.Clear();
            ds.Tables.Add(dtbl7);
            return ds;
        }

        /// <summary>
        /// Returns the filled workbook, or null after showing an error prompt; callers skip output
        /// on null.
        /// </summary>
        private ExcelFile CreateReport(WebLabelWizard.ReportType reportType)
        {
            try
            {
                XlsFile Result = new XlsFile(true);
                string lsSQL = "";
                lsSQL = "Select top 1 * from  LBLWIZSETUP Where RTRIM(Temp_Name)='" + this.ddlTemplateSelection.SelectedItem.Text.TrimEnd().Replace("'", "''") + "' ";

                DataTable dtbl = new DataTable();
                dtbl = csReportFlex.FillDataSetForReport((DbToken)Session["DbToken"], lsSQL, "TableSettings");

                int iPrintCol = 0;
                int iPrinRow = 0;
                string lsPState = "";
                string lsPSize = "";
                double esPageWidth = 0;
                double elPageHeight = 0;

                foreach (DataRow dr in dtbl.Rows)
                {
                    iPrintCol = Convert.ToInt32(dr["PRINTCOLCOUNT"].ToString());
                    iPrinRow = Convert.ToInt32(dr["PRINTROWCOUNT"].ToString());
                    lsPState = dr["PAPERSIZENAME"].ToString().TrimEnd();
                    lsPSize = dr["XLSTEMPNAME"].ToString().TrimEnd();
                    esPageWidth = Convert.ToDouble(dr["PAPERWIDTH"].ToString());
                    elPageHeight = Convert.ToDouble(dr["PAPERHEIGHT"].ToString());
                }

                // XLSTEMPNAME from the setup row, held in lsPSize, names the template workbook
                // inside the Template folder.
                string strTemplate = "Template/" + lsPSize;
                if (!string.IsNullOrEmpty(strTemplate))
                {
                    Result.Open(MapPath(strTemplate));
                    using (var fr = new FlexCelReport())
                    {
                        DataSet dsXLS = new DataSet();
                        dsXLS = LoadData(reportType);
                        if (dsXLS != null)
                        {
                            // The DataSet's table is handed to FlexCelReport, and Run fills the
                            // opened template with its rows.
                            fr.AddTable(dsXLS);
                        }
                        fr.Run(Result);
                        return Result;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception exc)
            {
                // Out-of-memory is recognised only by text in the exception message; it triggers a
                // garbage collection and a prompt to shorten the date range.
                if (exc.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(Page, exc.Message);
                    return null;
                }
            }
        }
        #endregion
        #region "Button Actions"

        /// <summary>
        /// Swaps the selection table for the viewer and Back button; btnBack_onclick undoes these
        /// visibility changes.
        /// </summary>
        protected void btnPreview_onclick(object sender, EventArgs e)
        {
            tblselection.Visible = false;
            btnBack.Visible = true;

            var sFileName = "Template/LMS.template.xls";
            sFileName = this.MapPath(sFileName);
            var excelFile = CreateReport(ReportType.PivotTable);

            this.FlexCelAspViewerEmployee.Visible = true;

            if (excelFile != null)
            {
                // FlexCel sheet indexes start at 1, so this shows the first sheet.
                excelFile.ActiveSheet = 1;
                this.FlexCelAspViewerEmployee.HtmlExport.Workbook = excelFile;
            }
            this.btnPreview.Visible = false;
        }

        protected void btnExportExcel_onclick(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel, ReportType.PivotTable);
        }

        protected void btnExportPDF_onclick(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF, ReportType.PivotTable);
        }

        /// <summary>
        /// Both formats stream the workbook through memory as an attachment named "Label Printing
        /// Wizard". Response.End stops the page after writing, so nothing else renders. A null
        /// workbook from CreateReport sends nothing.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat, ReportType reportType)
        {
            var sFileName = "Template/LMS.template.xls";
            sFileName = this.MapPath(sFileName);
            var excelFile = CreateReport(reportType);

            if (excelFile != null)
            {
                using (var stream = new MemoryStream())
                {
                    var sPrintFileName = "Label Printing Wizard";
                    var fileFormat = reportFormat;
                    switch (fileFormat)
                    {
                        case ReportFormat.PDF:
                            using (var pdf = new FlexCelPdfExport())
                            {
                                // GetTPaperSize runs the setup query again for the selected
                                // template.
                                var tPaperSize = GetTPaperSize(reportType);
                                // The PDF page size comes from the PAPERSIZENAME of the chosen
                                // template; a name with no predefined size uses the workbook's.
                                pdf.PageSize = tPaperSize == TPaperSize.Undefined ? excelFile.PrintPaperDimensions : new TPaperDimensions(tPaperSize);
                                // ReplaceAllFonts substitutes standard PDF fonts for the
                                // workbook's fonts.
                                pdf.FontMapping = TFontMapping.ReplaceAllFonts;

                                excelFile.ActiveSheet = 1;
                                pdf.Workbook = excelFile;
                                pdf.BeginExport(stream);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                // The stream is rewound after export so its full length and bytes
                                // are sent.
                                stream.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + sPrintFileName + ".pdf");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());
                                Response.End();
                            }
                            break;
                        default:

                            excelFile.PrintPaperDimensions.Height = 5.0f;
                            excelFile.PrintPaperDimensions.Width = 5.0f;

                            // The Excel download saves the workbook as filled, after setting the
                            // 5.0 print dimensions.
                            excelFile.Save(stream);
                            stream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + sPrintFileName + ".xls");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(stream.ToArray());
                            Response.End();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Maps PAPERSIZENAME by exact, case-sensitive match after trimming trailing spaces.
        /// "Letter", "Letter Rotated", "A4" and "A4 Rotated" map to their sizes, and "Mini Address
        /// - 2160" maps to Undefined so the PDF uses the workbook's own dimensions. Any other name,
        /// including the empty name left when no setup row matches, gives A4.
        /// </summary>
        private TPaperSize GetTPaperSize(ReportType reportType)
        {

            string lsSQL = "Select top 1 * from  LBLWIZSETUP Where RTRIM(Temp_Name)='" + this.ddlTemplateSelection.SelectedItem.Text.TrimEnd().Replace("'", "''") + "' ";

            DataTable dtbl = new DataTable();
            dtbl = csReportFlex.FillDataSetForReport((DbToken)Session["DbToken"], lsSQL, "TableSetting");

            int iPrintCol = 0;
            int iPrinRow = 0;
            string lsPState = "";
            string lsPSize = "";
            double esPageWidth = 0;
            double elPageHeight = 0;

            foreach (DataRow dr in dtbl.Rows)
            {
                iPrintCol = Convert.ToInt32(dr["PRINTCOLCOUNT"].ToString());
                iPrinRow = Convert.ToInt32(dr["PRINTROWCOUNT"].ToString());
                lsPState = dr["PAPERSIZENAME"].ToString().TrimEnd();
                lsPSize = dr["XLSTEMPNAME"].ToString().TrimEnd();
                esPageWidth = Convert.ToDouble(dr["PAPERWIDTH"].ToString());
                elPageHeight = Convert.ToDouble(dr["PAPERHEIGHT"].ToString());
            }

            if (lsPState == "Letter")
            {
                return TPaperSize.Letter;
            }
            else if (lsPState == "Letter Rotated")
            {
                return TPaperSize.Letter_Rotated;
            }
            else if (lsPState == "A4")
            {
                return TPaperSize.A4;
            }
            else if (lsPState == "A4 Rotated")
            {
                return TPaperSize.A4_Rotated;
            }
            else if (lsPState == "Mini Address - 2160")
            {
                return TPaperSize.Undefined;
            }
            else
            {
                return TPaperSize.A4;
            }

        }

        /// <summary>
        /// Restores the selection view that btnPreview_onclick hid.
        /// </summary>
        protected void btnBack_onclick(object sender, EventArgs e)
        {
            this.FlexCelAspViewerEmployee.Visible = false;
            this.tblselection.Visible = true;
            this.btnBack.Visible = false;
            this.btnPreview.Visible = true;
        }


        #endregion

        protected void ddlTemplateSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            //update paper size value

            DataTable dtbl = new DataTable();
            // This lookup matches the item's Value, while the report methods match its Text. Both
            // must equal TEMP_NAME for the paper size label and the generated report to describe
            // the same template.
            string lsSQL = "Select top 1 TEMP_NAME, PAPERSIZENAME from LBLWIZSETUP  Where RTRIM(TEMP_NAME)='" + this.ddlTemplateSelection.SelectedItem.Value.TrimEnd().Replace("'", "''") + "' ";

            dtbl = csReportFlex.FillDataSetForReport((DbToken)Session["DbToken"], lsSQL, "DDLTemplate");

            // Rows[0] throws when no setup row matches the selected value.
            this.LblPaperSize.Text = dtbl.Rows[0]["PAPERSIZENAME"].ToString().TrimEnd();


        }
    }
}
