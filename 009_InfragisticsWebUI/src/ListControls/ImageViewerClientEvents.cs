using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Web.UI.Design;
using Infragistics.Web.UI.Framework;
using System.Security.Permissions;
namespace Infragistics.Web.UI.ListControls
{
	/// <summary>
	/// Represents the ClientEventsCollection for the WebImageViewer control. 
	/// </summary>
    public class ImageViewerClientEvents : ClientEventsBase
    {
		/// <summary>
		/// Event ids continue the numbering used by ClientEventsBase, so the first local id is 3.
		/// The nine ids run from 3 to 11 with no gaps, and each one has to line up with its name in
		/// _namesLocal at position (id - 3). Inserting, removing or reordering an event means
		/// changing both the constants and the array together, or a property will read and write
		/// the slot of a different event.
		/// </summary>
		private const int ImageMouseOverID = 3;
        private const int ImageMouseOutID = 4;
        private const int ImageClickID = 5;
        private const int NextButtonClickedID = 6;
        private const int PrevButtonClickedID = 7;
        /// <summary>
        /// This constant is spelled with "Id" rather than "ID". It is still the slot for
        /// ImageSelected and the one PostBackAction checks, so renaming it has to reach that method
        /// too.
        /// </summary>
        private const int ImageSelectedId = 8;
        private const int ImageItemAddedID = 9;
        private const int ImageItemRemovedID = 10;
        private const int ImageItemInsertedID = 11;
        /// <summary>
        /// The order of these names is the order of the ids above: "ImageMouseOver" is id 3 and
        /// "ImageItemInserted" is id 11. The strings are also the attribute names that page authors
        /// write on the ClientEvents tag, so changing one changes the markup it accepts.
        /// </summary>
        private static readonly string[] _namesLocal = new string[] {"ImageMouseOver",
                                                                     "ImageMouseOut",
                                                                     "ImageClick",
                                                                     "NextButtonClicked",
                                                                     "PrevButtonClicked",
                                                                     "ImageSelected",
                                                                     "ImageItemAdded",
                                                                     "ImageItemRemoved",
                                                                     "ImageItemInserted"};

        /// <summary>
        /// This count has to match both the length of _namesLocal and the number of id constants,
        /// which is 9 here.
        /// </summary>
        private const int NumberOfPropertiesLocal = 9;

        /// <summary>
        /// The number of client props added by all base class (deep, not including those that are added by descendant class,
        /// e.g baseClass.NumberOfProperties = base + baseClass.NumberOfPropertiesLocal)
        /// </summary>
        protected const int NumberOfProperties = 12;

		 #region Constructors
		/// <summary>
		/// Initializes a new instance of the ImageViewerClientEvents class
		/// </summary>
		/// <param name="owner">The owner control of the client events.</param>
        /// <param name="trackViewState">True if the client events should keep track of the view state; otherwise false.</param>
        protected internal ImageViewerClientEvents(WebImageViewer owner, bool trackViewState):base(owner, trackViewState)
        {
            // The local names are appended after the names registered by the base class. That
            // ordering is what lets id 3 map to the first local name, so this call has to run in
            // the constructor, before any property is read or set.
            AddNames(_namesLocal);
        }
		#endregion //Constructors

      
        #region ImageMouseOver

        /// <summary>
        /// Specifies a function that is executed when the slide show images are mouse overed.
        /// </summary>
        ///  <remarks>
        ///  <p class="body">
        ///  You can specify the 'Ig_ImageViewerEventHandler' function, which is triggered when the ImageMouseOver client event occurs.
        ///  Use the 'getItem' event in another ImageViewerEventHandler function, to get which item was mouse overed. Item is the object that represents a given item in the particular 
        /// event being fired.
        /// If you are specifying 'Ig_ImageViewerEventHandler' as value, using notify paths, you have to get the
        /// client object first. This can be done using the 'ClientControl' property of the client Control instance that is passed as the first
        /// parameter to the event handler ('sender').
        /// Here are some examples with reference to the client object within an event handler (such as the Ig_ImageViewerEventHandler).
        /// 1) From 'sender' client Id
        /// var cInstance = ig$Controls[sender]; // get client control instance
        /// var clientObject = cInstance.ClientControl; // get ImageViewer object from the instance
        /// 2) From the control server id of the UI control
        /// var cInstance = ig$Controls["controlServerId"];
        /// var clientObject = cInstance.ClientControl;
        /// 3) You can use the control server ($find is defined in pages that have enabled ScriptManager):
        /// var clientObject = $find("controlServerId");
        /// Example of specified event handler:
        /// function Ig_ImageViewerEventHandler(sender, eventArgs) {
        ///		var item = eventArgs.getItem();
        ///		alert("You moused over image at index:" + item.get_index());
        ///	}
        /// <br />
        /// The item is the currently mouse overed item.
        /// </p>
        /// </remarks>
        ///  <code lang="ASPX">
        ///  <igmisc:WebImageViewer ID="WebImageViewer1" runat="server" Width="450px">
        ///		<ClientEvents ImageMouseOver="Ig_ImageViewerEventHandler" />
        ///  </igmisc:WebImageViewer>
        ///  </code>
        [Editor(Infragistics.Web.UI.Framework.Design.ClientEventsEditorTypes.ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor)),
        DefaultValue(""),
        ClientSideEventArguments("sender", "Infragistics.Web.UI.WebImageViewer", "eventArgs", "Infragistics.Web.UI.EventArgs"),
        SwitchToDesignView(true),
        NotifyParentProperty(true),
        LocalizedDescription("LD_CV_ImageMouseOver")]
        public string ImageMouseOver
        {
            // Returns the script function name stored in slot ImageMouseOverID. DefaultValue("")
            // marks an empty string as the unset state for the designer.
            get
            {
                return GetProperty(ImageMouseOverID);
            }
            // Stores the handler's function name only. The text is not checked here to see whether
            // such a script function exists.
            set
            {
                SetProperty(ImageMouseOverID, value);
            }
        }
        #endregion

        #region ImageMouseOut

        /// <summary>
        /// Specifies a function that is executed when the slide show images are mouse outed.
        /// </summary>
        ///  <remarks>
        ///  <p class="body">
        ///  You can specify the 'Ig_ImageViewerEventHandler' function, which is triggered when the ImageMouseOut client event occurs.
        ///  Use the 'getItem' event in another ImageViewerEventHandler function, to get which item was mouse outed. Item is the object that represents a given item in the particular 
        /// event being fired.
        /// If you are specifying 'Ig_ImageViewerEventHandler' as value, using notify paths, you have to get the
        /// client object first. This can be done using the 'ClientControl' property of the client Control instance that is passed as the first
        /// parameter to the event handler ('sender').
        /// Here are some examples with reference to the client object within an event handler (such as the Ig_ImageViewerEventHandler).
        /// 1) From 'sender' client Id
        /// var cInstance = ig$Controls[sender]; // get client control instance
        /// var clientObject = cInstance.ClientControl; // get ImageViewer object from the instance
        /// 2) From the control server id of the UI control
        /// var cInstance = ig$Controls["controlServerId"];
        /// var clientObject = cInstance.ClientControl;
        /// 3) You can use the control server ($find is defined in pages that have enabled ScriptManager):
        /// var clientObject = $find("controlServerId");
        /// Example of specified event handler:
        /// function Ig_ImageViewerEventHandler(sender, eventArgs) {
        ///		var item = eventArgs.getItem();
        ///		alert("You moused out image at index:" + item.get_index());
        ///	}
        /// <br />
        /// The item is the currently mouse outed item.
        /// </p>
        /// </remarks>
        ///  <code lang="ASPX">
        ///  <igmisc:WebImageViewer ID="WebImageViewer1" runat="server" Width="450px">
        ///		<ClientEvents ImageMouseOut="ImageViewer1_ImageMouseOut" />
        ///  </igmisc:WebImageViewer>
        ///  </code>
        [Editor(Infragistics.Web.UI.Framework.Design.ClientEventsEditorTypes.ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor)),
        DefaultValue(""),
        ClientSideEventArguments("sender", "Infragistics.Web.UI.WebImageViewer", "eventArgs", "Infragistics.Web.UI.EventArgs"),
        SwitchToDesignView(true),
        NotifyParentProperty(true),
        LocalizedDescription("LD_CV_ImageMouseOut")]
        public string ImageMouseOut
        {
            // Reads slot ImageMouseOutID, which is id 4.
            get
            {
                return GetProperty(ImageMouseOutID);
            }
            // Writes slot ImageMouseOutID.
            set
            {
                SetProperty(ImageMouseOutID, value);
            }
        }
        #endregion

        #region ImageClick

        /// <summary>
        /// Specifies a function that is executed when the slide show images are clicked.
        /// </summary>
        ///  <remarks>
        ///  <p class="body">
        ///  You can specify the 'Ig_ImageViewerEventHandler' function, which is triggered when the ImageClick client event occurs.
        ///  Use the 'getItem' event in another ImageViewerEventHandler function, to get which item was clicked. Item is the object that represents a given item in the particular 
        /// event being fired.
        /// If you are specifying 'Ig_ImageViewerEventHandler' as value, using notify paths, you have to get the
        /// client object first. This can be done using the 'ClientControl' property of the client Control instance that is passed as the first
        /// parameter to the event handler ('sender').
        /// Here are some examples with reference to the client object within an event handler (such as the Ig_ImageViewerEventHandler).
        /// 1) From 'sender' client Id
        /// var cInstance = ig$Controls[sender]; // get client control instance
        /// var clientObject = cInstance.ClientControl; // get ImageViewer object from the instance
        /// 2) From the control server id of the UI control
        /// var cInstance = ig$Controls["controlServerId"];
        /// var clientObject = cInstance.ClientControl;
        /// 3) You can use the control server ($find is defined in pages that have enabled ScriptManager):
        /// var clientObject = $find("controlServerId");
        /// Example of specified event handler:
        /// function Ig_ImageViewerEventHandler(sender, eventArgs) {
        ///		var item = eventArgs.getItem();
        ///		alert("You clicked image at index:" + item.get_index());
        ///	}
        /// <br />
        /// The item is the clicked item.
        /// </p>
        /// </remarks>
        ///  <code lang="ASPX">
        ///  <igmisc:WebImageViewer ID="WebImageViewer1" runat="server" Width="450px">
        ///		<ClientEvents ImageClick="Ig_ImageViewerEventHandler" />
        ///  </igmisc:WebImageViewer>
        ///  </code>
        [Editor(Infragistics.Web.UI.Framework.Design.ClientEventsEditorTypes.ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor)),
        DefaultValue(""),
        ClientSideEventArguments("sender", "Infragistics.Web.UI.WebImageViewer", "eventArgs", "Infragistics.Web.UI.ImageViewerEventArgs"),
        SwitchToDesignView(true),
        NotifyParentProperty(true),
        LocalizedDescription("LD_CV_ImageClick")]
        public string ImageClick
        {
            // Reads slot ImageClickID, which is id 5. The event arguments for this one are
            // declared as ImageViewerEventArgs.
            get
            {
                return GetProperty(ImageClickID);
            }
            // Writes slot ImageClickID.
            set
            {
                SetProperty(ImageClickID, value);
            }
        }
        #endregion

        #region NextButtonClicked

        /// <summary>
        /// Specifies a function that is executed when the Next button is clicked.
        /// </summary>
        ///  <remarks>
        ///  <p class="body">
        ///  You can specify the 'Ig_ImageViewerEventHandler' function, which is triggered when the NextButtonClicked client event occurs.
        ///  Use the 'getItem' event in another ImageViewerEventHandler function, to get which item was mouse overed,The item is the currently displayed item.
        /// If the slideshow needs to display another image, we call the 'NextButtonClicked' event, otherwise 
        /// the 'ImageItemInserted' will be fired.
        ///  Item is the object that represents a given item in the particular event being fired.
        /// If you are specifying 'Ig_ImageViewerEventHandler' as value, using notify paths, you have to get the
        /// client object first. This can be done using the 'ClientControl' property of the client Control instance that is passed as the first
        /// parameter to the event handler ('sender').
        /// Here are some examples with reference to the client object within an event handler (such as the Ig_ImageViewerEventHandler).
        /// 1) From 'sender' client Id
        /// var cInstance = ig$Controls[sender]; // get client control instance
        /// var clientObject = cInstance.ClientControl; // get ImageViewer object from the instance
        /// 2) From the control server id of the UI control
        /// var cInstance = ig$Controls["controlServerId"];
        /// var clientObject = cInstance.ClientControl;
        /// 3) You can use the control server ($find is defined in pages that have enabled ScriptManager):
        /// var clientObject = $find("controlServerId");
        /// Example of specified event handler:
        /// function Ig_ImageViewerEventHandler(sender, eventArgs) {
        ///		var item = eventArgs.getItem();
        ///		alert("You changed images by clicking the NextButton: " + item.get_text());
        ///	}
        /// <br />
        /// The item is the currently displayed item.
        /// </p>
        /// </remarks>
        ///  <code lang="ASPX">
        ///  <igmisc:WebImageViewer ID="WebImageViewer1" runat="server" Width="450px">
        ///		<ClientEvents NextButtonClicked="Ig_ImageViewerEventHandler" />
        ///  </igmisc:WebImageViewer>
        ///  </code>
        [Editor(Infragistics.Web.UI.Framework.Design.ClientEventsEditorTypes.ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor)),
        DefaultValue(""),
        ClientSideEventArguments("sender", "Infragistics.Web.UI.WebImageViewer", "eventArgs", "Infragistics.Web.UI.ImageViewerButtonEventArgs"),
        SwitchToDesignView(true),
        NotifyParentProperty(true),
        LocalizedDescription("LD_CV_NextButtonClicked")]
        public string NextButtonClicked
        {
            // Reads slot NextButtonClickedID, which is id 6. Its arguments are declared as
            // ImageViewerButtonEventArgs.
            get
            {
                return GetProperty(NextButtonClickedID);
            }
            // Writes slot NextButtonClickedID.
            set
            {
                SetProperty(NextButtonClickedID, value);
            }
        }
        #endregion

        #region PrevButtonClicked

        /// <summary>
        /// Specifies a function that is executed when the Previous button is clicked.
        /// </summary>
        ///  <remarks>
        ///  <p class="body">
        ///  You can specify the 'Ig_ImageViewerEventHandler' function, which is triggered when the PrevButtonClicked client event occurs.
        ///  Use the 'getItem' event in another ImageViewerEventHandler function, to get which item was mouse overed,The item is the currently displayed item
        /// If the slideshow needs to display another image, we call the 'PrevButtonClicked' event, otherwise 
        /// the 'ImageItemInserted' will be fired.
        ///  Item is the object that represents a given item in the particular 
        /// event being fired.
        /// If you are specifying 'Ig_ImageViewerEventHandler' as value, using notify paths, you have to get the
        /// client object first. This can be done using the 'ClientControl' property of the client Control instance that is passed as the first
        /// parameter to the event handler ('sender').
        /// Here are some examples with reference to the client object within an event handler (such as the Ig_ImageViewerEventHandler).
        /// 1) From 'sender' client Id
        /// var cInstance = ig$Controls[sender]; // get client control instance
        /// var clientObject = cInstance.ClientControl; // get ImageViewer object from the instance
        /// 2) From the control server id of the UI control
        /// var cInstance = ig$Controls["controlServerId"];
        /// var clientObject = cInstance.ClientControl;
        /// 3) You can use the control server ($find is defined in pages that have enabled ScriptManager):
        /// var clientObject = $find("controlServerId");
        /// Example of specified event handler:
        /// function Ig_ImageViewerEventHandler(sender, eventArgs) {
        ///		var item = eventArgs.getItem();
        ///		alert("You changed images by clicking the PrevButton: " + item.get_text());
        ///	}
        /// <br />
        /// The item is the currently displayed item.
        /// </p>
        /// </remarks>
        ///  <code lang="ASPX">
        ///  <igmisc:WebImageViewer ID="WebImageViewer1" runat="server" Width="450px">
        ///		<ClientEvents PrevButtonClicked="Ig_ImageViewerEventHandler" />
        ///  </igmisc:WebImageViewer>
        ///  </code>
        [Editor(Infragistics.Web.UI.Framework.Design.ClientEventsEditorTypes.ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor)),
        DefaultValue(""),
        ClientSideEventArguments("sender", "Infragistics.Web.UI.WebImageViewer", "eventArgs", "Infragistics.Web.UI.ImageViewerButtonEventArgs"),
        SwitchToDesignView(true),
        NotifyParentProperty(true),
        LocalizedDescription("LD_CV_PrevButtonClicked")]
        public string PrevButtonClicked
        {
            // Reads slot PrevButtonClickedID, which is id 7.
            get
            {
                return GetProperty(PrevButtonClickedID);
            }
            // Writes slot PrevButtonClickedID.
            set
            {
                SetProperty(PrevButtonClickedID, value);
            }
        }
        #endregion

        #region ImageSelected

        /// <summary>
        /// Specifies a function that is executed when the selected image is changed in the image viewer.
        /// </summary>
        ///  <remarks>
        ///  <p class="body">
        ///  You can specify the 'Ig_ImageViewerEventHandler' function, which is triggered when the ImageSelected client event occurs.
        ///  It will be fired when the selected item changes. This event migh not apparently respond to user actions, since it fires when the slideshow changes images and when the user selects the currently displayed image.
        ///  Use the 'getItem' event in another ImageViewerEventHandler function, to get the image that was selected
        /// If you are specifying 'Ig_ImageViewerEventHandler' as value, using notify paths, you have to get the
        /// client object first. This can be done using the 'ClientControl' property of the client Control instance that is passed as the first
        /// parameter to the event handler ('sender').
        /// Here are some examples with reference to the client object within an event handler (such as the Ig_ImageViewerEventHandler).
        /// 1) From 'sender' client Id
        /// var cInstance = ig$Controls[sender]; // get client control instance
        /// var clientObject = cInstance.ClientControl; // get ImageViewer object from the instance
        /// 2) From the control server id of the UI control
        /// var cInstance = ig$Controls["controlServerId"];
        /// var clientObject = cInstance.ClientControl;
        /// 3) You can use the control server ($find is defined in pages that have enabled ScriptManager):
        /// var clientObject = $find("controlServerId");
        /// Example of specified event handler:
        /// function Ig_ImageViewerEventHandler(sender, eventArgs) {
        ///		var item = eventArgs.getItem();
        ///		alert("The image at index:" + item.get_index() + "has been selected");
        ///	}
        /// <br />
        /// The item is the currently selected item.
        /// </p>
        /// </remarks>
        ///  <code lang="ASPX">
        ///  <igmisc:WebImageViewer ID="WebImageViewer1" runat="server" Width="450px">
        ///		<ClientEvents ImageSelected="Ig_ImageViewerEventHandler" />
        ///  </igmisc:WebImageViewer>
        ///  </code>
        [Editor(Infragistics.Web.UI.Framework.Design.ClientEventsEditorTypes.ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor)),
        DefaultValue(""),
        ClientSideEventArguments("sender", "Infragistics.Web.UI.WebImageViewer", "eventArgs", "Infragistics.Web.UI.ImageViewerEventArgs"),
        SwitchToDesignView(true),
        NotifyParentProperty(true),
        LocalizedDescription("LD_CV_ImageSelected")]        
        public string ImageSelected
        {
            // Reads slot ImageSelectedId, which is id 8. This is the only event in the class that
            // PostBackAction can force to post back.
            get
            {
                return GetProperty(ImageSelectedId);
            }
            // Writes slot ImageSelectedId.
            set
            {
                SetProperty(ImageSelectedId, value);
            }
        }
        #endregion

        #region ImageItemAdded

        /// <summary>
        /// Specifies a function that is executed when image is added in the image viewer.
        /// </summary>
        ///  <remarks>
        ///  <p class="body">
        ///  You can specify the 'Ig_ImageViewerEventHandler' function, which is triggered when the ImageItemAdded client event occurs.
        ///  It will be fired when an item is added in the slideshow.
        ///  Use the 'getItem' event in another ImageViewerEventHandler function, to get the added item.
        /// If you are specifying 'Ig_ImageViewerEventHandler' as value, using notify paths, you have to get the
        /// client object first. This can be done using the 'ClientControl' property of the client Control instance that is passed as the first
        /// parameter to the event handler ('sender').
        /// Here are some examples with reference to the client object within an event handler (such as the Ig_ImageViewerEventHandler).
        /// 1) From 'sender' client Id
        /// var cInstance = ig$Controls[sender]; // get client control instance
        /// var clientObject = cInstance.ClientControl; // get ImageViewer object from the instance
        /// 2) From the control server id of the UI control
        /// var cInstance = ig$Controls["controlServerId"];
        /// var clientObject = cInstance.ClientControl;
        /// 3) You can use the control server ($find is defined in pages that have enabled ScriptManager):
        /// var clientObject = $find("controlServerId");
        /// Example of specified event handler:
        /// function Ig_ImageViewerEventHandler(sender, eventArgs) {
        ///		var item = eventArgs.getItem();
        ///		alert("Image " + item.get_text() + " added in collection at index" + item.get_Index());
        ///	}
        /// <br />
        /// The item is the added item.
        /// </p>
        /// </remarks>
        ///  <code lang="ASPX">
        ///  <igmisc:WebImageViewer ID="WebImageViewer1" runat="server" Width="450px">
        ///		<ClientEvents ImageItemAdded="Ig_ImageViewerEventHandler" />
        ///  </igmisc:WebImageViewer>
        ///  </code>
        [Editor(Infragistics.Web.UI.Framework.Design.ClientEventsEditorTypes.ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor)),
        DefaultValue(""),
        ClientSideEventArguments("sender", "Infragistics.Web.UI.WebImageViewer", "eventArgs", "Infragistics.Web.UI.ImageViewerEventArgs"),
        SwitchToDesignView(true),
        NotifyParentProperty(true),
        LocalizedDescription("LD_CV_ImageItemAdded")]        
        public string ImageItemAdded
        {
            // Reads slot ImageItemAddedID, which is id 9.
            get
            {
                return GetProperty(ImageItemAddedID);
            }
            // Writes slot ImageItemAddedID.
            set
            {
                SetProperty(ImageItemAddedID, value);
            }
        }

        #endregion

        #region ImageItemRemoved

        /// <summary>
        /// Specifies a function that is executed when image is removed from the image viewer.
        /// </summary>
        ///  <remarks>
        ///  <p class="body">
        ///  You can specify the 'Ig_ImageViewerEventHandler' function, which is triggered when the ImageItemRemoved client event occurs.
        ///  It will be fired when an item is removed from the collection.
        ///  Use the 'getItem' event in another ImageViewerEventHandler function, to get the removed item.
        /// If you are specifying 'Ig_ImageViewerEventHandler' as value, using notify paths, you have to get the
        /// client object first. This can be done using the 'ClientControl' property of the client Control instance that is passed as the first
        /// parameter to the event handler ('sender').
        /// Here are some examples with reference to the client object within an event handler (such as the Ig_ImageViewerEventHandler).
        /// 1) From 'sender' client Id
        /// var cInstance = ig$Controls[sender]; // get client control instance
        /// var clientObject = cInstance.ClientControl; // get ImageViewer object from the instance
        /// 2) From the control server id of the UI control
        /// var cInstance = ig$Controls["controlServerId"];
        /// var clientObject = cInstance.ClientControl;
        /// 3) You can use the control server ($find is defined in pages that have enabled ScriptManager):
        /// var clientObject = $find("controlServerId");
        /// Example of specified event handler:
        /// function Ig_ImageViewerEventHandler(sender, eventArgs) {
        ///		var item = eventArgs.getItem();
        ///		alert("Image" + item.get_text() + "removed from collection at index" + item.get_Index());
        ///	}
        /// <br />
        /// The item is the removed item. It is not in the collection when the event is raised.
        /// </p>
        /// </remarks>
        ///  <code lang="ASPX">
        ///  <igmisc:WebImageViewer ID="WebImageViewer1" runat="server" Width="450px">
        ///		<ClientEvents ImageItemRemoved="Ig_ImageViewerEventHandler" />
        ///  </igmisc:WebImageViewer>
        ///  </code>
        [Editor(Infragistics.Web.UI.Framework.Design.ClientEventsEditorTypes.ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor)),
        DefaultValue(""),
        ClientSideEventArguments("sender", "Infragistics.Web.UI.WebImageViewer", "eventArgs", "Infragistics.Web.UI.ImageViewerEventArgs"),
        SwitchToDesignView(true),
        NotifyParentProperty(true),
        LocalizedDescription("LD_CV_ImageItemRemoved")]
        public string ImageItemRemoved
        {
            // Reads slot ImageItemRemovedID, which is id 10.
            get
            {
                return GetProperty(ImageItemRemovedID);
            }
            // Writes slot ImageItemRemovedID.
            set
            {
                SetProperty(ImageItemRemovedID, value);
            }
        }
        #endregion

        #region ImageItemInserted

        /// <summary>
        /// Specifies a function that is executed when image is inserted in the image viewer.
        /// </summary>
        ///  <remarks>
        ///  <p class="body">
        ///  You can specify the 'Ig_ImageViewerEventHandler' function, which is triggered when the ImageItemInserted client event occurs.
        ///  It will be fired when new images are being displayed in the slideshow.
        ///  Use the 'getItem' event in another ImageViewerEventHandler function, to get the currently displayed item.
        /// If you are specifying 'Ig_ImageViewerEventHandler' as value, using notify paths, you have to get the
        /// client object first. This can be done using the 'ClientControl' property of the client Control instance that is passed as the first
        /// parameter to the event handler ('sender').
        /// Here are some examples with reference to the client object within an event handler (such as the Ig_ImageViewerEventHandler).
        /// 1) From 'sender' client Id
        /// var cInstance = ig$Controls[sender]; // get client control instance
        /// var clientObject = cInstance.ClientControl; // get ImageViewer object from the instance
        /// 2) From the control server id of the UI control
        /// var cInstance = ig$Controls["controlServerId"];
        /// var clientObject = cInstance.ClientControl;
        /// 3) You can use the control server ($find is defined in pages that have enabled ScriptManager):
        /// var clientObject = $find("controlServerId");
        /// Example of specified event handler:
        /// function Ig_ImageViewerEventHandler(sender, eventArgs) {
        ///		var item = eventArgs.getItem();
        ///		alert("Showing item with image source:" + item.get_source() + " and text:" + item.get_text() );
        ///	}
        /// <br />
        /// The item is the currently displayed item.
        /// </p>
        /// </remarks>
        ///  <code lang="ASPX">
        ///  <igmisc:WebImageViewer ID="WebImageViewer1" runat="server" Width="450px">
        ///		<ClientEvents ImageItemInserted="Ig_ImageViewerEventHandler" />
        ///  </igmisc:WebImageViewer>
        ///  </code>
        [Editor(Infragistics.Web.UI.Framework.Design.ClientEventsEditorTypes.ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor)),
        DefaultValue(""),
        ClientSideEventArguments("sender", "Infragistics.Web.UI.WebImageViewer", "eventArgs", "Infragistics.Web.UI.ImageViewerEventArgs"),
        SwitchToDesignView(true),
        NotifyParentProperty(true),
        LocalizedDescription("LD_CV_ImageItemInserted")]
        public string ImageItemInserted
        {
            // Reads slot ImageItemInsertedID, which is id 11.
            get
            {
                return GetProperty(ImageItemInsertedID);
            }
            // Writes slot ImageItemInsertedID.
            set
            {
                SetProperty(ImageItemInsertedID, value);
            }
        }
        #endregion

        /// <summary>
        /// Gets whether the specified server event should cause a postback.
        /// </summary>
        /// <param name="indexOfClientEventName">The index of the server event in the names collection.</param>
        /// <returns>An <see cref="AutoPostBackFlag"/> indicating whether the action should result in a postback.</returns>
        protected override AutoPostBackFlag PostBackAction( int indexOfClientEventName )
        {
            // When the owner reports HasSelectedIndexChanged, the client ImageSelected event
            // always posts back, whatever the base setting says, so the server-side handler gets
            // to run. The owner is cast to WebImageViewer, which the constructor guarantees
            // through its parameter type. The comparison works only while ImageSelectedId equals
            // the index this method receives for ImageSelected.
            if ( indexOfClientEventName == ImageSelectedId && ((WebImageViewer)this.Owner).HasSelectedIndexChanged )
                return AutoPostBackFlag.On;

            // Every other event, and ImageSelected when no handler is attached, falls back to the
            // base class decision.
            return base.PostBackAction( indexOfClientEventName );
        }
    }
}
