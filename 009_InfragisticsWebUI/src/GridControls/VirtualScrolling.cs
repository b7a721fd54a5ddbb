using System;
using System.ComponentModel;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Infragistics.Web.UI.Framework;
using Infragistics.Web.UI.Framework.Data;
using System.Xml.Xsl;
using System.IO;
using System.Reflection;
using System.Web.Script.Serialization;

namespace Infragistics.Web.UI.GridControls
{
	/// <summary>
	/// Allows the user to scroll through a large number of records without paging. The amount of data displayed at any time is determined by the container size for the WebDataGrid.
	/// </summary>
	[LocalizedDescription("BHVRD_VirtualScrolling")]
	[LocalizedDisplayName("BHVR_VirtualScrolling")]
    public class VirtualScrolling : GridBehavior, IRecordOffsetIndex
    {
		#region Constants
		/// <summary>
		/// Contains the name of the VirtualScrolling behavior.
		/// </summary>
		internal const string BehaviorName = "VirtualScrolling";
		#endregion Constants

		private int _externalScrollAdjustment = -1;

        internal static readonly object EventRowsRequestedID = new object();

		#region Class Members
		private const string SCROLLING_MODE_PROP    = "GVS0";
		private const string ROW_CACHE_FACTOR_PROP  = "GVS2";
		private const string THRESHOLD_FACTOR_PROP  = "GVS3";

		private DataSourceObjectView _dataView;
		private GridBehaviorEvents.DataBindingHandler _dataBinding;
		private GridBehaviorEvents.BehaviorsLoadedHandler _behaviorsLoaded;
		private GridBehaviorEvents.ScrollTopChangedHandler _scrollTopChanged;
		private IPaging _paging;
		private PageIndexChangingHandler _pageIndexChanging;
        private bool _resetScroll;
		private int rowIndex;
		#endregion

		#region Properties (Public)

		/// <summary>
		/// Gets/Sets ScrollingMode.
		/// </summary>
		[DefaultValue(typeof(ScrollingMode), /* Loc_Ignore - Not a localizable string */"Virtual")]
		[NotifyParentProperty(true)]
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_WDG_VS_P_ScrollingMode")]
		public ScrollingMode ScrollingMode
		{
			get
			{
				return (ScrollingMode)GetValue(SCROLLING_MODE_PROP, (int)ScrollingMode.Virtual);
			}
			set
			{
				SetValue(SCROLLING_MODE_PROP, (int)value);
			}
		}

		/// <summary>
		/// Gets/Sets SizeFactor.
		/// </summary>
		[LocalizedDescription("LD_WDG_VS_P_RowCahcheFactor")]
		[LocalizedCategory("LC_Behavior")]
		[DefaultValue(3d)]
		[NotifyParentProperty(true)]
        public double RowCacheFactor
		{
            get { return GetValue(ROW_CACHE_FACTOR_PROP, 3d); }
			set
			{
				// Values below 1 are clamped to 1, so the cache is never smaller than the visible
				// area.
				if (value < 1)
				{
					value = 1;
				}

                // The comparison is made against the old value, so it runs before SetValue.
                RebindData(this.RowCacheFactor != value, false);
				SetValue(ROW_CACHE_FACTOR_PROP, value);
			}
        }

		/// <summary>
		/// Gets/Sets ThresholdFactor.
		/// </summary>
		[NotifyParentProperty(true)]
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_WDG_VS_P_ThresholdFactor")]
        [DefaultValue(0.5)]
		public double ThresholdFactor
		{
            get { return GetValue(THRESHOLD_FACTOR_PROP, 0.5); }
			set
			{
                // Negative values are clamped to 0.
                if (value < 0)
				{
                    value = 0;
				}

                RebindData(this.ThresholdFactor != value, false);
				SetValue(THRESHOLD_FACTOR_PROP, value);
			}
		}

        /// <summary>
		/// Gets/Sets DataFetchDelay.
        /// </summary>
		[LocalizedDescription("LD_WDG_VS_P_DataFetchDelay")]
		[NotifyParentProperty(true)]
		[DefaultValue(500)]
		[LocalizedCategory("LC_Behavior")]
        public int DataFetchDelay
        {
            get { return GetValue(1, 500); }
            set
            {
                // Values below 200 are clamped to 200.
                if (value < 200)
                {
                    value = 200;
                }

                SetValue(1, value);
            }
        }

        /// <summary>
		/// Gets/Sets TooltipCssClass.
        /// </summary>
        [LocalizedDescription("LD_WDG_VS_P_TooltipCssClass")]
        [NotifyParentProperty(true)]
		[DefaultValue("")]
		[LocalizedCategory("LC_Behavior")]
        public string TooltipCssClass
        {
			get { return GetValue(2, ""); }
			set {SetValue(2, value);}
        }
        /// <summary>
        /// Gets/Sets whether the TooltipVisibility is exposed on the element or globally on the document.
        ///</summary>
        [NotifyParentProperty(true)]
        [LocalizedCategory("LC_Behavior")]
        [LocalizedDescription("LD_WDG_VS_P_TooltipVisibility")]
        [DefaultValue(DefaultableBoolean.NotSet)]
        public DefaultableBoolean TooltipVisibility
        {
            get { return (DefaultableBoolean)GetValue(6, (int)DefaultableBoolean.NotSet); }
            set { SetValue(6, (int)value); }
        }

		/// <summary>
		/// Gets/Sets AverageRowHeight.
		/// </summary>
		[DefaultValue(20)]
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_WDG_VS_P_AverageRowHeight")]
		[LocalizedCategory("LC_Behavior")]
		public int AverageRowHeight
		{
			get { return GetValue(5, 20); }
			set
			{
                // Values below 10 are clamped to 10. This keeps divisions by AverageRowHeight away
                // from zero.
                if (value < 10)
				{
                    value = 10;
				}

                RebindData(this.AverageRowHeight != value, false);
				SetValue(5, value);
			}
		}

        /// <summary>
        /// Gets/Sets whether the behavior is enabled.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                this.RebindData(this.Enabled != value, true);
                base.Enabled = value;
            }
        }

        private void RebindData(bool propChange, bool enabledChanged)
        {
            // Rebinds only when the value really changes and the behavior is enabled. When Enabled
            // itself changes, the rebind happens in either direction.
            WebDataGrid grid = propChange && (enabledChanged || this.Enabled) ? this.Grid : null;
            if (grid != null)
            {
                grid.RequireDataBinding(true);
            }
        }

		private int RowCacheOffsetIndex
		{
			get
			{
				int offsetIndex = GetValue(3, 0);
				// The stored value wins when positive; otherwise the in-memory rowIndex, floored at
				// zero, is returned. rowIndex can hold a negative value the setter did not store.
				return offsetIndex > 0 ? offsetIndex : Math.Max(this.rowIndex, 0);
			}

			set
			{
                // Non-positive offsets are stored as 0, so the stored value never goes below zero.
                // rowIndex still keeps the raw value.
                if (value <= 0)
				{
					SetValue(3, 0);
				}
				else
				{
					SetValue(3, value);
				}

				this.rowIndex = value;
			}
		}

		private int RowCacheSize
		{
			get
			{
				int recordsCachedCount = GetValue(4, 0);
				if (recordsCachedCount == 0)
				{
					// Cache size derived from visible rows times RowCacheFactor, plus one.
					// Example: container 400 px, AverageRowHeight 20, factor 3 gives 400 / 20 = 20
					// rows, times 3 is 60, plus 1 is 61. The division is integer division, done
					// before the multiply. A stored non-zero size from a callback takes
					// precedence.
					recordsCachedCount = ((int)(GetContainerHeight() / this.AverageRowHeight * this.RowCacheFactor)) + 1;
				}

				return recordsCachedCount;
			}

			set
			{
				SetValue(4, value);
			}
		}

		private int GetContainerHeight()
		{
            Unit gridHeight = Grid.HeightOfControl;
            // A grid with no set height cannot be sized for a row window, so this throws.
            if (gridHeight.IsEmpty)
            {
                string msg = SR.GetString("LS_VirtualScrolling_HeightException");
                throw new NotSupportedException(msg);
            }

            // Only pixel heights can be measured here; any other unit is treated as 500 px.
            int containerHeight = gridHeight.Type == UnitType.Pixel ? (int)gridHeight.Value : 500;

			// Header and footer each take away one estimated row height from the space for data
			// rows.
			if (Grid.ShowHeader)
			{
				containerHeight = containerHeight - this.AverageRowHeight;
			}

			if (Grid.ShowFooter)
			{
				containerHeight = containerHeight - this.AverageRowHeight;
			}

			return containerHeight;
		}

		/// <summary>
		/// Gets VirtualScrolling behavior name.
		/// </summary>
		public override string Name
		{
			get { return BehaviorName; }
		}

        private DataSourceObjectView DataView
		{
			get
			{
				if (_dataView != null)
				{
					return _dataView;
				}

				if (Grid == null)
				{
					return null;
				}

				_dataView = Grid.GetDataView();
				return _dataView;
			}
		}
        #endregion

		#region Methods (Protected)

		/// <summary>
		/// Process the OnLoad of the behavior.
		/// </summary>
		protected override void OnLoad()
		{
			if (_dataBinding == null)
			{
				_dataBinding = new GridBehaviorEvents.DataBindingHandler(this.VirtualScroll_DataBinding);
				Grid.BehaviorEvents.DataBinding += _dataBinding;
			}

			if (_behaviorsLoaded == null)
            {
                _behaviorsLoaded = new GridBehaviorEvents.BehaviorsLoadedHandler(VirtualScroll_BehaviorsLoaded);
                Grid.BehaviorEvents.BehaviorsLoaded += _behaviorsLoaded;
            }

			if (_scrollTopChanged == null)
			{
				_scrollTopChanged = new GridBehaviorEvents.ScrollTopChangedHandler(this.VirtualScroll_ScrollTopChanged);
				Grid.BehaviorEvents.ScrollTopChanged += _scrollTopChanged;
			}

			// Paging is found only in BehaviorsLoaded. This covers a later OnLoad where _paging is
			// already known; the null check on the handler stops a second subscription.
			if (_paging != null && _pageIndexChanging == null)
			{
				_pageIndexChanging = new PageIndexChangingHandler(Paging_PageIndexChanging);
				_paging.PageIndexChanging += _pageIndexChanging;
			}
		}

        private void VirtualScroll_BehaviorsLoaded(object sender, EventArgs e)
        {
            // Paging is resolved here because other behaviors may not exist yet when OnLoad runs.
            _paging = OwnerCollection.GetBehaviorByInterface<IPaging>();
            if (_paging != null && _pageIndexChanging == null)
            {
                _pageIndexChanging = new PageIndexChangingHandler(Paging_PageIndexChanging);
                _paging.PageIndexChanging += _pageIndexChanging;
            }
        }

		private void Paging_PageIndexChanging(object sender, PagingEventArgs e)
		{
            // A page change restarts the window at the top of the new page. The reset-scroll flag
            // tells the client to scroll back too.
            this.RowCacheOffsetIndex = 0;
            _resetScroll = true;
		}

		private void VirtualScroll_DataBinding(object sender, EventArgs e)
		{
            if (this.Enabled)
            {
                DataSourceObject ds = DataView.OwnerDataSource;
                //Existing start row index. this is the regular index of the data record which needs to be updated based on this index.
                int existingStartRowIndex = ds.StartRowIndex;
                //new position of data is newly set startRowIndex + the adjustment done based on offsetIndex
                ds.StartRowIndex += RowCacheOffsetIndex;


                if (ds.MaximumRows > 0)
                {
                    //Handle edge cases where the new index selected based on RowCacheOffsetIndex is beyond the limits set by StartRowIndex and MaximumRows size.
                    //We may have to do 2 things. 1. If modified rows count is beyond boundary, limit the count to the boundary (case 1)
                    //2. Move the start index back and set the MaximumRows set by user (case 2).

                    //Case 1: if the max index is beyond the existingStartRowIndex + MaximumRows. In that case limit the MaximumRows.
                    if (ds.StartRowIndex + RowCacheSize > existingStartRowIndex + ds.MaximumRows)
                    {
                        ds.MaximumRows = existingStartRowIndex + ds.MaximumRows - ds.StartRowIndex;

                    }
                    //Case 2:
                    else
                    {
                        ds.MaximumRows = RowCacheSize;

                    }
                }
                else
                {
                    // With no MaximumRows limit there is nothing to clip against, so the whole
                    // cache is fetched.
                    ds.MaximumRows = RowCacheSize;
                }

                // Makes the grid drop its held records so only the newly windowed rows are shown.
                Grid.RequireRecordsClear = true;
            }
		}

		private void VirtualScroll_ScrollTopChanged(object sender, int oldValue)
		{
			// Offset of the cache start, in rows: the row under the scroll top, minus half the
			// surplus cache rows so the cache sits centred on the view. Example: ScrollTop 2000,
			// AverageRowHeight 20, container 400, RowCacheSize 61 gives 100 - (61 - 20) / 2 = 100
			// - 20 = 80. A zero scroll top always gives offset 0. The result can be negative near
			// the top; the RowCacheOffsetIndex setter stores it as 0.
			RowCacheOffsetIndex = (Grid.ScrollTop > 0 ? (Grid.ScrollTop / this.AverageRowHeight) - ((this.RowCacheSize - this.GetContainerHeight() / this.AverageRowHeight) / 2) : 0);
			// Kept so a MoreRows callback in the same request uses this server-computed offset
			// instead of the client's topRowIndex. It stays -1 until a scroll-top change is seen.
			_externalScrollAdjustment = RowCacheOffsetIndex;
		}

		/// <summary>
		/// Process the OnUnload of the behavior.
		/// </summary>
		protected override void OnUnload()
		{
            if (_dataBinding != null)
            {
                Grid.BehaviorEvents.DataBinding -= _dataBinding;
                _dataBinding = null;
            }

			if (_behaviorsLoaded != null)
			{
				Grid.BehaviorEvents.BehaviorsLoaded -= _behaviorsLoaded;
				_behaviorsLoaded = null;
			}

            if (_scrollTopChanged != null)
            {
                Grid.BehaviorEvents.ScrollTopChanged -= _scrollTopChanged;
                _scrollTopChanged = null;
            }
			
			if (_paging != null && _pageIndexChanging != null)
            {
                _paging.PageIndexChanging -= _pageIndexChanging;
                _pageIndexChanging = null;
            }
		}


        /// <summary>
        /// Registers scripts for VirtualScrolling behavior.
        /// </summary>
        protected override void RegisterScripts(List<ScriptReference> scriptReferences)
        {
            base.RegisterScripts(scriptReferences);

            scriptReferences.Add(ControlRunBot.ResolveScriptReference(
                 "Infragistics.Web.UI.GridControls.WebDataGrid.js",
                 "Infragistics.Web.UI.GridControls.WebDataGrid.js_obf",
                 "igWebDataGridVirtualScrolling.js"));
        }
        #endregion

		#region Methods (Internal virtual)
		/// <summary>
		/// Number of properties persisted on the client-side.
		/// </summary>
		protected override int PropCount
		{
            // Must match the highest property index used by GetValue and SetValue plus one.
            // Indices 0 to 6 are used here.
            get { return 7; }
		}

		/// <summary>
		/// Saves client version of properties for LoadClientState() by JSON.
		/// </summary>
		protected override void SaveClientProperties()
		{
			// The raw CSS class is swapped for the resolved style string only while base writes
			// client properties, then restored. This way the server-side value is left unchanged.
			string tooltipCssClass = this.TooltipCssClass;
			string tooltipCss = Grid.RunBot.StyleBot.GetStyleClassString(GetRoleInfo(0).Index, tooltipCssClass);
			SetValue(2, tooltipCss);

			base.SaveClientProperties();

			SetValue(2, tooltipCssClass);

            WriteClientOnlyProperty("vsm", (int)this.ScrollingMode);
			WriteClientOnlyProperty("vscf", this.RowCacheFactor);
			WriteClientOnlyProperty("vstf", this.ThresholdFactor);
            if (_resetScroll)
            {
                WriteClientOnlyProperty("rs", "1");
				
            }

            int totalRecordCount = 0;

			if (_paging != null)
			{
				// If the Paging behavior is disabled, then CurrentPageSize gets zero
                if (!(_paging is GridBehavior) || ((GridBehavior)_paging).Enabled)
                {
					totalRecordCount = _paging.CurrentPageSize;
                }
			}

			// Falls back to the full record count when no positive page size is available.
			if (totalRecordCount < 1)
			{
				//Not an error, if paging is disabled but still the DataView has to be present.
				if (DataView != null)
				{
					totalRecordCount = DataView.DataAdapter.GetRecordCount();
				}
			}

			// Total record count; the client uses it to size the scroll range.
			WriteClientOnlyProperty("rc", totalRecordCount);
		}

		/// <summary>
		/// Process the callback received at the VirutalScrolling behavior.
		/// </summary>
		protected override void OnAction(string actionType, object id, object value, object tag)
		{
			base.OnAction(actionType, id, value, tag);

			switch (actionType)
			{
				case "MoreRows":
					// The old offset and size are kept so the data is only rebound when the
					// requested window actually changes.
					int offsetIndex = RowCacheOffsetIndex;
					int cacheSize = RowCacheSize;

                    //Based on the callback from the client, recalculate the actual rows to be requested.
                    //In some cases the client can't determine exact number of rows to be fetched since the initial scroll position is unknown. In those cases, relaod the entire set.
                    if (_externalScrollAdjustment >= 0)
                    {
                        RowCacheOffsetIndex = _externalScrollAdjustment;
                    }
                    else
                    {
                        RowCacheOffsetIndex = DictionarySerialization.GetValue<int>(value, "topRowIndex");
                    }
					RowCacheSize = DictionarySerialization.GetValue<int>(value, "rowsRange");

					if (offsetIndex != RowCacheOffsetIndex 
                        || cacheSize != RowCacheSize)
					{
                        // With data view state enabled, the cached data source is invalidated so
                        // DataBind reads fresh rows for the new window.
                        if (this.Grid.EnableDataViewState)
                        {
                            this.Grid.InvalidateDataSource();
                        }
                        Grid.DataBind();
                        // Raised after DataBind, with the window that was just bound.
                        OnRowsRequested(RowCacheOffsetIndex, RowCacheSize);
					}
					break;
			}
		}
        
        /// <summary>
        /// Gets number of roles used by the behavior.
        /// </summary>
        protected override int GetRoleCount()
        {
            return 1;
        }
        /// <summary>
        /// Gets the role information.
        /// </summary>
        /// <returns>role info at the index specified.</returns>
        protected override RoleInfo GetRoleInfo(int index)
        {
            if (index < 0 || index >= GetRoleCount())
            {
                return null;
            }
            return _roleInfos[index];
        }
        private RoleInfo[] _roleInfos = 
            {
                new RoleInfo( "VirtualScrollTooltip", -1, null, 0 ),
            };
		#endregion

        #region Client Events

		/// <summary>
		/// Gets ClientEvents property
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_P_ClientEvents")]
		[System.ComponentModel.TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public VirtualScrollingClientEvents VirtualScrollingClientEvents
		{
			get
			{
				return base.ClientEvents as VirtualScrollingClientEvents;
			}
		}
		/// <summary>
		/// Creates the client events collection.
		/// </summary>
		/// <returns>VirtualScrolling Client Events.</returns>
		protected override ClientEventsBase CreateClientEvents()
		{
			return new VirtualScrollingClientEvents(Grid, this, IsTrackingViewState);
		}


        #endregion

        /// <summary>
        /// An event raised on the server. Handle this event to initialize your custom actions when additional rows are requested by the behavior. This event is not raised when the client-side event MoreRowsRequesting is in write-back. You can use the ClientSideEvents.MoreRowsRequesting property instead.
        /// </summary>
        [Browsable(false)]
        [LocalizedDescription("LD_WDG_E_VirtualScrollingRowsRequested")]
        public event RowsRequestedHandler RowsRequested
        {
            add { Grid.GridEvents.AddHandler(EventRowsRequestedID, value); }
            remove { Grid.GridEvents.RemoveHandler(EventRowsRequestedID, value); }
        }

        /// <summary>
        /// Determines whether a handler is assigned on the server to the RowsRequested event. This property is read-only.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool HasRowsRequestedHandled
        {
            get { return (Grid.GridEvents[EventRowsRequestedID] != null); }
        }

		/// <summary>
		/// Gets raised when RowsRequested event is triggered.
		/// </summary>
		public void OnRowsRequested(int startRowIndex, int numberOfRows)
		{
            if (HasRowsRequestedHandled)
            {
                VirtualScrollingEventArgs args = new VirtualScrollingEventArgs(startRowIndex, numberOfRows);
                ((RowsRequestedHandler)Grid.GridEvents[EventRowsRequestedID])(Grid, args);
            }
		}

		private class CallbackResponse
		{
            public string RowsHTML { get; set; }
		}

		/// <summary>
		/// VirtualScrolling behavior requires data to be reset after every call back. Input data will be fetched if the RowsRequested event is bound. Else, continue with last data fetched.
		/// </summary>
		protected override void OnCallbackRender(CallbackObject callbackObject, StringBuilder responseJSONString)
		{
			base.OnCallbackRender(callbackObject, responseJSONString);

			CallbackResponse response = new CallbackResponse();
            // Server rendering: row HTML is produced by running the grid's records XSL over its
            // XML. Indentation and newlines are turned off so the HTML fits in the JSON string.
            if (!Grid.EnableClientRendering)
            {
            	StringBuilder sb = new StringBuilder(1024 * 64);
				StringWriter sw = new StringWriter(sb);

				HtmlTextWriter writer = new HtmlTextWriter(sw);

				Grid.BehaviorEvents.OnRenderingContent();

				XslCompiledTransform recordsXsl = new XslCompiledTransform();
				XmlTextReader recordsXslReader = new XmlTextReader(((GridRenderer)Grid.Renderer).GenerateRecordsXsl(Grid));

				recordsXsl.Load(recordsXslReader);

				XmlWriterSettings settings = recordsXsl.OutputSettings.Clone();
				settings.Indent = false;
				settings.NewLineChars = "";

				XmlReader recordsDataReader = XmlReader.Create(new StringReader(Grid.XmlRoot.CreateNavigator().OuterXml));
				XmlWriter recordsHTMLWriter = XmlWriter.Create(writer, settings);

				recordsXsl.Transform(recordsDataReader, recordsHTMLWriter);

				response.RowsHTML = sb.ToString().Trim();
				responseJSONString.Append("\"vsResponse\":");
				responseJSONString.Append(BaseGrid.JavaScriptSerializer.Serialize(response));
				responseJSONString.Append(",");
            }

            //client-state gets rendered before RowsRequsted event is raised. So pass along the values.
            responseJSONString.Append("\"vsIndex\":").Append(RowCacheOffsetIndex);
            responseJSONString.Append(",\"vsSize\":").Append(RowCacheSize);
			if (Grid.EnableClientRendering)
			{
                //in the case of virtual scrolling, we can't render the entire data source.
                //it'll frequently be quite huge, instead the behavior renders the JSON file
                //and attaches that data to that part of the grid which is currently shown
                //during the callback.
                var dataFields = new List<string>();
                var templateFields = new List<string>();

                // Bound fields are sent by data field name; all other fields are sent by key as
                // template fields.
                for (int i = 0; i < Grid.Fields.Count; i++)
					{
                        ControlDataField currentField = Grid.Fields[i];
                        if (currentField is BoundDataField) 
                        { 
                            dataFields.Add(((BoundDataField)currentField).DataFieldName); 
                        } 
                        else 
                        { 
                            templateFields.Add(currentField.Key); 
                        } 
                }
				// Only the currently bound window of rows is serialized, not the whole data
				// source.
				responseJSONString.Append(",\"vsData\":").Append(Grid.GetJSONDataSource(new StringBuilder(), dataFields, templateFields));
			}
		}
		#region IRecordOffsetIndex Members

		int IRecordOffsetIndex.RecordOffsetIndex
		{
			get { return this.RowCacheOffsetIndex; }
		}

		#endregion
		#region StateManagement Members

		/// <summary>
		/// Loads view state of VirtualScrolling.
		/// </summary>
		protected override void LoadViewState(object savedState)
		{
			ArrayList state = (ArrayList)savedState;

			base.LoadViewState(state[0]);

			// The offset is restored only when it was saved. SaveViewState removes it when it is
			// zero.
			if (ViewState["RowCacheOffsetIndex"] != null)
            {
				this.RowCacheOffsetIndex = (int)ViewState["RowCacheOffsetIndex"];
            }
		}

		/// <summary>
		/// Saves view state of VirtualScrolling.
		/// </summary>
		protected override object SaveViewState()
		{

            // A zero offset is removed rather than stored, which keeps view state smaller.
            if (this.RowCacheOffsetIndex != 0)
            {
				ViewState["RowCacheOffsetIndex"] = this.RowCacheOffsetIndex;
            }
            else
            {
                ViewState.Remove("RowCacheOffsetIndex");
            }

			return new ArrayList {base.SaveViewState()};
		}
		#endregion
	}

	/// <summary>
	/// ClientEvent object for VirtualScrolling behavior.
	/// </summary>
	public class VirtualScrollingClientEvents : BehaviorClientEventsBase
	{
		#region ClientEvent Members
		/// <summary>
		/// Index of the MoreRowsRequestingID event.
		/// </summary>
        private const int MoreRowsRequestingID = 3;
		/// <summary>
		/// Index of the MoreRowsReceived event.
		/// </summary>
        private const int MoreRowsReceivedID = 4;
		/// <summary>
		/// Index of the FormatToolTip event.
		/// </summary>
        private const int FormatToolTipID = 5;

		/// <summary>
		/// Number of client properties exclusive to VirtualScrolling.
		/// </summary>
		private new const int NumberOfPropertiesLocal = 3;

		/// <summary>
		/// Total number of client-only properties for VirtualScrolling.
		/// </summary>
		protected new const int NumberOfProperties = 6;

		/// <summary>
		/// Order must match the event IDs 3, 4 and 5 that follow the base names.
		/// </summary>
		private string[] _namesLocal = new string[] 
		{
				"MoreRowsRequesting",
				"MoreRowsReceived",
				"FormatToolTip"
		};

        private VirtualScrolling _scrolling;

		#endregion ClientEvent Members

		public VirtualScrollingClientEvents(WebDataGrid owner, VirtualScrolling scrolling, bool trackViewState)
			: base(owner, trackViewState)
		{
			AddNames(_namesLocal);

            _scrolling = scrolling;
		}

        private VirtualScrolling Scrolling
        {
            get { return _scrolling; }
        }

		/// <summary>
		/// This event gets fired when additional data is requested.
		/// <AllowedCallbackSubstitutions Names="sender, eventArgs"/>
		/// <AllowedCallbackReturnType Class="Infragistics.Web.UI.CancelMoreRowsRequestingEventArgs"/>
		/// <ClientSideArgs>
		/// Type: Infragistics.Web.UI.CancelMoreRowsRequestingEventArgs
		/// Arguments:
		/// sender: igWebDataGrid sending the event.
		/// eventArgs.Cancel: Determines whether the more rows requesting event is cancelled.
		/// </ClientSideArgs>
		/// </summary>
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.CancelMoreRowsRequestingEventArgs" })]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[LocalizedDescription("LD_VirtualScrollingClientEvents_MoreRowsRequesting")]
		public string MoreRowsRequesting
		{
            get
            {
                return this.GetProperty(MoreRowsRequestingID);
            }
            set
            {
                this.SetProperty(MoreRowsRequestingID, value);
            }
		}

		/// <summary>
		/// This event gets fired after behavior receives additional data.
		/// <AllowedCallbackSubstitutions Names="sender, eventArgs"/>
		/// <ClientSideArgs>
		/// Type: Infragistics.Web.UI.MoreRowsReceivedEventArgs
		/// Arguments:
		/// sender: igWebDataGrid sending the event.
		/// </ClientSideArgs>
		/// </summary>
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.MoreRowsReceivedEventArgs" })]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[LocalizedDescription("LD_VirtualScrollingClientEvents_MoreRowsReceived")]
		public string MoreRowsReceived
		{
            get
            {
                return this.GetProperty(MoreRowsReceivedID);
            }
            set
            {
                this.SetProperty(MoreRowsReceivedID, value);
            }
		}


        /// <summary>
        /// This event is used to customize the contents of the tooltip. User can either return a string of plain text or html tags. If the content 
        /// begins with '&lt;' it'll be assumed to be of HTML type otherwise it'll be rendered as plain text.
        /// </summary>
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.VirtualScrollingFormatToolTipEventArgs" })]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[LocalizedDescription("LD_VirtualScrollingClientEvents_FormatToolTip")]
		public string FormatToolTip
		{
            get
            {
                return this.GetProperty(FormatToolTipID);
            }
            set
            {
                this.SetProperty(FormatToolTipID, value);
            }
		}



		protected override AutoPostBackFlag PostBackAction(int indexOfClientEventName)
		{
			switch (indexOfClientEventName)
			{
				// Requesting more rows needs a server round trip, so it posts back asynchronously.
				case MoreRowsRequestingID:
					return AutoPostBackFlag.Async;
			}
			return base.PostBackAction(indexOfClientEventName);
		}

	}

	public class VirtualScrollingEventArgs : EventArgs
	{
		#region Class Members
		private int _startRowIndex;
		private int _numberOfRows;
		#endregion

		#region Constructors
		public VirtualScrollingEventArgs(int startRowIndex, int numberOfRows)
		{
			_startRowIndex = startRowIndex;
			_numberOfRows = numberOfRows;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Starting row index of additional rows requested.
		/// </summary>
		public int StartRowIndex
		{
			get { return _startRowIndex; }
		}
		/// <summary>
		/// Number of rows requested.
		/// </summary>
		public int NumberOfRows
		{
			get { return _numberOfRows; }
		}

		#endregion
	}
}
