using System;
using System.ComponentModel;
using Infragistics.Web.UI.Framework;
using System.Drawing;
using System.Web.UI.WebControls;

using _SRGC = Infragistics.Web.UI.Framework.SR;
using System.Drawing.Design;

namespace Infragistics.Web.UI.GridControls
{
    /// <summary>
    /// WebDateChooser editor provider.
    /// </summary>
    [Obsolete("This class is obsolete. Use the DatePickerProvider instead.", false)]
    public class WebDateChooserProvider : ExternalEditorProvider
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="WebDateChooserProvider"/> class.
        /// </summary>
        public WebDateChooserProvider()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebDateChooserProvider"/> class.
        /// </summary>
        public WebDateChooserProvider(string id)
            : this()
        {
            // A null or empty id leaves the ID assigned by the base constructor in place instead
            // of overwriting it.
            if (id != null && id.Length > 0)
            {
                this.ID = id;
            }
        }

        #endregion Constructor

        #region Public

        #region Overrides

        /// <summary>
        /// Gets the name of the assembly.
        /// </summary>
        public override string AssemblyName
        {
            // The assembly name is built from a fixed prefix plus a shared partial name, so it
            // only resolves if both parts match the deployed editor assembly.
            get { return "Fensarix.WebUI.WebDateChooser."+ControlUtilities.AssemblyCommonPartialName; }
        }

        /// <summary>
        /// Gets the type name.
        /// </summary>
        public override string TypeName
        {
            get { return "Infragistics.WebUI.WebSchedule.WebDateChooser"; }
        }

        /// <summary>
        /// Get the fully qualified assembly name.
        /// </summary>      
        public override string QualifiedAssemblyName
        {
            // QualifiedAssemblyName combines AssemblyName with the shared version and public key
            // token; a mismatch in any part stops the external editor type from loading.
            get { return this.AssemblyName + ", Version=" + ControlUtilities.AssemblyVersion + ", Culture=neutral, PublicKeyToken=" + ControlUtilities.AssemblyPublicKey; }
        }

        #endregion Overrides 

        #region Properties

        #region State Properties

        // DefaultValue added here to prevent clipping properties to this editor provider if it is not the last one in the Inline program execution sequence.
        /// <summary>
        /// Gets or sets the maximum value the user can select.
        /// </summary>
        [NotifyParentProperty(true)]
        [DefaultValue(typeof(DateTime), "")]
        [LocalizedDescription("LD_WDG_WDCP_P_MaxDate")]
        public DateTime MaxDate
        {
            get
            {
                // The value is read through the editor's property path, and anything that is not a
                // DateTime (including null) falls back to DateTime.MinValue.
                object value = this.GetEditorProp("MaxDate");
                if (!(value is DateTime))
                {
                    // DateTime.MinValue here serves as the "not set" value for a maximum, so
                    // callers cannot tell an unset maximum from a real one at MinValue.
                    return DateTime.MinValue;
                }

                return (DateTime)value;
            }

            set
            {
                this.SetEditorProp(value, "MaxDate");
            }
        }

        // DefaultValue added here to prevent clipping properties to this editor provider if it is not the last one in the Inline program execution sequence.
        /// <summary>
        /// Gets or sets the minimum value the chooser will accept.
        /// </summary>
        [NotifyParentProperty(true)]
        [DefaultValue(typeof(DateTime), "")]
        [LocalizedDescription("LD_WDG_WDCP_P_MinDate")]
        public DateTime MinDate
        {
            get
            {
                object value = this.GetEditorProp("MinDate");
                if (!(value is DateTime))
                {
                    return DateTime.MinValue;
                }

                return (DateTime)value;
            }

            set
            {
                this.SetEditorProp(value, "MinDate");
            }
        }

        // DefaultValues(typeof(Color), "White") needed here to properly serialize this property for a Sample
        /// <summary>
        /// Gets or sets the background color of the chooser area.
        /// </summary>
        /// <value>The color of the background.</value>
        /// <returns>A <see cref="Color"/> indicating the background color of the control. </returns>
        [Editor("Infragistics.Web.UI.Design.ColorUITypeEditor,Fensarix.Web.Design."+ ControlUtilities.AssemblyCommonPartialName+", Version=" + ControlUtilities.AssemblyVersion + ", Culture=neutral, PublicKeyToken=" + ControlUtilities.AssemblyPublicKey, typeof(UITypeEditor))]
        [NotifyParentProperty(true)]
        [DefaultValue(typeof(System.Drawing.Color), "White")]
        [LocalizedDescription("LD_WDG_WDCP_P_BackColor")]
        public Color BackColor
        {
            get
            {
                // BackColor lives under EditStyle, while BorderColor below sits directly on the
                // editor; the property paths must match the editor's own property tree.
                object value = this.GetEditorProp("EditStyle", "BackColor");
                if (!(value is Color))
                {
                    // A missing value reports Color.Empty even though the designer default is
                    // White, which InitializeEditor writes when the editor is set up.
                    return Color.Empty;
                }

                return (Color)value;
            }

            set
            {
                this.SetEditorProp(value, "EditStyle", "BackColor");
            }
        }

        /// <summary>
        /// Gets or sets the foreground color of the control.
        /// </summary>
        /// <value>The color of the fore.</value>
        /// <returns>A <see cref="Color"></see> indicating the foreground color of the control. </returns>
        [Editor("Infragistics.Web.UI.Design.ColorUITypeEditor,Fensarix.Web.Design." + ControlUtilities.AssemblyCommonPartialName + ", Version=" + ControlUtilities.AssemblyVersion + ", Culture=neutral, PublicKeyToken=" + ControlUtilities.AssemblyPublicKey, typeof(UITypeEditor))]
        [NotifyParentProperty(true)]
        [DefaultValue(typeof(Color), "")]
        [LocalizedDescription("LD_WDG_WDCP_P_ForeColor")]
        public Color ForeColor
        {
            get
            {
                object value = this.GetEditorProp("EditStyle", "ForeColor");
                if (!(value is Color))
                {
                    return Color.Empty;
                }

                return (Color)value;
            }

            set
            {
                this.SetEditorProp(value, "EditStyle", "ForeColor");
            }
        }

        /// <summary>
        /// Gets or sets the border color in the chooser.
        /// </summary>
        /// <value>The color of the border.</value>
        /// <returns>A <see cref="Color"></see> indicating the border color. </returns>
        [Editor("Infragistics.Web.UI.Design.ColorUITypeEditor,Fensarix.Web.Design." + ControlUtilities.AssemblyCommonPartialName + ", Version=" + ControlUtilities.AssemblyVersion + ", Culture=neutral, PublicKeyToken=" + ControlUtilities.AssemblyPublicKey, typeof(UITypeEditor))]
        [NotifyParentProperty(true)]
        [DefaultValue(typeof(Color), "")]
        [LocalizedDescription("LD_WDG_WDCP_P_BorderColor")]
        public Color BorderColor
        {
            get
            {
                object value = this.GetEditorProp("BorderColor");
                if (!(value is Color))
                {
                    return Color.Empty;
                }

                return (Color)value;
            }

            set
            {
                this.SetEditorProp(value, "BorderColor");
            }
        }

        /// <summary>
        /// Gets or sets the border width in pixels.
        /// </summary>
        /// <value>The width of the border.</value>
        /// <returns>A <see cref="Unit"></see> representing the width of the chooser border in pixels. </returns>
        [NotifyParentProperty(true)]
        [DefaultValue(typeof(Unit), "")]
        [LocalizedDescription("LD_WDG_WDCP_P_BorderWidth")]
        public Unit BorderWidth
        {
            get
            {
                object value = this.GetEditorProp("BorderWidth");
                if (!(value is Unit))
                {
                    return Unit.Empty;
                }

                return (Unit)value;
            }

            set
            {
                this.SetEditorProp(value, "BorderWidth");
            }
        }

        /// <summary>
        /// Gets or sets the border style of the chooser.
        /// </summary>
        /// <value>The style of the border.</value>
        /// <returns>A <see cref="BorderStyle"></see> indicating the border style. </returns>
        [NotifyParentProperty(true)]
        [DefaultValue(BorderStyle.None)]
        [LocalizedDescription("LD_WDG_WDCP_P_BorderStyle")]
        public BorderStyle BorderStyle
        {
            get
            {
                
                object value = this.GetEditorProp("BorderStyle");
                
                // A missing or non-enum value is treated as None, and NotSet is folded into None
                // as well, so the getter never returns NotSet.
                BorderStyle bs = value is BorderStyle ? (BorderStyle)value : BorderStyle.None;
                if (bs != BorderStyle.NotSet)
                {
                    return bs;
                }
                return BorderStyle.None;
            }

            set
            {
                this.SetEditorProp(value, "BorderStyle");
            }
        }

        /// <summary>
        /// Gets or sets the font size of the chooser.
        /// </summary>
        /// <value>The size of the font.</value>
        /// <returns>A <see cref="FontUnit"></see> indicating the font size. </returns>
        [NotifyParentProperty(true)]
        [DefaultValue(typeof(FontUnit), "")]
        [LocalizedDescription("LD_WDG_WDCP_P_FontSize")]
        public FontUnit FontSize
        {
            get
            {
                // The font size is reached through a three-level path, EditStyle then Font then
                // Size, and SetEditorProp must be given the same path.
                object value = this.GetEditorProp("EditStyle", "Font", "Size");
                if (!(value is FontUnit))
                {
                    return FontUnit.Empty;
                }

                return (FontUnit)value;
            }

            set
            {
                this.SetEditorProp(value, "EditStyle", "Font", "Size");
            }
        }

        /// <summary>
        /// Gets or sets the font name of the chooser.
        /// </summary>
        /// <value>The name of the font.</value>
        /// <returns>A <see cref="String"></see> indicating the font name. </returns>
        [NotifyParentProperty(true)]
        [DefaultValue("")]
        [LocalizedDescription("LD_WDG_WDCP_P_FontName")]
        public string FontName
        {
            get
            {
                
                object value = this.GetEditorProp("EditStyle", "Font", "Name");
                if (!(value is string))
                {
                    return string.Empty;
                }

                return (string)value;
            }

            set
            {
                this.SetEditorProp(value, "EditStyle", "Font", "Name");
            }
        }

        /// <summary>
        /// Gets or sets the display state of bold text in control.
        /// </summary>
        /// <returns>true if control text is bold; otherwise, false. The default is false. </returns>
        [NotifyParentProperty(true)]
        [DefaultValue(false)]
        [LocalizedDescription("LD_WDG_WDCP_P_FontBold")]
        public bool FontBold
        {
            get
            {
                object value = this.GetEditorProp("EditStyle", "Font", "Bold");

                if (!(value is bool))
                {
                    return false;
                }

                return (bool)value;
            }

            set
            {
                this.SetEditorProp(value, "EditStyle", "Font", "Bold");
            }
        }

        /// <summary>
        /// Gets or sets a value that determines whether the font style is italic.
        /// </summary>
        /// <value>If the value is set to true then the font style is italic else if set to false the font  style is not italic.</value>
        /// <returns>true if control text is italic;  otherwise, false. The default is false. </returns>
        [NotifyParentProperty(true)]
        [DefaultValue(false)]
        [LocalizedDescription("LD_WDG_WDCP_P_FontItalic")]
        public bool FontItalic
        {
            get
            {
                object value = this.GetEditorProp("EditStyle", "Font", "Italic");
                if (!(value is bool))
                {
                    return false;
                }

                return (bool)value;
            }

            set
            {
                this.SetEditorProp(value, "EditStyle", "Font", "Italic");
            }
        }

        /// <summary>
        /// Controls chooser's text and calendar culture info.
        /// </summary>
        [NotifyParentProperty(true)]
        [Editor(typeof(UITypeEditor), typeof(System.ComponentModel.CultureInfoConverter))]
        [LocalizedDescription("LD_WDG_WDCP_P_Culture")]
        public System.Globalization.CultureInfo Culture
        {
            get
            {
                // The culture is stored under CalendarLayout, not on the editor root as in
                // WebDateTimeEditProvider.
                object culture = this.GetEditorProp("CalendarLayout", "Culture");

                if (!(culture is System.Globalization.CultureInfo))
                {
                    return null;
                }

                return (System.Globalization.CultureInfo)culture;
            }

            set
            {
                // Setting the current thread culture stores null instead, so the editor follows
                // whatever culture the request runs under rather than pinning this one.
                if (value != null && value.Equals(System.Threading.Thread.CurrentThread.CurrentCulture))
                {
                    value = null;
                }

                this.SetEditorProp(value, "CalendarLayout", "Culture");
            }
        }

        /// <summary>
        /// For support of persistence in Web Form Designer.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool ShouldSerializeCulture()
        {
            System.Globalization.CultureInfo css = this.Culture;

            // The culture is persisted only when it is set and differs from the current thread
            // culture, which matches the setter's null-for-current rule.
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
            // Writing null clears the stored culture, and the getter then returns null.
            this.SetEditorProp(null, "CalendarLayout", "Culture");
        }

        #endregion //State Properties
               
        #region Calendar State Properties

        /// <summary>
        /// Gets or sets a value that specifies whether to show next and previous buttons.
        /// </summary>
        [NotifyParentProperty(true)]
        [DefaultValue(true)]
        [LocalizedDescription("LD_WDG_WDCP_P_ShowCalendarNextPrevMonth")]
        public bool ShowCalendarNextPrevMonth
        {
            get
            {
                object value = this.GetEditorProp("CalendarLayout", "ShowNextPrevMonth");
                if (!(value is bool))
                {
                    // A missing value reads as true, matching the DefaultValue attribute so an
                    // unset value is not serialized.
                    return true;
                }

                return (bool)value;
            }

            set
            {
                this.SetEditorProp(value, "CalendarLayout", "ShowNextPrevMonth");
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies whether to show a title above the header.
        /// </summary>
        [NotifyParentProperty(true)]
        [DefaultValue(true)]
        [LocalizedDescription("LD_WDG_WDCP_P_ShowCalendarTitle")]
        public bool ShowCalendarTitle
        {
            get
            {
                object value = this.GetEditorProp("CalendarLayout", "ShowTitle");
                if (!(value is bool))
                {
                    return true;
                }

                return (bool)value;
            }

            set
            {
                this.SetEditorProp(value, "CalendarLayout", "ShowTitle");
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies to show the month drop-down list.
        /// </summary>
        [NotifyParentProperty(true)]
        [DefaultValue(true)]
        [LocalizedDescription("LD_WDG_WDCP_P_ShowCalendarMonthDropDown")]
        public bool ShowCalendarMonthDropDown
        {
            get
            {
                object value = this.GetEditorProp("CalendarLayout", "ShowMonthDropDown");
                if (!(value is bool))
                {
                    return true;
                }

                return (bool)value;
            }

            set
            {
                this.SetEditorProp(value, "CalendarLayout", "ShowMonthDropDown");
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies to show the year drop-down list.
        /// </summary>
        [NotifyParentProperty(true)]
        [DefaultValue(true)]
        [LocalizedDescription("LD_WDG_WDCP_P_ShowCalendarYearDropDown")]
        public bool ShowCalendarYearDropDown
        {
            get
            {
                object value = this.GetEditorProp("CalendarLayout", "ShowYearDropDown");
                if (!(value is bool))
                {
                    return true;
                }

                return (bool)value;
            }

            set
            {
                this.SetEditorProp(value, "CalendarLayout", "ShowYearDropDown");
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies whether to show the footer.
        /// </summary>
        [NotifyParentProperty(true)]
        [DefaultValue(true)]
        [LocalizedDescription("LD_WDG_WDCP_P_ShowCalendarFooter")]
        public bool ShowCalendarFooter
        {
            get
            {
                object value = this.GetEditorProp("CalendarLayout", "ShowFooter");
                if (!(value is bool))
                {
                    return true;
                }

                return (bool)value;
            }

            set
            {
                this.SetEditorProp(value, "CalendarLayout", "ShowFooter");
            }
        }

        #endregion //Calendar State Properties

        #endregion //Properties

        #endregion //Public

        #region Non-Public

        #region Overrides

        /// <summary>
        /// Directs the EditorProvider if a particular type can be edited with myself or not.
        /// </summary>
        /// <param name="t">the type in question.</param>
        /// <remarks>GC uses this to direct which EditorProvider knows how to edit certain data types.</remarks>
        /// <returns>true, if the type can be edited with this provider; false - otherwise.</returns>
        protected override bool CanEditType(Type t)
        {
            // Contains on FullName also matches generic or array names that embed System.DateTime,
            // such as a nullable DateTime.
            if (t.FullName.Contains("System.DateTime"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the name of the client-side type of this instance.
        /// </summary>
        protected override string ClientObjectClassName
        {
            get { return "Infragistics.Web.UI.DateChooserProvider"; }
        }

        /// <summary>
        /// Initializes the editor.
        /// </summary>
        protected override void InitializeEditor()
        {
            // The border is removed and the background set to white so the chooser blends into the
            // grid cell by default; the BackColor designer default of White relies on this.
            GetEditor().BorderStyle = BorderStyle.None;
            this.SetEditorProp(Color.White, "EditStyle", "BackColor");

            // Drop-downs are explicitly left visible when the editor is created.
            this.SetEditorProp(false, "HideDropDowns");
        }

        #endregion //Overrides

        #endregion //Non-Public
    }
}
