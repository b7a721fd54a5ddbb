using System;
using System.ComponentModel;
using System.Drawing.Design;

using Infragistics.Web.UI.Framework;
using System.Web.UI;

namespace Infragistics.Web.UI.ListControls
{
    /// <summary>
    /// This class represents the client-side events exposed by the WebDropDown control.
    /// </summary>
    public class DropDownClientEvents : ClientEventsBase
    {
        #region Identifiers
            // Client Events
        private const int ItemMouseDownID                = 3;
        /// <summary>
        /// IDs run consecutively from 3 to 32 and follow the order of _namesLocal, so ItemMouseDown
        /// (3) pairs with the first name and ItemRendered (32) with the last. Inserting, removing
        /// or reordering an ID requires the same change in the name array, or handlers would be
        /// stored under the wrong event name.
        /// </summary>
        private const int ItemMouseOutID                 = 4;
        private const int ItemMouseOverID                = 5;
        private const int ValueChangingID                = 6;
        private const int ValueChangedID                 = 7;
        private const int FocusID                        = 8;
        private const int BlurID                         = 9;
        private const int SelectionChangingID            = 10;
        private const int SelectionChangedID             = 11;
        private const int DropDownClosingID              = 12;
        private const int DropDownOpeningID               = 13;
        private const int ItemsRequestedID               = 14;
        private const int AutoFilterStartedID            = 15;
        private const int AutoFilterStartingID           = 16;
        private const int DropDownClosedID               = 17;
        private const int DropDownOpenedID                = 18; 
        private const int InputMouseDownID               = 19;
        private const int InputMouseOutID                = 20;
        private const int InputMouseOverID               = 21;
        private const int InputKeyDownID                 = 22;
        private const int InputKeyUpID                   = 23;
        private const int ItemAddedID                    = 24;
        private const int ItemRemovedID                  = 25;
        private const int ItemInsertedID                 = 26;
        private const int ActivationChangingID           = 27;
        private const int ActivationChangedID            = 28;
        private const int DataBindingID                  = 29;
        private const int DataBoundID                    = 30; 
        private const int ItemRenderingID                = 31;
        private const int ItemRenderedID                = 32;
        /// <summary>
        /// Equals the number of entries in _namesLocal (30). Update it whenever an event is added
        /// or removed here.
        /// </summary>
        private const int NumberOfPropertiesLocal      = 30;
        /// <summary>
        /// One past the highest ID used here: first local ID 3 plus 30 local events gives 33. A
        /// derived class that adds its own events would start numbering at this value, so it must
        /// grow with every new event.
        /// </summary>
        protected const int NumberOfProperties          = 33;
        #endregion  //Identifiers

        #region Properties
        /// <summary>
        /// Represents the element names of this object.
        /// </summary>
        private static string[] _namesLocal = new string[]
        {
              "ItemMouseDown"
            , "ItemMouseOut"
            , "ItemMouseOver"
            , "ValueChanging"
            , "ValueChanged"
            , "Focus"
            , "Blur"
            , "SelectionChanging"
            , "SelectionChanged"
            , "DropDownClosing"
            , "DropDownOpening"
            , "ItemsRequested"
            , "AutoFilterStarted"
            , "AutoFilterStarting"
            , "DropDownClosed"
            , "DropDownOpened"
            , "InputMouseDown"
            , "InputMouseOut"
            , "InputMouseOver"
            , "InputKeyDown"
            , "InputKeyUp"
            , "ItemAdded"
            , "ItemRemoved"
            , "ItemInserted"
            , "ActivationChanging"
            , "ActivationChanged"
            , "DataBinding"
            , "DataBound"
            , "ItemRendering"
            , "ItemRendered"
        };
        #endregion

        #region Member Vars

        /// <summary>
        /// Kept so PostBackAction can read the owner's AutoPostBack and AutoPostBackFlags settings
        /// each time it is asked, rather than copying them when this object is created.
        /// </summary>
        private WebDropDown _dropDown;
        #endregion // Member Vars

        /// <summary>
        /// The owner is both passed to the base class and kept here as a WebDropDown.
        /// trackViewState is passed straight through to the base class.
        /// </summary>
        protected internal DropDownClientEvents( WebDropDown owner, bool trackViewState ) : base( owner, trackViewState )
        {
            // Registers the local names in the same order as the IDs 3 to 32. That order is what
            // lets each ID find its event name.
            this.AddNames( _namesLocal );
            _dropDown = owner;
        }





        /// <summary>
        /// Causes an attempt to prevent the Web Dropdown control's client-side default
        ///             ItemMouseDown behavior and simply raise this event.
        /// </summary>
		[LocalizedDescription( "LD_DD_CE_ItemMouseDown" )]
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" )]
        [SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        public string ItemMouseDown
        {
            get
            {
                // Every event property reads and writes its slot through its ID constant. A
                // property that is copied from another must have its ID changed too, or two
                // properties would share one stored handler name.
                return this.GetProperty( ItemMouseDownID );
            }

            set
            {
                // The value is the name of a browser-side script handler, not the script body. The
                // default is the empty string, as declared by DefaultValue.
                this.SetProperty( ItemMouseDownID, value );
            }
        }

        /// <summary>
        /// Causes an attempt to prevent the Web Dropdown control's client-side default
        ///             ItemMouseOut behavior and simply raise this event.
        /// </summary>
		[LocalizedDescription( "LD_DD_CE_ItemMouseOut" )]
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" )]
        [SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        public string ItemMouseOut
        {
            get
            {
                return this.GetProperty( ItemMouseOutID );
            }

            set
            {
                this.SetProperty( ItemMouseOutID, value );
            }
        }

        /// <summary>
        /// Causes an attempt to prevent the Web Dropdown control's client-side default
        ///             ItemMouseOver behavior and simply raise this event.
        /// </summary>
		[LocalizedDescription( "LD_DD_CE_ItemMouseOver" )]
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" )]
        [SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        public string ItemMouseOver
        {
            get
            {
                return this.GetProperty( ItemMouseOverID );
            }

            set
            {
                this.SetProperty( ItemMouseOverID, value );
            }
        }

        /// <summary>
        /// Causes an attempt to prevent the Web Dropdown control's client-side default
        ///             ValueChanging behavior and simply raise this event.
        /// </summary>
		[LocalizedDescription( "LD_DD_CE_ValueChanging" )]
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownEditEventArgs" )]
        [SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        public string ValueChanging
        {
            get
            {
                // ValueChanging and ValueChanged are the only events that receive
                // DropDownEditEventArgs together with the two AutoFilter events. Keep the
                // ClientSideEventArguments type aligned with the script that raises the event.
                return this.GetProperty( ValueChangingID );
            }

            set
            {
                this.SetProperty( ValueChangingID, value );
            }
        }

        /// <summary>
        /// Fires after the current selection changes 
        /// </summary>
		[LocalizedDescription( "LD_DD_CE_ValueChanged" )]
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownEditEventArgs" )]
        [SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        public string ValueChanged
        {
            get
            {
                // ValueChanged is one of only two events that PostBackAction can turn into a
                // postback. A handler named here runs in the browser whether or not the page is
                // then posted back.
                return this.GetProperty( ValueChangedID );
            }

            set
            {
                this.SetProperty( ValueChangedID, value );
            }
        }

        /// <summary>
        /// Fires after the control has been focused.
        /// </summary>
		[LocalizedDescription( "LD_DD_CE_Focus" )]
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" )]
        [SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        public string Focus
        {
            get
            {
                return this.GetProperty( FocusID );
            }

            set
            {
                this.SetProperty( FocusID, value );
            }
        }

        /// <summary>
        /// Fires after the control has lost focus.
        /// </summary>
		[LocalizedDescription( "LD_DD_CE_Blur" )]
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" )]
        [SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        public string Blur
        {
            get
            {
                return this.GetProperty( BlurID );
            }

            set
            {
                this.SetProperty( BlurID, value );
            }
        }

        /// <summary>
        /// Causes an attempt to prevent the Web Dropdown control's client-side default
        ///             InputKeyDown behavior and simply raise this event.
        /// </summary>
		[LocalizedDescription( "LD_DD_CE_InputKeyDown" )]
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" )]
        [SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        public string InputKeyDown
        {
            get
            {
                return this.GetProperty( InputKeyDownID );
            }

            set
            {
                this.SetProperty( InputKeyDownID, value );
            }
        }

        /// <summary>
        /// Causes an attempt to prevent the Web Dropdown control's client-side default
        ///             InputKeyUp behavior and simply raise this event.
        /// </summary>
		[LocalizedDescription( "LD_DD_CE_InputKeyUp" )]
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" )]
        [SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        public string InputKeyUp
        {
            get
            {
                return this.GetProperty( InputKeyUpID );
            }

            set
            {
                this.SetProperty( InputKeyUpID, value );
            }
        }

        /// <summary>
        /// Causes an attempt to prevent the Web Dropdown control's client-side default
        ///             SelectionChanging behavior and simply raise this event.
        /// </summary>
		[LocalizedDescription( "LD_DD_CE_SelectionChanging" )]
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownSelectionEventArgs" )]
        [SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        public string SelectionChanging
        {
            get
            {
                return this.GetProperty( SelectionChangingID );
            }

            set
            {
                this.SetProperty( SelectionChangingID, value );
            }
        }

        /// <summary>
        /// Fires asynchronously after the checked state is changed, providing
        /// an opportunity to interact with the successful selection.
        /// </summary>
		[LocalizedDescription( "LD_DD_CE_SelectionChanged" )]
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownSelectionEventArgs" )]
        [SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        public string SelectionChanged
        {
            get
            {
                // SelectionChanged is the other event PostBackAction may post back on. Unlike
                // ValueChanged, only AutoPostBackFlags.SelectionChanged controls it; the owner's
                // AutoPostBack switch has no effect on it.
                return this.GetProperty( SelectionChangedID );
            }

            set
            {
                this.SetProperty( SelectionChangedID, value );
            }
        }

        /// <summary>
        /// Causes an attempt to prevent the Web Dropdown control's client-side default
        ///             DropDownClosing behavior and simply raise this event.
        /// </summary>
		[LocalizedDescription( "LD_DD_CE_DropDownClosing" )]
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownContainerEventArgs" )]
        [SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        public string DropDownClosing
        {
            get
            {
                return this.GetProperty( DropDownClosingID );
            }

            set
            {
                this.SetProperty( DropDownClosingID, value );
            }
        }

        /// <summary>
        /// Causes an attempt to prevent the Web Dropdown control's client-side default
        ///             DropDownOpening behavior and simply raise this event.
        /// </summary>
		[LocalizedDescription( "LD_DD_CE_DropDownOpening" )]
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownContainerEventArgs" )]
        [SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        public string DropDownOpening
        {
            get
            {
                return this.GetProperty( DropDownOpeningID );
            }

            set
            {
                this.SetProperty( DropDownOpeningID, value );
            }
        }

        /// <summary>
        /// Causes an attempt to prevent the Web Dropdown control's client-side default
        ///             DropDownClosed behavior and simply raise this event.
        /// </summary>
		[LocalizedDescription( "LD_DD_CE_DropDownClosed" )]
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDropDown" , "eventArgs", "Infragistics.Web.UI.DropDownContainerEventArgs" )]
        [SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
		public string DropDownClosed
        {
            get
            {
                return this.GetProperty( DropDownClosedID );
            }

            set
            {
                this.SetProperty( DropDownClosedID, value );
            }
        }

        /// <summary>
        /// Causes an attempt to prevent the Web Dropdown control's client-side default
        ///             DropDownOpened behavior and simply raise this event.
        /// </summary>
		[LocalizedDescription( "LD_DD_CE_DropDownOpened" )]
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownContainerEventArgs")]
        [SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
		public string DropDownOpened
        {
            get
            {
                return this.GetProperty( DropDownOpenedID );
            }

            set
            {
                this.SetProperty( DropDownOpenedID, value );
            }
        }

        /// <summary>
        /// Fires when the current operation requires item data to be sent from the server
        /// This is the case when virtual paging is used to split the items in the web dropdown.
        /// A new request for data will be made and this event will be raised to allow its customization.
        /// </summary>
		[LocalizedDescription( "LD_DD_CE_ItemsRequested" )]
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" )]
        [SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        public string ItemsRequested
        {
            get
            {
                // This handler name is stored like any other. Whether items are actually requested
                // from the server is decided elsewhere, not by this property.
                return this.GetProperty( ItemsRequestedID );
            }

            set
            {
                this.SetProperty( ItemsRequestedID, value );
            }
        }

        /// <summary>
        /// Causes an attempt to prevent the Web Dropdown control's client-side default
        ///             AutoFilterStarted behavior and simply raise this event.
        /// </summary>
		[LocalizedDescription( "LD_DD_CE_AutoFilterStarted" )]
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownEditEventArgs" )]
        [SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        public string AutoFilterStarted
        {
            get
            {
                return this.GetProperty( AutoFilterStartedID );
            }

            set
            {
                this.SetProperty( AutoFilterStartedID, value );
            }
        }

        /// <summary>
        /// Causes an attempt to prevent the Web Dropdown control's client event AutoFilterStarting from being raised.
        /// </summary>
		[LocalizedDescription( "LD_DD_CE_AutoFilterStarting" )]
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDropDown" , "eventArgs", "Infragistics.Web.UI.DropDownEditEventArgs")]
        [SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        public string AutoFilterStarting
        {
            get
            {
                return this.GetProperty( AutoFilterStartingID );
            }

            set
            {
                this.SetProperty( AutoFilterStartingID, value );
            }
        }

        /// <summary>
        /// Causes an attempt to prevent the Web Dropdown control's client-side default
        ///             InputMouseDown behavior and simply raise this event.
        /// </summary>
		[LocalizedDescription( "LD_DD_CE_InputMouseDown" )]
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" )]
        [SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        public string InputMouseDown
        {
            get
            {
                return this.GetProperty( InputMouseDownID );
            }

            set
            {
                this.SetProperty( InputMouseDownID, value );
            }
        }

        /// <summary>
        /// Event fires when the mouse is moved over the input box of the combobox.
        /// </summary>
		[LocalizedDescription( "LD_DD_CE_InputMouseOver" )]
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" )]
        [SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        public string InputMouseOver
        {
            get
            {
                return this.GetProperty( InputMouseOverID );
            }

            set
            {
                this.SetProperty( InputMouseOverID, value );
            }
        }

        /// <summary>
        /// Event fires when the mouse moves out of the input portion of the control.
        /// </summary>
		[LocalizedDescription( "LD_DD_CE_InputMouseOut" )]
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" )]
        [SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        public string InputMouseOut
        {
            get
            {
                return this.GetProperty( InputMouseOutID );
            }

            set
            {
                this.SetProperty( InputMouseOutID, value );
            }
        }

        /// <summary>
        /// Event fires when an item is added successfully to the control.
        /// </summary>
		[LocalizedDescription( "LD_DD_CE_ItemAdded" )]
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" )]
        [SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        public string ItemAdded
        {
            get
            {
                return this.GetProperty( ItemAddedID );
            }

            set
            {
                this.SetProperty( ItemAddedID, value );
            }
        }

        /// <summary>
        /// Fires when an item is removed successfully from the control
        /// </summary>
		[LocalizedDescription( "LD_DD_CE_ItemRemoved" )]
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" )]
        [SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        public string ItemRemoved
        {
            get
            {
                return this.GetProperty( ItemRemovedID );
            }

            set
            {
                this.SetProperty( ItemRemovedID, value );
            }
        }

        /// <summary>
        /// Event fires when an item is inserted successfully into the control.
        /// </summary>
		[LocalizedDescription( "LD_DD_CE_ItemInserted" )]
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" )]
        [SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        public string ItemInserted
        {
            get
            {
                return this.GetProperty( ItemInsertedID );
            }

            set
            {
                this.SetProperty( ItemInsertedID, value );
            }
        }

        /// <summary>
        /// Causes an attempt to prevent the Web Dropdown control's client-side default
        ///             ActivationChanging behavior and simply raise this event.
        /// </summary>
		[LocalizedDescription( "LD_DD_CE_ActivationChanging" )]
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownActivationEventArgs" )]
        [SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        public string ActivationChanging
        {
            get
            {
                return this.GetProperty( ActivationChangingID );
            }

            set
            {
                this.SetProperty( ActivationChangingID, value );
            }
        }

        /// <summary>
        /// Fires asynchronously after the activation state is changed, providing
        /// an opportunity to interact with the successful activation change.
        /// </summary>
		[LocalizedDescription( "LD_DD_CE_ActivationChanged" )]
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownActivationEventArgs" )]
        [SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        public string ActivationChanged
        {
            get
            {
                return this.GetProperty( ActivationChangedID );
            }

            set
            {
                this.SetProperty( ActivationChangedID, value );
            }
        }

        /// <summary>
        /// Causes an attempt to prevent the Web Dropdown control's client-side default
        ///             DataBinding behavior and simply raise this event.
        /// </summary>
		[LocalizedDescription( "LD_DD_CE_DataBinding" )]
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" )]
        [SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        public string DataBinding
        {
            get
            {
                return this.GetProperty( DataBindingID );
            }

            set
            {
                this.SetProperty( DataBindingID, value );
            }
        }

        /// <summary>
        /// Fires after the control will complete load items from a datasource.
        /// </summary>
		[LocalizedDescription( "LD_DD_CE_DataBound" )]
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" )]
        [SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        public string DataBound
        {
            get
            {
                return this.GetProperty( DataBoundID );
            }

            set
            {
                this.SetProperty( DataBoundID, value );
            }
        }

        /// <summary>
        /// Fires during the render of every item. This event allows to customize the item 
        /// html and/or attributes rendered.
        /// </summary>
		[LocalizedDescription( "LD_DD_CE_ItemRendering" )]
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" )]
        [SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        public string ItemRendering
        {
            get
            {
                return this.GetProperty( ItemRenderingID );
            }

            set
            {
                this.SetProperty( ItemRenderingID, value );
            }
        }

        /// <summary>
        /// Fires after the render of every item. This event allows to customize the item html and/or attributes rendered after the item render has finished.
        /// </summary>
		[LocalizedDescription( "LD_DD_CE_ItemRendered" )]
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" )]
        [SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        public string ItemRendered
        {
            get
            {
                return this.GetProperty( ItemRenderedID );
            }

            set
            {
                this.SetProperty( ItemRenderedID, value );
            }
        }





        /// <summary>
        /// Determines the AutoPostBackFlag associated with the client-side event.
        /// </summary>
        /// <param name="indexOfClientEventName">Index of client event name.  (Note: this is the key and 
        /// index implicit to ClientEventsBase.)</param>
        /// <returns></returns>
        protected override AutoPostBackFlag PostBackAction( int indexOfClientEventName )
        {
			// AutoPostBack takes priority over the flag. When it is true, ValueChanged always
			// posts back, even if AutoPostBackFlags.ValueChanged is set to Off. When it is false,
			// the flag value is returned as it is.
			if ( _dropDown.AutoPostBack && indexOfClientEventName == ValueChangedID )
                return AutoPostBackFlag.On;
			else if ( indexOfClientEventName == ValueChangedID )
				return _dropDown.AutoPostBackFlags.ValueChanged;
			else if ( indexOfClientEventName == SelectionChangedID )
				return _dropDown.AutoPostBackFlags.SelectionChanged;

			// Reached for every ID other than ValueChanged and SelectionChanged, and also for any
			// out-of-range index, so such an index never causes a postback.
			return AutoPostBackFlag.Off;
        }
    }
}
