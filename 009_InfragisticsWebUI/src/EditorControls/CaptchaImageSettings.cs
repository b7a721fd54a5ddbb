using System;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Security.Cryptography;
using System.Web.UI.WebControls;
using Infragistics.Web.UI.Resources;

namespace Infragistics.Web.UI.EditorControls
{
    /// <summary>
    /// Gets or sets properies used for image creation.
    /// </summary>
    [Serializable]
    public class CaptchaImageSettings
    {
        #region Constants and Fields

        /// <summary>
        /// Defaults are in pixels, 175 by 60. IsEmpty compares against these exact values, so
        /// setting 175 explicitly still counts as default.
        /// </summary>
        internal static readonly Unit DefaultImageWidth = new Unit(175);
        internal static readonly Unit DefaultImageHeight = new Unit(60);
        private const NoiseLevel DefaultBackgroundNoise = NoiseLevel.Medium;
        private const NoiseLevel DefaultFontWarping = NoiseLevel.Low;
        private const NoiseLevel DefaultLinesNoise = NoiseLevel.Medium;
        private const NoiseLevel DefaultRotationNoise = NoiseLevel.Low;
        private const FontStyle DefaultFontStyle = FontStyle.Bold;
        private const int DefaultFontSize = 40;
        private const string DefaultFontName = "Comic Sans MS";
        /// <summary>
        /// The default set leaves out I, O, l and o.
        /// </summary>
        private const string DefaultCharSet = "0123456789ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnpqrstuvwxyz";
        private const int DefaultTextLength = 5;
        private const HatchStyle DefaultBackgroundStyle = HatchStyle.DashedHorizontal;
        private const bool DefaultCaseSenistivity = false;
        private static readonly Color DefaultTextColor = Color.DarkGray;
        private static readonly Color DefaultBackgroundColor = Color.White;
        private static readonly Color DefaultBackgroundStyleColor = DefaultBackgroundColor;
        private bool _enableRandomFonts;
        private bool _enableCaseSensitivity;
        /// <summary>
        /// Fields start at the defaults declared above. The DefaultValue attributes on the
        /// properties must stay in step with these constants.
        /// </summary>
        private Unit _width = CaptchaImageSettings.DefaultImageWidth;
        private Unit _height = CaptchaImageSettings.DefaultImageHeight;
        private NoiseLevel _backgroundNoise = DefaultBackgroundNoise;
        private NoiseLevel _fontWarping = DefaultFontWarping;
        private NoiseLevel _linesNoise = DefaultLinesNoise;
        private NoiseLevel _rotationNoise = DefaultRotationNoise;
        private Color _textColor = DefaultTextColor;
        private Color _backgroundColor = DefaultBackgroundColor;
        private string _text = String.Empty;
        private string _altText = String.Empty;
        private string _toolTip = String.Empty;
        private FontStyle _fontStyle = DefaultFontStyle;
        private int _fontSize = DefaultFontSize;
        private string _fontName = DefaultFontName;
        private string _charSet = DefaultCharSet;
        private int _length = DefaultTextLength;
        private bool _uniqueChars = true;
        private HatchStyle _backgroundStyle = DefaultBackgroundStyle;
        private Color _backgroundStyleColor = DefaultBackgroundStyleColor;
        /// <summary>
        /// One shared cryptographic generator seeds every Random handed out. Being static, it is
        /// not part of the serialized state when the settings are put into session.
        /// </summary>
        private static readonly RandomNumberGenerator RandomSeed = RandomNumberGenerator.Create();


        #endregion // Constants and Fields

        #region Properties

        #region Internal Properties

        internal Random Random
        {
            get
            {
                // Every read of this property builds a new generator from four fresh cryptographic
                // bytes, so two reads never share a sequence. To draw several values from one
                // sequence, keep the instance.
                byte[] seed = new byte[4];
                RandomSeed.GetBytes(seed);
                // Masking with int.MaxValue clears the sign bit, so the seed is never negative.
                // For example, bytes FF FF FF FF give -1, which becomes 2147483647.
                return new Random(BitConverter.ToInt32(seed, 0) & int.MaxValue);
            }
        }

        #endregion // Internal Properties

        #region Public Properties

        /// <summary>
        /// Gets or sets the width of the generated image.
        /// </summary>
        [LocalizedDescription("LD_C_LP_Width")]
        [NotifyParentProperty(true)]
        [DefaultValue(typeof(Unit), "175")]
        public Unit Width
        {
            get
            {
                return this._width;
            }
            set
            {
                // Only the number is checked, from 10 to 1000, not the unit type. A plain
                // Exception with a localized message is thrown and the old width is kept.
                if (value.Value < 10 || value.Value > 1000)
                {
                    throw new Exception(Infragistics.Web.UI.Resources.SR.GetString("ImageWidthError"));
                }

                this._width = value;
            }
        }

        /// <summary>
        /// Gets or sets the height of the generated image.
        /// </summary>
        [LocalizedDescription("LD_C_LP_Height")]
        [NotifyParentProperty(true)]
        [DefaultValue(typeof(Unit), "60")]
        public Unit Height
        {
            get
            {
                return this._height;
            }
            set
            {
                // Same 10 to 1000 bound as Width. On failure the old height is kept.
                if (value.Value < 10 || value.Value > 1000)
                {
                    throw new Exception(Infragistics.Web.UI.Resources.SR.GetString("LD_C_LE_HeightNotAccepted"));
                }

                this._height = value;
            }
        }

        /// <summary>
        /// Gets or sets the level of background picture noise. 
        /// The valid values are <see cref="Infragistics.Web.UI.EditorControls.NoiseLevel" />.
        /// </summary>
        [LocalizedDescription("LD_C_LP_Noise")]
        [NotifyParentProperty(true)]
        [DefaultValue(DefaultBackgroundNoise)]
        public NoiseLevel BackgroundNoise
        {
            get
            {
                return this._backgroundNoise;
            }
            set
            {
                this._backgroundNoise = value;
            }
        }

        /// <summary>
        /// Gets or sets the level of characters’ font randomness. 
        /// The valid values are <see cref="Infragistics.Web.UI.EditorControls.NoiseLevel" />.
        /// </summary>
        [LocalizedDescription("LD_C_LP_Warp")]
        [NotifyParentProperty(true)]
        [DefaultValue(DefaultFontWarping)]
        public NoiseLevel FontWarping
        {
            get
            {
                return this._fontWarping;
            }
            set
            {
                this._fontWarping = value;
            }
        }

        /// <summary>
        /// Gets or sets the level of additional background lines randomness. 
        /// The valid values are <see cref="Infragistics.Web.UI.EditorControls.NoiseLevel" />.
        /// </summary>
        [LocalizedDescription("LD_C_LP_LinesNoise")]
        [NotifyParentProperty(true)]
        [DefaultValue(DefaultLinesNoise)]
        public NoiseLevel LinesNoise
        {
            get
            {
                return this._linesNoise;
            }
            set
            {
                this._linesNoise = value;
            }
        }

        /// <summary>
        /// Gets or sets the level of font characters’ rotation noise. 
        /// The valid values are <see cref="Infragistics.Web.UI.EditorControls.NoiseLevel" />.
        /// </summary>
        [LocalizedDescription("LD_C_LP_RotationNoise")]
        [NotifyParentProperty(true)]
        [DefaultValue(DefaultRotationNoise)]
        public NoiseLevel RotationNoise
        {
            get
            {
                return this._rotationNoise;
            }
            set
            {
                this._rotationNoise = value;
            }
        }

        /// <summary>
        /// Gets or sets the font color of characters.
        /// </summary>
        [LocalizedDescription("LD_C_LP_TextColor")]
        [TypeConverter(typeof(TypeConverter.StandardValuesCollection))]
        [Editor("System.Drawing.Design.ColorEditor", typeof(System.Drawing.Design.UITypeEditor))]
        [NotifyParentProperty(true)]
        [DefaultValue(typeof(Color), "DarkGray")]
        public Color TextColor
        {
            get
            {
                return this._textColor;
            }
            set
            {
                this._textColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the background color.
        /// </summary>
        [LocalizedDescription("LD_C_LP_BackgroundColor")]
        [TypeConverter(typeof(TypeConverter.StandardValuesCollection))]
        [Editor("System.Drawing.Design.ColorEditor", typeof(System.Drawing.Design.UITypeEditor))]
        [NotifyParentProperty(true)]
        [DefaultValue(typeof(Color), "White")]
        public Color BackgroundColor
        {
            get
            {
                return this._backgroundColor;
            }
            set
            {
                this._backgroundColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the captcha text.
        /// </summary>
        [LocalizedDescription("LD_C_LP_CaptchaText")]
        [NotifyParentProperty(true)]
        [DefaultValue("")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public String Text
        {
            get
            {
                return this._text;
            }
            set
            {
                this._text = value;
            }
        }

        /// <summary>
        /// Gets or sets the alternate text of the generated image.
        /// </summary>
        [LocalizedDescription("LD_C_LP_CaptchaAltText")]
        [NotifyParentProperty(true)]
        [DefaultValue("")]
        public String AltText
        {
            get
            {
                return this._altText;
            }
            set
            {
                this._altText = value;
            }
        }

        /// <summary>
        /// Gets or sets the tolltip of the generated image.
        /// </summary>
        [LocalizedDescription("LD_C_LP_CaptchaTooltip")]
        [NotifyParentProperty(true)]
        [DefaultValue("")]
        public String Tooltip
        {
            get
            {
                return this._toolTip;
            }
            set
            {
                this._toolTip = value;
            }
        }

        /// <summary>
        /// Gets or sets an array of characters used for text generation. 
        /// </summary>
        [LocalizedDescription("LD_C_LP_CharacterSet")]
        [NotifyParentProperty(true)]
        [DefaultValue(DefaultCharSet)]
        public string CharacterSet
        {
            get
            {
                return this._charSet;
            }
            set
            {
                this._charSet = value;
                // Changing the set clears any stored text, so text drawn from the old set is not
                // reused.
                this.Text = String.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the maximal length of generated text.
        /// </summary>
        [LocalizedDescription("LD_C_LP_TextLength")]
        [NotifyParentProperty(true)]
        [DefaultValue(DefaultTextLength)]
        public int TextLength
        {
            get
            {
                return this._length;
            }
            set
            {
                // The value is not range-checked here.
                this._length = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indiciating whether the avaliable text characters shoud be used only once.
        /// </summary>
        [LocalizedDescription("LD_C_LP_EnableUniqueChars")]
        [NotifyParentProperty(true)]
        [DefaultValue(true)]
        public bool EnableUniqueChars
        {
            get
            {
                return this._uniqueChars;
            }
            set
            {
                this._uniqueChars = value;
            }
        }

        /// <summary>
        /// Gets or sets the font name of the generated image.
        /// </summary>
        [LocalizedDescription("LD_C_LP_CaptchaImageSettingsFontName")]
        [TypeConverter(typeof(System.Drawing.FontConverter.FontNameConverter))]
        [Editor("System.Drawing.Design.FontNameEditor", typeof(System.Drawing.Design.UITypeEditor))]
        [NotifyParentProperty(true)]
        [DefaultValue(DefaultFontName)]
        public String FontName
        {
            get
            {
                return this._fontName;
            }
            set
            {
                this._fontName = value;
            }
        }

        /// <summary> 
        /// Gets or sets the font size of the generated image.
        /// </summary>
        [LocalizedDescription("LD_C_LP_CaptchaImageSettingsFontSize")]
        [NotifyParentProperty(true)]
        [DefaultValue(DefaultFontSize)]
        public int FontSize
        {
            get
            {
                return this._fontSize;
            }
            set
            {
                this._fontSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the font style of the generated image.
        /// </summary>
        [LocalizedDescription("LD_C_LP_CaptchaImageSettingsFontStyle")]
        [DefaultValue(DefaultFontStyle)]
        public FontStyle FontStyle
        {
            get
            {
                return this._fontStyle;
            }
            set
            {
                this._fontStyle = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indiciating whether random fonts can be used for image generation.
        /// </summary>
        [LocalizedDescription("LD_C_LP_EnableRandomFonts")]
        [NotifyParentProperty(true)]
        [DefaultValue(false)]
        public bool EnableRandomFonts
        {
            get
            {
                return this._enableRandomFonts;
            }
            set
            {
                this._enableRandomFonts = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the captcha value is case sensitive.
        /// </summary>
        [LocalizedDescription("LD_P_EnableCaseSensitivity")]
        [LocalizedCategory("LC_Behavior")]
        [NotifyParentProperty(true)]
        [DefaultValue(false)]
        public bool EnableCaseSensitivity
        {
            get
            {
                return _enableCaseSensitivity;
            }
            set
            {
                _enableCaseSensitivity = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the CaptchaImageSettings is empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // Only the listed members are compared. RotationNoise, TextLength, BackgroundStyle
                // and Text are left out, so changing only those still reports empty.
                return this.Width == CaptchaImageSettings.DefaultImageWidth &&
                       this.Height == CaptchaImageSettings.DefaultImageHeight &&
                       this.BackgroundNoise == DefaultBackgroundNoise &&
                       this.LinesNoise == DefaultLinesNoise &&
                       this.FontWarping == DefaultFontWarping &&
                       this.TextColor == CaptchaImageSettings.DefaultTextColor &&
                       this.BackgroundColor == CaptchaImageSettings.DefaultBackgroundColor &&
                       String.IsNullOrEmpty(this.AltText) &&
                       this.CharacterSet == DefaultCharSet &&
                       this.EnableCaseSensitivity == false &&
                       this.EnableRandomFonts == false &&
                       this.EnableUniqueChars == true &&
                       this.FontName == DefaultFontName &&
                       this.FontSize == DefaultFontSize &&
                       this.FontStyle == DefaultFontStyle &&
                       String.IsNullOrEmpty(this.Tooltip);
            }
        }

        #endregion // Public Properties

        #endregion // Properties

        #region Method Overrides

        #region ToString

        /// <summary>
        /// Returns <see cref="String"/> representation of the ToString class
        /// </summary>
        /// <returns><see cref="String"/> representation of the ToString class</returns>
        public override string ToString()
        {
            // Returns an empty string for the default state and a localized marker otherwise, so a
            // property grid shows whether anything was set.
            if (IsEmpty)
            {
                return String.Empty;
            }

            return SR.GetString("LD_HasData");
        }

        #endregion // ToString

        #endregion // Method Overrides
    }
}
