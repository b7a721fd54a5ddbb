// Part of the AjaxControlToolkit replacement, written for this project from its callers: shows
// WatermarkText in the empty target text box (as its placeholder).
using System;
using System.Web.UI;

namespace AjaxControlToolkit
{
    public class TextBoxWatermarkExtender : ExtenderControlBase
    {
        public string WatermarkText
        {
            get { return (string)(ViewState["WatermarkText"] ?? string.Empty); }
            set { ViewState["WatermarkText"] = value; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Control target = FindTarget(TargetControlID);
            if (Enabled && target != null) SetAttribute(target, "placeholder", WatermarkText);
        }
    }
}
