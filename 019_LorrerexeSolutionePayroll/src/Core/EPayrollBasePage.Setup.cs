using System;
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

        /// <summary>
        /// The message boxes on this page (the EMS leave and benefit page names no page).
        /// </summary>
        public void MsgBoxPayroll(MessageIcon IconType, string CustomMessage, bool showConsole, Exception excp)
        {
            MsgBoxPayroll(this, IconType, CustomMessage, showConsole, excp);
        }

        public void MsgBoxPayroll(MessageIcon IconType, MsgBoxMessageType MessageType)
        {
            MsgBoxPayroll(this, IconType, MessageType);
        }

        /// <summary>
        /// A progress line in the application's log, with no exception.
        /// </summary>
        protected void WriteLog(string sMessage)
        {
            Lorrerex.Misc.Utils.LogUtil.WriteLog(sMessage);
        }
    }
}
