using System.Web.UI;
using System.Drawing.Design;
using Infragistics.Web.UI.Framework;
using System.ComponentModel;

namespace Infragistics.Web.UI.EditorControls
{
	// CLASS: TextEditorClientEvents
	public class TextEditorClientEvents : ClientEventsBase
	{
		// MEMBERS
		#region Private Members

		#region Constants

		// ***following order is important, since it's used in getting/setting; the order is arbitrary, but the added item MUST be added at the end because of viewstate persistance ***
		//
		const int ValueChangingID						= 3;
		/// <summary>
		/// These indexes continue from 3, below which the slots are taken by ClientEventsBase; they
		/// address the view-state array, so an existing value must never be renumbered.
		/// </summary>
		const int ValueChangedID						= 4;
		const int TextChangedID							= 5;
		const int KeyDownID								= 6;
		const int KeyPressID							= 7;
		const int KeyUpID								= 8;
		const int MouseDownID							= 9;
		const int MouseUpID								= 10;
		const int MouseMoveID							= 11;
		const int MouseOutID							= 12;
		const int FocusID								= 13;
		const int BlurID								= 14;
		const int SpinID								= 15;
		const int InvalidValueID						= 16;
		const int CustomButtonClickID					= 17;
		/// <summary>
		/// Counts the fifteen IDs 3 to 17 and must match the length of _namesLocal.
		/// </summary>
		const int NumberOfPropertiesLocal				= 15;
		//
		// NO OTHER PROPERTIES SHOULD BE ADDED BEFORE THIS COMMENT in this class that is EVER PROPAGATED TO AN EDITOR (theme mechanism): THAT IS ALL IN THIS CLASS!!!!!
		// NO OTHER PROPERTIES SHOULD BE ADDED BEFORE THIS COMMENT in this class that is EVER PROPAGATED TO AN EDITOR (theme mechanism): THAT IS ALL IN THIS CLASS!!!!!
		// NO OTHER PROPERTIES SHOULD BE ADDED BEFORE THIS COMMENT in this class that is EVER PROPAGATED TO AN EDITOR (theme mechanism): THAT IS ALL IN THIS CLASS!!!!!
		//
		// IF ANY PROPERTIES ARE GOING TO BE ADDED TO THE END OF THE VIEWSTATE ARRAY, THEY SHOULD BE ADDED *IN_A_DIFFERENTLY_NAMED_CLASS* THAT IS #DERIVED FROM THIS ONE, and simply appended to the viewstate in the derived class; unless they're just going to be added to the end of this class (which is historically correct), in which case they need to be appended to the last #defined property in this class; can only just once append stuff to the same class, but can safely #derive yet another class!!!!!!!
		// IF ANY PROPERTIES ARE GOING TO BE ADDED TO THE END OF THE VIEWSTATE ARRAY, THEY SHOULD BE ADDED *IN_A_DIFFERENTLY_NAMED_CLASS* THAT IS #DERIVED FROM THIS ONE, and simply appended to the viewstate in the derived class; unless they're just going to be added to the end of this class (which is historically correct), in which case they need to be appended to the last #defined property in this class; can only just once append stuff to the same class, but can safely #derive yet another class!!!!!!!
		//
		protected const int NumberOfProperties = 18;
		
		#endregion // Constants

		#endregion // Private Members


		// CONSTRUCTORS
		#region Protected

		protected internal TextEditorClientEvents(WebTextEditor owner, bool trackViewState) : base(owner, trackViewState)
		{
			// override any local names with ones specified by a derived class
			this.AddNames(_namesLocal);
		}
		#endregion


		// PROPERTIES
		#region Public

		/// <summary>
		/// Client-side event handler that is called before the value of the WebTextEditor changes.
		/// </summary>
		/// <remarks>
		/// <p class="body">
		/// When overriden in a derived class, the clientside event handler would be called
		/// immediately before the WebTextEditor updates its value with the new
		/// value indicated by the user.
		/// </p>
		/// </remarks>
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[LocalizedDescription("LD_TextEditorClientEvents_ValueChanging")]
		[SwitchToDesignView(true)]
		[NotifyParentProperty(true)]
		[ClientSideEventArguments(new string[]{"sender", "Infragistics.Web.UI.WebTextEditor", "eventArgs", "Infragistics.Web.UI.TextEditorValueChangingEventArgs"})]
		[DefaultValue("")]
		public string ValueChanging
		{
			// The getter and setter pass the index into the shared property array of the base
			// class; the same index feeds PostBackAction.
			get { return GetProperty(ValueChangingID); }
			set { SetProperty(ValueChangingID, value); }
		}

		/// <summary>
		/// Client-side event handler that is called after the value of the a WebTextEditor element has changed.
		/// </summary>
		/// <remarks>
		/// When overriden in a derived class, the clientside event handler would be called after the shown 
		/// value has been updated to the new value.
		/// </remarks>
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[LocalizedDescription("LD_TextEditorClientEvents_ValueChanged")]
		[SwitchToDesignView(true)]
		[NotifyParentProperty(true)]
		[ClientSideEventArguments(new string[]{"sender", "Infragistics.Web.UI.WebTextEditor", "eventArgs", "Infragistics.Web.UI.TextEditorValueChangedEventArgs"})]
		[DefaultValue("")]
		public string ValueChanged
		{
			get { return GetProperty(ValueChangedID); }
			set { SetProperty(ValueChangedID, value); }
		}

		/// <summary>
		/// Client-side event handler that is called after the text of the WebTextEditor's textfield element has changed.
		/// </summary>
		/// <remarks>
		/// <p class="body">
		/// When overriden in a derived class, the clientside event handler would be called after the text of the WebTextEditor's textfield element has changed.
		/// </p>
		/// </remarks>
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[LocalizedDescription("LD_TextEditorClientEvents_TextChanged")]
		[SwitchToDesignView(true)]
		[NotifyParentProperty(true)]
		[ClientSideEventArguments(new string[]{"sender", "Infragistics.Web.UI.WebTextEditor", "eventArgs", "Infragistics.Web.UI.TextEditorTextChangedEventArgs"})]
		[DefaultValue("")]
		public string TextChanged
		{
			get { return GetProperty(TextChangedID); }
			set { SetProperty(TextChangedID, value); }
		}

		/// <summary>
		/// Client-side event handler that is called when a keydown event occurs in the WebTextEditor's textfield element.
		/// </summary>
		/// <remarks>
		/// <p class="body">
		/// When overriden in a derived class, the clientside event handler would be called when a keydown event occurs in the WebTextEditor's textfield element.
		/// </p>
		/// </remarks>
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[LocalizedDescription("LD_TextEditorClientEvents_KeyDown")]
		[SwitchToDesignView(true)]
		[NotifyParentProperty(true)]
		[ClientSideEventArguments(new string[]{"sender", "Infragistics.Web.UI.WebTextEditor", "eventArgs", "Infragistics.Web.UI.TextEditorKeyEventArgs"})]
		[DefaultValue("")]
		public string KeyDown
		{
			get { return GetProperty(KeyDownID); }
			set { SetProperty(KeyDownID, value); }
		}

		/// <summary>
		/// Client-side event handler that is called when a keypressed event occurs in the WebTextEditor's textfield element.
		/// </summary>
		/// <remarks>
		/// <p class="body">
		/// When overriden in a derived class, the clientside event handler would be called when a keypressed event occurs in the WebTextEditor's textfield element.
		/// </p>
		/// </remarks>
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[LocalizedDescription("LD_TextEditorClientEvents_KeyPress")]
		[SwitchToDesignView(true)]
		[NotifyParentProperty(true)]
		[ClientSideEventArguments(new string[]{"sender", "Infragistics.Web.UI.WebTextEditor", "eventArgs", "Infragistics.Web.UI.TextEditorKeyPressEventArgs"})]
		[DefaultValue("")]
		public string KeyPress
		{
			get { return GetProperty(KeyPressID); }
			set { SetProperty(KeyPressID, value); }
		}

		/// <summary>
		/// Client-side event handler that is called when the user has released a key for a WebTextEditor.
		/// </summary>
		/// <remarks>
		/// <p class="body">
		/// When overriden in a derived class, the clientside event handler would be called when the user has released a key for a WebTextEditor
		/// </p>
		/// </remarks>
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[LocalizedDescription("LD_TextEditorClientEvents_KeyUp")]
		[SwitchToDesignView(true)]
		[NotifyParentProperty(true)]
		[ClientSideEventArguments(new string[]{"sender", "Infragistics.Web.UI.WebTextEditor", "eventArgs", "Infragistics.Web.UI.TextEditorKeyEventArgs"})]
		[DefaultValue("")]
		public string KeyUp
		{
			get { return GetProperty(KeyUpID); }
			set { SetProperty(KeyUpID, value); }
		}

		/// <summary>
		/// Client-side event handler that is called when the WebTextEditor has received focus.
		/// </summary>
		/// <remarks>
		/// <p class="body">
		/// When overriden in a derived class, the clientside event handler would be called when the WebTextEditor has received focus.
		/// </p>
		/// </remarks>
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[LocalizedDescription("LD_TextEditorClientEvents_Focus")]
		[SwitchToDesignView(true)]
		[NotifyParentProperty(true)]
		[ClientSideEventArguments(new string[]{"sender", "Infragistics.Web.UI.WebTextEditor", "eventArgs", "Infragistics.Web.UI.EventArgs"})]
		[DefaultValue("")]
		public string Focus
		{
			get { return GetProperty(FocusID); }
			set { SetProperty(FocusID, value); }
		}

		/// <summary>
		/// Client-side event handler that is called when the WebTextEditor has lost focus.
		/// </summary>
		/// <remarks>
		/// <p class="body">
		/// When overriden in a derived class, the clientside event handler would be called when the WebTextEditor has lost focus.
		/// </p>
		/// </remarks>
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[LocalizedDescription("LD_TextEditorClientEvents_Blur")]
		[SwitchToDesignView(true)]
		[NotifyParentProperty(true)]
		[ClientSideEventArguments(new string[]{"sender", "Infragistics.Web.UI.WebTextEditor", "eventArgs", "Infragistics.Web.UI.EventArgs"})]
		[DefaultValue("")]
		public string Blur
		{
			get { return GetProperty(BlurID); }
			set { SetProperty(BlurID, value); }
		}

		/// <summary>
		/// Client-side event handler that is called when the WebTextEditor's spin buttons are clicked.
		/// </summary>
		/// <remarks>
		/// <p class="body">
		///Client-side event handler that is called when the WebTextEditor's spin buttons are clicked (only available for WebNumericEditor, -Percent and -Currency).
		/// </p>
		/// </remarks>
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[LocalizedDescription("LD_TextEditorClientEvents_Spin")]
		[SwitchToDesignView(true)]
		[NotifyParentProperty(true)]
		[ClientSideEventArguments(new string[]{"sender", "Infragistics.Web.UI.WebTextEditor", "eventArgs", "Infragistics.Web.UI.TextEditorSpinEventArgs"})]
		[DefaultValue("")]
		public string Spin
		{
			get { return GetProperty(SpinID); }
			set { SetProperty(SpinID, value); }
		}

		/// <summary>
		/// Client-side event handler that is called when the textfield becomes empty or an attempt to type an invalid value in the WebTextEditor has been made.
		/// </summary>
		/// <remarks>
		/// <p class="body">
		/// When overriden in a derived class, the clientside event handler would be called whenever the textfield becomes empty (WebTextEditor only), or an attempt to
		/// enter an invalid value has been performed.
		/// </p>
		/// </remarks>
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[LocalizedDescription("LD_TextEditorClientEvents_InvalidValue")]
		[SwitchToDesignView(true)]
		[NotifyParentProperty(true)]
		[ClientSideEventArguments(new string[]{"sender", "Infragistics.Web.UI.WebTextEditor", "eventArgs", "Infragistics.Web.UI.EventArgs"})]
		[DefaultValue("")]
		public string InvalidValueEntered
		{
			get { return GetProperty(InvalidValueID); }
			set { SetProperty(InvalidValueID, value); }
		}

		/// <summary>
		/// Client-side event handler that is called when a mouse button has been pressed over one of the WebTextEditor's elements.
		/// </summary>
		/// <remarks>
		/// <p class="body">
		/// When overriden in a derived class, the clientside event handler would be called whenever a mouse button has been pressed
		/// over one of the WebTextEditor's elements, including the custom button.
		/// </p>
		/// </remarks>
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[LocalizedDescription("LD_TextEditorClientEvents_MouseDown")]
		[SwitchToDesignView(true)]
		[NotifyParentProperty(true)]
		[ClientSideEventArguments(new string[]{"sender", "Infragistics.Web.UI.WebTextEditor", "eventArgs", "Infragistics.Web.UI.CancelEventArgs"})]
		[DefaultValue("")]
		public string MouseDown
		{
			get { return GetProperty(MouseDownID); }
			set { SetProperty(MouseDownID, value); }
		}

		/// <summary>
		/// Client-side event handler that is called when the mouse button is released over a WebTextEditor element.
		/// </summary>
		/// <remarks>
		/// <p class="body">
		/// When overriden in a derived class, the clientside event handler would be called whenever the mouse button is released over a WebTextEditor element, including the custom button.
		/// </p>
		/// </remarks>
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[LocalizedDescription("LD_TextEditorClientEvents_MouseUp")]
		[SwitchToDesignView(true)]
		[NotifyParentProperty(true)]
		[ClientSideEventArguments(new string[]{"sender", "Infragistics.Web.UI.WebTextEditor", "eventArgs", "Infragistics.Web.UI.EventArgs"})]
		[DefaultValue("")]
		public string MouseUp
		{
			get { return GetProperty(MouseUpID); }
			set { SetProperty(MouseUpID, value); }
		}

		/// <summary>
		/// Client-side event handler that is called when the mouse is moved over a WebTextEditor element.
		/// </summary>
		/// <remarks>
		/// <p class="body">
		/// When overriden in a derived class, the clientside event handler would be called whenever the mouse is moved over a WebTextEditor element, including the custom button
		/// or the version label.
		/// </p>
		/// </remarks>
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[LocalizedDescription("LD_TextEditorClientEvents_MouseMove")]
		[SwitchToDesignView(true)]
		[NotifyParentProperty(true)]
		[ClientSideEventArguments(new string[]{"sender", "Infragistics.Web.UI.WebTextEditor", "eventArgs", "Infragistics.Web.UI.EventArgs"})]
		[DefaultValue("")]
		public string MouseMove
		{
			get { return GetProperty(MouseMoveID); }
			set { SetProperty(MouseMoveID, value); }
		}

		/// <summary>
		/// Client-side event handler that is called when the mouse has left one of the WebTextEditor's elements.
		/// </summary>
		/// <remarks>
		/// <p class="body">
		/// When overriden in a derived class, the clientside event handler would be called whenever the mouse has left one of the WebTextEditor's elements, including the custom button.
		/// </p>
		/// </remarks>
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[LocalizedDescription("LD_TextEditorClientEvents_MouseOut")]
		[SwitchToDesignView(true)]
		[NotifyParentProperty(true)]
		[ClientSideEventArguments(new string[]{"sender", "Infragistics.Web.UI.WebTextEditor", "eventArgs", "Infragistics.Web.UI.EventArgs"})]
		[DefaultValue("")]
		public string MouseOut
		{
			get { return GetProperty(MouseOutID); }
			set { SetProperty(MouseOutID, value); }
		}

		/// <summary>
		/// Client-side event handler that is called when the custom button is clicked.
		/// </summary>
		/// <remarks>
		/// <p class="body">
		/// When overriden in a derived class, the clientside event handler would be called whenever the custom button is clicked.
		/// </p>
		/// </remarks>
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[LocalizedDescription("LD_TextEditorClientEvents_CustomButton")]
		[SwitchToDesignView(true)]
		[NotifyParentProperty(true)]
		[ClientSideEventArguments(new string[]{"sender", "Infragistics.Web.UI.WebTextEditor", "eventArgs", "Infragistics.Web.UI.CancelEventArgs"})]
		[DefaultValue("")]
		public string CustomButtonClick
		{
			get { return GetProperty(CustomButtonClickID); }
			set { SetProperty(CustomButtonClickID, value); }
		}
		#endregion // Public


		// METHODS
		#region Protected

		protected override AutoPostBackFlag PostBackAction(int indexOfClientEventName)
		{
			// Only ValueChanged and CustomButtonClick can trigger an automatic postback, and they
			// follow the owner's AutoPostBackFlags; every other event returns Off.
			switch (indexOfClientEventName)
			{
				case ValueChangedID:
					// The cast assumes the owner is a WebTextEditor, which the constructor
					// requires.
					return ((WebTextEditor)this.Owner).AutoPostBackFlags.ValueChanged;
				case CustomButtonClickID:
					return ((WebTextEditor)this.Owner).AutoPostBackFlags.CustomButtonClick;
			}
			return AutoPostBackFlag.Off;
		}
		#endregion


		#region Private Members

		/// <summary>
		/// Names sit in ID order starting at ValueChangingID (3), so a name's position plus 3 gives
		/// its index; the client name "InvalidValue" differs from the property name
		/// InvalidValueEntered.
		/// </summary>
		private static string[] _namesLocal =
			new string[]{"ValueChanging", "ValueChanged", "TextChanged", "KeyDown", "KeyPress", "KeyUp", 
							"MouseDown", "MouseUp", "MouseMove", "MouseOut", "Focus", "Blur", 
							"Spin", "InvalidValue", "CustomButtonClick"};

		#endregion // Private Members

	}
}
