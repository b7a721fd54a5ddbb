using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using System.Web.Script.Serialization;

using Infragistics.Web.UI;
using Infragistics.Web.UI.Framework;
using Infragistics.Web.UI.Framework.Data;

namespace Infragistics.Web.UI.ListControls
{
	#region Attributes

	[System.ComponentModel.DefaultEvent("SelectionChanged")]
	[System.ComponentModel.LicenseProvider(typeof(Infragistics.Web.UI.Framework.UltraLicenseProvider))]
	[System.Web.UI.ValidationProperty("CurrentValue")]
	[System.Web.UI.ParseChildren(true)]
	[System.Web.UI.PersistChildren(false)]
	[System.Web.UI.ToolboxData("<{0}:WebDropDown runat=\"server\" Width=\"200px\"></{0}:WebDropDown>")]
	[Designer("Infragistics.Web.UI.Design.DropDownDesigner,Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb")]
	[Infragistics.Web.UI.Framework.UltraLicense( "WebDropDown" )]
	#endregion // Attributes	
	
	public class WebDropDown : ListControl, ISupportClientRendering
	{
		#region Constants

		internal const string  MultiSelectDelimiter = ",";
		internal const string QueryType = "startsWith";
		internal const int ResultSize = 0;
		internal const int DropDownContainerMaxHeightDEF = 0;
		internal const string DefaultValue = null;
		internal const string DefaultNullText = "";
		internal const int DefaultOffsetX = 0;
		internal const int DefaultOffsetY = 0;
		internal const int DefaultPageSize = 20;
		internal const int ContainerWidth = 0;
		internal const int ContainerHeight = 200;
		internal const int DefaultSelectedItemIndex = -1;
		internal const string DefaultSelectedValue = "";
		internal const string OLDEXPRESSION = "DD_OLDEXPR";
		internal const string DropDownButtonImageUrl = "igdd_DropDownButton.png";
		internal const string DropDownButtonHoverImageUrl = "igdd_DropDownButtonHover.png";
		internal const string DropDownButtonPressedImageUrl = "igdd_DropDownButtonPressed.png";
		internal const string DropDownButtonDisabledImageUrl = "igdd_DropDownButtonDisabled.png";

		// server event names
		internal const string ServerEvent_ValueChanged = "ValueChanged";
		internal const string ServerEvent_SelectionChanged = "SelectionChanged";
		internal const string ServerEvent_ItemsRequested = "ItemsRequested";
		internal const string ServerEvent_ItemBound = "ItemBound";
		internal const string ServerEvent_ItemAdded = "ItemAdded";
		internal const string ServerEvent_ItemRemoved = "ItemRemoved";
		internal const string ServerEvent_ItemInserted = "ItemInserted";

		#endregion

		#region Membervariables

		#region private member variables

		private DropDownItem _selectedItem;

		private DropDownItemCollection _items;

		private DropDownCaptionArea _headerTemplate;
		private DropDownCaptionArea _footerTemplate;
		private DropDownCaptionArea _loadingMessageTemplate;

		private PagerSettings _pagerSettings;

		private string cachedSelectedValue;
		private DropDownAutoPostBackFlags _autoPostBackFlags;

		private Infragistics.Web.UI.Framework.DisabledImageButton _dropDownButton;

		private DropDownValueDisplay _dropDownValueDisplay;

		private DropDownDisplayMode _displayMode;

		private bool _isUserSet;
		private bool _isSelectedValueUserSet;

		private bool _isLoadOnDemand;
		private bool _isPagingRequest;
		private bool _isAutoFilterOnServer;
		private List<int> _selectedBeforeLoD;
		private bool _isGridEditor;

		/// <summary>
		/// The client side rendering template of the control.
		/// </summary>
		private ITemplate _clientRenderingTemplate;

		/// <summary>
		/// The client side rendering container of the control.
		/// </summary>
		private TemplateContainer _clientRenderingTemplateContainer;
		#endregion // private member variables

		#region internal member variables

		private object[] _controlState;

		private string _displayTextFieldKey = "dd_displayTextField";
		private string _displayValueFieldKey = "dd_displayValueField";
		private string _rightToLeftSupport = "dd_rightToLeft";
		private string _showDropDownButton = "dd_showDropDownButton";

		private string _lastPageIndex = "dd_lastPageIndex";

		internal string _dataSourceID = string.Empty;

		#endregion // internal member variables

		#endregion // Membervariables

		#region Contructor

		/// <summary>
		/// Initializes a new instance of the WebDropDown class.
		/// </summary>
		public WebDropDown() 
			:base()
		{				
			_headerTemplate = new DropDownCaptionArea();
			_footerTemplate = new DropDownCaptionArea();
			_loadingMessageTemplate = new DropDownCaptionArea();

			
		}
		#endregion // Constructor		

		#region Overrides
		protected override RunBot CreateRunBot()
		{
			return new DropDownBot( this );
		}

		/// <summary>
		/// Gets or sets the value indicating whether component is used in GridEditor.
		/// </summary>
		protected internal bool IsGridEditor 
		{
			get
			{
				return _isGridEditor;
			}
			set
			{
				_isGridEditor = value;
			}
		}

		/// <summary>
		/// Gets or sets the ID for the DataSource to bind with.
		/// </summary>   
		public override string DataSourceID 
		{
			get
			{
				return base.DataSourceID;
			}
			set
			{
				// As a grid editor the ID is only remembered, and OnPreRender binds it for that
				// request alone.
				if ( !_isGridEditor )
				{
					base.DataSourceID = value;
				}
				_dataSourceID = value;
			}
		}
		
		internal void SetDataSourceId (string id)
		{
			// Takes effect only in grid editor mode; otherwise the ID is set through DataSourceID.
			if ( _isGridEditor )
				base.DataSourceID = id;
		}

		protected DropDownValueDisplay ValueDisplay
		{
			get
			{
				return _dropDownValueDisplay;
			}
		}
		
		#endregion // Overrides


		#region public: Properties

		#region AutoPostBackFlags

		#region protected: Property Methods

		[System.ComponentModel.EditorBrowsable( EditorBrowsableState.Never )]
		protected bool ShouldSerializeAutoPostBackFlags( )
		{
			// Flags are serialized only when they exist and hold a value.
			return _autoPostBackFlags != null && !_autoPostBackFlags.IsEmpty;
		}

		#endregion // protected: Property Methods

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[PersistenceMode( PersistenceMode.InnerProperty )]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[NotifyParentProperty( true )]
		[LocalizedDescription("LD_DD_P_AutoPostBackFlags")]
		public DropDownAutoPostBackFlags AutoPostBackFlags
		{
			get
			{
				if ( _autoPostBackFlags == null )
					_autoPostBackFlags = new DropDownAutoPostBackFlags( this.IsTrackingViewState );
				return _autoPostBackFlags;
			}
		}

		#endregion //AutoPostBackFlags		

		#region EnableRightToLeftSupport

		/// <summary>
		/// Determines whether the control will align itself in a right to left (RTL) fashion.
		/// </summary>		
		[LocalizedDescription("LD_DD_P_EnableRightToLeftSupport")]
		[ DefaultValue( false ) ]
		public bool EnableRightToLeftSupport
		{
			get
			{
				return RunBot.GetValue( _rightToLeftSupport, false );
			}
			set
			{
				RunBot.SetValue( _rightToLeftSupport, value );
			}
		}

		#endregion //EnableRightToLeftSupport


		#region Button (DropDownButton)

		/// <summary>
		/// Gets the button that triggers the DropDown list to be shown.
		/// </summary>
		[PersistenceMode( PersistenceMode.InnerProperty )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedDescription("LD_DD_P_DropDownButton")]
		[TypeConverter( typeof( ExpandableObjectConverter ) )]
		public Infragistics.Web.UI.Framework.DisabledImageButton Button
		{
			get
			{
				if (_dropDownButton == null)
				{
					_dropDownButton = new Infragistics.Web.UI.Framework.DisabledImageButton(RunBot, "ButtonImage", SR.GetString( "LS_DD_DropDownButton_Alt"));
					_dropDownButton.SetupDefaultImages( DropDownButtonImageUrl, DropDownButtonHoverImageUrl, DropDownButtonPressedImageUrl);					
				}

				return _dropDownButton;
			}
		}
		#endregion // Button (DropDownButton)

		#region AutoPostBack

		/// <summary>
		/// Gets/sets a value indicating whether to automatically post back to the server after the selection is changed.
		/// </summary>		
		[DefaultValue(false)]
		[Obsolete("The AutoPostBack property has been deprecated. Please use AutoPostBackFlags for ValueChanged or SelectionChanged instead.")]
		[LocalizedDescription("LD_DD_P_AutoPostBack")]
		public bool AutoPostBack
		{
			get
			{
				return RunBot.GetValue("DA1", false);
			}
			set
			{
				RunBot.SetValue( "DA1", value );
			}
		}
		#endregion // AutoPostBack

		#region EditorID
		/// <summary>
		/// If the WebDropDown is part of a set of controls this is the ID on the root editor control
		/// </summary>		
		[LocalizedDescription("LD_DD_P_EditorID")]
		[DefaultValue( DefaultValue )]
		public string EditorID
		{
			get
			{
				return RunBot.GetValue( 33, DefaultValue );
			}
			set
			{
				RunBot.SetValue( 33, value );
			}
		}
		#endregion //EditorID

		#region DisplayMode

		/// <summary>
		/// Indicates whether the WebDropDown control appears as a dropdown list or a list box.
		/// </summary>
		[DefaultValue( DropDownDisplayMode.DropDown )]
		[LocalizedDescription("LD_DD_P_DisplayMode")]
		public DropDownDisplayMode DisplayMode
		{
			get
			{
				return (DropDownDisplayMode)RunBot.GetValue( 1, DropDownDisplayMode.DropDown );
			}
			set
			{
				
					RunBot.SetValue( 1, value );
			}
		}

		#endregion //DisplayMode

		#region CurrentValue
		/// <summary>
		/// Gets or sets the value of the text box portion of the control.
		/// </summary>
		[DefaultValue( DefaultValue )]
		[LocalizedDescription("LD_DD_P_CurrentValue")]
		public string CurrentValue
		{
			get
			{			
				return RunBot.GetValue( 23, DefaultValue );
			}
			set
			{
				RunBot.SetValue( 23, value );
			}
		}

		#endregion //CurrentValue

		#region NullText
		/// <summary>
		/// Gets or sets the text that is displayed when the current value is empty
		/// </summary>		
		[LocalizedDescription("LD_DD_P_NullText")]
		[DefaultValue( DefaultNullText )]
		public string NullText
		{
			get
			{
				return RunBot.GetValue( 49, DefaultNullText );
			}
			set
			{
				RunBot.SetValue( 49, value );
			}
		}

		#endregion //NullText

		#region SelectedValue

		/// <summary>
		/// Gets or sets the value of the selected item in the DropDown list.
		/// </summary>
		[Bindable(true, BindingDirection.TwoWay)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedDescription("LD_DD_P_SelectedValue")]
		[Browsable(false)]
		[DefaultValue("")]
		public string SelectedValue
		{
			get
			{							
				int selIndex = SelectedItemIndex;
				if( selIndex >= 0 && selIndex < Items.Count )
				{
					// An actual selection takes priority over the cached value, which is returned
					// only while nothing is selected or in multi-select mode.
					return Items[ selIndex ].Value;
				}
				return RunBot.GetValue( "cachedSelectedValue", DefaultSelectedValue );			
			}
			set
			{
				// Marks the value as set in code so DataBind restores it after the items are
				// rebound.
				_isSelectedValueUserSet = true;
				RunBot.SetValue( "cachedSelectedValue", value );
				// A single value replaces the selection, so earlier selections are cleared first.
				ClearSelectionInternal();				
				if (value != null)
				{
					
					DropDownItem item = Items.FindItemByValue(value);
					
					// A disabled item is never selected, but its text still becomes the current
					// value.
					if (item != null && !item.Disabled)
					{
						
						item.Selected = true;
						RunBot.SetValue( 7, item.Index );
					}
					if ( value != string.Empty && item != null )
					{
						CurrentValue = item.Text;
					}
				}
				cachedSelectedValue = value;
			}
		}

		#endregion //SelectedValue

		#region SelectedItemIndex				

		/// <summary>
		/// Gets or sets the index of the selected item in the DropDown.
		/// </summary>
		[Browsable(false)]
		[LocalizedDescription("LD_DD_P_SelectedItemIndex")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(-1)]
		public int SelectedItemIndex
		{
			get
			{
				// Multi-select has no single index, so -1 is always returned there.
				if (EnableMultipleSelection)
					return -1;
			
				for(int i=0;i<Items.Count;i++)
				{
					if(Items[i].Selected == true)
					{
						return i;
					}
				}
				
				//we know that nothing is selected at this point.
				int userSet = RunBot.GetValue( 7, DefaultSelectedItemIndex );
				if( userSet != DefaultSelectedItemIndex )
				{
					return userSet;
				}
				return DefaultSelectedItemIndex;
			}
			set
			{
				// Marks the index as set in code so DataBind reapplies it after rebinding.
				_isUserSet = true;
				RunBot.SetValue( 7, value );
				// The index is always stored, but it is applied to the items only if it is in
				// range or -1; an index past the end waits for binding.
				if (Items.Count != 0 && value < Items.Count || value == -1)
				{
					ClearSelectionInternal();
					if (value >= 0)
					{
						Items[value].Selected = true;
						CurrentValue = Items[value].Text;
					}
				}
			}
		}

		#endregion //SelectedItemIndex

		#region ActiveItemIndex				

		/// <summary>
		/// Gets or sets an index of the active item in the DropDown.
		/// </summary>
		[Browsable(false)]
		[LocalizedDescription("LD_DD_P_ActiveItemIndex")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(-1)]
		public int ActiveItemIndex
		{
			get
			{
				return RunBot.GetValue( 41, -1 );
			}
			set
			{
				RunBot.SetValue( 41, value );
			}
		}

		#endregion //ActiveItemIndex

		#region ShowSelectIndicator
		
		/// <summary>
		/// Gets or sets a boolean value indicating whether the control should show the drop down selection indicator - an arrow indicating the selection direction -
		/// up || down.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]		
		[DefaultValue(true)]
		[LocalizedDescription("LD_DD_P_ShowDropDownButton")]
		internal bool ShowDropDownButton
		{
			get
			{
				return RunBot.GetValue( 24, true);
			}
			set
			{
				RunBot.SetValue( 24, value );
			}
		}
		
		#endregion //ShowSelectIndicator

		#region DropDownContainerMaxHeight
		
		/// <summary>
		/// Gets or sets the maximum height of the expanded drop down container.
		/// </summary>
		/// <remarks>
		/// <p class="note">
		/// <b>Note: </b> If DropDownContainerMaxHeight is not set, then expanding list will be as big as possible in order to satisfy all visible elements.
		/// </p>
		/// </remarks> 		
		[DefaultValue(typeof(Unit),"0")]
		[LocalizedDescription("LD_DD_P_DropDownContainerMaxHeight")]
		public Unit DropDownContainerMaxHeight
		{
			get
			{
				return (Unit)RunBot.GetValue( 2, DropDownContainerMaxHeightDEF);
			}
			set
			{
				// Only the numeric part of the Unit is kept; its unit type is dropped, and
				// fractional values are cut to whole numbers.
				RunBot.SetValue( 2, (int)value.Value );
			}
		}
		
		#endregion //DropDownContainerMaxHeight

		#region DropDownOffsetX
		
		/// <summary>
		/// Gets or sets the X offset of the DropDown in pixels.
		/// </summary>		
		[DefaultValue(DefaultOffsetX)]
		[LocalizedDescription("LD_DD_P_DropDownOffsetX")]
		public int DropDownOffsetX
		{
			get
			{
				return RunBot.GetValue( 3, DefaultOffsetX);
			}
			set
			{
				RunBot.SetValue( 3, value );
			}
		}
		
		#endregion //DropDownOffsetX

		#region DropDownOffsetY
		
		/// <summary>
		/// Gets or sets the Y offset of the DropDown in pixels.
		/// </summary>		
		[DefaultValue(DefaultOffsetY)]
		[LocalizedDescription("LD_DD_P_DropDownOffsetY")]
		public int DropDownOffsetY
		{
			get
			{
				return RunBot.GetValue( 4, DefaultOffsetY);
			}
			set
			{
				RunBot.SetValue( 4, value );
			}
		}
		
		#endregion //DropDownOffsetY

		#region EnablePaging

		/// <summary>
		/// Enables paging within the DropDown list.
		/// </summary>		
		[DefaultValue( false )]
		[LocalizedDescription("LD_DD_P_EnablePaging")]
		public bool EnablePaging
		{
			get
			{
				return RunBot.GetValue( 5, false );
			}
			set
			{
				RunBot.SetValue( 5, value );
			}
		}

		#endregion //EnablePaging	

		#region PagerSettings
		
		[PersistenceMode( PersistenceMode.InnerProperty )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter( typeof( ExpandableObjectConverter ) )]
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_DD_P_PagerSettings")]
		public PagerSettings PagerSettings
		{
			get
			{
				if( _pagerSettings == null )
				{
					_pagerSettings = new PagerSettings( this );
				}
				return _pagerSettings;
			}
		}
		
		#endregion //PagerSettings

		#region BackColor
		
		/// <summary>
		/// Gets or sets the background color.
		/// </summary>
		[Editor("Infragistics.Web.UI.Design.ColorUITypeEditor,Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb",typeof(System.Drawing.Design.UITypeEditor))]
		[NotifyParentProperty( true )]
		public override System.Drawing.Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
			}
		}

		#endregion //BackColor

		#region ForeColor
		
		/// <summary>
		/// Gets or sets the foreground (text) color.
		/// </summary>
		[NotifyParentProperty( true )]
		[Editor("Infragistics.Web.UI.Design.ColorUITypeEditor,Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb",typeof(System.Drawing.Design.UITypeEditor))]
		public override System.Drawing.Color ForeColor
		{
			get
			{
				return base.ForeColor;
			}
			set
			{
				base.ForeColor = value;
			}
		}

		#endregion //ForeColor

		#region BorderColor
		
		/// <summary>
		/// Gets or sets the border color of the text displayed.
		/// </summary>
		[NotifyParentProperty( true )]
		[Editor("Infragistics.Web.UI.Design.ColorUITypeEditor,Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb",typeof(System.Drawing.Design.UITypeEditor))]
		public override System.Drawing.Color BorderColor
		{
			get
			{
				return base.BorderColor;
			}
			set
			{
				base.BorderColor = value;
			}
		}

		#endregion //BorderColor

		#region BorderWidth
		
		/// <summary>
		/// Gets or sets the border width of the control.
		/// </summary>	
		[NotifyParentProperty( true )]
		public override Unit BorderWidth
		{
			get
			{
				return base.BorderWidth;
			}
			set
			{
				base.BorderWidth = value;
			}
		}

		#endregion //BorderWidth

		#region BorderStyle
		
		/// <summary>
		/// Gets or sets the border style of the control.
		/// </summary>
		[NotifyParentProperty( true )]
		public override BorderStyle BorderStyle
		{
			get
			{		
				return base.BorderStyle;
			}
			set
			{
				base.BorderStyle = value;
			}
		}

		#endregion //BorderStyle

		#region PageSize
		
		/// <summary>
		/// Gets or sets the page size for paging.
		/// </summary>
		[DefaultValue(DefaultPageSize)]
		[LocalizedDescription("LD_DD_P_PageSize")]
		public int PageSize
		{
			get
			{
				return RunBot.GetValue( 6, DefaultPageSize );
			}
			set
			{
				// A negative page size falls back to the default of 20.
				if ( value < 0)
				{
					RunBot.SetValue( 6, DefaultPageSize );
					return;
				}
				RunBot.SetValue( 6, value );
			}
		}

		#endregion //PageSize

		#region EnableClientRendering

		/// <summary>
		/// Gets or sets a value indicating whether the control should be rendered on the client.
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[DefaultValue(false)]
		[LocalizedDescription("LD_DD_P_EnableClientRendering")]
		public bool EnableClientRendering
		{
			get
			{
				return RunBot.GetValue( 50, false );
			}
			set
			{
				RunBot.SetValue(50, value);
			}
		}

		#endregion //EnableClientRendering

		#region ClientRenderingTemplate

		/// <summary>
		/// Gets or sets a template wich content will be rendered on the client side.
		/// </summary>
		[PersistenceMode( PersistenceMode.InnerProperty )]
		[TemplateContainer(typeof(TemplateContainer))]
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_DD_P_ClientRenderingTemplate")]
		[DefaultValue(null)]
		public ITemplate ClientRenderingTemplate
		{
			get
			{
				return _clientRenderingTemplate;
			}
			set
			{
				_clientRenderingTemplate = value;
			}
		}
		#endregion

		#region ClientRenderingTemplateContainer

		/// <summary>
		/// Gets the client side rendering template container object.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_DD_P_ClientRenderingTemplateContainer")]
		public TemplateContainer ClientRenderingTemplateContainer
		{
			get
			{
				if (_clientRenderingTemplateContainer == null)
					_clientRenderingTemplateContainer = new TemplateContainer(this);

				return _clientRenderingTemplateContainer;
			}
		}

		#endregion //ClientRenderingTemplateContainer

		#region EnableMultipleSelection

		/// <summary>
		/// Gets/Sets a value that indicates whether more than 1 item can be selected.
		/// </summary>		
		[DefaultValue(false)]
		[LocalizedDescription("LD_DD_P_EnableMultipleSelection")]
		public bool EnableMultipleSelection
		{
			get
			{
				return RunBot.GetValue( 11, false );
			}
			set
			{
				RunBot.SetValue( 11, value );
			}
		}

		#endregion //EnableMultipleSelection		

		#region MultipleSelectionType

		/// <summary>
		/// Gets or sets a enum value which indicates whether check boxes or items highlighting will be used to show selection.
		/// </summary>		
		[DefaultValue( DropDownMultipleSelectionType.Checkbox )]
		[LocalizedDescription("LD_DD_P_MultipleSelectionType")]
		public DropDownMultipleSelectionType MultipleSelectionType
		{
			get
			{
				return (DropDownMultipleSelectionType)RunBot.GetValue( 32, DropDownMultipleSelectionType.Checkbox );
			}
			set
			{
				RunBot.SetValue( 32, value );
			}
		}

		#endregion //MultipleSelectionType		

		#region EnableClosingDropDownOnSelect

		/// <summary>
		/// Gets/Sets a value that indicates whether the drop-down container should close when an item is clicked.
		/// </summary>
		
		[DefaultValue(true)]
		[LocalizedDescription("LD_DD_P_EnableClosingDropDownOnSelect")]
		public bool EnableClosingDropDownOnSelect
		{
			get
			{
				return RunBot.GetValue( 12, true );
			}
			set
			{
				RunBot.SetValue( 12, value );
			}
		}

		#endregion //EnableClosingDropDownOnSelect			

		#region SelectedItem

		[LocalizedDescription("LD_DD_P_SelectedItem")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable( false )]
		public DropDownItem SelectedItem
		{
			get
			{
				// The single selected item is worked out in every mode but returned only when
				// multi-select is off.
				_selectedItem = ( SelectedItemIndex >= 0 && SelectedItemIndex < Items.Count ) ? Items[ SelectedItemIndex ] : null;

				if ( EnableMultipleSelection )
				{
					return null;
				}

				return _selectedItem;
				
			}
		}

		#endregion //SelectedItem

		#region SelectedItems  
		/// <summary>
		/// Gets a list of all selected items in multiple mode.
		/// </summary>		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedDescription("LD_DD_P_SelectedItems")]
		public List<DropDownItem> SelectedItems 
		{
			get
			{
				
				List<DropDownItem> items = new List<DropDownItem>();
				foreach ( DropDownItem item in Items )
				{					
					if ( item.Selected )
					{						
						items.Add( item );
					}
				}
				
				return items;
			}
		}
		#endregion //SelectedItems

		#region Items

		/// <summary>
		/// Gets the collection of DropDownItems (list items/options) representing the contents of the WebDropDown.
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[LocalizedDescription("LD_DD_P_Items")]
		public new DropDownItemCollection Items
		{
			get
			{
				return base.Items as DropDownItemCollection;
			}
		}

		#endregion //Items

		#region MultiSelectValueDelimiter
		
		/// <summary>
		/// Gets or sets a delimiter for multiselected values.
		/// </summary>
		[LocalizedDescription("LD_DD_P_MultiSelectValueDelimiter")]
		[DefaultValue(MultiSelectDelimiter)]
		public string MultiSelectValueDelimiter
		{
			get
			{
				return RunBot.GetValue( 9, MultiSelectDelimiter );
			}
			set
			{
				RunBot.SetValue( 9, value );
			}
		}

		#endregion //MultiSelectValueDelimiter		

		#region EnablePersistingCustomValues
		
		/// <summary>
		/// Gets or sets a value, indicating whether the text entered in the text box is persisted to the entered collection.
		/// </summary>		
		[LocalizedDescription("LD_DD_P_PersistCustomValues")]
		[DefaultValue( false )]
		public bool EnablePersistingCustomValues
		{
			get
			{
				return RunBot.GetValue( 13, false );
			}
			set
			{
				RunBot.SetValue( 13, value );
			}
		}

		#endregion //EnablePersistingCustomValues		

		#region ValueDisplayType

		/// <summary>
		/// Gets or sets a value, indicating the display mode of the text box, used in the multi selection editable mode.
		/// </summary>
		/// <remarks>
		/// <p class="body">
		/// It allows the user to view and remove all selected items inside the text box,
		/// single or in comma-delimited list.
		/// </p>
		/// <p class="note">
		/// <b>Note: </b> If ValueDisplayType is set to Comma then the MultiSelectValueDelimiter property will be disregarded
		/// as the items in the texbox will be delimited by comma.
		/// </p>
		/// </remarks>
		[Browsable( false )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedDescription("LD_DD_P_ValueDisplayType")]
		[DefaultValue( DropDownValueDisplayType.Simple )]
		public DropDownValueDisplayType ValueDisplayType
		{
			get
			{
				return (DropDownValueDisplayType)RunBot.GetValue( 25, DropDownValueDisplayType.Simple );
			}
			set
			{
				RunBot.SetValue( 25, value );
			}
		}

		#endregion //ValueDisplayType		

		#region EnableCustomValueSelection
		
		/// <summary>
		/// Gets or sets a boolean value indicating whether the control permits user to enter custom values that are not in the list of items.
		/// </summary>		
		[DefaultValue(true)]
		[LocalizedDescription("LD_DD_P_EnableCustomValueSelection")]
		public bool EnableCustomValueSelection
		{
			get
			{
				return RunBot.GetValue( 10, true );
			}
			set
			{
				RunBot.SetValue( 10, value );
			}
		}

		#endregion //EnableCustomValueSelection

		#region EnableAutoFiltering
		
		/// <summary>
		/// Gets or sets a boolean value, indicating whether the filtering of the items in the DropDown will be performed during the Type operation.
		/// </summary>		
		[DefaultValue(AutoFiltering.Off)]
		[LocalizedDescription("LD_DD_P_EnableAutoFiltering")]
		public AutoFiltering EnableAutoFiltering
		{
			get
			{
				return (AutoFiltering)RunBot.GetValue( 14, AutoFiltering.Off );
			}
			set
			{
				RunBot.SetValue( 14, value );
			}
		}

		#endregion //EnableAutoFiltering

		#region AutoSelectOnMatch
		/// <summary>
		/// Gets or sets a boolean value indicating whether to automatically select the item when it matches what the user has typed in the text box.
		/// </summary>
		[LocalizedDescription("LD_DD_P_AutoSelectOnMatch")]
		[DefaultValue( true )]
		public bool AutoSelectOnMatch
		{
			get
			{
				return RunBot.GetValue( 46, true );
			}
			set
			{
				RunBot.SetValue( 46, value );
			}
		}
		#endregion //AutoSelectOnMatch

		#region KeepFocusOnSelection
		/// <summary>
		/// Gets or sets a boolean value indicating whether to keep the focus on control after an item from the drop-down container is selected.
		/// </summary>
		[LocalizedDescription("LD_DD_P_KeepFocusOnSelection")]
		[DefaultValue( true )]
		public bool KeepFocusOnSelection
		{
			get
			{
				return RunBot.GetValue( 47, true );
			}
			set
			{
				RunBot.SetValue( 47, value );
			}
		}
		#endregion //KeepFocusOnSelection


		#region AutoFilterQueryType
		
		/// <summary>
		/// Gets or sets the type of SQL query that will be performed during the filtering operation.
		/// </summary>		
		[LocalizedDescription("LD_DD_P_AutoFilterQueryType")]
		[DefaultValue(AutoFilterQueryTypes.StartsWith)]
		public AutoFilterQueryTypes AutoFilterQueryType
		{
			get
			{
				return (AutoFilterQueryTypes)RunBot.GetValue( 15, AutoFilterQueryTypes.StartsWith );
			}
			set
			{
				RunBot.SetValue( 15, value );
			}
		}

		#endregion //AutoFilterQueryType

		#region AutoFilterResultSize
		
		/// <summary>
		/// Gets or sets the number of matches that are returned after the SQL query has been performed.
		/// </summary>		
		[LocalizedDescription("LD_DD_P_AutoFilterResultSize")]
		[DefaultValue(ResultSize)]
		public int AutoFilterResultSize
		{
			get
			{
				return RunBot.GetValue( 16, ResultSize );
			}
			set
			{
				// A negative result size is stored as 0.
				if ( value < 0 )
				{
					RunBot.SetValue( 16, 0 );
					return;
				}					
				RunBot.SetValue( 16, value );
			}
		}
		#endregion //AutoFilterResultSize

		#region EmptyFilterBehavior

		/// <summary>
		/// Gets or sets the value which determines whether to search the complete underlying source after an empty filter request is issued.
		/// </summary>
		[LocalizedDescription("LD_DD_P_EmptyFilterBehavior")]
		[DefaultValue(EmptyFilterBehavior.CompleteItemsList)]
		public EmptyFilterBehavior EmptyFilterBehavior
		{
			get
			{
				return (EmptyFilterBehavior)RunBot.GetValue( "dd_efb", EmptyFilterBehavior.CompleteItemsList );
			}
			set
			{
				RunBot.SetValue( "dd_efb", value );
			}
		}

		#endregion EmptyFilterBehavior


		#region EnableCustomValues
		
		/// <summary>
		/// Gets or sets a boolean value indicating whether the WebDropDown control will accept user defined values in the text box.
		/// </summary>
		[DefaultValue( true )]
		[LocalizedDescription("LD_DD_P_EnableCustomValues")]
		public bool EnableCustomValues
		{
			get
			{
				return RunBot.GetValue( 43, true );
			}
			set
			{
				RunBot.SetValue( 43, value );
			}
		}

		#endregion //EnableCustomValues

		#region EnableMarkingMatchedText
		
		/// <summary>
		/// Gets or sets a value, indicating whether matched text will be marked in each found item.
		/// </summary>		
		[LocalizedDescription("LD_DD_P_EnableMarkingMatchedText")]
		[DefaultValue( false )]
		public bool EnableMarkingMatchedText
		{
			get
			{
				return RunBot.GetValue( 44, false );
			}
			set 
			{
				RunBot.SetValue( 44, value );
			}
		}

		#endregion //EnableMarkingMatchedText

		#region EnableCachingOnClient
		/// <summary>
		/// Gets or sets a value indicating whether to cache every retrived data portion on the client instead of making a call every time.
		/// </summary>
		[DefaultValue( false )]
		[LocalizedDescription("LD_DD_P_EnableCachingOnClient")]
		public bool EnableCachingOnClient
		{
			get
			{
				return RunBot.GetValue( 31, false );
			}
			set 
			{
				RunBot.SetValue( 31, value );
			}
		}
		#endregion EnableCachingOnClient
		
		#region AutoFilterTimeoutMs
		
		/// <summary>
		/// Gets or sets the amount of milliseconds to wait after the user has typed a character to initiate the filter request.
		/// </summary>		
		[LocalizedDescription("LD_DD_P_AutoFilterTimeoutMs")]
		[DefaultValue(ContainerHeight)]
		public int AutoFilterTimeoutMs
		{
			get
			{
				return RunBot.GetValue( 30, ContainerHeight );
			}
			set
			{
				RunBot.SetValue( 30, value );
			}
		}

		#endregion //AutoFilterTimeoutMs

		#region AutoFilterSortOrder
		
		/// <summary>
		/// Gets or sets the sort order of the filtered items.
		/// </summary>		
		[LocalizedDescription("LD_DD_P_AutoFilterSortOrder")]
		[DefaultValue( DropDownAutoFilterSortOrder.None )]
		public DropDownAutoFilterSortOrder AutoFilterSortOrder
		{
			get
			{
				return (DropDownAutoFilterSortOrder)RunBot.GetValue( 17, DropDownAutoFilterSortOrder.None );
			}
			set
			{
				RunBot.SetValue( 17, value );
			}
		}

		#endregion //AutoFilterSortOrder

		#region EnableAutoCompleteFirstMatch
		
		/// <summary>
		/// Determines a value, indicating whether the control automatically selects the first matched text when the user has typed inside the text box.
		/// </summary>		
		[DefaultValue( true )]
		[LocalizedDescription("LD_DD_P_EnableAutoCompleteFirstMatch")]
		public bool EnableAutoCompleteFirstMatch
		{
			get
			{
				return RunBot.GetValue( 18, true );
			}
			set
			{
				RunBot.SetValue( 18, value );
			}
		}

		#endregion //EnableAutoCompleteFirstMatch		

		#region EnableLoadOnDemand
		/// <summary>
		/// Indicates whether the data will be loaded on demand.
		/// </summary>
		[DefaultValue( false )]
		[LocalizedDescription("LD_DD_P_EnableLoadOnDemand")]
		public bool EnableLoadOnDemand
		{
			get
			{
				return RunBot.GetValue( 19, false ); 
			}
			set
			{
				RunBot.SetValue( 19, value );
			}
		}

		#endregion EnableLoadOnDemand

		#region LoadingItemsMessageText
		
		/// <summary>
		/// Gets or sets the text displayed when more items are loaded on demand.
		/// </summary>
		[LocalizedDescription("LD_DD_P_LoadingItemsMessageText")]
		[DefaultValue( (string)null )]
		public string LoadingItemsMessageText
		{
			get
			{
				return RunBot.GetValue( 35, null );
			}
			set
			{
				RunBot.SetValue( 35, value );
			}
		}
		#endregion //LoadingItemsMessageText	

		#region EnableClosingDropDownOnBlur

		/// <summary>
		/// Gets/Sets a value that indicates whether the drop-down container should close when it loses focus.
		/// </summary>
		[LocalizedDescription("LD_DD_P_EnableClosingDropDownOnBlur")]
		[DefaultValue(true)]
		public bool EnableClosingDropDownOnBlur
		{
			get
			{
				return RunBot.GetValue( 29, true );
			}
			set
			{
				RunBot.SetValue( 29, value );
			}
		}

		#endregion //EnableClosingDropDownOnBlur

		#region TextField
		
		/// <summary>
		/// Gets or sets the display field name when data-binding to a collection, whether or not data will be requested from the server.
		/// </summary>
		[DefaultValue("")]
		[LocalizedDescription("LD_DD_P_TextField")]
		public string TextField
		{
			get
			{
				// A field stored on the control takes priority; otherwise the item binding's field
				// is used.
				if (RunBot.GetValue( _displayTextFieldKey, String.Empty) == String.Empty && DropDownItemBinding.TextField != String.Empty)
					return DropDownItemBinding.TextField;

				return RunBot.GetValue( _displayTextFieldKey, String.Empty);
			}
			set
			{
				RunBot.SetValue( _displayTextFieldKey, value );
				DropDownItemBinding.TextField = value;
			}
		}

		#endregion //TextField
		
		#region ValueField
		
		/// <summary>
		/// Gets or sets the value field name when data-binding to a collection, whether or not data will be requested from the server.
		/// </summary>		
		[LocalizedDescription("LD_DD_P_ValueField")]
		[DefaultValue("")]
		public string ValueField
		{
			get
			{
				if (RunBot.GetValue(_displayValueFieldKey, String.Empty) == String.Empty && DropDownItemBinding.ValueField != String.Empty)
					return DropDownItemBinding.ValueField;

				return RunBot.GetValue( _displayValueFieldKey, string.Empty );
			}
			set
			{
				// The setter stores an empty string under the control key, so the getter always
				// falls back to the item binding's field.
				RunBot.SetValue( _displayValueFieldKey, string.Empty );
				DropDownItemBinding.ValueField = value;
			}
		}

		#endregion //ValueField

		#region CurrentPage

		/// <summary>
		/// Gets or sets a value indicating the current page.
		/// </summary>
		[Browsable( false )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(0)]
		[LocalizedDescription("LD_DD_P_CurrentPage")]
		public int CurrentPage
		{
			get
			{
				return RunBot.GetValue( "DD0", 0 );
			}
			set
			{
				RunBot.SetValue( "DD0", value );
			}
		}

		#endregion //CurrentPage

		#region DropDownAnimationsDuration

		/// <summary>
		/// Gets or sets the amount of time it takes to perform the DropDown animation.
		/// </summary>		
		[DefaultValue(500)]
		[LocalizedDescription("LD_DD_P_DropDownAnimationsDuration")]
		public int DropDownAnimationDuration
		{
			get
			{
				return RunBot.GetValue( 26, 500 );
			}
			set
			{
				RunBot.SetValue( 26, value );
			}
		}

		#endregion //DropDownAnimationsDuration

		#region EnableAnimations
		/// <summary>
		/// Gets or sets a value, indicating whether to animate the DropDown while showing.
		/// </summary>		
		[DefaultValue( true )]
		[LocalizedDescription("LD_DD_P_EnableAnimations")]
		public bool EnableAnimations
		{
			get
			{
				return RunBot.GetValue( 39, true );
			}
			set
			{
				RunBot.SetValue( 39, value );
			}
		}

		#endregion //EnableAnimations

		#region DropDownAnimationType
		
		/// <summary>
		/// Gets or sets the type of the animation to be used for expanding of the list.
		/// </summary>		
		[DefaultValue( DropDownAnimationTypes.Linear )]
		[LocalizedDescription("LD_DD_P_DropDownAnimationType")]
		public DropDownAnimationTypes DropDownAnimationType
		{
			get
			{
				return (DropDownAnimationTypes)RunBot.GetValue( 34, DropDownAnimationTypes.Linear );
			}
			set
			{
				RunBot.SetValue( 34, value );
			}
		}

		#endregion //DropDownAnimationType

		#region DropDownOrientation

		/// <summary>
		/// Gets or sets the orientation of the opened drop down
		/// </summary>		
		[DefaultValue( DropDownOrientation.BottomLeft )]
		[LocalizedDescription("LD_DD_P_DropDownOrientation")]
		public DropDownOrientation DropDownOrientation

		{
			get
			{
				return (DropDownOrientation)RunBot.GetValue( 27, DropDownOrientation.BottomLeft );
			}
			set
			{
				RunBot.SetValue( 27, value );
			}
		}
		#endregion //DropDownOrientation

		#region EnableDropDownAsChild

		/// <summary>
		/// Indicates whether the drop down should be rendered as a child of its parent or should be appended to the <code>body</code> element.
		/// </summary>
		[LocalizedDescription("LD_DD_P_EnableDropDownAsChild")]
		[DefaultValue( true )]
		public bool EnableDropDownAsChild
		{
			get
			{
				return RunBot.GetValue( 42, true );
			}
			set
			{
				RunBot.SetValue( 42, value );
			}
		}
		#endregion //EnableDropDownAsChild

		#region EnableRenderingAnchors

		/// <summary>
		/// Indicates whether anchor elements are rendered for the items.
		/// </summary>
		[LocalizedDescription("LD_DD_P_EnableRenderingAnchors")]
		[DefaultValue( true )]
		public bool EnableRenderingAnchors
		{
			get
			{
				return RunBot.GetValue( "dd_renderAnchors", true );
			}
			set
			{
				RunBot.SetValue( "dd_renderAnchors", value );
			}
		}
		#endregion //EnableRenderingAnchors
		
		
		#region DropDownContainerWidth

		/// <summary>
		/// Gets or sets the width of the expanded drop down container.
		/// </summary>		
		[DefaultValue(typeof(Unit),"0")]
		[LocalizedDescription("LD_DD_P_DropDownContainerWidth")]
		public Unit DropDownContainerWidth
		{
			get
			{
				return (Unit)RunBot.GetValue( 20, ContainerWidth );
			}
			set
			{
				// Only the numeric part of the Unit is kept, cut to a whole number.
				RunBot.SetValue( 20, (int)value.Value );
			}
		}

		#endregion //DropDownContainerWidth

		#region DropDownContainerHeight
		
		/// <summary>
		/// Gets or sets the height of the expanded drop down container.
		/// </summary>
		[DefaultValue(typeof(Unit),"200")]
		[LocalizedDescription("LD_DD_P_DropDownContainerHeight")]
		public Unit DropDownContainerHeight
		{
			get
			{
				return (Unit)RunBot.GetValue( 21, ContainerHeight );
			}
			set
			{
				// Only the numeric part of the Unit is kept, cut to a whole number.
				RunBot.SetValue( 21, (int)value.Value );
			}
		}

		#endregion //DropDownContainerHeight

		#region EnableCaseSensitivity
		/// <summary>
		/// Gets or sets a boolean value indicating whether to account for case sensitivity during the filter operation.
		/// </summary>
		[DefaultValue( false )]
		[LocalizedDescription("LD_DD_P_EnableCaseSensitivity")]
		public bool EnableCaseSensitivity
		{
			get
			{
				return RunBot.GetValue( 22, false );
			}
			set
			{
				RunBot.SetValue( 22, value );
			}
		}
		#endregion //EnableCaseSensitivity

		#region Enabled

		/// <summary>
		/// Gets or sets the value indicating whether the control is enabled, in addition to indicating whether the control has been disabled.
		/// </summary>
		/// <remarks>
		/// When this property is set to false it will also disable a user’s ability to interact with the embedded Button of the WebDropDown.
		/// </remarks>
		[System.Web.UI.Themeable( false )]
		[LocalizedDescription("LD_DD_P_Enabled")]
		[Bindable(true)]
		[DefaultValue( true )]
		public override bool Enabled
		{
			get
			{
				// The stored value is synced from base.Enabled on read, so a change made through
				// the base class still reaches the client state.
				bool viewStateValue = RunBot.GetValue( 48, true );

				if ( viewStateValue != base.Enabled )
				{
					RunBot.SetValue( 48, base.Enabled );
				}

				return base.Enabled;
			}
			set
			{
				// Both the base property and the client-state copy are updated so the server and
				// the client agree.
				base.Enabled = value;
				RunBot.SetValue( 48, value );
			}
		}

		#endregion //Enabled

		#region AjaxIndicator

		/// <summary>
		/// Gets a reference to an object holding properties for the Ajax loading indicator.
		/// </summary>		
		/// <value>Returns a reference to a AjaxIndicator object. For more information, see the AjaxIndicator class.</value>
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[LocalizedDescription("LD_DD_P_AjaxIndicator")]
		[LocalizedCategory("LC_Behavior")]
		public AjaxIndicator AjaxIndicator
		{
			get
			{
				return RunBot.AjaxIndicator;
			}
		}		
		
		/// <summary>
		/// Determines whether the AjaxIndicator should be serialized.
		/// </summary>
		/// <exclude/>
		protected bool ShouldSerializeAjaxIndicator( )
		{
			return !this.AjaxIndicator.IsEmpty; // This indicates, if any property is already set and part of the AjaxIndicator object.
		}

		/// <summary>
		/// Resets the AjaxIndicator settings.
		/// </summary>
		/// <exclude/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetAjaxIndicator( )
		{
			this.AjaxIndicator.Reset( );
		}
		#endregion //AjaxIndicator

		#region HeaderTemplate
		
		/// <summary>
		/// Gets or sets a value which will be rendered in the header of the DropDown in the top of control itself.
		/// </summary>
		[LocalizedDescription("LD_DD_P_HeaderTemplate")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TemplateContainer(typeof(TemplateContainer))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[Browsable(false)]
		[Bindable(false)]
		public virtual ITemplate HeaderTemplate 
		{ 
			get 
			{ 
				return _headerTemplate.Template; 
			}
			set 
			{ 
				_headerTemplate.Template = value; 
				// Assigning a template instantiates it into the caption area at once.
				RunBot.InstantiateTemplate( _headerTemplate, _headerTemplate.Template );
			}
		}

		#endregion //HeaderTemplate

		#region FooterTemplate
		
		/// <summary>
		/// Gets or sets a displayed value which will be rendered in the footer of the DropDown at the bottom of control.
		/// </summary>
		[Browsable(false)]
		[LocalizedDescription("LD_DD_P_FooterTemplate")]
		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TemplateContainer(typeof(TemplateContainer))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public virtual ITemplate FooterTemplate 
		{ 
			get 
			{
				return _footerTemplate.Template; 
			}
			set 
			{ 
				_footerTemplate.Template = value; 
				RunBot.InstantiateTemplate( _footerTemplate, _footerTemplate.Template );
			}
		}

		#endregion //FooterTemplate

		#region LoadingItemsMessageTemplate

		/// <summary>
		/// Gets or sets a value which will be shown during loading of new data portions.
		/// </summary>
		[LocalizedDescription("LD_DD_P_LoadingItemsMessageTemplate")]
		[Bindable(false)]
		[TemplateContainer(typeof(TemplateContainer))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public virtual ITemplate LoadingItemsMessageTemplate
		{
			get
			{
				return _loadingMessageTemplate.Template;
			}
			set
			{
				_loadingMessageTemplate.Template = value;
				RunBot.InstantiateTemplate( _loadingMessageTemplate, _loadingMessageTemplate.Template );
			}
		}

		#endregion //LoadingItemsMessageTemplate			

		#region HeaderTemplateObject

		/// <summary>
		/// Gets the TemplateSection object of the caption's header.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual DropDownCaptionArea HeaderTemplateObject 
		{ 
			get 
			{ 
				return _headerTemplate; 
			}
			set
			{
				_headerTemplate = value;				
			}
		}
		#endregion //HeaderTemplateObject
		
		#region FooterTemplateObject
		
		/// <summary>
		/// Gets the TemplateSection object of the caption's footer.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public virtual DropDownCaptionArea FooterTemplateObject 
		{ 
			get 
			{ 
				return _footerTemplate; 
			}
			set
			{
				_footerTemplate = value;				
			}
		}
		#endregion //FooterTemplateObject

		#region LoadingItemsMessageTemplateObject

		/// <summary>
		/// Gets the TemplateSection object of the loading message template.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual DropDownCaptionArea LoadingItemsMessageTemplateObject
		{
			get
			{
				return _loadingMessageTemplate;
			}
			set
			{
				_loadingMessageTemplate = value;
			}
		}

		#endregion //LoadingItemsMessageTemplateObject		

		#region ItemBinding
		
		/// <summary>
		/// Gets an object allowing the user to specify which field in the DataSource will be represented as the text of the items when databound.
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[LocalizedDescription("LD_DD_P_DropDownItemBinding")]
		[LocalizedCategory("LC_Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DropDownItemBinding DropDownItemBinding
		{
			get
			{
				return this.ItemBinding as DropDownItemBinding;
			}
		}

		internal void CallOnItemBound( DropDownItemBoundEventArgs args )
		{
			this.OnItemBound( args );
		}

		#endregion //DropDownItemBinding

		#region DropDownClientEvents

		/// <summary>
		/// Gets the object holding links to the client event handler methods.
		/// </summary>
		/// <value>
		/// Returns a reference to the client events object
		/// </value>
		/// <remarks>
		/// <p class="body">
		/// The ClientEvents exposes properties that allow you to assign client-side event handlers.
		/// </p>
		/// <p class="body">
		/// The client event handler procedure defined can be adjusted by using the guidelines for creating client side events.
		/// </p>
		/// </remarks>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[LocalizedDescription("LD_DD_P_ClientEvents")]
		[LocalizedCategory("LC_Behavior")]
		public DropDownClientEvents ClientEvents
		{
			get
			{
				return (DropDownClientEvents)GetClientEventsObject();
			}
		}
		#endregion //DropDownClientEvents

		#endregion //public:Properties

		#region Protected/Internals

		protected override ClientEventsBase CreateClientEvents( )
		{
			return new DropDownClientEvents( this, this.IsTrackingViewState );
		}

		protected override RendererBase CreateRenderer()
		{
			// The client renderer is never used in the designer, which always gets server
			// rendering.
			if (EnableClientRendering && !DesignMode )
				return new DropDownClientRenderer();
			return new DropDownRenderer();
		}

		

		#region DropDownEvents

		protected internal virtual System.ComponentModel.EventHandlerList DropDownEvents
		{
			get
			{
				return Events;
			}
		}
		#endregion //DropDownEvents

		#region OnInit

		protected override void OnInit( EventArgs e )
		{
			base.OnInit( e );			
			// The current value and page are kept in control state, which survives with view state
			// turned off.
			Page.RegisterRequiresControlState( this );
		}

		#endregion //OnInit

		#region OnPreRender

		protected override void OnPreRender( EventArgs e )
		{
			// As a grid editor the data source ID is attached only for this bind and detached
			// right after, so the base class does not bind it on its own.
			if ( _isGridEditor && !string.IsNullOrEmpty(_dataSourceID) )
			{
				base.DataSourceID = _dataSourceID;
				DataBind();
				base.DataSourceID = string.Empty;
			}

			// The stored index is kept in step with the real selection so the client gets the
			// current index.
			int index = RunBot.GetValue( 7, -1 );
			if ( SelectedItemIndex != index )
			{
				RunBot.SetValue( 7, SelectedItemIndex );
			}

			if ( string.IsNullOrEmpty( this.DataSourceID ) == true || this.DataSource == null )
			{
				if ( this.EnableMultipleSelection && this.SelectedItems.Count > 0 )
				{
					ConstructCurrentValue();	
				}
			}


			base.OnPreRender( e );
			// A list box with items never renders with nothing selected; the first item is
			// selected instead.
			if ( DisplayMode != DropDownDisplayMode.DropDown )
			{
				if ( ( SelectedItemIndex == -1 && Items.Count > 0 && !EnableMultipleSelection ) || ( EnableMultipleSelection &&  SelectedItems.Count == 0 && Items.Count > 0 ) )
				{
					SelectedItemIndex = 0;
					SelectedValue = Items[ 0 ].Value;
				}
			}
		}
		#endregion //OnPreRender

		#endregion //Protected/Internals

		#region Control Binding/Rendering

		#region DataBind

		public override void DataBind( )
		{
			// Rebinding clears Items, so the indexes of selected items in multi-select load on
			// demand are recorded first and restored after binding.
			if ( EnableLoadOnDemand && EnableMultipleSelection )
			{
				_selectedBeforeLoD = new List<int>();
				foreach( DropDownItem item in SelectedItems )
				{
					if ( item != null )
					{
						_selectedBeforeLoD.Add( item.Index );
					}
				}
			}
				
			
			this.OnDataBinding( EventArgs.Empty );

			if ( DataSource == null && DataSourceID.Length == 0 )
				return;
				
			this.Items.Clear();
			
			//update with state data
			DataSourceObjectView view = GetDataView();
			
			if ( view == null )
				return;
			
			view.OwnerDataSource.StartRowIndex = 0;
	
			//if the eventlist contains itemsRequested the user has setup a ItemsRequested otherwise apply a filter
			bool itemsRequestedMatch = false;
			foreach ( Pair p in RunBot.EventList )
			{
				// Only string-keyed entries are compared; the other entries queued in the event
				// list are skipped.
				if(p.First is string && ((string)p.First) == "itemsRequested")
				{
					itemsRequestedMatch = true;
					break;
				}	
			}

			// The previous filter value is applied as a row filter only when auto filtering is off
			// and no server ItemsRequested handler is attached.
			if ( !itemsRequestedMatch && AutoFiltering.Off == EnableAutoFiltering && DropDownEvents[ServerEvent_ItemsRequested] == null )
			{
				string filterExpression = this.GetFilterRuleString( TextField, PreviousFilterValue );
				GetDataView().OwnerDataSource.RowFilter = filterExpression; 
			}

			// With NoItems behavior and no typed text, binding is marked complete with Items
			// already cleared, so the list stays empty.
			if ( this.EmptyFilterBehavior == EmptyFilterBehavior.NoItems && EnableAutoFiltering == AutoFiltering.Off && string.IsNullOrEmpty( this.CurrentValue ) )
			{
				this.RequiresDataBinding = false;
				this.MarkAsDataBound();
				this.OnDataBound( EventArgs.Empty );
				return;
			}

			// MaximumRows is reset to 0 before DataBinding so the window is rebuilt from the
			// paging or load-on-demand branch.
			if( EnablePaging || EnableLoadOnDemand )
			{
				view.OwnerDataSource.MaximumRows = 0;
				DataBinding( this, new EventArgs() );
			}

			if ( DropDownAutoFilterSortOrder.None != AutoFilterSortOrder )
				GetDataView().OwnerDataSource.Sort = Sort;

			// DataSource and DataSourceID are mutually exclusive; setting both throws.
			if (DataSource != null && DataSourceID.Length > 0)
			{
				throw new System.InvalidOperationException(
					SR.GetString("DataBot_MultipleDataSources", this.ID));
			}

			if (DataSource == null && DataSourceID.Length == 0)
				return;
			
			DataBindingManager.DataBind( GetDataSourceObject() );
			
			if ( EnableAutoCompleteFirstMatch == true )
			{
					
				if ( this.Page != null && ( this.Page.IsPostBack || this.Page.IsCallback ) )
				{
					// After a paging request the typed text is left as it is, so a page change
					// does not auto-complete or select the first match.
					if ( !_isPagingRequest )
					{
						AutoCompleteFirstMatch();
						_isPagingRequest = false;
					}
				}
			}			


			//restore the selection from the client's properties
			if ( !_isLoadOnDemand )
			{
				_isLoadOnDemand = false;
				ActiveItemIndex = -1;
												
				int cachedSelectedIndex = RunBot.GetValue( 7, DefaultSelectedItemIndex );
				// A cached index is reapplied only when the index was set in code on this request;
				// otherwise it is cleared, and on postbacks that were not server filter requests
				// the text and selection are cleared as well.
				if ( cachedSelectedIndex != DefaultSelectedItemIndex && _isUserSet )
				{
					SelectedItemIndex = cachedSelectedIndex;
				}
				else
				{
					RunBot.SetValue( 7, DefaultSelectedItemIndex );
					if ( !_isAutoFilterOnServer && this.Page != null && this.Page.IsPostBack )
					{
						CurrentValue = null;
						ClearSelectionInternal();						
						_isAutoFilterOnServer = false;
					}
				}

				string selectedValue = RunBot.GetValue( "cachedSelectedValue", DefaultSelectedValue );
				// The same rule applies to the cached selected value: it is restored only when
				// SelectedValue was set in code.
				if ( selectedValue != DefaultSelectedValue  && _isSelectedValueUserSet)
				{					
					SelectedValue = selectedValue;
				}
				else
				{
					RunBot.SetValue(  "cachedSelectedValue", DefaultSelectedValue );
					if ( !_isAutoFilterOnServer && this.Page != null && this.Page.IsPostBack )
					{
						CurrentValue = null;
						ClearSelectionInternal();						
						_isAutoFilterOnServer = false;
					}
				}
			}

			if ( EnableLoadOnDemand && EnableMultipleSelection && _selectedBeforeLoD != null && _selectedBeforeLoD.Count > 0 )
			{
				foreach( int itemIndex in _selectedBeforeLoD )
				{						
					// An index is restored only if the rebound list is still long enough to hold
					// it.
					if ( itemIndex < Items.Count && itemIndex >= 0)
					{
						Items[itemIndex].Selected = true;
					}
				}
			}

			this.RequiresDataBinding = false;
			this.MarkAsDataBound();
			this.OnDataBound( EventArgs.Empty );

			// In multi-select mode the text box shows the selected items' texts joined by the
			// delimiter.
			if ( this.EnableMultipleSelection && this.SelectedItems != null && this.SelectedItems.Count > 0 )
			{
				ConstructCurrentValue();
			}
		}

		#endregion //DataBind

		#region PageCount

		/// <summary>
		/// Gets the total amounts of  the pages.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable( false )]
		[LocalizedDescription("LD_DD_P_PageCount")]
		public int PageCount
		{
			get
			{
				return CalculatePageCount();
			}
		}
		#endregion //PageCount		

		#region LastPageIndex

		/// <summary>
		/// Gets or sets a value indicating the last page index.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable( false )]
		[LocalizedDescription("LD_DD_P_LastPageIndex")]
		public int LastPageIndex
		{
			get
			{
				return RunBot.GetValue( 37, -1 );
			}
			set
			{
				RunBot.SetValue( 37, value );
			}
		}

		#endregion //LastPageIndex

		#region PreviousFilterValue

		/// <summary>
		/// Stores the previous filter value.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable( false )]
		internal string PreviousFilterValue
		{
			get
			{
				return RunBot.GetValue( "dd_pfv", "" );
			}
			set
			{
				RunBot.SetValue( "dd_pfv", value );
			}
		}
		#endregion PreviousFilterValue

		#region OldFilterExpression

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		internal string OldFilterExpression
		{
			get
			{
				return RunBot.GetValue( OLDEXPRESSION, "" );
			}
			set
			{
				RunBot.SetValue( OLDEXPRESSION, value );
			}
		}

		#endregion OldFilterExpression

		#region ShouldFireMultipleSelect

		/// <summary>
		/// Gets or sets a value indicating whether a multi-select event should be fired if the selection has changed.
		/// </summary>
		[LocalizedDescription("LD_DD_P_ShouldFireMultipleSelect")]
		[Browsable( false )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal bool ShouldFireMultipleSelect
		{
			get
			{
				return RunBot.GetValue( 38, false );
			}
			set
			{
				RunBot.SetValue( 38, value );
			}
		}
		#endregion ShouldFireMultipleSelect

		private int CalculatePageCount( ) 
		{
			// The designer has no live data, so it shows a fixed page count.
			if ( RunBot.DesignMode ) return 5;

			// A page size of zero would divide by zero below, so it reports no pages instead.
			if ( PageSize == 0 )
				return 0;

			DataSourceObjectView view = GetDataView( );

			if ( view == null || view.DataAdapter == null )
				return 0;

			int itemsInSource = view.DataAdapter.GetRecordCount();

			// A negative record count means the adapter cannot tell, and it is treated as no
			// pages.
			if ( itemsInSource < 0 )
				return 0;

			// Integer division rounds down, so a partial last page adds one page, e.g. 45 items
			// with size 20 gives 2 + 1 = 3 pages.
			int pages = itemsInSource / PageSize;

			// An empty source still reports one page, so LastPageIndex is at least 0 whenever a
			// page count is computed.
			if ( pages <= 0 || itemsInSource % PageSize > 0 )
				pages++;

			// Computing the page count also stores LastPageIndex as a side effect.
			this.LastPageIndex = pages - 1;
			return pages;
		}

		#region CreateDataSourceSelectArguments
		protected override DataSourceSelectArguments CreateDataSourceSelectArguments( )
		{
			DataSourceSelectArguments arguments = new DataSourceSelectArguments( );

			if ( this.DesignMode )
			{
				arguments.RetrieveTotalRowCount = true;
			}
			else
			{
				DataSourceObjectView view = GetDataView( );
				if ( view != null )
				{
					view.FillSelectArguments( arguments );
				}
			}

			return arguments;
		}
		#endregion //CreateDataSourceSelectArguments

		#region CreateChildControls
		protected override void CreateChildControls( )
		{
			EnsureDataBound( );

			base.CreateChildControls( );
		}		
		#endregion //CreateChildControls

		#region EnsureChildControls

		protected override void EnsureChildControls( )
		{
			// Child controls are created only when there is data to bind or items can come back
			// from view state on postback.
			if ( HasDataSource || ( this.Page != null && this.Page.IsPostBack && EnableDataViewStateInternal ) )
			{
				base.EnsureChildControls( );
			}
		}		
		#endregion //EnsureChildControls

		/// <summary>
		/// Indicates whether the control is bound to data or not.
		/// </summary>		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool HasDataSource
		{
			get
			{
				return !string.IsNullOrEmpty( this.DataSourceID ) || this.DataSource != null;
			}
		}

		#region Event Handling

		private void DataBound( object sender, EventArgs e )
		{
			
		}

		private void DataBinding( object sender, EventArgs e )
		{	
			DataSourceObject dataSource = GetDataView().OwnerDataSource;	
			
			if( EnablePaging )
			{
				dataSource.StartRowIndex += CurrentPage * PageSize;
			}
			else
			{
				// Without paging the window always starts at row 0; with paging the page offset is
				// added to the start already set, which DataBind resets to 0 beforehand, so page 2
				// of size 20 starts at row 40.
				dataSource.StartRowIndex = 0;
			}
			
			int startIndex = dataSource.StartRowIndex;			
			
			// A positive MaximumRows caps the window so it ends at the end of the current page,
			// e.g. page 1, size 20, start 20 gives MaximumRows = 40 - 20 = 20.
			if ( dataSource.MaximumRows > 0 )
			{
				if ( CurrentPage * PageSize < startIndex + dataSource.MaximumRows )
				{
					dataSource.MaximumRows = ( CurrentPage + 1 ) * PageSize - dataSource.StartRowIndex;
				}
			}
			else if ( EnableLoadOnDemand )
			{
				dataSource.MaximumRows = ( CurrentPage + 1 ) * PageSize;										
			}
			else
			{
				//there is no point of selecting  all of the items when paging is enabled -- we should scope the selection to a single page only
				dataSource.MaximumRows = PageSize;
			}


			// LastPageIndex is refreshed on every bind so "nextPage" and "lastPage" callbacks use
			// the current record count.
			LastPageIndex = this.PageCount - 1;
		}
		#endregion //Event Handling

		#endregion //Control Binding/Rendering

		#region Events

		#region ValueChanged

		/// <summary>
		/// Occurs when the value of the control has changed after post back to the server.
		/// </summary>
		[LocalizedDescription("LD_DD_E_ValueChanged")]
		public event DropDownValueChangedEventHandler ValueChanged
		{
			add
			{
				Events.AddHandler(ServerEvent_ValueChanged, value);
			}
			remove
			{
				Events.RemoveHandler(ServerEvent_ValueChanged, value);
			}
		}

		#endregion //ValueChanged

		#region SelectionChanged
		
		/// <summary>
		/// Occurs when the selected item in the DropDown has changed after post back to the server.
		/// </summary>
		[LocalizedDescription("LD_DD_E_SelectionChanged")]
		public event DropDownSelectionChangedEventHandler SelectionChanged
		{
			add
			{
				Events.AddHandler(ServerEvent_SelectionChanged, value);
			}
			remove
			{
				Events.RemoveHandler(ServerEvent_SelectionChanged, value);
			}
		}

		#endregion //SelectionChanged

		#region ItemsRequested
		
		/// <summary>
		/// Occurs when a data portion is requested either by filter, paging or load on demand action.
		/// </summary>
		/// <remarks>
		/// When this event is handled, additional code can be executed to fill the control with a new data portion.
		/// </remarks>
		[LocalizedDescription("LD_DD_E_ItemsRequested")]
		public event DropDownItemsRequestedEventHandler ItemsRequested
		{
			add
			{
				Events.AddHandler(ServerEvent_ItemsRequested, value);
			}
			remove
			{
				Events.RemoveHandler(ServerEvent_ItemsRequested, value);
			}
		}

		#endregion //ItemsRequested

		#region ItemAdded

		/// <summary>
		/// Occurs when the a new item is added.
		/// </summary>
		/// <remarks>
		/// Occurs after the server control adds the DropDownItem in the Items collection
		/// </remarks>
		[LocalizedDescription("LD_DD_E_ItemAdded")]
		public event DropDownItemAddedEventHandler ItemAdded 
		{
			add
			{
				Events.AddHandler(ServerEvent_ItemAdded, value);
			}
			remove
			{
				Events.RemoveHandler(ServerEvent_ItemAdded, value);
			}
		}

		#endregion //ItemAdded

		#region ItemRemoved

		/// <summary>
		/// Occurs when an item is removed.
		/// </summary>
		/// <remarks>
		/// Occurs after the server control removes the DropDownItem from Items collection
		/// </remarks>
		[LocalizedDescription("LD_DD_E_ItemRemoved")]
		public event DropDownItemRemovedEventHandler ItemRemoved 
		{
			add
			{
				Events.AddHandler(ServerEvent_ItemRemoved, value);
			}
			remove
			{
				Events.RemoveHandler(ServerEvent_ItemRemoved, value);
			}
		}

		#endregion //ItemRemoved

		#region ItemInserted

		/// <summary>
		/// Occurs when an item is inserted to the DropDown Items collection.
		/// </summary>
		/// <remarks>
		/// Occurs after the server control inserts the DropDownItem to the Items collection
		/// </remarks>
		[LocalizedDescription("LD_DD_E_ItemInserted")]
		public event DropDownItemInsertedEventHandler ItemInserted 
		{
			add
			{
				Events.AddHandler(ServerEvent_ItemInserted, value);
			}
			remove
			{
				Events.RemoveHandler(ServerEvent_ItemInserted, value);
			}
		}

		#endregion //ItemInserted

		#region ItemBound
		
		/// <summary>
		/// Occurs after the data item is bound with a DropDownItem.
		/// </summary>
		/// <remarks>
		/// Occurs after the underlying data item is bound with a DropDownItem.
		/// </remarks>
		[LocalizedDescription("LD_DD_E_ItemBound")]
		public event DropDownItemBoundEventHandler ItemBound
		{
			add
			{
				Events.AddHandler(ServerEvent_ItemBound, value);
			}
			remove
			{
				Events.RemoveHandler(ServerEvent_ItemBound, value);
			}
		}
		#endregion //ItemBound

		#region Event Raising

		#region OnValueChanged

		/// <summary>
		/// Constructs and fires DropDownValueChanged Event.
		/// </summary> 
		protected internal virtual void OnValueChanged ( DropDownValueChangedEventArgs e )
		{
			DropDownValueChangedEventHandler handler = Events[ServerEvent_ValueChanged] as DropDownValueChangedEventHandler;
			
			if ( handler != null )
				handler(this, e);
		}
		#endregion //OnValueChanged

		#region OnSelectionChanged

		protected internal virtual void OnSelectionChanged( DropDownSelectionChangedEventArgs e )
		{
			DropDownSelectionChangedEventHandler handler = Events[ServerEvent_SelectionChanged] as DropDownSelectionChangedEventHandler;
			
			if ( handler != null )
				handler( this, e );			
		}
		#endregion //OnSelectionChanged

		#region OnItemsRequested
		
		protected internal virtual void OnItemsRequested( DropDownItemsRequestedEventArgs e )
		{
			DropDownItemsRequestedEventHandler handler = Events[ServerEvent_ItemsRequested] as DropDownItemsRequestedEventHandler;
			
			if ( handler != null )
				handler( this, e );
		}
		#endregion //OnItemsRequested

		#region OnItemAdded
		
		/// <summary>
		/// Raises a ItemAdd event.
		/// </summary>
		protected internal virtual void OnItemAdded( DropDownItemAddedEventArgs e )
		{
			DropDownItemAddedEventHandler handler = Events[ServerEvent_ItemAdded] as DropDownItemAddedEventHandler;
		
			if ( handler != null )
				handler( this, e );
		}
		#endregion //OnItemAdded

		#region OnItemRemoved
		
		/// <summary>
		/// Raises a ItemRemove event.
		/// </summary>
		protected internal virtual void OnItemRemoved( DropDownItemRemovedEventArgs e )
		{
			DropDownItemRemovedEventHandler handler = Events[ServerEvent_ItemRemoved] as DropDownItemRemovedEventHandler;
		
			if ( handler != null )
				handler( this, e );
		}
		#endregion //OnItemRemoved

		#region OnItemInserted
		
		/// <summary>
		/// Raises a ItemInsert event.
		/// </summary>
		protected internal virtual void OnItemInserted ( DropDownItemInsertedEventArgs e )
		{
			DropDownItemInsertedEventHandler handler = Events[ServerEvent_ItemInserted] as DropDownItemInsertedEventHandler;
		
			if ( handler != null )
				handler( this, e );
		}
		#endregion //OnItemInserted

		#region OnItemBound
		/// <summary>
		/// Raises the ItemBound event.
		/// </summary>
		protected internal virtual void OnItemBound( DropDownItemBoundEventArgs e )
		{
			DropDownItemBoundEventHandler handler = Events[ServerEvent_ItemBound] as DropDownItemBoundEventHandler;
		
			if ( handler != null )
				handler( this, e );
		}
		#endregion //OnItemBound

		#endregion //Event Raising
		#endregion //Events

		#region Base Class Overrides

		#region CreateItemsCollection
		protected internal override ObjectCollection CreateItemsCollection( CollectionUIObject item )
		{
			return new DropDownItemCollection();
		}
		#endregion //CreateItemsCollection

		#region CreateItem
		/// <summary>
		/// Creates a collection item.
		/// </summary>
		/// <returns>A new collection item.</returns>
		/// <remarks>
		/// This method return a collection item object that is defined by the control.
		/// The methods is used by Framework when the control is data bound from an enumeration or IEnumerable
		/// to create a new item per item in the data source.
		/// </remarks>
		protected internal override CollectionUIObject CreateItem()
		{		
			return new DropDownItem();
		}
		internal CollectionUIObject CallCreateItem()
		{
			return CreateItem();
		}

		#endregion //CollectionUIObject

		#region CreateDataBindingManager

		protected override DataBindingManager CreateDataBindingManager( System.Web.UI.WebControls.WebControl control )
		{
			return new DropDownDataBindingManager( control );
		}

		#endregion //CreateDataBindingManager

		#region CreateDataBinding
		protected override Infragistics.Web.UI.Framework.Data.DataBinding CreateDataBinding()
		{
			return new DropDownItemBinding( this );
		}
		#endregion //CreateDataBinding

		#region CallbackCreated
		protected override void CallbackCreated( CallbackObject callbackObject )
		{		
			// A callback with no "type" is treated as an autopostback, both here and in
			// CallbackRender.
			if ( !callbackObject.Context.ContainsKey( "type" ) )
			{
				callbackObject.Context[ "type" ] = "autopostback";
			}

			string type = (string)callbackObject.Context[ "type" ];
			List<DropDownItem> changes = new List<DropDownItem>();

			if ( type == "add" )
			{
				DropDownItem item = new DropDownItem( );

				string propertiesString = (string)callbackObject.Context[ "props" ];

				Dictionary<string, object> properties = new JavaScriptSerializer().DeserializeObject( propertiesString ) as Dictionary<string, object>;

				// An add or insert with no properties changes nothing and raises no event.
				if ( properties != null && properties.Count > 0 )
				{					
					item.LoadCallbackProps( properties );
					Items.Add( item );
					changes.Add( item );

					DropDownItemAddedEventArgs args = new DropDownItemAddedEventArgs( item );

					// Events are queued in the event list rather than raised here; the
					// "itemsRequested" entry is also what DataBind checks for.
					RunBot.EventList.Add( new Pair( "added", args ) );
				}
			}
			else if ( type == "remove" )
			{
				// The client sends the index; it is not range-checked before RemoveAt.
				int index = (int)callbackObject.Context[ "index" ];
				DropDownItem item = Items[ index ];
				Items.RemoveAt( index );

				DropDownItemRemovedEventArgs args = new DropDownItemRemovedEventArgs( item );

				RunBot.EventList.Add( new Pair( "removed", args ) );
			}
			else if ( type == "insert" )
			{
				DropDownItem item = new DropDownItem( );
				int index = (int)callbackObject.Context[ "index" ];
				string propsString = (string)callbackObject.Context[ "props" ];

				Dictionary<string, object> properties = new JavaScriptSerializer().DeserializeObject( propsString ) as Dictionary<string, object>;

				if ( properties != null && properties.Count > 0 )
				{
					item.LoadCallbackProps( properties );

					Items.Insert(index, item);
					changes.Add( item );

					DropDownItemInsertedEventArgs args = new DropDownItemInsertedEventArgs( item, index );

					RunBot.EventList.Add( new Pair( "inserted", args ) );
				}
			}
			else if ( type == "itemsRequested" )
			{
				_isAutoFilterOnServer = true;
				string propsString = (string)callbackObject.Context[ "props" ];

				Dictionary<string, object> properties = new JavaScriptSerializer().DeserializeObject( propsString ) as Dictionary<string, object>;

				string filterValue = null;
				if ( properties != null && properties.Count > 0 )
				{
					foreach ( KeyValuePair<string, object> kvp in properties )
					{
						object[] list = kvp.Value as object[];
						// The property with id 28 carries the typed filter text as its second
						// element.
						if ( list.Length > 0 && list[ 0 ] is int && (int)list[ 0 ] == 28 )
						{
							filterValue = list[ 1 ] as string;	
						}
					}
				}
				else
				{
					// With no properties sent, the last stored filter value is used, and then the
					// current text.
					filterValue = RunBot.GetValue( 28, null );
				}

				if ( filterValue == null )
				{
					filterValue = this.CurrentValue;
				}
								
				DropDownItemsRequestedEventArgs args = new DropDownItemsRequestedEventArgs( filterValue );

				RunBot.EventList.Add( new Pair( "itemsRequested", args ) );

				// The filter value is used once and then cleared so it is not applied again on a
				// later request.
				RunBot.SetValue(  28, null );

			}
			else if ( type == "pagerMoreResults" )
			{				
				_isLoadOnDemand = true;
				// Load on demand always advances one page; DataBind then widens the row window to
				// include it.
				this.CurrentPage += 1;
				DataBind();
			}
			else if ( type == "gotoPage" )
			{
				_isPagingRequest = true;
				string gotoIndexStr = (string) callbackObject.Context["value"];

				// The pager sends its first and last labels as text; any other value is a 1-based
				// page number, so "3" selects CurrentPage 2.
				if ( gotoIndexStr == PagerSettings.FirstPageText )
				{
					this.CurrentPage = 0;
				}
				else if ( gotoIndexStr == PagerSettings.LastPageText )
				{
					this.CurrentPage = this.LastPageIndex;
				}
				else
				{
					int gotoIndex = int.Parse((string)callbackObject.Context["value"]);

					this.CurrentPage = gotoIndex - 1;
				}
				
				DataBind();
			}
			else if ( type == "prevPage" )
			{
				_isPagingRequest = true;
				// Going back from page 0 keeps page 0 but still rebinds.
				if ( this.CurrentPage - 1 >= 0 )
				{
					this.CurrentPage -= 1;
				}

				DataBind();
			}
			else if ( type == "nextPage" )
			{
				_isPagingRequest = true;
				// On the last page "nextPage" neither moves nor rebinds.
				if ( this.CurrentPage + 1 <= this.LastPageIndex )
				{
					this.CurrentPage += 1;
					
					DataBind();
				}
			}
			else if ( type == "firstPage" )
			{
				_isPagingRequest = true;
				this.CurrentPage = 0;
				DataBind();
			}
			else if ( type == "lastPage" )
			{
				_isPagingRequest = true;
				this.CurrentPage = this.LastPageIndex;
				DataBind();
			}
		
			// New items are passed to CallbackRender through the context so only they are rendered
			// for "add".
			if ( changes.Count > 0 )
			{
				callbackObject.Context.Add( "newItems", changes);
			}
		}
		#endregion //CallbackCreated

		#region CallbackRender
		protected override void CallbackRender( CallbackObject callbackObject )
		{
			if ( !callbackObject.Context.ContainsKey( "type" ) )
			{
				callbackObject.Context[ "type" ] = "autopostback";
			}
			
			string type = (string)callbackObject.Context[ "type" ];
			List<DropDownItem> changes = null;
			if ( callbackObject.Context.ContainsKey( "newItems" ) )
			{
				changes = callbackObject.Context[ "newItems" ] as List<DropDownItem>;
			}

			System.Text.StringBuilder propertiesBuilder = new StringBuilder();
			( (IClientState)RunBot ).WriteClientState( propertiesBuilder );
			callbackObject.ReturnList.Add( propertiesBuilder.ToString( ) );
			
			StringWriter itemsWriter = new StringWriter( );
			HtmlTextWriter itemsHtmlWriter = new HtmlTextWriter( itemsWriter );

			if ( type.Equals( "itemsRequested" ) || type.Equals( "remove" ) || type.Equals( "insert" ) || type.Equals( "autopostback" ) )
			{
				RunBot.InitializeXAttributes();
				( Renderer as DropDownRenderer ).RenderItems( itemsHtmlWriter , false);				
			}
			else if ( type.Equals( "pagerMoreResults" ) || type.Equals( "prevPage" ) || type.Equals( "nextPage" ) || type.Equals( "gotoPage" ) || type.Equals( "firstPage" ) || type.Equals( "lastPage" ) )
			{
				RunBot.InitializeXAttributes();
				// "pagerMoreResults" renders only the appended items; other paging requests render
				// the whole page.
				if ( type.Equals( "pagerMoreResults" ) )
				{
					( Renderer as DropDownRenderer ).RenderLoadOnDemandItems( itemsHtmlWriter );
				}
				else
				{
					( Renderer as DropDownRenderer ).RenderItems( itemsHtmlWriter , false);
				}
			}
			else if ( type.Equals( "add" ) )
			{
				RunBot.InitializeXAttributes();
				( Renderer as DropDownRenderer ).RenderItems( itemsHtmlWriter, changes );
			}

			callbackObject.ReturnList.Add(itemsWriter.ToString());

			if ( EnablePaging )
			{
				StringWriter pagerWriter = new StringWriter();
				HtmlTextWriter pagerHtmlWriter = new HtmlTextWriter(pagerWriter);					
				( Renderer as DropDownRenderer ).RenderPager(pagerHtmlWriter);
				callbackObject.ReturnList.Add( pagerWriter.ToString() );
			}

			if ( changes != null )
			{
				string[] changeFullAddresses = new string[changes.Count];
				for ( int i = 0; i < changes.Count; i++ )
				{
					changeFullAddresses[ i ] = changes[ i ].FullAddress;
				}
				callbackObject.ReturnList.Add( changeFullAddresses );
			}
		}
		#endregion //CallbackRender

		#endregion //Base Class Overrides

		#region Methods

		public void ClearSelection( )
		{
			ClearSelectionInternal();
			RunBot.SetValue( 7, DefaultSelectedItemIndex );
			this.CurrentValue = null;
			// The active item flag is cleared on that item before the stored active index is
			// reset.
			if ( this.ActiveItemIndex != -1 )
			{
				this.Items[ ActiveItemIndex ].SetValue( 9, false );
				RunBot.SetValue( 41, -1 );
			}
		}

		private void ClearSelectionInternal( )
		{
			for(int i=0; i<Items.Count;i++)
			{
				if(Items[i] != null)
				{
					Items[i].Selected = false;
				}
			}
		}

		internal void AutoCompleteFirstMatch()
		{
			// Empty typed text never auto-completes or selects.
			if ( this.CurrentValue == null || this.CurrentValue == string.Empty )
				return;
			
			if ( EnableCaseSensitivity )
			{
				for(int i=0;i<Items.Count;i++)
				{
					// The case-sensitive path uses culture-aware StartsWith, while the other path
					// compares lowercased invariant text.
					if (Items[i].Text.StartsWith( this.CurrentValue ) )
					{
						this.CurrentValue = Items[i].Text;
						if ( AutoSelectOnMatch )
						{
							this.Items[i].Selected = true;
						}
						return;
					}
				}
			}
			else
			{
				for(int i=0; i<Items.Count; i++)
				{
					if(Items[i].Text.ToLowerInvariant().StartsWith(this.CurrentValue.ToLowerInvariant()))
					{
						this.CurrentValue = Items[i].Text;
						if ( AutoSelectOnMatch )
						{
							this.Items[i].Selected = true;
						}
						break;
					}
				}
			}
		}

		internal string GetFilterRuleString( string columnKey, string prev )
		{
			// A null previous value falls back to the current text; an empty one produces no
			// filter.
			string value = ( prev == null ) ? this.CurrentValue : prev;
			
			if ( string.IsNullOrEmpty( value ) )
				return "";
			
			columnKey = this.SQLEncodeColumnName( columnKey );

			switch ( this.AutoFilterQueryType )
			{
				case AutoFilterQueryTypes.StartsWith:
					return columnKey + " LIKE '" + SQLEncode( value ) + "%'";
				case AutoFilterQueryTypes.Contains:
					return columnKey + " LIKE '%" + SQLEncode( value ) + "%'";
				case AutoFilterQueryTypes.DoesNotContain:
					return columnKey + " NOT LIKE '%" + SQLEncode( value ) + "%'";
				case AutoFilterQueryTypes.DoesNotEqual:
					// Equality comparisons are not LIKE patterns, so only quotes are doubled and
					// wildcards stay literal.
					return columnKey + "<>'" + HttpUtility.HtmlDecode( value ).Replace("'","''") + "'";
				case AutoFilterQueryTypes.EndsWith:
					return columnKey + " LIKE '%" + SQLEncode( value ) + "'";
				case AutoFilterQueryTypes.Equals:
					return columnKey + "='" + HttpUtility.HtmlDecode( value ).Replace("'","''") + "'";
				default:
					return "";
			}
		}

		internal string SQLEncodeColumnName( string column )
		{
			// Brackets wrap the column name so names with spaces or reserved words are valid, e.g.
			// "First Name" becomes "[First Name]".
			column = column.Replace("]", "\\]");
			return "[" + column + "]";
		}
		
		private string SQLEncode( string text )
		{			
			// Text arrives HTML-encoded and is decoded before escaping.
			text = HttpUtility.HtmlDecode( text );

			// Brackets are escaped first as "[[]" and "[]]", so the brackets added later for % and
			// * are not escaped again.
			if ( text.Contains("[") || text.Contains("]") )
			{
				string encoded = string.Empty;
				
				for ( int i = 0; i < text.Length; i++ )
				{
					if( text[i] == '[' )
					{
						encoded += "[[]";
					}
					else if ( text[i] == ']')
					{
						encoded += "[]]";
					}
					else
					{
						encoded += text[i];
					}
				}

				text = encoded;
			}

			// Quotes are doubled so the value cannot end the string literal, e.g. O'Neil becomes
			// O''Neil.
			text = text.Replace("'","''");

			// % and * are wrapped in brackets so they match literally rather than as wildcards.
			text = text.Replace("%","[%]");

			text = text.Replace("*", "[*]");

			return text;
		}

		private void ConstructCurrentValue()
		{
			List<DropDownItem> items = this.SelectedItems;
			StringBuilder sb = new StringBuilder();
			int i = 0;
			foreach ( DropDownItem item in items )
			{
				// Every item after the first is preceded by the delimiter and a space, e.g. "A, B,
				// C".
				if ( i > 0 ) 
				{
					sb.Append( this.MultiSelectValueDelimiter );
					sb.Append( " " );
					sb.Append( item.Text );
				}
				else
				{
					sb.Append( item.Text );
				}
				i++;
			}
			// The current value is left unchanged when nothing is selected.
			if ( sb.ToString() != string.Empty)
			{
				this.CurrentValue = sb.ToString();
			}

		}

		#endregion //Methods

		#region Utilities

		#region SortOrder

		/// <summary>
		/// Returns the sorted column in a comma separated fashion.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false)]
		[DefaultValue( "" )]
		public string Sort
		{
			get
			{
				// The sort is TextField with an optional direction, e.g. "Name DESC"; None adds no
				// direction.
				System.Text.StringBuilder sortExpression = new System.Text.StringBuilder( 128 );

				sortExpression.Append( TextField );

				if ( AutoFilterSortOrder == DropDownAutoFilterSortOrder.Descending )
				{
					sortExpression.Append( " DESC" );
				}
				else if ( AutoFilterSortOrder == DropDownAutoFilterSortOrder.Ascending )
				{
					sortExpression.Append( " ASC" );
				}

				return sortExpression.ToString(); ;
			}
			// The setter ignores its value; the sort is always derived.
			set 
			{

			}
		}		
		#endregion // SortOrder

		#region ControlState

		/// <summary>
		/// Gets an object representing the saved control state.
		/// </summary>
		protected internal object ControlState
		{
			get
			{
				return _controlState;
			}
		}		
		#endregion //ControlState

		#region LoadControlState
		protected override void LoadControlState( object savedState )
		{
			if ( savedState != null )
			{
				// Entries are read by position and must follow the order written in
				// SaveControlState: value, page, then last page index.
				_controlState = (object[])savedState;
				CurrentValue = (string)_controlState[ 0 ];
				CurrentPage = (int)_controlState[ 1 ];
			}
		}
		#endregion //LoadControlState

		#region SaveControlState
		protected override object SaveControlState()
		{
			// With no null text and no value, the first item's text is saved as the current value,
			// except during load on demand.
			if ( !_isLoadOnDemand && CurrentValue == null && Items.Count > 0 && NullText == string.Empty)
			{
				CurrentValue = Items[0].Text;
			}
			_controlState = new object[] { CurrentValue, CurrentPage, LastPageIndex };
			return _controlState;
		}
		#endregion //SaveControlState


		internal bool EnableViewStateInternal
		{
			get
			{
				// View state counts as enabled only if it is enabled on this control and every
				// parent.
				for ( Control view = this; view != null; view = view.Parent )
				{
					if ( !view.EnableViewState )
						return false;
				}

				return true;
			}
		}

		

		#endregion //Utilities

		#region IsOptimizeCollectionsStateSupported
		protected internal override bool IsOptimizeCollectionsStateSupported
		{
			get
			{
				return true;
			}
		}
		#endregion //IsOptimizeCollectionsStateSupported
	}
}
