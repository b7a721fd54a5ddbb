// Part of the AjaxControlToolkit replacement, written for this project from its callers: a date entry on
// the target text box in the given Format (the text box shows the format as its placeholder);
// SelectedDate reads and writes the text box's date.
using System;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public class CalendarExtender : ExtenderControlBase
    {
        public string Format
        {
            get { return (string)(ViewState["Format"] ?? "d"); }
            set { ViewState["Format"] = value; }
        }

        public DateTime? SelectedDate
        {
            get
            {
                ITextControl target = FindTarget(TargetControlID) as ITextControl;
                DateTime date;
                if (target != null && DateTime.TryParseExact(target.Text, Format, CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
                    return date;
                return (DateTime?)ViewState["SelectedDate"];
            }
            set
            {
                ViewState["SelectedDate"] = value;
                ITextControl target = FindTarget(TargetControlID) as ITextControl;
                if (target != null) target.Text = value.HasValue ? value.Value.ToString(Format, CultureInfo.CurrentCulture) : string.Empty;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Control target = FindTarget(TargetControlID);
            if (Enabled && target != null) SetAttribute(target, "placeholder", Format);
        }
    }
}
