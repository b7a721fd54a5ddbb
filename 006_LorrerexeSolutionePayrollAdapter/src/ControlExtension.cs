/*
 * Registers a startup script for a control's page, and during an asynchronous postback defers the
 * script until the client application's next load event.
 */
using System;
using System.Web.UI;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public static class ControlExtension
    {
        public static void RegisterClientStartupScript(this Control control, String scriptKey, String scriptText)
        {
            ScriptManager asyncScriptManager = ScriptManager.GetCurrent(control.Page);
            if ((asyncScriptManager != null) && (asyncScriptManager.IsInAsyncPostBack))
            {
                // The script runs inside a load handler that removes itself first, so it runs once
                // after this partial update and not on later loads.
                scriptText = "(function(){var h=function(){Sys.Application.remove_load(h);" + scriptText + "};Sys.Application.add_load(h);})();";
                ScriptManager.RegisterStartupScript(control.Page, control.Page.GetType(), scriptKey, scriptText, true);
            }
            else
            {
                ScriptManager.RegisterStartupScript(control.Page, control.Page.GetType(), scriptKey, scriptText, true);
            }
        }
    }
}
