// Part of the AjaxControlToolkit replacement, written for this project from its callers: a tab container
// as a plain server control. Its TabPanel children are all rendered (so their inputs post back), the
// inactive ones hidden; clicking a tab header posts back, makes that tab active (kept over postbacks) and
// raises ActiveTabChanged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    [ParseChildren(false)]
    [PersistChildren(true)]
    public class TabContainer : WebControl, IPostBackEventHandler
    {
        public event EventHandler ActiveTabChanged;

        public TabContainer() : base(HtmlTextWriterTag.Div)
        {
        }

        /// <summary>The tab panels, in order.</summary>
        public IList<TabPanel> Tabs
        {
            get
            {
                List<TabPanel> tabs = new List<TabPanel>();
                foreach (Control control in Controls)
                    if (control is TabPanel) tabs.Add((TabPanel)control);
                return tabs.AsReadOnly();
            }
        }

        public int ActiveTabIndex
        {
            get { return (int)(ViewState["ActiveTabIndex"] ?? 0); }
            set { ViewState["ActiveTabIndex"] = value; }
        }

        public TabPanel ActiveTab
        {
            get
            {
                IList<TabPanel> tabs = Tabs;
                int index = ActiveTabIndex;
                return index >= 0 && index < tabs.Count ? tabs[index] : null;
            }
            set
            {
                int index = Tabs.IndexOf(value);
                if (index >= 0) ActiveTabIndex = index;
            }
        }

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            int index;
            if (!int.TryParse(eventArgument, out index) || index == ActiveTabIndex) return;
            ActiveTabIndex = index;
            OnActiveTabChanged(EventArgs.Empty);
        }

        protected virtual void OnActiveTabChanged(EventArgs e)
        {
            if (ActiveTabChanged != null) ActiveTabChanged(this, e);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            IList<TabPanel> tabs = Tabs;
            int active = ActiveTabIndex;

            writer.AddAttribute(HtmlTextWriterAttribute.Class, "ajax__tab_header");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            for (int i = 0; i < tabs.Count; i++)
            {
                if (!tabs[i].Visible) continue;
                writer.AddStyleAttribute("display", "inline-block");
                writer.AddStyleAttribute("padding", "2px 8px");
                writer.AddStyleAttribute("border", "1px solid #999");
                writer.AddStyleAttribute("font-weight", i == active ? "bold" : "normal");
                writer.AddAttribute(HtmlTextWriterAttribute.Class, i == active ? "ajax__tab_active" : "ajax__tab_tab");
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
                if (i != active && tabs[i].Enabled)
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Href, Page.ClientScript.GetPostBackClientHyperlink(this, i.ToString()));
                    writer.RenderBeginTag(HtmlTextWriterTag.A);
                    writer.WriteEncodedText(tabs[i].HeaderText);
                    writer.RenderEndTag();
                }
                else
                {
                    writer.WriteEncodedText(tabs[i].HeaderText);
                }
                writer.RenderEndTag();
            }
            writer.RenderEndTag();

            base.RenderContents(writer);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            IList<TabPanel> tabs = Tabs;
            for (int i = 0; i < tabs.Count; i++)
            {
                if (i == ActiveTabIndex) tabs[i].Style.Remove("display");
                else tabs[i].Style["display"] = "none";
            }
        }
    }

    /// <summary>One tab of a TabContainer: a header text and a panel of the controls in its ContentTemplate.</summary>
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class TabPanel : WebControl
    {
        public TabPanel() : base(HtmlTextWriterTag.Div)
        {
        }

        /// <summary>The panel's controls, made once, as fields of the page.</summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateInstance(TemplateInstance.Single)]
        public ITemplate ContentTemplate { get; set; }

        protected override void OnInit(EventArgs e)
        {
            if (ContentTemplate != null) ContentTemplate.InstantiateIn(this);
            base.OnInit(e);
        }

        public string HeaderText
        {
            get { return (string)(ViewState["HeaderText"] ?? string.Empty); }
            set { ViewState["HeaderText"] = value; }
        }
    }
}
