/*
 * Server-side handling of grid row edits. OnAction takes "UpdateRow", "DeleteRow" and "AddRow"
 * requests posted from the client. It gathers bound values into Hashtables and unbound values into
 * dictionaries, then raises the cancelable RowUpdating, RowsDeleting and RowAdding events. When
 * AutoCRUD or EnableDataViewState allows it, the change goes to the grid's CRUD data source view,
 * whose completion callbacks raise RowUpdated, RowDeleted and RowAdded. Those callbacks use a row
 * ID that OnAction stores in a field just before each view call. The row IDs, focus flag and event
 * flags gathered in a request go to the client through SaveClientProperties and, on AJAX
 * callbacks, OnCallbackRender.
 */
using Infragistics;
using Infragistics.Web;
using Infragistics.Web.UI;
using Infragistics.Web.UI.Framework;
using Infragistics.Web.UI.GridControls;
using Infragistics.Web.UI.Framework.Data;
using System;
using System.Web;
using System.Web.UI;
using System.ComponentModel;
using System.Collections;
using System.Collections.Specialized;
using System.Web.UI.WebControls;
using System.Text;
using System.Drawing.Design;
using System.Collections.Generic;

namespace Infragistics.Web.UI.GridControls
{
	#region EditingCore class

    /// <summary>
    /// Editing behavior enables users to edit values in the <see cref="WebDataGrid"/> control and submit the added, updated, or deleted values to the server.
    /// </summary>
    [LocalizedDescription("BHVRD_EditingCore")]
	[Framework.LocalizedDisplayName("BHVR_EditingCore")]
	public class EditingCore : GridBehaviorContainer, IEditingBehavior, IBehaviorInterface, IInheritableBehavior, IHierarchicalBehavior, IEmptyRowIslands
	{
		#region Fields

		/// <summary>
		/// Value returned by the Name property, identifying this behavior among the grid's
		/// behaviors.
		/// </summary>
		internal const string BehaviorName				= "EditingCore";

		#endregion // Fields

		#region Event handlers

		/// <summary>
		/// Runs the base load first, then points the client events object at the current grid.
		/// </summary>
		protected override void OnLoad()
		{
			base.OnLoad();

            this.EditingClientEvents.Grid = this.Grid;
		}

		#endregion Event handlers

		#region Private Members

        /// <summary>
        /// Builds the child behavior collection, owned by this behavior and given the owner
        /// collection's main control, or null when this behavior has no owner collection.
        /// </summary>
        protected override GridBehaviorCollection CreateBehaviors()
        {            
            EditingBehaviorCollection behaviors = new EditingBehaviorCollection(this, this.OwnerCollection == null ? null : this.OwnerCollection.ControlMain);
            behaviors.Owner = this;

            // If view state tracking has already started here, the new collection starts tracking
            // too, so changes made to it from now on are saved in view state.
            if (this.IsTrackingViewState) 
            {
                ((IStateManager)behaviors).TrackViewState();
            }

            return behaviors;
        }

		#endregion // Private Members

		#region Protected Members

		#region Constructor
        /// <summary>
        /// Creates a new instance of the <see cref="EditingCore"/> class.
        /// </summary>
		public EditingCore()
		{
		}
        #endregion

        #region Methods
            #region Public
                #region Overridden



        /// <summary>
        /// Returns the BehaviorName constant, "EditingCore".
        /// </summary>
        public override String Name
		{
			get
			{
				return EditingCore.BehaviorName;
			}
		}
        #endregion
            #endregion // Public
        #endregion
        #endregion
        #region Properties
            #region Public
                #region Overridden
        /// <summary>
        /// Returns or sets if the grid should automatically generate the insert, update and delete commands for the grid
        /// </summary>
        [LocalizedDescription("LD_WDG_P_AutoCrud")]
        [LocalizedCategory("LC_Data")]
        [DefaultValue(true)]
        [NotifyParentProperty(true)]
        public bool AutoCRUD
        {
            // Read from the state bag under the AUTO_CRUD key ("EC1"); when nothing is stored the
            // default is true, matching the DefaultValue attribute.
            get
            {
                return this.GetValue(EditingCore.AUTO_CRUD, true);
            }
            set
            {
                this.SetValue(EditingCore.AUTO_CRUD, value);
            }
        }
        #endregion
            #endregion // Public
    
            #region Protected
        /// <summary>
        /// Returns a collection of rows IDs that were either added or whose updates were exempted by cancelling the RowUpdating event or RowsDelting event.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        protected List<string> ExemptedRows
        {
            // Created on first access, so callers never receive null.
            get
            {
                if (_exemptedRowIDPairs == null)
                    _exemptedRowIDPairs = new List<string>();

                return _exemptedRowIDPairs;
            }
        }  
            #endregion // Protected

		#endregion // Properties

		#region Members

		#region Fields

        /// <summary>
        /// Set to true once a posted row update reaches the RowUpdating step, canceled or not;
        /// SaveClientProperties then writes "foc" with the value "1".
        /// </summary>
        private bool _focus;
		/// <summary>
		/// Backing store for ExemptedRows, created lazily.
		/// </summary>
		private List<string> _exemptedRowIDPairs;
		/// <summary>
		/// IDs of rows whose deletion was not carried out in this request; serialized to the client
		/// as "der".
		/// </summary>
		private List<IDPair> _deletionExemptRowIDs;
		/// <summary>
		/// IDs of rows updated during a full postback, serialized as "urp"; a canceled update
		/// removes its ID again.
		/// </summary>
		private List<IDPair> _updatedRowIDs;
		/// <summary>
		/// ID of the row most recently handled by UpdateRow; read by UpdatingComplete and
		/// OnCallbackRender, and cleared when the update is canceled.
		/// </summary>
		private IDPair _updatedRowID;
		/// <summary>
		/// ID given to the row being inserted: its data key values plus the row count at insert
		/// time. Read by AddingComplete and sent to the client as "rai".
		/// </summary>
		private IDPair _addedRowID;
		/// <summary>
		/// ID of the row currently being deleted; DeletingComplete reports it, so it is reassigned
		/// for each row before its view.Delete call.
		/// </summary>
		private IDPair _deletedRowID;
		/// <summary>
		/// Set for every row found during DeleteRow, whether its deletion ran or not.
		/// </summary>
		private bool _shouldFireClientSideDeletedEvent;
		/// <summary>
		/// Set only when an insert was passed to the data source view.
		/// </summary>
		private bool _shouldFireClientSideAddedEvent;
		/// <summary>
		/// Becomes true in OnCallbackCreated; while true, UpdateRow does not collect IDs for "urp".
		/// </summary>
		private bool _isAjaxPostback;

		#endregion // Fields

		#region Properties

		/// <summary>
		/// Registration order is the base behavior's scripts, then the editing script (given as a
		/// resource name, an alternate resource name and a file name), then each child behavior's
		/// own scripts.
		/// </summary>
		protected override void RegisterScripts(List<ScriptReference> scriptReferences)
		{
			base.RegisterScripts(scriptReferences);

			scriptReferences.Add(ControlRunBot.ResolveScriptReference(
				"Infragistics.Web.UI.GridControls.WebDataGrid.js",
				"Infragistics.Web.UI.GridControls.WebDataGrid.js_obf",
				"igWebDataGridEditing.js"));

			foreach (IGridBehavior behavior in this.Behaviors)
				behavior.RegisterScripts(scriptReferences);
		}

		/// <summary>
		/// Created on first access; SaveClientProperties checks the backing field instead, to tell
		/// whether any ID was recorded.
		/// </summary>
		private List<IDPair> DeletionExemptRowIDs
		{
			get
			{
				if (_deletionExemptRowIDs == null)
					_deletionExemptRowIDs = new List<IDPair>();

				return _deletionExemptRowIDs;
			}
		}

		/// <summary>
		/// Created on first access; the backing field stays null until an update in a full postback
		/// records an ID.
		/// </summary>
		private List<IDPair> UpdatedRowIDs
		{
			get
			{
				if (_updatedRowIDs == null)
					_updatedRowIDs = new List<IDPair>();

				return _updatedRowIDs;
			}
		}

		/// <summary>
		/// Both operands read the same field, so this returns the flag's value.
		/// </summary>
		private bool ShouldFireClientSideDeletedEvent
		{
			get { return _shouldFireClientSideDeletedEvent && _shouldFireClientSideDeletedEvent; }
		}

		private bool ShouldFireClientSideAddedEvent
		{
			get { return _shouldFireClientSideAddedEvent && _shouldFireClientSideAddedEvent; }
		}

		#endregion // Properties

		#region Methods

		/// <summary>
		/// Converts a value on its way to the data source. Only when the view's adapter source is
		/// an AccessDataSource and a parameter named after the field exists is a Guid turned into
		/// its string form; every other case returns the value unchanged. A MissingMemberException
		/// raised in the check returns null for null data and the string form otherwise. Example:
		/// Guid data for field "Id" with an "Id" parameter on an AccessDataSource becomes its
		/// ToString() text.
		/// </summary>
		protected virtual object PrepareDataForDataSource(DataSourceObjectView dataSourceView, ParameterCollection parameters, string dataFieldName, object data)
		{
			if (dataSourceView != null && dataSourceView.DataAdapter != null && parameters != null && !string.IsNullOrEmpty(dataFieldName)
				&& dataSourceView.DataAdapter.Source is AccessDataSource)
			{
				Parameter p = parameters[dataFieldName];
				try
				{
					if (p != null && data != null && data is Guid)
						return data.ToString();
				}
				catch (MissingMemberException)
				{
					if (data == null)
						return data;

					return data.ToString();
				}
			}

			return data;
		}

		/// <summary>
		/// Handles Actions from the GridRecord to update/delete a GridRow
		/// </summary>
		/// <param name="actionType">Which action was requested</param>
		/// <param name="id">The row ID of the record</param>
		/// <param name="value">Parameters associated with the request</param>
		protected override void OnAction( string actionType, object id, object value, object tag )
		{
			// Read once, so the whole request sees the same setting.
			bool autoCrud = this.AutoCRUD;

			if ( actionType == "UpdateRow" )
			{
				#region UPDATE_ROW

				// Automatic updates need DataKeyFields to build the key dictionary passed to
				// view.Update, so AutoCRUD without keys is rejected before any work is done.
				if ( autoCrud && string.IsNullOrEmpty( this.Grid.DataKeyFields ) )
				{
					throw new NotSupportedException( SR.GetString( "WDG_UpdatesNotSupported" ) );
				}

				bool bCancelAction;

				DataSourceObjectView view = this.Grid.GetCrudDataView();

				// The posted id is a dictionary that IDPair wraps, so the grid record can be
				// looked up.
				IDPair updatedRowIDPair = new IDPair( (Dictionary<string, object>)id );

                // With data view state enabled, binding is requested before the record lookup
                // below.
                if (this.Grid.EnableDataViewState)
                    this.Grid.RequireDataBinding(true);

				GridRecord r = this.Grid.Rows.FromIDPair( updatedRowIDPair );
                // A record that can no longer be found is reported through RowUpdated with a
                // MissingRecordException. It is thrown unless a handler marks it handled; if
                // handled, r stays null and nothing is updated.
                if (r == null)
                {
                    _updatedRowID = updatedRowIDPair;

                    MissingRecordException mre = new MissingRecordException(SR.GetString("WDG_EC_E_MissingRecord"), updatedRowIDPair.Key);
                    if (!this.UpdatingComplete(0, mre))
                        throw mre;
                }
				

				if ( r != null )
				{
					_updatedRowID = updatedRowIDPair;
					string gridRecordID = r.IDPairString;

					// IDs are collected only on full postbacks; AJAX callbacks report the row
					// through OnCallbackRender instead.
					if ( !_isAjaxPostback )
						this.UpdatedRowIDs.Add( updatedRowIDPair );

					// value holds one dictionary per edited cell, each with "colIdPair" and
					// "value" entries; items of any other type are ignored.
					object[] values = value as object[];
					if ( values != null )
					{
						Hashtable boundValues = new Hashtable( this.Grid.Fields.Count );
						Dictionary<string, object> unboundValues = new Dictionary<string, object>();

						ParameterCollection updateParams = view.UpdateParameters;
						// Starts from the row's current values, so unedited fields still reach the
						// data source alongside the edits.
						FillValuesOffColumns( view, updateParams, r, ref boundValues, ref unboundValues );

						// if there were no values from the columns, try getting all the values from the data item
						if ( boundValues.Count == 0 )
							this.FillValuesOffDataItem( view, updateParams, r, ref boundValues );

						// Snapshots taken before the posted edits are applied, so RowUpdating and
						// view.Update receive both old and new values.
						Hashtable oldBoundValues = boundValues.Clone() as Hashtable;
						Dictionary <string, object> oldUnboundValues = new Dictionary<string, object>( unboundValues );
						for ( int i = 0; i < values.Length; i++ )
						{
							Dictionary<string, object> updatedField = values[ i ] as Dictionary<string, object>;
							if ( updatedField != null )
							{
								IDPair columnIDPair = new IDPair( (Dictionary<string, object>)updatedField[ "colIdPair" ] );
								ControlDataField column = this.Grid.Fields.FromIDPair( columnIDPair );

								// A bound column is taken only when its field name, or that name
								// in the old-values format, is among the update parameters, or
								// when there are no parameters.
								if ( column != null && ( column as BoundDataField) != null )
								{
                                    if (this.IsInParameters(((BoundDataField)column).DataFieldName, updateParams, view.DataAdapter.OldValuesParameterFormatString) )
									{
										#region BoundDataField
										// An empty string posted for a non-string column becomes
										// null, so it is stored as a missing value rather than
										// failing type conversion.
										if ( column.Type != typeof( string ) && updatedField[ "value" ] as string != null &&
												updatedField[ "value" ].ToString() == string.Empty )
											updatedField[ "value" ] = null;

										object val = updatedField[ "value" ];
                                        // For DateTime columns, null or any text containing "null"
                                        // gives null; any other value is cast to DateTime and
                                        // moved to local time.
                                        if (column.Type == typeof(DateTime))
                                        {
                                            if (val == null || val.ToString().Contains("null"))
                                            {
                                                val = null;
                                            }
                                            else
                                            {
                                                DateTime dt = (DateTime)val;
                                                val = dt.ToLocalTime();
                                            }
                                        }

										// If the value cannot be converted to the column type, the
										// posted value is stored as it is.
										try
										{
											boundValues[ ( (BoundDataField)column ).DataFieldName ] = DataBot.ChangeType( val, column.Type );
										}
										catch ( InvalidCastException )
										{
											boundValues[ ( (BoundDataField)column ).DataFieldName ] = val;
										}
										#endregion // BoundDataField
									}
								}
								else if ( ( column as UnboundField) != null )
								{
									// Unbound columns are keyed by column Key instead of a data
									// field name and are not filtered by parameters.
									object val = updatedField[ "value" ];
                                    if (column.Type == typeof(DateTime))
                                    {
                                        // As in the bound branch, a null val or text containing
                                        // "null" gives null.
                                        if (val == null || val.ToString().Contains("null"))
                                        {
                                            val = null;
                                        }
                                        else
                                        {
                                            DateTime dt = (DateTime)val;
                                            val = dt.ToLocalTime();
                                        }
                                    }

									try
									{
										unboundValues[ column.Key ] = DataBot.ChangeType( val, column.Type );
									}
									catch ( InvalidCastException )
									{
										unboundValues[ column.Key ] = val;
									}
								}
							}
						}

						// A true result cancels the update; handlers receive both the new and the
						// old values.
						bCancelAction = this.OnRowUpdating( r, boundValues, oldBoundValues, unboundValues, oldUnboundValues );
                        _focus = true;
                        
						if ( !bCancelAction )
						{
							// The data source is written only when AutoCRUD or EnableDataViewState
							// is on and the view supports updates.
							if ( autoCrud || this.Grid.EnableDataViewState )
							{
								if ( view.CanUpdate )
								{
									// Keys match by position: the i-th trimmed name in
									// DataKeyFields maps to r.DataKey[i]. Example: "ID, Code" with
									// DataKey {7, "B"} gives {ID: 7, Code: "B"}. DataKeyFields
									// must list at least as many names as the record has key
									// values.
									string [] dataKeys = this.Grid.DataKeyFields.Split(',');
									OrderedDictionary keys = new OrderedDictionary(r.DataKey.Length);

									for (int i = 0; i < r.DataKey.Length; i ++)
										keys[dataKeys[i].Trim()] = r.DataKey[i];

									// UpdatingComplete reports the outcome through RowUpdated
									// using _updatedRowID, which was set above.
									view.Update( r.DataItem, keys, boundValues, oldBoundValues,
                                        new DataSourceViewOperationCallback( this.UpdatingComplete ) );

								}
							}

							// Unbound edits are stored under the record's ID string in the data
							// view's unbound store, even when the data source itself was not
							// written.
							if ( unboundValues.Count > 0 )
							{
								Dictionary<string, object> dataSourceUnboundValues = (Dictionary<string, object>)this.Grid.GetDataView().UnboundValues[ gridRecordID ];

								#region check if should update the unbound checkbox "CheckedCount" and "PartialCount" properties
								foreach ( string key in unboundValues.Keys )
								{
									// Header checkbox counts are adjusted only after the grid has
									// handled a header check.
									if (this.Grid._hasHandledHeaderChecked && this.Grid.Columns[key] as UnboundCheckBoxField != null)
									{
										UnboundCheckBoxField column = this.Grid.Columns[key] as UnboundCheckBoxField;

										bool gCheckBoxMode = column.HeaderChecked;
										DefaultableBoolean gCheckBoxInternalMode = column.HeaderCheckedInternal;

										bool? rowOldValue = null;
										bool? rowNewValue = (bool?)unboundValues[ key ];

										switch ( column.HeaderCheckBoxMode )
										{
											case CheckBoxMode.Off: break;
											case CheckBoxMode.BiState:
												#region BiState
												// The row's previous value comes from the header
												// check state if that was set explicitly, else from
												// the stored unbound value, else from the column's
												// WasSetTrue. Example: header explicitly checked and
												// new value false gives old true and new false for
												// the count adjustment.
												if (gCheckBoxInternalMode != DefaultableBoolean.Default)
													rowOldValue = ( gCheckBoxMode == true );
												else if (dataSourceUnboundValues != null && dataSourceUnboundValues.ContainsKey( key ) == true )
													rowOldValue = ( (bool?)dataSourceUnboundValues[ key ] );
												else
													rowOldValue = column.WasSetTrue;


												column.AdjustCheckedCountsFromRow( rowOldValue, rowNewValue );
												break;
												#endregion // BiState
											// Same rule for the previous value as in BiState.
											case CheckBoxMode.TriState:
												#region TriState
												if (gCheckBoxInternalMode != DefaultableBoolean.Default)
													rowOldValue = ( gCheckBoxMode == true );
												else if (dataSourceUnboundValues != null && dataSourceUnboundValues.ContainsKey( key ) == true )
													rowOldValue = ( (bool?)dataSourceUnboundValues[ key ] );
												else
													rowOldValue = column.WasSetTrue;


												column.AdjustCheckedCountsFromRow( rowOldValue, rowNewValue );
												break;
												#endregion // TriState
											default: break;
										}


									}
									// Values already stored for the record are overwritten key by
									// key.
									if ( dataSourceUnboundValues != null )
										dataSourceUnboundValues[ key ] = unboundValues[ key ];
								}
								#endregion // check if should update the unbound checkbox "CheckedCount" and "PartialCount" properties

								// With no stored dictionary for this record, the edited dictionary
								// itself is stored under the record ID in both the data view and
								// the grid.
								if ( dataSourceUnboundValues == null )
								{
									dataSourceUnboundValues = unboundValues;

                                    this.Grid.GetDataView().UnboundValues[gridRecordID] = unboundValues;
                                    
                                    this.Grid.UnboundValues[ gridRecordID ] = unboundValues;
								}
							}
						}
						else
						{
							// When the update is canceled and AutoCRUD is off, the grid is told to
							// clear its records.
							if (!autoCrud)
								this.Grid.RequireRecordsClear = true;
						}

						// Forgets the canceled row, so neither "urp" nor the callback response
						// reports it.
						if ( bCancelAction )
						{
							this.UpdatedRowIDs.Remove(_updatedRowID);
							_updatedRowID = null;
						}

						// Runs the grid's RowUpdated behavior event; a true result skips the
						// refresh below.
						bool suppressEchoHandler = this.Grid.BehaviorEvents.OnRowUpdated();

						if (!suppressEchoHandler)
						{
                            ISorting sortBehavior = this.Grid.Behaviors.GetBehaviorByInterface<ISorting>();
							Filtering filteringBehavior = this.Grid.Behaviors.GetBehavior<Filtering>();
							SummaryRow summariesBehavior = this.Grid.Behaviors.GetBehavior<SummaryRow>();

                            // Enabled summaries would be stale after an edit, so the data source
                            // is invalidated and rebinding is requested.
                            if (summariesBehavior != null && summariesBehavior.Enabled && summariesBehavior.ColumnSummaries.GetMaxSummaryCount() > 0)
							{
                                this.Grid.InvalidateDataSource();

                                this.Grid.RequireDataBinding(true);
							}

                            // A sort or filter may move or hide the edited row, so records are
                            // cleared, rebound and fully rendered again.
                            if ((sortBehavior != null && sortBehavior.SortedColumns.Count > 0) ||
                                (filteringBehavior != null && filteringBehavior.ColumnFilters.Count > 0))
                            {
								this.Grid.RequireRecordsClear = true;
								this.Grid.DataBind();
								this.Grid.RequestFullAsyncRender();
							}
						}
					}
				}
				#endregion // UPDATE_ROW
			}

			else if ( actionType == "DeleteRow" )
			{
				#region DELETE_ROW

				// Same key requirement as in UpdateRow.
				if ( autoCrud && string.IsNullOrEmpty( this.Grid.DataKeyFields ) )
				{
					throw new NotSupportedException( SR.GetString( "WDG_UpdatesNotSupported" ) );
				}

				DataSourceObjectView view = this.Grid.GetCrudDataView();
				// Placeholder, replaced by the lookup for each posted ID.
				GridRecord row = new GridRecord();
				// value is an array of ID dictionaries, one per row to delete; rows are handled
				// one at a time in that order.
				foreach ( object o in (object[])value )
				{
					IDPair pair = new IDPair( (Dictionary<string, object>)o );

					#region get records

					{
						row = this.Grid.Rows.FromIDPair( pair );

                        // Same missing-record rule as in UpdateRow: reported through RowDeleted
                        // and thrown unless handled, in which case the loop moves on to the next
                        // ID.
                        if (row == null)
                        {
                            MissingRecordException mre = new MissingRecordException(SR.GetString("WDG_EC_E_MissingRecord"), pair.Key);
                            if (!this.DeletingComplete(0, mre))
                                throw mre;
                        }
					}

					#endregion // get records

					if ( row != null )
					{
						// Stored before view.Delete so DeletingComplete reports this row.
						_deletedRowID = row.IDPair;
						string rowID = row.IDPairString;

						#region get values

						Hashtable values = new Hashtable( this.Grid.Fields.Count );

                        string[] dataKeys = this.Grid.DataKeyFields.Split(',');

						// Key dictionary built by position, as in UpdateRow.
						OrderedDictionary keys = new OrderedDictionary( row.DataKey.Length );

						for ( int i = 0; i < row.DataKey.Length; i++ )
							keys[ dataKeys[ i ].Trim() ] = row.DataKey[ i ];

						ParameterCollection deleteParams = view.DeleteParameters;
						Dictionary<string, object> unboundValues = new Dictionary<string, object>();

						// The row's current values are sent as the delete values, filtered by the
						// delete parameters when AutoCRUD is on.
						FillValuesOffColumns( view, deleteParams, row, ref values, ref unboundValues );

						// if there were no values from the columns, try getting all the values from the data item
						if ( values.Count == 0 )
							this.FillValuesOffDataItem( view, deleteParams, row, ref values );

						#endregion // get values

						// Records whether view.Delete was called; if not, the row is added to the
						// exempt list.
						bool handled = false;

						// A true result from RowsDeleting handlers cancels this row only; the
						// remaining rows in the loop are still processed.
						if ( !OnRowDeleting( row ) )
						{
							if ( autoCrud || this.Grid.EnableDataViewState )
							{
								if ( view.CanDelete )
								{
                                    // Template controls of the row and its cells are removed from
                                    // the grid, and the row is taken out of the selection, before
                                    // the data source deletion.
                                    this.RemoveTemplates(ref row);

									if (this.Grid.Behaviors.Selection.Enabled)
									{
                                        this.Grid.Behaviors.Selection.SelectedRows.Remove(row);
									}

									view.Delete( keys, values,
                                        new DataSourceViewOperationCallback( this.DeletingComplete ) );
									handled = true;
								}
							}

							// For a row whose deletion was not canceled, every unbound checkbox
							// column drops the row from its totals, whether or not the data source
							// delete ran. A null value lowers PartialCount, true lowers
							// CheckedCount, and false lowers neither count.
							foreach ( GridField column in this.Grid.Columns )
							{
								#region check if should update the unbound checkbox "CheckedCount" and "PartialCount" properties

								if ( column as UnboundCheckBoxField != null )
								{
                                    UnboundCheckBoxField ucb = column as UnboundCheckBoxField;
									// The row's cell value is found through the field that has the
									// column's key.
									bool? oldVal = (bool?)row.Items[ this.Grid.Fields.FromKey( column.Key ).Index ].Value;

                                    ucb.DecrementTotalRows();

									if ( oldVal == null)
									{
										ucb.PartialCount--;
                                        ucb.CheckedCount = ucb.CheckedCount;
									}
									else if ( (bool)oldVal == true )
										ucb.CheckedCount--;
									else
									{
										ucb.CheckedCount = ucb.CheckedCount;
									}
								}

								#endregion // check if should update the unbound checkbox "CheckedCount" and "PartialCount" properties
							}

							// The row's unbound values are removed by its ID string from both the
							// grid store and the data view store.
							this.Grid.UnboundValues.Remove( rowID );

                            this.Grid.GetDataView().UnboundValues.Remove( rowID );

							if ( autoCrud || this.Grid.EnableDataViewState)
							{
								if ( view.CanDelete )
								{
									// Without EnableDataViewState the record is not removed here; RequireRecordsClear
									// keeps the client and server order in sync later on
									if ( this.Grid.EnableDataViewState )
										this.Grid.Rows.RemoveAt( row.Index );
								}
							}
						}

						// A row whose deletion was not carried out is kept on the client
						if ( !handled )
						{
							this.DeletionExemptRowIDs.Add( _deletedRowID );
						}

						// Set for each row that was found, canceled ones included.
						_shouldFireClientSideDeletedEvent = true;
					}
				}

				#region Invalidate DataSource if Summaries need to be recalculated

                // Once all rows are processed, enabled summaries force the data source to be
                // invalidated so totals are computed again.
                SummaryRow sr = this.Grid.Behaviors.GetBehavior<SummaryRow>();
				if ( sr != null &&
                    sr.Enabled && sr.ColumnSummaries.GetMaxSummaryCount() > 0 )                                
				{
					this.Grid.InvalidateDataSource();
				}

				#endregion // Invalidate DataSource if Summaries need to be recalculated

				// After a delete request the grid is always cleared, rebound and fully rendered,
				// even when every row was canceled.
				this.Grid.RequireRecordsClear = true;
				this.Grid.DataBind();
				this.Grid.RequestFullAsyncRender();
			
				// The exempt list is reversed in place before SaveClientProperties serializes it.
				if ( this.DeletionExemptRowIDs.Count > 0 )
					this.DeletionExemptRowIDs.Reverse();

				#endregion // DELETE_ROW
			}
			else if ( actionType == "AddRow" )
			{
				#region ADD_ROW

				// Add row support
				DataSourceObjectView view = this.Grid.GetCrudDataView();
				// Insert parameters limit which bound values are sent; with none, or an empty
				// collection, every bound value is sent.
				ParameterCollection insertParams = view.InsertParameters;
                // New record used to hold the display Text of positional values; it is not added
                // to the grid here.
                GridRecord newGridRow = this.Grid.Records.CreateRecord() as GridRecord;

				// Sized to the number of posted items.
				Hashtable values = new Hashtable( ((object[])value).Length );
				Dictionary<string, object> unboundValues = new Dictionary<string, object>();

				// Built from the key values below; it becomes the key under which the new row's
				// unbound values are stored.
				string dataKeyFieldsForClientData = "";

				// Each posted item is either a dictionary with "Value" and "DataKeyField" entries
				// or a raw value matched to the field at the same index; null items are skipped.
				for ( int i = 0; i < ((object[])value).Length; i++ )
				{

					if ( ((object[])value)[ i ] == null )
						continue;

					if ( ((object[])value)[i] is Dictionary<string, object> )
					{
						object val = ( (Dictionary<string, object>)( ( (object[])value )[ i ] ) )[ "Value" ];

                        // Dates are moved to local time before they are stored.
                        if (val is DateTime)
                        {
                            DateTime dt = (DateTime)val;
                            val = dt.ToLocalTime();
                        }

						string dataKeyField = ( (Dictionary<string, object>)( ( (object[])value )[ i ] ) )[ "DataKeyField" ] as string;
						ControlDataField field = this.Grid.Fields.FromKey( dataKeyField );

						string dataFieldName = null;
						if ( (field as BoundDataField) != null )
						{
							dataFieldName = ( (BoundDataField)field ).DataFieldName;
							// A bound field with no DataFieldName falls back to the posted key;
							// unlike IsInParameters, the old-values name form is not checked here.
							if ( string.IsNullOrEmpty( dataFieldName ) )
								dataFieldName = dataKeyField;

							if ( insertParams == null || insertParams.Count == 0 || insertParams[ dataFieldName ] != null )
								values[ dataFieldName ] = val;
						}
						else if ( field as UnboundField != null )
							unboundValues[ dataKeyField ] = val;
					}
					else if ( ((object[])value)[i] != null  )
					{
						// Positional form: item i belongs to Grid.Fields[i], so the posted array
						// must follow field order.
						ControlDataField field = this.Grid.Fields[ i ];

						if ( ( (object[])value )[ i ] != null )
						{
							newGridRow.Items[ i ].Text = ((object[])value)[ i ].ToString();

							object val = ( (object[])value )[ i ];

                            if (val is DateTime)
                            {
                                DateTime dt = (DateTime)val;
                                val = dt.ToLocalTime();
                            }

							if ( ( field as BoundDataField) != null )
							{
                                if (this.IsInParameters(((BoundDataField)field).DataFieldName, insertParams, view.DataAdapter.OldValuesParameterFormatString))
								{
									try
									{
										values[ ( (BoundDataField)field ).DataFieldName ] = DataBot.ChangeType( val, field.Type );
									}
									catch ( InvalidCastException )
									{
										values[ ( (BoundDataField)field ).DataFieldName ] = val;
									}
								}
							}
							else if ( (field as UnboundField) != null )
							{
								try
								{
									unboundValues[ field.Key ] = DataBot.ChangeType( val, field.Type );
								}
								catch ( InvalidCastException )
								{
									unboundValues[ field.Key ] = val;
								}
							}
						}
					}
				}

				// Key values are read back from the bound values by name, and a key with no posted
				// value gives null. Example: DataKeyFields "ID,Code" with ID=5 and Code="A" gives
				// dataKeys {5, "A"} and the string "~$~5~$~A".
				object[] dataKeys = null;
				if ( !string.IsNullOrEmpty( this.Grid.DataKeyFields ) )
				{
					string[] parts = this.Grid.DataKeyFields.Split(',');
					dataKeys = new object[ parts.Length ];

					for ( int i = 0; i < parts.Length; i++ )
					{
						object o = values[ parts[ i ].Trim() ];
						dataKeys[ i ] = o;
						dataKeyFieldsForClientData += "~$~" + o;
					}
				}

				// A true result from RowAdding handlers cancels the insert, and then nothing else
				// runs, not even a rebind.
				bool cancel = OnRowAdding( values, unboundValues);

				if ( !cancel )
				{
					#region bCancel == false

					if ( autoCrud || this.Grid.EnableDataViewState )
					{
						if ( view.CanInsert )
						{
							// The ID combines the key values with the row count before the insert,
							// which is the index the row would take at the end of the grid.
							_addedRowID = new IDPair( dataKeys, this.Grid.Rows.Count );
							// AddingComplete reports the outcome through RowAdded with
							// _addedRowID.
							view.Insert( values, new DataSourceViewOperationCallback( this.AddingComplete ) );
							SummaryRow summariesBehavior = this.Grid.Behaviors.GetBehavior<SummaryRow>();
                            if (summariesBehavior != null && summariesBehavior.Enabled)
								this.Grid.InvalidateDataSource();

							_shouldFireClientSideAddedEvent = true;

						}
					} // end if ( autoCrud || this.Grid.EnableDataViewState )

					// The new row has no record ID string yet, so its unbound values are stored
					// under the joined key string.
					if ( unboundValues.Count > 0 )
					{
						this.Grid.UnboundValues[ dataKeyFieldsForClientData ] = unboundValues;

						this.Grid.GetDataView().UnboundValues[ dataKeyFieldsForClientData ] = unboundValues;

						#region update the unbound checkbox "CheckedCount" and "PartialCount" properties

						// The last current row is taken as the new row; it is null when the grid
						// has no rows.
						GridRecord newRow = this.Grid.Rows.Count > 0 ? this.Grid.Rows[ this.Grid.Rows.Count - 1 ] : null;
						foreach ( string key in unboundValues.Keys )
						{
							if ( this.Grid.Columns[ key ] as UnboundCheckBoxField != null )
							{
								UnboundCheckBoxField column = this.Grid.Columns[ key ] as UnboundCheckBoxField;
								object val = unboundValues[ key ];

                                // The new row adds to the column's total; null raises
                                // PartialCount, true raises CheckedCount, false raises neither.
                                column.IncrementTotalRows();

								if ( val == null )
								{
									column.PartialCount++;
									column.CheckedCount = column.CheckedCount;
								}
								else if ( (bool)val )
									column.CheckedCount++;
								else
								{
									column.CheckedCount = column.CheckedCount;
								}
							}
							// With data view state, the unbound value is also written into that
							// row's data source record.
							if ( newRow != null && newRow.DataSourceRecord != null && this.Grid.EnableDataViewState )
								newRow.DataSourceRecord.SetValue( key, unboundValues[ key ] );
						}

						#endregion // update the unbound checkbox "CheckedCount" and "PartialCount" properties
					}

					// After an insert that was not canceled, records are cleared, rebound and
					// fully rendered.
					this.Grid.RequireRecordsClear = true;
					this.Grid.DataBind();
					this.Grid.RequestFullAsyncRender();
				

					#endregion // bCancel == false
				}

				#endregion // ADD_ROW
			}
		}

		/// <summary>
		/// Returns true when the field may be sent: there are no parameters, the collection is
		/// empty, a parameter is named after the field, or one is named by the old-values format. A
		/// null or empty format counts as "{0}". Example: field "Price" with format "original_{0}"
		/// matches "Price" or "original_Price".
		/// </summary>
		private bool IsInParameters( string fieldName, ParameterCollection paramCollection, string oldValueFormat )
		{
			if ( string.IsNullOrEmpty( oldValueFormat ) )
				oldValueFormat = "{0}";

			if ( paramCollection == null || paramCollection.Count == 0 || paramCollection[ fieldName ] != null ||
				paramCollection[ string.Format( oldValueFormat, fieldName ) ] != null )
				return true;

			return false;
		}

		/// <summary>
		/// Fallback when the columns yielded no bound values: takes every field of the row's data
		/// source record, filtered by the parameters only when AutoCRUD is on. DBNull becomes null;
		/// other values pass through PrepareDataForDataSource. Returns without change if the row
		/// has no data source record.
		/// </summary>
		private void FillValuesOffDataItem( DataSourceObjectView dataSourceView, ParameterCollection paramCollection, GridRecord row, ref Hashtable values )
		{
			if ( row.DataSourceRecord == null )
				return;

			foreach ( string fieldName in row.DataSourceRecord.GetFieldNames() )
			{
				if ( !this.AutoCRUD || paramCollection == null || paramCollection.Count == 0 || paramCollection[ fieldName ] != null )
				{
					object val = row.DataSourceRecord.GetValue( fieldName );
					if ( val is DBNull )
						values[ fieldName ] = null;
					else
						values[ fieldName ] = this.PrepareDataForDataSource( dataSourceView, paramCollection, fieldName, val );
				}
			}
		}

		/// <summary>
		/// Reads the row's current values for every grid field. Bound values are keyed by
		/// DataFieldName and included when AutoCRUD is off or the parameters are empty or name the
		/// field. DBNull becomes null except for string fields; other values are prepared for the
		/// data source and converted to the field type, keeping the unconverted value if the cast
		/// fails. Unbound values are keyed by field key and read from the cell found by that key,
		/// with the same conversion fallback.
		/// </summary>
		private void FillValuesOffColumns( DataSourceObjectView dataSourceView, ParameterCollection paramCollection, GridRecord row, ref Hashtable values, ref Dictionary<string, object> unboundValues )
		{
			for ( int i = 0; i < this.Grid.Fields.Count; i++ )
			{
				ControlDataField field = this.Grid.Fields[ i ];

				if ( ( field as BoundDataField ) != null )
				{
					string dataFieldName = ( (BoundDataField)field ).DataFieldName;
					if ( !this.AutoCRUD || paramCollection == null || paramCollection.Count == 0 || paramCollection[ dataFieldName ] != null )
					{
						object val = row.GetValue( field );
						if ( field.Type != typeof( string ) && val is DBNull )
						{
							values[ dataFieldName ] = null;
						}
						else
						{
							object data = this.PrepareDataForDataSource( dataSourceView, paramCollection, dataFieldName, val );
							try
							{
								values[ dataFieldName ] = DataBot.ChangeType( data, field.Type );
							}
							catch ( InvalidCastException )
							{
								values[ dataFieldName ] = data;
							}
						}
					}
				}

				if ( ( field as UnboundField ) != null )
				{
					object val = row.Items.FindItemByKey( field.Key ).Value;
					try
					{
						unboundValues[ field.Key ] = DataBot.ChangeType( val, field.Type );
					}
					catch ( InvalidCastException )
					{
						unboundValues[ field.Key ] = val;
					}
				}
			}
		}

		/// <summary>
		/// Marks the request as an AJAX callback, which stops UpdateRow from recording IDs for
		/// "urp".
		/// </summary>
		protected override void OnCallbackCreated( CallbackObject callbackObject )
		{
			base.OnCallbackCreated( callbackObject );
			_isAjaxPostback = true;
		}

		/// <summary>
		/// After the base response text, appends the updated row's ID and, for each column key, a
		/// pair of the cell's raw value and the column's formatted string for it. Nothing is
		/// appended when no row was updated, the update was canceled, or the row can no longer be
		/// found.
		/// </summary>
		protected override void OnCallbackRender( CallbackObject callbackObject, System.Text.StringBuilder responseJSONString )
		{
			base.OnCallbackRender( callbackObject, responseJSONString );

			if ( _updatedRowID != null )
			{
				GridRecord r = this.Grid.Rows.FromIDPair( _updatedRowID );
				if ( r != null )
				{
					responseJSONString.Append( "\"updatedRowIdPair\":" );
					responseJSONString.Append( BaseGrid.JavaScriptSerializer.Serialize( _updatedRowID ) );
					responseJSONString.Append( ",\"updatedRowValues\":" );

					Dictionary<string, object> updatedRowValues = new Dictionary<string, object>();
					for ( int i = 0; i < r.Items.Count; i++ )
					{
						GridRecordItem rowItem = r.Items[ i ];
						object o = rowItem.Value;
						updatedRowValues[ r.Items[ i ].Column.Key ] = new object[] { rowItem.Value, rowItem.Column.FormattedString( rowItem.Value ) };
					}

					responseJSONString.Append( BaseGrid.JavaScriptSerializer.Serialize( updatedRowValues ) );
				}
			}
		}

		/// <summary>
		/// Writes only the state gathered in this request: "urp" and "der" when their lists were
		/// created, "foc" after a row update, "fcde" after a delete, and "wri" with "rai" after an
		/// insert was passed to the data source.
		/// </summary>
		protected override void SaveClientProperties()
		{
			base.SaveClientProperties();

			if ( _updatedRowIDs != null )
				this.WriteClientOnlyProperty( "urp", BaseGrid.JavaScriptSerializer.Serialize( this.UpdatedRowIDs ) );

			if (_focus)
				this.WriteClientOnlyProperty("foc", "1");

			if ( _deletionExemptRowIDs != null )
				this.WriteClientOnlyProperty( "der", BaseGrid.JavaScriptSerializer.Serialize( this.DeletionExemptRowIDs ) );

			if ( _shouldFireClientSideDeletedEvent )
				this.WriteClientOnlyProperty( "fcde", BaseGrid.JavaScriptSerializer.Serialize( this.ShouldFireClientSideDeletedEvent ) );

			if ( _shouldFireClientSideAddedEvent )
			{
				this.WriteClientOnlyProperty( "wri", BaseGrid.JavaScriptSerializer.Serialize( this.ShouldFireClientSideAddedEvent ) );
				this.WriteClientOnlyProperty( "rai", BaseGrid.JavaScriptSerializer.Serialize( _addedRowID ) );
			}
		}

		/// <summary>
		/// Data source callback for updates, also called directly for a missing record; it returns
		/// whether a RowUpdated handler marked the exception handled.
		/// </summary>
		private bool UpdatingComplete( int recordsAffected, Exception exception )
		{
            return this.OnRowUpdated(_updatedRowID, exception);
		}

		/// <summary>
		/// Same pattern for deletes, reporting _deletedRowID through RowDeleted.
		/// </summary>
		private bool DeletingComplete( int affectedRecords, Exception exception )
		{
			return this.OnRowDeleted( _deletedRowID, exception );
		}

		/// <summary>
		/// Same pattern for inserts, reporting _addedRowID through RowAdded.
		/// </summary>
		private bool AddingComplete( int affectedRecords, Exception exception )
		{
			return this.OnRowAdded( _addedRowID, exception );
		}

		#endregion
		#endregion // Members

		#region IEditingBehavior members

		// Events

		#region ClientEvents

		/// <summary>
		/// Returns a reference to the <see cref="EditingClientEvents"/>.
		/// </summary>
		[PersistenceMode( PersistenceMode.InnerProperty )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[LocalizedDescription( "LD_P_ClientEvents" )]
		[TypeConverter( typeof( ExpandableObjectConverter ) )]
		[LocalizedCategory( "LC_Behavior" ), NotifyParentProperty( true )]
		public EditingClientEvents EditingClientEvents
		{
			// The client events object from CreateClientEvents, typed as EditingClientEvents; null
			// if the stored object is of another type.
			get { return this.ClientEvents as EditingClientEvents; }
		}

		protected override ClientEventsBase CreateClientEvents()
		{
            // Passes the current tracking state, so the new object tracks view state if this
            // behavior already does.
            return new EditingClientEvents( this.Grid, this.IsTrackingViewState );
		}

		#endregion // ClientEvents

		#region RowUpdating

		/// <summary>
		/// Occurs when the editing behavior submits the updated cells.
		/// </summary>
		[LocalizedDescription( "LD_WDG_Updated_E_RowUpdating" ), Browsable( false )]
		public event RowUpdatingHandler RowUpdating
		{
			// Handlers are stored on the grid's events, so subscribing needs a grid.
			add { this.Grid.RowUpdating += value; }
			remove { this.Grid.RowUpdating -= value; }
		}

		/// <summary>
		/// Returns true if there are any handlers registered for the RowUpdating event.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ), Browsable( false )]
		public bool HasRowUpdatingHandled
		{
			get
			{
                // With a grid, its event list decides. Without one, an owner whose exact type is
                // WebHierarchicalDataGrid is checked through its grid view, and one whose exact
                // type is Band through its behavior events; any other case returns false.
                if (this.Grid != null)
                    return this.Grid.GridEvents[WebDataGrid.EventRowUpdatingID] != null;
                else if (this.OwnerCollection != null)
                {
                    if (this.OwnerCollection.Owner.GetType() == typeof(WebHierarchicalDataGrid))
                    {
                        return ((WebHierarchicalDataGrid)this.OwnerCollection.Owner).GridView.GridEvents[WebDataGrid.EventRowUpdatingID] != null;
                    }
                    else if (this.OwnerCollection.Owner.GetType() == typeof(Band))
                    {
                        return ((Band)this.OwnerCollection.Owner).BehaviorEvents[Band.EventRowUpdatingID] != null;
                    }
                }
                return false;
			}
		}

		/// <summary>
		/// Invokes the <b>RowUpdating</b> event.
		/// </summary>
		/// <param name="row">The <see cref="GridRecord"/> to update.</param>
		/// <param name="values">The updated cell values.</param>
		/// <param name="oldValues">The old bound cell values.</param>
		/// <returns>True if the row update should be canceled; otherwise false.</returns>
		public bool OnRowUpdating( GridRecord row, Hashtable values, Hashtable oldValues)
		{
			// Passes empty unbound dictionaries for callers that have no unbound fields.
			return this.OnRowUpdating( row, values, oldValues, new Dictionary<string, object>(), new Dictionary<string, object>() );
		}

		/// <summary>
		/// Invokes the <b>RowUpdating</b> event.
		/// </summary>
		/// <param name="row">The <see cref="GridRecord"/> to update.</param>
		/// <param name="values">The updated cell values.</param>
		/// <param name="oldValues">The old bound cell values.</param>
		/// <param name="unboundValues">The updated unbound cell values.</param>
		/// <param name="oldUnboundValues">The old unbound cell values.</param>
		/// <returns>True if the row update should be canceled; otherwise false.</returns>
		public bool OnRowUpdating( GridRecord row, Hashtable values, Hashtable oldValues, Dictionary<string, object> unboundValues, Dictionary<string, object> oldUnboundValues )
		{
            // The handler is read from the grid's event list and invoked with the grid as sender;
            // its Cancel value is returned, or false when no handler exists.
            if (this.HasRowUpdatingHandled)
			{
				RowUpdatingEventArgs e = new RowUpdatingEventArgs( row, values, oldValues, unboundValues, oldUnboundValues );
                ((RowUpdatingHandler)this.Grid.GridEvents[WebDataGrid.EventRowUpdatingID]).Invoke(this.Grid, e);
				return e.Cancel;
			}

			return false;
		}
		#endregion // RowUpdating

		#region RowUpdated

		/// <summary>
		/// Occurs after the update events are processed
		/// </summary>
		[LocalizedDescription( "LD_WDG_Updated_E_RowUpdated" ), Browsable( false )]
		public event RowUpdatedHandler RowUpdated
		{
			add { this.Grid.RowUpdated += value; }
			remove { this.Grid.RowUpdated -= value; }
		}

		/// <summary>
		/// Returns true if there are any handlers registered for the RowUpdated event.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ), Browsable( false )]
		public bool HasRowUpdatedHandled
		{
			get
			{
                // Same lookup order as HasRowUpdatingHandled, using the RowUpdated IDs.
                if (this.Grid != null)
                    return this.Grid.GridEvents[WebDataGrid.EventRowUpdatedID] != null;
                else if (this.OwnerCollection != null)
                {
                    if (this.OwnerCollection.Owner.GetType() == typeof(WebHierarchicalDataGrid))
                    {
                        return ((WebHierarchicalDataGrid)this.OwnerCollection.Owner).GridView.GridEvents[WebDataGrid.EventRowUpdatedID] != null;
                    }
                    else if (this.OwnerCollection.Owner.GetType() == typeof(Band))
                    {
                        return ((Band)this.OwnerCollection.Owner).BehaviorEvents[Band.EventRowUpdatedID] != null;
                    }
                }
                return false;
			}
		}

		/// <summary>
		/// Invokes the <b>RowUpdated</b> event.
		/// </summary>
		/// <param name="rowID">An <see cref="IDPair"/> value that represents the record ID for the upaded row.</param>
		/// <param name="exception">An <see cref="Exception"/> object that represents an error that occurred.</param>
		/// <returns>True if the exception should be handled; otherwise false.</returns>
		public bool OnRowUpdated( IDPair rowID, Exception exception )
		{
            // Returns the handler's ExceptionHandled value, or false with no handler, which makes
            // UpdateRow throw a missing-record exception.
            if (this.HasRowUpdatedHandled)
			{
                RowUpdatedEventArgs e = new RowUpdatedEventArgs(rowID, exception);
                ((RowUpdatedHandler)this.Grid.GridEvents[WebDataGrid.EventRowUpdatedID]).Invoke(this.Grid, e);
                return e.ExceptionHandled;
			}
			return false;
		}

		#endregion // RowUpdated

		#region RowsDeleting

		/// <summary>
		/// Occurs when the rows are deleted by the editing behavior.
		/// </summary>
		[LocalizedDescription( "LD_WDG_Deleting_E_RowDeleting" ), Browsable( false )]
		public event RowDeletingHandler RowsDeleting
		{
			add { this.Grid.RowsDeleting += value; }
			remove { this.Grid.RowsDeleting -= value; }
		}

		/// <summary>
		/// Returns true if there are any handlers registered for the EventRowDeleting event.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ), Browsable( false )]
		public bool HasRowsDeletingHandled
		{
			get
			{
                // Same lookup order as HasRowUpdatingHandled, using the row-deleting IDs.
                if (this.Grid != null)
                    return this.Grid.GridEvents[WebDataGrid.EventRowDeletingID] != null;
                else if (this.OwnerCollection != null)
                {
                    if (this.OwnerCollection.Owner.GetType() == typeof(WebHierarchicalDataGrid))
                    {
                        return ((WebHierarchicalDataGrid)this.OwnerCollection.Owner).GridView.GridEvents[WebDataGrid.EventRowDeletingID] != null;
                    }
                    else if (this.OwnerCollection.Owner.GetType() == typeof(Band))
                    {
                        return ((Band)this.OwnerCollection.Owner).BehaviorEvents[Band.EventRowDeletingID] != null;
                    }
                }
                return false;
			}
		}

		/// <summary>
		/// Invokes the <b>EventRowDeleting</b> event.
		/// </summary>
		/// <param name="row">The <see cref="GridRecord"/> that will be deleted.</param>
		/// <returns>True if the row deleting should be canceled; otherwise false.</returns>
		public bool OnRowDeleting( GridRecord row )
		{
            // Returns the handler's Cancel value, or false when no handler exists.
            if (this.HasRowsDeletingHandled)
			{
				RowDeletingEventArgs e = new RowDeletingEventArgs( row );
                ((RowDeletingHandler)this.Grid.GridEvents[WebDataGrid.EventRowDeletingID]).Invoke(this.Grid, e);
                return e.Cancel;
			}

			return false;
		}

        /// <summary>
        /// Removes the row's template container and every non-null cell's template container from
        /// the grid's control tree.
        /// </summary>
        private void RemoveTemplates(ref GridRecord r)
        {
            if (r.HasTemplate)
            {
                this.Grid.Controls.Remove(r.TemplateContainer);
            }

            foreach (GridRecordItem item in r.Items)
            {
                if (item != null)
                {
                    if (item.HasTemplate)
                    {
                        this.Grid.Controls.Remove(item.TemplateContainer);

                    }
                }
            }
        }
		
		#endregion // RowsDeleting

		#region RowDeleted

		/// <summary>
		/// Occurs after the editing behavior deletes a structure.
		/// </summary>
		[LocalizedDescription( "LD_WDG_Deleted_E_RowsDeleted" ), Browsable( false )]
		public event RowDeletedHandler RowDeleted
		{
			add { this.Grid.RowDeleted += value; }
			remove { this.Grid.RowDeleted -= value; }
		}

		/// <summary>
		/// Returns true if there are any handlers registered for the RowDeleted event.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ), Browsable( false )]
		public bool HasRowDeletedHandled
		{
			get
			{
                // Same lookup order as HasRowUpdatingHandled, using the RowDeleted IDs.
                if (this.Grid != null)
                    return this.Grid.GridEvents[WebDataGrid.EventRowDeletedID] != null;
                else if (this.OwnerCollection != null)
                {
                    if (this.OwnerCollection.Owner.GetType() == typeof(WebHierarchicalDataGrid))
                    {
                        return ((WebHierarchicalDataGrid)this.OwnerCollection.Owner).GridView.GridEvents[WebDataGrid.EventRowDeletedID] != null;
                    }
                    else if (this.OwnerCollection.Owner.GetType() == typeof(Band))
                    {
                        return ((Band)this.OwnerCollection.Owner).BehaviorEvents[Band.EventRowDeletedID] != null;
                    }
                }
                return false;
			}
		}

		/// <summary>
		/// Invokes the <b>RowDeleted</b> event.
		/// </summary>
		/// <param name="rowID">An <see cref="IDPair"/> value that identifies the record to delete.</param>
		/// <param name="exception">An <see cref="Exception"/> object that represents an error that occurred.</param>
		/// <returns>True if the exception should be handled; otherwise false.</returns>
		public bool OnRowDeleted( IDPair rowID, Exception exception )
		{
            // Returns ExceptionHandled, or false without a handler, which makes DeleteRow throw a
            // missing-record exception.
            if (this.HasRowDeletedHandled)
			{
                RowDeletedEventArgs e = new RowDeletedEventArgs(rowID, exception);
                ((RowDeletedHandler)this.Grid.GridEvents[WebDataGrid.EventRowDeletedID]).Invoke(this.Grid, e);
                return e.ExceptionHandled;
			}
			return false;
		}

		#endregion // RowDeleted

		#region RowAdding

		/// <summary>
		/// Occurs when the editing behavior adds a structure.
		/// </summary>
		[LocalizedDescription( "LD_WDG_Added_E_RowAdding" ), Browsable( false )]
		public event RowAddingHandler RowAdding
		{
			add { this.Grid.RowAdding += value; }
			remove { this.Grid.RowAdding -= value; }
		}

		/// <summary>
		/// Returns true if there are any handlers registered for the EventRowAdding event.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ), Browsable( false )]
		public bool HasRowAddingHandled
		{
			get
			{
                // Same lookup order as HasRowUpdatingHandled, using the RowAdding IDs.
                if (this.Grid != null)
                    return this.Grid.GridEvents[WebDataGrid.EventRowAddingID] != null;
                else if (this.OwnerCollection != null)
                {
                    if (this.OwnerCollection.Owner.GetType() == typeof(WebHierarchicalDataGrid))
                    {
                        return ((WebHierarchicalDataGrid)this.OwnerCollection.Owner).GridView.GridEvents[WebDataGrid.EventRowAddingID] != null;
                    }
                    else if (this.OwnerCollection.Owner.GetType() == typeof(Band))
                    {
                        return ((Band)this.OwnerCollection.Owner).BehaviorEvents[Band.EventRowAddingID] != null;
                    }
                }
                return false;
			}
		}

		/// <summary>
		/// Invokes the <b>EventRowAdding</b> event.
		/// </summary>
		/// <param name="values">The cell values for the new row.</param>
		/// <returns><b>true</b> if the row adding should be canceled; otherwise, <b>false</b>.</returns>
		public bool OnRowAdding( Hashtable values )
		{
			return this.OnRowAdding( values, new Dictionary<string, object>() );
		}

		/// <summary>
		/// Invokes the <b>EventRowAdding</b> event.
		/// </summary>
		/// <param name="values">The cell values for the new row.</param>
        /// <param name="unboundValues">Values in the <see cref="UnboundField"/>.</param>
		/// <returns><b>true</b> if the row adding should be canceled; otherwise, <b>false</b>.</returns>
		public bool OnRowAdding( Hashtable values, Dictionary<string, object> unboundValues )
		{
			// The handler receives both dictionaries, so it can change the values before the
			// insert; its Cancel value is returned.
			if ( this.HasRowAddingHandled )
			{
				RowAddingEventArgs e = new RowAddingEventArgs( values, unboundValues );
				((RowAddingHandler)this.Grid.GridEvents[WebDataGrid.EventRowAddingID]).Invoke( this.Grid, e );
				return e.Cancel;
			}
			return false;
		}

		#endregion // RowAdding

		#region RowAdded

		/// <summary>
		/// Occurs after the editing behavior adds a structure.
		/// </summary>
		[LocalizedDescription( "LD_WDG_Added_E_RowAdded" ), Browsable( false )]
		public event RowAddedHandler RowAdded
		{
			add { this.Grid.RowAdded += value; }
			remove { this.Grid.RowAdded -= value; }
		}

		/// <summary>
		/// Returns true if there are any handlers registered for the RowAdded event.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ), Browsable( false )]
		public bool HasRowAddedHandled
		{
			get
			{
                // Same lookup order as HasRowUpdatingHandled, using the RowAdded IDs.
                if (this.Grid != null)
                    return this.Grid.GridEvents[WebDataGrid.EventRowAddedID] != null;
                else if (this.OwnerCollection != null)
                {
                    if (this.OwnerCollection.Owner.GetType() == typeof(WebHierarchicalDataGrid))
                    {
                        return ((WebHierarchicalDataGrid)this.OwnerCollection.Owner).GridView.GridEvents[WebDataGrid.EventRowAddedID] != null;
                    }
                    else if (this.OwnerCollection.Owner.GetType() == typeof(Band))
                    {
                        return ((Band)this.OwnerCollection.Owner).BehaviorEvents[Band.EventRowAddedID] != null;
                    }
                }
                return false;
			}
		}

		/// <summary>
		/// Invokes the <b>RowAdded</b> event.
		/// </summary>
		/// <param name="rowID">An <see cref="IDPair"/> value that represents the ID of the newly added row.</param>
		/// <param name="exception">An <see cref="Exception"/> object that represents the error that occurred.</param>
		/// <returns/>
		public bool OnRowAdded( IDPair rowID, Exception exception )
		{
            // Returns ExceptionHandled from the handler, or false when none is registered.
            if (this.HasRowAddedHandled)
			{
                RowAddedEventArgs e = new RowAddedEventArgs(rowID, exception);
                ((RowAddedHandler)this.Grid.GridEvents[WebDataGrid.EventRowAddedID]).Invoke(this.Grid, e);
                return e.ExceptionHandled;
			}
			return false;
		}

		#endregion // RowAdded


		#region Behaviors

        /// <summary>
        /// Returns a collection of child behaviors in the EditingBehavior.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [LocalizedDescription("LD_P_EditingCore_Behaviors")]
        [LocalizedCategory("LC_Behavior")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter("Infragistics.Web.UI.Design.ExpandableCollectionConverter,Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb")]
        [Editor(typeof(UITypeEditor), typeof(UITypeEditor))]
        [NotifyParentProperty(true)]
        public EditingBehaviorCollection Behaviors
        {
            get
            {
                // The as cast gives null if the stored collection is not an
                // EditingBehaviorCollection.
                return this.GetBehaviors() as EditingBehaviorCollection;
            }
        }

		#endregion // Behaviors

		#region EnableInheritance

		/// <summary>
		/// Keys into the state bag used by GetValue and SetValue.
		/// </summary>
		private const string EnableInheritanceID = "EC0";
        private const string ENABLE_AJAX_EDITING = "EC0";
        /// <summary>
        /// State bag key for AutoCRUD.
        /// </summary>
        private const string AUTO_CRUD = "EC1";

        /// <summary>
		/// Returns or sets a value indicating wether this behavior will be inherited down the hierarchy.
		/// </summary>
		[DefaultValue( false )]
		[LocalizedDescription( "LD_WHDG_HB_P_EnableInheritance" )]
		[NotifyParentProperty( true )]
		public bool EnableInheritance
		{
			// Defaults to false when nothing is stored.
			get { return (bool)this.GetValue( EnableInheritanceID, false ); }
			set { this.SetValue( EnableInheritanceID, value ); }
		}


		#endregion // EnableInheritance

		#endregion // IEditingBehavior members

		#region IInheritableBehavior members

		/// <summary>
		/// Copies each band editing handler that exists, of the six, into the grid's event list,
		/// mapping Band event IDs to WebDataGrid IDs. AddHandler combines with any handler already
		/// stored, so a second call attaches the band handlers again. Returns early without a band,
		/// a grid or either event list.
		/// </summary>
		void IInheritableBehavior.CopyBandEvents( Band band )
		{
			if ( band == null || this.Grid == null )
				return;

			System.ComponentModel.EventHandlerList otherContainer = band.BehaviorEvents;
            System.ComponentModel.EventHandlerList thisContainer = this.Grid.GridEvents;

			if ( otherContainer == null || thisContainer == null )
				return;

			if ( otherContainer[ Band.EventRowAddingID ] != null )
				thisContainer.AddHandler( WebDataGrid.EventRowAddingID, otherContainer[ Band.EventRowAddingID ] );

			if ( otherContainer[ Band.EventRowAddedID ] != null )
				thisContainer.AddHandler( WebDataGrid.EventRowAddedID, otherContainer[ Band.EventRowAddedID ] );

			if ( otherContainer[ Band.EventRowDeletingID ] != null )
				thisContainer.AddHandler( WebDataGrid.EventRowDeletingID, otherContainer[ Band.EventRowDeletingID ] );

			if ( otherContainer[ Band.EventRowDeletedID ] != null )
				thisContainer.AddHandler( WebDataGrid.EventRowDeletedID, otherContainer[ Band.EventRowDeletedID ] );

			if ( otherContainer[ Band.EventRowUpdatingID ] != null )
				thisContainer.AddHandler( WebDataGrid.EventRowUpdatingID, otherContainer[ Band.EventRowUpdatingID ] );

			if ( otherContainer[ Band.EventRowUpdatedID ] != null )
				thisContainer.AddHandler( WebDataGrid.EventRowUpdatedID, otherContainer[ Band.EventRowUpdatedID ] );
		}

		#endregion // IInheritableBehavior members

		#region Base class overrides

		/// <summary>
		/// Copies the values from an existing <see cref="Infragistics.Web.UI.Framework.ObjectBase"/> instance.
		/// </summary>
		/// <param name="obj">An existing <see cref="ContainerBehavior"/> instance.</param>
		/// <param name="deep">If true copies the values from all the sub object references as well.</param>
		public override void CopyTo( Framework.ObjectBase obj, bool deep )
		{
			// After the base copy, every handler this grid holds for the six editing events is
			// added to the target behavior's grid; it stops if either side lacks a grid or an
			// event list.
			base.CopyTo( obj, deep );

			EditingCore behavior = obj as EditingCore;
			if ( behavior == null || behavior.Grid == null || this.Grid == null )
				return;

            System.ComponentModel.EventHandlerList target = behavior.Grid.GridEvents;
            System.ComponentModel.EventHandlerList source = this.Grid.GridEvents;

			if ( target == null || source == null )
				return;

			if ( this.HasRowAddingHandled )
				target.AddHandler( WebDataGrid.EventRowAddingID, source[ WebDataGrid.EventRowAddingID ] );

			if ( this.HasRowAddedHandled )
				target.AddHandler( WebDataGrid.EventRowAddedID, source[ WebDataGrid.EventRowAddedID ] );

			if ( this.HasRowsDeletingHandled )
				target.AddHandler( WebDataGrid.EventRowDeletingID, source[ WebDataGrid.EventRowDeletingID ] );

			if ( this.HasRowDeletedHandled )
				target.AddHandler( WebDataGrid.EventRowDeletedID, source[ WebDataGrid.EventRowDeletedID ] );

			if ( this.HasRowUpdatingHandled )
				target.AddHandler( WebDataGrid.EventRowUpdatingID, source[ WebDataGrid.EventRowUpdatingID ] );

			if ( this.HasRowUpdatedHandled )
				target.AddHandler( WebDataGrid.EventRowUpdatedID, source[ WebDataGrid.EventRowUpdatedID ] );
		}

		#endregion // Base class overrides

		#region IEmptyRowIslands
		/// <summary>
		/// True only when this behavior is enabled and some child behavior implementing
		/// IEmptyRowIslands reports true; the first such child ends the search.
		/// </summary>
		bool IEmptyRowIslands.EnablesEmptyRowIslands { get					
			{ 
				if ( this.Enabled )
				{
					foreach( GridBehavior behavior in this.Behaviors )
					{
						IEmptyRowIslands emptyRowIslands = behavior as IEmptyRowIslands;
						if ( emptyRowIslands != null && emptyRowIslands.EnablesEmptyRowIslands )
							return true;
					}
				}

				return false;
			}
		}

		#endregion // IEmptyRowIslands
	}
	#endregion // EditingCore class

}
