using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Web.UI;
using Infragistics.Web.UI.Framework;

namespace Infragistics.Web.UI.EditorControls
{
    /// <summary>
    /// Encompasses properties, containing the names of the JavaScript functions invoked by the client-side events of the <see cref="WebSlider"/>.
    /// </summary>
    public class SliderClientEvents : ClientEventsBase
    {
        /// <summary>
        /// Equals the number of names in _namesLocal and the number of IDs from 3 to 23. Adding an
        /// event means changing this value, the names list and NumberOfProperties together.
        /// </summary>
        private const int NumberOfPropertiesLocal = 21;
        /// <summary>
        /// The owner is typed as WebSlider so that PostBackAction can read the slider's postback
        /// flags. trackViewState is passed on unchanged, so the base class decides whether handler
        /// names are kept in view state.
        /// </summary>
        internal protected SliderClientEvents(WebSlider owner, bool trackViewState)
            : base(owner, trackViewState)
        {
            // Registers this class's event names after the base constructor has run, so they sit
            // after whatever the base class registers in the shared index space.
            this.AddNames(_namesLocal);
        }

        /// <summary>
        /// The names are listed in the same order as the property IDs, starting at ID 3.
        /// "ButtonMouseDown" is first and maps to 3, and "Loaded" is last and maps to 23.
        /// Reordering this list or inserting a name out of place would break that mapping for every
        /// name that follows.
        /// </summary>
        private static string[] _namesLocal =
            new string[]{"ButtonMouseDown", "ButtonMouseOut", "ButtonMouseOver", "ThumbMouseDown", "ThumbMouseOut", "ThumbMouseOver", "ValueChanging", "ValueChanged", "TrackMouseDown", "TrackDoubleClick", "MarginMouseDown", "MarginDoubleClick", "TickmarkMouseDown", "TickmarkDoubleClick", "TickmarkLabelMouseDown", "TickmarkLabelDoubleClick", "Focus", "Blur", "KeyDown", "FormatValueLabel", "Loaded"};

        #region Public properties

        #region ButtonMouseDown
        /// <summary>
        /// IDs 0 to 2 are left to the base class. Each ID below is the index both GetProperty and
        /// SetProperty use, so two properties must never share one.
        /// </summary>
        private const int ButtonMouseDownID = 3;

        /// <summary>
        /// The name of client-side event handling function that is called when a <see cref="WebSlider"/> button receives a mousedown event.
        /// </summary>
        [Infragistics.Web.UI.Framework.SwitchToDesignView(true)]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderButtonMouseEventArgs" })]
        [LocalizedDescription("LD_SliderClientEvents_P_ButtonMouseDown")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string ButtonMouseDown
        {
            // Returns the stored function name. An unset handler is expected to read as empty,
            // which matches the DefaultValue of "" used in the designer.
            get { return GetProperty(ButtonMouseDownID); }
            // An empty value leaves the event without a browser-side handler.
            set { SetProperty(ButtonMouseDownID, value); }
        }
        #endregion //ButtonMouseDown

        #region ButtonMouseOut
        private const int ButtonMouseOutID = 4;

        /// <summary>
        /// The name of client-side event handling function that is called when the mouse is moved out of a <see cref="WebSlider"/> button.
        /// </summary>
        [Infragistics.Web.UI.Framework.SwitchToDesignView(true)]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderButtonMouseEventArgs" })]
        [LocalizedDescription("LD_SliderClientEvents_P_ButtonMouseOut")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string ButtonMouseOut
        {
            get { return GetProperty(ButtonMouseOutID); }
            set { SetProperty(ButtonMouseOutID, value); }
        }
        #endregion //ButtonMouseOut

        #region ButtonMouseOver
        private const int ButtonMouseOverID = 5;

        /// <summary>
        /// The name of client-side event handling function that is called when the mouse is moved over a <see cref="WebSlider"/> button.
        /// </summary>
        [Infragistics.Web.UI.Framework.SwitchToDesignView(true)]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderButtonMouseEventArgs" })]
        [LocalizedDescription("LD_SliderClientEvents_P_ButtonMouseOver")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string ButtonMouseOver
        {
            get { return GetProperty(ButtonMouseOverID); }
            set { SetProperty(ButtonMouseOverID, value); }
        }
        #endregion //ButtonMouseOver

        #region ThumbMouseDown
        private const int ThumbMouseDownID = 6;

        /// <summary>
        /// The name of client-side event handling function that is called when a <see cref="WebSlider"/> thumb receives a mousedown event.
        /// </summary>
        [Infragistics.Web.UI.Framework.SwitchToDesignView(true)]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderThumbMouseEventArgs" })]
        [LocalizedDescription("LD_SliderClientEvents_P_ThumbMouseDown")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string ThumbMouseDown
        {
            get { return GetProperty(ThumbMouseDownID); }
            set { SetProperty(ThumbMouseDownID, value); }
        }
        #endregion //ThumbMouseDown

        #region ThumbMouseOut
        private const int ThumbMouseOutID = 7;

        /// <summary>
        /// The name of client-side event handling function that is called when the mouse is moved out of a <see cref="WebSlider"/> thumb.
        /// </summary>
        [Infragistics.Web.UI.Framework.SwitchToDesignView(true)]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderThumbMouseEventArgs" })]
        [LocalizedDescription("LD_SliderClientEvents_P_ThumbMouseOut")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string ThumbMouseOut
        {
            get { return GetProperty(ThumbMouseOutID); }
            set { SetProperty(ThumbMouseOutID, value); }
        }
        #endregion //ThumbMouseOut

        #region ThumbMouseOver
        private const int ThumbMouseOverID = 8;

        /// <summary>
        /// The name of client-side event handling function that is called when the mouse is moved over a <see cref="WebSlider"/> thumb.
        /// </summary>
        [Infragistics.Web.UI.Framework.SwitchToDesignView(true)]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderThumbMouseEventArgs" })]
        [LocalizedDescription("LD_SliderClientEvents_P_ThumbMouseOver")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string ThumbMouseOver
        {
            get { return GetProperty(ThumbMouseOverID); }
            set { SetProperty(ThumbMouseOverID, value); }
        }
        #endregion //ThumbMouseOver

        #region ValueChanging
        /// <summary>
        /// Fires before the value changes. Unlike ValueChanged, it never causes a postback, because
        /// PostBackAction returns Off for it.
        /// </summary>
        private const int ValueChangingID = 9;

        ///<summary>
        /// The name of client-side event handling function that is called before <see cref="WebSlider.Value"/> property changes.
        /// </summary>
        [Infragistics.Web.UI.Framework.SwitchToDesignView(true)]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderValueChangingEventArgs" })]
        [LocalizedDescription("LD_SliderClientEvents_P_ValueChanging")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string ValueChanging
        {
            get { return GetProperty(ValueChangingID); }
            set { SetProperty(ValueChangingID, value); }
        }
        #endregion //ValueChanging

        #region ValueChanged
        /// <summary>
        /// PostBackAction compares against this constant. It is the only event whose firing can
        /// start a postback.
        /// </summary>
        private const int ValueChangedID = 10;

        ///<summary>
        /// The name of client-side event handling function that is called when the <see cref="WebSlider.Value"/> property has changed.
        /// </summary>
        [Infragistics.Web.UI.Framework.SwitchToDesignView(true)]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderValueChangedEventArgs" })]
        [LocalizedDescription("LD_SliderClientEvents_P_ValueChanged")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string ValueChanged
        {
            get { return GetProperty(ValueChangedID); }
            set { SetProperty(ValueChangedID, value); }
        }
        #endregion //ValueChanged

        #region TrackMouseDown
        private const int TrackMouseDownID = 11;

        /// <summary>
        /// The name of client-side event handling function that is called when a mousedown event occurs on the tracker.
        /// </summary>
        [Infragistics.Web.UI.Framework.SwitchToDesignView(true)]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderTrackMouseEventArgs" })]
        [LocalizedDescription("LD_SliderClientEvents_P_TrackMouseDown")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string TrackMouseDown
        {
            get { return GetProperty(TrackMouseDownID); }
            set { SetProperty(TrackMouseDownID, value); }
        }
        #endregion //TrackMouseDown

        #region TrackDoubleClick
        private const int TrackDoubleClickID = 12;

        /// <summary>
        /// The name of client-side event handling function that is called when a double-click event occurs on the tracker of the <see cref="WebSlider"/>.
        /// </summary>
        [Infragistics.Web.UI.Framework.SwitchToDesignView(true)]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderTrackMouseEventArgs" })]
        [LocalizedDescription("LD_SliderClientEvents_P_TrackDoubleClick")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string TrackDoubleClick
        {
            get { return GetProperty(TrackDoubleClickID); }
            set { SetProperty(TrackDoubleClickID, value); }
        }
        #endregion //TrackDoubleClick

        #region MarginMouseDown
        /// <summary>
        /// Reuses the button mouse event arguments in its ClientSideEventArguments, so a handler
        /// written for a button event has the same signature here.
        /// </summary>
        private const int MarginMouseDownID = 13;

        /// <summary>
        /// The name of client-side event handling function that is called when a mousedown event occurs on the margin of the <see cref="WebSlider"/>.
        /// </summary>
        [Infragistics.Web.UI.Framework.SwitchToDesignView(true)]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderButtonMouseEventArgs" })]
        [LocalizedDescription("LD_SliderClientEvents_P_MarginMouseDown")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string MarginMouseDown
        {
            get { return GetProperty(MarginMouseDownID); }
            set { SetProperty(MarginMouseDownID, value); }
        }
        #endregion //MarginMouseDown

        #region MarginDoubleClick
        /// <summary>
        /// Shares the button argument type, as MarginMouseDown does.
        /// </summary>
        private const int MarginDoubleClickID = 14;

        /// <summary>
        /// The name of client-side event handling function that is called when a double-click event occurs on the margin of the <see cref="WebSlider"/>.
        /// </summary>
        [Infragistics.Web.UI.Framework.SwitchToDesignView(true)]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderButtonMouseEventArgs" })]
        [LocalizedDescription("LD_SliderClientEvents_P_MarginDoubleClick")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string MarginDoubleClick
        {
            get { return GetProperty(MarginDoubleClickID); }
            set { SetProperty(MarginDoubleClickID, value); }
        }
        #endregion //MarginDoubleClick

        #region TickmarkMouseDown
        private const int TickmarkMouseDownID = 15;

        /// <summary>
        /// The name of client-side event handling function that is called when a <see cref="WebSlider"/> tickmark receives a mousedown event.
        /// </summary>
        [Infragistics.Web.UI.Framework.SwitchToDesignView(true)]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderTickmarkMouseEventArgs" })]
        [LocalizedDescription("LD_SliderClientEvents_P_TickmarkMouseDown")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string TickmarkMouseDown
        {
            get { return GetProperty(TickmarkMouseDownID); }
            set { SetProperty(TickmarkMouseDownID, value); }
        }
        #endregion //TickmarkMouseDown

        #region TickmarkDoubleClick
        private const int TickmarkDoubleClickID = 16;

        /// <summary>
        /// The name of client-side event handling function that is called when a double-click event occurs on a <see cref="WebSlider"/> tickmark.
        /// </summary>
        [Infragistics.Web.UI.Framework.SwitchToDesignView(true)]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderTickmarkMouseEventArgs" })]
        [LocalizedDescription("LD_SliderClientEvents_P_TickmarkDoubleClick")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string TickmarkDoubleClick
        {
            get { return GetProperty(TickmarkDoubleClickID); }
            set { SetProperty(TickmarkDoubleClickID, value); }
        }
        #endregion //TickmarkDoubleClick

        #region TickmarkLabelMouseDown
        /// <summary>
        /// Tickmark labels use the same argument type as the tickmarks themselves.
        /// </summary>
        private const int TickmarkLabelMouseDownID = 17;

        /// <summary>
        /// The name of client-side event handling function that is called when a <see cref="WebSlider"/> tickmark label receives a mousedown event.
        /// </summary>
        [Infragistics.Web.UI.Framework.SwitchToDesignView(true)]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderTickmarkMouseEventArgs" })]
        [LocalizedDescription("LD_SliderClientEvents_P_TickmarkLabelMouseDown")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string TickmarkLabelMouseDown
        {
            get { return GetProperty(TickmarkLabelMouseDownID); }
            set { SetProperty(TickmarkLabelMouseDownID, value); }
        }
        #endregion //TickmarkLabelMouseDown

        #region TickmarkLabelDoubleClick
        private const int TickmarkLabelDoubleClickID = 18;

        /// <summary>
        /// The name of client-side event handling function that is called when a double-click event occurs on a <see cref="WebSlider"/> tickmark label.
        /// </summary>
        [Infragistics.Web.UI.Framework.SwitchToDesignView(true)]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderTickmarkMouseEventArgs" })]
        [LocalizedDescription("LD_SliderClientEvents_P_TickmarkLabelDoubleClick")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string TickmarkLabelDoubleClick
        {
            get { return GetProperty(TickmarkLabelDoubleClickID); }
            set { SetProperty(TickmarkLabelDoubleClickID, value); }
        }
        #endregion //TickmarkLabelDoubleClick

        #region Focus
        private const int FocusID = 19;

        /// <summary>
        /// The name of client-side event handling function that is called when a <see cref="WebSlider"/> gets focus.
        /// </summary>
        [Infragistics.Web.UI.Framework.SwitchToDesignView(true)]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.EventArgs" })]
        [LocalizedDescription("LD_SliderClientEvents_P_Focus")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string Focus
        {
            get { return GetProperty(FocusID); }
            set { SetProperty(FocusID, value); }
        }
        #endregion //Focus

        #region Blur
        private const int BlurID = 20;

        /// <summary>
        /// The name of client-side event handling function that is called when the <see cref="WebSlider"/> loses focus.
        /// </summary>
        [Infragistics.Web.UI.Framework.SwitchToDesignView(true)]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.EventArgs" })]
        [LocalizedDescription("LD_SliderClientEvents_P_Blur")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string Blur
        {
            get { return GetProperty(BlurID); }
            set { SetProperty(BlurID, value); }
        }
        #endregion //Blur

        #region KeyDown
        /// <summary>
        /// Declared with the plain EventArgs type, so the designer offers no slider-specific
        /// arguments for key presses.
        /// </summary>
        private const int KeyDownID = 21;

        /// <summary>
        /// The name of client-side event handling function that is called when a keydown event occurs on the <see cref="WebSlider"/> when the control has focus.
        /// </summary>
        [Infragistics.Web.UI.Framework.SwitchToDesignView(true)]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.EventArgs" })]
        [LocalizedDescription("LD_SliderClientEvents_P_KeyDown")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string KeyDown
        {
            get { return GetProperty(KeyDownID);}
            set { SetProperty(KeyDownID, value); }
        }
        #endregion //KeyDown

        #region FormatValueLabel
        /// <summary>
        /// The handler is called while value labels are formatted and receives
        /// SliderFormatValueLabelEventArgs.
        /// </summary>
        private const int FormatValueLabelID = 22;

        /// <summary>
        /// The name of client-side event handling function that is called when the <see cref="WebSlider"/> is formatting the value labels.
        /// </summary>
        [Infragistics.Web.UI.Framework.SwitchToDesignView(true)]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderFormatValueLabelEventArgs" })]
        [LocalizedDescription("LD_SliderClientEvents_P_FormatValueLabel")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string FormatValueLabel
        {
            get { return GetProperty(FormatValueLabelID); }
            set { SetProperty(FormatValueLabelID, value); }
        }
        #endregion //FormatValueLabel

        #region Loaded
        /// <summary>
        /// The highest ID in this class. Any new event would take 24, and NumberOfProperties would
        /// then become 25.
        /// </summary>
        private const int LoadedID = 23;

        /// <summary>
        /// The name of client-side event handling function that is called after the theme is applied to the <see cref="WebSlider"/>.
        /// </summary>
        [Infragistics.Web.UI.Framework.SwitchToDesignView(true)]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.EventArgs" })]
        [LocalizedDescription("LD_SliderClientEvents_P_Loaded")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string Loaded
        {
            get { return GetProperty(LoadedID); }
            set { SetProperty(LoadedID, value); }
        }
        #endregion //Loaded

        #endregion //Public properties

        /// <summary>
        /// Decides, per event, whether firing it in the browser should also post the page back to
        /// the server. Only ValueChanged can do so, and its setting is read from the owning
        /// slider's AutoPostBackFlags at the time of the call, not stored here.
        /// </summary>
        protected override AutoPostBackFlag PostBackAction(int indexOfClientEventName)
        {
            // The cast assumes the owner is always a WebSlider, which the constructor's parameter
            // type makes sure of. The index compared is the property ID, so changing
            // ValueChangedID changes which event can post back.
            if (indexOfClientEventName == ValueChangedID)
                return ((WebSlider)this.Owner).AutoPostBackFlags.ValueChanged;

            // All other events, including ValueChanging, run in the browser only.
            return AutoPostBackFlag.Off;
        }

        /// <summary>
        /// Continues the base class's property count: the IDs here run from 3 to 23, so 24 is one
        /// past the highest index. A property added to this class needs the next free ID and this
        /// count raised by one, or its slot would fall outside the range the base class allots.
        /// </summary>
        protected new const int NumberOfProperties = 24;
    }
}
