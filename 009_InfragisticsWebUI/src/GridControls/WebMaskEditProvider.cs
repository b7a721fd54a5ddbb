using System;
using System.ComponentModel;
using Infragistics.Web.UI.Framework;

using _SRGC = Infragistics.Web.UI.Framework.SR;

namespace Infragistics.Web.UI.GridControls
{
    /// <summary>
    /// WebMaskEdit editor provider class.
    /// </summary>
    [Obsolete("This class is obsolete. Use the MaskEditorProvider instead.", false)]
    public class WebMaskEditProvider : WebDataInputProviderBase
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="WebMaskEditProvider"/> class.
        /// </summary>
        public WebMaskEditProvider()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebMaskEditProvider"/> class.
        /// </summary>        
        public WebMaskEditProvider(string id)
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
            string typeName = t.FullName;
            // Only an exact System.String is accepted, unlike the date providers, which match by
            // substring.
            if (typeName == "System.String")
            {
                return true;
            }

            return false;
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
            get { return "WebMaskEdit"; }
        }

        #endregion //Base Overrides

        #region Mask Edit Only Props

        /// <summary>
        /// Gets or sets the input mask to apply to the text of a grid editor.
        /// </summary>
        [NotifyParentProperty(true)]
        [DefaultValue("CCCCCCCCCCCC")]
        [LocalizedDescription("LD_WDG_WMEP_P_InputMask")]
        public string InputMask
        {
            get
            {
                object value = this.GetEditorProp("InputMask");
                if (!(value is string))
                {
                    // A missing or non-string mask falls back to DefInputMask, which must stay
                    // equal to the DefaultValue attribute text above.
                    return DefInputMask;
                }

                return (string)value;
            }

            set
            {
                this.SetEditorProp(value, "InputMask");
            }
        }

        // DefaultValue added here to prevent clipping properties to this editor provider if it is not the last one in the Inline program execution sequence.
        /// <summary>
        /// Gets or sets the mask character that indicates an unfilled location in the control.
        /// </summary>
         [DefaultValue('_')]
        [LocalizedDescription("LD_WDG_WMEP_P_PromptChar")]
        [NotifyParentProperty(true)]
        public char PromptChar
        {
            get
            {
                object value = this.GetEditorProp("PromptChar");
                if (!(value is char))
                {
                    return '_';
                }

                return (char)value;
            }

            set
            {
                this.SetEditorProp(value, "PromptChar");
            }
        }

        // DefaultValue added here to prevent clipping properties to this editor provider if it is not the last one in the Inline program execution sequence.
        /// <summary>
        /// Gets or sets the character that represents an input mask position that has no assigned value.
        /// </summary>
         [DefaultValue(' ')]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WDG_WMEP_P_EmptyPositionChar")]
        public char EmptyPositionChar
        {
            get
            {
                object value = this.GetEditorProp("EmptyPositionChar");
                if (!(value is char))
                {
                    return ' ';
                }

                return (char)value;
            }

            set
            {
                this.SetEditorProp(value, "EmptyPositionChar");
            }
        }

        /// <summary>
        /// Gets or sets the format that displays in the text area of the control when the control receives input focus.
        /// </summary>
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WDG_WMEP_P_DataMode")]
        [DefaultValue(MaskDataMode.RawTextWithRequiredPrompts)]
        public MaskDataMode DataMode
        {
            get
            {
                object value = this.GetEditorProp("DataMode");
                if (value != null)
                {
                    return (MaskDataMode)((int)value);
                }

                return MaskDataMode.RawTextWithRequiredPrompts;
            }

            set
            {
                object currValue = this.GetEditorProp("DataMode");
                // This is ignored when the editor has no current DataMode, because the target enum
                // type comes from that value.
                if (currValue == null) return;

                // The conversion is by member name, so every MaskDataMode member must also exist
                // in the editor's enum or Enum.Parse throws.
                object realEnumValue = Enum.Parse(currValue.GetType(), value.ToString());
                this.SetEditorProp(realEnumValue, "DataMode");
            }
        }
        #endregion //Mask Edit Only Props

        #region Constants
        
        /// <summary>
        /// This must equal the DefaultValue attribute on InputMask, or the designer will serialize
        /// the default mask as if it were a change.
        /// </summary>
        private const string DefInputMask = "CCCCCCCCCCCC";
        #endregion //Constants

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
