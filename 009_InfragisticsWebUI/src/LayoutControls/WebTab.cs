using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.OleDb;
using System.Data;
using System.Drawing.Design;
using System.Text;
using System.ComponentModel.Design;
using System.Security.Permissions;
using System.Web.UI.Design;

using Infragistics.Shared;
using Infragistics.Web.UI;
using Infragistics.Web.UI.Framework;


namespace Infragistics.Web.UI.LayoutControls
{
	#region WebTab

	[ToolboxData("<{0}:WebTab runat=server Width=\"300px\" Height=\"200px\"><Tabs><{0}:ContentTabItem runat=\"server\" Text=\"Tab 1\"></{0}:ContentTabItem><{0}:ContentTabItem runat=\"server\" Text=\"Tab 2\"></{0}:ContentTabItem></Tabs></{0}:WebTab>")]
	[LicenseProvider(typeof(Infragistics.Web.UI.Framework.UltraLicenseProvider))]
	[UltraLicense("WebTab")]
	[ParseChildren(true)]
	[PersistChildren(false)]
	[System.ComponentModel.Designer("Infragistics.Web.UI.Design.TabDesigner,Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb")]
	public class WebTab : LayoutControl
	{
		private const int SelectedIndexDefault = 0;
		private const TabsOverflow TabsOverflowDefault = TabsOverflow.Reduce;
		private const bool EnableValidationDefault = true;

		private const string TabLocationID = "A";
		private const string TabOrientationID = "B";
		private const string DisplayModeID = "C";
		private const string EnableOverlappingTabsID = "D";
		private const string VerticalTextModeID = "E";
		private const string EnableActivationID = "F";
		private const string CssClassID = "CC";

		#region Properties.Public

		#region TabOrientation

		/// <summary>
		/// Gets or sets the orientation for the tabstrip.
		/// </summary>
		[LocalizedCategory("LC_Appearance"), LocalizedDescription("LD_WebTab_P_TabOrientation"), DefaultValue(System.Web.UI.WebControls.Orientation.Horizontal)]
		public System.Web.UI.WebControls.Orientation TabOrientation
		{
			get
			{
				return (System.Web.UI.WebControls.Orientation)RunBot.GetValue(TabOrientationID, (int)System.Web.UI.WebControls.Orientation.Horizontal);
			}
			set
			{
				// Location and orientation are linked, so changing either one resets cached layout
				// state in the TabBot.
				RunBot.SetValue(TabOrientationID, (int)value);
				((TabBot)RunBot).ResetLocationAndOrientation();
			}
		}

		#endregion //TabOrientation

		#region TabLocation

		/// <summary>
		/// Gets or sets the location of the tabstrip.
		/// </summary>
		[LocalizedDescription("LD_WebTab_P_TabLocation")]
		[DefaultValue(TabLocation.TopLeft)]
		[LocalizedCategory("LC_Appearance")]
		public TabLocation TabLocation
		{
			get
			{
				return (TabLocation)RunBot.GetValue(TabLocationID, (int)TabLocation.TopLeft);
			}
			set
			{
				// Same reset as for TabOrientation.
				RunBot.SetValue(TabLocationID, (int)value);
				((TabBot)RunBot).ResetLocationAndOrientation();
			}
		}

		#endregion //TabLocation

		#region DisplayMode

		/// <summary>
		/// Gets or sets the strategy for displaying multiple rows or columns of tabs.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WebTab_P_DisplayMode")]
		[DefaultValue(TabDisplayMode.SingleRow)]
		public TabDisplayMode DisplayMode
		{
			get
			{
				return (TabDisplayMode)RunBot.GetValue(DisplayModeID, (int)TabDisplayMode.SingleRow);
			}
			set
			{
				RunBot.SetValue(DisplayModeID, (int)value);
			}
		}

		#endregion //DisplayMode

		#region EnableOverlappingTabs

		/// <summary>
		/// Gets or sets whether to overlap tabs.
		/// </summary>
		[LocalizedDescription("LD_WebTab_P_EnableOverlappingTabs")]
		[DefaultValue(false)]
		[LocalizedCategory("LC_Appearance")]
		public bool EnableOverlappingTabs
		{
			get
			{
				return RunBot.GetValue(EnableOverlappingTabsID, false);
			}
			set
			{
				RunBot.SetValue(EnableOverlappingTabsID, value);
			}
		}

		#endregion //EnableOverlappingTabs

		#region VerticalTextMode

		/// <summary>
		/// Gets or sets the strategy for displaying vertical text.
		/// </summary>
		[DefaultValue(TabVerticalTextMode.LineBreaks)]
		[LocalizedDescription("LD_WebTab_P_VerticalTextMode")]
		[LocalizedCategory("LC_Appearance")]
		public TabVerticalTextMode VerticalTextMode
		{
			get
			{
				return (TabVerticalTextMode)RunBot.GetValue(VerticalTextModeID, (int)TabVerticalTextMode.LineBreaks);
			}
			set
			{
				RunBot.SetValue(VerticalTextModeID, (int)value);
			}
		}

		#endregion //VerticalTextMode

		#region EnableActivation

		/// <summary>
		/// Gets or sets whether to activate the selected tab when its element has focus.
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_WebTab_P_EnableActivation")]
		[DefaultValue(false)]
		public bool EnableActivation
		{
			get
			{
				return RunBot.GetValue(EnableActivationID, false);
			}
			set
			{
				RunBot.SetValue(EnableActivationID, value);
			}
		}

		#endregion //EnableActivation

		#region TabItemSize

		/// <summary>
		/// Gets or sets the size to apply to all of the tabs for layout purposes.
		/// </summary>
		[DefaultValue(typeof(Unit), ""), LocalizedCategory("LC_Appearance"), LocalizedDescription("LD_WebTab_P_TabItemSize")]
		public Unit TabItemSize
		{
			get
			{
				// The getter and setter share key 1 and must use the same key.
				string size = RunBot.GetValue(1, String.Empty);
				if (size.Length == 0)
				{
					return Unit.Empty;
				}
				else
				{
					// Invariant culture matches the format the setter writes.
					return Unit.Parse(size, System.Globalization.CultureInfo.InvariantCulture);
				}
			}
			set
			{
				string val = String.Empty;
				if (value.IsEmpty == false)
				{
					// Fractions are truncated, so 12.7px is stored as "12px". Zero, negative
					// values and units other than pixel or percent are stored as empty, which the
					// getter returns as Unit.Empty.
					int intVal = (int)value.Value;
					if (intVal > 0)
					{
						if (value.Type.Equals(UnitType.Pixel))
						{
							val = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}px", intVal);
						}
						else if (value.Type.Equals(UnitType.Percentage))
						{
							val = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}%", intVal);
						}
					}
				}
				RunBot.SetValue(1, val);
			}
		}

		#endregion //TabItemSize

		#region TextOverflow

		/// <summary>
		/// Gets or sets how to handle text that is too large to fit in the space given.
		/// When it equals Infragistics.Web.UI.LayoutControls.TabTextOverflow.Clip, the Text is displayed without any special processing.
		/// When it equals Infragistics.Web.UI.LayoutControls.TabTextOverflow.Ellipsis, the browser may or may not place ellipsis.
		/// When it equals Infragistics.Web.UI.LayoutControls.TabTextOverflow.Wrap, the text goes on multiple lines if there's enough vertical space.
		/// When the associated property equals Infragistics.Web.UI.LayoutControls.TabTextOverflow.WrapWithEllipsis, the text goes on multiple lines if there's enough vertical space, 
		/// otherwise, text is truncated with ellipsis.
		/// </summary>
		[DefaultValue(TabTextOverflow.Clip)]
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WebTab_P_TextOverflow")]
		public TabTextOverflow TextOverflow
		{
			get
			{
				return (TabTextOverflow)RunBot.GetValue(2, (int)TabTextOverflow.Clip);
			}
			set
			{
				RunBot.SetValue(2, (int)value);
			}
		}

		#endregion //TextOverflow

		#region SelectedIndex

		/// <summary>
		/// Gets or sets the index of the selected tab item.
		/// </summary>
		[LocalizedDescription("LD_WebTab_P_SelectedIndex")]
		[DefaultValue(SelectedIndexDefault)]
		[LocalizedCategory("LC_Behavior")]
		public int SelectedIndex
		{
			get
			{
				return RunBot.GetValue(3, 0);
			}
			set
			{
				// The value goes into state first. _newSelectedIndex then tracks the live
				// selection so that later template passes use it.
				RunBot.SetValue(3, value);
				bool hasNoTemplates = false;
				int oldValue = _newSelectedIndex;
				_newSelectedIndex = value;
				
				// Templates are re-run when load on demand is on and the index truly changes after
				// it was first determined (old value above -2). They are also re-run when the
				// chosen tab, after the first pass, has not built its template yet.
				if (oldValue > -2 && value >= 0 && value != oldValue && this.PostBackOptions.EnableLoadOnDemand)
					hasNoTemplates = true;
				else if (_wasInstantiated && _tabs != null && value >= 0 && 
					value < _tabs.Count && !_tabs[value].WasInstantiated)
					hasNoTemplates = true;

				if (hasNoTemplates)
					this.CheckTemplates();
			}
		}

		#endregion //SelectedIndex

		#region TabsOverflow

		/// <summary>
		/// Gets or sets how to handle tabs that are too wide to fit in the tabstop.
		/// When it equals Infragistics.Web.UI.LayoutControls.TabsOverflow.Reduce, the WebTab control reduces the width of the tabs to fit them all in the space given.
		/// When it equals Infragistics.Web.UI.LayoutControls.TabsOverflow.Scroll, the WebTab control displays the tab strip with controls for scrolling through the tabs.
		/// </summary>
		[LocalizedCategory("LC_Appearance"), DefaultValue(TabsOverflowDefault), LocalizedDescription("LD_WebTab_P_TabsOverflow")]
		public TabsOverflow TabsOverflow
		{
			get
			{
				return (TabsOverflow)RunBot.GetValue(4, (int)TabsOverflowDefault);
			}
			set
			{
				RunBot.SetValue(4, (int)value);
			}
		}

		#endregion //TabsOverflow

		#region EnableValidation

		/// <summary>
		/// Gets or sets whether to validate the tab items when the focus is to be removed from their tab header.
		/// </summary>
		[LocalizedDescription("LD_WebTab_P_EnabledValidation")]
		[LocalizedCategory("LC_Behavior")]
		[DefaultValue(EnableValidationDefault)]
		public bool EnableValidation
		{
			get
			{
				return RunBot.GetValue(5, true);
			}
			set
			{
				RunBot.SetValue(5, value);
			}
		}

		#endregion //EnableValidation

		#region VisibleHeader

		/// <summary>
		/// Gets or sets whether to show the tab headers.
		/// </summary>
		[LocalizedCategory("LC_Appearance"), DefaultValue(true), LocalizedDescription("LD_WebTab_P_VisibleHeader")]
		public bool VisibleHeader
		{
			get
			{
				return RunBot.GetValue(7, true);
			}
			set
			{
				RunBot.SetValue(7, value);
			}
		}

		#endregion //VisibleHeader

		#region VisibleContent

		/// <summary>
		/// Gets or sets whether to show the tab content.
		/// </summary>
		[LocalizedCategory("LC_Appearance"), LocalizedDescription("LD_WebTab_P_VisibleContent"), DefaultValue(true)]
		public bool VisibleContent
		{
			get
			{
				return RunBot.GetValue(8, true);
			}
			set
			{
				RunBot.SetValue(8, value);
			}
		}

		#endregion //VisibleContent

		#region ScrollPosition

		internal int ScrollPosition
		{
			get
			{
				return RunBot.GetValue(6, 0);
			}
			set
			{
				// Negative positions are stored as 0.
				RunBot.SetValue(6, value < 0 ? 0 : value);
			}
		}

		#endregion //ScrollPosition

		#region Public RunBot Wrapper Properties

		#region AccessKey

		/// <summary>
		/// Gets or sets the access key that allows the user to quickly navigate to the WebTab.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override string AccessKey
		{
			get
			{
				return base.AccessKey;
			}
			set
			{
				base.AccessKey = value;
			}
		}

		#endregion //AccessKey

		#region CssClass

		/// <summary>
		/// Base implementation of CssClass will do nothing
		/// control must provide its own implementation.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override string CssClass
		{
			get
			{
				// Always empty and the setter ignores its value. Styling goes through CssClasses
				// instead.
				return string.Empty;
			}
			set
			{
			}
		}

		#endregion // CssClass

		#endregion //Public RunBot Wrapper Properties

		#region ClientEvents

		/// <summary>
		/// Gets an object that exposes properties for specifying the client-side event handlers for the control.
		/// </summary>
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[LocalizedDescription("LD_P_ClientEvents")]
		[LocalizedCategory("LC_Behavior")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]				
		public TabClientEvents ClientEvents
		{
			get
			{
				return (TabClientEvents)this.GetClientEventsObject();
			}
		}

		/// <summary>
		/// Instantiates a new WebTab.ClientEvents object.
		/// </summary>
		protected override Framework.ClientEventsBase CreateClientEvents()
		{
			return new TabClientEvents(this, this.IsTrackingViewState);
		}

		#endregion

		#region AutoPostBackFlags

		private TabAutoPostBackFlags _autoPostBackFlags;

		///<summary>
		/// Determines whether to raise server events for certain client actions.
		/// </summary>
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedDescription("LD_WebTab_P_AutoPostBackFlags")]
		[LocalizedCategory("LC_Behavior")]		
		public TabAutoPostBackFlags AutoPostBackFlags
		{
			get
			{
				if (_autoPostBackFlags == null)
				{
					_autoPostBackFlags = new TabAutoPostBackFlags(this.IsTrackingViewState);
				}
				return _autoPostBackFlags;
			}
		}

		/// <summary>
		/// Returns whether to persist the TabAutoPostBackFlags object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeAutoPostBackFlags()
		{
			return _autoPostBackFlags != null && !_autoPostBackFlags.IsEmpty;
		}

		/// <summary>
		/// Resets the default value of the TabAutoPostBackFlags object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetAutoPostBackFlags()
		{
			if (this.ShouldSerializeAutoPostBackFlags())
			{
				this.AutoPostBackFlags.Reset();
			}
		}

		#endregion //AutoPostBackFlags

		#region Tabs

		private TabItemCollection _tabs;

		/// <summary>
		/// Gets a collection of tab items representing the headers and contents of the tabs in the tabstrip.
		/// </summary> 
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[Editor("Infragistics.Web.UI.Design.ItemCollectionTypeEditor,Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[LocalizedDescription("LD_WebTab_P_Tabs")]
		[LocalizedCategory("LC_Behavior")]
		[Infragistics.Web.UI.Framework.Persistence.PersistenceIgnore]
		public TabItemCollection Tabs
		{
			get
			{
				if (_tabs == null)
				{
					// The placeholder child is added to Controls before the collection is created.
					// Creating the collection may start view-state tracking, and child controls
					// must not be added after that.
					Control dummyOwner = new Control();
					// Be sure we add the child control before we initialize the collection
					// which might begin tracking the view state and we dont want to add child
					// controls once we've tracked the viewstate.
					//
					this.Controls.Add(dummyOwner);
					// Allow derived controls to provide the collection.
					//
					_tabs = this.CreateLayoutPaneCollection();

					// setup the tab items collection
					this._tabs.InitializeReferences(this, dummyOwner);

				}
				return _tabs;
			}
		}

		/// <summary>
		/// Returns whether to persist the ItemCollection object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeTabs()
		{
			return _tabs != null && _tabs.Count > 0;
		}

		/// <summary>
		/// Resets the collection of items.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetTabs()
		{
			if (this.ShouldSerializeTabs())
			{
				this.Tabs.Clear();
			}
		}

		#endregion
		
		#region TabItemCssClasses

		private TabItemCssClasses _tabItemCssClasses;

		/// <summary>
		/// Gets an object which controls the css class names for elements within items and their drop down elements.
		/// </summary>
		[NotifyParentProperty(true)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedDescription("LD_WebTab_P_TabItemCssClasses")]
		[LocalizedCategory("LC_Appearance")]
		public TabItemCssClasses TabItemCssClasses
		{
			get
			{
				if (_tabItemCssClasses == null)
				{
					_tabItemCssClasses = new TabItemCssClasses(this, null);
				}

				return _tabItemCssClasses;
			}
		}

		/// <summary>
		/// Returns whether to persist the TabCssClasses object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeTabItemCssClasses()
		{
			return _tabItemCssClasses != null && !_tabItemCssClasses.IsEmpty;
		}

		/// <summary>
		/// Resets the default value of the TabCssClasses object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetTabItemCssClasses()
		{
			if (this.ShouldSerializeTabItemCssClasses())
			{
				this.TabItemCssClasses.Reset();
			}
		}

		#endregion //TabItemCssClasses

		#region CssClasses

		private TabCssClasses _cssClasses;

		/// <summary>
		/// Returns the TabCssClasses object.
		/// </summary>
		[NotifyParentProperty(true)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedDescription("LD_WebTab_P_CssClasses")]
		[LocalizedCategory("LC_Appearance")]
		public TabCssClasses CssClasses
		{
			get
			{

				if (_cssClasses == null)
				{
					_cssClasses = new TabCssClasses(this);
				}

				return _cssClasses;

			}
		}

		/// <summary>
		/// Returns whether to persist the TabCssClasses object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeCssClasses()
		{
			return _cssClasses != null && !_cssClasses.IsEmpty;
		}

		/// <summary>
		/// Resets the default value of the TabCssClasses object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetCssClasses()
		{
			if (this.ShouldSerializeCssClasses())
				this.CssClasses.Reset();
		}

		#endregion

		#region CloseButton

		private TabCloseButton _closeButton;

		/// <summary>
		/// Allows control over the appearance and behavior of the close button for closable tab items.
		/// </summary>
		[NotifyParentProperty(true)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedDescription("LD_WebTab_P_CloseButton")]
		[LocalizedCategory("LC_Behavior")]
		public TabCloseButton CloseButton
		{
			get
			{

				if (_closeButton == null)
				{
					_closeButton = new TabCloseButton(this);
				}

				return _closeButton;

			}
		}

		/// <summary>
		/// Returns whether to persist the TabCloseButton object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeCloseButton()
		{
			return _closeButton != null && !_closeButton.IsEmpty;
		}

		/// <summary>
		/// Resets the default value of the TabCloseButton object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetCloseButton()
		{
			if (this.ShouldSerializeCloseButton())
				this.CloseButton.Reset();
		}

		#endregion //CloseButton		

		#region AddNewTabItem

		private TabAddNewItem _addNewTabItem;

		/// <summary>
		/// Allows control over the appearance and behavior of the add new tab item button.
		/// </summary>
		[NotifyParentProperty(true)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedDescription("LD_WebTab_P_AddNewTabItem")]
		[LocalizedCategory("LC_Behavior")]
		public TabAddNewItem AddNewTabItem
		{
			get
			{

				if (_addNewTabItem == null)
				{
					_addNewTabItem = new TabAddNewItem(this);
				}

				return _addNewTabItem;

			}
		}

		/// <summary>
		/// Returns whether to persist the TabAddNewItem object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeAddNewTabItem()
		{
			return _addNewTabItem != null && !_addNewTabItem.IsEmpty;
		}

		/// <summary>
		/// Resets the default value of the TabAddNewItem object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetAddNewTabItem()
		{
			if (this.ShouldSerializeAddNewTabItem())
				this.AddNewTabItem.Reset();
		}

		#endregion //AddNewTabItem		

		#region ScrollButtons

		private TabScrollButtons _scrollButtons;

		/// <summary>
		/// Allows control over the appearance and behavior of the scroll buttons for scrollable tab strips.
		/// </summary>
		[NotifyParentProperty(true)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedDescription("LD_WebTab_P_ScrollButtons")]
		[LocalizedCategory("LC_Behavior")]
		public TabScrollButtons ScrollButtons
		{
			get
			{

				if (_scrollButtons == null)
				{
					_scrollButtons = new TabScrollButtons(this);
				}

				return _scrollButtons;

			}
		}

		/// <summary>
		/// Returns whether to persist the TabScrollButtons object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeScrollButtons()
		{
			return _scrollButtons != null && !_scrollButtons.IsEmpty;
		}

		/// <summary>
		/// Resets the default value of the TabScrollButtons object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetScrollButtons()
		{
			if (this.ShouldSerializeScrollButtons())
				this.ScrollButtons.Reset();
		}

		#endregion //ScrollButtons		

		#region ContentPane

		private TabContentPane _contentPane;

		/// <summary>
		/// Gets an object which controls the general behavior of the content panes.
		/// </summary>
		[NotifyParentProperty(true)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedDescription("LD_WebTab_P_ContentPane")]
		[LocalizedCategory("LC_Appearance")]
		public TabContentPane ContentPane
		{
			get
			{

				if (_contentPane == null)
				{
					_contentPane = new TabContentPane(this);
				}

				return _contentPane;

			}
		}

		/// <summary>
		/// Returns whether to persist the TabContentPane object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeContentPane()
		{
			return _contentPane != null && !_contentPane.IsEmpty;
		}

		/// <summary>
		/// Resets the default value of the TabContentPane object. 
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetContentPane()
		{
			if (this.ShouldSerializeContentPane())
				this.ContentPane.Reset();
		}

		#endregion

		#region PostBackOptions

		private TabPostBackOptions _postBackOptions;

		/// <summary>
		/// Gets an object which controls the behavior of the tab headers related to postbacks and callbacks.
		/// </summary>
		[NotifyParentProperty(true)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedDescription("LD_WebTab_P_PostBackOptions")]
		[LocalizedCategory("LC_Behavior")]
		public TabPostBackOptions PostBackOptions
		{
			get
			{

				if (_postBackOptions == null)
				{
					_postBackOptions = new TabPostBackOptions(this);
				}

				return _postBackOptions;

			}
		}

		/// <summary>
		/// Returns whether to persist the TabPostBackOptions object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializePostBackOptions()
		{
			return _postBackOptions != null && !_postBackOptions.IsEmpty;
		}

		/// <summary>
		/// Resets the default value of the TabPostBackOptions object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetPostBackOptions()
		{
			if (this.ShouldSerializePostBackOptions())
				this.PostBackOptions.Reset();
		}

		#endregion //PostBackOptions

		#region TabMoving

		private TabMoving _tabMoving;

		/// <summary>
		/// Allows control over whether tabs may be moved.
		/// </summary>
		[NotifyParentProperty(true)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedDescription("LD_WebTab_P_TabMoving")]
		[LocalizedCategory("LC_Behavior")]
		public TabMoving TabMoving
		{
			get
			{

				if (_tabMoving == null)
				{
					_tabMoving = new TabMoving(this);
				}

				return _tabMoving;

			}
		}

		/// <summary>
		/// Returns whether to persist the TabMoving object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeTabMoving()
		{
			return _tabMoving != null && !_tabMoving.IsEmpty;
		}

		/// <summary>
		/// Resets the default value of the TabMoving object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetTabMoving()
		{
			if (this.ShouldSerializeTabMoving())
				this.TabMoving.Reset();
		}

		#endregion //TabMoving

		#region TabItemStates

		private TabItemStates _tabItemStates;

		/// <summary>
		/// Gets an object which controls the behavior of the tab headers related to tab state.
		/// </summary>
		[NotifyParentProperty(true)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedDescription("LD_WebTab_P_TabItemStates")]
		[LocalizedCategory("LC_Behavior")]
		public TabItemStates TabItemStates
		{
			get
			{

				if (_tabItemStates == null)
				{
					_tabItemStates = new TabItemStates(this);
				}

				return _tabItemStates;

			}
		}

		/// <summary>
		/// Returns whether to persist the TabItemStates object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeTabItemStates()
		{
			return _tabItemStates != null && !_tabItemStates.IsEmpty;
		}

		/// <summary>
		/// Resets the default value of the TabItemStates object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetTabItemStates()
		{
			if (this.ShouldSerializeTabItemStates())
				this.TabItemStates.Reset();
		}

		#endregion

		#region AjaxIndicator

		/// <summary>
		/// Gets an object which controls the appearance and behavior of the animation when tab items are scrolled on demand when EnableLoadOnDemand is set.
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[NotifyParentProperty(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedDescription("LD_WebTab_P_AjaxIndicator")]
		[LocalizedCategory("LC_Behavior")]
		public virtual AjaxIndicator AjaxIndicator
		{
			get
			{
				return this.RunBot.AjaxIndicator;
			}
		}

		/// <summary>
		/// Determines whether the AjaxIndicator object should be persisted.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeAjaxIndicator()
		{
			// AjaxIndicator belongs to RunBot, so it is never null here, unlike the lazily created
			// sub-objects.
			return !this.AjaxIndicator.IsEmpty;
		}

		/// <summary>
		/// Resets the AjaxIndicator object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetAjaxIndicator()
		{
			this.AjaxIndicator.Reset();
		}

		#endregion //AjaxIndicator

		#endregion //Properties.Public

		#region Methods

		#region Methods.Private

		#region Public Methods

		#region CreateLayoutPane

		/// <summary>
		/// Creates an object which derives from LayoutPane and is suitable for use in the Tabs collection.
		/// </summary>
		protected internal override LayoutPane CreateLayoutPane()
		{
			return new ContentTabItem();
		}

		/// <summary>
		/// Creates an object which derives from LayoutPaneCollection and is used for the Tabs collection.
		/// </summary>
		protected virtual TabItemCollection CreateLayoutPaneCollection()
		{
			return new TabItemCollection();
		}

		#endregion

		#region CreateRenderer

		/// <summary>
		/// Creates an object suitable for the RendererBase property.
		/// </summary>
		protected override RendererBase CreateRenderer()
		{
			return new TabRenderer();
		}
		#endregion CreateRenderer

		#region CreateRunBot

		/// <summary>
		/// Not intended for use outside of the framework.
		/// </summary>
		internal bool _appStylist;

		/// <summary>
		/// Creates a RunBot object suitable for use with this control.
		/// </summary>
		protected override RunBot CreateRunBot()
		{
			// An "_ig_stylist" attribute with the value "xx" at run time sets the _appStylist
			// flag. The check is skipped in design mode.
			if (!this.DesignMode && this.Attributes["_ig_stylist"] == "xx")
				_appStylist = true;

			return new TabBot(this);
		}

		#endregion CreateRunBot

		#region EnsureTemplates

		/// <summary>
		/// -2 means "not yet determined" for both selected index fields. _loadedIndexes stays null
		/// until the postback value is parsed with tracking enabled.
		/// </summary>
		private int[] _loadedIndexes;
		private bool _wasInstantiated;
		private int _newSelectedIndex = -2;
		private int _oldSelectedIndex = -2;

		/// <summary>
		/// Not used by this control; the templates are instantiated when the child controls are created.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void EnsureTemplates()
		{
			// this should not be called and is overridden because our 
			// CreateChildControls call to InstantiateTemplates
			// instantantiates the templates for both live and design time
		}

		/// <summary>
		/// When set, InstantiateTemplates works only on this item.
		/// </summary>
		internal ContentTabItem _itemToInstantiate;
		
		/// <summary>
		/// Instantiates the templates of the tab items.
		/// </summary>
		public void InstantiateTemplates()
		{
			// if we  are in the process of deserializing and we're supposed to 
			// defer instantiation of templates, quit
			if (_itemToInstantiate != null && !_wasInstantiated)
				return;

			TabPostBackOptions pbOptions = this.PostBackOptions;
			bool enableAjax = pbOptions.EnableAjax;
			bool enableLoadOnDemand = pbOptions.EnableDynamicUpdatePanels || pbOptions.EnableLoadOnDemand;
			// Non-null only when some reload or load-on-demand option is on. Each item then gets
			// its own id: a ClientID of "WebTab1" and index 2 give "WebTab1:ajax.2".
			string parentId = (pbOptions.EnableReloadingUnselectedTab || pbOptions.EnableReloadingOnTabClick || pbOptions.EnableLoadOnDemand)
				? this.ClientID + ":ajax."
				: null;

			int selectedIndex = this.GetPostBackSelectedIndex(pbOptions.EnableLoadOnDemand);

			// Anything below -1 means the postback gave no selection, so the persisted
			// SelectedIndex is used instead.
			if (selectedIndex < -1)
				selectedIndex = SelectedIndex;

			// only bother checking the index if we are enabling loading only 
			// selected tabs
			selectedIndex = pbOptions.EnableLoadOnDemand ? selectedIndex : -2;

			int loadedIndexCount = _loadedIndexes == null ? 0 : _loadedIndexes.Length;

			foreach (ContentTabItem item in this.Tabs)
			{
				// When one item is targeted, all other items are skipped.
				if (_itemToInstantiate != null && _itemToInstantiate != item)
					continue;

				int iIndex = item.Index;

				// see if the index is currently selected or if this item's 
				// loaded previously
				bool shouldInstantiate = selectedIndex < -1 || iIndex == selectedIndex;

				int i = loadedIndexCount;

				while (!shouldInstantiate && i-- > 0)
				{
					if (_loadedIndexes[i] == iIndex)
						shouldInstantiate = true;
				}

				// Every item is visited, including ones not loaded. The item receives
				// shouldInstantiate and decides what to build.
				item.InstantiateTemplate(enableAjax, enableLoadOnDemand, parentId == null ? null : parentId + iIndex, shouldInstantiate);
			}

			// Set after the first pass. CheckTemplates and the SelectedIndex setter depend on it
			// to run later passes.
			_wasInstantiated = true;
		}

		internal void CheckTemplates()
		{
			// Re-instantiation happens only after the first pass and never at design time.
			if (_wasInstantiated && !this.DesignMode)
			{
				this.InstantiateTemplates();
			}
		}

		internal string GetInputID()
		{
			// Name of the hidden form field that carries GetInputValue to the server. The postback
			// parser reads Request.Form with this same name.
			return this.ClientID + ".i";
		}

		/// <summary>
		/// Writes the selected index followed by every loaded index, colon-separated. With
		/// SelectedIndex 2 and loaded {2,0}, the value is "2:2:0". GetPostBackSelectedIndex reads
		/// this format back, so both must change together.
		/// </summary>
		internal string GetInputValue()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(this.SelectedIndex);

			if (_loadedIndexes != null)
			{
				for (int i = 0; i < _loadedIndexes.Length; i++)
					sb.Append(':').Append(_loadedIndexes[i]);
			}

			return sb.ToString();
		}

		// we need to fall back to the postback value if set otherwise
		// we need to get it from the submitted value if possible since
		// at the very least we need to know what we will load initially
		// and if we need to determine the old/new index
		internal int GetPostBackSelectedIndex(bool loadOnDemand)
		{
			// if we're already set return it
			if (_newSelectedIndex > -2 && _loadedIndexes != null)
				return _newSelectedIndex;

			// initialize it before we execute the callee if it hasn't been set yet
			Page p = this.Page;

			// if we don't have loaded indexes, we should get them from the submitted value
			if (_loadedIndexes == null && p != null && p.IsPostBack)
			{
				// get the latest view state from the form
				string serialized = p.Request.Form[this.GetInputID()];

				// The field holds what GetInputValue wrote, for example "3:1:1:0": entry 0 is the
				// newly selected index, entry 1 is the previously selected one, and all entries
				// together are the loaded indexes.
				if (serialized != null && serialized.Length > 0)
				{
					if (serialized.IndexOf(':') > 0)
					{
						string[] args = serialized.Split(':');
						int length = args.Length;

						// Loaded indexes are kept only when load-on-demand view state is on, or
						// during an async postback with load on demand. Otherwise _loadedIndexes
						// stays null and only the selected indexes are taken.
						bool trackLoaded = this.PostBackOptions.EnableLoadOnDemandViewState;

						if (!trackLoaded)
						{
							ScriptManager sm = loadOnDemand ? ScriptManager.GetCurrent(p) : null;

							// if we're in async mode, we should be tracking the view state
							// regardless of the option we set
							trackLoaded = sm != null && sm.IsInAsyncPostBack;
						}

						// mark this as data that should be tracked
						if (trackLoaded)
							_loadedIndexes = new int[length];

						// Walks from the last entry to the first, so entry 0 (the new selection)
						// is handled last. An entry that is empty or not a plain number, such as
						// "-1", is stored as -2.
						while (length-- > 0)
						{
							string strIndex = args[length];
							int index = -2;

							if (_loadedIndexes != null)
								_loadedIndexes[length] = -2;

							if (strIndex.Length > 0)
							{
								// Don't treat something like -1 as a valid number.
								//
								if (char.IsDigit(strIndex[0]))
									index = int.Parse(strIndex, System.Globalization.CultureInfo.InvariantCulture);

								if (_loadedIndexes != null)
									_loadedIndexes[length] = index;

								// get the selected index if we haven't gotten it yet
								if (length == 0 && _newSelectedIndex == -2)
									_newSelectedIndex = index;

								// for the orginal selected index, we need to track it
								// to see when the selected index changed
								if (length == 1)
									_oldSelectedIndex = index;
							}
						}
					}
					else 
					{
						// Ignore non numeric values. For example, when EnableLoadOnDemandViewState
						// is false, we'll be left with just ProxyIndex when doing an Ajax callback.
						//
						if (_newSelectedIndex == -2 && char.IsDigit(serialized[0]))
							_newSelectedIndex = int.Parse(serialized, System.Globalization.CultureInfo.InvariantCulture);
					}
				}
			}

			return _newSelectedIndex;
		}

		#endregion EnsureTemplates

		#region SaveAdditionalViewState

		/// <summary>
		/// Saves additional view state for this control.
		/// </summary>
		protected override object SaveAdditionalViewState()
		{
			// The tabs and the postback flags are saved in fixed positions 0 and 1.
			// LoadAdditionalViewState reads them by the same positions.
			object items = null;
			object autoPostBack = null;

			if (_tabs != null)
				items = ((IStateManager)_tabs).SaveViewState();

			if (_autoPostBackFlags != null)
				autoPostBack = ((IStateManager)_autoPostBackFlags).SaveViewState();

			// Null is returned when there is nothing to save, which keeps the view state small.
			if (items != null || autoPostBack != null)
				return new object[] { items, autoPostBack };

			return null;
		}
		#endregion SaveAdditionalViewState

		#region LoadAdditionalViewState
		/// <summary>
		/// Loads additional view state that the control tracks.
		/// </summary>
		protected override void LoadAdditionalViewState(object savedState)
		{
			object[] state = savedState as object[];

			// Missing or shorter state is ignored, so nothing is restored from it.
			if (state == null || state.Length < 2)
				return;

			// Accessing Tabs creates the collection when needed before state is loaded into it.
			if (state[0] != null)
				((IStateManager)this.Tabs).LoadViewState(state[0]);

			if (state[1] != null)
				((IStateManager)this.AutoPostBackFlags).LoadViewState(state[1]);
		}
		#endregion LoadAdditionalViewState

		#region TrackViewState

		/// <summary>
		/// Notifies the sub-objects to begin tracking their state
		/// </summary>
		protected override void TrackViewState()
		{
			// Sub-objects start tracking after the control itself. Accessing them here creates
			// them if they do not exist yet.
			base.TrackViewState();

			((IStateManager)this.Tabs).TrackViewState();
			((IStateManager)this.AutoPostBackFlags).TrackViewState();
		}

		#endregion TrackViewState

		#endregion //Public Methods

		#region Private Methods

		#region Old Code Needed for AppStylist

		#region StyleInControl

		internal string GetSubValue(string id, string def)
		{
			return this.RunBot.GetValue(id, def);
		}

		internal void SetSubValue(string id, string val)
		{
			this.RunBot.SetValue(id, val);
		}
		#endregion //StyleInControl		

		#endregion Old Code Needed for AppStylist

		#region RunBot Access

		internal RunBot GetRunBotInternal()
		{
			return this.RunBot;
		}

		private bool _async;

		internal bool IsAsyncMode
		{
			get
			{
				return _async;
			}
		}

		#endregion //RunBot Access

		#region Events Framework

		#region Declarations

		#region Server

		internal const string ServerEvent_SelectedIndexChanged = "SelectedIndexChanged";
		internal const string ServerEvent_TabItemClosed = "TabItemClosed";
		internal const string ServerEvent_TabItemAdded = "TabItemAdded";
		internal const string ServerEvent_TabItemsMoved = "TabItemsMoved";

		#endregion //Server

		#endregion //Declarations

		#region Constructor
		/// <summary>
		/// Constructor that's required for the control to be deserialized and constructed properly
		/// </summary>
		public WebTab()
		{
		}
		#endregion //Constructor
		#region Event Procedures

		#region Server

		#region SelectedIndexChanged

		/// <summary>
		/// Occurs when the tab items' selected index changes.
		/// </summary>
		[LocalizedDescription("LD_WebTab_E_SelectedIndexChanged")]
		public event TabSelectedIndexChangedEventHandler SelectedIndexChanged
		{
			add
			{
				this.Events.AddHandler(ServerEvent_SelectedIndexChanged, value);
			}
			remove
			{
				this.Events.RemoveHandler(ServerEvent_SelectedIndexChanged, value);
			}
		}

		#endregion //SelectedIndexChanged

		#region TabItemClosed

		/// <summary>
		/// Occurs when a tab item is closed.
		/// </summary>
		[LocalizedDescription("LD_WebTab_E_TabItemClosed")]
		public event TabItemClosedEventHandler TabItemClosed
		{
			add
			{
				this.Events.AddHandler(ServerEvent_TabItemClosed, value);
			}
			remove
			{
				this.Events.RemoveHandler(ServerEvent_TabItemClosed, value);
			}
		}

		#endregion //TabItemClosed

		#region TabItemAdded

		/// <summary>
		/// Occurs when a new tab item is added as a result of the add button being pressed.
		/// </summary>
		[LocalizedDescription("LD_WebTab_E_TabItemAdded")]
		public event TabItemAddedEventHandler TabItemAdded
		{
			add
			{
				this.Events.AddHandler(ServerEvent_TabItemAdded, value);
			}
			remove
			{
				this.Events.RemoveHandler(ServerEvent_TabItemAdded, value);
			}
		}

		#endregion //TabItemAdded

		#region TabItemsMoved

		/// <summary>
		/// Occurs when tab item(s) have been moved.
		/// </summary>
		[LocalizedDescription("LD_WebTab_E_TabItemsMoved")]
		public event TabItemsMovedEventHandler TabItemsMoved
		{
			add
			{
				this.Events.AddHandler(ServerEvent_TabItemsMoved, value);
			}
			remove
			{
				this.Events.RemoveHandler(ServerEvent_TabItemsMoved, value);
			}
		}

		#endregion //TabItemsMoved

		#region SelectedIndexChanged

		/// <summary>
		/// Raises SelectedIndexChanged Event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected internal virtual void OnSelectedIndexChanged(TabSelectedIndexChangedEventArgs e)
		{
			// Handlers are kept in the Events list under a string key. When no handler is
			// attached, the cast gives null and nothing is raised.
			TabSelectedIndexChangedEventHandler cachedHandler = this.Events[ServerEvent_SelectedIndexChanged] as TabSelectedIndexChangedEventHandler;

			if (cachedHandler != null)
			{
				cachedHandler(this, e);
			}
		}

		#endregion //SelectedIndexChanged

		#region TabItemClosed

		/// <summary>
		/// Raises TabItemClosed Event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected internal virtual void OnTabItemClosed(TabItemEventArgs e)
		{
			TabItemClosedEventHandler cachedHandler = this.Events[ServerEvent_TabItemClosed] as TabItemClosedEventHandler;

			if (cachedHandler != null)
			{
				cachedHandler(this, e);
			}
		}

		#endregion //TabItemClosed

		#region TabItemAdded

		/// <summary>
		/// Raises TabItemAdded Event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected internal virtual void OnTabItemAdded(TabItemEventArgs e)
		{
			TabItemAddedEventHandler cachedHandler = this.Events[ServerEvent_TabItemAdded] as TabItemAddedEventHandler;

			if (cachedHandler != null)
			{
				cachedHandler(this, e);
			}
		}

		#endregion //TabItemAdded

		#region OnTabItemsMoved

		internal protected virtual void OnTabItemsMoved(EventArgs e)
		{
			TabItemsMovedEventHandler cachedHandler = this.Events[ServerEvent_TabItemsMoved] as TabItemsMovedEventHandler;

			if (cachedHandler != null)
			{
				cachedHandler(this, e);
			}
		}

		#endregion //OnTabItemsMoved		

		#region OnInit

		/// <summary>
		/// Instantiates the templates early when the page is not posted back.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			// If LoadOnDemand is enabled, we need the initial asp page to have UpdatePanels for 
			// any templates for tab items that aren't initially available. For this to happen, we need to 
			// instantiate our templates eariler otherwise we just end up emptying out those tabs that were 
			// not marked as having a template (e.g. LoadOnDemand not enabled for that tab).
			//
			if (false == this._wasInstantiated)
			{
				// don't complain on a preinit postback
				Page p = this.Page;
				// On postback, building is deferred so the submitted selection can be read first.
				// OnLoad makes sure it happens at the latest then.
				if (null != p && false == p.IsPostBack)
					this.EnsureChildControls();
			}

			base.OnInit(e);
		}

		#endregion OnInit

		#region OnLoad

		/// <summary>
		/// Ensures any pending templates are instantiated.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			// Makes sure templates exist by Load if Init did not build them.
			if (false == this._wasInstantiated)
				this.EnsureChildControls();

			base.OnLoad(e);
		}

		#endregion OnLoad

		#region CreateChildControls

		/// <summary>
		/// Notification that the child controls need to be created
		/// </summary>
		protected override void CreateChildControls()
		{
			// The base control's children must exist before templates are instantiated into them.
			base.CreateChildControls();

			// At design time the designer handles templates, so nothing is instantiated here.
			if (!this.DesignMode)
			{
				this.InstantiateTemplates();
			}
		}

		#endregion

		#endregion //Server

		#endregion //Event Procedures

		#endregion //Events Framework

		#endregion Private Methods

		#endregion //Methods.Private

		#endregion //Methods

		/// <summary>
		/// Gets the <see cref="ContentTabItem"/> with the specified key.
		/// </summary>
		/// <param name="key">Key of the object to find.</param>
		public ContentTabItem FindTabFromKey(string key)
		{
			// Looks the tab up in Tabs, which creates the collection if it does not exist yet.
			return this.Tabs.FindTabFromKey(key);
		}
	}

	#endregion //WebTab
}
