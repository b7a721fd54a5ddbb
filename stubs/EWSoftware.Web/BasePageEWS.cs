// Replacement for the EWSoftware.Web base page, written for this project from its callers: a Page that
// keeps the last error message for the error page (ErrorMessage) and, when CheckForDataChanges is on,
// asks the user before leaving a page whose inputs changed, except through the controls named in
// BypassPromptIds.
using System;
using System.Text;
using System.Web.UI;

namespace EWSoftware.Web
{
    public class BasePageEWS : Page
    {
        /// <summary>The last error message, shown by the error page.</summary>
        public static string ErrorMessage { get; set; } = string.Empty;

        /// <summary>Whether leaving the page with changed inputs asks the user first.</summary>
        public bool CheckForDataChanges { get; set; }

        /// <summary>IDs of the controls that leave the page without asking.</summary>
        public string[] BypassPromptIds { get; set; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (!CheckForDataChanges) return;

            StringBuilder bypass = new StringBuilder();
            foreach (string id in BypassPromptIds ?? new string[0])
            {
                Control control = FindControl(id);
                bypass.Append(bypass.Length == 0 ? "" : ",").Append('\'').Append(control != null ? control.ClientID : id).Append('\'');
            }

            string script =
                "(function(){var changed=false,bypass=false,ids=[" + bypass + "];" +
                "document.addEventListener('change',function(){changed=true;},true);" +
                "document.addEventListener('click',function(e){for(var t=e.target;t;t=t.parentNode){if(ids.indexOf(t.id)>=0){bypass=true;}}},true);" +
                "window.addEventListener('beforeunload',function(e){if(changed&&!bypass){e.returnValue='You have unsaved changes.';return e.returnValue;}bypass=false;});})();";
            ClientScript.RegisterStartupScript(typeof(BasePageEWS), "CheckForDataChanges", script, true);
        }
    }
}
