// Part of the Infragistics WebUI replacement, written for this project from its callers: a tree of links
// (menu nodes with target url, frame and image), rendered as nested lists; hidden nodes are left out.
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.UltraWebNavigator
{
    public class UltraWebTree : WebControl
    {
        private readonly Nodes nodes = new Nodes();

        public UltraWebTree() : base(HtmlTextWriterTag.Div)
        {
        }

        public Nodes Nodes
        {
            get { return nodes; }
        }

        /// <summary>The node whose Tag, or else Text, equals the given text, nearer levels first; null when none does.</summary>
        public Node Find(string text)
        {
            return nodes.Find(text);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            nodes.Render(writer, this);
        }
    }

    public class Node
    {
        private readonly Nodes nodes = new Nodes();
        private readonly Infragistics.WebUI.Shared.Style style = new Infragistics.WebUI.Shared.Style();

        public string Text { get; set; }
        public string TargetUrl { get; set; }
        public string TargetFrame { get; set; }
        public string ImageUrl { get; set; }
        public object DataKey { get; set; }
        public object Tag { get; set; }
        public bool Hidden { get; set; }
        public bool Expanded { get; set; }
        /// <summary>The css class of the node under the mouse.</summary>
        public string HoverClass { get; set; }
        /// <summary>The css class of the selected node.</summary>
        public string HiliteClass { get; set; }

        public Infragistics.WebUI.Shared.Style Style
        {
            get { return style; }
        }

        public Nodes Nodes
        {
            get { return nodes; }
        }

        /// <summary>Closes the node, and with bCollapseChildren its child nodes too.</summary>
        public void Collapse(bool bCollapseChildren)
        {
            Expanded = false;
            if (bCollapseChildren)
                foreach (Node child in nodes) child.Collapse(true);
        }

        internal void Render(HtmlTextWriter writer, Control owner)
        {
            style.AddAttributesToRender(writer);
            writer.RenderBeginTag(HtmlTextWriterTag.Li);
            if (!string.IsNullOrEmpty(HoverClass))
            {
                writer.AddAttribute("onmouseover", "this.className='" + HoverClass + "';");
                writer.AddAttribute("onmouseout", "this.className='';");
            }
            if (!string.IsNullOrEmpty(HiliteClass))
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "this.className='" + HiliteClass + "';");
            if (!string.IsNullOrEmpty(TargetUrl)) writer.AddAttribute(HtmlTextWriterAttribute.Href, owner.ResolveClientUrl(TargetUrl));
            if (!string.IsNullOrEmpty(TargetFrame)) writer.AddAttribute(HtmlTextWriterAttribute.Target, TargetFrame);
            writer.RenderBeginTag(HtmlTextWriterTag.A);
            if (!string.IsNullOrEmpty(ImageUrl))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Src, owner.ResolveClientUrl(ImageUrl));
                writer.AddAttribute(HtmlTextWriterAttribute.Alt, string.Empty);
                writer.RenderBeginTag(HtmlTextWriterTag.Img);
                writer.RenderEndTag();
            }
            writer.WriteEncodedText(Text ?? string.Empty);
            writer.RenderEndTag();
            if (nodes.Count > 0)
            {
                if (!Expanded) writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
                nodes.Render(writer, owner);
            }
            writer.RenderEndTag();
        }
    }

    public class Nodes : List<Node>
    {
        internal Node Find(string text)
        {
            foreach (Node node in this)
                if (node.Tag != null && Convert.ToString(node.Tag) == text) return node;
            foreach (Node node in this)
                if (node.Text == text) return node;
            foreach (Node node in this)
            {
                Node found = node.Nodes.Find(text);
                if (found != null) return found;
            }
            return null;
        }

        internal void Render(HtmlTextWriter writer, Control owner)
        {
            writer.RenderBeginTag(HtmlTextWriterTag.Ul);
            foreach (Node node in this)
                if (!node.Hidden) node.Render(writer, owner);
            writer.RenderEndTag();
        }
    }
}
