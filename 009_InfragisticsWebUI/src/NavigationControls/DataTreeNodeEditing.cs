using System.Web.UI;
using System.ComponentModel;
using Infragistics.Web.UI;
using Infragistics.Web.UI.Framework;

namespace Infragistics.Web.UI.NavigationControls
{
    /// <summary>
    /// Defines the dynamic editing properties for a node.
    /// </summary>
	public class DataTreeNodeEditing : ObjectBase
    {
        /// <summary>
        /// The tree these settings belong to. It is null when the parameterless constructor is
        /// used.
        /// </summary>
        WebDataTree _dataTree;

        /// <summary>
        /// Slot numbers 0 to 3; they must stay below PropCount (4) and keep their values, because
        /// stored state is keyed by them.
        /// </summary>
        private static class PropertyIDs
        {
            internal const int Enabled = 0;
            internal const int EnableOnF2 = 1;
            internal const int EnableOnDoubleClick = 2;
            internal const int InternalEditorCssClass = 3;
        }

        /// <summary>
        /// Initializes a new instance of the DataTreeEditing.
        /// </summary>
        public DataTreeNodeEditing()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the DataTreeEditing for the given tree.
        /// </summary>
        /// <param name="tree">The DataTree control the settings belong to.</param>
        public DataTreeNodeEditing(WebDataTree tree)
            : base()
        {
            this._dataTree = tree;
        }

        #region Properties

        #region Public Properties
        
        /// <summary>
        /// Gets or sets whether the node is editable.
        /// </summary>
        [NotifyParentProperty(true)]
        [DefaultValue(false)]
        [LocalizedDescription("LD_DT_NE_Enabled")]
        public bool Enabled
        {
            get
            {
                return this.GetValue(PropertyIDs.Enabled, false);
            }
            set
            {
                this.SetValue(PropertyIDs.Enabled, value);
            }
        }

        /// <summary>
        /// Gets or sets whether the editing is initiated on F2
        /// </summary>
        [DefaultValue(false)]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_DT_NE_EnableOnF2")]
        public bool EnableOnF2
        {
            get
            {
                return this.GetValue(PropertyIDs.EnableOnF2, false);
            }
            set
            {
                this.SetValue(PropertyIDs.EnableOnF2, value);
            }
        }


        /// <summary>
        /// Gets or sets whether the editing is initiated on double click
        /// </summary>
        [DefaultValue(false)]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_DT_NE_EnableOnDoubleClick")]
        public bool EnableOnDoubleClick
        {
            get
            {
                return this.GetValue(PropertyIDs.EnableOnDoubleClick, false);
            }
            set
            {
                this.SetValue(PropertyIDs.EnableOnDoubleClick, value);
            }
        }

        /// <summary>
        /// Gets or sets the CSS class applied to the editor when the node is in edit mode.
        /// </summary>
        [NotifyParentProperty(true)]
        [DefaultValue("")]
        [LocalizedDescription("LD_DT_NE_InternalEditorCssClass")]
        public string InternalEditorCssClass
        {
            get
            {
                return this.GetValue(PropertyIDs.InternalEditorCssClass, string.Empty);
            }
            set
            {
                this.SetValue(PropertyIDs.InternalEditorCssClass, value);
            }
        }
        #endregion
        #endregion

		#region Methods 

		#region Protected Methodsd

		/// <summary>
        /// The number of properties on the object. 
        /// </summary>
        protected override int PropCount
        {
            // Must be one more than the highest slot number in PropertyIDs.
            get { return 4; }
        }
		#endregion

		#endregion
	}
}
