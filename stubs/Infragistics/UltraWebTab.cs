// Part of the Infragistics WebUI replacement, written for this project from its callers: the tab control
// (declared on pages; its tab-click handler takes a WebTabEvent) as a plain container of its child controls.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.UltraWebTab
{
    [ParseChildren(false)]
    [PersistChildren(true)]
    public class UltraWebTab : WebControl
    {
        public UltraWebTab() : base(HtmlTextWriterTag.Div)
        {
        }
    }

    /// <summary>What a tab-click handler receives.</summary>
    public class WebTabEvent : EventArgs
    {
    }
}
