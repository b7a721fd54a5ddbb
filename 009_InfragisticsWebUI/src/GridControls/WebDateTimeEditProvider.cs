using System;
using System.ComponentModel;
using Infragistics.Web.UI.Framework;
using System.Web.UI.WebControls;

using _SRGC = Infragistics.Web.UI.Framework.SR;
using System.Drawing.Design;

namespace Infragistics.Web.UI.GridControls
{
    /// <summary>
    /// WebDateTimeEdit editor provider class.
    /// </summary>
     [Obsolete("This class is obsolete. Use the DateTimeEditorProvider instead.", false)]
    public class WebDateTimeEditProvider : WebDataInputProviderBase
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="WebDateTimeEditProvider"/> class.
        /// </summary>
        public WebDateTimeEditProvider()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebDateTimeEditProvider"/> class.
        /// </summary>
        public WebDateTimeEditProvider(string id)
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
            // Contains on FullName also accepts nullable DateTime, whose full name embeds
            // System.DateTime.
            if (t.FullName.Contains("System.DateTime"))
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
            get { return "WebDateTimeEdit"; }
        }

        #endregion //Base Overrides

        #region Data Input Specific

        /// <summary>
        /// Gets or sets the maximum value the editor accepts.
        /// </summary>
        [NotifyParentProperty(true)]
        [DefaultValue(typeof(DateTime), "")]
        [LocalizedDescription("LD_WDG_WDTEP_P_MaxValue")]
        public DateTime MaxValue
        {
            get
            {
                object value = this.GetEditorProp("MaxValue");
                if (!(value is DateTime))
                {
                    return DateTime.MinValue;
                }

                return (DateTime)value;
            }

            set
            {
                this.SetEditorProp(value, "MaxValue");
            }
        }

        /// <summary>
        /// Gets or sets the minimum value the editor accepts.
        /// </summary>
        [NotifyParentProperty(true)]
        [DefaultValue(typeof(DateTime), "")]
        [LocalizedDescription("LD_WDG_WDTEP_P_MinValue")]
        public DateTime MinValue
        {
            get
            {
                object value = this.GetEditorProp("MinValue");
                if (!(value is DateTime))
                {
                    return DateTime.MinValue;
                }

                return (DateTime)value;
            }

            set
            {
                this.SetEditorProp(value, "MinValue");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the data mode of the editor.
        /// </summary>
        /// <value>The data mode.</value>
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_WDG_WDTEP_P_DataMode")]
        [DefaultValue(DateDataMode.Date)]
        public DateDataMode DataMode
        {
            get
            {
                // The stored value is an enum of the editor's own type, so it is unboxed as int
                // and cast; this assumes the numeric values of both enums line up.
                object value = this.GetEditorProp("DataMode");
                if (value != null)
                {
                    return (DateDataMode)((int)value);
                }

                return DateDataMode.Date;
            }

            set
            {
                object currValue = this.GetEditorProp("DataMode");
                // If the editor has no current DataMode value, the set is silently dropped,
                // because the editor's enum type can only be learned from that value.
                if (currValue == null) return;

                // The provider enum is converted by name into the editor's own enum type, so every
                // member name here must exist in that type or Enum.Parse throws.
                object realEnumValue = Enum.Parse(currValue.GetType(), value.ToString());
                this.SetEditorProp(realEnumValue, "DataMode");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the edit mode format.
        /// </summary>
        /// <value>The edit mode format.</value>
        [NotifyParentProperty(true)]
        [DefaultValue("d")]
        [LocalizedDescription("LD_WDG_WDTEP_P_EditModeFormat")]
        public string EditModeFormat
        {
            get
            {
                object value = this.GetEditorProp("EditModeFormat");

                if (!(value is string))
                {
                    return "d";
                }

                return (string)value;
            }

            set
            {
                this.SetEditorProp(value, "EditModeFormat");
            }
        }

        // DefaultValue added here to prevent clipping properties to this editor provider if it is not the last one in the Inline program execution sequence.
        /// <summary>
        /// Gets or sets the mask character that indicates an unfilled location in the control.
        /// </summary>
        [NotifyParentProperty(true)]
        [DefaultValue('_')]
        [LocalizedDescription("LD_WDG_WDTEP_P_PromptChar")]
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

        /// <summary>
        /// Gets or sets the year (yy) value which determines the century for two-digit years.
        /// </summary>
        [NotifyParentProperty(true)]
        [DefaultValue(29)]
        [LocalizedDescription("LD_WDG_WDTEP_P_YearToFillCentury")]
        public int YearToFillCentury
        {
            get
            {
                object value = this.GetEditorProp("YearToFillCentury");
                // The value must be a boxed int; a missing or other-typed value reads as 29, the
                // designer default.
                if (!(value is int))
                {
                    return 29;
                }

                return (int)value;
            }

            set
            {
                this.SetEditorProp(value, "YearToFillCentury");
            }
        }

        /// <summary>
        /// Controls the culture used when date time and spin buttons are rendered.
        /// </summary>
        [NotifyParentProperty(true)]
        [Editor(typeof(UITypeEditor), typeof(System.ComponentModel.CultureInfoConverter))]
        [LocalizedDescription("LD_WDG_WDTEP_P_Culture")]
        public System.Globalization.CultureInfo Culture
        {
            get
            {
                object culture = this.GetEditorProp("Culture");

                if (!(culture is System.Globalization.CultureInfo))
                {
                    return null;
                }

                return (System.Globalization.CultureInfo)culture;
            }

            set
            {
                // The current thread culture is stored as null so the editor follows the request
                // culture instead of pinning it.
                if (value != null && value.Equals(System.Threading.Thread.CurrentThread.CurrentCulture))
                {
                    value = null;
                }

                this.SetEditorProp(value, "Culture");
            }
        }

        /// <summary>
        /// For support of persistence in Web Form Designer.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool ShouldSerializeCulture()
        {
            System.Globalization.CultureInfo css = this.Culture;

            if (css == null || css.Equals(System.Threading.Thread.CurrentThread.CurrentCulture))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Resets Culture.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetCulture()
        {
            base.SetEditorProp(null, "Culture");
        }

        #endregion //Data Input Specific

        #region Spin Buttons Specific

        /// <summary>
        /// Gets or sets a value indicating the display of spin buttons. 
        /// </summary>
        [NotifyParentProperty(true)]
        [DefaultValue(SpinButtonDisplay.None)]
        [LocalizedDescription("LD_WDG_WDTEP_P_SpinButtonDisplay")]
        public SpinButtonDisplay SpinButtonsDisplay
        {
            get
            {
                object value = this.GetEditorProp("SpinButtons", "Display");
                // The setter below follows the same rules as DataMode: it is ignored when no
                // current value exists and is converted to the editor's enum by member name.
                if (value != null)
                {
                    return (SpinButtonDisplay)((int)value);
                }

                return SpinButtonDisplay.None;
            }

            set
            {
                object currValue = this.GetEditorProp("SpinButtons", "Display");
                if (currValue == null) return;

                object realEnumValue = Enum.Parse(currValue.GetType(), value.ToString());
                this.SetEditorProp(realEnumValue, "SpinButtons", "Display");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the delta of spin buttons.
        /// </summary>
        [NotifyParentProperty(true)]
        [DefaultValue(1.0)]
        [LocalizedDescription("LD_WDG_WDTEP_P_SpinButtonDelta")]
        public double SpinButtonsDelta
        {
            get
            {
                object value = this.GetEditorProp("SpinButtons", "Delta");
                if (!(value is double))
                {
                    return 1.0;
                }

                return (double)value;
            }

            set
            {
                this.SetEditorProp(value, "SpinButtons", "Delta");
            }
        }

        /// <summary>
        /// Sets or gets a value indicating the width of the spin buttons.
        /// </summary>
        [NotifyParentProperty(true)]
        [DefaultValue(typeof(Unit), "")]
        [LocalizedDescription("LD_WDG_WDTEP_P_SpinButtonWidth")]
        public Unit SpinButtonsWidth
        {
            get
            {
                object value = this.GetEditorProp("SpinButtons", "Width");
                if (!(value is Unit))
                {
                    return Unit.Empty;
                }

                return (Unit)value;
            }
            set
            {
                this.SetEditorProp(value, "SpinButtons", "Width");
            }
        }

        #endregion //Spin Buttons Specific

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
