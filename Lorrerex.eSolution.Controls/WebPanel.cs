using System;
using System.Web.UI;

namespace Lorrerex.eSolution.Controls
{
    /// <summary>A collapsible panel of the left menu: one per menu group, holding the group's tree.</summary>
    [ToolboxData("<{0}:WebPanel runat=server></{0}:WebPanel>")]
    public class WebPanel : Infragistics.WebUI.Misc.WebPanel
    {
    }
}
