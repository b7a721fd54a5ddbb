// Part of the AjaxControlToolkit replacement, written for this project from its callers: keeps the target
// control in view while the page scrolls (fixed at the top left corner of the window).
using System;
using System.Web.UI;

namespace AjaxControlToolkit
{
    public class AlwaysVisibleControlExtender : ExtenderControlBase
    {
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Control target = FindTarget(TargetControlID);
            if (!Enabled || target == null) return;
            SetStyle(target, "position", "fixed");
            SetStyle(target, "top", "0");
            SetStyle(target, "left", "0");
        }
    }
}
