// Part of the AjaxControlToolkit replacement, written for this project from its callers: page helpers.
using System.Web.UI;

namespace AjaxControlToolkit
{
    public static class Utility
    {
        /// <summary>Puts the focus on the control when the page has loaded in the browser.</summary>
        public static void SetFocusOnLoad(Control control)
        {
            control.Page.ClientScript.RegisterStartupScript(typeof(Utility), "SetFocusOnLoad",
                "var f=document.getElementById(" + System.Web.HttpUtility.JavaScriptStringEncode(control.ClientID, true) + ");if(f&&f.focus)f.focus();", true);
        }
    }
}
