using System;
using System.Web.UI;

namespace Lorrerex.eSolution.Controls
{
    /// <summary>
    /// The numeric editor of the payroll pages. Its Value is the number entered, or an empty string when
    /// the editor is empty (the pages test Value.ToString() == "" for that).
    /// </summary>
    [ToolboxData("<{0}:WebNumericEdit runat=server></{0}:WebNumericEdit>")]
    public class WebNumericEdit : Infragistics.WebUI.WebDataInput.WebNumericEdit
    {
        public override object Value
        {
            get { return base.Value ?? string.Empty; }
            set { base.Value = value; }
        }
    }
}
