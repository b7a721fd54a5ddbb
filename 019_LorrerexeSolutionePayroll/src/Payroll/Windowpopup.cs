/*
 * Builds a JavaScript snippet that opens a popup browser window at a chosen path, and registers it
 * as a startup script on an ASP.NET page. The constructor sets full-screen defaults, callers
 * adjust the public properties, and Show() reads those properties, assembles the script and
 * registers it. With bScriptManager set it goes through ScriptManager; otherwise it uses the
 * page's ClientScript.
 */
using System.Web.UI;
namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public class Windowpopup
    {
        // private variables
        private string _sWidth;
        /// <summary>
        /// Width and height hold JavaScript expressions, not pixel counts, because they are pasted
        /// into the script unquoted and evaluated in the browser.
        /// </summary>
        private string _sHeight;
        private string _sLeft;
        /// <summary>
        /// Left and top go inside the quoted window.open feature string, so they must be literal
        /// numbers; an expression here would not be evaluated.
        /// </summary>
        private string _sTop;
        private bool _bScroll;
        private bool _bResizable;

        private System.Web.UI.Page _WebPage;
        private System.Data.DataTable _dtProcessStatus;
        private string _sPath;
        private bool _bScriptManager;

        public string sWidth
        {
            get
            {
                return _sWidth;
            }
            set
            {
                _sWidth = value;
            }
        }

        public string sHeight
        {
            get
            {
                return _sHeight;
            }
            set
            {
                _sHeight = value;
            }
        }

        public string sLeft
        {
            get
            {
                return _sLeft;
            }
            set
            {
                _sLeft = value;
            }
        }

        public string sTop
        {
            get
            {
                return _sTop;
            }
            set
            {
                _sTop = value;
            }
        }

        public bool bScroll
        {
            get
            {
                return _bScroll;
            }
            set
            {
                _bScroll = value;
            }
        }

        public bool bResizable
        {
            get
            {
                return _bResizable;
            }
            set
            {
                _bResizable = value;
            }
        }

        public System.Web.UI.Page WebPage
        {
            get
            {
                return _WebPage;
            }
            set
            {
                _WebPage = value;
            }
        }

        public System.Data.DataTable dtProcessStatus
        {
            get
            {
                return _dtProcessStatus;
            }
            set
            {
                _dtProcessStatus = value;
            }
        }

        public string sPath
        {
            get
            {
                return _sPath;
            }
            set
            {
                _sPath = value;
            }
        }

        public bool bScriptManager
        {
            get
            {
                return _bScriptManager;
            }
            set
            {
                _bScriptManager = value;
            }
        }

        public Windowpopup(System.Web.UI.Page WebPage)
        {
            // Defaults size the window to nearly the whole screen: on a 1920x1080 screen the
            // browser computes 1910x1015 at the top-left corner.
            sWidth = "screen.width  - 10";
            sHeight = "screen.height - 65";
            sLeft = "0";
            sTop = "0";
            bResizable = false;
            bScroll = false;
            this.WebPage = WebPage;
        }

        public bool Show()
        {
            bool bSuccess = false;
            string sResizable;
            string sScroll;

            // window.open feature flags expect "yes" or "no", so the booleans are translated here.
            if (bResizable) sResizable = "yes"; else sResizable = "no";
            if (bScroll) sScroll = "yes"; else sScroll = "no";

            try
            {
                // If the session value is not a DataTable, the cast throws, the catch below
                // swallows it, and Show() returns false without registering anything.
                dtProcessStatus = (System.Data.DataTable)System.Web.HttpContext.Current.Session["dtProStatus"];
                System.Text.StringBuilder sbJs = new System.Text.StringBuilder();
                sbJs.Append("<script language='javascript'>");
                sbJs.Append(" var x = " + sWidth + "; ");
                sbJs.Append(" var y = " + sHeight + "; ");
                // The fixed window name makes repeated calls reuse the same browser window instead
                // of opening new ones.
                sbJs.Append(" var w = window.open('" + sPath + "','PopupWindowOpenNewStatus','left=" + sLeft + ",top=" + sTop + ",toolbar=0,scrollbars=" + sScroll + ",resizable=" + sResizable + ",height=' + y + ',width=' + x);");
                // Navigating and focusing explicitly brings an already-open popup with that name
                // forward and reloads the path.
                sbJs.Append("w.location.href = '" + sPath + "';");
                sbJs.Append("w.focus();");
                sbJs.Append("</script>\t\t\t\t\t ");
                bSuccess = true;
                // Both branches use the same key, and ASP.NET registers only one startup script
                // per type and key, so a second Show() on the same request has no further effect.
                if (_bScriptManager)
                    ScriptManager.RegisterStartupScript(WebPage, typeof(string), "PopUpwindowOpenStatus", sbJs.ToString(), false);
                else
                    WebPage.ClientScript.RegisterStartupScript(RegisteredScriptType.ClientStartupScript.GetType(), "PopUpwindowOpenStatus", sbJs.ToString());
            }
            catch
            {
            }
            return bSuccess;
        }
    }
}
