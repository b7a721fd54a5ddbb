using System;
using System.Web;
using System.Web.UI;

namespace Lorrerex.WebUtil
{
    /// <summary>
    /// Messages of the ePayroll pages: an alert shown when the page reaches the browser, optionally
    /// followed by a move to another page (of the page itself, or of the frame that holds it).
    /// Errors are also written to the error log.
    /// </summary>
    public static class MsgBox
    {
        public static void MsgPrompt(Page page, string message)
        {
            Register(page, Alert(message));
        }

        public static void Prompt(Page page, string message)
        {
            Register(page, Alert(message));
        }

        public static void ErrPrompt(Page page, string message)
        {
            Lorrerex.Misc.Utils.LogUtil.WriteLog(message);
            Register(page, Alert(message));
        }

        public static void ErrCatch(Page page, Exception exception)
        {
            ErrCatch(page, exception == null ? string.Empty : exception.Message);
        }

        /// <summary>
        /// Without a page the error is only logged.
        /// </summary>
        public static void ErrCatch(Page page, string message)
        {
            Lorrerex.Misc.Utils.LogUtil.WriteLog(message);
            if (page != null) Register(page, Alert(message));
        }

        public static void SaveSuccess(Page page)
        {
            MsgPrompt(page, "Record saved successfully.");
        }

        public static void UpdateSuccess(Page page)
        {
            MsgPrompt(page, "Record updated successfully.");
        }

        public static void DeletSuccess(Page page)
        {
            MsgPrompt(page, "Record deleted successfully.");
        }

        public static void PromptAndRedirect(Page page, string message, string url)
        {
            Register(page, Alert(message) + "window.location.href='" + Encode(Resolve(page, url)) + "';");
        }

        /// <summary>
        /// The move happens in the parent window (the page sits in a frame or dialog).
        /// </summary>
        public static void PromptAndRedirectToParent(Page page, string message, string url)
        {
            Register(page, Alert(message) + "window.parent.location.href='" + Encode(Resolve(page, url)) + "';");
        }

        private static string Alert(string message)
        {
            return "alert('" + Encode(message) + "');";
        }

        private static string Encode(string text)
        {
            return HttpUtility.JavaScriptStringEncode(text ?? string.Empty);
        }

        private static string Resolve(Page page, string url)
        {
            return string.IsNullOrEmpty(url) || !url.StartsWith("~") ? url : page.ResolveUrl(url);
        }

        /// <summary>
        /// Each message gets its own key so several on one page all show. A page without a ScriptManager
        /// gets it through its ClientScript (Mono's ScriptManager drops it there).
        /// </summary>
        private static void Register(Page page, string script)
        {
            if (ScriptManager.GetCurrent(page) == null)
                page.ClientScript.RegisterStartupScript(page.GetType(), "MsgBox" + Guid.NewGuid().ToString("N"), script, true);
            else
                ScriptManager.RegisterStartupScript(page, page.GetType(), "MsgBox" + Guid.NewGuid().ToString("N"), script, true);
        }
    }
}
