// Part of the Infragistics WebUI replacement, written for this project from its callers: a collapsible panel,
// rendered as a header that shows or hides the panel's content on a click, with the header's look per state.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.Shared;

namespace Infragistics.WebUI.Misc
{
    [ParseChildren(false)]
    [PersistChildren(true)]
    public class WebPanel : WebControl, INamingContainer
    {
        private readonly PanelHeader header = new PanelHeader();
        private readonly Infragistics.WebUI.Shared.Style panelStyle = new Infragistics.WebUI.Shared.Style();

        public WebPanel() : base(HtmlTextWriterTag.Div)
        {
        }

        /// <summary>The header's text.</summary>
        public string Text
        {
            get { return (string)(ViewState["Text"] ?? string.Empty); }
            set { ViewState["Text"] = value; }
        }

        /// <summary>Whether the content shows when the page opens.</summary>
        public bool Expanded
        {
            get { return (bool)(ViewState["Expanded"] ?? true); }
            set { ViewState["Expanded"] = value; }
        }

        public PanelHeader Header
        {
            get { return header; }
        }

        /// <summary>The look of the content area.</summary>
        public Infragistics.WebUI.Shared.Style PanelStyle
        {
            get { return panelStyle; }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            string contentId = ClientID + "_content";
            HeaderAppearance look = Expanded ? header.ExpandedAppearance : header.CollapsedAppearance;
            Infragistics.WebUI.Shared.Style headerStyle = new Infragistics.WebUI.Shared.Style();
            headerStyle.MergeWith(look.Styles);
            if (headerStyle.BorderColor.IsEmpty) headerStyle.BorderColor = header.BorderColor;
            headerStyle.AddAttributesToRender(writer, this);
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_header");
            writer.AddAttribute(HtmlTextWriterAttribute.Onclick,
                "var c=document.getElementById('" + contentId + "');c.style.display=c.style.display=='none'?'':'none';");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Cursor, "pointer");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.WriteEncodedText(Text);
            writer.RenderEndTag();

            panelStyle.AddAttributesToRender(writer, this);
            writer.AddAttribute(HtmlTextWriterAttribute.Id, contentId);
            if (!Expanded) writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            base.RenderContents(writer);
            writer.RenderEndTag();
        }
    }

    public class PanelHeader
    {
        private readonly HeaderAppearance expanded = new HeaderAppearance();
        private readonly HeaderAppearance collapsed = new HeaderAppearance();
        private readonly HeaderAppearance hover = new HeaderAppearance();

        public HeaderAppearance ExpandedAppearance
        {
            get { return expanded; }
        }

        public HeaderAppearance CollapsedAppearance
        {
            get { return collapsed; }
        }

        public HeaderAppearance HoverAppearance
        {
            get { return hover; }
        }

        public System.Drawing.Color BorderColor { get; set; }
    }

    /// <summary>The header's look in one state.</summary>
    public class HeaderAppearance
    {
        private readonly Infragistics.WebUI.Shared.Style styles = new Infragistics.WebUI.Shared.Style();

        public Infragistics.WebUI.Shared.Style Styles
        {
            get { return styles; }
        }

        /// <summary>The same style as Styles.</summary>
        public Infragistics.WebUI.Shared.Style Style
        {
            get { return styles; }
        }
    }
}
