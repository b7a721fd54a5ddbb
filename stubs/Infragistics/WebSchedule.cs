// Part of the Infragistics WebUI replacement, written for this project from its callers: a date chooser
// rendered as an HTML date input, whose value is posted back and kept.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.WebSchedule
{
    public class WebDateChooser : WebControl, IPostBackDataHandler
    {
        private const string PostedFormat = "yyyy-MM-dd";

        public event EventHandler ValueChanged;

        public WebDateChooser() : base(HtmlTextWriterTag.Input)
        {
        }

        /// <summary>The chosen date (a DateTime), or null when none is chosen.</summary>
        public object Value
        {
            get { return ViewState["Value"]; }
            set { ViewState["Value"] = value == null || value is DBNull ? null : (object)Convert.ToDateTime(value); }
        }

        /// <summary>What the chooser shows when no date is chosen.</summary>
        public string NullDateLabel
        {
            get { return (string)(ViewState["NullDateLabel"] ?? "NULL"); }
            set { ViewState["NullDateLabel"] = value; }
        }

        /// <summary>The chosen date as text, or NullDateLabel when none is chosen.</summary>
        public string Text
        {
            get { return Value == null ? NullDateLabel : ((DateTime)Value).ToString("d", CultureInfo.CurrentCulture); }
            set
            {
                DateTime date;
                Value = DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.None, out date) ? (object)date : null;
            }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "date");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            if (Value != null) writer.AddAttribute(HtmlTextWriterAttribute.Value, ((DateTime)Value).ToString(PostedFormat, CultureInfo.InvariantCulture));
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
            if (posted == null) return false;
            DateTime date;
            object value = DateTime.TryParseExact(posted, PostedFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? (object)date : null;
            if (Equals(value, Value)) return false;
            Value = value;
            return true;
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
            if (ValueChanged != null) ValueChanged(this, EventArgs.Empty);
        }
    }
}
