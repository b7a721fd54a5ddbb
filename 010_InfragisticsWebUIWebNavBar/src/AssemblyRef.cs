/*
 * Holds constant strings that build assembly-qualified type and assembly names for design-time
 * support, sharing one version, culture and key suffix.
 */
using System;
using System.ComponentModel;

namespace Infragistics.WebUI.WebNavBar
{
	internal class AssemblyRef
	{
		/// <summary>
		/// Design and DesignerAssembly append this suffix directly, and Designer and StyleEditor
		/// pick it up through them.
		/// </summary>
		private const string AssemblyVersionString = "Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb";
		public const string Design = "Fensarix.WebUI.Design.v11.1, " + AssemblyVersionString;

		public const string DesignerAssembly = "Fensarix.WebUI.WebNavBar.v11.1.Design, " + AssemblyVersionString;

		public const string Designer = "Infragistics.WebUI.WebNavBar.Design.WebNavBarDesigner, " + AssemblyRef.DesignerAssembly;
		/// <summary>
		/// This and BaseResourceName carry no suffix.
		/// </summary>
		public const string AssemblyFileName = "Fensarix.WebUI.WebNavBar.v11.1";
		public const string StyleEditor = "Infragistics.WebUI.Design.StyleEditor, " + AssemblyRef.Design;
		public const string BaseResourceName = "Infragistics.WebUI.WebNavBar.Strings";
	}
}
