using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.Web.UI.Framework;
using Infragistics.Web.UI.Framework.AppStyling;
using Infragistics.Web.UI.LayoutControls;

namespace Infragistics.Web.UI.GridControls
{
	/// <summary>
	/// Lets users reorder columns by dragging headers. It keeps the styling for the drag
	/// indicators, per-column settings, and the server-side handling of the drop.
	/// </summary>
	[LocalizedDescription("BHVRD_ColumnMoving")]
	[LocalizedDisplayName("BHVR_ColumnMoving")]
	public class ColumnMoving : GridBehavior, IColumnSettings, IColumnMoving, IBehaviorInterface, IInheritableBehavior, IHierarchicalBehavior
	{
		internal const string		 BehaviorName = "ColumnMoving";

		private ColumnMoveSettings _ColumnMoveSettings;

		#region Member Variables

		const string TOPDRAGINDICATORCSSCLASS = "P0";
		const string MIDDLEDRAGINDICATORCSSCLASS = "P1";
		const string BOTTOMDRAGINDICATORCSSCLASS = "P2";
		string _dragMarkupCssClass; 


		#endregion //Member Variables

		#region Role Constants

		Infragistics.Web.UI.Framework.AppStyling.RoleInfo[] _roleInfos = new Infragistics.Web.UI.Framework.AppStyling.RoleInfo[] 
		{
				new Infragistics.Web.UI.Framework.AppStyling.RoleInfo("TopDragIndicator", -1, null, 0),
				new Infragistics.Web.UI.Framework.AppStyling.RoleInfo("MiddleDragIndicator", -1, null, 0),
				new Infragistics.Web.UI.Framework.AppStyling.RoleInfo("BottomDragIndicator", -1, null, 0),
				new Infragistics.Web.UI.Framework.AppStyling.RoleInfo("DragMarkup", -1, null, 0)
		};

		#endregion //Role Constants

		#region Constructor
		
		public ColumnMoving()
		{
		}
		#endregion //Constructor

		#region Properties


		#region Public

		#region ColumnSettings
		/// <summary>
		/// <p class="body">Gets the column settings collection for controlling column moving behavior for individual columns.</p>
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ColumnSettingCollectionTypeEditor,Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", 
		typeof(System.Drawing.Design.UITypeEditor))]
		[LocalizedDescription("LD_P_ColumnMoveSettings")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public ColumnMoveSettings ColumnSettings
		{
			get
			{
				if (this._ColumnMoveSettings == null)
				{
					// Created lazily on first read. If the behavior is already tracking, tracking
					// starts at once so that later changes to the settings reach view state.
					this._ColumnMoveSettings = new ColumnMoveSettings(this.Grid);
					if (((IStateManager)this).IsTrackingViewState)
					{
						((IStateManager)this._ColumnMoveSettings).TrackViewState();
					}
				}
				return this._ColumnMoveSettings;
			}
		}

		/// <summary>
		/// Used to determine if the ColumnSettings should be serialized during designtime serialization
		/// </summary>
		protected bool ShouldSerializeColumnSettings()
		{
			return true;
		}

		#endregion //ColumnSettings


		#region Name
		/// <summary>
		/// The name of this behavior, used by the WebDataGrid to add the behavior to the collection accessed via the WebDataGrid.Behaviors collection
		/// </summary>
		public override string Name
		{
			get
			{
				return ColumnMoving.BehaviorName;
			}
		}
		#endregion //Name

		#region TopDragIndicatorCssClass
		/// <summary>
		/// Gets or sets the cascading style sheet class used for the top indicator when column moving.
		/// </summary>
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_P_TopDragIndicatorCssClass")]
		public string TopDragIndicatorCssClass
		{
		    get
		    {
		        return (string)this.GetValue(TOPDRAGINDICATORCSSCLASS, "");
		    }
			set
			{
				this.SetValue(ColumnMoving.TOPDRAGINDICATORCSSCLASS,value);
			}
		}
		#endregion //TopDragIndicatorCssClass

		#region MiddleDragIndicatorCssClass
		/// <summary>
		/// Gets or sets the cascading style sheet class used for the middle indicator when column moving.
		/// </summary>
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_P_MiddleDragIndicatorCssClass")]
		public string MiddleDragIndicatorCssClass
		{
		    get
		    {
		        return (string)this.GetValue(ColumnMoving.MIDDLEDRAGINDICATORCSSCLASS, "");
		    }
			set
			{
				this.SetValue(ColumnMoving.MIDDLEDRAGINDICATORCSSCLASS,value);
			}
		}
		#endregion //MiddleDragIndicatorCssClass

		#region BottomDragIndicatorCssClass
		/// <summary>
		/// Gets or sets the cascading style sheet class used for the bottom indicator when column moving.
		/// </summary>
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_P_BottomDragIndicatorCssClass")]
		public string BottomDragIndicatorCssClass
		{
		    get
		    {
		        return (string)this.GetValue(ColumnMoving.BOTTOMDRAGINDICATORCSSCLASS, "");
		    }
			set
			{
				this.SetValue(ColumnMoving.BOTTOMDRAGINDICATORCSSCLASS,value);
			}
		}
		#endregion //BottomDragIndicatorCssClass

		#region DragMarkupCssClass
		/// <summary>
		/// Gets or sets the cascading style sheet class used for the drag markup when column moving.
		/// </summary>
		[DefaultValue("")]
		[LocalizedDescription("LD_P_DragMarkupCssClass")]
		[NotifyParentProperty(true)]
		public string DragMarkupCssClass
		{
			get
			{
				// A null value is turned into an empty string on read, so callers always get a
				// string.
				if ( this._dragMarkupCssClass == null )
					this._dragMarkupCssClass = "";
				return this._dragMarkupCssClass;
			}
			set
			{
				this._dragMarkupCssClass = value;
			}
		}
		#endregion //DragMarkupCssClass

		#region DragStyle
		/// <summary>
		/// <p class="body">Gets or sets the type of HeaderDragStyle to use for header dragging.</p>
		/// </summary>
		/// <seealso cref="HeaderDragStyle"/>
		[NotifyParentProperty(true)]
		[DefaultValue(HeaderDragStyle.Slide)]
		[LocalizedDescription("LD_P_HeaderDragStyle")]
		public HeaderDragStyle DragStyle
		{
			get
			{
				// Slot 1 is an integer key counted by PropCount, while the CSS class properties
				// use string keys and do not use the numbered slots.
				return (HeaderDragStyle)this.GetValue(1, HeaderDragStyle.Slide);

			}
			set
			{
				this.SetValue(1, value);
			}
		}
		#endregion //DragStyle

		#endregion //Public

		#region Protected

		#region RegisterScripts
		/// <summary>
		/// Called by the framework when the ControlRuntime is added to the PageScript.
		/// Allows for control authors to register a required script.
		/// </summary>
		/// <param name="scriptReferences"></param>
		protected override void RegisterScripts(List<System.Web.UI.ScriptReference> scriptReferences)
		{
			base.RegisterScripts(scriptReferences);
			scriptReferences.Add(this.ControlRunBot.ResolveScriptReference("Infragistics.Web.UI.SharedScripts", "Infragistics.Web.UI.SharedScripts_obf", "igDragDrop.js"));
			scriptReferences.Add(this.ControlRunBot.ResolveScriptReference("Infragistics.Web.UI.GridControls.WebDataGrid.js", "Infragistics.Web.UI.GridControls.WebDataGrid.js_obf", "igWebDataGridColumnMoving.js"));
		}
		#endregion //RegisterScripts

		#region ColumnMovingClientEvents
		/// <summary>
		/// Specifies the client side events supported by the WebDataGrid Column Moving behavior.
		/// </summary>
		[
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
			NotifyParentProperty(true),
			PersistenceMode(PersistenceMode.InnerProperty),
			TypeConverter(typeof(ExpandableObjectConverter))
		] 
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_P_ClientEvents")]
		public ColumnMovingClientEvents ColumnMovingClientEvents
		{
			get
			{
				return this.ClientEvents as ColumnMovingClientEvents;
			}
		}
		#endregion //ColumnMovingClientEvents

		#region CreateClientEvents
		/// <summary>
		/// Creates the correct derived class from WebClientEvents.
		/// </summary>
		/// <returns></returns>
		protected override ClientEventsBase CreateClientEvents()
		{
			return new ColumnMovingClientEvents(this.Grid, true);
		}
		#endregion //CreateClientEvents	

		#endregion //Protected

		#region Internal

		#region Events

		[LocalizedDescription("LD_WDG_ColumnMoving_E_ColumnMoved")]
		[Browsable(false)]
		public event ColumnMovedEventHandler ColumnMoved
		{
			// Subscriptions are passed on to the owning grid, which requires Grid to be set before
			// any handler is added or removed.
			add
			{
				this.Grid.ColumnMoved += value;
			}
			remove
			{
				this.Grid.ColumnMoved -= value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HasColumnMovedHandled
		{
			get
			{
				// The handler lives in the grid's event list, not on this behavior, so behaviors
				// that share a grid share its ColumnMoved handlers.
				return this.Grid.GridEvents[WebDataGrid.EventColumnMovedID] != null;
			}
		} 

		protected internal void OnColumnMoved(ColumnMovingEventArgs e)
		{
			if (this.HasColumnMovedHandled)
			{
				// The sender is this behavior, not the grid.
				ColumnMovedEventHandler handler = this.Grid.GridEvents[WebDataGrid.EventColumnMovedID] as ColumnMovedEventHandler;
				if (null != handler)
					handler(this, e);
			}
		}
		#endregion //Events

		#region OnAction (override)
		/// <summary>
		/// Called by the framework when an action fires. 
		/// </summary>
		/// <param name="actionType">Identifies the action</param>
		/// <param name="id"></param>
		/// <param name="value">Identifies the value for the action</param>
		/// <param name="tag">Identifies additional value passed to teh server</param>
		/// <remarks>
		/// The tag is currently used for information about how to
		/// set nextFocus and currentFocus vars.
		/// The tag is the actionTag used in autopostback. 
		/// </remarks>
		protected override void OnAction(string actionType, object id, object value, object tag)
		{
			base.OnAction(actionType, id, value, tag);
			if(actionType == "HeaderDropped")
			{
				JavaScriptSerializer serializer = new JavaScriptSerializer();
				// The action value must be a JSON object string with SourceColumn, TargetIndex and
				// OriginalIndex. The casts to int hold only while the serializer returns whole
				// numbers as Int32, and a missing key throws KeyNotFoundException.
				Dictionary<string, object> drag = serializer.DeserializeObject((string)value) as Dictionary<string, object>;
				// FromKey is looked up by the key the client sent, and the result is cast straight
				// to ControlDataField, so a key that matches no data field fails at this point or
				// when Key is read below.
				ControlDataField movedColumn = ((ControlDataField)Grid.Fields.FromKey((string)drag["SourceColumn"]));
				int targetIndex = (int)drag["TargetIndex"];
				int originalIndex = (int)drag["OriginalIndex"];

				// The event args are built before VisibleIndex changes, so PreviousVisibleIndex
				// holds the position the client reported before the drop, not the adjusted target.
				ColumnMovingEventArgs eventArgs = new ColumnMovingEventArgs(movedColumn, originalIndex);
				// The client sends the target as an insertion slot counted with the dragged column
				// still in place. Moving right, removing the column first shifts every later slot
				// down by one, so a drag from 1 to slot 4 lands at visible index 3. Moving left
				// needs no change.
				if (targetIndex > originalIndex)
					targetIndex--;

				// The column is fetched by key a second time rather than through movedColumn, so
				// whatever FromKey returns for that key receives the new index.
				Grid.Fields.FromKey(movedColumn.Key).VisibleIndex = targetIndex;

				// Handlers run after the index has changed, so they see the column already at its
				// new position and can read the old one from the args.
				this.OnColumnMoved(eventArgs);
			}
		}
		#endregion //OnAction (override)

		#region OnCallbackCreated (override)
		/// <summary>
		/// Invoked when the behavior callback request is created. Allows developers to check which properties had changed and proceed accordingly.
		/// </summary>
		/// <param name="callbackObject">The object containing the callback data.</param>
		protected override void OnCallbackCreated(CallbackObject callbackObject)
		{
			// when column is moved we need to do this because column info is bound to response from the callback
			base.OnCallbackCreated(callbackObject);
			// A moved column changes header and cell order, which the client rebuilds from the
			// callback response, so the whole grid is rendered again instead of a partial update.
			this.Grid.RequestFullAsyncRender();

		}
		#endregion //OnCallbackCreated (override)

		#region PropCount
		/// <summary>
		/// Gets the number of properties for this object type. This is modified by
		/// each type which adds new properties. Should NOT be overridden by non-framework derived class.
		/// </summary>
		protected override int PropCount
		{ 
			get
			{ 
				// Two slots cover DragStyle at index 1 plus what the base keeps. Adding another
				// integer-indexed property means raising this count.
				return 2;
			} 
		}
		#endregion //PropCount

			#region SaveClientProperties
		/// <summary>
		/// Serializes the client properties to the object's obj Hashtable.
		/// </summary>
		protected override void SaveClientProperties()
		{
			// Each indicator class goes through ResolveCssClass with its role index, which matches
			// its position in _roleInfos (0 top, 1 middle, 2 bottom). Reordering either list pairs
			// a class with the wrong role.
			this.WriteClientOnlyProperty("tdic", this.ResolveCssClass(this.TopDragIndicatorCssClass, 0));
			this.WriteClientOnlyProperty("mdic", this.ResolveCssClass(this.MiddleDragIndicatorCssClass, 1));
			this.WriteClientOnlyProperty("bdic", this.ResolveCssClass(this.BottomDragIndicatorCssClass, 2));
			
			// The drag markup class is sent as it stands, without role resolution, even though
			// role 3 exists for it.
			this.WriteClientOnlyProperty("dmc", this.DragMarkupCssClass);
			this.WriteClientOnlyProperty("hds", this.DragStyle);


			base.SaveClientProperties();
		}
		#endregion // SaveClientProperties

		#region SaveClientCollections
		/// <summary>
		/// Serializes the client collection properties to the objects collection Hashtable.
		/// </summary>
		protected override void SaveClientCollections(ArrayList collectionList)
		{
			base.SaveClientCollections(collectionList);
			// The column settings must stay the first entry after the base collections, because
			// LoadClientCollections and LoadClientCollectionsTransactionList both read them back
			// from index 0.
			collectionList.Add(this.ColumnSettings);
		}
		#endregion // SaveClientProperties

		#region LoadClientCollections
		/// <summary>
		/// Deserializes the client collection properties from the collections array.
		/// </summary>
		/// <remarks>The collections passed in will be the same ones on the appropriate level.</remarks>
		protected override void LoadClientCollections(Object[] collections)
		{
			// A null or non-dictionary first entry makes the foreach below throw. The
			// transaction-list loader checks for this case, but this one does not.
			Dictionary<string, object> ColumnSettingEntries = collections[0] as Dictionary<string, object>;

			foreach (KeyValuePair<string, object> entry  in ColumnSettingEntries)
			{
				// Reading ColumnSettings here creates the collection if needed, so the later
				// _ColumnMoveSettings.Add finds it non-null.
				ColumnMoveSetting columnSetting = this.ColumnSettings[entry.Key];

				if (columnSetting == null)
				{
					// A setting sent from the client for a column with no server-side entry is
					// created and added under that key, so unknown keys grow the collection.
					columnSetting = new ColumnMoveSetting();
					columnSetting.ColumnKey = entry.Key;
					this._ColumnMoveSettings.Add(columnSetting);
				}

				if ( columnSetting != null )
					((IClientState)columnSetting).LoadClientProperties(entry.Value as object[]);
			}
		}

		protected override void LoadClientCollectionsTransactionList(Object[] collections)
		{
			base.LoadClientCollectionsTransactionList(collections);

			if(collections == null || collections.Length == 0 )
				return;

			var ColumnSettingEntries = collections[0] as Dictionary<string, object>;

			if ( ColumnSettingEntries != null && ColumnSettingEntries.Count > 0)
			{
				foreach ( var entry  in ColumnSettingEntries)
				{
					// Each entry is expected as [columnKey, propertyIndex, value]. A shorter array
					// or a different type throws at the cast or the index.
					object[] props = (object[])entry.Value;

					// Reading ColumnSettings here creates the collection if needed, so the later
					// _ColumnMoveSettings.Add finds it non-null.
					var columnSetting = this.ColumnSettings[(string)props[0]];

					if (columnSetting == null)
					{
						columnSetting = new ColumnMoveSetting();
						columnSetting.ColumnKey = (string)props[0];
						this._ColumnMoveSettings.Add(columnSetting);
					}

					if (columnSetting != null)
						((IClientState)columnSetting).LoadPositionalProperty( (int)props[1], props[2]);
				}

			}
		}
		#endregion //LoadClientCollections

		#region GetRoleInfo

		/// <summary>
		/// Returns info about roles supported by ColumnMoving.
		/// </summary>
		protected override RoleInfo GetRoleInfo(int index)
		{
			// Out-of-range indexes give null instead of throwing.
			if (index < 0 || index >= this.GetRoleCount())
			{
				return null;
			}

			return _roleInfos[index];
		}
		#endregion //GetRoleInfo

		#region GetRoleCount

		/// <summary>
		/// Returns the number of roles supported by <see cref="ColumnMoving"/>.
		/// </summary>
		protected override int GetRoleCount()
		{
			return _roleInfos.Length;
		}
		#endregion //GetRoleCount

		#region IColumnSettings Members

		/// <summary>
		/// Gets the column settings collection for controlling column move behavior for individual columns.
		/// </summary>
		ColumnSettingCollection IColumnSettings.ColumnSettings
		{
			get { return this.ColumnSettings; }
		}

		/// <summary>
		/// Gets the name used for an item in the <see cref="ColumnSettings"/> collection.
		/// </summary>
		string IColumnSettings.ItemName
		{
			get 
			{
				return SR.GetString("ColumnMovingSettingName");
			}
		}

		#endregion

		
		#region TrackViewState (override)
		/// <summary>
		/// Called after the control has been added to the controls collection. 
		/// </summary>
		protected override void TrackViewState()
		{
			base.TrackViewState();

			// Only a collection that already exists is switched to tracking. One created later
			// starts tracking in the ColumnSettings getter.
			if (((IStateManager)this).IsTrackingViewState && null != this._ColumnMoveSettings)
			{
				((IStateManager)this._ColumnMoveSettings).TrackViewState();
			}
		}
		#endregion //TrackViewState (override)

		#region SaveViewState (override)
		/// <summary>
		/// Called after TrackViewState is called after the object is added to the controls collection, 
		/// but is only invoked when at least one property was changed in the base object.
		/// </summary>
		protected override object SaveViewState()
		{
            // View state is an ArrayList of [base state, column settings state]. LoadViewState
            // relies on this order and length.
            ArrayList list = new ArrayList();
            list.Add(base.SaveViewState());
		    // Null is stored when the settings were never created, so that no empty collection
		    // gets created just to save it.
		    list.Add(this._ColumnMoveSettings == null ? null : ((IStateManager)this.ColumnSettings).SaveViewState());

            return list;
		}
		#endregion //SaveViewState (override)

		#region LoadViewState (override)

		/// <summary>
		/// Called before LoadClientProperties is invoked to reload view state info cached
		/// between requests if a callback occurs.
		/// </summary>
		/// <param name="savedState">View state previously saved for the GridBehavior.</param>
		protected override void LoadViewState(object savedState)
		{
            // savedState must be the two-item list built by SaveViewState, or the cast and the
            // index reads fail.
            ArrayList list = (ArrayList)savedState;

            base.LoadViewState(list[0]);
            //Restore ViewState for Column Moving.
            if (list[1] != null)
            {
                ((IStateManager)this.ColumnSettings).LoadViewState(list[1]);
            }
		}
		#endregion //LoadViewState (override)

		#endregion //Internal
		#endregion //Properties

		private const string ENABLE_INHERITANCE = "P4";

		#region Properties

		#region HierarchicalBehavior Specific

		#region EnableInheritance

		/// <summary>
		/// Indicates whether column moving properties can be inherited.
		/// </summary>
		[LocalizedDescription("LD_WHDG_HB_P_EnableInheritance")]
		[DefaultValue(false)]
		[NotifyParentProperty(true)]
		public bool EnableInheritance
		{
			get
			{
				return this.GetValue(ENABLE_INHERITANCE, false);
			}
			set
			{
				this.SetValue(ENABLE_INHERITANCE, value);
			}
		} 

		#endregion EnableInheritance


		#endregion //HierarchicalBehavior Specific

		#endregion Properties

		#region IInheritableBehavior Members

		void IInheritableBehavior.CopyBandEvents(Band band)
		{
			// Moved handlers attached to the band are copied into the grid's event list, so
			// handlers set at band level fire for this grid.
			if ( Grid != null
				&& null != band.BehaviorEvents[Band.EventColumnMovedID])
			{
				Grid.GridEvents.AddHandler(WebDataGrid.EventColumnMovedID, band.BehaviorEvents[Band.EventColumnMovedID]);
			}
		}

		#endregion

		#region Clone

		/// <summary>
		/// Creates a copy of the current instance.
		/// </summary>
		public override object Clone()
		{
			ColumnMoving copy = (ColumnMoving)base.Clone();

			// Each setting is cloned one by one so that the copy does not share settings objects
			// with this instance.
			if (null != this._ColumnMoveSettings &&
				this._ColumnMoveSettings.Count > 0)
			{
				int count = this._ColumnMoveSettings.Count;
				for (int i = 0; i < count; i++)
				{
					copy.ColumnSettings.Add((ColumnSetting)this._ColumnMoveSettings[i].Clone());
				}
			}

			return copy;
		}
		#endregion Clone

		#region CopyTo

		/// <summary>
		/// Copies the values of the current instance to the provided instance
		/// </summary>
		/// <param name="obj">The instance to receive the cloned values</param>
		/// <param name="deep">True to also include the values of any subobjects.</param>
		public override void CopyTo(ObjectBase obj, bool deep)
		{
			base.CopyTo(obj, deep);

			ColumnMoving copy = (ColumnMoving)obj;

			if (deep && null != this._ColumnMoveSettings && this.ColumnSettings.Count > 0)
			{
				int count = this.ColumnSettings.Count;
				for (int i = 0; i < count; i++)
				{
					copy.ColumnSettings.Add((ColumnSetting)this.ColumnSettings[i].Clone());
				}
			}

			// The handler is added to the copy's grid. When both share one grid, the same delegate
			// is registered there a second time.
			if (null != copy.Grid && null != this.Grid &&
				this.HasColumnMovedHandled)
			{
				copy.Grid.GridEvents.AddHandler(WebDataGrid.EventColumnMovedID,
					this.Grid.GridEvents[WebDataGrid.EventColumnMovedID]);
			}
		}
		#endregion CopyTo
    }

    /// <summary>
    /// Holds the names of the client-side functions for the drag events on headers. Each name is
    /// kept in a numbered property slot.
    /// </summary>
    public class ColumnMovingClientEvents : BehaviorClientEventsBase
    {
		
		#region Constant Declarations

		

        /// <summary>
        /// These IDs continue after the base class's event slots: the four local events take 3 to
        /// 6, which makes NumberOfProperties 7.
        /// </summary>
        private const int HeaderDragStartID = 3;
        private const int HeaderMoveID = 4;
        private const int HeaderDroppedID = 5;
        private const int HeaderDragEndID = 6;
		private const int NumberOfPropertiesLocal = 4;
		protected new const int NumberOfProperties = 7;

		#endregion // Constant Declarations

		#region Constructor
		/// <summary>
		/// Called internally by the WebDataGrid when the behavior is constructed.
		/// </summary>
		/// <param name="owner"></param>
		/// <param name="trackViewState"></param>
		public ColumnMovingClientEvents(WebDataGrid owner, bool trackViewState) : base(owner, trackViewState)
		{
			// The names must follow the order of the IDs 3 to 6, because each name is paired with
			// its slot by position.
			this.AddNames(_namesLocal);
		}
		#endregion //Constructor

		#region Events

		#region HeaderDragStart
		/// <summary>
		/// Represents the JavaScript function that will be called when the HeaderDragStart event is fired.
		/// </summary>
		/// <remarks>Refers to $.Infragistics.Web.UI.WebDataGrid.headerDragStart()</remarks>
		[SwitchToDesignView(true)]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_CV_HeaderDragStart")]
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.HeaderDragStartEventArgs" })]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string HeaderDragStart
		{
			get { return this.GetProperty(HeaderDragStartID); }
			set { this.SetProperty(HeaderDragStartID,value); }
		} 
		#endregion //HeaderDragStart

        #region HeaderMove
		/// <summary>
		/// Represents the JavaScript function that will be called when then the HeaderMove event is fired.
		/// </summary>
		/// <remarks>Refers to $.Infragistics.Web.UI.WebDataGrid.headerDrag()</remarks>
		[SwitchToDesignView(true)]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_CV_HeaderMove")]
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.HeaderMoveEventArgs" })]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string HeaderMove
		{
			get { return this.GetProperty(HeaderMoveID); }
			set { this.SetProperty(HeaderMoveID,value); }
		} 
		#endregion //HeaderMove

		#region HeaderDropped
		/// <summary>
		/// Represents the JavaScript function that will be called when the HeaderDropped event is fired.
		/// </summary>
		/// <remarks>Refers to $.Infragistics.Web.UI.WebDataGrid.headerDrop()</remarks>
		[SwitchToDesignView(true)]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_CV_HeaderDropped")]
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.HeaderDroppedEventArgs" })]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string HeaderDropped
		{
			get { return this.GetProperty(HeaderDroppedID); }
			set { this.SetProperty(HeaderDroppedID,value); }
		}
		#endregion //HeaderDropped

		#region HeaderDragEnd
		/// <summary>
		/// Represents the JavaScript function that will be called when the HeaderDragEnd event is fired.
		/// </summary>
		/// <remarks>Refers to $.Infragistics.Web.UI.WebDataGrid.headerDragEnd()</remarks>
		[SwitchToDesignView(true)]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_CV_HeaderDragEnd")]
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.HeaderDragEndEventArgs" })]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string HeaderDragEnd
		{
			get { return this.GetProperty(HeaderDragEndID); }
			set { this.SetProperty(HeaderDragEndID,value); }
		} 
		#endregion //HeaderDragEnd

		#endregion //Events

		#region Private Memebers

		/// <summary>
		/// Keep this order in step with HeaderDragStartID through HeaderDragEndID.
		/// </summary>
		private static string[] _namesLocal = { "HeaderDragStart", "HeaderMove", "HeaderDropped", "HeaderDragEnd" };
		#endregion // Private Memebers

	}

	/// <summary>
	/// The event args used in the WebDataGridColumnMoving events
	/// </summary>
	public class ColumnMovingEventArgs : EventArgs 
	{
		#region Member Variables

		private ControlDataField _column;
		private int _previousVisibleIndex;

		#endregion //Member Variables	
    
		#region Constructor
		/// <summary>
		/// Constructor/ default init
		/// </summary>
		/// <param name="column"></param>
		/// <param name="previousVisibleIndex"></param>

		public ColumnMovingEventArgs(ControlDataField column, int previousVisibleIndex)
		{
			this._column = column;
			this._previousVisibleIndex = previousVisibleIndex;
		}
		#endregion //Constructor
    
		#region Properties

		#region Column
		/// <summary>
		/// Returns the column.
		/// </summary>
		public ControlDataField Column
		{
			get
			{
				return this._column;
			}
		} 
		#endregion //Column
    

		#region PreviousVisibleIndex
		/// <summary>
		/// Returns the previous visibleIndex of the column.
		/// </summary>
		public int PreviousVisibleIndex
		{
			get
			{
				return this._previousVisibleIndex;
			}
		}
		#endregion //PreviousVisibleIndex
		#endregion //Properties
	}
}
