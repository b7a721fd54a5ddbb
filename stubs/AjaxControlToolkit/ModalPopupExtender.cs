// Part of the AjaxControlToolkit replacement, written for this project from its callers: a modal popup as a
// plain server control. The popup control (PopupControlID) is shown as a centred box over a full-page
// background div, or hidden; Show/Hide set this on the server for the response, and clicking the target
// control shows it, the OK/Cancel controls hide it, in the browser.
using System;
using System.Web.UI;

namespace AjaxControlToolkit
{
    public class ModalPopupExtender : ExtenderControlBase
    {
        private const string Script =
            "function actModalPopup(bgId,popupId,show){var d=show?'block':'none';" +
            "var b=document.getElementById(bgId);if(b)b.style.display=d;" +
            "var p=document.getElementById(popupId);if(p)p.style.display=d;return false;}";

        [IDReferenceProperty]
        public string PopupControlID
        {
            get { return (string)(ViewState["PopupControlID"] ?? string.Empty); }
            set { ViewState["PopupControlID"] = value; }
        }

        public string BackgroundCssClass
        {
            get { return (string)(ViewState["BackgroundCssClass"] ?? string.Empty); }
            set { ViewState["BackgroundCssClass"] = value; }
        }

        [IDReferenceProperty]
        public string OkControlID
        {
            get { return (string)(ViewState["OkControlID"] ?? string.Empty); }
            set { ViewState["OkControlID"] = value; }
        }

        [IDReferenceProperty]
        public string CancelControlID
        {
            get { return (string)(ViewState["CancelControlID"] ?? string.Empty); }
            set { ViewState["CancelControlID"] = value; }
        }

        /// <summary>Whether this response shows the popup; as in the browser, a postback starts hidden.</summary>
        private bool Shown;

        public void Show()
        {
            Shown = true;
        }

        public void Hide()
        {
            Shown = false;
        }

        private string BackgroundId
        {
            get { return ClientID + "_background"; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Control popup = FindTarget(PopupControlID);
            if (!Enabled || popup == null) return;

            Page.ClientScript.RegisterClientScriptBlock(typeof(ModalPopupExtender), "actModalPopup", Script, true);
            SetStyle(popup, "display", Shown ? "block" : "none");
            SetStyle(popup, "position", "fixed");
            SetStyle(popup, "left", "50%");
            SetStyle(popup, "top", "50%");
            SetStyle(popup, "transform", "translate(-50%,-50%)");
            SetStyle(popup, "z-index", "10001");

            string show = "return actModalPopup(" + JsString(BackgroundId) + "," + JsString(popup.ClientID) + ",true);";
            string hide = "actModalPopup(" + JsString(BackgroundId) + "," + JsString(popup.ClientID) + ",false);";
            Control target = FindTarget(TargetControlID);
            if (target != null) AddClientClick(target, show);
            Control ok = FindTarget(OkControlID);
            if (ok != null) AddClientClick(ok, hide);
            Control cancel = FindTarget(CancelControlID);
            if (cancel != null) AddClientClick(cancel, hide + "return false;");
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (!Enabled || FindTarget(PopupControlID) == null) return;
            writer.AddAttribute(HtmlTextWriterAttribute.Id, BackgroundId);
            if (BackgroundCssClass.Length > 0) writer.AddAttribute(HtmlTextWriterAttribute.Class, BackgroundCssClass);
            writer.AddStyleAttribute("position", "fixed");
            writer.AddStyleAttribute("left", "0");
            writer.AddStyleAttribute("top", "0");
            writer.AddStyleAttribute("width", "100%");
            writer.AddStyleAttribute("height", "100%");
            writer.AddStyleAttribute("z-index", "10000");
            writer.AddStyleAttribute("display", Shown ? "block" : "none");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.RenderEndTag();
        }
    }
}
