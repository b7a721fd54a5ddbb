using System;
using System.ComponentModel;
using Infragistics.Web.UI.Framework;

using _SRGC = Infragistics.Web.UI.Framework.SR;

namespace Infragistics.Web.UI.GridControls
{
    /// <summary>
    /// WebTextEdit editor provider class.
    /// </summary>
    [Obsolete("This class is obsolete. Use the TextEditorProvider instead.", false)]
    public class WebTextEditProvider : WebDataInputProviderBase
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="WebTextEditProvider"/> class.
        /// </summary>
        public WebTextEditProvider()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebTextEditProvider"/> class.
        /// </summary>        
        public WebTextEditProvider(string id)
            : this()
        {
            // A null or empty id leaves the ID assigned by the base constructor unchanged.
            if (id != null && id.Length > 0)
            {
                this.ID = id;
            }
        }
        #endregion //Constructor
             
        #region Public

        #region Public Overrides
        #endregion //Public Overrides
        #region Non-Public Overrides
        #endregion //Non_Public Overrides

        #region Properties

        #region Non- Browsable

        /// <summary>
        /// Directs the EditorProvider if a particular type can be edited with myself or not.
        /// </summary>
        /// <param name="t">the type in question.</param>
        /// <remarks>GC uses this to direct which EditorProvider knows how to edit certain data types.</remarks>
        /// <returns>true, if the type can be edited with this provider; false - otherwise.</returns>
        protected override bool CanEditType(Type t)
        {
            // Every column type is accepted, so this provider can edit any column it is assigned
            // to.
            return true;
        }

        #endregion //Non- Browsable
        
        #region Base Overrides

        /// <summary>
        /// Gets the name (prog id) of the editor class.
        /// </summary>                 
        /// <remarks>
        /// Class returns the editor program id this instance is associated with.     
        /// </remarks>
        public override string Name
        {
            get { return "WebTextEdit"; }
        }

        #endregion //Base Overrides

        #region Text Edit Specific

        /// <summary>
        /// Gets or sets the maximum number of characters a user can enter in the editor. 
        /// </summary>
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WDG_WTEP_P_MaxLength")]
        [DefaultValue(0)]
        public int MaxLength
        {
            get
            {
                object value = this.GetEditorProp("MaxLength");
                // A missing value reads as 0, the designer default.
                if (!(value is int))
                {
                    return 0;
                }

                return (int)value;
            }

            set
            {
                this.SetEditorProp(value, "MaxLength");
            }
        }      

        #endregion //Text Edit Specific

        #endregion //Properties
             
        #endregion //Public

        #region Non-Public

        #region Non- Overrides

        #endregion //Non- Overrides

        #region Non-Browsable        

        #endregion //Non-Browsable        

        #region Non-Browsable Windows Forms Properties

        #endregion //Non-Browsable Windows Forms Properties

        #endregion //Non-Public
    }

}
