using System.ComponentModel;
using System.Drawing.Design;
using System.Web;
using System.Web.UI;
using Infragistics.Web.ClientUI.Base;
using Infragistics.Web.ClientUI.Base.Framework;
using Infragistics.Web.ClientUI.Base.Localization;
using Infragistics.Web.ClientUI.Base.Framework.Licensing;
using Infragistics.JScript;
using Infragistics.Web.UI.Editor;
using Infragistics.Web.UI;
using Infragistics.Web.UI.Framework;
using System.Resources;
using Infragistics.Excel;
using Infragistics.Web.UI.GridControls;
using Infragistics.Web.UI.DataPresenter;
using Infragistics.Web.UI.LayoutControls;

namespace Infragistics.Web.UI.GridControls
{	
	/// <summary>
	/// Class containing the client side events.
	/// </summary>
	public class GridClientEvents : ClientEventsBase
	{  
		#region Constants
		/// <summary>
		/// The IDs are slots in the base property store and must stay contiguous from 3 to 17 to
		/// match the order of _namesLocal. Slots 0 to 2 fall outside this class's range.
		/// </summary>
		private const int KeyDownID = 3;
		private const int KeyPressID = 4;
		private const int KeyUpID = 5;
		private const int MouseOverID = 6;
		private const int MouseOutID = 7;
		private const int MouseMoveID = 8;
		private const int MouseDownID = 9;
		private const int MouseUpID = 10;
		private const int ClickID = 11;
		private const int ContextMenuID = 12;
		private const int DoubleClickID = 13;
		private const int DataBindingID = 14;
		private const int DataBoundID = 15;
		private const int HeaderCheckBoxClickingID = 16;
		private const int HeaderCheckBoxClickedID = 17;

		/// <summary>
		/// This must equal the length of _namesLocal (15) and the count of IDs from 3 to 17. Adding
		/// an event means raising this, NumberOfProperties, and the array together.
		/// </summary>
		private const int NumberOfPropertiesLocal = 15;


		/// <summary>
		/// Total number of the client event properties.
		/// </summary>
		protected const int NumberOfProperties = 18;

		#endregion

		#region Constructor

		/// <summary>
		/// Creates an instance of GridClientEvents class.
		/// </summary>
		/// <param name="owner">Reference to the WebDataGrid.</param>
		/// <param name="trackViewState">Tracks the changes to the view state.</param>
		protected internal GridClientEvents( WebDataGrid owner, bool trackViewState  )
			: base( owner, trackViewState )
		{
			// The local names are added on top of whatever the base constructor registers, so the
			// names line up with IDs 3 to 17 only if the base takes exactly the first three slots.
			// Calling this more than once per instance would register the names twice.
			AddNames( GridClientEvents._namesLocal );
		}

		#endregion

		#region Properties

		#region Public

		/// <summary>
		/// Name of the javascript function that the client side object processes after the keyDown event has been raised.
		/// </summary>
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.BrowserEventArgs" )]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[LocalizedDescription( "LD_CV_GridEventsKeyDown" )]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [SwitchToDesignView(true)]
		public string KeyDown
		{
			// An unset handler reads back as the DefaultValue (""), which the designer treats as
			// "no function".
			get{ return GetProperty( KeyDownID ); }	
			set{ SetProperty( KeyDownID, value); }
		}


		/// <summary>
		/// Name of the javascript function that the client side object processes after the keyPress event has been raised.
		/// </summary>
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.BrowserEventArgs" )]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[LocalizedDescription( "LD_CV_GridEventsKeyPress" )]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [SwitchToDesignView(true)]
		public string KeyPress
		{
			get{ return GetProperty( KeyPressID ); }	
			set{ SetProperty( KeyPressID, value); }
		}


		/// <summary>
		/// Name of the javascript function that the client side object processes after the keyUp event has been raised.
		/// </summary>
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.BrowserEventArgs" )]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[LocalizedDescription( "LD_CV_GridEventsKeyUp" )]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [SwitchToDesignView(true)]
		public string KeyUp
		{
			get{ return GetProperty( KeyUpID ); }	
			set{ SetProperty( KeyUpID, value); }
		}


		/// <summary>
		/// Name of the javascript function that the client side object processes after the MouseOver event has been raised for any rows in the grid.
		/// </summary>
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.ItemEventArgs" )]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[LocalizedDescription( "LD_CV_GridEventsMouseOver" )]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [SwitchToDesignView(true)]
		public string MouseOver
		{
			get{ return GetProperty( MouseOverID ); }	
			set{ SetProperty( MouseOverID, value); }
		}


		/// <summary>
		/// Name of the javascript function that the client side object processes after the MouseOut event has been raised for any rows in the grid.
		/// </summary>
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.ItemEventArgs" )]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[LocalizedDescription( "LD_CV_GridEventsMouseOut" )]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [SwitchToDesignView(true)]
		public string MouseOut
		{
			get{ return GetProperty( MouseOutID ); }	
			set{ SetProperty( MouseOutID, value); }
		}


		/// <summary>
		/// Name of the javascript function that the client side object processes after the MouseMove event has been raised.
		/// </summary>
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.ItemEventArgs" )]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[LocalizedDescription( "LD_CV_GridEventsMouseMove" )]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [SwitchToDesignView(true)]
		public string MouseMove
		{
			get{ return GetProperty( MouseMoveID ); }	
			set{ SetProperty( MouseMoveID, value); }
		}


		/// <summary>
		/// Name of the javascript function that the client side object processes after the MouseDown event has been raised.
		/// </summary>
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.ItemEventArgs" )]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[LocalizedDescription( "LD_CV_GridEventsMouseDown" )]
        [SwitchToDesignView(true)]
		public string MouseDown
		{
			get{ return GetProperty( MouseDownID ); }	
			set{ SetProperty( MouseDownID, value); }
		}


		/// <summary>
		/// Name of the javascript function that the client side object processes after the MouseUp event has been raised.
		/// </summary>
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.ItemEventArgs" )]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[LocalizedDescription( "LD_CV_GridEventsMouseUp" )]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [SwitchToDesignView(true)]
		public string MouseUp
		{
			get{ return GetProperty( MouseUpID ); }	
			set{ SetProperty( MouseUpID, value); }
		}


		/// <summary>
		/// Name of the javascript function that the client side object processes after the ContextMenu event has been raised.
		/// </summary>
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.ItemEventArgs" )]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[LocalizedDescription( "LD_CV_GridEventsContextMenu" )]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [SwitchToDesignView( true )]
		public string ContextMenu
		{
			get{ return GetProperty( ContextMenuID ); }	
			set{ SetProperty( ContextMenuID, value); }
		}


		/// <summary>
		/// Name of the javascript function that the client side object processes after the click event has been raised.
		/// </summary>
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.ItemEventArgs" )]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[LocalizedDescription( "LD_CV_GridEventsClick" )]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [SwitchToDesignView(true)]
		public string Click
		{
			get{ return GetProperty( ClickID ); }	
			set{ SetProperty( ClickID, value); }
		}


		/// <summary>
		/// Name of the javascript function that the client side object processes after the DoubleClick event has been raised.
		/// </summary>
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.ItemEventArgs" )]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[LocalizedDescription( "LD_CV_GridEventsDoubleClick" )]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [SwitchToDesignView(true)]
		public string DoubleClick
		{
			get{ return GetProperty( DoubleClickID ); }	
			set{ SetProperty( DoubleClickID, value); }
		}


		/// <summary>
		/// Name of the javascript function that the client side object processes after the dataBinding event has been raised.
		/// </summary>
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.CancelEventArgs" )]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[LocalizedDescription( "LD_CV_GridEventsDataBinding" )]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [SwitchToDesignView(true)]
		public string DataBinding
		{
			// DataBinding handlers receive CancelEventArgs, so the client function can cancel
			// binding.
			get{ return GetProperty( DataBindingID ); }	
			set{ SetProperty( DataBindingID, value); }
		}


		/// <summary>
		/// Name of the javascript function that the client side object processes after the dataBound event has been raised.
		/// </summary>
		/// <remarks>This event is only raised if their is data assigned to the grid.</remarks>
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDataGrid" )]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[LocalizedDescription( "LD_CV_GridEventsDataBound" )]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [SwitchToDesignView(true)]
		public string DataBound
		{
			// DataBound handlers receive only the sender and no event arguments.
			get{ return GetProperty( DataBoundID ); }	
			set{ SetProperty( DataBoundID, value); }
		}


		/// <summary>
		/// Gets/sets the function that the client side object processes after client has clicked on header check
		/// box in <see cref="ColumnType.CheckBox"/> column and right before grid checking or clearing checkboxes
		/// and causing client postback to server
		/// </summary>
		/// <value>Action that will be performed when header checkbox gets clicked.</value> 
		/// <remarks>
		/// This property value will be ignored if <see cref="AutoPostBackFlags"/>.<see cref="AutoPostBackFlags.HeaderCheckBoxChecked"/> is disabled
		/// or if <see cref="WebDataGrid.EnableAjax"/> is <i>true</i> and this will not cause a callback.
		/// <seealso cref="HeaderCheckBoxClicked"/>
		/// </remarks>
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.CancelHeaderCheckBoxEventArgs" )]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[LocalizedDescription( "LD_CV_GridEventsHeaderCheckBoxClicking" )]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [SwitchToDesignView(true)]
		public string HeaderCheckBoxClicking
		{
			// Stored like any other handler name. Whether it takes part in a postback is decided
			// by PostBackAction, which leaves this ID to the base class.
			get{ return GetProperty( HeaderCheckBoxClickingID ); }	
			set{ SetProperty( HeaderCheckBoxClickingID, value); }
		}


		/// <summary>
		/// Gets/sets the function that the client side object processes after client has clicked on header check
		/// box in <see cref="ColumnType.CheckBox"/> column and right after grid checking or clearing checkboxes
		/// and causing client postback to server
		/// </summary>
		/// <value>Action that will be performed when header checkbox gets clicked.</value> 
		/// <remarks>
		/// This property value will be ignored if <see cref="AutoPostBackFlags"/>.<see cref="AutoPostBackFlags.HeaderCheckBoxChecked"/> is disabled.
		/// <seealso cref="HeaderCheckBoxClicking"/>
		/// </remarks>
        [ClientSideEventArguments( "sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.HeaderCheckBoxEventArgs" )]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[LocalizedDescription( "LD_CV_GridEventsHeaderCheckBoxClicked" )]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [SwitchToDesignView(true)]
		public string HeaderCheckBoxClicked
		{
			// Unlike Clicking, this handler's postback mode depends on the grid's
			// HeaderCheckBoxChecked flag and EnableAjax, as handled in PostBackAction.
			get{ return GetProperty( HeaderCheckBoxClickedID ); }	
			set{ SetProperty( HeaderCheckBoxClickedID, value); }
		}


		#endregion

		#region Protected


		#endregion

		#region Internal








		#endregion

		#endregion		//	Properties

		#region Methods

		#region Public


		#endregion		//	Public

		#region Protected

        /// <summary>
        /// Gets AutoPostBack flag value based on client event.
        /// </summary>
        /// <param name="indexOfClientEventName">Index of client event name.</param>
        /// <returns></returns>
        protected override AutoPostBackFlag PostBackAction(int indexOfClientEventName)
        {
            switch (indexOfClientEventName)
            {
                // KeyDown is pinned to Off whatever the base class would return, so a key press
                // never starts a postback from this setting.
                case KeyDownID:
                    return AutoPostBackFlag.Off;

                // HeaderCheckBoxClicked is the only event whose postback mode is decided here,
                // from the owning grid's settings. It gives Off when the grid's
                // HeaderCheckBoxChecked flag is false, Async when EnableAjax is true, and a full
                // postback (On) otherwise.
                case HeaderCheckBoxClickedID:
                    // The cast assumes Owner is always a WebDataGrid. The only constructor takes a
                    // WebDataGrid, so this holds unless a subclass passes a different owner to the
                    // base in some other way.
                    if (((WebDataGrid)Owner).AutoPostBackFlags.HeaderCheckBoxChecked == false)
                        return AutoPostBackFlag.Off;

                    // With the flag on, EnableAjax chooses between an asynchronous callback and a
                    // full postback. The setting is read on each call, so a change on the grid
                    // takes effect the next time this runs.
                    return ((WebDataGrid)Owner).EnableAjax ? AutoPostBackFlag.Async : AutoPostBackFlag.On;
                // Every other ID goes to the base class, including HeaderCheckBoxClicking. So the
                // Clicking handler never posts back on account of this override.
                default:
                    return base.PostBackAction(indexOfClientEventName);
            }
        }

        #endregion		//	Protected

        #region Internal



		#endregion		//	Internal

		#region Private



		#endregion

		#endregion		//Methods

		#region Fields

		/// <summary>
		/// The position of each name must match its ID minus the first local ID. For example,
		/// "KeyDown" sits at position 0 and has ID 3, and "Click" sits at position 8 and has ID 11.
		/// Reordering or inserting a name shifts every later event onto the wrong property.
		/// </summary>
		private static string[] _namesLocal = { 
												"KeyDown",
												"KeyPress",
												"KeyUp",
												"MouseOver",
												"MouseOut",
												"MouseMove",
												"MouseDown",
												"MouseUp",
												"Click",
												"ContextMenu",
												"DoubleClick",
												"DataBinding",
												"DataBound",
												"HeaderCheckBoxClicking",
												"HeaderCheckBoxClicked"
											  };

		#endregion		//Fields
	}
}
