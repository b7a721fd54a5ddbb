// Part of the AjaxControlToolkit replacement, written for this project from its callers (this project's own
// TabStrip add-on to the toolkit, whose ActiveItemChangedEventArgs stands in 014): a strip of link tabs.
// The tabs, whether declared or added in code, are kept over postbacks; clicking a tab posts back, makes it
// active and raises ActiveItemChanged with its id and URL.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public delegate void ActiveItemChangedEventHandler(object sender, ActiveItemChangedEventArgs e);

    [ParseChildren(true)]
    [PersistChildren(false)]
    public class TabStrip : WebControl, IPostBackEventHandler
    {
        private readonly TabList _tabs = new TabList();

        public event ActiveItemChangedEventHandler ActiveItemChanged;

        public TabStrip() : base(HtmlTextWriterTag.Ul)
        {
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TabList Tabs
        {
            get { return _tabs; }
        }

        public int ActiveTabIndex
        {
            get { return (int)(ViewState["ActiveTabIndex"] ?? 0); }
            set { ViewState["ActiveTabIndex"] = value; }
        }

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            int index;
            if (!int.TryParse(eventArgument, out index) || index < 0 || index >= _tabs.Count) return;
            ActiveTabIndex = index;
            OnActiveItemChanged(new ActiveItemChangedEventArgs(index.ToString(), _tabs[index].Url));
        }

        protected virtual void OnActiveItemChanged(ActiveItemChangedEventArgs e)
        {
            if (ActiveItemChanged != null) ActiveItemChanged(this, e);
        }

        protected override object SaveViewState()
        {
            List<object> tabs = new List<object>();
            foreach (Tab tab in _tabs) tabs.Add(new Triplet(tab.Text, tab.Url, tab.Selected));
            return new Pair(base.SaveViewState(), tabs.ToArray());
        }

        protected override void LoadViewState(object savedState)
        {
            Pair state = (Pair)savedState;
            base.LoadViewState(state.First);
            _tabs.Clear();
            foreach (Triplet tab in (object[])state.Second)
                _tabs.Add(new Tab((string)tab.First, (string)tab.Second, (bool)tab.Third, _tabs.Count));
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            for (int i = 0; i < _tabs.Count; i++)
            {
                bool active = i == ActiveTabIndex || _tabs[i].Selected;
                writer.AddStyleAttribute("display", "inline-block");
                writer.AddStyleAttribute("padding", "2px 8px");
                writer.AddStyleAttribute("font-weight", active ? "bold" : "normal");
                if (active) writer.AddAttribute(HtmlTextWriterAttribute.Class, "active");
                writer.RenderBeginTag(HtmlTextWriterTag.Li);
                writer.AddAttribute(HtmlTextWriterAttribute.Href, Page.ClientScript.GetPostBackClientHyperlink(this, i.ToString()));
                writer.RenderBeginTag(HtmlTextWriterTag.A);
                writer.WriteEncodedText(_tabs[i].Text ?? string.Empty);
                writer.RenderEndTag();
                writer.RenderEndTag();
            }
        }

        /// <summary>The tabs of a strip, in order.</summary>
        public class TabList : List<Tab>
        {
            public void AddAt(int index, Tab tab)
            {
                Insert(index, tab);
            }
        }
    }

    /// <summary>One tab of a TabStrip: its text and the URL it leads to.</summary>
    public class Tab
    {
        public Tab()
        {
        }

        public Tab(string text, string url, bool selected, int index)
        {
            Text = text;
            Url = url;
            Selected = selected;
            Index = index;
        }

        public string Text { get; set; }

        public string Url { get; set; }

        /// <summary>Whether the tab shows as the active one.</summary>
        public bool Selected { get; set; }

        /// <summary>The tab's position in its strip (-1: not placed).</summary>
        public int Index { get; set; }
    }
}
