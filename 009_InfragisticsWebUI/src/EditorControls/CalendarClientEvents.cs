using System;
using System.ComponentModel;
using Infragistics.Web.UI;
using Infragistics.Web.UI.Framework;

namespace Infragistics.Web.UI.EditorControls
{
	/// <summary>	  
	/// <p class="body">Options used to configure the events related to the flow of the calendar.</p>
	/// </summary>
	/// <seealso cref="Infragistics.Web.UI.EditorControls.WebMonthCalendar"/>
	public class CalendarClientEvents : ClientEventsBase
	{
		
		
		/// <summary>
		/// Event IDs start at 3 and run contiguously to 18, leaving 0 to 2 to the base class; 16
		/// local IDs plus 3 base ones gives NumberOfProperties = 19.
		/// </summary>
		private const int VisibleMonthChangingID = 3;
		private const int VisibleMonthChangedID = 4;	
		private const int SelectionChangingID = 5;
		private const int SelectionChangedID = 6;
		private const int RenderDayID = 7;
		private const int MouseDownID = 8;
		private const int MouseOverID = 9;
		private const int MouseOutID = 10;
		private const int KeyDownID = 11;
		private const int FocusID = 12;
		private const int BlurID = 13;		
		private const int ListOpeningID = 14;
		private const int ListOpenedID = 15;
		private const int ListClosingID = 16;
		private const int ListClosedID = 17;
		private const int ListAnimationStoppedID = 18;
		
		// this is the # of props we handle in this location
		private const int NumberOfPropertiesLocal = 16;
		// all the props of this class plus the base class
		protected const int NumberOfProperties = 19;
		
		/// <summary>
		/// Order must match the ID constants: entry 0 pairs with ID 3, entry 15 with ID 18, so a
		/// name inserted or moved here maps every later property to the wrong event name.
		/// </summary>
		private static string[] _namesLocal = new string[] {     			
			"VisibleMonthChanging",
			"VisibleMonthChanged",
			"SelectionChanging",
			"SelectionChanged",
			"RenderDay",
			"MouseDown",
			"MouseOver",
			"MouseOut",
			"KeyDown",
			"Focus",
			"Blur",			
			"ListOpening",
			"ListOpened",
			"ListClosing",
			"ListClosed",
			"ListAnimationStopped"			
		};
 
		/// <summary>
		/// Constructor for the client events class.
		/// </summary>	
		/// <param name="owner">Owner of client events.</param>
		/// <param name="trackViewState">Indicates whether viewstate is tracked.</param>	
		protected internal CalendarClientEvents(
			WebMonthCalendar owner,
			bool trackViewState ) : base( owner, trackViewState )
		{
			// Registers the local names after the base names, which is what lets local index 0
			// line up with ID 3.
			AddNames(_namesLocal);
		}



		/// <summary>
		/// Client - side event that is raised when the visible month is changing.
		/// </summary>
		[LocalizedDescription("LD_CalendarClientEvents_VisibleMonthChanging")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[SwitchToDesignView( true )]
		[ClientSideEventArguments(new string[] {"sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.VisibleMonthChangingEventArgs"}) ]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string VisibleMonthChanging
		{
			// An unset handler comes back as the empty string named by DefaultValue, so the
			// designer treats it as unchanged.
			get{ return GetProperty( VisibleMonthChangingID ); }
			set{ SetProperty( VisibleMonthChangingID, value ); }
		}

		/// <summary>
		/// Client - side event that is raised when the visible month is changed.
		/// </summary>
		[LocalizedDescription("LD_CalendarClientEvents_VisibleMonthChanged")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[SwitchToDesignView( true )]
		[ClientSideEventArguments(new string[] {"sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.VisibleMonthChangedEventArgs"}) ]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string VisibleMonthChanged
		{
			get{ return GetProperty( VisibleMonthChangedID ); }
			set{ SetProperty( VisibleMonthChangedID, value ); }
		}

		/// <summary>
		/// Client - side event that is raised when the selection is changing.
		/// </summary>
		[LocalizedDescription("LD_CalendarClientEvents_SelectionChanging")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[SwitchToDesignView( true )]
		[ClientSideEventArguments(new string[] {"sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.CalendarSelectionChangingEventArgs"}) ]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string SelectionChanging
		{
			get{ return GetProperty( SelectionChangingID ); }
			set{ SetProperty( SelectionChangingID, value ); }
		}

		/// <summary>
		/// Client - side event that is raised when the selection is changed.
		/// </summary>
		[LocalizedDescription("LD_CalendarClientEvents_SelectionChanged")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[SwitchToDesignView( true )]
		[ClientSideEventArguments(new string[] {"sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.CalendarSelectionChangedEventArgs"}) ]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string SelectionChanged
		{
			get{ return GetProperty( SelectionChangedID ); }
			set{ SetProperty( SelectionChangedID, value ); }
		}

		/// <summary> 
		/// Associates a JavaScript function with the <see cref="WebMonthCalendar.RenderDay">RenderDay</see> event, which occurs just prior to rendering the individual day item.
		/// </summary>		
		[LocalizedDescription("LD_CalendarClientEvents_RenderDay")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[SwitchToDesignView( true )]
		[ClientSideEventArguments(new string[] {"sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.CalendarRenderDayEventArgs"}) ]		
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string RenderDay
		{
			get{ return GetProperty( RenderDayID ); }
			set{ SetProperty( RenderDayID, value ); }
		}

		/// <summary>
		/// Client - side event that is raised when the WebMonthCalendar receives focus.
		/// </summary>
		[LocalizedDescription("LD_CalendarClientEvents_Focus")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[SwitchToDesignView( true )]
		[ClientSideEventArguments(new string[] {"sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.EventArgs"}) ]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string Focus
		{
			get{ return GetProperty( FocusID ); }
			set{ SetProperty( FocusID, value ); }
		}

		/// <summary>
		/// Client - side event that is raised when the WebMonthCalendar losses focus.
		/// </summary>		
		[LocalizedDescription("LD_CalendarClientEvents_Blur")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[SwitchToDesignView( true )]
		[ClientSideEventArguments(new string[] {"sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.EventArgs"}) ]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string Blur
		{
			// Same storage pattern as the other events: the value is the name of a client-side
			// function, kept by ID in the base class.
			get{ return GetProperty( BlurID );  }
			set{ SetProperty( BlurID, value ); }
		}

		/// <summary>
		/// Gets or sets the the name of a JavaScript function to be called when a key is pressed while <see cref="WebMonthCalendar"/> is the active control.
		/// </summary>
		[LocalizedDescription("LD_CalendarClientEvents_KeyDown")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[SwitchToDesignView( true )]
		[ClientSideEventArguments(new string[] {"sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.CancelEventArgs"}) ]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string KeyDown
		{
			get{ return GetProperty( KeyDownID ); }
			set{ SetProperty( KeyDownID, value ); }
		}

		/// <summary> 
		/// Gets or sets the the name of a JavaScript function to be raised when the user presses the left mouse button while the pointer is on the editor.
		/// </summary>
		[LocalizedDescription("LD_CalendarClientEvents_MouseDown")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[SwitchToDesignView( true )]
		[ClientSideEventArguments(new string[] {"sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.CancelEventArgs"}) ]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string MouseDown
		{
			get{ return GetProperty( MouseDownID ); }
			set{ SetProperty( MouseDownID, value ); }
		}

		/// <summary> 
		/// Gets or sets the the name of a JavaScript function to be called when the mouse pointer moves over the editor.
		/// </summary>
		[LocalizedDescription("LD_CalendarClientEvents_MouseOver")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[SwitchToDesignView( true )]
		[ClientSideEventArguments(new string[] {"sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.EventArgs"}) ]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string MouseOver
		{
			get{ return GetProperty( MouseOverID ); }
			set{ SetProperty( MouseOverID, value ); }
		}

		/// <summary>
		/// Gets or sets the the name of a JavaScript function to be called when the user moves the pointer outside the boundaries of <see cref="WebMonthCalendar"/>.
		/// </summary> 
		[LocalizedDescription("LD_CalendarClientEvents_MouseOut")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[SwitchToDesignView( true )]
		[ClientSideEventArguments(new string[] {"sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.EventArgs"}) ]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]		
		public string MouseOut
		{
			get{ return GetProperty( MouseOutID ); }
			set{ SetProperty( MouseOutID, value ); }
		}

		/// <summary>
		/// Client - side event that is raised before the list part of the calendar is opened.
		/// </summary>
		[LocalizedDescription("LD_CalendarClientEvents_ListOpening")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[SwitchToDesignView( true )]
		[ClientSideEventArguments(new string[] {"sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.CalendarListOpeningEventArgs"}) ]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string ListOpening
		{
			// The list events share the ID pattern; ListClosing and ListClosed both expect
			// CalendarListCloseEventArgs on the client.
			get{ return GetProperty( ListOpeningID ); }
			set{ SetProperty( ListOpeningID, value ); }
		}

		/// <summary>
		/// Client - side event that is raised when the list part of the calendar is opened.
		/// </summary>
		[LocalizedDescription("LD_CalendarClientEvents_ListOpened")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[SwitchToDesignView( true )]
		[ClientSideEventArguments(new string[] {"sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.CalendarListOpenedEventArgs"}) ]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string ListOpened
		{
			get{ return GetProperty( ListOpenedID ); }
			set{ SetProperty( ListOpenedID, value ); }
		}

		/// <summary>
		/// Client - side event that is raised when the list part of the calendar is closing.
		/// </summary>
		[LocalizedDescription("LD_CalendarClientEvents_ListClosing")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[SwitchToDesignView( true )]
		[ClientSideEventArguments(new string[] {"sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.CalendarListCloseEventArgs"}) ]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string ListClosing
		{
			get{ return GetProperty( ListClosingID ); }
			set{ SetProperty( ListClosingID, value ); }
		}

		/// <summary>
		/// Client - side event that is raised when the list part of the calendar is closed.
		/// </summary>
		[LocalizedDescription("LD_CalendarClientEvents_ListClosed")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[SwitchToDesignView( true )]
		[ClientSideEventArguments(new string[] {"sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.CalendarListCloseEventArgs"}) ]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string ListClosed
		{
			get{ return GetProperty( ListClosedID ); }
			set{ SetProperty( ListClosedID, value ); }
		}

		/// <summary>
		/// Client - side event that is raised when the animation the calendar list is stopped.
		/// </summary>
		[LocalizedDescription("LD_CalendarClientEvents_ListAnimationStopped")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[SwitchToDesignView( true )]
		[ClientSideEventArguments(new string[] {"sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.CalendarListAnimationStoppedEventArgs" })]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string ListAnimationStopped
		{
			// Last local ID; a new event needs the next ID, a name appended to _namesLocal and
			// both counts raised by one.
			get{ return GetProperty( ListAnimationStoppedID ); }
			set{ SetProperty( ListAnimationStoppedID, value ); }
		}
		
		/// <summary>
		/// Returns the server side event to use with AutoPostBack.
		/// </summary>
		/// <param name="indexOfClientEventName">Index of the corresponding client event name.</param>
		/// <returns>The associated server side event for autopostback.</returns>
		protected override AutoPostBackFlag PostBackAction( int indexOfClientEventName )
		{	
			
			// Only the two "changed" events can trigger a postback; the "changing" events, list
			// events and input events never do.
			switch (indexOfClientEventName)
			{
				// The owner is cast to WebMonthCalendar, which holds because the constructor only
				// accepts that type.
				case SelectionChangedID:
				{
					// Returns the selection-changed flag from the owning calendar's
					// AutoPostBackFlags setting.
					return ((WebMonthCalendar)Owner).AutoPostBackFlags.SelectionChanged;
				}				
				// Month navigation uses its own flag, so a page can post back on selection without
				// posting back on paging, or the other way round.
				case VisibleMonthChangedID:
				{
					return ((WebMonthCalendar)Owner).AutoPostBackFlags.VisibleMonthChanged;			
				}				
			}
			
			// Any other index, including base-class IDs and out-of-range values, falls back to no
			// postback.
			return AutoPostBackFlag.Off;
		}
	}
}
