using System.Web.UI;

namespace Lorrerex.eSolution.ePayroll.Core
{
    public partial class EPayrollBasePage
    {
        /// <summary>
        /// The iframe dialog of JQueryDialogAppendIFrame whose iframe scrolls (bScrolling) or not, for
        /// setup pages taller than the dialog (the company setup pages' statutory and NSP setup dialogs).
        /// </summary>
        public void JQueryDialogAppendIFrame(string ButtonID, string Title, int Width, int Height, bool bResizable, bool bModal, bool bScrolling, JQueryUIEffectShow EffectShow, JQueryUIEffectHide EffectHide, string Url)
        {
            JQueryDialogAppendIFrame(ButtonID, Title, Width, Height, bResizable, bModal, EffectShow, EffectHide, Url);
            string key = string.IsNullOrEmpty(ButtonID) ? "onload" : ButtonID;
            ScriptManager.RegisterStartupScript(this, this.GetType(), "key_iframe_scrolling_" + key,
                "$(document).ready(function() { $('#IFrame_" + key + "').attr('scrolling', '" + (bScrolling ? "yes" : "no") + "'); });", true);
        }
    }
}
