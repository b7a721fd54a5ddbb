/*
 * Fills two combo controls with fixed choices on the first request to the page: the first gets
 * List1 and List2, the second TimeClock and Allowance.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using Infragistics.WebUI.UltraWebChart;


namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public class WebImportMod : Core.EPayrollBasePage
    {
        protected HtmlForm form1;
        protected HtmlGenericControl divmain;
        protected Infragistics.WebUI.UltraWebTab.UltraWebTab UltraWebTab1;
        protected Infragistics.WebUI.WebCombo.WebCombo WebCombo2;
        protected Infragistics.WebUI.WebCombo.WebCombo WebCombo1;
        protected Infragistics.WebUI.UltraWebGrid.UltraWebGrid UltraWebGrid1;

        protected void Page_Load(Object sender, EventArgs e)
        {
            int i = 0;
            // This runs only when the page is not posted back, so on postbacks this code does not
            // touch the rows.
            if (IsPostBack == false)
            {
                // Clearing first means the two Add calls below make exactly rows 0 and 1, so
                // indexing by i reaches the row just added.
                WebCombo1.Rows.Clear();

                WebCombo1.Rows.Add();
                // A new row starts with no cells here, so one is added to make Cells[0] exist
                // before setting its Text and Value.
                WebCombo1.Rows[i].Cells.Add();
                WebCombo1.Rows[i].Cells[0].Text = "List1";
                WebCombo1.Rows[i].Cells[0].Value = "List1";

                i++;
                WebCombo1.Rows.Add();
                WebCombo1.Rows[i].Cells.Add();
                WebCombo1.Rows[i].Cells[0].Text = "List2";
                WebCombo1.Rows[i].Cells[0].Value = "List2";

                // i goes back to 0 because WebCombo2 is cleared too, so its new rows again start
                // at index 0.
                i = 0;
                WebCombo2.Rows.Clear();
                WebCombo2.Rows.Add();
                WebCombo2.Rows[i].Cells.Add();
                WebCombo2.Rows[i].Cells[0].Text = "TimeClock";
                WebCombo2.Rows[i].Cells[0].Value = "TimeClock";

                i++;
                WebCombo2.Rows.Add();
                WebCombo2.Rows[i].Cells.Add();
                WebCombo2.Rows[i].Cells[0].Text = "Allowance";
                WebCombo2.Rows[i].Cells[0].Value = "Allowance";

            }
        }
    }
}
