using System;
using System.Collections.Generic;
using _SRGC = Infragistics.Web.UI.GridControls.SR;
using Infragistics.Web.UI.Framework;
using System.Drawing.Design;
using System.ComponentModel;
using System.Web.UI;

namespace Infragistics.Web.UI.GridControls
{
    /// <summary>
    /// Provides ability to edit cells in columns
    /// </summary>
    /// <remarks>
    /// Use the <see cref="P:Infragistics.Web.UI.GridControls.CellEditing.ColumnSettings">ColumnSettings</see> property
    /// to configure the sets of column editors which are used for editing.
    /// </remarks>
    [ParentObjectType(typeof(Infragistics.Web.UI.GridControls.EditingCore))]
    [Infragistics.Web.UI.Framework.LocalizedDisplayName("BHVR_CellEditing")]
	[LocalizedDescription("BHVRD_CellEditing")]
    public class CellEditing : EditableBehaviorBase 
    {
        #region Constants

        /// <summary>
        /// This is the name returned by Name and used to identify the behavior.
        /// </summary>
        internal const string BehaviorName = "CellEditing";

        #endregion Constants

        #region Overrides

        #region Public

        #region Methods
        
        #endregion Methods
        #region Properties
        
        #endregion Properties
        #endregion Public
        
        #region Protected
        #region Methods

        /// <summary>
        /// Called when object is loaded to perform logic.
        /// </summary>
        protected override void OnLoad()
        {
            base.OnLoad();
        }

        /// <summary>
        /// Called when object is unloaded to perform logic.
        /// </summary>
        protected override void OnUnload()
        {
            base.OnUnload();
        }
        #endregion Methods

        #region ColumnEditor

        #endregion ColumnEditor
        #region Properties
        
        #endregion Properties

        #endregion Protected
        #region Internal

        #region Methods

        #endregion Methods

        #region Properties

        #endregion Properties

        #endregion Internal

        #endregion Overrides

        #region Overrides

        #region Public

        #region Methods

        
        #endregion Methods

        #region Properties

        #region Object Properties
        /// <summary>
        /// Returns the name of the behavior
        /// </summary>
        public override string Name
        {
            get
            {
                return CellEditing.BehaviorName;
            }
        }
        #endregion Object Properties

        #endregion Properties

        #endregion Public

        #region Protected (Virtual Only)
        #region Methods

        #region Stateful Methods
        

        #endregion Stateful Methods

        #endregion Methods

        #region Properties

        #region Protected
        /// <summary>
        /// Gets the number of properties of the behavior.
        /// </summary>
        protected override int PropCount
        {
            get
            {
                // PropCount is 1, which sizes this behavior's property state storage; adding
                // stored properties means raising it.
                return 1;
            }
        }

        #endregion Protected

        #endregion Properties

        #endregion Protected (Virtual Only)
        #region Internal
        #region Methods

        #endregion Methods
        #endregion Internal

        #region Abstraction Implementation

        #region Methods
        /// <summary>
        /// Creates the collection of column settings for the behavior
        /// </summary>
        /// <returns>The created column settings collection.</returns>
        public override ColumnSettingCollection CreateColumnSettings()
        {
            // The settings collection is bound to the owning grid when it is created.
            EditingColumnSettings settings = new EditingColumnSettings( this.Grid );

            // A collection created after view-state tracking has begun must start tracking too, or
            // changes made to it afterwards are not saved in view state.
            if ( this.IsTrackingViewState )
            {
                ( (IStateManager)settings ).TrackViewState();
            }

            return settings;
        } 
        #endregion Methods

        #region Properties
        
        #endregion Properties

        #endregion Abstraction Implementation

        #endregion Overrides
        
        #region Properties
        #region Public
        #region Grid
        /// <summary>
        /// For support of persistence in Web Form Designer.
        /// </summary>
        protected bool ShouldSerializeColumnSettings()
        {
            // The column settings are always serialized, even when the collection is empty.
            return true;
        }

        /// <summary>
        /// Gets the collection of column settings.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        [Editor("Infragistics.Web.UI.Design.ColumnSettingCollectionTypeEditor," + Infragistics.Web.UI.Misc.ControlUtilities.InfragisticsDesignAssemblyName + ", Version=" + Infragistics.Web.UI.Misc.ControlUtilities.AssemblyVersion + ", Culture=neutral, PublicKeyToken=" + Infragistics.Web.UI.Misc.ControlUtilities.AssemblyPublicKey, typeof(UITypeEditor))]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [LocalizedDescription("LD_P_ColumnEditors")]
        [NotifyParentProperty(true)]
        public EditingColumnSettings ColumnSettings
        {
            get
            {
                // The base column settings are downcast; the result is null if they are not
                // EditingColumnSettings, which CreateColumnSettings always produces.
                return ((IColumnSettings)this).ColumnSettings as EditingColumnSettings;
            }
        }

        #endregion Grid
        #endregion Public
        
        #region Non-Public

        #region Methods
                
        /// <summary>
        /// Loads client-only collections of data from the state.
        /// </summary>
        /// <param name="data">An array of data</param>
        protected override void LoadClientCollections(object[] data)
        {
            // data[0] must hold a dictionary keyed by column setting key; if it does not, dict is
            // null and the loop throws.
            Dictionary<string, object> dict = data[0] as Dictionary<string, object>;

            EditingColumnSetting cs;
            foreach ( KeyValuePair<string, object> pair in dict )
            {
                cs = this.ColumnSettings[ pair.Key ];
                // Client state for a column key that has no matching setting is skipped rather
                // than failing the load.
                if ( cs == null ) continue;
                ( (IClientState)cs ).LoadClientProperties( pair.Value as object[] );
            }
        }

        #endregion Methods

        #region Internal
        #region Methods

        #region Stateful Methods

        #endregion Stateful Methods

        #endregion Methods
        #endregion Internal

        #endregion Non-Public
        #region Abstraction Implementation
        #region AppearanceBehaviorBase
        #region Methods
        /// <summary>
        /// Registers script files required in the client framework.
        /// </summary>
        /// <param name="scriptReferences">References to the client framework scripts are added to the collection.</param>
        protected override void RegisterScripts(List<ScriptReference> scriptReferences)
        {
            base.RegisterScripts(scriptReferences);
            // The cell-editing script is added after the base scripts, so the scripts it builds on
            // come earlier in the list.
            scriptReferences.Add(this.ControlRunBot.ResolveScriptReference("Infragistics.Web.UI.GridControls.WebDataGrid.js", "Infragistics.Web.UI.GridControls.WebDataGrid.js_obf", "igWebDataGridCellEditing.js"));
        }


        #endregion Methods
        #region Properties
        
        /// <summary>
        /// Gets the collection of client events.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
        [LocalizedCategory("LC_Behavior")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [LocalizedDescription("LD_P_ClientEvents")]
        [NotifyParentProperty(true)]
        [TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        public CellEditingClientEvents CellEditingClientEvents
        {
            get
            {
                // This is null if ClientEvents is not a CellEditingClientEvents, which
                // CreateClientEvents always supplies.
                return this.ClientEvents as CellEditingClientEvents;
            }
        }
        #endregion Properties
        #endregion AppearanceBehaviorBase

        #region ObjectInterface
        #region Methods

        #region Stateful Methods

        /// <summary>
        /// Creates the collection of client events for the behavior
        /// </summary>
		/// <returns>The created client events collection.</returns>
        protected override ClientEventsBase CreateClientEvents() { return new CellEditingClientEvents(this.Grid, true); }

        #endregion Stateful Methods
        #endregion Methods
        #endregion ObjectInterface
        #endregion Abstraction Implementation
        #endregion Properties
    }

	/// <summary>
	/// Client events of the cell editing behavior.
	/// </summary>
	public class CellEditingClientEvents : EditableClientEvents
	{
        #region Constructor
        /// <summary>
        /// Creates a new instance of <see cref="CellEditingClientEvents"/>
        /// </summary>
        public CellEditingClientEvents(WebDataGrid owner, bool trackViewState) : base(owner, trackViewState) { }
        #endregion Constructor
    }

}
