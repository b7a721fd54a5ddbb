using System;
using System.Web.UI;

namespace Lorrerex.eSolution.Controls
{
    /// <summary>The date chooser of the payroll pages: Value is the chosen DateTime, or null when none is chosen.</summary>
    [ToolboxData("<{0}:WebDateChooser runat=server></{0}:WebDateChooser>")]
    public class WebDateChooser : Infragistics.WebUI.WebSchedule.WebDateChooser
    {
    }
}
