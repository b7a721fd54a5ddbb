// Part of the AjaxControlToolkit replacement, written for this project from its callers: the target button
// asks the user to confirm ConfirmText in the browser before it posts back.
using System;
using System.Web.UI;

namespace AjaxControlToolkit
{
    public class ConfirmButtonExtender : ExtenderControlBase
    {
        public string ConfirmText
        {
            get { return (string)(ViewState["ConfirmText"] ?? string.Empty); }
            set { ViewState["ConfirmText"] = value; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Control target = FindTarget(TargetControlID);
            if (Enabled && target != null) AddClientClick(target, "if(!confirm(" + JsString(ConfirmText) + "))return false;");
        }
    }
}
