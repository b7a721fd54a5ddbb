using System;
using Infragistics.Web.UI.Framework;
using System.Drawing.Design;
using System.ComponentModel;

namespace Infragistics.Web.UI.EditorControls
{
	// CLASS: DatePickerClientEvents
	public class DatePickerClientEvents : TextEditorClientEvents
	{
		// MEMBERS
		#region Private Members

		#region Constants

		// ***following order is important, since it's used in getting/setting; the order is arbitrary, but the added item MUST be added at the end because of viewstate persistance ***
		//
		const int CalendarOpeningID						= 18;
		/// <summary>
		/// These start at 18, the base class NumberOfProperties, so they are appended after every
		/// TextEditorClientEvents slot and the inherited view-state layout stays the same.
		/// </summary>
		const int CalendarOpenedID						= 19;
		const int CalendarClosedID						= 20;
		const int CalendarAnimationStoppedID			= 21;
		/// <summary>
		/// Counts the four IDs 18 to 21; NumberOfProperties 22 equals 18 plus 4.
		/// </summary>
		const int NumberOfPropertiesLocal				= 4;
		//
		// NO OTHER PROPERTIES SHOULD BE ADDED BEFORE THIS COMMENT in this class that is EVER PROPAGATED TO AN EDITOR (theme mechanism): THAT IS ALL IN THIS CLASS!!!!!
		// NO OTHER PROPERTIES SHOULD BE ADDED BEFORE THIS COMMENT in this class that is EVER PROPAGATED TO AN EDITOR (theme mechanism): THAT IS ALL IN THIS CLASS!!!!!
		// NO OTHER PROPERTIES SHOULD BE ADDED BEFORE THIS COMMENT in this class that is EVER PROPAGATED TO AN EDITOR (theme mechanism): THAT IS ALL IN THIS CLASS!!!!!
		//
		// IF ANY PROPERTIES ARE GOING TO BE ADDED TO THE END OF THE VIEWSTATE ARRAY, THEY SHOULD BE ADDED *IN_A_DIFFERENTLY_NAMED_CLASS* THAT IS #DERIVED FROM THIS ONE, and simply appended to the viewstate in the derived class; unless they're just going to be added to the end of this class (which is historically correct), in which case they need to be appended to the last #defined property in this class; can only just once append stuff to the same class, but can safely #derive yet another class!!!!!!!
		// IF ANY PROPERTIES ARE GOING TO BE ADDED TO THE END OF THE VIEWSTATE ARRAY, THEY SHOULD BE ADDED *IN_A_DIFFERENTLY_NAMED_CLASS* THAT IS #DERIVED FROM THIS ONE, and simply appended to the viewstate in the derived class; unless they're just going to be added to the end of this class (which is historically correct), in which case they need to be appended to the last #defined property in this class; can only just once append stuff to the same class, but can safely #derive yet another class!!!!!!!
		//
		protected new const int NumberOfProperties = 22;

		#endregion // Constants

		#endregion // Private Members

		// CONSTRUCTORS
		#region Protected

		protected internal DatePickerClientEvents(WebDatePicker owner, bool trackViewState) : base(owner, trackViewState)
		{
			// override any local names with ones specified by a derived class
			this.AddNames(_namesLocal);
		}
		#endregion


		// PROPERTIES
		#region Public

		/// <summary>
		/// Client-side event handler that is called immediately before the calendar is opened.
		/// </summary>
		/// <remarks>
		/// <p class="body">
		/// When overriden in a derived class, this client side event handler is called
		/// immediately before the calendar is opened; the opening can be canceled.
		/// </p>
		/// </remarks>
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[LocalizedDescription("LD_DatePickerClientEvents_CalendarOpening")]
		[SwitchToDesignView(true)]
		[NotifyParentProperty(true)]
		[ClientSideEventArguments(new string[]{"sender", "Infragistics.Web.UI.WebDatePicker", "eventArgs", "Infragistics.Web.UI.CancelEventArgs"})]
		[DefaultValue("")]
		public string CalendarOpening
		{
			// Index 18 follows directly after the last base slot, CustomButtonClick (17).
			get { return GetProperty(CalendarOpeningID); }
			set { SetProperty(CalendarOpeningID, value); }
		}

		/// <summary>
		/// Client-side event handler that is called when the calendar has been opened.
		/// </summary>
		/// <remarks>
		/// <p class="body">
		/// When overriden in a derived class, this client side event handler is called when the calendar
		/// has been opened and is being shown with possible animation.
		/// </p>
		/// </remarks>
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[LocalizedDescription("LD_DatePickerClientEvents_CalendarOpened")]
		[SwitchToDesignView(true)]
		[NotifyParentProperty(true)]
		[ClientSideEventArguments(new string[]{"sender", "Infragistics.Web.UI.WebDatePicker", "eventArgs", "Infragistics.Web.UI.EventArgs"})]
		[DefaultValue("")]
		public string CalendarOpened
		{
			get { return GetProperty(CalendarOpenedID); }
			set { SetProperty(CalendarOpenedID, value); }
		}

		/// <summary>
		/// Client-side event handler that is called right after the calendar is closed.
		/// </summary>
		/// <remarks>
		/// <p class="body">
		/// When overriden in a derived class, this client side event handler is called
		/// right after the calendar has been closed.
		/// </p>
		/// </remarks>
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[LocalizedDescription("LD_DatePickerClientEvents_CalendarClosed")]
		[SwitchToDesignView(true)]
		[NotifyParentProperty(true)]
		[ClientSideEventArguments(new string[]{"sender", "Infragistics.Web.UI.WebDatePicker", "eventArgs", "Infragistics.Web.UI.TextEditorValueChangingEventArgs"})]
		[DefaultValue("")]
		public string CalendarClosed
		{
			get { return GetProperty(CalendarClosedID); }
			set { SetProperty(CalendarClosedID, value); }
		}

		/// <summary>
		/// Client-side event handler that is called after the calendar's animation has stopped.
		/// </summary>
		/// <remarks>
		/// <p class="body">
		/// When overriden in a derived class, this client side event handler is called
		/// after the opening or closing animation of the calendar has stopped.
		/// </p>
		/// </remarks>
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[LocalizedDescription("LD_DatePickerClientEvents_CalendarAnimationStopped")]
		[SwitchToDesignView(true)]
		[NotifyParentProperty(true)]
		[ClientSideEventArguments(new string[]{"sender", "Infragistics.Web.UI.WebDatePicker", "eventArgs", "Infragistics.Web.UI.DatePickerAnimationStoppedEventArgs"})]
		[DefaultValue("")]
		public string CalendarAnimationStopped
		{
			get { return GetProperty(CalendarAnimationStoppedID); }
			set { SetProperty(CalendarAnimationStoppedID, value); }
		}
		#endregion


		#region Private Members

		/// <summary>
		/// Order must match IDs 18 to 21; the base constructor runs first and adds its own names
		/// before these are added.
		/// </summary>
		private static string[] _namesLocal =
			new string[]{"CalendarOpening", "CalendarOpened", "CalendarClosed", "CalendarAnimationStopped"};

		#endregion // Private Members
	}
}
