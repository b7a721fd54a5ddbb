using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Web.UI;
using Infragistics.Web.UI.Framework;
using Infragistics.Web.UI.GridControls.DBParser;
using System.Web.UI.WebControls;
using Infragistics.Web.UI.EditorControls;
using Infragistics.Web.UI;
using Infragistics.Web.UI.LayoutControls;
using System.Collections.Generic;
using Infragistics.Web.UI.Shared;
using System.Web;
using System.Web.UI.HtmlControls;
using Infragistics.Web.UI.Framework.Util;
using Infragistics.Web.UI.GridControls.Exporters;

namespace Infragistics.Web.UI.GridControls
{
	public class Band : ObjectBase, IBand, ICollectionObject
	{
		#region Private member variables

		
		private const string KEY_KEY = "B0";
		private const string ALT_ITEM_CSS_KEY = "B1";
		private const string FOOTER_CAPTION_CSS_KEY = "B2";
		private const string HEADER_CAPTION_CSS_KEY = "B3";
		private const string ITEM_CSS_KEY = "B4";
		private const string CELL_SPACING_KEY = "B5";
		private const string SHOW_FOOTER_KEY = "B6";
		private const string SHOW_HEADER_KEY = "B7";
		private const string DATA_MEMBER_KEY = "B8";
		private const string EXPANDABLE_AREA_CSS_KEY = "B9";
		private const string WIDTH_KEY = "B10";
		private const string EXPANSION_COLUMN_CSS_KEY = "B11";
		private const string DEFAULT_COLUMN_WIDTH_KEY = "B12";
		private const string DATA_KEY_FIELDS_KEY = "B13";
		private const string HEIGHT_KEY = "B14";
		private const string AUTOGENERATECOLUMNS_KEY = "B15";

		private BandCollection _ownerCollection;
		private BandCollection _bands;
		private BandBehaviors _behaviors;
		private GridFieldCollection _columnsCollection = null;
		private WebHierarchicalDataGrid _owner;
		private GridBehaviorsImageButton _expandButton;
		private GridBehaviorsImageButton _collapseButton;
		private bool _isSelfReference = false;
		private GroupingSettings _groupingSettings;
		private DataGridAutoPostBackFlags _autoPostBackFlags;

		private EventHandlerList _events;
		#endregion

		#region Event keys

		internal static readonly object EventColumnMovedID = new object();
		internal static readonly object EventColumnResizedID = new object();
		internal static readonly object EventRowUpdatingID = new object();
		internal static readonly object EventRowUpdatedID = new object();
		internal static readonly object EventRowDeletingID = new object();
		internal static readonly object EventRowDeletedID = new object();
		internal static readonly object EventRowAddingID = new object();
		internal static readonly object EventRowAddedID = new object();
		internal static readonly object EventCalculateCustomSummaryID = new object();
		internal static readonly object EventCalculateSummaryID = new object();
		internal static readonly object EventSummaryCalculatedID = new object();
		internal static readonly object EventDataFilteringID = new object();
		internal static readonly object EventDataFilteredID = new object();
		internal static readonly object EventPageChangedID = new object();
		internal static readonly object EventColumnSortedID = new object();

		#endregion Event keys

		#region Events

		/// <summary>
		/// Fired when a column has moved its position to another index in the owning band, user interatction only.
		/// </summary>
		[DisplayName("ColumnMoving.ColumnMoved")]
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_WDG_E_ColumnMoved")]
		[GridBehavior(typeof(ColumnMoving))]
		public event ColumnMovedEventHandler ColumnMoved
		{
			// Handlers are kept in this band's own list under a per-event key rather than in a
			// delegate field. The behavior that owns the event raises it from that list.
			add
			{
				this.BehaviorEvents.AddHandler(Band.EventColumnMovedID, value);
			}
			remove
			{
				this.BehaviorEvents.RemoveHandler(Band.EventColumnMovedID, value);
			}
		}

		/// <summary>
		/// Fired when a column has been resized from the UI only.
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_WDG_E_ColumnResized")]
		[DisplayName("ColumnResizing.ColumnResized")]
		[GridBehavior(typeof(ColumnResizing))]
		public event ColumnResizedEventHandler ColumnResized
		{
			add
			{
				this.BehaviorEvents.AddHandler(Band.EventColumnResizedID, value);
			}
			remove
			{
				this.BehaviorEvents.RemoveHandler(Band.EventColumnResizedID, value);
			}
		}

		/// <summary>
		///  A cancelable event that is fired before a row is updated.
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_WDG_Updating_E_RowUpdating")]
		[DisplayName("EditingCore.RowUpdating")]
		[GridBehavior(typeof(EditingCore))]
		public event RowUpdatingHandler RowUpdating
		{
			add
			{
				this.BehaviorEvents.AddHandler(Band.EventRowUpdatingID, value);
			}
			remove
			{
				this.BehaviorEvents.RemoveHandler(Band.EventRowUpdatingID, value);
			}
		}

		/// <summary>
		///  An event that is fired after a row is updated.
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_WDG_Updating_E_RowUpdated")]
		[DisplayName("EditingCore.RowUpdated")]
		[GridBehavior(typeof(EditingCore))]
		public event RowUpdatedHandler RowUpdated
		{
			add
			{
				this.BehaviorEvents.AddHandler(Band.EventRowUpdatedID, value);
			}
			remove
			{
				this.BehaviorEvents.RemoveHandler(Band.EventRowUpdatedID, value);
			}
		}

		/// <summary>
		///  A cancelable event that is fired before a row is deleted.
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_WDG_Deleting_E_RowDeleting")]
		[DisplayName("EditingCore.RowsDeleting")]
		[GridBehavior(typeof(EditingCore))]
		public event RowDeletingHandler RowsDeleting
		{
			add
			{
				this.BehaviorEvents.AddHandler(EventRowDeletingID, value);
			}
			remove
			{
				this.BehaviorEvents.RemoveHandler(EventRowDeletingID, value);
			}
		}

		/// <summary>
		///  An event that is fired after a row is deleted.
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_WDG_Deleting_E_RowDeleted")]
		[DisplayName("EditingCore.RowDeleted")]
		[GridBehavior(typeof(EditingCore))]
		public event RowDeletedHandler RowDeleted
		{
			add
			{
				this.BehaviorEvents.AddHandler(Band.EventRowDeletedID, value);
			}
			remove
			{
				this.BehaviorEvents.RemoveHandler(Band.EventRowDeletedID, value);
			}
		}

		/// <summary>
		///  A cancelable event that is fired before a row is added.
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_WDG_AddNewRow_E_RowAdding")]
		[DisplayName("EditingCore.RowAdding")]
		[GridBehavior(typeof(EditingCore))]
		public event RowAddingHandler RowAdding
		{
			add
			{
				this.BehaviorEvents.AddHandler(Band.EventRowAddingID, value);
			}
			remove
			{
				this.BehaviorEvents.RemoveHandler(Band.EventRowAddingID, value);
			}
		}

		/// <summary>
		///  An event that is fired after a row is inserted.
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_WDG_AddNewRow_E_RowAdded")]
		[DisplayName("EditingCore.RowAdded")]
		[GridBehavior(typeof(EditingCore))]
		public event RowAddedHandler RowAdded
		{
			add
			{
				this.BehaviorEvents.AddHandler(Band.EventRowAddedID, value);
			}
			remove
			{
				this.BehaviorEvents.RemoveHandler(Band.EventRowAddedID, value);
			}
		}

		/// <summary>
		///  An event that is fired when a root row summary value is calculated and the user has selected CustomSummary as the SummaryCalculator. 
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_E_CalculateCustomSummary")]
		[DisplayName("SummaryRow.CalculateCustomSummary")]
		[GridBehavior(typeof(SummaryRow))]
		public event CalculateCustomSummaryHandler CalculateCustomSummary
		{
			add
			{
				this.BehaviorEvents.AddHandler(Band.EventCalculateCustomSummaryID, value);
			}
			remove
			{
				this.BehaviorEvents.RemoveHandler(Band.EventCalculateCustomSummaryID, value);
			}
		}

		/// <summary>
		///  A new event that is fired when a root row summary value is calculated. 
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_E_CalculateSummary")]
		[DisplayName("SummaryRow.CalculateSummary")]
		[GridBehavior(typeof(SummaryRow))]
		public event CalculateCustomSummaryHandler CalculateSummary
		{
			add
			{
				this.BehaviorEvents.AddHandler(Band.EventCalculateSummaryID, value);
			}
			remove
			{
				this.BehaviorEvents.RemoveHandler(Band.EventCalculateSummaryID, value);
			}
		}

		/// <summary>
		///  An event that is fired after a root row summary value is calculated. 
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_E_SummaryCalculated")]
		[DisplayName("SummaryRow.SummaryCalculated")]
		[GridBehavior(typeof(SummaryRow))]
		public event SummaryCalculatedHandler SummaryCalculated
		{
			add
			{
				this.BehaviorEvents.AddHandler(Band.EventSummaryCalculatedID, value);
			}
			remove
			{
				this.BehaviorEvents.RemoveHandler(Band.EventSummaryCalculatedID, value);
			}
		}

		/// <summary>
		/// An event that is fired when the user requests the grid filter the data.
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_E_DataFiltering")]
		[DisplayName("Filtering.DataFiltering")]
		[GridBehavior(typeof(Filtering))]
		public event DataFilteringHandler DataFiltering
		{
			add
			{
				this.BehaviorEvents.AddHandler(Band.EventDataFilteringID, value);
			}
			remove
			{
				this.BehaviorEvents.RemoveHandler(Band.EventDataFilteringID, value);
			}
		}

		/// <summary>
		///  An event that is fired after the data filtered on the server.
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_E_DataFiltered")]
		[DisplayName("Filtering.DataFiltered")]
		[GridBehavior(typeof(Filtering))]
		public event DataFilteredHandler DataFiltered
		{
			add
			{
				this.BehaviorEvents.AddHandler(Band.EventDataFilteredID, value);
			}
			remove
			{
				this.BehaviorEvents.RemoveHandler(Band.EventDataFilteredID, value);
			}
		}

		/// <summary>
		///  The event is fired when a new page is selected in the Data Grid object. 
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_WDG_E_PageIndexChanged")]
		[DisplayName("Paging.PageIndexChanged")]
		[GridBehavior(typeof(Paging))]
		public event PageIndexChangedHandler PageIndexChanged
		{
			add
			{
				this.BehaviorEvents.AddHandler(Band.EventPageChangedID, value);
			}
			remove
			{
				this.BehaviorEvents.RemoveHandler(Band.EventPageChangedID, value);
			}
		}


		/// <summary>
		///  An event that is fired when a column is sorted.
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_WDG_E_ColumnSorted")]
		[DisplayName("Sorting.ColumnSorted")]
		[GridBehavior(typeof(Sorting))]
		public event ColumnSortedHandler ColumnSorted
		{
			add
			{
				this.BehaviorEvents.AddHandler(Band.EventColumnSortedID, value);
			}
			remove
			{
				this.BehaviorEvents.RemoveHandler(Band.EventColumnSortedID, value);
			}
		}
		
		#endregion

		#region Public member variables

		#region Band/Internal API

		internal WebHierarchicalDataGrid Owner
		{
			get { return OwnerInternal; }
		}

		private WebHierarchicalDataGrid OwnerInternal
		{
			get
			{
				// The owner is found lazily from the owner collection's control and cached. A band
				// outside any collection returns null and stays unresolved until it joins one.
				if (this._owner == null)
				{
					if (_ownerCollection != null)
					{
						this._owner = _ownerCollection.ControlMain as WebHierarchicalDataGrid;
					}
				}
				return this._owner;
			}
			set
			{
				// The follow-up work runs only on the first change from no owner to an owner. A
				// later change from one grid to another only replaces the reference.
				bool adding = false;
				if (this._owner == null && value != null)
				{
					adding = true;
				}
				this._owner = value;
				if (adding)
				{
					// _bands is tested rather than Bands so that attaching an owner does not
					// create an empty child collection.
					if (this._bands != null && Bands.ControlMain == null)
                    {
                        Bands.ControlMain = this.Owner;
                    }
                    // The buttons may have been built without an owner, using a detached RunBot.
                    // They are rebuilt now so they take the grid's RunBot and its button images.
                    ReInitializeBehaviorButtons();
				}
			}
		}

		internal void ReInitializeBehaviorButtons()
		{
		
			// Only buttons that already exist are rebuilt. An unread button is created later with
			// the owner already in place.
			if (this._expandButton != null)
			{
				InitializeExpandButton();
			}
			if (this._collapseButton != null)
			{
				InitializeCollapseButton();
			}
			// Reading GroupingSettings here creates it if it does not exist yet.
			if (this.GroupingSettings.HasRemoveButton)
			{
				this.GroupingSettings.InitializeRemoveButton();
			}

		}

		#endregion

		#region Key

		/// <summary>
		/// Gets/sets a user defined string that uniquely identifies this <see cref="Band"/> object.
		/// </summary>
		[DefaultValue("")]
		[LocalizedCategory("LC_Data")]
		[LocalizedDescription("LD_WHDG_P_Key")]
		public string Key
		{
			get { return GetValue<string>(KEY_KEY, string.Empty); }
			set { this.SetValue(KEY_KEY, value); }
		}

		#endregion Key

		#region DataMember

		/// <summary>
		/// Gets or Sets the name of the list or table in the data source for which the data grid band is displaying. 
		/// </summary>
		[LocalizedDescription("LD_HDBCM_P_DataMember")]
		[DefaultValue("")]
		[LocalizedCategory("LC_Data")]
		public string DataMember
		{
			get { return GetValue<string>(DATA_MEMBER_KEY, string.Empty); }
			set{ this.SetValue(DATA_MEMBER_KEY, value); }
		}

		#endregion DataMember

		#region DataKeyFields

		/// <summary>
		/// Gets or sets the key fields for this band.
		/// </summary>
		///<remarks>This comma delimited list specifies which fields in the data source to populate the <see cref="GridRecord.DataKey"/> properties on the rows of this band.</remarks>
		/// <seealso cref="GridRecord.DataKey"/>
		[LocalizedDescription("LD_WDG_P_DataKeyFields")]
		[DefaultValue("")]
		[LocalizedCategory("LC_Data")]
		[System.ComponentModel.Editor(
		  "Infragistics.Web.UI.Design.BandSchemaDropDownUITypeEditor" + AssemblyRef.DESIGN,
		  typeof(System.Drawing.Design.UITypeEditor))]
		public virtual string DataKeyFields
		{
			get { return GetValue<string>(DATA_KEY_FIELDS_KEY, string.Empty); }
			set
			{ 
				this.SetValue(DATA_KEY_FIELDS_KEY, value); 
			}
		}

		#endregion DataKeyFields

		#region IsSelfReference

		/// <summary>
		/// Gets or sets a value indicating that a band is a self reference band.
		/// </summary>
		/// <remarks>
		/// <para class="body">
		/// This boolean value is useful for identifying if a band is a Self Reference band. To be a self reference band a band should meet the following two conditions:</para>
		///		<ol type="1">
		///			<li>Requirement 1:</li>
		///				<ul>
		///					<li>The band should have the same DataSource as it's Parent band. </li>
		///					<li>The band's and it's parent bands's DataMember properties should be different. Differences are permitted in the case and whitespaces.</li>
		///					<li>The DataMember values for the band and it's parent must resolve to the same table or dataview.</li>
		///				</ul>
		///			<li>Requirement 2:</li>
		///				<ul>
		///					<li>The band's JoinColumn's DataKeyField which should be the same as the band's parent's TargetKeyField.</li>
		///					<li>The band's JoinColumn's TargetKeyField should be the same as the band's parent's DataKeyField.</li>
		///				</ul>
		///	</ol>
		/// <para class="note">
		/// <span class="subheading">IMPORTANT:</span> When binding by code (not through the designer). It is recommended to set this property to <b>True</b> when 
		///		<p>You need to have only one band object for a self reference tree. The default behavior on the grid is to create a clone of a self-reference band when nesting to it.</p>
		///	<p>When you are binding by code and setting the self reference member using the key.</p>
		///	<p>You do not need to set this property when you are binding to a schema. The <see cref="Infragistics.Web.UI.ClientControls.WebHierarchicalDataGrid.SetSchema(string)"/>
		///     with the schema argument being more than one table name and has a DataRelation and Keys setup appropriately. The grid will set
		///	 self reference member when binding to a schema if none is already set.</p>
		/// </para>
		/// </remarks>
		[LocalizedDescription("LD_WHDG_P_IsSelfReference")]
		[LocalizedCategory("LC_Data")]
		[DefaultValue(false)]
		public virtual bool IsSelfReference
		{
			get { return this._isSelfReference; }
			set { this._isSelfReference = value; }
		}

		#endregion IsSelfReference

		#region AutoGenerateColumns

		/// <summary>         
		/// Gets or sets a value indicating whether columns are automatically generated for band fields.
		/// </summary>
		[NotifyParentProperty(true)]
		[DefaultValue(true)]
		[LocalizedCategory("LC_Data")]
		[LocalizedDescription("LD_WDG_P_AutoGenerateColumns")]
        public virtual bool AutoGenerateColumns
		{		
		    get { return GetValue<bool>(AUTOGENERATECOLUMNS_KEY, true);}
            set { SetValue(AUTOGENERATECOLUMNS_KEY, value); }
		}

		#endregion AutoGenerateColumns

		#region OwnerCollection
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BandCollection OwnerCollection
		{
			get { return this._ownerCollection; }	
		}

		#endregion OwnerCollection

		#region Bands

		/// <summary>
		/// Gets the collection of child bands.
		/// </summary>
		///<remarks>
		/// <para class="body">
		/// A band is defined by the collection of column objects. These define the fields to render and other configuration where you
		///	can set the min, max widths, if a column is hidden or not, etc. When you specify columns the GridBand object is 
		///	created for you because you specify the fields and description of the band. However, it is possible to have bands only. 
		///	This means that you don't specify columns but specify a data member. This is useful if you want child bands that use the columns
		///	of a band above it. When both the columns are specified you need to do the creation and association of GridBand objects 
		///	yourself.
		///	To specify child bands you need to specify a JoinColumn object for this band and specify the child bands. The JoinColumn defines
		///	the relationship between this bands rows and the child band's rows by a key.</para>
		/// <para class="body">
		/// For example: 
		/// if the joincolumn's <see cref="Infragistics.Web.UI.GridControls.GridField.DataFieldKey"/> is the same as this band's <see cref="DataKeyFields"/> 
		/// and the JoinColumn's <see cref="Infragistics.Web.UI.GridControls.GridField.TargetKeyField"/> is the same as the child 
		/// band's <see cref="DataKeyFields"/> then you have a master/detail relationship between two rows that this band and the child band rows 
		/// display. 
		/// </para>
		/// </remarks>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[Browsable(false)]
		public BandCollection Bands
		{
			get
			{
				if (this._bands == null)
				{
					this._bands = new BandCollection();
                    // The owner may still be null at this point. The OwnerInternal setter later
                    // fills in ControlMain once an owner is attached.
                    this._bands.InitializeReferences(this.Owner, this);
                    
                    // Child objects created after tracking has started must begin tracking
                    // straight away. Otherwise, changes made before the next TrackViewState would
                    // be missing from SaveViewState.
                    if (this.IsTrackingViewState)
						((IStateManager)this._bands).TrackViewState();
					
				}

				return this._bands;
			}
		}

		/// <summary>
		/// Returns a boolean value indicating if the Bands collection has any child bands.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HasBands
		{
			// This reports whether the collection has been created, not whether it contains bands.
			// It can be true even when the count is 0.
			get {return (this._bands != null);}                
		}

		#endregion Bands

		#region ExpandButton
		/// <summary>
		/// Specifies the behavior buttons used for 'Expand' operation.
		/// </summary>
		/// <remarks>
		///		<p class="body">Property can be set to 'default' or 'file path' string for <see cref="GridBehaviorsImageButton.ImageUrl"/>, <see cref="GridBehaviorsImageButton.HoverImageUrl"/>, <see cref="GridBehaviorsImageButton.PressedImageUrl"/>.
		///		No text can be specified for <see cref="GridBehaviorsImageButton.AltText"/> so it doesn't apply here.
		///		All string values specified for the above properties will be under the folder the resource CSS- it won't be checked for it's existence here and defaults will be supplied in case the path is incorrect.
		///		</p>
		/// </remarks>
		[LocalizedDescription("LD_WHDG_P_ExpandButton")]
		[NotifyParentProperty(true)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedCategory("LC_Appearance")]
		public GridBehaviorsImageButton ExpandButton
		{
			get
			{
				if (this._expandButton == null)
					InitializeExpandButton();
				return this._expandButton;
			}
		}

		private void InitializeExpandButton()
		{
			// With no owner, the button gets a RunBot built from a null owner and does not inherit
			// images. ReInitializeBehaviorButtons rebuilds it once an owner is attached.
			if (this.Owner == null)
			{
				this._expandButton = new GridBehaviorsImageButton(new RunBot(this.Owner), "",
					SR.GetString("LD_WHDG_ExpandBtnToolTip"));
			}
			else
			{
				GridBehaviorsImageButton btn = new GridBehaviorsImageButton(this.Owner.RunBot, "",
					SR.GetString("LD_WHDG_ExpandBtnToolTip"));
				// When the button is rebuilt, its AltText and its normal, hover and pressed image
				// URLs are kept. Otherwise, for a new button, they are copied from the grid's own
				// expand button if the grid has one.
				if (this._expandButton != null)
				{

					btn.AltText = this._expandButton.AltText;
					btn.ImageUrl = this._expandButton.ImageUrl;
					btn.HoverImageUrl = this._expandButton.HoverImageUrl;
					btn.PressedImageUrl = this._expandButton.PressedImageUrl;
				}
				else if (this.Owner.HasExpandButton)
				{

					btn.AltText = this.Owner.ExpandButton.AltText;
					btn.ImageUrl = this.Owner.ExpandButton.ImageUrl;
					btn.HoverImageUrl = this.Owner.ExpandButton.HoverImageUrl;
					btn.PressedImageUrl = this.Owner.ExpandButton.PressedImageUrl;
				}
				this._expandButton = btn;
			}

			// The named files are the fallback images used when no URLs are set.
			if(this._expandButton != null)  //this._expandButton will never be null
				this._expandButton.SetupDefaultImages("ighg_Expand.gif", "ighg_ExpandHover.gif", "ighg_ExpandPressed.gif");
		}
		#endregion

		#region CollapseButton

		/// <summary>
		/// Specifies the behavior buttons used for 'Collapse' operation.
		/// </summary>
		/// <remarks>
		///		<p class="body">Property can be set to 'default' or 'file path' string for <see cref="GridBehaviorsImageButton.ImageUrl"/>, <see cref="GridBehaviorsImageButton.HoverImageUrl"/>, <see cref="GridBehaviorsImageButton.PressedImageUrl"/>.
		///		No text can be specified for <see cref="GridBehaviorsImageButton.AltText"/> so it doesn't apply here.
		///		All string values specified for the above properties will be under the folder the resource CSS- it won't be checked for it's existence here and defaults will be supplied in case the path is incorrect.
		///		</p>
		/// </remarks>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[NotifyParentProperty(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WHDG_P_CollapseButton")]
		public GridBehaviorsImageButton CollapseButton
		{
			get
			{
				if (this._collapseButton == null)
					InitializeCollapseButton();
				return this._collapseButton;
			}
		}

		private void InitializeCollapseButton()
		{
			// The collapse button follows the same rules as the expand button: no owner means a
			// detached RunBot, and a rebuild keeps its own settings or copies the grid's.
			if (this.Owner == null)
			{
				this._collapseButton = new GridBehaviorsImageButton(new RunBot(this.Owner), "",
					SR.GetString("LD_WHDG_CollapseBtnToolTip"));
			}
			else
			{
				GridBehaviorsImageButton btn = new GridBehaviorsImageButton(this.Owner.RunBot, "",
					SR.GetString("LD_WHDG_CollapseBtnToolTip"));
				if (this._collapseButton != null)
				{
				
					btn.AltText = this._collapseButton.AltText;
					btn.ImageUrl = this._collapseButton.ImageUrl;
					btn.HoverImageUrl = this._collapseButton.HoverImageUrl;
					btn.PressedImageUrl = this._collapseButton.PressedImageUrl;
				}
				else if (this.Owner.HasCollapseButton)
				{
					btn.AltText = this.Owner.CollapseButton.AltText;
					btn.ImageUrl = this.Owner.CollapseButton.ImageUrl;
					btn.HoverImageUrl = this.Owner.CollapseButton.HoverImageUrl;
					btn.PressedImageUrl = this.Owner.CollapseButton.PressedImageUrl;
				}
				this._collapseButton = btn;
			}

			// At this point _collapseButton is always set, so the getter here does not start
			// another initialization.
			if(this.CollapseButton != null)
				this.CollapseButton.SetupDefaultImages("ighg_Collapse.gif", "ighg_CollapseHover.gif", "ighg_CollapsePressed.gif");
		}
		#endregion CollapseButton

		#region GroupingSettings

		/// <summary>
		///	Gets the grouping settings for the band.
		/// </summary>
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public GroupingSettings GroupingSettings
		{
			get
			{
				if (this._groupingSettings == null)
				{
					this._groupingSettings = new GroupingSettings(this);

					if (this.IsTrackingViewState)
						((IStateManager)this._groupingSettings).TrackViewState();
				}

				return this._groupingSettings;
			}
		}

		#endregion GroupingSettings

		#region AltItemCssClass

		/// <summary>
		///  Sets the stylesheet class for odd rows.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[DefaultValue("")]
		[LocalizedDescription("LD_WDG_P_AltItemCssClass")]
		public string AltItemCssClass
		{
			get
			{
				// While this band has no stored value, the grid-level value is returned. Only with
				// no owner does the default apply.
				if (!HasValue(ALT_ITEM_CSS_KEY) && Owner != null)
					return Owner.AltItemCssClass;
				return GetValue<string>(ALT_ITEM_CSS_KEY, string.Empty);
			}
			set { this.SetValue(ALT_ITEM_CSS_KEY, value); }
		}

		#endregion AltItemCssClass

		#region FooterCaptionCssClass

		/// <summary>
		///  Sets the stylesheet class for the footer.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[DefaultValue("")]
		[LocalizedDescription("LD_WDG_P_FooterCssClass")]
		public string FooterCaptionCssClass
		{
			get
			{
				if (!HasValue(FOOTER_CAPTION_CSS_KEY) && Owner != null)
					return Owner.FooterCaptionCssClass;
				
				return GetValue<string>(FOOTER_CAPTION_CSS_KEY, string.Empty);
			}
			set { this.SetValue(FOOTER_CAPTION_CSS_KEY, value); }
		}

		#endregion FooterCaptionCssClass

		#region HeaderCaptionCssClass

		/// <summary>
		///  Sets the stylesheet class for all header cells.
		/// </summary>
		[DefaultValue("")]
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WDG_P_HeaderCssClass")]
		public string HeaderCaptionCssClass
		{
			get
			{
				if (!HasValue(HEADER_CAPTION_CSS_KEY) && Owner != null)
					return Owner.HeaderCaptionCssClass;
				return GetValue<string>(HEADER_CAPTION_CSS_KEY, string.Empty);
			}
			set { this.SetValue(HEADER_CAPTION_CSS_KEY, value); }
		}

		#endregion HeaderCaptionCssClass

		#region ItemCssClass

		/// <summary>
		///  The stylesheet class name. This will be applied to all even rows. 
		/// </summary>
		[DefaultValue("")]
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WDG_P_ItemCssClass")]
		public string ItemCssClass
		{
			get
			{
				if (!HasValue(ITEM_CSS_KEY) && Owner != null)
					return Owner.ItemCssClass;
				return GetValue<string>(ITEM_CSS_KEY, string.Empty);
			}
			set { this.SetValue(ITEM_CSS_KEY, value); }
		}

		#endregion

		#region ExpandableAreaCssClass

		/// <summary>
		///  The style class to apply for the area under the IncomingJoinColumn column.
		/// </summary>
		[LocalizedDescription("LD_WHDG_P_ExpandableAreaCssClass")]
		[DefaultValue("")]
		[LocalizedCategory("LC_Appearance")]
		public string ExpandableAreaCssClass
		{
			get
			{
				if (!HasValue(EXPANDABLE_AREA_CSS_KEY) && Owner != null)
					return Owner.ExpandableAreaCssClass;
				
				return GetValue<string>(EXPANDABLE_AREA_CSS_KEY, string.Empty);
			}
			set { this.SetValue(EXPANDABLE_AREA_CSS_KEY, value); }
		}

		#endregion ExpandableAreaCssClass

		#region ExpansionColumnCss

		/// <summary>
		///  Specifies the CSS class used for all expansion columns in this band.
		/// </summary>
		/// <remarks>
		/// Specifying a value on this property will cause all expansion columns in the band to use this style. The 
		/// style specified in the <see cref="Infragistics.Web.UI.GridControls.GridField.ExclusiveExpansionColumnCss"/> will 
		/// then be ignored.
		/// </remarks>
		[DefaultValue("")]
		[LocalizedDescription("LD_WHDG_P_ExpansionColumnCss")]
		[LocalizedCategory("LC_Appearance")]
		public string ExpansionColumnCss
		{
			get
			{
				if (!HasValue(EXPANSION_COLUMN_CSS_KEY) && Owner != null)
					return Owner.ExpansionColumnCss;
				
				return GetValue<string>(EXPANSION_COLUMN_CSS_KEY, string.Empty);
			}
			set { this.SetValue(EXPANSION_COLUMN_CSS_KEY, value); }
		}

		#endregion ExpansionColumnCss

		#region CellSpacing

		/// <summary>
		///  Sets the cell spacing value(attribute) for the Header, Footer, ExpansionArea,and inner table.
		/// </summary>
		[LocalizedDescription("LD_WDG_P_CellSpacing")]
		[DefaultValue(0)]
		[LocalizedCategory("LC_Appearance")]
		public int CellSpacing
		{
			get
			{
				// When no value is set, this returns the grid's spacing. Without an owner it
				// returns 0.
				if (!HasValue(CELL_SPACING_KEY) && Owner != null)
					return Owner.CellSpacing;
				
				return GetValue<int>(CELL_SPACING_KEY, 0);
			}
			set 
			{
				this.SetValue(CELL_SPACING_KEY, value);
			}
		}

		#endregion CellSpacing

		#region ShowFooter
		/// <summary>
		///  Shows the footer row.
		/// </summary>
		[DefaultValue(false)]
		[LocalizedCategory("LC_Layout")]
		[LocalizedDescription("LD_Band_P_ShowFooter")]
		[NotifyParentProperty(true)]
		public bool ShowFooter
		{
			get 
			{
				if (!HasValue(SHOW_FOOTER_KEY) && Owner != null)
					return Owner.ShowFooter;
				
				return GetValue<bool>(SHOW_FOOTER_KEY, false);
			}
			set 
			{
				// Listeners on the grid are told about the change after the new value is stored. A
				// band with no owner just stores it.
				this.SetValue(SHOW_FOOTER_KEY, value);

				if (this.Owner != null)
				{ 
					this.Owner.BehaviorEvents.OnShowFooterChanged(this);               
				}
			}
		}

		#endregion ShowFooter

		#region ShowHeader

		/// <summary>
		///  Show the header row.
		/// </summary>
		[DefaultValue(true)]
		[LocalizedCategory("LC_Layout")]
		[LocalizedDescription("LD_Band_P_ShowHeader")]
		[NotifyParentProperty(true)]
		public bool ShowHeader
		{
			get 
			{
				if (!HasValue(SHOW_HEADER_KEY) && Owner != null)
					return Owner.ShowHeader;
				
				return GetValue<bool>(SHOW_HEADER_KEY, true);
			}
			set 
			{
				this.SetValue(SHOW_HEADER_KEY, value);

				if (this.Owner != null)
				{ 
					this.Owner.BehaviorEvents.OnShowHeaderChanged(this);               
				}
			}
		}

		#endregion ShowHeader

		#region Height

		/// <summary>
		/// Gets or sets the Height of the <see cref="Band"/> object.
		/// </summary>
		[LocalizedDescription("LD_Band_P_Height")]
		[DefaultValue(typeof(Unit), "")]
		[LocalizedCategory("LC_Appearance")]
		public Unit Height
		{
			get {return GetValue<Unit>(HEIGHT_KEY, Unit.Empty);}
			set { this.SetValue(HEIGHT_KEY, value); }
		}

		#endregion Height

		#region Width

		/// <summary>
		///  Gets or sets the Width of the grid.
		/// </summary>
		[DefaultValue(typeof(Unit), "")]
		[LocalizedDescription("LD_Band_P_Width")]
		[LocalizedCategory("LC_Appearance")]
		public Unit Width
		{
			get {return GetValue<Unit>(WIDTH_KEY, Unit.Empty);}
			set { this.SetValue(WIDTH_KEY, value); }
		}

		#endregion Width

		#region DefaultColumnWidth

		/// <summary>
		/// Specifies the default width of a <see cref="GridField"/> in the current band.
		/// </summary>
		/// <remarks>
		/// <p class="body">This column width information is exposed through the <see cref="GridRecord.Items"/> collection.
		/// This value overrides the grid's <see cref="Infragistics.Web.UI.ClientControls.WebHierarchicalDataGrid.DefaultColumnWidth"/> setting. 
		/// You can determine the effective 'Default' Column Width for a cell using the <see cref="GridField.GetEffectiveColumnWidth"/> method. If no default column width has been
		/// specified for the <b>Grid</b>, any default column widths speccified in a band overrides the previously set band's default column width.
		/// </p>
		/// <p class="body">When setting a default column width for a band, the presidence of a column width setting is:
		/// 	<ol type=\"1\">
		///			<li>Column</li>
		///			<li>Band</li>
		///			<li>Grid</li>
		///		</ol>
		/// </p>
		/// </remarks>
		/// <seealso cref="Infragistics.Web.UI.ClientControls.WebHierarchicalDataGrid.DefaultColumnWidth"/>
		[LocalizedDescription("LD_WDG_P_DefaultColumnWidth")]
		[NotifyParentProperty(true)]
		[DefaultValue(typeof(Unit), "")]
		public Unit DefaultColumnWidth
		{
			get {return GetValue<Unit>(DEFAULT_COLUMN_WIDTH_KEY, Unit.Empty);}
			set 
			{ 
				// Negative widths are rejected. Zero and Unit.Empty are accepted.
				if(value.Value<0)
                    throw new Exception(SR.GetString("WDG_DefaultColumnWidth_Exception"));

                SetValue(DEFAULT_COLUMN_WIDTH_KEY, value); 
			}
		}

		#endregion DefaultColumnWidth

		#region HasColumns

		/// <summary>
		///  Returns a boolean value that indicates if a band contains any Column objects in the Columns collection.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool HasColumns
		{
			get
			{
				// This reports whether the collection exists, not whether it has any items.
				return (this._columnsCollection != null);
			}
		}

		#endregion HasColumns

		#region ShouldSerializeColumns

		/// <summary>
		/// Gets if the columns property should be serialized 
		/// </summary>
		/// <returns>true as CodeDOM serialization will only serialize properties for which there is Get or Set method defined. </returns>
		protected bool ShouldSerializeColumns()
		{
			return true;
		}

		#endregion ShouldSerializeColumns

		#region Columns

		/// <summary>
		/// Gets or sets a GridFieldCollection object representing the collection of fields in this band.
		/// </summary>
		[LocalizedCategory("LC_Layout")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[MergableProperty(false)]
		[LocalizedDescription("LD_WDG_P_Columns")]
		[System.ComponentModel.Editor(
		  "Infragistics.Web.UI.Design.BandColumnsTypeEditor" + AssemblyRef.DESIGN,
		  typeof(System.Drawing.Design.UITypeEditor))]
		public GridFieldCollection Columns
		{
			get
			{
				if (this._columnsCollection == null)
				{
					this._columnsCollection = new GridFieldCollection();
					this._columnsCollection.Band = this;

					if (this.IsTrackingViewState)
						((IStateManager)this._columnsCollection).TrackViewState();
				}

				return this._columnsCollection;
			}
		}

		#endregion Columns

		#region Behaviors

		/// <summary>
		///  Use this collection to add custom behaviors. The standard behaviors will be overridden by any custom behavior with the same name.
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DefaultValue(null)]
		[LocalizedCategory("LC_Behavior")]
		[System.ComponentModel.Editor(
		"Infragistics.Web.UI.Design.BandBehaviorsTypeEditor" + AssemblyRef.DESIGN,
		typeof(System.Drawing.Design.UITypeEditor))]
		[MergableProperty(false)]
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_P_Behaviors")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter("Infragistics.Web.UI.Design.ExpandableCollectionConverter" + AssemblyRef.DESIGN)]
		public Behaviors Behaviors
		{
			get
			{
				if (this._behaviors == null)
				{
					this._behaviors = new BandBehaviors();
					this._behaviors.Owner = this;

					if (this.IsTrackingViewState)
						((IStateManager)this._behaviors).TrackViewState();
				}

				return this._behaviors;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool BandHasBehaviors
		{
			get
			{
				return (this._behaviors != null);
			}
		}	

		#endregion Behaviors

		#region AutoPostBackFlags
		
		/// <summary>
		/// Gets whether the flags in the AutoPostBackFlags property has any flags true
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeAutoPostBackFlags()
		{
			// The flags are serialized only when they exist and at least one flag is set.
			return this._autoPostBackFlags != null && !this._autoPostBackFlags.IsEmpty;
		}
		
		/// <summary>
		///  The flags defining when a column resizing is done If the flag is set
		///  to true, the grid resizes the column and notifies the server using PostBack.
		///  If the flag is false, the grid resizes the column on the client and does not
		///  need to post back.
		/// </summary>
		[LocalizedDescription("LD_P_ColumnResizingAutoPostBackFlags")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[NotifyParentProperty(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public DataGridAutoPostBackFlags AutoPostBackFlags
		{
			get
			{
				if (this._autoPostBackFlags == null)
					this._autoPostBackFlags = new DataGridAutoPostBackFlags(this.IsTrackingViewState);
				return this._autoPostBackFlags;
			}
		}

		#endregion AutoPostBackFlags

		#endregion Public member variables

		#region Private member variables
		
		internal EventHandlerList BehaviorEvents 
		{
			get
			{
				if (this._events == null)
					this._events = new EventHandlerList();

				return this._events;
			}
		}

		#endregion Private member variables

		#region Properties

		#region IBand Properties
		System.Collections.IList IBand.OwnerCollection
		{
			get { return this._ownerCollection; }
		}

		string IBand.BandIndexAddress
		{
			// The address is built recursively through the owner collection's owner. It throws
			// when the band is not in a collection, and when it is removed from one the index
			// becomes -1.
			get { return ((IBand)this.OwnerCollection.Owner).BandIndexAddress + "_" + this.Index; }
		}
        
		private bool? _enableEmptyRowIslands = null;

		internal bool? EnableEmptyRowIslandsInternal 
        {
            get { return this._enableEmptyRowIslands; }
        }

		bool IBand.EnableEmptyRowIslands
		{
			get
			{
                if (this.AutoGenerateColumns && this.Columns.Count == 0) return false;

				// When no value is set, the grid is asked to resolve it. Resolving is expected to
				// assign the value back through the setter. This uses Owner, so the grid is
				// resolved from the owner collection when it has not been cached yet.
				if (!_enableEmptyRowIslands.HasValue)
				{
					this.Owner.ResolveEnableEmptyRowIslands(this);
				}
				// An unresolved value counts as false.
				return this._enableEmptyRowIslands.GetValueOrDefault() && this._enableEmptyRowIslands == true;
			}
			set
			{
				this._enableEmptyRowIslands = value;
			}
		}

		bool IBand.HasEmptyRowIslandBands
		{
			get
			{
				// Reading Bands creates an empty child collection if none exists, which also makes
				// HasBands return true afterwards.
				foreach(IBand band in this.Bands)
				{
					if (band.EnableEmptyRowIslands)
						return true;
				}
				return false;
			}
		}

		void IBand.OnLoad()
		{
			this.OnLoad();
		}


		void IBand.OnUnLoad()
		{
			this.OnUnload();
		}

		#endregion IBand Properties


		#region ICollectionObject Properties

		/// <summary>
		/// The object type, should be the .NET type name.
		/// </summary>
		/// <remarks>
		/// <para class="body">
		/// This property is used in combination with the <see cref="Infragistics.Web.UI.Framework.ObjectCollection.ConnectionPID"/> to filter 
		/// the items to be serialized into the collection based on their <see cref="PID"/>.
		/// </para>
		/// </remarks>
		public string GetObjectType()
		{
			return GetType().Name;
		}

		#endregion ICollectionObject Properties

		#region ICollectionObject Methods
		void ICollectionObject.OnRemovedFromCollection(ObjectCollection owner)
		{
			// Only the collection link is cleared. _owner keeps the grid it had, so Owner still
			// returns it after removal.
			this._ownerCollection = null;
		}

		void ICollectionObject.OnAddedToCollection(ObjectCollection owner)
		{
			// OwnerInternal is set only after the collection reference is stored. It assumes owner
			// is a BandCollection; any other collection type leaves _ownerCollection null and
			// causes a NullReferenceException on the next line.
			this._ownerCollection = owner as BandCollection;
			this.OwnerInternal = _ownerCollection.ControlMain as WebHierarchicalDataGrid;
		}


		/// <summary>
		/// Every stored key is marked dirty, so the whole state is saved again on the next
		/// postback, for example after the band is re-added to a collection.
		/// </summary>
		void ICollectionObject.SetDirty()
		{
			System.Collections.ICollection keys = this.ViewState.Keys;

			foreach (string s in keys)
				this.ViewState.SetItemDirty(s, true);
		}
		#endregion ICollectionObject Methods

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int Index
		{
			get
			{
				// -1 means the band is not in any collection.
				if (this.OwnerCollection == null)
					return -1;

				return this.OwnerCollection.IndexOf(this);
			}
		}
		#endregion Properties

		#region Methods

		#region ViewState
		
		/// <summary>
		/// Saves the changes of the grid's view state to an <see cref="System.Object" /> object.
		/// </summary>
		/// <returns></returns>
		protected override object SaveViewState()
		{
			// The slot order is fixed: base, Columns, ExpandButton, CollapseButton, Bands,
			// Behaviors, GroupingSettings, AutoPostBackFlags. LoadViewState reads by these
			// positions, so any new entry must be appended at the end, never inserted. Each slot
			// holds null when its object was never created, so a band with no children saves no
			// child state.
			return new ArrayList()
		   {
			   base.SaveViewState(),
			   this._columnsCollection != null ? ((IStateManager)this.Columns).SaveViewState() : null,
			   this._expandButton != null ? ((IStateManager)this.ExpandButton).SaveViewState() : null,
			   this._collapseButton != null ? ((IStateManager)this.CollapseButton).SaveViewState() : null,
			   this._bands !=null ? ((IStateManager)this.Bands).SaveViewState() : null,
			   this._behaviors != null ? ((IStateManager)this.Behaviors).SaveViewState() : null,
			   this._groupingSettings != null ? ((IStateManager)this.GroupingSettings).SaveViewState() : null,
			   this._autoPostBackFlags != null ? ((IStateManager)this.AutoPostBackFlags).SaveViewState() : null
		   };
		}
		
		/// <summary>
		///  Restores the band's view state (that was previously saved with 
		///  SaveViewState) to the <see cref="Band"/> object.
		/// </summary>
		/// <param name="savedState"></param>
		protected override void LoadViewState(object savedState)
		{
			// The cast and the indexed reads assume the list built by SaveViewState. A null or
			// differently shaped state throws here.
			ArrayList viewStateContent = (ArrayList)savedState;

			base.LoadViewState(viewStateContent[0]);

			// Each getter used below creates its object on first access. A null slot is skipped so
			// that restoring state does not create empty collections or buttons.
			if (viewStateContent[1] != null)
				((IStateManager)this.Columns).LoadViewState(viewStateContent[1]);

			if (viewStateContent[2] != null)
				((IStateManager)this.ExpandButton).LoadViewState(viewStateContent[2]);

			if (viewStateContent[3] != null)
				((IStateManager)this.CollapseButton).LoadViewState(viewStateContent[3]);
			

			if (viewStateContent[4] != null)
				((IStateManager)this.Bands).LoadViewState(viewStateContent[4]);

			if (viewStateContent[5] != null)
				((IStateManager)this.Behaviors).LoadViewState(viewStateContent[5]);
		   
			if (viewStateContent[6] != null)
				((IStateManager)this.GroupingSettings).LoadViewState(viewStateContent[6]);

			// This is the only slot read behind a Count check, so a saved list with seven entries
			// still loads. Any entry appended later should be guarded the same way.
			if (viewStateContent.Count > 7 && viewStateContent[7] != null)
				((IStateManager)this.AutoPostBackFlags).LoadViewState(viewStateContent[7]);
			
		}

		/// <summary>
		///  Sets the objects current state to track changes.
		/// </summary>
		protected override void TrackViewState()
		{
			base.TrackViewState();

			// The child objects that already exist are brought into tracking together with the
			// band. Children created later start tracking in their own getters.
			if (((IStateManager)this).IsTrackingViewState)
			{
				if (this._columnsCollection != null)
					((IStateManager)this._columnsCollection).TrackViewState();

				if (this._expandButton != null)
					((IStateManager)this._expandButton).TrackViewState();

				if (this._collapseButton != null)
					((IStateManager)this._collapseButton).TrackViewState();

				if (this._bands != null)
					((IStateManager)this._bands).TrackViewState();

				if (this._behaviors != null)
					((IStateManager)this._behaviors).TrackViewState();

				if (this._groupingSettings != null)
					((IStateManager)this._groupingSettings).TrackViewState();
			}
		}
		
		#endregion ViewState

		private GridBehaviorEvents.RegisterScriptsHandler _registerScripts;

		internal protected virtual void OnLoad()
		{
			// The handler is attached once, and only after the grid has an initial data-bind depth
			// of 0 or more. The stored delegate guards against attaching it twice.
			if (this.Owner != null && this.Owner.InitialDataBindDepth >= 0 && this._registerScripts == null)
			{
				this._registerScripts = new GridBehaviorEvents.RegisterScriptsHandler(BehaviorEvents_RegisterScripts);
				this.Owner.GridView.BehaviorEvents.RegisterScripts += this._registerScripts;
			}
		}

		void BehaviorEvents_RegisterScripts(object sender, RegisterScriptsEventArgs e)
		{
			//Register each behavior's scripts.
			foreach(IGridBehavior b in this.Behaviors)
			{
				b.RegisterScripts(e.ScriptReferences);
			}
		}

		internal protected virtual void OnUnload()
		{
            // The same delegate instance stored in OnLoad is removed, and the field is cleared so
            // that a later OnLoad can attach it again.
            if (this._registerScripts != null)
            {
                this.Owner.GridView.BehaviorEvents.RegisterScripts -= this._registerScripts;
                this._registerScripts = null;
            }

			// Reading Behaviors here creates an empty collection if none exists.
			this.Behaviors.UnloadBehaviors();
		}

		#region Client-side Saving/Loading

		/// <summary>
		/// Saves all the necessary properties on the javascript object
		/// </summary>
		protected override void SaveClientProperties()
		{
			// These are written as client-only properties because, as the existing notes say, the
			// browser-side object has no DataMember or Key for schema columns.
			base.WriteClientOnlyProperty("dataMem", this.DataMember); //on client, we don't have DataMember for schema columns.
			base.WriteClientOnlyProperty("key", this.Key); //on client, we don't have the Key for schema columns.
			// Under the IBand interface this is the parent's address followed by "_" and this
			// band's position in its collection.
			base.WriteClientOnlyProperty("idxAdr", ((IBand)this).BandIndexAddress);

			// Column keys are joined with "~|~". For keys "Id" and "Name" the result is
			// "Id~|~Name", and an empty collection gives "". A key that itself contains "~|~"
			// cannot be told apart on the browser side.
			string cols = "";
			foreach (GridField field in this.Columns)
			{
				if (cols.Length > 0)
					cols += "~|~";
				cols += field.Key;
			}
			
			base.WriteClientOnlyProperty("cols", cols);
			
			base.SaveClientProperties();
		}

		/// <summary>
		/// Save the client objects(i.e. mostly the collection objects) to the serializer
		/// </summary>
		/// <param name="propertyObjectList"></param>
		protected override void SaveClientObjects(ArrayList propertyObjectList)
		{
			base.SaveClientObjects(propertyObjectList);

			// LoadClientObjects reads GroupingSettings right after the base objects and then the
			// child bands in collection order, so this order must not change.
			propertyObjectList.Add(this.GroupingSettings);

			foreach (Band band in this.Bands)
				propertyObjectList.Add(band);
		}

		/// <summary>
		/// The loading of client objects which are serialized by the server. 
		/// Had to override the LoadClientObjects since client properties are processed 
		/// after client objects are loaded. (Checkout HierarchicalDataCellset as to why)
		/// </summary>
		/// <param name="objects">array of clientobjects on the client.</param>
		/// <returns>count of the number of clientobjects processed here. </returns>
		protected override int LoadClientObjects(object[] objects)
		{
			// The order must mirror SaveClientObjects: the base objects first, then
			// GroupingSettings, then one entry per child band. The returned count tells the caller
			// where this band's objects end.
			int i = base.LoadClientObjects(objects);

			((IClientState)this.GroupingSettings).LoadClientState(objects[i] as object[]);

			i++;

			// This assumes objects holds at least i + Bands.Count entries. A child band added on
			// the server after the client state was written would read past the end of the array.
			for (int x = 0; x < this.Bands.Count; x++)
			{
				((IClientState)this.Bands[x]).LoadClientState(objects[i + x] as object[]);
			}
			return i + this.Bands.Count;
		}

		#endregion Client-side Saving/Loading

		#endregion Methods
	}
}
