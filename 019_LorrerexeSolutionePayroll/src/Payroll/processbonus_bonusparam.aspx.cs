/*
 * Builds Excel bonus-trial and error reports for a payroll page by combining Aspose.Cells and
 * FlexCel. CreateReport chooses a template from the report-order dropdown and uses Aspose.Cells to
 * restyle number cells and write FlexCel tags and grouping expressions into it. It then saves that
 * template back to disk, sorts the trial detail rows, and has FlexCel open the same file and fill
 * it from a DataSet and header values. FlexCel reads the file Aspose just saved, so each Save must
 * run before xlsAdapter.Open. CreateErrReport reads the process message log through
 * PayrollRunAdapter and fills a fixed error template the same way.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using Aspose.Cells;

using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;
using FlexCel.Pdf;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class processbonus_bonusparam : EPayrollBasePage
    {
        /// <summary>
        /// Returns the filled in-memory workbook, or null if the template path is empty. Dropdown
        /// values "1" to "12" pick the template, the grouping fields and the sort column. Any other
        /// value skips every branch, so the default template is filled as it is on disk and the
        /// rows stay in their incoming order.
        /// </summary>
        public FlexCel.Core.ExcelFile CreateReport()
        {
            FlexCel.XlsAdapter.XlsFile xlsAdapter = new FlexCel.XlsAdapter.XlsFile(true);



            // Default template, kept by values "1", "2", "10", "11", "12" and by unmatched values;
            // the other branches replace it.
            string filename = "Reports/BonusTrialReport.xls";

            //Get the CompanyCode 
            string COMPANYCODE = "EXAMPLE CORPORATION ";
            string COMPANYNAME;

            // A null or empty _COMPANYNAME falls back to _COMPANYCODE for the report heading.
            if (!string.IsNullOrEmpty(_COMPANYNAME))
                COMPANYNAME = _COMPANYNAME;
            else
                COMPANYNAME = _COMPANYCODE;

            DataSet ds = new DataSet();

            // dt starts as the same object as dtTrialDetail, so this rename also renames
            // dtTrialDetail. The sorted copies made by ToTable keep this name, so FlexCel finds
            // the rows as "dtbonutrial" whichever branch ran.
            DataTable dt = dtTrialDetail;
            dt.TableName = "dtbonutrial";

            Range titleRng;
            // With only NumberFormat set, ApplyStyle copies just the number format from the chosen
            // style cell. Fonts, borders and fills in the range stay as the template has them.
            StyleFlag flag = new StyleFlag();
            flag.NumberFormat = true;
            string TITLEMARK;
           

         

            // Two-level layout grouped by company, then department.
            if (ddlBonusReportOrder.SelectedValue == "1" || ddlBonusReportOrder.SelectedValue == "2")
            {
                // Server.MapPath resolves the relative template path against the current page's
                // virtual folder, giving the physical file that is opened here and overwritten by
                // Save below.
                string path = Server.MapPath(filename);
                Aspose.Cells.Workbook workbook = new Workbook();
                workbook.Open(path);

                Worksheets collection = workbook.Worksheets;
                Worksheet worksheet1 = collection[0];
                Worksheet worksheet2 = collection[1];

                //Assigning values to Worksheet1's cells.
                Cells cells1 = worksheet1.Cells;
                // CreateRange takes zero-based first row, first column, row count and column
                // count. So (13, 11, 10, 7) covers Excel rows 14 to 23 and columns L to R.
                titleRng = worksheet1.Cells.CreateRange(13, 11, 10, 7);

                // When NoDecimal is "F", the number format comes from G1; any other value takes it
                // from H1. The same choice is applied to E14 and K23, which lie outside the range.
                titleRng.ApplyStyle(EPayrollSession.NoDecimal == "F" ? cells1["G1"].GetStyle() : cells1["H1"].GetStyle(), flag);
                cells1["E14"].SetStyle(EPayrollSession.NoDecimal == "F" ? cells1["G1"].GetStyle() : cells1["H1"].GetStyle());
                cells1["K23"].SetStyle(EPayrollSession.NoDecimal == "F" ? cells1["G1"].GetStyle() : cells1["H1"].GetStyle());
                // A12 and A13 receive the FlexCel tags for the outer (MAIN) and inner (MID) group
                // headings.
                cells1[11, 0].PutValue("<#MAIN.COMPANY>");
                cells1[12, 0].PutValue("<#MID.DEPARTMENT>");
                // J16 and J18 label the inner and outer subtotal rows. They must stay in step with
                // the tags in A12 and A13.
                cells1[15, 9].PutValue("Department Total:");
                cells1[17, 9].PutValue("Company Total:");

                //Assigning values to Worksheet2's cells.
                Cells cells2 = worksheet2.Cells;
                // Column C of the second sheet receives FlexCel config expressions. Row 11 defines
                // the distinct companies and row 12 the distinct company and department pairs.
                // Rows 15 to 17 relate those bands, so the field names here must match the MAIN
                // and MID tags on sheet one.
                cells2[10, 2].PutValue("DISTINCT(COMPANY)");
                cells2[11, 2].PutValue("DISTINCT(COMPANY;DEPARTMENT)");
                cells2[14, 2].PutValue("COMPANY->COMPANY");
                cells2[15, 2].PutValue("COMPANY->COMPANY");
                cells2[16, 2].PutValue("DEPARTMENT->DEPARTMENT");

                // "1" sorts by EMP_NAME and "2" by EMP_NO. ToTable builds a new sorted table that
                // replaces dt, so dtTrialDetail keeps its original order.
                if (ddlBonusReportOrder.SelectedValue == "1")
                {
                    DataView dv = new DataView(dt);
                    dv.Sort = "EMP_NAME";
                    dt = dv.ToTable();
                }
                else if (ddlBonusReportOrder.SelectedValue == "2")
                {
                    DataView dv = new DataView(dt);
                    dv.Sort = "EMP_NO";
                    dt = dv.ToTable();
                }
                // Writes the edited template over the file at path. The FlexCel Open below reads
                // this saved file, and the edits stay in the template for later requests.
                workbook.Save(path);
            }
            else if (ddlBonusReportOrder.SelectedValue == "3" || ddlBonusReportOrder.SelectedValue == "4")
            {
                // Single-level layout grouped by department only, using a shorter template.
                filename = "Reports/BonusTrialReport2.xls";

                string path = Server.MapPath(filename);
                Aspose.Cells.Workbook workbook = new Workbook();
                workbook.Open(path);

                Worksheets collection = workbook.Worksheets;
                Worksheet worksheet1 = collection[0];
                Worksheet worksheet2 = collection[1];

                //Assigning values to Worksheet1's cells.
                Cells cells1 = worksheet1.Cells;
                // (12, 11, 7, 7) covers Excel rows 13 to 19, columns L to R. That matches the E13
                // and K19 cells styled next.
                titleRng = worksheet1.Cells.CreateRange(12, 11, 7, 7);

                titleRng.ApplyStyle(EPayrollSession.NoDecimal == "F" ? cells1["G1"].GetStyle() : cells1["H1"].GetStyle(), flag);
                cells1["E13"].SetStyle(EPayrollSession.NoDecimal == "F" ? cells1["G1"].GetStyle() : cells1["H1"].GetStyle());
                cells1["K19"].SetStyle(EPayrollSession.NoDecimal == "F" ? cells1["G1"].GetStyle() : cells1["H1"].GetStyle());
                cells1[11, 0].PutValue("<#MID.DEPARTMENT>");
                cells1[14, 9].PutValue("Department Total:");

                //Assigning values to Worksheet2's cells.
                Cells cells2 = worksheet2.Cells;
                cells2[11, 2].PutValue("DISTINCT(DEPARTMENT)");
                cells2[14, 2].PutValue("DEPARTMENT->DEPARTMENT");
                
                if (ddlBonusReportOrder.SelectedValue == "3")
                {
                    DataView dv = new DataView(dt);
                    dv.Sort = "EMP_NAME";
                    dt = dv.ToTable();
                }
                else if (ddlBonusReportOrder.SelectedValue == "4")
                {
                    DataView dv = new DataView(dt);
                    dv.Sort = "EMP_NO";
                    dt = dv.ToTable();
                }
                workbook.Save(path);
            }
            else if (ddlBonusReportOrder.SelectedValue == "5" || ddlBonusReportOrder.SelectedValue == "6")
            {
                // Flat layout with no grouping. Only the first sheet is edited, and no tags or
                // config expressions are written.
                filename = "Reports/BonusTrialReport3.xls";

                string path = Server.MapPath(filename);
                Aspose.Cells.Workbook workbook = new Workbook();
                workbook.Open(path);

                Worksheets collection = workbook.Worksheets;
                Worksheet worksheet1 = collection[0];

                //Assigning values to Worksheet1's cells.
                Cells cells1 = worksheet1.Cells;
                // (11, 11, 7, 7) covers Excel rows 12 to 18, columns L to R.
                titleRng = worksheet1.Cells.CreateRange(11, 11, 7, 7);

                titleRng.ApplyStyle(EPayrollSession.NoDecimal == "F" ? cells1["G1"].GetStyle() : cells1["H1"].GetStyle(), flag);
                cells1["E13"].SetStyle(EPayrollSession.NoDecimal == "F" ? cells1["G1"].GetStyle() : cells1["H1"].GetStyle());
                cells1["K18"].SetStyle(EPayrollSession.NoDecimal == "F" ? cells1["G1"].GetStyle() : cells1["H1"].GetStyle());
                
                // Saving before sorting is harmless here: the sort only changes dt in memory,
                // never the workbook.
                workbook.Save(path);

                // Here the mapping is reversed from the other pairs: "5" sorts by EMP_NO and "6"
                // by EMP_NAME.
                if (ddlBonusReportOrder.SelectedValue == "5")
                {
                    DataView dv = new DataView(dt);
                    dv.Sort = "EMP_NO";
                    dt = dv.ToTable();
                }
                else if (ddlBonusReportOrder.SelectedValue == "6")
                {
                    DataView dv = new DataView(dt);
                    dv.Sort = "EMP_NAME";
                    dt = dv.ToTable();
                }
            }
            else if (ddlBonusReportOrder.SelectedValue == "7")
            {
                // Reuses the single-level template, grouped by cost centre and always sorted by
                // EMP_NO.
                filename = "Reports/BonusTrialReport2.xls";

                string path = Server.MapPath(filename);
                Aspose.Cells.Workbook workbook = new Workbook();
                workbook.Open(path);

                Worksheets collection = workbook.Worksheets;
                Worksheet worksheet1 = collection[0];
                Worksheet worksheet2 = collection[1];

                //Assigning values to Worksheet1's cells.
                Cells cells1 = worksheet1.Cells;
                titleRng = worksheet1.Cells.CreateRange(12, 11, 7, 7);

                titleRng.ApplyStyle(EPayrollSession.NoDecimal == "F" ? cells1["G1"].GetStyle() : cells1["H1"].GetStyle(), flag);
                cells1["E13"].SetStyle(EPayrollSession.NoDecimal == "F" ? cells1["G1"].GetStyle() : cells1["H1"].GetStyle());
                cells1["K19"].SetStyle(EPayrollSession.NoDecimal == "F" ? cells1["G1"].GetStyle() : cells1["H1"].GetStyle());
                // Overwrites the same A12 and J15 cells that the department layout uses. Whichever
                // branch ran last leaves its grouping in the saved file.
                cells1[11, 0].PutValue("<#MID.COSTCENTRE>");
                cells1[14, 9].PutValue("CostCenter Total:");

                //Assigning values to Worksheet2's cells.
                Cells cells2 = worksheet2.Cells;
                cells2[11, 2].PutValue("DISTINCT(COSTCENTRE)");
                cells2[14, 2].PutValue("COSTCENTRE->COSTCENTRE");

               
                DataView dv = new DataView(dt);
                dv.Sort = "EMP_NO";
                dt = dv.ToTable();
               
               
                workbook.Save(path);
            }
            else if (ddlBonusReportOrder.SelectedValue == "8")
            {
                // Single-level template grouped by appraisal grade and always sorted by EMP_NAME.
                filename = "Reports/BonusTrialReport2.xls";

                string path = Server.MapPath(filename);
                Aspose.Cells.Workbook workbook = new Workbook();
                workbook.Open(path);

                Worksheets collection = workbook.Worksheets;
                Worksheet worksheet1 = collection[0];
                Worksheet worksheet2 = collection[1];

                //Assigning values to Worksheet1's cells.
                Cells cells1 = worksheet1.Cells;
                titleRng = worksheet1.Cells.CreateRange(12, 11, 7, 7);

                titleRng.ApplyStyle(EPayrollSession.NoDecimal == "F" ? cells1["G1"].GetStyle() : cells1["H1"].GetStyle(), flag);
                cells1["E13"].SetStyle(EPayrollSession.NoDecimal == "F" ? cells1["G1"].GetStyle() : cells1["H1"].GetStyle());
                cells1["K19"].SetStyle(EPayrollSession.NoDecimal == "F" ? cells1["G1"].GetStyle() : cells1["H1"].GetStyle());
                cells1[11, 0].PutValue("<#MID.APPGRADE>");
                cells1[14, 9].PutValue("Appr Grade Total:");

                //Assigning values to Worksheet2's cells.
                Cells cells2 = worksheet2.Cells;
                cells2[11, 2].PutValue("DISTINCT(APPGRADE)");
                cells2[14, 2].PutValue("APPGRADE->APPGRADE");

                DataView dv = new DataView(dt);
                dv.Sort = "EMP_NAME";
                dt = dv.ToTable();

                workbook.Save(path);
            }
            else if (ddlBonusReportOrder.SelectedValue == "9")
            {
                // Single-level template grouped by section. No sort is applied, so rows keep the
                // order they had in dtTrialDetail.
                filename = "Reports/BonusTrialReport2.xls";

                string path = Server.MapPath(filename);
                Aspose.Cells.Workbook workbook = new Workbook();
                workbook.Open(path);

                Worksheets collection = workbook.Worksheets;
                Worksheet worksheet1 = collection[0];
                Worksheet worksheet2 = collection[1];

                //Assigning values to Worksheet1's cells.
                Cells cells1 = worksheet1.Cells;
                titleRng = worksheet1.Cells.CreateRange(12, 11, 7, 7);

                titleRng.ApplyStyle(EPayrollSession.NoDecimal == "F" ? cells1["G1"].GetStyle() : cells1["H1"].GetStyle(), flag);
                cells1["E13"].SetStyle(EPayrollSession.NoDecimal == "F" ? cells1["G1"].GetStyle() : cells1["H1"].GetStyle());
                cells1["K19"].SetStyle(EPayrollSession.NoDecimal == "F" ? cells1["G1"].GetStyle() : cells1["H1"].GetStyle());
                cells1[11, 0].PutValue("<#MID.SECTION>");
                cells1[14, 9].PutValue("Section Total:");

                //Assigning values to Worksheet2's cells.
                Cells cells2 = worksheet2.Cells;
                cells2[11, 2].PutValue("DISTINCT(SECTION)");
                cells2[14, 2].PutValue("SECTION->SECTION");

                workbook.Save(path);
            }
            else if (ddlBonusReportOrder.SelectedValue == "10")
            {
                // Two-level template with department outside and cost centre inside, always sorted
                // by EMP_NO.
                filename = "Reports/BonusTrialReport.xls";

                string path = Server.MapPath(filename);
                Aspose.Cells.Workbook workbook = new Workbook();
                workbook.Open(path);

                Worksheets collection = workbook.Worksheets;
                Worksheet worksheet1 = collection[0];
                Worksheet worksheet2 = collection[1];

                //Assigning values to Worksheet1's cells.
                Cells cells1 = worksheet1.Cells;
                titleRng = worksheet1.Cells.CreateRange(13, 11, 10, 7);

                titleRng.ApplyStyle(EPayrollSession.NoDecimal == "F" ? cells1["G1"].GetStyle() : cells1["H1"].GetStyle(), flag);
                cells1["E14"].SetStyle(EPayrollSession.NoDecimal == "F" ? cells1["G1"].GetStyle() : cells1["H1"].GetStyle());
                cells1["K23"].SetStyle(EPayrollSession.NoDecimal == "F" ? cells1["G1"].GetStyle() : cells1["H1"].GetStyle());
                cells1[11, 0].PutValue("<#MAIN.DEPARTMENT>");
                cells1[12, 0].PutValue("<#MID.COSTCENTRE>");
                cells1[15, 9].PutValue("CostCenter Total:");
                cells1[17, 9].PutValue("Department Total:");

                //Assigning values to Worksheet2's cells.
                Cells cells2 = worksheet2.Cells;
                cells2[10, 2].PutValue("DISTINCT(DEPARTMENT)");
                cells2[11, 2].PutValue("DISTINCT(DEPARTMENT;COSTCENTRE)");
                cells2[14, 2].PutValue("DEPARTMENT->DEPARTMENT");
                cells2[15, 2].PutValue("DEPARTMENT->DEPARTMENT");
                cells2[16, 2].PutValue("COSTCENTRE->COSTCENTRE");

                
                    DataView dv = new DataView(dt);
                    dv.Sort = "EMP_NO";
                    dt = dv.ToTable();
               
                workbook.Save(path);
            }
            else if (ddlBonusReportOrder.SelectedValue == "11" || ddlBonusReportOrder.SelectedValue == "12")
            {
                // filename still holds the default two-level template here. The layout groups by
                // company, then cost centre.
                string path = Server.MapPath(filename);
                Aspose.Cells.Workbook workbook = new Workbook();
                workbook.Open(path);

                Worksheets collection = workbook.Worksheets;
                Worksheet worksheet1 = collection[0];
                Worksheet worksheet2 = collection[1];

                //Assigning values to Worksheet1's cells.
                Cells cells1 = worksheet1.Cells;
                titleRng = worksheet1.Cells.CreateRange(13, 11, 10, 7);

                titleRng.ApplyStyle(EPayrollSession.NoDecimal == "F" ? cells1["G1"].GetStyle() : cells1["H1"].GetStyle(), flag);
                cells1["E14"].SetStyle(EPayrollSession.NoDecimal == "F" ? cells1["G1"].GetStyle() : cells1["H1"].GetStyle());
                cells1["K23"].SetStyle(EPayrollSession.NoDecimal == "F" ? cells1["G1"].GetStyle() : cells1["H1"].GetStyle());
                cells1[11, 0].PutValue("<#MAIN.COMPANY>");
                cells1[12, 0].PutValue("<#MID.COSTCENTRE>");
                cells1[15, 9].PutValue("Cost Center Total:");
                cells1[17, 9].PutValue("Company Total:");

                //Assigning values to Worksheet2's cells.
                Cells cells2 = worksheet2.Cells;
                cells2[10, 2].PutValue("DISTINCT(COMPANY)");
                cells2[11, 2].PutValue("DISTINCT(COMPANY;COSTCENTRE)");
                cells2[14, 2].PutValue("COMPANY->COMPANY");
                cells2[15, 2].PutValue("COMPANY->COMPANY");
                cells2[16, 2].PutValue("COSTCENTRE->COSTCENTRE");

                if (ddlBonusReportOrder.SelectedValue == "1")
                {
                    DataView dv = new DataView(dt);
                    dv.Sort = "EMP_NAME";
                }
                else if (ddlBonusReportOrder.SelectedValue == "2")
                {
                    DataView dv = new DataView(dt);
                    dv.Sort = "EMP_NO";
                }
                workbook.Save(path);
            }

            // A DataTable can belong to only one DataSet. Where no sort ran, dt is still
            // dtTrialDetail, which must not already sit in another DataSet or Add throws.
            ds.Tables.Add(dt);
            ds.AcceptChanges();

            // Country "MALAYSIA" gives the column title "Employer EPF"; any other value, including
            // null, gives "Employer CPF".
            TITLEMARK = EPayrollSession.Country == "MALAYSIA" ? "Employer EPF" : "Employer CPF";

            if (!String.IsNullOrEmpty(filename))
            {
                // Opens the template as Aspose saved it above. FlexCel then fills this in-memory
                // copy.
                xlsAdapter.Open(MapPath(filename));
                using (FlexCelReport fr = new FlexCelReport())
                {
                    
                    if (ds != null)
                    {
                        // FlexCel registers each table by its TableName, so the template's tags
                        // refer to "dtbonutrial".
                        fr.AddTable(ds);
                        fr.SetValue("CompanyName", COMPANYNAME);
                        // Each header value reads row 0 of dtTrialHeader, so it needs at least one
                        // row; later rows are ignored. A DBNull field turns into an empty string.
                        fr.SetValue("UserID", dtTrialHeader.Rows[0]["USERID"].ToString());
                        fr.SetValue("BONUSRUNDATE", dtTrialHeader.Rows[0]["BONUSRUNDATE"].ToString());
                        fr.SetValue("PAYBONUSBASE", dtTrialHeader.Rows[0]["BONUSPAYBASED"].ToString());
                        fr.SetValue("BONUSPAYMENTMETHOD", dtTrialHeader.Rows[0]["BONUSPAYMETHOD"].ToString());
                        fr.SetValue("BONUSCODE", dtTrialHeader.Rows[0]["BONUSCODE"].ToString());
                        fr.SetValue("BONUSFACTOR", dtTrialHeader.Rows[0]["BONUSFACTOR"].ToString());
                        fr.SetValue("CUTOFFDAY", dtTrialHeader.Rows[0]["CUTOFFDAY"].ToString());
                        fr.SetValue("QUERY", dtTrialHeader.Rows[0]["QUERY"].ToString());
                        // Unboxing to int throws when the session key is missing, and also when it
                        // holds anything other than a boxed int.
                        fr.SetValue("TEMPCOUNT", ((int)Session["EMPSTATSCOUNT"]).ToString());
                        fr.SetValue("MAIN_CODE", dtTrialHeader.Rows[0]["MAIN_CODE"].ToString());
                        fr.SetValue("VARBONUS_CODE1", dtTrialHeader.Rows[0]["VARBONUS_CODE1"].ToString());
                        fr.SetValue("VARBONUS_CODE2", dtTrialHeader.Rows[0]["VARBONUS_CODE2"].ToString());
                        // Day and month are zero-padded to two digits, so day 5 of month 3 gives
                        // "05/03/" followed by the four-digit year. Each char '/' joins as text
                        // because the left operand is already a string.
                        fr.SetValue("PRINTDATETIME", DateTime.Now.Day.ToString().PadLeft(2, '0') + '/' + DateTime.Now.Month.ToString().PadLeft(2, '0') + '/' + DateTime.Now.Year.ToString());
                        fr.SetValue("ColumnTitle", TITLEMARK);
                        // Run expands the tags and bands in the in-memory workbook only. The
                        // template file is not written by FlexCel.
                        fr.Run(xlsAdapter);
                        // These flags are set only when a workbook is returned, never on the null
                        // paths.
                        bonusReport = true;
                        festReport = false;
                        return xlsAdapter;
                    }
                    else
                        return null;
                }
            }
            else
            {
                // Shows a prompt to the user and returns null, which callers must check before
                // using the result.
                MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return null;
            }

        }

        /// <summary>
        /// Fills the error template from the message log of the current period and cycle for the
        /// "PROCESS" stage. It returns the in-memory workbook, or null if the template path is
        /// empty.
        /// </summary>
        public FlexCel.Core.ExcelFile CreateErrReport()
        {
            PayrollRunAdapter prAdapter = new PayrollRunAdapter();
            // Both queries below use the same PERIOD, CYCLE, "PROCESS" and iMessageLogID, so the
            // rows and the count describe the same log. The trailing false goes only to the row
            // query.
            prAdapter.OpenDB();
            DataTable dt = prAdapter.GetMessageLog(this.PERIOD, this.CYCLE, "PROCESS", iMessageLogID, false);
            int errCount = prAdapter.GetMessageLogCount(this.PERIOD, this.CYCLE, "PROCESS", iMessageLogID);

            FlexCel.XlsAdapter.XlsFile xlsAdapter = new FlexCel.XlsAdapter.XlsFile(true);
            string filename = "Reports/ErrorReport.xls";

            //Get the CompanyCode 
            string COMPANYCODE = "EXAMPLE CORPORATION ";
            // Fallback chain: session company name, then session company code, then the fixed
            // constant. With both session keys null, the heading is "EXAMPLE CORPORATION ".
            string COMPANYCODE1 = Session["COMPANYCODE"] != null ? (string)Session["COMPANYCODE"] : COMPANYCODE;
            string COMPANYNAME = Session["COMPANYNAME"] != null ? (string)Session["COMPANYNAME"] : COMPANYCODE1;

            // The template's tags refer to the table as "dtErrorLog".
            dt.TableName = "dtErrorLog";
            DataSet ds = new DataSet();
            ds.Tables.Add(dt);
            ds.AcceptChanges();

            if (!String.IsNullOrEmpty(filename))
            {
                xlsAdapter.Open(MapPath(filename));
                using (FlexCelReport fr = new FlexCelReport())
                {

                    if (ds != null)
                    {
                        fr.AddTable(ds);
                        fr.SetValue("CompanyName", COMPANYNAME);
                        fr.SetValue("UserID", EPayrollSession.sUserId);
                        // The count comes from its own query rather than dt.Rows.Count, so it
                        // follows whatever GetMessageLogCount counts.
                        fr.SetValue("ErrorCount", errCount);
                        fr.SetValue("Period", PERIOD + '/' + CYCLE);
                        fr.Run(xlsAdapter);
                        // Marks the bonus error report as the one produced and clears the special
                        // and fest error flags. This happens only on the path that returns a
                        // workbook.
                        bonusError = true;
                        specialError = false;
                        festError = false;
                        return xlsAdapter;
                    }
                    else
                        return null;
                }
            }
            else
            {
                MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return null;
            }
        }
    }
}
