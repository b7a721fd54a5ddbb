namespace Infragistics.Web.UI.NavigationControls {
    using System;
    using System.ComponentModel;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web;
    using System.Collections;
    using System.IO;
    using System.Text;


    using Infragistics.Web.UI.Framework;

    /// <summary>
    /// WebDataMenu provides multilevel, menu control which automatically can generate items from hierarchical data source.
    /// </summary>
	[ToolboxData("<{0}:WebDataMenu runat=\"server\" ></{0}:WebDataMenu>")]
	[DefaultEvent("ItemClick")]
	[Designer("Infragistics.Web.UI.Design.DataMenuDesigner,Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb")]
    [UltraLicense("WebDataMenu")]
    [LicenseProvider(typeof(UltraLicenseProvider))]
	[PersistChildren(false)]
	[ParseChildren(true)]
    public class WebDataMenu : NavControl, IPostBackEventHandler, INamingContainer
    {
		private const string itemSelectedID = "itemSelected";

		private const string itemBoundID = "itemBound";

		private const string ItemClickID = "ItemClick";

        #region MemberVariables

		private DataMenuItemSettings _itemSettings;
		private DataMenuGroupSettings _groupSettings;
        private DataMenuItem _selectedItem;
		private DataMenuAutoPostBackFlags _autoPostBackFlags;
		private bool _isInsideCallback;
		private string _callbackType;
		private object _controlState;

        #endregion //MemberVariables

        #region Constructor

		/// <summary>
		/// Class constructor
		/// </summary>
		public WebDataMenu()
		{
			// Reading Items forces the base class to build the root collection through
			// CreateItemsCollection, so the collection exists before any markup parsing or data
			// binding touches it.
			DataMenuItemCollection items = Items;
            _selectedItem = null;
		}

        #endregion // Constructor

		#region CreateItemsCollection
		/// <summary>
		/// Creates the items collection for the current item.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		protected internal override HierarchicalObjectCollection CreateItemsCollection(HierarchicalUIObject item)
		{
			// Every level of the hierarchy, root and child alike, gets a DataMenuItemCollection,
			// which is why the Items property can cast the base collection to this type.
			return new DataMenuItemCollection();
		}
		#endregion //CreateItemsCollection

		#region CreateItem
		/// <summary>
		/// Creates an item.
		/// </summary>
		/// <returns></returns>
		protected internal override HierarchicalUIObject CreateItem()
		{
			return new DataMenuItem(this);
		}

		/// <summary>
		/// Lets internal helpers reach the protected CreateItem so items they build are
		/// DataMenuItem objects owned by this menu.
		/// </summary>
		internal HierarchicalUIObject CallCreateItem()
		{
			return this.CreateItem();
		}

		#endregion //CreateItem

		#region CreateRenderer
		/// <summary>
		/// Creates the rendering object
		/// </summary>
		/// <returns></returns>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected override RendererBase CreateRenderer()
		{
			return new DataMenuRenderer();
		}
		#endregion //CreateRenderer

        #region CreateRunBot
        /// <summary>
        /// Creates the utility object.
        /// </summary>
        /// <returns></returns>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected override RunBot CreateRunBot()
		{
			return new DataMenuBot(this);
		}
        #endregion //CreateRunBot

        #region CreateDataBindingManager

		/// <summary>
		/// Creates the data binding manager object - which is responsible for data binding a control.
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected override Infragistics.Web.UI.Framework.Data.DataBindingManager CreateDataBindingManager(WebControl control)
		{
			return new DataMenuBindingManager(control);
		}
		/// <summary>
		/// Returns the current databinding manager object. (internal)
		/// </summary>
		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected internal DataMenuBindingManager DataBindingManager
		{
			get
			{
				return base.DataBindingManager as DataMenuBindingManager;
			}
		}

		#endregion //CreateDataBindingManager

		#region ClearDataItems
		/// <summary>
		/// clears the data items.
		/// </summary>
        protected override void ClearDataItems()
		{
			// loads items from data source and view data keys are saved in ViewState
			// which will be loaded on next PostBack
			if ( false == this._isInsideCallback )
				this.Items.Clear();
		}
		#endregion //ClearDataItems

		#region CreateDataSourceSelectArguments
        /// <summary>
        /// called by <see cref="DataBind()"/> to create the DataSourceSelectArguments for <see cref="PerformSelect"/>
        /// </summary>
        /// <returns></returns>
        protected override DataSourceSelectArguments CreateDataSourceSelectArguments()
        {
            // An empty sort expression is passed, so the data source returns its rows in their own
            // order.
            return new System.Web.UI.DataSourceSelectArguments("");
        }
		#endregion //CreateDataSourceSelectArguments

		#region ShouldSerializeAutoPostBackFlags
		/// <summary>
		/// reserved for internal use.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		protected bool ShouldSerializeAutoPostBackFlags()
		{
			// Flags are persisted only when they were created and at least one differs from its
			// default.
			return null != this._autoPostBackFlags && !this._autoPostBackFlags.IsEmpty;
		}
		#endregion //ShouldSerializeAutoPostBackFlags

		#region AutoPostBackFlags
		/// <summary>
		/// Gets/Sets the settings which specify the server events for which AutoPostBack is performed. 
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode( PersistenceMode.InnerProperty )]
		[LocalizedDescription( "LD_DM_P_AutoPostBackFlags" )]
		public DataMenuAutoPostBackFlags AutoPostBackFlags
		{
			get 
			{ 
				// Created on first read with the current view state tracking mode, so flags set
				// after tracking starts are recorded in view state.
				if ( null == this._autoPostBackFlags )
					this._autoPostBackFlags = new DataMenuAutoPostBackFlags(this.IsTrackingViewState);
				return this._autoPostBackFlags;
			}
			set
			{
				this._autoPostBackFlags = value;
			}
		}
		#endregion //AutoPostBackFlags
		
		#region EnableExpandOnClick
		/// <summary>
		/// Defines whether the sub-level items can be expanded on item click
		/// </summary>
		[LocalizedDescription("LD_DM_P_EnableExpandOnClick")]
		[LocalizedCategory( "LC_Behavior" )]
		[System.ComponentModel.DefaultValue(false)]
		public bool EnableExpandOnClick
		{
			get
			{
				// Numeric and string keys into the run bot's value store are separate slots;
				// changing a key breaks the client-side reading of the value.
				return RunBot.GetValue( 3, false );
			}
			set
			{
				RunBot.SetValue( 3, value );
			}
		}
		#endregion //EnableExpandOnClick

		#region SubMenuOpeningDelay
		/// <summary>
		/// The amount of delay time before the submenu is opened.
		/// </summary>
		[LocalizedDescription("LD_DM_P_SubMenuOpeningDelay")]
		[DefaultValue(typeof(int),"0")]
		[LocalizedCategory( "LC_Appearance" )]
		public int SubMenuOpeningDelay
		{
			get
			{
				return RunBot.GetValue( "SubMenuOpeningDelay", 0 );
			}
			set
			{
				RunBot.SetValue( "SubMenuOpeningDelay", value );
			}
		}
		#endregion //SubMenuOpeningDelay

		#region SubMenuClosingDelay
		/// <summary>
		/// The amount of delay time before the submenu is closed.
		/// </summary>
		[LocalizedDescription("LD_DM_P_SubMenuClosingDelay")]
		[DefaultValue(typeof(int),"0")]
		[LocalizedCategory( "LC_Appearance" )]
		public int SubMenuClosingDelay
		{
			get
			{
				return RunBot.GetValue( "SubMenuClosingDelay", 0 );
			}
			set
			{
				RunBot.SetValue( "SubMenuClosingDelay", value );
			}
		}
		#endregion //SubMenuClosingDelay

		#region ScrollingSpeed

		/// <summary>
		/// The scrolling speed of the separator items.
		/// </summary>
		[LocalizedDescription("LD_DM_P_ScrollingSpeed")]
		[DefaultValue(ScrollingSpeed.Normal)]
		[LocalizedCategory( "LC_Behavior" )]
		public ScrollingSpeed ScrollingSpeed
		{
			get
			{
				return (ScrollingSpeed)RunBot.GetValue(5, ScrollingSpeed.Normal);
			}
			set
			{
				RunBot.SetValue( 5, value );
			}
		}
		#endregion //ScrollingSpeed

		#region EnableScrolling
		/// <summary>
		/// Enable scrolling on separators
		/// </summary>
		[LocalizedDescription("LD_DM_P_EnableScrolling")]
		[DefaultValue(true)]
		[LocalizedCategory( "LC_Behavior" )]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool EnableScrolling
		{
			get
			{
				return RunBot.GetValue("EnableScrolling", true);
			}
			set
			{
				RunBot.SetValue( "EnableScrolling", value);
			}
		}
		#endregion EnableScrolling

		#region ActivateOnHover
		/// <summary>
		/// If is set to <b>true</b> the submenu items are activate when hovered. Otherwise the items are activated on item click.
		/// </summary>
		[LocalizedDescription("LD_DM_P_ActivateOnHover")]
		[DefaultValue(true)]
		[LocalizedCategory( "LC_Behavior" )]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool ActivateOnHover
		{
			get
			{
				return RunBot.GetValue("ActivateOnHover", true);
			}
			set
			{
				RunBot.SetValue( "ActivateOnHover", value);
			}
		}
		#endregion ActivateOnHover

		#region CloseMenuOnClick
		/// <summary>
		/// If is set to <b>true</b> the submenu items are closed on click.
		/// </summary>
		[LocalizedDescription("LD_DM_P_CloseMenuOnClick")]
		[DefaultValue(true)]
		[LocalizedCategory( "LC_Behavior" )]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool CloseMenuOnClick
		{
			get
			{
				return RunBot.GetValue("CloseMenuOnClick", true);
			}
			set
			{
				RunBot.SetValue( "CloseMenuOnClick", value);
			}
		}
		#endregion CloseMenuOnClick

		#region IsContextMenu
		/// <summary>
		/// If is set to <b>true</b> the menu will be shown as a context menu - only when the <see cref="ContextMenuID"/> has a valid value. Default is <b>false</b>.
		/// </summary>
		[LocalizedDescription("LD_DM_P_IsContextMenu")]
		[DefaultValue(false)]
		[LocalizedCategory( "LC_Behavior" )]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool IsContextMenu
		{
			get
			{
				return RunBot.GetValue(4, false);
			}
			set
			{
				RunBot.SetValue( 4, value);
			}
		}
		#endregion IsContextMenu

		#region SelectedItem

		/// <summary>
        /// Gets/Sets the selected item. - this is the one marked with the SelectedItem HTML class.
        /// </summary>
		[Browsable( false )]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataMenuItem SelectedItem
        {
            get
            {
                return this._selectedItem;
            }
            set
            {
				// Check to see if the passed in item belongs to the menu
				if (value != null)
				{
					// An address containing "-1" marks an item that has no position in the tree,
					// such as one not yet added or already removed, so it cannot be selected.
					if (value.NavControl != this || value.FullAddress.Contains("-1"))
					{
						throw new InvalidOperationException(SR.GetString("Ex_selectedItemNotInTree"));
					}
				}

                // Assigning the current selection again is a no-op, so Selected is not toggled off
                // and back on.
                if ( this._selectedItem == value )
                    return;

                // The old item is unselected before the field changes, so at most one item carries
                // the Selected flag.
                if ( _selectedItem != null && _selectedItem.Selected )
                    _selectedItem.Selected = false;
                
                _selectedItem = value;
                
                if ( _selectedItem != null && !_selectedItem.Selected )
                    _selectedItem.Selected = true;
            }
        }

		/// <summary>
		/// handles the condition that an item is removed from the tree and the <see cref="SelectedItem"/> 
		/// is reset because of the remove.
		/// </summary>
		internal void ClearSelectedItem()
		{
			// after a remove, the _selectedItem doesn't have a tree, and the position
			// was cleared. we still want to unselect as well as clear the
			// selectedItem property
			if ( null != this._selectedItem && this._selectedItem.Selected )
				this._selectedItem.Selected = false;
			// The field is cleared even when the item was already unselected, so a removed item is
			// never left as the selection.
			this._selectedItem = null;
		}
        #endregion //SelectedItem

        #region ItemSettings
		/// <summary>
		/// Gets/Sets the <see cref="DataMenuItemSettings"/> object which has additional settings for the <see cref="DataMenuItem"/>
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[TypeConverter(typeof(ExpandableObjectConverter))]
        [PersistenceMode( PersistenceMode.InnerProperty )]
		[LocalizedCategory("LC_Behavior")]        
		[LocalizedDescription( "LD_DM_P_itemSettings" )]
        public DataMenuItemSettings ItemSettings
        {
            get
            {
                if ( this._itemSettings == null )
                    this._itemSettings = new DataMenuItemSettings();
                return this._itemSettings;
            }
        }
        #endregion //ItemSettings

        #region GroupSettings

		/// <summary>
		/// Gets/Sets the <see cref="DataMenuGroupSettings"/> object which has additional settings for the group <see cref="DataMenuItem"/>
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[TypeConverter(typeof(ExpandableObjectConverter))]
        [PersistenceMode( PersistenceMode.InnerProperty )]
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_DM_P_groupSettings")]
        public DataMenuGroupSettings GroupSettings
        {
            get
            {
                if ( this._groupSettings == null )
                    this._groupSettings = new DataMenuGroupSettings(string.Empty);
                return this._groupSettings;
            }
        }
        #endregion //GroupSettings

        #region Editor Methods and Properties
		/// <summary>
		/// Gets the items collection.
		/// </summary>
		[Editor("Infragistics.Web.UI.Design.HierarchicalCollectionTypeEditor,Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[PersistenceMode( PersistenceMode.InnerProperty )]
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_DM_P_Items")]
        public new DataMenuItemCollection Items
        {
            get
            {
                return base.Items as DataMenuItemCollection;
            }
        }

		/// <summary>
		/// Gets an array list with all sub levels items collection.
		/// </summary>
		[Browsable( false )]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ArrayList Allitems
		{
			get
			{
				return base.AllItems;
			}
		}
        #endregion //Editor Methods and Properties

		#region RaisePostDataChangedEvent
		/// <summary>
		/// Called when postdata is Raised.
		/// </summary>
		protected override void RaisePostDataChangedEvent()
		{
			// Without view state, or when binding is pending, items are rebuilt from the data
			// source before the bot applies posted client changes, since those changes are
			// resolved by item address.
			if ( false == this.EnableViewStateInternal || this.RequiresDataBinding )
			{
				this.DataBind();
			}

            this.RunBot.HandleRaisePostDataChangedEvent();
		}

		#endregion //RaisePostDataChangedEvent

        #region OnBubbleEvent
        /// <summary>
        /// Handles bubbled events
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        /// <returns></returns>
		protected override bool OnBubbleEvent( object source, EventArgs e )
		{
			// Handle events raised by child controls
			if ( e is CommandEventArgs )
			{
				DataMenuItem item = null;
				Control currentControl = source as Control;
				// Starts from the parent because the source itself is the command control, not the
				// template container around it.
				currentControl = currentControl.Parent;

				// Traverse the controls until we find a TemplateContainer
				while (currentControl != null)
				{
					// For each container, create an item and resolve the ad
					if (currentControl is TemplateContainer)
					{
						// A template container's ID is the address of the item it belongs to.
						item = (DataMenuItem)this.ResolveItem(currentControl.ID);
						break;
					}
					currentControl = currentControl.Parent;
				}
			}

			// Always false, so the command keeps bubbling up past the menu.
			return false;
		}
        #endregion //OnBubbleEvent

		#region Events

		#region ItemSelected
		/// <summary>
        /// Event raised when an item is selected, as the result of postback.
		/// </summary>
		[LocalizedDescription( "LD_DM_E_itemSelected" )]
		public event DataMenuItemEventHandler ItemSelected
		{
			add
			{
				this.Events.AddHandler( WebDataMenu.itemSelectedID, value );
			}
			remove
			{
				this.Events.RemoveHandler( WebDataMenu.itemSelectedID, value );
			}
		}

		/// <summary>
        /// Called to fire the <see cref="ItemSelected"/> event
		/// </summary>
		/// <param name="e"></param>
		protected internal virtual void OnItemSelected( DataMenuItemEventArgs e )
		{
			DataMenuItemEventHandler eh = this.Events[WebDataMenu.itemSelectedID] as DataMenuItemEventHandler;
			if ( eh != null )
			{
				eh( this, e );
			}
		}
		#endregion

		#region ItemBound
		/// <summary>
		/// Triggered after an item is bound to its data object.
		/// </summary>
		[LocalizedCategory("Data")]
		[LocalizedDescription("LD_DM_E_itemBound")]
		public event DataMenuItemEventHandler ItemBound
		{
			add
			{
				this.Events.AddHandler(WebDataMenu.itemBoundID, value);
			}
			remove
			{
				this.Events.RemoveHandler(WebDataMenu.itemBoundID, value);
			}
		}

		/// <summary>
		/// Called to fire the <see cref="ItemBound"/> event
		/// </summary>
		/// <param name="e"></param>
		protected internal virtual void OnItemBound(DataMenuItemEventArgs e)
		{
			DataMenuItemEventHandler eh = this.Events[WebDataMenu.itemBoundID] as DataMenuItemEventHandler;
			if (eh != null)
			{
				eh(this, e);
			}
		}
		#endregion

		#region ItemClick
		/// <summary>
		/// Triggered before an item is selected, programmatically or by end user,
		/// allowing the App developer to prevent the selection from taking place.
		/// </summary>
		[LocalizedDescription( "LD_DM_E_itemClick" )]
		public event DataMenuItemEventHandler ItemClick
		{
			add
			{
				this.Events.AddHandler(WebDataMenu.ItemClickID, value);
			}
			remove
			{
				this.Events.RemoveHandler(WebDataMenu.ItemClickID, value);
			}
		}

        protected internal bool HasItemClick
        {
            // Lets callers skip building event arguments or posting back when no server handler
            // listens for ItemClick.
            get { return ( null != this.Events[WebDataMenu.ItemClickID] ); }
        }

		/// <summary>
		/// Called to fire the <see cref="ItemClick"/> event
		/// </summary>
		/// <param name="e"></param>
		protected internal virtual void OnItemClick(DataMenuItemEventArgs e)
		{
			DataMenuItemEventHandler eh = this.Events[WebDataMenu.ItemClickID] as DataMenuItemEventHandler;
			if (eh != null)
			{
				eh(this, e);
			}
		}
		#endregion //ItemClick

		#endregion //Events

        #region Client Events

		/// <summary>
		/// Gets/Sets the object which contains settings for client-side events exposed. 
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_DM_P_ClientEvents")]
		public virtual DataMenuClientEvents ClientEvents
		{
			get
			{
				return (DataMenuClientEvents)this.GetClientEventsObject();
			}
		}

		/// <summary>
		/// Creates a Client Events object.
		/// </summary>
		/// <returns></returns>
		protected override ClientEventsBase CreateClientEvents()
		{
			return new DataMenuClientEvents(this, this.IsTrackingViewState);
		}

		/// <summary>
		/// Called when ClientEvents need to be serialized
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeClientEvents()
		{
			// Client events are written to markup only when at least one handler is set.
			return false == this.ClientEvents.IsEmpty;
		}

        #endregion //Client Events
        
        #region Callback

        #region Callback fields and properties

		/// <summary>
		/// returns true when it's in the middle of a callback
		/// </summary>
		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsInsideCallback
		{
			get { return _isInsideCallback; }
		}

		/// <summary>
		/// returns type of the callback that is being proccessed.
		/// </summary>
		protected internal string CallbackType
		{
			get { return _callbackType; }
		}

		internal bool EnableViewStateInternal
		{
			get
			{
				// View state counts as enabled only when this control and every ancestor up to the
				// page have it on; one disabled parent disables it.
				Control ctrl = this;
				while ( ctrl != null )
				{
					if ( false == ctrl.EnableViewState )
						return false;

					ctrl = ctrl.Parent;
				}

				return true;
			}
		}

        #endregion //Callback

		#region CallbackCreated
		/// <summary>
		/// Called when a callback first arrives at the control before processing.
		/// </summary>
		/// <param name="callbackObject"></param>
		protected override void CallbackCreated(CallbackObject callbackObject)
		{
			// Set first so ClearDataItems, which can run while this callback is processed, keeps
			// the existing items.
			this._isInsideCallback = true;

			string address = string.Empty;
			string activeAddress = string.Empty;
			string selectedAddress = string.Empty;
			
			// Add and remove requests send "type"; other callbacks send only "eventName". When
			// neither is present the type stays as before and no case matches.
			if (callbackObject.Context.ContainsKey("type"))
				this._callbackType = (string)callbackObject.Context["type"];
			else if (callbackObject.Context.ContainsKey("eventName"))
				this._callbackType = (string)callbackObject.Context["eventName"];

			DataMenuItem newRootItem = null;
			switch ( this.CallbackType )
			{
				case "add":
					// A data-bound menu is rebuilt from its source, so a server-side add would not
					// persist; the request is ignored and CallbackRender finds no "serverAdd"
					// item.
					if (this.IsBoundUsingDataSourceID || this.DataSource != null)
					{
						return;
					}

					string addText = (string)callbackObject.Context["text"];
					if ( callbackObject.Context.ContainsKey("address") )
					{
						string itemAddress = (string)(callbackObject.Context["address"]);
						// A missing or empty address adds the new item at the root level.
						if( false == string.IsNullOrEmpty(itemAddress) )
						{
							newRootItem = (DataMenuItem)this.ResolveItem( itemAddress );
						}
					}
					DataMenuItem newItemAdd;
					if( null != newRootItem)
						newItemAdd = newRootItem.Items.Add( addText );
					else
					{
						newItemAdd = this.Items.Add(addText);
					}
					// The new item and its parent are passed on to CallbackRender through the
					// context, which is shared by both steps.
					callbackObject.Context["serverAdd"] = newItemAdd;
					callbackObject.Context["parentItem"] = newRootItem;
					break;

				case "remove":
					// The remove request must carry an address that resolves to an existing item,
					// since the item is dereferenced without a check.
					address = (string)callbackObject.Context["address"];
					DataMenuItem itemToRemove = (DataMenuItem)this.ResolveItem(address);
					DataMenuItem activeItem = null;
					DataMenuItem selectedItem = null;
					if (callbackObject.Context.ContainsKey("activeItemAddress"))
					{
						activeAddress = (string)callbackObject.Context["activeItemAddress"];
						// Active and selected items are resolved before the removal because
						// removing an earlier sibling shifts the addresses of those after it.
						activeItem = (DataMenuItem)this.ResolveItem(activeAddress);
					}
					if (callbackObject.Context.ContainsKey("selectedItemAddress"))
					{
						selectedAddress = (string)callbackObject.Context["selectedItemAddress"];
						selectedItem = (DataMenuItem)this.ResolveItem(selectedAddress);
					}
					// The parent is captured before Remove, because a removed item no longer knows
					// its position in the tree.
					newRootItem = itemToRemove.ParentItem;
					itemToRemove.Remove();
					callbackObject.Context["serverRemove"] = itemToRemove;
					if (null != activeItem)
					{
						// The addresses are written back after the removal, so the client gets the
						// shifted positions, e.g. with siblings 0,1,2 and item 0 removed, a
						// selected "2" becomes "1".
						callbackObject.Context["activeItemAddress"] = activeItem.FullAddress;
					}
					if (null != selectedItem)
					{
						callbackObject.Context["selectedItemAddress"] = selectedItem.FullAddress;
					}
					if (null != newRootItem)
					{
						callbackObject.Context["parentItem"] = newRootItem;
					}
					else
						callbackObject.Context["menu"] = this;
					break;
			}
		}
		#endregion //CallbackCreated

		#region CallbackRender
		/// <summary>
		/// Called when callback is being delegated for rendering.
		/// </summary>
		/// <param name="callbackObject"></param>
		protected override void CallbackRender(CallbackObject callbackObject)
		{
			DataMenuItem parentItem = null;
			StringWriter stringWriter = new StringWriter();
			HtmlTextWriter writer = new HtmlTextWriter(stringWriter);
			// Renderer and attributes are set up before any output so the client state and the
			// HTML come from the same settings.
			this.RunBot.InitializeXAttributes();
			((DataMenuRenderer)this.Renderer).Initialize(writer);

			// the client state is always returned first
			StringBuilder clientState = new StringBuilder(5000);
			((IClientState)this.RunBot).WriteClientState(clientState);
			// The client state is always entry 0 of the return list, and the rendered HTML, when
			// there is any, follows as entry 1.
			callbackObject.ReturnList.Add(clientState.ToString());

			switch ( this.CallbackType )
			{
				case "add":
					DataMenuItem addedItem = (DataMenuItem)callbackObject.Context["serverAdd"];
					parentItem = callbackObject.Context["parentItem"] as DataMenuItem;
					DataMenuItem itemToRender = addedItem;
					// When the item went under a parent, the parent is rendered with its new child
					// so the client can replace the whole branch.
					if (null != parentItem)
						itemToRender = parentItem;
					// An ignored add, as on a data-bound menu, returns only the client state.
					if (null != addedItem)
					{
						((DataMenuRenderer)this.Renderer).RenderItem(itemToRender, null, writer, false);
						callbackObject.ReturnList.Add(stringWriter.ToString());
					}
					break;

				case "remove":
					parentItem = callbackObject.Context.ContainsKey("parentItem") ? callbackObject.Context["parentItem"] as DataMenuItem : null;
					WebDataMenu menu = callbackObject.Context.ContainsKey("menu") ? callbackObject.Context["menu"] as WebDataMenu : null;
					if (null != parentItem)
					{
						((DataMenuRenderer)this.Renderer).RenderItem(parentItem, null, writer, false);
					}
					else if (null != menu)
					{
						((DataMenuRenderer)this.Renderer).RenderContainer(menu.Items, writer);
					}
					// Added even when nothing was rendered, so a remove reply always holds two
					// entries.
					callbackObject.ReturnList.Add(stringWriter.ToString());
					break;
			}
		}

		#endregion //CallbackRender

        #endregion //Callback

		#region State Management

		/// <summary>
		/// Control state management
		/// </summary>
        protected internal object ControlState
		{
			get
			{
				return this._controlState;
			}
		}

		/// <summary>
		/// Loads the state of the control.
		/// </summary>
		/// <param name="savedState"></param>
		protected override void LoadControlState( object savedState )
		{
			this._controlState = savedState;
			// Saved state is the selected item's address, or an empty string when nothing is
			// selected.
			string temp = ( string )this._controlState;
			if ( false == string.IsNullOrEmpty( temp ) )
			{
				// The address is resolved against items as they exist at load time; the setter
				// throws if it resolves to an item outside this menu.
				this.SelectedItem = (DataMenuItem)(this.ResolveItem( temp ));
			}
		}

		/// <summary>
		/// Saves the control state
		/// </summary>
		/// <returns></returns>
		protected override object SaveControlState()
		{
			this._controlState = string.Empty;
			// Items without a tree position are not saved, since their address could not be
			// resolved on the next request.
			if ( this.SelectedItem != null && !this.SelectedItem.FullAddress.Contains("-1"))
			{
				this._controlState = this.SelectedItem.FullAddress;
			}

			return this._controlState;
		}
		#endregion //State Management

		#region RaisePostBackEvent
        /// <summary>
        /// Raises Post Back Event
        /// </summary>
        /// <param name="s"></param>
		void IPostBackEventHandler.RaisePostBackEvent(string s)
		{
			// Parse the string to determine the type of postbac
			string[] arg = s.Split(':');
			// The argument has the form "EventName:itemAddress"; anything without a colon is
			// ignored.
			if ( arg.Length < 2 )
				return;

			// Resolve the item that caused the event
			DataMenuItem item = (DataMenuItem)(this.ResolveItem(arg[1]));
			DataMenuItemEventArgs eArgs = new DataMenuItemEventArgs(item);
			// Create a EventPair and add it to the eventList to be processed by the Nav Bot
			// on Post Event
			if ( s.StartsWith( WebDataMenu.ItemClickID ) )
			{
				// The click is queued instead of raised here, and the bot fires it later in the
				// postback event phase.
				this.RunBot.EventList.Add(new Pair(DataMenuItemProps.Clicked, eArgs));
			}
		}
		#endregion // RaisePostBackEvent
        #region IsOptimizeCollectionsStateSupported
        /// <summary>
        /// Optimize the control state when there is no need to track collection modification.
        /// </summary>
        protected internal override bool IsOptimizeCollectionsStateSupported
        {
            get
            {
                // Allows the base class to reduce stored collection state when no collection
                // changes need tracking.
                return true;
            }
        }
        #endregion //IsOptimizeCollectionsStateSupported
    }
}
