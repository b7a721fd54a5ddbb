using System;
using System.Collections.Generic;
using System.Text;
using Infragistics.Web.UI.Framework;
using Infragistics.Web.UI.Framework.Persistence;
using System.ComponentModel;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing.Design;
using System.Web;
using Infragistics.Web.UI;

namespace Infragistics.Web.UI.GridControls
{
    #region UnboundCheckBoxField 
	/// <summary>
    /// Represents an unbound, three-state checkbox field whose cells hold Boolean values.
    /// </summary>
	public class UnboundCheckBoxField : UnboundField, ICheckBoxField
	{
		private const string CHECKED_CELLTOOLTIP_PROP = "UC0";
		private const string UNCHECKED_CELLTOOLTIP_PROP = "UC1";
		private const string PARTCHECKED_CELLTOOLTIP_PROP = "UC2";
		private const string TEXT_PROP = "UC3";
		private const string CHECK_BOX_MODE_PROP = "UC4";
		private const string TOTAL_ROWS_PROP = "UC5";
		private const string WAS_TRUE_PROP = "UC6";

		private GridCheckBox _checkbox;

        /// <summary>
        /// Initializes a new instance of the <see cref="UnboundCheckBoxField"/> class
        /// </summary>
        public UnboundCheckBoxField()
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="UnboundCheckBoxField"/> class
        /// </summary>
        /// <param name="trackViewState"><c>true</c> if we want to track view state changes </param>
        public UnboundCheckBoxField(bool trackViewState) : base(trackViewState)
		{
		}

        /// <summary>
        /// Gets the <see cref="GridCheckBox"/> checkbox of a cell or header.
        /// </summary>
        /// <value>The check box.</value>
        /// <remarks>
        /// <p class="body">
        /// The <strong>Checkbox</strong> determines the visual state of the cell for the <see cref="UnboundCheckBoxField"/>.
        /// </p>
        /// </remarks>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [LocalizedCategory("LC_Appearance")]
        [LocalizedDescription("LD_CBF_CheckBox")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
        public GridCheckBox CheckBox
        {
            // The checkbox is built on first access, so a field created before it joins a grid
            // gets one bound to a new RunBot rather than the grid's.
            get {
                if ( _checkbox == null )
                    InitializeCheckbox();

                return _checkbox;
            }
        }

        private void InitializeCheckbox()
        {
            // Without a grid there is no shared RunBot to pass, so a new one is made from the null
            // grid reference.
            if ( Grid == null ) {
                if ( this._checkbox == null )
                    this._checkbox = new GridCheckBox( new RunBot( Grid ) );
                return;
            }

            GridCheckBox gcb = new GridCheckBox(Grid.RunBot);

            // Rebuilding against the grid's RunBot keeps the three image URLs already set on an
            // earlier checkbox; other settings on it are not carried over.
            if ( this._checkbox != null ) {
                gcb.CheckedImageUrl     = this._checkbox.CheckedImageUrl;
                gcb.UncheckedImageUrl   = this._checkbox.UncheckedImageUrl;
                gcb.PartialImageUrl     = this._checkbox.PartialImageUrl;
            }


            this._checkbox = gcb;
        }

        

        /// <summary>
        /// Gets or sets the display mode of the checkbox placed in the header cell.
        /// </summary>
        /// <value>The header check box mode.</value>
        /// <remarks>
        /// <p class="body">
        /// Determines whether the header <see cref="CheckBox"/> associated with this field operates in a three-state mode or in a two-state mode.
        /// It defaults to <strong>BiState</strong>.
        /// </p>
        /// </remarks>
        [LocalizedDescription("LD_WDG_CBF_HeaderCheckBoxMode")]
        [LocalizedCategory("LC_Appearance")]
        [DefaultValue(CheckBoxMode.BiState)]
        public CheckBoxMode HeaderCheckBoxMode
        {
            get
            {
                return (CheckBoxMode)this.GetValue(CHECK_BOX_MODE_PROP, CheckBoxMode.BiState);
            }
            set
            {
                this.SetValue(CHECK_BOX_MODE_PROP, value);

                // Each setter mirrors its value onto the field in Grid.Fields that has the same
                // key, so the column and field copies stay in step. The field's own setter repeats
                // this check, which ends when FromKey returns an object that is not in
                // Grid.Columns.
                if ( this.Grid != null && this.Grid.Columns.Contains( this ) && this.Grid.Fields.Count > 0) {
                    UnboundCheckBoxField UField = this.Grid.Fields.FromKey( this.Key ) as UnboundCheckBoxField;
                    if (UField != null)
                        UField.HeaderCheckBoxMode = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the tool tip text of the checkbox when cell value is <strong>True</strong>.
        /// </summary>
        /// <value>Tooltip of the <see cref="CheckBox"/> when it is selected.</value>
        [LocalizedCategory("LC_Appearance")]
        [LocalizedDefaultValue("LDV_WDG_CBF_ToolTipChecked")]
        [LocalizedDescription("LD_WDG_CBF_ToolTipChecked")]
        public string ToolTipChecked
        {
            get
            {
                return GetValue(CHECKED_CELLTOOLTIP_PROP, SR.GetString("LDV_WDG_CBF_ToolTipChecked"));
            }
            set
            {
                this.SetValue( CHECKED_CELLTOOLTIP_PROP, value );

                if ( Grid != null && Grid.Columns.Contains( this ) && Grid.Fields.Count > 0 ) {
                    UnboundCheckBoxField uField = Grid.Fields.FromKey( Key ) as UnboundCheckBoxField;
                    if ( uField != null )
                        uField.ToolTipChecked = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the tool tip text of the checkbox when state is <strong>Partial</strong>.
        /// </summary>
        /// <value>Tooltip of the <see cref="CheckBox"/> in its partial state.</value>
        [LocalizedCategory("LC_Appearance")]
        [LocalizedDefaultValue("LDV_WDG_CBF_ToolTipPartial")]
        [LocalizedDescription("LD_WDG_CBF_ToolTipPartial")]
        public string ToolTipPartial
        {
            get
            {
                return GetValue(PARTCHECKED_CELLTOOLTIP_PROP, SR.GetString("LDV_WDG_CBF_ToolTipPartial"));
            }
            set
            {
                this.SetValue( PARTCHECKED_CELLTOOLTIP_PROP, value );

                if ( Grid != null && Grid.Columns.Contains( this ) && Grid.Fields.Count > 0 ) {
                    UnboundCheckBoxField uField = Grid.Fields.FromKey( Key ) as UnboundCheckBoxField;
                    if ( uField != null )
                        uField.ToolTipPartial = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the tool tip text of the checkbox when cell value is <strong>False</strong>.
        /// </summary>
        /// <value>Tooltip of the <see cref="CheckBox"/> when it is unselected.</value>
        [LocalizedCategory("LC_Appearance")]
        [LocalizedDefaultValue("LDV_WDG_CBF_ToolTipUnchecked")]
        [LocalizedDescription("LD_WDG_CBF_ToolTipUnchecked")]
        public string ToolTipUnchecked
        {
            get
            {
                return GetValue(UNCHECKED_CELLTOOLTIP_PROP, SR.GetString("LDV_WDG_CBF_ToolTipUnchecked"));
            }
            set
            {
                this.SetValue( UNCHECKED_CELLTOOLTIP_PROP, value );

                if ( Grid != null && Grid.Columns.Contains( this ) && Grid.Fields.Count > 0 ) {
                    UnboundCheckBoxField uField = Grid.Fields.FromKey( Key ) as UnboundCheckBoxField;
                    if ( uField != null )
                        uField.ToolTipUnchecked = value;
                }
            }
        }
		
		/// <summary>
		/// Gets or sets the text indicating the purpose of a checkbox cell.
        /// </summary>
		/// <value>The cell text.</value>
        [LocalizedCategory("LC_Appearance")]
        [DefaultValue("")]
        [LocalizedDescription("LD_WDG_CBF_Text")]				
        public string CellText
        {
            get
            {
                return GetValue(TEXT_PROP, string.Empty);
            }
            set
            {
                this.SetValue( TEXT_PROP, value, string.Empty );

                if ( Grid != null && Grid.Columns.Contains( this ) && Grid.Fields.Count > 0 ) {
                    UnboundCheckBoxField cbField = Grid.Fields.FromKey( Key ) as UnboundCheckBoxField;
                    if ( cbField != null )
                        cbField.CellText = value;
                }
            }
        }

        /// <summary>
        /// Gets the current value indicating whether the header check box control is checked, unchecked, or partially checked(readonly).
        /// </summary>
        /// <remarks>
        /// <p class="body">
        /// The header check box is in a partial state when some but not all rows have a value of true.
        /// </p>
        /// </remarks>
        [Browsable( false )]
        public CheckBoxState HeaderCheckBoxState {
            get {
                // Slots 3 to 6 are indexes into this field's property store alongside the named UC
                // keys; PropCount reports 7 slots for this class.
                return (CheckBoxState)GetValue(3, CheckBoxState.Unchecked);
            }
            internal set {
                SetValue(3, value);

                if ( Grid != null && Grid.Columns.Contains( this ) && Grid.Fields.Count > 0 ) {
                    UnboundCheckBoxField cbField = Grid.Fields.FromKey( Key ) as UnboundCheckBoxField;
                    if ( cbField != null )
                        cbField.HeaderCheckBoxState = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether the header <see cref="CheckBox"/> control is checked.
        /// </summary>
        /// <value><c>true</c> if the <see cref="CheckBox"/> control is checked; otherwise, <c>false</c>. </value>
        /// <remarks>
        /// <p class="body">
        /// Setting this property checks or unchecks every row of the field. Rows without a stored value
        /// take the value that was last set here.
        /// </p>
        /// </remarks>
        [PersistenceIgnore
        ]
        public bool HeaderChecked
        {
            get
            {
                return this.HeaderCheckedInternal == DefaultableBoolean.True;
            }
            set
            {
                // Checking or unchecking the header forces every row to one state: CheckedCount
                // becomes TotalRows or 0, and PartialCount becomes 0. WasSetTrue records the
                // choice so rows with no stored value take it.
                this.HeaderCheckedInternal = value ? DefaultableBoolean.True : DefaultableBoolean.False;
                this.HeaderCheckBoxState = value ? CheckBoxState.Checked : CheckBoxState.Unchecked;
                // CheckedCount's setter also recomputes the header state; the explicit assignment
                // just above is then confirmed or overwritten by it.
                this.CheckedCount = value ? this.TotalRows : 0;
                this.PartialCount = 0;
                this.WasSetTrue = value;
            }
        }

        /// <summary>
        /// NotSet means rows disagree, so row values must be read one by one; True or False means
        /// the header value decides every row.
        /// </summary>
        internal DefaultableBoolean HeaderCheckedInternal
        {
            get { return this.GetValue(4, DefaultableBoolean.NotSet); }
            set {
                this.SetValue(4, value);

                if ( Grid != null && Grid.Columns.Contains( this ) && Grid.Fields.Count > 0 ) {
                    UnboundCheckBoxField cbField = Grid.Fields.FromKey( Key ) as UnboundCheckBoxField;
                    if ( cbField != null )
                        cbField.HeaderCheckedInternal = value;
                }
            }
        }

        
        /// <summary>
        /// Setting the count recomputes the header. Example with TotalRows 10: 10 gives Checked; 0
        /// checked and 0 partial gives Unchecked; 4 checked gives Partial in TriState mode and
        /// Unchecked otherwise. A count above TotalRows leaves the header unchanged.
        /// </summary>
        internal int CheckedCount
        {
            get { return GetValue(5, 0); }
            set {
                this.SetValue(5, value);

                // TotalRows defaults to -1 until it is set, so a count of 0 does not read as "all
                // checked" before rows are counted.
                if ( this.CheckedCount == this.TotalRows ) {
                    this.HeaderCheckedInternal = DefaultableBoolean.True;
                    this.HeaderCheckBoxState = CheckBoxState.Checked;
                }
                else if ( this.CheckedCount <= this.TotalRows ) {
                    if ( this.CheckedCount + this.PartialCount == 0 ) {
                        this.HeaderCheckedInternal = DefaultableBoolean.False;
                        this.HeaderCheckBoxState = CheckBoxState.Unchecked;
                    }
                    else {
                        this.HeaderCheckedInternal = DefaultableBoolean.NotSet;
                        if ( this.HeaderCheckBoxMode == CheckBoxMode.TriState ) {
                            this.HeaderCheckBoxState = CheckBoxState.Partial;
                        }
                        else {
                            this.HeaderCheckBoxState = CheckBoxState.Unchecked;
                        }
                    }
                }

                if ( Grid != null && Grid.Columns.Contains( this ) && Grid.Fields.Count > 0 ) {
                    UnboundCheckBoxField cbField = Grid.Fields.FromKey( Key ) as UnboundCheckBoxField;
                    if ( cbField != null )
                        cbField.CheckedCount = value;
                }
            }
        }

        internal int PartialCount
        {
            get { return GetValue(6, 0); }
            set {
                this.SetValue(6, value);

                // Any null row makes the header mixed; only TriState mode shows that as Partial,
                // but HeaderCheckedInternal becomes NotSet in every mode.
                if ( this.PartialCount != 0 ) {
                    if ( this.HeaderCheckBoxMode == CheckBoxMode.TriState )
                        this.HeaderCheckBoxState = CheckBoxState.Partial;
                    this.HeaderCheckedInternal = DefaultableBoolean.NotSet;
                }
                else if ( this.PartialCount == 0 && this.CheckedCount == 0 ) {
                    this.HeaderCheckBoxState = CheckBoxState.Unchecked;
                    this.HeaderCheckedInternal = DefaultableBoolean.False;
                }

                if ( Grid != null && Grid.Columns.Contains( this ) && Grid.Fields.Count > 0 ) {
                    UnboundCheckBoxField cbField = Grid.Fields.FromKey( Key ) as UnboundCheckBoxField;
                    if ( cbField != null )
                        cbField.PartialCount = value;
                }
            }
        }

        /// <summary>
        /// -1 means the row count has not been set yet.
        /// </summary>
        internal int TotalRows
        {
            get { return GetValue(TOTAL_ROWS_PROP, -1); }
            set {
                this.SetValue(TOTAL_ROWS_PROP, value);
                
                // While the header is checked, new rows count as checked. SetValue is called
                // directly so the CheckedCount setter does not recompute the header or cascade to
                // the matching field.
                if ( this.HeaderChecked && this.HeaderCheckBoxMode != CheckBoxMode.Off ) {
                    this.SetValue(5, value);
                    this.SetValue(6, 0);
                }

                if ( Grid != null && Grid.Columns.Contains( this ) && Grid.Fields.Count > 0 ) {
                    UnboundCheckBoxField cbField = Grid.Fields.FromKey( Key ) as UnboundCheckBoxField;
                    if ( cbField != null )
                        cbField.TotalRows = value;
                }
            }
        }

        internal void DecrementTotalRows()
        {
            // Unlike the TotalRows setter, this does not adjust CheckedCount or PartialCount.
            this.SetValue(TOTAL_ROWS_PROP, TotalRows - 1);
            if ( Grid != null && Grid.Columns.Contains( this ) && Grid.Fields.Count > 0 ) {
                UnboundCheckBoxField cbField = Grid.Fields.FromKey( Key ) as UnboundCheckBoxField;
                if ( cbField != null )
                    cbField.DecrementTotalRows();
            }
        }

        internal void IncrementTotalRows()
        {
            this.SetValue(TOTAL_ROWS_PROP, TotalRows + 1);
            if ( Grid != null && Grid.Columns.Contains( this ) && Grid.Fields.Count > 0 ) {
                UnboundCheckBoxField cbField = Grid.Fields.FromKey( Key ) as UnboundCheckBoxField;
                if ( cbField != null )
                    cbField.IncrementTotalRows();
            }
        }

        /// <summary>
        /// Keeps CheckedCount and PartialCount in step with one row's change between true, false
        /// and null. Example: null to true gives PartialCount -1 and CheckedCount +1; true to null
        /// gives CheckedCount -1 and PartialCount +1. A change to the same value, or false to
        /// false, changes nothing.
        /// </summary>
        internal void AdjustCheckedCountsFromRow( bool? oldValue, bool? newValue )
        {
            if ( newValue.HasValue && newValue.Value && !( oldValue.HasValue && oldValue.Value ) ) {
                if ( !oldValue.HasValue ) 
                    PartialCount--;

                CheckedCount++;
            }
            else if ( oldValue.HasValue && oldValue.Value && !( newValue.HasValue && newValue.Value ) ) {
                CheckedCount--;

				if (!newValue.HasValue)
					PartialCount++;
            }
            else if ( oldValue.HasValue && !oldValue.Value && !newValue.HasValue ) {
                if ( !newValue.HasValue )
                    PartialCount++;
            }
            else if ( !oldValue.HasValue && newValue.HasValue && !newValue.Value ) {
                PartialCount--;
            }
        }

        internal bool WasSetTrue {
            get { return GetValue(WAS_TRUE_PROP, false); }
            set {
                this.SetValue(WAS_TRUE_PROP, value);

                if ( Grid != null && Grid.Columns.Contains( this ) && Grid.Fields.Count > 0 ) {
                    UnboundCheckBoxField cbField = Grid.Fields.FromKey( Key ) as UnboundCheckBoxField;
                    if ( cbField != null )
                        cbField.WasSetTrue = value;
                }
            }
        }

        /// <summary>
        /// Gets the string that determines how the bound value is formatted for display in a cell.
        /// </summary>
        /// <remarks>
        /// <p class="note"><strong>Note:</strong> The property is not supported on the <see cref="UnboundCheckBoxField"/>.</p>
        /// </remarks>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
		public override string DataFormatString
        {
            get { return String.Empty; }
        }

        /// <summary>
        /// Gets the name of the <see cref="Type"/> object that indicates the type to which the <see cref="UnboundCheckBoxField"/> can be bound.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [PersistenceIgnore
        ]
		public override string DataType
        {
            get { return typeof(Nullable<bool>).FullName; }
        }

        /// <summary>
        /// Gets or sets whether multiline data entry is enabled for cells in the field.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool EnableMultiline {
            get {
                return base.EnableMultiline;
            }
            set {
                base.EnableMultiline = value;
            }
        }

        /// <summary>
        /// Gets whether cell content is HTML encoded; always <c>true</c> for this field.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool HtmlEncode {
            get { return true; }
        }

        #region Unbound CheckBox Specific 

        #region Property Count

        /// <summary>
        /// The property count
        /// </summary>
        protected override int PropCount { get { return 7; } }
        #endregion

        #region CalculateState, CalculateImageUrl, CalculateToolTip

        /// <summary>
        /// A method for calculating the checkbox state from the bound value
        /// </summary>
        /// <param name="value">The value from which the checkbox state is calculated</param>
        public CheckBoxState CalculateState(object value)
        {
			// Null is the third state of a nullable Boolean cell and shows as Partial.
			if (value == null)
				return CheckBoxState.Partial;

			// A boxed bool? is stored as a plain bool, so the Nullable<bool> test never matches
			// and only bool gets past this check.
			if (value.GetType() != typeof(Nullable<bool>) && value.GetType() != typeof(bool))
                throw new ArgumentException(string.Format(SR.GetString("WDG_UnboundCheckboxBoolException"), value.GetType()));

            return (bool)value ? CheckBoxState.Checked : CheckBoxState.Unchecked;
        }

        /// <summary>
        /// Inherited from ICheckboxField
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string CalculateImageUrl(CheckBoxState state)
        {
            return CheckBox.GetRenderImageUrl(state);
        }

        /// <summary>
        /// Inherited from ICheckboxField
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string CalculateImageAlt(CheckBoxState state)
        {
			switch (state)
			{
				case CheckBoxState.Checked: return ToolTipChecked;
				case CheckBoxState.Unchecked: return ToolTipUnchecked;
				case CheckBoxState.Partial: return ToolTipPartial;
			}

			// Reached only for a state value outside the three named ones.
			return "";
        }

        #endregion

        #region CopyPropertiesTo

        /// <summary>
        /// A method for copying properties defined on a UnboundCheckboxField
        /// </summary>
        /// <param name="field">The field to copy to.</param>
        public override void CopyPropertiesTo(ControlDataField field)
        {
            base.CopyPropertiesTo(field);
            UnboundCheckBoxField cbField = field as UnboundCheckBoxField;

            if (cbField != null)
            {
                cbField.ToolTipChecked = ToolTipChecked;
                cbField.ToolTipUnchecked = ToolTipUnchecked;
                cbField.ToolTipPartial = ToolTipPartial;
                cbField.CellText = CellText;

                // Builds this field's checkbox against its grid's RunBot before it is shared; the
                // target then holds the same checkbox instance, not a copy.
                InitializeCheckbox();

                cbField._checkbox = _checkbox;

				// The counts are read before any assignment because each setter below recomputes
				// the header, and the HeaderChecked path may overwrite counts on this field when
				// the target is the matching field in Grid.Fields.
				int checkedCount = CheckedCount;
				int partialCount = PartialCount;
				bool wasTrue = WasSetTrue;

				cbField.HeaderCheckedInternal = HeaderCheckedInternal;
                cbField.CheckedCount = checkedCount;
                cbField.PartialCount = partialCount;
                cbField.HeaderCheckBoxMode = HeaderCheckBoxMode;
                cbField.HeaderCheckBoxState = HeaderCheckBoxState;
                
                // TotalRows is copied after HeaderCheckedInternal, so a checked header makes the
                // target's CheckedCount equal the copied row total.
                cbField.TotalRows = TotalRows;
                cbField.WasSetTrue = wasTrue;

            }
        }

        #endregion

        #region SaveClientProperties
        /// <summary>
        /// A method for saving client only properties
        /// </summary>
        protected override void SaveClientProperties()
        {
            base.SaveClientProperties();
            WriteClientOnlyProperty("chk", "1");
            WriteClientOnlyProperty("chkcu", CalculateImageUrl(CheckBoxState.Checked));
            WriteClientOnlyProperty("chkuu", CalculateImageUrl(CheckBoxState.Unchecked));
            WriteClientOnlyProperty("chkpu", CalculateImageUrl(CheckBoxState.Partial));
            WriteClientOnlyProperty("chkca", CalculateImageAlt(CheckBoxState.Checked));
            WriteClientOnlyProperty("chkua", CalculateImageAlt(CheckBoxState.Unchecked));
            WriteClientOnlyProperty("chkpa", CalculateImageAlt(CheckBoxState.Partial));

            // Sends the client the serialized forms of true and false that it writes back for cell
            // values.
            WriteClientOnlyProperty("chkdt", BaseGrid.JavaScriptSerializer.Serialize(true));
            WriteClientOnlyProperty("chkdf", BaseGrid.JavaScriptSerializer.Serialize(false));
            WriteClientOnlyProperty("tr", TotalRows);
            WriteClientOnlyProperty("tri", HeaderCheckBoxMode == CheckBoxMode.TriState);
        }
        #endregion

        #region Track/Save/LoadViewState

        /// <summary>
        /// A method for saving the CheckBox state.
        /// </summary>
        /// <returns></returns>
        protected override object SaveViewState()
        {
            // Slot order is fixed: 0 is the base state and 1 is the checkbox state. LoadViewState
            // reads them in that order.
            ArrayList states = new ArrayList {
                base.SaveViewState(),
                ((IStateManager)CheckBox).SaveViewState()
            };

            return states;
        }

        /// <summary>
        /// A method for loading the CheckBox state.
        /// </summary>
        /// <param name="savedState"></param>
        protected override void LoadViewState(object savedState)
        {
            ArrayList states = (ArrayList) savedState;

            base.LoadViewState(states[0]);

            // Reading CheckBox creates the checkbox when needed, so its saved state can be loaded
            // before it is ever rendered.
            if (states[1] != null)
                ((IStateManager)CheckBox).LoadViewState(states[1]);
        }

        /// <summary>
        /// A method for making the CheckBox state tracked.
        /// </summary>
        protected override void TrackViewState()
        {
            base.TrackViewState();

            // Only an existing checkbox is tracked; one created later by the CheckBox getter is
            // not tracked here.
            if (_checkbox != null)
                ((IStateManager)_checkbox).TrackViewState();
        }

        #endregion

        #endregion
	}
    #endregion

    #region UnboundGridRecordItem
    /// <summary>
    /// Provides the cell level attributes for <see cref="UnboundField"/> column.
    /// </summary>
	public class UnboundGridRecordItem : GridRecordItem
	{

        private const string VALUE_PROP = "ur0";

		object _localValue;
		bool _searched;

		#region Constructors


        /// <summary>
        /// Initializes a new instance of <see cref="UnboundGridRecordItem"/> class.
        /// </summary>
        /// <param name="ownerCollection">GridRecordItemCollection</param>
        public UnboundGridRecordItem( GridRecordItemCollection ownerCollection ) : base( ownerCollection )
        {
        }
        #endregion 

        #region Public Properties

        /// <summary>
        /// Gets the <see cref="UnboundField"/> object that defines the cell's content, format, and behavior.
        /// </summary>
        public UnboundField Column
        {
            get {
                return Grid.Fields[Index] as UnboundField;
            }
        }

        #endregion

        #region Value
		/// <summary>
		/// Gets or sets the value stored in the cell.
		/// </summary>
		/// <value></value>
        public override object Value
        {
            get {
                // _searched stops the lookup from running again once it has found no stored value,
                // so the cached null is returned from then on.
                if ( _localValue == null && !_searched )
                {
                    string idPair = Row.IDPairString;
                    string columnKey = Column.Key;

                    // Unbound values are kept per row under the row's ID pair string, then per
                    // column key.
                    Dictionary<string, object> dict = Grid.GetDataView() != null ? (Dictionary<string, object>)Grid.GetDataView().UnboundValues[idPair] : null;

                    if ( dict != null && dict.ContainsKey( columnKey ) ) {
                        _localValue = dict[columnKey];
                    }
                    else {
                        // The design and data view state branches return without setting
                        // _searched, so the lookup runs again on the next read.
                        if ( Grid != null && Grid.RunBot != null && Grid.RunBot.DesignMode )
                            return SR.GetString("WDG_LS_Unbound"); // Unbound

                        if ( Grid != null && Grid.EnableDataViewState )
                            return base.Value;
                    }
					
                    _searched = true;
                }

				return _localValue;
				
			}
            set
            {
                // The value is converted to the column's type first, so a bad value throws before
                // anything is stored.
                object realValue = null;

                try { realValue = Infragistics.Web.UI.Framework.Data.DataBot.ChangeType( value, Column.Type ); }
                catch( InvalidCastException ) {
                    throw new ArgumentException(
                        string.Format( SR.GetString( "WDG_UnboundValueTypeMismatch", Column.Type.FullName, value, value.GetType().FullName ) ) );
                }
                _localValue = realValue;

                string idPair = Row.IDPairString;
                string columnKey = Column.Key;

                Hashtable unboundValues = Grid.GetDataView() != null ? Grid.GetDataView().UnboundValues : null;

                // With no data view, the value is written to the data source record only when data
                // view state is on; otherwise it stays only in _localValue on this item.
                if ( unboundValues != null ) {
                    if ( !unboundValues.ContainsKey( idPair ) ) {
                        unboundValues.Add( Row.IDPairString, new Dictionary<string, object>() );
                    }

                    if ( ((Dictionary<string, object>)unboundValues[idPair]).ContainsKey( columnKey ) ) {
                        ((Dictionary<string, object>)unboundValues[idPair])[columnKey] = realValue;
                    }
                    else {
                        ((Dictionary<string, object>)unboundValues[idPair]).Add( columnKey, realValue );
                    }
                }
                else if ( Grid.EnableDataViewState ) {
                    Record.DataSourceRecord.SetValue( columnKey, realValue );
                }
            }
        }
        #endregion
	}
    #endregion

    #region UnboundCheckBoxGridRecordItem
    /// <summary>
    /// 
    /// </summary>
	public class UnboundCheckBoxGridRecordItem : UnboundGridRecordItem
	{
        private const string VALUE_PROP = "ur0";


        /// <summary>
        /// Initializes a new instance of <see cref="UnboundCheckBoxGridRecordItem"/> class.
        /// </summary>
        /// <param name="ownerCollection">GridRecordItemCollection</param>
        public UnboundCheckBoxGridRecordItem( GridRecordItemCollection ownerCollection ) : base( ownerCollection )
        {
        }


        /// <summary>
        /// 
        /// </summary>
        public UnboundCheckBoxField Column {
            get { return Grid.Fields[Index] as UnboundCheckBoxField; }
        }

        #region Value 
        /// <summary>
        /// 
        /// </summary>
        public override object Value
        {
            get {
                object val = null;

                // A row with index -1 has no cell value.
                if (Row.Index == -1) return null;

                string idPair = Row.IDPairString;
                string columnKey = Column.Key;
                bool headerChecked = Column.HeaderChecked;

                DefaultableBoolean hchecked = Column.HeaderCheckedInternal;

                // An explicit header check or uncheck overrides every stored row value unless the
                // header checkbox is off.
                if ( hchecked != DefaultableBoolean.NotSet && Column.HeaderCheckBoxMode != CheckBoxMode.Off ) {
                    val = headerChecked;
                }
                else {
                    Dictionary<string, object> dict = Grid.GetDataView() != null ? (Dictionary<string, object>)Grid.GetDataView().UnboundValues[idPair] : null;

                    if ( dict != null && dict.ContainsKey( columnKey ) ) {
                        val = dict[columnKey];
                    }
                    else if ( Grid != null && Grid.EnableDataViewState ) {
                        val = base.Value;
                    }
                    else if ( dict == null || !dict.ContainsKey( columnKey ) )
                    {
                        // Rows never given a value take the last header choice; with the header
                        // off they default to false.
                        switch ( Column.HeaderCheckBoxMode ) {
                            case CheckBoxMode.Off:
                                val = false;
                                break;
                            case CheckBoxMode.BiState:
                            case CheckBoxMode.TriState:
                                val = Column.WasSetTrue;
                                break;
                        }
                    }
                    
                }

                return val;
            }
            set 
            {
                // The old value is read before the base setter stores the new one, so the column
                // counts change by the difference. Both casts throw unless the value is a bool or
                // null.
                Nullable<bool> oldValue = (Nullable<bool>)this.Value;
                Nullable<bool> newValue = (Nullable<bool>)value;

                Column.AdjustCheckedCountsFromRow( oldValue, newValue );

                base.Value = value;
            }
        }
        #endregion

    }
    #endregion

    #region HandleCommandEventArgs
    /// <summary>
    /// A class extending <see cref="System.Web.UI.WebControls.CommandEventArgs"/>, 
    /// including a flag that signals that no further processing of the command should occur.
    /// </summary>
    public class HandleCommandEventArgs : CommandEventArgs
    {
        private bool _handled;

        /// <summary>
        /// Constructs a <see cref="HandleCommandEventArgs"/> object with the passed CommandEventArgs
        /// </summary>
        /// <param name="e"></param>
        public HandleCommandEventArgs(CommandEventArgs e)
            : base(e)
        {
        }

        /// <summary>
        /// Handles the command. Standard grid logic will not continue being processed if this value is true.
        /// </summary>
        public bool Handled
        {
            get { return _handled; }
            set { _handled = value; }
        }

    }
    #endregion

    #region RowEventArgs
    /// <summary>
    /// 
    /// </summary>
    public class RowEventArgs : EventArgs
    {
        private GridRecord _row = null;


        /// <summary>
        /// Initializes a new instance of the <see cref="RowEventArgs"/> class
        /// </summary>
        /// <param name="row">The <see cref="GridRecord"/> object</param>
        public RowEventArgs(GridRecord row)
        {
            _row = row;
        }

        /// <summary>
        /// 
        /// </summary>
        public GridRecord Row
        {
            get { return _row; }
            set { _row = value; }
        }
    }
    #endregion
    
    #region DataBindingEventArgs
    /// <summary>
    /// 
    /// </summary>
    public class DataBindingEventArgs : EventArgs
    {
        private bool _cancel = false;
        private object _dataSource = null;

        private DataSourceSelectArguments _select;
        private String _filterExpression;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataBindingEventArgs"/> class
        /// </summary>
        public DataBindingEventArgs() : base() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataBindingEventArgs"/> class
        /// </summary>
        public DataBindingEventArgs(DataSourceSelectArguments selectArgs, String filterExpression)
            : base()
        {
            _select = selectArgs;
            _filterExpression = filterExpression;
        }

        /// <summary>
        /// Gets or sets the value indicating whether the process is cancelled.
        /// </summary>
        public bool Cancel
        {
            get { return _cancel; }
            set { _cancel = value; }
        }

        /// <summary>
        /// Gets or sets the data source.
        /// </summary>
        public object DataSource
        {
            get { return _dataSource; }
            set { _dataSource = value; }
        }

        /// <summary>
        /// Gets the SelectArguments to be accessed.
        /// </summary>
        public DataSourceSelectArguments SelectArguments
        {
            get { return _select; }
        }

        /// <summary>
        /// Gets the FilterExpression to be accessed.
        /// </summary>
        public string FilterExpression
        {
            get { return _filterExpression; }
        }
    }
    #endregion
    
    #region HeaderCheckBoxEventArgs
    /// <summary>
    /// 
    /// </summary>
    public class HeaderCheckBoxEventArgs : EventArgs
    {
        private UnboundCheckBoxField _field;
        private CheckBoxState _previousState;

        /// <summary>
        /// Initializes a new instance of the <see cref="HeaderCheckBoxEventArgs"/> class
        /// </summary>
        /// <param name="field">The field for which this class is created.</param>
        /// <param name="previousState">The previous state of the checkbox</param>
        public HeaderCheckBoxEventArgs(UnboundCheckBoxField field, CheckBoxState previousState)
        {
            _field = field;
            _previousState = previousState;
        }

        /// <summary>
        /// 
        /// </summary>
        public UnboundCheckBoxField Field
        {
            get { return _field; }
        }

        /// <summary>
        /// 
        /// </summary>
        public CheckBoxState PreviousState
        {
            get { return _previousState; }
        }

    }
    #endregion

    #region DefaultEditorsEventArgs
    /// <summary>
    /// 
    /// </summary>
    public class DefaultEditorsEventArgs : EventArgs
    {
        private Infragistics.Web.UI.EditorControls.WebNumericEditor _numericEditor;
        private Infragistics.Web.UI.EditorControls.WebDateTimeEditor _dateEditor;

        internal DefaultEditorsEventArgs(Infragistics.Web.UI.EditorControls.WebNumericEditor numericEditor, Infragistics.Web.UI.EditorControls.WebDateTimeEditor dateEditor)
        {
            _numericEditor = numericEditor;
            _dateEditor = dateEditor;
        }

        /// <summary>
        /// Gets the <see cref="Infragistics.Web.UI.EditorControls.WebNumericEditor"/> control for the grid.
        /// </summary>
        public Infragistics.Web.UI.EditorControls.WebNumericEditor NumericEditor
        {
            get { return _numericEditor; }
        }

        /// <summary>
        /// Gets the <see cref="Infragistics.Web.UI.EditorControls.WebDateTimeEditor"/> control for the grid.
        /// </summary>
        public Infragistics.Web.UI.EditorControls.WebDateTimeEditor DateTimeEditor
        {
            get { return _dateEditor; }
        }
    }
    #endregion
}
