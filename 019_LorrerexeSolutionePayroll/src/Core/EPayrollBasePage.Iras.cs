using System;
using System.Linq;
using System.Text;
using System.Web.UI;
using Lorrerex.Misc.Utils;

namespace Lorrerex.eSolution.ePayroll.Core
{
    /// <summary>
    /// What the IRAS and IR21 pages call on their base page: the dialogs that load a page in an
    /// iframe (the company/period selection, the registration number setup), the message box with a
    /// width, the (possibly encrypted) query string, the page log and the IRAS character check.
    /// </summary>
    public partial class EPayrollBasePage
    {
        /// <summary>
        /// The saved/updated/deleted messages by number, cast to MsgBoxMessageType.
        /// </summary>
        public enum MessageNumber
        {
            RecordSaved = MsgBoxMessageType.Save,
            RecordUpdated = MsgBoxMessageType.Update,
            RecordDeleted = MsgBoxMessageType.Delete,
        }

        /// <summary>
        /// The page's last error message (IR21 parameter setup: the missing user id).
        /// </summary>
        protected string ErrMsg;

        public void MsgBoxPayroll(Page page, MessageIcon IconType, string CustomMessage, int width, bool showConsole)
        {
            MsgBoxPayroll(page, IconType, CustomMessage, width, 0, showConsole);
        }

        /// <summary>
        /// A jQuery UI dialog Width by Height holding an iframe that loads Url (with UrlParams as its
        /// query) when the dialog opens. With no ButtonID it opens as the page loads; otherwise the
        /// element whose id ends with ButtonID opens it (its click posts back only with bPostBack).
        /// </summary>
        public void JQueryDialogAppendIFrame(string ButtonID, string Title, int Width, int Height, bool bResizable, bool bModal, JQueryUIEffectShow EffectShow, JQueryUIEffectHide EffectHide, string Url, bool bPostBack = false, params object[] UrlParams)
        {
            if (UrlParams != null && UrlParams.Length > 0 && UrlParams[0] != null)
                Url += (Url.Contains("?") ? "&" : "?") + string.Join("&", Array.ConvertAll(UrlParams, p => Convert.ToString(p)));
            string key = string.IsNullOrEmpty(ButtonID) ? "onload" : ButtonID;
            string cstext = "$(document).ready(function() {" +
                " var dlg = $('<div id=\"divIFrame_" + key + "\" style=\"padding:0; overflow:hidden;\"><iframe id=\"IFrame_" + key + "\" frameborder=\"0\" style=\"width:100%; height:100%;\"></iframe></div>').appendTo('form:first');" +
                " dlg.dialog({ autoOpen: false, width: " + Width + ", height: " + Height + ", resizable: " + (bResizable ? "true" : "false") + ", modal: " + (bModal ? "true" : "false") + "," +
                " title: '" + Title.Replace("'", @"\'") + "'," +
                (EffectShow != JQueryUIEffectShow.None ? " show: '" + EffectShow + "'," : "") +
                (EffectHide != JQueryUIEffectHide.None ? " hide: '" + EffectHide + "'," : "") +
                " open: function(event, ui){ $('#IFrame_" + key + "').attr('src', '" + Url.Replace("'", @"\'") + "'); }," +
                " close: function(event, ui){ $('body').css('overflow','auto'); } });" +
                (string.IsNullOrEmpty(ButtonID)
                    ? " dlg.dialog('open');"
                    : " $('[id$=" + ButtonID + "]').click(function() { dlg.dialog('open');" + (bPostBack ? "" : " return false;") + " });") +
                "});";
            ScriptManager.RegisterStartupScript(this, this.GetType(), "key_iframe_dialog_" + key, cstext, true);
        }

        /// <summary>
        /// The company and period selection (UserControls/ucDefaultSelection) in a dialog: opened as the
        /// page loads, or by the element ButtonID. Its address is resolved from the site's root, since the
        /// pages that call it stand at different depths; the IRAS module's pages (IrasIr21/) open the module's own.
        /// </summary>
        public void JQueryDialogDataSelection(string ButtonID = "")
        {
            string root = AppRelativeVirtualPath.StartsWith("~/IrasIr21/", StringComparison.OrdinalIgnoreCase) ? "~/IrasIr21" : "~";
            JQueryDialogAppendIFrame(ButtonID, "SELECTION", 600, 200, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, ResolveUrl(root + "/UserControls/ucDefaultSelection.aspx"));
        }

        /// <summary>
        /// The query string's name=value pairs; a query that came encrypted (Base64, '/' and '='
        /// URL-encoded, its '+' read back as a space) is decrypted first.
        /// </summary>
        public string[] RequestQueryStringRaw()
        {
            string qs = Request.QueryString.ToString();
            if (string.IsNullOrEmpty(qs))
                return new string[0];
            qs = qs.Replace("%2f", "/").Replace("%3d", "=");
            string b64 = qs.Replace("%2b", "+").Replace("%20", "+").Replace(' ', '+');
            if (b64.IsBase64String())
                qs = b64.AesDecrypt();
            return qs.Split('&');
        }

        /// <summary>
        /// The page's parameter when it came without a name ("page.aspx?1"), or the value of the
        /// first pair; empty with no query. The rawurl and sid pairs that the IRAS menus put before
        /// an entry's own query are skipped.
        /// </summary>
        public string RequestQueryString()
        {
            string[] pairs = RequestQueryStringRaw().Where(p => !p.StartsWith("rawurl=") && !p.StartsWith("sid=")).ToArray();
            if (pairs.Length == 0)
                return string.Empty;
            int i = pairs[0].IndexOf('=');
            return i >= 0 ? pairs[0].Substring(i + 1) : pairs[0];
        }

        /// <summary>
        /// Writes the message (and the exception) to the web pages' log.
        /// </summary>
        public void Log(string msg, Exception ex = null)
        {
            LogUtil.WriteLog(GetType().Name + ": " + msg + (ex != null ? " " + ex : ""));
        }

        /// <summary>
        /// The error of a value IRAS does not take: a character outside printable ASCII. Empty when
        /// the value is valid.
        /// </summary>
        public string CheckValidChars(string FieldName, string Value)
        {
            if (string.IsNullOrEmpty(Value))
                return string.Empty;
            StringBuilder invalid = new StringBuilder();
            foreach (char c in Value)
                if ((c < ' ' || c > '~') && invalid.ToString().IndexOf(c) < 0)
                    invalid.Append(c);
            return invalid.Length == 0 ? string.Empty : "invalid character found in " + FieldName + " : [ " + Value + " ] (" + invalid + ")";
        }
    }
}
