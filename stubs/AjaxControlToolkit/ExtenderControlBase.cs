// Part of the AjaxControlToolkit replacement (the toolkit is not served by any registry), written for this
// project from its callers: the base of the extenders, plain server controls that act on the control named
// by TargetControlID when the page renders.
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public abstract class ExtenderControlBase : Control
    {
        /// <summary>The ID of the control this extender acts on.</summary>
        [IDReferenceProperty]
        public string TargetControlID
        {
            get { return (string)(ViewState["TargetControlID"] ?? string.Empty); }
            set { ViewState["TargetControlID"] = value; }
        }

        /// <summary>Whether the extender acts at all.</summary>
        [DefaultValue(true)]
        public bool Enabled
        {
            get { return (bool)(ViewState["Enabled"] ?? true); }
            set { ViewState["Enabled"] = value; }
        }

        /// <summary>Finds a control by ID: in this control's naming container first, then up to the page.</summary>
        protected Control FindTarget(string id)
        {
            if (string.IsNullOrEmpty(id)) return null;
            for (Control container = NamingContainer; container != null; container = container.NamingContainer)
            {
                Control found = container.FindControl(id);
                if (found != null) return found;
                if (container == Page) break;
            }
            return Page != null ? Page.FindControl(id) : null;
        }

        /// <summary>Sets one inline style value on a web or HTML control.</summary>
        protected static void SetStyle(Control control, string name, string value)
        {
            if (control is WebControl) ((WebControl)control).Style[name] = value;
            else if (control is HtmlControl) ((HtmlControl)control).Style[name] = value;
        }

        /// <summary>Sets an attribute on a web or HTML control.</summary>
        protected static void SetAttribute(Control control, string name, string value)
        {
            if (control is WebControl) ((WebControl)control).Attributes[name] = value;
            else if (control is HtmlControl) ((HtmlControl)control).Attributes[name] = value;
        }

        /// <summary>Prepends client script to what a button or control runs on click.</summary>
        protected static void AddClientClick(Control control, string script)
        {
            if (control is Button) ((Button)control).OnClientClick = script + ((Button)control).OnClientClick;
            else if (control is LinkButton) ((LinkButton)control).OnClientClick = script + ((LinkButton)control).OnClientClick;
            else if (control is ImageButton) ((ImageButton)control).OnClientClick = script + ((ImageButton)control).OnClientClick;
            else if (control is WebControl) ((WebControl)control).Attributes["onclick"] = script + ((WebControl)control).Attributes["onclick"];
            else if (control is HtmlControl) ((HtmlControl)control).Attributes["onclick"] = script + ((HtmlControl)control).Attributes["onclick"];
        }

        /// <summary>Quotes a string for a JavaScript literal.</summary>
        protected static string JsString(string value)
        {
            return System.Web.HttpUtility.JavaScriptStringEncode(value ?? string.Empty, true);
        }
    }
}
