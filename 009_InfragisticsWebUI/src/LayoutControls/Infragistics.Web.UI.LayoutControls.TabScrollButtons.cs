/*
 * Groups the scroll-button settings of a WebTab. It stores its own CssClass, speeds and AutoHide
 * as WebTab sub-values keyed TSB0 to TSB3, and forwards ScrollPosition straight to the WebTab's
 * own property. It also owns two TabScrollButton children, created on first access with prefixes
 * "A" and "B", whose reads and writes pass through this class's GetValue and SetValue to the same
 * WebTab. IsEmpty and Reset cover the own keys, both children and the scroll position, and
 * GetAltText turns a child's "[Default]" alt text into display text.
 */
using System;
using System.Globalization;
using System.Web.UI;
using System.ComponentModel;
using System.Drawing.Design;

namespace Infragistics.Web.UI.LayoutControls
{
    // 2 properties: Start, End
    // CssClass
    // AutoHide
    public class TabScrollButtons
    {
        /// <summary>
        /// Own keys, rebuilt by Reset and IsEmpty as "TSB" + i for i below NumberOfProps. Children
        /// write prefixed keys such as "ATSB0", so these names do not clash with theirs.
        /// </summary>
        private const string CssClassID = "TSB0";
        private const string StartSpeedID = "TSB1";
        private const string EndSpeedID = "TSB2";
        private const string AutoHideID = "TSB3";

        private const int NumberOfProps = 4;

        /// <summary>
        /// Empty-string defaults for the two speeds, and the inclusive range 30 to 3000 that both
        /// speed setters clamp to.
        /// </summary>
        private const int StartSpeedDefault = 60;
        private const int EndSpeedDefault = 300;
        private const int MinSpeed = 30;
        private const int MaxSpeed = 3000;

        /// <summary>
        /// AutoHide is stored inverted, so its default of true corresponds to an empty key.
        /// </summary>
        private const bool AutoHideDefault = true;

        private WebTab _owner;
        // children
        private TabScrollButton _previousButton = null;
        /// <summary>
        /// The children stay null until first read through PreviousButton or NextButton.
        /// </summary>
        private TabScrollButton _nextButton = null;

        internal TabScrollButtons(WebTab owner)
        {
            _owner = owner;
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
        [LocalizedDescription("LD_TabScrollButtons_P_CssClass")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string CssClass
        {
            get { return GetValue(CssClassID); }
            set { SetValue(CssClassID, value); }
        }

        /// <summary>
        /// Setting 20 stores "30", setting 5000 stores "3000", and setting 60 stores an empty
        /// string that reads back as 60.
        /// </summary>
        [LocalizedDescription("LD_TabScrollButtons_P_StartSpeed")]
        [NotifyParentProperty(true)]
        [DefaultValue(StartSpeedDefault)]
        public int StartSpeed
        {
            get
            {
                string val = GetValue(StartSpeedID);
                return val.Length > 0 ? Int32.Parse(val, CultureInfo.InvariantCulture) : StartSpeedDefault;
            }
            set
            {
                string val = String.Empty;
                if (value < MinSpeed)
                    value = MinSpeed;
                if (value > MaxSpeed)
                    value = MaxSpeed;
                if (value != StartSpeedDefault)
                    val = value.ToString(CultureInfo.InvariantCulture);
                SetValue(StartSpeedID, val);
            }
        }

        /// <summary>
        /// Same scheme with a default of 300: setting 300 clears the key, and setting 29 stores
        /// "30".
        /// </summary>
        [LocalizedDescription("LD_TabScrollButtons_P_EndSpeed")]
        [NotifyParentProperty(true)]
        [DefaultValue(EndSpeedDefault)]
        public int EndSpeed
        {
            get
            {
                string val = GetValue(EndSpeedID);
                return val.Length > 0 ? Int32.Parse(val, CultureInfo.InvariantCulture) : EndSpeedDefault;
            }
            set
            {
                string val = String.Empty;
                if (value < MinSpeed)
                    value = MinSpeed;
                if (value > MaxSpeed)
                    value = MaxSpeed;
                if (value != EndSpeedDefault)
                    val = value.ToString(CultureInfo.InvariantCulture);
                SetValue(EndSpeedID, val);
            }
        }
        [LocalizedDescription("LD_TabScrollButtons_P_AutoHide")]
        [NotifyParentProperty(true)]
        [DefaultValue(AutoHideDefault)]
        public bool AutoHide
        {
            get
            {
                string val = GetValue(AutoHideID);
                // Any non-empty stored string means false, so an unset key gives the default of
                // true.
                return val.Length <= 0;
            }
            set
            {
                // True clears the key and false writes "1", the reverse of the flag encoding
                // Enabled-style properties use.
                SetValue(AutoHideID, value ? "" : "1");
            }
        }
        /// <summary>
        /// Not stored under a TSB key: it reads and writes the owner's ScrollPosition and reads as
        /// 0 with no owner. Reset and IsEmpty still take it into account.
        /// </summary>
        [LocalizedDescription("LD_TabScrollButtons_P_ScrollPosition")]
        [NotifyParentProperty(true)]
        [DefaultValue(0)]
        public int ScrollPosition
        {
            get { return _owner == null ? 0 : _owner.ScrollPosition; }
            set { if (_owner != null) _owner.ScrollPosition = value; }
        }

        // children
        [LocalizedDescription("LD_TabScrollButtons_P_PreviousButton")]
        [NotifyParentProperty(true)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public TabScrollButton PreviousButton
        {
            get
            {
                // Prefix "A" keeps the previous button's keys apart from the next button's "B"
                // keys.
                if (_previousButton == null)
                    _previousButton = new TabScrollButton(this, "A");
                return _previousButton;
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool ShouldSerializePreviousButton()
        {
            // Checks the field rather than the property, so asking does not create the child; a
            // child that was never accessed counts as empty.
            if (_previousButton != null)
                return !_previousButton.IsEmpty;
            else
                return false;
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetPreviousButton()
        {
            // Resets the child only when it holds data, which also avoids creating it.
            if (ShouldSerializePreviousButton())
                PreviousButton.Reset();
        }
        [LocalizedDescription("LD_TabScrollButtons_P_NextButton")]
        [NotifyParentProperty(true)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public TabScrollButton NextButton
        {
            get
            {
                if (_nextButton == null)
                    _nextButton = new TabScrollButton(this, "B");
                return _nextButton;
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool ShouldSerializeNextButton()
        {
            if (_nextButton != null)
                return !_nextButton.IsEmpty;
            else
                return false;
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetNextButton()
        {
            if (ShouldSerializeNextButton())
                NextButton.Reset();
        }

        // util
        internal string GetValue(string id)
        {
            if (_owner == null)
                return string.Empty;

            return _owner.GetSubValue(id, string.Empty);
        }
        /// <summary>
        /// Passes the caller's fallback through to the owner, and returns that fallback itself when
        /// there is no owner.
        /// </summary>
        internal string GetValue(string id, string def)
        {
            if (_owner == null)
                return def;

            return _owner.GetSubValue(id, def);
        }
        internal void SetValue(string id, string val)
        {
            if (_owner == null)
                return;

            _owner.SetSubValue(id, val);
        }

        /// <summary>
        /// Returns the chosen button's alt text when it is not the marker, otherwise the localized
        /// resource, otherwise a fixed English phrase; left selects the previous button. With
        /// NextButton left at "[Default]" and no resource text, the result is "Scroll forward".
        /// </summary>
        internal string GetAltText(bool left, bool horiz)
        {
            string rtn = left ? PreviousButton.ImageAltText : NextButton.ImageAltText;
            if (!rtn.Equals("[Default]"))
                return rtn;

            rtn = SR.GetString(left ? "LD_TabScrollButton_PreviousImageAltText" : "LD_TabScrollButton_NextImageAltText");
            if (rtn != null && rtn.Length > 0)
                return rtn;

            return left ? "Scroll backward" : "Scroll forward";
        }

        public void Reset()
        {
            if (_owner == null)
                return;

            // Clears the own keys that hold data, then both children, then the owner's scroll
            // position. Each child reset is skipped when that child has nothing to clear.
            for (int i = 0; i < NumberOfProps; i++)
            {
                string val = GetValue("TSB" + i);
                if (val.Length > 0)
                    SetValue("TSB" + i, string.Empty);
            }

            ResetPreviousButton();
            ResetNextButton();

            ScrollPosition = 0;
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

                // Checks the own keys first, then the children, which are checked without being
                // created.
                for (int i = 0; i < NumberOfProps; i++)
                {
                    string val = GetValue("TSB" + i);
                    if (val.Length > 0)
                        return false;
                }

                if (ShouldSerializePreviousButton())
                    return false;
                if (ShouldSerializeNextButton())
                    return false;

                // A non-zero scroll position alone is enough to make the settings count as
                // non-empty.
                return ScrollPosition == 0;
            }
        }
    }
}
