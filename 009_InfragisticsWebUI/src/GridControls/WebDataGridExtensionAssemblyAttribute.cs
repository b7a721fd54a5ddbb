using System;
using Infragistics.Web.UI.GridControls;
using Infragistics.Web.UI;
using System.Web;
using System.Web.UI;
using Infragistics.Web.UI.Framework;
using Infragistics.Web.UI.Framework.Calculations;
using Infragistics.Web.UI.Framework.Data;
using Infragistics.Web.UI.Layout;
using System.Security.Permissions;

namespace Infragistics.Web.UI.GridControls
{
    /// <summary>
    /// 
    /// </summary>
	public class WebDataGridExtensionAssemblyAttribute : System.Attribute
	{
		/// <summary>
		/// 
		/// </summary>
		public WebDataGridExtensionAssemblyAttribute() { }
	}
}
