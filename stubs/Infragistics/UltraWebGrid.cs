// Part of the Infragistics WebUI replacement, written for this project from its callers: the grid as a plain
// data-bound HTML table (a GridView whose columns come from the data it is bound to).
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.UltraWebGrid
{
    public class UltraWebGrid : GridView
    {
        public UltraWebGrid()
        {
            AutoGenerateColumns = true;
        }
    }
}
