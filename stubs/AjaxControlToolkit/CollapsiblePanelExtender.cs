// Part of the AjaxControlToolkit replacement, written for this project from its callers: the target panel
// starts open or closed (Collapsed), and a click on the control named by CollapseControlID or ExpandControlID
// closes or opens it in the browser (one control named in both toggles it).
using System;
using System.Web.UI;

namespace AjaxControlToolkit
{
    public class CollapsiblePanelExtender : ExtenderControlBase
    {
        public bool Collapsed
        {
            get { return (bool)(ViewState["Collapsed"] ?? false); }
            set { ViewState["Collapsed"] = value; }
        }

        [IDReferenceProperty]
        public string CollapseControlID
        {
            get { return (string)(ViewState["CollapseControlID"] ?? string.Empty); }
            set { ViewState["CollapseControlID"] = value; }
        }

        [IDReferenceProperty]
        public string ExpandControlID
        {
            get { return (string)(ViewState["ExpandControlID"] ?? string.Empty); }
            set { ViewState["ExpandControlID"] = value; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Control target = FindTarget(TargetControlID);
            if (!Enabled || target == null) return;
            if (Collapsed) SetStyle(target, "display", "none");
            string panel = "document.getElementById(" + JsString(target.ClientID) + ").style.display";
            Control collapse = FindTarget(CollapseControlID);
            Control expand = FindTarget(ExpandControlID);
            if (collapse != null && collapse == expand)
                AddClientClick(collapse, panel + "=" + panel + "=='none'?'':'none';return false;");
            else
            {
                if (collapse != null) AddClientClick(collapse, panel + "='none';return false;");
                if (expand != null) AddClientClick(expand, panel + "='';return false;");
            }
        }
    }
}
