using System.Web.UI;

namespace Lorrerex.Web.Misc.MsgBoxs
{
    public enum PromptTypes
    {
        Information,
        Informative
    }

    /// <summary>
    /// What follows the message: stay on the page (Go) or move to the url (Redirect).
    /// </summary>
    public enum PromptActions
    {
        Go,
        Redirect
    }

    /// <summary>
    /// The message box of the Solution portal pages; the messages are those of
    /// Lorrerex.WebUtil.MsgBox.
    /// </summary>
    public static class MsgBox
    {
        public static void Prompt(Page page, string message, PromptTypes type = PromptTypes.Information, string url = null,
            PromptActions action = PromptActions.Go, string title = null, string script = null)
        {
            if (action == PromptActions.Redirect && !string.IsNullOrEmpty(url))
                Lorrerex.WebUtil.MsgBox.PromptAndRedirect(page, message, url);
            else
                Lorrerex.WebUtil.MsgBox.MsgPrompt(page, message);
        }
    }
}
