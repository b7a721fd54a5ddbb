/*
 * Stores the rounded-background settings of a WebTab and keeps no values of its own. Every
 * property reads and writes a string sub-value on the owning WebTab through GetValue and SetValue,
 * keyed TRC0 to TRC14. An empty string stands for the default: numeric setters clamp their input
 * and store an empty string when it equals the default, and getters map empty back to that
 * default. IsEmpty and Reset walk every key by building "TRC" plus an index, and ToString uses
 * IsEmpty to show either nothing or a has-data label. With no owner, reads give defaults and
 * writes are dropped.
 */
using System;
using System.Globalization;
using System.Web.UI;
using System.ComponentModel;
using System.Drawing.Design;

namespace Infragistics.Web.UI.LayoutControls
{
    //bool enabled
    // unit size of corners
    // unit contentpadding
    // string : css classname of corners
    // string : css classname of left/right side
    // string : css classname of top/bottom side
    // string : css classname of fill
    public class TabRoundedBackground
    {
        /// <summary>
        /// Keys of the sub-values on the owner. They must run from TRC0 upward without gaps,
        /// because Reset and IsEmpty rebuild them as "TRC" + i instead of using these constants.
        /// </summary>
        private const string EnabledID = "TRC0";
        private const string CornersCssClassID = "TRC1";
        private const string LeftRightCssClassID = "TRC2";
        private const string TopBottomCssClassID = "TRC3";
        private const string FillCssClassID = "TRC4";
        private const string SizeOfCornersID = "TRC5";
        private const string ContentPaddingLeftID = "TRC6";
        private const string ContentPaddingTopID = "TRC7";
        private const string ContentPaddingRightID = "TRC8";
        private const string ContentPaddingBottomID = "TRC9";
        private const string HolderOfScrollButtonsCssClassID = "TRC10";
        private const string HolderOfTabsCssClassID = "TRC11";
        private const string HolderOfScrollableTabsCssClassID = "TRC12";
        private const string HolderInnerOfTabsCssClassID = "TRC13";
        private const string HolderInnerOfScrollableTabsCssClassID = "TRC14";

        /// <summary>
        /// Count of keys that Reset and IsEmpty visit, indices 0 to 14. A new property needs the
        /// next TRC key and a larger count, or it is neither cleared by Reset nor seen as data by
        /// IsEmpty.
        /// </summary>
        private const int NumberOfProps = 15;

        /// <summary>
        /// Defaults returned when a key is empty, and the inclusive ranges the numeric setters
        /// clamp to: corners 2 to 30, padding 0 to 50.
        /// </summary>
        private const int SizeOfCornersDefault = 8;
        private const int ContentPaddingDefault = 6;
        private const int MinSizeOfCorners = 2;
        private const int MaxSizeOfCorners = 30;
        private const int MinContentPadding = 0;
        private const int MaxContentPadding = 50;

        /// <summary>
        /// Owning tab that holds the stored strings. It may be null, in which case every read
        /// yields a default and every write is ignored.
        /// </summary>
        private WebTab _owner;

        internal TabRoundedBackground(WebTab owner)
        {
            _owner = owner;
        }

        public override string ToString()
        {
            // Empty settings show as a blank string. Otherwise the localized has-data text is
            // used, falling back to a fixed label when the resource is missing or empty.
            if (IsEmpty)
                return String.Empty;

            string rtn = SR.GetString("LD_HasData");
            if (rtn != null && rtn.Length > 0)
                return rtn;

            return "(Has Data)";
        }

        // main
        [LocalizedDescription("LD_TabRoundedBackground_P_Enabled")]
        [NotifyParentProperty(true)]
        [DefaultValue(false)]
        public bool Enabled
        {
            get
            {
                // Any non-empty stored string counts as enabled, not only the "1" the setter
                // writes.
                string val = GetValue(EnabledID);
                return val.Length > 0;
            }
            set
            {
                // False is stored as an empty string, so a disabled background leaves no data
                // behind and IsEmpty can still be true.
                SetValue(EnabledID, value ? "1" : "");
            }
        }
        /// <summary>
        /// Corner size, clamped to 2 to 30 on write. Setting 1 stores "2", setting 40 stores "30",
        /// and setting 8 stores an empty string, which reads back as 8.
        /// </summary>
        [LocalizedDescription("LD_TabRoundedBackground_P_SizeOfCorners")]
        [NotifyParentProperty(true)]
        [DefaultValue(SizeOfCornersDefault)]
        public int SizeOfCorners
        {
            get
            {
                string val = GetValue(SizeOfCornersID);
                // The stored string must be an invariant-culture integer, as Int32.Parse reads it
                // here; this setter writes only such strings or an empty one.
                return val.Length > 0 ? Int32.Parse(val, CultureInfo.InvariantCulture) : SizeOfCornersDefault;
            }
            set
            {
                string val = String.Empty;
                if (value < MinSizeOfCorners)
                    value = MinSizeOfCorners;
                if (value > MaxSizeOfCorners)
                    value = MaxSizeOfCorners;
                // Writing the default clears the key, so a property set back to 8 no longer makes
                // IsEmpty false.
                if (value != SizeOfCornersDefault)
                    val = value.ToString(CultureInfo.InvariantCulture);
                SetValue(SizeOfCornersID, val);
            }
        }
        /// <summary>
        /// Left padding, clamped to 0 to 50 on write, with 6 as the empty-string default. Setting
        /// -5 stores "0", which is kept because 0 differs from the default; setting 6 stores an
        /// empty string.
        /// </summary>
        [LocalizedDescription("LD_TabRoundedBackground_P_ContentPaddingLeft")]
        [NotifyParentProperty(true)]
        [DefaultValue(ContentPaddingDefault)]
        public int ContentPaddingLeft
        {
            get
            {
                string val = GetValue(ContentPaddingLeftID);
                return val.Length > 0 ? Int32.Parse(val, CultureInfo.InvariantCulture) : ContentPaddingDefault;
            }
            set
            {
                string val = String.Empty;
                if (value < MinContentPadding)
                    value = MinContentPadding;
                if (value > MaxContentPadding)
                    value = MaxContentPadding;
                if (value != ContentPaddingDefault)
                    val = value.ToString(CultureInfo.InvariantCulture);
                SetValue(ContentPaddingLeftID, val);
            }
        }
        /// <summary>
        /// Same clamp-and-default scheme as ContentPaddingLeft, on its own key TRC7.
        /// </summary>
        [LocalizedDescription("LD_TabRoundedBackground_P_ContentPaddingTop")]
        [NotifyParentProperty(true)]
        [DefaultValue(ContentPaddingDefault)]
        public int ContentPaddingTop
        {
            get
            {
                string val = GetValue(ContentPaddingTopID);
                return val.Length > 0 ? Int32.Parse(val, CultureInfo.InvariantCulture) : ContentPaddingDefault;
            }
            set
            {
                string val = String.Empty;
                if (value < MinContentPadding)
                    value = MinContentPadding;
                if (value > MaxContentPadding)
                    value = MaxContentPadding;
                if (value != ContentPaddingDefault)
                    val = value.ToString(CultureInfo.InvariantCulture);
                SetValue(ContentPaddingTopID, val);
            }
        }
        /// <summary>
        /// Same scheme again, on key TRC8.
        /// </summary>
        [LocalizedDescription("LD_TabRoundedBackground_P_ContentPaddingRight")]
        [NotifyParentProperty(true)]
        [DefaultValue(ContentPaddingDefault)]
        public int ContentPaddingRight
        {
            get
            {
                string val = GetValue(ContentPaddingRightID);
                return val.Length > 0 ? Int32.Parse(val, CultureInfo.InvariantCulture) : ContentPaddingDefault;
            }
            set
            {
                string val = String.Empty;
                if (value < MinContentPadding)
                    value = MinContentPadding;
                if (value > MaxContentPadding)
                    value = MaxContentPadding;
                if (value != ContentPaddingDefault)
                    val = value.ToString(CultureInfo.InvariantCulture);
                SetValue(ContentPaddingRightID, val);
            }
        }
        /// <summary>
        /// Same scheme, on key TRC9.
        /// </summary>
        [LocalizedDescription("LD_TabRoundedBackground_P_ContentPaddingBottom")]
        [NotifyParentProperty(true)]
        [DefaultValue(ContentPaddingDefault)]
        public int ContentPaddingBottom
        {
            get
            {
                string val = GetValue(ContentPaddingBottomID);
                return val.Length > 0 ? Int32.Parse(val, CultureInfo.InvariantCulture) : ContentPaddingDefault;
            }
            set
            {
                string val = String.Empty;
                if (value < MinContentPadding)
                    value = MinContentPadding;
                if (value > MaxContentPadding)
                    value = MaxContentPadding;
                if (value != ContentPaddingDefault)
                    val = value.ToString(CultureInfo.InvariantCulture);
                SetValue(ContentPaddingBottomID, val);
            }
        }

        /// <summary>
        /// The CSS class properties store their strings as given, with no clamping or default
        /// substitution, and an unset class reads back as an empty string.
        /// </summary>
        [LocalizedDescription("LD_TabRoundedBackground_P_CornersCssClass")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string CornersCssClass
        {
            get { return GetValue(CornersCssClassID); }
            set { SetValue(CornersCssClassID, value); }
        }

        [LocalizedDescription("LD_TabRoundedBackground_P_LeftRightCssClass")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string LeftRightCssClass
        {
            get { return GetValue(LeftRightCssClassID); }
            set { SetValue(LeftRightCssClassID, value); }
        }

        [LocalizedDescription("LD_TabRoundedBackground_P_TopBottomCssClass")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string TopBottomCssClass
        {
            get { return GetValue(TopBottomCssClassID); }
            set { SetValue(TopBottomCssClassID, value); }
        }

        [LocalizedDescription("LD_TabRoundedBackground_P_FillCssClass")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string FillCssClass
        {
            get { return GetValue(FillCssClassID); }
            set { SetValue(FillCssClassID, value); }
        }

        /// <summary>
        /// The holder class names use keys TRC10 to TRC14 and work like the other class properties.
        /// </summary>
        [LocalizedDescription("LD_TabRoundedBackground_P_HolderOfScrollButtonsCssClass")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string HolderOfScrollButtonsCssClass
        {
            get { return GetValue(HolderOfScrollButtonsCssClassID); }
            set { SetValue(HolderOfScrollButtonsCssClassID, value); }
        }

        [LocalizedDescription("LD_TabRoundedBackground_P_HolderOfTabsCssClass")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string HolderOfTabsCssClass
        {
            get { return GetValue(HolderOfTabsCssClassID); }
            set { SetValue(HolderOfTabsCssClassID, value); }
        }

        [LocalizedDescription("LD_TabRoundedBackground_P_HolderOfScrollableTabsCssClass")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string HolderOfScrollableTabsCssClass
        {
            get { return GetValue(HolderOfScrollableTabsCssClassID); }
            set { SetValue(HolderOfScrollableTabsCssClassID, value); }
        }

        [LocalizedDescription("LD_TabRoundedBackground_P_HolderInnerOfTabsCssClass")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string HolderInnerOfTabsCssClass
        {
            get { return GetValue(HolderInnerOfTabsCssClassID); }
            set { SetValue(HolderInnerOfTabsCssClassID, value); }
        }

        [LocalizedDescription("LD_TabRoundedBackground_P_HolderInnerOfScrollableTabsCssClass")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string HolderInnerOfScrollableTabsCssClass
        {
            get { return GetValue(HolderInnerOfScrollableTabsCssClassID); }
            set { SetValue(HolderInnerOfScrollableTabsCssClassID, value); }
        }

        // util
        internal string GetValue(string id)
        {
            // Without an owner every key reads as empty, which the typed getters turn into their
            // defaults.
            if (_owner == null)
                return String.Empty;

            // Passes an empty string as the fallback, the value every getter here treats as unset.
            return _owner.GetSubValue(id, String.Empty);
        }
        internal void SetValue(string id, string val)
        {
            // Without an owner the write is dropped silently.
            if (_owner == null)
                return;

            _owner.SetSubValue(id, val);
        }

        public void Reset()
        {
            if (_owner == null)
                return;

            // Walks all fifteen keys and clears only those that hold data, so keys that are
            // already empty get no SetSubValue call.
            for (int i = 0; i < NumberOfProps; i++)
            {
                string val = GetValue("TRC" + i);
                if (val.Length > 0)
                    SetValue("TRC" + i, String.Empty);
            }
        }

        // for Serialize
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsEmpty
        {
            get
            {
                // Reports true with no owner. Otherwise it returns false at the first key holding
                // a non-empty string, and since defaults are stored as empty strings, a value set
                // back to its default does not count.
                if (_owner == null)
                    return true;

                for (int i = 0; i < NumberOfProps; i++)
                {
                    string val = GetValue("TRC" + i);
                    if (val.Length > 0)
                        return false;
                }
                return true;
            }
        }
    }
}
