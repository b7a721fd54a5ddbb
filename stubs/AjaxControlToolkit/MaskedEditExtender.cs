// Part of the AjaxControlToolkit replacement, written for this project from its callers: limits the
// target text box to the length of its Mask.
using System;
using System.Web.UI;

namespace AjaxControlToolkit
{
    public class MaskedEditExtender : ExtenderControlBase
    {
        public string Mask
        {
            get { return (string)(ViewState["Mask"] ?? string.Empty); }
            set { ViewState["Mask"] = value; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Control target = FindTarget(TargetControlID);
            if (Enabled && target != null && Mask.Length > 0) SetAttribute(target, "maxlength", Mask.Replace("\\", "").Length.ToString());
        }
    }
}
