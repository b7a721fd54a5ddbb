/*
 * Server control that shows hierarchical data as a root grid plus nested bands. Each band
 * describes one level of the data with its own columns, behaviors and child bands, and the control
 * itself acts as the root band. It owns a lazily created root ContainerGrid, and most events,
 * styles, templates and rows are forwarded to that grid. DataBind validates the depth settings,
 * raises InitializeBand across the band tree, generates bands from a data set or schema provider,
 * sends OnLoad to the bands, validates key fields, and only then binds the root grid. Settings
 * live in bot-keyed values and in a six-slot view state list whose order SaveViewState and
 * LoadViewState share. Column move and resize callbacks reach ProcessCallBack, which finds the
 * band from an underscore-separated index address and raises the server events.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using System.Drawing.Design;
using System.Web;
using System.IO;
using System.Text;

using System.Collections.Generic;

using Infragistics.Web.UI.Framework;
using Infragistics.Web.UI.Framework.Data;

using Infragistics.Web.UI.GridControls;

namespace Infragistics.Web.UI.GridControls
{
    /// <summary>
    /// Hierarchical DataGrid Control
    /// </summary>   
    [LicenseProvider(typeof(Infragistics.Web.UI.Framework.UltraLicenseProvider))]
    [ToolboxData("<{0}:WebHierarchicalDataGrid runat=server Width=\"400px\" Height=\"350px\" />")]
    [Designer("Infragistics.Web.UI.Design.WebHierarchicalDataGridDesigner,Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb")]
    [UltraLicense("WebHierarchicalDataGrid")]
    public class WebHierarchicalDataGrid : HierarchicalDataBoundControlMain,
                                           IBand,
                                           System.Web.UI.IPostBackDataHandler,
                                           ITemplateCollection
    {
        #region Events

        /// <summary>
        /// Event raised when an active cell is changed.
        /// </summary>
        /// <value>The ActiveCellChanged event of the <see cref="Activation" />.</value>
		[LocalizedDescription("LD_E_ActiveCellChanged")]
        [DisplayName("Activation.ActiveCellChanged")]
		[GridBehaviorAttribute(typeof(Activation))]
        [LocalizedCategory("LC_Behavior")]
        public event ActiveCellChangedEventHandler ActiveCellChanged
        {
            // Each grid behavior event is stored in the root grid's event list, not in this
            // control's own list. Reading GridView here therefore creates the root grid and adds
            // it to Controls if nothing has created it yet.
            add 
            {
                this.GridView.GridEvents.AddHandler(WebDataGrid.EventActiveCellChangedID, value);
            }
            remove 
            {
                this.GridView.GridEvents.RemoveHandler(WebDataGrid.EventActiveCellChangedID, value);
            }
        }

        /// <summary>
        /// Event raised when an active grouped row is changed.
        /// </summary>
        /// <value>The ActiveGroupedRowChanged event of the <see cref="Activation" />.</value>
        [DisplayName("Activation.ActiveGroupedRowChanged")]
        [LocalizedCategory("LC_Behavior")]
        [LocalizedDescription("LD_E_ActiveGroupedRowChanged")]
        [GridBehaviorAttribute(typeof(Activation))]
        public event ActiveGroupedRowChangedEventHandler ActiveGroupedRowChanged
        {
            // Unlike the neighbouring events, this key comes from ContainerGrid rather than
            // WebDataGrid. The handler still goes into the root grid's list.
            add 
            {
                this.GridView.GridEvents.AddHandler(ContainerGrid.EventActiveGroupedRowChangedID, value);
            }
            remove 
            {
                this.GridView.GridEvents.RemoveHandler(ContainerGrid.EventActiveGroupedRowChangedID, value);
            }
        }

        /// <summary>
        /// Event raised after a column has been moved to a different position.
        /// </summary>
        /// <value>The ColumnMoved event of the <see cref="ColumnMoving" />.</value>
		[LocalizedDescription("LD_WDG_E_ColumnMoved")]
        [DisplayName("ColumnMoving.ColumnMoved")]
		[LocalizedCategory("LC_Behavior")]
        [GridBehaviorAttribute(typeof(ColumnMoving))]
        public event ColumnMovedEventHandler ColumnMoved
        {            
            // The handler is kept in two lists: the root grid's, and this control's own Events
            // under EventColumnMovedID. OnColumnMoved reads the second list after ProcessCallBack
            // applies a moveCol request. Removal mirrors both calls, so the handler is detached
            // from both lists.
            add 
            {                
                this.GridView.GridEvents.AddHandler(WebDataGrid.EventColumnMovedID, value);
                Events.AddHandler(EventColumnMovedID, value);
            }
            remove 
            {                
                this.GridView.GridEvents.RemoveHandler(WebDataGrid.EventColumnMovedID, value);
                Events.RemoveHandler(EventColumnMovedID, value);
            }
        }

        /// <summary>
        /// Event raised after a column has been resized.
        /// </summary>
        /// <value>The ColumnResized event of the <see cref="ColumnResizing" />.</value>
        [GridBehaviorAttribute(typeof(ColumnResizing))]
        [LocalizedCategory("LC_Behavior")]
        [LocalizedDescription("LD_WDG_E_ColumnResized")]
        [DisplayName("ColumnResizing.ColumnResized")]
        public event ColumnResizedEventHandler ColumnResized
        {            
            // Same dual registration as ColumnMoved. The copy in this control's Events list is the
            // one OnColumnResized invokes for resizeCol callbacks.
            add 
            {                
                this.GridView.GridEvents.AddHandler(WebDataGrid.EventColumnResizedID, value);
                Events.AddHandler(EventColumnResizedID, value);
            }
            remove 
            {                
                this.GridView.GridEvents.RemoveHandler(WebDataGrid.EventColumnResizedID, value);
                Events.RemoveHandler(EventColumnResizedID, value);
            }
        }
				
		/// <summary>
		/// Event raised when data rows are updated.
		/// </summary>
		/// <value>The RowUpdating event of the <see cref="EditingCore" /> Behavior.</value>
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_WDG_Updating_E_RowUpdating")]
        [DisplayName("EditingCore.RowUpdating")]
		[GridBehaviorAttribute(typeof(EditingCore))]
		public event RowUpdatingHandler RowUpdating
		{
			// The editing events from here down to RowAdded are kept only in the root grid's list,
			// each under its own WebDataGrid key.
			add
			{
				this.GridView.GridEvents.AddHandler( WebDataGrid.EventRowUpdatingID, value );
			}
			remove
			{
				this.GridView.GridEvents.RemoveHandler( WebDataGrid.EventRowUpdatingID, value );
			}
		}

		/// <summary>
		/// Event raised after a data row has been updated.
		/// </summary>
		/// <value>The RowUpdated event of the <see cref="EditingCore" /> Behavior.</value>
		[LocalizedCategory("LC_Behavior")]
        [DisplayName("EditingCore.RowUpdated")]
		[GridBehaviorAttribute(typeof(EditingCore))]
        [LocalizedDescription("LD_WDG_Updating_E_RowUpdated")]
		public event RowUpdatedHandler RowUpdated
		{
			add
			{
				this.GridView.GridEvents.AddHandler( WebDataGrid.EventRowUpdatedID, value );
			}
			remove
			{
				this.GridView.GridEvents.RemoveHandler( WebDataGrid.EventRowUpdatedID, value );
			}
		}

		/// <summary>
		/// Event raised when data rows are deleted.
		/// </summary>
		/// <value>The RowDeleting event of the <see cref="EditingCore" /> Behavior.</value>
		[GridBehaviorAttribute(typeof(EditingCore))]
        [LocalizedDescription("LD_WDG_Deleting_E_RowDeleting")]
        [DisplayName("EditingCore.RowsDeleting")]
		[LocalizedCategory("LC_Behavior")]
		public event RowDeletingHandler RowsDeleting
		{
			// The public name is plural while the key is the row deleting one; add and remove use
			// the same key, so they always pair up.
			add
			{
				this.GridView.GridEvents.AddHandler( WebDataGrid.EventRowDeletingID, value );
			}
			remove
			{
				this.GridView.GridEvents.RemoveHandler( WebDataGrid.EventRowDeletingID, value );
			}
		}

		/// <summary>
		/// Event raised after a row is deleted.
		/// </summary>
		/// <value>The RowDeleted event of the <see cref="EditingCore" /> Behavior.</value>
		[LocalizedCategory("LC_Behavior")]
        [DisplayName("EditingCore.RowDeleted")]
        [LocalizedDescription("LD_WDG_Deleting_E_RowDeleted")]
		[GridBehaviorAttribute(typeof(EditingCore))]
		public event RowDeletedHandler RowDeleted
		{			
			// Stored under a key separate from RowsDeleting, so before and after handlers are kept
			// apart.
			add
			{
				this.GridView.GridEvents.AddHandler( WebDataGrid.EventRowDeletedID, value );
			}
			remove
			{
				this.GridView.GridEvents.RemoveHandler( WebDataGrid.EventRowDeletedID, value );
			}
		}

		/// <summary>
		/// Event raised immediately before data row is added.
		/// </summary>
		/// <value>The RowAdding event of the <see cref="EditingCore" /> Behavior.</value>
        [LocalizedDescription("LD_WDG_AddNewRow_E_RowAdding")]
		[GridBehaviorAttribute(typeof(EditingCore))]
		[DisplayName("EditingCore.RowAdding")]
		[LocalizedCategory("LC_Behavior")]
		public event RowAddingHandler RowAdding
		{
			add
			{
				this.GridView.GridEvents.AddHandler( WebDataGrid.EventRowAddingID, value );
			}
			remove
			{
				this.GridView.GridEvents.RemoveHandler( WebDataGrid.EventRowAddingID, value );
			}
		}

		/// <summary>
		/// Event raised immediately after a data row has been added.
		/// </summary>
		/// <value>The RowAdded event of the <see cref="EditingCore" /> Behavior.</value>
        [LocalizedDescription("LD_WDG_AddNewRow_E_RowAdded")]
		[GridBehaviorAttribute(typeof(EditingCore))]
		[DisplayName("EditingCore.RowAdded")]
		[LocalizedCategory("LC_Behavior")]
		public event RowAddedHandler RowAdded
		{			
			add
			{
				this.GridView.GridEvents.AddHandler( WebDataGrid.EventRowAddedID, value );
			}
			remove
			{
				this.GridView.GridEvents.RemoveHandler( WebDataGrid.EventRowAddedID, value );
			}
		}     
        
        /// <summary>
        /// Event raised when a custom aggregate is calculated.
        /// </summary>
        /// <value>The CalculateCustomSummary event of the <see cref="SummaryRow" />.</value>
		[LocalizedDescription("LD_E_CalculateCustomSummary")]
        [LocalizedCategory("LC_Behavior")]
        [DisplayName("SummaryRow.CalculateCustomSummary")]
		[GridBehaviorAttribute(typeof(SummaryRow))]
        public event CalculateCustomSummaryHandler CalculateCustomSummary
        {
            // Uses the same CalculateCustomSummaryHandler delegate type as CalculateSummary below,
            // but a separate key, so the two handler lists never mix.
            add 
            {                
                this.GridView.GridEvents.AddHandler(WebDataGrid.EventCalculateCustomSummaryID, value);
            }
            remove 
            {                
                this.GridView.GridEvents.RemoveHandler(WebDataGrid.EventCalculateCustomSummaryID, value);
            }
        }

        /// <summary>
        /// Event raised when a summary is calculated.
        /// </summary>
        /// <value>The CalculateSummary event of the <see cref="SummaryRow" />.</value>
		[LocalizedDescription("LD_E_CalculateSummary")]
		[DisplayName("SummaryRow.CalculateSummary")]
		[LocalizedCategory("LC_Behavior")]
		[GridBehaviorAttribute(typeof(SummaryRow))]
        public event CalculateCustomSummaryHandler CalculateSummary
        {
            // Shares its delegate type with CalculateCustomSummary but is registered under
            // EventCalculateSummaryID.
            add 
            {                
                this.GridView.GridEvents.AddHandler(WebDataGrid.EventCalculateSummaryID, value);
            }
            remove 
            {                
                this.GridView.GridEvents.RemoveHandler(WebDataGrid.EventCalculateSummaryID, value);
            }
        }

        /// <summary>
        /// Event raised after a summary has been calculated.
        /// </summary>
        /// <value>The SummaryCalculated event of the <see cref="SummaryRow" />.</value>
        [DisplayName("SummaryRow.SummaryCalculated")]
		[GridBehaviorAttribute(typeof(SummaryRow))]
		[LocalizedCategory("LC_Behavior")]
        [LocalizedDescription("LD_E_SummaryCalculated")]
        public event SummaryCalculatedHandler SummaryCalculated
        {
            // Handlers added here are invoked from the root grid's list; nothing is stored in this
            // control's Events.
            add 
            {                
                this.GridView.GridEvents.AddHandler(WebDataGrid.EventSummaryCalculatedID, value);
            }
            remove 
            {                
                this.GridView.GridEvents.RemoveHandler(WebDataGrid.EventSummaryCalculatedID, value);
            }
        }

		/// <summary>
		/// Event raised before a filtering operation is performed.
		/// </summary>
		/// <value>The DataFiltering event of the <see cref="Filtering" />.</value>
        [LocalizedDescription("LD_E_DataFiltering")]
        [DisplayName("Filtering.DataFiltering")]
        [LocalizedCategory("LC_Behavior")]
        [GridBehaviorAttribute(typeof(Filtering))]
        public event DataFilteringHandler DataFiltering
        {
            // Filtering events follow the same forwarding pattern, with one key for before
            // filtering and one for after.
            add 
            {                
                this.GridView.GridEvents.AddHandler(WebDataGrid.EventDataFilteringID, value);
            }
            remove 
            {                
                this.GridView.GridEvents.RemoveHandler(WebDataGrid.EventDataFilteringID, value);
            }
        }

		/// <summary>
		/// Event raised after a filtering operation is performed.
		/// </summary>
		/// <value>The DataFiltered event of the <see cref="Filtering" />.</value>
        [LocalizedDescription("LD_E_DataFiltered")]
		[GridBehaviorAttribute(typeof(Filtering))]
		[DisplayName("Filtering.DataFiltered")]
		[LocalizedCategory("LC_Behavior")]
        public event DataFilteredHandler DataFiltered
        {
            add 
            {                
                this.GridView.GridEvents.AddHandler(WebDataGrid.EventDataFilteredID, value);
            }
            remove 
            {                
                this.GridView.GridEvents.RemoveHandler(WebDataGrid.EventDataFilteredID, value);
            }
        }

        /// <summary>
        /// Event raised after a paging operation was performed.
        /// </summary>
        /// <value>The PageIndexChanged event of the <see cref="Paging" />.</value>
        [LocalizedDescription("LD_WDG_E_PageIndexChanged")]
        [GridBehaviorAttribute(typeof(Paging))]
		[DisplayName("Paging.PageIndexChanged")]
        [LocalizedCategory("LC_Behavior")]
        public event PageIndexChangedHandler PageIndexChanged
        {
            // The add and remove accessors must use the same key, because removal looks up the
            // list by key and by the delegate value.
            add 
            {                
                this.GridView.GridEvents.AddHandler(WebDataGrid.EventPageChangedID, value);
            }
			remove 
            {                
                this.GridView.GridEvents.RemoveHandler(WebDataGrid.EventPageChangedID, value);
            }
        }

		/// <summary>
		/// Event raised when a cell is selected.
		/// </summary>
		/// <value>The CellSelectionChanged event of the <see cref="Selection" />.</value>
        [LocalizedDescription("LD_E_CellSelectionChanged")]
        [GridBehaviorAttribute(typeof(Selection))]
        [DisplayName("Selection.CellSelectionChanged")]
        [LocalizedCategory("LC_Behavior")]
        public event SelectedCellEventHandler CellSelectionChanged
        {
            // The selection events use three distinct keys for cells, rows and columns, so a
            // handler for one kind never receives another.
            add 
            {                
                this.GridView.GridEvents.AddHandler(WebDataGrid.EventCellSelectionChangedID, value);
            }
            remove 
            {                
                this.GridView.GridEvents.RemoveHandler(WebDataGrid.EventCellSelectionChangedID, value);
            }
        }

		/// <summary>
		/// Event raised when a Row is selected.
		/// </summary>
		/// <value>The RowSelectionChanged event of the <see cref="Selection" />.</value>
        [DisplayName("Selection.RowSelectionChanged")]
        [LocalizedCategory("LC_Behavior")]
        [LocalizedDescription("LD_E_RowSelectionChanged")]
        [GridBehaviorAttribute(typeof(Selection))]
        public event SelectedRowEventHandler RowSelectionChanged
        {
            add 
            {                
                this.GridView.GridEvents.AddHandler(WebDataGrid.EventRowSelectionChangedID, value);
            }
            remove 
            {                
                this.GridView.GridEvents.RemoveHandler(WebDataGrid.EventRowSelectionChangedID, value);
            }
        }

        /// <summary>
        /// Event raised when a column is selected.
        /// </summary>
        /// <value>The ColumnSelectionChanged event of the <see cref="Selection" />.</value>
		[LocalizedDescription("LD_E_ColumnSelectionChanged")]
        [LocalizedCategory("LC_Behavior")]
        [GridBehaviorAttribute(typeof(Selection))]
        [DisplayName("Selection.ColumnSelectionChanged")]
        public event SelectedColumnEventHandler ColumnSelectionChanged
        {
            add 
            {                
                this.GridView.GridEvents.AddHandler(WebDataGrid.EventColumnSelectionChangedID, value);
            }
            remove 
            {                
                this.GridView.GridEvents.RemoveHandler(WebDataGrid.EventColumnSelectionChangedID, value);
            }
        }

        /// <summary>
        /// Event raised after a column has been sorted.
        /// </summary>
        /// <value>The ColumnSorted event of the <see cref="Sorting" />.</value>
        [LocalizedCategory("LC_Behavior")]
        [DisplayName("Sorting.ColumnSorted")]
        [GridBehaviorAttribute(typeof(Sorting))]
        [LocalizedDescription("LD_WDG_E_ColumnSorted")]
        public event ColumnSortedHandler ColumnSorted
        {
            // The last of the events forwarded to the root grid. The events declared later in this
            // class use this control's own Events list instead.
            add 
            {                
                this.GridView.GridEvents.AddHandler(WebDataGrid.EventColumnSortedID, value);
            }
            remove 
            {                
                this.GridView.GridEvents.RemoveHandler(WebDataGrid.EventColumnSortedID, value);
            }
        }   
    
        #endregion //Events

        #region DesignMode

        /// <summary>
        /// Gets a value indicating whether the control is being used on a design surface.
        /// </summary>
        protected internal new bool DesignMode
        {
            // Hides the inherited member only to widen its access to internal; the value is
            // base.DesignMode unchanged.
            get
            {
                return base.DesignMode;
            }
        }

        #endregion //DesignMode

        #region Bands

        private string _dataKeyFields = string.Empty;
        /// <summary>
        /// Tri-state cache for the root band's empty row islands flag. Null means not yet resolved
        /// from the behaviors, and the first read of IBand.EnableEmptyRowIslands fills it.
        /// </summary>
        private bool? _enableEmptyRowIslands = null;

        #region Bands - Properties

        /// <summary>
        /// Gets the value indicating whether the Bands property should be serialized.
        /// </summary>
        protected bool ShouldSerializeBands()
        {
            // Always true, so the designer persists the Bands collection even when it holds no
            // bands.
            return true;
        }

        /// <summary>
        /// Gets a collection of Band objects. For more information on what a Band forms, <see cref="Band">Band</see>.
        /// </summary>
        [Editor("Infragistics.Web.UI.Design.BandTypeEditor,Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [BandEditorBrowsable( false )]
        [LocalizedDescription("LD_WHDG_P_Bands")]
        public BandCollection Bands
        {
            get
            {
                // The collection is created on first access and tied back to this control, passed
                // both as owner and as control. If view state tracking has already started, the
                // new collection starts tracking at once so later changes are saved. After this,
                // HasBands is true even if no band is ever added.
                if (_bands == null)
                {
                    _bands = new BandCollection();
                    _bands.InitializeReferences(this, this);

                    if (IsTrackingViewState)
                    {
                        ((IStateManager)_bands).TrackViewState();
                    }
                }

                return _bands;
            }
        }

        /// <summary>
        /// Gets a boolean value indicating if the HierarchicalDataGrid has any child bands.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasBands
        {
            get
            {
                // Reports only whether the collection object exists, not whether it holds bands.
                // It turns true as soon as Bands is read, and from then on SaveViewState writes a
                // slot for the bands.
                return (this._bands != null);
            }
        }  
        
        internal bool? EnableEmptyRowIslandsInternal
        {
            // Raw cached value, read without triggering resolution. It stays null until
            // IBand.EnableEmptyRowIslands is read or set.
            get { return this._enableEmptyRowIslands; }
        }
        
        bool IBand.EnableEmptyRowIslands
        {
            get
            {
                // The first read resolves the flag from the behaviors.
                // ResolveEnableEmptyRowIslands ends by assigning through this same interface
                // setter, which fills the cache, so later reads skip the lookup.
                if (!_enableEmptyRowIslands.HasValue)
                {
                    ResolveEnableEmptyRowIslands(this);
                }

                // A value still null counts as false. For example, when resolution finds no
                // enabling behavior, the cache holds false and false is returned.
                bool? ret = _enableEmptyRowIslands;
                return (ret.HasValue && ret.GetValueOrDefault());                
            }
            set
            {
                _enableEmptyRowIslands = value;
            }
        }

        internal void ResolveEnableEmptyRowIslands(IBand band)
        {
            // Starts at false and stays false when neither behavior collection contains a behavior
            // that enables islands.
            bool enableIslands = false;
            // The root's behaviors are searched first, so an enabling behavior on the root decides
            // even when the band has its own. When band is this control, both lookups scan the
            // same collection. Reading this.Behaviors creates that collection if it did not exist,
            // which makes BandHasBehaviors true afterwards.
            IEmptyRowIslands setBehavior = FindEmptyRowsBehavior(this.Behaviors);
            if (setBehavior == null)
            {
                setBehavior = FindEmptyRowsBehavior(band.Behaviors);
            }

            if (setBehavior != null)
            {
                enableIslands = true;
                // Child bands are walked only when the found behavior is inheritable with
                // inheritance switched on and the band already has a band collection. In every
                // other case the child bands keep whatever value they resolve on their own.
                if ((setBehavior is IInheritableBehavior) && ((IInheritableBehavior)setBehavior).EnableInheritance && band.HasBands)
                {
                    SetBandsEmptyRowIslands(band.Bands);
                }
            }
            // Assigned last, after any propagation to children. For the root this write lands in
            // the cached nullable field.
            band.EnableEmptyRowIslands = enableIslands;
        }

        private IEmptyRowIslands FindEmptyRowsBehavior(Behaviors behaviors)
        {
            // Returns the first behavior, in collection order, that implements IEmptyRowIslands
            // and reports that it enables islands. Behaviors that implement the interface but
            // return false are skipped. Null is returned when none match, including for an empty
            // collection.
            foreach (GridBehavior eb in behaviors)
            {
                IEmptyRowIslands sb = eb as IEmptyRowIslands;
                if ((sb != null) && sb.EnablesEmptyRowIslands)
                {
                    return sb;
                }
            }
            return null;
        }

        private void SetBandsEmptyRowIslands(BandCollection bands)
        {
            // Null or empty collections end the recursion.
            if ((bands == null) || (bands.Count == 0))
            {
                return;
            }
            
            // behavior setting takes precedence over the EnableEmptyRowIslands property
            
            foreach (IBand b in bands)
			{
                IEmptyRowIslands setBehavior = null;
                bool enableIslands = false;                
                bool inherit = false;                

                // this band does not have local behaviors so inherit settings from parent 
                if (!b.BandHasBehaviors)
                {
                    // A band without its own behavior collection is switched on and passes the
                    // setting further down, because its parent has already chosen to propagate.
                    inherit = enableIslands = true;
                }
                else
                {
                    // A band with its own behaviors decides for itself. It is enabled only if one
                    // of them enables islands, and it passes the setting down only when that
                    // behavior is inheritable with inheritance on. For example, a child whose
                    // behaviors contain no enabling one gets false, and its own child bands are
                    // not visited, so they keep their earlier values.
                    setBehavior = FindEmptyRowsBehavior(b.Behaviors);
                    if (setBehavior != null)
                    {
                        enableIslands = true;
                        inherit = (setBehavior is IInheritableBehavior) && ((IInheritableBehavior)setBehavior).EnableInheritance;
                    }
                }

                b.EnableEmptyRowIslands = enableIslands;
                
                // HasBands is checked before Bands is read, because reading Bands would create an
                // empty collection.
                if (b.HasBands)
				{
                    if (inherit)
                    {
                        SetBandsEmptyRowIslands(b.Bands);
                    }                    
				}
            }
        }


        bool IBand.HasEmptyRowIslandBands
		{
			get 
			{ 
                // Only the root's direct child bands are inspected, each through its own
                // EnableEmptyRowIslands getter; deeper levels are not examined here. Reading
                // this.Bands creates the collection if it is missing.
                foreach (IBand b in this.Bands)
				{
                    if(b.EnableEmptyRowIslands)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        #endregion //Bands - Properties

        #endregion //Bands
        
        #region GridView

        #region GridView - Properties

        /// <summary>
        /// Gets the ContainerGrid associated with this WebHierarchicalDataGrid.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ContainerGrid GridView
        {
            get
            {
                // The root grid is built on first access from any member that forwards to it, such
                // as events, styles or templates. EnsureChildControls also creates it when needed.
                if (_gridView == null)
                {
                    CreateGridView();
                }

                return _gridView;
            }
        }

        #region ShouldSerialize

        ///<exclude/>
        protected bool ShouldSerializeGridView()
        {
            // Always true, so the root grid's settings are always persisted.
            return true;
        }


        #endregion //ShouldSerialize

        #endregion //GridView - Properties

        #endregion //GridView

        #region Private Members

        /// <summary>
        /// Set once a full DataBind completes. On a first request that is not a postback, any later
        /// DataBind call returns early.
        /// </summary>
        private bool _isDataBound = false;
        /// <summary>
        /// Tells OnPreRender whether DataBind has already sent OnLoad to every band. This way bands
        /// are notified once per request, not by both paths.
        /// </summary>
        private bool _bandsLoaded = false;
        private ContainerGrid _gridView;
        private BandCollection _bands;
        private BandBehaviors _behaviors;
        private GridFieldCollection _columnsCollection;
        private GridBehaviorsImageButton _expandButton;
        private GridBehaviorsImageButton _collapseButton;
        private SlideFadeAnimation _expandCollapseAnimation;
        /// <summary>
        /// Reentrancy guard: true while DataBind runs, so a nested DataBind call made from inside
        /// the binding returns immediately.
        /// </summary>
        private bool _dataBinding;
        private HierarchicalGridGroupingSettings _groupingSettings;
        private DataGridAutoPostBackFlags _autoPostBackFlags;
        /// <summary>
        /// Makes the explicit IPostBackDataHandler entry run RaisePostDataChangedEvent at most once
        /// for this control instance.
        /// </summary>
        private bool _raisePostDataChangedProcessed;


        #endregion //Private Members

        #region Methods

        private void CreateGridView()
        {
            // The root grid gets no parent arguments. It sits at level 0 and its band is this
            // control, so root band settings are read from here.
            _gridView = new ContainerGrid(this, null, null);
            // the root grid always uses automatically generated client ids
            _gridView.ClientIDMode = System.Web.UI.ClientIDMode.AutoID;

            _gridView.Level = 0;
            _gridView.Band = this;

            // The grid is added to Controls before RowIslandCreated is raised, so handlers see a
            // grid that is already in the control tree.
            this.Controls.Add(_gridView);

            OnRowIslandCreated(new RowIslandEventArgs(_gridView));
        }

        /// <exclude/>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string RootDataMember
        {
            get
            {
                // Pass-through override whose purpose is to carry the hiding attributes; value
                // handling stays in the base.
                return base.RootDataMember;
            }
            set
            {
                base.RootDataMember = value;
            }
        }

        /// <summary>
        /// Gets the binding manager used by the control.
        /// </summary>
        protected internal new HierarchicalGridBindingManager DataBindingManager
        {
            get
            {
                // Direct cast of the base manager. It succeeds because CreateDataBindingManager
                // returns a HierarchicalGridBindingManager; a derived class returning another
                // manager type there would make this cast throw.
                return (HierarchicalGridBindingManager)base.DataBindingManager;
            }
        }

        #endregion //Methods

        #region Overrides

        #region OnLoad

        /// <exclude/>
        protected override void OnLoad( EventArgs e )
		{
			// Base load runs first. The shared default editors are ensured only outside the
			// designer.
			base.OnLoad( e );

            if (!DesignMode)
            {
                SharedGridEditorsLoader.EnsureDefaultEditors(this);
            }
		}

        #endregion //OnLoad

        #region OnInit

        /// <summary>
        /// Set to true once base OnInit has finished.
        /// </summary>
        internal bool _initialized;
        /// <exclude/>
        protected override void OnInit(EventArgs e)
        {
            // After the base init, client events are copied to the bot. This reads GridView, so
            // the root grid is created during init if no earlier member created it.
            base.OnInit(e);            
            _initialized = true;

            GridView.CopyClientEventsToRunBot();
        }

        #endregion //OnInit

        #region OnUnload

        /// <exclude/>
        protected override void OnUnload(EventArgs e)
        {
            // Every band is told to unload, root first and then children depth first, before the
            // base control unloads.
            NotifyBandUnload(this);
            base.OnUnload(e);
        }

        #endregion //OnUnload

        #region OnPreRender

        /// <exclude/>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // If DataBind did not run in this request, the bands still get their OnLoad call
            // before rendering. When it did run, _bandsLoaded prevents a second round.
            if (!_bandsLoaded)
            {
                NotifyBandLoad(this);
            }
        }
        #endregion //OnPreRender

        #endregion //Overrides

        #region Methods
        
        #region DataBind

        private void InitBand(IBand band)
        {
            // InitializeBand is raised for a band before its children are visited, so handlers see
            // the bands in depth-first, parent-first order.
            BandEventArgs e = new BandEventArgs(band);
            OnInitializeBand(e);

            foreach (IBand b in band.Bands)
            {
                InitBand(b);
            }

            // Only bands whose column collection already exists are touched; checking HasColumns
            // avoids creating an empty collection.
            if (band.HasColumns)
            {
                // Every VisibleIndex is saved, all are cleared to -1 through the IVisibleItem
                // interface, and the saved values are written back through the public setter.
                // Example: indices 2, 0, 1 become -1, -1, -1, then 2, 0, 1 again.
                int[] visibleIndices = new int[band.Columns.Count];
                for (int i = 0; i < band.Columns.Count; i++)
                {
                    visibleIndices[i] = band.Columns[i].VisibleIndex;
                    ((IVisibleItem)band.Columns[i]).VisibleIndex = -1;
                }

                // Values are restored in collection order, so when column i is set, earlier
                // columns already hold their restored index and later ones still hold -1.
                for (int i = 0; i < band.Columns.Count; i++)
                {
                    band.Columns[i].VisibleIndex = visibleIndices[i];
                }
            }
        } 
        
        /// <summary>
        /// Applies up to date behaviors to the current control. 
        /// <para>
        /// Use this method to apply behavior changes at run time.
        /// </para>
        /// </summary>
        public void RefreshBehaviors()
        {
            // Reads _gridView directly, so the root grid must already exist. Behaviors are deleted
            // and reloaded, then the grid is marked to rebind and to clear its records, so the
            // next binding works with the new behavior set.
            _gridView.DeleteBehaviors();
            _gridView.Behaviors.LoadBehaviors();
			_gridView.RequireDataBinding( true );
            _gridView.RequireRecordsClear = true;
        }

        /// <summary>
        /// Binds the control and all its child elements to the associated data source.
        /// </summary>
        public override void DataBind()
        {
            try
            {
                // Depth rule: when InitialDataBindDepth is not -1, InitialExpandDepth must not be
                // -1 and must not exceed it. Example: bind depth 1 with expand depth 2 throws, and
                // so does expand depth -1; bind depth -1 skips the check. The check runs before
                // the reentrancy guard, so nested calls are validated as well.
                if(this.InitialDataBindDepth != -1)
                {
                    if(this.InitialExpandDepth > this.InitialDataBindDepth || this.InitialExpandDepth == -1)
                    {
                        throw new Exception(SR.GetString("LD_WHDG_InitExapndDepthException"));
                    }
                }

                // A nested call made while binding is in progress returns without doing anything.
                if (this._dataBinding)
			    {
				    return;
			    }

			    this._dataBinding = true;

                // On a first request that is not a postback, a DataBind after a completed one is
                // ignored, while postbacks always rebind. With no Page, this check does not apply.
                if (this._isDataBound && this.Page != null && !this.Page.IsPostBack)
                {
                    this._dataBinding = false;
                    return;
                }

                // InitializeBand fires for all existing bands, and column visible indices are
                // reapplied, before any data source is resolved.
                InitBand(this);
            
                // Setting both DataSource and DataSourceID is rejected. The guard flag is cleared
                // before throwing, so a later call can run.
                if (this.DataSource != null && this.DataSourceID.Length > 0)
                {
                    this._dataBinding = false;
                    throw new InvalidOperationException(
                        SR.GetString("DataBot_MultipleDataSources", new object[]
                        {
                            ID
                        }));

                }   
                
                object dataSource = GetDataSource();

                // Nothing to bind: the pending-binding flag is cleared so EnsureDataBound stops
                // retrying, and bands are neither generated nor notified.
                if ( dataSource == null )
			    {
				    this._dataBinding = false;
				    this.RequiresDataBinding = false;
				    return;
			    }
                        
                //Ensure default editor is created (lazy initialization)
                if (this.InitialDataBindDepth > -1 && !AppSettings.IsAjaxPostBack)
                {
                    // Applies only when load depth is enabled and the request is not an AJAX
                    // postback. The shared editors loader of the root grid is configured once and
                    // its Flag set to 3; later binds find Flag already at 3 and skip the setup.
                    var loader = SharedGridEditorsLoader.GetSharedGridEditorsLoader(this.GridView, false);
                    if (loader != null && loader.Flag != 3)
                    {
                        loader.Flag = 3;
                        loader.SetGrid(this.GridView);
                    }
                }

                // Bands are generated from the schema before OnLoad reaches them and before
                // validation, so generated bands take part in both.
                FillBands(dataSource);

                NotifyBandLoad(this);
                this._bandsLoaded = true;

                // OnDataBinding fires after the bands exist, but before key validation and before
                // the root grid binds.
                this.OnDataBinding(EventArgs.Empty);                
                
                // Throws when load depth is enabled and a band with child bands lacks
                // DataKeyFields. The catch below may route this into the error template.
                ValidateBands();

                // The root grid binds last. RequiresDataBinding is cleared and the control marked
                // bound only after that call returns.
                GridView.DataBind();
                this.RequiresDataBinding = false;
                this.MarkAsDataBound();

                this._isDataBound = true;
                this.OnDataBound(EventArgs.Empty);

                // The guard is cleared here only on the success path.
                this._dataBinding = false;

            }
            catch (Exception exception)
            {
                // The stack trace passed on prefers the inner exception's trace when one exists,
                // while the message stays the outer one.
                string stack = exception.StackTrace;
                if (exception.InnerException != null)
                    stack = exception.InnerException.StackTrace;

                // The root grid's error template gets the message and stack; if it does not handle
                // them, the exception is thrown again to the caller.
                bool handled = GridView.InitErrorTemplate(exception.Message, stack);
                if (!handled)
                    throw exception;
            }
        }

        private void ValidateBands()
        {
            // Validation starts at the root band and descends through the whole tree.
            ValidateBand(this);
        }

        private void ValidateBand(IBand band)
		{
            // With InitialDataBindDepth above -1 (its default is 0), every band that has at least
            // one child band must define DataKeyFields. Example: with default settings, a root
            // that has one child band and empty DataKeyFields throws.
            if (this.InitialDataBindDepth > -1 && string.IsNullOrEmpty(band.DataKeyFields) && band.HasBands && band.Bands.Count > 0)
            {
                throw new Exception(SR.GetString("WHDG_LoadOnDemandKeysException"));
            }

			// Each child band is checked by the same rule, depth first.
			foreach(IBand childBand in band.Bands)
			{
                ValidateBand(childBand);
			}
		}
        #endregion //DataBind
        
        #region GetDataView

        internal virtual DataSourceObjectView GetDataView(string dataMember)
		{
            // Returns null when no source is available or when the returned object is not a
            // DataSourceObject. Otherwise it asks the wrapper for the view named by dataMember.
            DataSourceObject dataSourceObject = GetDataSourceObject(dataMember) as DataSourceObject;
			if (dataSourceObject != null)
			{
				DataSourceObjectView dataSourceObjectView = dataSourceObject.GetView(dataMember) as DataSourceObjectView;
				return dataSourceObjectView;
			}

			return null;
		}

        internal virtual IDataSource GetDataSourceObject(string dataMember)
		{
			// A directly assigned DataSource takes precedence. GetDataSource is consulted only
			// when DataSource is null, and its result is kept only if it is an IDataSource.
			IDataSource dataSource = null;
			if (DataSource == null)
			{
				dataSource = this.GetDataSource() as IDataSource;
			}

			// Null when there is neither a direct DataSource nor an IDataSource from
			// GetDataSource.
			if (dataSource == null && DataSource == null)
			{
				return null;
			}

			// A new wrapper is built on each call through the overridable factory. It is then
			// pointed at the direct DataSource if one is set, otherwise at the resolved
			// IDataSource.
			DataSourceObject dataSourceObject = CreateDataSourceObject(dataMember);
			dataSourceObject.DataSource = (dataSource == null) ? this.DataSource : dataSource;

			return dataSourceObject;
        }

        /// <summary>
        /// Creates a DataSourceView object that is used to retrieve data from the underlying data source. 
        /// </summary>
		/// <returns>A DataSourceView object that represents data from the underlying data source.</returns>
        protected virtual DataSourceObject CreateDataSourceObject(string dataMember)
		{
            // The wrapper gets null constructor arguments and only DataMember set. Derived
            // controls override this method to supply a different wrapper.
            return new DataSourceObject(null, null) { DataMember = dataMember };
		}

        #endregion //GetDataView

        #region RaisePostDataChangedEvent

        /// <summary>
        /// Raises the PostDataChanged event as a result of a post back.
        /// </summary>
        protected override void RaisePostDataChangedEvent()
        {
            // Rebinding happens only on postbacks. On full postbacks it happens whenever binding
            // is still pending; on AJAX postbacks only when the callback targets this control's
            // bot or the root grid's bot. The bot's post data change handling runs afterwards in
            // every case.
            if (this.Page != null && this.Page.IsPostBack)
            {
                if (!AppSettings.IsAjaxPostBack || (AppSettings.IsAjaxPostBack && (this.RunBot.IsCallback || this.GridView.RunBot.IsCallback)))
                {
                    if (this.RequiresDataBinding)
                    {
                        this.DataBind();
                    }
                }
            }
            RunBot.HandleRaisePostDataChangedEvent();
        }

        /// <summary>
        /// Compared with Controls.Count in LoadPostData; while the two differ, post data is held in
        /// the two fields below.
        /// </summary>
        internal int loadPostDataChildCounter = 0;
        internal string postDataKeyInternal;
        internal NameValueCollection postCollectionInternal;
        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            // Post data goes to the bot only once loadPostDataChildCounter equals the number of
            // child controls. Before that, the key and collection are stored in the internal
            // fields and true is returned.
            if (loadPostDataChildCounter == this.Controls.Count)
            {
                return RunBot.HandleLoadPostData(postDataKey, postCollection);
            }
            else
            {
                postDataKeyInternal = postDataKey;
                postCollectionInternal = postCollection;
                return true;
            }
        }

        /// <summary>
        /// Compared with Controls.Count before the postback change logic may run.
        /// </summary>
        internal int raisePostDataChangedEventChildCounter = 0;
        void System.Web.UI.IPostBackDataHandler.RaisePostDataChangedEvent()
        {
            // The postback change logic runs only when the child counter matches the child control
            // count and it has not run yet for this instance. The flag is set after the call.
            if (raisePostDataChangedEventChildCounter == this.Controls.Count && !_raisePostDataChangedProcessed)
            {
                RaisePostDataChangedEvent();
                _raisePostDataChangedProcessed = true;
            }
        }
        #endregion //RaisePostDataChangedEvent

        #region FillBands

        /// <summary>
        /// Generates the bands of the control from the hierarchical schema of the data source.
        /// </summary>
        protected internal virtual void FillBands(object dataSource)
        {
            // Band generation is skipped when AutoGenerateBands is off, or at run time when there
            // is no data source. In the designer a null source continues, but the provider lookup
            // below returns null for it, which also ends generation.
            if (!this.AutoGenerateBands || (!DesignMode && dataSource == null))
            {
                return;
            }

            // Only sources that supply their own hierarchical schema, or DataSets, are supported.
            // Any other source leaves the bands as they are.
            IHierarchicalSchemaProvider schemaProvider = GetHierarchicalSchemaProvider(dataSource);
            if (schemaProvider == null)
            {
                return;
            }

            // MaxDataBindDepth, -1 by default, is passed unchanged to the provider. An empty
            // schema list ends generation.
            List<IHierarchicalSchemaView> schemaViews = schemaProvider.GetHierarchicalSchema(this.MaxDataBindDepth);
            if (schemaViews.Count == 0)
            {
                return;
            }

            IHierarchicalSchemaView rootView;
            // With a DataMember set, the root view must match it exactly under a case-sensitive
            // string.Equals, or an exception is thrown. Without one, the first schema view becomes
            // the root. Example: DataMember "Orders" with views for Customers and Orders picks the
            // Orders view.
            if (!string.IsNullOrEmpty(this.DataMember))
            {
                rootView = schemaViews.Find(schemaView => this.DataMember.Equals(schemaView.DataMember));
                if (rootView == null)
                {
                    throw new Exception(string.Format("Invalid data member: {0}", this.DataMember));
                }
            }
            else
            {
                rootView = schemaViews[0];
            }

            // The control itself is filled as the root band from the chosen view.
            FillBand(this, rootView);
        }

        /// <summary>
        /// Fills the settings and the child bands of a band from a schema view.
        /// </summary>
        protected void FillBand(IBand band, IHierarchicalSchemaView schemaView)
        {
            // The root keeps its own DataMember; any other band without one takes the view's
            // member.
            if (string.IsNullOrEmpty(band.DataMember) && band != this)
            {
                band.DataMember = schemaView.DataMember;
            }

            // Key falls back to the view's DataMember, so generated bands are keyed by their data
            // member.
            if (string.IsNullOrEmpty(band.Key))
            {
                band.Key = schemaView.DataMember;
            }

            DataField[] primaryKey = schemaView.PrimaryKey;
            // Key fields come from the schema's primary key only when the band has none. Example:
            // primary key fields OrderID and LineNo produce "OrderID,LineNo".
            if (string.IsNullOrEmpty(band.DataKeyFields) && primaryKey != null && primaryKey.Length > 0)
            {
                string[] keyNames = new string[primaryKey.Length];
                for (int i = 0; i < keyNames.Length; i++)
                {
                    keyNames[i] = primaryKey[i].Name;
                }
                band.DataKeyFields = string.Join(",", keyNames);
            }

            // Unlike the settings above, IsSelfReference is always overwritten from the schema.
            band.IsSelfReference = schemaView.IsSelfReference;

            foreach (IHierarchicalSchemaView childView in schemaView.ChildViews)
            {
                // An existing band with the same DataMember is reused and refilled. Bands declared
                // in markup therefore keep their explicit settings and only gain the missing ones.
                IBand childBand = band.Bands.FindByDataMember(childView.DataMember);
                if (childBand != null)
                {
                    FillBand(childBand, childView);
                }
                else
                {
                    // A new band is added to the collection before it is filled, and ControlMain
                    // is set on the collection if it is still unset. InitializeBand for the new
                    // band fires only after its whole subtree has been filled, so handlers see its
                    // children in place.
                    Band newBand = new Band();
                    band.Bands.Add(newBand);
                    if (band.Bands.ControlMain == null)
                    {
                        band.Bands.ControlMain = this;
                    }

                    FillBand(newBand, childView);
                    OnInitializeBand(new BandEventArgs(newBand));
                }
            }
        }

        private void NotifyBandLoad(IBand band)
        {
            // Pre-order: a band's own OnLoad runs before its children's. For the root,
            // IBand.OnLoad is empty, so the work happens in the child bands.
            band.OnLoad();
            foreach (IBand childBand in band.Bands)
            {
                NotifyBandLoad(childBand);
            }
        }

        private void NotifyBandUnload(IBand band)
        {
            // Same pre-order walk as NotifyBandLoad, calling OnUnLoad.
            band.OnUnLoad();
            foreach (IBand childBand in band.Bands)
            {
                NotifyBandUnload(childBand);
            }
        }

        /// <summary>
        /// Gets the hierarchical schema provider for the given data source.
        /// </summary>
        protected internal IHierarchicalSchemaProvider GetHierarchicalSchemaProvider(object dataSource)
        {
            // Checked in order: a source that already supplies a hierarchical schema is used as
            // is, and a DataSet is wrapped. Anything else, including null, gives null.
            if (dataSource is IHierarchicalSchemaProvider)
            {
                return (IHierarchicalSchemaProvider)dataSource;
            }

            if (dataSource is DataSet)
            {
                return new DataSetHierarchicalSchemaProvider((DataSet)dataSource);
            }

            return null;
        }

        /// <summary>
        /// Clears the columns, the column settings of the behaviors and the bands.
        /// </summary>
        protected internal virtual void ClearLayout()
        {
            // Empties the root columns, the per-column settings inside every behavior, and all
            // bands. Reading Columns, Behaviors and Bands here creates any of them that do not
            // exist yet.
            this.Columns.Clear();
            ClearColumnSettings(this.Behaviors);
            this.Bands.Clear();
        }

        private void ClearColumnSettings(GridBehaviorCollection behaviors)
        {
            // Each behavior is checked for three independent capabilities: its column settings
            // list is cleared, nested behavior containers are cleared recursively, and behaviors
            // able to drop cached column information are told to do so.
            foreach (GridBehavior behavior in behaviors)
            {
                IColumnSettings columnSettings = behavior as IColumnSettings;
                if (columnSettings != null)
                {
                    columnSettings.ColumnSettings.Clear();
                }

                IGridBehaviorContainer container = behavior as IGridBehaviorContainer;
                if (container != null)
                {
                    ClearColumnSettings(container.Behaviors);
                }

                IClearBehaviorColumnInfo columnInfo = behavior as IClearBehaviorColumnInfo;
                if (columnInfo != null)
                {
                    columnInfo.ClearBehaviorColumnInfo();
                }
            }
        }

        #endregion //FillBands

        #region Creation Overrides

        /// <exclude/>
        protected override Infragistics.Web.UI.Framework.Data.DataBindingManager CreateDataBindingManager(WebControl control)
        {
            // The base calls this factory. The DataBindingManager property casts its result back
            // to HierarchicalGridBindingManager.
            return new HierarchicalGridBindingManager(control);
        }

        /// <exclude/>
        protected override Infragistics.Web.UI.Framework.RunBot CreateRunBot()
        {
            // LoadViewState casts RunBot to HierarchicalGridBot, so this factory must keep
            // returning that type.
            return new HierarchicalGridBot(this);
        }

        /// <exclude/>
        protected override RendererBase CreateRenderer()
        {
            return new HierarchicalGridRenderer();
        }

        /// <summary>
        /// Gets or sets the renderer of the control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new HierarchicalGridRenderer Renderer
        {
            get
            {
                // The as cast yields null if the base renderer is not a HierarchicalGridRenderer.
                return base.Renderer as HierarchicalGridRenderer;
            }
            set
            {
                base.Renderer = value;
            }
        }

        #endregion //Creation Overrides

        #region Data Properties

        /// <summary>
        /// Gets or sets whether client-side requests are made using AJAX.
        /// </summary>
        [BandEditorBrowsable(false)]
        [LocalizedCategory("LC_Behavior")]
        [LocalizedDescription("LD_WDG_P_EnableAjax")]
        [DefaultValue(true)]
        public bool EnableAjax
        {
            get
            {
                // Settings like this one are stored in the bot under short private keys, using the
                // default given here. It matches the DefaultValue attribute, so the designer
                // persists only values that differ from it.
                return this.RunBot.GetValue(ENABLEAJAX, true);
            }
            set
            {
                this.RunBot.SetValue(ENABLEAJAX, value);
            }
        }

        /// <summary>
        /// Gets or sets whether columns are generated automatically from the data source.
        /// </summary>
        [DefaultValue(true)]
        [NotifyParentProperty(true)]
        [LocalizedCategory("LC_Data")]
        [LocalizedDescription("LD_WDG_P_AutoGenerateColumns")]
        public virtual bool AutoGenerateColumns
        {
            get
            {
                return this.RunBot.GetValue(AUTOGENERATECOLUMNS, true);
            }
            set
            {
                this.RunBot.SetValue(AUTOGENERATECOLUMNS, value);
            }
        }

        /// <summary>
        /// Gets or sets whether bands are generated automatically from the data source.
        /// </summary>
        [DefaultValue(true)]
        [BandEditorBrowsable(false)]
        [NotifyParentProperty(true)]
        [LocalizedCategory("LC_Data")]
        [LocalizedDescription("LD_WHDG_P_AutoGenerateBands")]
        public virtual bool AutoGenerateBands
        {
            get
            {
                // FillBands reads this; when it is false, no bands are generated and bands
                // declared in markup stay as declared.
                return this.RunBot.GetValue(AUTOGENERATEBANDS, true);
            }
            set
            {
                this.RunBot.SetValue(AUTOGENERATEBANDS, value);
            }
        }

        /// <summary>
        /// Gets or sets the maximum depth of the hierarchy that is bound.
        /// </summary>
        [DefaultValue(-1)]
        [LocalizedCategory("LC_Data")]
        [BandEditorBrowsable(false)]
        [LocalizedDescription("LD_WHDG_P_MaxDataBindDepth")]
        public int MaxDataBindDepth
        {
            get
            {
                // Defaults to -1; FillBands passes the value unchanged to the schema provider.
                return this.RunBot.GetValue(MAXDATABINDDEPTH, -1);
            }
            set
            {
                this.RunBot.SetValue(MAXDATABINDDEPTH, value);
            }
        }

        /// <summary>
        /// Gets or sets the depth of the hierarchy that is bound initially.
        /// </summary>
        [DefaultValue(0)]
        [LocalizedCategory("LC_Data")]
        [BandEditorBrowsable(false)]
        [LocalizedDescription("LD_WHDG_P_InitialDataBindDepth")]
        public int InitialDataBindDepth
        {
            get
            {
                // Defaults to 0, which is above -1, so ValidateBand's key field rule and
                // DataBind's depth check are active unless this is set to -1.
                return this.RunBot.GetValue(INITIALDATABINDDEPTH, 0);
            }
            set
            {
                this.RunBot.SetValue(INITIALDATABINDDEPTH, value);
            }
        }

        /// <summary>
        /// Gets or sets the depth of the hierarchy that is expanded initially.
        /// </summary>
        [BandEditorBrowsable(false)]
        [DefaultValue(0)]
        [LocalizedDescription("LD_WHDG_P_InitialExpandDepth")]
        [LocalizedCategory("LC_Data")]
        public int InitialExpandDepth
        {
            get
            {
                // DataBind checks this against InitialDataBindDepth: while that is not -1, this
                // must not be -1 and must not exceed it.
                return this.RunBot.GetValue(INITIALEXPANDDEPTH, 0);
            }
            set
            {
                this.RunBot.SetValue(INITIALEXPANDDEPTH, value);
            }
        }

        #endregion //Data Properties

        #region ClientEvents

        /// <exclude/>
        protected bool ShouldSerializeClientEvents()
        {
            // Always true, so client event settings are always persisted.
            return true;
        }

        /// <summary>
        /// Gets the client-side events of the control.
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [BandEditorBrowsable(false)]
        [LocalizedDescription("LD_P_ClientEvents")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [LocalizedCategory("LC_Behavior")]
        public ContainerGridClientEvents ClientEvents
        {
            get
            {
                // Client events live on the root grid; reading them creates the grid if needed.
                return this.GridView.ClientEvents;
            }
        }

        #endregion //ClientEvents

        #region AutoPostBackFlags

        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool ShouldSerializeAutoPostBackFlags()
        {
            // Serialized only when the flags object exists and holds non-default values.
            return _autoPostBackFlags != null && !_autoPostBackFlags.IsEmpty;
        }

        /// <summary>
        /// Gets the flags that determine which actions cause a postback.
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [LocalizedDescription("LD_P_ColumnResizingAutoPostBackFlags")]
        [NotifyParentProperty(true)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public DataGridAutoPostBackFlags AutoPostBackFlags
        {
            get
            {
                // Created on first read, with tracking matching the control's current tracking
                // state.
                if (_autoPostBackFlags == null)
                {
                    _autoPostBackFlags = new DataGridAutoPostBackFlags(this.IsTrackingViewState);
                }
                return _autoPostBackFlags;
            }
        }

        #endregion //AutoPostBackFlags

        #region ExpandButton

        /// <summary>
        /// Gets the image button used to expand rows.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [LocalizedCategory("LC_Appearance")]
        [NotifyParentProperty(true)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [LocalizedDescription("LD_WHDG_P_ExpandButton")]
        public GridBehaviorsImageButton ExpandButton
        {
            get
            {
                // The button is built on first read; HasExpandButton lets other code test for it
                // without creating it.
                if (_expandButton == null)
                {
                    InitializeExpandButton();
                }
                return _expandButton;
            }
        }

        internal bool HasExpandButton
        {
            get
            {
                return (_expandButton != null);
            }
        }

        private void InitializeExpandButton()
        {
            // A fresh button with a localized tooltip. If a button already exists, its alt text
            // and three image URLs carry over, so customizations survive reinitialization.
            GridBehaviorsImageButton button = new GridBehaviorsImageButton(this.RunBot, "", SR.GetString("LD_WHDG_ExpandBtnToolTip"));
            if (_expandButton != null)
            {
                button.AltText = _expandButton.AltText;
                button.ImageUrl = _expandButton.ImageUrl;
                button.HoverImageUrl = _expandButton.HoverImageUrl;
                button.PressedImageUrl = _expandButton.PressedImageUrl;
            }
            _expandButton = button;
            // The default image file names are the ExpandBtn constants declared below.
            _expandButton.SetupDefaultImages(ExpandBtnImageUrl, ExpandBtnImageUrlHovered, ExpandBtnImageUrlPressed);
        }

        #endregion //ExpandButton

        #region CollapseButton

        /// <summary>
        /// Gets the image button used to collapse rows.
        /// </summary>
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WHDG_P_CollapseButton")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [LocalizedCategory("LC_Appearance")]
        public GridBehaviorsImageButton CollapseButton
        {
            get
            {
                // The button is built on first read, mirroring ExpandButton.
                if (_collapseButton == null)
                {
                    InitializeCollapseButton();
                }
                return _collapseButton;
            }
        }

        internal bool HasCollapseButton
        {
            get
            {
                return (_collapseButton != null);
            }
        }

        private void InitializeCollapseButton()
        {
            // Same construction as the expand button, with the collapse tooltip, carried-over
            // settings and the CollapseBtn constants.
            GridBehaviorsImageButton button = new GridBehaviorsImageButton(this.RunBot, "", SR.GetString("LD_WHDG_CollapseBtnToolTip"));
            if (_collapseButton != null)
            {
                button.AltText = _collapseButton.AltText;
                button.ImageUrl = _collapseButton.ImageUrl;
                button.HoverImageUrl = _collapseButton.HoverImageUrl;
                button.PressedImageUrl = _collapseButton.PressedImageUrl;
            }
            _collapseButton = button;
            _collapseButton.SetupDefaultImages(CollapseBtnImageUrl, CollapseBtnImageUrlHovered, CollapseBtnImageUrlPressed);
        }

        #endregion //CollapseButton

        #region GroupingSettings

        /// <summary>
        /// Gets the grouping settings of the control.
        /// </summary>
        [NotifyParentProperty(true)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [LocalizedDescription("LD_WHDG_P_GroupingSettings")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public HierarchicalGridGroupingSettings GroupingSettings
        {
            get
            {
                // Public typed view of the explicit interface property. The as cast returns the
                // HierarchicalGridGroupingSettings instance created there.
                return ((IBand)this).GroupingSettings as HierarchicalGridGroupingSettings;
            }
        }

        GroupingSettings IBand.GroupingSettings
        {
            get
            {
                // Created lazily with this control as owner, and it starts tracking if the control
                // is already tracking view state.
                if (_groupingSettings == null)
                {
                    _groupingSettings = new HierarchicalGridGroupingSettings(this);
                    if (this.IsTrackingViewState)
                    {
                        ((IStateManager)_groupingSettings).TrackViewState();
                    }
                }
                return _groupingSettings;
            }
        }

        #endregion //GroupingSettings

        #region Tracking and Save/Load of ViewState

        #region TrackViewState

        protected override void TrackViewState()
        {
            // Base tracking runs first. Then only sub-objects that already exist start tracking;
            // each check avoids creating an empty object. Objects created later start tracking in
            // their own getters.
            base.TrackViewState();

            if (_columnsCollection != null)
            {
                ((IStateManager)this.Columns).TrackViewState();
            }

            if (HasBands)
            {
                ((IStateManager)Bands).TrackViewState();
            }

            if (this.BandHasBehaviors)
            {
                ((IStateManager)this.Behaviors).TrackViewState();
            }

            if (_groupingSettings != null)
            {
                ((IStateManager)this.GroupingSettings).TrackViewState();
            }
        }
        #endregion //TrackViewState

        #region LoadViewState

        /// <summary>
        /// The slots are read by position and must match the order in SaveViewState: base, columns,
        /// behaviors, bands, root view, postback flags. Reading Columns, Behaviors, Bands or
        /// AutoPostBackFlags creates them when their slot is not null.
        /// </summary>
        protected override void LoadViewState(object savedState)
        {
            // Expects the six-slot ArrayList built by SaveViewState. A null slot means that object
            // was absent at save time, and it is left untouched. After all slots are restored, the
            // bot loads client state for the bands, so the bands restored from slot 3 already
            // exist at that point.
            ArrayList stateObj = (ArrayList)savedState;
            base.LoadViewState(stateObj[0]);

            if (stateObj[1] != null)
            {
                ((IStateManager)this.Columns).LoadViewState(stateObj[1]);
            }
           
            if (stateObj[2] != null)
            {
                ((IStateManager)this.Behaviors).LoadViewState(stateObj[2]);
            }

            if (stateObj[3] != null)
            {
                ((IStateManager)Bands).LoadViewState(stateObj[3]);
            }

            // Restoring slot 4 goes through GridView, which creates the root grid if needed.
            if (stateObj[4] != null)
            {
                ((IStateManager)GridView).LoadViewState(stateObj[4]);
            }

            if (stateObj[5] != null)
            {
                ((IStateManager)this.AutoPostBackFlags).LoadViewState(stateObj[5]);
            }


            ((HierarchicalGridBot)RunBot).LoadClientStateForBands();
        }
        #endregion //LoadViewState

        #region SaveViewState

        protected override object SaveViewState()
        {
            // Always six entries in fixed order, with absent objects stored as null so later slots
            // keep their positions. Example: a control with no bands and no flags saves base,
            // columns, behaviors, null, grid, null. The checks use backing fields or Has
            // properties, so saving never creates objects.
            ArrayList allStates = new ArrayList();

            allStates.Add(base.SaveViewState());

            allStates.Add(_columnsCollection != null ? ((IStateManager)this.Columns).SaveViewState() : null);

            allStates.Add(this.BandHasBehaviors ? ((IStateManager)this.Behaviors).SaveViewState() : null);

            allStates.Add(this.HasBands ? ((IStateManager)Bands).SaveViewState() : null);

            allStates.Add(_gridView != null ? ((IStateManager)GridView).SaveViewState() : null);

            allStates.Add(_autoPostBackFlags != null ? ((IStateManager)this.AutoPostBackFlags).SaveViewState() : null);
            
            return allStates;
        } 
        #endregion //SaveViewState

        #endregion //Tracking and Save/Load of ViewState

        #region Private Methods

        /// <summary>
        /// The root band has nothing of its own to load. NotifyBandLoad still calls this before it
        /// visits the child bands.
        /// </summary>
        void IBand.OnLoad()
        {
        }

        /// <summary>
        /// Empty for the root band; NotifyBandUnload calls it before the child bands.
        /// </summary>
        void IBand.OnUnLoad()
        {
        }

        /// <summary>
        /// Defines templates for the different elements of the WebHierarchicalDataGrid. 
        /// </summary>
		[Browsable( false )]
		[LocalizedDescription("LD_P_Templates")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
		public System.Web.UI.ControlCollection Templates
		{
			get
			{
				// Templates are held by the root grid and read through GridView.
				return this.GridView.Templates;
			}
		}

		/// <summary>
        /// Gets/sets the template to be displayed when there are no rows.
        /// <para>This property corresponds to the <see cref="ContainerGrid"/> target of <see cref="WebHierarchicalDataGrid.Templates"/>.</para>
        /// </summary>
		[Browsable( false )]
        [PersistenceMode(PersistenceMode.InnerProperty)]
		public ITemplate EmptyRowsTemplate
		{
			get
			{
				// Stored on the root grid, which renders it.
				return this.GridView.EmptyRowsTemplate;
			}
			set
			{
				this.GridView.EmptyRowsTemplate = value;
			}
		}

		/// <summary>
		/// Gets/sets the template to be displayed when there is an error during data binding.
		/// <para>This property corresponds to the <see cref="ContainerGrid"/> target of <see cref="WebHierarchicalDataGrid.Templates"/>.</para>
		/// </summary>
		[Browsable( false )]
        [PersistenceMode(PersistenceMode.InnerProperty)]
		public ITemplate ErrorTemplate
		{
			get
			{
				// Stored on the root grid; DataBind's catch block asks the root grid to show an
				// error through InitErrorTemplate.
				return this.GridView.ErrorTemplate;
			}
			set
			{
				this.GridView.ErrorTemplate = value;
			}
		}

        protected virtual void GenerateHiddenCssClasses(IBand band)
        {
            // A CSS class is generated on full requests, or during this control's callback when
            // the column has none yet. AJAX postbacks that are not this control's callback skip
            // generation. Columns whose hidden setting is Default get nothing.
            foreach (ControlDataField column in band.Columns)
            {
                if (!AppSettings.IsAjaxPostBack || (RunBot.IsCallback && string.IsNullOrEmpty(column.HiddenCssClass)))
                {
                    if (column.HiddenInternal != DefaultableBoolean.Default)
                    {
                        // An explicit True registers a class whose rule is display:none; an
                        // explicit False registers one with an empty rule. The class name returned
                        // by the registry is stored on the column.
                        column.HiddenCssClass = AppSettings.AppStylingManager.CssRegistry.Add(string.Format("{0}", column.HiddenInternal == DefaultableBoolean.True ? "display:none;" : string.Empty), null);
                    }                                        
                }
            }

            // Child bands are processed recursively after the band's own columns.
            foreach (IBand childBand in band.Bands)
            {
                GenerateHiddenCssClasses(childBand);
            }
        }

        protected override void CallbackRender(CallbackObject callbackObject)
        {
            // Script descriptors for child grids are registered only when the root grid exists,
            // and before the base render runs.
            if (_gridView != null)
            {
                this.GridView.RegisterScriptDescriptorsForChildGrids();
            }
            

            base.CallbackRender(callbackObject);

            // After the base render, three entries are appended to the return list in a fixed
            // order: client state, the rendered HTML, then the style block.
            StringBuilder clientState = new StringBuilder();
            ((IClientState)RunBot).WriteClientState(clientState);
            callbackObject.ReturnList.Add(clientState.ToString());

            StringWriter sw = new StringWriter();
            HtmlTextWriter htmlWriter = new HtmlTextWriter(sw);

            // Contents are rendered into an in-memory writer rather than the response.
            RunBot.HandleRenderContents(htmlWriter, this.Renderer);

            callbackObject.ReturnList.Add(sw.ToString());
            // Hidden column classes are generated after the HTML is rendered but before the style
            // block is read, so any classes added here appear in that block.
            GenerateHiddenCssClasses(this);

            callbackObject.ReturnList.Add(BaseGrid.JavaScriptSerializer.Serialize(AppSettings.AppStylingManager.CssRegistry.GetStyleBlock(this.Page, false)));
        }


        internal void ProcessCallBack(string type, Dictionary<string, object> actionInfo)
        {

            // For moveCol, actionInfo carries bandAdr and a moveInfo dictionary holding
            // SourceColumn as a column key, and TargetIndex and OriginalIndex as ints.
            if (type == "moveCol")
            {
                IBand band = GetBandFromStringAddress(actionInfo["bandAdr"] as string);

                if (band != null)
                {
                    // Bands without columns ignore the request.
                    if (band.Columns.Count > 0)
                    {
                        var moveInfo = actionInfo["moveInfo"] as Dictionary<string, object>;
                        var column = band.Columns[(string)moveInfo["SourceColumn"]];
                        var targetIndex = (int)moveInfo["TargetIndex"];
                        var originalIndex = (int)moveInfo["OriginalIndex"];

                        // The event arguments carry the original index, captured before the move.
                        var ev = new ColumnMovingEventArgs(column, originalIndex);
                        // When moving right, the target still counts the source's own slot, so it
                        // is reduced by one. Example: from 1 to 4 gives visible index 3; moving
                        // left from 4 to 1 keeps 1.
                        if (targetIndex > originalIndex)
                        {
                            targetIndex--;
                        }
                        // The column is looked up again by its key before the index is assigned.
                        // ColumnMoved is then raised from this control's own list, with the band
                        // as sender.
                        band.Columns[column.Key].VisibleIndex = targetIndex;

                        OnColumnMoved(band, ev);
                    }
                }
            }
            else if (type == "resizeCol")
            {
                // resizeCol uses the same band address format as moveCol.
                IBand band = GetBandFromStringAddress(actionInfo["bandAdr"] as string);

                if (band != null)
                {
                    if (band.Columns.Count > 0)
                    {
                        var resizeInfo = actionInfo["resizeInfo"] as Dictionary<string, object>;
                        var column = band.Columns[(string)resizeInfo["SourceColumn"]];
                        // The new width comes from actionInfo's newSize, read as a pixel count,
                        // not from resizeInfo. Example: 150 becomes 150px.
                        var newWidth = Unit.Pixel((int)actionInfo["newSize"]);
                        // ResizedColumns holds column keys, and each key is looked up in the band.
                        // The resulting array keeps the same order as OriginalWidths.
                        var columns = (object[])resizeInfo["ResizedColumns"];
                        GridField[] cls = new GridField[columns.Length];
                        for (int i = 0; i < columns.Length; i++)
                        {
                            cls[i] = band.Columns[(string)columns[i]];
                        }
                        var originalWidths = (object[])resizeInfo["OriginalWidths"];
                        Unit[] ws = new Unit[originalWidths.Length];
                        for (int i = 0; i < originalWidths.Length; i++)
                        {
                            // Original widths arrive as strings and are parsed by Unit.Parse, for
                            // example "120px".
                            ws[i] = Unit.Parse((string)originalWidths[i]);
                        }

                        // The event arguments are built before any width changes, so they carry
                        // the old widths.
                        var ev = new ColumnResizingEventArgs(column, cls, ws);



                        // Every listed column gets the same new width; entries that came back null
                        // are skipped.
                        for (int i = 0; i < cls.Length; i++)
                        {
                            if(cls[i] != null)
                                cls[i].Width = newWidth;
                        }

                        // Raised from this control's own list with the band as sender, after the
                        // widths are applied.
                        OnColumnResized(band, ev);
                    }
                }
            }
        }

        private IBand GetBandFromStringAddress(string bandAdr)
        {
            // The address is a list of band indices separated by underscores. The first segment
            // always means this root band, and its value is ignored; each later segment indexes
            // into the previous band's Bands. Example: "0_2_1" yields the root, then its band 2,
            // then that band's band 1. A single segment returns the root.
            string[] indexAdresses = bandAdr.Split('_');
            IBand band = null;
            for (int i = 0; i < indexAdresses.Length; i++)
            {
                if (i == 0)
                {
                    band = this;
                }
                else
                {
                    band = band.Bands[int.Parse(indexAdresses[i])];
                }
            }

            return band;
        }

        /// <summary>
        /// Indicates support for optimized state serialization.
        /// </summary>
        protected internal override bool IsOptimizeCollectionsStateSupported
        {
            get
            {
                // Always true for this control.
                return true;
            }
        }

        #endregion //Private Methods

        #endregion //Methods

        #region Public Constants
        /// <summary>
        /// Default image file names for the expand and collapse buttons, passed to
        /// SetupDefaultImages.
        /// </summary>
        public const string ExpandBtnImageUrl = "ighg_Expand.gif";
        public const string ExpandBtnImageUrlHovered = "ighg_ExpandHover.gif";
        public const string ExpandBtnImageUrlPressed = "ighg_ExpandPressed.gif";
        public const string CollapseBtnImageUrl = "ighg_Collapse.gif";
        public const string CollapseBtnImageUrlHovered = "ighg_CollapseHover.gif";
        public const string CollapseBtnImageUrlPressed = "ighg_CollapsePressed.gif";
        #endregion //Public Constants

        #region Private Constants

        //Constants used for temporary keys
        private const string ENABLEAJAX = "HG0";
        /// <summary>
        /// Bot keys for the settings stored by the properties; each property uses its own key.
        /// Changing a key's text means values stored under the old key are no longer read.
        /// </summary>
        private const string AUTOGENERATECOLUMNS = "HG1"; 
        private const string ALTITEMCSS = "HG2"; 
        private const string FOOTERCAPTIONCSSCLASS = "HG3"; 
        private const string HEADERCAPTIONCSSCLASS = "HG4"; 
        private const string ITEMCSSCLASS = "HG5"; 
        private const string CELLSPACING = "HG6"; 
        private const string SHOWFOOTER = "HG7"; 
        private const string SHOWHEADER = "HG8"; 
        private const string AUTOGENERATEBANDS = "HG9"; 
        private const string EXPANDABLEAREACSSCLASS = "HG10"; 
        private const string MAXDATABINDDEPTH = "HG11"; 
        private const string KEY = "HG12"; 
        private const string ENABLERELATIVELAYOUT = "HG13";
        private const string EXPANSIONCOLUMNCSS = "HG14";
        private const string DEFAULTCOLUMNWIDTH = "HG15";
        private const string INITIALDATABINDDEPTH = "HG16";
        private const string DATAKEYFIELDS = "HG17";
        private const string INITIALEXPANDDEPTH = "HG18";
        private const string ISSELFREFERENCE = "HG19";      
        
        #endregion //Private Constants

        #region Public Events Dictionary Objects

        /// <summary>
        /// Identity keys for this control's own Events list, where only object identity matters.
        /// These two are the keys filled by the dual registration in ColumnMoved and ColumnResized
        /// and read by OnColumnMoved and OnColumnResized.
        /// </summary>
        internal static readonly object EventColumnMovedID = new object();
        internal static readonly object EventColumnResizedID = new object();
        
        /// <summary>
        /// Private keys for the events declared further down. Each is a distinct instance, so their
        /// handler lists never collide.
        /// </summary>
        private static readonly object EventGroupedColumnsChanging = new object();
        private static readonly object EventGroupedColumnsChanged = new object();
        private static readonly object EventRowIslandCreated = new object();
        private static readonly object EventRowIslandDataBinding = new object();
        private static readonly object EventRowIslandDataBound = new object();
        private static readonly object EventRowIslandsPopulating = new object();
        private static readonly object EventRowIslandsPopulated = new object();
        private static readonly object EventInitializeBand = new object();
        private static readonly object EventInitializeRow = new object();
        
        private static readonly object EventItemCommand = new object();
        private static readonly object EventHeaderCheckBoxClicked = new object();
        
        private static readonly object EventContainerGridDataBinding = new object();
        
        private static readonly object EventRowExpanded = new object();
        private static readonly object EventRowCollapsed = new object();

        private static readonly object EventGroupedRowInitialized = new object();
        #endregion //Public Events Dictionary Objects

        #region Fields

        #region Behaviors

        #region Behaviors - Methods

        #region ExpandAll
        /// <summary>
        /// Expands all the rows in the HierarchicalGrid.
        /// </summary>
        public void ExpandAll()
        {            
            // Only the root grid's top-level rows are visited; anything deeper depends on each
            // row's ExpandChildren.
            foreach (ContainerGridRecord row in this.GridView.Rows)
            {
                row.ExpandChildren();
            }
        }

        #endregion //ExpandAll

        #region CollapseAll

        /// <summary>
        /// Collapses all the rows in the HierarchicalGrid.
        /// </summary>
        public void CollapseAll()
        {
            // Only the root grid's top-level rows are visited, each calling CollapseChildren.
            foreach (ContainerGridRecord row in this.GridView.Rows)
            {
                row.CollapseChildren();
            }            
        }

        #endregion //CollapseAll

        #endregion //Behaviors - Methods

        #endregion //Behaviors

        #region DataGrid

        #region DataGrid - Properties

        #region BehaviorEvents
        /// <summary>
        /// Gets the object that notifies the behaviors about changes of the control's settings.
        /// </summary>
        [Browsable(false)]        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GridHierarchicalBehaviorEvents BehaviorEvents
        {
            get
            {
                // Created on first use, with this control as owner. The ShowFooter and ShowHeader
                // setters notify behaviors through this object.
                if (this._functionalEvents == null)
                {
                    this._functionalEvents = new GridHierarchicalBehaviorEvents(this);
                }
                return (GridHierarchicalBehaviorEvents)this._functionalEvents;
            }
        }
        private GridHierarchicalBehaviorEvents _functionalEvents;
        #endregion //BehaviorEvents

		#region EditorProviders

		/// <summary>
		/// Gets a collection of <see cref="EditorProvider"/> objects for this control.
		/// </summary>		
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[BandEditorBrowsable( false )]
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_P_EditorProviders")]
		[DefaultValueAttribute(null)]
		[NotifyParentProperty(true)]
		[MergableProperty(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor("Infragistics.Web.UI.Design.EditorProvidersUITypeEditor,Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor) )]
		[TypeConverter( "Infragistics.Web.UI.Design.ExpandableCollectionConverter,Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb" )]
		public EditorProviderCollection EditorProviders
		{
			get
			{
				// Editor providers belong to the root grid; reading them creates the grid if
				// needed.
				return GridView.EditorProviders;
			}

		}

		/// <summary>
		/// Gets a value indicating if EditorProviders have been defined.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HasEditorProviders
		{
			get
			{
				// Forwards the check to the root grid, creating it if needed.
				return GridView.HasEditorProviders;
			}
		}
		#endregion // EditorProviders

		/// <summary>
		/// Gets the <see cref="SlideFadeAnimation"/> property that determines the expand / collapse animations of the child bands.
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[BandEditorBrowsable( false )]
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_WHDG_P_ExpandCollapseAnimation")]
		[NotifyParentProperty(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public SlideFadeAnimation  ExpandCollapseAnimation 
		{ 
			get
			{
				// Created on first read, tied to the bot under the name ExpandCollapseAnimation,
				// with all four numeric arguments at 0.
				if(_expandCollapseAnimation == null)
				{
                    _expandCollapseAnimation = new SlideFadeAnimation(this.RunBot, "ExpandCollapseAnimation", 0, 0, 0, 0);
				}

				return this._expandCollapseAnimation;
			}
		}

		#region ShouldSerializeExpandCollapseAnimation

		/// <exclude/>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
        protected bool ShouldSerializeExpandCollapseAnimation()
		{
			// Serialized only when the animation was created and has non-default settings.
			return (_expandCollapseAnimation != null && _expandCollapseAnimation.IsEmpty == false);
		}
		#endregion //ShouldSerializeExpandCollapseAnimation

		#region ResetExpandCollapseAnimation

		/// <exclude/>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void ResetExpandCollapseAnimation()
		{
			// Resets only when there is something to reset, so the animation is not created just
			// to be reset.
			if(this.ShouldSerializeExpandCollapseAnimation()) this.ExpandCollapseAnimation.Reset();
		}

		#endregion //ResetExpandCollapseAnimation

		#region AltItemCssClass
		/// <summary>
		/// Gets/sets the CSS class to control the rendering of alternate items.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WDG_P_AltItemCssClass")]
		[DefaultValue("")]
		public string AltItemCssClass
		{
			get
			{				
				// The CSS class settings in this region are stored in the bot, each with an empty
				// string default.
				return this.RunBot.GetValue(ALTITEMCSS, string.Empty);
			}
			set
			{
				this.RunBot.SetValue(ALTITEMCSS, value);
			}
		}

		#endregion //AltItemCssClass

		#region FooterCaptionCssClass
		
		/// <summary>
		/// Gets/sets the name of the cascading style sheet (CSS) class.
		/// <para>This class is rendered for the CaptionLabel of the Footer row.</para>
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WDG_P_FooterCssClass")]
		[DefaultValue("")]
		public string FooterCaptionCssClass
		{
			get
			{				
				return this.RunBot.GetValue(FOOTERCAPTIONCSSCLASS, string.Empty);
			}
			set
			{
				this.RunBot.SetValue(FOOTERCAPTIONCSSCLASS, value);
			}
		}
		#endregion //FooterCaptionCssClass

		#region HeaderCaptionCssClass
		
		/// <summary>
		/// Gets/sets the name of the cascading style sheet (CSS) class.
		/// <para>This class is rendered for the CaptionLabel of the Header row.</para>
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WDG_P_HeaderCssClass")]
		[DefaultValue("")]
		public string HeaderCaptionCssClass
		{
			get
			{				
				return this.RunBot.GetValue(HEADERCAPTIONCSSCLASS, string.Empty);
			}
			set
			{
				this.RunBot.SetValue(HEADERCAPTIONCSSCLASS, value);
			}
		}
		#endregion //HeaderCaptionCssClass

		#region ItemCssClass
		/// <summary>
		/// Gets/sets the CSS class to control the rendering of items.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WDG_P_ItemCssClass")]
		[DefaultValue("")]
		public string ItemCssClass
		{
			get
			{				
				return this.RunBot.GetValue(ITEMCSSCLASS, string.Empty);
			}
			set
			{
				this.RunBot.SetValue(ITEMCSSCLASS, value);
			}
		}
		#endregion //ItemCssClass		
		
		#region ExpandableAreaCssClass		
		/// <summary>
		/// Gets/sets the CSS class that applied to the area containing the child bands row.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WHDG_P_ExpandableAreaCssClass")]
		[DefaultValue("")]
		public string ExpandableAreaCssClass
		{
			get
			{				
				return this.RunBot.GetValue(EXPANDABLEAREACSSCLASS, string.Empty);
			}
			set
			{
				this.RunBot.SetValue(EXPANDABLEAREACSSCLASS, value);
			}
		}
		#endregion //ExpandableAreaCssClass

		#region ExpansionColumnCss
		/// <summary>
		/// Gets/sets the CSS class applied to the expansion column.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WHDG_P_ExpansionColumnCss")]
		[DefaultValue("")]
		public string ExpansionColumnCss
		{
			get
			{				
				return this.RunBot.GetValue(EXPANSIONCOLUMNCSS, string.Empty);
			}
			set
			{
				this.RunBot.SetValue(EXPANSIONCOLUMNCSS, value);
			}
		}
		#endregion //ExpansionColumnCss

		#region DefaultColumnWidth

		/// <summary>
		/// Gets or sets the default value for the Width property of <see cref="GridField"/>. 
		/// </summary>
		/// <remarks>
		/// <p class="note"><b>Note(s):</b> Negative values raise an exception.</p>
		/// </remarks>		
		[LocalizedDescription("LD_WDG_P_DefaultColumnWidth")]
        [NotifyParentProperty(true)]
		[DefaultValue(typeof(Unit), "")]
		public Unit DefaultColumnWidth
		{
			get
			{
				return this.RunBot.GetValue(DEFAULTCOLUMNWIDTH, Unit.Empty);
			}
			set
			{
				// Only negative values are refused. Example: -5px throws, while Unit.Empty has
				// Value 0 and is accepted.
				if (value.Value < 0)
				{
					throw new Exception(SR.GetString("WDG_DefaultColumnWidth_Exception"));
				}

				this.RunBot.SetValue(DEFAULTCOLUMNWIDTH, value);
			}
		}
		#endregion //DefaultColumnWidth

		#region CellSpacing
		/// <summary>
		/// Gets or sets the spacing between the cells of the grid.
		/// </summary>	
		[LocalizedCategory("LC_Appearance")]
        [LocalizedDescription("LD_WDG_P_CellSpacing")]		
		[DefaultValue(0)]
		public int CellSpacing
		{
			get
			{
				// Default 0; the value is stored as is, with no range check.
				return this.RunBot.GetValue(CELLSPACING, 0);
			}
			set
			{
				this.RunBot.SetValue(CELLSPACING, value);
			}
		}
		#endregion //CellSpacing

		#region ShowFooter

		/// <summary>
		/// Gets or sets whether the HierarchicalGrid shows a footer area.
		/// </summary>
        [LocalizedDescription("LD_Band_P_ShowFooter")]
		[LocalizedCategory("LC_Layout")]
		[NotifyParentProperty(true)]
		[DefaultValue(false)]
		public bool ShowFooter
		{
			get
			{
				return this.RunBot.GetValue(SHOWFOOTER, false);
			}
			set
			{
				// The value is stored before behaviors are notified, so they read the new setting.
				this.RunBot.SetValue(SHOWFOOTER, value);
			    BehaviorEvents.OnShowFooterChanged(this);
			}
		}

		#endregion //ShowFooter

		#region ShowHeader
		/// <summary>
		/// Gets or sets whether the HierarchicalGrid shows a header area.
		/// </summary>
		[LocalizedCategory("LC_Layout")]
		[LocalizedDescription("LD_Band_P_ShowHeader")]
		[DefaultValue(true)]
		[NotifyParentProperty(true)]
		public bool ShowHeader
		{
			get
			{				
				return this.RunBot.GetValue(SHOWHEADER, true);
			}
			set
			{
				// Stored first, then behaviors are told the header setting changed, as in
				// ShowFooter.
				this.RunBot.SetValue(SHOWHEADER, value);
				BehaviorEvents.OnShowHeaderChanged(this);
			}
		}
		#endregion //ShowHeader

		#region EnableDataViewState


		/// <summary>
		/// Gets or sets the value that determines whether the view state of the data will be stored when the control is posted back.
		/// </summary>
		[LocalizedCategory("LC_Data")]
		[LocalizedDescription("LD_WDG_P_EnableDataViewState")]
		[DefaultValue(false)]
		[BandEditorBrowsable( false )]
		[Infragistics.Web.UI.Framework.Persistence.PersistenceIgnore()]
		public bool EnableDataViewState
		{
			get
			{
				// Kept in the control's ViewState rather than the bot, and an unset entry reads as
				// false.
				object obj = this.ViewState["EnableDataViewState"];
				if(obj == null)
				{
					return false;
				}
				return (bool)obj;
			}
			set
			{
				this.ViewState["EnableDataViewState"] = value;				
			}
		}
		#endregion //EnableDataViewState


		#endregion //DataGrid - Properties
        
        #region EnableRelativeLayout

        /// <summary>
        /// Specifies whether columns will stretch to fill horizontal available space.
        /// </summary>
        /// <remarks>Column widths are still specified as pixels but they will stretch depending on the view width.</remarks>
        /// <value>true - columns will stretch or shrink to fill the grid view client area</value>        
        [LocalizedCategory("LC_Layout")]
        [BandEditorBrowsable( false )]
		[LocalizedDescription("LD_WDG_P_EnableRelativeLayout")]		
		[DefaultValue(false)]
        public virtual bool EnableRelativeLayout
        {
            get
            {
                // Default false; stored in the bot like the other layout settings.
                return this.RunBot.GetValue(ENABLERELATIVELAYOUT, false);
            }
            set
            {
                this.RunBot.SetValue(ENABLERELATIVELAYOUT, value);
            }
        }
        #endregion //EnableRelativeLayout

        #region Width
        public override System.Web.UI.WebControls.Unit Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                // The control keeps the width as given. The root grid gets 100% when the width is
                // a percentage, so it fills the control, and the same absolute width otherwise.
                // Example: 80% gives the control 80% and the grid 100%; 500px gives both 500px.
                base.Width = value;
                if (value.Type == System.Web.UI.WebControls.UnitType.Percentage)
                {
                    GridView.Width = Unit.Percentage(100);
                }
                else
                    GridView.Width = value;
            }
        }
        #endregion //Width

        #region Height
        public override System.Web.UI.WebControls.Unit Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                // Same rule as Width: a percentage height makes the root grid 100% tall, and any
                // other unit is copied to it.
                base.Height = value;
                if (value.Type == System.Web.UI.WebControls.UnitType.Percentage)
                {
                    GridView.Height = Unit.Percentage(100);
                }
                else
                    GridView.Height = value;
            }
        }
        #endregion //Height



        #region BandEditorBrowsable

        #region StyleSetPath

		[BandEditorBrowsable(false)]
        public override string StyleSetPath
        {
            // Pass-through override whose purpose is to carry the attribute that keeps this
            // setting out of the band editor. The overrides that follow, up to AccessKey, work the
            // same way.
            get
            {
                return base.StyleSetPath;
            }
            set
            {
                base.StyleSetPath = value;
            }
        }

        #endregion //StyleSetPath

        #region StyleSetName

		[BandEditorBrowsable(false)]
        public override string StyleSetName
        {
            get
            {
                return base.StyleSetName;
            }
            set
            {
                base.StyleSetName = value;
            }
        }

        #endregion //StyleSetName

        #region Enabled

		[BandEditorBrowsable(false)]
		public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
            }
        }
        #endregion //Enabled

        #region EnableTheming

		[BandEditorBrowsable(false)]
        public override bool EnableTheming
        {
            get
            {
                return base.EnableTheming;
            }
            set
            {
                base.EnableTheming = value;
            }
        }

        #endregion //EnableTheming

        #region EnableViewState

		[BandEditorBrowsable(false)]
        public override bool EnableViewState
        {
            get
            {
                return base.EnableViewState;
            }
            set
            {
                base.EnableViewState = value;
            }
        }

        #endregion //EnableViewState

        #region Visible
		[BandEditorBrowsable(false)]
        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }
        #endregion //Visible

        #region DataSourceID

        [BandEditorBrowsable(false)]
        public override string DataSourceID
        {
            get
            {
                return base.DataSourceID;
            }
            set
            {
                base.DataSourceID = value;
            }
        }

        #endregion //DataSourceID
        
        #region ID

        [BandEditorBrowsable(false)]
        public override string ID
        {
            get
            {
                return base.ID;
            }
            set
            {
                base.ID = value;
            }
        }
        #endregion //ID

        #region AccessKey

        [BandEditorBrowsable(false)]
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

        #region BackColor

        [BandEditorBrowsable(false)]
        public override Color BackColor
        {
            // From here the style properties are forwarded to the root grid instead of the base
            // control, so the control's own style stays unchanged. Reading them creates the root
            // grid.
            get
            {
                return this.GridView.BackColor;
            }
            set
            {
                this.GridView.BackColor = value;
            }
        }

        #endregion //BackColor

        #region BorderColor

        [BandEditorBrowsable(false)]
        public override Color BorderColor
        {
            get
            {
                return this.GridView.BorderColor;
            }
            set
            {
                this.GridView.BorderColor = value;
            }
        }

        #endregion //BorderColor

        #region BorderStyle

        [BandEditorBrowsable(false)]
        public override BorderStyle BorderStyle
        {
            get
            {
                return this.GridView.BorderStyle;
            }
            set
            {
                this.GridView.BorderStyle = value;
            }
        }
        #endregion //BorderStyle

        #region BorderWidth

        [BandEditorBrowsable(false)]
        public override Unit BorderWidth
        {
            get
            {
                return this.GridView.BorderWidth;
            }
            set
            {
                this.GridView.BorderWidth = value;
            }
        }
        #endregion //BorderWidth

        #region CssClass

        [BandEditorBrowsable(false)]
        public override string CssClass
        {
            get
            {
                return this.GridView.CssClass;
            }
            set
            {
                this.GridView.CssClass = value;
            }
        }
        #endregion //CssClass

        #region Font

        [BandEditorBrowsable(false)]
        public override FontInfo Font
        {
            get
            {
                // Read-only; callers change the root grid's FontInfo returned here.
                return this.GridView.Font;
            }
        }

        #endregion //Font

        #region ForeColor

        [BandEditorBrowsable(false)]
        public override System.Drawing.Color ForeColor
        {
            get
            {
                return this.GridView.ForeColor;
            }
            set
            {
                this.GridView.ForeColor = value;
            }
        }
        #endregion //ForeColor

        #region SkinID

        [BandEditorBrowsable(false)]
        public override string SkinID
        {
            get
            {
                // The skin is applied to the root grid, not to this control.
                return this.GridView.SkinID;
            }
            set
            {
                this.GridView.SkinID = value;
            }
        }
        #endregion //SkinID

        #region TabIndex

        [BandEditorBrowsable(false)]
        public override short TabIndex
        {
            get
            {
                // Tab order is read from and written to the root grid.
                return this.GridView.TabIndex;
            }
            set
            {
                this.GridView.TabIndex = value;
            }
        }
        #endregion //TabIndex

        #region ToolTip
        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string ToolTip
        {
            get
            {
                // Pass-through that hides the tooltip from editors and from designer
                // serialization.
                return base.ToolTip;
            }
            set
            {
                base.ToolTip = value;
            }
        }
        #endregion //ToolTip

        #endregion //BandEditorBrowsable
        #endregion //DataGrid

        #region Band

        #region Band - Members

        System.Collections.IList IBand.OwnerCollection
        {
            get
            {
                // The root band belongs to no collection, so it has no owner list.
                return null;
            }
        }

        #endregion //Band - Members

        #region Properties        

        #region DataKeyFields
        /// <summary>
        /// Gets or sets the set of key fields that uniquely identifies each rows.
        /// </summary>
        [LocalizedCategory("LC_Data")]
        [LocalizedDescription("LD_WDG_P_DataKeyFields")]
        [Editor("Infragistics.Web.UI.Design.BandSchemaDropDownUITypeEditor,Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [DefaultValue("")]
        public virtual string DataKeyFields
        {
            get
            {
                // Comma-separated key field names. FillBand fills this from the primary key when
                // it is empty, and ValidateBand requires it on bands with children while
                // InitialDataBindDepth is above -1.
                return this.RunBot.GetValue(DATAKEYFIELDS, string.Empty);
            }
            set
            {
                this.RunBot.SetValue(DATAKEYFIELDS, value);
            }
        }
        #endregion //DataKeyFields

        #region DataMember
        public override string DataMember
        {
            get
            {
                // FillBand never overwrites the root's DataMember; FillBands uses it to pick the
                // root schema view.
                return base.DataMember;
            }
            set
            {
                base.DataMember = value;
            }
        }
        #endregion //DataMember

        #region IsSelfReference

        /// <summary>
        /// Gets or sets whether the band is a level in a recursive (self-referencing) hierarchy of the HierarchicalGrid.
        /// </summary>
        [LocalizedCategory("LC_Data")]
        [LocalizedDescription("LD_WHDG_P_IsSelfReference")]
        [DefaultValue(false)]
        public virtual bool IsSelfReference
        {
            get
            {
                // FillBand overwrites this from the schema whenever bands are generated.
                return this.RunBot.GetValue(ISSELFREFERENCE, false);
            }
            set
            {
                this.RunBot.SetValue(ISSELFREFERENCE, value);
            }
        }
        #endregion //IsSelfReference

        #region HasColumns
        /// <summary>
        /// Gets an object indicating if the <see cref="GridFieldCollection"/> is set.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasColumns
        {
            get
            {
                // True once Columns has been read, even if no column was added.
                return (this._columnsCollection != null);
            }
        }
        #endregion //HasColumns

        #region Columns

		#region ShouldSerializeColumns

		/// <exclude/>
		protected bool ShouldSerializeColumns()
		{
			// Always true, so the Columns collection is always persisted.
			return true;
		}

		#endregion //ShouldSerializeColumns

		/// <summary>
		/// Gets a collection of <see cref="GridField"/> objects. Columns form are used to define the layout of each record in the <see cref="WebHierarchicalDataGrid"/>.
		/// </summary>
        [Editor("Infragistics.Web.UI.Design.BandColumnsTypeEditor,Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [MergableProperty(false)]
        [LocalizedCategory("LC_Layout")]
        [LocalizedDescription("LD_WDG_P_Columns")]
        public GridFieldCollection Columns
        {
            get
            {
                // Created on first read, tied to this control as its band, and tracking if the
                // control already is.
                if (_columnsCollection == null)
                {
                    _columnsCollection = new GridFieldCollection();
                    _columnsCollection.Band = this;

                    if (this.IsTrackingViewState)
                    {
                        ((IStateManager)_columnsCollection).TrackViewState();
                    }
                }

                return _columnsCollection;
            }
        }
        #endregion //Columns

        #region Rows
        /// <summary>
        /// Gets a collection of <see cref="GridRecord"/> objects, each representing an individual record in the <see cref="WebHierarchicalDataGrid"/>.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GridRecordCollection Rows
        {
            get
            {
                // Rows are those of the root grid, so this lists top-level records only.
                return this.GridView.Rows;
            }
        }
        #endregion //Rows

        #region Behaviors
        /// <summary>
        /// Gets a collection of Behavior objects. For more information, see Behaviors.
        /// </summary>
        [Editor("Infragistics.Web.UI.Design.BandBehaviorsTypeEditor,Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[NotifyParentProperty(true)]
		[MergableProperty(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter("Infragistics.Web.UI.Design.ExpandableCollectionConverter,Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb")]
        [LocalizedCategory("LC_Behavior")]
        [LocalizedDescription("LD_P_Behaviors")]
        [DefaultValue(null)]
        public Behaviors Behaviors
        {
            get
            {
                // Created on first read with this control as owner. From then on BandHasBehaviors
                // is true, and SaveViewState and the empty row island lookup depend on that.
                if(_behaviors == null)
                {
					_behaviors = new BandBehaviors();
                    _behaviors.Owner = this;

                    if (this.IsTrackingViewState)
                    {
                        ((IStateManager)_behaviors).TrackViewState();
                    }
                }

                return _behaviors;                
            }
        }

		/// <summary>
		/// Gets a boolean value indicating if the Behavior collection has any <see cref="GridBehavior"/>s set.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool BandHasBehaviors
		{
			get
			{
				// True once the collection object exists, even if it is empty.
				return (this._behaviors != null);
			}
		}
        #endregion //Behaviors

        #region DataSource
        /// <summary>
		/// Gets a boolean value indicating if the HierarchicalGrid has any DataSource set.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasDataSource
        {
            get
            {
                // True when DataSourceID is non-empty or DataSource is set; DataBind rejects the
                // case where both are.
                return !string.IsNullOrEmpty(this.DataSourceID) || this.DataSource != null;
            }
        }
        #endregion //DataSource

        #region Key

        /// <summary>
        /// Gets or sets the Key Identifier of the HierarchicalGrid Band. It is a unique identifier.
        /// </summary>
        [LocalizedCategory("LC_Data")]
        [LocalizedDescription("LD_WHDG_P_Key")]
        [DefaultValue("")]
        public string Key
        {
            get
            {
                // Empty by default; FillBand sets it from the schema view's DataMember when it is
                // still empty.
                return this.RunBot.GetValue(KEY, string.Empty);
            }
            set
            {
                this.RunBot.SetValue(KEY, value);                
            }
        }
        #endregion //Key

        #region BandIndexAddress

        string IBand.BandIndexAddress
        {
            // The root's address. GetBandFromStringAddress treats the first segment as this band
            // regardless of its value.
            get { return "0"; }
        }

        #endregion //BandIndexAddress

        #endregion //Properties

        #endregion //Band

        #endregion //Fields

        #region DataGrid

        #region AjaxIndicator
        /// <summary>
        /// Gets a reference to the <see cref="AjaxIndicator"/> object.
        /// </summary>
        /// <remarks>
        /// <p class="body">An Ajax Indicator is a visual cue that appears in response to Ajax requests. It can aid the knowledge of the user on status of these requests.</p>
        /// </remarks>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [NotifyParentProperty(true)]
        [BandEditorBrowsable(false)]
        [LocalizedCategory("LC_Behavior")]
        [LocalizedDescription("LD_WDG_P_AjaxIndicator")]
        public AjaxIndicator AjaxIndicator
        {
            get
            {
                // The indicator is owned by the bot.
                return RunBot.AjaxIndicator;
            }
        }

        /// <summary>
        /// Determines whether the <see cref="AjaxIndicator"/> should be serialized in HTML.
        /// </summary>
        /// <returns>True if the AjaxIndicator should be serialized.</returns>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        protected bool ShouldSerializeAjaxIndicator()
        {
            // Serialized only when the indicator holds non-default settings.
            return !this.AjaxIndicator.IsEmpty;
        }

        /// <summary>
        /// Resets the properties of the <see cref="AjaxIndicator"/> to their initial states.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void ResetAjaxIndicator()
        {
            // Restores the indicator's initial settings.
            this.AjaxIndicator.Reset();
        }
        #endregion //AjaxIndicator

        #region DataBindings
        /// <exclude/>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Infragistics.Web.UI.Framework.Data.DataBindingCollection DataBindings
        {
            get
            {
                // Always null, so no data bindings collection is offered.
                return null;
            }
        }
        #endregion //DataBindings

        #region EnsureChildControls
        /// <exclude/>
        protected override void EnsureChildControls()
        {
            // After the base runs, the root grid is created if no member has created it yet, so
            // the child control tree always contains it.
            base.EnsureChildControls();
            if (_gridView == null)
                CreateGridView();
        }

        #endregion //EnsureChildControls

        #region EnsureDataBound

        protected override void EnsureDataBound()
        {
            // A pending binding with a directly assigned DataSource is handled by this class's
            // DataBind. Every other case, including DataSourceID, goes to the base logic.
            if (this.RequiresDataBinding && this.DataSource != null)
            {
                this.DataBind();
            }
            else
            {
                base.EnsureDataBound();
            }
        }
        #endregion //EnsureDataBound

        #region Events


        // events for grouping

        #region GroupedColumnsChanging

        /// <summary>
        /// Event raised when a collection of grouped columns is about to be changed.
        /// </summary>		
        [LocalizedCategory("LC_Data")]
        [LocalizedDescription("LD_WHDG_E_GroupedColumnsChanging")]
        public event GroupedColumnsChangingEventHandler GroupedColumnsChanging
        {
            add
            {
                // The grouping events use this control's own Events list, not the root grid's.
                base.Events.AddHandler(EventGroupedColumnsChanging, value);
            }
            remove
            {
                base.Events.RemoveHandler(EventGroupedColumnsChanging, value);
            }
        }

        /// <summary>
        /// Raises the <see cref="GroupedColumnsChanging"/> event. Returns true if the event is canceled.
        /// </summary>
        protected internal virtual bool OnGroupedColumnsChanging(IBand band, GroupByChangeAction action, GroupedColumn[] effectedColumns)
        {
            // The overload without a position passes -1 as newIndex.
            return OnGroupedColumnsChanging(band, action, effectedColumns, -1);
        }

        /// <summary>
        /// Raises the <see cref="GroupedColumnsChanging"/> event. Returns true if the event is canceled.
        /// </summary>
		protected internal virtual bool OnGroupedColumnsChanging(IBand band, GroupByChangeAction action, GroupedColumn[] effectedColumns, int newIndex)
        {
			// With no handlers attached, nothing is raised and false (not cancelled) is returned.
			// Otherwise the result is the Cancel value the handlers leave in the arguments.
			if (this.Events[EventGroupedColumnsChanging] != null)
			{
			    GroupedColumnsChangingEventArgs e = new GroupedColumnsChangingEventArgs(band, action, effectedColumns, newIndex);
				((GroupedColumnsChangingEventHandler)(this.Events[EventGroupedColumnsChanging])).Invoke(this, e);
                return e.Cancel;
			}
			return false;
		}

        #endregion //GroupedColumnsChanging

        #region GroupedColumnsChanged

        /// <summary>
        /// Event raised after a collection of grouped columns has changed.
        /// </summary>		
        [LocalizedCategory("LC_Data")]
        [LocalizedDescription("LD_WHDG_E_GroupedColumnsChanged")]
        public event GroupedColumnsChangedEventHandler GroupedColumnsChanged
        {
            add
            {
                base.Events.AddHandler(EventGroupedColumnsChanged, value);
            }
            remove
            {
                base.Events.RemoveHandler(EventGroupedColumnsChanged, value);
            }
        }

        /// <summary>
        /// Raises the <see cref="GroupedColumnsChanged"/> event. 
        /// </summary>
        protected internal virtual void OnGroupedColumnsChanged(IBand band, GroupByChangeAction action)
        {
            // Raised only when handlers exist; it returns nothing, so it cannot cancel.
            if (this.Events[EventGroupedColumnsChanged] != null)
            {
                GroupedColumnsChangedEventArgs e = new GroupedColumnsChangedEventArgs(band, action);
                ((GroupedColumnsChangedEventHandler)(this.Events[EventGroupedColumnsChanged])).Invoke(this, e);
            }
        }
        #endregion //GroupedColumnsChanged       

        #region RowIslandCreated

        /// <summary>
        /// Event raised after a <see cref="ContainerGrid"/> object has been created in response to
        /// binding or rebinding to a data source for the <see cref="WebHierarchicalDataGrid"/> object.
        /// </summary>		
        [LocalizedCategory("LC_Data")]
        [LocalizedDescription("LD_WHDG_E_RowIslandCreated")]
        public event RowIslandEventHandler RowIslandCreated
        {
            add
            {
                base.Events.AddHandler(EventRowIslandCreated, value);
            }
            remove
            {
                base.Events.RemoveHandler(EventRowIslandCreated, value);
            }
        }

        /// <summary>
        /// Raises the <see cref="RowIslandCreated"/> event.
        /// </summary>
        protected internal virtual void OnRowIslandCreated(RowIslandEventArgs e)
        {
            // CreateGridView raises this for the root grid, with this control as sender.
            if (this.Events[EventRowIslandCreated] != null)
            {
                ((RowIslandEventHandler)(this.Events[EventRowIslandCreated])).Invoke(this, e);
            }
        }


        #endregion //RowIslandCreated

        #region RowIslandDataBinding

        /// <summary>
        /// Event raised when RowIsland object is about to handle the DataBinding event.
        /// </summary>		
        [LocalizedCategory("LC_Data")]
        [LocalizedDescription("LD_WHDG_E_RowIslandDataBinding")]
        public event RowIslandEventHandler RowIslandDataBinding
        {
            add
            {
                base.Events.AddHandler(EventRowIslandDataBinding, value);
            }
            remove
            {
                base.Events.RemoveHandler(EventRowIslandDataBinding, value);
            }
        }

        /// <summary>
        /// Raises the <see cref="RowIslandDataBinding"/> event.
        /// </summary>
        protected internal virtual void OnRowIslandDataBinding(RowIslandEventArgs e)
        {
            // The island arguments are passed through unchanged, with this control as sender.
            if (this.Events[EventRowIslandDataBinding] != null)
            {
                ((RowIslandEventHandler)(this.Events[EventRowIslandDataBinding])).Invoke(this, e);
            }
        }

        #endregion //RowIslandDataBinding

        #region RowIslandDataBound

        /// <summary>
        /// Event raised when RowIsland object has handled the DataBinding event.
        /// </summary>		
        [LocalizedCategory("LC_Data")]
        [LocalizedDescription("LD_WHDG_E_RowIslandDataBound")]
        public event RowIslandEventHandler RowIslandDataBound
        {
            add
            {
                base.Events.AddHandler(EventRowIslandDataBound, value);
            }
            remove
            {
                base.Events.RemoveHandler(EventRowIslandDataBound, value);
            }
        }

        /// <summary>
        /// Raises the <see cref="RowIslandDataBound"/> event.
        /// </summary>
        protected internal virtual void OnRowIslandDataBound(RowIslandEventArgs e)
        {
            // Raised only when handlers exist, with this control as sender.
            if (this.Events[EventRowIslandDataBound] != null)
            {
                ((RowIslandEventHandler)(this.Events[EventRowIslandDataBound])).Invoke(this, e);
            }
        }
        #endregion //RowIslandDataBound       

        #region RowIslandsPopulating

        /// <summary>
        /// Event raised when rows are about to be populated.
        /// </summary>		
        [LocalizedCategory("LC_Data")]
        [LocalizedDescription("LD_WHDG_E_RowIslandsPopulating")]
        public event ContainerRowCancelEventHandler RowIslandsPopulating
        {
            add
            {
                base.Events.AddHandler(EventRowIslandsPopulating, value);
            }
            remove
            {
                base.Events.RemoveHandler(EventRowIslandsPopulating, value);
            }
        }

        /// <summary>
        /// Raises the <see cref="RowIslandsPopulating"/> event.
        /// </summary>
        protected internal virtual bool OnEventRowIslandsPopulating(ContainerRowCancelEventArgs e)
        {
            // Returns true when a handler cancelled, and false when none are attached.
            if (this.Events[EventRowIslandsPopulating] != null)
            {
                ((ContainerRowCancelEventHandler)(this.Events[EventRowIslandsPopulating])).Invoke(this, e);
                return e.Cancel;
            }
            return false;
        }

        #endregion //RowIslandsPopulating

        #region RowIslandsPopulated

        /// <summary>
        /// Event raised when rows have been populated.
        /// </summary>		
        [LocalizedCategory("LC_Data")]
        [LocalizedDescription("LD_WHDG_E_RowIslandsPopulated")]
        public event ContainerRowEventHandler RowIslandsPopulated
        {
            add
            {
                base.Events.AddHandler(EventRowIslandsPopulated, value);
            }
            remove
            {
                base.Events.RemoveHandler(EventRowIslandsPopulated, value);
            }
        }

        /// <summary>
        /// Raises the <see cref="RowIslandsPopulated"/> event.
        /// </summary>
        protected internal virtual void OnEventRowIslandsPopulated(ContainerRowEventArgs e)
        {
            // Raised only when handlers exist; no cancel result is returned.
            if (this.Events[EventRowIslandsPopulated] != null)
            {
                ((ContainerRowEventHandler)(this.Events[EventRowIslandsPopulated])).Invoke(this, e);
            }
        }

        #endregion //RowIslandsPopulated

        #region InitializeBand

        /// <summary>
        /// Event raised after a <see cref="Band"/> object has been created in response to
        /// binding or rebinding to a data source for the <see cref="WebHierarchicalDataGrid"/> object.
        /// </summary>		
        [LocalizedCategory("LC_Data")]
        [LocalizedDescription("LD_WHDG_E_InitializeBand")]
        public event InitializeBandEventHandler InitializeBand
        {
            add
            {
                base.Events.AddHandler(EventInitializeBand, value);
            }
            remove
            {
                base.Events.RemoveHandler(EventInitializeBand, value);
            }
        }

        /// <summary>
        /// Raises the <see cref="InitializeBand"/> event.
        /// </summary>
        protected internal virtual void OnInitializeBand(BandEventArgs e)
        {
            // InitBand calls this for every existing band before data is read, and FillBand calls
            // it for each band it creates afterwards. A generated band is therefore first reported
            // from FillBand.
            if (this.Events[EventInitializeBand] != null)
            {
                ((InitializeBandEventHandler)(this.Events[EventInitializeBand])).Invoke(this, e);
            }
        }

        #endregion //InitializeBand

        #region InitializeRow


        /// <summary>
        /// Event raised immediately before displaying each row in the <see cref="WebHierarchicalDataGrid"/>.
        /// </summary>		
        /// <remarks><p class="body">The <see cref="InitializeRow"/> event enables you to access each row in a <see cref="WebHierarchicalDataGrid"/> before it is displayed.</p></remarks>
        [LocalizedCategory("LC_Data")]
        [LocalizedDescription("LD_WHDG_E_InitializeRow")]
        public event InitializeRowEventHandler InitializeRow
        {
            add
            {
                base.Events.AddHandler(EventInitializeRow, value);
            }
            remove
            {
                base.Events.RemoveHandler(EventInitializeRow, value);
            }
        }

        /// <summary>
        /// Raises the <see cref="InitializeRow"/> event.
        /// </summary>
        /// <param name="e">A <see cref="RowEventArgs"/> that contains the event data.</param>
        protected internal virtual void OnInitializeRow(RowEventArgs e)
        {
            // The handler check is made through HandlesInitializeRow, an internal property that
            // can be tested without building event arguments.
            if (this.HandlesInitializeRow)
            {
                ((InitializeRowEventHandler)(this.Events[EventInitializeRow])).Invoke(this, e);
            }
        }

        internal bool HandlesInitializeRow
        {
            get
            {
                // True while at least one InitializeRow handler is attached.
                return this.Events[EventInitializeRow] != null;
            }
        }

        #endregion //InitializeRow

        #region ItemCommand

        /// <summary>
        /// Event raised when user clicks the button on the Item area of the <see cref="WebHierarchicalDataGrid"/>.
        /// </summary>
        [LocalizedCategory("LC_Behavior")]
        [LocalizedDescription("LD_WDG_E_ItemCommand")]
        public event ItemCommandEventHandler ItemCommand
        {
            add
            {
                base.Events.AddHandler(EventItemCommand, value);
            }
            remove
            {
                base.Events.RemoveHandler(EventItemCommand, value);
            }
        }

        /// <summary>
        /// Raises the <see cref="ItemCommand"/> event.
        /// </summary>
        /// <param name="e">A <see cref="HandleCommandEventArgs"/> that contains the event data.</param>
        protected internal virtual bool OnItemCommand(HandleCommandEventArgs e)
        {
            // Returns e.Handled as the handlers leave it, and false when none are attached.
            if (this.HandlesItemCommand)
            {
                ((ItemCommandEventHandler)(this.Events[EventItemCommand])).Invoke(this, e);
                return e.Handled;
            }

            return false;
        }

        internal bool HandlesItemCommand
        {
            get
            {
                return this.Events[EventItemCommand] != null;
            }
        }

        #endregion //ItemCommand

        #region HeaderCheckBoxClicked

        /// <summary>
        /// Event raised when the header checkbox is clicked on.
        /// </summary>
        [LocalizedCategory("LC_Behavior")]
        [LocalizedDescription("LD_WDG_E_HeaderCheckBoxClicked")]
        public event HeaderCheckBoxClickedEventHandler HeaderCheckBoxClicked
        {
            add
            {
                base.Events.AddHandler(EventHeaderCheckBoxClicked, value);
            }
            remove
            {
                base.Events.RemoveHandler(EventHeaderCheckBoxClicked, value);
            }
        }

        /// <summary>
        /// Raises the <see cref="HeaderCheckBoxClicked"/> event.
        /// </summary>
        /// <param name="e">A <see cref="HeaderCheckBoxEventArgs"/> that contains the event data.</param>
        protected internal virtual void OnHeaderCheckBoxClicked(HeaderCheckBoxEventArgs e)
        {
            // Raised only when HandlesHeaderCheckBoxClicked reports a handler.
            if (this.HandlesHeaderCheckBoxClicked)
            {
                ((HeaderCheckBoxClickedEventHandler)(this.Events[EventHeaderCheckBoxClicked])).Invoke(this, e);
            }
        }

        internal bool HandlesHeaderCheckBoxClicked
        {
            get
            {
                return this.Events[EventHeaderCheckBoxClicked] != null;
            }
        }
        #endregion //HeaderCheckBoxClicked

        #region DataBinding

        private bool HasDataBindingHandled
        {
			get 
			{ 
				return this.Events[EventContainerGridDataBinding] != null;
			}
		}
		
        /// <summary>
        /// Event raised when a <see cref="ContainerGrid"/> of the <see cref="WebHierarchicalDataGrid"/> is about to be data bound.
        /// </summary>
        [LocalizedCategory("LC_Data")]
		[LocalizedDescription("LD_WDG_E_ContainerGridDataBinding")]
        public event DataBindingEventHandler ContainerGridDataBinding
		{
			add
			{
				base.Events.AddHandler(EventContainerGridDataBinding, value);
			}
			remove
			{
				base.Events.RemoveHandler(EventContainerGridDataBinding, value);
			}
		}
		
        /// <summary>
        /// Raises the <see cref="ContainerGridDataBinding"/> event.
        /// </summary>
        /// <param name="e">A <see cref="DataBindingEventArgs"/> object that references event's data.</param>
        protected internal virtual void OnContainerGridDataBinding( ContainerGrid grid, DataBindingEventArgs e )
		{
			// The ContainerGrid being bound is passed as the sender, not this control.
			if ( this.HasDataBindingHandled )
			{
				((DataBindingEventHandler)(this.Events[EventContainerGridDataBinding])).Invoke( grid, e );
			}
		}
        #endregion //DataBinding

        #region RowExpanded
        /// <summary>
        /// Event is generated on the server when a row is expanded.
        /// </summary>
        [LocalizedCategory("LC_Data")]
        [LocalizedDescription("LD_WHDG_E_RowExpanded")]
        public event ContainerRowEventHandler RowExpanded
        {
            add
            {
                base.Events.AddHandler(EventRowExpanded, value);
            }
            remove
            {
                base.Events.RemoveHandler(EventRowExpanded, value);
            }
        }

        /// <summary>
        /// Raises the <see cref="RowExpanded"/> event.
        /// </summary>
        /// <param name="row">A <see cref="ContainerGridRecord"/> object representing the expanded row.</param>
        protected internal virtual void OnEventRowExpanded(ContainerGridRecord row)
        {
            // The sender is the row's OwnerControl, and the arguments wrap the expanded row.
            if (this.Events[EventRowExpanded] != null)
            {
                ((ContainerRowEventHandler)(this.Events[EventRowExpanded])).Invoke(row.OwnerControl, new ContainerRowEventArgs(row));
            }            
        }
        #endregion //RowExpanded

        #region RowCollapsed
        /// <summary>
        /// Event is generated on the server when a row is collapsed.
        /// </summary>
        [LocalizedCategory("LC_Data")]
        [LocalizedDescription("LD_WHDG_E_RowCollapsed")]
        public event ContainerRowEventHandler RowCollapsed
        {
            add
            {
                base.Events.AddHandler(EventRowCollapsed, value);
            }
            remove
            {
                base.Events.RemoveHandler(EventRowCollapsed, value);
            }
        }

        /// <summary>
        /// Raises the <see cref="RowCollapsed"/> event.
        /// </summary>
        /// <param name="row">A <see cref="ContainerGridRecord"/> object representing the collapsed row.</param>
        protected internal virtual void OnEventRowCollapsed(ContainerGridRecord row)
        {
            // The sender is the row's OwnerControl, and the arguments wrap the collapsed row.
            if (this.Events[EventRowCollapsed] != null)
            {
                ((ContainerRowEventHandler)(this.Events[EventRowCollapsed])).Invoke(row.OwnerControl, new ContainerRowEventArgs(row));
            }            
        }
        #endregion //RowCollapsed

        #region GroupedRowInitialized

        /// <summary>
        /// Event raised immediately before displaying each row in the Grouping area of the <see cref="WebHierarchicalDataGrid"/>.
        /// </summary>
        [LocalizedCategory("LC_Data")]
        [LocalizedDescription("LD_WHDG_E_GroupedRowInitialized")]
        public event GroupedRowInitializedEventHandler GroupedRowInitialized
        {
            add
            {
                base.Events.AddHandler(EventGroupedRowInitialized, value);
            }
            remove
            {
                base.Events.RemoveHandler(EventGroupedRowInitialized, value);
            }
        }

        /// <summary>
        /// Raises the <see cref="GroupedRowInitialized"/> event.
        /// </summary>
        /// <param name="row">A <see cref="GroupedRecord"/> object representing the initialized row.</param>
        protected internal virtual void OnEventGroupedRowInitialized(ContainerGrid grid, GroupedRecord row)
        {
            // The sender is the grid passed in with the grouped row.
            if (this.Events[EventGroupedRowInitialized] != null)
            {
                ((GroupedRowInitializedEventHandler)(this.Events[EventGroupedRowInitialized])).Invoke(grid, new GroupedRowEventArgs(row));
            }            
        }
        #endregion //GroupedRowInitialized

        #endregion //Events

        #region Functional Events

        /// <summary>
        /// Raises the ColumnMoved event.
        /// </summary>
        /// <param name="e">A <see cref="ColumnMovingEventArgs"/> object that references event's data.</param>
        protected internal virtual void OnColumnMoved(IBand band, ColumnMovingEventArgs e)
        {
            // Reads this control's own Events list, which only ColumnMoved's add accessor fills,
            // and passes the band as sender. ProcessCallBack calls this after the move has been
            // applied.
            if (this.Events[EventColumnMovedID] != null)
            {
                ((ColumnMovedEventHandler)(this.Events[EventColumnMovedID])).Invoke(band, e);
            }
        }

        /// <summary>
        /// Raises the ColumnResized event.
        /// </summary>
        /// <param name="e">A <see cref="ColumnResizingEventArgs"/> object that references event's data.</param>
        protected internal virtual void OnColumnResized(IBand band, ColumnResizingEventArgs e)
        {
            // Reads this control's own Events list, which ColumnResized's add accessor fills.
            // ProcessCallBack calls this after the new widths are applied.
            if (this.Events[EventColumnResizedID] != null)
            {
                ((ColumnResizedEventHandler)(this.Events[EventColumnResizedID])).Invoke(band, e);
            }
        }
        #endregion //Functional Events

        #endregion //DataGrid
    }
}
