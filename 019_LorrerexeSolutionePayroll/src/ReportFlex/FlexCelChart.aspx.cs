/*
 * Builds a one-page chart workbook from a fixed template and shows it as HTML in the page's
 * FlexCel viewer. Page_Load calls CreateReport, which opens the template, fills it with the twelve
 * grade rows that LoadData builds in memory, and returns the workbook; no database is read. When
 * report creation fails, CreateReport returns null and Page_Load gives the viewer no workbook.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;


namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class FlexCelChart : EPayrollBasePage
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            ExcelFile xls = CreateReport();

            // A null workbook means CreateReport has already shown a prompt, so the viewer is left
            // untouched.
            if (xls != null)
            {
                // FlexCel sheet indexes start at 1, so this selects the first sheet for the HTML
                // export.
                xls.ActiveSheet = 1;  //Current Sheet
                // The solution name is turned into a physical images/Flexcel folder, which the
                // viewer uses for images the export creates.
                FlexCelAspViewer1.RelativeImagePath = Page.Server.MapPath("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/images/Flexcel");
                FlexCelAspViewer1.HtmlExport.Workbook = xls;
            }
        }

        /// <summary>
        /// Create Excel Report by Flexcel
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);

                string strTemplateFile = "Template/Chart/FlexCelChart.xls";

                if (!string.IsNullOrEmpty(strTemplateFile))
                {
                    xls.Open(Page.MapPath(strTemplateFile));

                    //Create and build the report
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet dsReportData = new DataSet();
                        // The empty DataSet created above is replaced at once by the result of
                        // LoadData.
                        dsReportData = this.LoadData();

                        if (dsReportData != null)
                        {
                            // Tables are registered under their TableName, so the template sees
                            // this data as GRADE.
                            fr.AddTable(dsReportData);
                        }

                        fr.Run(xls);

                        return xls;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(Page, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // A failure while opening the template or running the report is shown to the user
                // and becomes a null result.
                MsgBox.ErrPrompt(Page, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Return sample head counts per grade for the chart
        /// </summary>
        private DataSet LoadData()
        {       
            DataTable dt;
            DataRow dr;

            dt = new DataTable();
            dt.TableName = "GRADE";
            dt.Columns.Add("GRADE", typeof(string));
            dt.Columns.Add("COUNT", typeof(int));

            int input;
            // Produces twelve rows, G1 to G12, where COUNT equals the grade number; for example,
            // G5 has a COUNT of 5.
            for (input = 1; input <= 12; input++)
            {
                dr = dt.NewRow();
                dr["GRADE"] = "G" + input.ToString();
                dr["COUNT"] = input;

                dt.Rows.Add(dr);
            }

            DataSet ds = new DataSet();
            ds.Tables.Add(dt);

            return ds;
        }

    }
}
