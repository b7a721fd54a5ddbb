using System;
using System.Web.UI;

namespace Lorrerex.eSolution.Controls
{
    /// <summary>The tree of menu links inside a left-menu panel.</summary>
    [ToolboxData("<{0}:UltraWebTree runat=server></{0}:UltraWebTree>")]
    public class UltraWebTree : Infragistics.WebUI.UltraWebNavigator.UltraWebTree
    {
    }

    /// <summary>One menu link of an UltraWebTree.</summary>
    public class Node : Infragistics.WebUI.UltraWebNavigator.Node
    {
    }
}
