using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CustomDropDown
{
    /// <summary>The drop-down list of the payroll pages.</summary>
    [ToolboxData("<{0}:ePayrollDropDown runat=server></{0}:ePayrollDropDown>")]
    public class ePayrollDropDown : DropDownList
    {
    }
}
