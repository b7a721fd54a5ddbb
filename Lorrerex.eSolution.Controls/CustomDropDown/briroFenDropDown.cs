using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CustomDropDown
{
    /// <summary>The drop-down list of the customer report pages.</summary>
    [ToolboxData("<{0}:briroFenDropDown runat=server></{0}:briroFenDropDown>")]
    public class briroFenDropDown : DropDownList
    {
    }
}
