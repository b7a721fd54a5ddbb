// Part of the Infragistics WebUI replacement, written for this project from its callers: a text editor and
// a numeric editor rendered as plain HTML text inputs, whose values are posted back and kept.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.WebDataInput
{
    public class WebTextEdit : WebControl, IPostBackDataHandler, ITextControl
    {
        public event EventHandler ValueChange;

        public WebTextEdit() : base(HtmlTextWriterTag.Input)
        {
        }

        /// <summary>The text as the user sees it.</summary>
        public string Text
        {
            get { return (string)(ViewState["Text"] ?? string.Empty); }
            set { ViewState["Text"] = value; }
        }

        /// <summary>The editor's value: its text, or null when empty.</summary>
        public virtual object Value
        {
            get { return Text.Length == 0 ? null : Text; }
            set { Text = value == null ? string.Empty : Convert.ToString(value); }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, Text);
            base.AddAttributesToRender(writer);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page != null && Enabled) Page.RegisterRequiresPostBack(this);
        }

        bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string posted = postCollection[postDataKey];
            if (posted == null || posted == Text) return false;
            Text = posted;
            return true;
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
            if (ValueChange != null) ValueChange(this, EventArgs.Empty);
        }
    }

    public class WebNumericEdit : WebTextEdit
    {
        /// <summary>The number entered, or null when the editor is empty or holds no number.</summary>
        public override object Value
        {
            get
            {
                double number;
                if (double.TryParse(Text, NumberStyles.Number, CultureInfo.CurrentCulture, out number)) return number;
                return null;
            }
            set { Text = value == null ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture); }
        }
    }
}
