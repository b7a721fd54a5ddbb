/*
 * Three option groups for the tab control keep no state of their own. Each reads and writes short
 * string flags in the owning WebTab's sub-value store, under IDs made of a prefix and an index. A
 * flag is stored as empty when it holds its default and as "1" otherwise, so a group whose IDs are
 * all empty is at its defaults, which IsEmpty detects and Reset restores. Without an owner, reads
 * return empty, so every option reports its default and writes are ignored. Four postback options
 * call the owner's CheckTemplates after a real change.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI.Design;
using System.Security.Permissions;
using System.Drawing.Design;
using Infragistics.Web.UI.Framework;
using System.Web.Handlers;
using System.Resources;




namespace Infragistics.Web.UI.LayoutControls
{
	public class TabItemStates
	{
		/// <summary>
		/// IDs must stay as "TIS" plus 0..NumberOfProps-1, because Reset and IsEmpty rebuild them
		/// as "TIS" + i; a new option needs the next index and a larger count.
		/// </summary>
		private const string EnableHoverID = "TIS0";
		private const string EnableSelectedID = "TIS1";
		private const string EnableDisabledID = "TIS2";
		private const string EnableActiveID = "TIS3";
		private const int NumberOfProps = 4;

		private WebTab _owner;
		internal TabItemStates(WebTab owner)
		{
			_owner = owner;
		}

		/// <summary>
		/// Returns the localized has-data text, or "(Has Data)" when that lookup yields nothing,
		/// whenever any option is set, and empty otherwise.
		/// </summary>
		public override string ToString()
		{
			if (this.IsEmpty) return string.Empty;
			string obj = SR.GetString("LD_HasData");
			return (obj != null && obj.Length > 0) ? obj : "(Has Data)";
		}

		[ LocalizedDescription("LD_TabItemStates_P_EnableHover"), DefaultValue(true), NotifyParentProperty(true)]
		public bool EnableHover
		{
			// A default of true is encoded as empty: setting false stores "1", so the getter
			// reports false only while that marker is present.
			get { return this.GetValue(EnableHoverID).Length == 0; }
			set { this.SetValue(EnableHoverID, value ? string.Empty : "1"); }
		}

		[ LocalizedDescription("LD_TabItemStates_P_EnableSelected"), DefaultValue(true), NotifyParentProperty(true)]
		public bool EnableSelected
		{
			get { return this.GetValue(EnableSelectedID).Length == 0; }
			set { this.SetValue(EnableSelectedID, value ? string.Empty : "1"); }
		}

		[ LocalizedDescription("LD_TabItemStates_P_EnableDisabled"), DefaultValue(true), NotifyParentProperty(true)]
		public bool EnableDisabled
		{
			get { return this.GetValue(EnableDisabledID).Length == 0; }
			set { this.SetValue(EnableDisabledID, value ? string.Empty : "1"); }
		}

		[ LocalizedDescription("LD_TabItemStates_P_EnableActive"), DefaultValue(true), NotifyParentProperty(true)]
		public bool EnableActive
		{
			get { return this.GetValue(EnableActiveID).Length == 0; }
			set { this.SetValue(EnableActiveID, value ? string.Empty : "1"); }
		}

		
		internal string GetValue(string id)
		{
			if (_owner == null) return string.Empty;
			return _owner.GetSubValue(id, string.Empty);
		}

		internal void SetValue(string id, string val)
		{
			if (_owner == null) return;
			_owner.SetSubValue(id, val);
		}

		/// <summary>
		/// Clears only the IDs that hold a value, so a group already at its defaults causes no
		/// writes.
		/// </summary>
		public void Reset()	
		{
			if (_owner == null) return;
			for (int i=0; i<NumberOfProps; i++)
				if (GetValue("TIS" + i).Length > 0)
					SetValue("TIS" + i, string.Empty);
		}
		
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsEmpty
		{
			get
			{
			// A null owner counts as empty; otherwise the scan stops at the first non-empty ID.
			if (_owner == null) return true;
					for (int i=0; i<NumberOfProps; i++)
						if (GetValue("TIS"+i).Length > 0)
							return false;
					return true;
			}
		}
	}

	public class TabMoving
	{
		/// <summary>
		/// Follows the same prefix-plus-index rule as TabItemStates, here "TM0".."TM2" with a count
		/// of 3.
		/// </summary>
		private const string EnabledID = "TM0";
		private const string CssClassID = "TM1";
		private const string MarkUpCssClassID = "TM2";
		private const int NumberOfProps = 3;

		private WebTab _owner;
		internal TabMoving(WebTab owner)
		{
			_owner = owner;
		}

		public override string ToString()
		{
			if (this.IsEmpty) return string.Empty;
			string obj = SR.GetString("LD_HasData");
			return (obj != null && obj.Length > 0) ? obj : "(Has Data)";
		}

		/// <summary>
		/// Specifies whether the tab moving option is available.
		/// </summary>
		[ LocalizedDescription("LD_TabMoving_P_Enabled"), DefaultValue(false), NotifyParentProperty(true)]
		public bool Enabled
		{
			// A default of false: "1" means enabled and empty means disabled.
			get { return this.GetValue(EnabledID).Length > 0; }
			set { this.SetValue(EnabledID, value ? "1" : string.Empty); }
		}

		/// <summary>
		/// Specifies the name of the css class defined in the custom css file that contains the custom style for the dragged tabs.
		/// </summary>
		[ LocalizedDescription("LD_TabMoving_P_CssClass"), DefaultValue(""), NotifyParentProperty(true)]
		public string CssClass
		{
			get { return this.GetValue(CssClassID); }
			set { this.SetValue(CssClassID, value); }
		}

		/// <summary>
		/// Specifies the name of the css class defined in the custom css file that contains the custom style for the rectangle that is created as a mark up when the dragged tab is in position for the drop.
		/// </summary>
		[ LocalizedDescription("LD_TabMoving_P_MarkUpCssClass"), DefaultValue(""), NotifyParentProperty(true)]
		public string MarkUpCssClass
		{
			get { return this.GetValue(MarkUpCssClassID); }
			set { this.SetValue(MarkUpCssClassID, value); }
		}
		
		internal string GetValue(string id)
		{
			if (_owner == null) return string.Empty;
			return _owner.GetSubValue(id, string.Empty);
		}

		internal void SetValue(string id, string val)
		{
			if (_owner == null) return;
			_owner.SetSubValue(id, val);
		}

		public void Reset()	
		{
			if (_owner == null) return;
			for (int i=0; i<NumberOfProps; i++)
				if (GetValue("TM" + i).Length > 0)
					SetValue("TM" + i, string.Empty);
		}
		
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsEmpty
		{
			get
			{
			if (_owner == null) return true;
					for (int i=0; i<NumberOfProps; i++)
						if (GetValue("TM"+i).Length > 0)
							return false;
					return true;
			}
		}
	}

	public class TabPostBackOptions
	{
		/// <summary>
		/// IDs run "AO0".."AO7" and must match NumberOfProps, which is 8, for Reset and IsEmpty to
		/// cover every option.
		/// </summary>
		private const string EnableAjaxID = "AO0";
		private const string EnableDynamicUpdatePanelsID = "AO1";
		private const string EnableAsyncUpdateAllTabsID = "AO2";
		private const string EnableReloadingUnselectedTabID = "AO3";
		private const string EnableReloadingOnTabClickID = "AO4";
		private const string EnableLoadOnDemandID = "AO5";
		private const string EnableLoadOnDemandUrlID = "AO6";
		private const string EnableLoadOnDemandViewStateID = "AO7";
		private const int NumberOfProps = 8;
		
		private WebTab _owner;
		internal TabPostBackOptions(WebTab owner)
		{
			_owner = owner;
		}

		public override string ToString()
		{
			if (this.IsEmpty) return string.Empty;
			string obj = SR.GetString("LD_HasData");
			return (obj != null && obj.Length > 0) ? obj : "(Has Data)";
		}

		[ LocalizedDescription("LD_TabPostBackOptions_P_EnableAjax"), DefaultValue(false), NotifyParentProperty(true)]
		public bool EnableAjax
		{
			get { return this.GetValue(EnableAjaxID).Length > 0; }
			// Returns early when the value is unchanged, so CheckTemplates runs only on a real
			// change. The check follows the write, so the owner sees the new value.
			set { if (this.EnableAjax==value) return; this.SetValue(EnableAjaxID, value ? "1" : string.Empty); if (_owner!=null) _owner.CheckTemplates();}
		}

		[ LocalizedDescription("LD_TabPostBackOptions_P_EnableDynamicUpdatePanels"), DefaultValue(true), NotifyParentProperty(true)]
		public bool EnableDynamicUpdatePanels
		{
			get { return this.GetValue(EnableDynamicUpdatePanelsID).Length == 0; }
			// Uses the inverted encoding: false stores "1" in AO1 and true clears it, with the
			// same change-then-CheckTemplates order.
			set	{ if (this.EnableDynamicUpdatePanels==value) return; this.SetValue(EnableDynamicUpdatePanelsID, value ? string.Empty : "1"); if (_owner!=null) _owner.CheckTemplates();}
		}

		[ LocalizedDescription("LD_TabPostBackOptions_P_EnableAsyncUpdateAllTabs"), DefaultValue(false), NotifyParentProperty(true)]
		public bool EnableAsyncUpdateAllTabs
		{
			get { return this.GetValue(EnableAsyncUpdateAllTabsID).Length > 0; }
			// Has no early return and no CheckTemplates call, unlike EnableAjax.
			set { this.SetValue(EnableAsyncUpdateAllTabsID, value ? "1" : string.Empty); }
		}

		[ LocalizedDescription("LD_TabPostBackOptions_P_EnableReloadingUnselectedTab"), DefaultValue(false), NotifyParentProperty(true)]
		public bool EnableReloadingUnselectedTab
		{
			get { return this.GetValue(EnableReloadingUnselectedTabID).Length > 0; }
			// Same guard and CheckTemplates order as EnableAjax.
			set { if (this.EnableReloadingUnselectedTab==value) return; this.SetValue(EnableReloadingUnselectedTabID, value ? "1" : string.Empty);if (_owner!=null) _owner.CheckTemplates();}
		}
		
		[ LocalizedDescription("LD_TabPostBackOptions_P_EnableReloadingOnTabClick"), DefaultValue(false), NotifyParentProperty(true)]
		public bool EnableReloadingOnTabClick
		{
			get { return this.GetValue(EnableReloadingOnTabClickID).Length > 0; }
			set { this.SetValue(EnableReloadingOnTabClickID, value ? "1" : string.Empty); }
		}

		[ LocalizedDescription("LD_TabPostBackOptions_P_EnableLoadOnDemand"), DefaultValue(false), NotifyParentProperty(true)]
		public bool EnableLoadOnDemand
		{
			get { return this.GetValue(EnableLoadOnDemandID).Length > 0; }
			// Same guard and CheckTemplates order as EnableAjax.
			set { if (this.EnableLoadOnDemand==value) return; this.SetValue(EnableLoadOnDemandID, value ? "1" : string.Empty); if (_owner!=null) _owner.CheckTemplates(); }
		}

		[ LocalizedDescription("LD_TabPostBackOptions_P_EnableLoadOnDemandUrl"), DefaultValue(false), NotifyParentProperty(true)]
		public bool EnableLoadOnDemandUrl
		{
			get { return this.GetValue(EnableLoadOnDemandUrlID).Length > 0; }
			set { this.SetValue(EnableLoadOnDemandUrlID, value ? "1" : string.Empty); }
		}

		[ LocalizedDescription("LD_TabPostBackOptions_P_EnableLoadOnDemandViewState"), DefaultValue(true), NotifyParentProperty(true)]
		public bool EnableLoadOnDemandViewState
		{
			// Default true is encoded as empty, so false leaves "1" in AO7.
			get { return this.GetValue(EnableLoadOnDemandViewStateID).Length == 0; }
			set { this.SetValue(EnableLoadOnDemandViewStateID, value ? string.Empty : "1"); }
		}


		
		internal string GetValue(string id)
		{
			if (_owner == null) return string.Empty;
			return _owner.GetSubValue(id, string.Empty);
		}

		internal void SetValue(string id, string val)
		{
			if (_owner == null) return;
			_owner.SetSubValue(id, val);
		}

		public void Reset()	
		{
			// Clears through SetValue directly, so the CheckTemplates calls made by the property
			// setters do not happen during a reset.
			if (_owner == null) return;
			for (int i=0; i<NumberOfProps; i++)
				if (GetValue("AO" + i).Length > 0)
					SetValue("AO" + i, string.Empty);
		}
		
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsEmpty
		{
			get
			{
			if (_owner == null) return true;
					for (int i=0; i<NumberOfProps; i++)
						if (GetValue("AO"+i).Length > 0)
							return false;
					return true;
			}
		}
	

	}
}
