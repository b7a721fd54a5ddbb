/*
 * Holds the settings of one scroll button of a tab strip and stores them as strings through the
 * owning TabScrollButtons, which passes them on to the WebTab. Each key is the button's prefix
 * followed by TSB0 to TSB6, so two buttons sharing these constants keep separate values and
 * neither collides with the parent's own TSB keys. GetImgUrl picks the image for a numbered visual
 * state, with ImageUrl as fallback. The alt text uses "[Default]" as a marker that the parent
 * swaps for localized text.
 */
using System;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.Design;
using System.Drawing.Design;

namespace Infragistics.Web.UI.LayoutControls
{
    // CssClass
    // ImageUrl
    // HoverImageUrl
    // PressedImageUrl
    // DisabledImageUrl
    // ImageAltText

    // State: Normal, Hover, pressed, disabled

    public class TabScrollButton
    {
        /// <summary>
        /// Key suffixes that Reset and IsEmpty rebuild as "TSB" + i, so they must stay numbered 0
        /// to 6. Index 5 is the alt text, which those loops handle differently.
        /// </summary>
        private const string CssClassID = "TSB0";
        private const string ImageUrlID = "TSB1";

        private const string HoverImageUrlID = "TSB2";
        private const string PressedImageUrlID = "TSB3";
        private const string DisabledImageUrlID = "TSB4";

        private const string ImageAltTextID = "TSB5";
        private const string ToolTipID = "TSB6";

        private const int NumberOfProps = 7;

        private TabScrollButtons _owner;

        /// <summary>
        /// Key prefix given by the parent: "A" for the previous button and "B" for the next. The
        /// constructor always overwrites this initial value.
        /// </summary>
        private string _prefix = "A";

        internal TabScrollButton(TabScrollButtons owner, string prefix)
        {
            _owner = owner;
            _prefix = prefix;
        }

        public override string ToString()
        {
            if (IsEmpty)
                return String.Empty;

            string rtn = SR.GetString("LD_HasData");
            if (rtn != null && rtn.Length > 0)
                return rtn;

            return "(Has Data)";
        }

        // main
        [LocalizedDescription("LD_TabScrollButton_P_CssClass")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string CssClass
        {
            get { return GetValue(CssClassID); }
            set { SetValue(CssClassID, value); }
        }
        /// <summary>
        /// Image for the normal state, and the fallback GetImgUrl returns when the state's own URL
        /// is not set.
        /// </summary>
        [LocalizedDescription("LD_TabScrollButton_P_ImageUrl")]
        [NotifyParentProperty(true)]
        [DefaultValue("")]
        [Editor(typeof(UrlEditor), typeof(UITypeEditor))]
        [UrlProperty]
        public string ImageUrl // initial state, Normal state
        {
            get { return GetValue(ImageUrlID); }
            set { SetValue(ImageUrlID, value); }
        }
        [LocalizedDescription("LD_TabScrollButton_P_HoverImageUrl")]
        [NotifyParentProperty(true)]
        [DefaultValue("")]
        [Editor(typeof(UrlEditor), typeof(UITypeEditor))]
        [UrlProperty]
        public string HoverImageUrl // hover state
        {
            get { return GetValue(HoverImageUrlID); }
            set { SetValue(HoverImageUrlID, value); }
        }
        [LocalizedDescription("LD_TabScrollButton_P_PressedImageUrl")]
        [NotifyParentProperty(true)]
        [DefaultValue("")]
        [Editor(typeof(UrlEditor), typeof(UITypeEditor))]
        [UrlProperty]
        public string PressedImageUrl // pressed state
        {
            get { return GetValue(PressedImageUrlID); }
            set { SetValue(PressedImageUrlID, value); }
        }
        [LocalizedDescription("LD_TabScrollButton_P_DisabledImageUrl")]
        [NotifyParentProperty(true)]
        [DefaultValue("")]
        [Editor(typeof(UrlEditor), typeof(UITypeEditor))]
        [UrlProperty]
        public string DisabledImageUrl // disabled state
        {
            get { return GetValue(DisabledImageUrlID); }
            set { SetValue(DisabledImageUrlID, value); }
        }
        /// <summary>
        /// Alt text defaults to the marker "[Default]" rather than to an empty string; the parent's
        /// GetAltText replaces the marker with localized text.
        /// </summary>
        [LocalizedDescription("LD_TabScrollButton_P_ImageAltText")]
        [NotifyParentProperty(true)]
        [DefaultValue("[Default]")]
        public string ImageAltText
        {
            get { return GetValue(ImageAltTextID, "[Default]"); }
            set { SetValue(ImageAltTextID, value); }
        }
        [LocalizedDescription("LD_TabScrollButton_P_ToolTip")]
        [NotifyParentProperty(true)]
        [DefaultValue("")]
        public string ToolTip
        {
            get { return GetValue(ToolTipID); }
            set { SetValue(ToolTipID, value); }
        }

        // util
        internal string GetValue(string id)
        {
            if (_owner == null)
                return string.Empty;

            // With prefix "A", the CssClass key becomes "ATSB0" on the owner.
            return _owner.GetValue(_prefix + id);
        }
        /// <summary>
        /// Overload whose fallback is returned both when there is no owner and when the key is
        /// unset; ImageAltText uses it to get the marker.
        /// </summary>
        internal string GetValue(string id, string def)
        {
            if (_owner == null)
                return def;

            return _owner.GetValue(_prefix + id, def);
        }
        internal void SetValue(string id, string val)
        {
            if (_owner == null)
                return;

            _owner.SetValue(_prefix + id, val);
        }

        /// <summary>
        /// Maps a state number to its URL: 1 is hover, 2 is pressed, 3 is disabled, and any other
        /// number leaves the result empty.
        /// </summary>
        internal string GetImgUrl(int state)
        {
            string rtn = string.Empty;
            switch (state)
            {
                case 1:
                    rtn = HoverImageUrl;
                    break;
                case 2:
                    rtn = PressedImageUrl;
                    break;
                case 3:
                    rtn = DisabledImageUrl;
                    break;
                default:
                    break;
            }
            // A URL shorter than two characters counts as unset. For example, state 2 with
            // PressedImageUrl empty, or state 0, returns ImageUrl.
            return rtn.Length > 1 ? rtn : ImageUrl;
        }

        public void Reset()
        {
            if (_owner == null)
                return;

            for (int i = 0; i < NumberOfProps; i++)
            {
                // The alt text is restored by writing the marker through the property, since its
                // default is the marker and not an empty string.
                if (i == 5)
                {
                    if (!ImageAltText.Equals("[Default]"))
                        ImageAltText = "[Default]";
                }
                else
                {
                    // Other keys are cleared only when they hold data.
                    string val = GetValue("TSB" + i);
                    if (val.Length > 0)
                        SetValue("TSB" + i, string.Empty);
                }
            }
        }

        // for Serialize
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsEmpty
        {
            get
            {
                if (_owner == null)
                    return true;

                for (int i = 0; i < NumberOfProps; i++)
                {
                    // The alt text counts as data only when it reads as something other than the
                    // marker, whether the marker was stored or came from the default.
                    if (i == 5) // image alt text
                    {
                        if (!ImageAltText.Equals("[Default]"))
                            return false;
                    }
                    else
                    {
                        string val = GetValue("TSB" + i);
                        if (val.Length > 0)
                            return false;
                    }
                }
                return true;
            }
        }
    }
}
